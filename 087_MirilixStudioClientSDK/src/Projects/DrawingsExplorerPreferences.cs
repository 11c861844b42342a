/*
 * Default column settings for the drawings explorer: no visible columns, sorted by discipline, and
 * ordered drawing number then title.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Projects
{
    [DataContract]
    public class DrawingsExplorerPreferences : ExplorerPreferences, IDrawingsExplorerPreferences
    {
        /// <summary>
        /// Each instance gets its own new list, so changing one object's columns leaves other
        /// instances unchanged.
        /// </summary>
        public override List<ColumnKeys> VisibleColumns { get; set; } = new List<ColumnKeys>();

        public override ColumnKeys SortedColumn { get; set; } = ColumnKeys.Discipline;

        public override List<ColumnKeys> ColumnOrder { get; set; } = new List<ColumnKeys>
        {
            ColumnKeys.DrawingNumber,
            ColumnKeys.Title
        };
    }
}
