/*
 * Shows or hides a busy overlay by toggling borderMask's visibility; IsRuning is true only while
 * that element is Visible, and Stop sets it to Collapsed rather than Hidden.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalriZa.Common.Controls
{
    /// <summary>
    /// Interaction logic for UCWaiting.xaml
    /// </summary>
	public partial class UCWaiting : UserControl
	{
		public UCWaiting()
		{
			this.InitializeComponent();
		}

        public bool IsRuning { get { return (borderMask.Visibility == Visibility.Visible); } }

        public void Start()
        {
            if (borderMask.Visibility != Visibility.Visible)
                borderMask.Visibility = Visibility.Visible;
        }

        public void Stop()
        {
            if (borderMask.Visibility != Visibility.Collapsed)
                borderMask.Visibility = Visibility.Collapsed;
        }
	}
}
