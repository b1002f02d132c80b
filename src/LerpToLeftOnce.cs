using UnityEngine;
/// <summary>
/// Moves the object `distance` units left and stops once it gets close enough.
/// </summary>
public class LerpToLeftOnce : MonoBehaviour
{
    public float distance = 5f;
    public float speed = 1f;
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private bool hasReachedTarget = false;

    void Start()
    {
        startPosition = transform.position;
        targetPosition = startPosition - new Vector3(distance, 0f, 0f);
    }

    void Update()
    {
        if (!hasReachedTarget)
        {
            float step = speed * Time.deltaTime;
            // Moves a fixed fraction of the remaining gap each frame, so it slows down as it nears
            // the target and snaps to it within 0.01.
            transform.position = Vector3.Lerp(transform.position, targetPosition, step);

            if (Vector3.Distance(transform.position, targetPosition) < 0.01f)
            {
                transform.position = targetPosition;
                hasReachedTarget = true;
            }
        }
    }
}
