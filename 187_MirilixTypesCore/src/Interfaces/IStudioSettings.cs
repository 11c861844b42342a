/*
 * Declares a settings contract with a single read-write boolean property.
 */
namespace Mirilix.Types.Core.Interfaces
{
	public interface IStudioSettings
	{
		bool StudioDocumentsExplorerShowDetails
		{
			get;
			set;
		}
	}
}
