/*
 * A disposable font contract that reports name, size and style flags, measures text, and makes a
 * copy at another size through Clone(pSize).
 */
using System;

using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public interface IBBFont : IDisposable
    {
        IBBFont Clone(float pSize);
        string Name { get; }
        float Size { get; }
        bool Bold { get; }
        bool Italic { get; }
        bool Underline { get; }
        bool Strikethrough { get; }
        BBSizeF MeasureText(string pText);
    }
}
