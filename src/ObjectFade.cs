/*
 * Fades every SpriteRenderer under this object between transparent and opaque by stepping a shared
 * alpha, trans, once per frame. If startFadedOut is set, Start saves the SortingGroup order and
 * sets it to -11, then blanks the sprites after 0.1 seconds of realtime. FadeIn puts the saved
 * order back and removes the group before ramping up. StartFadeIn and StartFadeOut set trans and
 * launch the coroutine by name, and each coroutine sets isFadedOut when it finishes. With rate
 * 0.001 a full fade takes 1000 frames.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

public class ObjectFade : MonoBehaviour
{
    public SortingGroup sort;
    private int originalSorting;
    public float rate = 0.001f;
    public bool startFadedOut = true;
    private float trans;
    [HideInInspector] public bool isFadedOut;
    [HideInInspector] public float waitSecondsToFade = 0.5f;
    public bool skipWait;

    #region General

    void Start()
    {
        if (startFadedOut)
        {
            if (sort != null)
            {
                originalSorting = sort.sortingOrder;
                sort.sortingOrder = -11;
            }
            StartCoroutine("StartAsFadedOut");
        }
    }

    public IEnumerator StartAsFadedOut()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        isFadedOut = true;
        trans = 0;
        SetAlpha(trans);
    }

    #endregion

    #region Fade in and out methods

    public void StartFadeIn()
    {
        trans = 0;
        isFadedOut = true;
        StartCoroutine("FadeIn");
    }

    public void StartFadeOut()
    {
        trans = 1f;
        isFadedOut = false;
        StartCoroutine("FadeOut");
    }

    public void SetAlpha(float alpha)
    {
        // Children are fetched on every call, so renderers added later are included. RGB values
        // are kept and only alpha changes.
        SpriteRenderer[] childrenSRs = GetComponentsInChildren<SpriteRenderer>();
        Color tempC;
        foreach (SpriteRenderer child in childrenSRs)
        {
             tempC = child.color;
             tempC.a = alpha;
             child.color = tempC;
        }
    }


    #endregion

    #region Coroutines

    public IEnumerator FadeIn()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        SetAlpha(trans);
        // The wait uses realtime, so it still runs when the time scale is zero.
        if (!skipWait) yield return new WaitForSecondsRealtime(waitSecondsToFade);

        if(sort != null)
        {
            sort.sortingOrder = originalSorting;
            Destroy(sort);
        }

        // trans can pass 1: a rate of 0.3 gives 0.3, 0.6, 0.9, then 1.2 before the loop stops.
        // FadeOut likewise can end below 0.
        while(trans < 1f)
        {
            trans += rate;
            SetAlpha(trans);
            yield return null;
        }

        // Reports completion to GameManager before the flag flips.
        GameManager.instance.fadedIn = true;

        isFadedOut = false;
    }

    public IEnumerator FadeOut()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        SetAlpha(trans);
        if(!skipWait) yield return new WaitForSecondsRealtime(waitSecondsToFade);

        while (trans > 0f)
        {
            trans -= rate;
            SetAlpha(trans);
            yield return null;
        }

        isFadedOut = true;
    }

    #endregion
}
