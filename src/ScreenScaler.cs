/*
 * Sets the camera's orthographic size to 5.55 when the display's width-to-height ratio equals
 * exactly 1.6.
 */
using UnityEngine;

public class ScreenScaler : MonoBehaviour
{
    void Start()
    {
        if ((float)Screen.currentResolution.width / Screen.currentResolution.height == 1.6f)
        {
            this.gameObject.GetComponent<Camera>().orthographicSize = 5.55f;
        }
    }
}
