/*
 * Shakes the camera for a set time by jittering its position each frame around a rest point, then
 * settles it. Awake keeps the first instance in the static field and destroys later copies.
 * ShakeCamera runs the shake coroutine only when VFX are enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CameraShaker : MonoBehaviour
{
    public static CameraShaker instance;

    Vector3 startPos;

    public BossCameraController bcc;

    void Awake()
    {
        if (CameraShaker.instance == null) {
            CameraShaker.instance = this;
        }
        else {
            Destroy(gameObject);
        }
        // The rest point is read once here, so every shake centres on where the camera sat at
        // load.
        startPos = transform.position;
    }

    IEnumerator CameraShake(float duration, float strength) {
        float elapsed = 0.0f;

        while (elapsed < duration) {
            float x = startPos.x + (Random.value - 0.5f) * strength;
            // With strength 2 the offset spans -1 to 1 around the rest position; y also follows
            // the boss camera step of 10.5 units per currentCam.
            float y = startPos.y + bcc.currentCam * 10.5f + (Random.value - 0.5f) * strength;
            transform.localPosition = new Vector3(x, y, -10.0f);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Once time runs out, the camera lands on the rest point for the current boss camera, with
        // no jitter.
        transform.position = new Vector3(startPos.x, startPos.y + bcc.currentCam * 10.5f, -10);
    }

    public void ShakeCamera(float duration, float strength) {
        if (!GameSettings.instance.GetEnableVFX()) {
            Debug.Log("VFX is disabled. Can't camera shake.");
            return;
        }
        StartCoroutine(CameraShake(duration, strength));
    }
}
