/*
 * Plays a set of particle systems once and returns the object to the pool when the longest one
 * ends. Awake puts every main and sub system on the "Particle" sorting layer.
 */
using UnityEngine;

public class ParticlePlayer : BMRecycler
{
    public ParticleSystem[] particleSystems;
    public ParticleSystem[] subParticleSystems;

    private void Awake()
    {
        foreach(ParticleSystem ps in particleSystems)
        {
            ps.renderer.sortingLayerName = "Particle";
        }

        foreach (ParticleSystem ps in subParticleSystems)
        {
            ps.renderer.sortingLayerName = "Particle";
        }
    }

    public float Play()
    {
        float maxLifeTime = 0f;
        foreach(ParticleSystem ps in particleSystems)
        {
            ps.Play();
            // A duration of 1 and a start lifetime of 0.5 give 1.5 s; sub systems don't count, and
            // an empty array gives 0.
            maxLifeTime = Mathf.Max(maxLifeTime, ps.duration + ps.startLifetime);
        }

        Invoke("Recycle", maxLifeTime);

        return maxLifeTime;
    }

    private void Recycle()
    {
        BMPool.Abandon(gameObject);
    }
}
