/*
 * Derives a file's state from a server response. A session wins over any lock, and a locked file
 * is the user's when the lock owner's email matches the current user's, ignoring case. An unlocked
 * file is Available whoever is named as owner.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;

	public class ProjectFileStateCalculator : IProjectFileStateCalculator
	{
		private readonly string _currentUserEmail;

		public ProjectFileStateCalculator(string pCurrentUserEmail)
		{
			_currentUserEmail = pCurrentUserEmail;
		}

		public ProjectFileState Calculate(global::Mirilix.Studio.Data.ResponseObjects.ProjectFile pFileResponseObject)
		{
			ProjectFileState fileState = ProjectFileState.Available;
			bool fileInSession = pFileResponseObject.InSession;
			if (fileInSession)
			{
				fileState = ProjectFileState.InSession;
			}
			else
			{
				bool fileIsLocked = pFileResponseObject.IsLocked;
				string lockOwnerEmail = pFileResponseObject.LockOwnerEmail;
				var isCheckedOutByMe = false;
				if (lockOwnerEmail != null)
				{
					// A null current-user email throws here once the response names an owner; a
					// null owner leaves the match false, so a lock shows as CheckedOut.
					isCheckedOutByMe = _currentUserEmail.ToLower() ==
									  lockOwnerEmail.ToLower();
				}

				if (fileIsLocked)
				{
					fileState = isCheckedOutByMe
									? ProjectFileState.CheckedOutByMe
									: ProjectFileState.CheckedOut;
				}
				else
				{
					fileState = ProjectFileState.Available;
				}
			}

			return fileState;
		}
	}
}
