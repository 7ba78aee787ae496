/*
 * Abstract base that gives subclasses a helper for reading a locally set double from a
 * GridViewColumn dependency property.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace ZennoRo
{
    public abstract class LayoutColumn
    {
        ///获取对应的列宽，如果未设置，则返回空

        protected static double? GetColumnWidth(GridViewColumn column, DependencyProperty dp)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }

            // An unset property yields DependencyProperty.UnsetValue, which fails the double
            // check, so the helper returns null.
            object width = column.ReadLocalValue(dp);
            if (width != null && width.GetType() == typeof(double))
            {
                return (double)width;
            }

            return null;
        }
    }
}
