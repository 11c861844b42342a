/*
 * Names the kinds of control a custom filter rule uses; Empty is 0.
 */
namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    public enum CustomFilterControl
    {
        Empty,
        Text,
        Number,
        Target,
        Measurement,
        Slope,
        DateTime
    }
}
