using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TalriZa.WindowsAPI;

namespace TalriZa.TaskbarNotification
{
    /// <summary>
    /// The application's icon in the notification area, over the Windows Forms NotifyIcon: it shows
    /// IconSource with ToolTipText, runs DoubleClickCommand on a double click, opens ContextMenu on
    /// a right click and shows balloons. It is shown while Visibility is Visible and until Dispose.
    /// </summary>
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register("IconSource", typeof(ImageSource), typeof(TaskbarIcon),
                new PropertyMetadata(null, (d, e) => ((TaskbarIcon)d).UpdateIcon((ImageSource)e.NewValue)));

        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register("ToolTipText", typeof(string), typeof(TaskbarIcon),
                new PropertyMetadata(string.Empty, (d, e) => ((TaskbarIcon)d).UpdateToolTipText((string)e.NewValue)));

        public static readonly DependencyProperty DoubleClickCommandProperty =
            DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(TaskbarIcon));

        /// <summary>
        /// The notification area shows at most 63 characters of tooltip.
        /// </summary>
        private const int MaxToolTipLength = 63;

        private const int BalloonTimeout = 10000;

        private readonly System.Windows.Forms.NotifyIcon notifyIcon = new System.Windows.Forms.NotifyIcon();

        static TaskbarIcon()
        {
            VisibilityProperty.OverrideMetadata(typeof(TaskbarIcon),
                new PropertyMetadata(Visibility.Visible, (d, e) => ((TaskbarIcon)d).UpdateVisibility()));
        }

        public TaskbarIcon()
        {
            notifyIcon.MouseDoubleClick += NotifyIcon_MouseDoubleClick;
            notifyIcon.MouseUp += NotifyIcon_MouseUp;
            UpdateVisibility();
        }

        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            System.Windows.Forms.ToolTipIcon icon = symbol == BalloonIcon.Warning
                ? System.Windows.Forms.ToolTipIcon.Warning
                : System.Windows.Forms.ToolTipIcon.Info;
            notifyIcon.ShowBalloonTip(BalloonTimeout, title, message, icon);
        }

        /// <summary>
        /// Takes the icon out of the notification area.
        /// </summary>
        public void Dispose()
        {
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
        }

        /// <summary>
        /// A tray icon is not part of any window, so Visibility alone decides whether it shows.
        /// </summary>
        private void UpdateVisibility()
        {
            notifyIcon.Visible = Visibility == Visibility.Visible;
        }

        private void UpdateToolTipText(string text)
        {
            text = text ?? string.Empty;
            notifyIcon.Text = text.Length > MaxToolTipLength ? text.Substring(0, MaxToolTipLength) : text;
        }

        /// <summary>
        /// Any bitmap image is turned into an icon through PNG; other image kinds give no icon.
        /// </summary>
        private void UpdateIcon(ImageSource source)
        {
            System.Drawing.Icon oldIcon = notifyIcon.Icon;
            notifyIcon.Icon = null;
            BitmapSource bitmap = source as BitmapSource;
            if (bitmap != null)
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                using (MemoryStream stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    stream.Position = 0;
                    using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(stream))
                    {
                        IntPtr iconHandle = image.GetHicon();
                        // The clone owns its own handle, so the one made here can be destroyed.
                        notifyIcon.Icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(iconHandle).Clone();
                        User32API.DestroyIcon(iconHandle);
                    }
                }
            }

            if (oldIcon != null)
            {
                oldIcon.Dispose();
            }
        }

        private void NotifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }

            ICommand command = DoubleClickCommand;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        /// <summary>
        /// The menu gets this icon's DataContext and opens at the mouse. Its window is brought to
        /// the foreground, or the menu would stay open after a click elsewhere.
        /// </summary>
        private void NotifyIcon_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ContextMenu menu = ContextMenu;
            if (e.Button != System.Windows.Forms.MouseButtons.Right || menu == null)
            {
                return;
            }

            menu.DataContext = DataContext;
            menu.Placement = PlacementMode.MousePoint;
            menu.IsOpen = true;
            HwndSource menuSource = PresentationSource.FromVisual(menu) as HwndSource;
            if (menuSource != null)
            {
                User32API.SetForegroundWindow(menuSource.Handle);
            }
        }
    }
}
