using System.Windows.Controls;

namespace TalriZa.Common
{
    /// <summary>
    /// A column of a SortableListView; a click on its header sorts the rows by the path of its
    /// DisplayMemberBinding.
    /// </summary>
    public class SortableGridViewColumn : GridViewColumn
    {
    }
}
