/*
 * Moves 3D view files between the Studio web service and a per-session temp folder, and records a
 * document's views on the remote document. Both transfer methods use a single call when the size
 * fits in one chunk. Larger files go through a start, chunk loop and finalize sequence. The
 * closing finalize or cancel call sits in a finally block, so a started transfer is closed even
 * when a chunk call throws. Download lists a document's views, fetches each file and adds a view
 * record for each.
 */
using System;
using System.Linq;
using System.Drawing;
using System.IO;

using DradeZa;
using DradeZa.Util;
using Mirilix.Framework.View;
using DradeZa.Remote;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using DradeZa.Annotations;

using System.ServiceModel;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;

namespace Mirilix.Windows.Tabs.Studio
{
	public class SessionViews
	{
		#region Fields
		private ISessionDocument mSessionDocument;
		private StudioRemoteDocument mRemoteDocument;
		private ISession mSession;
		#endregion Fields

		#region Static Methods
		#region Local file name
		/// <summary>
		/// For session "abc" and view 42 this gives &lt;temp&gt;\Mirilix
		/// Software\Revu\Studio\abc\42.btv.
		/// </summary>
		public static string GetLocalFileName(string pSessionID, int pViewID)
		{
			string dir = Path.Combine(Path.GetTempPath(), @"Mirilix Software\Revu\Studio");
			dir = Path.Combine(dir, pSessionID);
			return Path.Combine(dir, String.Format("{0}.btv", pViewID));
		}
		#endregion
		#endregion
		

		#region Ctors
		public SessionViews(ISessionDocument pSessionDocument, StudioRemoteDocument pRemoteDocument)
		{
			mSessionDocument = pSessionDocument;
			mRemoteDocument  = pRemoteDocument;
		}
		#endregion Ctors
		
		#region Properties
		public ISession Session
		{
			get
			{
				// The session is looked up on first access and cached for later calls.
				if (mSession == null)
					mSession = mSessionDocument.SessionDocuments.Session;
				
				return mSession;
			}
			
		}
		#endregion Properties
		
		#region Public Methods

