using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Holds the inspector-assigned particle systems and trails so one component drives them together.
/// </summary>
public class EffectHandler : MonoBehaviour
{
    private const int TOP_SORTING_ORDER = 10;

    [SerializeField] private List<ParticleSystem> particleSystems;
    [SerializeField] private List<TrailRenderer> trailsRenderer;

    /// <summary>
    /// Returns the list itself, so any change a caller makes alters this handler's trails.
    /// </summary>
    public List<TrailRenderer> TrailsRenderer => trailsRenderer;

    /// <summary>
    /// The longest particle system's duration, 0 without particles.
    /// </summary>
    public float Duration
    {
        get
        {
            float duration = 0f;
            if (particleSystems != null)
            {
                foreach (var system in particleSystems)
                {
                    if (system != null)
                        duration = Mathf.Max(duration, system.main.duration);
                }
            }
            return duration;
        }
    }

    /// <summary>
    /// Trails emit only while enabled.
    /// </summary>
    public bool IsEnable
    {
        set
        {
            if (trailsRenderer == null)
                return;
            foreach (var trail in trailsRenderer)
            {
                if (trail != null)
                    trail.emitting = value;
            }
        }
    }

    /// <summary>
    /// Writes "GOAL" to the log, the game's goal caption.
    /// </summary>
    public static void CreateGoalText()
    {
        Debug.Log("GOAL");
    }

    public void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Ready to play again: old particles and trail points are cleared.
    /// </summary>
    public void Init()
    {
        Clear();
    }

    /// <summary>
    /// A spawned one-shot effect: it sticks to parent, plays and removes itself when done.
    /// </summary>
    public void Init(Transform parent)
    {
        transform.SetParent(parent, true);
        Init();
        PlayEffect(Duration);
    }

    public void StartEffect()
    {
        if (particleSystems != null)
        {
            foreach (var system in particleSystems)
            {
                if (system != null)
                    system.Play();
            }
        }

        IsEnable = true;
    }

    /// <summary>
    /// After delay, a copy of this effect plays at each of the given points.
    /// </summary>
    public void StartBigEffect(Transform[] at, float delay)
    {
        if (at == null)
            return;

        DOVirtual.DelayedCall(delay, () =>
        {
            foreach (var point in at)
            {
                if (point == null)
                    continue;
                var effect = Instantiate(this, point.position, point.rotation);
                effect.gameObject.SetActive(true);
                effect.PlayEffect(effect.Duration);
            }
        }).SetLink(gameObject);
    }

    /// <summary>
    /// Draws the effect over everything else.
    /// </summary>
    public void ChangeSortingOrder()
    {
        foreach (var effectRenderer in GetComponentsInChildren<Renderer>(true))
            effectRenderer.sortingOrder = TOP_SORTING_ORDER;
    }

    /// <summary>
    /// The trails of a new ball start empty, behind the ball, in the skin's trail (trailPrefab).
    /// </summary>
    public void SetTrailAfterBall(TrailRenderer trailPrefab)
    {
        if (trailPrefab == null || trailsRenderer == null)
            return;

        foreach (var trail in trailsRenderer)
        {
            if (trail != null && trail.name == trailPrefab.name)
            {
                trail.time = trailPrefab.time;
                trail.Clear();
            }
        }
    }

    public void PlayEffect(float destroyTime = 0)
    {
        StartEffect();
        if (destroyTime > 0)
            Destroy(gameObject, destroyTime);
    }

    public void PlayEffect(Transform at, bool isNeedLoop)
    {
        transform.position = at.position;
        PlayLoopingEffect(isNeedLoop);
    }

    public void PlayEffectLooped(Transform at)
    {
        PlayEffect(at, true);
    }

    public void Play()
    {
        gameObject.SetActive(true);
        StartEffect();
    }

    /// <summary>
    /// A looping effect runs until StopEffect; otherwise it stops after one Duration.
    /// </summary>
    public void PlayLoopingEffect(bool isNeedLoop)
    {
        gameObject.SetActive(true);
        CancelInvoke(nameof(StopEffect));
        StartEffect();
        if (!isNeedLoop)
            Invoke(nameof(StopEffect), Duration);
    }

    public void SetParticleState(bool isActive)
    {
        if (isActive)
            Play();
        else
            StopEffect();
    }

    /// <summary>
    /// As SetParticleState; with isScaled a shown effect grows from nothing to its size.
    /// </summary>
    public void SetParticleStateWithScale(bool isActive, bool isScaled)
    {
        SetParticleState(isActive);
        if (isActive && isScaled)
        {
            var scale = transform.localScale;
            transform.localScale = Vector3.zero;
            transform.DOScale(scale, 0.3f).SetLink(gameObject);
        }
    }

    public void Hide()
    {
        StopEffect();
        gameObject.SetActive(false);
    }

    public void Clear()
    {
        if (particleSystems != null)
        {
            foreach (var system in particleSystems)
            {
                if (system != null)
                    system.Clear();
            }
        }

        if (trailsRenderer != null)
        {
            foreach (var trail in trailsRenderer)
            {
                if (trail != null)
                    trail.Clear();
            }
        }
    }

    public void StopEffect()
    {
        if (particleSystems == null)
            return;
        foreach (var system in particleSystems)
        {
            if (system != null)
                system.Stop();
        }
    }

    public void FillParticleSystemsAndTrailsRendererDEBUG()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>(true).ToList();
        trailsRenderer = GetComponentsInChildren<TrailRenderer>(true).ToList();
    }
}
