using System;
using DradeZa;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Core.Utilities;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;

namespace Mirilix.Windows.Tabs.ToolChest2
{
	using Redline = Mirilix.Framework.Redline;
	using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

	/// <summary>
	/// Simple class that implements the AnnotationModelSource so that we can tell
	/// the model how to create new annotation models for a document.
	/// We probably can go straight into the model for any non-redline tool sets,
	/// but the view model for the toolset is built using the Annotation class.
	/// </summary>
	class ToolSetModelSource : Mirilix.Revu.Model.Core.Interfaces.DocumentModels.IAnnotationModelSource
	{
		private ToolSetItemLookupTable _table;
		private PDFDocumentsCollection _docsModel;
		private Documents _docs;
		private BatchAnnotationManager _bam;

		/// <summary>
		/// Resolves the preview annotation by key through the table, then returns the first
		/// matching model across its document's pages, or null.
		/// </summary>
		public IAnnotationModel Find(string key)
		{
			DradeZa.Annotations.Annotation anno = _table.GetAnnotationByKey(key);
			if (null == anno)
				return null;

			var docm = _docsModel.Find(anno.Document);
			foreach (Mirilix.Revu.Model.Core.Interfaces.DocumentModels.IPageModel page in docm.Pages)
			{
				IAnnotationModel model = page.Annotations.Find(anno.Key);
				if (null != model)
					return model;
			}
			return null;
		}

		public ToolSetModelSource(ToolSetItemLookupTable pTable)
		{
			// Order matters: each object takes the ones created before it. The refresh handler is
			// attached before InitializeServices receives the dispatcher.
			_docs = new Documents(Redline.Core.Documents.GlobalPDFRes);
			_docsModel = new PDFDocumentsCollection(_docs);
			_bam = new BatchAnnotationManager(_docs, _docsModel);
			// The refresh dispatcher is needed to get the tool preview to refresh when we change tool settings
			var refreshDispatcher = new RefreshViewDispatcher(_bam);
			refreshDispatcher.RefreshRequired += new EventHandler<RefreshRequiredEventArgs>(
				(object sender, RefreshRequiredEventArgs refreshRequiredEventArgs) =>
				{
					// Thumbnail refreshes reset on next render and update when immediate; every
					// other type passes no flags.
					var refreshType = GraphicsUtil.RefreshFlags.None;

					if (refreshRequiredEventArgs.RefreshType == Mirilix.Revu.Model.Core.ApplicationModel.RefreshTypeEnum.Thumbnail)
					{
						refreshType = Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.ResetOnNextRender | Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.UpdateIfImmediate;
					}
					((IRefreshView)Redline.Core).DoViewRefresh(refreshRequiredEventArgs.Document, refreshType);
				});
			_docsModel.InitializeServices(_bam, refreshDispatcher);
			_table = pTable;
		}

		public DradeZa.Documents Documents
		{
			get { return _docs; }
		}

		/// <summary>
		/// Subscriptions go straight to the underlying Documents and BatchAnnotationManager; this
		/// class keeps no handler list.
		/// </summary>
		public event DradeZa.HandlerAnnotation OnAnnotationUpdate
		{
			add { _docs.OnAnnotationUpdate += value; }
			remove { _docs.OnAnnotationUpdate -= value; }
		}

		public event Mirilix.Framework.Support.Annotations.BatchAnnotationManager.AnnotationListHandler OnEndBatch
		{
			add { _bam.OnEndBatch += value; }
			remove { _bam.OnEndBatch -= value; }
		}

		internal void Remove(DradeZa.Document doc)
		{
			_docs.Close(doc, false, false, false);
		}
	}
}
