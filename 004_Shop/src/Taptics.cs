/*
 * Links game events to haptic patterns chosen in the inspector. Awake subscribes handlers to
 * static events on the UI, stage, ball, level, gift, coin and button classes, and each handler
 * plays its pattern through MMVibrationManager. OnDestroy removes the handlers, because static
 * events would otherwise keep calling into this destroyed component. A timer flag, set again
 * through DOTween after delayOnFireTaptic seconds, decides when a trail change that is not a fire
 * trail may still play the fire pattern.
 */
using UnityEngine;
using DG.Tweening;
using MoreMountains.NiceVibrations;

public class Taptics : MonoBehaviour {
    [SerializeField]
    private HapticTypes buttonTapticSettings;
    [SerializeField]
    private HapticTypes giftOpenTapticSettings;
    [SerializeField]
    private HapticTypes collisionTapticSettings;
    [SerializeField]
    private HapticTypes coinTapticSettings;
    [SerializeField]
    private HapticTypes shotTapticSettings;
    [SerializeField]
    private HapticTypes goalTapticSettings;
    [SerializeField]
    private HapticTypes fireTapticSettings;
    [SerializeField]
    private float delayOnFireTaptic;
    private bool isFireTapticAvailable;
    /// <summary>
    /// Starts false. The first wall hit only sets it, and every later wall hit plays a second
    /// collision haptic.
    /// </summary>
    bool isVibrate = false;

    private void Awake() {
        // Haptics play only while the vibration setting is on.
        MMVibrationManager.SetHapticsActive(Taptic.IsEnabled);
        UiManager.OnCoinEndFlying += UiManagerOnCoinEndFlying;
        Stage.OnStageCompleted += Stage_OnStageCompleted;
        BallPhysics.OnBallCollided += BallPhysics_OnBallCollided;
        Ball.OnShot += Ball_OnShot;
        Ball.OnTrailChanged += Ball_OnTrailChanged;
        UiManager.OnSkip += UiManagerOnOnSkip;
        Level.OnLevelLosed += LevelOnOnLevelLosed;
        GiftPopup.OnClickReward += GiftPopupOnClickReward;
        GiftPopup.OnOpenPrize += GiftPopupOnOpenPrize;
        Coin.OnCoinCollected += CoinOnCoinCollected;
        ButtonTaptic.OnAnyButtonClick += ButtonTapticOnAnyButtonClick;
    }

    private void OnDestroy() {
        UiManager.OnCoinEndFlying -= UiManagerOnCoinEndFlying;
        Stage.OnStageCompleted -= Stage_OnStageCompleted;
        BallPhysics.OnBallCollided -= BallPhysics_OnBallCollided;
        Ball.OnShot -= Ball_OnShot;
        Ball.OnTrailChanged -= Ball_OnTrailChanged;
        // UiManager.Instance may already be gone during teardown, and this check skips those
        // two unsubscribes when it is.
        if(UiManager.Instance != null)
        {
           UiManager.OnSkip -= UiManagerOnOnSkip;
           Level.OnLevelLosed -= LevelOnOnLevelLosed;
        }
        GiftPopup.OnClickReward -= GiftPopupOnClickReward;
        GiftPopup.OnOpenPrize -= GiftPopupOnOpenPrize;
        Coin.OnCoinCollected -= CoinOnCoinCollected;
        ButtonTaptic.OnAnyButtonClick -= ButtonTapticOnAnyButtonClick;
    }

    private void UiManagerOnCoinEndFlying() {
        // This handler checks Taptic.IsEnabled itself, as do the coin and button handlers. The
        // other handlers depend on SetHapticsActive from Awake.
        if(Taptic.IsEnabled) { 
            MMVibrationManager.Haptic(coinTapticSettings); 
        }
    }

    private void Stage_OnStageCompleted(Stage stage) {
        MMVibrationManager.Haptic(goalTapticSettings);
    }

    private void BallPhysics_OnBallCollided(Collider other) {
        MMVibrationManager.Haptic(collisionTapticSettings);
        // Trace: a hit on anything but a wall plays one haptic, the first wall hit plays one, and
        // every later wall hit plays two.
        if(other.CompareTag("Wall")) {
            if(isVibrate == false)
            isVibrate = true;
            else
                MMVibrationManager.Haptic(collisionTapticSettings);
        }
    }

    private void Ball_OnShot() {
        MMVibrationManager.Haptic(shotTapticSettings);
    }
    private void Ball_OnTrailChanged(bool isFireTrails) {
        // Plays when the new trail is a fire trail, or when the delay has run out. With a 0.5 s
        // delay, a change to a non-fire trail 0.3 s after a fire haptic plays nothing. The flag
        // starts false, so a non-fire change before any fire haptic also plays nothing.
        if(isFireTapticAvailable || isFireTrails) {
            StartFireTaptic();
        }
    }
    private void StartFireTaptic() {
        // The flag is cleared before playing, and the delayed call sets it true again after
        // delayOnFireTaptic seconds.
        isFireTapticAvailable = false;
        MMVibrationManager.Haptic(fireTapticSettings);
        DOVirtual.DelayedCall(delayOnFireTaptic, () => isFireTapticAvailable = true);
    }

    private void UiManagerOnOnSkip() {
        MMVibrationManager.Haptic(buttonTapticSettings);
    }

    private void LevelOnOnLevelLosed() {
        MMVibrationManager.Haptic(coinTapticSettings);
    }

    private void GiftPopupOnClickReward() {
        MMVibrationManager.Haptic(buttonTapticSettings);
    }

    private void GiftPopupOnOpenPrize() {
        MMVibrationManager.Haptic(giftOpenTapticSettings);
    }

    private void CoinOnCoinCollected(Coin coin) {
        if(Taptic.IsEnabled) { 
            MMVibrationManager.Haptic(coinTapticSettings); 
        }
    }

    private void ButtonTapticOnAnyButtonClick() {
        if(Taptic.IsEnabled) { 
            MMVibrationManager.Haptic(buttonTapticSettings); 
        }
    }
}
