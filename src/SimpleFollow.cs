using UnityEngine;

public class SimpleFollow : MonoBehaviour
{
    public bool delayed = true;
    public Transform target;
    public float speed = 2;
    public float xOffset;
    public float yOffset;

    void Update()
    {
        if (target == null)
        {
            Debug.LogWarning("No target to follow!");
            return;
        }

        // Z is dropped to 0, so the follower always sits on the z = 0 plane.
        Vector3 vecPosition = new Vector3(target.position.x + xOffset, target.position.y + yOffset);

        if (delayed)
        {
            if (target != null)
            {
                // Lerp with speed times deltaTime eases toward the target; a factor of 1 or more
                // in one frame snaps straight to it.
                transform.position = Vector3.Lerp(transform.position, vecPosition, speed * Time.deltaTime);
            }
            else
            {
                Debug.LogWarning("No target to follow!");
            }


        }
        else
        {
            transform.position = vecPosition;
        }
    }
}
