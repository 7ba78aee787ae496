/*
 * Collects a new name in a dialog and checks it against the engine's task scheduler. TextChanged
 * enables OK only while the text box holds non-whitespace text. OK calls CheckName: a passing name
 * sets DialogResult true and closes the dialog, and a failing one leaves it open with
 * IsReduplicatedName set. Cancel sets DialogResult false, and Escape closes the dialog without
 * setting DialogResult.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using NBEngineLib;
using NBBridgeLib;

namespace TalriZa.Common.Controls
{
    /// <summary>
    /// Interaction logic for EnterNewName.xaml
    /// </summary>
    public partial class EnterNewName : Common.CustomToolWindow
    {
        /// <summary>
        /// Defaults to false, so OK starts disabled until text is typed.
        /// </summary>
        public static readonly DependencyProperty IsOKBtnEnabledProperty =
            DependencyProperty.Register("IsOKBtnEnabled", typeof(bool), typeof(EnterNewName), new UIPropertyMetadata(false));

        public static readonly DependencyProperty EnteredNameProperty =
            DependencyProperty.Register("EnteredName", typeof(string), typeof(EnterNewName), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(EnterNewName), new UIPropertyMetadata(string.Empty));
        
        public EnterNewName()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing without setting DialogResult makes ShowDialog return false, the same as Cancel.
        /// </summary>
        void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (Key.Escape == e.Key)
            {
                this.Close();
            }
        } // Window_KeyUp - End

        /// <summary>
        /// Customised notification Title
        /// </summary>
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public bool IsOKBtnEnabled
        {
            get { return (bool)GetValue(IsOKBtnEnabledProperty); }
            set { SetValue(IsOKBtnEnabledProperty, value); }
        }

        public string EnteredName
        {
            get { return (string)GetValue(EnteredNameProperty); }
            set { SetValue(EnteredNameProperty, value); }
        }

        /// <summary>
        /// True when the last OK press failed CheckName, whether the name was empty or already
        /// taken; false after a passing check.
        /// </summary>
        public bool IsReduplicatedName { get; set; }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (CheckName())
            {
                this.DialogResult = true;
                this.Close();
                // This still runs after Close, because Close does not leave the method.
                IsReduplicatedName = false;
            }
            else
            {
                IsReduplicatedName = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void NewNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            // Text that is only whitespace, such as "   ", trims to length 0 and disables OK.
            if (null != textbox && textbox.Text.Trim().Length > 0)
            {
                IsOKBtnEnabled = true;
            }
            else
            {
                IsOKBtnEnabled = false;
            }
        }

        /// <summary>
        /// Checks EnteredName untrimmed. It fails when the name is null or empty, or when a task
        /// with that name exists. It passes when the scheduler property is null.
        /// </summary>
        public bool CheckName()
        {
            if (string.IsNullOrEmpty(EnteredName))
            {
                return false;
            }

            string title = App.AppTitle;
            INBTaskScheduler iNBTaskScheduler = (INBTaskScheduler)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_TASKSCHEDULER);
            if (null != iNBTaskScheduler)
            {
                if (iNBTaskScheduler.IsTaskExist(EnteredName))
                {
                    string message = string.Format(UtilityFunctions.LoadString("IDS_JOB_ALREADY_EXISTS"), EnteredName);
                    // The name is cleared before the message box is shown, so a duplicate is not
                    // kept.
                    EnteredName = string.Empty;
                    CustomMessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
                // Releases the scheduler COM object on the path where the name is free.
                UtilityFunctions.DisposeCOMObject(iNBTaskScheduler);
            }
            
            return true;
        }
    }
}
