/*
 * Plays sparks on every trigger entry. For the player it also plays a sound, freezes the grab
 * component and pushes them along the tentacle's up axis, then unfreezes them 0.15 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackTentacle : MonoBehaviour
{
    public float pushBack = 10;
    /// <summary>
    /// Blocks repeat hits on the player until DamageBuffer has finished.
    /// </summary>
    bool done;

    public ParticleSystem SparkVFX;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        PlaySparkVFX();
        if (collision.CompareTag("Player") && !done)
        {
            done = true;
            AudioManager.instance.PlaySFX(AudioManager.instance.AD.sfx[7].sound[0]);
            collision.GetComponent<GrabHander>().frozen = true;
            collision.gameObject.GetComponent<Rigidbody2D>().AddForce(transform.up * pushBack);
            // Started by name, so this string must match the coroutine's method name.
            StartCoroutine("DamageBuffer", collision.gameObject);
        }
    }
    public IEnumerator DamageBuffer(GameObject player)
    {
        yield return new WaitForSeconds(0.15f);
        player.GetComponent<GrabHander>().frozen = false;
        done = false;
    }

    public void PlaySparkVFX()
    {
        SparkVFX.Play();
    }
}
