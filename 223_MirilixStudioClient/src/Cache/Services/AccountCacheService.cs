/*
 * Caches per-account data (credentials, profile info, configurations, joined project IDs, session
 * nodes, alerts) through one repository per kind of data, each keyed by an AccountKey built from
 * the hostname provider and the user's email. Save methods read the current entry, create a fresh
 * metadata object when none exists, and skip the write when the stored value already matches. Load
 * methods for info, configurations, projects and session nodes throw a not-found exception when
 * nothing is stored. Getters for user ID, name and alerts fall back to a new AccountInfoMetadata
 * instead. Several save methods share the account-info entry, so each changes only its own field
 * and keeps the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BCrypt.Net;

using Mirilix.Studio.Client.Cache.Exceptions;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;

using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache.Services {
	/// <summary>
	/// Holds no state besides the injected repositories, so every call reads the repository again
	/// and may also write to it.
	/// </summary>
	public class AccountCacheService : IAccountCacheService {
		private readonly IHostnameProvider hostnameProvider;
		private readonly IRepository<AccountKey, AccountCredentialsMetadata> accountCredentialsRepository;
		private readonly IRepository<AccountKey, AccountInfoMetadata> accountInfoRepository;
		private readonly IRepository<AccountKey, ConfigurationMetadata> configurationRepository;
		private readonly IRepository<AccountKey, ProjectSetMetadata> projectSetRepository;
		private readonly IRepository<AccountKey, AccountSessionNodesMetadata> sessionNodeRepository;

		public AccountCacheService(
			IHostnameProvider hostnameProvider,
			IRepository<AccountKey, AccountCredentialsMetadata> accountCredentialsRepository,
			IRepository<AccountKey, AccountInfoMetadata> accountInfoRepository,
			IRepository<AccountKey, ConfigurationMetadata> configurationRepository,
			IRepository<AccountKey, ProjectSetMetadata> projectSetRepository,
			IRepository<AccountKey, AccountSessionNodesMetadata> sessionNodeRepository) {
			this.hostnameProvider = hostnameProvider;
			this.accountCredentialsRepository = accountCredentialsRepository;
			this.accountInfoRepository = accountInfoRepository;
			this.configurationRepository = configurationRepository;
			this.projectSetRepository = projectSetRepository;
			this.sessionNodeRepository = sessionNodeRepository;
		}

		/// <summary>
		/// Keeps any stored entry and overwrites only its email and hash.
		/// </summary>
		public void SaveCredentials(string userEmail, string userPassword) {
			var metadata = this.accountCredentialsRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail));
			if (metadata == null) {
				metadata = new AccountCredentialsMetadata();
			}

			metadata.UserEmail = userEmail;
			// BCrypt salts each hash at random, so saving the same password twice gives different
			// hashes. A null or empty password is stored as an empty hash.
			if (!string.IsNullOrEmpty(userPassword)) {
				metadata.PasswordHash = BCrypt.Net.BCrypt.HashPassword(userPassword);
			}
			else {
				metadata.PasswordHash = string.Empty;
			}

			this.accountCredentialsRepository.Update(new AccountKey(this.hostnameProvider, userEmail), metadata);
		}

		/// <summary>
		/// Any exception from Delete is caught and discarded, so this method never reports a
		/// failure to its caller.
		/// </summary>
		public void ClearCredentials(string userEmail) {
			try {
				this.accountCredentialsRepository.Delete(new AccountKey(this.hostnameProvider, userEmail));
			}
			catch {
			}
		}

		public bool VerifyCredentials(string userEmail, string userPassword) {
			var metadata = this.accountCredentialsRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail));
			if (metadata == null) {
				return false;
			}

			var isCorrectAccount = string.Compare(userEmail, metadata.UserEmail, StringComparison.OrdinalIgnoreCase) == 0;

			return isCorrectAccount && BCrypt.Net.BCrypt.Verify(userPassword, metadata.PasswordHash);
		}

		/// <summary>
		/// Adds one project ID. It uses Create for a new entry and Update for an existing one, and
		/// writes nothing when the ID is already in the set.
		/// </summary>
		public void AddJoinedProject(string userEmail, string publicProjectID) {
			var metadata = this.projectSetRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail));
			if (metadata == null) {
				metadata = new ProjectSetMetadata();
				metadata.ProjectsJoined.Add(publicProjectID);
				this.projectSetRepository.Create(new AccountKey(this.hostnameProvider, userEmail), metadata);
				return;
			}

			if (metadata.ProjectsJoined.Contains(publicProjectID) == false) {
				metadata.ProjectsJoined.Add(publicProjectID);
				this.projectSetRepository.Update(new AccountKey(this.hostnameProvider, userEmail), metadata);
			}
		}

		/// <summary>
		/// Replaces the whole joined set. SetEquals ignores order and duplicates, so stored {a,b}
		/// against incoming [b,a,a] counts as equal and nothing is written.
		/// </summary>
		public void SaveProjectIDs(string userEmail, IEnumerable<string> publicProjectIDs) {
			var metadata = this.projectSetRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail));
			if (metadata == null) {
				metadata = new ProjectSetMetadata();
				metadata.ProjectsJoined = new HashSet<string>(publicProjectIDs);
				this.projectSetRepository.Create(new AccountKey(this.hostnameProvider, userEmail), metadata);
				return;
			}

			if (metadata.ProjectsJoined.SetEquals(publicProjectIDs) == false) {
				metadata.ProjectsJoined = new HashSet<string>(publicProjectIDs);
				this.projectSetRepository.Update(new AccountKey(this.hostnameProvider, userEmail), metadata);
			}
		}

		public void SaveSessionIDs(string userEmail, IEnumerable<string> publicSessionIDs) {
			var metadata = this.projectSetRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail));
			if (metadata == null) {
				metadata = new ProjectSetMetadata();
				metadata.ProjectsJoined = new HashSet<string>(publicSessionIDs);
				this.projectSetRepository.Create(new AccountKey(this.hostnameProvider, userEmail), metadata);
				return;
			}

			if (metadata.ProjectsJoined.SetEquals(publicSessionIDs) == false) {
				metadata.ProjectsJoined = new HashSet<string>(publicSessionIDs);
				this.projectSetRepository.Update(new AccountKey(this.hostnameProvider, userEmail), metadata);
			}
		}

		/// <summary>
		/// Writes only when the stored metadata's Equals reports no match with the incoming info.
		/// CopyFrom then overwrites the stored values.
		/// </summary>
		public void SaveAccountInfo(string userEmail, AccountInfo accountInfo) {
			var metadata = this.accountInfoRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail));
			if (metadata != null) {
				if (metadata.Equals(accountInfo)) {
					return;
				}
			}
			else {
				metadata = new AccountInfoMetadata();
			}

			metadata.CopyFrom(accountInfo);
			this.accountInfoRepository.Update(new AccountKey(this.hostnameProvider, userEmail), metadata);
		}

		/// <summary>
		/// Follows the same compare-then-copy pattern as SaveAccountInfo, applied to the
		/// configuration collection.
		/// </summary>
		public void SaveConfigurations(string userEmail, IEnumerable<Configuration> configurations) {
			var metadata = this.configurationRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail));
			if (metadata != null) {
				if (metadata.Equals(configurations)) {
					return;
				}
			}
			else {
				metadata = new ConfigurationMetadata();
			}

			metadata.CopyFrom(configurations);
			this.configurationRepository.Update(new AccountKey(this.hostnameProvider, userEmail), metadata);
		}

		/// <summary>
		/// Throws AccountInfoNotFoundException rather than returning null when no entry exists.
		/// </summary>
		public AccountInfo LoadAccountInfo(string userEmail) {
			var metadata = this.accountInfoRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail));
			if (metadata == null) {
				throw new AccountInfoNotFoundException();
			}

			return metadata.Translate();
		}

		public IEnumerable<string> LoadProjectIDs(string userEmail) {
			var metadata = this.projectSetRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail));
			if (metadata == null) {
				throw new UserNotFoundException();
			}

			return metadata.Translate();
		}

		/// <summary>
		/// Either returns true or throws. LoadProjectIDs throws UserNotFoundException when no set
		/// is stored, and a missing ID throws ProjectNotFoundException.
		/// </summary>
		public bool JoinProject(string userEmail, string publicProjectID) {
			var joinProjectList = this.LoadProjectIDs(userEmail);
			if (joinProjectList.Contains(publicProjectID) == false) {
				throw new ProjectNotFoundException();
			}

			return true;
		}

		public IEnumerable<Configuration> LoadConfigurations(string userEmail) {
			var metadata = this.configurationRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail));
			if (metadata == null) {
				throw new AccountConfigurationsNotFoundException();
			}

			return metadata.Translate();
		}

		/// <summary>
		/// Upserts a single node by PublicID, starting from an empty collection when nothing is
		/// stored.
		/// </summary>
		public void AddSessionNode(string userEmail, SessionNode newNode) {
			var key = new AccountKey(this.hostnameProvider, userEmail);


			var metadata = this.sessionNodeRepository.Retrieve(key) ?? new AccountSessionNodesMetadata();

			// For a node that is already present, only LastConnected is refreshed to the current
			// UTC ticks, and other data in newNode is not applied. Single throws
			// InvalidOperationException if two stored nodes share the PublicID.
			if (metadata.SessionNodes.Any(a => a.PublicID == newNode.PublicID)) {
				var existingNode = metadata.SessionNodes.Single(a => a.PublicID == newNode.PublicID);
				metadata.SessionNodes.Remove(existingNode);
				existingNode.LastConnected = DateTime.UtcNow.Ticks;
				metadata.SessionNodes.Add(existingNode);
			}
			else {
				// Unknown PublicIDs are converted through AccountSessionNode.FromSessionNode
				// before they are stored.
				metadata.SessionNodes.Add(AccountSessionNode.FromSessionNode(newNode));
			}

			this.sessionNodeRepository.Update(new AccountKey(this.hostnameProvider, userEmail), metadata);
		}

		/// <summary>
		/// Replaces the node collection wholesale and skips the write when Equals reports that the
		/// stored nodes match.
		/// </summary>
		public void SaveSessionNodes(string userEmail, IEnumerable<SessionNode> sessionNodes) {
			var metadata = this.sessionNodeRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail));
			if (metadata != null) {
				if (metadata.Equals(sessionNodes)) {
					return;
				}
			} else {
				metadata = new AccountSessionNodesMetadata();
			}

			metadata.CopyFrom(sessionNodes);
			this.sessionNodeRepository.Update(new AccountKey(this.hostnameProvider, userEmail), metadata);
		}

		public IEnumerable<SessionNode> LoadSessionNodes(string userEmail) {
			var metadata = this.sessionNodeRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail));
			if (metadata == null) {
				throw new UserNotFoundException();
			}

			return metadata.Translate();
		}

		/// <summary>
		/// Shares the account-info entry with SaveAccountInfo, SaveDefaultName and SaveAlerts, and
		/// changes only userID.
		/// </summary>
		public void SaveUserID(string userEmail, int userID) {
			var metadata = this.accountInfoRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail)) ?? new AccountInfoMetadata();

			metadata.userID = userID;
			this.accountInfoRepository.Update(new AccountKey(this.hostnameProvider, userEmail), metadata);
		}

		public void SaveDefaultName(string userEmail, string defaultName) {
			var metadata = this.accountInfoRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail)) ?? new AccountInfoMetadata();

			metadata.defaultName = defaultName;
			this.accountInfoRepository.Update(new AccountKey(this.hostnameProvider, userEmail), metadata);
		}

		/// <summary>
		/// With no stored entry, this returns whatever a fresh AccountInfoMetadata holds for userID
		/// instead of throwing.
		/// </summary>
		public int GetUserID(string userEmail) {
			var metadata = this.accountInfoRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail)) ?? new AccountInfoMetadata();

			return metadata.userID;
		}

		public string GetUserName(string userEmail) {
			var metadata = this.accountInfoRepository.Retrieve(new AccountKey(this.hostnameProvider, userEmail)) ?? new AccountInfoMetadata();

			return metadata.defaultName;
		}

		/// <summary>
		/// Stores the array reference as given. The key is built twice, but both keys use the same
		/// host provider and email.
		/// </summary>
		public void SaveAlerts(string email, StudioServiceReference.AlertResponse[] alerts) {
			var key = new AccountKey(this.hostnameProvider, email);
			var metadata = this.accountInfoRepository.Retrieve(key) ?? new AccountInfoMetadata();

			metadata.alerts = alerts;
			this.accountInfoRepository.Update(new AccountKey(this.hostnameProvider, email), metadata);
		}

		/// <summary>
		/// Explicit interface implementation, so callers can reach LoadAlerts only through an
		/// IAccountCacheService reference. A missing entry yields a fresh metadata object's alerts.
		/// </summary>
		StudioServiceReference.AlertResponse[] IAccountCacheService.LoadAlerts(string email) {
			var key = new AccountKey(this.hostnameProvider, email);
			var metadata = this.accountInfoRepository.Retrieve(key) ?? new AccountInfoMetadata();

			return metadata.alerts;
		}
	}
}
