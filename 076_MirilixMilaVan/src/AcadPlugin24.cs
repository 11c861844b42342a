/*
 * Version 24 plugin class. It reports fixed version numbers and plotter file names, creates the
 * version 24 document, page setup and conversion settings objects, and exposes one scale converter
 * built at construction. Its main work is reading a sheet set: ProcessComplexFileTypeHelper gets a
 * sheet set manager through COM, reuses an already open database or opens one itself, and walks
 * the components with the recursive ProcessEnumerator. That walk turns sheets, layout references
 * and file references into ComplexFileData entries tagged with the name of the enclosing subset. A
 * database opened by this class is closed after the walk, and one found already open is left open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using Mirilix.Interop.acad;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Logger;
using SelviDex;

using Mirilix.MilaVan.Interfaces24;

namespace Mirilix.MilaVan
{
    public class AcadPlugin24 : AcadPlugin
    {
        private const string PLUGIN_VERSION = "24";
        private const double VERSION_NUMBER = 24.0;

        /// <summary>
        /// Created once in the constructor and returned by both AvailablePageScales and
        /// ScaleConverter, so the two properties share one instance and one list.
        /// </summary>
        private IScaleConverter m_oScaleConverter;
        
        public AcadPlugin24()
        {
            m_oScaleConverter = new Autocad24ScaleConverter();
        }

        internal override string DWFPrinterName
        {
            get { return "Mirilix DWF10.pc3"; }
        }

        /// <summary>
        /// Derived from MinVersion, so 24.0 + 1.0 gives 25.0.
        /// </summary>
        internal override double MaxVersion
        {
            get { return this.MinVersion + 1.0; }
        }

        internal override double MinVersion
        {
            get { return VERSION_NUMBER; }
        }

        internal override string AcadPluginVersion
        {
            get { return PLUGIN_VERSION; }
        }

        /// <summary>
        /// These four names match the constants in AcadPageSetup24 but are separate literals.
        /// </summary>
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
            return new AcadNativeDoc24(this);
        }

        internal override AcadConversionSettings CreateAcadConversionSettings()
        {
            return new AcadConversionSettings24();
        }

        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup24();
        }

        /// <summary>
        /// Passes KEY_OPENPARTIAL with a short value of 0 to SetVar and stores whatever comes back
        /// through the ref argument in OpenPartial. The local starts at 0, so OpenPartial becomes 0
        /// if SetVar leaves it untouched.
        /// </summary>
        internal override void SetupVariables(AcadDocument acadDoc)
        {
            short nTrueColor = 0;
            SetVar(acadDoc, KEY_OPENPARTIAL, (short)0, ref nTrueColor);
            this.OpenPartial = nTrueColor;
        }

        /// <summary>
        /// Uses the base check first and only then looks for ps12.hdi directly in the folder. For
        /// example, folder C:\Drv is tested as C:\Drv\ps12.hdi.
        /// </summary>
        internal override bool PsPrinterExists(string folder)
        {
            if (base.PsPrinterExists(folder))
            {
                return true;
            }

            if (File.Exists(folder + "\\ps12.hdi"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports success without doing any work for this version.
        /// </summary>
        internal override bool ResetPrefs()
        {
            return true;
        }

        public override List<string> AvailablePageScales
        {
            get { return m_oScaleConverter.AvailablePageScales; }
        }

        public override IScaleConverter ScaleConverter
        {
            get { return m_oScaleConverter; }
        }

        /// <summary>
        /// Never throws to the caller. A failure to open the database returns a new empty list. Any
        /// other exception is logged, and the list built so far, which may be partly filled, is
        /// returned.
        /// </summary>
        internal override List<ComplexFileData> ProcessComplexFileTypeHelper(string filename)
        {
            List<ComplexFileData> sheetSetFiles = new List<ComplexFileData>();
            try
            {
                // The ProgID ends with AcadPluginVersion, giving
                // AcSmComponents.AcSmSheetSetMgr.24. If that ProgID is not registered, t is null
                // and CreateInstance throws, which the outer catch logs.
                Type t = Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr." + this.AcadPluginVersion);
                IAcSmSheetSetMgr fsiface = Activator.CreateInstance(t) as IAcSmSheetSetMgr;
                AcSmDatabase db = null;
                bool openedHere = false;
                try
                {
                    // First looks for a database already open for this file. A failure here is
                    // only logged and leaves db null, so the open below is tried next.
                    db = fsiface.FindOpenDatabase(filename);
                }
                catch (Exception exc)
                {
                    PushbuttonPub.log.Err(null, null, exc);
                }

                try
                {
                    if (db == null)
                    {
                        // openedHere records ownership: only a database opened by this call is
                        // closed in the finally block, and one opened elsewhere stays open.
                        db = fsiface.OpenDatabase(filename, false);
                        openedHere = true;
                    }
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
                    return new List<ComplexFileData>();
                }

                try
                {
                    AcSmSheetSet sheetSet = db.GetSheetSet();
                    // The top level starts with an empty subset name, so entries directly under
                    // the sheet set get an empty Category.
                    this.ProcessEnumerator(sheetSet.GetSheetEnumerator(), sheetSetFiles, string.Empty);
                }
                finally
                {
                    if (openedHere)
                    {
                        fsiface.Close(db);
                    }
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err("MilaVan.AcadPlugin.24.ProcessComplexFileTypeHelper", null, e);
            }
            return sheetSetFiles;
        }

        /// <summary>
        /// Walks the enumerator until Next returns null and appends entries in the order they are
        /// met. Subsets recurse depth first, so a subset's contents land before its later siblings.
        /// pSubset holds only the immediately enclosing subset's name, not a full path.
        /// </summary>
        private void ProcessEnumerator(IAcSmEnumComponent iter, List<ComplexFileData> sheetSetFiles, string pSubset)
        {
            // Parse through file type
            IAcSmComponent component = iter.Next();
            while (component != null)
            {
                string name = component.GetTypeName();
                switch (name)
                {
                    case "AcSmSubset":
                        try
                        {
                            // Child subset tasks
                            AcSmSubset subsetFile = (AcSmSubset)component;
                            string subset = subsetFile.GetName();

                            // A subset with this override set is skipped along with everything
                            // inside it. The break leaves the switch, not the loop, so the walk
                            // moves on to the next sibling.
                            if (subsetFile.GetOverrideSheetPublish())
                            {
                                break;
                            }

                            // A subset with a null or empty name is also skipped, along with its
                            // children.
                            if (!String.IsNullOrEmpty(subset))
                            {
                                IAcSmEnumComponent subIter = subsetFile.GetSheetEnumerator();
                                // Nested entries take this subset's name as Category. For example,
                                // a sheet in subset Elec inside subset Arch gets Category Elec.
                                ProcessEnumerator(subIter, sheetSetFiles, subset);
                            }
                        }
                        catch (Exception e)
                        {
                            // Errors are caught per component, so one bad subset is logged and the
                            // walk goes on.
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.24.ProcessEnumerator", null, e);
                        }
                        break;
                    case "AcSmSheet":
                        try
                        {
                            // Child sheet tasks
                            IAcSmSheet sheetFile = (IAcSmSheet)component;
                            string sheetName = sheetFile.GetName();
                            // The layout and file name are read before the DoNotPlot check, so an
                            // error reading them is logged even for a sheet that would be skipped.
                            string layoutName = sheetFile.GetLayout().GetName();
                            string filename = sheetFile.GetLayout().GetFileName();

                            // The break exits the switch, so a do-not-plot sheet is dropped and
                            // the loop continues.
                            if (sheetFile.GetDoNotPlot())
                            {
                                break;
                            }

                            // Sheet Processor:
                            if (!String.IsNullOrEmpty(sheetName))
                            {
                                // Sheets without a name are dropped. A named sheet records its
                                // layout's file and layout name under the current subset.
                                ComplexFileData tempData = CreateComplexFileData(filename, pSubset, layoutName);
                                sheetSetFiles.Add(tempData);
                            }
                        }
                        catch (Exception e)
                        {
                            PushbuttonPub.log.Err("MilaVan.AcadPlugin.24.ProcessEnumerator", null, e);
                        }
                        break;
                    // File references have no layout name, so the layout is left as an
                    // empty string.
                    case "AcSmFileReference":
                        {
                            // Unlike the subset and sheet cases, this case and the next have no
                            // try/catch. A failing cast or COM call here ends the whole walk and
                            // reaches the caller's outer catch, which returns whatever was
                            // collected.
                            AcSmFileReference fileReference = (AcSmFileReference)component;
                            ComplexFileData tempData = CreateComplexFileData(fileReference.GetFileName(), pSubset);
                            sheetSetFiles.Add(tempData);
                            break;
                        }
                    case "AcSmAcDbLayoutReference":
                        {
                            AcSmAcDbLayoutReference fileReference = (AcSmAcDbLayoutReference)component;
                            // A layout reference supplies both a file name and its own name, which
                            // becomes the Layout.
                            ComplexFileData tempData = CreateComplexFileData(fileReference.GetFileName(), pSubset, fileReference.GetName());
                            sheetSetFiles.Add(tempData);
                            break;
                        }
                    default:
                        // Any other component type is logged by name and otherwise ignored.
                        PushbuttonPub.log.Log("MilaVan.AcadPlugin.24.ProcessEnumerator", "Default case: " + name);
                        break;
                }//end switch
                // Advancing comes after the switch, so every break inside the cases still reaches
                // this call.
                component = iter.Next();
            }//end while
        }

        /// <summary>
        /// Builds one entry. pLayoutName defaults to an empty string for file references, and
        /// Origin is set to DST for every entry built here.
        /// </summary>
        private static ComplexFileData CreateComplexFileData(string pFileName, string pSubset, string pLayoutName = "")
        {
            ComplexFileData tempData = new ComplexFileData
            {
                Filename = pFileName,
                Layout = pLayoutName,
                Category = pSubset,
                Origin = "DST",
            };

            return tempData;
        }
    }
}
