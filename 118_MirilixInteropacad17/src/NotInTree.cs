// Names of the acad17 type library that this library's own files use (its ComImport classes implement or
// return them; Interop.acad17.cs's interfaces derive from or return them). The classes declare every member
// they dispatch, so the interfaces add none, and no event is declared because no class here declares one. No
// Guid or COM attribute is given to any of them: the library's own declarations keep theirs.
using System.Collections;

namespace Mirilix.Interop.acad17
{
    // Base interfaces (the host's object, entity, dimension and surface).
    public interface IAcadObject { }
    public interface IAcadEntity : IAcadObject { }
    public interface IAcadDimension : IAcadEntity { }
    public interface IAcadSurface : IAcadEntity { }

    // Event interfaces named by the classes' ComSourceInterfaces and interface lists.
    public interface IAcadObjectEvents { }
    public interface IAcadObjectEvents_Event { }
    public interface _DAcadApplicationEvents_Event { }

    // The interfaces the library's coclass wrappers implement.
    public interface IAcadApplication { }
    public interface IAcad3DFace : IAcadEntity { }
    public interface IAcadDimRadial : IAcadDimension { }
    public interface IAcadDimRadialLarge : IAcadDimension { }
    public interface IAcadDimRotated : IAcadDimension { }
    public interface IAcadMLeader : IAcadEntity { }
    public interface IAcadMLeaderStyle : IAcadObject { }
    public interface IAcadRegisteredApplication : IAcadObject { }
    public interface IAcadRegisteredApplications : IAcadObject, IEnumerable { }
    public interface IAcadRevolvedSurface : IAcadSurface { }
    public interface IAcadSection : IAcadEntity { }
    public interface IAcadSectionManager : IAcadObject, IEnumerable { }
    public interface IAcadSectionSettings : IAcadObject { }
    public interface IAcadSelectionSet : IEnumerable { }
    public interface IAcadSelectionSets : IEnumerable { }
    public interface IAcadShape : IAcadEntity { }
    public interface IAcadViewports : IAcadObject, IEnumerable { }
    public interface IAcadViews : IAcadObject, IEnumerable { }
    public interface IAcadXline : IAcadEntity { }
    public interface IAcadXRecord : IAcadObject { }

    // Coclass interfaces: the wrappers list them, and members return them.
    public interface AcadApplicationMinorVersion1 : IAcadApplication, _DAcadApplicationEvents_Event { }
    public interface Acad3DFace : IAcad3DFace, IAcadObjectEvents_Event { }
    public interface AcadDimRadial : IAcadDimRadial, IAcadObjectEvents_Event { }
    public interface AcadDimRadialLarge : IAcadDimRadialLarge, IAcadObjectEvents_Event { }
    public interface AcadDimRotated : IAcadDimRotated, IAcadObjectEvents_Event { }
    public interface AcadMLeader : IAcadMLeader, IAcadObjectEvents_Event { }
    public interface AcadMLeaderStyle : IAcadMLeaderStyle, IAcadObjectEvents_Event { }
    public interface AcadRegisteredApplication : IAcadRegisteredApplication, IAcadObjectEvents_Event { }
    public interface AcadRegisteredApplications : IAcadRegisteredApplications, IAcadObjectEvents_Event { }
    public interface AcadRevolvedSurface : IAcadRevolvedSurface, IAcadObjectEvents_Event { }
    public interface AcadSection : IAcadSection, IAcadObjectEvents_Event { }
    public interface AcadSectionManager : IAcadSectionManager, IAcadObjectEvents_Event { }
    public interface AcadSectionSettings : IAcadSectionSettings, IAcadObjectEvents_Event { }
    public interface AcadSelectionSet : IAcadSelectionSet { }
    public interface AcadSelectionSets : IAcadSelectionSets { }
    public interface AcadShape : IAcadShape, IAcadObjectEvents_Event { }
    public interface AcadViewports : IAcadViewports, IAcadObjectEvents_Event { }
    public interface AcadViews : IAcadViews, IAcadObjectEvents_Event { }
    public interface AcadXline : IAcadXline, IAcadObjectEvents_Event { }
    public interface AcadXRecord : IAcadXRecord, IAcadObjectEvents_Event { }
    public interface AcadMaterial : IAcadMaterial, IAcadObjectEvents_Event { }
    public interface AcadMenuGroup : IAcadMenuGroup { }

    // Named only as parameter and return types here.
    public interface AcadDictionary : IAcadObject, IAcadObjectEvents_Event { }
    public interface AcadEntity : IAcadEntity, IAcadObjectEvents_Event { }
    public interface AcadView : IAcadObject, IAcadObjectEvents_Event { }
    public interface AcadViewport : IAcadObject, IAcadObjectEvents_Event { }
    public interface AcadPopupMenu { }
    public interface AcadSectionTypeSettings : IAcadObject, IAcadObjectEvents_Event { }
    public interface AcadState { }
}
