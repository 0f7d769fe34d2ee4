namespace DalneDor.ViewModels
{
    /// <summary>
    /// One redeemable reward tier: the picker text and the points it costs. Not the page
    /// DalneDor.Views.RewardPoint.
    /// </summary>
    public class RewardPoint
    {
        public string Text { get; set; }

        public int Value { get; set; }
    }
}
