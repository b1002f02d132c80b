/*
 * Drives a two-position slider that picks a mode stored in GameSettings through its AusMode
 * methods and keeps the main menu camera flipped to match. Other code calls Grabbed when the
 * handle is picked up or dropped. After a drop, Update commits the nearer end with AusModeSet,
 * which stores the choice, plays sounds and calls SetSliderToValue. SetSliderToValue reads the
 * stored mode back and starts a short slide that Update animates to the chosen end.
 */
using UnityEngine;
using UnityEngine.UI;

public class AusModeToggle : MonoBehaviour
{
    public Transform leftPoint;
    public Transform rightPoint;

    public Collider2D leftBound;
    public Collider2D rightBound;

    /// <summary>
    /// Holds the state last passed to Grabbed; while it is true, committing is held off.
    /// </summary>
    [HideInInspector] public bool grabbed = false;
    /// <summary>
    /// Set on grab so that the first Update after release commits the setting once.
    /// </summary>
    private bool toSetVal = false;

    bool toMove = false;
    /// <summary>
    /// Slide length in seconds; t grows by deltaTime / 0.1, so at 60 fps it rises about 0.17 a
    /// frame and the slide ends in about six frames.
    /// </summary>
    float timeToMove = 0.1f;
    float t = 0;
    Vector3 startPos;
    Vector3 targetPos;

    // Start is called before the first frame update
    void Start()
    {
        // Without both end points there is nothing to snap to, so the initial slide is skipped.
        if (leftPoint == null || rightPoint == null)
        {
            Debug.LogWarning("No slider point/s set!");
            return;
        }
        
        Debug.Log("SliderTest");
        SetSliderToValue();
    }
    // Update is called once per frame
    void Update()
    {
        // The commit runs before any animation, and the return leaves the new slide to start on
        // the next frame.
        if(!grabbed && toSetVal)
        {
            toSetVal = false;
            AusModeSet();
            return;
        }

        if (toMove)
        {
            t += Time.deltaTime / timeToMove;
            transform.position = Vector3.Lerp(startPos, targetPos, t);

            // Lerp clamps t at 1, so the position lands exactly on targetPos and this equality
            // ends the slide.
            if (transform.position == targetPos)
            {
                toMove = false;
                t = 0;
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
            // Stops any running slide so it does not fight the drag.
            toMove = false;
            toSetVal = true;
        }
    }

    public void AusModeSet()
    {
        float leftDistance = Vector3.Distance(transform.position, leftPoint.position); 
        float rightDistance = Vector3.Distance(transform.position, rightPoint.position);

        // Equal distances fall to the else branch and select mode 1.
        if(leftDistance < rightDistance)
        {
            GameSettings.instance.SetAusMode(0);
            AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[24].sound);
            AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[21].sound); //AUS Mode SFX

            MenuManager.instance.MainMenuCamFlip(false);
        } 
        else 
        {
            GameSettings.instance.SetAusMode(1);
            AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[24].sound);
            AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[20].sound); //AUS Mode SFX

            MenuManager.instance.MainMenuCamFlip(true);
        }

        Debug.Log("Aus Mode toggle set: " + GameSettings.instance.GetAusMode());
        SetSliderToValue();
    }   

    public void SetSliderToValue()
    {
        startPos = transform.position;

        if (GameSettings.instance.GetAusMode())
        {
            // Only x moves; y comes from the current position, and the Vector2 conversion sets z
            // to 0.
            targetPos = new Vector2(rightPoint.position.x, transform.position.y);
            MenuManager.instance.MainMenuCamFlip(true);
        }
        else
        {
            targetPos = new Vector2(leftPoint.position.x, transform.position.y);
            MenuManager.instance.MainMenuCamFlip(false);
        }

        toMove = true;
    }
}
