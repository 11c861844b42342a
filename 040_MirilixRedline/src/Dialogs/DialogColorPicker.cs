/*
 * Shows a borderless, top-most colour palette as a drop-down next to a control and hands the
 * chosen colour back to the caller. ShowColorPicker builds the form, shows it without blocking,
 * and pumps messages until the static FormClosed handler sets the shared closed flag. It then
 * reads back the chosen colour and result. A swatch click, the no-colour button or an accepted
 * custom colour sets the result to OK and closes the form. Losing focus closes it with the result
 * left at Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using DradeZa;

namespace Mirilix.Redline.Dialogs
{
    using Redline = Mirilix.Framework.Redline;

    public class DialogColorPicker : Form
    {
        private enum PanelDrawStateEnu
        {
            Normal = 0,
            Over = 1,
            Down = 2
        }
        private IContainer components;
        private Panel panelContainer;
        private Button buttonNoColor;
        private ColorDialog colorDialog;
        private Panel panelColors;
        private Panel[] colorPanels;
        private Button buttonCustom;
        /// <summary>
        /// Shared palette, used whenever the caller passes no colours; it holds 40 entries, which
        /// lay out as 5 rows of 8.
        /// </summary>
        private static Color[] defaultColors;
        private Color[] colors;
        private static object lockObject;
        /// <summary>
        /// Set by Picker_FormClosed and polled by ShowColorPicker. It is static, so it tracks one
        /// open picker at a time, guarded by lockObject.
        /// </summary>
        private static bool closed;
        private Redline redline;
        private Color selectedColor;
        /// <summary>
        /// True while the custom ColorDialog is modal, so the Deactivate it causes does not close
        /// the picker.
        /// </summary>
        private bool customDialogOpen;
        /// <summary>
        /// Starts as Cancel and changes to OK only when a colour is actually chosen.
        /// </summary>
        private DialogResult result;

        private int rows;
        private int columns;
        protected override CreateParams CreateParams {
            get {
                return FormsUtil.CreateParamsForDropShadow(base.CreateParams);
            }
        }
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private DialogColorPicker(Point pLocation, Redline pRedline, Color[] pColors, Control pControl, Color pColor, bool pAllowNoColor, bool pAllowCustom) {
            this.redline = pRedline;
            // Set before anything can close the form, so a close by deactivation reports Cancel.
            this.result = DialogResult.Cancel;
            // Must run before the buttons below are resized or hidden, because it creates them.
            this.InitializeComponent();
            this.customDialogOpen = false;
            this.colors = pColors;
            if (this.colors == null) {
                this.colors = DialogColorPicker.defaultColors;
            }
            // At most 8 swatches per row. An empty array gives 0 columns, 1 row and no swatches.
            this.columns = Math.Min(8, this.colors.Length);
            if (this.columns < 8) {
                this.rows = 1;
            } else {
                // Rounds up to whole rows of 8: 40 colours give 47/8 = 5 rows, and 41 colours give
                // 48/8 = 6.
                this.rows = (this.colors.Length + 7) / this.columns;
            }
            this.selectedColor = pColor;
            this.Location = pLocation;
            if (!pAllowNoColor) {
                // A zero height removes the hidden button's share of the form height computed
                // below.
                this.buttonNoColor.Height = 0;
                this.buttonNoColor.Visible = false;
            }
            if (!pAllowCustom) {
                this.buttonCustom.Height = 0;
                this.buttonCustom.Visible = false;
            }
            // Each swatch takes 16 px plus a 2 px gap, with a 5 px margin each side. With 8
            // columns the form is 8*18+10 = 154 px wide.
            this.Width = this.columns * 18 + 10;
            this.Height = this.rows * 18 + 10 + this.buttonCustom.Height + this.buttonNoColor.Height;
            // Keeps the picker on the screen that shows pControl. It moves the form left or up
            // only by the amount it overflows the right or bottom edge.
            Rectangle workingArea = Screen.GetWorkingArea(pControl);
            if (this.Right > workingArea.Right) {
                this.Location = new Point(this.Location.X - (this.Right - workingArea.Right), this.Location.Y);
            }
            if (this.Bottom > workingArea.Bottom) {
                this.Location = new Point(this.Location.X, this.Location.Y - (this.Bottom - workingArea.Bottom));
            }
            // Runs last, because the swatch layout reads columns.
            this.InitializeColors();
        }
        private void InitializeComponent() {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogColorPicker));
            this.panelContainer = new Panel();
            this.panelColors = new Panel();
            this.buttonCustom = new Button();
            this.buttonNoColor = new Button();
            this.colorDialog = new ColorDialog();
            this.panelContainer.SuspendLayout();
            base.SuspendLayout();
            this.panelContainer.Controls.Add(this.panelColors);
            this.panelContainer.Controls.Add(this.buttonCustom);
            this.panelContainer.Controls.Add(this.buttonNoColor);
            componentResourceManager.ApplyResources(this.panelContainer, "panelContainer");
            this.panelContainer.Name = "panelContainer";
            this.panelContainer.Paint += new PaintEventHandler(this.PaintContainer);
            componentResourceManager.ApplyResources(this.panelColors, "panelColors");
            this.panelColors.Name = "panelColors";
            componentResourceManager.ApplyResources(this.buttonCustom, "buttonCustom");
            this.buttonCustom.Name = "buttonCustom";
            this.buttonCustom.UseVisualStyleBackColor = true;
            this.buttonCustom.Click += new EventHandler(this.Custom_Click);
            componentResourceManager.ApplyResources(this.buttonNoColor, "buttonNoColor");
            this.buttonNoColor.Name = "buttonNoColor";
            this.buttonNoColor.UseVisualStyleBackColor = true;
            this.buttonNoColor.Click += new EventHandler(this.TransColor_Click);
            this.colorDialog.FullOpen = true;
            this.colorDialog.SolidColorOnly = true;
            componentResourceManager.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.panelContainer);
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = "DialogColorPicker";
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.TopMost = true;
            this.Deactivate += new EventHandler(this.Dialog_Deactivate);
            this.panelContainer.ResumeLayout(false);
            base.ResumeLayout(false);
        }
        static DialogColorPicker() {
            Color[] rgb = new Color[40];
            rgb[0] = Color.FromArgb(0, 0, 0);
            rgb[1] = Color.FromArgb(153, 51, 0);
            rgb[2] = Color.FromArgb(51, 51, 0);
            rgb[3] = Color.FromArgb(0, 51, 0);
            rgb[4] = Color.FromArgb(0, 51, 102);
            rgb[5] = Color.FromArgb(0, 0, 128);
            rgb[6] = Color.FromArgb(51, 51, 153);
            rgb[7] = Color.FromArgb(51, 51, 51);
            rgb[8] = Color.FromArgb(128, 0, 0);
            rgb[9] = Color.FromArgb(255, 102, 0);
            rgb[10] = Color.FromArgb(128, 128, 0);
            rgb[11] = Color.FromArgb(0, 128, 0);
            rgb[12] = Color.FromArgb(0, 128, 128);
            rgb[13] = Color.FromArgb(0, 0, 255);
            rgb[14] = Color.FromArgb(102, 102, 153);
            rgb[15] = Color.FromArgb(128, 128, 128);
            rgb[16] = Color.FromArgb(255, 0, 0);
            rgb[17] = Color.FromArgb(255, 153, 0);
            rgb[18] = Color.FromArgb(153, 204, 0);
            rgb[19] = Color.FromArgb(51, 153, 102);
            rgb[20] = Color.FromArgb(51, 204, 204);
            rgb[21] = Color.FromArgb(51, 102, 255);
            rgb[22] = Color.FromArgb(128, 0, 128);
            rgb[23] = Color.FromArgb(153, 153, 153);
            rgb[24] = Color.FromArgb(255, 0, 255);
            rgb[25] = Color.FromArgb(255, 204, 0);
            rgb[26] = Color.FromArgb(255, 255, 0);
            rgb[27] = Color.FromArgb(0, 255, 0);
            rgb[28] = Color.FromArgb(0, 255, 255);
            rgb[29] = Color.FromArgb(0, 204, 255);
            rgb[30] = Color.FromArgb(153, 51, 102);
            rgb[31] = Color.FromArgb(192, 192, 192);
            rgb[32] = Color.FromArgb(255, 153, 204);
            rgb[33] = Color.FromArgb(255, 204, 153);
            rgb[34] = Color.FromArgb(255, 255, 153);
            rgb[35] = Color.FromArgb(204, 255, 204);
            rgb[36] = Color.FromArgb(204, 255, 255);
            rgb[37] = Color.FromArgb(153, 204, 255);
            rgb[38] = Color.FromArgb(204, 153, 255);
            rgb[39] = Color.FromArgb(255, 255, 255);
            DialogColorPicker.defaultColors = rgb;
            DialogColorPicker.lockObject = new object();
            DialogColorPicker.closed = false;
        }
        /// <summary>
        /// Convenience overload that uses the default palette and always allows custom colours.
        /// </summary>
        public static DialogResult ShowColorPicker(IWin32Window pParent, Redline pRedline, Control pControl, Point pLocation, ref Color pColor, bool pAllowNoColor) {
            return DialogColorPicker.ShowColorPicker(pParent, pRedline, null, pControl, pLocation, ref pColor, pAllowNoColor, true);
        }
        public static DialogResult ShowColorPicker(IWin32Window pParent, Redline pRedline, Color[] pColors, Control pControl, Point pLocation, ref Color pColor, bool pAllowNoColor, bool pAllowCustom) {
            DialogResult result;
            // The lock serialises pickers opened from different threads, because closed is shared
            // static state.
            lock (DialogColorPicker.lockObject) {
                DialogColorPicker dialogColorPicker = new DialogColorPicker(pLocation, pRedline, pColors, pControl, pColor, pAllowNoColor, pAllowCustom);
                dialogColorPicker.FormClosed += new FormClosedEventHandler(DialogColorPicker.Picker_FormClosed);
                // Reset before Show, so a flag left over from an earlier picker does not end this
                // loop at once.
                DialogColorPicker.closed = false;
                dialogColorPicker.Show(pParent);
                // Show is modeless, so this loop keeps the caller waiting while DoEvents lets the
                // picker handle input. The 25 ms sleep stops the loop spinning the CPU.
                while (!DialogColorPicker.closed) {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(25);
                }
                // On Cancel, selectedColor still holds the colour passed in, so the caller's
                // colour comes back unchanged.
                pColor = dialogColorPicker.SelectedColor;
                result = dialogColorPicker.Result;
            }
            return result;
        }
        private static void Picker_FormClosed(object sender, FormClosedEventArgs e) {
            DialogColorPicker.closed = true;
        }
        /// <summary>
        /// Places swatches left to right in 18 px steps and wraps when x passes (columns-1)*18.
        /// With 8 columns the threshold is 126, so x runs 5, 23, …, 131 and then goes back to 5 on
        /// the next row.
        /// </summary>
        private void InitializeColors() {
            int x = 5;
            int y = 5;
            int colorCount = this.colors.Length;
            this.colorPanels = new Panel[colorCount];
            for (int i = 0; i < colorCount; i++) {
                this.colorPanels[i] = new Panel();
                this.colorPanels[i].Height = 16;
                this.colorPanels[i].Width = 16;
                this.colorPanels[i].Location = new Point(x, y);
                if (x < (this.columns - 1) * 18) {
                    x += 18;
                } else {
                    x = 5;
                    y += 18;
                }
                this.colorPanels[i].BackColor = this.colors[i];
                this.colorPanels[i].MouseEnter += new EventHandler(this.Panel_MouseEnter);
                this.colorPanels[i].MouseLeave += new EventHandler(this.Panel_MouseLeave);
                this.colorPanels[i].MouseDown += new MouseEventHandler(this.Panel_MouseDown);
                // Selection happens on mouse release, after MouseDown has drawn the pressed
                // border.
                this.colorPanels[i].MouseUp += new MouseEventHandler(this.BoxColor_MouseClick);
                this.colorPanels[i].Paint += new PaintEventHandler(this.PaintPanel);
                this.panelColors.Controls.Add(this.colorPanels[i]);
            }
        }
        private Color SelectedColor {
            get {
                return this.selectedColor;
            }
        }
        private DialogResult Result {
            get {
                return this.result;
            }
        }
        /// <summary>
        /// Clicking anywhere outside the picker deactivates it, which dismisses it like a
        /// drop-down.
        /// </summary>
        private void Dialog_Deactivate(object sender, EventArgs e) {
            if (!this.customDialogOpen) {
                base.Close();
            }
        }
        /// <summary>
        /// Every repaint draws the normal border, so any hover or pressed look is lost when the
        /// panel is redrawn.
        /// </summary>
        private void PaintPanel(object sender, PaintEventArgs e) {
            Panel panel = sender as Panel;
            this.DrawPanel(e.Graphics, panel, DialogColorPicker.PanelDrawStateEnu.Normal);
        }
        private void BoxColor_MouseClick(object sender, MouseEventArgs e) {
            Panel panel = sender as Panel;
            // The swatch's BackColor is the palette colour assigned in InitializeColors.
            this.selectedColor = panel.BackColor;
            this.result = DialogResult.OK;
            base.Close();
        }
        private void Panel_MouseDown(object sender, MouseEventArgs e) {
            Panel panel = sender as Panel;
            // Draws straight onto the panel, outside a Paint event, to show the pressed state at
            // once. The Graphics is disposed right after.
            Graphics graphics = panel.CreateGraphics();
            this.DrawPanel(graphics, panel, DialogColorPicker.PanelDrawStateEnu.Down);
            graphics.Dispose();
        }
        private void Panel_MouseLeave(object sender, EventArgs e) {
            Panel panel = sender as Panel;
            Graphics graphics = panel.CreateGraphics();
            this.DrawPanel(graphics, panel, DialogColorPicker.PanelDrawStateEnu.Normal);
            graphics.Dispose();
        }
        private void Panel_MouseEnter(object sender, EventArgs e) {
            Panel panel = sender as Panel;
            Graphics graphics = panel.CreateGraphics();
            this.DrawPanel(graphics, panel, DialogColorPicker.PanelDrawStateEnu.Over);
            graphics.Dispose();
        }
        /// <summary>
        /// Over draws a raised bevel, with light top and left edges and dark bottom and right
        /// edges. Down reverses the pens to look sunken, and Normal uses one flat dark border.
        /// </summary>
        private void DrawPanel(Graphics graphics, Panel panel, DialogColorPicker.PanelDrawStateEnu drawState) {
            Pen penTL, penBR;
            switch (drawState)
            {
                case PanelDrawStateEnu.Over:
                    penTL = new Pen(SystemColors.ControlLightLight);
                    penBR = new Pen(SystemColors.ControlDarkDark);
                    break;
                case PanelDrawStateEnu.Down:
                    penTL = new Pen(SystemColors.ControlDarkDark);
                    penBR = new Pen(SystemColors.ControlLightLight);
                    break;
                default:
                    penTL = new Pen(SystemColors.ControlDark);
                    penBR = new Pen(SystemColors.ControlDark);
                    break;
            }
            Rectangle clientRectangle = panel.ClientRectangle;
            Point topLeft = new Point(clientRectangle.Left, clientRectangle.Top);
            // ClientRectangle's Right and Bottom lie one pixel past the last visible pixel, hence
            // the -1.
            Point topRight = new Point(clientRectangle.Right - 1, clientRectangle.Top);
            Point bottomLeft = new Point(clientRectangle.Left, clientRectangle.Bottom - 1);
            Point bottomRight = new Point(clientRectangle.Right - 1, clientRectangle.Bottom - 1);
            graphics.DrawLine(penTL, topLeft, topRight);
            graphics.DrawLine(penTL, topLeft, bottomLeft);
            graphics.DrawLine(penBR, topRight, bottomRight);
            graphics.DrawLine(penBR, bottomLeft, bottomRight);
            penTL.Dispose();
            penBR.Dispose();
        }
        private void TransColor_Click(object sender, EventArgs e) {
            // Transparent stands for "no colour" and is returned with an OK result.
            this.selectedColor = Color.Transparent;
            this.result = DialogResult.OK;
            base.Close();
        }
        private void Custom_Click(object sender, EventArgs e) {
            try {
                // Set first because opening the modal dialog deactivates the picker. The finally
                // block clears it even if the dialog throws.
                this.customDialogOpen = true;
                // Custom colours are kept in preferences as a Count plus entries Color0, Color1,
                // ... holding the ints that ColorDialog.CustomColors uses (the preferences' CustomColors).
                // An entry that is not there reads as 0.
                int[] savedColors = APreferences.Keg.CustomColors;
                if (savedColors != null) {
                    // Keeps the dialog's own custom colours when none are saved.
                    this.colorDialog.CustomColors = savedColors;
                }
                this.colorDialog.Color = this.selectedColor;
                // If the user cancels, the picker stays open and nothing is saved.
                if (this.colorDialog.ShowDialog(this.FindForm()) == DialogResult.OK) {
                    this.selectedColor = this.colorDialog.Color;
                    int[] customColors = this.colorDialog.CustomColors;
                    // Saves the dialog's custom colour slots back to preferences, so they appear
                    // next time.
                    APreferences.Keg.CustomColors = customColors;
                    this.result = DialogResult.OK;
                    base.Close();
                }
            } finally {
                this.customDialogOpen = false;
            }
        }
        private void PaintContainer(object sender, PaintEventArgs e) {
            // Draws a one-pixel frame inside the container; the -1 keeps the right and bottom
            // edges within the panel.
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, this.panelContainer.Width - 1, this.panelContainer.Height - 1);
        }
    }
}
