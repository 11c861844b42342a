/*
 * Holds one recent-file access record as a tracked data entity, keyed by iAccessID and holding the
 * iFileID of the file that was accessed. Each scalar setter wraps its write in change
 * notifications so the context that tracks the object sees every change. The link to the owning
 * RecentFile goes through the relationship manager, under the relationship and role names in the
 * attributes. The RecentFile property and RecentFileReference read the same reference object: one
 * gives its current value, the other gives the reference itself.
 */
namespace Mirilix.Windows
{
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="RevuDBModel", Name="RecentFileAccess")]
    public class RecentFileAccess : global::System.Data.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Sets only the two non-nullable scalars, the key and the file id. The RecentFile link is
        /// left unset, so the caller must attach or assign it.
        /// </summary>
        public static RecentFileAccess CreateRecentFileAccess(long iAccessID, long iFileID)
        {
            RecentFileAccess recentFileAccess = new RecentFileAccess();
            recentFileAccess.iAccessID = iAccessID;
            recentFileAccess.iFileID = iFileID;
            return recentFileAccess;
        }

        private long _iAccessID;

        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long iAccessID
        {
            get
            {
                return _iAccessID;
            }
            set
            {
                // Assigning the value it already holds does nothing, so no change notifications
                // are raised for the key in that case.
                if (_iAccessID != value)
                {
                    // The Changing call has to come before the write and the Changed call after
                    // it, so the tracker can record both the old and the new value.
                    this.ReportPropertyChanging("iAccessID");
                    _iAccessID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, "iAccessID");
                    this.ReportPropertyChanged("iAccessID");
                }
            }
        }

        private long _iFileID;

        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long iFileID
        {
            get
            {
                return _iFileID;
            }
            set
            {
                // Unlike iAccessID, there is no equality check here, so assigning the same value
                // still raises both notifications.
                this.ReportPropertyChanging("iFileID");
                _iFileID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, "iFileID");
                this.ReportPropertyChanged("iFileID");
            }
        }

        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("RevuDBModel", "RecentFile_to_RecentFileAccess", "RecentFile")]
        public RecentFile RecentFile
        {
            get
            {
                // Returns only what the reference holds at the time. If the related RecentFile has
                // not been loaded or attached, that is null.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RecentFile>("RevuDBModel.RecentFile_to_RecentFileAccess", "RecentFile").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RecentFile>("RevuDBModel.RecentFile_to_RecentFileAccess", "RecentFile").Value = value;
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<RecentFile> RecentFileReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RecentFile>("RevuDBModel.RecentFile_to_RecentFileAccess", "RecentFile");
            }
            set
            {
                // A null assignment is ignored, so the current reference stays in place. A
                // non-null value is handed to InitializeRelatedReference to become this entity's
                // reference.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<RecentFile>("RevuDBModel.RecentFile_to_RecentFileAccess", "RecentFile", value);
                }
            }
        }
    }
}
