/*
 * Holds the two patrol end points read by EnemyController, and draws red lines to them from the
 * zone in the editor.
 */
using UnityEngine;

public class InspectionZones : MonoBehaviour
{
    public Transform To, From;
    

    private void Start()
    {

    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position,To.transform.position);
        Gizmos.DrawLine(transform.position,From.transform.position) ;
    }
}
