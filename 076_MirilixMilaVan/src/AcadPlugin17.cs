/*
 * Specializes AcadPlugin for version 17 by returning fixed printer names, version bounds and a
 * revision prefix, and by creating the version-17 native document, conversion settings and page
 * setup. The constructor builds one Autocad17ScaleConverter, and every scale query on the plugin
 * goes through that instance. To read a sheet set file, the plugin obtains the sheet set manager
 * through COM and walks the sheet enumerator recursively. Each sheet, file reference and layout
 * reference becomes a ComplexFileData in one shared list. Autocad17ScaleConverter keeps three
 * tables that translate between scale text and a numeric index.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Mirilix.Interop.acad;
using SelviDex;

namespace Mirilix.MilaVan
{
    public class AcadPlugin17 : AcadPlugin
    {
        #region Fields

        private const string PLUGIN_VERSION = "17";
        private const int VERSION_NUMBER = 17;


        /// <summary>
        /// Created once in the constructor and never replaced, so AvailablePageScales and
        /// ScaleConverter always expose the same converter and the same list.
        /// </summary>
        private IScaleConverter m_oScaleConverter;
        
        #endregion

        #region Constructors

        public AcadPlugin17(int[] pProductCodes) : base(pProductCodes)
        {
            m_oScaleConverter = new Autocad17ScaleConverter();
        }

        #endregion

        #region Overrides

        #region Properties
        
        internal override string DWFPrinterName
        {
            get { return "Mirilix DWF9.pc3"; }
        }
        /// <summary>
        /// Upper end of the version range reported for this plugin; AcadPlugin18 reports this same
        /// value, 18, as its lower end.
        /// </summary>
        internal override double MaxVersion
        {
            get { return 18.0; }
        }

        internal override double MinVersion
        {
            get { return 17.0; }
        }

        internal override string AcadPluginVersion 
        {
            get { return PLUGIN_VERSION; }
        }
        /// <summary>
        /// These four names are the same text as the constants in AcadPageSetup17, but they are
        /// held separately here.
        /// </summary>
        internal override string PC3_PS_PRINTER_HIGH 
        { 
            get { return "Mirilix PS9 HighRes.pc3"; } 
        }
        internal override string PC3_PS_PRINTER_MED  
        { 
            get { return "Mirilix PS9 MidRes.pc3"; } 
        }
        internal override string PC3_PDF_PRINTER_HIGH
        {
            get { return "Mirilix PDF9 Printer HighRes.pc3"; }
        }
        internal override string PC3_PDF_PRINTER_MED 
        {
            get { return "Mirilix PDF9 Printer MidRes.pc3"; }
        }

        internal override string RevisionPrefix
        {
            get { return "R17."; }
        }
        /// <summary>
        /// Widens the integer constant 17 to a double to match the base property type.
        /// </summary>
        internal override double VersionNumber
        {
            get { return VERSION_NUMBER; }
        }

        public override int GetProductYear()
        {
            return 2007;
        }

        #endregion

        /// <summary>
        /// Every call returns a new AcadNativeDoc17 that is bound to this plugin instance.
        /// </summary>
        protected override SDK.ANativeDoc CreateNativeDoc()
        {
            return new AcadNativeDoc17(this);
        }

        internal override AcadConversionSettings CreateAcadConversionSettings()
        {
            return new AcadConversionSettings17();
        }

        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup17();
        }

        /// <summary>
        /// Version 17 answers false here, while AcadPlugin18 answers true.
        /// </summary>
        internal override bool ResetPrefs()
        {
            return false;
        }

        #region Page scales

        /// <summary>
        /// Returns all possible scales in a list.
        /// </summary>
        public override List<String> AvailablePageScales
        {
            // Returns the converter's own list rather than a copy, so a caller that changes it
            // changes the list that every later caller sees.
            get { return m_oScaleConverter.AvailablePageScales; }
        }

        public override IScaleConverter ScaleConverter
        {
            get { return m_oScaleConverter; }
        }

        #endregion
        
        #region Complex documents

        /// <summary>
        /// Returns one entry for each sheet, file reference and layout reference found in the sheet
        /// set file. Errors are logged and never thrown, so the result is empty, or holds the
        /// entries collected so far, when a step fails. The database is closed only if this call
        /// opened it, and the manager is always released in finally.
        /// </summary>
        internal override List<ComplexFileData > ProcessComplexFileTypeHelper(string filename)
        {
            List<ComplexFileData > sheetSetFiles = new List<ComplexFileData >();
            // Declared outside the try so that finally can still release the manager after any
            // failure.
            Interfaces17.IAcSmSheetSetMgr pAcSmSheetSetMgr = null;
            // Stays null unless this method opened the database itself, which is how finally tells
            // a database it must close from one it found already open.
            Interfaces17.AcSmDatabase pOpenedDatabase = null;

            try
            {
                // The ProgID is built from AcadPluginVersion, giving
                // "AcSmComponents.AcSmSheetSetMgr.17". GetTypeFromProgID returns null for an
                // unregistered ProgID, so CreateInstance then throws; the outer catch logs that,
                // and an empty list is returned.
                Type objSheetMgr = Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr." + AcadPluginVersion);
                pAcSmSheetSetMgr =
                    Activator.CreateInstance(objSheetMgr) as Interfaces17.IAcSmSheetSetMgr;

                Interfaces17.AcSmDatabase pDatabase = null;
                try
                {
                    // Reuses a database the manager already has open; a failure here is logged and
                    // treated the same as "not open", so the code falls through to opening the
                    // file.
                    pDatabase = pAcSmSheetSetMgr.FindOpenDatabase(filename);
                }
                catch (Exception exc)
                {
                    PushbuttonPub.log.Err(null, null, exc);
                }

                try
                {
                    // Only when no open database was found is the file opened here; recording it
                    // in pOpenedDatabase makes finally close it, while a database that was found
                    // open stays open.
                    if (null == pDatabase)
                    {
                        pDatabase = pAcSmSheetSetMgr.OpenDatabase(filename, false);
                        pOpenedDatabase = pDatabase;
                    }
                }
                catch (Exception exc)
                {
                    PushbuttonPub.log.Err(null, null, exc);
                    // A file that cannot be opened yields a fresh empty list. finally still runs,
                    // closes nothing because pOpenedDatabase is null, and releases the manager.
                    return new List<ComplexFileData >();
                }

                Interfaces17.AcSmSheetSet pSS = pDatabase.GetSheetSet();
                // The walk starts at the top level with an empty subset name, so items outside any
                // subset get an empty Category.
                ProcessEnumerator(pSS.GetSheetEnumerator(), sheetSetFiles, string.Empty);
            }
            catch (Exception exc)
            {
                // Entries added before the failure stay in sheetSetFiles and are returned, so a
                // caller may receive a partial list with no sign that it is incomplete.
                PushbuttonPub.log.Err(
                    "MilaVan.AcadPlugin.17.ProcessComplexFileTypeHelper", null, exc);
            }
            finally
            {
                // Close has to run before ReleaseComObject because it is called through the
                // manager that is released next.
                if (null != pOpenedDatabase)
                {
                    try
                    {
                        pAcSmSheetSetMgr.Close(pOpenedDatabase);
                    }
                    catch (Exception exc)
                    {
                        PushbuttonPub.log.Err(null, null, exc);
                    }
                }
                if (null != pAcSmSheetSetMgr)
                {
                    // Drops this runtime callable wrapper's reference to the COM manager; the
                    // manager is not used after this point.
                    Marshal.ReleaseComObject(pAcSmSheetSetMgr);
                }
            }
            return sheetSetFiles;
        }

        /// <summary>
        /// Pulls children with Next until it returns null and appends results to the shared list in
        /// enumeration order, so sheets come out depth-first. Each named subset recurses with its
        /// own name as the category, which replaces the parent's name instead of extending it: a
        /// sheet in subset B inside subset A gets Category "B", not "A/B".
        /// </summary>
        private void ProcessEnumerator(Interfaces17.IAcSmEnumComponent iter, List<ComplexFileData > sheetSetFiles, string pSubset)
        {
            Interfaces17.IAcSmComponent childComponent = iter.Next();
            while (null != childComponent)
            {
                string nodeType = childComponent.GetTypeName();
                // Dispatch is on the COM type name string, so a type name not listed here goes to
                // the default branch and is only logged.
                switch (nodeType)
                {
                    case "AcSmSubset":
                        // A subset that throws is logged and skipped so one bad node does not stop
                        // the rest of the walk.
                        try
                        {
                            // AcSmSubset
                            Interfaces17.AcSmSubset pSubSubset = (Interfaces17.AcSmSubset)childComponent;
                            string pSubSubSetName = pSubSubset.GetName();

                            // If there's no name, it may be a zombie child.
                            if (!string.IsNullOrEmpty(pSubSubSetName))
                            {
                                Interfaces17.IAcSmEnumComponent iterNext = pSubSubset.GetSheetEnumerator();
                                ProcessEnumerator(iterNext, sheetSetFiles, pSubSubSetName);
                            }

                        }
                        catch (Exception exc)
                        {
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.17.ProcessEnumerator", null, exc);
                        }
                        break;
                    case "AcSmSheet":
                        // A sheet that throws, for example one without a layout, is logged and
                        // skipped.
                        try
                        {
                            // AcSmSheet
                            Interfaces17.IAcSmSheet pSheet = (Interfaces17.IAcSmSheet)childComponent;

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
                                ComplexFileData  sheetSetFile = CreateComplexFileData(
                                    pLayoutFileName, pSubset, pLayoutName);
                                sheetSetFiles.Add(sheetSetFile);
                            }
                        }
                        catch (Exception exc)
                        {
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.17.ProcessEnumerator", null, exc);
                        }

                        break;
                    // File and layout references carry no subset name, and file references get an empty layout;
                    // these cases are not wrapped in try, so a failure here ends the whole walk
                    // and is caught by the caller.
                    case "AcSmFileReference":
                        Interfaces17.AcSmFileReference fileReference = (Interfaces17.AcSmFileReference)childComponent;
                        // The entry takes the default layout argument, so Layout is an empty
                        // string for file references.
                        ComplexFileData  sheetSetFile2 = CreateComplexFileData(fileReference.GetFileName(), pSubset);
                        sheetSetFiles.Add(sheetSetFile2);
                        break;
                    case "AcSmAcDbLayoutReference":
                        Interfaces17.AcSmAcDbLayoutReference pLayout = (Interfaces17.AcSmAcDbLayoutReference)childComponent;
                        // Unlike a sheet, a layout reference has no name check, so it is added
                        // even if its name is empty.
                        ComplexFileData  sheetSetFile3 = CreateComplexFileData(pLayout.GetFileName(), pSubset, pLayout.GetName());
                        sheetSetFiles.Add(sheetSetFile3);
                        break;
                    default:
                        // Unknown node types are logged with Log rather than Err and add nothing
                        // to the list.
                        PushbuttonPub.log.Log("MilaVan.AcadPlugin.17.ProcessEnumerator",
                            "Default case: " + nodeType);
                        break;
                }
                childComponent = iter.Next();
            }
        }

        /// <summary>
        /// Every entry is marked with Origin "DST"; Layout is an empty string when the caller
        /// passes no layout name.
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

    /// <summary>
    /// Translates between scale text and a numeric index through three tables built in the
    /// constructor: a display list, a text-to-index map and an index-to-text map. A scale must be
    /// added to all three to work in both directions.
    /// </summary>
    internal class Autocad17ScaleConverter : IScaleConverter
    {
        /// <summary>
        /// Display order of the scales. From "1-1/2" on, a scale's position here no longer equals
        /// its index, so the position must not be used as an index.
        /// </summary>
        private List<string> m_oPageScales;
        private Dictionary<string, int> m_oScaleToIndex;
        private Dictionary<int, string> m_oIndexToScale;

        public Autocad17ScaleConverter()
        {
            m_oPageScales = new List<String>();
            // Position 0 and index 0 both hold the localized custom text taken from resources.
            m_oPageScales.Add(Properties.Resources.StrCustom);
            m_oPageScales.Add("\"1/128\"= 1'-0\"");
            m_oPageScales.Add("\"1/64\"= 1'-0\"");
            m_oPageScales.Add("\"1/32\"= 1'-0\"");
            m_oPageScales.Add("\"1/16\"= 1'-0\"");
            m_oPageScales.Add("\"3/32\"= 1'-0\"");
            m_oPageScales.Add("\"1/8\" = 1'-0\"");
            m_oPageScales.Add("\"3/16\"= 1'-0\"");
            m_oPageScales.Add("\"1/4\" = 1'-0\"");
            m_oPageScales.Add("\"3/8\" = 1'-0\"");
            m_oPageScales.Add("\"1/2\" = 1'-0\"");
            m_oPageScales.Add("\"3/4\" = 1'-0\"");
            m_oPageScales.Add("\"1\"= 1'-0\"");
            m_oPageScales.Add("\"1-1/2\"=1'-0\"");
            m_oPageScales.Add("\"3\"= 1'-0\"");
            m_oPageScales.Add("\"6\"= 1'-0\"");
            m_oPageScales.Add("1'= 1'-0\"");
            m_oPageScales.Add("1:1");
            m_oPageScales.Add("1:2");
            m_oPageScales.Add("1:4");
            m_oPageScales.Add("1:8");
            m_oPageScales.Add("1:10");
            m_oPageScales.Add("1:16");
            m_oPageScales.Add("1:20");
            m_oPageScales.Add("1:30");
            m_oPageScales.Add("1:40");
            m_oPageScales.Add("1:50");
            m_oPageScales.Add("1:100");
            m_oPageScales.Add("2:1");
            m_oPageScales.Add("4:1");
            m_oPageScales.Add("8:1");
            m_oPageScales.Add("10:1");
            m_oPageScales.Add("100:1");

            m_oScaleToIndex = new Dictionary<string, int>();
            // Dictionary.Add throws on a duplicate key, so construction would fail if the resource
            // text for custom matched one of the literal scale strings.
            m_oScaleToIndex.Add(Properties.Resources.StrCustom, 0);
            m_oScaleToIndex.Add("\"1/128\"= 1'-0\"", 1);
            m_oScaleToIndex.Add("\"1/64\"= 1'-0\"", 2);
            m_oScaleToIndex.Add("\"1/32\"= 1'-0\"", 3);
            m_oScaleToIndex.Add("\"1/16\"= 1'-0\"", 4);
            m_oScaleToIndex.Add("\"3/32\"= 1'-0\"", 5);
            m_oScaleToIndex.Add("\"1/8\" = 1'-0\"", 6);
            m_oScaleToIndex.Add("\"3/16\"= 1'-0\"", 7);
            m_oScaleToIndex.Add("\"1/4\" = 1'-0\"", 8);
            m_oScaleToIndex.Add("\"3/8\" = 1'-0\"", 9);
            m_oScaleToIndex.Add("\"1/2\" = 1'-0\"", 10);
            m_oScaleToIndex.Add("\"3/4\" = 1'-0\"", 11);
            m_oScaleToIndex.Add("\"1\"= 1'-0\"", 12);
            // "1-1/2" gets index 33 even though it sits between indices 12 and 13 in the list, and
            // index 32 is not used. As a result, "3" is at list position 14 but maps to 13.
            m_oScaleToIndex.Add("\"1-1/2\"=1'-0\"", 33);
            m_oScaleToIndex.Add("\"3\"= 1'-0\"", 13);
            m_oScaleToIndex.Add("\"6\"= 1'-0\"", 14);
            m_oScaleToIndex.Add("1'= 1'-0\"", 15);
            m_oScaleToIndex.Add("1:1", 16);
            m_oScaleToIndex.Add("1:2", 17);
            m_oScaleToIndex.Add("1:4", 18);
            m_oScaleToIndex.Add("1:8", 19);
            m_oScaleToIndex.Add("1:10", 20);
            m_oScaleToIndex.Add("1:16", 21);
            m_oScaleToIndex.Add("1:20", 22);
            m_oScaleToIndex.Add("1:30", 23);
            m_oScaleToIndex.Add("1:40", 24);
            m_oScaleToIndex.Add("1:50", 25);
            m_oScaleToIndex.Add("1:100", 26);
            m_oScaleToIndex.Add("2:1", 27);
            m_oScaleToIndex.Add("4:1", 28);
            m_oScaleToIndex.Add("8:1", 29);
            m_oScaleToIndex.Add("10:1", 30);
            m_oScaleToIndex.Add("100:1", 31);

            m_oIndexToScale = new Dictionary<int, string>();
            m_oIndexToScale.Add(0, Properties.Resources.StrCustom);
            m_oIndexToScale.Add(1, "\"1/128\"= 1'-0\"");
            m_oIndexToScale.Add(2, "\"1/64\"= 1'-0\"");
            m_oIndexToScale.Add(3, "\"1/32\"= 1'-0\"");
            m_oIndexToScale.Add(4, "\"1/16\"= 1'-0\"");
            m_oIndexToScale.Add(5, "\"3/32\"= 1'-0\"");
            m_oIndexToScale.Add(6, "\"1/8\" = 1'-0\"");
            m_oIndexToScale.Add(7, "\"3/16\"= 1'-0\"");
            m_oIndexToScale.Add(8, "\"1/4\" = 1'-0\"");
            m_oIndexToScale.Add(9, "\"3/8\" = 1'-0\"");
            m_oIndexToScale.Add(10, "\"1/2\" = 1'-0\"");
            m_oIndexToScale.Add(11, "\"3/4\" = 1'-0\"");
            m_oIndexToScale.Add(12, "\"1\"= 1'-0\"");
            // Must mirror the index 33 chosen above; if either table changes alone, a lookup in
            // one direction stops matching the other.
            m_oIndexToScale.Add(33, "\"1-1/2\"=1'-0\"");
            m_oIndexToScale.Add(13, "\"3\"= 1'-0\"");
            m_oIndexToScale.Add(14, "\"6\"= 1'-0\"");
            m_oIndexToScale.Add(15, "1'= 1'-0\"");
            m_oIndexToScale.Add(16, "1:1");
            m_oIndexToScale.Add(17, "1:2");
            m_oIndexToScale.Add(18, "1:4");
            m_oIndexToScale.Add(19, "1:8");
            m_oIndexToScale.Add(20, "1:10");
            m_oIndexToScale.Add(21, "1:16");
            m_oIndexToScale.Add(22, "1:20");
            m_oIndexToScale.Add(23, "1:30");
            m_oIndexToScale.Add(24, "1:40");
            m_oIndexToScale.Add(25, "1:50");
            m_oIndexToScale.Add(26, "1:100");                                  
            m_oIndexToScale.Add(27, "2:1");
            m_oIndexToScale.Add(28, "4:1");
            m_oIndexToScale.Add(29, "8:1");
            m_oIndexToScale.Add(30, "10:1");
            m_oIndexToScale.Add(31, "100:1");
        }

        /// <summary>
        /// Returns all possible scales in a list.
        /// </summary>
        public List<string> AvailablePageScales
        {
            // Hands out the internal list itself, so changes made by a caller persist in the
            // converter.
            get { return m_oPageScales; }
        }

        /// <summary>
        /// Needs an exact, case-sensitive match that includes spaces: "1:1" gives 16, while "1 :1"
        /// or any unknown text gives 0, the custom index, so unrecognized scales read as custom.
        /// TryGetValue throws ArgumentNullException for a null key.
        /// </summary>
        public int GetScaleIndex(string pScale)
        {
            int index = 0;
            if (!m_oScaleToIndex.TryGetValue(pScale, out index))
            {
                return 0;
            }
            return index;
        }

        /// <summary>
        /// GetScale(33) returns the "1-1/2" scale. An index with no entry, such as 32 or -1,
        /// returns an empty string, not the custom text that index 0 maps to.
        /// </summary>
        public string GetScale(int pIndex)
        {
            string scale = string.Empty;
            if (!m_oIndexToScale.TryGetValue(pIndex, out scale))
            {
                return string.Empty;
            }
            return scale;
        }
    }
}
