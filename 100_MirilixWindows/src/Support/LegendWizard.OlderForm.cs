using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Framework.Support.Annotations;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Legend;
using DradeZa.Remote;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Add;
using RefreshFlags = Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Tabs;
using AnnEventEnum = Mirilix.Framework.Support.Annotations.AnnEventEnum;
using AnnEventItem = Mirilix.Framework.Support.Annotations.AnnEventItem;

namespace Mirilix.Windows.Support;
using Redline = Mirilix.Framework.Redline;

public class LegendWizard
{
    public LegendWizard(IAnalytics pAnalytics, InputManager inputManager)
    {
        if (Redline.Core != null)
        {
            Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManagerOnOnEndBatch;
            Redline.Core.Documents.OnAnnotationAdd += this.DocumentsOnOnAnnotationAdd;
            Redline.Core.Documents.OnAnnotationUpdate += this.DocumentsOnOnAnnotationUpdate;
            Redline.Core.Documents.OnAnnotationDelete += this.DocumentsOnOnAnnotationDelete;
            Redline.Core.Documents.OnPagesDeleted += this.DocumentsOnOnPagesDeleted;
            Redline.Core.Documents.OnPagesInserted += this.DocumentsOnOnPagesInserted;

            Redline.Core.OnDocumentRebuild += this.CoreOnOnDocumentRebuild;

            // Legends rebuilt automatically on load report here, whether or not they can be
            // edited.
            AnnotationManager.NofityAutomaticLegendRebuildOnLoad += ShowLegendRebuildAlertDialog;

            // listen for toolchest tools being added or removed.
            var toolChestTab = Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
            // Recents views are skipped, so using a tool never changes a legend.
            foreach (var tcv in toolChestTab.ToolChestViews)
            {
                if (!tcv.IsRecents)
                {
                    tcv.ToolChestItemAdded += this.CreateLegendItemsForNewToolChestItem;
                    tcv.ToolChestItemUpdated += this.CreateLegendItemsForNewToolChestItem;
                }
            }

            // Toolsets added after construction get the same subscriptions; removed toolsets are
            // unhooked below so the handlers are not left attached.
            toolChestTab.ToolsetAdded += (view) =>
            {
                if (view.IsRecents)
                {
                    return;
                }

                // dynamic tools
                view.ToolChestItemAdded += this.CreateLegendItemsForNewToolChestItem;
                view.ToolChestItemUpdated += this.CreateLegendItemsForNewToolChestItem;
            };

            toolChestTab.ToolsetRemoved += (view) =>
            {
                if (view.IsRecents)
                {
                    return;
                }

                // dynamic tools
                view.ToolChestItemAdded -= this.CreateLegendItemsForNewToolChestItem;
                view.ToolChestItemUpdated -= this.CreateLegendItemsForNewToolChestItem;
            };

            _analytics = pAnalytics;
            _inputManager = inputManager;
        }
    }

    /// <summary>
    /// An update to an existing markup that results in either one or two changes to legend items.
    /// Every time a markup changes, it either
    /// - ADDS to a new LegendItem (moving it from the old one)
    /// - ADDS to a new LegendItem and either updates the old LegendItem or removes it (if empty)
    /// - COMPLETELY REPLACES its existing LegendItem
    /// </summary>
    private class UpdateMarkupResult
    {
        public HashSet<MarkupLegend> ModifiedLegends;
        public HashSet<LegendItem> NewlyCreatedLegendItems;
    }

    /// <summary>
    /// Compares legends by their NameID
    /// </summary>
    private class MarkupLegendNameIDComparer : IEqualityComparer<MarkupLegend>
    {
        public bool Equals(MarkupLegend x, MarkupLegend y)
        {
            // Equality is by NameID alone, so copies of one legend on different pages compare
            // equal. This comparer is for de-duplication only, not for identity.
            return x.NameID.Equals(y.NameID);
        }

        public int GetHashCode(MarkupLegend obj)
        {
            return obj.NameID.GetHashCode();
        }
    }

    private bool _isUpdating;
    private readonly IAnalytics _analytics;
    private readonly InputManager _inputManager;

    private DockTabMarkup DockTabMarkup => Redline.Core.DockTabs["Markups"] as DockTabMarkup;

    #region Toolset methods

    private void CreateLegendItemsForNewToolChestItem(ToolChestItem toolChestItem)
    {
        var doc = Redline.Core.ActiveDocument;
        if (doc == null)
        {
            return;
        }

        // The item's toolset title is what legends store in BoundToolsetNames.
        var toolset = toolChestItem.ToolChestView;

        var legendsBoundToolset = doc.LegendCollection.Legends.Where(legend => legend.BoundToolsetNames.Contains(toolset.Title));

        if (!legendsBoundToolset.Any())
        {
            return;
        }

        // Tool items whose primary annotation is not a valid legend markup never get an item.
        if (!MarkupLegend.IsValidMarkup(toolChestItem.PrimaryAnnotation as AnnotationMarkup))
        {
            return;
        }

        var toolsetMarkupTree = BuildGroupMarkupTreeInitSequence(toolChestItem);
        if (toolsetMarkupTree == null)
        {
            return;
        }

        // The transaction wraps only the item and stamp changes. The early returns above happen
        // before it starts, so they leave no open transaction.
        doc.TransactionStart(CoreLoc.Translated.StrUpdateMarkupLegend);

        var modifiedLegends = new HashSet<MarkupLegend>();
        foreach (var legend in legendsBoundToolset)
        {
            var legendKey = new LegendKey(legend, toolsetMarkupTree);
            // LegendKey equality decides the match. The toolset item only adds an entry to a
            // legend that already holds at least one markup of that key on its tracked pages.
            if (!legend.PagesMarkups.Select(m => new LegendKey(legend, m)).Contains(legendKey))
            {
                // None of the existing markups in this legend match the toolset key
                // so skip it since it is initialized as empty
                continue;
            }

            var newLegendItem = legend.CreateNewLegendItem(legendKey);
            if (newLegendItem != null)
            {
                if (newLegendItem.LoadMarkups(legend.PagesMarkups))
                {
                    modifiedLegends.Add(legend);
                }
            }
        }

        // ToList takes a snapshot because linked legends are added to modifiedLegends while it is
        // being walked; enumerating the live set would throw.
        foreach (var legend in modifiedLegends.ToList())
        {
            foreach (var linkedLegend in this.IsolateLegendsMarkups(legend))
            {
                modifiedLegends.Add(linkedLegend);
            }
        }

        foreach (var legend in modifiedLegends)
        {
            legend.UpdateStamp();
        }

        doc.TransactionEnd();

        // The refresh is skipped when no legend changed, even though the transaction was still
        // opened and closed.
        if (modifiedLegends.Any())
        {
            ((IRefreshView)Redline.Core).DoViewRefresh(doc, RefreshFlags.RefreshPages);
        }
    }

    private static void InitializeMarkupTreeWithSequenceData(MarkupGroupNode markupNode, ToolChestItem toolChestItem)
    {
        markupNode.IsSequenceToolChestItem = toolChestItem.SequenceEnabled;
        // The sequence is looked up in the active document's catalogue by instance ID. With no
        // document or no sequence enabled, only the flag is set.
        var seqs = Redline.Core.ActiveDocument?.DocCatalog.BSISequences;
        if (seqs != null && toolChestItem.SequenceEnabled)
        {
            markupNode.Sequence = seqs.FindInstance(toolChestItem.Sequence.InstanceID);
        }
    }

