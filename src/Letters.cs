/*
 * On the first trigger contact only, plays the first sound-effect entry and calls OnTitleBrake;
 * later contacts do nothing.
 */
using UnityEngine;

public class Letters : MonoBehaviour
{

    private bool initialised = false;

    private void OnTriggerEnter2D(Collider2D collision)
    {


        if (!initialised)
        {
            initialised = true;
            AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[0].sound);

            MenuManager.instance.OnTitleBrake();
        }

    }
}
