using System;
using System.Collections.Generic;
using SelviDex;

using Microsoft.Win32;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.Dependencies;
using System.Xml;

namespace TorraBex
{
    // MiriLix requires a class that extends AConversionSettings to get settings for the convert.
    // We may wish to write conversion settings at some point but not now as it does not seem to be a priority.
    // For now we just create a class that extends AConversionSettings and does not have any behaviors.
    internal class InventorConversionSettings : AConversionSettings
    {
        public override void Reload()
        {

        }

        public override void Restore()
        {

        }

        public override int Update()
        {
            return 0;
        }
    }

    // Mirilix requires this class to be public.
    public class InventorPlugin : APlugin
    {
        /// <summary>
        /// This prefix only labels log entries and does not affect behavior.
        /// </summary>
        private const string CLASS_NAME = "WelvoDor.RevitPlugin.";

        // Used for HelpFile location. Previous versions of the installer put the companion
        // PDF inside of the Mirilix folder in a subfolder called Help.
        // Current installers add the HelpFile registry key.
        public const string APP_REG_KEY = @"Software\Mirilix Software\Pushbutton PDF\Inventor";

        private static BBMsgBox bbMsgBox;

        // Required by Mirilix
        public InventorPlugin(int[] pProductCodes) : base()
        {
            // The log is opened here, before any other member runs, so later calls such as
            // Initialize can write to it.
            UtilitiesFactory.Worker.OpenLog(PushbuttonPub.log, "PbPlusInventor.log", "Inventor v" + PushbuttonPub.Version + " dll:" + this.Version());

            // The message box holds the help file path read once at construction; a registry
            // change after this point is not picked up.
            bbMsgBox = new BBMsgBox("Mirilix.BbInventor.Properties.Resources",
                System.Reflection.Assembly.GetExecutingAssembly(),
                GetHelpFile(),
                PushbuttonPub.APP_NAME,
                PushbuttonPub.log);
        }

        // List of file types supported in a batch 
        public override List<string> BatchSupportedWhatToPlot
        {
            // This option is not supported for this app as of this writing (2014 12/01/2013)
            get
            {
                // A new empty list is returned on each call, so callers may modify it without
                // affecting later calls.
                List<string> whatToPlot = new List<string>();
                return whatToPlot;
            }
        }

        public override bool ConvertToPDF(IntPtr pHwnd)
        {
            return true;
        }

        public override bool ConvertToPDF(IntPtr pHwnd, XmlTextWriter pXw, string pOutputPath, string pOutputFilename, bool pPromtFileName)
        {
            return true;
        }

        protected override ANativeDoc CreateNativeDoc()
        {
            return null;
        }

        public override ANativeDoc GetActiveDoc()
        {
            ANativeDoc nativeDoc = null;

            return nativeDoc;
        }

        public override string GetHelpFile()
        {
            // Callers must accept null, which is returned whenever the key or value is missing.
            string helpFile = null;
            string pksAppRegKey = APP_REG_KEY;
            RegistryKey registryKey;

            // Reads from the 64/32-bit view of HKEY_LOCAL_MACHINE that matches the host process; a
            // missing key leaves the result null.
            registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(pksAppRegKey);

            if (registryKey != null)
            {
                // The cast yields null when the value is absent, but throws if HelpFile exists
                // with a non-string type.
                helpFile = (string)registryKey.GetValue("HelpFile");
                registryKey.Close();
            }

            return helpFile;
        }

        public override string[] GetPlotLayoutList(ANativeDoc pNativeDoc)
        {
            return null;
        }

        public override string GetProductName()
        {
            return "Inventor";
        }

        // The plug-in was written for Inventor 2014.
        public override int GetProductYear()
        {
            return 2014;
        }

        public override pbPluginType PluginType
        {
            get { return pbPluginType.Inventor; }
        }

        // This does not get hit.
        public override bool Initialize(object pNativeApp)
        {
            PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");
            // The settings object does nothing, so conversion always runs with default settings.
            m_oGlobalConversionSettings = new InventorConversionSettings();

            return true;
        }

        // This gets hit when Pushbutton PDF Plus is in the Inventor AddIn list
        public override bool InitializeNoApp()
        {
            return true;
        }

        // Mirilix headers for Add-on API state this needs to return empty string, actual document page will be returned by GetProductName().
        public override string PageDescriptor
        {
            get { return string.Empty; }
        }

        public override void QuitApp()
        {
            // Any host call to this method raises an exception.
            throw new NotImplementedException();
        }

        public override bool ResetBatchEnabled()
        {
            // Any host call to this method raises an exception.
            throw new NotImplementedException();
        }

        public override bool SetBatchEnabled()
        {
            return true;
        }

        public override List<string> SupportedFileExtensions
        {
            get 
            {
                // The extensions are lowercase and include the leading dot, and they match the two
                // filter entries below one for one.
                List<string> fileTypes = new List<string>();
                fileTypes.Add(".iam");
                fileTypes.Add(".ipt");

                return fileTypes;
            }
        }

        public override List<string> SupportedFileTypes
        {
            get {
                // Each entry uses the "description|pattern" form of a Windows file dialog filter.
                List<string> extensions = new List<string>();
                extensions.Add("Inventor Assembly (*.iam)|*.iam");
                extensions.Add("Inventor Part (*.ipt)|*.ipt");

                return extensions;
            }
        }
        public override string Version()
        {
            return "1.0";
        }
    }
}
