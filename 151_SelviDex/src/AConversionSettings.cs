/*
 * Holds the conversion settings shared by the publishing code as a keyed value store inherited
 * from DataHash, together with the string constants used as keys and their default values.
 * Initialize must run first: it records the application name, registers the keys that take part in
 * comparisons, and on the first call per instance asks the converter for its file types and color
 * depths. It then stores that list, the registry path and the resolution list under their keys,
 * and loads or chooses job options. Setting JobOptsObj copies job option fields into the store,
 * and IntersectWith merges two settings objects key by key over the registered keys.
 */
using Mirilix.Brewery;
using Mirilix.Plugin;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Plugin.Localization;
using SelviDex;
using System;
using System.Collections.Generic;

namespace SelviDex
{
    /// <summary>
    /// Abstract base for one application's settings; subclasses supply how values are saved
    /// (Update), put back (Restore) and reread (Reload), and may add keys through AddKey or adjust
    /// file types through OverrideSupportedFileTypes.
    /// </summary>
    public abstract class AConversionSettings : DataHash 
    {
        #region PsDependednt SettingsKeys
        public const string TRANSFER_HYPERLINKS = "TransferHyperlinks";
        public const string TRANSFER_HYPERLINKS_RELATIVE = "TransferHyperlinksRelative";
        public const string TRANSFER_HYPERLINK_BOOKMARKS = "TransferHyperlinkBookmarks";
        public const string TRANSFER_FORM_FIELDS = "TransferFormFields";
        public const string TRANSFER_FILE_PROPERTIES = "TransferFileProperties";
        public const string TRANSFER_BOOKMARKS = "TransferBookmarks";
        public const string TRANSFER_WORD_BOOKMARKS = "TransferWordBookmarks";
        public const string TRANSFER_WORD_HEADINGS = "TransferWordHeadings";
        public const string BOOKMARKS_HEADING = "BookmarksHeading";
        public const string WHAT_TO_PLOT = "WhatToPlot";
        public const string PLOT_PAGES = "PlotPages";
        public const string PRINT_MARKUP = "PrintMarkup";
        public const string USE_LAST_FOLDER = "UseLastFolder";
        public const string LAST_FOLDER = "LastFolder";
        public const string OPEN_IN_VIEWER = "OpenInViewer";
        public const string PROMPT_FILENAME = "PromptForFileName";
        public const string DELETE_PS = "DeleteTargetPs";
        public const string FORMAT_HIDDEN_PARAGRAPHS = "FormatHiddenParagraphs";

        /// <summary>
        /// Defaults are kept as strings, with "1" and "0" used as on and off flags, so they can be
        /// stored the same way as values read back as text.
        /// </summary>
        protected const string DEFAULT_PROMPT_FOR_FILENAME = "1";
        protected const string DEFAULT_DELETE_PS = "1";
        protected const string DEFAULT_VIEW_IN_READER = "1";
        protected const string DEFAULT_FORMAT_HIDDEN_PARAGRAPHS = "1";
        #endregion