    /// <summary>
    /// Gets the legends that track the page
    /// </summary>
    private IEnumerable<MarkupLegend> GetLegendsThatTrackPage(Page page)
    {
        return page.Document.LegendCollection.GetLegendsThatTrackPage(page);
    }

    /// <summary>
    /// Gets only the legends that track this markup by NameID - avoids linked legends that have the same ID
    /// </summary>
    private IEnumerable<MarkupLegend> GetDistinctLegendsThatTrackPage(Page page)
    {
        // A legend is listed once per page it is on, and those copies share a NameID.
        // Deduplicating by NameID gives one entry per logical legend.
        return page.Document.LegendCollection.GetLegendsThatTrackPage(page)
            .Distinct(new MarkupLegendNameIDComparer()); // Only the unique legends with different NameIDs
    }

    /// <summary>
    /// Determines if a key could potentially exist in the MarkupLegend's list of keys.
    /// </summary>
    public bool AllowAsLegendKey(MarkupLegend legend, LegendKey potentialKey)
    {
        // With no Tool Chest tab there are no toolsets, so no key can be allowed.
        if (!(Redline.Core.DockTabs["Tool Chest"] is DockTabToolChest toolChest))
        {
            return false;
        }

        var primaryMarkupTypeTcik = ConvertToolsetItemsToMarkupTrees(
            toolChest.ToolChestViews
                .Where(tcv => legend.BoundToolsetNames.Contains(tcv.Title)) // only examine toolsets owned by this markup legend
                .SelectMany(tcv => tcv.Rows) // only primary markup types
                .SelectMany(row => row.Items)) // become legend keys to look for
            .Select(markupTree => new LegendKey(legend, markupTree, true));
        // restrictToTopMarkupType builds keys by primary markup type only, so a markup qualifies
        // when its top type matches any item of a bound toolset, whatever its other properties.
        return primaryMarkupTypeTcik.Any(tcik => tcik.Equals(potentialKey));
    }

    #endregion Toolset methods

    /// <summary>
    /// WRITES THE RESULTS OF THE OPERATION
    /// Adds a markup to any legends that track its Page
    /// </summary>
    private HashSet<MarkupLegend> AddMarkup(AnnotationMarkup markup)
    {
        var modifiedLegends = new HashSet<MarkupLegend>();

        // Keep track of legends that could potentially include this markup type that don't currently track this page
        // If the legend's tracked pages is updated and the legend's items don't currently contain the cuckoo markup, 
        // then we can be sure that it should now contain it. This can happen if the legend has no items and so it wasn't
        // tracking the page - thus the markup was never added; but now its current page is directly added to tracked pages.
        var cuckooLegends = new HashSet<MarkupLegend>();

        bool addedToAnyLegend = false;
        foreach (var legend in GetLegendsThatTrackPage(markup.Page))
        {
            if (TryAddMarkup(legend, markup))
            {
                modifiedLegends.Add(legend);
                addedToAnyLegend = true;
            }
            else if (AllowAsLegendKey(legend, new LegendKey(legend, markup, true)))
            {
                cuckooLegends.Add(legend);
            }
        }

        // If we didnt add the markup to any existing legends, check the cuckoo legends
        if (!addedToAnyLegend)
        {
            foreach (var cuckooLegend in cuckooLegends)
            {
                var markupLegendKey = new LegendKey(cuckooLegend, markup);
                var cuckooLegendItem = cuckooLegend.CreateNewLegendItem(markupLegendKey);
                // CreateNewLegendItem is used here without a null check, unlike the other call
                // sites in this class.
                cuckooLegendItem.AddMarkup(markup);
                modifiedLegends.Add(cuckooLegend);
            }
        }

        return modifiedLegends;
    }

    private static bool TryAddMarkup(MarkupLegend legend, AnnotationMarkup markup)
    {
        var legendKey = new LegendKey(legend, markup);
        if (!legend.TryGetLegendItem(legendKey, out var foundLegendItem))
        {
            return false;
        }

        foundLegendItem.AddMarkup(markup);
        return true;
    }

    /// <summary>
    /// WRITES THE RESULTS OF THE OPERATION
    /// Removes a markup from any legends that track its Page
    /// </summary>
    private HashSet<MarkupLegend> DeleteMarkup(AnnotationMarkup markup)
    {
        var modifiedLegends = new HashSet<MarkupLegend>();
        foreach (var legend in GetLegendsThatTrackPage(markup.Page))
        {
            // RemoveMarkup returns the item that held the markup, or null when this legend did not
            // track it.
            var removedLegendItem = legend.RemoveMarkup(markup);
            if (removedLegendItem != null)
            {
                // Always remove any empty legend items from the legend
                foreach (var linkedLegend in RemoveItemIfEmptyInAllLinkedLegends(legend, removedLegendItem.Key))
                {
                    modifiedLegends.Add(linkedLegend);
                }

                modifiedLegends.Add(legend);
            }
        }

        return modifiedLegends;
    }

    /// <summary>
    /// WRITES THE RESULTS OF THE OPERATION
    /// Applies changes to a markup to any legends that track its Page. Can have several options:
    /// Update it in an existing LegendItem
    /// Start tracking it by adding it to a new LegendItem (also removing it from the old LegendItem if that old item is empty)
    /// </summary>
    private UpdateMarkupResult UpdateMarkup(AnnotationMarkup markup)
    {
        var modifiedLegends = new HashSet<MarkupLegend>();
        var newlyCreatedLegendItems = new HashSet<LegendItem>();

        foreach (var legend in GetLegendsThatTrackPage(markup.Page))
        {
            var result = legend.UpdateMarkup(markup);
            if (result != null)
            {
                var oldLegendItem = result.OldItem;
                if (oldLegendItem != null)
                {
                    // Remove the old legend item from legend and linked legends if it has become empty
                    foreach (var linkedLegend in RemoveItemIfEmptyInAllLinkedLegends(legend, oldLegendItem.Key))
                    {
                        modifiedLegends.Add(linkedLegend);
                    }
                }

                var newLegendItem = result.NewItem;
                if (newLegendItem != null)
                {
                    // Only items created just now need LoadMarkups later. Items that already
                    // existed hold their markups already.
                    if (result.NewItemWasJustCreated)
                    {
                        newlyCreatedLegendItems.Add(newLegendItem);
                    }

                    // Now that our result has a MarkupLegendKey reference to our set of markups, create a new legend item in the linked Legends
                    foreach (var linkedLegendItem in CreateNewItemInAllLinkedLegends(legend, newLegendItem.Key))
                    {
                        // have to add the LegendItem containing the MarkupCollection/Key reference so initialize can be triggered by whomever consumes newlyCreatedLegendItems
                        newlyCreatedLegendItems.Add(linkedLegendItem);
                        // mark the linked legend as modified
                        modifiedLegends.Add(linkedLegendItem.Legend);
                    }
                }

                modifiedLegends.Add(legend);
            }
            else
            {
                // This key may be valid but has not existed yet because its markup was modified past the tracking threshhold
                // (for example, its internal text changed making it known by the legend). In this case we will simply make
                // a new legend item for this key and put it in the linked legends
                var legendKey = new LegendKey(legend, markup, true);
                // The restricted key only tests eligibility. The stored key is rebuilt with full
                // detail on the next line so that it matches the way TryGetLegendItem looks items
                // up.
                if (AllowAsLegendKey(legend, legendKey))
                {
                    legendKey = new LegendKey(legend, markup);
                    var newLegendItem = legend.CreateNewLegendItem(legendKey);
                    newLegendItem.AddMarkup(markup);
                    newlyCreatedLegendItems.Add(newLegendItem);
                    modifiedLegends.Add(legend);
                }
            }
        }

        return new UpdateMarkupResult() { ModifiedLegends = modifiedLegends, NewlyCreatedLegendItems = newlyCreatedLegendItems };
    }

