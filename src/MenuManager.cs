/*
 * Runs a Unity game's main menu and its hand-off to and from play. Start loads saved progress and
 * settings from PlayerPrefs, picks the spawn point and starting battery for the saved level, and
 * fills the dropdowns, slider and level buttons. The public entry points MenuFadeIn and
 * MenuFadeOut are reached from several states. Three flags, onlaunch, inGamePaused and inMenu,
 * decide whether a call loads a level, shows the pause or result menu, or resumes play. PlayGame,
 * OpenLevel and RestartGame run the Animate camera coroutine, which plays the "MenuFadeIn"
 * animation when it ends. Level choices pass through InLevelParameters to SpawnSettings, whose
 * playerstartpoint and batterytostart are then used by LoadLevel and the battery script.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.PostProcessing;
using TMPro;

public class MenuManager : MonoBehaviour
{
    //Reference objectcs
    [SerializeField] GameObject mycam;
    [SerializeField] GameObject transpanel;
    [SerializeField] private TMP_Dropdown Q_DropDown;
    [SerializeField] private TMP_Dropdown C_DropDown;
    /// <summary>
    /// Set by PlayGame and RestartGame so a second click can't start another camera animation;
    /// cleared when Animate finishes or when MenuFadeOut runs from the pause menu.
    /// </summary>
    bool startgame;
    //UI holders
    [SerializeField] GameObject GameUI;
    [SerializeField] GameObject MenuAssets;
    [SerializeField] GameObject MenuUI;
    [SerializeField] GameObject BtnCamera;
    [SerializeField] GameObject BtnNavi;
    [SerializeField] GameObject BtnRevive;
    [SerializeField] GameObject NeedHelpUI;
    [SerializeField] GameObject QuitGameUI;
    [SerializeField] Material[] fontMat;
    PlayerController playerscript;
    GameObject Player;
    private Animator MenuAnime;
    [SerializeField] private SwipeRotateCamera camfollowscript;
    //Post processing FX
    [SerializeField] public GameObject[] Levels;
    [SerializeField] private PostProcessingProfile CCMenu;
    [SerializeField] private PostProcessingProfile CCGame;
    [SerializeField] private Animator LogoAnime;
    VignetteModel.Settings vignetteS;
    [SerializeField] private TextMeshProUGUI TMP;
    [SerializeField] private TextMeshProUGUI SliderTMP;
    bool backPressed = false;
    bool inGamePaused = false;
    bool inMenu = true;
    bool bgmusicstate;
    bool sfxmusicstate;
    //GameParameters
    [HideInInspector] public int leveltoload;
    [HideInInspector] public int controlsToUse;
    [HideInInspector] public int qualityToUse;
    [HideInInspector] public int sensitivityToUse;
    public Transform[] StartPoints;
    public GameObject PS_Snow;
    public GameObject XmasTree;
    [HideInInspector] public Transform playerstartpoint;
    /// <summary>
    /// Indexed by level number, like StartPoints and Levels, so a level index must be valid in all
    /// three arrays.
    /// </summary>
    public float[] batterylevels = new float[9];
    [HideInInspector] public float batterytostart;
    //ingame
    [SerializeField] private GameObject[] levelBtns;
    [SerializeField] private Slider camSensitivitySlider;
    [SerializeField] private AudioSource BG_Music;
    [SerializeField] private AudioSource SFXMenu;
    [SerializeField] private AudioClip[] AmbientClip;
    [SerializeField] private AudioClip MenuClip;
    [SerializeField] private Light directLight;
    /// <summary>
    /// Holds "Winner" or the player's gameoverType; InLevelParameters reads it only when revive is
    /// set.
    /// </summary>
    private string gameEndType;
    [HideInInspector] public bool revive;
    /// <summary>
    /// True until the first MenuFadeOut after a level load; set again whenever a fresh level load
    /// is pending, which routes MenuFadeIn and MenuFadeOut through their first-launch branches.
    /// </summary>
    bool onlaunch = true;
    /// <summary>
    /// Mirrors the "Complete" pref, which becomes 1 once the last level is won.
    /// </summary>
    private int isallleveldone;
        
    //adsmanager
    AdsManager Adscript;
    // Singleton method
    public static MenuManager Instance { get; set; }
    void Awake()
    {
        // The lookup runs here, before Start deactivates the player, because FindGameObjectWithTag
        // does not return inactive objects.
        Player = GameObject.FindGameObjectWithTag("Player");
        playerscript = Player.GetComponent<PlayerController>();
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        MenuAnime = GetComponent<Animator>();
        Adscript = GetComponent<AdsManager>();
        playerscript.GamePaused = true;
        GameUI.SetActive(false);
        Player.SetActive(false);
        BtnCamera.SetActive(false);
        BtnNavi.SetActive(false);
        camSensitivitySlider.gameObject.SetActive(false);
        playerscript.batteryscript.directLight.enabled = false;
        // The settings are held as a copy, so every change is written back through
        // CCMenu.vignette.settings in VignetteInit and Animate.
        vignetteS = CCMenu.vignette.settings;
        vignetteS.center = new Vector2(0.9f, 0.15f);
        VignetteInit(0.2f);
        TMP.text = "Play";
        LogoAnime.Play("LogoFlicker");

        try
        {
            // GetInt returns 0 for a missing key, so a first run starts at level 0 with default
            // controls and quality.
            leveltoload = PlayerPrefs.GetInt("Level");
            isallleveldone = PlayerPrefs.GetInt("Complete");
            controlsToUse = PlayerPrefs.GetInt("S_Controls");
            qualityToUse = PlayerPrefs.GetInt("S_Quality");
            sensitivityToUse = PlayerPrefs.GetInt("S_Sensitivity");
            // A stored sensitivity of 0, which is also what a missing key gives, is raised to 1.
            if (sensitivityToUse == 0)
            {
                sensitivityToUse = 1;
            }
        }
        catch (System.Exception)
        {
            leveltoload = isallleveldone = controlsToUse =  0;
            qualityToUse = sensitivityToUse = 1;
            
        }
        // revive is still false here, so this always gives the saved level's own start point and
        // battery.
        InLevelParameters(leveltoload);

        Q_DropDown.value = qualityToUse;
        C_DropDown.value = controlsToUse;
        camSensitivitySlider.value = sensitivityToUse;
        SliderTMP.text = sensitivityToUse.ToString();

        InitializeLevelsProgress();
        // Only mobile players and the Windows editor change the intensity; other platforms keep
        // the Inspector value.
        if (Application.platform == RuntimePlatform.Android || Application.platform== RuntimePlatform.IPhonePlayer)
        {
            directLight.intensity = 0.6f;//Use mobile directlight
        }else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            directLight.intensity = 0.4f;//Use editor directlight
        }
    }

    private void ChangePPP(PostProcessingProfile myprofile)//Change to Post P Profile
    {
        //Assign in the cam game object so we can change between effects
        PostProcessingBehaviour mypp = mycam.GetComponent<PostProcessingBehaviour>();
        mypp.profile = myprofile;
    }

    private void VignetteInit(float intensity)//initialize vignette in menu
    {
        vignetteS.intensity = intensity;
        vignetteS.rounded = true; vignetteS.smoothness = 1; vignetteS.roundness = 1;
        CCMenu.vignette.settings = vignetteS;
    }

    /// <summary>
    /// With state true the menu is shown and camera following is turned off; with false the game UI
    /// and following come on. Either way the menu scenery is hidden and the player is activated.
    /// </summary>
    private void Menu_Game_Parameters(bool state, PostProcessingProfile myprofile, float intensity)
    {
        MenuUI.SetActive(state);
        GameUI.SetActive(!state);
        camfollowscript.enabled = !state;
        MenuAssets.SetActive(false);
        Player.SetActive(true);
        playerscript.batteryscript.directLight.enabled = true;
        ChangePPP(myprofile);
        VignetteInit(intensity);
    }

    private void InLevelParameters(int levelnum)
    {
        // When reviving, a "Battery" or "Enemy" game end spawns at the checkpoint. Any other
        // value, including "Winner" or null, uses the level start.
        if (revive)
        {
            switch (gameEndType)
            {
                case "Battery":
                    SpawnSettings(levelnum, true);
                    break;
                case "Enemy":
                    SpawnSettings(levelnum, true);
                    break;
                default:
                    SpawnSettings(levelnum, false);
                    break;
            }
        }
        else
        {
            SpawnSettings(levelnum, false); 
        }
        // Pushes the chosen battery amount into the battery script each time the spawn is
        // recomputed.
        playerscript.batteryscript.batteryduration = batterytostart;

    }
    private void SpawnSettings(int levelnum, bool checkpointstate)
    {
        // The checkpoint is used only if one was reached; otherwise this falls back to the level
        // start. The battery always resets to the level's value.
        if (checkpointstate == true)
        {
            if (playerscript.checkpointTransform != null)
            {
                playerstartpoint = playerscript.checkpointTransform;
            }
            else
            {
                playerstartpoint = StartPoints[levelnum];
            }
            batterytostart = batterylevels[levelnum];
        }
        else
        {
            playerstartpoint = StartPoints[levelnum];
            batterytostart = batterylevels[levelnum];
        }
    }
    public void change_QualitySettings()
    {
        // Dropdown index 0 to 2 maps to Unity quality level 1 to 3, e.g. index 2 gives level 3.
        // Any other index leaves the level unchanged but is still saved.
        switch (Q_DropDown.value)
        {
            case 0:
                QualitySettings.SetQualityLevel(1);
                break;
            case 1:
                QualitySettings.SetQualityLevel(2);
                break;
            case 2:
                QualitySettings.SetQualityLevel(3);
                break;
        }
        PlayerPrefs.SetInt("S_Quality", Q_DropDown.value);
    }
    public void ChangeControls()
     {
        // Case 0 uses navmesh control only, with no buttons or slider. Case 1 adds the camera
        // button and slider in mixed mode. Case 2 turns navmesh control off and shows both
        // buttons.
        switch (C_DropDown.value)
        {
            case 0:
                BtnCamera.SetActive(false);
                BtnNavi.SetActive(false);
                playerscript.navneshcontrol = true;
                playerscript.mixedcontrol = false;
                camSensitivitySlider.gameObject.SetActive(false);
                break;
            case 1:
                BtnCamera.SetActive(true);
                BtnNavi.SetActive(false);
                playerscript.navneshcontrol = true;
                playerscript.mixedcontrol = true;
                camSensitivitySlider.gameObject.SetActive(true);
                break;
            case 2:
                BtnCamera.SetActive(true);
                BtnNavi.SetActive(true);
                playerscript.navneshcontrol = false;
                playerscript.mixedcontrol = false;
                camSensitivitySlider.gameObject.SetActive(true);
                break;
        }
        PlayerPrefs.SetInt("S_Controls", C_DropDown.value);
    }

    public void CameraSensitivity()
    {
        camfollowscript.sensitivity = camSensitivitySlider.value;
        // The cast truncates, so a slider value of 2.7 is saved as 2.
        PlayerPrefs.SetInt("S_Sensitivity", (int)camSensitivitySlider.value);
        SliderTMP.text = camSensitivitySlider.value.ToString();
    }
    public void MuteBGMusic()
    {   
        // Starts false, unmuted, every session, because the state is not saved.
        bgmusicstate = !bgmusicstate;
        BG_Music.mute = bgmusicstate;
    }
    public void SFXState()
    {
        sfxmusicstate = !sfxmusicstate;
        SFXMenu.mute = sfxmusicstate;
        playerscript.sfxstate = sfxmusicstate;
    }
    public void MenuFadeIn()
    {
        if (onlaunch)//If first time opening
        {
            // First-launch path: switch to the game look, place the player, spawn the level and
            // restart the player.
            Menu_Game_Parameters(false, CCGame, 0.25f);
            playerscript.playeranimation.SetBool("flashlight", true);
            LoadLevel();
            playerscript.Restart();
            playerscript.batteryscript.PanelFadeOut();
            inMenu = false;
        }
        else if (!inGamePaused)//If Darkskies_inGame is opened, clicking Menu button
        {
            Menu_Game_Parameters(true, CCMenu, 0.3f);
            // Moves the camera back to the menu framing with an orthographic size of 3.
            StartCoroutine(Animate("Camera", .5f, new Vector2(0.9f, 0.15f), new Vector3(-7.3f, 7.5F, -2f), 3));
            inGamePaused = true;

            if (playerscript.levelcompleted)//if level is completed
            {
                // With 5 levels, finishing level 3 shows "Next"; finishing level 4 shows "Win" and
                // saves Level 4 and Complete 1.
                if (leveltoload < Levels.Length - 1)
                {
                    TMP.text = "Next";
                }
                else
                {
                    TMP.text = "Win";
                    PlayerPrefs.SetInt("Level", Levels.Length - 1);
                    PlayerPrefs.SetInt("Complete",1);
                }
                gameEndType = "Winner";
                // The next level comes from the saved "Level" pref, so the spawn data and buttons
                // are rebuilt from it.
                leveltoload = PlayerPrefs.GetInt("Level");
                InLevelParameters(leveltoload);
                InitializeLevelsProgress();
                BtnRevive.SetActive(false);
            }
            else if (playerscript.gameover)//if gameover
            {
                TMP.text = "Retry";
                gameEndType = playerscript.gameoverType;
                RetryLevel();
                // Revive is offered only when the player reached a checkpoint.
                if (playerscript.checkpointTransform != null)
                {
                    BtnRevive.SetActive(true);
                }
                else
                {
                    BtnRevive.SetActive(false);
                }
            }
            else
            {
                TMP.text = "Resume";
                BtnRevive.SetActive(false);
            }
        }
        else if (inGamePaused && inMenu)//If game is paused and animation is inmenu
        {
            Menu_Game_Parameters(false, CCGame, 0.25f);
            // After a win or game over, resuming reloads the level, and onlaunch is set so the
            // next MenuFadeOut takes the first-launch path.
            if (playerscript.gameover || playerscript.levelcompleted)
            {
                Time.timeScale = 1;
                playerscript.Restart();
                LoadLevel();
                onlaunch = true;
            }
            inMenu = false; inGamePaused = false;
        }
    }

    public void MenuFadeOut()
    {
        // Runs after a level load; it fades the battery panel in and starts a game track.
        if (onlaunch)
        {
            playerscript.batteryscript.PanelFadeIn();
            onlaunch = false;
            backPressed = false;
            SetMusic("Game");
        }
        else if (inGamePaused)
        {
            startgame = false;
            SetMusic("Menu");
            // An ad is shown only when leaving play with the level completed.
            if (playerscript.levelcompleted)
            {
                Adscript.ShowAd();
            }
        }
        else
        {
            // Resuming after the game has ended keeps the player paused; otherwise play continues
            // at normal time.
            if (playerscript.gameover  || playerscript.levelcompleted)
            {
                playerscript.GamePaused = true;
            }
            else
            {
                playerscript.GamePaused = false;
            }
            SetMusic("Game");
            Time.timeScale = 1;
            backPressed = false;
        }

    }
    void SetMusic(string state)
    {
        // Any state other than "Menu" or "Game" keeps the current clip but still restarts it at
        // the fixed volume.
        BG_Music.Stop();
        if (state == "Menu")
        {
            BG_Music.clip = MenuClip;
        }else if(state == "Game")
        {
            // The integer Range excludes its upper bound, so index is 0 or 1 and AmbientClip needs
            // at least two clips.
            int index = Random.Range(0, 2);
            // The volume reset after this undoes the fade to 0 that Animate applies.
            BG_Music.clip = AmbientClip[index];
        }
        BG_Music.volume = 0.55f;
           BG_Music.Play();
    }

    public void ResetGame()
    {
        // This also clears "firstLaunch", so the help panel shows again on the next PlayGame or
        // OpenLevel.
        PlayerPrefs.DeleteAll(); 
        ResetButtonState();

        leveltoload = 0; controlsToUse = 0; qualityToUse = 0; sensitivityToUse = 1;
        TMP.text = "Play";
        Q_DropDown.value = qualityToUse;
        C_DropDown.value = controlsToUse;
        camSensitivitySlider.value = sensitivityToUse;
        SliderTMP.text = sensitivityToUse.ToString();
     
        InLevelParameters(leveltoload);
    }
    void ResetButtonState()
    {
        // Locks every button with fontMat[1], then unlocks button 0 with fontMat[2]. Those two
        // button-0 lines repeat on every pass.
        for (int i = 0; i < levelBtns.Length; i++)
        {
            levelBtns[i].GetComponent<Button>().interactable = false;
            levelBtns[i].GetComponentInChildren<TextMeshProUGUI>().fontSharedMaterial = fontMat[1];
            levelBtns[0].GetComponentInChildren<TextMeshProUGUI>().fontSharedMaterial = fontMat[2];
            levelBtns[0].GetComponent<Button>().interactable = true;
        }
    }
     void InitializeLevelsProgress()
    {
        // Example: saved Level 2 with Complete 0 unlocks buttons 0 to 2 with fontMat[0], then
        // gives button 2 fontMat[2] to mark the current level.
        ResetButtonState();
        LevelCompleted();
        // Once every level is done, no button gets the current-level look.
        if (leveltoload < Levels.Length && isallleveldone == 0)
        {
            levelBtns[leveltoload].GetComponent<Button>().interactable = true;
            levelBtns[leveltoload].GetComponentInChildren<TextMeshProUGUI>().fontSharedMaterial = fontMat[2];
        }
    }
    private void LevelCompleted()
    {
        // Overwrites leveltoload with the saved value, discarding whatever was set before.
        leveltoload = PlayerPrefs.GetInt("Level");
        print("Level to load: " + leveltoload + " Levels: " +  Levels.Length);
        // Inclusive bound, so levelBtns must have more entries than the saved level number.
        for (int i = 0; i <= leveltoload; i++)
        {
            levelBtns[i].GetComponent<Button>().interactable = true;
            levelBtns[i].GetComponentInChildren<TextMeshProUGUI>().fontSharedMaterial = fontMat[0];
        }
        isallleveldone = PlayerPrefs.GetInt("Complete");
        

    }
    public void PlayGame()//Play game flow
    {
        // The first call only opens the help panel and records it; later calls run the camera
        // animation.
        if (PlayerPrefs.GetInt("firstLaunch")==0)//Game first launch Need a Help UI
        {
             NeedHelpUI.SetActive(true);
            PlayerPrefs.SetInt("firstLaunch", 1);
          
        }
        else
        {
            if (!startgame)
            {
                startgame = true;//Only work when startgame is false
                StartCoroutine(Animate("Camera", 1f, new Vector2(0.5f, 0.5f), new Vector3(-3.87f, 4.8F, -3.17f), 2.4f));
            }
           
        }
    }
    public void RevivePlayer()
    {
        // revive must be set before InLevelParameters so the checkpoint branch can be taken.
        revive = true;
        InLevelParameters(leveltoload);
        PlayGame();
    }
    void RetryLevel()
    {
        // Needs a live object tagged "level" carrying a LevelMonitor; the level index comes from
        // it rather than from saved progress.
        GameObject currentlevel = GameObject.FindGameObjectWithTag("level");
        LevelMonitor lvl = currentlevel.GetComponent<LevelMonitor>();
        leveltoload = lvl.currentLevel;
        InLevelParameters(leveltoload);
        playerscript.batteryscript.PanelFadeOut();
    }

    void LoadLevel()//Character start point and game level loaded
    {
        // Only the first tagged object is destroyed before the new one is spawned.
        GameObject currentlevel = GameObject.FindGameObjectWithTag("level");
        if (currentlevel != null)//Destroy current level if there is.
        {
            Destroy(currentlevel);
        }
        //Player Spawnpoint
        playerscript.player.enabled = false;
        Player.transform.position = playerstartpoint.position;
        Player.transform.rotation = playerstartpoint.rotation;
        playerscript.player.enabled = true;
        //Load Level
        Instantiate(Levels[leveltoload]);
        // Clearing the checkpoint makes a later revive fall back to the level start until a new
        // checkpoint is reached.
        playerscript.checkpointTransform = null;
        // Undoes the freeze set by BackToMenu.
        Time.timeScale = 1;
    }

    public void OpenLevel(int num)
    {
        if (PlayerPrefs.GetInt("firstLaunch") == 0)//Game first launch Need a Help UI
        {
            NeedHelpUI.SetActive(true);
            PlayerPrefs.SetInt("firstLaunch", 1);
        }
        else
        {
            leveltoload = num;
            InLevelParameters(leveltoload);
            // RestartGame ignores the call while a camera animation is already running, but the
            // spawn data above is still updated.
            RestartGame();
        }
    }
    public void RestartGame()
    {
        if (!startgame)
        {
            startgame = true;//Only work when startgame is false
            // Marks a fresh level load so the next MenuFadeIn loads the level.
            onlaunch = true;
            inMenu = false; inGamePaused = false;
            StartCoroutine(Animate("Camera", 1f, new Vector2(0.5f, 0.5f), new Vector3(-3.87f, 4.8F, -3.17f), 2.4f));
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    IEnumerator Animate(string action, float duration, Vector2 centre, Vector3 campos, float orthoSize)
    {
       
        float percent = 0;
        // percent grows with unscaled time, so the animation also runs while Time.timeScale is 0.
        while (percent < 1)
        {
            percent += Time.unscaledDeltaTime / duration;//using unscaledDeltaTime to update animation regardless of current TimeScale
            if(action == "Camera")
            {
                // Each frame lerps from the current value with a growing t. This eases out, and
                // the value reaches the target once percent reaches 1, since Lerp clamps t. With
                // duration 1 at 60 fps, the first step moves about 1.7% of the way.
                Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, orthoSize, percent);
                mycam.transform.localPosition = Vector3.Lerp(mycam.transform.localPosition, campos, percent);
                vignetteS.center = Vector3.Lerp(vignetteS.center, centre, percent);
                CCMenu.vignette.settings = vignetteS;
                // Fades the music to silence; SetMusic later restores the volume to 0.55.
                BG_Music.volume = Mathf.Lerp(BG_Music.volume, 0, percent);
            }
            yield return null;
        }
        // Both branches end the animation and play "MenuFadeIn"; only the one without a pending
        // level load also lets the player move again.
        if (startgame && action == "Camera" && onlaunch)//For first launch
        {
            startgame = false;
            MenuAnime.Play("MenuFadeIn");
          
        }
        else if (startgame && action == "Camera" && !onlaunch)
        {
            startgame = false;
            MenuAnime.Play("MenuFadeIn");           
            playerscript.player.isStopped = false;
        }
    }
    void LateUpdate()
    {
        // On Android the back button is reported as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // From the start menu or the pause menu, Escape asks to quit; during play it opens the
            // menu once, until a resume clears backPressed.
            if (onlaunch || inGamePaused)
            {
                QuitGameUI.SetActive(true);
            }
            else if(!backPressed && !playerscript.GamePaused)
            {
                BackToMenu();
            }
        }
    }
    public void BackToMenu()
    {
        backPressed = true;
        MenuAnime.Play("MenuFadeIn"); 
        playerscript.StopPlayer();
        inMenu = true;
        // Freezes game time; Animate uses unscaled time, so it still runs while frozen.
        Time.timeScale = 0;
     }

}
