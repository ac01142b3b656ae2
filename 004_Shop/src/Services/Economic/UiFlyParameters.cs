using Profile;
using UnityEngine;

namespace Services.Economic
{
    public enum ResourceSourceType
    {
        Reborn
    }

    public enum ResourceTargetType
    {
        Balance
    }

    /// <summary>
    /// What flies where: Amount of the currency from SourcePosition to the target.
    /// </summary>
    public class UiFlyParameters
    {
        public CurrencyType CurrencyType;
        public int Amount;
        public ResourceSourceType SourceType;
        public Vector3 SourcePosition;
        public ResourceTargetType TargetType;
        public float TransitionDurationFactor;
    }
}
