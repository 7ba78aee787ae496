/*
 * Drives the options window. AddPagesToDictionary builds the General, Remote, LiveUpdate and
 * FileFilter pages and registers them with their view models, and the OK, Save and Reset commands
 * then work through those view models. OK and Save run SaveAllPagesData, which saves General,
 * LiveUpdate and FileFilter and disposes everything when all succeed; OK then also closes View.
 * Reset asks for confirmation and reloads General only. SelectedFilterName is read by
 * AddPagesToDictionary and View by OK, so each must be set before that call.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using TalriZa.Infrastructure;
using TalriZa.Theme;
using TalriZa.Theme.CustomControl;
using TalriZa.NLogger;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilities.Common;
using Utilities.Settings;
using EventParameters = TalriZa.Commands.EventParameters;

namespace TalriZa.GlobalOptions.ViewModels
{
    /// <summary>
    /// View model of the options window. It owns the settings pages and their view models, keyed by
    /// GlobalOptions, and disposes both on a successful save or on an explicit Dispose.
    /// </summary>
    internal class WindowGlobalOptionsViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Only General, Remote, LiveUpdate and FileFilter are ever filled in by AddPagesToDictionary,
        /// so indexing the dictionaries with any other member throws KeyNotFoundException.
        /// </summary>
        public enum GlobalOptions
        {
            /// <summary>
            /// Members after Help count on implicitly: Remote is 2, FileFilter 3, None 4 and
            /// LiveUpdate 5.
            /// </summary>
            General = 0,
            Help = 1,
            Remote,
            FileFilter,
            None,
            LiveUpdate
        }

        #region Members

        /// <summary>
        /// Filled only after every view model has been built, and emptied of resources by Dispose.
        /// </summary>
        Dictionary<GlobalOptions, Page> globalOptionsPages = new Dictionary<GlobalOptions, Page>();
        /// <summary>
        /// Entries are added as each page is built, so a failure on a later page can leave some
        /// view models here while globalOptionsPages stays empty.
        /// </summary>
        Dictionary<GlobalOptions, GlobalOptionViewModelBase> _globalOptionsViewModels = new Dictionary<GlobalOptions, GlobalOptionViewModelBase>();
        private DelegateCommand _resetCommand;
        private ICommand _previewKeyDown;
        private DelegateCommand _oKCommand;
        private ToolTip _buttonResetToolTip;
        private ToolTip _buttonOKToolTip;
        private ToolTip _buttonCancelToolTip;
        /// <summary>
        /// Always false when the constructor checks it, so LoadToolTips runs once per instance;
        /// that method only sets this flag, so the three tooltip fields stay null.
        /// </summary>
        private bool _isToolTipsLoaded;

        /// <summary>
        /// ExecuteOK calls Close on this window, so it must be set before the OK command runs.
        /// </summary>
        private Window _view;

        public string SelectedFilterName { get; set; }

        public Window View
        {
            get { return _view; }
            set { _view = value; }
        }

        public ToolTip ButtonResetToolTip
        {
            get
            {
                return _buttonResetToolTip;
            }
        }

        public ToolTip ButtonOKToolTip
        {
            get
            {
                return _buttonOKToolTip;
            }
        }

        public ToolTip ButtonCancelToolTip
        {
            get
            {
                return _buttonCancelToolTip;
            }
        }

        public Dictionary<GlobalOptions, GlobalOptionViewModelBase> GlobalOptionsViewModels
        {
            get { return _globalOptionsViewModels; }
        }

        #endregion

        #region constructor

        public WindowGlobalOptionsViewModel()
        {
            if (!_isToolTipsLoaded)
            {
                LoadToolTips();
            }
        }

        #endregion

        /// <summary>
        /// Assigned by AddPagesToDictionary and null until it runs.
        /// </summary>
        public PageGeneralOptions pageGeneral;
        public PageRemoteNew pageRemote;
        public PageLiveUpdate pageLiveUpdate;
        public PageFileFilter pageFileFilter;

        /// <summary>
        /// Calls Dispose(false), which does nothing, because pages and view models are disposed
        /// only on the true branch.
        /// </summary>
        ~WindowGlobalOptionsViewModel()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                try
                {
                    // Pages are disposed before view models; the first exception stops the
                    // remaining disposals and is logged at debug level.
                    foreach (Page page in globalOptionsPages.Values)
                    {
                        if (page is IDisposable)
                        {
                            (page as IDisposable).Dispose();
                        }
                    }

                    foreach (GlobalOptionViewModelBase pageModel in _globalOptionsViewModels.Values)
                    {
                        if (pageModel is IDisposable)
                        {
                            (pageModel as IDisposable).Dispose();
                        }
                    }

                }
                catch (Exception e)
                {
                    LogHelper.UILogger.Debug("Dispose Exception", e);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Skips the finalizer, which would only call Dispose(false).
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Adds new pages to the dictionary
        /// </summary>
        /// <returns>Returns true if sucessfully added all pages else false</returns>
        public bool AddPagesToDictionary()
        {
            // Stays true unless an exception escapes the construction below.
            bool boolResult = true;

            try
            {
                //Add page General
                pageGeneral = new PageGeneralOptions();
                // General's view model receives this instance and is set as the page's DataContext
                // here; the other pages expose view models of their own.
                PageGeneralViewModel pageModel = new PageGeneralViewModel(this);
                // Dictionary.Add throws on a duplicate key, so a second call on the same instance
                // fails here and returns false through the catch.
                _globalOptionsViewModels.Add(GlobalOptions.General, pageModel);
                pageGeneral.DataContext = pageModel;

                //Add page remote
                pageRemote = new PageRemoteNew();
                _globalOptionsViewModels.Add(GlobalOptions.Remote, pageRemote.PageRemoteNewViewModel);

                //Add page live update
                pageLiveUpdate = new PageLiveUpdate();
                _globalOptionsViewModels.Add(GlobalOptions.LiveUpdate, pageLiveUpdate.PageLiveUpdateViewMode);

                //Add page file filter, with the filter the expert options' Manage... had selected
                pageFileFilter = new PageFileFilter();
                // The name copied from this view model must be in place before
                // SelectExpertOptionsFilter runs.
                pageFileFilter.PageFileFilterViewModel.SelectedFilterName = SelectedFilterName;
                pageFileFilter.PageFileFilterViewModel.SelectExpertOptionsFilter();
                _globalOptionsViewModels.Add(GlobalOptions.FileFilter, pageFileFilter.PageFileFilterViewModel);

                // Pages are registered only after all view models succeed, so a failure while
                // building any page leaves globalOptionsPages empty.
                globalOptionsPages.Add(GlobalOptions.General, pageGeneral);
                globalOptionsPages.Add(GlobalOptions.Remote, pageRemote);
                globalOptionsPages.Add(GlobalOptions.LiveUpdate, pageLiveUpdate);
                globalOptionsPages.Add(GlobalOptions.FileFilter, pageFileFilter);

            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Both catches return false without logging, and any pages built before the
                // failure stay in the public fields.
                boolResult = false;
            }
            catch (Exception)
            {
                boolResult = false;
            }

            return boolResult;
        }

        /// <summary>
        /// Saves the data on all the pages; false when a page reports that it could not write its
        /// settings.
        /// </summary>
        private bool SaveAllPagesData()
        {
            // If General throws, isSaved keeps this true value, the exception is logged and
            // Dispose still runs; if a later page throws, isSaved keeps the value reached so far.
            bool isSaved = true;
            try
            {
                // General is saved first. If it throws, LiveUpdate and FileFilter are not saved
                // and the exception is only logged.
                isSaved = _globalOptionsViewModels[GlobalOptions.General].SaveData();
                // &= evaluates its right side every time, so LiveUpdate and FileFilter still save
                // when General returned false; for example, true, false and true give false.
                isSaved &= _globalOptionsViewModels[GlobalOptions.LiveUpdate].SaveData();
                isSaved &= _globalOptionsViewModels[GlobalOptions.FileFilter].SaveData();
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Debug("SaveAllPagesData", e);
            }

            // A page that could not save keeps the pages and view models, so the window can stay
            // open with the changes; otherwise all are disposed.
            if (isSaved)
            {
                Dispose();
            }
            return isSaved;
        }

        private void ReloadDefaultSettings()
        {
            try
            {
                // Only the General view model reloads, and the other pages keep their current
                // values; failures are logged as errors.
                _globalOptionsViewModels[GlobalOptions.General].LoadData();
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("ReloadDefaultSettings", e);
            }
        }

        private void LoadToolTips()
        {
            _isToolTipsLoaded = true;
        }
        public ICommand WindowPreviewKeyDown
        {
            get
            {
                if (_previewKeyDown == null)
                {
                    // Created on first read and cached, so bindings get the same command each
                    // time; the other commands follow the same pattern.
                    _previewKeyDown = new DelegateCommand<object>(
                       ExecuteWindowPreviewKeyDown, CanExecute);
                }

                return _previewKeyDown;
            }
        }

        public ICommand ResetCommand
        {
            get
            {
                if (_resetCommand == null)
                {
                    _resetCommand = new DelegateCommand(
                       ExecuteReset,
                      CanExecuteWithoutParameter);
                }

                return _resetCommand;
            }
        }

        public ICommand OKCommand
        {
            get
            {
                if (_oKCommand == null)
                {
                    _oKCommand = new DelegateCommand(
                       ExecuteOK,
                       CanExecuteWithoutParameter);
                }

                return _oKCommand;
            }
        }

        private DelegateCommand saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new DelegateCommand(Save, CanSave);
                }
                return saveCommand;
            }
        }


        private ICommand changeLanguageCommand;
        public ICommand ChangeLanguageCommand
        {
            get
            {
                if (changeLanguageCommand == null)
                {
                    changeLanguageCommand = new DelegateCommand<object>(ChangeLanguage, CanExecute);
                }
                return changeLanguageCommand;
            }
        }
        public void ExecuteWindowPreviewKeyDown(object parameter)
        {
            EventParameters eventParam = parameter as EventParameters;
            KeyEventArgs e = eventParam.EventArgs as KeyEventArgs;
        }

        public void ExecuteReset()
        {
            bool? result = TaskDialogHelper.ShowTaskDialog(null, ResourceProvider.LoadString("IDS_RESET_TO_FACTORY_SETTINGS"), ResourceProvider.LoadString("IDS_OK"),
                                ResourceProvider.LoadString("IDS_CANCEL"), null);
            // Only an explicit true reloads the settings; false or null from the dialog leaves
            // them untouched.
            if (result == true)
            {
                //restore all controls
                try
                {
                    ReloadDefaultSettings();
                }
                catch (Exception)
                {

                }
            }
        }

        void ExecuteOK()
        {
            // On a failed save the window stays open with its pages intact.
            if (!SaveAllPagesData())
            {
                return;
            }

            View.Close();
        }

        /// <summary>
        /// Always true, so the OK and Reset commands are never disabled.
        /// </summary>
        bool CanExecuteWithoutParameter()
        {
            return true;
        }

        bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Shares SaveAllPagesData with OK but ignores its result and leaves View open; a
        /// successful save still disposes the pages and view models.
        /// </summary>
        private void Save()
        {
            SaveAllPagesData();
        }

        private void ChangeLanguage(object parameter)
        {
            if (parameter == null)
                return;

            try
            {
                // Expects EventParameters whose Sender is the language ComboBox; any other
                // parameter type throws, and the empty catch swallows it.
                ComboBox cb = (parameter as EventParameters).Sender as ComboBox;
                if (cb == null)
                    return;

                if (cb.SelectedIndex < 0)
                    return;

                // The ComboBox items must be in the same order as SupportedLanguageCodes, so
                // SelectedIndex 2 picks the third code; a negative index has already returned
                // above.
                int langCode = LanguageSetting.SupportedLanguageCodes[cb.SelectedIndex];

                PageGeneralViewModel pageGeneraViewModel = _globalOptionsViewModels[GlobalOptions.General] as PageGeneralViewModel;
                if (pageGeneraViewModel != null)
                {
                    // Only records the code on the General view model; nothing is saved here.
                    pageGeneraViewModel.CurrentLanguageCode = langCode;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Always true, so the Save command is never disabled.
        /// </summary>
        private bool CanSave()
        {
            return true;
        }
    }
}
