/*
 * A read-only, change-notifying list of pages, searchable by instance through Contains and IndexOf
 * or by key through Find.
 */
using Mirilix.Core.Utilities.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.Generic;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	public interface IPagesCollection : INotifyCollectionChanged, IEnumerable<IPageModel>, IReadOnlyCollection<IPageModel>, IReadOnlyList<IPageModel>, IBaseModel, INotifyPropertyChanged
    {
		bool Contains(IPageModel pPageModel);
		int IndexOf(IPageModel pPageModel);
		IPageModel Find(string pKey);
	}
}
