/*
 * Reads, edits and writes Word page-setup settings for one document, keeping them as named values
 * through the base class's Set and Get methods and applying them to Word's PageSetup and the
 * printer page size. Initialize chooses a native, custom or global setup, taken from the
 * document's stored "PltSel" data unless a type is forced, then loads the matching values, the
 * media list and Word's measurement unit. Update writes that choice back to the document and saves
 * custom or global values. Custom values travel as a 16-slot string array whose slots 1 to 15 keep
 * one fixed order, shared by the pipe-separated constructor, SaveCustomPageSetup and
 * GetCustomPageSetup. GetNativePageSetup also records the section's paper size and orientation,
 * which ResetSettings later puts back, and AddBookmarksToAutomaticPageBreaks marks pages that
 * begin at an automatic break.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using System.Diagnostics;
using SelviDex;
using System.Reflection;
using System.Collections.Generic;
using Microsoft.Win32;
using Mirilix.Distillery;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.Dependencies;
using Application = System.Windows.Forms.Application;
using Pages = Microsoft.Office.Interop.Word.Pages;

namespace Mirilix.MireVia
{
   /// <summary>
   /// PageSetup dialog class.
   /// </summary>
   public class WordPageSetup : APageSetup
   {
      /// <summary>
      /// Adds a bookmark on the first paragraph of each page, from page 2 on, whose start comes
      /// from automatic pagination, then stores the name prefix and page count as settings. It acts
      /// only when UseDistillery is true and the setup type is native; otherwise it returns before
      /// touching the document or writing either setting.
      /// </summary>
      public void AddBookmarksToAutomaticPageBreaks(Document pTempWordDoc)
      {
         if (UseDistillery == false)
            return;

         if (PageSetupType != pbPageSetupTypeEnu.pbNativePageSetup)
            return;

         const string REGEX_PLACEHOLDER = "[0-9]+";
         // A bookmark name is this prefix with the placeholder replaced by the page number,
         // followed by the page start's offset inside the paragraph: page 3 beginning 12
         // characters into its paragraph gives "PageBreakPosition_3_12".
         const string cBOOKMARK_NAME = "PageBreakPosition_" + REGEX_PLACEHOLDER + "_";

         // first reset where the view is at
         if (pTempWordDoc.ProtectionType != WdProtectionType.wdNoProtection)
         {
            // For a protected document the view is first switched to normal view and the selection
            // moved to the start of the whole story; every document then ends up in print view
            // before its pages are read.
            pTempWordDoc.ActiveWindow.View.Type = WdViewType.wdNormalView;
            object oUnit = WdUnits.wdStory;
            object oMovement = Type.Missing;
            pTempWordDoc.ActiveWindow.Selection.HomeKey(ref oUnit, ref oMovement);

         }
         pTempWordDoc.ActiveWindow.View.Type = WdViewType.wdPrintView;

         // and iterate through the pages
         Pages oPages = pTempWordDoc.ActiveWindow.ActivePane.Pages;
         // The count is saved as WordDocPageCount at the end even when no bookmark is added.
         int iCount = oPages.Count;

         // Page 1 is skipped because no break comes before it.
         for (int ii = 2; ii <= iCount; ii++)
         {
            int iBreakPosition;
            Paragraph oPara = GetPageBreakParagraph(pTempWordDoc, ii, out iBreakPosition);

            // A null paragraph means going to the page or reading its first paragraph threw, so
            // that page gets no bookmark.
            if (oPara == null) 
               continue;

            // Character 12 (form feed) is what Word uses for manual page and section breaks. A
            // paragraph containing it, or formatted with page break before, starts its page by
            // design rather than by automatic pagination, so it is skipped.
            if (oPara.Range == null ||
                oPara.Range.Text == null ||
                oPara.Range.Text.Contains("\x0c") ||
                oPara.PageBreakBefore != 0)
            {
               continue; // ignore these cases
            }

            // A previous paragraph ending in a form feed, alone or followed by the paragraph mark,
            // means this page begins right after a manual break.
            var oPrevious = oPara.Previous();
            var strPrevText = oPrevious?.Range?.Text;
            if (strPrevText != null &&
                (strPrevText.EndsWith("\x0c") || strPrevText.EndsWith("\x0c\r")))
            {
               continue;
            }
            
            string sName = cBOOKMARK_NAME.Replace(REGEX_PLACEHOLDER, ii.ToString());
            // The bookmark spans the whole paragraph, and the offset suffix tells how far into it
            // the page actually begins.
            oPara.Range.Bookmarks.Add(sName + iBreakPosition.ToString(), (object)oPara.Range);
         }

         // The stored prefix still holds the literal "[0-9]+" text, so it reads as a regular
         // expression matching names for any page number.
         this.Set("BookMarkNamePrefix", cBOOKMARK_NAME);
         this.Set("WordDocPageCount", iCount);

      }
      /// <summary>
      /// Moves the document's selection to page pPageIndex with Word's GoTo, returns the first
      /// paragraph of the range it yields, and sets pBreakPosition to the distance from that
      /// paragraph's start to the page start. Any exception gives null with an offset of 0.
      /// </summary>
      private Paragraph GetPageBreakParagraph(Microsoft.Office.Interop.Word.Document pDoc, object pPageIndex, out int pBreakPosition)
      {
         pBreakPosition = 0;
         Paragraph oTargetPara = null;
         try
         {
            object oWhat = WdGoToItem.wdGoToPage;
            object oOMissing = Missing.Value;

            Microsoft.Office.Interop.Word.Range oTargetPage = pDoc.ActiveWindow.Selection.GoTo(ref oWhat, ref oOMissing, ref pPageIndex, ref oOMissing);
            oTargetPara = oTargetPage.Paragraphs.First;
            // Example: a paragraph starting at character 1000 on a page starting at 1040 gives 40;
            // 0 means the page opens with a new paragraph.
            pBreakPosition = oTargetPage.Start - oTargetPara.Range.Start;
         }
         catch (Exception)
         {
            oTargetPara = null;
         }
         return oTargetPara;

      }

      /// <summary>
      /// When true, Initialize takes paper sizes from OfficePageSettings.WordPaperSizes instead of
      /// GetMediaList, and AddBookmarksToAutomaticPageBreaks does its work.
      /// </summary>
      public bool UseDistillery { get; set; }

      #region Enums

      /// <summary>
      /// Points, MM and CM take the implicit values 2, 3 and 4; Initialize stores these ints as
      /// NativeUnit.
      /// </summary>
      public enum UnitHandlingEnum
      {
         Inches = 0,
         Picas = 1,
         Points,
         MM,
         CM

      };

      #endregion // Enums

      #region Fields - Private

      /// <summary>
      /// Filled by Initialize; IsPageSizeInPrinter and SaveNativePageSetup scan it, so they depend
      /// on Initialize having run first.
      /// </summary>
      private List<Media> m_oMediaList;

      /// <summary>
      /// Opened by LoadDefaultGlobalPageSetup and closed there after all values are read;
      /// LoadSetting and SaveSetting use it while it is open.
      /// </summary>
      private RegistryKey m_oRegKey;

      private const string CLASS_NAME = "AlvaRioWord.WordPageSetup";

      //Default Values
      private const string DEFAULT_USE_PAGE_SETUP = "0"; //Native True
      /// <summary>
      /// Margins, gutter and paper sizes are in points at 72 per inch: 72 is one inch, 90 is 1.25
      /// inches, and 612 by 792 is 8.5 by 11 inches.
      /// </summary>
      private const string DEFAULT_PAPER_MARGIN_TOP = "72";
      private const string DEFAULT_PAPER_MARGIN_BOTTOM = "72";
      private const string DEFAULT_PAPER_MARGIN_LEFT = "90";
      private const string DEFAULT_PAPER_MARGIN_RIGHT = "90";
      private const string DEFAULT_USE_STANDARD_MARGINS = "0"; //False
      private const string DEFAULT_PAPER_GUTTER = "0";
      private const string DEFAULT_PAPER_GUTTER_POSITION = "Left";
      private const string DEFAULT_MULTIPLE_PAGES = "0"; //None
      private const string DEFAULT_BOOK_FOLD_PAGES = "0"; //None
      private const string DEFAULT_PLOT_SIZE_TYPE = "0"; //Use Native
      private const string DEFAULT_MEDIA_NAME = "MediaName";
      private const string DEFAULT_PAPER_WIDTH = "612";
      private const string DEFAULT_PAPER_HEIGHT = "792";
      private const string DEFAULT_PAGE_ORIENTATION = "0";    //Portrait
      private const string DEFAULT_PAPER_SCALE_TYPE = "0"; //Zoom page to fit paper size
      private const string DEFAULT_UNITS = "0"; //Inches
      private const string DEFAULT_DRAWING_COLOR = "0"; //Output In Color
      /// <summary>
      /// Registry path under the current user holding default setup values; the product year
      /// segment comes from the brand info, so each product year keeps its own defaults.
      /// </summary>
      private static readonly string PLUGINS_WORD_PAGE_SETTINGS_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear +@"\Plugins\Office\Word";

      //Word attributes
      private const string WORD_USE_PAGE_SETUP = "PltSel";
      /// <summary>
      /// Names of native data kept in the Word document: "PltSel" holds the setup choice and the
      /// selected global name, and "Plots" holds the custom settings array.
      /// </summary>
      private const string WORD_PAGE_SETUP = "Plots";

      /// <summary>
      /// Set by the two-argument Initialize so that the forced type is not replaced by the one
      /// stored in the document.
      /// </summary>
      private bool m_bForceSettings = false;
      /// <summary>
      /// Length of the custom settings array: slot 0 stays empty and slots 1 to 15 hold the same
      /// keys, in the same order, as PersistantList.
      /// </summary>
      private const int MAX_PAGE_SETUP_SETTINGS = 16;
      /// <summary>
      /// This field and the next three are a snapshot of the section's orientation, paper size,
      /// width and height taken by GetNativePageSetup and written back by ResetSettings.
      /// </summary>
      private int m_iOrientation;
      private int m_iPrinterPaperSize;
      private float m_fPrinterPaperLength;
      private float m_fPrinterPaperHeight;
      private const double WORD_MAX_PAGE_SIZE = 22;
      private string m_sCurrentPageType;

      private List<string> m_oSettings;
      /// <summary>
      /// One-based section index used when Initialize and GetCustomPageSetup read the native setup.
      /// </summary>
      private int m_iSection = 1;

      #endregion // Fields - Private

      #region Constructors / Destructors / Finalizers

      public WordPageSetup(bool useDistillery)
      {
         UseDistillery = useDistillery;
         m_oMediaList = null;
      }

      /// <summary>
      /// Parses a pipe-separated string in the custom array's layout, for example
      /// "p|72|72|90|90|0|0|Left|0|0|Name|612|792|0|0|0". Fewer than 16 fields throws, field 0 is
      /// ignored, and any fields past 15 are dropped. Chaining to this(true) turns UseDistillery
      /// on.
      /// </summary>
      public WordPageSetup(string settingsString, pbPageSetupTypeEnu type = pbPageSetupTypeEnu.pbCustomPageSetup) : this(true)
      {
         //Split the string
         var values = settingsString.Split('|');

         if(values.Length < 16)
            throw new Exception("Invalid word doc settings string");

         // 0 is the printer
         Set("PaperMarginTop", values[1]);
         Set("PaperMarginBottom", values[2]);
         Set("PaperMarginLeft", values[3]);
         Set("PaperMarginRight", values[4]);
         Set("UseStandardMargins", values[5]);
         Set("PaperGutter", values[6]);
         Set("PaperGutterPosition", values[7]);
         Set("PageOrientation", values[8]);
         Set("PlotSizeType", values[9]);
         Set("MediaName", values[10]);
         Set("PaperWidth", values[11]);
         Set("PaperHeight", values[12]);
         Set("Units", values[13]);
         Set("PaperScaleType", values[14]);
         Set("DrawingColor", values[15]);

         // The type is set after the values and defaults to custom.
         PageSetupType = type;
      }

      #endregion // Constructors / Destructors / Finalizers
      #region Properties - Internal

      internal int Section
      {
         get { return m_iSection; }
         set { m_iSection = value; }
      }

      #endregion // Properties - Internal

      #region Functions - Public

      /// <summary>
      /// Runs in a fixed order: global setups are loaded, the stored setup choice is read unless
      /// forced, the media list and native unit are set, and then the values of the chosen type are
      /// loaded. Any exception is logged and gives false.
      /// </summary>
      public override bool Initialize(ANativeDoc pNativeDoc)
      {
         try
         {
            // Cleared first so that an exception part way through leaves it false.
            m_bIsInitialed = false;

            LoadGlobalPageSetups(pNativeDoc);

            WordNativeDoc pWordNativeDoc = (WordNativeDoc)pNativeDoc;

            // With forced settings, the type passed to the two-argument Initialize is kept instead
            // of the one stored in the document.
            if (m_bForceSettings == false)
               LoadUsePageSetup(pWordNativeDoc);

            // The list is also published as the "Medias" setting for the code that reads settings.
            m_oMediaList = UseDistillery ? OfficePageSettings.WordPaperSizes : GetMediaList();
            m_sCurrentPageType = pNativeDoc.CurrentPageType;

            Set("Medias", m_oMediaList);

            // load in measurement units from word
            WdMeasurementUnits wdUnits = WdMeasurementUnits.wdInches;

            WordPlugin pPlugin = (WordPlugin)pNativeDoc.Plugin;

            // Reading the unit from Word's options can throw; the plugin's stored units are used
            // then.
            try
            {
               wdUnits = pWordNativeDoc.WordDoc.Application.Options.MeasurementUnit;
            }
            catch
            {
               wdUnits = pPlugin.MeasurementUnits;
            }

            // Maps Word's unit to UnitHandlingEnum, so wdCentimeters stores 4 and wdPicas stores
            // 1.
            switch (wdUnits)
            {
               case WdMeasurementUnits.wdInches:
                  Set("NativeUnit", (int)WordPageSetup.UnitHandlingEnum.Inches);
                  break;
               case WdMeasurementUnits.wdPoints:
                  Set("NativeUnit", (int)WordPageSetup.UnitHandlingEnum.Points);
                  break;
               case WdMeasurementUnits.wdCentimeters:
                  Set("NativeUnit", (int)WordPageSetup.UnitHandlingEnum.CM);
                  break;
               case WdMeasurementUnits.wdPicas:
                  Set("NativeUnit", (int)WordPageSetup.UnitHandlingEnum.Picas);
                  break;
               case WdMeasurementUnits.wdMillimeters:
                  Set("NativeUnit", (int)WordPageSetup.UnitHandlingEnum.MM);
                  break;
            }

            // Each branch also writes UsePageSetup as "0", "1" or "2", the same codes
            // SaveUsePageSetup and LoadUsePageSetup read.
            switch (m_epbPageSetupType)
            {
               case pbPageSetupTypeEnu.pbNativePageSetup:
                  m_bIsInitialed = GetNativePageSetup(((WordNativeDoc)pNativeDoc), m_iSection);
                  Set("UsePageSetup", "0");
                  break;
               case pbPageSetupTypeEnu.pbCustomPageSetup:
                  m_bIsInitialed = GetCustomPageSetup(((WordNativeDoc)pNativeDoc));
                  Set("UsePageSetup", "1");
                  break;
               case pbPageSetupTypeEnu.pbGlobalPageSetup:
                  string currentGlobal = GetString("GlobalPageSetupSelected");
                  // A missing, empty or unknown selected global name falls back to "Global". If
                  // that cannot be loaded either, the native setup of the section is used and
                  // UsePageSetup is reset to "0".
                  if (currentGlobal == null || currentGlobal == "" || !ContainsGlobalPageSetup(currentGlobal))
                     currentGlobal = "Global";

                  m_bIsInitialed = GetGlobalPageSetup(currentGlobal);
                  if (m_bIsInitialed)
                  {
                     Set("GlobalPageSetupSelected", currentGlobal);
                     Set("UsePageSetup", "2");
                  }
                  else
                  {
                     m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
                     m_bIsInitialed = GetNativePageSetup(((WordNativeDoc)pNativeDoc), m_iSection);
                     Set("UsePageSetup", "0");
                  }
                  break;
            }

            UpdateSettings();

            return m_bIsInitialed;
         }
         catch (Exception ee)
         {
            PushbuttonPub.log.Err(CLASS_NAME + "WordPageSetupInitialize()", null, ee);

            return false;
         }
      }

      /// <summary>
      /// Loads the global list and selects pName. The type and the UsePageSetup and
      /// GlobalPageSetupSelected settings change only when that setup loads, and the result is
      /// false otherwise.
      /// </summary>
      public override bool InitalizeGlobal(ANativeDoc pNativeDoc, string pName)
      {
         LoadGlobalPageSetups(pNativeDoc);

         if (GetGlobalPageSetup(pName))
         {
            m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;

            Set("UsePageSetup", "2");
            Set("GlobalPageSetupSelected", pName);
            UpdateSettings();

            return true;
         }

         return false;
      }

      /// <summary>
      /// Forces the type, then reports success only if Initialize succeeds and the type is
      /// unchanged, so a global setup that fell back to native gives false.
      /// </summary>
      public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupTypeEnu)
      {
         m_epbPageSetupType = pPageSetupTypeEnu;
         m_bForceSettings = true;
         m_bIsInitialed = Initialize(pNativeDoc) && m_epbPageSetupType == pPageSetupTypeEnu;

         return m_bIsInitialed;
      }

      public override string CurrentPageType
      {
         get { return m_sCurrentPageType; }
      }

      public override string NativePageSetupName
      {
         get { return "Native (Word)"; }
      }

      public override string GlobalXMLFileName
      {
         get { return "Word.plugin.xml"; }
      }

      public override void Restore()
      {
      }

      public override void SetMedia(Media pMedia)
      {
         return;
      }

      public override string ToString()
      {
         return base.ToString();
      }

      #endregion // Functions - Public

      #region Functions - Protected

      /// <summary>
      /// SaveUsePageSetup runs first and re-derives the type from the current UsePageSetup value,
      /// so the switch acts on that value. Native writes nothing more and reports success; custom
      /// and global report whether their save worked.
      /// </summary>
      protected override bool Update(ANativeDoc pNativeDoc)
      {
         //Save Print Settings

         bool bSucceeded = false;

         SaveUsePageSetup((WordNativeDoc)pNativeDoc);

         switch (m_epbPageSetupType)
         {
            case pbPageSetupTypeEnu.pbCustomPageSetup:
               bSucceeded = SaveCustomPageSetup((WordNativeDoc)pNativeDoc);
               break;
            case pbPageSetupTypeEnu.pbGlobalPageSetup:
               SetGlobalPageSetup(m_sCurrentPageSetup);
               bSucceeded = SaveGlobalPageSetups(pNativeDoc);
               break;
            case pbPageSetupTypeEnu.pbNativePageSetup:
               bSucceeded = true;
               break;
         }

         UpdateSettings();

         return bSucceeded;
      }

      #endregion // Functions - Protected

      #region Functions - Private

      /// <summary>
      /// Reads "PltSel" from the document: slot 0 gives the code ("0" native, "2" global, any other
      /// value custom), and for global, slot 1 names the selected setup. No stored data calls
      /// InitWithDefault, and a null document selects the global type.
      /// </summary>
      private void LoadUsePageSetup(WordNativeDoc pWordNativeDoc)
      {

         if (pWordNativeDoc != null)
         {
            string[] stringDataArray = pWordNativeDoc.GetNativeData(WORD_USE_PAGE_SETUP);

            if (stringDataArray != null)
            {
               string sValue = stringDataArray[0];
               Set("UsePageSetup", sValue);

               if (sValue == "0")
               {
                  m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
               }
               else if (sValue == "2")
               {
                  m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;

                  string global = "Global";
                  // A one-element array selects the setup named "Global".
                  if (stringDataArray.Length > 1)
                     global = stringDataArray[1];

                  Set("GlobalPageSetupSelected", global);
               }
               else
               {
                  m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
               }
            }
            else
            {
               InitWithDefault();
            }
         }
         else
         {
            m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
         }
      }

      /// <summary>
      /// Writes a two-slot "PltSel" array of the UsePageSetup code and the selected global name,
      /// and sets the type from the code with the same mapping LoadUsePageSetup uses. A null
      /// document does nothing, not even the type change.
      /// </summary>
      private void SaveUsePageSetup(WordNativeDoc pWordNativeDoc)
      {
         if (pWordNativeDoc != null)
         {
            string[] stringDataArray = new string[2];

            string sValue = GetString("UsePageSetup");
            string globalName = GetString("GlobalPageSetupSelected");

            if (sValue == "0")
            {
               m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
            }
            else if (sValue == "2")
            {
               m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
            }
            else
            {
               m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
            }                      

            stringDataArray[0] = sValue;
            stringDataArray[1] = globalName;

            pWordNativeDoc.SetNativeData(WORD_USE_PAGE_SETUP, stringDataArray);
         }
      }

      /// <summary>
      /// Stores the current values in the document as the "Plots" array and makes the type custom;
      /// an exception is logged and gives false.
      /// </summary>
      private bool SaveCustomPageSetup(WordNativeDoc pWordNativeDoc)
      {
         try
         {
            m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
            
            string[] stringDataArray = new string[MAX_PAGE_SETUP_SETTINGS];
            // Slot 0 stays empty so the indices match the constructor and GetCustomPageSetup,
            // which both skip it.
            stringDataArray[0] = "";
            stringDataArray[1] = GetString("PaperMarginTop");
            stringDataArray[2] = GetString("PaperMarginBottom");
            stringDataArray[3] = GetString("PaperMarginLeft");
            stringDataArray[4] = GetString("PaperMarginRight");
            stringDataArray[5] = GetString("UseStandardMargins");
            stringDataArray[6] = GetString("PaperGutter");
            stringDataArray[7] = GetString("PaperGutterPosition");
            stringDataArray[8] = GetString("PageOrientation");
            stringDataArray[9] = GetString("PlotSizeType");
            stringDataArray[10] = GetString("MediaName");
            stringDataArray[11] = GetString("PaperWidth");
            stringDataArray[12] = GetString("PaperHeight");
            stringDataArray[13] = GetString("Units");
            stringDataArray[14] = GetString("PaperScaleType");
            stringDataArray[15] = GetString("DrawingColor");

            pWordNativeDoc.SetNativeData(WORD_PAGE_SETUP, stringDataArray);
            return true;
         }
         catch (Exception ee)
         {
            PushbuttonPub.log.Err(CLASS_NAME + "WordPageSetupSaveCustomPageSetup()", null, ee);
            return false;
         }
      }

      /// <summary>
      /// Returns true only when PaperScaleType is 0 and the stored paper size, turned for
      /// landscape, differs from Word's page size; any other scale type gives false. pSection is
      /// not used, and the whole document's PageSetup is read.
      /// </summary>
      internal bool ZoomPaper(WordNativeDoc pWordNativeDoc, int pSection)
      {
         Microsoft.Office.Interop.Word._Document oDocument = pWordNativeDoc.WordDoc;

         int iPaperScaleType = GetInt("PaperScaleType");

         if (iPaperScaleType == 0) // "Zoom Paper Size to Fit"
         {
            double fPaperWidth = GetDouble("PaperWidth");
            double fPaperHeight = GetDouble("PaperHeight");
            WdOrientation eOrientation = (WdOrientation)GetInt("PageOrientation");

            if (eOrientation == WdOrientation.wdOrientLandscape)
            {
               double t = fPaperWidth;
               fPaperWidth = fPaperHeight;
               fPaperHeight = t;
            }

            double fNativePaperWidth = 612d;
            double fNativePaperHeight = 792d;
            try
            {
               fNativePaperWidth = oDocument.PageSetup.PageWidth;
               fNativePaperHeight = oDocument.PageSetup.PageHeight;
            }
            catch (Exception)
            {
               ;//Do Nothing 
            }

            // The test is exact equality: a stored 612 by 792 in landscape becomes 792 by 612, and
            // if Word's page is 792 by 612 the result is false.
            if (fPaperWidth == fNativePaperWidth && fPaperHeight == fNativePaperHeight)
               return false;
            else
               return true;
         }
         else
         {
            return false;
         }
      }

      /// <summary>
      /// A native setup always counts as native size; otherwise PlotSizeType 0 means the native
      /// size.
      /// </summary>
      internal bool UseNativePageSize()
      {
         if (m_epbPageSetupType == pbPageSetupTypeEnu.pbNativePageSetup)
            return true;

         int iPlotSizeType = GetInt("PlotSizeType");

         return (iPlotSizeType == 0);
      }

      /// <summary>
      /// Returns the stored paper size, swapped when the section's orientation differs from the
      /// PageOrientation setting. If reading the orientation throws, it stays 0, which is portrait.
      /// </summary>
      internal void GetPageSize(WordNativeDoc pWordNativeDoc, int pSection, out double pWidth, out double pHeight)
      {
         WordPlugin plugin = (WordPlugin)pWordNativeDoc.Plugin;
         Microsoft.Office.Interop.Word._Document oDocument = pWordNativeDoc.WordDoc;
         PageSetup oPageSetup;

         // A section's own PageSetup is used only when the index is in range and the document has
         // more than one section; otherwise the document's PageSetup is used.
         if (pSection >= 1 && pSection <= oDocument.Sections.Count && oDocument.Sections.Count != 1)
            oPageSetup = oDocument.Sections[pSection].PageSetup;
         else
            oPageSetup = oDocument.PageSetup;



         double fPaperWidth = GetDouble("PaperWidth");
         double fPaperHeight = GetDouble("PaperHeight");

         WdOrientation iNativeOrientation = 0;
         try
         {
            iNativeOrientation = oPageSetup.Orientation;
         }
         catch { } // Sometimes this call fails for some reason.

         WdOrientation iSettingOrientation = (WdOrientation)GetInt("PageOrientation");

         if (iNativeOrientation != iSettingOrientation)
         {
            double tmp1 = fPaperWidth;
            fPaperWidth = fPaperHeight;
            fPaperHeight = tmp1;
         }

         pWidth = fPaperWidth;
         pHeight = fPaperHeight;
      }

      /// <summary>
      /// Compares the first section's page size with each media size in the list. It returns 1 on a
      /// match, -1 when none matches, and 0 on any exception, which leaves the caller unchanged.
      /// </summary>
      public int IsPageSizeInPrinter(WordNativeDoc pWordNativeDoc)
      {
         try
         {
            Microsoft.Office.Interop.Word._Document oDocument = pWordNativeDoc.WordDoc;
            PageSetup oPageSetup = oDocument.Sections.First.PageSetup;
            double fHeight = oPageSetup.PageHeight;
            double fWidth = oPageSetup.PageWidth;

            bool bFound = false;
            foreach (Media oMedia in m_oMediaList)
            {
               // Media sizes are in inches and become points by multiplying by 72. Either
               // orientation matches within 2 points, so Letter (612 by 792) matches a page of 611
               // by 792 or 792 by 612.
               double fMediaWidth = oMedia.Width * 72;
               double fMediaHeight = oMedia.Height * 72;

               if ((Math.Abs(fHeight - fMediaHeight) < 2 && Math.Abs(fWidth - fMediaWidth) < 2) || (Math.Abs(fHeight - fMediaWidth) < 2 && Math.Abs(fWidth - fMediaHeight) < 2))
               {
                  bFound = true;
                  break;
               }
            }

            if (bFound)
            {
               PushbuttonPub.log.Debug(null, "Found Matching Media");
               return 1;
            }
            else
            {
               PushbuttonPub.log.Debug(null, "Matching Media NOT Found");
               return -1;
            }
         }
         catch (Exception ee)
         {
            PushbuttonPub.log.Err(null, null, ee);
            return 0; //Do Nothing to the Dialog
         }
      }

      /// <summary>
      /// Applies the stored settings to the section's PageSetup and the printer, and fills
      /// pJobOptions with the orientation and size used. It returns 0 on every path: an error in
      /// the inner block is logged with Log after any changes already made, and an outer error is
      /// logged with Err.
      /// </summary>
      public int SaveNativePageSetup(WordNativeDoc pWordNativeDoc, int pSection, bool pSilent, double version, JobOpts pJobOptions)
      {
         try
         {
            PushbuttonPub.log.Begin(CLASS_NAME + "WordPageSetupSaveNativePageSetup()");
            double fPaperWidth = 0;
            double fPaperHeight = 0;

            double fPaperMarginTop = 0;
            double fPaperMarginBottom = 0;
            double fPaperMarginLeft = 0;
            double fPaperMarginRight = 0;


            int iDrawingColor = 0;

            
            WordPlugin pPlugin = (WordPlugin)pWordNativeDoc.Plugin;
            Microsoft.Office.Interop.Word.Application oApplication = (Microsoft.Office.Interop.Word.Application)pPlugin.NativeApp;
            Microsoft.Office.Interop.Word._Document oDocument = pWordNativeDoc.WordDoc;
            PageSetup oPageSetup;

            if (pSection >= 1 && pSection <= oDocument.Sections.Count && oDocument.Sections.Count != 1)
               oPageSetup = oDocument.Sections[pSection].PageSetup;
            else
               oPageSetup = oDocument.PageSetup;

            PushbuttonPub.log.Debug(null, "Aquired PageSetup Object");
            try
            {
               fPaperWidth = GetDouble("PaperWidth");
               fPaperHeight = GetDouble("PaperHeight");
               
               fPaperMarginTop = GetDouble("PaperMarginTop");
               fPaperMarginBottom = GetDouble("PaperMarginBottom");
               fPaperMarginLeft = GetDouble("PaperMarginLeft");
               fPaperMarginRight = GetDouble("PaperMarginRight");


               iDrawingColor = GetInt("DrawingColor");
               // DrawingColor 3 becomes 1 and every other value becomes 2, the codes passed to
               // SetPrinterPageSizeEx and SetDrawingColor.
               if (iDrawingColor == 3)//Black
               {
                  iDrawingColor = 1;
               }
               else
               {
                  iDrawingColor = 2;//Color
               }

               int iPaperScaleType = GetInt("PaperScaleType");
               WdOrientation oSetOrientation = (WdOrientation)GetInt("PageOrientation");
               // iOrient comes from Word's current orientation, not from the setting: portrait
               // gives 0 and every other value gives 3.
               WdOrientation iNativeOrientation = oPageSetup.Orientation;
               int iOrient;
               if (iNativeOrientation == WdOrientation.wdOrientPortrait)//Portrait
               {
                  iOrient = 0;
               }
               else //Landscape
               {
                  iOrient = 3;
               }
               // Fit to printer: the printer and the Word page both get the stored size, turned
               // for a landscape setting, and the Word page is set to a user paper size in
               // portrait, with job orientation 0.
               if (iPaperScaleType == 1) //Fit to Printer
               {
                  if (oSetOrientation == WdOrientation.wdOrientLandscape)
                  {
                     double tmp1 = fPaperWidth;
                     fPaperWidth = fPaperHeight;
                     fPaperHeight = tmp1;
                  }

                  PushbuttonPub.SetPrinterPageSizeEx(fPaperWidth, fPaperHeight, 0, 1200, iDrawingColor);
                  Application.DoEvents();

                  oPageSetup.PaperSize = WdPaperSize.wdPaperUser;
                  oPageSetup.PageWidth = (float)fPaperWidth;
                  oPageSetup.PageHeight = (float)fPaperHeight;

                  oPageSetup.Orientation = 0;

                  pJobOptions.Orient = 0;
                  pJobOptions.Width = fPaperWidth;
                  pJobOptions.Height = fPaperHeight;
               }
               else
               {
                  // Native size: the section's own page size is used, normalised so width is not
                  // larger than height and then swapped back for landscape, so the job gets the
                  // page as Word lays it out.
                  if (UseNativePageSize())
                  {
                     PushbuttonPub.log.Debug(null, "Using Native PageSize");
                     double dPageHeight = oPageSetup.PageHeight;
                     double dPageWidth = oPageSetup.PageWidth;
                     if (dPageWidth > dPageHeight)
                     {
                        fPaperHeight = dPageWidth;
                        fPaperWidth = dPageHeight;
                     }
                     else
                     {
                        fPaperHeight = dPageHeight;
                        fPaperWidth = dPageWidth;
                     }

                     if (iNativeOrientation == WdOrientation.wdOrientLandscape)
                     {
                        double t = fPaperWidth;
                        fPaperWidth = fPaperHeight;
                        fPaperHeight = t;
                     }

                     pJobOptions.Orient = iOrient;
                     pJobOptions.Width = fPaperWidth;
                     pJobOptions.Height = fPaperHeight;
                     bool foundMedia = false;

                     // When the page matches a listed media size within 2 points, only the drawing
                     // color is sent to the printer; otherwise the exact page size is set.
                     foreach (Media oMedia in m_oMediaList)
                     {
                        double fMediaWidth = oMedia.Width * 72;
                        double fMediaHeight = oMedia.Height * 72;

                        if ((Math.Abs(fPaperHeight - fMediaHeight) < 2 && Math.Abs(fPaperWidth - fMediaWidth) < 2) ||
                           (Math.Abs(fPaperHeight - fMediaWidth) < 2 && Math.Abs(fPaperWidth - fMediaHeight) < 2))
                        {
                           foundMedia = true;
                           break;
                        }
                     }


                     if (foundMedia)
                     {
                        PushbuttonPub.log.Debug(null, "Found Matching Media");
                        PushbuttonPub.SetDrawingColor(iDrawingColor);
                     }
                     else
                     {
                        PushbuttonPub.log.Debug(null, "Matching Media NOT Found");
                        PushbuttonPub.SetPrinterPageSizeEx(fPaperWidth, fPaperHeight, 0, 1200, iDrawingColor);
                     }

                     Application.DoEvents();
                  }
                  else
                  {
                     PushbuttonPub.log.Debug(null, "NOT Using Native PageSize");
                     // Custom size: the stored size is swapped when Word's orientation differs
                     // from the setting, then sent to the printer, with a two-second pause
                     // afterwards.
                     if (iNativeOrientation != oSetOrientation)
                     {
                        double tmp1 = fPaperWidth;
                        fPaperWidth = fPaperHeight;
                        fPaperHeight = tmp1;
                     }
                     pJobOptions.Orient = iOrient;
                     pJobOptions.Width = fPaperWidth;
                     pJobOptions.Height = fPaperHeight;
                     PushbuttonPub.SetPrinterPageSizeEx(fPaperWidth, fPaperHeight, 0, 1200, iDrawingColor);

                     Application.DoEvents();
                     System.Threading.Thread.Sleep(2000);
                  }
               }


               // Margins change only when standard margins are off. Both branches of each pair set
               // the same final values and differ only in the order the two margins are assigned,
               // so keep that order when editing.
               if (GetBool("UseStandardMargins") == false)
               {
                  //if the paper is wider than the margins
                  if (fPaperWidth > (oPageSetup.LeftMargin + oPageSetup.RightMargin))
                  {
                     //preserve the Portrait/Landscape width
                     oPageSetup.LeftMargin = (float)fPaperMarginLeft;
                     oPageSetup.RightMargin = (float)fPaperMarginRight;
                  }
                  else
                  {
                     oPageSetup.RightMargin = (float)fPaperMarginRight;
                     oPageSetup.LeftMargin = (float)fPaperMarginLeft;
                  }

                  //if the paper is taller than the margins
                  if ((double)fPaperHeight > (oPageSetup.TopMargin + oPageSetup.BottomMargin))
                  {
                     oPageSetup.TopMargin = (float)fPaperMarginTop;
                     oPageSetup.BottomMargin = (float)fPaperMarginBottom;
                  }
                  else
                  {
                     oPageSetup.BottomMargin = (float)fPaperMarginBottom;
                     oPageSetup.TopMargin = (float)fPaperMarginTop;
                  }

                  PushbuttonPub.log.Debug(null, "Margins Set");
               }

               // The gutter is always applied. An unknown position string leaves Word's gutter
               // position as it is.
               oPageSetup.Gutter = (float)GetDouble("PaperGutter");

               switch (GetString("PaperGutterPosition"))
               {
                  case DEFAULT_PAPER_GUTTER_POSITION:
                     oPageSetup.GutterPos = WdGutterStyle.wdGutterPosLeft;
                     break;
                  case "Right":
                     oPageSetup.GutterPos = WdGutterStyle.wdGutterPosRight;
                     break;
                  case "Top":
                     oPageSetup.GutterPos = WdGutterStyle.wdGutterPosTop;
                     break;
               }

               PushbuttonPub.log.Debug(null, "Gutter Set");
            }
            catch (Exception ee)
            {
               PushbuttonPub.log.Log(ee.Message);
            }

            return 0;//OK
         }
         catch (Exception ee)
         {
            PushbuttonPub.log.Err(null, null, ee);
            return 0;//Do Nothing

         }
         finally
         {
            PushbuttonPub.log.End();
         }
      }

      /// <summary>
      /// Puts back the paper size, orientation and, for a user paper size, the height and width
      /// recorded by the last GetNativePageSetup, so it is meaningful only after that call. Each
      /// property is written only when it differs, and any exception is ignored.
      /// </summary>
      internal void ResetSettings(WordNativeDoc pWordNativeDoc, int pSection)
      {
         try
         {

            Microsoft.Office.Interop.Word._Document oDocument = pWordNativeDoc.WordDoc;
            PageSetup oPageSetup;

            if (pSection >= 1 && pSection <= oDocument.Sections.Count && oDocument.Sections.Count != 1)
               oPageSetup = oDocument.Sections[pSection].PageSetup;
            else
               oPageSetup = oDocument.PageSetup;


            if (oPageSetup.PaperSize != (WdPaperSize)m_iPrinterPaperSize)
            {
               oPageSetup.PaperSize = (WdPaperSize)m_iPrinterPaperSize;
            }

            if (oPageSetup.Orientation != (WdOrientation)m_iOrientation)
            {
               oPageSetup.Orientation = (WdOrientation)m_iOrientation;
            }

            if (m_iPrinterPaperSize == ((int)WdPaperSize.wdPaperUser))
            {
               oPageSetup.PageHeight = m_fPrinterPaperHeight;
               oPageSetup.PageWidth = m_fPrinterPaperLength;
            }
         }
         catch (Exception)
         {
            ;//Do Nothing
         }
      }

      /// <summary>
      /// Sets pKey from the registry value, or from pDefaultValue when the value is missing. If the
      /// read or the string cast throws, the default is used, and a null result sets nothing.
      /// </summary>
      private void LoadSetting(string pKey, object pDefaultValue)
      {
         string sValue = null;

         try
         {
            sValue = (string)m_oRegKey.GetValue(pKey, pDefaultValue);
         }
         catch (Exception)
         {
            sValue = (string)pDefaultValue;
         }

         if (sValue != null)
            Set(pKey, sValue);
      }

      /// <summary>
      /// Loads the 16-slot "Plots" array from the document. Missing or shorter data falls back to
      /// the section's native setup and returns its result, and an exception is logged and gives
      /// false.
      /// </summary>
      private bool GetCustomPageSetup(WordNativeDoc pWordNativeDoc)
      {
         try
         {
            string[] stringDataArray = pWordNativeDoc.GetNativeData(WORD_PAGE_SETUP);

            if (stringDataArray != null && stringDataArray.Length >= MAX_PAGE_SETUP_SETTINGS)
            {
               Set("PaperMarginTop", stringDataArray[1]);
               Set("PaperMarginBottom", stringDataArray[2]);
               Set("PaperMarginLeft", stringDataArray[3]);
               Set("PaperMarginRight", stringDataArray[4]);
               Set("UseStandardMargins", stringDataArray[5]);
               Set("PaperGutter", stringDataArray[6]);
               Set("PaperGutterPosition", stringDataArray[7]);
               Set("PageOrientation", stringDataArray[8]);
               Set("PlotSizeType", stringDataArray[9]);
               Set("MediaName", stringDataArray[10]);
               Set("PaperWidth", stringDataArray[11]);
               Set("PaperHeight", stringDataArray[12]);
               Set("Units", stringDataArray[13]);
               Set("PaperScaleType", stringDataArray[14]);
               Set("DrawingColor", stringDataArray[15]);
            }
            else
            {
               return GetNativePageSetup(pWordNativeDoc, m_iSection);
               //Native page Settings will default the rest
            }

            return true;
         }
         catch (Exception ee)
         {
            PushbuttonPub.log.Err(CLASS_NAME + "WordPageSetupGetCustomPageSetup()", null, ee);
            return false;
         }
      }

      /// <summary>
      /// Builds a new list on each read of the 15 persisted keys, in the same order as slots 1 to
      /// 15 of the custom array.
      /// </summary>
      protected override List<string> PersistantList
      {
         get
         {
            List<string> oList = new List<string>();
            oList.Add("PaperMarginTop");
            oList.Add("PaperMarginBottom");
            oList.Add("PaperMarginLeft");
            oList.Add("PaperMarginRight");
            oList.Add("UseStandardMargins");
            oList.Add("PaperGutter");
            oList.Add("PaperGutterPosition");
            oList.Add("PageOrientation");
            oList.Add("PlotSizeType");
            oList.Add("MediaName");
            oList.Add("PaperWidth");
            oList.Add("PaperHeight");
            oList.Add("Units");
            oList.Add("PaperScaleType");
            oList.Add("DrawingColor");

            return oList;
         }
      }

      /// <summary>
      /// Opens, or creates, the current user's registry key for this product and loads each default
      /// value, using the constants when a value is missing. The key is closed afterwards, and a
      /// null key still returns true.
      /// </summary>
      public override bool LoadDefaultGlobalPageSetup()
      {
         try
         {
            m_oRegKey = Registry.CurrentUser.CreateSubKey(PLUGINS_WORD_PAGE_SETTINGS_KEY);

            if (m_oRegKey != null)
            {
               LoadSetting("PaperMarginTop", DEFAULT_PAPER_MARGIN_TOP);
               LoadSetting("PaperMarginBottom", DEFAULT_PAPER_MARGIN_BOTTOM);
               LoadSetting("PaperMarginLeft", DEFAULT_PAPER_MARGIN_LEFT);
               LoadSetting("PaperMarginRight", DEFAULT_PAPER_MARGIN_RIGHT);
               LoadSetting("UseStandardMargins", DEFAULT_USE_STANDARD_MARGINS);
               LoadSetting("PaperGutter", DEFAULT_PAPER_GUTTER);
               LoadSetting("PaperGutterPosition", DEFAULT_PAPER_GUTTER_POSITION);
               LoadSetting("PageOrientation", DEFAULT_PAGE_ORIENTATION);
               LoadSetting("PlotSizeType", DEFAULT_PLOT_SIZE_TYPE);
               LoadSetting("MediaName", DEFAULT_MEDIA_NAME);
               LoadSetting("PaperWidth", DEFAULT_PAPER_WIDTH);
               LoadSetting("PaperHeight", DEFAULT_PAPER_HEIGHT);
               LoadSetting("Units", DEFAULT_UNITS);
               LoadSetting("PaperScaleType", DEFAULT_PAPER_SCALE_TYPE );
               LoadSetting("DrawingColor", DEFAULT_DRAWING_COLOR);

               m_oRegKey.Close();

            }
            else
            {
               return true;
            }

            return true;
         }
         catch (Exception ee)
         {
            PushbuttonPub.log.Err(CLASS_NAME + "WordPageSetupGetGlobalPageSetup()", null, ee);

            return false;
         }
      }

      public override bool GetGlobalPageSetup(string pName)
      {
         return base.GetGlobalPageSetup(pName);
      }

      /// <summary>
      /// Loads values from the section's Word PageSetup and records the orientation, paper size and
      /// dimensions for ResetSettings. An exception outside the guarded reads is logged and gives
      /// false.
      /// </summary>
      internal bool GetNativePageSetup(WordNativeDoc pWordNativeDoc, int pSection)
      {
         try
         {
            Microsoft.Office.Interop.Word.Application oApplication = (Microsoft.Office.Interop.Word.Application)pWordNativeDoc.Plugin.NativeApp;
            Microsoft.Office.Interop.Word._Document oDocument = pWordNativeDoc.WordDoc;
            PageSetup oPageSetup;

            if (pSection >= 1 && pSection <= oDocument.Sections.Count && oDocument.Sections.Count != 1)
               oPageSetup = oDocument.Sections[pSection].PageSetup;
            else
               oPageSetup = oDocument.PageSetup;


            // Letter portrait is the fallback when reading orientation or dimensions throws.
            m_iOrientation = 0;
            m_fPrinterPaperHeight = 792; // = 11 inches = 792 points
            m_fPrinterPaperLength = 612;

            // This can sometimes fail. Not sure why.
            try
            {
               m_iOrientation = (int)oPageSetup.Orientation;
               m_fPrinterPaperHeight = oPageSetup.PageHeight;
               m_fPrinterPaperLength = oPageSetup.PageWidth;
            }
            catch { }

            // Read outside the inner try, so a failure here goes to the outer handler and the
            // method returns false.
            m_iPrinterPaperSize = (int)oPageSetup.PaperSize;

            // PaperWidth is always the shorter side and orientation is kept separately: a
            // landscape page of 792 by 612 stores width 612, height 792 and PageOrientation "1".
            if (m_fPrinterPaperLength > m_fPrinterPaperHeight)
            {
               Set("PaperHeight", (double)(m_fPrinterPaperLength));
               Set("PaperWidth", (double)(m_fPrinterPaperHeight));
            }
            else
            {
               Set("PaperHeight", (double)(m_fPrinterPaperHeight));
               Set("PaperWidth", (double)(m_fPrinterPaperLength));
            }

            // Word's orientation becomes "0" for portrait or "1" for landscape; any other value is
            // logged and stored as portrait.
            switch ((WdOrientation)m_iOrientation)
            {
               case WdOrientation.wdOrientPortrait:
                  Set("PageOrientation", "0");
                  break;
               case WdOrientation.wdOrientLandscape:
                  Set("PageOrientation", "1");
                  break;
               default:
                  Set("PageOrientation", "0");
                  PushbuttonPub.log.Log("", "Error settings page orientation");
                  break;
            }


            // The flag is fixed at false, so the margins and gutter always come from Word or the
            // fallbacks below.
            bool bUseStandardMargins = false;

            Set("UseStandardMargins", bUseStandardMargins);

            if (bUseStandardMargins)
            {
               Set("PaperMarginTop", DEFAULT_PAPER_MARGIN_TOP);
               Set("PaperMarginBottom", DEFAULT_PAPER_MARGIN_BOTTOM);
               Set("PaperMarginLeft", DEFAULT_PAPER_MARGIN_LEFT);
               Set("PaperMarginRight", DEFAULT_PAPER_MARGIN_RIGHT);
               Set("PaperGutter", DEFAULT_PAPER_GUTTER);
               Set("PaperGutterPosition", DEFAULT_PAPER_GUTTER_POSITION);
            }
            else
            {
               string sPaperMarginTop = "72"; //.5 inches = 72 points
               string sPaperMarginBottom = "72";
               string sPaperMarginLeft = "90";
               string sPaperMarginRight = "90";
               string sPaperGutter = "0";

               // When using azure printing, we can't find the default printer.
               // It throws an exception about a print ticket.
               // If we get an exception, just use the defaults.
               try
               {
                  // Margins are formatted with PushbuttonPub.NFI so that the same number format is
                  // used when the strings are read back.
                  sPaperMarginTop = oPageSetup.TopMargin.ToString(PushbuttonPub.NFI);
                  sPaperMarginBottom = oPageSetup.BottomMargin.ToString(PushbuttonPub.NFI);
                  sPaperMarginLeft = oPageSetup.LeftMargin.ToString(PushbuttonPub.NFI);
                  sPaperMarginRight = oPageSetup.RightMargin.ToString(PushbuttonPub.NFI);
                  sPaperGutter = oPageSetup.Gutter.ToString(PushbuttonPub.NFI);
               }
               catch (Exception)
               {
                  // Defaults have been set.
               }

               Set("PaperMarginTop", sPaperMarginTop);
               Set("PaperMarginBottom", sPaperMarginBottom);
               Set("PaperMarginLeft", sPaperMarginLeft);
               Set("PaperMarginRight", sPaperMarginRight);
               Set("PaperGutter", sPaperGutter);

               WdGutterStyle gutterPos = WdGutterStyle.wdGutterPosLeft;
               try
               {
                  // The gutter position is read from the whole document's PageSetup, not from the
                  // chosen section.
                  gutterPos = pWordNativeDoc.WordDoc.PageSetup.GutterPos;
               }
               catch (Exception)
               {
                  // Default has been set.
               }

               switch (gutterPos)
               {
                  case WdGutterStyle.wdGutterPosLeft:
                     Set("PaperGutterPosition", DEFAULT_PAPER_GUTTER_POSITION);
                     break;
                  case WdGutterStyle.wdGutterPosRight:
                     Set("PaperGutterPosition", "Right");
                     break;
                  case WdGutterStyle.wdGutterPosTop:
                     Set("PaperGutterPosition", "Top");
                     break;
                  // An unknown position is stored as "Error"; SaveNativePageSetup matches no case
                  // for it and leaves Word's gutter position unchanged.
                  default:
                     Set("PaperGutterPosition", "Error");
                     PushbuttonPub.log.Log("", "Bad Gutter Position");
                     break;
               }
            }

            // After a native load, units, scale type and plot size type are always reset to 0:
            // inches, zoom to fit, and native size.
            Set("Units", "0");
            Set("PaperScaleType", "0");
            Set("PlotSizeType", DEFAULT_PLOT_SIZE_TYPE);

            return true;
         }
         catch (Exception ee)
         {
            PushbuttonPub.log.Err(CLASS_NAME + "WordPageSetupGetNativePageSetup()", null, ee);
            return false;
         }
      }

      /// <summary>
      /// Writes pKey's current value to the open registry key and skips null values. A failed write
      /// is ignored so that the remaining keys can still be saved.
      /// </summary>
      private void SaveSetting(string pKey)
      {
         string sValue = GetString(pKey);

         if (sValue != null)
         {
            try
            {
               m_oRegKey.SetValue(pKey, sValue);
            }
            catch (Exception)
            {
               ;//Do nothing so the rest of the values get saved.
            }
         }
      }

      #endregion // Functions - Private

   }
}
