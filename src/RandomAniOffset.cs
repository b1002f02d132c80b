using System;
using UnityEngine;

public class RandomAniOffset : MonoBehaviour
{
    public Animator animator;
    public string animationName = "tentacle-reworked";

    // Start is called before the first frame update
    void Start()
    {
        // Picking a random normalized start time keeps several copies of the same animation from
        // playing in sync.
        float pos = UnityEngine.Random.Range(0f, 1f);
        animator.Play(animationName, 0, pos);
    }
}
