/*
 * Numbers the three BIM disciplines from 1, so 0 has no member.
 */
namespace CalvoNia.Project
{
    public enum BimDisciplines
    {
        Architectural = 1, MEP = 2, Structural = 3
    }
}
