/*
 * Declares a late-bound COM view of the web browser control's IWebBrowser2 object, along with the
 * enums its members take and return. Every property accessor and method is reached through
 * IDispatch by the DispId on it, so these numbers, not member order or names, decide which COM
 * member runs. MarshalAs attributes convert VARIANT_BOOL to bool, BSTR to string and dispatch
 * pointers to object. ExecWB and QueryStatusWB use OLECMDID and OLECMDEXECOPT for their input and
 * report back with OLECMDF, while ReadyState reports through tagREADYSTATE.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Mirilix.Viewer
{
    /// <summary>
    /// ComImport with this Guid lets an existing browser COM object be cast to this interface; it
    /// cannot be created with new. DefaultMember names Name, the property that carries DispId 0.
    /// </summary>
    [ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), DefaultMember("Name")]
    public interface IWebBrowser2
    {
        /// <summary>
        /// VARIANT_BOOL uses -1 for true and 0 for false; this return marshaling turns it into a
        /// .NET bool.
        /// </summary>
        bool AddressBar { [DispId(0x22b)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [DispId(0x22b)] set; }
        object Application { [DispId(200)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        bool Busy { [DispId(0xd4)] [return: MarshalAs(UnmanagedType.VariantBool)] get; }
        object Container { [DispId(0xca)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        object Document { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0xcb)] get; }
        string FullName { [DispId(0x190)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        bool FullScreen { [DispId(0x197)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [DispId(0x197)] set; }
        int Height { [DispId(0xd1)] get; [DispId(0xd1)] set; }
        /// <summary>
        /// The window handle comes back as a 32-bit int, exactly as declared here.
        /// </summary>
        int HWND { [DispId(-515)] get; }
        int Left { [DispId(0xce)] get; [DispId(0xce)] set; }
        string LocationName { [DispId(210)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        string LocationURL { [DispId(0xd3)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        bool MenuBar { [DispId(0x196)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [DispId(0x196)] set; }
        string Name { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        bool Offline { [DispId(550)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [DispId(550)] set; }
        object Parent { [DispId(0xc9)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        string Path { [DispId(0x191)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// The raw state number is cast to tagREADYSTATE, so it relies on that enum keeping the
        /// same numeric values.
        /// </summary>
        tagREADYSTATE ReadyState { [DispId(-525)] get; }
        bool RegisterAsBrowser { [DispId(0x228)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [DispId(0x228)] set; }
        bool RegisterAsDropTarget { [DispId(0x229)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [DispId(0x229)] set; }
        bool Resizable { [DispId(0x22c)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [DispId(0x22c)] set; }
        bool Silent { [return: MarshalAs(UnmanagedType.VariantBool)] [DispId(0x227)] get; [DispId(0x227)] set; }
        bool StatusBar { [return: MarshalAs(UnmanagedType.VariantBool)] [DispId(0x193)] get; [DispId(0x193)] set; }
        string StatusText { [DispId(0x194)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x194)] set; }
        bool TheaterMode { [DispId(0x22a)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [DispId(0x22a)] set; }
        /// <summary>
        /// Unlike the other bar properties, ToolBar is an I4 integer and not a VARIANT_BOOL.
        /// </summary>
        int ToolBar { [return: MarshalAs(UnmanagedType.I4)] [DispId(0x195)] get; [DispId(0x195)] set; }
        int Top { [DispId(0xcf)] get; [DispId(0xcf)] set; }
        bool TopLevelContainer { [DispId(0xcc)] [return: MarshalAs(UnmanagedType.VariantBool)] get; }
        string Type { [DispId(0xcd)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        bool Visible { [DispId(0x192)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [DispId(0x192)] set; }
        int Width { [DispId(0xd0)] get; [DispId(0xd0)] set; }

        [DispId(0x12d)]
        void ClientToWindow([In, Out] ref int pcx, [In, Out] ref int pcy);

        /// <summary>
        /// Both VARIANT arguments are passed by ref, so callers must supply variables even for
        /// commands that take no input or give no output. The command comes from OLECMDID and the
        /// prompting behaviour from OLECMDEXECOPT.
        /// </summary>
        [DispId(0x1f6)]
        void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, [In] ref object pvaIn, [In, Out] ref object pvaOut);

        [DispId(0x12f)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([MarshalAs(UnmanagedType.BStr)] string Property);

        [DispId(100)]
        void GoBack();

        [DispId(0x65)]
        void GoForward();

        [DispId(0x66)]
        void GoHome();

        [DispId(0x67)]
        void GoSearch();

        /// <summary>
        /// Each optional argument is an object passed by ref and marshaled as a VARIANT, so callers
        /// need a local variable for each one. Navigate2 differs only in also taking the URL that
        /// way.
        /// </summary>
        [DispId(0x68)]
        void Navigate([MarshalAs(UnmanagedType.BStr)] string URL, [In] ref object Flags, [In] ref object TargetFrameName, [In] ref object PostData, [In] ref object Headers);

        [DispId(500)]
        void Navigate2([In] ref object URL, [In] ref object Flags, [In] ref object TargetFrameName, [In] ref object PostData, [In] ref object Headers);

        [DispId(0x12e)]
        void PutProperty([MarshalAs(UnmanagedType.BStr)] string Property, object vtValue);

        /// <summary>
        /// The result combines OLECMDF bits, so callers test single bits with a bitwise AND instead
        /// of comparing for equality.
        /// </summary>
        [DispId(0x1f5)]
        OLECMDF QueryStatusWB(OLECMDID cmdID);

        [DispId(300)]
        void Quit();

        [DispId(-550)]
        void Refresh();

        /// <summary>
        /// Level is marshaled as a VARIANT struct and passed by ref.
        /// </summary>
        [DispId(0x69)]
        void Refresh2([In, MarshalAs(UnmanagedType.Struct)] ref object Level);

        [DispId(0x1f7)]
        void ShowBrowserBar([In] ref object pvaClsid, [In] ref object pvarShow, [In] ref object pvarSize);

        [DispId(0x6a)]
        void Stop();
    }
    
    /// <summary>
    /// The values run from 0 to 4 in load order, so numeric comparisons such as greater than or
    /// equal to LOADED follow that progression.
    /// </summary>
    public enum tagREADYSTATE
    {
        READYSTATE_UNINITIALIZED = 0,
        READYSTATE_LOADING = 1,
        READYSTATE_LOADED = 2,
        READYSTATE_INTERACTIVE = 3,
        READYSTATE_COMPLETE = 4,
    }
    
    /// <summary>
    /// Passed as the second argument of ExecWB.
    /// </summary>
    public enum OLECMDEXECOPT
    {
        /// <summary>
        /// Uses the object's default behavior, which may or may not prompt the user.
        /// </summary>
        OLECMDEXECOPT_DODEFAULT = 0,
        
        /// <summary>
        /// Prompts the user when command opcode supported by the object.
        /// </summary>
        OLECMDEXECOPT_PROMPTUSER = 1,
        
        /// <summary>
        /// Executes the command opcode without prompting the user.
        /// </summary>
        OLECMDEXECOPT_DONTPROMPTUSER = 2,
        
        /// <summary>
        /// Displays help for the command opcode instead of executing it.
        /// </summary>
        OLECMDEXECOPT_SHOWHELP = 3,
    }

    /// <summary>
    /// The commands ExecWB and QueryStatusWB take (docobj.h); each value is sent as a plain number.
    /// </summary>
    public enum OLECMDID
    {
        /// <summary>
        /// The values run from 1 to 23 with no member for 0, so default(OLECMDID) has no name here.
        /// </summary>
        OLECMDID_OPEN = 1,
        OLECMDID_NEW = 2,
        OLECMDID_SAVE = 3,
        OLECMDID_SAVEAS = 4,
        OLECMDID_SAVECOPYAS = 5,
        OLECMDID_PRINT = 6,
        OLECMDID_PRINTPREVIEW = 7,
        OLECMDID_PAGESETUP = 8,
        OLECMDID_SPELL = 9,
        OLECMDID_PROPERTIES = 10,
        OLECMDID_CUT = 11,
        OLECMDID_COPY = 12,
        OLECMDID_PASTE = 13,
        OLECMDID_PASTESPECIAL = 14,
        OLECMDID_UNDO = 15,
        OLECMDID_REDO = 16,
        OLECMDID_SELECTALL = 17,
        OLECMDID_CLEARSELECTION = 18,
        OLECMDID_ZOOM = 19,
        OLECMDID_GETZOOMRANGE = 20,
        OLECMDID_UPDATECOMMANDS = 21,
        OLECMDID_REFRESH = 22,
        OLECMDID_STOP = 23,
    }

    /// <summary>
    /// The status flags QueryStatusWB returns for a command (docobj.h), combined bitwise.
    /// </summary>
    [Flags]
    public enum OLECMDF
    {
        /// <summary>
        /// Each flag is a separate power of two. For example, SUPPORTED | ENABLED gives 0x3, while
        /// a command that is supported but disabled reports only 0x1.
        /// </summary>
        OLECMDF_SUPPORTED = 0x1,
        OLECMDF_ENABLED = 0x2,
        OLECMDF_LATCHED = 0x4,
        OLECMDF_NINCHED = 0x8,
        OLECMDF_INVISIBLE = 0x10,
        OLECMDF_DEFHIDEONCTXTMENU = 0x20,
    }
}
