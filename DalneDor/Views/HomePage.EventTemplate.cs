/*
 * Builds, in code, the cell for one event row in a list: a ViewCell whose view is a white, padded
 * StackLayout holding a two-column grid. The left column stacks the weekday, the day and a framed
 * "from" price. The right column stacks the event name, the venue, a horizontal line of time,
 * divider and description, and a hidden remaining-tickets line. Every label binds by property name
 * to the cell's BindingContext, so the bound item must expose WeekDay, Day, LowPrice, Name,
 * VenueName, Time, EventDescriptions and RemaningTicket, or those labels stay empty.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DalneDor.Views
{
    public partial class HomePage
    {
        /// <summary>
        /// Each call creates a new control tree and a new name scope, returned typed as object, so
        /// no controls are shared between rows.
        /// </summary>
        private object LoadEventTemplate()
        {
            var cell = new ViewCell();
            // The scope is attached to the cell so that names registered below are looked up
            // within this one cell; since every call makes its own scope, "frameDetails" is
            // registered once per cell.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);

            var frameDetails = new StackLayout
            {
                Margin = new Thickness(5),
                Padding = new Thickness(5),
                BackgroundColor = Color.White
            };
            ((INameScope)nameScope).RegisterName("frameDetails", frameDetails);
            // StyleId gets the same name only when nothing has set it yet, so an existing StyleId
            // is kept.
            if (frameDetails.StyleId == null)
            {
                frameDetails.StyleId = "frameDetails";
            }

            var outerStack = new StackLayout();

            var mainGrid = new Grid();
            // This is the only row and the only star row, so it takes the grid's full height
            // whatever the factor 80 is.
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80, GridUnitType.Star) });
            // Star widths are relative: 0.23 and 0.77 sum to 1, so on a 300-unit-wide row the date
            // column gets 69 units and the details column 231.
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.23, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.77, GridUnitType.Star) });

            var dateGrid = new Grid
            {
                RowSpacing = 0d,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The column index is an attached property; it takes effect once dateGrid is added to
            // mainGrid further down.
            Grid.SetColumn(dateGrid, 0);
            // Three Auto rows, sized to content: weekday, day, then the price frame.
            dateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var weekDayLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                FontSize = 14d,
                Margin = new Thickness(0, 0, 0, 2)
            };
            Grid.SetRow(weekDayLabel, 0);
            weekDayLabel.SetBinding(Label.TextProperty, "WeekDay");
            dateGrid.Children.Add(weekDayLabel);

            var dayLabel = new Label
            {
                Margin = new Thickness(0, 2, 0, 0),
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 12d
            };
            Grid.SetRow(dayLabel, 1);
            dayLabel.SetBinding(Label.TextProperty, "Day");
            dateGrid.Children.Add(dayLabel);

            var priceFrame = new Frame
            {
                OutlineColor = new Color(0.13333334028720856, 0.3333333432674408, 0.3607843220233917, 1),
                Padding = new Thickness(2),
                Margin = new Thickness(0, 5, 0, 0),
                CornerRadius = 5f,
                HasShadow = false
            };
            Grid.SetRow(priceFrame, 2);

            var priceLabel = new Label
            {
                FontSize = 14d,
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The string format wraps the bound value, so LowPrice 250 is shown as "from 250".
            priceLabel.SetBinding(Label.TextProperty, new Binding("LowPrice", stringFormat: "from {0}"));
            priceFrame.Content = priceLabel;
            dateGrid.Children.Add(priceFrame);

            mainGrid.Children.Add(dateGrid);

            var detailsStack = new StackLayout();
            // Column 1 is the wider details column.
            Grid.SetColumn(detailsStack, 1);

            var eventGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowSpacing = 0d
            };
            // Four Auto rows, in order: name, venue, the time line, remaining tickets.
            eventGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            eventGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            eventGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            eventGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var nameLabel = new Label
            {
                TextColor = Color.Black,
                Font = Font.SystemFontOfSize(14, FontAttributes.Bold)
            };
            Grid.SetRow(nameLabel, 0);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            eventGrid.Children.Add(nameLabel);

            var venueLabel = new Label
            {
                TextColor = Color.Gray,
                Font = Font.SystemFontOfSize(12, FontAttributes.Bold)
            };
            Grid.SetRow(venueLabel, 1);
            venueLabel.SetBinding(Label.TextProperty, "VenueName");
            eventGrid.Children.Add(venueLabel);

            var timeStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            // Row 2 holds a horizontal stack, so time, divider and description flow left to right.
            Grid.SetRow(timeStack, 2);

            var timeLabel = new Label
            {
                TextColor = Color.Gray
            };
            timeLabel.SetBinding(Label.TextProperty, "Time");
            timeStack.Children.Add(timeLabel);

            // A 1-by-10 black box drawn as a thin vertical divider between time and description.
            var separator = new BoxView
            {
                WidthRequest = 1d,
                HeightRequest = 10d,
                BackgroundColor = Color.Black
            };
            timeStack.Children.Add(separator);

            var descriptionLabel = new Label
            {
                TextColor = Color.Gray,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            descriptionLabel.SetBinding(Label.TextProperty, "EventDescriptions");
            timeStack.Children.Add(descriptionLabel);

            eventGrid.Children.Add(timeStack);

            // Starts with IsVisible false, while its binding is still applied: RemaningTicket 12
            // yields "from 12 tickets remaning".
            var remainingLabel = new Label
            {
                IsVisible = false,
                TextColor = Color.Gray
            };
            Grid.SetRow(remainingLabel, 3);
            remainingLabel.SetBinding(Label.TextProperty, new Binding("RemaningTicket", stringFormat: "from {0} tickets remaning"));
            eventGrid.Children.Add(remainingLabel);

            // Assembly runs inside out: details into the grid, the grid into the outer stack, the
            // outer stack into the named root layout.
            detailsStack.Children.Add(eventGrid);
            mainGrid.Children.Add(detailsStack);
            outerStack.Children.Add(mainGrid);
            frameDetails.Children.Add(outerStack);

            // The named root layout becomes the cell's view, which is the object returned.
            cell.View = frameDetails;
            return cell;
        }
    }
}
