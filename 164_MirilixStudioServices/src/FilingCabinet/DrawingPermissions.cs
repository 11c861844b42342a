/*
 * Builds a read-only set of drawing permission flags for one filing cabinet from a list of action
 * entries, and compares two such sets. The list constructor walks the entries, matches each action
 * string to one flag and stores the negation of its Denied value. The shorter constructors pass an
 * empty list, so every flag stays false. Equality compares the ID and all seven flags.
 */
namespace Mirilix.Studio.Services.FilingCabinet
{
    using System.Collections.Generic;
    using Mirilix.Core.Utilities.DB.Sqlite;

    /// <inheritdoc/>
    public class DrawingPermissions : IDrawingPermissions
    {
        /// <inheritdoc/>
        [PrimaryKey]
        public string Id { get; private set; }

        /// <inheritdoc/>
        public bool ViewDrawings { get; private set; }

        /// <inheritdoc/>
        public bool Update { get; private set; }

        /// <inheritdoc/>
        public bool Upload { get; private set; }

        /// <inheritdoc/>
        public bool Delete { get; private set; }

        /// <inheritdoc/>
        public bool Export { get; private set; }

        /// <inheritdoc/>
        public bool ViewDrawingLog { get; private set; }

        /// <inheritdoc/>
        public bool ExportDrawingLog { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingPermissions"/> class.
        /// </summary>
        public DrawingPermissions()
            : this(null, new List<DrawingPermissionsDto>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingPermissions"/> class.
        /// </summary>
        /// <param name="id">Filing Cabinet ID.</param>
        public DrawingPermissions(string id)
            : this(id, new List<DrawingPermissionsDto>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingPermissions"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="permissionsList">The pPermissions list.</param>
        public DrawingPermissions(string id, List<DrawingPermissionsDto> permissionsList)
        {
            // The ID is stored as given, including null from the parameterless constructor.
            Id = id;
            // Entries are applied in list order, so when an action appears twice the later entry
            // wins; for example, allowed then denied leaves the flag false.
            foreach (var permission in permissionsList)
            {
                // Actions not matched below are ignored, and a flag whose action never appears
                // keeps its default of false, so a missing action means not permitted.
                switch (permission.Action)
                {
                    case "viewSheetVersion":
                        // Denied returns the entry's Effect value, so an Effect of true turns the
                        // permission off.
                        ViewDrawings = !permission.Denied;
                        break;
                    case "updateSheetVersion":
                        Update = !permission.Denied;
                        break;
                    case "uploadSheetVersion":
                        Upload = !permission.Denied;
                        break;
                    case "deleteSheetVersion":
                        Delete = !permission.Denied;
                        break;
                    case "exportSheetVersion":
                        Export = !permission.Denied;
                        break;
                    case "viewDrawingLog":
                        ViewDrawingLog = !permission.Denied;
                        break;
                    case "exportDrawingLog":
                        ExportDrawingLog = !permission.Denied;
                        break;
                }
            }
        }

        /// <inheritdoc/>
        public bool Equals(IDrawingPermissions other)
        {
            // A null other is never equal, even when this instance's own Id is null.
            if (other == null)
            {
                return false;
            }

            // String == is ordinal, so two instances built from the same entries for the same
            // cabinet ID compare equal.
            return Id == other.Id
                && ViewDrawings == other.ViewDrawings
                && Update == other.Update
                && Upload == other.Upload
                && Delete == other.Delete
                && Export == other.Export
                && ViewDrawingLog == other.ViewDrawingLog
                && ExportDrawingLog == other.ExportDrawingLog;
        }
    }
}
