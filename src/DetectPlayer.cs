/*
 * Each frame until game over, casts 22 rays from an offset point across a fan in front of this
 * object. A hit on layer 12 before level completion marks the enemy as having found the player,
 * turns the enemy character toward the player and calls GameOver.
 */
using UnityEngine;

public class DetectPlayer : MonoBehaviour
{
    [SerializeField] private Vector3 startpoint;

    [SerializeField] private float detectiondistance = 2.5f;

    //we don't need to create any layerMask for this case...Only works for 3rd person controller
    private PlayerController playerscript;
    /// <summary>
    /// The fan starts 45 degrees to one side and turns 5 degrees per ray, so the 22 rays point at
    /// -45, -40 and so on up to +60 degrees.
    /// </summary>
    private Quaternion startingAngle = Quaternion.AngleAxis(-45, Vector3.up);
    private Quaternion stepAngle = Quaternion.AngleAxis(5f, Vector3.up);
    [SerializeField] private Transform enemychara;
    [SerializeField] private EnemyController enemyscript;

    private void Start()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        playerscript = player.GetComponent<PlayerController>();
    }

    private void PlayerDetection()
    {
        RaycastHit hit;
        var angle = transform.rotation * startingAngle;
        var direction = angle * Vector3.forward;
        var pos = transform.position + startpoint;

        for (var i = 0; i < 22; i++)
        {
            if (Physics.Raycast(pos, direction, out hit, detectiondistance))
                if (hit.collider.gameObject.layer == 12 && !playerscript.levelcompleted)
                {
                    Debug.Log("Player Detected!!!");
                    enemyscript.playerfound = true;
                    enemyscript.enemyanimation.SetBool("playerfound", true);
                    // The enemy's own y is used so it turns only around the vertical axis.
                    enemychara.transform.LookAt(
                        new Vector3(playerscript.gameObject.transform.position.x, enemychara.position.y,
                            playerscript.gameObject.transform.position.z));
                    playerscript.GameOver("Enemy");
                }

            Debug.DrawRay(pos, direction * detectiondistance, Color.red);
            direction = stepAngle * direction;
        }
    }

    private void Update()
    {
        if (playerscript.gameover)
            return;

        PlayerDetection();
    }
}
