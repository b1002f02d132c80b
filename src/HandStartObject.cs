/*
 * Sets the cursor at start: it is unlocked by default, confined to the window when
 * lockMouseToScreen is on, and hidden when HideMouse is on.
 */
using UnityEngine;

public class HandStartObject : MonoBehaviour
{
    public bool HideMouse;
    public bool lockMouseToScreen;

    public GameObject pHand;

    private void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;

        Cursor.lockState = CursorLockMode.None;



        if (lockMouseToScreen == true)
        {
            Cursor.lockState = CursorLockMode.Confined;
        }

        if (HideMouse == true)
        {
            Cursor.visible = false;
        }

    }
}
