/*
 * Binds a Windows radial controller to the main application window once the application finishes
 * loading, builds its menu, and routes each subscribed controller event to a single current wheel
 * function. Menu item Invoked handlers, and screen contacts that land over an active dock tab, end
 * the current function with Exit and construct a new one. Each new function receives the shared
 * on-screen flag, the last contact position and bounds, and the default resolution. Paint and
 * refresh requests go to the same function, and with no function every event is ignored.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Tasks;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Tools;
using Mirilix.Revu;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Dock.ADockTabs;
using Mirilix.Windows.Forms.ComboBoxes;
using Mirilix.Windows.PDF.Graphics.DocumentCanvasExtension;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.View;

using Windows.UI.Input;
using Windows.Storage;
using Mirilix.Windows.Wheel.Properties;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;

namespace Mirilix.Windows.Wheel
{
    public class WheelManager : IWheelManager
    {
        /// <summary>
        /// Stays null until DoInit runs, and the menu items and event handlers are only set up
        /// there.
        /// </summary>
        private RadialController _radialController;
        /// <summary>
        /// The one active function, reassigned only after ReleaseFunction so the previous
        /// function's Exit runs first.
        /// </summary>
        private AWheelFunction _function;
        private Form _form;

        private RadialControllerMenuItem _scrollItem;
        private RadialControllerMenuItem _zoomItem;
        private RadialControllerMenuItem _undoRedoItem;
        private RadialControllerMenuItem _toolChestItem;
        private RadialControllerMenuItem _panelItem;
        private RadialControllerMenuItem _splitZoomItem;
        private RadialControllerMenuItem _propertiesItem;
        /// <summary>
        /// Set while a contact is on screen and copied into each new function at construction; the
        /// position and bounds below are not reset when contact ends.
        /// </summary>
        private bool _onScreen;
        /// <summary>
        /// Set to 10 in DoInit and passed to every function constructor.
        /// </summary>
        private double _defaultResolution;

        private BBRectangleF _screenBounds = BBRectangleF.Empty;
        private BBPointF _screenPos = BBPointF.Empty;

        public bool SyncAllowed
        {
            // True when no function is active; otherwise the current function decides.
            get { return _function == null || _function.SyncAllowed; }
        }

        public WheelManager()
        {
            // If Core is null here, DoInit never runs and no controller is created.
            if (Redline.Core is not null)
            {
                Redline.Core.OnRedlineLoadComplete += Core_OnRedlineLoadComplete;
            }
            _function = null;
        }

        private void Core_OnRedlineLoadComplete()
        {
            // BeginInvoke posts DoInit to the thread that owns the RevuControl handle, so window
            // and controller setup run on that control's UI thread rather than inside the event
            // raiser.
            Revu.Application.RevuControl.BeginInvoke((Action)DoInit);
        }

        private void DoInit()
        {
            _form = Revu.Application.RevuControl.FindForm();

            // Created through the COM interop factory so the controller is tied to the form's
            // window handle; the IID is read from the projected IRadialController interface.
            var interop = (IRadialControllerInterop)WindowsRuntimeMarshal.GetActivationFactory(typeof(global::Windows.UI.Input.RadialController));
            var IID_IRadialController = typeof(RadialController).GetInterface("IRadialController").GUID;
            _radialController = interop.CreateForWindow(_form.Handle, ref IID_IRadialController);

            _defaultResolution = 10;

            var configInterop = (IRadialControllerConfigurationInterop)WindowsRuntimeMarshal.GetActivationFactory(typeof(global::Windows.UI.Input.RadialControllerConfiguration));
            var IID_IRadialControllerConfiguration = typeof(global::Windows.UI.Input.RadialControllerConfiguration).GetInterface("IRadialControllerConfiguration").GUID;

            var config = configInterop.GetForWindow(_form.Handle, ref IID_IRadialControllerConfiguration);
            // Only the system Scroll item stays in the system menu; the custom items below are
            // added alongside it.
            config.SetDefaultMenuItems(new RadialControllerSystemMenuItemKind[] { RadialControllerSystemMenuItemKind.Scroll });

            // idx is the position each new item lands at, so it can be read back by index to
            // attach its Invoked handler; every Add must be matched by idx++ to keep the two
            // aligned.
            var idx = _radialController.Menu.Items.Count;
            // Create a menu item for scrolling
            _scrollItem = RadialControllerMenuItem.CreateFromKnownIcon(WheelStrings.StrScroll, RadialControllerMenuKnownIcon.Scroll);
            _radialController.Menu.Items.Add(_scrollItem);
            var scroll = _radialController.Menu.Items[idx];
            scroll.Invoked += Scroll_Invoked;
            idx++;
            //Create a menu item for zooming
            _zoomItem = RadialControllerMenuItem.CreateFromKnownIcon(WheelStrings.StrZoom, RadialControllerMenuKnownIcon.Zoom);
            _radialController.Menu.Items.Add(_zoomItem);
            var zoom = _radialController.Menu.Items[idx];
            zoom.Invoked += Zoom_Invoked;
            idx++;
            // Create a menu item for undo/redo
            _undoRedoItem = RadialControllerMenuItem.CreateFromKnownIcon(WheelStrings.StrUndo, RadialControllerMenuKnownIcon.UndoRedo);
            _radialController.Menu.Items.Add(_undoRedoItem);
            var undo = _radialController.Menu.Items[idx];
            undo.Invoked += Undo_Invoked;
            idx++;

            // In view mode the tool chest item and its idx increment are both skipped, so the
            // later indices still match.
            if (!Redline.Core.IsInViewMode)
            {
                // Create a menu item for ToolChest
                using (var iconReference = new IconReference(Resources.ec_icons_tool_chest))
                {
                    // The icon's temp file is deleted when this using block ends, after
                    // CreateFromIcon has run.
                    _toolChestItem = RadialControllerMenuItem.CreateFromIcon(WheelStrings.StrToolChest, iconReference.Reference);
                    _radialController.Menu.Items.Add(_toolChestItem);
                    var tool_chest = _radialController.Menu.Items[idx];
                    tool_chest.Invoked += ToolChest_Invoked;
                    idx++;
                }
            }

            // Create a menu item for split zoom
            using (var iconReference = new IconReference(Resources.ec_icons_split_screen))
            {
                _splitZoomItem = RadialControllerMenuItem.CreateFromIcon(WheelStrings.StrSplitZoom, iconReference.Reference);
                _radialController.Menu.Items.Add(_splitZoomItem);
                var split_zoom = _radialController.Menu.Items[idx];
                split_zoom.Invoked += SplitZoom_Invoked;
                idx++;
            }

            // Create a menu item for properties
            using (var iconReference = new IconReference(Resources.ec_icons_properties))
            {
                _propertiesItem = RadialControllerMenuItem.CreateFromIcon(WheelStrings.StrProperties, iconReference.Reference);
                _radialController.Menu.Items.Add(_propertiesItem);
                var properties = _radialController.Menu.Items[idx];
                properties.Invoked += Properties_Invoked;
                idx++;
            }

            // Create a menu item for panel
            using (var iconReference = new IconReference(Resources.ec_icons_tab_access))
            {
                _panelItem = RadialControllerMenuItem.CreateFromIcon(WheelStrings.StrPanel, iconReference.Reference);
                _radialController.Menu.Items.Add(_panelItem);
                var panel = _radialController.Menu.Items[idx];
                panel.Invoked += Panel_Invoked;
                idx++;
            }
            // Add event handlers to control the whole radial controller
            _radialController.ButtonClicked += RadialController_ButtonClicked;
            // Until a menu item or dock tab creates a function, each of these handlers does
            // nothing.
            _radialController.RotationChanged += RadialController_RotationChanged;
            _radialController.ControlAcquired += RadialController_ControlAcquired;
            _radialController.ControlLost += RadialController_ControlLost;
            _radialController.ScreenContactStarted += RadialController_ScreenContactStarted;
            _radialController.ScreenContactContinued += RadialController_ScreenContactContinued;
            _radialController.ScreenContactEnded += RadialController_ScreenContactEnded;

            // Select zoom at the start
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

        private void RadialController_ScreenContactStarted(RadialController sender, RadialControllerScreenContactStartedEventArgs args)
        {
            // Stored for any function created later, including the one SelectDockTab may create
            // just below.
            _onScreen = true;
            _screenPos = new BBPointF((float)args.Contact.Position.X, (float)args.Contact.Position.Y);
            _screenBounds = new BBRectangleF((float)args.Contact.Bounds.X, (float)args.Contact.Bounds.Y, (float)args.Contact.Bounds.Width, (float)args.Contact.Bounds.Height);

            // The contact position is treated as form-client coordinates and converted to screen
            // coordinates for hit-testing dock tabs.
            Point pt = new Point((int)_screenPos.X, (int)_screenPos.Y);
            pt = _form.PointToScreen(pt);
            DockTab tab = FindDockTabFromPoint(pt);
            // A tab under the contact replaces the current function before the event is forwarded,
            // so the new function receives this contact start; with no tab, the existing function
            // receives it.
            SelectDockTab(tab);

            _function?.ScreenContactStarted(sender, args, pt);
        }

        private DockTab FindDockTabFromPoint(Point pScreenPoint)
        {
            // Returns the first loaded, active tab whose client area contains the point, in
            // DockTabLookup order, or null when none matches.
            foreach (DockTabItem item in Redline.Core.DockTabLookup)
            {
                if (item.IsLoaded)
                {
                    DockTab dockTab = item.GetDockTab();
                    if (dockTab.IsActive())
                    {
                        var pt = dockTab.PointToClient(pScreenPoint);
                        if (dockTab.ClientRectangle.Contains(pt))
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
            // Only the flag is cleared; _screenPos and _screenBounds keep the last contact's
            // values.
            _onScreen = false;
            _function?.ScreenContactEnded(sender, args);
        }

        private void ReleaseFunction()
        {
            // With no function this does nothing, so every handler can call it unconditionally.
            if (_function is not null)
            {
                _function.Exit();
                _function = null;
            }
        }

        private void Scroll_Invoked(RadialControllerMenuItem sender, object args)
        {
            ReleaseFunction();
            // Each menu selection builds a fresh function from the current contact state instead
            // of reusing an earlier one.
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
            // The panel function gets SelectDockTab as a callback; calling it releases whichever
            // function is current at that moment and installs the tab's function.
            _function = new PanelWheelFunction(_radialController, _onScreen, _screenPos, _screenBounds, _defaultResolution, SelectDockTab);
        }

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
        /// Like the menu handlers, this calls Exit on the previous function before replacing
        /// _function. A null tab leaves the current function in place.
        /// </summary>
        private void SelectDockTab(DockTab dockTab)
        {
            if (dockTab is not null)
            {
                ReleaseFunction();
                // Tool chest and layers tabs get dedicated functions; any other tab gets the
                // generic DockTabWheelFunction, which also receives the tab itself.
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
                // WheelEnter runs after the new function is in place, for every tab type.
                dockTab.WheelEnter();
            }
        }

        //Exposes COM interfaces which aren't currently available through the Windows Runtime API
        #region Interop

        [Guid("1B0535C9-57AD-45C1-9D79-AD5C34360513")]
        [InterfaceType(ComInterfaceType.InterfaceIsIInspectable)]
        interface IRadialControllerInterop
        {
            /// <summary>
            /// Returns a controller bound to hwnd; riid must be the IRadialController IID read in
            /// DoInit.
            /// </summary>
            RadialController CreateForWindow(
               [In] IntPtr hwnd,
               [In] ref Guid riid);
        }

        [Guid("787cdaac-3186-476d-87e4-b9374a7b9970")]
        [InterfaceType(ComInterfaceType.InterfaceIsIInspectable)]
        interface IRadialControllerConfigurationInterop
        {
            /// <summary>
            /// Same pattern for the per-window configuration, used in DoInit to choose the system
            /// menu items.
            /// </summary>
            RadialControllerConfiguration GetForWindow(
                [In] IntPtr hwnd,
                [In] ref Guid riid);
        }
        #endregion

        /// <summary>
        /// Turns a Bitmap into a RandomAccessStreamReference by saving it as a PNG temp file,
        /// because CreateFromIcon takes a stream reference rather than a Bitmap; Dispose only
        /// deletes that file.
        /// </summary>
        private class IconReference : IDisposable
        {
            private string _fileName;
            private RandomAccessStreamReference _streamRef;

            public IconReference(Bitmap pImage)
            {
                _fileName = AFileSource.GetTempFile("temp_icon", ".png");

                // FileShare.Read lets readers open the file while it is written, and the stream is
                // closed before the StorageFile lookup opens it.
                FileStream stream = new FileStream(_fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                pImage.Save(stream, ImageFormat.Png);
                stream.Flush();
                stream.Close();

                // The async lookup runs on a thread-pool task and .Result waits for it, so the
                // constructor stays synchronous.
                var getIconTask = Task.Run(async () => { return await StorageFile.GetFileFromPathAsync(_fileName); });
                _streamRef = RandomAccessStreamReference.CreateFromFile(getIconTask.Result);
            }

            public RandomAccessStreamReference Reference
            {
                get { return _streamRef; }
            }

            public void Dispose()
            {
                // Delete errors are swallowed, so Dispose never throws even if the file cannot be
                // removed.
                try { File.Delete(_fileName); } catch { }
            }
        }
    }
}
