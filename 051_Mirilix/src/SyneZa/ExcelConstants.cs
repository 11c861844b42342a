using System.Linq;

namespace Mirilix.SyneZa
{
    /// <summary>
    /// These strings are only handed to analytics calls as event names and error labels, so editing
    /// one changes what gets recorded, not how anything here behaves.
    /// </summary>
    class ExcelConstants
    {
        /// <summary>
        /// Save settings sent through analytics so we know if the user is using settings
        /// </summary>
        public const string SAVE_SETTINGS = "SaveSettings";
        /// <summary>
        /// When there was an error loading Excel Settings, which would effect the end result of the file
        /// </summary>
        public const string ERROR_LOADING_SETTINGS = "Error loading settings";
        /// <summary>
        /// Sent an event to track statistics, due to errors in the conversion process. Will reveal if they switch to another tool to do this conversion process
        /// </summary>
        public const string ERROR_CREATING_PDF = "Error creating PDF from Excel";

        public const string CONVERT_TO_PDF = "ConvertToPDF";
    }
}
