using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using TalriZa.ViewModels;

namespace TalriZa.Controls
{
    /// <summary>
    /// An entry of the header's menus: its text, icon and command, and the entries of its submenu.
    /// </summary>
    public class MenuItem : ViewModelBase
    {
        private string header;
        private ImageSource icon;
        private ICommand command;
        private object commandParameter;
        private readonly ObservableCollection<MenuItem> subItems = new ObservableCollection<MenuItem>();

        public string Header
        {
            get { return header; }
            set
            {
                header = value;
                OnPropertyChanged("Header");
            }
        }

        public ImageSource Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public ICommand Command
        {
            get { return command; }
            set
            {
                command = value;
                OnPropertyChanged("Command");
            }
        }

        public object CommandParameter
        {
            get { return commandParameter; }
            set
            {
                commandParameter = value;
                OnPropertyChanged("CommandParameter");
            }
        }

        /// <summary>
        /// The submenu; empty for a plain entry. The collection stays the same, so bindings to it
        /// follow SetSubMenu.
        /// </summary>
        public ObservableCollection<MenuItem> SubItems
        {
            get { return subItems; }
        }

        /// <summary>
        /// Replaces the submenu by the given entries; null empties it.
        /// </summary>
        public void SetSubMenu(IList<MenuItem> subMenu)
        {
            subItems.Clear();
            if (subMenu != null)
            {
                foreach (MenuItem item in subMenu)
                {
                    subItems.Add(item);
                }
            }
        }
    }
}
