// Names of AutoCAD's sheet-set type library (AcSmComponents) that the interface declaration in
// src/IAcSmAcDbBlockRecordReference251.cs uses as base, parameter and return types. With no Guid or COM
// attribute; a coclass name that AcadPlugin251's sheet-set walk calls members on derives from its default interface.
namespace Mirilix.MilaVan.Interfaces251
{
    // Interfaces named as base, parameter or return types; derived interfaces redeclare every member they need.
    public interface IAcSmNamedAcDbObjectReference { }
    public interface IAcSmObjectId { }
    public interface IAcSmPersist { }

    // The sheet-set walk of AcadPlugin251: the manager, the database, the enumerator and the components it meets.
    public interface IAcSmSheetSetMgr
    {
        AcSmDatabase FindOpenDatabase(string bstrFilename);
        AcSmDatabase OpenDatabase(string bstrFilename, bool bFailIfAlreadyOpen);
        void Close(AcSmDatabase db);
    }
    public interface IAcSmComponent : IAcSmPersist
    {
        string GetTypeName();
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
        bool GetOverrideSheetPublish();
        IAcSmEnumComponent GetSheetEnumerator();
    }
    public interface IAcSmSheetSet : IAcSmSubset { }
    public interface IAcSmSheet : IAcSmComponent
    {
        string GetName();
        AcSmAcDbLayoutReference GetLayout();
        bool GetDoNotPlot();
    }
    public interface IAcSmFileReference : IAcSmPersist
    {
        string GetFileName();
    }
    public interface IAcSmAcDbLayoutReference : IAcSmFileReference
    {
        string GetName();
    }

    // The type library's coclass names, used as parameter and return types.
    public interface AcSmAcDbDatabase { }
    public interface AcSmDSTFiler { }
    public interface AcSmDatabase : IAcSmDatabase { }
    public interface AcSmSheetSet : IAcSmSheetSet { }
    public interface AcSmSubset : IAcSmSubset { }
    public interface AcSmFileReference : IAcSmFileReference { }
    public interface AcSmAcDbLayoutReference : IAcSmAcDbLayoutReference { }
}
