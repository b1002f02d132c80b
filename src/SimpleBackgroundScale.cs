using UnityEngine;

public class SimpleBackgroundScale : MonoBehaviour
{
    public float startScale = 1.06f;
    public float speed = 1.5f;
    private bool isScaling;
    private float currentTime;

    // Start is called before the first frame update
    private void Start()
    {
        currentTime = 0f;
        // Z stays at 1 so only the 2D footprint is zoomed.
        transform.localScale = new Vector3(startScale, startScale, 1f);
    }

    // Update is called once per frame
    private void Update()
    {
        if(isScaling)
        {
            if(currentTime <= speed)
            {
                currentTime += Time.deltaTime;
                // With startScale 1.06 and speed 1.5, at 0.75 seconds the scale is halfway, about
                // 1.03.
                float scale = Mathf.Lerp(startScale, 1f, currentTime / speed);
                transform.localScale = new Vector3(scale, scale, 1f);
            }
            else
            {
                // The last step can leave the scale just short of 1, since the lerp runs before
                // the time check ends the zoom.
                currentTime = 0f;
                isScaling = false;
                Debug.Log("[SimpleBackgroundScale] Background scaled.");
            }
        }
    }

    /// <summary>
    /// Calling this again while a zoom is running does not restart it, because currentTime is not
    /// reset.
    /// </summary>
    public void StartScale()
    {
        isScaling = true;
        Debug.Log("[SimpleBackgroundScale] Background scaling...");
    }
}
