/*
 * Observable user profile and notification settings for data binding. Every setter returns early
 * when the new value equals the stored one, and otherwise stores it and raises OnPropertyChanged
 * from MvvmHelpers' BaseViewModel. The three notification switches also set IsUIChanged to true,
 * marking that a setting changed since the flag was last cleared.
 */
using MvvmHelpers;
using System;

namespace DalneDor.Services
{
    public class UserInfo : BaseViewModel
    {
        private string email;
        private string firstName;
        private string lastName;
        private string customerId;
        private bool hasRegistered;
        private bool discountTickets;
        private bool freeTickets;
        private bool mapBubbleShow;
        /// <summary>
        /// Counts real changes to DiscountTickets, FreeTickets and MapBubbleShow; nothing in this
        /// class resets it.
        /// </summary>
        private int countUIChnage;
        private string loginProvider;
        private bool isUIChanged;

        public UserInfo()
        {
        }

        public string Email
        {
            get { return email; }
            set
            {
                if (string.Equals(email, value, StringComparison.Ordinal))
                {
                    return;
                }
                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string FirstName
        {
            get { return firstName; }
            set
            {
                if (string.Equals(firstName, value, StringComparison.Ordinal))
                {
                    return;
                }

                firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        public string LastName
        {
            get { return lastName; }
            set
            {
                if (string.Equals(lastName, value, StringComparison.Ordinal))
                {
                    return;
                }

                lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        public string CustomerId
        {
            get { return customerId; }
            set
            {
                if (string.Equals(customerId, value, StringComparison.Ordinal))
                {
                    return;
                }

                customerId = value;
                OnPropertyChanged(nameof(CustomerId));
            }
        }

        public bool HasRegistered
        {
            get { return hasRegistered; }
            set
            {
                // HasRegistered leaves the counter and IsUIChanged untouched.
                if (hasRegistered == value)
                {
                    return;
                }

                hasRegistered = value;
                OnPropertyChanged(nameof(HasRegistered));
            }
        }


        public bool DiscountTickets
        {
            get { return discountTickets; }
            set
            {
                if (discountTickets == value)
                {
                    return;
                }
                discountTickets = value;
                // The count rises before the test, so the first change already passes it: 0
                // becomes 1, 1 >= 1, and IsUIChanged is set. Its change event fires before the one
                // for DiscountTickets.
                countUIChnage++;
                if (countUIChnage >= 1)
                {
                    IsUIChanged = true;
                }
                OnPropertyChanged(nameof(DiscountTickets));
            }
        }



        public bool FreeTickets
        {
            get { return freeTickets; }
            set
            {
                // Setting the current value again neither counts nor touches IsUIChanged.
                if (freeTickets == value)
                {
                    return;
                }

                freeTickets = value;
                countUIChnage++;
                if (countUIChnage >= 1)
                {
                    IsUIChanged = true;
                }
                OnPropertyChanged(nameof(FreeTickets));
            }
        }


        public bool MapBubbleShow
        {
            get { return mapBubbleShow; }
            set
            {
                if (mapBubbleShow == value)
                {
                    return;
                }

                mapBubbleShow = value;
                countUIChnage++;
                if (countUIChnage >= 1)
                {
                    IsUIChanged = true;
                }
                OnPropertyChanged(nameof(MapBubbleShow));
            }
        }

        /// <summary>
        /// Same ordinal, case-sensitive test as Email.
        /// </summary>
        public string LoginProvider
        {
            get { return loginProvider; }
            set
            {
                if (string.Equals(loginProvider, value, StringComparison.Ordinal))
                {
                    return;
                }
                loginProvider = value;
                OnPropertyChanged(nameof(LoginProvider));
            }
        }

        /// <summary>
        /// Nothing here sets this back to false. Once a caller clears it, the next switch change
        /// sets it true again, since the counter is already at least 1.
        /// </summary>
        public bool IsUIChanged
        {
            get { return isUIChanged; }
            set
            {
                if (isUIChanged == value)
                {
                    return;
                }
                isUIChanged = value;
                OnPropertyChanged(nameof(IsUIChanged));
            }
        }
    }
}
