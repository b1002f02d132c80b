using UnityEngine;

/// <summary>
/// Swings the object's Z rotation back and forth between two angle limits.
/// </summary>
public class LeftRightRotation : MonoBehaviour
{

    Vector3 pos1 = new Vector3(0, 0, 15);
    Vector3 pos2 = new Vector3(0, 0, -15);
    Vector3 pos3 = new Vector3(0, 0, 3);
    Vector3 pos4 = new Vector3(0, 0, -3);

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
            transform.eulerAngles = Vector3.Lerp(pos3, pos4, Mathf.PingPong(Time.time * RotSpeed, 1.0f));
        }
        else
        {
            // The sweep runs from +15 to -15 degrees. It starts from time zero, not from when the
            // object was enabled.
            transform.eulerAngles = Vector3.Lerp(pos1, pos2, Mathf.PingPong(Time.time * RotSpeed, 1.0f));
        }

    }
}
