/*
 * Each frame until game over, casts 10 rays of length detectiondistance times multiplier across a
 * fan, and calls GameOver on a hit on layer 12 before level completion.
 */
using UnityEngine;

public class Detection : MonoBehaviour
{
    [SerializeField] private Vector3 startpoint;
    [SerializeField] private float detectiondistance = 2.5f;
    [SerializeField] private float multiplier;
    public LayerMask layerMask;
    private Vector3 direction;
    private PlayerController playerscript;
    /// <summary>
    /// Starting at 10 degrees and turning -3 degrees per ray, the 10 rays run from +10 down to -17
    /// degrees.
    /// </summary>
    private Quaternion startingAngle = Quaternion.AngleAxis(10f, Vector3.up);
    private Quaternion stepAngle = Quaternion.AngleAxis(-3f, Vector3.up);

    private void Start()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        playerscript = player.GetComponent<PlayerController>();
    }

    private void Update()
    {
        if (playerscript.gameover)
            return;

        PlayerDetection_MultipleRayCasts();
    }

    private void PlayerDetection_MultipleRayCasts()
    {
        RaycastHit hit;
        var angle = transform.rotation * startingAngle;
        var direction = angle * Vector3.forward;
        var pos = transform.position + startpoint;

        for (var i = 0; i < 10; i++)
        {
            // With multiplier 2 and the default distance 2.5, each ray reaches 5 units.
            if (Physics.Raycast(pos, direction, out hit, detectiondistance * multiplier))
                if (hit.collider.gameObject.layer == 12 && !playerscript.levelcompleted)
                {
                    Debug.Log("Player Detected!!!");
                    playerscript.GameOver("Enemy");
                }

            Debug.DrawRay(pos, direction * detectiondistance * multiplier, Color.red);
            direction = stepAngle * direction;
        }
    }
}