        #region Settings keys of the registry and the job options
        /// <summary>
        /// Several of these strings equal constants in the other regions, for example
        /// SETTING_KEY_LastFolder and LAST_FOLDER are both "LastFolder", so both constants name the
        /// same entry in the store.
        /// </summary>
        public const string SETTING_KEY_BrewRegPath = "BrewRegPath";
        public const string SETTING_KEY_ColorDepth = "ColorDepth";
        public const string SETTING_KEY_DefaultFileType = "DefaultFileType";
        public const string SETTING_KEY_DeleteTargetPs = "DeleteTargetPs";
        public const string SETTING_KEY_ImageAliadGraphics = "ImageAliasGraphics";
        public const string SETTING_KEY_ImageAliasText = "ImageAliasText";
        public const string SETTING_KEY_ImageCompType = "ImageCompType";
        public const string SETTING_KEY_ImageJpegQuality = "ImageJpegQuality";
        public const string SETTING_KEY_ImageResDPI = "ImageResDPI";
        public const string SETTING_KEY_LastFolder = "LastFolder";
        public const string SETTING_KEY_LineMergeAlpha = "LineMergeAlpha";
        public const string SETTING_KEY_LineMergeBlendMode = "LineMergeBlendMode";
        public const string SETTING_KEY_LineMergeOn = "LineMergeOn";
        public const string SETTING_KEY_LineQuality = "LineQuality";
        public const string SETTING_KEY_OpenInViewer = "OpenInViewer";
        public const string SETTING_KEY_PDFCombineAdjacentImages = "PDFCombineAdjacentImages";
        public const string SETTING_KEY_PDFFixStripedImageTransparency = "PDFFixStripedImageTransparency";
        public const string SETTING_KEY_PDFOptimizeSolidImages = "PDFOptimizeSolidImages";
        public const string SETTING_KEY_PDFPostProcess = "PDFPostProcess";
        public const string SETTING_KEY_PDFProcessMask = "PDFProcessMask";
        public const string SETTING_KEY_PDFSimplifyClippingPaths = "PDFSimplifyClippingPaths";
        public const string SETTING_KEY_PDFTextClippingRemove = "PDFTextClippingRemove";
        public const string SETTING_KEY_PDFVersion = "PDFVersion";
        public const string SETTING_KEY_ProjectsFolder = "ProjectsFolder";
        public const string SETTING_KEY_PromptForFileName = "PromptForFileName";
        public const string SETTING_KEY_TransferBookmarks = "TransferBookmarks";
        public const string SETTING_KEY_TransferFileProperties = "TransferFileProperties";
        public const string SETTING_KEY_TransferHyperlinks = "TransferHyperlinks";
        public const string SETTING_KEY_UseLastFolder = "UseLastFolder";
        public const string SETTING_KEY_WhatToPlot = "WhatToPlot";
        #endregion

        #region PlotType Independent SettingsKeys
        /// <summary>
        /// The default file type ".pdf" includes the leading period, and the default delimiter "-"
        /// is what DoReload writes under DELIMITER.
        /// </summary>
        protected const string DEFAULT_LINE_QUALITY = "0";
        protected const string DEFAULT_DEF_FILE_TYPE = ".pdf";
        protected const string DEFAULT_COLOR_SETTING = "4";
        protected const string DEFAULT_DELIMITER = "-";
        protected const string DEFAULT_ENABLE_BOOKMARKS = "1";
        protected const string DEFAULT_LAYOUT_NAME_ONLY = "0";
        protected const string DEFAULT_FILE_NAME_ONLY = "1";
        protected const string DEFAULT_OPEN_READER_WITH_BOOKMARKS = "1";
        protected const string DEFAULT_DEPR_GENERATE_SP_PDF_BOOKMARKS = "1";
        protected const string DEFAULT_USE_DRAWING_AND_LAYOUT = "1";
        protected const string DEFAULT_USE_LAYOUT = "0";
        protected const string DEFAULT_USE_DRAWING_DASH_LAYOUT = "0";
        protected const string DEFAULT_DEPR_CUST_FILE_PROPERTIES = "1";
        protected const string DEFAULT_DEPR_BLOCK_ATTRIBUTES = "1";
        protected const string DEFAULT_DEPR_HYPERLINKS = "1";
        protected const string DEFAULT_DEPR_GENERAL_ANNOTATIONS = "1";
        protected const string DEFAULT_INCLUDE_PAGE_NUMBERS = "0";
        protected const string DEFAULT_EXT_USE_DRAWING_ONLY = "0";
        protected const string DEFAULT_EXT_USE_DYNAMIC = "0";
        protected const string DEFAULT_EXT_DYNAMIC_TEXT = "";
        protected const string DEFAULT_EXT_INCL_FILE_EXTENSION = "0";

