/*
 * Restores level state after a revive and adds seasonal decorations. Start stops if there is no
 * menu-tagged object; otherwise it caches the menu and player and decorates on one fixed calendar
 * day. When MenuManager.revive is set, CheckStatus waits a quarter second, turns lasers off if
 * they were saved off, and restores keycollected from the saved gate. It then calls OpenGate on
 * every gate and clears revive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelMonitor : MonoBehaviour
{
    public int currentLevel;
    PlayerController playerscript;
    MenuManager menuscript;
    void Start()
    {
        GameObject _mainmenu = GameObject.FindGameObjectWithTag("menu");
        if (_mainmenu == null) return;
        menuscript = _mainmenu.GetComponent<MenuManager>();

        GameObject _player = GameObject.FindGameObjectWithTag("Player");
        playerscript = _player.GetComponent<PlayerController>();

       if(System.DateTime.Now.Month == 12)
        {
            if(System.DateTime.Now.Day == 15)
            {
                XmasTime();
            }
        }

        if (!menuscript.revive) return;
        StartCoroutine(CheckStatus());
        
    }

    void XmasTime()
    {
        if (MenuManager.Instance == null) return;
        Instantiate(MenuManager.Instance.PS_Snow);
        GameObject[] _trees = GameObject.FindGameObjectsWithTag("tree");
        foreach (GameObject _tree in _trees)
        {
            // The tree's own children are hidden, and the festive tree is created as a new child
            // in their place.
            for(int i = 0; i < _tree.transform.childCount; i++) _tree.transform.GetChild(i).gameObject.SetActive(false);
           Instantiate(MenuManager.Instance.XmasTree,_tree.transform);
        }
    }

    void CheckLaser()
    {
        print("Laser State: " + PlayerPrefsX.GetBool("LasersOff"));
        if (PlayerPrefsX.GetBool("LasersOff"))
        {
            if (LaserButton.Instance == null) return;
            LaserButton.Instance.LaserOff();
        }
    }
    void CheckGates()
    {
        // keycollected takes the last opened gate's number, so OpenGate reopens that gate and
        // every lower-numbered one.
        playerscript.keycollected= PlayerPrefs.GetInt("currentGate");
        print("Key Collected: " + PlayerPrefs.GetInt("currentGate"));
        GameObject[] _gates = GameObject.FindGameObjectsWithTag("gates");
        foreach(GameObject _gate in _gates)
        {
            GateController gatescript = _gate.GetComponent<GateController>();
            gatescript.OpenGate();
        }
    }
    
    IEnumerator CheckStatus()
    {
        // The delay lets other objects' Start methods run first, since the lasers' animators and
        // each gate's player reference are set there.
        yield return new WaitForSeconds(0.25f);
        CheckLaser();
        CheckGates();
        menuscript.revive = false;
    }
}
