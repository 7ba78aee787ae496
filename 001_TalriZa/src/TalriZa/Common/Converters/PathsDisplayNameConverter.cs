/*
 * Builds the comma-separated text that summarises a list of backup path groups. A
 * PathListItemWrapper of a special kind contributes its localized name. Any other kind contributes
 * the paths it holds, capped by a limit taken from the parameter: "Source" and "Target" get small
 * caps, and anything else is effectively unlimited. A value that is not a
 * List<PathListItemWrapper> gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Data;

using NBEngineLib;
using TalriZa.Models;

namespace TalriZa.Common.Converters
{
    public class PathsDisplayNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var list = value as List<PathListItemWrapper>;
            if (list == null)
            {
                return String.Empty;
            }

            var param = (String)parameter;
            var lengthCounter = 0;
            // lengthCounter is shared across every wrapper in the list, so the cap covers the
            // paths of all non-special groups together; special-folder names are never counted.
            var maximum = param == "Source" ? 4 : (param == "Target" ? 1 : 9999);
            var sb = new StringBuilder();

            foreach (var pathList in list)
            {
                string strSpecialFolder = String.Empty;
                switch (pathList.MyFiletype)
                {
                    case PATHLIST_TYPE.Personal:
                        {
                            strSpecialFolder = UtilityFunctions.LoadString("IDS_PERSONAL");
                        }
                        break;
                    case PATHLIST_TYPE.Documents:
                        {
                            strSpecialFolder = UtilityFunctions.LoadString("IDS_DOCUMENTS");
                        }
                        break;
                    case PATHLIST_TYPE.Music:
                        {
                            strSpecialFolder = UtilityFunctions.LoadString("IDS_MUSIC");
                        }
                        break;
                    case PATHLIST_TYPE.Images:
                        {
                            strSpecialFolder = UtilityFunctions.LoadString("IDS_IMAGES");
                        }
                        break;
                    case PATHLIST_TYPE.Videos:
                        {
                            strSpecialFolder = UtilityFunctions.LoadString("IDS_VIDEOS");
                        }
                        break;
                    case PATHLIST_TYPE.AllLocalFiles:
                        {
                            strSpecialFolder = UtilityFunctions.LoadString("IDS_ALL_FILES");
                        }
                        break;
                    default:
                        {
                            // This is a non-special folder, and we have to deal with its list of paths.
                            if (pathList.Paths != null)
                            {
                                foreach (var pathItem in pathList.Paths)
                                {
                                    // The post-increment lets maximum + 1 paths through. With
                                    // "Source" (maximum 4), paths one to five are appended and the
                                    // sixth breaks; with "Target", two paths show. Once the
                                    // counter has passed the cap, each later group breaks on its
                                    // first path and adds nothing.
                                    if (lengthCounter++ > maximum)
                                    {
                                        break;
                                    }

                                    // A comma goes before every item except the first one written
                                    // to the builder, whether that first item is a path or a
                                    // special-folder name.
                                    if (sb.Length > 0)
                                    {
                                        sb.Append(',');
                                    }
                                    sb.Append(pathItem.Path);
                                }
                            }
                        }
                        break;
                }

                // For special folders, deal with the display name
                if (!String.IsNullOrEmpty(strSpecialFolder))
                {
                    // Same separator rule as for paths; example: a Documents group followed by a
                    // group holding C:\a gives the localized Documents name, a comma, then C:\a.
                    if (sb.Length > 0)
                    {
                        sb.Append(',');
                    }
                    sb.Append(strSpecialFolder);
                }
            }

            // Items keep list order, and special-folder names still appear after the path cap has
            // been reached.
            return sb.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
