namespace Mirilix.Studio.Services.FilingCabinet
{
    using System;

    /// <summary>
    /// Interface for a studio feature permission.
    /// </summary>
    public interface IDrawingPermissions : IEquatable<IDrawingPermissions>
    {
        /// <summary>
        /// Gets the filing cabinet ID.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets a value indicating whether the user has view permissions for drawings.
        /// </summary>
        bool ViewDrawings { get; }

        /// <summary>
        /// Gets a value a value indicating whether the user has update permissions for drawings.
        /// </summary>
        bool Update { get; }

        /// <summary>
        /// Gets a value indicating whether the user has upload permissions for drawings.
        /// </summary>
        bool Upload { get; }

        /// <summary>
        /// Gets a value indicating whether the user has delete permissions for drawings.
        /// </summary>
        bool Delete { get; }

        /// <summary>
        /// Gets a value indicating whether the user has export permissions for drawings.
        /// </summary>
        bool Export { get; }

        /// <summary>
        /// Gets a value indicating whether the user has view permissions for drawing log.
        /// </summary>
        bool ViewDrawingLog { get; }

        /// <summary>
        /// Gets a value indicating whether the user has export permissions for drawing log.
        /// </summary>
        bool ExportDrawingLog { get; }
    }
}
