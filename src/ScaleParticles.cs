/*
 * Scales an effect uniformly by ScaleSize, resizing the object's transform and the start size of
 * every child particle system, plus renderer length and velocity scales where a renderer exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScaleParticles : MonoBehaviour
{
    public float ScaleSize = 1.0f;
    /// <summary>
    /// One value per particle system, plus two more for each that has a renderer, in the order
    /// GetComponentsInChildren returns them.
    /// </summary>
    private List<float> initialSizes = new List<float>();

    void Awake()
    {
        ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            initialSizes.Add(particle.startSize);
            ParticleSystemRenderer renderer = particle.GetComponent<ParticleSystemRenderer>();
            if (renderer)
            {
                initialSizes.Add(renderer.lengthScale);
                initialSizes.Add(renderer.velocityScale);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        gameObject.transform.localScale = new Vector3(ScaleSize, ScaleSize, ScaleSize);
        // The list is read back in the same order, so the systems found must match those found in
        // Awake; with ScaleSize 2 a start size of 0.5 becomes 1.
        int i = 0;
        ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            particle.startSize = initialSizes[i++] * ScaleSize;
            ParticleSystemRenderer renderer = particle.GetComponent<ParticleSystemRenderer>();
            if (renderer)
            {
                renderer.lengthScale = initialSizes[i++] * ScaleSize;
                renderer.velocityScale = initialSizes[i++] * ScaleSize;
            }
        }
    }
}
