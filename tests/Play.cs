using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Starts the example's game as a user would and reads its scene.</summary>
static class Play
{
    /// <summary>A fresh game with no saved progress, after the given commands.</summary>
    public static Host Start(params string[] commands)
    {
        PlayerPrefs.DeleteAll();
        var host = new Host();
        foreach (var c in commands) Assert.Equal("", host.Run(c));
        return host;
    }

    /// <summary>Level 1 in play: the help prompt, then Play, then the intro.</summary>
    public static Host InLevel(params string[] commands) =>
        Start(new[] { "click Play", "click Play", "wait 12" }.Concat(commands).ToArray());

    public static GameObject Find(string name) => GameObject.Find(name);
    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static PlayerController Player => Scenes.Player;
}
