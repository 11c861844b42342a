/*
 * Keeps an editable model of a cloud-stored tool set in step with its stored copy through a
 * handle. SetHandleAndLoad loads a state snapshot into _currentState, rebuilds the item models,
 * and starts a background loop that reloads the model when a remote change arrives. Each edit
 * changes _currentState and then calls Commit, which sends the snapshot through _handle unless
 * commits are suspended. On failure, edits log the error and reload from the handle, directly or
 * through Reset. The title is also kept in a separate user-configuration document that is keyed by
 * FilePath and written by SaveTitle.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Threading;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using SelviDex.Toolchest;
using SDK = SelviDex;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.ToolChest2.BTX;
using Mirilix.Windows.View.Input;
using Mirilix.Windows;

namespace Mirilix.Windows.Tabs.ToolChest2.BTA
{
    using Redline = Mirilix.Framework.Redline;

    public class ToolSetModelBTA : AToolSetModel
    {
        /// <summary>
        /// Set by SetHandleAndLoad and cleared by Delete. Every commit and state reload goes
        /// through it, so any member that dereferences it assumes a load has already happened.
        /// </summary>
        private ToolSetHandle _handle;
        /// <summary>
        /// Working snapshot that edits change in place before it is committed. It is replaced on
        /// each load and after a failed edit.
        /// </summary>
        private SelviDex.Toolchest.ToolSet _currentState;
        /// <summary>
        /// Cached title that the Title getter returns directly. Each load overwrites it with the
        /// stored title.
        /// </summary>
        private string _title;
        /// <summary>
        /// While true, Commit does nothing and the Title setter skips the user-config update, so
        /// several edits collect in _currentState. Clearing it through SetSuspendCommit sends them.
        /// </summary>
        private bool _suspendCommit;
        /// <summary>
        /// Cancels the change-listening loop for the current handle. The loop clears this field
        /// only if the field still holds the loop's own source.
        /// </summary>
        private CancellationTokenSource _cancelRefresh;
        /// <summary>
        /// Only the title is kept here. No handle or state exists until SetHandleAndLoad runs, so
        /// members that use _currentState or _handle must wait for that call.
        /// </summary>
        public ToolSetModelBTA(ToolSetManager pToolSetManager, string pTitle, string pPath, ToolSetParams pParams) : base(pToolSetManager, pPath, pParams)
        {
            _title = pTitle;
        }

        /// <summary>
        /// Only a change from true to false does any work: it saves the title to user config and
        /// commits the pending state. Setting the current value again does nothing.
        /// </summary>
        internal void SetSuspendCommit(bool suspendCommit)
        {
            if (suspendCommit != _suspendCommit)
            {
                _suspendCommit = suspendCommit;
                if (!_suspendCommit)
                {
                    SaveTitle();
                    Commit();
                }
            }
        }

        /// <summary>
        /// Writes _title into the user-config entry whose id equals FilePath, and commits only when
        /// the stored title differs. The config handle is fetched inside
        /// Task.Factory.StartNew(...).Unwrap(), so the fetch starts on a thread-pool thread and the
        /// inner task is awaited.
        /// </summary>
        private async Task SaveTitle()
        {
            var configHandle = await Task.Factory.StartNew(() => Revu.Application.ToolSetManager.ToolSetExchange.UserConfig()).Unwrap();
            var configState = await configHandle?.CurrentStateAsync();
            // A missing entry gives a null title, which differs from any non-null _title, so the
            // title is written in that case as well.
            if (configState?.ToolSets().FirstOrDefault(ts => ts.id == FilePath)?.title != _title)
            {
                configState.SetTitle(DocumentId.TryFromString(FilePath), _title);
                await configHandle.CommitAsync(configState);
            }
        }

        /// <summary>
        /// Creates a new cloud tool set from a BTX model. It converts the items, creates the
        /// document under a fresh GUID, registers that GUID and title in user config, and returns a
        /// model whose FilePath is the GUID string. The returned model has no handle yet.
        /// </summary>
        public static async Task<ToolSetModelBTA> ConvertFromBtx(ToolSetModelBTX btx)
        {
            var tInputs = CreateToolsetItemInputList(btx.ToolSetItems);
            var uuId = Guid.NewGuid();
            // The title gets a space and the translated beta suffix appended. The version is
            // narrowed from double to float, and only the display ratio of the scale is passed.
            var toolset = new SDK.Toolchest.ToolSet(btx.Title + " " + CoreLoc.Translated.StrBeta, (float)btx.Version, tInputs, btx.CloudGuid.ToString(), btx.MeasureScale?.DisplayRatio, btx.EnableMarkupScale);

            var userConfig = await Revu.Application.ToolSetManager.ToolSetExchange.UserConfig();
            var configState = await userConfig?.CurrentStateAsync();
            configState?.AddToolSet(DocumentId.TryFromString(uuId.ToString()), btx.Title + " " + CoreLoc.Translated.StrBeta);
            // The config entry is added to the state before the document is created, but it is
            // committed only after the creation has been awaited.
            await Revu.Application.ToolSetManager.ToolSetExchange.ToolSetCollection().Create(DocumentId.TryFromString(uuId.ToString()), toolset);
            await userConfig?.CommitAsync(configState);

            var toolSetParams = new ToolSetParams
            {
                ViewSymbol = btx.ViewSymbol
            };
            // Only ViewSymbol is carried into the new parameters. The path is the same GUID string
            // used for the config entry and the collection document.
            var tsBTa = new ToolSetModelBTA(btx.ToolSetManager, btx.Title + " " + CoreLoc.Translated.StrBeta, uuId.ToString(), toolSetParams);

            return tsBTa;
        }

        /// <summary>
        /// Converts the items in input order, so list order becomes tool order. An item with an
        /// unmapped sequence style or reset mode throws, which stops the whole conversion.
        /// </summary>
        public static List<ToolSetItemInput> CreateToolsetItemInputList(IEnumerable<AToolSetItemModel> toolsetItems)
        {
            var inputList = new List<ToolSetItemInput>();

            foreach (var toolSetItem in toolsetItems)
            {
                var input = CreateToolsetItemInput(toolSetItem);
                inputList.Add(input);
            }

            return inputList;
        }

        public override bool IsCloudToolSet => true;

        /// <summary>
        /// Fixed at 1.0; assignments are ignored.
        /// </summary>
        public override double Version
        {
            get => 1.0;
            set {}
        }

        /// <summary>
        /// Each read returns a newly generated GUID, and the setter ignores its value.
        /// </summary>
        public override Guid CloudGuid
        {
            get => Guid.NewGuid();
            internal set {}
        }

        public override string Title
        {
            get
            {
                return _title;
            }
            // Does nothing when the value is unchanged or no state is loaded. Otherwise it updates
            // the cache, updates user config unless commits are suspended, and commits the state
            // through _handle directly, which bypasses the suspend flag.
            set
            {
                try
                {
                    if (value != _title && _currentState != null)
                    {
                        _title = value;
                        if (!_suspendCommit)
                        {
                            SaveTitle();
                        }

                        _currentState.SetTitle(value);
                        _handle.Commit(_currentState);
                    }
                }
                catch (Exception e)
                {
                    // Rolls the cached title and the state back to what the handle holds. The
                    // finally block notifies in both cases, so bindings re-read whichever value
                    // survived.
                    LogError("Error setting toolset title", e);
                    _currentState = _handle.CurrentState();
                    _title = _currentState.Title();
                }
                finally
                {
                    RaisePropertyChanged(nameof(Title));
                    // TitleAndStatus is notified as well, since its name ties it to Title.
                    RaisePropertyChanged(nameof(TitleAndStatus));
                }
            }
        }

        public override bool EnableMarkupScale
        {
            // False before any state is loaded.
            get => _currentState?.DoScale() ?? false;
            set
            {
                try
                {
                    // The comparison goes through the getter, so assigning the current value
                    // commits nothing. Like Title, a real change commits through _handle even
                    // while commits are suspended.
                    if (_currentState != null && value != EnableMarkupScale)
                    {
                        _currentState.SetDoScale(value);
                        _handle.Commit(_currentState);
                    }
                }
                catch (Exception e)
                {
                    LogError("Error setting toolset enable scale", e);
                    _currentState = _handle.CurrentState();
                }
                finally
                {
                    RaisePropertyChanged(nameof(EnableMarkupScale));
                }
            }
        }

        /// <summary>
        /// A non-null measure stores its display ratio as the baseline and turns scaling on. Null
        /// clears the baseline and turns scaling off. The change goes through Commit, so it is held
        /// while commits are suspended. On failure the state is reloaded and a null property name
        /// refreshes all bindings.
        /// </summary>
        public override void SetScaleMeasure(Measure pMeasure)
        {
            try
            {
                if(pMeasure != null)
                {
                    _currentState.SetBaselineScale(pMeasure.DisplayRatio);
                    _currentState.SetDoScale(true);
                }
                else
                {
                    _currentState.SetBaselineScale(null);
                    _currentState.SetDoScale(false);
                }
                Commit();
            }
            catch (Exception e)
            {
                LogError("Error setting toolset scale", e);
                _currentState = _handle.CurrentState();
                RaisePropertyChanged(null);
            }
        }

        public override Measure MeasureScale
        {
            get
            {
                // The Measure is rebuilt on every read from the stored display-ratio string.
                var measureString = _currentState?.BaselineScale();
                if (measureString != null)
                {
                    Measure scaleMeasure = new Measure(Redline.Core.TempDocument);
                    // Parsed against a temporary document with precision 100. A string that fails
                    // to parse returns null, the same as having no baseline.
                    if (!ParseDisplayRatio(scaleMeasure, measureString, new PrecisionDecimal(100)))
                    {
                        return null;
                    }

                    return scaleMeasure;
                }

                return null;
            }
            set
            {
                // Assigning null when no baseline is stored is skipped, because both sides are
                // null.
                if (MeasureScale != value)
                {
                    SetScaleMeasure(value);
                    RaisePropertyChanged("MeasureScale");
                    // EnableMarkupScale is notified too, because SetScaleMeasure also sets the
                    // scale flag.
                    RaisePropertyChanged("EnableMarkupScale");
                }
            }
        }

        /// <summary>
        /// Inserts a tool at the given position and commits. Index may equal ToolSetItems.Count to
        /// append: with 3 items, 0 through 3 are accepted, while -1 or 4 throws. The returned model
        /// is not added to ToolSetItems here, and errors are logged and rethrown to the caller.
        /// </summary>
        internal AToolSetItemModel CreateAndInsertToolSetItemModel(ToolSetItemInput input, int index)
        {
            try
            {
                if(index < 0 || index > ToolSetItems.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(index), "Index out of range");
                }

                var item = _currentState.InsertTool((uint)index, input);
                Commit();
                return new ToolSetItemModelBTA(this, item);
            }
            catch (Exception e)
            {
                LogError("Error creating toolset item", e);
                throw;
            }
        }

        /// <summary>
        /// Builds the tool from a copied item with no sequence or action, in drawing mode. When
        /// commits are not suspended, the state is reloaded first so the push lands on the latest
        /// stored state; while suspended, the pending local edits are kept.
        /// </summary>
        internal override AToolSetItemModel CreateToolSetItemModel(BBCopyItem pCopyItem, string pName = null)
        {
            try
            {
                var input = CreateToolSetItemInput(pCopyItem, pName, null, null);
                if (!_suspendCommit)
                    _currentState = _handle.CurrentState();             // Refresh our current state
                // Pushes onto the latest state, so the new item goes at the end of it.
                var item = _currentState.PushTool(input);
                Commit();
                return new ToolSetItemModelBTA(this, item);
            }
            catch(Exception e)
            {
                LogError("Error creating toolset item", e);
                throw;
            }
        }

        /// <summary>
        /// Maps the item's enums to the string names the SDK input takes. For example,
        /// SequenceStyle.RomanBig becomes "RomanBig" and a Page reset becomes "Page". Any unlisted
        /// value throws NotImplementedException. Display mode becomes "properties" only for the
        /// properties mode, and "drawing" otherwise.
        /// </summary>
        public static ToolSetItemInput CreateToolsetItemInput(AToolSetItemModel item)
        {
            SequenceInput sequence = null;
            if (item.Sequence != null)
            {
                string style = item.Sequence.Style switch
                {
                    SequenceStyle.RomanSmall => "RomanSmall",
                    SequenceStyle.LetterSmall => "LetterSmall",
                    SequenceStyle.Number => "Number",
                    SequenceStyle.RomanBig => "RomanBig",
                    SequenceStyle.LetterBig => "LetterBig",
                    SequenceStyle.None => "None",
                    _ => throw new NotImplementedException()
                };

                string resetMode = item.Sequence.ResetMode switch
                {
                    SequenceResetModeEnum.Document => "Document",
                    SequenceResetModeEnum.Page => "Page",
                    _ => throw new NotImplementedException()
                };

                sequence = new SequenceInput(
                    item.Sequence.Enabled,
                    style,
                    item.Sequence.Start,
                    item.Sequence.Increment,
                    resetMode,
                    item.Sequence.Renumber,
                    item.Sequence.ID,
                    item.Sequence.Prefix,
                    item.Sequence.Suffix
                    );
            }

            // Stays null when the item has no action. Otherwise the action type is mapped by
            // ToolSetItemModelBTA.ActionItemToActionType.
            SDK.Toolchest.Action action = null;
            if (item.Action != null)
            {
                action = new SDK.Toolchest.Action(item.Action.ID, item.Action.Enabled, ToolSetItemModelBTA.ActionItemToActionType(item.Action.ActionItem));
            }

            // Passing item.CopyItem.Name as the name writes the same name back onto the copy item.
            return CreateToolSetItemInput(item.CopyItem, item.CopyItem.Name, sequence, action, item.DisplayMode == ToolChestItemDisplayMode.properties ? "properties" : "drawing");
        }

        /// <summary>
        /// Entry 0 of the copy item becomes the main tool, and entries from index 1 onward become
        /// children with their offsets and indexes. The copy item is changed in place: its name may
        /// be replaced, a grouped parent gets BuildNestedGroupStructureFromTemp, and redactions are
        /// activated.
        /// </summary>
        private static ToolSetItemInput CreateToolSetItemInput(BBCopyItem pCopyItem, string pName, SequenceInput sequence, SDK.Toolchest.Action action, string mode = "drawing")
        {
            if(!String.IsNullOrEmpty(pName))
            {
                pCopyItem.Name = pName;
            }

            if(pCopyItem?.Annotations?.Count > 0 && pCopyItem.Annotations[0].IsGroupedParent && ((AnnotationMarkup)pCopyItem.Annotations[0]).GroupNesting == null)
            {
                ((AnnotationMarkup)pCopyItem.Annotations[0]).BuildNestedGroupStructureFromTemp();
            }

            if (pCopyItem != null)
            {
                // Activate any redactions
                foreach (var redact in pCopyItem.Annotations.OfType<AnnotationRedact>())
                {
                    redact.Activate();
                }
            }

            var children = new List<ToolSetItemChildInput>();
            // Starts at 1 because entry 0 is passed separately as the main tool. For example, a
            // copy item with 3 entries yields 2 children.
            for (var i = 1; i < pCopyItem.CopyItemItems.Count; i++)
            {
                var child = pCopyItem.CopyItemItems[i];
                var childInput = new ToolSetItemChildInput(child.getData(), child.Type, child.GetOffset().X, child.GetOffset().Y, (uint)child.Index);
                children.Add(childInput);
            }

            var resources = new List<ToolResourceInput>();
            var ressourceList = pCopyItem.GlobalResList;
            // Only global resources found in the context's resource table are included. Names that
            // are not found are skipped without notice.
            if (ressourceList != null)
            {
                foreach (var resourceName in ressourceList)
                {
                    if (pCopyItem.Context.GlobalPDFRes.Get(resourceName, out var  outString))
                    {
                        var resourceInput = new ToolResourceInput(resourceName, outString);
                        resources.Add(resourceInput);
                    }
                }
            }

            var toolSetItemInput = new ToolSetItemInput(pCopyItem.CopyItemItems[0].getData(), pCopyItem.CopyItemItems[0].Type, 
                pCopyItem.CopyItemItems[0].GetOffset().X, pCopyItem.CopyItemItems[0].GetOffset().Y, 0, 1.0f, 
                pCopyItem.CopyItemItems[0].Annotation.NameID, children, resources, mode, sequence, action);

            return toolSetItemInput;
        }

        /// <summary>
        /// When the handle is new, any earlier listener is cancelled and a background loop waits
        /// for change events; a remote change schedules another load on the UI invoker. With the
        /// same handle, the listener is left alone and only the state, title and items are
        /// reloaded.
        /// </summary>
        internal async Task SetHandleAndLoad(ToolSetHandle handle)
        {
            if(handle == null)
            {
                throw new ArgumentNullException(nameof(handle));
            }

            if(_handle != handle)
            {
                // Stops the old handle's loop, so only one listener runs for each model.
                _cancelRefresh?.Cancel();

                _handle = handle;
                // Held in a local so the loop checks and disposes its own source, even after
                // _cancelRefresh has moved on to a newer one.
                var cancelRefresh = new CancellationTokenSource();
                _cancelRefresh = cancelRefresh;

                Task.Run(async () => 
                {
                    while (_handle != null && !cancelRefresh.IsCancellationRequested)
                    {
                        try
                        {
                            var status = await handle.Changed().WithCancellation(cancelRefresh.Token);
                            // Only ChangeEvent.Remote triggers a reload. Any other status just
                            // loops back to wait again.
                            if (_handle != null && status == ChangeEvent.Remote)
                            {
                                var invoker = Redline.Core.GetInvoker();
                                invoker?.BeginInvoke(new System.Action(async () =>
                                {
                                    // Passes the current _handle, which matches the handle already
                                    // held, so the reload starts no second listener.
                                    await SetHandleAndLoad(_handle);
                                }));
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            // Nothing to do
                        }
                        catch (Exception ex)
                        {
                            // This should never happen, but should kill the loop on an error and 
                            // get the error message into the exception handler
                            LogError("Unexpected error in refresh handle", ex);
                            // Cancelling ends the while loop at its next check.
                            cancelRefresh.Cancel();
                        }
                    }
                    // Clears the field only if it still holds this loop's source, so a newer
                    // listener's source is kept.
                    Interlocked.CompareExchange(ref _cancelRefresh, null, cancelRefresh);
                    cancelRefresh.Dispose();
                });
            }

            _currentState = await _handle.CurrentStateAsync();
            _title = _currentState.Title();
            // Existing item models are discarded and rebuilt from the loaded state. Each one is
            // registered with the tool chest view model when that exists.
            ResetItemsCollections();

            foreach (var toolSet in _currentState.Items())
            {
                var itemModel = new ToolSetItemModelBTA(this, toolSet);
                ToolSetManager.DockTabToolChestViewModel?.RegisterItem(itemModel);
                AddItem(itemModel);
            }

            // A null property name refreshes every binding on the model.
            RaisePropertyChanged(null);
        }

        /// <summary>
        /// Shared commit point for edits. While suspended, changes stay only in _currentState until
        /// SetSuspendCommit(false) runs.
        /// </summary>
        internal void Commit()
        {
            if(!_suspendCommit)
                _handle.Commit(_currentState);
        }

        internal void DeleteItem(DocumentId itemId)
        {
            try
            {
                _currentState.RemoveTool(itemId);
                Commit();
            }
            catch (Exception e)
            {
                LogError("Error deleting toolset item", e);
                // Reset clears the suspend flag and reloads from the handle, which discards any
                // uncommitted local edits.
                Reset();
            }
        }

        protected override void DoToolChestItemUpdateExt(AToolSetItemModel obj)
        {
            // Only BTA item models are saved; other item types are ignored.
            if (obj is ToolSetItemModelBTA ts)
            {
                try
                {
                    ts.SaveUpdatedItem();
                }
                catch (Exception e)
                {
                    LogError("Error updating toolset item", e);
                    Reset();
                }
            }
        }

        protected override void HandleMoveEvent(NotifyCollectionChangedEventArgs e)
        {
            // Only single-item moves are forwarded to the stored tool set, using the new index
            // from the collection event.
            if ((e.Action == NotifyCollectionChangedAction.Move) && e.NewItems.Count == 1)
            {
                if (e.NewItems[0] is ToolSetItemModelBTA item)
                {
                    ReorderTool(item.ID, e.NewStartingIndex);
                }
            }
        }

        /// <summary>
        /// Stops listening, removes this tool set's entry from user config, and detaches the
        /// handle. The tool set document itself is left in the collection.
        /// </summary>
        internal async Task Delete()
        {
            try
            {
                _cancelRefresh?.Cancel();
                var configHandle = Task.Factory.StartNew(() => Revu.Application.ToolSetManager.ToolSetExchange.UserConfig()).Unwrap().GetAwaiter().GetResult();
                var configState = await configHandle?.CurrentStateAsync();
                configState?.RemoveToolSet(DocumentId.TryFromString(FilePath));
                await configHandle?.CommitAsync(configState);
                if (_handle != null)
                {
                    _handle = null;
                }
            }
            catch(Exception e)
            {
                LogError("Error deleting toolset", e);
                Reset();
            }
        }

        public static void LogError(string message, Exception e)
        {
            // Sends the error to both the logger and analytics under the beta tool set category.
            // Either one is skipped when it is unavailable.
            UtilitiesFactory.Worker.GetLogger()?.Err("Beta Toolsets", message, e);
            UtilitiesFactory.Worker.GetAnalytics()?.BetaException(e, message);
        }

        /// <summary>
        /// Serves as the error-recovery path. It re-enables commits and reloads from the same
        /// handle without awaiting, so callers return before the reload finishes.
        /// </summary>
        internal void Reset()
        {
            _suspendCommit = false;
            SetHandleAndLoad(_handle);
        }

        internal void ReorderTool(string id, int index)
        {
            try
            {
                _currentState.ReorderTool(DocumentId.TryFromString(id), (uint)index);
                Commit();
            }
            catch (Exception e)
            {
                LogError("Could not reorder tool", e);
                Reset();
            }
        }

        /// <summary>
        /// Writes each BTA item's position in ToolSetItems into the state in turn, then commits
        /// once. For example, items [A, B, C] issue ReorderTool(A, 0), (B, 1) and (C, 2).
        /// </summary>
        protected override void ReorderToolSetEx()
        {
            try
            {
                for (var i = 0; i < ToolSetItems.Count; i++)
                {
                    if (ToolSetItems[i] is ToolSetItemModelBTA ts)
                    {
                        _currentState.ReorderTool(DocumentId.TryFromString(ts.ID), (uint)i);
                    }
                }
                Commit();
            }
            catch (Exception e)
            {
                LogError("Could not reorder toolset items", e);
                Reset();
            }
        }

        /// <summary>
        /// The clone shares the path and handle and gets a file source bound to itself. Its load is
        /// not awaited, and because its own _handle starts as null, it starts its own listener on
        /// the shared handle.
        /// </summary>
        internal override AToolSetModel Clone()
        {
            var newSet = new ToolSetModelBTA(ToolSetManager, Title, FilePath, new ToolSetParams(this));
            newSet._toolSetFileSource = (_toolSetFileSource as ToolSetFileSourceBTA).CloneWithToolSet(newSet);
            newSet.SetHandleAndLoad(_handle);
            return newSet;
        }
        /// <summary>
        /// Stops the change listener but keeps the handle attached.
        /// </summary>
        public void AbortSync()
        {
            _cancelRefresh?.Cancel();
        }

        /// <summary>
        /// Clamps the target position to the range 0 to Count. For example, inserting after the
        /// last of 3 items (index 2) gives 3. The stored state is reordered before the base class
        /// updates the local collection.
        /// </summary>
        internal override bool AddItemAfter(AToolSetItemModel pToolSetItem, AToolSetItemModel pInsertAfterItem)
        {
            var pIndex = pInsertAfterItem.Index + 1;
            if (pIndex < 0)
            {
                pIndex = 0;
            }
            if (pIndex > ToolSetItems.Count)
            {
                pIndex = ToolSetItems.Count;
            }

            var item = pToolSetItem as ToolSetItemModelBTA;
            ReorderTool(item.ID, pIndex);
            return base.AddItemAfter(pToolSetItem, pInsertAfterItem);
        }
    }
}
