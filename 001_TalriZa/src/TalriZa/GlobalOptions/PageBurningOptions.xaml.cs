/*
 * Code-behind for a WPF options page that clears its two check boxes when the page loads, but only
 * if the application's NBPreferences object exists. The page's Loaded handler calls LoadData, and
 * SaveData only checks that the same object is present.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices; 
using TalriZa.Common;
namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// Interaction logic for PageBurning.xaml
    /// </summary>
    public partial class PageBurningOptions : Page
    {
        public PageBurningOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns true whether or not NBPreferences is null. It returns false only when a
        /// COMException or NullReferenceException is thrown inside the try block.
        /// </summary>
        public bool LoadData()
        {
            try
            {
                if (App.NBPreferences != null)
                {
                    //General
                    checkBoxEraseDisc.IsChecked = false;
                    checkBoxNoEjectAfterBurning.IsChecked = false;
                }
                return true;
            }
            catch (COMException)
            {
            }
            catch (NullReferenceException)
            {
            }
            return false;
        }

        public bool SaveData()
        {
            try
            {
                if (App.NBPreferences != null)
                {
                }
                return true;
            }
            catch (COMException)
            {
            }
            catch (ArgumentNullException)
            {
            }
            return false;
        }

        /// <summary>
        /// The bool that LoadData returns is discarded here, so a failed load has no visible effect
        /// from this handler.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }
    }
}
