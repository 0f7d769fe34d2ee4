/*
 * Holds the change-password form as three Field objects and raises PropertyChanged when one of
 * them is replaced.
 */
using System.ComponentModel;

namespace DalneDor.Models
{
    /// <summary>
    /// Change-password form. Each field keeps its own value and error state.
    /// </summary>
    public class ChangePasswordModel : INotifyPropertyChanged
    {
        public Field OldPassword
        {
            get => _oldPassword;
            set
            {
                // Static object.Equals treats null against a non-null field as unequal; the same
                // instance, or an equal one if Field overrides Equals, raises no event.
                if (Equals(_oldPassword, value))
                {
                    return;
                }

                _oldPassword = value;
                // Only replacing the Field notifies; changes made inside a Field raise nothing
                // from this class.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(OldPassword)));
            }
        }

        public Field NewPassword
        {
            get => _newPassword;
            set
            {
                if (Equals(_newPassword, value))
                {
                    return;
                }

                _newPassword = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(NewPassword)));
            }
        }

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

        /// <summary>
        /// Fires with the property's name whenever a setter stores a new Field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set up front so bindings to the fields' Name never meet a null Field.
        /// </summary>
        private Field _oldPassword = new Field();
        private Field _newPassword = new Field();
        private Field _confirmPassword = new Field();

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The null-conditional call means that raising the event with no subscribers does
            // nothing.
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
