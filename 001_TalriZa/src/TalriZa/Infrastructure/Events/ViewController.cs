using System;
using System.Collections.Generic;
using System.Windows.Media;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using TalriZa.Infrastructure.Interface;
using TalriZa.NLogger;

namespace TalriZa.Infrastructure.Events
{
    /// <summary>
    /// Moves the shell's main region from view to view. The modules' views are not part of this
    /// program, so a move opens the requested view by name only: it becomes the current view and is
    /// announced with CurrentViewUpdatedEvent, which the header and the shell follow. What the view
    /// was asked to show (a job, restore data, parameters) is logged.
    /// </summary>
    public sealed class ViewController
    {
        private const string MainRegion = "MainRegion";

        private static readonly ViewController instance = new ViewController();

        private readonly List<string> openedViews = new List<string>();

        private ViewController()
        {
        }

        public static ViewController Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The view the main region shows.
        /// </summary>
        public IViewInfo CurrentView { get; set; }

        public void GotoHomeView(object parameter)
        {
            Navigate("HomeView", parameter);
        }

        public void GotoSyncView(object parameter)
        {
            Navigate("SyncOptionView", parameter);
        }

        public void GotoMobileBackupView(object parameter)
        {
            Navigate("PageSmartPhoneBackup", parameter);
        }

        public void GotoSignInView(object parameter, object onlineTarget)
        {
            Navigate("OnlineSignInView", parameter, onlineTarget);
        }

        public void GotoBackupSourcesView(object job, bool isFromRestorePoint)
        {
            Navigate("BackupSourcesView", job, isFromRestorePoint);
        }

        public void GotoSyncFolderSelectView(object job)
        {
            Navigate("SyncFoldersSelectView", job);
        }

        public void GotoBackupTypeSelectionViewEX(object job, object parameters)
        {
            Navigate("BackupTypeSelectionViewEX", job, parameters);
        }

        public void GotoRestoreSourcesView(object job, object restoreData)
        {
            Navigate("RestoreSourcesViewEX", job, restoreData);
        }

        public void GotoAccountUpgradeView(object upgradeSetting, bool isFromAccount)
        {
            Navigate("AccountUpgradeView", upgradeSetting, isFromAccount);
        }

        /// <summary>
        /// Takes a view out of the region; when it was the current one there is no current view.
        /// </summary>
        public void RemoveView(string regionName, string viewName)
        {
            if (regionName != MainRegion || !openedViews.Remove(viewName))
            {
                return;
            }

            if (CurrentView != null && CurrentView.ViewName == viewName)
            {
                CurrentView = null;
            }
        }

        private void Navigate(string viewName, params object[] arguments)
        {
            LogHelper.UILogger.DebugFormat("Navigate to {0} with ({1})", viewName, string.Join(", ", Array.ConvertAll(arguments, argument => argument == null ? "null" : argument.ToString())));

            if (!openedViews.Contains(viewName))
            {
                openedViews.Add(viewName);
            }

            CurrentView = new NamedView(viewName);

            IServiceLocator locator = ServiceLocator.Current;
            IEventAggregator eventAggregator = locator != null ? locator.GetInstance<IEventAggregator>() : null;
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<CurrentViewUpdatedEvent>().Publish(CurrentView);
            }
        }

        /// <summary>
        /// A view known by its name only.
        /// </summary>
        private class NamedView : IViewInfo
        {
            public NamedView(string viewName)
            {
                ViewName = viewName;
            }

            public string ViewName { get; private set; }

            public string ViewDescripton
            {
                get { return string.Empty; }
            }

            public ImageSource Icon
            {
                get { return null; }
            }
        }
    }
}
