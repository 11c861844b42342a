/*
 * Lets the wheel jump between dock panels through a drop-down menu. The constructor builds a menu
 * with one item per dock tab and shows it at the mouse cursor. Rotation moves a highlighted item
 * cyclically through the menu, and a press clicks that item, which shows its tab, makes it active
 * in its dock parent and reports it through the selectTab callback. If nothing is highlighted, a
 * press hides the menu instead. Exit closes and disposes the menu, after which rotation and
 * presses do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Dock.ADockTabs;
using Mirilix.Windows.Utilities.UI.Support;

using Windows.UI.Input;

namespace Mirilix.Windows.Wheel
{
    internal class PanelWheelFunction : AWheelFunction
    {
        public PanelWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution, Action<DockTab> selectTab) : base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            _selectTab = selectTab;

            controller.UseAutomaticHapticFeedback = true;
            controller.RotationResolutionInDegrees = _defaultResolution;
            // _panelDropDown is an instance field that starts null, so this branch runs on every
            // construction and each instance builds its own menu.
            if (_panelDropDown == null)
            {
                _panelDropDown = new ToolStripDropDownMenu();
                _panelDropDown.ImageScalingSize = FormsUtil.ImageScalingSize;
                // The delegate gets the chosen DockTabItem, shows its tab, sets it as its parent's
                // active tab and then hands it to _selectTab.
                var tabbies = Revu.Application.DockContainer.BuildDockTabMenuItemList(delegate (DockTabItem pDockTabItem)
                {
                    DockTab d = pDockTabItem.GetDockTab();
                    d.ShowTab();
                    d.DockParent.ActiveTab = d;
                    _selectTab(d);
                });
                _panelDropDown.Items.AddRange(tabbies);
                _panelDropDown.Closing += _panelDropDown_Closing;
            }
            // Clearing the selection makes the first rotation start from an end of the list, the
            // first item going forward or the last going back.
            _selectedItem = null;
            // The menu opens at the mouse pointer, not at the wheel's on-screen contact position.
            _panelDropDown.Show(Cursor.Position);
        }

        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            if (_selectedItem != null)
            {
                // PerformClick runs the item's click handling, and the selection is cleared so a
                // second press hides the menu rather than clicking again.
                _selectedItem.PerformClick();
                _selectedItem = null;
            }
            else if(_panelDropDown != null && _panelDropDown.Visible)
            {
                _panelDropDown.Hide();
                Redline.DoMessageDebug("Forced Call to Hide");
            }
        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            if (args.RotationDeltaInDegrees > 0)
                NextPanel();
            else
                PreviousPanel();
        }

        #region Implementation of Panel Jumping
        private ToolStripDropDownMenu _panelDropDown = null;
        private ToolStripMenuItem _selectedItem = null;
        private Action<DockTab> _selectTab;

        private void _panelDropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            Redline.DoMessageDebug("Closing: " + e.CloseReason);
        }

        /// <summary>
        /// Moves forward only while the menu is visible. For example, with 5 items and no selection
        /// the index goes from -1 to 0, the first item, and from the last item, 4, it goes to 5 and
        /// wraps to 0.
        /// </summary>
        private void NextPanel()
        {
            if(_panelDropDown != null)
            {
                if (_panelDropDown.Visible)
                {
                    int index = -1;
                    if (_selectedItem != null)
                        index = _panelDropDown.Items.IndexOf(_selectedItem);
                    index++;
                    if (index >= _panelDropDown.Items.Count) index = 0;
                    _selectedItem = _panelDropDown.Items[index] as ToolStripMenuItem;
                    _selectedItem.Select();
                }
            }
        }

        private void PreviousPanel()
        {
            if(_panelDropDown != null)
            {
                if(_panelDropDown.Visible)
                {
                    // Starting at Count means the first backward step with no selection lands on
                    // the last item. With 5 items, 5 becomes 4, and from item 0 the index goes to
                    // -1 and wraps to 4.
                    int index = _panelDropDown.Items.Count;
                    if (_selectedItem != null)
                        index = _panelDropDown.Items.IndexOf(_selectedItem);
                    index--;
                    if (index < 0) index = _panelDropDown.Items.Count - 1;
                    _selectedItem = _panelDropDown.Items[index] as ToolStripMenuItem;
                    _selectedItem.Select();
                }
            }
        }
        #endregion

        /// <summary>
        /// Nulling the menu after disposing it is what lets NextPanel and PreviousPanel's null
        /// checks skip any later events.
        /// </summary>
        public override void Exit()
        {
            if (_panelDropDown != null)
            {
                _panelDropDown.Close();
                _panelDropDown.Dispose();
                _panelDropDown = null;
            }
            _selectedItem = null;
        }
    }
}
