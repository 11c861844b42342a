/*
 * Maps a PSFileEnum value to a PostScript file embedded in the executing assembly and returns it
 * wrapped in a PSReadStream. It returns null when the value has no mapping, when the resource is
 * not found, or when loading throws.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;

using DradeZa.Util;
using DradeZa.Interfaces;
using Mirilix.PostScript.Streams;

namespace DradeZa.PostScript.Resources.PSFiles
{
    static class PSFilesManager
    {
        public enum PSFileEnum
        {
            Type1FontInit
        }

        public static PSReadStream GetPSFile(PSFileEnum pPSFile)
        {
            try
            {
                Stream s = null;
                switch (pPSFile)
                {
                    case PSFileEnum.Type1FontInit:
                        // The name must match the embedded resource name exactly; otherwise the
                        // stream is null.
                        s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Mirilix.PostScript.Resources.PSFiles.Type1FontInit.ps");
                        break;
                }
                if (s != null)
                    return new PSReadStream(s);
            }
            catch (Exception e)
            {
                // Reported, not rethrown, so callers must check for null.
                PDFUtil.Report.Err(e, "Error Loading Postscript Resource");
            }
            return null;
        }
    }
}
