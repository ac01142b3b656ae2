using System.Collections.Generic;
using Integration.RemoteConfig;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Paces interstitials with a play timer that runs while a level is in progress, plus a round
/// countdown taken from the remote config.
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
    currentTime = -RemoteConfig.GetCurrent().MinTimeInterstitialForStart;
    gameNumber = -1;
    isStartTime = false;
  }

  private void Start()
  {
    // Gameplay events are wired only after remote config initializes; earlier level completions
    // never count.
    // The remote values may already be in (OnInitialized is raised once): then wire them now.
    if (RemoteConfig.IsInitialized)
    {
      RemoteConfig_OnInitialized();
      return;
    }
    RemoteConfig.OnInitialized += RemoteConfig_OnInitialized;
  }

  private void RemoteConfig_OnInitialized()
  {
    // The remote values are in (Awake read the defaults): the first interstitial waits their
    // first-show delay of play (the first deadline is 0), and the round countdown starts.
    currentTime = -RemoteConfig.GetCurrent().MinTimeInterstitialForStart;
    gameNumber = RemoteConfig.GetCurrent().MinGameBetweenAds;
    AdvertisingManager.OnAdsShow += AdvertisingManager_OnAdsShow;
    LevelManager.OnLevelCompleted += LevelManager_OnLevelCompleted;
    LevelManager.OnLevelCreated += LevelManager_OnLevelCreated;
    UiManager.OnRestart += UiManager_OnRestart;
  }

  private bool IsAdsGracePeriod
  {
    get
    {
      // No interstitial is shown while the level reached is below MinLevelsForInterstitial.
      return LevelManager.Instance.LastCompletedChallenge
               < RemoteConfig.GetCurrent().MinLevelsForInterstitial;
    }
  }

  private void OnDestroy()
  {
    RemoteConfig.OnInitialized -= RemoteConfig_OnInitialized;
    AdvertisingManager.OnAdsShow -= AdvertisingManager_OnAdsShow;
    LevelManager.OnLevelCompleted -= LevelManager_OnLevelCompleted;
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
    timeToShowEnd = -RemoteConfig.GetCurrent().MinTimeBetweenAds;
  }

  private void LevelManager_OnLevelCompleted(LevelType levelType)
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
      timeToShowEnd = currentTime + RemoteConfig.GetCurrent().MinTimeBetweenAds;
      if (gameNumber < 0)
      {
        gameNumber = RemoteConfig.GetCurrent().MinGameBetweenAds;
      }
    }

    if ((timeToShowEnd != -RemoteConfig.GetCurrent().MinTimeBetweenAds) &&
      (currentTime > timeToShowEnd) && (gameNumber >= 0))
    {
      --gameNumber;
      if (gameNumber == 0)
      {
        // Negative, as after an ad: a skipped show still lets the next completion start a round.
        timeToShowEnd = -RemoteConfig.GetCurrent().MinTimeBetweenAds;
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
