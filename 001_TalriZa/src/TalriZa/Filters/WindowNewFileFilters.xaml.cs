using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using TalriZa.Commands;
using TalriZa.Common;
using TalriZa.Filters.ViewModels;

namespace TalriZa.Filters
{
    /// <summary>
    /// This class contains logic related to WindowNewFileFilters.xaml
    /// </summary>
    public partial class WindowNewFileFilters : CustomToolWindow
    {
        private WindowNewFileFiltersViewModel _newFileFiltersViewModel;
        /// <summary>
        /// Starts true, so the first layout passes can select the criterion. Cleared once the
        /// selection is made.
        /// </summary>
        private bool _isLoaded = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public WindowNewFileFilters(bool isModifyExisting)
        {
            InitializeComponent();

            _newFileFiltersViewModel = 
                new WindowNewFileFiltersViewModel(
                    isModifyExisting, 
                    true, 
                    FilterCriteriaListBoxItem.IncludeMinFileSize,
                    this);

            // Set after the view model exists, so the XAML bindings resolve against it.
            DataContext = _newFileFiltersViewModel;
        }

        /// <summary>
        /// NewFileFiltersViewModel property
        /// </summary>
        public WindowNewFileFiltersViewModel NewFileFiltersViewModel 
        { 
            get { return _newFileFiltersViewModel; }
        }

        /// <summary>
        /// DoModal of the window
        /// </summary>
        public bool? DoModal()
        {
            // With the default opener, the save options stack panel (registry or job) is hidden.
            if (NewFileFiltersViewModel.OpenedBy == default(FilterOwner))
            {
                NewFileFiltersViewModel.StackPanelVisibility = Visibility.Collapsed;
            }
            else
            {
                NewFileFiltersViewModel.StackPanelVisibility = Visibility.Visible;
            }

            bool? retval;
            retval = ShowDialog();
            // Copied after the dialog closes whatever the result, so Cancel also copies the typed
            // text into FilterName.
            NewFileFiltersViewModel.FilterName = NewFileFiltersViewModel.TextBoxFilterNameText;

            return retval;
        }

        /// <summary>
        /// Handles the Click event of the buttonCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Instance containing the event data.</param>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window, and ShowDialog returns false.
            DialogResult = false;
        }

        /// <summary>
        /// An element takes one command through SingleEventCommand. These second events of the
        /// criterion editors run the view model's commands the same way.
        /// </summary>
        private void hyperLinkFileTypeFilter_KeyDown(object sender, KeyEventArgs e)
        {
            NewFileFiltersViewModel.FileTypeFilterKeyDownCmd.Execute(new EventParameters(sender, e));
        }

        private void hyperLinkDateTimeFilter_KeyDown(object sender, KeyEventArgs e)
        {
            NewFileFiltersViewModel.DateTimeFilterKeyDownCmd.Execute(new EventParameters(sender, e));
        }

        private void textBoxFileSize_Loaded(object sender, RoutedEventArgs e)
        {
            NewFileFiltersViewModel.FileSizeLoadedCommand.Execute(new EventParameters(sender, e));
        }

        private void radioButtonSaveInReg_Unchecked(object sender, RoutedEventArgs e)
        {
            NewFileFiltersViewModel.UncheckedCommand.Execute(new EventParameters(sender, e));
        }

        /// <summary>
        /// Handles the LayoutUpdated event of the listBoxFilterCriteria control.
        /// Used to select the criteria from the list box 
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Instance containing the event data.</param>
        /// <remarks>listBox.SelectedIndex does not work until LayoutUpdated Event is raised
        /// see http://msdn.microsoft.com/en-us/library/bb613579.aspx for more info</remarks>
        void listBoxFilterCriteria_LayoutUpdated(object sender, EventArgs e)
        {
            //Only for initial laod
            //Note: _isLoaded was inroduced because didnt find another event to intercept 
            //      the 'ToString' format so that AddLaodString can be applied for
            //      installer language support. Better option to stop performing the
            //      functio on layout updated needed to be researched

            if (_isLoaded)
            {
                // Runs on every layout pass until the flag clears. The selection is applied only
                // once the list holds an item at the criterion's index. With fewer items, the
                // selection waits for a later pass.
                if (listBoxFilterCriteria.Items.Count > (int)this.NewFileFiltersViewModel.SelectedCriteria)
                {
                    this.NewFileFiltersViewModel.Criteria = this.NewFileFiltersViewModel.SelectedCriteria;
                    // The enum value is used as the list position. This holds only while the list
                    // order matches the enum order.
                    listBoxFilterCriteria.SelectedIndex = (int)this.NewFileFiltersViewModel.Criteria;
                    //scroll to the item
                    listBoxFilterCriteria.ScrollIntoView(listBoxFilterCriteria.SelectedItem);
                    //stop the LayoutUpdate Event now
                    _isLoaded = false;
                }

                //NFXBR-2948 criteria names are not loaded for different locale
                //The listbox items are updated after the window has loaded
                //Load the locale strings again
                if (listBoxFilterCriteria.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    // Each pass while the flag is set, re-applies the localized name as the
                    // automation name of every generated container. The text for a criterion is
                    // read from its XML item.
                    for (int count = 0; count < listBoxFilterCriteria.Items.Count; count++)
                    {
                        DependencyObject lbContainer = listBoxFilterCriteria.ItemContainerGenerator.ContainerFromIndex(count);
                        // A container can be null for an index that has not been realized; that
                        // item keeps its current name.
                        if (lbContainer != null)
                        {
                            XmlElement xmlCriteria = listBoxFilterCriteria.Items[count] as XmlElement;
                            string name = string.Empty;
                            if (xmlCriteria != null)
                            {
                                name = xmlCriteria.GetAttribute("Name");
                            }

                            // Items with no "Name" attribute, or ones that are not XmlElement,
                            // keep their current name.
                            if (!string.IsNullOrEmpty(name))
                            {
                                name = UtilityFunctions.LoadString(name);
                                System.Windows.Automation.AutomationProperties.SetName(lbContainer, name);
                            }
                        }
                    }
                }
            }
        }
    }
}
