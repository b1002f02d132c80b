using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Removes its object after a delay, first fading it out when an ObjectFade is set.
/// </summary>
public class DestroyAfterSeconds : MonoBehaviour
{
    public float seconds = 5f; // Time to wait before destruction
    public ObjectFade fadeOut;


    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SelfDestruct());
    }

    private void Update()
    {
        // With a fade set, destruction waits for the fade to report it is done, not for the timer.
        if (fadeOut != null)
        {
            if (fadeOut.isFadedOut)
            {
                Destroy(gameObject);
            }
        }
    }

    IEnumerator SelfDestruct()
    {
        // The wait uses scaled time, so pausing through timeScale stretches it.
        yield return new WaitForSeconds(seconds); // Wait for the specified time.

        if (fadeOut != null)
        {
            fadeOut.StartFadeOut();
        }
        else
        {
            Destroy(this.gameObject); // Destroy the game object this script is attached to.
        }
    }
}
