/*
 * Fades a black sprite between opaque and transparent. FadeIn and FadeOut set the starting colour
 * and the target alpha, and FixedUpdate eases alpha toward that target each physics step. Unless
 * DontFadeIn is set, Start shows the sprite fully black.
 */
using UnityEngine;

public class Fader : MonoBehaviour
{
    public SpriteRenderer sR;
    private Color newColour = new Color(0f, 0f, 0f, 1f);
    private bool isFading;
    public float rate = 3;
    public float targetAlpha;
    public bool DontFadeIn;

    // Start is called before the first frame update
    void Start()
    {
        if (sR == null)
        {
            sR = gameObject.GetComponent<SpriteRenderer>();
        }

        

        if (!DontFadeIn)
        {
            sR.color = new Color(0f, 0f, 0f, 1f);
            sR.enabled = true;
        }
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (isFading == true)
        {
            newColour = sR.color;
            // Each step covers a fixed fraction of the remaining gap, so the fade slows near the
            // target and stops only when Approximately counts the two values as equal.
            newColour.a = Mathf.Lerp(newColour.a, targetAlpha, Time.deltaTime * rate);
            sR.color = newColour;

            if (Mathf.Approximately(newColour.a, targetAlpha))
            {
                isFading = false;
            }
        }
    }

    public void FadeIn()
    {
        sR.color = new Color(0f, 0f, 0f, 1f);

        targetAlpha = 0f;

        isFading = true;
    }

    public void FadeOut()
    {
        sR.color = new Color(0f, 0f, 0f, 0f);

        targetAlpha = 1f;

        isFading = true;
    }

}
