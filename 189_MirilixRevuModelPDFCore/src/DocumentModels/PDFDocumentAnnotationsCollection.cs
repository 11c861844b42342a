/*
 * Exposes every annotation of a document as one flat list ordered page by page, without copying:
 * counting, indexing, searching and enumerating walk the pages' own annotation collections on each
 * call. It subscribes to the page list and to each page's annotation collection. Page-level
 * changes are re-raised with indices shifted by the number of annotations on earlier pages. Added
 * pages gain that subscription and removed pages lose it. A move or reset of the page list
 * resubscribes all current pages and raises a Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
	public class PDFDocumentAnnotationsCollection : BasePDFModel, IAnnotationsCollection
	{
		internal PDFDocumentModel DocumentModel { get; }

		internal PDFDocumentAnnotationsCollection(PDFDocumentModel pDocumentModel)
		{
			DocumentModel = pDocumentModel;

			// Subscribes here to the pages that already exist; pages added later are subscribed in
			// Pages_CollectionChanged.
			DocumentModel.Pages.CollectionChanged += Pages_CollectionChanged;

			foreach (var page in DocumentModel.Pages)
			{
				page.Annotations.CollectionChanged += Annotations_CollectionChanged;
			}
		}

		private void Annotations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Converts page-local indices to document-wide ones. For example, with pages of 3 and
			// 2 annotations, an add at index 1 on the third page is reported at index 6.
			var offset = AnnotationCountOffset((sender as PDFPageAnnotationsCollection)?.PageModel);
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					CollectionChanged?.Invoke(this,
						new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems, offset + e.NewStartingIndex));
					NotifyPropertyChanged(nameof(Count));
					break;

				case NotifyCollectionChangedAction.Remove:
					CollectionChanged?.Invoke(this,
						new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems));
					NotifyPropertyChanged(nameof(Count));

					break;

				case NotifyCollectionChangedAction.Move:
					CollectionChanged?.Invoke(this,
						new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, e.NewItems, offset + e.NewStartingIndex, offset + e.OldStartingIndex));

					break;

				case NotifyCollectionChangedAction.Replace:
					// Replacements within a page are not forwarded.
					break;

				case NotifyCollectionChangedAction.Reset:
					CollectionChanged?.Invoke(this,
						new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
					NotifyPropertyChanged(nameof(Count));

					break;
			}
		}

		private void Pages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					var newAnnots = new List<IAnnotationModel>();
					foreach (IPageModel newPageModel in e.NewItems)
					{
						newAnnots.AddRange(newPageModel.Annotations);
						newPageModel.Annotations.CollectionChanged += Annotations_CollectionChanged;
					}

					if (newAnnots.Count > 0)
					{
						// The whole block is reported at the first added page's offset, with its
						// annotations listed in page order.
						var offset = AnnotationCountOffset(e.NewItems[0] as IPageModel);
						CollectionChanged?.Invoke(this,
							new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newAnnots, offset));
						NotifyPropertyChanged(nameof(Count));
					}

					break;

				case NotifyCollectionChangedAction.Remove:
					var missingAnnots = new List<IAnnotationModel>();
					foreach (IPageModel missingPageModel in e.OldItems)
					{
						missingAnnots.AddRange(missingPageModel.Annotations);
						missingPageModel.Annotations.CollectionChanged -= Annotations_CollectionChanged;
					}

					// Raised even when the removed pages held no annotations.
					CollectionChanged?.Invoke(this,
						new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, missingAnnots));
					NotifyPropertyChanged(nameof(Count));

					break;

				case NotifyCollectionChangedAction.Replace:
					break;

				case NotifyCollectionChangedAction.Move:
				case NotifyCollectionChangedAction.Reset:
					foreach (var page in DocumentModel.Pages)
					{
						// Removing before adding leaves each page with exactly one subscription,
						// even for pages that were already subscribed.
						page.Annotations.CollectionChanged -= Annotations_CollectionChanged;
						page.Annotations.CollectionChanged += Annotations_CollectionChanged;
					}
					CollectionChanged?.Invoke(this,
						new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
					NotifyPropertyChanged(nameof(Count));

					break;
			}
		}






		/// <summary>
		/// Sums the annotation counts of the pages before PageIndex; this assumes PageIndex is the
		/// page's position in Pages. For example, a page at PageIndex 2 behind pages with 3 and 2
		/// annotations gets offset 5, and PageIndex 0 gets 0.
		/// </summary>
		private int AnnotationCountOffset(IPageModel pageModel)
		{
			int runningTotal = 0;
			for (int i = 0; i < pageModel.PageIndex; i++)
				runningTotal += DocumentModel.Pages[i].Annotations.Count;

			return runningTotal;
		}

		#region IReadonly

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		#endregion

		#region IReadonlyList

		public IAnnotationModel this[int index]
		{
			get
			{
				// Subtracts each page's count until the index falls within a page. For example,
				// index 4 over pages of 3 and 2 gives the second page's index 1.
				foreach (var page in DocumentModel.Pages)
				{
					if (index >= page.Annotations.Count)
						index -= page.Annotations.Count;
					else
						return page.Annotations[index];
				}

				// Reached when the index is at or past the total count.
				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// Recomputed on every read by summing across all pages.
		/// </summary>
		public int Count => DocumentModel.Pages.Sum(p => p.Annotations.Count);

		#endregion

		#region IFindableCollection

		public bool Contains(IAnnotationModel pAnnotationModel)
		{
			return DocumentModel.Pages.Any(p => p.Annotations.Contains(pAnnotationModel));
		}

		public int IndexOf(IAnnotationModel pAnnotationModel)
		{
			int startingIndex = 0;

			foreach (var page in DocumentModel.Pages)
			{
				if (page.Annotations.Contains(pAnnotationModel))
					return startingIndex + page.Annotations.IndexOf(pAnnotationModel);

				startingIndex += page.Annotations.Count;
			}

			return -1;
		}

		#endregion

		#region IEnumerable

		public IEnumerator<IAnnotationModel> GetEnumerator()
		{
			foreach (var page in DocumentModel.Pages)
			foreach (var annot in page.Annotations)
			{
				yield return annot;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach (var page in DocumentModel.Pages)
			foreach (var annot in page.Annotations)
			{
				yield return annot;
			}
		}

		#endregion

		#region IAnnotationModelSource

		/// <summary>
		/// The first page that returns a non-null match wins; returns null when no page has the
		/// key.
		/// </summary>
		public IAnnotationModel Find(string pKey)
		{
			IAnnotationModel foundModel = null;

			foreach (var page in DocumentModel.Pages)
			{
				foundModel = page.Annotations.Find(pKey);

				if (foundModel != null) return foundModel;
			}

			return null;
		}

		#endregion
	}
}
