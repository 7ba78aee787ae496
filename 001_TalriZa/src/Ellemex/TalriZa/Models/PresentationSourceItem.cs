using System.Windows.Media;
using TalriZa.Models;

namespace Ellemex.TalriZa.Models
{
    /// <summary>
    /// One choice shown as a picture button (a schedule, a compression level, a day...): the value
    /// it stands for, its caption, its pictures and its state. Changes are announced to bindings.
    /// </summary>
    public class PresentationSourceItem : ModelBase
    {
        private string title;
        private ImageSource image;
        private ImageSource imagePressed;
        private bool isChecked;
        private bool isEnable = true;
        private bool isProFeature;
        private string tooltip;

        public PresentationSourceItem(object id)
        {
            ID = id;
        }

        public PresentationSourceItem(object id, string title)
            : this(id)
        {
            this.title = title;
        }

        /// <summary>
        /// The value the choice stands for.
        /// </summary>
        public object ID { get; private set; }

        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged("Title"); }
        }

        public ImageSource Image
        {
            get { return image; }
            set { image = value; OnPropertyChanged("Image"); }
        }

        /// <summary>
        /// The picture shown while the choice is checked.
        /// </summary>
        public ImageSource ImagePressed
        {
            get { return imagePressed; }
            set { imagePressed = value; OnPropertyChanged("ImagePressed"); }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        public bool IsEnable
        {
            get { return isEnable; }
            set { isEnable = value; OnPropertyChanged("IsEnable"); }
        }

        /// <summary>
        /// Tells why the choice is not available.
        /// </summary>
        public string Tooltip
        {
            get { return tooltip; }
            set { tooltip = value; OnPropertyChanged("Tooltip"); }
        }

        /// <summary>
        /// The choice needs a paid edition.
        /// </summary>
        public bool IsProFeature
        {
            get { return isProFeature; }
            set { isProFeature = value; OnPropertyChanged("IsProFeature"); }
        }
    }
}
