using UnityEngine;

public class CameraControl : MonoBehaviour
{
    [SerializeField] private float To;
    [SerializeField] private float From;
    [SerializeField] private float duration;
    private AnimationCurve curve;
    private PlayerController playerscript;

    // Start is called before the first frame update
    private void Start()
    {
        // The curve runs To, From, To over duration, and PingPong wrapping repeats it forever.
        // With To 0, From 5 and duration 4, z is 0 at 0 s, 5 at 2 s and 0 at 4 s.
        curve = new AnimationCurve(
            new Keyframe(0, To),
            new Keyframe(duration / 2, From),
            new Keyframe(duration, To)
        );


        // This property defines what happens when the curve is evaluated before the time of its first keyframe.
        curve.preWrapMode = WrapMode.PingPong;
        // This property defines what happens when the curve is evaluated after the time of its last keyframe.
        curve.postWrapMode = WrapMode.PingPong;


        var player = GameObject.FindGameObjectWithTag("Player");
        playerscript = player.GetComponent<PlayerController>();
    }

    // Update is called once per frame
    private void Update()
    {
        // On game over the sway freezes at its last angle.
        if (playerscript.gameover)
            return;

        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y,
            curve.Evaluate(Time.time));
    }
}
