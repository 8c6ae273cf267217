/*
 * Singleton holding the arc and spark audio sources. When particles hit an object on layer 12, 1
 * to 4 seconds are taken off the battery timer and the spark sound follows the player's sfxstate;
 * hits on anything else mute the spark.
 */
using UnityEngine;

public class ElectricArcTarget : MonoBehaviour
{
    [SerializeField] public AudioSource sfxarc, sfxspark;
    private PlayerController playerscript;

    public static ElectricArcTarget Instance { get; set; }

    private void Awake()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        playerscript = player.GetComponent<PlayerController>();

        Instance = this;
    }

    private void Start()
    {
        sfxspark.mute = true;
    }

    private void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.layer == 12)
        {
            // Once the timer is below zero, nothing more is subtracted.
            if (BatteryController.Instance.timer < 0) return;

            BatteryController.Instance.timer -= Random.Range(1, 5);
            AudioState(sfxspark);
        }
        else
        {
            sfxspark.mute = true;
        }
    }

    public void OnParticleSystemStopped()
    {
        Debug.Log("Stop");
    }

    public void AudioState(AudioSource sfx)
    {
        sfx.mute = playerscript.sfxstate;
    }
}
