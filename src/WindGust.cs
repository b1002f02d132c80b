/*
 * Pushes the Player-tagged body along this object's local down axis while it is inside the
 * trigger. Every flipTime seconds the direction reverses, and the particle emitter's y position
 * and velocity sign are mirrored to match.
 */
using UnityEngine;

public class WindGust : MonoBehaviour
{

    public float strength = 50f;
    public bool intense;
    public bool backwards;

    public float flipTime;
    private float startTime;

    public ParticleSystem windParticles;

    private Rigidbody2D player;

    private int diff;

    void Start()
    {
        startTime = Time.time;
        // Read once, so changing the difficulty later does not affect this gust.
        diff = GameSettings.instance.GetDifficulty();
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (!col.CompareTag("Player")) 
            return;

        // The first Player collider's body is cached. Later colliders tagged Player push that same
        // body.
        if (player == null)
            player = col.GetComponent<Rigidbody2D>();

        Vector2 dir = -transform.up;

        // The force is strength, doubled if intense, negated if backwards, then scaled by 0.8 for
        // difficulty 0 or 1.2 for difficulty 2. For example, 50 with intense on difficulty 2 gives
        // 120.
        player.AddForce(dir * strength * (intense ? 2 : 1) * (backwards ? -1 : 1) * (diff == 0 ? 0.8f : diff == 2 ? 1.2f : 1f));
    }

    public void FixedUpdate()
    {
        if (Time.time - startTime > flipTime)
        {
            backwards = !backwards;
            startTime = Time.time;
            var shape = windParticles.shape;
            shape.position = new Vector3(shape.position.x, -shape.position.y, 0);
            var velocity = windParticles.velocityOverLifetime;
            velocity.speedModifier = backwards ? -1 : 1;
        }
    }
}
