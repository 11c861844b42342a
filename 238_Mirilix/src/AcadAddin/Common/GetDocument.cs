/*
 * Gets the COM AcadDocument behind a managed Document, for calls that need the COM API.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Mirilix.Interop.acad;

namespace Mirilix.AcadAddin.Common
{
    public class GetDocument
    {
        public static AcadDocument Get(Document doc)
        {
            return Utilities.As<AcadDocument>(doc.GetAcadDocument());
        }
    }
}
