/*
 * Drives the scene's URP post-processing. After a short delay it picks a volume profile from the
 * menu flag or the current level and caches that profile's chromatic aberration and colour
 * adjustment overrides. Update then animates them frame by frame. ChromaticOn, ChromaticOff and
 * LastLife only raise flags, which Update turns into timed lerps. EndGame zeroes both effects and
 * stops all further animation.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class PostProcessingManager : MonoBehaviour
{
    /// <summary>
    /// Cached from the LevelManager singleton in Start and queried for the level number in
    /// DelayedStart and every Update.
    /// </summary>
    private LevelManager levelManger;

    //Volume in our scene
    public Volume pVolume;

    //Profiles our Volume can use
    public VolumeProfile[] pProfiles;
    /// <summary>
    /// Menu mode picks profile 0 and makes Update return at once, so the menu gets no animation.
    /// </summary>
    public bool isMainMenu = false;

    //The Colour Adjustments we want to affect
    private ChromaticAberration chromaticAberration;
    private float initialChrVal;
    /// <summary>
    /// Length in seconds of every timed lerp here; it also scales the level 8 oscillation's lerp
    /// factor.
    /// </summary>
    private float speed = 0.5f;

    private bool chromaticOn;
    private bool chromaticOff;

    private ColorAdjustments colourAdjustments;
    private float initialSatVal;

    private bool lastLife;
    private bool gameEnded;

    /// <summary>
    /// Timer shared by the last-life fade and the ChromaticOn/ChromaticOff ramps; each resets it to
    /// 0 when it finishes.
    /// </summary>
    private float currentTime;
    /// <summary>
    /// Elapsed time in the current up or down phase of the level 8 oscillation.
    /// </summary>
    private float currentTimeB;
    private bool chromaticUp;

    // Start is called before the first frame update
    void Start()
    {
        levelManger = LevelManager.instance;

        if (isMainMenu)
        {
            // Both branches defer setup by 0.1 seconds, so the effect fields stay null until
            // DelayedStart runs and EndGame or ResetCurrentProfile must not be called before then.
            Invoke(nameof(DelayedStart), 0.1f);
        }
        else
        {
            gameEnded = false;
            lastLife = false;
            Invoke(nameof(DelayedStart), 0.1f);
        }
    }

    void DelayedStart()
    {
        //Set volume profile at runtime
        if (isMainMenu)
        {
            pVolume.profile = pProfiles[0];
        }
        else
        {
            // Only levels 5 and 8 swap profiles; any other level keeps whatever profile the Volume
            // already has.
            switch (levelManger.GetCurrentLevel())
            {
                case 5:
                {
                    pVolume.profile = pProfiles[1];
                    Debug.Log("[PostProcessingManager] Level 5 profile set.");
                    break;
                }
                case 8:
                {
                    pVolume.profile = pProfiles[2];
                    Debug.Log("[PostProcessingManager] Level 8 profile set.");
                    break;
                }
            }
        }

        //Try get Component of Chromatic Aberration in our volume profile,
        pVolume.profile.TryGet(out chromaticAberration);
        // TryGet leaves the out value null when the profile lacks the override, and this line then
        // dereferences it, so every profile used must contain both Chromatic Aberration and Colour
        // Adjustments.
        initialChrVal = chromaticAberration.intensity.value;

        //Try get Component of Colour Adjustments in our volume profile,
        pVolume.profile.TryGet(out colourAdjustments);
        initialSatVal = colourAdjustments.saturation.value;

        // Saturation always starts at 0 whatever the profile holds; the authored value survives
        // only in initialSatVal for ResetCurrentProfile.
        colourAdjustments.saturation.value = 0f;

        if(!isMainMenu)
        {
            if(levelManger.GetCurrentLevel() == 8)
            {
                chromaticOn = true;

                //Particles are toggle between ON and OFF
                if (GameSettings.instance.GetEnableVFX())
                {
                    chromaticOn = true;
                }
                else
                {
                    // With VFX disabled on level 8, aberration is forced to 0 and the oscillation
                    // below never runs.
                    chromaticOn = false;
                    chromaticAberration.intensity.value = 0f;
                }
            }
        }
    }

    void Update()
    {
        //so no other post processing is applied after the game ends
        if (gameEnded || isMainMenu)
        {
            return;
        }

        if(lastLife)
        {
            if(currentTime <= speed)
            {
                currentTime += Time.deltaTime;

                // Fades saturation from 0 to -50 over 0.5 s: after 0.25 s, t = 0.5 gives -25. The
                // overshooting last step is clamped by Lerp to -50, and that value stays after the
                // flag clears.
                colourAdjustments.saturation.value = Mathf.Lerp(0f, -50f, currentTime / speed);
            }
            else
            {
                currentTime = 0f;
                lastLife = false;
            }
        }

        // This check comes after the last-life fade, so desaturation still plays with VFX off; the
        // log repeats every frame while VFX is disabled.
        if (!GameSettings.instance.GetEnableVFX())
        {
            Debug.Log("VFX is disabled. Can't add extra PostProcessing.");
            return;
        }

        if (levelManger.GetCurrentLevel() == 8 && chromaticOn)
        {
            //Chromatic Aberration Going Up
            if (chromaticUp)
            {
                //Increase intencity to allow CAUp to toggle down or keep going up
                if (currentTimeB <= Random.Range(1f, 3f))
                {
                    currentTimeB += Time.deltaTime;

                    // Both end points are redrawn each frame, and t = currentTimeB / 0.5 passes 1
                    // after half a second. Lerp then clamps, so for the rest of the phase
                    // intensity jumps to a fresh value in 0.3–0.4.
                    chromaticAberration.intensity.value = Mathf.Lerp(Random.Range(0.1f, 0.2f),
                                                                     Random.Range(0.3f, 0.4f), currentTimeB / speed);
                }
                else
                {
                    currentTimeB = 0f;
                    chromaticUp = false;
                }
            }
            //Chromatic Aberration Going Down
            else
            {
                if (currentTimeB <= Random.Range(1f, 3f))
                {
                    currentTimeB += Time.deltaTime;

                    // Mirror of the upward phase: after half a second intensity takes a new random
                    // value in 0.1–0.2 each frame.
                    chromaticAberration.intensity.value = Mathf.Lerp(Random.Range(0.3f, 0.4f),
                                                                     Random.Range(0.1f, 0.2f), currentTimeB / speed);
                }
                else
                {
                    currentTimeB = 0f;
                    chromaticUp = true;
                }
            }
        }
        else
        {
            if (chromaticOn)
            {
                if (currentTime <= speed)
                {
                    currentTime += Time.deltaTime;

                    // On levels other than 8, ChromaticOn ramps intensity from 0 to 0.1 over 0.5 s
                    // and then clears its flag.
                    chromaticAberration.intensity.value = Mathf.Lerp(0f, 0.1f, currentTime / speed);
                }
                else
                {
                    currentTime = 0f;
                    chromaticOn = false;
                }
            }

            if(chromaticOff)
            {
                if (currentTime <= speed)
                {
                    currentTime += Time.deltaTime;

                    // ChromaticOff ramps 0.1 back to 0 using the same shared timer.
                    chromaticAberration.intensity.value = Mathf.Lerp(0.1f, 0f, currentTime / speed);
                }
                else
                {
                    currentTime = 0f;
                    chromaticOff = false;
                }
            }
        }
    }

    public void ChromaticOn()
    {
        // On level 8 nothing in Update clears this flag, so once set the oscillation keeps
        // running.
        chromaticOn = true;
    }

    public void ChromaticOff()
    {
        chromaticOff = true;
    }

    public void LastLife()
    {
        lastLife = true;
    }

    public void EndGame()
    {
        // Once set, nothing shown clears this flag, so Update stays inert for the rest of the
        // scene.
        gameEnded = true;
        colourAdjustments.saturation.value = 0f;
        chromaticAberration.intensity.value = 0f;

        Debug.Log("[PostProcessingManager] Reset for end game screen.");
    }

    public void ResetCurrentProfile()
    {
        colourAdjustments.saturation.value = 0f;
        // Restores the intensity and saturation captured in DelayedStart; it does not clear
        // gameEnded or any pending effect flag.
        chromaticAberration.intensity.value = initialChrVal;
        colourAdjustments.saturation.value = initialSatVal;

        Debug.Log("[PostProcessingManager] Profile reset.");
    }
}
