/*
 * Sets the player's "crouch" animator flag while an object tagged Player is inside this trigger,
 * and clears it on exit.
 */
using UnityEngine;

public class CrouchZone : MonoBehaviour
{
    private PlayerController playerC;

    private void Start()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        playerC = player.GetComponent<PlayerController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != "Player") return;

        playerC.playeranimation.SetBool("crouch", true);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag != "Player") return;

        playerC.playeranimation.SetBool("crouch", false);
    }
}
