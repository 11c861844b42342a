using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Interop;
using AcadDocument = Mirilix.Interop.acad.AcadDocument;
using Autodesk.AutoCAD.Interop.Common;
using Mirilix.MilaVan.Interfaces251;
using SelviDex;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Microsoft.Win32;
using System.IO;
using Mirilix.Plugin.Localization;

namespace Mirilix.MilaVan
{
	/// <summary>Plugin to create PDF images of the current AutoCAD 2021 drawing.</summary>
	public class AcadPlugin251 : AcadPlugin
	{
		#region Constant

		/// <summary>
		/// The string "251" and the double 25.1 name the same release. Keep them in step, because
		/// callers may read either form.
		/// </summary>
		private const String PLUGIN_VERSION = "251";
		private const double VERSION_NUMBER = 25.1;

		#endregion

		#region Members

		/// <summary>
		/// Converter to interpret page scales
		/// </summary>
		private IScaleConverter m_oScaleConverter;

		#endregion

		#region Constructors

		public AcadPlugin251()
			: base()
		{
			// One converter is created per plugin and shared through ScaleConverter and
			// AvailablePageScales, so both expose the same list.
			m_oScaleConverter = new Autocad251ScaleConverter();
		}

		#endregion

		#region Overrides

		/// <summary>
		/// PC3 for DWF generation
		/// </summary>
		internal override String DWFPrinterName
		{
			get { return "Mirilix DWF10.pc3"; }
		}
		
		/// <summary>
		/// Maximum version is always set to the next in the sequence
		/// </summary>
		internal override double MaxVersion
		{
			// With MinVersion at 25.0 this yields 26.0, so changing MinVersion moves both bounds
			// together.
			get { return MinVersion + 1.0; }
		}

		/// <summary>
		/// The minimum version that this plugin supports
		/// </summary>
		internal override double MinVersion
		{
			// This bound is 25.0, while VersionNumber is 25.1, so the two values
			// are not interchangeable.
			get { return 25.0; }
		}

		/// <summary>
		/// The version of the AutoCAD that is stored as a string
		/// </summary>
		internal override String AcadPluginVersion
		{
			get { return PLUGIN_VERSION; }
		}

		/// <summary>
		/// Post Script printer filename (High Resolution)
		/// </summary>
		internal override String PC3_PS_PRINTER_HIGH
		{
			get { return "Mirilix PS10 HighRes.pc3"; } 
		}

		/// <summary>
		/// Post Script printer filename (Medium Resolution)
		/// </summary>
		internal override String PC3_PS_PRINTER_MED
		{
			get { return "Mirilix PS10 MidRes.pc3"; } 
		}

		/// <summary>
		/// PDF printer filename (High Resolution)
		/// </summary>
		internal override String PC3_PDF_PRINTER_HIGH
		{
			get { return "Mirilix PDF10 Printer HighRes.pc3"; } 
		}
		/// <summary>
		/// PDF printer filename (Medium Resolution)
		/// </summary>
		internal override String PC3_PDF_PRINTER_MED
		{
			get { return "Mirilix PDF10 Printer MidRes.pc3"; } 
		}

		/// <summary>
		/// Revision prefix.
		/// </summary>
		internal override String RevisionPrefix
		{
			get { return "R25."; } 
		}

		/// <summary>
		/// Version number
		/// </summary>
		internal override double VersionNumber
		{
			get { return VERSION_NUMBER; } 
		}

		public override int GetProductYear()
		{
			return 2021;
		}

		/// <summary>
		/// Override to create the native document implementation
		/// </summary>
		/// <returns></returns>
		override protected ANativeDoc CreateNativeDoc()
		{
			return new AcadNativeDoc251(this);
		}

        internal override AcadConversionSettings CreateAcadConversionSettings()
        {
			return new AcadConversionSettings251();
        }

		/// <summary>
		/// Create the AutoCAD 2021 Specific Page Setup
		/// </summary>
		/// <returns></returns>
		override internal AcadPageSetup CreatePageSetup()
		{
			return new AcadPageSetup251();
		}

        /// <summary>
        /// Setup variables once an AutoCAD document is opened.
        /// </summary>
        /// <param name="acadDoc"></param>
        override internal void SetupVariables(AcadDocument acadDoc)
        {
			short nTmpOpenPartial = 0;

            // The 0 is passed as a short to match nTmpOpenPartial. Whatever SetVar writes back
            // through ref is what OpenPartial keeps.
            SetVar(acadDoc, KEY_OPENPARTIAL, (short)0, ref nTmpOpenPartial);
            OpenPartial = nTmpOpenPartial;

        }

