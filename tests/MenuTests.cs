/*
 * Follows a first launch: the first Play opens the help prompt, Close hides it, and a second Play
 * starts level 1. After the 12 s intro the game UI replaces the menu, the player and camera rig
 * are at the origin, play is running and the battery timer is draining.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void FirstPlayShowsHelp_SecondPlayStartsLevelOne()
    {
        var host = Play.Start("click Play");
        Assert.True(Scenes.HelpPrompt.activeSelf);
        Assert.Equal("", host.Run("click Close"));
        Assert.False(Scenes.HelpPrompt.activeSelf);
        host.Run("click Play");
        host.Run("wait 12");
        Assert.True(Play.Find("GameUI").activeSelf);
        Assert.False(Play.Find("Pause") == null);
        Assert.Null(GameObject.Find("MenuUI"));
        Assert.Equal(Vector3.zero, Play.Player.transform.position);
        Assert.Contains("level text \"Town 1\"", host.Look());
        Assert.Equal(Play.Player.transform.position, Play.Find("CameraRig").transform.position);
        Assert.False(Play.Player.GamePaused);
        var timer = BatteryController.Instance.timer;
        host.Run("wait 1");
        Assert.True(BatteryController.Instance.timer < timer);
    }
}
