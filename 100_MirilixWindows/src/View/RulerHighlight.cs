/*
 * Exposes a ruler highlight's screen move offset and whether it is markup.
 */
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.View
{
  public interface RulerHighlight
  {
    BBPointF MoveOffsetScreen { get; }
    bool IsMarkup { get; }
  }
}
