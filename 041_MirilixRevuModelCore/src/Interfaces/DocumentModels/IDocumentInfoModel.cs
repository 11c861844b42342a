/*
 * Exposes document file information; only Author is settable, and the Created and LastModified
 * times may be null.
 */
using Mirilix.Core.Utilities.Collections;
using System;
using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	public interface IDocumentInfoModel : IKeyed, IBaseModel, INotifyPropertyChanged
	{
		String Author { get; set; }
		DateTimeOffset? Created { get; }
		DateTimeOffset? LastModified { get; }

		long FileSize { get; }
	}
}
