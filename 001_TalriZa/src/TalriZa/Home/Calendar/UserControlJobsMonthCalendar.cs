using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Automation;
using System.Windows.Markup;
using System.IO;
using System.Windows.Media;
using System.Collections.Generic;
using System.Text;
using TalriZa.Common;
using System.Collections.ObjectModel;

namespace TalriZa.Home.Calendar
{
    /// <summary>
    /// Jobs Calendar control that allows you to view calendar very similar in look 
    /// and fell to Calendars in Outlook or other PIMs.
    /// </summary>
    public partial class UserControlJobsMonthCalendar : UserControl
    {
        #region Fields

        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent("Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlJobsMonthCalendar));
        
        /// <summary>
        /// Keyed 1 to 12 like DateTime.Month, so monthNames[date.Month] can be indexed directly.
        /// </summary>
        Dictionary<int, string> monthNames;
        /// <summary>
        /// Six week rows by seven day columns, indexed [row, column]. This mirrors grid rows 1 to 6
        /// and columns 1 to 7, because row 0 and column 0 hold the headers and week buttons.
        /// </summary>
        UserControlJobsMonthCalendarCell[,] cells = new UserControlJobsMonthCalendarCell[6, 7];
        ObservableCollection<UIJobData> jobsList = null;
        private System.Windows.Forms.MethodInvoker refreshJobsList = null;
        private System.Windows.Forms.MethodInvoker selectedDateChanged = null;
        private System.Windows.Forms.MethodInvoker changeViewButtonClicked = null;
        /// <summary>
        /// Holds the cell in cells that matches currentDate. X is the row (0 to 5) and Y is the
        /// column (0 to 6), the reverse of the usual screen meaning.
        /// </summary>
        Point selectedCell;
        Brush selectedCellPrevBrush = Brushes.White;
        private bool hasFocus = false;

        #endregion //Fields

        #region Constructors

        public UserControlJobsMonthCalendar()
        {
            InitializeComponent();
            // Static hook shared by all cells, so the last calendar constructed is the one that
            // cells refresh.
            UserControlJobsMonthCalendarCell.RefreshCalendar = new System.Windows.Forms.MethodInvoker(this.RefreshCalendar);
            this.GotFocus += new RoutedEventHandler(UserControlJobsMonthCalendar_GotFocus);
            this.LostFocus += new RoutedEventHandler(UserControlJobsMonthCalendar_LostFocus);

            monthNames = new Dictionary<int, string>()
                { {1, UtilityFunctions.LoadString("IDS_MONTH_JAN")}, {2, UtilityFunctions.LoadString("IDS_MONTH_FEB")}, {3, UtilityFunctions.LoadString("IDS_MONTH_MAR")}, {4, UtilityFunctions.LoadString("IDS_MONTH_APR")},
                  {5, UtilityFunctions.LoadString("IDS_MONTH_MAY")}, {6, UtilityFunctions.LoadString("IDS_MONTH_JUN")}, {7, UtilityFunctions.LoadString("IDS_MONTH_JUL")}, {8, UtilityFunctions.LoadString("IDS_MONTH_AUG")},
                  {9, UtilityFunctions.LoadString("IDS_MONTH_SEP")}, {10, UtilityFunctions.LoadString("IDS_MONTH_OCT")}, {11, UtilityFunctions.LoadString("IDS_MONTH_NOV")}, {12, UtilityFunctions.LoadString("IDS_MONTH_DEC")} };
        }

        #endregion //Constructors

        #region Properties

        public DateTime CurrentDate
        {
            get { return this.currentDate; }
            set { this.currentDate = value; }
        }

        private DateTime currentDate = DateTime.Now;

        public List<JobInfo> Jobs
        {
            get { return this.jobs; }
            set { this.jobs = value; }
        }

        private List<JobInfo>  jobs = new List<JobInfo>();

        public ObservableCollection<UIJobData> JobsList
        {
            set { jobsList = value; }
        }

        public string Month
        {
            // "Y" gives the culture's year-month pattern. The month and year follow currentDate.
            get { return currentDate.ToString("Y"); }
        }

        private string month = string.Empty;

        public System.Windows.Forms.MethodInvoker RefreshJobsList
        {
            set { refreshJobsList = value; }
        }

        public System.Windows.Forms.MethodInvoker SelectedDateChanged
        {
            set { selectedDateChanged = value; }
        }

        public System.Windows.Forms.MethodInvoker ChangeViewButtonClicked
        {
            set { changeViewButtonClicked = value; }
        }

        public StartWizardDelegate StartWizard
        {
            set { UserControlJobsMonthCalendarCell.StartWizard = value; }
        }
        #endregion

        #region Event Handlers

        public event RoutedEventHandler Tap
        {
            add { AddHandler(TapEvent, value); }
            remove { RemoveHandler(TapEvent, value); }
        }
        private void RaiseTapEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(TapEvent);
            RaiseEvent(args);
        }
        #endregion //Event Handlers

