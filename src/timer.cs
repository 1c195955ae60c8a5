/*
 * While GamePlay.GameStart is true, counts timeLeft down by each frame's deltaTime, floors it at
 * zero, shows whole seconds and calls Timeup at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class timer : MonoBehaviour
{
	public static int currentLevel;
	public static float timeLeft;

	void Update()
	{
		if (GamePlay.GameStart == false)
			return;
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0)
			timeLeft = 0;
		GetComponent<Text>().text = "" + (int)timeLeft;
		if (timeLeft == 0)
			(FindObjectOfType(typeof(GamePlay)) as GamePlay).Timeup();
	}
}
