/*
 * Both trigger callbacks only check for a layer-10 collider and return if the game has ended.
 * Neither changes any state.
 */
using UnityEngine;

public class Unstucker : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == 10)
        {
            if (GameManager.instance.gameEnded == true) return;
        }
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.layer == 10)
        {
            if (GameManager.instance.gameEnded == true) return;
        }
    }
}
