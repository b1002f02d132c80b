/*
 * Pops an object in and out by animating its local scale over a given number of seconds, from zero
 * up to the scale it had at Awake and back down to zero.
 */
using UnityEngine;
using System.Collections;

public class ScaleEffect : MonoBehaviour
{
    private Vector3 initialScale;

    void Awake()
    {
        // Store the original scale and reset to zero
        initialScale = transform.localScale;
        // The object stays invisible at zero scale until ScaleIn runs.
        transform.localScale = Vector3.zero;
    }

    public IEnumerator ScaleIn(float duration)
    {
        float timer = 0f;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            transform.localScale = Vector3.Lerp(Vector3.zero, initialScale, timer / duration);
            yield return null;
        }
        // Lerp clamps past t=1, and this line snaps to the exact scale; with a duration of 0 the
        // loop is skipped and the scale jumps straight here.
        transform.localScale = initialScale;
    }

    public IEnumerator ScaleOut(float duration)
    {
        float timer = 0f;
        // Starting from the current scale lets a scale-out that interrupts a scale-in shrink
        // smoothly.
        Vector3 startScale = transform.localScale;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            transform.localScale = Vector3.Lerp(startScale, Vector3.zero, timer / duration);
            yield return null;
        }
        transform.localScale = Vector3.zero; // Ensure scale is zero when done
    }
}
