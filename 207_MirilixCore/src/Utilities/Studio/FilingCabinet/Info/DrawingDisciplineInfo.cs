/*
 * Mutable record for one drawing discipline of a filing cabinet. It carries the owning user,
 * studio project and cabinet ids alongside the discipline's own count, text, type code and times.
 * It can be built empty and filled through its setters, or filled in one step by the full
 * constructor.
 */
using System;
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet.Info
{
    public class DrawingDisciplineInfo : IDrawingDisciplineInfo
    {
        public DrawingDisciplineInfo()
        {
        }

        /// <summary>
        /// Copies each argument into the property of the same name without any checks; modified may
        /// be null.
        /// </summary>
        public DrawingDisciplineInfo(string userId, string studioProjectId, string filingCabinetId, int sheetsCount, int id, string title, string description, int type, DateTimeOffset created, DateTimeOffset? modified, string designator)
        {
            UserId = userId;
            StudioProjectId = studioProjectId;
            FilingCabinetId = filingCabinetId;
            SheetsCount = sheetsCount;
            Id = id;
            Title = title;
            Description = description;
            Type = type;
            Created = created;
            Modified = modified;
            Designator = designator;
        }

        public string FilingCabinetId { get; set; }
        public string StudioProjectId { get; set; }
        public string UserId { get; set; }

        public int SheetsCount { get; set; }
        /// <summary>
        /// The integer Id is the key, not the cabinet or project ids.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Type { get; set; }
        public DateTimeOffset Created { get; set; }
        public DateTimeOffset? Modified { get; set; }
        public string Designator { get; set; }
    }
}
