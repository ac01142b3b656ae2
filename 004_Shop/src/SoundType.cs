/// <summary>
/// Effect sounds of the popups; PopupExtensions.Sounds plays them through SoundManger.
/// </summary>
public enum SoundType
{
    FX_BONUS2,
    FX_COINS,
    FX_POPUP,
    FX_REWARD,
    FX_GEM
}
