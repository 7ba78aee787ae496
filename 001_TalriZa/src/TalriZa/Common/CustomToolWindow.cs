/*
 * Adds handling for the title-bar close button of a tool window. After loading it finds the
 * button, gives it a tooltip and, by default, binds its IsEnabled to a data property. The Loaded
 * handler fills CloseButton, and HandleCloseButtonEvent depends on it, so a click handler passed
 * in before that, while CloseButton is still null, is not attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TalriZa.Common
{
    public class CustomToolWindow : Ellemex.Framework.UXLibrary.Controls.ToolWindow
    {
        public Button CloseButton
        {
            get;
            set;
        }
        /// <summary>
        /// The default is false. Setting it true stops the Loaded handler from binding the close
        /// button's IsEnabled, so the caller can call HandleCloseButtonBinding with its own path.
        /// </summary>
        public static readonly DependencyProperty IsSpecialBindProperty = DependencyProperty.Register(
           "IsSpecialBind", typeof(Boolean), typeof(CustomToolWindow), new UIPropertyMetadata()
        );
        #region IsSpecialBind
        public bool IsSpecialBind
        {
            get { return (bool)GetValue(IsSpecialBindProperty); }
            set { SetValue(IsSpecialBindProperty, value); }

        }
        #endregion
        public CustomToolWindow()
        {
            this.Loaded += new RoutedEventHandler(CustomToolWindow_Loaded);
        }
        void CustomToolWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The button is looked up in the template found as the resource named
            // ToolWindowTemplate, with this window as the templated parent. If that resource is
            // missing, CloseButton keeps whatever value it already had.
            ControlTemplate theControlTemplate = this.TryFindResource("ToolWindowTemplate") as ControlTemplate;
            if (theControlTemplate != null)
            {
                CloseButton = theControlTemplate.FindName("PART_TitleCloseButton", this) as Button;
            }
            if (CloseButton != null)
            {
                CloseButton.ToolTip = UtilityFunctions.CreateTooltip(new ToolTipData("IDS_TOOLTIP_CLOSE_BUTTON"));
                if (!IsCloseButtonHidden && !IsSpecialBind)
                {
                    HandleCloseButtonBinding("IsEnabled");
                }
            }

        }
        public void HandleCloseButtonEvent(RoutedEventHandler close)
        {
            if (CloseButton != null)
            {
                CloseButton.Click += new RoutedEventHandler(close);
            }
        }
        public void HandleCloseButtonBinding(String path)
        {
            // Unlike the Loaded handler, this looks the button up in the window's applied
            // Template. The path resolves against the button's DataContext, and TwoWay with
            // PropertyChanged writes each IsEnabled change straight back to the source.
            Button closeButton = this.Template.FindName("PART_TitleCloseButton", this) as Button;
            if (closeButton != null)
            {
                Binding IskViewVisibilityBinding = new Binding(path);
                IskViewVisibilityBinding.Mode = BindingMode.TwoWay;
                IskViewVisibilityBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                closeButton.SetBinding(Button.IsEnabledProperty, IskViewVisibilityBinding);
            }
        }
    }
}
