/*
 * Lets a gamepad move a highlight over a set of menu buttons and trigger the highlighted button's
 * action. Each button's first child is its highlight. OnEnable lights the first highlight when
 * GrabHander reports controller mode, and it swaps the exit button for the close prompt. OnDisable
 * clears the highlights and restores both objects. Update reads the "Move" action every frame.
 * Vertical input steps the index by one; horizontal input, with four or more buttons, jumps half
 * the array as two columns. When "Interact" is released, the first true screen flag picks the
 * dispatch method that maps the index to a manager call.
 */
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.InputSystem;

public class MenuNavigator : MonoBehaviour
{
    /// <summary>
    /// Hidden while the menu is open in controller mode, and shown again by OnDisable.
    /// </summary>
    public GameObject exitButton;
    /// <summary>
    /// Shown while the menu is open in controller mode, and hidden again by OnDisable.
    /// </summary>
    public GameObject closePrompt;
    
    /// <summary>
    /// Ordered top to bottom, and each entry needs a child at index 0 to act as its highlight. With
    /// four or more entries, the first half is the left column and the second half the right.
    /// </summary>
    public GameObject[] buttons;
    /// <summary>
    /// Latch so that one stick push moves the highlight by one step. Update sets it on any push and
    /// clears it only when the stick is centred.
    /// </summary>
    private bool pressed = false;

    /// <summary>
    /// Index into buttons. It is also the value passed to the dispatch method, so button order must
    /// match the switch cases.
    /// </summary>
    public int selectedButton;
    /// <summary>
    /// Screen flags checked in this order on Interact. Only the first true one is dispatched.
    /// </summary>
    public bool gamePauseMenu;
    public bool resetScreen;
    public bool menuPauseScreen;
    public bool languageScreen;

    private void OnEnable()
    {
        if (GrabHander.instance != null && GrabHander.instance.controllerMode)
        {
            if (buttons.Length > 0 && buttons[0] != null)
            {
                buttons[0].transform.GetChild(0).gameObject.SetActive(true);
            }
            if (exitButton != null)
            {
                exitButton.SetActive(false);
            }
            if (closePrompt != null)
            {
                closePrompt.SetActive(true);
            }
        }
    }

