/*
 * Stores four Field objects and raises PropertyChanged, named after the property, whenever a
 * setter stores a different one.
 */
using System.ComponentModel;

namespace DalneDor.Models
{
    /// <summary>
    /// Forgot-password form: the e-mail, the mailed one-time code and the new password twice.
    /// </summary>
    public class ForgotPasswordModel : INotifyPropertyChanged
    {
        public Field EmailId
        {
            get => _emailId;
            set
            {
                // Assigning null to a property that holds a Field counts as a change and raises
                // the event; a later read then returns null.
                if (Equals(_emailId, value))
                {
                    return;
                }

                _emailId = value;
                // Replacing EmailId notifies, but edits inside the existing Field raise nothing
                // here.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EmailId)));
            }
        }

        public Field OTP
        {
            get => _otp;
            set
            {
                if (Equals(_otp, value))
                {
                    return;
                }

                // Same check as EmailId: assigning the same instance again raises no event.
                _otp = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(OTP)));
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

                // The field is stored before the event, so handlers that read ConfirmPassword see
                // the new Field.
                _confirmPassword = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ConfirmPassword)));
            }
        }

        /// <summary>
        /// Null until something subscribes; OnPropertyChanged checks for that.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set up front so bindings to the fields' Name never meet a null Field.
        /// </summary>
        private Field _emailId = new Field();
        private Field _otp = new Field();
        private Field _newPassword = new Field();
        private Field _confirmPassword = new Field();

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Handlers run on the caller's thread, before the setter returns.
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
