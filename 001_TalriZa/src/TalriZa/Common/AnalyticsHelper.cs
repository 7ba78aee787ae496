/*
 * Queues analytics screen views and events from any thread and sends them from one worker thread
 * through a Tracker. StartAnalyticsTrack creates the queue and starts the worker with a configured
 * Tracker. TrackEvent, TrackErrorEvent and TrackPageView only enqueue, and they queue nothing
 * while the queue is null. The worker polls the queue every half second and sends at most one item
 * per poll. StopAnalyticsTrack aborts the worker, whose exit path traces and discards pending
 * items. The queue is the shared state, and every enqueue and dequeue locks on it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GoogleAnalytics2;

namespace TalriZa.Common
{
    static public class AnalyticsHelper
    {
        #region Fields and Properties
        /// <summary>
        /// The worker thread, or null when none is running. A non-null value makes a second start
        /// throw, and StopAnalyticsTrack resets it so that a later start is allowed.
        /// </summary>
        static Thread _thread;
        /// <summary>
        /// Pending items shared by callers and the worker, and also their lock object. Null means
        /// tracking is off, so the enqueue methods return early.
        /// </summary>
        static Queue<TrackItem> _trackItemQueue;

        static public bool bTrackFirstLaunch { get; set; }

        /// <summary>
        /// One unit of work for the worker. For a screen, Title and Url are the page title and
        /// path. For an item built by TrackEvent, Title holds the category and Url the action.
        /// </summary>
        public class TrackItem
        {
            public enum TrackItemType
            {
                Sceen,
                Event
            }

            public TrackItemType Type
            {
                get;
                private set;
            }

            public string Title
            {
                get;
                private set;
            }

            public string Url
            {
                get;
                private set;
            }

            /// <summary>
            /// The type defaults to Sceen, so a two-argument item is treated as a screen view.
            /// </summary>
            public TrackItem(string title, string url, TrackItemType type = TrackItemType.Sceen)
            {
                Title = title;
                Url = url;
                Type = type;
            }
        }

        /// <summary>
        /// Predefined screen items that TrackPageView enqueues as the same shared instances. Their
        /// titles are already percent-encoded, with %20 for each space.
        /// </summary>
        static public class Screens
        {
            public static TrackItem Home = new TrackItem("Home%20screen", "/Home", TrackItem.TrackItemType.Sceen);
            public static TrackItem SignIn = new TrackItem("Sign%20in%20screen", "/SignIn", TrackItem.TrackItemType.Sceen);
            public static TrackItem FileBackupSourceSelection = new TrackItem("Source%20selection%20screen", "/FileBackup/SourceSelection", TrackItem.TrackItemType.Sceen);
            public static TrackItem FileBackupTargetSelection = new TrackItem("Target%20selection%20screen", "/FileBackup/TargetSelection", TrackItem.TrackItemType.Sceen);
            public static TrackItem FileBackupSchedule = new TrackItem("Schedule%20screen", "/FileBackup/Schedule", TrackItem.TrackItemType.Sceen);
            public static TrackItem FileBackupOptions = new TrackItem("Compression%20and%20encryption%20options", "/FileBackup/Options", TrackItem.TrackItemType.Sceen);
            public static TrackItem SyncFolderSelection = new TrackItem("Select%20sync%20folders%20screen", "/Sync/FolderSelection", TrackItem.TrackItemType.Sceen);
            public static TrackItem SyncSchedule = new TrackItem("Select%20sync%20options%20screen", "/Sync/Schedule", TrackItem.TrackItemType.Sceen);
            public static TrackItem MobileBackup = new TrackItem("Mobile%20Backup%20screen", "/MobileBackup", TrackItem.TrackItemType.Sceen);
            public static TrackItem MobileBackupInstallation = new TrackItem("Install%20Android%20App%20screen", "/MobileBackup/Installation", TrackItem.TrackItemType.Sceen);
            public static TrackItem Restore = new TrackItem("Restore%20screen", "/Restore", TrackItem.TrackItemType.Sceen);
            public static TrackItem RestoreOptions = new TrackItem("Select%20restore%20options%20screen", "/Restore/Options", TrackItem.TrackItemType.Sceen);
            public static TrackItem FileBackupList = new TrackItem("File%20Backup%20Jobs%20screen", "/FileBackup/JobList", TrackItem.TrackItemType.Sceen);
            public static TrackItem SyncList = new TrackItem("Sync%20Jobs%20screen", "/Sync/JobList", TrackItem.TrackItemType.Sceen);
            public static TrackItem Options = new TrackItem("Options%20screen", "/Options", TrackItem.TrackItemType.Sceen);
            public static TrackItem EraseDisc = new TrackItem("Erase%20Disc%20Dialog", "/EraseDisc", TrackItem.TrackItemType.Sceen);
            public static TrackItem DiscInfo = new TrackItem("Disc%20Info%20Dialog", "/DiscInfo", TrackItem.TrackItemType.Sceen);
            public static TrackItem WebUpgrade = new TrackItem("WebUpgrade%20screen", "/Options", TrackItem.TrackItemType.Sceen);
        }

        /// <summary>
        /// Category strings passed as the first argument of TrackEvent.
        /// </summary>
        static public class Categories
        {
            public const string Application = "Application";
            public const string FileBackup = "FileBackupJob";
            public const string Sync = "SyncJob";
            public const string Restore = "RestoreJob";
            public const string Account = "Account";
        }

        /// <summary>
        /// Action strings passed as the second argument of TrackEvent, percent-encoded like the
        /// screen titles.
        /// </summary>
        static public class Events
        {
            #region Application

            public const string StartUp = "start%20of%20the%20PC%20application";
            public const string StartUp1st = "First%20start%20of%20the%20PC%20application";
            public const string Exit = "exit%20PC%20application";
            #endregion

            #region Backup Job
            public const string JobStarted = "backup%20jobs%20started";
            public const string JobCanceled = "backup%20jobs%20canceled";
            public const string JobAborted = "backup%20jobs%20aborted";
            public const string JobSuccess = "backup%20jobs%20success";

            public const string SelectInternalHDD = "Target%20selection%20screen%20internal%20HDD";
            public const string SelectExternalHDD = "Target%20selection%20screen%20external%20HDD";
            public const string SelectODD = "Target%20selection%20screen%20ODD";
            public const string SelectNAS = "Target%20selection%20screen%20NAS";
            public const string SelectCloud = "Target%20selection%20screen%20Online%20Storage";

            public const string ScheduledManual = "Manual";
            public const string ScheduledNonManual = "NonManual";

            public const string Compression = "Compression";
            public const string Encryption = "Encryption";

            public const string Sync1_1 = "Sync%20folder%201:1";
            public const string SyncL_R = "Sync%20folder%20left%20to%20right";

            public const string ToOriginal = "Restore%20to%20original%20path";
            public const string ToNewPath = "Restore%20to%20a%20new%20path";

            public const string ConflictReplaceAll = "Always%20replace%20existing%20files";
            public const string ConflictRename = "Rename%20to%20keep%20both%20files";
            public const string ConflictNoReplace = "Don't%20replace%20existing%20files";
            public const string ConflictAskMe = "Ask%20me%20what%20to%20do";
            #endregion

            #region Accout
            public const string SignedIn = "successful%20logins";
            #endregion

            #region Upgrade
            public const string Upgrade = "Upgrade";
            public const string UpgradeViaTools = "Upgrade%20via%20Tools";
            public const string UpgradeViaStorage = "Upgrade%20via%20not%20enough%20storage%20popup";
            public const string UpgradeViaBurning = "Upgrade%20via%20burning";
            public const string UpgradeViaNAS = "Upgrade%20via%20NAS";
            public const string UpgradeViaCompression = "Upgrade%20via%20compression";
            public const string UpgradeViaEncryption = "Upgrade%20via%20encryption";
            public const string UpgradeViaSchedule = "Upgrade%20via%20schedule";
            #endregion

            public const string ManageAccount = "Manage%20account";
            public const string ForgotPassword = "Forgot%20password";
        }
        #endregion

        #region Functions
        /// <summary>
        /// A null or empty id turns tracking off: nothing is created, the queue stays null and
        /// later Track calls queue nothing. The queue is created before the thread starts, so items
        /// queued right after this call returns are kept.
        /// </summary>
        static public void StartAnalyticsTrack(string id, string domain, string cid, string language)
        {
            if (string.IsNullOrEmpty(id))
                return;

            // Only one worker may exist. After StopAnalyticsTrack has reset the thread, starting
            // again is allowed.
            if (_thread != null)
                throw new InvalidOperationException("Don't call StartAnalyticsTrack twice.");

            _trackItemQueue = new Queue<TrackItem>();
            _thread = new Thread(new ParameterizedThreadStart(AnalyticsTrackThread));

            // The executing assembly's version is passed here and again inside the user agent.
            Tracker tracker = new Tracker(id, domain, Assembly.GetExecutingAssembly().GetName().Version.ToString(), false);
            tracker.CId = cid;
            tracker.Language = language;

            // Resolution is the primary screen's size in pixels. For example, a screen 1920 wide
            // and 1080 high gives "1920x1080".
            Rectangle rect = Screen.PrimaryScreen.Bounds;
            tracker.Resolution = string.Format("{0}x{1}", rect.Width, rect.Height);
            tracker.UseSsl = true;
            // Built as TalriZa/<assembly version> (<platform>; <OS version>; <OS version
            // string>).
            tracker.UserAgent = string.Format("TalriZa/{0} ({1}; {2}; {3})",
                Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                Environment.OSVersion.Platform, Environment.OSVersion.Version, Environment.OSVersion.VersionString);
            tracker.AffID = UtilityFunctions.GetAffiliationIDFromRigister();

            // The configured tracker is handed to the worker as its start argument, and only the
            // worker uses it from here on.
            _thread.Start(tracker);

            Trace.WriteLine(string.Format("AnalyticsHelper.StartAnalyticsTrack({0}, {1}, {2}.", id, domain, cid));
        }

        /// <summary>
        /// Does nothing if no worker is running. Abort raises ThreadAbortException in the worker;
        /// that ends its loop and runs its finally block, which traces and drops pending items.
        /// </summary>
        static public void StopAnalyticsTrack()
        {
            if (_thread != null)
            {
                _thread.Abort();
                _thread = null;
            }
        }

        /// <summary>
        /// Each pass takes at most one item under the lock, sends it outside the lock so callers
        /// are not held up by sending, then sleeps 500 ms. Ten queued items therefore take about
        /// five seconds to drain.
        /// </summary>
        static void AnalyticsTrackThread(object obj)
        {
            Trace.WriteLine("AnalyticsHelper.AnalyticsTrackThread start");
            try
            {
                Tracker tracker = obj as Tracker;
                while (true)
                {
                    TrackItem item = null;
                    lock (_trackItemQueue)
                    {
                        if (_trackItemQueue.Count > 0)
                        {
                            item = _trackItemQueue.Dequeue();
                        }
                    }

                    if (item != null)
                    {
                        // A failed send is traced and that item is dropped, while the loop keeps
                        // running.
                        try
                        {
                            // Screen items go to TrackPageView and event items to TrackEvent.
                            if (item.Type == TrackItem.TrackItemType.Sceen)
                                tracker.TrackPageView(item.Title, item.Url);
                            else
                            {
                                tracker.TrackEvent(item.Title, item.Url);
                            }

                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(string.Format("AnalyticsHelper failed to send screen({0}, {1}) {2} for an exception: {3}.", item.Title, item.Url, item.Type, ex.Message));
                        }

                        item = null;
                    }
                    
                    // The sleep also follows a send, which caps the rate at two items a second.
                    Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("AnalyticsHelper.AnalyticsTrackThread got an exception: {0}.", ex.Message));
            }
            finally
            {
                Trace.WriteLine("AnalyticsHelper.AnalyticsTrackThread exit");

                // Only a non-empty queue is traced, cleared and set to null. An empty queue is
                // left in place.
                if (_trackItemQueue != null && _trackItemQueue.Count > 0)
                {
                    Trace.WriteLine(string.Format("AnalyticsHelper, the following {0} items was pending:", _trackItemQueue.Count));
                    foreach (var item in _trackItemQueue)
                    {
                        Trace.WriteLine(string.Format("AnalyticsHelper's ({0}, {1}) {2} was pending.", item.Title, item.Url, item.Type));
                    }

                    lock (_trackItemQueue)
                    {
                        _trackItemQueue.Clear();
                        _trackItemQueue = null;
                    }
                }
            }
        }

        /// <summary>
        /// Queues an event of the given category and action, or returns without effect while the
        /// queue is null. The trace line records the call, but sending happens later on the worker.
        /// </summary>
        static public void TrackEvent(string category, string action)
        {
            if (_trackItemQueue == null)
                return;

            lock (_trackItemQueue)
            {
                _trackItemQueue.Enqueue(new TrackItem(category, action, TrackItem.TrackItemType.Event));
            }
            Trace.WriteLine(string.Format("AnalyticsHelper.TrackEvent({0}, {1})", category, action));
        }

        /// <summary>
        /// Queues an event like TrackEvent(category, action); the tracker takes no label or value,
        /// so those two go to the trace only.
        /// </summary>
        static public void TrackEvent(string category, string action, string label, int value)
        {
            TrackEvent(category, action);
            Trace.WriteLine(string.Format("AnalyticsHelper.TrackEvent label {0}, value {1}", label, value));
        }

        /// <summary>
        /// Queues the event of an error shown to the user, with its error code as the value.
        /// </summary>
        static public void TrackErrorEvent(string category, string action, int errorCode)
        {
            TrackEvent(category, action, "Error", errorCode);
        }

        /// <summary>
        /// Queues a screen item, usually one of the Screens instances, for the worker to send with
        /// TrackPageView. Nothing is queued while tracking is off.
        /// </summary>
        static public void TrackPageView(TrackItem screen)
        {
            if (_trackItemQueue == null)
                return;

            lock (_trackItemQueue)
            {
                _trackItemQueue.Enqueue(screen);
            }
            Trace.WriteLine(string.Format("AnalyticsHelper.TrackPageView({0}, {1})", screen.Title, screen.Url));
        }
        #endregion
    }
}
