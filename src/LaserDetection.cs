/*
 * Ends the game when a collider on layer 12 enters the laser, first resetting its animator and
 * playing LaserFlicker; LaserButton uses laseranime to play LaserOff.
 */
using UnityEngine;

public class LaserDetection : MonoBehaviour
{
    [HideInInspector] public Animator laseranime;
    PlayerController playerscript;
    // Start is called before the first frame update
    void Start()
    {
        GameObject _player = GameObject.FindGameObjectWithTag("Player");
        playerscript = _player.GetComponent<PlayerController>();
         laseranime = GetComponent<Animator>();
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 12)
        {
            // Rebind resets the animator's state before LaserFlicker is played.
            laseranime.Rebind();
            laseranime.Play("LaserFlicker");
            playerscript.GameOver("Enemy");
        }
    }
}
