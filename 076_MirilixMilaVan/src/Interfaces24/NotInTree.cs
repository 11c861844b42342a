// Names of AutoCAD's sheet-set type library (AcSmComponents) that the interface declarations of
// Mirilix.MilaVan.Interfaces24 use as base, parameter and return types, with no Guid or COM attribute. A coclass
// name that AcadPlugin24's sheet-set walk calls members on derives from its default interface.
namespace Mirilix.MilaVan.Interfaces24
{
    // Enums used only as parameter and return types here (no member is named anywhere in this namespace).
    public enum PropertyFlags { }

    // Interfaces named as base, parameter or return types; derived interfaces redeclare every member they need.
    public interface IAcSmNamedAcDbObjectReference { }
    public interface IAcSmObjectId { }
    public interface IAcSmPersist { }
    public interface IAcSmSubset : IAcSmComponent
    {
        string GetName();
        bool GetOverrideSheetPublish();
        IAcSmEnumComponent GetSheetEnumerator();
    }
    public interface IAcSmSheet : IAcSmComponent
    {
        string GetName();
        AcSmAcDbLayoutReference GetLayout();
        bool GetDoNotPlot();
    }

    // The type library's coclass names, used as parameter and return types.
    public interface AcSmAcDbBlockRecordReference { }
    public interface AcSmAcDbDatabase { }
    public interface AcSmAcDbLayoutReference : IAcSmAcDbLayoutReference { }
    public interface AcSmAcDbViewReference { }
    public interface AcSmCustomPropertyBag { }
    public interface AcSmCustomPropertyValue { }
    public interface AcSmDSTFiler { }
    public interface AcSmDatabase : IAcSmDatabase { }
    public interface AcSmPublishOptions { }
    public interface AcSmResources { }
    public interface AcSmSheet { }
    public interface AcSmSheetSelSet { }
    public interface AcSmSheetSelSets { }
    public interface AcSmSheetSet : IAcSmSheetSet { }
    public interface AcSmSubset : IAcSmSubset { }
    public interface AcSmFileReference : IAcSmFileReference { }
    public interface AcSmSheetView { }
    public interface AcSmViewCategories { }
    public interface AcSmViewCategory { }
}
