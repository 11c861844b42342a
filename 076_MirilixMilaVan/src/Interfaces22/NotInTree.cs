// Names of AutoCAD's sheet-set type library (AcSmComponents) that the interface declarations of
// Mirilix.MilaVan.Interfaces22 use as base, parameter and return types. No built file calls a member of
// them, so each is declared plain, with no members and no Guid or COM attribute.
namespace Mirilix.MilaVan.Interfaces22
{
    // Enums used only as parameter and return types here (no member is named anywhere in this namespace).
    public enum PropertyFlags { }

    // Interfaces named as base, parameter or return types; derived interfaces redeclare every member they need.
    public interface IAcSmEnumAcDbBlockRecordReference { }
    public interface IAcSmEnumComponent { }
    public interface IAcSmEnumFileReference { }
    public interface IAcSmEnumProperty { }
    public interface IAcSmEnumSheetSelSet { }
    public interface IAcSmFileReference { }
    public interface IAcSmNamedAcDbObjectReference { }
    public interface IAcSmObjectId { }
    public interface IAcSmPersist { }

    // The type library's coclass names, used as parameter and return types.
    public interface AcSmAcDbBlockRecordReference { }
    public interface AcSmAcDbDatabase { }
    public interface AcSmAcDbLayoutReference { }
    public interface AcSmCustomPropertyBag { }
    public interface AcSmCustomPropertyValue { }
    public interface AcSmDSTFiler { }
    public interface AcSmDatabase { }
    public interface AcSmSheetSelSet { }
    public interface AcSmSheetViews { }
}
