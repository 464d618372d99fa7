/*
 * Declares a COM view of a shell shortcut object that exposes only its target path, read and
 * written as a string through late-bound IDispatch calls.
 */
namespace IWshRuntimeLibrary
{
    /// <summary>
    /// The GUID together with TypeIdentifier lets this local declaration be treated as equivalent
    /// to the COM interface with the same GUID.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [global::System.Reflection.DefaultMemberAttribute("FullName")]
    [global::System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWshShortcut
    {
        string TargetPath
        {
            // Getter and setter share dispatch ID 1005, so both reach the same COM property, and
            // the string crosses as a BSTR.
            [global::System.Runtime.InteropServices.DispIdAttribute(1005)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [global::System.Runtime.InteropServices.DispIdAttribute(1005)]
            [param: global::System.Runtime.InteropServices.InAttribute()]
            [param: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }
}
