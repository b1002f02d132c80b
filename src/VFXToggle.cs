using UnityEngine;
using Steamworks;

public class VFXToggle : MonoBehaviour
{
    public Transform leftPoint;
    public Transform rightPoint;
    public Collider2D leftBound;
    public Collider2D rightBound;
    private float timeToMove = 0.1f;
    [HideInInspector]
    public bool grabbed;

    private bool toSetVal;

    private bool toMove;
    private float t;

    private Vector3 startPos;
    private Vector3 targetPos;

    private void Start()
    {
        if(leftPoint == null || rightPoint == null)
        {
            Debug.LogWarning("No slider point/s set!");
        }
        else
        {
            SetSliderToValue();
        }
    }

    void Update()
    {
        // The value is applied on the first frame after release, so dropping the handle snaps it
        // to the nearer side.
        if(!grabbed && toSetVal)
        {
            toSetVal = false;
            VFXSet();
            return;
        }

        if(toMove)
        {
            // At 0.1 seconds per move, a frame of 0.05 seconds covers half the distance.
            t += Time.deltaTime / timeToMove;
            transform.position = Vector3.Lerp(startPos, targetPos, t);

            // Lerp clamps t at 1, so the exact position is reached and this comparison ends the
            // move.
            if(transform.position == targetPos)
            {
                toMove = false;
                t = 0f;
            }
        }
    }

    public void Grabbed(bool isGrabbed)
    {
        grabbed = isGrabbed;
        // The bound colliders are only active while the handle is held, limiting how far it can be
        // dragged.
        leftBound.enabled = isGrabbed;
        rightBound.enabled = isGrabbed;

        if(isGrabbed)
        {
            toMove = false;
            // Grabbing cancels any running snap and marks the value to be set on release.
            toSetVal = true;
        }
    }

    public void VFXSet()
    {
        float distLeft = Vector3.Distance(transform.position, leftPoint.position);
        float distRight = Vector3.Distance(transform.position, rightPoint.position);

        // Whichever end the handle is nearer decides the setting; an exact tie turns effects on.
        if(distLeft < distRight)
        {
            GameSettings.instance.SetEnableVFX(0);
            AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[24].sound);
        }
        else
        {
            GameSettings.instance.SetEnableVFX(1);
            AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[24].sound);
        }

        Debug.Log("VFX toggle set: " + GameSettings.instance.GetEnableVFX().ToString());
        SetSliderToValue();
    }

    public void SetSliderToValue()
    {
        startPos = transform.position;

        if (GameSettings.instance.GetEnableVFX())
        {
            // Only x comes from the end point; the handle keeps its own y, and its z becomes 0.
            targetPos = new Vector2(rightPoint.position.x, transform.position.y);
        }
        else
        {
            targetPos = new Vector2(leftPoint.position.x, transform.position.y);
        }

        toMove = true;
    }
}
