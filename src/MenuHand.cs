using UnityEngine;

/// <summary>
/// Hand that reaches into a menu room: it rests where it is placed, and each time the camera
/// enters its room it starts again from its entry point and eases back to rest.
/// </summary>
public class MenuHand : MonoBehaviour
{
    public Vector3 entryOffset = new Vector3(0f, -6f, 0f);
    public float smoothTime = 0.3f;

    private Vector3 restPos;
    private Vector3 velocity;
    private bool entering;

    void Awake()
    {
        restPos = transform.position;
    }

    void FixedUpdate()
    {
        if (entering)
        {
            transform.position = Vector3.SmoothDamp(transform.position, restPos, ref velocity, smoothTime);
            if (Vector3.Distance(transform.position, restPos) < 0.01f)
            {
                transform.position = restPos;
                entering = false;
            }
        }
    }

    public void ResetPosAndEntry()
    {
        transform.position = restPos + entryOffset;
        velocity = Vector3.zero;
        entering = true;
    }
}
