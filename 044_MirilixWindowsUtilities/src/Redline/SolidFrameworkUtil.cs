/*
 * Defines short string keys for options, grouped by value prefix: "E_" for Excel, "P_" for
 * PowerPoint, "W_" for Word, "R_" for region and "O_" for OCR.
 */
using Mirilix.Core.Utilities;
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.Redline
{
    /// <summary>
    /// Holds only constants, with no state or methods, so nothing needs setting up before use.
    /// </summary>
    public class SolidFrameworkUtil
    {
        /// <summary>
        /// Const values are copied into referencing assemblies at compile time, so changing one
        /// requires rebuilding those callers.
        /// </summary>
        public const string EXCEL_WORKSHEET_MODE = "E_WM";
        public const string EXCEL_INCLUDE_NON_TABLE_CONTENT = "E_INTC";
        public const string EXCEL_COMBINE_TABLES = "E_CT";
        public const string EXCEL_THOUSANDS_SEPARATOR = "E_TS";
        public const string EXCEL_DECIMAL_SYMBOL = "E_DS";
        public const string EXCEL_AUTO_DETECT_SEPARATOR = "E_ADS";

        public const string PPT_DETECT_LISTS = "P_DT";
        public const string PPT_INCLUDE_MARKUPS = "P_IM";

        public const string WORD_RECONSTRUCTION_MODE = "W_RM";
        public const string WORD_HEADERS_FOOTERS = "W_HF";
        public const string WORD_DETECT_LISTS = "W_DL";
        public const string WORD_IMAGE_ANCHORING = "W_IA";
        public const string WORD_INCLUDE_MARKUPS = "W_IM";

        /// <summary>
        /// This group mixes prefixes: one "R_" region key, then three "O_" OCR keys.
        /// </summary>
        public const string REGION_INFO = "R_INFO";
        public const string OCR_NSE = "O_NSE";
        public const string OCR_USAGE = "O_U";
        public const string OCR_KEEP_INVISIBLE_TEXT = "O_KIT";
    }
}
