/*
 * Tests skills and level progress, which are saved in PlayerPrefs. Saved clears the prefs, marks
 * the first launch done so that one Play starts the level, sets the picked-skills string and any
 * given ints, and starts a new Host to read them. Pref and Anim are short readers for a saved int
 * and an animator flag.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

public class ProgressTests
{
    static Host Saved(string skills, params (string, int)[] prefs)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("firstLaunch", 1);
        PlayerPrefs.SetString("skillspickedarray", skills);
        foreach (var (k, v) in prefs) PlayerPrefs.SetInt(k, v);
        return new Host();
    }

    static int Pref(string k) => PlayerPrefs.GetInt(k);
    static bool Anim(string o, string p) => Play.Find(o).GetComponent<Animator>().GetBool(p);

    [Fact]
    public void SkillPickupGivesOneSkillOncePerLevel()
    {
        var host = Play.InLevel();
        var pick = Play.Find("SkillPickup");
        Play.Do(host, "tap -8 0", "wait 3");
        var s = SkillsManager.Instance;
        // The pickup grants exactly one of the three skills, and each count is mirrored in its
        // pref.
        Assert.Equal(1, s.holdCount + s.dashCount + s.mkeyCount);
        Assert.Equal((s.holdCount, s.dashCount, s.mkeyCount), (Pref("BatteryHold"), Pref("SpeedDash"), Pref("MasterKey")));
        Assert.True(pick == null);
        // The picked-skills string records level 0, so after a death and Retry the skill pickup
        // stays gone while the battery pickup returns.
        Assert.Equal("0", PlayerPrefs.GetString("skillspickedarray"));
        Play.Do(host, "wait 60");
        Assert.Contains("menu \"Retry\"", host.Look());
        Play.Do(host, "click Play", "wait 12");
        Assert.Null(Play.Find("SkillPickup"));
        Assert.NotNull(Play.Find("BatteryPickup"));
    }

    [Fact]
    public void SkillsBatteryHoldSpeedDashMasterKey()
    {
        var host = Saved("", ("BatteryHold", 1), ("SpeedDash", 1), ("MasterKey", 1));
        Play.Do(host, "click Play", "wait 12", "click SkillBattery");
        var b = BatteryController.Instance;
        var t = b.timer;
        // Using the battery skill spends its count and pref and holds the timer for about 5 s: it
        // is unchanged at 4.9 s and lower by 5.4 s.
        Assert.Equal((0, 0), (SkillsManager.Instance.holdCount, Pref("BatteryHold")));
        Play.Do(host, "wait 4.9");
        Assert.Equal(t, b.timer);
        Play.Do(host, "wait 0.5");
        Assert.True(b.timer < t);
        Assert.Equal("SkillBattery is not on screen", host.Run("click SkillBattery"));

        var agent = Play.Player.player;
        var beam = Play.Find("SlowMoBeam").GetComponent<BoxCollider>();
        Play.Do(host, "tap -6 -3", "wait 2");
        Play.Until(host, () => beam.enabled);
        Play.Until(host, () => !beam.enabled);
        Play.Do(host, "tap -12 -4");
        Play.Until(host, () => agent.speed < 3.5f);
        // Assumes a base speed of 3.5. The beam slows the player to between 3.5/3 and 3.5/2.5.
        Assert.InRange(agent.speed, 3.5f / 3, 3.5f / 2.5f);
        Play.Do(host, "click SkillSpeed", "tap -9 -1");
        var dash = agent.speed;
        // The dash, used while slowed, sets speed between 1.6 and 2 times the base. It lasts past
        // 4.5 s and ends by 5.1 s, back at 3.5.
        Assert.InRange(dash, 3.5f * 1.6f, 3.5f * 2);
        Play.Do(host, "wait 4.5");
        Assert.Equal((dash, 0, 0), (agent.speed, SkillsManager.Instance.dashCount, Pref("SpeedDash")));
        Play.Do(host, "wait 0.6");
        Assert.Equal(3.5f, agent.speed);
        Assert.Equal("SkillSpeed is not on screen", host.Run("click SkillSpeed"));

        // The key skill cannot be pressed until the player stands at the gate; used there, it
        // opens Gate1 and spends its count.
        Assert.Equal("SkillKey is not interactable", host.Run("click SkillKey"));
        Play.Do(host, "tap 12 -3", "wait 6.5", "tap 12 7", "wait 2", "click SkillKey", "wait 4.5");
        Assert.Equal((0, 0), (SkillsManager.Instance.mkeyCount, Pref("MasterKey")));
        Assert.Equal(-5, Play.Find("Gate1").transform.position.y, 1);
        Assert.Equal(0, Play.Player.keycollected); // the master key is only lent for that gate
        Assert.Equal("SkillKey is not on screen", host.Run("click SkillKey"));
    }

    [Fact]
    public void CompleteLevelOneAtTheConsole()
    {
        var host = Play.InLevel("tap -2 -8", "wait 3");
        var ads = Advertisement.shownCount;
        var light = Play.Find("ConsoleLight").GetComponent<Light>();
        Play.Do(host, "tap -4 -14", "wait 5");
        // The tap toward -4, -14 stops at the console at -4, 0, -11, where the player and enemy
        // play their win animations.
        Assert.Equal(new Vector3(-4, 0, -11), Play.Player.transform.position);
        Assert.True(Play.Player.playeranimation.GetBool("win"));
        Assert.True(Anim("Enemy", "playerwin"));
        Play.Do(host, "wait 4");
        // After 4 s the console light turns to this colour, the console's emission matches it,
        // Level is saved as 1, the Next menu shows and one more ad has been shown.
        Assert.Equal((Color)new Color32(0, 121, 255, 255), light.color);
        Assert.Equal(light.color, Play.Find("Console").GetComponent<Renderer>().sharedMaterials[1].GetColor("_EmissionColor"));
        Assert.Equal(1, Pref("Level"));
        Assert.Contains("menu \"Next\"", host.Look());
        Assert.Equal(ads + 1, Advertisement.shownCount);
        Play.Do(host, "click Play", "wait 12");
        Assert.Equal(1, GameObject.FindGameObjectWithTag("level").GetComponent<LevelMonitor>().currentLevel);
    }

    [Fact]
    public void FinishLastLevelShowsEndingThenMenu()
    {
        var host = Saved("", ("Level", 1));
        Play.Do(host, "click Levels", "click Level2", "wait 12", "tap 0 8", "wait 8");
        // Finishing the last level sets Complete to 1 and loads scene 1, where the character is
        // surprised 3 s later. Menu then returns to scene 0 with both levels open.
        Assert.Equal((1, 1), (Pref("Complete"), SceneManager.GetActiveScene().buildIndex));
        Assert.False(Anim("Character", "surprise"));
        Play.Do(host, "wait 3");
        Assert.Equal(new Vector3(6, 0, 0), Play.Find("Character").transform.position);
        Assert.True(Anim("Character", "surprise"));
        Play.Do(host, "click Menu", "wait 1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Play.Open("Level1") && Play.Open("Level2"));
    }

    [Fact]
    public void Rule_SkillPickupHiddenOnLevelAlreadyTakenOn()
    {
        // The picked-skills string holds comma-separated level indices: "1" leaves level 0's
        // pickup in place, and "1,0" removes it.
        var host = Saved("1");
        Play.Do(host, "click Play", "wait 12");
        Assert.NotNull(Play.Find("SkillPickup"));
        host = Saved("1,0");
        Play.Do(host, "click Play", "wait 12");
        Assert.Null(Play.Find("SkillPickup"));
        Assert.NotNull(Play.Find("BatteryPickup"));
    }

    [Fact]
    public void Rule_CompletingEarlierLevelKeepsSavedLevel()
    {
        var host = Saved("", ("Level", 1));
        Play.Do(host, "click Levels", "click Level1", "wait 12", "tap -2 -8", "wait 3", "tap -4 -14", "wait 9");
        Assert.True(Play.Player.levelcompleted);
        // Completing Level1 while Level is already 1 leaves Level at 1 and both levels open.
        Assert.Equal(1, Pref("Level"));
        Assert.True(Play.Open("Level1") && Play.Open("Level2"));
    }
}
