/*
 * Tests the player's movement controls and the level objects that follow or react to the player.
 * Level starts a game in a chosen control mode. Click bypasses the host and clicks the screen
 * point of a world position, then runs one frame and an optional wait, so the gap between two
 * clicks can be set exactly.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class MovementTests
{
    static Transform P => Play.Player.transform;
    static bool Near(Vector3 a, Vector3 b, float d = 0.05f) => Vector3.Distance(a, b) < d;
    static Host Level(int mode) => Play.Start($"choose Controls {mode}", "click Play", "click Play", "wait 12");
    static void Click(Vector3 p, float wait = 0)
    {
        Input.Click(Camera.main.WorldToScreenPoint(p));
        Engine.Frame(1f / 60);
        Engine.Run(wait);
    }

    [Fact]
    public void DoubleTapWalksInModes0And1()
    {
        foreach (var mode in new[] { 0, 1 })
        {
            var host = Level(mode);
            var steps = Play.Find<AudioSource>("Steps");
            // In modes 0 and 1 a tap walks the player to the point. Footsteps play while walking
            // and stop on arrival, and a TouchPS clone marks the target.
            host.Run("tap 3 3");
            host.Run("wait 0.2");
            Assert.True(steps.enabled);
            host.Run("wait 2");
            Assert.True(Near(new Vector3(3, 0, 3), P.position));
            var touch = GameObject.FindGameObjectWithTag("touchPS");
            Assert.Equal("TouchPS(Clone)", touch.name);
            Assert.True(Near(new Vector3(3, 0, 3), touch.transform.position));
            Assert.False(steps.enabled);
        }
    }

    [Fact]
    public void SingleSlowOrOffGroundTapsDoNotWalk()
    {
        Play.InLevel();
        var ground = new Vector3(3, 0, 3);
        // Clicks 1 s apart and then 0.3 s apart are too slow to count as a double tap, and two
        // quick clicks on the pickup are not on the ground, so the player stays at the origin.
        Click(ground, 1);
        Click(ground, 0.3f);
        Click(ground, 1);
        var pickup = Play.Find("BatteryPickup").transform.position;
        Click(pickup);
        Click(pickup, 1);
        Assert.Equal(Vector3.zero, P.position);
        Assert.Null(GameObject.FindGameObjectWithTag("touchPS"));
    }

    [Fact]
    public void DirectionButtonsMoveAlongCamera()
    {
        var host = Level(2);
        foreach (var button in new[] { "Forward", "Right" })
        {
            var cam = Camera.main.transform;
            // The direction is flattened to the ground plane before comparing it with the distance
            // moved.
            var dir = button == "Forward" ? cam.forward : cam.right;
            var start = P.position;
            host.Run("click " + button);
            host.Run("wait 0.5");
            var moved = P.position - start;
            dir.y = moved.y = 0;
            Assert.True(moved.magnitude > 1 && Vector3.Dot(moved.normalized, dir.normalized) > 0.99f);
            // A second click on the same button stops the movement: the position is unchanged 0.5
            // s later.
            host.Run("click " + button);
            var stop = P.position;
            host.Run("wait 0.5");
            Assert.True(Near(stop, P.position, 0.01f));
        }
    }

    [Fact]
    public void CameraFollowsSwaysAndTurnsBySwipe()
    {
        var host = Play.InLevel("tap 3 3", "wait 0.5");
        var rig = Play.Find("CameraRig").transform;
        Assert.True(P.position != Vector3.zero && Near(P.position, rig.position, 0.001f));
        // The same 10-step swipe turns the rig 0 degrees in mode 0 and 10 in mode 1. It turns 20
        // more at sensitivity 2, and 20 more again in mode 2, so the expected angles add up to 0,
        // 10, 30 and 50.
        var turns = new[] { ("Controls 0", 0f), ("Controls 1", 10f), ("Sensitivity 2", 30f), ("Controls 2", 50f) };
        foreach (var (choice, y) in turns)
        {
            host.Run("choose " + choice);
            host.Run("swipe 10");
            Assert.Equal(y, rig.eulerAngles.y, 1);
        }
        var cam = Camera.main.transform;
        var z = cam.eulerAngles.z;
        host.Run("wait 1");
        // The camera's roll sways within 0 to 3 degrees and changes over 1 s.
        Assert.InRange(cam.eulerAngles.z, 0, 3);
        Assert.True(Mathf.Abs(z - cam.eulerAngles.z) > 0.1f);
    }

    [Fact]
    public void BatteryDrainsDimsWarnsAndEnds()
    {
        var host = Play.InLevel("wait 1");
        var b = BatteryController.Instance;
        var fill = Play.Find<Image>("BatteryFill");
        var sound = Play.Find<AudioSource>("BatterySound");
        var pulse = Play.Find<Animator>("BatteryPulse");
        // The fill equals timer divided by duration, and the flashlight intensity follows the
        // fill.
        Assert.Equal(b.timer / b.batteryduration, fill.fillAmount, 4);
        Assert.Equal(fill.fillAmount, Play.Find<Light>("Flashlight").intensity, 3);
        Assert.False(sound.enabled || pulse.GetBool("pulse"));
        // At 20 % of the duration the warning sound and pulse start and the fill leaves white. A
        // timer of 0.1 then ends the game with the reason Battery.
        b.timer = 0.2f * b.batteryduration;
        host.Run("wait 0.5");
        Assert.True(sound.enabled && pulse.GetBool("pulse"));
        Assert.NotEqual(Color.white, fill.color);
        b.timer = 0.1f;
        host.Run("wait 1.5");
        Assert.Contains("game over: Battery", host.Look());
        Assert.Contains("menu \"Retry\"", host.Look());
    }

    [Fact]
    public void PickupRefillsAndBatteryRecovers()
    {
        var host = Play.InLevel();
        var b = BatteryController.Instance;
        b.timer = 0.2f * b.batteryduration;
        host.Run("wait 0.5");
        host.Run("tap 8 1");
        host.Run("wait 3");
        // The pickup refills the timer to within 2 s of full, attaches its effect to the player
        // and clears the low-battery warnings.
        Assert.InRange(b.timer, b.batteryduration - 2, b.batteryduration);
        Assert.Null(Play.Find("BatteryPickup"));
        Assert.Equal(P, Play.Find("BatteryEffect(Clone)").transform.parent);
        Assert.Equal(Color.white, Play.Find<Image>("BatteryFill").color);
        Assert.False(Play.Find<AudioSource>("BatterySound").enabled || Play.Find<Animator>("BatteryPulse").GetBool("pulse"));
    }

    [Fact]
    public void CrouchZone()
    {
        var host = Play.InLevel("tap -2.5 6.5", "wait 3", "tap 3.5 6.5", "wait 0.7");
        var anim = Play.Player.playeranimation;
        // The player crouches inside the zone reached from -2.5, 6.5 and stands again once past
        // it.
        Assert.True(anim.GetBool("crouch"));
        host.Run("wait 2");
        Assert.False(anim.GetBool("crouch"));
    }

    [Fact]
    public void Checkpoint()
    {
        Play.InLevel("tap 0 -9", "wait 3");
        var checkpoint = Play.Find("Checkpoint");
        Assert.Equal(checkpoint.transform, Play.Player.checkpointTransform);
        Assert.Equal("Checkpoint", checkpoint.GetComponent<Animator>().currentState);
    }

    [Fact]
    public void HoverAndSkillFacesCamera()
    {
        Play.InLevel("wait 0.5");
        // The pickup hovers on a curve from 1 to 1.5 and back over 2 s, read at unscaled time. For
        // example, at 1 s it is at 1.5.
        var curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1.5f), new Keyframe(2, 1)) { postWrapMode = WrapMode.PingPong };
        Assert.Equal(curve.Evaluate(Time.unscaledTime), Play.Find("BatteryPickup").transform.position.y, 4);
        var skill = Play.Find("SkillPickup").transform;
        var away = skill.position - Camera.main.transform.position;
        away.y = 0;
        // The skill pickup faces away from the camera in the ground plane.
        Assert.True(Vector3.Dot(skill.forward, away.normalized) > 0.999f);
    }

    [Fact]
    public void LampFollowsHandAndFacesTarget()
    {
        var host = Play.InLevel();
        var lamp = Play.Find("Lamp").transform;
        var hand = Play.Find("Hand").transform;
        var start = hand.position;
        host.Run("wait 1");
        Assert.False(Near(start, hand.position, 1));
        // The lamp keeps a fixed offset of 13.5, 0, -28 from the moving hand and faces LampTarget.
        Assert.True(Near(hand.position + new Vector3(13.5f, 0, -28), lamp.position, 0.1f));
        var look = (Play.Find("LampTarget").transform.position - lamp.position).normalized;
        Assert.True(Vector3.Dot(lamp.forward, look) > 0.999f);
    }

    [Fact]
    public void LevelBuildsNavMesh()
    {
        Play.InLevel();
        Assert.True(Play.Find<NavMeshSurface>("Ground").built);
    }

    [Fact]
    public void WheelMotionAmount()
    {
        // Reset runs the wheel on its own, outside any scene.
        Engine.Reset();
        var wheel = new GameObject("Wheel");
        var body = wheel.AddComponent<Rigidbody>();
        var r = wheel.AddComponent<Renderer>();
        var w = wheel.AddComponent<ExampleWheelController>();
        w.acceleration = 10;
        w.motionVectorRenderer = r;
        Input.SetKey(KeyCode.UpArrow, true);
        Engine.Run(1);
        var amount = r.material.GetFloat("_MotionAmount");
        Assert.True(amount > 0.05f);
        // _MotionAmount is minus the angular velocity about x divided by 100. After 5 s it settles
        // at 0.25.
        Assert.Equal(-body.angularVelocity.x / 100, amount, 4);
        Engine.Run(4);
        Assert.Equal(0.25f, r.material.GetFloat("_MotionAmount"));
        // The key is released because input state is global and shared with later tests.
        Input.SetKey(KeyCode.UpArrow, false);
    }
}
