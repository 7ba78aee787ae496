using System.Windows;
using System.Windows.Controls;
using TalriZa.GlobalOptions.ViewModels;

namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// Interaction logic for PageFileFilter.xaml
    /// </summary>
    public partial class PageFileFilter : Page
    {
        #region viewmodel instance

        /// <summary>
        /// Exposes the same instance the XAML created, so callers share the page's binding source.
        /// </summary>
        public PageFileFilterViewModel PageFileFilterViewModel
        {
            get { return _pageFileFilterViewModel; }
        }

        #endregion

        #region construction
        public PageFileFilter()
        {
            InitializeComponent();
            // The view model comes from the XAML Page.DataContext, which exists only after
            // InitializeComponent; before that this cast would yield null and the next line would
            // throw.
            _pageFileFilterViewModel = this.DataContext as PageFileFilterViewModel;
            _pageFileFilterViewModel.View = this; //set the model's View
        }
        #endregion

        /// <summary>
        /// The list's SingleEventCommand serves the double-click, so the selection change, which
        /// enables Edit and Remove for the selected filter, reaches its command here.
        /// </summary>
        private void listViewExistingFilters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _pageFileFilterViewModel.SelectionChanged.Execute(null);
        }

        #region members

        private PageFileFilterViewModel _pageFileFilterViewModel;

        #endregion
    }
}
