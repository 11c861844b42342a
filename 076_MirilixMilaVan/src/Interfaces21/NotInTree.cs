// Names of AutoCAD's sheet-set type library (AcSmComponents) that AcadPlugin21's sheet-set walk uses, with no Guid
// or COM attribute: the manager, the database, the enumerator and the components it meets. A coclass name that the
// walk calls members on derives from its default interface.
namespace Mirilix.MilaVan.Interfaces21
{
    public interface IAcSmSheetSetMgr
    {
        AcSmDatabase FindOpenDatabase(string bstrFilename);
        AcSmDatabase OpenDatabase(string bstrFilename, bool bFailIfAlreadyOpen);
        void Close(AcSmDatabase db);
    }
    public interface IAcSmComponent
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
    public interface IAcSmFileReference
    {
        string GetFileName();
    }
    public interface IAcSmAcDbLayoutReference : IAcSmFileReference
    {
        string GetName();
    }
    public interface IAcSmSheet : IAcSmComponent
    {
        string GetName();
        AcSmAcDbLayoutReference GetLayout();
        bool GetDoNotPlot();
    }

    // The type library's coclass names.
    public interface AcSmDatabase : IAcSmDatabase { }
    public interface AcSmSheetSet : IAcSmSheetSet { }
    public interface AcSmSubset : IAcSmSubset { }
    public interface AcSmFileReference : IAcSmFileReference { }
    public interface AcSmAcDbLayoutReference : IAcSmAcDbLayoutReference { }
}
