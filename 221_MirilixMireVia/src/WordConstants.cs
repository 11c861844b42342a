/*
 * Holds shared string constants: two action names, for saving settings and for converting to PDF,
 * and three error texts for loading settings, creating a PDF and re-protecting.
 */
namespace Mirilix.MireVia
{
    internal class WordConstants
    {
        public const string SAVE_SETTINGS = "SaveSettings";
        public const string CONVERT_TO_PDF = "ConvertToPDF";

        public const string ERROR_LOADING_SETTINGS = "Error loading settings";
        public const string ERROR_CREATING_PDF = "Error creating PDF from Word";
        public const string ERROR_TRYING_TO_REPROTECT = "Error trying to re-protect word document";
    }
}
