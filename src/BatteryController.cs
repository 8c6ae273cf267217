using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Charge is a timer counting down from batteryduration. It is shown as a 0..1 fill and drives the
/// light brightness.
/// </summary>
public class BatteryController : MonoBehaviour
{
    public static BatteryController Instance { get; set; }

    [SerializeField] private Image batteryfill_image;
    [SerializeField] private GameObject UI_SkipPan;
    [SerializeField] private Animator leveltxtanime, batterypulseanime;
    [SerializeField] private TextMeshProUGUI leveltxt;

    [SerializeField] private Color normal = Color.white;

    [SerializeField] private Color low = Color.red;
    public float batteryduration = 30f;

    /// <summary>
    /// batterylevel = timer / batteryduration, so 12 s left of 30 gives 0.4.
    /// </summary>
    [HideInInspector] public float timer, batterylevel = 1f, lightintensity = 0.8f;
    public Light directLight;
    private bool firstlowbattery = false;
    private bool pausegame = true;
    private PlayerController playerscript;

    /// <summary>
    /// Orthographic size the intro pan zooms to at the target.
    /// </summary>
    [Range(2.4f, 10f)] public float camerazoompan = 2.4f;
    public AudioSource batterysfx;
    public GameObject TransPanel, EndingPanel;

    private GameObject cameraParent, player;
    private SwipeRotateCamera camfollowscript;

    //set the instance of this variable as soon as it runs in hierarchy
    private void Awake()
    {
        // Set in Awake so other scripts can reach Instance from Start on.
        Instance = this;
    }

    private void Start()
    {
        timer = batteryduration;  //first time frame will get batteryduration value
        batteryfill_image.color = normal;
        batteryfill_image.fillAmount = batterylevel = timer / batteryduration;

        //also storing camera parent cuz I put it to move the parent object of camera instead of camera
        cameraParent = Camera.main.gameObject.transform.parent.gameObject;
        //getting script from camera that follows / stops following the player
        camfollowscript = cameraParent.GetComponent<SwipeRotateCamera>();

        player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            //stoing the script that follows / stops following the player
            playerscript = player.GetComponent<PlayerController>();
        }
        else
        {
            Debug.LogWarning("Battery Controller Script Missing Reference");
        }

