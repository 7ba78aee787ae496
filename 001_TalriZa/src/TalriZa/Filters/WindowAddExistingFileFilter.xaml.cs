/*
 * Shows a list of filters loaded into its own FilterData and lets the user copy selected ones into
 * a parent FilterData supplied by the caller. The constructor binds the list view to the local
 * FiltersCollection, loads filters into it, and enables the add button only when at least one
 * filter was loaded. Adding compares each selected filter with the parent's filters and copies
 * only those with no match, adding to both the parent's filter collection and its COM collection.
 * Close and OK both dispose the local data before setting DialogResult.
 */
namespace TalriZa.Filters
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using NBEngineLib;
    using TalriZa.Common;
    using TalriZa.Wizard;
    using TalriZa.Common.Extensions;

    public partial class WindowAddExistingFileFilter : CustomToolWindow, System.IDisposable
    {
        #region Variables

        private bool toolTipsLoaded = false;
        private IWizardHost wizardHost = null;
        private FilterData filterData = new FilterData();
        /// <summary>
        /// The add button copies filters into this; it is set through ParentFilterData, and while
        /// it is null the add button does nothing.
        /// </summary>
        private FilterData parentfilterData = null;
        /// <summary>
        /// Set by a Ctrl key press and cleared only by the next numeric keypad plus; other keys
        /// leave it set.
        /// </summary>
        private bool bUpdateWidth = false;
        #endregion

        #region Properties

        public IWizardHost WizardHost
        {
            get
            {
                return wizardHost;
            }
            set
            {
                wizardHost = value;
            }
        }

        public FilterData ParentFilterData
        {
            set
            {
                parentfilterData = value;
            }
        }
        #endregion

        #region Constructor

        public WindowAddExistingFileFilter()
        {
            InitializeComponent();
            this.listViewNonDefualtExistingFilters.ItemsSource = filterData.FiltersCollection;
            filterData.LoadFilters(false, null);
            if (filterData.FiltersCollection.Count > 0)
            {
                this.buttonAddFileFilter.IsEnabled = true;
            }
        }

        #endregion

        #region EventHandler

        private void windowAddExistingFileFilters_Loaded(object sender, RoutedEventArgs e)
        {
            // The rounded clip is reapplied on every size change so the corners follow the list's
            // new bounds.
            this.listViewNonDefualtExistingFilters.SizeChanged += new SizeChangedEventHandler(listViewNonDefualtExistingFilters_SizeChanged);
            this.listViewNonDefualtExistingFilters.MakeClipRoundCorner();
            // The flag keeps tool tips from being created again if Loaded fires more than once.
            if (!toolTipsLoaded)
            {
                this.LoadToolTips();
            }

            HandleCloseButtonEvent(new RoutedEventHandler(this.buttonClose_Click));
        }

        private void listViewNonDefualtExistingFilters_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.listViewNonDefualtExistingFilters.MakeClipRoundCorner();
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            filterData.Dispose();
            this.DialogResult = false;
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            filterData.Dispose();
            this.DialogResult = true;
        }
        
        private void buttonAddFileFilter_Click(object sender, RoutedEventArgs e)
        {
            if (parentfilterData == null)
            {
                return;
            }
            // Each selected filter is handled on its own, so one already present in the parent
            // does not stop the rest from being copied.
            for (int index = 0; index < this.listViewNonDefualtExistingFilters.SelectedItems.Count; index++)
            {
                bool bFilterFound = false;
                BackupFilter selectedFilter = this.listViewNonDefualtExistingFilters.SelectedItems[index] as BackupFilter;
                for (int indexJ = 0; indexJ < parentfilterData.FiltersCollection.Count; indexJ++)
                {
                    // A filter counts as already present only when Name, Description and IsDefault
                    // all match; any one difference makes it a new entry.
                    if (parentfilterData.FiltersCollection[indexJ].Name == selectedFilter.Name &&
                        parentfilterData.FiltersCollection[indexJ].Description == selectedFilter.Description &&
                        parentfilterData.FiltersCollection[indexJ].IsDefault == selectedFilter.IsDefault)
                    {
                        bFilterFound = true;
                        break;
                    }
                }
                if (!bFilterFound)
                {
                    // The selected item is looked up again in the local collection to get its
                    // index, because ComFiltersColl is read by that same index; the code relies on
                    // the two collections lining up by position.
                    for (int indexJ = 0; indexJ < filterData.FiltersCollection.Count; indexJ++)
                    {
                        if (filterData.FiltersCollection[indexJ].Name == selectedFilter.Name &&
                        filterData.FiltersCollection[indexJ].Description == selectedFilter.Description &&
                        filterData.FiltersCollection[indexJ].IsDefault == selectedFilter.IsDefault)
                        {
                            parentfilterData.FiltersCollection.Add(filterData.FiltersCollection[indexJ]);
                            // At takes an unsigned index, hence the cast from the loop counter.
                            parentfilterData.ComFiltersColl.Add(filterData.ComFiltersColl.At((ulong)indexJ));
                        }
                    }
                }
            }
        }
        #endregion

        #region Private Methods

        public void LoadToolTips()
        {
            toolTipsLoaded = true;
            buttonAddFileFilter.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData ("IDS_TOOLTIP_ADD_FILTER"));
            buttonClose.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData ("IDS_TOOLTIP_CLOSE_BUTTON"));
            listViewNonDefualtExistingFilters.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_EXISTING_FILTERS_LIST"));
        }

        #endregion

        #region Finalizer

        ~WindowAddExistingFileFilter()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Setting the field to null after disposing makes later calls to this method skip the
            // work.
            if (null != this.filterData)
            {
                this.filterData.Dispose();
                this.filterData = null;
            }
        }

        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }
        #endregion

        private void listViewNonDefualtExistingFilters_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl followed by numeric keypad plus sets every column Width to NaN, which WPF
            // treats as auto-size to content; any other key goes to the shared item-selection
            // handler.
            if(Key.LeftCtrl == e.Key || Key.RightCtrl == e.Key)
            {
                this.bUpdateWidth = true;
              
            }
            else if(Key.Add == e.Key && this.bUpdateWidth)
            {
                foreach (var gridViewColumn in this.gridViewExistingFilters.Columns)
                {
                    gridViewColumn.Width=Double.NaN;
                }
                this.bUpdateWidth = false;
            }
            else
            {
                UtilityFunctions.SelectItemOnKeyPress(sender, e);
            }
        }
    }
}