    private static HashSet<MarkupLegend> RemoveLegendKeyFromLinkedLegends(IEnumerable<MarkupLegend> linkedLegends, LegendKey key)
    {
        var removedFromLegends = new HashSet<MarkupLegend>();
        foreach (var linkedLegend in linkedLegends)
        {
            if (linkedLegend.TryGetLegendItem(key, out var legendItem))
            {
                linkedLegend.RemoveLegendItem(legendItem);
                removedFromLegends.Add(linkedLegend);
            }
        }

        return removedFromLegends;
    }

    private static bool AllLinkedLegendsAreEmptyOnKey(IEnumerable<MarkupLegend> linkedLegends, LegendKey key)
    {
        // The key counts as empty when a linked legend either lacks the item or holds it with no
        // markups. The item is removed only when every linked legend agrees, so a key that is
        // still in use on another page survives.
        return linkedLegends.All(linkedLegend => !linkedLegend.TryGetLegendItem(key, out var linkedLegendItem) || !linkedLegendItem.Markups.Any());
    }

    /// <summary>
    /// This function assumes:
    /// 1. linked legends are also tracking the page on which the markup resides
    /// 2. the parameterized legend is linked with the cuckoo legends such that it is in linkedLegends
    /// </summary>
    /// <returns> All legends from which the key was removed as a result.</returns>
    private IEnumerable<MarkupLegend> RemoveItemIfEmptyInAllLinkedLegends(MarkupLegend legend, LegendKey key)
    {
        var linkedLegends = legend.LinkedLegends.ToList();
        // All-or-nothing: either the key is removed from every linked legend or from none.
        // LinkedLegends is materialised first because it is enumerated twice.
        return AllLinkedLegendsAreEmptyOnKey(linkedLegends, key) ?
            RemoveLegendKeyFromLinkedLegends(linkedLegends, key) :
            new HashSet<MarkupLegend>();
    }

    /// <summary>
    /// This function assumes:
    /// 1. linked legends are also tracking the page on which the new item's markups reside
    /// 2. the parameterized legend is linked with the cuckoo legends such that it is in linkedLegends
    /// </summary>
    /// <returns> All LegendItems that were created as a result.</returns>
    private IEnumerable<LegendItem> CreateNewItemInAllLinkedLegends(MarkupLegend legend, LegendKey key)
    {
        var newItemsInLegends = new HashSet<LegendItem>();
        foreach (var linkedLegend in legend.LinkedLegends)
        {
            var newItemInLegend = linkedLegend.CreateNewLegendItem(key);
            if (newItemInLegend != null)
            {
                newItemsInLegends.Add(newItemInLegend);
            }
        }

        return newItemsInLegends;
    }

    private static IEnumerable<IMarkupTreeNode> GetToolsetMarkupTrees(ToolChestView toolset)
    {
        return ConvertToolsetItemsToMarkupTrees(toolset.Rows.SelectMany(row => row.Items));
    }

    private static IEnumerable<IMarkupTreeNode> ConvertToolsetItemsToMarkupTrees(IEnumerable<ToolChestItem> toolChestItems)
    {
        return toolChestItems.Select(tci => BuildGroupMarkupTreeInitSequence(tci));
    }

    private static IMarkupTreeNode BuildGroupMarkupTreeInitSequence(ToolChestItem tci)
    {
        // Null when the tool's annotations form no markup tree. Callers of
        // ConvertToolsetItemsToMarkupTrees get that null in the sequence unchanged.
        var toolMarkupTree = AnnotationMarkup.BuildGroupMarkupTree(tci.Annotations);
        if (toolMarkupTree == null)
        {
            return null;
        }

        InitializeMarkupTreeWithSequenceData(toolMarkupTree, tci);
        return toolMarkupTree;
    }

    private void DocumentsOnOnAnnotationAdd(Annotation pAnnotation)
    {
        var annotationMarkup = pAnnotation as AnnotationMarkup;
        // A batch in progress defers all legend work to BatchAnnotationManagerOnOnEndBatch.
        // _isUpdating stops re-entry, because UpdateStamp and AddLegend change annotations and
        // raise these same events again.
        bool pausedForUpdates = Redline.Core.BatchAnnotationManager.AnyQueing || this._isUpdating;

        // If we want to update the legends, we need to know that the document is non-temp
        var doc = pAnnotation.Document;
        // Legends are not maintained for temp documents or for documents opened through Studio.
        var studioDoc = doc.RemoteDocument is StudioRemoteDocument;

        if (pausedForUpdates || doc.IsTemp || studioDoc || annotationMarkup == null)
        {
            return;
        }

        this._isUpdating = true;
        try
        {
            // Create a legend for this stamp legend
            if (annotationMarkup is AnnotationBRXStamp legendStampAnnot && legendStampAnnot.IsMarkupLegend)
            {
                var newLegend = new MarkupLegend(legendStampAnnot, this.DoViewRefresh);
                doc.LegendCollection.AddLegend(newLegend);

                // Find linked legends and tool syncs and create LegendItems that link them to the correct markups
                var affectedLegends = this.ProcessLegendAddedToPage(newLegend);

                foreach (var legend in affectedLegends)
                {
                    legend.UpdateStamp();
                }

                // mark updated annotations in markup tab
                if (this.DockTabMarkup != null)
                {
                    // The markups now tracked change how they appear in the Markups tab, so each
                    // is reported as updated.
                    foreach (var markup in newLegend.TrackedMarkups)
                    {
                        this.DockTabMarkup.ProcessAnnotationUpdate(markup);
                    }
                }

                return;
            }

            // only add valid markups to the legend
            if (!MarkupLegend.IsValidMarkup(annotationMarkup))
            {
                return;
            }

            var modifiedLegends = AddMarkup(annotationMarkup);
            foreach (var legend in modifiedLegends)
            {
                legend.UpdateStamp();
            }
        }
        finally
        {
            this._isUpdating = false;
        }
    }

