using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Measurements
{
    /// <summary>
    /// Abstracted contract for creating a viewport from a viewport tool.
    /// </summary>
    public interface ICreateViewportModel
    {
        /// <summary>
        /// Creates a viewport in the specified rectangle. 
        /// </summary>
        void CreateViewport(BBRectangleF pPDFRectangle);
    }
}
