/*
 * A WPF user control that lists jobs from an observable collection bound as its DataContext. A
 * filter on the list view shows only entries whose FiltersFlag is set, which lets job rows hide or
 * reveal their backup-list child rows. Context-menu clicks dispatch on the chosen option to run,
 * copy, modify, toggle, export, delete, restore or search a job. Copy and modify pick a wizard
 * type from the backup type and hand it to the startWizard delegate. Whole-job deletes report
 * through updateJobView and then call refreshJobsList, so the owner must set StartWizard,
 * UpdateJobView and RefreshJobsList before those menu actions run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using TalriZa.Common;
using NBEngineLib;
using TalriZa.Wizard;
using TalriZa.Home;
using TalriZa.Restore;

namespace TalriZa.Home
{	
	/// <summary>
	/// Interaction logic for UserControlJobList.xaml
	/// </summary>
	public partial class UserControlJobList : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Holds both job rows and their backup-list child rows; which of them are visible depends
		/// on each item's FiltersFlag.
		/// </summary>
		private ObservableCollection<UIJobData> jobsList = null;

		/// <summary>
		/// Called after a menu action only when _refreshList ends up true, which happens for
		/// ToggleStatus when it returns true and for a successful whole-job delete.
		/// </summary>
		private System.Windows.Forms.MethodInvoker refreshJobsList = null;

		/// <summary>
		/// Called by Copy and Modify with the wizard type, a TaskStatus of None, the job file path
		/// and the options.
		/// </summary>
		private StartWizardDelegate startWizard = null;

		/// <summary>
		/// Receives a JobViewData snapshot of a job after it has been deleted.
		/// </summary>
		private UpdateJobViewDelegate updateJobView;

		public UpdateJobViewDelegate UpdateJobView
		{
			set { updateJobView = value; }
		}

		/// <summary>
		/// Armed by a Ctrl key press and cleared only when a following Add key auto-sizes the
		/// columns.
		/// </summary>
		private bool bUpdateWidth = false;
		

		public UserControlJobList()
		{
			this.InitializeComponent();
			
			jobsList = new ObservableCollection<UIJobData>();

			// Assigning JobsList later also updates DataContext, so the list shows the new
			// collection.
			this.DataContext = jobsList;

			// Keeps out non-UIJobData items and items whose FiltersFlag is false, such as
			// backup-list rows of a collapsed job.
			listViewJobsList.Items.Filter = new Predicate<object>(item =>
				{
					UIJobData _tmpUIJobData = item as UIJobData;
					return _tmpUIJobData != null && _tmpUIJobData.FiltersFlag;
				}
				);
		}

		/// <summary>
		/// SelectedIndex counts only visible rows, so index counts visible items up to and
		/// including the match. For example, if rows 0 and 2 are visible and row 2 matches, index
		/// reaches 2 and SelectedIndex becomes 1. Only the first matching name is used, and nothing
		/// changes if no row matches.
		/// </summary>
		public void MarkAsSelected(string jobName)
		{
            int index = 0;
			

			for (int i = 0; i < jobsList.Count; i++)
			{
                //fetching expanded jobs as well
				if (jobsList[i].FiltersFlag)
				{
					index++;
				}
                if (jobName == jobsList[i].Name)
                {
                    listViewJobsList.SelectedIndex = index - 1;
                    listViewJobsList.ScrollIntoView(listViewJobsList.SelectedItem);
					break;
                }
			}

		}

		public ObservableCollection<UIJobData> JobsList
		{
			get { return jobsList; }
			set
			{
				jobsList = value;
				this.DataContext = jobsList;
			}
		}

		public System.Windows.Forms.MethodInvoker RefreshJobsList
		{
			get { return refreshJobsList; }
			set { refreshJobsList = value; }
		}

		public StartWizardDelegate StartWizard
		{
			set { startWizard = value; }
			
		}

		/// <summary>
		/// The job comes from the context menu's DataContext and the option from the clicked
		/// MenuItem's MenuData.
		/// </summary>
		private void contextMenuJobData_Click(object sender, RoutedEventArgs e)
		{
            
			UIJobData _selectedItem = (sender as ContextMenu).DataContext as UIJobData;
            
			if (_selectedItem != null)
			{
                
                UIJobData _jobData = _selectedItem;
				MenuData _menuOption = (e.OriginalSource as MenuItem).DataContext as MenuData;
				
				bool _refreshList = false;
				switch ((UIJobData.MenuOptions)_menuOption.Data)
				{
					case UIJobData.MenuOptions.Run:
						_jobData.Run();
						break;
					case UIJobData.MenuOptions.Copy:
						WizardOptions _wizardCopyOptions = new WizardOptions();
						_wizardCopyOptions.Mode = WizardMode.Copy;
						// Mail backups open MiscellaneousBackup, online backups open
						// JobWizardOnlineBackup, and any other type opens JobWizard; Copy and
						// Modify differ only in the WizardMode.
						WizardType _copyWizard = _jobData.BackupType == NBBackupType.NB_BACKUP_MAIL ? WizardType.MiscellaneousBackup :
													_jobData.BackupType == NBBackupType.NB_BACKUP_ONLINE ? WizardType.JobWizardOnlineBackup : WizardType.JobWizard;
						startWizard(_copyWizard, TaskStatus.None, _jobData.JobFilePath, _wizardCopyOptions);
						
						break;
					case UIJobData.MenuOptions.Modify:
						WizardOptions _wizardModifyOptions = new WizardOptions();
						_wizardModifyOptions.Mode = WizardMode.Update;
						WizardType _modifyWizard = _jobData.BackupType == NBBackupType.NB_BACKUP_MAIL ? WizardType.MiscellaneousBackup :
													_jobData.BackupType == NBBackupType.NB_BACKUP_ONLINE ? WizardType.JobWizardOnlineBackup : WizardType.JobWizard;
						startWizard(_modifyWizard, TaskStatus.None, _jobData.JobFilePath, _wizardModifyOptions);
						break;
					case UIJobData.MenuOptions.ToggleStatus:
						_refreshList = _jobData.ToggleStatus();
						break;
					case UIJobData.MenuOptions.Export:
						_jobData.Export();
						break;
					case UIJobData.MenuOptions.Delete:
						{
							string strHeading = this.FindResource("IDS_DELETEJOB_HEADING").ToString();
                            string strDescription = this.FindResource("IDS_DELETEJOB_DESCRIPTION").ToString();
                            string strYes = this.FindResource("IDS_DELETEJOB_YES").ToString();
                            string strNo = this.FindResource("IDS_DELETEJOB_NO").ToString();
							// The delete goes ahead only when the dialog returns true; false or
							// null leaves the job in place.
							bool? result = UtilityFunctions.ShowTaskDialog(strHeading, strDescription, strYes, strNo, string.Empty);
							try
							{
								IHistoryList _historyList = new HistoryListClass();
								// The row is removed only when Delete reports success, and a
								// COMException raised anywhere in this block is caught and
								// ignored, leaving the list as it was.
								if (result == true && _historyList != null && _historyList.Delete(App.NBEngine, _jobData.Data as JobData, NBDeleteType.DeleteType_WholeJob))
								{
									jobsList.Remove(_jobData);
									_refreshList = true;
									// The snapshot is taken from the removed object, which still
									// carries its name and run times.
									updateJobView((FillJobViewData(_jobData)), UIJobData.MenuOptions.Delete);
								}
							}
							catch (System.Runtime.InteropServices.COMException)
							{
							}							
						}
						break;
					case UIJobData.MenuOptions.Restore:
						WindowMain mainWindowRestore = System.Windows.Application.Current.MainWindow as WindowMain;
						if (mainWindowRestore != null)
						{
							// Restore and Search both hand the job file path to the main window,
							// and they do nothing if the main window is not a WindowMain.
							mainWindowRestore.NavigateToRestoreSearch(TalriZa.Wizard.TaskStatus.TaskRestore, _jobData.JobFilePath);

						} break;
					case UIJobData.MenuOptions.Search:
						WindowMain mainWindowSearch = System.Windows.Application.Current.MainWindow as WindowMain;
						if (mainWindowSearch != null)
						{
							mainWindowSearch.NavigateToRestoreSearch(TalriZa.Wizard.TaskStatus.TaskSearch, _jobData.JobFilePath);
						} break;
					case UIJobData.MenuOptions.BackUpDelete:
						{
							string strHeading = this.FindResource("IDS_DELETEBACKUP_HEADING").ToString();
                            string strDescription = this.FindResource("IDS_DELETEBACKUP_DESCRIPTION").ToString();
                            string strYes = this.FindResource("IDS_DELETEBACKUP_YES").ToString();
                            string strNo = this.FindResource("IDS_DELETEBACKUP_NO").ToString();
							bool? result = UtilityFunctions.ShowTaskDialog(strHeading, strDescription, strYes, strNo, string.Empty);
							IHistoryList _historyList = new HistoryListClass();
							// This path removes the row without consulting Delete's return value
							// and leaves _refreshList false, so refreshJobsList is not called for
							// it.
							if (result == true && _historyList != null && _jobData != null)
							{
								_historyList.Delete(App.NBEngine, _jobData.Data as JobData, NBDeleteType.DeleteType_Backup);
                                jobsList.Remove(_jobData);
							}
						}break;
				}
				
				if (_refreshList)
				{	
					refreshJobsList();
				}
				
			}
		}

		/// <summary>
		/// Clicking the control's background with either mouse button clears the list selection.
		/// </summary>
		private void ControlJobListMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			listViewJobsList.UnselectAll();
		}

		private void ControlJobListMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			listViewJobsList.UnselectAll();
		}

		/// <summary>
		/// Pressing Ctrl arms the flag, and a later Add key then auto-sizes every column. Other
		/// keys pass to SelectItemOnKeyPress without clearing the flag, so Ctrl followed by another
		/// key and then Add still resizes. Add pressed without Ctrl first is treated like any other
		/// key.
		/// </summary>
		private void listViewJobsList_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
			{
                bUpdateWidth = true;
			}
			else if (e.Key == Key.Add && bUpdateWidth)
			{
				//update all columns' width to its best
				foreach (var col in ((GridView)listViewJobsList.View).Columns)
				{					
					// A NaN width makes a GridViewColumn size itself to its content.
					col.Width = double.NaN;					
				}
                bUpdateWidth = false;
			} 
			else			
			{
				UtilityFunctions.SelectItemOnKeyPress(sender, e);
			}
		}

		/// <summary>
		/// Copies only Name, NextRun and LastExecuted for updateJobView.
		/// </summary>
		private JobViewData FillJobViewData(UIJobData uiJobData)
		{
			return new JobViewData()
			{
				Name = uiJobData.Name,
				NextRun = uiJobData.NextRun,
				LastExecuted = uiJobData.LastExecuted
			};
		}


        /// <summary>
        /// Finds the clicked row by walking up the visual tree from the image to the first
        /// ListViewItem ancestor. For a job row, it flips IsExpandFlag and flips FiltersFlag on
        /// each backup-list row that shares the job's GUID. A click inside a backup-list row only
        /// reapplies the filter.
        /// </summary>
        private void imageNode_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject dep = sender as DependencyObject;
            //walk up the visual tree until the parent ListViewItem is found
            DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(dep);
            ListViewItem lvi;            
            while ((lvi = parent as ListViewItem) == null)
            {
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }

            UIJobData item = lvi.DataContext as UIJobData;
            if (item != null && !item.IsBackupList)
            {
                string item_guid = item.JobGuid;
                item.IsExpandFlag = !item.IsExpandFlag;
                for (int i = 0; i < JobsList.Count; i++)
                {
                    if (JobsList[i].IsBackupList && item_guid == JobsList[i].JobGuid)
                    {
                        JobsList[i].FiltersFlag = !JobsList[i].FiltersFlag;
                    }   
                }
            }
            // Setting the filter again makes the view re-evaluate every item, because a view does
            // not refilter by itself when FiltersFlag changes on an existing item; Refresh runs
            // only if the view still reports it needs one.
            listViewJobsList.Items.Filter = new Predicate<object>(x => x as UIJobData != null && (x as UIJobData).FiltersFlag);
            if (listViewJobsList.Items.NeedsRefresh)
            {
                listViewJobsList.Items.Refresh();
            }
        }        
       
	}
}
