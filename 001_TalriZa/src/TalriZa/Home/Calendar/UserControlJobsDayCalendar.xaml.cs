/*
 * Shows one day as a list of 48 half-hour rows and places each scheduled backup job in the row for
 * its time. The constructor builds rows from 07:00 to 23:30 and then appends 00:00 to 06:30, so
 * even list indices are full hours and odd ones are half hours. An owner supplies the job
 * collection through JobsList and a reload step through RefreshJobsList. DisplayJobs then clears
 * every row and places the matching jobs again; it runs on load, on each day change and through
 * the refreshDayView delegate given to each job item. Clicking a row sends that day and time to
 * the main window's calendar.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NBEngineLib;

namespace TalriZa.Home.Calendar
{
	/// <summary>
	/// Interaction logic for UserControlJobsDayCalendar.xaml
	/// </summary>
    public partial class UserControlJobsDayCalendar : System.Windows.Controls.UserControl
	{
        /// <summary>
        /// Set only through JobsList; while it is null, DisplayJobs draws nothing.
        /// </summary>
        private ObservableCollection<UIJobData> jobsList;
        /// <summary>
        /// Reload step supplied by the owner; RefreshDayView does nothing unless this is set.
        /// </summary>
        private System.Windows.Forms.MethodInvoker refreshJobsList;
        /// <summary>
        /// Wraps RefreshDayView and is handed to every job item so an item can ask for the day to
        /// be redrawn.
        /// </summary>
        private System.Windows.Forms.MethodInvoker refreshDayView;

        /// <summary>
        /// Reads and writes the date held in currentDate without redrawing; DisplayDay changes the
        /// day and refreshes the rows.
        /// </summary>
        public DateTime CurrentDate
        {
            get { return currentDate.Date; }
            set { currentDate.Date = value; }
        }

        public System.Windows.Forms.MethodInvoker refreshdayview { get { return refreshDayView; } }
		
                private DisplayDate currentDate = new DisplayDate();

              
       
        public ObservableCollection<UIJobData> JobsList
        {
            set { jobsList = value; }
        }

        public System.Windows.Forms.MethodInvoker RefreshJobsList
        {
            set { refreshJobsList = value; }
        }

        /// <summary>
        /// Delegate for starting the wizard process
        /// </summary>
        public StartWizardDelegate StartWizard
        {
            // Assigned through the type name, so one delegate is shared by every
            // UserControlJobItem.
            set { UserControlJobItem.StartWizard = value; }
        }

        #region constructor

        public UserControlJobsDayCalendar()
		{
			this.InitializeComponent();

			refreshDayView = new System.Windows.Forms.MethodInvoker(this.RefreshDayView);

            // Insert code required on object creation below this point.
            System.Windows.Media.BrushConverter brushConv = new System.Windows.Media.BrushConverter();

			// Rows start at slot 14 (07:00) and run to slot 47 (23:30), then slots 0 to 13 add
			// 00:00 through 06:30 at the end. Because 34 rows come first, an even count, list
			// index parity still matches slot parity, which DisplayJobs, LoadJobItem and the click
			// handler rely on.
			for (int i=14; i<48; i++)
			{
				AddTimeSlots(brushConv,i);
			}

            for (int i = 0; i <= 13; i++)
			{
				AddTimeSlots(brushConv,i);
			}
		}

		#endregion constructor


	    /// <summary>
	    /// Slot i covers half an hour: i/2 is the hour, and an odd i is the half-past row. For
	    /// example, i=15 gives hour 7 and the label "07:30".
	    /// </summary>
	    private void AddTimeSlots(System.Windows.Media.BrushConverter brushConv, int i)
		{
			string timeSlotHour = "";
			int hour = 0;
			UserControlTimeSlot userControlTimeSlot=null;

			hour = i/2;

			if(i%2 == 0)
			{
				if(hour>9)
					timeSlotHour = hour.ToString() + ":00";
				else
					timeSlotHour = "0"+ hour.ToString() + ":00";

				// Full-hour rows carry Hour and TimeSlot, which LoadJobItem matches against a
				// job's hour; half-hour rows leave Hour null and TimeSlot at 0.
				userControlTimeSlot = new UserControlTimeSlot();

				ListBoxItemInfo lbii = new ListBoxItemInfo();
				lbii.Hour = timeSlotHour;
				lbii.TimeSlot = i/2;
				lbii.LineVisibility = Visibility.Collapsed;
				lbii.IsAlternative = false;

				userControlTimeSlot.DataContext = lbii;
			}
			else
			{
				int minutes = 30;

				if(hour>9)
					timeSlotHour = hour.ToString()+":"+minutes.ToString();
				else
					timeSlotHour = "0"+ hour.ToString()+":"+minutes.ToString();

				userControlTimeSlot = new UserControlTimeSlot();

				ListBoxItemInfo lbii = new ListBoxItemInfo();
				lbii.LineVisibility = Visibility.Visible;
				lbii.IsAlternative = true;

				userControlTimeSlot.DataContext = lbii;
			}

			
			ListBoxItem lbiTimeSlot = new ListBoxItem();
            // Appends ":00" to the label, so slot 15 is named "07:30:00".
            System.Windows.Automation.AutomationProperties.SetName(lbiTimeSlot, string.Format("{0}:00", timeSlotHour));
			
			lbiTimeSlot.Content = userControlTimeSlot;

			listBoxJobs.Items.Add(lbiTimeSlot);
		}


		#region Loading previous and next day

		public void DisplayPrevDay()
		{
			currentDate.Date = currentDate.Date.AddDays(-1);
			this.DisplayJobs();
		}

		public void DisplayNextDay()
		{
			currentDate.Date = currentDate.Date.AddDays(1);
			this.DisplayJobs();
		}

        public void DisplayDay(DateTime day)
        {
            this.currentDate.Date = day;
            this.DisplayJobs();
        }

		#endregion


		/// <summary>
		/// Refreshes the jobs list
		/// </summary>
		private void RefreshDayView()
		{
			// Without an owner reload step, the day is not redrawn either.
			if(refreshJobsList!=null)
			{
				refreshJobsList();
							
				DisplayJobs();
			}
		}

        /// <summary>
        /// Load all the jobs
        /// </summary>
		private void DisplayJobs()
		{
            if (jobsList == null)
                return;

			this.RemoveJobItems();

			// Visits full-hour rows only; LoadJobItem moves a job with minute 30 or more into the
			// following half-hour row.
			for(int i=0; i<listBoxJobs.Items.Count; i+=2)
			{
				foreach(UIJobData data in jobsList)
				{
					// The job type decides whether the job appears on the shown day; the row is
					// then chosen from the hour and minute of the date passed to LoadJobItem.
					switch(data.JobType)
					{
						case JobType.BackupOnly:
							// Shows only on the calendar date of the last run.
							if (data.LastExecuted.Date == currentDate.Date.Date)
							{
								LoadJobItem(i, data.LastExecuted, data);
							}
                			break;
						
						case JobType.RunFromTime:
		
                            if (data.NextRun.Date == currentDate.Date.Date)
							{
								LoadJobItem(i, data.NextRun, data);
							}
                            break;
                        		


						// Shown on every day from the next run date onward.
						case JobType.FromDateTime:

                            if (data.NextRun.Date <= currentDate.Date.Date)
							{
								LoadJobItem(i, data.NextRun, data);
							}
                  			break;
                                	
                        	

                        case JobType.WeekDays:

                            if (data.NextRun.Date <= currentDate.Date.Date)
								{
                                    // From the next run date onward, shown only on the weekdays
                                    // the job includes.
                                    if (data.IsWeekDayIncluded(currentDate.Date.DayOfWeek))
									{
                                        LoadJobItem(i, data.NextRun, data);
									}
								}
                 			break;

                        case JobType.Monthly:
                           		{
                        			if (data.NextRun.Date <= currentDate.Date.Date)
                        			{
                        				// From the next run date onward, shown on the same day of
                        				// the month. For example, a next run on the 31st never
                        				// shows in a 30-day month.
                        				if (data.NextRun.Day == currentDate.Date.Day)
                        				{
                        					LoadJobItem(i, data.NextRun, data);
                        				}
                        			}
                        		}
                            break;
						default:
                            break;
					}
				}
			}
		}
	

	
	
		/// <summary>
		/// Called for every full-hour index with every qualifying job, so the job is placed only at
		/// the index whose row has the job's hour. For example, a run at 14:45 matches the row with
		/// TimeSlot 14; because its minute is 45, the item goes into index+1, the 14:30 row.
		/// </summary>
		private void LoadJobItem(int index, DateTime jobDate, UIJobData jobData)
		{
           
			ListBoxItem li = this.listBoxJobs.Items[index] as ListBoxItem;

			if(li==null)
				return;

           
            ListBoxItemInfo info = (li.Content as UserControlTimeSlot).DataContext as ListBoxItemInfo;

			if(info==null)
				return;


           

			// Hour is null on half-hour rows, so those rows never match here.
			if(info.Hour!=null && jobDate.Hour == Convert.ToInt32(info.TimeSlot) && jobDate.Minute < 30)
			{
				UserControlTimeSlot uc = li.Content as UserControlTimeSlot;

				if(uc == null)
					return;

				// Update the automation name with the info given in the list item.

				// show leading Zero if the hour is less than 10
			
                string automationToSet;

				if (jobDate.Hour > 9)
				{
					automationToSet = string.Format("{0}:00:00 {1}", jobDate.Hour, jobData.BackupName);
				}
				else
				{
					automationToSet = string.Format("0{0}:00:00 {1}", jobDate.Hour, jobData.BackupName);
				}

                // Each job placed in this row overwrites the name, so the row keeps the name of
                // the last job placed.
                System.Windows.Automation.AutomationProperties.SetName(li, automationToSet);
				
				// Each job gets its own new column, so several jobs in one slot sit side by side;
				// the item goes into the column just added.
				uc.gridJobs.ColumnDefinitions.Add(new ColumnDefinition());

				UserControlJobItem jobItem = new UserControlJobItem();
				jobItem.Data = jobData;
				jobItem.RefreshDayView = refreshDayView;

				jobItem.SetValue(Grid.ColumnProperty, uc.gridJobs.ColumnDefinitions.Count - 1);
				uc.gridJobs.Children.Add(jobItem);
			}
			else if(info.Hour!=null && jobDate.Hour == Convert.ToInt32(info.TimeSlot) && jobDate.Minute >= 30)
			{
				if(index+1>=listBoxJobs.Items.Count)
					return;

				li = this.listBoxJobs.Items[index+1] as ListBoxItem;

				if(li==null)
					return;

				UserControlTimeSlot uc = li.Content as UserControlTimeSlot;

				if(uc == null)
					return;
				
                System.Windows.Automation.AutomationProperties.SetName(li, jobData.BackupName);

				uc.gridJobs.ColumnDefinitions.Add(new ColumnDefinition());

				UserControlJobItem jobItem = new UserControlJobItem();
				jobItem.Data = jobData;
				jobItem.RefreshDayView = refreshDayView;
				jobItem.SetValue(Grid.ColumnProperty, uc.gridJobs.ColumnDefinitions.Count - 1);
				uc.gridJobs.Children.Add(jobItem);
			}
		}

		private void RemoveJobItems()
		{
			for(int i=0; i<listBoxJobs.Items.Count; i++)
			{
				ListBoxItem listBoxItem = listBoxJobs.Items.GetItemAt(i) as ListBoxItem;

				if(listBoxItem!=null)
				{
					(listBoxItem.Content as UserControlTimeSlot).gridJobs.Children.Clear();
					(listBoxItem.Content as UserControlTimeSlot).gridJobs.ColumnDefinitions.Clear();
				}
			}
		}

		#region Events

		private void UserControlDayCalendar_Loaded(object sender, RoutedEventArgs e)
		{
			this.DisplayJobs();
			// Marks the Loaded event as handled so it is not routed further.
			e.Handled = true;
		}



		private void listBoxJobs_MouseUp(object sender, MouseButtonEventArgs e)
		{
            // The cast throws if the application's main window is not a WindowMain.
            WindowMain win = (WindowMain)Application.Current.MainWindow;

			UserControlTimeSlot userControl = null;

			if(listBoxJobs.SelectedItem != null)
			{
				userControl = ((ListBoxItem)listBoxJobs.SelectedItem).Content as UserControlTimeSlot;

				Int32 selectedIndex = listBoxJobs.SelectedIndex;

				bool oddHourNoJobs = false;

				if(userControl!=null)
				{
					
					ListBoxItemInfo info = userControl.DataContext as ListBoxItemInfo;

					// Clicking a slot with no jobs clears the main window's selected job item.
					if (userControl.gridJobs.Children.Count == 0)
					{
						win.CalendarSelectedJobItem = null;
					}

					

					// A half-hour row has no Hour, so the row above it supplies the hour and the
					// result gets minute 30. Because of the build order, that row is always the
					// matching full-hour row.
					if(info.Hour == null)
					{
						userControl = (listBoxJobs.Items[selectedIndex-1] as ListBoxItem).Content as UserControlTimeSlot;
						info = userControl.DataContext as ListBoxItemInfo;
						oddHourNoJobs = true;
					}

					int hourNumber = 0;
                    // The first two characters of the label are the hour: "07:00" gives 7. If they
                    // are not a number, the hour stays 0.
                    string hourString = info.Hour.Substring(0, 2);

                    if (TalriZa.Common.UtilityFunctions.IsNumber(hourString))
					   hourNumber = Convert.ToInt32(hourString);
                    
                    DateTime selectedDate;

					if(oddHourNoJobs)
						selectedDate = new DateTime(win.userControlCalendar.CurrentDate.Year, win.userControlCalendar.CurrentDate.Month, win.userControlCalendar.CurrentDate.Day, hourNumber, 30, 0); 
					else
                        selectedDate = new DateTime(win.userControlCalendar.CurrentDate.Year, win.userControlCalendar.CurrentDate.Month, win.userControlCalendar.CurrentDate.Day, hourNumber, 0, 0); 

                    // Keeps the day of the main calendar's current date and replaces only the
                    // time.
                    win.userControlCalendar.CurrentDate = selectedDate;
				}
			}
		}
		#endregion
	}

		#region ListBoxItemInfo

		/// <summary>
		/// Data context of each time-slot row. Hour and TimeSlot are set only on full-hour rows;
		/// half-hour rows get a visible line and are marked as alternative.
		/// </summary>
		public class ListBoxItemInfo
		{
			public string Hour {get; set;}
			public int TimeSlot { get; set; }
			public Visibility LineVisibility {get;set;}
			public bool IsAlternative {get;set;}
		}

		#endregion
}
