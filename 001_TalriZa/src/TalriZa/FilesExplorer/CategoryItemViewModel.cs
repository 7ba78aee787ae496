/*
 * Holds one category entry for a list: its category value, selection flag and icon, plus a display
 * name that falls back to the category's enum name when no name is set.
 */
using System.ComponentModel;
using System.Windows.Media;

using TalriZa.MediaLib;

namespace TalriZa.FilesExplorer
{
    public class CategoryItemViewModel
    {
        private string displayName;
        
        public CategoryType Category { get; set; }
        public bool IsSelected { get; set; }
        public ImageSource Icon { get; set; }

        public string DisplayName
        {
            get 
            {
                // Both null and empty fall back here, so clearing the name shows the category text
                // again.
                if (string.IsNullOrEmpty(displayName))
                {
                    return Category.ToString();
                }

                return displayName;
            }
            set
            {
                if (value != displayName)
                {
                    displayName = value;
                }
            }
        }
    }
}
