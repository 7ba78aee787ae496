/*
 * The code behind a home page with two hyperlinks that start the file backup wizard or the drive
 * image wizard through a delegate that the host supplies. A click or a Space key press calls the
 * delegate with the wizard type, TaskStatus.None, an empty string and fresh WizardOptions. When no
 * delegate has been assigned, either action does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TalriZa.Wizard;
using NBEngineLib;
using System.Windows.Automation;
using TalriZa.Common;



namespace TalriZa.Home
{
    /// <summary>
    /// Interaction logic for PageBackupStatus.xaml
    /// </summary>
    public partial class PageBackupStatus : System.Windows.Controls.Page
    {
        /// <summary>
        /// This stays null until the host assigns StartWizard. Every handler checks for null before
        /// invoking it.
        /// </summary>
        StartWizardDelegate startWizard=null;
        /// <summary>
        /// The property is write-only, so the page can invoke the delegate but never expose it.
        /// </summary>
        public StartWizardDelegate StartWizard
        {
            set
            {
                this.startWizard = value;
            }

        }

        public PageBackupStatus()
        {
            InitializeComponent();
        }

        

        private void hyperlinkFileBackupWizard_Click(object sender, RoutedEventArgs e)
        {
            if (startWizard != null)
            {
                  // A fresh WizardOptions is built for each launch, so no option state carries
                  // over between runs.
                  startWizard(NBEngineLib.WizardType.FILES, TaskStatus.None, string.Empty,new WizardOptions());
                

            }
        }

        private void hyperlinkDriveBackupWizard_Click(object sender, RoutedEventArgs e)
        {
            if (startWizard != null)
            {
                startWizard(NBEngineLib.WizardType.DRIVE_IMAGE, TaskStatus.None, string.Empty, new WizardOptions());


            }
        }

        /// <summary>
        /// Only Space launches the wizard, and any exception it throws is caught and dropped. Any
        /// other key moves focus to the page itself.
        /// </summary>
        private void hyperlinkFileBackupWizard_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                try
                {
                    if (startWizard != null)
                    {
                        startWizard(NBEngineLib.WizardType.FILES, TaskStatus.None, string.Empty, new WizardOptions());
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Same as the file backup key handler, but it starts the DRIVE_IMAGE wizard.
        /// </summary>
        private void hyperlinkDriveBackupWizard_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                try
                {
                    if (startWizard != null)
                    {
                        startWizard(NBEngineLib.WizardType.DRIVE_IMAGE, TaskStatus.None, string.Empty, new WizardOptions());
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                this.Focus();
            }
        }


    }
}
