using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
	/// <summary>
	/// Script command that optionally saves the active document and then closes the document on top
	/// of the engine's stack; it is allowed in both the Normal and WatchedFolder command contexts
	/// because CMD_TYPE ORs the two flags.
	/// </summary>
	internal class SCmdClose : ASCmd
	{
		public const string NAME = "Close";
		/// <summary>
		/// Lowercase spelling of NAME; if the command is renamed, both constants must change
		/// together.
		/// </summary>
		public const string NAME_LOWER = "close";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal |
			ScriptCmdTypeEnum.WatchedFolder;

		public override ScriptCmdTypeEnum CmdType
		{ get { return SCmdClose.CMD_TYPE; } }

		/// <summary>
		/// Builds the help entry; the defaults shown here ("false" and "1") must stay in step with
		/// the defaults hard-coded in Run, since nothing links them.
		/// </summary>
		internal static HelpSCmd GetHelp()
		{
			HelpSCmd oHelp = new HelpSCmd(SCmdClose.NAME, CMD_TYPE,
				"Closes the active document removing it from the top of " +
				"the stack.");

			// Marked optional with default "false", which matches bDoSave starting as false in
			// Run.
			oHelp.AddParam("pSave", SCmdParamType.Bool, true, "false",
				"Boolean value specifying whether to save the document " +
				"before closing");
			// The numbers 0, 1 and 2 listed here are the only values the switch in Run accepts;
			// any other number throws there.
			oHelp.AddParam("pSaveMode", SCmdParamType.NumberInt, true, "1",
				"Save Mode as Follows:" + 
				"\r\n\r\n  0 = Incremental Updates" +
				"\r\n  1 = Publish" +
				"\r\n  2 = Publish Compressed");

			oHelp.AddExample(SCmdExampleType.Script, "Close()");
			oHelp.AddExample(SCmdExampleType.Script, "Close(true)");
			oHelp.AddExample(SCmdExampleType.Script, "Close(true, 2)");

			return oHelp;
		}

		public SCmdClose(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// Parses up to two parameters, saves only when asked, then always closes the peeked
		/// document and reports success; a parse or save failure throws before the close happens,
		/// so the document stays open.
		/// </summary>
		public override bool Run()
		{
			this.ReportRun();

			bool bDoSave = false;
			// Default save mode is PublishWithAttachments, the same mode that save mode 1 selects,
			// so Close(true) behaves like Close(true, 1).
			Document.SaveTypeEnum eSaveMode = 
				Document.SaveTypeEnum.PublishWithAttachments;
			switch (this.m_oParameters.Count)
			{
				case 0:
					break;
				case 1:
					// Boolean.Parse accepts "true" or "false" in any letter case and throws
					// FormatException for anything else, such as "1" or "yes".
					bDoSave = Boolean.Parse(this.m_oParameters[0]);
					break;
				case 2:
					bDoSave = Boolean.Parse(this.m_oParameters[0]);
					// The save mode is only parsed and checked when saving, so Close(false, 99)
					// passes without error and the second parameter is ignored.
					if (bDoSave)
					{
						Int32 vSaveMode = Int32.Parse(this.m_oParameters[1]);
						switch (vSaveMode)
						{
							case 0:
								eSaveMode = Document.SaveTypeEnum.
									IncrementalSaveWithAttachments;
								break;
							case 1:
								eSaveMode = Document.SaveTypeEnum.
									PublishWithAttachments;
								break;
							case 2:
								eSaveMode = Document.SaveTypeEnum.
									PublishCompressed;
								break;
							default:
								throw new Exception("Invalid Save Mode");
						}
					}
					break;
				// Three or more parameters are rejected outright.
				default:
					throw new Exception("Invalid Close Parameters");
			}

			// The save goes to the active document while the close goes to the peeked document;
			// the two calls must stay in this order so the save happens before the document leaves
			// the stack.
			if (bDoSave)
				this.m_oScriptEngine.SaveActiveDocument(eSaveMode);
			this.m_oScriptEngine.ClosePeekedDocument();
			return true;
		}
	}

	/// <summary>
	/// Script command that merges two or more PDF files into a fresh document and makes that
	/// document active only after every file was inserted.
	/// </summary>
	internal class SCmdCombine : ASCmd
	{
		public const string NAME = "Combine";
		public const string NAME_LOWER = "combine";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

		public override ScriptCmdTypeEnum CmdType
		{ get { return SCmdCombine.CMD_TYPE; } }

		internal static HelpSCmd GetHelp()
		{
			HelpSCmd oHelp = new HelpSCmd(SCmdCombine.NAME, CMD_TYPE,
				"Takes each file specified as a parameter and combines them " +
				"into a new PDF file \r\nthat becomes the active document. " +
				"The save command as seen in the example would \r\n" +
				"save the newly combined PDF file.");

			oHelp.AddParam("pFile1", SCmdParamType.String,	
				"Filename of the first pdf file to combine");
			oHelp.AddParam("pFile2", SCmdParamType.String,	
				"Filename of the second pdf file to combine");
			oHelp.AddParam("pFileN", SCmdParamType.String, true, true, 
				"Filename of additional pdf files to combine.");

			oHelp.AddExample(SCmdExampleType.Script, "Combine(“document1.pdf”, " +
				"“document2.pdf”, “document3.pdf” …)" +
				"\r\nSave(“output.pdf”)");
			
			return oHelp;
		}
		public SCmdCombine(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// Builds a new master document, inserts each listed file into it in parameter order, and
		/// activates the master only if every step succeeds.
		/// </summary>
		public override bool Run()
		{
			this.ReportRun();

			// At least two files are required; a single file is rejected even though the loop
			// would handle it.
			if (this.m_oParameters.Count < 2)
				throw new Exception("Invalid Combine Parameters");

			// The master is created under the fixed name "DocumentCombine.pdf"; a later Save
			// command gives the combined result its real file name.
			Document oDocMaster = this.m_oScriptEngine.GetDocumentHost().
				CreateNewDocument("DocumentCombine.pdf", true);

			// The outer try exists so that any failure in opening or inserting a file closes the
			// partly built master without saving and rethrows, so no half-combined document is
			// ever activated.
			try
			{
			for (int i = 0; i < this.m_oParameters.Count; i++)
			{
				// Opening happens outside the inner try, so if it throws there is no source
				// document to close and control goes straight to the outer catch.
				Document oPublishDoc = this.m_oScriptEngine.
					OpenDocument(this.m_oParameters[i]);
				try
				{
					// Inserts the whole source document into the master's page tree; the argument
					// values are passed as they stand to the library call.
					oDocMaster.DocCatalog.Pages.Insert(-1, oPublishDoc, 
						false, false, false, false, false, -1);
				}
				finally
				{
					if (oPublishDoc != null)
					{
						// A document tied to a DMS entry is checked back in before being closed.
						if (oPublishDoc.DMSDocument != null)
							oPublishDoc.DMSDocument.
								AutomatedCheckin(-1, null);
						// Closed with false as the second argument, the same as the master in the
						// failure path.
						this.m_oScriptEngine.GetDocumentHost().Close(oPublishDoc, false);
					}
				}
			}
			}
			catch
			{
				// Closes the unfinished master, then rethrows the original exception unchanged to
				// the caller.
				this.m_oScriptEngine.GetDocumentHost().Close(oDocMaster, false);
				throw;
			}
			// Reached only when every file was merged; the master becomes the new active document.
			this.m_oScriptEngine.GetDocumentHost().ActivateNewDocument(oDocMaster);
			return true;
		}
	}

	/// <summary>
	/// Script command that writes the active document's markups to a BAX file, with an optional
	/// user ID filter; it is allowed in every command context (ScriptCmdTypeEnum.All).
	/// </summary>
	internal class SCmdExport : ASCmd
	{
		public const string NAME = "Export";
		public const string NAME_LOWER = "export";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
		
		public override ScriptCmdTypeEnum CmdType
		{ get { return SCmdExport.CMD_TYPE; } }

		internal static HelpSCmd GetHelp() 
		{
			HelpSCmd oHelp = new HelpSCmd(SCmdExport.NAME, CMD_TYPE,
				"Exports the markups in the active document to the " +
				"specified output file \r\noptionally using a User ID to filter " +
				"on.");

			oHelp.AddParam("pOuputBAX", SCmdParamType.String, true,
				"BAX Filename",
				"Filename to export the markups into");
			oHelp.AddParam("pUserID", SCmdParamType.String, true,
				"User ID as used in bFX File Exchange to filter on when " +
				"exporting markups");

			oHelp.AddExample(SCmdExampleType.Script, "Export(“output.bax”)");
			oHelp.AddExample(SCmdExampleType.Script, "Export(“output.bax”, “12345”)");
			
			return oHelp;
		}

		public SCmdExport(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// Chooses the output path and ExportComments overload from the parameter count and returns
		/// the export's own success flag, unlike most commands here that always return true.
		/// </summary>
		public override bool Run()
		{
			this.ReportRun();

			bool bRet = false;

			switch (this.m_oParameters.Count)
			{
			// With no parameters the output sits beside the document: for a FileName of
			// "C:\docs\plan.pdf", Path.ChangeExtension yields "C:\docs\plan.bax".
			case 0:
				Document oDocOut = this.m_oScriptEngine.ActiveDocument;
				string sBaxFile = Path.ChangeExtension(oDocOut.FileName, ".bax");
				bRet = oDocOut.ExportComments(sBaxFile, true, false);
				break;
			case 1:
				Document oDocOut1 = this.m_oScriptEngine.ActiveDocument;
				bRet = oDocOut1.ExportComments(this.m_oParameters[0], true, false);
				break;
			// Two parameters select the overload that also takes the user ID as its second
			// argument.
			case 2:
				Document oDocOut2 = this.m_oScriptEngine.ActiveDocument;
				bRet = oDocOut2.ExportComments(this.m_oParameters[0], this.m_oParameters[1], true, false);
				break;
			// More than two parameters are rejected.
			default:
				throw new Exception("Invalid Export Parameters");
			}

			return bRet;
		}
	}

	/// <summary>
	/// Script command that reads one file property of the active document by key and either returns
	/// it or prints it, depending on the engine mode.
	/// </summary>
	internal class SCmdFilePropertyGet : ASCmd
	{	
		public const string NAME = "FilePropertyGet";
		public const string NAME_LOWER = "filepropertyget";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
		
		public override ScriptCmdTypeEnum CmdType
		{ get { return SCmdFilePropertyGet.CMD_TYPE; } }

		internal static HelpSCmd GetHelp() 
		{
			HelpSCmd oHelp = new HelpSCmd(SCmdFilePropertyGet.NAME, CMD_TYPE,
				"Returns the value of a file property that corresponds to the " +
				"key passed in as a \r\nparameter. When not running in the " +
				"%%Interactive Mode%%, this command will output the \r\n" +
				"result straight to the console without first outputting a count for " +
				"backwards \r\ncompatibility.", 
				SCmdReturnType.String);

			oHelp.AddParam("pKey", SCmdParamType.String, 
				"Key of file property to retrieve");

			oHelp.AddExample(SCmdExampleType.Script, "FilePropertyGet(“Author”)");
			
			return oHelp;
		}

		public SCmdFilePropertyGet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// Requires exactly one key; a missing value is shown as "&lt;Empty&gt;" rather than
		/// returned as null.
		/// </summary>
		public override bool Run(out List<string> pReturnValues)
		{
			this.ReportRun();

			// Stays null in non-interactive mode, where the value goes to the console instead of
			// the return list.
			pReturnValues = null;

			if (this.m_oParameters.Count == 1)
			{
				Document oDocOut = this.m_oScriptEngine.ActiveDocument;
				string sVal = oDocOut.DocumentInfo.GetInfo(this.m_oParameters[0]);
				// A null result from GetInfo, such as for a key that has no value, is replaced by
				// the literal "<Empty>", so callers cannot tell a missing key from a property
				// whose value is "<Empty>".
				string sDisplay = sVal ?? "<Empty>";
				// Interactive mode returns a one-element list; otherwise the bare value is written
				// to standard output so non-interactive runs print just the value.
				if (this.m_oScriptEngine.Interactive)
				{
					pReturnValues = new List<string>();
					pReturnValues.Add(sDisplay);
				}
				else
					Console.Out.WriteLine(sDisplay);
			}
			else 
				throw new Exception("Invalid FilePropertyGet Parameters");

			return true;
		}
	}

	/// <summary>
	/// Script command that returns the keys of all file properties of the active document as a
	/// string list.
	/// </summary>
	internal class SCmdFilePropertyList : ASCmd
	{	
		public const string NAME = "FilePropertyList";
		public const string NAME_LOWER = "filepropertylist";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
		
		public override ScriptCmdTypeEnum CmdType
		{ get { return SCmdFilePropertyList.CMD_TYPE; } }

		internal static HelpSCmd GetHelp() 
		{
			HelpSCmd oHelp = new HelpSCmd(SCmdFilePropertyList.NAME, CMD_TYPE,
				"Returns the keys of all file properties in the active " +
				"document as a list of strings.", 
				SCmdReturnType.StringList);
			
			oHelp.AddExample(SCmdExampleType.Script, "FilePropertyList()");
			
			return oHelp;
		}

		public SCmdFilePropertyList(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// Takes no parameters and fills the return list with every key reported by
		/// GetBuiltAllInInfo, in that dictionary's enumeration order; values are not included.
		/// </summary>
		public override bool Run(out List<string> pReturnValues)
		{
			this.ReportRun();

			// The list is created before the parameter check, so it is non-null on the success
			// path even when the document has no properties, giving an empty list.
			pReturnValues = new List<string>();

			if (this.m_oParameters.Count == 0)
			{
				Document oDocOut = this.m_oScriptEngine.ActiveDocument;
				// The keys are copied into a separate list before the loop.
				List<string> lstInfoKeys = new
					List<string>(oDocOut.DocumentInfo.GetBuiltAllInInfo().Keys);

				foreach (string sKey in lstInfoKeys)
				{
					pReturnValues.Add(sKey);
				}
			}
			else 
				throw new Exception("Invalid FilePropertyList Parameters");

			return true;
		}
	}

	/// <summary>
	/// Script command that sets one file property of the active document from a key and value pair;
	/// it is allowed in every command context (ScriptCmdTypeEnum.All).
	/// </summary>
	internal class SCmdFilePropertySet : ASCmd
	{	
		public const string NAME = "FilePropertySet";
		public const string NAME_LOWER = "filepropertyset";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
		
		public override ScriptCmdTypeEnum CmdType
		{ get { return SCmdFilePropertySet.CMD_TYPE; } }

		internal static HelpSCmd GetHelp() 
		{
			HelpSCmd oHelp = new HelpSCmd(SCmdFilePropertySet.NAME, CMD_TYPE,
				"Sets a file property in the active document based on the " +
				"specified key and value.");
			
			oHelp.AddParam("pKey", SCmdParamType.String, 
				"Key of file property to set");
			oHelp.AddParam("pValue", SCmdParamType.String, 
				"Desired value of file property");

			oHelp.AddExample(SCmdExampleType.Script, 
				"FilePropertySet(“Author”, “Homer J. Simpson”)");
			
			return oHelp;
		}

		public SCmdFilePropertySet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// Requires exactly two parameters, passes them to SetInfo unchanged, and reports success
		/// whenever SetInfo returns without throwing.
		/// </summary>
		public override bool Run()
		{
			if (this.m_oParameters.Count == 2)
			{
				string sKey = this.m_oParameters[0];
				string sValue = this.m_oParameters[1];
				Document oDocOut = this.m_oScriptEngine.ActiveDocument;
				oDocOut.DocumentInfo.SetInfo(sKey, sValue);
			}
			else 
				throw new Exception("Invalid FilePropertySet Parameters");
			
			return true;
		}
	}

	/// <summary>
	/// Script command that flattens selected markup types of the active document into page content,
	/// page by page, optionally onto a named layer.
	/// </summary>
	internal class SCmdFlatten : ASCmd
	{
		/// <summary>
		/// Bit values that script authors add together in the pFlags parameter; each bit switches
		/// on one group of options in Run.
		/// </summary>
		[Flags()]
		private enum MarkupFlags
		{
			/// <summary>
			/// 8191 is 2^13 - 1, so the default sets bits 0 through 12 (Image through Group) and
			/// leaves FileAttachment, Flags, Notes and FormFields unflattened.
			/// </summary>
			Default					= 8191,
			Image					= (1 << 0),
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
			FormFields				= (1 << 16),
		}

		public const string NAME = "Flatten";
		public const string NAME_LOWER = "flatten";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.AllWQ;
		
		public override ScriptCmdTypeEnum CmdType
		{ get { return SCmdFlatten.CMD_TYPE; } }

		/// <summary>
		/// The numbers in this help text repeat the MarkupFlags values and must be changed together
		/// with that enum.
		/// </summary>
		internal static HelpSCmd GetHelp() 
		{
			HelpSCmd oHelp = new HelpSCmd(SCmdFlatten.NAME, SCmdFlatten.CMD_TYPE,
				"Takes the active document and flattens all markups to be " +
				"part of the page content.");

			oHelp.AddParam("pRecoverable", SCmdParamType.Bool, true, "true",
				"Specifies whether or not the flatten process is reversible");
			oHelp.AddParam("pFlags", SCmdParamType.NumberInt, true, "8191",
				"Specifies what type of markups to flatten" +
				"\r\n\r\n  Default = 8191" +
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
				"\r\n\r\nAdd together all values that should be flattened" +
				"\r\n\r\n");

			oHelp.AddParam("pPageRange", SCmdParamType.String, true,
				"-1",
				"List or range of pages to be flattened, -1 will flatten " +
				"all pages, exp: 1,2,10-20");
			oHelp.AddParam("pLayerName", SCmdParamType.String, true,
				"Layer Name to flatten markups to");

			oHelp.AddExample(SCmdExampleType.Script, "Flatten()");
			oHelp.AddExample(SCmdExampleType.Script, "Flatten(true)");
			// Here 9 = 1 + 8, which turns on Image and Snapshot only.
			oHelp.AddExample(SCmdExampleType.Script, "Flatten(true, 9) % Flattens Images (1) and Snapshots (8)");

			return oHelp;
		}

		public SCmdFlatten(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// Parses up to four optional parameters (recoverable, flags, page range, layer), maps the
		/// flag bits onto a MeltMarkupOptions object, then melts the markups page by page.
		/// </summary>
		public override bool Run()
		{
			this.ReportRun();

			if (this.m_oParameters.Count > 4)
				throw new Exception("Invalid Flattent Parameters");

			Document oDocToProcess = this.m_oScriptEngine.ActiveDocument;
			bool bRecoverable = true;
			// Starts from the default mask so that one parameter, or none, flattens the thirteen
			// default types.
			Int32 iMarkupFlags = (Int32)MarkupFlags.Default;
			List<Int32> lstPagesToProcess = new List<Int32>();
			string sLayerName = null;

			if (this.m_oParameters.Count >= 1)
				bRecoverable = Boolean.Parse(this.m_oParameters[0]);

			if (this.m_oParameters.Count >= 2)
				iMarkupFlags = Int32.Parse(this.m_oParameters[1]);

			// A flag value of -1 is treated as the default mask 8191; any other integer is cast as
			// is, and bits above 16 have no effect because no option tests them.
			MarkupFlags eAnnotationFlags = (MarkupFlags)
				(iMarkupFlags == -1 ? (Int32)MarkupFlags.Default : iMarkupFlags);

			// With a third parameter, the page list comes from ParsePageRange; without one,
			// AllPages fills it. Either way the list holds the page indexes used in the loop
			// below.
			if (this.m_oParameters.Count >= 3)
				ParsePageRange(oDocToProcess, this.m_oParameters[2],
					lstPagesToProcess);
			else
				AllPages(oDocToProcess, lstPagesToProcess);

			if (this.m_oParameters.Count >= 4)
				sLayerName = this.m_oParameters[3];
			// An empty layer name counts as no layer, which later turns the layer switch off in
			// MeltMarkups.
			if (string.IsNullOrEmpty(sLayerName))
				sLayerName = null;

			// Each option below is set from one bit; for example, flags 9 set FlattenBBImage and
			// FlattenSnapshot to true and every other mapped option to false.
			MeltMarkupOptions meltOptions = new MeltMarkupOptions(this.m_oScriptEngine.GetDocumentHost(), bRecoverable);
			meltOptions.FlattenBBImage = (eAnnotationFlags & MarkupFlags.Image) == MarkupFlags.Image;
			meltOptions.FlattenCircle = (eAnnotationFlags & MarkupFlags.Ellipse) == MarkupFlags.Ellipse;
			meltOptions.FlattenFileAttachment = (eAnnotationFlags & MarkupFlags.FileAttachment) == MarkupFlags.FileAttachment;
			meltOptions.FlattenFlag = (eAnnotationFlags & MarkupFlags.Flags) == MarkupFlags.Flags;
			meltOptions.FlattenFreeText = (eAnnotationFlags & MarkupFlags.TextAndCallout) == MarkupFlags.TextAndCallout;
			meltOptions.FlattenGroups = (eAnnotationFlags & MarkupFlags.Group) == MarkupFlags.Group;
			meltOptions.FlattenInk = (eAnnotationFlags & MarkupFlags.InkAndHighlighter) == MarkupFlags.InkAndHighlighter;
			meltOptions.FlattenLine = (eAnnotationFlags & MarkupFlags.LineAndDimension) == MarkupFlags.LineAndDimension;
			meltOptions.FlattenMeasureArea = (eAnnotationFlags & MarkupFlags.MeasureArea) == MarkupFlags.MeasureArea;
			// The PolygonAndCloud bit drives two options, FlattenPolygon and FlattenCloud9, so
			// they are always on or off together.
			meltOptions.FlattenPolygon = (eAnnotationFlags & MarkupFlags.PolygonAndCloud) == MarkupFlags.PolygonAndCloud;
			meltOptions.FlattenCloud9 = (eAnnotationFlags & MarkupFlags.PolygonAndCloud) == MarkupFlags.PolygonAndCloud;
			meltOptions.FlattenPolyLine = (eAnnotationFlags & MarkupFlags.Polyline) == MarkupFlags.Polyline;
			meltOptions.FlattenSnapshot = (eAnnotationFlags & MarkupFlags.Snapshot) == MarkupFlags.Snapshot;
			meltOptions.FlattenSquare = (eAnnotationFlags & MarkupFlags.Rectangle) == MarkupFlags.Rectangle;
			meltOptions.FlattenTextMarkup = (eAnnotationFlags & MarkupFlags.TextMarkups) == MarkupFlags.TextMarkups;
			meltOptions.FlattenTextNote = (eAnnotationFlags & MarkupFlags.Notes) == MarkupFlags.Notes;
			meltOptions.FlattenTextStamp = (eAnnotationFlags & MarkupFlags.Stamp) == MarkupFlags.Stamp;
			// Redactions, signatures and all other markup types are never flattened, whatever bits
			// are passed.
			meltOptions.FlattenRedact = false;
			meltOptions.FlattenFormFields = (eAnnotationFlags & MarkupFlags.FormFields) == MarkupFlags.FormFields;
			meltOptions.FlattenSignatures = false;
			meltOptions.FlattenEverythingElse = false;

			// Pages are processed in the order the list holds them.
			foreach (Int32 i in lstPagesToProcess)
			{
				// The layer switch is true only when a non-empty layer name was given, and the
				// name is passed along with it.
				oDocToProcess.DocCatalog.Pages[i].MeltMarkups(meltOptions, 
					true, -1, (sLayerName != null), sLayerName);

				// After each page the code waits for pending finalizers and then forces a full
				// collection, which adds that cost to every page processed.
				GC.WaitForPendingFinalizers();
				GC.Collect();
			}
			return true;
		}
	}

	/// <summary>
	/// Script command that converts one or more image files into a single PDF and makes that PDF
	/// the active document.
	/// </summary>
	internal class SCmdOpenImage : ASCmd
	{
		public const string NAME = "OpenImage";
		public const string NAME_LOWER = "openimage";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
		
		public override ScriptCmdTypeEnum CmdType
		{ get { return SCmdOpenImage.CMD_TYPE; } }

		internal static HelpSCmd GetHelp() 
		{
			HelpSCmd oHelp = new HelpSCmd(SCmdOpenImage.NAME, CMD_TYPE,
				"Converts and combines image files to PDF and pushes it to " +
				"the top of the document \r\nstack thus making it active.");

			oHelp.AddParam("pImage1", SCmdParamType.String, false,
				"Filename of image to open");
			oHelp.AddParam("pImageN", SCmdParamType.String, true, true,
				"Filename of additional images to open");

			oHelp.AddExample(SCmdExampleType.Script, "OpenImage(“Picture1.jpg”)");
			oHelp.AddExample(SCmdExampleType.Script, "OpenImage(“drawing.tiff”, " +
				"“scan.png”, “photo.jpg”)");
			
			return oHelp;
		}

		public SCmdOpenImage(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// Checks that every listed file exists before converting any, so a missing file fails
		/// without creating a document; then converts the whole list in one call and activates the
		/// result.
		/// </summary>
		public override bool Run()
		{
			this.ReportRun();

			if (this.m_oParameters.Count < 1)
				throw new Exception("Invalid OpenImage Parameters");

			foreach (string sImageFile in this.m_oParameters)
				if (!File.Exists(sImageFile))
					throw new Exception("Image file not found: [" + sImageFile + "]");

			ImageToPDF oImageToPDF = new ImageToPDF();
			// All image paths are passed together as an array, in parameter order.
			Document oPDF = oImageToPDF.GetPDFDocument(this.m_oScriptEngine.GetDocumentHost(),
				true, false, -1, this.m_oParameters.ToArray());
			this.m_oScriptEngine.GetDocumentHost().ActivateNewDocument(oPDF);
			return true;
		}
	}

	/// <summary>
	/// Script command that imports markups from one or more BAX or PDF files into the active
	/// document; it is allowed in every command context (ScriptCmdTypeEnum.All).
	/// </summary>
	internal class SCmdImport : ASCmd
	{
		public const string NAME = "Import";
		public const string NAME_LOWER = "import";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
		public override ScriptCmdTypeEnum CmdType
		{ get { return SCmdImport.CMD_TYPE; } }

		internal static HelpSCmd GetHelp()
		{
			HelpSCmd oHelp = new HelpSCmd(SCmdImport.NAME, CMD_TYPE,
				"Imports the markups from list of files specified as " +
				"parameters into the active \r\ndocument.");

			oHelp.AddParam("pBAXorPDF", SCmdParamType.String, false, true,
				"Filename of a bax or pdf file to import into the active " +
				"document");

			oHelp.AddExample(SCmdExampleType.Script, "Import(“markups1.bax”, “markups2.bax” ...)");
			oHelp.AddExample(SCmdExampleType.Script, "Import(“revA.pdf” ...)");
			oHelp.AddExample(SCmdExampleType.Script, 
				"Import(“markups1.bax”, “revB.pdf” ...)");

			return oHelp;
		}

		public SCmdImport(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// Needs at least one file and passes all of them to ImportComments at once, returning that
		/// call's result as the command's success flag.
		/// </summary>
		public override bool Run()
		{
			this.ReportRun();

			if (this.m_oParameters.Count == 0)
				throw new Exception("Invalid Import Parameters");

			Document oDocOut = this.m_oScriptEngine.ActiveDocument;
			return oDocOut.ImportComments(this.m_oParameters.ToArray(), false, true);
		}
	}

	/// <summary>
	/// Script command that creates a new blank PDF, either letter-sized by default or from a given
	/// width, height, page count and page style.
	/// </summary>
	internal class SCmdNew : ASCmd
	{
		public const string NAME = "New";
		public const string NAME_LOWER = "new";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
		public override ScriptCmdTypeEnum CmdType
		{ get { return SCmdNew.CMD_TYPE; } }

		internal static HelpSCmd GetHelp()
		{
			HelpSCmd oHelp = new HelpSCmd(SCmdNew.NAME, CMD_TYPE,
				"Creates a new blank PDF file using the specified parameters " +
				"for width, height, \r\ncount and style. The default size is " + 
				"8.5x11”, the default count is 1, and the default \r\nstyle is " + 
				"blank.");

			oHelp.AddParam("pWidth", SCmdParamType.NumberFloat, true, "8.5",
				"Width of page in inches");
			oHelp.AddParam("pHeight", SCmdParamType.NumberFloat, true, "11",
				"Height of page in inches (required if width specified)");
			oHelp.AddParam("pCount", SCmdParamType.NumberInt, true, "1",
				"Number of pages to create on new document");
			oHelp.AddParam("pStyle", SCmdParamType.NumberInt, true, "0",
				"Page Style as follows:" +
				"\r\n\r\n0 = Blank" +
				"\r\n1 = Notebook" +
				"\r\n2 = 1/8” Grid" +
				"\r\n3 = ¼” Grid" +
				"\r\n4 = Engineering Grid" +
				"\r\n5 = 0.5 cm Grid" +
				"\r\n6 = 1 cm Grid" +
				"\r\n7 = ½” Isometric Grid" +
				"\r\n8 = 0.5 cm Isometric Grid");

			
			oHelp.AddExample(SCmdExampleType.Script, "New()");
			oHelp.AddExample(SCmdExampleType.Script, "New(8.5, 11)");
			oHelp.AddExample(SCmdExampleType.Script, "New(8.5, 11, 10, 3)");
			
			// Groups parameters 0 and 1 (width and height), matching Run, which rejects a width
			// given without a height.
			oHelp.AddGroup(0, 1);

			return oHelp;
		}

		public SCmdNew(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// Picks the NewDocument overload from the parameter count: 0, 2, 3 or 4 parameters are
		/// accepted, and 1 or more than 4 throws.
		/// </summary>
		public override bool Run()
		{
			this.ReportRun();

			switch (this.m_oParameters.Count)
			{
				case 0:
					this.m_oScriptEngine.NewDefaultLetterDocument();
					break;
				case 2:
					// Parsed with the PDFUtil.NFI format provider rather than the current culture,
					// so "8.5" reads the same way on every machine; the values are inches, per the
					// help text.
					float flWidth = float.Parse(this.m_oParameters[0],PDFUtil.NFI);
					float flHeight = float.Parse(this.m_oParameters[1],PDFUtil.NFI);
					// The size is validated before the engine creates anything, so a rejected size
					// leaves the document stack unchanged.
					ValidatePDFPageSize(flWidth, flHeight);
					this.m_oScriptEngine.NewDocument(flWidth, flHeight);
					break;
				case 3:
					float flWidth2 = float.Parse(this.m_oParameters[0],PDFUtil.NFI);
					float flHeight2 = float.Parse(this.m_oParameters[1],PDFUtil.NFI);
					ValidatePDFPageSize(flWidth2, flHeight2);
					// Int32.Parse rejects fractional counts such as "2.5" with a FormatException.
					Int32 iPageCount = Int32.Parse(this.m_oParameters[2]);
					this.m_oScriptEngine.NewDocument(flWidth2, flHeight2, iPageCount);
					break;
				case 4:
					float flWidth3 = float.Parse(this.m_oParameters[0],PDFUtil.NFI);
					float flHeight3 = float.Parse(this.m_oParameters[1],PDFUtil.NFI);
					ValidatePDFPageSize(flWidth3, flHeight3);
					Int32 iPageCount2 = Int32.Parse(this.m_oParameters[2]);
					// The integer is cast straight to Page.PageStyleEnum, so style 3 selects the
					// enum member whose value is 3.
					Page.PageStyleEnum eStyle = (Page.PageStyleEnum)
						Int32.Parse(this.m_oParameters[3]);
					this.m_oScriptEngine.NewDocument(flWidth3, flHeight3, iPageCount2, eStyle);
					break;
				default:
					throw new Exception("Invalid New Parameters");
			}
			return true;
		}
	}

	/// <summary>
	/// Script command that opens a PDF, with an optional password, through the script engine; it is
	/// allowed in both Normal and WatchedFolder contexts.
	/// </summary>
	internal class SCmdOpen : ASCmd
	{
		public const string NAME = "Open";
		public const string NAME_LOWER = "open";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal |
			ScriptCmdTypeEnum.WatchedFolder;
		public override ScriptCmdTypeEnum CmdType
		{ get { return SCmdOpen.CMD_TYPE; } }

		internal static HelpSCmd GetHelp()
		{
			HelpSCmd oHelp = new HelpSCmd(SCmdOpen.NAME, CMD_TYPE,
				"Opens the specified PDF file and pushes it to the top of " +
				"the document stack \r\nthus making it active. If a password is " +
				"required to open the PDF file, the \r\npassword can be passed " +
				"as the second parameter.");

			oHelp.AddParam("pFilename", SCmdParamType.String, false, 
				"Filename of PDF file to open");
			oHelp.AddParam("pPassword", SCmdParamType.String, true, 
				"Password to open PDF file");
			
			oHelp.AddExample(SCmdExampleType.Script, "Open(“document.pdf”)");
			oHelp.AddExample(SCmdExampleType.Script, "Open(“document.pdf”, “abacadabra”)");
			return oHelp;
		}

		public SCmdOpen(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// One parameter opens without a password and two pass the second as the password; any
		/// other count throws.
		/// </summary>
		public override bool Run()
		{
			this.ReportRun();

			if (this.m_oParameters.Count == 1)
				this.m_oScriptEngine.OpenDocument(this.m_oParameters[0]);
			else if (this.m_oParameters.Count == 2)
				this.m_oScriptEngine.OpenDocument(this.m_oParameters[0],
					this.m_oParameters[1]);
			else 
				throw new Exception("Invalid Open Parameters");
			return true;
		}
	}

	/// <summary>
	/// Script command that reports the number of pages in the active document, either as a return
	/// value or as console output.
	/// </summary>
	internal class SCmdPageCount : ASCmd
	{
		public const string NAME = "PageCount";
		public const string NAME_LOWER = "pagecount";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

		public override ScriptCmdTypeEnum CmdType
		{ get { return SCmdPageCount.CMD_TYPE; } }
	
		internal static HelpSCmd GetHelp() 
		{
			HelpSCmd oHelp = new HelpSCmd(SCmdPageCount.NAME, CMD_TYPE,
				"Returns the number of pages in the active document. When " +
				"not running in the \r\ninteractive mode, this command will " +
				"output the result straight to the console \r\nwithout first " +
				"outputting a count for backwards compatibility.",
				SCmdReturnType.NumberInt);
			
			oHelp.AddExample(SCmdExampleType.Script, "PageCount()");

			return oHelp;
		}

		public SCmdPageCount(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// Takes no parameters; like FilePropertyGet, it returns a one-element list in interactive
		/// mode and otherwise prints the count and leaves the list null.
		/// </summary>
		public override bool Run(out List<string> pReturnValues)
		{
			pReturnValues = null;
			if (this.m_oParameters.Count == 0)
			{
				Document oDocOut = this.m_oScriptEngine.ActiveDocument;
				// The count is turned into a string so it fits the string list used for all return
				// values.
				string sPageCount = oDocOut.DocCatalog.Pages.Count.ToString();
				if (this.m_oScriptEngine.Interactive)
				{
					pReturnValues = new List<string>();
					pReturnValues.Add(sPageCount);
				}
				else
					Console.Out.WriteLine(sPageCount);
			}
			else {
				throw new Exception("Invalid PageCount Parameters");
			}
			return true;
		}
	}
}
