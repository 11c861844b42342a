/*
 * A themed ToolStrip that styles itself from BBTheme.Theme when created and again whenever
 * BBTheme.ThemeChanged fires, installing a new NorraReltripRenderer built from that theme each
 * time. Construction also places one shared BBToolTip into the internal property stores of the
 * strip and of its overflow drop-down, so item tooltips use that tooltip's settings. Docking sets
 * the padding, WndProc lets the click that activates the window reach the items, and right-button
 * presses and releases are raised again as MouseDownRight and MouseUpRight. MinWidth estimates a
 * width from fixed per-type widths of the visible items.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using System.Reflection;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class NorraReltrip : ToolStrip
    {
        private const UInt32 WM_MOUSEACTIVATE   = 0x0021;
        private const UInt32 MA_ACTIVATEANDEAT  = 0x0002;
        private const UInt32 MA_ACTIVATE        = 0x0001;
        
        private ITheme _theme;

        public event MouseEventHandler MouseDownRight;
        public event MouseEventHandler MouseUpRight;

        /// <summary>
        /// One tooltip instance shared by the strip and its overflow drop-down, since Init stores
        /// it in both; ShowAlways lets it appear even when the form is not active.
        /// </summary>
        private BBToolTip ToolTip = new BBToolTip() { ShowAlways = true, AutomaticDelay = 500, UseAnimation = true };

        /// <summary>
        /// These widths are read only by MinWidth, and each is scaled once, when the instance is
        /// constructed.
        /// </summary>
        private int BUTTON_WIDTH = FormsUtil.ScaleUIHiRes(120);
        private int DROPDOWN_BUTTON_WIDTH = FormsUtil.ScaleUIHiRes(45);
        private int IMAGE_BUTTON_WIDTH = FormsUtil.ScaleUIHiRes(36);
        private int SPLIT_BUTTON_WIDTH = FormsUtil.ScaleUIHiRes(50);
        private int LABEL_WIDTH = FormsUtil.ScaleUIHiRes(150);
        
        public NorraReltrip() : base()
        {
            Init();
        }

        /// <summary>
        /// Init runs after the base constructor has added the given items, so styling and the
        /// tooltip setup apply to a strip that already holds them.
        /// </summary>
        public NorraReltrip(params ToolStripItem[] pItems) : base(pItems)
        {
            Init();
        }

        /// <summary>
        /// Only items present at the time of the call are changed; items added later keep their own
        /// Alignment.
        /// </summary>
        public void AlignItemsRight()
        {
            foreach(ToolStripItem oItem in Items)
            {
                oItem.Alignment = ToolStripItemAlignment.Right;
            }
        }

        private void Init()
        {
            // The first assignment takes effect whenever BBTheme.Theme is not null, because _theme
            // starts out null and the setter compares against it.
            Theme = BBTheme.Theme;
            // ThemeChanged holds this toolstrip weakly; Dispose removes the handler, so a disposed
            // toolstrip is not restyled before it is collected.
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;
            ImageScalingSize = FormsUtil.ImageScalingSize;
            Margin = new Padding(0);
            Padding = new Padding(0);
            // The next steps use non-public WinForms members: ToolStrip's static PropToolTip key
            // and Control's Properties store, whose SetObject puts ToolTip under that key so the
            // strip shows item tooltips through this BBToolTip. This depends on those members
            // existing under these names in the running framework, because a null FieldInfo,
            // PropertyInfo or MethodInfo would make the following lines throw.
            FieldInfo fieldInfo = typeof(ToolStrip).GetField("PropToolTip", BindingFlags.Static | BindingFlags.NonPublic);
            Int32 val = (Int32)fieldInfo.GetValue(this);
            PropertyInfo propertyInfo = typeof(Control).GetProperty("Properties", BindingFlags.Instance | BindingFlags.NonPublic);
            Object propertyStore = propertyInfo.GetValue(this);
            MethodInfo methodInfo = propertyStore.GetType().GetMethod("SetObject", BindingFlags.Instance | BindingFlags.Public);
            methodInfo.Invoke(propertyStore, new Object[] { val, ToolTip });

            // The overflow drop-down is a ToolStrip of its own with a separate property store, so
            // the same tooltip is stored there as well; the static key read through it is the same
            // key.
            ToolStrip overflow = OverflowButton.DropDown;
            Int32 val1 = (Int32)fieldInfo.GetValue(overflow);
            Object propertyStore1 = propertyInfo.GetValue(overflow);
            methodInfo.Invoke(propertyStore1, new Object[] { val1, ToolTip });
        }

        private void BBTheme_ThemeChanged(object sender, EventArgs e)
        {
            Theme = BBTheme.Theme;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
            }
            base.Dispose(disposing);
        }

        protected override void OnDockChanged(EventArgs e)
        {
            // With 12 base pixels, a strip docked Left or Right gets Padding(12, 0, 12, 0) after
            // scaling, Top or Bottom gets Padding(0, 12, 0, 12), and None or Fill go back to zero.
            int paddingAmount = FormsUtil.ScaleUIHiRes(12);
            switch (Dock)
            {
                case DockStyle.Left:
                case DockStyle.Right:
                    Padding = new Padding(paddingAmount, 0, paddingAmount, 0);
                    break;
                case DockStyle.Top:
                case DockStyle.Bottom:
                    Padding = new Padding(0, paddingAmount, 0, paddingAmount);
                    break;
                default:
                    Padding = new Padding(0);
                    break;
            }
            // The padding is set before the base call, so DockChanged handlers already see the new
            // padding.
            base.OnDockChanged(e);
        }
        
        /// <summary>
        /// Declared again only to hide the property from the property grid and from designer
        /// serialization; reads and writes go straight to the base.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool ShowItemToolTips
        {
            get { return base.ShowItemToolTips; }
            set { base.ShowItemToolTips = value;  }
        }

        /// <summary>
        /// Adds a fixed width for each Available item, chosen by exact type: a NorraReltripButton
        /// counts IMAGE_BUTTON_WIDTH when it has an image and BUTTON_WIDTH when it has none, and
        /// drop-down, split and label items count their own widths. The GetType() equality means
        /// derived types such as NorraReltripColorPicker, and all other item types, add nothing.
        /// Example in base values: an image button, a text button and a label give 36 + 120 + 150 =
        /// 306.
        /// </summary>
        public int MinWidth
        {
            get
            {
                int userWidth = 0;
                foreach (Object item in Items)
                {
                    if (item is ToolStripItem && (item as ToolStripItem).Available)
                    {
                        if (item.GetType() == typeof(NorraReltripButton))
                        {
                            if((item as ToolStripButton).Image != null)
                            {
                                userWidth += IMAGE_BUTTON_WIDTH;
                            }
                            else
                            {
                                userWidth += BUTTON_WIDTH;
                            }
                        }
                        else if(item.GetType() == typeof(NorraReltripDropDownButton))
                        {
                            userWidth += DROPDOWN_BUTTON_WIDTH;
                        }
                        else if (item.GetType() == typeof(NorraReltripSplitButton))
                        {
                            userWidth += SPLIT_BUTTON_WIDTH;
                        }
                        else if (item.GetType() == typeof(NorraReltripLabel))
                        {
                            userWidth += LABEL_WIDTH;
                        }
                    }
                }
                return userWidth;
            }
        }
        
        /// <summary>
        /// Hidden from the designer so that a serialized color cannot override the one the Theme
        /// setter writes through this property.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        /// <summary>
        /// Init assigns FormsUtil.ImageScalingSize, and because this property is not serialized,
        /// designer code adds no assignment that would replace it.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public Size ImageScalingSize
        {
            get
            {
                return base.ImageScalingSize;
            }
            set
            {
                base.ImageScalingSize = value;
            }
        }

        /// <summary>
        /// Write-only, and it acts only when the theme changes. A null theme keeps the current
        /// colors and renderer but still repaints, while a non-null theme sets the strip, overflow
        /// button and overflow drop-down colors and installs a new renderer.
        /// </summary>
        private ITheme Theme
        {
            set
            {
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    if(_theme != null)
                    {
                        BackColor = _theme.UIBackgroundColor;
                        OverflowButton.BackColor = _theme.ControlFillColor;
                        OverflowButton.DropDown.BackColor = _theme.UIForegroundColor;
                        // Gives the overflow drop-down 5 scaled pixels of padding on every side.
                        OverflowButton.DropDown.Padding = new Padding(FormsUtil.ScaleUIHiRes(5));
                        this.Renderer = new NorraReltripRenderer(_theme);
                    }
                    Invalidate();
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Base handling runs first so that m.Result holds its answer. When that answer is
            // MA_ACTIVATEANDEAT, which activates the window and discards the mouse message, it is
            // replaced with MA_ACTIVATE, so the click that activates the window is also delivered
            // to the strip.
            base.WndProc(ref m);
            if (m.Msg == WM_MOUSEACTIVATE)
            {
                if (m.Result == (IntPtr)MA_ACTIVATEANDEAT)
                {
                    m.Result = (IntPtr)MA_ACTIVATE; // Turn off the Mouse Eat
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs mea)
        {
            // The base runs first, so item handling and ordinary MouseDown subscribers see the
            // press before MouseDownRight is raised.
            base.OnMouseDown(mea);

            if (mea.Button == MouseButtons.Right)
            {
                MouseDownRight?.Invoke(this, mea);
            }
        }

        protected override void OnMouseUp(MouseEventArgs mea)
        {
            // The base runs first, so MouseUpRight fires after the normal MouseUp handling, and
            // only for the right button.
            base.OnMouseUp(mea);

            if (mea.Button == MouseButtons.Right)
            {
                MouseUpRight?.Invoke(this, mea);
            }
        }
    }
}
