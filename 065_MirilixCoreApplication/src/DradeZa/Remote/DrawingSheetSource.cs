using System;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.Support;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Revu.ViewModel.Core;

namespace DradeZa.Remote {
	public class DrawingSheetSource : IDocumentSource, IDMSDocumentPaths {
		private readonly DrawingSheetVersionInfo _version;

		public DrawingSheetSource(DrawingSheetVersionInfo version) {
			_version = version;
		}

		#region IDocumentSource

		/// <summary>
		/// When true, allows using a relative path when saving sessions with local documents.
		/// </summary>
		public bool AllowRelativePath {
			get { return false; }
		}

		public string RemoteFilePath { get; set; }

		public string RemoteFilePathDisplay { get; }

		public string FileNameOnly => null;
		public string RemoteFilePathUriString { get; }
		public DradeZa.Document Document { get; private set; }

		public void SetDocument(DradeZa.Document pDocument) {
			this.Document = pDocument;
		}

		public bool IsReadOnlyCopy { get; }

		public bool CanSaveAs { get; } = false;

		public bool AllowsCheckinComments { get; } = false;

		/// <summary>
		/// Returns true if this Document is available to the user in its current state.
		/// </summary>
		/// <param name="pRefresh">If true something needs to be refreshed, if that thing.</param>
		/// <returns>Returns true if this Document is available to the user.</returns>
		public bool IsAvailable(bool pRefresh = false) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns true if this Document can be checked out and edited by the current user.
		/// </summary>
		/// <param name="pRefresh"> If true, something needs to be refreshed, if that thing.</param>
		public bool CanEdit(bool pRefresh = false) {
			return false;
		}

		/// <summary>
		/// Determines if this Document can be checked in by the current user in its current state.
		/// </summary>
		public bool CanCheckIn(bool pRefresh = false) {
			return false;
		}

		/// <summary>
		/// Notify us this object has been closed. Should do any cleanup etc...
		/// </summary>
		public bool Closed() {
			return true;
		}

		/// <summary>
		/// Attempt to check this file out.
		/// </summary>
		public bool CheckOut() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Attempt to check this file in.
		/// </summary>
		public bool CheckIn(string pComments, int pProgressID, bool pIsMajor = false) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Show a comment dialog and check in this document.
		/// </summary>
		public bool CheckInCommentDlg(int pProgressID) {
			throw new NotImplementedException();
		}

		public bool UndoCheckOut() {
			throw new NotImplementedException();
		}

		public bool UpdateCheckOut(int pProgressID) {
			throw new NotImplementedException();
		}

		public bool FinalizeSaveAs(bool pCheckSameDoc, int pProgressID) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Checks the server for an Updated document so either the updated one can be returned,
		/// or the user can be notified that there is an update.
		/// </summary>
		/// <returns>Returns true if this file exists on the server.</returns>
		public bool CheckForUpdate() {
			throw new NotImplementedException();
		}

		public bool AutomatedCheckout(int pProgressID) {
			throw new NotImplementedException();
		}

		public bool AutomatedCheckin(int pProgressID, string pComments) {
			throw new NotImplementedException();
		}

		public bool AutomatedUpdateCheckout(int pProgressID, string pComments) {
			throw new NotImplementedException();
		}

		public bool AutomatedReleaseCheckoutNotModified(int pProgressID) {
			throw new NotImplementedException();
		}

		public void ShowProperties() {
			throw new NotImplementedException();
		}

		public string RemoteFileName { get; }

		public string LocalFileName { get; set; }

		public bool NewDocument { get; }

		public void ExploreFilePath() {
			throw new NotImplementedException();
		}

		#endregion

		#region Version History

		/// <summary>
		/// Whether or not view of version history is enabled.
		/// </summary>
		public bool EnableVersionHistory { get { return true; } }

		public void ShowVersionHistory() {
		}

		#endregion

		/// <summary>
		/// Update this Document when save occurs.
		/// </summary>
		public void UpdateForSave(string pFilename) {
			throw new NotImplementedException();
		}

		public bool CanBeAddedToSession { get; }

		#region IDMSDocumentPaths implementation

		public bool PathEqual(string pFilenameKey) {
			return !String.IsNullOrEmpty(RemoteFilePath) && RemoteFilePath.ToLower() == pFilenameKey;
		}

		#endregion IDMSDocumentPaths implementation

		public IDocOpenInterceptor GetOpenInterceptor(Document d) {
			// no reason to intercept an open for non-dms file
			return null;
		}

		public ITitleBuilder GetTitleBuilder(Document d) {
			return null;
		}

		public IDocumentContextMenuBuilder GetContextMenuBuilder(Document d) {
			return null;
		}
	}
}
