/*
 * Loads filter profiles, either from a job's filter container or from application preferences,
 * into two collections that are filled in pairs: BackupFilter view objects and the matching COM
 * profiles. The profiles are screened by a default or non-default choice. SetFilterData writes the
 * settings of the new-filter window into a COM profile, and FindFileFilterProfile looks profiles
 * up by name in either collection. Every COM reference is stored through a setter that releases
 * the previous object first, so Dispose frees them all by assigning null. FindFileFilterProfile
 * finds nothing until LoadFilters has filled the collections.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using TalriZa.Common;

using NBEngineLib;
using System.Runtime.InteropServices;

namespace TalriZa.Filters
{
    /// <summary>
    /// Contains all neccesary file filters data 
    /// </summary>
    public class FilterData:IDisposable
    {
        /// <summary>
        /// Changes how LoadFilters decides whether a profile counts as default; it has no other
        /// effect in this class.
        /// </summary>
        private bool isExpertOption = false;

        #region Properties

        /// <summary>
        /// Flag that set file filter data object to targetted use
        /// </summary>
        public bool IsExpertOptions 
        {
            get { return isExpertOption; }
            set { isExpertOption = value; }
        }
        
        /// <summary>
        /// One view object per profile accepted by LoadFilters, added together with its COM profile
        /// in nbFiltersColl; a reload that finds items here clears it first.
        /// </summary>
        private ObservableCollection<BackupFilter> filtersCollection = new ObservableCollection<BackupFilter>();
        /// <summary>
        /// A collected of filter objects that wrapped NBProfile
        /// </summary>
        public ObservableCollection<BackupFilter> FiltersCollection
        {
            get { return filtersCollection; }
            
        }


        /// <summary>
        /// COM profiles accepted by LoadFilters, searched by FindFileFilterProfile when
        /// findInComFilters is true.
        /// </summary>
        private NBEngineLib.INBCollection nbFiltersColl;

        /// <summary>
        /// File filters COM objects collection
        /// </summary>
        public NBEngineLib.INBCollection ComFiltersColl
        {
            get { return nbFiltersColl; }
            // Releases the collection held so far before storing the new one; assigning null only
            // releases.
            internal set
            {
                UtilityFunctions.DisposeCOMObject(nbFiltersColl);
                nbFiltersColl = value;
            }
        }
        /// <summary>
        /// The job's filter container, kept only so its COM reference can be released later.
        /// </summary>
        private NBEngineLib.BackupFilters backupFilters;

        /// <summary>
        /// Source collection that LoadFilters walks, taken from the job or from preferences.
        /// </summary>
        private NBEngineLib.INBCollection oldFilters;
        /// <summary>
        /// Write-only, so the setter's release step runs each time the source is replaced.
        /// </summary>
        private NBEngineLib.INBCollection OldFilters
        {
            set
            {
                UtilityFunctions.DisposeCOMObject(oldFilters);
                oldFilters = value;
            }
        }

        private NBEngineLib.BackupFilters BackupFilters
        {
            get { return backupFilters; }
            set 
            {
                UtilityFunctions.DisposeCOMObject(backupFilters);
                backupFilters = value;
            }
        }

        #endregion Properties

        #region Methods

        #region Public methods
        
        /// <summary>
        /// Load existing filters proflies
        /// </summary>
        /// <param name="isLoadDefault">task option, true: load default filter, 
        /// false: load non-deault filter, otherwise, load all filters
        /// </param>
        /// <param name="jobData">job data associated to filter data</param>
        public void LoadFilters(bool? isLoadDefault, NBEngineLib.IJobData jobData)
        {
            // On the first load this creates the target COM collection. A reload with existing
            // items replaces it, and the setter releases the old one, then clears the view list so
            // both collections start empty together.
            if (ComFiltersColl == null)
            {
                ComFiltersColl = new NBCollection();
            }
            else if (FiltersCollection.Count > 0) 
            {
                ComFiltersColl = new NBCollection();
                FiltersCollection.Clear();
            }

            NBEngineLib.INBProfile filterProfile = null;
            try
            {
                if (jobData != null)
                {
                    // The as-cast yields null for any other type; the method then returns with
                    // both collections empty.
                    BackupFilters = jobData.GetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILTERS)
                        as NBEngineLib.BackupFilters;
                    if (BackupFilters == null) { return; }

                    // Reads through the field, which holds the container just stored by the
                    // property setter.
                    OldFilters = backupFilters.GetCollection(NBEngineLib.NB_BACKUPFILTERS_COLLECTION_TYPE.NB_BACKUPFILTERS_COLLECTION_FILTERPROFILE)
                        as NBEngineLib.INBCollection;
                }
                else
                {
                    // Without job data, profiles come from the application-wide preferences.
                    OldFilters = App.NBPreferences.GetCollection(NBEngineLib.NB_PREFERENCES_COLLECTION_TYPE.
                NB_PREFERENCES_COLLECTION_FILTER_PROFILE) as NBEngineLib.INBCollection;
                }
                

                // If the lookup above gave null, this call throws NullReferenceException; the
                // catch below swallows it and loading ends with whatever was added so far.
                for (ulong i = 0; i < oldFilters.GetCount(); i++)
                {

                    // Items that are not profiles are skipped without affecting the count of added
                    // filters.
                    filterProfile = oldFilters.At(i) as NBEngineLib.INBProfile;
                    if (filterProfile != null)
                    {
                        // Name and description are cast straight to string; every loaded filter is
                        // marked bSaveInReg.
                        BackupFilter filter = new BackupFilter
                        {
                            Name = (string)filterProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_STANDARDFILTERNAME),
                            Description = (string)filterProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTERDESC),
                            bSaveInReg = true,
                        };
                        NBEngineLib.STANDARD_FILTER_TYPE filterType = (NBEngineLib.STANDARD_FILTER_TYPE)filterProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_STANDARDFILTERTYPE);

                        // In expert mode only the predefined-list type counts as default.
                        // Otherwise any type except None does, so a profile of type None is
                        // non-default in both modes.
                        if( IsExpertOptions)
                        {
                            filter.IsDefault = (filterType == NBEngineLib.STANDARD_FILTER_TYPE.eStandardFilterTypePredefList);
                        }
                        else
                        {
                            filter.IsDefault = !(filterType == NBEngineLib.STANDARD_FILTER_TYPE.eStandardFilterTypeNone);
                        }

                        // true keeps defaults, false keeps non-defaults and null keeps all; each
                        // accepted profile goes into both collections at the same step.
                        if ( isLoadDefault == true && filter.IsDefault == true)
                        {
                            filtersCollection.Add(filter);
                            nbFiltersColl.Add(filterProfile);
                        }
                        else if( isLoadDefault == false && filter.IsDefault == false)
                        {
                            filtersCollection.Add(filter);
                            nbFiltersColl.Add(filterProfile);
                        }
                        else if( isLoadDefault == null)
                        {
                            filtersCollection.Add(filter);
                            nbFiltersColl.Add(filterProfile);
                        }
                    }
                }
            }
            catch (COMException) { }
            catch (NullReferenceException)
            {
                
            }
        }

        /// <summary>
        /// Save the file filter data in specified file filter profile
        /// </summary>
        public void SetFilterData(ref NBEngineLib.INBProfile filterProfile, WindowNewFileFilters windowNewFilter, ref string description)
        {
            // Picks the engine profile kind to create (path, file type, date or size) from the
            // editor's criterion and fills its specific properties, then sets the common ones
            // after the switch. A profile passed in is updated in place; a null one is replaced
            // through the ref parameter by a new profile from the engine.
            switch( windowNewFilter.NewFileFiltersViewModel.Criteria )
            {
                case FilterCriteriaListBoxItem.ExcludePath:
                case FilterCriteriaListBoxItem.ExcludeFile:
                    // An empty list returns before any profile is created or changed, so the
                    // common properties are not set and description keeps its incoming value.
                    if (windowNewFilter.NewFileFiltersViewModel.PathExtList.Count <= 0) { return; }

                    if (filterProfile == null)
                    {
                        filterProfile = App.NBEngine.GetCollection(
                        NBEngineLib.NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_FILTER_PATH)
                        as NBEngineLib.INBProfile;
                    }

                    // Copies the list into a string Array so it can be passed to the COM
                    // SetProperty call.
                    Array pathExt = Array.CreateInstance(typeof(string), windowNewFilter.NewFileFiltersViewModel.PathExtList.Count);
                    for (int i = 0; i < windowNewFilter.NewFileFiltersViewModel.PathExtList.Count; i++)
                    {
                        pathExt.SetValue(windowNewFilter.NewFileFiltersViewModel.PathExtList[i], i);
                    }
                    filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PATH_LIST, pathExt);
                    break;

                case FilterCriteriaListBoxItem.ExcludeFileType:
                case FilterCriteriaListBoxItem.IncludeFileType:

                    if (windowNewFilter.NewFileFiltersViewModel.PathExtList.Count <= 0) { return; }

                    if (filterProfile == null)
                    {
                        filterProfile = App.NBEngine.GetCollection(NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_FILTER_FILE) as NBEngineLib.INBProfile;
                    }

                    // INCLUDED is false only when the criterion's underlying value is zero; any
                    // other criterion reaching this case sets it true.
                    if( windowNewFilter.NewFileFiltersViewModel.Criteria == 0)
                    {
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_INCLUDED, false);
                    }
                    else
                    {
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_INCLUDED, true);
                    }

                    Array fileExt = Array.CreateInstance(typeof(string), windowNewFilter.NewFileFiltersViewModel.PathExtList.Count);
                    for (int i = 0; i < windowNewFilter.NewFileFiltersViewModel.PathExtList.Count; i++)
                    {
                        fileExt.SetValue(windowNewFilter.NewFileFiltersViewModel.PathExtList[i], i);
                    }
                    filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EXTENSION_LIST, fileExt);
                    break;

                case FilterCriteriaListBoxItem.IncludeCreatedFile:
                case FilterCriteriaListBoxItem.IncludeModifiedFile:
                case FilterCriteriaListBoxItem.IncludeAccessedFile:

                    if (filterProfile == null)
                    {
                        filterProfile = App.NBEngine.GetCollection(NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_FILTER_DATE) 
                            as NBEngineLib.INBProfile;
                    }
                    // Date filter type: created stays 0, modified becomes 1, accessed becomes 2.
                    int dateFilterType = 0;
                    if (windowNewFilter.NewFileFiltersViewModel.Criteria == FilterCriteriaListBoxItem.IncludeModifiedFile)
                    {
                        dateFilterType = 1;
                    }
                    else if (windowNewFilter.NewFileFiltersViewModel.Criteria == FilterCriteriaListBoxItem.IncludeAccessedFile)
                    {
                        dateFilterType = 2;
                    }

                    filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_DATEFILTERTYPE, dateFilterType);

                    switch (windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.Type)
                    {
                        // Both the from and to fields get the start date, so a start of day 5,
                        // month 3 writes FROM and TO as day 5, month 3, a one-day range. It uses
                        // option 0, like Timeframe.
                        case DateTimeFilterType.SpecialDate:

                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_DATEFILTEROPTION, 0);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FROMDAY, 
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.StartDate.Day);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FROMMONTH, 
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.StartDate.Month);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FFROMYEAR, 
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.StartDate.Year);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_TODAY, 
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.StartDate.Day);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_TOMONTH,
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.StartDate.Month);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_TOYEAR, 
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.StartDate.Year);
                            break;

                        // Option 0 again, but the range runs from the start date to the end date.
                        case DateTimeFilterType.Timeframe:

                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_DATEFILTEROPTION, 0);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FROMDAY, 
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.StartDate.Day);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FROMMONTH, 
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.StartDate.Month);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FFROMYEAR, 
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.StartDate.Year);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_TODAY,
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.EndDate.Day);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_TOMONTH, 
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.EndDate.Month);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_TOYEAR, 
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.EndDate.Year);
                            break;

                        // Option 1 stores only a count of previous months; the from/to fields are
                        // left untouched.
                        case DateTimeFilterType.NoOfMonths:
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_DATEFILTEROPTION, 1);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PPREVMONTH, 
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.PreviousMonths);
                            break;
                        // Option 2 stores only a count of previous days.
                        case DateTimeFilterType.NoOfDays:

                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_DATEFILTEROPTION, 2);
                            filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_PREVDAY, 
                                windowNewFilter.NewFileFiltersViewModel.DateTimeFilterData.PreviousDays);
                            break;
                    }
                    break;

                case FilterCriteriaListBoxItem.IncludeMinFileSize:
                case FilterCriteriaListBoxItem.IncludeMaxFileSize:

                    if (filterProfile == null)
                    {
                        filterProfile = App.NBEngine.GetCollection(NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_FILTER_SIZE) as NBEngineLib.INBProfile;
                    }
                    // A minimum size maps to 0 and a maximum to 1; MinMaxSize is stored as given
                    // for either.
                    int filterSizeType = windowNewFilter.NewFileFiltersViewModel.Criteria == FilterCriteriaListBoxItem.IncludeMinFileSize ? 0 : 1;

                    filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SZFILTERSIZE, windowNewFilter.NewFileFiltersViewModel.MinMaxSize);
                    filterProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_SIZEFILTERTYPE, filterSizeType);

                    break;
            }

            //the set properties only valid after fileProfile is assigned
            if (filterProfile == null) { return; }

            // Every profile saved here gets standard type None, so LoadFilters later treats it as
            // non-default in both expert and normal mode.
            filterProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_MODIFIED, true);
            filterProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTERNAME, windowNewFilter.NewFileFiltersViewModel.FilterName);
            filterProfile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_STANDARDFILTERTYPE, NBEngineLib.STANDARD_FILTER_TYPE.eStandardFilterTypeNone);
            // The description is read back from the profile after all properties are set and
            // handed to the caller through the ref parameter.
            description = (string)filterProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTERDESC);
            
        }


        /// <summary>
        /// Find file filter profile
        /// </summary>
        /// <param name="findInComFilters">where the search will conduct.
        /// true for COM file filter collection, otherwise for file filter collection
        /// </param>
        /// <param name="profileName">the profile to search</param>
        /// <returns></returns>
        public int FindFileFilterProfile(bool findInComFilters, string profileName)
        {
            // Returns the zero-based index of the first match in the chosen collection, or -1 when
            // the collection is missing or empty or has no match.
            if( findInComFilters)
            {
                if(ComFiltersColl == null) { return -1; }
                for (int i = 0; (ulong)i < ComFiltersColl.GetCount(); i++)
                {
                    NBEngineLib.INBProfile filterProfile = ComFiltersColl.At((ulong)i) as NBEngineLib.INBProfile;
                    if( filterProfile != null)
                    {
                        // A value that is not a string becomes null here and never matches.
                        string strName = filterProfile.GetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_STANDARDFILTERNAME) as string;
                        // string.Equals is ordinal, so the match is case-sensitive.
                        if( profileName.Equals(strName) )
                        {
                            return i;
                        }
                    }
                }
            }
            else
            {
                // Compares against Name, which LoadFilters filled from the same STANDARDFILTERNAME
                // property. After a single load, both search modes therefore give the same index.
                if ( FiltersCollection == null || FiltersCollection.Count == 0) { return -1; }
                for (int i = 0; i < FiltersCollection.Count; i++)
                {
                    if (profileName.Equals(FiltersCollection[i].Name))
                    {
                        return i;
                    }
                }
                
            }
            return -1;
        }
        #endregion Public methods

        #region Constructor and destructor
        
        /// <summary>
        /// Dispode all constructed COM objects
        /// </summary>
        ~FilterData()
        {
            // Dispose(bool) ignores its flag, so the finalizer still releases the COM objects
            // through the setters.
            Dispose(false);
        }
        public void Dispose()
        {
            // Dispose of the managed and unmanaged resources
            Dispose(true);

            // Tell the garbage collector that the object doesn't require any
            // cleanup when collected since Dispose was called explicitly.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Assigning null through each setter releases the held COM object; the same steps run
        /// whether called from Dispose or from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            ComFiltersColl = null;
            BackupFilters = null;
            OldFilters = null;
        }
        #endregion Constructor and destructor
        #endregion Methods

    }
}
