/*
 * When an object on layer 12 enters the trigger, replays the checkpoint animation, stores this
 * transform as the player's checkpointTransform, and attaches a particle effect to the entering
 * object.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    [SerializeField] private GameObject Particle;
    private PlayerController playerscript;
    private Animator checkpointanime;

    private void Start()
    {
        checkpointanime = GetComponent<Animator>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 12)
        {
            // Rebind resets the Animator, so "Checkpoint" starts from its beginning even if it has
            // played before.
            checkpointanime.Rebind();
            checkpointanime.Play("Checkpoint");

            var player = GameObject.FindGameObjectWithTag("Player");
            playerscript = player.gameObject.GetComponent<PlayerController>();
            playerscript.checkpointTransform = transform;

            Particle.GetComponent<AudioSource>().mute = playerscript.sfxstate;
            var effect = Instantiate(Particle);
            effect.transform.parent = other.gameObject.transform;
            effect.transform.position = other.gameObject.transform.position + new Vector3(-0.046f, 2.1f, -0.057f);
        }
    }

    public void HideCheckpoint()
    {
        gameObject.SetActive(false);
    }
}
