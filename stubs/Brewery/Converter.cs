// Plain stand-in, added to stubs/Brewery/PsDoc.cs: the conversion engine's converter (the concrete
// AConverter of 129, PbConverterEnu.MirilixConverter), not the engine. No engine stands behind it, so it
// offers no file type of its own; the types the plug-ins override through 129's
// AConverter.OverrideSupportedFileType are listed with the colour depths AConverter gives them (151's
// AConversionSettings reads them back). Converting needs the engine: it fails with NO_ENGINE.
using System.Collections;
using Mirilix.Core.Utilities;

namespace Mirilix.Brewery
{
    public class EngineConverter : AConverter
    {
        public EngineConverter()
        {
            m_eConverter = PbConverterEnu.MirilixConverter;
            m_oSupportedFileTypeList = new ArrayList();
            m_oDriveFileTypeColorDepthMap = new Hashtable();
        }

        public override string ErrorDescription => PsDoc.NO_ENGINE;

        public override bool IsPsFileTypeAvail(PbPsFileTypeEnu pPsFileType) => false;

        public override bool IsFileTypeAvail(ConverterFileType pFileType) => m_oSupportedFileTypeList.Contains(pFileType);

        public override bool IsColorDepthAvail(ConverterFileType pFileType, ConverterColorDepth pColorDepth)
        {
            Hashtable depths = m_oDriveFileTypeColorDepthMap[pFileType] as Hashtable;
            return depths != null && depths.ContainsKey(pColorDepth);
        }

        public override bool ProcessConvertPS(ConverterFileType pFileType, ArrayList pSource, string pTarget, bool pProcessAnnotations,
            ConverterColorDepth pColorDepth, JobOptions pJobOptions, ArrayList pdfLabels)
        {
            m_iErrorNumber = (int)PbSaveAsResultEnu.ConverterNotAvail;
            return false;
        }
    }
}