        /// <summary>
        /// Built once, when the type's statics are first used, from the brand's product year; if
        /// that call throws, the language reports it as a TypeInitializationException on any later
        /// use of the type. Initialize appends the application name to form the BREW_REG_PATH
        /// value.
        /// </summary>
        private static readonly string BREWERY_REG_KEY = @"Software\Mirilix Software\" + 
            UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\";

        public const string PAGE_ORIENTATION = "PageOrientation";
        public const string COLOR_DEPTH = "ColorDepth";
        public const string IMAGE_COMP_TYPE = "ImageCompType";
        public const string DEF_FILE_TYPE_LIST = "DefaultFileTypeList";
        public const string IMAGE_RES_DPI_LIST = "ImageResolutionList";
        public const string BREW_REG_PATH = "BrewRegPath";
        public const string LINE_QUALITY = "LineQuality";
        public const string DEF_FILE_TYPE = "DefaultFileType";
        public const string IMAGE_JPEG_QUALITY = "ImageJpegQuality";
        public const string IMAGE_RES_DPI = "ImageResDPI";
        public const string IMAGE_ALIAS_TEXT = "ImageAliasText";
        public const string IMAGE_ALIAS_GRAPHICS = "ImageAliadGraphics";
        public const string LINE_MERGE = "LineMergeOn";
        public const string LINE_MERGE_BLENDMODE = "LineMergeBlendMode";
        public const string LINE_MERGE_ALPHA = "LineMergeAlpha";
        public const string PDF_POST_PROCESS = "PDFPostProcess";
        public const string PDF_VERSION = "PDFVersion";
        public const string PDF_PROCESS_MASK = "PDFProcessMask";
        public const string PDF_FIX_STRIPED_IMAGE_TRANSPARENCY = "PDFFixStripedImageTransparency";
        public const string PDF_COMBINE_ADJACENT_IMAGES = "PDFCombineAdjacentImages";
        public const string PDF_OPTIMIZE_SOLID_IMAGES = "PDFOptimizeSolidImages";
        public const string PDF_TEXTCLIPPING_REMOVE = "PDFTextClippingRemove";
        public const string PDF_SIMPLIFY_CLIPPING_PATHS = "PDFSimplifyClippingPaths";
        public const string ENABLE_BOOKMARKS = "EnableBookmarks";
        public const string OPEN_READER_WITH_BOOKMARKS = "OpenReaderWithBookmarks";
        public const string DEPR_GENERATE_SP_PDF_BOOKMARKS = "DeprdGenerateSPPDFBookmarks";
        public const string USE_DRAWING_AND_LAYOUT = "UseDrawingAndLayout";
        public const string USE_LAYOUT = "UseLayout";
        public const string USE_DRAWING_DASH_LAYOUT = "UseDrawingDashLayout";
        public const string DEPR_CUST_FILE_PROPERTIES = "DeprCustFileProperties";
        public const string DEPR_BLOCK_ATTRIBUTES = "DeprBlockAttributes";
        public const string DEPR_HYPERLINKS = "DeprHyperlinks";
        public const string DEPR_GENERAL_ANNOTATIONS = "DeprGeneralAnnotations";
        public const string INCLUDE_PAGE_NUMBERS = "IncludePageNumbers";
        public const string EXT_USE_DRAWING_ONLY = "UseDrawingOnly";
        public const string EXT_USE_DYNAMIC = "UseDynamic";
        public const string EXT_DYNAMIC_TEXT = "DyanamicText";
        public const string EXT_INCL_FILE_EXTENSION = "IncludeFileExtension";
        public const string DELIMITER = "Delimiter";
        public const string LAYOUT_NAME_ONLY = "LayoutNameOnly";
        public const string FILE_NAME_ONLY = "FileNameOnly";
        public const string OUTLOOK_SORT_ORDER_INDEX = "OutlookSortOrderIndex";
        public const string OUTLOOK_SORT_DESCENDING = "OutlookSortDescending";
        public const string OUTLOOK_SINGLE_DIGEST = "SingleDigest";
        public const string OUTLOOK_FAST_SAVE = "FastSave";
        public const string OUTLOOK_RELEASE_MAILITEMS = "ReleaseMailItems";
        public const string OUTLOOK_GC_THRESHOLD = "GCThreshold";
        public const string PROJECTS_FOLDER = "ProjectsFolder";
        #endregion

