/*
 * Code-behind for a WPF user control that exposes three bool dependency properties, so that XAML,
 * bindings, styles or triggers can set them and react to changes. Each CLR property is a thin
 * wrapper over GetValue and SetValue on its static registration.
 */
using System.Windows;
using System.Windows.Controls;
using TalriZa.Common;
namespace TalriZa.Home
{
    /// <summary>
    /// Interaction logic for UserControlShortCutHomePanel.xaml
    /// </summary>
    public partial class UserControlShortCutHomePanel : UserControl
    {
        #region Data
        /// <summary>
        /// The registered name "IsExpressEnable" must match the CLR wrapper's name so XAML and
        /// bindings resolve to this property. Because no metadata is passed, its default is false,
        /// the default value for bool.
        /// </summary>
        public static readonly DependencyProperty ExpressEnableProperty =
        DependencyProperty.Register("IsExpressEnable", typeof(bool),
        typeof(UserControlShortCutHomePanel));
        public static readonly DependencyProperty RescueAgentEnableProperty =
        DependencyProperty.Register("IsRescueAgentEnable", typeof(bool),
        typeof(UserControlShortCutHomePanel));
        /// <summary>
        /// This is the only one of the three registrations that supplies explicit
        /// UIPropertyMetadata, set to false, so its effective default is the same as the other two.
        /// </summary>
        public static readonly DependencyProperty IsShowDetailProperty =
        DependencyProperty.Register("IsShowDetail", typeof(bool),
        typeof(UserControlShortCutHomePanel), new UIPropertyMetadata(false));
        #endregion // Data
        public UserControlShortCutHomePanel()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Keep these wrappers to plain GetValue and SetValue calls, because the XAML loader and
        /// bindings set dependency properties directly and skip any extra code placed here.
        /// </summary>
        public bool IsExpressEnable
        {
            get { return (bool)GetValue(ExpressEnableProperty); }
            set { SetValue(ExpressEnableProperty, value); }
        }

        public bool IsRescueAgentEnable
        {
            get { return (bool)GetValue(RescueAgentEnableProperty); }
            set { SetValue(RescueAgentEnableProperty, value); }
        }
        public bool IsShowDetail
        {
            get { return (bool)GetValue(IsShowDetailProperty); }
            set { SetValue(IsShowDetailProperty, value); }
        }
    }
}
