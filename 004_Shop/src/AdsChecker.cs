using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Paces interstitials with a play timer that runs while a level is in progress, plus a round
/// countdown taken from cashSec values.
/// </summary>
public class AdsChecker : MonoBehaviour
{
  private float currentTime;
  private int gameNumber;
  private bool isStartTime;
  private float timeToShowEnd;

  private void Awake()
  {
    // The timer starts negative, so the first-show delay has to pass before any threshold can be
    // reached.
    currentTime = -cashSec.FloatForMath(false, cashSec.FalseFloatKey.FIRST_SHOW_AD);
    gameNumber = -1;
    isStartTime = false;
  }

  private void Start()
  {
    // Gameplay events are wired only after remote config initializes; earlier level completions
    // never count.
    RemoteConfig.OnInitialized += RemoteConfig_OnInitialized;
  }

  private void RemoteConfig_OnInitialized()
  {
    AdvertisingManager.OnAdsShow += AdvertisingManager_OnAdsShow;
    Level.OnLevelCompleted += Level_OnLevelCompleted;
    LevelManager.OnLevelCreated += LevelManager_OnLevelCreated;
    UiManager.OnRestart += UiManager_OnRestart;
  }

  private bool IsAdsGracePeriod
  {
    get
    {
      // No interstitial is shown while LevelPosition is below the "DELAYIGNORINGINTER" value.
      return Data.LevelPosition
               < cashSec.IntForMath("DELAYIGNORINGINTER");
    }
  }

  private void OnDestroy()
  {
    AdvertisingManager.OnAdsShow -= AdvertisingManager_OnAdsShow;
    Level.OnLevelCompleted -= Level_OnLevelCompleted;
    LevelManager.OnLevelCreated -= LevelManager_OnLevelCreated;
    UiManager.OnRestart -= UiManager_OnRestart;
  }

  private void Update()
  {
    if (isStartTime)
    {
      currentTime += Time.deltaTime;
    }
  }

  private void AdvertisingManager_OnAdsShow()
  {
    isStartTime = false;
    // A negative deadline makes the next completion start a fresh interval from the current time.
    timeToShowEnd = -cashSec.FloatForMath(false, cashSec.FalseFloatKey.BETWEENINTERTIME);
  }

  private void Level_OnLevelCompleted(LevelType levelType)
  {
    TryShowInterstitial();
  }

  private void LevelManager_OnLevelCreated(List<Stage> stages)
  {
    isStartTime = true;
  }

  private void UiManager_OnRestart()
  {
  }

  private void TryShowInterstitial() 
  {
    isStartTime = false;
    currentTime += Time.deltaTime;

    if (timeToShowEnd < 0)
    {
      timeToShowEnd = currentTime + cashSec.FloatForMath(false, cashSec.FalseFloatKey.BETWEENINTERTIME);
      if (gameNumber < 0)
      {
        gameNumber = cashSec.IntForMath("FIRSTROUNDSNUMBER");
      }
    }

    if ((timeToShowEnd != -cashSec.FloatForMath(false, cashSec.FalseFloatKey.BETWEENINTERTIME)) &&
      (currentTime > timeToShowEnd) && (gameNumber >= 0))
    {
      --gameNumber;
      if (gameNumber == 0)
      {
        timeToShowEnd = cashSec.FloatForMath(false, cashSec.FalseFloatKey.BETWEENINTERTIME);
        gameNumber = -1;
      }

      // Both the grace period and the availability check can skip the show after gameNumber has
      // already been decremented.
      if (!AdvertisingManager.Instance.isRewardedAvailable || IsAdsGracePeriod)
      {
        return;
      }
      else
      {
        AdvertisingManager.Instance.ShowInterstitial();
      }
    }
  }
}
