using UnityEngine;
using UnityEngine.SceneManagement;

public class SkipChapterScene : MonoBehaviour
{
    public GameObject skipKeyPrompt;
    public Transitioner transitioner;
    public int chapterIndex;
    [Space(20)]
    public GameObject showcaseText;

    private bool waitForInput = true;
    
    private void Start()
    {
        skipKeyPrompt.SetActive(true);
        AudioManager.instance.StopMusic();
        AudioManager.instance.lowPassFilter.enabled = false;
        AudioManager.instance.highPassFilter.enabled = false;

        // Cutscene music entries for the clean set sit two slots before the remix set, so the
        // index is shifted by 2 to match the active list.
        if(PlayerPrefs.GetInt("RemixActive", 0) == 0 && chapterIndex > 1)
        {
            //Using clean list, remixSceneIndex is greater than cleanSceneIndex
            chapterIndex -= 2;
        }
        else if(PlayerPrefs.GetInt("RemixActive", 0) == 1 && chapterIndex < 2)
        {
            chapterIndex += 2;
        }

        AudioManager.instance.PlayMusic(AudioManager.instance.AD.cutsceneMusic[chapterIndex].music);
    }

    void Update()
    {
        if(waitForInput)
        {
            // GetKey fires on the held button, so a press already held when the scene loads skips
            // at once.
            if(Input.GetKey(KeyCode.Mouse0) || Input.GetKey(KeyCode.Joystick1Button1))
            {
                waitForInput = false;
                skipKeyPrompt.SetActive(false);

                // Scene 0 as the destination means this is the intro, so the menu is told the
                // player came back from the game.
                if(transitioner.sceneToLoadAfter ==  0)
                {
                    //Intro to title
                    PlayerPrefs.SetInt("MenuReturnFromGame", 1);
                    AchievementManager.instance.unlockAchievement(10);
                }

                // The wait is zeroed so the skip starts the fade-out without the usual delay.
                transitioner.secondsToWait = 0f;
                transitioner.WaitAndTransitionOut(0);
            }
        }
    }
}
