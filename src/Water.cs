/*
 * Trigger volume that acts on objects by layer. Layer-10 items get a splash sound on entry. While
 * inside, they get an upward force that grows with depth below splashZone, heavy damping and the
 * inWater flag. Layer-9 bodies only get linear damping of 30 while inside. Leaving resets the
 * damping values.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
    public float waterForce;
    public Transform splashZone;
    public AudioClip splashSound;
    public AudioSource waterAudio;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == 10)
        {
            waterAudio.clip = splashSound;
            waterAudio.Play();
        }
        if (col.gameObject.layer == 9)
        {
            col.gameObject.GetComponent<Rigidbody2D>().linearDamping = 30;
            return;
        }
        
    }
    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.layer == 10)
        {
            float surfaceOffset = 0;
            // Depth below the surface, as a negative number. Above the surface it stays 0, so
            // there is no lift. With splashZone at y 0 and the item at y -2, the offset is -2 and
            // the force is waterForce × buoyancy × 2 upward.
            if (splashZone.position.y > col.gameObject.transform.position.y) surfaceOffset = -splashZone.position.y + col.gameObject.transform.position.y;
            col.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, waterForce * (col.gameObject.GetComponent<Item>().buoyancy) * -surfaceOffset));
            // An item with zero buoyancy gets no lift and is never flagged as in the water.
            if (col.gameObject.GetComponent<Item>().buoyancy > 0.0f) col.gameObject.GetComponent<Item>().inWater = true;
            col.gameObject.GetComponent<Rigidbody2D>().angularDamping = 100;
            col.gameObject.GetComponent<Rigidbody2D>().linearDamping = 10;

        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.layer == 10)
        {
            col.gameObject.GetComponent<Rigidbody2D>().angularDamping = 0.05f;
            // On exit, layer-10 items get angular damping of 0.05 and linear damping of 0, and
            // inWater is cleared.
            col.gameObject.GetComponent<Rigidbody2D>().linearDamping = 0;
            col.gameObject.GetComponent<Item>().inWater = false;

        }
        if (col.gameObject.layer == 9)
        {
            col.gameObject.GetComponent<Rigidbody2D>().linearDamping = 0;
            return;
        }
    }
}
