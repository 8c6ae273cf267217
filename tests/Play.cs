using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Starts the example's game as a user would and reads its scene.</summary>
static class Play
{
    /// <summary>A fresh game with no saved progress, after the given commands.</summary>
    public static Host Start(params string[] commands)
    {
        PlayerPrefs.DeleteAll();
        var host = new Host();
        Do(host, commands);
        return host;
    }

    /// <summary>Runs the commands, each of which must print nothing.</summary>
    public static void Do(Host host, params string[] commands) { foreach (var c in commands) Assert.Equal("", host.Run(c)); }

    /// <summary>Waits in steps of 0.05 s, up to 20 s, until done; gives the time waited.</summary>
    public static float Until(Host host, Func<bool> done)
    {
        var t = 0f;
        for (; !done() && t < 20; t += 0.05f) host.Run("wait 0.05");
        return t;
    }

    /// <summary>Level 1 in play: the help prompt, then Play, then the intro.</summary>
    public static Host InLevel(params string[] commands) =>
        Start(new[] { "click Play", "click Play", "wait 12" }.Concat(commands).ToArray());

    public static GameObject Find(string name) => GameObject.Find(name);
    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static PlayerController Player => Scenes.Player;
    public static bool Open(string button) => Scenes.Buttons[button].button.GetComponent<Button>().interactable;
}