    private void DocumentsOnOnAnnotationUpdate(Annotation pAnnotation)
    {
        var annotationMarkup = pAnnotation as AnnotationMarkup;
        // Same gate as the add handler. While paused, the pending AddLegend copy item is still
        // refreshed below, so a legend being placed keeps the edited stamp.
        bool pausedForUpdates = Redline.Core.BatchAnnotationManager.AnyQueing || this._isUpdating;

        // If we want to update the legends, we need to know that the document is non-temp
        var doc = pAnnotation.Document;
        var studioDoc = doc.RemoteDocument is StudioRemoteDocument;

        if (pausedForUpdates || doc.IsTemp || studioDoc || annotationMarkup == null)
        {
            var addLegendInteraction = this._inputManager.GetInteraction("AddLegend") as AddLegend;
            addLegendInteraction?.UpdateCopyItem(pAnnotation);
            return;
        }

        this._isUpdating = true;
        try
        {
            // Handle legend markups seperately
            if (annotationMarkup is AnnotationBRXStamp legendStampAnnot && legendStampAnnot.IsMarkupLegend
                && doc.LegendCollection.TryGetLegend(legendStampAnnot.NameID, out var markupLegend))
            {
                markupLegend.MigrateMarkups(legendStampAnnot);
                return;
            }

            // Since all groups are flattened, a redundant group parent update is issued in this scenario,
            // so this check is to ignore that redundant update. 'annotationMarkup' tracks the actual group parent
            if (annotationMarkup.IsGroupedChild)
            {
                annotationMarkup = annotationMarkup.GroupParent as AnnotationMarkup;
            }

            // Ensure the markup we tried change is a valid legend type
            if (!MarkupLegend.IsValidMarkup(annotationMarkup))
            {
                return;
            }

            var result = this.UpdateMarkup(annotationMarkup);

            // As in the batch path, LoadMarkups runs after UpdateMarkup has finished with every
            // tracking legend, so each new item sees the final markup state.
            foreach (var newLegendItem in result.NewlyCreatedLegendItems)
            {
                // Initialize the legend item to include markups in the actual legend
                newLegendItem.LoadMarkups(newLegendItem.Legend.PagesMarkups);
                result.ModifiedLegends.Add(newLegendItem.Legend);
            }

            foreach (var modifiedLegend in result.ModifiedLegends)
            {
                modifiedLegend.UpdateStamp();
            }
        }
        finally
        {
            this._isUpdating = false;
        }
    }

    private void DocumentsOnOnAnnotationDelete(Annotation pAnnotation)
    {
        var annotationMarkup = pAnnotation as AnnotationMarkup;
        bool pausedForUpdates = Redline.Core.BatchAnnotationManager.AnyQueing || this._isUpdating;

        // If we want to update the legends, we need to know that the document is non-temp
        var doc = pAnnotation.Document;
        var studioDoc = doc.RemoteDocument is StudioRemoteDocument;

        if (pausedForUpdates || doc.IsTemp || studioDoc || annotationMarkup == null)
        {
            return;
        }

        this._isUpdating = true;
        try
        {
            // Deleting legend markup stamps
            if (annotationMarkup is AnnotationBRXStamp legendStampAnnot && legendStampAnnot.IsMarkupLegend)
            {
                // Legends are keyed by the stamp's NameID. Removing the stamp drops the whole
                // legend, and its former markups are refreshed in the Markups tab.
                var legendKey = legendStampAnnot.NameID;
                var legend = doc.LegendCollection.RemoveLegend(legendKey);

                // mark updated annotations in markup tab
                if (legend != null && this.DockTabMarkup != null)
                {
                    foreach (var markup in legend.TrackedMarkups)
                    {
                        this.DockTabMarkup.ProcessAnnotationUpdate(markup);
                    }
                }

                return;
            }

            // Ensure this is a valid markup to remove from legends
            if (!MarkupLegend.IsValidMarkup(annotationMarkup))
            {
                return;
            }

            var modifiedLegends = this.DeleteMarkup(annotationMarkup);
            foreach (var legend in modifiedLegends)
            {
                legend.UpdateStamp();
            }
        }
        finally
        {
            this._isUpdating = false;
        }
    }

    private void BatchAnnotationManagerOnOnEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
    {
        // A cancelled batch never reached the document, so there is nothing to reconcile. A batch
        // that ends while this class is already updating was produced by its own stamp writes.
        if (this._isUpdating || pCancelled)
        {
            return;
        }

        this._isUpdating = true;

        bool needsMagicRefresh = false;
        try
        {
            var modifiedLegends = new HashSet<MarkupLegend>();
            var newlyCreatedLegendItems = new HashSet<LegendItem>();
            foreach (var annotEvent in pAnnots)
            {
                var markup = annotEvent.Annotation as AnnotationMarkup;
                var doc = markup?.Document;

                // only update for non-temp and non-studio docs
                if (doc == null || doc.IsTemp || doc.RemoteDocument is StudioRemoteDocument)
                {
                    continue;
                }

                // Ignore any group children this handles cases where annotation
                // groups are created through the balloon or count eraser tools
                if (markup.IsGroupedChild && !pAnnots.Any(ann => ann != annotEvent && ann.Annotation == markup.GroupParent))
                {
                    markup = markup.GroupParent as AnnotationMarkup;
                }

                switch (annotEvent.ItemType)
                {
                    case AnnEventEnum.Add:
                        // Create a legend for this stamp legend
                        if (markup is AnnotationBRXStamp legendStampAnnot && legendStampAnnot.IsMarkupLegend)
                        {
                            var newLegend = new MarkupLegend(legendStampAnnot, this.DoViewRefresh);
                            doc.LegendCollection.AddLegend(newLegend);

                            // Find linked legends and tool syncs and create LegendItems that link them to the correct markups
                            var affectedLegends = this.ProcessLegendAddedToPage(newLegend);

                            // modified legends are added to the set and updated outside of batch handler
                            foreach (var legend in affectedLegends)
                            {
                                modifiedLegends.Add(legend);
                            }

                            // mark updated annotations in markup tab
                            if (this.DockTabMarkup != null)
                            {
                                foreach (var trackedMarkup in newLegend.TrackedMarkups)
                                {
                                    this.DockTabMarkup.ProcessAnnotationUpdate(trackedMarkup);
                                }
                            }

                            needsMagicRefresh = true;
                        }
                        else if (MarkupLegend.IsValidMarkup(markup))
                        {
                            var modifiedAddedLegends = AddMarkup(markup);
                            foreach (var legend in modifiedAddedLegends)
                            {
                                // modified legends are added to the set and updated outside of batch handler
                                modifiedLegends.Add(legend);
                            }
                        }

                        break;
                    case AnnEventEnum.Delete:
                        // Deleting legend markup stamps
                        if (markup is AnnotationBRXStamp legendStampAnnot1 && legendStampAnnot1.IsMarkupLegend)
                        {
                            var legendKey = legendStampAnnot1.NameID;
                            var legend = doc.LegendCollection.RemoveLegend(legendKey);

                            // mark updated annotations in markup tab
                            if (legend != null && this.DockTabMarkup != null)
                            {
                                foreach (var trackedMarkup in legend.TrackedMarkups)
                                {
                                    this.DockTabMarkup.ProcessAnnotationUpdate(trackedMarkup);
                                }
                            }

                            needsMagicRefresh = true;
                        }
                        else if (MarkupLegend.IsValidMarkup(markup))
                        {
                            var modifiedRemovedLegends = this.DeleteMarkup(markup);
                            foreach (var legend in modifiedRemovedLegends)
                            {
                                modifiedLegends.Add(legend);
                            }
                        }
                        break;
                    case AnnEventEnum.Update:  // Moved & Updated
                    case AnnEventEnum.Deselect:
                        // Handle legend markups seperately
                        if (markup is AnnotationBRXStamp legendStampAnnot2 && legendStampAnnot2.IsMarkupLegend)
                        {
                            needsMagicRefresh = true;

                            // All we need to do is ensure the legend
                            if (doc.LegendCollection.TryGetLegend(legendStampAnnot2.NameID, out var markupLegend))
                            {
                                markupLegend.MigrateMarkups(legendStampAnnot2);
                                // This break leaves the switch, not only the if, so a legend stamp
                                // that is found is never also treated as an ordinary markup. If
                                // the legend is not found, the stamp falls through to the markup
                                // update below.
                                break;
                            }
                        }

                        if (MarkupLegend.IsValidMarkup(markup))
                        {
                            var result = this.UpdateMarkup(markup);

                            foreach (var newLegendItem in result.NewlyCreatedLegendItems)
                            {
                                newlyCreatedLegendItems.Add(newLegendItem);
                            }

                            foreach (var modifiedLegend in result.ModifiedLegends)
                            {
                                modifiedLegends.Add(modifiedLegend);
                            }
                        }

                        break;
                }
            }

            // New items are filled only after every event in the batch has been applied. Loading
            // earlier would miss markups that later events in the same batch add or move.
            foreach (var newLegendItem in newlyCreatedLegendItems)
            {
                // Initialize the legend item to include markups in the actual legend
                newLegendItem.LoadMarkups(newLegendItem.Legend.PagesMarkups);
                modifiedLegends.Add(newLegendItem.Legend);
            }

            // Each legend's stamp is rebuilt once per batch, however many events touched it; the
            // set removes duplicates.
            foreach (var modifiedLegend in modifiedLegends)
            {
                modifiedLegend.UpdateStamp();
            }

            // Only legend stamp events set this flag, so plain markup edits skip the column
            // measurement pass.
            if (needsMagicRefresh)
            {
                // one refresh is all markup clones need. the calls to MigrateMarkups only update the clone markup dictionary
                // but do not need to refresh markup objects because they have already been updated
                Redline.Core.ActiveDocument.UpdateMeasurementsThatReferenceColumn("Legend");
            }
        }
        finally
        {
            this._isUpdating = false;
        }
    }

