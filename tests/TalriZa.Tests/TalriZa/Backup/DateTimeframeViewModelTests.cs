using System;
using TalriZa.Filters;
using TalriZa.Filters.ViewModels;
using Xunit;

namespace TalriZa.Tests.TalriZa.Backup
{
    /// <summary>
    /// The date or time frame dialog of a date filter: the chosen option decides what the new-filter
    /// dialog reads back (the dates, or the months or days as Duration).
    /// </summary>
    public class DateTimeframeViewModelTests
    {
        [Fact]
        public void DurationIsReadFromTheBoxOfTheChosenOption()
        {
            var viewModel = new DateTimeframeViewModel { TextBoxMonthsText = "3", TextBoxDaysText = " 12 " };

            viewModel.IsLastMonthsChecked = true;
            Assert.Equal(DateTimeFilterType.NoOfMonths, viewModel.DateTimeFilterOption);
            Assert.Equal(3, viewModel.Duration);

            viewModel.IsLastDaysChecked = true;
            Assert.False(viewModel.IsLastMonthsChecked);
            Assert.Equal(12, viewModel.Duration);

            viewModel.TextBoxDaysText = "12x";
            Assert.Equal(0, viewModel.Duration);

            viewModel.IsSpecialDateChecked = true;
            Assert.Equal(0, viewModel.Duration);
        }

        [Fact]
        public void DateOptionsTakeTheShownDaysAndOnlyTheTimeframeUsesTheEndCalendar()
        {
            var viewModel = new DateTimeframeViewModel();
            viewModel.StartCalendarCurrentDate = new DateTime(2024, 5, 6, 14, 30, 0);
            Assert.Equal(new DateTime(2024, 5, 6), viewModel.StartDate);

            viewModel.IsTimeframeChecked = true;
            Assert.True(viewModel.IsEndCalendarEnabled);
            Assert.Equal(DateTime.Today, viewModel.EndDate);

            viewModel.IsSpecialDateChecked = true;
            Assert.False(viewModel.IsEndCalendarEnabled);
            Assert.Equal(new DateTime(2024, 5, 6), viewModel.StartDate);

            // A date given by the caller (editing a filter) is kept when its option is checked.
            var editing = new DateTimeframeViewModel { StartDate = new DateTime(2020, 1, 2) };
            editing.IsSpecialDateChecked = true;
            Assert.Equal(new DateTime(2020, 1, 2), editing.StartDate);
        }
    }
}
