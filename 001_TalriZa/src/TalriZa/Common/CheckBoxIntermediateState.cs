using System.Windows.Controls;
using System.Windows.Input;

namespace TalriZa.Common
{
    /// <summary>
    /// Class overriding System.Windows.Controls.CheckBox to make it possible to 
    /// to store the ClickedCheck state of the check box. This is done so that we
    /// can force the derived class to do a click that will not destroy the indeterminate
    /// state if it exists, that was set programmatically.
    /// </summary>
    public class CheckBoxIntermediateState : CheckBox
    {
        #region Data members

        /// <summary>
        /// Stays false until the user clicks; setting IsChecked from code never changes it.
        /// </summary>
        private bool isClicked;

        #endregion

        #region Public properties

        /// <summary>
        /// Flag to indicate if the check box is checked by a click event
        /// </summary>
        public bool IsClicked
        {
            get 
            {
                return isClicked;
            }

            set
            {
                isClicked = value;
            }
        }

        #endregion

        #region Protected overrides

        /// <summary>
        /// Modified version of the Base class method OnMouseLeftButtonDown
        /// to intercept the mouse click event. 
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Marking the event handled stops the base CheckBox from running its own click toggle,
            // so only the state change below applies.
            e.Handled = true;
            // IsClicked is only ever set to true here, so it stays true once the user has clicked
            // the box.
            this.IsClicked = true;
            this.Focus();
            // A null IsChecked is the indeterminate state; a click always leaves it checked rather
            // than cycling through the three states.
            if (!this.IsChecked.HasValue)
            {
                this.IsChecked = true;
            }
            else
            {
                this.IsChecked = !(this.IsChecked);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// This method can be used when interception of the click event is not necessary,
        /// but just the ability to toggle the checked state.
        /// </summary>
        public void SetCheckValue()
        {
            this.Focus();
            // Same toggle rule as a mouse click, but IsClicked is left unchanged.
            if (!this.IsChecked.HasValue)
            {
                this.IsChecked = true;
            }
            else
            {
                this.IsChecked = !(this.IsChecked);
            }
        }

        #endregion
    }
}
