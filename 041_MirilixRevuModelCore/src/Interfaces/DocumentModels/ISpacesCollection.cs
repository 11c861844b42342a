namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	/// <summary>
	/// The spaces of a page, or the child spaces of a space.
	/// </summary>
	public interface ISpacesCollection : IReadOnlySpacesCollection
	{
	}
}
