/*
 * Builds one display string for a list item: display name, a size for files only, then the type
 * name followed directly by the modification time. Converting back returns null.
 */
using System;
using System.Windows.Data;

using TalriZa.FilesExplorer;

namespace TalriZa.Common.Converters
{
    class ListViewNameConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var item = (ListViewItemInfo)value;
            var strContent = "";
            // A null value passes the cast and yields an empty string, but a value of another type
            // throws at the cast.
            if (item == null) return strContent;

            if (!item.DataSource.IsFolder)
            {
                strContent = UtilityFunctions.GetStringForSizeInHighestUnit(item.DataSource.Size);
            }
            return item.DataSource.DisplayName + " " + strContent + " " + item.DataSource.TypeName + item.DataSource.Modified.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
