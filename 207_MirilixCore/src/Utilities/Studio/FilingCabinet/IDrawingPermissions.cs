/*
 * Read-only view of a drawing permission set, made up of an id and seven flags, with equality
 * defined over this same interface so that any two implementations can be compared.
 */
using System;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet
{
    public interface IDrawingPermissions : IEquatable<IDrawingPermissions>
    {
        string Id { get; }
        bool ViewDrawings { get; }
        bool Update { get; }
        bool Upload { get; }
        bool Delete { get; }
        bool Export { get; }
        bool ViewDrawingLog { get; }
        bool ExportDrawingLog { get; }
    }


}
