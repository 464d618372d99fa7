/*
 * Gives managed code typed COM access to a script element's text and type properties, read and
 * written as strings.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport, Guid("3050F28B-98B5-11CF-BB82-00AA00BDCE0B"), TypeIdentifier]
    public interface IHTMLScriptElement
    {
        string text
        {
            // Getter and setter share dispatch ID 1006, and BStr marshaling passes the string as a
            // COM BSTR both ways.
            [DispId(1006)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1006)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string type
        {
            [DispId(1009)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1009)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
