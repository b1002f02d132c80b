using System.Collections;
using UnityEngine;

/// <summary>
/// Anything the hand can touch or grab. The flags tell the hand, the request hands and the god hand
/// how to treat it; the body is taken away while the item is held and given back on release.
/// </summary>
public class Item : MonoBehaviour
{
    public int itemIndex;

    [Space(10)]
    public bool grabbable = true;
    public bool liftable = true;
    public bool menuItem;
    public bool staticItem;
    public bool isDuck;
    public bool isLamp;
    public bool isBomb;
    public bool isOnOff;
    public bool isStuck;
    public bool forbidden;
    public bool vertOnly;
    public bool horiOnly;

    [Space(10)]
    public bool chosenByHand;
    public bool inWater;
    public float buoyancy = 1f;
    public int interactSFX = -1;
    public float blockTime = 0.5f;

    [Space(10)]
    // Remix modifiers, set by ObjectSpawner.
    public bool randomMovement;
    public bool popcornMovement;
    public float randomForce = 150f;
    public float popcornForce = 300f;

    [Space(10)]
    public Collider2D col;
    public Collider2D triggerCol;
    public GameObject fb; // "No touchy" sign, or the lock on a level select item
    [HideInInspector] public Vector3 startPos;

    private bool switchedOn;

    // Body settings kept while the Rigidbody2D is removed.
    private bool bodySaved;
    private RigidbodyType2D bodyType;
    private float gravityScale, mass, linearDamping, angularDamping;
    private RigidbodyConstraints2D constraints;

    // Awake runs even for a disabled Item, such as a locked level's, so it too keeps its place.
    void Awake()
    {
        startPos = transform.position;
    }

    void Start()
    {
        if (isStuck)
        {
            Stuck();
        }

        if (randomMovement || popcornMovement)
        {
            StartCoroutine(RandomMovement());
        }
    }

    public void CheckForbbiden()
    {
        if (forbidden && fb != null)
        {
            fb.SetActive(true);
        }
    }

    public void DestroyRB()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        if (rb == null)
        {
            return;
        }

        bodySaved = true;
        bodyType = rb.bodyType;
        gravityScale = rb.gravityScale;
        mass = rb.mass;
        linearDamping = rb.linearDamping;
        angularDamping = rb.angularDamping;
        constraints = rb.constraints;
        Destroy(rb);
    }

    public void CreateRB()
    {
        if (GetComponent<Rigidbody2D>() != null || !bodySaved)
        {
            return;
        }

        Rigidbody2D rb = gameObject.AddComponent<Rigidbody2D>();
        rb.bodyType = bodyType;
        rb.gravityScale = gravityScale;
        rb.mass = mass;
        rb.linearDamping = linearDamping;
        rb.angularDamping = angularDamping;
        rb.constraints = constraints;
    }

    public void FreezeRotation(bool freeze)
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            rb.freezeRotation = freeze;
        }
    }

    public void BlockItem()
    {
        grabbable = false;
        Invoke("UnblockItem", blockTime);
    }

    void UnblockItem()
    {
        grabbable = true;
    }

    public void ChangeState()
    {
        switchedOn = !switchedOn;

        ItemStateSwitch stateSwitch = GetComponent<ItemStateSwitch>();
        if (stateSwitch != null)
        {
            if (switchedOn)
            {
                stateSwitch.SetActiveState();
            }
            else
            {
                stateSwitch.SetDefaultState();
            }
        }
    }

    public void PlaySound()
    {
        AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[interactSFX].sound);
    }

    public void Stuck()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            rb.constraints = RigidbodyConstraints2D.FreezeAll;
        }
    }

    public void UnStuck()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            rb.constraints = RigidbodyConstraints2D.None;
        }
    }

    /// <summary>
    /// Random pushes every second or two: any direction for randomMovement, a hop upwards for
    /// popcornMovement. Nothing happens while the item is held, as it has no body then.
    /// </summary>
    IEnumerator RandomMovement()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1f, 2f));

            Rigidbody2D rb = GetComponent<Rigidbody2D>();
            if (rb == null)
            {
                continue;
            }

            if (randomMovement)
            {
                rb.AddForce(new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * randomForce);
            }
            if (popcornMovement)
            {
                rb.AddForce(new Vector2(Random.Range(-0.3f, 0.3f), 1f) * popcornForce);
            }
        }
    }
}
