/*
 * Hosts the global options popup. The constructor makes a new WindowGlobalOptionsViewModel the
 * DataContext and hands it a reference to this window. On Loaded the view model builds its pages,
 * and each page is shown in its own frame. Cancel disposes that same view model and then closes
 * the window.
 */
using System.Windows;
using System.Windows.Controls;
using TalriZa.Theme.CustomControl;
using TalriZa.Theme;
using TalriZa.GlobalOptions.ViewModels;

namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// Interaction logic for WindowGlobalOptions.xaml
    /// </summary>
    public partial class WindowGlobalOptions : PopupWindow
    {
        #region Constructor

        public WindowGlobalOptions()
        {
            InitializeComponent();

            WindowGlobalOptionsViewModel winGLOptionsViewModel = new WindowGlobalOptionsViewModel();
            DataContext = winGLOptionsViewModel;
            // The view model gets a reference to the same window that now uses it as DataContext.
            winGLOptionsViewModel.View = this;
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// The pages must be created by AddPagesToDictionary before any frame navigates. Otherwise
        /// pageGeneral, pageRemote, pageLiveUpdate and pageFileFilter would not yet be built.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The as cast yields null if DataContext holds another type, and the following call
            // would then throw NullReferenceException.
            WindowGlobalOptionsViewModel viewmodel = DataContext as WindowGlobalOptionsViewModel;
            viewmodel.AddPagesToDictionary();
            frameGlobalOptionGeneral.Navigate(viewmodel.pageGeneral);
            frameGlobalOptionRemote.Navigate(viewmodel.pageRemote);
            frameGlobalOptionLiveUpdate.Navigate(viewmodel.pageLiveUpdate);
            frameGlobalOptionFileFilter.Navigate(viewmodel.pageFileFilter);
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as WindowGlobalOptionsViewModel).Dispose();
            // Close runs after Dispose, so the view model is released while the window is still
            // open.
            this.Close();
        }

        #endregion
    }
}
