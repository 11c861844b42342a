/*
 * Declares the abstract contract for a line style: every subclass supplies a read-only Name and
 * Description string.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;

namespace DradeZa.PDFGraphics.Line
{
    /// <summary>
    /// Abstract ALineStyle Class
    /// </summary>
    public abstract class ALineStyle
    {
        //Abstract:
        public abstract string Name
        {
            get;
        }

        public abstract string Description
        {
            get;
        }
    }
}
