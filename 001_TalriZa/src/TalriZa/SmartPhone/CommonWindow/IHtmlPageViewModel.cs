/*
 * Page view model that exposes only a read-only source URL string.
 */
namespace TalriZa.SmartPhone.CommonWindow
{
    public interface IHtmlPageViewModel
    {
        string SourceUrl { get; }
    }
}
