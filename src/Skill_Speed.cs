/*
 * A speed-dash button. A press cancels any slow-beam slowdown, spends and saves one charge, and
 * multiplies the agent's speed by a random factor from 1.6 to 2 for skilltime seconds while an
 * image fills. After that, the speed captured at Start is restored and the button re-enables. Like
 * the battery skill, the object hides itself when no charges are left, either at Start or once an
 * effect ends.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Skill_Speed : MonoBehaviour
{
    [SerializeField] Image filling;

    [SerializeField] SkillsManager skillmanager;

    public TextMeshProUGUI skillcount;

    [SerializeField] float skilltime = 5f;
    float skillduration;

    bool skillstart;

    PlayerController playerscript;

    /// <summary>
    /// Captured in Start, and always the value restored afterwards. With a base of 3.5, a dash runs
    /// between 5.6 and 7.0 and then returns to 3.5.
    /// </summary>
    float Ori_PSpeed;

    Button skillbtn;
    void Start()
    {
        GameObject Player = GameObject.FindGameObjectWithTag("Player");
        playerscript = Player.GetComponent<PlayerController>();
        skillduration = skilltime;
        Ori_PSpeed = playerscript.player.speed;
        skillbtn = GetComponent<Button>();
        UpdateDisplay();

        if (skillmanager.dashCount <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (skillstart)
        {
            skilltime -= Time.deltaTime;
            if (skilltime > 0)
            {
                filling.fillAmount = 1 - (skilltime / skillduration);
            }
            else
            {
                skillstart = false;
                playerscript.player.speed = Ori_PSpeed;
                filling.fillAmount = 0;
                skillbtn.interactable = true;

                if (skillmanager.dashCount <= 0)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    void UpdateDisplay()
    {
        skillcount.text = skillmanager.dashCount.ToString();
    }

    private void LateUpdate()
    {
        UpdateDisplay();

        if (!playerscript.gameover &&
                !playerscript.levelcompleted &&
                !skillstart)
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
        // StopPlayerEffect only cancels the beam's coroutine and leaves the speed as it was. The
        // assignment below then replaces the slowed value, and the cancelled coroutine can no
        // longer reset the speed mid-dash.
        if (SlowMoBeamController.Instance != null) 
        { 
        SlowMoBeamController.Instance.StopPlayerEffect();
        }


        skillmanager.dashCount--;

        skillmanager.SaveSkill("SpeedDash", skillmanager.dashCount);

        UpdateDisplay();

        skilltime = skillduration;
        skillstart = true;
        skillbtn.interactable = false;

        playerscript.player.speed = Ori_PSpeed * Random.Range(1.6f,2f);
    }
}
