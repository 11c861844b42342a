/*
 * Loads PostScript source embedded in this assembly's manifest resources and wraps it in a
 * PSReadStream for the interpreter. Each enum value selects one resource name. An unmapped value,
 * a missing resource or any exception gives null, and an exception is logged first.
 */
using System.IO;
using System.Reflection;
using Mirilix.Fonts;
using Mirilix.PostScript.Resources;
using Mirilix.PostScript.Streams;

namespace Mirilix.PostScript.Resources.PSFiles
{
    public static class PSFilesManager
    {
        public enum PSFileEnum
        {
            Type1FontInit
        }
        private const string TYPE1_FONT_INIT = "Type1FontInit.ps";

        public static PSReadStream GetPSFile(PSFileEnum pPSFile)
        {
            try
            {
                Stream oStream = null;

                if (pPSFile == PSFileEnum.Type1FontInit)
                {
                    var oAssembly = typeof(PSFilesManager).GetTypeInfo().Assembly;

                    // The manifest name is the dotted namespace prefix plus the file name, and a
                    // name with no matching resource yields a null stream.
                    oStream = oAssembly.GetManifestResourceStream("Mirilix.PostScript.Resources.PSFiles." + TYPE1_FONT_INIT);
                }

                if (oStream !=null)
                    return new PSReadStream(oStream);
            }
            catch (System.Exception ex)
            {
                FontUtil.DebugException(ex, "Error Loading Postscript Resource");
            }
            return null;
        }
    }
}
