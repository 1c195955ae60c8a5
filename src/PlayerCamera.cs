using UnityEngine;

// The manual camera: on a fixed direction that does not turn with the car.
public class PlayerCamera : MonoBehaviour
{
	public static float _distance;
	public static float _height;

	void LateUpdate()
	{
		Transform car = ParkingTrigger.PlayerCar.transform;
		transform.position = car.position + new Vector3(0, _height, -_distance);
		transform.LookAt(car);
	}
}
