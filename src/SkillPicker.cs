/*
 * A pickup that grants one random skill per level. Start reads the saved list of levels whose
 * pickup was already taken. After a 0.25 s wait it finds the "level" object and hides this pickup
 * if the current level is on that list. When a layer-12 collider enters, it records the level,
 * picks one of three skills, spawns that skill's effect on the entering object, increments and
 * saves the count through SkillsManager, and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SkillPicker : MonoBehaviour
{
    [SerializeField] GameObject[] skills_PS;
    [SerializeField] int[] skillpicked;
    /// <summary>
    /// The list is the working set; the array mirrors it because PlayerPrefsX saves arrays.
    /// </summary>
    [SerializeField] List<int> skillpickedlist = new List<int>();

    LevelMonitor levelmonitor;
    void Start()
    {
        try
        {
            skillpicked = PlayerPrefsX.GetIntArray("skillspickedarray");
            skillpickedlist = skillpicked.ToList<int>();
        }
        catch (System.Exception)
        {

            // If the read fails, only the array is emptied, and the list keeps its serialized
            // contents.
            skillpicked = new int[0];
        }
        
        StartCoroutine(CheckCurrentLevel());
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 12)
        {
            SkillperLevelCheck();
            SkillSelector(other.gameObject);
        }

    }

    void SkillperLevelCheck()
    {
        // Prevents duplicate level entries; the whole list is then re-saved each time.
        if (!skillpickedlist.Contains(levelmonitor.currentLevel))
        {
            skillpickedlist.Add(levelmonitor.currentLevel);
        }

        skillpicked = skillpickedlist.ToArray();
        PlayerPrefsX.SetIntArray("skillspickedarray", skillpicked);
    }

    void SkillSelector(GameObject Player)
    {
        // The int overload of Random.Range excludes its maximum, so the result is 0, 1 or 2.
        // skills_PS must hold three effects in the same order as the switch cases.
        int skillrand = Random.Range(0, 3);
        SpawnPS(skills_PS[skillrand], Player);
        switch (skillrand)
        {
            case 0:
                SkillsManager.Instance.holdCount++;

                SkillsManager.Instance.SaveSkill("BatteryHold", SkillsManager.Instance.holdCount);
                break;

            case 1:

                SkillsManager.Instance.dashCount++;

                SkillsManager.Instance.SaveSkill("SpeedDash", SkillsManager.Instance.dashCount);
                break;

            case 2:

                SkillsManager.Instance.mkeyCount++;

                SkillsManager.Instance.SaveSkill("MasterKey", SkillsManager.Instance.mkeyCount);
                break;

        }
        Destroy(gameObject);
    }

    void SpawnPS(GameObject ps, GameObject player)
    {
        GameObject skillCollected = Instantiate(ps);
        skillCollected.transform.parent = player.transform;
        // The offset is applied in world space, after parenting, so the effect sits about 2.1
        // units above the player.
        skillCollected.transform.position = player.transform.position + new Vector3(-0.046f, 2.1f, -0.057f);
    }

    IEnumerator CheckCurrentLevel()
    {
        // levelmonitor is assigned here, so SkillperLevelCheck depends on this coroutine having
        // run.
        yield return new WaitForSeconds(0.25f);
        GameObject Level = GameObject.FindGameObjectWithTag("level");
        levelmonitor = Level.GetComponent<LevelMonitor>();

        if (skillpickedlist.Contains(levelmonitor.currentLevel))
        {
            this.gameObject.SetActive(false);
        }
    }
}
