/*
 * Shows one of two object groups depending on the RemixActive player preference. Awake reads the
 * preference and Start switches the arrays on or off.
 */
using UnityEngine;

public class CheckForRemix : MonoBehaviour
{
    // Hide and show game objects
    private bool isRemixMode;

    [Tooltip("Objects to show when in remix mode.")]
    public GameObject[] remixObjects;
    [Tooltip("Objects to hide when in remix mode.")]
    public GameObject[] storyObjects;

    private void Awake()
    {
        // Only a stored 0 or a missing key means story mode; any other value selects remix.
        if (PlayerPrefs.GetInt("RemixActive", 0) == 0)
        {
            isRemixMode = false;
        }
        else
        {
            isRemixMode = true;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        if (isRemixMode)
        {
            // Hiding runs before showing, so an object listed in both arrays ends up active in
            // either mode.
            hideStoryObjects();
            showRemixObjects();
            Debug.Log("Remix mode loaded!");

        }
        else
        {
            hideRemixObjects();
            showStoryObjects();
            Debug.Log("Story mode loaded!");
        }
    }


    void hideStoryObjects()
    {
        // Every entry in both arrays must be assigned, because each one is dereferenced here.
        foreach (GameObject g in storyObjects)
        {
            g.SetActive(false);
        }
    }

    void showStoryObjects()
    {
        foreach (GameObject g in storyObjects)
        {
            g.SetActive(true);
        }
    }
    
    void hideRemixObjects()
    {
        foreach (GameObject g in remixObjects)
        {
            g.SetActive(false);
        }
    }

    void showRemixObjects()
    {
        foreach (GameObject g in remixObjects)
        {
            g.SetActive(true);
        }
    }
}
