/*
 * Wraps a Windows API Code Pack save-file dialog and adds controls for output options: color
 * depth, save mode, image compression, JPEG quality, resolution, anti-aliasing and
 * post-processing. The constructor must call Initialize before anything else, because most
 * properties read and write those controls directly. It then loads the last-run choices from a
 * per-user registry key and from the passed JobOpts. ShowDialog runs the native dialog and, for
 * append or prepend onto an existing file, lets CanSaveAs open that file and ask for a password if
 * needed. On success it writes the choices back to the registry and to the same JobOpts instance.
 * FileTypeChanged keeps _currentFileType, control visibility and the color depth list in step with
 * the chosen filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.UI.Framework;
using SelviDex;
using Microsoft.Win32;
using DradeZa;
using IBBRegistryKey = SelviDex.IBBRegistryKey;
using static DradeZa.Documents;

namespace Mirilix.DistilleryMS
{
    public class SaveAsDialog
    {
        /// <summary>
        /// the bounds of retrying password entry
        /// </summary>
        const int PASSWORD_RETRY_COUNT = 3;

        /// <summary>
        /// registry key holding the settings of the previous run
        /// </summary>
        private static readonly string BREWERY_REG_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Brewery\\V45\\";

        #region private/temp members
        /// <summary>
        /// The job settings object given to the constructor; it seeds the advanced controls and
        /// receives the user's choices again when ShowDialog returns OK.
        /// </summary>
        JobOpts _jobOptions;
        string _appName;
        /// <summary>
        /// Holds the password that passed Authenticate in DocumentsOnPromptPassword; it stays null
        /// until a password is accepted.
        /// </summary>
        string _userEnteredPassword;
        /// <summary>
        /// Keyed by ConverterFileType; each value is itself a Hashtable whose keys are the
        /// ConverterColorDepth values allowed for that type (see FillColorDepthCombo).
        /// </summary>
        Hashtable _supportedColorDepths;

        CommonSaveFileDialog _dialog;

        /// <summary>
        /// Stays at the enum default until FileTypeChanged sees a filter index above zero; it picks
        /// the controls to show and the color depths to offer.
        /// </summary>
        ConverterFileType _currentFileType;

        //Non-native control members
        CommonFileDialogCheckBox _checkOpenFile;

        CommonFileDialogGroupBox _groupColorSetting;
        CommonFileDialogComboBox _comboColorSetting;

        CommonFileDialogGroupBox _groupAppendMode;
        CommonFileDialogComboBox _comboAppendMode;

        CommonFileDialogGroupBox _groupCompression;
        CommonFileDialogComboBox _compressionCombo;

        CommonFileDialogGroupBox _groupJPEGCompression;
        CommonFileDialogComboBox _comboJPEG;

        CommonFileDialogGroupBox _groupResolution;
        CommonFileDialogComboBox _lineCombo;
        CommonFileDialogLabel _labelDPICombo;
        CommonFileDialogComboBox _comboDPI;
        
        CommonFileDialogGroupBox _groupPostProcessing;
        CommonFileDialogCheckBox _checkEnablePostProcessing;
        CommonFileDialogButton _buttonManagePostProcessing;

        CommonFileDialogGroupBox _groupAntiAliasing;
        CommonFileDialogLabel _labelTextAA;
        CommonFileDialogComboBox _comboTextAA;
        CommonFileDialogLabel _labelGraphicsAA;
        CommonFileDialogComboBox _comboGraphicsAA;

        #endregion private members

        #region public members

        /// <summary>
        /// Filter order in the dialog follows this list, and Initialize records each entry's
        /// zero-based position in _indexFileType.
        /// </summary>
        readonly List<ConverterFileType> _supportedFileTypes = Util.FileFormatList;
        /// <summary>
        /// Maps zero-based filter position to file type; the dialog's SelectedFileTypeIndex is
        /// one-based, so callers subtract one before the lookup.
        /// </summary>
        readonly Dictionary<int, ConverterFileType> _indexFileType = new Dictionary<int, ConverterFileType>();
        /// <summary>
        /// Item1 is the filter's display text and Item2 its pattern string, such as "*.pdf" or a
        /// ";"-separated list.
        /// </summary>
        readonly Dictionary<ConverterFileType, Tuple<string, string>> _fileTypeDescriptions = Util.FileFormatDictionary;
        /// <summary>
        /// Not tied to a control: the constructor fills it from JobOpts, the manage button edits it
        /// through PostProcessDialog, and ShowDialog copies it back.
        /// </summary>
        private PostProcessOptions _postProcessOptions = new PostProcessOptions();
        public PostProcessOptions PostProcessOptions
        {
            get { return _postProcessOptions; }
            set
            {
                _postProcessOptions = value;
            }
        }

        /// <summary>
        /// flag to indicate whether to add ext to the filename when going down the "Save As" code path
        /// </summary>
        public bool RequireFileExtension { get; set; }

        /// <summary>
        /// the selected full output filename
        /// </summary>
        public string FileName
        {
            // With RequireFileExtension set and a name that has no extension, the extension of the
            // chosen filter is added; for example "report" with a "*.pdf" filter gives
            // "report.pdf".
            get
            {
                if (RequireFileExtension && string.IsNullOrWhiteSpace(FileExtension))
                {
                    return _dialog.FileName + SelectedFileTypeExtension;
                }
                return _dialog.FileName;
            }

            // Only sets the name the dialog suggests; reading goes through the dialog's actual
            // result.
            set { _dialog.DefaultFileName = value; }
        }
        
        /// <summary>
        ///  default directory to start
        /// </summary>
        public string DefaultDirectory { set { _dialog.DefaultDirectory = value; } }

        /// <summary>
        /// the file extension
        /// </summary>
        private string FileExtension
        {
            get
            {
                // Path.GetExtension keeps the leading dot, so this yields values like ".pdf", or
                // an empty string when the name has none.
                return Path.GetExtension(_dialog.FileName)?.ToLower();
            }
            set
            {
                try
                {
                    // The stored value carries a leading dot (".pdf") but DefaultExtension wants
                    // it without, so the first character is dropped; if Substring throws, as on an
                    // empty value, the default extension stays as it was.
                    _dialog.DefaultExtension = value.Substring(1);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        private string SelectedFileTypeExtension
        {
            get
            {
                // Converts the dialog's one-based filter index to the zero-based key used by
                // _indexFileType.
                ConverterFileType cFileType = _indexFileType[_dialog.SelectedFileTypeIndex - 1];

                var ext = _fileTypeDescriptions[cFileType].Item2;
                // cut off a possible ";" separated list
                if (ext.Contains(";"))
                {
                    // Keeps only the first pattern; for example "*.tif;*.tiff" becomes "*.tif".
                    ext = ext.Substring(0, ext.IndexOf(";"));
                }
                // Stripping the asterisks turns "*.tif" into ".tif", the dotted form that FileName
                // appends and the registry stores.
                return ext.Trim(new[] { '*' });
            }
        }

        /// <summary>
        /// selected whether to open after save
        /// </summary>
        public bool OpenFile
        {
            get { return _checkOpenFile.IsChecked; }
            set { _checkOpenFile.IsChecked = value; }
        }

        /// <summary>
        /// color depth
        /// </summary>
        public ConverterColorDepth ColorDepth { get; set; }

        /// <summary>
        /// append mode
        /// </summary>
        public ConverterAppendMode AppendMode {
            get
            {
                // The combo items are added as Overwrite, Append, Prepend, so the index is cast
                // straight to ConverterAppendMode and back.
                return (ConverterAppendMode)_comboAppendMode.SelectedIndex;
            }
            set { _comboAppendMode.SelectedIndex = (int)value; }
        }

        /// <summary>
        /// image compression
        /// </summary>
        public ConverterImageCompression ImageCompression
        {
            get
            {
                // Combo order is JPEG (photographs), Flate (ZIP for graphics), Default; an index
                // outside 0 to 2, such as -1 for no selection, also yields Default.
                switch (_compressionCombo.SelectedIndex)
                {
                    case 0:
                        return ConverterImageCompression.JPEG;
                    case 1:
                        return ConverterImageCompression.Flate;
                    case 2:
                        return ConverterImageCompression.Default;
                }
                return ConverterImageCompression.Default;
            }
            set
            {
                // Enum values other than these three leave the current selection untouched.
                switch (value)
                {
                    case ConverterImageCompression.Default:
                        _compressionCombo.SelectedIndex = 2;
                        break;
                    case ConverterImageCompression.Flate:
                        _compressionCombo.SelectedIndex = 1;
                        break;
                    case ConverterImageCompression.JPEG:
                        _compressionCombo.SelectedIndex = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// JPEG quality
        /// </summary>
        public JPEGQuality JPEGQuality
        {
            // Index 0 to 3 is Low, Medium, High, Maximum; the constructor and ShowDialog turn this
            // into a 25-step percentage in JobOpts.JpegQuality.
            get { return (JPEGQuality)_comboJPEG.SelectedIndex; }
            set { _comboJPEG.SelectedIndex = (int)value; }
        }

        /// <summary>
        /// Should print quality setting be visible
        /// </summary>
        public bool ShowPrintQuality
        {
            // Hides only the print/draft combo; the DPI label and combo in the same group stay as
            // they are.
            set { _lineCombo.Visible = value; }
        }

        /// <summary>
        /// selected whether to print
        /// </summary>
        public bool PrintQuality
        {
            // True means the first item (print) is selected; the registry stores this as "0" for
            // true and "1" for false.
            get { return _lineCombo.SelectedIndex == 0; }
            set { _lineCombo.SelectedIndex = value == false ? 1 : 0; }
        }

        /// <summary>
        /// DPI
        /// </summary>
        public int DPI
        {
            get
            {
                // An item whose text starts with "[" is reported as -1, the same sentinel the
                // setter maps to the last item; every other item is parsed as a whole number of
                // dots per inch.
                if (_comboDPI.Items[_comboDPI.SelectedIndex].Text.StartsWith(@"["))
                {
                    return -1;
                }
                return int.Parse(_comboDPI.Items[_comboDPI.SelectedIndex].Text);
            }
            set
            {
                // Each supported resolution maps to its position in the item list built in
                // Initialize, and -1 maps to index 13, the translated default item.
                switch (value)
                {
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
                        // Any resolution not in the list, such as 100, falls back to index 6,
                        // which is 300.
                        _comboDPI.SelectedIndex = 6;
                        break;
                }
            }
        }

        public bool EnablePostProcessing
        {
            // Its CheckedChanged handler enables or disables the manage button, so setting this
            // also updates that button.
            get { return _checkEnablePostProcessing.IsChecked; }
            set { _checkEnablePostProcessing.IsChecked = value; }
        }

        public AliasLevel TextAliasQuality
        {
            // Both anti-aliasing combos list three items, so only indexes 0 to 2 are set or read
            // here.
            get { return (AliasLevel)_comboTextAA.SelectedIndex; }
            set { _comboTextAA.SelectedIndex = (int)value; }
        }

        public AliasLevel GraphicsAliasQuality
        {
            get { return (AliasLevel)_comboGraphicsAA.SelectedIndex; }
            set { _comboGraphicsAA.SelectedIndex = (int)value; }
        }




        /// <summary>
        /// Order matters: Initialize creates the dialog and controls that the property setters
        /// below write into, then registry values are applied, and JobOpts values last.
        /// </summary>
        public SaveAsDialog(string appName, string fullpath, JobOpts jobOptions, Hashtable supportedColorDepths)
        {
            _jobOptions = jobOptions;
            _appName = appName;
            _supportedColorDepths = supportedColorDepths;
            Initialize();

            //read the previous run registry keys
            string keyString = BREWERY_REG_KEY + _appName;
            // Opened read-only; when the key does not exist nothing is read and the defaults set
            // by Initialize stay in place.
            IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(keyString);
            if (key != null)
            {
                // Falls back to ".pdf"; the value goes through the FileExtension setter, which
                // drops the dot for DefaultExtension.
                FileExtension = (string)key.GetValue("DefaultFileType", ".pdf");
                OpenFile = ((string)key.GetValue("OpenInViewer", "1")) != "0";
                // ColorDepth and AppendMode may come back as a string (ShowDialog writes them with
                // the String kind) or as the int default, so each is turned into text and parsed.
                ColorDepth = (ConverterColorDepth)int.Parse(((object)key.GetValue("ColorDepth", 4)).ToString());
                AppendMode = (ConverterAppendMode)int.Parse(((object)key.GetValue("AppendMode", 0)).ToString());
                // "0" is print quality, matching how ShowDialog writes LineQuality.
                PrintQuality = ((string)key.GetValue("LineQuality", "0")) == "0";
                key.Close();
            }

            // Use last used directory, if possible
            if (Directory.Exists(fullpath))
            {
                // The path names an existing folder, so the dialog opens there with no suggested
                // file name.
                _dialog.InitialDirectory = fullpath;
                FileName = string.Empty;
            }
            else
            {
                // Otherwise fullpath is taken as a file path: its folder is used, first rewritten
                // to the local OneDrive folder if it is a web path, then replaced by the profile's
                // Documents folder if it does not exist.
                string dir = Path.GetDirectoryName(fullpath);
                dir = OnedriveDirectoryChange(dir);
                _dialog.InitialDirectory = Directory.Exists(dir) ? dir : Path.Combine(Environment.ExpandEnvironmentVariables("%userprofile%"), "Documents");
                FileName = Path.GetFileName(fullpath);
            }
            
            // Selects the color item by the depth's position in Util.ColorDepthNames, the same
            // order Initialize used to fill the combo; IndexOf gives -1 if the depth is not among
            // the keys.
            _comboColorSetting.SelectedIndex = Util.ColorDepthNames.Keys.ToList().IndexOf(ColorDepth);

            _comboAppendMode.SelectedIndex = (int)AppendMode;

            //Advanced settings
            DPI = _jobOptions.ImageResolution;
            ImageCompression = (ConverterImageCompression)_jobOptions.ImageCompression;
            GraphicsAliasQuality = (AliasLevel)_jobOptions.ImageAliasingGraphics;
            TextAliasQuality = (AliasLevel)_jobOptions.ImageAliasingText;
            // Maps a percentage to the combo index: for example 75 gives 75/25-1 = 2 (High), and
            // 10 gives -1, raised to 0 (Low); ShowDialog turns index 2 back into (2+1)*25 = 75.
            JPEGQuality = (JPEGQuality)(Math.Max(0, (_jobOptions.JpegQuality / 25) - 1));

            //Post Processing
            EnablePostProcessing = _jobOptions.PDFPostProcess;
            // The checkbox setter above already triggers the CheckedChanged handler; this sets the
            // button state directly from the loaded value as well.
            _buttonManagePostProcessing.Enabled = EnablePostProcessing;

            //Post Processing Options
            PostProcessOptions.Version                  = (PDFVersion)_jobOptions.PDFVersion;
            PostProcessOptions.CombineAdjacentImages    = _jobOptions.PDFCombineAdjacentImages;
            PostProcessOptions.FixStripedImage          = _jobOptions.PDFFixStripedImageTransparency;
            PostProcessOptions.OptimizeSolidImage       = _jobOptions.PDFOptimizeSolidColorImages;
            PostProcessOptions.ProcessWipeouts          = _jobOptions.PDFProcessMasks;
            PostProcessOptions.RemoveTextClipping       = _jobOptions.PDFRemoveTextClipping;
            PostProcessOptions.SimplifyClippingPaths    = _jobOptions.PDFSimplifyClippingPaths;
        }
        
        /// <summary>
        /// Add capabilities to change the onedrive directory to the local onedrive directory
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        private static string OnedriveDirectoryChange(string dir)
        {
            // Only a path containing the personal web-storage marker is rewritten; any other
            // folder is returned unchanged.
            if (dir.Contains("-my.sharepoint.com\\personal\\"))
            {
                var splitString = new[] {"-my.sharepoint.com\\personal\\", @"Documents"};
                var restString = dir.Split(splitString, StringSplitOptions.None)[2];
                // The piece after "Documents" is appended to the OneDrive environment folder, so
                // the example above becomes that folder plus "\Reports".
                dir = Environment.GetEnvironmentVariable("OneDrive") + restString;
            }
            return dir;
        }

        /// <summary>
        /// shows the SaveAs dialog and returns the result
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public DialogResult ShowDialog(IntPtr parent)
        {
            // CanSaveAs runs only after the user confirms; if it returns false the whole dialog
            // reports Cancel and neither the registry nor JobOpts is changed.
            if (_dialog.ShowDialog(parent) == CommonFileDialogResult.Ok && CanSaveAs())
            {
                //save the previous run registry keys
                string keyString = BREWERY_REG_KEY + _appName;
                // Opened writable but not created, so choices are saved only if the key already
                // exists.
                IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(keyString, true);
                if (key != null)
                {
                    try
                    {
                        // Mirrors the FileName getter: when the name itself has no extension, the
                        // chosen filter's extension is stored so the next run can default to it.
                        if (RequireFileExtension && string.IsNullOrWhiteSpace(FileExtension))
                        {
                            key.SetValue("DefaultFileType", SelectedFileTypeExtension);
                        }
                        else
                        {
                            key.SetValue("DefaultFileType", FileExtension?.ToLower());
                        }

                        key.SetValue("OpenInViewer", OpenFile ? "1" : "0", RegistryValueKind.String);
                        // Integers are written with the String kind; the constructor reads them
                        // back through ToString and int.Parse.
                        key.SetValue("ColorDepth", (int)ColorDepth, RegistryValueKind.String);
                        key.SetValue("AppendMode", (int)AppendMode, RegistryValueKind.String);
                        key.SetValue("LineQuality", PrintQuality ? "0" : "1", RegistryValueKind.String);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                    // Any exception while writing is swallowed, and the key is closed whether or
                    // not the writes succeeded.
                    key.Close();
                }

                //Advanced settings
                _jobOptions.ImageResolution = DPI;
                _jobOptions.ImageCompression = (int)ImageCompression;
                _jobOptions.ImageAliasingGraphics = (int)GraphicsAliasQuality;
                _jobOptions.ImageAliasingText = (int)TextAliasQuality;
                // Inverse of the constructor's mapping: index 0 to 3 becomes 25, 50, 75 or 100.
                _jobOptions.JpegQuality = ((int)JPEGQuality + 1) * 25;

                //post processing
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

            return DialogResult.Cancel;
        }

        /// <summary>
        /// The same instance passed to the constructor; after ShowDialog returns OK it holds the
        /// user's advanced and post-processing choices.
        /// </summary>
        public JobOpts JobOptions { get { return _jobOptions; } }

        private bool CanSaveAs()
        {
            bool result = true;
            // Nothing needs checking when the target will be overwritten or does not exist yet;
            // only appending to or prepending onto an existing file goes on to open it.
            if (AppendMode == ConverterAppendMode.Overwrite || !File.Exists(FileName))
            {
                return result;
            }

            // CreateSubKey opens the Encryption subkey, creating it if absent; it is closed in the
            // finally block even if decrypting the stored value throws.
            var encryptionKey = BBRegistryFactory.GetRegistry().CurrentUser
                .CreateSubKey(BREWERY_REG_KEY + _appName + @"\Encryption");
            try
            {
                BBEncryption.Decrypt((string) encryptionKey.GetValue("OwnerPW", ""));
            }
            finally
            {
                encryptionKey.Close();
            }

            DocumentOpenResultEnu docOpenResult;
            DradeZa.Documents docs = new DradeZa.Documents();
            // The handler lets the document library ask for a password during Open if the existing
            // file is protected.
            docs.OnPromptPassword += DocumentsOnPromptPassword;
            Document doc = docs.Open(FileName, false, out docOpenResult);

            // if the document won't open we won't bother checking anything else
            if (doc == null)
            {
                // If the existing file cannot be opened, the save is refused without any further
                // message here.
                return false;
            }

            // The file opened but does not allow assembly, which adding pages needs, so the
            // password prompt runs here directly; a password with enough rights lets the save go
            // on.
            if (!doc.DocSecurityFlags.CanAssembleDocument)
            {
                PromptPasswordEventArgs ppArgs = new PromptPasswordEventArgs();
                DocumentsOnPromptPassword(doc, ppArgs);

                result = !ppArgs.CancelLoad;
            }

            // A package document is rejected with an error message even when it opened and allowed
            // assembly.
            if (result && doc.IsPackage)
            {
                result = false;
                MessageBox.Show(String.Format(CoreLoc.Translated.PrependErrorMessge, Path.GetFileName(FileName)), CoreLoc.Translated.PrependErrorTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The document is closed on every path that opened it before the result is returned.
            docs.Close(doc, false, false, false);
            return result;
        }

        /// <summary>
        /// Sets e.CancelLoad for the caller: false once a password both authenticates and grants
        /// edit and assembly rights, true otherwise.
        /// </summary>
        public void DocumentsOnPromptPassword(Document pDocument, PromptPasswordEventArgs e)
        {
            DialogInputBoxWinForms dlg = new DialogInputBoxWinForms(CoreLoc.Translated.StrPassword)
            {
                Statement = Path.GetFileName(pDocument.FileName) + " " + CoreLoc.Translated.StrIsProtectedPleaseEnterAPassword,
                Prompt = CoreLoc.Translated.StrPassword + @":",
                UseSystemPasswordChar = true,
                Image = DialogWinForms.DialogBoxImageEnu.QUESTION,
            };

            //Configure a maximum number of retries before a cancellation is returned
            using (dlg)
            {
                // For example, three wrong entries in a row end in cancel, while a right entry on
                // the second try returns at once with CancelLoad false.
                for (int i = 0; i < PASSWORD_RETRY_COUNT; i++)
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        // A password that authenticates but does not grant edit and assembly
                        // rights counts as a failed attempt, just like a wrong one.
                        if (!pDocument.Authenticate(dlg.Value) || !pDocument.DocSecurityFlags.CanEdit || !pDocument.DocSecurityFlags.CanAssembleDocument)
                        {
                            MessageBox.Show(dlg, CoreLoc.Translated.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);
                            // On the last allowed attempt the failure ends the loop with a cancel
                            // instead of asking again.
                            if (i == (PASSWORD_RETRY_COUNT-1))
                            {
                                // Max password attempt count exceeded, cancel the load.
                                e.CancelLoad = true;
                                return;
                            }
                            continue;
                        }

                        _userEnteredPassword = dlg.Value;
                        e.CancelLoad = false;
                        return;
                    }
                    // Reached when the input box is closed with anything other than OK; the user
                    // gave up, so the loop stops and the load is cancelled below.
                    break;
                }

                e.CancelLoad = true;
            }
        }
        #endregion

        #region initialize
        /// <summary>
        /// Builds the native dialog and every custom control once; later code only changes
        /// selections, items, visibility and enabled state.
        /// </summary>
        void Initialize()
        {
            //Validation dialog creation
            _dialog = new CommonSaveFileDialog();
            // Confirms before replacing an existing file, and requires the chosen folder to exist
            // before the dialog accepts the name.
            _dialog.OverwritePrompt = true;
            _dialog.EnsurePathExists = true;
            // append the default extension to the filename
            _dialog.AlwaysAppendDefaultExtension = true;

            // Check box for "open after converting"
            _checkOpenFile = new CommonFileDialogCheckBox("CheckOpenFile", CoreLoc.Translated.SaveAsDialogCheckBoxOpenFile, true) { IsProminent = true };
            _dialog.Controls.Add(_checkOpenFile);
            
            // One filter is added per supported type in list order, and the same zero-based
            // position is recorded in _indexFileType.
            int i = 0;
            _indexFileType.Clear();
            foreach (ConverterFileType cft in _supportedFileTypes)
            {
                _indexFileType.Add(i++, cft);
                _dialog.Filters.Add(new CommonFileDialogFilter(_fileTypeDescriptions[cft].Item1, _fileTypeDescriptions[cft].Item2));
            }

            // FileTypeChanged updates control visibility and colors when the filter changes;
            // bbFileOk runs when the user confirms a name.
            _dialog.FileTypeChanged += FileTypeChanged;
            _dialog.FileOk += bbFileOk;

            //Color depth selection
            _comboColorSetting = new CommonFileDialogComboBox("ComboColorSetting");

            // The combo is first filled with every known color depth, in Util.ColorDepthNames
            // order; FillColorDepthCombo later narrows the list to what the file type supports.
            foreach (KeyValuePair<ConverterColorDepth, string> kvp in Util.ColorDepthNames)
            {
                _comboColorSetting.Items.Add(new CommonFileDialogComboBoxItem(kvp.Value));
           }
            _comboColorSetting.SelectedIndexChanged += ComboColorSetting_OnSelChg;

            _groupColorSetting = new CommonFileDialogGroupBox("GroupColorSetting", CoreLoc.Translated.ColorSetting);
            _groupColorSetting.Items.Add(_comboColorSetting);

            _dialog.Controls.Add(_groupColorSetting);

            //append
            _comboAppendMode = new CommonFileDialogComboBox("ComboAppendMode");
            _comboAppendMode.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveModeOverwrite));
            _comboAppendMode.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveModeAppend));
            _comboAppendMode.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveModePrepend));

            _groupAppendMode = new CommonFileDialogGroupBox("GroupAppendMode", CoreLoc.Translated.SaveMode);
            _groupAppendMode.Items.Add(_comboAppendMode);
            _dialog.Controls.Add(_groupAppendMode);

            //Compression
            _compressionCombo = new CommonFileDialogComboBox("CompressionCombo");
            _compressionCombo.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.RadioButtonImageCompPhotographs));
            _compressionCombo.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogRadioButtonImageCompressionGraphicsZIP));
            _compressionCombo.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.Default));
            // Starts on Flate (ZIP); the constructor then overwrites this from
            // JobOpts.ImageCompression.
            _compressionCombo.SelectedIndex = 1;
            _groupCompression = new CommonFileDialogGroupBox("CompressionGroup", CoreLoc.Translated.SaveAsDialogGroupBoxImageCompression);
            _groupCompression.Items.Add(_compressionCombo);
            _dialog.Controls.Add(_groupCompression);

            //JPEG Compression Quality
            _comboJPEG = new CommonFileDialogComboBox("ComboJPEG");
            _comboJPEG.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityLow));
            _comboJPEG.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityMedium));
            _comboJPEG.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityHigh));
            _comboJPEG.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityMaximum));
            _comboJPEG.SelectedIndex = 2;
            _groupJPEGCompression = new CommonFileDialogGroupBox("JPEGCompressionGroup", CoreLoc.Translated.SaveAsDialogLabelJPEGQuality);
            _groupJPEGCompression.Items.Add(_comboJPEG);

            _dialog.Controls.Add(_groupJPEGCompression);
            // The JPEG group starts hidden and is only shown by FileTypeChanged when JPEG is
            // chosen.
            _groupJPEGCompression.Visible = false;

            //Resolution, line weight quality
            _lineCombo = new CommonFileDialogComboBox("LineCombo");
            _lineCombo.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.RadioButtonPrint));
            _lineCombo.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogRadioButtonResolutionDraft));
            _lineCombo.SelectedIndex = 0;

            //DPI
            _labelDPICombo = new CommonFileDialogLabel("LabelDPICombo", CoreLoc.Translated.ImageDPI);
            _comboDPI = new CommonFileDialogComboBox("ComboDPI");
            // The DPI getter parses these texts as numbers, and the DPI setter's switch depends on
            // this exact order; index 13 is the translated default item.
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
            _comboDPI.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.Default));
            // Index 6 is "300", the same fallback the DPI setter uses for unlisted values.
            _comboDPI.SelectedIndex = 6;

            _groupResolution = new CommonFileDialogGroupBox("ResolutionGroup", CoreLoc.Translated.Resolution);
            _groupResolution.Items.Add(_lineCombo);
            _groupResolution.Items.Add(_labelDPICombo);
            _groupResolution.Items.Add(_comboDPI);
            _dialog.Controls.Add(_groupResolution);

            //Enable Post Processing
            _checkEnablePostProcessing = new CommonFileDialogCheckBox("EnablePostProcessing", CoreLoc.Translated.SaveAsDialogGroupBoxPostProcessing, false);
            _checkEnablePostProcessing.CheckedChanged += checkEnablePostProcessing_CheckedChanged;

            // Button for post processing popup
            _buttonManagePostProcessing = new CommonFileDialogButton("ManagePostProcessing", CoreLoc.Translated.SaveAsDialogButtonPostProcessingManage);
            // The checkbox starts unchecked, so the button starts disabled until post-processing
            // is turned on.
            _buttonManagePostProcessing.Enabled = _checkEnablePostProcessing.IsChecked;
            _buttonManagePostProcessing.Click += buttonManagePostProcessing_Click;

            // The group has an empty title; the checkbox text labels it instead.
            _groupPostProcessing = new CommonFileDialogGroupBox("PostProcessingGroup", "");
            _groupPostProcessing.Items.Add(_checkEnablePostProcessing);
            _groupPostProcessing.Items.Add(_buttonManagePostProcessing);
            _dialog.Controls.Add(_groupPostProcessing);

            //AntiAliasing
            _labelTextAA = new CommonFileDialogLabel("LabelTextAA", CoreLoc.Translated.ComboBoxFieldTypeItems);
            _comboTextAA = new CommonFileDialogComboBox("ComboTextAA");
            // The anti-aliasing levels reuse the Low, Medium and High texts of the JPEG quality
            // list; index 2 (High) is preselected.
            _comboTextAA.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityLow));
            _comboTextAA.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityMedium));
            _comboTextAA.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityHigh));
            _comboTextAA.SelectedIndex = 2;
            _labelGraphicsAA = new CommonFileDialogLabel("LabelGraphicsAA", CoreLoc.Translated.AntiAliasGraphics);
            _comboGraphicsAA = new CommonFileDialogComboBox("ComboGraphicsAA");
            _comboGraphicsAA.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityLow));
            _comboGraphicsAA.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityMedium));
            _comboGraphicsAA.Items.Add(new CommonFileDialogComboBoxItem(CoreLoc.Translated.SaveAsDialogJPEGQualityHigh));
            _comboGraphicsAA.SelectedIndex = 2;

            _groupAntiAliasing = new CommonFileDialogGroupBox("AntiAliasingGroup", CoreLoc.Translated.SaveAsDialogGroupBoxImageAntiAliasing);
            _groupAntiAliasing.Items.Add(_labelTextAA);
            _groupAntiAliasing.Items.Add(_comboTextAA);
            _groupAntiAliasing.Items.Add(_labelGraphicsAA);
            _groupAntiAliasing.Items.Add(_comboGraphicsAA);
            _dialog.Controls.Add(_groupAntiAliasing);
            // Like the JPEG group, anti-aliasing starts hidden and FileTypeChanged shows it only
            // for image-style types.
            _groupAntiAliasing.Visible = false;
        }

        /// <summary>
        /// Replaces the color items with the depths _supportedColorDepths allows for
        /// _currentFileType, trying to keep the current ColorDepth selected.
        /// </summary>
        void FillColorDepthCombo(object sender, EventArgs args)
        {
            //Adjust color comboBox
            List<CommonFileDialogComboBoxItem> colorChoices = new List<CommonFileDialogComboBoxItem>();
            foreach (ConverterColorDepth cw in ((Hashtable)_supportedColorDepths[_currentFileType]).Keys)
            {
                colorChoices.Add(new CommonFileDialogComboBoxItem(Util.ColorDepthNames[cw]));
            }
            // Passes the current depth's display name so it stays selected when the new type also
            // supports it.
            _comboColorSetting.SetComboBoxItems(colorChoices, Util.ColorDepthNames[ColorDepth]);
            // Called by hand to bring ColorDepth in line with whatever item is now selected, since
            // the list was just replaced.
            ComboColorSetting_OnSelChg(null, null);
        }

        void ComboColorSetting_OnSelChg(object sender, EventArgs args)
        {
            // Preventing bbSetvalue exception.
            if (_comboColorSetting.SelectedIndex == -1)
            {
                // With no selection there is no item text to look up, so ColorDepth keeps its
                // value.
                return;
            }
            // Reverse lookup by display text; if no name matches, FirstOrDefault gives the enum's
            // default value.
            ColorDepth =
                Util.ColorDepthNames.FirstOrDefault(
                    item => item.Value == _comboColorSetting.Items[_comboColorSetting.SelectedIndex].Text).Key;
        }

        /// <summary>
        /// method to show the post processing dialog window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void buttonManagePostProcessing_Click(object sender, EventArgs e)
        {
            // The popup is seeded with the current options, and they are copied back only when it
            // returns OK, so Cancel leaves PostProcessOptions unchanged.
            using (PostProcessDialog postProcess = new PostProcessDialog())
            {
                postProcess.Version = PostProcessOptions.Version;
                postProcess.CombineAdjacentImages = PostProcessOptions.CombineAdjacentImages;
                postProcess.FixStripedImage = PostProcessOptions.FixStripedImage;
                postProcess.OptimizeSolidImage = PostProcessOptions.OptimizeSolidImage;
                postProcess.ProcessWipeouts = PostProcessOptions.ProcessWipeouts;
                postProcess.RemoveTextClipping = PostProcessOptions.RemoveTextClipping;
                postProcess.SimplifyClippingPaths = PostProcessOptions.SimplifyClippingPaths;

                if (postProcess.ShowDialog() == DialogResult.OK)
                {
                    PostProcessOptions.Version                  = postProcess.Version;
                    PostProcessOptions.CombineAdjacentImages    = postProcess.CombineAdjacentImages;
                    PostProcessOptions.FixStripedImage          = postProcess.FixStripedImage;
                    PostProcessOptions.OptimizeSolidImage       = postProcess.OptimizeSolidImage;
                    PostProcessOptions.ProcessWipeouts          = postProcess.ProcessWipeouts;
                    PostProcessOptions.RemoveTextClipping       = postProcess.RemoveTextClipping;
                    PostProcessOptions.SimplifyClippingPaths    = postProcess.SimplifyClippingPaths;
                }
            }
        }

        /// <summary>
        /// Clears DefaultExtension once the user confirms a name; with RequireFileExtension set,
        /// the FileName getter adds the filter's extension itself when the name has none.
        /// </summary>
        void bbFileOk(object sender, EventArgs args)
        {
            _dialog.DefaultExtension = "";
        }

        // This handles changing the visibility of appropriate controls:
        // For PDF append mode, image compression and post processing.
        // For JPEG the jpeg quality and anti-aliasing, for other image types anti-aliasing.
        // For EMF it disables everything since it's vector.
        void FileTypeChanged(object sender, EventArgs e)
        {
            // Index zero is the default and technically doesn't conform to an actual file type.
            if (_dialog.SelectedFileTypeIndex > 0)
            {
                // The one-based filter index is shifted to zero-based for both the type lookup and
                // the Filters collection.
                _currentFileType = _indexFileType[_dialog.SelectedFileTypeIndex - 1];
                // The filter's first extension, in lower case, becomes the default extension for
                // the name being typed.
                _dialog.DefaultExtension = _dialog.Filters[_dialog.SelectedFileTypeIndex - 1].Extensions[0]?.ToLower();
            }
            // Set everything to not visible, and re enable appropriately.
            _groupAppendMode.Visible = false;
            _comboAppendMode.Visible = false;
            _groupCompression.Visible = false;
            _compressionCombo.Visible = false;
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
   
            // PDFA only gets the anti-aliasing controls, not the PDF save mode, compression or
            // post-processing ones.
            switch (_currentFileType)
            {
                case ConverterFileType.PDF:
                    _groupAppendMode.Visible = true;
                    _comboAppendMode.Visible = true;
                    _groupCompression.Visible = true;
                    _compressionCombo.Visible = true;
                    _groupPostProcessing.Visible = true;
                    _buttonManagePostProcessing.Visible = true;
                    _checkEnablePostProcessing.Visible = true;
                    break;
                case ConverterFileType.JPEG:
                    _groupJPEGCompression.Visible = true;
                    _comboJPEG.Visible = true;
                    _groupAntiAliasing.Visible = true;
                    _labelTextAA.Visible = true;
                    _comboTextAA.Visible = true;
                    _labelGraphicsAA.Visible = true;
                    _comboGraphicsAA.Visible = true;
                    break;
                case ConverterFileType.PNG:
                case ConverterFileType.TIFF:
                case ConverterFileType.BMP:
                case ConverterFileType.PDFA:
                    _groupAntiAliasing.Visible = true;
                    _labelTextAA.Visible = true;
                    _comboTextAA.Visible = true;
                    _labelGraphicsAA.Visible = true;
                    _comboGraphicsAA.Visible = true;
                    break;
                case ConverterFileType.EMF:
                    break;
                case ConverterFileType.RTF:
                    break;
                case ConverterFileType.PPTX:
                    break;
                case ConverterFileType.XLSX:
                    break;
                case ConverterFileType.PSD:
                    break;
                case ConverterFileType.DOCX:
                    break;
            }

            // Refresh the color depth drop down per file type
            FillColorDepthCombo(null, null);
        }

        void checkEnablePostProcessing_CheckedChanged(object sender, EventArgs e)
        {
            // The manage button is only usable while post-processing is checked.
            _buttonManagePostProcessing.Enabled = _checkEnablePostProcessing.IsChecked;
        }

        #endregion
    }
}
