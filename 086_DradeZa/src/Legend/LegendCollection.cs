using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Annotations;

namespace DradeZa.Legend
{
    /// <summary>
    /// A collection of legends that tie <see cref="AnnotationBRXStamp"/>s to <see cref="MarkupLegend"/>s
    /// in a specific document context. Required by each document.
    /// </summary>
    public class LegendCollection
    {
        /// <summary>
        /// Keyed by stamp NameID. A stamp maps to at most one legend, and Legends enumerates these
        /// values.
        /// </summary>
        private Dictionary<string, MarkupLegend> _stampToLegend = new Dictionary<string, MarkupLegend>();
        private Dictionary<Page, HashSet<MarkupLegend>> _pageToLegends = new Dictionary<Page, HashSet<MarkupLegend>>();
        private Dictionary<string, HashSet<MarkupLegend>> _nameIDToLegends = new Dictionary<string, HashSet<MarkupLegend>>();
        /// <summary>
        /// Every index read and write goes through this lock. The lock is reentrant, so locked
        /// methods here can call one another on the same thread.
        /// </summary>
        private object _syncRoot = new object();

        /// <summary>
        /// Gets all loaded <see cref="MarkupLegend"/> objects. This includes legends that have been
        /// unified through split/merged.
        /// </summary>
        public IEnumerable<MarkupLegend> Legends { get { lock (_syncRoot) { return _stampToLegend.Values.ToList(); } } }

        /// <summary>
        /// Adds a legend to this collection. The legend will also need to be registered with
        /// page tracking through the <see cref="MarkupLegend.WatchCatalog(Catalog,System.Action{MarkupLegend})"/> method.
        /// </summary>
        /// <param name="legend">The legend to add to this collection.</param>
        public void AddLegend(MarkupLegend legend)
        {
            // When a second legend arrives with a stamp NameID already present, it is ignored and
            // the first one stays.
            lock (_syncRoot)
            {
                // Already have this stamp.
                if (_stampToLegend.ContainsKey(legend.Stamp.NameID))
                {
                    // In a case of a tie-break the initial winning legend is kept referenced
                    // by the stamp if there is a tie-break on document load. To prevent this
                    // the stamp should restore to its initial stamp before being removed from
                    // this collection.
                    return;
                }

                _stampToLegend.Add(legend.Stamp.NameID, legend);

                // The legend is indexed under the pages it lists at this moment. Later changes to
                // its pages are not picked up unless it is removed and added again.
                foreach (Page page in legend.Pages)
                {
                    HashSet<MarkupLegend> pageLegends;
                    if (!_pageToLegends.TryGetValue(page, out pageLegends))
                    {
                        pageLegends = new HashSet<MarkupLegend>();
                        _pageToLegends.Add(page, pageLegends);
                    }
                    pageLegends.Add(legend);
                }

                HashSet<MarkupLegend> nameIDLegends;
                // Legends that share a NameID are kept in one set, which GetLinkedLegends returns.
                if (!_nameIDToLegends.TryGetValue(legend.NameID, out nameIDLegends))
                {
                    nameIDLegends = new HashSet<MarkupLegend>();
                    _nameIDToLegends.Add(legend.NameID, nameIDLegends);
                }

                nameIDLegends.Add(legend);
            }
        }

        /// <summary>
        /// Removes a legend from this collection.
        /// </summary>
        /// <param name="legend">The legend to remove from this collection.</param>
        public void RemoveLegend(MarkupLegend legend)
        {
            lock (_syncRoot)
            {
                _stampToLegend.Remove(legend.Stamp.NameID);

                // Every tracked page set is walked rather than legend.Pages, so the legend is
                // dropped even from pages it no longer lists or the document no longer holds.
                foreach (HashSet<MarkupLegend> pageLegends in _pageToLegends.Values)
                {
                    pageLegends.Remove(legend);
                }

                HashSet<MarkupLegend> nameIDLegends;
                if (_nameIDToLegends.TryGetValue(legend.NameID, out nameIDLegends))
                {
                    nameIDLegends.Remove(legend);
                }
            }
        }

        /// <summary>
        /// Removes a legend from this collection using its stamp ID.
        /// </summary>
        /// <param name="stampNameID">The stamp name id of the legend to remove from this collection.</param>
        public MarkupLegend RemoveLegend(string stampNameID)
        {
            lock (_syncRoot)
            {
                // When nothing matches, legend is null, and null is returned.
                if (TryGetLegend(stampNameID, out var legend))
                {
                    RemoveLegend(legend);
                }
                return legend;
            }
        }

        /// <summary>
        /// Attempts to get the <see cref="MarkupLegend"/> for a given <see cref="AnnotationBRXStamp.NameID"/>.
        /// </summary>
        /// <param name="stampNameID">The stamp name id that is being used for searching for a legend.</param>
        /// <param name="legend">The legend object if found, else null.</param>
        /// <returns>True if a legend was found with that name id, else false.</returns>
        public bool TryGetLegend(string stampNameID, out MarkupLegend legend)
        {
            lock (_syncRoot)
            {
                return _stampToLegend.TryGetValue(stampNameID, out legend);
            }
        }

