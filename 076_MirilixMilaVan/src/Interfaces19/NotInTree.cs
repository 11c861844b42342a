// Names of AutoCAD's sheet-set type library (AcSmComponents) that the interface declarations of
// Mirilix.MilaVan.Interfaces19 use as base, parameter and return types. No built file calls a member of
// them, so each is declared plain, with no members and no Guid or COM attribute.
namespace Mirilix.MilaVan.Interfaces19
{
    // Enums used only as parameter and return types here (no member is named anywhere in this namespace).
    public enum AcSmEvent { }
    public enum AcSmLockStatus { }
    public enum PropertyFlags { }

    // Interfaces named as base, parameter or return types; derived interfaces redeclare every member they need.
    public interface IAcSmAcDbObjectReference { }

    // The type library's coclass names, used as parameter and return types.
    public interface AcSmAcDbBlockRecordReference { }
    public interface AcSmAcDbDatabase { }
    public interface AcSmCustomPropertyBag { }
    public interface AcSmCustomPropertyValue { }
    public interface AcSmDSTFiler { }
    public interface AcSmDatabase { }
    public interface AcSmSheetSelSet { }
    public interface AcSmSheetSet { }
    public interface AcSmSheetView { }
    public interface AcSmViewCategory { }
}
