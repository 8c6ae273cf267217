/*
 * A master-key button that is interactable only while the player faces a gate and play is ongoing.
 * A press spends and saves one charge and sets keycollected to the current gate number. It then
 * disables and re-enables the first child BoxCollider of every "gates"-tagged object. After 0.5 s,
 * a coroutine restores the player's previous key count. The object hides itself whenever the count
 * reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Skill_MKey : MonoBehaviour
{

    public TextMeshProUGUI skillcount;

    [SerializeField] SkillsManager skillmanager;

    PlayerController playerscript;

    Button skillbtn;
    int mkey;
    void Start()
    {
        GameObject Player = GameObject.FindGameObjectWithTag("Player");
        playerscript = Player.GetComponent<PlayerController>();
        skillbtn = GetComponent<Button>();
        UpdateDisplay();
    }

    // Update is called once per frame
    void Update()
    {


        if (playerscript.facingGate &&
            !playerscript.gameover &&
            !playerscript.levelcompleted)
        {
            skillbtn.interactable = true;
        }
        else
        {
            skillbtn.interactable = false;
        }
    }

    public void SkillStarted()
    {
        skillmanager.mkeyCount--;
        skillmanager.SaveSkill("MasterKey", skillmanager.mkeyCount);

        // Started on the player, so the coroutine keeps running even when UpdateDisplay
        // deactivates this object at zero charges.
        playerscript.StartCoroutine(GateAction());

        // Saved after the coroutine starts, which still works, because GateAction reads mkey only
        // after its 0.5 s wait.
        mkey = playerscript.keycollected;

        playerscript.keycollected = playerscript.currentGate;

        GameObject[] mkeygates = GameObject.FindGameObjectsWithTag("gates");
        foreach (GameObject mkeygate in mkeygates)
        {
            mkeygate.GetComponentInChildren<BoxCollider>().enabled = false;
            mkeygate.GetComponentInChildren<BoxCollider>().enabled = true;
        }

        UpdateDisplay();
    }
    void UpdateDisplay()
    {
        skillcount.text = skillmanager.mkeyCount.ToString();
        if (skillmanager.mkeyCount <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    private void LateUpdate()
    {
        UpdateDisplay();
    }


    IEnumerator GateAction()
    {
        yield return new WaitForSeconds(0.5f);
        playerscript.keycollected = mkey;
    }
}
