/*
 * Holds string constants; SAVE_SETTINGS names the analytics event the settings tab tracks when OK
 * is pressed.
 */
namespace Mirilix.CalsaNia
{
    internal class OutlookConstants
    {
        public const string SAVE_SETTINGS = "SaveSettings";
        public const string CONVERT_TO_PDF = "ConvertToPDF";
        public const string ERROR_LOADING_SETTINGS = "Error loading settings";
        public const string ERROR_CREATING_PDF = "Error creating PDF from Outlook";
    }
}
