/*
 * Holds the documents explorer's column layout, which by default shows Name and DateCreated and
 * sorts by Name. It can also push a show-details default into the shared studio settings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Studio.Client.SDK.Projects
{
    [DataContract]
    public class DocumentsExplorerPreferences : ExplorerPreferences, IDocumentsExplorerPreferences
    {
        /// <summary>
        /// This is not serialized, so ProjectSettings.Load reattaches it after reading the file.
        /// </summary>
        [IgnoreDataMember]
        public IStudioSettings StudioSettings { get; set; }

        public override List<ColumnKeys> VisibleColumns { get; set; } = new List<ColumnKeys> { ColumnKeys.Name, ColumnKeys.DateCreated };

        public override ColumnKeys SortedColumn { get; set; } = ColumnKeys.Name;

        public override List<ColumnKeys> ColumnOrder { get; set; } = new List<ColumnKeys> { ColumnKeys.Name, ColumnKeys.DateCreated };

        public DocumentsExplorerPreferences(IStudioSettings pStudioSettings)
        {
            StudioSettings = pStudioSettings;
        }

        public void SetDefaultDocumentsShowDetails(bool pShowDetails)
        {
            // When no studio settings are attached, the call does nothing.
            if(StudioSettings != null)
                StudioSettings.StudioDocumentsExplorerShowDetails = pShowDetails;
        }
    }
}
