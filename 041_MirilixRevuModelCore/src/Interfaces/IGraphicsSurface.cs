using System;
using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    /// <summary>
    /// Encapsulation of a renderable surface.
    /// </summary>
    public interface IGraphicsSurface : IDisposable
    {
        /// <summary>
        /// Gets the size of the surface.
        /// </summary>
        BBSize Size { get; }
    }
}