        #region Methods

        /// <summary>
        /// Display previous month. 
        /// </summary>
        public void DisplayPrevMonth()
        {
            currentDate = currentDate.AddMonths(-1);
            Draw();
        }

        /// <summary>
        /// Display next month. 
        /// </summary>
        public void DisplayNextMonth()
        {
            currentDate = currentDate.AddMonths(1);
            Draw();
        }
        
        /// <summary>
        /// Display previous week. 
        /// </summary>
        public void DisplayPrevWeek()
        {
            currentDate = currentDate.AddDays(-7);
            Draw();
        }

        /// <summary>
        /// Display next week. 
        /// </summary>
        public void DisplayNextWeek()
        {
            currentDate = currentDate.AddDays(7);
            Draw();
        }

        /// <summary>
        /// Displays the month given an instance of DateTime.
        /// </summary>
        /// <param name="month">A date in the month corresponding to the month to display.</param>
        public void DisplayMonth(DateTime month)
        {
            currentDate = month;
            Draw();
        }

        /// <summary>
        /// Draws the calendar.
        /// </summary>
        public void Draw()
        {
            // Finds the Sunday on or before the 1st of the month. Taking the last day of the
            // previous month, minus DayOfWeek, plus one gives the same day as the 1st minus
            // DayOfWeek. For example, if the 1st is a Wednesday (3), Jan 31 − 3 + 1 = Jan 29, a
            // Sunday. If the 1st is a Sunday (0), the result is the 1st itself.
            DateTime startDate = default(DateTime);
            {
                //calculate first date of calendar
                DateTime calStartDate = new DateTime(currentDate.Year, currentDate.Month, 1);
                //get last month
                int month; int year;
                // January steps back into December of the previous year, because month 0 is not a
                // valid value.
                if (calStartDate.Month == 1)
                {
                    month = 12;
                    year = calStartDate.Year - 1;
                }
                else
                {
                    month = calStartDate.Month - 1;
                    year = calStartDate.Year;
                }
                //get num days in last month
                int daysInMonth = System.DateTime.DaysInMonth(year, month);
                int currentDaysInMonth = System.DateTime.DaysInMonth(calStartDate.Year, calStartDate.Month);

                //subtrack days
                startDate = new DateTime(year, 
                    month,
                    daysInMonth).AddDays(-(int)calStartDate.DayOfWeek + 1);
            }

            // CR Changes [Begin]
            // Set Week Navigator Buttons content. Fill changeable days.
            btnWeek1.Content = GetWeek(startDate);
            // Each week button labels one grid row, seven days apart, covering all 42 visible
            // days.
            btnWeek2.Content = GetWeek(startDate.AddDays(7));
            btnWeek3.Content = GetWeek(startDate.AddDays(14));
            btnWeek4.Content = GetWeek(startDate.AddDays(21));
            btnWeek5.Content = GetWeek(startDate.AddDays(28));
            btnWeek6.Content = GetWeek(startDate.AddDays(35));
            // CR Changes [End]
            selectedCell = new Point(0, 0);
            SolidColorBrush monthBackgroundBrush = null;
            if (SystemParameters.HighContrast)
            {
                // startDate.Day is 1 only when the grid starts exactly on the 1st. The first row
                // then already belongs to the current month and gets the current-month shade.
                // Otherwise it starts in the previous month and gets the other shade.
                monthBackgroundBrush = startDate.Day == 1 ? new SolidColorBrush(SystemColors.WindowFrameColor) : Brushes.Gray; 
            }
            else
            {
                monthBackgroundBrush = startDate.Day == 1 ? Brushes.White : Brushes.LightGray; 
            }

            // Starts at 1 to skip the header row and the week-button column. The cells index is
            // therefore shifted by one.
            for (int i = 1; i < gridMonth.RowDefinitions.Count; i++)
            {
                for (int j = 1; j < gridMonth.ColumnDefinitions.Count; j++)
                {
                    string cellTitle = string.Empty;
                    // Shows the month name on the first visible cell and on every 1st of a month,
                    // so each month boundary in the grid is labelled.
                    if ((i == 1 && j == 1) || startDate.Day == 1)
                    {
                        cellTitle = monthNames[startDate.Month] + ' ' + startDate.Day.ToString();
                    }
                    else
                    {
                        cellTitle = startDate.Day.ToString();
                    }
                    
                    UserControlJobsMonthCalendarCell cell = null;
                    // Cells are created once on the first Draw and reused afterwards. This keeps
                    // handlers from being attached twice and children from being added twice.
                    if (cells[i - 1, j - 1] == null)
                    {
                        cell = new UserControlJobsMonthCalendarCell();
                        cell.IsTabStop = false;
                        cell.Focusable = true;
                        cell.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent,
                                    new RoutedEventHandler(this.OnCellWeekLinkClick));
                        cell.AddHandler(Border.MouseDownEvent,
                                    new RoutedEventHandler(this.OnCellClick));
                        cell.KeyDown += new KeyEventHandler(dayCell_KeyDown);
                        cell.KeyUp += new KeyEventHandler(dayCell_KeyUp);

                        Grid.SetRow(cell, i);
                        Grid.SetColumn(cell, j);
                        cells[i - 1, j - 1] = cell;
                        gridMonth.Children.Add(cell);
                    }
                    else
                    {
                        cell = cells[i - 1, j - 1];
                    }

                    if (startDate.Date == currentDate.Date)
                    {
                        // Only the cell for currentDate becomes a tab stop, so tabbing into the
                        // grid lands on the selected day.
                        cell.IsTabStop = true;
                        selectedCell.X = i - 1;
                        selectedCell.Y = j - 1;
                    }
                    cell.Date = startDate;
                    cell.Background = monthBackgroundBrush;
                    cell.Title = cellTitle;
                    System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
                    binding.Path = new PropertyPath("Date");
                    binding.Source = cell;
                    binding.StringFormat = "dd MMMM";
                    // The accessible name follows the cell's Date through the binding, so reused
                    // cells announce their new day.
                    cell.SetBinding(AutomationProperties.NameProperty, binding);       
                    SetJobsList(ref cell);

                    startDate = startDate.AddDays(1);
                    // Crossing into a new month swaps the shade, so adjacent months alternate in
                    // colour. The comparison relies on the shared Brushes instances being reused.
                    if (startDate.Day == 1)
                    {
                        if (SystemParameters.HighContrast)
                        {
                            monthBackgroundBrush = (monthBackgroundBrush == Brushes.Gray) ? new SolidColorBrush(SystemColors.WindowColor) : Brushes.Gray; 
                        }
                        else
                        {
                            monthBackgroundBrush = (monthBackgroundBrush == Brushes.LightGray) ? Brushes.White : Brushes.LightGray;
                        }
                    }
                }
            }

