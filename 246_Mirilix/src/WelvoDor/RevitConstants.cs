/*
 * Defines a set of fixed strings: CamelCase identifiers for settings, PDF conversion, room export
 * and 3D operations, followed by readable error messages about creating Revit PDF and U3D output.
 */
using Mirilix.Core.Logger;
using System;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.WelvoDor
{
    public class RevitConstants
    {
        /// <summary>
        /// Because these are const, each referencing assembly keeps its own copy of the value, so
        /// changing one means rebuilding those assemblies.
        /// </summary>
        public const String SAVE_SETTINGS = "SaveSettings";
        public const String SAVE_VIEWS_SETTINGS = "SaveViewsSettings";
        public const String CONVERT_TO_PDF = "ConvertToPDF";
        public const String EXPORT_ROOMS_TO_SPACES = "ExportRoomsToSpaces";

        //3D
        public const String SAVE_3D_SETTINGS = @"Save3DSettings";
        public const String COPY_3D_TO_CLIPBOARD = @"Copy3DToClipboard";
        public const String BEGIN_GENERATE_3D_PDF = "BeginGenerate3DPDFFile";
        public const String BEGIN_GENERATE_U3D = "BeginGenerateU3DFile";

        //Errors
        public const String ERROR_CREATING_PDF = "Error creating 2D PDF from Revit";
        public const String ERROR_PRINTING = "Error during printing 2D PDF from Revit";
        public const String ERROR_COPYING_3D_TO_CLIPBOARD = "Error copying 3D clipboard PDF from Revit";
        public const String ERROR_CREATING_3D_PDF = "Error creating 3D PDF from Revit";
        public const String ERROR_CREATING_3D_U3D = "Error creating 3D U3D from Revit";
        public const String ERROR_IN_3D_SETTINGS = "Error in Revit 3D settings";
    }
}
