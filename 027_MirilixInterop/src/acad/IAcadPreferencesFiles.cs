/*
 * Declares a ComImport interface of file and folder settings. Almost all of them are strings
 * marshalled as BSTR, with each read-write pair sharing one DispId, while ConfigFile and
 * LicenseServer are read-only. SupportPath has DispId 0 and is named by DefaultMember, so a
 * late-bound caller that reads or assigns the object's default value reaches SupportPath. Two
 * methods at the end store and look up a path for a project name. Early-bound calls use
 * declaration order, so new members belong after GetProjectFilePath.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [ComImport]
    [TypeLibType((short)4160)]
    [Guid("2F7C2478-9777-4359-BF58-57200E9C3200")]
    [DefaultMember("SupportPath")]
    public interface IAcadPreferencesFiles {
        /// <summary>
        /// Application returns an interface pointer wrapped by the runtime. Callers can release
        /// that wrapper with Marshal.ReleaseComObject when they are done with it.
        /// </summary>
        AcadApplication Application
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Late-bound access to the default value uses DispId 0. C# code still names SupportPath
        /// explicitly, because DefaultMember on a parameterless property gives it no special C#
        /// syntax.
        /// </summary>
        string SupportPath
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // A null string crosses as a null BSTR. Whether the COM object treats that as empty is
            // decided on its side.
            [DispId(0)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string DriversPath
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(2)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string MenuFile
        {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(3)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string EnterpriseMenuFile
        {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(4)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string CustomIconPath
        {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(5)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string HelpFilePath
        {
            [DispId(16)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(16)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string DefaultInternetURL
        {
            [DispId(17)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(17)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// ConfigFile has only a getter slot, so assigning it does not compile.
        /// </summary>
        string ConfigFile
        {
            [DispId(18)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// LicenseServer is also read-only, and it crosses as a BSTR return.
        /// </summary>
        string LicenseServer
        {
            [DispId(19)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Like the other read-write paths, TextEditor uses a BSTR getter and setter on a single
        /// DispId.
        /// </summary>
        string TextEditor
        {
            [DispId(21)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(21)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string MainDictionary
        {
            [DispId(22)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(22)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string CustomDictionary
        {
            [DispId(23)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(23)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string AltFontFile
        {
            [DispId(24)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(24)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string FontFileMap
        {
            [DispId(25)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(25)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string PrintFile
        {
            [DispId(26)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(26)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string PrintSpoolExecutable
        {
            [DispId(27)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(27)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string PostScriptPrologFile
        {
            [DispId(28)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(28)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string PrintSpoolerPath
        {
            [DispId(29)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(29)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string AutoSavePath
        {
            [DispId(30)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(30)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string TemplateDwgPath
        {
            [DispId(31)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(31)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string LogFilePath
        {
            [DispId(32)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(32)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string TempFilePath
        {
            [DispId(33)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(33)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string TempXrefPath
        {
            [DispId(34)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(34)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string TextureMapPath
        {
            [DispId(35)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(35)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string AltTabletMenuFile
        {
            [DispId(36)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(36)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string PrinterConfigPath
        {
            [DispId(37)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(37)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string PrinterDescPath
        {
            [DispId(38)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(38)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string PrinterStyleSheetPath
        {
            [DispId(39)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(39)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string WorkspacePath
        {
            [DispId(40)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(40)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string ObjectARXPath
        {
            [DispId(41)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(41)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string ColorBookPath
        {
            [DispId(42)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(42)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string ToolPalettePath
        {
            [DispId(43)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(43)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string QNewTemplateFile
        {
            [DispId(44)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(44)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string PlotLogFilePath
        {
            [DispId(45)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(45)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string PageSetupOverridesTemplateFile
        {
            [DispId(46)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(46)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// This is the last property slot. The two project-path methods follow it, and their large
        /// DispIds do not change the fact that their slots come after the properties.
        /// </summary>
        string ActiveInvProject
        {
            [DispId(47)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(47)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Both arguments are BSTRs, passed as project name and then path. Because both are
        /// strings, swapping them compiles and sends the values to the wrong places.
        /// </summary>
        [DispId(1610743857)]
        void SetProjectFilePath([In, MarshalAs(UnmanagedType.BStr)] string ProjectName, [In, MarshalAs(UnmanagedType.BStr)] string ProjectFilePath);

        /// <summary>
        /// GetProjectFilePath takes the project name as a BSTR and returns a string with default
        /// BSTR marshalling. If the COM side reports an error HRESULT for the name, the call throws
        /// instead of returning.
        /// </summary>
        [DispId(1610743858)]
        string GetProjectFilePath([In, MarshalAs(UnmanagedType.BStr)] string ProjectName);
    }
}
