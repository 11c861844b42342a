using System.Windows.Forms;
using DradeZa.Dependencies;

namespace Mirilix.Windows.View.Input
{
    /// <summary>
    /// Hands a WinForms mouse event to the engine, whose triggers take its own mouse args.
    /// </summary>
    public static class MouseEventArgsExtensions
    {
        /// <summary>
        /// Copies button, clicks, position and wheel delta; the button values are the same flags.
        /// </summary>
        public static BBMouseEventArgs ToBB(this MouseEventArgs e)
        {
            return new BBMouseEventArgs((BBMouseButtons)e.Button, e.Clicks, e.X, e.Y, e.Delta);
        }
    }
}
