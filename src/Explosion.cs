/*
 * A trigger that costs the player one life on first contact. On first touching acid, it sets the
 * boss stage to 3, fires the boss trigger and turns off its circle collider.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public float totalTime;
    public float elapsedTime;
    public float startTime;
    public float currentTime;

    bool done = false;
    public bool canHurtPlayer = true;
    bool triggered = false;

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Player") && !done && canHurtPlayer) {
            GameManager.instance.LoseLife();
            // This stops any further life loss from this explosion.
            done = true;
        }

        if (collision.CompareTag("Acid") && !triggered) {
            triggered = true;
            GameManager.instance.bossStage = 3;
            GameManager.instance.BossTrigger();
            gameObject.GetComponent<CircleCollider2D>().enabled = false;
        }
    }
}
