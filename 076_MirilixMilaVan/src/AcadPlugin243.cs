/*
 * Adapts the plugin to version 24.3 of the AutoCAD host with fixed version data and printer
 * configuration names, plus factories that create the 243 document, conversion settings and page
 * setup. A scale converter is built once in the constructor and shared.
 * ProcessComplexFileTypeHelper gets the sheet set manager COM object, reuses an open sheet set
 * database or opens and later closes one, and hands its components to ProcessEnumerator.
 * ProcessEnumerator recurses through subsets and turns each plottable sheet, file reference or
 * layout reference into a ComplexFileData entry via CreateComplexFileData.
 */
using SelviDex;
using Mirilix.Interop.acad;
using System.IO;
using System;
using System.Collections.Generic;
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Brand;
using Mirilix.MilaVan.Interfaces243;

namespace Mirilix.MilaVan
{
    public class AcadPlugin243 : AcadPlugin
    {
        private const string PLUGIN_VERSION = "243";
        private const double VERSION_NUMBER = 24.3;
        /// <summary>
        /// One converter instance is returned by both AvailablePageScales and ScaleConverter.
        /// </summary>
        private IScaleConverter m_oScaleConverter;

        public AcadPlugin243() : base()
        {
            m_oScaleConverter = new Autocad243ScaleConverter();
        }

        internal override string DWFPrinterName
        {
            get { return "Mirilix DWF10.pc3"; }
        }

        /// <summary>
        /// Derived from MinVersion: 24 + 1 = 25.
        /// </summary>
        internal override double MaxVersion
        {
            get { return MinVersion + 1; }
        }

        internal override double MinVersion
        {
            get { return 24; }
        }

        internal override string AcadPluginVersion
        {
            get { return PLUGIN_VERSION; }
        }

        internal override string PC3_PS_PRINTER_HIGH
        {
            get { return "Mirilix PS10 HighRes.pc3"; }
        }

        internal override string PC3_PS_PRINTER_MED
        {
            get { return "Mirilix PS10 MidRes.pc3"; }
        }

        internal override string PC3_PDF_PRINTER_HIGH
        {
            get { return "Mirilix PDF10 Printer HighRes.pc3"; }
        }

        internal override string PC3_PDF_PRINTER_MED
        {
            get { return "Mirilix PDF10 Printer MidRes.pc3"; }
        }

        internal override string RevisionPrefix
        {
            get { return "R24."; }
        }

        internal override double VersionNumber
        {
            get { return VERSION_NUMBER; }
        }

        public override int GetProductYear()
        {
            return 2021;
        }

        protected override ANativeDoc CreateNativeDoc()
        {
            return new AcadNativeDoc243(this);
        }

        internal override AcadConversionSettings CreateAcadConversionSettings()
        {
            return new AcadConversionSettings243();
        }

        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup243();
        }

        /// <summary>
        /// OpenPartial keeps whatever SetVar leaves in val after the open-partial variable is set
        /// to 0.
        /// </summary>
        internal override void SetupVariables(AcadDocument acadDoc)
        {
            //disable this variable as it messes up the ability for the plugin to load model sections
            short val = 0;
            this.SetVar(acadDoc, KEY_OPENPARTIAL, 0, ref val);
            OpenPartial = val;
        }

        /// <summary>
        /// True if the base class finds the printer or folder + "\ps12.hdi" exists; for example,
        /// "C:\Drv" checks "C:\Drv\ps12.hdi".
        /// </summary>
        internal override bool PsPrinterExists(string folder)
        {
            if (base.PsPrinterExists(folder) || File.Exists(folder + @"\ps12.hdi")) { return true; }
            return false;
        }

