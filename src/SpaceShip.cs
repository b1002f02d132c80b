/*
 * Flies a ship along y = 4.33 in a loop. After startDelay it heads for laserPos, then turns on TB
 * and the second sprite for tractorTime. It then flies toward -startPos, jumps back to startPos
 * and waits startDelay again. The flags moveEnabled, laserActive and laserDone select the phase in
 * FixedUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpaceShip : MonoBehaviour
{
    public float minSpeed;
    public float startDelay;
    public float tractorTime;
    public float startPos;
    public float laserPos;

    public GameObject TB;

    public bool laserActive;
    public bool laserDone;
    public bool moveEnabled;

    public Sprite[] spaceShips;
    public SpriteRenderer ship;

    /// <summary>
    /// Starts the first approach after startDelay of realtime.
    /// </summary>
    private void Awake()
    {
        StartCoroutine("Activate");
    }

    public void FixedUpdate()
    {
        if(laserActive == false && moveEnabled == true && laserDone == false)
        {
            // Speed is distance plus minSpeed per second. For example, 3 units away with minSpeed
            // 1 moves 4 units per second, easing toward minSpeed near the target.
            float distanceToLaser = Vector2.Distance(new Vector2(gameObject.transform.position.x, gameObject.transform.position.y), new Vector2(laserPos, 4.33f));
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, new Vector3(laserPos, 4.33f, 0), (distanceToLaser + minSpeed) * Time.deltaTime);
        }
        else if(laserActive == false && moveEnabled == true && laserDone == true)
        {
            // On the way out, speed still uses the distance to laserPos, so the ship speeds up as
            // it leaves.
            float distanceToLaser = Vector2.Distance(new Vector2(gameObject.transform.position.x, gameObject.transform.position.y), new Vector2(laserPos, 4.33f));
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, new Vector3(-startPos, 4.33f, 0), (distanceToLaser + minSpeed) * Time.deltaTime);
        }

        // Tractor sets laserDone before its first yield, so this starts it only once per pass.
        if(gameObject.transform.position.x >= laserPos && laserDone == false)
        {
            StartCoroutine("Tractor");
        }

        // The ship is heading toward -startPos, so it is reset once it reaches there. After the
        // game ends the ship stays at that point.
        if (gameObject.transform.position.x >= -startPos && laserDone == true && !GameManager.instance.gameEnded)
        {
            Debug.Log("Ship triggered");
            gameObject.transform.position = new Vector3(startPos, gameObject.transform.position.y, gameObject.transform.position.z);
            laserDone = false;
            moveEnabled = false;
            StartCoroutine("Activate");
        }
    }

    IEnumerator Activate()
    {
        yield return new WaitForSecondsRealtime(startDelay);
        moveEnabled = true;
        yield return null;
    }

    IEnumerator Tractor()
    {
        moveEnabled = false;
        TB.SetActive(true);
        laserDone = true;
        laserActive = true;
        ship.sprite = spaceShips[1];
        // Scaled time, unlike the realtime start delay, so the beam's duration stretches or pauses
        // with the time scale.
        yield return new WaitForSeconds(tractorTime);
        TB.SetActive(false);
        laserActive = false;
        moveEnabled = true;
        ship.sprite = spaceShips[0];
    }

}
