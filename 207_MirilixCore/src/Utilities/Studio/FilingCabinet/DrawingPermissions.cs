/*
 * Turns a list of action and effect entries into a fixed set of drawing permission flags tied to
 * an id, and compares two such sets field by field. The list constructor walks each
 * DrawingPermissionsDto, matches its Action string against seven known names and sets the matching
 * flag to the negation of that entry's Denied value. The parameterless constructor leaves every
 * flag false. FeatureDto carries only a name.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet
{
    public class FeatureDto
    {
        public string Name;
    }
    public class DrawingPermissionsDto
    {
        public string Action;
        public bool Effect;

        public bool Denied { get { return Effect; } }
    }

    public class DrawingPermissions : IDrawingPermissions
    {
        public DrawingPermissions ()
        {
            ViewDrawings = false;
            Update = false;
            Upload = false;
            Delete = false;
            Export = false;
            ViewDrawingLog = false;
            ExportDrawingLog = false;
        }


        /// <summary>
        /// Flags whose action never appears in the list stay false. When an action appears more
        /// than once, the last entry wins: viewSheetVersion with Effect false and then again with
        /// Effect true leaves ViewDrawings false. Matching is exact and case-sensitive, and
        /// permissionsList must not be null.
        /// </summary>
        public DrawingPermissions(string id, List<DrawingPermissionsDto> permissionsList)
        {
            Id = id;
            foreach (var item in permissionsList)
            {
                switch (item.Action)
                {
                    case "viewSheetVersion":
                        ViewDrawings = !item.Denied;
                        break;
                    case "updateSheetVersion":
                        Update = !item.Denied;
                        break;
                    case "uploadSheetVersion":
                        Upload= !item.Denied;
                        break;
                    case "deleteSheetVersion":
                        Delete= !item.Denied;
                        break;
                    case "exportSheetVersion":
                        Export= !item.Denied;
                        break;
                    case "viewDrawingLog":
                        ViewDrawingLog = !item.Denied;
                        break;
                    case "exportDrawingLog":
                        ExportDrawingLog = !item.Denied;
                        break;
                    // Unrecognized or null actions are skipped and change no flag.
                    default:
                        break;
                }
            }
        }

        [PrimaryKey]
        public string Id { get; private set; }

        public bool ViewDrawings { get; private set; }
        public bool Update { get; private set; }
        public bool Upload { get; private set; }
        public bool Delete { get; private set; }
        public bool Export { get; private set; }

        public bool ViewDrawingLog { get; private set; }
        public bool ExportDrawingLog { get; private set; }

        /// <summary>
        /// Two sets are equal only when the id and all seven flags match; other is read directly,
        /// so it must not be null.
        /// </summary>
        public bool Equals(IDrawingPermissions other)
        {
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