		/// <summary>
		/// For AutoCAD R18 (aka 2011) and above there is the potential for our pctables
		/// to conflict with the new driver ps12.hdi. Check for that here in the hopes that we can
		/// invalidate the printer driver loaded on that AutoCAD instance.
		/// </summary>
		/// <param name="folder"></param>
		/// <returns></returns>
		internal override bool PsPrinterExists(String folder)
		{
			// ps12.hdi is the driver for R18/2011 AutoCAD - if this exists in our printer's folder
			// then that implies that the current AutoCAD is configured with its own conflicting ps12.hdi.
			if (base.PsPrinterExists(folder) || File.Exists(folder + "\\ps12.hdi"))
			{
				return true;
			}

			// False only when neither the base check nor ps12.hdi in the given folder finds a
			// file.
			return false;
		}

		/// <summary>
		/// Method for performing reset preferences for AutoCAD versions
		/// that support the reset preferences operating.
		/// </summary>
		/// <returns>True, for supporting versions, the command succeeded</returns>
		internal override bool ResetPrefs()
		{
			// Silently returns true for this operating system or acad versions
			return true;
		}

        #endregion

		#region Properties

		public override List<string> AvailablePageScales
		{
			get { return m_oScaleConverter.AvailablePageScales; }
		}

		public override IScaleConverter ScaleConverter
		{
			get { return m_oScaleConverter; }
		}

		#endregion

		#region Processing Sheet Sets

		/// <summary>
		/// This processes the sheetset file input
		/// and extracts the list of layouts or drawings to preview. 
		/// A collection of ComplexFileData, containing the sheetset 
		/// names is returned. It does not handle the case where sheets are reordered
		/// </summary>
		/// <param name="filename">the .dst file for the </param>
		/// <returns></returns>
		internal override List<ComplexFileData> ProcessComplexFileTypeHelper(string filename)
		{
			List<ComplexFileData> sheetSetFiles = new List<ComplexFileData>();

			try
			{
				// If this ProgID is not registered, GetTypeFromProgID returns null and
				// CreateInstance throws. The outer catch logs it and the empty list is returned.
				Type oFileMgr = Type.GetTypeFromProgID("AcSmComponents.AcSmSheetSetMgr.25");

				// The as-cast yields null when the object lacks the interface. The null then fails
				// inside both inner tries, and the second one returns an empty list.
				IAcSmSheetSetMgr oMgr = Activator.CreateInstance(oFileMgr) as IAcSmSheetSetMgr;

				AcSmDatabase sMgrDb = null;
				bool bOpenedHere = false;

				try
				{
					// A database the manager already holds for this file is reused first. A
					// failure here is only logged, and the method falls through to opening the
					// file.
					sMgrDb = oMgr.FindOpenDatabase(filename);
				}
				catch (Exception e)
				{
					PushbuttonPub.log.Err(null, null, e);
				}

				try
				{
					if (sMgrDb == null)
					{
						// Opened only when no held database was found. If opening fails, the
						// method ends with an empty list.
						sMgrDb = oMgr.OpenDatabase(filename, false);
						bOpenedHere = true;
					}
				}
				catch (Exception eOpenErr)
				{
					PushbuttonPub.log.Err(null, null, eOpenErr);
					return new List<ComplexFileData>();
				}
				try
				{
					AcSmSheetSet sheetSet = sMgrDb.GetSheetSet();
					// Passing an empty string as a subset since this is the starting root subset
					ProcessEnumerator(sheetSet.GetSheetEnumerator(), sheetSetFiles, String.Empty);
				}
				finally
				{
					if (bOpenedHere)
					{
						oMgr.Close(sMgrDb);
					}
				}
			}
			catch (Exception e)
			{
				// Failures during enumeration land here too, so the caller gets the entries
				// gathered before the failure, not an empty list.
				PushbuttonPub.log.Err("MilaVan.AcadPlugin.251.ProcessComplexFileTypeHelper", null, e);
			}

			return sheetSetFiles;
		}

