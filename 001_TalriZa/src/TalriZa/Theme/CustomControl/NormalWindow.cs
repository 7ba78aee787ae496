using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;

namespace TalriZa.Theme.CustomControl
{
    /// <summary>
    /// Window of the application's theme (NormalWindowStyle): its own title bar, which drags the
    /// window, minimize and close commands for the template's buttons, and Escape to close.
    /// </summary>
    public class NormalWindow : Window
    {
        public ICommand CloseWindowCommand { get; set; }

        public ICommand MinimizeWindowCommand { get; set; }

        public NormalWindow()
        {
            CloseWindowCommand = new DelegateCommand(OnClose, CanExcute);
            MinimizeWindowCommand = new DelegateCommand(OnMinimize, CanExcute);

            InitializeStyle();

            // Template parts exist only after the template has been applied, so the drag handler
            // is hooked up on Loaded rather than in the constructor.
            Loaded += (e, p) => InitializeEvent();
            KeyDown += (e, p) => OnKeyPressed(p.Key);
        }

        private void InitializeStyle()
        {
            Style = (Style)Application.Current.Resources["NormalWindowStyle"];
        }

        private void InitializeEvent()
        {
            var temp = (ControlTemplate)Application.Current.Resources["CustomWindowControlTemplate"];
            // FindName searches the template instance applied to this window.
            var topBorder = (Border)temp.FindName("topborder", this);
            // DragMove needs the left button held down, which this event guarantees.
            topBorder.MouseLeftButtonDown += (e, p) => this.DragMove();
        }

        /// <summary>
        /// Runs for the close button and Escape; derived windows may hide instead of closing.
        /// </summary>
        protected virtual void OnClose()
        {
            Close();
        }

        protected virtual void OnMinimize()
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Receives each key pressed in the window; Escape closes it through OnClose.
        /// </summary>
        protected virtual void OnKeyPressed(object obj)
        {
            if (Key.Escape.Equals(obj))
            {
                OnClose();
            }
        }

        protected bool CanExcute()
        {
            return true;
        }
    }
}
