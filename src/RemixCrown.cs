/*
 * Shows a crown sprite for one level, chosen from a saved PlayerPrefs flag. For levels 1 to 8 it
 * reads the integer key "RM" plus the level number, which defaults to 0 when unset. A zero gives
 * the empty crown with the normal doodle material; any other value gives the full crown with the
 * intense one. The lookup runs once from Start, so later PlayerPrefs changes show only when a new
 * instance starts.
 */
using UnityEngine;

public class RemixCrown : MonoBehaviour
{
    /// <summary>
    /// Inspector spacing only; it has no effect at runtime.
    /// </summary>
    [Space(20)]

    public Sprite emptyCrown;
    /// <summary>
    /// Shown when the level's saved flag is nonzero.
    /// </summary>
    public Sprite fullCrown;

    /// <summary>
    /// Paired with emptyCrown; doodleEffectIntense goes with fullCrown.
    /// </summary>
    public Material doodleEffect;
    public Material doodleEffectIntense;

    [Space(20)]
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Selects which saved key is read. Values outside 1–8 fall to the default case and leave the
    /// renderer's current sprite and material untouched.
    /// </summary>
    public int level = 1;

    void Start()
    {
        // The crown is refreshed only when the component is enabled at the moment Start runs.
        if (enabled == true)
        {
            UpdateCrown();
        }
    }

    /// <summary>
    /// Called only from Start here. Each case applies the same rule to its own key, so level 6
    /// reads "RM6" and nothing else.
    /// </summary>
    void UpdateCrown()
    {
        switch (level)
        {
            case 1:
            {
                // Any nonzero stored value counts as earned, so 1 and 2 both give the full crown,
                // and a missing key reads as 0 and gives the empty one.
                if (PlayerPrefs.GetInt("RM1", 0) == 0)
                {
                    spriteRenderer.sprite = emptyCrown;
                    spriteRenderer.material = doodleEffect;
                }
                else
                {
                    spriteRenderer.sprite = fullCrown;
                    spriteRenderer.material = doodleEffectIntense;
                }
                break;
            }

            case 2:
            {
                if (PlayerPrefs.GetInt("RM2", 0) == 0)
                {
                    spriteRenderer.sprite = emptyCrown;
                    spriteRenderer.material = doodleEffect;
                }
                else
                {
                    spriteRenderer.sprite = fullCrown;
                    spriteRenderer.material = doodleEffectIntense;
                }
                break;
            }

            case 3:
            {
                if (PlayerPrefs.GetInt("RM3", 0) == 0)
                {
                    spriteRenderer.sprite = emptyCrown;
                    spriteRenderer.material = doodleEffect;
                }
                else
                {
                    spriteRenderer.sprite = fullCrown;
                    spriteRenderer.material = doodleEffectIntense;
                }
                break;
            }

            case 4:
            {
                if (PlayerPrefs.GetInt("RM4", 0) == 0)
                {
                    spriteRenderer.sprite = emptyCrown;
                    spriteRenderer.material = doodleEffect;
                }
                else
                {
                    spriteRenderer.sprite = fullCrown;
                    spriteRenderer.material = doodleEffectIntense;
                }
                break;
            }

            case 5:
            {
                if (PlayerPrefs.GetInt("RM5", 0) == 0)
                {
                    spriteRenderer.sprite = emptyCrown;
                    spriteRenderer.material = doodleEffect;
                }
                else
                {
                    spriteRenderer.sprite = fullCrown;
                    spriteRenderer.material = doodleEffectIntense;
                }
                break;
            }

            case 6:
            {
                if (PlayerPrefs.GetInt("RM6", 0) == 0)
                {
                    spriteRenderer.sprite = emptyCrown;
                    spriteRenderer.material = doodleEffect;
                }
                else
                {
                    spriteRenderer.sprite = fullCrown;
                    spriteRenderer.material = doodleEffectIntense;
                }
                break;
            }

            case 7:
            {
                if (PlayerPrefs.GetInt("RM7", 0) == 0)
                {
                    spriteRenderer.sprite = emptyCrown;
                    spriteRenderer.material = doodleEffect;
                }
                else
                {
                    spriteRenderer.sprite = fullCrown;
                    spriteRenderer.material = doodleEffectIntense;
                }
                break;
            }

            case 8:
            {
                if (PlayerPrefs.GetInt("RM8", 0) == 0)
                {
                    spriteRenderer.sprite = emptyCrown;
                    spriteRenderer.material = doodleEffect;
                }
                else
                {
                    spriteRenderer.sprite = fullCrown;
                    spriteRenderer.material = doodleEffectIntense;
                }
                break;
            }

            default:
            {
                // Unknown levels intentionally change nothing.
                break;
            }
        }
    }
}
