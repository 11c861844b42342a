/*
 * Preference kinds whose values are implicit from zero, so reordering the members renumbers them.
 */
namespace Mirilix.Types.Core.Interfaces
{
    public enum PreferenceType
    {
        GeneralData,
        Categories,
        ToolSets,
        Profiles,
        BuiltIn,
        HatchPatterns,
        LineStyles,
        Workflows
    }
}
