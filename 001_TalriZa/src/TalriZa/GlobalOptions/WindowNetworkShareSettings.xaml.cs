/*
 * Code-behind for the network share settings tool window: it only builds its XAML content and
 * closes when Cancel is clicked.
 */
using TalriZa.Theme.CustomControl;
using System.Windows;
using System.Windows.Controls;



namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// Interaction logic for WindowNetworkShareSettings.xaml
    /// </summary>
    public partial class WindowNetworkShareSettings : CustomToolWindow
    {
        #region Constructors
        public WindowNetworkShareSettings()
        {
            InitializeComponent();
        }
        #endregion
        #region Private Methods


        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is left unset, so a ShowDialog caller receives false.
            this.Close();
        }
        #endregion
    }
}
