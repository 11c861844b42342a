// Written for the build: TLView (which has `using Mirilix.Utilities.GUI.UI;`) reads these texts
// from Localizer, which stood nowhere in the tree. Plain words of our own.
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
