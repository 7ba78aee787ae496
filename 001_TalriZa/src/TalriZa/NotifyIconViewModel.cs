/*
 * View model behind the tray icon's menu. Its constructor reads the launch-at-startup setting,
 * creates the tray status manager, builds four commands and publishes itself as Instance.
 * InitSubscribeJobStatusEvent must run afterward. It subscribes to job status events on the UI
 * thread and hands the app's tray icon to the status manager, and ShowStillRunningMessage also
 * needs that icon. Showing the window or About restores and activates the main window and
 * publishes a shell visibility event, so subscribers learn that the shell is visible.
 */
using System;
using System.Windows.Input;
using TalriZa.Infrastructure.Events;
using TalriZa.Infrastructure;
using Utilities.Common;
using TalriZa.NLogger;
using System.Windows;
using TalriZa.TaskbarNotification;
using System.Windows.Threading;
using Utilities.Extensions;
using TalriZa.Theme;
using static BIUCore.DataManager;
using System.Windows.Controls;
using TalriZa.Controls;
using TalriZa.Theme.Events;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using TalriZa.Infrastructure.EllemexAPIWrapper;
using AnalyticsHelper = TalriZa.Common.AnalyticsHelper;

namespace TalriZa
{
    public class NotifyIconViewModel : ViewModelBase
    {
        
        #region Constructors

        public NotifyIconViewModel()
        {
            // Defaults to true when the setting is absent.
            _isLaunchAtStartup = Utilities.AppSettings.Instance.GetBoolean("IsLaunchAtStartup", true);
            _iconStatusManager = new TrayIconStatusManager();
            InitCommand();
            // Each new view model replaces Instance, so other code reaches the one constructed
            // last.
            Instance = this;
        }

        private void InitCommand()
        {
            ShowWindowCommand = new NotifyDelegateCommand
                { CommandAction = OnShowWindow, CanExecuteFunc = CanExcuteShowWindow };
            LaunchAtStartupCommand = new NotifyDelegateCommand
                { CommandAction = OnLaunchAtStartup, CanExecuteFunc = CanExcute };
            AboutCommand = new NotifyDelegateCommand
                { CommandAction = OnAbout, CanExecuteFunc = CanExcute };
            ExitApplicationCommand = new NotifyDelegateCommand
                { CommandAction = OnExitApplication, CanExecuteFunc = CanExcute };
        }

        #endregion 

        #region Properies

        public ICommand ShowWindowCommand { get; private set; }
        public ICommand LaunchAtStartupCommand { get; private set; }
        public ICommand AboutCommand { get; private set; }
        public ICommand ExitApplicationCommand { get; private set; }

        public static NotifyIconViewModel Instance{ get;private set;}

        #endregion

        #region Private Fields

        private string _appName = string.Empty;
        private TrayIconStatusManager _iconStatusManager;
        private bool _isLaunchAtStartup;
        /// <summary>
        /// Null until InitSubscribeJobStatusEvent finds the App, and ShowStillRunningMessage relies
        /// on it.
        /// </summary>
        private TaskbarIcon _notifyIcon;

        #endregion

        #region Public Methods