		public static bool DownloadView(
			IStudioWebService pService,
			string pSessionID,
			int pDocumentID,
			int pViewID,
			int pViewSize)
		{
			bool created = false;
			try
			{
				// An existing local file counts as already cached: nothing is downloaded and the
				// method returns false, so true means a file was freshly written.
				if (!File.Exists(GetLocalFileName(pSessionID, pViewID)))
				{
					using (FileStream fileStream = new FileStream(GetLocalFileName(pSessionID, pViewID), FileMode.Create,
							FileAccess.ReadWrite, FileShare.Read))
					{
						// Set as soon as the file is created, so the catch block knows it may
						// delete a partial download.
						created = true;
						// At the current chunk size of 307200 bytes, a 200000-byte view arrives in
						// one Download3DView call, while a 500000-byte view takes the chunked
						// path.
						if (pViewSize <= StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
						{
							byte[] data = pService.Download3DView(pSessionID, pViewID);
							fileStream.Write(data, 0, data.Length);
						}
						else
						{
							string downloadID = null;
							try
							{
								downloadID = pService.Download3DViewStart( pSessionID, pDocumentID, pViewID );

								int bytePointer = 0;
								// The service advances bytePointer through the ref argument; the
								// loop stops once it goes negative or a chunk comes back null.
								while ( bytePointer > -1 )
								{
									// Each request is capped at the chunk size or the bytes
									// remaining, e.g. 307200 and then 192800 for a 500000-byte
									// view.
									int len = Math.Min(StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, pViewSize - bytePointer);
									byte[] data = pService.Download3DViewChunk(pSessionID, pViewID, downloadID, len, ref bytePointer);
									if (data == null) break;
									fileStream.Write( data, 0, data.Length );
								}
							}
							finally
							{
								// Finalize is called only when Start returned an ID, so a failed
								// Start sends no finalize call.
								if ( !String.IsNullOrEmpty( downloadID ) )
								{
									pService.Download3DViewFinalize(pSessionID, pViewID, downloadID);
								}
							}
						}
						
						fileStream.Flush();
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex.ToString());
				// The using block has already closed the stream by the time this runs, so the
				// partial file can be deleted; a file that existed beforehand is never removed.
				if (created)
				{
					try { File.Delete(GetLocalFileName(pSessionID, pViewID)); }
					catch (Exception delEx) { PDFUtil.Report.Err(delEx.ToString()); }
				}
			}

			return false;
		}

		public static int UploadView(
			IStudioWebService         pService,
			string                    pSessionID,
			int                       pDocumentID,
			int                       pAnnotationID,
			int                       pPageIndex,
			string                    pViewName,
			byte[]                    pBlob,
			Action<UploadEventArgs>   pCallback = null  )
		{
			try
			{
				// A null blob throws here and is caught below, returning -1.
				int viewSize = pBlob.Length;

				// If file size is less than the chunk size, just use a normal strategy
				if ( viewSize <= StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD )
				{
					// Setup callback
					if(pCallback!=null) pCallback(new UploadEventArgs(viewSize,0L));

					// Send
					int id = pService.Upload3DView(pSessionID, pDocumentID, pAnnotationID, pPageIndex, pViewName, pBlob);

					// Callback with complete
					if (pCallback != null) pCallback(new UploadEventArgs(viewSize, viewSize));

					// Exit
					return id;
				}

				// Otherwise use the upload in chunks strategy
				int viewID = -1;

				string uploadID = null;
				bool success = false;
				byte[] buffer = new byte[StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD];

				try
				{
					// Initiate the upload
					uploadID = pService.Upload3DViewStart(pSessionID, pDocumentID, pAnnotationID, pPageIndex, pViewName);

					// Setup callback
					if (pCallback != null) pCallback(new UploadEventArgs(viewSize, 0L));

					// Chunk up the data for each segment
					int bytePointer = 0;
					// A 250000-byte blob at a 102400-byte chunk size sends chunks of 102400,
					// 102400 and 45200 bytes, with progress reported as 0, 102400 and 204800, i.e.
					// the bytes sent before each chunk.
					while (bytePointer < viewSize)
					{
						int byteCount = Math.Min(StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD, viewSize - bytePointer);
						// The full-size buffer is reused and only replaced for a shorter final
						// chunk, because Upload3DViewChunk receives the whole array with no offset
						// or count.
						if (byteCount != buffer.Length)
							buffer = new byte[byteCount];
						System.Buffer.BlockCopy(pBlob, bytePointer, buffer, 0, byteCount);

						pService.Upload3DViewChunk(pSessionID, uploadID, buffer);

						// NOTE: Callback for overall progress. Fired after chunk is sent, so our bar
						//       will see the last chunk as its uploading, which is ok
						if (pCallback != null)
							pCallback(new UploadEventArgs(viewSize, bytePointer));
						
						bytePointer += StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD;
					}
					
					// Set only after every chunk was sent; it decides between finalize and cancel
					// below.
					success = true;
				}
				finally
				{
					// Finalize the upload
					if (!String.IsNullOrEmpty(uploadID))
					{
						// After a cancel, the chunk exception continues to the outer catch, so the
						// caller receives -1.
						if (success)
							viewID = pService.Upload3DViewFinalize(pSessionID, uploadID);
						else
							pService.Upload3DViewCancel(pSessionID, uploadID);
					}
				}

				// -1 here means Start returned no upload ID, so no view was created.
				return viewID;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex.ToString());
				return -1;
			}
		}
		#endregion Public Methods
		
		#region Private/Internal

		public bool Download()
		{
			try
			{
				// Views are cleared first, so a failed or empty listing leaves no stale entries.
				mRemoteDocument.ClearViews();

				IStudioWebService ws = mSessionDocument.SessionDocuments.Session.StudioWebService;
				ISession session = mSessionDocument.SessionDocuments.Session;
				MirilixCollaborationResponse response = ws.GetDocument3DViews(session.SessionID, mSessionDocument.DocumentID);
				if (response == null)
					return false;

				foreach(Annotation3DView av in response.Annotation3DViews)
				{
					// The download result is not checked: a view whose file was already cached, or
					// failed to download, is still recorded below.
					SessionViews.DownloadView(ws, session.SessionID, av.DocumentID, av.ID, av.Size);
					mRemoteDocument.AddView(av.PageIndex, av.AnnotationXRef, av.ID, session.SessionID, av.DocumentID, av.Size);
				}

				return true;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex.ToString());
				return false;
			}
		}

		#endregion Private/Internal
	}
}
