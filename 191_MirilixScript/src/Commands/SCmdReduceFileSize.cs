/*
 * Runs the ReduceFileSize script command on the active document. It accepts up to five positional
 * parameters, starts from a ReduceFileSizeOptions preset chosen by the level string, and then
 * overrides image DPI and, when given, the font, miscellaneous and compression switches. Run
 * builds a ReduceFileSizeData from the document and options and calls Init.
 * OverrideOptionsOnDocumentContent then switches off options whose target content measures zero,
 * and Apply performs the reduction. That override sits between Init and Apply, so anything it
 * disables is already off when Apply runs.
 */
using System;
using System.Collections.Generic;

using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;

namespace Mirilix.Script.Commands
{
	internal class SCmdReduceFileSize : ASCmd
	{
		public const string NAME = "ReduceFileSize";
		public const string NAME_LOWER = "reducefilesize";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
		#region Properties
		public override ScriptCmdTypeEnum CmdType
		{
			get { return ScriptCmdTypeEnum.All; }
		}
		/// <summary>
		/// The five parameters are listed in positional order, and Run reads them by index in that
		/// same order (0 level, 1 DPI, 2 fonts, 3 miscellaneous, 4 compression), so reordering here
		/// means changing the indices in Run.
		/// </summary>
		internal static HelpSCmd BuildHelp()
		{
			HelpSCmd cmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Takes the active document and reduces file size.");
			cmd.AddParam("pReduceImageLevel", SCmdParamType.String, true, "Low", "Specifies the compression ratio. Possible values are Low, Medium and High, the default is Low.");
			cmd.AddParam("pImageDPI", SCmdParamType.NumberInt, true, "150", "Specifies the Image's maximum DPI, the default is 150.");
			cmd.AddParam("pDropFonts", SCmdParamType.Bool, true, "true", "Specifies if Fonts will be dropped or not, the default is true.");
			cmd.AddParam("pDropMiscellaneous", SCmdParamType.Bool, true, "true", "Specifies if Metadata, Thumbnails, Private Data, Unused Resources will be dropped or not, the default is true.");
			cmd.AddParam("pCompressAllStreams", SCmdParamType.Bool, true, "true", "Compress All Streams, the default is true.");

			cmd.AddExample(SCmdExampleType.Script, "ReduceFileSize()");
			cmd.AddExample(SCmdExampleType.Script, "ReduceFileSize(\"High\", 150, true, true, true)");

			return (cmd);
		}
		#endregion

		#region Constructor
		public SCmdReduceFileSize(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) :
			base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		#region Methods
		public override bool RequiresFullRebuild
		{
			get { return true; }
		}

