using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks up dropped items, preferring ones the player needs, and puts them back at spawnNode. It
/// retries on a randomized loop.
/// </summary>
public class GodHandLogic : MonoBehaviour
{
    public enum HandStates
    {
        Closed,
        Open
    }

    public static GodHandLogic instance;
    public NeedLogic needLogic;

    public GameObject godHandMovementObj;
    [Space(10f)]
    public GameObject spawnNode;
    public GameObject poofVFX, godRays, duck;
    private Vector3 vel = Vector3.zero;

    public List<GameObject> FallenItems;

    public HandStates Handstate = new HandStates();
    public Sprite[] handAnimations;

    private float cycleDelay = 0f;
    private bool Returning = false, started = false;
    public bool playerTooClose = false;
    public bool HasntDroppedAnItem = true;


    void Awake()
    {
        // A duplicate destroys its own GameObject, but Start can still run once on it in that
        // frame.
        if (instance == null)
        {
            //If I am the first instance, make me the Singleton
            instance = this;
        }
        else
        {
            //If a Singleton already exists and you find
            //another reference in scene, destroy it!
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        // The return loop restarts itself by name, so StopCoroutine("StartReturn") can end it.
        StartCoroutine("StartReturn");
        cycleDelay = 0f;
        Returning = false;
    }

    //move the objects toward their destinations during FixedUpdate
    void FixedUpdate()
    {
        switch (Handstate)
        {
            case HandStates.Closed:

                godHandMovementObj.transform.localPosition = Vector3.SmoothDamp(godHandMovementObj.transform.localPosition, new Vector3(0f, 0f, 0f), ref vel, 0.5f);
                godRays.SetActive(false);
                break;
            case HandStates.Open:

                godHandMovementObj.transform.localPosition = Vector3.SmoothDamp(godHandMovementObj.transform.localPosition, new Vector3(-5f, 0f, 0f), ref vel, 0.3f);
                godRays.SetActive(true);
                break;
        }
    }


    IEnumerator StartReturn()
    {
        yield return new WaitForSeconds(0f);
        GameManager.instance.DuckCounter();
        started = true;
        if (FallenItems.Count > 0 && !Returning)
        {
            godHandMovementObj.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = handAnimations[0];
            Handstate = HandStates.Open;
            AudioManager.instance.PlaySFX(AudioManager.instance.AD.sfx[1].sound[0]);
            yield return new WaitForSeconds(2f);
            // If the player is too close when the hand closes, nothing is returned this cycle and
            // the item stays in the list.
            if (playerTooClose == false)
            {
                Handstate = HandStates.Closed;

                Instantiate(poofVFX, spawnNode.transform.position, Quaternion.identity);
                AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[4].sound);
                godHandMovementObj.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = handAnimations[1];

                //remove from fallen items list
                GameObject itemToReturn = GetItemToReturn();
                if (itemToReturn != null)
                {
                    itemToReturn.transform.position = spawnNode.transform.position;
                    // Resets the water state and damping so the returned item behaves as if it was
                    // never in water.
                    itemToReturn.GetComponent<Item>().inWater = false;
                    itemToReturn.GetComponent<Rigidbody2D>().angularDamping = 0.05f;
                    itemToReturn.GetComponent<Rigidbody2D>().linearDamping = 0f;

                    if (itemToReturn.GetComponent<Rigidbody2D>() != null)
                    {
                        itemToReturn.GetComponent<Rigidbody2D>().linearVelocity = new Vector3(1f, -1f, 0);
                    }

                    FallenItems.Remove(itemToReturn);
                }
                else
                {
                    // Fallback: remove the first item if no "needed" item found
                    if (FallenItems.Count > 0)
                    {
                        FallenItems.RemoveAt(0);
                    }
                }

                HasntDroppedAnItem = false;
            }          

            yield return new WaitForSeconds(1f);

            // A returning cycle takes 2 s open, 1 s, then 1–2 s. With nothing to return, the hand
            // checks again every 4–6 s.
            cycleDelay = Random.Range(1f, 2f);
            yield return new WaitForSeconds(cycleDelay);
            started = false;
            StartCoroutine("StartReturn");

        }
        else
        {
            if (!Returning)
            {
                cycleDelay = Random.Range(4f, 6f);
                yield return new WaitForSeconds(cycleDelay);
                started = false;
                StartCoroutine("StartReturn");
            }

        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        // Items on layer 10 are counted once each, and only while the game is running.
        if (col.gameObject.layer == 10 && GameManager.instance.gameEnded == false && !FallenItems.Contains(col.gameObject))
        {
            IncreaseDropCount();
            FallenItems.Add(col.gameObject);

            // If the loop is waiting in its idle delay, it is restarted so the item is returned
            // sooner.
            if (!started)
            {
                StopCoroutine("StartReturn");
                StartCoroutine("StartReturn");
            }

            //check if this is a duck, if so spawn another duck in the god hand
            if (col.gameObject.GetComponent<Item>().isDuck)
            {
                // Spawn another duck-like object
                GameObject newDuck = Instantiate(duck, new Vector3(0f, -60f, 0f), Quaternion.identity);
                // The extra duck spawns at y = -60 and goes into the list, so a later cycle brings
                // it to spawnNode.
                FallenItems.Add(newDuck);
            }
        }

        // if a box was dropped on itself, move it and the box below it to spawn
        if (col.gameObject.layer == 14)
        {
            col.gameObject.transform.position = new Vector3(0f, 10f, 0f);            
            col.gameObject.GetComponent<Rigidbody2D>().linearVelocity = new Vector3(0f, -1f, 0f);
        }
    }

    public void IncreaseDropCount()
    {
        StatManager.instance.incrementStatDrop();
        // Achievement 17's progress is raised here directly. unlockAchievement then adds no more,
        // because Progress has already reached Goal.
        AchievementManager.instance.achievementData.achievements[17].Progress++;
        AchievementManager.instance.achievementData.SaveToPlayerPrefs();

        print("You have dropped: " + AchievementManager.instance.achievementData.achievements[17].Progress + " Items");

        //Something Dropped, very easy
        if (AchievementManager.instance.achievementData.achievements[17].Progress >= AchievementManager.instance.achievementData.achievements[17].Goal)
        {
            AchievementManager.instance.unlockAchievement(17);
        }
    }

    /// <summary>
    /// Order of preference: the first fallen item whose itemIndex is needed by the lava lamp or
    /// NeedLogic, otherwise FallenItems[0].
    /// </summary>
    public GameObject GetItemToReturn()
    {
        // Build a list of item indices that the player currently needs/wants.
        List<int> neededIndices = new List<int>();

        // Check the lava lamp item (if active)
        if (GameManager.instance.lavaLamp.activeSelf)
        {
            neededIndices.Add(GameManager.instance.lavaLampItem.GetComponent<Item>().itemIndex);
        }

        // Check the active needs
        if (needLogic.itemNeedIndex1 != -1)
        {
            neededIndices.Add(needLogic.itemNeedIndex1);
        }
        if (needLogic.itemNeedIndex2 != -1)
        {
            neededIndices.Add(needLogic.itemNeedIndex2);
        }
        if (needLogic.itemNeedIndex3 != -1)
        {
            neededIndices.Add(needLogic.itemNeedIndex3);
        }
        if (needLogic.potNeedIndex != -1)
        {
            neededIndices.Add(needLogic.potNeedIndex);
        }

        // If there are any needed items, iterate over the fallen items to see if one is among them.
        if (neededIndices.Count > 0)
        {
            foreach (GameObject fallenItem in FallenItems)
            {
                if (fallenItem != null)
                {
                    Item itemComponent = fallenItem.GetComponent<Item>();
                    if (itemComponent != null && neededIndices.Contains(itemComponent.itemIndex))
                    {
                        // Found an item that is needed—return it.
                        return fallenItem;
                    }
                }
            }
        }

        // Fallback: if no needed item is found, return the first fallen item (if any).
        if (FallenItems.Count > 0)
        {
            return FallenItems[0];
        }

        return null;
    }


}
