/*
 * Adapts the shared plugin base to one host release by supplying its version numbers, printer
 * configuration names, version-specific document, settings and page-setup objects, and a scale
 * converter. Its main work is listing the contents of a sheet set file.
 * ProcessComplexFileTypeHelper gets the sheet set manager through a version-named COM ProgID,
 * reuses an already open database or opens one, and hands the top-level enumerator to
 * ProcessEnumerator. ProcessEnumerator recurses into subsets and turns each plottable sheet, file
 * reference and layout reference into a ComplexFileData. Autocad20ScaleConverter keeps page scale
 * names and their numeric indices in three parallel tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing.Printing;
using Mirilix.Interop.acad;
using SelviDex;

namespace Mirilix.MilaVan
{
    public class AcadPlugin20 : AcadPlugin
    {
        private const string PLUGIN_VERSION = "20";
        private const int VERSION_NUMBER = 20;

        /// <summary>
        /// Created once in the constructor and returned by both AvailablePageScales and
        /// ScaleConverter, so callers of one plugin instance share one converter and one scale
        /// list.
        /// </summary>
        private IScaleConverter m_oScaleConverter;

        public AcadPlugin20(int[] pProductCodes)
            : base(pProductCodes)
        {
            m_oScaleConverter = new Autocad20ScaleConverter();
        }


        internal override string DWFPrinterName
        { get { return "Mirilix DWF10.pc3"; } }
        /// <summary>
        /// With MinVersion at 20.0 this yields 21.0, so the supported span is one major version
        /// wide.
        /// </summary>
        internal override double MaxVersion
        { get { return (MinVersion + 1.0D); } }
        internal override double MinVersion
        { get { return 20.0D; } }
        internal override string AcadPluginVersion
        { get { return PLUGIN_VERSION; } }
        internal override string PC3_PS_PRINTER_HIGH
        { get { return string.Format("Mirilix PS10 HighRes.pc3"); } }
        internal override string PC3_PS_PRINTER_MED
        { get { return string.Format("Mirilix PS10 MidRes.pc3"); } }
        internal override string PC3_PDF_PRINTER_HIGH
        { get { return string.Format("Mirilix PDF10 Printer HighRes.pc3"); } }
        internal override string PC3_PDF_PRINTER_MED
        { get { return string.Format("Mirilix PDF10 Printer MidRes.pc3"); } }
        internal override string RevisionPrefix
        { get { return string.Format("R20."); } }
        internal override double VersionNumber
        { get { return VERSION_NUMBER; } }


        /// <summary>
        /// Each of these factories returns a new object of the matching ...20 type on every call,
        /// so shared base code can work with version-specific document, conversion settings and
        /// page setup types.
        /// </summary>
        protected override ANativeDoc CreateNativeDoc()
        { return new AcadNativeDoc20(this); }
        internal override AcadConversionSettings CreateAcadConversionSettings()
        { return new AcadConversionSettings20(); }
        internal override AcadPageSetup CreatePageSetup()
        { return new AcadPageSetup20(); }


        internal override void SetupVariables(AcadDocument acadDoc)
        {
            short iOpenPartial = 0;

            // The local starts at 0, and whatever SetVar leaves in the ref argument is stored in
            // OpenPartial; if SetVar leaves it untouched, OpenPartial becomes 0.
            SetVar(acadDoc, KEY_OPENPARTIAL, (short)0, ref iOpenPartial);

            OpenPartial = iOpenPartial;
        }

        public override int GetProductYear()
        {
            return 2015;
        }


        internal override bool PsPrinterExists(string folder)
        {
            // The base check runs first and short-circuits, so the file test runs only when it
            // fails. The path is built by plain concatenation: a folder of C:\Drv gives
            // C:\Drv\ps12.hdi.
            if (base.PsPrinterExists(folder) ||
                File.Exists(folder + @"\ps12.hdi"))
                return true;
            else
                return false;
        }


        internal override bool ResetPrefs()
        {
            // Nothing is reset here; the method returns true, so callers always see success.
            bool bSuccess = true;

            return bSuccess;
        }

        public override List<string> AvailablePageScales
        {
            get
            {
                // The converter's own list is returned, not a copy, so a caller that changes it
                // changes what every later call sees.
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
        /// Returns one entry per listed item of the sheet set in filename. If the database cannot
        /// be opened, the result is an empty list. If a later step fails, the outer catch logs it
        /// and the entries collected up to that point are returned.
        /// </summary>
        internal override List<ComplexFileData> ProcessComplexFileTypeHelper(string filename)
        {
            var sheetSetFiles = new List<ComplexFileData>();

			try
			{
				// With AcadPluginVersion "20" the ProgID is AcSmComponents.AcSmSheetSetMgr.20, so
				// only the manager registered under that version is used. If the ProgID is not
				// registered, GetTypeFromProgID returns null, CreateInstance throws, and the outer
				// catch returns an empty list.
				var sheetSetMgrType = Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr." + AcadPluginVersion);
				Interfaces20.IAcSmSheetSetMgr acSmSheetSetMgr = Activator.CreateInstance(sheetSetMgrType) as Interfaces20.IAcSmSheetSetMgr;

				Interfaces20.AcSmDatabase acSmDatabase = null;
				bool bOpenedHere = false;
				try
				{
					// A database the manager already holds open is reused rather than opened a
					// second time. A failure here is only logged, and the code falls through to
					// opening the file.
					acSmDatabase = acSmSheetSetMgr.FindOpenDatabase(filename);
				}
				catch (Exception ex)
				{
					PushbuttonPub.log.Err(null, null, ex);
				}

				try
				{
					if (null == acSmDatabase)
					{
						// Reached only when no open database was found. bOpenedHere records that
						// this method opened the database and must close it in the finally block.
						acSmDatabase = acSmSheetSetMgr.OpenDatabase(filename, false);
						bOpenedHere = true;
					}
				}
				catch (Exception ex)
				{
					PushbuttonPub.log.Err(null, null, ex);

					// When opening fails there is nothing to enumerate, so an empty list is
					// returned at once without reaching the finally block below.
					return new List<ComplexFileData>();
				}


				try
				{
					var sheetSet = acSmDatabase.GetSheetSet();
					var iter = sheetSet.GetSheetEnumerator();

					// Top-level items get an empty category; ProcessEnumerator passes subset names
					// down as it recurses.
					ProcessEnumerator(iter, sheetSetFiles, string.Empty);
				}
				finally
				{
					// Only a database opened by this method is closed; one found already open stays open.
					if (bOpenedHere)
						acSmSheetSetMgr.Close(acSmDatabase);
				}
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("MilaVan.AcadPlugin.20.ProcessComplexFileTypeHelper", null, ex);
            }

            return sheetSetFiles;
        }


        /// <summary>
        /// Walks one enumerator until Next returns null, appending entries to sheetSetFiles in
        /// enumeration order and calling itself for each named subset. pSubset holds only the
        /// innermost enclosing subset name, not a path: a sheet in subset B inside subset A gets
        /// category B.
        /// </summary>
        private void ProcessEnumerator(Interfaces20.IAcSmEnumComponent iter, List<ComplexFileData> sheetSetFiles, string pSubset)
        {
            Interfaces20.IAcSmComponent iterComp = iter.Next();

            while (iterComp != null)
            {

                string sCompType = iterComp.GetTypeName();

                switch (sCompType)
                {
                    // A subset that overrides sheet publishing is skipped with all its contents,
                    // and an unnamed subset is not entered. Errors within one subset are logged
                    // so the other components still get listed.
                    case "AcSmSubset":
                        try
                        {
                            Interfaces20.AcSmSubset pSubsetAcsm = iterComp as Interfaces20.AcSmSubset;

                            string sName = pSubsetAcsm.GetName();

                            if (pSubsetAcsm.GetOverrideSheetPublish())
                                break;

                            if (!string.IsNullOrEmpty(sName))
                            {
                                Interfaces20.IAcSmEnumComponent subsetIter = pSubsetAcsm.GetSheetEnumerator();
                                ProcessEnumerator(subsetIter, sheetSetFiles, sName);
                            }
                        }
                        catch (Exception ex)
                        {
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.20.ProcessEnumerator", null, ex);
                        }
                        break;
                    case "AcSmSheet":
                        try
                        {
                            // The sheet name and layout are read before the do-not-plot and
                            // empty-name checks. An exception from any of these calls is logged,
                            // and only this sheet is lost.
                            Interfaces20.IAcSmSheet pSheetAcsm = iterComp as Interfaces20.IAcSmSheet;

                            string sSheetName = pSheetAcsm.GetName();
                            string sLayoutName = pSheetAcsm.GetLayout().GetName();
                            string sLayoutReference = pSheetAcsm.GetLayout().GetFileName();
                            string sDisplayName = sSheetName + " (" + sLayoutReference + ")";

                            if (pSheetAcsm.GetDoNotPlot())
                                break;

                            if (!string.IsNullOrEmpty(sSheetName))
                            {
                                // The layout's file name becomes Filename and the layout name
                                // becomes Layout; the sheet name itself only serves the empty-name
                                // check.
                                ComplexFileData fileData = CreateComplexFileData(sLayoutReference, pSubset, sLayoutName);
                                sheetSetFiles.Add(fileData);
                            }
                        }
                        catch (Exception ex)
                        {
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.20.ProcessEnumerator", null, ex);
                        }
                        break;
                    case "AcSmFileReference":
                        {
                            Interfaces20.AcSmFileReference pFileReferenceAcsm = iterComp as Interfaces20.AcSmFileReference;
                            // File references carry no layout name, so the default
                            // empty layout applies. Unlike sheets and subsets, an exception here
                            // is not caught in the loop and ends the whole listing in the outer
                            // catch.
                            ComplexFileData fileData = CreateComplexFileData(pFileReferenceAcsm.GetFileName(), pSubset);
                            sheetSetFiles.Add(fileData);
                        }
                        break;
                    case "AcSmAcDbLayoutReference":
                        {
                            Interfaces20.AcSmAcDbLayoutReference pAcdbLayoutRefAcsm = iterComp as Interfaces20.AcSmAcDbLayoutReference;
                            // Layout references carry both a file and a layout name like sheets,
                            // but have no do-not-plot or empty-name check and no local catch.
                            ComplexFileData fileData = CreateComplexFileData(pAcdbLayoutRefAcsm.GetFileName(), pSubset, pAcdbLayoutRefAcsm.GetName());
                            sheetSetFiles.Add(fileData);
                        }
                        break;
                    default:
                        // Unrecognised component types are logged by type name and skipped, and
                        // the loop moves on to the next component.
                        PushbuttonPub.log.Log("MilaVan.AcadPlugin.20.ProcessEnumerator", "Default case: " + sCompType);
                        break;
                }

                iterComp = iter.Next();
            }
        }

        /// <summary>
        /// Every entry built here gets Origin "DST" and the subset name as Category. The layout
        /// defaults to empty for callers that have none.
        /// </summary>
        private static ComplexFileData CreateComplexFileData(string pFileName, string pSubset, string pLayoutName = "")
        {
            ComplexFileData fileData = new ComplexFileData
            {
                Filename = pFileName,
                Layout = pLayoutName,
                Category = pSubset,
                Origin = "DST"
            };
            return fileData;
        }
    }


    /// <summary>
    /// Maps page scale display names to integer indices and back. The list, the name-to-index table
    /// and the index-to-name table each hold the same 34 names, with indices 0 to 32 and 34.
    /// </summary>
    internal class Autocad20ScaleConverter : IScaleConverter
    {
        /// <summary>
        /// Order here is display order, and list position is not always the index: the
        /// one-and-a-half-inch scale sits at position 13 but maps to 34.
        /// </summary>
        private List<string> m_oPageScales;
        private Dictionary<string, int> m_oScaleToIndex;
        private Dictionary<int, string> m_oIndexToScale;

        public Autocad20ScaleConverter()
        {
            m_oPageScales = new List<string>();

            // The localised custom label comes first and maps to index 0, the same value
            // GetScaleIndex returns for any unknown name.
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
            m_oPageScales.Add("1:5");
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

            // Dictionary.Add throws on a duplicate key, so construction fails with
            // ArgumentException if the localised custom label equals one of the literal scale
            // names.
            m_oScaleToIndex = new Dictionary<string, int>();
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
            // Entries after this one map to their list position minus one. For example, 1:1 is at
            // list position 17 and maps to 16.
            m_oScaleToIndex.Add("\"1-1/2\"=1'-0\"", 34);
            m_oScaleToIndex.Add("\"3\"= 1'-0\"", 13);
            m_oScaleToIndex.Add("\"6\"= 1'-0\"", 14);
            m_oScaleToIndex.Add("1'= 1'-0\"", 15);
            m_oScaleToIndex.Add("1:1", 16);
            m_oScaleToIndex.Add("1:2", 17);
            m_oScaleToIndex.Add("1:4", 18);
            m_oScaleToIndex.Add("1:5", 19);
            m_oScaleToIndex.Add("1:8", 20);
            m_oScaleToIndex.Add("1:10", 21);
            m_oScaleToIndex.Add("1:16", 22);
            m_oScaleToIndex.Add("1:20", 23);
            m_oScaleToIndex.Add("1:30", 24);
            m_oScaleToIndex.Add("1:40", 25);
            m_oScaleToIndex.Add("1:50", 26);
            m_oScaleToIndex.Add("1:100", 27);
            m_oScaleToIndex.Add("2:1", 28);
            m_oScaleToIndex.Add("4:1", 29);
            m_oScaleToIndex.Add("8:1", 30);
            m_oScaleToIndex.Add("10:1", 31);
            m_oScaleToIndex.Add("100:1", 32);

            // Entry for entry the inverse of m_oScaleToIndex. Index 33 has no entry, so
            // GetScale(33) returns an empty string.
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
            m_oIndexToScale.Add(34, "\"1-1/2\"=1'-0\"");
            m_oIndexToScale.Add(13, "\"3\"= 1'-0\"");
            m_oIndexToScale.Add(14, "\"6\"= 1'-0\"");
            m_oIndexToScale.Add(15, "1'= 1'-0\"");
            m_oIndexToScale.Add(16, "1:1");
            m_oIndexToScale.Add(17, "1:2");
            m_oIndexToScale.Add(18, "1:4");
            m_oIndexToScale.Add(19, "1:5");
            m_oIndexToScale.Add(20, "1:8");
            m_oIndexToScale.Add(21, "1:10");
            m_oIndexToScale.Add(22, "1:16");
            m_oIndexToScale.Add(23, "1:20");
            m_oIndexToScale.Add(24, "1:30");
            m_oIndexToScale.Add(25, "1:40");
            m_oIndexToScale.Add(26, "1:50");
            m_oIndexToScale.Add(27, "1:100");
            m_oIndexToScale.Add(28, "2:1");
            m_oIndexToScale.Add(29, "4:1");
            m_oIndexToScale.Add(30, "8:1");
            m_oIndexToScale.Add(31, "10:1");
            m_oIndexToScale.Add(32, "100:1");
        }

        #region IScaleConverter Members

        public List<string> AvailablePageScales
        {
            get { return m_oPageScales; }
        }

        /// <summary>
        /// Uses exact, case-sensitive matching with the default comparer, so spacing matters. The
        /// 1/8 scale is stored with a space before the equals sign, so a name without that space
        /// yields 0, the custom index. A null name makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public int GetScaleIndex(string pScale)
        {
            int iScale = 0;

            if (!m_oScaleToIndex.TryGetValue(pScale, out iScale))
                return 0;

            return iScale;
        }

        /// <summary>
        /// Any index without an entry, such as a negative one, 33 or anything above 34, returns
        /// string.Empty instead of throwing.
        /// </summary>
        public string GetScale(int pIndex)
        {
            string sScale = string.Empty;

            if (!m_oIndexToScale.TryGetValue(pIndex, out sScale))
                return string.Empty;

            return sScale;
        }

        #endregion
    }
}
