using UnityEngine;

/// <summary>
/// Zone between menu screens: a hand entering it switches the camera in its direction of travel.
/// </summary>
public class MenuCollider : MonoBehaviour
{
    public int leftCamNum;
    public int rightCamNum;

    public float moveHandAcc = 0.1f;

    public MenuManager menuManager;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag != "Player") return;

        // Assumes every object tagged Player carries GrabHander and Rigidbody2D.
        collision.GetComponent<GrabHander>().frozen = true; // Freeze the hand so it stops moving

        float velocity = collision.GetComponent<Rigidbody2D>().linearVelocity.x;
        // Zero horizontal speed changes no camera, and the hand stays frozen.
        if (velocity < 0)
        {
            menuManager.ChangeCamera(leftCamNum);
        }
        else if(velocity > 0)
        {
            menuManager.ChangeCamera(rightCamNum);
        }

    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag != "Player") return;

        collision.GetComponent<GrabHander>().frozen = false; // Unfreeze the hand so it can move again
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag != "Player") return;

        // Add force to the back of the hands to move them away from the trigger location for splits/camera snaps

        float velocity = collision.GetComponent<Rigidbody2D>().linearVelocity.x;
        if (velocity < 0)
        {
            // The push follows the current direction, carrying the hand through the zone instead
            // of leaving it stuck.
            collision.GetComponent<Rigidbody2D>().AddForce(new Vector2(-moveHandAcc, 0));
        }
        else if (velocity > 0)
        {
            collision.GetComponent<Rigidbody2D>().AddForce(new Vector2(moveHandAcc, 0));
        }
    }
}
