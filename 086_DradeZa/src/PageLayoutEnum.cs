/*
 * Values follow declaration order with None at 0, so an unset field reads as None and inserting a
 * member renumbers all later ones.
 */
namespace DradeZa
{
    public enum PageLayoutEnum
    {
        None,
        SinglePage,
        OneColumn,
        TwoColumnLeft,
        TwoColumnRight,
        TwoPageLeft,
        TwoPageRight,
        ReaderMode,
        // View layouts the page arranger (Pages.GetSummedSize / GetPageOffset) lays out
        DefaultLayout,
        ContinuousPages,
        ContinuousFacingPages,
        FacingPagesFirstPageOnRight,
        FacingPagesFirstPageOnLeft,
        FacingPagesFirstPageAloneOnRight,
        FacingPagesFirstPageAloneOnLeft
    }
}
