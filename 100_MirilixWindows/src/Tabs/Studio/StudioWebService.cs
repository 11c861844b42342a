namespace Mirilix.Windows.Tabs.Studio
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.ServiceModel;
    using System.Text;
	using Mirilix.Core.PDF.Markup;
	using Mirilix.Core.PDF.Markup.Resources;
	using Mirilix.Core.Utilities.Collaboration;
	using DradeZa.Markups;
	using DradeZa.Util;
	using Mirilix.Studio.Client;
	using Mirilix.Studio.Client.StudioServiceReference;
	using Mirilix.Windows.Properties;
	using Mirilix.Studio.Data.ResponseObjects;
	using Mirilix.Windows.Tabs.Studio.Sessions;

	// A wrapper class to allow reestablishing connections to the service
	public class StudioWebService : IStudioWebService
	{
		#region Properties and Events

		/// <summary>
		/// Raised from ExecuteAction just before it throws DisconnectedException for an unreachable
		/// endpoint or a general communication failure, with the original exception in the event
		/// args; cancelled or aborted requests end quietly and do not raise it.
		/// </summary>
		public event EventHandler<DisconnectedEventArgs> DisconnectedEvent;

		/// <summary>
		/// Shared client, null until GoOffline, GoOnline or SetupOnlineMode runs; CheckConnection
		/// only tests it for null, and UserToken, Login, GetStudioConfiguration, GetErrorMessage
		/// and IsFeatureSupported call it directly, whereas ExecuteAction never uses it and works
		/// on a fresh client instead.
		/// </summary>
		protected IStudioDataService m_oDataServiceClient;

		// We want to track all of the service clients we have open so we can close them immediately when we abort
		private readonly List<IStudioDataService> m_lServiceClients;

		/// <summary>
		/// User agent from the last GoOnline or SetupOnlineMode call, reused by GetNewDataService
		/// so that each per-call client is built with the same agent as the shared one; offline
		/// mode never reads it.
		/// </summary>
		private string m_sLastUserAgent;
		/// <summary>
		/// Binding built by SetupOnlineMode; ClientFactory is not given it, so it reaches only the
		/// shared client built there and none of the per-call clients.
		/// </summary>
		private WSHttpBinding m_oBinding;
		/// <summary>
		/// Cached token passed to the service by nearly every wrapper; null or empty makes the
		/// UserToken getter fetch a new one on its next read, and ExecuteAction overwrites it after
		/// a 12011 refresh.
		/// </summary>
		private string m_sUserToken;

		/// <summary>
		/// Backing field for EventPublisher; once filled, by the setter or by the getter's
		/// fallback, it is never replaced.
		/// </summary>
		private IStudioEventPublisher m_oEventPublisher;

		/// <summary>
		/// Lazily obtained token: the getter contacts the service only when the cache is null or
		/// empty, and every lambda below reads this property at the moment the call runs, so a
		/// refresh made inside ExecuteAction is picked up by the retried call.
		/// </summary>
		public string UserToken
		{
			get
			{
				try
				{
					// A cached non-empty token is returned as is, without checking it against the
					// service.
					if(string.IsNullOrEmpty(m_sUserToken))
					{
						// Without a shared client there is nothing to ask, so the cache is cleared
						// and the getter returns null.
						if(CheckConnection())
						{
							int error = 0;
							// Uses the stored credentials on the shared client rather than a
							// per-call one, so this request gets none of ExecuteAction's retry and
							// disconnect handling and is not tracked for Abort.
							m_sUserToken = m_oDataServiceClient.GetUserToken(out error, m_oCredsProvider.UserName, m_oCredsProvider.TempPassword);
							// A nonzero code is logged with the current stack trace, but whatever
							// value the service returned is still cached and returned.
							if(error != 0)
							{
								PDFUtil.Report.Err(string.Format("StudioWebService Error Code = {0}", error));
								PDFUtil.Report.Err(Environment.StackTrace);
							}
						}
						else
						{
							m_sUserToken = null;
						}
					}

					return m_sUserToken;
				}
				catch(Exception ex)
				{
					// Any failure, for example a communication error from the shared client, is
					// logged and yields null, leaving the cache empty so the next read tries
					// again.
					PDFUtil.Report.Err(ex.ToString());
					m_sUserToken = null;
					return m_sUserToken;
				}
			}
			// Setting stores the value without contacting the service; Login and the 12011 branch
			// of ExecuteAction store fresh tokens this way, and assigning null or empty makes the
			// next read fetch again.
			set { m_sUserToken = value; }
		}

		/// <summary>
		/// Defaults to StudioEventPublisher.Instance on first read; RenameGroup and DeleteGroup
		/// publish through it after the service reports success.
		/// </summary>
		public IStudioEventPublisher EventPublisher
		{
			get {
				if(m_oEventPublisher == null)
				{
					m_oEventPublisher = StudioEventPublisher.Instance;
				}
				return m_oEventPublisher;
			}
			set
			{
				// Null is rejected with ArgumentNullException, so a successful set always leaves a
				// publisher in place.
				if(value == null)
				{
					throw new ArgumentNullException();
				}
				// A publisher can be injected only once and only before anything reads
				// EventPublisher, because the getter's fallback fills the field and after that
				// this setter throws InvalidOperationException.
				if(m_oEventPublisher != null)
				{
					throw new InvalidOperationException();
				}
				else
				{
					m_oEventPublisher = value;
				}
			}
		}

		/// <summary>
		/// Source of UserName and TempPassword for every token request, and handed to each client,
		/// decorator and cache adapter; it is read at each use, so a change in the provider applies
		/// to the next token fetch.
		/// </summary>
		private readonly ICredentialsProvider m_oCredsProvider;

		/// <summary>
		/// Chooses between a cache adapter and a live client in GetNewDataService; GoOffline sets
		/// it, and GoOnline and SetupOnlineMode clear it.
		/// </summary>
		private bool m_isOffline = false;

		private AuthenticationMode m_eAuthMode;

		#endregion

		#region Constructors

		/// <summary>
		/// Stores only the credentials provider and creates the tracking list; no client exists
		/// yet, so until a setup method runs CheckConnection is false and most wrappers return
		/// their disconnected defaults.
		/// </summary>
		public StudioWebService(ICredentialsProvider pCredentialsProvider, IUserAgentProvider pUserAgentProvider)
		{
			m_oCredsProvider = pCredentialsProvider;
			m_lServiceClients = new List<IStudioDataService>();
		}

		/// <summary>
		/// Asks the shared client directly with no null check, so one of GoOffline, GoOnline or
		/// SetupOnlineMode must have run before this is called.
		/// </summary>
		public bool IsFeatureSupported(Feature feature)
		{
			return m_oDataServiceClient.IsSupported(feature);
		}

		/// <summary>
		/// Switches the shared client to a cache-backed adapter and, through m_isOffline, every
		/// later per-call client as well; these adapters are never added to the tracking list, so
		/// Abort does not reach them, and the cached token is left as it was.
		/// </summary>
		public void GoOffline()
		{
			m_isOffline = true;
			m_oDataServiceClient = new WCFCacheAdapter(StudioManager.StudioCacheService, m_oCredsProvider, StudioManager.EmailMap);
		}

		public AuthenticationMode AuthMode { get => m_eAuthMode; }

		/// <summary>
		/// Builds the shared online client by hand with an explicit WSHttpBinding, whereas GoOnline
		/// gets it from ClientFactory; either way the per-call clients from GetNewDataService come
		/// from ClientFactory with the user agent stored here.
		/// </summary>
		public void SetupOnlineMode(string pUserAgent)
		{
			m_isOffline = false;
			m_sLastUserAgent = pUserAgent;

			m_oBinding = new WSHttpBinding(SecurityMode.Transport);
			m_oBinding.AllowCookies = false;
			m_oBinding.BypassProxyOnLocal = false;
			// All four timeouts are one hour, so a stalled open, send or receive on the shared
			// client can hold the calling thread for up to that long.
			m_oBinding.CloseTimeout = new TimeSpan(1,0,0);
			m_oBinding.OpenTimeout = new TimeSpan(1, 0, 0);
			m_oBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
			m_oBinding.SendTimeout = new TimeSpan(1, 0, 0);
			m_oBinding.TransactionFlow = false;
			m_oBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;

			// 104857600 is 100 × 1,048,576 bytes; the buffer pool and the largest accepted message
			// share this cap, and WCF rejects a reply larger than it.
			m_oBinding.MaxBufferPoolSize = 104857600; // 100 MB
			m_oBinding.MaxReceivedMessageSize = 104857600; // 100 MB
			// MTOM sends byte arrays such as file and markup blobs as binary parts instead of
			// base64 text, and the service endpoint has to use the same message encoding.
			m_oBinding.MessageEncoding = WSMessageEncoding.Mtom;
			m_oBinding.TextEncoding = Encoding.UTF8;
			m_oBinding.UseDefaultWebProxy = true;

			// The per-read, string, array and byte limits match the 100 MB message cap, so a
			// single large string or byte array in a reply is not rejected before the message
			// limit is reached.
			m_oBinding.ReaderQuotas.MaxDepth = 32;
			m_oBinding.ReaderQuotas.MaxBytesPerRead = 104857600; //100 MB
			m_oBinding.ReaderQuotas.MaxStringContentLength = 104857600; //100 MB
			m_oBinding.ReaderQuotas.MaxArrayLength = 104857600; //100 MB
			m_oBinding.ReaderQuotas.MaxNameTableCharCount = 16384;

			// The ordering and inactivity values only take effect if Enabled below is set to true.
			m_oBinding.ReliableSession.Ordered = true;
			m_oBinding.ReliableSession.InactivityTimeout = new TimeSpan(0, 10, 0);
			m_oBinding.ReliableSession.Enabled = false;

			// With the mode set to Transport, protection comes from HTTPS with no HTTP client
			// credential, and the Message settings that follow are only used by modes that include
			// message security.
			m_oBinding.Security.Mode = SecurityMode.Transport;
			m_oBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
			m_oBinding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;
			m_oBinding.Security.Transport.Realm = "";
			m_oBinding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
			m_oBinding.Security.Message.NegotiateServiceCredential = true;
			m_oBinding.Security.Message.EstablishSecurityContext = true;

			// The address is read from the hostname provider each time this runs, so a changed
			// hostname takes effect on the next SetupOnlineMode call.
			var address = StudioManager.HostnameProvider.WcfHostname;
			var endpoint = new EndpointAddress(address);
			var dataServiceClient = new DataServiceClient(m_oBinding, endpoint);
			// The culture is read from the thread calling SetupOnlineMode, for example en-US, and
			// passed to the behavior together with the user agent for this client's endpoint.
			dataServiceClient.Endpoint.Behaviors.Add(new StudioHttpHeaderEndpointBehavior(pUserAgent, Thread.CurrentThread.CurrentUICulture.Name));
			// The decorator wraps the raw client with the cache service, credentials, email map
			// and hostname provider, giving it the IStudioDataService shape that the rest of the
			// class calls.
			m_oDataServiceClient = new WCFServiceDecorator(dataServiceClient, StudioManager.StudioCacheService, m_oCredsProvider, StudioManager.EmailMap, StudioManager.HostnameProvider);
		}

		/// <summary>
		/// Builds the shared client through ClientFactory with the given agent; being virtual, a
		/// subclass can change how the shared client is made, while GetNewDataService keeps
		/// building per-call clients the same way.
		/// </summary>
		public virtual void GoOnline(string pUserAgent)
		{
			m_isOffline = false;
			m_sLastUserAgent = pUserAgent;
			ClientFactory factory = new ClientFactory(m_oCredsProvider, StudioManager.HostnameProvider);
			IDataService dataServiceClient = factory.CreateClient(pUserAgent);
			m_oDataServiceClient = new WCFServiceDecorator(dataServiceClient, StudioManager.StudioCacheService, m_oCredsProvider, StudioManager.EmailMap, StudioManager.HostnameProvider);
		}

		/// <summary>
		/// Logs in with the stored credentials, the same pair that the UserToken getter and the
		/// 12011 refresh use.
		/// </summary>
		public void Login()
		{
			Login(m_oCredsProvider.UserName, m_oCredsProvider.TempPassword);
		}

		/// <summary>
		/// Unlike the lazy getter, this fails loudly: no shared client gives DisconnectedException,
		/// any nonzero code gives StudioException, and the token is stored only after a zero code.
		/// </summary>
		public void Login(string userName, string password)
		{
			bool res = CheckConnection();

			if (!res)
			{
				throw new DisconnectedException(Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost);
			}

			int error = 0;
			// Calls the shared client directly, so a communication exception here reaches the
			// caller unchanged and no DisconnectedEvent is raised.
			string userToken = m_oDataServiceClient.GetUserToken(out error, userName, password);

			if (error != 0)
			{
				// Worked example: a service code of 12001 is thrown as StudioException(12002),
				// while every other nonzero code is thrown with its own value.
				if (error == 12001)
				{
					error = 12002; // just instead of getting returned message "Incorrect id or password", return "Password not set"
				}
				throw new StudioException(error);
			}

			// Going through the setter caches the token for every later wrapper call.
			UserToken = userToken;
		}

		#endregion

		#region Core Methods

		/// <summary>
		/// Tests only that a shared client exists, not that the service is reachable; every wrapper
		/// uses it to choose between calling the service and returning its disconnected default,
		/// and a subclass may override the test.
		/// </summary>
		protected virtual bool CheckConnection()
		{
			return m_oDataServiceClient != null;
		}

		/// <summary>
		/// Each ExecuteAction call gets its own client from here, so aborting or faulting one
		/// request does not touch the shared client or other calls in progress.
		/// </summary>
		protected virtual IStudioDataService GetNewDataService()
		{
			// Offline adapters are returned without being registered, so Abort leaves them alone
			// and the later Remove in ExecuteAction finds nothing to remove.
			if(m_isOffline)
			{
				return new WCFCacheAdapter(StudioManager.StudioCacheService, m_oCredsProvider, StudioManager.EmailMap);
			}

			ClientFactory factory = new ClientFactory(m_oCredsProvider, StudioManager.HostnameProvider);
			// Uses the stored agent, so online per-call clients carry the agent from the last
			// GoOnline or SetupOnlineMode call.
			IDataService dataServiceClient = factory.CreateClient(m_sLastUserAgent);
			IStudioDataService client = new WCFServiceDecorator(dataServiceClient, StudioManager.StudioCacheService, m_oCredsProvider, StudioManager.EmailMap, StudioManager.HostnameProvider);

			// Locked because ExecuteAction's finally block removes entries and Abort copies the
			// list, possibly from other threads.
			lock (m_lServiceClients)
			{
				m_lServiceClients.Add(client);
			}

			return client;
		}

		/// <summary>
		/// Runs one service call: pAction receives the fresh client and must return the service's
		/// error code, while results travel back through variables the caller's lambda captured. Of
		/// the StudioExceptions raised inside, only those coded 12004, 12011 or -1 leave this
		/// method; others are absorbed, so wrappers that care about other failures test their
		/// captured error afterwards, as most below do.
		/// </summary>
		public void ExecuteAction(Func<IStudioDataService, int> pAction)
		{
			var client = GetNewDataService();

			try
			{
				// The lambda can run twice on this client when the token has expired, so it has to
				// tolerate repetition; CreateProject's lambda, for instance, repeats both of its
				// service calls.
				int error = pAction(client);

				// Worked example: a call returns 12011, a new token is fetched with the stored
				// credentials and cached through the setter, and the lambda runs again, now
				// reading the new token from UserToken.
				if(error == 12011) // invalid token
				{
					// The refresh uses the per-call client rather than the shared one, and any
					// code other than 12011 from it, even another failure, still leads on to the
					// retry.
					UserToken = client.GetUserToken(out error, m_oCredsProvider.UserName, m_oCredsProvider.TempPassword);

					if(error == 12011)
					{
						//Still an invalid token which most likely means invalid username / password
						throw new StudioException(error);
					}

					// The retried call's code is not examined here and no second refresh happens;
					// the caller sees it only through its captured error variable.
					error = pAction(client);
				}
				else if (error == 12004)
				{
					//12004 means the macron version > studio version
					throw new StudioException(error);
				}
                else if (error != 0)
                {
                    // A code CErrorCodes recognises becomes a coded StudioException; otherwise the
                    // service is asked for a message text, and when none comes back nothing is
                    // thrown at all.
                    bool bValidErrorCode = CErrorCodes.IsValidErrorCode(error);

                    if(bValidErrorCode)
                        throw new StudioException(error);
                    else
                    {
                        // GetErrorMessage uses the shared client and swallows its own failures by
                        // returning null, so a failed lookup here just skips the throw.
                        string sError = GetErrorMessage(error);
                        if (!string.IsNullOrEmpty(sError))
                            throw new StudioException(sError);
                    }
                }
			}
			catch (StudioException studioEx)
			{
				// The throws above sit inside this try, so they land here too; the switch rethrows
				// only the listed codes, and for any other code control leaves the handler and
				// ExecuteAction returns normally.
				switch (studioEx.ErrorCode)
				{
					// Some error codes should never get translated into new messages
					case 12004:
					case 12011:
					case -1:
						throw;
				}
			}
			// Not supported. Pass exception along to server
			catch (ActionNotSupportedException e)
			{
				// ActionNotSupportedException and EndpointNotFoundException both derive from
				// CommunicationException, so their handlers must stay ahead of the general one;
				// this one passes the exception on without raising DisconnectedEvent.
				throw e;
			}
			// Lost internet connection / studio server disconnect
			catch (EndpointNotFoundException e)
			{
				// Listeners run before the exception is thrown, so they are told even if the
				// caller later catches DisconnectedException; the original exception becomes its
				// inner exception.
				RaiseDisconnectedEvent(e);
				throw new DisconnectedException(Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost, e);
			}
			// Communication Error, maybe the web request was aborted
			catch (CommunicationException e)
			{
				// A request cancelled at the web layer, or a channel torn down by Abort, ends the
				// call quietly with no event and no exception, and the caller returns whatever its
				// captured result still holds, such as string.Empty or null.
				if (((e.InnerException is System.Net.WebException) &&
				 (e.InnerException as System.Net.WebException).Status == System.Net.WebExceptionStatus.RequestCanceled) ||
				(e is CommunicationObjectAbortedException))
				{
					return;
				}

				// Every other communication failure is handled like a missing endpoint.
				RaiseDisconnectedEvent(e);
				throw new DisconnectedException(Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost, e);
			}
			finally
			{
				// The client is unregistered on every exit path, including the quiet return and
				// the rethrows, so Abort never touches a finished call; the lock makes this wait
				// while Abort is still working through its copy.
				lock (m_lServiceClients)
				{
					m_lServiceClients.Remove(client);
				}
			}
		}

		/// <summary>
		/// Runs the handlers synchronously on the thread of the failing call, wrapping the failing
		/// exception in DisconnectedEventArgs; subclasses may override it.
		/// </summary>
		protected virtual void RaiseDisconnectedEvent(Exception e)
		{
			if(DisconnectedEvent != null)
				DisconnectedEvent(this, new DisconnectedEventArgs(e));
		}

		#endregion

		#region Studio Methods

		/// <summary>
		/// Representative raw wrapper: the lambda fills captured locals, so after ExecuteAction
		/// they hold what the last run of the lambda set, and error is not checked, so a failure
		/// absorbed by ExecuteAction surfaces only as the returned string, which stays string.Empty
		/// if the call never assigned it.
		/// </summary>
		public string GetUserSessions()
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string studioSessions = string.Empty;
				// UserToken is read inside the lambda rather than before it, which is what lets
				// the 12011 retry send a renewed token.
				function = dsc => { studioSessions = dsc.GetUserSessions(out error, UserToken); return error; };
				ExecuteAction(function);
				return studioSessions;
			}

			// Without a shared client the method returns string.Empty instead of throwing.
			return string.Empty;
		}

		/// <summary>
		/// Parses the XML reply into MirilixCollaborationResponse without checking the code; only a
		/// null reply is skipped, so string.Empty, the value left if the lambda never assigns,
		/// still reaches the deserializer.
		/// </summary>
		public MirilixCollaborationResponse GetSessionAttendees(string pSessionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.GetSessionAttendees(out error, UserToken, pSessionID); return error; };

				ExecuteAction(function);

				if (xml != null)
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the raw reply; GetSessionDocumentsNew issues the same service call but
		/// deserializes it and throws on a nonzero code.
		/// </summary>
		public string GetSessionDocuments(string pSessionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string studioDocs = string.Empty;
				function = dsc => { studioDocs = dsc.GetSessionDocuments(out error, UserToken, pSessionID); return error; };
				ExecuteAction(function);
				return studioDocs;
			}

			return string.Empty;
		}

		/// <summary>
		/// Uploads the whole byte array in one request; the size sent is pData.Length and the UTC
		/// timestamp is taken when the lambda runs, so a token retry sends a later timestamp than
		/// the first attempt.
		/// </summary>
		public MirilixCollaborationResponse UploadFile(string pSessionID, byte[] pData, string pFileName, string pSourcePath, string pCRC)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.UploadFile(out error, UserToken, pSessionID, pData, pFileName, pSourcePath, pData.Length, pCRC, DateTime.UtcNow); return error; };
				ExecuteAction(function);

				// Only an empty reply counts as no result here; the code itself is not checked.
				if (xml != "")
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
				else
				{
					return null;
				}
			}

			return null;
		}

		/// <summary>
		/// First step of the chunked upload: returns the key that UploadFileChunk,
		/// UploadFileFinalize and UploadFileCancel take, and reports the service code through
		/// pErrCode rather than throwing.
		/// </summary>
		public string UploadFileStart(string pSessionID, string pFileName, string pSourcePath, int pSize, string pCRC, out int pErrCode)
		{
			// Starting at -1 means the disconnected path reports -1 together with an empty key.
			pErrCode = -1;

			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string key = string.Empty;
				function = dsc => { key = dsc.UploadFileStart(out error, UserToken, pSessionID, pFileName, pSourcePath, pSize, pCRC, DateTime.UtcNow); return error; };

				ExecuteAction(function);

				// error is the captured variable, so after a token retry it holds the code from
				// the second attempt.
				pErrCode = error;

				return key;
			}

			return string.Empty;
		}

		/// <summary>
		/// Sends one chunk under the key from UploadFileStart and returns the service code, with -1
		/// meaning there was no shared client; chunk size and order are left to the caller.
		/// </summary>
		public int UploadFileChunk(byte[] pData, string pKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UploadFileChunk(pData, pKey); return error; };
				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Unlike its siblings this throws on a nonzero code, and the reply test sits outside the
		/// connection check, so the disconnected path returns null because xml is still
		/// string.Empty.
		/// </summary>
		public MirilixCollaborationResponse UploadFileFinalize(string pKey)
		{
			Func<IStudioDataService, int> function;

			string xml = string.Empty;

			if (CheckConnection())
			{
				int error = 0;
				// error is passed by ref here, so the service receives its starting value of 0.
				function = dsc => { xml = dsc.UploadFileFinalize(ref error, pKey); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}

			// Only a non-empty reply is deserialized; an empty one gives null.
			if (xml != "")
			{
				return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
			}

			return null;
		}

		/// <summary>
		/// The lambda skips the service for a null or empty key and returns 0, and it catches every
		/// exception from the cancel itself, logging it and reporting -1, so a failed cancel never
		/// reaches ExecuteAction's disconnect handling.
		/// </summary>
		public int UploadFileCancel(string pKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;

				function = dsc =>
				{
					if (!string.IsNullOrEmpty(pKey))
					{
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

				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Downloads the whole file in one request; null comes back when there is no shared client
		/// or when the lambda never assigns data, and the service code is not passed back.
		/// </summary>
		public byte[] DownloadFile(int pDocumentID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				byte[] data = null;
				function = dsc => { data = dsc.DownloadFile(out error, UserToken, pDocumentID); return error; };
				ExecuteAction(function);

				return data;
			}

			return null;
		}

		/// <summary>
		/// Returns the key used by DownloadFileChunk and DownloadFileFinalize; the service code is
		/// not passed back.
		/// </summary>
		public string DownloadFileStart(int pDocumentID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string key = string.Empty;
				function = dsc => { key = dsc.DownloadFileStart(out error, UserToken, pDocumentID); return error; };

				ExecuteAction(function);

				return key;
			}

			return string.Empty;
		}

		/// <summary>
		/// pPosition works as a cursor: it is raised to at least 0, handed to the service by ref
		/// through the captured copy, and written back for the next call. Worked example: pPosition
		/// -5 is sent as 0, and if the service sets the position to 4096, pPosition comes back as
		/// 4096.
		/// </summary>
		public byte[] DownloadFileChunk(string pKey, int pSize, ref int pPosition, out int pErrCode)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				int position = Math.Max(pPosition, 0);
				byte[] data = null;
				function = dsc => { data = dsc.DownloadFileChunk(pKey, pSize, ref position, out error); return error; };

				ExecuteAction(function);

				// Both values are copied from the captured locals even when ExecuteAction absorbed
				// a failure, so pErrCode carries the service's code.
				pErrCode = error;
				pPosition = position;

				return data;
			}

			// Disconnected: pErrCode is -1, pPosition is left as it was and null is returned.
			pErrCode = -1;
			return null;
		}

		/// <summary>
		/// Ends a chunked download by key and returns the service code, or -1 when there is no
		/// shared client.
		/// </summary>
		public int DownloadFileFinalize(string pKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DownloadFileFinalize(pKey); return error; };
				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Returns the service code unchanged, -1 meaning no shared client, so the caller decides
		/// how to treat a failure.
		/// </summary>
		public int DeleteFileByID(string pSessionID, int pDocumentID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DeleteFileByID(UserToken, pSessionID, pDocumentID); return error; };
				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Calls Abort on every online per-call client registered at this moment, so requests
		/// running on other threads stop; the abort or cancel exception they then raise is turned
		/// into a quiet return by ExecuteAction's CommunicationException handler, and the shared
		/// client and offline adapters are untouched.
		/// </summary>
		public void Abort()
		{
			lock (m_lServiceClients)
			{
				// We need to create a copy and iterate through that because we know that the underlying
				// list may be changed by another thread. For example if we do abort after the request
				// comes in, but before we write the response the service client is removed from an 
				// arbitrary thread via the ExecuteAction call
				var dataServices = new List<IStudioDataService>(m_lServiceClients);

				// The lock is held while aborting, so an ExecuteAction that is finishing waits in
				// its finally block until each Abort call has returned.
				foreach (var service in dataServices)
					service.Abort();
			}
		}

		/// <summary>
		/// Returns the whole chat history as the raw reply; GetSessionChatHistoryPage fetches a
		/// slice instead.
		/// </summary>
		public string GetSessionChatHistory(string pSessionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string studioChat = string.Empty;
				function = dsc => { studioChat = dsc.GetSessionChatHistory(out error, UserToken, pSessionID); return error; };
				ExecuteAction(function);
				return studioChat;
			}

			return string.Empty;
		}

		/// <summary>
		/// The three nullable arguments go to the service exactly as given; what a null fromID,
		/// count or desc selects is decided by the service.
		/// </summary>
		public string GetSessionChatHistoryPage(string pSessionID, int? fromID, int? count, bool? desc)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string studioChat = string.Empty;
				function = dsc => { studioChat = dsc.GetSessionChatHistoryPage(out error, UserToken, pSessionID, fromID, count, desc); return error; };
				ExecuteAction(function);
				return studioChat;
			}

			return string.Empty;
		}

		/// <summary>
		/// Raw reply with no code check, and string.Empty when there is no shared client.
		/// </summary>
		public string GetSessionRestrictedUsers(string pSessionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string studioRestrictedUsers = string.Empty;
				function = dsc => { studioRestrictedUsers = dsc.GetSessionRestrictedUsers(out error, UserToken, pSessionID); return error; };
				ExecuteAction(function);
				return studioRestrictedUsers;
			}

			return string.Empty;
		}

		/// <summary>
		/// The service code is captured but neither returned nor thrown, so only exceptions that
		/// ExecuteAction lets through reach the caller.
		/// </summary>
		public void DeleteSession(string pSessionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { dsc.DeleteSession(out error, UserToken, pSessionID); return error; };
				ExecuteAction(function);
			}
		}

		/// <summary>
		/// Raw reply; GetDocumentMarkupsNew makes the same call but deserializes it and throws on a
		/// nonzero code.
		/// </summary>
		public string GetDocumentMarkups(int pDocumentID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string strMarkupXML = string.Empty;
				function = dsc => { strMarkupXML = dsc.GetDocumentMarkups(out error, UserToken, pDocumentID); return error; };
				ExecuteAction(function);
				return strMarkupXML;
			}
			return string.Empty;
		}

		/// <summary>
		/// Uploads a markup in one request and returns its new ID, with the service's sort key and
		/// code in the out parameters; providedSortKey is passed through unchanged, and all three
		/// results are -1 when there is no shared client.
		/// </summary>
		public int UploadMarkup(string pSessionID, int pDocumentID, byte[] pBlob, int pPageNumber, int pSize, string pCRC, string pType, int pMarkupID, double? providedSortKey, string pIconType, out double pSortKey, out int errCode)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				int newID = -1;
				// tempKey exists because C# does not let a lambda assign the method's out
				// parameters; it is copied to pSortKey after the call.
				double tempKey = -1;

				function = dsc => { newID = dsc.UploadMarkup(out tempKey, out error, UserToken, pSessionID, pDocumentID, pBlob, pPageNumber, pSize, pCRC, pType, pMarkupID, providedSortKey, pIconType); return error; };

				ExecuteAction(function);

				pSortKey = tempKey;
				errCode = error;
				return newID;
			}

			errCode = -1;
			pSortKey = -1;
			return -1;
		}

		/// <summary>
		/// Chunked counterpart of UploadMarkup: sends the metadata and returns the key for
		/// UploadMarkupChunk, UploadMarkupFinalize and UploadMarkupCancel, with the code in
		/// pErrCode.
		/// </summary>
		public string UploadMarkupStart(string pSessionID, int pDocumentID, int pPageNumber, int pSize, string pCRC, string pType, int pMarkupID, double? providedSortKey, string pIconType, out int pErrCode)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string key = string.Empty;
				function = dsc => { key = dsc.UploadMarkupStart(out error, UserToken, pSessionID, pDocumentID, pPageNumber, pSize, pCRC, pType, pMarkupID, providedSortKey, pIconType); return error; };

				ExecuteAction(function);

				pErrCode = error;

				return key;
			}

			pErrCode = -1;
			return string.Empty;
		}

		/// <summary>
		/// Sends one markup chunk under the key and returns the code, or -1 without a shared
		/// client.
		/// </summary>
		public int UploadMarkupChunk(byte[] pData, string pKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UploadMarkupChunk(pData, pKey); return error; };

				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Completes the chunked upload, returning the new markup ID and the service's sort key;
		/// the service code is captured but not passed back, so callers rely on the ID.
		/// </summary>
		public int UploadMarkupFinalize(string pKey, out double pSortKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				int newID = -1;
				double tempKey = -1;

				function = dsc => { newID = dsc.UploadMarkupFinalize(out tempKey, out error, pKey); return error; };

				ExecuteAction(function);

				pSortKey = tempKey;
				return newID;
			}

			pSortKey = -1;
			return -1;
		}

		/// <summary>
		/// Same guard as UploadFileCancel: an empty key returns 0 without a call, and any exception
		/// is logged and reported as -1 instead of propagating.
		/// </summary>
		public int UploadMarkupCancel(string pKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;

				function = dsc =>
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

				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Whole markup blob in one request, or null; the code is not passed back.
		/// </summary>
		public byte[] DownloadMarkup(string pSessionID, int pDocumentID, int pMarkupID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				byte[] data = null;
				function = dsc => { data = dsc.DownloadMarkup(out error, UserToken, pSessionID, pDocumentID, pMarkupID); return error; };
				ExecuteAction(function);

				return data;
			}

			return null;
		}

		/// <summary>
		/// Fetches markups from pFromID onward as a raw string, with pCount passed through even
		/// when null; null means no shared client or no reply.
		/// </summary>
		public string DownloadMarkupPage(string pSessionID, int pDocumentID, int pFromID, int? pCount)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string data = null;
				function = dsc => { data = dsc.DownloadMarkupPage(out error, UserToken, pSessionID, pDocumentID, pFromID, pCount); return error; };

				ExecuteAction(function);

				return data;
			}

			return null;
		}

		/// <summary>
		/// Returns the key used by DownloadMarkupChunk and DownloadMarkupFinalize.
		/// </summary>
		public string DownloadMarkupStart(string pSessionID, int pDocumentID, int pMarkupID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string key = string.Empty;
				function = dsc => { key = dsc.DownloadMarkupStart(out error, UserToken, pSessionID, pDocumentID, pMarkupID); return error; };

				ExecuteAction(function);

				return key;
			}

			return string.Empty;
		}

		/// <summary>
		/// Same cursor handling as DownloadFileChunk: a negative position is raised to 0 before
		/// sending and the service's position is copied back to pPosition.
		/// </summary>
		public byte[] DownloadMarkupChunk(string pKey, int pSize, ref int pPosition, out int pErrCode)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				byte[] data = null;
				int position = Math.Max(pPosition, 0);
				int error = 0;
				function = dsc => { data = dsc.DownloadMarkupChunk(pKey, pSize, ref position, out error); return error; };

				ExecuteAction(function);

				pPosition = position;
				pErrCode = error;

				return data;
			}

			pErrCode = -1;
			return null;
		}

		/// <summary>
		/// Ends a chunked markup download and returns the service code, or -1.
		/// </summary>
		public int DownloadMarkupFinalize(string pKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DownloadMarkupFinalize(pKey); return error; };
				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Returns the service code, or -1 when there is no shared client.
		/// </summary>
		public int DeleteMarkup(int pMarkupID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DeleteMarkup(UserToken, pMarkupID); return error; };
				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Uploads a markup resource in one request and returns its new ID with the code in
		/// errCode; newID starts at 0 here rather than -1, so a call that never assigns it returns
		/// 0 while the disconnected path returns -1.
		/// </summary>
		public int UploadMarkupResource(string pSessionID, int pDocumentID, int pMarkupID, byte[] pBlob, int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID, out int errCode)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				int newID = 0;

				function = dsc => { newID = dsc.UploadMarkupResource(out error, UserToken, pSessionID, pDocumentID, pMarkupID, pBlob, pSize, pCRC, pAnnotationName, pMarkupResourceID); return error; };

				ExecuteAction(function);

				errCode = error;
				return newID;
			}

			errCode = -1;
			return -1;
		}

		/// <summary>
		/// Opens a chunked resource upload and returns its key with the code in pErrCode, or an
		/// empty key and -1 when disconnected.
		/// </summary>
		public string UploadMarkupResourceStart(string pSessionID, int pDocumentID, int pMarkupID, int pSize, string pCRC, string pAnnotationName, int pMarkupResourceID, out int pErrCode)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string key = string.Empty;
				function = dsc => { key = dsc.UploadMarkupResourceStart(out error, UserToken, pSessionID, pDocumentID, pMarkupID, pSize, pCRC, pAnnotationName, pMarkupResourceID); return error; };

				ExecuteAction(function);

				pErrCode = error;

				return key;
			}

			pErrCode = -1;
			return string.Empty;
		}

		/// <summary>
		/// Sends one resource chunk and returns the service code.
		/// </summary>
		public int UploadMarkupResourceChunk(byte[] pData, string pKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UploadMarkupResourceChunk(pData, pKey); return error; };

				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Returns the new resource ID from the finalize step; the service code is not passed back.
		/// </summary>
		public int UploadMarkupResourceFinalize(string pKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				int newID = 0;

				function = dsc => { newID = dsc.UploadMarkupResourceFinalize(out error, pKey); return error; };

				ExecuteAction(function);

				return newID;
			}

			return -1;
		}

		/// <summary>
		/// Same empty-key and exception guard as the other session cancel methods.
		/// </summary>
		public int UploadMarkupResourceCancel(string pKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;

				function = dsc =>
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

				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Whole resource blob in one request, or null.
		/// </summary>
		public byte[] DownloadMarkupResource(string pSessionID, int pMarkupID, int pMarkupResourceID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				byte[] data = null;
				function = dsc => { data = dsc.DownloadMarkupResource(out error, UserToken, pSessionID, pMarkupID, pMarkupResourceID); return error; };
				ExecuteAction(function);

				return data;
			}

			return null;
		}

		/// <summary>
		/// Returns the key for the chunked resource download.
		/// </summary>
		public string DownloadMarkupResourceStart(string pSessionID, int pMarkupID, int pMarkupResourceID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string key = string.Empty;
				function = dsc => { key = dsc.DownloadMarkupResourceStart(out error, UserToken, pSessionID, pMarkupID, pMarkupResourceID); return error; };

				ExecuteAction(function);

				return key;
			}

			return string.Empty;
		}

		/// <summary>
		/// Same clamp-and-copy-back cursor handling as DownloadFileChunk, with pChunkSize as the
		/// requested chunk size.
		/// </summary>
		public byte[] DownloadMarkupResourceChunk(string pKey, int pChunkSize, ref int pPosition, out int pErrCode)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int position = Math.Max(pPosition, 0);
				int error = 0;
				byte[] data = null;
				function = dsc => { data = dsc.DownloadMarkupResourceChunk(pKey, pChunkSize, ref position, out error); return error; };

				ExecuteAction(function);

				pPosition = position;
				pErrCode = error;

				return data;
			}

			pErrCode = -1;
			return null;
		}

		/// <summary>
		/// Returns the code of the finalize step, or -1 without a shared client.
		/// </summary>
		public int DownloadMarkupResourceFinalize(string pKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DownloadMarkupResourceFinalize(pKey); return error; };

				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Returns the service code, or -1 when disconnected.
		/// </summary>
		public int DeleteMarkupResource(int pMarkupResourceID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DeleteMarkupResource(UserToken, pMarkupResourceID); return error; };
				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Deserializes the resource list when the reply is not null and ignores the code, whereas
		/// GetMarkupResourcesNew throws on a nonzero code.
		/// </summary>
		public MirilixCollaborationResponse GetMarkupResources(int pMarkupID)
		{
			Func<IStudioDataService, int> function;
			if (CheckConnection())
			{
				int error = 0;
				string strMarkupResourceXML = null;

				function = dsc => { strMarkupResourceXML = dsc.GetMarkupResources(out error, UserToken, pMarkupID); return error; };

				ExecuteAction(function);

				if (strMarkupResourceXML != null)
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(strMarkupResourceXML);
				}
			}

			return null;
		}

		/// <summary>
		/// Moves a markup after pAfterMarkupID and returns the sort key the service reports as
		/// text, or -1 without a shared client.
		/// </summary>
		public double MoveMarkup(int pMarkupID, int pAfterMarkupID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string retVal = string.Empty;
				function = dsc => { retVal = dsc.MoveMarkupWeb(out error, UserToken, pMarkupID, pAfterMarkupID); return error; };

				ExecuteAction(function);

				// The reply is parsed with PDFUtil.NFI, so it must be a number in that format;
				// string.Empty, its value if the lambda never assigns, makes Double.Parse throw
				// FormatException.
				return Double.Parse(retVal, PDFUtil.NFI);
			}

			return -1;
		}

		/// <summary>
		/// Returns the service code, or -1.
		/// </summary>
		public int UpdateMarkupPopup(int pMarkupID, string pMarkupPopup)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateMarkupPopup(UserToken, pMarkupID, pMarkupPopup); return error; };

				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Goes straight to the shared client instead of ExecuteAction, so there is no per-call
		/// client, no 12011 retry and no DisconnectedEvent; a missing client throws
		/// DisconnectedException and a nonzero code throws StudioException.
		/// </summary>
		public string GetStudioConfiguration()
		{
			bool res = CheckConnection();

			if (!res)
			{
				throw new DisconnectedException(Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost);
			}

			int error = 0;
			string config = m_oDataServiceClient.GetStudioConfiguration(out error, UserToken);

			if (error != 0)
			{
				throw new StudioException(error);
			}

			return config;
		}

		/// <summary>
		/// Returns the sequence ID from the service, 0 if the lambda never assigns it, or -1 when
		/// disconnected; the code is not checked.
		/// </summary>
		public int UploadSequence(string pSessionID, int pDocumentID, string pSequenceData, int pSequenceID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				int sequenceID = 0;

				function = dsc => { sequenceID = dsc.UploadSequence(out error, UserToken, pSessionID, pDocumentID, pSequenceData, pSequenceID); return error; };

				ExecuteAction(function);

				return sequenceID;
			}

			return -1;
		}

		/// <summary>
		/// Returns the service code, or -1.
		/// </summary>
		public int DeleteSequence(int pSequenceID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DeleteSequence(UserToken, pSequenceID); return error; };
				ExecuteAction(function);

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Raw sequence reply; GetDocumentSequencesNew deserializes the same reply and throws on a
		/// nonzero code.
		/// </summary>
		public string GetDocumentSequences(int pDocumentID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string strSequenceXML = string.Empty;
				function = dsc => { strSequenceXML = dsc.GetDocumentSequences(out error, UserToken, pDocumentID); return error; };
				ExecuteAction(function);
				return strSequenceXML;
			}

			return string.Empty;
		}

		/// <summary>
		/// Typical throwing wrapper: a nonzero captured code becomes StudioException even when
		/// ExecuteAction absorbed it, and only a non-empty reply is deserialized, so null means an
		/// empty reply or no shared client.
		/// </summary>
		public MirilixCollaborationResponse GetSessionPermissions(string pSessionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetSessionPermissions(out error, UserToken, pSessionID); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Same throw-then-deserialize pattern, keyed by the project's public ID.
		/// </summary>
		public MirilixCollaborationResponse GetProjectPermissions(string pPublicProjectID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetProjectPermissions(out error, UserToken, pPublicProjectID); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Same pattern for the groups of a session.
		/// </summary>
		public MirilixCollaborationResponse GetSessionGroups(string pSessionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetSessionGroups(out error, UserToken, pSessionID); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Same pattern for the groups of a project.
		/// </summary>
		public MirilixCollaborationResponse GetProjectGroups(string pPublicProjectID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetProjectGroups(out error, UserToken, pPublicProjectID); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Same pattern for one project group's members.
		/// </summary>
		public MirilixCollaborationResponse GetProjectGroupMembers(string pPublicProjectID, string pGroupName)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetProjectGroupMembers(out error, UserToken, pPublicProjectID, pGroupName); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Same pattern for the members of a whole project.
		/// </summary>
		public MirilixCollaborationResponse GetProjectMembers(string pPublicProjectID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetProjectMembers(out error, UserToken, pPublicProjectID); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Both enums are sent as their integer values, and the service takes the group name before
		/// the session ID, the reverse of this method's parameter order.
		/// </summary>
		public void UpdateSessionGroupPermission(string pSessionID, string pGroupName, SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateSessionGroupPermission(UserToken, pGroupName, pSessionID, (int)pPermissionType, (int)pPermissionSetting); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Project version of the same update; the group name again precedes the project ID in the
		/// service call.
		/// </summary>
		public void UpdateProjectGroupPermission(string pPublicProjectID, string pGroupName, ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateProjectGroupPermission(UserToken, pGroupName, pPublicProjectID, (int)pPermissionType, (int)pPermissionSetting); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Per-user session permission; the email goes before the session ID in the service call.
		/// </summary>
		public void UpdateSessionUserPermission(string pSessionID, string pUserEmail, SessionPermissionType pPermissionType, PermissionSetting pPermissionSetting)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateSessionUserPermission(UserToken, pUserEmail, pSessionID, (int)pPermissionType, (int)pPermissionSetting); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Per-user project permission, with the same email-first argument order.
		/// </summary>
		public void UpdateProjectUserPermission(string pPublicProjectID, string pUserEmail, ProjectPermissionType pPermissionType, PermissionSetting pPermissionSetting)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateProjectUserPermission(UserToken, pUserEmail, pPublicProjectID, (int)pPermissionType, (int)pPermissionSetting); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Session-wide setting, sent as a RootPermissionSetting rather than the per-group
		/// PermissionSetting, both cast to int.
		/// </summary>
		public void UpdateSessionPermission(string pSessionID, SessionPermissionType pPermissionType, RootPermissionSetting pPermissionSetting)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateSessionPermission(UserToken, pSessionID, (int)pPermissionType, (int)pPermissionSetting); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Project-wide counterpart of UpdateSessionPermission.
		/// </summary>
		public void UpdateProjectPermission(string pPublicProjectID, ProjectPermissionType pPermissionType, RootPermissionSetting pPermissionSetting)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateProjectPermission(UserToken, pPublicProjectID, (int)pPermissionType, (int)pPermissionSetting); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Wraps the service's GetProjectUserPrivileges call with the usual throw-then-deserialize
		/// pattern.
		/// </summary>
		public MirilixCollaborationResponse GetProjectPrivileges(string pPublicProjectID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetProjectUserPrivileges(out error, UserToken, pPublicProjectID); return error; };

				ExecuteAction(function);

				if (error != 0)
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

		// MAX-8421
		public MirilixCollaborationResponse GetGroups()
		{
			// Lists groups with only the token as input, using the same throw-then-deserialize
			// pattern.
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetGroups(out error, UserToken); return error; };

				ExecuteAction(function);

				if (error != 0)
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
        // MAX-7483
        public MirilixCollaborationResponse GetSessionGroupMembers(string pPublicSessionID, string pGroupName)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				// Same pattern as GetProjectGroupMembers, but for a group within a session.
				function = dsc => { xml = dsc.GetSessionGroupMembers(out error, UserToken, pPublicSessionID, pGroupName); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Members of a group looked up by name alone, with no session or project given.
		/// </summary>
		public MirilixCollaborationResponse GetGroupMembers(string pGroupName)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetGroupMembers(out error, UserToken, pGroupName); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Throws StudioException on any nonzero code and returns nothing.
		/// </summary>
		public void CreateGroup(string pGroupName)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.CreateGroup(UserToken, pGroupName); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Renames a group through the service and, only after a zero code, announces the rename.
		/// </summary>
		public void RenameGroup(string pGroupName, string pGroupNewName)
		{
			Func<IStudioDataService, int> function;

			if(CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.RenameGroup(UserToken, pGroupName, pGroupNewName); return error; };
				ExecuteAction(function);

				if(error != 0)
				{
					throw new StudioException(error);
				}

				// Reached only after the code check, so subscribers never hear of a rename the
				// service refused; the publisher is created lazily if none was injected.
				EventPublisher.PublishRenamedGroupEvent(new RenamedGroupEventArgs(pGroupName, pGroupNewName));
			}
		}

		/// <summary>
		/// Publishes the deletion only after a zero code; a StudioException skips the event.
		/// </summary>
		public void DeleteGroup(string pGroupName)
		{
			Func<IStudioDataService, int> function;

			if(CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DeleteGroup(UserToken, pGroupName); return error; };
				ExecuteAction(function);

				if(error != 0)
				{
					throw new StudioException(error);
				}

				EventPublisher.PublishDeletedGroupEvent(new DeletedGroupEventArgs(pGroupName));
			}
		}

		/// <summary>
		/// Adding and removing share the service's UpdateGroupMembership: true here, false in
		/// RemoveMemberFromGroup, with the group name ahead of the email.
		/// </summary>
		public void AddMemberToGroup(string pUserEmail, string pGroupName)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateGroupMembership(UserToken, pGroupName, pUserEmail, true); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		public void RemoveMemberFromGroup(string pUserEmail, string pGroupName)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateGroupMembership(UserToken, pGroupName, pUserEmail, false); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}
		// MAX-23657
		public bool AccountExists(string pEmail)
		{
			// ret starts false, so the disconnected path reports false; a nonzero code throws
			// instead of returning an answer.
			var ret = false;
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { ret = dsc.AccountExists(out error, UserToken, pEmail);  return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}

			return ret;
		}

		/// <summary>
		/// Wraps the service's GetSessionUserPrivileges call with the usual pattern.
		/// </summary>
		public MirilixCollaborationResponse GetSessionPrivileges(string pSessionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetSessionUserPrivileges(out error, UserToken, pSessionID); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Projects of the current token's user, with the usual pattern.
		/// </summary>
		public MirilixCollaborationResponse GetProjectsJoined()
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetProjectsJoined(out error, UserToken); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Creates the project and, in the same lambda and on the same client, sets its
		/// Administrators permission to Allow; management and access modes are fixed to
		/// ManualCheckInCheckOut and InviteOnly.
		/// </summary>
		public string CreateProject(string pProjectName)
		{
			string projectID = string.Empty;
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => 
				{
					projectID = dsc.CreateProject(out error, UserToken, pProjectName, (int)ProjectManagementModes.ManualCheckInCheckOut, true, (int)ProjectAccessModes.InviteOnly);
					if (error == 0)
					{
						// Runs only if creation returned 0, and its code becomes the lambda's
						// result; if it returns 12011, ExecuteAction reruns the whole lambda, so
						// CreateProject is sent again and projectID takes the second reply.
						error = dsc.UpdateProjectPermission(UserToken, projectID, (int)ProjectPermissionType.Administrators, (int)PermissionSetting.Allow);
					}
					return error;
				};
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}

			return projectID;
		}

		/// <summary>
		/// Returns the new folder ID, 0 when there is no shared client; the final argument is
		/// always string.Empty.
		/// </summary>
		public int CreateProjectFolder(string pPublicProjectID, int pParentFolderID, string pFolderName)
		{
			int projectFolderID = 0;
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => 
				{
					projectFolderID = dsc.CreateProjectFolder(out error, UserToken, pPublicProjectID, pParentFolderID, pFolderName, string.Empty);
					return error;
				};
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}

			return projectFolderID;
		}

		/// <summary>
		/// Whole project file in one request; a nonzero code throws.
		/// </summary>
		public byte[] DownloadProjectFile(string pPublicProjectID, int pProjectItemID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				byte[] ret = null;
				function = dsc => { ret = dsc.DownloadProjectFile(out error, UserToken, pPublicProjectID, pProjectItemID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return ret;
			}

			return null;
		}

		/// <summary>
		/// Returns the key for DownloadProjectFileChunk and DownloadProjectFileFinalize; null, not
		/// string.Empty, when disconnected.
		/// </summary>
		public string DownloadProjectFileStart(string pPublicProjectID, int pProjectItemID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string key = string.Empty;
				function = dsc => { key = dsc.DownloadProjectFileStart(out error, UserToken, pPublicProjectID, pProjectItemID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return key;
			}

			return null;
		}

		/// <summary>
		/// The position is raised to at least 0 before sending and written back only after the code
		/// check, so a failing chunk throws and pPosition keeps its old value.
		/// </summary>
		public byte[] DownloadProjectFileChunk(string pPublicProjectID, int pProjectItemID, string pDownloadKey, int pChunkSize, ref int pPosition)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				byte[] blob = null;
				int position = Math.Max(pPosition, 0);
				function = dsc => { blob = dsc.DownloadProjectFileChunk(UserToken, pPublicProjectID, pProjectItemID, pDownloadKey, pChunkSize, ref position, out error); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				pPosition = position;

				return blob;
			}

			return null;
		}

		/// <summary>
		/// Closes the chunked project download; throws on a nonzero code.
		/// </summary>
		public void DownloadProjectFileFinalize(string pPublicProjectID, int pProjectItemID, string pDownloadKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DownloadProjectFileFinalize(UserToken, pPublicProjectID, pProjectItemID, pDownloadKey); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Downloads one revision, chosen by pRevisionID, in a single request.
		/// </summary>
		public byte[] DownloadProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				byte[] ret = null;
				function = dsc => { ret = dsc.DownloadProjectFileVersion(out error, UserToken, pPublicProjectID, pProjectItemID, pRevisionID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return ret;
			}

			return null;
		}

		/// <summary>
		/// Returns the key for the chunked revision download, or null when disconnected.
		/// </summary>
		public string DownloadProjectFileVersionStart(string pPublicProjectID, int pProjectItemID, int pRevisionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string key = string.Empty;
				function = dsc => { key = dsc.DownloadProjectFileVersionStart(out error, UserToken, pPublicProjectID, pProjectItemID, pRevisionID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return key;
			}

			return null;
		}

		/// <summary>
		/// Same cursor rule as DownloadProjectFileChunk: clamped to 0 going in, updated only after
		/// a zero code.
		/// </summary>
		public byte[] DownloadProjectFileVersionChunk(string pPublicProjectID, int pProjectItemID, int pRevisionID, string pDownloadKey, int pChunkSize, ref int pPosition)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				byte[] blob = null;
				int position = Math.Max(pPosition, 0);
				function = dsc => { blob = dsc.DownloadProjectFileVersionChunk(UserToken, pPublicProjectID, pProjectItemID, pRevisionID, pDownloadKey, pChunkSize,  ref position, out error); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				pPosition = position;

				return blob;
			}

			return null;
		}

		/// <summary>
		/// Closes the chunked revision download; throws on a nonzero code.
		/// </summary>
		public void DownloadProjectFileVersionFinalize(string pPublicProjectID, int pProjectItemID, int pRevisionID, string pDownloadKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DownloadProjectFileVersionFinalize(UserToken, pPublicProjectID, pProjectItemID, pRevisionID, pDownloadKey); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Uploads into folder pFolderId in one request, with an int CRC where the session upload
		/// methods take a string, and returns the new file ID or -1 when disconnected.
		/// </summary>
		public int UploadProjectFile(string pPublicProjectID, int pFolderId, byte[] pFileContents, string pFileName, int pCRC)
		{
			int projectFileID = -1;
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { projectFileID = dsc.UploadProjectFile(out error, UserToken, pPublicProjectID, pFolderId, pFileContents, pFileName, pCRC, string.Empty); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}

			return projectFileID;
		}

		/// <summary>
		/// Opens a chunked project-file upload and returns its key, or null when disconnected.
		/// </summary>
		public string UploadProjectFileStart(string pPublicProjectID, int pFolderId, string pFileName, int pCRC)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string key = string.Empty;
				function = dsc => { key = dsc.UploadProjectFileStart(out error, UserToken, pPublicProjectID, pFolderId, pFileName, pCRC, string.Empty); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return key;
			}

			return null;
		}

		/// <summary>
		/// Any nonzero code throws, so the value returned is 0 on success and -1 only without a
		/// shared client; the service takes the blob before the key.
		/// </summary>
		public int UploadProjectFileChunk(string pPublicProjectID, string pUploadKey, byte[] pBlob)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => 
				{
					error = dsc.UploadProjectFileChunk(UserToken, pPublicProjectID, pBlob, pUploadKey);
					return error;
				};
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Returns the new project file ID from the finalize step, or -1 when disconnected.
		/// </summary>
		public int UploadProjectFileFinalize(string pPublicProjectID, string pUploadKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				int projectFileID = -1;
				function = dsc => 
				{
					projectFileID = dsc.UploadProjectFileFinalize(out error, UserToken, pPublicProjectID, pUploadKey);
					return error;
				};
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return projectFileID;
			}

			return -1;
		}

		/// <summary>
		/// Unlike the session cancel methods there is no empty-key guard or exception catch here;
		/// failures go through ExecuteAction and a nonzero code throws.
		/// </summary>
		public void UploadProjectFileCancel(string pPublicProjectID, string pUploadKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UploadProjectFileCancel(UserToken, pPublicProjectID, pUploadKey); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Lists a folder's contents, into subfolders when recursive is true; GetAllProjectItems is
		/// this call with recursive fixed to true.
		/// </summary>
		public MirilixCollaborationResponse GetProjectItems(string pPublicProjectID, int pProjectFolderID, bool recursive)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.ListProjectFolderContents(out error, UserToken, pPublicProjectID, pProjectFolderID, recursive); return error; };
				ExecuteAction(function);

				if (error != 0)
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
		/// Same listing as GetProjectItems with recursion always on.
		/// </summary>
		public MirilixCollaborationResponse GetAllProjectItems(string pPublicProjectID, int pProjectFolderID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.ListProjectFolderContents(out error, UserToken, pPublicProjectID, pProjectFolderID, true); return error; };
				ExecuteAction(function);

				if (error != 0)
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
		/// Project details with the usual throw-then-deserialize pattern.
		/// </summary>
		public MirilixCollaborationResponse GetProjectInfo(string pPublicProjectID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetProjectInfo(out error, UserToken, pPublicProjectID); return error; };
				ExecuteAction(function);

				if (error != 0)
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
		/// Account details for the current token, with the usual pattern.
		/// </summary>
		public MirilixCollaborationResponse GetAccountInfo()
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetAccountInfo(out error, UserToken); return error; };
				ExecuteAction(function);

				if (error != 0)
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
		/// Project statistics with the usual pattern.
		/// </summary>
		public MirilixCollaborationResponse GetProjectStatistics(string pPublicProjectID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetProjectStatistics(out error, UserToken, pPublicProjectID); return error; };
				ExecuteAction(function);

				if (error != 0)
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
		/// Details of one project item, with the usual pattern.
		/// </summary>
		public MirilixCollaborationResponse GetProjectItemInfo(string pPublicProjectID, int pProjectFileID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetProjectItemInfo(out error, UserToken, pPublicProjectID, pProjectFileID); return error; };
				ExecuteAction(function);

				if (error != 0)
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
		/// Renames an item; a nonzero code throws.
		/// </summary>
		public void RenameProjectItem(string pPublicProjectID, int pItemID, string pName)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.RenameProjectItem(UserToken, pPublicProjectID, pItemID, pName); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Checks out through the service's CheckoutProjectItem; UndoCheckOut reverses it through
		/// UndoProjectItemCheckout.
		/// </summary>
		public void CheckOutProjectItem(string pPublicProjectID, int pItemID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.CheckoutProjectItem(UserToken, pPublicProjectID, pItemID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Check-in in one request with the full contents, CRC and comment.
		/// </summary>
		public void CheckInProjectItem(string pPublicProjectID, int pItemID, byte[] pBlob, int pCRC, string pComment)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.CheckinProjectItem(UserToken, pPublicProjectID, pItemID, pBlob, pCRC, pComment); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Opens a chunked check-in and returns its key, or null when disconnected.
		/// </summary>
		public string CheckInProjectItemStart(string pPublicProjectID, int pProjectItemID, int pCRC, string pComment)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string key = string.Empty;
				function = dsc => { key = dsc.CheckinProjectItemStart(out error, UserToken, pPublicProjectID, pProjectItemID, pCRC, pComment); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return key;
			}

			return null;
		}

		/// <summary>
		/// Any nonzero code throws, so this returns 0 on success and -1 only without a shared
		/// client.
		/// </summary>
		public int CheckInProjectItemChunk(string pPublicProjectID, int pProjectItemID, string pUploadKey, byte[] pBlob)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.CheckinProjectItemChunk(UserToken, pPublicProjectID, pProjectItemID, pBlob, pUploadKey); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Completes the chunked check-in; throws on a nonzero code.
		/// </summary>
		public void CheckInProjectItemFinalize(string pPublicProjectID, int pProjectItemID, string pUploadKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.CheckinProjectItemFinalize(UserToken, pPublicProjectID, pProjectItemID, pUploadKey); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Cancels a chunked check-in, with failures passed through ExecuteAction and a nonzero
		/// code thrown.
		/// </summary>
		public void CheckInProjectItemCancel(string pPublicProjectID, int pProjectItemID, string pUploadKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.CheckinProjectItemCancel(UserToken, pPublicProjectID, pProjectItemID, pUploadKey); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Reverses a checkout; throws on a nonzero code.
		/// </summary>
		public void UndoCheckOut(string pPublicProjectID, int pProjectItemID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UndoProjectItemCheckout(UserToken, pPublicProjectID, pProjectItemID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Begins adding a session document and returns the service's reply deserialized;
		/// ConfirmS3AddSessionDocument and AbortS3SessionDocument later take the session ID and a
		/// document ID. pSize is a long here.
		/// </summary>
		public MirilixCollaborationResponse BeginS3AddSessionDocument(string pPublicSessionID, string pFileName, string pSource, long pSize, int pCRC)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.BeginS3AddSessionDocument(out error, UserToken, pPublicSessionID, pFileName, pSource, pSize, pCRC); return error; };
				ExecuteAction(function);

				if (error != 0)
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
		/// Project-file counterpart of BeginS3AddSessionDocument, followed by
		/// ConfirmS3AddProjectFile or AbortS3AddProjectFile.
		/// </summary>
		public MirilixCollaborationResponse BeginS3AddProjectFile(string pPublicProjectID, int pParentFolder, string pFileName, int pCRC, long pSize)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.BeginS3AddProjectFile(out error, UserToken, pPublicProjectID, pParentFolder, pFileName, pCRC, pSize); return error; };
				ExecuteAction(function);

				if (error != 0)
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
		/// Begins a check-in of an existing file; ConfirmS3CheckinProjectFile or
		/// AbortS3CheckinProjectFile follows.
		/// </summary>
		public MirilixCollaborationResponse BeginS3CheckinProjectFile(string pPublicProjectID, int pFileID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.BeginS3CheckinProjectFile(out error, UserToken, pPublicProjectID, pFileID); return error; };
				ExecuteAction(function);

				if (error != 0)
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
		/// A null comment is sent as string.Empty.
		/// </summary>
		public void ConfirmS3CheckinProjectFile(string pPublicProjectID, int pFileID, int pCRC, long pSize, string pComment)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.ConfirmS3CheckinProjectFile(UserToken, pPublicProjectID, pFileID, pCRC, pSize, pComment ?? string.Empty); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Abandons a check-in begun with BeginS3CheckinProjectFile; throws on a nonzero code.
		/// </summary>
		public void AbortS3CheckinProjectFile(string pPublicProjectID, int pProjectItemID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.AbortS3CheckinProjectFile(UserToken, pPublicProjectID, pProjectItemID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Joins the project through JoinProject; throws on a nonzero code.
		/// </summary>
		public void Join(string pPublicProjectID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.JoinProject(UserToken, pPublicProjectID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Confirms a document begun with BeginS3AddSessionDocument.
		/// </summary>
		public void ConfirmS3AddSessionDocument(string pPublicSessionID, int pDocumentID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.ConfirmS3AddSessionDocument(UserToken, pPublicSessionID, pDocumentID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Confirms a file begun with BeginS3AddProjectFile, always sending string.Empty as the
		/// last argument.
		/// </summary>
		public void ConfirmS3AddProjectFile(string pPublicProjectID, int pFileID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.ConfirmS3AddProjectFile(UserToken, pPublicProjectID, pFileID, string.Empty); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Calls the service's AbortS3AddSessionDocument for the given document.
		/// </summary>
		public void AbortS3SessionDocument(string pPublicSessionID, int pDocumentID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.AbortS3AddSessionDocument(UserToken, pPublicSessionID, pDocumentID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Abandons a file begun with BeginS3AddProjectFile.
		/// </summary>
		public void AbortS3AddProjectFile(string pPublicProjectID, int pFileID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.AbortS3AddProjectFile(UserToken, pPublicProjectID, pFileID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Returns the service's deserialized reply rather than the file's bytes.
		/// </summary>
		public MirilixCollaborationResponse DownloadS3ProjectFile(string pPublicProjectID, int pFileID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.DownloadS3ProjectFile(out error, UserToken, pPublicProjectID, pFileID); return error; };
				ExecuteAction(function);

				if (error != 0)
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
		/// Session-document counterpart of DownloadS3ProjectFile.
		/// </summary>
		public MirilixCollaborationResponse DownloadS3SessionDocument(string pSessionID, int pDocumentID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.DownloadS3SessionDocument(out error, UserToken, pSessionID, pDocumentID); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Revision history of one item, with the usual pattern.
		/// </summary>
		public MirilixCollaborationResponse GetProjectItemHistory(string pPublicProjectID, int pFileID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;

				function = dsc => { xml = dsc.GetProjectItemHistory(out error, UserToken, pPublicProjectID, pFileID); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Deletes a project item; throws on a nonzero code.
		/// </summary>
		public void DeleteProjectItem(string pPublicProjectID, int pFileID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DeleteProjectItem(UserToken, pPublicProjectID, pFileID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Links a session to a project; throws on a nonzero code.
		/// </summary>
		public void LinkSessionToProject(string pPublicSessionID, string pPublicProjectID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.LinkSessionToProject(UserToken, pPublicSessionID, pPublicProjectID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Sessions linked to a project, with the usual pattern.
		/// </summary>
		public MirilixCollaborationResponse GetProjectSessions(string pPublicProjectID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.GetProjectSessions(out error, UserToken, pPublicProjectID); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Checks a project file out into a session and returns the deserialized reply.
		/// </summary>
		public MirilixCollaborationResponse CheckoutProjectFileToSession(string pPublicProjectID, int pPublicProjectItemID, string pPublicSessionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.CheckoutProjectFileToSession(out error, UserToken, pPublicProjectID, pPublicProjectItemID, pPublicSessionID); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Details of one session document, with the usual pattern.
		/// </summary>
		public MirilixCollaborationResponse GetSessionDocumentInfo(string pPublicSessionID, int pDocumentID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.GetSessionDocumentInfo(out error, UserToken, pPublicSessionID, pDocumentID); return error; };

				ExecuteAction(function);

				if (error != 0)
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
			// ret stays -1 when there is no shared client.
			int ret = -1;
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;

				// Leading and trailing slashes are trimmed and exactly one leading slash added,
				// inner slashes untouched: '//docs/plan.pdf/' becomes 'docs/plan.pdf' and then
				// '/docs/plan.pdf', and an empty path becomes '/'. A null path throws
				// NullReferenceException.
				var path = pProjectPath.Trim(new char[] { '/' });
				path = $"/{path}";

				function = dsc => { ret = dsc.GetProjectItemIDFromPath(out error, UserToken, pPublicProjectID, path); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}

			return ret;
		}

		/// <summary>
		/// Renames a project; throws on a nonzero code.
		/// </summary>
		public void RenameProject(string pPublicProjectID, string pNewName)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.RenameProject(UserToken, pPublicProjectID, pNewName); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		//MAX-11794
		public bool IsProject(string pStudioID)
		{
			// Asks the service's ProjectExists; false when disconnected, and a nonzero code throws
			// rather than answering false.
			var ret = false;
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { ret = dsc.ProjectExists(out error, UserToken, pStudioID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}

			return ret;
		}

		//MAX-11794
		public bool IsSession(string pStudioID)
		{
			// Same as IsProject, using the service's SessionExists.
			var ret = false;
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { ret = dsc.SessionExists(out error, UserToken, pStudioID);  return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}

			return ret;
		}

		//MAX-11797
		public MirilixCollaborationResponse GetProjectUserAccessSettings(string pPublicProjectID)
		{
			// Project access settings with the usual throw-then-deserialize pattern.
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				var xml = string.Empty;
				function = dsc => { xml = dsc.GetProjectUserAccessSettings(out error, UserToken, pPublicProjectID); return error; };
				ExecuteAction(function);

				if (error != 0)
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

		//MAX-11797
		public void UpdateUserAccess(string pPublicProjectID, string pUserEmail, int pStatus)
		{
			// pStatus is sent as an int, with the email ahead of the project ID in the service
			// call.
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateProjectUserAccess(UserToken, pUserEmail, pPublicProjectID, pStatus); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		//MAX-11797
		public void UpdateProjectSettings(string pPublicProjectID, int pAccessControlMode, bool pNotifications)
		{
			// Sends the access control mode and notification flag as given; throws on a nonzero
			// code.
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateProjectSettings(UserToken, pPublicProjectID, pAccessControlMode, pNotifications); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		//MAX-12241
		public void InviteToProject(string pPublicProjectID, string pInviteeEmail, string pInviteMessage)
		{
			// Sends the invitee email and message as given; throws on a nonzero code.
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.InviteToProject(UserToken, pPublicProjectID, pInviteeEmail, pInviteMessage); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		//MAX-12622
		public void InviteToSession(string pPublicSessionID, string pEmailList, string pInviteMessage)
		{
			// pEmailList goes to the service as one string; no splitting or checking of the list
			// happens here.
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.InviteToSession(UserToken, pPublicSessionID, pEmailList, pInviteMessage); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Moves the subtree at pFromProjectItemID under pToProjectItemID with pNewName; throws on
		/// a nonzero code.
		/// </summary>
		public void MoveProjectSubtree(string pPublicProjectID, int pFromProjectItemID, int pToProjectItemID, string pNewName)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.MoveProjectSubtree(UserToken, pPublicProjectID, pFromProjectItemID, pToProjectItemID, pNewName); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Returns the ID the service gives the copy, or -1 when disconnected; a nonzero code
		/// throws.
		/// </summary>
		public int CopyProjectFile(string pPublicProjectID, int pProjectFileID, int pProjectFolderID, string pNewFileName)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				int id = -1;
				function = dsc => { id = dsc.CopyProjectFile(out error, UserToken, pPublicProjectID, pProjectFileID, pProjectFolderID, pNewFileName); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return id;
			}

			return -1;
		}

		/// <summary>
		/// Uploads a 3D view in one request and returns its ID, or -1 when disconnected.
		/// </summary>
		public int Upload3DView(string pPublicSessionID, int pDocumentID, int pAnnotationXRef, int pPageIndex, string pViewName, byte[] pBlob)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				int id = -1;
				function = dsc => { id = dsc.Upload3DView(out error, UserToken, pPublicSessionID, pDocumentID, pAnnotationXRef, pPageIndex, pViewName, pBlob); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return id;
			}

			return -1;
		}

		/// <summary>
		/// Opens a chunked 3D view upload and returns its key, or null when disconnected.
		/// </summary>
		public string Upload3DViewStart(string pPublicSessionID, int pDocumentID, int pAnnotationXRef, int pPageIndex, string pViewName)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string key = string.Empty;
				function = dsc => { key = dsc.Upload3DViewStart(out error, UserToken, pPublicSessionID, pDocumentID, pAnnotationXRef, pPageIndex, pViewName); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return key;
			}

			return null;
		}

		/// <summary>
		/// Any nonzero code throws, so this returns 0 on success and -1 only without a shared
		/// client.
		/// </summary>
		public int Upload3DViewChunk(string pPublicSessionID, string pUploadKey, byte[] pBlob)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc =>
				{
					error = dsc.Upload3DViewChunk(UserToken, pPublicSessionID, pBlob, pUploadKey);
					return error;
				};
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return error;
			}

			return -1;
		}

		/// <summary>
		/// Returns the new view ID from the finalize step.
		/// </summary>
		public int Upload3DViewFinalize(string pPublicSessionID, string pUploadKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				int viewID = -1;
				function = dsc =>
				{
					viewID = dsc.Upload3DViewFinalize(out error, UserToken, pPublicSessionID, pUploadKey);
					return error;
				};
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return viewID;
			}

			return -1;
		}

		/// <summary>
		/// Cancels a chunked 3D view upload with no empty-key guard; a nonzero code throws.
		/// </summary>
		public void Upload3DViewCancel(string pPublicSessionID, string pUploadKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.Upload3DViewCancel(UserToken, pPublicSessionID, pUploadKey); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Whole 3D view blob in one request; a nonzero code throws.
		/// </summary>
		public byte[] Download3DView(string pPublicSessionID, int pViewID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				byte[] blob = null;
				function = dsc => { blob = dsc.Download3DView(out error, UserToken, pPublicSessionID, pViewID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
				return blob;
			}

			return null;
		}

		/// <summary>
		/// Returns the key for Download3DViewChunk and Download3DViewFinalize, which identify the
		/// view by session and view ID; null when disconnected.
		/// </summary>
		public string Download3DViewStart(string pPublicSessionID, int pDocumentID, int pViewID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string key = string.Empty;
				function = dsc => { key = dsc.Download3DViewStart(out error, UserToken, pPublicSessionID, pViewID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return key;
			}

			return null;
		}

		/// <summary>
		/// Same clamp-then-update cursor rule as DownloadProjectFileChunk.
		/// </summary>
		public byte[] Download3DViewChunk(string pPublicSessionID, int pViewID, string pDownloadKey, int pChunkSize, ref int pPosition)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				byte[] blob = null;
				int position = Math.Max(pPosition, 0);
				function = dsc => { blob = dsc.Download3DViewChunk(UserToken, pPublicSessionID, pViewID, pDownloadKey, pChunkSize, ref position, out error); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				pPosition = position;

				return blob;
			}

			return null;
		}

		/// <summary>
		/// Closes the chunked 3D view download; throws on a nonzero code.
		/// </summary>
		public void Download3DViewFinalize(string pPublicSessionID, int pViewID, string pDownloadKey)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.Download3DViewFinalize(UserToken, pPublicSessionID, pViewID, pDownloadKey); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Lists a document's 3D views, deserializing a non-empty reply.
		/// </summary>
		public MirilixCollaborationResponse GetDocument3DViews(string pPublicSessionID, int pDocumentID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.GetDocument3DViews(out error, UserToken, pPublicSessionID, pDocumentID); return error; };

				ExecuteAction(function);

				// Code 30000 gives a null result instead of an exception; every other nonzero code
				// throws.
				if (error == 30000)
				{
					return null;
				}

				if (error != 0)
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
		/// Deletes a project; throws on a nonzero code.
		/// </summary>
		public void DeleteProject(string pPublicProjectID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DeleteProject(UserToken, pPublicProjectID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Returns the ID as returned by the service's CleansePublicID, or null when disconnected.
		/// </summary>
		public string CleansePublicID(string pPublicID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string cleansedID = string.Empty;
				function = dsc => { cleansedID = dsc.CleansePublicID(out error, UserToken, pPublicID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return cleansedID;
			}

			return null;
		}

        /// <summary>
        /// Looks up text for a code on the shared client outside ExecuteAction; any exception
        /// yields null and the service's own error code is ignored. ExecuteAction calls this for
        /// codes CErrorCodes does not recognise.
        /// </summary>
        public string GetErrorMessage(int pErrorCode)
        {
            string strErrorMessage = null;

            if (CheckConnection())
            {
                int error = 0;
                try
                {
                    // Reading UserToken here can itself send a token request on the shared client
                    // when the cache is empty.
                    strErrorMessage = m_oDataServiceClient.GetErrorMessage(out error, UserToken, pErrorCode);
                }
                catch
                {
                    strErrorMessage = null;
                }
            }

            return strErrorMessage;
        }

        /// <summary>
        /// Revision counterpart of DownloadS3ProjectFile.
        /// </summary>
        public MirilixCollaborationResponse DownloadS3ProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.DownloadS3ProjectFileVersion(out error, UserToken, pPublicProjectID, pProjectItemID, pRevisionID); return error; };

				ExecuteAction(function);

				if (error != 0)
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
		/// Calls ForgetSession with the public ID; throws on a nonzero code.
		/// </summary>
		public void ForgetSession(string pPublicSessionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.ForgetSession(UserToken, pPublicSessionID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Calls ForgetProject with the public ID; throws on a nonzero code.
		/// </summary>
		public void ForgetProject(string pPublicProjectID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.ForgetProject(UserToken, pPublicProjectID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Returns the revision ID the service reports, or -1 when disconnected.
		/// </summary>
		public int RestoreProjectFileVersion(string pPublicProjectID, int pProjectItemID, int pRevisionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				int newRevisionID = -1;
				function = dsc => { newRevisionID = dsc.RestoreProjectFileVersion(out error, UserToken, pPublicProjectID, pProjectItemID, pRevisionID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return newRevisionID;
			}

			return -1;
		}

		//MAX-20796
		public MirilixCollaborationResponse GetSessionDocumentsNew(string pPublicSessionID)
		{
			// Typed variant of GetSessionDocuments: throws on a nonzero code and deserializes any
			// non-null reply, so string.Empty still reaches the deserializer.
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.GetSessionDocuments(out error, UserToken, pPublicSessionID); return error; };

				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				if (xml != null)
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		//MAX-20796
		public MirilixCollaborationResponse GetDocumentMarkupsNew(int pSessionDocumentID)
		{
			// Typed variant of GetDocumentMarkups, with the same null-only reply test.
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.GetDocumentMarkups(out error, UserToken, pSessionDocumentID); return error; };

				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				if (xml != null)
				{
					return Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(xml);
				}
			}

			return null;
		}

		//MAX-20796
		public MirilixCollaborationResponse GetMarkupResourcesNew(int pMarkupID)
		{
			// Unlike GetMarkupResources this throws on a nonzero code and skips only an empty
			// reply.
			Func<IStudioDataService, int> function;
			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.GetMarkupResources(out error, UserToken, pMarkupID); return error; };

				ExecuteAction(function);

				if (error != 0)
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

		//MAX-20796
		public MirilixCollaborationResponse GetDocumentSequencesNew(int pDocumentID)
		{
			// Typed variant of GetDocumentSequences.
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				string xml = string.Empty;
				function = dsc => { xml = dsc.GetDocumentSequences(out error, UserToken, pDocumentID); return error; };
				ExecuteAction(function);

				if (error != 0)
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
		/// Calls FinalizeRollback for the session; throws on a nonzero code.
		/// </summary>
		public void FinalizeRollback(string pSessionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.FinalizeRollback(UserToken, pSessionID); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Every alert field is read from alertArgs inside the lambda, so alertArgs must not be
		/// null.
		/// </summary>
		public void SendAlert(AlertArgs alertArgs)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.SendAlert(UserToken, alertArgs.Recipients, alertArgs.Groups, alertArgs.Subjects, alertArgs.DisplayValue, alertArgs.PagePosition, alertArgs.SessionPublicId); return error; };
				ExecuteAction(function);

				// Code 30000 ends the call without an exception; any other nonzero code throws.
				if (error == 30000)
				{
					var email = StudioManager.Credentials.Email;
				}
				else if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// The ID array is sent as given, an empty array included; the same holds for MarkAlertRead
		/// and MarkAlertUnread.
		/// </summary>
		public void DismissAlert(int[] alertIDs)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.DismissAlert(UserToken, alertIDs); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Marks the given alerts read; throws on a nonzero code.
		/// </summary>
		public void MarkAlertRead(int[] alertIDs)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.MarkAlertRead(UserToken, alertIDs); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// Marks the given alerts unread; throws on a nonzero code.
		/// </summary>
		public void MarkAlertUnread(int[] alertIDs)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.MarkAlertUnread(UserToken, alertIDs); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
			}
		}

		/// <summary>
		/// error is passed by ref, and a nonzero value throws after the call.
		/// </summary>
		public AlertResponse[] GetAlerts()
		{
			if (CheckConnection())
			{
				int error = 0;
				AlertResponse[] alerts = null;
				Func<IStudioDataService, int> function = dsc => { alerts = dsc.GetAlerts(ref error, UserToken); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return alerts;
			}

			return null;
		}

		#endregion

		#region AppSite Services

		/// <summary>
		/// No token is sent, so this needs only a shared client, not a prior Login; returns the
		/// service code or -1.
		/// </summary>
		public int LostPassword(string userEmail)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.LostPassword(userEmail);  return error; };
				ExecuteAction(function);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// Returns the service code without updating the credentials provider, so later token
		/// refreshes use whatever it holds.
		/// </summary>
		public int ChangePassword(string userEmail, string oldPassword, string newPassword)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.ChangePassword(userEmail, oldPassword, newPassword); return error; };
				ExecuteAction(function);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// Sends the token with the new display settings and returns the service code.
		/// </summary>
		public int UpdateAccount(string defaultName, bool showEmail)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateAccount(UserToken, defaultName, showEmail); return error; };
				ExecuteAction(function);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// No token is sent; returns the service code, or -1 without a shared client.
		/// </summary>
		public int CreateAccount(string userEmail, string userPassword, string defaultName, bool showEmail, string language)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.CreateAccount(userEmail, userPassword, defaultName, showEmail, language); return error; };
				ExecuteAction(function);
				return error;
			}

			return -1;
		}

		/// <summary>
		/// The two flags are sent as 1 or 0, pVersion and the nullable pPermissions as given;
		/// returns the SessionData or throws on a nonzero code.
		/// </summary>
		public SessionData CreateSession(string pSessionName, bool pEmailNotifications, bool pRestrictAttendees, int pVersion, int? pPermissions)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				SessionData sessionData = null;
				function = dsc => { sessionData = dsc.CreateSession(out error, UserToken, pSessionName, pEmailNotifications ? 1 : 0, pRestrictAttendees ? 1 : 0, pVersion, pPermissions); return error; };

				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}
				return sessionData;
			}

			return null;
		}

		/// <summary>
		/// Nullable arguments pass through unchanged; restrictAttendees comes before
		/// emailNotifications here, whereas CreateSession takes the notification flag first.
		/// </summary>
		public SessionData UpdateSession(string pPublicSessionId, string sessionName, bool? restrictAttendees, bool? emailNotifications, int? v1Permissions)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				SessionData sessionData = null;
				function = dsc => { sessionData = dsc.UpdateSession(out error, UserToken, pPublicSessionId, sessionName, restrictAttendees, emailNotifications, v1Permissions); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return sessionData;
			}

			return null;
		}

		/// <summary>
		/// Returns the service code without throwing; with no shared client it returns 30000, the
		/// code GetDocument3DViews and SendAlert do not throw for, instead of the -1 used
		/// elsewhere.
		/// </summary>
		public int ExitSession(string pSessionPublicID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.ExitSession(UserToken, pSessionPublicID); return error; };

				ExecuteAction(function);

				return error;
			}

			return 30000;
		}

		/// <summary>
		/// Returns the service code, or 30000 without a shared client; the nullable user ID is
		/// passed through.
		/// </summary>
		public int UpdateAttendeeAccess(string pPublicSessionId, string pAttendeeEmail, int? pAttendeeUserId, int pAttendeeAccess)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.UpdateAttendeeAccess(UserToken, pPublicSessionId, pAttendeeEmail, pAttendeeUserId, pAttendeeAccess); return error; };

				ExecuteAction(function);

				return error;
			}

			return 30000;
		}

		/// <summary>
		/// Returns the service code, or 30000 without a shared client.
		/// </summary>
		public int FinalizeSession(string pSessionPublicID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.FinalizeSession(UserToken, pSessionPublicID); return error; };

				ExecuteAction(function);

				return error;
			}

			return 30000;
		}

		/// <summary>
		/// Sends the status text and returns the code, or 30000 when disconnected.
		/// </summary>
		public int SetStatus(string pPublicSessionID, string statusMessage)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.SetStatus(UserToken, pPublicSessionID, statusMessage); return error; };
				ExecuteAction(function);
				return error;
			}

			return 30000;
		}

		/// <summary>
		/// Unpacks PendingChat into the service's positional arguments, so pChat must not be null;
		/// returns the code, or 30000.
		/// </summary>
		public int Chat(PendingChat pChat)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.Chat(UserToken, pChat.SessionID, pChat.ChatType, pChat.Message, pChat.DocumentID, pChat.PagePosition, pChat.ThreeDPosition, pChat.MarkupIDs); return error; };
				ExecuteAction(function);
				return error;
			}

			return 30000;
		}

		/// <summary>
		/// Returns the service code, or 30000 when disconnected.
		/// </summary>
		public int FollowMe(string publicSessionID)
		{
			Func<IStudioDataService, int> function;

			if (CheckConnection())
			{
				int error = 0;
				function = dsc => { error = dsc.FollowMe(UserToken, publicSessionID); return error; };
				ExecuteAction(function);
				return error;
			}

			return 30000;
		}

		/// <summary>
		/// Like GetAlerts, the code is passed by ref and a nonzero value throws.
		/// </summary>
		public GetIdentityResponse GetIdentity()
		{
			if (CheckConnection())
			{
				int error = 0;
				GetIdentityResponse response = null;
				Func<IStudioDataService, int> function = dsc => { response = dsc.GetIdentity(ref error, UserToken); return error; };
				ExecuteAction(function);

				if (error != 0)
				{
					throw new StudioException(error);
				}

				return response;
			}

			return null;
		}

		#endregion
	}
}
