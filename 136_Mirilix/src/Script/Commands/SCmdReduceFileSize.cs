/*
 * Script command that shrinks the active document's file size. Run maps up to five optional
 * arguments onto ReduceFileSizeOptions: a preset level, a DPI cap for all image kinds, and
 * switches for fonts, miscellaneous data and stream compression. It then creates
 * ReduceFileSizeData over the document and calls Init. DisableUnnecessaryReprocess switches off
 * options that the measured data shows have nothing to act on, and Apply's result is returned as
 * the command result.
 */
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using System;
using System.Collections.Generic;

namespace Mirilix.Script.Commands
{
    internal class SCmdReduceFileSize : ASCmd
    {
        public new const string NAME = "ReduceFileSize";
        public new const string NAME_LOWER = "reducefilesize";
        public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }
		
		// create the HELP SCmd 
        internal static HelpSCmd createHelp()
        {
            HelpSCmd hscmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Takes the active document and reduces file size.");
            hscmd.AddParam("pReduceImageLevel", SCmdParamType.String, true, "Low", "Specifies the compression ratio. Possible values are Low, Medium and High, the default is Low.");
            hscmd.AddParam("pImageDPI", SCmdParamType.NumberInt, true, "150", "Specifies the Image's maximum DPI, the default is 150.");
            hscmd.AddParam("pDropFonts", SCmdParamType.Bool, true, "true", "Specifies if Fonts will be dropped or not, the default is true.");
            hscmd.AddParam("pDropMiscellaneous", SCmdParamType.Bool, true, "true", "Specifies if Metadata, Thumbnails, Private Data, Unused Resources will be dropped or not, the default is true.");
            hscmd.AddParam("pCompressAllStreams", SCmdParamType.Bool, true, "true", "Compress All Streams, the default is true.");
			hscmd.AddExample(SCmdExampleType.Script, "ReduceFileSize()");
			hscmd.AddExample(SCmdExampleType.Script, "ReduceFileSize(\"High\", 150, true, true, true)");
			
            return hscmd;
        }
		
        // constructor
        public SCmdReduceFileSize(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms) { }
		
        /// <summary>
        /// Always true for this command, whatever options are used.
        /// </summary>
        public override bool RequiresFullRebuild
        {
            get
            {
                return true;
            }
        }