            // Focus is moved only if the calendar already had it, so a redraw does not take focus
            // from elsewhere.
            if (hasFocus)
            {
                cells[(int)selectedCell.X, (int)selectedCell.Y].Focus();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Draw runs only when a reload callback is set. Without one, this method does nothing.
        /// </summary>
        private void RefreshCalendar()
        {
            if (refreshJobsList != null)
            {
                refreshJobsList();
                Draw();
            }
        }

        /// <summary>
        /// Formats a seven-day range as "M/d - d", or "M/d - M/d" when it crosses a month. For
        /// example, a week from Jan 29 gives "1/29 - 2/4".
        /// </summary>
        private string GetWeek(DateTime startDate)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(startDate.Month).Append('/').Append(startDate.Day).Append(" - ");
            DateTime endDate = startDate.AddDays(6);
            if (startDate.Month == endDate.Month)
            {
                builder.Append(endDate.Day);
            }
            else
            {
                builder.Append(endDate.Month).Append('/').Append(endDate.Day);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Gets a collection of strings containing jobs based on a DateTime.
        /// </summary>
        /// <param name="date">DateTime instance to query the list of jobs.</param>
        /// <returns>A collection containg zero, one, or more jobs for the specified day.</returns>

        private List<string> GetJobsList(DateTime date)
        {
            // Returns null instead of an empty list when no job falls on the date.
            List<string> days = new List<string>();
            foreach (JobInfo job in jobs)
            {
                if (job.Date.Date == date.Date)
                {
                    days.Add(job.Name);
                }
            }
            return (days.Count > 0) ? days : null;
        }

        /// <summary>
        /// Rebuilds one cell's job list from jobsList. If no list has been assigned, the cell keeps
        /// its previous jobs and week-link state.
        /// </summary>
        private void SetJobsList(ref UserControlJobsMonthCalendarCell cell)
        {
            if (jobsList == null) return;            
            cell.JobsList.Clear();
            foreach (UIJobData data in jobsList)
            {
                switch (data.JobType)
                {
                    // One-off jobs appear only on their next run date, and continuous jobs only on
                    // their last executed date.
                    case NBEngineLib.JobType.SINGLE:
                        if (data.NextRun.Date == cell.Date)
                        {
                            cell.JobsList.Add(data);
                        }
                        break;
                    case NBEngineLib.JobType.CONTINUOUS:
                        if (data.LastExecuted.Date == cell.Date)
                        {
                            cell.JobsList.Add(data);
                        }
                        break;
                    case NBEngineLib.JobType.DAILY:
                        // Recurring jobs appear on every matching day from the next run date
                        // onward. Earlier days never show them.
                        if (data.NextRun.Date <= cell.Date.Date)
                        {
                            cell.JobsList.Add(data);
                        }
                        break;
                    case NBEngineLib.JobType.WEEKLY:
                        if (data.NextRun.Date <= cell.Date.Date)
                        {
                            if (data.IsWeekDayIncluded(cell.Date.DayOfWeek))
                            {
                                cell.JobsList.Add(data);
                            }
                        }
                        break;
                    case NBEngineLib.JobType.MONTHLY:
                        if (data.NextRun.Date <= cell.Date.Date)
                        {
                            // Monthly jobs match by day number. On months without that day, such
                            // as the 31st in a 30-day month, they do not appear.
                            if (data.NextRun.Day == cell.Date.Day)
                            {
                                cell.JobsList.Add(data);
                            }                                
                        }
                        break;
                    case NBEngineLib.JobType.DATE_TIME:
                        break;
                }
            }
            // The week link is shown only for days that have at least one job.
            cell.SetWeekLinkVisible(cell.JobsList.Count > 0 ? true : false);
        }

        void OnCellClick(object sender, RoutedEventArgs e)
        {
            FrameworkElement src = e.Source as FrameworkElement;
            // Acts only when the event source is the cell itself, identified by its XAML name.
            // Clicks from inner elements with other names are ignored.
            if (src.Name.Equals("ucCalendarCell"))
            {
                UserControlJobsMonthCalendarCell cell = src as UserControlJobsMonthCalendarCell;
                this.currentDate = cell.Date;
                selectedCell.X = Grid.GetRow(cell) - 1;
                selectedCell.Y = Grid.GetColumn(cell) - 1;
                if (selectedDateChanged != null)
                {
                    selectedDateChanged();
                }
            }
        }

        void OnCellWeekLinkClick(object sender, RoutedEventArgs e)
        {
            FrameworkElement src = e.Source as FrameworkElement;
            if (src.Name.Equals("ucCalendarCell"))
            {
                UserControlJobsMonthCalendarCell cell = src as UserControlJobsMonthCalendarCell;
                this.currentDate = cell.Date;
                if (changeViewButtonClicked != null)
                {
                    changeViewButtonClicked();
                }
            }
        }

        void dayCell_KeyDown(object sender, KeyEventArgs e)
        {
            // Every key except Tab is marked handled on key down. This stops default focus
            // movement, so navigation happens only in dayCell_KeyUp.
            if (e.Key != Key.Tab)
            {
                e.Handled = true;
            }
        }

        void dayCell_KeyUp(object sender, KeyEventArgs e)
        {
            // Arrow keys move currentDate and the selected cell together. At the grid edge, moving
            // past the first or last cell redraws the grid around the new date instead of moving
            // focus.
            if (e.Key == Key.Left)
            {
                this.CurrentDate = this.CurrentDate.AddDays(-1);
                if (selectedCell.Y == 0)
                {
                    if (selectedCell.X == 0)
                    {
                        // Leaving the top-left cell means the new date lies before the grid, so
                        // Draw rebuilds the grid and places focus itself.
                        Draw();
                        return;
                    }
                    else
                    {
                        // Wraps to the last column of the previous row.
                        selectedCell.X = selectedCell.X - 1;
                        selectedCell.Y = 6;
                    }
                }
                else
                {
                    selectedCell.Y = selectedCell.Y - 1;
                }
                cells[(int)selectedCell.X, (int)selectedCell.Y].Focus();
            }
            else if (e.Key == Key.Right)
            {
                this.CurrentDate = this.CurrentDate.AddDays(1);
                if (selectedCell.Y == 6)
                {
                    if (selectedCell.X == 5)
                    {
                        Draw();
                        return;
                    }
                    else
                    {
                        // Wraps to the first column of the next row.
                        selectedCell.X = selectedCell.X + 1;
                        selectedCell.Y = 0;
                    }
                }
                else
                {
                    selectedCell.Y = selectedCell.Y + 1;
                }
                cells[(int)selectedCell.X, (int)selectedCell.Y].Focus();
            }
            else if (e.Key == Key.Up)
            {
                // Up and Down move by one week within the same column. Moving off the top or
                // bottom row triggers a redraw.
                this.CurrentDate = this.CurrentDate.AddDays(-7);
                if (selectedCell.X == 0)
                {
                    Draw();
                    return;
                }
                else
                {
                    selectedCell.X = selectedCell.X - 1;
                }
                cells[(int)selectedCell.X, (int)selectedCell.Y].Focus();
            }
            else if (e.Key == Key.Down)
            {
                this.CurrentDate = this.CurrentDate.AddDays(7);
                if (selectedCell.X == 5)
                {
                    Draw();
                    return;
                }
                else
                {
                    selectedCell.X = selectedCell.X + 1;
                }
                cells[(int)selectedCell.X, (int)selectedCell.Y].Focus();
            }
            else if (e.Key == Key.Space || e.Key == Key.Return) //Return
            {
                // Space and Enter confirm the focused date, the same action as clicking a cell.
                if (selectedDateChanged != null)
                {
                    selectedDateChanged();
                }
            }
        }

        void UserControlJobsMonthCalendar_LostFocus(object sender, RoutedEventArgs e)
        {
            // Read by Draw to decide whether to restore focus to the selected cell.
            this.hasFocus = false;
        }

        void UserControlJobsMonthCalendar_GotFocus(object sender, RoutedEventArgs e)
        {
            this.hasFocus = true;
        }
        
        #endregion //Private Methods

        #region public enum DisplayMode

        /// <summary>
        /// Display mode for Jobs calendar
        /// </summary>
        public enum DisplayMode
        {
            /// <summary>
            /// Displays jobs in weeks mode.
            /// </summary>
            Weeks = 0,

            /// <summary>
            /// Displays jobs only in months mode.
            /// </summary>
            Months = 1
        }
        #endregion //public enum DisplayMode
    }
}
