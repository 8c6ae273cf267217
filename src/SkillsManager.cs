/*
 * Holds the three skill counts, which are loaded from PlayerPrefs in Start (0 when nothing is
 * saved) and written back through SaveSkill. Instance is set in Awake, so other scripts can reach
 * it. Update activates each skill button whenever its count is positive but never deactivates one,
 * because the buttons hide themselves.
 */
using UnityEngine;

public class SkillsManager : MonoBehaviour
{
    public static SkillsManager Instance { get; set; }

    public int mkeyCount;
    public int holdCount;
    public int dashCount;
    [SerializeField] GameObject SpeedSkill;
    [SerializeField] GameObject BatterySkill;
    [SerializeField] GameObject MkeySkill;

    void Awake()
    {
        Instance = this;

    }

    void Start()
    {
        mkeyCount = PlayerPrefs.GetInt("MasterKey");
        holdCount = PlayerPrefs.GetInt("BatteryHold");
        dashCount = PlayerPrefs.GetInt("SpeedDash");
    }

    public void SaveSkill(string skill, int skillcount)
    {
        PlayerPrefs.SetInt(skill, skillcount);
    }

    // Update is called once per frame
    void Update()
    {
        if (mkeyCount > 0)
        {
            MkeySkill.SetActive(true);
        }
        if (holdCount > 0)
        {
            BatterySkill.SetActive(true);
        }
        if (dashCount > 0)
        {
            SpeedSkill.SetActive(true);
        }
    }
}
