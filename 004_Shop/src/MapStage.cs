/*
 * Holds one map stage's parts: the plane whose length sets ZSize, a ball spot, an optional goal
 * object and an optional lock marker. Callers lock or unlock the stage, swap the plane's material,
 * move or hide the goals, and ask for a one-time ball flight effect.
 */
using UnityEngine;

public class MapStage : MonoBehaviour
{
    [SerializeField]
    private EffectHandler ballFlyEffectPrefab;
    [SerializeField]
    private MeshRenderer planeRenderer;
    [SerializeField]
    private StageType stageType;
    [SerializeField]
    private Transform ballTransformPosition;
    [SerializeField]
    private Transform footballGoalsTransform;

    private bool isEffectAvailable;

    public StageType StageType => stageType;
    public float ZSize => planeRenderer.bounds.size.z;
    public MeshRenderer PlaneRenderer => planeRenderer;
    public MeshRenderer MeshRenderer => planeRenderer;
    public MeshFilter MeshFilter => planeRenderer.GetComponent<MeshFilter>();
    /// <summary>
    /// The stage's goal pair: its platform and the ball spot before it; null without goals.
    /// </summary>
    public MapStage TwoGoal => footballGoalsTransform != null ? this : null;
    public Transform PlatformTransform => footballGoalsTransform;
    public Transform BallTransform => ballTransformPosition;
    /// <summary>
    /// False until Lock is called; Lock and UnLock keep the lock marker's visibility in step when
    /// one is assigned.
    /// </summary>
    public bool IsLocked { get; private set; }

    [SerializeField]
    private Material currentTexture;
    [SerializeField]
    private Material otherTexture;
    [SerializeField]
    private GameObject lockObject;

    /// <summary>
    /// Picks the plane's look: the current texture or the other one.
    /// </summary>
    public void USECurrentTexture(bool isCurrent)
    {
        var material = isCurrent ? currentTexture : otherTexture;
        // A missing material leaves the plane's current one in place.
        if (material != null)
            planeRenderer.material = material;
    }

    public void Lock()
    {
        IsLocked = true;
        if (lockObject != null)
            lockObject.SetActive(true);
    }

    public void UnLock()
    {
        IsLocked = false;
        if (lockObject != null)
            lockObject.SetActive(false);
    }

    private void Awake()
    {
        isEffectAvailable = true;
    }

    public void SetGoalInfo(Vector3 position, bool isActive)
    {
        // Needs footballGoalsTransform assigned; hiding the goals does not clear it, so TwoGoal
        // still returns this stage.
        footballGoalsTransform.position = position;
        footballGoalsTransform.gameObject.SetActive(isActive);
    }
    
    public Vector3 BallPosition => ballTransformPosition.position;
    public Vector3 GoalPosition => footballGoalsTransform.position;

    public void TryCreateEffect(Vector3 ballPosition)
    {
        if (isEffectAvailable)
        {
            // Takes X and Y from the ball but Z from the stage's ball spot.
            var effectPosition = new Vector3(ballPosition.x, ballPosition.y, BallPosition.z);
            var effect = Instantiate(ballFlyEffectPrefab, transform);
            effect.transform.position = effectPosition;
            effect.Init(parent: transform);
            
            // Cleared after the first effect, so each stage shows it at most once in its lifetime.
            isEffectAvailable = false;
        }
    }

}
