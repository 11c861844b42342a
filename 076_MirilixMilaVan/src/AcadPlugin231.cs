/*
 * Implements the version 23.1 plugin with the same structure as AcadPlugin23, but uses version
 * 23.1, product year 2020 and the 231 document, conversion settings, page setup and scale
 * converter. ProcessComplexFileTypeHelper reads a sheet set through the COM sheet set manager,
 * reusing an open database or opening and later closing one. ProcessEnumerator then collects
 * sheets, file references and layout references depth-first into ComplexFileData entries tagged
 * with Origin "DST".
 */
using System.Collections.Generic;
using System.IO;
using Mirilix.MilaVan.Interfaces231;
using Mirilix.Interop.acad;
using SelviDex;
using Mirilix.Plugin.Localization;

namespace Mirilix.MilaVan
{
    public class AcadPlugin231 : AcadPlugin
    {
        /// <summary>
        /// Returned by AcadPluginVersion, but the sheet set manager ProgID below does not use it
        /// and keeps the fixed suffix 23.
        /// </summary>
        private const string PLUGIN_VERSION = "231";

        /// <summary>
        /// MinVersion and VersionNumber return 23.1 and MaxVersion returns 24.1, while
        /// RevisionPrefix stays "R23." as in AcadPlugin23.
        /// </summary>
        private const double VERSION_NUMBER = 23.1;

        /// <summary>
        /// Built once in the constructor; both scale properties return it, so page scales and index
        /// lookups come from the Autocad231ScaleConverter tables.
        /// </summary>
        private IScaleConverter m_oScaleConverter;

        public AcadPlugin231()
        {
            m_oScaleConverter = new Autocad231ScaleConverter();
        }

        internal override string DWFPrinterName { get { return "Mirilix DWF10.pc3"; } }
        internal override double MaxVersion { get { return MinVersion + 1; } }
        internal override double MinVersion { get { return VERSION_NUMBER; } }

        internal override string AcadPluginVersion
        {
            get { return PLUGIN_VERSION; }
        }

        /// <summary>
        /// Same four names as AcadPlugin23 and the AcadPageSetup23 constants, written again here as
        /// literals.
        /// </summary>
        internal override string PC3_PS_PRINTER_HIGH { get { return "Mirilix PS10 HighRes.pc3"; } }
        internal override string PC3_PS_PRINTER_MED { get { return "Mirilix PS10 MidRes.pc3"; } }
        internal override string PC3_PDF_PRINTER_HIGH { get { return "Mirilix PDF10 Printer HighRes.pc3"; } }
        internal override string PC3_PDF_PRINTER_MED { get { return "Mirilix PDF10 Printer MidRes.pc3"; } }

        internal override string RevisionPrefix
        {
            get
            {
                return "R23.";
            }
        }

        internal override double VersionNumber
        {
            get
            {
                return VERSION_NUMBER;
            }
        }

        /// <summary>
        /// This year, 2020, is one of the few values that differ from AcadPlugin23, which returns
        /// 2019.
        /// </summary>
        public override int GetProductYear()
        {
            return 2020;
        }

        protected override ANativeDoc CreateNativeDoc()
        {
            return new AcadNativeDoc231(this);
        }

        internal override AcadConversionSettings CreateAcadConversionSettings()
        {
            return new AcadConversionSettings231();
        }

        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup231();
        }

        internal override void SetupVariables(AcadDocument acadDoc)
        {
            // Set the variables only if its the first time.
            // This is to avoid writing to the same variable in each startup.

            #region OpenPartial

            short openPartial = 0;
            // Passes 0 as the wanted value; OpenPartial receives whatever SetVar leaves in
            // openPartial, which starts at 0.
            SetVar(acadDoc, KEY_OPENPARTIAL, (short)0, ref openPartial);

            // Assign the static variable to the desired value
            OpenPartial = openPartial;

            #endregion
        }

        /// <summary>
        /// True if a ps printer exists in the current Mirilix user folder (C:\users\username\AppData\Roaming)
        /// </summary>
        internal override bool PsPrinterExists(string folder)
        {
            // The base check comes first; if it fails, only folder + "\ps12.hdi" is tested, with
            // no other file names tried.
            if (base.PsPrinterExists(folder) || File.Exists(folder + "\\ps12.hdi"))
            {
                return true;
            }
            return false;
        }

        internal override bool ResetPrefs()
        {
            // Always reports success without doing anything.
            return true;
        }

