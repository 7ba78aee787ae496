using System;
using System.Runtime.InteropServices;
using TalriZa.GlobalOptions.Models;
using NBEngineLib;

namespace TalriZa.GlobalOptions.ViewModels
{
    /// <summary>
    /// View model of the General tab: whether the program checks for updates, and the language of
    /// its interface, which the options window's language list sets through CurrentLanguageCode.
    /// Both are the engine's preferences.
    /// </summary>
    internal class PageGeneralViewModel : GlobalOptionViewModelBase
    {
        private int currentLanguageCode;

        public PageGeneralData GeneralData { get; private set; }

        /// <summary>
        /// The Windows language id (LCID) of the interface language; 0 when none is set.
        /// </summary>
        public int CurrentLanguageCode
        {
            get { return currentLanguageCode; }
            set
            {
                currentLanguageCode = value;
                OnPropertyChanged("CurrentLanguageCode");
            }
        }

        /// <summary>
        /// The window's view model is the one that hands on the language picked in its list.
        /// </summary>
        public PageGeneralViewModel(WindowGlobalOptionsViewModel windowViewModel)
        {
            GeneralData = new PageGeneralData();
            LoadData();
        }

        /// <summary>
        /// Returns true also when there are no engine preferences, with the defaults kept.
        /// </summary>
        public override bool LoadData()
        {
            try
            {
                if (App.NBPreferences != null)
                {
                    object checkUpdates = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_CHECK_FOR_UPDATES);
                    GeneralData.IsUpdateCheck = Convert.ToBoolean(checkUpdates);
                    object language = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_LANGUAGE);
                    CurrentLanguageCode = Convert.ToInt32(language);
                }

                return true;
            }
            catch (COMException) { }
            catch (InvalidCastException) { }

            return false;
        }

        /// <summary>
        /// The language is written only when one has been set.
        /// </summary>
        public override bool SaveData()
        {
            try
            {
                if (App.NBPreferences != null)
                {
                    App.NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_CHECK_FOR_UPDATES, GeneralData.IsUpdateCheck);
                    if (CurrentLanguageCode != 0)
                    {
                        App.NBPreferences.SetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_LANGUAGE, CurrentLanguageCode);
                    }
                }

                return true;
            }
            catch (COMException) { }

            return false;
        }
    }
}
