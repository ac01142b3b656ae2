using System;
using UnityEngine;

[RequireComponent(typeof(BallPhysics))]
public class Ball : MonoBehaviour
{
    /// <summary>
    /// Static events are shared by every ball and keep subscribers referenced until they
    /// unsubscribe.
    /// </summary>
    public static event Action OnShot;
    public static event Action<bool> OnTrailChanged;
    public event Action<Stage> OnBallOnNewStage;
    [SerializeField] private Vector3 startEulerAngles;
    [SerializeField] private Transform trailTransform;
    [SerializeField] private int minStagesForFireTrail;

    [SerializeField] private EffectHandler trail;
    [SerializeField] private EffectHandler fireTrail;

    private EffectHandler currentTrail;

    public Transform TrailTransform => trailTransform;
    public EffectHandler CurrentTrail => currentTrail;
    public BallPhysics BallPhysics => ballPhysics;

    private BallPhysics ballPhysics;

    private void Awake()
    {
        ballPhysics = GetComponent<BallPhysics>();

        currentTrail = trail;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Keeps exactly one trail visible and currentTrail pointing at it, then notifies listeners.
    /// </summary>
    private void ChangeTrail(bool isFireTrail = false)
    {
        if (isFireTrail == true)
        {
            trail.SetVisible(false);
            fireTrail.SetVisible(true);
            currentTrail = fireTrail;
        }
        else
        {
            trail.SetVisible(true);
            fireTrail.SetVisible(false);
            currentTrail = trail;
        }

        OnTrailChanged?.Invoke(isFireTrail);
    }

    public void Shot(BezieCurve curve)
    {
        {
            trailTransform.gameObject.SetActive(true);
            // The curve is assigned before StartPush so the push follows it.
            ballPhysics.BezieCurve = curve;
            ballPhysics.StartPush();
            transform.localEulerAngles = startEulerAngles;
            trail.IsEnable = true;
            // Both trails are enabled. Visibility is decided separately by ChangeTrail.
            fireTrail.IsEnable = true;
            OnShot?.Invoke();
        }
    }

    public void SetBallOnNewStage(Stage stage, bool isLastStage)
    {
        OnBallOnNewStage?.Invoke(stage);
    }
}
