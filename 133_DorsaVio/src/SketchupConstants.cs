/*
 * Groups string constants: a base Sketchup name, three year-suffixed variants, and names for
 * beginning and running 3D PDF generation and for saving 3D settings.
 */
namespace DorsaVio
{
  /// <summary>
  /// This class contains constants dealing with Sketchup.
  /// </summary>
  public class SketchupConstants
  {
    public const string SKETCHUP = "Sketchup";
    public const string SKETCHUP_2017 = "Sketchup2017";
    public const string SKETCHUP_2018 = "Sketchup2018";
    public const string SKETCHUP_2019 = "Sketchup2019";
    public const string BEGIN_GENERATE_3D_PDF = "BeginGenerate3DPDFFile";
    public const string GENERATE_3D_PDF = "Generate3DPDFFile";

    public const string SAVE_3D_SETTINGS = "Save3DSettings";



  }
}
