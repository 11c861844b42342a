// Written for the build: these names of AutoCAD's sheet-set type library (AcSmComponents) are used by this
// namespace's own interface declarations (as base, parameter and return types) but are declared nowhere in
// Mirilix.MilaVan.Interfaces17 (grep of the whole tree; where another version's namespace declares the
// same name, that is another type). No built file calls a member of them, so each is declared plain, with
// no members. No Guid or COM attribute is given to any of them: the namespace's own declarations keep
// theirs, and none is invented here.
namespace Mirilix.MilaVan.Interfaces17
{
    // Interfaces named as base, parameter or return types; derived interfaces redeclare every member they need.
    public interface IAcSmAcDbObjectReference { }
    public interface IAcSmComponent { }
    public interface IAcSmEnumComponent { }
    public interface IAcSmEnumFileReference { }
    public interface IAcSmFileReference { }
    public interface IAcSmNamedAcDbObjectReference { }
    public interface IAcSmObjectId { }
    public interface IAcSmPersist { }

    // The type library's coclass names, used as parameter and return types.
    public interface AcSmAcDbDatabase { }
    public interface AcSmAcDbLayoutReference { }
    public interface AcSmCustomPropertyBag { }
    public interface AcSmDSTFiler { }
    public interface AcSmDatabase { }
    public interface AcSmSheetViews { }
}
