/*
 * Code-behind for a dialog that edits a remote host profile. The constructor hands the owner
 * window, the profile and the host list to the view model found in DataContext, and the window
 * then relays its events to that view model. The password box is kept in step by hand through
 * PwdBoxPassword in both directions. Cancel closes the window with a false dialog result.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using NBEngineLib;
using TalriZa.Common;
using System.Diagnostics.CodeAnalysis;
using TalriZa.GlobalOptions.ViewModels;
using TalriZa.ViewModels;

namespace TalriZa.GlobalOptions { 
    /// <summary>
    /// Interaction logic for WindowRemoteHostSettings.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class WindowRemoteHostSettings : CustomToolWindow
    {
        #region Members

        /// <summary>
        /// Set once in the constructor from DataContext; every other member reaches the view model
        /// through the property that returns this field.
        /// </summary>
        WindowRemoteHostSettingsViewModel windowRemoteHostSettingsViewModel = null;
        #endregion

        /// <summary>
        /// Initializes the dialog with its owner, the remote profile and the list of remote hosts
        /// </summary>
        public WindowRemoteHostSettings(System.Windows.Window owner, INBProfile ftpProfile, ObservableCollection<RemoteHostList> remoteHostList)
        {
            InitializeComponent();
            
            this.Owner = owner;
            // Must come after InitializeComponent, which builds the window from its XAML; if
            // DataContext is not a WindowRemoteHostSettingsViewModel the cast yields null and the
            // next line throws NullReferenceException.
            windowRemoteHostSettingsViewModel = this.DataContext as WindowRemoteHostSettingsViewModel;
            this.WindowRemoteHostSettingsViewModel.Owner = this;
            this.WindowRemoteHostSettingsViewModel.RemoteProfile = ftpProfile;
            this.WindowRemoteHostSettingsViewModel.HostList = remoteHostList;
            // Subscribed after the initial values are assigned, so change notifications raised by
            // those assignments do not reach the handler.
            this.WindowRemoteHostSettingsViewModel.PropertyChanged += WindowRemoteHostSettingsViewModel_PropertyChanged;
            
        }

        #region Properties

        /// <summary>
        /// Lets the code that opened the dialog read the profile as the view model holds it after
        /// editing.
        /// </summary>
        public NBEngineLib.INBProfile RemoteProfile
        {
            get
            {
                return this.WindowRemoteHostSettingsViewModel.RemoteProfile;
            }
        }

        /// <summary>
        /// Passes through to the view model, so the window and the view model share one flag.
        /// </summary>
        private bool IsCreatingNewProfile
        {
            get
            {
                return this.WindowRemoteHostSettingsViewModel.IsCreatingNewProfile;
            }
            set
            {
                this.WindowRemoteHostSettingsViewModel.IsCreatingNewProfile = value;
            }
        }

        private bool IsSuccessfullPath
        {
            get
            {
                return this.WindowRemoteHostSettingsViewModel.IsSuccessfullPath;
            }

            set
            {
                this.WindowRemoteHostSettingsViewModel.IsSuccessfullPath = value;
            }
        }

        #endregion

        public WindowRemoteHostSettingsViewModel WindowRemoteHostSettingsViewModel
        {
            get
            {
                return windowRemoteHostSettingsViewModel;
            }
        }

        private void windowRemoteHostSettings_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception from the view model's Loaded is caught and discarded, so the window
            // still opens.
            try
            {
                WindowRemoteHostSettingsViewModel.Loaded();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A password box cannot be bound: the password the view model loads is shown, and the
        /// one typed goes back to it.
        /// </summary>
        private void WindowRemoteHostSettingsViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The inequality check ends the round trip: setting Password raises PasswordChanged,
            // which writes the value back to PwdBoxPassword, and without the check that change
            // would be pushed to the box again.
            if (e.PropertyName == "PwdBoxPassword" && passwordBoxPassword.Password != WindowRemoteHostSettingsViewModel.PwdBoxPassword)
            {
                passwordBoxPassword.Password = WindowRemoteHostSettingsViewModel.PwdBoxPassword;
            }
        }

        private void passwordBoxPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The password is stored before the command runs, so the command sees the new value.
            WindowRemoteHostSettingsViewModel.PwdBoxPassword = passwordBoxPassword.Password;
            WindowRemoteHostSettingsViewModel.UiControlDataChangedCmd.Execute(null);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // A caller of ShowDialog gets false as the result.
            this.DialogResult = false;
            this.Close();
        }
    }
}
