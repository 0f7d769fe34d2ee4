/*
 * Loads discount-ticket entries into a bound list and, when one is selected, opens MapUrlPage for
 * that ticket's event. The list is loaded once, from the constructor, and IsBusy stays set until
 * the load finishes.
 */
using MvvmHelpers;
using DalneDor.Models;
using DalneDor.Services;
using DalneDor.Views;
using System;
using Xamarin.Forms;

namespace DalneDor.ViewModels
{
    public class DiscountTicketsViewModel : MvvmHelpers.BaseViewModel
    {
        private ObservableRangeCollection<DiscountTicketsModel> discountTicketsModels;
        public ObservableRangeCollection<DiscountTicketsModel> DiscountTicketsModels { get { return discountTicketsModels; } set { if (Equals(discountTicketsModels, value)) return; discountTicketsModels = value; OnPropertyChanged("DiscountTicketsModels"); } }
        public DiscountTicketsViewModel()
        {
            IsBusy = true;
            // On the UI thread, as it sets the bound list; a failed or empty load (null) sets none.
            Device.BeginInvokeOnMainThread(async () =>
            {
                DiscountTicketService discountTicketService = new DiscountTicketService();
                var discountTypeList = await discountTicketService.GetDiscountTypes();
                if (discountTypeList != null)
                    DiscountTicketsModels = new ObservableRangeCollection<DiscountTicketsModel>(discountTypeList);
                IsBusy = false;
            });
        }
        /// <summary>
        /// Write-only, so the view can bind the selection to it. A null value is ignored. Any other
        /// value pushes a new page built from an Events object holding that ticket's venue, event
        /// ID, time, date and name, with 2 passed as the page's second argument.
        /// </summary>
        public DiscountTicketsModel SelectedTicket
        {
            set
            {
                if (value != null)
                {
                    Application.Current.MainPage.Navigation.PushAsync(new MapUrlPage(new Events
                    {
                        VenueName = value.VenueName,
                        ID = value.EventId,
                        Time = value.EventTime,
                        WeekDay = value.EventDate,
                        Name = value.EventName

                    }, 2));
                }
            }
        }
    }
}
