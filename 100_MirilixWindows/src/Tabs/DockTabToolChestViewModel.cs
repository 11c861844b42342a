/*
 * Acts as the view model behind the docked tool chest panel. It owns the ordered collection of
 * toolset models and a lock-guarded lookup table that maps annotation NameIDs to the toolset items
 * and copy entries that store them. Document and annotation events (add, group, ungroup, reorder,
 * update, end of batch) flow into AddItem, AddGroupItem and UpdateItem, which fill the Recents
 * toolset and keep stored copies in step with annotations on the page. Selecting items switches
 * the input manager's interaction mode and fills the core's temp annotations, so the properties
 * dock tab reflects the choice. It also handles toolset import, export and loading, item-size user
 * settings, keyboard digit and arrow selection, and punch-key creation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Framework.Support.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.XFA;
using Mirilix.FeatureFlags.Core;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Legend;
using DradeZa.Measurement;
using DradeZa.OptionalContent;
using DradeZa.Sequences;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using SelviDex.Toolchest;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.ToolSet;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.Tabs.ToolChest2.BTA;
using Mirilix.Windows.Tabs.PropertyPanels;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Edit;
using Key = System.Windows.Input.Key;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Mirilix.Framework.Dialogs;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;
namespace Mirilix.Windows.Tabs
{
    using DialogMultiAnnotationColorChanger = Mirilix.Redline.DockTabs.PropertyPanels.Multi.DialogMultiAnnotationColorChanger;
    using Redline = Mirilix.Framework.Redline;
    using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
    using MeasureParser = DradeZa.Measurement.MeasureParser;
    using IAddAnnotation = Mirilix.Windows.View.Input.Add.IAddAnnotation;

    public class DockTabToolChestViewModel : ViewModel, IUserSettings, IWheelControl, IDockTabDataContext
    {
        /// <summary>
        /// XML element names read by LoadUserSettings and written by SaveUserSettings; both methods
        /// must use the same keys or saved values are not read back.
        /// </summary>
        private const string IMAGE_SIZE_KEY = "ItemSize";
        private const string UPLOAD_TO_CLOUD_COUNT_KEY = "UploadToCloudCount";
        /// <summary>
        /// Toolbar manager category under which RegisterWithToolbarManager places toolset entries;
        /// the category itself is added at most once per instance, guarded by _initializedCategory.
        /// </summary>
        internal const string CATEGORY_TOOLSETS = "ToolSets";
        
        /// <summary>
        /// Static, so every instance of this view model shares one task service and one render
        /// service.
        /// </summary>
        public static readonly SingleThreadTaskService DrawItemService = new SingleThreadTaskService();
        public static readonly RenderService RenderService = new RenderService();
        /// <summary>
        /// SelectItem compares the gap since the previous digit with this value: pressing 1 and
        /// then 2 within 1200 ms builds 12, while pressing 2 after a longer pause starts over at 2.
        /// </summary>
        private const int MAX_WAIT_TIME = 1200;      //Milliseconds - max allowable pause between number key presses to select a tool in a column
        /// <summary>
        /// Starting item size, also used by LoadUserSettings when the settings XML has no size
        /// element. With 48, ImageSizeSmall is 28, DetailColumn0Size is 36, MinRowHeight is 53 and
        /// ImageSize3 is 158.
        /// </summary>
        internal const int DEFAULT_IMAGE_SIZE = 48;
        /// <summary>
        /// Padding added to ImageSizeSmall to give the width of the first detail column.
        /// </summary>
        private const int ICON_MARGIN = 8;

        /// <summary>
        /// Lock object taken by RegisterItems, RegisterItem, UpdateItem, UpdateOffsets, AddItem,
        /// AddGroupItem, the reorder handler, RipOutAnnotationFromLookupTable and the item-creating
        /// methods before they touch _lookupTable. C# locks are re-entrant on one thread, so nested
        /// calls such as UpdateItem into UpdateOffsets do not block.
        /// </summary>
        private readonly Object _lookupSyncRoot = new object();
        /// <summary>
        /// Signature matching AddItem, so Documents_OnAnnotationAdd can marshal that call onto the
        /// main thread through the core invoker.
        /// </summary>
        private delegate AToolSetItemModel AddItemHandler(Annotation pAnnotation, bool pVal);
        /// <summary>
        /// Holds the four detail columns exposed as Column1 to Column4 and rebalances their widths
        /// whenever ImageSize, ViewWidth or the column dialog changes them.
        /// </summary>
        private ToolSetColumnManager _columnManager;
        /// <summary>
        /// Supplied by the constructor; passed to every toolset created here and to the manage
        /// dialog, and its MessageManager shows the user-facing messages of the load, import and
        /// export methods.
        /// </summary>
        private ToolSetManager _toolSetManager;
        /// <summary>
        /// Toolset whose SelectedItems feed SelectedItem and SelectedItems; null until
        /// SetActiveToolSet or keyboard navigation picks one. SetActiveToolSet clears the old
        /// toolset's selection before replacing it.
        /// </summary>
        private AToolSetModel _activeToolSet;
        /// <summary>
        /// Ordered toolsets shown in the chest; its CollectionChanged handler raises ToolsetAdded
        /// and ToolsetRemoved and, under the toolbar feature flag, keeps the toolbar manager in
        /// step.
        /// </summary>
        private RangeObservableCollection<AToolSetModel> _toolsets;
        /// <summary>
        /// Created lazily by SetupRecents and reused on every later call.
        /// </summary>
        private ToolSetRecentsModel _recentsModel;
        /// <summary>
        /// Maps annotation NameIDs to the toolset item and copy-item entry that store them, so
        /// document events can find and update the stored copy of a page annotation.
        /// </summary>
        private ToolSetItemLookupTable _lookupTable;
        /// <summary>
        /// Built over the same lookup table; its annotation update and end-batch events are routed
        /// into the same handlers as document events.
        /// </summary>
        private ToolSetModelSource _modelSource;
        /// <summary>
        /// Re-entrancy guard: set while this class itself adds or updates items, so annotation
        /// update events raised by that work do not start another sync.
        /// </summary>
        private Boolean _updating;
        private Int32 _imageSize;
        /// <summary>
        /// True only while SetInteractiveMode switches to the add interaction of a properties-mode
        /// item; IsPropertiesMode reads it so the mode-switch handler keeps the selection that
        /// caused the switch.
        /// </summary>
        private Boolean _propertiesJustSelected;
        /// <summary>
        /// Time of the last digit key, used with MAX_WAIT_TIME to decide whether the next digit
        /// extends _lastNumber.
        /// </summary>
        private DateTime _lastTime;
        /// <summary>
        /// Number accumulated from digits typed close together; 1 then 2 gives 12.
        /// </summary>
        private Int32 _lastNumber;
        private Int32 _lastNumberRadial;
        /// <summary>
        /// Item number remembered by SelectNextSection; -1 means none, and FilterToolSets resets it
        /// to -1 when it disarms a tool.
        /// </summary>
        private Int32 _lastRadialNum = -1;
        /// <summary>
        /// Panel width last set through SetCursor or the ViewWidth setter; ViewWidth reports
        /// ImageSize3 instead while any popup is open.
        /// </summary>
        private Double _viewWidth;
        /// <summary>
        /// Set after the toolsets category is first added to the toolbar manager, so later
        /// registrations skip AddCategory.
        /// </summary>
        private Boolean _initializedCategory;
        /// <summary>
        /// Current search text; empty means no filter, and RefreshSearchFilter then does nothing.
        /// </summary>
        private String _searchText;
        /// <summary>
        /// A Windows Forms timer, so its Tick runs on the thread that created it; each tick calls
        /// UpdateTimeStamp on every toolset.
        /// </summary>
        private System.Windows.Forms.Timer _toolSetSyncTimer;
        private Double _toolchestWidth;
        /// <summary>
        /// Toolset of the item remembered by SelectNextSection, paired with _lastRadialNum.
        /// </summary>
        private AToolSetModel _lastRadialToolSet;
        /// <summary>
        /// Expansion state of the first toolset captured when SelectNextSection wraps to it;
        /// applied to the current toolset on the next wrap.
        /// </summary>
        private Boolean _lastToolsetExpanded;
        /// <summary>
        /// Raised through DoToolsetAdded and DoToolsetRemoved from the collection handler, once per
        /// toolset added or removed, and for every toolset again on a Reset when the toolbar
        /// feature flag is on.
        /// </summary>
        public event Action<AToolSetModel> ToolsetAdded;
        public event Action<AToolSetModel> ToolsetRemoved;
        /// <summary>
        /// Raised at the end of every SetActiveToolSet call with the now active toolset, even when
        /// it did not change.
        /// </summary>
        public event Action<AToolSetModel> OnSelectionChanged;
        #region ItemType

        /// <summary>
        /// When true, SetCursor returns false at once and arrow keys do not move the tool chest
        /// selection.
        /// </summary>
        public Boolean EditDatailEnabled { get; internal set; }


        #endregion


        /// <summary>
        /// Builds the empty chest and subscribes to core, document, batch, input and entitlement
        /// events. The lookup table is created before the model source that is built over it, and
        /// both exist before any event can reach UpdateItem or AddItem. The column manager receives
        /// this instance, and the sync timer starts immediately.
        /// </summary>
        public DockTabToolChestViewModel(ToolSetManager pToolSetManager)
        {
            // Empty text means no filter, so the first SearchText assignment of a non-empty value
            // triggers filtering.
            _searchText = String.Empty;
            _toolSetManager = pToolSetManager;
            _activeToolSet = null;
            _toolsets = new RangeObservableCollection<AToolSetModel>();
            // Subscribed before any toolset is added, so every later add raises ToolsetAdded and,
            // under the feature flag, creates a toolbar entry.
            _toolsets.CollectionChanged += Toolsets_CollectionChanged;
            ManageToolSetsCommand = new RelayCommand<Object>(ShowManageToolSetsDialog);
            SendToMirilixCloudCommand = new RelayCommand<object>(ShowSendToMirilixCloudDialog);
            ManageToolSetColumnsCommand = new RelayCommand<Object>(ManageToolSetColumnsExecute);
            ToolChestSettingsCommand = new RelayCommand<Object>(ToolChestSettingExecute);
            DeleteSelectedItemsCommand = new RelayCommand<Object>(DeleteSelectedItemsExecute);
            _lookupTable = new ToolSetItemLookupTable();
            _modelSource = new ToolSetModelSource(_lookupTable);
            _imageSize = DEFAULT_IMAGE_SIZE;
            _propertiesJustSelected = false;

            // Opening, closing and switching document contexts refresh item properties; a switch
            // also rebinds sequences and actions to the new document.
            Redline.Core.OnRedlineClosing += Core_OnRedlineClosing;
            Redline.Core.OnDocumentContextOpened += Core_OnDocumentContextOpened;
            Redline.Core.OnDocumentContextClosed += Core_OnDocumentContextClosed;
            Redline.Core.OnDocumentContextSwitch += Core_OnDocumentContextSwitch;
            // A page switch lets each item's sequence follow the new page.
            Redline.Core.OnDocumentContextPageSwitch += Core_OnDocumentContextPageSwitch;

            // Annotation rebuilds and changes to a document's sequences or actions re-run
            // UpdateDocument for the affected context.
            Redline.Core.OnAnnotationsRebuild += Core_OnAnnotationsRebuild;
            Redline.Core.Documents.OnSequenceUpdated += Documents_OnSequenceUpdated;
            Redline.Core.Documents.OnSequencesUpdated += Documents_OnSequencesUpdated;
            Redline.Core.Documents.OnActionsUpdated += Documents_OnActionsUpdated;
            // A change of selected page annotations can disarm the current tool; see
            // Core_OnAnnotationsSwitch.
            Redline.Core.OnAnnotationsSwitch += Core_OnAnnotationsSwitch;
            Redline.Core.Documents.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
            // Batched edits are applied together when the batch ends rather than per annotation;
            // see BatchAnnotationManager_OnEndBatch.
            Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;

            //Subscribed to ITempAnnotationContext events so that the ToolChest4 can update the Sequence when a Custom Count
            //measurement changes.  The ToolChest is subscribed from the PropertiesPanel to get the EditComplete event. It is
            //subscribed here because the ToolChest will get the event FIRST, so it can update before the notifiation is broadcast.
            _modelSource.OnAnnotationUpdate += SyncToolChestItemWithAnnotation;
            // End of a batch in the model source is handled the same way as one in the core's
            // batch manager.
            _modelSource.OnEndBatch += BatchAnnotationManager_OnEndBatch;

            //Subscribe to annotation added, grouped, updated order to keep the "Recents" toolset updated.
            Redline.Core.Documents.OnAnnotationAdd += Documents_OnAnnotationAdd;
            // Grouping builds a single Recents item for the group, ungrouping drops the member
            // entries, and reordering updates the stored indexes.
            Redline.Core.Documents.OnAnnotationGroup += Documents_OnAnnotationGroup;
            Redline.Core.Documents.OnAnnotationUngroup += Documents_OnAnnotationUngroup;
            Redline.Core.Documents.OnAnnotationUpdateOrder += Documents_OnAnnotationUpdateOrder;

            // Lets a switch to an unrelated interaction mode clear the tool chest selection.
            InputManager.OnAfterInteractionModeSwitch += InputManager_OnAfterInteractionModeSwitch;

            // Needs this instance, because the column sizes depend on ImageSize and ViewWidth.
            _columnManager = new ToolSetColumnManager(this);

            _toolSetSyncTimer = new System.Windows.Forms.Timer();
            // 30 * 1000 = 30000 ms between ticks.
            _toolSetSyncTimer.Interval = 30 * 1000;//Every 30 seconds.
            _toolSetSyncTimer.Tick += ToolSetSyncTimer_Tick;
            _toolSetSyncTimer.Start();

            // Entitlement changes re-check every item and the signed-in state.
            UtilitiesFactory.Worker.GetEntitlementService().EntitlementChanged += Entitlement_EntitlementChanged;
        }

        /// <summary>
        /// Every item re-reads its entitlement, then bindings re-read IsSignedIn, which is derived
        /// from the same service.
        /// </summary>
        private void Entitlement_EntitlementChanged(Object sender, EventArgs e)
        {
            ApplyToAll(tsi => tsi.RefreshEntitlement());
            RaisePropertyChanged(nameof(IsSignedIn));
        }

        /// <summary>
        /// True when the entitlement service reports a non-empty BBID or machine license
        /// entitlements with a valid license. With no service both null-conditional checks fail:
        /// String.IsNullOrEmpty(null) is true, so the first term is false, and null == true is
        /// false.
        /// </summary>
        public Boolean IsSignedIn
        {
            get {
                IEntitlementService entitlement = UtilitiesFactory.Worker.GetEntitlementService();
                return !String.IsNullOrEmpty(entitlement?.BBID) || entitlement?.MachineLicenseEntitlements?.HasValidLicense == true;
            }
        }

        /// <summary>
        /// Creates the Recents toolset on the first call, titled with the localized recents string;
        /// every later call returns the same instance.
        /// </summary>
        internal ToolSetRecentsModel SetupRecents()
        {
            if (_recentsModel == null)
            {
                _recentsModel = new ToolSetRecentsModel(_toolSetManager, CoreLoc.Translated.StrRecents, false, false);
            }

            return _recentsModel;
        }

        /// <summary>
        /// Ensures the given list has a Recents toolset. When none is found, the cached one is set
        /// hidden, inserted at index 0 and marked top-level through the manager; a list that
        /// already has one is left unchanged.
        /// </summary>
        internal void CheckRecents(List<AToolSetModel> toolSets)
        {
            AToolSetModel tsRecents = toolSets.FirstOrDefault(ts => ts.IsRecents);
            if (tsRecents == null)
            {
                tsRecents = SetupRecents();
                tsRecents.ShowToolSet = false;
                toolSets.Insert(0, tsRecents);
                _toolSetManager.SetInTopLevel(tsRecents, true);
            }
        }

        /// <summary>
        /// Same pattern for My Tools, but a missing one is created from "My Tools.btx" as a
        /// top-level, visible, symbol-view, expanded toolset, and the value returned by
        /// LoadFromFile is started when it is not null. If CheckRecents ran first, this insert at
        /// index 0 puts My Tools ahead of Recents.
        /// </summary>
        internal void CheckMyTools(List<AToolSetModel> toolSets)
        {
            var tsRecents = toolSets.FirstOrDefault(ts => ts.IsMyTools);
            if (tsRecents == null)
            {
                var parms = new ToolSetParams {FromTopLevel = true, Hidden = false, ViewSymbol = true, Collapsed = false};
                tsRecents = AToolSetFileSource.CreateToolSet(_toolSetManager, CoreLoc.Translated.StrMyTools, "My Tools.btx", parms);
                tsRecents.LoadFromFile(true, false, 0)?.Start();
                toolSets.Insert(0, tsRecents);
                _toolSetManager.SetInTopLevel(tsRecents, true);
            }
        }

        /// <summary>
        /// Keeps the toolbar menu and the ToolsetAdded/ToolsetRemoved subscribers in step with
        /// _toolsets. Add and Remove handle only the changed items; Move and Replace actions are
        /// not handled.
        /// </summary>
        private void Toolsets_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Each added toolset gets a toolbar entry under the feature flag, then
                // ToolsetAdded is raised whether or not the flag is on.
                case NotifyCollectionChangedAction.Add:
                    foreach (var new1 in e.NewItems)
                    {
                        if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolbarManagerRefactor])
                        {
                            RegisterWithToolbarManager(new1 as AToolSetModel);
                        }
                        DoToolsetAdded(new1 as AToolSetModel);
                    }

                    break;
                // A Reset carries no item lists, so the handler walks the whole current
                // collection: under the flag each toolset's toolbar entry is removed and
                // re-created with a Removed and an Added event in between. With the flag off a
                // Reset raises nothing.
                case NotifyCollectionChangedAction.Reset:
                    //Reset the buttons on the ToolSets menu.
                    foreach (var ts in _toolsets)
                    {
                        if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolbarManagerRefactor])
                        {
                            Revu.Application.ToolbarManager.RemoveItem(ts.KeyID);
                            DoToolsetRemoved(ts);
                            RegisterWithToolbarManager(ts);
                            DoToolsetAdded(ts);
                        }
                    }

                    break;
                // Under the flag each removed toolset's toolbar entry goes by its KeyID;
                // ToolsetRemoved is raised for every removed toolset either way.
                case NotifyCollectionChangedAction.Remove:
                    //Remove buttons from the ToolSet menu.
                    if (e.OldItems != null)
                    {

                        foreach (var oldItem in e.OldItems)
                        {
                            var toolset = oldItem as AToolSetModel;
                            if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolbarManagerRefactor])
                            {
                                Revu.Application.ToolbarManager.RemoveItem(toolset.KeyID);
                            }
                            DoToolsetRemoved(toolset);
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Sends one analytics event naming the view the toolset opened in: symbols when ViewSymbol
        /// is true, details otherwise. Outside initialization My Tools and Recents are not logged;
        /// during initialization they are.
        /// </summary>
        private void LogAnalyticsToolsetLoaded(AToolSetModel pToolset, bool pInitalization)
        {

            if (!pInitalization)
            {
                if (pToolset.IsMyTools || pToolset.IsRecents)
                {
                    return;
                }
            }

            UtilitiesFactory.Worker.GetAnalytics()?.EventTrack(AnalyticsCategory.ToolSetBeta, pToolset.ViewSymbol
                                                                                             ? "SymbolsModeLoaded"
                                                                                             : "DetailsModeLoaded");
        }

        /// <summary>
        /// When the user moves to any mode other than adding a tool chest item, tool chest
        /// multi-select or the format painter, the armed tool's selection is cleared. This is
        /// skipped while IsPropertiesMode holds, because arming a properties item switches to an
        /// ordinary add interaction and that switch must keep the selection.
        /// </summary>
        private void InputManager_OnAfterInteractionModeSwitch(String pInteractionMode)
        {
            if (!IsPropertiesMode)
            {
                if (pInteractionMode != "AddToolSetItem" && pInteractionMode != "ToolSetMultiSelect" && pInteractionMode != "FormatPainter")
                {
                    if (SelectedItem != null)
                    {
                        _activeToolSet?.ClearSelection();
                    }
                }
            }
        }

        private void Core_OnRedlineClosing()
        {
        }

        /// <summary>
        /// The handler is copied to a local before the null check, so a subscriber leaving between
        /// the check and the call cannot cause a null invocation.
        /// </summary>
        private void DoToolsetAdded(AToolSetModel toolset)
        {
            var toolsetAdded = ToolsetAdded;
            if (toolsetAdded != null)
            {
                toolsetAdded(toolset);
            }
        }

        private void DoToolsetRemoved(AToolSetModel toolset)
        {
            var toolsetRemoved = ToolsetRemoved;
            if (toolsetRemoved != null)
            {
                toolsetRemoved(toolset);
            }
        }

        /// <summary>
        /// Document open and close only refresh item properties, since the item list itself does
        /// not change.
        /// </summary>
        private void Core_OnDocumentContextOpened(IDocumentContextCore pDocumentContext, Boolean pBool)
        {
            RefreshProperties();
        }

        private void Core_OnDocumentContextClosed(IDocumentContextCore pDocumentContext)
        {
            RefreshProperties();
        }

        /// <summary>
        /// Rebinds sequences and actions to the new context and refreshes every item. If the new
        /// document allows comments, a tool is selected and the default interaction is active, the
        /// selected tool is armed again for the new document. A context that is not a
        /// DocumentContext becomes null, and UpdateDocument then returns at once.
        /// </summary>
        private void Core_OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            DocumentContext docContext = pDocumentContext as DocumentContext;
            UpdateDocument(docContext);
            RefreshProperties();
            if (pDocumentContext != null)
            {
                if (pDocumentContext.Document.DocSecurityFlags.CanComment)
                {
                    if (SelectedItem != null)
                    {
                        if (InputManager.IsDefaultInteractionMode)
                            SetInteractiveMode(SelectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// A non-DocumentContext argument becomes null and UpdateSequencesPage does nothing.
        /// </summary>
        private void Core_OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            UpdateSequencesPage(pDocumentContext as DocumentContext);
        }

        /// <summary>
        /// Only rebuilds of the active document matter; a rebuild in a background document leaves
        /// the items untouched.
        /// </summary>
        private void Core_OnAnnotationsRebuild(Document pDocument, String pString)
        {
            DocumentContext docContext = Redline.Core.ActiveDocumentContext;
            if (docContext != null && pDocument == docContext.Document)
            {
                UpdateDocument(docContext);
            }
        }

        private void Documents_OnSequenceUpdated(BSISequenceItem pSequenceItem)
        {
            SequenceUpdateInstance(pSequenceItem);
        }

        /// <summary>
        /// Looks up the context owning the document; a document without an open context is ignored.
        /// </summary>
        private void Documents_OnSequencesUpdated(Document pDocument, Boolean pBool)
        {
            DocumentContext docContext = Redline.Core.FindDocumentContext(pDocument);
            if (docContext != null)
            {
                UpdateDocument(docContext);
            }
        }

        private void Documents_OnActionsUpdated(Document pDocument)
        {
            DocumentContext docContext = Redline.Core.FindDocumentContext(pDocument);
            if (docContext != null)
            {
                UpdateDocument(docContext);
            }
        }

        /// <summary>
        /// Runs when the selected page annotations change. If real, non-temp annotations were
        /// selected while a tool is armed, the tool is disarmed and the default interaction
        /// restored, unless a matching free-text tool is sticky, the first annotation is a
        /// measurement, or a sticky add interaction is running. A null or empty list changes
        /// nothing.
        /// </summary>
        private void Core_OnAnnotationsSwitch(List<Annotation> pAnnotations)
        {
            if (pAnnotations != null && pAnnotations.Count > 0 && pAnnotations[0].Document.IsTemp == false)
            {
                if (SelectedItem != null && !IsFreeTextSticky())
                {
                    if ((pAnnotations[0] as AnnotationMarkup)?.IsMeasure == true || (InputManager.StickyInterractionMode && InputManager.CurrentInteraction is IAddAnnotation))
                    {
                        //Checking if it's part of a measurement or if it's a stickyMeasurement / Annotation operation - Then it should persist
                        return;
                    }

                    if (_activeToolSet != null)
                    {
                        _activeToolSet.ClearSelection();
                    }

                    InputManager.SetDefaultInteraction();
                }
            }
        }

        private void RefreshProperties()
        {
            ApplyToAll(tsi => tsi.RefreshProperties());
        }

        /// <summary>
        /// Pushes a document's sequence item into every tool chest item whose sequence has the same
        /// InstanceID; more than one item can match, and each one is updated.
        /// </summary>
        internal void SequenceUpdateInstance(BSISequenceItem pSequenceItem)
        {
            String instanceId = pSequenceItem.InstanceID;
            ApplyToAll(tsi =>
            {
                ToolChestSequence sequence = tsi.Sequence;
                if (sequence != null && sequence.InstanceID == instanceId)
                {
                    sequence.Update(pSequenceItem);
                }
            });
        }

        /// <summary>
        /// Every item's sequence is told about the new page; items without a sequence are skipped
        /// by the null-conditional call.
        /// </summary>
        private void UpdateSequencesPage(DocumentContext pDocumentContext)
        {
            if (pDocumentContext == null)
            {
                return;
            }

            ApplyToAll(tsi =>
            {
                ToolChestSequence sequence = tsi.Sequence;
                sequence?.UpdatePage(pDocumentContext);
            });
        }

        /// <summary>
        /// For each item, its sequence and its action each try to rebind to the context and return
        /// true when something changed, which triggers a properties refresh. An item whose sequence
        /// and action both change is refreshed twice.
        /// </summary>
        private void UpdateDocument(DocumentContext pDocumentContext)
        {
            if (pDocumentContext == null)
            {
                return;
            }

            ApplyToAll(tsi =>
            {
                ToolChestSequence sequence = tsi.Sequence;
                if (sequence != null && sequence.UpdateDocument(pDocumentContext))
                {
                    tsi.RefreshProperties();
                }

                ToolChestAction action = tsi.Action;
                if (action != null && action.UpdateDocument(pDocumentContext))
                {
                    tsi.RefreshProperties();
                }
            });
        }

        /// <summary>
        /// ImageSizeSmall plus ICON_MARGIN; at the default size 48 that is 28 + 8 = 36.
        /// </summary>
        public Int32 DetailColumn0Size
        {
            get { return ImageSizeSmall + ICON_MARGIN; }
        }

        /// <summary>
        /// Raises notifications for every size that derives from this value, lets each toolset
        /// redraw for the new size, then rebalances columns, which depend on DetailColumn0Size.
        /// This setter does not clamp the value to MinImageSize or MaxImageSize. Setting the same
        /// value does nothing.
        /// </summary>
        public Int32 ImageSize
        {
            get { return _imageSize; }
            set
            {
                if (_imageSize != value)
                {
                    _imageSize = value;
                    RaisePropertyChanged("ImageSize");
                    RaisePropertyChanged("ImageSizeSmall");
                    RaisePropertyChanged("MinRowHeight");
                    RaisePropertyChanged("ImageSize3");
                    foreach (AToolSetModel toolSet in _toolsets)
                    {
                        toolSet.NotifyImageSizeUpdate();
                    }
                    RaisePropertyChanged("DetailColumn0Size");
                    _columnManager.BalanceColumnWidths();
                }
            }
        }

        /// <summary>
        /// 60 percent of ImageSize, truncated toward zero by the cast: 48 gives 28.8, which becomes
        /// 28; 34 gives 20; 65 gives 39.
        /// </summary>
        public Int32 ImageSizeSmall
        {
            get { return (Int32) (_imageSize*0.6f); }
        }

        /// <summary>
        /// Three item widths plus 14: the default 48 gives 158. ViewWidth reports this value while
        /// any popup is open.
        /// </summary>
        public Int32 ImageSize3
        {
            get
            {
                return ImageSize * 3 + 14;
            }
        }

        /// <summary>
        /// Item size plus 5; the default 48 gives 53.
        /// </summary>
        public Int32 MinRowHeight
        {
            get
            {
                return ImageSize + 5;
            }
        }

        public Int32 MaxImageSize
        {
            get { return 65; }
        }
        public Int32 MinImageSize
        {
            get { return 34; }
        }

        /// <summary>
        /// Column properties are notified first, then each toolset updates its own detail columns,
        /// and only then does each column raise its visibility change, so bindings already see the
        /// current column objects.
        /// </summary>
        internal void NotifyDetailColumnUpdate()
        {
            RaisePropertyChanged("Column1");
            RaisePropertyChanged("Column2");
            RaisePropertyChanged("Column3");
            RaisePropertyChanged("Column4");

            foreach (AToolSetModel tsModel in _toolsets)
            {
                tsModel.NotifyDetailColumnUpdate();
            }

            Column1.NotifyVisibleChanged();
            Column2.NotifyVisibleChanged();
            Column3.NotifyVisibleChanged();
            Column4.NotifyVisibleChanged();
        }

        public ToolSetColumnManager ColumnManager
        {
            get { return _columnManager; }
        }

        /// <summary>
        /// Column1 to Column4 index ToolSetColumns directly, so the manager's list must hold at
        /// least four columns.
        /// </summary>
        public ToolSetColumnModel Column1
        {
            get { return _columnManager.ToolSetColumns[0]; }
        }

        public ToolSetColumnModel Column2
        {
            get { return _columnManager.ToolSetColumns[1]; }
        }

        public ToolSetColumnModel Column3
        {
            get { return _columnManager.ToolSetColumns[2]; }
        }

        public ToolSetColumnModel Column4
        {
            get { return _columnManager.ToolSetColumns[3]; }
        }

        internal Int32 GetColumnIndex(ToolSetColumnEnum pColumnType)
        {
            return _columnManager.GetColumnIndex(pColumnType);
        }

        /// <summary>
        /// Created in the constructor and bound from the view; each routes to a private handler
        /// further down this class.
        /// </summary>
        public RelayCommand<Object> ManageToolSetsCommand { get; }
        public RelayCommand<Object> SendToMirilixCloudCommand { get; }
        public RelayCommand<Object> ManageToolSetColumnsCommand { get; }
        public RelayCommand<Object> ToolChestSettingsCommand { get; }
        public RelayCommand<Object> DeleteSelectedItemsCommand { get; }
        public RelayCommand<Object> SelectDownCommand { get; }
        public RelayCommand<Object> SelectUpCommand { get; }
        public RelayCommand<Object> SelectLeftCommand { get; }
        public RelayCommand<Object> SelectRightCommand { get; }

        #region AInteractionMode Accessor

        /// <summary>
        /// Shortcut to the core's input manager; null when Redline.Core is null.
        /// </summary>
        private InputManager InputManager
        {
            get { return Redline.Core?.InputManager; }
        }

        #endregion

        #region ToolSet Accessor

        public RangeObservableCollection<AToolSetModel> ToolSets
        {
            get { return _toolsets; }
        }

        /// <summary>
        /// Runs the action on every item of every toolset by handing it to each toolset's own
        /// ApplyToAll; nothing happens when ToolSets is null.
        /// </summary>
        private void ApplyToAll(Action<AToolSetItemModel> action)
        {
            if (ToolSets != null)
            {
                foreach (AToolSetModel toolset in ToolSets)
                {
                    toolset.ApplyToAll(action);
                }
            }
        }


        #endregion

        /// <summary>
        /// Saved with the user settings under UPLOAD_TO_CLOUD_COUNT_KEY; on load, a missing or
        /// non-numeric value leaves the current count unchanged.
        /// </summary>
        public Int32 UploadToCloudCount { get; set; }

        /// <summary>
        /// Items are drawn with the fixed light theme, whatever the rest of the interface uses.
        /// </summary>
        public Mirilix.Windows.UI.Themes.Interfaces.ITheme ToolSetItemTheme
        {
            get { return Mirilix.Windows.UI.Themes.BBTheme.LightTheme; }
        }

        /// <summary>
        /// Selection of the active toolset; null when no toolset is active.
        /// </summary>
        public ObservableCollection<Object> SelectedItems
        {
            get { return _activeToolSet?.SelectedItems; }
        }

        /// <summary>
        /// First selected entry of the active toolset, or null when there is no active toolset, the
        /// selection is empty, or the first entry is not an AToolSetItemModel. Much of this class
        /// reads a non-null value as a tool being armed.
        /// </summary>
        public AToolSetItemModel SelectedItem
        {
            get { return _activeToolSet?.SelectedItems?.FirstOrDefault() as AToolSetItemModel; }
        }

        internal ToolSetModelSource AnnotationModelSource
        {
            get { return _modelSource; }
        }

        /// <summary>
        /// True only when the annotation belongs to the model source's own document set and the
        /// source finds it by Key, so a page annotation that shares a NameID with a stored copy
        /// does not count.
        /// </summary>
        internal Boolean IsToolChestAnnotation(Annotation pAnnotation)
        {
            var result = pAnnotation?.Document?.Documents == _modelSource.Documents && _modelSource.Find(pAnnotation.Key) != null;

            return result;
        }

        /// <summary>
        /// Returns the toolset of the item registered under the annotation's NameID, or null when
        /// the annotation has no entry in the lookup table.
        /// </summary>
        internal AToolSetModel FindToolSet(Annotation pAnnotation)
        {
            ToolSetItemLookupTable.Item item;
            if (_lookupTable.TryGetValueByNameID(pAnnotation.NameID, out item))
            {
                return item.ToolSetItem.ToolSetModel;
            }
            return null;
        }

        /// <summary>
        /// Called once a toolset has finished loading, so its items can be found by NameID from
        /// then on.
        /// </summary>
        internal void ToolSetLoaded(AToolSetModel pToolSetModel)
        {
            RegisterItems(pToolSetModel);
        }

        /// <summary>
        /// Opens only if the input manager reports that it switched to the default interaction and
        /// cleared its input flags. The modal dialog works on the live ToolSets collection and may
        /// add or remove toolsets from it.
        /// </summary>
        private void ShowManageToolSetsDialog(Object obj)
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }
            var viewModel = new ToolSetsManageViewModel(_toolSetManager, ToolSets);
            DialogService.ShowModal(viewModel, null);

            // when the closing the manage toolset dialog, the toolset model might be removed from the model (in the delete)
            // if it was delete, MUST make sure remove toolset UNREGISTER any items. If they are still in memory, and subscribed.
            // The "text change" notifications may cause it to refetch the MyTools Tset which will mean the items are added to
            // the lookup table.
            viewModel.CleanUp();
        }

        /// <summary>
        /// Edits the toolset in a modal dialog; no result is checked, so any changes are applied by
        /// the dialog itself.
        /// </summary>
        public void ShowEditToolSet(AToolSetModel pToolSet)
        {
            var viewModel = new ToolSetsEditViewModel(pToolSet);
            DialogService.ShowModal(viewModel);
        }

        /// <summary>
        /// The command returns to its caller at the first await; the rest of the upload
        /// confirmation runs afterwards.
        /// </summary>
        private async void ShowSendToMirilixCloudDialog(object obj)
        {
            await CloudToolsetService.Instance.ShowToolsetUploadConfirmation();
        }

        /// <summary>
        /// Columns are rebalanced after the dialog closes, because it may change which columns are
        /// shown.
        /// </summary>
        private void ManageToolSetColumnsExecute(Object obj)
        {
            var viewModel = new ToolSetManageColumnsViewModel(_columnManager);
            DialogService.ShowModal(viewModel);
            _columnManager.BalanceColumnWidths();
        }

        private void ToolChestSettingExecute(Object obj)
        {
            var viewModel = new ToolChestSettingsViewModel();
            DialogService.ShowModal(viewModel);
        }

        /// <summary>
        /// Deletes whatever the active toolset has selected; nothing happens without an active
        /// toolset.
        /// </summary>
        private void DeleteSelectedItemsExecute(Object obj)
        {
            _activeToolSet?.DeleteSelectedItems();
        }

        /// <summary>
        /// Setting a different value stores it, notifies bindings and immediately filters every
        /// toolset; setting the same value does nothing. If a tool is armed, filtering also disarms
        /// it.
        /// </summary>
        public String SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged("SearchText");

                    //Apply the filter
                    FilterToolSets(_searchText);
                }
            }
        }

        public Double ToolChestWidth
        {
            get
            {
                return _toolchestWidth;
            }

            set
            {
                if (_toolchestWidth != value)
                    {
                    _toolchestWidth = value;
                    RaisePropertyChanged("ToolChestWidth");
                }
            }
        }

        /// <summary>
        /// Returns the first toolset whose FullPath matches pPath by Win32Util.ComparePaths, or
        /// null; with includeRecents false the Recents toolset is skipped.
        /// </summary>
        internal AToolSetModel FindToolSetByPath(String pPath, Boolean includeRecents = true)
        {
            return _toolsets.FirstOrDefault(ts => (!ts.IsRecents || includeRecents) && Win32Util.ComparePaths(ts.FullPath, pPath));
        }

        /// <summary>
        /// The conditional binds after the ||, so a toolset is compared by title when it is visible
        /// or when pActiveOnly is false; a hidden or filtered toolset can only match when
        /// pActiveOnly is false. Returns the first match or null.
        /// </summary>
        internal AToolSetModel FindToolSetByTitle(String pTitle, Boolean pActiveOnly)
        {
            return _toolsets.FirstOrDefault(ts => !ts.HiddenOrFiltered || pActiveOnly == false ? ts.Title == pTitle : false);
        }

        /// <summary>
        /// Linear search over every item of every toolset; returns the first item whose sequence ID
        /// equals pSequenceID, or null.
        /// </summary>
        internal AToolSetItemModel SequenceFindToolChestItem(String pSequenceID)
        {
            foreach (AToolSetModel toolSetModel in _toolsets)
            {
                if (toolSetModel?.ToolSetItems != null)
                {
                    foreach (AToolSetItemModel itemModel in toolSetModel.ToolSetItems)
                    {
                        if (itemModel.Sequence != null && itemModel.Sequence.ID == pSequenceID)
                        {
                            return itemModel;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same linear search, matching the item's action ID instead of a sequence ID.
        /// </summary>
        internal AToolSetItemModel ActionFindToolChestItem(String pActionID)
        {
            foreach (AToolSetModel toolSetModel in _toolsets)
            {
                if (toolSetModel?.ToolSetItems != null)
                {
                    foreach (AToolSetItemModel itemModel in toolSetModel.ToolSetItems)
                    {
                        if (itemModel.Action != null && itemModel.Action.ID == pActionID)
                        {
                            return itemModel;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Copies page annotations into pToolSet as new items, one item per top-level markup, each
        /// carrying its own group children. Returns false when the toolset is null, its lock is
        /// refused, or an exception occurs; otherwise true, even when the list was empty or every
        /// annotation was skipped. Each accepted item is registered in the lookup table under the
        /// lock.
        /// </summary>
        public Boolean AddItemToToolchest(AToolSetModel pToolSet, List<Annotation> pAnnotations, Boolean pAllowTemp = false)
        {
            try
            {
                if (pToolSet == null)
                {
                    return false;
                }

                // Stops before any change when the toolset cannot be locked for editing.
                if (!pToolSet.AskForLock())
                {
                    return false;
                }

                List<Annotation> annots = new List<Annotation>();
                if (pAnnotations != null && pAnnotations.Count > 0)
                {
                    // Temp-document annotations are accepted only with pAllowTemp or from a
                    // PhantomDocument; the first annotation's document decides for the whole list.
                    if (!pAnnotations[0].Document.IsTemp || pAllowTemp || pAnnotations[0].Document is PhantomDocument)
                    {
                        // Records which existing items already caused a duplicate warning, so
                        // several annotations that share one sequence or action show the dialog
                        // only once.
                        HashSet<AToolSetItemModel> sequenceAlreadyFound = new HashSet<AToolSetItemModel>();
                        HashSet<AToolSetItemModel> actionAlreadyFound = new HashSet<AToolSetItemModel>();
                        foreach (var a in pAnnotations)
                        {
                            // Grouped children are skipped here because their parent pulls them in
                            // below; non-markup annotations are ignored.
                            if (!(a is AnnotationMarkup annotation) || annotation.IsGroupedChild)
                            {
                                continue;
                            }

                            //If there is a sequence, then we need to check that the sequence isn't already stored.
                            BSISequenceItem sequenceItem = annotation.Sequence;
                            if (sequenceItem != null)
                            {
                                // Sequences must be unique across the whole chest, not per
                                // toolset: any existing item with the same SequenceID blocks the
                                // add and is shown in an error dialog with its 64 by 64 thumbnail.
                                AToolSetItemModel existingItem = SequenceFindToolChestItem(sequenceItem.SequenceID);
                                if (existingItem != null)
                                {
                                    if (sequenceAlreadyFound.Contains(existingItem))
                                    {
                                        continue;
                                    }

                                    sequenceAlreadyFound.Add(existingItem);
                                    var dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Err, CoreLoc.Translated.ErrStrSequenceAlreadyExists)
                                                 {
                                                     CustomImage = existingItem.CopyItem.CreateThumbnail(new System.Drawing.Size(64, 64), BBColor.Transparent, 0).Bitmap//Get an image because it disposes it.
                                                 };
                                    dialog.ShowDialog(Revu.Application.ParentWindow);
                                    // The thumbnail bitmap is disposed once the dialog has closed.
                                    dialog.CustomImage.Dispose();
                                    continue;
                                }
                            }
                            //If there is an action, then we need to check that the action isn't already stored.
                            BSIActionItem actionItem = null;
                            // Actions follow the same rule: an existing item with the same
                            // ActionID blocks the add and the first such conflict is reported.
                            if (annotation.Action != null)
                            {
                                actionItem = annotation.Action;
                                AToolSetItemModel existingItem = ActionFindToolChestItem(actionItem.ActionID);
                                if (existingItem != null)
                                {
                                    if (actionAlreadyFound.Contains(existingItem))
                                    {
                                        continue;
                                    }

                                    actionAlreadyFound.Add(existingItem);
                                    var dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Err, CoreLoc.Translated.ErrStrActionAlreadyExists)
                                         {
                                             CustomImage = existingItem.CopyItem.CreateThumbnail(new System.Drawing.Size(64, 64), BBColor.Transparent, 0).Bitmap//Get an image because it disposes it.
                                         };

                                    dialog.ShowDialog(Revu.Application.ParentWindow);
                                    dialog.CustomImage.Dispose();
                                    continue;
                                }

                            }

                            // The list is reused on every pass and cleared first, so each item
                            // holds only this annotation and its own children.
                            annots.Clear();
                            annots.Add(annotation);
                            // A count measurement is copied alone, without group children; any
                            // other markup brings every child returned by GetGroupChildren.
                            if (!(annotation is AnnotationMeasureCount))
                            {
                                IReadOnlyList<AnnotationMarkup> children = annotation.GetGroupChildren();
                                if (children != null && children.Count > 0)
                                {
                                    foreach (AnnotationMarkup child in children)
                                    {
                                        annots.Add(child);
                                    }
                                }
                            }

                            // One crop from the control points of the whole set means each copied
                            // annotation is placed relative to the same box, keeping children at
                            // their offsets from the parent.
                            BBRectangleF crop = Annotation.FindBoundingBoxControlPoints(annots);
                            BBCopyItem copyItem = new BBCopyItem(pToolSet.Context);
                            foreach (Annotation annot in annots)
                            {
                                copyItem.AddItem(annot, crop);
                            }
                            copyItem.SortAnnotations();

                            //We fix the nested group structure on the copyItem when annotations are first added so that the ToolChest shows actions right away, instead of waiting until apply/edit to resolve the structure.
                            if (copyItem.PrimaryAnnotation.IsGroupedParent 
                                && copyItem.PrimaryAnnotation is AnnotationMarkup 
                                && ((AnnotationMarkup)copyItem.PrimaryAnnotation).GroupNesting == null)
                            {
                                ((AnnotationMarkup)copyItem.PrimaryAnnotation).BuildNestedGroupStructureFromTemp();
                            }

                            // The sequence and action are wrapped for the new item only after the
                            // duplicate checks passed.
                            AToolSetItemModel tsi = pToolSet.CreateToolSetItemModel(copyItem);
                            if (sequenceItem != null)
                            {
                                tsi.Sequence = new ToolChestSequence(tsi, sequenceItem);
                            }
                            if (actionItem != null)
                            {
                                tsi.Action = new ToolChestAction(tsi, actionItem);
                            }

                            // Only when the toolset accepts the item do the item-added event, the
                            // legend analytics event and the lookup registration follow.
                            if (pToolSet.AddItem(tsi))
                            {
                                pToolSet.DoToolChestItemAdded(tsi);
                                if (MarkupLegend.IsMarkupLegend(copyItem.PrimaryAnnotation))
                                {
                                    UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.Legends,
                                                                                        "SaveLegendToToolset");
                                }
                                lock (_lookupSyncRoot)
                                {
                                    _lookupTable.RegisterItems(tsi);
                                }
                            }

                            // Count and redaction items outside Recents open in properties mode,
                            // so selecting them later arms the matching add interaction in
                            // SetInteractiveMode instead of placing the stored copy.
                            if (annotation is AnnotationMeasureCount || annotation is AnnotationRedact)
                            {
                                if (!pToolSet.IsRecents)
                                {
                                    tsi.DisplayMode = ToolChestItemDisplayMode.properties;
                                }
                            }

                            // Marked dirty for every processed annotation, whether or not the
                            // toolset accepted its item.
                            pToolSet.SetDirty();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is reported and the whole call returns false, even if some items
                // were already added.
                PDFUtil.Report.Err(e);
                return false;
            }

            return true;
        }

        #region ToolSet Loading

        /// <summary>
        /// Asks for a toolset file starting on the desktop and returns its path only when the
        /// dialog was confirmed, the file exists and no loaded toolset already uses that path; in
        /// the last case a message is shown. Only Paths[0] is read, and every other outcome,
        /// including an exception, returns null.
        /// </summary>
        internal String OpenToolSet()
        {
            try
            {
                var filter = FileDialogFilter.Create(CoreLoc.Translated.StrFilterMirilixToolSet);
                String desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                var fileDialog = DialogService.ShowOpenFile(CoreLoc.Translated.StrFeatureImport, desktopPath, filter);

                if (fileDialog.Result == BBDialogResult.OK)
                {
                    var newPath = fileDialog.Paths[0];
                    if (File.Exists(newPath))
                    {
                        //Make sure that the path isn't already in the toolset, if it is return the exist msg to the caller.
                        if (ToolSets.FirstOrDefault(ts => Win32Util.ComparePaths(ts.FullPath, newPath)) != null)
                        {
                            _toolSetManager.MessageManager.DoMessage(CoreLoc.Translated.StrToolSetAlreadyLoaded);
                        }
                        else
                            {
                            return newPath;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, CoreLoc.Translated.StrErrorImportingToolSet);
            }

            return null;
        }
        
        /// <summary>
        /// Save As dialog starting at the current path. An existing target file is deleted first;
        /// if the chosen path differs from the current one, FilePath is changed so SaveToFile
        /// writes to the new place. Returns true after saving, false on cancel or error.
        /// </summary>
        internal Boolean SaveToolSet(AToolSetModel pToolSet)
        {
            try
            {
                var path = pToolSet.FullPath;
                var filter = FileDialogFilter.Create(CoreLoc.Translated.StrFilterMirilixToolSet);

                var saveResult = DialogService.ShowSaveFile(CoreLoc.Translated.StrExport, path, filter);

                if (saveResult.Result == BBDialogResult.OK)
                {
                    var newPath = saveResult.Path;
                    if (File.Exists(newPath))
                    {
                        File.Delete(newPath);
                    }

                    if (!Win32Util.ComparePaths(pToolSet.FullPath, newPath))
                    {
                        pToolSet.FilePath = newPath;
                    }
                    pToolSet.SaveToFile(false, false);
                    return true;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, CoreLoc.Translated.StrErrorImportingToolSet);
            }

            return false;
        }

        /// <summary>
        /// Unsaved changes must be saved first: the user may cancel, which returns false, otherwise
        /// the toolset is saved. A cloud toolset suggests its title plus .btx; others suggest the
        /// desktop with the current file name. Exporting onto the toolset's own file is refused
        /// with an error message; otherwise an existing target is deleted and Export's result is
        /// returned.
        /// </summary>
        internal Boolean ExportToolSet(AToolSetModel pToolSet)
        {
            try
            {
                if (pToolSet.IsDirty)
                {
                    var dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, String.Format(CoreLoc.Translated.WarnStrSaveToolsetBeforeExport, Path.GetFileName(pToolSet.FilePath)));
                    dialog.EnableCancel = true;

                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return false;
                    }

                    pToolSet.SaveToFile(true, true);
                }

                var desktopPath = pToolSet.IsCloudToolSet ? pToolSet.Title + ".btx" : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Path.GetFileName(pToolSet.FilePath));
                var filter = FileDialogFilter.Create(CoreLoc.Translated.StrFilterMirilixToolSet);

                var saveResult = DialogService.ShowSaveFile(CoreLoc.Translated.StrExport, desktopPath, filter);

                if (saveResult.Result == BBDialogResult.OK)
                {
                    var newPath = saveResult.Path;

                    // The comparison is ordinal and ignores case, so C:\A.btx and c:\a.btx count
                    // as the toolset's own file.
                    if (String.Compare(newPath, pToolSet.FullPath, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        if (File.Exists(newPath))
                        {
                            File.Delete(newPath);
                        }
                        return pToolSet.Export(newPath);
                    }
                    _toolSetManager.MessageManager.DoErrorMessage(CoreLoc.Translated.StrCanNotExportToSourceLocation);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, CoreLoc.Translated.StrErrorImportingToolSet);
            }

            return false;
        }

        /// <summary>
        /// Lets the user pick several toolset files. A file that already lives in the preference
        /// location is loaded where it is by a path relative to the configuration folder. Any other
        /// file is copied there, and if a file of that name exists the user can overwrite it, which
        /// removes the matching loaded toolset and deletes the old file; declining leaves that
        /// file, so copy and load are skipped.
        /// </summary>
        internal void ImportToolSet()
        {
            try
            {
                var filter = FileDialogFilter.Create(CoreLoc.Translated.StrFilterMirilixToolSet);
                var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                var fileDialog = DialogService.ShowOpenFile(CoreLoc.Translated.StrFeatureImport, desktopPath, filter, true);

                if (fileDialog.Result == BBDialogResult.OK)
                {
                    foreach (var oldPath in fileDialog.Paths)
                    {
                        // The target is built from the file name only, so two picked files with
                        // the same name from different folders aim at the same target.
                        var newPath = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, Path.GetFileName(oldPath));

                        if (Win32Util.ComparePaths(oldPath, newPath))
                        {
                            newPath = Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, oldPath);

                            ToolSetParams parms = new ToolSetParams();
                            AToolSetModel toolSet = AToolSetFileSource.CreateToolSet(_toolSetManager, null, newPath, parms);

                            toolSet.LoadFromFile(false, false, 250);
                            // AddToolSet(AToolSetModel) appends the toolset and re-applies the
                            // current search text to it alone.
                            AddToolSet(toolSet);
                        }
                        else
                        {
                            if (File.Exists(newPath))
                            {
                                var overWrite = new DialogQuestion();
                                overWrite.SetupQuestion(CoreLoc.Translated.StrOverwriteToolSet, CoreLoc.Translated.StrToolSetAlreadyExistsWouldYouLikeToOverwrite, DialogQuestion.DialogQuestionEnum.Yes_No);

                                if (overWrite.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                                {
                                    var toolSetModel = ToolSets.FirstOrDefault(ts => Win32Util.ComparePaths(ts.FullPath, newPath));
                                    // Removing the toolset from ToolSets fires the Remove branch
                                    // of the collection handler before its file is deleted.
                                    if (toolSetModel != null)
                                        ToolSets.Remove(toolSetModel);

                                    File.Delete(newPath);
                                }
                            }

                            if (!File.Exists(newPath))
                            {
                                File.Copy(oldPath, newPath);
                                newPath = Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, newPath);

                                ToolSetParams parms = new ToolSetParams();
                                AToolSetModel toolSet = AToolSetFileSource.CreateToolSet(_toolSetManager, null, newPath, parms);

                                toolSet.LoadFromFile(false, false, 250);
                                AddToolSet(toolSet);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, CoreLoc.Translated.StrErrorImportingToolSet);
            }
        }

        /// <summary>
        /// Copies an external toolset file into the configuration folder and loads it from there,
        /// returning AddToolSet's result. pSilent suppresses dialogs and error messages; in silent
        /// mode an existing file of the same name is not overwritten, a message is reported and
        /// false returned.
        /// </summary>
        public Boolean Import(String pPath, Boolean pSilent)
        {
            try
            {
                var newPath = Path.Combine(Revu.Application.ConfigurationPath, Path.GetFileName(pPath));
                var toolSetPath = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, Path.GetFileName(pPath));
                // A loaded toolset already pointing at the target name in the configuration
                // folder, or null.
                var existingToolSet = FindToolSetByPath(newPath);

                //Check to see if the toolset exists since we can't overwrite an active file.
                if (existingToolSet != null && Win32Util.ComparePaths(toolSetPath, pPath))
                {
                    // Refused when such a toolset is loaded and pPath is the copy of the file in
                    // the preference location.
                    if (!pSilent)
                    {
                        _toolSetManager.MessageManager.DoErrorMessage(CoreLoc.Translated.StrToolSetAlreadyLoaded);
                    }
                    return false;
                }
                else if (File.Exists(newPath))
                {
                    if (!pSilent)
                    {
                        DialogQuestion overWrite = new DialogQuestion();
                        overWrite.SetupQuestion(CoreLoc.Translated.StrOverwriteToolSet, CoreLoc.Translated.StrToolSetAlreadyExistsWouldYouLikeToOverwrite, DialogQuestion.DialogQuestionEnum.Yes_No);

                        // On Yes the loaded toolset is removed from the chest and the old file
                        // deleted, unless the old file is the source itself; on No nothing changes
                        // and false is returned.
                        if (overWrite.ShowDialog(Redline.Core.ParentWindow) == System.Windows.Forms.DialogResult.Yes)
                        {
                            if (existingToolSet != null)
                                RemoveToolChestViewToolSet(existingToolSet);

                            if (!Win32Util.ComparePaths(newPath, pPath))
                                File.Delete(newPath);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        PDFUtil.Report.Msg(String.Format(CoreLoc.Translated.StrDidNotLoadSetFileAlreadyExists, Path.GetFileName(newPath)));
                        return false;
                    }
                }

                // File.Copy without the overwrite flag throws when the target still exists; the
                // outer catch then reports the error and returns false.
                File.Copy(pPath, newPath);

                try
                {
                    //Stop malware if they have it in the auto load because Adobe can set it to read only if it's in
                    var DirsWeDontRateAsMalware = new List<String>();
                    DirsWeDontRateAsMalware.Add(_toolSetManager.GetStudioCacheBasePath()); //this is where Studio cache is
                    DirsWeDontRateAsMalware.Add(Path.GetTempPath());
                    DirsWeDontRateAsMalware.Add(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache));
                    DirsWeDontRateAsMalware.Add(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Mirilix");

                    // The source path is lower-cased and matched by prefix against the listed
                    // folders; only a read-only source found under one of them has the read-only
                    // flag of its copy cleared.
                    var fullPath = Path.GetFullPath(pPath).ToLower();
                    if (DirsWeDontRateAsMalware.Where(s => fullPath.StartsWith(s.ToLower())).Any() &&
                        (File.GetAttributes(pPath) & FileAttributes.ReadOnly) == (FileAttributes.ReadOnly))
                    {
                        //remove read only - so adobe doesn't reset the file
                        FileAttributes attrs = File.GetAttributes(newPath);
                        // OR followed by XOR clears the bit whatever its prior state:
                        // ReadOnly|Archive stays ReadOnly|Archive after OR and becomes Archive
                        // after XOR, while Archive alone gains ReadOnly and loses it again.
                        attrs = attrs | FileAttributes.ReadOnly;
                        attrs = attrs ^ FileAttributes.ReadOnly;
                        File.SetAttributes(newPath, attrs);
                    }
                }
                catch (Exception ex)
                {
                    // A failure while changing attributes is only logged; the import still goes on
                    // to load the copy.
                    PDFUtil.Report.Err(ex);
                }

                // pForceRelative is true, so a file in the configuration folder is stored by a
                // relative path.
                return AddToolSet(false, newPath, false, pSilent, false, true);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, CoreLoc.Translated.StrErrorImportingToolSet);
            }

            // Reached only after an exception: the specific error is already logged, and a generic
            // message is shown unless the import is silent.
            if (!pSilent)
            {
                _toolSetManager.MessageManager.DoErrorMessage(CoreLoc.Translated.StrErrorImportingToolSet);
            }

            return false;
        }

        /// <summary>
        /// Appends an already created toolset and re-applies the current search text to it; errors
        /// are reported and swallowed, so the caller gets no exception.
        /// </summary>
        internal void AddToolSet(AToolSetModel pToolSet)
        {
            try {
                _toolsets.Add(pToolSet);
                RefreshSearchFilter(pToolSet);
            } catch (Exception e) {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Creates a toolset from pPath, loads it and appends it, returning true. A path already
        /// loaded, Recents included, returns false without a message. On failure the error is
        /// reported, shown to the user unless pSilent, and false returned.
        /// </summary>
        public Boolean AddToolSet(Boolean pHidden, String pPath, Boolean pAsyncronous, Boolean pSilent, Boolean pAcrossAllProfiles, Boolean pForceRelative)
        {
            if (FindToolSetByPath(pPath) != null)
            {
                return false;
            }

            try
            {
                String newPath = pPath;
                
                try
                {
                    if (!Path.IsPathRooted(newPath))
                    {
                        newPath = Win32Util.GetFullPath(Revu.Application.ConfigurationPath, newPath);
                    }
                }
                catch { }

                // When pPath is rooted and its folder is the configuration folder itself, it is
                // passed through Win32Util.GetRelativePath against that folder; files in
                // subfolders or elsewhere keep their rooted path.
                if (pForceRelative)
                {
                    try
                    {
                        string parent = Path.GetDirectoryName(pPath);
                        if (Path.IsPathRooted(pPath) && Win32Util.ComparePaths(Revu.Application.ConfigurationPath, parent))
                        {
                            pPath = Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, pPath);
                        }
                    }
                    catch { }
                }
                
                // pHidden and pAcrossAllProfiles go into the creation parameters.
                ToolSetParams parms = new ToolSetParams { Hidden = pHidden, FromTopLevel = pAcrossAllProfiles };
                AToolSetModel toolSet = AToolSetFileSource.CreateToolSet(_toolSetManager, null, pPath, parms);
                toolSet.LoadFromFile(false, false, 0);
                _toolsets.Add(toolSet);
                // InTopLevel is set only after the add, so ToolsetAdded subscribers run before the
                // flag is set.
                if (pAcrossAllProfiles)
                {
                    toolSet.InTopLevel = pAcrossAllProfiles;
                }

                // Without an argument the current search text, if any, is re-applied to every
                // toolset, not just the new one.
                RefreshSearchFilter();
                LogAnalyticsToolsetLoaded(toolSet,false);
                return true;
            }
            catch (Exception ex)
            {
                if (!pSilent)
                {
                    _toolSetManager.MessageManager.DoErrorMessage(ex.Message + " " + CoreLoc.Translated.StrCouldNotLoadToolSet);
                }

                PDFUtil.Report.Err(ex, CoreLoc.Translated.StrErrorLoadingToolSet);
            }

            return false;
        }
        #endregion

        #region ToolSet Properties

        /// <summary>
        /// My Tools, Recents and toolsets not in the collection are ignored. For others, removal
        /// from _toolsets runs the collection handler's Remove branch, and then the toolbar entry
        /// removal and ToolsetRemoved run here as well.
        /// </summary>
        public void RemoveToolChestViewToolSet(AToolSetModel pToolset)
        {
            if (pToolset != null && !pToolset.IsMyTools && !pToolset.IsRecents && _toolsets.Contains(pToolset))
            {
                _toolsets.Remove(pToolset);

                if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolbarManagerRefactor])
                {
                    Revu.Application.ToolbarManager.RemoveItem(pToolset.KeyID);
                }

                DoToolsetRemoved(pToolset);
            }
        }

        /// <summary>
        /// Under the feature flag, adds the toolsets category on first use, then renames the
        /// toolbar item if one with the same KeyID exists, or creates one with the toolset's
        /// dropdown flyout. Calling it again for a known toolset only updates the item text.
        /// </summary>
        private void RegisterWithToolbarManager(AToolSetModel pToolset)
        {
            if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolbarManagerRefactor])
            {
                if (!_initializedCategory)
                {
                    Revu.Application.ToolbarManager.AddCategory(CATEGORY_TOOLSETS, CoreLoc.Translated.StrFeatureToolSets);
                    _initializedCategory = true;
                }

                if (Revu.Application.ToolbarManager.ItemExists(pToolset.KeyID))
                {
                    Revu.Application.ToolbarManager.UpdateItemText(pToolset.KeyID, pToolset.Title);
                    return;
                }

                Revu.Application.ToolbarManager.InitializeItem(CATEGORY_TOOLSETS, pToolset.ToolStripDropDownButtonFlyout, pToolset.KeyID, pToolset.Title);
            }
        }

        #endregion

        #region FilterToolSet
        /// <summary>
        /// Filters every toolset, or only pToolsetModel when one is given. If a tool was armed, the
        /// remembered radial number is reset to -1 and the default interaction restored without
        /// moving focus. Errors are reported and swallowed.
        /// </summary>
        internal void FilterToolSets(String pFilterText, AToolSetModel pToolsetModel = null)
        {
            try
            {
                if (pToolsetModel == null)
                {
                    foreach (AToolSetModel ts in _toolsets)
                    {
                        ts.Filter(pFilterText);
                    }
                }
                else
                {
                    pToolsetModel.Filter(pFilterText);
                }

                if (SelectedItem != null)
                {
                    _lastRadialNum = -1;
                    Redline.Core.InputManager.SetSkipFocusOnInteractionChange();
                    Redline.Core.InputManager.SetDefaultInteraction();
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }
        #endregion

        #region ImageSize

        /// <summary>
        /// A missing size element resets the size to 48; a non-numeric one makes Int32.Parse throw,
        /// which also skips the upload count, though column settings still load because they run
        /// after the catch. Assigning through ImageSize raises notifications and rebalances
        /// columns.
        /// </summary>
        public void LoadUserSettings(XElement pXel)
        {
            try
            {
                var elem = pXel.Element(IMAGE_SIZE_KEY);
                ImageSize = elem != null ? Int32.Parse(elem.Value) : DEFAULT_IMAGE_SIZE;

                elem = pXel.Element(UPLOAD_TO_CLOUD_COUNT_KEY);
                if (elem != null && Int32.TryParse(elem.Value, out var valueToUseForUploadToCloudCount))
                {
                    UploadToCloudCount = valueToUseForUploadToCloudCount;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            _columnManager.LoadUserSetting(pXel);
        }

        /// <summary>
        /// Writes the same element names that LoadUserSettings reads, then lets the column manager
        /// add its own settings.
        /// </summary>
        public void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString(IMAGE_SIZE_KEY, ImageSize.ToString());
            pXmlTextWriter.WriteElementString(UPLOAD_TO_CLOUD_COUNT_KEY, UploadToCloudCount.ToString());
            _columnManager.SaveUserSetting(pXmlTextWriter);
        }



        #endregion

        #region AnnotationEventHandler

        /// <summary>
        /// Checked by the update, batch and reorder paths before they ask AddItem to create a
        /// Recents item.
        /// </summary>
        private bool AnnotationIsAllowedInRecents(Annotation primaryAnnotation)
        {
            //Don't allow measure counts and legends
            return !(primaryAnnotation is AnnotationMeasureCount || MarkupLegend.IsMarkupLegend(primaryAnnotation));
        }

        /// <summary>
        /// Copies changes from a page annotation into the stored item that the current temp
        /// annotation came from. Runs only when a tool is armed, the temp annotation is one of the
        /// chest's stored copies and pAnnotationMarkup is not; the lookup uses the temp
        /// annotation's NameID, and offsets and dirty state are left alone.
        /// </summary>
        public void UpdateItemFromTempAnnotation(AnnotationMarkup pAnnotationMarkup)
        {
            if (SelectedItem != null && Redline.Core.TempAnnotation != null && IsToolChestAnnotation(Redline.Core.TempAnnotation) && pAnnotationMarkup != null && !IsToolChestAnnotation(pAnnotationMarkup)) // ignores if the annotation is also in model
            {
                UpdateItem(pAnnotationMarkup, false, Redline.Core.TempAnnotation.NameID);
            }
        }

        /// <summary>
        /// Updates the toolset item from an annotation... 
        /// </summary>
        /// <param name="pAnnotation">The annotation we want to sync with</param>
        private void SyncToolChestItemWithAnnotation(Annotation pAnnotation)
        {
            try
            {
                var batchManager = Redline.Core.BatchAnnotationManager;
                // An annotation not registered to a loaded toolset gives null here and nothing is
                // synced.
                AToolSetModel toolSetModel = FindToolSet(pAnnotation);
                //If there is an active batch operation then the BatchAnnotationManager_OnEndBatch should fire for syncronization
                if (pAnnotation != null && !_updating && toolSetModel != null &&  toolSetModel.IsLoaded )
                {
                    try
                    {
                        // Raised around UpdateItem so that update events fired while the stored
                        // copy changes are ignored by this class; the finally restores it even if
                        // UpdateItem throws.
                        _updating = true;
                        AToolSetItemModel tsim= UpdateItem(pAnnotation);
                        if (tsim?.Sequence != null)
                        {
                            // A sequence item drops its cached display copy and rebuilds its temp
                            // annotation from the updated item.
                            tsim.Sequence.ClearDisplayCopyItem();
                            tsim.Sequence.UpdateTempAnnotation(); 
                        }
                    }
                    finally
                    {
                        _updating = false;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Recomputes where each group member sits inside the group and writes that into the stored
        /// copy entries. Ungrouped annotations and non-markups are ignored. In a temp document only
        /// a valid Cloud9 free text with its friend, a group of exactly two, is handled, through
        /// the normalized Cloud9 offsets; other temp groups are left as they are.
        /// </summary>
        private void UpdateOffsets(Annotation pAnnotation)
        {
            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup != null)
            {
                AnnotationMarkup primary = null;
                if (markup.IsGroupedParent)
                {
                    primary = markup;
                }
                else if (markup.IsGroupedChild)
                {
                    primary = markup.GroupParent as AnnotationMarkup;
                }

                if (primary != null)
                {
                    List<Annotation> group = primary.GetGroup();

                    if (pAnnotation.Document.IsTemp)
                    {
                        //CROSSPAGE NOTE: the crop is the same for auxiliary copyItems, so we don't need to run this code.
                        AnnotationFreeText freeTextPrimary = primary as AnnotationFreeText;
                        if (freeTextPrimary != null && freeTextPrimary.Cloud9Friend != null && freeTextPrimary.IsValidCloud9() && group.Count == 2)
                        {
                            lock (_lookupSyncRoot)
                            {
                                foreach (Annotation annotation in group)
                                {
                                    ToolSetItemLookupTable.Item item;
                                    if (_lookupTable.TryGetValueByNameID(annotation.NameID, out item))
                                    {
                                        item.CopyItemItem.UpdateNormalizedCloud9Offsets(annotation);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        lock (_lookupSyncRoot)
                        {
                            // One crop for the whole group gives every member's offset the same
                            // origin.
                            BBRectangleF _crop = Annotation.FindBoundingBoxControlPoints(group);
                            foreach (Annotation annotation in group)
                            {
                                ToolSetItemLookupTable.Item item;
                                if (_lookupTable.TryGetValueByNameID(annotation.NameID, out item))
                                {
                                    item.CopyItemItem.UpdateOffset(annotation, _crop);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the entry under pNameID when given, otherwise under the annotation's own NameID,
        /// copies the annotation into it, then does the same for each direct group child with an
        /// entry. With pRefresh it also recomputes offsets, refreshes details and marks the toolset
        /// dirty; the updated event fires either way. Returns the item, or null when nothing is
        /// registered under the key.
        /// </summary>
        internal AToolSetItemModel UpdateItem(Annotation pAnnotation, Boolean pRefresh = true, String pNameID = "")
        {
            lock (_lookupSyncRoot)
            {
                String key = String.IsNullOrEmpty(pNameID) ? pAnnotation.NameID : pNameID;
                ToolSetItemLookupTable.Item item;
                if (_lookupTable.TryGetValueByNameID(key, out item))
                {
                    // The item's own entry is updated before its children, so children are synced
                    // against the new state of the primary.
                    item.CopyItemItem.UpdateItem(pAnnotation);

                    //We need to also update grouped children, because the child should be synced across the primary it's copied from.
                    AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
                    if (markup != null)
                    {
                        foreach (AnnotationMarkup child in markup.GetGroupChildren())
                        {
                            ToolSetItemLookupTable.Item childItem;
                            if (_lookupTable.TryGetValueByNameID(child.NameID, out childItem))
                            {
                                childItem.CopyItemItem.UpdateItem(child);
                            }
                        }
                    }
                    
                    if (pRefresh)
                    {
                        UpdateOffsets(pAnnotation);
                        item.ToolSetItem.RefreshDetail();
                        item.ToolSetItem.ToolSetModel.SetDirty();
                    }

                    item.ToolSetItem.ToolSetModel.DoToolChestItemUpdated(item.ToolSetItem);

                    return item.ToolSetItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Ignored while a batch is queued, for null input, or while this class is already
        /// updating; the end-of-batch handler covers batched edits. Replies that are not grouped
        /// children, text markups and markups flagged to stay out of the chest are dropped. An
        /// unknown, non-temp, allowed annotation is first added to Recents; then, with _updating
        /// cleared, the normal sync updates whatever item is registered for it.
        /// </summary>
        private void Documents_OnAnnotationUpdate(Annotation pAnnotation)
        {
            try
            {
                if (!Redline.Core.BatchAnnotationManager.AnyQueing && pAnnotation != null && !_updating)
                {
                    try
                    {
                        AnnotationMarkup markupAnnot = pAnnotation as AnnotationMarkup;
                        if (markupAnnot == null)
                        {
                            return;
                        }

                        if (markupAnnot.InReplyTo != null && !markupAnnot.IsGroupedChild)
                        {
                            return;
                        }
                        if (markupAnnot.IsTextMarkup || markupAnnot.SuppressAddingToToolchest)
                        {
                            return;
                        }

                        // Set just before the add so that events raised by AddItem are ignored;
                        // the finally clears it on every exit from the inner try.
                        _updating = true;

                        ToolSetItemLookupTable.Item item;
                        if (!_lookupTable.TryGetValueByNameID(pAnnotation.NameID, out item) && !pAnnotation.Document.IsTemp && AnnotationIsAllowedInRecents(pAnnotation))
                        {
                            AddItem(pAnnotation);
                        }
                    }
                    finally
                    {
                        _updating = false;
                    }

                    // Runs after the finally has cleared _updating, otherwise the sync would see
                    // the guard and skip.
                    SyncToolChestItemWithAnnotation(pAnnotation);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Processes a finished batch in one pass; silent and remote-loading batches are ignored.
        /// Events are expanded to include all group children. Replies outside a group, text
        /// markups, groups whose parent already carries a tool chest feature, deleted-sequence free
        /// texts, deletes and parent updates are skipped. Adds create a Recents item once per
        /// group, updates refresh an existing item or add one when missing, and offsets and
        /// refreshes are deferred to a second loop after all groups are complete.
        /// </summary>
        private void BatchAnnotationManager_OnEndBatch(List<Mirilix.Framework.Support.Annotations.BatchAnnotationManager.AnnEventItem> pAnnots, String pText, Boolean pSilent, Boolean pCancelled, Boolean pRemoteLoading)
        {
            if (pSilent || pRemoteLoading)
            {
                return;
            }

            // Held for the whole batch, so update events raised by the adds and updates below are
            // ignored; cleared in the finally.
            _updating = true;
            try
            {
                // Group parents already handled in this batch, so an added group of five members
                // yields one Recents item rather than five.
                List<Annotation> primaryAnnotationUpdated = new List<Annotation>();
                // Items to refresh afterwards, each paired with its group parent, or null when
                // ungrouped, for offset recalculation.
                var itemsUpdated = new Dictionary<AToolSetItemModel, Annotation>();

                foreach (BatchAnnotationManager.AnnEventItem annEvent in BatchAnnotationManager.GetAnnEventItemsWithAllGroupChildern(pAnnots))
                {
                    AnnotationMarkup currAnnotation = annEvent.Annotation as AnnotationMarkup;

                    if (currAnnotation != null)
                    {
                        if (currAnnotation.InReplyTo != null && !currAnnotation.IsGrouped)
                        {
                            continue;
                        }

                        if (currAnnotation.IsTextMarkup)
                        {
                            continue;
                        }
                        var allowedInRecents = AnnotationIsAllowedInRecents(currAnnotation);

                        //First null check to handle no group
                        Annotation primaryAnn = null;
                        if (currAnnotation.IsGroupedParent)
                        {
                            primaryAnn = currAnnotation;
                        }
                        else if (currAnnotation.IsGroupedChild)
                        {
                            primaryAnn = currAnnotation.GroupParent;
                        }
                        //Second null check to handle case of legend.
                        if (primaryAnn is AnnotationMarkup && ((AnnotationMarkup)primaryAnn).HasToolchestFeature)
                        {
                            continue;
                        }

                        AnnotationFreeText freeText = currAnnotation as AnnotationFreeText;
                        if (freeText?.IsDeletedSequence == true)
                        {
                            continue;
                        }

                        switch (annEvent.ItemType)
                        {
                            case BatchAnnotationManager.AnnEventEnum.Delete:
                                continue;
                            case BatchAnnotationManager.AnnEventEnum.UpdateParent:
                                continue;
                            case BatchAnnotationManager.AnnEventEnum.Add:
                                // For a grouped child AddItem switches to AddGroupItem on the
                                // parent, so the first member reached builds the item for the
                                // whole group and later members are skipped by the check above.
                                if (allowedInRecents)
                                {
                                    if (primaryAnn != null)
                                    {
                                        if (primaryAnnotationUpdated.Contains(primaryAnn))
                                        {
                                            continue;
                                        }
                                        primaryAnnotationUpdated.Add(primaryAnn);
                                    }

                                    AddItem(annEvent.Annotation, false);
                                }
                                continue;
                            case BatchAnnotationManager.AnnEventEnum.Update:
                                //Update this item to the Tool Chest if it exists otherwise add it.
                                if (primaryAnn == null || !primaryAnnotationUpdated.Contains(primaryAnn))
                                {
                                    // Without refresh, UpdateItem returns null when nothing is
                                    // registered for this annotation; an allowed one is then added
                                    // instead and its parent recorded. While updates keep
                                    // matching, the parent is not recorded, so each group member
                                    // is updated on its own.
                                    AToolSetItemModel itemModel = UpdateItem(annEvent.Annotation, false);
                                    if (itemModel == null && allowedInRecents)
                                    {
                                        if (primaryAnn != null && !primaryAnnotationUpdated.Contains(primaryAnn))
                                        {
                                            primaryAnnotationUpdated.Add(primaryAnn);
                                        }
                                        
                                        itemModel = AddItem(annEvent.Annotation, false);
                                    }

                                    // An item keeps the first parent seen for it, so it is
                                    // refreshed once however many of its members changed.
                                    if (itemModel != null && !itemsUpdated.ContainsKey(itemModel))
                                    {
                                        itemsUpdated.Add(itemModel, primaryAnn);
                                    }

                                    if (itemModel?.Sequence != null)
                                    {
                                        itemModel.Sequence.ClearDisplayCopyItem();
                                        itemModel.Sequence.UpdateTempAnnotation();
                                    }
                                }

                                continue;
                        }
                    }
                }

                //Moved so that we only update the offset and data after the group is fixed.
                foreach (AToolSetItemModel item in itemsUpdated.Keys)
                {
                    // Offsets are recomputed from the parent only for grouped items; every
                    // collected item is then refreshed and marked dirty.
                    Annotation annotation = itemsUpdated[item];
                    if (annotation != null)
                    {
                        UpdateOffsets(annotation);
                    }

                    item.Refresh(true);
                    item.SetDirty();
                }
            }
            finally
            {
                _updating = false;
            }
        }

        #endregion

        #region Updatting ToolSetCopyItemModels

        /// <summary>
        /// Switching toolsets clears the selection of the one being left. The new toolset's current
        /// selection is then applied: any selected items are processed and may arm the tool, while
        /// an empty selection drops a running add-item interaction. OnSelectionChanged fires in
        /// every case.
        /// </summary>
        public void SetActiveToolSet(AToolSetModel pToolSet)
        {
            if (_activeToolSet != pToolSet)
            {
                _activeToolSet?.ClearSelection();
                _activeToolSet = pToolSet;
            }

            if (SelectedItems?.Count > 0)
            {
                List<AToolSetItemModel> items = new List<AToolSetItemModel>();
                foreach (Object item in SelectedItems)
                {
                    items.Add((AToolSetItemModel) item);
                }

                ProcessSelectedItem(true, items);
            }
            else if (InputManager.CurrentInteraction is AddToolSetItem)
            {
                InputManager.SetDefaultInteraction();
            }

            OnSelectionChanged?.Invoke(_activeToolSet);
        }
        

        /// <summary>
        /// Handles one selected item and several differently; zero items does nothing. One item is
        /// armed only when an active document allows comments, accepts the item and is not a Mip
        /// document; otherwise its annotations just become the temp annotations shown by the
        /// properties tab. Several items switch to multi-select and use the annotations of every
        /// supported, entitled item. Each branch ends by refreshing the properties dock tab.
        /// </summary>
        private void ProcessSelectedItem(Boolean pSetInteractiveMode, List<AToolSetItemModel> pSelectedItems)
        {
            Document doc = Redline.Core.ActiveDocument;
            Boolean isMip = doc?.IsMipDocument ?? false;

            if (pSelectedItems?.Count == 1)
            {
                var selectedItem = pSelectedItems[0];

                var allowedOnDocument = AddToolSetItem.ToolChestItemIsAllowedOnDocument(doc, selectedItem);

                if ((doc == null || !doc.DocSecurityFlags.CanComment || !allowedOnDocument) || isMip)
                {
                    pSetInteractiveMode = false;
                }

                if (pSetInteractiveMode)
                {
                    SetInteractiveMode(selectedItem);

                    DockTabProperties d = Redline.Core.DockTabs["Properties"] as DockTabProperties;
                    d.RefreshDisplay();
                    d.LightRefresh();
                }
                else
                {
                    // A Cloud9 item hands over its own annotation list; any other supported item
                    // hands over a new list with the same annotations. An unsupported or
                    // unentitled item clears the temp annotation.
                    if (selectedItem != null && selectedItem.IsSupportedVersion && selectedItem.IsEntitled)
                    {
                        if (selectedItem.IsCloud9)
                        {
                            Redline.Core.TempAnnotations = selectedItem.Annotations;
                        }
                        else
                        {
                            Redline.Core.TempAnnotations = new System.Collections.Generic.List<Annotation>(selectedItem.Annotations);
                        }
                    }
                    else
                    {
                        Redline.Core.TempAnnotation = null;
                    }

                    // An item that cannot be placed on this document also ends a running add-item
                    // interaction.
                    if (!allowedOnDocument && InputManager.CurrentInteraction.Key == "AddToolSetItem")
                    {
                        InputManager.SetDefaultInteraction();
                    }
                    DockTabProperties d = Redline.Core.DockTabs["Properties"] as DockTabProperties;
                    d.RefreshDisplay();
                    d.LightRefresh();
                }
            }
            else if (pSelectedItems?.Count > 1)
            {
                // Focus stays where it is while the interaction switches to multi-select.
                InputManager.SetSkipFocusOnInteractionChange();
                InputManager.SetCurrentInteraction("ToolSetMultiSelect");

                List<Annotation> annotations = new List<Annotation>();
                foreach (AToolSetItemModel itemModel in pSelectedItems)
                {
                    if (itemModel != null && itemModel.IsSupportedVersion && itemModel.IsEntitled)
                    {
                        annotations.AddRange(itemModel.Annotations);
                    }
                }

                // If no selected item was usable the temp annotation is cleared rather than left
                // from an earlier selection.
                if (annotations.Count > 0)
                {
                    Redline.Core.TempAnnotations = annotations;
                }
                else
                {
                    Redline.Core.TempAnnotation = null;
                }

                DockTabProperties d = Redline.Core.DockTabs["Properties"] as DockTabProperties;
                d.RefreshDisplay();
                d.LightRefresh();
            }
        }

        /// <summary>
        /// Arms the selected item. An addInstance item switches to the add-item interaction; any
        /// other item switches to the add interaction matching its primary annotation. Ink, count
        /// and BB image items have fixed interactions, others are looked up through the defaults
        /// manager. A null, unsupported or unentitled item instead ends a running add-item or count
        /// interaction.
        /// </summary>
        private void SetInteractiveMode(AToolSetItemModel pSelectedItem)
        {
            InputManager manager = Redline.Core.InputManager;
            AToolSetItemModel item = pSelectedItem;

            // Set before any switch below, so changing interaction does not move keyboard focus.
            manager.SetSkipFocusOnInteractionChange();
            if (item != null && item.IsSupportedVersion && item.IsEntitled)
            {
                if (!AddToolSetItem.ToolChestItemIsAllowedOnDocument(Redline.Core.ActiveDocument, item))
                {
                    return;
                }
                // A group whose nesting has empty end nodes has its temp group and reply structure
                // rebuilt before it is used.
                if (ToolChestItemGroupStructureNeedsRebuild(item))
                {
                    AnnotationMarkup.ResolveTempGroupAndReplyStructure(item.Annotations);
                }

                if (item.DisplayMode == ToolChestItemDisplayMode.addInstance)
                {
                    manager.SetCurrentInteraction("AddToolSetItem");
                }
                else
                {
                    //We need this here because this triggers the new input mode to init so we have to do the default annotation setup here
                    _propertiesJustSelected = true;
                    Annotation tempAnnotation = item.PrimaryAnnotation;
                    // Matches the full runtime type name, so a subclass of these annotation types
                    // falls through to the defaults lookup.
                    switch (tempAnnotation.GetType().ToString())
                    {
                        case "DradeZa.Annotations.AnnotationInk":
                            var ink = tempAnnotation as AnnotationInk;
                            var shiftHeld = false;
                            if (ink.Highlight)
                            {
                                // If that ink mode is already current it is reset now and
                                // re-initialized after the switch, so the new item's settings
                                // replace the ones in use.
                                if (manager.CurrentInteraction.Key == "AddInkHighlight") // Reset to spawn defaults
                                {
                                    shiftHeld = true;
                                    manager.CurrentInteraction.Reset();
                                }
                                manager.SetCurrentInteraction("AddInkHighlight");
                            }
                            else
                            {
                                if (manager.CurrentInteraction.Key == "AddInk") // Reset to spawn defaults
                                {
                                    shiftHeld = true;
                                    manager.CurrentInteraction.Reset();
                                }
                                manager.SetCurrentInteraction("AddInk");
                            }

                            if (shiftHeld)
                            {
                                manager.CurrentInteraction.Init();
                            }
                            break;
                        case "DradeZa.Annotations.AnnotationMeasureCount":
                            // Enables shape count tool to activate appropriately when deploying a similar shape. 
                            if (manager.CurrentInteraction.Key == "Measure.Count")
                            {
                                // Reset first when the count interaction is already current, so
                                // setting it again starts from the new item.
                                manager.CurrentInteraction.Reset();
                            }

                            manager.SetCurrentInteraction("Measure.Count");
                            break;
                        case "DradeZa.Annotations.AnnotationBBImage":
                            manager.SetCurrentInteraction("AddImageFromCopy");
                            break;
                        default:
                            String key = Revu.Application.DefaultsManager.LookupInteractionModeFromAnnotation(tempAnnotation);
                            // A Cloud9 cloud maps to the Cloud9 callout interaction instead.
                            if (key == "AddCloud9Cloud")
                            {
                                key = "AddCloud9Callout";
                            }
                            manager.SetCurrentInteraction(key);
                            break;
                    }

                    // After arming a properties item the active document's current annotation is
                    // deselected.
                    DocumentContext context = Redline.Core.ActiveDocumentContext;
                    if (context != null && context.ActiveAnnotation != null)
                    {
                        context.ActiveAnnotation = null;
                    }
                }

                // Cleared once the switch is done, so IsPropertiesMode reports the flag only for
                // the duration of the switch above.
                _propertiesJustSelected = false;
            }
            else
            {
                if (manager.CurrentInteraction.Key == "AddToolSetItem")
                {
                    manager.SetDefaultInteraction();
                }
                else if (manager.CurrentInteraction.Key == "Measure.Count")
                {
                    manager.SetDefaultInteraction();
                }
            }
        }

        /// <summary>
        /// Looks at the passed in item model and determines if a rebuild is needed
        /// </summary>
        /// <returns></returns>
        private Boolean ToolChestItemGroupStructureNeedsRebuild(AToolSetItemModel pToolSetItem)
        {
            if (!pToolSetItem.IsGroup)
            {
                return false;
            }

            // True only for a group whose primary markup has a nesting structure reporting empty
            // end nodes; a missing nesting or a non-markup primary yields null, which counts as
            // false.
            bool? nestingNeedsToRebuild = (pToolSetItem.PrimaryAnnotation as AnnotationMarkup)?
                .GroupNesting?.HasEmptyEndNodes;
            if (nestingNeedsToRebuild == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True while a properties item is being armed, or while the current interaction is the
        /// free-text mode of the selected item.
        /// </summary>
        public Boolean IsPropertiesMode
        {
            get { return _propertiesJustSelected || IsFreeTextSticky(); }
        }

        /// <summary>
        /// Decides whether the current interaction belongs to the selected free-text item. It needs
        /// the typewriter mode, a typewriter content edit, or sticky interaction; a selected item
        /// not in addInstance mode whose primary is a free text; and then either a content edit or
        /// a current key matching the item's free-text type, for example a callout item while the
        /// key is AddCallout.
        /// </summary>
        private Boolean IsFreeTextSticky()
        {
            String currentKey = InputManager.CurrentInteraction.Key;
            Boolean isFreeText = false;
            switch (currentKey)
            {
                case "AddTypewriter":
                    isFreeText = true;
                    break;

                case "EditFreeTextContent":
                    AnnotationFreeText freeText = InputManager.CurrentInputAnnotation as AnnotationFreeText;
                    if (freeText != null && freeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter)
                    {
                        isFreeText = true;
                    }
                    break;
            }

            // Neither a typewriter-related mode nor sticky interaction means the tool is not
            // sticky.
            if (isFreeText == false && InputManager.StickyInterractionMode == false)
            {
                return false;
            }

            AToolSetItemModel item = SelectedItem;
            if (item == null)
            {
                return false;
            }

            if (item.DisplayMode == ToolChestItemDisplayMode.addInstance)
            {
                return false;
            }

            AnnotationFreeText itemFreeText = item.PrimaryAnnotation as AnnotationFreeText;
            if (itemFreeText == null)
            {
                return false;
            }

            // Any content edit that gets this far counts, without comparing the free-text type.
            if (currentKey == "EditFreeTextContent")
            {
                return true;
            }

            String freeTextKey = null;
            // None and unknown types map to the plain free-text mode.
            switch (itemFreeText.FreeTextType)
            {
                case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
                    freeTextKey = "AddCallout";
                    break;
                case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter:
                    freeTextKey = "AddTypewriter";
                    break;
                case AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag:
                    freeTextKey = "AddFlag";
                    break;
                case AnnotationFreeText.FreeTextTypeEnu.None:
                default:
                    freeTextKey = "AddFreeText";
                    break;
            }

            return currentKey == freeTextKey;
        }

        /// <summary>
        /// Adds a page annotation to Recents and returns its item, or null. Needs a visible Recents
        /// toolset and a non-temp markup. An annotation registered in addInstance mode is not added
        /// again, and markups with a tool chest feature are refused. Grouped annotations go to
        /// AddGroupItem on the group parent; others become a single-annotation copy keyed by the
        /// annotation's NameID. Exceptions are reported and give null.
        /// </summary>
        private AToolSetItemModel AddItem(Annotation pAnnotation, Boolean pRefresh = true)
        {
            AToolSetModel tsRecents = _toolsets.FirstOrDefault(ts => ts.IsRecents);
            
            try
            {
                if (tsRecents != null && tsRecents.ShowToolSet 
                    && pAnnotation != null && !pAnnotation.Document.IsTemp 
                    && pAnnotation is AnnotationMarkup)
                {
                    lock (_lookupSyncRoot)
                    {
                        //See if the item was already added because of an EventBatchManager
                        ToolSetItemLookupTable.Item tableItem = null;
                        // Only an addInstance registration stops the add; an existing entry in any
                        // other mode does not.
                        if (_lookupTable.TryGetValueByNameID(pAnnotation.NameID, out tableItem))
                        {
                            if (tableItem.ToolSetItem.DisplayMode == ToolChestItemDisplayMode.addInstance)
                            {
                                return null;
                            }
                        }

                        //Stop a circular bug with the toolchest having to update the recent model which updates the toolchest items
                        //will send events back with grouped annotations of add/update
                        if (pAnnotation is AnnotationMarkup && ((AnnotationMarkup) pAnnotation).HasToolchestFeature)
                        {
                            return null;
                        }

                        AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
                        if (markup.IsGroupedChild)
                        {
                            return AddGroupItem(markup.GroupParent, pRefresh);
                        }
                        else if (markup.IsGroupedParent)
                        {
                            return AddGroupItem(markup, pRefresh);
                        }

                        var crop = Annotation.FindBoundingBoxControlPoints(new List<Annotation>() {pAnnotation});
                        BBCopyItem copyItem = new BBCopyItem(tsRecents.Context);
                        copyItem.AddItem(pAnnotation, crop);
                        copyItem.SortAnnotations();
                        // The item is created and registered under the page annotation's NameID,
                        // so later updates from that annotation find it in the table.
                        AToolSetItemModel toolSetModel = tsRecents.CreateToolSetItemModel(copyItem, pAnnotation.NameID);

                        if (tsRecents.AddItem(toolSetModel))
                        {
                            // Registered only when Recents accepted the item; the item is returned
                            // either way.
                            _lookupTable.RegisterItems(toolSetModel, pAnnotation.NameID);
                        }

                        return toolSetModel;
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            return null;
        }

        /// <summary>
        /// Builds one Recents item from a whole group. Refused when any member is a text markup or
        /// already has a tool chest feature. The members' old lookup entries are removed first, so
        /// only the new group item answers for them. While a batch is queued nothing is built and
        /// null is returned; the end-of-batch handler adds the group then.
        /// </summary>
        private AToolSetItemModel AddGroupItem(Annotation pPrimary, Boolean pRefresh)
        {
            AToolSetModel tsRecents = _toolsets.FirstOrDefault(ts => ts.IsRecents);
            if (tsRecents != null && tsRecents.ShowToolSet && pPrimary != null && !pPrimary.Document.IsTemp && pPrimary is AnnotationMarkup)
            {
                List<Annotation> group = pPrimary.GetGroup();
                foreach (Annotation annot in group)
                {
                    AnnotationMarkup markup = annot as AnnotationMarkup;
                    if (markup != null)
                    {
                        if (markup.IsTextMarkup || markup.HasToolchestFeature) //prevents it from adding the same grouped item multiple times.
                        {
                            return null;
                        }
                    }
                }

                lock (_lookupSyncRoot)
                {
                    //We need to rip out pre-existing children of the primary so we only add the primary down below
                    RipOutAnnotationFromLookupTable(group, true);

                    //Disable toolchest updating during batch operations.
                    if (Redline.Core.BatchAnnotationManager.AnyQueing == false)
                    {

                        var crop = Annotation.FindBoundingBoxControlPoints(group);
                        BBCopyItem copyItem = new BBCopyItem(null);
                        String[] keys = new String[group.Count];


                        // Each member's NameID becomes one of the item's lookup keys, in group
                        // order.
                        for (Int32 i = 0; i < group.Count; i++)
                        {
                            Annotation annot = group[i];
                            keys[i] = annot.NameID;
                            copyItem.AddItem(annot, crop);
                        }

                        var toolSetModel = tsRecents.CreateToolSetItemModel(copyItem, pPrimary.NameID);
                        var mustRegisterToLookupTable = true;
                        // An accepted item is registered under every member NameID before
                        // SortAnnotations changes the copy item's indexes; a declined item is
                        // still returned and announced, and is registered afterwards through the
                        // default RegisterItems.
                        if (tsRecents.AddItem(toolSetModel))
                        {
                            mustRegisterToLookupTable = false;
                            _lookupTable.RegisterItems(toolSetModel, keys);
                        }

                        copyItem.SortAnnotations(); 
                        toolSetModel.ToolSetModel.DoToolChestItemAdded(toolSetModel);

                        // If we have a shallow copy we register the lookup table prior to modifying the copyItem indexes so the TC sorts correctly.
                        if (mustRegisterToLookupTable)
                        {
                            _lookupTable.RegisterItems(toolSetModel);
                        }
                        return toolSetModel;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Adds a newly created page annotation to Recents, unless Recents is missing or hidden, a
        /// batch is queued, or the annotation is temp, an ungrouped reply or a text markup. Off the
        /// main thread AddItem is run there through the invoker's Invoke, which waits until it has
        /// finished.
        /// </summary>
        private void Documents_OnAnnotationAdd(Annotation pAnnotation)
        {
            AToolSetModel tsRecents = _toolsets.FirstOrDefault(ts => ts.IsRecents);
            if (tsRecents == null || !tsRecents.ShowToolSet)
            {
                return;
            }

            AnnotationMarkup markupAnnot = pAnnotation as AnnotationMarkup;
            if (Redline.Core.BatchAnnotationManager.AnyQueing || 
                markupAnnot == null || 
                markupAnnot.Document.IsTemp || 
                (markupAnnot.InReplyTo != null && !markupAnnot.IsGrouped) || 
                markupAnnot.IsTextMarkup)
            {
                return;
            }

            var mainThreadMarshaller = Redline.Core.GetInvoker();

            if(mainThreadMarshaller.InvokeRequired)
                mainThreadMarshaller.Invoke(new AddItemHandler(AddItem), pAnnotation, true);
            else
                AddItem(pAnnotation);
        }

        private void Documents_OnAnnotationGroup(Annotation pAnnotation)
        {
            var tsRecents = _toolsets.FirstOrDefault(ts => ts.IsRecents);
            if (tsRecents != null && tsRecents.ShowToolSet)
            {
                // The grouped parent becomes a single Recents item covering all members.
                AddGroupItem(pAnnotation, true);
            }
        }

        private void Documents_OnAnnotationUngroup(List<Annotation> pAnnotations)
        {
            var tsRecents = _toolsets.FirstOrDefault(ts => ts.IsRecents);
            if (tsRecents != null && tsRecents.ShowToolSet)
            {
                // Ungrouping removes the members' entries with the delete flag, so the old group
                // item no longer answers for them.
                RipOutAnnotationFromLookupTable(pAnnotations, true);
            }
        }

        /// <summary>
        /// On a z-order change the group, or the single annotation, is looked up by its parent's
        /// NameID. Each member's copy entry takes its new index from GetIndex and the item
        /// refreshes; an unregistered but allowed annotation is added to Recents instead, with
        /// AddItem taking the same lock again on this thread.
        /// </summary>
        private void Documents_OnAnnotationUpdateOrder(Int32 pTargetPos, Annotation pAnnotation)
        {
            var primary = pAnnotation as AnnotationMarkup;
            if (primary != null)
            {
                AnnotationMarkup pAnn = null;
                //Null Check on get parent 
                if (primary.IsGroupedParent)
                {
                    pAnn = primary;
                }
                else if (primary.IsGroupedChild)
                {
                    pAnn = primary.GroupParent as AnnotationMarkup;
                }
                else
                {
                    pAnn = primary;
                }
                //Have to account for if a group is selected firstly.
                if (pAnn != null)
                {
                    lock (_lookupSyncRoot)
                    {
                        ToolSetItemLookupTable.Item item;
                        if (_lookupTable.TryGetValueByNameID(pAnn.NameID, out item))
                        {
                            // The item is kept before the loop, because the loop reuses the same
                            // variable for each member's entry.
                            AToolSetItemModel itemModel = item.ToolSetItem;

                            //Iterate on the children..
                            foreach (Annotation annot in pAnn.GetGroup())
                            {
                                if (_lookupTable.TryGetValueByNameID(annot.NameID, out item))
                                {
                                    item.CopyItemItem.Index = annot.GetIndex();
                                }
                            }

                            itemModel.Refresh(true);
                        }
                        else if (AnnotationIsAllowedInRecents(pAnn))
                        {
                            AddItem(pAnn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes each annotation's entry in turn; a null list is ignored.
        /// </summary>
        internal void RipOutAnnotationFromLookupTable(List<Annotation> pAnnotations, Boolean pDeleteItem)
        {
            if (pAnnotations != null)
            {
                foreach (Annotation pAnnotation in pAnnotations)
                {
                    RipOutAnnotationFromLookupTable(pAnnotation, pDeleteItem);
                }
            }
        }

        /// <summary>
        /// pDeleteItem is passed straight to the table's Remove, under the lookup lock.
        /// </summary>
        internal void RipOutAnnotationFromLookupTable(Annotation pAnnotation, Boolean pDeleteItem)
        {
            lock (_lookupSyncRoot)
            {
                _lookupTable.Remove(pAnnotation, pDeleteItem);
            }
        }

        /// <summary>
        /// The toolset registers its own items into the shared table while the lock is held.
        /// </summary>
        internal void RegisterItems(AToolSetModel pToolSetModel)
        {
            lock (_lookupSyncRoot)
            {
                pToolSetModel.RegisterItems(_lookupTable);
            }
        }

        internal void RegisterItem(AToolSetItemModel pToolSetItem)
        {
            lock (_lookupSyncRoot)
            {
                _lookupTable.RegisterItems(pToolSetItem);
            }
        }

        #endregion

        #region ToolSetItemChanges

        /// <summary>
        /// Needs the toolset lock. A single BRX stamp, with the color processing feature enabled,
        /// goes through the color processing dialog and is rebuilt with a display refresh on OK.
        /// Any other content goes through the multi-annotation color dialog, and OK marks the
        /// toolset dirty.
        /// </summary>
        public void ChangeColors(AToolSetItemModel pToolSetItem)
        {
            if (pToolSetItem != null)
            {
                AToolSetModel toolSetModel = pToolSetItem.ToolSetModel;
                if (!toolSetModel.AskForLock())
                {
                    return;
                }
                List<Annotation> annotations = pToolSetItem.Annotations;
                if (annotations != null)
                {
                    if (annotations.Count == 1 && (annotations[0] as AnnotationBRXStamp) != null && UtilitiesFactory.Worker.GetEntitlementService().IsFeatureEnabled("ContentManagmenet.ColorProcessing"))
                    {
                        AnnotationBRXStamp annotation = annotations[0] as AnnotationBRXStamp;
                        if (annotation != null)
                        {
                           DialogColorProcessing2 dialog = new DialogColorProcessing2();
                           if (dialog.Init(annotation))
                           {
                               var result = dialog.ShowDialog(Revu.Application.ParentWindow);
                               if (result == System.Windows.Forms.DialogResult.OK)
                               {
                                   annotation.Rebuild(); 
                                   Redline.Core.RefreshDisplay();
                               }
                           }
                           // The dialog is disposed whether or not Init succeeded or the user
                           // confirmed.
                           dialog.Dispose();
                        }
                    }
                    else
                    {
                        DialogMultiAnnotationColorChanger dialog = new DialogMultiAnnotationColorChanger(annotations, pToolSetItem.CopyItem);
                        var result = dialog.ShowDialog(Revu.Application.ParentWindow);

                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            toolSetModel.SetDirty();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes a new count measurement item in the same toolset: the item is flattened into a
        /// stamp, converted to a count, given a measure with the default scale, copied, added, set
        /// to properties mode, registered and refreshed. If the conversion yields null nothing is
        /// added, but the analytics event is still sent.
        /// </summary>
        public void CreateCount(AToolSetItemModel pToolSetItem)
        {
            if (pToolSetItem != null && pToolSetItem.ToolSetModel != null)
            {
                BBCopyItem copyItem = new BBCopyItem();
                AnnotationMeasureCount measureCount = AnnotationMeasureCount.ConvertToMeasureCount(FlattenToolChestItem(pToolSetItem).PrimaryAnnotation);
                BBRectangleF crop = DocumentContext.GetAnnotationRectWithGroup(measureCount, 1);

                if (measureCount != null)
                {
                    //Set it's custom count to the first indexed customcount
                    Measure measure = new Measure(Redline.Core.TempDocument);

                    // Default preset scale and precision, plus default area and volume units, fill
                    // the new measure before it is rebuilt.
                    MeasureDefinition def = MeasureParser.MeasureDefinitionFromScale(DefaultPresetScales.DefaultScale, MeasureUnitHelper.DefaultPrecision);
                    Measure.PopulateMeasure(measure, def, null, null, MeasureUnitHelper.DefaultAreaUnit, MeasureUnitHelper.DefaultVolumeUnit);
                    measure.Rebuild();

                    measureCount.Measure = measure;
                    measureCount.Rebuild();

                    copyItem.AddItem(measureCount, crop);

                    AToolSetItemModel newItem = pToolSetItem.ToolSetModel.CreateToolSetItemModel(copyItem, measureCount.NameID);

                    if (pToolSetItem.ToolSetModel.AddItem(newItem))
                    {
                        pToolSetItem.ToolSetModel.DoToolChestItemAdded(newItem);
                        newItem.DisplayMode = ToolChestItemDisplayMode.properties;
                        lock (_lookupSyncRoot)
                        {
                            _lookupTable.RegisterItems(newItem);
                        }
                        newItem.Refresh(false);
                    }
                }
                UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.Measure, "CustomCountDefined");
            }
        }

        #endregion

        #region ToolSetItemPropertySet

        /// <summary>
        /// Pastes the item onto the first page of a temporary document, sets the page to the
        /// group's bounds, flattens the markups into page content and captures that page as a
        /// snapshot stamp that copies the first annotation's subject and color. The stamp goes into
        /// a new copy item whose global resources are stored before the temp document is closed. On
        /// error the error is reported and null returned.
        /// </summary>
        private BBCopyItem FlattenToolChestItem(AToolSetItemModel pToolSetItem)
        {
            try
            {
                var viewId = -1;
                //create temp doc to flatten into
                Document doc = Redline.Core.Documents.CreateTempDocument("temp.pdf");
                //create page to flatten into
                Page page = doc.DocCatalog.Pages[0];
                List<Annotation> annots;
                pToolSetItem.CopyItem.PasteItem(page, null, BBPointF.Empty, false, false, out annots);

                //get cropbox
                BBRectangleF crop = DocumentContext.GetAnnotationRectWithGroup(annots[0], 1);

                //setup markup options
                FlattenMarkupOptions options = new FlattenMarkupOptions(Redline.Core.Documents, false);

                //update temp page to have the same cropbox as the annot
                page.UpdatePageSetup(crop, crop, crop, crop, crop, 1.0f, 0.0f, BBPointF.Empty, false);

                //flatten markups
                page.FlattenMarkups(options, true, viewId, false, null);

                //create stamp
                AnnotationBRXStamp stamp = page.Annotations.Add(AnnotationTypeEnu.Stamp, null) as AnnotationBRXStamp;
                stamp.Snapshot = true;

                //export page
                List<BBPointF> qq = new List<BBPointF>();
                // The stamp's outline is the four corners of the same crop.
                qq.AddRange(GraphicUtil.RectangleFToPointFArray(crop));

                stamp.SetPageAsStamp(page, crop, qq, true, viewId, true);

                stamp.Edit();
                stamp.Subject = ((AnnotationMarkup) annots[0]).Subject;
                stamp.Color = annots[0].Color;

                stamp.Rebuild();
                BBCopyItem copyItem = new BBCopyItem(null, crop, null);
                copyItem.AddItem(stamp, stamp.RectangleF);
                copyItem.StoreGlobalResources();

                //cleanup
                Redline.Core.Documents.Close(doc, true, false, false);
                return copyItem;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return null;
        }

        /// <summary>
        /// Asks for a layer name, prefilled with pDefaultLayerName or the first item's current
        /// layer. An unchanged name returns; a blank name shows an error, clears the first
        /// annotation's layer and asks again; cancel ends the loop. A new name creates an optional
        /// content group in the first annotation's document and assigns it to every annotation of
        /// every given item.
        /// </summary>
        public void SetLayer(AToolSetItemModel[] pToolSetItems, String pDefaultLayerName = null)
        {
            if (pToolSetItems == null || pToolSetItems.Length == 0)
                return;

            InputBoxViewModel viewModel = new InputBoxViewModel(CoreLoc.Translated.StrFeatureLayer, CoreLoc.Translated.StrEnterLayerName,
                CoreLoc.Translated.StrFeatureLayer + CoreLoc.Regional.StrColon, true);

            Annotation annot = pToolSetItems[0].PrimaryAnnotation;

            if (annot != null)
            {
                IOCGroup group = annot.GetOptionalContentGroup();

                if (group != null)
                {
                    viewModel.Value = pDefaultLayerName ?? group.ToString();
                }

                Boolean succeed = true;
                do
                {
                    succeed = true;
                    if (viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK)
                    {
                        //No change
                        if (group != null && group.ToString() == viewModel.Value)
                        {
                            return;
                        }

                        if (String.IsNullOrEmpty(viewModel.Value))
                        {
                            _toolSetManager.MessageManager.DoErrorMessage(CoreLoc.Translated.ErrStrLayerNameCannotBeBlank);

                            annot.SetOptionalContentGroup(null);
                            succeed = false;
                        }
                        else
                        {
                            foreach (AToolSetItemModel toolSetModel in pToolSetItems)
                            {
                                // The group is created with the same name once per item; each item
                                // then notifies its toolsets.
                                annot.Document.DocCatalog.CreateOCProperties();

                                group = annot.Document.DocCatalog.OCProperties.CreateOCGroup(viewModel.Value, true, true, false, true);

                                foreach (Annotation annotation in toolSetModel.Annotations)
                                {
                                    annotation.SetOptionalContentGroup(group);
                                }
                                toolSetModel.NotifyToolSetsChanged();
                            }
                        }
                    }
                } while (succeed == false);
            }
        }

        #endregion

        #region Sequence & Action

        /// <summary>
        /// Edits an item's sequence, creating a new one when it has none and telling the dialog
        /// whether it is new. The sequence is stored on the item only on OK, so a cancelled new
        /// sequence is discarded. Requires the toolset lock.
        /// </summary>
        internal void ShowSequenceDialog(AToolSetItemModel pToolSetItem)
        {
            ToolChestSequence sequence = pToolSetItem.Sequence ?? new ToolChestSequence(pToolSetItem);
            if (!pToolSetItem.ToolSetModel.AskForLock())
            {
                return;
            }

            SequenceViewModel viewModel = new SequenceViewModel(sequence, pToolSetItem.Sequence == null);
            if (DialogService.ShowModal(viewModel) == BBDialogResult.OK)
            {
                pToolSetItem.Sequence = sequence;
                pToolSetItem.Sequence.UpdateTempAnnotation();
                UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.ToolSetBeta, "SequenceDefined");
            }
        }

        /// <summary>
        /// Finds the item holding this page sequence by SequenceID, enables its sequence if needed,
        /// updates it from the page and selects it. If no item has it, the user may add the page
        /// group to My Tools, after which the new item is searched for by the same ID and selected.
        /// </summary>
        internal void SequenceResume(BSISequenceItem pSequence, AnnotationMarkup pAnnSequence)
        {
            String seqId = pSequence.SequenceID;
            foreach (AToolSetModel toolSetModel in _toolsets)
            {
                foreach (AToolSetItemModel itemModel in toolSetModel.ToolSetItems)
                {
                    ToolChestSequence seq = itemModel.Sequence;
                    if (seq != null && seq.ID == seqId)
                    {
                        if (!seq.Enabled)
                        {
                            seq.Enabled = true;
                        }

                        seq.Update(pSequence);
                        itemModel.ToolSetModel.SelectItem(itemModel);
                        return;
                    }
                }
            }

            //Add the sequence to the toolchest.
            DialogQuestion dg = new DialogQuestion();
            dg.SetupQuestion(CoreLoc.Translated.StrSequenceAdd, CoreLoc.Translated.StrSequenceDoesNotExistWouldYouLikeToAdd, DialogQuestion.DialogQuestionEnum.Yes_No);
            if (dg.ShowDialog(Revu.Application.ParentWindow) == System.Windows.Forms.DialogResult.Yes)
            {
                AToolSetModel tsRecents = _toolsets.FirstOrDefault(ts => ts.IsMyTools);

                List<Annotation> annotations = pAnnSequence.GetGroup();

                // AddItemToToolchest returns false at once when My Tools is missing, so nothing is
                // added then.
                AddItemToToolchest(tsRecents, annotations);

                if (tsRecents != null)
                {
                    foreach (AToolSetItemModel itemModel in tsRecents.ToolSetItems)
                    {
                        ToolChestSequence seq = itemModel.Sequence;
                        if (seq != null && seq.ID == seqId)
                        {
                            itemModel.ToolSetModel.SelectItem(itemModel);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only actionable selected items take part. The first one's action, or a new one, is
        /// edited with GetAction; on success it is stored on that item, and every other actionable
        /// item receives the result of action.Copy made for itself.
        /// </summary>
        internal void ShowActionDialogMultiSelect()
        {
            List<AToolSetItemModel> actionableItems = new List<AToolSetItemModel>();
            // Filtering out items that aren't actionable items. 
            foreach (AToolSetItemModel itemModel in SelectedItems)
            {
                if (itemModel.Actionable)
                {
                    actionableItems.Add(itemModel);
                }
            }
            if (actionableItems.Count > 0)
            {
                AToolSetItemModel sourceItem = actionableItems[0];
                ToolChestAction action = sourceItem.Action ?? new ToolChestAction(sourceItem);
                if (action.GetAction(Redline.Core.TempDocument, true))
                {
                    sourceItem.Action = action;
                    sourceItem.NotifyActionChanged();
                    for (Int32 i = 1; i < actionableItems.Count; i++)
                    {
                        AToolSetItemModel item = actionableItems[i];
                        item.Action = action.Copy(item, true);
                        item.NotifyActionChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Edits an item's action, creating one when missing; the action is stored on the item only
        /// when GetAction reports success.
        /// </summary>
        internal void ShowActionDialog(AToolSetItemModel pToolSetItem)
        {
            ToolChestAction action = pToolSetItem.Action ?? new ToolChestAction(pToolSetItem);
            if (action.GetAction(Redline.Core.TempDocument, true))
            {
                pToolSetItem.Action = action;
                pToolSetItem.NotifyToolSetsChanged();
            }
        }

        #endregion

        #region PunchKey Override

        /// <summary>
        /// Builds a punch-key markup on the temp page and adds it to the toolset through
        /// AddItemToToolchest with temp annotations allowed. The free text holds the code, centered
        /// and auto-sized. In classic mode it is borderless and rectangular and is grouped with a
        /// separate outline of size 18 chosen by pk.shape; otherwise the free text itself takes the
        /// shape, border and fill. Any exception returns false.
        /// </summary>
        internal Boolean AddPunchKey(AToolSetModel pToolSetModel, PunchKeyEx pk, Boolean pClassicPunchKey = false)
        {
            try
            {
                Page page = Redline.Core.TempPage;
                AnnotationFreeText freeText = page.Annotations.Add(AnnotationTypeEnu.FreeText, null) as AnnotationFreeText;
                OCGroup group = null;

                // The radius lies halfway between xy·cos 45° and xy. Classic: 9 × 0.7071 = 6.364,
                // plus (9 − 6.364)/2 = 1.318, gives 7.682, so the box starts at 1.318 with side
                // 15.36. Otherwise 7.3 gives 6.231, a box at 1.069 with side 12.46; both boxes are
                // centered on (xy, xy).
                Single xy = pClassicPunchKey ? 9 : 7.3f;
                Single radius = (Single)(Math.Cos(Math.PI / 4) * xy);
                radius += (xy - radius) / 2f;
                freeText.RectangleF = new BBRectangleF(
                    xy - radius, xy - radius,
                    radius * 2, radius * 2);

                freeText.InteriorColor = BBColor.Transparent;
                freeText.BorderWidth = (Single)(pClassicPunchKey ? 0.0 : 0.5);
                freeText.Shape = (pClassicPunchKey ? FreeTextShapeEnu.Rectangle : pk.shape);

                freeText.LineColor = pk.color;

                // Fill is applied only outside classic mode and only when the key's fill color is
                // not transparent.
                if (!pk.fillColor.IsTransparent() && !pClassicPunchKey)
                {
                    freeText.InteriorColor = pk.fillColor;
                }

                //Style the text of the punch key annotation
                freeText.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, pk.color);
                freeText.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, HorizontalAlignmentEnum.Center);
                freeText.RichText.Body.VJustification = VerticalAlignmentEnum.Middle;
                freeText.RichText.Body.Margin = 0;

                freeText.AutosizeText = true;
                // Contents and the flat rich text receive the same code, so both forms of the text
                // agree.
                freeText.Contents = pk.code;
                freeText.RichText.LoadFlatText(pk.code);

                freeText.Rebuild();

                if (pClassicPunchKey)
                {
                    var size = 18;
                    switch (pk.shape)
                    {
                        case FreeTextShapeEnu.Rectangle:
                            // Square outline from (0, 0) to (18, 18), centered on (9, 9) like the
                            // classic text box.
                            AnnotationSquare sqAnnot = page.Annotations.Add(AnnotationTypeEnu.Square, null) as AnnotationSquare;
                            sqAnnot.RectangleF = new BBRectangleF(0, 0, size, size);
                            sqAnnot.Color = pk.color;
                            sqAnnot.BorderWidth = (Single)0.5;
                            sqAnnot.Contents = pk.value;
                            sqAnnot.Rebuild();

                            List<Annotation> sqAnnots = new List<Annotation> {sqAnnot, (Annotation) freeText};
                            // The outline is listed first; its Subject and its group nesting
                            // Subject are set after grouping.
                            Annotation.GroupAnnotations(sqAnnots);

                            // This allows the group subject to be set.
                            sqAnnot.Edit();
                            sqAnnot.Subject = pk.subject;

                            // Copy Markup changes into group Nesting
                            if (sqAnnot.GroupNesting != null)
                            {
                                sqAnnot.GroupNesting.Subject = pk.subject;
                            }

                            sqAnnot.Rebuild();

                            // When a layer name is given, one optional content group is created on
                            // the temp document and assigned to both the outline and the text.
                            if (!String.IsNullOrEmpty(pk.layer))
                            {
                                page.Document.DocCatalog.CreateOCProperties();

                                group = sqAnnot.Document.DocCatalog.OCProperties.CreateOCGroup(pk.layer, true, true, false, true);
                                sqAnnot.SetOptionalContentGroup(group);
                                freeText.SetOptionalContentGroup(group);
                            }

                            return AddItemToToolchest(pToolSetModel, sqAnnots, true);

                        case FreeTextShapeEnu.Circle:
                            // Circle outline in the same 18 by 18 box.
                            AnnotationCircle cloudAnnot = page.Annotations.Add(AnnotationTypeEnu.Circle, null) as AnnotationCircle;
                            cloudAnnot.RectangleF = new BBRectangleF(0, 0, size, size);
                            cloudAnnot.Color = pk.color;
                            cloudAnnot.BorderWidth = (Single)0.5;
                            cloudAnnot.Contents = pk.value;
                            cloudAnnot.Rebuild();

                            List<Annotation> cloudAnnots = new List<Annotation> {cloudAnnot, (Annotation) freeText};
                            Annotation.GroupAnnotations(cloudAnnots);

                            // This allows the group subject to be set.
                            cloudAnnot.Edit();
                            cloudAnnot.Subject = pk.subject;

                            // Copy Markup changes into group Nesting
                            if (cloudAnnot.GroupNesting != null)
                            {
                                cloudAnnot.GroupNesting.Subject = pk.subject;
                            }

                            //Blank out the group to re-sync the FreeText W&H
                            cloudAnnot.Rebuild();

                            if (!String.IsNullOrEmpty(pk.layer))
                            {
                                page.Document.DocCatalog.CreateOCProperties();

                                group = cloudAnnot.Document.DocCatalog.OCProperties.CreateOCGroup(pk.layer, true, true, false, true);
                                cloudAnnot.SetOptionalContentGroup(group);
                                freeText.SetOptionalContentGroup(group);
                            }

                            return AddItemToToolchest(pToolSetModel, cloudAnnots, true);

                        case FreeTextShapeEnu.Hexagon:
                            AnnotationPolygon polyAnnot = page.Annotations.Add(AnnotationTypeEnu.Polygon, null) as AnnotationPolygon;

                            // Hexagon spans x from -4 to 22 and y from -1 to 19, so it is 26 wide,
                            // 20 high and centered on (9, 9).
                            polyAnnot.Points = new System.Collections.Generic.List<PolyPointItem>
                            {
                                new PolyPointItem(new BBPointF(2.5f, -1)),
                                new PolyPointItem(new BBPointF(15.5f, -1)),
                                new PolyPointItem(new BBPointF(22, 9)),
                                new PolyPointItem(new BBPointF(15.5f, 19)),
                                new PolyPointItem(new BBPointF(2.5f, 19)),
                                new PolyPointItem(new BBPointF(-4, 9)),
                            };
                            polyAnnot.Color = pk.color;
                            polyAnnot.BorderWidth = (Single)0.5;
                            polyAnnot.Contents = pk.value;
                            polyAnnot.Rebuild();

                            List<Annotation> polyAnnots = new List<Annotation> {polyAnnot, (Annotation) freeText};
                            Annotation.GroupAnnotations(polyAnnots);

                            // This allows the group subject to be set.
                            polyAnnot.Edit();
                            polyAnnot.Subject = pk.subject;

                            // Copy Markup changes into group Nesting
                            if (polyAnnot.GroupNesting != null)
                            {
                                polyAnnot.GroupNesting.Subject = pk.subject;
                            }

                            polyAnnot.Rebuild();

                            if (!String.IsNullOrEmpty(pk.layer))
                            {
                                page.Document.DocCatalog.CreateOCProperties();

                                group = polyAnnot.Document.DocCatalog.OCProperties.CreateOCGroup(pk.layer, true, true, false, true);
                                polyAnnot.SetOptionalContentGroup(group);
                                freeText.SetOptionalContentGroup(group);
                            }

                            return AddItemToToolchest(pToolSetModel, polyAnnots, true);

                        case FreeTextShapeEnu.Triangle:
                            AnnotationPolygon triAnnot = page.Annotations.Add(AnnotationTypeEnu.Polygon, null) as AnnotationPolygon;

                            // Triangle spans x from -7 to 25 with its base at y = 1.5 and its apex
                            // at (9, 27.5), centered horizontally on x = 9.
                            triAnnot.Points = new System.Collections.Generic.List<PolyPointItem>
                            {
                                new PolyPointItem(new BBPointF(-7f, 1.5f)),
                                new PolyPointItem(new BBPointF(25, 1.5f)),
                                new PolyPointItem(new BBPointF(9, 27.5f)),
                            };
                            triAnnot.Color = pk.color;
                            triAnnot.BorderWidth = (Single)0.5;
                            triAnnot.Contents = pk.value;
                            triAnnot.Rebuild();

                            List<Annotation> triAnnots = new List<Annotation> {triAnnot, (Annotation) freeText};
                            Annotation.GroupAnnotations(triAnnots);

                            // This allows the group subject to be set.
                            triAnnot.Edit();
                            triAnnot.Subject = pk.subject;

                            // Copy Markup changes into group Nesting
                            if (triAnnot.GroupNesting != null)
                            {
                                triAnnot.GroupNesting.Subject = pk.subject;
                            }

                            triAnnot.Rebuild();

                            if (!String.IsNullOrEmpty(pk.layer))
                            {
                                page.Document.DocCatalog.CreateOCProperties();

                                group = triAnnot.Document.DocCatalog.OCProperties.CreateOCGroup(pk.layer, true, true, false, true);
                                triAnnot.SetOptionalContentGroup(group);
                                freeText.SetOptionalContentGroup(group);
                            }

                            return AddItemToToolchest(pToolSetModel, triAnnots, true);

                        default:
                            // A classic key with any other shape returns true without adding
                            // anything.
                            return true;
                    }
                }

                // This allows the group subject to be set.
                freeText.Edit();
                // Outside classic mode the free text alone becomes the item, after its subject is
                // set.
                freeText.Subject = pk.subject;
                freeText.Rebuild();

                List<Annotation> annots = new List<Annotation> {freeText};
                return AddItemToToolchest(pToolSetModel, annots, true);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Digits typed within MAX_WAIT_TIME build one number: 1 and then 2 after 500 ms gives 12,
        /// while 2 after 1500 ms gives 2. Only the first numbered toolset is used; it is expanded,
        /// asked for the item by the built number and the last digit, and the result, possibly
        /// null, is selected. Focus then returns to the document canvas.
        /// </summary>
        internal void SelectItem(Int32 pNum)
        {
            var now = DateTime.Now;
            var time = now - _lastTime;
            _lastTime = now;
            if (time.TotalMilliseconds < MAX_WAIT_TIME)
            {
                _lastNumber = _lastNumber * 10 + pNum;
            }
            else
            {
                _lastNumber = pNum;
            }

            var doc = Redline.Core.ActiveDocument;

            foreach (AToolSetModel ts in _toolsets)
            {
                if (ts.IsNumbered)
                {
                    ts.IsExpanded = true;
                    AToolSetItemModel item = ts.SelectItemNumber(_lastNumber, pNum);
                    ts.SelectItem(item);
                    _lastNumberRadial = item == null ? -1 : item.ItemNumber;
                    break;
                }
            }

            Redline.Core?.ActiveDocumentCanvas?.Focus();
        }

        /// <summary>
        /// Leaves at most one numbered toolset, and exactly one when a visible non-Recents toolset
        /// exists. If none of those is numbered, the first becomes numbered; then every numbered
        /// toolset other than the first visible non-Recents numbered one loses the flag. With A
        /// hidden and numbered and C visible and numbered, C keeps the flag and A loses it.
        /// </summary>
        internal void CheckOneIsNumbered()
        {
            AToolSetModel model = null;

            if (_toolsets?.Count > 0)
            {
                if (!_toolsets.Any(ts => ts.IsNumbered && ts.ShowToolSet && !ts.IsRecents))
                {
                    model = _toolsets.FirstOrDefault(ts => !ts.IsNumbered && ts.ShowToolSet && !ts.IsRecents);
                    if (model != null)
                        model.IsNumbered = true;
                }

                model = _toolsets.FirstOrDefault(ts => ts.IsNumbered && ts.ShowToolSet && !ts.IsRecents);
                foreach (AToolSetModel ts in _toolsets)
                {
                    if (ts.IsNumbered)
                    {
                        if (ts != model)
                            ts.IsNumbered = false;
                    }
                }
            }
        }


        /// <summary>
        /// Arrow-key navigation. Returns false only when detail editing is on, leaving the key
        /// unhandled; otherwise picks the first toolset when none is active, stores the width,
        /// which rebalances columns if it changed, and moves the selection. Keys other than the
        /// four arrows still return true.
        /// </summary>
        internal Boolean SetCursor(Key pKey, Double pViewWidth)
        {
            if (EditDatailEnabled)
                return false;
            else if (_activeToolSet == null)
            {
                _activeToolSet = _toolsets.FirstOrDefault();
            }

            ViewWidth = pViewWidth;

            switch (pKey)
            {
                case Key.Left:
                    _activeToolSet?.SelectLeft(ViewWidth);
                    break;
                case Key.Right:
                    _activeToolSet?.SelectRight(ViewWidth);
                    break;
                case Key.Up:
                {
                    _activeToolSet?.SelectUp(ViewWidth);
                    break;
                }
                case Key.Down:
                    _activeToolSet?.SelectDown(ViewWidth);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Returns the next toolset after the active one that is visible and has items, expanding
        /// it, or null past the end; it does not change the active toolset. An active toolset not
        /// in the list gives IndexOf -1, so the search starts at index 0.
        /// </summary>
        internal AToolSetModel NextToolSet()
        {
            int indexOf = (_toolsets?.IndexOf(_activeToolSet) ?? 0) + 1;
            if (indexOf < _toolsets.Count)
            {
                AToolSetModel ts = _toolsets[indexOf];
                while (ts != null && (ts.HiddenOrFiltered || ts.ToolSetItems == null || ts.ToolSetItems.Count == 0))
                {
                    indexOf = indexOf + 1;
                    if (indexOf == _toolsets.Count)
                    {
                        return null;
                    }
                    ts = _toolsets[indexOf];
                }
                ts.IsExpanded = true;
                return ts;
            }

            return null;
        }

        /// <summary>
        /// Mirror of NextToolSet going backwards. When the active toolset is not in the list
        /// IndexOf gives -1, the start index is -2 and null is returned.
        /// </summary>
        internal AToolSetModel PrevToolSet()
        {
            int indexOf = (_toolsets?.IndexOf(_activeToolSet) ?? 0) + -1;
            if (indexOf > -1)
            {
                AToolSetModel ts = _toolsets[indexOf];
                while (ts != null && (ts.HiddenOrFiltered || ts.ToolSetItems == null || ts.ToolSetItems.Count == 0))
                {
                    indexOf = indexOf - 1;
                    if (indexOf < 0)
                    {
                        return null;
                    }
                    ts = _toolsets[indexOf];
                }
                ts.IsExpanded = true;
                return ts;
            }

            return null;
        }



        /// <summary>
        /// While any popup is open the popup's fixed width ImageSize3 is reported instead of the
        /// panel width; setting a new width rebalances columns.
        /// </summary>
        public Double ViewWidth
        {
            get
            {
                return PopupOpen ? ImageSize3 : _viewWidth;
            }
            set
            {
                if (_viewWidth != value)
                {
                    _viewWidth = value;
                    RaisePropertyChanged("ViewWidth");
                    _columnManager.BalanceColumnWidths();
                }
            }
        }

        /// <summary>
        /// True when any toolset's popup is open. Setting true opens only the first toolset's
        /// popup; setting false closes every popup; setting the current value does nothing.
        /// </summary>
        public Boolean PopupOpen
        {
            get
            {
                return _toolsets == null ? false : _toolsets.Any((AToolSetModel x) => x.PopupOpen);
            }
            set
            {
                if (_toolsets != null && PopupOpen != value)
                {
                    if (value)
                    {
                        AToolSetModel itemModel = _toolsets.FirstOrDefault<AToolSetModel>();
                        if (itemModel != null)
                        {
                            itemModel.PopupOpen = true;
                            return;
                        }
                    }
                    else
                    {
                        foreach (AToolSetModel toolSetModel in _toolsets)
                        {
                            toolSetModel.PopupOpen = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the selected item's toolset is at or after the last visible toolset, that toolset's
        /// expansion is set to the remembered state and the selection moves down into the first
        /// toolset, whose expansion is then remembered; otherwise NextToolSet is called. The item
        /// number and toolset of the then selected item are recorded.
        /// </summary>
        public void SelectNextSection()
        {
             if (SelectedItem != null)
             {
                //We want it to cycle through toolsets to find a toolset with a collapsed toolset
                //however, we should also consider the ALT+` will cycle through your recently used toolsets.
                // So really what should happen is it should go and select the item after this item
                // if there is not an item after this one it should go to the next item.
                AToolSetModel lastToolSet = _toolsets.LastOrDefault(ts => ts.ShowToolSet);
                if (lastToolSet != null)
                {
                    Int32 lastToolSetIndex = _toolsets.IndexOf(lastToolSet);
                    Int32 currentToolSetIndex = _toolsets.IndexOf(SelectedItem.ToolSetModel);

                    if (lastToolSetIndex <= currentToolSetIndex)
                    {
                        SelectedItem.ToolSetModel.IsExpanded = _lastToolsetExpanded;
                        _toolsets[0].SelectDown(ViewWidth);
                        _lastToolsetExpanded = _toolsets[0].IsExpanded;
                    }
                    else
                    {
                        NextToolSet();
                    }
                    this._lastRadialNum = SelectedItem.ItemNumber;
                    this._lastRadialToolSet = SelectedItem.ToolSetModel;
                }
            }
             else
             {
                ReselectItem();
             }
        }

        public void ReselectItem()
        {
        }

        /// <summary>
        /// Picks the first toolset when none is active; in symbol view the previous item is the one
        /// to the left, in detail view the one above.
        /// </summary>
        public void SelectPreviousItem()
        {
            if (_activeToolSet == null)
            {
                _activeToolSet = _toolsets.FirstOrDefault();
            }
            if (_activeToolSet != null)
            {
                if (_activeToolSet.ViewSymbol)
                {
                    _activeToolSet?.SelectLeft(ViewWidth);
                }
                else
                {
                    _activeToolSet?.SelectUp(ViewWidth);
                }
            }
        }

        /// <summary>
        /// Same as SelectPreviousItem in the other direction: right in symbol view, down in detail
        /// view.
        /// </summary>
        public void SelectNextItem()
        {
            if (_activeToolSet == null)
            {
                _activeToolSet = _toolsets.FirstOrDefault<AToolSetModel>();
            }
            if (_activeToolSet != null)
            {
                if (_activeToolSet.ViewSymbol)
                {
                    _activeToolSet?.SelectRight(ViewWidth);
                }
                else
                {
                    _activeToolSet?.SelectDown(ViewWidth);
                }
            }
        }

        /// <summary>
        /// Escape closes every popup and reports the key as handled; any other key, or no open
        /// popup, returns false.
        /// </summary>
        public Boolean FilterKeys(KeyEventArgs keyEventArgs)
        {
            if (PopupOpen)
            {
                Key? key = keyEventArgs?.Key;
                if (key == Key.Escape)
                {
                    PopupOpen = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clones each selected item into My Tools, registers accepted clones in the lookup table
        /// and, with pForcePropertiesMode, switches them to properties mode. ToArray takes a
        /// snapshot, so the loop is unaffected if the selection changes while items are added.
        /// </summary>
        internal void AddSelectedItemsToMyTools(Boolean pForcePropertiesMode)
        {
            AToolSetModel tsRecents = _toolsets.FirstOrDefault(ts => ts.IsMyTools);
            if (tsRecents != null) {
                if (SelectedItems?.Count > 0) {
                    foreach (AToolSetItemModel itemModel in SelectedItems.ToArray()) {
                        AToolSetItemModel cloneItem = itemModel.Clone(false, null);

                        if (tsRecents.AddItem(cloneItem)) {
                            tsRecents.DoToolChestItemAdded(cloneItem);
                            lock (_lookupSyncRoot) {
                                _lookupTable.RegisterItems(cloneItem);
                            }

                            if (pForcePropertiesMode) {
                                cloneItem.DisplayMode = ToolChestItemDisplayMode.properties;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts copies at consecutive positions starting at pIndex: a BTA target rebuilds each
        /// item from a ToolSetItemInput, other toolsets get a clone. The index advances only after
        /// an accepted insert, so three items inserted at 2 with the second declined land at 2 and
        /// 3.
        /// </summary>
        internal void InsertIntoToolset(Int32 pIndex, AToolSetModel pTargetToolset, List<AToolSetItemModel> pInsertItems)
        {
            foreach (AToolSetItemModel itemModel in pInsertItems)
            {
                AToolSetItemModel insertItem;
                ToolSetModelBTA target = pTargetToolset as ToolSetModelBTA;

                if (target != null)
                {
                    ToolSetItemInput toolSetItemInput = ToolSetModelBTA.CreateToolsetItemInput(itemModel);
                    insertItem = target.CreateAndInsertToolSetItemModel(toolSetItemInput, pIndex);
                }
                else
                {
                    insertItem = itemModel.Clone(false, null);
                }

                if (pTargetToolset.InsertItem(pIndex, insertItem))
                {
                    pIndex++;
                    pTargetToolset.DoToolChestItemAdded(insertItem);
                    lock (_lookupSyncRoot)
                    {
                        _lookupTable.RegisterItems(insertItem);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread every 30 seconds and refreshes each toolset's timestamp.
        /// </summary>
        private void ToolSetSyncTimer_Tick(Object sender, EventArgs e)
        {
            foreach (AToolSetModel toolset in ToolSets)
            {
                toolset.UpdateTimeStamp();
            }
        }

        /// <summary>
        /// Runs the same timestamp update immediately, outside the timer's schedule.
        /// </summary>
        internal void SyncNow()
        {
            ToolSetSyncTimer_Tick(null, null);
        }

        /// <summary>
        /// Re-applies the current search only when one is set; with a null pToolSet every toolset
        /// is filtered, otherwise only that one, and a filter pass also disarms an armed tool.
        /// </summary>
        internal void RefreshSearchFilter(AToolSetModel pToolSet = null)
        {
            if (!String.IsNullOrEmpty(_searchText))
            {
                FilterToolSets(_searchText, pToolSet);
            }
        }

        #endregion
    }
}
