/*
 * Tests the main menu and the pause flow as a user would click through them. Each test builds a
 * fresh game through Play and checks the panels, buttons, saved prefs and game state that result.
 * B returns a button's GameObject from Scenes.Buttons, and Shown lists the names of the active
 * panels among the first four children of Scenes.Panels.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuFlowTests
{
    static GameObject B(string name) => Scenes.Buttons[name].button;
    static string Text(string name) => Play.Find<TextMeshProUGUI>(name).text;
    static float Timer => BatteryController.Instance.timer;
    static string[] Shown() => Enumerable.Range(0, 4).Select(i => Scenes.Panels.transform.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name).ToArray();

    [Fact]
    public void SkipIntroPan()
    {
        // The first Play opens the help prompt and the second starts the intro. Skip is pressed 4
        // s in, and 1.1 s later the rig sits on the player and swipe control is on.
        Play.Start("click Play", "click Play", "wait 4", "click Skip", "wait 1.1");
        Assert.False(B("Skip").activeSelf);
        Assert.False(Play.Player.GamePaused);
        Assert.True(Play.Find<SwipeRotateCamera>("CameraRig").enabled);
        Assert.Equal(Play.Player.transform.position, Play.Find("CameraRig").transform.position);
    }

    [Fact]
    public void PauseResumeAndQuit()
    {
        var host = Play.InLevel("key Escape");
        var t = Timer;
        Play.Do(host, "wait 2");
        Assert.Contains("menu \"Resume\"", host.Look());
        // While paused, timeScale is 0 and the battery timer does not move during a 2 s wait.
        Assert.Equal((0f, t), (Time.timeScale, Timer));
        // In the pause menu the Play button shows "Resume" and resumes the game; the timer drains
        // again afterwards.
        Play.Do(host, "click Play", "wait 3");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Play.Player.GamePaused);
        Assert.True(Timer < t);
        Play.Do(host, "click Pause", "wait 1");
        Assert.Contains("menu \"Resume\"", host.Look());
        // Escape pressed while already paused opens the quit prompt, and Quit sets host.Quit.
        Play.Do(host, "key Escape");
        Assert.True(Scenes.QuitPrompt.activeSelf);
        Play.Do(host, "click Quit");
        Assert.True(host.Quit);
    }

    [Fact]
    public void RetryPlaysLevelAgainFromStart()
    {
        var host = Play.InLevel("tap 8 0", "wait 3");
        var level = GameObject.FindGameObjectWithTag("level");
        // Tapping 8, 0 collects the battery pickup. Waiting 62 s then empties the battery, which
        // brings up the Retry menu.
        Assert.Null(Play.Find("BatteryPickup"));
        Play.Do(host, "wait 62");
        Assert.Contains("menu \"Retry\"", host.Look());
        Play.Do(host, "click Play", "wait 3");
        Assert.Equal(Vector3.zero, Play.Player.transform.position);
        Assert.Equal(BatteryController.Instance.batteryduration, Timer);
        // Retry loads the level again: the old level object is destroyed, the pickup is back, the
        // timer is full and the player is at the origin.
        Assert.True(level == null);
        Assert.NotNull(Play.Find("BatteryPickup"));
        // The 3 s and then 9 s waits add up to the 12 s intro, after which the game is no longer
        // paused.
        Play.Do(host, "wait 9");
        Assert.False(Play.Player.GamePaused);
    }

    [Fact]
    public void LevelsPanelOpensUnlockedLevelsOnly()
    {
        var host = Play.Start("click Levels", "click Level1");
        Assert.True(Play.Open("Level1"));
        Assert.False(Play.Open("Level2"));
        // Run returns a message instead of "" when the button cannot be pressed.
        Assert.Equal("Level2 is not interactable", host.Run("click Level2"));
        PlayerPrefs.SetInt("Level", 1);
        // A new Host starts the game again so that it reads the raised Level pref and unlocks
        // Level2.
        host = new Host();
        Play.Do(host, "click Levels");
        Assert.True(Play.Open("Level1") && Play.Open("Level2"));
        Play.Do(host, "click Level1", "wait 12");
        // currentLevel counts from 0, so the Level1 button gives 0 and the text "Town 1".
        Assert.Equal(0, GameObject.FindGameObjectWithTag("level").GetComponent<LevelMonitor>().currentLevel);
        Assert.Contains("level text \"Town 1\"", host.Look());
        Assert.False(Play.Player.GamePaused);
    }

    [Fact]
    public void SettingsApplyAndAreReadBack()
    {
        var host = Play.Start("click Settings", "choose Quality 2", "choose Sensitivity 3", "click Music", "click Sound");
        // Quality index 2 in the dropdown sets quality level 3.
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal((2, 3), (PlayerPrefs.GetInt("S_Quality"), PlayerPrefs.GetInt("S_Sensitivity")));
        Assert.True(Scenes.Music.mute && Scenes.Sound.mute && Play.Player.sfxstate);
        // Each row gives a control mode with its navmesh and mixed flags, whether the camera
        // button and sensitivity slider show, and whether the direction buttons show. Mode 1 runs
        // last, so it is the one left saved.
        foreach (var (m, nav, mixed, cam, navi) in new[] { (2, false, false, true, true), (0, true, false, false, false), (1, true, true, true, false) })
        {
            Play.Do(host, "choose Controls " + m);
            Assert.Equal((nav, mixed), (Play.Player.navneshcontrol, Play.Player.mixedcontrol));
            Assert.Equal((cam, navi, cam), (B("CameraButton").activeSelf, B("Forward").transform.parent.gameObject.activeSelf, Scenes.Sensitivity.gameObject.activeSelf));
            Assert.Equal(m, PlayerPrefs.GetInt("S_Controls"));
        }
        // The first pass checks the live session. The second starts a new Host so that every value
        // is read back from prefs.
        for (var i = 0; i < 2; i++)
        {
            if (i == 1) Play.Do(host = new Host(), "click Settings");
            Assert.Equal(3f, Play.Find<SwipeRotateCamera>("CameraRig").sensitivity);
            Assert.Equal("3", Text("SensitivityText"));
            Assert.Equal((2, 1), (Scenes.Quality.value, Scenes.Controls.value));
            Assert.True(Play.Player.mixedcontrol && B("CameraButton").activeSelf);
        }
    }

    [Fact]
    public void ResetRestoresStart()
    {
        Play.Start("click Settings", "choose Quality 2", "choose Controls 2", "choose Sensitivity 3", "click Play");
        PlayerPrefs.SetInt("Level", 1);
        var host = new Host();
        // Clicking Play goes straight into the level here, since the earlier game already passed
        // the help prompt. Reset is reached through the pause menu.
        Play.Do(host, "click Play", "wait 12", "key Escape", "wait 1", "click Settings", "click Reset");
        // Reset deletes Level and firstLaunch, locks Level2 again, sets the dropdowns and slider
        // back to their first values and returns to the main menu.
        Assert.False(PlayerPrefs.HasKey("Level") || PlayerPrefs.HasKey("firstLaunch"));
        Assert.True(Play.Open("Level1"));
        Assert.False(Play.Open("Level2"));
        Assert.Contains("menu \"Play\"", host.Look());
        Assert.Equal((0, 0, 1f), (Scenes.Quality.value, Scenes.Controls.value, Scenes.Sensitivity.value));
        Assert.Equal("1", Text("SensitivityText"));
    }

    [Fact]
    public void TabsOpenTheirPanelUnderOneUnderline()
    {
        var host = Play.Start();
        foreach (var (tab, panel) in new[] { ("Levels", "LevelsPanel"), ("Store", "StorePanel"), ("Settings", "SettingsPanel"), ("Help", "HelpPanel"), ("Play", null) })
        {
            Play.Do(host, "click " + tab);
            // Each tab shows only its own panel, and Play shows none.
            Assert.Equal(panel == null ? new string[0] : new[] { panel }, Shown());
            var lines = GameObject.FindGameObjectsWithTag("buttonPSUI");
            Assert.Single(lines);
            // Only one underline, tagged buttonPSUI, exists, and it is parented to the button of
            // the tab just clicked.
            Assert.Equal(B(tab).transform, lines[0].transform.parent);
        }
    }

    [Fact]
    public void HelpPagesAndSlideShow()
    {
        var host = Play.Start("click Help");
        foreach (var (cmd, title, page) in new[] { ("", "STORY", 0), ("Next", "CONTROLS", 1), ("Next", "INTERACTIONS", 2), ("Next", "SKILLS", 3), ("Next", "AIM", 4), ("Previous", "SKILLS", 3) })
        {
            if (cmd != "") Play.Do(host, "click " + cmd);
            Assert.Equal(title, Text("Title"));
            Assert.Equal(new[] { page }, Enumerable.Range(0, 5).Where(i => Play.Find("Page" + i) != null));
            // Previous is hidden on page 0 and Next on page 4.
            Assert.Equal((page > 0, page < 4), (B("Previous").activeSelf, B("Next").activeSelf));
            if (page != 2) continue;
            var img = Play.Find<Image>("SlideImage");
            // On page 2 the slide image fills from near 0 to full within 0.5 s. After 1.6 s more
            // it shows Slide1, and Slide0 has been removed.
            Assert.True(img.fillAmount < 0.1f);
            Play.Do(host, "wait 0.5");
            Assert.Equal(1f, img.fillAmount);
            Play.Do(host, "wait 1.6");
            Assert.Equal("Slide1", img.sprite.name);
            Assert.Equal((false, true), (Play.Find("Slide0") != null, Play.Find("Slide1") != null));
        }
    }

    [Fact]
    public void Rule_PreviousOnFirstHelpPageStaysThere()
    {
        var host = Play.Start("click Help", "click Next", "click Previous");
        Assert.Equal("Previous is not on screen", host.Run("click Previous"));
        // press invokes the button's action directly; on the first page it leaves the help on page
        // 0.
        Scenes.Buttons["Previous"].press(); // hidden there: pressed as its onClick would be
        Play.Do(host, "wait 0.1");
        Assert.False(B("Previous").activeSelf);
        Assert.Equal("STORY", Text("Title"));
        Assert.NotNull(Play.Find("Page0"));
    }

    [Fact]
    public void Rule_SecondPressOnTabClosesIt()
    {
        var host = Play.Start();
        foreach (var tab in new[] { "Levels", "Store", "Settings", "Help" })
        {
            // A second click on the same tab closes its panel and removes the underline.
            Play.Do(host, "click " + tab, "click " + tab);
            Assert.Empty(Shown());
            Assert.Empty(GameObject.FindGameObjectsWithTag("buttonPSUI"));
        }
    }
}
