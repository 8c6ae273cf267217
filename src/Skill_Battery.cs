/*
 * Button for the battery-hold skill. A press spends and saves one charge, then sets
 * PlayerController.batteryhold for skilltime seconds while an image fills, after which the flag
 * clears and the button re-enables. The object hides itself when no charges remain, either at
 * Start or when an effect ends. LateUpdate refreshes the count and locks the button during a game
 * over, a completed level or an active effect.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Skill_Battery : MonoBehaviour
{
    [SerializeField] Image filling;

    [SerializeField] SkillsManager skillmanager;

    public TextMeshProUGUI skillcount;

    [SerializeField]
    float skilltime = 5f;
    /// <summary>
    /// Holds the length of one use, taken from the serialized skilltime, which then serves as the
    /// countdown. With 5 s and 2 s left, the fill is 1 − 2/5 = 0.6.
    /// </summary>
    float skillduration;

    bool skillstart;

    PlayerController playerscript;

    Button skillbtn;
    void Start()
    {
        GameObject Player = GameObject.FindGameObjectWithTag("Player");
        playerscript = Player.GetComponent<PlayerController>();
        skillbtn = GetComponent<Button>();
        skillduration = skilltime;
        UpdateDisplay();

        if (skillmanager.holdCount <= 0)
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
                filling.fillAmount = 0;
                skillstart = false;
                playerscript.batteryhold = false;
                skillbtn.interactable = true;

                if (skillmanager.holdCount <= 0)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    void UpdateDisplay()
    {
        skillcount.text = skillmanager.holdCount.ToString();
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
        // The count is saved as soon as it is spent, before the effect runs.
        skillmanager.holdCount--;

        skillmanager.SaveSkill("BatteryHold", skillmanager.holdCount);

        UpdateDisplay();

        skilltime = skillduration;
        skillstart = true;
        playerscript.batteryhold = true;
        skillbtn.interactable = false;
    }
}
