// Written for the build: these names of AutoCAD's sheet-set type library (AcSmComponents) are used by this
// namespace's own interface declaration in src/IAcSmAcDbBlockRecordReference251.cs (as base, parameter and
// return types) but are declared nowhere in Mirilix.MilaVan.Interfaces251 (grep of the whole tree; where
// another version's namespace declares the same name, that is another type). No built file calls a member
// of them, so each is declared plain, with no members. No Guid or COM attribute is given to any of them:
// the namespace's own declarations keep theirs, and none is invented here.
namespace Mirilix.MilaVan.Interfaces251
{
    // Interfaces named as base, parameter or return types; derived interfaces redeclare every member they need.
    public interface IAcSmNamedAcDbObjectReference { }
    public interface IAcSmObjectId { }
    public interface IAcSmPersist { }

    // The type library's coclass names, used as parameter and return types.
    public interface AcSmAcDbDatabase { }
    public interface AcSmDSTFiler { }
    public interface AcSmDatabase { }
}
