// Stand-in for Interop.Shell32 (the Windows shell automation type library, shell32.dll), which no
// package serves. Declares, as late-bound (IDispatch) COM types with the shell's own GUIDs, only
// the members that the core utilities call; members are found by name at run time on Windows.
// Elsewhere (Mono on Linux) creating ShellClass fails, as there is no Windows shell.
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;

namespace Interop.Shell32
{
    public enum ShellSpecialFolderConstants
    {
        ssfDESKTOP = 0x0,
        ssfDESKTOPDIRECTORY = 0x10,
        ssfNETHOOD = 0x13,
    }

    [ComImport, Guid("D8F015C0-C278-11CE-A49E-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [CoClass(typeof(ShellClass))]
    public interface Shell
    {
        Folder NameSpace([In, MarshalAs(UnmanagedType.Struct)] object vDir);
    }

    [ComImport, Guid("13709620-C279-11CE-A49E-444553540000"), ClassInterface(ClassInterfaceType.None)]
    public class ShellClass : Shell
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern Folder NameSpace([In, MarshalAs(UnmanagedType.Struct)] object vDir);
    }

    [ComImport, Guid("BBCBDE60-C3FF-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Folder
    {
        string Title { get; }
        Folder ParentFolder { get; }
        FolderItems Items();
    }

    [ComImport, Guid("744129E0-CBE5-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface FolderItems : IEnumerable
    {
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }

    [ComImport, Guid("FAC32C80-CBE4-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface FolderItem
    {
        string Name { get; set; }
        string Path { get; }
        object GetFolder { get; }
        bool IsFolder { get; }
        bool IsFileSystem { get; }
        bool IsBrowsable { get; }
        // Members of the shell's FolderItem that 194_Mirilix (file explorer lists) reads.
        System.DateTime ModifyDate { get; set; }
        int Size { get; }
        string Type { get; }
    }
}
