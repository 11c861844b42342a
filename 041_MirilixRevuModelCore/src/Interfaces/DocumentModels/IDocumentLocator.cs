/*
 * Maps a base model to an IDocumentModel.
 */
namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	public interface IDocumentLocator
	{
		IDocumentModel Find(IBaseModel pBaseModel);
	}
}
