/*
 * Adapts the shared AutoCAD plugin base to product version 25 by returning its version numbers and
 * printer file names and by creating its document, page setup and conversion objects. It also
 * turns a sheet set file into a flat list of plotting entries. ProcessComplexFileTypeHelper gets
 * the sheet set manager through COM and reuses an already open database or opens one itself. It
 * then hands the sheet enumerator to ProcessEnumerator, which recurses into subsets and adds one
 * ComplexFileData per usable sheet, file reference or layout reference. A database opened here is
 * closed again whether or not the walk succeeds.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Autodesk.AutoCAD.Interop;
using AcadDocument = Mirilix.Interop.acad.AcadDocument;
using SelviDex;
using Mirilix.MilaVan.Interfaces25;
using Mirilix.Plugin.Localization;

namespace Mirilix.MilaVan
{
    public class AcadPlugin25 : AcadPlugin
    {
        #region constants
        private const string PLUGIN_VERSION = "25";
        private const double VERSION_NUMBER = 25;
        #endregion

        /// <summary>
        /// Created once in the constructor and shared by AvailablePageScales and ScaleConverter, so
        /// both expose the same converter instance.
        /// </summary>
        private IScaleConverter m_oScaleConverter;

        public AcadPlugin25()
        {
            m_oScaleConverter = new Autocad25ScaleConverter();
        }

        #region overrides
        internal override string DWFPrinterName => "Mirilix DWF10.pc3";

        /// <summary>
        /// With VERSION_NUMBER at 25, MinVersion is 25 and MaxVersion is 26.
        /// </summary>
        internal override double MaxVersion => MinVersion + 1;

        internal override double MinVersion => VERSION_NUMBER;

        internal override string AcadPluginVersion => PLUGIN_VERSION;

        // printer names, including file extension
        internal override string PC3_PS_PRINTER_HIGH => AcadPageSetup25.PC3_PS_PRINTER_HIGH;
        internal override string PC3_PS_PRINTER_MED  => AcadPageSetup25.PC3_PS_PRINTER_MED;
        internal override string PC3_PDF_PRINTER_HIGH => AcadPageSetup25.PC3_PDF_PRINTER_HIGH;
        internal override string PC3_PDF_PRINTER_MED => AcadPageSetup25.PC3_PDF_PRINTER_MED;

        /// <summary>
        /// For PLUGIN_VERSION "25" this gives "R25.".
        /// </summary>
        internal override string RevisionPrefix => "R" + PLUGIN_VERSION + ".";

        internal override double VersionNumber => VERSION_NUMBER;

        public override int GetProductYear()
        {
            return 2021;
        }

        protected override ANativeDoc CreateNativeDoc()
        {
            return new AcadNativeDoc25(this);
        }

        internal override AcadConversionSettings CreateAcadConversionSettings()
        {
            return new AcadConversionSettings25();
        }

        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup25();
        }

        #region setup variables
        /// <summary>
        /// SetVar gets the key, a value of 0 and nValue by reference; whatever it leaves in nValue,
        /// which starts at 0, becomes OpenPartial.
        /// </summary>
        internal override void SetupVariables(AcadDocument acadDoc)
        {
            short nValue = 0;
            SetVar(acadDoc, KEY_OPENPARTIAL, 0, ref nValue);
            OpenPartial = nValue;
        }
        #endregion

        internal override bool PsPrinterExists(string folder)
        {
            // The base check runs first; only if it fails is a ps12.hdi file looked for directly
            // in the folder, joined with a backslash, so "drv" is checked as "drv\ps12.hdi".
            if (base.PsPrinterExists(folder) || System.IO.File.Exists(folder + @"\ps12.hdi"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Changes nothing and reports success, so a version-25 reset never fails here.
        /// </summary>
        internal override bool ResetPrefs()
        {
            // for acad 2021 I dont see a good way to reset the preferences except for reseting an individual printer
            return true;
        }

        public override List<string> AvailablePageScales => m_oScaleConverter.AvailablePageScales;

        public override IScaleConverter ScaleConverter => m_oScaleConverter;
        #endregion overides

        internal override List<ComplexFileData> ProcessComplexFileTypeHelper(string filename)
        {
            // Filled as the walk goes, so a failure partway through still returns the entries
            // gathered before it.
            List<ComplexFileData> sheetSetFiles = new List<ComplexFileData>();
            try
            {
                // the cast below requires including the ProgID for the class
                System.Type type = System.Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr.25");
                // A failed cast leaves null here. FindOpenDatabase then throws and is logged, and
                // OpenDatabase fails the same way, which returns an empty list.
                var sheetSetMgr = System.Activator.CreateInstance(type) as IAcSmSheetSetMgr;

                AcSmDatabase pDatabase = null;
                // Records whether this method opened the database, so that only a database it
                // opened is closed; one found already open is left open.
                bool bOpenedHere = false;
                try
                {
                    // An error while looking up an open database is only logged; pDatabase stays
                    // null and the code goes on to open the file.
                    pDatabase = sheetSetMgr.FindOpenDatabase(filename);
                }
                catch(Exception ex)
                {
                    PushbuttonPub.log.Err(null as string, null, ex);
                }

                try
                {
                    if (pDatabase is null)
                    {
                        // If opening fails, the error is logged and an empty list is returned
                        // before any enumeration.
                        pDatabase = sheetSetMgr.OpenDatabase(filename, false);
                        bOpenedHere = true;
                    }
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null as string, null, ex);
                    return new List<ComplexFileData>();
                }
                

                try
                {
                    AcSmSheetSet pSheetSet = pDatabase.GetSheetSet();
                    ProcessEnumerator(pSheetSet.GetSheetEnumerator(), sheetSetFiles, string.Empty);
                }
                finally
                {
                    // Runs even when the walk throws; the exception then reaches the outer catch,
                    // which logs it and returns the entries gathered so far.
                    if (bOpenedHere)
                    {
                        sheetSetMgr.Close(pDatabase);
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("MilaVan.AcadPlugin.25.ProcessComplexFileTypeHelper", null, ex);
            }
            return sheetSetFiles;
        }

        /// <summary>
        /// Walks one enumerator until Next returns null and tags every entry with pSubset as its
        /// category. The top level passes an empty string, and each nested subset passes its own
        /// name, which replaces the parent's name rather than extending it. Errors in subsets and
        /// sheets are caught per component, while errors in file or layout references leave this
        /// method.
        /// </summary>
        private void ProcessEnumerator(IAcSmEnumComponent iter, List<ComplexFileData> sheetSetFiles, string pSubset)
        {
            for (var thisComp = iter.Next();
                thisComp is not null;
                thisComp = iter.Next())
            {
                string compTypeName = thisComp.GetTypeName();
                switch (compTypeName)
                {
                    // A subset that overrides sheet publishing, or has no name, is skipped along
                    // with all its sheets. An error inside a subset is logged, which ends that
                    // subset's walk but lets its siblings go on.
                    case "AcSmSubset":
                        {
                            try
                            {
                                var subset = (AcSmSubset)thisComp;
                                string strSubsetName = subset.GetName();
                                if (!subset.GetOverrideSheetPublish())
                                {
                                    if (!string.IsNullOrEmpty(strSubsetName))
                                    {
                                        var subsetIterator = subset.GetSheetEnumerator();
                                        ProcessEnumerator(subsetIterator, sheetSetFiles, strSubsetName);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                PushbuttonPub.log.Err("MilaVan.AcadPlugin.25.ProcessEnumerator", null, ex);
                            }
                            break;
                        }
                    case "AcSmSheet":
                        {
                            try
                            {
                                IAcSmSheet sheet = (IAcSmSheet)thisComp;
                                string strSheetName = sheet.GetName();
                                string strLayoutName = sheet.GetLayout().GetName();
                                string strLayoutFileName = sheet.GetLayout().GetFileName();
                                string strComboBoxItemText = strSheetName + " (" + strLayoutFileName + ")";

                                // A sheet is added only when it is not marked do-not-plot and has
                                // a non-empty name; its file name and layout name come from its
                                // layout, and pSubset becomes the category.
                                if (!sheet.GetDoNotPlot())
                                {
                                    if (!string.IsNullOrEmpty(strSheetName))
                                    {
                                        var fileData = CreateComplexFileData(strLayoutFileName, pSubset, strLayoutName);
                                        sheetSetFiles.Add(fileData);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                PushbuttonPub.log.Err("MilaVan.AcadPlugin.25.ProcessEnumerator", null, ex);
                            }
                            break;
                        }
                    case "AcSmFileReference":
                        {
                            // This case has no try block, so a failed cast or call ends this
                            // enumerator's walk. The error goes to the enclosing subset's catch or
                            // to the outer catch of ProcessComplexFileTypeHelper.
                            AcSmFileReference pFileRef = (AcSmFileReference)thisComp;
                            // File references carry no layout, so Layout keeps the empty default.
                            var fileData = CreateComplexFileData(pFileRef.GetFileName(), pSubset);
                            sheetSetFiles.Add(fileData);
                            break;
                        }
                    case "AcSmAcDbLayoutReference":
                        {
                            AcSmAcDbLayoutReference pAcDbLayoutRef = (AcSmAcDbLayoutReference)thisComp;
                            // The layout reference's file name is stored as the file name, and its
                            // name as the layout.
                            var fileData = CreateComplexFileData(pAcDbLayoutRef.GetFileName(), pSubset, pAcDbLayoutRef.GetName());
                            sheetSetFiles.Add(fileData);
                            break;
                        }
                    default:
                        {
                            // Component types that are not matched above are only logged, never
                            // added.
                            PushbuttonPub.log.Log("MilaVan.AcadPlugin.25.ProcessEnumerator", "Default case: " + compTypeName);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Builds one entry with Origin fixed to "DST"; pLayoutName defaults to an empty string for
        /// entries that have no layout.
        /// </summary>
        private static ComplexFileData CreateComplexFileData(string pFileName, string pSubset, string pLayoutName = "")
        {
            ComplexFileData fileData = new ComplexFileData()
            {
                Filename = pFileName,
                Layout = pLayoutName,
                Category = pSubset,
                Origin = "DST"
            };
            return fileData;
        }
    }
}
