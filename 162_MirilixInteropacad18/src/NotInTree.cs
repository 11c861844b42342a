// Names of the acad18 type library that this library's own files use (AcadDwfUnderlayClass and
// AcadSectionTypeSettingsClass implement them; IAcadDwfUnderlay, IAcadSectionSettings and
// IAcadSectionTypeSettings derive from them or name them as member types). The derived interfaces repeat
// every member they use, so the bases add none, no event is declared because no class here declares one,
// and the host enums are used only as member types. No Guid or COM attribute is given to any of them: the
// library's own declarations keep theirs.
namespace Mirilix.Interop.acad18
{
    // Host enums used only as property and parameter types here (no member is named anywhere).
    public enum ACAD_COLOR { }
    public enum ACAD_LWEIGHT { }
    public enum AcExtendOption { }
    public enum AcPatternType { }
    public enum AcSectionGeneration { }
    public enum AcSectionType { }
    public enum AcUnderlayLayerOverrideType { }

    // Base interfaces named by the library's interfaces and coclass wrappers.
    public interface IAcadObject { }
    public interface IAcadEntity : IAcadObject { }
    public interface IAcadUnderlay : IAcadEntity { }
    public interface IAcadSectionTypeSettings2 : IAcadSectionTypeSettings { }

    // Event interface named by the wrappers' interface lists.
    public interface IAcadObjectEvents_Event { }

    // Coclass interfaces the wrappers list.
    public interface AcadDwfUnderlay : IAcadDwfUnderlay, IAcadObjectEvents_Event { }
    public interface AcadSectionTypeSettings : IAcadSectionTypeSettings2, IAcadObjectEvents_Event { }

    // Named only as member types here.
    public interface AcadAcCmColor { }
    public interface AcadDatabase { }
    public interface AcadDictionary : IAcadObject, IAcadObjectEvents_Event { }
    public interface AcadHyperlinks { }
}
