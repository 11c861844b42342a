/*
 * Holds the FineReader OCR settings, reads and writes them in the Windows registry, and maps
 * between language names and language codes. Machine-wide values live under HKEY_LOCAL_MACHINE:
 * the OCR executable path, the engine folder and the list of available languages. Per-user options
 * and the selected languages live under HKEY_CURRENT_USER, and all these keys sit beneath a path
 * that includes the brand's product year. LoadFromRegistry fills this instance and Save2Registry
 * writes the per-user part back. The name and code lookups all go through
 * GetAvailableLanguagesFromRegistry, which rereads the registry on each call, and LanguageItem
 * pairs a language name with a code for display in a list view.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Globalization;
using System.Xml.Serialization;
using System.Windows.Forms;
using Microsoft.Win32;
using DradeZa.Util;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;

namespace ZenneTra
{
    /// <summary>
    /// Configuration Class
    /// </summary>
    public class FinereaderOCRConfig : AOCREngineConfig
    {
        #region Constants
        /// <summary>
        /// These paths are instance fields, so each new config evaluates the brand's product year
        /// again; the year sits between the vendor folder and the \OCR part of every key path.
        /// </summary>
        readonly string REG_OCR = string.Concat(@"Software\Mirilix Software\", UtilitiesFactory.Worker.GetBrand().ProductYear, @"\OCR");
        readonly string REG_FINEREADER_SELECTED_LANGUAGES = string.Concat(@"Software\Mirilix Software\", UtilitiesFactory.Worker.GetBrand().ProductYear, @"\OCR\FINEREADER\SELECTED_LANGUAGES");
        readonly string REG_FINEREADER_AVAILABLE_LANGUAGES = string.Concat(@"Software\Mirilix Software\", UtilitiesFactory.Worker.GetBrand().ProductYear, @"\OCR\FINEREADER\AVAILABLE_LANGUAGES");
        /// <summary>
        /// This path is static because the static IsFineReaderEngineInstalled needs it. It is
        /// evaluated once, when the type is first used, unlike the instance paths above.
        /// </summary>
        static readonly string REG_FINEREADER = string.Concat(@"Software\Mirilix Software\", UtilitiesFactory.Worker.GetBrand().ProductYear, @"\OCR\FINEREADER");
        /// <summary>
        /// This uninstall entry is read only for its DisplayVersion, which must equal
        /// LATEST_OCR_VERSION for the engine to count as installed.
        /// </summary>
        private const string REG_BB_OCR_UNINSTALL = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{93315BA6-A757-4D3D-84BE-4F2C244A4464}";
        private const string KEY_DISPLAY_VERSION = @"DisplayVersion";
        public const string LATEST_OCR_VERSION = "21.0.30";
        private const string KEY_JPEGQUALITY = @"JPEGQuality";
        private const string KEY_CORRECTSKEW = @"CorrectSkew";
        private const string KEY_DETECTORIENTATION = @"DetectOrientation";
        private const string KEY_DETECTVERTICALTEXT = @"DetectVerticalText";
        private const string KEY_ENGINEFOLDER = @"EngineFolder";
        private const string KEY_DETECTTEXTINPICTURES = @"DetectTextInPictures";
        private const string KEY_IGNOREVECTORDATA = @"IgnoreVectorData";
        private const string KEY_MINIMIZEFILESIZE = @"MinimizeFileSize";
        private const string KEY_USEPAGECHUNKSIZE = @"UsePageChunkSize";
        private const string KEY_PAGECHUNKSIZE = @"PageChunkSize";
        private const string KEY_USEMAXOBJECTSIZE = @"UseMaxObjectSize";
        private const string KEY_MAXOBJECTSIZE = @"MaxObjectSize";
        private const string KEY_FROMSCANNER = @"FromScanner";
        private const string KEY_PROFILE = @"Profile";
        private const string KEY_ZENNETRAEXE = @"ZenneTraExe";
        /// <summary>
        /// Used when the registry has no EngineFolder value, both by the constructor and by the
        /// installation check.
        /// </summary>
        private const string DEFAULT_ENGINEFOLDER = @"C:\Program Files (x86)\ABBYY SDK\12\FineReader Engine\Bin";
        /// <summary>
        /// This relative path is used when the machine OCR key has no ZenneTraExe value.
        /// </summary>
        private const string DEFAULT_EXE = @".\ZenneTra.exe";
        #endregion

        #region Fields
        /// <summary>
        /// These defaults apply until LoadFromRegistry or XML deserialization replaces them.
        /// </summary>
        protected  int jpegQuality = 75;
        protected bool correctSkew = true;
        protected bool detectOrientation = true;
        protected bool detectVerticalText = false;
        protected bool detectTextInPictures = true;
        /// <summary>
        /// These two flags are kept only in memory and in XML; LoadFromRegistry and Save2Registry
        /// do not read or write them.
        /// </summary>
        protected bool enableAggressiveTextExtraction = false;
        protected bool removeGarbage = true;
        protected bool ignoreVectorData = true;
        protected bool minimizeFileSize = false;
        protected string profile = string.Empty;
        // A page chunk size of N indicates the PDF will consist of pages so that each page
        // has a maximum of N source files.  So a page chunk size of 4 will mean that each PDF
        // page consists of no more than 4 jpegs.
        protected bool usePageChunkSize = false;
        protected int pageChunkSize = 1;
        protected bool useMaxObjectSize = false;
        protected int maxObjectSize = 36; // This object size spens a full page at 600dpi for an 8.5" by 11" page.
        protected bool fromScanner = false;

        // OCR Module
        protected string zenneTraEXE = @".\ZenneTra.exe";

        // for OCR from image
        public bool UseSimpleTextAreaForRecognition { get; set; }
        #endregion


        #region Constructors
        /// <summary>
        /// Default ctor
        /// </summary>
        public FinereaderOCRConfig()
        {
            // OCREngineFolder belongs to the base class. Setting it here gives a folder path even
            // if LoadFromRegistry is never called or finds no key.
            OCREngineFolder = DEFAULT_ENGINEFOLDER;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets true if OCR Engine is installed
        /// </summary>
        public static bool IsFineReaderEngineInstalled 
        {
            // Runs two checks in order. First, the engine folder named in the machine FINEREADER
            // key must exist on disk; only then must the uninstall entry's DisplayVersion equal
            // LATEST_OCR_VERSION. A missing key, a missing folder, a different version or an
            // exception in either step gives false.
            get
            {
                bool isEngineFolderInstalled = false;
                bool isSupportedVersionInstalled = false;
                // Without this key the folder check is skipped, so the result is false even when
                // the default folder exists.
                var ocrKey = Registry.LocalMachine.OpenSubKey(REG_FINEREADER);
                if (ocrKey != null) {
                    // GetValue's default covers a key that lacks EngineFolder, and
                    // Directory.Exists returns false rather than throwing for an empty or invalid
                    // path.
                    string path = (string)ocrKey.GetValue(KEY_ENGINEFOLDER, DEFAULT_ENGINEFOLDER);
                    ocrKey.Close();
                    try 
                    {
                        if (System.IO.Directory.Exists(path))
                        {
                            isEngineFolderInstalled = true;
                        }
                    } 
                    catch (Exception ex) 
                    {
                        PDFUtil.Report.Err(ex, "Error checking for OCR folder");
                    }
                }

                if (isEngineFolderInstalled)
                {
                    try
                    {
                        ocrKey = Registry.LocalMachine.OpenSubKey(REG_BB_OCR_UNINSTALL);
                        if (ocrKey != null)
                        {
                            string version = (string)ocrKey.GetValue(KEY_DISPLAY_VERSION, string.Empty);
                            ocrKey.Close();
                            isSupportedVersionInstalled = (version == LATEST_OCR_VERSION);
                        }
                    }

                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex, "Error checking OCR version");
                    }
                }

                return isSupportedVersionInstalled;
            }
        }
        /// <summary>
        /// Gets or sets JPEG quality
        /// </summary>
        public int JPEGQuality
        {
            get
            {
                return jpegQuality;
            }
            set
            {
                jpegQuality = value;
            }
        }
        /// <summary>
        /// Gets or sets Correct Skew
        /// </summary>
        public bool CorrectSkew
        {
            get
            {
                return correctSkew;
            }
            set
            {
                correctSkew = value;
            }
        }

        //Detect Orientation
        /// <summary>
        /// Gets or sets Detect Orientation
        /// </summary>
        public bool DetectOrientation
        {
            get
            {
                return detectOrientation;
            }
            set
            {
                detectOrientation = value;
            }
        }

        /// <summary>
        /// Gets or sets Detect text in pictures
        /// </summary>
        public bool DetectTextInPictures
        {
            get
            {
                return detectTextInPictures;
            }
            set
            {
                detectTextInPictures = value;
            }
        }

        /// <summary>
        /// Gets or sets Detect vertical text
        /// </summary>
        public bool DetectVerticalText
        {
            get
            {
                return detectVerticalText;
            }
            set
            {
                detectVerticalText = value;
            }
        }

        /// <summary>
        /// Gets or sets Enable Aggression Text extraction
        /// </summary>
        public bool EnableAggressiveTextExtraction
        {
            get
            {
                return enableAggressiveTextExtraction;
            }
            set
            {
                enableAggressiveTextExtraction = value;
            }
        }

        //Remove Garbage
        /// <summary>
        /// Gets or sets Remove Garbage
        /// </summary>
        public bool RemoveGarbage
        {
            get
            {
                return removeGarbage;
            }
            set
            {
                removeGarbage = value;
            }
        }
        /// <summary>
        /// Gets or sets Ignore Vector Data
        /// </summary>
        public bool IgnoreVectorData
        {
            get
            {
                return ignoreVectorData;
            }
            set
            {
                ignoreVectorData = value;
            }
        }
        /// <summary>
        /// Gets or sets Minimize file size
        /// </summary>
        public bool MinimizeFileSize
        {
            get
            {
                return minimizeFileSize;
            }
            set
            {
                minimizeFileSize = value;
            }
        }
        /// <summary>
        /// Gets or sets the Profil
        /// </summary>
        public string Profile
        {
            get
            {
                return profile;
            }
            set
            {
                profile = value;
            }
        }
        /// <summary>
        /// Gets or sets Use Page Chunk Size
        /// </summary>
        public bool UsePageChunkSize
        {
            get
            {
                return usePageChunkSize;
            }
            set
            {
                usePageChunkSize = value;
            }
        }
        /// <summary>
        /// Gets or sets Page Chunk Size
        /// </summary>
        public int PageChunkSize
        {
            get
            {
                return pageChunkSize;
            }
            set
            {
                pageChunkSize = value;
            }
        }
        /// <summary>
        /// Gets or sets use Max Object size
        /// </summary>
        public bool UseMaxObjectSize
        {
            get
            {
                return useMaxObjectSize;
            }
            set
            {
                useMaxObjectSize = value;
            }
        }
        /// <summary>
        /// Gets or sets Max Object size
        /// </summary>
        public int MaxObjectSize
        {
            get
            {
                return maxObjectSize;
            }
            set
            {
                maxObjectSize = value;
            }
        }
        /// <summary>
        /// Gets or sets From scanner
        /// </summary>
        public bool FromScanner
        {
            get
            {
                return fromScanner;
            }
            set
            {
                fromScanner = value;
            }
        }

        /// <summary>
        /// Gets or sets the path to the ZenneTra.exe used for OCR
        /// </summary>
        public string ZenneTraEXE
        {
            get
            {
                return zenneTraEXE;
            }
            set
            {
                zenneTraEXE = value;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Loads settings from Xml file
        /// </summary>
        /// <param name="xmlFileName">Path of the file</param>
        /// <returns>AOCREngineConfig</returns>
        public override AOCREngineConfig LoadFromXMLFile(string xmlFileName)
        {
            // The file is assumed to exist and to hold valid XML. Open or deserialize errors
            // propagate to the caller, and the stream is closed even if Deserialize throws.
            FinereaderOCRConfig config = null;
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(FinereaderOCRConfig));
            using (FileStream xmlStream = File.OpenRead(xmlFileName))
            {
                config = (FinereaderOCRConfig)xmlSerializer.Deserialize(xmlStream);
            }
            // The caller gets the deserialized copy; this instance's own settings are not updated.
            return config;
        }

        /// <summary>
        /// Loads setting from registry
        /// </summary>
        public void LoadFromRegistry()
        {
            // Each of the four keys is optional. When a key is absent, the matching properties
            // keep their current values, except that a missing or empty language list falls back
            // to AddCultureLanguage. The first two reads are machine-wide and the rest are per
            // user.
            var ocrKey = Registry.LocalMachine.OpenSubKey(REG_OCR);
            if (ocrKey != null)
            {
                ZenneTraEXE = (string)ocrKey.GetValue(KEY_ZENNETRAEXE, DEFAULT_EXE);
                ocrKey.Close();
            }
            ocrKey = Registry.LocalMachine.OpenSubKey(REG_FINEREADER);
            if (ocrKey != null)
            {
                OCREngineFolder = (string)ocrKey.GetValue(KEY_ENGINEFOLDER, DEFAULT_ENGINEFOLDER);
                ocrKey.Close();
            }
            ocrKey = Registry.CurrentUser.OpenSubKey(REG_FINEREADER);
            if (ocrKey != null)
            {
                // Numeric and flag values must be stored as DWORDs, because the cast to int throws
                // on a string value. A flag counts as true only when the stored value is exactly
                // 1, so a stored 2 reads as false.
                JPEGQuality = (int)ocrKey.GetValue(KEY_JPEGQUALITY, 75);
                CorrectSkew = ((int)ocrKey.GetValue(KEY_CORRECTSKEW, 1) == 1);
                DetectOrientation = ((int)ocrKey.GetValue(KEY_DETECTORIENTATION, 1) == 1);
                DetectVerticalText = ((int)ocrKey.GetValue(KEY_DETECTVERTICALTEXT, 1) == 1);
                IgnoreVectorData = ((int)ocrKey.GetValue(KEY_IGNOREVECTORDATA, 0) == 1);
                DetectTextInPictures = ((int)ocrKey.GetValue(KEY_DETECTTEXTINPICTURES, 0) == 1);
                MinimizeFileSize = ((int)ocrKey.GetValue(KEY_MINIMIZEFILESIZE, 1) == 1);
                UsePageChunkSize = ((int)ocrKey.GetValue(KEY_USEPAGECHUNKSIZE, 0) == 1);
                PageChunkSize = (int)ocrKey.GetValue(KEY_PAGECHUNKSIZE, 1);
                UseMaxObjectSize = ((int)ocrKey.GetValue(KEY_USEMAXOBJECTSIZE, 0) == 1);
                MaxObjectSize = (int)ocrKey.GetValue(KEY_MAXOBJECTSIZE, 36);
                FromScanner = ((int)ocrKey.GetValue(KEY_FROMSCANNER, 0) == 1);
                Profile = (string)ocrKey.GetValue(KEY_PROFILE, "");

                ocrKey.Close();
            }
            // In this key the value names are language codes and the data are language names, as
            // Save2Registry writes them. Only the names are kept, in the order GetValueNames
            // returns them.
            ocrKey = Registry.CurrentUser.OpenSubKey(REG_FINEREADER_SELECTED_LANGUAGES);
            if (ocrKey != null)
            {
                var selLangsList = new List<string>();
                string[] langCodes = ocrKey.GetValueNames();
                if (langCodes != null)
                {
                    foreach (string langCode in langCodes)
                    {
                        // Values with empty data are skipped, so a key holding only empty values
                        // leads to the culture fallback.
                        string langName = (string)ocrKey.GetValue(langCode, string.Empty);
                        if (!string.IsNullOrEmpty(langName))
                        {
                            selLangsList.Add(langName);
                        }
                    }
                }
                ocrKey.Close();
                if (selLangsList.Count > 0)
                {
                    // This replaces the inherited list and drops any languages it held before.
                    base.TextLanguages = selLangsList;
                }
                else
                { 
                    // AddCultureLanguage appends to the existing list rather than replacing it.
                    AddCultureLanguage();
                }
            }
            else
            {
                AddCultureLanguage();
            }
        }

        /// <summary>
        /// Adds the language of the current UI culture, but only if the available-languages list
        /// knows its code and TextLanguages does not already hold it. Norwegian codes are mapped
        /// first: the two-letter name nb of an nb-NO culture becomes nb-NO and nn becomes nn-NO,
        /// while de stays de. An English UI finds the English/en entry that
        /// GetAvailableLanguagesFromRegistry adds when no entry named English is stored.
        /// </summary>
        protected void AddCultureLanguage()
        {
            string ss = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            ss = ss.ToLower();
            if ((ss == "no") || (ss == "nb"))
            {
                ss = "nb-NO";
            }
            if (ss == "nn")
            {
                ss = "nn-NO";
            }

            string langName = GetLanguageKey(ss);
            // An empty name means the code is not in the available list, so nothing is added. The
            // duplicate check compares the strings exactly.
            if (!string.IsNullOrEmpty(langName) && TextLanguages.All(lang => lang != langName))
            {
                TextLanguages.Add(langName);
            }
        }

        /// <summary>
        /// Saves the setting to the registry
        /// </summary>
        public void Save2Registry()
        {

            // Writes the per-user options to HKEY_CURRENT_USER, creating the key if needed. Flags
            // are stored as 1 or 0, the form LoadFromRegistry reads back. The engine folder and
            // executable path are not written here.
            RegistryKey ocrKey = Registry.CurrentUser.CreateSubKey(REG_FINEREADER);

            if (ocrKey != null)
            {
                ocrKey.SetValue(KEY_JPEGQUALITY, JPEGQuality);
                ocrKey.SetValue(KEY_CORRECTSKEW, CorrectSkew ? (int)1 : (int)0);
                ocrKey.SetValue(KEY_DETECTORIENTATION, DetectOrientation ? (int)1 : (int)0);
                ocrKey.SetValue(KEY_DETECTVERTICALTEXT, DetectVerticalText ? (int)1 : (int)0);
                ocrKey.SetValue(KEY_IGNOREVECTORDATA, IgnoreVectorData ? (int)1 : (int)0);
                ocrKey.SetValue(KEY_DETECTTEXTINPICTURES, DetectTextInPictures ? (int)1 : (int)0);
                ocrKey.SetValue(KEY_MINIMIZEFILESIZE, MinimizeFileSize ? (int)1 : (int)0);
                ocrKey.SetValue(KEY_USEPAGECHUNKSIZE, UsePageChunkSize ? (int)1 : (int)0);
                ocrKey.SetValue(KEY_PAGECHUNKSIZE, PageChunkSize);
                ocrKey.SetValue(KEY_USEMAXOBJECTSIZE, UseMaxObjectSize ? (int)1 : (int)0);
                ocrKey.SetValue(KEY_MAXOBJECTSIZE, MaxObjectSize);
                ocrKey.SetValue(KEY_PROFILE, Profile);
                ocrKey.SetValue(KEY_FROMSCANNER, FromScanner ? (int)1 : (int)0);
                ocrKey.Close();
            }
            // Deleting first clears languages that are no longer selected. DeleteSubKey throws
            // when the key does not exist, as on a first save, and that exception is ignored.
            try 
            {
                Registry.CurrentUser.DeleteSubKey(REG_FINEREADER_SELECTED_LANGUAGES);
            }
            catch { }


            ocrKey = Registry.CurrentUser.CreateSubKey(REG_FINEREADER_SELECTED_LANGUAGES);
            if (ocrKey != null)
            {
                // Each selected name is turned back into its code, which becomes the value name.
                // Names with no code are dropped, and when two names share a code only the later
                // one is kept.
                foreach (string item in TextLanguages)
                {
                    string langCode = GetLanguageCode(item);
                    // With this fallback, English is still stored when the lookup finds no code
                    // for it.
                    if (string.IsNullOrEmpty(langCode) && (item == "English"))
                    {
                        langCode = "en";
                    }
                    if (!string.IsNullOrEmpty(langCode))
                    {
                        ocrKey.SetValue(langCode, item);
                    }
                }
                ocrKey.Close();
            }
        }

        /// <summary>
        /// Writes the given names machine-wide as values named language0, language1 and so on, in
        /// list order; for example, [English, German] gives language0=English and language1=German.
        /// The key is not cleared first, so values with higher indexes left by a longer earlier
        /// list remain.
        /// </summary>
        public void SetAvailableLanguages2Registry(List<string> languages)
        {
            RegistryKey ocrKey = Registry.LocalMachine.CreateSubKey(REG_FINEREADER_AVAILABLE_LANGUAGES);
            if (ocrKey != null)
            {
                int idx = 0;
                foreach (string item in languages)
                {
                    ocrKey.SetValue("language" + idx++, item);
                }
                ocrKey.Close();
            }

        }

        /// <summary>
        /// Maps a code to its language name by a linear scan of a fresh registry read. The first
        /// entry whose code matches exactly and case-sensitively wins, and an unknown code gives an
        /// empty string.
        /// </summary>
        public string GetLanguageKey(string languageCode)
        {
            string retVal = string.Empty;
            List<LanguageItem> items = GetAvailableLanguagesFromRegistry();
            if (items == null)
            {
                return retVal;
            }

            foreach(LanguageItem item in items)
            {
                if (item.LangCode == languageCode)
                {
                    return item.LangKey;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Does the reverse of GetLanguageKey, mapping a name to its code with the same exact,
        /// first-match scan; a name that is not found gives an empty string.
        /// </summary>
        public string GetLanguageCode(string languageKey)
        {
            string retVal = string.Empty;
            List<LanguageItem> items = GetAvailableLanguagesFromRegistry();
            if (items == null)
            {
                return retVal;
            }

            foreach (LanguageItem item in items)
            {
                if (item.LangKey == languageKey)
                {
                    return item.LangCode;
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Builds the list from the machine-wide available-languages key. Each value name becomes
        /// the code and its data the name; entries with empty data are skipped and the rest are
        /// sorted by name. When no item is named English, an English/en item is appended after
        /// sorting, so the list is never empty. For example, values de=German and fr=French give
        /// French, German, English.
        /// </summary>
        public List<LanguageItem> GetAvailableLanguagesFromRegistry()
        {
            List<LanguageItem> retVal = new List<LanguageItem>();

            RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_FINEREADER_AVAILABLE_LANGUAGES);
            if (key != null)
            {
                string[] valNames = key.GetValueNames();
                retVal.AddRange(valNames.Select((subkeyName) => new { subkeyName, language = (string)key.GetValue(subkeyName, string.Empty) })
                    .Where(x => !string.IsNullOrEmpty(x.language))
                    .OrderBy(x => x.language)
                    .Select(x => new LanguageItem(x.language, x.subkeyName)));
                key.Close();
            }
            if (retVal.All(item => item.LangKey != "English"))
            {
                retVal.Add(new LanguageItem("English", "en"));
            }
            return retVal;
        }
        #endregion
    }

    /// <summary>
    /// Language Item
    /// </summary>
    public class LanguageItem : ListViewItem
    {
        /// <summary>
        /// The language name, for example English; GetLanguageCode and GetLanguageKey compare
        /// against this field.
        /// </summary>
        private string m_sLangKey;
        /// <summary>
        /// The code passed to CultureInfo.GetCultureInfo to find the display name.
        /// </summary>
        private string m_sLangCode;
        /// <summary>
        /// Captured once in the constructor, so later changes to LangKey or LangCode update neither
        /// it nor the list-view Text.
        /// </summary>
        readonly string m_sDisplayString;

        /// <summary>
        /// Gets or sets the language key
        /// </summary>
        public string LangKey 
        {
            get
            {
                return m_sLangKey;
            }
            set
            {
                m_sLangKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the language code
        /// </summary>
        public string LangCode
        {
            get
            {
                return m_sLangCode;
            }
            set
            {
                m_sLangCode = value;
            }
        }
        /// <summary>
        /// Geets the display string
        /// </summary>
        public string GetDisplayString
        { 
            // Recomputed on every read. It returns the culture's DisplayName for the code, or the
            // language name when GetCultureInfo throws, for example for a null code or one the
            // runtime does not know.
            get 
            {
                string dispStr = m_sLangKey;
                try
                {
                    CultureInfo info = CultureInfo.GetCultureInfo(m_sLangCode);
                    dispStr = info.DisplayName;
                }
                catch(Exception)
                {
                }

                return dispStr;
            } 
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="pLankey">Language key</param>
        /// <param name="pLancode">Language code</param>
        public LanguageItem(string pLankey, string pLancode)
        {
            m_sLangCode = pLancode;
            m_sLangKey = pLankey;
            // Computed after both fields are set, because GetDisplayString reads them.
            m_sDisplayString = GetDisplayString;
            Text = m_sDisplayString;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        override public string ToString() 
        {
            // Returns the cached text, so a list or combo box shows the display name.
            return m_sDisplayString;
        }
    }
}
