/*
 * Singleton trigger that moves the main camera and life counter between three fixed positions as
 * the player passes through during the boss fight. On entry it turns off collisions between layer
 * 7 and layers 0, 10 and 22, freezes the grab component and steps the camera index by the sign of
 * vertical velocity. On exit it restores those collisions, and 0.25 seconds later it clears
 * inCollider and unfreezes the player. Entry and stay handling are skipped while bossStage is 4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossCameraController : MonoBehaviour
{
    public static BossCameraController instance;

    public Camera mainCamera;

    public int currentCam;

    public Vector3[] camPosList;

    public bool inCollider;
    public List<GameObject> enters;

    public GameObject lifeCounter;
    public Vector3[] lifePosList;

    public float moveHandAcc = 0.1f;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if(GameManager.instance.bossStage != 4)
            {
                // inCollider blocks a second camera step until TempDisableTrans clears it.
                if (!inCollider)
                {
                    Physics2D.IgnoreLayerCollision(7, 0, true);
                    Physics2D.IgnoreLayerCollision(7, 10, true);
                    Physics2D.IgnoreLayerCollision(7, 22, true);
                    inCollider = true;
                    collision.GetComponent<GrabHander>().frozen = true;
                    float direction;
                    direction = collision.GetComponent<Rigidbody2D>().linearVelocity.y;
                    // Falling raises the index and rising lowers it, clamped to 0..2. At camera 1
                    // a falling player goes to 2 and then stays at 2. Zero velocity keeps the
                    // index but still reapplies the camera.
                    if (direction < 0)
                    {
                        currentCam++;
                        if (currentCam > 2) currentCam = 2;
                    }
                    else if (direction > 0)
                    {
                        currentCam--;
                        if (currentCam < 0) currentCam = 0;
                    }


                    ChangeCamera(currentCam);

                }
            }


        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        // Layer 7 collisions come back when any object on that layer leaves, not only the tagged
        // player.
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
    public IEnumerator TempDisableTrans(Collider2D collision)
    {
        yield return new WaitForSeconds(0.25f);
        inCollider = false;
        Physics2D.IgnoreLayerCollision(7, 0, false);
        Physics2D.IgnoreLayerCollision(7, 10, false);
        Physics2D.IgnoreLayerCollision(7, 22, false);

        // Layer 9 is also restored against layers 0, 10 and 22 here.
        Physics2D.IgnoreLayerCollision(9, 0, false);
        Physics2D.IgnoreLayerCollision(9, 10, false);
        Physics2D.IgnoreLayerCollision(9, 22, false);
        collision.GetComponent<GrabHander>().frozen = false;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if(GameManager.instance.bossStage != 4)
            {
               
                float direction;
                direction = collision.GetComponent<Rigidbody2D>().linearVelocity.y;
                // Pushes the player further in the vertical direction they are already moving, so
                // they carry on through the zone. At zero velocity there is no push.
                if (direction < 0)
                {
                    collision.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -moveHandAcc));
                }
                else if (direction > 0)
                {
                    collision.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, moveHandAcc));
                }
            }
            
        }
    }


    private IEnumerator StageChange()
    {
        
        // Runs by name from ChangeCamera, so renaming it breaks that call.
        yield return new WaitForSeconds(0.5f);
        GameManager.instance.bossStage++;
        GameManager.instance.BossTrigger();
    }

    public void ChangeCamera(int camNum)
    {
        Debug.Log("Activate Cam " + camNum);
        switch (camNum)
        {
            // Indices outside 0..2 change nothing, including currentCam.
            default:
                break;
            case 0:
                currentCam = 0;
                // camPosList and lifePosList each need at least three entries.
                mainCamera.transform.position = camPosList[0];
                lifeCounter.transform.position = lifePosList[0];
                if(GameManager.instance.bossStage == 3)
                {
                    Debug.Log("Cam 0 triggered");
                    StartCoroutine("StageChange");
                    AchievementManager.instance.unlockAchievement(16);
                }
                break;
            case 1:
                currentCam = 1;
                mainCamera.transform.position = camPosList[1];
                lifeCounter.transform.position = lifePosList[1];
                break;
            case 2:
                currentCam = 2;
                mainCamera.transform.position = camPosList[2];
                lifeCounter.transform.position = lifePosList[2];
                break;
        }
    }
}
