using DradeZa.OptionalContent;
using System;
using System.Drawing;

namespace Mirilix.Windows.Tabs.Layers
{
    /// <summary>
    /// Interface for sub item layers.
    /// </summary>
    public interface ITLSubItemLayer
    {
        /// <summary>
        /// A locked layer is expected to refuse edits and drags.
        /// </summary>
        bool Locked { get; }

        /// <summary>
        /// The optional content order entry this sub item stands for.
        /// </summary>
        OCOrder OCOrder { get; }

        /// <summary>
        /// Set while a drag is in progress and reset to None when it ends.
        /// </summary>
        LayerDragTargetEnum DragTarget { get; set; }

        /// <summary>
        /// Location, Rectangle, Width and Height describe the same drawn area and must stay
        /// consistent.
        /// </summary>
        Point Location { get; }

        Rectangle Rectangle { get; }

        int Width { get; }

        int Height { get; }

        /// <summary>
        /// Horizontal offset at which the label text starts inside Rectangle.
        /// </summary>
        int TextOffset { get; }
    }

    /// <summary>
    /// Enum to represent what the layer is being dragged to.
    /// </summary>
    public enum LayerDragTargetEnum
    {
        /// <summary>
        /// No drop target; a drop here does nothing.
        /// </summary>
        None,

        /// <summary>
        /// Drop nests the dragged layer under the target.
        /// </summary>
        Child,

        /// <summary>
        /// Drop places the dragged layer beside the target.
        /// </summary>
        Sibling,

        /// <summary>
        /// A placeholder target drawn while dragging.
        /// </summary>
        Phantom
    }
}
