using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions
{
    /// <summary>
    /// Provides a skeletal base implementation of the <see cref="IContextMenuBuilder" /> interface.
    /// </summary>
    public abstract class AbstractContextMenuBuilder : IContextMenuBuilder, IContextMenuFactory
    {
        /// <summary>
        /// Groups are dequeued in the order they were added; a separator goes between groups when
        /// rendering.
        /// </summary>
        private readonly Queue<List<ToolStripItem>> groupedMenuItems;
        private List<ToolStripItem> currentGroup;

        public AbstractContextMenuBuilder()
        {
            this.groupedMenuItems = new Queue<List<ToolStripItem>>();
            this.currentGroup = new List<ToolStripItem>();
            this.groupedMenuItems.Enqueue(this.currentGroup);
        }

        /// <summary>
        /// Add separator after the items already added to the current group.
        /// Subsequent calls to <see cref="AddToCurrentGroup" /> will add items to a new group.
        /// </summary>
        public void AddSeparator()
        {
            // Calling this twice in a row leaves an empty group; GetContextMenu adds no separator
            // after a group with no available items.
            this.currentGroup = new List<ToolStripItem>();
            this.groupedMenuItems.Enqueue(this.currentGroup);
        }

        /// <summary>
        /// Add the given <paramref name="item" /> to the Context Menu.
        /// </summary>
        /// <param name="item">The item to be added to the Context Menu.</param>
        /// <remarks>
        /// As a side-effect, the given <paramref name="item" /> is added to the current group.
        /// --This is intended to group alike items together, and thereby simplify the setup of
        /// things like seperators.
        /// </remarks>
        protected ToolStripItem AddToCurrentGroup(ToolStripItem item)
        {
            // After GetContextMenu has drained the queue, a fresh current group is queued so that
            // later items still show up.
            if (!this.groupedMenuItems.Any())
            {
                this.currentGroup = new List<ToolStripItem>();
                this.groupedMenuItems.Enqueue(this.currentGroup);
            }

            this.currentGroup.Add(item);
            return item;
        }

        /// <summary>
        /// Gets the collection of configured ToolStipItems that represent a context menu.
        /// </summary>
        /// <returns>A collection of configured ToolStipItems that represent a context menu.</returns>
        public ToolStripItem[] GetContextMenu()
        {
            var menu = new List<ToolStripItem>();
            // Building the menu empties the queue, so a second call returns only what was added
            // after the first.
            while (this.groupedMenuItems.Any())
            {
                var group = this.groupedMenuItems.Dequeue();
                menu.AddRange(group);

                // A separator is added only when this group shows something and some later group
                // does too. This prevents separators at the end and separators next to each other.
                if (
                    this.AreAnyMenuItemsAvaialble(group, this.groupedMenuItems.ToArray()))
                {
                    menu.Add(new ToolStripSeparator());
                }
            }
            return menu.ToArray();
        }

        /// <summary>
        /// Test whether or not any items in the group of ToolStripItems
        /// targeted by the given <paramref name="targetItemGroup" />
        /// are available based on both their intrinsic Available property,
        /// and the availability of menu items in related groups.
        /// </summary>
        /// <param name="targetItemGroup">
        /// One or more ToolStripItems indicating the group targeted for evaluation.
        /// </param>
        /// <param name="toolStipItemGroups">
        /// The remaining groups of ToolStripItems where other menu items may be found.
        /// </param>
        private bool AreAnyMenuItemsAvaialble(List<ToolStripItem> targetItemGroup, params List<ToolStripItem>[] toolStipItemGroups)
        {
            // Both this group and at least one later group must hold an available item; otherwise
            // no separator is placed.
            if (targetItemGroup.Any(a => a.Available))    
                for (int i = 0; i < toolStipItemGroups.Length; i++)
                {
                    var group = toolStipItemGroups[i];
                    if (group.Any(a => a.Available))
                        return true;
                }
            return false;
        }
    }
}
