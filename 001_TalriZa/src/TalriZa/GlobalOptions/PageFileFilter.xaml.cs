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

        #region members

        private PageFileFilterViewModel _pageFileFilterViewModel;

        #endregion
    }
}
