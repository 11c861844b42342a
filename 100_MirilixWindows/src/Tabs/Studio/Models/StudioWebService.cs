using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

using DradeZa;
using DradeZa.Util;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Windows.Tabs.Studio.Exceptions;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Properties;
using CErrorCodes = Mirilix.Core.Utilities.Collaboration.CErrorCodes;
using DisconnectedException = Mirilix.Windows.Tabs.Studio.Exceptions.DisconnectedException;
using PermissionSetting = Mirilix.Studio.Client.PermissionSetting;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	using IUserAgentProvider = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IUserAgentProvider;
	using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;

	/// <summary>
	/// Facade over the Studio data service. Each public call checks that a data service exists,
	/// wraps the remote call in a lambda that returns the service error code, and runs it through
	/// ProcessRequest. Most calls return empty, null or -1 when no data service exists, instead of
	/// throwing.
	/// </summary>
	public class StudioWebService : IStudioWebService
	{
		/// <summary>
		/// Raised from ProcessRequest before a DisconnectedException is thrown, so listeners learn
		/// of a lost connection even if the caller swallows the exception.
		/// </summary>
		public event Action<Exception> DisconnectedEvent;	// so the connection panel view can be notified.
		/// <summary>
		/// Null means the web service has been shut down. CheckWebServiceStatus tests this field
		/// and nothing else, so it gates every request.
		/// </summary>
		IStudioDataService studioDataService = null;
		/// <summary>
		/// Clients whose request is in flight, tracked so Abort can cancel them. Always lock the
		/// list itself before reading or changing it.
		/// </summary>
		readonly List<IStudioDataService> _pendingStudioDataServices;
		private string _userAgent = string.Empty;
		private WSHttpBinding _defaultWcfBinding;
		private string _userToken;
		private readonly ICredentialsProvider _credentialsProvider;
		/// <summary>
		/// When set, GetStudioDataService hands out cache adapters instead of new WCF clients.
		/// </summary>
		private bool _goOffline;

		/// <summary>
		/// Save a full login on the user token received from login attempt
		/// </summary>
		public string UserToken
		{
			// Logs in lazily on first read and caches the token. After that, every request lambda
			// reads the token here, so a refresh in ProcessRequest reaches the retried call.
			get
			{
				try
				{
					// Initialize the user token for the studio data service in case it is empty
					if(string.IsNullOrEmpty(_userToken))
					{
						// Skips the login attempt when the data service is null, so no call is
						// made on a missing service.
						if (CheckWebServiceStatus()) // only attempt login if the web service wasn't explicitly shut down (in case of signout request)
						{
							//Get login credentials from saved user data
							if (_credentialsProvider.IsValid())
							{
								int error = 0;
								// A non-zero error is only logged here. The token may come back
								// empty, and the next read of this property tries to log in again.
								_userToken = studioDataService.GetUserToken(out error, _credentialsProvider.Email, _credentialsProvider.Password);

								if (error != 0)
								{
									PDFUtil.Report.Err(string.Format("StudioWebService Error Code = {0}", error));
									PDFUtil.Report.Err(Environment.StackTrace);
								}
							}
						}
						else
						{
							// web service unusable; prevent it from staying in a bad state
							_userToken = null;
						}
					}

					return _userToken;
				}
				catch (Exception e)
				{
					// Any failure during the lazy login yields a null token rather than an
					// exception. Callers must cope with a null token being sent to the service.
					PDFUtil.Report.Err(e.ToString());
					_userToken = null;
					return _userToken;
				}
			}

			// Private so that only Login and the token refresh in ProcessRequest replace the
			// token.
			private set 
			{ 
				_userToken = value;
			}
		}

		public StudioWebService(ICredentialsProvider pCredentialsProvider, IUserAgentProvider pUserAgentProvider)
		{
			_credentialsProvider = pCredentialsProvider;
			_pendingStudioDataServices = new List<IStudioDataService>();
			// GoOnline must stay last. Later calls to GetStudioDataService add to
			// _pendingStudioDataServices, so the list must exist before any data service is
			// created.
			GoOnline(pUserAgentProvider.GetUserAgent()); // should be done last, since GoOnline/GoOffline assume _pendingStudioDataServices exists
		}


		#region Connection management

		/// <summary>
		/// Indicates whether the current data service supports the specified feature.
		/// </summary>
		public bool IsFeatureSupported(Feature feature)
		{
			// Asks whichever data service is current, online or cache, so the answer can change
			// after GoOffline or GoOnline.
			return studioDataService.IsSupported(feature);
		}

		/// <summary>
		/// Switches to the local cache. The token and credentials are kept, so GoOnline can resume
		/// without a new login.
		/// </summary>
		public void GoOffline()
		{
			_goOffline = true;
			// Replaces the shared service used by UserToken, Login, GetStudioConfiguration and
			// GetErrorMessage. Per-request clients follow _goOffline instead.
			studioDataService = new WCFCacheAdapter(StudioManager.StudioCacheService, _credentialsProvider);
		}

		/// <summary>
		/// Rebuilds the binding and the shared client from scratch. GetStudioDataService reuses
		/// _defaultWcfBinding and _userAgent for every later request, so both are stored here.
		/// </summary>
		public void GoOnline(string pUserAgent)
		{
			_goOffline = false;
			_userAgent = pUserAgent;

			#region WCF Configuration


			// Transport security means HTTPS only. The endpoint address built below always uses
			// https.
			_defaultWcfBinding = new WSHttpBinding(SecurityMode.Transport);
			_defaultWcfBinding.AllowCookies = false;
			_defaultWcfBinding.BypassProxyOnLocal = false;
			// One-hour timeouts on every phase, so that large transfers of up to 100 MB are not
			// cut off mid-transfer.
			_defaultWcfBinding.CloseTimeout = new TimeSpan(1, 0, 0);
			_defaultWcfBinding.OpenTimeout = new TimeSpan(1, 0, 0);
			_defaultWcfBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
			_defaultWcfBinding.SendTimeout = new TimeSpan(1, 0, 0);
			_defaultWcfBinding.TransactionFlow = false;
			_defaultWcfBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
			// 104857600 = 100 * 1024 * 1024 bytes, the 100 MB cap on a single message. Any single
			// upload, download or chunk must fit under it.
			_defaultWcfBinding.MaxBufferPoolSize = 104857600; //100mb
			_defaultWcfBinding.MaxReceivedMessageSize = 104857600; //100mb
			// MTOM sends byte arrays as binary parts instead of base64 text. That keeps file and
			// chunk payloads near their real size.
			_defaultWcfBinding.MessageEncoding = WSMessageEncoding.Mtom;
			_defaultWcfBinding.TextEncoding = System.Text.Encoding.UTF8;
			_defaultWcfBinding.UseDefaultWebProxy = true;

			// ReaderQuotas is used when sending the soap header.  100mb ($UQ)
			_defaultWcfBinding.ReaderQuotas.MaxDepth = 32;
			// Reader quotas must be at least as large as the message size. Otherwise large byte
			// arrays or strings are rejected while reading, even though the message size limit
			// allows them.
			_defaultWcfBinding.ReaderQuotas.MaxBytesPerRead = 104857600;
			_defaultWcfBinding.ReaderQuotas.MaxStringContentLength = 104857600;
			_defaultWcfBinding.ReaderQuotas.MaxArrayLength = 104857600;
			_defaultWcfBinding.ReaderQuotas.MaxNameTableCharCount = 16384;

			// Session must be enabled for Svc1 (StudioAuthService) to work
			_defaultWcfBinding.ReliableSession.Ordered = true;
			// Reliable sessions are disabled on the next line, so Ordered and InactivityTimeout
			// take no effect while it stays false.
			_defaultWcfBinding.ReliableSession.InactivityTimeout = new TimeSpan(0, 10, 0);
			_defaultWcfBinding.ReliableSession.Enabled = false;
			_defaultWcfBinding.Security.Mode = SecurityMode.Transport;
			_defaultWcfBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
			_defaultWcfBinding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;
			_defaultWcfBinding.Security.Transport.Realm = ""; //Default
			// Only applies in message security modes. With Mode set to Transport these message
			// settings do not take part.
			_defaultWcfBinding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
			_defaultWcfBinding.Security.Message.NegotiateServiceCredential = true;
			_defaultWcfBinding.Security.Message.EstablishSecurityContext = true;

			//Add wcf bindings
			var dsEndpointAddress = new System.ServiceModel.EndpointAddress("https://" + APreferences.Keg.StudioURL +
					"/RevuDataConnector/RevuDataConnector.DataService.svc");

			// Gets data on a per-session level.
			var dataClient = new DataServiceClient(_defaultWcfBinding, dsEndpointAddress);
			// Adds the user agent and the current UI culture name as HTTP headers on every call
			// from this client.
			dataClient.Endpoint.Behaviors.Add(new StudioHttpHeaderEndpointBehavior(pUserAgent,
				Thread.CurrentThread.CurrentUICulture.Name));

			// The decorator takes the cache service as well as the WCF client, so online results
			// can pass through the cache.
			studioDataService = new WCFServiceDecorator(dataClient, StudioManager.StudioCacheService, _credentialsProvider);

			#endregion

		}

		#region Login

		/// <summary>
		/// Login using the current username and password property
		/// </summary>
		public void Login()
		{
			// Login fails fast with a disconnect error instead of calling a missing service.
			var online = CheckWebServiceStatus();

			if(!online)
				throw new DisconnectedException(Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost);

			int error = 0;
			// Called directly on the shared service rather than through ProcessRequest. The call
			// is not tracked for Abort and there is no token retry.
			var temporaryToken = studioDataService.GetUserToken(out error, _credentialsProvider.Email, _credentialsProvider.Password);

			if (error != 0)
			{
				// Wrong credentials (12001) are reported as a bad login (12002), so the caller
				// sees one code for a failed sign-in.
				if (error == CErrorCodes.ERROR_C_NOUSER)	//12001
					error = CErrorCodes.ERROR_C_NOMATCH;						//12002
				else if (!CErrorCodes.IsValidErrorCode(error))
					throw new StudioException(error, GetErrorMessage(error));

				// Known codes throw without a message. Unknown codes threw above, with text
				// fetched from the server.
				throw new StudioException(error);
			}

			// The token is stored only after a successful call, so a failed login leaves any
			// earlier token in place.
			UserToken = temporaryToken;
		}


		
		/// <summary>
		/// True whenever a data service exists, online or cache. This is not a network check.
		/// </summary>
		private bool CheckWebServiceStatus()
		{
			return studioDataService != null;
		}


		#endregion

		/// <summary>
		/// This returns a client request that uses wcf to update projects and sessions.
		/// </summary>
		/// <returns></returns>
		private IStudioDataService GetStudioDataService()
		{
			
			// Offline adapters are returned without being added to the pending list, so Abort
			// never touches them.
			if(_goOffline)
				return new WCFCacheAdapter(StudioManager.StudioCacheService, _credentialsProvider);
			
			
			#region WCF Configuration
			var dsEndpointAddress = new System.ServiceModel.EndpointAddress("https://" + APreferences.Keg.StudioURL +
					"/RevuDataConnector/RevuDataConnector.DataService.svc");

			// Gets data on a per-session level.
			var dataClient = new DataServiceClient(_defaultWcfBinding, dsEndpointAddress);
			dataClient.Endpoint.Behaviors.Add(new StudioHttpHeaderEndpointBehavior(_userAgent,
				Thread.CurrentThread.CurrentUICulture.Name));
			IStudioDataService service = new WCFServiceDecorator(dataClient, StudioManager.StudioCacheService, _credentialsProvider);

			#endregion

			// The client must be registered before it is returned. Otherwise an Abort issued while
			// the call starts would miss it.
			lock (_pendingStudioDataServices)	// Add to clients currently being waited upon
			{
				_pendingStudioDataServices.Add(service);
			}

			return service;
		}

		/// <summary>
		/// Runs the operation on a new data service client, retrying once with a fresh user token
		/// when the token has become invalid.
		/// </summary>
		private void ProcessRequest(Func<IStudioDataService, int> pOperation)
		{
			// A new client is created per call. Every exit path, including exceptions, removes it
			// from the pending list in finally.
			IStudioDataService serviceClient = GetStudioDataService();

			try
			{
				// The operation sets its captured result variables and returns the service error
				// code. Callers read those variables after this method returns.
				int error = pOperation(serviceClient);

				// ErrorCode 12011 should never be generated.
				// Either: studioDataService has failed to refresh the user token internally.
				// Or: a manual GetUserToken when UserToken is still valid.
				if (error == CErrorCodes.ERROR_C_USER_INVALID_TOKEN)
				{
					// Get a new user token
					UserToken = serviceClient.GetUserToken(out error, _credentialsProvider.Email, _credentialsProvider.Password);

					// If we still can't authenticate, throw an exception
					if(error == CErrorCodes.ERROR_C_USER_INVALID_TOKEN)
						throw new StudioException(error);

					// Retry the operation
					error = pOperation(serviceClient);
				}
				else if (error == CErrorCodes.ERROR_C_USER_EMAIL_VALIDATION_REQUIRED) // 12004
				{
					// A failed authentication is not retried, because new credentials would be
					// needed.
					throw new StudioException(error);
				}
				else if (!CErrorCodes.IsValidErrorCode(error))
					throw new StudioException(error, GetErrorMessage(error));
			}
			catch (StudioException exception)
			{
				// Only authentication failures and invalid-token errors leave this method as
				// StudioException. Any other code caught here ends the call without an exception.
				switch (exception.ErrorCode)
				{
					case CErrorCodes.ERROR_C_USER_EMAIL_VALIDATION_REQUIRED:
						throw;

					case CErrorCodes.ERROR_C_USER_INVALID_TOKEN:
						throw;
				}
			}
			catch (EndpointNotFoundException exception) // N0718
			{
				// Listeners are notified before the exception is thrown, so the UI can mark itself
				// disconnected even if the caller catches the exception.
				if (DisconnectedEvent != null)
					DisconnectedEvent(exception);

				throw new DisconnectedException(Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost, exception);
			}
			catch (CommunicationException e) // R71T
			{
				// A cancelled web request or an aborted channel is what Abort produces. Those
				// return quietly, leaving the caller's captured values at their defaults, such as
				// an empty string, null or -1.
				if ((e.InnerException is System.Net.WebException && (e.InnerException as System.Net.WebException).Status == System.Net.WebExceptionStatus.RequestCanceled) ||
					e is CommunicationObjectAbortedException)
				{
					return;
				}

				if (DisconnectedEvent != null)
					DisconnectedEvent(e);

				throw new DisconnectedException(Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost, e);
			}
			finally
			{
				// Removal must happen even after an exception. Otherwise Abort would later call
				// Abort on finished clients.
				lock (_pendingStudioDataServices) // remove serviceClient as pending request, since it's no longer active
				{
					_pendingStudioDataServices.Remove(serviceClient);
				}
			}
		}

		#endregion


		/// <summary>
		/// This method returns a list of all sessions that the user can access.
		/// </summary>
		/// <param name="sessionListXml">An object where the return value will be stored.</param>
		public string GetUserSessions()
		{
			// Without a data service this returns an empty string and sends no request. The same
			// pattern holds for the other string getters below.
			if (CheckWebServiceStatus())
			{
				int error = 0;
				var xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t = 
					dsc =>
					{
						// UserToken is read inside the lambda rather than captured before it. A
						// retry after a token refresh then sends the new token.
						xml = dsc.GetUserSessions(out error, UserToken);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return xml;
			}

			return string.Empty;
		}

		/// <summary>
		/// This method will return a serialized list of attendees for the specified session.
		/// </summary>
		/// <param name="sessionID">Collaboration Session ID</param>
		/// <returns>A serialized list of attendees for the specified ID</returns>
		public string GetSessionAttendees(string pSessionID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				var xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetSessionAttendees(out error, UserToken, pSessionID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return xml;
			}

			return string.Empty;
		}
		
		/// <summary>
		/// This method will return a serialized list of documents for the specified session.
		/// </summary>
		/// <param name="sessionID">Collaboration Session ID</param>
		/// <returns>A serialized list of documents for the specified ID</returns>
		public string GetSessionDocuments(string pSessionID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				var xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetSessionDocuments(out error, UserToken, pSessionID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return xml;
			}

			return string.Empty;
		}


		/// <summary>
		/// Upload a PDF to the specified session and returns an XML containing the newly assigned document or annotation ID's
		/// </summary>
		/// <param name="pSessionID">studio Session ID (N0703)</param>
		/// <param name="pData">PDF Data</param>
		/// <param name="pFileName">Original File Name</param>
		/// <param name="pSourcePath">Original File Path</param>
		/// <param name="pCRC">CRC value for this PDF doc</param>
		/// <returns>XML Containing document ID and Annot ID info</returns>
		public string UploadFile(string pSessionID, byte[] pData, string pFileName, string pSourcePath, string pCRC)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				var xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// Sends the whole file in one message, so pData must fit in the 100 MB
						// message limit. The upload time is stamped in UTC.
						xml = dsc.UploadFile(out error, UserToken, pSessionID, pData, pFileName, pSourcePath, pData.Length, pCRC, DateTime.UtcNow);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return xml;
			}

			return string.Empty;
		}

		/// <summary>
		/// Starts the upload process
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pData"></param>
		/// <param name="pFileName"></param>
		/// <param name="pSourcePath"></param>
		/// <param name="pCRC"></param>
		/// <returns></returns>
		public string UploadFileStart(string pSessionID, string pFileName, string pSourcePath, int pSize, string pCRC, out int pErrCode)
		{
                // Stays -1 only when there is no data service. Otherwise it holds the service
                // error code.
                pErrCode = -1;

				if (CheckWebServiceStatus())
				{
					int error = 0;
					var key = string.Empty;

					#region Wcf
					Func<IStudioDataService, int> t = 
						dsc =>
						{
							// Returns the key that links the following chunk, finalize and cancel
							// calls. Callers pass it unchanged to each of them.
							key = dsc.UploadFileStart(out error, UserToken, pSessionID, pFileName, pSourcePath, pSize, pCRC, DateTime.UtcNow);
							return error;
						};

					#endregion

					ProcessRequest(t);
					pErrCode = error;
					return key;
				}

			return string.Empty;
		}

		/// <summary>
		/// Upload a blob of up to 10 mb (ok 12 actually) to the app server.
		/// </summary>
		/// <param name="pData"></param>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public int UploadFileChunk(byte[] pData, string pKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// Each chunk is its own request and message. A chunk must stay under the
						// 100 MB binding limit.
						error = dsc.UploadFileChunk(pData, pKey);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// Upload complete.
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public int UploadFileFinalize(string pKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						dsc.UploadFileFinalize(out error, pKey);
						return error;
					};
				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// Cancel an add att op - maybe not currently implemented at app server?
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public int UploadFileCancel(string pKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// An empty key means no upload was started, so no call is made and 0 is
						// returned.
						if (!string.IsNullOrEmpty(pKey))
						{
							// Cancel failures are logged and reported as -1 rather than thrown, so
							// cleanup after a failed upload cannot raise a second error.
							try
							{
								error = dsc.UploadFileCancel(pKey);
							}
							catch (Exception e)
							{
								error = -1;
								PDFUtil.Report.Err(e);
							}
						}
						return error;
					};
				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// Takes a document ID and returns a byte[] containing the document data.
		/// </summary>
		/// <param name="pDocumentID"></param>
		/// <returns></returns>
		public byte[] DownloadFile(int pDocumentID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				byte[] data = null;

				#region Wcf
				Func<IStudioDataService, int> t = 
					dsc =>
					{
						// Whole-file download in one message, limited by the 100 MB receive size.
						data = dsc.DownloadFile(out error, UserToken, pDocumentID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return data;
			}

			return null;
		}

        /// <summary>
        /// Takes session and document ID and returns a key string
        /// containing data on how to validate, organize, and download
        /// the chunks of the file download.
        /// </summary>
        /// <param name="pSessionID"></param>
        /// <param name="pDocumentID"></param>
        /// <returns></returns>
        public string DownloadFileStart(int pDocumentID)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                string key = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t = 
					dsc =>
					{
						key = dsc.DownloadFileStart(out error, UserToken, pDocumentID);
						return error;
					};

                #endregion

                ProcessRequest(t);
                return key;
            }

            return string.Empty;
        }

        /// <summary>
		/// Download a blob of up to 12mb from the app server. Actually returns 10mb, because of 12mb max.
        /// </summary>
		/// <param name="pKey">key referencing the information packet containing the chunk</param>
		/// <param name="pSize">size, in bytes, of the amount to download</param>
		/// <param name="pPosition">position, in bytes, within the file of the chunk</param>
		/// <param name="pErrCode">reference containing the success of the operation</param>
		/// <returns></returns>
		public byte[] DownloadFileChunk(string pKey, int pSize, ref int pPosition, out int pErrCode)
		{
			pErrCode = -1;

			if (CheckWebServiceStatus())
			{
				int error = 0;
                // A negative position is clamped to 0, so for example -5 starts at the beginning
                // of the file.
                int position = Math.Max(pPosition, 0);

				byte[] data = null;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// The service advances position past the returned chunk. For example,
						// position 0 with a 10 MB chunk becomes 10485760.
						data = dsc.DownloadFileChunk(pKey, pSize, ref position, out error);
						return error;
					};

				#endregion

				ProcessRequest(t);
				pErrCode = error;
				// The new position is written back to the caller, so the next chunk request
				// continues from it.
				pPosition = position;
				
				return data;
			}

			return null;
		}

		/// <summary>
		/// Finishes the download process.
		/// </summary>
		/// <param name="pKey">session information about where to pull the chunks from.</param>
		/// <returns>error code depicting whether the process was successful or not.</returns>
		public int DownloadFileFinalize(string pKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.DownloadFileFinalize(pKey);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}

		#region Delete File

		/// <summary>
		/// Delete File
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pDocumentID"></param>
		/// <returns></returns>
		public int DeleteFileByID(string pSessionID, int pDocumentID, out int pErrorCode)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.DeleteFileByID(UserToken, pSessionID, pDocumentID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				// The result is returned both as the return value and through pErrorCode.
				pErrorCode = error;

				return pErrorCode;
			}

			pErrorCode = -1;

			return -1;
		}

		#endregion Delete File


		/// <summary>
		/// Aborts all pending requests 
		/// </summary>
		public void Abort()
		{
			// The lock is held for the whole loop, so no client can be added or removed while
			// aborting.
			lock (_pendingStudioDataServices)
			{
				// An aborted request ends in ProcessRequest, which removes its client in finally.
				// The copy keeps that removal from changing the list while it is being enumerated.
				foreach (var client in _pendingStudioDataServices.ToList()) // calling .ToList() to make a copy for enumeration so Abort() doesn't attempt to modify the enumerated list
				{
					// In-flight calls usually end with a cancel or abort exception, which
					// ProcessRequest ignores. The aborted caller then returns its defaults.
					client.Abort();
				}
			}
		}

		/// <summary>
		/// This method will return a serialized string containing all comments for a specified session.
		/// </summary>
		/// <param name="sessionID">the collaboration session id.</param>
		/// <returns>a serialized string containing all comments for a specified session.</returns>
		public string GetSessionChatHistory(string pSessionID)
		{

			if (CheckWebServiceStatus())
			{
				int error = 0;
				var xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						xml = dsc.GetSessionChatHistory(out error, UserToken, pSessionID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return xml;
			}

			return string.Empty;
		}

		/// <summary>
		/// One page of the session's chat history; null paging arguments are passed through as
		/// null, leaving the choice to the service.
		/// </summary>
		public string GetSessionChatHistoryPage(string pSessionID, int? fromID, int? count, bool? desc)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				var xml = string.Empty;

				Func<IStudioDataService, int> t =
                    dsc =>
					{
						xml = dsc.GetSessionChatHistoryPage(out error, UserToken, pSessionID, fromID, count, desc);
						return error;
					};

				ProcessRequest(t);
				return xml;
			}

			return string.Empty;
		}

		/// <summary>
		/// Get a list of users that the current user is restricted from seeing.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <returns></returns>
		public string GetSessionRestrictedUsers(string pSessionID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				var xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetSessionRestrictedUsers(out error, UserToken, pSessionID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return xml;
			}

			return string.Empty;
		}

		#region Session Management

		/// <summary>
		/// This method deletes a session from the database.
		/// </summary>
		/// <param name="sessionID">the id of the session being deleted.</param>
		public void DeleteSession(string pSessionID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// The return value of DeleteSession is not used. Only the out error code
						// is returned to ProcessRequest.
						dsc.DeleteSession(out error, UserToken, pSessionID);
						return error;
					};

				#endregion

				ProcessRequest(t);
			}
		}


		#endregion

		#region MarkupManagement

		/// <summary>
		/// Takes a document ID and gets all markups for that document from server
		/// and returns the markups XML String.
		/// </summary>
		/// <param name="pDocumentID"></param>
		/// <returns>a string representing a serialized list of xml objects that contain all the markups for the specified document.</returns>
		public string GetDocumentMarkups(int pDocumentID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				var data = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						data = dsc.GetDocumentMarkups(out error, UserToken, pDocumentID);					
						return error;
					};

				#endregion

				ProcessRequest(t);
				return data;
			}

			return string.Empty;
		}


		/// <summary>
		/// Upload Markup Blob and return the MarkupID and Errorcode. All other read-only params for this op must be passed in.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pDocumentID"></param>
		/// <param name="pBlob"></param>
		/// <param name="pPageNumber"></param>
		/// <param name="pSize"></param>
		/// <param name="pCRC"></param>
		/// <param name="pType"></param>
		/// <param name="pMarkupID"></param>
		/// <param name="pSortKey"></param>
		/// <param name="pErrCode"></param>
		/// <returns></returns>
		public int UploadMarkup(string pSessionID, int pDocumentID, byte[] pBlob, int pPageNumber,
													int pSize, string pCRC, string pType, int pMarkupID, out double pSortKey, out int errCode)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				int markupID = -1;
				double sortKey = -1;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// Returns the markup ID, and the sort key through out. Both stay -1 if the
						// service does not set them.
						markupID = dsc.UploadMarkup(out sortKey, out error, UserToken, pSessionID, pDocumentID, pBlob, pPageNumber, pSize,
							pCRC, pType, pMarkupID, null, null);
						return error;
					};
				#endregion

				ProcessRequest(t);

				// Both out values are copied from the captured locals only after ProcessRequest
				// finishes.
				pSortKey = sortKey;
				errCode = error;

				return markupID;
			}

			errCode = -1;
			pSortKey = -1;

			return -1;
		}


		/// <summary>
		/// Start Upload Markup and return the Key and Errorcode. All other read-only params for this op must be passed in.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pDocumentID"></param>
		/// <param name="pBlob"></param>
		/// <param name="pPageNumber"></param>
		/// <param name="pSize"></param>
		/// <param name="pCRC"></param>
		/// <param name="pType"></param>
		/// <param name="pMarkupID"></param>
		/// <param name="pKey"></param>
		/// <param name="pErrCode"></param>
		/// <returns></returns>
        public string UploadMarkupStart(string pSessionID, int pDocumentID, int pPageNumber,
                                        int pSize, string pCRC, string pType, int pMarkupID, out int pErrCode)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                var key = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t =
					dsc =>
					{
						key = dsc.UploadMarkupStart(out error, UserToken, pSessionID, pDocumentID, 
							pPageNumber, pSize, pCRC, pType, pMarkupID, null, null);

						return error;
					};

                #endregion

                ProcessRequest(t);
                pErrCode = error;

                return key;
            }

            pErrCode = -1;

            return String.Empty;
        }

		/// <summary>
		/// Upload a blob of up to 10 mb (ok 12 actually) to the app server.
		/// </summary>
		/// <param name="pData"></param>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public int UploadMarkupChunk(byte[] pData, string pKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.UploadMarkupChunk(pData, pKey);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// Upload complete - get the Markup ID and sort key back.
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public int UploadMarkupFinalize(string pKey, out double pSortKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				int markupID = -1;
				double sortKey = -1;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// The markup ID and sort key come from finalize, not from start. The error
						// code is not returned to the caller here.
						markupID = dsc.UploadMarkupFinalize(out sortKey, out error, pKey);
						return error;
					};
				#endregion

				ProcessRequest(t);
				pSortKey = sortKey;

				return markupID;
			}

			pSortKey = -1;
			return -1;
		}

		/// <summary>
		/// Cancel an add att op - maybe not currently implemented at app server?
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public int UploadMarkupCancel(string pKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						if (!string.IsNullOrEmpty(pKey))
						{
							try
							{
								error = dsc.UploadMarkupCancel(pKey);
							}
							catch (Exception e)
							{
								error = -1;
								PDFUtil.Report.Err(e);
							}
						}
						return error;
					};
				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}


		public byte[] DownloadMarkup(string pSessionID, int pDocumentID, int pMarkupID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				byte[] data = null;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						data = dsc.DownloadMarkup(out error, UserToken, pSessionID, pDocumentID, pMarkupID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return data;
			}

			return null;
		}

		/// <summary>
		/// Start a download op
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pDocumentID"></param>
		/// <param name="pMarkupID"></param>
		/// <returns></returns>
		public string DownloadMarkupStart(string pSessionID, int pDocumentID, int pMarkupID)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                string key = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t =
					dsc =>
					{
						key = dsc.DownloadMarkupStart(out error, UserToken, pSessionID, pDocumentID, pMarkupID);
						return error;
					};

                #endregion

                ProcessRequest(t);
                return key;
            }

            return string.Empty;
        }

        /// <summary>
        /// Download a chunk up to 10 mb for the markup's binary data from the app server.
        /// </summary>
        /// <param name="pKey"></param>
        /// <param name="pSize"></param>
        /// <param name="pPosition"></param>
        /// <param name="pErrCode"></param>
        /// <returns></returns>
		public byte[] DownloadMarkupChunk(string pKey, int pSize, ref int pPosition, out int pErrCode)
        {
            pErrCode = -1;

            if (CheckWebServiceStatus())
            {
                byte[] data = null;
                // The same clamp-and-advance pattern as DownloadFileChunk.
                int position = Math.Max(pPosition, 0);
                int error = 0;

                #region Wcf
                Func<IStudioDataService, int> t =
					dsc =>
					{
						data = dsc.DownloadMarkupChunk(pKey, pSize, ref position, out error);
						return error;
					};

                #endregion

                ProcessRequest(t);

                pPosition = position;
                pErrCode = error;

                return data;
            }

            return null;
        }

		/// <summary>
		/// Download complete.
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public int DownloadMarkupFinalize(string pKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.DownloadMarkupFinalize(pKey);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// This method deletes a Markup from the database.
		/// </summary>
		/// <param name="pMarkupID">the id of the markup being deleted.</param>
		/// <returns>an error code depicting the success of the delete operation.</returns>
		public int DeleteMarkup(int pMarkupID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						error = dsc.DeleteMarkup(UserToken, pMarkupID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// Upload a blob of data to the specified markup id
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pDocumentID"></param>
		/// <param name="pMarkupID"></param>
		/// <param name="pBlob"></param>
		/// <param name="pSize"></param>
		/// <param name="pCRC"></param>
		/// <param name="pAnnotationName"></param>
		/// <param name="pMarkupResourceID"></param>
		/// <param name="errCode"></param>
		/// <returns></returns>
		public int UploadMarkupResource(string pSessionID, int pDocumentID, int pMarkupID, byte[] pBlob, 
			int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID, out int errCode)
		{
			
			if (CheckWebServiceStatus())
			{
				int error = 0;
				int markupResourceID = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// Pass 0 as pMarkupResourceID when creating a new resource. This method
						// returns the ID the service assigns, or 0 if none is set.
						markupResourceID = dsc.UploadMarkupResource(out error, UserToken, pSessionID, pDocumentID, pMarkupID,
							pBlob, pSize, pCRC, pAnnotationName, pMarkupResourceID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				errCode = error;
				return markupResourceID;
			}

			errCode = -1;
			return -1;
		}

		/// <summary>
		/// This method uploads data to the markup.
		/// Starts the upload process... writes the metadata and gives back a key to ref the file.
		/// </summary>
		/// <param name="pSessionID">the session this markup belongs to.</param>
		/// <param name="pDocumentID">the document that this markup belongs to.</param>
		/// <param name="pMarkupID">the markup id this markup belongs to.</param>
		/// <param name="pPageNumber">the page number of this markup.</param>
		/// <param name="pSize">the size of this markup</param>
		/// <param name="pCRC">the crc of the data</param>
		/// <param name="pType">the type of the markup.</param>
		/// <param name="pMarkupID">the id of the markup.</param>
		/// <param name="pErrCode">an integer signifying the result of the call.</param>
		/// <returns></returns>
		public string UploadMarkupResourceStart(string pSessionID, int pDocumentID, int pMarkupID, int pSize, string pCRC,
			string pAnnotationName, int pMarkupResourceID, out int pErrCode)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				var key = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						key = dsc.UploadMarkupResourceStart(out error, UserToken, pSessionID, pDocumentID, pMarkupID,
							pSize, pCRC, pAnnotationName, pMarkupResourceID);

						return error;
					};

				#endregion

				ProcessRequest(t);
				pErrCode = error;

				return key;
			}

			pErrCode = -1;

			return String.Empty;
		}

		/// <summary>
		/// This method uploads a blob a data to the markup.
		/// </summary>
		/// <param name="pData">the blob of data to be uploaded</param>
		/// <param name="pKey">the key of the file to be uploaded.</param>
		/// <returns>an error code depicting the success of the AddMarkup operation.</returns>
		public int UploadMarkupResourceChunk(byte[] pData, string pKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.UploadMarkupResourceChunk(pData, pKey);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// This method tells the service to finish moving the temporary file to its proper location.
		/// </summary>
		/// <param name="pKey">the key of the file to be uploaded.</param>
		/// <returns>the id of the uploaded markup resource.</returns>
		public int UploadMarkupResourceFinalize(string pKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				int markupResourceID = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// The error code is only checked by ProcessRequest. The caller gets only
						// the resource ID.
						markupResourceID = dsc.UploadMarkupResourceFinalize(out error, pKey);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return markupResourceID;
			}

			return -1;
		}

		/// <summary>
		/// Cancels a markup resource upload.
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public int UploadMarkupResourceCancel(string pKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						if (!string.IsNullOrEmpty(pKey))
						{
							try
							{
								error = dsc.UploadMarkupResourceCancel(pKey);
							}
							catch (Exception e)
							{
								error = -1;
								PDFUtil.Report.Err(e);
							}
						}
						return error;
					};

				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// This method takes a markup id and returns a blob of data associated with it.
		/// </summary>
		/// <param name="pMarkupResourceID">the originId of the markup to be returned.</param>
		/// <returns>a byte[] object represnting a file, or null if null an exception occurs.</returns>
		public byte[] DownloadMarkupResource(string pSessionID, int pMarkupID, int pMarkupResourceID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				byte[] data = null;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						data = dsc.DownloadMarkupResource(out error, UserToken, pSessionID, pMarkupID, pMarkupResourceID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return data;
			}

			return null;
		}

		/// <summary>
		/// Starts the download of a markup resource in chunks.
		/// </summary>
		/// <param name="pSessionID">the id of the session used to help retrieve the file.</param>
		/// <param name="pMarkupID">the id of the markup the resource belongs to.</param>
		/// <returns>a key containing data on how to validate, organize, and download 
		/// the chunks of the attachment being downloaded.</returns>
		public string DownloadMarkupResourceStart(string pSessionID, int pMarkupID, int pMarkupResourceID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string key = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						key = dsc.DownloadMarkupResourceStart(out error, UserToken, pSessionID, pMarkupID, pMarkupResourceID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return key;
			}

			return string.Empty;
		}

		/// <summary>
		/// This method takes a key which identifies an existing file and
		/// downloads a chunk of that file which is denoted by
		/// size and position.  After downloading, pPosition is updated to reflect
		/// the end of the downloaded chunk.
		/// </summary>
		/// <param name="pKey">a string containing data about how to validate and retrieve
		/// the chunks from the file.
		/// <param name="pSize">the size of the chunk to be downloaded.
		/// <param name="ref pPosition">a reference representing the position of the file to read.
		/// <param name="pErrCode">an integer where the result of the download will be stored.
		/// <returns>a byte[] containing the chunk of the file to be returned.</returns>
		public byte[] DownloadMarkupResourceChunk(string pKey, int pChunkSize, ref int pPosition, out int pErrCode)
		{
			if (CheckWebServiceStatus())
			{
				int position = Math.Max(pPosition, 0);
				int error = 0;
				byte[] data = null;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						data = dsc.DownloadMarkupResourceChunk(pKey, pChunkSize, ref position, out error);
						return error;
					};

				#endregion

				ProcessRequest(t);
				pPosition = position;
				pErrCode = error;
				return data;
			}

			// With no data service, the position is left unchanged and the error is -1.
			pErrCode = -1;
			return null;
		}

		/// <summary>
		/// Finalize the downloads.
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public int DownloadMarkupResourceFinalize(string pKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.DownloadMarkupResourceFinalize(pKey);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}


		/// <summary>
		/// This method deletes a MarkupResource from the database.
		/// </summary>
		/// <param name="pMarkupResourceID">the id of the attachment being deleted.</param>
		/// <returns>an error code depicting the success of the delete operation.</returns>
		public int DeleteMarkupResource(int pMarkupResourceID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						error = dsc.DeleteMarkupResource(UserToken, pMarkupResourceID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}


		/// <summary>
		/// Returns a list of attachment ids for a given markup id.
		/// </summary>
		/// <param name="pMarkupID">the id of the markup.</param>
		/// <returns>a string containing an xml list of ids.</returns>
		public string GetMarkupResources(int pMarkupID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				var data = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						data = dsc.GetMarkupResources(out error, UserToken, pMarkupID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return data;
			}

			return string.Empty;
		}

		/// <summary>
		/// Move the Markup to the position after the specified markupID.  If 0 is passed, will move to the beginning of
		/// the file.
		/// </summary>
		/// <param name="markupID"></param>
		/// <param name="afterMarkupID"></param>
		/// <returns>New Sort Key for markup ID or -1 if the service is unavailable</returns>
		public double MoveMarkup(int pMarkupID, int pAfterMarkupID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string retVal = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// The service returns the new sort key as text.
						retVal = dsc.MoveMarkup(out error, pMarkupID, pAfterMarkupID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				// Parsed with PDFUtil.NFI so the result does not depend on the user's locale, such
				// as a comma used as the decimal separator. An empty or non-numeric reply throws a
				// FormatException here.
				return double.Parse(retVal, PDFUtil.NFI);
			}

			// -1 marks an unavailable service. It is not a real sort key.
			return -1;
		}


		/// <summary>
		/// Sets the markup popup attribute.
		/// </summary>
		/// <param name="markupID"></param>
		/// <param name="markupPopup"></param>
		/// <returns></returns>
		public int UpdateMarkupPopup(int pMarkupID, string pMarkupPopup)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.UpdateMarkupPopup(UserToken, pMarkupID, pMarkupPopup);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}

		#endregion

		/// <summary>
		/// Get Studio configuration from the web service
		/// </summary>
		/// <returns></returns>
		public string GetStudioConfiguration()
		{
			var online = CheckWebServiceStatus();

			if(!online)
				throw new DisconnectedException(Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost);

			int error = 0;
			// Called directly on the shared service, bypassing ProcessRequest. There is no token
			// retry, no Abort tracking and no disconnect event here.
			string studioConfig = studioDataService.GetStudioConfiguration (out error, UserToken);

			// Any non-zero code throws, unlike most getters, which return empty on failure.
			if (error != 0)
			{
				throw new StudioException(error);
			}

			return studioConfig;
		}

		#region Sequence Management

		/// <summary>
		/// This method uploads a new Sequence to the server and returns the new assigned SequenceID
		/// </summary>
		/// <param name="pSessionID">the session this sequence belongs to.</param>
		/// <param name="pDocumentID">the document that this sequence belongs to.</param>
		/// <param name="pSequenceData">the serialized data for the whole sequence</param>
		/// <param name="pSequenceID">the sequence ID of the sequence to be updated. Pass in 0 for new sequences.</param>
		/// <returns>the sequence ID of the new/updated sequence.</returns>
		public int UploadSequence(string pSessionID, int pDocumentID, string pSequenceData, int pSequenceID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				int sequenceID = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// A sequence ID of 0 creates a new sequence, and any other value updates
						// that sequence.
						sequenceID = dsc.UploadSequence(out error, UserToken, pSessionID, pDocumentID, pSequenceData, pSequenceID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return sequenceID;
			}

			return -1;
		}

		/// <summary>
		/// This method deletes a Sequence from the database.
		/// </summary>
		/// <param name="pSequenceID">the id of the Sequence being deleted</param>
		/// <returns>an error code depicting the success of the delete operation.</returns>
		public int DeleteSequence(int pSequenceID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				
				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
                        error = dsc.DeleteSequence(UserToken, pSequenceID);
						return error;
					};
				#endregion

				ProcessRequest(t);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// Takes a document ID and gets all Sequences for that document from server.
		/// </summary>
		/// <param name="pDocumentID"></param>
		/// <returns>a string representing a serialized list of xml objects that contain all the Sequences for the specified document.</returns>
		public string GetDocumentSequences(int pDocumentID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				var data = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						data = dsc.GetDocumentSequences(out error, UserToken, pDocumentID);
						return error;
					};

				#endregion

				ProcessRequest(t);
				return data;
			}

			return string.Empty;
		}
		#endregion

		#region Security

		/// <summary>
		/// This method returns the permissions for a specified session.
		/// Permissions are based upon SESSION_PRIVILEGE_CENTRAL_XXXX constants (Access Control menu in client)
		/// </summary>
		/// <returns></returns>
		public MirilixCollaborationResponse GetSessionPermissions(string pSessionID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						xml = dsc.GetSessionPermissions(out error, UserToken, pSessionID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				// Unlike the string getters above, these typed getters throw for any code other
				// than success that reaches this point.
				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				// An empty reply with success gives null rather than an empty response object.
				// Callers must check for null.
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		/// <summary>
		/// This method returns the permissions for a specified project.
		/// Permissions are based upon PROJECT_PRIVILEGE_CENTRAL_XXXX constants (Access Control menu in client)
		/// </summary>
		/// <returns></returns>
		public MirilixCollaborationResponse GetProjectPermissions(string pPublicProjectID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
                        xml = dsc.GetProjectPermissions(out error, UserToken, pPublicProjectID);
						return error;
					};
				
				#endregion

				ProcessRequest(t);


				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}



		/// <summary>
		/// This method returns a serialized list of groups that the server knows about, along with privileges.
		/// used by the access control / permissions dialog.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pReturnXml"></param>
		/// <returns></returns>
		public MirilixCollaborationResponse GetSessionGroups(string pSessionID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetSessionGroups(out error, UserToken, pSessionID);
						return error;
					};
				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		/// <summary>
		/// This method returns a serialized list of groups that the server knows about, along with privileges.
		/// used by the access control / permissions dialog.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pReturnXml"></param>
		/// <returns></returns>
		public MirilixCollaborationResponse GetProjectGroups(string pPublicProjectID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;
				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
                        xml = dsc.GetProjectGroups(out error, UserToken, pPublicProjectID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}


		/// <summary>
		/// Get the users in the specified project group
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pReturnXml"></param>
		/// <returns></returns>
		public MirilixCollaborationResponse GetProjectGroupMembers(string pPublicProjectID, string pGroupName)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;
				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
                        xml = dsc.GetProjectGroupMembers(out error, UserToken, pPublicProjectID, pGroupName);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		/// <summary>
		/// This method returns a serialized list of users that the server knows about, along with privileges.
		/// used by the access control / permissions dialog.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pReturnXml"></param>
		/// <returns></returns>
		public MirilixCollaborationResponse GetProjectMembers(string pPublicProjectID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetProjectMembers(out error, UserToken, pPublicProjectID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		/// <summary>
		/// This method will update the privileges for a specified group.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pGroupName"></param>
		/// <param name="pPrivileges"></param>
		public void UpdateSessionGroupPermission(string pSessionID, string pGroupName,
												 SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						// The enums are sent as their integer values, so their numbering must
						// match the server's.
						error = dsc.UpdateSessionGroupPermission(UserToken, pGroupName, pSessionID, (int)pPermissionType, (int)pPermissionSetting);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This method will update the privileges for a specified group.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pGroupName"></param>
		/// <param name="pPrivileges"></param>
		public void UpdateProjectGroupPermission(string pPublicProjectID, string pGroupName,
												 ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						error = dsc.UpdateProjectGroupPermission(UserToken, pGroupName, pPublicProjectID, (int)pPermissionType, (int)pPermissionSetting);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This method will update the privileges for a specified user.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pUserEmail"></param>
		/// <param name="pPrivileges"></param>
		public void UpdateSessionUserPermission(string pSessionID, string pUserEmail,
												 SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						error = dsc.UpdateSessionUserPermission(UserToken, pUserEmail, pSessionID, (int)pPermissionType, (int)pPermissionSetting);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This method will update the privileges for a specified user.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pUserEmail"></param>
		/// <param name="pPrivileges"></param>
		public void UpdateProjectUserPermission(string pPublicProjectID, string pUserEmail,
												 ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						error = dsc.UpdateProjectUserPermission(UserToken, pUserEmail, pPublicProjectID, (int)pPermissionType, (int)pPermissionSetting);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This method will update the root privileges for a specified session.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pGroupName"></param>
		/// <param name="pPrivileges"></param>
		public void UpdateSessionPermission(string pSessionID, 
												 SessionPermissionType pPermissionType, RootPermissionSetting pPermissionSetting)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.UpdateSessionPermission(UserToken, pSessionID, (int)pPermissionType, (int)pPermissionSetting);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This method will update the root privileges for a specified project.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pGroupName"></param>
		/// <param name="pPrivileges"></param>
		public void UpdateProjectPermission(string pPublicProjectID, 
												 ProjectPermissionType pPermissionType, RootPermissionSetting pPermissionSetting)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.UpdateProjectPermission(UserToken, pPublicProjectID, (int)pPermissionType, (int)pPermissionSetting);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

        /// <summary>
        /// Gets Project Privileges based on the ProjectID
        /// </summary>
        /// <returns>List of CAttendee objects</returns>
        public MirilixCollaborationResponse GetProjectPrivileges (string pPublicProjectID)
        {
            if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
                        xml = dsc.GetProjectUserPrivileges (out error, UserToken, pPublicProjectID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
        }

		/// <summary>
		/// This method returns a serialized list of groups that the server knows about, along with privileges.
		/// used by the access control / permissions dialog.
		/// </summary>
		/// <param name="pSessionID"></param>
		/// <param name="pReturnXml"></param>
		/// <returns></returns>
		public MirilixCollaborationResponse GetGroups()
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetGroups(out error, UserToken);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		/// <summary>
		/// This method returns a serialized list of users that are attendees on the specified group.
		/// </summary>
		/// <param name="pGroupName"></param>
		/// <param name="pReturnXml"></param>
		/// <returns></returns>
		public MirilixCollaborationResponse GetSessionGroupMembers(string pPublicSessionID, string pGroupName)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetSessionGroupMembers(out error, UserToken, pPublicSessionID, pGroupName);
						return error;
					};

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		public MirilixCollaborationResponse GetGroupMembers(string pGroupName)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetGroupMembers(out error, UserToken, pGroupName);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		/// <summary>
		/// This method adds a new group to the database for the represented session.
		/// </summary>
		/// <param name="pGroupName">the name of the new group.</param>
		public void CreateGroup(string pGroupName)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.CreateGroup(UserToken, pGroupName);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This method renames a group in the database for a specified session.
		/// </summary>
		/// <param name="pGroupName">the name of the group to be renamed.</param>
		/// <param name="pGroupNewName">the new name of the group.</param>
		public void RenameGroup(string pGroupName, string pGroupNewName)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.RenameGroup(UserToken, pGroupName, pGroupNewName);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This method deletes a group from the database for the represented session.
		/// </summary>
		/// <param name="pGroupName">the name of the group to be deleted.</param>
		public void DeleteGroup(string pGroupName)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.DeleteGroup(UserToken, pGroupName);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This function adds a member to a group in the database for the represented session.
		/// </summary>
		/// <param name="pUserEmail">the email of the user to be added.</param>
		/// <param name="pGroupName">the group to add the new member to.</param>
		public void AddMemberToGroup(string pUserEmail, string pGroupName)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// The same service call adds or removes a member. True adds the user and
						// false removes the user.
						error = dsc.UpdateGroupMembership(UserToken, pGroupName, pUserEmail, true);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This function removes a member from a group in the database for the represented session.
		/// </summary>
		/// <param name="pUserEmail">the email of the user to be removed.</param>
		/// <param name="pGroupName">the group to remove the member from.</param>
		public void RemoveMemberFromGroup(string pUserEmail, string pGroupName)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.UpdateGroupMembership(UserToken, pGroupName, pUserEmail, false);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This function indicates if an user account exists for the specified email.
		/// </summary>
		/// <param name="pEmail">the email of the user.</param>
		/// <returns>true if an user account with the specified email exists</returns>
		public bool AccountExists(string pEmail)
		{
			bool ret = false;
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						ret = dsc.AccountExists(out error, UserToken, pEmail);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}

			// Stays false when no data service exists, so a missing service looks the same as a
			// missing account.
			return ret;
		}
        /// <summary>
        /// Gets Session Privileges based on the SessionID
        /// </summary>
        /// <param name="pSessionID"></param>
        /// <returns>List of CAttendee objects</returns>
        public MirilixCollaborationResponse GetSessionPrivileges (string pSessionID)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                string xml = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetSessionUserPrivileges(out error, UserToken, pSessionID);
						return error;
					};

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
                if (xml != "")
                {
                    return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
                }
            }

            return null;
        }
		#endregion

		#region Project Management

		/// <summary>
		/// This method will return a list of projects owned by the user.
		/// </summary>
		/// <returns></returns>
		public MirilixCollaborationResponse GetProjectsOwned()
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetProjectsOwned(out error, UserToken);
						return error;
					};
				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		/// <summary>
		/// This method will return a list of projects joined
		/// </summary>
		/// <returns></returns>
		public MirilixCollaborationResponse GetProjectsJoined()
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetProjectsJoined(out error, UserToken);
						return error;
					};
				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

        /// <summary>
        /// Create a new project and give the central permission full access.
        /// </summary>
        /// <param name="projectName">name for the new project</param>
        /// <returns>ID of the new project</returns>
        public string CreateProject (string pProjectName)
        {
            string projectID = string.Empty;
			if (CheckWebServiceStatus())
			{
				int error = 0;
			
				#region Wcf

                Func<IStudioDataService, int> t = 
					dsc =>
					{
						// Both steps run inside one operation. If the token is refreshed on an
						// invalid-token error, the whole lambda runs again, so the project is
						// created a second time.
						projectID = dsc.CreateProject(out error, UserToken, pProjectName, 0, true, 2);
						if (error == CErrorCodes.Success)
						{
							// Runs only when creation succeeded. The permission error then becomes
							// the operation's result, so a project can exist even when this method
							// throws.
							error = dsc.UpdateProjectPermission(UserToken, projectID, (int)ProjectPermissionType.Central,
                                (int)PermissionSetting.Full);
						}
						return error;
					};
				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}

			return projectID;
		}

        /// <summary>
        /// Create a project folder.
        /// </summary>
        /// <param name="pParentFolderID"></param>
        /// <param name="pFolderName"></param>
        /// <returns></returns>
		public int CreateProjectFolder(string pPublicProjectID, int pParentFolderID, string pFolderName)
		{
			int projectFolderID = 0;

			if (CheckWebServiceStatus())
			{
				int error = 0;
				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
                        projectFolderID = dsc.CreateProjectFolder(out error, UserToken, pPublicProjectID, pParentFolderID, pFolderName, string.Empty);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}

			return projectFolderID;
		}

        /// <summary>
        /// Download a file from a project
        /// </summary>
        /// <param name="pProjectID">name of project</param>		
        /// <param name="pProjectItemID">id of the content object to download</param>
        /// <returns>File as byte array</returns>
        public byte[] DownloadProjectFile (string pPublicProjectID, int pProjectItemID)
        {
			if (CheckWebServiceStatus())
			{
				int error = 0;
                byte[] ret = null;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						ret = dsc.DownloadProjectFile(out error, UserToken, pPublicProjectID, pProjectItemID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				return ret;
			}

			return null;
        }

        /// <summary>
        /// Download project file start
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectItemID"></param>
        /// <returns></returns>
        public string DownloadProjectFileStart(string pPublicProjectID, int pProjectItemID)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                var key = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        key = dsc.DownloadProjectFileStart(out error, UserToken, pPublicProjectID, pProjectItemID);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
                return key;
            }

			// Returns null rather than empty without a service. This differs from the session
			// download start, which returns an empty string.
			return null;
        }

        /// <summary>
        /// Download a chunk of data from a project file
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectItemID"></param>
        /// <param name="pDownloadKey"></param>
        /// <param name="pBlockSize"></param>
        /// <param name="pPosition"></param>
        /// <returns></returns>
        public byte[] DownloadProjectFileChunk(string pPublicProjectID, int pProjectItemID, string pDownloadKey, 
			int pChunkSize, ref int pPosition)
        {
			if (CheckWebServiceStatus())
			{
				int error = 0;
                byte[] blob = null;
                int position=Math.Max(pPosition,0);

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						blob = dsc.DownloadProjectFileChunk(UserToken, pPublicProjectID, pProjectItemID, 
                            pDownloadKey, pChunkSize, ref position, out error);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

                // The position is written back only after success. On an error the caller's
                // position is left unchanged.
                pPosition = position;
				return blob;
			}

			return null;
        }

        /// <summary>
        /// Download project file finalize
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectItemID"></param>
        /// <param name="pDownloadKey"></param>
        public void DownloadProjectFileFinalize(string pPublicProjectID, int pProjectItemID, string pDownloadKey)
        {
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						error = dsc.DownloadProjectFileFinalize(UserToken, pPublicProjectID, pProjectItemID, pDownloadKey);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
        }

        /// <summary>
        /// Upload a file to a project
        /// </summary>
        /// <param name="pProjectName"></param>
        /// <param name="pFolderId"></param>
        /// <param name="pFileContents"></param>
        /// <param name="pFileName"></param>
        /// <param name="pCRC"></param>
        /// <param name="pFileReturnXml"></param>
        /// <returns></returns>
        public int UploadProjectFile (string pPublicProjectID, int pFolderId, byte[] pFileContents, string pFileName, int pCRC)
        {
            int projectFileID = -1;
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
                        projectFileID = dsc.UploadProjectFile(out error, UserToken, pPublicProjectID, pFolderId, pFileContents, 
							pFileName, pCRC, string.Empty);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}

			return projectFileID;
        }

        /// <summary>
        /// Upload a project file start
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pFolderId"></param>
        /// <param name="pFileName"></param>
        /// <param name="pCRC"></param>
        /// <returns></returns>
        public string UploadProjectFileStart(string pPublicProjectID, int pFolderId, string pFileName, int pCRC)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                var key = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        key = dsc.UploadProjectFileStart(out error , UserToken, pPublicProjectID, pFolderId, pFileName, pCRC,
                            String.Empty);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
                return key;
            }

			return null;
        }

        /// <summary>
        /// Uploads a chunks of bytes to the app server.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public int UploadProjectFileChunk(string pPublicProjectID, string pUploadKey, byte[] pBlob)
        {
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
                        // Note the order: the blob comes before the key in the service call,
                        // although this method takes them in the opposite order.
                        error = dsc.UploadProjectFileChunk(UserToken, pPublicProjectID,pBlob, pUploadKey);
						return error;
					};

				#endregion

				ProcessRequest(t);


				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return error;
			}

			return -1;
        }

        /// <summary>
        /// If a file is non-segmented this is similar the onward pass.
        /// This is called after the last segment is uploaded.  At this
        /// point, the document will be opened and checked for validity.
        /// If all is well, the document will be added to the project and added to 
        /// the database.  Otherwise, this method will return error.  After the document
        /// has been sucessfully added to the database and project, this method will return
        /// the document id.  The segmented upload methods come as a result of firewall issues.
        /// </summary>
        /// <param name="pProjectName">the project name associated with the request.</param>
        /// <param name="pKey">the segmented key associated with your uploaded file.</param>
        /// <returns></returns>
		public int UploadProjectFileFinalize(string pPublicProjectID, string pUploadKey)
        {
			if (CheckWebServiceStatus())
			{
				int error = 0;
                int projectFileID = -1;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						projectFileID = dsc.UploadProjectFileFinalize(out error, UserToken, pPublicProjectID, pUploadKey);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return projectFileID;
			}

			return -1;
        }

        /// <summary>
        /// Aborts uploading a file
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pUploadKey"></param>
        /// <returns></returns>
        public void UploadProjectFileCancel(string pPublicProjectID, string pUploadKey)
        {
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
                        error = dsc.UploadProjectFileCancel(UserToken, pPublicProjectID, pUploadKey);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
        }

        /// <summary>
        /// This method will return an xml serialized list of CProjectFile objects if any are found given the project id and project folder id.
        /// </summary>
        /// <param name="pProjectID">the project id.</param>
        /// <param name="pProjectFolderID">the project folder id.</param>
        /// <param name="projectContentReturnXml">a serialized xml list of CProjectFile objects.</param>
        /// <param name="errorCode">an error code depicting the result of the operation.</param>
		public MirilixCollaborationResponse GetProjectItems(string pPublicProjectID, int pProjectFolderID, bool recursive)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.ListProjectFolderContents(out error, UserToken, pPublicProjectID, pProjectFolderID, recursive);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

        /// <summary>
        /// Gets a list of project items
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pParentFolderID"></param>
        /// <param name="pLevel"></param>
        /// <returns></returns>
		public MirilixCollaborationResponse GetAllProjectItems(string pPublicProjectID, int pProjectFolderID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// Always recursive. GetProjectItems lets the caller choose.
						xml = dsc.ListProjectFolderContents(out error, UserToken, pPublicProjectID, pProjectFolderID, true);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

        /// <summary>
        /// Get a project's info
        /// </summary>
        /// <param name="projectName">name of the project</param>
        /// <param name="projectReturnXml">XML string with project info</param>
        /// <param name="errorCode">Is this neccessary?</param>
		public MirilixCollaborationResponse GetProjectInfo(string pPublicProjectID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetProjectInfo(out error, UserToken, pPublicProjectID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

        /// <summary>
        /// Get info about an account
        /// </summary>
		public MirilixCollaborationResponse GetAccountInfo()
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetAccountInfo(out error, UserToken);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

        /// <summary>
        /// Get current stats about a project
        /// </summary>
        /// <param name="pPublicProjectID">name of the project</param>
        /// <returns></returns>
		public MirilixCollaborationResponse GetProjectStatistics(string pPublicProjectID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetProjectStatistics(out error, UserToken, pPublicProjectID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

        /// <summary>
        /// Get info about a project file
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectFileID"></param>
        /// <returns></returns>
		public MirilixCollaborationResponse GetProjectItemInfo(string pPublicProjectID, int pProjectFileID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetProjectItemInfo(out error, UserToken, pPublicProjectID, pProjectFileID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

        /// <summary>
        /// Rename a file or folder within a project
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectFileID"></param>
        /// <param name="pFileName"></param>
        public void RenameProjectItem(string pPublicProjectID, int pItemID, string pName)
        {
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
                        error = dsc.RenameProjectItem(UserToken, pPublicProjectID, pItemID, pName);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
        }

        /// <summary>
        /// Checks out the specified project file
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectFileID"></param>
        public void CheckOutProjectItem(string pPublicProjectID, int pItemID)
        {
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
                        error = dsc.CheckoutProjectItem(UserToken, pPublicProjectID, pItemID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
        }

        /// <summary>
        /// Checks in the specified project file
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectFileID"></param>
        /// <param name="pBlob"></param>
        /// <param name="pCRC"></param>
        /// <param name="pComment"></param>
        public void CheckInProjectItem(string pPublicProjectID, int pItemID, byte[] pBlob, int pCRC, string pComment)
        {
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						error = dsc.CheckinProjectItem(UserToken, pPublicProjectID, pItemID, pBlob, pCRC, pComment);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
        }

        /// <summary>
        /// Begin check-in project file
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectItemID"></param>
        /// <param name="pCRC"></param>
        /// <param name="pComment"></param>
        /// <returns></returns>
        public string CheckInProjectItemStart(string pPublicProjectID, int pProjectItemID, int pCRC, string pComment)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                var key = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        key = dsc.CheckinProjectItemStart(out error, UserToken, pPublicProjectID, pProjectItemID, pCRC, pComment);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }

                return key;
            }

            return null;
        }

        /// <summary>
        /// Upload check-in project file chunk
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectItemID"></param>
        /// <param name="pUploadKey"></param>
        /// <param name="pBlob"></param>
        /// <returns></returns>
        public int CheckInProjectItemChunk(string pPublicProjectID, int pProjectItemID, string pUploadKey, byte[] pBlob)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        error = dsc.CheckinProjectItemChunk(UserToken, pPublicProjectID, pProjectItemID, pBlob, pUploadKey);
                        return error;
                    };

                #endregion

                ProcessRequest(t);


                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }

                return error;
            }

            return -1;
        }

        /// <summary>
        /// Check in project file finalize
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pProjectItemID"></param>
        /// <param name="pUploadKey"></param>
        public void CheckInProjectItemFinalize(string pPublicProjectID, int pProjectItemID, string pUploadKey)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        error = dsc.CheckinProjectItemFinalize(UserToken, pPublicProjectID, pProjectItemID, pUploadKey);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
            }
        }

        /// <summary>
        /// Aborts uploading a file
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pUploadKey"></param>
        /// <returns></returns>
        public void CheckInProjectItemCancel(string pPublicProjectID, int pProjectItemID, string pUploadKey)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        error = dsc.CheckinProjectItemCancel(UserToken, pPublicProjectID, pProjectItemID, pUploadKey);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
            }
        }

		/// <summary>
		/// This method undoes the check out of a project item.
		/// </summary>
		/// <param name="pPublicProjectID">Project Id.</param>
		/// <param name="pProjectItemID">Project item id.</param>
		public void UndoCheckOut(string pPublicProjectID, int pProjectItemID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.UndoProjectItemCheckout(UserToken, pPublicProjectID, pProjectItemID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Initiates S3 Upload of session document and returns the S3 Access Key, Policy, Signature,
		/// Bucket Name, and File's Key
		/// </summary>
		/// <param name="pPublicSessionID"></param>
		/// <param name="pFileName"></param>
		/// <param name="pCRC"></param>
		/// <param name="pSize"></param>
		/// <returns></returns>
		public MirilixCollaborationResponse BeginS3AddSessionDocument(string pPublicSessionID, string pFileName, 
			string pSource, long pSize, int pCRC)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
                        xml = dsc.BeginS3AddSessionDocument(out error, UserToken, pPublicSessionID, 
							pFileName, pSource, pSize, pCRC);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		/// <summary>
		/// Initiates S3 Upload of project file and returns the S3 Access Key, Policy, Signature,
		/// Bucket Name, and File's Key
		/// </summary>
		/// <param name="pPublicProjectID"></param>
		/// <param name="pFileName"></param>
		/// <param name="pCRC"></param>
		/// <param name="pSize"></param>
		/// <returns></returns>
		public MirilixCollaborationResponse BeginS3AddProjectFile(string pPublicProjectID, int pParentFolder, 
			string pFileName, int pCRC, long pSize)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;
				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
                        xml = dsc.BeginS3AddProjectFile(out error, UserToken, pPublicProjectID, pParentFolder, pFileName, 
							pCRC, pSize);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		/// <summary>
		/// Initiates S3 Check-In of project file and returns the S3 Access Key, Policy, Signature,
		/// Bucket Name, and File's Key
		/// </summary>
		/// <param name="pPublicProjectID"></param>
		/// <param name="pFileID"></param>
		/// <returns></returns>
		public MirilixCollaborationResponse BeginS3CheckinProjectFile (string pPublicProjectID, int pFileID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						xml = dsc.BeginS3CheckinProjectFile(out error, UserToken, pPublicProjectID, pFileID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

        /// <summary>
        /// Initiates S3 Check-In of project file from a session and returns the S3 Access Key, Policy, Signature,
        /// Bucket Name, and File's Key
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pFileID"></param>
        /// <returns></returns>
        public MirilixCollaborationResponse BeginS3CheckingProjectFileFromSession(string pPublicProjectID, int pFileID)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                string xml = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        xml = dsc.BeginS3CheckinProjectFileFromSession(out error, UserToken, pPublicProjectID, pFileID);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
                if (xml != "")
                {
                    return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
                }
            }

            return null;
        }

		/// <summary>
		/// Confirms S3 Check-In of the document in project.
		/// </summary>
		/// <param name="pPublicProjectID"></param>
		/// <param name="pFileName"></param>
		/// <param name="pCRC"></param>
		/// <param name="pSize"></param>
		public void ConfirmS3CheckinProjectFile (string pPublicProjectID, int pFileID, int pCRC, long pSize, string pComment)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						error = dsc.ConfirmS3CheckinProjectFile(UserToken, pPublicProjectID, pFileID, 
							pCRC, pSize, pComment);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

        /// <summary>
        /// Confirms S3 Check-In of the document in project.
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pFileName"></param>
        /// <param name="pCRC"></param>
        /// <param name="pSize"></param>
        public void ConfirmS3CheckinProjectFileFromSession(string pPublicProjectID, int pFileID, int pCRC, long pSize, string pComment)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        error = dsc.ConfirmS3CheckinProjectFileFromSession(UserToken, pPublicProjectID, pFileID,
                            pCRC, pSize, pComment);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
            }
        }

		/// <summary>
		/// Aborts S3 Check-In of the document in project.
		/// </summary>
		/// <param name="pPublicProjectID"></param>
		/// <param name="pMarkupID"></param>
		public void AbortS3CheckinProjectFile(string pPublicProjectID, int pProjectItemID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.AbortS3CheckinProjectFile(UserToken, pPublicProjectID, pProjectItemID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Aborts S3 Check-In of the document in project.
		/// </summary>
		/// <param name="pPublicProjectID"></param>
		/// <param name="pMarkupID"></param>
		public void AbortS3CheckinProjectFileFromSession(string pPublicProjectID, int pProjectItemID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.AbortS3CheckinProjectFileFromSession(UserToken, pPublicProjectID, pProjectItemID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}
		/// <summary>
		/// This method joins the specified project
		/// </summary>
		/// <param name="projectID"></param>
		public void Join(string pPublicProjectID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.JoinProject(UserToken, pPublicProjectID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Confirms S3 Upload of the session document.
		/// </summary>
		/// <param name="pPublicSessionID"></param>
		/// <param name="pDocumentID"></param>
		public void ConfirmS3AddSessionDocument(string pPublicSessionID, int pDocumentID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.ConfirmS3AddSessionDocument(UserToken, pPublicSessionID, pDocumentID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Confirms S3 Upload of the project file.
		/// </summary>
		/// <param name="pPublicSessionID"></param>
		/// <param name="pDocumentID"></param>
		public void ConfirmS3AddProjectFile(string pPublicProjectID, int pFileID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.ConfirmS3AddProjectFile(UserToken, pPublicProjectID, pFileID, string.Empty);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Aborts S3 Upload of the session document.
		/// </summary>
		/// <param name="pPublicSessionID"></param>
		/// <param name="pDocumentID"></param>
		public void AbortS3SessionDocument(string pPublicSessionID, int pDocumentID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.AbortS3AddSessionDocument(UserToken, pPublicSessionID, pDocumentID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Aborts S3 Upload of the project file.
		/// </summary>
		/// <param name="pPublicSessionID"></param>
		/// <param name="pDocumentID"></param>
		public void AbortS3AddProjectFile(string pPublicProjectID, int pFileID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.AbortS3AddProjectFile(UserToken, pPublicProjectID, pFileID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Download project file from S3 via an Access Key, Policy, Signature provided.
		/// </summary>
		/// <param name="pPublicProjectID"></param>
		/// <param name="pFileID"></param>
		/// <returns></returns>
		public MirilixCollaborationResponse DownloadS3ProjectFile(string pPublicProjectID, int pFileID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;
				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.DownloadS3ProjectFile(out error, UserToken, pPublicProjectID, pFileID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		/// <summary>
		/// Download session document from S3 via an Access Key, Policy, Signature provided.
		/// </summary>
		/// <param name="pPublicProjectID"></param>
		/// <param name="pFileID"></param>
		/// <returns></returns>
		public MirilixCollaborationResponse DownloadS3SessionDocument(string pSessionID, int pDocumentID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.DownloadS3SessionDocument(out error, UserToken, pSessionID, pDocumentID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

        /// <summary>
        /// Returns an xml string listing all the former check-ins for a project file.
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pFileID"></param>
        /// <returns></returns>
		public MirilixCollaborationResponse GetProjectItemHistory(string pPublicProjectID, int pFileID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetProjectItemHistory(out error, UserToken, pPublicProjectID, pFileID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

        /// <summary>
        /// Delete a project item
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <param name="pFileID"></param>
        public void DeleteProjectItem(string pPublicProjectID, int pFileID)
        {
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
                        error = dsc.DeleteProjectItem(UserToken, pPublicProjectID, pFileID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
        }

        /// <summary>
        /// Link a session to a project
        /// </summary>
        /// <param name="pPublicSessionID"></param>
        /// <param name="pPublicProjectID"></param>
        public void LinkSessionToProject(string pPublicSessionID, string pPublicProjectID)
        {
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.LinkSessionToProject(UserToken, pPublicSessionID, pPublicProjectID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}

		}

        /// <summary>
        /// Get sessions linked to a project
        /// </summary>
        /// <param name="pPublicProjectID"></param>
        /// <returns></returns>
		public MirilixCollaborationResponse GetProjectSessions(string pPublicProjectID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetProjectSessions(out error, UserToken, pPublicProjectID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		public MirilixCollaborationResponse CheckoutProjectFileToSession(string pPublicProjectID, int pPublicProjectItemID, string pPublicSessionID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.CheckoutProjectFileToSession(out error, UserToken, pPublicProjectID, pPublicProjectItemID, pPublicSessionID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}


        public MirilixCollaborationResponse GetSessionDocumentInfo(string pPublicSessionID, int pDocumentID)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                string xml = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        xml = dsc.GetSessionDocumentInfo(out error, UserToken, pPublicSessionID, pDocumentID);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
                if (xml != "")
                {
                    return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
                }
            }

            return null;
        }

        public int GetProjectItemIDFromPath(string pPublicProjectID, string pProjectPath)
        {
            int projectItemId = -1;

            if (CheckWebServiceStatus())
            {
                int error = 0;

                // Normalizes to exactly one leading slash. For example, "a/b" becomes "/a/b" and
                // "//a/b" becomes "/a/b". A null path throws here, before any request is made.
                string path = pProjectPath.TrimStart('/');
                path = string.Format("/{0}", path);

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        projectItemId = dsc.GetProjectItemIDFromPath(out error, UserToken, pPublicProjectID, path);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
            }

            // Stays -1 when no data service exists.
            return projectItemId;
        }

		public void RenameProject(string pPublicProjectID, string pNewName)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.RenameProject(UserToken, pPublicProjectID, pNewName);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This method indicates if a project with the specified <c>pStudioID</c> exists.
		/// </summary>
		/// <param name="pStudioID">the value of the public project ID to search for.</param>
		/// <returns><c>true</c> if the specified public project ID exists; otherwise, <c>false</c>.</returns>
		public bool IsProject(string pStudioID)
		{
			bool ret = false;
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						ret = dsc.ProjectExists(out error, UserToken, pStudioID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
			return ret;
		}

		/// <summary>
		/// This method indicates if a session with the specified pStudioID exists.
		/// </summary>
		/// <param name="pStudioID">the value of the session public ID to search for.</param>
		/// <returns>true if the specified public session ID exists in the database.</returns>
		public bool IsSession(string pStudioID)
		{
			bool ret = false;
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						ret = dsc.SessionExists(out error, UserToken, pStudioID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
			return ret;
		}

		/// <summary>
		///This method retrieves the user access settings of a project.
		/// </summary>
		/// <param name="pPublicProjectID"></param>
		/// <returns></returns>
		public MirilixCollaborationResponse GetProjectUserAccessSettings(string pPublicProjectID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetProjectUserAccessSettings(out error, UserToken, pPublicProjectID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}


		/// <summary>
		/// This method will send a message to server about adding/updating a userAccessID to the db. 
		/// </summary>
		/// <param name="pUserEmail">String that contains email address of user the request is about.</param>
		/// <param name="pStatus">Integer that indicates wether user should be added or updated.</param>
        /// <param name="pPublicProjectID"></param>
		public void UpdateUserAccess(string pPublicProjectID, string pUserEmail, int pStatus)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.UpdateProjectUserAccess(UserToken, pUserEmail, pPublicProjectID, pStatus);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		public void UpdateProjectSettings(string pPublicProjectID, int pAccessControlMode, bool pNotifications)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				#region Wcf
				Func<IStudioDataService, int> t =
                    dsc =>
					{
						error = dsc.UpdateProjectSettings(UserToken, pPublicProjectID, pAccessControlMode, pNotifications);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This method sends a project invite to the specified email.
		/// </summary>
		/// <param name="pInviteeEmail">the email to send the invite to.</param>
		/// <param name="pInviteMessage">the message to use in the invite.</param>
		public void InviteToProject(string pPublicProjectID, string pInviteeEmail, string pInviteMessage)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.InviteToProject(UserToken, pPublicProjectID, pInviteeEmail, pInviteMessage);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}


		/// <summary>
		/// Move a folder within a project
		/// </summary>
		/// <param name="pPublicProjectID">ID of the project containing the folders</param>
		/// <param name="pFromProjectItemID">ID of the folder to move</param>
		/// <param name="pToProjectItemID">ID of the folder it will be moved into</param>
		/// <param name="pNewName">for renaming while moving</param>
		public void MoveProjectSubtree(string pPublicProjectID, int pFromProjectItemID, 
			int pToProjectItemID, string pNewName)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.MoveProjectSubtree(UserToken, pPublicProjectID, pFromProjectItemID, 
							pToProjectItemID, pNewName);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Copy a file within a project into a new folder, and optionally rename it
		/// </summary>
		/// <param name="pPublicProjectID">ID of the project containing the file</param>
		/// <param name="pProjectFileID">ID of the file to copy</param>
		/// <param name="pProjectFolderID">ID of the folder to copy it into</param>
		/// <param name="pNewFileName">New name, or empty string to keep the old one</param>
		/// <returns>ID of the new file or -1 on error</returns>
		public int CopyProjectFile(string pPublicProjectID, int pProjectFileID, int pProjectFolderID, string pNewFileName)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				int id = -1;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						id = dsc.CopyProjectFile(out error, UserToken, pPublicProjectID, pProjectFileID, pProjectFolderID, pNewFileName);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return id;
			}
			return -1;

		}


		#region 3D


		// Upload a 3D view for a document
		public int Upload3DView(string pPublicSessionID, int pDocumentID, int pAnnotationXRef, int pPageIndex, string pViewName, byte[] pBlob)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				int id = -1;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						id = dsc.Upload3DView(out error, UserToken, pPublicSessionID, pDocumentID, pAnnotationXRef, pPageIndex, pViewName, pBlob);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return id;
			}

			return -1;
		}

		public string Upload3DViewStart(string pPublicSessionID, int pDocumentID, int pAnnotationXRef, int pPageIndex, string pViewName)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string key=string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						key = dsc.Upload3DViewStart(out error, UserToken, pPublicSessionID, pDocumentID, pAnnotationXRef, pPageIndex, pViewName);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return key;
			}

			return null;
		}

		public int Upload3DViewChunk(string pPublicSessionID, string pUploadKey, byte[] pBlob)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.Upload3DViewChunk(UserToken, pPublicSessionID, pBlob, pUploadKey);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return error;
			}

			return -1;
		}

		public int Upload3DViewFinalize(string pPublicSessionID, string pUploadKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				int viewID = -1;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						viewID = dsc.Upload3DViewFinalize(out error, UserToken, pPublicSessionID, pUploadKey);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return viewID;
			}

			return -1;
		}

		public void Upload3DViewCancel(string pPublicSessionID, string pUploadKey)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.Upload3DViewCancel(UserToken, pPublicSessionID, pUploadKey);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		// Download a 3D view ID

        public byte[] Download3DView(string pPublicSessionID, int pViewID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
                byte[] blob = null;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						blob = dsc.Download3DView(out error, UserToken, pPublicSessionID, pViewID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return blob;
			}

			return null;
		}

        public string Download3DViewStart(string pPublicSessionID, int pDocumentID, int pViewID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
                string key = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						// pDocumentID is not sent. Only the session and view IDs identify the
						// view.
						key = dsc.Download3DViewStart(out error, UserToken, pPublicSessionID, pViewID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return key;
			}

			return null;
		}

        public byte[] Download3DViewChunk(string pPublicSessionID, int pViewID, string pDownloadKey, 
			int pChunkSize, ref int pPosition)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
                byte[] blob = null;
                int position = Math.Max(pPosition, 0);

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						blob = dsc.Download3DViewChunk(UserToken, pPublicSessionID, pViewID, pDownloadKey, 
							 pChunkSize, ref position, out error);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

                // The position is written back only after a successful chunk.
                pPosition = position;

				return blob;
			}

			return null;
		}

        public void Download3DViewFinalize(string pPublicSessionID, int pViewID, string pDownloadKey)
        {
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.Download3DViewFinalize(UserToken, pPublicSessionID, pViewID, pDownloadKey);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
        }

        public MirilixCollaborationResponse GetDocument3DViews(string pPublicSessionID, int pDocumentID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string xml = string.Empty;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						xml = dsc.GetDocument3DViews(out error, UserToken, pPublicSessionID, pDocumentID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}
		#endregion

		/// <summary>
		/// Projcet delete
		/// </summary>
		/// <param name="pPublicProjectID"></param>
		/// <returns></returns>
		public void DeleteProject(string pPublicProjectID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.DeleteProject(UserToken, pPublicProjectID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// This method returns a cleansed version of the pPublicID if it exists.
		/// </summary>
		/// <param name="pPublicID">the id to cleanse.</param>
		/// <returns>A cleansed version of the pPublicID if it exists; otherwise empty string.</returns>
		public string CleansePublicID(string pPublicID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string cleansedID = string.Empty;
				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						cleansedID = dsc.CleansePublicID(out error, UserToken, pPublicID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
				// Null without a service and empty if the service returns nothing, so callers
				// should treat both as "not found".
				return cleansedID;
			}

			return null;
		}

		/// <summary>
		/// Never throws. It returns null when offline or on any failure, so it can be called while
		/// building another exception.
		/// </summary>
		public string GetErrorMessage(int pErrorCode)
		{
			string responseMessage = null;

			if (CheckWebServiceStatus())
			{
				int error = 0;
				try
				{
					// Uses the shared service directly. Reading UserToken here may trigger a login
					// attempt.
					responseMessage = studioDataService.GetErrorMessage(out error, UserToken, pErrorCode);
				}
				catch (Exception)
				{
					responseMessage = null;
				}
			}

			return responseMessage;

		}


		public MirilixCollaborationResponse DownloadS3ProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                string xml = string.Empty;
                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        xml = dsc.DownloadS3ProjectFileVersion(out error, UserToken, pPublicProjectID, pProjectItemID, pRevisionID);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
                if (xml != "")
                {
                    return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
                }
            }

            return null;

        }

		/// <summary>
		/// Forget an individual session.
		/// </summary>
		/// <param name="pPublicSessionID"></param>
		/// <returns></returns>
		public void ForgetSession(string pPublicSessionID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.ForgetSession(UserToken, pPublicSessionID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Forget an individual project.
		/// </summary>
		/// <param name="pPublicSessionID"></param>
		/// <returns></returns>
		public void ForgetProject(string pPublicProjectID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.ForgetProject(UserToken, pPublicProjectID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// revert a project file to a known revision
		/// </summary>
		/// <param name="pPublicProjectID"></param>
		/// <param name="pProjectItemID"></param>
		/// <param name="pRevisionID"></param>
		/// <returns></returns>
		public int RestoreProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				int newRevisionID = -1;
				#region Wcf
				Func<IStudioDataService, int> t =
					dsc =>
					{
						newRevisionID = dsc.RestoreProjectFileVersion(out error, UserToken, pPublicProjectID, pProjectItemID, pRevisionID);
						return error;
					};

				#endregion

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return newRevisionID;
			}

			return -1;
		}

        public MirilixCollaborationResponse GetSessionDocumentsNew(string pPublicSessionID)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                string xml = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        // The same service call as GetSessionDocuments, but the reply is
                        // deserialized and any code other than success throws.
                        xml = dsc.GetSessionDocuments(out error, UserToken, pPublicSessionID);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
                if (xml != "")
                {
                    return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
                }
            }

            return null;
        }

        public MirilixCollaborationResponse GetDocumentMarkupsNew(int pSessionDocumentID)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                string xml = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        xml = dsc.GetDocumentMarkups(out error, UserToken, pSessionDocumentID);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
                if (xml != "")
                {
                    return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
                }
            }

            return null;
        }

        public MirilixCollaborationResponse GetMarkupResourcesNew(int pMarkupID)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                string xml = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        xml = dsc.GetMarkupResources(out error, UserToken, pMarkupID);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
                if (xml != "")
                {
                    return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
                }
            }

            return null;
        }

        public MirilixCollaborationResponse GetDocumentSequencesNew(int pDocumentID)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;
                string xml = string.Empty;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        xml = dsc.GetDocumentSequences(out error, UserToken, pDocumentID);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
                if (xml != "")
                {
                    return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
                }
            }

            return null;
        }

        public void FinalizeRollback(string pSessionID)
        {
            if (CheckWebServiceStatus())
            {
                int error = 0;

                #region Wcf
                Func<IStudioDataService, int> t =
                    dsc =>
                    {
                        // The rollback error code is checked here, and any code other than success
                        // throws.
                        error = dsc.FinalizeRollback(UserToken, pSessionID);
                        return error;
                    };

                #endregion

                ProcessRequest(t);

                if (error != CErrorCodes.Success)
                {
                    throw new StudioException(error);
                }
            }
        }

		#endregion

		#region Session Services

		/// <summary>
		/// One page of a session document's markups as XML, from the markup after pFromID; a null
		/// pCount leaves the page size to the service.
		/// </summary>
		public string DownloadMarkupPage(string pSessionID, int pDocumentID, int pFromID, int? pCount)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				string data = null;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						data = dsc.DownloadMarkupPage(out error, UserToken, pSessionID, pDocumentID, pFromID, pCount);
						return error;
					};

				ProcessRequest(t);

				return data;
			}

			return null;
		}

		/// <summary>
		/// Invites the comma separated emails to the session with the given message.
		/// </summary>
		public void InviteToSession(string pPublicSessionID, string pEmailList, string pInviteMessage)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.InviteToSession(UserToken, pPublicSessionID, pEmailList, pInviteMessage);
						return error;
					};

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		public void DismissAlert(int[] alertIDs)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.DismissAlert(UserToken, alertIDs);
						return error;
					};

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		public void MarkAlertRead(int[] alertIDs)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.MarkAlertRead(UserToken, alertIDs);
						return error;
					};

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		public void MarkAlertUnread(int[] alertIDs)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.MarkAlertUnread(UserToken, alertIDs);
						return error;
					};

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// The signed-in user's alerts, or null when no data service exists.
		/// </summary>
		public AlertResponse[] GetAlerts()
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				AlertResponse[] alerts = null;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						alerts = dsc.GetAlerts(out error, UserToken);
						return error;
					};

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return alerts;
			}

			return null;
		}

		/// <summary>
		/// Creates a session; the two flags are sent as 1 or 0 and a null pPermissions as null.
		/// </summary>
		public Mirilix.Studio.Data.SessionData CreateSession(string pSessionName, bool pEmailNotifications, bool pRestrictAttendees, int pVersion, int? pPermissions)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				Mirilix.Studio.Data.SessionData sessionData = null;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						sessionData = dsc.CreateSession(out error, UserToken, pSessionName, pEmailNotifications ? 1 : 0, pRestrictAttendees ? 1 : 0, pVersion, pPermissions);
						return error;
					};

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return sessionData;
			}

			return null;
		}

		public Mirilix.Studio.Data.SessionData UpdateSession(string pPublicSessionId, string sessionName, bool? restrictAttendees, bool? emailNotifications, int? v1Permissions)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;
				Mirilix.Studio.Data.SessionData sessionData = null;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						sessionData = dsc.UpdateSession(out error, UserToken, pPublicSessionId, sessionName, restrictAttendees, emailNotifications, v1Permissions);
						return error;
					};

				ProcessRequest(t);

				if (error != CErrorCodes.Success)
				{
					throw new StudioException(error);
				}

				return sessionData;
			}

			return null;
		}

		/// <summary>
		/// The session calls below return the service's error code, and the offline code when no
		/// data service exists.
		/// </summary>
		public int ExitSession(string pSessionPublicID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.ExitSession(UserToken, pSessionPublicID);
						return error;
					};

				ProcessRequest(t);

				return error;
			}

			return CErrorCodes.ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE;
		}

		public int UpdateAttendeeAccess(string pPublicSessionId, string pAttendeeEmail, int? pAttendeeUserId, int pAttendeeAccess)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.UpdateAttendeeAccess(UserToken, pPublicSessionId, pAttendeeEmail, pAttendeeUserId, pAttendeeAccess);
						return error;
					};

				ProcessRequest(t);

				return error;
			}

			return CErrorCodes.ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE;
		}

		public int FinalizeSession(string pSessionPublicID)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.FinalizeSession(UserToken, pSessionPublicID);
						return error;
					};

				ProcessRequest(t);

				return error;
			}

			return CErrorCodes.ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE;
		}

		public int SetStatus(string pPublicSessionID, string statusMessage)
		{
			if (CheckWebServiceStatus())
			{
				int error = 0;

				Func<IStudioDataService, int> t =
					dsc =>
					{
						error = dsc.SetStatus(UserToken, pPublicSessionID, statusMessage);
						return error;
					};

				ProcessRequest(t);

				return error;
			}

			return CErrorCodes.ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE;
		}
		#endregion
    }
}
