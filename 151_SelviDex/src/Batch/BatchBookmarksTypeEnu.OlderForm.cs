namespace SelviDex.Batch
{

#pragma warning disable CS1591

    public enum BatchBookmarksTypeEnu
    {
        /// <summary>
        /// Mirilix drawings and layouts, ACAD only
        /// </summary>
        DrawingAndLayout = 0,
        
        /// <summary>
        /// Only Mirilix drawings, not layouts
        /// </summary>
        Drawing = 1,

        /// <summary>
        /// Only layouts
        /// </summary>
        Layout = 2,

        /// <summary>
        /// Values are explicit, so reordering members keeps the stored numbers stable. New members
        /// need new numbers.
        /// </summary>
        DrawingDashLayout = 3,
        
        Dynamic = 4
    }

#pragma warning restore CS1591
}
