namespace Assets.Code.PopUps
{
    /// <summary>
    /// The countdown of the special offer, in seconds.
    /// </summary>
    public static class OfferPopup
    {
        public const float MaxTime = 24 * 60 * 60;

        public static float LeftTime { get; set; }

        public static long LeftTimeMSec => (long)(LeftTime * 1000);
    }
}
