/*
 * A Windows Forms dialog that collects PDF documents, output placement options and recognition
 * languages, and turns them into the FrConfig and FrFileOuput objects that FineReader text
 * recognition runs on. The constructor loads the user's chosen languages from the registry, or
 * else the UI culture's language, and keeps only those that appear in the machine's
 * available-language key. Clicking OK runs SaveFinereaderConfiguration, which checks out DMS
 * documents, saves unsaved edits to temp files and registers each input with the file output.
 * After recognition the caller must call MoveFiles, which reads the OutputPath stored on each list
 * item and either files the result in a DMS folder, leaves it as a separate file, or replaces the
 * pages of the open document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Win32;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Mirilix.Core.OCR.Model;
using ZenneTra;
using DradeZa;
using Mirilix.Windows.Utilities;
using DradeZa.Util;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Microsoft.Win32.SafeHandles;
using Mirilix.Framework.ErrorService;
using Mirilix.Windows.OCR.Properties;
using Mirilix.Windows.Utilities.UI;
using System.Threading;
using Mirilix.Framework.Dialogs;
using ZenneTra.PASS;
using Mirilix.Framework.Dialogs.PagesManagement;
using DradeZa.Containers;
using DradeZa.Markups;

namespace Mirilix.Windows.OCR
{
    /// <summary>
    /// Dialog for configuring text recognition on a set of documents.
    /// </summary>
    public class DialogOCR : Mirilix.Windows.Dialogs.DialogAddFiles
    {
        #region FineReader Registry Strings

        /// <summary>
        /// The selected-languages and FineReader settings keys are read from CurrentUser, while
        /// REG_OCR and the available-languages key are opened under LocalMachine.
        /// </summary>
        private const String REG_OCR = @"Software\Mirilix Software\2016\OCR";
        private const String REG_FINEREADER = @"Software\Mirilix Software\2016\OCR\FINEREADER";
        private const String REG_FINEREADER_SELECTED_LANGUAGES = @"Software\Mirilix Software\2017\OCR\FINEREADER\SELECTED_LANGUAGES";
        private const String REG_FINEREADER_AVAILABLE_LANGUAGES = @"Software\Mirilix Software\2017\OCR\FINEREADER\AVAILABLE_LANGUAGES";

        /// <summary>
        /// Integer value names under REG_FINEREADER that BuildConfig reads; a missing value counts
        /// as on, except DetectTextInPictures, which defaults to off.
        /// </summary>
        private const String KEY_CORRECTSKEW = "CorrectSkew";
        private const String KEY_DETECTORIENTATION = "DetectOrientation";
        private const String KEY_DETECTVERTICALTEXT = "DetectVerticalText";
        private const String KEY_DETECTTEXTINPICTURES = "DetectTextInPictures";

        #endregion

        /// <summary>
        /// Both stay null until SaveFinereaderConfiguration runs from the OK click, and MoveFiles
        /// dereferences _fileOutput, so it must not run before that.
        /// </summary>
        private FrConfig _config;
        private FrFileOuput _fileOutput;
        /// <summary>
        /// Set only through the by-ref argument of SelectFolderDialog in the browse handler; when
        /// non-null, MoveFiles files every result into this folder whatever the other options are.
        /// </summary>
        private ADMSFolder _outputFolder;

        private IContainer components;
        private Button buttonAdd;
        private GroupBox groupBoxMatchPagesBy;
        private Button buttonBrowseFolder;
        private Label labelExtentsion;
        private Button buttonOptions;
        
        private TextBox textBoxOutputFolder;
        private TextBox textBoxSuffix;
        private Label labelSuffix;
        private TextBox textBoxPrefix;
        private Label labelPrefix;

        private RadioButton radioButtonUseSource;
        private RadioButton radioButtonPickCustom;

        private CheckBox checkBoxOverwriteFile;
        private CheckBox checkBoxOpenFile;

        private GroupBox groupBoxRecoLanguage;
        private Button buttonRemoveLang;
        private Button buttonAddLang;
        private ListView listViewLanguages;
        private ColumnHeader columnHeaderLanguage;

        /// <summary>
        /// Language keys, the names stored as registry value data, not codes; it can hold keys that
        /// PopulateLanguageList does not show because no installed code matches them.
        /// </summary>
        private List<String> TextLanguages = new List<String>();
        /// <summary>
        /// Constructs a new instance of the DialogOCR OCR dialog
        /// </summary>
        public DialogOCR()
        {
            // InitializeComponent must run first because PopulateLanguageList fills
            // listViewLanguages, and the languages must be loaded before that list is filled.
            this.InitializeComponent();
            LoadLangFromRegistry();
            PopulateLanguageList();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The framework's active document, if any, is put into the document list, so the
            // dialog opens with it already queued.
            var activeDoc = Mirilix.Framework.Redline.Core.ActiveDocument;
            if (activeDoc != null)
            {
                listViewDocuments.Items.Add(new PageRangeDocItem(activeDoc, null, 0, false));
            }
        }
        
        /// <summary>
        /// Returns the config used for OCR.
        /// </summary>
        public FrConfig Config
        {
            // Null until OK has been clicked.
            get { return _config; }
        }

        /// <summary>
        /// Returns the fileOutput used for OCR.
        /// </summary>
        public FrFileOuput FileOutput
        {
            get { return _fileOutput;  }
        }

        #region Registry Configuration

        /// <summary>
        /// Constructs a new finereader configuration
        /// based on the UI settings
        /// </summary>
        private void SaveFinereaderConfiguration()
        {
            // The output counts as in-folder only when a folder was picked and that folder has a
            // DMS attached.
            bool inFolder = _outputFolder != null && _outputFolder.DMS != null;
            _fileOutput = new FrFileOuput(
                checkBoxOverwriteFile.Checked,
                inFolder,
                textBoxPrefix.Text,
                textBoxSuffix.Text,
                "pdf",
                textBoxOutputFolder.Text);

            foreach (PageRangeDocItem fileItem in listViewDocuments.Items)
            {
                Document activeDoc = fileItem.Document;

                ADMSDocument admsDoc = activeDoc.DMSDocument as ADMSDocument;
                // DMS documents are checked out before recognition if not already;
                // GetCheckoutState is passed false here.
                if (admsDoc != null && admsDoc.GetCheckoutState(false) != ADMSCheckoutState.CheckedOut)
                {
                    admsDoc.CheckOut();
                }

                // An empty string stands for every page; any other range type passes the item's
                // page text through unchanged.
                String pageRange = (fileItem.PageRangeType == PageRangeEnum.AllPages) ? "" : fileItem.SelectedPagesText;

                String outputPath;
                // Unsaved edits are written incrementally to a temp copy so recognition sees them;
                // a clean document is read straight from its own file.
                if (activeDoc.IsDirty)
                {
                    outputPath = PDFUtil.GetTempFile(activeDoc.FileName);
                    activeDoc.SaveAsTempFile(outputPath, Document.SaveTypeEnum.Incremental);
                }
                else
                {
                    outputPath = fileItem.FileName;
                }

                // The path AddFile returns is kept on the item; MoveFiles later reads it to find
                // the recognised result.
                fileItem.OutputPath = _fileOutput.AddFile(outputPath, pageRange, fileItem.Document.Password);
            }
            
            var languageList = new List<String>();
            foreach (LanguageItem item in listViewLanguages.Items)
            {
                languageList.Add(item.LangKey);
            }

            // BuildConfig calls _fileOutput.FileDict(), so it has to come after the loop above has
            // added every file.
            _config = BuildConfig();
        }

        private FrConfig BuildConfig()
        {
            var key = Registry.LocalMachine.OpenSubKey(REG_OCR);
            bool correctSkew;
            bool detectOrientation;
            bool detectVerticalText;
            bool detectTextInPictures;
            bool flagSpacesAsCharacters;

            if (key != null)
                key.Close();
            // With no FINEREADER key, settings stays null and is passed to FrConfig as null;
            // flagSpacesAsCharacters is always true when the key exists.
            key = Registry.CurrentUser.OpenSubKey(REG_FINEREADER);
            FrSettings settings = null;
            if (key != null)
            {
                // Each value is cast to int, so a value stored as a string or another type throws
                // here rather than falling back to the default.
                correctSkew = (int)key.GetValue(KEY_CORRECTSKEW, 1) == 1;
                detectOrientation = (int)key.GetValue(KEY_DETECTORIENTATION, 1) == 1;
                detectVerticalText = (int)key.GetValue(KEY_DETECTVERTICALTEXT, 1) == 1;
                detectTextInPictures = (int)key.GetValue(KEY_DETECTTEXTINPICTURES, 0) == 1;
                flagSpacesAsCharacters = true;

                key.Close();
                settings = new FrSettings(correctSkew, detectOrientation, detectVerticalText, detectTextInPictures, flagSpacesAsCharacters);
            }

            // Keys are joined in list order with commas, e.g. English and German give
            // "English,German"; an empty list gives an empty string.
            var languages = new StringBuilder();

            foreach (LanguageItem item in listViewLanguages.Items)
            {
                languages.Append(item.LangKey);
                languages.Append(",");
            }

            // Remove the comma, if we appended any.
            if (languages.Length > 0)
                languages.Length--;
            FrMethod method = new FrMethod();
            
            return new FrConfig(method, languages.ToString(), _fileOutput.FileDict(), settings);
        }
        #endregion

        #region Language Management
        private void LoadLangFromRegistry()
        {
            // Every value under this key is read regardless of its name; only non-empty string
            // data is kept as a language key.
            RegistryKey selectedLangugeSubKey = Registry.CurrentUser.OpenSubKey(REG_FINEREADER_SELECTED_LANGUAGES);
            if (selectedLangugeSubKey != null)
            {
                List<String> languages = new List<String>();
                string[] languageNames = selectedLangugeSubKey.GetValueNames();
                if (languageNames != null)
                {
                    foreach (String name in languageNames)
                    {
                        // The cast assumes string data; a value of another registry type throws.
                        String lang = (String)selectedLangugeSubKey.GetValue(name, String.Empty);
                        if (!String.IsNullOrEmpty(lang))
                            languages.Add(lang);
                    }
                }

                selectedLangugeSubKey.Close();
                // An empty key behaves like a missing one and falls back to the culture language.
                if (languages.Count > 0)
                {
                    this.TextLanguages = languages;
                }
                else
                {
                    AddCultureLanguage();
                }
                
                
            }
            else
            {
                AddCultureLanguage();
            }
        }

        private void AddCultureLanguage()
        {
            // Outside international builds nothing is added, so TextLanguages can stay empty and
            // the language list then starts blank.
            if (LocalizationUtil.IsInternational)
            {
                String lang = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLower();
                lang = lang.ToLower();
                // Norwegian two-letter names are widened to full codes before lookup, e.g. a UI
                // culture of nb-NO gives "nb" and is looked up as "nb-NO"; every other language is
                // matched by its two-letter name alone.
                if (lang == "no" || lang == "nb")
                    lang = "nb-NO";
                if (lang == "nn")
                    lang = "nn-NO";

                String languageKey = GetLanguageKey(lang);
                // The key is added only when an available language has exactly this code and the
                // key is not already listed, so no duplicates arise.
                if (!String.IsNullOrEmpty(languageKey) &&
                    TextLanguages.All(lang_ => lang_ != languageKey))
                {
                    TextLanguages.Add(languageKey);
                }
            }
        }

        /// <summary>
        /// Scans a freshly read available-language list for an exact code match and returns its
        /// key, or an empty string when none matches.
        /// </summary>
        private String GetLanguageKey(String languageCode)
        {
            String languageKey = String.Empty;
            List<LanguageItem> availableLanguages = GetAvailableLanguagesFromRegistry();
            if (availableLanguages != null)
            {
                foreach (LanguageItem item in availableLanguages)
                {
                    if (item.LangCode == languageCode)
                        return item.LangKey;
                }
            }

            return languageKey;
        }

        /// <summary>
        /// Rebuilds the list from LocalMachine on every call; GetLanguageKey and GetLanguageCode
        /// call it once per lookup, so filling the list rereads the registry once for each
        /// language.
        /// </summary>
        private List<LanguageItem> GetAvailableLanguagesFromRegistry()
        {
            List<LanguageItem> items = new List<LanguageItem>();
            RegistryKey availableLanguagesKey = Registry.LocalMachine.OpenSubKey(REG_FINEREADER_AVAILABLE_LANGUAGES);
            if (availableLanguagesKey != null)
            {
                String[] valueNames = availableLanguagesKey.GetValueNames();
                // Each value name is a language code and its data is the language key, e.g. a
                // value "de" holding "German" becomes LanguageItem("German", "de"); entries with
                // empty data are skipped and the rest sorted by key.
                items.AddRange(valueNames.Select(subkeyName => new { subkeyName, language = (String)availableLanguagesKey.GetValue(subkeyName, String.Empty) })
                    .Where(e => !String.IsNullOrEmpty(e.language))
                    .OrderBy(e => e.language)
                    .Select(e => new LanguageItem(e.language, e.subkeyName)));

                availableLanguagesKey.Close();
            }

            // Add Eng explicitly if it's not there.
            if (items.All(item => item.LangKey != "English"))
            {
                // Added after sorting, so when absent from the registry English appears last.
                items.Add(new LanguageItem("English", "en"));
            }

            return items;
        }

        /// <summary>
        /// Rebuilds the visible list from TextLanguages without changing TextLanguages itself.
        /// </summary>
        private void PopulateLanguageList()
        {
            listViewLanguages.Items.Clear();

            foreach (String languageKey in this.TextLanguages)
            {
                String languageCode = GetLanguageCode(languageKey);

                // We might get an empty language code if someone uninstalled the language pack,
                // but left one in there. English is kept anyway and falls back to its own code.
                if (String.IsNullOrEmpty(languageCode) && languageKey == "English")
                {
                    languageCode = "en";
                }


                if (!String.IsNullOrEmpty(languageCode))
                {
                    listViewLanguages.Items.Add(new LanguageItem(languageKey, languageCode));
                }
            }
        }

        /// <summary>
        /// The reverse of GetLanguageKey: an exact key match returns its code, otherwise an empty
        /// string.
        /// </summary>
        private String GetLanguageCode(String languageKey)
        {
            String languageCode = String.Empty;

            List<LanguageItem> availableLanguages = GetAvailableLanguagesFromRegistry();

            if (availableLanguages != null)
            {
                foreach (LanguageItem item in availableLanguages)
                {
                    if (item.LangKey == languageKey)
                        return item.LangCode;
                }
            }

            return languageCode;
        }

        /// <summary>
        /// Deletes all of the selected languages
        /// </summary>
        private void DeleteSelectedLanguages()
        {
            List<int> deleteIndices = new List<int>();
            // Indices are gathered first so that removal below never walks a list that is changing
            // under the loop.
            int numItems = listViewLanguages.Items.Count;
            for (int i = 0; i < numItems; i++)
            {
                if (listViewLanguages.Items[i].Selected)
                {
                    deleteIndices.Add(i);
                }
            }

            // Refuses when every row is selected so at least one language stays; an empty list
            // also meets this test (0 of 0), so Remove then shows the warning too.
            if (deleteIndices.Count == numItems)
            {
                MessageBox.Show(
                    Resources.ErrStrCannotRemoveAllLanguages,
                    Resources.ErrStrError,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // Walks the selected indices from the highest down so each RemoveAt leaves the lower
            // indices still pointing at the same rows. The row's language key is removed from
            // TextLanguages by value, so a language dropped by PopulateLanguageList does not
            // shift them apart.
            for (int i = deleteIndices.Count - 1; i >= 0; i-- )
            {
                this.TextLanguages.Remove(((LanguageItem)listViewLanguages.Items[deleteIndices[i]]).LangKey);
                listViewLanguages.Items.RemoveAt(deleteIndices[i]);
            }
        }
        #endregion
        #region PDF Manipulation
        /// <summary>
        /// Moves and overrite the files depending on the file output settings. 
        /// To be called after the OCRing process is complete.
        /// </summary>
        public void MoveFiles()
        {
            // Each item's result goes to exactly one place, chosen in order: a DMS output folder,
            // a separate file, or in-place replacement of an open document.
            foreach (PageRangeDocItem fileObj in listViewDocuments.Items)
            {
                Document activeDoc = fileObj.Document;

                ADMSDocument admsDoc = activeDoc.DMSDocument as ADMSDocument;

                // Any of these settings means the source must not be replaced: custom folder
                // chosen, a prefix or suffix given, or overwrite unchecked.
                bool useSeparateFile = radioButtonPickCustom.Checked
                    || !String.IsNullOrEmpty(_fileOutput.Suffix)
                    || !String.IsNullOrEmpty(_fileOutput.Prefix)
                    || !checkBoxOverwriteFile.Checked;

                String saveAsPath = null;
                if (_outputFolder != null)
                {
                    // The result is copied into the chosen DMS folder as a new document and the
                    // local output file is deleted afterward.
                    var document = _outputFolder.CreateNewDocument(fileObj.OutputPath, true, true, false);
                    saveAsPath = document.RemoteFilePath;

                    DeleteTempFile(fileObj.OutputPath);
                }
                else if (useSeparateFile)
                {
                    if (admsDoc != null)
                    {
                        // A DMS source gets its result filed as a new document in the source's own
                        // DMS folder; a plain file simply stays at the path recognition wrote.
                        var document = admsDoc.GetDMSFolder().CreateNewDocument(fileObj.OutputPath, true, true, false);
                        saveAsPath = document.RemoteFilePath;
                    }
                    else
                    {
                        saveAsPath = fileObj.OutputPath;
                    }
                }
                else
                {
                    // The open document is matched by reference rather than by path, so a document
                    // that was closed meanwhile is not updated and its result file is left as is.
                    foreach (Document openDoc in Framework.Redline.Core.Documents)
                    {
                        if ((object)fileObj.Document == (object)openDoc)
                        {
                            ApplyResultToCurrentDoc(openDoc, fileObj.OutputPath);
                            DeleteTempFile(fileObj.OutputPath);
                        }
                    }
                }

                // Only the folder and separate-file branches set saveAsPath, so in-place
                // replacement never reopens anything here.
                if (checkBoxOpenFile.Checked && !String.IsNullOrEmpty(saveAsPath))
                {
                    Documents.DocumentOpenResultEnu openResult = default(Documents.DocumentOpenResultEnu);
                    Framework.Redline.Core.DMSManager.Open(saveAsPath, false, false, ref openResult, null, false, true);
                }
            }
        }

        /// <summary>
        /// Any delete failure is swallowed and reported only through the return value.
        /// </summary>
        private bool DeleteTempFile(String path)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void ApplyResultToCurrentDoc(Document activeDoc, String resultFilePath)
        {
            var currDoc = activeDoc;

            // The result is opened into its own Documents collection, which the finally block
            // closes, separate from Redline.Core.Documents.
            Documents newDocs = new Documents(null);
            try
            {
                Documents.DocumentOpenResultEnu openResult = default(Documents.DocumentOpenResultEnu);
                var ocrResultDoc = Framework.Redline.Core.DMSManager.Open(resultFilePath, false, false, ref openResult, newDocs, false, true);
                if (openResult == Documents.DocumentOpenResultEnu.OK)
                {
                    currDoc.TransactionStart("ocr", DocTransRebuildEnum.Rebuild, null);
                    List<int> currDocPages = new List<int>();
                    List<int> ocrDocPages = new List<int>();
                    bool wasModified;

                    // Every page index of both documents is listed, e.g. a 3-page source and
                    // 3-page result give [0,1,2] and [0,1,2], so the whole content is replaced.
                    for (int i = 0; i < currDoc.Pages.Count; i++)
                    {
                        currDocPages.Add(i);
                    }
                    for (int i = 0; i < ocrResultDoc.Pages.Count; i++)
                    {
                        ocrDocPages.Add(i);
                    }
                    currDoc.DocCatalog.Pages.ReplaceContent(currDocPages, ocrResultDoc, ocrDocPages, UniqueID.Get(), out wasModified);
                    // The rebuild is only requested when ReplaceContent reports a change, and it
                    // is run through the framework's invoker rather than called directly.
                    if (wasModified)
                    {
                        Framework.Redline.Core.GetInvoker().Invoke(new Handler(() =>
                        {
                            Framework.Redline.Core.RebuildDocument(currDoc, DocTransRebuildEnum.Rebuild, false, null);
                        }), new object[0]);
                    }
                }
            }
            catch
            {
                // Any exception from opening or replacing cancels the transaction and is
                // swallowed, so MoveFiles continues with the next item.
                currDoc.TransactionCancel(true);
            }
            finally
            {
                // These steps run whether or not the result opened: the transaction is ended, the
                // temp collection closed and the result file deleted, with delete errors ignored.
                currDoc.TransactionEnd();
                newDocs.CloseAll(false, false);
                try
                {
                    File.Delete(resultFilePath);
                }
                catch (Exception)
                {

                }
            }
        }
        #endregion
        #region Event Handlers
        private void ButtonBrowseFolderClicked(object pSender, EventArgs pEventArgs)
        {
            // SelectFolderDialog picks a DMS folder; a Retry result means the local folder browser
            // is used instead.
            string description = Mirilix.Windows.Properties.Resources.StrSelectFolder;

            var result = Mirilix.Framework.Redline.Core.DMSManager.SelectFolderDialog(null,
                false,
                description,
                ref _outputFolder);
            
            switch (result)
            {
                case DialogResult.OK:
                    // A DMS folder was chosen: its path is shown, stored as the batch output
                    // preference, and the custom-folder option is switched on.
                    textBoxOutputFolder.Text = _outputFolder.Path;
                    APreferences.Keg.OverlayPagesBatchOutputPath = _outputFolder.Path;
                    radioButtonPickCustom.Checked = true;
                    break;
                case DialogResult.Retry:

                    var folderBrowser = new BBFolderBrowserDialog();
                    var path = textBoxOutputFolder.Text;
                    // The browser opens at the current path only when it still exists on disk.
                    if (Directory.Exists(path))
                    {
                        folderBrowser.SelectedPath = path;
                    }
                    folderBrowser.Description = description;
                    folderBrowser.ShowNewFolderButton = true;

                    if (folderBrowser.ShowDialog(this) == DialogResult.Cancel)
                    {
                        return;
                    }

                    radioButtonPickCustom.Checked = true;
                    // The local choice updates the text box and the preference in one chained
                    // assignment, but _outputFolder is only what SelectFolderDialog left in it.
                    textBoxOutputFolder.Text = APreferences.Keg.OverlayPagesBatchOutputPath = folderBrowser.SelectedPath;
                    break;

                case DialogResult.Cancel:
                    return;
                case DialogResult.Abort:
                    return;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e) 
        {
            // Builds Config and FileOutput at the moment OK is clicked, so later edits to the
            // dialog have no effect on them.
            SaveFinereaderConfiguration();
        }

        private void buttonOptions_Click(object sender, EventArgs e)
        {
            // Nothing is read back from the options dialog here.
            using (DialogOCROptions2 dialogOCROptions = new DialogOCROptions2())
            {
                dialogOCROptions.ShowDialog();
            }
        }

        private void buttonAddLang_Click(object sender, EventArgs e)
        {
            // The selector starts from the current keys; only an OK result replaces the list,
            // after which the visible list is rebuilt from it.
            using (DialogSelectRecognitionLanguages2 dialogLanguageSel = new DialogSelectRecognitionLanguages2(TextLanguages))
            {
                DialogResult result = dialogLanguageSel.ShowDialog();

                if (result == DialogResult.OK)
                {
                    TextLanguages = dialogLanguageSel.TextLanguages;
                    PopulateLanguageList();
                }
            }
        }

        private void buttonRemoveLang_Click(object sender, EventArgs e)
        {
            // The selected rows are dropped from both the visible list and TextLanguages.
            DeleteSelectedLanguages();
        }

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds this dialog's own controls; buttonOK, buttonCancel and listViewDocuments come
        /// from the base dialog and are only repositioned here, with OK also wired to
        /// buttonOK_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonAdd = new System.Windows.Forms.Button();
            this.groupBoxMatchPagesBy = new System.Windows.Forms.GroupBox();
            this.checkBoxOverwriteFile = new System.Windows.Forms.CheckBox();
            this.checkBoxOpenFile = new System.Windows.Forms.CheckBox();
            this.labelPrefix = new System.Windows.Forms.Label();
            this.textBoxPrefix = new System.Windows.Forms.TextBox();
            this.labelExtentsion = new System.Windows.Forms.Label();
            this.buttonBrowseFolder = new System.Windows.Forms.Button();
            this.textBoxSuffix = new System.Windows.Forms.TextBox();
            this.labelSuffix = new System.Windows.Forms.Label();
            this.textBoxOutputFolder = new System.Windows.Forms.TextBox();
            this.radioButtonPickCustom = new System.Windows.Forms.RadioButton();
            this.radioButtonUseSource = new System.Windows.Forms.RadioButton();
            this.buttonOptions = new System.Windows.Forms.Button();
            this.groupBoxRecoLanguage = new System.Windows.Forms.GroupBox();
            this.buttonRemoveLang = new System.Windows.Forms.Button();
            this.buttonAddLang = new System.Windows.Forms.Button();
            this.listViewLanguages = new System.Windows.Forms.ListView();
            this.columnHeaderLanguage = new System.Windows.Forms.ColumnHeader();
            this.groupBoxMatchPagesBy.SuspendLayout();
            this.groupBoxRecoLanguage.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(341, 479);
            this.buttonOK.Click += new System.EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(402, 479);
            // 
            // buttonAdd
            // 
            this.buttonAdd.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonAdd.Location = new System.Drawing.Point(427, 20);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(75, 28);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "Add...";
            this.buttonAdd.UseVisualStyleBackColor = true;
            // 
            // groupBoxMatchPagesBy
            // 
            this.groupBoxMatchPagesBy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxMatchPagesBy.Controls.Add(this.checkBoxOverwriteFile);
            this.groupBoxMatchPagesBy.Controls.Add(this.checkBoxOpenFile);
            this.groupBoxMatchPagesBy.Controls.Add(this.labelPrefix);
            this.groupBoxMatchPagesBy.Controls.Add(this.textBoxPrefix);
            this.groupBoxMatchPagesBy.Controls.Add(this.labelExtentsion);
            this.groupBoxMatchPagesBy.Controls.Add(this.buttonBrowseFolder);
            this.groupBoxMatchPagesBy.Controls.Add(this.textBoxSuffix);
            this.groupBoxMatchPagesBy.Controls.Add(this.labelSuffix);
            this.groupBoxMatchPagesBy.Controls.Add(this.textBoxOutputFolder);
            this.groupBoxMatchPagesBy.Controls.Add(this.radioButtonPickCustom);
            this.groupBoxMatchPagesBy.Controls.Add(this.radioButtonUseSource);
            this.groupBoxMatchPagesBy.Location = new System.Drawing.Point(10, 230);
            this.groupBoxMatchPagesBy.Margin = new System.Windows.Forms.Padding(2);
            this.groupBoxMatchPagesBy.Name = "groupBoxMatchPagesBy";
            this.groupBoxMatchPagesBy.Padding = new System.Windows.Forms.Padding(2);
            this.groupBoxMatchPagesBy.Size = new System.Drawing.Size(448, 137);
            this.groupBoxMatchPagesBy.TabIndex = 8;
            this.groupBoxMatchPagesBy.TabStop = false;
            this.groupBoxMatchPagesBy.Text = "Set Output Folder";
            // 
            // checkBoxOverwriteFile
            // 
            this.checkBoxOverwriteFile.AutoSize = true;
            this.checkBoxOverwriteFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxOverwriteFile.Location = new System.Drawing.Point(268, 79);
            this.checkBoxOverwriteFile.Margin = new System.Windows.Forms.Padding(2);
            this.checkBoxOverwriteFile.Name = "checkBoxOverwriteFile";
            this.checkBoxOverwriteFile.Size = new System.Drawing.Size(129, 17);
            this.checkBoxOverwriteFile.TabIndex = 68;
            this.checkBoxOverwriteFile.Text = "Overwrite Existing File";
            this.checkBoxOverwriteFile.UseVisualStyleBackColor = true;
            // 
            // checkBoxOpenFile
            // 
            this.checkBoxOpenFile.AutoSize = true;
            this.checkBoxOpenFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxOpenFile.Location = new System.Drawing.Point(268, 101);
            this.checkBoxOpenFile.Margin = new System.Windows.Forms.Padding(2);
            this.checkBoxOpenFile.Name = "checkBoxOpenFile";
            this.checkBoxOpenFile.Size = new System.Drawing.Size(138, 17);
            this.checkBoxOpenFile.TabIndex = 67;
            this.checkBoxOpenFile.Text = "Open File After Creation";
            this.checkBoxOpenFile.UseVisualStyleBackColor = true;
            // 
            // labelPrefix
            // 
            this.labelPrefix.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelPrefix.AutoSize = true;
            this.labelPrefix.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelPrefix.Location = new System.Drawing.Point(17, 73);
            this.labelPrefix.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelPrefix.Name = "labelPrefix";
            this.labelPrefix.Size = new System.Drawing.Size(52, 13);
            this.labelPrefix.TabIndex = 22;
            this.labelPrefix.Text = "File Prefix";
            // 
            // textBoxPrefix
            // 
            this.textBoxPrefix.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxPrefix.Location = new System.Drawing.Point(110, 71);
            this.textBoxPrefix.Margin = new System.Windows.Forms.Padding(2);
            this.textBoxPrefix.Name = "textBoxPrefix";
            this.textBoxPrefix.Size = new System.Drawing.Size(101, 20);
            this.textBoxPrefix.TabIndex = 21;
            // 
            // labelExtentsion
            // 
            this.labelExtentsion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelExtentsion.AutoSize = true;
            this.labelExtentsion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelExtentsion.Location = new System.Drawing.Point(214, 98);
            this.labelExtentsion.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelExtentsion.Name = "labelExtentsion";
            this.labelExtentsion.Size = new System.Drawing.Size(25, 13);
            this.labelExtentsion.TabIndex = 20;
            this.labelExtentsion.Text = ".pdf";
            // 
            // buttonBrowseFolder
            // 
            this.buttonBrowseFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowseFolder.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonBrowseFolder.Location = new System.Drawing.Point(410, 44);
            this.buttonBrowseFolder.Margin = new System.Windows.Forms.Padding(2);
            this.buttonBrowseFolder.Name = "buttonBrowseFolder";
            this.buttonBrowseFolder.Size = new System.Drawing.Size(25, 19);
            this.buttonBrowseFolder.TabIndex = 3;
            this.buttonBrowseFolder.Text = "...";
            this.buttonBrowseFolder.UseVisualStyleBackColor = true;
            this.buttonBrowseFolder.Click += new System.EventHandler(this.ButtonBrowseFolderClicked);
            // 
            // textBoxSuffix
            // 
            this.textBoxSuffix.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxSuffix.Location = new System.Drawing.Point(110, 93);
            this.textBoxSuffix.Margin = new System.Windows.Forms.Padding(2);
            this.textBoxSuffix.Name = "textBoxSuffix";
            this.textBoxSuffix.Size = new System.Drawing.Size(101, 20);
            this.textBoxSuffix.TabIndex = 19;
            // 
            // labelSuffix
            // 
            this.labelSuffix.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelSuffix.AutoSize = true;
            this.labelSuffix.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSuffix.Location = new System.Drawing.Point(17, 93);
            this.labelSuffix.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelSuffix.Name = "labelSuffix";
            this.labelSuffix.Size = new System.Drawing.Size(52, 13);
            this.labelSuffix.TabIndex = 18;
            this.labelSuffix.Text = "File Suffix";
            // 
            // textBoxOutputFolder
            // 
            this.textBoxOutputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxOutputFolder.Location = new System.Drawing.Point(136, 43);
            this.textBoxOutputFolder.Margin = new System.Windows.Forms.Padding(2);
            this.textBoxOutputFolder.Name = "textBoxOutputFolder";
            this.textBoxOutputFolder.ReadOnly = true;
            this.textBoxOutputFolder.Size = new System.Drawing.Size(260, 20);
            this.textBoxOutputFolder.TabIndex = 2;
            // 
            // radioButtonPickCustom
            // 
            this.radioButtonPickCustom.AutoSize = true;
            this.radioButtonPickCustom.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonPickCustom.Location = new System.Drawing.Point(20, 44);
            this.radioButtonPickCustom.Margin = new System.Windows.Forms.Padding(2);
            this.radioButtonPickCustom.Name = "radioButtonPickCustom";
            this.radioButtonPickCustom.Size = new System.Drawing.Size(116, 17);
            this.radioButtonPickCustom.TabIndex = 1;
            this.radioButtonPickCustom.Text = "Pick Custom Folder";
            this.radioButtonPickCustom.UseVisualStyleBackColor = true;
            // 
            // radioButtonUseSource
            // 
            this.radioButtonUseSource.AutoSize = true;
            this.radioButtonUseSource.Checked = true;
            this.radioButtonUseSource.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonUseSource.Location = new System.Drawing.Point(20, 17);
            this.radioButtonUseSource.Margin = new System.Windows.Forms.Padding(2);
            this.radioButtonUseSource.Name = "radioButtonUseSource";
            this.radioButtonUseSource.Size = new System.Drawing.Size(124, 17);
            this.radioButtonUseSource.TabIndex = 0;
            this.radioButtonUseSource.TabStop = true;
            this.radioButtonUseSource.Text = "Use source file folder";
            this.radioButtonUseSource.UseVisualStyleBackColor = true;
            // 
            // buttonOptions
            // 
            this.buttonOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonOptions.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonOptions.Location = new System.Drawing.Point(10, 475);
            this.buttonOptions.Margin = new System.Windows.Forms.Padding(2);
            this.buttonOptions.Name = "buttonOptions";
            this.buttonOptions.Size = new System.Drawing.Size(73, 23);
            this.buttonOptions.TabIndex = 9;
            this.buttonOptions.Text = "Options";
            this.buttonOptions.UseVisualStyleBackColor = true;
            this.buttonOptions.Click += new System.EventHandler(this.buttonOptions_Click);
            // 
            // groupBoxRecoLanguage
            // 
            this.groupBoxRecoLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxRecoLanguage.Controls.Add(this.buttonRemoveLang);
            this.groupBoxRecoLanguage.Controls.Add(this.buttonAddLang);
            this.groupBoxRecoLanguage.Controls.Add(this.listViewLanguages);
            this.groupBoxRecoLanguage.Location = new System.Drawing.Point(10, 378);
            this.groupBoxRecoLanguage.Margin = new System.Windows.Forms.Padding(2);
            this.groupBoxRecoLanguage.Name = "groupBoxRecoLanguage";
            this.groupBoxRecoLanguage.Padding = new System.Windows.Forms.Padding(2);
            this.groupBoxRecoLanguage.Size = new System.Drawing.Size(448, 79);
            this.groupBoxRecoLanguage.TabIndex = 10;
            this.groupBoxRecoLanguage.TabStop = false;
            this.groupBoxRecoLanguage.Text = "Recognition Languages";
            // 
            // buttonRemoveLang
            // 
            this.buttonRemoveLang.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonRemoveLang.Location = new System.Drawing.Point(379, 44);
            this.buttonRemoveLang.Margin = new System.Windows.Forms.Padding(2);
            this.buttonRemoveLang.Name = "buttonRemoveLang";
            this.buttonRemoveLang.Size = new System.Drawing.Size(56, 23);
            this.buttonRemoveLang.TabIndex = 2;
            this.buttonRemoveLang.Text = "Remove";
            this.buttonRemoveLang.UseVisualStyleBackColor = true;
            this.buttonRemoveLang.Click += new System.EventHandler(this.buttonRemoveLang_Click);
            // 
            // buttonAddLang
            // 
            this.buttonAddLang.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonAddLang.Location = new System.Drawing.Point(379, 17);
            this.buttonAddLang.Margin = new System.Windows.Forms.Padding(2);
            this.buttonAddLang.Name = "buttonAddLang";
            this.buttonAddLang.Size = new System.Drawing.Size(56, 23);
            this.buttonAddLang.TabIndex = 1;
            this.buttonAddLang.Text = "Add...";
            this.buttonAddLang.UseVisualStyleBackColor = true;
            this.buttonAddLang.Click += new System.EventHandler(this.buttonAddLang_Click);
            // 
            // listViewLanguages
            // 
            this.listViewLanguages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderLanguage});
            this.listViewLanguages.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewLanguages.Location = new System.Drawing.Point(12, 16);
            this.listViewLanguages.Margin = new System.Windows.Forms.Padding(2);
            this.listViewLanguages.Name = "listViewLanguages";
            this.listViewLanguages.Size = new System.Drawing.Size(355, 51);
            this.listViewLanguages.TabIndex = 0;
            this.listViewLanguages.UseCompatibleStateImageBehavior = false;
            this.listViewLanguages.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderLanguage
            // 
            this.columnHeaderLanguage.Text = "Language";
            // 
            // DialogOCR
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(467, 508);
            this.Controls.Add(this.groupBoxRecoLanguage);
            this.Controls.Add(this.buttonOptions);
            this.Controls.Add(this.groupBoxMatchPagesBy);
            this.MinimumSize = new System.Drawing.Size(450, 211);
            this.Name = "DialogOCR";
            this.Text = "DialogOCR";
            this.Controls.SetChildIndex(this.listViewDocuments, 0);
            this.Controls.SetChildIndex(this.groupBoxMatchPagesBy, 0);
            this.Controls.SetChildIndex(this.buttonOptions, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxRecoLanguage, 0);
            this.groupBoxMatchPagesBy.ResumeLayout(false);
            this.groupBoxMatchPagesBy.PerformLayout();
            this.groupBoxRecoLanguage.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
