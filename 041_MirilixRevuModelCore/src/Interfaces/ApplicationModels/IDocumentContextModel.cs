using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels
{
	public interface IDocumentContextModel : INotifyPropertyChanged, IPresentationContextModel, System.IDisposable
	{
		IDocumentModel DocumentModel { get; }
		IPageModel ActivePageModel { get; }
		int ActivePageIndex { get; }
		/// <summary>
		/// Reports through offsetChanged whether moving to the new page also moved the view offset,
		/// so callers can tell whether they need to reposition.
		/// </summary>
		void SetActivePageIndex(int newIndex, BBSizeF viewSize, BBSizeF newSize, out bool offsetChanged);
		void SetPagePosition(int index, BBPointF offset);
		RangeObservableCollection<int> SelectedPageIndexes { get; }
		
		ZoomFitEnu ScaleType { get; set; }
		PageLayoutEnum PageLayout { get; set; }
		float Scale { get; set; }
		BBPointF Offset { get; set; }
		/// <summary>
		/// Sets offset, scale and fit mode as one change, so listeners see a single consistent
		/// state instead of three partial updates.
		/// </summary>
		void SetOffsetAndScale(BBPointF offset, float scale, ZoomFitEnu scaleType);	//use when more than one property is changing, need to avoid raising property changed more than once

		/// <summary>
		/// Gets or sets all the annotations currently active (selected or otherwise manipulated) in this <see cref="IDocumentContextModel"/>.
		/// </summary>
		/// <remarks>
		/// This <see cref="IReadOnlyCollection{T}"/> is <see cref="IRefreshable"/> which returns annotations with group members added via their '<see cref="IAnnotationModel.GroupParentKey"/>'.
		/// </remarks>
		IActiveAnnotationsCollection ActiveAnnotations { get; set; }

		/// <summary>
		/// The one annotation treated as primary among the active annotations, for example the one
		/// whose properties drive the UI.
		/// </summary>
		IAnnotationModel PrimaryActiveAnnotation { get; set; }

		/// <summary>
		/// Replaces the active annotations with the given list, keeping ActiveAnnotations and
		/// PrimaryActiveAnnotation in step.
		/// </summary>
		void SyncActiveAnnotations(List<IAnnotationModel> pActiveAnnotations);
	}
}
