/*
 * Bindable menu entry holding a header, a command and its parameter, an optional description, an
 * icon, a license image and a sub-menu. Constructors chain from the private parameterless one,
 * each adding fields, and the icon variants turn resource keys into Image controls. IsEnabled is
 * computed on every read rather than stored.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TalriZa.Common;
using System.Windows.Media;

namespace TalriZa.ViewModels
{
    public class MenuItemViewModel : ViewModelBase
    {
        public string Header
        {
            get;
            set;
        }

        public ICommand Command
        {
            get;
            set;
        }

        public object CommandParameter
        {
            get;
            set;
        }



        public string Description { get; set; }

        public System.Windows.Controls.Image Icon { get; set;}
    
        /// <summary>
        /// Only the item whose header equals the string loaded for IDS_GET_STARTED depends on
        /// state: it asks the engine whether the network is alive, passing the main window handle,
        /// and caches the answer on the App. Every other item is always enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (Header.Equals(UtilityFunctions.LoadString("IDS_GET_STARTED")))
                {
                    TalriZa.App app = Ellemex.Framework.Wpf.EllemexApplication.Current as TalriZa.App;
                    System.IntPtr hMainWnd = new System.Windows.Interop.WindowInteropHelper(Ellemex.Framework.Wpf.EllemexApplication.Current.MainWindow).Handle;
                    // When the current application is not the TalriZa App, the Get Started item
                    // reports disabled.
                    if (app != null)
                    {
                        app.IsNetWorkAlive = TalriZa.App.NBEngine.IsNetworkAlive(hMainWnd.ToInt32());
                        return app.IsNetWorkAlive;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
        }
        private System.Windows.Controls.Image _licenseImage;
        public System.Windows.Controls.Image LicenseImage
        {
            get { return _licenseImage; }
            set { _licenseImage = value; }
        }
        public ObservableCollection<MenuItemViewModel> SubItems
        {
            get;
            private set;
        }

        /// <summary>
        /// Sets a new Sub-Menu
        /// </summary>
        public void SetSubMenu(IList<MenuItemViewModel> subMenu)
        {
            // The list is copied into a new collection, so later changes to the caller's list
            // don't show in the menu; null removes the sub-menu.
            if (subMenu == null)
                SubItems = null;
            else
                SubItems = new ObservableCollection<MenuItemViewModel>(subMenu);

            //We need to notify the property change, because the notification occurs BEFORE the Sub-Items are set
            OnPropertyChanged("SubItems");

        }
        /// <summary>
        /// Create the Menu items and Submenu Items
        /// </summary>
        public MenuItemViewModel(string header, ICommand command)
            : this()
        {
            this.Header = header;
            this.Command = command;
        }

        public MenuItemViewModel(string header, ICommand command, object parameter) : this(header, command)
        {
            CommandParameter = parameter;
        }

        /// <summary>
        /// The icon source is whatever resource the key names, cast to ImageSource; a resource of
        /// any other type leaves Source null.
        /// </summary>
        public MenuItemViewModel(string header, ICommand command, string description, string iconResourceKey, object parameter)
            : this(header, command, parameter)
        {
            this.Description = description;
            Icon = new System.Windows.Controls.Image();
            Icon.Source = UtilityFunctions.LoadResource(iconResourceKey) as ImageSource;
        }

        /// <summary>
        /// Same as the icon constructor, plus a second Image built the same way from the license
        /// key.
        /// </summary>
        public MenuItemViewModel(string header, ICommand command, string description, string iconResourceKey,string licenseImageKey ,object parameter)
            : this(header, command, parameter)
        {
            this.Description = description;
            Icon = new System.Windows.Controls.Image();
            Icon.Source = UtilityFunctions.LoadResource(iconResourceKey) as ImageSource;
            LicenseImage = new System.Windows.Controls.Image();
            LicenseImage.Source = UtilityFunctions.LoadResource(licenseImageKey) as ImageSource;
        }

        /// <summary>
        /// Private so callers must supply at least a header and a command; SubItems stays null
        /// until SetSubMenu is called.
        /// </summary>
        private MenuItemViewModel() { }

    }
}
