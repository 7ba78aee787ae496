/*
 * Read-only status bar state: visibility, loading flag, left text and right text.
 */
namespace TalriZa.Common
{
    public interface IStatusBarData
    {
        bool IsStatusBarVisibile { get; }
        bool IsLoadingStatusBarData { get; }
        string LeftContent { get; }
        string RightContent { get; }
    }
}
