/*
 * Swings this hand through a slap that knocks the held item out of GrabHander. ActivateSlap starts
 * the Slap coroutine, which waits half a second of realtime, plays a sound and sets slapping.
 * FixedUpdate then rotates the object each physics step until the swing ends, snaps the rotation,
 * and records the stat and achievement. Separately, the first step with a negative z in the
 * rotation calls ForcedDrop once, because slapped is cleared only by the next Slap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlapHand : MonoBehaviour
{
    public float rot;
    public GrabHander gh;
    public float slapForce;

    private bool slapping;
    private bool slapped;
    public float slapSpeed;

    private void FixedUpdate()
    {
        if (slapping)
        {
            // This z is the quaternion component, not degrees. -0.5 is the sine of half the angle,
            // so the swing stops near -60 degrees.
            if (gameObject.transform.rotation.z > -0.5f)
            {
                gameObject.transform.Rotate(0, 0, -slapSpeed * Time.fixedDeltaTime);

            }
            else
            {
                gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.x, gameObject.transform.rotation.y, 90f);
                slapping = false;
                StatManager.instance.incrementStatSlap();
                AchievementManager.instance.unlockAchievement(4);
            }
        }
        // Fires once per slap, as soon as the swing crosses zero. It plays a hit sound and drops
        // the held item with slapForce.
        if (gameObject.transform.rotation.z < 0f && !slapped)
        {
            slapped = true;
            AudioManager.instance.PlaySFX(AudioManager.instance.AD.sfx[7].sound[0]);
            gh.ForcedDrop(slapForce);
        }
    }

    public void ActivateSlap()
    {
        // Ignored while a swing is in progress. Otherwise any pending wind-up is restarted.
        if (!slapping)
        {
            StopCoroutine("Slap");
            StartCoroutine("Slap");
        }
    }

    IEnumerator Slap()
    {
        // A realtime wait, so the wind-up runs even while the game is paused. slapping is still
        // false during the wait, so a repeat call restarts the wind-up.
        yield return new WaitForSecondsRealtime(0.5f);
        slapped = false;
        slapping = true;
        AudioManager.instance.PlaySFX(AudioManager.instance.AD.sfx[8].sound[0]);
        yield return null;
    }
}
