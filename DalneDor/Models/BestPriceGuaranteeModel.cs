/*
 * Holds the entries of a best-price guarantee form as bindable state. Eight text entries are Field
 * objects, while the event date and time are plain values. Each setter compares the new value with
 * the stored one and raises PropertyChanged with the property's name only when they differ. Edits
 * made inside a Field raise that Field's own event, not this model's, so a listener that needs
 * every edit subscribes to the nested Field.
 */
using System;
using System.ComponentModel;

namespace DalneDor.Models
{
    public class BestPriceGuaranteeModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Equals falls back to reference comparison here, because Field as shown doesn't override
        /// it. Replacing the Field with a new instance raises the event even if its Name is
        /// unchanged, while reassigning the same instance does nothing. The same holds for every
        /// Field-typed property below.
        /// </summary>
        public Field DeviceId
        {
            get => _deviceId;
            set
            {
                if (Equals(_deviceId, value))
                {
                    return;
                }

                _deviceId = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DeviceId)));
            }
        }

        public Field EventName
        {
            get => _eventName;
            set
            {
                if (Equals(_eventName, value))
                {
                    return;
                }

                _eventName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EventName)));
            }
        }

        public Field VenueName
        {
            get => _venueName;
            set
            {
                if (Equals(_venueName, value))
                {
                    return;
                }

                _venueName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(VenueName)));
            }
        }

        /// <summary>
        /// DateTime is compared by value, so assigning an identical date and time raises nothing.
        /// The default also carries the time of day, not only the date.
        /// </summary>
        public DateTime EventDate
        {
            get => _eventDate;
            set
            {
                if (Equals(_eventDate, value))
                {
                    return;
                }

                _eventDate = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EventDate)));
            }
        }

        public TimeSpan EventTime
        {
            get => _eventTime;
            set
            {
                if (Equals(_eventTime, value))
                {
                    return;
                }

                _eventTime = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EventTime)));
            }
        }

        public Field Section
        {
            get => _section;
            set
            {
                if (Equals(_section, value))
                {
                    return;
                }

                _section = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Section)));
            }
        }


        public Field Row
        {
            get => _row;
            set
            {
                if (Equals(_row, value))
                {
                    return;
                }

                _row = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Row)));
            }
        }

        public Field Quantity
        {
            get => _quantity;
            set
            {
                if (Equals(_quantity, value))
                {
                    return;
                }

                _quantity = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Quantity)));
            }
        }

        public Field CompetitorsName
        {
            get => _competitorsName;
            set
            {
                if (Equals(_competitorsName, value))
                {
                    return;
                }

                _competitorsName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CompetitorsName)));
            }
        }
        public Field CompetitorsPrice
        {
            get => _competitorsPrice;
            set
            {
                if (Equals(_competitorsPrice, value))
                {
                    return;
                }

                _competitorsPrice = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CompetitorsPrice)));
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each entry starts as a fresh Field with a null Name, so these getters return null only
        /// if a caller assigns null.
        /// </summary>
        private Field _deviceId = new Field();
        private Field _eventName = new Field();
        private Field _venueName = new Field();
        /// <summary>
        /// EventDate and EventTime read the local clock separately. If the date is read at
        /// 23:59:59.9999 and the time just after midnight, EventDate stays on day D while EventTime
        /// is 00:00 of the next day.
        /// </summary>
        private DateTime _eventDate = DateTime.Now;
        private TimeSpan _eventTime = DateTime.Now.TimeOfDay;
        private Field _section = new Field();
        private Field _row = new Field();
        private Field _quantity = new Field();
        private Field _competitorsName = new Field();
        private Field _competitorsPrice = new Field();

            
        /// <summary>
        /// The field initializers above run before this empty body, so a new model is fully
        /// populated when it is returned.
        /// </summary>
        public BestPriceGuaranteeModel()
        {
        }



        /// <summary>
        /// The null-conditional skips the call when no handler is attached. Being protected, it is
        /// also reachable from subclasses.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }

}
