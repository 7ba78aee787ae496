using System.ComponentModel;
using System.Windows.Input;

namespace TalriZa.Wizard
{
    /// <summary>
    /// What a wizard page wants one of the main window's wizard buttons to show. The window binds
    /// the button to these properties, so a page changes its button by setting them.
    /// </summary>
    public class WizardButtonInfo : INotifyPropertyChanged
    {
        #region Fields

        private bool isEnabled;
        private string text;
        private object toolTip;
        private bool isLicenseLimited;
        private ICommand command;

        #endregion

        #region Properties

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// The button's caption.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                OnPropertyChanged("Text");
            }
        }

        public object ToolTip
        {
            get { return toolTip; }
            set
            {
                toolTip = value;
                OnPropertyChanged("ToolTip");
            }
        }

        /// <summary>
        /// Set when the page's action needs a licence the user does not have.
        /// </summary>
        public bool IsLicenseLimited
        {
            get { return isLicenseLimited; }
            set
            {
                isLicenseLimited = value;
                OnPropertyChanged("IsLicenseLimited");
            }
        }

        /// <summary>
        /// When set, the button runs this command instead of the host's navigation alone.
        /// </summary>
        public ICommand Command
        {
            get { return command; }
            set
            {
                command = value;
                OnPropertyChanged("Command");
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
