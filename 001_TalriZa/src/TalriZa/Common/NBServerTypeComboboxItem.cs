/*
 * Combo box item that also carries an image path. Both constructors set the inherited properties
 * themselves, so IsRestricted stays false.
 */
using System.Windows.Media;

namespace TalriZa.Common
{
    public class NBServerTypeComboboxItem : NBComboBoxItem
    {
        public NBServerTypeComboboxItem(string Name, object Data, string imagePath)
        {
            this.DisplayName = Name;
            this.ItemData = Data;
            this.ImagePath = imagePath;
        }

        public NBServerTypeComboboxItem(string Name, object Data, ImageSource image)
        {
            this.DisplayName = Name;
            this.ItemData = Data;
            // Stores the image's string form, not the image itself. A null image throws
            // NullReferenceException here.
            this.ImagePath = image.ToString();
        }

        public string ImagePath
        {
            get;
            set;
        }
    }

}
