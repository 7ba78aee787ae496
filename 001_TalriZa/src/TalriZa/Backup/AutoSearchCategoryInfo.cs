/*
 * Holds the bindable state of one backup search category: its name, kind, display and check flags,
 * three state images, and the file count, byte size and text gathered for it. Every setter except
 * Capacity's raises a change notification, so a bound view updates as soon as a value is assigned.
 * Capacity is written silently and only reaches the view when RefreshCapacity is called, so a task
 * can update it often and refresh the display when it chooses. Reset clears the gathered totals
 * and capacity so the same item can serve a new search.
 */
using System.Windows.Media;

using TalriZa.Common.Extensions;
namespace TalriZa.Backup
{
    public class AutoSearchCategoryInfo : TalriZa.ViewModels.ViewModelBase
    {
        /// <summary>
        /// Reads Name on each access and has no change notification of its own.
        /// </summary>
        public string Title { get { return Name; } }

        private string name = string.Empty;
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        private string description = string.Empty;
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }


        /// <summary>
        /// Both flags start true, so a new category is shown and selected until told otherwise.
        /// </summary>
        private bool isDisplay = true;
        public bool IsDisplay
        {
            get
            {
                return isDisplay;
            }

            set
            {
                isDisplay = value;
                OnPropertyChanged("IsDisplay");
            }
        }

        private bool isChecked = true;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }

            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Unknown is 0, which is also the default of the category field, so an item reads as
        /// Unknown until Category is set.
        /// </summary>
        public enum CategoryType
        {
            Unknown = 0,
            Photo,
            Video,
            Music,
            Document,
        };

        private CategoryType category;
        public CategoryType Category
        {
            get
            {
                return category;
            }

            set
            {
                category = value;
                OnPropertyChanged("Category");
            }
        }

        private ImageSource checkedImage;
        public ImageSource CheckedImage
        {
            get
            {
                return checkedImage;
            }

            set
            {
                checkedImage = value;
                OnPropertyChanged("CheckedImage");
            }
        }

        private ImageSource normalImage;
        public ImageSource NormalImage
        {
            get
            {
                return normalImage;
            }

            set
            {
                normalImage = value;
                OnPropertyChanged("NormalImage");
            }
        }

        private ImageSource hoverImage;
        public ImageSource HoverImage
        {
            get
            {
                return hoverImage;
            }

            set
            {
                hoverImage = value;
                OnPropertyChanged("HoverImage");
            }
        }

        private double capacity;
        public double Capacity
        {
            get
            {
                return capacity;
            }

            // No notification is raised here; assign freely and call RefreshCapacity when the view
            // should catch up.
            set
            {
                capacity = value;
            }
        }

        private string categoryContent = string.Empty;
        public string CategoryContent
        {
            get
            {
                return categoryContent;
            }

            set
            {
                categoryContent = value;
                OnPropertyChanged("CategoryContent");
            }
        }

        private long totalFileCount = 0;
        public long TotalFileCount
        {
            get
            {
                return totalFileCount;
            }

            set
            {
                totalFileCount = value;
                OnPropertyChanged("TotalFileCount");
            }
        }

        private long fileSize = 0;
        public long FileSize
        {
            get
            {
                return fileSize;
            }

            set
            {
                fileSize = value;
                OnPropertyChanged("FileSize");
            }
        }

        public string FormattedFileSize
        {
            get
            {
                // A zero size shows as blank rather than as a formatted zero; any other value goes
                // through the ToFileSize extension.
                if (fileSize == 0)
                    return string.Empty;

                return fileSize.ToFileSize();
            }

        }

        /// <summary>
        /// reset capacity info, caller may need to call RefreshCapacity to update GUI.
        /// </summary>
        public void Reset()
        {
            // Each cleared value goes through its property, so every one except Capacity raises
            // its own notification.
            FileSize = 0;
            TotalFileCount = 0;
            CategoryContent = string.Empty;    
            // file size is not fixed, can't set an fixed process value, so leave it in task
            Capacity = 0.0;
        }

        /// <summary>
        /// Raises the notification that the Capacity setter skips.
        /// </summary>
        public void RefreshCapacity()
        {
            OnPropertyChanged("Capacity");
        }
    }
}