		public override bool Run()
		{
			ReportRun();

			// Only an upper bound is enforced, so zero parameters is valid and gives the Low
			// preset at 150 DPI. Any switch not passed keeps whatever value the preset holds.
			if (m_oParameters.Count > 5)
			{
				throw new System.Exception("Wrong number of ReduceFileSize parameters.");
			}

			DradeZa.Document pdfDocument = m_oScriptEngine.ActiveDocument;

			if (pdfDocument == null)
			{
				throw new System.Exception("No Active Document selected.");
			}

			ReduceFileSizeOptions reduceFSOpt = new ReduceFileSizeOptions();

			string strReduceLevel = "low";

			if (m_oParameters.Count >= 1)
			{
				// Lowercasing makes the level case-insensitive, so "High" and "HIGH" both select
				// the high preset.
				strReduceLevel = m_oParameters[0].ToLower();
			}

			// Low, Medium and High map to presets 0, 2 and 4. Any other text, including an empty
			// string, throws before the document is touched.
			switch (strReduceLevel)
			{
				case "low":
					reduceFSOpt = ReduceFileSizeOptions.GetPreset(0);
					break;
				case "medium":
					reduceFSOpt = ReduceFileSizeOptions.GetPreset(2);
					break;
				case "high":
					reduceFSOpt = ReduceFileSizeOptions.GetPreset(4);
					break;
				default:
					{
						throw new System.Exception("Invalid ReduceImageLevel value. Accepted values are: Low, Medium, High.");
					}
			}

			int DPI = 150;

			if (m_oParameters.Count >= 2)
			{
				// TryParse writes 0 on failure, so a non-numeric value such as "abc" is rejected
				// by the check below instead of falling back to 150.
				Int32.TryParse(m_oParameters[1], out DPI);
			}

			if (DPI <= 0)
			{
				throw new System.Exception("Invalid ImageDPI value.");
			}

			// A single DPI cap is applied to all four image colour classes.
			reduceFSOpt.Max8BitColorDPI = DPI;
			reduceFSOpt.MaxFullColorDPI = DPI;
			reduceFSOpt.MaxGrayscaleDPI = DPI;
			reduceFSOpt.MaxMonochromeDPI = DPI;

			if (m_oParameters.Count >= 3)
			{
				bool dropFonts = true;

				string drop = m_oParameters[2].ToLower();

				// Values must be exactly true or false after lowercasing, which guarantees the
				// TryParse below succeeds. For example, "True" passes, while " true" with a space
				// throws.
				if (drop != "true" && drop != "false")
				{
					throw new System.Exception("Invalid DropFonts value. Accepted values are: true, false");
				}

				Boolean.TryParse(m_oParameters[2], out dropFonts);

				reduceFSOpt.FontsDropEmbedded = dropFonts;
			}

			if (m_oParameters.Count >= 4)
			{
				bool dropMisc = true;

				string drop = m_oParameters[3].ToLower();

				if (drop != "true" && drop != "false")
				{
					throw new System.Exception("Invalid DropMiscellaneous value. Accepted values are: true, false");
				}

				Boolean.TryParse(m_oParameters[3], out dropMisc);

				// One parameter drives seven options, including DereferenceNumbers and
				// CropToCropBox.
				reduceFSOpt.DropMetaData = dropMisc;
				reduceFSOpt.DropEmbeddedThumbnails = dropMisc;
				reduceFSOpt.DropPrivateData = dropMisc;
				reduceFSOpt.DropUnusedResources = dropMisc;
				reduceFSOpt.DropFreeXRefs = dropMisc;
				reduceFSOpt.DereferenceNumbers = dropMisc;
				reduceFSOpt.CropToCropBox = dropMisc;
			}

			// Because this runs after the miscellaneous block, DropFreeXRefs always ends up false,
			// whatever pDropMiscellaneous was.
			reduceFSOpt.DropFreeXRefs = false;

			if (m_oParameters.Count >= 5)
			{
				bool doCompress = true;

				string compress = m_oParameters[4].ToLower();

				if (compress != "true" && compress != "false")
				{
					throw new System.Exception("Invalid CompressAllStreams value. Accepted values are: true, false");
				}

				Boolean.TryParse(m_oParameters[4], out doCompress);

				reduceFSOpt.CompressAllStreams = doCompress;
			}

			// Cancel starts false and is passed by reference to both Init and Apply, together with
			// a Count of 0.
			bool Cancel = false;
			int Count = 0;

			ReduceFileSizeData reduceFSData = new ReduceFileSizeData(pdfDocument, reduceFSOpt);

			reduceFSData.Init(ref Cancel, Count);

			OverrideOptionsOnDocumentContent(reduceFSData);

			// The command succeeds or fails with Apply's return value.
			return reduceFSData.Apply(ref Cancel, Count);
		}

		/// <summary>
		/// Turns options off wherever the measured size or count for their content is zero. It only
		/// ever sets options to false and never to true, so an option the user disabled stays
		/// disabled.
		/// </summary>
		private void OverrideOptionsOnDocumentContent(ReduceFileSizeData reduceFSData)
		{
			// Check if the document has any MetaData information
			// Disable this option if no metadata is present in the document
			if (reduceFSData.SizeOfMetaData == 0)
			{
				reduceFSData.ReduceFSOpt.DropMetaData = false;
			}

			// Check if the document has any Piece Information
			// Disable this option if no Piece Information is present in the document
			if (reduceFSData.SizeOfPieceInfo == 0)
			{
				reduceFSData.ReduceFSOpt.DropPrivateData = false;
			}

			// Check if the document has any Uncompressed Streams
			// Disable this option if no Streams need compression
			if (reduceFSData.SizeOfUncompressedStreams == 0)
			{
				reduceFSData.ReduceFSOpt.CompressAllStreams = false;
			}

			// Check if the document has any Thumbnails
			// Disable this option if no Thumbnails are present in the document
			if (reduceFSData.SizeOfThumbs == 0)
			{
				reduceFSData.ReduceFSOpt.DropEmbeddedThumbnails = false;
			}

			// Check if the document has any Unused Resources
			// Disable this option if no Unused Resources are present in the document
			if (reduceFSData.SizeOfUnusedResources == 0)
			{
				reduceFSData.ReduceFSOpt.DropUnusedResources = false;
			}

			int fontCountTotal;
			int fontCountEmbedded;
			int fontCountEmbeddedSubset;
			int fontCountDuplicates;
			int fontCountUnencoded;
			int fontCountUnencodedDuplicates;

			reduceFSData.FontCountSize(
				out fontCountTotal,
				out fontCountEmbedded,
				out fontCountEmbeddedSubset,
				out fontCountDuplicates,
				out fontCountUnencoded,
				out fontCountUnencodedDuplicates);

			if (fontCountTotal == 0)
			{
				// With no fonts counted, there is nothing to drop.
				reduceFSData.ReduceFSOpt.FontsDropEmbedded = false;
			}

			// FontsConsolidate is never set from a parameter; it keeps its preset value unless
			// both the total and unencoded font counts are zero.
			if (fontCountTotal == 0 && fontCountUnencoded == 0)
			{
				reduceFSData.ReduceFSOpt.FontsConsolidate = false;
			}
		}
		#endregion
	}
}