        /// <summary>
        /// Gets the legend(s) that are linked to one another by chaining looking at the
        /// <see cref="MarkupLegend.NameID"/>.
        /// </summary>
        /// <param name="legend">The legend to find linked legends to.</param>
        public IEnumerable<MarkupLegend> GetLinkedLegends(MarkupLegend legend)
        {
            lock (_syncRoot)
            {
                if (_nameIDToLegends.TryGetValue(legend.NameID, out var legends))
                {
                    // A copy of the internal set is returned, so it does not reflect later
                    // adds and removes.
                    return legends.ToList();
                }
                // A legend that is not in the collection still counts as linked to itself.
                return new List<MarkupLegend> { legend };
            }
        }

        /// <summary>
        /// Gets the collection of legends that track a page within this catalog.
        /// </summary>
        /// <param name="page">The page of interest</param>
        public IEnumerable<MarkupLegend> GetLegendsThatTrackPage(Page page)
        {
            lock (_syncRoot)
            {
                if (_pageToLegends.TryGetValue(page, out var legends))
                {
                    return legends.ToList();
                }
                return new List<MarkupLegend>();
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="MarkupLegend"/> that are located
        /// on a given page.
        /// </summary>
        public IEnumerable<MarkupLegend> GetLegendsOnPage(Page page)
        {
            lock (_syncRoot)
            {
                if (_pageToLegends.TryGetValue(page, out var legends))
                {
                    // A legend can track pages other than the one it sits on. Only those whose
                    // Page is this page are kept. The filter runs while the lock is held.
                    return legends.Where(l => l.Page == page).ToList();
                }
                return new List<MarkupLegend>();
            }
        }

        /// <summary>
        /// Clears this collection of all legends.
        /// </summary>
        public void Clear()
        {
            lock(_syncRoot)
            {
                _stampToLegend.Clear();
                _nameIDToLegends.Clear();
                _pageToLegends.Clear();
            }
        }

        /// <summary>
        /// Finds the legend <see cref="AnnotationBRXStamp"/>s on a given page.
        /// </summary>
        /// <param name="page">The page of interest.</param>
        /// <returns>List of legend stamps discovered.</returns>
        public static IEnumerable<AnnotationBRXStamp> FindLegendStampsOnPage(Page page)
        {
            // While annotations are still loading, an empty list is returned instead of reading a
            // partial set.
            if (page.Annotations.Loading)
            {
                return new List<AnnotationBRXStamp>();
            }
            // This query is deferred and runs when the caller enumerates it.
            return page.Annotations.Markups.OfType<AnnotationBRXStamp>().Where(stamp => stamp.IsMarkupLegend);
        }

        /// <summary>
        /// Finds the legend <see cref="AnnotationBRXStamp"/>s in a document.
        /// </summary>
        /// <param name="document">The document to search. Checks for null values.</param>
        /// <returns>List of legend stamps discovered.</returns>
        public static IEnumerable<AnnotationBRXStamp> FindLegendStampsInDocument(Document document)
        {
            var stamps = new List<AnnotationBRXStamp>();
            // A null document, catalog or page list yields an empty list.
            if (document?.DocCatalog?.Pages == null)
            {
                return stamps;
            }

            foreach (var page in document.DocCatalog.Pages)
            {
                stamps.AddRange(FindLegendStampsOnPage(page));
            }

            return stamps;
        }

        /// <summary>
        /// Refresh the legend collection with latest from the document. This will rebuild legends that have changed
        /// and discover legends that are new. Legends that no longer exist in the document will be removed.
        /// </summary>
        public void Refresh(Document document, MarkupLegend.AutomaticRebuildHandler notifyAutomaticRebuildOnLoad)
        {
            lock (_syncRoot)
            {
                // This is a copy of every known legend. Whatever no stamp in the document matches
                // is removed after the loop. The copy also keeps RemoveLegend from changing the
                // collection being enumerated.
                var toProcess = new HashSet<MarkupLegend>(Legends);
                foreach (var stamp in FindLegendStampsInDocument(document))
                {
                    if (TryGetLegend(stamp.NameID, out var legend))
                    {
                        // An existing legend is cleared and its stamp redrawn with the upper-left
                        // corner held in place.
                        legend.ResetLegendContent();
                        legend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft, true);
                        toProcess.Remove(legend);
                    }
                    else
                    {
                        legend = new MarkupLegend(stamp, notifyAutomaticRebuildOnLoad);
                        AddLegend(legend);
                    }
                }

                foreach (var legend in toProcess)
                {
                    RemoveLegend(legend);
                }
            }
        }

        /// <summary>
        /// Reload all of the legends from the document. This will completely clear and rediscover all legends
        /// in the document.
        /// </summary>
        public void Reload(Document document, MarkupLegend.AutomaticRebuildHandler notifyAutomaticRebuildOnLoad)
        {
            // Unlike Refresh, no existing legend object is reused. Every stamp gets a new
            // MarkupLegend.
            Clear();
            foreach (var stamp in FindLegendStampsInDocument(document))
            {
                AddLegend(new MarkupLegend(stamp, notifyAutomaticRebuildOnLoad));
            }
        }
    }
}
