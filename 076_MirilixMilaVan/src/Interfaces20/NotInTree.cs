// Names of AutoCAD's sheet-set type library (AcSmComponents) that the interface declarations of
// Mirilix.MilaVan.Interfaces20 use as base, parameter and return types. With no Guid or COM attribute;
// a coclass name that AcadPlugin20's sheet-set walk calls members on derives from its default interface.
namespace Mirilix.MilaVan.Interfaces20
{
    // Enums used only as parameter and return types here (no member is named anywhere in this namespace).
    public enum AcSmEvent { }
    public enum AcSmLockStatus { }

    // Interfaces named as base, parameter or return types; derived interfaces redeclare every member they need.
    public interface IAcSmAcDbObjectReference { }

    // The sheet-set walk of AcadPlugin20: the manager and the interfaces of the components it meets.
    public interface IAcSmSheetSet : IAcSmSubset { }
    public interface IAcSmSheetSetMgr
    {
        AcSmDatabase FindOpenDatabase(string bstrFilename);
        AcSmDatabase OpenDatabase(string bstrFilename, bool bFailIfAlreadyOpen);
        void Close(AcSmDatabase db);
    }

    // The type library's coclass names, used as parameter and return types.
    public interface AcSmAcDbBlockRecordReference { }
    public interface AcSmAcDbDatabase { }
    public interface AcSmAcDbLayoutReference : IAcSmNamedAcDbObjectReference { }
    public interface AcSmCustomPropertyBag { }
    public interface AcSmCustomPropertyValue { }
    public interface AcSmDSTFiler { }
    public interface AcSmDatabase : IAcSmDatabase { }
    public interface AcSmSubset : IAcSmSubset, IAcSmSubset2 { }
    public interface AcSmFileReference : IAcSmFileReference { }
    public interface AcSmSheet { }
    public interface AcSmSheetSelSet { }
    public interface AcSmSheetSet : IAcSmSheetSet { }
    public interface AcSmSheetView { }
    public interface AcSmSheetViews { }
    public interface AcSmViewCategory { }
}
