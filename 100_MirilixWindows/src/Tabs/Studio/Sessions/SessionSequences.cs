/*
 * Moves the document's BSISequences between the local document and the Studio session.
 * UploadSequences serializes the sequences to an XML string, sends it through the session
 * uploader, caches it as a pending sequence and keeps the StudioRemoteDocument's sequence list in
 * step without adding a second entry for the same user. TryDownloadSequences clears the remote
 * document's sequences, merges the server's sequences into the uploader and adds cached pending
 * sequences back. Its finally block then reapplies sequences and refreshes annotations, the markup
 * list and the view when the document is open for the session.
 */
using System.Linq;
using System.IO;
using System.Xml;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.Remote;
using DradeZa.Sequences;

using Mirilix.Framework;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Framework.View;
using Mirilix.Framework.Tabs;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;

using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    /// <summary>
    /// Class to control session sequences.
    /// </summary>
    public class SessionSequences
    {
        /// <summary>
        /// Both are set once by the constructor and used by every method; the session itself is
        /// fetched through the session document on each call.
        /// </summary>
        private IStudioSessionDocument _sessionDocument;
        private StudioRemoteDocument _remoteDocument;

        /// <summary>
        /// Initializes a new session sequences object.
        /// </summary>
        public SessionSequences(IStudioSessionDocument pSessionDocument, StudioRemoteDocument pRemoteDocument)
        {
            _sessionDocument = pSessionDocument;
            _remoteDocument = pRemoteDocument;
        }
        
        /// <summary>
        /// Upload session document sequence changes to Studio sessions.
        /// </summary>
        public void UploadSequences()
        {
            // With no sequences in the catalog there is nothing to send, so the method returns
            // before touching the session or the remote document.
            BSISequences sequences = _sessionDocument.Document.DocCatalog.BSISequences;
            if (sequences == null)
                return;

            MemoryStream xmlStream = new MemoryStream();
            XmlTextWriter xmlStreamWriter = new XmlTextWriter(xmlStream, System.Text.Encoding.UTF8);
            // The serialized sequences are wrapped in one Sequences root element, so the uploaded
            // string is a single XML element.
            xmlStreamWriter.WriteStartElement("Sequences");
            sequences.SaveToXml(xmlStreamWriter);
            xmlStreamWriter.WriteEndElement();
            xmlStreamWriter.Flush();
            // After Flush the stream sits at its end, so without rewinding ReadToEnd would return
            // an empty string.
            xmlStream.Position = 0;

            StreamReader xmlStreamReader = new StreamReader(xmlStream);
            string xmlData = xmlStreamReader.ReadToEnd();
            xmlStream.Close();

            IStudioSession session = _sessionDocument.SessionDocuments.Session;
            IStudioClient client = StudioManager.Client;

            // -1 is what AddSequence receives when this user has no earlier sequence in the remote
            // document; otherwise the earlier SequenceID replaces it.
            int sequenceID = -1;

            //Update session document sequence that was previous added if it exists
            var sequence = _remoteDocument.FindSequences(client.UserID.ToString());
            // The sequence held for this user, found by the user ID as a string, is updated in
            // place with the new XML, which is why the add at the end is skipped for it.
            if (sequence != null)
            {
                sequenceID = sequence.SequenceID;
                sequence.SequenceData = xmlData;
            }

            // The ID returned by the uploader goes into the pending record, which is cached under
            // uploader email, session ID and document ID, the same keys TryDownloadSequences loads
            // with.
            sequenceID = session.SessionUploader.AddSequence(client.UserID, _sessionDocument.DocumentID, xmlData, sequenceID);
            Sequence sessionDocumentSequence = new Sequence { Data = xmlData, SequenceID = sequenceID, UserID = client.UserID };
            session.SessionCacheService.AddPendingDocumentSequence(session.SessionUploader.Email, session.SessionID, _sessionDocument.DocumentID, sessionDocumentSequence);

            //Insert new session document that was just uploaded
            if (sequence == null)
                _remoteDocument.AddSequence(sessionDocumentSequence);
        }

        /// <summary>
        /// Download session sequences.
        /// </summary>
        internal void DownloadSequences()
        {
            // The success flag is dropped; a failure shows only through the report made inside
            // TryDownloadSequences.
            this.TryDownloadSequences();
        }

        /// <summary>
        /// Download session sequences.
        /// </summary>
        internal bool TryDownloadSequences()
        {
            try
            {
                IStudioSession session = _sessionDocument.SessionDocuments.Session;
                IStudioClient client = StudioManager.Client;
                IStudioWebService studioWebService = client.StudioWebService;                             

                // Sequences are cleared before anything is fetched, so after a failure the remote
                // document holds none, or only the pending ones added before the error.
                _remoteDocument.ClearSequences();

                try
                {
                    var dto = studioWebService.GetDocumentSequencesNew(_sessionDocument.DocumentID);
                    if (dto != null)
                        session.SessionUploader.MergeSequences(_sessionDocument.DocumentID, dto.Sequences);
                }
                catch (StudioException ex)
                {
                    // A StudioException with error code 30000 is swallowed so the cached pending
                    // sequences still load; any other code is rethrown to the outer catch, which
                    // reports it and returns false.
                    if (ex.ErrorCode != 30000)
                        throw;
                }

                var pendingSequences = session.SessionCacheService.LoadDocumentSequences(session.SessionUploader.Email, session.SessionID, _sessionDocument.DocumentID);
                
                // Returning early still runs the finally block below.
                if (!pendingSequences.Any())
                    return true;

                foreach (var sequence in pendingSequences)
				    _remoteDocument.AddSequence(sequence);
                    
                return true;
            }
            catch (System.Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }
            finally
            {
                // The finally block runs on success, early return and failure alike, so sequences
                // are reapplied whenever the document is open as FullForSession, even after an
                // error was reported.
                if (_remoteDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.FullForSession)
                {
                    _remoteDocument.ApplySequences();

                    var doc = _remoteDocument.Document;
                    foreach (Page page in doc.DocCatalog.Pages)
                    {
                        // Annotations are reloaded on every page after the sequences are applied,
                        // and each free-text annotation reparses its sequence.
                        page.LoadAnnotations(false);
                        foreach (Annotation annot in page.Annotations)
                        {
                            if (annot is AnnotationFreeText freeText)
                                freeText.ParseSequence();
                        }
                    }

                    DocumentContext docctx = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
                    // The markup list is rebuilt only when the active document context holds this
                    // same document, so a different document in focus is left as it is.
                    if (docctx != null && docctx.Document == doc)
                    {
                        var markupTab = Mirilix.Framework.Redline.Core.DockTabs["Markups"] as DockTabMarkup;
                        markupTab.RebuildMarkupList(docctx);
                    }

                    Mirilix.Framework.Redline.Core.DoViewRefresh();
                }
            }
        }
    }
}
