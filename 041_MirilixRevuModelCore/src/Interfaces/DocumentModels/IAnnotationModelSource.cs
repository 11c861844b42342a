using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	/// <summary>
	/// Provides access to annotations
	/// </summary>
	public interface IAnnotationModelSource
	{
		/// <summary>
		/// Finds an <see cref="IAnnotationModel"/> given its key. Searches in this order: page, document, temp, and then throws.
		/// </summary>
		/// <param name="pKey">The annotation key to find.</param>
		/// <returns>The found annotation model.</returns>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException"></exception>
		IAnnotationModel Find(string pKey);
	}
}
