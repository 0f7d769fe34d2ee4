/*
 * Holds the welcome screen's state: two flags that mark whether the profile or the booking section
 * is selected, plus name, profile URL and gender text for binding. Each command switches the
 * selection by clearing one flag and then setting the other. Every setter raises a change
 * notification only when the value actually changes.
 */
using System;
using MvvmHelpers;
using DalneDor.Models;
using Xamarin.Forms;

namespace DalneDor.ViewModels
{
    public class WelcomeViewModel : BaseViewModel
    {
        /// <summary>
        /// Profile is the section selected when the screen first appears.
        /// </summary>
        public WelcomeViewModel()
        {
            IsTappedProfile = true;
            IsTappedBooking = false;
        }

        private bool isTappedProfile;
        public bool IsTappedProfile
        {
            get { return isTappedProfile; }
            set
            {
                // Returning on an equal value keeps bindings from reacting to an assignment that
                // changes nothing.
                if (isTappedProfile == value)
                    return;
                isTappedProfile = value;
                OnPropertyChanged("IsTappedProfile");
            }
        }


        private bool isTappedBooking;
        public bool IsTappedBooking
        {
            get { return isTappedBooking; }
            set
            {
                if (isTappedBooking == value)
                    return;
                isTappedBooking = value;
                OnPropertyChanged("IsTappedBooking");
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command. Its action clears the booking flag
        /// before it sets the profile flag, so for a moment both flags are false and never both
        /// true.
        /// </summary>
        public Command OnMyProfileTapped
        {
            get
            {
                return new Command(() =>
                {
                    IsTappedBooking = false;
                    IsTappedProfile = true;


                });
            }
        }

        public Command OnMyBookingTapped
        {
            get
            {
                return new Command(() =>
                {
                    IsTappedProfile = false;
                    IsTappedBooking = true;

                });
            }
        }


        string name;
        public string Name
        {
            get { return name; }
            set
            {
                // Ordinal comparison treats two nulls as equal, so assigning null twice raises
                // only one notification.
                if (string.Equals(name, value, StringComparison.Ordinal))
                    return;
                name = value;
                OnPropertyChanged("Name");
            }
        }


        private string profileUrl;
        public string ProfileUrl
        {
            get { return profileUrl; }
            set
            {
                if (string.Equals(profileUrl, value, StringComparison.Ordinal))
                    return;
                profileUrl = value;
                OnPropertyChanged("ProfileUrl");
            }
        }
        private string gender;
        public string Gender
        {
            get { return gender; }
            set
            {
                if (string.Equals(gender, value, StringComparison.Ordinal))
                    return;
                gender = value;
                OnPropertyChanged("Gender");
            }
        }
    }
}
