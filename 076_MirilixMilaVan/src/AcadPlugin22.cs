using System.Collections.Generic;
using System.Linq;
using SelviDex;
using System;
using Microsoft.Win32;
using System.IO;
using ModernAcadApp = Mirilix.Interop.acad.AcadApplication;
using Mirilix.MilaVan.Interfaces22;
using Mirilix.Core.Registration;
using AcadDoc = Mirilix.Interop.acad.AcadDocument;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// Specifies AutoCAD Plugin Methods
    /// </summary>
    public class AcadPlugin22 : AcadPlugin
    {
        #region Constants

        /// <summary>
        /// The plugin version number
        /// </summary>
        private const String PLUGIN_VERSION = "22";

        /// <summary>
        /// The version number
        /// </summary>
        private const Double VERSION_NUMBER = 22;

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
            // Covers one release step: versions from 22 up to 23 belong to this plugin.
            get { return this.MinVersion + 1; }
        }

        /// <summary>
        /// Gets the minimum version string.   This property has the plugin note a lower bound on what version it can process [% of 1.0]
        /// </summary>
        /// <value>The minimum version.</value>
        internal override Double MinVersion
        {
            get { return AcadPlugin22.VERSION_NUMBER; }
        }

        /// <summary>
        /// Gets the version string that AutoCAD will have for this plugin.  This is the version often appended to the end of the AcAxDocManager.xx.x, AutoCAD.Application.xx declarations etc.
        /// </summary>
        /// <value>The acad plugin version.</value>
        internal override string AcadPluginVersion
        {
            // Appended to COM ProgIDs, so "22" builds "AcSmComponents.AcSmSheetSetMgr.22".
            get { return AcadPlugin22.PLUGIN_VERSION; }
        }

        /// <summary>
        /// Gets the pc3 printer PS high.
        /// </summary>
        /// <value>
        /// The pc3 PS printer high.
        /// </value>
        internal override string PC3_PS_PRINTER_HIGH
        {
            get { return AcadPageSetup22.PC3_PS_PRINTER_HIGH; }
        }

        /// <summary>
        /// Gets the pc3 ps printer medium
        /// </summary>
        /// <value>
        /// The pc3 ps printer medium.
        /// </value>
        internal override string PC3_PS_PRINTER_MED
        {
            get { return AcadPageSetup22.PC3_PS_PRINTER_MED; }
        }

        /// <summary>
        /// Gets the pc3 pdf printer high.
        /// </summary>
        /// <value>
        /// The pc3 pdf printer high.
        /// </value>
        internal override string PC3_PDF_PRINTER_HIGH
        {
            get { return AcadPageSetup22.PC3_PDF_PRINTER_HIGH; }
        }

        /// <summary>
        /// Gets the pc3 pdf printer medium.
        /// </summary>
        /// <value>
        /// The pc3 pdf printer of medium resolution.
        /// </value>
        internal override string PC3_PDF_PRINTER_MED
        {
            get { return AcadPageSetup22.PC3_PDF_PRINTER_MED; }
        }

        /// <summary>
        /// Gets the revision prefix.
        /// </summary>
        /// <value>
        /// The revision prefix.
        /// </value>
        internal override string RevisionPrefix
        {
            get { return "R22."; }
        }

        /// <summary>
        /// Gets the version number for this plugin.
        /// </summary>
        /// <value>The version number for the plugin.</value>
        internal override double VersionNumber
        {
            get { return AcadPlugin22.VERSION_NUMBER; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a plugin for acad 22
        /// </summary>
        public AcadPlugin22(HashSet<ProductCodeEnum> pProductCodes)
            : base(pProductCodes)
        {
            // Autocad22ScaleConverter is used here; its setup must stay in step with the lists in
            // the 21 converter.
            m_oScaleConverter = new Autocad21ScaleConverter();
        }
        #endregion

        public override int GetProductYear()
        {
            return 2018;
        }

        /// <summary>
        /// Creates the native document.
        /// </summary>
        protected override ANativeDoc CreateNativeDoc()
        {
            return new AcadNativeDoc22(this);
        }

        /// <summary>
        /// Creates the acad conversion settings.
        /// </summary>
        internal override AcadConversionSettings CreateAcadConversionSettings()
        {
            return new AcadConversionSettings22();
        }

        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup22();
        }

        internal override void SetupVariables(AcadDoc acadDoc)
        {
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

            // Reached when either the base check or ps12.hdi finds the PostScript driver.
            return true;
        }

        /// <summary>
        /// Resets the preferred settings.
        /// </summary>
        internal override bool ResetPrefs()
        {
            // Always reports success for this release.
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
                // An unregistered ProgID yields a null type; CreateInstance then throws into the
                // outer catch.
                Type acSmSheetSetMgrType = Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr." + AcadPluginVersion);
                Interfaces22.IAcSmSheetSetMgr acsret = Activator.CreateInstance(acSmSheetSetMgrType) as Interfaces22.IAcSmSheetSetMgr;

                //Interface: IAcSmSheetSetMgr
                //Description: Returns an AcSmDatabase object.
                //Params: [in]	A path to an existing .dst file.
                //Retuns: AcSmDatabase (This interface provides some methods to work with a sheet set database. For example: Get a sheetset, lock a sheetset, and save changes to a sheetset database.)
                Interfaces22.AcSmDatabase acSmDatabase = null;
                bool bOpenedHere = false;

                try
                {
                    // A sheet set already open in AutoCAD is reused first; a failure here is only
                    // logged.
                    acSmDatabase = acsret.FindOpenDatabase(filename);
                }
                catch (Exception ex) { PushbuttonPub.log.Err(null, null, ex); }

                try
                {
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
                    // A database that cannot be opened gives an empty list.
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
                SDK.PushbuttonPub.log.Err(@"MilaVan.AcadPlugin.22.ProcessComplexFileTypeHelper",
                                               null,
                                               ex);
            }
            // Entries gathered before a failure are still returned.
            return sheetSetFiles;
        }

        /// <summary>
        /// Processes the enumerator.
        /// </summary>
        /// <param name="iter">The iter.</param>
        private void ProcessEnumerator(IAcSmEnumComponent iter, List<ComplexFileData> sheetSetFiles, String pSubset)
        {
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
                                Interfaces22.AcSmSubset cSubset = (Interfaces22.AcSmSubset)subItem;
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
                                    // the Category below them.
                                    if (!String.IsNullOrEmpty(cSubsetName))
                                    {
                                        IAcSmEnumComponent SubsetIter = cSubset.GetSheetEnumerator();
                                        ProcessEnumerator(SubsetIter, sheetSetFiles, cSubsetName);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                SDK.PushbuttonPub.log.Err(@"MilaVan.AcadPlugin.22.ProcessEnumerator", null, ex);
                            }
                            break;
                        }
                    case "AcSmSheet":
                        {
                            try
                            {
                                Interfaces22.IAcSmSheet cSet = (Interfaces22.IAcSmSheet)subItem;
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

                                        ComplexFileData complexFile = CreateComplexFileData(cSetFileName, pSubset, cSetLayoutName);
                                        sheetSetFiles.Add(complexFile);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                SDK.PushbuttonPub.log.Err(@"MilaVan.AcadPlugin.22.ProcessEnumerator", null, ex);
                            }
                            break;
                        }
                    case "AcSmFileReference":
                        {
                            // This cast has no try, so a failure ends the loop and reaches the
                            // outer catch.
                            Interfaces22.AcSmFileReference cRef = (Interfaces22.AcSmFileReference)subItem;
                            ComplexFileData complexFile = CreateComplexFileData(cRef.GetFileName(), pSubset);
                            sheetSetFiles.Add(complexFile);
                            break;
                        }
                    case "AcSmAcDbLayoutReference":
                        {
                            Interfaces22.AcSmAcDbLayoutReference cRef = (Interfaces22.AcSmAcDbLayoutReference)subItem;
                            // The layout reference file name is stored as the file name, and its
                            // name as the layout.
                            ComplexFileData complexFile = CreateComplexFileData(cRef.GetFileName(), pSubset, cRef.GetName());
                            sheetSetFiles.Add(complexFile);
                            break;
                        }
                    default:
                        SDK.PushbuttonPub.log.Log(@"MilaVan.AcadPlugin.22.ProcessEnumerator",
                                               "Default case: " + sType);
                        break;
                }
            }
        }

        /// <summary>
        /// Every entry is marked with origin "DST"; the layout defaults to an empty string.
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
}
