using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Windows.Automation;

using TalriZa.Common;
using System.Diagnostics.CodeAnalysis;

namespace TalriZa.Calendar
{
	/// <summary>
	/// Represents a MonthCalendar control.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability","CA1506:AvoidExcessiveClassCoupling", Justification="Hard to reduce coupling on a user control class")]
	public partial class UserControlMonthCalendar : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Specifies the enumerator for Month Calaendar Selection to use
		/// <para>Weeks</para>: Calendar Will display with Weeks
		/// <para>Months</para>: Calendar Will display without Weeks
		/// </summary>
		public enum DisplayMode
		{
			Weeks,
			Months
		}

		#region DataMembers
		/// <summary>
		/// This array stores the cells of the calendar.
		/// </summary>
		private MonthCalendarCell[,] cells = new MonthCalendarCell[6, 7];

        /// <summary>
        /// Listen for Key down events
        /// </summary>
		public KeyEventHandler DayCellKeyDown
		{
			// A new delegate is built on each read. Removing a handler with it still works because
			// delegates compare by target and method.
			get { return new KeyEventHandler(dayCell_KeyDown);}
		}

		/// <summary>
        /// Stores the collection of dates to high-light.
        /// </summary>
        private Collection<DateTime> highlightedDays;

		/// <summary>
		/// Stores the style for the days to be highlighted.
		/// Points to "CalendarHighlightedDay" style resource.
		/// </summary>
		private Style highlightedDayStyle = new Style(typeof(Button));

		/// <summary>
		/// Stores the style for the current day.
		/// Points to "CalendarCurrentDay" style resource.
		/// </summary>
        private Style currentDayStyle = new Style(typeof(Button));

		/// <summary>
		/// Stores the style for a normal day in the calendar.
		/// Points to "CalendarNormalDay" style resource.
		/// </summary>
        private Style normalDayStyle = new Style(typeof(Button));

		/// <summary>
		/// Stores the style for dates which are not displayed in this month.
		/// Points to "CalendarNormalOtherMonthDay" style resource.
		/// </summary>
        private Style normalOtherMonthDayStyle = new Style(typeof(Button));

		/// <summary>
		/// Stores the point (x,y) of the currently selected cell. Cell coordinates
		/// are row and col numbers of this Month Calendar's template.
		/// </summary>
        private Point selectedCell, lastSelectedCell = new Point();

		/// <summary>
		/// Records whether focus is placed on the Month Calendar.
		/// </summary>
        private bool hasFocus;

        private bool bMoveYear = false;
		#endregion //DataMembers

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
        public UserControlMonthCalendar()
        {
			// InitializeComponent must run first because gridMonth and the week text blocks come
			// from the XAML.
			InitializeComponent();
			// current date is a required property that
			// represents the month it is displaying, as well
			// as current day.  Default this to today
			this.CurrentDate = DateTime.Now;

			this.DisplayWeeks = true;

			// Configure the styles used for each day within the calendar.
            highlightedDayStyle.BasedOn = (Style)this.FindResource("CalendarHighlightedDay");
            normalDayStyle.BasedOn = (Style)this.FindResource("CalendarNormalDay");
            currentDayStyle.BasedOn = (Style)this.FindResource("CalendarCurrentDay");
            normalOtherMonthDayStyle.BasedOn = (Style)this.FindResource("CalendarNormalOtherMonthDay");

			//Set focus 
			this.GotFocus += new RoutedEventHandler(UserControlMonthCalendar_GotFocus);
			this.LostFocus += new RoutedEventHandler(UserControlMonthCalendar_LostFocus);
        }
		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Specifies the current month and year that this Month Calendar is displaying.
		/// </summary>
		public DateTime CurrentDate { get; set; }

		/// <summary>
		/// Specifies the collection of dates to highlight.
		/// </summary>
        public Collection<DateTime> HighlightedDays
        {
            set
            {
                highlightedDays = value;
            }
        }


		/// <summary>
		/// Dependency property for DisplayWeeks property.
		/// </summary>
		public static readonly DependencyProperty DisplayWeeksProperty = DependencyProperty.Register("DisplayWeeks", typeof(bool),typeof(UserControlMonthCalendar));
		public bool DisplayWeeks
		{
			get
			{
				return (bool)GetValue(DisplayWeeksProperty);
			}

			set
			{
				SetValue(DisplayWeeksProperty,value);
			}
		}