        // Run
        public override bool Run()
        {
            ReportRun();

            //Check Parameters
            if (m_oParameters.Count > 5)
            {
                throw new Exception("Wrong number of ReduceFileSize parameters.");
            }

            //Get document
            var doc = m_oScriptEngine.ActiveDocument;
            if (doc == null)
            {
                throw new Exception("No Active Document selected.");
            }

            // Extract the Options
            ReduceFileSizeOptions opts = new ReduceFileSizeOptions();
            // The level defaults to "low" and is compared in lower case; Low, Medium and High
            // select presets 0, 2 and 4, and any other text throws.
            string preset = "low";

            if (m_oParameters.Count >= 1)
                preset = m_oParameters[0].ToLower();

            switch (preset)
            {
                case "low":
                    opts = ReduceFileSizeOptions.GetPreset(0);
                    break;
                case "medium":
                    opts = ReduceFileSizeOptions.GetPreset(2);
                    break;
                case "high":
                    opts = ReduceFileSizeOptions.GetPreset(4);
                    break;
                default:
                    throw new Exception("Invalid ReduceImageLevel value. Accepted values are: Low, Medium, High.");
            }
            int DPI = 150;
            // A DPI that fails to parse leaves DPI at 0, so it throws along with zero and negative
            // values; without the argument, 150 is used.
            if (m_oParameters.Count >= 2)
            {
                int.TryParse(m_oParameters[1], out DPI);
                if (DPI <= 0)
                {
                    throw new Exception("Invalid ImageDPI value.");
                }
            }
            // The same cap is applied to all four image kinds.
            opts.Max8BitColorDPI = DPI;
            opts.MaxFullColorDPI = DPI;
            opts.MaxGrayscaleDPI = DPI;
            opts.MaxMonochromeDPI = DPI;
            if (m_oParameters.Count >= 3)
            {
                bool dropFonts = true;
                string param = m_oParameters[2].ToLower();
                // The text must be "true" or "false" in any case before it is parsed, so values
                // like "1" or "yes" throw instead of silently meaning false.
                if (param != "true" && param != "false")
                {
                    throw new Exception("Invalid DropFonts value. Accepted values are: true, false");
                }

                bool.TryParse(m_oParameters[2], out dropFonts);
                opts.FontsDropEmbedded = dropFonts;
            }
            if (m_oParameters.Count >= 4)
            {
                bool dropMisc = true;
                string param = m_oParameters[3].ToLower();
                if (param != "true" && param != "false")
                {
                    throw new Exception("Invalid DropMiscellaneous value. Accepted values are: true, false");
                }

                // The one switch drives seven options together.
                bool.TryParse(m_oParameters[3], out dropMisc);
                opts.DropMetaData = dropMisc;
                opts.DropEmbeddedThumbnails = dropMisc;
                opts.DropPrivateData = dropMisc;
                opts.DropUnusedResources = dropMisc;
                opts.DropFreeXRefs = dropMisc;
                opts.DereferenceNumbers = dropMisc;
                opts.CropToCropBox = dropMisc;
            }
            // DropFreeXRefs is set to false after the switch above, so it ends false whatever the
            // fourth argument was.
            opts.DropFreeXRefs = false;
            if (m_oParameters.Count >= 5)
            {
                bool compressAll = true;
                string param = m_oParameters[4].ToLower();
                if (param != "true" && param != "false")
                {
                    throw new Exception("Invalid CompressAllStreams value. Accepted values are: true, false");
                }

                bool.TryParse(m_oParameters[4], out compressAll);
                opts.CompressAllStreams = compressAll;
            }
            // Reduce the File Size
            bool bCancel = false;
            // Init and Apply get the same cancel flag by reference and the same counter value.
            int UncomprConsumed = 0;
            ReduceFileSizeData objReduceFileSize = new ReduceFileSizeData(doc, opts);
            objReduceFileSize.Init(ref bCancel, UncomprConsumed);
            
            // TFS#883818 - Disable reprocess based on Size of specific items
            DisableUnnecessaryReprocess(objReduceFileSize);

            bool bWasProcessed = objReduceFileSize.Apply(ref bCancel, UncomprConsumed);
            return bWasProcessed;
        }
		
		// Disable reprocessing based on Size of specific items
		private void DisableUnnecessaryReprocess(ReduceFileSizeData reduceFileSizeData)
        {
    		if( reduceFileSizeData.SizeOfMetaData == 0)
            {
                reduceFileSizeData.ReduceFSOpt.DropMetaData = false;
            }
        
    		if( reduceFileSizeData.SizeOfPieceInfo == 0)
            {
                reduceFileSizeData.ReduceFSOpt.DropPrivateData = false;
            }
            
    		if( reduceFileSizeData.SizeOfUncompressedStreams == 0)
            {
                reduceFileSizeData.ReduceFSOpt.CompressAllStreams = false;
            }

    		if( reduceFileSizeData.SizeOfThumbs == 0)
            {
                reduceFileSizeData.ReduceFSOpt.DropEmbeddedThumbnails = false;
            }

    		if( reduceFileSizeData.SizeOfUnusedResources == 0)
            {
                reduceFileSizeData.ReduceFSOpt.DropUnusedResources = false;
            }
    		
            int imagesCount = 0;
            imagesCount += reduceFileSizeData.CountImageFullColor;
            imagesCount += reduceFileSizeData.CountImage8BitColor;
            imagesCount += reduceFileSizeData.CountImageGrayscale;
            imagesCount += reduceFileSizeData.CountImageMonochrome;
            
            int countEmb, sizeEmb, countTo, sizeTo, countNone, sizeNone;
            
            // Check Fonts
            reduceFileSizeData.FontCountSize(out countEmb, out sizeEmb, out countTo, out sizeTo, out countNone, out sizeNone);
            if( countEmb == 0)
            {
                reduceFileSizeData.ReduceFSOpt.FontsDropEmbedded = false;
            }
            if( (countEmb == 0) && (countNone == 0))
            {
                reduceFileSizeData.ReduceFSOpt.FontsConsolidate = false;
            }
        }

    }
}
