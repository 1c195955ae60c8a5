using UnityEngine;

// The auto camera: behind the car along its heading.
public class PlayerCameraATM : MonoBehaviour
{
	public static float _distance;
	public static float _height;

	void LateUpdate()
	{
		Transform car = ParkingTrigger.PlayerCar.transform;
		transform.position = car.position - car.forward * _distance + Vector3.up * _height;
		transform.LookAt(car);
	}
}
