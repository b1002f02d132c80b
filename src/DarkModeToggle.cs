/*
 * Drives a two-position slider that switches the dark setting in GameSettings and shows or hides
 * the darkness object to match. Other code calls Grabbed on pickup and drop. After a drop, Update
 * commits the nearer end through DarkModeSet, which stores the value, toggles darkness, plays a
 * sound and calls SetSliderToValue. That method reads the stored value back, sets darkness again
 * and starts a short slide that Update animates.
 */
using UnityEngine;
using UnityEngine.UI;

public class DarkModeToggle : MonoBehaviour
{
    public Transform leftPoint;
    public Transform rightPoint;
    /// <summary>
    /// Activated when dark mode is on and deactivated when it is off.
    /// </summary>
    public GameObject darkness;

    public Collider2D leftBound;
    public Collider2D rightBound;

    [HideInInspector] public bool grabbed = false;
    private bool toSetVal = false;
    bool toMove = false;
    float timeToMove = 0.1f;
    float t = 0;
    Vector3 startPos;
    Vector3 targetPos;

    // Start is called before the first frame update
    void Start()
    {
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
        // Runs the commit once after release; the return leaves the new slide to the next frame.
        if(!grabbed && toSetVal)
        {
            toSetVal = false;
            DarkModeSet();
            return;
        }

        if (toMove)
        {
            // With timeToMove 0.1 at 60 fps, t rises about 0.17 per frame. Lerp clamps t at 1, so
            // after about six frames the position equals targetPos and the equality below ends the
            // slide.
            t += Time.deltaTime / timeToMove;
            transform.position = Vector3.Lerp(startPos, targetPos, t);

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
            toMove = false;
            toSetVal = true;
        }
    }

    public void DarkModeSet()
    {
        float leftDistance = Vector3.Distance(transform.position, leftPoint.position); 
        float rightDistance = Vector3.Distance(transform.position, rightPoint.position);

        // A tie goes to the else branch and turns dark mode on.
        if(leftDistance < rightDistance)
        {
            GameSettings.instance.SetDarkMode(0);
            darkness.SetActive(false);
            AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[24].sound);

        } 
        else 
        {
            GameSettings.instance.SetDarkMode(1);
            darkness.SetActive(true);
            AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[22].sound);
        }

        Debug.Log("Dark Mode toggle set: " + GameSettings.instance.GetDarkMode());
        SetSliderToValue();
    }   

    public void SetSliderToValue()
    {
        startPos = transform.position;

        if (GameSettings.instance.GetDarkMode())
        {
            // Only x changes; y is kept and the Vector2 conversion sets z to 0.
            targetPos = new Vector2(rightPoint.position.x, transform.position.y);
            darkness.SetActive(true);
        }
        else
        {
            targetPos = new Vector2(leftPoint.position.x, transform.position.y);
            darkness.SetActive(false);
        }

        toMove = true;
    }
}
