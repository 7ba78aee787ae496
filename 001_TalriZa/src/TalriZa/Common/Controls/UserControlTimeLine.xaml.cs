using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace TalriZa.Common.Controls
{
    /// <summary>
    /// The backups of the chosen job along a line; a change of the chosen backup
    /// bubbles up as Selector.SelectionChanged.
    /// </summary>
    public partial class UserControlTimeLine : UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(UserControlTimeLine), new UIPropertyMetadata(null));

        public UserControlTimeLine()
        {
            InitializeComponent();
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// The index of the chosen backup; -1 when none is chosen.
        /// </summary>
        public int GetSelectIndex()
        {
            return listBoxTimeLine.SelectedIndex;
        }

        public void SetSelectIndex(int index)
        {
            listBoxTimeLine.SelectedIndex = index;
        }

        /// <summary>
        /// The backups to show along the line.
        /// </summary>
        public void SetTimeLineItemsSource(IEnumerable items)
        {
            ItemsSource = items;
        }
    }
}
