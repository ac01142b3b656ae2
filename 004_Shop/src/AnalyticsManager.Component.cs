using Facebook.Unity;
using Prinomex.Base;
using UnityEngine;


/// <summary>
/// A MonoBehaviour, so it exists only when attached to a GameObject.
/// </summary>
public partial class AnalyticsManager : MonoBehaviour, IAnalytics
{
    
}
