/*
 * Animates arcs on the first child's model, which gets its own Standard material. After a random
 * 0.5 to 5 second delay, it loops: emission rises from 0 to 6 over one second while the arc
 * particles start, falls back to 0 over another second while they stop, then it waits 1.5 seconds.
 * Sound muting goes through ElectricArcTarget.Instance, which that class assigns in its Awake.
 */
using System.Collections;
using UnityEngine;

public class ElectricArcController : MonoBehaviour
{
    [SerializeField] private ParticleSystem PS_Arc;
    [SerializeField] private Color32 matcolor = new Color32(255, 0, 0, 255);
    [SerializeField] private Material ModelMat;
    [SerializeField] private float duration;

    private GameObject model;

    private void Awake()
    {
        // The child is cached here so AssignMat in Start can reach its Renderer.
        model = transform.GetChild(0).transform.gameObject;
    }

    private void Start()
    {
        PS_Arc.Stop();
        AssignMat();
        MaterialProperty(0);


        Invoke("StartElectricArcs", Random.Range(.5f, 5));
        ElectricArcTarget.Instance.AudioState(ElectricArcTarget.Instance.sfxarc);
    }

    private void StartElectricArcs() //start the coroutine after random seconds...
    {
        StartCoroutine(Animate());
    }

    private void AssignMat()
    {
        var renderer = model.GetComponent<Renderer>();

        // A new material per instance lets each model's emission change independently.
        renderer.material = ModelMat = new Material(Shader.Find("Standard"));

        Color tint = matcolor;

        ModelMat.SetColor("_EmissionColor", tint * 2);
        ModelMat.EnableKeyword("_EMISSION");
    }

    private void MaterialProperty(float intensity)
    {
        Color tint = matcolor;

        ModelMat.SetColor("_EmissionColor", tint * intensity);
        ModelMat.EnableKeyword("_EMISSION");
    }

    private IEnumerator Animate()
    {
        var main = PS_Arc.main;
        var percent = 0f;

        while (percent < 1)
        {
            percent += Time.deltaTime / 1;

            // For example, at percent 0.5 the intensity is 3, so the emission is matcolor times 3.
            var intensity = Mathf.Lerp(0, 6, percent);

            MaterialProperty(intensity);

            // Past a quarter of the ramp-up the particle system plays with looping on, and past
            // three quarters of the ramp-down looping is turned off and the arc sound is muted.
            if (percent > .25f)
            {
                ElectricArcTarget.Instance.AudioState(ElectricArcTarget.Instance.sfxarc);
                PS_Arc.Play();

                main.loop = true;
            }

            yield return null;
        }

        percent = 0;

        while (percent < 1)
        {
            percent += Time.deltaTime / 1;

            var intensity = Mathf.Lerp(6, 0, percent);

            MaterialProperty(intensity);

            if (percent > .75f)
            {
                main.loop = false;
                ElectricArcTarget.Instance.sfxarc.mute = true;
            }

            yield return null;
        }

        yield return new WaitForSeconds(1.5f);

        StartCoroutine(Animate());
    }
}
