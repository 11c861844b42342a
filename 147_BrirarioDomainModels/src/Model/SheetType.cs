/*
 * Numbers sheet kinds 0 to 7, matching the first eight DrawingType values.
 */
namespace Brirario.DomainModels.Model{
    public enum SheetType{
        FloorPlan = 0, 
        Other = 1, 
        Section = 2, 
        Elevation =3,
        Model = 4,
        Schedule = 5,
        Message = 6,
        Picture = 7
    }
}
