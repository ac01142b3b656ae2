using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Derives from BaseScreen and declares no members of its own.
/// </summary>
public class DeadScreen : BaseScreen
{
    
}
