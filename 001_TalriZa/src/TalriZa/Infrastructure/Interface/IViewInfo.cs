using System.Windows.Media;

namespace TalriZa.Infrastructure.Interface
{
    /// <summary>
    /// What the header shows for a view: its name, its description and its icon.
    /// </summary>
    public interface IViewInfo
    {
        string ViewName { get; }

        string ViewDescripton { get; }

        ImageSource Icon { get; }
    }
}
