/*
 * Adds the 3D view members of DataService. They list the views of a document or of one annotation,
 * and move view data either in one call or through Start, Chunk, Finalize and Cancel steps for
 * uploads and Start, Chunk and Finalize for downloads. Each member fills its request and calls
 * ExecuteOperation. Unlike the markup and file chunk members, every follow-up call here still
 * sends the user token and public session ID along with the key.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.RevuDataConnector
{
    public partial class DataService : IDataService
    {
        #region IDataService Members

        /// <summary>
        /// Returns the views string for the whole document, or null without a string response.
        /// </summary>
        public string GetDocument3DViews(string userToken, string publicSessionID, int documentID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationGetDocument3DViews, GetDocument3DViewsRequest>(
                new GetDocument3DViewsRequest
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    DocumentID = documentID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// annotationXRef narrows the listing to one annotation within the document. Returns a
        /// string, or null.
        /// </summary>
        public string GetDocumentAnnotation3DViews(string userToken, string publicSessionID, int documentID, int annotationXRef, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationGetAnnotation3DViews, GetAnnotation3DViewsRequest>(
                new GetAnnotation3DViewsRequest
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    DocumentID = documentID,
                    AnnotationXRef = annotationXRef
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Single-call upload that places the view by annotation and page index. Returns the int
        /// from the response, or -1 without one.
        /// </summary>
        public int Upload3DView(string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName, byte[] blob, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationUpload3DView, Upload3DViewRequest>(
                new Upload3DViewRequest
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    DocumentID = documentID,
                    AnnotationXRef = annotationXRef,
                    PageIndex = pageIndex,
                    ViewName = viewName,
                    Blob = blob
                },
                out errorCode) as BasicStudioResponse<int>;

            return response == null ? -1 : response.Value;
        }

        /// <summary>
        /// Downloads one view by viewID. Returns null without a BasicStudioResponse&lt;byte[]&gt;.
        /// </summary>
        public byte[] Download3DView(string userToken, string publicSessionID, int viewID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationDownload3DView, Download3DViewRequest>(
                new Download3DViewRequest
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    ViewID = viewID
                },
                out errorCode) as BasicStudioResponse<byte[]>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Same placement fields as Upload3DView without the blob. Returns a string, or null.
        /// </summary>
        public string Upload3DViewStart(string userToken, string publicSessionID, int documentID, int annotationXRef, int pageIndex, string viewName, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationUpload3DViewStart, Upload3DViewStartRequest>(
                new Upload3DViewStartRequest
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    DocumentID = documentID,
                    AnnotationXRef = annotationXRef,
                    PageIndex = pageIndex,
                    ViewName = viewName
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Each chunk carries token, session and key. No offset is sent, so the order of calls is
        /// the only ordering.
        /// </summary>
        public void Upload3DViewChunk(string userToken, string publicSessionID, byte[] blob, string uploadKey, out int errorCode)
        {
            ExecuteOperation<StudioOperationUpload3DViewChunk, Upload3DViewChunkRequest>(
                new Upload3DViewChunkRequest
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    Blob = blob,
                    UploadKey = uploadKey
                },
                out errorCode);
        }

        /// <summary>
        /// Returns the int from the response, or -1 when none arrives.
        /// </summary>
        public int Upload3DViewFinalize(string userToken, string publicSessionID, string uploadKey, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationUpload3DViewFinalize, Upload3DViewFinalizeRequest>(
                 new Upload3DViewFinalizeRequest
                 {
                     UserToken = userToken,
                     PublicSessionID = publicSessionID,
                     UploadKey = uploadKey
                 },
                 out errorCode) as BasicStudioResponse<int>;

            return response == null ? -1 : response.Value;
        }

        public void Upload3DViewCancel(string userToken, string publicSessionID, string uploadKey, out int errorCode)
        {
            ExecuteOperation<StudioOperationUpload3DViewCancel, Upload3DViewCancelRequest>(
                new Upload3DViewCancelRequest
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    UploadKey = uploadKey
                },
                out errorCode);
        }

        public string Download3DViewStart(string userToken, string publicSessionID, int viewID, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationDownload3DViewStart, Download3DViewStartRequest>(
                new Download3DViewStartRequest
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    ViewID = viewID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Casts directly to Download3DViewChunkResponse and ignores errorCode. A response of that
        /// type sets chunkPosition and returns its Blob, and none sets chunkPosition to -1 and
        /// returns null. For example, 32768 in and a returned ChunkPosition of 49152 gives 49152
        /// for the next call.
        /// </summary>
        public byte[] Download3DViewChunk(string userToken, string publicSessionID, int viewID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode)
        {
            var response = ExecuteOperation<StudioOperationDownload3DViewChunk, Download3DViewChunkRequest>(
                new Download3DViewChunkRequest
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    ViewID = viewID,
                    DownloadKey = downloadKey,
                    ChunkSize = chunkSize,
                    ChunkPosition = chunkPosition
                },
                out errorCode) as Download3DViewChunkResponse;

            if (response == null)
            {
                chunkPosition = -1;
                return null;
            }

            chunkPosition = response.ChunkPosition;
            return response.Blob;
        }

        /// <summary>
        /// Ends the piecewise download. Only errorCode comes back.
        /// </summary>
        public void Download3DViewFinalize(string userToken, string publicSessionID, int viewID, string downloadKey, out int errorCode)
        {
            ExecuteOperation<StudioOperationDownload3DViewFinalize, Download3DViewFinalizeRequest>(
                new Download3DViewFinalizeRequest
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    ViewID = viewID,
                    DownloadKey = downloadKey
                },
                out errorCode);
        }

        #endregion
    }
}
