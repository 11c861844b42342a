/*
 * Lets COM clients open documents in Revu through the Launcher classes, which implement the
 * document-opening interface and IObjectSafety. Edit, view and checkout calls URL-decode the
 * document location, remove its double quotes, and pass it as an "SP:"-prefixed switch argument to
 * Revu.exe. The folder holding Revu.exe comes from the local-machine registry and is cached in a
 * static field shared by every instance. Launcher2 and Launcher3 add only another GUID and ProgID
 * with the same behaviour. Creating documents and discarding checkouts always return false.
 */
using Mirilix.Core.Utilities; // WebUtil (was DradeZa.Util): the core holds it in Mirilix.Core.Utilities
using Microsoft.Win32;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Revu
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("5173AA99-AEE7-4680-8373-FB509AD865D6")]
    [ProgId("Revu.Launcher")]
    public class Launcher : IOpenDocuments3, IObjectSafety
    {
        /// <summary>
        /// Stays null until a registry read finds a non-empty folder, so a failed lookup is retried
        /// on the next call instead of being cached.
        /// </summary>
        static string s_sRevuPath;

        public Launcher()
        {
        }

        public bool CreateNewDocument(string bstrTemplateLocation, string bstrDefaultSaveLocation)
        {
            return false;
        }

        /// <summary>
        /// The numbered variants drop pdisp and fUseLocalCopy and forward to the base method, so
        /// every overload behaves the same.
        /// </summary>
        public bool CreateNewDocument2(object pdisp, string bstrTemplateLocation, string bstrDefaultSaveLocation)
        {
            return CreateNewDocument(bstrTemplateLocation, bstrDefaultSaveLocation);
        }

        public bool EditDocument(string bstrDocumentLocation, object varProgID)
        {
            // For a decoded location such as x"y.pdf, the argument becomes
            // /dmscheckout:"SP:xy.pdf". varProgID is not used.
            return LaunchRevu("/dmscheckout:\"SP:" + StripQuotes(WebUtil.BBUrlDecode(bstrDocumentLocation, true)) + "\"");
        }

        public bool EditDocument2(object pdisp, string bstrDocumentLocation, object varProgID = null)
        {
            return EditDocument(bstrDocumentLocation, varProgID);
        }

        public bool EditDocument3(object pdisp, string bstrDocumentLocation, bool fUseLocalCopy, object varProgID)
        {
            return EditDocument(bstrDocumentLocation, varProgID);
        }

        public bool ViewDocument(string bstrDocumentLocation, object varProgID)
        {
            return LaunchRevu("/dmsreadonly:\"SP:" + StripQuotes(WebUtil.BBUrlDecode(bstrDocumentLocation, true)) + "\"");
        }

        public bool ViewDocument2(object pdisp, string bstrDocumentLocation, object varProgID = null)
        {
            return ViewDocument(bstrDocumentLocation, varProgID);
        }

        public bool ViewDocument3(object pdisp, string bstrDocumentLocation, bool fUseLocalCopy, object varProgID)
        {
            return ViewDocument(bstrDocumentLocation, varProgID);
        }
        /// <summary>
        /// This builds the same checkout argument as EditDocument and ignores fEditAfterCheckout.
        /// </summary>
        public bool CheckoutDocumentPrompt(string bstrDocumentLocation, bool fEditAfterCheckout, object varProgID)
        {
            return LaunchRevu("/dmscheckout:\"SP:" + StripQuotes(WebUtil.BBUrlDecode(bstrDocumentLocation, true)) + "\"");
        }
        public bool IsStudioSupported()
        {
            return true;
        }
        public bool DiscardLocalCheckout(string bstrDocumentLocation)
        {
            return false;
        }
        public bool PromptedOnLastOpen()
        {
            return false;
        }

        public int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            // The value 3 sets both standard IObjectSafety flags, marking the object for untrusted
            // callers and untrusted data. They are reported as supported and enabled for any riid.
            pdwEnabledOptions = 3;
            pdwSupportedOptions = 3;
            return 0;
        }

        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            // Returns success without storing the requested options.
            return 0;
        }

        static string StripQuotes(string sValue)
        {
            // Removing every double quote keeps the value from ending the quoted switch argument
            // early. When the value is null, string concatenation treats it as empty.
            return sValue == null ? null : sValue.Replace("\"", string.Empty);
        }

        /// <summary>
        /// Returns false only when no path is known. Once Start is called it returns true without
        /// waiting for the program. An exception from Start reaches the caller.
        /// </summary>
        internal bool LaunchRevu(string pArguments)
        {
            string sRevuPath = RevuPath;
            if (string.IsNullOrEmpty(sRevuPath))
            {
                return false;
            }
            // Disposing the Process releases its handle but does not end the started program.
            using (Process process = new Process())
            {
                process.StartInfo = new ProcessStartInfo(sRevuPath, pArguments);
                process.Start();
            }
            return true;
        }

        internal static string RevuPath
        {
            get
            {
                if (s_sRevuPath == null)
                {
                    RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Revu");
                    if (registryKey != null)
                    {
                        string sFolder = registryKey.GetValue("RevuLauncherFolder") as string;
                        // The key is closed before the folder value is checked, so it is released
                        // on both paths.
                        registryKey.Close();
                        if (!string.IsNullOrEmpty(sFolder))
                        {
                            s_sRevuPath = Path.Combine(sFolder, "Revu.exe");
                        }
                    }
                }
                return s_sRevuPath;
            }
        }
    }

    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("5173AA99-AEE7-4680-8373-FB509AD865D7")]
    [ProgId("Revu.Launcher.2")]
    public class Launcher2 : Launcher
    {
        public Launcher2()
        {
        }
    }

    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("5173AA99-AEE7-4680-8373-FB509AD865D8")]
    [ProgId("Revu.Launcher.3")]
    public class Launcher3 : Launcher
    {
        public Launcher3()
        {
        }
    }

    /// <summary>
    /// PreserveSig returns the int HRESULT directly to COM instead of mapping it to exceptions.
    /// </summary>
    [ComImport]
    [Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IObjectSafety
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions);
    }
    public interface IOpenDocuments3
    {
        bool CreateNewDocument(string bstrTemplateLocation, string bstrDefaultSaveLocation);
        bool CreateNewDocument2(object pdisp, string bstrTemplateLocation, string bstrDefaultSaveLocation);
        bool EditDocument(string bstrDocumentLocation, object varProgID);
        /// <summary>
        /// Optional lets COM callers leave out varProgID.
        /// </summary>
        bool EditDocument2(object pdisp, string bstrDocumentLocation, [Optional] object varProgID);
        bool EditDocument3(object pdisp, string bstrDocumentLocation, bool fUseLocalCopy, object varProgID);
        bool ViewDocument(string bstrDocumentLocation, object varProgID);
        bool ViewDocument2(object pdisp, string bstrDocumentLocation, [Optional] object varProgID);
        bool ViewDocument3(object pdisp, string bstrDocumentLocation, bool fUseLocalCopy, object varProgID);
        bool PromptedOnLastOpen();
    }

}
