// Plain stand-in, added to stubs/Brewery/PsDoc.cs (the conversion engine's document), not the engine.
// Only the members that 181's PSConverter and 127's PrintJobConverter call: adding input files keeps
// them as PsDoc.cs does; the save-as dialog answers as a cancelled one (PsDoc.cs); saving needs the
// engine and answers ConverterNotAvail, so no output file is listed.
using System.Collections;
using System.Windows.Forms;
using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Brewery
{
    public partial class PsDoc
    {
        /// <summary>Adds a PostScript file (page count unknown until the engine reads it).</summary>
        public PbAddPsFileResultEnu AddPsFile(string pFileName, JobOptions pJobOptions)
        {
            return (PbAddPsFileResultEnu)DoAddPsFileEx(pFileName, 0, pJobOptions, (int)PbPsFileTypeEnu.GenericPsFile, null);
        }

        /// <summary>Adds a PDF file to be combined with the PostScript input.</summary>
        public PbAddPsFileResultEnu AddPdfFile(string pFileName, JobOptions pJobOptions, bool pIsFilenameBookmarks)
        {
            return (PbAddPsFileResultEnu)DoAddPsFileEx(pFileName, 0, pJobOptions, (int)PbPsFileTypeEnu.GenericPsFile, null);
        }

        /// <summary>The append mode is read by the engine's save; nothing to update without it.</summary>
        public void UpdateAppendMode(string pAppName)
        {
        }

        public PbSaveAsResultEnu SaveAs2(IWin32Window pOwner, string pFileName, string pAppName, JobOptions pJobOptions,
            bool pReadOpenInViewer, bool pSilent, IProgressCallback pProgress, bool pApplySecurity)
        {
            return PbSaveAsResultEnu.ConverterNotAvail;
        }

        /// <summary>How the save-as step asks for the output name.</summary>
        public enum prompt
        {
            noDialog
        }

        public string ShowSaveAsEx(IWin32Window pOwner, string pNativeDocFileName, string pAppName, string pExeName, prompt pPrompt, out JobOptions pJobOptions)
        {
            return DoShowSaveAs(pOwner, pNativeDocFileName, pAppName, pExeName, false, out pJobOptions);
        }

        public ABrewFile GetInputFile(int pIndex)
        {
            return DoGetInputFile(pIndex);
        }

        public pbSaveAsResultEnu SaveAsEx(IWin32Window pOwner, string pFileName, int[] pRegCodes, pbConverterEnu pConverter, pbFileTypeEnu pFileType,
            pbColorDepthEnu pColorDepth, bool pSilent, bool pReadOpenInViewer, bool pApplySecurity, bool pPrompt, bool pDeleteSource, JobOptions pJobOptions)
        {
            return pbSaveAsResultEnu.ConverterNotAvail;
        }

        /// <summary>The files the last save wrote.</summary>
        public ArrayList OutputFiles { get; } = new ArrayList();
    }

    public partial class Utilities
    {
        public AConverter Converter => GetConverter();
    }
}
