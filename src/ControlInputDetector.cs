/*
 * Tracks whether the player last used mouse and keyboard or a gamepad, saves that choice in the
 * "Input" player preference, and swaps the text of registered labels to match. Start restores the
 * saved device and rewrites the labels. On any new key or button press, Update classifies it with
 * DetectInputDevice. Only when the class changes does it save the new class and call AdaptText
 * again. Other code reads the current class through GetInputDevice.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable so entries can be filled in from the Unity inspector.
/// </summary>
[System.Serializable]
public class TextToAdapt
{
    /// <summary>
    /// The label to rewrite, with one text for each input class.
    /// </summary>
    public TextMeshProUGUI tmp;
    public string textMouseKeyboard;
    public string textGamepad;
}

public class ControlInputDetector : MonoBehaviour
{
    public static ControlInputDetector instance;

    /// <summary>
    /// Starts empty, so with no entries AdaptText changes nothing.
    /// </summary>
    public TextToAdapt[] textToAdapt = new TextToAdapt[0];

    /// <summary>
    /// Declaration order gives MouseKeyboard the value 0 and Gamepad the value 1, the same numbers
    /// written to the preference.
    /// </summary>
    public enum InputDevice
    {
        MouseKeyboard,
        Gamepad
    }

    /// <summary>
    /// Until Start runs this holds the default, MouseKeyboard; after that only Update changes it.
    /// </summary>
    private InputDevice _inputDevice;


    void Start()
    {
        // A missing key reads as 0, so a first run starts as mouse and keyboard; any nonzero value
        // means gamepad.
        if (PlayerPrefs.GetInt("Input", 0) == 0)
        {
            _inputDevice = InputDevice.MouseKeyboard;
        }
        else
        {
            _inputDevice = InputDevice.Gamepad;
        }

        AdaptText();
    }

    void Update()
    {
        // anyKeyDown is also true for mouse button presses, which is what lets CheckMouse see
        // clicks.
        if (Input.anyKeyDown)
        {
            InputDevice newDevice = DetectInputDevice();

            // The preference is written and labels rewritten only on a change, not on every press.
            if (newDevice != _inputDevice)
            {
                // The new class is stored before AdaptText runs so the labels follow it.
                _inputDevice = newDevice;

                if (_inputDevice == InputDevice.MouseKeyboard)
                {
                    PlayerPrefs.SetInt("Input", 0);
                }
                else
                {
                    PlayerPrefs.SetInt("Input", 1);
                }

                AdaptText();
            }
        }
    }

    /// <summary>
    /// Sources are checked in a fixed order: mouse, then gamepad, then keyboard. If a click and a
    /// pad button land in the same frame, the mouse wins.
    /// </summary>
    private InputDevice DetectInputDevice()
    {
        if (CheckMouse())
            return InputDevice.MouseKeyboard;

        if (CheckGamepad())
            return InputDevice.Gamepad;

        if (CheckKeyboard())
            return InputDevice.MouseKeyboard;

        // A press of a key not listed in either check leaves the device unchanged instead of
        // switching to keyboard.
        return _inputDevice;
    }

    private bool CheckMouse()
    {
        if (Input.GetMouseButtonDown(0)) //left
            return true;
        if (Input.GetMouseButtonDown(1)) //right
            return true;
        if (Input.GetMouseButtonDown(2)) //middle
            return true;

        return false;
    }

    /// <summary>
    /// Only buttons 0 to 19 of the first joystick are tested; stick and axis input is not checked.
    /// </summary>
    private bool CheckGamepad()
    {
        if (Input.GetKeyDown(KeyCode.Joystick1Button0)) // A or X
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button1)) // B or circle
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button2)) // X or square
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button3)) // Y or triangle
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button4))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button5))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button6))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button7))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button8))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button9))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button10))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button11))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button12))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button13))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button14))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button15))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button16))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button17))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button18))
            return true;
        if (Input.GetKeyDown(KeyCode.Joystick1Button19))
            return true;

        return false;
    }

    /// <summary>
    /// Only the keys listed here count as keyboard use; repeated entries such as F and the Command
    /// keys just test the same key again.
    /// </summary>
    private bool CheckKeyboard()
    {
        if (Input.GetKeyDown(KeyCode.Return)) //instead of e
            return true;
        if (Input.GetKeyDown(KeyCode.Space))
            return true;
        if (Input.GetKeyDown(KeyCode.Escape))
            return true;
        if (Input.GetKeyDown(KeyCode.Backspace)) //instead of x on main menu
            return true;
        if (Input.GetKeyDown(KeyCode.Tab))
            return true;
        if (Input.GetKeyDown(KeyCode.Delete)) //instead of r on main menu
            return true;
        if (Input.GetKeyDown(KeyCode.LeftShift)) 
            return true;
        if (Input.GetKeyDown(KeyCode.RightShift))
            return true;
        if (Input.GetKeyDown(KeyCode.LeftAlt))
            return true;
        if (Input.GetKeyDown(KeyCode.RightAlt))
            return true;
        if (Input.GetKeyDown(KeyCode.LeftControl))
            return true;
        if (Input.GetKeyDown(KeyCode.RightControl))
            return true;
        if (Input.GetKeyDown(KeyCode.LeftCommand))
            return true;
        if (Input.GetKeyDown(KeyCode.RightCommand))
            return true;
        if (Input.GetKeyDown(KeyCode.UpArrow))
            return true;
        if (Input.GetKeyDown(KeyCode.RightArrow))
            return true;
        if (Input.GetKeyDown(KeyCode.DownArrow))
            return true;
        if (Input.GetKeyDown(KeyCode.LeftArrow))
            return true;
        if (Input.GetKeyDown(KeyCode.W))
            return true;
        if (Input.GetKeyDown(KeyCode.A))
            return true;
        if (Input.GetKeyDown(KeyCode.S))
            return true;
        if (Input.GetKeyDown(KeyCode.D))
            return true;
        if (Input.GetKeyDown(KeyCode.F))
            return true;
        if (Input.GetKeyDown(KeyCode.Z))
            return true;
        if (Input.GetKeyDown(KeyCode.Q))
            return true;
        if (Input.GetKeyDown(KeyCode.Alpha1))
            return true;
        if (Input.GetKeyDown(KeyCode.Alpha2))
            return true;
        if (Input.GetKeyDown(KeyCode.Alpha3))
            return true;
        if (Input.GetKeyDown(KeyCode.Alpha4))
            return true;
        if (Input.GetKeyDown(KeyCode.Alpha5))
            return true;
        if (Input.GetKeyDown(KeyCode.Alpha6))
            return true;
        if (Input.GetKeyDown(KeyCode.Alpha7))
            return true;
        if (Input.GetKeyDown(KeyCode.Alpha8))
            return true;
        if (Input.GetKeyDown(KeyCode.Alpha9))
            return true;
        if (Input.GetKeyDown(KeyCode.Alpha0))
            return true;
        if (Input.GetKeyDown(KeyCode.J))
            return true;
        if (Input.GetKeyDown(KeyCode.K))
            return true;
        if (Input.GetKeyDown(KeyCode.L))
            return true;
        if (Input.GetKeyDown(KeyCode.F))
            return true;
        if (Input.GetKeyDown(KeyCode.E))
            return true;
        if (Input.GetKeyDown(KeyCode.R))
            return true;
        if (Input.GetKeyDown(KeyCode.T))
            return true;
        if (Input.GetKeyDown(KeyCode.Y))
            return true;
        if (Input.GetKeyDown(KeyCode.Slash))
            return true;
        if (Input.GetKeyDown(KeyCode.Backslash))
            return true;
        if (Input.GetKeyDown(KeyCode.Period))
            return true;
        if (Input.GetKeyDown(KeyCode.Comma))
            return true;
        if (Input.GetKeyDown(KeyCode.Semicolon))
            return true;
        if (Input.GetKeyDown(KeyCode.BackQuote))
            return true;
        if (Input.GetKeyDown(KeyCode.CapsLock))
            return true;
        if (Input.GetKeyDown(KeyCode.LeftWindows))
            return true;
        if (Input.GetKeyDown(KeyCode.RightWindows))
            return true;
        if (Input.GetKeyDown(KeyCode.LeftCommand))
            return true;
        if (Input.GetKeyDown(KeyCode.RightCommand))
            return true;

        return false;
    }

    /// <summary>
    /// Each entry's tmp must be assigned, since its text is set directly; the Length checks only
    /// skip an empty loop.
    /// </summary>
    private void AdaptText()
    {
        if (_inputDevice == InputDevice.MouseKeyboard)
        {
            if (textToAdapt.Length > 0)
            {
                foreach (TextToAdapt t in textToAdapt)
                {
                    t.tmp.text = t.textMouseKeyboard;
                }
            }
        }
        else
        {
            if (textToAdapt.Length > 0)
            {
                foreach (TextToAdapt t in textToAdapt)
                {
                    t.tmp.text = t.textGamepad;
                }
            }
        }
    }

    /// <summary>
    /// Returns the cached value without polling input.
    /// </summary>
    public InputDevice GetInputDevice()
    {
        return _inputDevice;
    }
}
