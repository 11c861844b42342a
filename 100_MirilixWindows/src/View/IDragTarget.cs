using System.Drawing;
using Mirilix.Core.Graphics;
using Mirilix.Windows.View.Input;
using System;

namespace Mirilix.Windows.View
{
  /// <summary>
  /// Interface to be implemented by a class that is a target for drag and drop of input objects.
  /// </summary>
  internal interface IDragTarget
  {
    /// <summary>
    /// Screen area of the target, used to tell whether a drag is over it.
    /// </summary>
    Rectangle DragScreenBounds { get; }
    /// <summary>
    /// Returns whether the target accepts the dragged data.
    /// </summary>
    bool OnDragEnter(Object data);
    void OnDragExit();
    /// <summary>
    /// Returns whether the drop was accepted at the location.
    /// </summary>
    bool OnDragDrop(Object data, Point location);
    void OnDragMove(Object data, Point location);
  }
}
