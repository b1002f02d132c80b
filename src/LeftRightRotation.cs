using UnityEngine;

/// <summary>
/// Swings the object's Z rotation back and forth between two angle limits.
/// </summary>
public class LeftRightRotation : MonoBehaviour
{

    Vector3 wideSwingStart = new Vector3(0, 0, 15);
    Vector3 wideSwingEnd = new Vector3(0, 0, -15);
    Vector3 bubbleSwingStart = new Vector3(0, 0, 3);
    Vector3 bubbleSwingEnd = new Vector3(0, 0, -3);

    public bool DontEnablethisUnlessYourTheSpeechBubble;
    public float RotSpeed = 0.6f;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (DontEnablethisUnlessYourTheSpeechBubble == true)
        {
            // PingPong returns 0 to 1 and back, so with RotSpeed 0.6 a full sweep from +3 to -3
            // degrees takes about 1.67 seconds.
            transform.eulerAngles = Vector3.Lerp(bubbleSwingStart, bubbleSwingEnd, Mathf.PingPong(Time.time * RotSpeed, 1.0f));
        }
        else
        {
            // The sweep runs from +15 to -15 degrees. It starts from time zero, not from when the
            // object was enabled.
            transform.eulerAngles = Vector3.Lerp(wideSwingStart, wideSwingEnd, Mathf.PingPong(Time.time * RotSpeed, 1.0f));
        }

    }
}
