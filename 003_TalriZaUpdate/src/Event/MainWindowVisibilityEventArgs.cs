/*
 * Event data carrying the Visibility to apply to the main window. If the property is never set it
 * reads Visible, since that is the enum's zero value.
 */
using System;
using System.Windows;

namespace TalriZaUpdate.Event
{
    /** MainWindowVisibility Changed Event */
    public class MainWindowVisibilityEventArgs : EventArgs
    {
        private Visibility visibility;
        public Visibility Visibility
        {
            get
            {
                return visibility;
            }
            set
            {
                visibility = value;
            }
        }
    }
}
