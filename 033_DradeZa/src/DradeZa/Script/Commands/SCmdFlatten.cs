using System;
using System.Collections.Generic;


namespace DradeZa.Script.Commands
{
	/// <summary>
	/// Command: 
	/// flatten
	///     [<bool Recoverable>][<int Flags>][<range of pages>][<LayerName>]
	/// 
	/// Takes the current document and melts all the markups into the page content.
	/// 
	/// The [<bool Recoverable>] sets whether or not these flattened contents are recoverable 
	/// in the future.  Setting this value to true will create hidden content in the form of
	/// a PDF Optional Content Group.  Markups can then be located and unflattened by the
	///	PDF Layers dialog.
	/// 
	/// The [<int Flags>] tells flatten which markups to flatten. These flags are additive, 
	/// e.g. flagToFlatten + flagToFlatten2
	/// 
	/// Available Flags
	/// 
	/// flagDefault				= 8191
	/// flagFlattenImage		= 1
	/// flagFlattenCircle		= 2
	/// flagFlattenStamp		= 4
	/// flagFlattenSnapshot		= 8
	/// flagFlattenFreeText		= 16
	/// flagFlattenInk			= 32
	/// flagFlattenLine			= 64
	/// flagFlattenMeasureArea	= 128
	/// flagFlattenPolyLine		= 256
	/// flagFlattenPolygon		= 512
	/// flagFlattenSquare		= 1024
	/// flagFlattenTextMarkup	= 2048
	/// flagFlattenGroups		= 4096
	/// flagFlattenFileAttachment	= 8192
	/// flagFlattenFlag			= 16384
	/// flagFlattenTextNote		= 32768
	/// flagFlattenFormFields   = 65536
	/// 
	/// The default setting (8191) will flatten images, ellipses, 
	/// stamps, snapshots, text callouts, ink(includes highlights), 
	/// lines (includes arrows), measurement (length only), polylines (includes arrows), 
	/// polygons (includes arrows and clouds), rectangles, text markups and grouped markups.
	/// 
	/// The [<range of pages>] tells flatten which pages to flatten.
	/// It can be either a range or a single page
	/// e.g. 1-3 or 1
	/// Default: all pages
	/// 
	/// The [<LayerName>] is used to flatten markup content to a PDF Optional Content Group.
	/// Default: no layer (flattening isn't maked with a PDF Optional Content Group)
	/// </summary>
	internal class SCmdFlatten : ASCmd
	{
		public const string NAME = "Flatten";
		public const string NAME_LOWER = "flatten";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

		public override ScriptCmdTypeEnum CmdType
		{
			get
			{
				return ScriptCmdTypeEnum.All;
			}
		}

			/// <summary>
			/// Bit values must match the numbers listed in the help text, because scripts pass the
			/// sum as a plain integer.
			/// </summary>
			[Flags]
			private enum MarkupFlags
			{
				/// <summary>
				/// Default is 8191, which equals bits 0 through 12 from Image to Group.
				/// FileAttachment, Flags, Notes and FormFields are left out.
				/// </summary>
				Default					= 8191,
				Image					= (1),
				Ellipse					= (1 << 1),
				Stamp					= (1 << 2),
				Snapshot				= (1 << 3),
				TextAndCallout			= (1 << 4),
				InkAndHighlighter		= (1 << 5),
				LineAndDimension		= (1 << 6),
				MeasureArea				= (1 << 7),
				Polyline				= (1 << 8),
				PolygonAndCloud			= (1 << 9),
				Rectangle				= (1 << 10),
				TextMarkups				= (1 << 11),
				Group					= (1 << 12),
				FileAttachment			= (1 << 13),
				Flags					= (1 << 14),
				Notes					= (1 << 15),
				FormFields				= (1 << 16)
			}
		#region Help Information
		internal static HelpSCmd GetStaticHelpSCmd()
		{
			HelpSCmd oHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.All,
				"Takes the active document and flattens all markups to be part of the page content.");
			oHelp.AddParam("pRecoverable", SCmdParamType.Bool, true, @"true",
				"Specifies whether or not the flatten process is reversible");
			oHelp.AddParam("pFlags", SCmdParamType.NumberInt, true, @"8191",
				"Specifies what type of markups to flatten" + 
				"\r\n" +
				"\r\n  Default = 8191" +
				"\r\n  Image = 1" +
				"\r\n  Ellipse = 2" + 
				"\r\n  Stamp = 4" +
				"\r\n  Snapshot = 8" +
				"\r\n  Text and Callout = 16" +
				"\r\n  Ink and Highlighter = 32" +
				"\r\n  Line and Dimension = 64" +
				"\r\n  Measure Area = 128" +
				"\r\n  Polyline = 256" +
				"\r\n  Polygon and Cloud = 512" +
				"\r\n  Rectangle = 1024" +
				"\r\n  Text Markups = 2048" +
				"\r\n  Group = 4096" +
				"\r\n  File Attachment = 8192" +
				"\r\n  Flags = 16384" +
				"\r\n  Notes = 32768" +
				"\r\n  Form Fields = 65536" +
				"\r\n" +
				"\r\nAdd together all values that should be flattened" +
				"\r\n" +
				"\r\n");
			oHelp.AddParam("pPageRange", SCmdParamType.String, true, @"-1",
				"List or range of pages to be flattened, -1 will flatten all pages, exp: 1,2,10-20");
			oHelp.AddParam("pLayerName", SCmdParamType.String, true,
				"Layer Name to flatten markups to");
			oHelp.AddExample(SCmdExampleType.Script, "Flatten()");
			oHelp.AddExample(SCmdExampleType.Script, "Flatten(true)");
			oHelp.AddExample(SCmdExampleType.Script, "Flatten(true, 9) % Flattens Images (1) and Snapshots (8)");
			
