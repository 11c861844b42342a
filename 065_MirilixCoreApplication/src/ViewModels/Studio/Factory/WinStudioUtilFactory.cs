/*
 * Supplies the Windows implementations behind AStudioUtilFactory: Newtonsoft JSON settings, a
 * SignalR factory, and S3-backed upload and download operations for project files and session
 * documents. Create either reuses or registers one shared instance with StudioUtilFactory, or
 * makes a standalone one when asked. The Studio converter settings are built on the plain JSON
 * settings and add a binder that maps one assembly name to another during type binding. Each
 * transfer method passes its arguments on to a new operation object, so timeouts, cancellation and
 * logging behave as those classes define.
 */
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Dependencies.Studio;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;
using Mirilix.Studio.Client.SDK.StudioUtilities;
using Mirilix.Studio.API.Model;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Sessions.ServerState.SignalR;
using System;
using Mirilix.Studio.Client.SDK.Projects;
using System.Threading;

namespace Mirilix.Core.Application.ViewModels.Studio.Factory {
	/// <summary>
	/// This class is used to provide utility methods/classes to interact with Studio server for Windows-specific code.
	/// </summary>
	public class WinStudioUtilFactory : AStudioUtilFactory {
		/// <summary>
		/// If StudioUtilFactory.Worker already holds a WinStudioUtilFactory it is returned, so
		/// repeated calls register nothing new; otherwise a fresh instance is handed to
		/// StudioUtilFactory.Create. Passing false skips registration and leaves Worker as it is.
		/// </summary>
		public static WinStudioUtilFactory Create(bool pInitializeSingleton = true) {
			if (pInitializeSingleton) {
				if (StudioUtilFactory.Worker is WinStudioUtilFactory) {
					return StudioUtilFactory.Worker as WinStudioUtilFactory;
				}

				WinStudioUtilFactory workerFactory = new WinStudioUtilFactory();
				StudioUtilFactory.Create(workerFactory);
				return workerFactory;
			} else {
				return new WinStudioUtilFactory();
			}
		}

		/// <summary>
		/// BBNameHandling is cast straight to Newtonsoft's TypeNameHandling, so its numeric values
		/// must line up with that enum's members.
		/// </summary>
		public override Newtonsoft.Json.JsonSerializerSettings GetJsonSerializerSettings(BBNameHandling pNameHandling) {

			// A new settings object is built on each call, so one caller's changes do not reach
			// others; output is unindented and dictionaries go through DictionaryAsArrayResolver.
			return new Newtonsoft.Json.JsonSerializerSettings() {
				Formatting = Newtonsoft.Json.Formatting.None,
				TypeNameHandling = (Newtonsoft.Json.TypeNameHandling)pNameHandling,
				ContractResolver = new DictionaryAsArrayResolver()
			};
		}

		public override Newtonsoft.Json.JsonSerializerSettings GetStudioConverterSerializerSettings(BBNameHandling pNameHandling) {
			System.Collections.Generic.Dictionary<string, string> mapping = new System.Collections.Generic.Dictionary<string, string>() {
				{"Mirilix.Studio.API.Model" , "Mirilix.Studio.API.Client"}
			};

			// Starts from the plain settings so both share formatting, type-name handling and
			// resolver; only the binder is added on top.
			var nsettings = GetJsonSerializerSettings(pNameHandling);
			nsettings.Binder = new Utils.CustomSerializer.StudioSerializationBinder() { AssemblyMapping = mapping };

			return nsettings;
		}

		public override ISignalRFactory GetSignalRFactory() {
			return new SignalRFactory();
		}

		public override IProjectFileUploadOperation GetProjectUploadOperation(Func<Task<StudioProjectFileInfo>> pGetS3Location, Action pConfirmAction, Action pCancelAction, CancellationToken pCancellationToken, TimeSpan pTimeOut, IStudioLogger pLogger) {
			//This is the old Amazon Operation class
			return new Models.Amazon.Projects.AmazonS3ProjectFileUploadOperation(pGetS3Location, pConfirmAction, pCancelAction, pCancellationToken, pTimeOut, pLogger);
		}

		public override IDownloadOperation GetProjectDownloadOperation(Func<Task<StudioProjectFileInfo>> pGetS3Location, CancellationToken pCancellationToken, TimeSpan pTimeout, IStudioLogger pLogger) {
			//This is the old Amazon Operation class
			return new Mirilix.Core.Application.ViewModels.Studio.Models.Amazon.Projects.AmazonS3ProjectFileDownloadOperation(pGetS3Location, pCancellationToken, pTimeout, pLogger);
		}

		/// <summary>
		/// Unlike the project operations, session operations also take the StudioEndpoint, and
		/// their confirm and cancel callbacks return tasks.
		/// </summary>
		public override ISessionDocumentUploadOperation GetSessionUploadOperation(Func<Task<SessionDocumentDto>> pGetS3Location, Func<Task> pConfirmAction, Func<Task> pCancelAction, CancellationToken pCancellationToken, TimeSpan pTimeOut, IStudioLogger pLogger, StudioEndpoint endpoint) {
			return new Models.Amazon.Sessions.AmazonS3SessionFileUploadOperation(pGetS3Location, pConfirmAction, pCancelAction, pCancellationToken, pTimeOut, pLogger, endpoint);
		}

		public override IDownloadOperation GetSessionDownloadOperation(Func<Task<SessionDocumentDto>> pGetS3Location, CancellationToken pCancellationToken, TimeSpan pTimeout, IStudioLogger pLogger, StudioEndpoint endpoint) {
			return new Models.Amazon.Sessions.AmazonS3SessionDocumentDownloadOperation(pGetS3Location, pCancellationToken, pTimeout, pLogger, endpoint);
		}
	}
}
