/*
 * Shows a list of paths as shortened entries, each with the full path as its tooltip, plus a final
 * "More" entry whose tooltip lists the paths left over. Setting Paths runs the change callback.
 * The callback splits the text and applies MaxItems and PathDisplayLength, which are never taken
 * below 4 and 10. It shortens each shown path with PathEllipsis and gives the resulting SourcePath
 * list to ItemControl. The "More" label comes from an application resource when one exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;


namespace UIControls
{
    /// <summary>
    /// Interaction logic for SourceDisplay.xaml
    /// </summary>
    public partial class SourceDisplay : UserControl
    {
        /// <summary>
        /// Only Paths has a change callback. Changing MaxItems or PathDisplayLength afterwards does
        /// not rebuild the list until Paths changes again.
        /// </summary>
        public static readonly DependencyProperty PathsProperty =
        DependencyProperty.Register("Paths",
        typeof(string),
        typeof(SourceDisplay),
        new PropertyMetadata(string.Empty, new PropertyChangedCallback(sourceDisplayNamePropertyChangedCallBack)));

        public static readonly DependencyProperty PathDisplayLengthProperty =
        DependencyProperty.Register("PathDisplayLength",
        typeof(Int32),
        typeof(SourceDisplay),
        new PropertyMetadata((int)_defaultPathDisplayLength));

        public static readonly DependencyProperty MaxItemsProperty =
        DependencyProperty.Register("MaxItems",
        typeof(Int32),
        typeof(SourceDisplay),
        new PropertyMetadata((int)_defaultMaxitems));

        /// <summary>
        /// These are also lower bounds: the callback uses whichever is larger, the constant or the
        /// property value.
        /// </summary>
        private const int _defaultMaxitems = 4;
        private const int _defaultPathDisplayLength = 10;
        /// <summary>
        /// The field is static, so a resource found by any instance's constructor changes the label
        /// for every SourceDisplay.
        /// </summary>
        private static string _moreString = "More>";

        public SourceDisplay()
        {
            InitializeComponent();
            try
            {
                // TryFindResource returns null when the key is missing. The catch also covers a
                // null Application.Current, leaving the default label in place.
                object value = Application.Current.TryFindResource("IDS_MORE_PATH");
                if (value != null)
                {
                    _moreString = value.ToString();
                }
            }
            catch (Exception)
            {
                // App Resources not available, use default value.                
            }
        }

        public string Paths
        {
            get { return (string)GetValue(PathsProperty); }
            set { SetValue(PathsProperty, value); }
        }

        private static void sourceDisplayNamePropertyChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            try
            {
                SourceDisplay sender1 = sender as SourceDisplay;

                if (sender1 != null)
                {
                    // Split the paths using '\n'
                    if (args.NewValue != null)
                    {
                        // The separator is the two characters backslash and n, not a newline
                        // character. Empty pieces are dropped, so a\n\nb gives two paths.
                        string[] paths = (args.NewValue.ToString()).Split(new string[] { @"\n" }, StringSplitOptions.RemoveEmptyEntries);

                        // Values below the defaults are raised to them: MaxItems 2 becomes 4, and
                        // PathDisplayLength 6 becomes 10.
                        int maxItems = (sender1.MaxItems > _defaultMaxitems) ? sender1.MaxItems : _defaultMaxitems;
                        int pathLength = (sender1.PathDisplayLength > _defaultPathDisplayLength) ? sender1.PathDisplayLength : _defaultPathDisplayLength;

                        // Check whether the path is valid or not.
                        if (paths != null && paths.Count() > 0)
                        {
                            List<SourcePath> sourcePathList = new List<SourcePath>();

                            StringBuilder moreTooltip = new StringBuilder();

                            // Check for the path count and extract those path that are to be shown
                            // in the 'More' hyperlink's tooltip.
                            for (int i = 0; i < paths.Count(); i++)
                            {
                                // Paths beyond the first maxItems go into the More tooltip, one
                                // per line. With maxItems 4 and six paths, paths 5 and 6 appear
                                // only there.
                                if (i >= maxItems)
                                {
                                    moreTooltip.AppendLine(paths[i]);
                                }
                                else
                                {
                                    // The tooltip keeps the full path, while Path holds the
                                    // shortened display text.
                                    sourcePathList.Add(new SourcePath { Path = PathEllipsis(paths[i], pathLength), Tooltip = paths[i] });
                                }
                            }

                            // Append the More hyperlink with tooltip.
                            if (moreTooltip.Length > 0)
                            {
                                // Added only when something overflowed, and always placed after
                                // the shown paths.
                                sourcePathList.Add(new SourcePath { Tooltip = moreTooltip.ToString(), Path = _moreString });
                            }

                            // Assigning a new list replaces every displayed item at once.
                            sender1.ItemControl.ItemsSource = sourcePathList;
                        }
                        else
                        {
                            sender1.ItemControl.ItemsSource = null;
                        }
                    }
                    else
                    {
                        sender1.ItemControl.ItemsSource = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only traced. Any exception before the assignment leaves the
                // previous items on screen.
                Trace.WriteLine(ex);
            }

        }

        public int PathDisplayLength
        {
            get { return (int)GetValue(PathDisplayLengthProperty); }
            set { SetValue(PathDisplayLengthProperty, value); }
        }

        public int MaxItems
        {
            get { return (int)GetValue(MaxItemsProperty); }
            set { SetValue(MaxItemsProperty, value); }
        }

        /// <summary>
        /// Keeps the last segment whole and as much of the leading folders as fits, with "..."
        /// between them. Example: "C:\dir\sub\deep\file.txt" (24 characters) with maxLength 18 has
        /// its last separator at index 15. The backward search starts at 15 - 24 + 18 = 9 and finds
        /// the separator at index 6. That gives "C:\dir\" + "..." + "\file.txt".
        /// </summary>
        private static string PathEllipsis(string path, int maxLength)
        {
            // Safety check
            if (string.IsNullOrEmpty(path) || maxLength >= path.Length)
            {
                return path;
            }
            char[] delimiters = new char[] { '\\', '/' };

            int delimiterIndex = path.LastIndexOfAny(delimiters);

            // No slash,
            // or Last slash is too close to the end.
            if (delimiterIndex < 0 || path.Length - delimiterIndex >= maxLength)
            {
                // Also returned whole when the last separator plus its segment take maxLength
                // characters or more.
                return path;
            }

            string result = "...";

            // Get 2nd last slash
            int secondDelimiterIndex = path.LastIndexOfAny(delimiters, delimiterIndex - path.Length + maxLength);

            // A separator at index 0, or none found, leaves just "..." followed by the tail.
            if (secondDelimiterIndex > 0)
            {
                result = path.Substring(0, secondDelimiterIndex + 1);
                result += "...";
            }

            // The tail keeps its leading separator, so "..." is followed by \file.txt rather than
            // file.txt.
            result += path.Substring(delimiterIndex, path.Length - delimiterIndex);
            return result;
        }
    }
}
