/*
 * Resizes an orthographic camera once at start so the base aspect's width stays visible;
 * perspective cameras are left unchanged.
 */
using UnityEngine;

public class CameraAspectAdjuster : MonoBehaviour
{
    public float baseSize = 5f;  // Default orthographic size
    public float baseAspectRatioWidth = 16f; //default aspect ratio width 16/9
    public float baseAspectRatioHeight = 9f; // default aspect ratio height 16/9

    private Camera targetCamera;

    void Start()
    {
        targetCamera = GetComponent<Camera>();
        AdjustCameraSize();
    }

    void AdjustCameraSize()
    {
        if (targetCamera.orthographic)
        {
            float currentAspect = (float)Screen.width / Screen.height;
            float baseAspect = baseAspectRatioWidth / baseAspectRatioHeight;

            // Example: with a 16:9 base (1.78) on a 4:3 screen (1.33), size becomes 5 × 1.78 /
            // 1.33 ≈ 6.67, showing more height but the same width.
            targetCamera.orthographicSize = baseSize * (baseAspect / currentAspect);
        }
    }
}
