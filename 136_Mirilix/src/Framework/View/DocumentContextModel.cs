using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Events;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using DradeZa;
using DradeZa.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ModelPageLayoutEnum = Mirilix.Types.Core.Enums.PageLayoutEnum;
using ModelZoomFitEnu = Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.ZoomFitEnu;

namespace Mirilix.Framework.View
{
	/// <summary>
	/// The model side of a document view, for the view models: the document's model, the active
	/// page, zoom, scroll offset, selected pages and active annotations of its DocumentContext,
	/// which stays the one that holds them. It follows the program's notices about that context
	/// and lets go of them when the context is closed.
	/// </summary>
	public sealed class DocumentContextModel : PropertyChangedNotifier, IDocumentContextModel
	{
		// The model's zoom fits and page layouts are those of the view by name; the view has no
		// automatic fit, and the engine's further layouts have no name among the model's.
		private static TTo ByName<TFrom, TTo>(TFrom pValue, TTo pUnnamed) where TFrom : struct where TTo : struct
		{
			return Enum.TryParse(pValue.ToString(), out TTo value) ? value : pUnnamed;
		}

		private static int s_iLastContextId;

		private readonly DocumentContext m_oContext;
		private readonly IDocumentsCollection m_oDocuments;
		private readonly RangeObservableCollection<int> m_oSelectedPageIndexes;
		private IActiveAnnotationsCollection m_oActiveAnnotations;
		private IAnnotationModel m_oPrimaryActiveAnnotation;
		private bool m_bDisposed;

		public DocumentContextModel(DocumentContext pContext, IDocumentsCollection pDocuments)
		{
			m_oContext = pContext;
			m_oDocuments = pDocuments;
			ContextId = Interlocked.Increment(ref s_iLastContextId);
			m_oSelectedPageIndexes = new RangeObservableCollection<int>();
			m_oActiveAnnotations = new ActiveAnnotationsCollection();

			Redline.Core.OnDocumentContextUpdate += OnDocumentContextUpdate;
			Redline.Core.OnDocumentContextPageSwitch += OnDocumentContextPageSwitch;
			Redline.Core.OnAnnotationsSwitch += OnAnnotationsSwitch;
			Redline.Core.OnSelectedPagesUpdate += OnSelectedPagesUpdate;
			Redline.Core.OnDocumentContextClosed += OnDocumentContextClosed;

			ReadActiveAnnotations();
			OnSelectedPagesUpdate();
		}

		#region IPresentationContextModel

		public int ContextId { get; }

		public override string ToString() => m_oContext.Document?.BaseFileName ?? base.ToString();

		#endregion

		#region IDocumentContextModel

		public IDocumentModel DocumentModel => m_oDocuments.FindKey(m_oContext.Document.Key);

		public IPageModel ActivePageModel
		{
			get
			{
				IPagesCollection pages = DocumentModel?.Pages;
				int index = m_oContext.ActivePageIndex;
				return pages != null && index >= 0 && index < pages.Count ? pages[index] : null;
			}
		}

		public int ActivePageIndex => m_oContext.ActivePageIndex;

		/// <summary>
		/// The context places the new page in its own canvas, so the sizes are not needed here;
		/// offsetChanged says whether that moved the view.
		/// </summary>
		public void SetActivePageIndex(int newIndex, BBSizeF viewSize, BBSizeF newSize, out bool offsetChanged)
		{
			BBPointF oldOffset = m_oContext.Offset;
			m_oContext.ActivePageIndex = newIndex;
			offsetChanged = m_oContext.Offset != oldOffset;
		}

		public void SetPagePosition(int index, BBPointF offset)
		{
			m_oContext.ActivePageIndex = index;
			m_oContext.SetOffset(offset, true);
		}

		public RangeObservableCollection<int> SelectedPageIndexes => m_oSelectedPageIndexes;

		public ModelZoomFitEnu ScaleType
		{
			get { return ByName(m_oContext.ScaleType, ModelZoomFitEnu.Custom); }
			set { m_oContext.SetScale(m_oContext.Scale, ViewScaleType(value), true); }
		}

		private static ZoomFitEnu ViewScaleType(ModelZoomFitEnu pScaleType)
		{
			if (!Enum.TryParse(pScaleType.ToString(), out ZoomFitEnu scaleType))
			{
				throw new NotSupportedException("The document view has no zoom fit " + pScaleType);
			}
			return scaleType;
		}

		/// <summary>
		/// A layout of the engine that the model's list does not name reads as None.
		/// </summary>
		public ModelPageLayoutEnum PageLayout
		{
			get { return ByName(m_oContext.PageLayout, ModelPageLayoutEnum.None); }
			set
			{
				DradeZa.PageLayoutEnum pageLayout = ByName(value, m_oContext.PageLayout);
				if (m_oContext.PageLayout != pageLayout)
				{
					m_oContext.PageLayout = pageLayout;
					NotifyPropertyChanged(nameof(PageLayout));
				}
			}
		}

