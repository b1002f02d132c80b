/*
 * Runs the main menu scene. Start reads PlayerPrefs flags to pick the first-launch or returning
 * flow, the menu music, the highlighted language, which levels are unlocked and which mode panels
 * show. Moving between menu rooms goes through ChangeCamera: each case enables one of six cameras,
 * disables the other five and moves the side borders in front of it. The pause, language,
 * leaderboard and reset screens each pair a bool flag with a GameObject, set Time.timeScale to 0,
 * show the cursor outside controller mode and enable the music low-pass filter, and their close
 * methods undo all four. PauseMenu routes the Pause action to whichever of these is open, but
 * Update only calls it after OnTitleBrake sets titleBroken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run. OnResetMainMenu and OnResetConfirm use it to move this object
    /// into the active scene before reloading.
    /// </summary>
    public static MenuManager instance;

    /// <summary>
    /// ChangeCamera maps its index 0 to 5 onto camera0 to camera5, and MainMenuCamFlip rotates all
    /// six.
    /// </summary>
    public Camera camera0; //Main Title
    public Camera camera1; //Settings1 
    public Camera camera2; //Settings2
    public Camera camera3; //BOTTOM MIDDLE
    public Camera camera4; //Level Select / Play
    public Camera camera5; //Level editor

    /// <summary>
    /// ChangeCamera repositions this to the chosen camera's x and y, so one border object serves
    /// every room.
    /// </summary>
    public GameObject borderSides;

    /// <summary>
    /// OnTitleBrake enables this shaker for shakeDuration seconds when VFX are on, and StopShake
    /// disables it again.
    /// </summary>
    [Space(10)]
    public UpDownUIMovement titleCameraShaker; public float shakeDuration = 1f;

    [Space(20)]
    public GameObject pHand; //Should be set in inspcetor
    public GameObject playerHandPrefab; //Should be set in inspector

    /// <summary>
    /// Only controllerMode is read from this. When it is false, opening a modal screen shows the
    /// system cursor and closing one hides it.
    /// </summary>
    public GrabHander grabHander;

    /// <summary>
    /// Set to true only when MenuReturnFromGame is 0. It stays true afterwards, and the
    /// anyKeyPrompt.activeSelf check in Update is what stops a second key press from firing again.
    /// </summary>
    bool waitForInput = false; //require any key before starting the menu

    /// <summary>
    /// ChangeCamera resets these hands each time it enters camera 1, 2 or 4.
    /// </summary>
    public MenuHand settings1Hand, settings2Hand, playHand;

    [Space(20)]
    public TextMeshProUGUI versionLabel;
    public GameObject playButtonStartLabel;
    public GameObject playButtonContinueLabel;
    public GameObject anyKeyPrompt;
    public GameObject settingSign;
    public GameObject playSign;

    [Space(20)]
    public GameObject[] levelItems; //Play menu items

    //Changing Mode
    public GameObject endlessModeBox, endlessLeaderboardBox, playBox, remixBox, storyBox;

    //Pause Screen
    [HideInInspector] public bool menuPauseScreenActive;
    public GameObject menuPauseScreen;
    /// <summary>
    /// Set to true when a Pause press is handled and cleared on release, so one held press toggles
    /// only once.
    /// </summary>
    [HideInInspector] private bool pauseButtonDown; //fixes issue where user can hold down the escape key to toggle on/off screen  

    //Reset Data Confirmation
    [HideInInspector] public bool resetScreenActive;
    public GameObject resetConfirmation;

    //Language Selection
    [HideInInspector] public bool languageScreenActive;
    public GameObject languageScreen;

    //Leaderboard
    [HideInInspector] public bool leaderboardScreenActive;
    public GameObject leaderboardScreen;
    
    /// <summary>
    /// Hidden in Start.
    /// </summary>
    public GameObject demoBounds;
    /// <summary>
    /// Shown in Start when EnableDarkMode is 1, and hidden once the player's hand is activated.
    /// </summary>
    public GameObject black;

    //Language Settings
    [Space(20)]
    public Sprite selectedButton;
    /// <summary>
    /// SetLanagueUI applies selectedButton to the current language's button, and ResetLanguageUI
    /// applies defaultButton to all of them.
    /// </summary>
    public Sprite defaultButton;
    /// <summary>
    /// The ten buttons below match Language pref indices 0 to 9, in the order used by
    /// SetLanaguageChoice and the OnSelect methods.
    /// </summary>
    public GameObject buttonEnglish;
    public GameObject buttonFrench;
    public GameObject buttonDutch;
    public GameObject buttonItalian;
    public GameObject buttonPortuguesePT;
    public GameObject buttonGreek;
    public GameObject buttonRussian;
    public GameObject buttonJapanese;
    public GameObject buttonChineseSimp;
    public GameObject buttonChineseTrad;

    /// <summary>
    /// Once set it is never cleared. It makes OnTitleBrake run only once and lets Update start
    /// polling PauseMenu.
    /// </summary>
    [HideInInspector] public bool titleBroken = false;
    /// <summary>
    /// False when the RemixActive pref is 0 and true for any other value. It picks menu music 0 and
    /// 1, or 2 and 3 in remix mode.
    /// </summary>
    private bool remixActive;


    /// <summary>
    /// Destroy is deferred until the end of the frame, so a duplicate still runs the frame-rate
    /// line below before it goes.
    /// </summary>
    void Awake()
    {
        //Make singleton instance
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Runs after every object's Awake, so the AudioManager, LevelManager and GameSettings
    /// instances it uses are expected to exist by now.
    /// </summary>
    void Start()
    {
        borderSides.SetActive(true);

        //If "aus" mode
        //set for menus and N/A in testing
        if (PlayerPrefs.GetInt("EnableAusMode", 0) == 1) {MainMenuCamFlip(true);}
        // The black overlay stays up until the hand is activated in Update or CheckReturnFromGame.
        if (PlayerPrefs.GetInt("EnableDarkMode", 0) == 1) {black.SetActive(true);}

        // Decides between the any-key title flow and the returning flow before the starting camera
        // is chosen.
        CheckReturnFromGame();

        ChangeCamera(3); //start on the bottom room facing towards the sliding title wall

        // Resets the endless-mode level counter each time the menu starts.
        PlayerPrefs.SetInt("EndlessLevelCount", 0);

        // A missing key reads as 0, which means story mode.
        if (PlayerPrefs.GetInt("RemixActive", 0) == 0) //(Story Mode)
        {
            remixActive = false;
        }
        else //Remix (plus) mode
        {          
            remixActive = true;
        }

        //Music
        AudioManager.instance.StopMusic();
        if(!remixActive)
        {
            // The music played here is replaced by index 1 or 3 when the title breaks.
            AudioManager.instance.PlayMusic(AudioManager.instance.AD.menuMusic[0].music); // Start SFX
        }
        else
        {
            AudioManager.instance.PlayMusic(AudioManager.instance.AD.menuMusic[2].music); // Start Remix SFX
        }
        // Both filters are cleared so that a filter left enabled elsewhere, such as the low-pass
        // filter the modal screens turn on, does not carry into the menu.
        AudioManager.instance.lowPassFilter.enabled = false;
        AudioManager.instance.highPassFilter.enabled = false;

        versionLabel.text = "v" + Application.version;

        // Highlights the saved language, switches the play label to continue when past level 1,
        // and locks or unlocks level items.
        SetLanaguageChoice();
        CheckCurrentLevel();
        SetLevelSelectItems();

        demoBounds.SetActive(false);

        //Change the main menu's mode panel when reaching the max number of levels
        if (LevelManager.instance.GetReachedlevel() >= LevelManager.instance.GetMaxLevels())
        {                     
            // Once the reached level is at or above the maximum, the play box is replaced by the
            // endless boxes. The mode box then offers the other mode: remix in story mode and
            // story in remix mode.
            playBox.SetActive(false);
            endlessModeBox.SetActive(true);
            endlessLeaderboardBox.SetActive(true);

            if (!remixActive)
            {
                storyBox.SetActive(false);
                remixBox.SetActive(true);
            }
            else
            {
                remixBox.SetActive(false);
                storyBox.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Two jobs each frame: waiting for the first key press on a fresh launch, and polling pause
    /// input once the title has broken.
    /// </summary>
    void Update()
    {
        //require keypress before showing settings and play buttons
        if (waitForInput)
        {
            // Any key counts. The prompt is hidden right away, so this block runs only once.
            if (anyKeyPrompt.activeSelf && Input.anyKey)
            {
                
                anyKeyPrompt.SetActive(false);
                AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[16].sound);
                // The hand waits 3 seconds, and the signs appear after 4. Invoke uses the method
                // name as a string, so renaming ShowTitleItems breaks this call without any
                // compile error.
                this.pHand.GetComponent<GrabHander>().delayStart = 3f;
                this.pHand.SetActive(true);

                black.SetActive(false);
                                             
                Invoke("ShowTitleItems", 4f);  
            }
        }
        
        //Activate the menus only after breaking the title
        if(titleBroken == true)
        {
            // Pause handling stays off until the title is broken.
            PauseMenu();
        }
    }

    //Clear all saved data // Testing    
    [ContextMenu("Clear PlayerPrefs")]
    void ClearingSave()
    {        
        // Reachable only from the inspector context menu. It deletes every key, including
        // settings, language and progress.
        PlayerPrefs.DeleteAll();
        Debug.Log("Clearing PlayerPrefs");       
    }

    //Clear only the achievement data // Testing
    [ContextMenu("Clear only Achievement Data")]
    void ClearOnlyAchievementData()
    {
        PlayerPrefs.DeleteKey("AchievementData");       
        Debug.Log("Clearing Achievement Data");
    }

    /// <summary>
    /// MenuReturnFromGame is 0 (also when the key is missing) for a fresh start: the signs are
    /// hidden and the any-key prompt is shown. Any other value skips the prompt and brings the hand
    /// in with no delay.
    /// </summary>
    void CheckReturnFromGame() //set in onGameQuit()
    {
        if (PlayerPrefs.GetInt("MenuReturnFromGame") == 0)
        {
            HideTitleItems();
            waitForInput = true;
            anyKeyPrompt.SetActive(true);
        }
        else
        {           
            ShowTitleItems();
            waitForInput = false;
            anyKeyPrompt.SetActive(false);
            // A delay of 0 lets a returning player's hand act at once, unlike the 3-second delay
            // after the any-key prompt.
            pHand.GetComponent<GrabHander>().delayStart = 0f; //don't wait
            this.pHand.SetActive(true);

            black.SetActive(false);

            Invoke("ShowTitleItems", 4f);
        }    
    }

    void ShowTitleItems()
    {
        settingSign.SetActive(true);
        playSign.SetActive(true);
    }

    void HideTitleItems()
    {
        settingSign.SetActive(false);
        playSign.SetActive(false);
    }

    /// <summary>
    /// Can be called more than once. Only the first call changes the music and shakes the camera.
    /// </summary>
    public void OnTitleBrake()
    {
        if (titleBroken) 
        {
            return;
        }

        titleBroken = true;

        if(!remixActive)
        {                               
            AudioManager.instance.PlayMusic(AudioManager.instance.AD.menuMusic[1].music); // evil mode SFX
        }
        else
        {                   
            AudioManager.instance.PlayMusic(AudioManager.instance.AD.menuMusic[3].music); // evil mode Remix SFX
        }
        if (GameSettings.instance.GetEnableVFX())
        {
            titleCameraShaker.Enabled = true;
            // StopShake is invoked by name after shakeDuration seconds. Without VFX the shaker is
            // never enabled.
            Invoke("StopShake", shakeDuration);
        }
    }

    void StopShake()
    {
        titleCameraShaker.Enabled = false;
        // Puts camera3 back at a fixed position after the shaker has moved it, so this vector must
        // change if camera3's scene position changes.
        camera3.transform.position = new Vector3(0f, 0f, -10f);
    }

    /// <summary>
    /// At level 1 or below nothing changes, and the labels keep their scene state.
    /// </summary>
    void CheckCurrentLevel()
    {
        if (LevelManager.instance.GetCurrentLevel() > 1) {
            playButtonStartLabel.SetActive(false);
            playButtonContinueLabel.SetActive(true);
        }
    }

    /// <summary>
    /// For example, with current level 3, items 0, 1 and 2 are enabled with fb hidden. Items 3 and
    /// up show fb, get a disabled Item component and the darker color.
    /// </summary>
    void SetLevelSelectItems()
    {
        for (int i = 0; i < levelItems.Length; i++) {
            if (i >= LevelManager.instance.GetCurrentLevel()) {
                levelItems[i].GetComponent<Item>().fb.SetActive(true);
                levelItems[i].GetComponent<Item>().enabled = false;
                levelItems[i].GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 100f);
            } else {
                levelItems[i].GetComponent<Item>().fb.SetActive(false);
                levelItems[i].GetComponent<Item>().enabled = true;
                levelItems[i].GetComponent<SpriteRenderer>().color = new Color(255f, 255f, 255f, 100f);
            }
        }
    }

    /// <summary>
    /// Any index outside 0 to 5 matches no case and changes nothing.
    /// </summary>
    public void ChangeCamera( int camNum)
    {
        switch(camNum){
           case 0:              
            borderSides.transform.position = new Vector3(camera0.transform.position.x, camera0.transform.position.y, 10f); // This keeps the bordersSides back at the main camera.z=10 (MainCam.z=-10)           
            camera0.enabled = true;
            camera1.enabled = false;           
            camera2.enabled = false;
            camera3.enabled = false;
            camera4.enabled = false;
            camera5.enabled = false;
            break;

            case 1:              
            borderSides.transform.position = new Vector3(camera1.transform.position.x, camera1.transform.position.y, 10f);//The hand entry randomization is pointless since background is behind wall anyway
            // The settings and play rooms reset their MenuHand on every entry, before the camera
            // switches.
            settings1Hand.ResetPosAndEntry();                                        
            camera1.enabled = true;
            camera0.enabled = false;            
            camera2.enabled = false;
            camera3.enabled = false;
            camera4.enabled = false;
            camera5.enabled = false;
            break;

            case 2:
            borderSides.transform.position = new Vector3(camera2.transform.position.x, camera2.transform.position.y, 10f);
            settings2Hand.ResetPosAndEntry();
            camera2.enabled = true;
            camera0.enabled = false;           
            camera1.enabled = false;
            camera3.enabled = false;
            camera4.enabled = false;
            camera5.enabled = false;
            break;

            case 3:
            borderSides.transform.position = new Vector3(camera3.transform.position.x, camera3.transform.position.y, 10f);
            camera3.enabled = true;
            camera0.enabled = false;
            camera1.enabled = false;            
            camera2.enabled = false;
            camera4.enabled = false;
            camera5.enabled = false;
            break;

            case 4:
            borderSides.transform.position = new Vector3(camera4.transform.position.x, camera4.transform.position.y, 10f);
            playHand.ResetPosAndEntry();
            camera4.enabled = true;
            camera0.enabled = false;
            camera1.enabled = false;           
            camera2.enabled = false;
            camera3.enabled = false;
            camera5.enabled = false;
            break;

            case 5:
            borderSides.transform.position = new Vector3(camera5.transform.position.x, camera5.transform.position.y, 10f);
            camera5.enabled = true;
            camera0.enabled = false;
            camera1.enabled = false;
            camera2.enabled = false;          
            camera3.enabled = false;
            camera4.enabled = false;
            break;
        }
    }

    /// <summary>
    /// A missing Language key reads as 0, and any index above 9 falls back to highlighting English.
    /// </summary>
    void SetLanaguageChoice()
    {
        ResetLanguageUI();
        switch (PlayerPrefs.GetInt("Language"))
        {
            case 0: //English
                SetLanagueUI(buttonEnglish);
                break;

            case 1: //French
                SetLanagueUI(buttonFrench);
                break;

            case 2: //Dutch
                SetLanagueUI(buttonDutch);
                break;

            case 3: //Italian
                SetLanagueUI(buttonItalian);
                break;

            case 4: //Portuguese(Portugal)
                SetLanagueUI(buttonPortuguesePT);
                break;

            case 5: //Greek
                SetLanagueUI(buttonGreek);
                break;

            case 6: //Russian
                SetLanagueUI(buttonRussian);
                break;

            case 7: //Japanese
                SetLanagueUI(buttonJapanese);
                break;

            case 8: //Chinese (Simplified)
                SetLanagueUI(buttonChineseSimp);
                break;

            case 9: //Chinese (Traditional)
                SetLanagueUI(buttonChineseTrad);
                break;

            default:
                SetLanagueUI(buttonEnglish);
                break;
        }
    }
    #region Language Buttons
    /// <summary>
    /// Opening a modal: show it, set its flag so PauseMenu knows, freeze time, show the cursor
    /// unless in controller mode, and muffle the music.
    /// </summary>
    public void ShowLanguageSelection()
    {
        languageScreen.SetActive(true);
        languageScreenActive = true;        
        Time.timeScale = 0f;

        if (grabHander.controllerMode == false)
        {
            Cursor.visible = true;
        }
        AudioManager.instance.lowPassFilter.enabled = true;
    }

    /// <summary>
    /// Reverses ShowLanguageSelection. PauseMenu also calls it when Pause or joystick button 1 is
    /// pressed while this screen is open.
    /// </summary>
    public void OnCloseLanguageSelect()
    {
        languageScreen.SetActive(false);
        languageScreenActive = false;       
        Time.timeScale = 1f;       

        if (grabHander.controllerMode == false)
        {
            Cursor.visible = false;
        }
        AudioManager.instance.lowPassFilter.enabled = false;
    }
   
    /// <summary>
    /// Each OnSelect method writes its index first, then calls GameSettings.SetLanguage, then
    /// clears every highlight and marks its own button. The index must stay in step with the
    /// SetLanaguageChoice switch.
    /// </summary>
    public void OnSelectEnglish()
    {
        Debug.Log("Language: en");
        PlayerPrefs.SetInt("Language", 0);
        GameSettings.instance.SetLanguage();
        ResetLanguageUI();
        SetLanagueUI(buttonEnglish);
    }

    public void OnSelectFrench()
    {
        Debug.Log("Language: fr");
        PlayerPrefs.SetInt("Language", 1);
        GameSettings.instance.SetLanguage();
        ResetLanguageUI();
        SetLanagueUI(buttonFrench);
    }

    public void OnSelectDutch()
    {
        Debug.Log("Language: nl");
        PlayerPrefs.SetInt("Language", 2);
        GameSettings.instance.SetLanguage();
        ResetLanguageUI();
        SetLanagueUI(buttonDutch);
    }

    public void OnSelectItalian()
    {
        Debug.Log("Language: it");
        PlayerPrefs.SetInt("Language", 3);
        GameSettings.instance.SetLanguage();
        ResetLanguageUI();
        SetLanagueUI(buttonItalian);
    }

    public void OnSelectPortuguesePT()
    {
        Debug.Log("Language: ptPT");
        PlayerPrefs.SetInt("Language", 4);
        GameSettings.instance.SetLanguage();
        ResetLanguageUI();
        SetLanagueUI(buttonPortuguesePT);
    }

    public void OnSelectGreek()
    {
        Debug.Log("Language: el");
        PlayerPrefs.SetInt("Language", 5);
        GameSettings.instance.SetLanguage();
        ResetLanguageUI();
        SetLanagueUI(buttonGreek);
    }

    public void OnSelectRussian()
    {
        Debug.Log("Language: ru");
        PlayerPrefs.SetInt("Language", 6);
        GameSettings.instance.SetLanguage();
        ResetLanguageUI();
        SetLanagueUI(buttonRussian);
    }

    public void OnSelectJapanese()
    {
        Debug.Log("Language: ja");
        PlayerPrefs.SetInt("Language", 7);
        GameSettings.instance.SetLanguage();
        ResetLanguageUI();
        SetLanagueUI(buttonJapanese);
    }

    public void OnSelectChineseSimplified()
    {
        Debug.Log("Language: zhCN");
        PlayerPrefs.SetInt("Language", 8);
        GameSettings.instance.SetLanguage();
        ResetLanguageUI();
        SetLanagueUI(buttonChineseSimp);
    }

    public void OnSelectChineseTraditional()
    {
        Debug.Log("Language: zhTW");
        PlayerPrefs.SetInt("Language", 9);
        GameSettings.instance.SetLanguage();
        ResetLanguageUI();
        SetLanagueUI(buttonChineseTrad);
    }
    #endregion

    /// <summary>
    /// Gives every language button the default sprite and the light text color, so only one button
    /// stays highlighted after SetLanagueUI.
    /// </summary>
    void ResetLanguageUI()
    {
        buttonEnglish.GetComponent<Image>().sprite = defaultButton;
        buttonEnglish.GetComponentInChildren<TextMeshProUGUI>().color = new Color32(255, 246, 223, 255);

        buttonFrench.GetComponent<Image>().sprite = defaultButton;
        buttonFrench.GetComponentInChildren<TextMeshProUGUI>().color = new Color32(255, 246, 223, 255);

        buttonDutch.GetComponent<Image>().sprite = defaultButton;
        buttonDutch.GetComponentInChildren<TextMeshProUGUI>().color = new Color32(255, 246, 223, 255);

        buttonItalian.GetComponent<Image>().sprite = defaultButton;
        buttonItalian.GetComponentInChildren<TextMeshProUGUI>().color = new Color32(255, 246, 223, 255);

        buttonPortuguesePT.GetComponent<Image>().sprite = defaultButton;
        buttonPortuguesePT.GetComponentInChildren<TextMeshProUGUI>().color = new Color32(255, 246, 223, 255);

        buttonGreek.GetComponent<Image>().sprite = defaultButton;
        buttonGreek.GetComponentInChildren<TextMeshProUGUI>().color = new Color32(255, 246, 223, 255);

        buttonRussian.GetComponent<Image>().sprite = defaultButton;
        buttonRussian.GetComponentInChildren<TextMeshProUGUI>().color = new Color32(255, 246, 223, 255);

        buttonJapanese.GetComponent<Image>().sprite = defaultButton;
        buttonJapanese.GetComponentInChildren<TextMeshProUGUI>().color = new Color32(255, 246, 223, 255);

        buttonChineseSimp.GetComponent<Image>().sprite = defaultButton;
        buttonChineseSimp.GetComponentInChildren<TextMeshProUGUI>().color = new Color32(255, 246, 223, 255);

        buttonChineseTrad.GetComponent<Image>().sprite = defaultButton;
        buttonChineseTrad.GetComponentInChildren<TextMeshProUGUI>().color = new Color32(255, 246, 223, 255);
    }

    /// <summary>
    /// Marks one button as selected with the selected sprite and dark text. ResetLanguageUI is
    /// expected to run first.
    /// </summary>
    void SetLanagueUI(GameObject sbutton)
    {      
        sbutton.GetComponent<Image>().sprite = selectedButton;   
        sbutton.GetComponentInChildren<TextMeshProUGUI>().color = new Color32(15, 9, 8, 255);
    }

    //Leaderboard Screen
    public void ShowLeaderboard()
    {
        leaderboardScreen.SetActive(true);
        leaderboardScreenActive = true;
        Time.timeScale = 0f;

        if (grabHander.controllerMode == false)
        {
            Cursor.visible = true;
        }
        AudioManager.instance.lowPassFilter.enabled = true;
    }

    /// <summary>
    /// Reverses ShowLeaderboard.
    /// </summary>
    public void OnCloseLeaderboard()
    {
        leaderboardScreen.SetActive(false);
        leaderboardScreenActive = false;
        Time.timeScale = 1f;

        if (grabHander.controllerMode == false)
        {
            Cursor.visible = false;
        }
        AudioManager.instance.lowPassFilter.enabled = false;
    }

    #region Pause Screen Button   
    /// <summary>
    /// Called every frame from Update once the title has broken. The Pause action is looked up by
    /// name on each call.
    /// </summary>
    public void PauseMenu()
    {

        // The frame the held press is released, the latch clears and nothing else runs that frame.
        if (InputSystem.actions.FindAction("Pause").WasReleasedThisFrame() && pauseButtonDown)
        {         
            pauseButtonDown = false;            
            return;
        }
       
        // Acts only on a press that is not already latched, so holding Pause does not flip the
        // screen every frame.
        if (InputSystem.actions.FindAction("Pause").IsPressed() && !pauseButtonDown)
        {      
            // With no other modal open, Pause toggles the pause screen. Otherwise it closes the
            // open modal in the order language, reset, leaderboard, and the pause screen is left
            // alone.
            if((languageScreenActive == false) && (resetScreenActive == false) && (leaderboardScreenActive == false))
            {
                pauseButtonDown = true;

                if (menuPauseScreenActive)
                {
                    OnCloseMenuPause();
                }
                else
                {
                    menuPauseScreen.SetActive(true);
                    menuPauseScreenActive = true;
                    Time.timeScale = 0f;
                    if (grabHander.controllerMode == false)
                    {                       
                        Cursor.visible = true;
                    }
                    AudioManager.instance.lowPassFilter.enabled = true;                
                }
            }
            else if(languageScreenActive == true)
            {
                pauseButtonDown = true;
                OnCloseLanguageSelect();
            }
            else if(resetScreenActive == true)
            {
                pauseButtonDown = true;
                OnResetDeny();
            }
            else if(leaderboardScreenActive == true)
            {
                pauseButtonDown = true;
                OnCloseLeaderboard();
            }
        }

        // Uses the legacy Input API and has no latch. Each close clears its own flag, so holding
        // the button closes each open screen once.
        if (Input.GetKey(KeyCode.Joystick1Button1))
        {
            if(menuPauseScreenActive == true)
            {
                OnCloseMenuPause();
            }
            if(resetScreenActive == true)
            {
                OnResetDeny();
            }
            if(languageScreenActive == true)
            {
                OnCloseLanguageSelect();
            }
            if(leaderboardScreenActive == true)
            {
                OnCloseLeaderboard();
            }
        }          
    }
   
    /// <summary>
    /// Restores time, cursor and audio. Pressing Pause again or joystick button 1 also reaches
    /// this.
    /// </summary>
    public void OnCloseMenuPause()
    {
        menuPauseScreen.SetActive(false);
        menuPauseScreenActive = false;
        Time.timeScale = 1f;        
        if (grabHander.controllerMode == false)
        {          
            Cursor.visible = false;
        }
        AudioManager.instance.lowPassFilter.enabled = false;
    }
    #endregion

    #region Pause Screen Buttons
    /// <summary>
    /// Setting MenuReturnFromGame to 0 makes the reloaded menu show the any-key prompt again.
    /// GameSettings, AudioManager and this object are moved into the active scene so they unload
    /// with it when scene 0 loads.
    /// </summary>
    public void OnResetMainMenu()
    {
        //incase player presses this from the pause screen
        AudioManager.instance.lowPassFilter.enabled = false;
        PlayerPrefs.SetInt("MenuReturnFromGame", 0);
        SceneManager.MoveGameObjectToScene(GameSettings.instance.gameObject, SceneManager.GetActiveScene());
        SceneManager.MoveGameObjectToScene(AudioManager.instance.gameObject, SceneManager.GetActiveScene());
        SceneManager.MoveGameObjectToScene(instance.gameObject, SceneManager.GetActiveScene());
        // Resets time scale, since this can be reached from the paused screen where time is 0.
        Time.timeScale = 1f;       

        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Opens the bug-report page in the system browser.
    /// </summary>
    public void OnReportBug()
    {
        Application.OpenURL("https://www.gamestudio.example/buggo");
    }

    /// <summary>
    /// Clears MenuReturnFromGame before quitting, in case the pause screen was opened from the
    /// menu.
    /// </summary>
    public void OnGameQuit()
    {      
        //Incase the user opened the pause screen in menu:
        PlayerPrefs.SetInt("MenuReturnFromGame", 0);
        // Called when the 'Quit' button is pressed.
        // Quit the application
        Application.Quit();
    }
    #endregion

    #region Reset Data Screen Buttons
    /// <summary>
    /// Same modal pattern as the other screens, with resetScreenActive as its flag.
    /// </summary>
    public void ShowResetConfirmation()
    {
        resetConfirmation.SetActive(true);
        resetScreenActive = true;
        Time.timeScale = 0f;

        if (grabHander.controllerMode == false)
        {
            Cursor.visible = true;
        }
        AudioManager.instance.lowPassFilter.enabled = true;
    }

    /// <summary>
    /// Reverses ShowResetConfirmation. PauseMenu also calls it to dismiss the screen.
    /// </summary>
    public void OnResetDeny()
    {
        resetConfirmation.SetActive(false);
        resetScreenActive = false;
        Time.timeScale = 1f;

        if (grabHander.controllerMode == false)
        {
            Cursor.visible = false;
        }
        AudioManager.instance.lowPassFilter.enabled = false;
    }

    /// <summary>
    /// Resets settings and player stats, then reloads scene 0 the same way OnResetMainMenu does.
    /// This path does not write MenuReturnFromGame.
    /// </summary>
    public void OnResetConfirm()
    {       
        AudioManager.instance.lowPassFilter.enabled = false;

        //Clear PlayerPrefences of:
        GameSettings.instance.ResetSettings();       
        StatManager.instance.ClearPlayerStats();

        //Return to and restart the game:
        SceneManager.MoveGameObjectToScene(GameSettings.instance.gameObject, SceneManager.GetActiveScene());
        SceneManager.MoveGameObjectToScene(AudioManager.instance.gameObject, SceneManager.GetActiveScene());
        SceneManager.MoveGameObjectToScene(instance.gameObject, SceneManager.GetActiveScene());
        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
    }

    #endregion

    /// <summary>
    /// Rolls all six cameras to 180 degrees about z, or back to 0, so the whole menu shows upside
    /// down. Start calls it when EnableAusMode is 1.
    /// </summary>
    public void MainMenuCamFlip(bool upsideDown)
    {
        if (upsideDown)
        {
            camera0.transform.rotation = Quaternion.Euler(0, 0, 180);
            camera1.transform.rotation = Quaternion.Euler(0, 0, 180);
            camera2.transform.rotation = Quaternion.Euler(0, 0, 180);
            camera3.transform.rotation = Quaternion.Euler(0, 0, 180);
            camera4.transform.rotation = Quaternion.Euler(0, 0, 180);
            camera5.transform.rotation = Quaternion.Euler(0, 0, 180);
        }
        else
        {
            camera0.transform.rotation = Quaternion.Euler(0, 0, 0);
            camera1.transform.rotation = Quaternion.Euler(0, 0, 0);
            camera2.transform.rotation = Quaternion.Euler(0, 0, 0);
            camera3.transform.rotation = Quaternion.Euler(0, 0, 0);
            camera4.transform.rotation = Quaternion.Euler(0, 0, 0);
            camera5.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }

    /// <summary>
    /// Waits the given time, then reloads scene 0.
    /// </summary>
    public void WaitLoadMode(float time)
    {
        Debug.Log("[MenuManager] Switching mode...");
        StartCoroutine(WaitAndLoadMode(time));
    }

    /// <summary>
    /// WaitForSeconds runs on scaled time, so with Time.timeScale at 0 the reload does not happen
    /// until time resumes.
    /// </summary>
    IEnumerator WaitAndLoadMode(float time)
    {
        yield return new WaitForSeconds(time);
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// On exit, the return flag, remix mode, flipped view and dark overlay are all reset, so the
    /// next launch starts in the default first-launch state.
    /// </summary>
    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("MenuReturnFromGame", 0);
        PlayerPrefs.SetInt("RemixActive", 0);
        PlayerPrefs.SetInt("EnableAusMode", 0);
        PlayerPrefs.SetInt("EnableDarkMode", 0);
    }
}
