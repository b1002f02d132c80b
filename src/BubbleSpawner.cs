/*
 * Spawns bubble prefabs at random points while the boss camera shows any view other than 0, and
 * parents each one to this object's parent so it moves with that rig. Start caches the spawn
 * area's world bounds once and starts the Spawner coroutine. Spawner picks a location, waits a
 * random interval, then calls BubbleAtLocation. That method also schedules a delayed sound and
 * sets full opacity if the game has already faded in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleSpawner : MonoBehaviour
{
    // Bubble spawner that attaches to the boss camera stuff
    // Objects it spawns are parented to boss okay

    public GameObject bubbleToSpawn;

    [Space(20)]
    public float minTimeBetweenSpawns = 0.5f;
    public float maxTimeBetweenSpawns = 2f;

    public BoxCollider2D spawnAreaCollider;
    public BossCameraController bossCameraController;

    public bool randomOnX = true;
    public bool randomOnY = false;

    /// <summary>
    /// Guards Start against launching a second Spawner loop.
    /// </summary>
    private bool spawning = false;

    private Vector2 maxBounds = new Vector2();
    private Vector2 minBounds = new Vector2();


    // Start is called before the first frame update
    void Start()
    {
        // World bounds are read once, so later movement of the collider does not change the spawn
        // area.
        maxBounds = spawnAreaCollider.bounds.max;
        minBounds = spawnAreaCollider.bounds.min;

        if (!spawning)
        {
            spawning = true;
            StartCoroutine(Spawner());
        }
    }

    IEnumerator Spawner()
    {
        while (spawning)
        {
            // Yielding one frame per check keeps polling until the camera leaves view 0.
            if(bossCameraController.currentCam == 0)
            {
                yield return null;
            }
            else
            {
                Vector3 loc = Vector3.zero;

                // Float Range includes both limits; for example 0.5 and 2 give a wait anywhere
                // from half a second to two seconds.
                float time = Random.Range(minTimeBetweenSpawns, maxTimeBetweenSpawns);

                float xOffset;
                float yOffset;

                if (randomOnX)
                {
                    xOffset = Random.Range(maxBounds.x, minBounds.x);
                }
                else
                {
                    // A fixed axis takes this object's position at the moment the location is
                    // picked.
                    xOffset = this.gameObject.transform.position.x;
                }
                
                if (randomOnY)
                {
                    yOffset = Random.Range(maxBounds.y, minBounds.y);
                }
                else
                {
                    yOffset = this.gameObject.transform.position.y;
                }

                loc = new Vector3(xOffset, yOffset, 0);

                // The camera check and the location come before this wait, so a bubble can still
                // appear after the camera has returned to view 0.
                yield return new WaitForSeconds(time);

                BubbleAtLocation(loc);
            }
        }
    }

    void BubbleAtLocation(Vector3 location)
    {
        GameObject newBubble = Instantiate(bubbleToSpawn, location, Quaternion.identity);
        newBubble.transform.parent = this.gameObject.transform.parent; //set parent so it does what the boss camera does

        StartCoroutine(DelayedSound(0.3f));

        if (GameManager.instance.fadedIn)
        {
            // Only alpha is forced to 1; otherwise the prefab's own color is kept.
            Color tempCol = newBubble.GetComponent<SpriteRenderer>().color;
            tempCol.a = 1f;
            newBubble.GetComponent<SpriteRenderer>().color = tempCol;
        }
    }

    IEnumerator DelayedSound(float timeToWait){
        yield return new WaitForSeconds(timeToWait);

        AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[12].sound);
    }
}