		public float Scale
		{
			get { return m_oContext.Scale; }
			set { m_oContext.SetScale(value, m_oContext.ScaleType, true); }
		}

		public BBPointF Offset
		{
			get { return m_oContext.Offset; }
			set { m_oContext.SetOffset(value, true); }
		}

		public void SetOffsetAndScale(BBPointF offset, float scale, ModelZoomFitEnu scaleType)
		{
			m_oContext.SetScale(scale, ViewScaleType(scaleType), false);
			m_oContext.SetOffset(offset, true);
		}

		public IActiveAnnotationsCollection ActiveAnnotations
		{
			get { return m_oActiveAnnotations; }
			set
			{
				if (!ReferenceEquals(m_oActiveAnnotations, value))
				{
					m_oActiveAnnotations = value;
					NotifyPropertyChanged(nameof(ActiveAnnotations));
				}
			}
		}

		public IAnnotationModel PrimaryActiveAnnotation
		{
			get { return m_oPrimaryActiveAnnotation; }
			set
			{
				if (!ReferenceEquals(m_oPrimaryActiveAnnotation, value))
				{
					m_oPrimaryActiveAnnotation = value;
					NotifyPropertyChanged(nameof(PrimaryActiveAnnotation));
				}
			}
		}

		/// <summary>
		/// Selects the markups of the given models in the context; the context's selection notice
		/// then brings ActiveAnnotations and PrimaryActiveAnnotation in step.
		/// </summary>
		public void SyncActiveAnnotations(List<IAnnotationModel> pActiveAnnotations)
		{
			HashSet<string> keys = new HashSet<string>(pActiveAnnotations.Select(a => a.Key));
			List<Annotation> annotations = new List<Annotation>();
			foreach (Page page in m_oContext.Document.DocCatalog.Pages)
			{
				annotations.AddRange(page.Annotations.FindAll(a => keys.Contains(a.Key)));
			}
			m_oContext.SelectAnnotations(annotations);
			ReadActiveAnnotations();
		}

		#endregion

		#region Context notices

		private void OnDocumentContextUpdate(DocumentContext pDocumentContext, bool pFollowing)
		{
			if (pDocumentContext == m_oContext)
			{
				NotifyPropertyChanged(nameof(Scale));
				NotifyPropertyChanged(nameof(ScaleType));
				NotifyPropertyChanged(nameof(Offset));
			}
		}

		private void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
		{
			if (pDocumentContext == m_oContext)
			{
				NotifyPropertyChanged(nameof(ActivePageIndex));
				NotifyPropertyChanged(nameof(ActivePageModel));
			}
		}

		private void OnAnnotationsSwitch(List<Annotation> pAnnotations)
		{
			if (Redline.Core.ActiveDocumentContext == m_oContext)
			{
				ReadActiveAnnotations();
			}
		}

		private void OnSelectedPagesUpdate()
		{
			if (Redline.Core.ActiveDocumentContext == m_oContext)
			{
				m_oSelectedPageIndexes.ResetToRange(m_oContext.GetSelectedPages(false) ?? new List<int>());
			}
		}

		private void OnDocumentContextClosed(DocumentContext pDocumentContext)
		{
			if (pDocumentContext == m_oContext)
			{
				Dispose();
			}
		}

		/// <summary>
		/// The models of the context's active annotations, the first of them the primary one.
		/// </summary>
		private void ReadActiveAnnotations()
		{
			IDocumentModel documentModel = DocumentModel;
			List<IAnnotationModel> models = documentModel == null
				? new List<IAnnotationModel>()
				: m_oContext.ActiveAnnotations.Select(a => documentModel.DocumentAnnotations.Find(a.Key)).Where(m => m != null).ToList();
			if (m_oActiveAnnotations is ActiveAnnotationsCollection activeAnnotations)
			{
				activeAnnotations.Reset(models);
			}
			else
			{
				m_oActiveAnnotations.Clear();
				models.ForEach(m_oActiveAnnotations.Add);
			}
			PrimaryActiveAnnotation = models.FirstOrDefault();
		}

		#endregion

		public void Dispose()
		{
			if (m_bDisposed)
			{
				return;
			}
			m_bDisposed = true;
			Redline.Core.OnDocumentContextUpdate -= OnDocumentContextUpdate;
			Redline.Core.OnDocumentContextPageSwitch -= OnDocumentContextPageSwitch;
			Redline.Core.OnAnnotationsSwitch -= OnAnnotationsSwitch;
			Redline.Core.OnSelectedPagesUpdate -= OnSelectedPagesUpdate;
			Redline.Core.OnDocumentContextClosed -= OnDocumentContextClosed;
			m_oActiveAnnotations.Dispose();
		}
	}
}
