/*
 * Dialog that takes a serial number, checks it with FakeSerialNumberRule when OK is pressed, and
 * on success writes it and a variant value to the registry through Utility before it closes. The
 * window is its own DataContext, so the XAML binds to SerialNumber and Error, and both setters
 * raise PropertyChanged to refresh that binding. Keystrokes in htbSN are filtered through
 * RegexUtil.IsNumAndEnCh plus the hyphen, and the caret is moved to the end after a hyphen.
 * PressedBtn and ValidationResult expose how the dialog ended.
 */
using TalriZa.Infrastructure.Validation;
using TalriZa.Theme.CustomControl;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using Utilities.Common;
using System.Globalization;

namespace TalriZa.Controls
{
    /// <summary>
    /// Interaction logic for CheckSNDialog.xaml
    /// </summary>
    public partial class CheckSNDialog : NormalWindow, INotifyPropertyChanged
    {
        public enum PressedButton
        {
            Ok,
            Close
        }

        private string serialNumber = string.Empty;
        /// <summary>
        /// Starts invalid, so a dialog closed without a passing OK press reports a failed result.
        /// </summary>
        private ValidationResult validationResult = new ValidationResult(false, "Invalidation!");
        /// <summary>
        /// Defaults to Close, and only btnOk_Click sets it to Ok.
        /// </summary>
        private PressedButton pressedBtn = PressedButton.Close;
        private string error = string.Empty;

        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; OnPropertyChanged("SerialNumber"); }
        }

        public ValidationResult ValidationResult
        {
            get
            {
                return validationResult;
            }

        }

        public PressedButton PressedBtn
        {
            get { return pressedBtn; }
        }

        public string Error
        {
            get { return error; }
            set
            {
                error = value;
                OnPropertyChanged("Error");
            }
        }

        public CheckSNDialog()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Handle click event on ok button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            FakeSerialNumberRule fakeSerialNumberRule = new FakeSerialNumberRule();
            // check the syntax of SN
            validationResult = fakeSerialNumberRule.Validate(SerialNumber, CultureInfo.CurrentUICulture);
            // Error is updated on every OK press, so the bound text shows the latest check; while
            // the result is invalid the dialog stays open.
            Error = validationResult.ErrorContent.ToString();
            pressedBtn = PressedButton.Ok;
            if (validationResult.IsValid)
            {
                // Write the SN to registry, this is used for pro upgrade
                Utility.WriteFakeSerialNumberToRegistry(SerialNumber);
                // Set the variant which can use license SN
                Utility.WriteVariantToRegistry("4");
                this.Close();
            }
        }
        /// <summary>
        /// Handle click event on close button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

            pressedBtn = PressedButton.Close;
            this.Close();
        }

        /// <summary>
        /// Resets pressedBtn to Close before the base window logic runs.
        /// </summary>
        protected override void OnClose()
        {
            pressedBtn = PressedButton.Close;
            base.OnClose();
        }

        private void htbSN_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

            // When the text ends with a hyphen, the caret goes to the end with nothing selected;
            // for example, after "AB12-" is entered the caret sits after the hyphen.
            if (htbSN.Text.EndsWith("-"))
            {
                htbSN.Select(htbSN.Text.Length, 0);
            }
        }

        private void htbSN_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Handled false lets the input through and true drops it, so text passes only if
            // RegexUtil.IsNumAndEnCh accepts it or it is exactly one hyphen.
            if (RegexUtil.IsNumAndEnCh(e.Text) || String.Compare(e.Text, "-") == 0)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
