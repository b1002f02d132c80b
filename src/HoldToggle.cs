/*
 * Two-position horizontal slider for the hold option. When the knob is released, it stores 0 for
 * the left point or 1 for the right one, plays a sound, and glides the knob onto that side.
 * Grabbed only marks a value as pending, and Update applies it after release. Bound colliders are
 * enabled only while the knob is held.
 */
using UnityEngine;

public class HoldToggle : MonoBehaviour
{
    public Transform leftPoint;
    public Transform rightPoint;

    public Collider2D leftBound;
    public Collider2D rightBound;

    [HideInInspector]
    public bool grabbed; // Set by GrabHander

    private bool toSetVal = false;
    private bool toMove = false;

    private float timeToMove = 0.1f;
    private float t;
    private Vector3 startPos;
    private Vector3 targetPos;

    private void Start()
    {
        if (leftPoint == null || rightPoint == null)
        {
            Debug.LogWarning("No slider point/s set!");
            return;
        }

        SetSliderToValue();
    }

    private void Update()
    {
        // The return skips movement on this frame, and HoldSet then starts a fresh glide.
        if (!grabbed && toSetVal)
        {
            toSetVal = false;
            HoldSet();
            return;
        }

        if (toMove)
        {
            t += Time.deltaTime / timeToMove;
            // Lerp clamps t at 1, which lets the equality check end the glide.
            transform.position = Vector3.Lerp(startPos, targetPos, t);
            if (transform.position == targetPos)
            {
                toMove = false;
                t = 0f;
            }
        }
    }

    public void Grabbed(bool isGrabbed)
    {
        grabbed = isGrabbed;

        leftBound.enabled = isGrabbed;
        rightBound.enabled = isGrabbed;

        if (isGrabbed)
        {
            toMove = false;
            toSetVal = true;
        }
    }

    public void HoldSet()
    {
        float distanceFromLeft = Vector3.Distance(transform.position, leftPoint.position);
        float distanceFromRight = Vector3.Distance(transform.position, rightPoint.position);

        // Ties go right, to 1. Example: left x -1, right x 1 and the knob at 0.2 give 1.2 and 0.8,
        // so 1.
        if (distanceFromLeft < distanceFromRight)
        {
            GameSettings.instance.SetHoldToHold(0);
            // Both branches play sound entry 24.
            AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[24].sound);
        }
        else
        {
            GameSettings.instance.SetHoldToHold(1);
            AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[24].sound);
        }

        Debug.Log("Hold option set: " + GameSettings.instance.GetHoldToHold());

        SetSliderToValue();
    }

    public void SetSliderToValue()
    {
        startPos = transform.position;
        // GetHoldToHold is read as a bool; true puts the knob at rightPoint's x. y is kept, and z
        // becomes 0.
        if (GameSettings.instance.GetHoldToHold())
        {
            targetPos = new Vector2(rightPoint.position.x, transform.position.y);
        }
        else
        {
            targetPos = new Vector2(leftPoint.position.x, transform.position.y);
        }
        toMove = true;
    }
}
