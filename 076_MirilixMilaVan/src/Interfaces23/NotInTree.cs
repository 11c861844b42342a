// Names of AutoCAD's sheet-set type library (AcSmComponents) that the interface declarations of
// Mirilix.MilaVan.Interfaces23 use as base, parameter and return types, with no Guid or COM attribute. A coclass
// name that AcadPlugin23's sheet-set walk calls members on derives from its default interface(s).
namespace Mirilix.MilaVan.Interfaces23
{
    // Interfaces named as base, parameter or return types; derived interfaces redeclare every member they need.
    public interface IAcSmNamedAcDbObjectReference { }
    public interface IAcSmObjectId { }
    public interface IAcSmPersist { }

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
    public interface AcSmSubset : IAcSmSubset, IAcSmSubset2 { }
    public interface AcSmFileReference : IAcSmFileReference { }
    public interface AcSmSheetView { }
    public interface AcSmSheetViews { }
    public interface AcSmViewCategories { }
    public interface AcSmViewCategory { }
}
