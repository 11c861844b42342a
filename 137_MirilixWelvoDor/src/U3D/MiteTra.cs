/*
 * Specializes the shared export base types by adding only constructors and a project position
 * lookup taken at the model's origin.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Mirilix.WelvoDor.U3D
{
    public class ElementData : ElementDataBase
    {

    }

    /// <summary>
    /// This class is used for exporting an entire document.
    /// </summary>
    public class ExportContext : ExportContextBase
    {
        public ExportContext(UIDocument doc, string fileName, bool convertToPdf, Mirilix.Core.Utilities.GUI.IProgressCallback callback) : base(doc, fileName, convertToPdf, callback) { }

        public ExportContext(UIDocument doc, string fileName, bool convertToPdf) : base(doc, fileName, convertToPdf) { }

        protected override ProjectPosition GetProjectPosition(ProjectLocation pLocation)
        {
            XYZ                unAdjustedOrigin;
            // Passing a new zero point makes Revit report the project position at the internal
            // origin, not at any element.
            ProjectPosition    projectPosition    = pLocation.GetProjectPosition(unAdjustedOrigin = new XYZ());
            return projectPosition;
        }
    }
}
