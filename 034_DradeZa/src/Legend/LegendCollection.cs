/*
 * Keeps an in-memory set of MarkupLegend objects for a document, indexed three ways under one
 * lock: by the NameID of each legend's stamp, by every page in the legend's Pages, and by the
 * legend's own NameID, which groups linked legends. AddLegend and RemoveLegend keep the three
 * indexes in step, and the queries return list copies so callers never hold a live set. The static
 * finders scan a document's pages for AnnotationBRXStamp markups flagged IsMarkupLegend. Refresh
 * reconciles the collection against that scan in place, while Reload clears it and rebuilds it.
 * Methods here can call each other while holding _syncRoot because a C# lock is reentrant on the
 * same thread.
 */
using DradeZa.Annotations;
using System.Collections.Generic;
using System.Linq;
using static DradeZa.Legend.LegendItem;

namespace DradeZa.Legend
{
    public class LegendCollection
    {
        /// <summary>
        /// Primary index, and the one that decides whether a legend is already present, so two
        /// legends whose stamps share a NameID cannot both be held.
        /// </summary>
        private Dictionary<string, MarkupLegend> _stampToLegend = new Dictionary<string, MarkupLegend>();
        /// <summary>
        /// One set per page listed in a legend's Pages; sets emptied by removal stay as keys.
        /// </summary>
        private Dictionary<Page, HashSet<MarkupLegend>> _pageToLegends = new Dictionary<Page, HashSet<MarkupLegend>>();
        /// <summary>
        /// Keyed by the legend's own NameID rather than the stamp's, which is how GetLinkedLegends
        /// finds linked legends; emptied sets also stay as keys.
        /// </summary>
        private Dictionary<string, HashSet<MarkupLegend>> _nameIDToLegends = new Dictionary<string, HashSet<MarkupLegend>>();
        /// <summary>
        /// Guards all three dictionaries; every public instance member takes it.
        /// </summary>
        private object _syncRoot = new object();

        /// <summary>
        /// A copy of the dictionary values, taken under the lock.
        /// </summary>
        public IEnumerable<MarkupLegend> Legends { get { lock (_syncRoot) { return _stampToLegend.Values.ToList(); } } }

        public void AddLegend(MarkupLegend legend)
        {
            lock (_syncRoot)
            {
                // We already have this legend.
                if (_stampToLegend.ContainsKey(legend.Stamp.NameID))
                {
                    // A duplicate stamp NameID returns before any index changes, so the rejected
                    // legend never enters the page or name indexes.
                    return;
                }

                _stampToLegend.Add(legend.Stamp.NameID, legend);

                // Also keep track of desired pages
                foreach (var page in legend.Pages)
                {
                    HashSet<MarkupLegend> legends;
                    // The page's set is created on first use, and later legends for the same page
                    // join it.
                    if (!_pageToLegends.TryGetValue(page, out legends))
                    {
                        legends = new HashSet<MarkupLegend>();
                        _pageToLegends.Add(page, legends);
                    }
                    legends.Add(legend);
                }

                // Keep track of any linked Legends
                HashSet<MarkupLegend> linkedLegends;
                if (!_nameIDToLegends.TryGetValue(legend.NameID, out linkedLegends))
                {
                    linkedLegends = new HashSet<MarkupLegend>();
                    _nameIDToLegends.Add(legend.NameID, linkedLegends);
                }
                linkedLegends.Add(legend);
            }
        }

        public void RemoveLegend(MarkupLegend legend)
        {
            lock (_syncRoot)
            {
                // Removal is by the stamp's NameID, so whatever legend is stored under that key is
                // dropped, even if it is a different object from the argument.
                _stampToLegend.Remove(legend.Stamp.NameID);

                // Also remove what pages it tracked
                foreach (var legends in _pageToLegends.Values)
                {
                    // Every page set is scanned rather than only legend.Pages, so the legend
                    // leaves each set even if its Pages changed after it was added.
                    legends.Remove(legend);
                }

                // Keep track of any linked Legends
                HashSet<MarkupLegend> linkedLegends;
                if (_nameIDToLegends.TryGetValue(legend.NameID, out linkedLegends))
                {
                    linkedLegends.Remove(legend);
                }

            }
        }

        public MarkupLegend RemoveLegend(string stampNameID)
        {
            lock (_syncRoot)
            {
                MarkupLegend legend;
                // TryGetLegend leaves legend null when nothing matches, so an unknown NameID
                // returns null and changes nothing.
                if (TryGetLegend(stampNameID, out legend))
                {
                    RemoveLegend(legend);
                }
                return legend;
            }
        }

        public bool TryGetLegend(string stampNameID, out MarkupLegend legend)
        {
            lock (_syncRoot)
            {
                return _stampToLegend.TryGetValue(stampNameID, out legend);
            }
        }

