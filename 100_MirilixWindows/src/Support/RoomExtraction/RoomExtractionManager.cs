/*
 * Drives an interactive room-extraction session over the active page: the page is rendered to a
 * bitmap on a background thread, handed to a RoomExtractor, and the user then draws wall polylines
 * and flood-fill strokes whose results are kept as walls and room polygons in bitmap coordinates.
 * EnterRoomExtractionMode starts setup and subscribes to document and page events; any page
 * switch, document switch, rotation or rebuild ends the session through ExitRoomExtractionMode.
 * RexImageInfo converts points between screen, bitmap and PDF space, and PaintRexState draws the
 * current state as a modal overlay. GenerateOutput turns the room polygons into PDF paths for each
 * registered output factory inside one batch transaction, then clears the extractor and its undo
 * frames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Brand;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.UI;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Revu;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.RoomExtraction;
using RexLibrary;
using PolyPointItem = DradeZa.Annotations.PolyPointItem;
using PathPoint = DradeZa.Util.Clipping.VertexPathType;
using Mirilix.Framework.Tabs;

namespace Mirilix.Windows.Support.RoomExtraction
{ 
    public class RoomExtractionManager
    {
        #region Native Calls

        /// <summary>
        /// Win32 key-state query, used only by IsMouseDown to tell whether a flood-fill stroke
        /// should keep running.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern ushort GetKeyState(uint key);

        /// <summary>
        /// Sequential layout so the struct can be marshaled as the Win32 message record that
        /// PeekMessage fills in; only the return value of PeekMessage is read, never these fields.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        private struct NativeMessage
        {
            public IntPtr Handle;

            public uint Message;

            public IntPtr WParameter;

            public IntPtr LParameter;

            public uint Time;

            public Point Location;
        }

        /// <summary>
        /// Win32 PeekMessage, used by IsApplicationIdle to see whether any window message is
        /// waiting without taking it off the queue.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int PeekMessage(
            out NativeMessage message,
            IntPtr window,
            uint filterMin,
            uint filterMax,
            uint remove);

        #endregion

        /// <summary>
        /// Extractor that holds the bitmap, walls, fills and its own undo history; every editing
        /// call below goes through it and its failures are routed to HandleRexError.
        /// </summary>
        private readonly RoomExtractor _rex;
        /// <summary>
        /// Set by the setup thread once the page bitmap has been accepted; it maps between screen,
        /// bitmap and PDF coordinates, and while it is null the tool rectangles are empty.
        /// </summary>
        private RexImageInfo _rexImageInfo;
        /// <summary>
        /// Room outlines in bitmap pixel coordinates, refreshed from the extractor's output; a
        /// non-empty list is what HasOutput reports.
        /// </summary>
        private List<List<PointF>> _roomPolygons;
        /// <summary>
        /// Local copy of the walls in bitmap coordinates, used for painting and HasContent; it is
        /// replaced from the extractor after undo, redo and clear.
        /// </summary>
        private List<WallPolyline> _wallPolylines;

        private RexToolType _currentTool;
        private RoomExtractionHoverBar _hoverbar;
        /// <summary>
        /// Non-null exactly while a background setup thread is running;
        /// IsGeneratingRoomExtractionData reads it to block a second setup and to suppress tool
        /// rectangles.
        /// </summary>
        private Thread _threadSetup;
        private RexSettings _settings;
        /// <summary>
        /// Interaction that was active before the first room-extraction tool was chosen, so leaving
        /// the tools can return to it.
        /// </summary>
        private AInteraction _oldInteraction;
        /// <summary>
        /// Canvas that was active when setup finished; PaintRexState draws only onto this canvas,
        /// so other views of the document stay free of the overlay.
        /// </summary>
        private DocumentCanvas _canvas;
        private Dictionary<RexOutputType, RexOutputFactory> _outputFactories;
        /// <summary>
        /// Alpha applied to the wall and floor colours so the page stays visible under the overlay.
        /// </summary>
        private const int REX_TOOL_ALPHA = 192;
        private readonly Mirilix.Framework.Redline _redline;
        /// <summary>
        /// True only when this manager itself toggled markups off, so ShowMarkups re-toggles just
        /// what it hid and leaves a user's own hiding alone.
        /// </summary>
        private bool _toggleMarkups;

        public event EventHandler RoomExtractionReady;

        private IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();

        //=================================
        private Dictionary<RexOutputType, RexOutputFactory> OutputFactories
        {
            // Created lazily; entries are added by CreateOutputFactory, and GenerateOutput and
            // RefreshOutputDropdown expect each type they use to have been registered here first.
            get { return _outputFactories ?? (_outputFactories = new Dictionary<RexOutputType, RexOutputFactory>()); }
        }

        //=================================
        public RoomExtractionManager(RexSettings pRexSettings, RoomExtractor pRoomExtractor,
                                     bool pIncludeHoverBar, IShowMessage messageManager, Mirilix.Framework.Redline redline)
        {
            _settings = pRexSettings;
            _rex = pRoomExtractor;
            _outputFactories = null;
            _rexImageInfo = null;
            _roomPolygons = new List<List<PointF>>();
            _wallPolylines = new List<WallPolyline>();
            IsStrokeInProgress = false;
            _currentTool = RexToolType.WallLine;
            _redline = redline;

            // Mode state is read from the hover bar's visibility, so the bar starts hidden and the
            // manager begins outside room-extraction mode.
            if (pIncludeHoverBar)
            {
                _hoverbar = new RoomExtractionHoverBar(this, messageManager);
                _hoverbar.Hide();
            }

            _threadSetup = null;
            _oldInteraction = null;
        }

        //=================================
        public bool HasImageInfo
        {
            get { return _rexImageInfo != null; }
        }

        
        private InputManager InputManager => _redline.InputManager;

        //=================================
        internal RoomExtractionHoverBar Hoverbar
        {
            get { return _hoverbar; }
        }

        //=================================
        public void EnterRoomExtractionMode()
        {
            if (IsInRoomExtractionMode)
            {
                return;
            }

            // The loading flag is set before the page check; setup clears it later through the
            // hover bar once the extractor is ready.
            _hoverbar.IsLoadingInProgress = true;

            var page = _redline.ActivePage;

            if (page == null)
            {
                return;
            }

            // These subscriptions are removed one for one in ExitRoomExtractionMode; every one of
            // these events ends the session, because the bitmap no longer matches what is on
            // screen.
            _redline.OnBeforeDocumentContextPageSwitch += Core_OnDocumentOrPageSwitch;
            _redline.OnBeforeDocumentContextSwitch += Core_OnBeforeDocumentContextSwitch;
            _redline.OnDocumentContextClosed += Core_OnDocumentContextClosed;
            _redline.OnDocumentRebuild += Core_OnDocumentRebuild;
            _redline.Documents.OnPageRotate += Documents_OnPageRotate;

            // Both interactions call back into this instance, so they must point to it before any
            // tool is selected.
            InsertWallsInteraction.RoomExtractor = this;
            ExtractRoomInteraction.RoomExtractor = this;

            // Assigning through the property pushes the preferences to the extractor, recolours
            // both interactions and repaints, not just the field.
            Settings = new RexSettings(APreferences.Keg);

            var currentDPI = GetDpiForSystem(Settings.DPI);

            // Starts the background render and hands the bitmap to the extractor; this call
            // returns before the bitmap is ready.
            DoChangeRoomExtractionInput(page, currentDPI);

            // From here the input manager calls PaintRexState on each paint, until exit sets the
            // action back to null.
            InputManager.ModalPaintAction = PaintRexState;

            _hoverbar.Show();

            Analytics.EventTrack(AnalyticsCategory.DynamicFill, "EnterExtractionMode");
        }

        /// <summary>
        /// A 32-bit process gets a smaller bitmap: a preferred 300 DPI becomes 150, while 120 is
        /// kept; a 64-bit process keeps the preference unchanged.
        /// </summary>
        private static int GetDpiForSystem(int preferredDPI)
        {
            if (Environment.Is64BitProcess)
            {
                return preferredDPI;
            }
            else
            {
                if (preferredDPI > 150)
                {
                    return 150;
                }

                return preferredDPI;
            }
        }

        //=================================
        public void ExitRoomExtractionMode()
        {
            if (!IsInRoomExtractionMode)
            {
                return;
            }

            // Hiding the bar first makes IsInRoomExtractionMode false, so any nested exit
            // triggered by the steps below returns at once.
            _hoverbar.Hide();
            _hoverbar.IsSettingsPanelVisible = false;
            _hoverbar.DisableToolStripItems();
            _canvas = null;

            // Resets the extractor, dropping its bitmap, walls and fills; the local wall and room
            // lists are cleared right after so painting has nothing left to draw.
            _rex.Initialize();

            _roomPolygons.Clear();
            _wallPolylines.Clear();

            InputManager.ModalPaintAction = null;

            // This has to run while _oldInteraction still holds the interaction to return to; it
            // is cleared on the next line.
            ExitRoomExtractionTools();
            _oldInteraction = null;

            _redline.OnBeforeDocumentContextPageSwitch -= Core_OnDocumentOrPageSwitch;
            _redline.OnBeforeDocumentContextSwitch -= Core_OnBeforeDocumentContextSwitch;
            _redline.OnDocumentContextClosed -= Core_OnDocumentContextClosed;
            _redline.OnDocumentRebuild -= Core_OnDocumentRebuild;
            _redline.Documents.OnPageRotate -= Documents_OnPageRotate;

            _redline.DoViewRefresh(_redline.ActiveDocumentView);
            // Runs after the extractor has been reset, so that no undo frame can replay
            // room-extraction state that no longer exists.
            ScrubUndoRedoStack();
        }

        private void ScrubUndoRedoStack()
        {
            // Keeps every transaction except those labelled with the two room-extraction texts
            // that PushRexUndoFrame uses.
            _redline.UndoManager.Filter(_redline.ActiveDocument, trans =>
            {
                return trans.Text != CoreLoc.Translated.StrDynamicFillAddBoundary &&
                       trans.Text != CoreLoc.Translated.StrDynamicFill;
            });

            _redline.RefreshDisplay();
        }

        private void HideMarkups(bool shouldHideMarkupsForRexMode)
        {
            // Reset on each hide request, so a request that does nothing also keeps ShowMarkups
            // from toggling later.
            _toggleMarkups = false;

            // Toggles only when the setting asks for it and markups are currently visible; hiding
            // them twice would turn them back on.
            if (shouldHideMarkupsForRexMode && HasHiddenMarkups == false)
            {
                ExecuteToggleMarkupsFeature();
                _toggleMarkups = true;
            }
        }

        private void ShowMarkups(bool shouldHideMarkupsForRexMode)
        {
            // With no markups hidden there is nothing to restore, which also covers the case where
            // the user already showed them again.
            if(!HasHiddenMarkups)
            {
                return;
            }

            if (shouldHideMarkupsForRexMode && _toggleMarkups == true)
            {
                ExecuteToggleMarkupsFeature();
            }
        }

        /// <summary>
        /// True hides markups on entry to the tools and false restores them; both respect
        /// Settings.HideMarkups.
        /// </summary>
        public void HandleHideMarkupsSetting(bool isOnHide)
        {
            if (isOnHide)
            {
                HideMarkups(Settings.HideMarkups);
            }
            else
            {
                ShowMarkups(Settings.HideMarkups);
            }
        }

        private bool HasHiddenMarkups
        {
            get
            {
                // Reports false when the markups tab is missing or is not a DockTabMarkup.
                if (_redline.DockTabs["Markups"] is DockTabMarkup markupsDockTab)
                {
                    return markupsDockTab.HasHiddenAllMarkups;
                }

                return false;
            }
        }

        /// <summary>
        /// The command is a toggle, so calling it once hides visible markups and calling it again
        /// shows them.
        /// </summary>
        private void ExecuteToggleMarkupsFeature()
        {
            _redline.FeatureManager["Markup.Hide"].Execute();
        }

        internal void AddOutputType(RexOutputType _type)
        {
            _hoverbar.AddOutputType(_type);
        }

        /// <summary>Exit out of the RoomExtractor Interactions.</summary>
        private void ExitRoomExtractionTools()
        {
            // Only switches when a room-extraction interaction is active; it falls back to
            // "PanZoom" if no earlier interaction was recorded.
            if (InputManager.CurrentInteraction is IRoomExtractionInteraction)
            {
                InputManager.SetCurrentInteraction(_oldInteraction != null ? _oldInteraction.Key : "PanZoom"); //back to corresponding tool
            }
        }

        //=================================
        private InsertWalls InsertWallsInteraction
        {
            get
            {
                return (InsertWalls)InputManager.GetInteraction("InsertWalls");
            }
        }

        //=================================
        private ExtractRoom ExtractRoomInteraction
        {
            get
            {
                return (ExtractRoom)InputManager.GetInteraction("Measure.DynamicFill");
            }
        }

        //=================================
        public RexSettings Settings
        {
            get
            {
                // Falls back to default settings the first time the field is found empty, so
                // callers never get null.
                if (_settings != null)
                {
                    return _settings;
                }

                _settings = new RexSettings();
                return _settings;
            }

            set
            {
                try
                {
                    _settings = value;
                    // The extractor receives the converted struct first; if it throws,
                    // HandleRexError handles it and the colour and panel updates below are
                    // skipped.
                    _rex.SetSettings(value.ToRexStruct());
                    InsertWallsInteraction.Color = _settings.WallColor;
                    ExtractRoomInteraction.Color = _settings.FloorColor;

                    // The panel is only updated while it is shown, so a hidden panel keeps its old
                    // values until it opens again.
                    if (_hoverbar.IsSettingsPanelVisible)
                    {
                        _hoverbar.SettingsPanel.Settings = value;
                    }

                    _redline.ActiveDocumentCanvas.Invalidate();
                }
                catch(Exception e)
                {
                    HandleRexError(e);
                }
            }
        }
        //=================================
        public BBRectangleF GetFloorToolRect(Point ptScreen)
        {
            return GetToolRect(ptScreen, Settings.FloorToolSize);
        }

        //=================================
        public BBRectangleF GetWallToolRect(Point ptScreen)
        {
            return GetToolRect(ptScreen, Settings.WallToolSize);
        }

        //=================================
        private BBRectangleF GetToolRect(Point ptScreen,
                                         int    radius)
        {
            // Empty while setup is running or before any bitmap exists, so cursors show no tool
            // outline.
            if (IsGeneratingRoomExtractionData || _rexImageInfo == null)
            {
                return new BBRectangleF();
            }

            var dc = _redline.ActiveDocumentContext;
            var pt = _rexImageInfo.ScreenPointToRexPoint(ptScreen, dc);
            // Square of side 2r+1 centred on the pixel: radius 5 at bitmap point (100, 40) gives
            // Rectangle(95, 35, 11, 11), which is then mapped back to screen space.
            var rect = new Rectangle(pt.X - radius, pt.Y - radius, radius * 2 + 1, radius * 2 + 1);

            return _rexImageInfo.RexRectToScreenRect(rect, dc);
        }

        private void Core_OnDocumentOrPageSwitch(Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            ExitRoomExtractionMode();
        }

        private void Core_OnBeforeDocumentContextSwitch(
            Core.Framework.DocumentView.IDocumentContextCore pOldDocumentContext, Core.Framework.DocumentView.IDocumentContextCore pNewDocumentContext)
        {
            ExitRoomExtractionMode();
        }

        private void Documents_OnPageRotate(Page pPage)
        {
            ExitRoomExtractionMode();
        }

        /// <summary>
        /// For when our underlying input changed. Basically as a result of doing an output stamp
        /// </summary>
        /// <param name="pDocument"></param>
        /// <param name="pString"></param>
        private void Core_OnDocumentRebuild(Document pDocument, string pString)
        {
            ExitRoomExtractionMode();
        }

        private void Core_OnDocumentContextClosed(Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            // Closing a context outside room-extraction mode needs no action.
            if(!IsInRoomExtractionMode)
            {
                return;
            }

            // Exits only when no page is left active and at most one document remains open.
            if (_redline.ActivePage == null && _redline.Documents.Count <= 1 && IsInRoomExtractionMode)
            {
                ExitRoomExtractionMode();
            }
        }

        //=================================
        public bool HasContent
        {
            get
            {
                // Content means walls or rooms; compare HasOutput, which counts rooms alone.
                return (_wallPolylines != null && _wallPolylines.Any()) || (_roomPolygons != null && _roomPolygons.Any());
            }
        }

        //=================================
        public void Undo()
        {
            try
            {
                // The extractor keeps its own history; the local lists are then reloaded from it
                // rather than edited here.
                _rex.Undo();
            }
            catch(Exception ex)
            {
                HandleRexError(ex);
            }

            // Walls are reloaded even when undo failed, so the overlay always shows whatever state
            // the extractor is in.
            UpdateWallPolylines(false);

            UpdateRoomPolygons(false);

            _redline.ActiveDocumentCanvas.Invalidate();
        }

        //=================================
        public void Redo()
        {
            try
            {
                // Mirrors Undo: redo in the extractor, then reload walls and rooms and repaint.
                _rex.Redo();
            }
            catch (Exception ex)
            {
                HandleRexError(ex);
            }

            UpdateWallPolylines(false);

            UpdateRoomPolygons(false);

            _redline.ActiveDocumentCanvas.Invalidate();
        }

        //=================================
        public void DoRexDebug()
        {
            try
            {
                // Passes an all-zero rectangle to the extractor's debug display; errors go to
                // HandleRexError like every other extractor call.
                _rex.ShowDebugRectangle(0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                HandleRexError(ex);
            }
        }

        //=================================
        private bool IsGeneratingRoomExtractionData
        {
            // This flag is the only guard against starting two setups at once.
            get { return (_threadSetup != null); }
        }

        //=================================
        // Called on main thread. Callback is invoked if output is not null (callback occurs before termination of background thread).
        private void FinalizeRoomExtractionSetupThread(RexImageInfo output, EventHandler callback = null)
        {
            // The work inside runs on the UI thread, because it touches interactions, the hover
            // bar and canvases.
            _redline.GetInvoker().Invoke((MethodInvoker)(() =>
            {
                ExitRoomExtractionTools(); 

                // A null output means setup failed or the page went away, so the session is ended
                // rather than left half-started.
                if (output == null)
                {
                    ExitRoomExtractionMode();
                    return;
                }
                
                callback?.Invoke(this, new EventArgs());
            }));

            // Cleared only after the UI-thread work has been queued or run, so a new setup cannot
            // start while this one is still finishing.
            _threadSetup = null;
        }

        //=================================
        private void SetRexSettings()
        {
            try
            {
                _rex.SetSettings(Settings.ToRexStruct());
            }
            catch (Exception ex)
            {
                HandleRexError(ex);
            }
        }

        /// <summary>
        /// Validates the page and starts setup on a background thread; the bitmap work runs there
        /// and the result is finalized back on the UI thread.
        /// </summary>
        private void DoChangeRoomExtractionInput(Page page,
                                                 int  dpi)
        {
            if (page == null)
            {
                return;
            }

            // A document that is closed or closing cannot be rendered, so nothing starts.
            if (page.Document.IsClosed || page.Document.IsClosing)
            {
                return;
            }

            if (IsGeneratingRoomExtractionData)
            {
                return;
            }

            // Reloading while already in mode clears the old walls and rooms, because they belong
            // to the previous bitmap.
            if (IsInRoomExtractionMode)
            {   
                _hoverbar.IsLoadingInProgress = true;
                Clear();
            }

            _threadSetup = new Thread(() =>
            {
                // Checked again on the new thread, because the document can close between
                // scheduling and start.
                if (page.Document.IsClosed)
                {
                    FinalizeRoomExtractionSetupThread(null);
                    return;
                }

                var output = InitializeRoomExtraction(page, dpi);

                // Settings are pushed only after the extractor has accepted image data;
                // _rexImageInfo and _canvas are set together so painting and coordinate mapping
                // switch over as one step.
                if(output != null)
                {
                    SetRexSettings();
                    _rexImageInfo = output;
                    _canvas = _redline.ActiveDocumentCanvas;
                }

                // RoomExtractionReady's current subscribers are captured here and are raised on
                // the UI thread only when output is non-null.
                FinalizeRoomExtractionSetupThread(output, RoomExtractionReady);
            });

            _threadSetup.Start();
        }

        //=================================
        private RexImageInfo InitializeRoomExtraction(Page page,
                                                      int  dpi)
        {
            RexImageInfo output;
            Document doc = page.Document;
            try
            {
                // Null here means no DPI in the fallback sequence could be allocated and rendered;
                // the exception sends it through the same error path as any other failure.
                output = SetRoomExtractionInput(page, dpi);

                if (output == null)
                {
                    throw new Exception(CoreLoc.Translated.StrErrRoomExtraction);
                }

                var activePage = _redline.ActivePage;
                // If the user switched pages during the render, the bitmap is for the wrong page,
                // so it is discarded and the extractor is cleared.
                if (page != activePage)
                {
                    output = null;
                    Clear();
                }
            }
            catch (Exception ex)
            {
                HandleRexError(ex);
                output = null;
            }
            finally
            {
                // Runs even after an error, so a document that closed during setup never yields an
                // output.
                if (doc.IsClosed)
                {
                    output = null;
                }
            }

            return output;
        }

        //=================================
        private RexImageInfo SetRoomExtractionInput(Page page, int dpiSetting)
        {
            int dpi = dpiSetting;
            RexImageInfo output = null;

            // Each failed attempt halves the DPI with integer division: 300 tries 300, 150, 75 and
            // 37, then stops at 18 and returns null. The DPI stored in RexImageInfo is the one
            // used before halving.
            while ((output == null) && (dpi > 30)) // try successively lower dpi
            {
                try
                {
                    PDFBitmap bitmap = AllocateRoomExtractionInput(page, dpi);
                    
                    if(bitmap != null)
                    {
                        bool success = PaintPageAndSetRexImageData(page, bitmap, dpi);
                        
                        if(success)
                        {
                            output = new RexImageInfo(page, bitmap.Width, bitmap.Height, dpi);
                        }
                    }
                }
                catch
                {
                    // Expected: alloc may fail
                }

                dpi = dpi / 2;
            }

            return output;
        }

        //=================================
        private unsafe bool PaintPageAndSetRexImageData(Page page, PDFBitmap image, float dpi)
        { 
            bool ok;
            // Pins the pixel buffer so the raw pointer stays valid while the page is rendered into
            // it and while the extractor reads it.
            fixed (byte* ptr = image.GetBytes())
            {
                var surface = image.GetRenderSurface(PDFFactory.Worker.GetActiveGraphicsFactory(), (IntPtr)ptr);
                APDFGraphics graphics = null;
                try
                {
                    graphics = APDFGraphics.FromImage(surface);

                    // The graphics scale maps page units to pixels, matching the bitmap size in
                    // AllocateRoomExtractionInput; text and annotations are left out, so only
                    // drawing content reaches the extractor.
                    graphics.IsPresentation = true;
                    graphics.ScaleTransform(dpi / 72f, dpi / 72f);
                    var drawParams = new DrawParams
                    {
                        DrawText = false,
                        DrawAnnotations = false,
                        NoSmoothing = true
                    };

                    var request = new RenderServiceRequest(page) { Graphics = graphics, DrawParams = drawParams };
                    Revu.Application.RenderService.ProcessRenderRequest(request);

                    // We need to use explicit row stride so images that are not multiple of 4 will still work
                    ok = _rex.SetImageData(image.Width, image.Height, image.Stride, GetNumChannels(image.PDFPixelFormat),
                        (IntPtr)ptr);
                }
                finally
                {
                    // Graphics is disposed before its surface, and both before the buffer is
                    // unpinned.
                    graphics?.Dispose();
                    surface.Dispose();
                }
            }

            return ok;
        }

        //=================================
        private static int GetNumChannels(PDFPixelFormat format)
        {
            // Channel counts the extractor is told to expect per pixel;
            // AllocateRoomExtractionInput always uses 32-bit ARGB, so that path gives 4.
            switch (format)
            {
                case PDFPixelFormat.Format8bppIndexed: // greyscale
                    return 1;

                case PDFPixelFormat.Format24bppRgb: // RGB
                    return 3;

                case PDFPixelFormat.Format32bppArgb: // ARGB
                    return 4;

                case PDFPixelFormat.Format16bppRGB555: // Invalid for our purposes
                    throw new Exception("Invalid pixel format for OpenCv");

                // Any other format yields zero channels, and it is left to the extractor to accept
                // or reject the data.
                default:
                    return 0;
            }
        }

        //=================================
        private PDFBitmap AllocateRoomExtractionInput(Page page, int dpiSetting)
        {
            float dpi = dpiSetting;

            try
            {
                // Page size is divided by 72 and multiplied by the DPI: a 612 x 792 page at 150
                // DPI gives a 1275 x 1650 bitmap.
                return new PDFBitmap(
                    (int)((page.Width / 72f) * dpi),
                    (int)((page.Height / 72f) * dpi),
                    PDFPixelFormat.Format32bppArgb);
            }
            catch (Exception)
            {
                // A failed allocation forces a collection so the next, smaller attempt has more
                // memory to work with, then reports failure as null.
                GC.Collect();
                return null;
            }
        }

        //=================================
        public bool IsInRoomExtractionMode
        {
            // Mode state is the hover bar's visibility.
            get { return _hoverbar.Visible; }
        }

        //=================================
        public bool IsStrokeInProgress { get; private set; }

        //=================================
        public void InsertPolylineWall(List<PointF> pointsScreen)
        {
            var dc = _redline.ActiveDocumentContext;
            var isAdded = false;
            List<PointF> points = null;
            
            try
            {
                // Converts each screen point to a clipped bitmap point; a single point off the
                // bitmap throws from inside the Select, so the whole polyline is rejected and
                // nothing is added.
                points = pointsScreen
                    .Select(ptScreen =>
                    {
                        var pt = _rexImageInfo.ScreenPointToClippedRexPoint(ptScreen, dc);
                        if (!pt.HasValue)
                        {
                            throw new ArgumentOutOfRangeException();
                        }

                        return pt.Value;
                    })
                    .ToList();

                isAdded = _rex.AddWallPolyline(points);
            }
            catch (Exception ex)
            {
                HandleRexError(ex);
                _redline.ActiveDocumentCanvas.Invalidate();
            }

            // Recorded locally only after the extractor accepted the polyline, using the current
            // wall thickness, so the overlay matches the extractor's own list.
            if (isAdded)
            {
                _wallPolylines.Add(new WallPolyline(_settings.WallThickness, points));
                // No need to invalidate here. UpdateRoomPolygons will scream around if there is room info to be updated.
                UpdateRoomPolygons(false);
                // Each accepted wall becomes its own undo step under the boundary label that
                // ScrubUndoRedoStack later removes.
                PushRexUndoFrame(CoreLoc.Translated.StrDynamicFillAddBoundary);
            }
        }

        private void UpdateRoomPolygons(bool useNewPolygons)
        {
            List<List<PointF>> output;
            // A null result means the extractor has nothing to report, and the previous polygons
            // stay in place.
            if((output = _rex.TryGetOutput(useNewPolygons)) != null)
            {
                _roomPolygons = output;
                _redline.ActiveDocumentCanvas.Invalidate();
            }
        }

        private void UpdateWallPolylines(bool invalidate)
        {
            // Replaced wholesale from the extractor, so local wall thicknesses are the extractor's
            // from here on.
            _wallPolylines = _rex.GetWallPolylines();

            if(invalidate)
            {
                _redline.ActiveDocumentCanvas.Invalidate();
            }
        }

        //=================================
        public void ApplyRoomExStroke(Point ptScreen)
        {
            try
            {
                // Points that fall off the bitmap are ignored, so dragging past the page edge does
                // not stop the stroke.
                var pt = _rexImageInfo.ScreenPointToClippedRexPoint(ptScreen, _redline.ActiveDocumentContext);
                if (pt.HasValue)
                {
                    _rex.Apply(pt.Value);
                }
            }
            catch (Exception ex)
            {
                HandleRexError(ex);
            }
        }

        //=================================
        public void EndRoomExStroke()
        {
            // Calling this again, or without a started stroke, does nothing; that lets both the
            // idle handler and the interaction call it safely.
            if (!IsStrokeInProgress)
            {
                return;
            }

            try
            {
                _rex.End();
            }
            catch(Exception ex)
            {
                HandleRexError(ex);
            }

            // The stroke is marked finished and an undo frame is pushed even if End reported an
            // error.
            IsStrokeInProgress = false;
            PushRexUndoFrame(CoreLoc.Translated.StrDynamicFill);
        }

        //=================================
        public void PaintRexState(DocumentCanvas dc, APDFGraphics g)
        {
            // Only the canvas captured at setup gets the overlay, since the coordinate mapping
            // belongs to that view.
            if (dc != _canvas)
            {
                return;
            }

            if (_wallPolylines?.Any() == true)
            {
                foreach (var polyline in _wallPolylines)
                {
                    // Wall thickness is stored in bitmap pixels and converted to a screen width at
                    // each paint, so walls scale with zoom.
                    var pen = g.CreatePen(BBColor.FromArgb(REX_TOOL_ALPHA, Settings.WallColor),
                        _rexImageInfo.RexValueToScreenValue(polyline.Thickness, _redline.ActiveDocumentContext));

                    pen.StrokeLineCap = PDFLineCap.Round;
                    pen.StrokeLineJoin = PDFLineJoin.Round;
                    // Walls are drawn as open paths with round caps and joins; a new pen is
                    // created and disposed for each polyline because widths can differ.
                    g.DrawPath(pen, CreatePolygonPathFromRexPoints(polyline.Verts, g, _rexImageInfo, _redline.ActiveDocumentContext, isClosed: false));
                    pen.Dispose();
                }
            }

            if (_roomPolygons != null && _roomPolygons.Any())
            {
                // One brush fills every room, since all rooms share the floor colour.
                var brush = g.CreateBrush(BBColor.FromArgb(REX_TOOL_ALPHA, Settings.FloorColor));

                foreach (var pts in _roomPolygons)
                {
                    g.FillPath(brush, CreatePolygonPathFromRexPoints(pts, g, _rexImageInfo, _redline.ActiveDocumentContext, isClosed: true));
                }

                brush.Dispose();
            }
        }

        //=================================
        public void Clear(bool walls = true, bool floor = true)
        {
            try
            {
                // Either part can be kept: Clear(false, true) removes only the fills and keeps the
                // walls.
                _rex.Clear(walls, floor);
            }
            catch(Exception ex)
            {
                HandleRexError(ex);
            }

            UpdateWallPolylines(false);
            UpdateRoomPolygons(false);
            // Stale room-extraction undo frames are removed along with the state they would
            // restore.
            ScrubUndoRedoStack();
            _redline.ActiveDocumentCanvas.Invalidate();
        }

        //=================================
        public bool HasOutput
        {
            get { return _roomPolygons?.Any() ?? false; }
        }

        //=================================
        public List<List<PolyPointItem>> GetPdfPaths(PolygonOutputMode mode)
        {
            List<List<PointF>> output;
            // Reads the extractor's output in the requested mode and overwrites the cached
            // polygons; null is returned when there is no output, not an empty list.
            if ((output = _rex.TryGetOutput(false, mode)) != null)
            {
                _roomPolygons = output;
            }
            else
            {
                return null;
            }

            var dc = _redline.ActiveDocumentContext;

            // Yields one PDF path per room, each point mapped from bitmap space to PDF space
            // through the active context.
            return _roomPolygons
                .Select(pts => CreatePdfPath(pts, _rexImageInfo, dc))
                .ToList();
        }

        //=================================
        public RexToolType CurrentTool
        {
            get { return _currentTool; }

            set
            {
                _currentTool = value;

                switch (value)
                {
                    case RexToolType.WallLine:
                    case RexToolType.Extract:
                        // The earlier interaction is recorded only once, so switching between the
                        // wall and fill tools does not replace the one to return to on exit.
                        _oldInteraction = _oldInteraction == null ? InputManager.CurrentInteraction : _oldInteraction;
                        InputManager.SetCurrentInteraction(value == RexToolType.WallLine ? "InsertWalls" : "Measure.DynamicFill");
                        break;

                    // None only unchecks the hover bar's tools and leaves the current interaction
                    // as it is.
                    case RexToolType.None:
                        _hoverbar.UncheckAllTools();
                        break;
                }
            }
        }

        #region Conversion to and from PDF Space

        //=================================
        private static List<PolyPointItem> CreatePdfPath(IEnumerable<PointF> points,
                                                         RexImageInfo        rii,
                                                         DocumentContext     dc)
        {
            var items = points.Select(pt => new PolyPointItem(rii.RexPointToPdfPoint(pt, dc)));
            return items.ToList();
        }

        //=================================
        private static IPDFGraphicsPath CreatePolygonPathFromRexPoints(ICollection<PointF>  points,
                                                                       APDFGraphics         g,
                                                                       RexImageInfo         rii,
                                                                       DocumentContext      dc,
                                                                       bool isClosed)
        {
            // Expects at least one point, since the first entry is always marked as the start.
            var count = points.Count;
            var pathTypes = Enumerable.Repeat<byte>((byte)PathPoint.Line, count).ToArray();
            // With four points and isClosed true the types become Start, Line, Line, Line|Close;
            // when open the last one stays a plain Line.
            pathTypes[0] = (byte)PathPoint.Start;

            if (isClosed)
            {
                pathTypes[count-1] = (byte)(PathPoint.Line | PathPoint.Close);
            }

            var path = points
                    .Select(
                        pt =>
                        {
                            var ptScreen = rii.RexPointToScreenPoint(pt, dc);
                            return new BBPointF(ptScreen.X, ptScreen.Y);
                        })
                    .ToArray();

            return g.CreateGraphicsPath(path, pathTypes);
        }

        #endregion

        //=================================
        public void StartRoomExStroke(Point ptScreen)
        {
            try
            {
                // A start point off the bitmap starts no stroke at all.
                var pt = _rexImageInfo.ScreenPointToClippedRexPoint(ptScreen, _redline.ActiveDocumentContext);
                if (pt == null)
                {
                    return;
                }

                IsStrokeInProgress = true;
                // The idle handler advances the fill between input messages and removes itself
                // once the stroke has ended.
                System.Windows.Forms.Application.Idle += Application_Idle;

                // Start must come before the first Apply so the point belongs to the new stroke.
                _rex.Start();
                _rex.Apply(pt.Value);
            }
            catch (Exception ex)
            {
                HandleRexError(ex);
            }
        }

        //=================================
        private void HandleRexError(Exception exception, string msg = "Unknown rex error")
        {
            // With an exception the report is silent; without one, the message text is reported as
            // an error.
            if (exception != null)
            {
                PDFUtil.Report.ErrSilent(exception);
            }
            else
            {
                PDFUtil.Report.Err("Error", msg);
            }

            // A stroke left open after an error is ended here so the extractor is not left
            // mid-stroke; if ending fails too, the flag stays set.
            if (IsStrokeInProgress)
            {
                try
                {
                    _rex.End();
                    IsStrokeInProgress = false;
                }
                catch(Exception ex)
                {
                    PDFUtil.Report.Err("Error", "Error trying to kill a runaway stroke in HandleRexError", ex);
                }
                
            }
        }

        protected async Task<bool> CheckScale(List<RexOutputType> pTypes, List<List<PolyPointItem>> pPDFPaths, DradeZa.Page pPage, IDocumentContextModel pDocumentContextModel, IScaleSource pActiveScaleModel)
        {
            // Only the measurement outputs need a scale; any other set of types passes straight
            // through.
            if (!pTypes.Contains(RexOutputType.AreaMeasurement) && !pTypes.Contains(RexOutputType.PerimeterMeasurement) && !pTypes.Contains(RexOutputType.PolylengthMeasurement) && !pTypes.Contains(RexOutputType.VolumeMeasurement))
            {
                return true;
            }

            var viewport = false;

            // Only the first point of each path is checked: every path must start inside a
            // viewport, and the first one that does not ends the loop with false. An empty list
            // also leaves the result false.
            foreach (var pdfPath in pPDFPaths)
            {
                viewport = (pPage.ViewPortAtPoint(pdfPath[0].Point) != null);
                if (viewport == false)
                {
                    break;
                }
            }

            if (viewport)
            {
                return true;
            }

            // The ScaleChecker for Room Extraction should not check for viewports.
            // The scale chosen may be kept in the document, as other checks without one allow.
            var scaleChecker = (CheckScaleModel)ScaleCheckerFactory.CreateLimitedPagesWithoutViewportCheck(pDocumentContextModel, pActiveScaleModel, true, InputManager);
            // When any path starts outside a viewport, the scale checker decides, without checking
            // viewports itself.
            return await scaleChecker.CheckScale(false, false);
        }

        /// <summary>For each desired output type, apply that into our drawing, then delete the Rex stuff.  If an output type fails because no scale is defined - we still want
        /// to try and calculate all the other output type possibilities.</summary>
        public async Task GenerateOutput(List<RexOutputType> types)
        {
            if (!HasOutput)
            {
                return;
            }

            // Markups hidden for the session are restored before output is written.
            HandleHideMarkupsSetting(false);

            ExitRoomExtractionTools();

            var hasScale = await CheckScale(types, GetPdfPaths(PolygonOutputMode.Polygons), _redline.ActivePage, _redline.RevuContextModel.ActiveDocumentContextModel, _redline.RevuContextModel.ActiveScaleModel);

            // Without a scale the user is warned once, and the loop below skips the measurement
            // types instead of aborting the whole output.
            if (!hasScale)
            {
                var messageVM = new MessageBoxViewModel(
                    CoreLoc.Translated.StrScaleNotSetOnPage,
                    CoreLoc.Translated.WarnStrThisActionRequiresAScale,
                    Mirilix.Revu.ViewModel.Core.Interfaces.AlertButtons.Ok,
                    Mirilix.Revu.ViewModel.Core.Interfaces.AlertIcons.Warning,
                    false, null, Mirilix.Core.Utilities.GUI.BBDialogResult.OK);

                messageVM.DialogService.ShowModal(messageVM);
            }

            var sbError = new System.Text.StringBuilder();
            var page = _redline.ActivePage;
            var doc = _redline.ActiveDocument;

            // All outputs share one page transaction and one annotation batch, and the finally
            // block closes both even if a factory throws.
            page.StartBatchSpaceTransaction(CoreLoc.Translated.StrApplyDynamicFill);
            try
            {

                _redline.BatchAnnotationManager.Begin(doc, "internal Dynamic Fill Markups Batch");
                
                foreach (var type in types)
                {
                    if (!hasScale)
                    {
                        switch (type)
                        {
                            case RexOutputType.AreaMeasurement:
                            case RexOutputType.PerimeterMeasurement:
                            case RexOutputType.VolumeMeasurement:
                            case RexOutputType.PolylengthMeasurement:
                                continue;
                            default:
                                break;
                        }
                    }

                    // Each factory gets a freshly fetched set of paths rather than a shared list;
                    // a message it returns is collected and shown after the batch closes.
                    var msg = OutputFactories[type].Create(GetPdfPaths(PolygonOutputMode.Polygons));
                    if (!string.IsNullOrEmpty(msg))
                    {
                        _ = sbError.AppendLine(msg);
                    }
                }
            }
            finally
            {
                _redline.BatchAnnotationManager.End(doc);
                page.EndBatchSpaceTransaction();
            }

            Analytics.EventTrack(AnalyticsCategory.DynamicFill, "RoomExtractionApplied");
            // The extractor state is cleared only after the batch has closed; the second scrub
            // then runs once more on the active document.
            Clear();
            ScrubUndoRedoStack();

            if (sbError.Length > 0)
            {
                ErrorDialog.Show(sbError.ToString());
            }
        }

        //=================================
        private void PushRexUndoFrame(string text)
        {
            // One transaction holding an undo item tied to this manager; its text is what
            // ScrubUndoRedoStack matches to remove it later.
            var trans = _redline.ActiveDocument.TransactionStart(text);
            trans.TransactionItems.Add(new RexUndoRedoItem(_redline.ActiveDocument, this));
            _redline.ActiveDocument.TransactionEnd();
            _redline.RefreshDisplay();
        }

        /// <summary>Drive the Rex processing (used for the warp effect in flood fill).  Give up some time each idle cycle for Rex (but not too much)</summary>
        void Application_Idle(object sender, System.EventArgs e)
        {
            // Ends the stroke once the mouse state check fails or the user has left the fill
            // interaction.
            if (IsStrokeInProgress && (!IsMouseDown || !(InputManager.CurrentInteraction is ExtractRoom)))
            {
                EndRoomExStroke();
            }

            // Keeps advancing the fill only while no window message is waiting, so input and
            // painting take priority over the extractor.
            while (IsApplicationIdle())
            {
                UpdateRoomPolygons(true);
            }

            // Unhooks itself only after the stroke is over, so one stroke subscribes this handler
            // exactly once.
            if (!IsStrokeInProgress)
            {
                System.Windows.Forms.Application.Idle -= Application_Idle;
            }
        }

        /// <summary>Don't steal time unnecessarily</summary>
        static bool IsMouseDown
        {
            // Reads key code 1 and tests one bit of the returned state; a non-zero result counts
            // as pressed.
            get { return (GetKeyState(1) & 256) != 0; }
        }

        //=================================
        public void CreateOutputFactory(ToolStripDropDownItem tsddb, RexOutputType type)
        {
            // Registering the same type again replaces the earlier factory.
            OutputFactories[type] = RexOutputFactory.CreateFactory(this, type, tsddb);
        }

        //=================================
        public void RefreshOutputDropdown(RexOutputType type)
        {
            OutputFactories[type].RefreshDropDown();
        }


        //=================================
        private static bool IsApplicationIdle()
        {
            NativeMessage result;
            // PeekMessage is called with the remove flag at 0, so the message stays queued; a
            // return of 0 means the queue is empty.
            return PeekMessage(out result, IntPtr.Zero, 0, 0, 0) == 0;
        }
    }
}
