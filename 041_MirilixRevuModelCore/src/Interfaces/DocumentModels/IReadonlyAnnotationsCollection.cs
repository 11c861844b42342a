using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	/// <summary>
	/// Annotations are created by the application but the individual properties are changed through the UndoRedo system, NOT directly on the object.
	/// </summary>
	public interface IReadonlyAnnotationsCollection : IBaseModel, INotifyPropertyChanged, INotifyCollectionChanged, IAnnotationModelSource, IReadOnlyCollection<IAnnotationModel>, IReadOnlyList<IAnnotationModel>
	{
		/// <summary>
		/// Membership and position checks against the document's annotations.
		/// </summary>
		bool Contains(IAnnotationModel pAnnotationModel);
		int IndexOf(IAnnotationModel pAnnotationModel);
	}
}