		/// <summary>
		/// Indicates whether or not the enable tips for the days in the calendar
		/// </summary>
		public bool IsEnableDaysToolTip{get; set;}

		#endregion //Properties

		#region Events

        /// <summary>
        /// The DateSelected event.
        /// </summary>
		public static readonly RoutedEvent DateSelectedEvent = EventManager.RegisterRoutedEvent(
			"DateSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlMonthCalendar));

		public event RoutedEventHandler DateSelected 
		{
			add { AddHandler(DateSelectedEvent, value); }
			remove { RemoveHandler(DateSelectedEvent, value); } 
		}

        /// <summary>
        /// The event bubbles, so any ancestor can handle DateSelected. The source is the cell,
        /// whose DataContext is its date.
        /// </summary>
        private void RaiseDateSelectedEvent(object source, DateSelectionType type)
        {
            DateSelectedEventArgs args = new DateSelectedEventArgs(DateSelectedEvent, source, type);
            RaiseEvent(args);
        }

        #endregion //Events

        #region Methods
		//Navigation Methods
		/// <summary>
		/// Specifies the previous month should be rendered.
		/// </summary>
		public void DisplayPrevMonth()
		{			
			this.CurrentDate = this.CurrentDate.AddMonths(-1);
			Draw();			
		}

		/// <summary>
		/// Specifies the next month should be rendered.
		/// </summary>
		public void DisplayNextMonth()
		{			
			this.CurrentDate = this.CurrentDate.AddMonths(1);
			Draw();			
		}

  		/// <summary>
		/// Specifies the given month should be rendered.
		/// </summary>
		public void DisplayMonth(DateTime month)
		{			
			this.CurrentDate = month;
			Draw();			
		}
		/// <summary>
		/// Applies the automation name.
		/// </summary>
		/// <param name="cell">The cell.</param>
		private void SetAutomationNameOfDay(Point cell)
		{
            Binding autoNameBinding = new Binding();
            autoNameBinding.Path = new PropertyPath("Date");
            autoNameBinding.StringFormat = "d MMMM";
            // Point.X is the row and Point.Y is the column, matching the [6, 7] cells array.
            cells[(int)cell.X, (int)cell.Y].SetBinding(AutomationProperties.NameProperty, autoNameBinding);
		}

        /// <summary>
        /// Resets the automation name.
        /// </summary>
        /// <param name="cell">The cell.</param>
        private void ResetAutomationNameOfDay(Point cell)
        {
            cells[(int)cell.X, (int)cell.Y].SetValue(AutomationProperties.NameProperty, " ");
        }
        
        /// <summary>
        /// Updates the automation name.
        /// </summary>
        private void UpdateAutomationNameOfDay()
        {
            ResetAutomationNameOfDay(lastSelectedCell);
            SetAutomationNameOfDay(selectedCell);
        }

        /// <summary>
        /// Draws the content in Month Calendar.
        /// </summary>
        private void Draw()
        {
			if(this.DisplayWeeks == false)
			{				
				gridMonth.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
            }

			DateTime thisDay = new DateTime();
			
			// Normalised to the 1st so that day-of-week and month arithmetic refer to the month
			// being shown.
			DateTime currentMonthInCalendar = new DateTime(this.CurrentDate.Year,this.CurrentDate.Month,1);
			
			//Calculating days required to show previous month in the calendar:
			int preMonth,preYear;
			if (currentMonthInCalendar.Month == 1)
			{
				//previous month is December							
				preMonth = 12;
				preYear = currentMonthInCalendar.Year-1;
			}
			else
			{
				//previous month is not December:
				preMonth = currentMonthInCalendar.Month-1;
				preYear = currentMonthInCalendar.Year;
			}
			
			int preDays = System.DateTime.DaysInMonth(preYear,preMonth);

			System.DateTime.DaysInMonth(currentMonthInCalendar.Year, currentMonthInCalendar.Month );

			// Grid start is the last day of the previous month, moved back by the 1st's DayOfWeek
			// and forward one day. That lands on the Sunday on or before the 1st. If the 1st is a
			// Wednesday (3), the start is two days before the previous month's last day. If the
			// 1st is a Sunday (0), the start is the 1st itself.
			thisDay = new DateTime(preYear,preMonth,preDays).AddDays(-(int)currentMonthInCalendar.DayOfWeek +1);

			this.GetWeekOfYear(thisDay);
			textBlockWeek1.Text = this.GetWeekOfYear(thisDay).ToString();
			textBlockWeek2.Text = this.GetWeekOfYear(thisDay.AddDays(7)).ToString();
			textBlockWeek3.Text = this.GetWeekOfYear(thisDay.AddDays(14)).ToString();
			textBlockWeek4.Text = this.GetWeekOfYear(thisDay.AddDays(21)).ToString();
			textBlockWeek5.Text = this.GetWeekOfYear(thisDay.AddDays(28)).ToString();
			textBlockWeek6.Text = this.GetWeekOfYear(thisDay.AddDays(35)).ToString();
			// The 42 cells starting at that Sunday always cover the whole month, because the 1st
			// sits in row 0 and day 31 is at most index 37. So the loop below always finds
			// CurrentDate and sets selectedCell.
			selectedCell = new Point(0,0);

			//Draw Days on GridMonth:
			//First row is reserved for labels,so we will start from the second row:
			for (int rIndex = 1;rIndex<gridMonth.RowDefinitions.Count;rIndex++)
			{
				//First column is reserved for weeknumber. 7 days a week to be shown on the next 7 columns:
				for (int cIndex = 1;cIndex<gridMonth.ColumnDefinitions.Count;cIndex++)
				{
					MonthCalendarCell c = null;
					
					// Cells are created once on the first draw and reused afterwards. That is why
					// the handlers and the Day binding are attached only here: re-adding them on
					// every draw would fire each handler several times.
					if (cells[rIndex-1,cIndex-1] == null)
					{
                        c = new MonthCalendarCell();

                        Binding dayBinding = new Binding();
                        dayBinding.Path = new PropertyPath("Day");
                        dayBinding.Converter = new StringFormatConverter();
                        dayBinding.ConverterParameter = "{0}";
                        dayBinding.Mode = BindingMode.OneWay;
                        c.SetBinding(ContentControl.ContentProperty, dayBinding);
                                                
                        c.MouseLeftButtonDown += this.dayCell_MouseLeftButtonDown;
                        c.KeyUp += this.dayCell_KeyUpEvent;
                        c.KeyDown += this.dayCell_KeyDown;                                                
						// The cells array is indexed [row-1, col-1] while the grid uses row and
						// col. Row 0 holds the day labels and column 0 the week numbers.
						c.SetValue(Grid.RowProperty,rIndex);
						c.SetValue(Grid.ColumnProperty,cIndex);

						cells[rIndex-1,cIndex-1] = c;
						gridMonth.Children.Add(c);
					}
					else
					{
						c = ((MonthCalendarCell)cells[rIndex-1,cIndex-1]);
					}
					
					// The current-day style wins over highlighting, and highlighting wins over the
					// other-month style.
					if (thisDay.Date == this.CurrentDate.Date)
					{
                        //Is the current day.
                        c.Style = currentDayStyle;
						this.lastSelectedCell = selectedCell;
						selectedCell.X = rIndex-1;
						selectedCell.Y = cIndex-1;
					}					
					else
					{
						if (IsHighlightDay(thisDay))
						{
							//Highlighted day.
							c.Style = highlightedDayStyle;
						}
                        else if (IsOtherMonthDay(thisDay))
                        {
                            //Day of another month.
                            c.Style = normalOtherMonthDayStyle;
                        }						
						else
						{
							//Normal day.
							c.Style = normalDayStyle;
						}
					}

					// The Day binding set on creation reads its content from this DataContext, so
					// the number shown follows the date assigned here.
					c.DataContext = thisDay;

                    // Every cell's automation name is blanked. Only the selected cell gets a bound
                    // name afterwards, so a screen reader announces just that one.
                    c.SetValue(AutomationProperties.NameProperty, " ");

					if (this.IsEnableDaysToolTip)
					{
						c.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_SMALL_CALENDAR", thisDay.ToShortDateString()));
					}

					//goto next day:
					thisDay = thisDay.AddDays(1);
				}
            }

            UpdateAutomationNameOfDay();

			// Focus moves to the selected cell only if the control already had focus. Otherwise a
			// redraw would pull focus in from elsewhere.
			if (hasFocus)
			{
                cells[(int)selectedCell.X, (int)selectedCell.Y].Focus();
			}
        }
		
		/// <summary>
		/// Returns a value indicating whether the specified daytime value is in another month.
		/// </summary>
		/// <returns>A Boolean value specifying day is in another month.</returns>
		private bool IsOtherMonthDay(DateTime day)
		{
            bool bRes = false;

			// Only the month is compared. This is enough because the grid spans at most three
			// adjacent months, and their month numbers differ.
			bRes = !(this.CurrentDate.Month == day.Month);

			return bRes;
		}		

        /// <summary>
        /// Returns a value indicating whether the specified daytime value has been set to be highlighted.
        /// </summary>
        /// <returns>A Boolean value specifying day has been highlighted.</returns>
        private bool IsHighlightDay(DateTime day)
        {
            // A null collection means no day is highlighted. The check is a linear scan that
            // compares dates only and ignores time.
            if (this.highlightedDays == null)
            {
                return false;
            }

            foreach (DateTime highlightedDay in this.highlightedDays)
            {
                if (highlightedDay.Date == day.Date)
                {
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// returns the week number of the given date
		/// </summary>
		/// <param name="date">Represents the Date of the input</param>
		/// <returns>Returns the week number in Integers</returns>
		private int GetWeekOfYear(DateTime date)
		{
			// calculates week of the given date and also checks month
			DateTime dt1 = new DateTime(date.Year, 1, 1);
			if(date.Year < this.CurrentDate.Year)
			{
				DateTime dt = date.AddDays(7);
				if(dt.Year == this.CurrentDate.Year)
				{
					dt1 =  new DateTime(this.CurrentDate.Year ,1,1);
					date = dt1;
				}
			}

			int WeekNo = (int)(dt1.DayOfWeek) + date.DayOfYear + 2;
			
			double temp = WeekNo/7.0;

			return Convert.ToInt32(Math.Ceiling(temp)) ;
		}

		#endregion //Methods

		#region Event Handlers

		/// <summary>
		/// When user select a day in this MonthCalendar, fire a DateSelected event.
		/// </summary>
		void dayCell_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
            this.RaiseDateSelectedEvent(sender, DateSelectionType.SingleClick);
		}

        /// <summary>
        /// Support the navigation in this Month Calendar by keyboard.
        /// </summary>
        void dayCell_KeyUpEvent(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                this.RaiseDateSelectedEvent(e.OriginalSource, DateSelectionType.SingleClick);
                return;
            }

            if (e.Key == Key.Left)
            {
                if (selectedCell.Y == 0)
                {
                    // From the top-left cell, the date moves back one day and the grid is redrawn.
                    // Draw then places selectedCell on the new date.
                    if (selectedCell.X == 0)
                    {
                        CurrentDate = CurrentDate.AddDays(-1);
                        Draw();
                        return;
                    }
                    else
                    {
                        // Wraps to the last column of the previous row.
                        lastSelectedCell = selectedCell;
                        selectedCell.X--;
                        selectedCell.Y = 6;
                    }
                }
                else
                {
                    lastSelectedCell = selectedCell;
                    selectedCell.Y--;
                }

                // lastSelectedCell must be set before this call, so the old cell's automation name
                // is cleared and the new cell's is bound.
                UpdateAutomationNameOfDay();

				cells[(int)selectedCell.X, (int)selectedCell.Y].Focus();

                this.RaiseDateSelectedEvent(cells[(int)selectedCell.X, (int)selectedCell.Y], DateSelectionType.SingleClick);
           }

            if (e.Key == Key.Right)
            {
                if (selectedCell.Y == 6)
                {
                    // From the bottom-right cell, the date moves forward one day and the grid is
                    // redrawn.
                    if (this.selectedCell.X == 5)
                    {
                        this.CurrentDate = this.CurrentDate.AddDays(1);
                        Draw();
                        return;
                    }
                    else
                    {
                        lastSelectedCell = selectedCell;
                        selectedCell.X++;
                        selectedCell.Y = 0;
                    }
                }
                else
                {
                    lastSelectedCell = selectedCell;
                    selectedCell.Y++;
                }

                UpdateAutomationNameOfDay();

                cells[(int)selectedCell.X, (int)selectedCell.Y].Focus();

                this.RaiseDateSelectedEvent(cells[(int)selectedCell.X, (int)selectedCell.Y], DateSelectionType.SingleClick);
            }

            if (e.Key == Key.Up)
            {
                // From row 0, the date moves back a week and Draw recomputes the grid around it.
                if (selectedCell.X == 0)
                {
                    CurrentDate = CurrentDate.AddDays(-7);
                    Draw();
                    return;
                }
                else
                {
                    lastSelectedCell = selectedCell;
                    selectedCell.X--;
                    UpdateAutomationNameOfDay();
                    cells[(int)selectedCell.X, (int)selectedCell.Y].Focus();
                    this.RaiseDateSelectedEvent(cells[(int)selectedCell.X, (int)selectedCell.Y], DateSelectionType.SingleClick);
                }
            }

            if (e.Key == Key.Down)
            {
                // From the last row, the date moves forward a week and the grid is redrawn.
                if (selectedCell.X == 5)
                {
                    CurrentDate = CurrentDate.AddDays(7);
                    Draw();						
                    return;
                }
                else
                {
                    lastSelectedCell = selectedCell;
                    selectedCell.X++;
                    UpdateAutomationNameOfDay();
                    cells[(int)selectedCell.X, (int)selectedCell.Y].Focus();
                    this.RaiseDateSelectedEvent(cells[(int)selectedCell.X, (int)selectedCell.Y], DateSelectionType.SingleClick);
                }
            }
            if (e.Key == Key.Tab)
            {
                this.cells[(int)this.selectedCell.X, (int)this.selectedCell.Y].Focus();
            }
        }

		public void dayCell_KeyDown(Object sender, KeyEventArgs e)
		{
            // Pressing Ctrl only arms the flag. It is cleared after a Ctrl+Page key is
            // handled, or once Ctrl is no longer held.
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                bMoveYear = true;
                return;
            }
            
            bMoveYear = bMoveYear && (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            if ((bMoveYear) && (e.Key == Key.Prior))
            {
                this.CurrentDate = this.CurrentDate.AddYears(1);
				Draw();					
				bMoveYear = false;
				return;
            }

            if ((bMoveYear) && (e.Key == Key.Next))
            {
                this.CurrentDate = this.CurrentDate.AddYears(-1);
				Draw();					
				bMoveYear = false;
				return;
			}

			if (e.Key == Key.Prior)
			{
                CurrentDate = CurrentDate.AddMonths(1);
				Draw();					
				return;
            }

			if (e.Key == Key.Next)
			{
                CurrentDate = CurrentDate.AddMonths(-1);
				Draw();					
				return;
            }

			if (e.Key == Key.Return || e.Key == Key.Space || e.Key == Key.Return)
			{
                RaiseDateSelectedEvent(e.OriginalSource, DateSelectionType.SingleClick);
				e.Handled=true;
			}
			else
			{
				// Every other key is marked handled, including the arrows, which KeyUp then
				// processes. Tab is left unhandled so it can still move focus out of the calendar.
				if(e.Key != Key.Tab)
				{
				e.Handled=true;
			}
			}

		}
		/// <summary>
		/// Update hasFocus flag when this UserControlMonthCalendar got focus.
		/// </summary>
		private void UserControlMonthCalendar_GotFocus(object sender, RoutedEventArgs e)
		{
			hasFocus = true;
		}


		/// <summary>
		/// Update hasFocus flag when this UserControlMonthCalendar lost focus.
		/// </summary>
		private void UserControlMonthCalendar_LostFocus(object sender, RoutedEventArgs e)
		{
			hasFocus = false;
		}
		#endregion //Event Handlers

	}
}
