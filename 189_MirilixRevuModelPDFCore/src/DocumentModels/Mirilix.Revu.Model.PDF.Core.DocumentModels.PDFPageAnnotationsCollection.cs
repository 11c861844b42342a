/*
 * Keeps an ordered list of annotation models that mirrors the annotations of one page, building
 * each new model through PDFAnnotationModel.Create. The constructor loads the page's current
 * annotations; afterwards OnSourceCollectionChanged routes the source's Add, Remove, Move and
 * Reset notifications to AddAnnotations, RemoveAnnotations, MoveAnnotations or ReSyncModel. Each
 * of these edits the inner collection under a lock with its notifications suspended, then resumes
 * them in a finally block and raises one CollectionChanged event of this class. Key lookups go
 * through Find, which takes the same lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirilix.Core.Utilities.Collections;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels;

public class PDFPageAnnotationsCollection : BasePDFModel, IAnnotationsCollection, IReadonlyAnnotationsCollection, IBaseModel, INotifyPropertyChanged, IAnnotationModelSource, INotifyCollectionChanged, IEnumerable<IAnnotationModel>, IEnumerable, IReadOnlyCollection<IAnnotationModel>, IReadOnlyList<IAnnotationModel>
{
	/// <summary>
	/// Keyed store of the models; it also serves as the lock object for every edit and for Find.
	/// </summary>
	private readonly RangeObservableCollectionKeyed<IAnnotationModel> _annotations;

	internal PDFPageModel PageModel { get; }

	public IAnnotationModel this[int index] => _annotations[index];

	public int Count => _annotations.Count;

	public event NotifyCollectionChangedEventHandler CollectionChanged;

	internal PDFPageAnnotationsCollection(PDFPageModel pPageModel)
	{
		PageModel = pPageModel;
		_annotations = new RangeObservableCollectionKeyed<IAnnotationModel>();
		// An empty page skips the call; otherwise start index 0 on the still empty store takes the
		// AddRange branch of AddAnnotations.
		if (PageModel.Page.Annotations.Count > 0)
		{
			AddAnnotations(0, PageModel.Page.Annotations.ToList());
		}
	}

	internal void ReSyncModel(ReSyncModelOptions pResyncOptions)
	{
		bool flag = false;
		try
		{
			lock (_annotations)
			{
				PageAnnotations annotations = PageModel.Page.Annotations;
				// Snapshot by key, taken before any edit, so models whose annotation is still
				// present are reused rather than recreated.
				Dictionary<string, IAnnotationModel> dictionary = _annotations.ToDictionary();
				_annotations.SuspendNotification();
				// Same count: repair slot by slot. Example: models [A,B], source [B,A]; at i=0 B
				// is found, removed from index 1 and inserted at 0, giving [B,A]; at i=1 A already
				// matches.
				if (annotations.Count == _annotations.Count)
				{
					for (int i = 0; i < annotations.Count; i++)
					{
						IAnnotationModel annotationModel = _annotations[i];
						Annotation annotation = annotations[i];
						if (annotationModel.Key != annotation.Key)
						{
							if (dictionary.TryGetValue(annotation.Key, out annotationModel))
							{
								// If the reused model cannot be removed, slot i is dropped instead
								// so the insert keeps the count equal to the source.
								if (!_annotations.Remove(annotationModel))
								{
									_annotations.RemoveAt(i);
								}
								_annotations.Insert(i, annotationModel);
								flag = true;
							}
							else
							{
								// Unknown key: a fresh model replaces the one at i; like every
								// model in this loop it is then resynced below.
								annotationModel = PDFAnnotationModel.Create(PageModel, annotation);
								_annotations.RemoveAt(i);
								_annotations.Insert(i, annotationModel);
								flag = true;
							}
						}
						(annotationModel as PDFAnnotationModel)?.ReSyncModel(annotation, pResyncOptions);
					}
				}
				else
				{
					// Counts differ: rebuild in source order, resyncing reused models; newly
					// created ones are not resynced here.
					flag = true;
					_annotations.Clear();
					IAnnotationModel newItem = null;
					foreach (Annotation item in annotations)
					{
						if (dictionary.TryGetValue(item.Key, out newItem))
						{
							(newItem as PDFAnnotationModel)?.ReSyncModel(item, pResyncOptions);
						}
						else
						{
							newItem = PDFAnnotationModel.Create(PageModel, item);
						}
						_annotations.Add(newItem);
					}
				}
				dictionary.Clear();
			}
		}
		finally
		{
			_annotations.ResumeNotification();
			// A Reset is raised only when order or membership changed; resyncing models that were
			// already in place raises nothing here.
			if (flag)
			{
				this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
				this.NotifyPropertyChanged("Count");
			}
		}
	}

	private void AddAnnotations(int pStartIndex, IList pAnnotations)
	{
		List<IAnnotationModel> list = new List<IAnnotationModel>(pAnnotations.Count);
		try
		{
			_annotations.SuspendNotification();
			lock (_annotations)
			{
				foreach (Annotation pAnnotation in pAnnotations)
				{
					list.Add(PDFAnnotationModel.Create(PageModel, pAnnotation));
				}
				// A negative start index is taken as "append". The adjusted value is also what the
				// Add event reports, e.g. count 3 and index -1 give index 3.
				if (pStartIndex < 0)
				{
					pStartIndex = _annotations.Count;
				}
				// The early return still runs the finally block, so the Add event is raised on
				// this path too.
				if (_annotations.Count <= pStartIndex)
				{
					_annotations.AddRange(list);
					return;
				}
				int insertIndex = pStartIndex;
				// Models are inserted consecutively from pStartIndex, keeping the source order.
				foreach (PDFAnnotationModel item in list)
				{
					_annotations.Insert(insertIndex++, item);
				}
			}
		}
		finally
		{
			_annotations.ResumeNotification();
			if (list.Count > 0)
			{
				this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<IAnnotationModel>(list), pStartIndex));
				this.NotifyPropertyChanged("Count");
			}
		}
	}

	private void RemoveAnnotations(IList pAnnotations)
	{
		List<IAnnotationModel> list = new List<IAnnotationModel>(pAnnotations.Count);
		try
		{
			_annotations.SuspendNotification();
			lock (_annotations)
			{
				foreach (Annotation pAnnotation in pAnnotations)
				{
					// Models are matched by annotation key rather than by reference.
					IAnnotationModel annotationModel = Find(pAnnotation.Key);
					list.Add(annotationModel);
					_annotations.Remove(annotationModel);
				}
			}
		}
		finally
		{
			_annotations.ResumeNotification();
			if (list.Count > 0)
			{
				this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, list));
				this.NotifyPropertyChanged("Count");
			}
		}
	}

	private void MoveAnnotations(IList pAnnotations, int pNewIndex, int pOldIndex)
	{
		List<IAnnotationModel> list = new List<IAnnotationModel>(pAnnotations.Count);
		try
		{
			_annotations.SuspendNotification();
			lock (_annotations)
			{
				// Found models are reinserted one after another from pNewIndex in the order given;
				// keys without a model are skipped.
				int insertIndex = pNewIndex;
				foreach (Annotation pAnnotation in pAnnotations)
				{
					IAnnotationModel annotationModel = Find(pAnnotation.Key);
					if (annotationModel != null)
					{
						list.Add(annotationModel);
						if (_annotations.Remove(annotationModel))
						{
							_annotations.Insert(insertIndex++, annotationModel);
						}
					}
				}
			}
		}
		finally
		{
			_annotations.ResumeNotification();
			// The Move event is raised without a check on the list's count, unlike the Add and
			// Remove paths.
			this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, list, pNewIndex, pOldIndex));
		}
	}

	internal void OnSourceCollectionChanged(NotifyCollectionChangedEventArgs pArgs)
	{
		switch (pArgs.Action)
		{
		case NotifyCollectionChangedAction.Add:
			if (pArgs.NewItems.Count > 0)
			{
				AddAnnotations(pArgs.NewStartingIndex, pArgs.NewItems);
			}
			break;
		case NotifyCollectionChangedAction.Remove:
			RemoveAnnotations(pArgs.OldItems);
			break;
		case NotifyCollectionChangedAction.Reset:
			// A source Reset triggers a full resync with default options.
			ReSyncModel(default(ReSyncModelOptions));
			break;
		case NotifyCollectionChangedAction.Move:
			MoveAnnotations(pArgs.NewItems, pArgs.NewStartingIndex, pArgs.OldStartingIndex);
			break;
		}
	}

	public bool Contains(IAnnotationModel pAnnotationModel)
	{
		return _annotations.Contains(pAnnotationModel);
	}

	public int IndexOf(IAnnotationModel pAnnotationModel)
	{
		return _annotations.IndexOf(pAnnotationModel);
	}

	public IEnumerator<IAnnotationModel> GetEnumerator()
	{
		return _annotations.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable)_annotations).GetEnumerator();
	}

	public IAnnotationModel Find(string pKey)
	{
		lock (_annotations)
		{
			return _annotations.Find(pKey);
		}
	}

	public IAnnotationModel Find(Annotation pAnnotation)
	{
		// A null annotation returns null without taking the lock.
		if (pAnnotation == null)
		{
			return null;
		}
		lock (_annotations)
		{
			return _annotations.Find(pAnnotation?.Key);
		}
	}
}
