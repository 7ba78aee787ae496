/*
 * Holds one file extension's icon, name and type, and calls the inherited OnPropertyChanged with
 * the property's name each time a property is set; ToString gives the name.
 */
using System.Windows.Media;
using TalriZa.Models;

namespace TalriZa.Filters.Models
{
    public class FileExtension : ModelBase
    {
        private ImageSource _fileIcon;
        public ImageSource FileIcon
        {
            get { return _fileIcon; }
            set
            {
                _fileIcon = value;
                // Raised on every set, even when the new value equals the old one, since no
                // comparison is made.
                OnPropertyChanged("FileIcon");
            }
        }

        private string _extensionName;
        public string ExtensionName                                             
        {
            get { return _extensionName; }
            set
            {
                _extensionName = value;
                OnPropertyChanged("ExtensionName");
            }
        }

        private string _extensionType;
        public string ExtensionType
        {
            get { return _extensionType; }
            set
            {
                _extensionType = value;
                OnPropertyChanged("ExtensionType");
            }
        }

        /// <summary>
        /// Yields null when ExtensionName was never set.
        /// </summary>
        public override string ToString()
        {
            return ExtensionName;
        }
    }
}
