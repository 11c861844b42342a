/*
 * Holds fixed string constants: two short identifiers and three error message texts, with no
 * methods or state.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using SelviDex;


namespace Mirilix.BelnoTia
{
    class PowerPointConstants
    {

        public const String SAVE_SETTINGS = "SaveSettings";
        public const String CONVERT_TO_PDF = "ConvertToPDF";
        /// <summary>
        /// These three are plain message texts, unlike the two identifiers above.
        /// </summary>
        public const String ERROR_LOADING_SETTINGS = "Error loading settings";
        public const String ERROR_CREATING_PDF = "Error creating PDF from PowerPoint";
        public const String ERROR_INITIALIZNG = "Error Initializing PowerPoint plugin";

    }
}
