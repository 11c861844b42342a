/*
 * Turns the dial into a panel picker. The constructor fills a drop-down menu with the items built
 * by the dock container and shows it at the mouse cursor; rotation moves a highlighted item round
 * the list, and a press clicks it. Clicking runs the callback built here, which shows the tab,
 * makes it its dock parent's active tab and then passes it to the selectTab delegate. Exit closes,
 * unhooks and disposes the menu.
 */
using System.Windows.Forms;
using global::Windows.UI.Input;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Framework.Dock;
using Mirilix.Windows.Wheel;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Graphics;
using System;

namespace Mirilix.Windows.UWP.WheelManager
{
    using Redline = Mirilix.Framework.Redline;

    public class PanelWheelFunction : AWheelFunction
    {
        ToolStripDropDownMenu _panelDropDown;
        /// <summary>
        /// Item highlighted by the last rotation; null means nothing is highlighted, which makes
        /// the next press hide the menu instead of clicking.
        /// </summary>
        ToolStripMenuItem _selectedItem;

        public PanelWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution, Action<DockTab> selectTab)
            : base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            controller.UseAutomaticHapticFeedback = true;
            controller.RotationResolutionInDegrees = _defaultResolution;
            if (_panelDropDown == null)
            {
                _panelDropDown = new ToolStripDropDownMenu();
                _panelDropDown.ImageScalingSize = FormsUtil.ImageScalingSize;
                ToolStripMenuItem[] items = Revu.Application.DockContainer.BuildDockTabMenuItemList((pDockTabItem) => {
                    DockTab pDockTab = pDockTabItem.GetDockTab();
                    pDockTab.ShowTab();
                    pDockTab.DockParent.ActiveTab = pDockTab;
                    selectTab(pDockTab);
                });
                _panelDropDown.Items.AddRange(items);
                _panelDropDown.Closing += _panelDropDown_Closing;
            }
            // A newly shown menu starts with nothing highlighted, so the first rotation lands on
            // the first or the last item.
            _selectedItem = null;
            _panelDropDown.Show(Cursor.Position);
        }

        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            if (_selectedItem != null)
            {
                _selectedItem.PerformClick();
                // Cleared so a second press without further rotation hides the menu rather than
                // clicking the same item again.
                _selectedItem = null;
            }
            else if (_panelDropDown != null && _panelDropDown.Visible)
            {
                _panelDropDown.Hide();
                Redline.DoMessageDebug("Forced Call to Hide");
            }
        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            if (args.RotationDeltaInDegrees > 0)
            {
                NextPanel();
            }
            else
            {
                PreviousPanel();
            }
        }

        /// <summary>
        /// Only logs the close reason; the close is not cancelled.
        /// </summary>
        private void _panelDropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            Redline.DoMessageDebug("Closing: " + e.CloseReason.ToString());
        }       

        private void NextPanel()
        {
            // Rotation is ignored once the menu has been hidden or disposed.
            if (_panelDropDown != null && _panelDropDown.Visible)
            {
                // Starting at -1 means that with nothing highlighted the first forward step lands
                // on index 0; with four items, index 3 steps to 4, which wraps to 0.
                int currentIndex = -1;
                if (_selectedItem != null)
                {
                    currentIndex = _panelDropDown.Items.IndexOf(_selectedItem);
                }
                currentIndex += 1;
                if (currentIndex >= _panelDropDown.Items.Count)
                {
                    currentIndex = 0;
                }
                _selectedItem = _panelDropDown.Items[currentIndex] as ToolStripMenuItem;
                _selectedItem.Select();
            }
        }

        private void PreviousPanel()
        {
            if (_panelDropDown != null && _panelDropDown.Visible)
            {
                // Starting at Count means that with nothing highlighted the first backward step
                // lands on the last item; with four items, index 0 steps to -1, which wraps to 3.
                int currentIndex = _panelDropDown.Items.Count;
                if (_selectedItem != null)
                {
                    currentIndex = _panelDropDown.Items.IndexOf(_selectedItem);
                }
                currentIndex -= 1;
                if (currentIndex < 0)
                {
                    currentIndex = _panelDropDown.Items.Count - 1;
                }
                _selectedItem = _panelDropDown.Items[currentIndex] as ToolStripMenuItem;
                _selectedItem.Select();
            }
        }

        public override void Exit()
        {
            if (_panelDropDown != null)
            {
                _panelDropDown.Close();
                // The handler is removed before Dispose and the fields are nulled, so later
                // rotations and presses find no menu and do nothing.
                _panelDropDown.Closing -= _panelDropDown_Closing;
                _panelDropDown.Dispose();
                _panelDropDown = null;
                _selectedItem = null;
            }
        }
    }
}
