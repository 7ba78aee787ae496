using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;

namespace TalriZa.Calendar
{
    /// <summary>
    /// Custom Button control of month calendar 
    /// This control derived from System.Windows.Contols.Button class
    /// Mouse and key events are left unhandled so that they keep routing
    /// </summary>
    public class MonthCalendarCell : Button
    {
        /// <summary>
        /// Button marks a left-button press as handled. Clearing the flag afterwards lets the
        /// enclosing calendar still see the click while the cell keeps its button behaviour.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            e.Handled = false;
        }

        /// <summary>
        /// Keys are passed on in the same way, so calendar-level navigation keeps receiving them.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            e.Handled = false;
        }
    }
}
