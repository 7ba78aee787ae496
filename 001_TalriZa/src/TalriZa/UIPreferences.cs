namespace TalriZa
{
    using System.ComponentModel;
    using System.Windows;

    using NBEngineLib;
    using Microsoft.Win32;

    /// <summary>
    /// Contains common user preferences for the User interface
    /// </summary>
    public class UIPreferences : DependencyObject, INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the UIPreferences class
        /// </summary>
        public UIPreferences(IPreferences nbPreferences)
        {
            // As a DependencyObject, this instance must be used on the thread that created it.
            this.nbPreferences = nbPreferences;
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets whether tooltips are enabled
        /// </summary>
        public bool IsToolTipsEnabled
        {
            get
            {
                // The cache is static, so the first instance with preferences fills it for every
                // instance. While the stored value is null, it is read again on each access.
                if (isToolTipsEnabled == null && nbPreferences != null)
                {
                    isToolTipsEnabled = (bool?)this.nbPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_TOOLTIPS);
                }

                // With no preferences object and nothing set, this reports false.
                return ((isToolTipsEnabled != null) && (bool)isToolTipsEnabled);
            }

            set 
            { 
                // Changes only the shared cache, never nbPreferences. Other instances see the new
                // value but raise no PropertyChanged.
                isToolTipsEnabled = (bool?)value;
                this.OnPropertyChanged("IsToolTipsEnabled");
            }
        }

        /// <summary>
        /// Dependency Property to get/set whether online storage services are enabled for this PC
        /// </summary>
        public static readonly DependencyProperty IsOnlineStorageEnabledProperty = DependencyProperty.Register("IsOnlineStorageEnabled", typeof(bool), typeof(UIPreferences), new UIPropertyMetadata(true));

        /// <summary>
        /// Gets or sets whether online storage services are enabled for this PC.
        /// </summary>
        public bool IsOnlineStorageEnabled
        { 
            get
            {
                // Defaults to true until set. Changes are reported through the dependency property
                // system, not PropertyChanged.
                return (bool)GetValue(IsOnlineStorageEnabledProperty);
            }

            set
            {
                SetValue(IsOnlineStorageEnabledProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Implements the OnPropertyChanged to update the UI property updates
        /// </summary>
        /// <param name="propertyInfo">Passes the name of the property that has changed</param>
        private void OnPropertyChanged(string propertyInfo)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyInfo));
            }
        }

        /// <summary>
        /// Implements the INotifyPropertyChanged interface
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Cached value of the tooltips preference
        /// </summary>
        private static bool? isToolTipsEnabled = null;

        #region "Private variables"

        IPreferences nbPreferences;
        
        #endregion
    }
}
