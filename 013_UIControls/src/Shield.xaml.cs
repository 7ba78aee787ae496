using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Collections;

namespace UIControls
{
    /// <summary>
    /// Horizontal level indicator built from LevelItem children. Items 1 to Level-1 are Highlight,
    /// item Level is Selected, and the rest are Normal.
    /// </summary>
    public class Shield : StackPanel
    {
        #region Dependency properties

        public static readonly DependencyProperty LevelProperty = DependencyProperty.Register("Level", typeof(int), typeof(Shield), new UIPropertyMetadata(0, LevelChangedCallback));
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(System.Collections.IEnumerable), typeof(Shield), new UIPropertyMetadata(null, ItemsSourceChangedCallback));
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(double), typeof(Shield), new UIPropertyMetadata(double.NaN));
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double), typeof(Shield), new UIPropertyMetadata(51.0d));
        public static readonly DependencyProperty ItemMarginProperty = DependencyProperty.Register("ItemMargin", typeof(Thickness), typeof(Shield), new UIPropertyMetadata(new Thickness(10)));
        #endregion

        #region Constructor and destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Shield"/> class.
        /// </summary>
        public Shield()
            : base()
        {
            // Setting DefaultStyleKey makes the panel look for a style keyed to Shield.
            this.DefaultStyleKey = typeof(Shield);
        }

        #endregion

        #region Dependency property callbacks

        /// <summary>
        /// Handles changes to the ItemsSource property.
        /// This function also loads the template for every item and adds it to the children collection.
        /// </summary>
        /// <param name="d">
        /// The changed object
        /// </param>
        /// <param name="e">
        /// The event data
        /// </param>
        public static void ItemsSourceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Shield).ItemsSourceChangedCallback(e.NewValue as IEnumerable, e.OldValue as IEnumerable);
        }
        /// <summary>
        /// Items that are not LevelItem are skipped, so child indices follow only the LevelItems
        /// that were kept.
        /// </summary>
        public void ItemsSourceChangedCallback(IEnumerable newValue, IEnumerable oldValue)
        {
            // Update the children collection only if the two are different.
            if (newValue != null && newValue != oldValue)
            {
                // Clear up the children collection.
                Children.Clear();

                foreach (var item in newValue)
                {
                    if (item is LevelItem)
                    {
                        var child = item as LevelItem;
                        // Size and margin are copied only at this point. Changing ItemWidth,
                        // ItemHeight or ItemMargin later does not update existing items.
                        child.Height = ItemHeight;
                        child.Width = ItemWidth;
                        child.Margin = ItemMargin;
                        Children.Add(child);
                    }
                }
                // Applies the current Level, because LevelChangedCallback does nothing while there
                // are no children.
                for (int i = 0; i < Children.Count; i++)
                {
                    if (Children[i] is LevelItem)
                    {
                        // Level is 1-based. Level 0 leaves every item Normal.
                        if (i < Level - 1)
                        {
                            (Children[i] as LevelItem).LevelItemState = LevelItemState.Highlight;
                        }
                        else if (i == Level - 1)
                        {
                            (Children[i] as LevelItem).LevelItemState = LevelItemState.Selected;
                        }
                        else
                        {
                            (Children[i] as LevelItem).LevelItemState = LevelItemState.Normal;
                        }
                    }
                }
            }
        }


        public static void LevelChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Shield).LevelChangedCallback(Convert.ToInt32(e.NewValue), Convert.ToInt32(e.OldValue));
        }
        public void LevelChangedCallback(int newValue, int oldValue)
        {
            // Handle selection change notification.
            if (newValue >= 0 && Children.Count > 0 && newValue != oldValue)
            {
                for (int i = 0; i < Children.Count; i++)
                {
                    if (Children[i] is LevelItem)
                    {
                        // Example: newValue 3 with five items gives Highlight, Highlight,
                        // Selected, Normal, Normal.
                        if (i < newValue - 1)
                        {
                            (Children[i] as LevelItem).LevelItemState = LevelItemState.Highlight;
                        }
                        else if (i == newValue - 1)
                        {
                            (Children[i] as LevelItem).LevelItemState = LevelItemState.Selected;
                        }
                        else
                        {
                            (Children[i] as LevelItem).LevelItemState = LevelItemState.Normal;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the level of the shield breadcrumb bar
        /// </summary>
        public int Level
        {
            get { return (int)GetValue(LevelProperty); }
            set { SetValue(LevelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the collection that is used to generate the level items
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the width of the items within the shield
        /// </summary>
        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the height of the items within the shield
        /// </summary>
        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the margin of the items within the shield
        /// </summary>
        public Thickness ItemMargin
        {
            get { return (Thickness)GetValue(ItemMarginProperty); }
            set { SetValue(ItemMarginProperty, value); }
        }
    }
}