        public void InitSubscribeJobStatusEvent()
        {
            try
            {
                var eventAgg = ServiceLocator.Current.GetInstance<IEventAggregator>();
                if (eventAgg != null)
                {
                    // ThreadOption.UIThread delivers the handler on the UI thread, where the tray
                    // icon can be updated.
                    eventAgg.GetEvent<UIJobStatusChangedEvent>()
                        .Subscribe(OnUIJobStatusChanged, ThreadOption.UIThread);
                }

                // The tray icon is wired up only when the current application is the App type;
                // otherwise the icon field stays null.
                var app = Application.Current as App;
                if (app != null)
                {
                    _notifyIcon = app.NotifyIcon;
                    _iconStatusManager.Init(_notifyIcon);
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("InitSubscribeJobStatusEvent", ex);
            }
        }

        #endregion

        #region Bind Properties

        public string AppName
        {
            get
            {
                return _appName;
            }

            set
            {
                _appName = value;
                RaisePropertyChanged("AppName");
            }
        }

        public bool IsLaunchAtStartup
        {
            get
            {
                return _isLaunchAtStartup;
            }

            set
            {
                // Setting the property alone does not persist it; OnLaunchAtStartup saves it.
                _isLaunchAtStartup = value;
                RaisePropertyChanged("IsLaunchAtStartup");
            }
        }

        #endregion

        #region Private Methods

        private void OnShowWindow()
        {
            try
            {
                if (Application.Current == null || Application.Current.MainWindow == null)
                    return;
                // A minimized window is restored first so that Show and Activate bring it forward.
                if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
                {
                    Application.Current.MainWindow.WindowState = WindowState.Normal;
                }
                Application.Current.MainWindow.Show();

                NotifyShellVisibilityState(Visibility.Visible);

                Application.Current.MainWindow.Activate();
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("OnShowWindow", ex);
            }
            finally
            {
			    // This is in finally, so opening from the tray is tracked even when the window is
			    // missing or showing it fails.
			    AnalyticsHelper.TrackEvent("Application", "Open%20application%20from%20the%20tray");
            }
        }

        protected bool CanExcuteShowWindow()
        {
            return true;
        }

        private void OnLaunchAtStartup()
        {
            IsLaunchAtStartup = !IsLaunchAtStartup;
            Utilities.AppSettings.Instance.SetSetting("IsLaunchAtStartup", IsLaunchAtStartup);
        }

        /// <summary>
        /// Lets the header's About handler be passed to Dispatcher.Invoke.
        /// </summary>
        private delegate void DisplayAboutBoxDelegate();
		
        private void OnAbout()
		{
            if (Application.Current == null || Application.Current.MainWindow == null)
                return;
            if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
            {
                Application.Current.MainWindow.WindowState = WindowState.Normal;
            }
            try
            {
			    Application.Current.MainWindow.Show();

                NotifyShellVisibilityState(Visibility.Visible);

                Application.Current.MainWindow.Activate();
                // Invoke runs synchronously on the UI thread, so About opens only after the main
                // window is shown and activated.
                Application.Current.Dispatcher.Invoke(new DisplayAboutBoxDelegate(Controls.MainHeaderViewModel.Instance.OnAbout));
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("OnAbout", ex);
            }
        }

        private void OnExitApplication()
        {
            try
            {
                if (Application.Current == null || Application.Current.MainWindow == null)
                    return;
                // Exit is ignored while the license window is open.
                if (EllemexLicenseManager.Instance.IsLicenseWindowPopup)
                {
                    return;
                }

                // The main window status is reset before the window is closed.
                Infrastructure.CommonUtility.ApplicationActionUtility.ResetMainWindowStatus(true);
                Utility.CloseMainWindow();
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("OnExitApplication", ex);
            }
        }

        private void OnUIJobStatusChanged(UIJobStatusChangedEvent obj)
        {
            if (obj.Job != null)
            {
                _iconStatusManager.JobStatusChanged(obj.Job);
            }
            else
            {
                _iconStatusManager.JobStatusChanged(null);
            }
        }

        public void ShowStillRunningMessage()
        {
            try
            {
                // The balloon is shown at most five times in total, and the count is kept in app
                // settings. Example: a stored 4 shows the balloon and saves 5, after which it no
                // longer appears.
                int cnt = BIUCore.DataManager.AppSettings.GetInt("ShowAppRunningInBackgroundCount", 0);

                if (cnt < 5)
                {
                    string message = Utilities.Common.ResourceProvider.LoadString("IDS_APPLICATION_STILL_RUNNING");
                    _notifyIcon.ShowBalloonTip(Utilities.Common.ResourceProvider.AppTitle, message,
                        TalriZa.TaskbarNotification.BalloonIcon.Info);
                    cnt++;
                    BIUCore.DataManager.AppSettings.SetSetting("ShowAppRunningInBackgroundCount", cnt);
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("ShowStillRunningMessage", ex);
            }
        }

        /// <summary>
        /// Publishes the shell's visibility and, when a view is current, that view's name. Any
        /// failure is logged and swallowed.
        /// </summary>
        private void NotifyShellVisibilityState(Visibility visibility)
        {
            try
            {
                if (ServiceLocator.Current == null)
                    return;
                var eventAgg = ServiceLocator.Current.GetInstance<IEventAggregator>();
                if (eventAgg != null)
                {
                    var shellContentChanged = eventAgg.GetEvent<ShellContentChangedEvent>();
                    if (shellContentChanged != null)
                    {
                        var para = new ShellContent();
                        para.Visibility = visibility;
                        if (ViewController.Instance.CurrentView != null)
                        {
                            para.CurrentViewName = ViewController.Instance.CurrentView.ViewName;
                        }
                        shellContentChanged.Publish(para);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("NotifyShellVisibilityState", ex);
            }
        }
        #endregion
    }
}
