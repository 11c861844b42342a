/*
 * Declares one document within a session. It exposes upload times, sizes, location, source path,
 * CRC, status and progress, along with its sequences, markups, SessionDocuments collection and
 * loaded Document. Its operations download, verify, save, delete, stream, close and reorder
 * markups. Save and commit methods take an ISet<String> user set, and the transfer methods that
 * take a CancellationToken can be cancelled through it.
 */
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using Mirilix.Windows.Tabs.FileManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using StatusEnum = DradeZa.Remote.ARemoteDocument.StatusEnum;

namespace Mirilix.Windows.Tabs.Studio
{
	public interface ISessionDocument : IBaseItem, IComparable
	{
		DateTime Uploaded { get; }

		int RSize { get; }

		string Location { get; }

		string StatusString { get; }

		string SourcePath { get; }

		string FileName { get; }

		string CRC { get; }

		int Size { get; }

		int DocumentID { get; }

		float Progress { get; }

		bool RequireUpdate { get; set; }

		bool IsLocal { get; }

		SessionSequences SessionSequences { get; }

		SessionMarkups SessionMarkups { get; }

		SessionDocuments SessionDocuments { get; }

		Document Document { get; }

		DateTime UploadDate { get; }

		StatusEnum Status { get; }

		void UpdatePermissions(int pPermissions);

		/// <summary>
		/// The order cache has the same IDictionary&lt;int, double&gt; type that the four markup
		/// reordering methods return.
		/// </summary>
		void UpdateOrder(int pPageIndex, IDictionary<int, double> pOrderCache);

		void Update(IDictionary<string, string> pData);

		void SetPending();

		void SetPagePosition(string pPagePosition, string p3DPosition, bool pFollowing, bool pActivate);

		void ProgressMarkupDownloadReset();

		void ProgressMarkupDownloadAdd(int pAddByteLength);

		void ProcessSelect();

		void OnDocClosed();

		void OnDocClose();

		void CommitMarkups(Document pDocument, ISet<String> pUserSet, bool pResetDirty);

		void Close();

		String ProgressString(bool pLineBreak);

		void SaveLocal(bool pCloseFile, ISet<String> pUserSet);

		bool SaveAs(string pFilePath, bool pCloseFile, ISet<String> pUserSet);

		/// <summary>
		/// Two Download overloads exist: this one takes a CancellationToken and returns bool, and
		/// the other takes no token and returns nothing. Both take a Control, an open-file flag and
		/// a page position.
		/// </summary>
		bool Download(Control pInvokeControl, bool pOpenFile, string pPagePosition, CancellationToken pCancellationToken);

		void Download(Control pInvokeControl, bool pOpenFile, string pPagePosition);

		void DownloadDocument(CancellationToken pCancelToken);

		/// <summary>
		/// DownloadDocument and VerifyDocument both take a cancellation token, and only
		/// VerifyDocument returns a result.
		/// </summary>
		bool VerifyDocument(CancellationToken pCancelToken);

		bool Delete(bool pPrompt, bool pReplacing);

		TempFileStream GetFileStream(bool pWriteable);

		Stream GetTempFileStream();

		/// <summary>
		/// Each reordering method takes the annotations to move, their page, an inter-group flag
		/// and a StudioRemoteDocument move handler, and returns an int-to-double map.
		/// </summary>
		IDictionary<int, double> SendToBack(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);

		IDictionary<int, double> SendBackward(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);

		IDictionary<int, double> BringToFront(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);

		IDictionary<int, double> BringForward(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);
	}
}
