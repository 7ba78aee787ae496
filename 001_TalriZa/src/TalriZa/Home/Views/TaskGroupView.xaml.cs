/*
 * A WPF control with three dependency properties, Header, Icon and Content, so each can be bound
 * or styled. The CLR wrappers only call GetValue and SetValue. The ContentProperty attribute sends
 * child XAML content to Content, and the constructor loads the paired markup.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace TalriZa.Home.Views
{
    [ContentProperty("Content")]
    public partial class TaskGroupView : Control
    {
        /// <summary>
        /// Registered without metadata, so the default value is null and there is no change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(FrameworkElement), typeof(TaskGroupView));

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(ImageSource), typeof(TaskGroupView));

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(FrameworkElement), typeof(TaskGroupView));

        public FrameworkElement Header
        {
            get { return (FrameworkElement)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Typed as FrameworkElement, so a value assigned here must be an element, not plain text.
        /// </summary>
        public FrameworkElement Content
        {
            get { return (FrameworkElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public TaskGroupView()
        {
            // Loads the paired XAML; the control's parts are not built until this runs.
            InitializeComponent();
        }
    }
}
