/*
 * Wraps a list box whose checkbox clicks are passed on through the mediator held by App. The
 * control registers itself with that mediator when it is built, then sends each click as an
 * "OnCheckBoxClick" notification carrying the clicked checkbox.
 */
using System.Windows;
using System.Windows.Controls;
using TalriZa.Messaging;

namespace TalriZa.Common.Controls
{
    /// <summary>
    /// Interaction logic for ManageJobsListBox.xaml
    /// </summary>
    public partial class ManageJobsListBox : UserControl
    {
        #region members
        private Mediator mediatorMessaging;
        #endregion

        #region Constructors
        public ManageJobsListBox()
        {
            InitializeComponent();
            this.mediatorMessaging = App.mediator;
            this.mediatorMessaging.Register(this);      
        }
        #endregion

        #region Private Members

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            this.mediatorMessaging.NotifyColleagues("OnCheckBoxClick", sender);
        }
        #endregion
    }
}
