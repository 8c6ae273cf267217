using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Runs the game's scenes from typed commands, one a line, a frame of 1/60 s at a time.</summary>
public class Host
{
    public bool Quit { get; private set; }

    public Host()
    {
        Engine.Reset();
        Application.quitting += () => Quit = true;
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame(1f / 60);
    }

    static float Number(string s) => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);

    /// <summary>Runs one command and returns what it prints (a refusal, or what `look` shows).</summary>
    public string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        try
        {
            switch (words[0])
            {
                case "click" when words.Length == 2: return Click(words[1]);
                case "choose" when words.Length == 3: return Choose(words[1], (int)Number(words[2]));
                case "tap" when words.Length == 3: Tap(Number(words[1]), Number(words[2])); return "";
                case "swipe" when words.Length == 2: Input.Drag(Number(words[1])); Engine.Frame(1f / 60); return "";
                case "key" when words.Length == 2: Input.PressKey(Enum.Parse<KeyCode>(words[1])); Engine.Frame(1f / 60); return "";
                case "wait" when words.Length == 2: Engine.Run(Number(words[1])); return "";
                case "look" when words.Length == 1: return Look();
            }
        }
        catch (FormatException) { return "not a number: " + line; }
        catch (ArgumentException) { return "unknown key: " + line; }
        return "unknown command: " + line + " (click, choose, tap, swipe, key, wait, look)";
    }

    string Click(string name)
    {
        if (!Scenes.Buttons.TryGetValue(name, out var button)) return "no button " + name;
        if (!button.button.activeInHierarchy) return name + " is not on screen";
        if (!button.button.GetComponent<Button>().interactable) return name + " is not interactable";
        button.press();
        Engine.Frame(1f / 60);
        return "";
    }

    string Choose(string what, int value)
    {
        if (what == "Quality") Scenes.Quality.value = value;
        else if (what == "Controls") Scenes.Controls.value = value;
        else if (what == "Sensitivity") Scenes.Sensitivity.value = value;
        else return "choose Quality, Controls or Sensitivity";
        Engine.Frame(1f / 60);
        return "";
    }

    /// <summary>Double-taps the ground at (x, 0, z) through the camera.</summary>
    public void Tap(float x, float z)
    {
        for (var i = 0; i < 3; i++)
        {
            if (i != 1) Input.Click(Camera.main.WorldToScreenPoint(new Vector3(x, 0, z)));
            Engine.Frame(1f / 60);
        }
    }

    static string Shown(GameObject go) => go != null && go.activeInHierarchy ? go.name : null;

    public string Look()
    {
        var s = new StringBuilder("scene " + SceneManager.GetActiveScene().buildIndex);
        if (SceneManager.GetActiveScene().buildIndex != 0) return s.ToString();
        var shown = new[] { Scenes.HelpPrompt, Scenes.QuitPrompt, Scenes.Revive }
            .Concat(Enumerable.Range(0, 4).Select(i => Scenes.Panels.transform.GetChild(i).gameObject))
            .Where(g => g.activeInHierarchy).Select(g => g.name);
        s.AppendLine().Append(Scenes.Caption.activeInHierarchy ? "menu \"" + Scenes.Caption.GetComponent<TextMeshProUGUI>().text + "\"" : "menu hidden")
            .Append("; shown: ").Append(string.Join(", ", shown));
        var battery = BatteryController.Instance;
        s.AppendLine().Append("level text \"" + Scenes.LevelText.GetComponent<TextMeshProUGUI>().text + "\"; battery ")
            .Append(battery.batterylevel.ToString("0.00", CultureInfo.InvariantCulture) + " (" + battery.timer.ToString("0.0", CultureInfo.InvariantCulture) + " s)");
        var p = Scenes.Player;
        s.AppendLine().Append(p.gameObject.activeInHierarchy ? "player at " + p.transform.position : "player hidden")
            .Append(p.GamePaused ? ", paused" : ", playing").Append(p.gameover ? ", game over: " + p.gameoverType : "")
            .Append(p.levelcompleted ? ", level completed" : "").Append(p.playeranimation.GetBool("crouch") ? ", crouching" : "")
            .Append("; key " + p.keycollected);
        var skills = SkillsManager.Instance;
        if (skills != null) s.AppendLine().Append("skills: battery hold " + skills.holdCount + ", speed dash " + skills.dashCount + ", master key " + skills.mkeyCount);
        return s.AppendLine().Append("music " + (Scenes.Music.mute ? "muted" : "on") + ", sound " + (Scenes.Sound.mute ? "muted" : "on")).ToString();
    }
}