    #region Magic methods

    /// <summary>
    /// Called within legend rebuild - given a legend, if its StampProperties contains toolset names, use the names to re-create keys in the legend for any matching toolset markups 
    /// on the pages the legend is tracking.
    /// </summary>
    private bool AddMarkupsInBoundToolsets(MarkupLegend newlyAddedLegend)
    {
        bool madeChanges = false;
        foreach (var toolsetName in newlyAddedLegend.BoundToolsetNames)
        {
            // This assumes the Tool Chest tab exists; the cast result is used directly. A bound
            // name with no matching toolset is skipped.
            var toolset = (Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest).ToolChestViews.FirstOrDefault(tcv => tcv.Title == toolsetName);

            if (toolset != null)
            {
                var toolsetMarkupTrees = GetToolsetMarkupTrees(toolset);
                var updateKeys = CreateKeysForToolsetMarkupsOnPages(newlyAddedLegend, toolsetMarkupTrees, newlyAddedLegend.Pages);
                if (updateKeys.Any())
                {
                    // we have to re initialize so we make sure our page range can contain the markups
                    newlyAddedLegend.InitializeMarkups(newlyAddedLegend.PagesMarkups);
                    madeChanges = true;
                }
            }
        }

        return madeChanges;
    }

    /// <summary>
    /// "Isolates" legends defines as having identical toolset bindings, by unbounding toolsets and removing the matching items.
    /// </summary>
    internal HashSet<MarkupLegend> IsolateLegendsToolsets(MarkupLegend legend)
    {
        var modifiedLegends = new HashSet<MarkupLegend>();

        if (legend == null)
        {
            return modifiedLegends;
        }

        var toolChest = Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
        foreach (var toolsetName in legend.BoundToolsetNames)
        {
            var toolset = toolChest.FindToolChestView(toolsetName);

            if (toolset != null)
            {
                var toolMarkupTrees = GetToolsetMarkupTrees(toolset).ToList();
                // Other legends on this legend's pages that share a toolset lose that binding and
                // their matching items, so one toolset drives one legend per page. Distinct is
                // applied because legends that track several pages come back once per page.
                foreach (var linkedLegend in legend.Pages.SelectMany(GetLegendsThatTrackPage).Distinct().Where(lgnd => lgnd.NameID != legend.NameID).Where(lgnd => lgnd.BoundToolsetNames.Contains(toolsetName)))
                {
                    if (linkedLegend.UnbindToolsetAndRemoveMatchingItems(toolsetName, toolMarkupTrees))
                    {
                        modifiedLegends.Add(linkedLegend);
                    }
                }
            }
        }

        return modifiedLegends;
    }

    /// <summary>
    /// "Isolates" legends with identical markup bindings by removing those markup type keys from any linked legends.
    /// </summary>
    internal HashSet<MarkupLegend> IsolateLegendsMarkups(MarkupLegend legend)
    {
        var modifiedLegends = new HashSet<MarkupLegend>();

        if (legend == null)
        {
            return modifiedLegends;
        }

        foreach (var legendItem in legend.Items)
        {
            foreach (var markup in legendItem.Markups)
            {
                // This scans every legend in the document, not only those on shared pages. Any
                // other legend holding one of these markups loses that markup's key, so a markup
                // type appears in only one legend.
                var linkedLegends = legend.Document.LegendCollection.Legends.Where(lgnd => lgnd.NameID != legend.NameID).Where(lgnd => lgnd.ContainsMarkup(markup));
                foreach (var linkedLegend in linkedLegends)
                {
                    if (this.RemoveMarkupTypeFromLegend(linkedLegend, markup))
                    {
                        modifiedLegends.Add(linkedLegend);
                    }
                }
            }
        }

        return modifiedLegends;
    }

    private void DocumentsOnOnPagesInserted(DradeZa.Document pDocument, List<Page> pPages)
    {
        // Don't even try with Studio documents
        if (pDocument.RemoteDocument is StudioRemoteDocument)
        {
            return;
        }

        // Because we use anchor annotations, discovering a markup that uses the page inserted via
        // an anchor annotation relies on the anchor annotation having been loaded
        foreach (var page in pPages)
        {
            page.Annotations.Load(false, true);
        }

        // Add the legend markup
        pDocument.LegendCollection.Reload(pDocument);
    }

    private void DocumentsOnOnPagesDeleted(DradeZa.Document pDocument, List<int> pPages)
    {
        // Don't even try with Studio documents
        if (pDocument.RemoteDocument is StudioRemoteDocument)
        {
            return;
        }

        // Update legend.LegendPages based on pages[] and/or legend.PageString
        pDocument.LegendCollection.Reload(pDocument);
    }