    private void OnDisable()
    {
        // Index resets in either mode so the next opening starts on the first button, matching
        // what OnEnable lights up.
        if (GrabHander.instance != null)
        {
            selectedButton = 0;
            if (buttons.Length > 0 && buttons[0] != null)
            {
                // Clears every highlight, not just the selected one, so the next opening shows
                // only the one OnEnable lights.
                foreach (GameObject button in buttons)
                {
                    button.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }

        // These two are restored even when GrabHander.instance is null.
        if (exitButton != null)
        {
            exitButton.SetActive(true);
        }
        if (closePrompt != null)
        {
            closePrompt.SetActive(false);
        }
    }

    public void Update()
    {
        // The action is looked up by name every frame. A negative y means the stick is pushed
        // down.
        Vector2 inputControl = InputSystem.actions.FindAction("Move").ReadValue<Vector2>();

        // Navigation needs a non-empty array with its first entry set. Interact still dispatches
        // without it.
        if (buttons.Length > 0 && buttons[0] != null)
        {
            if (inputControl.y < -0.1f && !pressed)
            {
                // The latch is set even when the index is already at an end. A push held against
                // the last button therefore does nothing more and does not wrap.
                pressed = true;
                if (selectedButton < buttons.Length - 1)
                {
                    buttons[selectedButton].transform.GetChild(0).gameObject.SetActive(false);
                    selectedButton++;
                    buttons[selectedButton].transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            else if (inputControl.y > 0.1f && !pressed)
            {
                pressed = true;
                // Up moves to a lower index and stops at 0.
                if (selectedButton > 0)
                {
                    buttons[selectedButton].transform.GetChild(0).gameObject.SetActive(false);
                    selectedButton--;
                    buttons[selectedButton].transform.GetChild(0).gameObject.SetActive(true);
                }
            }

            // Horizontal moves jump by half the count. With 6 buttons, right takes index 1 to 4
            // and left takes 4 back to 1. With 5, half is 2, so right takes 2 to 4. If the
            // vertical branch has already set the latch this frame, these are skipped, so a
            // diagonal push moves vertically.
            if (buttons.Length >= 4)
            {
                if (inputControl.x < -0.1f && !pressed)
                {
                    pressed = true;
                    if (selectedButton > buttons.Length / 2 - 1)
                    {
                        buttons[selectedButton].transform.GetChild(0).gameObject.SetActive(false);
                        selectedButton -= buttons.Length / 2;
                        buttons[selectedButton].transform.GetChild(0).gameObject.SetActive(true);
                    }
                }
                else if (inputControl.x > 0.1f && !pressed)
                {
                    pressed = true;
                    if (selectedButton < buttons.Length / 2)
                    {
                        buttons[selectedButton].transform.GetChild(0).gameObject.SetActive(false);
                        selectedButton += buttons.Length / 2;
                        buttons[selectedButton].transform.GetChild(0).gameObject.SetActive(true);
                    }
                }
            }
        }

        // The latch clears only when both axes read exactly 0, so a held push steps once.
        if (inputControl.y == 0 && inputControl.x == 0 && pressed) pressed = false;

        // Acts on release, not press. The dispatch methods return early outside controller mode.
        if (InputSystem.actions.FindAction("Interact").WasReleasedThisFrame())
        {
            if (gamePauseMenu)
            {
                GamePauseMenu(selectedButton);
            }
            else if (menuPauseScreen)
            {
                MenuPauseMenu(selectedButton);
            }
            else if (resetScreen)
            {
                ResetScreen(selectedButton);
            }
            else if (languageScreen)
            {
                LanguageScreen(selectedButton);
            }
        }
    }

    /// <summary>
    /// Index 0 resumes, 1 retries the level and 2 returns to the main menu. Any other index does
    /// nothing.
    /// </summary>
    public void GamePauseMenu(int buttonNum)
    {
        if (!GrabHander.instance.controllerMode) return;
        switch (buttonNum)
        {
            case 0:
                GameManager.instance.ResumeButton();
                break;
            case 1:
                GameManager.instance.RetryLevelButton();
                break;
            case 2:
                GameManager.instance.MainMenuButton();
                break;
        }
    }

    /// <summary>
    /// Four entries in fixed order: close, reset, bug report and quit. Other indexes do nothing.
    /// </summary>
    public void MenuPauseMenu(int buttonNum)
    {
        if (!GrabHander.instance.controllerMode) return;
        switch (buttonNum)
        {
            case 0:
                MenuManager.instance.OnCloseMenuPause();
                break;
            case 1:
                MenuManager.instance.OnResetMainMenu();
                break;
            case 2:
                MenuManager.instance.OnReportBug();
                break;
            case 3:
                MenuManager.instance.OnGameQuit();
                break;
        }
    }

    /// <summary>
    /// Index 0 declines the reset and 1 confirms it.
    /// </summary>
    public void ResetScreen(int buttonNum)
    {
        if (!GrabHander.instance.controllerMode) return;
        switch (buttonNum)
        {
            case 0:
                MenuManager.instance.OnResetDeny();
                break;
            case 1:
                MenuManager.instance.OnResetConfirm();
                break;
        }
    }

    /// <summary>
    /// Ten languages, in the order the buttons array must follow. Indexes beyond 9 do nothing.
    /// </summary>
    public void LanguageScreen(int buttonNum)
    {
        if (!GrabHander.instance.controllerMode) return;
        switch (buttonNum)
        {
            case 0:
                MenuManager.instance.OnSelectEnglish();
                break;
            case 1:
                MenuManager.instance.OnSelectDutch();
                break;
            case 2:
                MenuManager.instance.OnSelectPortuguesePT();
                break;
            case 3:
                MenuManager.instance.OnSelectRussian();
                break;
            case 4:
                MenuManager.instance.OnSelectChineseSimplified();
                break;
            case 5:
                MenuManager.instance.OnSelectFrench();
                break;
            case 6:
                MenuManager.instance.OnSelectItalian();
                break;
            case 7:
                MenuManager.instance.OnSelectGreek();
                break;
            case 8:
                MenuManager.instance.OnSelectJapanese();
                break;
            case 9:
                MenuManager.instance.OnSelectChineseTraditional();
                break;
        }
    }
}
