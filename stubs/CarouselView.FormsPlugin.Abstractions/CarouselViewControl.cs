// Stand-in for CarouselView.FormsPlugin's CarouselViewControl: a view holding its bindable items and item template,
// showing its slides (the items that are views, else the template's content for each item) one after another.
using System.Collections;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum IndicatorsShape { Circle, Square }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowSlides());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowSlides());

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// Draws no indicators here, unlike the plugin.
        /// </summary>
        public bool ShowIndicators { get; set; }

        public IndicatorsShape IndicatorsShape { get; set; }

        void ShowSlides()
        {
            // Stacks every slide in one StackLayout, all visible at once, unlike the plugin, which
            // shows one slide at a time with swiping.
            var slides = new StackLayout();
            foreach (var item in ItemsSource ?? new object[0])
            {
                var slide = item as View ?? ItemTemplate?.CreateContent() as View;
                if (slide == null) continue;
                if (slide != item) slide.BindingContext = item;
                slides.Children.Add(slide);
            }
            Content = slides;
        }
    }
}
