/*
 * Stores one long checkpoint value per CheckPointTarget, keyed by the target.
 */
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Studio.Services.FilingCabinet
{
    public class DrawingCheckpointInfo
    {
        [PrimaryKey]
        public CheckPointTarget Target { get; set; }
        public long CheckpointUTC { get; set; }
    }
}
