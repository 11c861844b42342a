/*
 * Holds the current annotation selection and exposes it as a list, drawing on one of three backing
 * lists: the primary selection, a sub-selection, or a temporary list used while the selection is
 * empty. Reads go through ActiveAnnots, which picks the list to show, while most writes go to the
 * primary list. A second, grouped view collapses grouped markups into their parents and is rebuilt
 * lazily whenever a dirty flag is set. Changes from the backing lists are forwarded as
 * CollectionChanged unless a bulk replacement is suspending them; that replacement then raises a
 * single Reset instead. Group and ungroup events from the optional dispatcher trigger a rebuild,
 * and Dispose removes every subscription made in the constructor.
 */
namespace Mirilix.Revu.Model.Core.ApplicationModel;

using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.Events;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;

public sealed class ActiveAnnotationsCollection : PropertyChangedNotifier
  , IActiveAnnotationsCollection
  , INotifyCollectionChanged
  , IList<Interfaces.DocumentModels.Annotations.IAnnotationModel>
  , System.IDisposable
{
  readonly Interfaces.DocumentModels.IDocumentsEventDispatcher _documentsEventDispatcher;
  readonly Interfaces.ApplicationModels.Interactions.IInteractionManager _interactionManager;
  /// <summary>
  /// Can be supplied by the caller, so it may be shared with other code; it is shown only while the
  /// primary selection is empty.
  /// </summary>
  readonly RangeObservableCollectionKeyed<Interfaces.DocumentModels.Annotations.IAnnotationModel> _tempAnnotations;

  readonly RangeObservableCollectionKeyed<Interfaces.DocumentModels.Annotations.IAnnotationModel> _activeAnnotations;
  readonly RangeObservableCollectionKeyed<Interfaces.DocumentModels.Annotations.IAnnotationModel> _activeAnnotationsSubSelection;
  readonly RangeObservableCollectionKeyed<Interfaces.DocumentModels.Annotations.IAnnotationModel> _activeAnnotationsWithGroups;
  /// <summary>
  /// Dirty flag for the grouped view. ResyncAnnotationGroups returns early while it is false, so
  /// every mutation sets it to true before calling the rebuild.
  /// </summary>
  bool _activeAnnotationsWithGroupsReSyncRequired;
  /// <summary>
  /// While true, the three collection handlers drop their events, so a bulk replacement raises one
  /// Reset instead of one event per item.
  /// </summary>
  bool _suspend;

  readonly WeakEventListener<NotifyCollectionChangedEventArgs> _tempCollectionChangedHandler;

  public event NotifyCollectionChangedEventHandler? CollectionChanged;

  #region constructors
  public ActiveAnnotationsCollection(
    Interfaces.DocumentModels.IDocumentsEventDispatcher? pDocumentEventDispatcher = default
    , Interfaces.ApplicationModels.Interactions.IInteractionManager? pInteractionManager = default
    , RangeObservableCollectionKeyed<Interfaces.DocumentModels.Annotations.IAnnotationModel>? pTempAnnotations = null)
  {
    // The collection expression creates an empty list when no temporary list is passed in.
    _tempAnnotations = pTempAnnotations ?? [];
    _tempCollectionChangedHandler = new WeakEventListener<NotifyCollectionChangedEventArgs>(TempAnnotations_CollectionChanged);
    _tempAnnotations.CollectionChanged += _tempCollectionChangedHandler.HandleEvent;

    // Starts dirty so that the first read of AnnotationsWithGroups builds the grouped view.
    _activeAnnotationsWithGroupsReSyncRequired = true;
    _activeAnnotationsWithGroups = [];
    _activeAnnotations = [];
    _activeAnnotations.CollectionChanged += ActiveAnnotations_CollectionChanged;
    _activeAnnotationsSubSelection = [];
    _activeAnnotationsSubSelection.CollectionChanged += ActiveAnnotationsSubSelection_CollectionChanged;
    _suspend = false;

    // Without a dispatcher, group and ungroup edits are not tracked, and the grouped view
    // refreshes only on selection changes.
    if (pDocumentEventDispatcher != default)
    {
      _documentsEventDispatcher = pDocumentEventDispatcher;
      _documentsEventDispatcher.OnAnnotationModelGroup += EventDispatcher_OnAnnotationModelGroup;
      _documentsEventDispatcher.OnAnnotationModelUngroup += EventDispatcher_OnAnnotationModelUngroup;
    }
    _interactionManager = pInteractionManager!;
  }
  #endregion

  #region IDisposable
  /// <summary>
  /// Only unsubscribes from events; the lists keep their contents.
  /// </summary>
  public void Dispose()
  {
    if (_documentsEventDispatcher != default)
    {
      _documentsEventDispatcher.OnAnnotationModelGroup -= EventDispatcher_OnAnnotationModelGroup;
      _documentsEventDispatcher.OnAnnotationModelUngroup -= EventDispatcher_OnAnnotationModelUngroup;
    }
    _tempAnnotations.CollectionChanged -= _tempCollectionChangedHandler.HandleEvent;
    _activeAnnotations.CollectionChanged -= ActiveAnnotations_CollectionChanged;
    _activeAnnotationsSubSelection.CollectionChanged -= ActiveAnnotationsSubSelection_CollectionChanged;
  }
  #endregion

  #region Annot Changed 
  void EventDispatcher_OnAnnotationModelUngroup(IReadOnlyList<Interfaces.DocumentModels.Annotations.IAnnotationModel> pAnnotationModels)
  {
    // Only the first model of the ungrouped set is tested for membership in the primary selection.
    if (_activeAnnotations.Contains(pAnnotationModels.FirstOrDefault() ?? default!))
    {
      _activeAnnotationsWithGroupsReSyncRequired = true;
      ResyncAnnotationGroups();
    }
  }
  void EventDispatcher_OnAnnotationModelGroup(Interfaces.DocumentModels.Annotations.IAnnotationModel pAnnotationModel)
  {
    if (_activeAnnotations.Contains(pAnnotationModel))
    {
      _activeAnnotationsWithGroupsReSyncRequired = true;
      ResyncAnnotationGroups();
    }
  }

  void ActiveAnnotationsSubSelection_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
  {
    if (_suspend == false)
    {
      CollectionChanged?.Invoke(this, e);
      // AnnotationsWithGroups returns the sub-selection while it is non-empty, so views bound to
      // the grouped list must refresh when it changes. The rebuild raises that Reset.
      _activeAnnotationsWithGroupsReSyncRequired = true;
      ResyncAnnotationGroups();
    }
  }
  void ActiveAnnotations_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
  {
    if (_suspend == false)
    {
      CollectionChanged?.Invoke(this, e);
    }
  }
  /// <summary>
  /// Temporary changes only matter while the primary selection is empty, because only then can
  /// ActiveAnnots return the temporary list. The grouped view is rebuilt before the event is
  /// forwarded.
  /// </summary>
  void TempAnnotations_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
  {
    if (_suspend == false
      && _activeAnnotations.Count == 0)
    {
      _activeAnnotationsWithGroupsReSyncRequired = true;
      ResyncAnnotationGroups();
      CollectionChanged?.Invoke(this, e);
    }
  }
  #endregion

  #region Annotation Accessing 
  /// <summary>
  /// Returns true when the current interaction is an add-annotation interaction with
  /// ShowTempAnnotationInProperties set; otherwise it falls back to the interaction's
  /// SupportsTempAnnotations flag.
  /// </summary>
  bool InteractionSupportsTempAnnotation()
  {
    //Prefer to use new ShowTempAnnotationInProperties instead of SupportsTempAnnotations.
    if (_interactionManager.CurrentInteraction is Interfaces.ApplicationModels.Interactions.Add.IAddAnnotation addInteraction
      && addInteraction.ShowTempAnnotationInProperties)
      return true;

    return _interactionManager.CurrentInteraction.SupportsTempAnnotations;
  }

  // We don't expose Active annots w/ Group in order not to confuse
  // AnnotationsWithGroups with ActiveAnnots and to prevent access of ActiveAnnots in our code
  RangeObservableCollectionKeyed<Interfaces.DocumentModels.Annotations.IAnnotationModel> ActiveAnnots
  {
    // Priority example: with the primary list empty, two temporary items and a supporting
    // interaction, the temporary list wins even over a non-empty sub-selection. With three primary
    // items and one sub-selected item, the sub-selection is returned.
    get
    {
      if (_activeAnnotations.Count == 0)
      {
        if (_tempAnnotations?.Count > 0
          && InteractionSupportsTempAnnotation())
        {
          return _tempAnnotations;
        }
      }

      if (_activeAnnotationsSubSelection.Count > 0)
        return _activeAnnotationsSubSelection;
      return _activeAnnotations;
    }
    // Lists are compared first by count and then by reference at each position, so [A,B] against
    // [A,C] differs at index 1. An identical list changes nothing and raises no event.
    set
    {
      // Going to assume in this case that the selection is still Correct
      // simply force an Update of _activeAnnotationsWithGroups
      bool different = _activeAnnotations.Count != (value?.Count ?? 0);
      if (!different && value is not null)
      {
        for (int i = 0; i < _activeAnnotations.Count; ++i)
        {
          if ((different = _activeAnnotations[i] != value[i]) == true)
            break;
        }
      }

      if (different)
      {
        // The finally block restores the flags, raises Reset and rebuilds the grouped view even if
        // the refill throws partway.
        try
        {
          _suspend = true;
          _activeAnnotations.SuspendNotification();
          _activeAnnotations.Clear();
          foreach (var i in value!)
          {
            _activeAnnotations.Add(i);
          }
        }
        finally
        {
          _suspend = false;
          _activeAnnotationsWithGroupsReSyncRequired = true;
          _activeAnnotations.ResumeNotification();
          CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
          ResyncAnnotationGroups();
        }
      }
    }
  }

  /// <summary>
  /// Rebuilds the grouped view if it is dirty. A non-empty sub-selection is returned as it is,
  /// without grouping.
  /// </summary>
  public IReadOnlyCollectionNotifyCollectionChanged<Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.IAnnotationModel> AnnotationsWithGroups
  {
    get
    {
      if (_activeAnnotationsWithGroupsReSyncRequired)
        ResyncAnnotationGroups();

      if (_activeAnnotationsSubSelection.Count > 0)
        return _activeAnnotationsSubSelection;

      return _activeAnnotationsWithGroups;
    }
  }

  /// <summary>
  /// The grouped view is built from ActiveAnnots, so it also reflects the temporary list or the
  /// sub-selection when either of those is shown. A markup flagged as a group parent contributes
  /// its GroupParent once, a group child is skipped, and any other model is copied. For example,
  /// two group parents sharing parent P followed by a plain X yield [P, X].
  /// </summary>
  void ResyncAnnotationGroups()
  {
    try
    {
      if (_activeAnnotationsWithGroupsReSyncRequired == false)
        return;
      // Notifications are suspended around Clear and the adds so that bound views see the rebuild
      // as one batch.
      _activeAnnotationsWithGroups.SuspendNotification();
      _activeAnnotationsWithGroups.Clear();
      foreach (Interfaces.DocumentModels.Annotations.IAnnotationModel i in ActiveAnnots)
      {
        if (i is Interfaces.DocumentModels.Annotations.IAnnotationMarkupModel tmpModel)
        {
          if (tmpModel.IsGroupParent == true)
          {
            if (!_activeAnnotationsWithGroups.Contains((Interfaces.DocumentModels.Annotations.IAnnotationModel)tmpModel.GroupParent))//ensures Selectability for RC-118546
              _activeAnnotationsWithGroups.Add((Interfaces.DocumentModels.Annotations.IAnnotationModel)tmpModel.GroupParent);
          }
          else if (tmpModel.IsGroupChild == false)
          {
            _activeAnnotationsWithGroups.Add((Interfaces.DocumentModels.Annotations.IAnnotationModel)tmpModel);
          }
        }
        else
        {
          _activeAnnotationsWithGroups.Add(i);
        }
      }
    }
    finally
    {
      // Clearing the flag in finally means a failed rebuild is not retried until the next mutation
      // sets the flag again.
      _activeAnnotationsWithGroupsReSyncRequired = false;
      _activeAnnotationsWithGroups.ResumeNotification();
    }
  }
  #endregion

  #region IList<IAnnotationModel>
  /// <summary>
  /// The getter reads whichever list ActiveAnnots exposes, but the setter always writes into the
  /// primary list.
  /// </summary>
  public Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.IAnnotationModel this[int index]
  {
    get => ActiveAnnots[index];
    set
    {
      _activeAnnotationsWithGroupsReSyncRequired = true;
      _activeAnnotations[index] = value;
      ResyncAnnotationGroups();
    }
  }

  public int Count => ActiveAnnots.Count;

  public IEnumerator<Interfaces.DocumentModels.Annotations.IAnnotationModel> GetEnumerator() => ActiveAnnots.GetEnumerator();
  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ActiveAnnots.GetEnumerator();

  /// <summary>
  /// Compares references: true only while the temporary list is the one being shown.
  /// </summary>
  public bool IsReadOnly => ActiveAnnots == _tempAnnotations;

  /// <summary>
  /// Duplicates are ignored, but only the primary list is checked for them.
  /// </summary>
  public void Add(Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.IAnnotationModel item)
  {
    if (!_activeAnnotations.Contains(item))
    {
      _activeAnnotationsWithGroupsReSyncRequired = true;
      _activeAnnotations.Add(item);
      ResyncAnnotationGroups();
    }
  }

  /// <summary>
  /// The temporary list is left untouched, so after Clear the collection can show it if the
  /// interaction supports temporary annotations.
  /// </summary>
  public void Clear()
  {
    _activeAnnotationsWithGroupsReSyncRequired = true;
    _activeAnnotations.Clear();
    _activeAnnotationsSubSelection.Clear();
    ResyncAnnotationGroups();
  }

  public bool Contains(Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.IAnnotationModel item) => ActiveAnnots.Contains(item);

  /// <summary>
  /// Stops at the end of the array instead of throwing. For example, five items copied into a
  /// length-4 array at arrayIndex 2 fill only positions 2 and 3.
  /// </summary>
  public void CopyTo(Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.IAnnotationModel[] array, int arrayIndex)
  {
    for (int i = 0; i < ActiveAnnots.Count && arrayIndex < array.Length; ++i)
    {
      array[arrayIndex++] = ActiveAnnots[i];
    }
  }

  public int IndexOf(Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.IAnnotationModel item) => ActiveAnnots.IndexOf(item);

  public void Insert(int index, Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.IAnnotationModel item)
  {
    _activeAnnotationsWithGroupsReSyncRequired = true;
    _activeAnnotations.Insert(index, item);
    ResyncAnnotationGroups();
  }

  /// <summary>
  /// Also drops the item from the sub-selection; the return value reports only whether it was
  /// removed from the primary list.
  /// </summary>
  public bool Remove(Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.IAnnotationModel item)
  {
    _activeAnnotationsWithGroupsReSyncRequired = true;
    var ret = _activeAnnotations.Remove(item);
    RemoveSubSelect(item);
    ResyncAnnotationGroups();
    return ret;
  }

  /// <summary>
  /// An index outside the primary list is silently ignored.
  /// </summary>
  public void RemoveAt(int index)
  {
    if (index < 0
      || _activeAnnotations.Count <= index)
    {
      return;
    }
    _activeAnnotationsWithGroupsReSyncRequired = true;

    if (_activeAnnotationsSubSelection.Count > 0)
    {
      // The item is read before removal so that its sub-selection entry can be dropped as well.
      var pAnnotationToRemove = _activeAnnotations[index];
      RemoveSubSelect(pAnnotationToRemove);
    }

    _activeAnnotations.RemoveAt(index);
    ResyncAnnotationGroups();
  }
  #endregion

  #region CustomMethods
  /// <summary>
  /// Uses the same positional reference comparison as the ActiveAnnots setter; an identical list
  /// returns without refilling the primary list or re-validating the sub-selection.
  /// </summary>
  public void Reset(List<Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.IAnnotationModel> pAnnotations)
  {
    bool different = _activeAnnotations.Count != pAnnotations.Count;
    if (different == false)
    {
      for (int i = 0; i < _activeAnnotations.Count; ++i)
      {
        if ((different = _activeAnnotations[i] != pAnnotations[i]) == true)
          break;
      }
    }

    if (different)
    {
      try
      {
        _suspend = true;
        _activeAnnotations.SuspendNotification();
        _activeAnnotations.Clear();
        for (int i = 0; i < pAnnotations.Count; i++)
        {
          // Null entries are skipped, so [A, null] against a current [A] counts as different but
          // refills to [A].
          if (pAnnotations[i] is not null)
          {
            _activeAnnotations.Add(pAnnotations[i]);
          }
        }

        // Validate SubSelect Annotations as well.  RC-107931
        for (int i = _activeAnnotationsSubSelection.Count - 1; i >= 0; i--)
        {
          if (!_activeAnnotations.Contains(_activeAnnotationsSubSelection[i]))
          {
            RemoveSubSelect(_activeAnnotationsSubSelection[i]);
          }
        }
      }
      finally
      {
        _suspend = false;
        _activeAnnotationsWithGroupsReSyncRequired = true;
        _activeAnnotations.ResumeNotification();
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        ResyncAnnotationGroups();
      }
    }
  }

  /// <summary>
  /// Does not check that the item is in the primary list. Adding it fires the sub-selection
  /// handler, which forwards the event and rebuilds the grouped view.
  /// </summary>
  public void AddSubSelect(Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.IAnnotationModel pAnnotation)
  {
    if (!_activeAnnotationsSubSelection.Contains(pAnnotation))
    {
      _activeAnnotationsSubSelection.Add(pAnnotation);
    }
  }

  public void RemoveSubSelect(Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.IAnnotationModel pAnnotation)
  {
    if (_activeAnnotationsSubSelection.Contains(pAnnotation))
    {
      _activeAnnotationsSubSelection.Remove(pAnnotation);
    }
  }

  /// <summary>
  /// Skips Clear on an empty sub-selection, so no change event or grouped rebuild happens in that
  /// case.
  /// </summary>
  public void ClearSubSelect()
  {
    if (_activeAnnotationsSubSelection.Count > 0)
    {
      _activeAnnotationsSubSelection.Clear();
    }
  }
  #endregion
}
