/*
 * Drives a player-controlled hand that follows the mouse or a joystick through its Rigidbody2D
 * velocity and picks up, carries and releases items. Trigger callbacks collect nearby objects
 * tagged Grabbable into grabTargets. Update reads the input each frame and calls Grab or Drop,
 * either as a click-to-toggle or as a press-and-hold, depending on GameSettings. FixedUpdate then
 * moves the hand, either freely or locked to one axis when the held item asks for that. Grab,
 * RBFixOnGrab, Drop and ForcedDrop share held, grabbing, tempLayer and heldOffset, and switch
 * Physics2D layer collisions on and off in matching pairs. Nothing responds until the PauseStart
 * coroutine started in Start sets active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class GrabHander : MonoBehaviour
{
    /// <summary>
    /// Set by Awake to the first hand created; later copies destroy themselves, so other scripts
    /// reach the hand through this field.
    /// </summary>
    public static GrabHander instance;
    /// <summary>
    /// Seconds PauseStart waits before unfreezing the hand and dropping it; input is accepted one
    /// further second after that.
    /// </summary>
    public float delayStart = 3.0f;

    public SlapHand slapHand;

    /// <summary>
    /// Sprites are used in pairs picked by gooped: index gooped is shown while pressing or holding,
    /// index gooped + 1 when released, so at least four entries are needed once gooped becomes 2.
    /// </summary>
    public Sprite[] handAnimations;
    public SpriteRenderer silhouetteHand;

    public GameObject playerBounds;
    /// <summary>
    /// Gates both input handling in Update and free movement in FixedUpdate; only PauseStart sets
    /// it true.
    /// </summary>
    public bool active = false;
    /// <summary>
    /// Checked only by the free-movement branch of FixedUpdate; Grab sets it for stuck items and
    /// Drop clears it again.
    /// </summary>
    public bool frozen = true;
    public bool canMove = true;
    /// <summary>
    /// Set by Grab when the held item is vertOnly or horiOnly and cleared by Drop and ForcedDrop;
    /// while either is true FixedUpdate uses the one-axis movers.
    /// </summary>
    public bool verticalMoveOnly = false;
    public bool horizontalMoveOnly = false;
    /// <summary>
    /// Turned on by any joystick or Interact axis input and turned off by a mouse click on
    /// non-handheld devices.
    /// </summary>
    public bool controllerMode = false;

    /// <summary>
    /// Latch for the controller in toggle mode: IsPressed is true on every frame of a press, so
    /// this lets only the first frame Grab or Drop until the button is released.
    /// </summary>
    private bool contGrabCatch = true;

    public float moveSpeed = 1.0f;
    public GameObject grabTarget;
    /// <summary>
    /// Candidates filled by OnTriggerEnter2D only while nothing is held, with no duplicates, and
    /// emptied completely by Drop and ForcedDrop.
    /// </summary>
    public List<GameObject> grabTargets;
    public GameObject held;
    public bool grabbing = false;
    /// <summary>
    /// Hand position minus item position at the moment of the grab, so subtracting it from the hand
    /// position keeps the item at the same relative spot.
    /// </summary>
    private Vector3 heldOffset;
    public bool paused = false;

    public Rigidbody2D rb;

    public Collider2D col;
    public bool onScreen = true;

    /// <summary>
    /// Turned false by the first successful Grab and never set back in this class.
    /// </summary>
    public bool HasntGrabbedAnObject = true;

    /// <summary>
    /// Layer the held item had before RBFixOnGrab moved it to layer 7; Drop and ForcedDrop write it
    /// back.
    /// </summary>
    int tempLayer;

    /// <summary>
    /// Sprite offset into handAnimations: 0 normally, set to 2 the first time the hand touches
    /// layer 17 in level 2, and never reset here.
    /// </summary>
    int gooped = 0;

    /// <summary>
    /// Stops achievement 1 from being unlocked again on every step spent inside a layer 17 trigger;
    /// it is cleared on exit, so re-entering unlocks it again.
    /// </summary>
    bool goopEntered = false;

    public int goopCount = 0;

    public GameObject endLevelScreen;

    private InputAction interact;

    private Vector3 m_velocity = Vector3.zero;

    /// <summary>
    /// Mouse movement is ignored until the cursor leaves this spot, so the hand does not jump
    /// toward wherever the cursor happened to be at load.
    /// </summary>
    private Vector3 startingMousePos;
    private bool initialMousePosChecked = false;

    /// <summary>
    /// Records that the hand is off screen, and leftTime records when it left; NoEscape compares
    /// the two against returnDelay.
    /// </summary>
    public bool leftScreen = false;
    float leftTime = 0.0f;
    /// <summary>
    /// Seconds the hand may stay off screen before NoEscape puts it back at the origin; at 0 this
    /// happens on the first frame after leaving.
    /// </summary>
    public float returnDelay = 0.0f;

    /// <summary>
    /// A successful Grab counts a wolf pet when the grabbed item's sprite uses this exact texture.
    /// </summary>
    public Texture WolfTexture;

    /// <summary>
    /// Keeps a single hand: a second one destroys its whole GameObject, not just this component.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // Layers 9 and 13 start out not colliding; Grab turns their collision on and Drop or
        // ForcedDrop turn it off again.
        Physics2D.IgnoreLayerCollision(9, 13, true);

        // Used only in controller mode; the mouse path reads the legacy Input class instead.
        interact = InputSystem.actions.FindAction("Interact");

        startingMousePos = Input.mousePosition;

        // Started by name so the StopCoroutine call inside it can refer to the same string.
        StartCoroutine("PauseStart");
    }

    /// <summary>
    /// Order each frame: detect the input device, work out the pause state, run either the toggle
    /// or the hold scheme, then keep the hand on screen in scene 1.
    /// </summary>
    public void Update()
    {
        //CONTROLLER STALKER
        if(Input.GetAxisRaw("Interact") != 0 || Input.GetAxisRaw("HorizontalJoystick") != 0 || Input.GetAxisRaw("VerticalJoystick") != 0)
        {
            // Any nonzero raw axis switches to controller mode; only a mouse click below switches
            // back.
            controllerMode = true;
        }

        // GameManager takes precedence; MenuManager is checked only when no GameManager exists. If
        // neither exists, paused keeps its last value.
        if (GameManager.instance != null)
        {
            if(GameManager.instance.pauseMenuActive == true)
            {
                paused = true;
            }
            else
            {
                paused = false;
            }
        }else if (MenuManager.instance != null)
        {
            if(MenuManager.instance.resetScreenActive == true)
            {
                paused = true;
            }else if (MenuManager.instance.menuPauseScreenActive == true)
            {
                paused = true;
            }else if (MenuManager.instance.languageScreenActive == true)
            {
                paused = true;
            }else if (MenuManager.instance.leaderboardScreenActive == true)
            {
                paused = true;
            }
            else
            {
                paused = false;
            }
        }


        //control switching, unity is dumb and focuses mouse to phone after you close cntrl panel
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            // Skipped on handheld devices, where a touch also registers as mouse button 0 and
            // would keep undoing controller mode.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
            {
                controllerMode = false;
            }
        }

        // GetHoldToHold false means click to grab and click again to drop; true means the item is
        // held only while the button is down.
        if (!GameSettings.instance.GetHoldToHold())
        {
            if (active == true && controllerMode == false && paused == false)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (grabbing == false)
                    {
                        if (held == null)
                        {
                            held = null;
                        }
                        // A miss makes Grab show the released sprite, but the next line shows the
                        // pressed sprite anyway until the button comes up.
                        Grab();
                        GetComponent<SpriteRenderer>().sprite = handAnimations[gooped];
                        if (silhouetteHand != null)
                        {
                            silhouetteHand.sprite = handAnimations[gooped];
                        }
                    }
                    else
                    {
                        if (held == null)
                        {
                            held = null;
                        }
                        Drop();
                    }
                }

                // After a miss the hand goes back to the released pose; after a hit grabbing is
                // true, so the pressed pose stays while carrying.
                if (Input.GetMouseButtonUp(0))
                {
                    if (grabbing == false)
                    {
                        GetComponent<SpriteRenderer>().sprite = handAnimations[1 + gooped];
                        if (silhouetteHand != null)
                        {
                            silhouetteHand.sprite = handAnimations[1 + gooped];
                        }
                    }
                }
            }
            else if (active == true && controllerMode == true && paused == false)
            {
                // The Interact action counts as pressed on every frame it is held, so
                // contGrabCatch lets only the first frame act.
                if (interact.IsPressed())
                {
                    if (contGrabCatch)
                    {
                        if (grabbing == false)
                        {
                            contGrabCatch = false;
                            Grab();
                            GetComponent<SpriteRenderer>().sprite = handAnimations[gooped];
                            if (silhouetteHand != null)
                            {
                                silhouetteHand.sprite = handAnimations[gooped];
                            }
                        }
                        else
                        {
                            if (held == null)
                            {
                                held = null;
                            }
                            contGrabCatch = false;
                            Drop();
                        }
                    }
                }

                // Releasing the button re-arms the latch for the next press.
                if (interact.WasReleasedThisFrame())
                {
                    contGrabCatch = true;
                    if (grabbing == false)
                    {
                        GetComponent<SpriteRenderer>().sprite = handAnimations[1 + gooped];
                        if (silhouetteHand != null)
                        {
                            silhouetteHand.sprite = handAnimations[1 + gooped];
                        }
                    }
                }
            }
        }
        else
        {
            if (active == true && controllerMode == false && paused == false)
            {
                // In hold mode a press only grabs; dropping waits for the button to come up.
                if (Input.GetMouseButtonDown(0))
                {
                    if (grabbing == false)
                    {
                        if (held == null)
                        {
                            held = null;
                        }
                        Grab();
                        GetComponent<SpriteRenderer>().sprite = handAnimations[gooped];
                        if (silhouetteHand != null)
                        {
                            silhouetteHand.sprite = handAnimations[gooped];
                        }
                    }


                }

                if (Input.GetMouseButtonUp(0))
                {
                    // Release drops first, so the check below then finds grabbing false and shows
                    // the released sprite in the same frame.
                    if (grabbing == true)
                    {
                        if (held == null)
                        {
                            held = null;
                        }
                        Drop();
                    }

                    if (grabbing == false)
                    {
                        GetComponent<SpriteRenderer>().sprite = handAnimations[1 + gooped];
                        if (silhouetteHand != null)
                        {
                            silhouetteHand.sprite = handAnimations[1 + gooped];
                        }
                    }
                }
            }else if (active == true && controllerMode == true && paused == false)
            {
                // Unlike the mouse path, this runs on every frame the button is held, so holding
                // over an empty spot retries the grab each frame until an item comes into range.
                if (interact.IsPressed())
                {
                    if (grabbing == false)
                    {
                        if (held == null)
                        {
                            held = null;
                        }
                        Grab();
                        GetComponent<SpriteRenderer>().sprite = handAnimations[gooped];
                        if (silhouetteHand != null)
                        {
                            silhouetteHand.sprite = handAnimations[gooped];
                        }
                    }
                }

                if (interact.WasReleasedThisFrame())
                {
                    if (grabbing == true)
                    {
                        if (held == null)
                        {
                            held = null;
                        }
                        Drop();
                    }
                    contGrabCatch = true;
                    if (grabbing == false)
                    {
                        GetComponent<SpriteRenderer>().sprite = handAnimations[1 + gooped];
                        if (silhouetteHand != null)
                        {
                            silhouetteHand.sprite = handAnimations[1 + gooped];
                        }
                    }
                }
            }
        }


        // Keeping the hand on screen applies only in build index 1.
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            NoEscape();
        }

    }
    /// <summary>
    /// After delayStart seconds the hand is unfrozen and dropped at -20 units/s; one second later
    /// the bounds are enabled and input is accepted.
    /// </summary>
    IEnumerator PauseStart()
    {
        yield return new WaitForSeconds(delayStart);
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            // Achievement 0 is unlocked only when the game starts in build index 0.
            AchievementManager.instance.unlockAchievement(0);
        }
        
        frozen = false;
        rb.linearVelocity = new Vector2(0.0f, -20.0f);
        yield return new WaitForSeconds(1);
        // Bounds are enabled only after the hand has had a second to fall in.
        playerBounds.SetActive(true);
        active = true;
        StopCoroutine("PauseStart");
    }


    /// <summary>
    /// The free branch needs both axis locks off; with a lock on, the vertical check wins over the
    /// horizontal one. In every branch controller input goes first, and the mouse is used only once
    /// it has moved from startingMousePos.
    /// </summary>
    private void FixedUpdate()
    {
        if (active == true && frozen == false && verticalMoveOnly == false && horizontalMoveOnly == false)
        {
            //TEST controls with controller          
            if (controllerMode == true)
            {
                ControllerControls();
                return;
            }     

            if (initialMousePosChecked == true)
            {
                MoveTowardsMouse();
                return;
            }
            else if (initialMousePosChecked == false && Input.mousePosition != startingMousePos)
            {
                // Latched once for good, so later frames move even while the cursor is back on its
                // starting spot.
                initialMousePosChecked = true;
                MoveTowardsMouse();
                return;
            }
        }
        else if (verticalMoveOnly == true)
        {
            //TEST controls with controller          
            if (controllerMode == true)
            {
                // The one-axis branches do not check active or frozen; they run whenever an axis
                // lock is set.
                ControllerControlsVert();
                return;
            }
            if (initialMousePosChecked == true)
            {
                MoveTowardsMouseVert();
                return;
            }
            else if (initialMousePosChecked == false && Input.mousePosition != startingMousePos)
            {
                initialMousePosChecked = true;
                MoveTowardsMouseVert();
                return;
            }
        }
        else if (horizontalMoveOnly == true)
        {
            //TEST controls with controller          
            if (controllerMode == true)
            {
                ControllerControlsHori();
                return;
            }
            if (initialMousePosChecked == true)
            {
                MoveTowardsMouseHori();
                return;
            }
            else if (initialMousePosChecked == false && Input.mousePosition != startingMousePos)
            {
                initialMousePosChecked = true;
                MoveTowardsMouseHori();
                return;
            }
        }
    }




    /// <summary>
    /// Velocity is the offset to the cursor times moveSpeed, so speed grows with distance: an
    /// offset of (3, 0.05) with moveSpeed 1 zeroes y in the dead zone and gives a velocity of (3,
    /// 0).
    /// </summary>
    void MoveTowardsMouse()
    {
        Vector2 mousePos2D = Input.mousePosition;
        Vector2 cursorPos2D = Camera.main.ScreenToWorldPoint(mousePos2D);

        if(SceneManager.GetActiveScene().buildIndex == 1)
        {
            if(LevelManager.instance.GetCurrentLevel() == 7)
            {
                // In level 7 of scene 1 the cursor is reflected through the screen center: on a
                // 1920x1080 screen a mouse at (100, 200) steers toward (1820, 880).
                Vector2 mirroredMousePos2D = new Vector2(Screen.width - mousePos2D.x, Screen.height - mousePos2D.y);
                cursorPos2D = Camera.main.ScreenToWorldPoint(mirroredMousePos2D);
            }
        }

        Vector2 position = new Vector2(transform.position.x, transform.position.y);
        Vector2 target = cursorPos2D - position;

        // A 0.1-unit dead zone on each axis keeps the hand from jittering once it reaches the
        // cursor.
        if (target.x < 0.1f && target.x > -0.1f)
        {
            target.x = 0;
        }

        if (target.y < 0.1f && target.y > -0.1f)
        {
            target.y = 0;
        }
        // Length is taken after the dead zone and before normalizing, so normalized direction
        // times this length gives back the offset itself.
        float magnitude = Mathf.Sqrt((target.x * target.x) + (target.y * target.y));

        target.Normalize();

        if (held != null)
        {
            // Places the held item from the hand position and heldOffset on each physics step.
            held.transform.position = transform.position - heldOffset;
        }

        // SLOW AS HELL BUT GIVES SOME MOMENTUM        
        rb.linearVelocity = target * moveSpeed * magnitude;

        
    }


    /// <summary>
    /// Joystick velocity is the axis value times moveSpeed times 5, with no easing: an axis of 0.5
    /// and moveSpeed 1 give 2.5 units/s. EnableAusMode set to 1 in PlayerPrefs flips both
    /// directions.
    /// </summary>
    void ControllerControls()
    {
        if (PlayerPrefs.GetInt("EnableAusMode", 0) == 1)
        {
            rb.linearVelocity = new Vector2(Input.GetAxis("HorizontalJoystick") * moveSpeed * 5 * -1, Input.GetAxis("VerticalJoystick") * moveSpeed * 5 * -1);
        }
        else
        {
            rb.linearVelocity = new Vector2(Input.GetAxis("HorizontalJoystick") * moveSpeed * 5, Input.GetAxis("VerticalJoystick") * moveSpeed * 5);
        }
    }
    /// <summary>
    /// Same as ControllerControls with x held at 0; ControllerControlsHori below does the same with
    /// y held at 0.
    /// </summary>
    void ControllerControlsVert()
    {
        if (PlayerPrefs.GetInt("EnableAusMode", 0) == 1)
        {
            rb.linearVelocity = new Vector2(0, Input.GetAxis("VerticalJoystick") * moveSpeed * 5 * -1);
        }
        else
        {
            rb.linearVelocity = new Vector2(0, Input.GetAxis("VerticalJoystick") * moveSpeed * 5);
        }
    }
    void ControllerControlsHori()
    {
        if (PlayerPrefs.GetInt("EnableAusMode", 0) == 1)
        {
            rb.linearVelocity = new Vector2(Input.GetAxis("HorizontalJoystick") * moveSpeed * 5 * -1, 0);
        }
        else
        {
            rb.linearVelocity = new Vector2(Input.GetAxis("HorizontalJoystick") * moveSpeed * 5, 0);
        }
    }
    /// <summary>
    /// Follows only the cursor height: the target keeps the hand's own x, so the offset has no x
    /// part; there is no level 7 mirroring here.
    /// </summary>
    void MoveTowardsMouseVert()
    {
        Vector2 mousePos2D = Input.mousePosition;
        Vector2 cursorPos2D = Camera.main.ScreenToWorldPoint(mousePos2D);
        Vector2 position = new Vector2(transform.position.x, transform.position.y);
        Vector2 target = new Vector2(position.x, cursorPos2D.y) - position;

        target.x = 0;
        if (target.y < 0.1f && target.y > -0.1f)
        {
            target.y = 0;
        }
        float magnitude = Mathf.Sqrt((target.x * target.x) + (target.y * target.y));

        target.Normalize();

        if (held != null)
        {
            held.transform.position = transform.position - heldOffset;
        }

        // SLOW AS HELL BUT GIVES SOME MOMENTUM
        rb.linearVelocity = target * moveSpeed * magnitude;
        
    }
    /// <summary>
    /// Horizontal twin of MoveTowardsMouseVert: the target keeps the hand's own y and only x can
    /// move.
    /// </summary>
    void MoveTowardsMouseHori()
    {
        Vector2 mousePos2D = Input.mousePosition;
        Vector2 cursorPos2D = Camera.main.ScreenToWorldPoint(mousePos2D);
        Vector2 position = new Vector2(transform.position.x, transform.position.y);
        Vector2 target = new Vector2(cursorPos2D.x, position.y) - position;

        target.y = 0;
        if (target.x < 0.1f && target.x > -0.1f)
        {
            target.x = 0;
        }
        float magnitude = Mathf.Sqrt((target.x * target.x) + (target.y * target.y));

        target.Normalize();

        if (held != null)
        {
            held.transform.position = transform.position - heldOffset;
        }

        // SLOW AS HELL BUT GIVES SOME MOMENTUM
        rb.linearVelocity = target * moveSpeed * magnitude;
        
    }

  



    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Assumes every Grabbable-tagged object carries an Item. Items touched while something is
        // held are not recorded, even after the drop.
        if (collision.CompareTag("Grabbable") && collision.GetComponent<Item>().grabbable && held == null)
        {
            if (!grabTargets.Contains(collision.gameObject))
            {
                grabTargets.Add(collision.gameObject);
            }
        }

        // Layer 17 counts only in level 2; it unlocks achievement 1 once per entry.
        if(collision.gameObject.layer == 17 && LevelManager.instance.GetCurrentLevel() == 2)
        {
            if (goopEntered == false)
            {
                goopEntered = true;
                AchievementManager.instance.unlockAchievement(1);
            }
            //chance textures
            if (gooped == 0)
            {
                // Switches to the second sprite pair for good and shows its released sprite (index
                // 3).
                gooped = 2;
                GetComponent<SpriteRenderer>().sprite = handAnimations[1 + gooped];
            }
        }
    }

    /// <summary>
    /// Sets the flag on every physics step spent inside the GodHand trigger; the exit handler
    /// clears it.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("GodHand"))
        {
            Debug.Log("GodSlapEnter");
            GodHandLogic.instance.playerTooClose = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Grabbable") && collision.GetComponent<Item>().grabbable)
        {
            // Leaving the trigger removes the item from the candidates, so it can no longer be
            // picked.
            grabTargets.Remove(collision.gameObject);
        }

        if (collision.CompareTag("GodHand"))
        {
            Debug.Log("GodSlapExit");
            GodHandLogic.instance.playerTooClose = false;
        }

        // Leaving layer 17 re-arms the achievement 1 unlock for the next entry.
        if (collision.gameObject.layer == 17 && LevelManager.instance.GetCurrentLevel() == 2)
        {
            goopEntered = false;
        }
    }

    /// <summary>
    /// Picks the candidate nearest the hand on the x axis only, then applies that item's rules:
    /// axis locks and the items they notify, layer changes, parenting, slap, bomb, on/off state,
    /// sound, unsticking and the wolf counter. With no candidate it just shows the released sprite.
    /// </summary>
    void Grab()
    {

        GetComponent<SpriteRenderer>().sprite = handAnimations[gooped];

        // Only horizontal distance counts (sqrt of a square is the absolute x gap): with the hand
        // at x 0 and items at x 2 and x -1, the one at -1 wins. Strict less-than keeps the earlier
        // item on a tie, and nothing farther than 999 units is picked.
        float closest = 999.0f;
        grabTarget = null;

        for(int i = 0; i < grabTargets.Count; i++)
        {
            if(grabTargets[i] == null)
            {
                // Destroyed objects show as null; removing them and stepping i back keeps the next
                // entry from being skipped.
                grabTargets.RemoveAt(i); i--;
            }
            else if(Mathf.Sqrt((gameObject.transform.position.x - grabTargets[i].transform.position.x) 
                * (gameObject.transform.position.x - grabTargets[i].transform.position.x)) < closest)
            {
                closest = Mathf.Sqrt((gameObject.transform.position.x - grabTargets[i].transform.position.x)
                  * (gameObject.transform.position.x - grabTargets[i].transform.position.x));
                grabTarget = grabTargets[i];
            }
        }

      
        if (grabTarget != null && grabTargets.Count > 0 && grabbing == false)
        {
            grabbing = true;
            // Layers 9 and 13 collide only while carrying; Drop and ForcedDrop switch this off
            // again.
            Physics2D.IgnoreLayerCollision(9, 13, false);
            AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[5].sound);
            held = grabTarget;
            HasntGrabbedAnObject = false;

            // Items locked to one axis stop the hand and keep it off layers 10 and 14 until a
            // non-menu drop turns those collisions back on.
            if (held.GetComponent<Item>().vertOnly == true)
            {

                if (held.GetComponent<AudioVolume>() != null)
                {
                    held.GetComponent<AudioVolume>().Grabbed(true);
                    Physics2D.IgnoreLayerCollision(9, 10, true);
                    Physics2D.IgnoreLayerCollision(9, 14, true);
                }
                if (held.GetComponent<Difficulty>() != null)
                {
                    held.GetComponent<Difficulty>().Grabbed(true);
                    Physics2D.IgnoreLayerCollision(9, 10, true);
                    Physics2D.IgnoreLayerCollision(9, 14, true);
                }


                rb.linearVelocity = new Vector2(0f, 0f);
                verticalMoveOnly = true;
            }

            if (held.GetComponent<Item>().horiOnly == true)
            {

                if (held.GetComponent<VFXToggle>() != null)
                {
                    held.GetComponent<VFXToggle>().Grabbed(true);
                    Physics2D.IgnoreLayerCollision(9, 10, true);
                    Physics2D.IgnoreLayerCollision(9, 14, true);
                }
                if (held.GetComponent<HoldToggle>() != null)
                {
                    held.GetComponent<HoldToggle>().Grabbed(true);
                    Physics2D.IgnoreLayerCollision(9, 10, true);
                    Physics2D.IgnoreLayerCollision(9, 14, true);
                }
                if (held.GetComponent<DarkModeToggle>() != null)
                {
                    held.GetComponent<DarkModeToggle>().Grabbed(true);
                    Physics2D.IgnoreLayerCollision(9, 10, true);
                    Physics2D.IgnoreLayerCollision(9, 14, true);
                }
                if (held.GetComponent<AusModeToggle>() != null)
                {
                    held.GetComponent<AusModeToggle>().Grabbed(true);
                    Physics2D.IgnoreLayerCollision(9, 10, true);
                    Physics2D.IgnoreLayerCollision(9, 14, true);
                }


                rb.linearVelocity = new Vector2(0f, 0f);
                horizontalMoveOnly = true;
            }

            // Menu items are moved to the hand's layer unless they sit on layer 14; Drop then puts
            // them on layer 10.
            if (held.GetComponent<Item>().menuItem && held.layer != 14)
            {
                held.layer = 9;
            }

            // Must run after held is set, since RBFixOnGrab reads held.
            RBFixOnGrab();


            if (held.GetComponent<Item>().forbidden == true)
            {
                slapHand.ActivateSlap();
            }

            if(held.GetComponent<Item>().isBomb == true)
            {
                grabTarget.GetComponent<Bomb>().BombStart();
            }

            if(held.GetComponent<Item>().isOnOff == true)
            {
                held.GetComponent<Item>().ChangeState();
            }

            // A negative interactSFX means the item has no grab sound.
            if(held.GetComponent<Item>().interactSFX >= 0)
            {
                held.GetComponent<Item>().PlaySound();
            }

            if (held.GetComponent<Item>().isStuck == true)
            {
                held.GetComponent<Item>().UnStuck();
                rb.linearVelocity = new Vector2(0f, 0f);
                // Setting frozen stops free movement until Drop sticks the item back and clears
                // it.
                frozen = true;
            }

            // Needs the grabbed item to have a SpriteRenderer with a sprite; a match also saves
            // the achievement data straight away.
            if(grabTarget.GetComponent<SpriteRenderer>().sprite.texture == WolfTexture)
            {
                GameManager.instance.WolfPetCounter();
    
                    AchievementManager.instance.achievementData.SaveToPlayerPrefs();
                          
            }
        }
        else
        {
            // A press with nothing in range shows the released sprite again.
            GetComponent<SpriteRenderer>().sprite = handAnimations[1 + gooped];
        }
    }


    /// <summary>
    /// Gives the held item back its physics and layer, throws it with the hand's current velocity,
    /// tells any toggle component it was let go, and clears all grab state. It does nothing unless
    /// grabbing is true.
    /// </summary>
    void Drop()
    {
        if (grabbing == true)
        {
            GetComponent<SpriteRenderer>().sprite = handAnimations[1 + gooped];
            grabbing = false;
            if (held != null)
            {
                // The item gets a rigidbody again, since liftable items had theirs removed by
                // RBFixOnGrab.
                held.GetComponent<Item>().CreateRB();
                held.transform.SetParent(null);
                held.GetComponent<Item>().BlockItem();
                if (held.GetComponent<Item>().vertOnly == true || held.GetComponent<Item>().horiOnly == true)
                {
                    // Items locked to one axis stay kinematic, so they remain where they were set.
                    held.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                }
                    if (!held.GetComponent<Item>().menuItem && held.GetComponent<Item>().liftable)
                {
                    // Restores the layer stored by RBFixOnGrab; only liftable non-menu items had it
                    // changed there.
                    held.layer = tempLayer;
                }
                else
                {
                    // Menu or non-liftable items go to layer 10 unless they belong to layer 14.
                    if (held.layer != 14)
                    {
                        held.layer = 10;
                    }
                }
                if (held.GetComponent<Rigidbody2D>() != null)
                {
                    // The item leaves with the hand's velocity, so moving while releasing throws
                    // it.
                    held.GetComponent<Rigidbody2D>().linearVelocity = GetComponent<Rigidbody2D>().linearVelocity;
                }

                held.GetComponent<Item>().FreezeRotation(false);

                //check if chargable
                if (held.GetComponent<AudioVolume>() != null)
                {
                    held.GetComponent<AudioVolume>().Grabbed(false);
                }
                if (held.GetComponent<Difficulty>() != null)
                {
                    held.GetComponent<Difficulty>().Grabbed(false);
                }

                if (held.GetComponent<VFXToggle>() != null)
                {
                    held.GetComponent<VFXToggle>().Grabbed(false);
                }
                if (held.GetComponent<HoldToggle>() != null)
                {
                    held.GetComponent<HoldToggle>().Grabbed(false);
                }
                if (held.GetComponent<DarkModeToggle>() != null)
                {
                    held.GetComponent<DarkModeToggle>().Grabbed(false);
                }
                if (held.GetComponent<AusModeToggle>() != null)
                {
                    held.GetComponent<AusModeToggle>().Grabbed(false);
                }

                verticalMoveOnly = false;
                horizontalMoveOnly = false;
                held.GetComponent<Item>().triggerCol.enabled = true;
                held.GetComponent<Item>().col.enabled = true;
                if (!held.GetComponent<Item>().menuItem)
                {
                    // For menu items, layers 10 and 14 stay ignored even if Grab turned that on.
                    Physics2D.IgnoreLayerCollision(9, 10, false);
                    Physics2D.IgnoreLayerCollision(9, 14, false);
                }
                // Layer 14 items go back under the end-level screen instead of staying unparented.
                if (held.layer == 14)
                {
                    held.transform.SetParent(endLevelScreen.transform);
                }

                // Stuck items are stuck again and the hand, frozen by Grab, may move once more.
                if (held.GetComponent<Item>().isStuck == true)
                {
                    held.GetComponent<Item>().Stuck();
                    frozen = false;
                }
                
            }
            held = null;
            // Clearing all candidates means items still overlapping can be grabbed again only
            // after their trigger is entered anew.
            grabTargets.Clear();
            grabTarget = null;
            Physics2D.IgnoreLayerCollision(9, 13, true);
            canMove = true;
        }
    }

    /// <summary>
    /// Release caused from outside: like Drop, but the item also gets a gravity scale and a
    /// downward push of slapForce.
    /// </summary>
    public void ForcedDrop(float slapForce)
    {
        if (grabbing == true)
        {
            GetComponent<SpriteRenderer>().sprite = handAnimations[1 + gooped];
            grabbing = false;
            if (held != null)
            {
                held.GetComponent<Item>().CreateRB();
                held.transform.SetParent(null);
                if (SceneManager.GetActiveScene().buildIndex == 0)
                {
                    // Build index 0 uses a fixed gravity of 1; other scenes take GameManager's
                    // gravityScale.
                    held.GetComponent<Rigidbody2D>().gravityScale = 1f;
                }
                else
                {
                    held.GetComponent<Rigidbody2D>().gravityScale = GameManager.instance.gravityScale;
                }
                
                if (held.GetComponent<Item>().menuItem == false && held.GetComponent<Item>().liftable)
                {
                    held.layer = tempLayer;
                }
                else
                {
                    if (held.layer != 14)
                    {
                        held.layer = 10;
                    }
                }

                if (held.GetComponent<Rigidbody2D>() != null)
                {
                    held.GetComponent<Rigidbody2D>().linearVelocity = GetComponent<Rigidbody2D>().linearVelocity;
                    held.GetComponent<Item>().FreezeRotation(false);
                    // With the default force mode the push is scaled by the physics step, so the
                    // visible kick depends on slapForce's size.
                    held.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -slapForce));
                }

                //check if chargable
                if (held.GetComponent<AudioVolume>() != null)
                {
                    held.GetComponent<AudioVolume>().Grabbed(false);
                }
                if (held.GetComponent<Difficulty>() != null)
                {
                    held.GetComponent<Difficulty>().Grabbed(false);
                }

                if (held.GetComponent<VFXToggle>() != null)
                {
                    held.GetComponent<VFXToggle>().Grabbed(false);
                }
                if (held.GetComponent<HoldToggle>() != null)
                {
                    held.GetComponent<HoldToggle>().Grabbed(false);
                }

                verticalMoveOnly = false;
                horizontalMoveOnly = false;
                held.GetComponent<Item>().triggerCol.enabled = true;
                if (!held.GetComponent<Item>().menuItem)
                {
                    Physics2D.IgnoreLayerCollision(9, 10, false);
                    Physics2D.IgnoreLayerCollision(9, 14, false);
                }

                Physics2D.IgnoreLayerCollision(9, 13, true);
            }
            held = null;
            grabTargets.Clear();
            grabTarget = null;
            canMove = true;
        }
    }

    /// <summary>
    /// For liftable items only: removes the rigidbody, parents the item to the hand and stores
    /// heldOffset, then, for non-menu items, saves the item's layer and moves it to layer 7. Needs
    /// held already set.
    /// </summary>
    public void RBFixOnGrab()
    {
        if (grabTarget != null && grabTargets.Count > 0 && held.GetComponent<Item>().liftable == true)
        {
            held.GetComponent<Item>().DestroyRB();
            held.transform.SetParent(this.gameObject.transform);
            // Example: hand at (2, 1) and item at (1, 0) give an offset of (1, 1), so the movers
            // keep placing the item at hand minus (1, 1).
            heldOffset = transform.position - held.transform.position;

            //store original layer, can be moved on ground if you grab it
            if (!held.GetComponent<Item>().menuItem)
            {
                tempLayer = held.layer;
                // Only non-menu items reach this, which is why Drop writes tempLayer back only for
                // non-menu liftable items.
                held.layer = 7;
            }     

            held.GetComponent<Item>().FreezeRotation(true);

            
        }
    }

    /// <summary>
    /// Lifts every constraint from grabTarget's rigidbody and lets the hand simulate again;
    /// grabTarget must carry a Rigidbody2D.
    /// </summary>
    public void UnStuck()
    {
        if (grabTarget != null)
        {
            grabTarget.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
            canMove = true;
            rb.simulated = true;
        }
    }

    /// <summary>
    /// Turns off collision between layer 9 and layers 0, 10 and 13; Grab, Drop and ForcedDrop may
    /// later switch the 9-10 and 9-13 pairs back.
    /// </summary>
    public void IgnoreGameLayers()
    {
        Physics2D.IgnoreLayerCollision(9, 0, true);
        Physics2D.IgnoreLayerCollision(9, 10, true);
        Physics2D.IgnoreLayerCollision(9, 13, true);
    }

    /// <summary>
    /// Uses the GameManager camera to test whether the hand is strictly inside the screen edges;
    /// once it has been outside longer than returnDelay it is put back at the world origin.
    /// </summary>
    void NoEscape()
    {
        Vector2 screenPosition = GameManager.instance.mainCamera.GetComponent<Camera>().WorldToScreenPoint(transform.position);

        // Check if the object is within the screen bounds
        onScreen = (screenPosition.x > 0 && screenPosition.x < Screen.width && screenPosition.y > 0 && screenPosition.y < Screen.height);

        // If the object is outside the camera's frustum
        if (!onScreen && leftScreen == false)
        {
            leftScreen = true;
            // Only the first frame off screen sets the time, so the delay counts from the moment
            // the hand left.
            leftTime = Time.time;
        }
        if (onScreen && leftScreen == true)
        {
            leftScreen = false;
        }
        
        // Example: returnDelay 0.5 and leaving at t = 10 means the reset happens on the first
        // frame after t = 10.5 if the hand is still off screen.
        if(!onScreen && leftScreen == true && leftTime + returnDelay < Time.time)
        {
            if (LevelManager.instance.GetCurrentLevel() == 8)
            {
                // In level 8 the reset happens only when another boss camera is in use; on camera
                // 0 leftScreen stays true and the check repeats every frame.
                if (BossCameraController.instance.currentCam != 0)
                {
                    BossCameraController.instance.ChangeCamera(0);
                    // Assigning a Vector2 also sets z to 0.
                    transform.position = new Vector2 (0.0f,0.0f);
                    leftScreen = false;
                }
            }
            else
            {
                transform.position = new Vector2(0.0f, 0.0f);
                leftScreen = false;
            }
        }
    }

  
}
