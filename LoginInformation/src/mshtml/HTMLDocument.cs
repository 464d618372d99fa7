using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// The page document of the browser control (DispHTMLDocument), called through IDispatch by
    /// DispId: only the members that PayCtl uses.
    /// </summary>
    [ComImport, Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLDocument
    {
        IHTMLElement body { [DispId(1004)] get; }

        IHTMLElement documentElement { [DispId(1075)] get; }
    }

    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        [DispId(-2147417611)]
        void setAttribute([MarshalAs(UnmanagedType.BStr)] string strAttributeName, object AttributeValue, int lFlags);

        IHTMLStyle style { [DispId(-2147418038)] get; }
    }

    [ComImport, Guid("3050F25E-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLStyle
    {
        string overflow { [DispId(-2147413102)] get; [DispId(-2147413102)] set; }
    }
}
