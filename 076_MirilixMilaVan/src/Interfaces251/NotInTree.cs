// Names of AutoCAD's sheet-set type library (AcSmComponents) that the interface declaration in
// src/IAcSmAcDbBlockRecordReference251.cs uses as base, parameter and return types. No built file calls a
// member of them, so each is declared plain, with no members and no Guid or COM attribute.
namespace Mirilix.MilaVan.Interfaces251
{
    // Interfaces named as base, parameter or return types; derived interfaces redeclare every member they need.
    public interface IAcSmNamedAcDbObjectReference { }
    public interface IAcSmObjectId { }
    public interface IAcSmPersist { }

    // The type library's coclass names, used as parameter and return types.
    public interface AcSmAcDbDatabase { }
    public interface AcSmDSTFiler { }
    public interface AcSmDatabase { }
}
