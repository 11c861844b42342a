using System;

namespace DradeZa.Dependencies
{
	/// <summary>
	/// Interface through which the forms library can interact with a document manager"/>
	/// </summary>
	public interface IDocumentSource : DradeZa.Dependencies.IDMSDocumentPaths
	{
		/// <summary>
		/// The document this source is bound to, as set through SetDocument.
		/// </summary>
		DradeZa.Document Document
		{
			get;
		}

		//This property remembers the original value of the case CanEdit, so states are preserved after-calling, e.g. CanCheckIn() and ShowProperties(). 
		bool IsReadOnlyCopy
		{
			get;
		}

		bool CanSaveAs
		{
			get;
		}

		bool AllowsCheckinComments
		{
			get;
		}

		void SetDocument(DradeZa.Document pDocument);

		bool IsAvailable(bool pRefresh = false);

		/// <summary>
		/// Passing true asks the implementation to query the document manager again instead of
		/// reusing a remembered answer.
		/// </summary>
		bool CanEdit(bool pRefresh = false);

		bool CanCheckIn(bool pRefresh = false);

		bool Closed();

		bool CheckOut();

		/// <summary>
		/// pProgressID names the progress dialog that receives updates while the check-in runs;
		/// pIsMajor asks for a major rather than a minor version.
		/// </summary>
		bool CheckIn(string pComments, int pProgressID, bool pIsMajor = false);

		bool CheckInCommentDlg(int pProgressID);

		bool UndoCheckOut();

		bool UpdateCheckOut(int pProgressID);

		/// <summary>
		/// pCheckSameDoc asks whether the save target is the same document already held by this
		/// source.
		/// </summary>
		bool FinalizeSaveAs(bool pCheckSameDoc, int pProgressID);

		bool CheckForUpdate();

		/// <summary>
		/// For automating workflows in DMS external tools. This method blocks the UI thread sending a Progress Dialog to pProgressID.
		/// This method can take a while. Use to upload a local file for some DMS taks.
		/// </summary>
		/// <returns>True if succesful in checking out file, false otherwise.</returns>
		bool AutomatedCheckout(int pProgressID = -1);

		/// <summary>
		/// For automating workflows in DMS external tools. This method blocks the UI thread sending a Progress Dialog to pProgressID.
		/// This method can take a while. Use to upload a local file for some DMS taks.
		/// </summary>
		/// <returns>True if succesful in checking in file, false otherwise.</returns>
		bool AutomatedCheckin(int pProgressID, string pComments = null);

		/// <summary>
		/// For automating workflows in DMS external tools. This method blocks the UI thread sending a Progress Dialog to pProgressID.
		/// This method can take a while. Use to upload a local file for some DMS taks.
		/// </summary>
		/// <returns>True if succesful in checking out updating file, false otherwise.</returns>
		bool AutomatedUpdateCheckout(int pProgressID, string pComments);

		/// <summary>
		/// Releases a checkout without uploading, for a document that was not changed locally.
		/// </summary>
		bool AutomatedReleaseCheckoutNotModified(int pProgressID = -1);

		void ShowProperties();

		/// <summary>
		/// RemoteFileName is the document manager's name for the file, while LocalFileName is the
		/// working copy on disk.
		/// </summary>
		string RemoteFileName
		{
			get;
		}

		string LocalFileName
		{
			get;
		}

		bool NewDocument
		{
			get;
		}

		void ExploreFilePath();

		bool EnableVersionHistory
		{
			get;
		}

		void ShowVersionHistory();

		/// <summary>
		/// Called with the file name being saved to, so the source can track the new location
		/// before check-in.
		/// </summary>
		void UpdateForSave(string pFilename);

		bool CanBeAddedToSession
		{
			get;
		}

		/// <summary>
		/// The builders returned here each take the document they serve, so one source can hand out
		/// per-document helpers.
		/// </summary>
		DradeZa.Dependencies.DocComponents.IDocOpenInterceptor GetOpenInterceptor(DradeZa.Document d);

		DradeZa.Dependencies.DocComponents.ITitleBuilder GetTitleBuilder(DradeZa.Document d);

		DradeZa.Dependencies.DocComponents.IDocumentContextMenuBuilder GetContextMenuBuilder(DradeZa.Document d);

		/// <summary>
		/// pFilenameKey is the same key form that is passed to OfferOpenEventInterception.
		/// </summary>
		bool PathEqual(string pFilenameKey);
	}
}
