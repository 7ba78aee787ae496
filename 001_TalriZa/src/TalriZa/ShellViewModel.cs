/*
 * Runs the application shell's view model, plus a static helper for the splash window. MEF builds
 * ShellViewModel with an event aggregator. Its constructor subscribes to view changes, job
 * running-state changes and custom events, and Dispose removes those subscriptions. Job state
 * changes are republished to views and trigger a license check after a job runs. For backup jobs
 * they also drive an optional automatic-shutdown prompt, which a newly started job closes. Custom
 * events open a proxy credentials dialog whose answer is passed back before the waiting side is
 * signalled, and SplashHelper keeps one splash window that it shows modelessly or modally and
 * disposes on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation; //For Service Locator

//framework
using TalriZa.Infrastructure;
using TalriZa.Infrastructure.Interface;
using TalriZa.NLogger;
using Ellemex.License;
using TalriZa.Infrastructure.CommonUtility;
using TalriZa.Infrastructure.Events;
using BIUCore;
using BIUCore.Models;
using BIUCore.Helpers.FilterHelpers;
using TalriZa.Infrastructure.Models;
using Utilities;
using Utilities.Common;
using TalriZa.Infrastructure.EllemexAPIWrapper;
using TalriZa.Theme.CustomControl;
using BIUCore.Core;
using BIUCore.Runner;

namespace TalriZa
{
    /// <summary>
    /// ViewModel representing the shell
    /// </summary>
    [Export]
    public class ShellViewModel : ViewModelBase, IPartImportsSatisfiedNotification, IDisposable
    {
        #region IPartImportsSatisfiedNotification Members
        /// <summary>
        /// Called after the properties have been satisfied
        /// </summary>
        public void OnImportsSatisfied()
        {
            // MEF sets the ModuleManager field only after construction, so this subscription
            // cannot go in the constructor and is made here once all imports are filled.
            this.ModuleManager.LoadModuleCompleted += ModuleManager_LoadModuleCompleted;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the event aggregator.
        /// </summary>
        /// <value>The event aggregator.</value>
        private IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Gets or sets the module manager to load other modules
        /// </summary>
        [Import(AllowRecomposition = false)]
        public IModuleManager ModuleManager;

        /// <summary>
        /// Gets or sets region manager
        /// </summary>
        [Import(AllowRecomposition = false)]
        public IRegionManager RegionManager;

        public bool IsCloseDirectly { get; set; }

        private string title = "Ellemex TalriZa";

        /// <summary>
        /// Raising PropertyChanged on every set keeps any bound window caption in step with the
        /// value.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Non-null only while the shutdown prompt is open. This lets the Ended branch skip opening
        /// a second prompt and lets the Started branch find and close the open one.
        /// </summary>
        private ShutdownWindow autoShutdownDialog;
        /// <summary>
        /// Non-null while a proxy prompt is being handled, so custom events arriving during that
        /// time are ignored rather than opening another dialog.
        /// </summary>
        private ProxyAuthenticationDialog proxyAuthenticationDialog;

        /// <summary>
        /// Starts visible and is then switched by CurrentViewUpdated each time the current view
        /// changes.
        /// </summary>
        private Visibility showcaseVisibility = Visibility.Visible;

        /// <summary>
        /// Gets or sets the showcase visibility.
        /// </summary>
        /// <value>The showcase visibility.</value>
        public Visibility ShowcaseVisibility
        {
            get { return showcaseVisibility; }
            set
            {
                showcaseVisibility = value;
                RaisePropertyChanged("ShowcaseVisibility");
            }
        }

        /// <summary>
        /// Guarded by a lock on this instance, the same lock that guards isInterruptShutdown.
        /// </summary>
        private bool isExpiredDialogPopped = false;

        /// <summary>
        /// indicate whether trial dialog popped or not
        /// for trial version only
        /// </summary>
        public bool IsExpiredDialogPopped
        {
            get
            {
                lock (this)
                {
                    return isExpiredDialogPopped;
                }
            }
            set
            {
                lock (this)
                {
                    isExpiredDialogPopped = value;
                }
            }
        }


        /// <summary>
        /// Gets or sets the displayed app version.
        /// </summary>
        /// <value>The displayed app version.</value>
        public string DisplayedAppVersion { get; private set; }

        private string displayedAppVersion = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <exception cref="System.ArgumentNullException">eventAggregator</exception>
        [ImportingConstructor]
        public ShellViewModel(IEventAggregator eventAggregator)
        {
            // The null check comes before any subscription, so a failed construction leaves no
            // handlers attached to shared singletons.
            IsCloseDirectly = false;
            if (eventAggregator == null)       
                throw new ArgumentNullException("eventAggregator");
            
            this.EventAggregator = eventAggregator;
            this.EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Subscribe(CurrentViewUpdated, ThreadOption.UIThread);
           

            //only schedule service will use this code
            if (NotifyIconViewModel.Instance != null)
            {
                // The job status subscription is set up only when a notify icon view model
                // instance exists.
                NotifyIconViewModel.Instance.InitSubscribeJobStatusEvent();
            }
            UIJobController.Instance.Init();
            DataManager.UIJobManagerInstance.JobRunningStateChanged += UIJobManagerInstance_JobRunningStateChanged;

            // The handler is attached before ReleaseEvents is called, so whatever that call raises
            // reaches Instance_CustomEventNotify.
            BIUCore.Core.CustomEventPool.Instance.CustomEventNotify += Instance_CustomEventNotify;

            CustomEventPool.Instance.ReleaseEvents();

            // A null product version is stored as an empty string so bindings never see null.
            DisplayedAppVersion = Utility.GetProductVersion() ?? "";
        }

        /// <summary>
        /// Runs on the UI thread because of the subscription option. A payload that is not an
        /// IViewInfo is logged and ignored. Only the two home view names show the showcase; any
        /// other name collapses it.
        /// </summary>
        private void CurrentViewUpdated(object view)
        { 
            LogHelper.UILogger.Debug("Receive CurrentViewUpdated in ShellViewModel");
            IViewInfo viewInfo = view as IViewInfo;
            if (viewInfo == null)
            {
                LogHelper.UILogger.Debug("viewInfo is NULL, do nothing");
                return;
            }

            string viewName = viewInfo.ViewName;
            if (viewName == ViewName.HomeView.ToString() || viewName == ViewName.NoneJobHomeView.ToString())
            {
                this.ShowcaseVisibility = Visibility.Visible;
            }
            else
            {
                this.ShowcaseVisibility = Visibility.Collapsed;
            }
            LogHelper.UILogger.DebugFormat("ViewName is {0}; ShowcaseVisibility is {1}", viewInfo.ViewName, this.ShowcaseVisibility.ToString());
        }

        private void Instance_CustomEventNotify(object sender, CustomEventArgs e)
        {
            // Queued at Background priority on the UI dispatcher, so the raising thread does not
            // wait for the dialog.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                // for Proxy Authentication
                if (this.proxyAuthenticationDialog == null)
                {
                    CustomEventPool.CustomEventUtility utility = e.utility;
                    ProxyAuthorizationRequiredEventArgs args = null;
                    if (utility != null)
                    {
                        CustomEventPool.ProxyAuthenticationParam para = utility.Content as CustomEventPool.ProxyAuthenticationParam;

                        if (para != null)
                        {
                            args = para.Arg;
                        }
                    }

                    // The dialog is shown even when no parameter came with the event, in which
                    // case it gets null arguments.
                    this.proxyAuthenticationDialog = new ProxyAuthenticationDialog(args);
                    this.proxyAuthenticationDialog.PopupDialog();

                    // If there is no parameter or no event to signal, the entered values are
                    // discarded and the field is reset so the next custom event can show the
                    // dialog again.
                    CustomEventPool.ProxyAuthenticationParam proxyAuthenticationParam = utility != null ? utility.Content as CustomEventPool.ProxyAuthenticationParam : null;

                    if (proxyAuthenticationParam == null)
                    {
                        this.proxyAuthenticationDialog = null;
                        return;
                    }

                    if (proxyAuthenticationParam.ProxyAuthenticationEvent == null)
                    {
                        this.proxyAuthenticationDialog = null;
                        return;
                    }

                    // GetResult is read after PopupDialog returns. The credentials are copied into
                    // the parameter and the field is cleared before Set, so the released waiter
                    // already sees the username and password.
                    ProxyAuthenticationDialog.Result result = this.proxyAuthenticationDialog.GetResult();
                    proxyAuthenticationParam.ReturnedUsername = result.Username;
                    proxyAuthenticationParam.ReturnedPassword = result.Password;

                    this.proxyAuthenticationDialog = null;
                    proxyAuthenticationParam.ProxyAuthenticationEvent.Set();
                }
            }));
        }

        /// <summary>
        /// Invoke runs the license check synchronously on the UI dispatcher, so the calling job
        /// thread blocks until isSatisfied, captured by the closure, has its final value.
        /// </summary>
        private bool CheckPreConditation(Job job)
        {
            bool isSatisfied = true;

            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                isSatisfied = EllemexLicenseManager.Instance.CheckingApplicationLicenseValidation(null);

                if (!isSatisfied)
                {
                    try
                    {
                        if (job != null)
                        {
                            // When the license is invalid and a job is given, the job is
                            // force-stopped. Its callback sends a tracking record built from the
                            // four values mapped from the job type, with zeros and empty strings
                            // filling the rest. Exceptions are logged and swallowed, and false is
                            // still returned.
                            var t = CommonUtility.JobUtility.JobTypeToEllemexGuideCancelOperation(job.Type);
                            EllemexGuideTracking tracking = new EllemexGuideTracking(t.Item1, t.Item2, t.Item3, t.Item4,
                                                                   0, 0, string.Empty, string.Empty);
                            DataManager.UIJobManagerInstance.ForceStop(job, () => { EllemexGuideHelper.SendEllemexGuideTracking(tracking); });
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.UILogger.Debug("Cannot shutdown application", ex);
                    }
                }
            }));

            return isSatisfied;
        }

        /// <summary>
        /// Ignores senders that are not JobRunner and null jobs. Every other change is first
        /// republished to views as a UIJobStatusChangedEvent.
        /// </summary>
        private void UIJobManagerInstance_JobRunningStateChanged(object sender, Job job)
        {
            var runner = sender as JobRunner;
            if (runner == null)
                return;

            if (job == null)
                return;

            if (this.EventAggregator != null)
            {
                //instance job change to upper view
                UIJobStatusChangedEvent jobChanged = new UIJobStatusChangedEvent() { Job = job };
                this.EventAggregator.GetEvent<UIJobStatusChangedEvent>().Publish(jobChanged);
            }

            // After a job has executed, a failed license check publishes the state event with true
            // and returns early. That skips both the upgrade dialog and any shutdown handling.
            if (runner.JobPhase == JobRunner.JobRunnerPhase.AfterJobExecuted)
            {
                // for Ellemex 365 activation.
                if (!this.CheckPreConditation(job))
                {
                    this.EventAggregator.GetEvent<CheckEllemex365StateEvent>().Publish(new Ellemex365StateEventArgs(true));
                    return;
                }

                //only for trial version to check expired upgrade dialog
                Helper.CheckAndShowUpgradeDialog(false);
            }

            // Automatic shutdown handling applies only to backup jobs.
            if (!IsSupportShutdownOption(job))
                return;

            if (job.JobStatus.RunningState == JobState.Ended)
            {
                // The cached setting defaults to false, so shutdown is offered only after the user
                // has opted in.
                if (!Convert.ToBoolean(AppSettings.Instance.GetCachedSetting("IsShutdownAutomatically", false)))
                {
                    return;
                }

                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    if (this.autoShutdownDialog == null)
                    {
                        lock (this)
                        {
                            // The interrupt flag is reset before the prompt opens, so only a job
                            // start during this prompt can cancel the shutdown.
                            this.isInterruptShutdown = false;
                        }

                        CommonDialogStructure content = new CommonDialogStructure()
                        {
                            Title = "Ellemex TalriZa"
                        };

                        IList<CommonDialogButtonStructure> buttons = new List<CommonDialogButtonStructure>();
                        // The Assist button acts as Cancel and the Close button as Shut down now.
                        // The check after the prompt relies on this mapping.
                        buttons.Add(new CommonDialogButtonStructure()
                        {
                            Type = CommonDialogButtonType.Assist,
                            Content = ResourceProvider.LoadString("IDS_CANCEL"),
                            Height = "30"
                        });

                        buttons.Add(new CommonDialogButtonStructure()
                        {
                            Type = CommonDialogButtonType.Close,
                            Content = ResourceProvider.LoadString("IDS_SHUTDOWN_NOW"),
                            Height = "30"
                        });
                        content.Buttons = buttons;
                        this.autoShutdownDialog = new ShutdownWindow(content);
                        this.autoShutdownDialog.PopupDialog();

                        lock (this)
                        {
                            // The opt-in is cleared whatever the outcome, so it covers one job end
                            // only. Shutdown happens unless the prompt was interrupted or Cancel
                            // (Assist) was pressed. For example, if backup A ends and backup B
                            // starts while the prompt is open, the flag is set, the prompt closes,
                            // and no shutdown follows.
                            AppSettings.Instance.SetCachedSetting("IsShutdownAutomatically", false);
                            if (!this.isInterruptShutdown)
                            {
                                if (this.autoShutdownDialog.Result.PressedButton != CommonDialogButtonType.Assist)
                                {
                                    Utility.ShutDown();
                                }
                            }
                        }
                        this.autoShutdownDialog = null;
                    }
                }));
            }
            else if (job.JobStatus.RunningState == JobState.Started)
            {
                // A newly started job marks the pending shutdown as interrupted before closing the
                // prompt. The Ended branch then sees the flag once PopupDialog returns.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    if (this.autoShutdownDialog != null)
                    {
                        lock (this)
                        {
                            this.isInterruptShutdown = true;
                        }

                        this.autoShutdownDialog.Close();
                    }
                }));
            }
        }

        /// <summary>
        /// Invoke runs the limitation activation synchronously on the UI dispatcher, so the caller
        /// gets the real result, which is also logged with the limitation id.
        /// </summary>
        private bool CheckLimitationSync(LicenseLimitationId id)
        {
            bool isActivated = true;

            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                isActivated = EllemexLicenseManager.Instance.ActivateLicenseLimitation(id);
                LogHelper.UILogger.DebugFormat("{0} activation result: {1}", id.ToString(), isActivated.ToString());
            }));

            return isActivated;
        }

        /// <summary>
        /// True only for a non-null job of type Backup.
        /// </summary>
        private bool IsSupportShutdownOption(Job job)
        {
            bool isSupported = false;

            if (job != null
               && job.Type == JobType.Backup)
            {
                isSupported = true;
            }

            return isSupported;
        }
        #endregion

        void ModuleManager_LoadModuleCompleted(object sender, LoadModuleCompletedEventArgs e)
        {
            // Only logs the loaded module's name.
            LogHelper.UILogger.DebugFormat("ModuleManager_LoadModuleCompleted, Module name: {0}", e.ModuleInfo.ModuleName);
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The finalizer is suppressed because the explicit call has already removed the
            // subscriptions.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Safe to call repeatedly through _alreadyDisposed. The shared subscriptions are removed
        /// whether or not isDisposing is set. Any exception is swallowed and the flag is still set,
        /// so cleanup is never retried.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (this._alreadyDisposed)
            {
                return;
            }
            try
            {

                if (DataManager.UIJobManagerInstance != null)
                {
                    DataManager.UIJobManagerInstance.JobRunningStateChanged -= UIJobManagerInstance_JobRunningStateChanged;
                }

                if (CustomEventPool.Instance != null)
                {
                    CustomEventPool.Instance.CustomEventNotify -= Instance_CustomEventNotify;
                }

                UIJobController.Instance.Uninit();
                this.EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Unsubscribe(CurrentViewUpdated);
            }
            catch
            {
            }

            this._alreadyDisposed = true;
        }

        private bool _alreadyDisposed = false;

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~ShellViewModel()
        {
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// Set by the Started branch and read after the shutdown prompt closes, always under a lock
        /// on this instance.
        /// </summary>
        private bool isInterruptShutdown = false;
    }

    /// <summary>
    /// Keeps at most one splash window in a static property. It can be shown modelessly or as a
    /// modal dialog that a mouse click dismisses.
    /// </summary>
    public static class SplashHelper
    {
        public static System.Windows.Window SplashWindow { get; set; }

        public static bool IsDialog { get; private set; }

        public static void Show()
        {
            // Only this overload swallows exceptions; the overloads with parameters let them
            // propagate.
            try
            {
                 Show(false);
            }
            catch { }
        }

        public static void Show(bool isDialog)
        {
            Show(isDialog, false);
        }

        public static void Show(bool isDialog, bool isShowInTaskbar)
        {
            // Created lazily, and created again after a close has cleared the reference.
            if (SplashWindow == null)
            {
                SplashWindow = new SplashWindow();
            }

            // If the window is already visible it is only activated, and IsDialog and the taskbar
            // flag keep their earlier values.
            if (SplashWindow.IsVisible)
            {
                SplashWindow.Activate();
            }
            else
            {
                IsDialog = isDialog;
                SplashWindow.ShowInTaskbar = isShowInTaskbar;
                // DisposeSplashWindow runs on Closed and clears the reference, so the next Show
                // builds a fresh window.
                SplashWindow.Closed += new EventHandler(SplashWindow_Closed);
                if (IsDialog)
                {
                    SplashWindow.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(SplashWindow_PreviewMouseDown);
                    // ShowDialog blocks the caller until the window closes, for example through a
                    // mouse click handled below.
                    SplashWindow.ShowDialog();
                }
                else
                {
                    // The handler is removed with a new delegate to the same static method. This
                    // works because such delegates compare equal, and it drops a handler left from
                    // an earlier modal show of the same window.
                    SplashWindow.PreviewMouseDown -= new System.Windows.Input.MouseButtonEventHandler(SplashWindow_PreviewMouseDown);
                    SplashWindow.Show();
                }              
            }
        }

        /// <summary>
        /// DisposeSplashWindow may run twice here, once from the Closed handler and once directly.
        /// The second call sees null and does nothing. Errors are swallowed.
        /// </summary>
        public static void Close()
        {
            try
            {
                if (SplashWindow != null)
                {
                    SplashWindow.Close();
                }

                DisposeSplashWindow();
            }
            catch { }
        }

        /// <summary>
        /// Disposes the window only if it implements IDisposable, but always clears the reference.
        /// </summary>
        private static void DisposeSplashWindow()
        {
            if (SplashWindow != null)
            {
                if (SplashWindow is IDisposable)
                {
                    (SplashWindow as IDisposable).Dispose();
                }
                SplashWindow = null;
            }
        }

        static void SplashWindow_Closed(object sender, EventArgs e)
        {
            DisposeSplashWindow();
        }


        /// <summary>
        /// A click dismisses the splash only in dialog mode.
        /// </summary>
        static void SplashWindow_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (IsDialog)
            {
                Close();
            }
        }
    }
}
