/*
 * Tests level 1's hazards by playing it as a user would. Each test starts a fresh game in the
 * level through the Play helpers and drives it with host commands such as tap and wait. It then
 * checks scene objects, the player controller, the battery and saved prefs. Put moves the player
 * instantly between commands. GateY reads Gate1's height: the tests expect 0 while it is shut and
 * -5 once it has opened.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.AI;
using Xunit;

public class HazardTests
{
    static void Put(Vector3 p)
    {
        var agent = Play.Player.player;
        // The agent is switched off while the transform is set and switched on again afterwards,
        // so it takes up the new point instead of the position it was driven to.
        agent.enabled = false;
        Play.Player.transform.position = p;
        agent.enabled = true;
    }

    static float GateY => Play.Find("Gate1").transform.position.y;

    [Fact]
    public void KeyOpensGateOfItsNumber_GateShowsKeyColour()
    {
        var host = Play.InLevel();
        var colour = Play.Find<KeyPicker>("Key1").keycolor;
        var gate = Play.Find("Gate1");
        // Before any pickup, the gate's shared material already carries Key1's colour.
        Assert.Equal(colour, gate.GetComponent<Renderer>().sharedMaterial.color);
        // Walking onto the key raises keycollected to 1 and removes Key1 from the scene.
        host.Run("tap 7.5 7.5");
        host.Run("wait 4");
        Assert.Equal(1, Play.Player.keycollected);
        Assert.Null(Play.Find("Key1"));
        host.Run("tap 16 2");
        host.Run("wait 6");
        // Opening the gate lowers it to -5, compared to 2 decimals, and turns off its
        // NavMeshObstacle so paths can run through the gap.
        Assert.Equal(-5f, GateY, 2);
        Assert.False(gate.GetComponent<NavMeshObstacle>().enabled);
    }

    [Fact]
    public void LowerKeyKeepsGateShut_HigherKeyOpensIt()
    {
        // With no key the walk toward 16.5, 6 cannot pass the shut gate, so the player ends short
        // of x 11.5.
        var host = Play.InLevel("tap 7.5 2", "wait 3", "tap 16.5 6", "wait 4");
        Assert.Equal(0f, GateY);
        Assert.True(Play.Find<NavMeshObstacle>("Gate1").enabled);
        Assert.True(Play.Player.transform.position.x < 11.5f);
        // keycollected is set straight to 2 to show that a key numbered above the gate's also
        // opens it.
        Play.Player.keycollected = 2;
        // The player steps away and then taps the far side again so that a new walk is started
        // with the key count now raised.
        host.Run("tap 9 2");
        host.Run("wait 1");
        host.Run("tap 16.5 6");
        host.Run("wait 6");
        Assert.Equal(-5f, GateY, 2);
        Assert.True(Vector3.Distance(new Vector3(16.5f, 0, 6), Play.Player.transform.position) < 0.01f);
    }

    [Fact]
    public void EnemyPatrolsPausing_SeesPlayerInRayCone()
    {
        var host = Play.InLevel();
        var enemy = Play.Find<EnemyController>("Enemy");
        var e = enemy.transform;
        float min = 0, max = 0, still = 0, longest = 0;
        // Sixty samples of 0.2 s cover 12 s of patrol. still adds up the time x has not changed
        // and resets to 0 on any move; longest keeps the longest pause seen.
        for (var i = 0; i < 60; i++)
        {
            var x = e.position.x;
            host.Run("wait 0.2");
            min = Math.Min(min, e.position.x);
            max = Math.Max(max, e.position.x);
            still = e.position.x == x ? still + 0.2f : 0;
            longest = Math.Max(longest, still);
        }
        // The patrol spans x from -4 to 4, and each pause at a turn lasts between 1.6 and 2.6 s.
        Assert.Equal(-4f, min, 3);
        Assert.Equal(4f, max, 3);
        Assert.InRange(longest, 1.6f, 2.6f);
        // Waits until the enemy is mid-route, with |x| below 2, so it is walking and not pausing.
        Play.Until(host, () => Math.Abs(e.position.x) < 2);
        // The point lies 3 units from the enemy along its facing turned 20 degrees about y, which
        // is inside its view cone.
        var p = e.position + Quaternion.Euler(0, 20, 0) * e.forward * 3;
        Put(p);
        host.Run("wait 0.1");
        Assert.Equal("Enemy", Play.Player.gameoverType);
        Assert.True(Play.Player.gameover);
        Assert.True(enemy.enemyagent.isStopped);
        // Once it sees the player the enemy turns toward them. Comparing ToString strings checks
        // the directions only to the precision that Vector3 prints.
        Assert.Equal((p - e.position).normalized.ToString(), e.forward.ToString());
    }

    [Fact]
    public void OutsideConeOrBehindCoverNotSeen()
    {
        var host = Play.InLevel();
        var e = Play.Find("Enemy").transform;
        // Waits for the enemy to reach one end of its patrol, where it pauses, so its facing stays
        // fixed for the checks below.
        Play.Until(host, () => Math.Abs(e.position.x) == 4);
        // First directly behind and then 3 units to the side: neither position is in the cone, so
        // no game over follows.
        Put(e.position - e.forward * 3);
        host.Run("wait 0.3");
        Put(e.position + e.right * 3);
        host.Run("wait 0.3");
        var cover = new GameObject("Cover");
        // The box is 1.5 units ahead and centred 1 unit up, between the enemy and a player 3 units
        // ahead, so it blocks the view.
        cover.transform.position = e.position + e.forward * 1.5f + Vector3.up;
        cover.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2, 1.5f);
        Put(e.position + e.forward * 3);
        host.Run("wait 0.3");
        Assert.False(Play.Player.gameover);
        // With the cover gone, the same position is seen within 0.1 s.
        cover.SetActive(false);
        host.Run("wait 0.1");
        Assert.True(Play.Player.gameover);
    }

    [Fact]
    public void LaserKills_ButtonTurnsLasersOffAndSavesIt()
    {
        // The first game only shows that walking to -6, 6 with lasers on ends with gameoverType
        // "Enemy". The next InLevel starts a new game.
        Play.InLevel("tap -6 6", "wait 3");
        Assert.Equal("Enemy", Play.Player.gameoverType);
        var host = Play.InLevel("tap -3 -3", "wait 2", "tap -7.5 -7.5", "wait 1.5");
        // The tap on the button at -7.5, -7.5 ends with the player standing at -5.5, -5.5 and the
        // button animation playing.
        Assert.Equal(new Vector3(-5.5f, 0, -5.5f), Play.Player.transform.position);
        Assert.True(Play.Player.playeranimation.GetBool("button"));
        host.Run("wait 2");
        var laser = Play.Find("Laser");
        Assert.Equal("LaserOff", laser.GetComponent<Animator>().currentState);
        Assert.False(laser.GetComponent<BoxCollider>().enabled);
        // The laser's off state is saved in prefs as well as shown in the scene.
        Assert.True(PlayerPrefsX.GetBool("LasersOff"));
        host.Run("tap -4 8");
        host.Run("wait 5");
        // With the lasers off, the walk to -4, 8 completes without a game over.
        Assert.True(Vector3.Distance(new Vector3(-4, 0, 8), Play.Player.transform.position) < 0.01f);
        Assert.False(Play.Player.gameover);
    }

    [Fact]
    public void ArcGlowsAndPlaysInCycles_DrainsPlayerInReach()
    {
        var host = Play.InLevel();
        var model = Play.Find<Renderer>("ArcModel");
        var arc = Play.Find<ParticleSystem>("Arc");
        float glow = 0, starts = 0;
        // Eighty steps of 0.1 s cover 8 s. glow keeps the peak red channel of the model's
        // emission. starts counts each moment the particles change from stopped to playing.
        for (var i = 0; i < 80; i++)
        {
            var was = arc.isPlaying;
            host.Run("wait 0.1");
            glow = Math.Max(glow, model.sharedMaterial.GetColor("_EmissionColor").r);
            if (arc.isPlaying && !was) starts++;
        }
        // A red value above 5 is an HDR glow, and at least two starts show the arc cycles.
        Assert.True(glow > 5);
        Assert.True(starts >= 2);
        var timer = BatteryController.Instance.timer;
        host.Run("tap 4.5 -5.6");
        host.Run("wait 4");
        // In 4 s near the arc the timer falls by more than 5, which is more than time alone would
        // drain.
        Assert.True(BatteryController.Instance.timer < timer - 5);
    }

    [Fact]
    public void ArcHitsStopDrainingBelowZero()
    {
        var host = Play.InLevel();
        // Paused: no drain by time and no game over, so only arc hits move the timer.
        Play.Player.GamePaused = true;
        Put(new Vector3(4.5f, 0, -4.5f));
        var battery = BatteryController.Instance;
        host.Run("wait 4");
        var timer = battery.timer;
        // After 4 s in reach, the arc hits have taken the timer just below zero but not below -4.
        Assert.InRange(timer, -4, -0.0001f);
        host.Run("wait 4");
        // A further 4 s in reach leaves the timer unchanged, so hits stop once the timer is below
        // zero.
        Assert.Equal(timer, battery.timer);
    }

    [Fact]
    public void SlowMoBeamSlowsPlayerForItsDuration()
    {
        var host = Play.InLevel("tap -6 -2.5", "wait 2.5");
        var agent = Play.Player.player;
        var speed = agent.speed;
        var beam = Play.Find<BoxCollider>("SlowMoBeam");
        // Waiting for one full pulse, on and then off, leaves a known gap in which to step into
        // the beam's path.
        Play.Until(host, () => beam.enabled);
        Play.Until(host, () => !beam.enabled);
        host.Run("tap -12 -5.2"); // in before the beam's next pulse, which then hits at once
        Play.Until(host, () => agent.speed < speed);
        // The slowed speed is between a third and two fifths of the normal speed.
        Assert.InRange(speed / agent.speed, 2.499f, 3.001f);
        // Until returns the time waited, so the slowdown is checked to last about 3 s.
        Assert.InRange(Play.Until(host, () => agent.speed == speed), 2.9f, 3.1f);
        Play.Until(host, () => agent.speed < speed);
        BatteryController.Instance.timer = 1; // the battery runs out while slowed
        Play.Until(host, () => Play.Player.gameover);
        host.Run("wait 2");
        // After a game over while slowed, clicking Play retries the level, and after the 12 s
        // intro the speed is back to normal.
        Assert.Equal("", host.Run("click Play"));
        host.Run("wait 12");
        Assert.Equal(speed, agent.speed);
    }

    [Fact]
    public void ReviveAtCheckpoint_SavedGateOpenAndLasersOff()
    {
        // The player reaches the checkpoint at 0, -8 first; the saved gate and laser prefs are
        // then set by hand before the walk to -6, 8 ends the game.
        var host = Play.InLevel("tap 0 -8", "wait 3");
        PlayerPrefs.SetInt("currentGate", 1);
        PlayerPrefsX.SetBool("LasersOff", true);
        host.Run("tap -6 8");
        host.Run("wait 5");
        Assert.Equal("", host.Run("click Revive"));
        host.Run("wait 7");
        // Revive places the player at 0, 0, -6, opens the gate and turns the lasers off as saved
        // in prefs.
        Assert.Equal(new Vector3(0, 0, -6), Play.Player.transform.position);
        Assert.NotNull(Play.Player.checkpointTransform);
        Assert.Equal(-5f, GateY, 2);
        Assert.Equal("LaserOff", Play.Find<Animator>("Laser").currentState);
        Assert.False(Play.Find<BoxCollider>("Laser").enabled);
    }

    [Fact]
    public void ReviveOnlyWithCheckpoint_SkippedOrFailedAdDoesNotRevive()
    {
        // With no checkpoint reached, the game over does not offer the Revive panel.
        Play.InLevel("tap -6 6", "wait 3");
        Assert.True(Play.Player.gameover);
        Assert.False(Scenes.Revive.activeInHierarchy);
        foreach (var result in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            var host = Play.InLevel("tap 0 -8", "wait 3", "tap -6 8", "wait 5");
            PlayerPrefs.SetInt("currentGate", 1);
            // nextResult sets how the next ad ends. For a skipped or failed ad, Revive gives a
            // fresh start at the origin: the game is running, and the gate is shut even though
            // currentGate is 1.
            Advertisement.nextResult = result;
            Assert.Equal("", host.Run("click Revive"));
            host.Run("wait 7");
            Assert.Equal(Vector3.zero, Play.Player.transform.position);
            Assert.False(Play.Player.gameover);
            Assert.Equal(0f, GateY);
        }
    }

    [Fact]
    public void XmasTimeAddsSnowAndChristmasTrees()
    {
        var host = Play.InLevel();
        // SendMessage calls XmasTime on the level object directly instead of waiting for the date.
        GameObject.FindGameObjectWithTag("level").SendMessage("XmasTime");
        host.Run("wait 0.1");
        Assert.NotNull(Play.Find("Snow(Clone)"));
        var trees = GameObject.FindGameObjectsWithTag("tree");
        Assert.Equal(2, trees.Length);
        // Each of the two trees hides its first child and has a Christmas tree clone as its second
        // child.
        foreach (var tree in trees)
        {
            Assert.False(tree.transform.GetChild(0).gameObject.activeSelf);
            Assert.Equal("XmasTree(Clone)", tree.transform.GetChild(1).gameObject.name);
        }
    }
}
