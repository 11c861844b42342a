/*
 * Mutable record for one drawing sheet, holding its string id, the user, studio project and
 * cabinet ids it belongs to, and its creation time and optional modification time. It is built
 * empty or by a constructor that copies every argument.
 */
using System;
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet.Info
{
    public class DrawingSheetInfo : IDrawingSheetInfo
    {
        public DrawingSheetInfo()
        {
        }

        public DrawingSheetInfo(string userId, string studioProjectId, string filingCabinetId, string id, DateTimeOffset created, DateTimeOffset? modified)
        {
            UserId = userId;
            StudioProjectId = studioProjectId;
            FilingCabinetId = filingCabinetId;
            Id = id;
            Created = created;
            Modified = modified;
        }

        public string FilingCabinetId { get; set; }
        public string StudioProjectId { get; set; }
        public string UserId { get; set; }

        [PrimaryKey]
        public string Id { get; set; }
        public DateTimeOffset Created { get; set; }
        public DateTimeOffset? Modified { get; set; }
    }
}
