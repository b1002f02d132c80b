/*
 * While this object is active, the chromatic post-processing effect is on. Grabbable items on
 * layer 10 that enter its trigger get a weak negative gravity, so they float up, plus a push
 * toward the beam's x position. They return to gravity 1 when they leave.
 */
using UnityEngine;

public class TractorBeam : MonoBehaviour
{
    public PostProcessingManager postProcessingManager;
    public AudioSource SFX;

    private void Start()
    {
        // Volume is 0.35 times the SFX setting; a setting of 0 mutes it.
        if (GameSettings.instance.GetVolume(GameSettings.ChannelType.SFX) != 0) SFX.volume = 0.35f * GameSettings.instance.GetVolume(GameSettings.ChannelType.SFX);
        else SFX.volume = 0;
    }

    private void OnEnable()
    {
        postProcessingManager.ChromaticOn();
    }

    private void OnDisable()
    {
        postProcessingManager.ChromaticOff();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Grabbable") && col.gameObject.layer == 10)
        {
            col.gameObject.GetComponent<Rigidbody2D>().gravityScale = -0.1f;
            // The push is -10 times the horizontal offset. An item 2 units to the right of the
            // beam gets a force of -20, toward the centre.
            col.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2((col.gameObject.transform.position.x - gameObject.transform.position.x) * -10, 0));
            return;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Grabbable") && col.gameObject.layer == 10)
        {
            // Gravity is set to 1 rather than any earlier value the item had.
            col.gameObject.GetComponent<Rigidbody2D>().gravityScale = 1f;
            return;
        }
    }
}
