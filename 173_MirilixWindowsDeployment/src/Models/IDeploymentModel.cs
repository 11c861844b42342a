/*
 * Declares the installer deployment contract on the shared script model. It covers paths to the
 * package and its companion files, feature and integration switches, language and page-size
 * choices, reboot and shortcut options, licensing values with validation, and deployment file
 * generation.
 */
using Mirilix.Windows.Deployment.Localization;
using System.Collections.Generic;

namespace Mirilix.Windows.Deployment.Models
{
    public interface IDeploymentModel : IBaseDeploymentModel
    {
        string MsiPath { get; set; }

        string OcrPath { get; set; }

        string MspPath { get; set; }

        string MstPath { get; set; }

        bool NewDeployment { get; set; }

        /// <summary>
        /// The caller hands in the Msihelper, so implementations read package properties through
        /// that helper rather than owning one.
        /// </summary>
        void ReadMSIProperties(Msihelper helper);

        string SerialNumber { get; set; }

        string ProductKey { get; set; }

        bool IsProductKeyEnabled { get; set; }

        bool Administrator { get; set; }

        bool DigitalSignatures { get; set; }

        bool EditText { get; set; }

        bool ExportToOffice { get; set; }

        bool ProductUpdates { get; set; }

        bool Redaction { get; set; }

        bool RegisterLicense { get; set; }

        bool SelfSignCertificates { get; set; }

        bool TranslateMarkups { get; set; }

        bool AutoCAD { get; set; }

        bool AutoCADLT { get; set; }

        bool InternetExplorer { get; set; }

        bool MicrosoftOffice { get; set; }

        bool MicrosoftOutlook { get; set; }

        bool ProjectWise { get; set; }

        bool Revit { get; set; }

        bool Navisworks { get; set; }

        bool SketchUpPro { get; set; }

        bool SolidWorks { get; set; }

        /// <summary>
        /// This is get-only, so callers can change the contents but cannot swap in another
        /// collection; DefaultPageSizes works the same way.
        /// </summary>
        ICollection<LanguageItem> Languages { get; }

        LanguageItem SelectedLanguage { get; set; }

        /// <summary>
        /// A page-size index sits alongside the DefaultPageSize string, and nothing in this
        /// contract keeps the two in step.
        /// </summary>
        int DefaultPageSizeSelectedIndex { get; set; }

        bool DelayedAutorization { get; set; }

        bool SetAsDefaultPdfViewer { get; set; }

        bool InAppUpdate { get; set; }

        bool EnableWelcomePage { get; set; }

        bool SkipPendingReboot { get; set; }

        bool SuppressedReboot { get; set; }

        bool RevuDesktopShortcut { get; set; }

        bool StaplerDesktopShortcut { get; set; }

        bool IsSilent { get; set; }

        string Language { get; set; }

        string RevuPreferencesPath { get; set; }

        ICollection<DefaultPageSizeItem> DefaultPageSizes { get; }

        string DefaultPageSize { get; set; }

        string JobOptionsPath { get; set; }

        string NetConfigPath { get; set; }

        /// <summary>
        /// Both validators return a bool and pass the reason for a rejection out through
        /// errorMessage in the same call.
        /// </summary>
        bool IsValidProductKey(string key, out string errorMessage);

        bool IsValidSerial(string value, out string errorMessage);

        /// <summary>
        /// Unlike GenerateScript, this returns nothing, so its results show only as side effects.
        /// </summary>
        void GenerateDeploymentFiles();
    }
}
