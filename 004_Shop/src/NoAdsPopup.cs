using UnityEngine;


/// <summary>
/// Derives from BasePopup and declares no members of its own.
/// </summary>
public class NoAdsPopup : BasePopup
{
    
}
