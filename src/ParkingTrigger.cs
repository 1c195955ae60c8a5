/*
 * When the player car enters, hides this parking area and calls GamePlay.enemyDown. The shared
 * parked flag then blocks further entries until a trigger's Start clears it.
 */
using UnityEngine;

public class ParkingTrigger : MonoBehaviour
{
	public static GameObject PlayerCar;
	public static bool parked;

	// A new level starts with nothing parked.
	void Start()
	{
		parked = false;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject != PlayerCar || parked)
			return;
		parked = true;
		gameObject.SetActive(false);
		(FindObjectOfType(typeof(GamePlay)) as GamePlay).enemyDown();
	}
}
