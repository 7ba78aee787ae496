/*
 * Hosts a month calendar with a title button and back and forward buttons. Every change made
 * through the CurrentDate setter recomputes the title text and the set of highlighted days from
 * JobsList, then redraws the inner month calendar. The constructor registers the control with
 * App.mediator. Loaded sets Month mode, adds tooltips once and pushes state into the inner
 * calendar. A day click in the inner calendar becomes the new CurrentDate and is raised again as
 * this control's DateSelected event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Resources;
using System.Threading;
using System.Text;
using System.Globalization;
using System.Windows.Media.Animation;
using System.Windows.Automation;
using System.Windows.Media.Effects;
using TalriZa.Messaging;
using TalriZa.Common;
using TalriZa.Home;

namespace TalriZa.Calendar
{
    /// <summary>
    /// Interaction logic for UserControlCalendar.xaml
    /// </summary>
    public partial class UserControlCalendar : UserControl
    {
        /// <summary>
        /// The default of DateTime.Now is taken once, when the class is initialised. Values set
        /// through SetValue or a binding skip the CLR wrapper, so they do not trigger Refresh.
        /// </summary>
        public static readonly DependencyProperty CurrentDateProperty = DependencyProperty.Register("CurrentDate", typeof(DateTime), typeof(UserControlCalendar), new UIPropertyMetadata(DateTime.Now));
        /// <summary>
        /// The inner calendar only receives this value in Loaded, so a later change is not passed
        /// on to it.
        /// </summary>
        public static readonly DependencyProperty IsEnableDaysToolTipProperty = DependencyProperty.Register("IsEnableDaysToolTip", typeof(bool), typeof(UserControlCalendar), new UIPropertyMetadata(false));

        /// <summary>
        /// Bubble routing lets parents handle DateSelected without a direct reference to this
        /// control.
        /// </summary>
        public static readonly RoutedEvent DateSelectedEvent = EventManager.RegisterRoutedEvent("DateSelected", RoutingStrategy.Bubble,
                                                              typeof(RoutedEventHandler), typeof(UserControlCalendar));
        public static readonly RoutedEvent SelectedMonthChangedEvent = EventManager.RegisterRoutedEvent("SelectedMonthChanged",
                                                              RoutingStrategy.Bubble,
                                                              typeof(RoutedEventHandler), typeof(UserControlMonthCalendar));

        /// <summary>
        /// Stops Loaded, which can run more than once, from building the tooltips again;
        /// LoadToolTips sets it itself.
        /// </summary>
        bool toolTipsLoaded = false;
        /// <summary>
        /// While null, GetHighlightedDays returns null instead of an empty collection.
        /// </summary>
        private ObservableCollection<UIJobData> jobsList;
        private Mediator mediatorMessaging;

        public UserControlCalendar()
        {
            this.InitializeComponent();

            // App.mediator must already be assigned before this control is constructed.
            mediatorMessaging = App.mediator;
            mediatorMessaging.Register(this);
        }

        /// <summary>
        /// Only Month produces title text in GetDisplayText; the other modes give an empty title.
        /// </summary>
        public enum CalendarDisplayMode
        {
            Month,
            Year,
            Decade,
            Century
        }

        public CalendarDisplayMode DisplayMode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the displayed date
        /// </summary>
        /// <value>The current date.</value>
        public DateTime CurrentDate
        {
            get { return (DateTime)GetValue(CurrentDateProperty); }
            set
            {
                SetValue(CurrentDateProperty, value);
                // Each set through this wrapper redraws the view at once.
                Refresh();
            }
        }

        public ObservableCollection<UIJobData> JobsList
        {
            get { return jobsList; }
            set { jobsList = value; }
        }

        public bool IsEnableDaysToolTip
        {
            get { return (bool)GetValue(IsEnableDaysToolTipProperty); }
            set 
            {
                this.SetValue(IsEnableDaysToolTipProperty, value);
            }
        }

        /// <summary>
        /// Refreshes the view
        /// </summary>
        void Refresh()
        {
            // The highlighted days are assigned before DisplayMonth, so the month is drawn with
            // the days computed for the new date.
            this.buttonDisplay.Content = GetDisplayText();
            AutomationProperties.SetName(buttonDisplay, buttonDisplay.Content.ToString());

            this.userControlMonthCalendar.HighlightedDays = GetHighlightedDays();
            this.userControlMonthCalendar.DisplayMonth(this.CurrentDate);
        }

        public event RoutedEventHandler DateSelected
        {
            add { AddHandler(DateSelectedEvent, value); }
            remove { RemoveHandler(DateSelectedEvent, value); }
        }

        void RaiseDateSelectedEvent(DateSelectedEventArgs eventArgs)
        {
            // Reuses the inner calendar's args object with its SelectionType, but retags it so it
            // bubbles as this control's DateSelected.
            eventArgs.RoutedEvent = DateSelectedEvent;
            this.RaiseEvent(eventArgs);
        }


        public event RoutedEventHandler SelectedMonthChanged
        {
            add { this.AddHandler(SelectedMonthChangedEvent, value); }
            remove { this.RemoveHandler(SelectedMonthChangedEvent, value); }
        }

        void RaiseSelectedMonthChangedEvent()
        {
            RoutedEventArgs eventArgs = new RoutedEventArgs(SelectedMonthChangedEvent);
            this.RaiseEvent(eventArgs);
        }

        private void userControlCanlendar_Loaded(object sender, RoutedEventArgs e)
        {
            // Set before GetDisplayText, because the title depends on the mode.
            this.DisplayMode = CalendarDisplayMode.Month;  // Startup with display month and year

            this.buttonDisplay.Content = GetDisplayText();
            AutomationProperties.SetName(buttonDisplay, buttonDisplay.Content.ToString());

            if (!this.toolTipsLoaded)
            {
                LoadToolTips();
            }
            // The tooltip setting and highlights must reach the inner calendar before DisplayMonth
            // draws the days.
            this.userControlMonthCalendar.IsEnableDaysToolTip = this.IsEnableDaysToolTip;
            this.userControlMonthCalendar.HighlightedDays = GetHighlightedDays();
            this.userControlMonthCalendar.DisplayMonth(this.CurrentDate);
        }

        private void buttonBack_Click(object sender, RoutedEventArgs e)
        {
            // AddMonths clamps the day, so the 31st of March becomes the 28th or 29th of February.
            // The setter has already refreshed the view; the Refresh after the event redraws it
            // again once SelectedMonthChanged handlers have run.
            this.CurrentDate = this.CurrentDate.AddMonths(-1);
            RaiseSelectedMonthChangedEvent();
            Refresh();
        }

        private void buttonForward_Click(object sender, RoutedEventArgs e)
        {
            this.CurrentDate = this.CurrentDate.AddMonths(1);
            RaiseSelectedMonthChangedEvent();
            Refresh();
        }

        private void userControlMonthCalendar_DateSelected(object sender, RoutedEventArgs e)
        {
            DateSelectedEventArgs ea = e as DateSelectedEventArgs;
            if (ea != null)
            {
                // The clicked day button carries its date in DataContext; a click whose
                // DataContext is not a DateTime is ignored.
                Button btn = e.OriginalSource as Button;
                if (btn.DataContext is DateTime)
                {
                    this.CurrentDate = (DateTime)btn.DataContext;
                    // A click gives midnight of that day; for today the current time is used
                    // instead, and each assignment runs Refresh.
                    if (this.CurrentDate.Date == DateTime.Now.Date)
                    {
                        this.CurrentDate = DateTime.Now;
                    }

                    RaiseDateSelectedEvent(ea);
                }
            }
        }

        /// <summary>
        /// Returns the text to display in the calendar title, according to the current display mode
        /// </summary>
        /// <returns></returns>
        private string GetDisplayText()
        {
            // "Y" is the year-month pattern, so the title shows a month name with its year in the
            // UI culture's format.
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            StringBuilder sb = new StringBuilder();

            switch (DisplayMode)
            {
                case CalendarDisplayMode.Month:
                    sb.Append(this.CurrentDate.ToString("Y", culture));
                    break;
                case CalendarDisplayMode.Year:
                    break;
                case CalendarDisplayMode.Decade:
                    break;
                case CalendarDisplayMode.Century:
                    break;
                default:
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Setup the highlighted dates for this month
        /// </summary>
        /// <returns></returns>
        private Collection<DateTime> GetHighlightedDays()
        {
            if (JobsList == null)
            {
                return null;
            }
            else
            {
                Collection<DateTime> highlightedDays = new Collection<DateTime>();

                // Walks from the 1st until the month changes, so February of a non-leap year gives
                // 28 passes, each at midnight so it can be compared with the jobs' Date values.
                for (DateTime dt = new DateTime(CurrentDate.Year, CurrentDate.Month, 1); dt.Month == CurrentDate.Month; dt = dt.AddDays(1))
                {
                    foreach (UIJobData job in JobsList)
                    {
                        bool bAdd = false;
                        // Once matches the NextRun day only; Daily matches any day from NextRun
                        // on; Weekly also needs the weekday to be included; NoType matches the day
                        // the job last ran.
                        switch (job.JobType)
                        {
                            case NBEngineLib.JobType.eJobOnce:
                                if (job.NextRun.Date == dt)
                                {
                                    highlightedDays.Add(dt);
                                    bAdd = true;
                                }
                                break;
                            case NBEngineLib.JobType.eJobDaily:
                                if (job.NextRun.Date <= dt.Date)
                                {
                                    highlightedDays.Add(dt);
                                    bAdd = true;
                                }
                                break;
                            case NBEngineLib.JobType.eJobWeekly:
                                if (job.NextRun.Date <= dt.Date && job.IsWeekDayIncluded(dt.DayOfWeek))
                                {
                                    highlightedDays.Add(dt);
                                    bAdd = true;
                                }
                                break;
                            case NBEngineLib.JobType.eJobNoType:  //One time at last execute
                                if (job.LastExecuted.Date == dt)
                                {
                                    highlightedDays.Add(dt);
                                    bAdd = true;
                                }
                                break;
                            case NBEngineLib.JobType.eJobMonthly:
                                // Requires the same day of the month, so a NextRun on the 31st
                                // highlights nothing in a 30-day month.
                                if (job.NextRun.Date <= dt.Date && (job.NextRun.Day == dt.Day))
                                {
                                    highlightedDays.Add(dt);
                                    bAdd = true;
                                }
                                break;
                        }
                        if (bAdd)
                        {
                            // Stops at the first matching job, so each day appears at most once
                            // and the days stay in ascending order.
                            break; //Add once
                        }
                    }
                }

                return highlightedDays;
            }
        }

        public void LoadToolTips()
        {
            // Set first so a later Loaded does not rebuild these tooltips.
            this.toolTipsLoaded = true;

            // The strings are resource keys passed to ToolTipData, not the text shown.
            buttonBack.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CALENDAR_BACK_BUTTON"));
            buttonForward.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CALENDAR_FORWARD_BUTTON"));
        }
    }
}
