/*
 * Backs the setup window. The constructor builds a wizard host, a target-selection view model, the
 * start button's tooltip and a title made from the engine's product name. The start command walks
 * up the visual tree from its parameter to find the setup window. It then closes the window at
 * once when no backup target path is set, or validates and saves the target choice first. Every
 * close path ends in StartBIUAfterSetupWizard, which clears the app's current setup window and
 * shows the main window if it is not loaded yet. Disposing releases the wizard host.
 */
using System;
using System.Windows.Input;

using TalriZa.Commands;
using TalriZa.ViewModels;
using TalriZa.SetUpWizard;
using System.Windows.Controls;
using TalriZa.Common;
using TalriZa.Wizard;

using Ellemex.Framework.Wpf;

using NBEngineLib;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace TalriZa.SetupWizard.ViewModels
{
    /// <summary>
    /// View model that the SetupWindow exposes as data context
    /// </summary>
    public class SetupWindowViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// the title for the setup window
        /// </summary>
        private string _SetupTitleText = string.Empty;

        /// <summary>
        /// Destructor
        /// </summary>
        ~SetupWindowViewModel()
        {
            // The finalizer takes the Dispose(false) path. Dispose() prevents this from running by
            // calling GC.SuppressFinalize.
            this.Dispose(false);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SetupWindowViewModel()
        {
            this._wizardHost = new PageWizardHost();
            // The setup window does not exist yet; it makes itself the target selection view
            // model's owner when it is created (SetUpWindowView).
            this._targetSelectionViewModel = new TargetSelectionViewModel(this._wizardHost, this._windowParent);

            _finishBtnToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_START"));

            // If the engine returns the product name "X", the title is "X - " followed by the
            // IDS_EASYSETUP string. The cast requires GetProperty to return a string for this
            // property.
            this._SetupTitleText = (string)App.NBEngine.GetProperty(NBEngineLib.NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_PRODUCT_NAME) + " - " + UtilityFunctions.LoadString("IDS_EASYSETUP");

        }

        /// <summary>
        /// the title for the setup window
        /// </summary>
        public string SetupTitleText
        {
            get { return _SetupTitleText; }
        }
        private ToolTip _finishBtnToolTip;
        public ToolTip FinishBtnToolTip { get { return _finishBtnToolTip; } }

        private PageWizardHost _wizardHost;

        public PageWizardHost WizardHost
        {
            get
            {
                return this._wizardHost;
            }
        }

        private TargetSelectionViewModel _targetSelectionViewModel;

        public TargetSelectionViewModel TargetSelectionViewModel
        {
            get
            {
                return this._targetSelectionViewModel;
            }
        }
        /// <summary>
        /// Null until the start command runs; it is then set from GetEasySetupWindow.
        /// </summary>
        private SetUpWindowView _windowParent;

        public SetUpWindowView WindowParent
        {
            get
            {
                return this._windowParent;
            }
        }

        private ICommand _startAutoBackupCommand;

        public ICommand StartAutoBackupCommand
        {
            get
            {
                // Created on first access, after which the same instance is returned. CanExecute
                // always returns true, so the command is always enabled.
                if (this._startAutoBackupCommand == null)
                {
                    this._startAutoBackupCommand = new DelegateCommand<object>(ExecuteStartAutoBackupCommand, CanExecute);
                }
                return this._startAutoBackupCommand;
            }
        }



        private ICommand _closeSetupWindowCommand;
        public ICommand CloseSetupWindowCommand
        {
            get
            {
                if (this._closeSetupWindowCommand == null)
                {
                    this._closeSetupWindowCommand = new DelegateCommand<object>(ExecuteCloseSetupWindowCommand, CanExecute);
                }
                return this._closeSetupWindowCommand;
            }
        }


        private SetUpWindowView GetEasySetupWindow(DependencyObject itemChild)
        {
            DependencyObject parent = null;
            DependencyObject foundWindow = null;

            // Starts at the parameter's visual parent, so the parameter itself is never tested.
            // The loop climbs until it finds a SetUpWindowView ancestor.
            parent = VisualTreeHelper.GetParent(itemChild);
            foundWindow = (DependencyObject)parent as SetUpWindowView;
            while (foundWindow == null)
            {
                parent = VisualTreeHelper.GetParent(parent);
                foundWindow = parent as SetUpWindowView;
            }
            return foundWindow as SetUpWindowView;
        }

        public void StartBIUAfterSetupWizard(Window parent, bool isClosed)
        {
            // When isClosed is true the window is already closing, so it is not closed a second
            // time.
            if (parent != null &&  !isClosed) parent.Close();
            App app = Ellemex.Framework.Wpf.EllemexApplication.Current as App;
            if (app != null) app.CurrentSetupWindow = null;

            // start BIU
            WindowMain win = ((Ellemex.Framework.Wpf.EllemexApplication)Ellemex.Framework.Wpf.EllemexApplication.Current).MainWindow as WindowMain;
            // The main window is shown only if it is not loaded yet. The splash screen is shown
            // while Show and Activate run and hidden afterwards.
            if (win != null && !win.IsLoaded) {
                IUpgrade upgrade = App.NBEngine as IUpgrade;
                upgrade.ShowSplashScreen();
                win.Show();
                win.Activate();
                upgrade.HideSplashScreen();
            }
        }

        private bool CanExecute(object parameter)
        {
            return true;
        }
        private delegate void StartBIUAfterSetupWizardDelegate(SetUpWindowView window, bool isClosed);
        private void ExecuteStartAutoBackupCommand(object parameter)
        {
            DependencyObject itemChild = parameter as DependencyObject;
            this._windowParent = GetEasySetupWindow(itemChild);
            
            // if not data modified, just close the window.
            string selectedPath = this.TargetSelectionViewModel.TargetSelectionModel.BackupTargetPath;
            // With no target path there is nothing to validate or save, so the window just closes
            // and the main window starts.
            if (string.IsNullOrEmpty(selectedPath))
            {
                StartBIUAfterSetupWizard(this._windowParent, false);
                return;
            }


            // When validation fails, the window stays open unless IsCancelTaskDialog is set, in
            // which case the check below closes it anyway.
            if (this.TargetSelectionViewModel.ValidateData()) {
                // save data
                this.TargetSelectionViewModel.SaveData();

                StartBIUAfterSetupWizard(this._windowParent, false);
            } 
            if (this.TargetSelectionViewModel.TargetSelectionModel.IsCancelTaskDialog) {
                StartBIUAfterSetupWizard(this._windowParent, false);
            }
        }

        private void ExecuteCloseSetupWindowCommand(object parameter)
        {
            SetUpWindowView w = parameter as SetUpWindowView;
            if (w!=null)
                w.Dispatcher.BeginInvoke(new StartBIUAfterSetupWizardDelegate(StartBIUAfterSetupWizard), w, true);
        }

        #region IDisposable Release

        /// <summary>
        /// This function Dispose the resource which this Class holds....
        /// </summary>
        protected virtual void Dispose(Boolean isDisposing)
        {
            // The host is disposed whether this is reached from Dispose() or from the finalizer.
            if (this._wizardHost != null)
            {
                this._wizardHost.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Resources are already released, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Release
    }
}
