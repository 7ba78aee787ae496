/*
 * A user control that serves as a window's title bar. Once loaded, it finds and caches the Window
 * hosting it; a left-button press then drags that window, and the click handlers close or minimize
 * it. Until Loaded runs, or when no Window is found, these actions do nothing.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;

namespace UIControls
{
    /// <summary>
    /// WindowHeader.xaml 的交互逻辑
    /// </summary>
    public partial class WindowHeader : UserControl
    {
        public static readonly DependencyProperty HomeCommandProperty =
           DependencyProperty.Register("HomeCommand", typeof(ICommand), typeof(WindowHeader));
         public ICommand HomeCommand
        {
            get { return (ICommand)GetValue(HomeCommandProperty); }
            set { SetValue(HomeCommandProperty, value); }
        }

        /// <summary>
        /// Set only in the Loaded handler and read by the drag, close and minimize handlers.
        /// </summary>
        Window _currentWindow;

        public WindowHeader()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(WindowHeader_Loaded);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(WindowHeader_MouseLeftButtonDown);
        }

        void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be held down, which holds inside this press
            // event.
            if (_currentWindow != null)
                _currentWindow.DragMove();
        }

        void WindowHeader_Loaded(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree until it reaches a Window or the root. GetParent returns
            // null at the root, so a header outside any window leaves the field null.
            DependencyObject parent = VisualTreeHelper.GetParent(this); 
            while (!(parent is Window) && parent!= null) 
            { 
                parent = VisualTreeHelper.GetParent(parent); 
            } 
            _currentWindow = parent as Window;
               
        }
         
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (_currentWindow != null)
                _currentWindow.Close();
        }

        private void btMin_Click(object sender, RoutedEventArgs e)
        {
            if (_currentWindow != null)
                _currentWindow.WindowState = WindowState.Minimized;
        }
    }
}
