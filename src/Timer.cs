/*
 * Runs a countdown clock for one level. Start chooses totalTime. In normal mode it is the level's
 * entry in GameManager.levelTimes, scaled by difficulty. In endless mode that base shrinks with
 * the saved endless score. Ticking stays off until DelayStart waits a second and records
 * startTime; EnableTimer starts it, as does Start on level 2. FixedUpdate then tracks elapsed
 * time, turns the hand and starts the warning flash in the last flashTime seconds. On timeout it
 * costs a life, retracts hand handRef through NeedLogic and calls Reset. Level 2 instead runs a
 * five-phase kettle sequence and opens the end-game popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class Timer : MonoBehaviour
{
    public NeedLogic NL;
    /// <summary>
    /// Endless score that removes half the base time. At the default 20, the cut reaches its cap at
    /// a score of 10.
    /// </summary>
    public float timeReduction = 20f;
    public float totalTime;
    public float elapsedTime;
    public int handRef;

    public float startTime;
    public float currentTime;
    public float flashTime;

    /// <summary>
    /// Toggled by PauseUnpause to decide whether to pause or resume the kettle audio.
    /// </summary>
    private bool paused;
    public bool beepStarted;
    public bool ticking;
    public GameObject redOverlay;
    public SpriteRenderer clockFace;
    public List<Sprite> clockFaces;
    private Vector3 originalClockScale;

    /// <summary>
    /// Kettle stage on level 2. It rises by one each time another fifth of totalTime passes.
    /// </summary>
    public int phase;
    public List<Sprite> kettles;
    public GameObject kettleSteam;

    public List<AudioSource> kettleLayers;

    void Start()
    {
        Cursor.visible = false;

        originalClockScale = clockFace.transform.localScale;
        if(PlayerPrefs.GetInt("EndlessMode", 0) == 0)
        {
            totalTime = GameManager.instance.levelTimes[LevelManager.instance.GetCurrentLevel()];
            if (PlayerPrefs.GetInt("Difficulty", 1) == 0)
            {
                // Difficulty 0 gives 1.5 times the time and 2 gives half. Any other value,
                // including the default 1, keeps the base time.
                totalTime *= 1.5f;
            }
            else if (PlayerPrefs.GetInt("Difficulty", 1) == 2)
            {
                totalTime *= 0.5f;
            }
        }
        else
        {
            float timeCut = 0;
            // The cut grows with the score and is capped at half the base. With base 30 and
            // timeReduction 20: score 6 gives 0.3, a cut of 6 × 30 / 20 = 9 and a total of 21.
            // Score 10 cuts 15, and every score above 10 also ends at 15.
            if ((PlayerPrefs.GetInt("EndlessScore", 0) / timeReduction) <= 0.5f)
            {
                timeCut = (PlayerPrefs.GetInt("EndlessScore", 0) * GameManager.instance.levelTimes[LevelManager.instance.GetCurrentLevel()]) / timeReduction;
            }
            else timeCut = GameManager.instance.levelTimes[LevelManager.instance.GetCurrentLevel()] / 2f;

            totalTime = GameManager.instance.levelTimes[LevelManager.instance.GetCurrentLevel()] - timeCut;
        }

        if (LevelManager.instance.GetCurrentLevel() == 2) // Time to caffeinate level
        {
            StartCoroutine("DelayStart");
        }

        if (kettleSteam != null) kettleSteam.SetActive(false);

    }

    
    void FixedUpdate()
    {
        // Recorded only. Nothing in this class reads it.
        currentTime = Time.time;
        if (ticking)
        {
            // Elapsed time stops updating once it reaches totalTime, so it holds its first value
            // at or past the limit.
            if(elapsedTime < totalTime)
            {
                elapsedTime = Time.time - startTime;
            }

            // Runs once per countdown, since only Reset clears beepStarted.
            if(totalTime - elapsedTime < flashTime && !beepStarted)
            {
                beepStarted = true;
                if(LevelManager.instance.GetCurrentLevel() != 2) // Stop ticking on speedrun level
                {
                    StartCoroutine("ClockFlash");
                }

            }

            if(LevelManager.instance.GetCurrentLevel() == 2)
            {
                if (!GameManager.instance.endGamePopup.activeSelf) // Code stops at end of game (not an elegant fix)
                {
                    // Thresholds fall at (phase + 1) fifths of totalTime. With totalTime 60, phase
                    // goes 0 to 1 at 12 s and 1 to 2 at 24 s. kettleLayers needs an entry at each
                    // new phase index.
                    if (elapsedTime > ((totalTime / 5) * phase) + (totalTime / 5))
                    {
                        phase++;
                        if (kettleLayers.Count > 0) kettleLayers[phase].enabled = true;
                        if(phase < kettles.Count)
                        {
                            GameObject.FindFirstObjectByType<ClockPhaseLerp>().StartPhaseTransition(kettles[phase], totalTime / 5, phase == (kettles.Count - 1));
                            // Phase 4 starts at four fifths of the time. The shake lasts two phase
                            // lengths, which runs past the end of the clock.
                            if (phase == 4)
                            {
                                StartCoroutine(KettleShake(totalTime / 5 * 2 + 0, 0.1f));
                                if (kettleSteam != null) kettleSteam.SetActive(true);
                            }
                        }
                    }
                }
            }

            // On normal levels timeout resets the clock, and ticking stays off until EnableTimer
            // runs again. On level 2 the end-game popup opens only once, because of the activeSelf
            // check.
            if (elapsedTime >= totalTime && !GameManager.instance.gameEnded)
            {
                if (LevelManager.instance.GetCurrentLevel() != 2)
                {
                    GameManager.instance.LoseLife();
                    NL.RetractHand(handRef);
                    Reset();
                }
                else if (!GameManager.instance.endGamePopup.activeSelf)
                {
                    GameManager.instance.EnableEndgame(false);
                }
            }

            // Turns the hand (360 / totalTime) / 50 degrees per physics step. That makes one full
            // turn over totalTime only at 50 steps per second, Unity's default 0.02 s step. With
            // totalTime 30 it is 0.24 degrees per step.
            hand.transform.Rotate(new Vector3(0, 0, -(360/(totalTime))/50f));
        }
        else
        {
            // While stopped, the hand eases back toward zero rotation, covering a small fraction
            // of the remaining angle each step.
            hand.gameObject.transform.rotation = Quaternion.Lerp(hand.gameObject.transform.rotation, Quaternion.Euler(0, 0, 0), 1 * Time.deltaTime);
            
        }
    }

    public void Reset()
    {
        ticking = false;
        elapsedTime = 0;
        // startTime is set again by DelayStart, so this value matters only until ticking restarts.
        startTime = Time.time;
        StopCoroutine("DelayStart");
        StopCoroutine("ClockFlash");
        StopCoroutine("FastClockFlash");
        beepStarted = false;
        clockFace.sprite = clockFaces[0];
        // A single small lerp step. The rest of the return to zero happens in FixedUpdate while
        // ticking is false.
        hand.gameObject.transform.rotation = Quaternion.Lerp(hand.gameObject.transform.rotation, Quaternion.Euler(0, 0, 0), 1 * Time.deltaTime);
    }

    public void EnableTimer()
    {
        // Starting a coroutine on an inactive object fails, so the request is skipped there.
        if(this.isActiveAndEnabled)
        {
            StartCoroutine("DelayStart");
        }
    }

    IEnumerator DelayStart()
    {
        // Scaled time. startTime is recorded after the wait, so the one-second delay does not
        // count against the clock.
        yield return new WaitForSeconds(1f);
        ticking = true;
        startTime = Time.time;
        StopCoroutine("DelayStart");
    }

    IEnumerator ClockFlash()
    {
        // Four slow beats of 1 second each: 0.1 s growing to 1.5 times the scale, then 0.9 s back.
        // FastClockFlash follows with four beats of 0.4 s, about 5.6 s in all.
        for (int i = 0; i < 4; i++)
        {
            clockFace.sprite = clockFaces[1];
            AudioManager.instance.PlaySFX(AudioManager.instance.AD.sfx[3].sound[0]); // Tick Sound
            yield return StartCoroutine(ScaleOverTime(0.1f, originalClockScale * 1.5f)); // Scale up
            clockFace.sprite = clockFaces[0];
            yield return StartCoroutine(ScaleOverTime(0.9f, originalClockScale)); // Scale back down
        }
        StopCoroutine("ClockFlash");

        StartCoroutine("FastClockFlash");
    }

    IEnumerator FastClockFlash()
    {
        for (int i = 0; i < 4; i++)
        {
            clockFace.sprite = clockFaces[1];
            AudioManager.instance.PlaySFX(AudioManager.instance.AD.sfx[3].sound[0]); // Tick Sound
            yield return StartCoroutine(ScaleOverTime(0.1f, originalClockScale * 1.5f)); // Scale up
            clockFace.sprite = clockFaces[0];
            yield return StartCoroutine(ScaleOverTime(0.3f, originalClockScale)); // Scale back down
        }
        StopCoroutine("FastClockFlash");
    }

    IEnumerator ScaleOverTime(float duration, Vector3 targetScale)
    {
        // Starts from the current scale, so a beat that was interrupted continues from wherever it
        // stopped.
        Vector3 startScale = clockFace.transform.localScale;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            clockFace.transform.localScale = Vector3.Lerp(startScale, targetScale, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        clockFace.transform.localScale = targetScale; // Set exactly at the end
    }

    public void PauseUnpause()
    {
        if(paused)
        {
            // Only layers that are active and enabled are touched, so layers the phase sequence
            // has not enabled yet stay silent.
            if (kettleLayers.Count > 0) for (int i = 0; i < kettleLayers.Count; i++) if (kettleLayers[i].isActiveAndEnabled) kettleLayers[i].Play();
        }
        else
        {
            if (kettleLayers.Count > 0) for (int i = 0; i < kettleLayers.Count; i++) if (kettleLayers[i].isActiveAndEnabled) kettleLayers[i].Pause();
        }
        paused = !paused;
        
    }

    private IEnumerator KettleShake(float duration, float strength)
    {
        Vector3 start = transform.position;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            // Each frame moves the object up to half of strength on x and y from the starting
            // point, then puts it back at the end.
            float x = (Random.value - 0.5f) * strength;
            float y = (Random.value - 0.5f) * strength;
            transform.localPosition = new Vector3(start.x + x, start.y + y, start.z);
            elapsed += Time.deltaTime;
            yield return null;
        }
        transform.localPosition = start;
        StopCoroutine("FastClockFlash");
    }

    [Range(-0.95f, 0.93f)]
    public float handAngle;
    public Transform hand;
    public Quaternion rot;
}
