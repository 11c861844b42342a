/*
 * Serializable base for an explorer view's layout: whether details show, which columns are visible
 * and in what order, and the sorted column and direction. Subclasses override the virtual members
 * to supply their own defaults.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.Projects
{
    [DataContract]
    [KnownType(typeof(List<ColumnKeys>))]
    public class ExplorerPreferences : IExplorerPreferences
    {
        [DataMember]
        public virtual bool ShowDetails { get; set; }

        [DataMember]
        public virtual List<ColumnKeys> VisibleColumns { get; set; }

        [DataMember]
        public virtual ColumnKeys SortedColumn { get; set; }

        [DataMember]
        public virtual SortDirections SortDirection { get; set; }

        [DataMember]
        public virtual List<ColumnKeys> ColumnOrder { get; set; } = new List<ColumnKeys>();
    }
}
