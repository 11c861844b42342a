/*
 * Declares an assembly-internal callback that receives a single BBRectangle.
 */
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    internal delegate void ResizeRectHandler(BBRectangle pRect);

}
