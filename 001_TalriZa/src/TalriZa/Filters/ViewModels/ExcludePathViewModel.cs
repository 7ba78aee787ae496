using System;
using System.Linq;
using System.Windows.Input;
using TalriZa.Commands;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Taskbar;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows.Controls;
using TalriZa.Common;
using ToolTip = System.Windows.Controls.ToolTip;

namespace TalriZa.Filters.ViewModels
{
    /// <summary>
    /// Represents a view model for the "ExcludePath" view
    /// </summary>
    public class ExcludePathViewModel : ExcludeFileViewModel
    {
        //Tooltips for the different buttons
        private ToolTip _buttonAddToolTip;
        private ToolTip _buttonRemoveToolTip;
        private ToolTip _listViewExcludeToolTip;
        private ToolTip _buttonOKToolTip;
        private ToolTip _buttonCancelToolTip;

        /// <summary>
        /// Gets or sets the value of the button ButtonAddCommand
        /// </summary>
        private ICommand _buttonAddCommand;
        public override ICommand ButtonAddCommand
        {
            get
            {
                // Built once on first access and reused, so bindings always see the same command
                // instance.
                if (_buttonAddCommand == null)
                    _buttonAddCommand = new DelegateCommand(ExcuteAddCommand, CanExcuteWithoutParameter);

                return _buttonAddCommand;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ExcludePathViewModel class
        /// </summary>
        public ExcludePathViewModel()
        {
            //Check if the tooltips already loaded
            if (!IsToolTipsLoaded)
                LoadToolTips(); //Load the tooltips
        }

        //Check if the command can be executed without parameter
        private bool CanExcuteWithoutParameter() { return true; }

        //Load the tooltips to the controls
        public override void LoadToolTips()
        {
            // Set before the tooltips are built so that later constructions skip reloading them.
            IsToolTipsLoaded = true;

            _buttonAddToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_ADD_PATH"));
            _buttonRemoveToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_REMOVE_PATH"));
            _listViewExcludeToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EXCLUDE_PATH_LIST"));
            _buttonOKToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_OK_BUTTON"));
            _buttonCancelToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CANCEL_BUTTON"));
        }

        //The execution of the "ButtonAddCommand"
        private void ExcuteAddCommand()
        {
            //check if platform supported
            if (TaskbarManager.IsPlatformSupported == false)
            {
                // Fallback picker for systems where the taskbar API of the Code Pack reports no
                // support; the newer folder dialog is used otherwise.
                FolderBrowserDialog dlgFolder = new FolderBrowserDialog();
                DialogResult userResponse = dlgFolder.ShowDialog();
                //check user response
                if (userResponse == DialogResult.OK)
                {
                    //get the folder and add wildcard to it.
                    string folderPath = dlgFolder.SelectedPath;
                    // The trailing wildcard makes the entry cover everything under the chosen
                    // folder, e.g. "C:\Temp" becomes "C:\Temp\*".
                    folderPath += @"\*";
                    AddExcludedPath(folderPath);
                }
            }
            else
            {
                CommonOpenFileDialog dlg = new CommonOpenFileDialog();
                // Without this flag the common dialog would pick files, not folders.
                dlg.IsFolderPicker = true;
                if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    ShellContainer shellContainer = null;
                    shellContainer = dlg.FileAsShellObject as ShellContainer;
                    // ParsingName gives the shell's full path of the chosen container, which is
                    // what the wildcard is appended to.
                    string selectedPath = shellContainer.ParsingName;
                    selectedPath += @"\*";
                    AddExcludedPath(selectedPath);
                }
                
            }
        }

        /// <summary>
        /// Adds the excluded path to the list of excluded paths
        /// </summary>
        /// <param name="excludePath">The exclude path to add</param>
        public void AddExcludedPath(string excludePath)
        {
            // The base class's list, which its selection and Remove commands work on.
            AddExcludedFile(excludePath);
        }
    }
}
