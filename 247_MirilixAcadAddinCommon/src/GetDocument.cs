/*
 * Wraps a managed AutoCAD Document as an AcadDocument by passing its GetAcadDocument object to
 * Utilities.As.
 */
using Autodesk.AutoCAD.ApplicationServices;

namespace Mirilix.AcadAddin.Common
{
    public class GetDocument
    {
        public static Mirilix.Interop.acad.AcadDocument Get(Document doc)
        {
            return Mirilix.Interop.acad.Utilities.As<Mirilix.Interop.acad.AcadDocument>(doc.GetAcadDocument());
        }
    }
}
