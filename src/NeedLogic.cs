/*
 * Drives item requests: on most levels three hands each ask for a randomly chosen on-screen item,
 * and on level 2 a pot asks instead. A TestNeed loop, kept alive with Invoke, picks new requests.
 * The trigger callbacks move a hand between Waiting and Extended as a wanted item enters or leaves
 * the collider, and FixedUpdate glides each hand toward its state's position. RetractHand and the
 * pot completion set a request back to -1 and call ResetInvoke, which checks for a win and
 * restarts the loop after a delay. CheckIfWon ends the level when no grabbables remain, with boss
 * handling on level 8.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NeedLogic : MonoBehaviour
{
    /// <summary>
    /// Retracted sits off to the right and frees the hand for a new request. Waiting shows the
    /// request. Extended reaches in while the wanted item is inside the trigger.
    /// </summary>
    public enum HandStates
    {
        Retracted,
        Waiting,
        Extended
    }
    public HandStates Hand1State = HandStates.Retracted;
    public HandStates Hand2State = HandStates.Retracted;
    public HandStates Hand3State = HandStates.Retracted;
    /// <summary>
    /// Per-hand velocity state that Vector3.SmoothDamp reads and updates every step; each hand
    /// needs its own, or their motions would disturb each other.
    /// </summary>
    private Vector3 hand1Velocity = Vector3.zero;
    private Vector3 hand2Velocity = Vector3.zero;
    private Vector3 hand3Velocity = Vector3.zero;
    [Space(10)]
    public ItemsData ItemData;
    [Space(10)]
    public int itemNeedIndex1;
    public int itemNeedIndex2;
    public int itemNeedIndex3;
    /// <summary>
    /// Pot request used on level 2, with -1 likewise meaning no request.
    /// </summary>
    public int potNeedIndex;
    [Space(10)]
    public GameObject Hand1OBJ;
    public GameObject Hand2OBJ;
    public GameObject Hand3OBJ;
    public GameObject potObj;
    [Space(10)]
    public SpriteRenderer hand1ItemWantSprite;
    public SpriteRenderer hand2ItemWantSprite;
    public SpriteRenderer hand3ItemWantSprite;
    public SpriteRenderer potWantSprite;
    [Space(10)]
    public List<Timer> timers;
    [Space(10)]
    public ScaleEffect potScaleEffect;

    [Space(10)]
    public ParticleSystem FunSreamPS;
    // Start is called before the first frame update
    void Start()
    {
        // Starts the request loop; every later TestNeed call is scheduled by TestNeed itself or by
        // ResetInvoke.
        Invoke("TestNeed", 5);
        // Hands start at the retracted x of 4 so their first move comes in from the right; on
        // level 2 they are disabled below instead.
        if (LevelManager.instance.GetCurrentLevel() != 2)
        {
            // Set initial position to be off-screen to the right
            Hand1OBJ.transform.localPosition = new Vector3(4f, 0f, 0f);
            Hand2OBJ.transform.localPosition = new Vector3(4f, 0f, 0f);
            Hand3OBJ.transform.localPosition = new Vector3(4f, 0f, 0f);
        }
        // Seeds the candidate pool that TestNeed's first count check reads; TestNeed rebuilds it
        // whenever it tries to pick.
        ResetItemsOnScreen();
        // Disable hands if on level 2
        if (LevelManager.instance.GetCurrentLevel() == 2)
        {
            Hand1OBJ.SetActive(false);
            Hand2OBJ.SetActive(false);
            Hand3OBJ.SetActive(false);
            // Level 2 starts timer 3 right away, while hand timers start only when a request is
            // assigned.
            timers[3].EnableTimer();
        }
        if (potWantSprite != null)
        {
            potWantSprite.enabled = false; // Hide pot sprite initially
        }
    }

    private void FixedUpdate()
    {
        // All targets are local x positions: 4 retracted, 0.45 waiting and -2 extended. A smooth
        // time of 0.75 makes retreating slow, while 0.15 makes showing a request and reaching in
        // quick.
        switch (Hand1State)
        {
            case HandStates.Retracted:
                Hand1OBJ.transform.localPosition = Vector3.SmoothDamp(Hand1OBJ.transform.localPosition, new Vector3(4f, 0f, 0f), ref hand1Velocity, 0.75f);
                break;
            case HandStates.Waiting:
                Hand1OBJ.transform.localPosition = Vector3.SmoothDamp(Hand1OBJ.transform.localPosition, new Vector3(0.45f, 0f, 0f), ref hand1Velocity, 0.15f);
                break;
            case HandStates.Extended:
                Hand1OBJ.transform.localPosition = Vector3.SmoothDamp(Hand1OBJ.transform.localPosition, new Vector3(-2f, 0f, 0f), ref hand1Velocity, 0.15f);
                break;
        }

        switch (Hand2State)
        {
            case HandStates.Retracted:
                Hand2OBJ.transform.localPosition = Vector3.SmoothDamp(Hand2OBJ.transform.localPosition, new Vector3(4f, 0f, 0f), ref hand2Velocity, 0.75f);
                break;
            case HandStates.Waiting:
                Hand2OBJ.transform.localPosition = Vector3.SmoothDamp(Hand2OBJ.transform.localPosition, new Vector3(0.45f, 0f, 0f), ref hand2Velocity, 0.15f);
                break;
            case HandStates.Extended:
                Hand2OBJ.transform.localPosition = Vector3.SmoothDamp(Hand2OBJ.transform.localPosition, new Vector3(-2f, 0f, 0f), ref hand2Velocity, 0.15f);
                break;
        }

        switch (Hand3State)
        {
            case HandStates.Retracted:
                Hand3OBJ.transform.localPosition = Vector3.SmoothDamp(Hand3OBJ.transform.localPosition, new Vector3(4f, 0f, 0f), ref hand3Velocity, 0.75f);
                break;
            case HandStates.Waiting:
                Hand3OBJ.transform.localPosition = Vector3.SmoothDamp(Hand3OBJ.transform.localPosition, new Vector3(0.45f, 0f, 0f), ref hand3Velocity, 0.15f);
                break;
            case HandStates.Extended:
                Hand3OBJ.transform.localPosition = Vector3.SmoothDamp(Hand3OBJ.transform.localPosition, new Vector3(-2f, 0f, 0f), ref hand3Velocity, 0.15f);
                break;
        }
    }

    #region ItemGrabbing
    void OnTriggerStay2D(Collider2D collision)
    {
        // On level 2 the hands are disabled, so nothing is matched here.
        if (LevelManager.instance.GetCurrentLevel() != 2 && collision.tag == "Grabbable")
        {
            // A hand extends only from Waiting, so a retracted hand is never pulled out by an item
            // that happens to match.
            if (collision.gameObject.GetComponent<Item>().itemIndex == itemNeedIndex1 && Hand1State == HandStates.Waiting)
            {
                Hand1State = HandStates.Extended;
            }
            if (collision.gameObject.GetComponent<Item>().itemIndex == itemNeedIndex2 && Hand2State == HandStates.Waiting)
            {
                Hand2State = HandStates.Extended;
            }
            if (collision.gameObject.GetComponent<Item>().itemIndex == itemNeedIndex3 && Hand3State == HandStates.Waiting)
            {
                Hand3State = HandStates.Extended;
            }
        }
    }
    /// <summary>
    /// Candidates for new requests: grabbables not already chosen by a hand and not flagged as
    /// menu, static, duck or lamp items.
    /// </summary>
    public List<GameObject> itemsOnScreen;
    /// <summary>
    /// Uses the same filter as itemsOnScreen but keeps items already chosen by a hand, so requested
    /// items still block a win.
    /// </summary>
    public List<GameObject> itemsLeft;
    public List<GameObject> DuckItemsOnScreen;
    public bool gameDone;
    public void ResetItemsOnScreen()
    {
        itemsOnScreen.Clear();
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
        {
            // Skipping chosenByHand keeps an already requested item from being offered to a second
            // hand.
            if (!g.GetComponent<Item>().chosenByHand && !g.GetComponent<Item>().menuItem && !g.GetComponent<Item>().staticItem && !g.GetComponent<Item>().isDuck && !g.GetComponent<Item>().isLamp)
            {
                itemsOnScreen.Add(g);
            }
        }
    }
    public void ResetDuckItemsCounter()
    {
        // Rebuilt from scratch on each call, keeping only grabbables flagged as ducks.
        DuckItemsOnScreen.Clear();
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
        {
            if (g.GetComponent<Item>().isDuck)
            {
                DuckItemsOnScreen.Add(g);
            }
        }
    }
    public void ResetInvoke()
    {
        // Once the game has ended, no win check runs and no new request is scheduled.
        if (GameManager.instance.gameEnded)
        {
            return;
        }
        CheckIfWon();
        // Cancelling first leaves a single pending TestNeed, so repeated calls from RetractHand
        // don't stack.
        CancelInvoke("TestNeed");



        //Check For Endless That Has No Delay
        if (PlayerPrefs.GetInt("EndlessMode",0) == 1)
        {
            Invoke("TestNeed", 1.1f);
        }
        else
        {
            if (LevelManager.instance.GetCurrentLevel() == 2)
            {
                Invoke("TestNeed", 1f);
            }
            else
            {
                Invoke("TestNeed", 3.0f);
            }
        }

    }

    public void CheckIfWon()
    {
        itemsLeft.Clear();
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
        {
            if (!g.GetComponent<Item>().menuItem && !g.GetComponent<Item>().staticItem && !g.GetComponent<Item>().isDuck && !g.GetComponent<Item>().isLamp)
            {
                itemsLeft.Add(g);
            }
        }
        // Outside level 8, an empty board ends the game. On level 8 an empty board either finishes
        // the boss at stage 4 or sends it back to stage 2.
        if (itemsLeft.Count == 0 && LevelManager.instance.GetCurrentLevel() != 8)
        {
            CancelInvoke("TestNeed");
            GameManager.instance.EnableEndgame(true);
        }
        else if (itemsLeft.Count == 0 && LevelManager.instance.GetCurrentLevel() == 8)
        {
            if (GameManager.instance.bossStage == 4)
            {
                CancelInvoke("TestNeed");

                // Each active mode records level 8 as cleared under its own key, then unlocks its
                // achievement only when keys 1 to 8 of that mode are all 1; for example, with RM1
                // to RM7 already set, clearing here with RemixActive on sets RM8 and unlocks 19.
                if (PlayerPrefs.GetInt("RemixActive", 0) != 0)
                {
                    PlayerPrefs.SetInt("RM8", 1);
                    if (PlayerPrefs.GetInt("RM1", 0) == 1 && PlayerPrefs.GetInt("RM2", 0) == 1 && PlayerPrefs.GetInt("RM3", 0) == 1 && PlayerPrefs.GetInt("RM4", 0) == 1 && PlayerPrefs.GetInt("RM5", 0) == 1 && PlayerPrefs.GetInt("RM6", 0) == 1 && PlayerPrefs.GetInt("RM7", 0) == 1 && PlayerPrefs.GetInt("RM8", 0) == 1) { AchievementManager.instance.unlockAchievement(19); }
                }
                if (PlayerPrefs.GetInt("EnableDarkMode", 0) != 0)
                {
                    PlayerPrefs.SetInt("DM8", 1);
                    if (PlayerPrefs.GetInt("DM1", 0) == 1 && PlayerPrefs.GetInt("DM2", 0) == 1 && PlayerPrefs.GetInt("DM3", 0) == 1 && PlayerPrefs.GetInt("DM4", 0) == 1 && PlayerPrefs.GetInt("DM5", 0) == 1 && PlayerPrefs.GetInt("DM6", 0) == 1 && PlayerPrefs.GetInt("DM7", 0) == 1 && PlayerPrefs.GetInt("DM8", 0) == 1) { AchievementManager.instance.unlockAchievement(21); }
                }
                if (PlayerPrefs.GetInt("EnableAusMode", 0) != 0)
                {
                    PlayerPrefs.SetInt("AM8", 1);
                    if (PlayerPrefs.GetInt("AM1", 0) == 1 && PlayerPrefs.GetInt("AM2", 0) == 1 && PlayerPrefs.GetInt("AM3", 0) == 1 && PlayerPrefs.GetInt("AM4", 0) == 1 && PlayerPrefs.GetInt("AM5", 0) == 1 && PlayerPrefs.GetInt("AM6", 0) == 1 && PlayerPrefs.GetInt("AM7", 0) == 1 && PlayerPrefs.GetInt("AM8", 0) == 1) { AchievementManager.instance.unlockAchievement(22); }
                }
                // The GM keys are set only when all three modes are on at once, and their full set
                // unlocks 20.
                if (PlayerPrefs.GetInt("EnableAusMode", 0) != 0 && PlayerPrefs.GetInt("EnableDarkMode", 0) != 0 && PlayerPrefs.GetInt("RemixActive", 0) != 0) 
                {
                    PlayerPrefs.SetInt("GM8", 1);
                    if (PlayerPrefs.GetInt("GM1", 0) == 1 && PlayerPrefs.GetInt("GM2", 0) == 1 && PlayerPrefs.GetInt("GM3", 0) == 1 && PlayerPrefs.GetInt("GM4", 0) == 1 && PlayerPrefs.GetInt("GM5", 0) == 1 && PlayerPrefs.GetInt("GM6", 0) == 1 && PlayerPrefs.GetInt("GM7", 0) == 1 && PlayerPrefs.GetInt("GM8", 0) == 1) { AchievementManager.instance.unlockAchievement(20); }
                }
                GameManager.instance.bm.NextLevel();
                
            }
            else
            {
                CancelInvoke("TestNeed");
                // Setting stage 2 before BossTrigger means the boss continues from that stage
                // instead of finishing.
                GameManager.instance.bossStage = 2;
                GameManager.instance.BossTrigger();
            }
        }
    }

    [ContextMenu("Spawn Need")]
    public void TestNeed()
    {
        //Check For Level
        if (LevelManager.instance.GetCurrentLevel() != 2)
        {
            //Check Game Has Started:
            if (!gameDone)
            {
                //Check If There Are Items On Screen
                if (itemsOnScreen.Count != 0)
                {
                    //Check If Hand Needs Refresh
                    if (itemNeedIndex1 == -1 || itemNeedIndex2 == -1 || itemNeedIndex3 == -1)
                    {
                        itemsOnScreen.Clear();
                        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
                        {
                            if (!g.GetComponent<Item>().chosenByHand && !g.GetComponent<Item>().menuItem && !g.GetComponent<Item>().staticItem && !g.GetComponent<Item>().isDuck && !g.GetComponent<Item>().isLamp)
                            {
                                itemsOnScreen.Add(g);
                            }
                        }
                        // Scheduled before picking, so polling continues every second whether or
                        // not this attempt assigns a request.
                        Invoke("TestNeed", 1);

                        // Integer Random.Range excludes the upper bound, so this picks hand 1, 2
                        // or 3. If the picked hand is busy, this tick assigns nothing.
                        int RandomNum = Random.Range(1, 4);
                        switch (RandomNum)
                        {
                            case 1:
                                {
                                    if (Hand1State == HandStates.Retracted && itemsOnScreen.Count != 0)
                                    {
                                        GameObject chosenitem = itemsOnScreen[Random.Range(0, itemsOnScreen.Count)];
                                        //Make Sure 2 Hands cant have same items
                                        if (!chosenitem.GetComponent<Item>().menuItem && itemNeedIndex2 != chosenitem.GetComponent<Item>().itemIndex && itemNeedIndex3 != chosenitem.GetComponent<Item>().itemIndex)
                                        {
                                            timers[0].EnableTimer();
                                            Hand1State = HandStates.Waiting;
                                            //Save Item As Chosen
                                            chosenitem.GetComponent<Item>().chosenByHand = true;
                                            //Remove From Spawn List
                                            itemsOnScreen.Remove(chosenitem);
                                            // The index is stored rather than the object, so any
                                            // item carrying this index satisfies the hand in
                                            // OnTriggerStay2D.
                                            itemNeedIndex1 = chosenitem.GetComponent<Item>().itemIndex;
                                            hand1ItemWantSprite.sprite = chosenitem.GetComponent<SpriteRenderer>().sprite;
                                        }
                                    }
                                    break;
                                }
                            case 2:
                                {
                                    if (Hand2State == HandStates.Retracted && itemsOnScreen.Count != 0)
                                    {
                                        GameObject chosenitem = itemsOnScreen[Random.Range(0, itemsOnScreen.Count)];
                                        //Make Sure 2 Hands cant have same items
                                        if (!chosenitem.GetComponent<Item>().menuItem && itemNeedIndex1 != chosenitem.GetComponent<Item>().itemIndex && itemNeedIndex3 != chosenitem.GetComponent<Item>().itemIndex)
                                        {
                                            timers[1].EnableTimer();
                                            Hand2State = HandStates.Waiting;
                                            //Save Item As Chosen
                                            chosenitem.GetComponent<Item>().chosenByHand = true;
                                            //Remove From Spawn List
                                            itemsOnScreen.Remove(chosenitem);
                                            itemNeedIndex2 = chosenitem.GetComponent<Item>().itemIndex;
                                            hand2ItemWantSprite.sprite = chosenitem.GetComponent<SpriteRenderer>().sprite;
                                        }
                                    }
                                    break;
                                }
                            case 3:
                                {
                                    if (Hand3State == HandStates.Retracted && itemsOnScreen.Count != 0)
                                    {
                                        GameObject chosenitem = itemsOnScreen[Random.Range(0, itemsOnScreen.Count)];
                                        //Make Sure 2 Hands cant have same items
                                        if (!chosenitem.GetComponent<Item>().menuItem && itemNeedIndex1 != chosenitem.GetComponent<Item>().itemIndex && itemNeedIndex2 != chosenitem.GetComponent<Item>().itemIndex)
                                        {
                                            timers[2].EnableTimer();
                                            Hand3State = HandStates.Waiting;
                                            //Save Item As Chosen
                                            chosenitem.GetComponent<Item>().chosenByHand = true;
                                            //Remove From Spawn List
                                            itemsOnScreen.Remove(chosenitem);
                                            itemNeedIndex3 = chosenitem.GetComponent<Item>().itemIndex;
                                            hand3ItemWantSprite.sprite = chosenitem.GetComponent<SpriteRenderer>().sprite;
                                        }
                                    }
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // All three hands are busy, so the chosen flags on every grabbable are
                        // cleared, the pool is rebuilt and polling resumes after 0.2 s.
                        CancelInvoke("TestNeed");
                        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
                        {
                            g.GetComponent<Item>().chosenByHand = false;
                        }
                        itemsOnScreen.Clear();
                        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
                        {
                            if (!g.GetComponent<Item>().chosenByHand && !g.GetComponent<Item>().menuItem && !g.GetComponent<Item>().staticItem && !g.GetComponent<Item>().isDuck && !g.GetComponent<Item>().isLamp)
                            {
                                itemsOnScreen.Add(g);
                            }
                        }
                        Invoke("TestNeed", 0.2f);
                    }
                }
                else
                {
                    // The pool is empty, so every chosen flag is cleared to make requested items
                    // candidates again. If the rebuilt pool is still empty, the win check runs and
                    // no further TestNeed is scheduled from here.
                    CancelInvoke("TestNeed");
                    foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
                    {
                        g.GetComponent<Item>().chosenByHand = false;
                    }
                    itemsOnScreen.Clear();
                    foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
                    {
                        if (!g.GetComponent<Item>().chosenByHand && !g.GetComponent<Item>().menuItem && !g.GetComponent<Item>().staticItem && !g.GetComponent<Item>().isDuck && !g.GetComponent<Item>().isLamp)
                        {
                            itemsOnScreen.Add(g);
                        }
                    }
                    if (itemsOnScreen.Count == 0)
                    {
                        CheckIfWon();
                    }
                    else
                    {
                        Invoke("TestNeed", 1.0f);
                    }
                }
            }
        }
        else if (LevelManager.instance.GetCurrentLevel() == 2)
        {
            if (!gameDone)
            {
                if (itemsOnScreen.Count != 0)
                {
                    // Level 2 uses a single pot request in place of the three hands, picked the
                    // same way.
                    if (potNeedIndex == -1)
                    {
                        itemsOnScreen.Clear();
                        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
                        {
                            if (!g.GetComponent<Item>().chosenByHand && !g.GetComponent<Item>().menuItem && !g.GetComponent<Item>().staticItem && !g.GetComponent<Item>().isDuck && !g.GetComponent<Item>().isLamp)
                            {
                                itemsOnScreen.Add(g);
                            }
                        }
                        Invoke("TestNeed", 1);

                        GameObject chosenitem = itemsOnScreen[Random.Range(0, itemsOnScreen.Count)];
                        chosenitem.GetComponent<Item>().chosenByHand = true;
                        itemsOnScreen.Remove(chosenitem);
                        potNeedIndex = chosenitem.GetComponent<Item>().itemIndex;
                        potWantSprite.sprite = chosenitem.GetComponent<SpriteRenderer>().sprite;
                        // The want sprite is shown and scaled in only when a scale effect is
                        // assigned.
                        if (potScaleEffect != null)
                        {
                            potWantSprite.enabled = true; // Show pot sprite
                            StartCoroutine(potScaleEffect.ScaleIn(potScaleInDuration));
                        }
                    }
                    else
                    {
                        // While the pot holds a request, the loop only refreshes the pool and
                        // polls every 0.2 s.
                        CancelInvoke("TestNeed");
                        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
                        {
                            g.GetComponent<Item>().chosenByHand = false;
                        }
                        itemsOnScreen.Clear();
                        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
                        {
                            if (!g.GetComponent<Item>().chosenByHand && !g.GetComponent<Item>().menuItem && !g.GetComponent<Item>().staticItem && !g.GetComponent<Item>().isDuck && !g.GetComponent<Item>().isLamp)
                            {
                                itemsOnScreen.Add(g);
                            }
                        }
                        Invoke("TestNeed", 0.2f);
                    }
                }
                else
                {
                    CancelInvoke("TestNeed");
                    foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
                    {
                        g.GetComponent<Item>().chosenByHand = false;
                    }

                    itemsOnScreen.Clear();
                    foreach (GameObject g in GameObject.FindGameObjectsWithTag("Grabbable"))
                    {
                        if (!g.GetComponent<Item>().chosenByHand && !g.GetComponent<Item>().menuItem && !g.GetComponent<Item>().staticItem && !g.GetComponent<Item>().isDuck && !g.GetComponent<Item>().isLamp)
                        {
                            itemsOnScreen.Add(g);
                        }
                    }
                    if (itemsOnScreen.Count == 0)
                    {
                        CheckIfWon();
                    }
                    else
                    {
                        Invoke("TestNeed", 1.0f);
                    }
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Leaving the trigger drops an extended hand back to Waiting; a retracted hand stays
        // retracted.
        if (LevelManager.instance.GetCurrentLevel() != 2 && collision.tag == "Grabbable")
        {
                if (collision.gameObject.GetComponent<Item>().itemIndex == itemNeedIndex1 && Hand1State != HandStates.Retracted)
                {
                    Hand1State = HandStates.Waiting;
                }
                if (collision.gameObject.GetComponent<Item>().itemIndex == itemNeedIndex2 && Hand2State != HandStates.Retracted)
                {
                    Hand2State = HandStates.Waiting;
                }
                if (collision.gameObject.GetComponent<Item>().itemIndex == itemNeedIndex3 && Hand3State != HandStates.Retracted)
                {
                    Hand3State = HandStates.Waiting;
                }
        }
    }

    public void RetractHand(int handNum)
	{
        // Takes 1, 2 or 3, and any other number does nothing. Setting the index to -1 frees the
        // slot for TestNeed, and ResetInvoke runs the win check before the next request.
        switch (handNum)
        {
            case 1:
                Hand1State = HandStates.Retracted;
                timers[0].Reset();
                itemNeedIndex1 = -1;
                ResetInvoke();
                break;
            case 2:
                Hand2State = HandStates.Retracted;
                timers[1].Reset();
                itemNeedIndex2 = -1;
                ResetInvoke();
                break;
            case 3:
                Hand3State = HandStates.Retracted;
                timers[2].Reset();
                itemNeedIndex3 = -1;
                ResetInvoke();
                break;
        }
    }

    /// <summary>
    /// Seconds the pot want sprite takes to scale in and to scale out.
    /// </summary>
    public float potScaleInDuration = 0.1f, potScaleOutDuration = 0.1f;

    public void CompletePotNeed()
	{
        FunSreamPS.Play();
        if (potScaleEffect != null)
        {
            // The pot request is cleared inside the coroutine, after the scale-out, not here.
            StartCoroutine(CompletePotNeedCoroutine());
        }
    }

    IEnumerator CompletePotNeedCoroutine()
    {
        // Waiting for the scale-out means the sprite shrinks visibly before it is hidden and
        // cleared.
        yield return StartCoroutine(potScaleEffect.ScaleOut(potScaleOutDuration));
        potWantSprite.enabled = false; // Hide pot sprite
        potWantSprite.sprite = null;
        // Freeing the pot with -1 lets the next TestNeed, which ResetInvoke schedules, pick a new
        // request.
        potNeedIndex = -1;
        ResetInvoke();
    }
    #endregion
}
