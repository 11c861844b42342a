namespace Mirilix.Core.XFA
{
    /// <summary>
    /// Says where a piece of content falls when layout splits it; SPLIT_NONE = 0 is the default for
    /// unsplit content.
    /// </summary>
    public enum LayoutContentSplitType
    {
        SPLIT_NONE = 0,
        SPLIT_TOP = 1,

        SPLIT_MIDDLE = 2,

        SPLIT_BOTTOM = 3,

        // SPLIT_LINE: PositionSubformLayoutContent's fit check names it beside SPLIT_BOTTOM (nothing sets it yet)
        SPLIT_LINE = 4
    }
}
