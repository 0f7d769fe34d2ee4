/*
 * Builds, in code rather than XAML, two static DataTemplates for list cells: one shows each item's
 * Name as a bold, indented row of fixed height, the other shows a GroupName as white centred text
 * on a dark teal band.
 */
using DalneDor.Controles;
using DalneDor.CustomView;
using DalneDor.Helpers;
using DalneDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
    public partial class HomePage : ContentPage
    {
        private static DataTemplate CreateSuggestionTemplate()
        {
            // The lambda runs once for each cell the list creates, so every cell gets its own
            // label and layout instead of sharing one instance.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Margin = new Thickness(50, 0, 0, 0),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold
                };
                // The path is resolved against the cell's BindingContext, so the bound object
                // needs a public Name property.
                label.SetBinding(Label.TextProperty, "Name");

                var layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 35
                };
                layout.Children.Add(label);

                return new ViewCell { View = layout };
            });
        }

        private static DataTemplate CreateGroupHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                // Resolved against whatever object this cell is bound to, so that object must
                // expose GroupName.
                label.SetBinding(Label.TextProperty, "GroupName");

                var layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(5),
                    BackgroundColor = Color.FromHex("#22555C")
                };
                layout.Children.Add(label);

                return new ViewCell { View = layout };
            });
        }
    }
}
