/*
 * Describes a session document as the client sees it: file details and identifiers, download and
 * upload progress, open and transfer status, markup handling, saving, deletion and z-order changes
 * for annotations. Documents can be compared and so sorted, and UploadDate is kept for that
 * ordering. Transfers take CancellationTokens, and AcquireTransferLock and ReleaseTransferLock are
 * declared as a pair. The four ordering methods all return a Dictionary<int, double>, the same
 * shape UpdateOrder accepts as its order cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Mirilix.Core.PDF;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Properties;
using Mirilix.Studio.Data.ResponseObjects;
using Model = Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Non-generic IComparable, so CompareTo receives an object and each implementation must handle
    /// an argument of any type.
    /// </summary>
    public interface IStudioSessionDocument : IComparable
    {
        DateTime Uploaded { get; }
        int RSize { get; }
        string Location { get; }
        string StatusString { get; }

        /// <summary>
        /// Returns the file path to the local file. This is only valid if the file is Expired or
        /// it is the only version. If a local file doesn't exist this
        /// will return the path to the one should be written to.
        /// </summary>
        string SourcePath { get; }

        string Name { get; }
        string FileName { get; }
        string LocalPath { get; }
        string CRC { get; }
        int Size { get; }

        /// <summary>
        /// DocumentID is the only identifier here with a setter, so it can change after the
        /// document is built.
        /// </summary>
        int DocumentID { get; set; }
        int? ProjectItemID { get; }

        // used in Rel4 for post 404 handling to recreate the doc.
        int UploaderID { get; }

        float Progress { get; }
        bool IsLocal { get; }
        SessionSequences SessionSequences { get; }
        SessionMarkups SessionMarkups { get; }
        SessionDocuments SessionDocuments { get; }

        //created only in GetRemote
        Document Document { get; }
        DateTime UploadDate { get; } // for sorting purposely.
        bool TransferInProgress { get; }
        StudioRemoteDocument.OpenStatusEnum OpenStatus { get; }
        /// <summary>
        /// TransferStatus can be set from outside, while OpenStatus is read-only.
        /// </summary>
        StudioRemoteDocument.TransferStatusEnum TransferStatus { get; set; }


        void UpdatePermissions(int pPermissions);
        void UpdateOrder(int pPageIndex, IDictionary<int, double> pOrderCache);
        void Update(FileProperty pData);

        void SetPending();
        void SetPagePosition(string pPagePosition, string p3DPosition, bool pFollowing, bool pActivate);

        void ProgressMarkupDownloadReset();
        void ProgressMarkupDownloadAdd(int pAddByteLength);

        void OnDocClosed();
        void OnDocClose();

        void CommitMarkups(Document pDocument, ISet<string> pUserSet);
        void Close();

        string ProgressString(bool pLineBreak);
        void ProgressReset(int totalProgress);
        void ProgressAdd(int progress);

        void Expire();
        bool SaveAs(string pFilePath, bool pCloseFile);
        /// <summary>
        /// This overload adds the same ISet&lt;string&gt; user set that CommitMarkups takes.
        /// </summary>
        bool SaveAs(string pFilePath, bool pCloseFile, ISet<string> pUserSet);

        /// <summary>
        /// Both parameters have defaults, so DownloadAndOpen() works with no arguments; a default
        /// CancellationToken can never be cancelled.
        /// </summary>
        bool DownloadAndOpen(CancellationToken ct = default, string pPagePosition = null);
        bool Download(CancellationToken pCancellationToken = default);
        /// <summary>
        /// Unlike Download, the token here has no default, while initialJoin defaults to true.
        /// </summary>
        void DownloadDynamicContent(CancellationToken pCancellationToken, bool initialJoin = true);
        void DownloadDocument(CancellationToken pCancelToken);
        bool VerifyDocument(CancellationToken pCancelToken);
        bool RequestServerCheckin();
        bool Delete(bool pPrompt, bool pReplacing);
        TempFileStream GetFileStream(bool pWriteable);
        Stream GetTempFileStream();

        /// <summary>
        /// Each ordering method takes the annotations, their Page, an inter-group flag and a move
        /// handler, and returns int keys mapped to double values.
        /// </summary>
        Dictionary<int, double> SendToBack(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);
        Dictionary<int, double> SendBackward(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);
        Dictionary<int, double> BringToFront(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);
        Dictionary<int, double> BringForward(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);

        FileProperty GetData();


        CancellationToken TransferCancellationToken { get; }

        /// <summary>
        /// Assigning this property replaces any earlier callback; += combines delegates through the
        /// getter and setter.
        /// </summary>
        Action<bool> OnPermissionUpdated { get; set; }

        string Path { get; }
        string SourceLocation { get; }

        StudioSessionDocument.DownloadingStage DownloadProgress { get; set; }

        string GetLocalFileName();

        /// <summary>
        /// The lock methods return nothing and take no token, so the interface itself does not
        /// record who holds the lock.
        /// </summary>
        void AcquireTransferLock();
        void ReleaseTransferLock();
    }
}
