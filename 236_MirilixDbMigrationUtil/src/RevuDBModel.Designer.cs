namespace Mirilix.DbMigrationUtil {

    #region Entities

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="RevuDBModel", Name="PinnedFile")]
    public partial class PinnedFile : global::System.Data.Objects.DataClasses.EntityObject {
    
        #region Factory Method
        
        /// <summary>
        /// Create a new PinnedFile object.
        /// </summary>
        /// <param name="iPinnedFileID">Initial value of the iPinnedFileID property.</param>
        /// <param name="iPinnedFolderID">Initial value of the iPinnedFolderID property.</param>
        /// <param name="sPath">Initial value of the sPath property.</param>
        /// <param name="sFileName">Initial value of the sFileName property.</param>
        public static PinnedFile CreatePinnedFile(global::System.Int64 iPinnedFileID, global::System.Int64 iPinnedFolderID, global::System.String sPath, global::System.String sFileName) {
            PinnedFile pinnedFile = new PinnedFile();
            pinnedFile.iPinnedFileID = iPinnedFileID;
            pinnedFile.iPinnedFolderID = iPinnedFolderID;
            pinnedFile.sPath = sPath;
            pinnedFile.sFileName = sFileName;
            return pinnedFile;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 iPinnedFileID
        {
            get
            {
                return _iPinnedFileID;
            }
            set
            {
                if (_iPinnedFileID != value)
                {
                    OniPinnedFileIDChanging(value);
                    ReportPropertyChanging("iPinnedFileID");
                    _iPinnedFileID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, "iPinnedFileID");
                    ReportPropertyChanged("iPinnedFileID");
                    OniPinnedFileIDChanged();
                }
            }
        }
        private global::System.Int64 _iPinnedFileID;
        partial void OniPinnedFileIDChanging(global::System.Int64 value);
        partial void OniPinnedFileIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 iPinnedFolderID
        {
            get
            {
                return _iPinnedFolderID;
            }
            set
            {
                OniPinnedFolderIDChanging(value);
                ReportPropertyChanging("iPinnedFolderID");
                _iPinnedFolderID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, "iPinnedFolderID");
                ReportPropertyChanged("iPinnedFolderID");
                OniPinnedFolderIDChanged();
            }
        }
        private global::System.Int64 _iPinnedFolderID;
        partial void OniPinnedFolderIDChanging(global::System.Int64 value);
        partial void OniPinnedFolderIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String sPath
        {
            get
            {
                return _sPath;
            }
            set
            {
                OnsPathChanging(value);
                ReportPropertyChanging("sPath");
                _sPath = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "sPath");
                ReportPropertyChanged("sPath");
                OnsPathChanged();
            }
        }
        private global::System.String _sPath;
        partial void OnsPathChanging(global::System.String value);
        partial void OnsPathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String sFileName
        {
            get
            {
                return _sFileName;
            }
            set
            {
                OnsFileNameChanging(value);
                ReportPropertyChanging("sFileName");
                _sFileName = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "sFileName");
                ReportPropertyChanged("sFileName");
                OnsFileNameChanged();
            }
        }
        private global::System.String _sFileName;
        partial void OnsFileNameChanging(global::System.String value);
        partial void OnsFileNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String sLocalTmpPath
        {
            get
            {
                return _sLocalTmpPath;
            }
            set
            {
                OnsLocalTmpPathChanging(value);
                ReportPropertyChanging("sLocalTmpPath");
                _sLocalTmpPath = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "sLocalTmpPath");
                ReportPropertyChanged("sLocalTmpPath");
                OnsLocalTmpPathChanged();
            }
        }
        private global::System.String _sLocalTmpPath;
        partial void OnsLocalTmpPathChanging(global::System.String value);
        partial void OnsLocalTmpPathChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("RevuDBModel", "PinnedFolder_to_PinnedFile", "PinnedFolder")]
        public PinnedFolder PinnedFolder
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PinnedFolder>("RevuDBModel.PinnedFolder_to_PinnedFile", "PinnedFolder").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PinnedFolder>("RevuDBModel.PinnedFolder_to_PinnedFile", "PinnedFolder").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<PinnedFolder> PinnedFolderReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PinnedFolder>("RevuDBModel.PinnedFolder_to_PinnedFile", "PinnedFolder");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<PinnedFolder>("RevuDBModel.PinnedFolder_to_PinnedFile", "PinnedFolder", value);
                }
            }
        }
    
        #endregion

    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="RevuDBModel", Name="PinnedFolder")]
    public partial class PinnedFolder : global::System.Data.Objects.DataClasses.EntityObject {
    
        #region Factory Method
        
        /// <summary>
        /// Create a new PinnedFolder object.
        /// </summary>
        /// <param name="iPinnedFolderID">Initial value of the iPinnedFolderID property.</param>
        /// <param name="sPath">Initial value of the sPath property.</param>
        /// <param name="iType">Initial value of the iType property.</param>
        public static PinnedFolder CreatePinnedFolder(global::System.Int64 iPinnedFolderID, global::System.String sPath, global::System.Int32 iType) {
            PinnedFolder pinnedFolder = new PinnedFolder();
            pinnedFolder.iPinnedFolderID = iPinnedFolderID;
            pinnedFolder.sPath = sPath;
            pinnedFolder.iType = iType;
            return pinnedFolder;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 iPinnedFolderID
        {
            get
            {
                return _iPinnedFolderID;
            }
            set
            {
                if (_iPinnedFolderID != value)
                {
                    OniPinnedFolderIDChanging(value);
                    ReportPropertyChanging("iPinnedFolderID");
                    _iPinnedFolderID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, "iPinnedFolderID");
                    ReportPropertyChanged("iPinnedFolderID");
                    OniPinnedFolderIDChanged();
                }
            }
        }
        private global::System.Int64 _iPinnedFolderID;
        partial void OniPinnedFolderIDChanging(global::System.Int64 value);
        partial void OniPinnedFolderIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String sPath
        {
            get
            {
                return _sPath;
            }
            set
            {
                OnsPathChanging(value);
                ReportPropertyChanging("sPath");
                _sPath = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "sPath");
                ReportPropertyChanged("sPath");
                OnsPathChanged();
            }
        }
        private global::System.String _sPath;
        partial void OnsPathChanging(global::System.String value);
        partial void OnsPathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 iType
        {
            get
            {
                return _iType;
            }
            set
            {
                OniTypeChanging(value);
                ReportPropertyChanging("iType");
                _iType = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, "iType");
                ReportPropertyChanged("iType");
                OniTypeChanged();
            }
        }
        private global::System.Int32 _iType;
        partial void OniTypeChanging(global::System.Int32 value);
        partial void OniTypeChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("RevuDBModel", "PinnedFolder_to_PinnedFile", "PinnedFile")]
        public global::System.Data.Objects.DataClasses.EntityCollection<PinnedFile> PinnedFiles
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<PinnedFile>("RevuDBModel.PinnedFolder_to_PinnedFile", "PinnedFile");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<PinnedFile>("RevuDBModel.PinnedFolder_to_PinnedFile", "PinnedFile", value);
                }
            }
        }

        #endregion

    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="RevuDBModel", Name="RecentFile")]
    public partial class RecentFile : global::System.Data.Objects.DataClasses.EntityObject {
    
        #region Factory Method
        
        /// <summary>
        /// Create a new RecentFile object.
        /// </summary>
        /// <param name="iFileID">Initial value of the iFileID property.</param>
        /// <param name="sFileName">Initial value of the sFileName property.</param>
        /// <param name="dLastAccessDate">Initial value of the dLastAccessDate property.</param>
        /// <param name="iAccessCount">Initial value of the iAccessCount property.</param>
        public static RecentFile CreateRecentFile(global::System.Int64 iFileID, global::System.String sFileName, global::System.DateTime dLastAccessDate, global::System.Int32 iAccessCount) {
            RecentFile recentFile = new RecentFile();
            recentFile.iFileID = iFileID;
            recentFile.sFileName = sFileName;
            recentFile.dLastAccessDate = dLastAccessDate;
            recentFile.iAccessCount = iAccessCount;
            return recentFile;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 iFileID
        {
            get
            {
                return _iFileID;
            }
            set
            {
                if (_iFileID != value)
                {
                    OniFileIDChanging(value);
                    ReportPropertyChanging("iFileID");
                    _iFileID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, "iFileID");
                    ReportPropertyChanged("iFileID");
                    OniFileIDChanged();
                }
            }
        }
        private global::System.Int64 _iFileID;
        partial void OniFileIDChanging(global::System.Int64 value);
        partial void OniFileIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String sPath
        {
            get
            {
                return _sPath;
            }
            set
            {
                OnsPathChanging(value);
                ReportPropertyChanging("sPath");
                _sPath = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "sPath");
                ReportPropertyChanged("sPath");
                OnsPathChanged();
            }
        }
        private global::System.String _sPath;
        partial void OnsPathChanging(global::System.String value);
        partial void OnsPathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String sFileName
        {
            get
            {
                return _sFileName;
            }
            set
            {
                OnsFileNameChanging(value);
                ReportPropertyChanging("sFileName");
                _sFileName = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "sFileName");
                ReportPropertyChanged("sFileName");
                OnsFileNameChanged();
            }
        }
        private global::System.String _sFileName;
        partial void OnsFileNameChanging(global::System.String value);
        partial void OnsFileNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime dLastAccessDate
        {
            get
            {
                return _dLastAccessDate;
            }
            set
            {
                OndLastAccessDateChanging(value);
                ReportPropertyChanging("dLastAccessDate");
                _dLastAccessDate = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, "dLastAccessDate");
                ReportPropertyChanged("dLastAccessDate");
                OndLastAccessDateChanged();
            }
        }
        private global::System.DateTime _dLastAccessDate;
        partial void OndLastAccessDateChanging(global::System.DateTime value);
        partial void OndLastAccessDateChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 iAccessCount
        {
            get
            {
                return _iAccessCount;
            }
            set
            {
                OniAccessCountChanging(value);
                ReportPropertyChanging("iAccessCount");
                _iAccessCount = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, "iAccessCount");
                ReportPropertyChanged("iAccessCount");
                OniAccessCountChanged();
            }
        }
        private global::System.Int32 _iAccessCount;
        partial void OniAccessCountChanging(global::System.Int32 value);
        partial void OniAccessCountChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String sLocalTmpPath
        {
            get
            {
                return _sLocalTmpPath;
            }
            set
            {
                OnsLocalTmpPathChanging(value);
                ReportPropertyChanging("sLocalTmpPath");
                _sLocalTmpPath = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "sLocalTmpPath");
                ReportPropertyChanged("sLocalTmpPath");
                OnsLocalTmpPathChanged();
            }
        }
        private global::System.String _sLocalTmpPath;
        partial void OnsLocalTmpPathChanging(global::System.String value);
        partial void OnsLocalTmpPathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String sPagePosition
        {
            get
            {
                return _sPagePosition;
            }
            set
            {
                OnsPagePositionChanging(value);
                ReportPropertyChanging("sPagePosition");
                _sPagePosition = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "sPagePosition");
                ReportPropertyChanged("sPagePosition");
                OnsPagePositionChanged();
            }
        }
        private global::System.String _sPagePosition;
        partial void OnsPagePositionChanging(global::System.String value);
        partial void OnsPagePositionChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("RevuDBModel", "RecentFile_to_RecentFileAccess", "RecentFileAccess")]
        public global::System.Data.Objects.DataClasses.EntityCollection<RecentFileAccess> RecentFileAccesses
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<RecentFileAccess>("RevuDBModel.RecentFile_to_RecentFileAccess", "RecentFileAccess");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<RecentFileAccess>("RevuDBModel.RecentFile_to_RecentFileAccess", "RecentFileAccess", value);
                }
            }
        }

        #endregion

    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="RevuDBModel", Name="RecentFileAccess")]
    public partial class RecentFileAccess : global::System.Data.Objects.DataClasses.EntityObject {
    
        #region Factory Method
        
        /// <summary>
        /// Create a new RecentFileAccess object.
        /// </summary>
        /// <param name="iAccessID">Initial value of the iAccessID property.</param>
        /// <param name="iFileID">Initial value of the iFileID property.</param>
        public static RecentFileAccess CreateRecentFileAccess(global::System.Int64 iAccessID, global::System.Int64 iFileID) {
            RecentFileAccess recentFileAccess = new RecentFileAccess();
            recentFileAccess.iAccessID = iAccessID;
            recentFileAccess.iFileID = iFileID;
            return recentFileAccess;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 iAccessID
        {
            get
            {
                return _iAccessID;
            }
            set
            {
                if (_iAccessID != value)
                {
                    OniAccessIDChanging(value);
                    ReportPropertyChanging("iAccessID");
                    _iAccessID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, "iAccessID");
                    ReportPropertyChanged("iAccessID");
                    OniAccessIDChanged();
                }
            }
        }
        private global::System.Int64 _iAccessID;
        partial void OniAccessIDChanging(global::System.Int64 value);
        partial void OniAccessIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 iFileID
        {
            get
            {
                return _iFileID;
            }
            set
            {
                OniFileIDChanging(value);
                ReportPropertyChanging("iFileID");
                _iFileID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, "iFileID");
                ReportPropertyChanged("iFileID");
                OniFileIDChanged();
            }
        }
        private global::System.Int64 _iFileID;
        partial void OniFileIDChanging(global::System.Int64 value);
        partial void OniFileIDChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("RevuDBModel", "RecentFile_to_RecentFileAccess", "RecentFile")]
        public RecentFile RecentFile
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RecentFile>("RevuDBModel.RecentFile_to_RecentFileAccess", "RecentFile").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RecentFile>("RevuDBModel.RecentFile_to_RecentFileAccess", "RecentFile").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<RecentFile> RecentFileReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RecentFile>("RevuDBModel.RecentFile_to_RecentFileAccess", "RecentFile");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<RecentFile>("RevuDBModel.RecentFile_to_RecentFileAccess", "RecentFile", value);
                }
            }
        }
    
        #endregion

    }

    #endregion
}
