using DG.Tweening;
using UnityEngine;
using UnityEngine.Purchasing;


/// <summary>
/// Derives from BasePopup and declares no members of its own.
/// </summary>
public class OfferPopup : BasePopup
{
    
}
