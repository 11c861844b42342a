/*
 * Shows a customised Windows save dialog for a converter and returns the chosen file name, result
 * and conversion job options. ShowDialog switches the UI culture if needed, runs DoShowDialog and
 * restores the culture afterwards. DoShowDialog builds the file type filters, loads saved defaults
 * from the per-application registry key, loads the best matching job options and fills the
 * embedded controls through PopulateControls. The control event handlers then write each user
 * choice into fields or into the job options object while the dialog is open. After an OK, the
 * target is checked for append permission and path length before the defaults and job options are
 * saved back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using Mirilix.Brewery.PDFMark;
using Mirilix.Brewery.SaveFileDialog.WindowsAPICodePack.CommonFileDialogs;
using Mirilix.Brewery.SaveFileDialog.WindowsAPICodePack.CommonFileDialogs.Controls;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Framework;
using DradeZa;
using Mirilix.Plugin.Localization;
using Utilities = Mirilix.Core.Utilities.Utilities;

namespace Mirilix.Brewery.SaveFileDialog
{
    public partial class BBSaveFileDialog : Window, IBBSaveAsDialog
    {

        /// <summary>
        /// File types in the same order as the filters added to the save dialog, so filter position
        /// i and bbFilters[i] describe the same type.
        /// </summary>
        private List<ConverterFileType> bbFilters { get; set; }
        private CommonSaveFileDialog _saveFileDialog;
        private CommonFileDialogComboBox bbComboBoxColorSetting;
        private CommonFileDialogButton bbButtonAdvanced;
        private CommonFileDialogCheckBox bbCheckBoxOpenFile;
        private CommonFileDialogComboBox bbComboBoxAppend;
        private CommonFileDialogGroupBox bbGroupBoxImageComp;
        private CommonFileDialogComboBox bbComboBoxImageComp;
        private CommonFileDialogGroupBox bbGroupBoxJPEGQty;
        private CommonFileDialogComboBox bbComboBoxJPEGQty;
        private CommonFileDialogGroupBox bbGroupPostProcess;
        private CommonFileDialogCheckBox bbCheckBoxPostProcessEnabled;
        private CommonFileDialogButton bbButtonPostProcessManage;
        private CommonFileDialogGroupBox bbGroupBoxLineRes;
        private CommonFileDialogComboBox bbComboBoxLineRes;
        private CommonFileDialogGroupBox bbGroupBoxImageRes;
        private CommonFileDialogComboBox bbComboBoxImageRes;
        private CommonFileDialogGroupBox bbGroupBoxImageAliasText;
        private CommonFileDialogComboBox bbComboBoxImageAliasText;
        private CommonFileDialogGroupBox bbGroupBoxImageAliasGraphic;
        private CommonFileDialogComboBox bbComboBoxImageAliasGraphic;
        private CommonFileDialogGroupBox bbGroupBoxLineMerge;
        private CommonFileDialogCheckBox bbCheckBoxLineMerge;
        private CommonFileDialogGroupBox bbGroupBoxLineMergeBlendMode;
        private CommonFileDialogComboBox bbComboBoxLineMergeBlendMode;
        private CommonFileDialogGroupBox bbGroupBoxLineMergeBlendAlpha;
        private CommonFileDialogComboBox bbComboBoxLineMergeBlendAlpha;
        private CommonFileDialogGroupBox bbGroupBoxPageRotation;
        private CommonFileDialogComboBox bbComboBoxPageRotation;
        /// <summary>
        /// Starting values used when the application has no registry key yet; the registry read in
        /// DoShowDialog overrides them.
        /// </summary>
        private ConverterFileType _currentFileType = ConverterFileType.PDF;
        private ConverterAppendMode _appendMode = ConverterAppendMode.Overwrite;
        private bool _openInViewer;
        private bool _showAdvanced = false;
        private JobOptions _jobOptions;
        private int _lineQuality;
        /// <summary>
        /// Number of password attempts DocumentsOnPromptPassword allows before it cancels the load.
        /// </summary>
        private const int PASSWORD_RETRY_COUNT = 3;
        private ConverterColorDepth _colorDepth = ConverterColorDepth.True;
        /// <summary>
        /// Entry order sets the order of the color combo items, and the translated text is also the
        /// key for turning a selected item back into a depth, so the names must be distinct.
        /// </summary>
        private Dictionary<ConverterColorDepth, String> _colorDepthNames =
            new Dictionary<ConverterColorDepth, String>
            {
                { ConverterColorDepth.True, CoreLoc.Translated.ColorSettingTrue},
                { ConverterColorDepth._256, CoreLoc.Translated.ColorSetting256},
                { ConverterColorDepth._16, CoreLoc.Translated.ColorSetting16},
                { ConverterColorDepth.Gray, CoreLoc.Translated.ColorSettingGray},
                { ConverterColorDepth.Mono, CoreLoc.Translated.ColorSettingMono}
            };

        /// <summary>
        /// Static, so the French spacing chosen in ShowDialog applies to every instance and to the
        /// static label properties below.
        /// </summary>
        private static String _colon { get; set; } = ":";

        /// <summary>
        /// Each label getter rebuilds its text on every read, so it picks up the current
        /// translations and the colon chosen for the active culture.
        /// </summary>
        public static string bbLabelLineRes { get { return CoreLoc.Translated.Resolution + " " + CoreLoc.Translated.SaveAsDialogLabelResolutionLine; } }
        public static string bbLabelImageRes { get { return CoreLoc.Translated.StrCleanConverterImage + " " + CoreLoc.Translated.SaveAsDialogLabelDpi + _colon; } }
        public static string bbLabelImageAliasText { get { return "\r\n " + CoreLoc.Translated.SaveAsDialogLabelImageAntiAliasingText; } }
        public static string bbLabelPageRotation { get { return CoreLoc.Translated.SaveAsDialogGroupBoxPageRotation + _colon; } }

        public AConverter Converter { get; set; }
        public string FileName { get; set; }
        public string InitialDirectory { get; set; }
        /// <summary>
        /// Holds the password only after DocumentsOnPromptPassword has authenticated an existing
        /// file; DoShowDialog resets it to empty on each show.
        /// </summary>
        public string UserEnteredPassword { get; private set; }

        private CultureInfo _currentUICulturePrev;
        private CultureInfo _defaultThreadCurrentUICulturePrev;

        public BBSaveFileDialog()
        {
            InitializeComponent();
            bbFilters = new List<ConverterFileType>();

            // The cultures are captured here at construction, and the finally block in ShowDialog
            // puts exactly these values back.
            _currentUICulturePrev = Thread.CurrentThread.CurrentUICulture;
            _defaultThreadCurrentUICulturePrev = CultureInfo.DefaultThreadCurrentUICulture;
        }

        public CommonFileDialogResult ShowDialog(IntPtr owner,
            string pAppName, string pExeName, out JobOptions pJobOptions)
        {
            // Stays Cancel unless DoShowDialog returns, so an exception still passes through the
            // finally block that restores the culture.
            var result = CommonFileDialogResult.Cancel;
            try
            {
                //if language is not in supported list, try to get a supported language
                if (!Plugin.Localization.Utilities.IsLanguageSupported())
                {
                    CultureInfo pCultureInfo;
                    // Both the thread culture and the default for new threads are changed, so
                    // translated text read later on this thread uses the replacement language.
                    if (LocalizationUtil.TryProcessLanguage(out pCultureInfo))
                    {
                        CultureInfo.DefaultThreadCurrentUICulture = pCultureInfo;
                        Thread.CurrentThread.CurrentUICulture = pCultureInfo;
                    }
                }

                //override the colon for french localization
                if (Thread.CurrentThread.CurrentUICulture.Name.StartsWith("fr")) _colon = " :";
                else _colon = ":";

                // CoreLoc translations are read while the controls are filled, so the culture and
                // colon must be set before this call.
                result = DoShowDialog(owner, pAppName, pExeName, out pJobOptions);
                return result;
            }
            finally
            {
                // Runs on success and on exceptions alike, undoing any culture change made above.
                Thread.CurrentThread.CurrentUICulture = _currentUICulturePrev;
                CultureInfo.DefaultThreadCurrentUICulture = _defaultThreadCurrentUICulturePrev;
            }
        }

        public CommonFileDialogResult DoShowDialog(IntPtr owner,
            string pAppName, string pExeName, out JobOptions pJobOptions)
        {
            // The file type, extension and color depth maps are filled first, since the loop below
            // and FillColorDepthCombo read them.
            Converter.PopulateFileTypeDescMap();
            Converter.PopulateColorDepthMap();

            // The dialog and its custom controls come from the window's XAML resources, not from
            // code.
            _saveFileDialog = FindResource("CustomSaveFileDialog") as CommonSaveFileDialog;
            foreach (ConverterFileType cft in Converter.SupportedFileTypes)
            {
                var desc = Converter.FileTypeDesc[cft] as String;
                string[] parts = desc.Split('|');
                // Each description is split at '|' into a display name and a pattern, and the name
                // is cut at its first '('. For example, "PDF Files (*.pdf)|*.pdf" gives the name
                // "PDF Files" and the pattern "*.pdf".
                parts[0] = parts[0].Substring(0, parts[0].IndexOf('(')).Trim();
                _saveFileDialog.Filters.Add(new CommonFileDialogFilter(parts[0], parts[1]));
                bbFilters.Add(cft);
            }

            // Extension of the starting type (PDF), kept only when no registry key exists.
            string ext = Converter.FileExtMap[_currentFileType] as String;

            //Read Defaults from the Registry
            string subKey = BreweryConst.BREWERY_REG_KEY + pAppName;
            var key = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(subKey);
            if (key != null)
            {
                // Values are stored as strings; the flags count as true for anything other than
                // "0", and the numeric settings go through int.Parse before being cast to their
                // enums.
                ext = (string)key.GetValue("DefaultFileType", ".pdf");
                _showAdvanced = (string)key.GetValue("ShowAdvanced", "0") != "0";
                _openInViewer = (string)key.GetValue("OpenInViewer", "1") != "0";
                _colorDepth =
                    (ConverterColorDepth)
                    int.Parse((string)key.GetValue("ColorDepth", "4"));
                _lineQuality =
                    int.Parse((string)key.GetValue("LineQuality", "0"));
                _appendMode =
                    (ConverterAppendMode)
                    int.Parse((string)key.GetValue("AppendMode", "0"));
                key.Close();
            }

            _saveFileDialog.AllowPropertyEditing = true;
            _saveFileDialog.ShowPlacesList = true;
            // The overwrite prompt is only needed in overwrite mode; in the other append modes an
            // existing file is the expected target.
            _saveFileDialog.OverwritePrompt = _appendMode == ConverterAppendMode.Overwrite;
            _saveFileDialog.InitialDirectory = InitialDirectory;
            _saveFileDialog.DefaultFileName = FileName + ext.ToLower();
            // The leading dot is removed for the dialog's default extension, so ".pdf" becomes
            // "pdf".
            _saveFileDialog.DefaultExtension = ext.Substring(1);
            _saveFileDialog.AlwaysAppendDefaultExtension = true;
            _saveFileDialog.Title = base.Title;

            // Picks the job options for this application and executable; the list given back
            // through the out parameter is discarded.
            _jobOptions = JobOptions.FindBest(pAppName, pExeName, out ArrayList _);
            UserEnteredPassword = String.Empty;
            PopulateControls(pAppName);

            //Popup the Save File Dialog
            CommonFileDialogResult result = _saveFileDialog.ShowDialog(owner);
            // The checks short-circuit: the append check, which may ask for a password or show a
            // message, runs only after OK, and the length check only if the append check passes.
            if (result == CommonFileDialogResult.Ok
                && PassesAppendSecurity(_saveFileDialog.FileName)
                && PassesLengthCheck(_saveFileDialog.FileName))
            {
                FileName = _saveFileDialog.FileName;
                // Only the extension is lowercased, so "C:\Out\Report.PDF" becomes
                // "C:\Out\Report.pdf" and the folder and base name keep their case.
                FileName = Path.Combine(Path.GetDirectoryName(FileName), Path.GetFileNameWithoutExtension(FileName)) + Path.GetExtension(FileName)?.ToLower();

                // Save Defaults to the Registry
                key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(subKey);
                if (key != null)
                {
                    key.SetValue("ShowAdvanced", _showAdvanced ? "1" : "0");
                    key.SetValue("OpenInViewer", _openInViewer ? "1" : "0");
                    key.SetValue("ColorDepth", ((int)_colorDepth).ToString());
                    key.SetValue("AppendMode", ((int)_appendMode).ToString());
                    key.SetValue("LineQuality", _lineQuality.ToString());
                    // Stores the extension of the last selected type, which the next show reads
                    // back as DefaultFileType.
                    key.SetValue("DefaultFileType", Converter.FileExtMap[_currentFileType] as String);
                    key.Close();
                    if (_jobOptions != null) _jobOptions.Save();
                    var jobName = _jobOptions?.Name;
                    // Links the calling executable to the chosen job options name under the
                    // Applications subkey, which happens only when an executable name was given.
                    if (pExeName.Length > 0 && jobName != null)
                    {
                        key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(
                            BreweryConst.BREWERY_REG_KEY + pAppName + "\\Applications");
                        key.SetValue(pExeName, jobName);
                        key.Close();
                    }
                }
            }
            else
            {
                // A rejected check is reported to the caller exactly like a user cancel, with an
                // empty file name.
                FileName = String.Empty;
                result = CommonFileDialogResult.Cancel;
            }

            _saveFileDialog.Dispose();
            // The job options are returned on every path, including cancel, and may hold edits
            // made while the dialog was open.
            pJobOptions = _jobOptions;
            return result;
        }

        private void PopulateControls(string pAppName)
        {
            //Color Setting
            bbComboBoxColorSetting = (_saveFileDialog.Controls["colorSetting"] as CommonFileDialogComboBox);

            // Append Mode
            bbComboBoxAppend = (_saveFileDialog.Controls["appendMode"] as CommonFileDialogComboBox);
            // The append combo index equals the enum position, the same mapping
            // bbComboBoxAppendMode_OnSelChg uses in reverse.
            bbComboBoxAppend.SelectedIndex = (int)_appendMode;

            //OpenInViewer
            bbCheckBoxOpenFile = (_saveFileDialog.Controls["openFile"] as CommonFileDialogCheckBox);
            bbCheckBoxOpenFile.IsChecked = _openInViewer;

            //Advanced
            bbButtonAdvanced = (_saveFileDialog.Controls["advanced"] as CommonFileDialogButton);

            //Image Compression
            bbGroupBoxImageComp = _saveFileDialog.Controls["grbImageComp"] as CommonFileDialogGroupBox;
            bbComboBoxImageComp = _saveFileDialog.Controls["imageComp"] as CommonFileDialogComboBox;
            // Compress maps to index 1, Standard to 0, and every other value to 2;
            // bbComboBoxImageComp_OnSelChg uses the same mapping in reverse.
            if (_jobOptions.ImageCompression == ConverterImageCompression.Compress)
                bbComboBoxImageComp.SelectedIndex = 1;
            else if (_jobOptions.ImageCompression == ConverterImageCompression.Standard)
                bbComboBoxImageComp.SelectedIndex = 0;
            else
                bbComboBoxImageComp.SelectedIndex = 2;


            //JPEG Quality
            bbGroupBoxJPEGQty = _saveFileDialog.Controls["grbJpegQuality"] as CommonFileDialogGroupBox;
            bbComboBoxJPEGQty = _saveFileDialog.Controls["jpegQuality"] as CommonFileDialogComboBox;
            // Quality steps of 25 map to indexes, so a quality of 75 selects index 3;
            // bbComboBoxJPEGQty_OnSelChg multiplies back by 25.
            bbComboBoxJPEGQty.SelectedIndex = _jobOptions.JpegQuality / 25;

            //Post Process
            bbGroupPostProcess = _saveFileDialog.Controls["grbPostProcess"] as CommonFileDialogGroupBox;
            bbCheckBoxPostProcessEnabled = _saveFileDialog.Controls["chbPostProcess"] as CommonFileDialogCheckBox;
            bbButtonPostProcessManage = _saveFileDialog.Controls["postProcess"] as CommonFileDialogButton;
            bbCheckBoxPostProcessEnabled.IsChecked = _jobOptions.PDFPostProcess;

            //Line Work Resolution
            bbGroupBoxLineRes =
                _saveFileDialog.Controls["grbResolution"] as CommonFileDialogGroupBox;
            bbComboBoxLineRes = _saveFileDialog.Controls["resolution"] as CommonFileDialogComboBox;
            // The line resolution index comes straight from the registry LineQuality value, not
            // from the job options.
            bbComboBoxLineRes.SelectedIndex = _lineQuality;

            //If printer driver, hide this control
            if (pAppName == "Printer Driver")
                bbComboBoxLineRes.Visible = false;

            //Image Resolution
            bbGroupBoxImageRes = _saveFileDialog.Controls["grbImage"] as CommonFileDialogGroupBox;
            bbComboBoxImageRes = _saveFileDialog.Controls["image"] as CommonFileDialogComboBox;
            CommonFileDialogComboBoxItem item = null;
            // A resolution of -1 stands for the translated Default item; any other value is
            // matched against the item whose text parses to the same number.
            if (_jobOptions.ImageResolution == -1)
            {
                item = (bbComboBoxImageRes.Items).FirstOrDefault(item => item.Text == CoreLoc.Translated.Default);
            }
            else
            {
                item = (bbComboBoxImageRes.Items).FirstOrDefault(item => _jobOptions.ImageResolution == (item.Text == CoreLoc.Translated.Default ? -1 : Int32.Parse(item.Text)));
            }
            // If no item matches, the job options take the number of the item already selected, so
            // an unlisted 150 with "300" selected becomes 300.
            if (item == null)
                _jobOptions.ImageResolution = int.Parse(bbComboBoxImageRes.Items[bbComboBoxImageRes.SelectedIndex].Text);
            else
                bbComboBoxImageRes.SelectedIndex = bbComboBoxImageRes.Items.IndexOf(item);

            //Image Anti-Aliasing
            bbGroupBoxImageAliasText =
                _saveFileDialog.Controls["grbImageAliasText"] as CommonFileDialogGroupBox;
            bbComboBoxImageAliasText =
                _saveFileDialog.Controls["imageAliasText"] as CommonFileDialogComboBox;
            bbGroupBoxImageAliasGraphic =
                _saveFileDialog.Controls["grbImageAliasGraphic"] as CommonFileDialogGroupBox;
            bbComboBoxImageAliasGraphic =
                _saveFileDialog.Controls["imageAliasGraphic"] as CommonFileDialogComboBox;
            bbComboBoxImageAliasText.SelectedIndex = _jobOptions.ImageAliasingText;
            bbComboBoxImageAliasGraphic.SelectedIndex = _jobOptions.ImageAliasingGraphics;

            //Line Merging
            bbGroupBoxLineMerge =
                _saveFileDialog.Controls["grbLineMerge"] as CommonFileDialogGroupBox;
            bbCheckBoxLineMerge = _saveFileDialog.Controls["lineMerge"] as CommonFileDialogCheckBox;
            bbGroupBoxLineMergeBlendMode =
                _saveFileDialog.Controls["grbLineMergeBlendMode"] as CommonFileDialogGroupBox;
            bbComboBoxLineMergeBlendMode =
                _saveFileDialog.Controls["lineMergeBlendMode"] as CommonFileDialogComboBox;
            bbGroupBoxLineMergeBlendAlpha =
                _saveFileDialog.Controls["grbLineMergeBlendAlpha"] as CommonFileDialogGroupBox;
            bbComboBoxLineMergeBlendAlpha =
                _saveFileDialog.Controls["lineMergeBlendAlpha"] as CommonFileDialogComboBox;
            bbCheckBoxLineMerge.IsChecked = _jobOptions.LineMergeOn;
            bbComboBoxLineMergeBlendMode.SelectedIndex = (int)_jobOptions.BlendMode;
            // The alpha is turned into the item text by truncating to tens, so 0.5 and 0.57 both
            // look for "50 %".
            string blend = $"{(int)(_jobOptions.BlendAlpha * 10)}0 %";
            CommonFileDialogComboBoxItem item1 = (bbComboBoxLineMergeBlendAlpha.Items).FirstOrDefault(item => item.Text == blend);
            // If no item has that text, the combo keeps its existing selection and BlendAlpha is
            // left unchanged.
            if (item1 is not null)
                bbComboBoxLineMergeBlendAlpha.SelectedIndex = bbComboBoxLineMergeBlendAlpha.Items.IndexOf(item1);

            // Page Rotation 
            bbGroupBoxPageRotation =
                _saveFileDialog.Controls["grbPageRotation"] as CommonFileDialogGroupBox;
            bbComboBoxPageRotation =
                _saveFileDialog.Controls["pageRotation"] as CommonFileDialogComboBox;
            // The combo is offset by one from the orientation enum, so an Orient value of -1 sits
            // at index 0; bbComboBoxPageRotation_OnSelChg subtracts the one again.
            bbComboBoxPageRotation.SelectedIndex = (int)_jobOptions.Orient + 1;

            // Applies the saved advanced visibility before the dialog opens.
            ShowAdvanced();

            // These dialog events are subscribed only after every control has been given its
            // starting value.
            _saveFileDialog.FileTypeChanged += bbComboBoxFileType_OnSelChg;
            _saveFileDialog.FileOk += bbFileOk;
            _saveFileDialog.DialogOpening += bbDialogOpening;
        }

        /// <summary>
        /// Every advanced group box and the controls inside it follow _showAdvanced together, while
        /// the color, append, open-file and advanced controls stay visible.
        /// </summary>
        private void ShowAdvanced()
        {
            bbButtonAdvanced.Text =
                _showAdvanced ? CoreLoc.Translated.SaveAsDialogButtonHide : CoreLoc.Translated.SaveAsDialogButtonAdvanced;

            SetVisibility(bbGroupBoxImageComp, _showAdvanced);
            SetVisibility(bbGroupBoxJPEGQty, _showAdvanced);
            SetVisibility(bbGroupPostProcess, _showAdvanced);
            SetVisibility(bbGroupBoxLineRes, _showAdvanced);
            SetVisibility(bbGroupBoxImageRes, _showAdvanced);
            SetVisibility(bbGroupBoxImageAliasText, _showAdvanced);
            SetVisibility(bbGroupBoxImageAliasGraphic, _showAdvanced);
            SetVisibility(bbGroupBoxLineMerge, _showAdvanced);
            SetVisibility(bbGroupBoxLineMergeBlendMode, _showAdvanced);
            SetVisibility(bbGroupBoxLineMergeBlendAlpha, _showAdvanced);
            SetVisibility(bbGroupBoxPageRotation, _showAdvanced);
        }

        private void bbDialogOpening(object sender, EventArgs args)
        {
            // Replaces the file name label and save button text with translated strings before the
            // dialog's own opening handling runs.
            _saveFileDialog.SetDialogSystemLabels(CoreLoc.Translated.LabelFileName, CoreLoc.Translated.ButtonSaveGlobal);
            _saveFileDialog.OnDialogOpening();
        }

        private void bbFileOk(object sender, CancelEventArgs args)
        {
            // Empties the default extension at the moment the user confirms the file name.
            _saveFileDialog.DefaultExtension = "";
        }

        #region Control Events
        /// <summary>
        /// Each time the file type changes, the color list is rebuilt and every format-dependent
        /// control is reset, then re-enabled according to the new type.
        /// </summary>
        private void bbComboBoxFileType_OnSelChg(object sender, EventArgs args)
        {
            CommonSaveFileDialog s = sender as CommonSaveFileDialog;
            // SelectedFileTypeIndex is one-based, so index 1 maps to bbFilters[0] and the first
            // filter's first extension; at 0 the current type is kept.
            if (s != null && s.SelectedFileTypeIndex > 0)
            {
                _currentFileType = bbFilters[s.SelectedFileTypeIndex - 1];
                _saveFileDialog.DefaultExtension = _saveFileDialog.Filters[s.SelectedFileTypeIndex - 1].Extensions[0];
            }

            FillColorDepthCombo();
            
            //Append
            bbComboBoxAppend.Enabled = _currentFileType == ConverterFileType.PDF;
            // Appending is only offered for PDF; any other type forces Overwrite.
            if(_currentFileType != ConverterFileType.PDF)
            {
                bbComboBoxAppend.SelectedIndex = 0; // Overwrite
                // The handler is called directly so that _appendMode follows the index just set in
                // code.
                bbComboBoxAppendMode_OnSelChg(null, null);
            }

            //Image Compression
            bbComboBoxImageComp.Enabled = false;
            //JPEG Quality
            bbComboBoxJPEGQty.Enabled = false;
            //Post Process
            bbButtonPostProcessManage.Enabled = false;
            bbCheckBoxPostProcessEnabled.Enabled = false;
            //Image Alias
            bbComboBoxImageAliasGraphic.Enabled = false;
            bbComboBoxImageAliasText.Enabled = false;
            //Line Merge
            bbCheckBoxLineMerge.Enabled = true;
            // The blend combos follow the line merge check box, though the OCR case below disables
            // them again.
            bbComboBoxLineMergeBlendAlpha.Enabled = bbCheckBoxLineMerge.IsChecked;
            bbComboBoxLineMergeBlendMode.Enabled = bbCheckBoxLineMerge.IsChecked;

            bbComboBoxLineRes.Enabled = true;
            bbComboBoxImageRes.Enabled = true;

            switch (_currentFileType)
            {
                case ConverterFileType.JPEG:
                    bbComboBoxJPEGQty.Enabled = true;
                    bbComboBoxImageAliasGraphic.Enabled = true;
                    bbComboBoxImageAliasText.Enabled = true;
                    break;
                case ConverterFileType.BMP:
                case ConverterFileType.GIF:
                case ConverterFileType.PNG:
                case ConverterFileType.TIFF:
                case ConverterFileType.LIGHT:
                    bbComboBoxImageAliasGraphic.Enabled = true;
                    bbComboBoxImageAliasText.Enabled = true;
                    break;
                case ConverterFileType.PDF:
                    bbComboBoxImageComp.Enabled = true;
                    // The manage button is enabled only while post processing is checked, matching
                    // bbCheckBoxPostProcessEnabled_OnClick.
                    bbButtonPostProcessManage.Enabled = bbCheckBoxPostProcessEnabled.IsChecked;
                    bbCheckBoxPostProcessEnabled.Enabled = true;
                    break;
                // OCR output turns off line merging and both resolution choices.
                case ConverterFileType.OCR:
                    bbCheckBoxLineMerge.Enabled = false;
                    bbComboBoxLineMergeBlendAlpha.Enabled = false;
                    bbComboBoxLineMergeBlendMode.Enabled = false;
                    bbComboBoxImageRes.Enabled = false;
                    bbComboBoxLineRes.Enabled = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The list keeps the order of _colorDepthNames and includes only the depths the converter
        /// allows for the current type.
        /// </summary>
        private void FillColorDepthCombo()
        {
            var items = new List<CommonFileDialogComboBoxItem>();
            foreach (var kvp in _colorDepthNames)
            {
                if (Converter.IsColorDepthAvail(_currentFileType, kvp.Key))
                    items.Add(new CommonFileDialogComboBoxItem(kvp.Value));
            }
            // The stored depth's name is given as the preferred selection, so if it is still
            // available for the new type it stays selected.
            bbComboBoxColorSetting.SetComboBoxItems(items, _colorDepthNames[_colorDepth]);

            // Re-reads the combo so _colorDepth matches whatever ended up selected, which differs
            // from the stored depth when that depth is unavailable for the new type.
            bbComboBoxColorSetting_OnSelChg(null, null);
        }

        private void bbComboBoxColorSetting_OnSelChg(object sender, EventArgs args)
        {
            if (bbComboBoxColorSetting.SelectedIndex == -1)
                return;
            // Turns the selected item back into a depth by matching its text against the
            // dictionary values; with no match, FirstOrDefault gives the default key.
            _colorDepth = _colorDepthNames.FirstOrDefault(item => item.Value == bbComboBoxColorSetting.Items[bbComboBoxColorSetting.SelectedIndex].Text).Key;
        }

        private void bbButtonAdvanced_OnClick(object sender, EventArgs args)
        {
            // The toggled value is saved to the registry after an OK, so the next show opens in
            // the same state.
            _showAdvanced = !_showAdvanced;
            ShowAdvanced();
        }

        private void bbButtonPostProcessManage_OnClick(object sender, EventArgs args)
        {
            // The post-process settings are copied into the form and copied back only when it
            // closes with OK, so cancelling leaves the job options untouched.
            using (var form = new BBPostProcessDialog())
            {
                form.PDFVersion = _jobOptions.PostProcessPDFVersion;
                form.ProcessMasks = _jobOptions.PostProcessProcessMasks;
                form.FixStripedImageTransparency = _jobOptions.PostProcessFixStripedImageTransparency;
                form.CombineAdjacentImages = _jobOptions.PostProcessCombineStripedImages;
                form.OptimizeSolidColorImages = _jobOptions.PostProcessOptimizeSolidColorImages;
                form.RemoveTextClipping = _jobOptions.PostProcessRemoveTextClipping;
                form.SimplifyClippingPaths = _jobOptions.PostProcessSimplifyClippingPaths;
                // When the native dialog handle exists it becomes the form's owner, keeping the
                // form in front of the save dialog.
                var owner = _saveFileDialog.DialogPtr == IntPtr.Zero ? null : new WinWrapper(_saveFileDialog.DialogPtr);
                if (form.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK)
                {
                    _jobOptions.PostProcessPDFVersion = form.PDFVersion;
                    _jobOptions.PostProcessProcessMasks = form.ProcessMasks;
                    _jobOptions.PostProcessFixStripedImageTransparency = form.FixStripedImageTransparency;
                    _jobOptions.PostProcessCombineStripedImages = form.CombineAdjacentImages;
                    _jobOptions.PostProcessOptimizeSolidColorImages = form.OptimizeSolidColorImages;
                    _jobOptions.PostProcessRemoveTextClipping = form.RemoveTextClipping;
                    _jobOptions.PostProcessSimplifyClippingPaths = form.SimplifyClippingPaths;
                }
            }
        }

        private void bbComboBoxAppendMode_OnSelChg(object sender, EventArgs args)
        {
            // The combo index is used as a position in the enum's value list, so items must be in
            // the same order as the enum values.
            _appendMode = (ConverterAppendMode)Enum.GetValues(typeof(ConverterAppendMode)).GetValue(bbComboBoxAppend.SelectedIndex);
        }

        private void bbCheckBoxLineMerge_OnClick(object sender, EventArgs args)
        {
            _jobOptions.LineMergeOn = bbCheckBoxLineMerge.IsChecked;
            bbComboBoxLineMergeBlendAlpha.Enabled = bbCheckBoxLineMerge.IsChecked;
            bbComboBoxLineMergeBlendMode.Enabled = bbCheckBoxLineMerge.IsChecked;
        }

        private void bbComboBoxLineMergeBlendMode_OnSelChg(object sender, EventArgs args)
        {
            _jobOptions.BlendMode = (ApBlendModeEnum)bbComboBoxLineMergeBlendMode.SelectedIndex;
        }

        private void bbComboBoxLineMergeBlendAlpha_OnSelChg(object sender, EventArgs args)
        {
            if (bbComboBoxLineMergeBlendAlpha.SelectedIndex == -1)
                return;

            var strBlend = bbComboBoxLineMergeBlendAlpha.Items[bbComboBoxLineMergeBlendAlpha.SelectedIndex].Text.Replace('%',' ').Trim();

            // Parses the number before the percent sign with the shared number format and scales
            // it to a fraction, so "50 %" becomes 0.5.
            _jobOptions.BlendAlpha = double.Parse(strBlend, Utilities.NFI) / 100;
        }

        private void bbComboBoxPageRotation_OnSelChg(object sender, EventArgs args)
        {
            // Reverses the offset applied in PopulateControls, so index 0 gives an Orient value of
            // -1.
            _jobOptions.Orient = (PbPsOrientationEnu)(bbComboBoxPageRotation.SelectedIndex - 1);
        }

        private void bbCheckBoxOpenFile_OnClick(object sender, EventArgs args)
        {
            _openInViewer = bbCheckBoxOpenFile.IsChecked;
        }

        private void bbCheckBoxPostProcessEnabled_OnClick(object sender, EventArgs args)
        {
            _jobOptions.PDFPostProcess = bbCheckBoxPostProcessEnabled.IsChecked;
            bbButtonPostProcessManage.Enabled = bbCheckBoxPostProcessEnabled.IsChecked;
        }

        private void bbComboBoxRes_OnSelChg(object sender, EventArgs args)
        {
            // Stored in a field, not in the job options, and saved to the registry as LineQuality.
            _lineQuality = bbComboBoxLineRes.SelectedIndex;
        }

        private void bbComboBoxImageComp_OnSelChg(object sender, EventArgs args)
        {
            // Inverse of the mapping in PopulateControls: index 1 is Compress, 0 is Standard and
            // any other index is Auto.
            if (bbComboBoxImageComp.SelectedIndex == 1)
                _jobOptions.ImageCompression = ConverterImageCompression.Compress;
            else if (bbComboBoxImageComp.SelectedIndex == 0)
                _jobOptions.ImageCompression = ConverterImageCompression.Standard;
            else
                _jobOptions.ImageCompression = ConverterImageCompression.Auto;
        }

        private void bbComboBoxJPEGQty_OnSelChg(object sender, EventArgs args)
        {
            _jobOptions.JpegQuality = bbComboBoxJPEGQty.SelectedIndex * 25;
        }

        private void bbComboBoxImageRes_OnSelChg(object sender, EventArgs args)
        {
            // An empty selection leaves the resolution unchanged; the Default item maps to -1 and
            // every other item's text is parsed as the number.
            if (bbComboBoxImageRes.SelectedIndex == -1)
                return;
            var item = bbComboBoxImageRes.Items[bbComboBoxImageRes.SelectedIndex].Text;
            if(item == CoreLoc.Translated.Default)
            {
                _jobOptions.ImageResolution = -1;
            }
            else
                _jobOptions.ImageResolution = int.Parse(item);
        }

        private void bbComboBoxImageAliasText_OnSelChg(object sender, EventArgs args)
        {
            _jobOptions.ImageAliasingText = bbComboBoxImageAliasText.SelectedIndex;
        }

        private void bbComboBoxImageAliasGraphics_OnSelChg(object sender, EventArgs args)
        {
            _jobOptions.ImageAliasingGraphics = bbComboBoxImageAliasGraphic.SelectedIndex;
        }

        #endregion Control Events

        #region Utilities

        /// <summary>
        /// Hides or shows every dialog control inside the group and then the group itself.
        /// </summary>
        public static void SetVisibility(CommonFileDialogGroupBox groupBox, bool isVisible)
        {
            foreach (DialogControl control in groupBox.Items)
            {
                if (control is CommonFileDialogControl)
                    ((CommonFileDialogControl)control).Visible = isVisible;
            }
            groupBox.Visible = isVisible;
        }

        /// <summary>
        /// Returns true when nothing will be appended to. Otherwise it opens the existing file,
        /// which may ask for a password through the subscribed handler, and then requires assembly
        /// permission and a file that is not a PDF package.
        /// </summary>
        private bool PassesAppendSecurity(string filePath)
        {
            //Passes if we are not appending, or if the save location does not exist (no file to append to)
            if (_appendMode == ConverterAppendMode.Overwrite || !File.Exists(filePath))
                return true;

            var AllDocs = new Documents(null);
            AllDocs.OnPromptPassword += DocumentsOnPromptPassword;
            var pd = AllDocs.Open(filePath, false, out Documents.DocumentOpenResultEnu _, false, null, null, new System.Threading.CancellationToken(), true);
            // A file that cannot be opened, including one whose password prompt was cancelled,
            // blocks the save.
            if (pd == null) return false;

            var hasPermission = true;
            
            // assembly permission test
            if (!pd.DocSecurityFlags.CanAssembleDocument)
            {
                var e = new Documents.PromptPasswordEventArgs();
                DocumentsOnPromptPassword(pd, e);
                hasPermission = !e.CancelLoad;
            }

            if (hasPermission && pd.IsPackage)
            {
                hasPermission = false;
                // localized sentence holds escaped line breaks that need to be turned into real ones
                var msg = CoreLoc.Translated.ErrMsgAppendPDFPackage.Replace("\\n", "\n");
                msg = string.Format(msg, Path.GetFileName(filePath));
                System.Windows.Forms.MessageBox.Show(msg, CoreLoc.Translated.PrependErrorTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            // The document is closed on every path that reaches this line, before the result is
            // returned.
            AllDocs.Close(pd);

            return hasPermission;
        }

        private static bool PassesLengthCheck(string filePath)
        {
            // Reads the private MaxPath constant of System.IO.Path through reflection; if the
            // runtime has no such field, the check is skipped and the path passes.
            var fieldInfo = typeof(Path).GetField("MaxPath", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField);
            if (fieldInfo == null)
                return true;
            int win32MaxPathLength = (int)fieldInfo.GetValue(null);
            // A path longer than the limit shows an error, so with a limit of 260 a path of 261
            // characters is refused.
            if (filePath.Length > win32MaxPathLength)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(CoreLoc.Translated.ErrStrPathTooLong, win32MaxPathLength), CoreLoc.Translated.ErrTitleFileNameLength, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            return filePath.Length <= win32MaxPathLength;
        }

        /// <summary>
        /// Gives the user up to PASSWORD_RETRY_COUNT tries, and a try succeeds only if the password
        /// authenticates and also grants edit and assembly rights.
        /// </summary>
        public void DocumentsOnPromptPassword(Document pDocument, Documents.PromptPasswordEventArgs e)
        {
            var inputBox = new DialogInputBoxWinForms(CoreLoc.Translated.StrPassword)
            {
                Statement = Path.GetFileName(pDocument.FileName) + " " + CoreLoc.Translated.StrIsProtectedPleaseEnterAPassword,
                Prompt = CoreLoc.Translated.StrPassword + CoreLoc.Translated.StrColon,
                UseSystemPasswordChar = true,
                Image = DialogWinForms.DialogBoxImageEnu.Exclamation
            };
            for (var i = 0; i < PASSWORD_RETRY_COUNT; i++)
            {
                // Closing the input box any way other than OK cancels the load at once, without
                // using the remaining tries.
                if (inputBox.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    e.CancelLoad = true;
                    return;
                }
                if (!pDocument.Authenticate(inputBox.Value) || !pDocument.DocSecurityFlags.CanEdit || !pDocument.DocSecurityFlags.CanAssembleDocument)
                {
                    System.Windows.Forms.MessageBox.Show(inputBox, CoreLoc.Translated.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);
                    // The attempt with index 2 is the last one, so the load is cancelled after the
                    // third wrong password.
                    if (i == 2)
                    {
                        e.CancelLoad = true;
                        return;
                    }
                }
                else
                {
                    // Only a password that passed every check is kept for the caller.
                    UserEnteredPassword = inputBox.Value;
                    e.CancelLoad = false;
                    return;
                }
            }
            e.CancelLoad = true;
        }

        /// <summary>
        /// Forwards the interface's Title to the window title, which DoShowDialog copies into the
        /// save dialog.
        /// </summary>
        string IBBSaveAsDialog.Title
        {
            get => base.Title;
            set => base.Title = value;
        }

        #endregion Utilities
    }
}
