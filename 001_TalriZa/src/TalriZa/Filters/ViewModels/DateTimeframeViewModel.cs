using System;
using TalriZa.ViewModels;

namespace TalriZa.Filters.ViewModels
{
    /// <summary>
    /// View model of the date or time frame dialog of a date filter. The four radio buttons choose
    /// the option: a special date (StartDate), a time frame (StartDate to EndDate), or the last
    /// months or days (Duration, typed in the matching text box). The calendars show the dates;
    /// picking a day in a calendar sets the matching date. DateTime.MinValue means "not set".
    /// </summary>
    public class DateTimeframeViewModel : ViewModelBase
    {
        private DateTimeFilterType _dateTimeFilterOption = DateTimeFilterType.SpecialDate;
        private DateTime _startDate = DateTime.MinValue;
        private DateTime _endDate = DateTime.MinValue;
        private DateTime _startCalendarCurrentDate = DateTime.Today;
        private DateTime _endCalendarCurrentDate = DateTime.Today;
        private bool _isEndCalendarEnabled;
        private string _textBoxMonthsText = string.Empty;
        private string _textBoxDaysText = string.Empty;

        /// <summary>
        /// The chosen option. Each option has its radio button, so setting it also sets the
        /// Is...Checked properties.
        /// </summary>
        public DateTimeFilterType DateTimeFilterOption
        {
            get { return _dateTimeFilterOption; }
            set
            {
                _dateTimeFilterOption = value;
                // Only the time frame uses the end date.
                IsEndCalendarEnabled = (value == DateTimeFilterType.Timeframe);
                OnPropertyChanged("DateTimeFilterOption");
                OnPropertyChanged("IsSpecialDateChecked");
                OnPropertyChanged("IsTimeframeChecked");
                OnPropertyChanged("IsLastMonthsChecked");
                OnPropertyChanged("IsLastDaysChecked");
                OnPropertyChanged("Duration");
            }
        }

        public bool IsSpecialDateChecked
        {
            get { return _dateTimeFilterOption == DateTimeFilterType.SpecialDate; }
            set { SetOptionChecked(DateTimeFilterType.SpecialDate, value); }
        }

        public bool IsTimeframeChecked
        {
            get { return _dateTimeFilterOption == DateTimeFilterType.Timeframe; }
            set { SetOptionChecked(DateTimeFilterType.Timeframe, value); }
        }

        public bool IsLastMonthsChecked
        {
            get { return _dateTimeFilterOption == DateTimeFilterType.NoOfMonths; }
            set { SetOptionChecked(DateTimeFilterType.NoOfMonths, value); }
        }

        public bool IsLastDaysChecked
        {
            get { return _dateTimeFilterOption == DateTimeFilterType.NoOfDays; }
            set { SetOptionChecked(DateTimeFilterType.NoOfDays, value); }
        }

        /// <summary>
        /// Checking a date option takes the day the calendar shows when no date was set yet, so
        /// the option is complete without a click in the calendar.
        /// </summary>
        private void SetOptionChecked(DateTimeFilterType option, bool isChecked)
        {
            if (!isChecked)
            {
                return;
            }
            DateTimeFilterOption = option;
            if (option == DateTimeFilterType.SpecialDate || option == DateTimeFilterType.Timeframe)
            {
                if (StartDate == DateTime.MinValue)
                {
                    StartDate = _startCalendarCurrentDate.Date;
                }
            }
            if (option == DateTimeFilterType.Timeframe && EndDate == DateTime.MinValue)
            {
                EndDate = _endCalendarCurrentDate.Date;
            }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                OnPropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// The day the start calendar shows; the day picked there is the start date.
        /// </summary>
        public DateTime StartCalendarCurrentDate
        {
            get { return _startCalendarCurrentDate; }
            set
            {
                _startCalendarCurrentDate = value;
                OnPropertyChanged("StartCalendarCurrentDate");
                StartDate = value.Date;
            }
        }

        /// <summary>
        /// The day the end calendar shows; the day picked there is the end date.
        /// </summary>
        public DateTime EndCalendarCurrentDate
        {
            get { return _endCalendarCurrentDate; }
            set
            {
                _endCalendarCurrentDate = value;
                OnPropertyChanged("EndCalendarCurrentDate");
                EndDate = value.Date;
            }
        }

        public bool IsEndCalendarEnabled
        {
            get { return _isEndCalendarEnabled; }
            set
            {
                _isEndCalendarEnabled = value;
                OnPropertyChanged("IsEndCalendarEnabled");
            }
        }

        public string TextBoxMonthsText
        {
            get { return _textBoxMonthsText; }
            set
            {
                _textBoxMonthsText = value;
                OnPropertyChanged("TextBoxMonthsText");
                OnPropertyChanged("Duration");
            }
        }

        public string TextBoxDaysText
        {
            get { return _textBoxDaysText; }
            set
            {
                _textBoxDaysText = value;
                OnPropertyChanged("TextBoxDaysText");
                OnPropertyChanged("Duration");
            }
        }

        /// <summary>
        /// The number of months or days, read from the text box of the chosen option; 0 for the
        /// date options and for text that is no whole number.
        /// </summary>
        public long Duration
        {
            get
            {
                string text = null;
                if (_dateTimeFilterOption == DateTimeFilterType.NoOfMonths)
                {
                    text = _textBoxMonthsText;
                }
                else if (_dateTimeFilterOption == DateTimeFilterType.NoOfDays)
                {
                    text = _textBoxDaysText;
                }
                long duration;
                if (text == null || !long.TryParse(text.Trim(), out duration))
                {
                    return 0;
                }
                return duration;
            }
        }
    }
}
