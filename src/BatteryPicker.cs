/*
 * Resets the battery countdown when an object on layer 12 enters this pickup's trigger, removing
 * the pickup and attaching a particle effect to that object; the battery and player controllers
 * are found by tag in Start.
 */
using UnityEngine;

public class BatteryPicker : MonoBehaviour
{
    [SerializeField] private GameObject Particle;
    private BatteryController batteryscript;
    private PlayerController playerscript;

    private void Start()
    {
        var batteryObject = GameObject.FindGameObjectWithTag("batteryui");
        batteryscript = batteryObject.GetComponent<BatteryController>();

        var player = GameObject.FindGameObjectWithTag("Player");
        if (player == null) return;
        playerscript = player.GetComponent<PlayerController>();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 12)
        {
            // Destroy takes effect at the end of the frame, so the rest of this block still runs.
            Destroy(gameObject);

            Particle.GetComponent<AudioSource>().mute = playerscript.sfxstate;
            var effect = Instantiate(Particle);
            effect.transform.parent = other.gameObject.transform;
            effect.transform.position = other.gameObject.transform.position + new Vector3(-0.046f, 2.1f, -0.057f);

            // With the timer back at batteryduration, the next BatteryController update computes
            // batterylevel as 1, e.g. 30 / 30.
            batteryscript.timer = batteryscript.batteryduration;
        }
    }
}
