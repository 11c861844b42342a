// The disciplines that the model processors list with Enum.GetNames(typeof(BimDisciplines)): the same names and
// numbers as 199's CalvoNia.Project.BimDisciplines.
namespace NavisworksExportBIM.Model
{
    public enum BimDisciplines
    {
        Architectural = 1, MEP = 2, Structural = 3
    }
}
