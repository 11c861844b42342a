/*
 * Specializes AcadPlugin for version 18. It returns fixed printer names, version bounds and a
 * revision prefix, and creates the version-18 document, conversion settings and page setup. It
 * also sets one document variable, accepts an extra PostScript printer driver file, and answers
 * true for ResetPrefs. Scale queries go through one Autocad18ScaleConverter created in the
 * constructor. Sheet sets are read through the COM sheet set manager with the same recursive walk
 * as AcadPlugin17, but a database it opened itself is closed right after the walk.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Mirilix.Interop.acad;
using SelviDex;

namespace Mirilix.MilaVan
{
    public class AcadPlugin18 : AcadPlugin
    {
        #region Fields

        private const string PLUGIN_VERSION = "18";
        private const int VERSION_NUMBER = 18;


        /// <summary>
        /// Created once in the constructor, so AvailablePageScales and ScaleConverter share the
        /// same converter and list.
        /// </summary>
        private IScaleConverter m_oScaleConverter;

        #endregion

        #region Constructors

        public AcadPlugin18(int[] pProductCodes) : base(pProductCodes)
        {
            m_oScaleConverter = new Autocad18ScaleConverter();
        }

        #endregion

        #region Overrides

        #region Properties
        
        internal override string DWFPrinterName  { get { return "Mirilix DWF10.pc3"; } }

        /// <summary>
        /// This plugin reports the range 18 to 19; its lower end matches AcadPlugin17's upper end.
        /// </summary>
        internal override double MaxVersion { get { return 19; } }

        internal override double MinVersion { get { return 18; } }
        
        internal override string AcadPluginVersion            { get { return PLUGIN_VERSION; } }
        internal override string PC3_PS_PRINTER_HIGH          { get { return "Mirilix PS10 HighRes.pc3"; } }
        internal override string PC3_PS_PRINTER_MED           { get { return "Mirilix PS10 MidRes.pc3"; } }
        internal override string PC3_PDF_PRINTER_HIGH         { get { return "Mirilix PDF10 Printer HighRes.pc3"; } }
        internal override string PC3_PDF_PRINTER_MED          { get { return "Mirilix PDF10 Printer MidRes.pc3"; } }

        internal override string RevisionPrefix               { get { return "R18."; } }
        /// <summary>
        /// Widens the integer constant 18 to a double to match the base property type.
        /// </summary>
        internal override double VersionNumber                   { get { return VERSION_NUMBER; } }

        public override int GetProductYear()
        {
            return 2010;
        }

        #endregion

        protected override SDK.ANativeDoc CreateNativeDoc()
        {
            return new AcadNativeDoc18(this);
        }

        internal override AcadConversionSettings CreateAcadConversionSettings()
        {
            return new AcadConversionSettings18();
        }

        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup18();
        }

        /// <summary>
        /// Passes 0 as the value for KEY_OPENPARTIAL. Whatever SetVar writes back through the ref
        /// argument, which starts at 0, becomes OpenPartial.
        /// </summary>
        internal override void SetupVariables(AcadDocument acadDoc)
        {
            short openPartial = 0;
            SetVar(acadDoc, KEY_OPENPARTIAL, (short) 0, ref openPartial);
            OpenPartial = openPartial;
        }

        /// <summary>
        /// Accepts the folder if the base check succeeds or if the folder holds ps10.hdi. The path
        /// is built by appending a backslash and the file name, so a folder "drv" is checked as
        /// "drv\ps10.hdi".
        /// </summary>
        internal override bool PsPrinterExists(string folder)
        {
            if (base.PsPrinterExists(folder) || File.Exists(folder + @"\ps10.hdi"))
                return true;
            return false;
        }

        /// <summary>
        /// Version 18 answers true here, while AcadPlugin17 answers false.
        /// </summary>
        internal override bool ResetPrefs()
        {
            return true;
        }

        #region Page scales

        /// <summary>
        /// Returns all possible scales in a list.
        /// </summary>
        public override List<String> AvailablePageScales
        {
            // Returns the converter's own list rather than a copy, so a caller's changes are seen
            // by later callers.
            get { return m_oScaleConverter.AvailablePageScales; }
        }

        public override IScaleConverter ScaleConverter
        {
            get { return m_oScaleConverter; }
        }

        #endregion

        #region Complex documents

        /// <summary>
        /// Collects entries like AcadPlugin17 does, logging errors instead of throwing them. Here
        /// the close sits in an inner finally right after the walk, so a database this call opened
        /// is closed even when the walk throws. This method does not release the manager object.
        /// </summary>
        internal override List<ComplexFileData > ProcessComplexFileTypeHelper(string filename)
        {
            List<ComplexFileData > sheetSetFiles = new List<ComplexFileData >();

            try
            {
                // The ProgID ends in AcadPluginVersion, "18". An unregistered ProgID makes
                // GetTypeFromProgID return null, so CreateInstance throws into the outer catch and
                // the result is empty.
                Type objSheetMgr = Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr." + AcadPluginVersion);
                Interfaces18.IAcSmSheetSetMgr pAcSmSheetSetMgr = Activator.CreateInstance(objSheetMgr)
                    as Interfaces18.IAcSmSheetSetMgr;

                Interfaces18.AcSmDatabase pDatabase = null;
                // Set only when OpenDatabase succeeds below, so a database that was already open
                // is never closed by this method.
                bool openedHere = false;
                try
                {
                    // A failure to find an open database is logged and treated as "not open", so
                    // the file is then opened.
                    pDatabase = pAcSmSheetSetMgr.FindOpenDatabase(filename);
                }
                catch (Exception exc)
                {
                    PushbuttonPub.log.Err(null, null, exc);
                }

                try
                {
                    if (null == pDatabase)
                    {
                        pDatabase = pAcSmSheetSetMgr.OpenDatabase(filename, false);
                        openedHere = true;
                    }
                }
                catch (Exception exc)
                {
                    PushbuttonPub.log.Err(null, null, exc);
                    // A file that cannot be opened yields a fresh empty list; openedHere is still
                    // false, so nothing is closed.
                    return new List<ComplexFileData >();
                }

                try
                {
                    Interfaces18.AcSmSheetSet pSS = pDatabase.GetSheetSet();
                    ProcessEnumerator(pSS.GetSheetEnumerator(), sheetSetFiles, string.Empty);
                }
                finally
                {
                    // This runs before the outer catch logs a walk failure, so the database is
                    // closed first and the entries collected so far are returned.
                    if (openedHere)
                        pAcSmSheetSetMgr.Close(pDatabase);
                }
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err(
                    "MilaVan.AcadPlugin.18.ProcessComplexFileTypeHelper", null, exc);
            }
            return sheetSetFiles;
        }

        /// <summary>
        /// Reads children until Next returns null and appends them depth-first to the shared list.
        /// A named subset recurses with its own name as the category, replacing the parent's: a
        /// sheet in subset B inside subset A gets Category "B". Subsets and sheets that throw are
        /// logged and skipped. A failing file or layout reference ends the walk and is caught by
        /// the caller.
        /// </summary>
        private void ProcessEnumerator(Interfaces18.IAcSmEnumComponent iter, List<ComplexFileData > sheetSetFiles, string pSubset)
        {
            Interfaces18.IAcSmComponent childComponent = iter.Next();
            while (null != childComponent)
            {
                string nodeType = childComponent.GetTypeName();
                // Dispatch is on the COM type name string; a type name not listed here is only
                // logged in the default branch.
                switch (nodeType)
                {
                    case "AcSmSubset":
                        try
                        {
                            // AcSmSubset
                            Interfaces18.AcSmSubset pSubSubset = (Interfaces18.AcSmSubset)childComponent;
                            string pSubSubSetName = pSubSubset.GetName();

                            // If there's no name, it may be a zombie child.
                            if (!string.IsNullOrEmpty(pSubSubSetName))
                            {
                                Interfaces18.IAcSmEnumComponent iterNext = pSubSubset.GetSheetEnumerator();
                                ProcessEnumerator(iterNext, sheetSetFiles, pSubSubSetName);
                            }

                        }
                        catch (Exception exc)
                        {
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.18.ProcessEnumerator", null, exc);
                        }
                        break;
                    case "AcSmSheet":
                        try
                        {
                            // AcSmSheet
                            Interfaces18.IAcSmSheet pSheet = (Interfaces18.IAcSmSheet)childComponent;

                            string pSheetName = pSheet.GetName();
                            string pLayoutName = pSheet.GetLayout().GetName();

                            // For now we're going to name these by FileName, as that will be the most informative
                            // information that we're not pulling from the sheet set file itself.  
                            string pLayoutFileName = pSheet.GetLayout().GetFileName();
                            string combinedSheetNameAndFile = pSheetName + " (" + pLayoutFileName + ")";

                            // If there is no sheet name, it's a zombie sheet that is perhaps left from an older version
                            // of the sheet set file schema and should be skipped.
                            if (!string.IsNullOrEmpty(pSheetName))
                            {
                                ComplexFileData sheetSetFile = CreateComplexFileData(pLayoutFileName, pSubset, pLayoutName);
                                sheetSetFiles.Add(sheetSetFile);
                            }
                        }
                        catch (Exception exc)
                        {
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.18.ProcessEnumerator", null, exc);
                        }

                        break;
                    case "AcSmFileReference":
                        Interfaces18.AcSmFileReference fileReference = (Interfaces18.AcSmFileReference)childComponent;
                        // File references take the default layout argument, so their Layout is an
                        // empty string.
                        ComplexFileData sheetSetFile2 = CreateComplexFileData(fileReference.GetFileName(), pSubset);
                        sheetSetFiles.Add(sheetSetFile2);
                        break;
                    case "AcSmAcDbLayoutReference":
                        Interfaces18.AcSmAcDbLayoutReference pLayout = (Interfaces18.AcSmAcDbLayoutReference)childComponent;
                        ComplexFileData sheetSetFile3 = CreateComplexFileData(pLayout.GetFileName(), pSubset, pLayout.GetName());
                        sheetSetFiles.Add(sheetSetFile3);
                        break;
                    default:
                        PushbuttonPub.log.Log("MilaVan.AcadPlugin.18.ProcessEnumerator",
                            "Default case: " + nodeType);
                        break;
                }
                childComponent = iter.Next();
            }
        }

        /// <summary>
        /// Every entry gets Origin "DST"; Layout is an empty string when no layout name is passed.
        /// </summary>
        private static ComplexFileData  CreateComplexFileData(string pFileName, string pSubset, string pLayoutName = "")
        {
            var sheetSetFile = new ComplexFileData
            {
                Filename = pFileName,
                Layout = pLayoutName,
                Category = pSubset,
                Origin = "DST"
            };
            return sheetSetFile;
        }
        #endregion

        #endregion

    }
}
