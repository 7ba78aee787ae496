/*
 * Drives the cloud account page. It takes an e-mail and password, checks them, and starts sign-in,
 * sign-up or sign-out on the IMyCloud service. It then reacts to the service's Notify event when
 * each request finishes. Starting a sign-in or sign-up sets IsBusy and OnCloudNotify clears it;
 * while it is set, further sign-in, sign-up and sign-out commands are ignored. On success the page
 * navigates back, and on failure the service's message, or a generic one, goes into ErrorMessage.
 * Handlers that may run on another thread post themselves to the UI dispatcher before touching the
 * window or showing a dialog.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using TalriZa.Commands;
using TalriZa.Common;
using TalriZa.Common.Converters;
using NBEngineLib;
using Ellemex.TalriZa.Navigation;
using Ellemex.TalriZa.Threads;

namespace TalriZa.ViewModels
{
    class PageCloudViewModel : ViewModelBase, INavigationStepController
    {
        #region field

        /// <summary>
        /// The constructor subscribes to this service's Notify event, which is how every request
        /// started here reports back.
        /// </summary>
        private readonly IMyCloud _cloud;
        private string _eMail; 
        private string _password;
        private string _errorMessage;
        private bool _isSignUpPage;        
        private bool _isForGetPassword;
        private bool _isCreated;
        private bool _isAgree = false;
        /// <summary>
        /// Set when a sign-in or sign-up request is started and cleared by OnCloudNotify on any
        /// result from a pipeline order; commands check it to drop repeated clicks.
        /// </summary>
        private bool _isBusy;

        private string _useOfSpace;
        /// <summary>
        /// Whole percent computed by LoadCloudStatus.
        /// </summary>
        private long _useOfSpacePercent;

        #endregion

        #region INavigationStepController interface


        /// <summary>
        /// Preprocessor, SaveData, LeaveTo and Close do no work and always report OK, so this view
        /// model never holds navigation back at this step.
        /// </summary>
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// Clears any message left from a previous visit. If the step carries user data, it must be
        /// a string, because the direct cast throws for any other type; it becomes the e-mail
        /// field.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            ErrorMessage = null;

            if (stepMyself != null && stepMyself.UserData != null)
            {
                EMail = (string)stepMyself.UserData;
            }

            return ResultCode.OK;
        }

        public ResultCode SaveData(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return ResultCode.OK;
        }

        public ResultCode Close(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        #endregion

        #region properties
        public string EMail
        {
            get { return _eMail; }
            set
            {
                _eMail = value;
                if (!string.IsNullOrEmpty(_eMail))
                {
                    _eMail = _eMail.Trim();
                }
                OnPropertyChanged("EMail");
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public bool IsSignUpPage
        {
            get { return _isSignUpPage; }
            set
            {
                _isSignUpPage = value;
                OnPropertyChanged("IsSignUpPage");
            }
        }

        public bool IsForGetPassword
        {
            get { return _isForGetPassword; }
            set
            {
                _isForGetPassword = value;
                OnPropertyChanged("IsForGetPassword");
            }
        }

        public bool IsCreated
        {
            get { return _isCreated; }
            set
            {
                _isCreated = value;
                OnPropertyChanged("IsCreated");
            }
        }

        public bool IsAgree
        {
            get { return _isAgree; }
            set
            {
                _isAgree = value;
                OnPropertyChanged("IsAgree");
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            // Private setter: only this class starts and ends the busy state.
            private set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }
        
        public string UseOfSpace
        {
            get { return _useOfSpace; }
            set
            {
                _useOfSpace = value;
                OnPropertyChanged("UseOfSpace");
            }
        }

        public long UseOfSpacePercent
        {
            get { return _useOfSpacePercent; }
            set
            {
                _useOfSpacePercent = value;
                OnPropertyChanged("UseOfSpacePercent");
            }
        }

        #endregion

        #region commands
        /// <summary>
        /// Each command below is created on first read and cached, so all bindings share one
        /// instance.
        /// </summary>
        private ICommand _toSignInPageCommand;
        public ICommand ToSignInPageCommand
        {
            get { return _toSignInPageCommand ?? (_toSignInPageCommand = new DelegateCommand(OnToSignInPage)); }
        }

        private ICommand _toSignUpPageCommand;
        public ICommand ToSignUpPageCommand
        {
            get { return _toSignUpPageCommand ?? (_toSignUpPageCommand = new DelegateCommand(OnToSignUpPage)); }
        }

        private ICommand _userAgreementCommand;
        public ICommand UserAgreementCommand
        {
            get { return _userAgreementCommand ?? (_userAgreementCommand = new DelegateCommand(OnUserAgreement)); }
        }

        private ICommand _loginCloudCommand;
        public ICommand LoginCloudCommand
        {
            get { return _loginCloudCommand ?? (_loginCloudCommand = new DelegateCommand<object>(OnLoginCloud)); }
        }

        private ICommand _registerCloudCommand;
        public ICommand RegisterCloudCommand
        {
            get { return _registerCloudCommand ?? (_registerCloudCommand = new DelegateCommand(OnRegisterCloud)); }
        }

        private ICommand _forGetPasswordCommand;
        public ICommand ForGetPasswordCommand
        {
            get { return _forGetPasswordCommand ?? (_forGetPasswordCommand = new DelegateCommand(OnForGetPassword)); }
        }

        private ICommand _forGetPasswordBackCommand;
        public ICommand ForGetPasswordBackCommand
        {
            get { return _forGetPasswordBackCommand ?? (_forGetPasswordBackCommand = new DelegateCommand(OnForGetPasswordBack)); }
        }

        private ICommand _resetPasswordCommand;
        public ICommand ResetPasswordCommand
        {
            get { return _resetPasswordCommand ?? (_resetPasswordCommand = new DelegateCommand(OnResetPassword)); }
        }


        private ICommand _openWebPortalCommand;
        public ICommand OpenWebPortalCommand
        {
            get { return _openWebPortalCommand ?? (_openWebPortalCommand = new DelegateCommand(OnOpenWebPortal)); }
        }

        private ICommand _signOutCommand;
        public ICommand SignOutCommand
        {
            get { return _signOutCommand ?? (_signOutCommand = new DelegateCommand(OnSignOut)); }
        }

        private ICommand _upgradeCommand;
        public ICommand UpgradeCommand
        {
            get { return _upgradeCommand ?? (_upgradeCommand = new DelegateCommand(OnUpgrade)); }
        }

        /// <summary>
        /// Unlike the others, this builds a new DelegateCommand on every read.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return new DelegateCommand(OnClose);}
        }
        #endregion

        #region constructor

        public PageCloudViewModel(IMyCloud cloud)
        {
            _cloud = cloud;

            // Subscribing before the automatic sign-in below means a result raised by that request
            // still reaches OnCloudNotify.
            _cloud.Notify += OnCloudNotify;

            if (_cloud.MyAccount != null)
            {
                EMail = _cloud.MyAccount.Email;

                // Auto sign-in only happens when the service keeps a cached subscription and the
                // cached account has both an e-mail and a stored password.
                if (_cloud.IsCacheSubscription && !string.IsNullOrEmpty(EMail) && !string.IsNullOrEmpty(_cloud.MyAccount.Password))
                {
                    Password = _cloud.MyAccount.Password;
                    StartSignIn();
                }
            }

        }

        ~PageCloudViewModel()
        {
            _cloud.Notify -= OnCloudNotify;
        }
        /// <summary>
        /// Checks the e-mail format first, then that a password is present, and stops at the first
        /// failure with a localized message in ErrorMessage. On success it marks the page busy,
        /// clears the message and hands off to the service; the outcome arrives later through
        /// OnCloudNotify. The retry flag is passed as true only from AskForTermsPolicy, after the
        /// user agrees to updated terms.
        /// </summary>
        private void StartSignIn(bool retryAcceptPolice = false)
        {            
            if (!UtilityFunctions.IsValidEmailAddress(EMail))
            {
                ErrorMessage = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_INVALID_EMAIL);
                return;
            }

            if (string.IsNullOrEmpty(Password))
            {
                ErrorMessage = UtilityFunctions.LoadString("IDS_INPUT_PASSWORD");
                return;
            }

            IsBusy = true;
            ErrorMessage = String.Empty;

            _cloud.StartSignIn(EMail, Password, EMail, retryAcceptPolice);

        }
        #endregion

        #region command handlers

        private void OnLoginCloud(object parameter)
        {            
            // Sign-in is ignored on the sign-up page and while a request is running.
            if (IsBusy || IsSignUpPage)
            {
                Trace.TraceWarning("Now the could service is busy, ignore this operation.");
                return;
            }

            StartSignIn();
        }

        private void OnRegisterCloud()
        {
            // The mirror case: sign-up is allowed only on the sign-up page and only when idle.
            if (IsBusy || !IsSignUpPage )
            {
                Trace.TraceWarning("Now the could service is busy, ignore this operation.");
                return;
            }

            if (!UtilityFunctions.IsValidEmailAddress(EMail))
            {
                ErrorMessage = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_INVALID_EMAIL);
                return;
            }

            if (string.IsNullOrEmpty(Password))
            {
                ErrorMessage = UtilityFunctions.LoadString("IDS_INPUT_PASSWORD");
                return;
            }

            // Without agreement to the terms, the request is dropped and no message is shown.
            if (!IsAgree)
            {
                return;
            }

            IsBusy = true;
            ErrorMessage = String.Empty;

            _cloud.StartSignUp(EMail, Password, EMail);

        }


        /// <summary>
        /// Senders that are not pipeline orders are ignored and leave IsBusy unchanged; any order
        /// result clears it. On success, SignUp leaves sign-up mode and closes the page, SignIn
        /// closes it, and SignOut clears the stored password. A failed SignOut only clears the busy
        /// flag. Any other failure sets IsCreated to false and shows the service's message, or a
        /// generic unknown-error text when that message is empty.
        /// </summary>
        private void OnCloudNotify(object sender, CloudNotifyEventArgs e)
        {
            IPipelineOrder order = sender as IPipelineOrder;

            if (order == null)
            {
                return;
            }

            IsBusy = false;

            if (e.Result.Code == ResultCode.OK)
            {
                if (order.Name == "SignUp")
                {
                    IsSignUpPage = false;
                    OnClose();
                    return;
                }
                else if (order.Name == "SignIn")
                {
                    OnClose();
                    return;
                }
                else if (order.Name == "SignOut")
                {
                    Password = String.Empty;
                    return;
                }

            }
            else if (order.Name != "SignOut")
            {
                if (order.Name == "SignUp" || order.Name == "SignIn")
                {
                    // This case still falls through to the handling below, so the failure message
                    // is set as well.
                    if (e.Result.Code == ResultCode.NeedTermsPolicy)
                    {
                        // Notify user to agree new Terms of Service.
                        AskForTermsPolicy();                        
                    }
                }

                IsCreated = false;
                ErrorMessage = e.Result.Message;

                if (string.IsNullOrEmpty(ErrorMessage))
                {
                    ErrorMessage = UtilityFunctions.LoadString(NBRES_RESID.NBRES_IDS_BACKUP_UNKNOWN_ERROR);
                }

            }
        }

        private void OnClose()
        {
            // The notify event may arrive off the UI thread, so the call posts itself to the
            // dispatcher and returns; the posted run does the work.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(OnClose));
                return;
            }

            WindowMain window = System.Windows.Application.Current.MainWindow as WindowMain;
            // Navigates back only when the visible page is bound to this instance, so a late
            // result cannot pull the user off some other page.
            if (window == null || window.CurrentPage == null || window.CurrentPage.DataContext != this)
            {
                return;
            }

            window.NavigateBack(null);

        }

        private void AskForTermsPolicy()
        {
            // Uses the same dispatcher re-post as OnClose, because the task dialog is WPF UI and
            // has to be shown on the UI thread.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(AskForTermsPolicy));
                return;
            }

            var result = UtilityFunctions.ShowTaskDialog(UtilityFunctions.LoadString("IDS_LEGAL_TERMS_UPDATED"),
                                                         UtilityFunctions.LoadString("IDS_LEGAL_TERMS_UPDATED_DESC"),
                                                         UtilityFunctions.LoadString("IDS_I_AGREE"), UtilityFunctions.LoadString("IDS_CANCEL"),null);
            // Only an explicit agree (true) retries. The retry is always a sign-in with the flag
            // set, even when the failed order was a sign-up.
            if (result == true)
            {
                StartSignIn(true);
            }
            return;
        }

        /// <summary>
        /// Reads MyAccount without a null check, so a signed-in account is required. The
        /// IDS_CLOUD_OFUSED format receives used space, total space and expiry date, in that order.
        /// </summary>
        private void LoadCloudStatus()
        {
            UseOfSpace = String.Format(UtilityFunctions.LoadString("IDS_CLOUD_OFUSED"),
                                    FileSizeToStringConverter.Parse(_cloud.MyAccount.UsedSpace),
                                    FileSizeToStringConverter.Parse(_cloud.MyAccount.TotalSpace),
                                    _cloud.MyAccount.ExpireDateTime);

            // Starts at 1.0, so when either used or total space is zero or negative the percent
            // comes out as 100.
            double useOfSpacePer = 1.0;
            if (_cloud.MyAccount.UsedSpace > 0 && _cloud.MyAccount.TotalSpace > 0)
            {
                useOfSpacePer = (double)(_cloud.MyAccount.UsedSpace) / (double)(_cloud.MyAccount.TotalSpace);
                // Very small non-zero use is raised to the floor. For example, 500 bytes of
                // 1,000,000 gives 0.0005, which is raised to 0.001; 100 × 0.001 = 0.1 is then cast
                // to 0.
                if (useOfSpacePer < 0.001) //minimum
                {
                    useOfSpacePer = 0.001;
                }
            }
            // The cast truncates: 250 used of 1000 total gives 0.25 and so 25, while 0.999 gives
            // 99.
            UseOfSpacePercent = (long)(100.0 * useOfSpacePer);
        }
        private void OnToSignInPage()
        {
            // switch to Sign In page
            IsSignUpPage = false;
            ErrorMessage = String.Empty;
        }

        private void OnToSignUpPage()
        {
            // Sign-up is not done on this page; the register URL is opened through the shared
            // start-process command.
            DataManager.DataManagerInstance.MainCommandsManager.StartProcessCommand.Execute(CloudHelper.GetShortenerUrl(CloudHelper.ShortenerUrlKeyword.register, true, false));
        }

        private void OnUserAgreement()
        {
            DataManager.DataManagerInstance.MainCommandsManager.StartProcessCommand.Execute(CloudHelper.GetShortenerUrl(CloudHelper.ShortenerUrlKeyword.terms, false, true));
        }
        
        private void OnForGetPassword()
        {
            // The event label is passed already URL-encoded, with %20 standing for the space.
            AnalyticsHelper.TrackEvent("Account", "Forgot%20password");
            DataManager.DataManagerInstance.MainCommandsManager.StartProcessCommand.Execute(CloudHelper.GetShortenerUrl(CloudHelper.ShortenerUrlKeyword.reset_password, true, false));
        }

        private void OnForGetPasswordBack()
        {
            // back to login page
            IsForGetPassword = false;
        }

        private void OnResetPassword()
        {
        }

        private void OnOpenWebPortal()
        {
            DataManager.DataManagerInstance.MainCommandsManager.StartProcessCommand.Execute(CloudHelper.GetShortenerUrl(CloudHelper.ShortenerUrlKeyword.webclient, true, false));
        }

        private void OnSignOut()
        {
            if (IsBusy)
            {
                Trace.TraceWarning("Now the could service is busy, ignore this operation.");
                return;
            }

            // Asks for confirmation first; a dismissed dialog (null) counts as No.
            bool? messageOk = UtilityFunctions.ShowTaskDialog(string.Empty,UtilityFunctions.LoadString("IDS_CLOUD_ARE_YOU_SURE_LOGOUT"),UtilityFunctions.LoadString("IDS_YES"),UtilityFunctions.LoadString("IDS_NO"),null);
            if ( messageOk == null || messageOk == false) return;

            // The outcome arrives through OnCloudNotify, which empties the password on success; a
            // failed sign-out leaves ErrorMessage cleared.
            ErrorMessage = null;
            _cloud.StartSignOut();

        }

        private void OnUpgrade()
        {
            DataManager.DataManagerInstance.MainCommandsManager.StartProcessCommand.Execute(CloudHelper.GetShortenerUrl(CloudHelper.ShortenerUrlKeyword.upgrade, true, true));
        }
        #endregion
    }
}
