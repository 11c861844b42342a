/*
 * Adapts the plugin to version 24.2 of the AutoCAD host with fixed version data, printer
 * configuration names and factories for the matching document, conversion settings and page setup.
 * Sheet set files are read through the sheet set manager COM object: ProcessComplexFileTypeHelper
 * reuses or opens the database, ProcessEnumerator walks its components recursively, and
 * CreateComplexFileData turns each plottable sheet, file reference or layout reference into a
 * ComplexFileData entry. Autocad25ScaleConverter keeps three parallel tables that map page scale
 * strings to numeric indices and back. The plugin creates one instance of it and shares it.
 */
using System;
using SelviDex;
using Mirilix.Interop.acad;
using System.IO;
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Brand;
using Mirilix.Plugin.Localization;
using System.Collections.Generic;
using Mirilix.MilaVan.Interfaces242;

namespace Mirilix.MilaVan
{
    public class AcadPlugin242 : AcadPlugin
    {
        private const string PLUGIN_VERSION = "242";
        private const double VERSION_NUMBER = 24.2;
        /// <summary>
        /// Created once in the constructor and returned by both AvailablePageScales and
        /// ScaleConverter, so both hand out the same converter and its page scale list.
        /// </summary>
        private IScaleConverter m_oScaleConverter;

        public AcadPlugin242() : base ()
        {
            m_oScaleConverter = new Autocad25ScaleConverter();
        }

        internal override string DWFPrinterName
        {
            get { return "Mirilix DWF10.pc3"; }
        }

        /// <summary>
        /// Derived from MinVersion as 24 + 1 = 25, so changing MinVersion moves both bounds.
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
            return new AcadNativeDoc242(this);
        }

