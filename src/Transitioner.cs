using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class Transitioner : MonoBehaviour
{
    [Tooltip("Chapter scene is the intro scene or thanks for playing scene, for example.")]
    public bool isChapterScene;
    [Tooltip("Used only if isChapterScene is set to true.")]
    public SimpleBackgroundScale simpleBGScale;
    [Tooltip("Used only if isChapterScene is set to true.")]
    public int sceneToLoadAfter;

    [Tooltip("Leave a level null to use standard fade. Use only first slot for chapter scenes.")]
    public GameObject[] openings;
    [Space(20)]
    [Tooltip("Leave a level null to use standard fade. Use only first slot for chapter scenes.")]
    public GameObject[] closings;
    public GameObject endScreen;
    public Fader cameraFader;
    [Tooltip("Seconds to wait before a transition (in or now) begins.")]
    [Space(20)]
    public float secondsToWait = 0.5f;
    public ObjectFade[] fadesToTrigger;

    private int thisLevel;
    [HideInInspector]
    public bool fadeInsAboutDone;
    private GameObject vfxObj;
    private bool trackStart = true;
    private bool trackOpening;
    private bool trackClosing;
    
    public void Start()
    {
        trackStart = true;
        fadeInsAboutDone = false;
        if(isChapterScene)
        {
            WaitAndTransitionIn(0);
        }
    }

    public void WaitAndTransitionIn(int level)
    {
        if(!isChapterScene)
        {
            // Levels count from 1 but the openings and closings arrays from 0, so level 3 uses
            // slot 2.
            thisLevel = level - 1;
            Invoke("TransitionIn", secondsToWait);
        }
        else
        {
            thisLevel = 0;
            Invoke("TransitionIn", secondsToWait);
        }

    }

    public void WaitAndTransitionOut(int level)
    {
        if(!isChapterScene)
        {
            thisLevel = level - 1;

            // Clamped so level 0 or below still maps to the first slot instead of reading before
            // the array.
            if(thisLevel < 0)
            {
                thisLevel = 0;
            }

            Invoke("TransitionOut", secondsToWait);
        }
        else
        {
            thisLevel = 0;
            Invoke("TransitionOut", secondsToWait);
        }
    }

    void TransitionIn()
    {
        // An empty slot means the camera fade is used instead of an opening object.
        if (openings[thisLevel] == null)
        {
            cameraFader.FadeIn();
        }
        else
        {
            CreateOpeningObject(thisLevel);
        }

        if(!isChapterScene)
        {
            // The background is chosen by the same zero-based slot as the opening.
            BGLoader.instance.LoadSelectedBG(thisLevel);
        }

    }
    
    void TransitionOut()
    {
        if(!isChapterScene)
        {
            endScreen.SetActive(false);
        }

        TriggerFadeOuts();
    }

    void CreateOpeningObject(int slot)
    {
        vfxObj = Instantiate(openings[slot], new Vector3(0f, 0f, 0f), Quaternion.identity);
        // The spawned opener must carry a Canvas, or this line throws.
        vfxObj.GetComponent<Canvas>().worldCamera = Camera.main;

        // Slot 6 gets an extra sound when its object appears.
        if(slot == 6)
        {
            //6 is the BOW
            AudioManager.instance.PlaySFX(AudioManager.instance.AD.sfx[14].sound[0]);
        }

        trackOpening = true;
        Debug.Log("[Transitioner] Opener loaded and tracking completion.");
    }

    void CreateClosingObject(int slot)
    {
        vfxObj = Instantiate(closings[slot], new Vector3(0f, 0f, 0f), Quaternion.identity);
        vfxObj.GetComponent<Canvas>().worldCamera = Camera.main;

        if (slot == 6)
        {
            //6 is the BOW
            AudioManager.instance.PlaySFX(AudioManager.instance.AD.sfx[14].sound[0]);
        }

        trackClosing = true;
        Debug.Log("[Transitioner] Closer loaded and tracking completion.");
    }
    
    void Update()
    {
        // With no opening object there is nothing to wait for, so fade-ins start on the first
        // frame; return keeps the other checks out of that frame.
        if(trackStart && openings[thisLevel] == null)
        {
            trackStart = false;
            Debug.Log("[Transitioner] Opener completed.");

            if (!isChapterScene)
            {
                BGLoader.instance.StartScale();
            }
            else
            {
                if(simpleBGScale != null)
                {
                    simpleBGScale.StartScale();
                }
            }

            TriggerFadeIns();

            return;
        }
        
        // A spawned opener is treated as finished once it destroys itself, which makes vfxObj
        // compare equal to null.
        if (trackOpening && vfxObj == null)
        {
            trackOpening = false;
            Debug.Log("[Transitioner] Opener completed.");

            if (!isChapterScene)
            {
                BGLoader.instance.StartScale();
            }
            else
            {
                if (simpleBGScale != null)
                {
                    simpleBGScale.StartScale();
                }
            }

            TriggerFadeIns();
        }

        // Closers finish the same way, and only then is the next scene loaded.
        if(trackClosing && vfxObj == null)
        {
            trackClosing = false;
            Debug.Log("[Transitioner] Closer completed.");

            if (!isChapterScene)
            {
                LevelManager.instance.LoadNextLevel();
            }
            else
            {
                //If not in level select and is chapter scene
                Debug.Log("[Transitioner] Loading scene " + sceneToLoadAfter.ToString() + "...");
                SceneManager.LoadScene(sceneToLoadAfter);
            }

            return;
        }

        
    }

    void TriggerFadeIns()
    {
        Debug.Log("[Transitioner] Fading in...");

        // Without an opening object the fades wait 2.5 seconds so the camera fade can run first;
        // after an opener, 0.5 seconds.
        if (openings[thisLevel] == null)
        {
            for(int i = 0; i < fadesToTrigger.Length; i++)
            {
                fadesToTrigger[i].waitSecondsToFade = 2.5f;
                fadesToTrigger[i].StartFadeIn();
            }
        }
        else
        {
            for (int i = 0; i < fadesToTrigger.Length; i++)
            {
                fadesToTrigger[i].waitSecondsToFade = 0.5f;
                fadesToTrigger[i].StartFadeIn();
            }
        }

        // The 3-second flag gates effects such as splash sounds until the scene has settled.
        StartCoroutine("FadeInsAboutDone");
    }

    IEnumerator FadeInsAboutDone()
    {
        yield return new WaitForSeconds(3f);
        fadeInsAboutDone = true;
        Debug.Log("[Transitioner] Fade-ins about done.");
    }


    void TriggerFadeOuts()
    {
        Debug.Log("[Transitioner] Fading out...");

        for (int i = 0; i < fadesToTrigger.Length; i++)
        {
            // Fade-outs start at once; the 3-second wait below gives them time before the closing
            // step.
            fadesToTrigger[i].waitSecondsToFade = 0f;
            fadesToTrigger[i].StartFadeOut();
        }

        StartCoroutine("WaitToFade");
    }

    IEnumerator WaitToFade()
    {
        yield return new WaitForSeconds(3f);

        // With no closing object the camera fades and the load follows 2 seconds later; otherwise
        // the closer's own end triggers the load.
        if (closings[thisLevel] == null)
        {
            cameraFader.FadeOut();
            StartCoroutine("WaitToLoadGame");
        }
        else
        {
            CreateClosingObject(thisLevel);
        }
            
        Debug.Log("[Transitioner] Fade-outs about done.");
    }

    IEnumerator WaitToLoadGame()
    {
        yield return new WaitForSeconds(2f);

        if (!isChapterScene)
        {
            LevelManager.instance.LoadNextLevel();
        }
        else
        {
            //If not in level select and is chapter scene
            Debug.Log("[Transitioner] Loading scene " + sceneToLoadAfter.ToString() + "...");

            // Scene 1 goes through the level manager rather than a plain scene load.
            if(sceneToLoadAfter == 1)
            {
                //Level select
                LevelManager.instance.LoadLevel(1);
            }
            else
            {
                SceneManager.LoadScene(sceneToLoadAfter);
            }
        }
    }
}
