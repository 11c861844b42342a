/*
 * Loads a remote document's comment-exchange settings from XML, downloads a comment file from a
 * local path or URL and imports it into the owning document's annotations, and sends exported
 * comments back either by writing a file or by an HTTP POST whose XML reply is parsed. Load must
 * run before the other calls, because Download reads m_sFileURL and posting reads m_sResponseURL.
 * BeginPost must come before Post, since Post only sends what BeginPost left in
 * m_oPostCommentStream. A successful Post replaces m_sFileURL, so a later Download reads the newly
 * posted file. Both read loops also watch the owning document's Status and stop early when it
 * reports cancellation or closing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Net;
using System.Threading.Tasks;

using PU = DradeZa.Util.PDFUtil;
using Mirilix.Core.Utilities;

namespace DradeZa.Remote
{
    public class BFXRemoteDocumentComments
    {
        /// <summary>
        /// Matches the signature of Annotations.ImportRemoteComments so it can be handed to the
        /// invoker with an argument array; the out list comes back through the last slot of that
        /// array.
        /// </summary>
        private delegate bool ImportCommentsHandler(Stream pStream, string pRemoteID, bool pCreatePages, bool pHideTransaction, bool pSilent, out List<string> pIDs);

        private string                  m_sUserID;
        private string                  m_sID;
        /// <summary>
        /// Target for posting; null or empty turns posting off through CanPost.
        /// </summary>
        private string                  m_sResponseURL;
        /// <summary>
        /// Source for Download; Load may turn it into a resolved local path, and a successful Post
        /// replaces it.
        /// </summary>
        private string                  m_sFileURL;
        private BFXRemoteDocument       m_oRemoteDocument;
        /// <summary>
        /// Exported comments held between BeginPost and Post; null means nothing is ready, and Post
        /// then returns false.
        /// </summary>
        private MemoryStream            m_oPostCommentStream;

        internal BFXRemoteDocumentComments( BFXRemoteDocument pRemoteDocument )
        {
            m_oRemoteDocument = pRemoteDocument;
            m_oPostCommentStream = null;
        }

        public string UserID { get { return m_sUserID; } }
        public string ID { get { return m_sID; } }
        public bool CanPost
        {
            get
            {
                return !String.IsNullOrEmpty( m_sResponseURL );
            }
        }

        /// <summary>
        /// Reads the ID attribute without needing an instance; returns null when the attribute is
        /// absent.
        /// </summary>
        internal static string LoadID( XElement pXel )
        {
            XAttribute a = pXel.Attribute( "ID" );
            if ( a == null )
                return null;
            return ( a.Value );
        }
        /// <summary>
        /// With pMerging true, UserID, ID and FileURL keep their current values and only
        /// ResponseURL is reloaded. For example, FileURL "comments.bax" with local path "C:\Docs"
        /// becomes "C:\Docs\comments.bax" if that file exists; otherwise the relative value is
        /// kept.
        /// </summary>
        internal void Load( XElement pXel, bool pMerging )
        {
            XAttribute a = null;
            XElement e = null;

            if ( !pMerging )
            {
                a = pXel.Attribute( "UserID" );
                m_sUserID = ( a != null ) ? a.Value : null;

                a = pXel.Attribute( "ID" );
                m_sID = ( a != null ) ? a.Value : null;

                e = pXel.Element( "FileURL" );
                m_sFileURL = ( e != null ) ? e.Value : null;

                //If we have a file path, try to determine if its completely local and download from there if it exists
                if ( !Uri.IsWellFormedUriString( m_sFileURL, UriKind.Absolute ) && !Path.IsPathRooted( m_sFileURL ) )
                {
                    // Any exception from combining or probing the path is only reported, and
                    // FileURL keeps the value read from XML.
                    try
                    {
                        if ( !string.IsNullOrEmpty( m_sFileURL ) )
                        {
                            if ( !string.IsNullOrEmpty( m_oRemoteDocument?.GetLocalPath() ) )
                            {
                                string sLocalFile = Path.Combine( m_oRemoteDocument.GetLocalPath(), m_sFileURL );
                                if ( File.Exists( sLocalFile ) )
                                {
                                    m_sFileURL = sLocalFile;
                                }
                            }
                        }
                    }
                    catch ( Exception e1 )
                    {
                        PU.Report.Err( "Setup Local File Path failed.", e1 );
                    }
                }
            }

            // ResponseURL is reloaded in both modes, so merging can change where comments are
            // posted.
            e = pXel.Element( "ResponseURL" );
            m_sResponseURL = ( e != null ) ? e.Value : null;
            // See if we have a filePath and if it is a directory, if not then see if the path when prepended with the remote document path are valid and use that
            if ( !string.IsNullOrEmpty( m_sResponseURL ) && !Uri.IsWellFormedUriString( m_sResponseURL, UriKind.Absolute ) &&
                !Path.IsPathRooted( m_sResponseURL ) && !Directory.Exists( m_sResponseURL ) )
            {
                // Directory.Exists above resolves a relative path against the process working
                // directory. A relative value that names an existing file under the document's
                // local path is rewritten to that full path. Any other value stays as read.
                string sLocalFile = Path.Combine( m_oRemoteDocument.GetLocalPath(), m_sResponseURL );
                if ( File.Exists( sLocalFile ) )
                {
                    m_sResponseURL = sLocalFile;
                }
            }
        }

        /// <summary>
        /// Returns true with no IDs when there is no file URL, because there is nothing to import.
        /// pAnnotationIDs stays null unless the import succeeds. A relative FileURL makes the Uri
        /// constructor throw, which is reported and gives false.
        /// </summary>
        public bool Download( IMainThreadInvoker pInvokeControl, out List<string> pAnnotationIDs )
        {
            pAnnotationIDs = null;

            if ( String.IsNullOrEmpty( m_sFileURL ) )
                return true;

            WebUtil.Response webResponse = null;
            try
            {
                Stream responseStream = null;

                Uri fileURI = new Uri(m_sFileURL);
                if (fileURI.IsFile)
                {
                    // A file URI is read whole from its decoded local path, so no cancellation
                    // check happens on this branch.
                    responseStream = new MemoryStream(File.ReadAllBytes(WebUtil.BBUrlDecode(fileURI.LocalPath)));
                }
                else
                {
                    // The timeout and retry values are passed through to TryReadURL; a failed read
                    // returns false, and the finally block still runs.
                    if (!WebUtil.TryReadURL(m_sFileURL, 20000, 3, out webResponse))
                        return false;
                       

                    int numBytes = -1;
                    byte[] buffer = new Byte[4096];
                    responseStream = new MemoryStream();

                    // Copies the response in 4096-byte chunks. Status is checked after each chunk,
                    // so a cancel or close stops the copy after at most one more chunk.
                    do
                    {
                        // Read a chunck of data
                        numBytes = webResponse.Content.Read(buffer, 0, 4096);
                        // Write to memory
                        responseStream.Write(buffer, 0, numBytes);
                    } while (numBytes != 0 && m_oRemoteDocument.Status != ARemoteDocument.StatusEnum.DownloadCancelled && m_oRemoteDocument.Status != ARemoteDocument.StatusEnum.Closed);
                }
                
                // Rewinds so the import reads from the first byte.
                responseStream.Position = 0;

                // A cancelled or closed document returns false even if data was read, so nothing
                // is imported.
                if (m_oRemoteDocument.Status == ARemoteDocument.StatusEnum.DownloadCancelled ||
                    m_oRemoteDocument.Status == ARemoteDocument.StatusEnum.Closed)
                    return false;

                // Captured before importing so that changes made only by the download do not leave
                // a clean document marked dirty.
                bool wasNotDirty = !m_oRemoteDocument.Document.IsDirty;

                // Slots map to stream, user ID, pCreatePages=false, pHideTransaction=true,
                // pSilent=false, and an empty slot that the out parameter fills.
                object[] args = new object[] { responseStream, m_sUserID, false, true, false, null };
                // The invoker runs the import on the main thread and returns its bool result.
                bool retVal = (bool)pInvokeControl.Invoke( new ImportCommentsHandler( m_oRemoteDocument.Document.Annotations.ImportRemoteComments ), args );
                if ( retVal )
                {
                    pAnnotationIDs = args[ 5 ] as List<string>;
                }

                // The dirty flag is reset only if the document was clean beforehand, so earlier
                // unsaved edits stay flagged.
                if ( wasNotDirty )
                    pInvokeControl.Invoke( new Handler( m_oRemoteDocument.Document.ResetDirty ) );
                    
                return ( retVal );
            }
            catch ( Exception e )
            {
                PU.Report.Err( e );
            }
            finally
            {
                // Only the web response needs disposing; the copy is held in a MemoryStream.
                webResponse?.Dispose();
              
            }

            return false;
        }


        /// <summary>
        /// Exports this user's comments into a new buffer for Post. When the export reports
        /// failure, the buffer is cleared so Post returns false.
        /// </summary>
        internal bool BeginPost()
        {
            try
            {
                m_oPostCommentStream = new MemoryStream();
                bool bOK = m_oRemoteDocument.Document.Annotations.ExportComments( m_oPostCommentStream, m_sUserID, false, true );
                if ( !bOK )
                    m_oPostCommentStream = null;
                return ( bOK );
            }
            catch ( Exception e )
            {
                PU.Report.Err( e );
            }
            return false;
        }

        private string GetFilePath()
        {
            string sFilePath = this.m_sResponseURL;
            try
            {
                Uri responseURI = new Uri( this.m_sResponseURL );
                if ( responseURI.IsFile )
                {
                    //Setup Path
                    sFilePath = WebUtil.BBUrlDecode( responseURI.LocalPath );
                    //Check if has extention
                    if ( Path.GetExtension( sFilePath ) == string.Empty )
                    {
                        //If not try to get it from the download Url.
                        Uri downloadURI = new Uri( this.m_sFileURL );
                        string sFileName = null;
                        if ( downloadURI.IsFile )
                        {
                            //Get File name from Local File Path
                            sFileName = Path.GetFileName( WebUtil.BBUrlDecode( this.m_sFileURL ) );
                        }
                        else
                        {
                            //Get File name by last Uri Segment
                            string sDownloadUri = WebUtil.BBUrlDecode( this.m_sFileURL );
                            // With no '/' or '\' present, LastIndexOfAny gives -1, so the +1 keeps
                            // the whole string as the name.
                            sFileName = sDownloadUri.Substring( sDownloadUri.LastIndexOfAny( new char[ 2 ] { '/', '\\' } ) + 1 );
                        }

                        //Correct the File Naming
                        if ( Path.GetExtension( sFileName ) != ".bax" )
                            sFileName = Path.GetFileNameWithoutExtension( sFileName ) + ".bax";

                        //Try to create Directory
                        try
                        {
                            // Failure here is ignored; if the directory is still missing, the
                            // later write in Post throws and Post returns false.
                            Directory.CreateDirectory( sFilePath );
                        }
                        catch ( Exception )
                        {
                        }

                        //Set File Path
                        sFilePath = Path.Combine( sFilePath, sFileName );
                    }
                }
            }
            catch ( Exception e )
            {
                PU.Report.Err( e );
            }

            return sFilePath;
        }

        /// <summary>
        /// Returns true when posting is off, since there is nothing to send. Returns false when
        /// BeginPost has not left a buffer. The progress range is passed through to the upload.
        /// </summary>
        internal async Task<bool> Post( float pProgressRangeStart, float pProgressRangeEnd )
        {
            if ( !CanPost )
                return true;

            try
            {
                if ( m_oPostCommentStream != null )
                {
                    Uri responseURI = new Uri( this.m_sResponseURL );

                    //If we have a file URL then just post a file
                    if ( responseURI.IsFile )
                    {
                        // A file target is written directly, and FileURL then points at the
                        // written file.
                        string sFilePath = GetFilePath();

                        //Write contents to the path
                        File.WriteAllBytes( sFilePath, m_oPostCommentStream.ToArray() );


                        m_sFileURL = sFilePath;
                        return true;
                    }

                    // The buffer is posted as XML with the given timeout and retry values; a null
                    // response means the post failed.
                    using ( WebResponse webResponse = await m_oRemoteDocument.TryPostURL( m_sResponseURL, "application/xml", m_oPostCommentStream, 60000, 1,
                            pProgressRangeStart, pProgressRangeEnd ) )
                    {
                        if ( webResponse == null )
                            return ( false );

                        MemoryStream stream = new MemoryStream();

                        using ( Stream responseStream = webResponse.GetResponseStream() )
                        {
                            int numBytes = -1;
                            byte[] buffer = new Byte[ 4096 ];

                            // Stops on end of stream or when the document reports PostingCancelled
                            // or Closed.
                            do
                            {
                                // Read a chunck of data
                                numBytes = responseStream.Read( buffer, 0, 4096 );
                                // Write to memory
                                stream.Write( buffer, 0, numBytes );
                            } while ( numBytes != 0 && m_oRemoteDocument.Status != ARemoteDocument.StatusEnum.PostingCancelled && m_oRemoteDocument.Status != ARemoteDocument.StatusEnum.Closed );
                            stream.Position = 0;
                        }

                        // A "File" content type means the server answered with the file itself, so
                        // its final URI becomes the new FileURL and the reply is not parsed.
                        if ( webResponse.ContentType == "File" )
                        {
                            m_sFileURL = webResponse.ResponseUri.AbsoluteUri;
                            m_oPostCommentStream = null;
                            return true;
                        }

                        // Parse errors thrown here are caught below and give false.
                        PostResponse oPostResponse = ParseResponseXML( stream );
                        // A rejected post shows the server's message when one is present and marks
                        // the document PostingRejected.
                        if ( oPostResponse.Status == PostResponse.PostResponseStatusEnum.Error )
                        {
                            if ( oPostResponse.Message != null )
                                m_oRemoteDocument.Document.Documents.DoError( oPostResponse.Message );

                            m_oRemoteDocument.Status = ARemoteDocument.StatusEnum.PostingRejected;
                            return ( false );
                        }

                        // May be null when a successful reply omits FileURL.
                        m_sFileURL = oPostResponse.FileURL;
                        m_oPostCommentStream = null;
                        return ( true );
                    }
                }
                else
                {
                    return false;
                }
            }
            catch ( Exception e )
            {
                PU.Report.Err( e );
            }
            return ( false );
        }

        #region Post Response

        /// <summary>
        /// Expects a MirilixPostResponse root with a Version attribute, and a Result child whose
        /// Code attribute is 0 for success, with an optional FileURL. Any other code is an error
        /// carrying an optional Message and HelpURL. A missing root, version or Result yields Error
        /// with a resource message.
        /// </summary>
        private class PostResponse
        {
            /// <summary>
            /// Replies with a higher version are rejected: "1.0" is accepted, while "1.1" gives
            /// Error.
            /// </summary>
            private const double   VERSION = 1.0;

            private const string   KEY_MIRILIX_POST_RESPONSE = "MirilixPostResponse";
            private const string   KEY_VERSION                = "Version";

            private const string   KEY_RESULT = "Result";
            private const string   KEY_CODE = "Code";
            private const string   KEY_MESSAGE = "Message";

            private const string   KEY_HELPURL = "HelpURL";

            private const string   KEY_FILEURL = "FileURL";

            private int                     m_iCode;
            private string                  m_sMessage;
            private string                  m_sHelpURL;
            private string                  m_sFileURL;
            private PostResponseStatusEnum  m_eStatus;

            public PostResponse( MemoryStream pStream  )
            {
                string sXmlString = PU.StreamToString( pStream );
                Load( sXmlString );
            }

            public string Message { get { return m_sMessage; } }

            public string HelpURL { get { return m_sHelpURL; } }
            public string FileURL { get { return m_sFileURL; } }

            public PostResponseStatusEnum Status { get { return m_eStatus; } }

            private void Load( string pXmlString )
            {
                // Malformed XML makes XDocument.Parse throw out of the constructor, so the
                // exception reaches Post's catch.
                XElement xelRoot = XDocument.Parse( pXmlString ).Element( KEY_MIRILIX_POST_RESPONSE );
                if ( xelRoot == null )
                {
                    m_sMessage = Properties.Resources.StrRemoteDocumentInvalidPostResponse;
                    m_eStatus = PostResponseStatusEnum.Error;
                    return;
                }

                XAttribute xatVersion = xelRoot.Attribute( KEY_VERSION );
                if ( xatVersion == null )
                {
                    m_sMessage = Properties.Resources.StrRemoteDocumentInvalidPostResponse;
                    m_eStatus = PostResponseStatusEnum.Error;
                    return;
                }

                // Parsed with PU.NFI; a non-numeric version throws rather than setting Error.
                if ( double.Parse( xatVersion.Value, PU.NFI ) > VERSION )
                {
                    m_sMessage = Properties.Resources.StrRemoteDocumentInvalidPostResponseVersion;
                    m_eStatus = PostResponseStatusEnum.Error;
                    return;
                }

                XElement xelResult = xelRoot.Element( KEY_RESULT );
                if ( xelResult == null )
                {
                    m_sMessage = Properties.Resources.StrRemoteDocumentInvalidPostResponseNoResult;
                    m_eStatus = PostResponseStatusEnum.Error;
                    return;
                }

                // A missing Code attribute or a non-integer value throws instead of producing an
                // Error status.
                m_iCode = Int32.Parse( xelResult.Attribute( KEY_CODE ).Value );
                if ( m_iCode == 0 )
                {
                    m_eStatus = PostResponseStatusEnum.Success;

                    XElement xelFileURL = xelResult.Element( KEY_FILEURL );
                    m_sFileURL = ( xelFileURL != null ) ? xelFileURL.Value : null;
                    return;
                }
                else
                {
                    // The message may stay null, in which case Post rejects the post without
                    // showing an error.
                    m_eStatus = PostResponseStatusEnum.Error;

                    XElement xelMessage = xelResult.Element( KEY_MESSAGE );
                    m_sMessage = ( xelMessage != null ) ? xelMessage.Value : null;

                    xelMessage = xelResult.Element( KEY_HELPURL );
                    m_sHelpURL = ( xelMessage != null ) ? xelMessage.Value : null;
                    return;
                }
            }

            /// <summary>
            /// Error is 0, so a default-valued status reads as Error.
            /// </summary>
            public enum PostResponseStatusEnum
            {
                Error = 0,
                Success
            }
        }

        /// <summary>
        /// Builds the parsed reply; PostResponse's constructor does the reading and parsing.
        /// </summary>
        private PostResponse ParseResponseXML( MemoryStream pStream )
        {
            return new PostResponse( pStream );
        }
        #endregion
    }
}
