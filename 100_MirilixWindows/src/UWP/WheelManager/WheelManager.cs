/*
 * Connects a radial controller (the Windows RadialController API) to the application's main
 * window, adds custom menu items to it, and routes every controller event to a single active wheel
 * function. Setup waits for the core's load-complete event and is then posted to the main
 * control's thread, where DoInit creates the controller and menu through COM interop. Each menu
 * item's handler, and each screen contact that lands on a dock tab, ends the current function and
 * builds a new one. The new function is given the last recorded contact state. Forwarding methods
 * call the current function only when one is set, so events are dropped while _function is null.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.View;
using Mirilix.Windows.Wheel;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;
using Windows.UI.Input;
using static Mirilix.Framework.Dock.ADockTabs;
using static Mirilix.Windows.Wheel.Properties.Resources;
using static Mirilix.Windows.Properties.Resources;
using CoreLoc = Mirilix.Core.Localization.CoreLoc;
using MForm = System.Windows.Forms.Form;

namespace Mirilix.Windows.UWP.WheelManager
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Holds at most one wheel function at a time; every switch goes through ReleaseFunction, so
    /// the old function's Exit runs before the new one is created.
    /// </summary>
    public class WheelManager : IWheelManager
    {
        /// <summary>
        /// Stays null until DoInit runs; the event handlers are attached only after it is created
        /// and the menu is filled.
        /// </summary>
        private RadialController _radialController;
        /// <summary>
        /// The function that receives controller, paint and refresh calls; null means all of them
        /// are ignored.
        /// </summary>
        private AWheelFunction _function;
        /// <summary>
        /// Its window handle binds both the controller and its configuration to this window, and
        /// PointToScreen uses it to convert contact points.
        /// </summary>
        private MForm _form;

        /// <summary>
        ///
        ///
        /// ITEMS
        ///
        ///
        /// </summary>
        private RadialControllerMenuItem _scrollItem;
        private RadialControllerMenuItem _zoomItem;
        private RadialControllerMenuItem _undoRedoItem;
        private RadialControllerMenuItem _toolChestItem;
        private RadialControllerMenuItem _panelItem;
        private RadialControllerMenuItem _splitZoomItem;
        private RadialControllerMenuItem _propertiesItem;

        /// <summary>
        ///
        ///
        /// PROPERTIES
        ///
        ///
        /// </summary>
        private bool _onScreen;
        /// <summary>
        /// Syncing is allowed while no function is active; otherwise the active function decides.
        /// </summary>
        public bool SyncAllowed
        {
            get
            {
                return _function == null || _function.SyncAllowed;
            }
        }
        /// <summary>
        /// Set only when a screen contact starts and never reset, so a function created after the
        /// contact ends still gets the last bounds and position, with _onScreen false.
        /// </summary>
        private BBRectangleF _screenBounds = BBRectangleF.Empty;
        private BBPointF _screenPos = BBPointF.Empty;
        /// <summary>
        /// Passed unchanged to every wheel function's constructor.
        /// </summary>
        private double _defaultResolution;

        /// <summary>
        ///
        ///
        /// CONSTRUCTOR
        ///
        ///
        /// </summary>
        public WheelManager()
        {
            // With no core at construction time nothing is subscribed, so DoInit never runs and
            // the controller is never created.
            if (Redline.Core != null)
            {
                Redline.Core.OnRedlineLoadComplete += new DradeZa.Handler(Core_OnRedlineLoadComplete);
                
            }
            _function = null;
        }

        private void Core_OnRedlineLoadComplete()
        {
            // BeginInvoke moves setup onto the control's thread; the Task from DoInit is not
            // awaited, so the posted call returns at DoInit's first await.
            Revu.Application.RevuControl.BeginInvoke(new Action(() => DoInit()));
        }

        private async Task DoInit()
        {
            // The form must exist and have a handle here, because both interop calls below pass
            // _form.Handle.
            _form = Revu.Application.RevuControl.FindForm();

            // Apply settings
            IRadialControllerInterop radialControllerStaticsInterop = (IRadialControllerInterop)WindowsRuntimeMarshal.GetActivationFactory(typeof(RadialController));
            // The interop call takes the IID of the projected interface, which is read from the
            // projection's GUID attribute.
            var guid = typeof(RadialController).GetInterface("IRadialController").GUID;
            _radialController = radialControllerStaticsInterop.CreateForWindow(_form.Handle, ref guid);
            _defaultResolution = 10; // 10 degrees per activation

            IRadialControllerConfigurationInterop radialControllerConfigurationInterop = (IRadialControllerConfigurationInterop)WindowsRuntimeMarshal.GetActivationFactory(typeof(RadialControllerConfiguration));
            var guid2 = typeof(RadialControllerConfiguration).GetInterface("IRadialControllerConfiguration").GUID;
            var radialControllerConfiguration = radialControllerConfigurationInterop.GetForWindow(_form.Handle, ref guid2);
            // Limits the system items on this window's menu to Volume, so the items below sit
            // beside that single built-in entry.
            radialControllerConfiguration.SetDefaultMenuItems(new RadialControllerSystemMenuItemKind[] { RadialControllerSystemMenuItemKind.Volume });

            // Capture the current number of refference
            var itemsIndex = _radialController.Menu.Items.Count;

            // Create a couple of custom menu items using registered symbol value and text
            _scrollItem = RadialControllerMenuItem.CreateFromKnownIcon(StrScroll, RadialControllerMenuKnownIcon.Scroll);
            _radialController.Menu.Items.Add(_scrollItem);
             // Reads the item back at its index instead of using _scrollItem and attaches the
             // handler there, which is why itemsIndex must advance after every Add.
             var list = _radialController.Menu.Items[itemsIndex];
            list.Invoked += new TypedEventHandler<RadialControllerMenuItem, object>(Scroll_Invoked);
            itemsIndex++;

            _zoomItem = RadialControllerMenuItem.CreateFromKnownIcon(StrToolStripZoom, RadialControllerMenuKnownIcon.Zoom);
            _radialController.Menu.Items.Add(_zoomItem);
            list = _radialController.Menu.Items[itemsIndex];
            list.Invoked += new TypedEventHandler<RadialControllerMenuItem, object>(Zoom_Invoked);
            itemsIndex++;

            _undoRedoItem = RadialControllerMenuItem.CreateFromKnownIcon(StrUndo, RadialControllerMenuKnownIcon.UndoRedo);
            _radialController.Menu.Items.Add(_undoRedoItem);
            list = _radialController.Menu.Items[itemsIndex];
            list.Invoked += new TypedEventHandler<RadialControllerMenuItem, object>(Undo_Invoked);
            itemsIndex++;

            // Tool Chest Tool
            if (Redline.Core.IsInViewMode == false)
            {
                // The icon image is written to a temporary PNG for the menu item; leaving the
                // using block deletes that file.
                using (var toolchest = new IconReference(ec_icons_tool_chest))
                {
                    using (var toolchestReference = await toolchest.GetReference)
                    {
                        _toolChestItem = RadialControllerMenuItem.CreateFromIcon(Core.Localization.CoreLoc.Regional.StrTabToolChest, toolchestReference);
                        _radialController.Menu.Items.Add(_toolChestItem);
                        list = _radialController.Menu.Items[itemsIndex];
                        list.Invoked += new TypedEventHandler<RadialControllerMenuItem, object>(ToolChest_Invoked);
                        itemsIndex++;
                    }
                }
            }

            // Split Zoom Tool
            using (var splitZoom = new IconReference(ec_icons_split_screen))
            {
                // Awaiting the stream reference suspends DoInit until the thread-pool lookup of
                // the temporary file finishes.
                using (var spltiZoomReference = await splitZoom.GetReference)
                {
                    _splitZoomItem = RadialControllerMenuItem.CreateFromIcon(StrSplitZoom, spltiZoomReference);
                    _radialController.Menu.Items.Add(_splitZoomItem);
                    list = _radialController.Menu.Items[itemsIndex];
                    list.Invoked += new TypedEventHandler<RadialControllerMenuItem, object>(SplitZoom_Invoked);
                    itemsIndex++;
                }
            }

            // Properties Tool
            using (var properties = new IconReference(ec_icons_properties))
            {
                using (var propertiesReference = await properties.GetReference)
                {
                    _propertiesItem = RadialControllerMenuItem.CreateFromIcon(CoreLoc.Translated.StrEditFieldProperties, propertiesReference);
                    _radialController.Menu.Items.Add(_propertiesItem);
                    list = _radialController.Menu.Items[itemsIndex];
                    list.Invoked += new TypedEventHandler<RadialControllerMenuItem, object>(Properties_Invoked);
                    itemsIndex++;
                }
            }

            // Panel Tool
            using (var panel = new IconReference(ec_icons_tab_access))
            {
                using (var panelReference = await panel.GetReference)
                {
                    _panelItem = RadialControllerMenuItem.CreateFromIcon(StrPanel, panelReference);
                    _radialController.Menu.Items.Add(_panelItem);
                    list = _radialController.Menu.Items[itemsIndex];
                    list.Invoked += new TypedEventHandler<RadialControllerMenuItem, object>(Panel_Invoked);
                    itemsIndex++;
                }
            }

            // Handlers are attached only once the whole menu is built, so no event reaches this
            // class while items are still being added.
            _radialController.ButtonClicked += new TypedEventHandler<RadialController, RadialControllerButtonClickedEventArgs>(RadialController_ButtonClicked);
            _radialController.RotationChanged += new TypedEventHandler<RadialController, RadialControllerRotationChangedEventArgs>(RadialController_RotationChanged);
            _radialController.ControlAcquired += new TypedEventHandler<RadialController, RadialControllerControlAcquiredEventArgs>(RadialController_ControlAcquired);
            _radialController.ControlLost += new TypedEventHandler<RadialController, Object>(RadialController_ControlLost);
            _radialController.ScreenContactStarted += new TypedEventHandler<RadialController, RadialControllerScreenContactStartedEventArgs>(RadialController_ScreenContactStarted);
            _radialController.ScreenContactContinued += new TypedEventHandler<RadialController, RadialControllerScreenContactContinuedEventArgs>(RadialController_ScreenContactContinued);
            _radialController.ScreenContactEnded += new TypedEventHandler<RadialController, Object>(RadialController_ScreenContactEnded);
            // Starts with the zoom item selected.
            _radialController.Menu.SelectMenuItem(_zoomItem);
        }

        public void RefreshDisplay()
        {
            _function?.RefreshDisplay();
        }

        public void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            _function?.ProcessPaint(pDocumentCanvas, pGraphics);
        }

        /// <summary>
        /// Records the contact, picks the dock tab under it and then forwards the start to
        /// whichever function is current by then.
        /// </summary>
        private void RadialController_ScreenContactStarted(RadialController sender, RadialControllerScreenContactStartedEventArgs args)
        {
            _onScreen = true;

            var radialControllerScreenContact = args.Contact;

            var win2dPoint = radialControllerScreenContact.Position;

            _screenPos = new BBPointF((float)win2dPoint.X, (float)win2dPoint.Y);

            var win2dBounds = radialControllerScreenContact.Bounds;

            _screenBounds = new BBRectangleF((float)win2dBounds.X, (float)win2dBounds.Y, (float)win2dBounds.Width, (float)win2dBounds.Height);

            // Fractional coordinates are truncated to int, and the point is treated as client
            // coordinates of the form and converted to screen coordinates.
            var drawingPoint = new System.Drawing.Point((int)this._screenPos.X, (int)this._screenPos.Y);
            drawingPoint = this._form.PointToScreen(drawingPoint);
            var dockTab = FindDockTabFromPoint(drawingPoint);
            // When no tab contains the point, SelectDockTab returns at once and the current
            // function stays in place.
            this.SelectDockTab(dockTab);

            _function?.ScreenContactStarted(sender, args, drawingPoint);
        }

        /// <summary>
        /// Returns the first loaded, active dock tab whose client area holds the screen point,
        /// searching in DockTabs order. Returns null if none match.
        /// </summary>
        private DockTab FindDockTabFromPoint(System.Drawing.Point pScreenPoint)
        {
            foreach (DockTabItem presenter in Redline.Core.DockTabs)
            {
                if (presenter.IsLoaded)
                {
                    var dockTab = presenter.GetDockTab();

                    if (dockTab.IsActive())
                    {
                        // Converts the screen point back into the tab's own client coordinates so
                        // it can be tested against ClientRectangle.
                        var clientPoint = dockTab.PointToClient(pScreenPoint);

                        if (dockTab.ClientRectangle.Contains(clientPoint))
                        {
                            return dockTab;
                        }
                    }
                }
            }

            return null;
        }

        private void RadialController_ScreenContactContinued(RadialController sender, RadialControllerScreenContactContinuedEventArgs args)
        {
             _function?.ScreenContactContinued(sender, args);
        }

        private void RadialController_ScreenContactEnded(RadialController sender, object args)
        {
            // Only the on-screen flag is cleared; the stored position and bounds stay for
            // functions created later.
            _onScreen = false;

             _function?.ScreenContactEnded(sender, args);
        }

        /// <summary>
        /// Calling this with no function set does nothing, so calling it twice is harmless; Exit
        /// runs before the reference is dropped.
        /// </summary>
        private void ReleaseFunction()
        {
            if (_function == null)
            {
                return;
            }
            _function.Exit();
            _function = null;
        }

        /// <summary>
        /// Each menu handler replaces the current function with one built from the present contact
        /// flag, position, bounds and resolution.
        /// </summary>
        private void Scroll_Invoked(RadialControllerMenuItem sender, object args)
        {
            ReleaseFunction();
            _function = new ScrollWheelFunction(_radialController, _onScreen, _screenPos, _screenBounds, _defaultResolution);
        }

        private void Zoom_Invoked(RadialControllerMenuItem sender, object args)
        {
            ReleaseFunction();
            _function = new ZoomWheelFunction(_radialController, _onScreen, _screenPos, _screenBounds, _defaultResolution);
        }

        private void Undo_Invoked(RadialControllerMenuItem sender, object args)
        {
            ReleaseFunction();
            _function = new UndoWheelFunction(_radialController, _onScreen, _screenPos, _screenBounds, _defaultResolution);
        }

        private void ToolChest_Invoked(RadialControllerMenuItem sender, object args)
        {
            ReleaseFunction();
            _function = new ToolchestWheelFunction(_radialController, _onScreen, _screenPos, _screenBounds, _defaultResolution);
        }

        private void SplitZoom_Invoked(RadialControllerMenuItem sender, object args)
        {
            ReleaseFunction();
            _function = new SplitZoomWheelFunction(_radialController, _onScreen, _screenPos, _screenBounds, _defaultResolution);
        }

        private void Properties_Invoked(RadialControllerMenuItem sender, object args)
        {
            ReleaseFunction();
            _function = new PropertiesWheelFunction(_radialController, _onScreen, _screenPos, _screenBounds, _defaultResolution);
        }

        private void Panel_Invoked(RadialControllerMenuItem sender, object args)
        {
            ReleaseFunction();
            // SelectDockTab is passed as a callback so the panel function can switch to a
            // tab-specific function; that call first runs Exit on the panel function itself
            // through ReleaseFunction.
            _function = new PanelWheelFunction(_radialController, _onScreen, _screenPos, _screenBounds, _defaultResolution, this.SelectDockTab);
        }

        /// <summary>
        /// The rotation, click, control and contact handlers below only forward to the current
        /// function, if any.
        /// </summary>
        private void RadialController_ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            _function?.ButtonClicked(sender, args);
        }

        private void RadialController_ControlAcquired(RadialController sender, RadialControllerControlAcquiredEventArgs args)
        {
            _function?.ControlAcquired(sender, args);
        }

        private void RadialController_ControlLost(RadialController sender, object args)
        {
            _function?.ControlLost(sender, args);
        }

        private void RadialController_RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            _function?.RotationChanged(sender, args);
        }

        /// <summary>
        /// Chooses a function from the tab's runtime type: tool chest and layers tabs get their own
        /// functions, and any other tab gets a generic one that is given the tab.
        /// </summary>
        private void SelectDockTab(DockTab dockTab)
        {
            if (dockTab == null)
            {
                // A null tab leaves the current function untouched.
                return;
            }

            ReleaseFunction();

            if (dockTab is DockTabToolChest)
            {
                 _function = new ToolchestWheelFunction(_radialController, _onScreen, _screenPos, _screenBounds, _defaultResolution);
            }
            else if (dockTab is DockTabLayers)
            {
                _function = new LayersWheelFunction(_radialController, _onScreen, _screenPos, _screenBounds, _defaultResolution);
            }
            else
            {
                _function = new DockTabWheelFunction(_radialController, _onScreen, _screenPos, _screenBounds, dockTab, _defaultResolution);
            }

            // The tab is notified only after the new function is in place.
            dockTab.WheelEnter();
        }

        /// <summary>
        /// Turns an in-memory image into a file-backed stream reference, which the icon-based menu
        /// item factory accepts, and deletes the file on Dispose.
        /// </summary>
        private class IconReference : IDisposable
        {
            /// <summary>
            /// Starts running as soon as the constructor finishes; callers await it to get the
            /// reference.
            /// </summary>
            public readonly Task<RandomAccessStreamReference> GetReference;
            private readonly string _fileName;

            public IconReference(Image pImage)
            {
                _fileName = AFileSource.GetTempFile("temp_icon", ".png");
                // The stream is closed before the async lookup starts, and FileShare.Read permits
                // other readers while it is still open.
                FileStream icon = new FileStream(_fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                pImage.Save(icon, ImageFormat.Png);
                icon.Flush();
                icon.Close();

                // Task.Run runs the StorageFile lookup on the thread pool rather than on the
                // caller's context.
                GetReference = Task.Run(async () =>
                {
                    var tempFile = await global::Windows.Storage.StorageFile.GetFileFromPathAsync(_fileName);
                    return RandomAccessStreamReference.CreateFromFile(tempFile);
                });
            }

            public void Dispose()
            {
                try {
                    // Any exception from the delete is discarded, so a file that cannot be deleted
                    // just stays on disk.
                    File.Delete(_fileName);
                }
                catch { }
            }
        }

        /// <summary>
        /// A COM view of the RadialController activation factory; the factory is typed as
        /// IInspectable-based, which lets the cast in DoInit reach CreateForWindow.
        /// </summary>
        [ComImport]
        [Guid("1B0535C9-57AD-45C1-9D79-AD5C34360513")]
        [InterfaceType(ComInterfaceType.InterfaceIsIInspectable)] 
        interface IRadialControllerInterop
        {
            /// <summary>
            /// Returns a controller bound to the given window handle, typed by the IID passed in
            /// riid.
            /// </summary>
            RadialController CreateForWindow(
                System.IntPtr hwnd,
                [In] ref System.Guid riid); // Expecting IRadialController
        }

        /// <summary>
        /// A COM view of the configuration activation factory, used the same way to get the
        /// configuration for this window.
        /// </summary>
        [ComImport]
        [Guid("787cdaac-3186-476d-87e4-b9374a7b9970")]
        [InterfaceType(ComInterfaceType.InterfaceIsIInspectable)] 
        interface IRadialControllerConfigurationInterop
        {
            RadialControllerConfiguration GetForWindow(
                System.IntPtr hwnd,
                [In] ref System.Guid riid); // Expecting IRadialControllerConfiguration
        }
    }
}
