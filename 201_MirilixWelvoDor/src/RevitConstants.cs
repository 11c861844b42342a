/*
 * Holds string constants: identifiers for saving 2D and 3D settings, PDF conversion, room export
 * and 3D file generation, plus error messages for 2D PDF, printing, clipboard, 3D PDF, U3D and 3D
 * settings failures.
 */
namespace Mirilix.WelvoDor
{
    public class RevitConstants
    {
        public const string SAVE_SETTINGS = "SaveSettings";
        public const string SAVE_VIEWS_SETTINGS = "SaveViewsSettings";
        public const string CONVERT_TO_PDF = "ConvertToPDF";
        public const string EXPORT_ROOMS_TO_SPACES = "ExportRoomsToSpaces";

        /// <summary>
        /// The two BEGIN values name the 3D PDF and U3D generation steps.
        /// </summary>
        public const string SAVE_3D_SETTINGS = "Save3DSettings";
        public const string COPY_3D_TO_CLIPBOARD = "Copy3DToClipboard";
        public const string BEGIN_GENERATE_3D_PDF = "BeginGenerate3DPDFFile";
        public const string BEGIN_GENERATE_U3D = "BeginGenerateU3DFile";

        /// <summary>
        /// Being const, these texts are embedded into callers at compile time, so edits need
        /// callers rebuilt.
        /// </summary>
        public const string ERROR_CREATING_PDF = "Error creating 2D PDF from Revit";
        public const string ERROR_PRINTING = "Error during printing 2D PDF from Revit";
        public const string ERROR_COPYING_3D_TO_CLIPBOARD = "Error copying 3D clipboard PDF from Revit";
        public const string ERROR_CREATING_3D_PDF = "Error creating 3D PDF from Revit";
        public const string ERROR_CREATING_3D_U3D = "Error creating 3D U3D from Revit";
        public const string ERROR_IN_3D_SETTINGS = "Error in Revit 3D settings";
    }
}
