/*
 * Places the map ball on a stage, dresses it in the active skin and spins it while it rolls.
 * SetOnNewStage stops the ball, moves it to the stage's ball anchor, and sets either the default
 * sprite or the skin's trail effects. StartMove and StopMove swap the rigidbody velocity in and
 * out of the velocity field, so a paused ball resumes at the speed it had. While moving, Update
 * turns the ball toward its velocity.
 */
using System.Collections.Generic;
using Shop.CoolShop;
using UnityEngine;
using UnityEngine.EventSystems;

public class MapBall : MonoBehaviour
{
    [SerializeField]
    private CoolShopGoods coolShopGoods;
    [SerializeField]
    private float yRotationCoefficient;
    [SerializeField]
    private float minXRotationCoefficient;
    [SerializeField]
    private float maxXRotationCoefficient;
    [SerializeField]
    private EffectHandler mapEffect;

    private Rigidbody mainRigidbody;
    /// <summary>
    /// Null until the first call with a non-default skin. After that, the same instances are only
    /// shown or hidden.
    /// </summary>
    private EffectHandler[] trails;
    private bool isMoveStarted;
    private Vector3 velocity;
    private Vector3 lastBallPosition;

    void Start()
    {
        mainRigidbody = GetComponent<Rigidbody>();
    }

    public void SetOnNewStage(MapStage stage)
    {
        isMoveStarted = false;
        velocity = Vector3.zero;
        mainRigidbody.velocity = Vector3.zero;
        // Moves the transform directly, after zeroing both the stored and the rigidbody velocity
        // so nothing carries over from the previous stage.
        transform.position = stage.TwoGoal.BallTransform.position;

        var ballSkinId = PlayerPrefsKeeper.ActiveSkinid;
        // Null when no good has this id; Trails then yields an empty list.
        var ballSkinGood = coolShopGoods.Goods.Find(value => value.InventoryId == ballSkinId);
        var isDefaultSkin = string.IsNullOrWhiteSpace(ballSkinId);
        if (isDefaultSkin)
        {
            if (trails != null)
            {
                for (int i = 0; i < trails.Length; i++)
                {
                    trails[i].gameObject.SetActive(false);
                }
            }
            // The default look is the icon of the first Ball-type good. If none exists, null is
            // passed to SetSprite.
            var defaultSkinInfo = coolShopGoods.Goods.Find(value => value.InventoryType == Profile.InventoryType.Ball);
            var simpleImagesHandler = GetComponent<SimpleImagesHandler>();
            simpleImagesHandler.SetSprite(defaultSkinInfo?.Icon);
            return;
        }

        // Later calls only toggle the existing trail objects: each stays on only if the current
        // skin has a trail prefab of the same name. None are created or removed here.
        if (trails != null)
        {
            for (int i = 0; i < trails.Length; i++)
            {
                var effectHandler = trails[i];
                var needActiveEffect = false;
                for (int j = 0; j < Trails(ballSkinGood).Count; j++)
                {
                    var trailPrefab = Trails(ballSkinGood)[j];
                    if (effectHandler.name == trailPrefab.name)
                    {
                        needActiveEffect = true;
                    }
                }
                if (needActiveEffect == false)
                {
                    effectHandler.gameObject.SetActive(false);
                }
                else
                {
                    effectHandler.gameObject.SetActive(true);
                }
           
            }

            return;
        }
        // On the first non-default skin, creates one child per trail effect found in its prefab.
        trails = new EffectHandler[Trails(ballSkinGood).Count];
        for (int i = 0; i < trails.Length; i++)
        {
            var trailPrefab = Trails(ballSkinGood)[i];
            var trail = Instantiate(trailPrefab, transform);
            // Named as its prefab, so later calls match it by name.
            trail.name = trailPrefab.name;
            trails[i] = trail;
        }
    }

    /// <summary>
    /// The trail effects of a ball skin's prefab; none for an unknown skin.
    /// </summary>
    private static List<EffectHandler> Trails(CoolShopGoods.CoolShopGood good)
    {
        if (good == null || good.SkinPrefab == null)
            return new List<EffectHandler>();
        // The true flag also collects effects on inactive objects in the prefab.
        return new List<EffectHandler>(good.SkinPrefab.GetComponentsInChildren<EffectHandler>(true));
    }

    public void StartMove()
    {
        isMoveStarted = true;
        // After SetOnNewStage the saved velocity is zero, so the ball starts still until something
        // else pushes the rigidbody.
        mainRigidbody.velocity = velocity;
    }

    public void StopMove()
    {
        isMoveStarted = false;
        velocity = mainRigidbody.velocity;
        mainRigidbody.velocity = Vector3.zero;
    }

    void Update()
    {
        if (isMoveStarted == false) return;

        
        velocity = mainRigidbody.velocity;
        var yRotation = Random.value * yRotationCoefficient;
        var xRotation = Random.Range(minXRotationCoefficient, maxXRotationCoefficient);

        var lookEulerAngles = Quaternion.LookRotation(velocity).eulerAngles;
        // Faces the velocity, then adds a random x in [min, max] and a random y in [0,
        // yRotationCoefficient) to its Euler angles every frame.
        transform.rotation = Quaternion.LookRotation(velocity);
        transform.eulerAngles = new Vector3(lookEulerAngles.x + xRotation, lookEulerAngles.y + yRotation, lookEulerAngles.z);
        
    }
}
