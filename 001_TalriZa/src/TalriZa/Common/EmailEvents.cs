/*
 * Holds one email event that a WPF view can bind to: its name, numeric ID, engine profile, list
 * position and checked state. Each setter first stores the new value in its backing field, then
 * raises PropertyChanged with the property's name, so bound controls refresh. ToString returns the
 * name, so the object can be listed directly in a control.
 */
using System.ComponentModel;
using NBEngineLib;

namespace TalriZa.Common
{
    /// <summary>
    /// This class manage the email event like backup success etc
    /// </summary>
    public class EmailEvents : INotifyPropertyChanged
    {
        string eventName;

        /// <summary>
        /// Name of Event
        /// </summary>
        public string EventName
        {
            get { return eventName; }
            set
            {
                eventName = value;
                // The null check is needed because PropertyChanged is null while no listener is
                // subscribed. The event is raised on every set, even when the value is unchanged.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("EventName"));

            }
        }

        /// <summary>
        /// Controls that display an item through ToString show the event name. This returns null
        /// while EventName is unset.
        /// </summary>
        public override string ToString()
        {
            return EventName;
        }

        int eventID;

        /// <summary>
        /// ID of Email Event
        /// </summary>
        public int EventID
        {
            get { return eventID; }
            set
            {
                eventID = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("EventID"));

            }
        }

        NBProfile nbEmailEventProfile;

        /// <summary>
        /// Profile of Email Event
        /// </summary>
        public NBProfile NBEmailEventProfile
        {
            get { return nbEmailEventProfile; }
            set
            {
                nbEmailEventProfile = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("NBEmailEventProfile"));

            }
        }

        /// <summary>
        /// Stored as given. Nothing here checks it against the bounds of any array.
        /// </summary>
        int checkedItemIndex;

        /// <summary>
        /// Index of it in Array of events
        /// </summary>
        public int CheckedItemIndex
        {
            get { return checkedItemIndex; }
            set
            {
                checkedItemIndex = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CheckedItemIndex"));

            }
        }

        bool isChecked;
        /// <summary>
        /// Indicates check status of event
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Every setter raises this with a hard-coded name string. If a property is renamed, its
        /// string must change with it, or bindings to it stop refreshing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
