/*
 * Shows a WPF page whose data context is a NavigationPageViewModel, built from the page itself and
 * the navigation service of its inner frame. Both Dispose() and the finalizer call Dispose(bool),
 * which currently does no cleanup.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using TalriZa.Commands;
using TalriZa.Common;
using TalriZa.Models;
using TalriZa.ViewModels;
using TalriZa.Wrapper.NBBridge;
using NBEngineLib;

using Ellemex.TalriZa.Navigation;

using Path = System.Windows.Shapes.Path;
using Keys = System.Windows.Forms.Keys;

namespace Ellemex.TalriZa.Navigation
{
    /// <summary>
    /// Interaction logic for NavigationPage.xaml
    /// </summary>
    public partial class NavigationPage : Page, IDisposable
    {
        public NavigationPage()
        {
            InitializeComponent();

            // This must come after InitializeComponent, because frameHomePages is a XAML-named
            // element and stays null until that call has run.
            this.DataContext = new NavigationPageViewModel(this, this.frameHomePages.NavigationService);
        }

        ~NavigationPage()
        {
            Dispose(false);
        }

        #region Implementation of IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean isDisposing)
        {

        }
        #endregion
    }
}