        /// <summary>
        /// Falls back to a one-item list of the argument only when its NameID has no set; a set
        /// emptied by RemoveLegend yields an empty list instead.
        /// </summary>
        public IEnumerable<MarkupLegend> GetLinkedLegends(MarkupLegend legend)
        {
            lock (_syncRoot)
            {
                HashSet<MarkupLegend> legends;
                if (_nameIDToLegends.TryGetValue(legend.NameID, out legends))
                {
                    // Returns a copy of the stored set, so later adds and removes do not change it.
                    return legends.ToList();
                }
                else
                {
                    // Not linked to any other legends, just return this legend
                    return new List<MarkupLegend>() { legend };
                }
            }
        }

        /// <summary>
        /// Returns every legend whose Pages included this page when it was added, whatever page the
        /// legend itself sits on.
        /// </summary>
        public IEnumerable<MarkupLegend> GetLegendsThatTrackPage(Page page)
        {
            lock (_syncRoot)
            {
                HashSet<MarkupLegend> legends;
                if (_pageToLegends.TryGetValue(page, out legends))
                {
                    return legends.ToList();
                }
                return new List<MarkupLegend>();
            }
        }

        /// <summary>
        /// Keeps only the tracked legends whose Page is this page, so a legend that tracks several
        /// pages appears under its own page only.
        /// </summary>
        public IEnumerable<MarkupLegend> GetLegendsOnPage(Page page)
        {
            lock (_syncRoot)
            {
                HashSet<MarkupLegend> legends;
                if (_pageToLegends.TryGetValue(page, out legends))
                {
                    // The page filter runs while the lock is held.
                    return legends.Where(l => l.Page == page).ToList(); // Some only record the page
                }
                return new List<MarkupLegend>();
            }
        }

        public void Clear()
        {
            lock (_syncRoot)
            {
                _stampToLegend.Clear();
                _nameIDToLegends.Clear();
                _pageToLegends.Clear();
            }
        }



        #region Refreshing

        /// <summary>
        /// Static and unlocked. The result is a deferred query, so Markups are read when the caller
        /// enumerates it; a page still loading yields an empty list.
        /// </summary>
        public static IEnumerable<AnnotationBRXStamp> FindLegendStampsOnPage(Page page)
        {
            // Can't access markups until it is finished loading
            if (page.Annotations.Loading)
            {
                return new List<AnnotationBRXStamp>();
            }
            return from stamp in page.Annotations.Markups.OfType<AnnotationBRXStamp>()
                   where stamp.IsMarkupLegend
                   select stamp;
        }

        /// <summary>
        /// AddRange enumerates each page's query at once, so the list is a fixed snapshot; a null
        /// document, catalog or page list gives an empty list.
        /// </summary>
        public static IEnumerable<AnnotationBRXStamp> FindLegendStampsInDocument(Document document)
        {
            List<AnnotationBRXStamp> legendStamps = new List<AnnotationBRXStamp>();
            if (document?.DocCatalog?.Pages == null)
            {
                return legendStamps;
            }
            foreach (var page in document.DocCatalog.Pages)
            {
                legendStamps.AddRange(FindLegendStampsOnPage(page));
            }
            return legendStamps;
        }

        /// <summary>
        /// Reload the legends
        /// </summary>
        /// <param name="document"></param>
        public void Refresh(Document document, MarkupLegend.AutomaticRebuildHandler notifyAutomaticRebuildOnLoad)
        {
            lock (_syncRoot)
            {
                // Snapshot of the current legends. Each one matched by a stamp below is struck
                // off, and whatever remains had no stamp in the document.
                HashSet<MarkupLegend> allLegends = new HashSet<MarkupLegend>(Legends);

                // Update existing refs, create new ones, and remove ones that were removed
                // Keep track of legends found in the document
                var legendStamps = FindLegendStampsInDocument(document);
                foreach (var stamp in legendStamps)
                {
                    MarkupLegend legend;
                    // Matches on the stamp's NameID, the key AddLegend indexes; an existing legend
                    // keeps its object identity and has its content reset and its stamp updated
                    // with the UpperLeft anchor.
                    if(TryGetLegend(stamp.NameID, out legend))
                    {
                        legend.ResetLegendContent();
                        legend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft, true);

                        allLegends.Remove(legend);
                    }
                    else
                    {
                        // A stamp with no legend yet gets a new one wired to the rebuild handler.
                        legend = new MarkupLegend(stamp, notifyAutomaticRebuildOnLoad);
                        AddLegend(legend);
                    }
                }

                // Remove leftovers
                foreach (var legend in allLegends)
                {
                    // Leftovers are known only after every stamp has been seen, so removal waits
                    // until the loop ends.
                    RemoveLegend(legend);
                }
            }
        }

        /// <summary>
        /// Unlike Refresh, this discards every existing legend object, and each call takes the lock
        /// separately, so another thread can see the collection empty or partly filled until the
        /// loop ends.
        /// </summary>
        public void Reload(Document document, MarkupLegend.AutomaticRebuildHandler notifyAutomaticRebuildOnLoad)
        {
            this.Clear();

            var legendStamps = FindLegendStampsInDocument(document);
            foreach (var stamp in legendStamps)
            {
                AddLegend(new MarkupLegend(stamp, notifyAutomaticRebuildOnLoad));
            }
        }
        #endregion Refreshing
    }
}
