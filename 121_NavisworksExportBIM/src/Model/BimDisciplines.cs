// Written here: the model processors list the disciplines with Enum.GetNames(typeof(BimDisciplines)),
// and no copy stands in their namespace; the same names and numbers as 199's CalvoNia.Project.BimDisciplines.
namespace NavisworksExportBIM.Model
{
    public enum BimDisciplines
    {
        Architectural = 1, MEP = 2, Structural = 3
    }
}
