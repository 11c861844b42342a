// Names of AutoCAD's sheet-set type library (AcSmComponents) that the interface declarations of
// Mirilix.MilaVan.Interfaces18 use as base, parameter and return types. With no Guid or COM attribute;
// a coclass name that AcadPlugin18's sheet-set walk calls members on derives from its default interface.
namespace Mirilix.MilaVan.Interfaces18
{
    // Interfaces named as base, parameter or return types; derived interfaces redeclare every member they need.
    public interface IAcSmEnumAcDbBlockRecordReference { }
    public interface IAcSmEnumProperty { }
    public interface IAcSmFileReference
    {
        string GetFileName();
    }

    // The sheet-set walk of AcadPlugin18: the manager, the database, the enumerator and the components it meets.
    public interface IAcSmSheetSetMgr
    {
        AcSmDatabase FindOpenDatabase(string bstrFilename);
        AcSmDatabase OpenDatabase(string bstrFilename, bool bFailIfAlreadyOpen);
        void Close(AcSmDatabase db);
    }
    public interface IAcSmEnumComponent
    {
        IAcSmComponent Next();
    }
    public interface IAcSmDatabase : IAcSmComponent
    {
        AcSmSheetSet GetSheetSet();
    }
    public interface IAcSmSubset : IAcSmComponent
    {
        string GetName();
        IAcSmEnumComponent GetSheetEnumerator();
    }
    public interface IAcSmSheetSet : IAcSmSubset { }
    public interface IAcSmSheet : IAcSmComponent
    {
        string GetName();
        AcSmAcDbLayoutReference GetLayout();
    }

    // The type library's coclass names, used as parameter and return types.
    public interface AcSmAcDbBlockRecordReference { }
    public interface AcSmAcDbDatabase { }
    public interface AcSmCustomPropertyBag { }
    public interface AcSmCustomPropertyValue { }
    public interface AcSmDSTFiler { }
    public interface AcSmDatabase : IAcSmDatabase { }
    public interface AcSmSheetSet : IAcSmSheetSet { }
    public interface AcSmSubset : IAcSmSubset { }
    public interface AcSmFileReference : IAcSmFileReference { }
    public interface AcSmAcDbLayoutReference : IAcSmNamedAcDbObjectReference { }
}
