/*
 * Raises the acid by a fixed step each physics tick once rising, with the step nudged up or down
 * by difficulty. It also shoves and hurts the player while they stay in its trigger. DamageDelay
 * holds a flag that blocks further life loss until its realtime wait ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Acid : MonoBehaviour
{
    public bool isRising;
    public float risingRate;
    public float maxHeight;
    public float pushForce;
    public float gameHeight;
    public float damageDelay;
    bool damaged;
    public float difficulty;
    public void FixedUpdate()
    {
        // The check comes before the move, so the last step can carry the acid up to one increment
        // past maxHeight.
        if (isRising && transform.localPosition.y <= maxHeight)
        {
            int diff = GameSettings.instance.GetDifficulty();
            float speedOffset = (risingRate / 100f) * difficulty;

            int diffKey;
            // Easy (0) subtracts the offset, hard (2) adds it and anything else keeps the base
            // step. With risingRate 2 and difficulty 50 the steps are 0.01, 0.03 and 0.02.
            switch (diff)
            {
                case 0:
                    diffKey = -1;
                    break;
                case 2:
                    diffKey = 1;
                    break;
                default:
                    diffKey = 0;
                    break;
            }

            float diffSpeedChange = speedOffset * diffKey;

            transform.position = new Vector2(transform.position.x, transform.position.y + (risingRate / 100f) + diffSpeedChange);
            gameHeight = transform.position.y;
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collision.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, pushForce));
            if (!damaged && isRising)
            {
                GameManager.instance.LoseLife();
                // The coroutine sets damaged before its first wait, so the very next stay callback
                // is already blocked.
                StartCoroutine("DamageDelay");
            }
        }
    }
    public IEnumerator DamageDelay()
    {
        damaged = true;
        // The realtime wait ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(damageDelay);
        damaged = false;
        yield return null;
    }
    public void StartRising()
    {
        isRising = true;
    }
}
