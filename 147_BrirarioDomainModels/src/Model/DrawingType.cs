/*
 * Numbers drawing kinds explicitly; values 0 to 7 match SheetType by name, and 8 to 10 add view
 * kinds.
 */
namespace Brirario.DomainModels.Model{
    public enum DrawingType{
        FloorPlan = 0, 
        Other = 1, 
        Section = 2, 
        Elevation =3,
        Model = 4,
        Schedule = 5,
        Message = 6,
        Picture = 7,
        FloorPlanView = 8,
        SectionView = 9,
        DraftingView = 10
    }
}
