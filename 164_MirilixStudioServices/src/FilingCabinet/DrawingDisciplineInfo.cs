/*
 * Holds one discipline of a filing cabinet as a Sqlite row keyed by its integer Id, with title,
 * description, designator, sheet count, position and timestamps.
 */
using System;
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Studio.Services.FilingCabinet
{
    /// <summary>
    /// The disciplines specific to a FC.
    /// </summary>
    public class DrawingDisciplineInfo
    {
        public DrawingDisciplineInfo() { }
        /// <summary>
        /// Only id is required; created falls back to default(DateTimeOffset) and mod to null, so a
        /// discipline built without it has no Modified value.
        /// </summary>
        public DrawingDisciplineInfo(int id, string title = "", string description = "",
            int sheetcount = 0, int position = 0, string designator = "", 
            DateTimeOffset created = default, DateTimeOffset? mod = default)
        {
            Id = id;
            Title = title;
            Description = description;
            // The sheetcount argument lands in SheetsCount.
            SheetsCount = sheetcount;
            Position = position;
            Designator = designator;
            Created = created;
            Modified = mod;
        }

        [PrimaryKey]
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int SheetsCount { get; set; }
        public int Position { get; set; }
        public string Designator { get; set; }
        public DateTimeOffset Created { get; set; }
        public DateTimeOffset? Modified { get; set; }
    }
}