        /// <summary>
        /// Resolves to the user's Personal (Documents) folder at type initialization.
        /// </summary>
        public static readonly string DEFAULT_PROJECTS_FOLDER = Environment.GetFolderPath(
            Environment.SpecialFolder.Personal);
        /// <summary>
        /// A public mutable static, so one assignment changes the value for every instance; it
        /// starts at 2016.
        /// </summary>
        public static int RevitVersionNumber = 2016;

        /// <summary>
        /// Set only by Initialize; AppName returns it and the registry path is built from it.
        /// </summary>
        protected string m_sAppName; 
        /// <summary>
        /// Null until Initialize or the JobOptsObj setter assigns it; GetJobOptsCopy and the
        /// JobOptsObj setter dereference it.
        /// </summary>
        protected JobOpts m_oJobOpts;
        /// <summary>
        /// Filled once per instance by Initialize, whose null check on this field keeps later calls
        /// from querying the converter again.
        /// </summary>
        protected List<SupportedFileType> m_oSupportedFileTypes;
        HashSet<string> m_oKeys;
        /// <summary>
        /// Created on first read and compared case-insensitively under the current culture, so
        /// "ColorDepth" and "colordepth" count as one key; this set decides which keys
        /// IntersectWith visits.
        /// </summary>
        public HashSet<string> Keys
        {
            get
            {
                if (m_oKeys == null)
                {
                    m_oKeys = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
                }
                return m_oKeys;
            }
        }

        public abstract Int32 Update();
        public abstract void Restore();
        public abstract void Reload();

        /// <summary>
        /// Writes the three file-naming defaults (delimiter "-", layout name off, file name on) for
        /// use by Reload overrides; FILE_NAME_ONLY is written here but is not among the keys
        /// AddSettingsKeys registers.
        /// </summary>
        protected void DoReload()
        {
            Set(DELIMITER, DEFAULT_DELIMITER);
            Set(LAYOUT_NAME_ONLY, DEFAULT_LAYOUT_NAME_ONLY);
            Set(FILE_NAME_ONLY, DEFAULT_FILE_NAME_ONLY);
        }

        /// <summary>
        /// Returns a new instance on every call; Initialize uses it only to read the available
        /// resolutions.
        /// </summary>
        static BrewStaticFunctions GetBreweryStaticFunctions()
        {
            return new BrewStaticFunctions();
        }

        /// <summary>
        /// Removing before adding makes the stored spelling follow the latest call: under the
        /// case-insensitive comparer, AddKey("linequality") after "LineQuality" replaces the stored
        /// string instead of being ignored. Overrides can widen or filter registration.
        /// </summary>
        public virtual void AddKey(String key)
        {
            Keys.Remove(key);
            Keys.Add(key);
        }

