/*
 * Runs a button that turns off every laser. When a collider on layer 12 enters, the player walks
 * to PlaceHolder and faces the button on arrival. The press animation then plays while GamePaused
 * is set, and when the clip ends every laser-tagged object plays LaserOff. The state is saved so
 * that LevelMonitor can call LaserOff again through Instance after a revive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserButton : MonoBehaviour
{
    PlayerController playerscript;
    LaserDetection laserdetectscript;
    [SerializeField] Transform PlaceHolder;
    Vector3 standpos;
    public static LaserButton Instance { get; set; }
    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        GameObject _player = GameObject.FindGameObjectWithTag("Player");
        playerscript = _player.GetComponent<PlayerController>();
        standpos = PlaceHolder.position;
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 12)
        {
            playerscript.player.SetDestination(standpos);
            StartCoroutine(ReachingTarget());
            playerscript.playeranimation.SetBool("button", true);
            playerscript.GamePaused = true;
            // The lasers go off when the PressButton clip ends, because the wait uses that clip's
            // length.
            float _clipduration=GetAnimeClip();
            StartCoroutine(WaitForButtonPress(_clipduration));

        }
    }
    void PlayerFaceButton()
    {
        playerscript.SetPlayerLookAT(transform.position.x,transform.position.z);
    }
    float GetAnimeClip()
    {
        AnimationClip[] clips = playerscript.playeranimation.runtimeAnimatorController.animationClips;
        // Falls back to 2.1 seconds if no clip has that name; if several match, the last one wins.
        float _clipAnimation=2.1f;
        foreach (AnimationClip anime in clips)
        {
            if (anime.name == "PressButton")
            {
                 _clipAnimation= anime.length;
            }
        }
        return _clipAnimation;
    }


    IEnumerator WaitForButtonPress(float duration)
    {
        yield return new WaitForSeconds(duration);
        playerscript.playeranimation.SetBool("button", false);
        LaserOff();
        // GamePaused stays set for half a second after the lasers go off.
        yield return new WaitForSeconds(0.5f);
        playerscript.GamePaused = false;
        PlayerPrefsX.SetBool("LasersOff", true);
    }

    public void  LaserOff()
    {
        GameObject[] _ALLlasers = GameObject.FindGameObjectsWithTag("laser");
        foreach (GameObject LaserObject in _ALLlasers)
        {
            laserdetectscript = LaserObject.GetComponent<LaserDetection>();
            laserdetectscript.laseranime.Play("LaserOff");
        }
        // Disabling the collider stops the button from firing again.
        GetComponent<BoxCollider>().enabled = false;
    }
    IEnumerator ReachingTarget()
    {
        // The brief wait lets the agent take up the new destination before remainingDistance is
        // polled for 0.
        yield return new WaitForSeconds(0.1f/4);
        yield return new WaitUntil(()=>playerscript.player.remainingDistance==0);
        PlayerFaceButton();
    }
}
