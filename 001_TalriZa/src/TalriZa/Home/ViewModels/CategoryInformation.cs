/*
 * Category entry with a description and an image path; its checkbox flag raises a change
 * notification only when the value actually changes, so setting an equal value notifies nothing.
 */
using TalriZa.Models;

namespace TalriZa.Home.ViewModels
{
    public class CategoryInformation : ModelBase
    {
        public string DescripInfo { get; set; }
        public string ImagePath { get; set; }
        bool isCheckboxChecked = false;
        public bool IsCheckboxChecked
        {
            get
            {
                return isCheckboxChecked;
            }
            set
            {
                if (value != isCheckboxChecked)
                {
                    isCheckboxChecked = value;
                    this.OnPropertyChanged("IsCheckboxChecked");
                }
            }
        }
    }
}
