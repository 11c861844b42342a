using Mirilix.Core.Logger;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using System.Runtime.CompilerServices;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	/// <summary>
	/// An <see cref="AnnotationMarkup"/> implementation
	/// </summary>
	/// <seealso cref="PDFAnnotationModel" />
	/// <seealso cref="IAnnotationMarkupModel" />
	public abstract class PDFAnnotationMarkupModel : PDFAnnotationModel, IAnnotationMarkupModel
	{
		private IAnnotationGroupModel _annotationGroupModel;

		protected PDFAnnotationMarkupModel(AnnotationMarkup pAnnotationMarkup)
			: base(pAnnotationMarkup)
		{
		}

		protected internal AnnotationMarkup AnnotationMarkup
		{
			get { return _annotation as AnnotationMarkup; }
		}

		internal void ReSyncModelGrouping()
		{
			// Only a group parent holds a group model whose members need resyncing.
			if (IsGroupParent)
			{
				(GroupParent as PDFAnnotationGroupModel)?.ResyncModel(this, AnnotationMarkup.GroupNesting);
			}
		}

		internal override void ReSyncModel(Annotation pAnnotation, ReSyncModelOptions pResyncOptions)
		{
			base.ReSyncModel(pAnnotation, pResyncOptions);

			if (pResyncOptions.RebuildAnnotationGroups)
			{
				ReSyncModelGrouping();
			}
		}

		internal override void StartEdit([CallerMemberName]string pPropertyName = null)
		{
			// The group parent's session opens after this one, and EndEdit closes it first, so the
			// sessions nest.
			base.StartEdit(pPropertyName);

			if (IsGroupChild)
			{
				PDFAnnotationMarkupModel child = (GroupParent as PDFAnnotationGroupModel)?.GroupParentMarkup as PDFAnnotationMarkupModel;
				// A parent that resolves to this annotation would open its own session again, so
				// it is logged instead of followed.
				if (child != this)
				{
					child?.StartEdit();
				}
				else
				{
					UtilitiesFactory.Worker.GetLogger().Warn(nameof(PDFAnnotationMarkupModel), "Annotation's parent is itself.  Make sure this annotation ID is the first item listed in GroupNesting.");
				}
			}
		}

		internal override void EndEdit([CallerMemberName]string pPropertyName = null)
		{
			if (IsGroupChild)
			{
				PDFAnnotationMarkupModel child = (GroupParent as PDFAnnotationGroupModel)?.GroupParentMarkup as PDFAnnotationMarkupModel;
				if (child != this)
				{
					child?.EndEdit();
				}
				else
				{
					UtilitiesFactory.Worker.GetLogger().Warn(nameof(PDFAnnotationMarkupModel), "Annotation's parent is itself.  Make sure this annotation ID is the first item listed in GroupNesting.");
				}
			}

			base.EndEdit(pPropertyName);
		}

		#region IAnnotationGroupModel

		/// <summary>
		/// Gets a value indicating whether this instance is a group parent.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is parent; otherwise, <c>false</c>.
		/// </value>
		public bool IsGroupParent
		{
			get { return AnnotationMarkup.HasGroupNesting || AnnotationMarkup.IsGroupedParent; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is group child.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is child; otherwise, <c>false</c>.
		/// </value>
		public bool IsGroupChild
		{
			get { return AnnotationMarkup.IsGroupedChild; }
		}

		/// <summary>
		/// Gets the group parent  model.  If the child model at
		/// the end of the hierarchy is unavailable this will return null.
		/// </summary>
		/// <value>
		/// The group model.
		/// </value>
		public IAnnotationGroupModel GroupParent
		{
			get
			{
				if (IsGroupParent)
				{
					// A cached group model keyed to another annotation is disposed and rebuilt
					// from this annotation's GroupNesting.
					if (_annotationGroupModel != null
						&& _annotationGroupModel.Key != Key)
					{
						_annotationGroupModel.Dispose();
						_annotationGroupModel = null;
					}
					if (_annotationGroupModel == null)
					{
						_annotationGroupModel = new PDFAnnotationGroupModel(this, AnnotationMarkup.GroupNesting);
					}
				}
				else
				{
					// A child keeps no group model of its own. It asks its parent annotation on
					// the page, so it gets null when that parent is not on the page.
					string parentKey = AnnotationMarkup.GroupParent?.Key;

					if (parentKey == null)
					{
						return null;
					}

					if (_annotationGroupModel != null
						&& _annotationGroupModel.Key != parentKey)
					{
						_annotationGroupModel.Dispose();
					}
					// The cache is cleared even when its key matched the parent; only a model with
					// a different key is disposed first.
					_annotationGroupModel = null;
					return (Page.Annotations.Find(parentKey) as PDFAnnotationMarkupModel)?.GroupParent;
				}

				return _annotationGroupModel;
			}
		}

		internal void UpdateGroupParent()
		{
			(GroupParent as PDFAnnotationGroupModel)?.ResyncModel(this, AnnotationMarkup.GroupNesting);
			NotifyPropertyChanged("GroupParent");
		}
		#endregion

		#region ISubjectable
		/// <summary>
		/// Gets or sets the subject of the annotation, unrestricted text.
		/// </summary>
		/// <value>
		/// The subject.
		/// </value>
		public string Subject
		{
			get { return AnnotationMarkup.Subject; }
			set
			{
				if (!Equals(value, Subject))
				{
					StartEdit();

					AnnotationMarkup.Subject = value;

					// Measure text is reformatted only when the label uses the Subject column, so
					// that the shown text follows the new subject.
					if (AnnotationMarkup.LabelReferencesColumn(nameof(Subject)))
					{
						AnnotationMarkup.ReformatMeasure(false, false);
					}

					EndEdit();
				}
			}
		}
		#endregion
	}
}
