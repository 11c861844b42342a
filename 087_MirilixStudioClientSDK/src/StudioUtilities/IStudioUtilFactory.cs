using System;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Dependencies.Studio;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.SDK.StudioUtilities
{
	/// <summary>
	///     JsonSerializerSettings.NameHandling uses the type from this enum when retrieving list.
	///     <para> Run-time errors can be thrown when updating and new Studio endpoint types are created </para>
	/// </summary>
	public enum BBNameHandling
	{
		/// <summary>
		/// The member names match Newtonsoft.Json's TypeNameHandling values.
		/// </summary>
		None,
		Objects,
		Arrays,
		All,
		Auto
	}

	public interface IStudioUtilFactory
	{
		/// <summary>
		///     Create new JsonSerilaer Settings
		/// </summary>
		JsonSerializerSettings GetJsonSerializerSettings(BBNameHandling pNameHandling);

		/// <summary>
		///     Create new JsonSerilaer Settings include converts from server objects to SDK
		/// </summary>
		JsonSerializerSettings GetStudioConverterSerializerSettings(BBNameHandling pNameHandling);

		/// <summary>
		///     Create new SignalR Factory
		/// </summary>
		ISignalRFactory GetSignalRFactory();

		/// <summary>
		/// The confirm and cancel callbacks are synchronous here, while the session upload takes
		/// asynchronous ones.
		/// </summary>
		IProjectFileUploadOperation GetProjectUploadOperation(Func<Task<StudioProjectFileInfo>> pGetS3Location, Action pConfirmAction, Action pCancelAction, CancellationToken pCancellationToken,
			TimeSpan pTimeOut, IStudioLogger pLogger);

		/// <summary>
		/// Gets file download operation given session server
		/// </summary>
		IDownloadOperation GetProjectDownloadOperation(Func<Task<StudioProjectFileInfo>> GetS3Location, CancellationToken pCancellationToken,
			TimeSpan pTimeOut, IStudioLogger pLogger);

		/// <summary>
		/// The storage location is fetched lazily through the delegate; the endpoint selects which
		/// server the session document belongs to.
		/// </summary>
		ISessionDocumentUploadOperation GetSessionUploadOperation(Func<Task<SessionDocumentDto>> pGetS3Location,
			Func<Task> pConfirmAction, Func<Task> pCancelAction, CancellationToken pCancellationToken, TimeSpan pTimeOut,
			IStudioLogger pLogger, StudioEndpoint endpoint);


		/// <summary>
		/// Unlike the project download, this one also needs the endpoint of the session server.
		/// </summary>
		IDownloadOperation GetSessionDownloadOperation(Func<Task<SessionDocumentDto>> pGetS3Location, CancellationToken pCancellationToken,
			TimeSpan pTimeOut, IStudioLogger pLogger, StudioEndpoint endpoint);

	}
}
