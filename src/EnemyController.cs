/*
 * Patrols a NavMeshAgent back and forth between the To and From points of the parent
 * InspectionZones, pausing at each end. Its walk animation and movement sound follow the distance
 * still to travel, and PlayerUnlocking halts it and fades its glow to playercolor. Start sends the
 * first destination. LateUpdate runs one InspectionPause at a time, which waits for arrival, swaps
 * the target, waits PatrolPause seconds and calls Patrol again. Setting playerwins stops new pause
 * cycles from starting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour
{
    [HideInInspector] public NavMeshAgent enemyagent;
    private Vector3 enemyinspectpos;
    [SerializeField] private InspectionZones inspectionzone;
    public float PatrolPause = 2f;
    [HideInInspector] public Animator enemyanimation;
    /// <summary>
    /// Flipped on each arrival: true sends the next leg to From, false sends it to To.
    /// </summary>
    private bool edgeinspection;
    private bool hasReached;
    private Vector3 To,From;
    [SerializeField] AudioClip[] enemysfx;
    [SerializeField] AudioSource enemysound;

    [HideInInspector] public bool playerfound;
    PlayerController playerscript;
    [SerializeField] Material EnemyMat;
    Color32 enemycolor,playercolor;
    [SerializeField] Light enemylight;
    bool playerwins;


    private void Start()
    {
        enemyagent = GetComponent<NavMeshAgent>();
        inspectionzone = gameObject.GetComponentInParent<InspectionZones>();
        enemyanimation = GetComponent<Animator>();
        GameObject _player = GameObject.FindGameObjectWithTag("Player");

        enemycolor = new Color32(252,0,5, 255);
        playercolor= new Color32(0, 121, 255, 255);
        EnemyMat.SetColor("_EmissionColor", enemycolor);
        EnemyMat.EnableKeyword("_EMISSION");

        // Without a Player-tagged object, Start returns here, so the patrol points are never read
        // and no destination is set.
        if (_player == null) return;
        playerscript = _player.GetComponent<PlayerController>();
        To = inspectionzone.To.position;
        From = inspectionzone.From.position;
        enemyinspectpos = To;

        Patrol();
    }

    void Patrol()
    {
        if(!playerfound || !playerwins) enemyagent.SetDestination(enemyinspectpos);
    }

    private void LateUpdate()
    {
        if(!hasReached && !playerwins)
        {
            // Set before the coroutine starts so that only one InspectionPause runs; the coroutine
            // clears it after the next Patrol call.
            hasReached = true;
            StartCoroutine(InspectionPause());
        }

        enemyanimation.SetFloat("speed", enemyagent.remainingDistance);
        enemysound.mute = playerscript.sfxstate;
        // Clip choice by distance: below 0.1 the source is off, between 0.1 and 15 it uses
        // enemysfx[0], and above 15 it uses enemysfx[1]; exactly 0.1 or 15 leaves the previous
        // state.
        if (enemyagent.remainingDistance < 0.1f)
        {
            enemysound.enabled = false;
        }
        else if(enemyagent.remainingDistance > 0.1f && enemyagent.remainingDistance<15)
        {
            enemysound.clip = enemysfx[0];
            enemysound.enabled = true;
        }
        else if (enemyagent.remainingDistance > 15)
        {
            enemysound.clip = enemysfx[1];
            enemysound.enabled = true;
        }


        if (playerfound) StopEnemyMovement();
    }

    void StopEnemyMovement()
    {
        // Stopping every coroutine ends any InspectionPause in progress, and setting playerwins
        // keeps LateUpdate from starting another.
        StopAllCoroutines();
        playerwins = true;
        enemyagent.isStopped = true;
        enemyagent.ResetPath();
        enemyanimation.SetFloat("speed", 0);
        enemysound.enabled = false;
    }
    public void PlayerUnlocking(float value)
    {
        StopEnemyMovement();
        enemyanimation.SetBool("playerwin", true);
        StartCoroutine(EnemyMatColorChange(value));
    }
    IEnumerator InspectionPause()
    {
        // The brief wait lets the agent take up its new path before remainingDistance is polled
        // for 0.
        yield return new WaitForSeconds(0.1f/4);
        yield return new WaitUntil(()=>enemyagent.remainingDistance==0);
        if (playerwins) yield return null;
        edgeinspection = !edgeinspection;
        if (edgeinspection) enemyinspectpos = From;
        else enemyinspectpos = To;
        if (playerfound) yield return null;
        yield return new WaitForSeconds(PatrolPause);
        Patrol();
        hasReached = false;
    }

    IEnumerator EnemyMatColorChange( float duration)
    {
        float percent = 0;
        while (percent < 1)
        {
            // percent reaches 1 after duration-2 seconds, so a duration of 6 fades for 4 seconds;
            // meanwhile the colour swings between the two colours via PingPong over a range of
            // duration/4.
            percent += Time.deltaTime/(duration-2);
            EnemyMat.SetColor("_EmissionColor", Color32.Lerp(enemycolor, playercolor, Mathf.PingPong(Time.time *percent, duration / 4)));
            EnemyMat.EnableKeyword("_EMISSION");
            enemylight.color= Color32.Lerp(enemycolor, playercolor, Mathf.PingPong(Time.time * percent, duration / 4));
            yield return null;
        }
        EnemyMat.SetColor("_EmissionColor", playercolor);
        EnemyMat.EnableKeyword("_EMISSION");
        enemylight.color = playercolor;
        enemyanimation.SetBool("playerwin", false);
    }
}