    // Legend wizard needs to look at pre-redact markups and restart its tracking
    private void CoreOnOnDocumentRebuild(DradeZa.Document pDocument, string pString)
    {
        // Only care about the redact rebuild of active document
        if (pDocument != Redline.Core.ActiveDocument)
        {
            return;
        }

        // Don't even try with Studio documents
        if (pDocument.RemoteDocument is StudioRemoteDocument)
        {
            return;
        }

        // Existing legends refer to markups from before the rebuild, so they are discarded and
        // rebuilt from the document.
        pDocument.LegendCollection.Clear();
        this.ReloadLegendCollection(pDocument);
    }

    public void ReloadLegendCollection(DradeZa.Document pDocument)
    {
        // Don't even try with Studio documents
        if (pDocument.RemoteDocument is StudioRemoteDocument)
        {
            return;
        }

        pDocument.LegendCollection.Reload(pDocument, ShowLegendRebuildAlertDialog);
    }

    #endregion Magic methods

    // For actually adding the legend stamp
    public void CreateLegend(Page page, IEnumerable<AnnotationMarkup> seedMarkups)
    {
        var addLegendInteraction = this._inputManager.GetInteraction("AddLegend") as AddLegend;
        if (addLegendInteraction == null)
        {
            return;
        }

        // The default AddLegend stamp is used when it is configured. Otherwise a plain stamp is
        // made on the temp page and dropped after copying, so it never lands in a real document.
        if (Revu.Application.DefaultsManager.GetDefaultAnnotation("AddLegend") is not AnnotationBRXStamp stamp)
        {
            stamp = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Stamp) as AnnotationBRXStamp;
            stamp.Subject = CoreLoc.Translated.StrFeatureMarkupLegend;
            stamp.Rebuild();
        }

        var markupLegend = new MarkupLegend(stamp, page);
        // Clear and a new NameID keep the copy from sharing items or identity with the default
        // stamp or with another legend.
        markupLegend.Clear();
        markupLegend.GenerateNewNameID();

        // Initialize new legend with NameID and the First legenditem
        foreach (var seedMarkup in seedMarkups)
        {
            // The seed markups only define keys here; InitializeMarkups on the next step fills
            // them from every markup on the legend's pages.
            markupLegend.GetOrCreateLegendItem(new LegendKey(markupLegend, seedMarkup));
        }

        markupLegend.InitializeMarkups(markupLegend.PagesMarkups);

        // start the process of creating the stamp
        markupLegend.RebuildStamp();

        var item = new BBCopyItem(null);
        item.AddItem(markupLegend.Stamp, markupLegend.Stamp.BBox);
        // No offset is wanted. Stampping it exactly where there is stamp is how they originated
        item.CopyItemItems[0].ClearOffset();
        addLegendInteraction.SetCopyItem(item);
        // Only the copy item goes on to the interaction. The temp stamp is deleted before the
        // interaction is started.
        Redline.Core.TempPage.Annotations.Delete(markupLegend.Stamp);

        this._inputManager.SetCurrentInteraction("AddLegend");