        // Mobile players get 0.6 and the editor 0.4. Other platforms keep the serialized 0.8.
        // lightintensity is the level the light returns to after low battery.
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            directLight.intensity = lightintensity = 0.6f;
        }
        //puting light intensity for android, iphone or super fast devices
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            directLight.intensity = lightintensity = 0.4f;
        }
    }

    private void BatteryPercentage()
    {
        //getting batterylevel in gradient forms so we can produce a battery meter by hand (bars, gradinents)
        batterylevel = timer / batteryduration;
        // The bar only updates while the level is non-negative. A timer pushed below zero by arc
        // hits leaves the bar at its last value.
        if (batterylevel >= 0f && !playerscript.gameover && !playerscript.levelcompleted && !playerscript.batteryhold)
        {
            batteryfill_image.fillAmount = batterylevel; //fill it as soon as we gather battery
            BatteryColor(batterylevel);                 //changing color as battery becomes 0
        }
    }

    private void BatteryColor(float batteryL)
    {
        // firstlowbattery means the level has been below 0.3 at least once. Only then does rising
        // above 0.3 restore the colour, light and sound. A level of exactly 0.3 matches neither
        // branch.
        if (batteryL > 0.3f && firstlowbattery)               //checking to reset normal color after low battery while refilling!...
        {
            batteryfill_image.color = normal;                  //normal/white battery color every  .3f's and odd below
            // Eases the light back over several frames instead of snapping.
            if (directLight.intensity != lightintensity)       //maintains the normal brightness...
            {
                directLight.intensity =
                    Mathf.Lerp(directLight.intensity, lightintensity, Time.deltaTime); //bulb intensity back to normal
            }
            batterysfx.enabled = false;   //disabling battery sound!!...
            batterypulseanime.SetBool("pulse", false);//removing pulse animation
        }
        else if (batteryL < 0.3f && batteryL > 0f && !playerscript.gameover && !playerscript.levelcompleted)
        {
            firstlowbattery = true;//to confirm the battery colring changing rule!...
            // Colour ping-pongs toward red while the light dims. The factor
            // deltaTime*(1-level)/timer grows as time runs out. At 60 fps with 6 s of 30 left
            // (level 0.2) it is 0.0167*0.8/6 ≈ 0.0022 per frame.
            batteryfill_image.color = Color.Lerp(normal, low,
                Mathf.PingPong(Time.time,
                    Mathf.Lerp
                        (1, .1f,
                            Time.deltaTime * (1 - batteryL) / timer)));
            directLight.intensity = Mathf.Lerp(directLight.intensity, 0, Time.deltaTime * (1 - batteryL) / timer);
            batterypulseanime.SetBool("pulse", true);           //pulse Batter animation!..
          
            batterysfx.enabled = true; //every low situation battery pulse gets acitvated!..
        }

        // These bands run after the block above and can override its pulse flag. Pulsing toggles
        // on and off as the level falls from 0.75 to 0.3. Exact edges such as 0.5 leave the flag
        // unchanged.
        if (batteryL > 0.6f && batteryL < 0.75f)
        {
            batterypulseanime.SetBool("pulse", true);
        }
        else if (batteryL > 0.5f && batteryL < 0.6f)
        {
            batterypulseanime.SetBool("pulse", false);
        }
        else if (batteryL > 0.4f && batteryL < 0.5f)
        {
            batterypulseanime.SetBool("pulse", true);
        }
        else if (batteryL > 0.3f && batteryL < 0.4f)
        {
            batterypulseanime.SetBool("pulse", false);
        }
    }

    private void Update()
    {
        // Checked every frame so the sound follows the player's sfx setting.
        batterysfx.mute = playerscript.sfxstate;

        //create a battery countdown based on battery duration run as per sencond
        if (timer > 0f &&
            !playerscript.GamePaused && !playerscript.batteryhold && !playerscript.levelcompleted &&
            !playerscript.gameover)
        {
            // Drains one second of charge per second of scaled game time, and only during active
            // play.
            timer -= Time.deltaTime;
            BatteryPercentage();
        }
        else if (playerscript.gameover || playerscript.levelcompleted)
        {
            batterysfx.enabled = false;
            batterypulseanime.SetBool("pulse", false);
        }
        else
        {
            // Even when paused, held or empty, the display still refreshes, so a refill shows at
            // once.
            BatteryPercentage();
        }
    }

    /// <summary>
    /// Fades the panel from its current colour to transparent over about 1.5 s, then runs the intro
    /// camera pan.
    /// </summary>
    public void PanelFadeIn()              //Lerping effect to open Black Panel!...
    {
        TransPanel.SetActive(true);
        var panelcomponent = TransPanel.GetComponent<Image>(); //getting component from image!...

        StartCoroutine(AnimatePanel(panelcomponent, 1.5f, new Color32(0, 0, 0, 0), true,
            false)); //AnimatePanel is our return type function name!...
    }

    public void PanelFadeOut()
    {
        TransPanel.SetActive(true);
        TransPanel.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
    }


    /// <summary>
    /// Fades to black over 1 s, then loads scene build index 1.
    /// </summary>
    public void EndPanelFade()
    {
        EndingPanel.SetActive(true);
        var panelcomponent = EndingPanel.GetComponent<Image>();

        StartCoroutine(AnimatePanel(panelcomponent, 1f, new Color32(0, 0, 0, 255), false, true));
    }

    /// <summary>
    /// Each frame lerps from the current colour with a growing t, so the fade eases out and ends
    /// once percent reaches 1. With 1.5 s at 60 fps that is about 90 frames. Unscaled time keeps it
    /// running when timeScale is 0.
    /// </summary>
    private IEnumerator AnimatePanel(Image Panel, float duration, Color32 targetColor, bool begin, bool end)
    {
        leveltxt.text = "Town " + (MenuManager.Instance.leveltoload + 1);
        leveltxtanime.Play("LevelTextStart");

        var percent = 0f;
        while (percent < 1f)
        {
            //frame based lerp and rate of change will come from out side...
            percent += Time.unscaledDeltaTime / duration;         //exponential change to lerp];
            Panel.color = Color32.Lerp(Panel.color, targetColor, percent);
            yield return null;
        }

        // Intro path: flashlight off, skip button shown, camera pans to the "target" object and
        // then back.
        if (begin)
        {
            playerscript.playeranimation.SetBool("flashlight", false);
            UI_SkipPan.SetActive(true);

            StartCoroutine(AnimateCameraPan(5f, GameObject.FindGameObjectWithTag("target").transform.localPosition,
                camerazoompan,
                true));
        }

        if (end) StartCoroutine(LoadYourAsyncScene());
    }

    /// <summary>
    /// state true pans to pos, waits 1 s, then chains a 2 s pan back to the player at size 2.4.
    /// state false ends the sequence and returns control to the player.
    /// </summary>
    private IEnumerator AnimateCameraPan(float duration, Vector3 pos, float orthoSize, bool state)
    {
        //stop the script for following the player
        camfollowscript.enabled = false;

        var percent = 0f;
        while (percent < 1f)
        {
            //frame based lerp and rate of change will come from out side...
            percent += Time.deltaTime / duration;
            //changing parent position which have camera as its child
            cameraParent.transform.position = Vector3.Lerp(cameraParent.transform.position, pos, percent);
            //as the camera is child of the parent object it will also zoom in u know :)
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, orthoSize, percent);

            yield return null;
        }

        //we can call the AnimateCameraPan by duplicating it... but cuz we don't need to write a lot :) 
        if (state)
        {
            yield return new WaitForSeconds(1f);

            StartCoroutine(AnimateCameraPan(2f, player.transform.position, 2.4f, false));
        }
        else
        {
            UI_SkipPan.SetActive(false);
            //start the script for following the player again
            camfollowscript.enabled = true;
            // Unpausing here is what lets the battery start draining after the intro.
            playerscript.GamePaused = false;
        }
    }

    public void SkipCameraPan()
    {
        // Stops any running fade or pan on this component so the 1 s return pan never competes
        // with another.
        StopAllCoroutines();
        StartCoroutine(AnimateCameraPan(1f, player.transform.position, 2.4f, false));
    }

    private IEnumerator LoadYourAsyncScene()
    {
        var asyncLoad = SceneManager.LoadSceneAsync(1);
        while (!asyncLoad.isDone) yield return null;
    }
}
