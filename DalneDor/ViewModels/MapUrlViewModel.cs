/*
 * Holds the event and ticket chosen on a map page and turns them into MapUrl, built as
 * MapUrlPath/eventId/ticket. SelectedEvent and SelectedTicket each count their accepted changes
 * and rebuild MapUrl only from their second change on, so the first value each receives produces
 * no URL. OnPushNotificationReceived fetches one event from the catalog API by App.EventId and
 * stores it in Event, whose setter records it through IFirebaseEvents. BackNavigationCommand pops
 * a page or, when only one page remains, rebuilds the root.
 */
namespace DalneDor.ViewModels
{
    using MvvmHelpers;
    using DalneDor.Common;
    using DalneDor.DependencyInjection;
    using DalneDor.Helpers;
    using DalneDor.Models;
    using DalneDor.Services;
    using DalneDor.SQLLiteTable;
    using DalneDor.Views;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    /// <summary>
    /// Class for map url view model
    /// </summary>
    public class MapUrlViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for event
        /// </summary>
        private Events events;

        /// <summary>
        /// Backing field for event name
        /// </summary>
        private string eventName;

        /// <summary>
        /// Backing field for event descriptions
        /// </summary>
        private string eventDescriptions;

        /// <summary>
        /// Backing field of event index
        /// </summary>
        private int eventIndex;

        /// <summary>
        /// Backing field for number of tickets
        /// </summary>
        private List<Tickets> numberOfTickets;

        /// <summary>
        /// Backing field for selected ticket
        /// </summary>
        private Tickets selectedTicket;

        /// <summary>
        /// Backing field to identify selected Ticket index
        /// </summary>
        private int countedTicket;

        /// <summary>
        /// Backing field for Selected Event.
        /// </summary>
        private Events selectedEvent;

        /// <summary>
        /// Backing field of count selected event
        /// </summary>
        private int countSelectedEvent;

        /// <summary>
        /// Backing field of event detail list
        /// </summary>
        private ObservableRangeCollection<Events> eventDetailsList;

        /// <summary>
        /// Backing field of map url
        /// </summary>
        private string mapUrl;


        /// <summary>
        /// Initializes a new instance of the <see cref="MapUrlViewModel" /> class
        /// </summary>
        public MapUrlViewModel()
        {
            // The ticket choices come from a new TikcetList. App.IsMapPageVisited turns true as
            // soon as any instance is created, whether or not a URL is ever built.
            TikcetList ticketList = new TikcetList();
            this.NumberOfTickets = ticketList.Tickets;
            this.countSelectedEvent = 0;
            App.IsMapPageVisited = true;
        }

