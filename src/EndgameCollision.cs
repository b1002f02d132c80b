using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndgameCollision : MonoBehaviour
{
    void Awake()
    {
        // Layers 9 and 14 do not collide for the first 1.5 seconds after this object wakes.
        Physics2D.IgnoreLayerCollision(9, 14);
        StartCoroutine("ChangeLayer");
    }

    IEnumerator ChangeLayer() {
        yield return new WaitForSeconds(1.5f);
        Physics2D.IgnoreLayerCollision(9, 14, false);
        StopCoroutine("ChangeLayer");
    }

    // Disabling or destroying the object stops the wait, so the layers collide again here.
    void OnDisable()
    {
        Physics2D.IgnoreLayerCollision(9, 14, false);
    }
}
