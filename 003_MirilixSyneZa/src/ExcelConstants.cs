/*
 * Declares four string constants for the Excel plugin: two action identifiers and two error
 * message texts.
 */
using System.Linq;

namespace Mirilix.SyneZa
{
    /**
     * Constants used by the plugin
     */
    class ExcelConstants
    {
        public const string SAVE_SETTINGS = "SaveSettings";
        public const string CONVERT_TO_PDF = "ConvertToPDF";
        public const string ERROR_LOADING_SETTINGS = "Error loading settings";
        public const string ERROR_CREATING_PDF = "Error creating PDF from Excel";
    }
}
