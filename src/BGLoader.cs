/*
 * Singleton that shows the level's background sprite, optionally with a remix overlay, and turns
 * crash and ember effects on for one level. It can also zoom the background from startScale down
 * to 1. StartScale waits 0.1 seconds before Update begins the zoom, which lerps over speed seconds
 * and then resets its timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BGLoader : MonoBehaviour
{
    public static BGLoader instance;
    public float startScale = 1.06f;
    private float speed = 1.5f;

    public Sprite[] BGs;
    public Sprite[] remixBGs;
    public SpriteRenderer loader;
    public SpriteRenderer remixOverlay;

    bool isScaling;

    float currentTime;


    [Space(20)]
    public GameObject CrashingFX;
    public GameObject Embers;

    private void Awake()
    {
        // A second copy destroys its own GameObject, so the first one stays as instance.
        if (instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }
    }

    void Start()
    {
        currentTime = 0;
        gameObject.transform.localScale = new Vector3(startScale, startScale, 1);
    }
    void Update()
    {
        if(isScaling)
        {
            if(currentTime <= speed)
            {
                currentTime += Time.deltaTime;
                // With startScale 1.06 and speed 1.5, the scale at 0.75 seconds is 1.03. Lerp
                // clamps its fraction, so the final frame lands exactly on 1.
                float x = Mathf.Lerp(startScale, 1, currentTime / speed);
                gameObject.transform.localScale = new Vector3(x, x, 1);
            }
            else
            {
                currentTime = 0;
                isScaling = false;
                Debug.Log("[BGLoader] Background scaled.");
            }
        }
    }

    public void StartScale()
    {
        StartCoroutine("DelayedScale");
    }

    public void LoadSelectedBG(int level)
    {
        loader.sprite = BGs[level];
        // With RemixActive at 0 the overlay is hidden. Otherwise it takes the remix sprite at the
        // same index, so level must index both arrays.
        if (PlayerPrefs.GetInt("RemixActive", 0) == 0) remixOverlay.enabled = false;
        else remixOverlay.sprite = remixBGs[level];

        if(level == 6)
        {
            CrashingFX.SetActive(true);
            Embers.SetActive(true);
        }
        else
        {
            CrashingFX.SetActive(false);
            Embers.SetActive(false);
        }

        Debug.Log("[BGLoader] Background loaded.");
    }

    public void Scaler(float scale)
    {
        gameObject.transform.localScale = new Vector3(scale, scale, 1);
    }

    public IEnumerator DelayedScale()
    {
        yield return new WaitForSeconds(0.1f);
        Debug.Log("[BGLoader] Background scaling...");
        isScaling = true;
    }
}
