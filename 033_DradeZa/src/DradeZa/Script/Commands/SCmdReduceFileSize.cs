using System;
using System.Collections.Generic;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;

namespace DradeZa.Script.Commands
{
    internal class SCmdReduceFileSize : ASCmd
    {
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public const String NAME = "ReduceFileSize";
        public const String NAME_LOWER = "reducefilesize";

        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        #region Help
#if !WEBOE
        static internal HelpSCmd GetHelp()
        {
            HelpSCmd hSCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Takes the active document and reduces file size.");
            hSCmd.AddParam("pReduceImageLevel", SCmdParamType.String, true, "Low", "Specifies the compression ratio. Possible values are Low, Medium and High, the default is Low.");
            hSCmd.AddParam("pImageDPI", SCmdParamType.NumberInt, true, "150", "Specifies the Image's maximum DPI, the default is 150.");
            hSCmd.AddParam("pDropFonts", SCmdParamType.Bool, true, "true", "Specifies if Fonts will be dropped or not, the default is true.");
            hSCmd.AddParam("pDropMiscellaneous", SCmdParamType.Bool, true, "true", "Specifies if Metadata, Thumbnails, Private Data, Unused Resources will be dropped or not, the default is true.");
            hSCmd.AddParam("pCompressAllStreams", SCmdParamType.Bool, true, "true", "Compress All Streams, the default is true.");
            hSCmd.AddExample(SCmdExampleType.Script, "ReduceFileSize()");
            hSCmd.AddExample(SCmdExampleType.Script, "ReduceFileSize(\"High\", 150, true, true, true)");

            return hSCmd;
        }
#endif
        #endregion

