/*
 * Backs the feedback form. It holds the user name, email, description and log-attachment choice,
 * and moves a status from PrepareSend through Sending to SendCompleted. Each change to the text
 * fields or the status reruns SetIsCanSend to recompute IsCanSend. ActionCommand drives the flow:
 * it starts a background thread running SendThreadWrapper.SendingProc with the current values, the
 * thread's callback records the result and completes the status, and a later ActionCommand
 * publishes CloseWindowEvent so the view closes. Failed sends are handed to ExtensionManager, and
 * Loaded can refill the form from feedback that ExtensionManager has stored.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TalriZa.Infrastructure;
using TalriZa.Infrastructure.Configurations;
using TalriZa.Infrastructure.Helper.ZendeskHelper;
using TalriZa.Feedback.Thread;
using TalriZa.Feedback.Events;
using TalriZa.Infrastructure.Validation;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using TalriZa.NLogger;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;
using TalriZa.Infrastructure.Models;

namespace TalriZa.Feedback
{
    public class FeedbackViewModel : ViewModelBase
    { 
        /// <summary>
        /// Declaration order matters here: PrepareSend is the zero value, so a new view model
        /// starts in PrepareSend without Status ever being assigned.
        /// </summary>
        public enum FeedbackStatus
        {
            PrepareSend,
            Sending,
            SendCompleted
        }

        private const string FAQUrlString = "https://my.vendor.example/r/support";
       
        private string userName;

        public string UserName
        {
            get { return userName; }
            set 
            { 
                userName = value; 
                this.RaisePropertyChanged("UserName");

                // The UserName, Email, Description and Status setters all rerun SetIsCanSend.
                // IsSendLogFiles does not, because it plays no part in that check.
                SetIsCanSend();
            }
        }

        private string email;

        public string Email
        {
            get { return email; }
            set 
            { 
                email = value; 
                this.RaisePropertyChanged("Email");

                SetIsCanSend();
            }
        }

        private string description;

        public string Description
        {
            get { return description; }
            set 
            { 
                description = value; 
                this.RaisePropertyChanged("Description");

                SetIsCanSend();
            }
        }

        private bool isSendLogFiles;

        public bool IsSendLogFiles
        {
            get { return isSendLogFiles; }
            set
            { 
                isSendLogFiles = value;
                this.RaisePropertyChanged("IsSendLogFiles");
            }
        }

        private FeedbackStatus status;

        public FeedbackStatus Status
        {
            get { return status; }
            set 
            { 
                status = value;
                this.RaisePropertyChanged("Status");

                // Setting Status to anything but PrepareSend forces IsCanSend to false, which is
                // how starting a send blocks further sending.
                SetIsCanSend();
            }
        }

        private ZendeskError feedbackResult;

        public ZendeskError FeedbackResult
        {
            get { return feedbackResult; }
            set { feedbackResult = value; this.RaisePropertyChanged("FeedbackResult"); }
        }

        private bool isCanSend;

        public bool IsCanSend
        {
            get { return isCanSend; }
            set { isCanSend = value; this.RaisePropertyChanged("IsCanSend"); }
        }
        
        /// <summary>
        /// OpenURL Command
        /// </summary>
        public ICommand OpenURLCommand { get; private set; }

        /// <summary>
        /// Action Command
        /// </summary>
        public ICommand ActionCommand { get; private set; }         

        SendThreadWrapper sendThreadWrapper;

        /// <summary>
        /// FeedbackViewModel Constructor
        /// </summary>
        public FeedbackViewModel()
        {
            // The fields are set directly rather than through the setters, so no change notice
            // fires and IsCanSend stays false until a setter runs.
            userName = string.Empty;
            email = string.Empty;
            description = string.Empty;
            isSendLogFiles = true;
            // The result starts as Success with an empty message, so it is never null.
            feedbackResult = new ZendeskError(ZendeskErrorType.Success, string.Empty);

            OpenURLCommand = new DelegateCommand(OnOpenURL, CanExcute);
            ActionCommand = new DelegateCommand(OnAction, CanExcute);

            SendFeedbackCallBackDelegate callbackDelegate = UpdateFeedbackResultCallback;
            // The wrapper is built once with the still-empty values. Sending refreshes those
            // values through Update before every send.
            sendThreadWrapper = new SendThreadWrapper(Email, UserName, Description, IsSendLogFiles, callbackDelegate);
        }
        
        /// <summary>
        /// Implement Loaded method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);

            // Prefilling happens only for a signed-in user with a user object. Otherwise the form
            // keeps its empty values.
            if (BIUCore.DataManager.MyCloudInstance.User != null
                && BIUCore.DataManager.MyCloudInstance.IsSignedIn)
            {
                if (ExtensionManager.Instance.IsConfigurationFileExist())
                {
                    // Assigning through the properties rather than the fields raises change
                    // notices and reruns SetIsCanSend, so restored values can enable sending at
                    // once.
                    Infrastructure.Models.Feedback feedback = ExtensionManager.Instance.GetFailedFeedback();

                    Email = feedback.Email;
                    UserName = feedback.UserName;
                    Description = feedback.Description;
                    IsSendLogFiles = feedback.IsLogAttached;
                }
                else
                {
                    Email = BIUCore.DataManager.MyCloudInstance.User.Email;

                }
            }
        }

        /// <summary>
        /// Implement Unloaded method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void Unloaded(object sender, RoutedEventArgs e)
        {
            base.Unloaded(sender, e);
        }

        /// <summary>
        /// Update Feedback Result from sendthread callback fuction
        /// </summary>
        /// <param name="error"></param>
        private void UpdateFeedbackResultCallback(ZendeskError error)
        {
            // This callback runs on the background send thread, because SendingProc invokes it
            // there, so these property changes are raised off the UI thread.
            FeedbackResult = error;
            // Completing the status also drops IsCanSend to false through SetIsCanSend.
            Status = FeedbackStatus.SendCompleted;
            // The stored file is deleted after every send, whether it succeeded or not. A failure
            // then passes the current form values to AddNewChachedFeedback.
            ExtensionManager.Instance.DeleteConfigurationFileExist();
            if(FeedbackResult.Type != ZendeskErrorType.Success)
            {
                Infrastructure.Models.Feedback feedback = new Infrastructure.Models.Feedback()
                {
                    UserName = this.UserName,
                    Email = this.Email,
                    Description = this.Description,
                    IsLogAttached = this.IsSendLogFiles
                };
                ExtensionManager.Instance.AddNewChachedFeedback(feedback);
            }
        }

        /// <summary>
        /// Check Public properities' value to set sendbutton enabled property
        /// </summary>
        private void SetIsCanSend()
        {
            // The checks run in order and stop at the first failure. The status must be
            // PrepareSend, then the user name, email and description must each pass their rule
            // under the current UI culture.
            if (Status != FeedbackStatus.PrepareSend)
            {
                IsCanSend = false;
                return;
            }

            var rule = new EmptyInputRule();
            // Validate returns a ValidationResult, and only its IsValid flag is used.
            if (!rule.Validate(userName, System.Threading.Thread.CurrentThread.CurrentUICulture).IsValid)
            {
                IsCanSend = false;
                return;
            }

            var emailRule = new EmailRule();
            if (!emailRule.Validate(email, System.Threading.Thread.CurrentThread.CurrentUICulture).IsValid)
            {
                IsCanSend = false;
                return;
            }

            rule = new EmptyInputRule();
            if (!rule.Validate(description, System.Threading.Thread.CurrentThread.CurrentUICulture).IsValid)
            {
                IsCanSend = false;
                return;
            }

            IsCanSend = true;
        }

        /// <summary>
        /// OnOpenURL 
        /// </summary>
        private void OnOpenURL()
        {
            // The fallback below runs only if ShellExecute throws. A failure reported without an
            // exception skips it.
            bool result = true;
            try
            {
                Utilities.WindowsAPI.ShellAPI.ShellExecute(
                  IntPtr.Zero, "open", FAQUrlString, "", "",
                  Utilities.WindowsAPI.ShellAPI.ShowCommands.SW_SHOWNORMAL);
            }
            catch (Exception)
            { result = false; }
            
            if (!result)
            {
                Utilities.Common.Utility.OnStartProcess(FAQUrlString);
            }
        }

        /// <summary>
        /// Send button click event handler
        /// </summary>
        private void OnAction()
        {
            // One command covers every state: it sends while preparing, does nothing while
            // sending, and closes the window once the send has completed.
            switch (Status)
            {
                case FeedbackStatus.PrepareSend:
                    // Setting Sending first drops IsCanSend before the thread starts. A repeated
                    // OnAction in this state falls into the empty Sending case.
                    Status = FeedbackStatus.Sending;
                    this.Sending();
                    break;
                case FeedbackStatus.Sending:
                    break;
                case FeedbackStatus.SendCompleted:
                    IEventAggregator eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                    if (eventAggregator != null)
                    {
                        // The payload is null. FeedbackView subscribers close their window on the
                        // UI thread.
                        eventAggregator.GetEvent<CloseWindowEvent>().Publish(null);
                    }
                    break;
            }
        }

        /// <summary>
        /// Sending feedback
        /// </summary>
        private void Sending()
        {
            // This repeats the assignment made in OnAction, so calling Sending alone still leaves
            // the form locked.
            Status = FeedbackStatus.Sending;
            // Copies the current form values into the shared wrapper before the thread reads them.
            sendThreadWrapper.Update(Email, UserName, Description, IsSendLogFiles);

            System.Threading.Thread sendThread = new System.Threading.Thread(sendThreadWrapper.SendingProc);
            // The thread is a background thread, so a send still in progress does not keep the
            // process alive at exit.
            sendThread.IsBackground = true;
            sendThread.Start();
        }
    }
}
