using System;
using System.Collections.Generic;
using System.IO;
using SelviDex;
using Mirilix.MilaVan.Interfaces241;
using Mirilix.Interop.acad;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// Class used for processing autocad native drawings
    /// 
    /// Version 24.1
    /// </summary>
    public class AcadPlugin241 : AcadPlugin
    {
        /// <summary>
        /// Kept as a string for AcadPluginVersion, while VERSION_NUMBER holds the same release as a
        /// double.
        /// </summary>
        private const string PLUGIN_VERSION = "241";
        private const double VERSION_NUMBER = 24.1;

        private IScaleConverter m_oScaleConverter;

        public AcadPlugin241()
            : base()
        {
            // One converter is built per plugin instance and shared by AvailablePageScales and
            // ScaleConverter.
            m_oScaleConverter = new Autocad241ScaleConverter();
        }

        #region QuirksDB
        /// <summary>
        /// DWF printer to use
        /// </summary>
        internal override string DWFPrinterName
        {
            get { return "Mirilix DWF10.pc3"; }
        }

        /// <summary>
        /// The supported range is 24.0 up to 25.0, so MinVersion and MaxVersion always move
        /// together.
        /// </summary>
        internal override double MaxVersion
        { get { return MinVersion + 1.0; } }

        internal override double MinVersion
        { get { return 24.0; } }

        internal override string AcadPluginVersion
        {
            get
            {
                return PLUGIN_VERSION;
            }
        }

        internal override string PC3_PS_PRINTER_HIGH
        {
            get { return AcadPageSetup241.PC3_PS_PRINTER_HIGH; }
        }

        internal override string PC3_PS_PRINTER_MED
        {
            get { return AcadPageSetup241.PC3_PS_PRINTER_MED; }
        }

        internal override string PC3_PDF_PRINTER_HIGH
        {
            get { return AcadPageSetup241.PC3_PDF_PRINTER_HIGH; }
        }

        internal override string PC3_PDF_PRINTER_MED
        {
            get { return AcadPageSetup241.PC3_PDF_PRINTER_MED; }
        }

        internal override string RevisionPrefix
        { get { return "R24."; } }

        /// <summary>
        /// Version number
        /// </summary>
        internal override double VersionNumber
        {
            get { return VERSION_NUMBER; }
        }

        /// <summary>
        /// Gets the product year for Autocad
        /// </summary>
        public override int GetProductYear()
        {
            // The product year is fixed and does not come from the running AutoCAD.
            return 2021;
        }
        #endregion QuirksDB

        /// <summary>
        /// Creates a native doc
        /// </summary>
        protected override ANativeDoc CreateNativeDoc()
        {
            // The version 24 native doc is used here, not AcadNativeDoc241, so its page setup and
            // reset handling apply.
            return new AcadNativeDoc24(this);
        }

        internal override AcadConversionSettings CreateAcadConversionSettings()
        {
            return new AcadConversionSettings241();
        }

        /// <summary>
        /// Instantiates the Page setup class for this version of AutoCAD
        /// </summary>
        /// <returns></returns>
        internal override AcadPageSetup CreatePageSetup()
        {
            // Like the native doc, this uses the version 24 page setup class and not
            // AcadPageSetup241.
            return new AcadPageSetup24();
        }

        internal override void SetupVariables(AcadDocument acadDoc)
        {
            // Open partial variable
            // We keep this variable off because we don't need the longer
            // opening time to access the layout point
            short openPartialValue = 0;
            // SetVar writes 0 and hands the previous value back through the ref argument, which
            // overwrites openPartialValue.
            SetVar(
                acadDoc,
                KEY_OPENPARTIAL,
                openPartialValue,
                ref openPartialValue);

            // Save the original value so we can set it afterwards
            OpenPartial = openPartialValue;
        }

        /// <summary>
        /// Either check alone is enough: the driver counts as present if the base finds a known PC3
        /// file or if ps12.hdi sits in the folder.
        /// </summary>
        internal override bool PsPrinterExists(string folder)
        {
            bool printerExists = false;

            if (base.PsPrinterExists(folder))
            {
                printerExists = true;
            }

            // AutoCAD 2016 and 2017 may have custom drivers that have different/unique names.
            // Instead of adding a long list of possible PC3 file names, we have a fallback option that
            // looks for our PS server.
            // PS11 HDI (Highest Res) lists as ps12.hdi, so checking for this is a generic solution to catch all versions of AutoCAD with
            // a custom PS driver.
            if (File.Exists(folder + "\\ps12.hdi"))
            {
                printerExists = true;
            }

            return printerExists;
        }

        /// <summary>
        /// Resets the prefs for the autocad version to native.
        /// 
        /// This installs our custom driver.
        /// </summary>
        internal override bool ResetPrefs()
        {
            // Always reports success without touching any files, so DetermineResetPlotterError
            // logs nothing when it goes through this override.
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

        internal override List<ComplexFileData> ProcessComplexFileTypeHelper(string filename)
        {
            var sheetSetFiles = new List<ComplexFileData>();
            try
            {
                // The ProgID names the release 24 Sheet Set Manager COM server; if it is not
                // registered the type is null and the outer catch logs and returns an empty list.
                Type acSmSheetMgrType = Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr.24");
                var activateInstance = Activator.CreateInstance(acSmSheetMgrType);
                var sheetSetMgr = activateInstance as IAcSmSheetSetMgr;
                AcSmDatabase db = null;
                bool openedHere = false;
                try
                {
                    // An already open database is reused first, because opening it a second time
                    // throws.
                    db = sheetSetMgr.FindOpenDatabase(filename);
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, null, ex);
                }
                try
                {
                    if (db == null)
                    {
                        // If the database is already open, this will throw an exception.
                        db = sheetSetMgr.OpenDatabase(filename, false);
                        openedHere = true;
                    }
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, null, ex);
                    // Returns a fresh empty list, so the caller cannot tell a sheet set that
                    // failed to open from one with no sheets.
                    return new List<ComplexFileData>(); // Can't open the db so move on.
                }

                // Any failure from here on is caught by the outer handler, which returns whatever
                // entries were collected before it.
                try
                {
                    AcSmSheetSet sheetSpec = db.GetSheetSet();
                    ProcessEnumerator(iter: sheetSpec.GetSheetEnumerator(), sheetSetFiles: sheetSetFiles, pSubset: string.Empty);
                }
                finally
                {
                    if (openedHere)
                    {
                        sheetSetMgr.Close(db);
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("MilaVan.AcadPlugin.241.ProcessComplexFileTypeHelper", null, ex);
            }

            return sheetSetFiles;
        }

        /// <summary>
        /// Traverse the sheet set for sheet info
        /// </summary>
        /// <param name="iter">Iterator of the sheet set</param>
        /// <param name="sheetSetFiles">List of sheetset filenames</param>
        /// <param name="pSubset">If in a subset, this is it.</param>
        private void ProcessEnumerator(IAcSmEnumComponent iter, List<ComplexFileData> sheetSetFiles, string pSubset)
        {
            // Next returns null after the last component, which ends the loop; subsets recurse
            // through a separate enumerator.
            for (var component = iter.Next(); component != null; component = iter.Next())
            {
                string pType = component.GetTypeName();
                switch (pType)
                {
                    case "AcSmSubset":
                        try
                        {
                            var subset = (AcSmSubset)component;
                            string name = subset.GetName();
                            if (subset.GetOverrideSheetPublish())
                            {
                                // Inside a switch, break leaves only the switch, so the loop moves
                                // on and the whole subset, sheets included, is skipped.
                                break; // Next loop
                            }
                            // An unnamed subset is skipped along with its sheets, since it is
                            // never enumerated.
                            if (!string.IsNullOrEmpty(name)) // It has a name, it counts as a subset.
                            {
                                var subEnumerator = subset.GetSheetEnumerator();
                                // Nested sheets take the innermost subset name as their category;
                                // outer subset names are not kept.
                                ProcessEnumerator(subEnumerator, sheetSetFiles, name);
                            }
                        }
                        catch (Exception ex)
                        {
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.241.ProcessEnumerator", null, ex);
                        }

                        break;
                    case "AcSmSheet":
                        try
                        {
                            var sheet = (IAcSmSheet)component;
                            var sheets = sheet.GetName();
                            var layoutName = sheet.GetLayout().GetName();
                            var layout = sheet.GetLayout().GetFileName();
                            var sheetFull = sheets + " (" + layout + ")";
                            // The layout name and file are read before this check, so an error in
                            // them drops the sheet even when it is marked do-not-plot.
                            if (sheet.GetDoNotPlot())
                            {
                                break; // Next loop
                            }
                            // Sheets with no name are left out even when they have a layout file.
                            if (!string.IsNullOrEmpty(sheets))
                            {
                                // The layout file name goes into Filename and the layout name into
                                // Layout.
                                var cData = CreateComplexFileData(layout, pSubset, layoutName);
                                sheetSetFiles.Add(cData);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Log and move on to the next component
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.241.ProcessEnumerator", null, ex);
                        }

                        break;
                    case "AcSmFileReference":
                        var fileRef = (AcSmFileReference)component;
                        // File references get an empty layout name.
                        var cfileData = CreateComplexFileData(fileRef.GetFileName(), pSubset);
                        sheetSetFiles.Add(cfileData);
                        break;
                    case "AcSmAcDbLayoutReference":
                        var layoutRef = (AcSmAcDbLayoutReference)component;
                        var cfileData2 = CreateComplexFileData(layoutRef.GetFileName(), pSubset, layoutRef.GetName());
                        sheetSetFiles.Add(cfileData2);
                        break;
                    default:
                        // Unhandled component types are only logged and add no entry.
                        PushbuttonPub.log.Log("MilaVan.AcadPlugin.241.ProcessEnumerator", $"Default case: {pType}");
                        break;
                }
            }
        }

        /// <summary>
        /// Helper for the creation of AutoCAD sheet set complex data
        /// </summary>
        /// <returns></returns>
        private static ComplexFileData CreateComplexFileData(string pFileName, string pSubset, string pLayoutName = "")
        {
            // Every entry is tagged with origin DST, whatever kind of component it came from.
            var cData = new ComplexFileData
            {
                Filename = pFileName,
                Layout = pLayoutName,
                Category = pSubset,
                Origin = "DST"
            };

            return cData;
        }
    }
}
