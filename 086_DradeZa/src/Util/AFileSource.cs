using System;
using System.IO;

namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// The source of temporary file names for the engine and the application. The name keeps the base
    /// name the caller gives (e.g. the document's name), so the file is recognisable when attached or
    /// mailed, and sits in a folder of its own under the user's temp folder so that two calls never
    /// collide.
    /// </summary>
    public abstract class AFileSource
    {
        /// <summary>
        /// A path of a file that does not exist yet: %TEMP%\Mirilix Software\&lt;unique&gt;\&lt;base name&gt;&lt;extension&gt;.
        /// pFileName may be a path or a name with an extension; only its name without extension is kept.
        /// </summary>
        public static string GetTempFile(string pFileName, string pExtension)
        {
            string sName = string.IsNullOrEmpty(pFileName) ? null : global::System.IO.Path.GetFileNameWithoutExtension(pFileName);
            if (string.IsNullOrEmpty(sName))
                sName = Guid.NewGuid().ToString("N");
            foreach (char c in global::System.IO.Path.GetInvalidFileNameChars())
                sName = sName.Replace(c, '_');

            string sExt = pExtension ?? string.Empty;
            if (sExt.Length > 0 && sExt[0] != '.')
                sExt = "." + sExt;

            string sFolder = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), "Mirilix Software", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            return global::System.IO.Path.Combine(sFolder, sName + sExt);
        }
    }
}
