/*
 * Keeps the markup legends of a document in step with markup edits and with the tool sets bound to
 * those legends. The constructor subscribes to annotation add, update and delete events,
 * end-of-batch events, page insertion and deletion, document rebuilds, and item add and update
 * events of every non-recents tool set; a feature flag decides whether tool sets come from the
 * tool set model or from the classic tool chest dock tab. Each handler turns the changed markup
 * into LegendKeys, adds or removes LegendItems on the legends that track the markup's page,
 * carries the change to linked legends, and then calls UpdateStamp on every legend it touched. The
 * shared _isUpdating flag keeps these handlers from re-entering while their own legend edits raise
 * further annotation events. The public methods build legend menus and arm the AddLegend
 * interaction with a freshly built legend stamp for placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.Support.Annotations;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Legend;
using DradeZa.Remote;
using DradeZa.Sequences;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Framework.View.Input.Select;
using Mirilix.FeatureFlags.Core;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support.Annotations;
using AnnEventEnum = Mirilix.Framework.Support.Annotations.BatchAnnotationManager.AnnEventEnum;
using AnnEventItem = Mirilix.Framework.Support.Annotations.BatchAnnotationManager.AnnEventItem;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using DockTabMarkup = Mirilix.Framework.Tabs.DockTabMarkup;


namespace Mirilix.Windows.Support
{
  using Redline = Mirilix.Framework.Redline;

  public class LegendWizard
  {
    /// <summary>
    /// Re-entrancy guard, set while a handler is changing legends. While it is set, annotation
    /// events raised by those changes are ignored by the add, delete and end-batch handlers, and
    /// the update handler forwards them to the AddLegend interaction instead. Every handler clears
    /// it in a finally block, so an exception cannot leave legend tracking switched off.
    /// </summary>
    private bool _isUpdating;

    private readonly IAnalytics _analytics;
    private readonly InputManager _inputManager;

    /// <summary>
    /// Subscriptions and field assignments happen only when Redline.Core exists. Otherwise nothing
    /// is hooked and both fields keep their default null.
    /// </summary>
    public LegendWizard(IAnalytics pAnalytics, InputManager inputManager)
    {
      if (Redline.Core != null)
      {
        Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManagerOnOnEndBatch;
        Redline.Core.Documents.OnAnnotationAdd += DocumentsOnOnAnnotationAdd;
        Redline.Core.Documents.OnAnnotationUpdate += DocumentsOnOnAnnotationUpdate;
        Redline.Core.Documents.OnAnnotationDelete += DocumentsOnOnAnnotationDelete;
        Redline.Core.Documents.OnPagesDeleted += DocumentsOnOnPagesDeleted;
        Redline.Core.Documents.OnPagesInserted += DocumentsOnOnPagesInserted;
        Redline.Core.OnDocumentRebuild += CoreOnOnDocumentRebuild;

        // The same alert method is passed as the reload callback in ReloadLegendCollection, so
        // automatic rebuilds on load and explicit reloads show the same dialog.
        AnnotationManager.NofityAutomaticLegendRebuildOnLoad += ShowLegendRebuildAlertDialog;

        // The flag chooses which tool set source is watched. AllowAsLegendKey,
        // AddMarkupsInBoundToolsets and IsolateLegendsToolsets make the same choice, so the
        // subscriptions and the key lookups always read the same source.
        if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolsetsOnDesktopClient])
        {
          var toolsetCollection = Revu.Application.ToolSetManager.DockTabToolChestViewModel;
          foreach (var toolchest in toolsetCollection.ToolSets)
          {
            // Recents tool sets are skipped here and in the add and remove handlers below, so
            // items that only land in recents never create legend items.
            if (!toolchest.IsRecents)
            {
              toolchest.ToolChestItemAdded += CreateLegendItemsForNewToolChestItem;
              toolchest.ToolChestItemUpdated += CreateLegendItemsForNewToolChestItem;
            }
          }

          // Tool sets created later get the same two handlers. The removal handler below detaches
          // them, so a removed tool set stops driving legend updates.
          toolsetCollection.ToolsetAdded += ts =>
          {
            if (ts.IsRecents)
              return;
            ts.ToolChestItemAdded += CreateLegendItemsForNewToolChestItem;
            ts.ToolChestItemUpdated += CreateLegendItemsForNewToolChestItem;
          };

          toolsetCollection.ToolsetRemoved += ts =>
          {
            if (ts.IsRecents)
              return;
            ts.ToolChestItemAdded -= CreateLegendItemsForNewToolChestItem;
            ts.ToolChestItemUpdated -= CreateLegendItemsForNewToolChestItem;
          };
        }
        else
        {
          // Classic path: the same wiring, applied to the views of the tool chest dock tab
          // registered under this key.
          var toolchest = Redline.Core.DockTabs["Tool Chest Classic"] as DockTabToolChest;
          foreach (var toolchestView in toolchest.ToolChestViews)
          {
            if (!toolchestView.IsRecents)
            {
              toolchestView.ToolChestItemAdded += CreateLegendItemsForNewToolChestItem;
              toolchestView.ToolChestItemUpdated += CreateLegendItemsForNewToolChestItem;
            }
          }

          toolchest.ToolsetAdded += (view) =>
          {
            if (view.IsRecents)
              return;
            view.ToolChestItemAdded += CreateLegendItemsForNewToolChestItem;
            view.ToolChestItemUpdated += CreateLegendItemsForNewToolChestItem;
          };

          toolchest.ToolsetRemoved += (view) =>
          {
            if (view.IsRecents)
              return;
            view.ToolChestItemAdded -= CreateLegendItemsForNewToolChestItem;
            view.ToolChestItemUpdated -= CreateLegendItemsForNewToolChestItem;
          };
        }
        
        _analytics = pAnalytics;
        _inputManager = inputManager;
      }
    }

    /// <summary>
    /// Looked up on every access. Callers check it for null before pushing tracked markups back to
    /// the markups tab.
    /// </summary>
    private DockTabMarkup DockTabMarkup => Redline.Core.DockTabs["Markups"] as DockTabMarkup;

    /// <summary>
    /// Runs when an item is added to or edited in a tool chest view. Only legends of the active
    /// document whose BoundToolsetNames contain the view's title are affected. The item's
    /// annotations become a markup tree, and each linked legend gets a new LegendItem for that
    /// tree's key only when a markup already on the legend's pages yields an equal key. The legend
    /// is kept for restamping only if LoadMarkups reports success. All stamp changes run inside one
    /// document transaction, and the view is refreshed only when some legend changed.
    /// </summary>
    private void CreateLegendItemsForNewToolChestItem(ToolChestItem toolChestItem)
    {
      if (Redline.Core.ActiveDocument == null)
        return;

      ToolChestView toolset = toolChestItem.ToolChestView;

      // This is a lazy query, so the Any check and the foreach below each evaluate it again
      // against the live legend collection.
      IEnumerable<MarkupLegend> linkedLegends = Redline.Core.ActiveDocument.LegendCollection.Legends.Where(legend => legend.BoundToolsetNames.Contains(toolset.Title));

      if (!linkedLegends.Any())
        return;

      // If the item's primary annotation is not a markup that legends accept, the whole item is
      // ignored, even when it holds other annotations.
      if (!MarkupLegend.IsValidMarkup(toolChestItem.PrimaryAnnotation as AnnotationMarkup))
        return;

      var toolSetMarkupTree = BuildGroupMarkupTreeInitSequence(toolChestItem);

      if (toolSetMarkupTree == null)
        return;
      
      Document doc = Redline.Core.ActiveDocument;
      doc.TransactionStart(CoreLoc.Translated.StrUpdateMarkupLegend);

      var linkedLegendsToUpdate = new HashSet<MarkupLegend>();

      foreach (MarkupLegend linkedLegend in linkedLegends)
      {
        // Key equality decides the match. A tool set tree and a placed markup of the same type
        // must produce equal keys for the legend to gain an item.
        LegendKey key = new LegendKey(linkedLegend, toolSetMarkupTree);

        // Only create a new key if a markup of this type is on the legend's pages.
        var otherKeys = (from m in linkedLegend.PagesMarkups select new LegendKey(linkedLegend, m));
        if (otherKeys.Contains(key))
        {
          LegendItem item = linkedLegend.CreateNewLegendItem(key);

          if (item != null && item.LoadMarkups(linkedLegend.PagesMarkups))
          {
            linkedLegendsToUpdate.Add(linkedLegend);
          }
        }
      }

      // The set is copied with ToList because it grows inside the loop. Each updated legend is
      // isolated: other legends in the document lose the item for any markup it now holds, and
      // those legends join the set so their stamps are rebuilt too.
      foreach (var l in linkedLegendsToUpdate.ToList())
      {
        foreach (var newIsolatedLegend in IsolateLegendsMarkups(l))
        {
          linkedLegendsToUpdate.Add(newIsolatedLegend);
        }
      }

      foreach (MarkupLegend legend in linkedLegendsToUpdate)
      {
        // Stamps are rebuilt before TransactionEnd, so the stamp changes fall inside the same
        // transaction as the item changes.
        legend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
      }

      // The transaction is closed even when no legend changed. Only the refresh below depends on
      // whether anything changed.
      doc.TransactionEnd();

      if (linkedLegendsToUpdate.Any())
      {
        ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.All);
      }
    }

    /// <summary>
    /// Tool set model counterpart of the tool chest view handler above, with the same steps and
    /// rules. The two must be kept in step when either one changes.
    /// </summary>
    private void CreateLegendItemsForNewToolChestItem(AToolSetItemModel toolSetItem)
    {
      if (Redline.Core.ActiveDocument == null)
        return;

      AToolSetModel toolset = toolSetItem.ToolSetModel;

      IEnumerable<MarkupLegend> linkedLegends = Redline.Core.ActiveDocument.LegendCollection.Legends.Where(legend => legend.BoundToolsetNames.Contains(toolset.Title));

      if (!linkedLegends.Any())
        return;

      if (!MarkupLegend.IsValidMarkup(toolSetItem.PrimaryAnnotation as AnnotationMarkup))
        return;

      var toolSetMarkupTree = BuildGroupMarkupTreeInitSequence(toolSetItem);

      if (toolSetMarkupTree == null)
        return;

      Document doc = Redline.Core.ActiveDocument;
      doc.TransactionStart(CoreLoc.Translated.StrUpdateMarkupLegend);

      var linkedLegendsToUpdate = new HashSet<MarkupLegend>();

      foreach (MarkupLegend linkedLegend in linkedLegends)
      {
        LegendKey key = new LegendKey(linkedLegend, toolSetMarkupTree);

        // Only create a new key if a markup of this type is on the legend's pages.
        var otherKeys = (from m in linkedLegend.PagesMarkups select new LegendKey(linkedLegend, m));
        if (otherKeys.Contains(key))
        {
          LegendItem item = linkedLegend.CreateNewLegendItem(key);

          if (item != null && item.LoadMarkups(linkedLegend.PagesMarkups))
          {
            linkedLegendsToUpdate.Add(linkedLegend);
          }
        }
      }

      foreach (var l in linkedLegendsToUpdate.ToList())
      {
        foreach (var newIsolatedLegend in IsolateLegendsMarkups(l))
        {
          linkedLegendsToUpdate.Add(newIsolatedLegend);
        }
      }

      foreach (MarkupLegend legend in linkedLegendsToUpdate)
      {
        legend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
      }

      doc.TransactionEnd();

      if (linkedLegendsToUpdate.Any())
      {
        ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.All);
      }
    }

    /// <summary>
    /// Copies the item's sequence flag onto the tree. Sequence is resolved by instance ID in the
    /// active document's BSISequences only when a document is active, the sequences exist and the
    /// item has sequencing on; otherwise the node's Sequence is left as built.
    /// </summary>
    private static void InitializeMarkupTreeWithSequenceData(MarkupGroupNode markupNode, ToolChestItem toolChestItem)
    {
      markupNode.IsSequenceToolChestItem = toolChestItem.SequenceEnabled;

      if (Redline.Core.ActiveDocument != null)
      {
        BSISequences seqs = Redline.Core.ActiveDocument.DocCatalog.BSISequences;
        if (seqs != null && toolChestItem.SequenceEnabled)
          markupNode.Sequence = seqs.FindInstance(toolChestItem.Sequence.InstanceID);
      }
    }

    /// <summary>
    /// Tool set model counterpart of the method above, with the same conditions.
    /// </summary>
    private static void InitializeMarkupTreeWithSequenceData(MarkupGroupNode markupNode, AToolSetItemModel toolsetItem)
    {
      markupNode.IsSequenceToolChestItem = toolsetItem.SequenceEnabled;

      if (Redline.Core.ActiveDocument != null)
      {
        BSISequences seqs = Redline.Core.ActiveDocument.DocCatalog.BSISequences;
        if (seqs != null && toolsetItem.SequenceEnabled)
          markupNode.Sequence = seqs.FindInstance(toolsetItem.Sequence.InstanceID);
      }
    }

    /// <summary>
    /// A null page, document or legend collection yields null rather than an empty sequence.
    /// </summary>
    private IEnumerable<MarkupLegend> GetLegendsThatTrackPage(Page page) => page?.Document?.LegendCollection?.GetLegendsThatTrackPage(page);

    /// <summary>
    /// Legends are compared by NameID, so entries that share a NameID collapse to the first one.
    /// For example, two tracking entries with the same NameID produce a single menu line.
    /// </summary>
    private IEnumerable<MarkupLegend> GetDistinctLegendsThatTrackPage(Page page)
    {
      if (page == null)
        return null;
      return GetLegendsThatTrackPage(page).Distinct(new MarkupLegendNameIDComparer());
    }

    /// <summary>
    /// Decides whether a markup type may get a new key on a legend. Every item of every tool set
    /// whose title is in the legend's BoundToolsetNames becomes a markup tree and then a LegendKey
    /// built with the third argument true. The result is true if any of these equals potentialKey.
    /// Both callers build potentialKey the same way from the markup. The result is false when the
    /// tool set source cannot be found.
    /// </summary>
    public bool AllowAsLegendKey(MarkupLegend legend, LegendKey potentialKey)
    {
      if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolsetsOnDesktopClient])
      {
        var toolsetCollection = Revu.Application.ToolSetManager.DockTabToolChestViewModel;
        if (toolsetCollection == null)
          return false;

        var boundToolsets = ConvertToolsetItemsToMarkupTrees(
            toolsetCollection.ToolSets
                .Where(tcv => legend.BoundToolsetNames.Contains(tcv.Title))
                .SelectMany(toolset => toolset.ToolSetItems))
            .Select
            (
                markupTree => new LegendKey(legend, markupTree, true)
            );

        // Equals is used directly, so the comparison follows LegendKey's own equality for keys
        // built with the true flag.
        return boundToolsets.Any(tcik => tcik.Equals(potentialKey));
      }
      else
      {
        DockTabToolChest tc = Redline.Core.DockTabs["Tool Chest Classic"] as DockTabToolChest;
        if (tc == null)
          return false;

        var boundToolsets = ConvertToolsetItemsToMarkupTrees(
                tc.ToolChestViews
                  .Where(tcv => legend.BoundToolsetNames.Contains(tcv.Title))
                  .SelectMany(tcv => tcv.Rows)
                  .SelectMany(row => row.Items)
            ).Select
            (
                markupTree => new LegendKey(legend, markupTree, true)
            );
        return boundToolsets.Any(tcik => tcik.Equals(potentialKey));
      }
    }

    /// <summary>
    /// Adds a new markup in two phases. First, every tracking legend that already has an item for
    /// the markup's key receives the markup. Only if no legend took it do the legends whose bound
    /// tool sets allow the key each get a new item holding it. For example, if legends A and B
    /// track the page and only A already has the key, the markup goes into A, and B gets nothing
    /// even if its tool sets allow the key. Returns the legends to restamp.
    /// </summary>
    private HashSet<MarkupLegend> AddMarkup(AnnotationMarkup markup)
    {
      var modifiedLegends = new HashSet<MarkupLegend>();
      var legendsToCheckForKeys = new HashSet<MarkupLegend>();
      bool anyLegendContainsMarkup = false;

      foreach (MarkupLegend legend in GetLegendsThatTrackPage(markup.Page))
      {
        if (TryAddMarkup(legend, markup))
        {
          modifiedLegends.Add(legend);
          anyLegendContainsMarkup = true;
        }
        else if(AllowAsLegendKey(legend, new LegendKey(legend, markup, true)))
        {
          legendsToCheckForKeys.Add(legend);
        }
      }

      // Bound tool sets create keys only for types that no tracking legend lists yet, so an
      // existing item always takes precedence over a new one.
      if (!anyLegendContainsMarkup)
      {
        foreach (MarkupLegend legend in legendsToCheckForKeys)
        {
          var key = new LegendKey(legend, markup);
          var legendItem = legend.CreateNewLegendItem(key);
          legendItem.AddMarkup(markup);
          modifiedLegends.Add(legend);
        }
      }

      return modifiedLegends;
    }

    /// <summary>
    /// Returns false and changes nothing when the legend has no item for the markup's key.
    /// </summary>
    private static bool TryAddMarkup(MarkupLegend legend, AnnotationMarkup markup)
    {
      var key = new LegendKey(legend, markup);
      if (!legend.TryGetLegendItem(key, out LegendItem item))
      {
        return false;
      }
      item.AddMarkup(markup);
      return true;
    }

    /// <summary>
    /// RemoveMarkup returns the item that held the markup, or null if this legend did not hold it.
    /// When an item lost the markup, the key is dropped from every linked legend, but only when
    /// none of them still holds a markup under that key.
    /// </summary>
    private HashSet<MarkupLegend> DeleteMarkup(AnnotationMarkup markup)
    {
      var modifiedLegends = new HashSet<MarkupLegend>();
      foreach (MarkupLegend legend in GetLegendsThatTrackPage(markup.Page))
      {
        LegendItem item = legend.RemoveMarkup(markup);
        if (item != null)
        {
          foreach (MarkupLegend impactedLegend in RemoveItemIfEmptyInAllLinkedLegends(legend, item.Key))
          {
            modifiedLegends.Add(impactedLegend);
          }

          modifiedLegends.Add(legend);
        }
      }

      return modifiedLegends;
    }

    /// <summary>
    /// Result of UpdateMarkup. NewlyCreatedLegendItems still need LoadMarkups from their legend's
    /// pages, which both callers do after all updates, and their legends are then added to
    /// ModifiedLegends.
    /// </summary>
    private class UpdateMarkupResult
    {
      public HashSet<MarkupLegend> ModifiedLegends;
      public HashSet<LegendItem> NewlyCreatedLegendItems;
    }


    /// <summary>
    /// For each tracking legend, legend.UpdateMarkup reports an old item and a new item when the
    /// markup's key changed. An old item left empty across all linked legends is removed from all
    /// of them. A new item's key is created in every linked legend, and the created items are
    /// collected. A null report means the legend does not track the markup; then a key that its
    /// bound tool sets allow gets a new item holding the markup.
    /// </summary>
    private UpdateMarkupResult UpdateMarkup(AnnotationMarkup markup)
    {
      var modifiedLegends = new HashSet<MarkupLegend>();
      var newlyCreatedLegendItems = new HashSet<LegendItem>();
      foreach (var legend in GetLegendsThatTrackPage(markup.Page))
      {
        var update = legend.UpdateMarkup(markup);
        if (update != null)
        {
          var oldItem = update.OldItem;
          if (oldItem != null)
          {
            foreach (var otherLegend in RemoveItemIfEmptyInAllLinkedLegends(legend, oldItem.Key))
              modifiedLegends.Add(otherLegend);
          }

          var newItem = update.NewItem;
          if (newItem != null)
          {
            // Only items created by this update need LoadMarkups later; an existing new item keeps
            // its markups.
            if (update.NewItemWasJustCreated)
            {
              newlyCreatedLegendItems.Add(newItem);
            }

            foreach (var otherLegendItem in CreateNewItemInAllLinkedLegends(legend, newItem.Key))
            {
              newlyCreatedLegendItems.Add(otherLegendItem);
              modifiedLegends.Add(otherLegendItem.Legend);
            }
          }

          modifiedLegends.Add(legend);
        }
        else if (AllowAsLegendKey(legend, new LegendKey(legend, markup, true)))
        {
            LegendKey key = new LegendKey(legend, markup);
            LegendItem item = legend.CreateNewLegendItem(key);
            item.AddMarkup(markup);
            newlyCreatedLegendItems.Add(item);
            modifiedLegends.Add(legend);
        }

      }
      return new UpdateMarkupResult() { ModifiedLegends = modifiedLegends, NewlyCreatedLegendItems = newlyCreatedLegendItems };
    }

    /// <summary>
    /// Removes the key's item from each linked legend that has one and returns those legends.
    /// Legends without the key are left alone.
    /// </summary>
    private static HashSet<MarkupLegend> RemoveLegendKeyFromLinkedLegends(IEnumerable<MarkupLegend> linkedLegends, LegendKey key)
    {
      var modifiedLegends = new HashSet<MarkupLegend>();
      foreach (var linkedLegend in linkedLegends)
      {
        if (linkedLegend.TryGetLegendItem(key, out LegendItem item))
        {
          linkedLegend.RemoveLegendItem(item);
          modifiedLegends.Add(linkedLegend);
        }
      }

      return modifiedLegends;
    }

    /// <summary>
    /// True when no linked legend holds a markup under the key; a missing item counts as empty. An
    /// empty list also gives true, because All holds trivially on an empty sequence.
    /// </summary>
    private static bool AllLinkedLegendsAreEmptyOnKey(IEnumerable<MarkupLegend> linkedLegends, LegendKey key)
    {
      return linkedLegends.All((linkedLegend) =>
          !linkedLegend.TryGetLegendItem(key, out LegendItem item) ||
          !item.Markups.Any());
    }

    /// <summary>
    /// LinkedLegends is copied once because it is read twice, by the emptiness check and by the
    /// removal. Either every linked legend loses the key or none does.
    /// </summary>
    private IEnumerable<MarkupLegend> RemoveItemIfEmptyInAllLinkedLegends(MarkupLegend legend, LegendKey key)
    {
      List<MarkupLegend> linkedLegends = legend.LinkedLegends.ToList();
      if (AllLinkedLegendsAreEmptyOnKey(linkedLegends, key))
        return RemoveLegendKeyFromLinkedLegends(linkedLegends, key);

      return new HashSet<MarkupLegend>();
    }

    /// <summary>
    /// Returns the items that were created, not legends. A null from CreateNewLegendItem is
    /// skipped, so linked legends for which it returned null are not reported.
    /// </summary>
    private IEnumerable<LegendItem> CreateNewItemInAllLinkedLegends(MarkupLegend legend, LegendKey key)
    {
      var modifiedLegends = new HashSet<LegendItem>();
      foreach (var linkedLegend in legend.LinkedLegends)
      {
        var newlyCreatedItem = linkedLegend.CreateNewLegendItem(key);
        if (newlyCreatedItem != null)
        {
          modifiedLegends.Add(newlyCreatedItem);
        }
      }
      return modifiedLegends;
    }

    /// <summary>
    /// Flattens a view's rows into their items before converting them. Entries in the result are
    /// null for items whose annotations build no group tree.
    /// </summary>
    private static IEnumerable<IMarkupTreeNode> GetToolsetMarkupTrees(ToolChestView toolset) =>
        ConvertToolsetItemsToMarkupTrees(toolset.Rows.SelectMany(row => row.Items));
    private static IEnumerable<IMarkupTreeNode> GetToolsetMarkupTrees(AToolSetModel toolset) =>
        ConvertToolsetItemsToMarkupTrees(toolset.ToolSetItems);

    private static IEnumerable<IMarkupTreeNode> ConvertToolsetItemsToMarkupTrees(IEnumerable<ToolChestItem> toolChestItems) =>
        toolChestItems.Select(tci => BuildGroupMarkupTreeInitSequence(tci));

    /// <summary>
    /// A null input gives a null result here, which CreateKeysForToolsetMarkupsOnPages checks for
    /// and BuildLegendMenuItems guards with ?.ToList.
    /// </summary>
    private static IEnumerable<IMarkupTreeNode> ConvertToolsetItemsToMarkupTrees(IEnumerable<AToolSetItemModel> toolsetItems) =>
        toolsetItems?.Select(tsi => BuildGroupMarkupTreeInitSequence(tsi));

    /// <summary>
    /// Returns null when the item's annotations build no group tree, and then sequence data is not
    /// applied.
    /// </summary>
    private static IMarkupTreeNode BuildGroupMarkupTreeInitSequence(ToolChestItem tci)
    {
      MarkupGroupNode groupNode = AnnotationMarkup.BuildGroupMarkupTree(tci.Annotations);

      if (groupNode == null)
        return null;

      InitializeMarkupTreeWithSequenceData(groupNode, tci);
      return groupNode;
    }

    private static IMarkupTreeNode BuildGroupMarkupTreeInitSequence(AToolSetItemModel tsi)
    {
      MarkupGroupNode groupNode = AnnotationMarkup.BuildGroupMarkupTree(tsi.Annotations);

      if (groupNode == null)
        return null;

      InitializeMarkupTreeWithSequenceData(groupNode, tsi);
      return groupNode;
    }

    /// <summary>
    /// Handles a single annotation added outside a batch. It ignores non-markups, events while a
    /// batch is queuing (the end-batch handler sees those), events during this class's own updates,
    /// temporary documents and StudioRemoteDocument documents. A legend stamp registers a new
    /// MarkupLegend and runs the added-legend processing; any other valid markup goes through
    /// AddMarkup.
    /// </summary>
    private void DocumentsOnOnAnnotationAdd(Annotation pAnnotation)
    {
      if (!(pAnnotation is AnnotationMarkup markup))
        return;
      if (Redline.Core.BatchAnnotationManager.AnyQueing || _isUpdating || pAnnotation.Document.IsTemp ||
          pAnnotation.Document.RemoteDocument is StudioRemoteDocument)
        return;
      _isUpdating = true;

      try
      {

        if (markup is AnnotationBRXStamp stamp && stamp.IsMarkupLegend)
        {
          // DoViewRefresh is handed to the legend as its callback, which refreshes the stamp's
          // document only when its canEdit argument is true.
          MarkupLegend legend = new MarkupLegend(stamp, DoViewRefresh);
          stamp.Document.LegendCollection.AddLegend(legend);

          var modifiedLegends = ProcessLegendAddedToPage(legend);
          foreach (var modifiedLegend in modifiedLegends)
          {
            modifiedLegend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
          }

          // Each markup now tracked by the new legend is passed to the markups tab, so its entry
          // is processed again with the new legend membership.
          if (DockTabMarkup != null)
          {
            foreach (var tracked in legend.TrackedMarkups)
            {
              DockTabMarkup.ProcessAnnotationUpdate(tracked);
            }
          }
        }

        else
        {
          // Markups that legends do not accept leave without changes; the finally block still
          // clears the flag.
          if (!MarkupLegend.IsValidMarkup(markup))
            return;

          var modifiedLegends = AddMarkup(markup);
          foreach (MarkupLegend modified in modifiedLegends)
          {
            modified.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
          }
        }

      }
      finally
      {
        _isUpdating = false;
      }
    }

    /// <summary>
    /// Handles a single annotation update. It uses the same guards as the add handler, with a
    /// different fallback at the end.
    /// </summary>
    private void DocumentsOnOnAnnotationUpdate(Annotation pAnnotation)
    {
      var markup = pAnnotation as AnnotationMarkup;

      if (!Redline.Core.BatchAnnotationManager.AnyQueing && !_isUpdating && !pAnnotation.Document.IsTemp &&
          !((pAnnotation.Document.RemoteDocument as StudioRemoteDocument) != null) && (markup != null))
      {
        _isUpdating = true;
        try
        {
          // A legend stamp whose NameID is registered has its markups migrated to the edited
          // stamp. A legend stamp that is not registered falls through and is treated as an
          // ordinary markup.
          if (markup is AnnotationBRXStamp stamp && stamp.IsMarkupLegend && stamp.Document.LegendCollection.TryGetLegend(stamp.NameID, out MarkupLegend legend))
          {
            legend.MigrateMarkups(stamp);
          }
          else
          {
            // Legends key on top-level group markups, so an edited child stands for its group
            // parent.
            if (markup.IsGroupedChild)
              markup = markup.GroupParent as AnnotationMarkup;

            if (!MarkupLegend.IsValidMarkup(markup))
              return;

            UpdateMarkupResult updatedMarkupResult = UpdateMarkup(markup);
            // LoadMarkups runs only after UpdateMarkup has finished, so each new item collects
            // every matching markup on its legend's pages, not just the one that triggered the
            // event.
            foreach (var newLegendItem in updatedMarkupResult.NewlyCreatedLegendItems)
            {
              newLegendItem.LoadMarkups(newLegendItem.Legend.PagesMarkups);
              updatedMarkupResult.ModifiedLegends.Add(newLegendItem.Legend);
            }

            foreach (var modifiedLegen in updatedMarkupResult.ModifiedLegends)
            {
              modifiedLegen.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
            }
          }
        }
        finally
        {
          _isUpdating = false;
        }
      }
      else if (_inputManager.GetInteraction("AddLegend") is AddLegend interaction)
      {
        interaction.UpdateCopyItem(pAnnotation);
      }
    }

    /// <summary>
    /// Handles a single annotation deletion, with the same guards as the add handler.
    /// </summary>
    private void DocumentsOnOnAnnotationDelete(Annotation pAnnotation)
    {
      var markup = pAnnotation as AnnotationMarkup;
      if (Redline.Core.BatchAnnotationManager.AnyQueing || _isUpdating || pAnnotation.Document.IsTemp ||
          pAnnotation.Document.RemoteDocument is StudioRemoteDocument || (markup == null))
        return;

      _isUpdating = true;
      try
      {
        if (markup is AnnotationBRXStamp stamp && stamp.IsMarkupLegend)
        {
          // Removing by NameID returns the removed legend, or null if no legend was registered
          // under that NameID; the markups tab is updated only for a removed legend.
          MarkupLegend legend = stamp.Document.LegendCollection.RemoveLegend(stamp.NameID);
          if (legend != null && DockTabMarkup != null)
          {
            foreach (var tracked in legend.TrackedMarkups)
            {
              DockTabMarkup.ProcessAnnotationUpdate(tracked);
            }
          }
        }
        else
        {
          if (!MarkupLegend.IsValidMarkup(markup))
            return;

          var modifiedLegends = DeleteMarkup(markup);
          foreach (MarkupLegend modifiedLegend in modifiedLegends)
          {
            modifiedLegend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
          }
        }
      }
      finally
      {
        _isUpdating = false;
      }
    }

    /// <summary>
    /// Processes every event of a finished batch under one guard and then restamps once. Cancelled
    /// batches and calls during this class's own updates are ignored. Legend changes, new items and
    /// modified legends are collected across all events; new items load their markups after the
    /// loop, and measurements that reference the legend column are updated only if a legend stamp
    /// was added, deleted or updated.
    /// </summary>
    private void BatchAnnotationManagerOnOnEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
    {
      if (_isUpdating || pCancelled)
        return;
      _isUpdating = true;
      var activeDocumentColumnsChanged = false;
      try
      {
        var modifiedLegends = new HashSet<MarkupLegend>();
        var newlyCreatedLegendItems = new HashSet<LegendItem>();

        foreach (var annotEvent in pAnnots)
        {
          if (!(annotEvent.Annotation is AnnotationMarkup markup) || markup.Document.IsTemp ||
              markup.Document.RemoteDocument is StudioRemoteDocument)
            continue;

          // A grouped child stands for its group parent unless the parent has its own event in
          // this batch; in that case the child is processed as itself. For example, a batch that
          // moves a child and also updates its parent handles the parent through the parent's
          // event.
          if (markup.IsGroupedChild &&
              !pAnnots.Any(ann => ann != annotEvent && ann.Annotation == markup.GroupParent))
            markup = markup.GroupParent as AnnotationMarkup;

          // Events are handled in batch order. An add followed by a delete of the same markup
          // therefore nets out through AddMarkup and then DeleteMarkup.
          switch (annotEvent.ItemType)
          {
            case AnnEventEnum.Add:
              if (markup is AnnotationBRXStamp stamp && stamp.IsMarkupLegend)
              {
                var legend = new MarkupLegend(stamp, DoViewRefresh);
                stamp.Document.LegendCollection.AddLegend(legend);

                foreach (var modifiedLegend in ProcessLegendAddedToPage(legend))
                  modifiedLegends.Add(modifiedLegend);

                if (DockTabMarkup != null)
                {
                  foreach (var tracked in legend.TrackedMarkups)
                  {
                    DockTabMarkup.ProcessAnnotationUpdate(tracked);
                  }
                }

                // A legend stamp change can alter the legend column, so measurements that
                // reference it are updated once after the loop.
                activeDocumentColumnsChanged = true;
              }
              else
              {
                // continue skips to the next batch event, not just out of the switch.
                if (!MarkupLegend.IsValidMarkup(markup))
                  continue;

                foreach (var m in AddMarkup(markup))
                  modifiedLegends.Add(m);
              }

              break;
            case AnnEventEnum.Delete:
              if (markup is AnnotationBRXStamp stamp1 && stamp1.IsMarkupLegend)
              {
                MarkupLegend legend = stamp1.Document.LegendCollection.RemoveLegend(stamp1.NameID);
                if (legend != null && DockTabMarkup != null)
                {
                  foreach (var tracked in legend.TrackedMarkups)
                  {
                    DockTabMarkup.ProcessAnnotationUpdate(tracked);
                  }
                }

                // The flag is set even when no legend was registered under the stamp's NameID.
                activeDocumentColumnsChanged = true;
              }
              else
              {
                if (!MarkupLegend.IsValidMarkup(markup))
                  continue;

                foreach (var m in DeleteMarkup(markup))
                  modifiedLegends.Add(m);
              }

              break;
            case AnnEventEnum.Update:
              // The column flag is set even when the legend is not found. An unregistered legend
              // stamp then falls through and is processed as an ordinary markup by UpdateMarkup.
              if (markup is AnnotationBRXStamp stamp2 && stamp2.IsMarkupLegend)
              {
                activeDocumentColumnsChanged = true;
                if (stamp2.Document.LegendCollection.TryGetLegend(stamp2.NameID, out MarkupLegend legend))
                {
                  legend.MigrateMarkups(stamp2);
                  // This break leaves the switch only; the loop carries on with the next event.
                  break;
                }
              }

              if (!MarkupLegend.IsValidMarkup(markup))
                continue;

              var updateMarkupResult = UpdateMarkup(markup);

              foreach (var item in updateMarkupResult.NewlyCreatedLegendItems)
              {
                newlyCreatedLegendItems.Add(item);
              }

              foreach (var m in updateMarkupResult.ModifiedLegends)
              {
                modifiedLegends.Add(m);
              }
              break;
          }
        }

        // Items created anywhere in the batch load their markups only once all events are applied,
        // so they see the final state of their pages. Each item's legend then joins the set to be
        // restamped.
        foreach (var otherLegend in newlyCreatedLegendItems)
        {
          otherLegend.LoadMarkups(otherLegend.Legend.PagesMarkups);
          modifiedLegends.Add(otherLegend.Legend);
        }

        // Each legend is restamped once, however many events touched it, because the set holds
        // each legend only once.
        foreach (MarkupLegend modifiedLegend in modifiedLegends)
        {
          modifiedLegend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
        }

        if (activeDocumentColumnsChanged)
          MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(Redline.Core.ActiveDocument, "Legend");
      }
      finally
      {
        _isUpdating = false;
      }
    }

    /// <summary>
    /// For each bound tool set name, the first tool set with that exact title becomes markup trees.
    /// Keys are created for matching markups on the legend's pages, and if any item was created,
    /// the legend initializes its markups from those pages. Returns true if any bound tool set
    /// added items.
    /// </summary>
    private bool AddMarkupsInBoundToolsets(MarkupLegend newlyAddedLegend)
    {
      bool markups2Added = false;

      foreach (var toolsetName in newlyAddedLegend.BoundToolsetNames)
      {
        if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolsetsOnDesktopClient])
        {
          var toolsetCollection = Revu.Application.ToolSetManager.DockTabToolChestViewModel;
          if (toolsetCollection == null)
            return false;

          // Only the first tool set with a matching title is used; titles are compared exactly.
          var toolset = toolsetCollection.ToolSets.FirstOrDefault(ts => ts.Title == toolsetName);
          if (toolset != null)
          {
            var linkedToolsetMarkups = GetToolsetMarkupTrees(toolset);
            var newItems = CreateKeysForToolsetMarkupsOnPages(newlyAddedLegend, linkedToolsetMarkups, newlyAddedLegend.Pages);

            if (newItems.Any())
            {
              newlyAddedLegend.InitializeMarkups(newlyAddedLegend.PagesMarkups);
              markups2Added = true;
            }
          }
        }
        else
        {
          DockTabToolChest tc = Redline.Core.DockTabs["Tool Chest Classic"] as DockTabToolChest;
          // Classic path: the same lookup against the tool chest views, by exact title.
          var toolsetView = tc.ToolChestViews.FirstOrDefault(tcv => tcv.Title == toolsetName);
          if (toolsetView != null)
          {
            var linkedToolsetMarkups = GetToolsetMarkupTrees(toolsetView);
            var newItems = CreateKeysForToolsetMarkupsOnPages(newlyAddedLegend, linkedToolsetMarkups, newlyAddedLegend.Pages);

            if (newItems.Any())
            {
              newlyAddedLegend.InitializeMarkups(newlyAddedLegend.PagesMarkups);
              markups2Added = true;
            }
          }
        }  
      }
      return markups2Added;
    }

    /// <summary>
    /// Makes a tool set binding exclusive on the pages this legend covers. For each tool set bound
    /// to the legend, every other legend that tracks one of its pages and is bound to the same
    /// title is unbound from it, and its items matching the tool set's trees are removed. For
    /// example, if legend L, bound to tool set T, covers page 3, and legend M, which also tracks
    /// page 3, is bound to T, then M is unbound from T, loses those items and is returned.
    /// </summary>
    internal HashSet<MarkupLegend> IsolateLegendsToolsets(MarkupLegend legend)
    {
      var modifiedLegends = new HashSet<MarkupLegend>();
      if (legend == null)
        return modifiedLegends;

      if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolsetsOnDesktopClient])
      {
        var toolsetCollection = Revu.Application.ToolSetManager.DockTabToolChestViewModel;

        foreach (var title in legend.BoundToolsetNames)
        {
          var toolset = toolsetCollection.FindToolSetByTitle(title, false);
          if (toolset == null)
            continue;

          var linkedToolsetMarkups = GetToolsetMarkupTrees(toolset).ToList();
          // The NameID filter below excludes the legend itself. Distinct here uses default
          // equality, not the NameID comparer.
          var legendsTrackingPage = legend.Pages.SelectMany(GetLegendsThatTrackPage).Distinct();
          foreach (var linkedLegend in legendsTrackingPage
            .Where(lgnd => lgnd.NameID != legend.NameID)
            .Where(lgnd => lgnd.BoundToolsetNames.Contains(title)))
          {
            if (linkedLegend.UnbindToolsetAndRemoveMatchingItems(title, linkedToolsetMarkups))
            {
              modifiedLegends.Add(linkedLegend);
            }
          }
        }
      }
      else
      {
        DockTabToolChest tc = Redline.Core.DockTabs["Tool Chest Classic"] as DockTabToolChest;
        foreach (var title in legend.BoundToolsetNames)
        {
          var toolset = tc.FindToolChestView(title);
          if (toolset == null)
            continue;

          var linkedToolsetMarkups = GetToolsetMarkupTrees(toolset).ToList();
          var legendsTrackingPage = legend.Pages.SelectMany(GetLegendsThatTrackPage).Distinct();
          foreach (var linkedLegend in legendsTrackingPage
            .Where(lgnd => lgnd.NameID != legend.NameID)
            .Where(lgnd => lgnd.BoundToolsetNames.Contains(title)))
          {
            if (linkedLegend.UnbindToolsetAndRemoveMatchingItems(title, linkedToolsetMarkups))
            {
              modifiedLegends.Add(linkedLegend);
            }
          }
        }
      }

      return modifiedLegends;
    }
    
    /// <summary>
    /// Makes markup types exclusive across the whole document, not just shared pages. For each
    /// markup held by this legend, every other legend in the document (one with a different NameID)
    /// that contains that markup loses its item for the markup's key. Returns those legends so they
    /// can be restamped.
    /// </summary>
    internal HashSet<MarkupLegend> IsolateLegendsMarkups(MarkupLegend legend)
    {
      var modifiedLegends = new HashSet<MarkupLegend>();
      if (legend == null)
        return modifiedLegends;

      foreach (var item in legend.Items)
      {
        foreach (var markup in item.Markups)
        {
          // This lazy query runs again for each markup, so legends changed by earlier removals are
          // seen in their current state.
          var linkedLegends = legend.Document.LegendCollection.Legends.Where(lgnd => lgnd.NameID != legend.NameID);
          // Remove the markup's type from any other legend that contains it

          foreach (var linkedLegend in linkedLegends
              .Where(lgnd => lgnd.ContainsMarkup(markup)))
          {
            // The item is removed by the key computed on the other legend, so all of that legend's
            // markups of the same type go with it.
            if (RemoveMarkupTypeFromLegend(linkedLegend, markup))
            {
              modifiedLegends.Add(linkedLegend);
            }
          }
        }
      }

      return modifiedLegends;
    }

    /// <summary>
    /// Annotations on the new pages are loaded first, so the reload sees their markups. The null
    /// callback means no rebuild alert is shown.
    /// </summary>
    private void DocumentsOnOnPagesInserted(Document pDocument, List<Page> pPages)
    {
      if (pDocument.RemoteDocument is StudioRemoteDocument)
        return;

      foreach (var page in pPages)
      {
        page.Annotations.Load();
      }

      pDocument.LegendCollection.Reload(pDocument, null);
    }

    /// <summary>
    /// Only page indexes arrive here; the whole legend collection is reloaded.
    /// </summary>
    private void DocumentsOnOnPagesDeleted(Document pDocument, List<int> pPages)
    {
      if (pDocument.RemoteDocument is StudioRemoteDocument)
        return;

      pDocument.LegendCollection.Reload(pDocument, null);
    }

    /// <summary>
    /// Only rebuilds of the active document are handled. Clearing first means every legend is
    /// rebuilt from the document rather than merged with stale entries.
    /// </summary>
    private void CoreOnOnDocumentRebuild(Document pDocument, string pString)
    {
      if (pDocument != Redline.Core.ActiveDocument)
        return;
      if (pDocument.RemoteDocument is StudioRemoteDocument)
        return;

      pDocument.LegendCollection.Clear();

      ReloadLegendCollection(pDocument);
    }

    /// <summary>
    /// Passes the rebuild alert as the callback, so legends that Reload reports are announced to
    /// the user and their documents refreshed.
    /// </summary>
    public void ReloadLegendCollection(Document pDocument)
    {
      if (pDocument.RemoteDocument is StudioRemoteDocument)
        return;

      pDocument.LegendCollection.Reload(pDocument, ShowLegendRebuildAlertDialog);
    }


    /// <summary>
    /// Builds a preview legend from seed markups and arms the AddLegend interaction to place it.
    /// The stamp comes from the stored default or, failing that, a new stamp on the temp page. The
    /// legend is cleared, given a new NameID, gets one item per distinct seed key, initializes its
    /// markups from its pages and rebuilds its stamp. The stamp is then copied into a BBCopyItem
    /// with its offset cleared and the temp-page stamp is deleted; the placed copy is what reaches
    /// the document, where the add handlers register it. Nothing happens if no AddLegend
    /// interaction exists.
    /// </summary>
    public void CreateLegend(Page page, IEnumerable<AnnotationMarkup> seedMarkups)
    {
      if (_inputManager.GetInteraction("AddLegend") is not AddLegend addLegend)
        return;

      if (Revu.Application.DefaultsManager.GetDefaultAnnotation("AddLegend") is not AnnotationBRXStamp stamp)
      {
        stamp = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Stamp, null) as AnnotationBRXStamp;
        stamp.Subject = CoreLoc.Translated.StrFeatureMarkupLegend;
        stamp.Rebuild();
      }
      MarkupLegend legend = new MarkupLegend(stamp, page);
      legend.Clear();
      legend.GenerateNewNameID();

      foreach (var markup in seedMarkups)
      {
        // GetOrCreate collapses duplicates: two seed markups of the same type give one item.
        legend.GetOrCreateLegendItem(new LegendKey(legend, markup));
      }

      legend.InitializeMarkups(legend.PagesMarkups);
      legend.RebuildStamp();

      var copyItem = new BBCopyItem(null);
      copyItem.AddItem((Annotation)legend.Stamp, legend.Stamp.BBox);
      // The offset is cleared so the copy is positioned where the user places it rather than
      // relative to the temp-page stamp.
      copyItem.CopyItemItems[0].ClearOffset();
      addLegend.SetCopyItem(copyItem);
      // The preview stamp is deleted once copied, so the temp page does not keep it.
      Redline.Core.TempPage.Annotations.Delete(legend.Stamp);

      _inputManager.SetCurrentInteraction("AddLegend");

      _analytics.EventTrack(AnalyticsCategory.FeatureFacts, "LegendDefined");
    }

    /// <summary>
    /// Variant that starts from a tool chest view. The legend takes the view's title, is bound to
    /// it, and gets items only for the view's markup types already present on its pages; types not
    /// yet on the pages get no item.
    /// </summary>
    public void CreateToolsetLegend(ToolChestView toolset)
    {
      if (_inputManager.GetInteraction("AddLegend") is not AddLegend addLegend)
        return;
      
      if (Revu.Application.DefaultsManager.GetDefaultAnnotation("AddLegend") is not AnnotationBRXStamp stamp)
      {
        stamp = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Stamp, null) as AnnotationBRXStamp;
        stamp.Subject = CoreLoc.Translated.StrFeatureMarkupLegend;
        stamp.Rebuild();
      }
      MarkupLegend legend = new MarkupLegend(stamp, Redline.Core.ActivePage);
      legend.Clear();
      legend.GenerateNewNameID();

      legend.Title = toolset.Title;
      var trees = GetToolsetMarkupTrees(toolset);
      legend.BindToolset(toolset.Title);
      CreateKeysForToolsetMarkupsOnPages(legend, trees, legend.Pages);

      legend.InitializeMarkups(legend.PagesMarkups);
      legend.RebuildStamp();

      var copyItem = new BBCopyItem(null);
      copyItem.AddItem((Annotation)legend.Stamp, legend.Stamp.BBox);
      copyItem.CopyItemItems[0].ClearOffset();
      addLegend.SetCopyItem(copyItem);
      Redline.Core.TempPage.Annotations.Delete(legend.Stamp);

      _inputManager.SetCurrentInteraction("AddLegend");

      _analytics.EventTrack(AnalyticsCategory.FeatureFacts, "LegendDefined");
    }

    /// <summary>
    /// Tool set model variant. An AddLegend placement already in progress is ended first, so the
    /// interaction is armed again with the new copy item.
    /// </summary>
    public void CreateToolsetLegend(AToolSetModel toolset)
    {
      if (_inputManager.CurrentInteraction is AddLegend)
        _inputManager.SetDefaultInteraction();

      if (_inputManager.GetInteraction("AddLegend") is not AddLegend addLegend)
        return;

      if (Revu.Application.DefaultsManager.GetDefaultAnnotation("AddLegend") is not AnnotationBRXStamp stamp)
      {
        stamp = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Stamp, null) as AnnotationBRXStamp;
        stamp.Subject = CoreLoc.Translated.StrFeatureMarkupLegend;
        stamp.Rebuild();
      }
      MarkupLegend legend = new MarkupLegend(stamp, Redline.Core.ActivePage);
      legend.Clear();
      legend.GenerateNewNameID();

      legend.Title = toolset.Title;
      var trees = GetToolsetMarkupTrees(toolset);
      legend.BindToolset(toolset.Title);
      CreateKeysForToolsetMarkupsOnPages(legend, trees, legend.Pages);

      legend.InitializeMarkups(legend.PagesMarkups);
      legend.RebuildStamp();

      var copyItem = new BBCopyItem(null);
      copyItem.AddItem((Annotation)legend.Stamp, legend.Stamp.BBox);
      copyItem.CopyItemItems[0].ClearOffset();
      addLegend.SetCopyItem(copyItem);
      Redline.Core.TempPage.Annotations.Delete(legend.Stamp);

      _inputManager.SetCurrentInteraction("AddLegend");

      _analytics.EventTrack(AnalyticsCategory.FeatureFacts, "LegendDefined");
    }

    /// <summary>
    /// Fills a tool chest view's legend submenu. Legends bound to the view's title show as checked.
    /// None unbinds the view from the linked legends of every bound legend. Clicking a legend binds
    /// the view to its linked legends and unbinds it from other legends on their pages. Create
    /// starts a new tool set legend. Existing dropdown items are cleared first.
    /// </summary>
    public void PopulateToolsetLegendDropdown(ToolStripMenuItem legendMenuItem, ToolChestView toolset)
    {
      var toolsetMarkupTrees = GetToolsetMarkupTrees(toolset).ToList();
      // Tracking legends, trees and the document are captured when the menu is built; the handlers
      // act on this snapshot, not on the state at click time.
      var legendsTrackingPage = GetDistinctLegendsThatTrackPage(Redline.Core.ActivePage);
      var doc = Redline.Core.ActiveDocument;

      var checkStateFunc = new Func<MarkupLegend, CheckState>((legend) =>
      {
        if (!legend.BoundToolsetNames.Contains(toolset.Title))
        {
          return System.Windows.Forms.CheckState.Unchecked;
        }
        else
        {
          return System.Windows.Forms.CheckState.Checked;
        }
      });

      var noneClickHandler = new EventHandler((sender, args) =>
      {
        // Changes are wrapped in a batch, so the end-batch handler processes the stamp updates as
        // one step.
        Redline.Core.BatchAnnotationManager.Begin(doc, CoreLoc.Translated.StrUpdateMarkupLegend);
        foreach (var legend in legendsTrackingPage)
        {
          if (legend.BoundToolsetNames.Contains(toolset.Title))
          {
            foreach (var linkedLegend in legend.LinkedLegends)
            {
              // UnbindToolsetAndRemoveMatchingItems reports whether a legend changed, and only
              // changed legends are restamped.
              if (toolsetMarkupTrees != null && linkedLegend.UnbindToolsetAndRemoveMatchingItems(toolset.Title, toolsetMarkupTrees))
              {
                linkedLegend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
              }
            }
          }
        }
        Redline.Core.BatchAnnotationManager.End(doc);
        ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.All);
      });

      var legendClickHandler = new EventHandler((sender, args) =>
      {
        if (!(sender is ToolStripMenuItem mennuItem))
          return;

        if (!(mennuItem.Tag is MarkupLegend legend))
          return;

        Redline.Core.BatchAnnotationManager.Begin(doc, CoreLoc.Translated.StrUpdateMarkupLegend);
        // Linked legends already bound to the title are skipped, so clicking a checked legend
        // changes nothing.
        foreach (var linkedLegend in legend.LinkedLegends)
        {
          if (!linkedLegend.BoundToolsetNames.Contains(toolset.Title))
          {
            linkedLegend.BindToolset(toolset.Title);
            CreateKeysForToolsetMarkupsOnPages(linkedLegend, toolsetMarkupTrees, linkedLegend.Pages);
            linkedLegend.InitializeMarkups(linkedLegend.PagesMarkups);
            linkedLegend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);

            // Keeps one binding per tool set per page: other legends tracking the same pages lose
            // the binding and their matching items.
            foreach (var page in linkedLegend.Pages)
            {
              var linkedLegendRef = linkedLegend;
              var otherLegends = page.Document.LegendCollection.GetLegendsThatTrackPage(page)
                      .Where(l => l.NameID != linkedLegendRef.NameID)
                      .Where(otherLegend => otherLegend.BoundToolsetNames.Contains(toolset.Title));

              foreach (var otherLegend in otherLegends)
              {
                if (otherLegend.UnbindToolsetAndRemoveMatchingItems(toolset.Title, toolsetMarkupTrees))
                {
                  otherLegend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
                }
              }
            }
          }
        }
        Redline.Core.BatchAnnotationManager.End(doc);
        ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.All);
      });

      var createClickHandler = new EventHandler((sender, args) =>
      {
        CreateToolsetLegend(toolset);
      }
      );

      legendMenuItem.DropDownItems.Clear();
      legendMenuItem.DropDownItems.AddRange(BuildAddToContextMenuDropDown(noneClickHandler, legendClickHandler, createClickHandler, checkStateFunc));
    }

    /// <summary>
    /// Tool set model variant returning data items for a WPF menu. It has the same None, legend and
    /// Create behaviour as the tool chest version. The legend comes from the menu item's
    /// DataContext rather than from a Tag, and None tolerates a null legend list.
    /// </summary>
    public List<LegendMenuItem> BuildLegendMenuItems(AToolSetModel toolset)
    {
      var menuItems = new List<LegendMenuItem>();
      // The null-conditional guards the null that ConvertToolsetItemsToMarkupTrees returns for a
      // null item list; the None handler checks the trees for null.
      var toolsetMarkupTrees = GetToolsetMarkupTrees(toolset)?.ToList();
      var legendsTrackingPage = GetDistinctLegendsThatTrackPage(Redline.Core.ActivePage);
      var doc = Redline.Core.ActiveDocument;

      var checkStateFunc = new Func<MarkupLegend, CheckState>((legend) =>
      {
        if (!legend.BoundToolsetNames.Contains(toolset.Title))
        {
          return System.Windows.Forms.CheckState.Unchecked;
        }
        else
        {
          return System.Windows.Forms.CheckState.Checked;
        }
      });

      var noneClickHandler = new EventHandler((sender, args) =>
      {
        Redline.Core.BatchAnnotationManager.Begin(doc, CoreLoc.Translated.StrUpdateMarkupLegend);
        if (legendsTrackingPage != null)
        {
          foreach (var legend in legendsTrackingPage)
          {
            if (legend.BoundToolsetNames.Contains(toolset.Title))
            {
              foreach (var linkedLegend in legend.LinkedLegends)
              {
                if (toolsetMarkupTrees != null && linkedLegend.UnbindToolsetAndRemoveMatchingItems(toolset.Title, toolsetMarkupTrees))
                {
                  linkedLegend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
                }
              }
            }
          }
        }
        Redline.Core.BatchAnnotationManager.End(doc);
        ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.All);
      });

      var legendClickHandler = new EventHandler((sender, args) =>
      {
        // Here the sender is a WPF menu item rather than a WinForms one.
        if (!(sender is System.Windows.Controls.MenuItem mennuItem))
          return;

        if ((mennuItem.DataContext as LegendMenuItem)?.Legend is not MarkupLegend legend)
          return;

        Redline.Core.BatchAnnotationManager.Begin(doc, CoreLoc.Translated.StrUpdateMarkupLegend);
        foreach (var linkedLegend in legend.LinkedLegends)
        {
          if (!linkedLegend.BoundToolsetNames.Contains(toolset.Title))
          {
            linkedLegend.BindToolset(toolset.Title);
            CreateKeysForToolsetMarkupsOnPages(linkedLegend, toolsetMarkupTrees, linkedLegend.Pages);
            linkedLegend.InitializeMarkups(linkedLegend.PagesMarkups);
            linkedLegend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);

            foreach (var page in linkedLegend.Pages)
            {
              var linkedLegendRef = linkedLegend;
              var otherLegends = page.Document.LegendCollection.GetLegendsThatTrackPage(page)
                      .Where(l => l.NameID != linkedLegendRef.NameID)
                      .Where(otherLegend => otherLegend.BoundToolsetNames.Contains(toolset.Title));

              foreach (var otherLegend in otherLegends)
              {
                if (otherLegend.UnbindToolsetAndRemoveMatchingItems(toolset.Title, toolsetMarkupTrees))
                {
                  otherLegend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
                }
              }
            }
          }
        }
        Redline.Core.BatchAnnotationManager.End(doc);
        ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.All);
      });

      var createClickHandler = new EventHandler((sender, args) =>
      {
        CreateToolsetLegend(toolset);
      }
      );

      menuItems.AddRange(BuildLegendMenuItem(noneClickHandler, legendClickHandler, createClickHandler, checkStateFunc));
      return menuItems;
    }

    /// <summary>
    /// Creates a LegendKey from the markup trees and creates a legend item on the legend if one doesn't already exist
    /// </summary>
    /// <param name="legend">The legend to create new legend items on</param>
    /// <param name="toolsetMarkupTrees">The Markup Trees to generate legend keys from</param>
    /// <param name="pages">Which pages to look for markups on</param>
    /// <returns>A list of all newly created legend items</returns>
    private static List<LegendItem> CreateKeysForToolsetMarkupsOnPages(MarkupLegend legend, IEnumerable<IMarkupTreeNode> toolsetMarkupTrees, List<Page> pages)
    {
      var newLegendItems = new List<LegendItem>();
      if (toolsetMarkupTrees != null)
      {
        // Tool set trees and page markups are both keyed with the true flag for matching, as in
        // AllowAsLegendKey. The item itself is created with a key built from the markup without
        // that flag. A null from CreateNewLegendItem is left out of the result.
        var keys = new HashSet<LegendKey>(toolsetMarkupTrees.Select((markupTreeNode) => new LegendKey(legend, markupTreeNode, true)));

        foreach (var markup in pages.SelectMany((p) => p.Annotations.Markups))
        {
          var key = new LegendKey(legend, markup, true);
          if (keys.Contains(key))
          {
            LegendItem newLegendItem = legend.CreateNewLegendItem(new LegendKey(legend, markup));
            if (newLegendItem != null)
            {
              newLegendItems.Add(newLegendItem);
            }
          }
        }
      }

      return newLegendItems;
    }

    /// <summary>
    /// Equality by NameID alone, so different legend objects with the same NameID count as one.
    /// </summary>
    private class MarkupLegendNameIDComparer : IEqualityComparer<MarkupLegend>
    {
      public bool Equals(MarkupLegend x, MarkupLegend y)
      {
        return x.NameID.Equals(y.NameID);
      }

      public int GetHashCode(MarkupLegend obj)
      {
        return obj.NameID.GetHashCode();
      }
    }

    /// <summary>
    /// Returns true only when a new item was created, after it loads every matching markup on the
    /// legend's pages. An existing item leaves the legend unchanged and gives false.
    /// </summary>
    private bool AddMarkupTypeToLegend(MarkupLegend legend, AnnotationMarkup markup)
    {
      LegendKey key = new LegendKey(legend, markup);

      if (!legend.TryGetLegendItem(key, out LegendItem result))
      {
        result = legend.CreateNewLegendItem(key);
        result.LoadMarkups(legend.PagesMarkups);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns true only when the legend had an item for the markup's key and it was removed.
    /// </summary>
    private bool RemoveMarkupTypeFromLegend(MarkupLegend legend, AnnotationMarkup markup)
    {
      LegendKey key = new LegendKey(legend, markup);

      if (legend.TryGetLegendItem(key, out LegendItem result))
      {
        legend.RemoveLegendItem(result);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Fills the selection legend submenu from the selected top-level markups that legends accept.
    /// A legend is Checked when it has keys for all of them, Indeterminate for some, and Unchecked
    /// for none. For example, three selected markups with keys for two give Indeterminate; with
    /// nothing selected, a count of 0 equals 0, so the legend shows Checked. Items are appended to
    /// the dropdown, not replacing earlier ones.
    /// </summary>
    public void PopuplateMarkupLegendDropdown(ToolStripMenuItem legendMenuItem)
    {
      var activePage = Redline.Core.ActivePage;
      if (activePage == null)
        return;

      var documentContext = Redline.Core.ActiveDocumentContext;
      if (documentContext == null)
        return;

      var doc = Redline.Core.ActiveDocument;
      var selectedMarkups = documentContext.ActiveAnnotations.OfType<AnnotationMarkup>()
          .Where(markup => !markup.IsGroupedChild).Where(MarkupLegend.IsValidMarkup);
      var markups = selectedMarkups.ToList();

      var legendsTrackingPage = GetDistinctLegendsThatTrackPage(activePage);

      var checkStateFunc = new Func<MarkupLegend, CheckState>((legend) =>
      {
        var count = markups.Count(markup => legend.ContainsKey(new LegendKey(legend, markup)));
        if (count == markups.Count)
        {
          return System.Windows.Forms.CheckState.Checked;
        }
        else if (count > 0)
        {
          return System.Windows.Forms.CheckState.Indeterminate;
        }
        else
        {
          return System.Windows.Forms.CheckState.Unchecked;
        }
      });

      var noneClickHandler = new EventHandler((object sender, EventArgs args) =>
      {
        var modifiedLegends = new HashSet<MarkupLegend>();
        // Each selected type is removed from every tracking legend. A linked legend loses the type
        // only when the tracking legend actually had it.
        foreach (var legend in legendsTrackingPage)
        {
          foreach (var markup in markups)
          {
            if (RemoveMarkupTypeFromLegend(legend, markup))
            {

              modifiedLegends.Add(legend);

              var legendRef = legend;
              foreach (var linkedLegend in legend.LinkedLegends.Where(leg => leg != legendRef))
              {
                if (RemoveMarkupTypeFromLegend(linkedLegend, markup))
                {
                  modifiedLegends.Add(linkedLegend);
                }
              }
            }
          }
        }

        // A batch is opened only when something changed, and the refresh targets the document of
        // the first changed legend.
        if (modifiedLegends.Any())
        {
          Redline.Core.BatchAnnotationManager.Begin(doc, CoreLoc.Translated.StrUpdateMarkupLegend);

          foreach (var modifiedLeg in modifiedLegends)
          {
            modifiedLeg.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
          }

          Redline.Core.BatchAnnotationManager.End(doc);
          ((IRefreshView)Redline.Core).DoViewRefresh(modifiedLegends.First().Stamp.Document, GraphicsUtil.RefreshFlags.All);
        }
      });

      var legendClickHandler = new EventHandler((object sender, EventArgs args) =>
      {
        var menuItem = sender as ToolStripMenuItem;
        if (menuItem == null)
          return;

        var legend = menuItem.Tag as MarkupLegend;
        if (legend == null)
          return;

        var modifiedLegends = new HashSet<MarkupLegend>();
        // A linked legend gets the type only when the clicked legend newly gained it. The linked
        // list is copied first because adding items may change it.
        foreach (var markup in markups)
        {
          if (AddMarkupTypeToLegend(legend, markup))
          {
            modifiedLegends.Add(legend);

            var legendRef = legend;
            foreach (var linkedLegend in legend.LinkedLegends.Where(leg => leg != legendRef).ToList())
            {
              if (AddMarkupTypeToLegend(linkedLegend, markup))
              {
                modifiedLegends.Add(linkedLegend);
              }
            }
          }
        }

        // Isolation runs even when nothing was added: other legends in the document holding any of
        // this legend's markups lose those types.
        var additionalIsolatedLegends = IsolateLegendsMarkups(legend);

        foreach (var markup in additionalIsolatedLegends)
        {
          modifiedLegends.Add(markup);
        }

        if (modifiedLegends.Any())
        {
          _analytics.EventTrack(AnalyticsCategory.FeatureFacts, "AddMarkupTypeToLegend");
          Redline.Core.BatchAnnotationManager.Begin(doc, CoreLoc.Translated.StrUpdateMarkupLegend);
          foreach (var modifiedLeg in modifiedLegends)
          {
            modifiedLeg.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
          }

          Redline.Core.BatchAnnotationManager.End(doc);
          ((IRefreshView)Redline.Core).DoViewRefresh(legend.Stamp.Document, GraphicsUtil.RefreshFlags.All);
        }
      });

      // Starts the AddLegend placement with the selection captured when the menu was built.
      var createClickHandler = new EventHandler((object sender, EventArgs args) =>
      {
        CreateLegend(activePage, markups);
        ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.All);
      });

      legendMenuItem.DropDownItems.AddRange(BuildAddToContextMenuDropDown(noneClickHandler, legendClickHandler, createClickHandler, checkStateFunc));
    }

    /// <summary>
    /// Layout: None first, then one entry per distinct legend tracking the active page, then Create
    /// New. None is checked when every legend is unchecked, or when no legend tracks the page.
    /// Ampersands in titles are doubled so WinForms shows them literally instead of as mnemonics.
    /// </summary>
    private ToolStripItem[] BuildAddToContextMenuDropDown(EventHandler noneHandler, EventHandler legendHandler, EventHandler createHandler, Func<MarkupLegend, CheckState> checkStateFunc)
    {
      var items = new List<ToolStripItem>();

      var noneMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrBlendModeNone, null, noneHandler);
      items.Add(noneMenuItem);
      var allUnchecked = true;

      var legendsTrackingPage = GetDistinctLegendsThatTrackPage(Redline.Core.ActivePage);
      if (legendsTrackingPage?.ToList() is { } legends && legends.Any())
      {
        foreach (var legend in legends)
        {
          var legendMenuItem = new NorraReltripMenuItem(legend.Title.Replace("&", "&&"), null, legendHandler);
          legendMenuItem.Tag = legend;
          legendMenuItem.CheckState = checkStateFunc(legend);
          allUnchecked &= legendMenuItem.CheckState == CheckState.Unchecked;
          items.Add(legendMenuItem);
        }
      }

      if (allUnchecked)
      {
        noneMenuItem.CheckState = CheckState.Checked;
      }

      items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCreateNewLegend, null, createHandler));

      return items.ToArray();
    }

    /// <summary>
    /// Same layout for the WPF menu data. The check state is boolean, so an Indeterminate result
    /// counts as unchecked.
    /// </summary>
    private LegendMenuItem[] BuildLegendMenuItem(EventHandler noneHandler, EventHandler legendHandler, EventHandler createHandler, Func<MarkupLegend, CheckState> checkStateFunc)
    {
      var items = new List<LegendMenuItem>();

      var noneLegendMenuItem = new LegendMenuItem(CoreLoc.Translated.StrBlendModeNone, noneHandler, false, null);
      items.Add(noneLegendMenuItem);
      var allUnchecked = true;

      var legendsTrackingPage = GetDistinctLegendsThatTrackPage(Redline.Core.ActivePage)?.ToList();
      if (legendsTrackingPage != null && legendsTrackingPage.Any())
      {
        foreach (var legend in legendsTrackingPage)
        {
          var legendMenuItem = new LegendMenuItem(legend.Title.Replace("&", "&&"), legendHandler, checkStateFunc.Invoke(legend) == CheckState.Checked, legend);
          allUnchecked &= !legendMenuItem.CheckState;
          items.Add(legendMenuItem);
        }
      }

      if (allUnchecked)
        noneLegendMenuItem.CheckState = true;
      items.Add(new LegendMenuItem(CoreLoc.Translated.StrCreateNewLegend, createHandler, false, null));

      return items.ToArray();
    }

    /// <summary>
    /// Callback given to each new MarkupLegend; the document refreshes only when canEdit is true.
    /// </summary>
    private void DoViewRefresh(MarkupLegend markupLegend, bool canEdit)
    {
      if (canEdit)
      {
        ((IRefreshView)Redline.Core).DoViewRefresh(markupLegend.Stamp.Document, GraphicsUtil.RefreshFlags.All);
      }
    }

    /// <summary>
    /// canEdit selects both the message and the show-again key, so the two messages can be
    /// suppressed separately. The dialog is shown through the core's invoker, and the legend's
    /// document is refreshed afterwards in either case.
    /// </summary>
    private static void ShowLegendRebuildAlertDialog(MarkupLegend markupLegend, bool canEdit)
    {
      string message = canEdit ? CoreLoc.Translated.MsgStrRebuildingLegend : CoreLoc.Translated.MsgStrCannotRebuildLegend;
      string key = canEdit ? "RebuildingLegend" : "CannotRebuildLegend";

      Redline.Core.GetInvoker().Invoke(() =>
      Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Msg, message, key));

      ((IRefreshView)Redline.Core).DoViewRefresh(markupLegend.Stamp.Document, GraphicsUtil.RefreshFlags.All);
    }

    /// <summary>
    /// Order matters: bound tool sets fill the legend first, then its tool sets and then its markup
    /// types are made exclusive against other legends. The legend itself is included only if the
    /// first step added items.
    /// </summary>
    private HashSet<MarkupLegend> ProcessLegendAddedToPage(MarkupLegend legend)
    {
      var modifiedLegends = new HashSet<MarkupLegend>();

      if (AddMarkupsInBoundToolsets(legend))
      {
        modifiedLegends.Add(legend);
      }

      foreach (var linkedLegend in IsolateLegendsToolsets(legend))
      {
        modifiedLegends.Add(linkedLegend);
      }

      foreach (var linkedLegend in IsolateLegendsMarkups(legend))
      {
        modifiedLegends.Add(linkedLegend);
      }

      return modifiedLegends;
    }
    /// <summary>
    /// Re-registers each legend after its page range changed by removing and adding it again, then
    /// reruns the added-legend processing. The input is copied first because the collection is
    /// changed, and every impacted legend is restamped once at the end.
    /// </summary>
    public void LegendPageRangeChanged(IEnumerable<MarkupLegend> linkedLegends)
    {
      var modifiedLegends = new HashSet<MarkupLegend>();
      foreach (var linkedLegend in linkedLegends.ToList())
      {
        linkedLegend.Document.LegendCollection.RemoveLegend(linkedLegend);
        linkedLegend.Document.LegendCollection.AddLegend(linkedLegend);
        foreach (var impactedLegend in ProcessLegendAddedToPage(linkedLegend))
        {
          modifiedLegends.Add(impactedLegend);
        }
      }

      foreach (var legend in modifiedLegends)
      {
        legend.UpdateStamp(AnnotationBRXStamp.PreservePositionAnchor.None);
      }
    }
  } 
}
