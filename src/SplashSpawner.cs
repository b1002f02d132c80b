using UnityEngine;

public class SplashSpawner : MonoBehaviour
{
    public GameObject splashToSpawn;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.TryGetComponent(out Rigidbody2D rb))
        {
            // Only falling bodies splash; anything moving up or resting passes through silently.
            if(rb.linearVelocity.y < 0)
            {
                // The splash sits at the body's x but on this surface's y, so it lands on the
                // water line.
                Vector3 spawnLoc = new Vector3(collision.transform.position.x, gameObject.transform.position.y, 0f);
                SplashAtLocation(spawnLoc);

                // The sound is held back until the fade-ins are nearly over, so objects settling
                // at scene start make no noise.
                if(GameManager.instance.transitioner.fadeInsAboutDone)
                {
                    AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[12].sound);
                }
            }
        }
    }

    private void SplashAtLocation(Vector3 location)
    {
        GameObject splash = Instantiate(splashToSpawn, location, Quaternion.identity);
        splash.transform.parent = gameObject.transform.parent;

        // Once the scene has faded in the splash is forced fully opaque; before that it keeps the
        // prefab's alpha.
        if(GameManager.instance.fadedIn)
        {
            Color color = splash.GetComponent<SpriteRenderer>().color;
            color.a = 1f;
            splash.GetComponent<SpriteRenderer>().color = color;
        }
    }
}
