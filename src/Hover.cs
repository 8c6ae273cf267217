/*
 * Bobs an object's height along a ping-pong curve between To and From using unscaled time, and
 * turns objects tagged skill to face the camera in the horizontal plane.
 */
using UnityEngine;

public class Hover : MonoBehaviour
{
    AnimationCurve curve;
    [SerializeField] float To;
    [SerializeField] float From;
    [SerializeField] float duration;

    private void Start()
    {
         // Keys at 0 and duration sit at To and the middle key sits at From, so one cycle lasts
         // duration seconds; PingPong wrapping repeats it beyond both ends.
         curve = new AnimationCurve(new Keyframe(0,  To),
                                                       new Keyframe(duration/2, From),
                                                       new Keyframe(duration,To));

        curve.preWrapMode = WrapMode.PingPong;
        curve.postWrapMode = WrapMode.PingPong;

    }


     void Update()
    {
        transform.position = new Vector3(transform.position.x, curve.Evaluate(Time.unscaledTime), transform.position.z);

    }
    private void LateUpdate()
    {
        if (tag == "skill")
        {
            Vector3 LookAT = Camera.main.transform.position - transform.position;
            // Zeroing y keeps the object upright, so it turns only around the vertical axis.
            LookAT.y = 0;
            transform.rotation = Quaternion.LookRotation(-LookAT);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Vector3 To = transform.position;
        Vector3 From = transform.position;
        // In the editor, To is overwritten with the current height, and the line is drawn from the
        // object to the From height.
        this.To = To.y;
        From.y = this.From;
        Gizmos.DrawLine(To, From);
    }
}
