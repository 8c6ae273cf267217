/*
 * Opens a gate by sliding its parent down to DoorDepth once the player's keycollected reaches
 * gatenum. Awake tints the parent to the colour of the key with the same number. Entering the
 * trigger records this gate on the PlayerController and calls OpenGate. OpenGate saves the gate
 * number, starts the slide and destroys keys with a matching number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GateController : MonoBehaviour
{
    PlayerController playerscript;
    public int gatenum;
    NavMeshObstacle gateobstacle;
    GameObject gate;

    [SerializeField] float DoorDepth= -5;
    [SerializeField] float duration = 4;
    public static GateController Instance { get; set; }
    private void Awake()
    {
        gate = transform.parent.gameObject;
        gateobstacle = GetComponentInParent<NavMeshObstacle>();
        MatchKeyColor();
    }

    private void Start()
    {
        GameObject _player = GameObject.FindGameObjectWithTag("Player");
        playerscript = _player.GetComponent<PlayerController>();
        Instance = this;
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == 12)
        {
           playerscript.facingGate = true;
           playerscript.currentGate= gatenum;
           OpenGate();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 12) playerscript.facingGate = false;

    }
    public void OpenGate()
    {
        // Gates open by order, not by exact match: with keycollected at 3, gates numbered 1, 2 and
        // 3 all open.
        if (playerscript.keycollected >= gatenum)
        {

            // Saved so that LevelMonitor can restore keycollected after a revive and reopen the
            // gates.
            PlayerPrefs.SetInt("currentGate", gatenum);
            Vector3 NewPos = transform.parent.gameObject.transform.position;
            NewPos.y = DoorDepth;
            StartCoroutine(Animate(duration, NewPos));

            GameObject[] _keys = GameObject.FindGameObjectsWithTag("key");

            foreach(GameObject _key in _keys)
            {
                if (_key == null) return;
                KeyPicker _keypicker= _key.GetComponent<KeyPicker>();
                if(gatenum==_keypicker.keynum)Destroy(_key);
            }
        }
    }

    void MatchKeyColor()
    {
        GameObject[] _keys = GameObject.FindGameObjectsWithTag("key");
        foreach (GameObject _key in _keys)
        {
            KeyPicker _keypicker = _key.GetComponent<KeyPicker>();
            if (_keypicker.keynum == gatenum)
            {
                Renderer _keyrender = gate.GetComponent<Renderer>();
                _keyrender.material = new Material(Shader.Find("Standard"));
                _keyrender.material.color = _keypicker.keycolor;
                // The emission is the key colour doubled, so the gate glows brighter than its base
                // colour.
                _keyrender.material.SetColor("_EmissionColor", _keypicker.keycolor * 2);
                _keyrender.material.EnableKeyword("_EMISSION");
                break;
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Vector3 To = transform.parent.gameObject.transform.position;
        Vector3 From = To;

        From.y = DoorDepth;
        Gizmos.DrawLine(To, From);
    }


    IEnumerator Animate(float duration, Vector3 target)
    {
        float percent = 0;
        while (percent < 1)
        {
            // Each frame lerps from the current position with a growing percent, so the gate eases
            // toward the target and arrives once percent reaches 1, after about duration seconds.
            percent += Time.deltaTime/duration;
            gate.transform.position = Vector3.Lerp(gate.transform.position, target, percent);
            yield return null;
            // The obstacle is turned off after the first frame of movement, so agents can plan
            // paths through the opening.
            gateobstacle.carving = false;
            gateobstacle.enabled = false;
        }
    }
}
