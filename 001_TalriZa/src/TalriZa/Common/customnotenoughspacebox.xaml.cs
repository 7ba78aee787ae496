/*
 * Shows a modal prompt when space runs out and turns the user's choice into a
 * NotEnoughSpaceBoxResult. Show sets the owner and title, runs ShowDialog, and maps a false dialog
 * result to Close. Each button handler assigns MessageBoxResult, and its setter also sets
 * DialogResult, which ends the modal loop. Close maps to false and every other value to true.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace TalriZa.Common
{
    /// <summary>
    /// Interaction logic for customnotenoughspacebox.xaml
    /// </summary>
    public partial class CustomNotEnoughSpaceBox : CustomToolWindow
    {
        /// <summary>
        /// Holds the enum's default value until a handler assigns it.
        /// </summary>
        NotEnoughSpaceBoxResult btnResult;

        public CustomNotEnoughSpaceBox()
        {
            InitializeComponent();
        }

        public NotEnoughSpaceBoxResult MessageBoxResult
        {
            get { return btnResult; }
            // Setting DialogResult on a window opened with ShowDialog closes it, so each
            // assignment both records the choice and dismisses the box.
            private set
            {
                btnResult = value;

                if (NotEnoughSpaceBoxResult.Close == btnResult)
                {
                    this.DialogResult = false;
                }
                else
                {
                    this.DialogResult = true;
                }
            }
        } // MessageBoxResult - End

        /// <summary>
        /// A null owner falls back to the application's main window. If the owner assignment throws
        /// InvalidOperationException, the box is shown unowned and the title assignment is skipped.
        /// </summary>
        public static NotEnoughSpaceBoxResult Show(Window owner, string msgTitle)
        {
            // Create the instance of the Message Box
            CustomNotEnoughSpaceBox msgBox = new CustomNotEnoughSpaceBox();

            // Set the owner as the app's Main Window
            try
            {
                if (null == owner)
                {
                    msgBox.Owner = Application.Current.MainWindow;
                }
                else
                {
                    msgBox.Owner = owner;
                }
                msgBox.Title = msgTitle;
            }
            catch (InvalidOperationException)
            {
                msgBox.Owner = null;
            }

            // Show the app with the dialog message
            var boxresult = msgBox.ShowDialog();

            // Check the box result
            if ((boxresult.HasValue) && (boxresult.Value == false))
            {
                // For example, Escape closes the box without setting DialogResult, so ShowDialog
                // returns false and Show reports Close.
                return NotEnoughSpaceBoxResult.Close;
            }

            // Return the result of the MessageBox
            return msgBox.MessageBoxResult;
        } // Show - End

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            // Routes the window's close button to the handler that reports Close.
            HandleCloseButtonEvent(new RoutedEventHandler(customNoSpaceMsgBox_Closed));
        }

        private void btnAbort_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = NotEnoughSpaceBoxResult.Abort;
        }

        private void btnUpgrade_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = NotEnoughSpaceBoxResult.Upgrade;
        }

        private void btnChange_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = NotEnoughSpaceBoxResult.Change;
        }

        private void customMessageBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (Key.Escape == e.Key)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Assigning Close sets DialogResult to false.
        /// </summary>
        private void customNoSpaceMsgBox_Closed(object sender, EventArgs e)
        {
            MessageBoxResult = NotEnoughSpaceBoxResult.Close;
        }
    }
}
