// Stand-in for AutoCAD's COM interop assemblies (Autodesk.AutoCAD.Interop and Autodesk.AutoCAD.Interop.Common):
// AutoCAD is a host program and is not rebuilt. 076's sheet-set declarations for AutoCAD 2025 (Interfaces25,
// Interfaces251) import both namespaces and name AcadObject and AcadDatabase only as parameter types of
// SetAcDbObject/ResolveAcDbObject; nothing built calls a member. A namespace exists in C# only with a type in it,
// so Autodesk.AutoCAD.Interop holds one of AutoCAD's own names, with no members. No Guid or COM attribute.
namespace Autodesk.AutoCAD.Interop
{
    public interface AcadApplication { }
}

namespace Autodesk.AutoCAD.Interop.Common
{
    public interface AcadObject { }
    public interface AcadDatabase { }
}
