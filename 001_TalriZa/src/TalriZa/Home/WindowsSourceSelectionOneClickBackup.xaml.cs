/*
 * User control that puts a fade-in around the drive source selection child from its XAML and
 * mostly forwards calls to that child. Callers set preselected and excluded paths, call LoadData
 * to refresh or rebuild the drive list, and then read the chosen source paths or drive items. The
 * selection state lives in the child control, not here.
 */
using System.Windows;
using System.Collections.Generic;
using NBEngineLib;
using System.Windows.Controls;
using System.Management;
using TalriZa.DrivesExplorer;

using Microsoft.Win32;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using TalriZa.ViewModels;
using TalriZa;

namespace TalriZa.Home
{
	/// <summary>
	/// Interaction logic for WindowsSourceSelectionOneClickBackup.xaml
    /// This component is a SOURCE SELETION and/or an ONE CLICk BACKUP components.
	/// </summary>
	public partial class WindowsSourceSelectionOneClickBackup : System.Windows.Controls.UserControl
	{
        public WindowsSourceSelectionOneClickBackup()
		{
			this.InitializeComponent();
            return;
        }

        #region Properties

        public INBCollection SelectedSourcePathsColl
        {
            get
            {
                // Forwards to the child and gives the same result as GetSelectedSourcePathsColl
                // below.
                return userControlDriveSourceSelection.GetSelectedSourcePathsColl();
            }
        }
        #endregion


        public INBCollection PreSelectedPaths
        {
            set
            {
                // The property is write-only and passes the value straight to the child without
                // checking it.
                this.userControlDriveSourceSelection.PreSelectedPaths = value;
                return;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Storyboard sb = null;
            // FindResource throws if no resource with this key can be found from this control.
            sb = (Storyboard)this.FindResource("animationFadeIn_loaded");
            // Passing this as the containing object makes the storyboard look up its target names
            // in this control's scope.
            sb.Begin((FrameworkElement)this);//this is the new storyboard method

            return;
        }

        public List<string> ExcludedPaths
        {
            set {

                // If the child does not exist yet, the excluded paths are dropped without any
                // notice.
                if (userControlDriveSourceSelection != null)
                {
                    userControlDriveSourceSelection.ExcludedPaths = value;
                }
            }
        }


        //defines whether to perform only a refresh of the drives info or a complete "reset"
        //i.e. removal and discovery of the available devices
        public bool LoadData(bool bReset)
        {
            if (this.userControlDriveSourceSelection == null)
            {
                // False means nothing was loaded because the child control is missing.
                return false;
            }

            if (bReset == true)
            {
                this.userControlDriveSourceSelection.ReloadDrivesInfo();
            }
            else
            {
                this.userControlDriveSourceSelection.LoadDrivesInfo();
            }

            // True only means that a load was started, not that any drives were found.
            return true;
        }

        public INBCollection GetSelectedSourcePathsColl()
		{
			return userControlDriveSourceSelection.GetSelectedSourcePathsColl();
		}

		public INBCollection GetSelectedDriveItems()
        {
            // Unlike LoadData, this has no null check for the child control.
            return userControlDriveSourceSelection.GetSelectedDriveItems();
        }

    }
}
