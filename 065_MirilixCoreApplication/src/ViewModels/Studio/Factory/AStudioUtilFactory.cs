using Mirilix.Core.Utilities.Dependencies.Studio;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.StudioUtilities;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;
using Mirilix.Studio.API.Model;
using Mirilix.Core.Utilities.Studio.Log;
using System.Threading.Tasks;
using System;
using System.Threading;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio.Factory {
	/// <summary>
	/// This class is platform-agnostic extension of StudioUtilFactory that can be used in Windows-specific or Mac-specific code.
	/// On the initialization of your program, you should initialize this class and inherit all platform-specific code in Windows/Mac-specific inheritors.
	/// </summary>
	public abstract class AStudioUtilFactory : IStudioUtilFactory {
		/// <summary>
		/// Get std JsonSerializerSettings for this platform
		/// </summary>
		public abstract Newtonsoft.Json.JsonSerializerSettings GetJsonSerializerSettings(BBNameHandling pNameNameHandling);

		/// <summary>
		/// Get std JsonSerializerSettings for this platform when we deal with converters from StudioApi
		/// </summary>
		public abstract Newtonsoft.Json.JsonSerializerSettings GetStudioConverterSerializerSettings(BBNameHandling pNameHandling);

		/// <summary>
		/// Get std ISignalRFactory for this platform
		/// </summary>
		public abstract ISignalRFactory GetSignalRFactory();

		/// <summary>
		/// Get std IProjectFileUploadOperation for this platform
		/// </summary>
		public abstract IProjectFileUploadOperation GetProjectUploadOperation(Func<Task<StudioProjectFileInfo>> GetS3Location, Action ConfirmAction, Action CancelAction, CancellationToken cancellationToken, TimeSpan Timeout, IStudioLogger Logger);

		/// <summary>
		/// Get std IProjectFileDownloadOperation for this platform
		/// </summary>
		public abstract IDownloadOperation GetProjectDownloadOperation(Func<Task<StudioProjectFileInfo>> GetS3Location, CancellationToken pCancellationToken, TimeSpan pTimeOut, IStudioLogger pLogger);

		/// <summary>
		/// Get std ISessionUploadOperation for this platform
		/// </summary>
		public abstract ISessionDocumentUploadOperation GetSessionUploadOperation(Func<Task<SessionDocumentDto>> pGetS3Location, Func<Task> pConfirmAction, Func<Task> pCancelAction, CancellationToken pCancellationToken, TimeSpan pTimeOut, IStudioLogger pLogger, StudioEndpoint endpoint);

		/// <summary>
		/// Get std ISessionDownloadOperation for this platform
		/// </summary>
		public abstract IDownloadOperation GetSessionDownloadOperation(Func<Task<SessionDocumentDto>> pGetS3Location, CancellationToken pCancellationToken, TimeSpan pTimeOut, IStudioLogger pLogger, StudioEndpoint endpoint);
	}
}
