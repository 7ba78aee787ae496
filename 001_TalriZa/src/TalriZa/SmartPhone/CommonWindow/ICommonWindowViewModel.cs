/*
 * Window view model that exposes its display mode and a bool close check.
 */
namespace TalriZa.SmartPhone.CommonWindow
{
    public interface ICommonWindowViewModel
    {
        CommonWindow.DisplayMode DisplayMode { get; }

        bool CanClose();
    }
}
