/*
 * Base window that applies the application's NormalWindowStyle at construction and exposes close
 * and minimize commands for its template to bind to. Dragging is wired only after Loaded, because
 * the named top border exists only once the template has been applied to this window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Ellemex.TalriZa.Commands;

namespace TalriZaUpdate.CustomerControl
{
    /// <summary>
    /// NormalWindow class.
    /// derived from Window, supply some common actoins
    /// </summary>
    public class NormalWindow : Window
    {
        public ICommand CloseWindowCommand { get; set; }

        public ICommand MinimizeWindowCommand { get; set; }

        /// <summary>
        /// Intialize this instance of type NormalWindow
        /// </summary>
        public NormalWindow()
        {
            CloseWindowCommand = new DelegateCommand(OnClose, CanExcute);
            MinimizeWindowCommand = new DelegateCommand(OnMinimize, CanExcute);

            InitializeStyle();

            Loaded += (e, p) => InitializeEvent(); 
        }

        private void InitializeStyle()
        {
            Style = (Style)Application.Current.Resources["NormalWindowStyle"];
        }

        private void InitializeEvent()
        {
            var temp = (ControlTemplate)Application.Current.Resources["CustomWindowControlTemplate"];
            // FindName resolves the part inside this window's applied template, so the window must
            // actually be using CustomWindowControlTemplate; pressing the left mouse button on
            // that border starts DragMove.
            var topBorder = (Border)temp.FindName("topborder", this);
            topBorder.MouseLeftButtonDown += (e, p) => this.DragMove();
        }


        protected virtual void OnClose()
        {
            Close();
        }

        protected virtual void OnMinimize()
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Always true, so both commands stay enabled.
        /// </summary>
        protected bool CanExcute()
        {
            return true;
        }

    }
}
