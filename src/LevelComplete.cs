/*
 * Completes a level when a collider on layer 12 reaches the console. It silences the battery
 * sound, sends the player to placeholder, then on arrival starts the win animation and saves
 * progress. The console plays its first clip from Start, and ShutDownConsole switches to the
 * second clip with looping off. LateUpdate keeps the mute setting in line with the player's every
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelComplete : MonoBehaviour
{
    [SerializeField] Transform placeholder;
    [SerializeField] AudioSource consolesfx;
    [SerializeField] AudioClip[] consolesounds;
    PlayerController playerscript;
    public static LevelComplete Instance { get; set; }
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        GameObject _player = GameObject.FindGameObjectWithTag("Player");
        playerscript = _player.GetComponent<PlayerController>();
        consolesfx.clip = consolesounds[0];
        consolesfx.Play();
    }

    private void OnTriggerEnter(Collider other)
    {
        if( other.gameObject.layer == 12)
        {
            playerscript.levelcompleted = true;
            playerscript.batteryscript.batterysfx.enabled = false;
            playerscript.player.SetDestination(placeholder.position);
           
            StartCoroutine(ReachingTarget());
        }
    }
    void AudioState(AudioSource sfx) => sfx.mute = playerscript.sfxstate;
    public void ShutDownConsole()
    {
        consolesfx.Stop();
        consolesfx.clip = consolesounds[1];
        consolesfx.Play();
        consolesfx.loop = false;
    }

    private void LateUpdate()
    {
        AudioState(consolesfx);
    }

    IEnumerator ReachingTarget()
    {
        // The brief wait lets the agent take up the new destination before remainingDistance is
        // polled for 0.
        yield return new WaitForSeconds(0.1f/4);
        yield return new WaitUntil(()=>playerscript.player.remainingDistance==0);
        playerscript.playeranimation.SetBool("win", true);
        UpdateLevel();
    }

    void UpdateLevel()
    {
        int _SavedLevelID = PlayerPrefs.GetInt("Level");
        GameObject _level = GameObject.FindGameObjectWithTag("level");
        LevelMonitor levelscript = _level.GetComponent<LevelMonitor>();
        // The unlocked level only moves forward: replaying level 1 with 3 saved leaves 3, while
        // finishing level 3 with 3 saved stores 4.
        if (levelscript.currentLevel >= _SavedLevelID) 
            PlayerPrefs.SetInt("Level", levelscript.currentLevel+1);
        // Clearing these keys means a later revive neither turns lasers off nor reopens gates from
        // this level's progress.
        PlayerPrefsX.SetBool("LasersOff", false);
        PlayerPrefs.SetInt("currentGate", 0);

    }
}
