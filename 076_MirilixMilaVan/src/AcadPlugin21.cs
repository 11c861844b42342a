using System.Collections.Generic;
using System.Linq;
using SelviDex;
using System;
using Microsoft.Win32;
using System.IO;
using ModernAcadApp = Mirilix.Interop.acad.AcadApplication;
using Mirilix.MilaVan.Interfaces21;
using Mirilix.Core.Registration;
using AcadDoc = Mirilix.Interop.acad.AcadDocument;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// Specifies AutoCAD Plugin Methods
    /// </summary>
    public class AcadPlugin21 : AcadPlugin
    {
        #region Constants

        /// <summary>
        /// The plugin version number
        /// </summary>
        private const String PLUGIN_VERSION = "21";

        /// <summary>
        /// The version number
        /// </summary>
        private const Double VERSION_NUMBER = 21;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the dwf printer.
        /// </summary>
        /// <value>
        /// The name of the dwf printer.
        /// </value>
        internal override string DWFPrinterName
        {
            get { return "Mirilix DWF10.pc3"; }
        }
        /// <summary>
        /// Gets the maximum version string.  This property has the plugin note an upper bound on what version it can process [% of 1.0]
        /// </summary>
        /// <value>The maximum version.</value>
        internal override Double MaxVersion
        {
            // Covers one release step: versions from 21 up to 22 belong to this plugin.
            get { return this.MinVersion + 1; }
        }

        /// <summary>
        /// Gets the minimum version string.   This property has the plugin note a lower bound on what version it can process [% of 1.0]
        /// </summary>
        /// <value>The minimum version.</value>
        internal override Double MinVersion
        {
            get { return AcadPlugin21.VERSION_NUMBER; }
        }

        /// <summary>
        /// Gets the version string that AutoCAD will have for this plugin.  This is the version often appended to the end of the AcAxDocManager.xx.x, AutoCAD.Application.xx declarations etc.
        /// </summary>
        /// <value>The acad plugin version.</value>
        internal override string AcadPluginVersion
        {
            // Appended to COM ProgIDs, so "21" builds "AcSmComponents.AcSmSheetSetMgr.21" in
            // ProcessComplexFileTypeHelper.
            get { return AcadPlugin21.PLUGIN_VERSION; }
        }

        /// <summary>
        /// Gets the pc3 printer PS high.
        /// </summary>
        /// <value>
        /// The pc3 PS printer high.
        /// </value>
        internal override string PC3_PS_PRINTER_HIGH
        {
            get { return AcadPageSetup21.PC3_PS_PRINTER_HIGH; }
        }

        /// <summary>
        /// Gets the pc3 ps printer medium
        /// </summary>
        /// <value>
        /// The pc3 ps printer medium.
        /// </value>
        internal override string PC3_PS_PRINTER_MED
        {
            get { return AcadPageSetup21.PC3_PS_PRINTER_MED; }
        }

        /// <summary>
        /// Gets the pc3 pdf printer high.
        /// </summary>
        /// <value>
        /// The pc3 pdf printer high.
        /// </value>
        internal override string PC3_PDF_PRINTER_HIGH
        {
            get { return AcadPageSetup21.PC3_PDF_PRINTER_HIGH; }
        }

        /// <summary>
        /// Gets the pc3 pdf printer medium.
        /// </summary>
        /// <value>
        /// The pc3 pdf printer of medium resolution.
        /// </value>
        internal override string PC3_PDF_PRINTER_MED
        {
            get { return AcadPageSetup21.PC3_PDF_PRINTER_MED; }
        }

        /// <summary>
        /// Gets the revision prefix.
        /// </summary>
        /// <value>
        /// The revision prefix.
        /// </value>
        internal override string RevisionPrefix
        {
            get { return "R21."; }
        }

        /// <summary>
        /// Gets the version number for this plugin.
        /// </summary>
        /// <value>The version number for the plugin.</value>
        internal override double VersionNumber
        {
            get { return AcadPlugin21.VERSION_NUMBER; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a plugin for acad 21
        /// </summary>
        public AcadPlugin21(HashSet<ProductCodeEnum> pProductCodes)
            : base(pProductCodes)
        {
            // The scale converter is set up once per plugin; AvailablePageScales and
            // ScaleConverter both read this same instance.
            m_oScaleConverter = new Autocad21ScaleConverter();
        }
        #endregion

        public override int GetProductYear()
        {
            return 2017;
        }

        /// <summary>
        /// Creates the native document.
        /// </summary>
        protected override ANativeDoc CreateNativeDoc()
        {
            return new AcadNativeDoc21(this);
        }

        /// <summary>
        /// Creates the acad conversion settings.
        /// </summary>
        internal override AcadConversionSettings CreateAcadConversionSettings()
        {
            return new AcadConversionSettings21();
        }

        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup21();
        }

        internal override void SetupVariables(AcadDoc acadDoc)
        {
            // SetVar fills sVal through its ref parameter, and that result is what OpenPartial
            // keeps, not the 0 passed in.
            Int16 sVal = 0;
            // Open a drawing partially, reducing open time for large drawings open in AutoCAD. This variable was introduced with AutoCAD 2006
            SetVar(acadDoc, AcadPlugin.KEY_OPENPARTIAL, (Int16)0, ref sVal);//Variable options: variable = 0, all geometry is loaded
            //                                                                                          = 1, the first 25 K of the drawing file is loaded, enough
            //                                                                                          to get the display list information and enough drawing
            //                                                                                          history to correctly report drawing size.

            this.OpenPartial = sVal;
        }

        /// <summary>
        /// Determines whether [is PS printer exists] [the specified folder].
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <returns>true  if the files are found otherwise false</returns>

        internal override bool PsPrinterExists(String folder)
        {
            //Investigate in the user printer config directory
            if (base.PsPrinterExists(folder) != true && System.IO.File.Exists(folder + @"\ps12.hdi") != true)
                return false;

            // Reached when either the base check or ps12.hdi in the folder finds the PostScript
            // driver; only when both miss is the printer missing.
            return true;
        }

        /// <summary>
        /// Resets the preferred settings.
        /// </summary>
        internal override bool ResetPrefs()
        {
            // Always reports success, so callers treat the reset as done for this release.
            return true;
        }

        private IScaleConverter m_oScaleConverter;

        public override List<string> AvailablePageScales
        {
            get
            {
                return this.m_oScaleConverter.AvailablePageScales;
            }
        }

        public override IScaleConverter ScaleConverter
        {
            get
            {
                return this.m_oScaleConverter;
            }
        }
        internal override List<ComplexFileData> ProcessComplexFileTypeHelper(string filename)
        {
            List<ComplexFileData> sheetSetFiles = new List<ComplexFileData>();

            try
            {
                // If the ProgID is not registered, the type comes back null, CreateInstance
                // throws, and the outer catch logs it and returns the empty list.
                Type acSmSheetSetMgrType = Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr." + AcadPluginVersion);
                // The "as" cast gives null if the COM object lacks this interface; the next call
                // then throws into the outer catch.
                Interfaces21.IAcSmSheetSetMgr acsret = Activator.CreateInstance(acSmSheetSetMgrType) as Interfaces21.IAcSmSheetSetMgr;

                //Interface: IAcSmSheetSetMgr
                //Description: Returns an AcSmDatabase object.
                //Params: [in]	A path to an existing .dst file.
                //Retuns: AcSmDatabase (This interface provides some methods to work with a sheet set database. For example: Get a sheetset, lock a sheetset, and save changes to a sheetset database.)
                Interfaces21.AcSmDatabase acSmDatabase = null;
                bool bOpenedHere = false;

                try
                {
                    // A sheet set already open in AutoCAD is reused first; a failure here is only
                    // logged so opening from disk is still tried.
                    acSmDatabase = acsret.FindOpenDatabase(filename);
                }
                catch (Exception ex) { PushbuttonPub.log.Err(null, null, ex); }

                try
                {
                    // Opening from disk is tried only when no open database was found.
                    if (acSmDatabase == null)
                    {
                        //As of 2016 we need to open the database for non-exclusive access via IAcSmSheetSetMgr::OpenDatabase
                        acSmDatabase = acsret.OpenDatabase(filename, false);
                        bOpenedHere = acSmDatabase != null;
                    }
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, null, ex);
                    // A database that cannot be opened gives an empty list rather than an
                    // exception.
                    return new List<ComplexFileData>();
                }

                try
                {
                    //Ask for the database sheetset so we can iterate
                    var sheetset = acSmDatabase.GetSheetSet();

                    //Iterate over hierarchies
                    this.ProcessEnumerator(sheetset.GetSheetEnumerator(), sheetSetFiles, String.Empty);
                }
                finally
                {
                    // A database opened from disk here is closed through the manager.
                    if (bOpenedHere)
                        acsret.Close(acSmDatabase);
                }


            }
            catch (Exception ex)
            {
                SDK.PushbuttonPub.log.Err(@"MilaVan.AcadPlugin.21.ProcessComplexFileTypeHelper",
                                               null,
                                               ex);
            }
            // Even after a failure part way through, whatever entries were gathered before it are
            // still returned.
            return sheetSetFiles;
        }

        /// <summary>
        /// Processes the enumerator.
        /// </summary>
        /// <param name="iter">The iter.</param>
        private void ProcessEnumerator(IAcSmEnumComponent iter, List<ComplexFileData> sheetSetFiles, String pSubset)
        {
            // Next() returns null at the end, which stops the loop; the same method recurses for
            // nested subsets.
            for (IAcSmComponent subItem = iter.Next(); subItem != null; subItem = iter.Next())
            {
                String sType = subItem.GetTypeName();
                switch (sType)
                {
                    //Faster to use the actual instances than with dynamic calls
                    case "AcSmSubset":
                        {
                            try
                            {
                                // A failure on one subset is logged so the remaining items at
                                // this level are still listed.
                                Interfaces21.AcSmSubset cSubset = (Interfaces21.AcSmSubset)subItem;
                                String cSubsetName = cSubset.GetName();
                                //We need to solve the following problem.  If you have a sheet selection conflict in your sheetset.  Autocad will
                                //not write that sheet selection to your DST.  However, the selection subset output item still exists.  This leads to errors in publishing
                                //because we are likely writing an empty subset set (this subset has no sheet children) to a PDF.  Better we should just write this 
                                //empty subset to a Mirilix subset.
                                //http://www.autodesk.com/techpubs/autocad/acad2008/wwhelp/wwhimpl/common/html/wwhelp.htm?context=ACD_ug&file=GUID-C0E60F2D-8D39-42B9-8D64-A97501E68548.htm
                                //If you open a sheet set DST in Autocad and publish it you might notice that any sheet selection subsets which have a conflict won't get written.
                                //The other interesting factor is any sheets which did get inserted into those selection sets are completely gone from the DST altogether.  They vanish right away
                                //once sheet selection has a conflict.
                                if (cSubset.GetOverrideSheetPublish())
                                {
                                    //Continue & drop off
                                }
                                else
                                {
                                    // Only named subsets are descended into; their name becomes
                                    // the Category of every entry below them.
                                    if (!String.IsNullOrEmpty(cSubsetName))
                                    {
                                        IAcSmEnumComponent SubsetIter = cSubset.GetSheetEnumerator();
                                        ProcessEnumerator(SubsetIter, sheetSetFiles, cSubsetName);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                SDK.PushbuttonPub.log.Err(@"MilaVan.AcadPlugin.21.ProcessEnumerator", null, ex);
                            }
                            break;
                        }
                    case "AcSmSheet":
                        {
                            try
                            {
                                // A sheet that throws here, such as one without a layout, is
                                // logged and skipped.
                                Interfaces21.IAcSmSheet cSet = (Interfaces21.IAcSmSheet)subItem;
                                String cSetName = cSet.GetName();

                                // Make sure the layout and file name are actually filled in
                                String cSetLayoutName = cSet.GetLayout().GetName();
                                String cSetFileName = cSet.GetLayout().GetFileName();
                                String cSetHyperLink = cSetName + " (" + cSetFileName + ")";

                                // Sheets flagged do-not-plot are left out of the list.
                                if (cSet.GetDoNotPlot())
                                {
                                    //Continue & drop off
                                }
                                else
                                {
                                    if (!String.IsNullOrEmpty(cSetName))
                                    {

                                        // The subset name passed down from the parent becomes the
                                        // category; top-level sheets get an empty category.
                                        ComplexFileData complexFile = CreateComplexFileData(cSetFileName, pSubset, cSetLayoutName);
                                        sheetSetFiles.Add(complexFile);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                SDK.PushbuttonPub.log.Err(@"MilaVan.AcadPlugin.21.ProcessEnumerator", null, ex);
                            }
                            break;
                        }
                    case "AcSmFileReference":
                        {
                            // Unlike the sheet and subset cases this cast has no try, so a failure
                            // ends the loop and reaches the outer catch.
                            Interfaces21.AcSmFileReference cRef = (Interfaces21.AcSmFileReference)subItem;
                            ComplexFileData complexFile = CreateComplexFileData(cRef.GetFileName(), pSubset);
                            sheetSetFiles.Add(complexFile);
                            break;
                        }
                    case "AcSmAcDbLayoutReference":
                        {
                            Interfaces21.AcSmAcDbLayoutReference cRef = (Interfaces21.AcSmAcDbLayoutReference)subItem;
                            // The layout reference file name is stored as the file name, and its
                            // name as the layout.
                            ComplexFileData complexFile = CreateComplexFileData(cRef.GetFileName(), pSubset, cRef.GetName());
                            sheetSetFiles.Add(complexFile);
                            break;
                        }
                    default:
                        // Unknown component types are only logged and skipped.
                        SDK.PushbuttonPub.log.Log(@"MilaVan.AcadPlugin.21.ProcessEnumerator",
                                               "Default case: " + sType);
                        break;
                }
            }
        }

        /// <summary>
        /// Every entry built here is marked with origin "DST"; the layout defaults to an empty
        /// string when not given.
        /// </summary>
        private static ComplexFileData CreateComplexFileData(String pFileName, String pSubset, String pLayoutName = "")
        {
            ComplexFileData cfd = new ComplexFileData()
            {
                Filename = pFileName,
                Layout = pLayoutName,
                Category = pSubset,
                Origin = "DST"
            };
            return cfd;
        }
    }

    /// <summary>
    /// Holds the list of page scales plus maps between each scale text and its index. The strings
    /// must match exactly in all three collections, spacing included, such as "\"1/8\" = 1'-0\""
    /// with a space before "=".
    /// </summary>
    internal class Autocad21ScaleConverter : IScaleConverter
    {
        private List<String> m_oPageScales;
        private Dictionary<String, int> m_oScaleToIndex;
        private Dictionary<int, String> m_oIndexToScale;

        public Autocad21ScaleConverter()
        {
            this.m_oPageScales = new List<string>();
            // Position 0 is the custom entry, which is also where unknown scales and indexes fall
            // back.
            this.m_oPageScales.Add(MilaVan.Properties.Resources.StrCustom);
            this.m_oPageScales.Add("\"1/128\"= 1'-0\"");
            this.m_oPageScales.Add("\"1/64\"= 1'-0\"");
            this.m_oPageScales.Add("\"1/32\"= 1'-0\"");
            this.m_oPageScales.Add("\"1/16\"= 1'-0\"");
            this.m_oPageScales.Add("\"3/32\"= 1'-0\"");
            this.m_oPageScales.Add("\"1/8\" = 1'-0\"");
            this.m_oPageScales.Add("\"3/16\"= 1'-0\"");
            this.m_oPageScales.Add("\"1/4\" = 1'-0\"");
            this.m_oPageScales.Add("\"3/8\" = 1'-0\"");
            this.m_oPageScales.Add("\"1/2\" = 1'-0\"");
            this.m_oPageScales.Add("\"3/4\" = 1'-0\"");
            this.m_oPageScales.Add("\"1\"= 1'-0\"");
            // The list position is not the index: this scale sits 13th in the list but maps to
            // index 34.
            this.m_oPageScales.Add("\"1-1/2\"=1'-0\"");
            this.m_oPageScales.Add("\"3\"= 1'-0\"");
            this.m_oPageScales.Add("\"6\"= 1'-0\"");
            this.m_oPageScales.Add("1'= 1'-0\"");
            this.m_oPageScales.Add("1:1");
            this.m_oPageScales.Add("1:2");
            this.m_oPageScales.Add("1:4");
            this.m_oPageScales.Add("1:8");
            this.m_oPageScales.Add("1:10");
            this.m_oPageScales.Add("1:16");
            this.m_oPageScales.Add("1:20");
            this.m_oPageScales.Add("1:30");
            this.m_oPageScales.Add("1:40");
            this.m_oPageScales.Add("1:50");
            this.m_oPageScales.Add("1:100");
            this.m_oPageScales.Add("2:1");
            this.m_oPageScales.Add("4:1");
            this.m_oPageScales.Add("8:1");
            this.m_oPageScales.Add("10:1");
            this.m_oPageScales.Add("100:1");
            //Create dictionary of values
            this.m_oScaleToIndex = new Dictionary<string, int>();
            this.m_oScaleToIndex.Add(MilaVan.Properties.Resources.StrCustom, 0);
            this.m_oScaleToIndex.Add("\"1/128\"= 1'-0\"", 1);
            this.m_oScaleToIndex.Add("\"1/64\"= 1'-0\"", 2);
            this.m_oScaleToIndex.Add("\"1/32\"= 1'-0\"", 3);
            this.m_oScaleToIndex.Add("\"1/16\"= 1'-0\"", 4);
            this.m_oScaleToIndex.Add("\"3/32\"= 1'-0\"", 5);
            this.m_oScaleToIndex.Add("\"1/8\" = 1'-0\"", 6);
            this.m_oScaleToIndex.Add("\"3/16\"= 1'-0\"", 7);
            this.m_oScaleToIndex.Add("\"1/4\" = 1'-0\"", 8);
            this.m_oScaleToIndex.Add("\"3/8\" = 1'-0\"", 9);
            this.m_oScaleToIndex.Add("\"1/2\" = 1'-0\"", 10);
            this.m_oScaleToIndex.Add("\"3/4\" = 1'-0\"", 11);
            this.m_oScaleToIndex.Add("\"1\"= 1'-0\"", 12);
            // Indexes skip 19 and 33, and this entry takes 34 out of order; keep both dictionaries
            // in step when editing.
            this.m_oScaleToIndex.Add("\"1-1/2\"=1'-0\"", 34);
            this.m_oScaleToIndex.Add("\"3\"= 1'-0\"", 13);
            this.m_oScaleToIndex.Add("\"6\"= 1'-0\"", 14);
            this.m_oScaleToIndex.Add("1'= 1'-0\"", 15);
            this.m_oScaleToIndex.Add("1:1", 16);
            this.m_oScaleToIndex.Add("1:2", 17);
            this.m_oScaleToIndex.Add("1:4", 18);
            // Index 19 is never used, so 1:8 maps to 20.
            this.m_oScaleToIndex.Add("1:8", 20);
            this.m_oScaleToIndex.Add("1:10", 21);
            this.m_oScaleToIndex.Add("1:16", 22);
            this.m_oScaleToIndex.Add("1:20", 23);
            this.m_oScaleToIndex.Add("1:30", 24);
            this.m_oScaleToIndex.Add("1:40", 25);
            this.m_oScaleToIndex.Add("1:50", 26);
            this.m_oScaleToIndex.Add("1:100", 27);
            this.m_oScaleToIndex.Add("2:1", 28);
            this.m_oScaleToIndex.Add("4:1", 29);
            this.m_oScaleToIndex.Add("8:1", 30);
            this.m_oScaleToIndex.Add("10:1", 31);
            this.m_oScaleToIndex.Add("100:1", 32);
            this.m_oIndexToScale = new Dictionary<int, string>();
            this.m_oIndexToScale.Add(0, MilaVan.Properties.Resources.StrCustom);
            this.m_oIndexToScale.Add(1, "\"1/128\"= 1'-0\"");
            this.m_oIndexToScale.Add(2, "\"1/64\"= 1'-0\"");
            this.m_oIndexToScale.Add(3, "\"1/32\"= 1'-0\"");
            this.m_oIndexToScale.Add(4, "\"1/16\"= 1'-0\"");
            this.m_oIndexToScale.Add(5, "\"3/32\"= 1'-0\"");
            this.m_oIndexToScale.Add(6, "\"1/8\" = 1'-0\"");
            this.m_oIndexToScale.Add(7, "\"3/16\"= 1'-0\"");
            this.m_oIndexToScale.Add(8, "\"1/4\" = 1'-0\"");
            this.m_oIndexToScale.Add(9, "\"3/8\" = 1'-0\"");
            this.m_oIndexToScale.Add(10, "\"1/2\" = 1'-0\"");
            this.m_oIndexToScale.Add(11, "\"3/4\" = 1'-0\"");
            this.m_oIndexToScale.Add(12, "\"1\"= 1'-0\"");
            this.m_oIndexToScale.Add(34, "\"1-1/2\"=1'-0\"");
            this.m_oIndexToScale.Add(13, "\"3\"= 1'-0\"");
            this.m_oIndexToScale.Add(14, "\"6\"= 1'-0\"");
            this.m_oIndexToScale.Add(15, "1'= 1'-0\"");
            this.m_oIndexToScale.Add(16, "1:1");
            this.m_oIndexToScale.Add(17, "1:2");
            this.m_oIndexToScale.Add(18, "1:4");
            this.m_oIndexToScale.Add(20, "1:8");
            this.m_oIndexToScale.Add(21, "1:10");
            this.m_oIndexToScale.Add(22, "1:16");
            this.m_oIndexToScale.Add(23, "1:20");
            this.m_oIndexToScale.Add(24, "1:30");
            this.m_oIndexToScale.Add(25, "1:40");
            this.m_oIndexToScale.Add(26, "1:50");
            this.m_oIndexToScale.Add(27, "1:100");
            this.m_oIndexToScale.Add(28, "2:1");
            this.m_oIndexToScale.Add(29, "4:1");
            this.m_oIndexToScale.Add(30, "8:1");
            this.m_oIndexToScale.Add(31, "10:1");
            this.m_oIndexToScale.Add(32, "100:1");
        }

        public List<string> AvailablePageScales
        {
            get
            {
                return this.m_oPageScales;
            }
        }

        public int GetScaleIndex(string pScale)
        {
            int iIndex = 0;
            // An unknown scale string gives 0, the custom entry, rather than an error.
            if (!this.m_oScaleToIndex.TryGetValue(pScale, out iIndex))
                return 0;

            return iIndex;
        }

        public string GetScale(int pIndex)
        {
            string sScale = string.Empty;
            // An unknown index gives an empty string rather than an error.
            if (!this.m_oIndexToScale.TryGetValue(pIndex, out sScale))
                return string.Empty;

            return sScale;
        }
    }
}