			return oHelp;
		}
		#endregion

		#region Constructors
		public SCmdFlatten(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		public override bool Run()
		{
			ReportRun();

			if (m_oParameters.Count > 4)
				throw new Exception("Invalid Flattent Parameters");


			Document oDoc = m_oScriptEngine.ActiveDocument;


			// set the default values
			bool bRecoverable = true;
			// The default flag value equals MarkupFlags.Default.
			int iFlags = 8191;
			string sLayerName = null;
			List<int> oPages = new List<int>();



			// if the parameters contains recoverable then set it
			if (m_oParameters.Count >= 1)
				bRecoverable = bool.Parse(m_oParameters[0]);

			// if the parameters define flags then set them
			if (m_oParameters.Count >= 2)
				iFlags = int.Parse(m_oParameters[1]);

			// The value -1 is mapped to Default. Any other integer is cast as is, so unknown bits
			// are ignored by the masks below.
			MarkupFlags eMarkupFlags = (iFlags == -1) ? MarkupFlags.Default : 
				(MarkupFlags)iFlags;


			// if the parameters define pages then set them
			if (m_oParameters.Count >= 3)
				ParsePageRange(oDoc, m_oParameters[2], oPages);
			else
				AllPages(oDoc, oPages);


			if (m_oParameters.Count >= 4)
				sLayerName = m_oParameters[3];

			// An empty layer name is treated as none, so "" means no optional content group.
			if (string.IsNullOrEmpty(sLayerName))
				sLayerName = null;



			MeltMarkupOptions oMMI = new MeltMarkupOptions(m_oScriptEngine.GetApplication(), bRecoverable);

			// Each option is set by testing its own bit. For example, 9 sets FlattenBBImage (1)
			// and FlattenSnapshot (8) only.
			oMMI.FlattenBBImage		 = (eMarkupFlags & MarkupFlags.Image) == 
				MarkupFlags.Image;
			oMMI.FlattenCircle		 = (eMarkupFlags & MarkupFlags.Ellipse) == 
				MarkupFlags.Ellipse;
			oMMI.FlattenFileAttachment = (eMarkupFlags & MarkupFlags.FileAttachment) == 
				MarkupFlags.FileAttachment;
			oMMI.FlattenFlag		 = (eMarkupFlags & MarkupFlags.Flags) == 
				MarkupFlags.Flags;
			oMMI.FlattenFreeText	 = (eMarkupFlags & MarkupFlags.TextAndCallout) == 
				MarkupFlags.TextAndCallout;
			oMMI.FlattenGroups		 = (eMarkupFlags & MarkupFlags.Group) == 
				MarkupFlags.Group;
			oMMI.FlattenInk			 = (eMarkupFlags & MarkupFlags.InkAndHighlighter) == 
				MarkupFlags.InkAndHighlighter;
			oMMI.FlattenLine		 = (eMarkupFlags & MarkupFlags.LineAndDimension) == 
				MarkupFlags.LineAndDimension;
			oMMI.FlattenMeasureArea	 = (eMarkupFlags & MarkupFlags.MeasureArea) == 
				MarkupFlags.MeasureArea;
			oMMI.FlattenPolygon		 = (eMarkupFlags & MarkupFlags.PolygonAndCloud) == 
				MarkupFlags.PolygonAndCloud;
			oMMI.FlattenPolyLine	 = (eMarkupFlags & MarkupFlags.Polyline) == 
				MarkupFlags.Polyline;
			oMMI.FlattenSnapshot	 = (eMarkupFlags & MarkupFlags.Snapshot) == 
				MarkupFlags.Snapshot;
			oMMI.FlattenSquare		 = (eMarkupFlags & MarkupFlags.Rectangle) == 
				MarkupFlags.Rectangle;
			oMMI.FlattenTextMarkup	 = (eMarkupFlags & MarkupFlags.TextMarkups) == 
				MarkupFlags.TextMarkups;
			oMMI.FlattenTextNote	 = (eMarkupFlags & MarkupFlags.Notes) == 
				MarkupFlags.Notes;
			oMMI.FlattenTextStamp	 = (eMarkupFlags & MarkupFlags.Stamp) == 
				MarkupFlags.Stamp;
			// Redactions, signatures and other markups are never flattened, whatever the flags
			// say.
			oMMI.FlattenRedact		 = false; 
			oMMI.FlattenFormFields	 = (eMarkupFlags & MarkupFlags.FormFields) == 
				MarkupFlags.FormFields;
			oMMI.FlattenSignatures	 = false; 
			oMMI.FlattenEverythingElse = false; 

			// Page entries come from ParsePageRange or AllPages and index DocCatalog.Pages
			// directly.
			foreach(int iPageNumber in oPages)
			{
				// The layer flag is true only when a non-empty name was given.
				oDoc.DocCatalog.Pages[iPageNumber].MeltMarkups(
						oMMI,
						true,
						-1, 
						(null == sLayerName) ? false : true,
						sLayerName);

				// Memory is reclaimed after each page so large documents do not accumulate native
				// resources across the loop.
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();
			}

			return true;
		}
	}
}
