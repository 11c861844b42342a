/*
 * A read-only, change-notifying list of spaces with Contains, IndexOf and string lookup through
 * Find.
 */
using Mirilix.Core.Utilities.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	public interface IReadOnlySpacesCollection : INotifyCollectionChanged, IEnumerable<ISpaceModel>, IReadOnlyCollection<ISpaceModel>, IReadOnlyList<ISpaceModel>
	{
		bool Contains(ISpaceModel pAnnotationModel);
		int IndexOf(ISpaceModel pAnnotationModel);
		ISpaceModel Find(string pKeys);
	}
}
