/*
 * Adds a settable IStudioSettings and a setter for the default Show Details choice to the shared
 * explorer preferences.
 */
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IDocumentsExplorerPreferences : IExplorerPreferences
	{
		IStudioSettings StudioSettings { get; set; }

		void SetDefaultDocumentsShowDetails( bool pShowDetails );
	}
}
