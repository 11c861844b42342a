/*
 * Generic tree node whose children are loaded lazily as a task and wired to it on arrival. Reading
 * Items starts the load once, through CreateItemsOverride, and attaches each loaded item so its
 * Parent points here and its open and child events are re-raised from this node, letting them
 * bubble upward. AddChild and RemoveChild change the list only once a load result exists, keeping
 * attachment and the child events in step with it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Threading;

namespace Mirilix.Revu.ViewModel.Core.Studio;

public class StudioCollectionViewModel<T> : StudioItemViewModel where T : IStudioItemViewModel
{
    private INotifyTask<RangeObservableCollection<T>> _items;

    public StudioCollectionViewModel() { }

    /// <summary>
    /// Reads the current task without starting a load; null until Items is first read and again
    /// after a reset.
    /// </summary>
    public INotifyTask<RangeObservableCollection<T>> ItemsCore => _items;
    /// <summary>
    /// The first read creates the task; later reads reuse it until ResetItems clears it.
    /// </summary>
    public virtual INotifyTask<RangeObservableCollection<T>> Items => _items ??= NotifyTask.Create(CreateItems());

    protected bool CanAddChild => _items?.Result is not null;

    protected bool CanRemoveChild => _items?.Result is not null;

    public virtual void ResetItems()
    {
        // Clearing the task makes the next read of Items reload. Loaded items are detached after
        // the reset is raised, so handlers can still walk up from them to this node.
        RangeObservableCollection<T> oldItems = _items?.Result;
        _items = null;
        RaisePropertyChanged(nameof(Items));
        RaiseChildrenReset(new StudioItemEventArgs(this));

        if (oldItems is not null)
        {
            foreach (T item in oldItems)
            {
                Detach(item);
            }
        }
    }

    private async Task<RangeObservableCollection<T>> CreateItems()
    {
        RangeObservableCollection<T> items = await CreateItemsOverride();

        foreach (T item in items)
        {
            Attach(item);
        }

        return items;
    }

    /// <summary>
    /// Subclasses return the real items; the default is an empty collection.
    /// </summary>
    protected virtual Task<RangeObservableCollection<T>> CreateItemsOverride()
    {
        return Task.FromResult(new RangeObservableCollection<T>());
    }

    protected virtual async Task<IEnumerable<IStudioItemViewModel>> CreateChildren()
    {
        return (IEnumerable<IStudioItemViewModel>)await Items.TaskCompleted;
    }

    protected virtual bool AddChild(T pItem)
    {
        RangeObservableCollection<T> items = _items?.Result;
        if (items is not null)
        {
            // Attached before it is added, so anything reacting to the collection change already
            // sees this node as its parent.
            Attach(pItem);
            items.Add(pItem);
            RaiseChildAdded(new StudioItemChildEventArgs(this, pItem));
            return true;
        }

        return false;
    }

    protected virtual bool RemoveChild(T pItem)
    {
        RangeObservableCollection<T> items = _items?.Result;
        if (items is not null)
        {
            // Removed from the list first, then detached, then the removed event is raised with
            // this node as the parent.
            items.Remove(pItem);
            Detach(pItem);
            RaiseChildRemoved(new StudioItemChildEventArgs(this, pItem));
            return true;
        }

        return false;
    }

    protected bool RemoveChild(System.Func<T, bool> predicate)
    {
        RangeObservableCollection<T> items = _items?.Result;
        if (items is not null)
        {
            // Only the first matching item is removed.
            T item = items.FirstOrDefault(predicate);
            if (item is not null)
            {
                return RemoveChild(item);
            }
        }

        return false;
    }

    protected void Attach(T pItem)
    {
        pItem.Parent = this;
        pItem.Opened += OnItemOpened;
        pItem.ChildAdded += OnItemChildAdded;
        pItem.ChildRemoved += OnItemChildRemoved;
        pItem.ChildrenReset += OnItemChildrenReset;
    }

    protected void Detach(T pItem)
    {
        pItem.Parent = null;
        pItem.Opened -= OnItemOpened;
        pItem.ChildAdded -= OnItemChildAdded;
        pItem.ChildRemoved -= OnItemChildRemoved;
        pItem.ChildrenReset -= OnItemChildrenReset;
    }

    protected virtual void OnItemOpened(object sender, StudioItemEventArgs e)
    {
        // The child's own arguments are re-raised unchanged, so ancestors keep the node where the
        // event began.
        RaiseOpened(e);
    }

    protected virtual void OnItemChildAdded(object sender, StudioItemChildEventArgs e)
    {
        RaiseChildAdded(e);
    }

    protected virtual void OnItemChildRemoved(object sender, StudioItemChildEventArgs e)
    {
        RaiseChildRemoved(e);
    }

    protected virtual void OnItemChildrenReset(object sender, StudioItemEventArgs e)
    {
        RaiseChildrenReset(e);
    }
}
