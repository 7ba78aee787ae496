/*
 * Delivers backup notifications to the user through one process-wide instance. Init picks a
 * notifier adapter, using the Windows 10 toast adapter when it loads and the conventional one
 * otherwise. It then subscribes to job state changes, extra job events and a repeating scheduled
 * check; Uninit undoes this and cancels the check. Each source builds a title and content with a
 * toast builder, which uses the Windows 10 template when UseWin10Template is true, and passes them
 * to SendNotification. That method drops empty content and forwards the rest to the adapter, and
 * clicking a toast brings the main window forward.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;

using Utilities.Service;
using Utilities.Common;
using Utilities.Extensions;

using BIUCore;
using BIUCore.Models;
using BIUCore.Error;

using Alphaleonis.Win32.Filesystem;

using TalriZa.NLogger;
using TalriZa.Infrastructure;
using TalriZa.Infrastructure.EllemexAPIWrapper;

using System.Diagnostics;
using System.Windows.Resources;
using System.Xml.XPath;

namespace TalriZa.Notification
{
    internal class NotificationCenter
    {
        /// <summary>
        /// The instance lives in a nested class's static readonly field, so the runtime's type
        /// initializer creates it once and thread-safely.
        /// </summary>
        internal static NotificationCenter Instance
        {
            get { return Nested.instance; }
        }

        class Nested
        {
            internal static readonly NotificationCenter instance = new NotificationCenter();
        }

        /// <summary>
        /// Stays null until Init runs; SendNotification and UseWin10Template both handle that case.
        /// </summary>
        INotifierAdapter notifierAdapter;
        /// <summary>
        /// Its token is handed to the scheduled task; Uninit cancels it so that later runs return
        /// at once.
        /// </summary>
        CancellationTokenSource dayChangedCancellationTokenSource = new CancellationTokenSource();
        bool isInternalShotcutCreated = false;

        readonly string internalShotcutPath;
        const int TIME_INTERVAL_DAY = 21600000; //21600000 毫秒 等于 6小时
        const int DUE_TIME = 0; 
        /// <summary>
        /// The constructor appends the integer application id, so id 3 would give
        /// Ellemex.TalriZa.3; Init falls back to this value when it receives an empty AUMID.
        /// </summary>
        internal readonly string AppName_Aumid = @"Ellemex.TalriZa.";
        internal const string ActivationId = @"C5BA07A8-7898-4CAA-AD88-E06B8FC59D95";
        internal const string LnkName = @"Ellemex TalriZa Notification.lnk";
        internal const int DEFINITION_LONG_TIME_NOT_RUNNING_DAYS = 7;

        public bool UseWin10Template
        {
            get { return null != notifierAdapter && notifierAdapter is Win10NotifierAdapter; }
        }

        private NotificationCenter()
        {
            // The shortcut goes in the user's Start menu Programs folder.
            internalShotcutPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), LnkName);
            AppName_Aumid += string.Format("{0}", (int)EllemexLicenseManager.Instance.ApplicationId);
        }

        internal void Init(string aumid)
        {
            string useAumid = aumid;

            // The toast adapter is tried only on Windows 10. Anything thrown while creating the
            // shortcut or loading the toast library lands in the catch and falls back to the
            // conventional adapter.
            if (Utility.IsWin10)
            {
                try
                {
                    // 条件：为空
                    if (string.IsNullOrEmpty(useAumid))
                    {
                        // A caller-supplied AUMID is used as it is; only the default one gets a
                        // freshly registered shortcut here.
                        useAumid = AppName_Aumid;
                        // 创建初始化快捷方式
                        CreateInternalShotcut(useAumid);
                    }

                    notifierAdapter = new Win10NotifierAdapter(useAumid);
                }
                catch (Exception ex)
                {
                    LogHelper.UILogger.Debug(ex);
                    // 降级使用 提示框
                    notifierAdapter = new ConventionalNotifierAdapter();
                }
            }
            else
            {
                notifierAdapter = new ConventionalNotifierAdapter();
            }

            // Subscribed after the try, so whichever adapter was chosen reports toast clicks.
            notifierAdapter.OnActived += NotifierAdapter_OnActived;

            // Icon files are copied before the event subscriptions below, because the builders
            // those events trigger insert the icon paths into templates.
            NotificationResourcesHelper.Init();
            DataManager.UIJobManagerInstance.JobRunningStateChanged += UIJobManagerInstance_JobRunningStateChanged;
            // OnDayChangedAsync is then scheduled under a fresh GUID key, with DUE_TIME and
            // TIME_INTERVAL_DAY and tied to dayChangedCancellationTokenSource.
            ExtraEvent.SharedInstance.addEventHandler(ExtraEventHandler);
            // 添加计时器
            SchedulerService.Instance.ScheduleTask(DUE_TIME, TIME_INTERVAL_DAY, new KeyValuePair<Guid, Action<CancellationToken>>(Guid.NewGuid(), OnDayChangedAsync), dayChangedCancellationTokenSource.Token);
        }

        internal void Uninit()
        {
            // Cancelling first makes any scheduled run that starts after this point return before
            // doing any work.
            dayChangedCancellationTokenSource.Cancel();

            notifierAdapter.OnActived -= NotifierAdapter_OnActived;

            DataManager.UIJobManagerInstance.JobRunningStateChanged -= UIJobManagerInstance_JobRunningStateChanged;
            ExtraEvent.SharedInstance.removeEventHandler(ExtraEventHandler);

            notifierAdapter?.Uninitialize();
            NotificationResourcesHelper.Uninit();
        }

        private void NotifierAdapter_OnActived(object sender, ToastActivedEventArgs e)
        {
            LogHelper.UILogger.Debug($"The AppUserModelID is {e.AppUserModelId}" +
                                     $"; Argument is {e.Argument}");

            // BeginInvoke queues ShowMainWindow on the UI dispatcher at Background priority, so
            // the handler returns at once and works from whatever thread raised the activation.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                Utility.ShowMainWindow();
            }));
        }

        /// <summary>
        /// 原来已经创建的Shotcut，木有带AUMID, 不支持交互
        /// </summary>
        /// <param name="aumid"></param>
        private void CreateInternalShotcut(string aumid)
        {
            // Any existing shortcut is removed, so the one registered below carries the AUMID and
            // the activation id.
            if (File.Exists(internalShotcutPath))
            {
                File.Delete(internalShotcutPath);
            }

            if (!File.Exists(internalShotcutPath))
            {
                ShortcutManager.RegisterAppForNotifications(internalShotcutPath,
                    System.Reflection.Assembly.GetExecutingAssembly().Location,
                    System.Reflection.Assembly.GetExecutingAssembly().Location,
                    null,
                    //Use AppName_Aumid in this case.
                    aumid,
                    ActivationId);

                isInternalShotcutCreated = true;
            }
        }

        private void UIJobManagerInstance_JobRunningStateChanged(object sender, Job job)
        {
            var jobRunner = sender as BIUCore.Runner.JobRunner;
            if (null == jobRunner) return;

            if (null == job) return;

            // Only a cancelled run whose error reports the source as lost or unavailable produces
            // the missing-drive toast; other phases and error codes are ignored.
            if (jobRunner.JobPhase == BIUCore.Runner.JobRunner.JobRunnerPhase.Canceled)
            {
                switch (job.Error.ErrorCode)
                {
                    // 出现设备不可用的情况
                    case ErrorCode.SourceLost:
                    case ErrorCode.SourceAssetNotAvailable:
                        MissingDriveOrDiscToastBuilder builder = new MissingDriveOrDiscToastBuilder(job.JobName, UseWin10Template);
                        SendNotification(builder.Title, builder.Content);
                        break;
                    default:
                        break;
                }
            }
        }

        private async void OnDayChangedAsync(CancellationToken cancellationToken)
        {
            // A run that starts after Uninit has cancelled the token does nothing.
            if (cancellationToken.IsCancellationRequested) return;
            // The scan runs on a separate task, and this method returns to the scheduler at the
            // first await.
            await Task.Factory.StartNew(() =>
            {
                LogHelper.UILogger.Error($"OnDayChangedAsync now is: {DateTimeOffset.Now}");

                #region Check for long term non-running jobs.
                // 检查长期没有运行的任务
                CheckForLongTermNonRunningJobs();
                #endregion

            });
        }

        /// <summary>
        /// 7天没运行通知
        /// </summary>
        private void CheckForLongTermNonRunningJobs()
        {
            // The list is rebuilt on every scheduled run, so a job keeps qualifying until its
            // LastRunTime moves forward.
            IList<BackupJob> longTermNonRunningJobs = new List<BackupJob>();
            foreach (var job in DataManager.UIJobManagerInstance.BackupJobList)
            {
                var ts = ((DateTime)DateTime.Now - (DateTime)job.LastRunTime);
                // Whole days are compared: a last run 7 days 3 hours ago gives Days 7 and
                // qualifies, while 6 days 23 hours gives 6 and does not.
                if (ts.Days >= DEFINITION_LONG_TIME_NOT_RUNNING_DAYS)
                    longTermNonRunningJobs.Add(job);
            }

            // All qualifying jobs go into a single toast rather than one toast per job.
            if (longTermNonRunningJobs.Count > 0)
            {
                JobHavenotRunningToastBuilder builder = new JobHavenotRunningToastBuilder(longTermNonRunningJobs, DEFINITION_LONG_TIME_NOT_RUNNING_DAYS, UseWin10Template);
                SendNotification(builder.Title, builder.Content);
            }
        }

        /// <summary>
        /// 发送通知
        /// </summary>
        /// <param name="title"></param>
        /// <param name="content"></param>
        internal void SendNotification(string title, string content)
        {
            // Null or empty content, which the builders' Create methods return when a template is
            // missing or empty, is dropped here; an empty title alone does not stop sending.
            if (content.IsNullOrEmpty())
            {
                LogHelper.UILogger.Debug("Notification content is empty, ignore it.");

                return;
            }

            // Before Init the adapter is null and the call is skipped without notice.
            notifierAdapter?.SendNotification(title, content);
        }

        private void ExtraEventHandler(object sender, EventArgs e)
        {
            LogHelper.UILogger.Debug($@"ExtraEventHandler arrived");

            ExtraEventArgs extraEventArgs = e as ExtraEventArgs;
            if (null != extraEventArgs)
            {
                switch (extraEventArgs.ExtraEventType)
                {
                    // 进入任务执行时间，还没有开始
                    case ExtraEventType.JobStartup:
                    // Both a scheduled start and a retry announce the job, and the [JOB_NAME]
                    // token in the localized content is replaced with the job's name.
                    case ExtraEventType.JobRetry:

                        BackupJob job = extraEventArgs.Job as BackupJob;
                        // Returns from the whole handler when the job is not a BackupJob.
                        if (job.IsNull()) return;

                        var title = ResourceProvider.LoadString("IDS_BACKUP_TO_START");
                        var content = ResourceProvider.LoadString("IDS_BACKUP_AS_SCHEDULED").Replace("[JOB_NAME]", job.JobName);
                        CommonToastBuilder builder = new CommonToastBuilder(title, content, UseWin10Template);
                        SendNotification(builder.Title, builder.Content);

                        break;
                    default:
                        break;
                }
            }
        }
    }
}
