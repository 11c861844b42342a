/*
 * Names two sheet connection kinds; Elevation is 0 and Section is 1.
 */
namespace Brirario.DomainModels.Model{
    public enum SheetConnectionType{
        Elevation, Section
    }
}
