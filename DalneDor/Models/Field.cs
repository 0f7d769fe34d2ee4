/*
 * Carries one form entry: its text in Name, and a validation state in IsNotValid and
 * NotValidMessageError. Each of these raises PropertyChanged only when its value actually changes.
 */
using System;
using System.ComponentModel;

namespace DalneDor.Models
{
    public class Field : INotifyPropertyChanged
    {
        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                // The comparison is ordinal, so changing "abc" to "ABC" counts as a change and
                // raises the event. Null equals null, so setting a fresh Field's Name to null
                // stays quiet.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        /// <summary>
        /// Defaults to false, so a new entry counts as valid until something sets this flag.
        /// </summary>
        private bool _isNotValid;

        public bool IsNotValid
        {
            get => _isNotValid;
            set
            {
                if (_isNotValid == value)
                {
                    return;
                }

                _isNotValid = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsNotValid)));
            }
        }

        private string _notValidMessageError;

        public string NotValidMessageError
        {
            get => _notValidMessageError;
            set
            {
                if (string.Equals(_notValidMessageError, value, StringComparison.Ordinal))
                {
                    return;
                }

                _notValidMessageError = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(NotValidMessageError)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Field()
        {
        }



        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
