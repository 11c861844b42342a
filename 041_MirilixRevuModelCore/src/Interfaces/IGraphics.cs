/*
 * Declares a disposable drawing surface with a size and pixel format whose contents are read back
 * as raw bytes.
 */
using System;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    public interface IGraphics : IDisposable
    {
        int Width { get; }
        int Height { get; }

        PixelFormat Format { get; } // RGB image or Greyscale

        byte[] GetBytes();
    }
}
