/*
 * Holds the string constants for the program: short keys for settings, PDF conversion, room export
 * and 3D actions, and longer error texts.
 */
using System.Linq;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Every member is const and so implicitly static, so callers read these values through the
    /// type name and never need an instance.
    /// </summary>
    public class RevitConstants
    {
        public const string SAVE_SETTINGS = @"SaveSettings";
        public const string SAVE_VIEWS_SETTINGS = @"SaveViewsSettings";
        public const string CONVERT_TO_PDF = @"ConvertToPDF";
        public const string EXPORT_ROOMS_TO_SPACES = @"ExportRoomsToSpaces";

        // 3D settings
        public const string SAVE_3D_SETTINGS = @"Save3DSettings";
        public const string COPY_3D_TO_CLIPBOARD = @"Copy3DToClipboard";
        /// <summary>
        /// These two values end in File, though their constant names do not, so match on the string
        /// value and not on the name.
        /// </summary>
        public const string BEGIN_GENERATE_3D_PDF = @"BeginGenerate3DPDFFile";
        public const string BEGIN_GENERATE_U3D = @"BeginGenerateU3DFile";

        // Error resources to display to user
        public const string ERROR_CREATING_PDF = @"Error creating 2D PDF from Revit";
        public const string ERROR_PRINTING = @"Error during printing 2D PDF from Revit";
        public const string ERROR_COPYING_3D_TO_CLIPBOARD = @"Error copying 3D clipboard PDF from Revit";
        public const string ERROR_CREATING_3D_PDF = @"Error creating 3D PDF from Revit";
        public const string ERROR_CREATING_3D_U3D = @"Error creating 3D U3D from Revit";
        public const string ERROR_IN_3D_SETTINGS = @"Error in Revit 3D settings";
    }
}
