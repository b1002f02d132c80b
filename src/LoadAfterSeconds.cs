/*
 * After Start, waits the set number of seconds, then starts the fade-out. If no fade is assigned,
 * it loads the next level directly. Once the fade reports it has faded out, the object destroys
 * itself.
 */
using UnityEngine;

public class LoadAfterSeconds : MonoBehaviour
{
    public ObjectFade fadeOut;
    public float seconds = 5f;

    void Start()
    {
        StartCoroutine(LoadInSeconds());
    }

    void Update()
    {
        if(fadeOut != null && fadeOut.isFadedOut)
        {
            Destroy(gameObject);
        }
    }

    System.Collections.IEnumerator LoadInSeconds()
    {
        Debug.Log("[LoadAfterSeconds] Wait for seconds before loading scene...");
        yield return new WaitForSeconds(seconds); // Wait
        if(fadeOut != null)
        {
            fadeOut.StartFadeOut(); // Fade out
        }
        else
        {
            LevelManager.instance.LoadNextLevel(); // Load the next level
        }
    }
}
