/*
 * Wraps 3D PDF conversion in a static call that returns the converter's result, or false after
 * logging any exception through the model given to Set3DModel.
 */
using System;


namespace DorsaVio
{
  internal class ThreeD2PDFCommand
  {
    private static _3DModel m_o3DModel;

    public static Boolean GeneratePDFFile(String pFilename)
    {
      var bRetVal = true;

      try
      {
        var o3DConversion = new _3DConversion();
        bRetVal = o3DConversion.DoConvertTo3DPDF(pFilename);
      }
      catch (Exception oException)
      {
        // Logging relies on Set3DModel having stored a model; m_o3DModel is read only on this
        // path.
        m_o3DModel.Logger.Err("ThreeD2PDFCommand.GeneratePDFFile", null, oException);
        bRetVal = false;
      }

      return bRetVal;
    }

    public static void Set3DModel(_3DModel p3DModel)
    {
      m_o3DModel = p3DModel;
    }
  }
}
