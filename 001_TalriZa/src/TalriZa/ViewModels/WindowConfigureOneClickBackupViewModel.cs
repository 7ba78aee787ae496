/*
 * Backs a dialog that configures a one-click backup. It holds source and destination text and an
 * hour interval as notifying properties, plus configured flags and source data that callers set
 * directly. OK validates the interval with CanSaveData; on bad input that method shows a message
 * box and keeps the dialog open, and on success the owner window's DialogResult is set. Cancel
 * closes the owner. Both commands are created lazily on first access and share the CanExcute
 * predicate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalriZa.Commands;
using TalriZa.Common;
using NBEngineLib;

namespace TalriZa.ViewModels
{
    public class WindowConfigureOneClickBackupViewModel : ViewModelBase
    {
        private string detinationString;
        private string sourceString;
        private ICommand _okCommand;
        private ICommand _cancelCommand;
        /// <summary>
        /// Starts empty rather than null, so an untouched interval fails validation at the empty
        /// check in CanSaveData.
        /// </summary>
        private string _intervalTime = "";
        /// <summary>
        /// The window this view model drives. OnOK and OnCancel act on it, so it must be set before
        /// either command runs.
        /// </summary>
        private Window _owner;

        public WindowConfigureOneClickBackupViewModel(Window owner)
        {
            _owner = owner;
        }

        public string TargetPath { get; set; }

        public INBCollection SourcePathColl { get; set; }

        public string DetinationString
        {
            get
            {
                return detinationString;
            }

            set
            {
                detinationString = value;
                OnPropertyChanged("DetinationString");
            }
        }

        public string SourceString
        {
            get
            {
                return sourceString;
            }

            set
            {
                sourceString = value;
                OnPropertyChanged("SourceString");
            }
        }

        public string IntervalTime
        {
            get
            {
                return _intervalTime;
            }

            set
            {
                _intervalTime = value;
                OnPropertyChanged("IntervalTime");
            }
        }

        /// <summary>
        /// Read through to the application-wide preferences on each access.
        /// </summary>
        public IPreferences Preferences
        {
            get
            {
                return App.NBPreferences;
            }
        }

        public bool IsSourceConfigured
        {
            get;
            set;
        }

        public bool IsTargetConfigured
        {
            get;
            set;
        }

        public ICommand OKCommand
        {
            get
            {
                // Built once and then cached, so bindings get the same command instance on every
                // read.
                if (this._okCommand == null)
                {
                    this._okCommand = new Commands.DelegateCommand<object>(this.OnOK, this.CanExcute);
                }

                return this._okCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (this._cancelCommand == null)
                {
                    this._cancelCommand = new Commands.DelegateCommand<object>(this.OnCancel, this.CanExcute);
                }

                return this._cancelCommand;
            }
        }

        public bool CanSaveData()
        {
            // The numeric checks run only after IsNumber passes, because || stops at the first
            // true test; a number too large for Int32 fails int.TryParse and counts as invalid.
            int interval;
            // Accepted values are 1 through 23. For example, "5" passes every test, while "24"
            // parses to 24 and fails interval >= 24, and "0" fails interval < 1.
            if (string.IsNullOrEmpty(IntervalTime) || !UtilityFunctions.IsNumber(IntervalTime) ||
                !int.TryParse(IntervalTime, out interval) || interval < 1 || interval >= 24)
            {
                string applicationName = App.AppTitle;
                string iConfigurationErrorMsg = UtilityFunctions.LoadString("IDS_INVALID_NUMBER");

                CustomMessageBox.Show(iConfigurationErrorMsg,
                                      applicationName,
                                      MessageBoxButton.OK,
                                      MessageBoxImage.Asterisk);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The window stays open while the interval is invalid, so the user can correct it. A
        /// valid interval ends the dialog with a true result, which the window applies.
        /// </summary>
        private void OnOK(object parameter)
        {
            if (CanSaveData())
            {
                this._owner.DialogResult = true;
            }
        }
        
        private void OnCancel(object parameter)
        {
            // The window closes without DialogResult being set, so ShowDialog returns false to the
            // caller.
            this._owner.Close();
        }
    }
}
