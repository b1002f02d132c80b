/*
 * Timed bomb held in a hand object. After BombStart it counts toward a level time limit scaled by
 * difficulty, and it explodes when time runs out or when it touches acid. Exploding forces the
 * player to drop and spawns an explosion that can hurt the player only on a timeout. It then
 * returns the bomb, stopped and kinematic, to its start spot in the hand.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public GameObject bombHand;
    Vector2 startPos;
    public float totalTime;
    public float elapsedTime;
    public int handRef;

    public float startTime;
    public float currentTime;
    public bool ticking = false;
    public SpriteRenderer bomb;
    public List<Sprite> bombSprites;
    public int phase;
    public GameObject explosion;
    void Start()
    {
        startPos = new Vector2(transform.position.x, transform.position.y);
        totalTime = GameManager.instance.levelTimes[LevelManager.instance.GetCurrentLevel()];
        // Easy (0) gives 25% more time and hard (2) gives 25% less, so a 40 second level becomes
        // 50 or 30.
        if(PlayerPrefs.GetInt("Difficulty", 1) == 0)
        {
            totalTime *= 1.25f;
        }
        else if(PlayerPrefs.GetInt("Difficulty", 1) == 2)
        {
            totalTime *= 0.75f;
        }
    }

    private void FixedUpdate()
    {
        currentTime = Time.time;
        if (ticking)
        {
            // elapsedTime is only updated inside this branch, so the explosion fires on the first
            // physics step after it reaches totalTime.
            if (elapsedTime < totalTime)
            {
                elapsedTime = Time.time - startTime;
            }
            else
            {
                
                Explode(false);
            }
            
        }
    }
    public void BombStart()
    {
        if(!ticking)
        {
            // The guard keeps repeated calls from restarting the count.
            startTime = Time.time;
            ticking = true;
        }
    }
    public void ResetBomb()
    {
        ticking = false;
        elapsedTime = 0;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Acid")
        {
            Explode(true);
        }
    }

    public void Explode(bool targetHit)
    {
        GrabHander.instance.ForcedDrop(0);
        // canHurtPlayer is false for an acid hit and true for a timeout.
        Instantiate(explosion, transform.position, Quaternion.identity).GetComponent<Explosion>().canHurtPlayer = !targetHit;

        GameManager.instance.Explosion();


        ResetBomb();
        gameObject.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(0,0);
        gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        gameObject.transform.SetParent(bombHand.transform);
        gameObject.transform.position = startPos;
        gameObject.transform.rotation = bombHand.transform.rotation;
        AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[14].sound);
    }
}
