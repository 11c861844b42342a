using System;
using System.ComponentModel;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace Mirilix.Windows
{
    public class RevuDBEntities : ObjectContext
    {
        #region Constructors
    
        /// <summary>
        /// Initializes a new RevuDBEntities object using the connection string found in the 'RevuDBEntities' section of the application configuration file.
        /// </summary>
        public RevuDBEntities() : base("name=RevuDBEntities", "RevuDBEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// Initialize a new RevuDBEntities object.
        /// </summary>
        public RevuDBEntities(string connectionString) : base(connectionString, "RevuDBEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// Initialize a new RevuDBEntities object.
        /// </summary>
        public RevuDBEntities(EntityConnection connection) : base(connection, "RevuDBEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        #endregion

        #region ObjectSet Properties
        public ObjectSet<PinnedFile> PinnedFiles
        {
            get
            {
                if ((_PinnedFiles == null))
                {
                    _PinnedFiles = base.CreateObjectSet<PinnedFile>("PinnedFiles");
                }
                return _PinnedFiles;
            }
        }
        private ObjectSet<PinnedFile> _PinnedFiles;

        public ObjectSet<PinnedFolder> PinnedFolders
        {
            get
            {
                if ((_PinnedFolders == null))
                {
                    _PinnedFolders = base.CreateObjectSet<PinnedFolder>("PinnedFolders");
                }
                return _PinnedFolders;
            }
        }
        private ObjectSet<PinnedFolder> _PinnedFolders;

        public ObjectSet<RecentFile> RecentFiles
        {
            get
            {
                if ((_RecentFiles == null))
                {
                    _RecentFiles = base.CreateObjectSet<RecentFile>("RecentFiles");
                }
                return _RecentFiles;
            }
        }
        private ObjectSet<RecentFile> _RecentFiles;

        public ObjectSet<RecentFileAccess> RecentFileAccesses
        {
            get
            {
                if ((_RecentFileAccesses == null))
                {
                    _RecentFileAccesses = base.CreateObjectSet<RecentFileAccess>("RecentFileAccesses");
                }
                return _RecentFileAccesses;
            }
        }
        private ObjectSet<RecentFileAccess> _RecentFileAccesses;

        #endregion

        #region AddTo Methods

        /// <summary>
        /// Deprecated Method for adding a new object to the PinnedFiles EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToPinnedFiles(PinnedFile pinnedFile)
        {
            base.AddObject("PinnedFiles", pinnedFile);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the PinnedFolders EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToPinnedFolders(PinnedFolder pinnedFolder)
        {
            base.AddObject("PinnedFolders", pinnedFolder);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the RecentFiles EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToRecentFiles(RecentFile recentFile)
        {
            base.AddObject("RecentFiles", recentFile);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the RecentFileAccesses EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToRecentFileAccesses(RecentFileAccess recentFileAccess)
        {
            base.AddObject("RecentFileAccesses", recentFileAccess);
        }

        #endregion

    }

        #region Entities

    [EdmEntityTypeAttribute(NamespaceName="RevuDBModel", Name="PinnedFile")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class PinnedFile : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new PinnedFile object.
        /// </summary>
        /// <param name="iPinnedFileID">Initial value of the iPinnedFileID property.</param>
        /// <param name="iPinnedFolderID">Initial value of the iPinnedFolderID property.</param>
        /// <param name="sPath">Initial value of the sPath property.</param>
        /// <param name="sFileName">Initial value of the sFileName property.</param>
        public static PinnedFile CreatePinnedFile(long iPinnedFileID, long iPinnedFolderID, global::System.String sPath, global::System.String sFileName)
        {
            PinnedFile pinnedFile = new PinnedFile();
            pinnedFile.iPinnedFileID = iPinnedFileID;
            pinnedFile.iPinnedFolderID = iPinnedFolderID;
            pinnedFile.sPath = sPath;
            pinnedFile.sFileName = sFileName;
            return pinnedFile;
        }
        #endregion
        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long iPinnedFileID
        {
            get
            {
                return _iPinnedFileID;
            }
            set
            {
                if (_iPinnedFileID != value)
                {
                    ReportPropertyChanging("iPinnedFileID");
                    _iPinnedFileID = StructuralObject.SetValidValue(value, "iPinnedFileID");
                    ReportPropertyChanged("iPinnedFileID");
                }
            }
        }
        private long _iPinnedFileID;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long iPinnedFolderID
        {
            get
            {
                return _iPinnedFolderID;
            }
            set
            {
                ReportPropertyChanging("iPinnedFolderID");
                _iPinnedFolderID = StructuralObject.SetValidValue(value, "iPinnedFolderID");
                ReportPropertyChanged("iPinnedFolderID");
            }
        }
        private long _iPinnedFolderID;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String sPath
        {
            get
            {
                return _sPath;
            }
            set
            {
                ReportPropertyChanging("sPath");
                _sPath = StructuralObject.SetValidValue(value, false, "sPath");
                ReportPropertyChanged("sPath");
            }
        }
        private global::System.String _sPath;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String sFileName
        {
            get
            {
                return _sFileName;
            }
            set
            {
                ReportPropertyChanging("sFileName");
                _sFileName = StructuralObject.SetValidValue(value, false, "sFileName");
                ReportPropertyChanged("sFileName");
            }
        }
        private global::System.String _sFileName;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String sLocalTmpPath
        {
            get
            {
                return _sLocalTmpPath;
            }
            set
            {
                ReportPropertyChanging("sLocalTmpPath");
                _sLocalTmpPath = StructuralObject.SetValidValue(value, true, "sLocalTmpPath");
                ReportPropertyChanged("sLocalTmpPath");
            }
        }
        private global::System.String _sLocalTmpPath;

        #endregion

        #region Navigation Properties
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RevuDBModel", "PinnedFolder_to_PinnedFile", "PinnedFolder")]
        public PinnedFolder PinnedFolder
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PinnedFolder>("RevuDBModel.PinnedFolder_to_PinnedFile", "PinnedFolder").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PinnedFolder>("RevuDBModel.PinnedFolder_to_PinnedFile", "PinnedFolder").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<PinnedFolder> PinnedFolderReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PinnedFolder>("RevuDBModel.PinnedFolder_to_PinnedFile", "PinnedFolder");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<PinnedFolder>("RevuDBModel.PinnedFolder_to_PinnedFile", "PinnedFolder", value);
                }
            }
        }
        #endregion

    }
    
    [EdmEntityTypeAttribute(NamespaceName="RevuDBModel", Name="PinnedFolder")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class PinnedFolder : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new PinnedFolder object.
        /// </summary>
        /// <param name="iPinnedFolderID">Initial value of the iPinnedFolderID property.</param>
        /// <param name="sPath">Initial value of the sPath property.</param>
        /// <param name="iType">Initial value of the iType property.</param>
        public static PinnedFolder CreatePinnedFolder(long iPinnedFolderID, global::System.String sPath, global::System.Int32 iType)
        {
            PinnedFolder pinnedFolder = new PinnedFolder();
            pinnedFolder.iPinnedFolderID = iPinnedFolderID;
            pinnedFolder.sPath = sPath;
            pinnedFolder.iType = iType;
            return pinnedFolder;
        }
        #endregion
        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long iPinnedFolderID
        {
            get
            {
                return _iPinnedFolderID;
            }
            set
            {
                if (_iPinnedFolderID != value)
                {
                    ReportPropertyChanging("iPinnedFolderID");
                    _iPinnedFolderID = StructuralObject.SetValidValue(value, "iPinnedFolderID");
                    ReportPropertyChanged("iPinnedFolderID");
                }
            }
        }
        private long _iPinnedFolderID;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String sPath
        {
            get
            {
                return _sPath;
            }
            set
            {
                ReportPropertyChanging("sPath");
                _sPath = StructuralObject.SetValidValue(value, false, "sPath");
                ReportPropertyChanged("sPath");
            }
        }
        private global::System.String _sPath;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 iType
        {
            get
            {
                return _iType;
            }
            set
            {
                ReportPropertyChanging("iType");
                _iType = StructuralObject.SetValidValue(value, "iType");
                ReportPropertyChanged("iType");
            }
        }
        private global::System.Int32 _iType;

        #endregion

        #region Navigation Properties
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RevuDBModel", "PinnedFolder_to_PinnedFile", "PinnedFile")]
        public EntityCollection<PinnedFile> PinnedFiles
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<PinnedFile>("RevuDBModel.PinnedFolder_to_PinnedFile", "PinnedFile");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<PinnedFile>("RevuDBModel.PinnedFolder_to_PinnedFile", "PinnedFile", value);
                }
            }
        }
        #endregion

    }
    
    [EdmEntityTypeAttribute(NamespaceName="RevuDBModel", Name="RecentFile")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class RecentFile : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new RecentFile object.
        /// </summary>
        /// <param name="iFileID">Initial value of the iFileID property.</param>
        /// <param name="sFileName">Initial value of the sFileName property.</param>
        /// <param name="dLastAccessDate">Initial value of the dLastAccessDate property.</param>
        /// <param name="iAccessCount">Initial value of the iAccessCount property.</param>
        public static RecentFile CreateRecentFile(long iFileID, global::System.String sFileName, global::System.DateTime dLastAccessDate, global::System.Int32 iAccessCount)
        {
            RecentFile recentFile = new RecentFile();
            recentFile.iFileID = iFileID;
            recentFile.sFileName = sFileName;
            recentFile.dLastAccessDate = dLastAccessDate;
            recentFile.iAccessCount = iAccessCount;
            return recentFile;
        }
        #endregion
        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long iFileID
        {
            get
            {
                return _iFileID;
            }
            set
            {
                if (_iFileID != value)
                {
                    ReportPropertyChanging("iFileID");
                    _iFileID = StructuralObject.SetValidValue(value, "iFileID");
                    ReportPropertyChanged("iFileID");
                }
            }
        }
        private long _iFileID;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String sPath
        {
            get
            {
                return _sPath;
            }
            set
            {
                ReportPropertyChanging("sPath");
                _sPath = StructuralObject.SetValidValue(value, true, "sPath");
                ReportPropertyChanged("sPath");
            }
        }
        private global::System.String _sPath;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String sFileName
        {
            get
            {
                return _sFileName;
            }
            set
            {
                ReportPropertyChanging("sFileName");
                _sFileName = StructuralObject.SetValidValue(value, false, "sFileName");
                ReportPropertyChanged("sFileName");
            }
        }
        private global::System.String _sFileName;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime dLastAccessDate
        {
            get
            {
                return _dLastAccessDate;
            }
            set
            {
                ReportPropertyChanging("dLastAccessDate");
                _dLastAccessDate = StructuralObject.SetValidValue(value, "dLastAccessDate");
                ReportPropertyChanged("dLastAccessDate");
            }
        }
        private global::System.DateTime _dLastAccessDate;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 iAccessCount
        {
            get
            {
                return _iAccessCount;
            }
            set
            {
                ReportPropertyChanging("iAccessCount");
                _iAccessCount = StructuralObject.SetValidValue(value, "iAccessCount");
                ReportPropertyChanged("iAccessCount");
            }
        }
        private global::System.Int32 _iAccessCount;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String sLocalTmpPath
        {
            get
            {
                return _sLocalTmpPath;
            }
            set
            {
                ReportPropertyChanging("sLocalTmpPath");
                _sLocalTmpPath = StructuralObject.SetValidValue(value, true, "sLocalTmpPath");
                ReportPropertyChanged("sLocalTmpPath");
            }
        }
        private global::System.String _sLocalTmpPath;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String sPagePosition
        {
            get
            {
                return _sPagePosition;
            }
            set
            {
                ReportPropertyChanging("sPagePosition");
                _sPagePosition = StructuralObject.SetValidValue(value, true, "sPagePosition");
                ReportPropertyChanged("sPagePosition");
            }
        }
        private global::System.String _sPagePosition;

        #endregion

        #region Navigation Properties
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("RevuDBModel", "RecentFile_to_RecentFileAccess", "RecentFileAccess")]
        public EntityCollection<RecentFileAccess> RecentFileAccesses
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<RecentFileAccess>("RevuDBModel.RecentFile_to_RecentFileAccess", "RecentFileAccess");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<RecentFileAccess>("RevuDBModel.RecentFile_to_RecentFileAccess", "RecentFileAccess", value);
                }
            }
        }
        #endregion

    }

        #endregion
    
}
