/*
 * Serves annotation models for tool chest entries from a private document set, kept apart from the
 * documents open in the main view. Find turns a key into an annotation through the lookup table,
 * then scans the pages of that annotation's document for the matching model. The constructor wires
 * the documents, document models and batch manager together and routes their refresh requests to
 * the main view's refresh.
 */
using Mirilix.Core.Framework.Support.Annotations;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Windows.Support.Annotations;

namespace Mirilix.Windows.Tabs.ToolChest
{
	using Redline = Mirilix.Framework.Redline;
	using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
	class ToolChestModelSource : IAnnotationModelSource
	{
		ToolChestLookupTable _tbl;

		PDFDocumentsCollection _docsModel;
		Documents _docs;
		BatchAnnotationManager _bam;

		public IAnnotationModel Find(string key)
		{
			Annotation a = _tbl.GetAnnotationByKey(key);
			if (a == null)
			{
				return null;
			}

			// The first page that knows the key wins; if no page has a model for it, the result is
			// null.
			foreach (IPageModel page in _docsModel.Find(a.Document).Pages)
			{
				IAnnotationModel am = ((IAnnotationModelSource)page.Annotations).Find(a.Key);
				if (am != null)
				{
					return am;
				}
			}
			return null;
		}

		public ToolChestModelSource(ToolChestLookupTable tbl)
		{
			_docs = new Documents(Redline.Core.Documents.GlobalPDFRes);
			_docsModel = new PDFDocumentsCollection(_docs);
			_bam = new BatchAnnotationManager(_docs, _docsModel);

			RefreshViewDispatcher rvd = new RefreshViewDispatcher(_bam);
			rvd.RefreshRequired += (sender, refreshRequiredEventArgs) =>
				{
					GraphicsUtil.RefreshFlags flags = GraphicsUtil.RefreshFlags.None;
					// Object-level refreshes also invalidate views; any other refresh type passes
					// no flags.
					if (refreshRequiredEventArgs.RefreshType == RefreshTypeEnum.Object)
						flags = GraphicsUtil.RefreshFlags.ObjectChange | GraphicsUtil.RefreshFlags.InvalidateViews;
					((IRefreshView)Redline.Core).DoViewRefresh(refreshRequiredEventArgs.Document, flags);
				};

			_docsModel.InitializeServices(_bam, rvd);
			_tbl = tbl;
		}

		/// <summary>
		/// Subscriptions go to the private Documents object, so listeners hear updates from the
		/// tool chest document set only.
		/// </summary>
		public event HandlerAnnotation OnAnnotationUpdate
		{
			add { _docs.OnAnnotationUpdate += value; }
			remove { _docs.OnAnnotationUpdate -= value; }
		}

		public event Mirilix.Framework.Support.Annotations.BatchAnnotationManager.AnnotationListHandler OnEndBatch
		{
			add { _bam.OnEndBatch += value; }
			remove { _bam.OnEndBatch -= value; }
		}

		public Documents Documents
		{
			get { return _docs; }
		}

		internal void Remove(Document doc)
		{
			_docs.Close(doc, false, false, false);
		}
	}
}
