/*
 * View model for the help options page. It holds a PageHelpData whose IsShowToolTips flag is
 * filled from App.NBPreferences during construction. SaveData writes the flag to NBPreferences and
 * to App.LocalPreferences.IsToolTipsEnabled, while LoadData reads it only from NBPreferences. Both
 * return false only when a COMException or ArgumentNullException is thrown, and true otherwise,
 * including when NBPreferences is null and nothing is done. ResetCommand is created on first use
 * and runs Reset, which turns the show-all-messages preference on after two confirmations.
 */
using System;
using System.Windows.Input;

using TalriZa.GlobalOptions.Models;

using TalriZa.Commands;
using TalriZa.Common;

namespace TalriZa.GlobalOptions.ViewModels
{
    class PageHelpViewModel : GlobalOptionViewModelBase
    {
        private bool isDataLoaded = false;
        public PageHelpData PageHelp { get; set; }

        public PageHelpViewModel()
        {
            PageHelp = new PageHelpData();

            if (!isDataLoaded)
                LoadData();
            isDataLoaded = true;
        }

        public override bool SaveData()
        {
            try
            {
                if (App.NBPreferences != null)
                {
                    // NBPreferences is written first, so if that call throws, LocalPreferences
                    // keeps its old value.
                    App.NBPreferences.SetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_TOOLTIPS, PageHelp.IsShowToolTips);
                    App.LocalPreferences.IsToolTipsEnabled = PageHelp.IsShowToolTips;
                }

                return true;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            catch (ArgumentNullException)
            {
            }

            return false;
        }

        public override bool LoadData()
        {
            try
            {
                if (App.NBPreferences != null)
                {
                    PageHelp.IsShowToolTips = App.NBPreferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_TOOLTIPS);
                }

                return true;
            }
            catch (System.Runtime.InteropServices.COMException)
            {}
            catch (ArgumentNullException)
            {} 

            return false;
        }

        private ICommand resetCommand;
        public ICommand ResetCommand
        {
            get
            {
                // The command is created once and cached, so every binding gets the same instance.
                // Because CanReset always returns true, the command is never disabled.
                if (resetCommand == null)
                    resetCommand = new DelegateCommand(Reset, CanReset);

                return resetCommand;
            }
        }

        public void Reset()
        {
            // Reset continues only if the user picks OK in this first box.
            if (CustomMessageBox.Show(UtilityFunctions.LoadString("IDS_RESET_TO_FACTORY_SETTINGS"), App.AppTitle,
                System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Asterisk) == System.Windows.MessageBoxResult.OK)
            {
                // Any exception from the second dialog or from the preference write is caught and
                // ignored, so Reset ends without any notice.
                try
                {
                    // This box offers only an OK button, and the preference is written when the
                    // box returns OK.
                    if (CustomMessageBox.Show(UtilityFunctions.LoadString("IDS_DISPLAY_NEVER_SHOW_ME_DIALOGS"), App.AppTitle,
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk) == System.Windows.MessageBoxResult.OK)
                    {
                        App.NBPreferences.SetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_SHOW_ALL_MESSAGES, true);
                    }
                }
                catch (Exception)
                {
                }

            }
        }

        private bool CanReset()
        {
            return true;
        }

    }
}
