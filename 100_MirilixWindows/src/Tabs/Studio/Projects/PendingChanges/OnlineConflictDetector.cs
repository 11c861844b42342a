/*
 * Decides whether a locally held pending change conflicts with a file's current state on the
 * server. Both DetectConflictFor overloads reduce their input to a state, a path and a CRC and
 * hand them to DetectConflict. The response-object overload first derives the state through
 * Calculator, which is built lazily from the credentials' email unless one was assigned earlier. A
 * project path that differs from the pending change's path always counts as a conflict; otherwise
 * the result depends on the pending change's state.
 */
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Framework.DMS;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Projects.PendingChanges
{
	public class OnlineConflictDetector : IConflictDetector
	{
		#region Private Class Members

		private readonly ICredentialsProvider _CredentialsProvider;
		private readonly PendingChangeItemMetadata _PendingChange;
		private IProjectFileStateCalculator _Calculator;

		#endregion

		public OnlineConflictDetector(ICredentialsProvider pCredentialsProvider, PendingChangeItemMetadata pPendingChange)
		{
			_CredentialsProvider = pCredentialsProvider;
			_PendingChange = pPendingChange;
		}

		#region Public Properties/Methods

		#region Public Properties

		public IProjectFileStateCalculator Calculator
		{
			get
			{
				if (_Calculator == null)
				{
					_Calculator = new ProjectFileStateCalculator(_CredentialsProvider.Email);
				}

				return _Calculator;
			}
			// Assignable once, and only before the getter first runs, because the getter fills the
			// field; null or a second assignment throws InvalidOperationException.
			set
			{
				//Cannot set it to null
				if (value == null)
				{
					throw new System.InvalidOperationException();
				}

				//Once the calculator is set, we should not be changing it
				if (_Calculator != null)
				{
					throw new System.InvalidOperationException();
				}

				_Calculator = value;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Update conflicts on Available, CheckedOut or InSession, and on CheckedOutByMe only when
		/// the CRC differs. CheckOut conflicts on CheckedOut or InSession, and on Available or
		/// CheckedOutByMe only when the CRC differs. Example: CheckOut with OriginalCRC 5 against
		/// Available with CRC 7 returns true.
		/// </summary>
		private bool DetectConflict(ProjectFileState serverState, string serverStudioPath, int serverCRC)
		{
			// different project
			var pendingStudioPath = StudioPathString.FromString(_PendingChange.CurrentURI);
			if (pendingStudioPath.ProjectPartialPath != serverStudioPath)
			{
				return true;
			}

			switch (_PendingChange.State)
			{
				case PendingChangeState.Update:
				{
					switch (serverState)
					{
						// Checked in, checked out to someone else or in a session
						case ProjectFileState.Available:
						case ProjectFileState.CheckedOut:
						case ProjectFileState.InSession:
							return true;

						// CheckedOutByMe == Update
						case ProjectFileState.CheckedOutByMe:
							if (_PendingChange.OriginalCRC != serverCRC)
							{
								return true;
							}
							return false;
						//For all other scenerios, no conflict
						default:
							return false;
					}
				}
				case PendingChangeState.CheckOut:
				{
					switch (serverState)
					{
						// Checked In
						case ProjectFileState.Available:
						// CheckedOutByMe
						case ProjectFileState.CheckedOutByMe:
							// Reached for both Available and CheckedOutByMe through the shared
							// case labels.
							if (_PendingChange.OriginalCRC != serverCRC)
							{
								return true;
							}
							return false;
						// Checked out to someone else or in a session
						case ProjectFileState.CheckedOut:
						case ProjectFileState.InSession:
							return true;
						//For all other scenerios, no conflict
						default:
							return false;
					}
				}
				default:
					return false;
			}
		}

		public bool DetectConflictFor(ProjectFile pFileResponseObject)
		{
			var fileState = Calculator.Calculate(pFileResponseObject);

			return DetectConflict(fileState, pFileResponseObject.Path, pFileResponseObject.CRC);
		}

		public bool DetectConflictFor(IStudioProjectFile pProjectFile)
		{
			// Uses the file's own State rather than the calculator.
			return DetectConflict(pProjectFile.State, pProjectFile.Path, pProjectFile.CRC);
		}

		#endregion

		#endregion
	}
}
