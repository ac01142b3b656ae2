/*
 * A data asset that holds the shop catalogue and shared prefabs, and picks the ball and human
 * prefabs to spawn. Both lookups read the worn skin id from the current profile, find the
 * catalogue entry with that inventory type and id, and take the component from that entry's
 * prefab. Test flags and test prefabs override the lookup or back it up. AllTrails gathers the
 * trail renderers of every ball prefab in the catalogue.
 */
using System.Collections.Generic;
using Profile;
using Shop;
using Shop.CoolShop;
using UnityEngine;

using Random = UnityEngine.Random;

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

    public GameObject FlamingoPrefab => flamingoPrefab;
    public GameObject ChristmasHatPrefab => christmasHatPrefab;
    public GameObject ArrowPrefab => arrowPrefab;
    public GameObject EmojiPrefab => emojiPrefab;

    public CoolShopGoods CoolShopGoods => coolShopGoods;

    /// <summary>
    /// The test human when it is switched on, else the worn hero skin's, else the test human.
    /// </summary>
    public HumanInfo GetHuman()
    {
        if (isHumanTest && humanTestInfo != null)
            return humanTestInfo;

        var skin = FindSkin(InventoryType.Human, profile => profile.CurrentSkinId);
        // GetComponent looks only on the prefab's root object, so a HumanInfo on a child is not
        // found and the test human is used instead.
        var human = skin != null && skin.SkinPrefab != null ? skin.SkinPrefab.GetComponent<HumanInfo>() : null;
        return human != null ? human : humanTestInfo;
    }
    
    /// <summary>
    /// The test ball when it is switched on, else the worn ball skin's, else the test ball.
    /// </summary>
    public Ball GetBall()
    {
        if (isBallTest && testBallPrefab != null)
            return testBallPrefab;

        var skin = FindSkin(InventoryType.Ball, profile => profile.CurrentBallSkinId);
        var ball = skin != null && skin.SkinPrefab != null ? skin.SkinPrefab.GetComponent<Ball>() : null;
        return ball != null ? ball : testBallPrefab;
    }

    /// <summary>
    /// Every trail of the ball skins.
    /// </summary>
    public List<TrailRenderer> AllTrails
    {
        get
        {
            // A new list is built on each read; inactive children are included, catalogue balls
            // come first and the test ball's trails last.
            var trails = new List<TrailRenderer>();
            if (coolShopGoods != null)
            {
                foreach (var good in coolShopGoods.Goods)
                {
                    if (good.InventoryType == InventoryType.Ball && good.SkinPrefab != null)
                        trails.AddRange(good.SkinPrefab.GetComponentsInChildren<TrailRenderer>(true));
                }
            }
            if (testBallPrefab != null)
                trails.AddRange(testBallPrefab.GetComponentsInChildren<TrailRenderer>(true));
            return trails;
        }
    }

    /// <summary>
    /// The selector lets one lookup serve both skin kinds; with no catalogue or no profile it
    /// returns null, and List.Find returns null when no entry has both the type and the worn id.
    /// </summary>
    private CoolShopGoods.CoolShopGood FindSkin(InventoryType inventoryType, System.Func<IUserProfileModel, string> wornId)
    {
        var profile = ProfilesFacade.Instance.Profile;
        if (coolShopGoods == null || profile == null)
            return null;

        var id = wornId(profile);
        return coolShopGoods.Goods.Find(good => good.InventoryType == inventoryType && good.InventoryId == id);
    }
}