        this._analytics.EventTrack(AnalyticsCategory.Legend, "LegendDefined");
    }

    public void CreateToolsetLegend(ToolChestView toolset)
    {
        var addLegendInteraction = this._inputManager.GetInteraction("AddLegend") as AddLegend;
        if (addLegendInteraction == null)
        {
            return;
        }

        if (Revu.Application.DefaultsManager.GetDefaultAnnotation("AddLegend") is not AnnotationBRXStamp stamp)
        {
            stamp = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Stamp) as AnnotationBRXStamp;
            stamp.Subject = CoreLoc.Translated.StrFeatureMarkupLegend;
            stamp.Rebuild();
        }

        var markupLegend = new MarkupLegend(stamp, Redline.Core.ActivePage);
        markupLegend.Clear();
        markupLegend.GenerateNewNameID();
        markupLegend.Title = toolset.Title;

        var toolsetMarkupTrees = GetToolsetMarkupTrees(toolset);

        // Bind the toolset and get the markups on each page to match
        markupLegend.BindToolset(toolset.Title);
        CreateKeysForToolsetMarkupsOnPages(markupLegend, toolsetMarkupTrees, markupLegend.Pages);

        markupLegend.InitializeMarkups(markupLegend.PagesMarkups);
        markupLegend.RebuildStamp();

        var item = new BBCopyItem(null);
        item.AddItem(markupLegend.Stamp, markupLegend.Stamp.BBox);
        // No offset is wanted. Stampping it exactly where there is stamp is how they originated
        item.CopyItemItems[0].ClearOffset();
        addLegendInteraction.SetCopyItem(item);
        Redline.Core.TempPage.Annotations.Delete(markupLegend.Stamp);

        this._inputManager.SetCurrentInteraction("AddLegend");

        this._analytics.EventTrack(AnalyticsCategory.Legend, "LegendDefined");
    }

    public void PopulateToolsetLegendDropdown(ToolStripMenuItem legendMenuItem, ToolChestView toolset)
    {
        var toolsetMarkupTrees = GetToolsetMarkupTrees(toolset).ToList();
        var legendsTrackingPage = this.GetDistinctLegendsThatTrackPage(Redline.Core.ActivePage);
        var doc = Redline.Core.ActiveDocument;

        // function to determine which legends should have checked marks - one should be checked if it is bound to the toolset
        CheckState CheckState(MarkupLegend legend)
        {
            return legend.BoundToolsetNames.Contains(toolset.Title)
                ? System.Windows.Forms.CheckState.Checked
                : System.Windows.Forms.CheckState.Unchecked;
        }

        void noneHander(object sender, EventArgs args)
        {
            // The batch groups every unbind into one undo step. Stamp updates inside it are
            // handled by the end-of-batch handler, which skips them because _isUpdating is not
            // set.
            Redline.Core.BatchAnnotationManager.Begin(doc, CoreLoc.Translated.StrUpdateMarkupLegend);
            foreach (var legend in legendsTrackingPage)
            {
                if (legend.BoundToolsetNames.Contains(toolset.Title))
                {
                    foreach (var linkedLegend in legend.LinkedLegends)
                    {
                        // Only legends linked to a legend bound to this toolset are unbound.
                        // Legends elsewhere keep the binding.
                        if (toolsetMarkupTrees != null && linkedLegend.UnbindToolsetAndRemoveMatchingItems(toolset.Title, toolsetMarkupTrees))
                        {
                            linkedLegend.UpdateStamp();
                        }
                    }
                }
            }
            Redline.Core.BatchAnnotationManager.End(doc);

            ((IRefreshView)Redline.Core).DoViewRefresh(doc, RefreshFlags.RefreshPages);
        }

        void existingLegendHandler(object sender, EventArgs args)
        {
            if (sender is not ToolStripMenuItem menuItem)
            {
                return;
            }

            if (menuItem.Tag is not MarkupLegend legend)
            {
                return;
            }

            Redline.Core.BatchAnnotationManager.Begin(doc, CoreLoc.Translated.StrUpdateMarkupLegend);
            foreach (var legendRef in legend.LinkedLegends)
            {
                // Legends already bound are left untouched, so choosing a checked legend again
                // changes nothing.
                if (!legendRef.BoundToolsetNames.Contains(toolset.Title))
                {
                    legendRef.BindToolset(toolset.Title);
                    CreateKeysForToolsetMarkupsOnPages(legendRef, toolsetMarkupTrees, legendRef.Pages);
                    legendRef.InitializeMarkups(legendRef.PagesMarkups);
                    legendRef.UpdateStamp();

                    foreach (var p in legendRef.Pages)
                    {
                        var legendsOnPage = p.Document.LegendCollection.GetLegendsThatTrackPage(p);
                        // Binding the toolset here removes it from every other legend on the same
                        // pages, keeping one bound legend per page.
                        foreach (var otherLegend in legendsOnPage.Where(otherLegend => otherLegend.NameID != legendRef.NameID).Where(otherLegend => otherLegend.BoundToolsetNames.Contains(toolset.Title)))
                        {
                            if (otherLegend.UnbindToolsetAndRemoveMatchingItems(toolset.Title, toolsetMarkupTrees))
                            {
                                otherLegend.UpdateStamp();
                            }
                        }
                    }
                }
            }
            Redline.Core.BatchAnnotationManager.End(doc);

            ((IRefreshView)Redline.Core).DoViewRefresh(doc, RefreshFlags.RefreshPages);
        }

        void newLegend(object sender, EventArgs args)
        {
            this.CreateToolsetLegend(toolset);
        }

        legendMenuItem.DropDownItems.Clear();
        legendMenuItem.DropDownItems.AddRange(this.BuildAddToContextMenuDropDown(noneHander, existingLegendHandler, newLegend, CheckState));
    }

    private static List<LegendItem> CreateKeysForToolsetMarkupsOnPages(MarkupLegend legend, IEnumerable<IMarkupTreeNode> toolsetMarkupTrees, List<Page> pages)
    {
        // Keys for both sides use the top markup type only. A page markup matches when its primary
        // type equals a toolset item, and it is then stored under its full key.
        var legendKeysFromTree = new HashSet<LegendKey>(
            toolsetMarkupTrees.Select(markupTreeNode => new LegendKey(legend, markupTreeNode, restrictToTopMarkupType: true)));

        var newLegendItems = new List<LegendItem>();

        // This approach is valid IF: the user does not create markups directly underneath an annotation group.
        // Currently there is no way to create an annotation group accidentally.
        // In the future if annotation groups can be created by the user, there is a better way to do this, but it's not obvious.
        // To do it better, we must pull all annotations from the document and check each one to see if it should be on the legend.
        // That way we will discover annotation groups that match the markup tree.
        foreach (var markup in pages.SelectMany(p => p.Annotations.Markups))
        {
            var legendKeyForPage = new LegendKey(legend, markup, restrictToTopMarkupType: true);
            if (legendKeysFromTree.Contains(legendKeyForPage))
            {
                var newItem = legend.CreateNewLegendItem(new LegendKey(legend, markup));
                // CreateNewLegendItem can return null, for example when the key already exists, so
                // only the items actually added are returned.
                if (newItem != null)
                {
                    newLegendItems.Add(newItem);
                }
            }
        }

        return newLegendItems;
    }

    private bool AddMarkupTypeToLegend(MarkupLegend legend, AnnotationMarkup markup)
    {
        var legendKeyForMarkup = new LegendKey(legend, markup);
        // The markup type is added only when its key is missing. A new item is loaded from all
        // markups on the legend's pages so that it is not empty.
        if (!legend.TryGetLegendItem(legendKeyForMarkup, out var legendItem))
        {
            legendItem = legend.CreateNewLegendItem(legendKeyForMarkup);
            legendItem.LoadMarkups(legend.PagesMarkups);
            return true;
        }

        return false;
    }

    private bool RemoveMarkupTypeFromLegend(MarkupLegend legend, AnnotationMarkup markup)
    {
        var legendKeyForMarkup = new LegendKey(legend, markup);
        if (legend.TryGetLegendItem(legendKeyForMarkup, out var legendItem))
        {
            legend.RemoveLegendItem(legendItem);
            return true;
        }

        return false;
    }

    public void PopuplateMarkupLegendDropdown(ToolStripMenuItem legendMenuItem)
    {
        var page = Redline.Core.ActivePage;
        if (page == null)
        {
            return;
        }

        var docContext = Redline.Core.ActiveDocumentContext;
        if (docContext == null)
        {
            return;
        }

        var doc = Redline.Core.ActiveDocument;
        // Grouped children are excluded so that a group is keyed through its parent, as in the
        // update handler.
        var selectedMarkups = docContext.ActiveAnnotations.OfType<AnnotationMarkup>().Where(markup => !markup.IsGroupedChild).Where(MarkupLegend.IsValidMarkup);
        List<AnnotationMarkup> markups = selectedMarkups.ToList();

        var legendsTrackingPage = this.GetDistinctLegendsThatTrackPage(page);

        // function to determine which legends should have checked marks - one should be checked if it contains all the markup types
        CheckState CheckState(MarkupLegend legend)
        {
            var numMarkupsIncludedInLegend = markups.Count(markup => legend.ContainsKey(new LegendKey(legend, markup)));
            // Checked when every selected type is in the legend, Indeterminate when some are, and
            // Unchecked when none are. An empty selection gives Checked, since 0 equals 0.
            if (numMarkupsIncludedInLegend == markups.Count)
            {
                return System.Windows.Forms.CheckState.Checked;
            }

            return numMarkupsIncludedInLegend > 0 ? System.Windows.Forms.CheckState.Indeterminate : System.Windows.Forms.CheckState.Unchecked;
        }

        void noneHander(object sender, EventArgs args)
        {
            var affectedLegends = new HashSet<MarkupLegend>();
            foreach (var legend in legendsTrackingPage)
            {
                foreach (var markup in markups)
                {
                    // Removing a type from a legend also removes it from that legend's linked
                    // copies. Linked legends are visited only when the legend itself held the key.
                    if (this.RemoveMarkupTypeFromLegend(legend, markup))
                    {
                        affectedLegends.Add(legend);

                        // Remove from all linked legends
                        var legendRef = legend;
                        foreach (var linkedLegend in legend.LinkedLegends.Where(leg => leg != legendRef))
                        {
                            if (this.RemoveMarkupTypeFromLegend(linkedLegend, markup))
                            {
                                affectedLegends.Add(linkedLegend);
                            }
                        }
                    }
                }
            }

            // Update
            if (affectedLegends.Any())
            {
                Redline.Core.BatchAnnotationManager.Begin(doc, CoreLoc.Translated.StrUpdateMarkupLegend);

                foreach (var markupLegend in affectedLegends)
                {
                    markupLegend.UpdateStamp();
                }

                Redline.Core.BatchAnnotationManager.End(doc);
                // The refresh targets the document of any affected legend; they all track the
                // active page's document.
                ((IRefreshView)Redline.Core).DoViewRefresh(affectedLegends.First().Stamp.Document, RefreshFlags.RefreshPages);
            }
        }

        void existingLegendHandler(object sender, EventArgs args)
        {
            if (sender is not ToolStripMenuItem menuItem)
            {
                return;
            }

            if (menuItem.Tag is not MarkupLegend legend)
            {
                return;
            }

            var affectedLegends = new HashSet<MarkupLegend>();
            foreach (var markup in markups)
            {
                // For each markup, add the type of markup to the legend and make sure it isn't present in the others
                if (this.AddMarkupTypeToLegend(legend, markup))
                {
                    affectedLegends.Add(legend);
                    // ToList takes a snapshot before AddMarkupTypeToLegend changes the linked
                    // legends' items.
                    foreach (var linkedLegend in legend.LinkedLegends.Where(leg => leg != legend).ToList())
                    {
                        if (this.AddMarkupTypeToLegend(linkedLegend, markup))
                        {
                            affectedLegends.Add(linkedLegend);
                        }
                    }
                }
            }

            // Adding the types here strips the same keys from every other legend in the document,
            // so the chosen legend becomes their only owner.
            foreach (var modifiedLegend in this.IsolateLegendsMarkups(legend))
            {
                affectedLegends.Add(modifiedLegend);
            }

            // Update
            if (affectedLegends.Any())
            {
                this._analytics.EventTrack(AnalyticsCategory.Legend, "AddMarkupTypeToLegend");
                Redline.Core.BatchAnnotationManager.Begin(doc, CoreLoc.Translated.StrUpdateMarkupLegend);

                foreach (var markupLegend in affectedLegends)
                {
                    markupLegend.UpdateStamp();
                }

                Redline.Core.BatchAnnotationManager.End(doc);
                ((IRefreshView)Redline.Core).DoViewRefresh(legend.Stamp.Document, RefreshFlags.RefreshPages);
            }
        }

        void newLegend(object sender, EventArgs args)
        {
            this.CreateLegend(page, markups);
            ((IRefreshView)Redline.Core).DoViewRefresh(doc, RefreshFlags.RefreshPages);
        }

        legendMenuItem.DropDownItems.AddRange(this.BuildAddToContextMenuDropDown(noneHander, existingLegendHandler, newLegend, CheckState));
    }

    private ToolStripItem[] BuildAddToContextMenuDropDown(EventHandler noneHandler, EventHandler legendHandler, EventHandler createHandler, Func<MarkupLegend, CheckState> checkStateFunc)
    {
        var toolStripList = new List<ToolStripItem>();
        var noneContextMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrBlendModeNone, null, noneHandler);
        toolStripList.Add(noneContextMenuItem);

        bool allUnchecked = true;
        // Each logical legend appears once, so the menu has one entry per NameID even when the
        // legend spans several pages.
        var uniqueLegends = this.GetDistinctLegendsThatTrackPage(Redline.Core.ActivePage).ToList(); // markup legends may contains copies since it contains a copy for each page it is on - reduced to copies with different NameIDs
        if (uniqueLegends.Any())
        {
            foreach (var legend in uniqueLegends)
            {
                // In WinForms menu text a single & marks a mnemonic. Doubling it shows a literal
                // ampersand in the title.
                var contextMenuItem = new NorraReltripMenuItem(legend.Title.Replace("&", "&&"), null, legendHandler);
                contextMenuItem.Tag = legend;
                contextMenuItem.CheckState = checkStateFunc(legend);

                allUnchecked &= contextMenuItem.CheckState == CheckState.Unchecked;

                toolStripList.Add(contextMenuItem);
            }
        }

        // None is checked only when no legend is Checked or Indeterminate, including the case
        // where no legends track the page.
        if (allUnchecked)
        {
            noneContextMenuItem.CheckState = CheckState.Checked;
        }

        var createContextMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrCreateNewLegend, null, createHandler);

        toolStripList.Add(createContextMenuItem);

        return toolStripList.ToArray();
    }

    /// <summary>
    /// This is passed to MarkupLegend as its refresh callback; the view refreshes only when the
    /// legend reports it can be edited.
    /// </summary>
    private void DoViewRefresh(MarkupLegend markupLegend, bool canEdit)
    {
        if (canEdit)
        {
            ((IRefreshView)Redline.Core).DoViewRefresh(markupLegend.Stamp.Document, RefreshFlags.RefreshPages);
        }
    }

    private static void ShowLegendRebuildAlertDialog(MarkupLegend markupLegend, bool canEdit)
    {
        string message = canEdit ? CoreLoc.Translated.MsgStrRebuildingLegend : CoreLoc.Translated.MsgStrCannotRebuildLegend;
        string key = canEdit ? "RebuildingLegend" : "CannotRebuildLegend";
        // The alert is marshalled through the core invoker, so this handler can be raised off the
        // UI thread. The view refresh below runs on the calling thread without waiting for the
        // dialog to be dismissed.
        Redline.Core.GetInvoker().Invoke(() => Redline.Core.DialogShowAgainManager.ShowDialog(
            DialogQuestion.DialogQuestionEnum.OK,
            DialogMessage.DialogMessageEnum.Msg,
            message,
            key));

        ((IRefreshView)Redline.Core).DoViewRefresh(markupLegend.Stamp.Document, RefreshFlags.RefreshPages);
    }

    /// <summary>
    /// Order matters: toolset markups are bound first, then other legends are stripped of shared
    /// toolsets, then of shared markup types. Isolating markups last covers the keys just added.
    /// </summary>
    private HashSet<MarkupLegend> ProcessLegendAddedToPage(MarkupLegend legend)
    {
        var affectedLegends = new HashSet<MarkupLegend>();

        // Add any relevant toolset marks and bind them
        if (this.AddMarkupsInBoundToolsets(legend))
        {
            affectedLegends.Add(legend);
        }

        // Isolate this legend's toolsets
        foreach (var linkedToolsetLegend in this.IsolateLegendsToolsets(legend))
        {
            affectedLegends.Add(linkedToolsetLegend);
        }

        // Isolate this legend's markups
        foreach (var linkedMarkupLegend in this.IsolateLegendsMarkups(legend))
        {
            affectedLegends.Add(linkedMarkupLegend);
        }

        return affectedLegends;
    }

    public void LegendPageRangeChanged(IEnumerable<MarkupLegend> linkedLegends)
    {
        // We are creating FRESH markup legends for relavant keys when the page range changes. So remove the old keys from the Legend collection.
        // Of course, if the pages range doesn't change, these relavant keys will be refreshed (kind of redundant because we removed them in the first place),
        // but the cost of that is so small relative to making a smarter implementation that handles all cases (pages changing by deleting, inserting, rotating)

        var affectedLegends = new HashSet<MarkupLegend>();
        foreach (var linkedLegend in linkedLegends.ToList())
        {
            // Removing and re-adding the legend makes the collection recompute which pages it
            // tracks, so the processing below runs on the new range.
            linkedLegend.Document.LegendCollection.RemoveLegend(linkedLegend);
            linkedLegend.Document.LegendCollection.AddLegend(linkedLegend);

            var modifiedLegends = this.ProcessLegendAddedToPage(linkedLegend);

            // modified legends are added to the set and updated at the end
            foreach (var legend in modifiedLegends)
            {
                affectedLegends.Add(legend);
            }
        }

        // Stamps are rebuilt once at the end, after every linked legend has been processed,
        // because later legends can change earlier ones.
        foreach (var legend in affectedLegends)
        {
            legend.UpdateStamp();
        }
    }
}