        /// <summary>
        /// Always true; no preferences are reset here.
        /// </summary>
        internal override bool ResetPrefs()
        {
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
        /// Returns an empty list when the manager cannot be created or the database cannot be
        /// opened; if the walk throws partway, the entries already added are returned after the
        /// outer catch logs the error.
        /// </summary>
        internal override List<ComplexFileData> ProcessComplexFileTypeHelper(string filename)
        {
            var pSheetSetList = new List<ComplexFileData>();
            try
            {
                //get a dynamic object
                Type prjObviousLyDynamicType = Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr.24");
                IAcSmSheetSetMgr prjObv = Activator.CreateInstance(prjObviousLyDynamicType) as IAcSmSheetSetMgr;
                AcSmSheetSet pSheetSet;
                AcSmDatabase acSmDat = null;
                bool openedHere = false;

                try
                {
                    // An already open database is reused first; a failure is only logged so that
                    // opening is still attempted.
                    acSmDat = prjObv.FindOpenDatabase(filename);
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
                }
                try
                {
                    if (acSmDat == null)
                    {
                        acSmDat = prjObv.OpenDatabase(filename, false);
                        // Marks the database as opened here so the finally block closes it, while
                        // a database found already open is left open.
                        openedHere = true;
                    }
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
                    // Returning here skips the walk and the finally block, since there is nothing
                    // to close.
                    return new List<ComplexFileData>();
                }
                try
                {
                    pSheetSet = acSmDat.GetSheetSet();
                    var iter = pSheetSet.GetSheetEnumerator();
                    ProcessEnumerator(iter, pSheetSetList, string.Empty);
                }
                finally
                {
                    // Closes the database even when the walk throws, before the outer catch sees
                    // the exception.
                    if (openedHere) { prjObv.Close(acSmDat); }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("MilaVan.AcadPlugin.243.ProcessComplexFileTypeHelper", null, ex);
            }
            return pSheetSetList;
        }

        /// <summary>
        /// pSubset names the subset being walked and becomes the Category of every entry added at
        /// this level; top-level items get an empty string.
        /// </summary>
        private void ProcessEnumerator(IAcSmEnumComponent iter, List<ComplexFileData> sheetSetFiles, string pSubset)
        {
            for (IAcSmComponent component = iter.Next(); component != null; component = iter.Next())
            {
                string pType = component.GetTypeName();
                switch (pType)
                {
                    case "AcSmSubset":
                        // This catch also absorbs failures from the nested walk, so the next
                        // sibling is still processed.
                        try
                        {
                            var subset = (AcSmSubset)component;
                            var name = subset.GetName();
                            // A subset with its publish override set, or with an empty name, is
                            // skipped together with everything inside it.
                            if (subset.GetOverrideSheetPublish()) { continue; }
                            if (!string.IsNullOrEmpty(name))
                            {
                                IAcSmEnumComponent subsetIter = subset.GetSheetEnumerator();
                                // Only the innermost subset name is passed down, so a sheet in
                                // subset B nested in subset A gets Category "B".
                                ProcessEnumerator(subsetIter, sheetSetFiles, name);
                            }
                        }
                        catch (Exception ex)
                        {
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.243.ProcessEnumerator", null, ex);
                        }
                        break;
                    case "AcSmSheet":
                        try
                        {
                            IAcSmSheet sheet = (IAcSmSheet)component;
                            string name = sheet.GetName();
                            string layout = sheet.GetLayout().GetName();
                            string filepath = sheet.GetLayout().GetFileName();
                            string appendName = name + " (" + filepath + ")";
                            // Do-not-plot sheets are dropped; named plottable sheets are added
                            // with their layout's file name and layout name.
                            if (sheet.GetDoNotPlot()) { continue; }
                            if (!string.IsNullOrEmpty(name))
                            {
                                ComplexFileData data = CreateComplexFileData(filepath, pSubset, layout);
                                sheetSetFiles.Add(data);
                            }
                        }
                        catch (Exception ex)
                        {
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.243.ProcessEnumerator", null, ex);
                        }
                        break;
                    // No try block guards the reference cases: an exception ends this level's walk
                    // and is caught by the enclosing subset's catch, or by
                    // ProcessComplexFileTypeHelper at top level.
                    case "AcSmFileReference":
                        AcSmFileReference file = (AcSmFileReference)component;
                        ComplexFileData fileData = CreateComplexFileData(file.GetFileName(), pSubset);
                        sheetSetFiles.Add(fileData);
                        break;
                    case "AcSmAcDbLayoutReference":
                        AcSmAcDbLayoutReference fileLayout = (AcSmAcDbLayoutReference)component;
                        // A layout reference's file name is stored as the Filename, its name as the Layout.
                        ComplexFileData fileLayoutData = CreateComplexFileData(fileLayout.GetFileName(), pSubset, fileLayout.GetName());
                        sheetSetFiles.Add(fileLayoutData);
                        break;
                    default:
                        // Unknown component types are written as ordinary log entries and add
                        // nothing to the result.
                        PushbuttonPub.log.Log("MilaVan.AcadPlugin.243.ProcessEnumerator", "Default case: " + pType);
                        break;
                }
            }
        }

        /// <summary>
        /// Layout defaults to an empty string for file references; Origin is always "DST".
        /// </summary>
        private static ComplexFileData CreateComplexFileData(string pFileName, string pSubset, string pLayoutName = "")
        {

            ComplexFileData data = new ComplexFileData()
            {
                Filename = pFileName,
                Layout = pLayoutName,
                Category = pSubset,
                Origin = "DST",
            };
            return data;
        }
    }
}
