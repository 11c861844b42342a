using System;
using System.Threading.Tasks;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Studio.Client.SDK.Providers
{
	public delegate void DrawingRequestEventHandler(int requestCount);

	/// <summary>
	/// Read Permissions after PermissionsChanged is raised rather than caching an earlier value.
	/// </summary>
	public interface IDrawingPermissionsProvider : IAuthenticatedStudioConnectionConsumer
	{
		/// <summary>
		///     This notification gets raised whenever permissions change
		///     <para> Consume the permissions from this class </para>
		/// </summary>
		event EventHandler PermissionsChanged;

		/// <summary>
		/// Raised instead of a permissions change when the service cannot be reached.
		/// </summary>
		event EventHandler<ExceptionEventArgs> ServiceUnavailableError;

		IDrawingPermissions Permissions { get; }

		/// <summary>
		/// Completion of this task is what may trigger PermissionsChanged or
		/// ServiceUnavailableError.
		/// </summary>
		Task RefreshPermissions();
	}
}