        /// <summary>
        /// Keys are registered on every call, which adds nothing new after the first since the set
        /// ignores duplicates. The file type list, registry path and resolution list are set only
        /// on the first call, so a later call with another application name keeps the first path.
        /// With no path, job options are chosen by FindBest for the application; otherwise they are
        /// loaded from the given file.
        /// </summary>
        public bool Initialize(string pAppName, string pJobOptionsPath = null)
        {
            m_sAppName = pAppName;

            AddSettingsKeys();

            //This block may be expensive so execute only once to populate the m_oSupportedFileTypes list.
            if (m_oSupportedFileTypes == null)
            {
                //Get configuration info and initialize SettingsHash.
                m_oSupportedFileTypes = new List<SupportedFileType>();
                // A document created without a source is used only to reach the converter;
                // OverrideSupportedFileTypes sees it before the converter is queried, so a
                // subclass can prepare it first.
                PubDoc oTempDoc = new PubDoc(null);
                OverrideSupportedFileTypes(oTempDoc);
                AConverter oConv = oTempDoc.BreweryPsDoc.GetUtils().GetConverter();
                int[] oFileTypes; // the Brewery's AConverter returns int[]

                // The converter reports file types as integer IDs, and each ID is passed back to
                // it for the extension, description and color depth checks.
                oFileTypes = oConv.GetSupportedFileTypes();
                foreach (int nType in oFileTypes)
                {
                    SupportedFileType oSupportedFileType = new SupportedFileType();
                    oSupportedFileType.ID = nType;
                    oSupportedFileType.Extinsion = oConv.GetFileExtension(nType);
                    oSupportedFileType.Description = oConv.GetFileTypeDescription(nType);
                    // Only the text before the first "|" is kept: a description such as "Portable
                    // Document|*.pdf" becomes "Portable Document", and one without "|" is kept
                    // whole.
                    int nIndex = oSupportedFileType.Description.IndexOf("|");
                    if (nIndex > -1)
                    {
                        oSupportedFileType.Description = oSupportedFileType.Description.Substring(0, nIndex);
                    }
                    oSupportedFileType.ColorDepths = new List<SupporedColorDepth>();

                    // Depth IDs 4 down to 0 are probed, so each file type's ColorDepths list holds
                    // only the available depths, in descending ID order; a type with none gets an
                    // empty list rather than null.
                    for (int i = 4; i >= 0; --i)
                    {
                        if (oConv.DoIsColorDepthAvail(nType, i))
                        {
                            SupporedColorDepth oSupporedColorDepth = new SupporedColorDepth();
                            oSupporedColorDepth.ID = i;
                            oSupporedColorDepth.Description = oConv.GetColorDepthDescription(i);
                            oSupportedFileType.ColorDepths.Add(oSupporedColorDepth);
                        }
                    }
                    m_oSupportedFileTypes.Add(oSupportedFileType);
                }


                // The list is stored by reference, so changes made later to m_oSupportedFileTypes
                // show through this entry as well.
                Set(DEF_FILE_TYPE_LIST, m_oSupportedFileTypes);
                Set(BREW_REG_PATH, BREWERY_REG_KEY + m_sAppName);
                Set(IMAGE_RES_DPI_LIST, GetBreweryStaticFunctions().DoGetResolutions());
            }

            // Both branches assign a newly constructed JobOpts, so the returned check is true
            // whenever one of them completes.
            if (pJobOptionsPath == null)
            {
                //Set up JobOptions if not exist.
                m_oJobOpts = new JobOpts();
                m_oJobOpts.FindBest(m_sAppName);
            }
            else
            {
                JobOptions oJobOptions = JobOptions.Load(pJobOptionsPath);
                m_oJobOpts = new JobOpts(oJobOptions);
            }
            return (m_oJobOpts != null);
        }

        /// <summary>
        /// Called once, from Initialize's first run, with the temporary document; the base version
        /// leaves the document unchanged.
        /// </summary>
        protected virtual void OverrideSupportedFileTypes(PubDoc pPubDoc)
        {
            // Intentional: do nothing
        }

