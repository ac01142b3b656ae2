using Shop;
using Shop.CoolShop;
using UnityEngine;

using Random = UnityEngine.Random;

/// <summary>
/// One asset holds the inspector-set test overrides together with the shop goods and prefab
/// references.
/// </summary>
[CreateAssetMenu(fileName = "Conten", menuName = "Data/Conten", order = 0)]
public class Conten : ScriptableObject
{
    [SerializeField] private HumanInfo humanTestInfo;
    [SerializeField] private bool isHumanTest;

    [SerializeField] private Ball testBallPrefab;
    [SerializeField] private bool isBallTest;

    [SerializeField] private CoolShopGoods coolShopGoods;

    [SerializeField] private GameObject flamingoPrefab;
    [SerializeField] private GameObject christmasHatPrefab;

    [SerializeField] private GameObject arrowPrefab;
    [SerializeField] private GameObject emojiPrefab;

    /// <summary>
    /// Read-only accessors, so callers can use the prefabs but not reassign them.
    /// </summary>
    public GameObject FlamingoPrefab => flamingoPrefab;
    public GameObject ChristmasHatPrefab => christmasHatPrefab;
    public GameObject ArrowPrefab => arrowPrefab;
    public GameObject EmojiPrefab => emojiPrefab;

    public CoolShopGoods CoolShopGoods => coolShopGoods;

    public HumanInfo GetHuman()
    {
        return null;
    }
    
    public Ball GetBall()
    {
        return null;
    }
}
