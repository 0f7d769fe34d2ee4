/*
 * Groups the five entries of a registration form as Field objects created at construction: first
 * and last name, email, password and its confirmation. Each setter raises PropertyChanged only
 * when a different Field instance is assigned. Typing into an entry changes that Field's Name and
 * raises the event on the Field itself. Password and ConfirmPassword aren't compared in this
 * class; each Field carries its own IsNotValid and NotValidMessageError for whatever result is
 * recorded.
 */
using System.ComponentModel;

namespace DalneDor.Models
{
    public class UserRegistration : INotifyPropertyChanged
    {
        public Field FirstName 
        { 
            get => _firstName;
            set
            {
                // Equals with Field arguments compares references, so a new Field with the same
                // Name still counts as a change and raises the event.
                if(Equals(_firstName, value))
                {
                    return;
                }

                _firstName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FirstName)));
            }
        }

        public Field LastName
        {
            get => _lastName;
            set
            {
                if (Equals(_lastName, value))
                {
                    return;
                }

                _lastName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(LastName)));
            }
        }

        public Field Email
        {
            get => _email;
            set
            {
                if (Equals(_email, value))
                {
                    return;
                }

                _email = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Email)));
            }
        }

        public Field Password
        {
            get => _password;
            set
            {
                if (Equals(_password, value))
                {
                    return;
                }

                _password = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Password)));
            }
        }

        /// <summary>
        /// This is a separate Field instance from Password, so each can hold its own error flag and
        /// message.
        /// </summary>
        public Field ConfirmPassword
        {
            get => _confirmPassword;
            set
            {
                if (Equals(_confirmPassword, value))
                {
                    return;
                }

                _confirmPassword = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ConfirmPassword)));
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        private Field _firstName = new Field();
        private Field _lastName = new Field();
        private Field _email = new Field();
        private Field _password = new Field();
        private Field _confirmPassword = new Field();


        public UserRegistration()
        {
        }



        /// <summary>
        /// Does nothing when no handler is attached, since the null-conditional skips the call.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
