/*
 * Backs the general options page. The constructor loads the stored update-check and shell context
 * menu preferences into two checkboxes, then uses NBEngine license checks to hide or restrict
 * them. SaveData writes both checkbox states back to NBPreferences. The isDataBeingLoaded flag
 * stays true through LoadData, so the checkbox handler ignores the values LoadData assigns. After
 * that, checking a box reruns a license check, which either reverts the box or enables the global
 * options OK button. RemoteItem is a separate, plain holder of an item's display fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TalriZa.Common;
using System.Windows.Input;

namespace TalriZa.GlobalOptions
{
    /// <summary>
    /// Mutable holder with no validation. Size is a string, not a number, and ToString returns
    /// Name, so controls that fall back to ToString show the name.
    /// </summary>
    public class RemoteItem
    {
        bool isDirectory;
        string name;
        string size;
        string type;
        string toolTip;
        string permissions;
        string owner;
        DateTime modifiedDateTime;
        ImageSource icon;

        public bool IsDirectory
        {
            get { return isDirectory; }
            set { isDirectory = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public override string ToString()
        {
            // Returns null if Name was never set.
            return this.Name;
        }

        public string Size
        {
            get { return size; }
            set { size = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value; }
        }

        public string Permissions
        {
            get { return permissions; }
            set { permissions = value; }
        }

        public string Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        public DateTime ModifiedDateTime
        {
            get { return modifiedDateTime; }
            set { modifiedDateTime = value; }
        }

        public ImageSource Icon
        {
            get { return icon; }
            set { icon = value; }
        }
    }

    /// <summary>
    /// Interaction logic for PageGeneral.xaml
    /// </summary>
    public partial class PageGeneral : Page
    {
        #region Variables And Properties
        /// <summary>
        /// Defaults to false. In this code it is set to true only in the constructor, when the
        /// context-menu feature passes the NB_FEATURE_USAGE_NOT_AVAILABLE check and the
        /// NB_FEATURE_USAGE_NOT_VA2 check also returns true.
        /// </summary>
        public static readonly DependencyProperty IsExplorerContextMenuRestrictedProperty =
            DependencyProperty.Register("IsExplorerContextMenuRestricted", typeof(bool), typeof(PageGeneral),
                new UIPropertyMetadata(false));
        public bool IsExplorerContextMenuRestricted
        {
            get { return (bool)GetValue(IsExplorerContextMenuRestrictedProperty); }
            set { SetValue(IsExplorerContextMenuRestrictedProperty, value); }
        }
        /// <summary>
        /// Starts true so that the Checked handler ignores IsChecked changes made by LoadData. The
        /// constructor clears it once loading is done.
        /// </summary>
        bool isDataBeingLoaded = true;
        #endregion

        #region Default Functions
        public PageGeneral()
        {
            InitializeComponent();

            if (!isDataBeingLoaded)
                return;
            // Order matters here: LoadData runs while isDataBeingLoaded is still true, and before
            // the license checks below adjust checkbox visibility.
            LoadData();
            isDataBeingLoaded = false;
            LoadToolTips();

            // If the context-menu feature fails the NB_FEATURE_USAGE_NOT_AVAILABLE check, its
            // checkbox is hidden. Otherwise, a true NB_FEATURE_USAGE_NOT_VA2 result leaves the
            // checkbox visible but sets IsExplorerContextMenuRestricted.
            if (!App.NBEngine.IsFeatureAllowed(
                NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LICENSE_LIMITATION_TYPE_ADD_IN_CONTEXT_MENU,
                NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_NOT_AVAILABLE))
                this.checkBoxEnableShell.Visibility = Visibility.Collapsed;
            else if (App.NBEngine.IsFeatureAllowed(
                NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LICENSE_LIMITATION_TYPE_ADD_IN_CONTEXT_MENU,
                NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_NOT_VA2))
                this.IsExplorerContextMenuRestricted = true;

            // When the auto-update feature fails the NB_FEATURE_USAGE_NOT_AVAILABLE check, both
            // the checkbox and its description text are hidden.
            if (!App.NBEngine.IsFeatureAllowed(
                NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LICENSE_LIMITATION_TYPE_AUTO_UPDATE,
                NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_NOT_AVAILABLE))
            {
                this.checkBoxCheckUpdates.Visibility = Visibility.Collapsed;
                this.textBlockDescription.Visibility = Visibility.Collapsed;
            }
        }

        void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region PageGeneral Implementaion
        /// <summary>
        /// Returns true whenever no COMException or ArgumentNullException occurs, including when
        /// NBPreferences is null and nothing is loaded. Those two exceptions yield false, and any
        /// other exception propagates to the caller.
        /// </summary>
        public bool LoadData()
        {
            try
            {
                if (App.NBPreferences != null)
                {
                    this.checkBoxCheckUpdates.IsChecked = (bool?)App.NBPreferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_CHECK_FOR_UPDATES);
                    // The shell checkbox takes the stored preference only if it is visible and the
                    // NB_FEATURE_USAGE_NOT_VA2 check returns false. In every other case it is
                    // forced to unchecked.
                    if (this.checkBoxEnableShell.Visibility == Visibility.Visible)
                    {
                        if (!App.NBEngine.IsFeatureAllowed(
                            NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LICENSE_LIMITATION_TYPE_ADD_IN_CONTEXT_MENU,
                            NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_NOT_VA2))
                            this.checkBoxEnableShell.IsChecked = (bool?)App.NBPreferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_ENABLE_FILE_EXPLORER_CONTEXT_MENU);
                        else this.checkBoxEnableShell.IsChecked = false;
                    }
                    else this.checkBoxEnableShell.IsChecked = false;
                }
                return true;
            }
            catch (System.Runtime.InteropServices.COMException) { }
            catch (ArgumentNullException) { }
            return false;
        }

        /// <summary>
        /// Writes both nullable IsChecked values whatever their visibility, so a hidden checkbox
        /// still saves its current state. The return value follows the same rules as LoadData.
        /// </summary>
        public bool SaveData()
        {
            try
            {
                if (App.NBPreferences != null)
                {
                    App.NBPreferences.SetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_CHECK_FOR_UPDATES,
                                                this.checkBoxCheckUpdates.IsChecked);
                    App.NBPreferences.SetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_ENABLE_FILE_EXPLORER_CONTEXT_MENU,
                                                this.checkBoxEnableShell.IsChecked);
                }
                return true;
            }
            catch (System.Runtime.InteropServices.COMException) { }
            catch (ArgumentNullException) { }
            return false;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Does nothing during the initial load. The sender is identified by its Name, so one
        /// handler can serve both checkboxes. A newly checked box whose feature fails the
        /// NB_FEATURE_USAGE_ALLOWED check is set back to unchecked, and the OK button is left as it
        /// was.
        /// </summary>
        private void checkBoxCheckUpdates_Checked(object sender, RoutedEventArgs e)
        {
            if (!isDataBeingLoaded)
            {
                CheckBox checkBox = sender as CheckBox;
                // When the sender is not a CheckBox, or its IsChecked is not true, no license
                // check runs and the OK button is enabled directly.
                if (checkBox != null && checkBox.IsChecked == true)
                {
                    if (checkBox.Name == "checkBoxEnableShell")
                    {
                        if (!App.NBEngine.IsFeatureAllowed(
                            NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LICENSE_LIMITATION_TYPE_ADD_IN_CONTEXT_MENU,
                            NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ALLOWED))
                        {
                            checkBox.IsChecked = false;
                            return;
                        }
                    }
                    else if (checkBox.Name == "checkBoxCheckUpdates")
                    {
                        if (!App.NBEngine.IsFeatureAllowed(
                            NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LICENSE_LIMITATION_TYPE_AUTO_UPDATE,
                            NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ALLOWED))
                        {
                            checkBox.IsChecked = false;
                            return;
                        }
                    }
                }
                UtilityFunctions.EnableWindowGlobalOptionsOkButton(true, this);
            }
        }

        private void LoadToolTips()
        {
            // Only checkBoxEnableShell receives a tooltip here, built from a resource key.
            checkBoxEnableShell.ToolTip = UtilityFunctions.CreateTooltip(
                new ToolTipData("IDS_TOOLTIP_ADD_IN_CONTEXT_MENU"));
        }

        private void imageLicenseButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The return value of IsFeatureAllowed is discarded, so this handler relies only on
            // whatever the call itself does.
            App.NBEngine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LICENSE_LIMITATION_TYPE_ADD_IN_CONTEXT_MENU,
                NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ALLOWED);
        }
        #endregion

    }
}
