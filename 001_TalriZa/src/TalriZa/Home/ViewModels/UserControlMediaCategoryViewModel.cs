/*
 * Backs a media category panel. The constructor fills CategoryList with six fixed, checked entries
 * that share one image path. ShowListBox toggles whether the list is shown, and each toggle also
 * sets IsRadioChecked to true. Each toggle swaps buttonContent between the show and hide strings,
 * so the button text matches the list state. Setters raise change notifications through
 * OnPropertyChanged from ViewModelBase, so bound views update.
 */
using System.Collections.ObjectModel;

using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using TalriZa.Commands;
using TalriZa.Properties;
using TalriZa.ViewModels;

using TalriZa.Common;

namespace TalriZa.Home.ViewModels
{
    class UserControlMediaCategoryViewModel: ViewModelBase
    {
       
        public UserControlMediaCategoryViewModel()
        {
            // Field initializers run before the constructor body, so _categoryList already exists
            // when these entries are added.
            CategoryList.Add(new CategoryInformation
            {
                IsCheckboxChecked = true,
                DescripInfo = "test",
                ImagePath = "\\Resources\\Images\\Recommended32.png"
            });
            CategoryList.Add(new CategoryInformation
            {
                IsCheckboxChecked = true,
                DescripInfo = "aa",
                ImagePath = "\\Resources\\Images\\Recommended32.png"
            });
            CategoryList.Add(new CategoryInformation
            {
                IsCheckboxChecked = true,
                DescripInfo = "testtesttesttest",
                ImagePath = "\\Resources\\Images\\Recommended32.png"
            });
            CategoryList.Add(new CategoryInformation
            {
                IsCheckboxChecked = true,
                DescripInfo = "test",
                ImagePath = "\\Resources\\Images\\Recommended32.png"
            });
            CategoryList.Add(new CategoryInformation
            {
                IsCheckboxChecked = true,
                DescripInfo = "testtesttest",
                ImagePath = "\\Resources\\Images\\Recommended32.png"
            });
            CategoryList.Add(new CategoryInformation
            {
                IsCheckboxChecked = true,
                DescripInfo = "test",
                ImagePath = "\\Resources\\Images\\Recommended32.png"
            });

           
        }
        /// <summary>
        /// Starts false, so the list begins hidden, which matches the show text that buttonContent
        /// starts with.
        /// </summary>
        private bool _isListVisible;
        public bool IsListVisible
        {
            get { return _isListVisible; }
            set
            {
                // Unlike the other setters, this one notifies even when the value is unchanged.
                _isListVisible = value;
                OnPropertyChanged("IsListVisible"); //Property for visible of the listbox
            }
        }

        /// <summary>
        /// Built once and exposed without a setter; bindings track this single instance, so changes
        /// must go through its items.
        /// </summary>
        private ObservableCollection<CategoryInformation> _categoryList = new ObservableCollection<CategoryInformation>();
        public ObservableCollection<CategoryInformation> CategoryList
        {
            get { return _categoryList; } //CategoryList property
        }

        private bool isChecked;
        public bool IsRadioChecked
        {
            get { return isChecked; }
            set
            {
                // An equal value is ignored, so repeated sets to true raise no further
                // notifications.
                if (value != isChecked)
                {
                    isChecked = value;
                    OnPropertyChanged("IsRadioChecked");
                }
            }
        }

        /// <summary>
        /// Loaded when the instance is built; writes to this public field directly skip the change
        /// notification that the property raises.
        /// </summary>
        public string _buttonContent = UtilityFunctions.LoadString("IDS_SHOWEXCLUDEDCATEGORY");
        public string buttonContent
        {
            get { return _buttonContent; }
            set
            {
                if (value != _buttonContent)
                {
                    _buttonContent = value;
                    OnPropertyChanged("buttonContent");
                }
            }
        }

        private ICommand _showListBox;
        public ICommand ShowListBox
        {
            get
            {
                // Created lazily on first read and then reused, with CanExcute passed as the
                // can-execute check.
                if (_showListBox == null)
                {
                    _showListBox = new DelegateCommand<object>(OnShowListBox, CanExcute);
                }

                return _showListBox;
            }
        }

        private void OnShowListBox(object parameter)
        {
                        
            // Set to true on every click, whichever way the list toggles; nothing in this class
            // sets it back to false.
            IsRadioChecked = true;

            // Example: the list is hidden, so the first click shows it and sets the hide text. A
            // second click takes this branch, restoring the show text and hiding the list.
            if(IsListVisible)
            {
                buttonContent = UtilityFunctions.LoadString("IDS_SHOWEXCLUDEDCATEGORY");
                IsListVisible = false;
            }
            else
            {
                IsListVisible = true ;
                buttonContent = UtilityFunctions.LoadString("IDS_HIDEEXCLUDEDCATEGORY");
            }
        }       
    }
}
