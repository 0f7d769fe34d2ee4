/*
 * Centered spinner that starts hidden; setting IsVisibleAndIsRunning toggles visibility and
 * spinning together through Show.
 */
using Xamarin.Forms;

namespace DalneDor.Controles
{
    /// <summary>
    /// Busy overlay: IsVisibleAndIsRunning shows the view and runs its spinner together.
    /// </summary>
    public class ActivityLoader : ContentView
    {
        /// <summary>
        /// The callback runs only when the value changes, so the default false never reaches Show.
        /// </summary>
        public static readonly BindableProperty IsVisibleAndIsRunningProperty =
            BindableProperty.Create(
                nameof(IsVisibleAndIsRunning),
                typeof(bool),
                typeof(ActivityLoader),
                false,
                propertyChanged: (bindable, oldValue, newValue) => ((ActivityLoader)bindable).Show((bool)newValue));

        /// <summary>
        /// One indicator, created with the view and kept as its content for the view's lifetime.
        /// </summary>
        private readonly ActivityIndicator indicator = new ActivityIndicator
        {
            Color = Color.FromHex("#22555C"),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        public ActivityLoader()
        {
            Content = indicator;
            // Matches the property's default, so the view and the spinner start in step.
            IsVisible = false;
        }

        public bool IsVisibleAndIsRunning
        {
            get { return (bool)GetValue(IsVisibleAndIsRunningProperty); }
            set { SetValue(IsVisibleAndIsRunningProperty, value); }
        }

        private void Show(bool value)
        {
            IsVisible = value;
            indicator.IsRunning = value;
        }
    }
}
