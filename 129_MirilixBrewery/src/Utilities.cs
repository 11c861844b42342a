// The brewery's Utilities class (Mirilix.Brewery.Utilities, also named by 017_MirilixAdminLibrary as
// BBJobOptions), with the members the brewery's files call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace Mirilix.Brewery
{
    public partial class Utilities
    {
        /// <summary>
        /// The brewery's version, as 151's AboutForm shows it (it reads this from an instance). The
        /// brewery is compiled into the core, so it is that assembly's version.
        /// </summary>
        public string Version => typeof(Utilities).Assembly.GetName().Version.ToString();

        /// <summary>
        /// Numbers in job options, PostScript and pdfmark output always use '.' as decimal separator.
        /// </summary>
        public static NumberFormatInfo NFI = new CultureInfo("en-US", false).NumberFormat;

        /// <summary>
        /// A number as PostScript/pdfmark text: invariant, no exponent, trailing zeros dropped.
        /// </summary>
        public static string STR(double pValue)
        {
            return pValue.ToString("0.######", NFI);
        }

        /// <summary>
        /// Clamps a colour or alpha component to the range 0..1.
        /// </summary>
        public static double ZeroToOne(double pValue)
        {
            if (pValue < 0.0) return 0.0;
            if (pValue > 1.0) return 1.0;
            return pValue;
        }

        /// <summary>
        /// A component given as text (invariant number) clamped to 0..1.
        /// </summary>
        public static double ZeroToOne(string pValue)
        {
            return ZeroToOne(double.Parse(pValue, NFI));
        }

        /// <summary>
        /// The items separated by single spaces; numbers are written with STR.
        /// </summary>
        public static string ArrayStr(object[] pItems)
        {
            StringBuilder sb = new StringBuilder();
            foreach (object item in pItems)
            {
                if (sb.Length > 0) sb.Append(' ');
                if (item is double || item is float || item is decimal)
                    sb.Append(STR(Convert.ToDouble(item, NFI)));
                else
                    sb.Append(Convert.ToString(item, NFI));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The items as a PDF array: "[" + ArrayStr + "]".
        /// </summary>
        public static string PdfArrayStr(object[] pItems)
        {
            return "[" + ArrayStr(pItems) + "]";
        }

        /// <summary>
        /// A new unique path (without extension) in the brewery's temp folder; callers append the
        /// extension.
        /// </summary>
        public static string GetTempFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), BreweryConst.TEMP_MIRILIX_FOLDER.TrimEnd('\\'));
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, "brew" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// True when the file exists and cannot be opened exclusively. pLogError logs the failure.
        /// </summary>
        public static bool IsFileLocked(string pFile, bool pLogError)
        {
            try
            {
                if (File.Exists(pFile))
                {
                    using (new FileStream(pFile, FileMode.Open, FileAccess.Read, FileShare.None)) { }
                }
            }
            catch (Exception ex)
            {
                if (pLogError)
                    PsDoc.Log.Err("Utilities.IsFileLocked", pFile, ex);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The image resolutions offered to the user: the subkey names of the brewery's Resolutions
        /// key (the same key FormSettings lists).
        /// </summary>
        public static List<string> GetResolutions()
        {
            List<string> result = new List<string>();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Brewery\V45\Resolutions"))
            {
                if (key != null)
                    result.AddRange(key.GetSubKeyNames());
            }
            return result;
        }

        /// <summary>
        /// The folder holding the .joboptions files, one subfolder per application.
        /// </summary>
        public static string GetBrewerySettingsFolder()
        {
            return Path.Combine(Mirilix.Core.Utilities.Win32Util.ProgramDataProductFolder, @"Brewery\V45\Settings");
        }
    }
}
