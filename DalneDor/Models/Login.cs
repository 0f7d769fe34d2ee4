/*
 * Groups the email and password entries of a sign-in form as two Field objects. PropertyChanged is
 * raised only when either reference is replaced.
 */
using System.ComponentModel;

namespace DalneDor.Models
{
    public class Login : INotifyPropertyChanged
    {
        public Field Email
        {
            get => _email;
            set
            {
                // Equals compares references here. Edits to Email.Name raise on the Field, not on
                // this object. Assigning null is accepted, after which Email returns null.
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


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Both entries exist from construction, so bindings to Email.Name and Password.Name
        /// resolve on a new instance.
        /// </summary>
        private Field _email = new Field();
        private Field _password = new Field();


        public Login()
        {
        }



        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
