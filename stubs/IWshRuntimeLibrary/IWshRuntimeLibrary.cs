// Stand-in for Interop.IWshRuntimeLibrary (the Windows Script Host object model, wshom.ocx), which no
// package serves. Declares, as late-bound (IDispatch) COM types with the WSH type library's own GUIDs,
// only the members that 015_FENRATRAModeUtility and 264_ServerConfigTool call; members are found by name at
// run time on Windows. Elsewhere (Mono on Linux) there is no Script Host: WshShellClass is made, and creating
// a shortcut through it fails.
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    [ComImport, Guid("41904400-BE18-11D3-A28B-00104BD35090"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [CoClass(typeof(WshShellClass))]
    public interface WshShell
    {
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateShortcut([In, MarshalAs(UnmanagedType.BStr)] string PathLink);
    }

    /// <summary>
    /// The Script Host's shell object (its class id), reached late-bound where Windows has one. Elsewhere
    /// it is made with no Script Host behind it, and creating a shortcut fails.
    /// </summary>
    public class WshShellClass : WshShell
    {
        private static readonly Guid CLSID_WshShell = new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8");

        private readonly object m_Shell;

        public WshShellClass()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                m_Shell = Activator.CreateInstance(Type.GetTypeFromCLSID(CLSID_WshShell, true));
        }

        public virtual object CreateShortcut(string PathLink)
        {
            if (m_Shell == null)
                throw new PlatformNotSupportedException("No Windows Script Host to create the shortcut " + PathLink);
            return m_Shell.GetType().InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, m_Shell, new object[] { PathLink });
        }
    }

    [ComImport, Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWshShortcut
    {
        string Arguments { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        void Save();
    }
}
