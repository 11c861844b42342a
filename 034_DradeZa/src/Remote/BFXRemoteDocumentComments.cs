/*
 * Keeps one remote document's comment exchange state: the user and comment IDs, an optional URL to
 * download the comments file from and an optional URL to post to, all read from an XML element by
 * Load. Download fetches the comments file and passes the bytes to the document's annotation
 * importer through a main-thread invoker, returning the annotation IDs that the importer reports.
 * Posting takes two steps: BeginPost exports the local comments into a memory stream, then Post
 * sends that stream and, if the server accepts it, stores the returned file URL and drops the
 * stream. Both transfers stop reading once the owning remote document's status shows cancellation
 * or closing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using DradeZa.Properties;
using DradeZa.Util;

namespace DradeZa.Remote
{
    /// <summary>
    /// Built through the internal constructor with its owning remote document, whose Status and
    /// Document every transfer consults.
    /// </summary>
    public class BFXRemoteDocumentComments
    {
        private string m_sUserID; // Our id
        private string m_sID; // The id of the comments
        private string m_sResponseURL; // URL to post to
        private string m_sFileURL; // URL to download comments file
        /// <summary>
        /// Owner whose Status is polled during transfers and whose Document supplies the
        /// annotations and the dirty state.
        /// </summary>
        private BFXRemoteDocument m_oRemoteDocument;
        /// <summary>
        /// Null until BeginPost exports successfully, and set back to null after a successful Post;
        /// Post returns false while it is null.
        /// </summary>
        private MemoryStream m_oPostCommentStream; // Stream to post

        internal BFXRemoteDocumentComments(BFXRemoteDocument pRemoteDocument)
        {
            m_oRemoteDocument = pRemoteDocument;
            m_oPostCommentStream = null;
        }

        public string UserID
        {
            get { return m_sUserID; }
        }

        public string ID
        {
            get { return m_sID; }
        }

        /// <summary>
        /// True only when Load found a non-empty ResponseURL; Post treats false as having nothing
        /// to send and reports success.
        /// </summary>
        public bool CanPost
        {
            get { return !string.IsNullOrEmpty(m_sResponseURL); }
        }

        /// <summary>
        /// Reads only the ID attribute and changes no state; returns null when the attribute is
        /// absent.
        /// </summary>
        internal static string LoadID(XElement pXel)
        {
            XAttribute xatt = pXel.Attribute(BFXRemoteDocumentPackage.KEY_ID);

            if (xatt == null)
            {
                return null;
            }

            return xatt.Value;
        }

        /// <summary>
        /// A fresh load takes the user ID, comment ID and FileURL from the element, while a merge
        /// keeps those and refreshes only ResponseURL. A missing attribute or element sets the
        /// matching field to null, so a later load without ResponseURL turns CanPost off.
        /// </summary>
        internal void Load(XElement pXel, bool pMerging)
        {
            if (!pMerging)
            {
                XAttribute xatt = pXel.Attribute(BFXRemoteDocumentPackage.KEY_USER_ID);
                m_sUserID = xatt != null ? xatt.Value : null;
                xatt = pXel.Attribute(BFXRemoteDocumentPackage.KEY_ID);
                m_sID = xatt != null ? xatt.Value : null;
                XElement xel = pXel.Element("FileURL");
                m_sFileURL = xel != null ? xel.Value : null;
            }

            XElement element = pXel.Element("ResponseURL");
            m_sResponseURL = element != null ? element.Value : null;
        }

        /// <summary>
        /// Returns true with null IDs when there is no file URL. Returns false if the read fails,
        /// if the transfer was cancelled or the document closed, or if anything throws, in which
        /// case the exception is reported. The response is disposed in every case.
        /// </summary>
        public bool Download(IMainThreadInvoker pInvokeControl, out List<string> pAnnotationIDs)
        {
            pAnnotationIDs = null;

            if (string.IsNullOrEmpty(m_sFileURL))
            {
                // URL not present implies no comments
                return true;
            }

            WebUtil.Response oResponse = null;
            try
            {
                bool bSuccess = WebUtil.TryReadURL(m_sFileURL, 20000, 3, out oResponse);

                if (!bSuccess)
                {
                    return false;
                }

                // Copies the response in 4096-byte chunks until Read returns 0 or the owner's
                // status becomes DownloadCancelled or Closed; the last zero-length write adds
                // nothing.
                int iRead = -1;
                byte[] byBuffer = new byte[4096];
                MemoryStream oBufferStream = new MemoryStream();

                do
                {
                    iRead = oResponse.Content.Read(byBuffer, 0, 4096);
                    oBufferStream.Write(byBuffer, 0, iRead);
                } while (iRead != 0 && (m_oRemoteDocument.Status != ARemoteDocument.StatusEnum.DownloadCancelled &&
                                        m_oRemoteDocument.Status != ARemoteDocument.StatusEnum.Closed));

                // Rewinds the buffer so the importer reads from the first byte.
                oBufferStream.Position = 0;

                // Status is checked again because the loop may have ended on cancellation rather
                // than at the end of the stream; a partial buffer is then dropped and false
                // returned.
                if (m_oRemoteDocument.Status != ARemoteDocument.StatusEnum.DownloadCancelled && m_oRemoteDocument.Status != ARemoteDocument.StatusEnum.Closed)
                {
                    // Make sure we dont consider ourselved dirty because of the import
                    bool bDirty = !m_oRemoteDocument.Document.IsDirty;
                    // bDirty holds true when the document was clean before the import. The
                    // arguments follow ImportCommentsHandler: the stream, the user ID as remote
                    // ID, no page creation, a hidden transaction, not silent, and a slot for the
                    // out ID list.
                    object[] oParams = {
                        oBufferStream,
                        m_sUserID,
                        false,
                        true,
                        false,
                        null
                    };
                    // The import runs through the invoker, and the handler's out list is read back
                    // from the sixth array element after the call.
                    bSuccess = (bool) pInvokeControl.Invoke(
                        (ImportCommentsHandler) m_oRemoteDocument.Document.Annotations.ImportRemoteComments, oParams);
                    if (bSuccess)
                    {
                        pAnnotationIDs = oParams[5] as List<string>;
                    }

                    // Restores the clean state only if the document was clean before, so edits
                    // that were already unsaved stay marked dirty.
                    if (bDirty)
                    {
                        pInvokeControl.Invoke((Handler) m_oRemoteDocument.Document.ResetDirty);
                    }

                    return bSuccess;
                }

                return false;
            }
            catch (Exception oException)
            {
                PDFUtil.Report.Err(oException);
                return false;
            }
            finally
            {
                if (oResponse != null)
                {
                    oResponse.Dispose();
                }
            }
        }

        /// <summary>
        /// Replaces any earlier stream with a fresh export of the local comments for this user. The
        /// stream is cleared when the export reports failure; an exception is reported and gives
        /// false.
        /// </summary>
        internal bool BeginPost()
        {
            try
            {
                m_oPostCommentStream = new MemoryStream();
                bool bSuccess = m_oRemoteDocument.Document.Annotations.ExportComments(m_oPostCommentStream, m_sUserID, false, true);
                if (!bSuccess)
                {
                    m_oPostCommentStream = null;
                }
                return bSuccess;
            }
            catch (Exception oException)
            {
                PDFUtil.Report.Err(oException);
                return false;
            }
        }

        /// <summary>
        /// Parses the server's XML reply to a post. The constructor reads the whole stream as a
        /// string and fills every field at once, and Status stays Error, the enum's zero value,
        /// unless the Result Code is 0.
        /// </summary>
        private class PostResponse
        {
            private const double VERSION = 1.0;

            // XML Keys
            private const string KEY_MIRILIX_POST_RESPONSE = "MirilixPostResponse";
            private const string KEY_VERSION = "Version";
            private const string KEY_RESULT = "Result";
            private const string KEY_CODE = "Code";
            private const string KEY_MESSAGE = "Message";
            private const string KEY_HELPURL = "HelpURL";
            private const string KEY_FILEURL = "FileURL";

            public enum PostResponseStatusEnum
            {
                Error = 0,
                Success
            }

            private int m_iCode;
            private string m_sMessage;
            private string m_sHelpURL;
            private string m_sFileURL;
            private PostResponseStatusEnum m_eStatus;

            public PostResponse(MemoryStream pStream)
            {
                string sResult = PDFUtil.StreamToString(pStream);
                Load(sResult);
            }

            public string Message
            {
                get { return m_sMessage; }
            }

            public string HelpURL
            {
                get { return m_sHelpURL; }
            }

            public string FileURL
            {
                get { return m_sFileURL; }
            }

            public PostResponseStatusEnum Status
            {
                get { return m_eStatus; }
            }

            /// <summary>
            /// Sets Error with a resource message when the root is missing, Version is missing, the
            /// version is above 1.0 or Result is missing. The version is parsed with PDFUtil.NFI,
            /// so 1.1 fails and 1.0 passes. Errors from XDocument.Parse or int.Parse propagate out
            /// of the constructor.
            /// </summary>
            private void Load(string pXmlString)
            {
                XElement xel = XDocument.Parse(pXmlString).Element(KEY_MIRILIX_POST_RESPONSE);

                if (xel == null)
                {
                    m_sMessage = Resources.StrRemoteDocumentInvalidPostResponse;
                    m_eStatus = PostResponseStatusEnum.Error;
                    return;
                }

                XAttribute xatt = xel.Attribute(KEY_VERSION);

                if (xatt == null)
                {
                    m_sMessage = Resources.StrRemoteDocumentInvalidPostResponse;
                    m_eStatus = PostResponseStatusEnum.Error;
                    return;
                }

                if (double.Parse(xatt.Value, PDFUtil.NFI) > VERSION)
                {
                    m_sMessage = Resources.StrRemoteDocumentInvalidPostResponseVersion;
                    m_eStatus = PostResponseStatusEnum.Error;
                    return;
                }

                XElement xelResult = xel.Element(KEY_RESULT);
                if (xelResult == null)
                {
                    m_sMessage = Resources.StrRemoteDocumentInvalidPostResponseNoResult;
                    m_eStatus = PostResponseStatusEnum.Error;
                    return;
                }

                // The Code attribute must exist and hold an integer. 0 means success with an
                // optional FileURL; any other value means failure with an optional Message and
                // HelpURL.
                m_iCode = int.Parse(xelResult.Attribute(KEY_CODE).Value);

                if (m_iCode == 0)
                {
                    m_eStatus = PostResponseStatusEnum.Success;
                    var eFileURL = xelResult.Element(KEY_FILEURL);
                    m_sFileURL = eFileURL != null ? eFileURL.Value : null;
                    return;
                }

                // Error
                m_eStatus = PostResponseStatusEnum.Error;
                var eMessage = xelResult.Element(KEY_MESSAGE);
                m_sMessage = eMessage != null ? eMessage.Value : null;

                eMessage = xelResult.Element(KEY_HELPURL);
                m_sHelpURL = eMessage != null ? eMessage.Value : null;
            }
        }

        /// <summary>
        /// Sends the stream from BeginPost to ResponseURL as XML. Returns false when there is no
        /// stream, the post is cancelled, the server rejects it, or an exception occurs (reported).
        /// On acceptance it stores the new file URL and drops the stream, so a later Download
        /// fetches the posted comments.
        /// </summary>
        internal async Task<bool> Post(float pProgressRangeStart, float pProgressRangeEnd)
        {
            if (!CanPost)
            {
                // Pretend we posted successfully
                return true;
            }

            try
            {
                if (m_oPostCommentStream != null)
                {
                    using (var oPostResponse = await m_oRemoteDocument.TryPostURL(m_sResponseURL, "application/xml", m_oPostCommentStream, 60000, 1, pProgressRangeStart, pProgressRangeEnd))
                    {
                        if (oPostResponse == null)
                        {
                            // Cancelled
                            return false;
                        }

                        // The reply is buffered in full unless the owner's status turns to
                        // PostingCancelled or Closed mid-read.
                        MemoryStream oResponseStream = new MemoryStream();
                        using (Stream oStream = oPostResponse.GetResponseStream())
                        {
                            int iRead = -1;
                            byte[] byBuffer = new byte[4096];

                            do
                            {
                                iRead = oStream.Read(byBuffer, 0, 4096);
                                oResponseStream.Write(byBuffer, 0, iRead);
                            } while (iRead != 0 && (m_oRemoteDocument.Status != ARemoteDocument.StatusEnum.PostingCancelled && m_oRemoteDocument.Status != ARemoteDocument.StatusEnum.Closed));

                            oResponseStream.Position = 0;
                        }

                        // A reply whose content type is "File" is accepted without XML parsing,
                        // and its response URI becomes the file URL.
                        if (oPostResponse.ContentType == "File")
                        {
                            m_sFileURL = oPostResponse.ResponseUri.AbsoluteUri;
                            m_oPostCommentStream = null;
                            return true;
                        }

                        // Any other reply body must be a PostResponse document.
                        PostResponse oParsedResponse = ParseResponseXML(oResponseStream);
                        if (oParsedResponse.Status == PostResponse.PostResponseStatusEnum.Error)
                        {
                            string sMessage = oParsedResponse.Message;

                            // A rejection without a Message shows no error but still marks the
                            // owner PostingRejected.
                            if (sMessage != null)
                            {
                                m_oRemoteDocument.Document.Documents.DoError(sMessage);
                            }
                            m_oRemoteDocument.Status = ARemoteDocument.StatusEnum.PostingRejected;
                            return false;
                        }
                        else
                        {
                            m_sFileURL = oParsedResponse.FileURL;
                            m_oPostCommentStream = null;
                            return true;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception oException)
            {
                PDFUtil.Report.Err(oException);
                return false;
            }
        }

        private PostResponse ParseResponseXML(MemoryStream pStream)
        {
            return new PostResponse(pStream);
        }

        /// <summary>
        /// Signature used to cast the annotation importer for Invoke; the final out parameter
        /// receives the annotation IDs that Download returns.
        /// </summary>
        private delegate bool ImportCommentsHandler(
            Stream pStream, 
            string pRemoteID, 
            bool pCreatePages, 
            bool pHideTransaction,
            bool pSilent, 
            out List<string> pIDs);
    }
}
