using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UIControls
{
    /// <summary>
    /// One step of a Shield. Its template is expected to choose among the three images by
    /// LevelItemState.
    /// </summary>
    public class LevelItem : Control
    {
        #region Dependency Properties
        #region Image properties
        public static readonly DependencyProperty HighlightImageProperty =
        DependencyProperty.Register("HighlightImage",
        typeof(ImageSource),
        typeof(LevelItem),
        new UIPropertyMetadata(null));

        public static readonly DependencyProperty NormalImageProperty =
        DependencyProperty.Register("NormalImage",
        typeof(ImageSource),
        typeof(LevelItem),
        new UIPropertyMetadata(null));

        public static readonly DependencyProperty SelectedImageProperty =
        DependencyProperty.Register("SelectedImage",
        typeof(ImageSource),
        typeof(LevelItem),
        new UIPropertyMetadata(null));
        #endregion

        #region State properties

        /// <summary>
        /// Shield writes this property. Setting it directly is overwritten the next time Shield's
        /// Level or ItemsSource changes.
        /// </summary>
        public static readonly DependencyProperty LevelItemStateProperty =
        DependencyProperty.Register("LevelItemState",
        typeof(LevelItemState),
        typeof(LevelItem),
        new UIPropertyMetadata(LevelItemState.Normal));
        #endregion
        #endregion

        #region Constructor and destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LevelItem"/> class.
        /// </summary>
        public LevelItem()
            : base()
        {
            // Ties the control to a style keyed to LevelItem. Without that style it renders
            // nothing.
            this.DefaultStyleKey = typeof(LevelItem);
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the normal mode image of the level item
        /// </summary>
        public ImageSource NormalImage
        {
            get { return (ImageSource)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }

        /// <summary>
        /// Gets or sets the highlighted mode image of the level item
        /// </summary>
        public ImageSource HighlightImage
        {
            get { return (ImageSource)GetValue(HighlightImageProperty); }
            set { SetValue(HighlightImageProperty, value); }
        }

        /// <summary>
        /// Gets or sets the selected mode image of the level item
        /// </summary>
        public ImageSource SelectedImage
        {
            get { return (ImageSource)GetValue(SelectedImageProperty); }
            set { SetValue(SelectedImageProperty, value); }
        }

        /// <summary>
        /// Gets or sets the state of the level item
        /// </summary>
        public LevelItemState LevelItemState
        {
            get { return (LevelItemState)GetValue(LevelItemStateProperty); }
            set { SetValue(LevelItemStateProperty, value); }
        }
        #endregion
    }
}
