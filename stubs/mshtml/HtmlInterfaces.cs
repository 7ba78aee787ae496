// Stands in for the Microsoft.mshtml interop assembly: the members of the Internet Explorer
// document object model that 001 and 003 call. The interfaces are IDispatch-only, so each call
// reaches the browser's document by member name; the GUIDs are those of the browser's interfaces.
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2
    {
        IHTMLElement body { get; }
        string readyState { get; }
        IHTMLWindow2 parentWindow { get; }
    }

    [ComImport, Guid("332C4427-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLWindow2
    {
        void scroll(int x, int y);
    }

    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        IHTMLStyle style { get; }
    }

    [ComImport, Guid("3050F434-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement2
    {
        int scrollHeight { get; }
        int scrollWidth { get; }
    }

    [ComImport, Guid("3050F1D8-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLBodyElement
    {
        string scroll { get; set; }
    }

    [ComImport, Guid("3050F25E-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLStyle
    {
        string border { get; set; }
    }
}
