/*
 * Lists export targets; the members take the implicit values 0 through 3 in order.
 */
namespace Brirario.DomainModels.Model{
    public enum ExportType{
        NAVISWORKS,
        REVIT,
        IFC,
        Full
    }
}
