/*
 * Colours a key's material and child light with keycolor. When a collider on layer 12 enters, it
 * destroys the key, stores its number as the player's keycollected, and spawns a tinted particle
 * effect attached to that collider.
 */
using UnityEngine;

public class KeyPicker : MonoBehaviour
{
    [SerializeField] GameObject Particle;
    ParticleSystem PS;
    [SerializeField]public Color keycolor;
    [SerializeField] float Intensity;
    public int keynum;

    PlayerController playerscript;
    void Start()
    {
        Renderer _keyrender = GetComponent<Renderer>();
        _keyrender.material = new Material(Shader.Find("Standard"));
        _keyrender.material.color = keycolor;
        // Intensity scales the emission, so a value of 2 makes the glow twice the base colour.
        _keyrender.material.SetColor("_EmissionColor", keycolor*Intensity );
        _keyrender.material.EnableKeyword("_EMISSION");

        GameObject _player = GameObject.FindGameObjectWithTag("Player");
        playerscript = _player.GetComponent<PlayerController>();
        try
        {
            Light _keyColor = GetComponentInChildren<Light>();
            _keyColor.color = keycolor;
        }catch(System.Exception) { }
        
    }




    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 12)
        {
            Destroy(this.gameObject);
            // keycollected is overwritten with this key's number rather than incremented;
            // GateController opens any gate numbered up to it.
            playerscript.keycollected=keynum;
            playerscript.TouchPSColor(keycolor);
            // The mute flag is set on the prefab before Instantiate, so the new copy starts with
            // the player's sound setting.
            Particle.GetComponent<AudioSource>().mute = playerscript.sfxstate;
            GameObject _instance = Instantiate(Particle);
           PS = _instance.GetComponent<ParticleSystem>();
            var _main = PS.main;
            _main.startColor = keycolor;
            _instance.transform.parent = other.gameObject.transform;
            _instance.transform.position = other.gameObject.transform.position + new Vector3(-0.046f,2.1f, -0.057f);
            
        }
    }

 
}
