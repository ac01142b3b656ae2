using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Blank;
namespace Game.Tests.Shop {
public class ScratchShop {
  static void PopupLayout(BasePopup p)
  {
      if (p is BuyHumanPopup) ((Component)Get(p, "buyTextLocalize")).gameObject.AddComponent<Shadow>();
      if (p is OfferPopup)
      {
          p.gameObject.AddComponent<PopupHandler>();
          ((Component)Get(p, "timeToEndText")).transform.SetParent(Go("Timer", Go("TimerGroup", p.transform).transform).transform, false);
          ((Component)Get(p, "oldPrice")).transform.SetParent(Go("OldPriceBack", p.transform, typeof(Image)).transform, false);
      }
      if (p is DailyPopup)
      {
          var days = Enumerable.Range(0, GameInSchedule.DAY_COUNT).Select(i => Make<DailyPopupObject>("day" + i, p.transform, c => c.gameObject.AddComponent<Button>())).ToList();
          foreach (var day in days)
              foreach (var prize in new[] { "humanPrize", "ballPrize" })
              {
                  var g = (GameObject)Get(day, prize);
                  g.AddComponent<Image>();
                  Go("Icon", g.transform, typeof(Image));
              }
          Set(p, "dailyPopupObjects", days);
      }
  }
  [Fact] public void ScratchPopups() {
    EngineLoop.Reset(); Program.Start(Directory.CreateTempSubdirectory("s").FullName);
    var all = (System.Collections.Generic.List<BasePopup>)Get(Common.PopupManager.Instance, "allPopupsPrefabs");
    foreach (var p in all) PopupLayout(p);
    var model = StatisticsManager.Instance.UserProfileModel;
    Common.PopupManager.Instance.ShowOfferPopup(null);
    Program.Command("wait 1"); Program.Command("show"); Program.Command("click UI/Popups/OfferPopup/offerButton"); Program.Command("wait 2"); Program.Command("show");
    Common.PopupManager.Instance.ShowDailyPopup();
    Program.Command("wait 1"); Program.Command("click UI/Popups/DailyPopup/claimButton"); Program.Command("wait 8"); Program.Command("show");
    System.Console.WriteLine("OWN " + string.Join(",", model.InventoryItems.Select(i => i.InventoryId)) + " coins " + model.GetWallet<global::Shop.Impl.SoftCurrency>().Amount + " pref " + PlayerPrefs.GetInt(DailyPopup.PREF_KEY, 0) + " day " + PlayerPrefs.GetInt(ShopTestLogic.SHOP_DAY, 0));
  }
}}
