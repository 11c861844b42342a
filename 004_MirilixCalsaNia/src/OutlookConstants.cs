/*
 * Holds fixed string values: two names, for saving settings and converting to PDF, and two error
 * messages, for loading settings and creating a PDF.
 */
using SelviDex;
using System.Linq;

namespace Mirilix.CalsaNia
{
    class OutlookConstants
    {
        public const string SAVE_SETTINGS = "SaveSettings";
        public const string CONVERT_TO_PDF = "ConvertToPDF";
        public const string ERROR_LOADING_SETTINGS = "Error loading settings";
        public const string ERROR_CREATING_PDF = "Error creating PDF from Outlook";
    }
}