        internal override AcadConversionSettings CreateAcadConversionSettings()
        {
            return new AcadConversionSettings242();
        }

        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup242();
        }

        /// <summary>
        /// The value that SetVar leaves in val after the open-partial variable is set to 0 is kept
        /// in OpenPartial.
        /// </summary>
        internal override void SetupVariables(AcadDocument acadDoc)
        {
            //disable this variable as it messes up the ability for the plugin to load model sections
            short val = 0;
            this.SetVar(acadDoc, KEY_OPENPARTIAL, 0, ref val);
            OpenPartial = val;
        }

        /// <summary>
        /// True when the base class's check passes or a ps12.hdi file is in the folder; the path is
        /// built by plain concatenation, so "C:\Drv" checks "C:\Drv\ps12.hdi".
        /// </summary>
        internal override bool PsPrinterExists(string folder)
        {
            if (base.PsPrinterExists(folder) || File.Exists(folder + @"\ps12.hdi")) { return true; }
            return false;
        }
        /// <summary>
        /// Always reports success without doing any work here.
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
        /// Returns the sheet set's plottable entries, or an empty list when the database cannot be
        /// opened; if the walk fails midway, the entries gathered before the failure are still
        /// returned, because the outer catch only logs.
        /// </summary>
        internal override List<ComplexFileData> ProcessComplexFileTypeHelper(string filename)
        {
            var pSheetSetList = new List<ComplexFileData>();
            try
            {
                //get a dynamic object
                Type prjObviousLyDynamicType = Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr.24");
                // The as cast gives null if the object lacks IAcSmSheetSetMgr; the calls below
                // then throw, and the inner catches log this before the method returns an empty
                // list.
                IAcSmSheetSetMgr prjObv = Activator.CreateInstance(prjObviousLyDynamicType) as IAcSmSheetSetMgr;
                AcSmSheetSet pSheetSet;
                AcSmDatabase acSmDat = null;
                bool openedHere = false;
                
                // A database already open in the session is reused first; a failure here is only
                // logged so that opening the file below is still tried.
                try
                {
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
                        // openedHere records that this method owns the database, so the finally
                        // block closes only databases it opened and leaves ones it merely found
                        // open.
                        openedHere = true;
                    }
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
                    // Without a database there is nothing to walk, so an empty list is returned;
                    // the finally block below is not reached, so nothing is closed.
                    return new List<ComplexFileData>();
                }
                try
                {
                    pSheetSet = acSmDat.GetSheetSet();
                    var iter = pSheetSet.GetSheetEnumerator();
                    // The walk starts at the top level with an empty subset name, so top-level
                    // items get an empty Category.
                    ProcessEnumerator(iter, pSheetSetList, string.Empty);
                }
                finally
                {
                    // Runs even when the walk throws, so the database is closed before the
                    // exception reaches the outer catch.
                    if (openedHere) prjObv.Close(acSmDat);
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("MilaVan.AcadPlugin.242.ProcessComplexFileTypeHelper", null, ex);
            }
            return pSheetSetList;
        }

        /// <summary>
        /// Appends one entry per plottable component of the enumerator to sheetSetFiles and
        /// recurses into subsets; pSubset is the name of the subset being walked and becomes each
        /// entry's Category.
        /// </summary>
        private void ProcessEnumerator(IAcSmEnumComponent iter, List<ComplexFileData> sheetSetFiles, string pSubset)
        {
            // Next returning null ends the walk of this level.
            for (IAcSmComponent component = iter.Next(); component != null; component = iter.Next())
            {
                string pType = component.GetTypeName();
                switch (pType)
                {
                    case "AcSmSubset":
                        // Errors inside a subset, including ones thrown by its nested walk, are
                        // caught and logged here, so the next sibling component is still
                        // processed.
                        try 
	                    {	        
		                    var subset = (AcSmSubset)component;
                            var name = subset.GetName();
                            // A subset whose override-publish flag is set is skipped with all its
                            // contents; continue goes straight to the next component.
                            if (subset.GetOverrideSheetPublish()) { continue; }
                            // Subsets with an empty name are skipped too, so their sheets never
                            // appear in the result.
                            if (!string.IsNullOrEmpty(name))
                            {
                                IAcSmEnumComponent subsetIter = subset.GetSheetEnumerator();
			                    // Category takes only the innermost subset name: a sheet in subset
			                    // B nested in subset A gets Category "B", not a path.
			                    ProcessEnumerator(subsetIter, sheetSetFiles, name);
                            }
	                    }
	                    catch (Exception ex)
	                    {
		                    PushbuttonPub.log.Err("MilaVan.AcadPlugin.242.ProcessEnumerator", null, ex);
	                    }
                        break;
                    case "AcSmSheet":
                        // A sheet contributes its layout's file name and layout name; a failure
                        // reading either is logged and the sheet is left out.
                        try 
	                    {	        
		                    IAcSmSheet sheet = (IAcSmSheet)component;
			                string name = sheet.GetName();
			                string layout = sheet.GetLayout().GetName();
			                string filepath = sheet.GetLayout().GetFileName();
			                string appendName = name + " (" + filepath + ")";
                            // Do-not-plot sheets are skipped, and so are sheets with an empty name
                            // below.
                            if (sheet.GetDoNotPlot()){ continue; }
			                if (!string.IsNullOrEmpty(name))
			                {
				                ComplexFileData data = CreateComplexFileData(filepath, pSubset, layout);
				                sheetSetFiles.Add(data);
			                }
	                    }
	                    catch (Exception ex)
	                    {
	                        PushbuttonPub.log.Err("MilaVan.AcadPlugin.242.ProcessEnumerator", null, ex);
	                    }
                        break;
                    // The two reference cases have no try block, so a failure here ends this
                    // level's walk; inside a subset the subset's catch logs it, and at top level
                    // it reaches ProcessComplexFileTypeHelper's catch.
                    case "AcSmFileReference":
                        AcSmFileReference file = (AcSmFileReference)component;
			            // File references carry no layout, so Layout takes the empty default.
			            ComplexFileData fileData = CreateComplexFileData(file.GetFileName(), pSubset);
			            sheetSetFiles.Add(fileData);
                        break;
                	case "AcSmAcDbLayoutReference":
			            AcSmAcDbLayoutReference fileLayout = (AcSmAcDbLayoutReference)component;
                        // For a layout reference, GetFileName is stored as the Filename and GetName
                        // as the Layout.
                        ComplexFileData fileLayoutData = CreateComplexFileData(fileLayout.GetFileName(), pSubset, fileLayout.GetName());
			            sheetSetFiles.Add(fileLayoutData);
                        break;
                    default:
                        // Unrecognised component types are written with their type name as an
                        // ordinary log entry, not an error, and add nothing to the result.
                        PushbuttonPub.log.Log("MilaVan.AcadPlugin.242.ProcessEnumerator", "Default case: " + pType);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds one result entry; Origin is always "DST" for entries produced by this walk.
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

    /// <summary>
    /// Translates between page scale strings and numeric indices using three tables filled in the
    /// constructor: m_oPageScales fixes the display order, while m_oScaleToIndex and
    /// m_oIndexToScale map each way. A new scale has to be added to all three, and a duplicate key
    /// makes Dictionary.Add throw in the constructor.
    /// </summary>
    internal class Autocad25ScaleConverter : IScaleConverter
    {
        private Dictionary<string, int> m_oScaleToIndex;
        private Dictionary<int, string> m_oIndexToScale;
        private List<string> m_oPageScales;

        #region Required Pattern For The Interface
        public Autocad25ScaleConverter()
        {
            m_oPageScales = new List<string>();
            // The localized Custom label has index 0, which is also what GetScaleIndex returns for
            // unknown scales.
            m_oPageScales.Add(CoreLoc.Translated.STR_CUSTOM); // Donot remove it.
            // Imperial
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
            // Metric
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

            //storage for speeeeeeeed
            m_oScaleToIndex = new Dictionary<string, int>();
            m_oScaleToIndex.Add(CoreLoc.Translated.STR_CUSTOM, 0); // Donot remove it.
            // Imperial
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
            // List position 13 holds this scale with index 34, while index 13 goes to the "3"
            // scale at position 14.
            m_oScaleToIndex.Add("\"1-1/2\"=1'-0\"", 34);
            m_oScaleToIndex.Add("\"3\"= 1'-0\"", 13);
            m_oScaleToIndex.Add("\"6\"= 1'-0\"", 14);
            m_oScaleToIndex.Add("1'= 1'-0\"", 15);
            // Metric
            m_oScaleToIndex.Add("1:1", 16);
            m_oScaleToIndex.Add("1:2", 17);
            m_oScaleToIndex.Add("1:4", 18);
            // Index 19 is not used: 1:4 maps to 18 and 1:8 to 20, so GetScale(19) returns an empty
            // string.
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

            //go ahead and do the reverse
            m_oIndexToScale = new Dictionary<int, string>();
            m_oIndexToScale.Add(0, CoreLoc.Translated.STR_CUSTOM);
            // Imperial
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
            // Metric
            m_oIndexToScale.Add(16, "1:1");
            m_oIndexToScale.Add(17, "1:2");
            m_oIndexToScale.Add(18, "1:4");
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

        /// <summary>
        /// Returns the converter's own list rather than a copy, so a caller's changes show up for
        /// every later reader.
        /// </summary>
        public List<string> AvailablePageScales 
        {
            get
            {
                return m_oPageScales;
            }
        }

        /// <summary>
        /// Matching is exact, spaces included: "1:5" is not in the table and yields 0, the Custom
        /// index, and so does the 1/8 scale written without the space before "=". A null argument
        /// makes TryGetValue throw.
        /// </summary>
        public int GetScaleIndex(string pScale)
        {
            var val = 0;
            if (!m_oScaleToIndex.TryGetValue(pScale, out val))
            {
                return 0;
            }
            return val;
        }

        /// <summary>
        /// Unknown indices give an empty string rather than throwing; index 0 gives the localized
        /// Custom label.
        /// </summary>
        public string GetScale(int pIndex)
        {
            var val = string.Empty;
            if (!m_oIndexToScale.TryGetValue(pIndex, out val))
            {
                return string.Empty;
            }
            return val;
        }
        #endregion
    }
}
