/*
 * Dialog for picking a date-time frame, with all dates held in a view model that XAML supplies as
 * the DataContext. On load, each calendar moves to the date already stored in the view model, if
 * one was set. OK and Cancel only set DialogResult, and the caller then reads the chosen values
 * from the view model. When the end-date panel is hidden or shown, the title bar shrinks or grows
 * by the panel's last measured width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TalriZa.Filters.ViewModels;
using TalriZa.Calendar;


namespace TalriZa.Filters
{
    /// <summary>
    /// Interaction logic for WindowDateTimeFrame.xaml
    /// </summary>
    public partial class WindowDateTimeFrame : TalriZa.Common.CustomToolWindow
    {
        DateTimeframeViewModel _dateTimeFilterViewModel;
        public DateTimeframeViewModel DateTimeFilterViewModel
        {
            get { return _dateTimeFilterViewModel; }
        }

        public WindowDateTimeFrame()
        {
            InitializeComponent();

            // The DataContext is created by the XAML, so this line must run after
            // InitializeComponent.
            _dateTimeFilterViewModel = this.DataContext as DateTimeframeViewModel;
            _dateTimeFilterViewModel.IsEndCalendarEnabled = false;
        }

        private void windowDateTimeFrame_loaded(object sender, RoutedEventArgs e)
        {
            // DateTime.MinValue stands for a date not yet chosen, so only real dates move the
            // calendar.
            if (_dateTimeFilterViewModel.StartDate > DateTime.MinValue)
            {
                _dateTimeFilterViewModel.StartCalendarCurrentDate = _dateTimeFilterViewModel.StartDate;
            }

            if (_dateTimeFilterViewModel.EndDate > DateTime.MinValue)
            {
                _dateTimeFilterViewModel.EndCalendarCurrentDate = _dateTimeFilterViewModel.EndDate;
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// The chosen option and its values stay in the view model, where the caller reads them.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }


        /// <summary>
        /// Holds the end-date panel's last nonzero width, so the title bar shrinks and grows by the
        /// same amount.
        /// </summary>
        double _col2Width;
        /// <summary>
        /// Stops a show from widening the title bar before any hide has narrowed it.
        /// </summary>
        bool _isNeedAdd;
        void stackPanelEndDate_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // PART_TitleBar is looked up in the window's control template.
            Grid grid = this.Template.FindName("PART_TitleBar", this) as Grid;

            bool isVisible = (bool)e.NewValue;
            if (isVisible == false)
            {
                // For example, a 150-wide panel takes 150 off the title bar when it is hidden, and
                // adds 150 back when it is shown again.
                grid.Width -= _col2Width;
                _isNeedAdd = true;
            }
            else
            {
                if (_isNeedAdd == true)
                {
                    grid.Width += _col2Width;
                }
            }
        }

        private void stackPanelEndDate_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Size size = e.NewSize;
            // Zero widths are ignored, so a later hide still subtracts the last real width.
            if (size.Width != 0)
            {
                _col2Width = e.NewSize.Width;
            }
        }
    }
}
