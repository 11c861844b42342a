using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Windows.Utilities.UI;

namespace Mirilix.WelvoDor.U3D
{
   /// <summary>
   /// Wraps the entire 3d export process.
   /// </summary>
   public class ExportContext : ExportContextBase
   {
      /// <summary>
      /// Constructor that passes all settings and the callback to the base class.
      /// </summary>
      /// <param name="doc">The Revit document to export</param>
      /// <param name="fileName">The name to give the exported file</param>
      /// <param name="convertToPdf">Whether to convert the output to a PDF</param>
      /// <param name="callback">A callback object for reporting progress</param>
      public ExportContext(UIDocument doc, string fileName,
         bool convertToPdf, IProgressCallback callback)
         : base(doc, fileName, convertToPdf, callback)
      {
      }

      /// <summary>
      /// Constructor that allows the caller to not provide a callback.
      /// </summary>
      /// <param name="doc">The Revit document to export</param>
      /// <param name="fileName">The name to give the exported file</param>
      /// <param name="convertToPdf">Whether to convert the output to a PDF</param>
      public ExportContext(UIDocument doc, string fileName,
         bool convertToPdf)
         : base(doc, fileName, convertToPdf)
      {
      }

      /// <summary>
      /// Queries the ProjectLocation for the ProjectPosition using the null
      /// XYZ as the parameter.
      /// </summary>
      /// <param name="pLocation">The ProjectLocation to query</param>
      /// <returns>The corresponding ProjectPosition</returns>
      protected override ProjectPosition GetProjectPosition(
         ProjectLocation pLocation)
      {
         // The parameterless XYZ constructor gives the point (0, 0, 0), so the position returned
         // is the project's survey position measured at the internal origin rather than at some
         // picked point.
         XYZ xyzNullOrigin = new XYZ();
         // Revit exposes the indexed ProjectPosition property through this get_ accessor method;
         // the result describes the location's offset and rotation at the point passed in, so
         // changing the point changes the reported position.
         return pLocation.get_ProjectPosition(xyzNullOrigin);
      } // GetProjectPosition
   } // ExportContext
}
