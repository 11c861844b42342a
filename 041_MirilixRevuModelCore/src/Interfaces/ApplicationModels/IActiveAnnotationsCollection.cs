using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels
{
	/// <summary>
	/// Collections of <see cref="IAnnotationModel"/>s representing only the annotations directly active for manipulation (those provided directly in selection/mouse events).
	/// </summary>
	public interface IActiveAnnotationsCollection : System.Collections.Specialized.INotifyCollectionChanged, System.Collections.Generic.IList<IAnnotationModel>, System.Collections.Generic.ICollection<IAnnotationModel>, System.Collections.Generic.IEnumerable<IAnnotationModel>, System.Collections.IEnumerable, System.IDisposable
	{
		/// <summary>
		/// Resets this <see cref="IActiveAnnotationsCollection"/> (and its underlying list) and adds given <paramref name="pAnnotations"/>.
		/// </summary>
		void Reset(System.Collections.Generic.List<IAnnotationModel> pAnnotations);

		/// <summary>
		/// Provides annotations with group relationships added.
		/// </summary>
		/// <remarks>
		/// This basically returns this <see cref="IActiveAnnotationsCollection"/> <see cref="Add(IAnnotationModel)"/>'d with all <see cref="IReadonlyAnnotationsCollection"/> member that have the same <see cref="IAnnotationModel.GroupParentKey"/>
		/// </remarks>
		IReadOnlyCollectionNotifyCollectionChanged<IAnnotationModel> AnnotationsWithGroups { get; }

		/// <summary>
		/// Sub-selection marks individual members inside a selected group without changing which
		/// annotations are active.
		/// </summary>
		void AddSubSelect(IAnnotationModel pAnnotation);
		/// <summary>
		/// Removes one annotation from the sub-selection only; the active list itself is left as it
		/// is.
		/// </summary>
		void RemoveSubSelect(IAnnotationModel pAnnotation);
		/// <summary>
		/// Empties the sub-selection while keeping the active annotations.
		/// </summary>
		void ClearSubSelect();
	}
}