        #region Construction
        public SCmdReduceFileSize(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : 
            base(pScriptEngine, pCmd, pParms) { }
        #endregion

        #region ASCmd
        public override Boolean RequiresFullRebuild { get { return true; } }

        public override Boolean Run()
        {
            ReportRun();

            // ReduceFileSize("Low", 150, true, true, true);
            if (m_oParameters.Count > 5)
                throw new Exception("Wrong number of ReduceFileSize parameters.");

            Document doc = m_oScriptEngine.ActiveDocument;

            if (doc == null)
                throw new Exception("No Active Document selected.");

            ReduceFileSizeOptionsManager rfsomanager = new ReduceFileSizeOptionsManager();

            ReduceFileSizeOptions reduceFSOpt = new ReduceFileSizeOptions();

            String ImageDensity = "low";
            if (m_oParameters.Count >= 1)
                ImageDensity = m_oParameters[0].ToLower();

            switch (ImageDensity)
            {
                case "low": reduceFSOpt = rfsomanager.GetPreset(0); break;
                case "medium": reduceFSOpt = rfsomanager.GetPreset(2); break;
                case "high": reduceFSOpt = rfsomanager.GetPreset(4); break;
                default: throw new Exception("Invalid ReduceImageLevel value. Accepted values are: Low, Medium, High.");
            }

            int sampling = 150;
            if(m_oParameters.Count >= 2)
                Int32.TryParse(m_oParameters[1], out sampling);

            if (sampling <= 0)
                throw new Exception("Invalid ImageDPI value."); 

            reduceFSOpt.Max8BitColorDPI = sampling;
            reduceFSOpt.MaxFullColorDPI = sampling;
            reduceFSOpt.MaxGrayscaleDPI = sampling;
            reduceFSOpt.MaxMonochromeDPI = sampling;

            if (m_oParameters.Count >= 3)
            {
                bool dropFonts = true;
                string strDropFonts = m_oParameters[2].ToLower();

                if (strDropFonts != "true" && strDropFonts != "false")
                    throw new Exception("Invalid DropFonts value. Accepted values are: true, false");

                Boolean.TryParse(m_oParameters[2], out dropFonts);
                reduceFSOpt.FontsDropEmbedded = dropFonts;
            }

            if (m_oParameters.Count >= 4)
            {
                bool dropMisc = true;
                string strDropMisc = m_oParameters[3].ToLower();

                if (strDropMisc != "true" && strDropMisc != "false")
                    throw new Exception("Invalid DropMiscellaneous value. Accepted values are: true, false");

                Boolean.TryParse(m_oParameters[3], out dropMisc);
                reduceFSOpt.DropMetaData = dropMisc;
                reduceFSOpt.DropEmbeddedThumbnails = dropMisc;
                reduceFSOpt.DropPrivateData = dropMisc;
                reduceFSOpt.DropUnusedResources = dropMisc;
                reduceFSOpt.DropFreeXRefs = dropMisc;
                reduceFSOpt.DereferenceNumbers = dropMisc;
                reduceFSOpt.CropToCropBox = dropMisc;
            }

            if (m_oParameters.Count >= 5)
            {
                bool compressAll = true;
                string strCompressAll = m_oParameters[4].ToLower();

                if (strCompressAll != "true" && strCompressAll != "false")
                    throw new Exception("Invalid CompressAllStreams value. Accepted values are: true, false");

                Boolean.TryParse(m_oParameters[4], out compressAll);
                reduceFSOpt.CompressAllStreams = compressAll;
            }

            bool cancel = false;
            int currentAction = 0;

            ReduceFileSizeData reduceFileSizeData = new ReduceFileSizeData(doc, reduceFSOpt);
            reduceFileSizeData.Init(ref cancel, currentAction);

            // make sure "special" options can't both be checked
            AdjustOptionSelection(reduceFileSizeData);

            Boolean returnValue = reduceFileSizeData.Apply(ref cancel, currentAction);
            return returnValue;
        }
        #endregion

        private void AdjustOptionSelection(ReduceFileSizeData pReduceFileSizeData)
        {
            if (pReduceFileSizeData.SizeOfMetaData == 0) { pReduceFileSizeData.ReduceFSOpt.DropMetaData = false; }
            if (pReduceFileSizeData.SizeOfPieceInfo == 0) { pReduceFileSizeData.ReduceFSOpt.DropPrivateData = false; }
            if (pReduceFileSizeData.SizeOfUncompressedStreams == 0) { pReduceFileSizeData.ReduceFSOpt.CompressAllStreams = false; }
            if (pReduceFileSizeData.SizeOfThumbs == 0) { pReduceFileSizeData.ReduceFSOpt.DropEmbeddedThumbnails = false; }
            if (pReduceFileSizeData.SizeOfUnusedResources == 0) { pReduceFileSizeData.ReduceFSOpt.DropUnusedResources = false; }

            // check to see if any images were found
            int totalImages = 0;
            int iCount;
            iCount = pReduceFileSizeData.CountImageFullColor;
            totalImages += iCount;
            iCount = pReduceFileSizeData.CountImage8BitColor;
            totalImages += iCount;
            iCount = pReduceFileSizeData.CountImageGrayscale;
            totalImages += iCount;
            iCount = pReduceFileSizeData.CountImageMonochrome;
            totalImages += iCount;

            // font state
            int countEmbedFonts, countUnembedFonts, bytesEmbedFonts, bytesUnembedFonts, countEmbedConsolidatedFonts, countUnembedConsolidatedFonts;
            pReduceFileSizeData.FontCountSize(out countEmbedFonts, out countUnembedFonts, out bytesEmbedFonts, out bytesUnembedFonts,
                                                out countEmbedConsolidatedFonts, out countUnembedConsolidatedFonts);

            // adjust certain checkbox defaults if warranted
            if (countEmbedFonts == 0) pReduceFileSizeData.ReduceFSOpt.FontsDropEmbedded = false;
            if ((countEmbedFonts == 0) && (countEmbedConsolidatedFonts == 0)) pReduceFileSizeData.ReduceFSOpt.FontsConsolidate = false;
        }
    }
}
