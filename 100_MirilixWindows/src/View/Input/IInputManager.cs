/*
 * Declares a cursor-coordinates callback delegate and an input manager that clears its current
 * input annotation.
 */
using System.Drawing;

namespace Mirilix.Windows.View.Input {
  public delegate void CursorCoordinatesHandler(Core.Graphics.BBPointF coordinates);
  public interface IInputManager {
    void ClearCurrentInputAnnotation();
  }
}
