/*
 * Contract exposing one read-write boolean studio setting for the documents explorer.
 */
namespace Mirilix.Types.Core.Interfaces
{
    public interface IStudioSettings
    {
        bool StudioDocumentsExplorerShowDetails { get; set; }
    }
}
