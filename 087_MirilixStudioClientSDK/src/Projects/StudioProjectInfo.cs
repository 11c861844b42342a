namespace Mirilix.Studio.Client.SDK.Projects
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Runtime.Serialization;
	using Mirilix.Studio.API.Client.Model.Projects;
	using Mirilix.Studio.API.Model;
	using Newtonsoft.Json;

	/// <summary>
	/// Represents a Studio Project.
	/// </summary>
	[DataContract]
	[DebuggerDisplay("StudioProjectInfo {id.value}")]
	public class StudioProjectInfo : IEquatable<StudioProjectInfo>
	{
		/// <summary>
		/// Matched against the lower-cased storage argument. Any other value, including an empty
		/// string, selects server database storage.
		/// </summary>
		private const string S3_STORAGE = "s3";

		/// <summary>
		/// Gets the Studio Project ID.
		/// </summary>
		/// <value>The Studio Project ID.</value>
		[DataMember] private readonly StudioProjectId id;

		/// <summary>
		/// Gets the name of the Studio Project.
		/// </summary>
		/// <value>The name of the Studio Project.</value>
		[DataMember] private readonly string name;

		/// <summary>
		/// Location of file storage on the Studio server: database or cloud.
		/// </summary>
		[DataMember] private readonly StorageLocationType storageLocation;

		/// <summary>
		/// Gets the owner of the Studio Project.
		/// </summary>
		/// <value>The email address of the owner.</value>
		[DataMember] private readonly string ownerEmail;

		/// <summary>
		/// Holds the Project creation Date
		/// </summary>
		[DataMember] private DateTime creationDate;

		/// <summary>
		/// Holds the Project Access Control Mode
		/// </summary>
		[DataMember] private UserAccessControlModeEnum accessControlMode;

		/// <summary>
		/// Holds the Project Guid
		/// </summary>
		[DataMember] private Guid? guid;

		/// <summary>
		/// Holds the project session information
		/// </summary>
		[DataMember] private List<ProjectSessionsResponseDto> sessions;

		/// <summary>
		/// Holds the permission version of the user when the project was joined
		/// </summary>
		[DataMember] private int? permissionVersion;

		/// <summary>
		/// Holds the Project Short Guid
		/// </summary>
		[DataMember] private string shortGuid;

		/// <summary>
		/// Initializes a new instance of the <see cref="StudioProjectInfo"/> class.
		/// </summary>
		[JsonConstructor]
		public StudioProjectInfo()
		{
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="StudioProjectInfo" /> class.
		/// </summary>
		/// <param name="pEndPoint">The studio server</param>
		/// <param name="dto">
		/// 	<see cref="GetUserJoinedProjectResponseDto.Project" /> containing info returned from the server's rest API.
		/// </param>
		public StudioProjectInfo(
			StudioEndpoint pEndPoint,
			GetUserJoinedProjectResponseDto.Project dto)
			: this(new StudioProjectId(pEndPoint, dto.PublicID),
				dto.Name,
				dto.OwnerEmail,
				dto.Created,
				dto.Guid,
				null,
				dto.Sessions.ToList(),
				dto.AccessControlMode,
				"s3",
				dto.PermissionVersion)
		{
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="StudioProjectInfo" /> class.
		/// </summary>
		/// <param name="pEndPoint">The studio server</param>
		/// <param name="dto">
		/// 	<see cref="GetUserNotJoinedProjectResponseDto.Project" /> containing info returned from the server's rest API.
		/// </param>
		public StudioProjectInfo(
			StudioEndpoint pEndPoint,
			GetUserNotJoinedProjectResponseDto.Project dto)
			: this(new StudioProjectId(pEndPoint, dto.PublicID),
				dto.Name,
				dto.OwnerEmail,
				dto.Created,
				dto.Guid,
				null,
				null,
				dto.AccessControlMode,
				"s3",
				dto.PermissionVersion)
		{
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="StudioProjectInfo" /> class.
		/// </summary>
		/// <param name="pEndPoint">The studio server</param>
		/// <param name="dto">
		/// 	<see cref="ProjectResponseDto" /> containing info returned from the server's rest API.
		/// </param>
		public StudioProjectInfo(
			StudioEndpoint pEndPoint,
			ProjectResponseDto dto)
			: this(new StudioProjectId(pEndPoint, dto.PublicID),
				dto.Name,
				dto.OwnerEmail,
				dto.Created,
				dto.Guid,
				null,
				dto.Sessions,
				dto.AccessControlMode,
				dto.ContentHost,
				dto.PermissionVersion)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StudioProjectInfo"/> class.
		/// </summary>
		/// <param name="id">The Studio Project ID.</param>
		/// <param name="name">The name of the Studio Project.</param>
		/// <param name="ownerEmail">The email address of the owner.</param>
		/// <param name="creationDate">The Project creation date</param>
		/// <param name="guid">The Project Guid</param>
		/// <param name="projectSessionsResponseDtos">The Project session information</param>
		/// <param name="accessControlMode">The Project Access Control Mode</param>
		/// <param name="storage">The Project Context Storage type</param>
		public StudioProjectInfo(
			StudioProjectId id,
			string name,
			string ownerEmail,
			DateTime creationDate,
			Guid? guid,
			string shortGuid,
			List<ProjectSessionsResponseDto> projectSessionsResponseDtos,
			UserAccessControlModeEnum accessControlMode,
			string storage = S3_STORAGE,
			int? permissionVersion = null)
		{
			// id and name are required, but ownerEmail, guid, shortGuid and sessions are not
			// checked and may be null.
			if (id == null)
			{
				throw new ArgumentNullException();
			}

			if (name == null)
			{
				throw new ArgumentNullException();
			}

			// .. then empties second
			if (name == string.Empty)
			{
				throw new ArgumentException("Cannot be empty string.", nameof(name));
			}

			this.id = id;
			this.name = name;
			this.ownerEmail = ownerEmail;
			// CreationDateLocalString converts this with ToLocalTime, which treats a value of
			// unspecified kind as UTC.
			this.creationDate = creationDate;
			this.guid = guid;
			// Only the ProjectResponseDto constructor supplies this value, from UniqueId; the
			// other DTO constructors pass null.
			this.shortGuid = shortGuid;
			// The list is stored as passed, not copied. The joined-project constructor passes a
			// fresh ToList copy and throws if the DTO has no sessions. The not-joined constructor
			// passes null.
			this.sessions = projectSessionsResponseDtos;
			this.accessControlMode = accessControlMode;
			this.permissionVersion = permissionVersion;

			// storage must not be null, or ToLower throws. The joined and not-joined DTO
			// constructors always pass "s3" and so always get cloud storage. Only
			// ProjectResponseDto passes its own ContentHost.
			switch (storage.ToLower())
			{
				case S3_STORAGE:
					this.storageLocation = StorageLocationType.AmazonS3Cloud;
					break;

				default:
					this.storageLocation = StorageLocationType.StudioServerDB;
					break;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StudioProjectInfo"/> class.
		/// </summary>
		/// <param name="endpoint">The Studio server endpoint.</param>
		/// <param name="createResponse">The response from the server containing the public id</param>
		/// <param name="name">The name of the Studio Project.</param>
		public StudioProjectInfo(StudioEndpoint endpoint, ProjectCreateResponseDto createResponse, string name)
		{
			// This constructor sets only id and name. The storage location, dates, guids, sessions
			// and permission version keep their default values, and name is not checked for null
			// or empty.
			if (createResponse == null)
			{
				throw new ArgumentNullException();
			}

			// StudioProjectId throws if endpoint is null or if PublicID is null or empty.
			this.id = new StudioProjectId(endpoint, createResponse.PublicID);
			this.name = name;
		}

		/// <summary>
		/// Gets ID of the Studio Project.
		/// </summary>
		[IgnoreDataMember]
		public StudioProjectId Id => this.id;

		/// <summary>
		/// Gets or sets the name of the Studio Project.
		/// </summary>
		/// <value>The name of the Studio Project.</value>
		[IgnoreDataMember]
		public string Name => this.name;

		/// <summary>
		/// Gets the storage location type of the Studio Project.
		/// </summary>
		/// <value>The StorageLocationType of the Studio Project.</value>
		[IgnoreDataMember]
		public StorageLocationType StorageLocation => this.storageLocation;

		/// <summary>
		/// Gets or sets the owner of the Studio Project.
		/// </summary>
		/// <value>The email address of the owner.</value>
		[IgnoreDataMember]
		public string OwnerEmail => this.ownerEmail;

		/// <summary>
		/// Gets the Project creation Date
		/// </summary>
		[IgnoreDataMember]
		public DateTime CreationDate => this.creationDate;

		/// <summary>
		/// Gets Project creation Date as local string
		/// </summary>
		[IgnoreDataMember]
		public string CreationDateLocalString => this.CreationDate.ToLocalTime().ToString();

		/// <summary>
		/// Gets the Project Access Control Mode
		/// </summary>
		[IgnoreDataMember]
		public UserAccessControlModeEnum AccessControlMode => this.accessControlMode;

		/// <summary>
		/// Gets the Project Guid
		/// </summary>
		[IgnoreDataMember]
		public Guid? Guid => this.guid;

		/// <summary>
		/// Gets the Project Short Guid
		/// </summary>
		[IgnoreDataMember]
		public string ShortGuid => this.shortGuid;

		/// <summary>
		/// Gets the Project sessions information
		/// </summary>
		[IgnoreDataMember]
		public List<ProjectSessionsResponseDto> Sessions
		{
			// Sessions and PermissionVersion are the only members that can change after
			// construction.
			get { return this.sessions; }
			set { this.sessions = value; }
		}

		/// <summary>
		/// Holds the permission version of the user when the project was joined
		/// </summary>
		[IgnoreDataMember]
		public int? PermissionVersion
		{
			get => this.permissionVersion;
			set => this.permissionVersion = value;
		}

		/// <summary>
		/// Determines value equality of two different <see cref="StudioProjectInfo"/> instances.
		/// </summary>
		/// <param name="other">The target instance to assess value equality against.</param>
		/// <returns>A value indicating whether the two instances have equal value.</returns>
		public bool Equals(StudioProjectInfo other)
		{
			// Only id, name and owner email are compared. Storage, dates, guids, sessions and
			// permission version do not affect equality.
			return other != null &&
			       this.Id.Equals(other.Id) &&
				   this.Name == other.Name &&
				   this.OwnerEmail == other.OwnerEmail;
		}
	}
}
