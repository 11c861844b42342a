/*
 * Defines the base for toolbar entries, each with a category and key fixed at construction.
 * Subclasses override Build to produce the ToolStripItem shown on a given Toolbar, Free to drop
 * their link to that toolbar, and Destroy for final teardown. The protected _toolbar field holds
 * the toolbar an entry was last built for, and starts as null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.Controls;

namespace Mirilix.Windows.Tools
{
    public abstract class AToolbarItem
    {
        protected Toolbar _toolbar;

        internal string Category
        {
            get;
            private set;
        }
        internal string Key
        {
            get;
            private set;
        }
        /// <summary>
        /// Defaults to true. Overrides may return false, as ToolbarItemCustom does, because it
        /// hands out one shared item.
        /// </summary>
        internal virtual bool CanDuplicate
        {
            get { return true; }
        }

        internal virtual System.Drawing.Image Image 
        { 
            get { return null; } 
        }

        internal virtual string Text { get; set; }

        /// <summary>
        /// The items built from this entry, by toolbar; an entry that keeps no record of the items it
        /// builds lists none.
        /// </summary>
        internal virtual IEnumerable<KeyValuePair<Toolbar, ToolStripItem>> TItems
        {
            get { return Enumerable.Empty<KeyValuePair<Toolbar, ToolStripItem>>(); }
        }

        internal AToolbarItem(string pCategory, string pKey)
        {
            _toolbar = null;
            Category = pCategory;
            Key = pKey;
        }

        /// <summary>
        /// May return null. Toolbar then records -1 for the entry and leaves it out of the strip.
        /// </summary>
        internal abstract ToolStripItem Build(Toolbar pToolbar);
        internal virtual void Free(Toolbar pToolbar) { }
        internal virtual void Destroy() { }
    }
}