        /// <summary>
        /// Gets or sets MapUrl
        /// </summary>
        public string MapUrl
        {
            get
            {
                return this.mapUrl;
            }

            set
            {
                // Equal text under ordinal comparison returns early, so reassigning the same URL
                // raises no change.
                if (string.Equals(this.mapUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.SetProperty(ref this.mapUrl, value);
                this.OnPropertyChanged("MapUrl");
            }
        }
        /// <summary>
        /// Gets or sets event
        /// </summary>
        public Events Event
        {
            get
            {
                return this.events;
            }

            set
            {
                if (object.Equals(this.events, value))
                {
                    return;
                }

                this.events = value;
                // A null event is stored and notified but not recorded. A non-null one is sent to
                // IFirebaseEvents with its Name and ID before the notification is raised.
                if (value != null)
                {
                    DependencyService.Get<IFirebaseEvents>().WriteEvents(this.Event.Name, this.Event.ID);
                }

                this.OnPropertyChanged("Event");
            }
        }

        /// <summary>
        /// Gets or sets event name
        /// </summary>
        public string EventName
        {
            get
            {
                return this.eventName;
            }

            set
            {
                if (string.Equals(this.eventName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.eventName = value;
                this.OnPropertyChanged("EventName");
            }
        }

        /// <summary>
        /// Gets or sets event descriptions
        /// </summary>
        public string EventDescriptions
        {
            get
            {
                return this.eventDescriptions;
            }

            set
            {
                if (string.Equals(this.eventDescriptions, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.eventDescriptions = value;
                this.OnPropertyChanged("EventDescriptions");
            }
        }

        /// <summary>
        /// Gets or sets event index
        /// </summary>
        public int EventIndex
        {
            get
            {
                return this.eventIndex;
            }

            set
            {
                if (eventIndex == value)
                {
                    return;
                }

                this.SetProperty(ref this.eventIndex, value);
                this.OnPropertyChanged("EventIndex");
            }
        }

        /// <summary>
        /// Gets or sets list of Number of Tickets
        /// </summary>
        public List<Tickets> NumberOfTickets
        {
            get
            {
                return this.numberOfTickets;
            }

            set
            {
                if (object.Equals(this.numberOfTickets, value))
                {
                    return;
                }

                this.numberOfTickets = value;
                this.OnPropertyChanged("NumberOfTickets");
            }
        }

        /// <summary>
        /// Gets or sets selected ticket
        /// </summary>
        public Tickets SelectedTicket
        {
            get
            {
                return this.selectedTicket;
            }

            set
            {
                if (object.Equals(this.selectedTicket, value))
                {
                    return;
                }

                this.selectedTicket = value;
                this.OnPropertyChanged("SelectedTicket");
                // countedTicket grows on every accepted change and is never reset, so the first
                // distinct ticket only updates the selection. From the second change on, MapUrl is
                // rebuilt: with event ID "12" and Ticket 2 it becomes MapUrlPath + "/12/2". If no
                // event is selected yet, reading SelectedEvent.ID throws; the exception is logged
                // and MapUrl keeps its old value.
                this.countedTicket++;
                if (this.countedTicket > 1)
                {
                    try
                    {
                        this.MapUrl = string.Format("{0}/{1}/{2}", TicketAppResource.MapUrlPath, this.SelectedEvent.ID, this.selectedTicket.Ticket);
                    }
                    catch (Exception ex)
                    {
                        LogManager.Savelog(ex.StackTrace, ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets selected event
        /// </summary>
        public Events SelectedEvent
        {
            get
            {
                return this.selectedEvent;
            }

            set
            {
                if (object.Equals(this.selectedEvent, value))
                {
                    return;
                }
                try
                {
                    // The field and its notification come first. A null value then throws on .Name
                    // inside the try, so it is logged, and EventName, EventDescriptions and the
                    // counter stay as they were.
                    this.selectedEvent = value;
                    this.OnPropertyChanged("SelectedEvent");
                    this.EventName = this.selectedEvent.Name;
                    this.EventDescriptions = this.selectedEvent.EventDescriptions;
                    this.countSelectedEvent++;
                    // This mirrors the ticket setter: from the second accepted event on, MapUrl is
                    // rebuilt with the current ticket. A null SelectedTicket makes the format
                    // throw, and the exception is logged. The two counters are independent of each
                    // other.
                    if (countSelectedEvent > 1)
                    {
                        this.MapUrl = string.Format("{0}/{1}/{2}", TicketAppResource.MapUrlPath, this.selectedEvent.ID, this.SelectedTicket.Ticket);
 
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                }
            }
        }

        /// <summary>
        /// Gets or sets event detail list
        /// </summary>
        public ObservableRangeCollection<Events> EventDetailsList
        {
            get
            {
                return this.eventDetailsList;
            }

            set
            {
                if (object.Equals(this.eventDetailsList, value))
                {
                    return;
                }

                this.SetProperty(ref this.eventDetailsList, value);
                this.OnPropertyChanged("EventDetailsList");
            }
        }

        /// <summary>
        /// Gets back Navigation going back to previous page
        /// </summary>
        public Command BackNavigationCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // App.NotificationBunchId is reset to 0 on both paths. With one page on the
                    // stack there is nothing to pop, so a new MainRootPage inside a bar-less
                    // NavigationPage becomes the root; otherwise the top page is popped.
                    App.NotificationBunchId = 0;
                    if (Application.Current.MainPage.Navigation.NavigationStack.Count == 1)
                    {
                        var mainRootPage = new MainRootPage();
                        NavigationPage.SetHasNavigationBar(mainRootPage, false);
                        var navigationPage = new NavigationPage(mainRootPage);
                        Application.Current.MainPage = navigationPage;
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                });
            }
        }

        /// <summary>
        /// Method to get event details on push notification received
        /// </summary>
        /// <returns>Awaitable task</returns>
        public async Task OnPushNotificationReceived()
        {
            try
            {
                BaseServiceForAPI baseServiceForApi = new BaseServiceForAPI();
                HttpClient httpClient = baseServiceForApi.GetClientService();
                // The URL is CatalogURL followed by "events/" and App.EventId; an EventId of 305
                // gives CatalogURL + "events/305".
                string url = string.Format(TicketAppResource.CatalogURL + "events/{0}", App.EventId);
                var result = await httpClient.GetAsync(url);
                // A missing response or a failed status skips all of the following. Event stays
                // unchanged and no message is shown.
                if (result != null && result.IsSuccessStatusCode && result.Content != null)
                {
                    var dataSouce = await result.Content.ReadAsStringAsync();
                    Result eventResult = Newtonsoft.Json.JsonConvert.DeserializeObject<Result>(dataSouce);
                    // A body that deserializes to null leaves Event unchanged.
                    if (eventResult != null)
                    {
                        // Every nested field read here (text, date, venue, city, stateProvince)
                        // must be present, or the throw lands in the catch below. The date strings
                        // use the current culture: "ddd" gives the short weekday name, "dd MMM" a
                        // two-digit day with the short month, and "h:mm tt" a 12-hour time with
                        // its AM/PM designator. EventDescriptions joins city and state
                        // abbreviation with ", ". Assigning Event triggers the Firebase write in
                        // its setter.
                        this.Event = new Events
                        {
                            ID = eventResult.id.ToString(),
                            Name = eventResult.text.name,
                            DisplayDate = eventResult.date.datetime,
                            VenueName = eventResult.venue.text.name,
                            WeekDay = eventResult.date.datetime.ToString("ddd"),
                            Day = eventResult.date.datetime.ToString("dd MMM"),
                            Time = eventResult.date.datetime.ToString("h:mm tt"),
                            EventDescriptions = eventResult.city.text.name + ", " + eventResult.stateProvince.text.abbr,
                            City = eventResult.city.text.name,
                            StateProvince = eventResult.stateProvince.text.abbr
                        };
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert!", "No information is added", "Ok");
                        // An empty body replaces the root with a MainRootPage in a NavigationPage
                        // without a bar, as elsewhere.
                        var rootPage = new MainRootPage();
                        NavigationPage.SetHasNavigationBar(rootPage, false);
                        Application.Current.MainPage = new NavigationPage(rootPage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the request, the parsing or the field reads ends here. It is
                // logged, the shared retry message is shown, and Event keeps its previous value.
                LogManager.Savelog(ex.StackTrace, ex.Message);
                await Application.Current.MainPage.DisplayAlert("Alert!", Utility.TryAfterSomeTime, "Ok");
            }
        }
    }
}