        public override List<string> AvailablePageScales
        {
            get
            {
                return m_oScaleConverter.AvailablePageScales;
            }
        }
        public override IScaleConverter ScaleConverter
        {
            get
            {
                return m_oScaleConverter;
            }
        }
        /// <summary>
        /// Helper function for our AcadPlugin.ProcessComplexFileType, used to
        /// detect if a .dst was recognized as a sheet set and if so to find all the child sheets
        /// and put them into the fileData. Only call for complex file types i.e. .DST with File Format of "DST"
        /// </summary>
        internal override List<ComplexFileData> ProcessComplexFileTypeHelper(string filename)
        {
            // Kept outside the outer try so a later failure still returns the partial list.
            List<ComplexFileData> sheetSetFiles = new List<ComplexFileData>();
            try
            {
                // Uses a fixed ProgID ending in .23 rather than one built from AcadPluginVersion,
                // so this plugin requests the same sheet set manager class as AcadPlugin23.
                System.Type acSmSheetSetMgrType = System.Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr.23");
                // If the ProgID is not registered, CreateInstance receives null and throws, ending
                // in the outer catch with an empty list.
                IAcSmSheetSetMgr sheetSetMgr = System.Activator.CreateInstance(acSmSheetSetMgrType) as IAcSmSheetSetMgr;
                AcSmDatabase acSmDatabase = null;
                // Set only when OpenDatabase succeeds, so that the finally block closes a database
                // only if this method opened it.
                bool openedHere = false;
                try
                {
                    acSmDatabase = sheetSetMgr.FindOpenDatabase(filename);
                }
                catch (System.Exception e)
                {
                    // Failure is only logged; with acSmDatabase still null, the next block opens
                    // the file.
                    PushbuttonPub.log.Err(null, null, e);
                }
                try
                {
                    if (acSmDatabase == null)
                    {
                        //forOpenFiles is set to false. This doesn't matter to our implementation, as we'll only open new databases
                        acSmDatabase = sheetSetMgr.OpenDatabase(filename, false);
                        openedHere = true;
                    }
                }
                catch (System.Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
                    // Nothing has been collected yet, so a new empty list equals sheetSetFiles
                    // here.
                    return new List<ComplexFileData>();
                }

                try
                {
                    AcSmSheetSet sheetSet = acSmDatabase.GetSheetSet();
                    // The empty string becomes Category for top-level components.
                    ProcessEnumerator(sheetSet.GetSheetEnumerator(), sheetSetFiles, string.Empty);
                }
                finally
                {
                    // Closes even if enumeration threw; that exception then goes to the outer
                    // catch.
                    if (openedHere)
                    {
                        sheetSetMgr.Close(acSmDatabase);
                    }
                }
            }
            catch (System.Exception e)
            {
                PushbuttonPub.log.Err("MilaVan.AcadPlugin.231.ProcessComplexFileTypeHelper", null, e);
            }

            return sheetSetFiles;
        }

        /// <summary>
        /// Stops when Next returns null; each nested subset is walked by a recursive call before
        /// the loop moves on.
        /// </summary>
        private void ProcessEnumerator(IAcSmEnumComponent iter, List<ComplexFileData> sheetSetFiles, string pSubset)
        {
            for (IAcSmComponent comp = iter.Next(); comp != null; comp = iter.Next())
            {
                string compType = comp.GetTypeName();
                switch (compType)
                {
                    case "AcSmSubset":
                        try
                        {
                            AcSmSubset subset = (AcSmSubset)comp;

                            string subsetName = subset.GetName();
                            // When GetOverrideSheetPublish returns true, the whole subset is
                            // skipped, including nested subsets.
                            if (subset.GetOverrideSheetPublish())
                            {
                                continue;
                            }

                            // Without a name there is no recursion, so every sheet in this subset
                            // is lost.
                            if (!string.IsNullOrEmpty(subsetName))
                            {
                                IAcSmEnumComponent subEnum = subset.GetSheetEnumerator(); // Recursize call on subset enumerator.
                                // Category becomes this subset's name alone, not a path of parent
                                // subsets.
                                ProcessEnumerator(subEnum, sheetSetFiles, subsetName);
                            }
                        }
                        catch (System.Exception e)
                        {
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.231.ProcessEnumerator", null, e);
                        }
                        break;

                    case "AcSmSheet":
                        try
                        {
                            IAcSmSheet sheet = (IAcSmSheet)comp;

                            string sheetName = sheet.GetName();
                            // A null layout makes these calls throw; the catch logs it and only
                            // this sheet is skipped.
                            string layoutName = sheet.GetLayout().GetName();
                            string layoutFile = sheet.GetLayout().GetFileName();

                            string key = sheetName + " (" + layoutFile + ")";

                            // Sheets for which GetDoNotPlot returns true are left out, as are
                            // sheets with an empty name further down.
                            if (sheet.GetDoNotPlot())
                            {
                                continue;
                            }

                            if (!string.IsNullOrEmpty(sheetName))
                            {
                                ComplexFileData subsetData = CreateComplexFileData(layoutFile, pSubset, layoutName);
                                sheetSetFiles.Add(subsetData);
                            }
                        }
                        catch (System.Exception e)
                        {
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.231.ProcessEnumerator", null, e);
                        }

                        break;
                    // There is no try/catch here, so a failure aborts the rest of this level and
                    // is caught by a parent subset's catch or by the outer catch.
                    case "AcSmFileReference":
                        AcSmFileReference fileRef = (AcSmFileReference)comp;
                        // File references have no layout, so Layout is empty.
                        ComplexFileData fileRefSubset = CreateComplexFileData(fileRef.GetFileName(), pSubset, "");
                        sheetSetFiles.Add(fileRefSubset);
                        break;
                    case "AcSmAcDbLayoutReference":
                        AcSmAcDbLayoutReference dblayoutRef = (AcSmAcDbLayoutReference)comp;
                        // The drawing file goes into Filename, and the layout name into Layout.
                        ComplexFileData dblayoutRefSubset = CreateComplexFileData(dblayoutRef.GetFileName(), pSubset, dblayoutRef.GetName());
                        sheetSetFiles.Add(dblayoutRefSubset);
                        break;
                    // Only logged as information; no entry is added.
                    default: // Unexpected; log it.
                        PushbuttonPub.log.Log("MilaVan.AcadPlugin.231.ProcessEnumerator", "Default case: " + compType);
                        break;
                }
            }
        }
        private static ComplexFileData CreateComplexFileData(string pFileName, string pSubset, string pLayoutName = "")
        {
            // Every entry gets Origin "DST"; Category carries the subset name passed in.
            ComplexFileData subsetData = new ComplexFileData
            {
                Filename = pFileName,
                Layout = pLayoutName,
                Category = pSubset,
                Origin = "DST"
            };

            return subsetData;
        }
    }
}
