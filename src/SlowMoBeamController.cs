/*
 * A repeating beam hazard that slows the player. Start gives the model a new Standard material,
 * records the agent's base speed, and starts Animate after a random 0.5–5 s delay. Animate ramps
 * the emission from 0 to 6 over matfadetime, enabling particles, audio and the collider past 25%,
 * then ramps it back down, disabling them past 75%; it waits 1.5 s and repeats. A layer-12
 * collider entering the trigger divides the agent's speed by 2.5–3 for onplayerduration seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlowMoBeamController : MonoBehaviour
{
    public static SlowMoBeamController Instance { get; set; }

    [SerializeField] ParticleSystem PS_Beam;
    [SerializeField] ParticleSystem PS_Distortion;


    [SerializeField] float duration;
    [SerializeField] float matfadetime;
    [SerializeField] float onplayerduration;

    [SerializeField] Color32 matcolor = new Color32(255, 0, 0, 255);
    [SerializeField] Color ModelColor;

    [SerializeField] BoxCollider Col;
    [SerializeField] AudioSource beamsfx;

    GameObject model;
    Material ModelMat;



    PlayerController playerscript;
    float oriSpeed;

    Coroutine playerSpeedRoutine;

    private void Awake()
    {
        Instance = this;

        // The first child must be the model, since AssignMat replaces that child's material.
        model = this.transform.GetChild(0).transform.gameObject;
    }
    void Start()
    {
        GameObject Player = GameObject.FindGameObjectWithTag("Player");
        playerscript = Player.GetComponent<PlayerController>();

        AssignMat();

        oriSpeed = playerscript.player.speed;


        MaterialProperty(0);

        PS_Beam.Stop();
        PS_Distortion.Stop();

        Invoke("StartSlowMoBeam", Random.Range(0.5f, 5f));

        AudioState(beamsfx);
    }

    void StartSlowMoBeam()
    {
        StartCoroutine(Animate());
    }


    void AudioState(AudioSource sfx)
    {
        sfx.mute = playerscript.sfxstate;
    }

    private void AssignMat()
    {
        Renderer renderer = model.GetComponent<Renderer>();
        // Gives this beam its own material, so emission changes do not affect other objects.
        ModelMat = renderer.material = new Material(Shader.Find("Standard"));

        Color tint = matcolor;
        ModelMat.SetColor("_EmissionColor", tint * 2f);
        ModelMat.EnableKeyword("_EMISSION");
    }
    void MaterialProperty(float intensity)
    {
        ModelMat.SetColor("_EmissionColor", ModelColor * intensity);
        ModelMat.EnableKeyword("_EMISSION");
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 12)
        {
            StopPlayerEffect();
            // Any running slowdown is cancelled first, so re-entering restarts the timer instead
            // of stacking a second one. The speed is computed from oriSpeed, so repeated hits
            // never compound: a base of 3 gives 1.0 to 1.2.
            playerSpeedRoutine = StartCoroutine(PlayerSpeed());
        }
    }

    public void StopPlayerEffect()
    {
        // Cancels without restoring the speed; the caller is left to set it.
        if (playerSpeedRoutine != null)
        {
            StopCoroutine(playerSpeedRoutine);
            playerSpeedRoutine = null;
        }
    }
    IEnumerator Animate()
    {
        var beamMain = PS_Beam.main;
        var distortionMain = PS_Distortion.main;
        float percent = 0;

        while (percent < 1)
        {
            percent += ((Time.deltaTime) / matfadetime);
            float intensity = Mathf.Lerp(0, 6, percent);
            MaterialProperty(intensity);

            // Past 25%, these calls repeat every frame, and AudioState also undoes the mute from
            // the previous cycle's fade-out.
            if (percent > 0.25f)
            {
                AudioState(beamsfx);
                PS_Beam.Play();
                PS_Distortion.Play();
                distortionMain.loop = true; beamMain.loop = true;
                Col.enabled = true;

            }
            yield return null;
        }

        percent = 0;

        while (percent < 1)
        {
            percent += ((Time.deltaTime) / matfadetime);
            float intensity = Mathf.Lerp(6, 0, percent);
            MaterialProperty(intensity);

            if (percent > 0.75f)
            {
                beamsfx.mute = true;
                distortionMain.loop = false; beamMain.loop = false;
                Col.enabled = false;
            }
            yield return null;
        }


        yield return new WaitForSeconds(1.5f);
        // Each cycle starts a fresh coroutine and lets the current one end, so the loop runs for
        // as long as this object stays active.
        StartCoroutine(Animate());
    }

    IEnumerator PlayerSpeed()
    {
        playerscript.player.speed = oriSpeed / Random.Range(2.5f, 3f);
        float percent = 0;

        while (percent < 1)
        {
            percent += ((Time.deltaTime) / onplayerduration);
            yield return null;
        }

        playerscript.player.speed = oriSpeed;
        playerSpeedRoutine = null;
    }

    private void OnDestroy()
    {
        // Restores the base speed only when a slowdown is still running at the moment of
        // destruction.
        if (playerSpeedRoutine != null) playerscript.player.speed = oriSpeed;
    }


}
