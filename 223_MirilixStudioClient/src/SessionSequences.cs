/*
 * Moves the current user's sequences for one session document between the document, the session
 * uploader, the session cache and the remote document copy. UploadSequences serializes the
 * document's sequences to an XML string, sends it through the session uploader and keeps the
 * remote document's copy in step. CheckForSequences clears the remote copy, merges the server's
 * sequences into the uploader when online, and reloads them from the session cache. Then, if the
 * remote document is open, it applies them, reparses free-text annotations and raises
 * SessionSequencesDownloaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Sequences;
using DradeZa.Util;
using Mirilix.Studio.Data;
using MirilixCollaborationResponse = Mirilix.Studio.Client.SDK.Data.MirilixCollaborationResponse;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Holds no state beyond the two documents passed to the constructor.
    /// </summary>
    public class SessionSequences
    {
        private readonly IStudioSessionDocument m_StudioSessionDocument;
        private readonly StudioRemoteDocument m_RemoteDocument;

        public SessionSequences(IStudioSessionDocument pSessionDocument, StudioRemoteDocument pRemoteDocument)
        {
            m_StudioSessionDocument = pSessionDocument;
            m_RemoteDocument = pRemoteDocument;
        }

        public void UploadSequences()
        {
            var seq = m_StudioSessionDocument.Document.DocCatalog.BSISequences;
            // The document has no sequences when this is null, and then nothing is uploaded.
            if (seq == null)
                return;

            var stream = new MemoryStream();
            var writer = new XmlTextWriter(stream, Encoding.UTF8);
            // The wrapping Sequences element gives the saved XML a single root.
            writer.WriteStartElement("Sequences");
            seq.SaveToXml(writer);
            writer.WriteEndElement();
            // Flush pushes the writer's buffered output into the stream; without it the string
            // read below can be empty or cut short.
            writer.Flush();

            // Rewinding is needed because the writer left the position at the end, where ReadToEnd
            // would return an empty string.
            stream.Position = 0;

            var reader = new StreamReader(stream);
            var sequencesString = reader.ReadToEnd();

            //Close the memory stream
            stream.Close();

            //Now that we have the sequences save them
            var session = m_StudioSessionDocument.SessionDocuments.Session;
            var client = StudioManager.Client;

            // Stays -1 when no remote sequence is found for this user.
            var sequenceId = -1;

            // Looked up by the user ID as a string.
            var remoteSequence = m_RemoteDocument.FindSequences(client.UserID.ToString());

            // if we found an existing remote sequenece store it - it will be updated in AddSequence
            if (remoteSequence != null)
            {
                sequenceId = remoteSequence.SequenceID;
                remoteSequence.SequenceData = sequencesString;
            }

            // The returned ID replaces the local one and is used for a newly added entry below.
            sequenceId = session.SessionUploader.AddSequence(client.UserID, m_StudioSessionDocument.DocumentID,
                sequencesString, sequenceId);

            // if the document didn't already contain sequences loaded - add the uploaded one to the document
            if (remoteSequence == null)
            {
                // An existing entry was already updated in place above, so this method never adds
                // a second entry for a user it found.
                m_RemoteDocument.AddSequence(new Mirilix.Studio.Data.ResponseObjects.Sequence()
                {
                    Data = sequencesString,
                    SequenceID = sequenceId,
                    UserID = client.UserID
                });
            }
        }

        /// <summary>
        /// Discards the success result of CheckForSequences.
        /// </summary>
        internal void DownloadSequences()
        {
            CheckForSequences();
        }

        /// <summary>
        /// Loads the document's sequences from the service and the session cache. If the remote document
        /// opened successfully, the sequences are applied and a SessionSequencesDownloaded event is fired
        /// </summary>
        /// <returns>False if loading the sequences failed</returns>
        internal bool CheckForSequences()
        {
            // The finally block runs on every path, so an open remote document gets its sequences
            // applied and the event raised even when this method returns false.
            try
            {
                var session = m_StudioSessionDocument.SessionDocuments.Session;
                var client = StudioManager.Client;

                var webService = client.StudioWebService;
                // Cleared first so that the sequences added below replace, rather than add to,
                // what was loaded before.
                m_RemoteDocument.ClearSequences();

                // Offline mode skips the service and uses only the session cache.
                if (StudioManager.Client.Mode == StudioClientMode.OnlineMode)
                {
                    try
                    {
                        MirilixCollaborationResponse response =
                            webService.GetDocumentSequencesNew(m_StudioSessionDocument.DocumentID);

                        if (response != null)
                        {
                            var cons = response.Sequences.Select(Sequence.Convert);

                            session.SessionUploader.MergeSequences(m_StudioSessionDocument.DocumentID, cons.ToList());
                        }
                    }
                    catch (StudioException ex)
                    {
                        // Error 30000 is swallowed so the cache is still read; other
                        // StudioExceptions reach the outer catch, which reports them and returns
                        // false.
                        if (ex.ErrorCode != 30000)
                        {
                            throw;
                        }
                    }
                }

                // The cache is keyed by the uploader's email, the session ID and the document ID.
                var loadedSequences = session.SessionCacheService.LoadDocumentSequences(session.SessionUploader.Email, session.SessionID, m_StudioSessionDocument.DocumentID);

                // Both branches return true, so an empty cache still counts as success.
                if (loadedSequences.Any())
                {
                    foreach (var sequence in loadedSequences)
                    {
                        m_RemoteDocument.AddSequence(sequence);
                    }

                    return true;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the merge or the cache, is reported and returned
                // as false.
                PDFUtil.Report.Err(ex);
                return false;
            }
            finally
            {
                if (m_RemoteDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open)
                {
                    m_RemoteDocument.ApplySequences();

                    var doc = m_RemoteDocument.Document;
                    // Annotations are reloaded page by page after the sequences are applied, and
                    // each free-text annotation then reparses its sequence.
                    foreach (var page in doc.DocCatalog.Pages)
                    {
                        page.LoadAnnotations(false);
                        foreach (var annot in page.Annotations)
                        {
                            var freeText = annot as AnnotationFreeText;
                            if (freeText != null)
                            {
                                freeText.ParseSequence();
                            }
                        }
                    }
                    // Raised only when the remote document is open, after every page has been
                    // processed.
                    StudioEventPublisher.Instance.SessionSequencesDownloaded(new SessionSequencesDownloadedEventArgs(doc));
                }
            }
        }
    }
}
