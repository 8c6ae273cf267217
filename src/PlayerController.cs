/*
 * Moves the player character with a NavMeshAgent and ties its animation, footstep audio,
 * flashlight and end-of-level sequence to that movement and to the battery. Input reaches the
 * agent in two ways, and both end in SetPlayerDestination. The first is a double click or tap that
 * raycasts to a layer-9 surface. The second is a set of toggled direction flags that push a target
 * 1.5 units along the camera axes every frame when navneshcontrol is off. FixedUpdate drives
 * animation speed and footstep clips from the agent's remaining distance. LateUpdate scales the
 * flashlight by the BatteryController level and calls GameOver when the battery runs out.
 * EndLevel_Start times the camera pan, console recolor, enemy reactions and shutdown from the
 * "Unlocking" clip length, and Restart resets the flags and battery for another attempt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using TMPro;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Every movement request goes through this agent, and its remainingDistance also feeds the
    /// animator and the footstep audio.
    /// </summary>
    public NavMeshAgent player;
    public Animator playeranimation;
    bool move;
    /// <summary>
    /// FixedUpdate plays index 0 when the remaining distance is between 0.1 and 5 and index 1 when
    /// it is above 5, so the array needs at least two clips.
    /// </summary>
    [SerializeField] AudioClip[] charasfx;
    [SerializeField] AudioSource charasound;
    /// <summary>
    /// TouchPSColor picks the marker color from whether this is nonzero, and Skill_MKey overwrites
    /// it with the gate number for half a second.
    /// </summary>
    public int keycollected;
    [SerializeField] Light flashlight;
    /// <summary>
    /// Holds the flashlight's full intensity, captured in Start. LateUpdate multiplies it by the
    /// battery level, so a captured 2.0 at battery 0.5 gives 1.0.
    /// </summary>
    float lightintensity;
    [SerializeField] Material ControlsMat;

    [HideInInspector] public BatteryController batteryscript;
    [HideInInspector] public bool levelcompleted;
    [HideInInspector] public bool gameover;
    /// <summary>
    /// Set to true only when Start finds the "menu" object. While it is false, LateUpdate skips
    /// both the flashlight scaling and the battery game over.
    /// </summary>
    bool batteryref;

    public GameObject touchPS;
    /// <summary>
    /// The fallback marker and controls color, used whenever no key is held and after Restart.
    /// </summary>
    public Color touchPS_startcolor;

    Color32 enemycolor;
    Color32 playercolor;

    [HideInInspector] public bool GamePaused;

    MenuManager menuscript;

    [HideInInspector] public bool gamerestarted;

    [HideInInspector] public bool mixedcontrol;

    /// <summary>
    /// When true, FixedUpdate mutes the footstep source on every step, and SlowMoBeamController
    /// mutes the beam sound.
    /// </summary>
    public bool sfxstate;

    /// <summary>
    /// The GO* buttons toggle these flags. Update tests them in the order forward, right, left,
    /// back, so only the first flag that is set applies.
    /// </summary>
    bool isGoingFwrd;
    bool isGoingR;
    bool isGoingL;
    bool isGoingBCK;
    Vector3 movement;

    [HideInInspector] public string gameoverType;

    [HideInInspector] public Transform checkpointTransform;

    /// <summary>
    /// Skill_Battery sets this while its effect runs and clears it when the effect ends.
    /// </summary>
    [HideInInspector] public bool batteryhold;

    /// <summary>
    /// Skill_MKey reads both fields: facingGate enables its button, and currentGate is copied into
    /// keycollected.
    /// </summary>
    [HideInInspector] public bool facingGate;
    [HideInInspector] public int currentGate;

    private void Awake()
    {
        // Caps the frame rate and resets timeScale to 1, so the scene runs at normal speed even if
        // timeScale was left at another value. A "batteryui"-tagged object must exist, or
        // GetComponent is called on null and throws.
        Application.targetFrameRate = 60;
        Time.timeScale = 1f;
        GameObject batteryObject = GameObject.FindGameObjectWithTag("batteryui");
        batteryscript = batteryObject.GetComponent<BatteryController>();
    }

    void Start()
    {
        try
        {
            // If no "menu" object exists, GetComponent on the null result throws, and the catch
            // sets batteryref to false. menuscript then stays null, so GameOver skips BackToMenu.
            batteryref = true;
            GameObject menu = GameObject.FindGameObjectWithTag("menu");
            menuscript = menu.GetComponent<MenuManager>();

        }
        catch (System.Exception)
        {

            batteryref = false;
        }
        // This is the full-intensity reference that LateUpdate scales from, so it has to be read
        // before the first scaling.
        lightintensity = flashlight.intensity;
        
        TouchPSColor(touchPS_startcolor);

        // These are fixed emission colors; ConsoleMatColorChange applies playercolor to the
        // console, its light and the servers.
        playercolor = new Color32(0, 121, 255, 255);
        enemycolor = new Color32(252, 0, 5, 255);

    }

    /// <summary>
    /// True selects click-to-move; false selects the button-driven movement in Update. The flag
    /// also gates double-click input and the placing of touch markers.
    /// </summary>
    public bool navneshcontrol = true;

    public void SetPlayerDestination(Vector3 destination)
    {
        // Every call starts a new ReachingTarget coroutine, so in button mode one coroutine starts
        // each frame, though those coroutines place no marker.
        player.SetDestination(destination);
        StartCoroutine(ReachingTarget(destination));
    }

    bool one_click = false; //Flag for single or double click
    bool timer_running; //Flag for timer is running or not.
    float time_for_double_click; // time of the first click
    /// <summary>
    /// Two presses within 0.25 s count as a double click and trigger RayCasting. The first press
    /// sets one_click and records the time; once more than 0.25 s passes without a second press,
    /// the flag clears. For example, presses at 1.00 s and 1.20 s raycast, while presses at 1.00 s
    /// and 1.30 s do not, and the second one starts a new pair.
    /// </summary>
    private void DoubleClick()
    {
        // Presses are ignored after a game over or a completed level, while paused, while the
        // "flashlight" animator bool is set, and in button mode.
        if (Input.GetMouseButtonDown(0) &&
                    !levelcompleted &&
                    !gameover &&
                    !GamePaused &&
                    !playeranimation.GetBool("flashlight") &&
                    navneshcontrol)
        {
            if (!one_click) // First click no previous clicks
            {
                one_click = true;
                time_for_double_click = Time.time; // save the currytime of first click

            }
            else
            {
                one_click = false; //found a double click, now reset the flag

                RayCasting();
            }
        }

        if (one_click) // if the is a single click
        {
            if ((Time.time - time_for_double_click) > 0.25f) //it is a single click
            {
                one_click = false;
            }
        }
    }

    private void RayCasting()
    {
        Ray pointerRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The player moves only when the ray hits a layer-9 collider, the battery is above the
        // same 0.005 threshold that triggers the battery game over, and the level is not complete.
        if (Physics.Raycast(pointerRay, out hit) &&
            batteryscript.batterylevel > 0.005f &&
            !levelcompleted
            && hit.collider.gameObject.layer == 9)
        {
            // On Android and iOS the first touch's finger id is checked against the UI, and on
            // Windows the mouse pointer is; over a UI element the method returns without moving.
            // Other platforms skip the UI check.
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                    return;
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer ||
                    Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (EventSystem.current.IsPointerOverGameObject())
                    return;
            }
            SetPlayerDestination(hit.point);
        }
    }
    void Update()
    {
        // DoubleClick runs even while paused. Only the button movement and the footstep audio are
        // stopped by the paused return below.
        DoubleClick();
        if (GamePaused)
        {
            charasound.enabled = false;
            return;
        }


        if (!navneshcontrol &&
            !levelcompleted &
            !gameover &&
            !GamePaused)
        {
            // The target defaults to the current position, so with no direction flag set the
            // destination is where the player already stands.
            movement = transform.position;

            if (isGoingFwrd)
            {
                // The target is set 1.5 units ahead on every frame, so the player keeps walking
                // for as long as the flag stays set.
                movement = transform.position + (Camera.main.transform.forward * 1.5f);

            }
            else if (isGoingR)
            {
                movement = transform.position + (Camera.main.transform.right * 1.5f);

            }
            else if (isGoingL)
            {
                movement = transform.position + (Camera.main.transform.right * -1.5f);

            }
            else if (isGoingBCK)
            {
                movement = transform.position + (Camera.main.transform.forward * -1.5f);

            }
            SetPlayerDestination(movement);

        }
    }

    public void GOFORWARD()
    {
        // Each call toggles the flag, so one press starts movement in that direction and a second
        // press stops it.
        isGoingFwrd = !isGoingFwrd;
        print("FORWARDS");
    }
    public void GORIGHT()
    {
        isGoingR = !isGoingR;
    }
    public void GOLEFT()
    {
        isGoingL = !isGoingL;
    }
    public void GOBACKWARDS()
    {
        isGoingBCK = !isGoingBCK;
    }
    private void FixedUpdate()
    {
        // The animator's "speed" receives the raw remaining distance, not the agent's velocity.
        playeranimation.SetFloat("speed", player.remainingDistance);
        charasound.mute = sfxstate;
        // Below 0.1 the footsteps stop. A distance of exactly 0.1 or exactly 5 matches no branch,
        // which leaves the audio as it was.
        if (player.remainingDistance < 0.1f)
        {
            charasound.enabled = false;

        }
        else if (player.remainingDistance > 0.1f
            && player.remainingDistance < 5f
            && !gameover
            && !GamePaused)
        {

            charasound.clip = charasfx[0];
            charasound.enabled = true;

        }
        else if (player.remainingDistance > 5f
            && !gameover
            && !GamePaused)
        {
            charasound.clip = charasfx[1];
            charasound.enabled = true;
        }
    }

    private void LateUpdate()
    {
        if (!batteryref)
        {
            return;
        }
        // Intensity updates only while the battery is strictly between 0 and 1, so a full battery
        // keeps the value captured in Start.
        if (batteryscript.batterylevel > 0 &&
            batteryscript.batterylevel < 1
            && !GamePaused)
        {
            flashlight.intensity = batteryscript.batterylevel * lightintensity;
        }

        // The gameover flag that GameOver sets keeps this branch from firing on later frames.
        if (batteryscript.batterylevel < 0.005f && !gameover && !GamePaused)
        {
            GameOver("Battery");
        }
    }

    /// <summary>
    /// Sets the color of the touch PS. With and Without Keys.
    /// </summary>
    public void TouchPSColor(Color startcolor)
    {
        // When a key is held, the passed color is applied; otherwise touchPS_startcolor is
        // applied, whatever the argument. Because the assignments sit inside the child loop, a
        // marker with no children is left unchanged, and every child must have a ParticleSystem.
        // The object edited here is the one ReachingTarget clones, so markers spawned afterwards
        // show the new color.
        ParticleSystem TouchPS;
        TouchPS = touchPS.GetComponent<ParticleSystem>();
        var TouchPSMain = TouchPS.main;
        for (int i = 0; i < TouchPS.transform.childCount; i++)
        {
            ParticleSystem childPS;
            childPS = TouchPS.transform.GetChild(i).gameObject.GetComponent<ParticleSystem>();

            var childPSMain = childPS.main;

            if (keycollected != 0)
            {
                var minMaxGradient = new ParticleSystem.MinMaxGradient(startcolor);
                childPSMain.startColor = minMaxGradient;
                TouchPSMain.startColor = minMaxGradient;
                ControlsMat.color = startcolor;
            }
            else
            {
                var minMaxGradient = new ParticleSystem.MinMaxGradient(touchPS_startcolor);
                childPSMain.startColor = minMaxGradient;
                TouchPSMain.startColor = minMaxGradient;
                ControlsMat.color = touchPS_startcolor;
            }
        }
    }

    void DestroyRepeatingTouchPS()
    {
        // Removes one existing marker tagged "touchPS" before a new one is spawned.
        GameObject findtouchPS = GameObject.FindGameObjectWithTag("touchPS");
        if (findtouchPS != null)
        {
            Destroy(findtouchPS);
        }

    }
    IEnumerator ReachingTarget(Vector3 touchpos)
    {
        // Waits 0.025 s, plus one more frame if the path is still being computed, and then
        // replaces the marker at the tapped point; this happens in click mode only, and only while
        // the level is not complete. The final wait merely keeps the coroutine alive until the
        // agent arrives.
        yield return new WaitForSeconds(0.025f);

        if (player.pathPending)
        {

            yield return null;
        }

        if (navneshcontrol &&
            !levelcompleted)
        {
            DestroyRepeatingTouchPS();
            Instantiate(touchPS, touchpos, Quaternion.Euler(-90, 0, 0));
        }

        yield return new WaitUntil(() => player.remainingDistance == 0);
    }

    private void AdjustPlayer()
    {
        RaycastHit raycastHit;
        Vector3 fwrd = transform.TransformDirection(Vector3.forward);
        // The ray starts 1.6 units above the feet and reaches 100 units forward.
        Vector3 raycastOrigin = transform.position + new Vector3(0, 1.6f, 0);

        if (Physics.Raycast(raycastOrigin, fwrd, out raycastHit, 100))
        {
            print("Found an object - distance: " + raycastHit.distance);
            Debug.DrawLine(raycastOrigin, raycastHit.point);
            if (raycastHit.collider.gameObject.tag == "wall" && raycastHit.distance < 2.5)
            {
                // When a "wall"-tagged object is within 2.5 units, the rotation is replaced
                // outright, so that the player's local -X axis points along the wall's surface
                // normal.
                transform.rotation = Quaternion.FromToRotation(-Vector3.right, raycastHit.normal);
            }

        }
    }

    public void EndLevel_Start()
    {
        // Requires a "diamond"-tagged object. The player turns to face it at the player's own
        // height.
        GameObject console = GameObject.FindGameObjectWithTag("diamond");
        SetPlayerLookAT(console.transform.position.x, console.transform.position.z);

        GameObject[] enemyList = GameObject.FindGameObjectsWithTag("enemy");
        // Everything is timed from the clip length. With a 4 s clip, the camera pans over 20 s,
        // the shutdown fires at 3 s, and the console recolors after 4 − 2 = 2 s.
        float clipduration = GetAnimeClip();
        foreach (GameObject enemy in enemyList)
        {
            EnemyController enemyController = enemy.GetComponent<EnemyController>();
            enemyController.PlayerUnlocking(clipduration);
        }
        StartCoroutine(AnimateCameraPanOut(clipduration * 5f));
        StartCoroutine(ConsoleMatColorChange(clipduration));

        // Invoke finds the method by its name, so this string has to match PlayConsoleShutdown.
        Invoke("PlayConsoleShutdown", (0.75f * clipduration));


    }

    void PlayConsoleShutdown()
    {
        LevelComplete.Instance.ShutDownConsole();
    }
    public void SetPlayerLookAT(float x, float z)
    {
        Vector3 desPos = new Vector3(x, transform.position.y, z);
        transform.LookAt(desPos);
    }

    float GetAnimeClip()
    {
        AnimationClip[] clips = playeranimation.runtimeAnimatorController.animationClips;

        // Falls back to 5 s when no clip is named "Unlocking"; if several clips share that name,
        // the last one wins.
        float clipduration = 5f;
        foreach (AnimationClip clip in clips)
        {
            if (clip.name == "Unlocking")
            {
                clipduration = clip.length;
            }
        }
        return clipduration;

    }

    public void EndLevel_Finish()
    {
        // Cancels the camera pan, the console recolor and any ReachingTarget coroutines still
        // running on this component.
        StopAllCoroutines();



        // With 5 levels, leveltoload values 0 to 3 return to the menu. The last level, or a
        // missing menuscript, saves Level = 4 and Complete = 1 and fades in the end panel instead.
        if (menuscript != null && MenuManager.Instance.leveltoload < MenuManager.Instance.Levels.Length - 1)
        {
            menuscript.BackToMenu();
        }
        else
        {

            PlayerPrefs.SetInt("Level", MenuManager.Instance.Levels.Length - 1);

            PlayerPrefs.SetInt("Complete", 1);
            batteryscript.EndPanelFade();

        }

    }

    public void GameOver(string type)
    {
        // Stops the agent and the footsteps and records the reason. BackToMenu runs only when
        // Start found the menu.
        playeranimation.SetBool("gameover", true);
        player.isStopped = true;
        charasound.enabled = false;
        gameover = true;
        gameoverType = type;
        if (menuscript != null)
        {
            menuscript.BackToMenu();
        }


    }
    public void Restart()
    {
        // Restart leaves the game paused. keycollected is cleared before TouchPSColor is called,
        // so the default color applies. The "flashlight" bool it sets blocks DoubleClick input for
        // as long as it stays true.
        GamePaused = true;
        gameover = levelcompleted = false;
        keycollected = 0;
        TouchPSColor(touchPS_startcolor);
        player.isStopped = false;
        playeranimation.SetBool("gameover", false);
        playeranimation.SetBool("win", false);
        playeranimation.SetBool("flashlight", true);
        // Refills the battery by resetting both its timer and its level.
        batteryscript.timer = batteryscript.batteryduration;
        batteryscript.batterylevel = 1f;

        gamerestarted = true;

        // The main camera must have a parent that carries SwipeRotateCamera; its Start is called
        // again after the yaw is zeroed.
        GameObject theParentObject = Camera.main.transform.parent.gameObject;
        SwipeRotateCamera theScr = theParentObject.GetComponent<SwipeRotateCamera>();
        theScr.currentX = 0f;
        theScr.Start();


    }

    public void StopPlayer()
    {
        // The agent is stopped only in click mode, but both modes set GamePaused, which silences
        // footsteps and halts button movement in Update.
        if (navneshcontrol)
        {
            player.isStopped = true;
            playeranimation.SetFloat("speed", 0f);
        }

        GamePaused = true;
    }

    IEnumerator AnimateCameraPanOut(float duration)
    {
        float percent = 0f;
        while (percent < 1)
        {
            // Each frame lerps from the current size rather than from a fixed start size, which
            // gives an easing curve. When percent reaches 1, the final frame sets the size exactly
            // to camerazoompan.
            percent += ((Time.deltaTime) / duration);
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, batteryscript.camerazoompan, percent);
            yield return null;
        }

    }
    IEnumerator ConsoleMatColorChange(float duration)
    {
        float percent = 0f;
        // The loop only waits duration − 2 seconds before the recolor below.
        while (percent < 1)
        {
            percent += ((Time.deltaTime) / (duration - 2f)); //console control light up

            yield return null;
        }


        GameObject[] servers = GameObject.FindGameObjectsWithTag("server");
        Material[] servermat = new Material[servers.Length];

        GameObject ConsoleGO = GameObject.FindGameObjectWithTag("diamond");
        Light consoleLight = ConsoleGO.transform.GetChild(0).gameObject.GetComponent<Light>();
        // The console's second shared material is edited directly, so every renderer using that
        // material changes. Each server, by contrast, gets its own instance through
        // Renderer.material, tinted at three times brightness.
        Material consoleMat = ConsoleGO.GetComponent<Renderer>().sharedMaterials[1];

        consoleMat.SetColor("_EmissionColor", playercolor);
        consoleMat.EnableKeyword("_EMISSION");

        for (int i = 0; i < servers.Length; i++)
        {
            servermat[i] = servers[i].GetComponent<Renderer>().material;
            Color tint = playercolor;
            servermat[i].SetColor("_EmissionColor", tint * 3f);
            servermat[i].EnableKeyword("_EMISSION");
        }

        consoleLight = GameObject.FindGameObjectWithTag("diamond").transform.GetChild(0).gameObject.GetComponent<Light>();
        consoleLight.color = playercolor;


    }
}