        /// <summary>
        /// Only the keys listed here, plus any a subclass adds through AddKey, are visited by
        /// IntersectWith; constants such as FILE_NAME_ONLY, LAST_FOLDER or the OUTLOOK_ keys after
        /// the sort keys are not registered here.
        /// </summary>
        private void AddSettingsKeys()
        {
            AddKey(COLOR_DEPTH);
            AddKey(DEF_FILE_TYPE_LIST);
            AddKey(IMAGE_RES_DPI_LIST);
            AddKey(BREW_REG_PATH);

            AddKey(PAGE_ORIENTATION);
            AddKey(LINE_QUALITY);
            AddKey(DEF_FILE_TYPE);
            AddKey(IMAGE_COMP_TYPE);
            AddKey(IMAGE_JPEG_QUALITY);
            AddKey(IMAGE_RES_DPI);
            AddKey(IMAGE_ALIAS_TEXT);
            AddKey(IMAGE_ALIAS_GRAPHICS);
            AddKey(LINE_MERGE);
            AddKey(LINE_MERGE_BLENDMODE);
            AddKey(LINE_MERGE_ALPHA);
            AddKey(PDF_POST_PROCESS);
            AddKey(PDF_VERSION);
            AddKey(PDF_PROCESS_MASK);
            AddKey(PDF_FIX_STRIPED_IMAGE_TRANSPARENCY);
            AddKey(PDF_COMBINE_ADJACENT_IMAGES);
            AddKey(PDF_OPTIMIZE_SOLID_IMAGES);
            AddKey(PDF_TEXTCLIPPING_REMOVE);
            AddKey(PDF_SIMPLIFY_CLIPPING_PATHS);
            AddKey(ENABLE_BOOKMARKS);
            AddKey(OPEN_READER_WITH_BOOKMARKS);
            AddKey(DEPR_GENERATE_SP_PDF_BOOKMARKS);
            AddKey(USE_DRAWING_AND_LAYOUT);
            AddKey(USE_LAYOUT);
            AddKey(USE_DRAWING_DASH_LAYOUT);
            AddKey(DEPR_CUST_FILE_PROPERTIES);
            AddKey(DEPR_BLOCK_ATTRIBUTES);
            AddKey(DEPR_HYPERLINKS);
            AddKey(DEPR_GENERAL_ANNOTATIONS);
            AddKey(INCLUDE_PAGE_NUMBERS);
            AddKey(EXT_USE_DRAWING_ONLY);
            AddKey(EXT_USE_DYNAMIC);
            AddKey(EXT_DYNAMIC_TEXT);
            AddKey(EXT_INCL_FILE_EXTENSION);
            AddKey(PROJECTS_FOLDER);
            AddKey(DELIMITER);
            AddKey(LAYOUT_NAME_ONLY);
            AddKey(OUTLOOK_SORT_ORDER_INDEX);
            AddKey(OUTLOOK_SORT_DESCENDING);
        }

        #region JobOpts

        /// <summary>
        /// Hands out a copy made by Copy so that callers work on their own object instead of the
        /// stored one; Initialize or the JobOptsObj setter must have run first.
        /// </summary>
        public JobOpts GetJobOptsCopy()
        {
            return m_oJobOpts.Copy();
        }

