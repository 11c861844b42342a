// The texts that TLView (which has `using Mirilix.Utilities.GUI.UI;`) reads from Localizer, in
// plain words.
namespace Mirilix.Utilities.GUI.UI
{
    internal static class Localizer
    {
        // Message of the InvalidOperationException that AddAutoNode(s)/InsertAutoNode throw when
        // the view's GroupStyle is not Auto.
        internal static string CantAddAutoNodesUnlessGroupStyleIsAUTO => "Auto nodes can only be added while the group style is Auto.";

        // Group caption for nodes whose grouping cell is empty.
        internal static string LabelNone => "None";
    }
}
