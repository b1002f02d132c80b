/*
 * Pushes Grabbable bodies each physics step while they stay inside the trigger, along one
 * direction with force 10. Lamp items are pushed the opposite way.
 */
using UnityEngine;

public class Flinger : MonoBehaviour
{
    public bool up;
    public bool left;
    public bool right;
    float strength = 10f;

    private void OnTriggerStay2D(Collider2D collision) {
        if (collision.gameObject.tag != "Grabbable") return;
        Vector2 velocity = collision.GetComponent<Rigidbody2D>().linearVelocity;
        
        // The flags are checked in order, so if several are set only the first one applies.
        if (up) {
            collision.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, collision.GetComponent<Item>().isLamp ? -strength : strength));
        }
        else if (left) {
            collision.GetComponent<Rigidbody2D>().AddForce(new Vector2(collision.GetComponent<Item>().isLamp ? strength : -strength, 0));
        }
        else if (right) {
            collision.GetComponent<Rigidbody2D>().AddForce(new Vector2(collision.GetComponent<Item>().isLamp ? -strength : strength, 0));
        }
    }
}
