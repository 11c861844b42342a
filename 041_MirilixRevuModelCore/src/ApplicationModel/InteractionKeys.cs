namespace Mirilix.Revu.Model.Core.ApplicationModel
{
    /// <summary>
    /// Keys of the interactions that are registered with the interaction manager and started
    /// through the same constants, so the registration and its callers stay matched.
    /// </summary>
    public static class InteractionKeys
    {
        public const string AddLink = "AddLink";

        public const string EraseInk = "EraseInk";

        public const string MeasurePolygonCutout = "Measure.AreaCutout";

        public const string MeasureEllipseCutout = "Measure.AreaEllipseCutout";
    }
}
