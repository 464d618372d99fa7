/*
 * Declares a parameterless, bool-returning delegate, matched by type equivalence to the MSHTML
 * document context-menu event.
 */
namespace mshtml {
    using Microsoft.Win32;
    using System.CodeDom.Compiler;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    [TypeIdentifier("3050f1c5-98b5-11cf-bb82-00aa00bdce0b", "mshtml.HTMLDocumentEvents_oncontextmenuEventHandler")]
    public delegate bool HTMLDocumentEvents_oncontextmenuEventHandler();
}
