// Stand-in for Rg.Plugins.Popup's ScaleAnimation and MoveAnimationOptions: values only, nothing is animated.
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    /// <summary>
    /// Rg.Plugins.Popup's enum also has Left, Right and Top.
    /// </summary>
    public enum MoveAnimationOptions { Center, Bottom }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public int DurationIn { get; set; }
        public Easing EasingIn { get; set; }
    }
}
