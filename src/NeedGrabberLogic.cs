/*
 * Lets one hand of a NeedLogic character accept items that enter its trigger. Hands 1–3 compare a
 * "Grabbable" item's itemIndex with their own need index on nL. Hand 4 compares it with
 * potNeedIndex and also tracks in Update when that need began. On a match the item is released
 * from the grabber, scored in endless mode, and counted in the stats and the remaining-item count.
 * The need index is then cleared 0.1 s later by one of the Reset methods. A wrong item on hands
 * 1–3 is ignored, while a wrong item in the pot is moved away and recorded.
 */
using UnityEngine;

public class NeedGrabberLogic : MonoBehaviour
{
    [Range(1, 4)]
    public int handIndex;
    public NeedLogic nL;
    
    /// <summary>
    /// Negative means no pot need is being timed; Update sets it to Time.time and the pot case in
    /// OnTriggerEnter2D reads it to compute the score.
    /// </summary>
    private float potNeedStartTime = -1f;

    void Update()
    {
        // Track when pot need becomes active
        if (handIndex == 4)
        {
            // Records only the first frame the need is seen, because on later frames the start
            // time is no longer negative.
            if (nL.potNeedIndex != -1 && potNeedStartTime < 0)
            {
                potNeedStartTime = Time.time;
            }
            else if (nL.potNeedIndex == -1 && potNeedStartTime > 0)
            {
                // Cleared once the need index returns to -1 (Reset4 does this), so the next pot
                // need gets a fresh start time.
                potNeedStartTime = -1f;
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Grabbable")
        {
            // Only values 1–4 have a case; the Range attribute limits the inspector to those, and
            // any other value does nothing.
            switch (handIndex)
            {
                case 1:
                    // A non-matching item on hands 1–3 falls through with no effect and stays
                    // where it is.
                    if (collision.gameObject.GetComponent<Item>().itemIndex == nL.itemNeedIndex1)
                    {
                        // Score is calculated based on time remaining on the timer
                        if (PlayerPrefs.GetInt("EndlessMode", 0) == 1)
                        {
                            // Remaining time on this hand's timer, e.g. totalTime 15 and
                            // elapsedTime 6 adds 9. It must be read before the timer is reset
                            // further down, or elapsedTime would already be 0.
                            EndlessLogic.INSTANCE.AddScore(nL.timers[0].totalTime - nL.timers[0].elapsedTime);
                        }
                        StatManager.instance.incrementStatGive();
                        GameObject obtainedItem = collision.gameObject;
                        // Releases the item from the grabber first, so the grab system is not left
                        // holding an object that is about to be frozen and destroyed.
                        if (GrabHander.instance.held != null && GrabHander.instance.held == obtainedItem)
                        {
                            GrabHander.instance.ForcedDrop(0f);
                        }

                        // Turns off physics and velocity and parents the item to the hand at local
                        // (-8, 0, 0), so it stays still relative to the hand while the hand
                        // retracts.
                        obtainedItem.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                        obtainedItem.GetComponent<Rigidbody2D>().simulated = false;
                        obtainedItem.GetComponent<Rigidbody2D>().linearVelocity = Vector3.zero;
                        obtainedItem.transform.parent = this.gameObject.transform;
                        obtainedItem.transform.localPosition = new Vector3(-8f, 0f, 0f);
                        nL.Hand1State = NeedLogic.HandStates.Retracted;
                        // Removing the tag makes the check at the top of this method fail, so no
                        // hand can match this item again during the 1.2 s before it is destroyed.
                        obtainedItem.tag = "Untagged";
                        nL.ResetItemsOnScreen();
                        Destroy(obtainedItem.gameObject, 1.2f);
                        AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[2].sound);
                        nL.timers[0].ticking = false;
                        nL.timers[0].elapsedTime = 0;
                        nL.timers[0].Reset();
                        nL.ResetInvoke();
                        // Invoked by method name, so renaming Reset1 breaks this call without a
                        // compile error. The need index is cleared 0.1 s later instead of
                        // immediately.
                        this.Invoke("Reset1", 0.1f);
                        GameManager.instance.RemainingItemsCountMinus1();

                        // The item still exists here because Destroy is delayed; itemIndex 9
                        // unlocks achievement 5.
                        if (collision.gameObject.GetComponent<Item>().itemIndex == 9)
                        {
                            AchievementManager.instance.unlockAchievement(5);
                        }
                    }
                    break;
                case 2:
                    // Same sequence as hand 1, using timers[1], Hand2State and Reset2.
                    if (collision.gameObject.GetComponent<Item>().itemIndex == nL.itemNeedIndex2)
                    {
                        // Score is calculated based on time remaining on the timer
                        if (PlayerPrefs.GetInt("EndlessMode", 0) == 1)
                        {
                            EndlessLogic.INSTANCE.AddScore(nL.timers[1].totalTime - nL.timers[1].elapsedTime);
                        }
                        StatManager.instance.incrementStatGive();
                        GameObject obtainedItem = collision.gameObject;
                        if (GrabHander.instance.held != null && GrabHander.instance.held == obtainedItem)
                        {
                            GrabHander.instance.ForcedDrop(0f);
                        }

                        obtainedItem.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                        obtainedItem.GetComponent<Rigidbody2D>().simulated = false;
                        obtainedItem.GetComponent<Rigidbody2D>().linearVelocity = Vector3.zero;
                        obtainedItem.transform.parent = this.gameObject.transform;
                        obtainedItem.transform.localPosition = new Vector3(-8f, 0f, 0f);
                        nL.Hand2State = NeedLogic.HandStates.Retracted;
                        obtainedItem.tag = "Untagged";
                        nL.ResetItemsOnScreen();
                        Destroy(obtainedItem.gameObject, 1.2f);
                        AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[2].sound);
                        nL.timers[1].ticking = false;
                        nL.timers[1].elapsedTime = 0;
                        nL.timers[1].Reset();
                        nL.ResetInvoke();
                        this.Invoke("Reset2", 0.1f);
                        GameManager.instance.RemainingItemsCountMinus1();

                        if (collision.gameObject.GetComponent<Item>().itemIndex == 9)
                        {
                            AchievementManager.instance.unlockAchievement(5);
                        }
                    }
                    break;
                case 3:
                    // Same sequence as hand 1, using timers[2], Hand3State and Reset3.
                    if (collision.gameObject.GetComponent<Item>().itemIndex == nL.itemNeedIndex3)
                    {
                        // Score is calculated based on time remaining on the timer
                        if (PlayerPrefs.GetInt("EndlessMode", 0) == 1)
                        {
                            EndlessLogic.INSTANCE.AddScore(nL.timers[2].totalTime - nL.timers[2].elapsedTime);
                        }
                        StatManager.instance.incrementStatGive();
                        GameObject obtainedItem = collision.gameObject;
                        if (GrabHander.instance.held != null && GrabHander.instance.held == obtainedItem)
                        {
                            GrabHander.instance.ForcedDrop(0f);
                        }

                        obtainedItem.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                        obtainedItem.GetComponent<Rigidbody2D>().simulated = false;
                        obtainedItem.GetComponent<Rigidbody2D>().linearVelocity = Vector3.zero;
                        obtainedItem.transform.parent = this.gameObject.transform;
                        obtainedItem.transform.localPosition = new Vector3(-8f, 0f, 0f);
                        nL.Hand3State = NeedLogic.HandStates.Retracted;
                        obtainedItem.tag = "Untagged";
                        nL.ResetItemsOnScreen();
                        Destroy(obtainedItem.gameObject, 1.2f);
                        AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[2].sound);
                        nL.timers[2].ticking = false;
                        nL.timers[2].elapsedTime = 0;
                        nL.timers[2].Reset();
                        nL.ResetInvoke();
                        this.Invoke("Reset3", 0.1f);
                        GameManager.instance.RemainingItemsCountMinus1();

                        if (collision.gameObject.GetComponent<Item>().itemIndex == 9)
                        {
                            AchievementManager.instance.unlockAchievement(5);
                        }
                    }
                    break;
                case 4:
                    if (collision.gameObject.GetComponent<Item>().itemIndex == nL.potNeedIndex)
                    {
                        // Add score if player is in endless mode
                        // Score is based on how long the pot need was active
                        if (PlayerPrefs.GetInt("EndlessMode", 0) == 1 && potNeedStartTime > 0f)
                        {
                            float elapsed = Time.time - potNeedStartTime;
                            // The pot allows 20 s: a need that began 7.5 s ago adds 12.5, and one
                            // that began 25 s ago falls to the 0.1 minimum.
                            float remainingTime = 20.0f - elapsed;
                            if (remainingTime <= 0)
                            {
                                EndlessLogic.INSTANCE.AddScore(0.1f);
                            }
                            else
                            {
                                EndlessLogic.INSTANCE.AddScore(remainingTime);
                            }
                            print("Pot Score added based on time!");
                        }
                        StatManager.instance.incrementStatGive();
                        // Unlike hands 1–3, the pot leaves physics and parenting as they are and
                        // destroys the item at once, with no timer to reset.
                        nL.CompletePotNeed();
                        GameObject obtainedItem = collision.gameObject; // Store reference before potential drop
                        if (GrabHander.instance.held != null && GrabHander.instance.held == obtainedItem)
                        {
                            GrabHander.instance.ForcedDrop(0f);
                        }

                        obtainedItem.tag = "Untagged";
                        nL.ResetItemsOnScreen();
                        Destroy(obtainedItem.gameObject);
                        AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[2].sound);
                        nL.ResetInvoke();
                        // Invoked by name, like the other Reset methods; Reset4 setting
                        // potNeedIndex to -1 is also what lets Update clear potNeedStartTime.
                        this.Invoke("Reset4", 0.1f);
                        GameManager.instance.RemainingItemsCountMinus1();
                    }
                    else
                    {
                        // A wrong item in the pot is handled once per object: it unlocks
                        // achievement 3, is added to FallenItems and moved to (0, -60, 0), and
                        // repeat contacts are skipped by this check.
                        if (!GodHandLogic.instance.FallenItems.Contains(collision.gameObject))
                        {
                            AchievementManager.instance.unlockAchievement(3);
                            // Drops the item from the grabber before it is moved, so it is not
                            // carried back.
                            if (GrabHander.instance.held != null && GrabHander.instance.held == collision.gameObject)
                            {
                                GrabHander.instance.ForcedDrop(0f); ;
                            }
                            GodHandLogic.instance.FallenItems.Add(collision.gameObject);
                            collision.gameObject.transform.position = new Vector3(0, -60f, 0);
                        }
                    }
                    break;
            }
        }

    }

    /// <summary>
    /// These four methods are called only by name through Invoke above; each sets its hand's need
    /// index back to -1.
    /// </summary>
    public void Reset1()
    {
        nL.itemNeedIndex1 = -1;
    }
    public void Reset2()
    {
        nL.itemNeedIndex2 = -1;
    }
    public void Reset3()
    {
        nL.itemNeedIndex3 = -1;
    }
    public void Reset4()
    {
        nL.potNeedIndex = -1;
    }
}
