/*
 * Decides whether a server file has moved on from the pending change it was built with, returning
 * true for a conflict. Both DetectConflictFor overloads reduce the file to a state, path and CRC
 * and pass them to _wasModifiedCloudOnly. The overload taking a server response first derives the
 * state through Calculator, which is created on first read from the credentials' email unless one
 * was set earlier.
 */
using System;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Framework.DMS;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	public class OnlineConflictDetector : IConflictDetector
	{
		private readonly ICredentialsProvider _credentialProvider;
		private readonly PendingChangeItemMetadata _pendingChange;
		private IProjectFileStateCalculator _calculator;

		public OnlineConflictDetector(ICredentialsProvider pCredentialsProvider, PendingChangeItemMetadata pPendingChange)
		{
			_credentialProvider = pCredentialsProvider;
			_pendingChange = pPendingChange;
		}

		public IProjectFileStateCalculator Calculator
		{
			get
			{
				if (null == _calculator)
				{
					_calculator = new ProjectFileStateCalculator(_credentialProvider.Email);
				}
				return _calculator;
			}
			// A calculator can be set only once and only before any read, since the getter creates
			// one; a null value or a second assignment throws.
			set
			{
				if (null == value)
				{
					throw new InvalidOperationException();
				}
				if (null != _calculator)
				{
					throw new InvalidOperationException();
				}
				_calculator = value;
			}
		}

		private bool _wasModifiedCloudOnly(ProjectFileState pCurrentFileState, string pCurrentURI, Int32 pCurrentCRC)
		{
			StudioPathString cPath = StudioPathString.FromString(_pendingChange.OriginalURI);
			// A changed path (plain ordinal string comparison) counts as a conflict before any
			// state is looked at.
			if (cPath.ProjectPartialPath != pCurrentURI)
			{
				return true;
			}

			switch (_pendingChange.State)
			{
				case PendingChangeState.RogueEdit:
					switch (pCurrentFileState)
					{
						case ProjectFileState.Available:
						case ProjectFileState.CheckedOut:
						case ProjectFileState.InSession:
							return true;
						case ProjectFileState.CheckedOutByMe:
							// A file still checked out to the user conflicts only when its CRC
							// differs from the recorded one.
							if (_pendingChange.OriginalCRC != pCurrentCRC)
							{
								return true;
							}
							break;
					}
					break;

				case PendingChangeState.CheckedOut:
					switch (pCurrentFileState)
					{
						case ProjectFileState.Available:
						case ProjectFileState.CheckedOutByMe:
							if (_pendingChange.OriginalCRC != pCurrentCRC)
							{
								return true;
							}
							break;
						case ProjectFileState.CheckedOut:
						case ProjectFileState.InSession:
							return true;
					}
					break;
			}

			// Any other pending state, and any file state not matched above, reports no conflict.
			return false;
		}

		public bool DetectConflictFor(global::Mirilix.Studio.Data.ResponseObjects.ProjectFile pFileResponseObject)
		{
			ProjectFileState currentFileState = Calculator.Calculate(pFileResponseObject);
			return _wasModifiedCloudOnly(currentFileState, pFileResponseObject.Path, pFileResponseObject.CRC);
		}

		public bool DetectConflictFor(IProjectFile pProjectFile)
		{
			return _wasModifiedCloudOnly(pProjectFile.State, pProjectFile.Path, pProjectFile.CRC);
		}
	}
}
