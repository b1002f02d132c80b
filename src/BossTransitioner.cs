/*
 * Trigger between boss-fight camera zones. When the player enters, it snaps the hand's x to the
 * trigger and picks upCam or downCam by which side the hand is on, then asks BossCameraController
 * to switch. Like that controller, it disables layer 7 collisions with layers 0, 10 and 22 during
 * the pass, freezes the grab component and restores both 0.25 seconds after exit. While inside,
 * the player is pulled toward the trigger's x and pushed on vertically.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossTransitioner : MonoBehaviour
{
    public float moveHandAcc = 0.1f;
    public bool inCollider;
    public int upCam;
    public int downCam;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // inCollider stays set until TempDisableTrans clears it, so re-entering inside that
            // window does nothing.
            if (!inCollider)
            {
                Physics2D.IgnoreLayerCollision(7, 0, true);
                Physics2D.IgnoreLayerCollision(7, 10, true);
                Physics2D.IgnoreLayerCollision(7, 22, true);
                inCollider = true;
                collision.GetComponent<GrabHander>().frozen = true;
                float direction;
                direction = collision.GetComponent<Rigidbody2D>().linearVelocity.y;
                // A hand above the trigger gets downCam and one below gets upCam. At exactly the
                // same height neither branch runs, and the current camera is reapplied with x left
                // as it is.
                if (GameManager.instance.pHand.transform.position.y > transform.position.y)
                {
                    GameManager.instance.pHand.transform.position = new Vector2(transform.position.x, GameManager.instance.pHand.transform.position.y);
                    BossCameraController.instance.currentCam = downCam;
                }
                else if (GameManager.instance.pHand.transform.position.y < transform.position.y)
                {
                    GameManager.instance.pHand.transform.position = new Vector2(transform.position.x, GameManager.instance.pHand.transform.position.y);
                    BossCameraController.instance.currentCam = upCam;
                }

                BossCameraController.instance.ChangeCamera(BossCameraController.instance.currentCam);

            }
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        // Any layer 7 object leaving restores these collisions, even if it never came in through
        // the player branch.
        if (collision.gameObject.layer == 7)
        {
            Physics2D.IgnoreLayerCollision(7, 0, false);
            Physics2D.IgnoreLayerCollision(7, 10, false);
            Physics2D.IgnoreLayerCollision(7, 22, false);
        }
        if (collision.gameObject.tag == "Player")
        {
            if (inCollider)
            {
                Physics2D.IgnoreLayerCollision(7, 0, false);
                Physics2D.IgnoreLayerCollision(7, 10, false);
                Physics2D.IgnoreLayerCollision(7, 22, false);
                StartCoroutine("TempDisableTrans", collision);
            }
        }
    }
    /// <summary>
    /// Runs by name from OnTriggerExit2D, so renaming it breaks that call.
    /// </summary>
    public IEnumerator TempDisableTrans(Collider2D collision)
    {
        yield return new WaitForSeconds(0.25f);
        inCollider = false;
        Physics2D.IgnoreLayerCollision(7, 0, false);
        Physics2D.IgnoreLayerCollision(7, 10, false);
        Physics2D.IgnoreLayerCollision(7, 22, false);

        Physics2D.IgnoreLayerCollision(9, 0, false);
        Physics2D.IgnoreLayerCollision(9, 10, false);
        Physics2D.IgnoreLayerCollision(9, 22, false);
        collision.GetComponent<GrabHander>().frozen = false;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            float direction;
            direction = collision.GetComponent<Rigidbody2D>().linearVelocity.y;
            if (direction < 0)
            {
                // The x term acts as a spring toward the trigger's centre: 0.2 units to the right
                // gives -20, which pushes left.
                collision.GetComponent<Rigidbody2D>().AddForce(new Vector2((collision.gameObject.transform.position.x - this.gameObject.transform.position.x) * -100, -moveHandAcc));
            }
            else if (direction > 0)
            {
                collision.GetComponent<Rigidbody2D>().AddForce(new Vector2((collision.gameObject.transform.position.x - this.gameObject.transform.position.x) * -100, moveHandAcc));
            }
        }
    }
}