		/// <summary>
		/// Method is meant to be recursive to directly traverse nested sheet subsets
		/// </summary>
		/// <param name="iter"></param>
		/// <param name="sheetSetFiles">Data structure that stores information about one of
		/// the processed drawing layouts in the .dst file</param>
		/// <param name="pSubset">sheet subsets are not directly specified in a .dst
		/// but need to be resolved as we enumerate </param>
		private void ProcessEnumerator(IAcSmEnumComponent iter, List<ComplexFileData> sheetSetFiles, String pSubset)
		{
			// Next is called until it returns null. Subsets are walked depth-first, so their
			// sheets appear at the subset's position in enumeration order.
			for (IAcSmComponent oComp = iter.Next(); oComp != null; oComp = iter.Next())
			{
				// IAcSmPersist types and classes are defined here:
				// http://help.autodesk.com/view/ACD/2015/ENU/?guid=GUID-5B3D389E-081E-4104-A571-F153B493F26B
				string sTypeName = oComp.GetTypeName();
				switch (sTypeName)
				{
					case "AcSmSubset":
						// Any exception on this subset, including one from deeper recursion, is
						// logged. Entries added before it stay in the list, and
						// the loop moves on.
						try
						{
							AcSmSubset oSubset = (AcSmSubset)oComp;

							// Subsets have a name but not a file associated with it so we need to keep track
							// of them so that we can add it as a property of the sheets that are enumerated within it.
							string sChildSubsetName = oSubset.GetName();
							// Check whether we are overriding the default behavior to not publish a subset
							// if we are then we ignore the subset. This works in recursion because we are just
							// skipping this recursion loop.
							if(oSubset.GetOverrideSheetPublish())
							{
								continue;
							}

							// A subset with an empty name is skipped together with all its sheets.
							// Category holds only the innermost subset name, not a path.
							if (!String.IsNullOrEmpty(sChildSubsetName))
							{
								IAcSmEnumComponent childSubsetIter = oSubset.GetSheetEnumerator();
								ProcessEnumerator(childSubsetIter, sheetSetFiles, sChildSubsetName);
							}

						}
						catch (Exception e)
						{
							PushbuttonPub.log.Err("MilaVan.AcadPlugin.251.ProcessEnumerator", null, e);
						}
						break;


					case "AcSmSheet":
						try
						{
							IAcSmSheet oSheet = (IAcSmSheet)oComp;
							String sSheetName = oSheet.GetName();
							// get the layout name
							String sSheetLayoutName = oSheet.GetLayout().GetName();
							// get the layout file name
							String sSheetLayoutFilename = oSheet.GetLayout().GetFileName();
							string sSheetDisplayName = sSheetName + " (" + sSheetLayoutFilename + ")";
							// The layout is read before this check, so a sheet whose layout cannot
							// be read is dropped by the catch either way.
							if (oSheet.GetDoNotPlot())
							{
								continue;
							}
							// Sheets with an empty name are not added, even when they have a
							// layout file.
							if (!String.IsNullOrEmpty(sSheetName))
							{
								ComplexFileData cfd = new ComplexFileData()
								{
									Filename = sSheetLayoutFilename,
									Layout = sSheetLayoutName,
									Category = pSubset,
									Origin = "DST",
								};
								sheetSetFiles.Add(cfd);
							}
						}
						catch (Exception e)
						{
							PushbuttonPub.log.Err("MilaVan.AcadPlugin.251.ProcessEnumerator", null, e);
						}
						break;

					case "AcSmFileReference":
						{
							// This case has no try, so a failing cast or call here escapes every
							// recursion level to the outer catch and ends the whole enumeration.
							AcSmFileReference reference = (AcSmFileReference)oComp;
							ComplexFileData cfd = CreateComplexFileData(reference.GetFileName(), pSubset);

							sheetSetFiles.Add(cfd);
						}
						break;

					case "AcSmAcDbLayoutReference":
						{
							AcSmAcDbLayoutReference reference = (AcSmAcDbLayoutReference)oComp;
							// The reference's file name goes into Filename and its name into Layout.
							ComplexFileData cfd = CreateComplexFileData(reference.GetFileName(), pSubset, reference.GetName());

							sheetSetFiles.Add(cfd);
						}
						break;

					default:
						// Any other component type is only logged by name and contributes no
						// entry.
						PushbuttonPub.log.Log("MilaVan.AcadPlugin.251.ProcessEnumerator", "Default case: " + sTypeName);
						break;
				}
			}
		}

		/// <summary>
		/// Unifies file sheet set data structure to common form.
		/// </summary>
		/// <param name="pFileName">file name of the file reference or drawing layout</param>
		/// <param name="pSubset">Subset name containing the specified layout</param>
		/// <returns></returns>
		private static ComplexFileData CreateComplexFileData(string pFileName, string pSubset, string pLayoutName = "")
		{
			// Only layout references pass pLayoutName; other entries built here have an empty
			// layout. Origin matches the "DST" used for sheets.
			ComplexFileData cfd = new ComplexFileData()
			{
				Filename = pFileName,
				Layout = pLayoutName,
				Category = pSubset,
				Origin = "DST",
			};
			return cfd;
		}
		#endregion
    }
}
