// Names of AutoCAD's sheet-set type library (AcSmComponents) that the interface declarations of
// Mirilix.MilaVan.Interfaces17 use as base, parameter and return types. No built file calls a member of
// them, so each is declared plain, with no members and no Guid or COM attribute.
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
