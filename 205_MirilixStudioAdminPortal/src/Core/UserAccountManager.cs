/*
 * Turns repository records for studio users, directory users and their mappings into DTOs for the
 * admin portal, and runs the bulk mapping flows between the two account sets. Every method reaches
 * data through the StudioAccountRepository and DomainAccountRepository properties, which build
 * default repositories on first use unless others were assigned. Paging over unmapped directory
 * users goes from GetUnmappedDomainUsersByOffset to GetNextUnmappedPage or
 * GetPreviousUnmappedPage. Those two read widening windows of directory entries and drop mapped
 * GUIDs through RemoveMappedUsers. AutomaticallyMapExistingUsers walks those pages forward by
 * NextOffset, maps entries whose domain email matches a studio user, and stores the counts it
 * collected.
 */
using Mirilix.Studio.AdminPortal.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.DirectoryServices;
using System.Net.Mail;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.AdminPortal.Core
{
	/// <summary>
	/// Keeps no state of its own besides the two repository references; assigning the properties
	/// before the first call replaces the defaults that the getters would otherwise build.
	/// </summary>
	public class UserAccountManager
	{
		IStudioAccountRepository m_oUserAccountRepository;
		IDomainAccountRepository m_oDomainAccountRepository;
		static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public UserAccountManager()
		{
		}

		/// <summary>
		/// Created lazily: the first get builds a StudioAccountRepository, and assigning null makes
		/// the next get build a fresh one.
		/// </summary>
		public IStudioAccountRepository StudioAccountRepository
		{
			get
			{
				if (m_oUserAccountRepository == null)
					m_oUserAccountRepository = new StudioAccountRepository();
				return m_oUserAccountRepository;
			}
			set
			{
				m_oUserAccountRepository = value;
			}
		}

		/// <summary>
		/// Same lazy rule as StudioAccountRepository, with a DomainAccountRepository as the
		/// default.
		/// </summary>
		public IDomainAccountRepository DomainAccountRepository
		{
			get
			{
				if (m_oDomainAccountRepository == null)
					m_oDomainAccountRepository = new DomainAccountRepository();
				return m_oDomainAccountRepository;
			}
			set
			{
				m_oDomainAccountRepository = value;
			}
		}

		// Returns true if a Mirilix Studio user with the specified email address can be matched to a user in the domain's
		// Active Directory (regardless of whether the email is currently mapped to an Active directory user).
		public bool IsUserMappable(String email)
		{
			return StudioAccountRepository.IsUserMappable(email);
		}

		// Returns User.UserID for the specified email. If user is not found, returns -1
		public int GetUserIdFromEmail(String email)
		{
			return StudioAccountRepository.GetUserIdFromEmail(email);
		}

		// Creates a new Studio user (only user.user table is affected) and returns the user id
		public int CreateStudioUser(String userEmail, String displayName, String clientIP, String languange, String userAgent)
		{
			return StudioAccountRepository.CreateNewStudioUser(userEmail, displayName, clientIP, languange, userAgent);
		}

		// Retrieves a page of Studio users
		public ResultPage<StudioUserDto> GetAllStudioUsersByPage(int pageNumber, int pageSize, bool sortAscending)
		{
			// Only the id and email of each entity reach the DTO; TotalCount is copied as reported
			// by the repository rather than counted from the items.
			ResultPage<Data.EntityModel.User> resultPage = StudioAccountRepository.GetAllStudioUsersByPage(pageNumber, pageSize, sortAscending);

			ResultPage<StudioUserDto> resultPageDto = new ResultPage<StudioUserDto>()
			{
				TotalCount = resultPage.TotalCount
			};

			foreach(User user in resultPage.Items)
			{
				resultPageDto.AddItem(new StudioUserDto()
				{
					UserId = user.UserID,
					UserEmail = user.Email
				});
			}

			return resultPageDto;
		}

		/// <summary>
		/// Returns every unmapped user in a single page: TotalCount is the number of items, taken
		/// by Count() before the loop walks the same sequence a second time.
		/// </summary>
		public ResultPage<StudioUserDto> GetAllUnmappedStudioUsers(bool sortAscending)
		{
			var users = StudioAccountRepository.GetAllUnmappedUsers(sortAscending);
			ResultPage<StudioUserDto> resultPageDto = new ResultPage<StudioUserDto>()
			{
				TotalCount = users.Count()
			};

			foreach (User user in users)
			{
				resultPageDto.AddItem(new StudioUserDto()
				{
					UserId = user.UserID,
					UserEmail = user.Email
				});
			}

			return resultPageDto;
		}


		
		public ResultPage<MappedUserDto> GetUnmappedStudioUsersByPage(int pageNumber, int pageSize, bool sortAscending)
		{
			ResultPage<Data.EntityModel.User> resultPage = StudioAccountRepository.GetUnmappedStudioUsersByPage(pageNumber, pageSize, sortAscending);

			ResultPage<MappedUserDto> resultPageDto = new ResultPage<MappedUserDto>()
			{
				TotalCount = resultPage.TotalCount
			};

			foreach (User user in resultPage.Items)
			{
				// Entries come from an unmapped query, so IsUserMapped is fixed to false and
				// DomainUser left null; only the studio side is filled.
				resultPageDto.AddItem(new MappedUserDto()
				{
					IsUserMapped = false,
					DomainUser = null,
					StudioUser = new StudioUserDto()
					{
						UserId = user.UserID,
						UserEmail = user.Email
					}
				});
			}

			return resultPageDto;
		}

		public IEnumerable<SuggestedEmailsDto> GetUnmappedUsersByEmail(string email, bool sortAscending)
		{
			IEnumerable<Data.EntityModel.User> users = StudioAccountRepository.GetUnmappedStudioUsersByEmail(email, sortAscending);
			List<SuggestedEmailsDto> suggestions = new List<SuggestedEmailsDto>();
			foreach (User user in users)
			{
				// Both label and value carry the email, with the user id as id.
				suggestions.Add(new SuggestedEmailsDto()
				{
					id = user.UserID,
					label = user.Email,
					value = user.Email
				});
			}

			return suggestions;
		}

		/// <summary>
		/// Keys the result by domain GUID for the lookups in CreateMappedUsersFromDomainUsers;
		/// Dictionary.Add throws ArgumentException if the repository returns the same GUID twice.
		/// IsUserMapped is left at its default here.
		/// </summary>
		public Dictionary<Guid, MappedUserDto> GetMappedUsersByGuid(List<Guid> userGuids)
		{
			List<MappedUser> users = StudioAccountRepository.GetMappedUsersByGuid(userGuids);

			Dictionary<Guid, MappedUserDto> mappedUsers = new Dictionary<Guid, MappedUserDto>();
			foreach (MappedUser user in users)
			{
				mappedUsers.Add(user.UserGuid, new MappedUserDto()
				{
					DomainUser = new DomainUserDto()
					{
						UserGuid = user.UserGuid,
						DisplayName = user.DisplayName,
						DomainEmail = user.DomainEmail,
						NTAccountName = user.NTAccountName,
						SamAccountName = user.SamAccountName,
						UserPrincipalName = user.UserPrincipalName
					},
					StudioUser = new StudioUserDto()
					{
						UserEmail = user.UserEmail,
						UserId = user.UserID
					}
				});
			}

			return mappedUsers;
		}

		// Maps a AD user account, represented by the entryDto object to a user,
		// identified by the specified User Id, which is parseable to an integer
		public void MapUserAccount(int userId, DirectoryEntryDto userEntryDto)
		{
			DomainAccountRepository.CreateDomainUserMapping(userId, userEntryDto);
		}


		// Returns a ResultPage of DomainUserDto objects which represent users in the domain's Active Directory
		public ResultPage<DomainUserDto> GetAuthorizedDomainUsersByPage(int pageNumber, int pageSize, string propertyToSortBy, bool sortAscending)
		{
			// Converts each directory entry to a DomainUserDto, renaming Guid to UserGuid and
			// Email to DomainEmail; Offset is not copied, unlike in the unmapped paging methods.
			ResultPage<DirectoryEntryDto> resultPage = DomainAccountRepository.GetAuthorizedDomainUsersByPage(pageNumber, pageSize, propertyToSortBy, sortAscending);

			ResultPage<DomainUserDto> resultPageDto = new ResultPage<DomainUserDto>()
			{
				TotalCount = resultPage.TotalCount
			};

			foreach (DirectoryEntryDto directoryEntryDto in resultPage.Items)
			{
				resultPageDto.AddItem(new DomainUserDto()
				{
					UserGuid = directoryEntryDto.Guid,
					DisplayName = directoryEntryDto.DisplayName,
					DomainEmail = directoryEntryDto.Email,
					NTAccountName = directoryEntryDto.NTAccountName,
					SamAccountName = directoryEntryDto.SamAccountName,
					UserPrincipalName = directoryEntryDto.UserPrincipalName
				});
			}

			return resultPageDto;
		}

		// Returns a ResultPage of DirectoryEntryDto objects 
		public ResultPage<DirectoryEntryDto> GetAuthorizedDomainUsers(int pageNumber, int pageSize, string propertyToSortBy, bool sortAscending)
		{
			// Same repository call as GetAuthorizedDomainUsersByPage, but the page is handed back
			// without conversion.
			ResultPage<DirectoryEntryDto> resultPage = DomainAccountRepository.GetAuthorizedDomainUsersByPage(pageNumber, pageSize, propertyToSortBy, sortAscending);

			return resultPage;
		}

		/// <summary>
		/// Single forward pass from offset 1 in pages of 500 sorted by displayName. For each
		/// unmapped directory user the domain email is looked up among studio users; a hit records
		/// the email in MappedUsers and writes the mapping at once, a miss records the email in
		/// RemainingDomainUsers.
		/// </summary>
		public AutoMapReportModel AutomaticallyMapExistingUsers()
		{
			AutoMapReportModel reportModel = new AutoMapReportModel();

			// The fourth and fifth parameters of GetUnmappedDomainUsersByOffset are sortAscending
			// and getNextPage, so these two flags ask for ascending order and forward paging.
			bool propertyToSortBy = true, sortAscending = true;
			int startingOffset = 1, pageSize = 500;
			string pageToSortBy = "displayName";

			// Retrieve all domain users
			ResultPage<DomainUserDto> domainUserPage = GetUnmappedDomainUsersByOffset(
				startingOffset, pageSize, pageToSortBy, propertyToSortBy, sortAscending);

			User studioUser;
			do
			{
				// Map users found by Email
				foreach (DomainUserDto domainUserDto in domainUserPage.Items)
				{
					studioUser = StudioAccountRepository.GetUserFromEmail(domainUserDto.DomainEmail);
					if (studioUser != null)
					{
						reportModel.MappedUsers.Add(domainUserDto.DomainEmail);
						DomainAccountRepository.CreateDomainUserMapping(studioUser.UserID, domainUserDto);
					}
					else
					{
						reportModel.RemainingDomainUsers.Add(domainUserDto.DomainEmail);
					}
				}
				// The next read starts at the first unmapped entry after this page. The page read
				// that follows filters mapped GUIDs out again.
				startingOffset = domainUserPage.NextOffset;
				// The loop stops once the new offset reaches the TotalCount of the page just read,
				// so a page fetched at or past the end is never processed.
				domainUserPage = GetUnmappedDomainUsersByOffset(
					startingOffset, pageSize, pageToSortBy, propertyToSortBy, sortAscending);
			}
			while (startingOffset < domainUserPage.TotalCount);

			// Studio users still unmapped after the pass, taken in ascending order and reduced to
			// their emails.
			reportModel.RemainingStudioUsers = StudioAccountRepository
				.GetAllUnmappedUsers(true)
				.Select(user => user.Email)
				.ToList();

			reportModel.Created = DateTime.UtcNow;
			// Only the three counts and the timestamp are persisted; the email lists go back to
			// the caller but are not passed to the repository.
			DomainAccountRepository.SaveMappingResults(reportModel.RemainingStudioUsers.Count, reportModel.MappedUsers.Count,
				reportModel.RemainingDomainUsers.Count, reportModel.Created);
			return reportModel;
		}

		/// <summary>
		/// Sums the item counts of successive forward, ascending pages, starting at offset 1 and
		/// stepping the offset by pageSize while offset plus pageSize stays below the TotalCount of
		/// the latest read.
		/// </summary>
		private int GetUnmappedDomainUsersCount()
		{
			bool propertyToSortBy = true, sortAscending = true;
			int offset = 1, pageSize = 500, count = 0;
			String sortKey = "displayName";

			ResultPage<DomainUserDto> userPage = GetUnmappedDomainUsersByOffset(offset, pageSize, sortKey, propertyToSortBy, sortAscending);
			do
			{
				offset += pageSize;
				count += userPage.Count;
				userPage = GetUnmappedDomainUsersByOffset(offset, pageSize, sortKey, propertyToSortBy, sortAscending);
			}
			while (offset + pageSize < userPage.TotalCount);

			return count;
		}

		/// <summary>
		/// Pairs each domain user with its studio account, if any, in input order. domainUsers is
		/// enumerated twice, once for the GUID list and once in the loop, so a lazily built
		/// sequence is evaluated twice. With excludeUnmappedUsers true, only users found in the
		/// mapping dictionary remain; TotalCount of the returned page is not assigned here.
		/// </summary>
		public ResultPage<MappedUserDto> CreateMappedUsersFromDomainUsers(IEnumerable<DomainUserDto> domainUsers, bool excludeUnmappedUsers)
		{
			// Create list of domain user guids so we can fetch the corresponding user account info
			List<Guid> guidList = domainUsers.Select(du => du.UserGuid).ToList();
			Dictionary<Guid, MappedUserDto> mappedUsers = GetMappedUsersByGuid(guidList);

			ResultPage<MappedUserDto> pagedResult = new ResultPage<MappedUserDto>();

			StudioUserDto studioUser;
			MappedUserDto mappedUser;
			foreach (DomainUserDto domainUser in domainUsers )
			{
				studioUser = null;
				// A GUID found in the dictionary supplies its studio user; otherwise studioUser
				// stays null and the entry counts as unmapped.
				if (mappedUsers.ContainsKey(domainUser.UserGuid))
				{
					mappedUser = mappedUsers[domainUser.UserGuid];
					studioUser = mappedUser.StudioUser;
				}

				// Looking for only mapped users, just continue;
				if (studioUser == null && excludeUnmappedUsers)
				{
					continue;
				}

				pagedResult.AddItem(new MappedUserDto()
				{
					DomainUser = domainUser,
					StudioUser = studioUser,
					IsUserMapped = (studioUser != null)
				});
			}

			return pagedResult;
		}

		/// <summary>
		/// Keeps the domain users whose GUID is still in the set after the repository's
		/// FilterOutMappedGuids call. The result is a lazy Where over the input list, so order and
		/// duplicate entries are kept, and the filter runs when the caller enumerates it, after the
		/// repository call has already happened.
		/// </summary>
		public IEnumerable<DirectoryEntryDto> RemoveMappedUsers(List<DirectoryEntryDto> domainUsers, int startingOffset, bool getNextPage)
		{
			HashSet<Guid> userGuids = new HashSet<Guid>(domainUsers.Select(du => du.Guid));
			StudioAccountRepository.FilterOutMappedGuids(userGuids);
			return domainUsers.Where(du => userGuids.Contains(du.Guid));
		}

		/// <summary>
		/// Takes a page of domain users, sorted by any variation of DirectoryEntryDto.DisplayName & returns the corresponding page of unmapped users
		/// </summary>
		public ResultPage<DomainUserDto> GetUnmappedDomainUsersByOffset(int offset, int pageSize, string sortKey, bool sortAscending, bool getNextPage)
		{
			// pageSize is passed as both searchSize and pageSize, so the first directory read is
			// exactly one page wide.
			ResultPage<DomainUserDto> resultPageDto = null;
			if (getNextPage)
				resultPageDto = GetNextUnmappedPage(offset, pageSize, pageSize, sortKey, sortAscending);
			else
				resultPageDto = GetPreviousUnmappedPage(offset, pageSize, pageSize, sortKey, sortAscending);

			return resultPageDto;
		}

		/// <summary>
		/// Reads directory entries from offset in a window of searchSize, drops mapped users, and
		/// doubles the window until at least pageSize unmapped users are found or the window
		/// reaches past TotalCount. Each round rereads from the same offset, so results replace
		/// earlier ones. Example: offset 1, pageSize 500, TotalCount 3000, few unmapped users:
		/// windows 500, 1000 and 2000 pass the check, and the 4000 window ends the loop because
		/// 4001 exceeds 3000.
		/// </summary>
		public ResultPage<DomainUserDto> GetNextUnmappedPage(int offset, int searchSize, int pageSize, string sortKey, bool sortAscending)
		{
			ResultPage<DomainUserDto> topOffsetPageDto = new ResultPage<DomainUserDto>();
			ResultPage<DirectoryEntryDto> userPage = new ResultPage<DirectoryEntryDto>();
			List<DirectoryEntryDto> unmappedUsers = new List<DirectoryEntryDto>();
			do {
				// Retrieve a page from the domain
				userPage = DomainAccountRepository.GetAuthorizedDomainUsersByOffset(offset, searchSize, sortKey, sortAscending, true);

				// Filter out mapped users
				unmappedUsers = RemoveMappedUsers(userPage.Items, offset, false).ToList();

				// To be sure, see if we've hit the last possible offset
				if (searchSize + offset > userPage.TotalCount)
				{
					// Breaking here skips the doubling, because the last read already covered
					// everything from offset to the end.
					break;
				}
				searchSize *= 2;
			}
			while (unmappedUsers.Count < pageSize);

			// With no unmapped users found, the page is returned without items and with TotalCount
			// and offsets as constructed.
			if (unmappedUsers.Count > 0)
			{
				// Whittle down the unmappedUsers list to the first of our taking
				List<DirectoryEntryDto> paginatedEntries = new List<DirectoryEntryDto>(unmappedUsers);
				// Only the first pageSize unmapped entries are returned; extra ones found by a
				// wider window serve only to locate the next offset.
				paginatedEntries = paginatedEntries.Take(pageSize).ToList();

				int endOfFirstPageEntry = unmappedUsers.IndexOf(paginatedEntries.Last());
				// Example: 700 unmapped found with pageSize 500 gives a last kept index of 499 and
				// a next index of 500, so NextOffset becomes the directory offset of the first
				// unmapped user not shown.
				int topOfNextPageEntry = Math.Min((unmappedUsers.Count - 1), (endOfFirstPageEntry + 1));

				topOffsetPageDto.TotalCount = userPage.TotalCount;
				topOffsetPageDto.NextOffset = unmappedUsers[topOfNextPageEntry].Offset;
				// When no more than pageSize unmapped users were found, there is no following entry.
				// The Math.Min above then points at the last entry of the page itself, and adding
				// 1 moves NextOffset past it.
				if (unmappedUsers.Count <= pageSize)
					topOffsetPageDto.NextOffset += 1;

				// PreviousOffset is the offset this read started from, not the directory offset of
				// the first returned entry.
				topOffsetPageDto.PreviousOffset = offset;

				// Offset is carried into each DTO so callers can resume paging from a specific
				// entry.
				List<DomainUserDto> paginatedDtos = paginatedEntries.Select(p => new DomainUserDto()
				{
					Offset = p.Offset,
					UserGuid = p.Guid,
					DomainEmail = p.Email,
					DisplayName = p.DisplayName,
					NTAccountName = p.NTAccountName,
					SamAccountName = p.SamAccountName,
					UserPrincipalName = p.UserPrincipalName
				}).ToList();

				topOffsetPageDto.AddItems(paginatedDtos);
			}
			return topOffsetPageDto;
		}

		/// <summary>
		/// Mirror of GetNextUnmappedPage: reads searchSize entries backward ending before offset
		/// (the false flag), drops mapped users, and doubles the window until pageSize unmapped
		/// users are found. If offset minus the window is below zero after a read, that result is
		/// discarded and the first forward page from offset 1 is returned instead. Example: with
		/// offset 1200 and pageSize 500, windows 500 and 1000 pass the check, and a 2000 window
		/// trips it; with offset 300, the first read already trips it whatever it found.
		/// </summary>
		public ResultPage<DomainUserDto> GetPreviousUnmappedPage(int offset, int searchSize, int pageSize, string sortKey, bool sortAscending)
		{
			ResultPage<DomainUserDto> topOffsetPageDto = new ResultPage<DomainUserDto>();
			ResultPage<DirectoryEntryDto> userPage = new ResultPage<DirectoryEntryDto>();
			List<DirectoryEntryDto> unmappedUsers = new List<DirectoryEntryDto>();
			bool tooMuchShuffling = false;
			do
			{
				// Retrieve a page from the domain
				userPage = DomainAccountRepository.GetAuthorizedDomainUsersByOffset(offset - 1, searchSize, sortKey, sortAscending, false);

				// Filter out mapped users
				unmappedUsers = RemoveMappedUsers(userPage.Items, offset, false).ToList();

				// To be sure, see if we've hit the first possible offset
				if (offset - searchSize < 0)
				{
					tooMuchShuffling = true;
					break;
				}
				searchSize *= 2;
			}
			while (unmappedUsers.Count < pageSize);

			if (tooMuchShuffling)
			{
				// Not going back.  Gotta go all the way
				topOffsetPageDto = GetNextUnmappedPage(1, pageSize, pageSize, sortKey, sortAscending);
			}
			else if (unmappedUsers.Count > 0)
			{
				// Whittle down the unmappedUsers list to the last of our taking
				List<DirectoryEntryDto> paginatedEntries = new List<DirectoryEntryDto>(unmappedUsers);

				// Keeps the last pageSize unmapped entries, those nearest offset; for example 650
				// found with pageSize 500 skips the first 150.
				int numToSkip = Math.Max(0, (unmappedUsers.Count - pageSize));
				if (numToSkip > 0)
					paginatedEntries = paginatedEntries.Skip(numToSkip).ToList();

				int topOfFirstPageEntry = unmappedUsers.IndexOf(paginatedEntries.First());

				topOffsetPageDto.TotalCount = userPage.TotalCount;
				topOffsetPageDto.NextOffset = offset;
				// NextOffset is the starting offset, so moving forward again returns to where this
				// backward read began, while PreviousOffset is the directory offset of the first
				// kept entry.
				topOffsetPageDto.PreviousOffset = unmappedUsers[topOfFirstPageEntry].Offset;

				List<DomainUserDto> paginatedDtos = paginatedEntries.Select(p => new DomainUserDto()
				{
					Offset = p.Offset,
					UserGuid = p.Guid,
					DomainEmail = p.Email,
					DisplayName = p.DisplayName,
					NTAccountName = p.NTAccountName,
					SamAccountName = p.SamAccountName,
					UserPrincipalName = p.UserPrincipalName
				}).ToList();

				topOffsetPageDto.AddItems(paginatedDtos);
			}
			return topOffsetPageDto;
		}

		/// <summary>
		/// Only matches with both a non-empty display name and a non-empty email are returned;
		/// Offset is not copied.
		/// </summary>
		public List<DomainUserDto> FindMatchingUsers(string query)
		{
			List<DomainUserDto> domainUsers = new List<DomainUserDto>();

			ResultPage<DirectoryEntryDto> queryResultDto = DomainAccountRepository.FindMatchingUsers(query);

			string displayName, emailAddress;
			foreach (DirectoryEntryDto domainUser in queryResultDto.Items)
			{
				displayName = domainUser.DisplayName;
				emailAddress = domainUser.Email;

				if (!string.IsNullOrEmpty(displayName) && !String.IsNullOrEmpty(emailAddress))
				{
					domainUsers.Add(new DomainUserDto()
					{
						UserGuid = domainUser.Guid,
						DisplayName = displayName,
						DomainEmail = emailAddress,
						NTAccountName = domainUser.NTAccountName,
						SamAccountName = domainUser.SamAccountName,
						UserPrincipalName = domainUser.UserPrincipalName
					});
				}
			}

			return domainUsers;
		}

		/// <summary>
		/// Filters the FindMatchingUsers results by asking the repository about each GUID
		/// separately, one IsUserGuidMapped call per match.
		/// </summary>
		public List<DomainUserDto> FindMatchingUnmappedUsers(string query, bool isEmail)
		{
			List<DomainUserDto> matchingUnmappedUsers = FindMatchingUsers(query);

			List<DomainUserDto> unmappedUsers = matchingUnmappedUsers.Where(user =>
				!StudioAccountRepository.IsUserGuidMapped(user.UserGuid)).ToList();

			return unmappedUsers;
		}


		public bool IsUserGuidMapped(Guid domainGuid)
		{
			return StudioAccountRepository.IsUserGuidMapped(domainGuid);
		}

		/// <summary>
		/// On success it replaces mappedUserDto with a new DTO built from the stored mapping and
		/// returns true; with no mapping it returns false and leaves the caller's reference as it
		/// was. IsUserMapped is not set on the new DTO.
		/// </summary>
		public bool GetUserFromGuid(Guid guid, ref MappedUserDto mappedUserDto)
		{
			MappedUser mappedUser = StudioAccountRepository.GetMappedUserFromGuid(guid);
			
			if (mappedUser != null)
			{
				mappedUserDto = new MappedUserDto()
				{
					DomainUser = new DomainUserDto()
					{
						UserGuid = mappedUser.UserGuid,
						DisplayName = mappedUser.DisplayName,
						DomainEmail = mappedUser.DomainEmail,
						NTAccountName = mappedUser.NTAccountName,
						SamAccountName = mappedUser.SamAccountName,
						UserPrincipalName = mappedUser.UserPrincipalName
					},
					StudioUser = new StudioUserDto()
					{
						UserEmail = mappedUser.UserEmail,
						UserId = mappedUser.UserID
					}
				};

				return true;
			}
			return false;
		}

		/// <summary>
		/// Maps each given domain user to a studio account, building the account when no studio
		/// user has the domain email, then saves all mappings and notification settings in one
		/// batch. Every ActiveDirectoryUser gets the active configuration id and a next directory
		/// sync time.
		/// </summary>
		public void BatchCreateUsers(List<MappedUserDto> users, String language, String userAgent)
		{
			int configID = DomainAccountRepository.GetActiveConfiguration();

			List<ActiveDirectoryUser> usersToBatchCreate = new List<ActiveDirectoryUser>();

			DefaultUserPermissions permissions = StudioAccountRepository.GetDefaultPermissions(UserType.Studio);

			// With no stored default for studio users, server access, project creation and session
			// creation all default to true.
			if (permissions == null)
			{
				permissions = new DefaultUserPermissions()
				{
					Domain = "*",
					ServerAccess = true,
					CreateProject = true,
					CreateSession = true,
					UserType = UserType.Studio.ToString()
				};
			}
			
			foreach(MappedUserDto user in users)
			{
				// A token is drawn for every user, but only a newly built User receives it.
				String token = StudioAccountRepository.GenerateNewUserToken();

				String domainEmail = user.DomainUser.DomainEmail;
				User studioUser = StudioAccountRepository.GetUserFromEmail(domainEmail);

				// An existing studio user with the same email is reused unchanged, so its own
				// permissions and token stay as they are.
				if (studioUser == null)
				{ 
					// New accounts start with the email marked validated and an empty password
					// hash, and take the directory display name as DefaultName.
					studioUser = new User()
					{
						Email = domainEmail,
						EmailValidated = 1,
						PasswordHash = String.Empty,
						DefaultName = user.DomainUser.DisplayName,
						ShowEmail = 0,
						Language = language,
						Token = token,
						ServerAccess = permissions.ServerAccess,
						CreateProject = permissions.CreateProject,
						CreateSession = permissions.CreateSession
					};
				}  

				ActiveDirectoryUser adUser = new ActiveDirectoryUser()
				{
					User = studioUser,
					UserGuid = user.DomainUser.UserGuid,
					ConfigID = configID,
					NTAccountName = user.DomainUser.NTAccountName,
					SamAccountName = user.DomainUser.SamAccountName,
					UserPrincipalName = user.DomainUser.UserPrincipalName,
					DomainEmail = user.DomainUser.DomainEmail,
					DisplayName =  user.DomainUser.DisplayName,
					NextDirectorySync = StudioUtilities.GetNextDirectorySyncTime()
				};
				usersToBatchCreate.Add(adUser);
			}

			// With an empty input, no repository write happens.
			if (usersToBatchCreate.Count > 0)
			{
				StudioAccountRepository.BatchMapUsers(usersToBatchCreate);
				StudioAccountRepository.ConfigureNotifications(usersToBatchCreate);
			}
		}

		/// <summary>
		/// Maps domain users to existing studio accounts by the given UserId, without looking the
		/// account up first. The Select is deferred, so each enumeration of userDataList builds new
		/// ActiveDirectoryUser objects and calls GetNextDirectorySyncTime again. Unlike
		/// BatchCreateUsers, the three repository calls are made even for an empty list.
		/// </summary>
		public void BatchMapUsers(List<MappedUserDto> users)
		{
			var configID = DomainAccountRepository.GetActiveConfiguration();

			IEnumerable<ActiveDirectoryUser> userDataList = users.Select(user => new ActiveDirectoryUser()
			{
				ConfigID = configID,
				UserID = user.StudioUser.UserId,
				UserGuid = user.DomainUser.UserGuid,
				DomainEmail = user.DomainUser.DomainEmail,
				DisplayName = user.DomainUser.DisplayName,
				NTAccountName = user.DomainUser.NTAccountName,
				SamAccountName = user.DomainUser.SamAccountName,
				UserPrincipalName = user.DomainUser.UserPrincipalName,
				NextDirectorySync = Data.StudioUtilities.GetNextDirectorySyncTime()
			});
			StudioAccountRepository.BatchMapUsers(userDataList);
			StudioAccountRepository.BatchValidateEmails(userDataList);
			StudioAccountRepository.ConfigureNotifications(userDataList);
		}

		/// <summary>
		/// Pairs each studio user's id and email with its new domain identity; entries with a null
		/// or empty studio email are dropped, and the sequence is built only when the repository
		/// enumerates it.
		/// </summary>
		public void BatchRemapUsers(List<MappedUserDto> usersToRemap)
		{
			// Guard against users with null emails
			IEnumerable<MappedUser> userDataList = usersToRemap
				.Where(user => !String.IsNullOrEmpty(user.StudioUser.UserEmail))
				.Select(user => new MappedUser()
				{
					UserID = user.StudioUser.UserId,
					UserGuid = user.DomainUser.UserGuid,
					UserEmail = user.StudioUser.UserEmail,
					DisplayName = user.DomainUser.DisplayName,
					DomainEmail = user.DomainUser.DomainEmail,
					NTAccountName = user.DomainUser.NTAccountName,
					SamAccountName = user.DomainUser.SamAccountName,
					UserPrincipalName = user.DomainUser.UserPrincipalName
				});

			StudioAccountRepository.BatchRemapUsers(userDataList);
		}

		// Removes mapping for a particular AD user. Returns false if the guid doesn't correspond to a mapped user account
		public bool UnmapUser(Guid userGuid)
		{
			return StudioAccountRepository.UnmapUser(userGuid);
		}

		/// <summary>
		/// Every entry from this query is marked IsUserMapped true, and TotalCount is copied from
		/// the repository page after the items are added.
		/// </summary>
		public ResultPage<MappedUserDto> GetMappedUsersByPage(int pageNumber, int pageSize, bool sortAscending = true)
		{
			ResultPage<MappedUserDto> mappedUserList = new ResultPage<MappedUserDto>();

			ResultPage<MappedUser> resultPage = StudioAccountRepository.GetMappedUsersByPage(pageNumber, pageSize, sortAscending);

			foreach (var user in resultPage.Items)
			{
				mappedUserList.AddItem(new MappedUserDto()
				{
					DomainUser = new DomainUserDto()
					{
						UserGuid = user.UserGuid,
						DisplayName = user.DisplayName,
						DomainEmail = user.DomainEmail,
						NTAccountName = user.NTAccountName,
						SamAccountName = user.SamAccountName,
						UserPrincipalName = user.UserPrincipalName
					},
					StudioUser = new StudioUserDto()
					{
						UserEmail = user.UserEmail,
						UserId = user.UserID
					},
					IsUserMapped = true
				});
			}

			mappedUserList.TotalCount = resultPage.TotalCount;
			return mappedUserList;
		}

		// Returns false if we cannot find OU scope or Domain configured with server integration
		public bool AdIntegrationConfigured()
		{
			return DomainAccountRepository.IntegrationConfigured();
		}

		/// <summary>
		/// The MailAddress constructor throws for null, empty or malformed input; any exception is
		/// caught and reported as false, and the built address is discarded.
		/// </summary>
		private bool IsValidEmailAddress(string email)
		{
			var isValid = false;
			try
			{
				var emailAddress = new MailAddress(email);
				isValid = true;
			}
			catch
			{
				// no need to do anything... invalid email
			}
			return isValid;
		}

		// Creates a comparer object used to build sorted sets.
		public IComparer<DirectoryEntry> CreateDirectoryEntryComparer(string propertyToSortBy)
		{
			// Compares the chosen property's values as strings with String.CompareTo, which uses
			// the current culture. A missing or non-string value becomes null: null on the left
			// throws NullReferenceException, and null on the right sorts the left entry after it.
			return Comparer<DirectoryEntry>.Create((de1, de2) =>
			{
				return (de1.Properties[propertyToSortBy].Value as string).CompareTo(de2.Properties[propertyToSortBy].Value as string);
			});
		}

		// Creates a comparer object used to merge-sort two lists of DirectoryEntryDto.
		public IComparer<DirectoryEntryDto> CreateDirectoryEntryDtoComparer()
		{
			// For now, just sorting by DisplayName
			return Comparer<DirectoryEntryDto>.Create((de1, de2) =>
			{
				// Uses the same culture-sensitive String.CompareTo on DisplayName, so a null name
				// on the left throws and a null on the right sorts the left entry after it.
				return de1.DisplayName.CompareTo(de2.DisplayName);
			});
		}
	}
}
