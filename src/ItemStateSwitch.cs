/*
 * Swaps sr's sprite between two assigned sprites; sr must be set before either call.
 */
using UnityEngine;

public class ItemStateSwitch : MonoBehaviour
{
    public SpriteRenderer sr;

    public Sprite defaultSprite;
    public Sprite activeSprite;

    public void SetActiveState()
    {
        sr.sprite = activeSprite;
    }

    public void SetDefaultState()
    {
        sr.sprite = defaultSprite;
    }
}
