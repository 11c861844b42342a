/*
 * Declares a session document: its upload metadata, sizes, progress, transfer and open status, and
 * its sequences and markups. Members cover downloading with cancellation and verification, saving
 * locally or to a path with an optional user set, deleting, and opening temporary streams. The
 * same interface also reorders annotations on a page. Each of the four stacking methods returns an
 * int-to-double dictionary, the same shape that UpdateOrder accepts as its order cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.PDF;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Transfers;
using Mirilix.Windows.Tabs.Studio.Views;
using DradeZa.Remote;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client.Cache;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Controls;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  using SessionDocuments = Mirilix.Windows.Tabs.Studio.Views.SessionDocuments;
  /// <summary>
  /// This class represents a document in the document collection.
  /// </summary>
  public interface IStudioSessionDocument : IBaseItem, IComparable
  {
    DateTime        Uploaded   {get;}
    int             RSize      {get;}
    string          Location   {get;}
    string          StatusString {get;}
    string          SourcePath {get;}
    string          FileName   {get;}
    /// <summary>
    /// The CRC is a string here, whereas IStudioProjectFile.CRC and ISessionDocumentUploadOperation
    /// use an int.
    /// </summary>
    string          CRC        {get;}
    /// <summary>
    /// As an int, Size holds at most int.MaxValue (2,147,483,647) bytes, unlike the long Size of
    /// IStudioProjectFile.
    /// </summary>
    int             Size       {get;}
    int             DocumentID {get;set;}
    int             UploaderID {get;}
    float           Progress   {get;}
    bool            IsLocal    {get;}
    
    SessionSequences SessionSequences {get;}
    SessionMarkups   SessionMarkups   {get;}

    SessionDocuments SessionDocuments {get;}
    
    DradeZa.Document Document      {get;}
    DateTime        UploadDate    {get;}
    bool            TransferInProgress { get; }

    StudioRemoteDocument.OpenStatusEnum OpenStatus { get; }
    
    /// <summary>
    /// Unlike OpenStatus, TransferStatus has a setter, so code outside the document can change it.
    /// </summary>
    StudioRemoteDocument.TransferStatusEnum TransferStatus { get; set;}

    void UpdatePermissions(int pPermissions);
    void UpdateOrder(int pPageIndex, IDictionary<int, double> pOrderCache);
    void Update(Mirilix.Studio.Data.ResponseObjects.FileProperty pData);
    void SetPending();
    void SetPagePosition(string pPagePosition, string p3DPosition, bool pFollowing, bool pActivate);
    /// <summary>
    /// The markup download counter is reset here and then grows by each int byte length passed to
    /// ProgressMarkupDownloadAdd.
    /// </summary>
    void ProgressMarkupDownloadReset();
    void ProgressMarkupDownloadAdd(int pAddByteLength);
    void ProcessSelect();
    void OnDocClosed();
    void OnDocClose();

    void CommitMarkups(DradeZa.Document pDocument, ISet<string> pUserSet);
    void Close();
    string ProgressString(bool pLineBreak);
    /// <summary>
    /// ProgressReset takes a total and ProgressAdd adds an amount, both as ints, while Progress
    /// reports the state as a float.
    /// </summary>
    void ProgressReset(int totalProgress);
    void ProgressAdd(int progress);
    void SaveLocal(bool pCloseFile, ISet<string> pUserSet);
    /// <summary>
    /// The two-argument form has no user set; the three-argument form takes one, as CommitMarkups
    /// and SaveLocal do.
    /// </summary>
    bool SaveAs(string pFilePath, bool pCloseFile);
    bool SaveAs(string pFilePath, bool pCloseFile, ISet<string> pUserSet);
    /// <summary>
    /// Both parameters are optional: default(CancellationToken) equals CancellationToken.None,
    /// which can never be cancelled, and pPagePosition defaults to null.
    /// </summary>
    bool DownloadAndOpen(CancellationToken ct = default(CancellationToken), string pPagePosition = null);
        
    /// <summary>
    /// Omitting the token likewise gives CancellationToken.None, so only an explicit token can stop
    /// the download.
    /// </summary>
    bool Download(Control pInvokeControl, CancellationToken pCancellationToken = default(CancellationToken));

    /// <summary>
    /// initialJoin defaults to true, so a call that omits it gets the initial-join path.
    /// </summary>
    void DownloadDynamicContent(CancellationToken pCancellationToken, bool initialJoin = true);
    void DownloadDocument(CancellationToken pCancelToken);
    bool VerifyDocument(CancellationToken pCancelToken);

    bool Delete(bool pPrompt, bool pReplacing);
    /// <summary>
    /// GetFileStream returns a TempFileStream whose writability the flag selects; GetTempFileStream
    /// returns a plain Stream.
    /// </summary>
    TempFileStream GetFileStream(bool pWriteable);
    Stream GetTempFileStream();
    /// <summary>
    /// Each reorder method takes the annotations to move, their page, pInterGroup and a
    /// StudioRemoteDocument.MoveRemoteMarkupHandler.
    /// </summary>
    Dictionary<int, double> SendToBack(IEnumerable<Annotation> pAnnotations, DradeZa.Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);
    Dictionary<int, double> SendBackward(IEnumerable<Annotation> pAnnotations, DradeZa.Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);
    Dictionary<int, double> BringToFront(IEnumerable<Annotation> pAnnotations, DradeZa.Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);
    Dictionary<int, double> BringForward(IEnumerable<Annotation> pAnnotations, DradeZa.Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);

    Mirilix.Studio.Data.ResponseObjects.FileProperty GetData();

    CancellationToken TransferCancellationToken {get;}
  }
}
