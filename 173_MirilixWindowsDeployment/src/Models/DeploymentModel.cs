/*
 * Holds the options for an installer deployment, loads them from an existing package's properties,
 * and turns them into output files plus an msiexec command line. ReadMSIProperties fills the model
 * from an Msihelper, decoding the BB_FEATURES and MBCODE bit masks into booleans.
 * BuildConfiguration does the reverse, producing the name-to-value map that both BuildMsiTransform
 * and the patch branch of BuildScript consume. MspPath chooses the mode: when it is set, a patch
 * is copied and applied with properties on the command line; otherwise a transform is written next
 * to a copied MSI. Output paths come from DeploymentFolderPath plus the source file names, so that
 * folder must be set before GenerateDeploymentFiles or GenerateScript runs.
 */
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities;
using Mirilix.Windows.Deployment.Localization.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Mirilix.Windows.Deployment.Models
{
    public class DeploymentModel : IDeploymentModel, IBaseDeploymentModel
    {
        /// <summary>
        /// Bit values packed into the BB_FEATURES property. BuildConfiguration clears the same bits
        /// with literal shifts (1 &lt;&lt; 7 is FEATURE_ADMIN_BUTTON, 1 &lt;&lt; 0 is
        /// FEATURE_EDIT_TEXT), so a change here must be mirrored there.
        /// </summary>
        public static readonly int FEATURE_EDIT_TEXT = 1;
        public static readonly int FEATURE_REDACTION = 2;
        public static readonly int FEATURE_DIGITAL_SIGNATURE = 4;
        public static readonly int FEATURE_SELF_SIGN_CERT = 8;
        public static readonly int FEATURE_PRODUCT_UPDATE = 16;
        public static readonly int FEATURE_TRANSLATE_MARKUP = 32;
        public static readonly int FEATURE_EXPORT_TO_OFFICE = 64;
        public static readonly int FEATURE_ADMIN_BUTTON = 128;
        public static readonly int FEATURE_REGISTRATION_BUTTON = 256;

        /// <summary>
        /// Bit values packed into the MBCODE property. BuildConfiguration sets them with literal
        /// shifts, so both places must agree. PLUGIN_REVIT_NAV is the only bit that drives two
        /// boolean properties.
        /// </summary>
        public static readonly int PLUGIN_OFFICE = 1;
        public static readonly int PLUGIN_AUTOCAD = 2;
        public static readonly int PLUGIN_AUTOCAD_LT = 4;
        public static readonly int PLUGIN_SOLIDWORKS = 8;
        public static readonly int PLUGIN_REVIT_NAV = 16;
        public static readonly int PLUGIN_IE = 32;
        public static readonly int PLUGIN_PROJECTWISE = 64;
        public static readonly int PLUGIN_OUTLOOK = 128;
        public static readonly int PLUGIN_SKETCHUP = 256;

        /// <summary>
        /// Property names used as keys when reading the package, when building the transform map
        /// and when writing the patch command line.
        /// </summary>
        public const string MBCODE = "MBCODE";
        public const string DISABLE_WELCOME = "DISABLE_WELCOME";
        public const string IGNORE_RBT = "IGNORE_RBT";
        public const string DA = "DA";
        public const string BB_AUTO_UPDATE = "BB_AUTO_UPDATE";
        public const string BB_DEFAULTVIEWER = "BB_DEFAULTVIEWER";
        public const string BB_DESKSHORTCUT = "BB_DESKSHORTCUT";
        public const string BB_DESKSTAPLER = "BB_DESKSTAPLER";
        public const string BB_DISABLEANALYTICS = "BB_DISABLEANALYTICS";
        public const string BB_EDITION = "BB_EDITION";
        public const string BB_FEATURES = "BB_FEATURES";
        public const string BB_JOBOPTIONS = "BB_JOBOPTIONS";
        public const string BB_NETCONFIG = "BB_NETCONFIG";
        public const string BB_NEW_INSTALL_PATH = "BB_NEW_INSTALL_PATH";
        public const string BB_PAGESIZE = "BB_PAGESIZE";
        public const string BB_PRODUCTKEY = "BB_PRODUCTKEY";
        public const string BB_REVUPREFERENCES = "BB_REVUPREFERENCES";
        public const string BB_REVU_YEAR = "BB_REVU_YEAR";
        public const string BB_SERIALNUMBER = "BB_SERIALNUMBER";

        /// <summary>
        /// Sentinel serial that IsValidSerial accepts as it is, and that lets IsValidProductKey
        /// accept an empty key.
        /// </summary>
        private const string TRIAL = "TRIAL";

        /// <summary>
        /// The first entry wraps default(LanguageID). The constructor selects it, and BuildScript
        /// treats it as meaning no language transform. The read-only wrapper stops callers from
        /// adding or removing entries, so index 0 stays that sentinel.
        /// </summary>
        public ICollection<LanguageItem> Languages { get; } = new ReadOnlyCollection<LanguageItem>(new List<LanguageItem>()
        {
            new LanguageItem(default(LanguageID)),
            new LanguageItem(LanguageID.Danish),
            new LanguageItem(LanguageID.Dutch),
            new LanguageItem(LanguageID.English),
            new LanguageItem(LanguageID.EnglishGB),
            new LanguageItem(LanguageID.Finnish),
            new LanguageItem(LanguageID.French),
            new LanguageItem(LanguageID.German),
            new LanguageItem(LanguageID.Italian),
            new LanguageItem(LanguageID.Japanese),
            new LanguageItem(LanguageID.Korean),
            new LanguageItem(LanguageID.Norwegian),
            new LanguageItem(LanguageID.Spanish),
            new LanguageItem(LanguageID.Swedish)
        });

        /// <summary>
        /// Starts with a null entry for no page-size override. Nothing in this class links
        /// DefaultPageSizeSelectedIndex to DefaultPageSize.
        /// </summary>
        public ICollection<DefaultPageSizeItem> DefaultPageSizes { get; } = new ReadOnlyCollection<DefaultPageSizeItem>(new List<DefaultPageSizeItem>()
        {
            new DefaultPageSizeItem(null),
            new DefaultPageSizeItem("A4")
        });

        /// <summary>
        /// Every feature, plugin and install option starts enabled except StaplerDesktopShortcut,
        /// which stays false. ReadMSIProperties may later overwrite these from a package.
        /// </summary>
        public DeploymentModel()
        {
            DelayedAutorization = true;
            SetAsDefaultPdfViewer = true;
            EnableWelcomePage = true;
            RevuDesktopShortcut = true;
            SelectedLanguage = Languages.First();
            IsSilent = true;
            SkipPendingReboot = true;
            SuppressedReboot = true;
            InAppUpdate = true;
            Administrator = true;
            DigitalSignatures = true;
            EditText = true;
            ExportToOffice = true;
            ProductUpdates = true;
            Redaction = true;
            RegisterLicense = true;
            SelfSignCertificates = true;
            TranslateMarkups = true;
            AutoCAD = true;
            AutoCADLT = true;
            InternetExplorer = true;
            MicrosoftOffice = true;
            MicrosoftOutlook = true;
            ProjectWise = true;
            Revit = true;
            Navisworks = true;
            SketchUpPro = true;
            SolidWorks = true;
        }

        /// <summary>
        /// Source file paths chosen by the user. The Deployment*Path properties below map them into
        /// DeploymentFolderPath by file name.
        /// </summary>
        public string MsiPath { get; set; }
        public string OcrPath { get; set; }
        public string MspPath { get; set; }
        public string MstPath { get; set; }
        public string DeploymentFolderPath { get; set; }
        public bool NewDeployment { get; set; }

        public string SerialNumber { get; set; }
        public string ProductKey { get; set; }
        public bool IsProductKeyEnabled { get; set; }

        public bool Administrator { get; set; }
        public bool DigitalSignatures { get; set; }
        public bool EditText { get; set; }
        public bool ExportToOffice { get; set; }
        public bool ProductUpdates { get; set; }
        public bool Redaction { get; set; }
        public bool RegisterLicense { get; set; }
        public bool SelfSignCertificates { get; set; }
        public bool TranslateMarkups { get; set; }

        public bool AutoCAD { get; set; }
        public bool AutoCADLT { get; set; }
        public bool InternetExplorer { get; set; }
        public bool MicrosoftOffice { get; set; }
        public bool MicrosoftOutlook { get; set; }
        public bool ProjectWise { get; set; }
        public bool Revit { get; set; }
        public bool Navisworks { get; set; }
        public bool SketchUpPro { get; set; }
        public bool SolidWorks { get; set; }

        public bool DelayedAutorization { get; set; }
        public bool SetAsDefaultPdfViewer { get; set; }
        public bool InAppUpdate { get; set; }
        public bool EnableWelcomePage { get; set; }
        public bool RevuDesktopShortcut { get; set; }
        public bool StaplerDesktopShortcut { get; set; }

        public LanguageItem SelectedLanguage { get; set; }
        public string Language { get; set; }
        public string RevuPreferencesPath { get; set; }
        public int DefaultPageSizeSelectedIndex { get; set; }
        public string DefaultPageSize { get; set; }
        public string JobOptionsPath { get; set; }
        public string NetConfigPath { get; set; }
        public bool SkipPendingReboot { get; set; }
        public bool IsSilent { get; set; }
        public bool SuppressedReboot { get; set; }

        public string Script { get; set; }

        public string DeploymentMsiPath
        {
            // Keeps only the file name of the source and places it in the deployment folder. For
            // example, MsiPath C:\src\setup.msi with folder D:\deploy gives D:\deploy\setup.msi.
            // Returns null when no MSI is chosen; DeploymentFolderPath must be non-null here or
            // Path.Combine throws.
            get
            {
                if (!string.IsNullOrEmpty(MsiPath))
                {
                    var fileName = Path.GetFileName(MsiPath);
                    return Path.Combine(DeploymentFolderPath, fileName);
                }

                return null;
            }
        }

        public string DeploymentOcrPath
        {
            // Same mapping as DeploymentMsiPath, applied to the OCR package; null when OcrPath is
            // empty.
            get
            {
                if (!string.IsNullOrEmpty(OcrPath))
                {
                    var fileName = Path.GetFileName(OcrPath);
                    return Path.Combine(DeploymentFolderPath, fileName);
                }

                return null;
            }
        }

        public string DeploymentMspPath
        {
            // Same mapping for the patch file; GenerateDeploymentFiles copies the patch to this
            // location.
            get
            {
                if (!string.IsNullOrEmpty(MspPath))
                {
                    var fileName = Path.GetFileName(MspPath);
                    return Path.Combine(DeploymentFolderPath, fileName);
                }

                return null;
            }
        }

        public string DeploymentMSTPath
        {
            // Swaps the extension of the target MSI path, so D:\deploy\setup.msi gives
            // D:\deploy\setup.mst. When DeploymentMsiPath is null, Path.ChangeExtension returns
            // null and BuildScript falls back to an empty string.
            get
            {
                return Path.ChangeExtension(DeploymentMsiPath, ".mst");
            }
        }

        /// <summary>
        /// Accepts TRIAL exactly (case-sensitive) or exactly seven digit characters. For example,
        /// 1234567 passes, while 123456 and 12a4567 fail with the second message; null or empty
        /// gets the first. errorMessage is empty whenever true is returned.
        /// </summary>
        public bool IsValidSerial(string value, out string errorMessage)
        {
            errorMessage = "";
            var flag = false;

            if (value == TRIAL)
            {
                flag = true;
            }
            else if (string.IsNullOrEmpty(value))
            {
                errorMessage = "Please Enter a serial number";
            }
            else if (value.Length != 7 || !value.All(char.IsDigit))
            {
                errorMessage = "Please enter a valid serial number";
            }
            else
            {
                flag = true;
            }

            return flag;
        }

        /// <summary>
        /// Depends on the current SerialNumber: an empty key is valid only when the serial is
        /// already TRIAL. Otherwise the key must be 13 characters with a hyphen at index 5 and
        /// letters or digits in the five characters before and the seven after it. For example,
        /// ABCDE-1234567 passes, while ABCDE12345678 fails the hyphen check.
        /// </summary>
        public bool IsValidProductKey(string key, out string errorMessage)
        {
            errorMessage = "";
            var flag = false;

            if (SerialNumber == TRIAL && string.IsNullOrEmpty(key))
            {
                flag = true;
            }
            else if (string.IsNullOrEmpty(key))
            {
                errorMessage = "Please Enter a product key";
            }
            else if (key.Length != 13)
            {
                errorMessage = "Please Enter a valid product key";
            }
            else
            {
                var part1 = key.Substring(0, 5);
                // Substring(6) takes the seven characters after index 5, so the hyphen itself is
                // checked separately below.
                var part2 = key.Substring(6);

                if (part1.All(char.IsLetterOrDigit) && part2.All(char.IsLetterOrDigit) && key[5] == '-')
                {
                    flag = true;
                }
                else
                {
                    errorMessage = "Please Enter a valid product key";
                }
            }

            return flag;
        }

        /// <summary>
        /// Loads the model from an opened package. The serial and key are assigned only when valid;
        /// otherwise the previous values stay. Any exception from the helper is swallowed, so
        /// properties read before the failure keep their new values and the rest keep their earlier
        /// ones.
        /// </summary>
        public void ReadMSIProperties(Msihelper helper)
        {
            try
            {
                var serial = helper.GetProperty(BB_SERIALNUMBER);
                string error;

                if (IsValidSerial(serial, out error))
                {
                    SerialNumber = serial;
                }

                // The serial must be read first because IsValidProductKey consults SerialNumber.
                // With a TRIAL serial, an empty key passes and is stored.
                var key = helper.GetProperty(BB_PRODUCTKEY);

                if (IsValidProductKey(key, out error))
                {
                    ProductKey = key;
                }

                SetAsDefaultPdfViewer = helper.GetBooleanProperty(BB_DEFAULTVIEWER, true);
                InAppUpdate = helper.GetBooleanProperty(BB_AUTO_UPDATE, false);
                RevuDesktopShortcut = helper.GetBooleanProperty(BB_DESKSHORTCUT, true);
                StaplerDesktopShortcut = helper.GetBooleanProperty(BB_DESKSTAPLER, true);
                // The package stores a disable flag, so it is inverted into the enable-style
                // property.
                EnableWelcomePage = !helper.GetBooleanProperty(DISABLE_WELCOME, false);
                SkipPendingReboot = helper.GetBooleanProperty(IGNORE_RBT, false);
                DelayedAutorization = helper.GetBooleanProperty(DA, false);

                RevuPreferencesPath = helper.GetProperty(BB_REVUPREFERENCES);
                JobOptionsPath = helper.GetProperty(BB_JOBOPTIONS);
                NetConfigPath = helper.GetProperty(BB_NETCONFIG);
                DefaultPageSize = helper.GetProperty(BB_PAGESIZE);

                // When BB_FEATURES is missing or not an integer, the nine feature booleans keep
                // their prior values. Example: 65405 (65535 minus 128 and 2) turns off
                // Administrator and Redaction and leaves the others on; bits above 256 are
                // ignored.
                var features = 0;
                if (int.TryParse(helper.GetProperty(BB_FEATURES), out features))
                {
                    EditText = (features & FEATURE_EDIT_TEXT) != 0;
                    Redaction = (features & FEATURE_REDACTION) != 0;
                    DigitalSignatures = (features & FEATURE_DIGITAL_SIGNATURE) != 0;
                    SelfSignCertificates = (features & FEATURE_SELF_SIGN_CERT) != 0;
                    ProductUpdates = (features & FEATURE_PRODUCT_UPDATE) != 0;
                    TranslateMarkups = (features & FEATURE_TRANSLATE_MARKUP) != 0;
                    ExportToOffice = (features & FEATURE_EXPORT_TO_OFFICE) != 0;
                    Administrator = (features & FEATURE_ADMIN_BUTTON) != 0;
                    RegisterLicense = (features & FEATURE_REGISTRATION_BUTTON) != 0;
                }

                // Same decoding for MBCODE. For example, 10 enables only the plugin properties for
                // bits 2 and 8.
                var plugins = 0;
                if (int.TryParse(helper.GetProperty(MBCODE), out plugins))
                {
                    MicrosoftOffice = (plugins & PLUGIN_OFFICE) != 0;
                    AutoCAD = (plugins & PLUGIN_AUTOCAD) != 0;
                    AutoCADLT = (plugins & PLUGIN_AUTOCAD_LT) != 0;
                    SolidWorks = (plugins & PLUGIN_SOLIDWORKS) != 0;
                    // One bit drives both properties. BuildConfiguration sets it only when both
                    // are true, so saving with just one enabled reads back as both disabled.
                    Navisworks = Revit = (plugins & PLUGIN_REVIT_NAV) != 0;
                    InternetExplorer = (plugins & PLUGIN_IE) != 0;
                    ProjectWise = (plugins & PLUGIN_PROJECTWISE) != 0;
                    MicrosoftOutlook = (plugins & PLUGIN_OUTLOOK) != 0;
                    SketchUpPro = (plugins & PLUGIN_SKETCHUP) != 0;
                }
            }
            catch (Exception)
            {
                // Ignore exceptions
            }
        }

        /// <summary>
        /// Returns the command text without storing it in Script.
        /// </summary>
        public string GenerateScript()
        {
            return BuildScript();
        }

        public void GenerateDeploymentFiles()
        {
            // MspPath chooses the mode: a patch is only copied into the deployment folder, while
            // an MSI gets a transform written and is copied by BuildMsiTransform.
            if (!string.IsNullOrEmpty(MspPath)) // We have an MSP
            {
                // Compares the directory strings exactly. When the patch already lives in the
                // deployment folder no copy is made; otherwise any existing target file is
                // overwritten.
                if (Path.GetDirectoryName(MspPath) != DeploymentFolderPath)
                {
                    File.Copy(MspPath, DeploymentMspPath, true);
                }
            }
            else // We have an MSI
            {
                BuildMsiTransform();
            }
        }

        /// <summary>
        /// Emits only event names under one category, never a path, serial or key. Path options
        /// report just that they are set. Each boolean reports in one direction only, either when
        /// on or when off as its check reads, so a missing event means the other state.
        /// </summary>
        public void SendAnalytics(IAnalytics analytics)
        {
            var category = AnalyticsCategory.ConfigurationEditor;

            if (!string.IsNullOrEmpty(MstPath))
            {
                analytics.EventTrack(category, "MstPathIsSet");
            }

            if (Utilities.PathIsNetworkPath(DeploymentFolderPath))
            {
                analytics.EventTrack(category, "DeploymentFolderPathIsNetwork");
            }

            if (SerialNumber == TRIAL)
            {
                analytics.EventTrack(category, "SerialIsTrial");
            }

            if (!DelayedAutorization)
            {
                analytics.EventTrack(category, "DelayedAutorizationIsOff");
            }

            if (!SetAsDefaultPdfViewer)
            {
                analytics.EventTrack(category, "SetAsDefaultPdfViewerIsOff");
            }

            if (InAppUpdate)
            {
                analytics.EventTrack(category, "InAppUpdateIsSet");
            }

            if (!EnableWelcomePage)
            {
                analytics.EventTrack(category, "EnableWelcomePageIsOff");
            }

            if (!RevuDesktopShortcut)
            {
                analytics.EventTrack(category, "RevuDesktopShortcutIsOff");
            }

            if (StaplerDesktopShortcut)
            {
                analytics.EventTrack(category, "StaplerDesktopShortcutIsSet");
            }

            if (!string.IsNullOrEmpty(RevuPreferencesPath))
            {
                analytics.EventTrack(category, "RevuPreferencesPathIsSet");
            }

            if (!string.IsNullOrEmpty(JobOptionsPath))
            {
                analytics.EventTrack(category, "JobOptionsPathIsSet");
            }

            if (!string.IsNullOrEmpty(NetConfigPath))
            {
                analytics.EventTrack(category, "NetConfigPathIsSet");
            }

            if (Administrator)
            {
                analytics.EventTrack(category, "AdministratorIsSet");
            }

            if (DigitalSignatures)
            {
                analytics.EventTrack(category, "DigitalSignaturesIsSet");
            }

            if (EditText)
            {
                analytics.EventTrack(category, "EditTextIsSet");
            }

            if (ExportToOffice)
            {
                analytics.EventTrack(category, "ExportToOfficeIsSet");
            }

            if (ProductUpdates)
            {
                analytics.EventTrack(category, "ProductUpdatesIsSet");
            }

            if (Redaction)
            {
                analytics.EventTrack(category, "RedactionIsSet");
            }

            if (RegisterLicense)
            {
                analytics.EventTrack(category, "RegisterLicenseIsSet");
            }

            if (SelfSignCertificates)
            {
                analytics.EventTrack(category, "SelfSignCertificatesIsSet");
            }

            if (TranslateMarkups)
            {
                analytics.EventTrack(category, "TranslateMarkupsIsSet");
            }

            if (AutoCAD)
            {
                analytics.EventTrack(category, "AutoCADIsSet");
            }

            if (AutoCADLT)
            {
                analytics.EventTrack(category, "AutoCADLTIsSet");
            }

            if (InternetExplorer)
            {
                analytics.EventTrack(category, "InternetExplorerIsSet");
            }

            if (MicrosoftOffice)
            {
                analytics.EventTrack(category, "MicrosoftOfficeIsSet");
            }

            if (MicrosoftOutlook)
            {
                analytics.EventTrack(category, "MicrosoftOutlookIsSet");
            }

            if (ProjectWise)
            {
                analytics.EventTrack(category, "ProjectWiseIsSet");
            }

            if (Revit)
            {
                analytics.EventTrack(category, "RevitIsSet");
            }

            if (Navisworks)
            {
                analytics.EventTrack(category, "NavisworksIsSet");
            }

            if (SketchUpPro)
            {
                analytics.EventTrack(category, "SketchUpProIsSet");
            }

            if (SolidWorks)
            {
                analytics.EventTrack(category, "SolidWorksIsSet");
            }

            if (!SkipPendingReboot)
            {
                analytics.EventTrack(category, "SkipPendingRebootIsOff");
            }

            if (!SuppressedReboot)
            {
                analytics.EventTrack(category, "SuppressedRebootIsOff");
            }

            if (!IsSilent)
            {
                analytics.EventTrack(category, "IsSilentIsOff");
            }
        }

        /// <summary>
        /// Builds one command line. The patch branch passes the whole configuration as properties
        /// because no transform exists for it. The MSI branch passes only TRANSFORMS, since
        /// BuildMsiTransform has already written the same configuration into the .mst.
        /// </summary>
        private string BuildScript()
        {
            var script = new StringBuilder();

            if (!string.IsNullOrEmpty(MspPath))
            {
                script.Append("msiexec.exe /p \"" + DeploymentMspPath + "\"");

                var configuration = BuildConfiguration();

                foreach (var kvp in configuration)
                {
                    // Double quotes are stripped from each value so it cannot close the quoted
                    // argument early; each pair looks like DA="1".
                    script.Append(" " + kvp.Key + "=\"" + (kvp.Value ?? "").Replace("\"", "") + "\"");
                }

                // Requests reinstallation of all features so the patch takes effect on the
                // installed product.
                script.Append(" REINSTALLMODE=omus REINSTALL=ALL");

                if (SuppressedReboot)
                {
                    script.Append(" REBOOT=ReallySuppress");
                }
            }
            else
            {
                // The OCR package is installed first. START /WAIT blocks until it finishes, and &&
                // runs the main install only if that step reports success. It gets its own UI flag
                // because the trailing one belongs to the main command.
                if (!string.IsNullOrEmpty(DeploymentOcrPath))
                {
                    script.Append("START /WAIT msiexec.exe /i \"" + DeploymentOcrPath + "\"");
                    script.Append(IsSilent ? " /qn" : " /qb");
                    script.Append(" && ");
                }

                script.Append("msiexec.exe /i \"" + DeploymentMsiPath + "\" TRANSFORMS=");

                script.Append("\"");

                // Only a non-default language adds an entry of the form :N; ahead of the .mst
                // path, where N is the numeric language value. The colon prefix names a transform
                // stored inside the package, giving for example
                // TRANSFORMS=":N;D:\deploy\setup.mst".
                if (SelectedLanguage.Value != Languages.First().Value)
                {
                    script.Append($":{(ushort)SelectedLanguage.Value};");
                }

                script.Append(DeploymentMSTPath ?? "");
                script.Append("\"");
            }

            // /qn runs with no UI and /qb with basic progress UI; the flag applies to whichever
            // msiexec call comes last.
            script.Append(IsSilent ? " /qn" : " /qb");

            return script.ToString();
        }

        /// <summary>
        /// Writes the .mst into the deployment folder from the source MSI and the current
        /// configuration. It then copies the MSI, and the OCR package if one is chosen, only when
        /// they are not already present, so existing targets are left untouched. If the package
        /// fails validation, nothing is written and no error is raised here.
        /// </summary>
        private void BuildMsiTransform()
        {
            var configuration = BuildConfiguration();

            using (var helper = new Msihelper())
            {
                if (helper.OpenAndValidateMSI(MsiPath, null))
                {
                    helper.CreateTransform(MsiPath, DeploymentMSTPath, configuration);

                    if (!File.Exists(DeploymentMsiPath))
                    {
                        File.Copy(MsiPath, DeploymentMsiPath);
                    }

                    if (!string.IsNullOrEmpty(OcrPath) && !File.Exists(DeploymentOcrPath))
                    {
                        File.Copy(OcrPath, DeploymentOcrPath);
                    }
                }
            }
        }

        /// <summary>
        /// Produces the property map shared by the transform and the patch command line.
        /// BB_FEATURES starts with all sixteen low bits set (65535), and each disabled feature
        /// subtracts its bit. Each bit is subtracted at most once from a set bit, so this equals
        /// clearing it: with only ExportToOffice off, 65535 - 64 = 65471. Bits 9 to 15 stay set.
        /// </summary>
        private Dictionary<string, string> BuildConfiguration()
        {
            // BB_FEATURES
            int features = 65535;

            if (!Administrator)
            {
                features = features - (1 << 7);
            }

            if (!DigitalSignatures)
            {
                features = features - (1 << 2);
            }

            if (!EditText)
            {
                features = features - (1 << 0);
            }

            if (!ExportToOffice)
            {
                features = features - (1 << 6);
            }

            if (!ProductUpdates)
            {
                features = features - (1 << 4);
            }

            if (!Redaction)
            {
                features = features - (1 << 1);
            };

            if (!RegisterLicense)
            {
                features = features - (1 << 8);
            };

            if (!SelfSignCertificates)
            {
                features = features - (1 << 3);
            };

            if (!TranslateMarkups)
            {
                features = features - (1 << 5);
            }

            // MBCODE (Plugins)
            int plugins = 0;

            if (AutoCAD)
            {
                plugins += 1 << 1;
            }

            if (AutoCADLT)
            {
                plugins += 1 << 2;
            }

            if (InternetExplorer)
            {
                plugins += 1 << 5;
            }

            if (MicrosoftOffice)
            {
                plugins += 1 << 0;
            }

            if (MicrosoftOutlook)
            {
                plugins += 1 << 7;
            }

            if (ProjectWise)
            {
                plugins += 1 << 6;
            }

            if (SketchUpPro)
            {
                plugins += 1 << 8;
            }

            if (SolidWorks)
            {
                plugins += 1 << 3;
            }

            // The shared bit is set only when both properties are true.
            if (Revit && Navisworks)
            {
                plugins += 1 << 4;
            }

            // Fixed entries are always present as "1" or "0" strings. DISABLE_WELCOME is written
            // inverted to match how ReadMSIProperties reads it back.
            var result = new Dictionary<string, string>()
            {
                { DA, DelayedAutorization ? "1" : "0" },
                { BB_DEFAULTVIEWER, SetAsDefaultPdfViewer ? "1" : "0" },
                { BB_AUTO_UPDATE, InAppUpdate ? "1" : "0" },
                { DISABLE_WELCOME, EnableWelcomePage ? "0" : "1" },
                { IGNORE_RBT, SkipPendingReboot ? "1" : "0" },
                { BB_DESKSHORTCUT, RevuDesktopShortcut ? "1" : "0" },
                { BB_DESKSTAPLER, StaplerDesktopShortcut ? "1" : "0" },
                { BB_FEATURES, features.ToString() },
                { MBCODE, plugins.ToString() }
            };

            // Optional text values are omitted when empty rather than written as empty strings.
            // The keys are distinct constants, so Add cannot hit a duplicate.
            if (!string.IsNullOrEmpty(SerialNumber))
            {
                result.Add(BB_SERIALNUMBER, SerialNumber);
            }

            if (!string.IsNullOrEmpty(ProductKey))
            {
                result.Add(BB_PRODUCTKEY, ProductKey);
            }

            if (!string.IsNullOrEmpty(RevuPreferencesPath))
            {
                result.Add(BB_REVUPREFERENCES, RevuPreferencesPath);
            }

            if (!string.IsNullOrEmpty(JobOptionsPath))
            {
                result.Add(BB_JOBOPTIONS, JobOptionsPath);
            }

            if (!string.IsNullOrEmpty(NetConfigPath))
            {
                result.Add(BB_NETCONFIG, NetConfigPath);
            }

            if (!string.IsNullOrEmpty(DefaultPageSize))
            {
                result.Add(BB_PAGESIZE, DefaultPageSize);
            }

            return result;
        }
    }
}
