/*
 * Holds fixed string names for drawing actions, with a first group for settings and PDF conversion
 * and a second group for 3D output.
 */
namespace Mirilix.TordeNex
{
   public class AutocadConstants
   {
      public const string SAVE_SETTINGS = "SaveSettings";
      public const string CONVERT_TO_PDF = "ConvertToPDF";

      public const string SAVE_3D_SETTINGS = "Save3DSettings";
      public const string COPY_3D_TO_CLIPBOARD = "Copy3DToClipboard";
      public const string GENERATE_3D_PDF = "Generate3DPDFFile";
      public const string GENERATE_U3D = "GenerateU3DFile";
   }
}
