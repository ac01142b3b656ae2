using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the inspector-assigned particle systems and trails so one component drives them together.
/// </summary>
public class EffectHandler : MonoBehaviour
{
    [SerializeField] private List<ParticleSystem> particleSystems;
    [SerializeField] private List<TrailRenderer> trailsRenderer;

    /// <summary>
    /// Returns the list itself, so any change a caller makes alters this handler's trails.
    /// </summary>
    public List<TrailRenderer> TrailsRenderer => trailsRenderer;

    public void PlayEffect(float destroyTime = 0)
    {
    }

    public void PlayLoopingEffect(bool isNeedLoop)
    {
    }

    public void Clear()
    {
    }

    public void StopEffect()
    {
    }

    public void FillParticleSystemsAndTrailsRendererDEBUG()
    {
    }
}
