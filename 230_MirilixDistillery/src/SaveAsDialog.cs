/*
 * Shows a Windows common Save As dialog with added conversion options and hands the chosen values
 * back through a JobOpts object. The options are output format filter, color depth, append mode,
 * image compression, JPEG quality, resolution, post-processing and anti-aliasing. The constructor
 * builds every control first, then restores the last-used choices from a per-application registry
 * key and loads the rest from the supplied JobOpts. The property setters translate those stored
 * values into control selections. ShowDialog runs the dialog and uses CanSaveAs to check that an
 * existing target can be appended to, prompting for a password if needed, then writes the choices
 * back to both the registry and the JobOpts. Switching the file-type filter changes which option
 * groups are visible and rebuilds the color-depth list.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.UI.Framework;
using DradeZa;
using SelviDex;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;
using Microsoft.Win32;
using IBBRegistryKey = SelviDex.IBBRegistryKey;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

namespace Mirilix.Distillery {
    /// <summary>
    /// The dialog used to set the parameters for converting PDF to/from other file types.
    /// </summary>
    public class SaveAsDialog {
        #region Fields

        /** Constants **/
        private const int PASSWORD_RETRY_COUNT = 3;

        // Extension registry key
        private static readonly string BREWERY_REG_KEY = @"Software\Mirilix Software\" +
            UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\";

        /** Supported Converter Mechanisms **/
        private List<ConverterFileType> _supportedFileTypes = Util.FileFormatList;
        /// <summary>
        /// Maps the zero-based position of each filter in the dialog to its file type. The dialog's
        /// SelectedFileTypeIndex is one-based, so every lookup subtracts one. Filled in Initialize
        /// in the same order as _supportedFileTypes.
        /// </summary>
        private Dictionary<int, ConverterFileType> _indexFileType = new Dictionary<int, ConverterFileType>();
        /// <summary>
        /// Per file type, Item1 is the filter's display name and Item2 its extension pattern
        /// string, which may hold several patterns separated by semicolons.
        /// </summary>
        private Dictionary<ConverterFileType, Tuple<string, string>> _fileTypeDescriptions = Util.FileFormatDictionary;

        /// <summary>
        /// Display names for each color depth. FillColorDepthCombo looks up a name here with the
        /// indexer for every depth a file type supports, so each such depth needs an entry.
        /// </summary>
        private Dictionary<ConverterColorDepth, string> _colorDepthNames =
            new Dictionary<ConverterColorDepth, string>
                {
                    { ConverterColorDepth.c24BitColor, CoreLoc.Translated.ColorSettingTrue },
                    { ConverterColorDepth.c256Color, CoreLoc.Translated.ColorSetting256 },
                    { ConverterColorDepth.c16Color, CoreLoc.Translated.ColorSetting16 },
                    { ConverterColorDepth.cGrayScale, CoreLoc.Translated.ColorSettingGray },
                    { ConverterColorDepth.cMonochrome, CoreLoc.Translated.ColorSettingMono }
                };

        /// <summary>
        /// Maps each position in the color combo to the depth shown there. FillColorDepthCombo
        /// rebuilds it whenever the file type changes, so ColorDepth's getter and setter go through
        /// it rather than casting the index.
        /// </summary>
        private Dictionary<int, ConverterColorDepth> _currentColorDepths = new Dictionary<int, ConverterColorDepth>();

        /** User entered options **/
        private JobOpts _jobOptions;
        /// <summary>
        /// Appended to the registry path, giving each calling program its own set of remembered
        /// choices.
        /// </summary>
        private string _appName;
        /// <summary>
        /// Created in Initialize; the properties below read or write its controls, so Initialize
        /// must run before any of them.
        /// </summary>
        private CommonSaveFileDialog _dialog;
        /// <summary>
        /// Set only after a password opens a protected target with both edit and assemble rights.
        /// </summary>
        private string _userEnteredPassword;
        /// <summary>
        /// Keyed by file type; each value is itself a Hashtable whose keys are the color depths
        /// that type can render.
        /// </summary>
        private Hashtable _supportedColorDepths;

        /// <summary>
        /// Holds the PDF post-processing settings between the constructor, the Manage dialog and
        /// ShowDialog, which copies them into the JobOpts.
        /// </summary>
        private PostProcessOptions _postProcessOptions = new PostProcessOptions();

        /** GUI widgets **/
        private CommonFileDialogCheckBox _checkOpenFile;
        /// <summary>
        /// Each option group pairs a group box with its inner control, and FileTypeChanged sets
        /// both visibility flags together.
        /// </summary>
        private CommonFileDialogGroupBox _groupColorSetting;
        private CommonFileDialogComboBox _comboColorSetting;
        private CommonFileDialogGroupBox _groupAppendMode;
        private CommonFileDialogComboBox _comboAppendMode;
        private CommonFileDialogGroupBox _groupCompression;
        /// <summary>
        /// Positions 0, 1 and 2 stand for JPEG, Flate and Default compression; see
        /// ImageCompression.
        /// </summary>
        private CommonFileDialogRadioButtonList _compressionRadioList;

        private CommonFileDialogGroupBox _groupJPEGCompression;
        /// <summary>
        /// Positions 0 to 3 map to JPEGQuality enum values by a plain cast.
        /// </summary>
        private CommonFileDialogComboBox _comboJPEG;

        // Resolution settings
        private CommonFileDialogGroupBox _groupResolution;
        /// <summary>
        /// Position 0 is print quality and position 1 is draft; PrintQuality is true only for
        /// position 0.
        /// </summary>
        private CommonFileDialogRadioButtonList _lineRadioList;
        private CommonFileDialogLabel _labelDPICombo;
        /// <summary>
        /// Holds thirteen numeric resolutions followed by a Default entry, and the DPI setter's
        /// switch relies on this exact order.
        /// </summary>
        private CommonFileDialogComboBox _comboDPI;

        // settings for post process options
        private CommonFileDialogGroupBox _groupPostProcessing;
        /// <summary>
        /// Toggling it enables or disables the Manage button through
        /// checkEnablePostProcessing_CheckedChanged.
        /// </summary>
        private CommonFileDialogCheckBox _checkEnablePostProcessing;

        private CommonFileDialogButton _buttonManagePostProcessing;

        private CommonFileDialogGroupBox _groupAntiAliasing;
        private CommonFileDialogLabel _labelTextAA;
        /// <summary>
        /// Positions map to AliasLevel values by a plain cast, as do those of the graphics combo
        /// below.
        /// </summary>
        private CommonFileDialogComboBox _comboTextAA;
        private CommonFileDialogLabel _labelGraphicsAA;
        private CommonFileDialogComboBox _comboGraphicsAA;

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveAsDialog"/> class.
        /// </summary>
        /// <param name="appName">The program we want to read from the registry.</param>
        /// <param name="fullpath">Target save file path.</param>
        /// <param name="jobOptions">The associated JobOpts that represent what settings the user has selected.</param>
        /// <param name="supportedColorDepths">The list of valid color depths that can be rendered for the given product.</param>        
        public SaveAsDialog(string appName, string fullpath, JobOpts jobOptions, Hashtable supportedColorDepths) {
            _jobOptions = jobOptions;
            _appName = appName;
            _supportedColorDepths = supportedColorDepths;

            // Initalize the dialog widgets
            Initialize();

            // Open the registry for the current user and get the settings from last time
            string programsPath = BREWERY_REG_KEY + _appName;
            // Opened read-only. If the key is absent the result is null, and the defaults set in
            // Initialize stay in place.
            IBBRegistryKey opensRegistry = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(programsPath);
            if(opensRegistry != null) {
                // Each value goes through a property setter that turns it into a control
                // selection; ".pdf" is the fallback when the value is absent.
                FileExtension = (string)opensRegistry.GetValue("DefaultFileType", ".pdf");
                // Any stored text other than "0" ticks the open-in-viewer box, and so does the "1"
                // default.
                OpenFile = (string)opensRegistry.GetValue("OpenInViewer", "1") != "0";
                // ShowDialog writes depths and modes as strings. Each value therefore goes through
                // ToString and int.Parse, which accepts both a stored string and the numeric
                // default.
                ColorDepth = (ConverterColorDepth)int.Parse(opensRegistry.GetValue("ColorDepth", 4).ToString());
                AppendMode = (ConverterAppendMode)int.Parse(opensRegistry.GetValue("AppendMode", 0).ToString());
                // A stored "0" means print quality; any other text selects draft.
                PrintQuality = ((string)opensRegistry.GetValue("LineQuality", "0") == "0");

                opensRegistry.Close();
            }

            // A folder path opens the dialog in that folder with an empty name. Any other path is
            // split into folder and file name.
            if(Directory.Exists(fullpath)) {
                _dialog.InitialDirectory = fullpath;
                FileName = string.Empty;
            } else {
                string directory = Path.GetDirectoryName(fullpath);
                // A folder given as a OneDrive for Business web path is mapped to the local
                // OneDrive folder before the existence check.
                directory = OnedriveDirectoryChange(directory);
                // Falls back to the Documents folder under the user profile when the folder
                // doesn't exist.
                _dialog.InitialDirectory = Directory.Exists(directory) ? directory :
                    Path.Combine(Environment.ExpandEnvironmentVariables("%userprofile%"), "Documents");
                FileName = Path.GetFileName(fullpath);
            }
            // The remaining options come from the JobOpts rather than the registry.
            DPI = _jobOptions.ImageResolution;
            // The JobOpts stores enum settings as ints, so they are cast back here; ShowDialog
            // casts them forward again.
            ImageCompression = (ConverterImageCompression)_jobOptions.ImageCompression;

            GraphicsAliasQuality = (AliasLevel)_jobOptions.ImageAliasingGraphics;
            TextAliasQuality = (AliasLevel)_jobOptions.ImageAliasingText;

            // JpegQuality is stored in steps of 25. Dividing by 25 and subtracting one maps 25,
            // 50, 75 and 100 to combo positions 0 to 3; for example, 75 / 25 - 1 = 2 (High).
            // Math.Max keeps small values at position 0: 10 gives 0 - 1 = -1, which is clamped to
            // 0.
            JPEGQuality = (JPEGQuality)(Math.Max(0, (_jobOptions.JpegQuality / 25) - 1));
            EnablePostProcessing = _jobOptions.PDFPostProcess;

            // The post-processing settings are copied field by field into the local
            // PostProcessOptions. The Manage dialog can edit them there before ShowDialog copies
            // them back.
            PostProcessOptions.Version = (PDFVersion)_jobOptions.PDFVersion;
            PostProcessOptions.CombineAdjacentImages = _jobOptions.PDFCombineAdjacentImages;
            PostProcessOptions.FixStripedImage = _jobOptions.PDFFixStripedImageTransparency;
            PostProcessOptions.OptimizeSolidImage = _jobOptions.PDFOptimizeSolidColorImages;
            PostProcessOptions.ProcessWipeouts = _jobOptions.PDFProcessMasks;
            PostProcessOptions.RemoveTextClipping = _jobOptions.PDFRemoveTextClipping;
            PostProcessOptions.SimplifyClippingPaths = _jobOptions.PDFSimplifyClippingPaths;
        }

        /// <summary>
        /// The constructor, the Manage button handler and ShowDialog all go through this property,
        /// so assigning a new object here changes what ShowDialog copies into the JobOpts.
        /// </summary>
        public PostProcessOptions PostProcessOptions {
            get { return _postProcessOptions; }
            set { _postProcessOptions = value; }
        }

        /// <summary>
        /// When true, FileName adds the selected type's extension to a name typed without one, and
        /// ShowDialog stores that extension as the default type.
        /// </summary>
        public bool RequireFileExtension { get; set; }

        /// <summary>
        /// Gets or sets the full path of the output file when the user clicks on Save. If 'RequireFileExtension' is 'true'
        /// and the filename extension isn't already of the proper file type then the 'FileExtension' will be appended.
        /// </summary>
        public string FileName {
            // FileExtension reads the extension of the chosen name, so the suffix is added only
            // when that name has none. For example, "report" becomes "report" plus the first
            // pattern of the selected filter with its asterisks trimmed.
            get {
                return RequireFileExtension && string.IsNullOrWhiteSpace(FileExtension) ? 
                                                            _dialog.FileName + SelectedFileTypeExtension : _dialog.FileName;
            }
            // The setter only fills the name box shown when the dialog opens; the getter returns
            // the name the user confirmed.
            set { _dialog.DefaultFileName = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the current working directory for the dialog. This will be the last directory
        /// the user browsed if this value is not specified when showing the dialog.
        /// </summary>
        public string DefaultDirectory { set { _dialog.DefaultDirectory = value; } }

        /// <summary>
        /// Gets or sets the extension associated with the currently selected file type in the "Save As Dialog"
        /// </summary>
        private string FileExtension {
            get {
                // Empty when the dialog's file name has no extension.
                return Path.GetExtension(_dialog.FileName);
            }
            set {
                try {
						// Picks the first file type whose pattern string contains the given
						// extension; ".pdf" matches a pattern such as "*.pdf". If none matches,
						// First throws and the catch below leaves the selection unchanged.
						var ft = _fileTypeDescriptions.First(e => e.Value.Item2.Contains(value));

						// IndexOf on _supportedFileTypes gives the same position as
						// _indexFileType, because both follow the filter order built in
						// Initialize.
						_dialog.SelectedFileTypeIndex = _supportedFileTypes.IndexOf(ft.Key) + 1; // File Dialog index starts with 1
                    // Also sets the extension the dialog appends to a bare name, since
                    // AlwaysAppendDefaultExtension is turned on in Initialize.
                    _dialog.DefaultExtension = value;
                } catch(Exception) {
                    // Do nothing if the value cannot be converted
                }
            }
        }

        private string SelectedFileTypeExtension {
            get {
                // Converts the dialog's one-based filter index back to a zero-based key.
                var selectedFileType = _indexFileType[_dialog.SelectedFileTypeIndex - 1];
                var extensions = _fileTypeDescriptions[selectedFileType].Item2;
                // Only the first pattern of a multi-pattern filter is used. For example,
                // "*.tif;*.tiff" is cut to "*.tif", and trimming the asterisk leaves ".tif".
                if(extensions.Contains(";")) {
                    extensions = extensions.Substring(0, extensions.IndexOf(";"));
                }
                return extensions.Trim('*');
            }
        }

        /// <summary>
        /// Gets or sets the whether to attempt to open the newly converted PDF into a view after converting.
        /// </summary>
        public bool OpenFile {
            get { return _checkOpenFile.IsChecked; }
            set {
                _checkOpenFile.IsChecked = value;
            }
        }

        /// <summary>
        /// Gets or sets the color depth of the output file.
        /// </summary>
        public ConverterColorDepth ColorDepth {
            // Looks up the depth for the selected position; the mapping depends on which file
            // type's depths are currently loaded into the combo.
            get { return _currentColorDepths[_comboColorSetting.SelectedIndex]; }
            set {
                try {
                    // Finds the combo position showing this depth. A depth the current file type
                    // lacks makes First throw, and the catch keeps the current selection.
                    var index = _currentColorDepths.First(e => e.Value == value);
                    _comboColorSetting.SelectedIndex = index.Key;
                } catch(Exception) {
                    // Do nothing if the value cannot be converted to a valid color depth index
                }
            }
        }

        /// <summary>
        /// Gets or sets the append mode of the output file when the user clicks on "Save".
        /// </summary>
        public ConverterAppendMode AppendMode {
            // Relies on the combo holding Overwrite, Append and Prepend in the same order as the
            // enum values.
            get { return (ConverterAppendMode) _comboAppendMode.SelectedIndex; }
            set { _comboAppendMode.SelectedIndex = (int)value; }
        }

        /// <summary>
        /// Gets or sets the image copression type of the output file when user clicks on "Save".
        /// </summary>
        public ConverterImageCompression ImageCompression {
            get {
                var imageCompression = ConverterImageCompression.Default;

                // The radio order set in Initialize decides the mapping: 0 is JPEG, 1 is Flate and
                // anything else is Default.
                switch(_compressionRadioList.SelectedIndex) {
                    case 0:
                    imageCompression = ConverterImageCompression.JPEG;
                    break;

                    case 1:
                    imageCompression = ConverterImageCompression.Flate;
                    break;

                    default:
                    imageCompression = ConverterImageCompression.Default;
                    break;
                }

                return imageCompression;
            }

            set {
                // A value outside these three cases leaves the radio selection as it was.
                switch(value) {
                    case ConverterImageCompression.Default:
                    _compressionRadioList.SelectedIndex = 2;
                    break;

                    case ConverterImageCompression.JPEG:
                    _compressionRadioList.SelectedIndex = 0;
                    break;

                    case ConverterImageCompression.Flate:
                    _compressionRadioList.SelectedIndex = 1;
                    break;
                }
            }
        }

        public JPEGQuality JPEGQuality {
            // Casts directly between combo position and enum value, so the four items added in
            // Initialize must follow the enum order.
            get { return (JPEGQuality) _comboJPEG.SelectedIndex; }
            set { _comboJPEG.SelectedIndex = (int)value; }
        }

        /// <summary>
        /// Hides only the print/draft radio list; the DPI combo in the same group stays visible.
        /// </summary>
        public bool ShowPrintQuality { set { _lineRadioList.Visible = value; } }

        public bool PrintQuality {
            get { return (_lineRadioList.SelectedIndex == 0); }
            // True selects position 0 (print) and false selects position 1 (draft), matching the
            // getter.
            set { _lineRadioList.SelectedIndex = value ? 0 : 1; }
        }

        public int DPI {
            get {
                // The selected item's text is the value itself, so the item "300" parses to 300.
                var selectedItem = _comboDPI.Items[_comboDPI.SelectedIndex];
                // An item whose text starts with "[" yields -1; the setter maps -1 to the last
                // item, position 13.
                return selectedItem.Text.StartsWith("[") ? -1 : int.Parse(selectedItem.Text);
            }
            set {
                // Each known resolution maps to its position in the list built in Initialize. Any
                // other value, such as 500, falls to the default case.
                switch(value) {
                    case 72:
                    _comboDPI.SelectedIndex = 0;
                    break;
                    case 96:
                    _comboDPI.SelectedIndex = 1;
                    break;
                    case 120:
                    _comboDPI.SelectedIndex = 2;
                    break;
                    case 150:
                    _comboDPI.SelectedIndex = 3;
                    break;
                    case 200:
                    _comboDPI.SelectedIndex = 4;
                    break;
                    case 250:
                    _comboDPI.SelectedIndex = 5;
                    break;
                    case 300:
                    _comboDPI.SelectedIndex = 6;
                    break;
                    case 350:
                    _comboDPI.SelectedIndex = 7;
                    break;
                    case 400:
                    _comboDPI.SelectedIndex = 8;
                    break;
                    case 450:
                    _comboDPI.SelectedIndex = 9;
                    break;
                    case 600:
                    _comboDPI.SelectedIndex = 10;
                    break;
                    case 900:
                    _comboDPI.SelectedIndex = 11;
                    break;
                    case 1200:
                    _comboDPI.SelectedIndex = 12;
                    break;
                    case -1:
                    _comboDPI.SelectedIndex = 13;
                    break;
                    default:
                    // Unlisted resolutions select position 6, which is 300, the same default
                    // Initialize uses.
                    _comboDPI.SelectedIndex = 6;
                    break;
                }
            }
        }

        public bool EnablePostProcessing {
            get { return _checkEnablePostProcessing.IsChecked; }
            set {
                _checkEnablePostProcessing.IsChecked = value;
                // The button state is set directly here so it matches the check box after the
                // constructor assigns the value from the JobOpts.
                _buttonManagePostProcessing.Enabled = _checkEnablePostProcessing.IsChecked;
            }
        }

        public AliasLevel TextAliasQuality {
            // Combo positions cast straight to AliasLevel, so the three items must follow the enum
            // order.
            get { return (AliasLevel)_comboTextAA.SelectedIndex; }
            set { _comboTextAA.SelectedIndex = (int)value; }
        }

        public AliasLevel GraphicsAliasQuality {
            get { return (AliasLevel)_comboGraphicsAA.SelectedIndex; }
            set { _comboGraphicsAA.SelectedIndex = (int)value; }
        }

        #endregion Public Methods

        #region Private Methods

        private static string OnedriveDirectoryChange(string dir) {
            // Only paths containing the OneDrive for Business personal marker are rewritten; all
            // others pass through unchanged.
            if(dir.Contains(@"-my.sharepoint.com\personal\")) {
                var regResult = @"-my.sharepoint.com\personal\";
                // Splitting on both the marker and "Documents" puts the host part at index 0 and
                // the account segment at index 1. The text after "Documents" lands at index 2,
                // which is the sub-path inside the user's files.
                var splitDir = dir.Split(new string[]{regResult , @"Documents"}, StringSplitOptions.None);
                var fullName = splitDir[2];
                // That sub-path is appended to the local OneDrive root read from the OneDrive
                // environment variable; a sub-path starting with a backslash joins it as a folder.
                dir = Environment.GetEnvironmentVariable("OneDrive") + fullName;
            }
            return dir;
        }

        /// <summary>
        /// Shows the Save As dialog box.
        /// </summary>
        /// <returns>The <see cref="DialogResult"/> associated with the dialog.</returns>
        public DialogResult ShowDialog(IntPtr parent) {
            // Changes are kept only when the user clicks Save and CanSaveAs accepts the target.
            // Otherwise Cancel is returned and nothing is written.
            if(_dialog.ShowDialog(parent) == CommonFileDialogResult.Ok && CanSaveAs()) {
                // Set registry settings
                string programsPath = BREWERY_REG_KEY + _appName;
                // Opened for writing but not created. If the key is missing, the choices are not
                // remembered, though the JobOpts are still updated below.
                IBBRegistryKey opensRegistry = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(programsPath, true);
                if(opensRegistry != null) {
                    try {
                        // Mirrors the FileName getter: when the extension was appended
                        // automatically, the filter's extension is stored instead of the empty one
                        // the user typed.
                        if(RequireFileExtension && string.IsNullOrWhiteSpace(FileExtension)) {
                            opensRegistry.SetValue("DefaultFileType", SelectedFileTypeExtension);
                        } else {
                            opensRegistry.SetValue("DefaultFileType", FileExtension);
                        }

                        // Every value is stored as a string, and the constructor parses them back.
                        opensRegistry.SetValue("OpenInViewer", OpenFile ? "1" : "0", RegistryValueKind.String);
                        // The enum is cast to int and stored in string form, which the constructor
                        // reads back with int.Parse.
                        opensRegistry.SetValue("ColorDepth", (int)ColorDepth, RegistryValueKind.String);
                        opensRegistry.SetValue("AppendMode", (int)AppendMode, RegistryValueKind.String);
                        opensRegistry.SetValue("LineQuality", PrintQuality ? "0" : "1", RegistryValueKind.String);
                    } catch(Exception) {
                        // Do nothing if one of the keys fails to set to the Registry
                    }

                    // Closed after the try so that a failed write still releases the key.
                    opensRegistry.Close();
                }

                // The JobOpts are updated whether or not the registry write succeeded.
                _jobOptions.ImageResolution = DPI;
                _jobOptions.ImageCompression = (int)ImageCompression;
                _jobOptions.ImageAliasingGraphics = (int)GraphicsAliasQuality;
                _jobOptions.ImageAliasingText = (int)TextAliasQuality;

                // The inverse of the constructor's mapping: positions 0 to 3 give 25, 50, 75 or
                // 100, so High (2) gives 75.
                _jobOptions.JpegQuality = (((int)JPEGQuality) + 1) * 25;
                _jobOptions.PDFPostProcess = EnablePostProcessing;
                _jobOptions.PDFVersion = (int)PostProcessOptions.Version;
                _jobOptions.PDFCombineAdjacentImages = PostProcessOptions.CombineAdjacentImages;
                _jobOptions.PDFFixStripedImageTransparency = PostProcessOptions.FixStripedImage;
                _jobOptions.PDFOptimizeSolidColorImages = PostProcessOptions.OptimizeSolidImage;
                _jobOptions.PDFProcessMasks = PostProcessOptions.ProcessWipeouts;
                _jobOptions.PDFRemoveTextClipping = PostProcessOptions.RemoveTextClipping;
                _jobOptions.PDFSimplifyClippingPaths = PostProcessOptions.SimplifyClippingPaths;

                return DialogResult.OK;
            }

            // Reached when the dialog was cancelled or CanSaveAs refused the target.
            return DialogResult.Cancel;
        }

        /// <summary>
        /// The same object the constructor received, updated in place by ShowDialog after a
        /// confirmed save.
        /// </summary>
        public JobOpts JobOptions {
            get { return _jobOptions; }
        }

        /// <summary>
        /// Checks if an existing output file can be appended or prepended to when the append mode is not
        /// overwrite (appendMode != ConverterAppendMode.Overwrite). Offers the user a warning if they try to convert this file.
        /// </summary>
        /// <returns>True if the resulting file can be saved.</returns>
        private bool CanSaveAs() {
            /** Will ignore the saveAs verification in the follow cases:
             *  - User has selected to overwrite the output file
             *  - The output file doesn't already exist.
             **/
            bool foundSamePath = true;
            // No check is needed when the target will be replaced or doesn't exist yet, because
            // nothing is merged into an existing file.
            if(AppendMode == ConverterAppendMode.Overwrite || !File.Exists(FileName)) {
                return foundSamePath;
            }

            /** Tries to find whether the output file is writable or not **/
            // Retrieving the value of last saved OwnerPW from the registry
            IBBRegistryKey encryptionKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(
                BREWERY_REG_KEY + _appName + @"\Encryption");
            try {
                BBEncryption.Decrypt((string)encryptionKey.GetValue("OwnerPW", ""));
            }
            finally {
                // Closed in the finally block so the key is released even if reading or decrypting
                // throws.
                encryptionKey.Close();
            }

            Documents.DocumentOpenResultEnu aResultEnu = Documents.DocumentOpenResultEnu.l_Unknown;
            Documents documents = new Documents(null);
            // If the document needs a password while opening, this handler asks the user for one.
            documents.OnPromptPassword += DocumentsOnPromptPassword;
            // The document is opened so its security flags and package status can be checked
            // before anything is appended to it.
            var mDocument = documents.Open(FileName, false, out aResultEnu);
            // A document that couldn't be opened blocks the save.
            if(mDocument == null) {
                return false;
            }

            // Appending or prepending needs assemble rights. Without them the user gets a password
            // prompt, and the save goes ahead only if that prompt ends without cancelling.
            if(!mDocument.DocSecurityFlags.CanAssembleDocument) {
                var ar = new Documents.PromptPasswordEventArgs();
                // The open document is passed as the password target, so an accepted password
                // authenticates that same document.
                DocumentsOnPromptPassword(mDocument, ar);
                foundSamePath = !ar.CancelLoad;
            }

            /** Package unable to redact / combined with other files **/

            if(foundSamePath && mDocument.IsPackage) {
                // Package files can't be combined with other files, so the save is refused with an
                // error message naming the file.
                foundSamePath = false;
                MessageBox.Show(string.Format(CoreLoc.Translated.PrependErrorMessge, Path.GetFileName(FileName)),
                    CoreLoc.Translated.PrependErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Releases the opened document on both the accepted and refused paths that reach this
            // point.
            documents.Close(mDocument);
            return foundSamePath;
        }

        /// <summary>
        /// Public so it can serve as the OnPromptPassword handler and can also be called directly
        /// by CanSaveAs. The outcome is passed back through e.CancelLoad.
        /// </summary>
        public void DocumentsOnPromptPassword(DradeZa.Document pDocument, Documents.PromptPasswordEventArgs e) {
            // The input box shows the file name and masks the typed characters.
            DialogInputBoxWinForms dlgInput = new DialogInputBoxWinForms(CoreLoc.Translated.StrPassword) {
                Statement = Path.GetFileName(pDocument.FileName) + " " + CoreLoc.Translated.StrIsProtectedPleaseEnterAPassword,
                Prompt = CoreLoc.Translated.StrPassword + @":",
                UseSystemPasswordChar = true,
                Image = Mirilix.Core.Utilities.UI.Framework.DialogWinForms.DialogBoxImageEnu.eImageWarning
            };

            try {
            // The user gets up to PASSWORD_RETRY_COUNT tries, and each failed try shows a message.
            for(int iAttempt = 0; iAttempt < PASSWORD_RETRY_COUNT; iAttempt++) {
                if(dlgInput.ShowDialog() == DialogResult.OK) {
                    // A password counts only if it authenticates and the document then grants both
                    // edit and assemble rights. A valid password with fewer rights is treated like
                    // a wrong one.
                    if(!pDocument.Authenticate(dlgInput.Value) || !pDocument.DocSecurityFlags.CanEdit ||
	                    !pDocument.DocSecurityFlags.CanAssembleDocument) {
                        MessageBox.Show(dlgInput, CoreLoc.Translated.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);

                        // With a count of three, failures on tries 0 and 1 loop again, while a
                        // failure on try 2 ends with CancelLoad set.
                        if(iAttempt == (PASSWORD_RETRY_COUNT - 1)) {
                            e.CancelLoad = true;
                            return;
                        }
                    } else {
                        _userEnteredPassword = dlgInput.Value;
                        e.CancelLoad = false;
                        return;
                    }
                } else {
                    // Cancelling the input box ends the prompt at once, with no further tries.
                    e.CancelLoad = true;
                    return;
                }
            }
            // When the count is at least one, every path through the loop returns, so this line
            // runs only if the loop body runs zero times.
            e.CancelLoad = true;
            } finally {
                // Disposes the input box on every return path from the loop.
                dlgInput.Dispose();
            }
        }

        /// <summary>
        /// Initalizes the Common Dialog.
        /// </summary>
        private void Initialize() {
            // Init Dialog
            _dialog = new CommonSaveFileDialog {
                OverwritePrompt = true,
                EnsurePathExists = true,
                AlwaysAppendDefaultExtension = true
            };

            // Open File check
            _checkOpenFile = new CommonFileDialogCheckBox("CheckOpenFile", CoreLoc.Translated.SaveAsDialogCheckBoxOpenFile, true);
            _checkOpenFile.IsProminent = true;

            _dialog.Controls.Add(_checkOpenFile);

            // Init Format Types | Associated Extensions
            int index = 0;
            // Cleared so the position map matches exactly the filters added below.
            _indexFileType.Clear();
            // Filters and _indexFileType are built in one pass, so zero-based position n here is
            // one-based index n+1 in the dialog for the same file type.
            foreach(ConverterFileType formatType in _supportedFileTypes) {
                _indexFileType.Add(index++, formatType);
                _dialog.Filters.Add(new CommonFileDialogFilter(_fileTypeDescriptions[formatType].Item1, _fileTypeDescriptions[formatType].Item2));
            }
            // Fires when the user switches filters, and adjusts the visible options and the
            // color-depth list.
            _dialog.FileTypeChanged += FileTypeChanged;

            // Init ColorSetting combo
            _comboColorSetting = new CommonFileDialogComboBox("ComboColorSetting");

            _groupColorSetting = new CommonFileDialogGroupBox("GroupColorSetting", CoreLoc.Translated.ColorSetting);
            _groupColorSetting.Items.Add(_comboColorSetting);

            _dialog.Controls.Add(_groupColorSetting);
            // Starts with PDF's depths. Since only the JPEG quality and anti-aliasing groups are
            // hidden below, the PDF layout shows until FileTypeChanged first runs.
            FillColorDepthCombo(ConverterFileType.PDF);

            // Init AppendMode combo
            _comboAppendMode = new CommonFileDialogComboBox("ComboAppendMode");
            _comboAppendMode.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveModeOverwrite));
            _comboAppendMode.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveModeAppend));
            _comboAppendMode.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveModePrepend));
            // The item order must match ConverterAppendMode, since AppendMode casts between
            // positions and enum values.
            _comboAppendMode.SelectedIndex = 0; // Overwrite is default

            _groupAppendMode = new CommonFileDialogGroupBox("GroupAppendMode", CoreLoc.Translated.SaveMode);
            _groupAppendMode.Items.Add(_comboAppendMode);

            _dialog.Controls.Add(_groupAppendMode);

            // Init PDF Compression Radio Buttons and update UI
            _compressionRadioList = new CommonFileDialogRadioButtonList("LineRadioList");
            _compressionRadioList.Items.Add(new CommonFileDialogRadioButtonListItem(CoreLoc.Translated.RadioButtonImageCompPhotographs));
            _compressionRadioList.Items.Add(new CommonFileDialogRadioButtonListItem(
                CoreLoc.Translated.SaveAsDialogRadioButtonImageCompressionGraphicsZIP));
            _compressionRadioList.Items.Add(new CommonFileDialogRadioButtonListItem(CoreLoc.Translated.Default));
            // The positions match ImageCompression: 0 is JPEG, 1 is Flate and 2 is Default.
            _compressionRadioList.SelectedIndex = 1; // Graphic compression by default

            _groupCompression = new CommonFileDialogGroupBox("CompressionGroup",
                CoreLoc.Translated.SaveAsDialogGroupBoxImageCompression);
            _groupCompression.Items.Add(_compressionRadioList);

            _dialog.Controls.Add(_groupCompression);

            // Initialize JPEG compression
            _comboJPEG = new CommonFileDialogComboBox("ComboJPEG");
            _comboJPEG.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityLow));
            _comboJPEG.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityMedium));
            _comboJPEG.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityHigh));
            _comboJPEG.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityMaximum));
            // Position 2 corresponds to a JpegQuality of 75 in the JobOpts mapping.
            _comboJPEG.SelectedIndex = 2; // High by default

            _groupJPEGCompression = new CommonFileDialogGroupBox("JPEGCompressionGroup",
                CoreLoc.Translated.SaveAsDialogLabelJPEGQuality);
            _groupJPEGCompression.Items.Add(_comboJPEG);

            _dialog.Controls.Add(_groupJPEGCompression);
            // Hidden until FileTypeChanged selects JPEG.
            _groupJPEGCompression.Visible = false;

            // Initialize DPI
            _lineRadioList = new CommonFileDialogRadioButtonList("LineRadioList");
            _lineRadioList.Items.Add(new CommonFileDialogRadioButtonListItem(CoreLoc.Translated.RadioButtonPrint));
            _lineRadioList.Items.Add(new CommonFileDialogRadioButtonListItem(CoreLoc.Translated.
                                                                                        SaveAsDialogRadioButtonResolutionDraft));
            _lineRadioList.SelectedIndex = 0; // Print quality by default

            _labelDPICombo = new CommonFileDialogLabel("LabelDPICombo", CoreLoc.Translated.ImageDPI);

            _comboDPI = new CommonFileDialogComboBox("ComboDPI");
            // The DPI getter parses these item texts back to numbers, and their order matches the
            // DPI setter's switch.
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("72"));
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("96"));
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("120"));
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("150"));
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("200"));
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("250"));
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("300"));
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("350"));
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("400"));
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("450"));
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("600"));
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("900"));
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem("1200"));
            // This is position 13, which the DPI setter selects for -1.
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.Default));
            _comboDPI.SelectedIndex = 6; // 300 by default

            _groupResolution = new CommonFileDialogGroupBox("ResolutionGroup", CoreLoc.Translated.Resolution);
            _groupResolution.Items.Add(_lineRadioList);
            _groupResolution.Items.Add(_labelDPICombo);
            _groupResolution.Items.Add(_comboDPI);

            _dialog.Controls.Add(_groupResolution);

            // Initialize post process options
            _checkEnablePostProcessing = new CommonFileDialogCheckBox("EnablePostProcessing", CoreLoc.Translated.Enable, false);
            // Keeps the Manage button enabled only while post-processing is checked.
            _checkEnablePostProcessing.CheckedChanged += checkEnablePostProcessing_CheckedChanged;

            _buttonManagePostProcessing = new CommonFileDialogButton("ManagePostProcessing",
                CoreLoc.Translated.SaveAsDialogButtonPostProcessingManage);
            // Starts disabled because the check box starts unchecked.
            _buttonManagePostProcessing.Enabled = _checkEnablePostProcessing.IsChecked;
            // Opens the post-processing options dialog.
            _buttonManagePostProcessing.Click += _buttonManagePostProcessing_Click;

            _groupPostProcessing = new CommonFileDialogGroupBox("PostProcessingGroup",
                CoreLoc.Translated.SaveAsDialogGroupBoxPostProcessing);
            _groupPostProcessing.Items.Add(_checkEnablePostProcessing);
            _groupPostProcessing.Items.Add(_buttonManagePostProcessing);

            _dialog.Controls.Add(_groupPostProcessing);

            // Initialize image AA options
            _labelTextAA = new CommonFileDialogLabel("LabelTextAA", CoreLoc.Translated.ComboBoxFieldTypeItems);
            _comboTextAA = new CommonFileDialogComboBox("ComboTextAA");

            // Three positions matching the AliasLevel values read by TextAliasQuality.
            _comboTextAA.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityLow));
            _comboTextAA.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityMedium));
            _comboTextAA.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityHigh));
            _comboTextAA.SelectedIndex = 2; // High by default

            _labelGraphicsAA = new CommonFileDialogLabel("LabelGraphicsAA", CoreLoc.Translated.AntiAliasGraphics);
            _comboGraphicsAA = new CommonFileDialogComboBox("ComboGraphicsAA");

            _comboGraphicsAA.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityLow));
            _comboGraphicsAA.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityMedium));
            _comboGraphicsAA.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityHigh));
            _comboGraphicsAA.SelectedIndex = 2; // High by default

            _groupAntiAliasing = new CommonFileDialogGroupBox("AntiAliasingGroup",
                CoreLoc.Translated.SaveAsDialogGroupBoxImageAntiAliasing);
            _groupAntiAliasing.Items.Add(_labelTextAA);
            _groupAntiAliasing.Items.Add(_comboTextAA);
            _groupAntiAliasing.Items.Add(_labelGraphicsAA);
            _groupAntiAliasing.Items.Add(_comboGraphicsAA);

            _dialog.Controls.Add(_groupAntiAliasing);
            // Hidden until FileTypeChanged selects an image format.
            _groupAntiAliasing.Visible = false;
        }

        /// <summary>
        /// Fills the color depth combo with the supported color depths that can be rendered for the selected file type.
        /// </summary>
        /// <param name="fileType">The file type to obtain the color depths for.</param>
        private void FillColorDepthCombo(ConverterFileType fileType) {
            // Cleared first so positions restart at zero and match the refilled combo.
            _currentColorDepths.Clear();

            // Gets the inner table of depths for this file type.
            var colorDepths = (Hashtable)_supportedColorDepths[fileType];

            if(_comboColorSetting.Items.Count > 0) {
                // Old items are removed through the dialog before new ones are added and then
                // attached below.
                _comboColorSetting.RemoveAllItems(_dialog);
            }

            var index = 0;
            // Hashtable key order isn't fixed, so each position is recorded in _currentColorDepths
            // rather than assumed.
            foreach(ConverterColorDepth depth in colorDepths.Keys) {
                _comboColorSetting.Items.Add(new CommonFileDialogComboBoxItem(_colorDepthNames[depth]));
                _currentColorDepths.Add(index++, depth);
            }
            _comboColorSetting.AttachItems(_dialog);

            // With one depth or none there is nothing to choose, so both the group and the combo
            // are hidden.
            _groupColorSetting.Visible = _comboColorSetting.Items.Count > 1;
            _comboColorSetting.Visible = _comboColorSetting.Items.Count > 1;
        }

        private void _buttonManagePostProcessing_Click(object sender, EventArgs e) {
            // The options are copied into the modal dialog and copied back only when the user
            // clicks OK, so Cancel leaves them unchanged.
            using(PostProcessDialog aDlg = new PostProcessDialog()) {
                aDlg.Version = PostProcessOptions.Version;
                aDlg.CombineAdjacentImages = PostProcessOptions.CombineAdjacentImages;
                aDlg.FixStripedImage = PostProcessOptions.FixStripedImage;
                aDlg.OptimizeSolidImage = PostProcessOptions.OptimizeSolidImage;
                aDlg.ProcessWipeouts = PostProcessOptions.ProcessWipeouts;
                aDlg.RemoveTextClipping = PostProcessOptions.RemoveTextClipping;
                aDlg.SimplifyClippingPaths = PostProcessOptions.SimplifyClippingPaths;

                if(aDlg.ShowDialog() == DialogResult.OK) {
                    PostProcessOptions.Version = aDlg.Version;
                    PostProcessOptions.CombineAdjacentImages = aDlg.CombineAdjacentImages;
                    PostProcessOptions.FixStripedImage = aDlg.FixStripedImage;
                    PostProcessOptions.OptimizeSolidImage = aDlg.OptimizeSolidImage;
                    PostProcessOptions.ProcessWipeouts = aDlg.ProcessWipeouts;
                    PostProcessOptions.RemoveTextClipping = aDlg.RemoveTextClipping;
                    PostProcessOptions.SimplifyClippingPaths = aDlg.SimplifyClippingPaths;
                }
            }
        }

        /// <summary>
        /// Handles the the enabling of the correct color depths for the currently selected file index type.
        /// </summary>
        /// <param name="sender">The dialog sending the event.</param>
        /// <param name="e">Empty Event Args.</param>
        private void FileTypeChanged(object sender, EventArgs e) {
            // Converts the one-based filter index to the zero-based key in _indexFileType.
            var fileType = _indexFileType[_dialog.SelectedFileTypeIndex - 1];

            // File format specific options
            _groupAppendMode.Visible = false;
            // Every option group is hidden first, then the switch shows only those that apply to
            // the new type.
            _comboAppendMode.Visible = false;

            _groupCompression.Visible = false;
            _compressionRadioList.Visible = false;

            _groupJPEGCompression.Visible = false;
            _comboJPEG.Visible = false;

            _groupPostProcessing.Visible = false;
            _buttonManagePostProcessing.Visible = false;
            _checkEnablePostProcessing.Visible = false;

            _groupAntiAliasing.Visible = false;
            _labelTextAA.Visible = false;
            _comboTextAA.Visible = false;
            _labelGraphicsAA.Visible = false;
            _comboGraphicsAA.Visible = false;

            switch(fileType) {
                // PDF shows append mode, image compression and post-processing.
                case ConverterFileType.PDF:
                _groupAppendMode.Visible = true;
                _comboAppendMode.Visible = true;

                _groupCompression.Visible = true;
                _compressionRadioList.Visible = true;

                _groupPostProcessing.Visible = true;
                _buttonManagePostProcessing.Visible = true;
                _checkEnablePostProcessing.Visible = true;
                break;

                // JPEG shows the quality combo and anti-aliasing.
                case ConverterFileType.JPEG:
                _groupJPEGCompression.Visible = true;
                _comboJPEG.Visible = true;

                _groupAntiAliasing.Visible = true;
                _labelTextAA.Visible = true;
                _comboTextAA.Visible = true;
                _labelGraphicsAA.Visible = true;
                _comboGraphicsAA.Visible = true;
                break;

                // These raster formats show only anti-aliasing.
                case ConverterFileType.BMP:
                case ConverterFileType.TIFF:
                case ConverterFileType.TARGA:
                case ConverterFileType.PNG:
                _groupAntiAliasing.Visible = true;
                _labelTextAA.Visible = true;
                _comboTextAA.Visible = true;
                _labelGraphicsAA.Visible = true;
                _comboGraphicsAA.Visible = true;
                break;

                // Document and data formats show none of these groups, only the color setting when
                // it has more than one entry.
                case ConverterFileType.PPTX:
					 case ConverterFileType.PPT:
                case ConverterFileType.Postscript:
                case ConverterFileType.TXT:
                case ConverterFileType.CSV:
                case ConverterFileType.XLS:
					 case ConverterFileType.XLSX:
					 case ConverterFileType.DOCX:
                break;
            }

            // Rebuilds the color list for the new type and selects its first depth, so an earlier
            // color choice is not kept across type changes.
            FillColorDepthCombo(fileType);
            if(_comboColorSetting.Items.Count > 0) {
                _comboColorSetting.SelectedIndex = 0;
            }
        }

        private void checkEnablePostProcessing_CheckedChanged(object sender, EventArgs e) {
            // Applies the same rule as the EnablePostProcessing setter.
            _buttonManagePostProcessing.Enabled = _checkEnablePostProcessing.IsChecked;
        }

        #endregion Private Methods
    }
}