        /// <summary>
        /// Write-only: replaces the job options and mirrors 17 of their fields into the store so
        /// that readers of the keys see the new values; a null value fails at the first field read.
        /// </summary>
        public JobOpts JobOptsObj
        {
            set
            {
                m_oJobOpts = value;

                // Job option fields are stored under the keys AddSettingsKeys registers, so
                // IntersectWith also compares any of them that hold bools.
                Set(IMAGE_COMP_TYPE, m_oJobOpts.ImageCompression);
                Set(IMAGE_JPEG_QUALITY, m_oJobOpts.JpegQuality);
                Set(IMAGE_RES_DPI, m_oJobOpts.ImageResolution);
                Set(IMAGE_ALIAS_TEXT, m_oJobOpts.ImageAliasingText);
                Set(IMAGE_ALIAS_GRAPHICS, m_oJobOpts.ImageAliasingGraphics);
                Set(LINE_MERGE, m_oJobOpts.LineMergeOn);
                Set(LINE_MERGE_BLENDMODE, m_oJobOpts.BlendMode);
                Set(LINE_MERGE_ALPHA, m_oJobOpts.BlendAlpha);
                Set(PDF_POST_PROCESS, m_oJobOpts.PDFPostProcess);
                Set(PDF_VERSION, m_oJobOpts.PDFVersion);
                Set(PDF_PROCESS_MASK, m_oJobOpts.PDFProcessMasks);
                Set(PDF_FIX_STRIPED_IMAGE_TRANSPARENCY, m_oJobOpts.PDFFixStripedImageTransparency);
                Set(PDF_COMBINE_ADJACENT_IMAGES, m_oJobOpts.PDFCombineAdjacentImages);
                Set(PDF_OPTIMIZE_SOLID_IMAGES, m_oJobOpts.PDFOptimizeSolidColorImages);
                Set(PDF_TEXTCLIPPING_REMOVE, m_oJobOpts.PDFRemoveTextClipping);
                Set(PDF_SIMPLIFY_CLIPPING_PATHS, m_oJobOpts.PDFSimplifyClippingPaths);
                Set(PAGE_ORIENTATION, m_oJobOpts.Orient);
            }
        }
        #endregion
        public string AppName
        {
            get 
            {
                return m_sAppName;
            }
        }
        /// <summary>
        /// Blanks every bool key whose value differs between the two settings, so a merged view
        /// shows "mixed" as null. A key holding null in either object, including one already set
        /// to null by an earlier intersection, is left as it is.
        /// </summary>
        public void IntersectWith(AConversionSettings settings)
        {
            foreach (string key in Keys)
            {
                object otherValue = settings.Get(key);
                Type otherType = otherValue == null ? null : otherValue.GetType();
                object value = this.Get(key);
                Type valueType = value == null ? null : value.GetType();
                // The type test means a bool here and a string there, or any pair involving null,
                // keeps this object's value; only two unequal bools, such as true against false,
                // become null.
                if (valueType == otherType && valueType == typeof(bool) && !Equals(value, otherValue))
                {
                    Set(key, null);
                }
            }
        }
    }

    /// <summary>
    /// A file type the converter can write; it derives from MarshalByRefObject, so across
    /// application domains callers reach it through a proxy instead of a copy.
    /// </summary>
    public class SupportedFileType : MarshalByRefObject
    {
        public int ID;
        public string Extinsion;
        public string Description;
        public List<SupporedColorDepth> ColorDepths;

        public SupportedFileType()
        {
        }
        /// <summary>
        /// Copies the scalar fields and builds a new ColorDepths list of copied entries, so editing
        /// the copy's depths leaves the source untouched; a null list in the source stays null.
        /// </summary>
        public SupportedFileType( SupportedFileType rhs )
        {
            ID          = rhs.ID;
            Extinsion   = rhs.Extinsion;
            Description = rhs.Description;
            if (rhs.ColorDepths != null)
            {
                ColorDepths = new List<SupporedColorDepth>();
                foreach (SupporedColorDepth SD in rhs.ColorDepths)
                {
                    ColorDepths.Add(new SupporedColorDepth(SD));
                }
            }
        }

        /// <summary>
        /// Returns the empty string for a null Description, so display code never receives null.
        /// </summary>
        public override string ToString()
        {
            if (Description != null)
            {
                return Description;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// One color depth available for a file type; ID is the value Initialize passed to
    /// DoIsColorDepthAvail, and the copy constructor copies both fields.
    /// </summary>
    public class SupporedColorDepth : MarshalByRefObject
    {
        public int ID;
        public string Description;

        public SupporedColorDepth()
        {
        }
        public SupporedColorDepth( SupporedColorDepth rhs )
        {
            ID          = rhs.ID;
            Description = rhs.Description;
        }

        public override string ToString()
        {
            if (Description != null)
            {
                return Description;
            }
            return string.Empty;
        }
    }
}
