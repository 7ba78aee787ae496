/*
 * Holds the cloud account and plan list for the view layer and runs cloud calls in the background.
 * Each public Start method, and LoadPlanList, packs private steps such as SignIn, SignUp, SignOut,
 * Refresh and LoadPlans into a PipelineOrder. It books the order with an order factory that is
 * created on first use and returns the order ID. When an order completes, the pending count behind
 * IsBusy goes down and the event is passed on through Notify. Account and plans are read from
 * CloudSetting.js at construction and written back after a successful sign-in or sign-up, and on
 * Dispose when the service exists. Dispose stops the refresh timer, cancels orders and releases
 * the service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using NBEngineLib;
using Ellemex.TalriZa;
using Ellemex.TalriZa.Threads;
using Ellemex.CloudAccess;
using TalriZa.Common;
using System.Windows.Threading;

namespace TalriZa.ViewModels
{
    internal class MyCloud : IMyCloud, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Counts booked orders whose Completed event has not fired yet. It is changed under
        /// lock(this) in BookAnOrder and OnOrderCompleted.
        /// </summary>
        private int _orderCount = 0;
        public bool IsBusy { get { return _orderCount > 0; } }

        public bool IsPaidVersion
        {
            get { return MyAccount != null ? MyAccount.PlanFeature : false; }
        }

        public bool IsCacheSubscription
        {
            get
            {
                // A cached subscription counts only when the last signed date is usable and the
                // account has not expired.
                if (MyAccount == null ||
                    !UtilityFunctions.IsAvailableDateTime(MyAccount.LastSignedDateTime) ||
                    DateTime.Now > MyAccount.ExpireDateTime)
                    return false;

                // The age is measured from application start, not from now. Example: signed 6 days
                // 23 hours before start gives Days 6, which counts; 7 full days does not.
                return (App.StartUpDateTime - MyAccount.LastSignedDateTime).Days < 7;
            }
        }

        #region IMyCloud Members

        public event CloudNotifyEventHandler Notify;

        public uint StartSignIn(string email, string password, object dataContext=null, bool retryAcceptPolice = false)
        {
            PipelineOrder order = new PipelineOrder("SignIn", email) { OrderItems = new Collection<IOrderItem>(), DataContext = dataContext };
            // The object array supplies the delegate's arguments in parameter order: email,
            // password, retryAcceptPolice. LoadPlans is added as a second item of the same order.
            order.OrderItems.Add(new OrderItem(new Func<string, string, bool, TalriZaResult>(SignIn), new object[] { email, password, retryAcceptPolice }));
            order.OrderItems.Add(new OrderItem(new Func<TalriZaResult>(LoadPlans), new object[0]));
            order.Completed += new OderCompletedEventHandler(OnOrderCompleted);
            return BookAnOrder(order, false);
        }

        public uint StartSignUp(string email, string password, object dataContext=null)
        {
            PipelineOrder order = new PipelineOrder("SignUp", email) { OrderItems = new Collection<IOrderItem>(), DataContext = dataContext };
            order.OrderItems.Add(new OrderItem(new Func<string, string, TalriZaResult>(SignUp), new object[] { email, password }));
            order.OrderItems.Add(new OrderItem(new Func<TalriZaResult>(LoadPlans), new object[0]));
            order.Completed += new OderCompletedEventHandler(OnOrderCompleted);
            return BookAnOrder(order, false);
        }

        public uint StartSignOut()
        {
            PipelineOrder order = new PipelineOrder("SignOut", null) { OrderItems = new Collection<IOrderItem>(), DataContext = null };
            order.OrderItems.Add(new OrderItem(new Func<TalriZaResult>(SignOut), new object[0]));
            order.Completed += new OderCompletedEventHandler(OnOrderCompleted);

            // The account is marked signed out and Notify is raised with an OK result before the
            // logout order is even booked, so listeners see the sign-out at once whatever the
            // server call later does.
            if (MyAccount != null)
                MyAccount.IsSignedIn = false;

            if (Notify != null)
                Notify(this, new CloudNotifyEventArgs(new OderCompletedEventArgs(new TalriZaResult(ResultCode.OK))));

            return BookAnOrder(order, false);
        }

        private DispatcherTimer _timerRefreshAccount;

        public uint StartRefresh()
        {
            // The 5-second timer is created only once. Each tick calls StartRefresh, which books
            // another Refresh order, so refreshing repeats until Dispose stops the timer.
            // StartRefreshOnce books one order and never starts the timer.
            if (_timerRefreshAccount == null)
            {
                _timerRefreshAccount = new DispatcherTimer();
                _timerRefreshAccount.Interval = new TimeSpan(0, 0, 5);
                _timerRefreshAccount.Tick += new EventHandler(OnTimerRefreshAccount);
                _timerRefreshAccount.Start();
            }

            PipelineOrder order = new PipelineOrder("Refresh", null) { OrderItems = new Collection<IOrderItem>(), DataContext = null };
            order.OrderItems.Add(new OrderItem(new Func<TalriZaResult>(Refresh), new object[0]));
            order.Completed += new OderCompletedEventHandler(OnOrderCompleted);
            return BookAnOrder(order, false);
        }

        public uint StartRefreshOnce()
        {
            PipelineOrder order = new PipelineOrder("Refresh", null) { OrderItems = new Collection<IOrderItem>(), DataContext = null };
            order.OrderItems.Add(new OrderItem(new Func<TalriZaResult>(Refresh), new object[0]));
            order.Completed += new OderCompletedEventHandler(OnOrderCompleted);
            return BookAnOrder(order, false);
        }

        public List<ICloudFileInfo> QueryFileInfos(string path, CloudFileAttributes attricutes)
        {
            // Reads the field, not the Pogoplug property, so this returns null instead of creating
            // the service when nothing has used it yet.
            return _pogoplug != null ? _pogoplug.QueryFileInfos(path, attricutes) : null;
        }

        public bool IsLicenseLimited(NB_LICENSE_LIMITATION_TYPE type)
        {
            // With the limitation switched off in settings, no feature is limited.
            if (!App.SafeSettings.EnableSubscriptionLimitation)
                return false;

            switch (type)
            {
                case NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_NULL:
                case NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Compression:
                case NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_General_AdvancedEncryption:
                case NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_NAS:
                    {
                        // Only the four listed types can be limited: they are open only while a
                        // cached subscription is current and the plan feature is on. Example: a
                        // paid account signed 3 days before start and not expired is not limited;
                        // the same account signed 10 days before start is.
                        if (IsCacheSubscription)
                            return !IsPaidVersion;
                        else
                            return true;
                    }
                default:
                    return false;
            }
        }

        #endregion

        #region "Private fields"
        private IOrderProcessingFactory _oderFactory;

        private ICloudService _pogoplug;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The timer is stopped first so no tick books new orders. Pending orders are then
            // cancelled and processing stopped before the factory is disposed.
            if (_timerRefreshAccount != null)
            {
                _timerRefreshAccount.Stop();
                _timerRefreshAccount = null;
            }

            if (_oderFactory != null)
            {
                _oderFactory.CancelAllOrders(null);
                _oderFactory.StopOrderProcessing();
                IDisposable disposable = _oderFactory as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
                _oderFactory = null;
            }

            if (_pogoplug != null)
            {
                // Settings are saved here only if the cloud service was ever created.
                SaveCloudSetting();

                IDisposable disposable = _pogoplug as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
                _pogoplug = null;
            }
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region "Properties"
        protected ICloudService Pogoplug
        {
            get
            {
                if (_pogoplug == null)
                {
                    // The service is created on first access, from the cache folder preference and
                    // the service URL in settings, and reused afterwards.
                    string path = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CACHEFILESPATH) as string;

                    string url = App.SafeSettings.CloudServiceUrl;
                    _pogoplug = CloudService.CreateCloudService( CloudService.Type.Pogoplug, url, path);
                }

                return _pogoplug;
            }
        }

        private ObservableCollection<ICloudPlan> _plans;
        public ObservableCollection<ICloudPlan> Plans
        {
            get { return _plans; }
            private set
            {
                // Both setters also raise IsPaidVersion, which bindings derived from the account
                // can rely on.
                _plans = value;
                OnPropertyChanged("Plans");
                OnPropertyChanged("IsPaidVersion");
            }
        }

        private ICloudAccount _myAccount;
        public ICloudAccount MyAccount
        {
            get { return _myAccount; }
            private set
            {
                _myAccount = value;
                OnPropertyChanged("MyAccount");
                OnPropertyChanged("IsPaidVersion");
            }
        }
        #endregion

        public MyCloud()
        {
            LoadCloudSetting();
        }

        private uint BookAnOrder(IPipelineOrder order, bool cancelAllOrders)
        {
            try
            {
                if (_oderFactory == null)
                {
                    // The factory is created and started on the first booking; later orders reuse
                    // it.
                    _oderFactory = new OrderProcessingFactory(2, 1);
                    _oderFactory.StartOrderProcessing();
                }

                if (_oderFactory == null)
                    return 0;

                // Every caller in this class passes false, so pending orders are never cancelled
                // from here.
                if (cancelAllOrders)
                    _oderFactory.CancelAllOrders(null);

                _oderFactory.BookAnOrder(order);

                // The count goes up only after a successful booking. If booking throws, the error
                // is only traced and the order's ID is still returned.
                lock (this)
                {
                    ++_orderCount;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }

            return order.ID;
        }

        private void OnOrderCompleted(object sender, OderCompletedEventArgs e)
        {
            lock (this)
            {
                --_orderCount;
            }

            // Each completion is passed on through Notify, wrapped in CloudNotifyEventArgs.
            if (Notify != null)
                Notify(sender, new CloudNotifyEventArgs(e));
        }

        private TalriZaResult SignUp(string email, string password)
        {
            // Starts as InvalidParams and is overwritten on both branches. On failure the
            // service's last error code and message are copied in.
            TalriZaResult result = new TalriZaResult(ResultCode.InvalidParams);

            ICloudAccount account = Pogoplug.Register(email, password);
            if (account == null)
            {
                result.Code = TalriZaResult.Convert(Pogoplug.LastErrorCode);
                result.Message = Pogoplug.LastError;
            }
            else
            {
                result.Code = ResultCode.OK;
                result.DataContext = account;
                // The account is stored, marked signed in and saved before this step returns, so
                // the settings file already holds it when the order completes.
                MyAccount = account;
                MyAccount.IsSignedIn = true;
                SaveCloudSetting();
            }

            return result;
        }

        private TalriZaResult SignIn(string email, string password, bool retryAcceptPolice)
        {
            TalriZaResult result = new TalriZaResult(ResultCode.InvalidParams);

            ICloudAccount account = Pogoplug.Login(email, password, retryAcceptPolice);
            if (account == null)
            {
                result.Code = TalriZaResult.Convert(Pogoplug.LastErrorCode);
                result.Message = Pogoplug.LastError;
            }
            else
            {
                AnalyticsHelper.TrackEvent("Account", "successful%20logins");

                result.Code = ResultCode.OK;
                result.DataContext = account;
                MyAccount = account;
                MyAccount.IsSignedIn = true;
                SaveCloudSetting();
            }

            return result;
        }

        private TalriZaResult SignOut()
        {
            TalriZaResult result = new TalriZaResult(ResultCode.OK);
            Pogoplug.Logout();
            return result;
        }

        private TalriZaResult Refresh()
        {
            Pogoplug.Refresh();
            // Returns null instead of a TalriZaResult, and the service's error state is not read.
            return null;
        }

        /// <summary>
        /// Runs at once on the caller's thread, unlike the booked Start methods.
        /// </summary>
        public TalriZaResult DeleteFile(string fileName)
        {
            TalriZaResult result = new TalriZaResult(ResultCode.InvalidParams);
            bool retVal = Pogoplug.DeleteFile(fileName);
            if (retVal)
            {
                result.Code = ResultCode.OK;
            }
            else
            {
                result.Code = TalriZaResult.Convert(Pogoplug.LastErrorCode);
                result.Message = Pogoplug.LastError;
            }

            return result;
        }

        public uint LoadPlanList()
        {
            PipelineOrder order = new PipelineOrder("LoadPlanList", null) { OrderItems = new Collection<IOrderItem>() };
            order.OrderItems.Add(new OrderItem(new Func<TalriZaResult>(LoadPlans), new object[0]));
            order.Completed += new OderCompletedEventHandler(OnOrderCompleted);
            return BookAnOrder(order, false);
        }

        private TalriZaResult LoadPlans()
        {
            TalriZaResult result = new TalriZaResult(ResultCode.InvalidParams);

            List<ICloudPlan> plans = Pogoplug.QueryPlans();
            if (plans == null)
            {
                result.Code = TalriZaResult.Convert(Pogoplug.LastErrorCode);
                result.Message = Pogoplug.LastError;
                return result;
            }

            // The whole collection is replaced, which raises Plans and IsPaidVersion. The new
            // plans are not saved here; after sign-in they reach the file only on a later
            // SaveCloudSetting.
            Plans = new ObservableCollection<ICloudPlan>(plans);
            result.Code = ResultCode.OK;
            return result;
        }

        private void LoadCloudSetting()
        {
            try
            {
                // The settings file is in the FILES preference folder, while the cloud service
                // uses CACHEFILESPATH. Any exception is reported through
                // RaiseExceptionIgnoredEvent and otherwise ignored.
                string cachePath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                string filePath = Path.Combine(cachePath, "CloudSetting.js");

                ICloudSetting setting = CloudSetting.LoadFromJson(filePath);
                if (setting == null)
                    return;

                MyAccount = setting.MyAccount;
                // Plans stay null when the file has none.
                if (setting.MyPlans != null)
                    Plans = new ObservableCollection<ICloudPlan>(setting.MyPlans);
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        private void SaveCloudSetting()
        {
            try
            {
                ICloudSetting setting = new CloudSetting() { MyAccount = MyAccount, MyPlans = Plans };
                string cachePath = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
                string filePath = Path.Combine(cachePath, "CloudSetting.js");
                setting.Save(filePath);
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        private void OnTimerRefreshAccount(object sender, EventArgs e)
        {
            // Each tick books another Refresh order; the timer already exists, so StartRefresh
            // does not create a second one.
            StartRefresh();
        }
    }
}
