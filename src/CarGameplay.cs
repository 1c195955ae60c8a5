/*
 * Watches the car for tipping, hazard collisions and enemy contact, and reports failures to the
 * scene's GamePlay found in Start. Update fails the level when the car rolls too far, hazard hits
 * spawn a timed particle and vibrate, enemy hits end the level after a delay, and height-limit
 * triggers publish values into GamePlay's static fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CarGameplay : MonoBehaviour
{



    public GameObject customer;
    public GameObject partical_prefab;
    public GameObject partical_prefab2;
    private bool ispartical = false, ispartical2 = false;
    GameObject particalobject;
    GameObject particalobject2;
    GameObject zombie;
    GamePlay gamePlay;
    private bool carActive, carDown;
    // Use this for initialization
    void Start()
    {
        gamePlay = FindObjectOfType(typeof(GamePlay)) as GamePlay;
        ispartical = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Euler z lies in 0–360, so the band 40–280 means a roll past 40 degrees one way or 80 the
        // other; e.g. z=90 fails, z=300 does not.
        if (transform.eulerAngles.z > 40)
        {
            if (transform.eulerAngles.z < 280 && !carDown)
            {
                Debug.Log(transform.eulerAngles.z + " ++");
                // carDown keeps levelFailed from being called again on later frames.
                carDown = true;
                gamePlay.levelFailed();
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Height_Limit")
        {
            Debug.Log(collider.gameObject.transform.position.y);
            GamePlay.heightLimit = collider.gameObject.transform.position.y;
            GamePlay.respawnObject = collider.gameObject;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Collision")
        {

            foreach (ContactPoint contact in collision.contacts)
            {
                // Only the first contact point gets a particle; the flag is cleared after the loop
                // so the next collision spawns again.
                if (ispartical == false)
                {
                    particalobject = (GameObject)Instantiate(partical_prefab, contact.point, Quaternion.identity);
                    killSelf(2);
                    ispartical = true;
                }
            }

            Handheld.Vibrate();
            StartCoroutine(gamePlay.collisioneffect());
            ispartical = false;
        }

        if (collision.gameObject.tag == "Enemy")
        {
            zombie = collision.gameObject;
            StartCoroutine(Enemy());
        }
    }

    public void killSelf(float timeKill)
    {
        StartCoroutine(killNow(timeKill));
    }

    public IEnumerator Enemy()
    {
        Destroy(zombie);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(0.5f);
        gamePlay.levelFailed();
    }


    public IEnumerator killNow(float timeKill)
    {
        // Captured before waiting so that a particle spawned later is not the one destroyed.
        GameObject partical = particalobject;
        yield return new WaitForSeconds(timeKill);
        Destroy(partical);
        yield return new WaitForSeconds(0.5f);

    }

}
