/*
 * Keeps a lamp at its starting offset from a hand on each physics step, aims it at LookAT, and
 * tilts an optional torch 90 degrees back from the lamp's rotation.
 */
using UnityEngine;

public class LampController : MonoBehaviour
{
    [SerializeField] Transform hand;
    Vector3 offset;
    [SerializeField] Transform LookAT;
    [SerializeField] Transform torch;
    // Start is called before the first frame update
    void Start()
    {
        // The offset is taken once in world space, so it does not rotate with the hand.
        offset = gameObject.transform.position- hand.transform.position;
    }

    void FixedUpdate()
    {
        gameObject.transform.position = hand.transform.position + offset;
        gameObject.transform.LookAt(LookAT);

        if (torch != null) torch.eulerAngles = transform.eulerAngles + new Vector3(-90, 0, 0);
    }
}
