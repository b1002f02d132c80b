/*
 * Three-position vertical slider for difficulty: when the knob is released, it picks the nearest
 * of the low, mid and high points, stores 0, 1 or 2 in GameSettings, then glides onto that point's
 * height. Grabbed only marks a value as pending, and Update applies it after release. The bound
 * colliders are enabled only while the knob is held.
 */
using UnityEngine;

public class Difficulty : MonoBehaviour
{
    public Transform highPoint;
    public Transform midPoint;
    public Transform lowPoint;

    public Collider2D upperBound;
    public Collider2D lowerBound;

    [HideInInspector]
    public bool grabbed; // Set by GrabHander

    private bool toSetVal = false;
    private bool toMove = false;

    /// <summary>
    /// Glide length in seconds: t grows by deltaTime/0.1 each frame, so it reaches 1 after 0.1
    /// seconds.
    /// </summary>
    private float timeToMove = 0.1f;
    private float t;
    private Vector3 startPos;
    private Vector3 targetPos;

    private void Start()
    {
        if(highPoint == null || midPoint == null || lowPoint == null)
        {
            Debug.LogWarning("No slider point/s set!");
            return;
        }

        SetSliderToDifficulty();
    }

    private void Update()
    {
        // The return skips movement on this frame, and DifficultySet then starts a fresh glide
        // from the drop position.
        if (!grabbed && toSetVal)
        {
            toSetVal = false;
            DifficultySet();
            return;
        }

        if (toMove)
        {
            t += Time.deltaTime / timeToMove;
            transform.position = Vector3.Lerp(startPos, targetPos, t);
            // Vector3.Lerp clamps t to 1, so the knob lands on targetPos and the glide stops.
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

        upperBound.enabled = isGrabbed;
        lowerBound.enabled = isGrabbed;

        if (isGrabbed)
        {
            toMove = false;
            toSetVal = true;
        }
    }

    public void DifficultySet()
    {
        float distanceFromHigh = Vector3.Distance(transform.position, highPoint.position);
        float distanceFromMid = Vector3.Distance(transform.position, midPoint.position);
        float distanceFromLow = Vector3.Distance(transform.position, lowPoint.position);

        // Ties fall to the else branch. Example with equal x: high 2, mid 0, low -2 and the knob
        // at 0.8 give 1.2, 0.8 and 2.8, so high beats low but not mid, and the result is 1.
        if (distanceFromHigh < distanceFromLow)
        {
            if(distanceFromHigh < distanceFromMid)
            {
                GameSettings.instance.SetDifficulty(2);
            }
            else
            {
                GameSettings.instance.SetDifficulty(1);
            }
        }
        else
        {
            if(distanceFromLow < distanceFromMid)
            {
                GameSettings.instance.SetDifficulty(0);
            }
            else
            {
                GameSettings.instance.SetDifficulty(1);
            }
        }

        Debug.Log("Difficulty set: " + GameSettings.instance.GetDifficulty());

        SetSliderToDifficulty();
    }

    public void SetSliderToDifficulty()
    {
        startPos = transform.position;
        switch (GameSettings.instance.GetDifficulty()){
            // Only y moves, and the Vector2 sets z to 0. Values outside 0 to 2 leave targetPos as
            // it was.
            case 0: targetPos = new Vector2(transform.position.x, lowPoint.position.y); break;
            case 1: targetPos = new Vector2(transform.position.x, midPoint.position.y); break;
            case 2: targetPos = new Vector2(transform.position.x, highPoint.position.y); break;
        }
        toMove = true;
    }
}
