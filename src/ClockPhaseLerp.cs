/*
 * Crossfades a clock between phase sprites. Each StartPhaseTransition call fades the next sprite
 * in on the TransitionSprite overlay over the given duration. From the second call on, it first
 * copies the overlay's sprite onto MainSprite and plays a short scale pulse, so the previous phase
 * becomes the base under the new fade. Each kind of coroutine is held in its own field and stopped
 * before it is restarted. On the final phase a whole-second countdown shows on KettleTextTimer; on
 * other phases the timer is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ClockPhaseLerp : MonoBehaviour
{
    public SpriteRenderer MainSprite;
    public SpriteRenderer TransitionSprite;
    public TextMeshPro KettleTextTimer;

    private Coroutine runningTransition, runningPulse, runningCountdown;

    private bool isFirstTransition = true; // Only skip the pulse the FIRST time
    /// <summary>
    /// Captured in Start and used as both the start and the end of every pulse, so the pulse always
    /// settles at the scale the sprite had at start.
    /// </summary>
    private Vector3 initialScale;

    void Start()
    {
        KettleTextTimer.gameObject.SetActive(false);
        initialScale = MainSprite.transform.localScale;
        MainSprite.color = new Color(1f, 1f, 1f, 1f);
        TransitionSprite.color = new Color(1f, 1f, 1f, 0f);
    }

    public void StartPhaseTransition(Sprite nextPhaseSprite, float duration, bool isFinalPhase)
    {
        if (!isFirstTransition)
        {
            // Promotes the current overlay sprite to the base before FadeIn swaps in the next one;
            // the overlay then restarts near zero alpha, so the promoted sprite shows through
            // while the new one fades in.
            MainSprite.sprite = TransitionSprite.sprite;

            if (runningPulse != null)
            {
                StopCoroutine(runningPulse);
            }

            runningPulse = StartCoroutine(PulseAnimation());
        }

        isFirstTransition = false; // Disables the flag after the first use

        if (runningTransition != null)
        {
            StopCoroutine(runningTransition);
        }
        
        runningTransition = StartCoroutine(FadeIn(nextPhaseSprite, duration));       

        if (runningCountdown != null)
        {
            StopCoroutine(runningCountdown);
        }

        if (isFinalPhase)
        {
            runningCountdown = StartCoroutine(CountdownTimer(duration));
        }
        else
        {
            if (KettleTextTimer != null)
            {
                KettleTextTimer.gameObject.SetActive(false);
            }           
        }
    }

    private IEnumerator FadeIn(Sprite nextSprite, float duration)
    {
        TransitionSprite.sprite = nextSprite;

        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            // With a duration of zero the loop never runs and the overlay jumps straight to full
            // opacity; otherwise alpha rises linearly, for example 0.5 at two seconds into a
            // four-second fade.
            float alpha = Mathf.Clamp01(elapsed / duration);
            TransitionSprite.color = new Color(1f, 1f, 1f, alpha);

            yield return null;
        }

        TransitionSprite.color = new Color(1f, 1f, 1f, 1f);
    }

    private IEnumerator PulseAnimation()
    {
        float pulseScale = 1.15f;
        float timeToPeak = 0.1f;
        float timeToReturn = 0.15f;

        Vector3 targetScale = initialScale * pulseScale;
        float elapsed = 0f;

        // Scale Up
        while (elapsed < timeToPeak)
        {
            elapsed += Time.deltaTime;
            MainSprite.transform.localScale = Vector3.Lerp(initialScale, targetScale, elapsed / timeToPeak);
            yield return null;
        }

        elapsed = 0f;

        // Scale Down
        while (elapsed < timeToReturn)
        {
            elapsed += Time.deltaTime;
            MainSprite.transform.localScale = Vector3.Lerp(targetScale, initialScale, elapsed / timeToReturn);
            yield return null;
        }

        MainSprite.transform.localScale = initialScale;
    }

    private IEnumerator CountdownTimer(float duration)
    {
        if (KettleTextTimer == null)
        {
            yield break;
        }

        KettleTextTimer.gameObject.SetActive(true);

        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            float timeLeft = duration - elapsed;

            // "F0" rounds to whole seconds, so 2.6 s left shows "3".
            KettleTextTimer.text = timeLeft.ToString("F0");

            yield return null;
        }

        KettleTextTimer.text = "";
        KettleTextTimer.gameObject.SetActive(false);
    }
}
