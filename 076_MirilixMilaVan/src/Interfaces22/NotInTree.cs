// Names of AutoCAD's sheet-set type library (AcSmComponents) that the interface declarations of
// Mirilix.MilaVan.Interfaces22 use as base, parameter and return types. With no Guid or COM attribute;
// a coclass name that AcadPlugin22's sheet-set walk calls members on derives from its default interface.
namespace Mirilix.MilaVan.Interfaces22
{
    // Enums used only as parameter and return types here (no member is named anywhere in this namespace).
    public enum PropertyFlags { }

    // Interfaces named as base, parameter or return types; derived interfaces redeclare every member they need.
    public interface IAcSmEnumAcDbBlockRecordReference { }
    public interface IAcSmEnumComponent
    {
        IAcSmComponent Next();
    }
    public interface IAcSmEnumFileReference { }
    public interface IAcSmEnumProperty { }
    public interface IAcSmEnumSheetSelSet { }
    public interface IAcSmFileReference
    {
        string GetFileName();
    }
    public interface IAcSmNamedAcDbObjectReference { }
    public interface IAcSmObjectId { }
    public interface IAcSmPersist { }

    // The sheet-set walk of AcadPlugin22: the manager and the interfaces of the components it meets.
    public interface IAcSmSheetSetMgr
    {
        AcSmDatabase FindOpenDatabase(string bstrFilename);
        AcSmDatabase OpenDatabase(string bstrFilename, bool bFailIfAlreadyOpen);
        void Close(AcSmDatabase db);
    }
    public interface IAcSmDatabase : IAcSmComponent
    {
        AcSmSheetSet GetSheetSet();
    }
    public interface IAcSmSubset : IAcSmComponent
    {
        string GetName();
        bool GetOverrideSheetPublish();
        IAcSmEnumComponent GetSheetEnumerator();
    }
    public interface IAcSmSheetSet : IAcSmSubset { }

    // The type library's coclass names, used as parameter and return types.
    public interface AcSmAcDbBlockRecordReference { }
    public interface AcSmAcDbDatabase { }
    public interface AcSmAcDbLayoutReference : IAcSmAcDbLayoutReference { }
    public interface AcSmCustomPropertyBag { }
    public interface AcSmCustomPropertyValue { }
    public interface AcSmDSTFiler { }
    public interface AcSmDatabase : IAcSmDatabase { }
    public interface AcSmSheetSet : IAcSmSheetSet { }
    public interface AcSmSubset : IAcSmSubset { }
    public interface AcSmFileReference : IAcSmFileReference { }
    public interface AcSmSheetSelSet { }
    public interface AcSmSheetViews { }
}
