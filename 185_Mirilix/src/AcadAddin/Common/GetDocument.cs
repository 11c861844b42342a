/*
 * Converts a managed AutoCAD Document into the COM AcadDocument interface by casting the object
 * that the document's GetAcadDocument extension returns.
 */
using Mirilix.Interop.acad;

using Autodesk.AutoCAD.ApplicationServices;

namespace Mirilix.AcadAddin.Common
{
    public class GetDocument
    {
        public static AcadDocument Get(Document doc)
        {
            return Mirilix.Interop.acad.Utilities.As<AcadDocument>(Autodesk.AutoCAD.ApplicationServices.DocumentExtension.GetAcadDocument(doc));
        }
    }
}
