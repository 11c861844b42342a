/*
 * A read-only, clickable text box that shows a filter choice, with a clear button, a colour or
 * check swatch and a drop-down caret picture. Clicking the box or the clear button hands the work
 * to the parent form when it is a DialogCreateNewLink, through DoSelection or ClearFilter, passing
 * this control; the control itself only holds FilterDisplayString, FilterKey and FilterData.
 * Setting Text to one of three placeholder strings greys it and hides the clear button, while any
 * other text shows it, so IsPopulated just reads that visibility. ZeroMode swaps in a placeholder
 * and disables the box, and Load picks the caret image from a cached registry version check.
 */
namespace Mirilix.SelraTra
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Globalization;
    using Microsoft.Win32;
    using Draw = System.Drawing;


    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class LinkFilterSelector : UserControl
    {
        #region Windows Version Detection

        /// <summary>
        /// Null until first read, and stays null when the key is missing or the value can't be read
        /// or parsed, so the check runs again on the next read.
        /// </summary>
        private static bool? _isAtLeastWindows10;

        private static bool? IsAtLeastWindows10
        {
            get
            {
                if (!_isAtLeastWindows10.HasValue)
                {
                    try
                    {
                        RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                        if (regKey != null)
                        {
                            string curVersion = (string)regKey.GetValue("CurrentVersion");
                            // The invariant culture keeps the dot as decimal separator on every
                            // locale; "6.3" parses to 6.3 and gives true, "6.1" gives false.
                            float curWinVer = float.Parse(curVersion, CultureInfo.InvariantCulture);
                            if (curWinVer > 6.2999f) // these are the registry values for
                            {                       // the various Windows versions
                                _isAtLeastWindows10 = true;
                            }
                            else
                            {
                                _isAtLeastWindows10 = false;
                            }
                        }
                    }
                #pragma warning disable CS0168
                    catch (Exception e)
                    {
                        // do nothing;
                    }
                #pragma warning restore CS0168
                }

                // Callers must allow for null, meaning the version couldn't be found.
                return _isAtLeastWindows10;
            }
        }

        #endregion

        private string _filterDisplayString;
        private string _filterKey;
        private string _filterData;
        /// <summary>
        /// Regular-style copy of the designer font, created in the constructor and disposed by this
        /// control.
        /// </summary>
        private Draw.Font _fontRegular;
        /// <summary>
        /// The text box's font as set by the designer, used for placeholder text; this control
        /// doesn't create it.
        /// </summary>
        private Draw.Font _fontItalics;
        /// <summary>
        /// First top of the colour swatch, kept so that on high-DPI screens every ShowImage raises
        /// it 2 pixels from the same base instead of adding up.
        /// </summary>
        private int? _colorBaseTop;

        #region WindowsFormDesigner

        private IContainer components;

        private System.Windows.Forms.TextBox textBoxFilterSelection;
        private System.Windows.Forms.Button buttonClear;
        private PassThroughPictureBox pictureBoxColor;
        private PassThroughPictureBox pictureBoxCaret;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            
            base.Dispose(disposing);

            // Only the font this control created with new is disposed here.
            if (disposing && (_fontRegular != null))
            {
                _fontRegular.Dispose();
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkFilterSelector));
            this.textBoxFilterSelection = new System.Windows.Forms.TextBox();
            this.buttonClear = new System.Windows.Forms.Button();
            this.pictureBoxColor = new Mirilix.SelraTra.PassThroughPictureBox();
            this.pictureBoxCaret = new Mirilix.SelraTra.PassThroughPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCaret)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxFilterSelection
            // 
            this.textBoxFilterSelection.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxFilterSelection.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.textBoxFilterSelection, "textBoxFilterSelection");
            this.textBoxFilterSelection.ForeColor = System.Drawing.Color.Silver;
            this.textBoxFilterSelection.Name = "textBoxFilterSelection";
            this.textBoxFilterSelection.ReadOnly = true;
            this.textBoxFilterSelection.Click += new System.EventHandler(this.textBoxFilterSelection_Click);
            this.textBoxFilterSelection.Enter += new System.EventHandler(this.textBoxFilterSelection_Enter);
            // 
            // buttonClear
            // 
            resources.ApplyResources(this.buttonClear, "buttonClear");
            this.buttonClear.Image = global::Mirilix.SelraTra.Properties.Resources.delete;
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // pictureBoxColor
            // 
            this.pictureBoxColor.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.pictureBoxColor, "pictureBoxColor");
            this.pictureBoxColor.Name = "pictureBoxColor";
            this.pictureBoxColor.TabStop = false;
            // 
            // pictureBoxCaret
            // 
            this.pictureBoxCaret.BackColor = System.Drawing.Color.White;
            this.pictureBoxCaret.Image = global::Mirilix.SelraTra.Properties.Resources.combo_down_caret;
            resources.ApplyResources(this.pictureBoxCaret, "pictureBoxCaret");
            this.pictureBoxCaret.Name = "pictureBoxCaret";
            this.pictureBoxCaret.TabStop = false;
            // 
            // LinkFilterSelector
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBoxColor);
            this.Controls.Add(this.pictureBoxCaret);
            this.Controls.Add(this.buttonClear);
            this.Controls.Add(this.textBoxFilterSelection);
            this.Name = "LinkFilterSelector";
            this.Load += new System.EventHandler(this.LinkFilterSelector_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCaret)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


        public string FilterDisplayString
        {
            get
            {
                return _filterDisplayString;
            }

            set
            {
                _filterDisplayString = value;
            }
        }
        public string FilterKey
        {
            get
            {
                return _filterKey;
            }

            set
            {
                _filterKey = value;
            }
        }
        public string FilterData
        {
            get
            {
                return _filterData;
            }

            set
            {
                _filterData = value;
            }
        }
        public bool IsPopulated
        {
            get
            {
                // Reads the clear button's visibility, which the Text setter turns on for any
                // non-placeholder value.
                return buttonClear.Visible;
            }
        }
        public int TextBoxWidth
        {
            get
            {
                return textBoxFilterSelection.Width;
            }
        }

        public LinkFilterSelector()
        {
            this.InitializeComponent();
            // Sets the inner box directly, not through the overridden Text, so the clear button
            // keeps its designer visibility.
            textBoxFilterSelection.Text = Core.Localization.CoreLoc.Translated.StrOf;
            _fontItalics = textBoxFilterSelection.Font;
            _fontRegular = new Draw.Font(_fontItalics, Draw.FontStyle.Regular);
        }

        private void LinkFilterSelector_Load(object sender, EventArgs e)
        {
            // Only a definite false swaps the caret image; when the version is unknown, the
            // designer caret stays.
            if (IsAtLeastWindows10.HasValue && (bool)IsAtLeastWindows10 == false)
            {
                pictureBoxCaret.Image = global::Mirilix.SelraTra.Properties.Resources.arrow_down;
            }
            // Keeps the caret 3 pixels inside the text box's right edge: a box right of 200 and
            // caret width 16 gives left 181.
            if (pictureBoxCaret.Right > textBoxFilterSelection.Right - 3)
            {
                pictureBoxCaret.Left = textBoxFilterSelection.Right - (pictureBoxCaret.Width + 3);
            }
        }

        public override string Text
        {
            get
            {
                return textBoxFilterSelection.Text;
            }

            set
            {
                textBoxFilterSelection.Text = value;

                // Placeholders are found by exact string match against three localized strings;
                // any other value counts as a real selection.
                if ((value == Mirilix.Core.Localization.CoreLoc.Translated.StrAnd	) || 
                    (value == Mirilix.Core.Localization.CoreLoc.Translated.StrOf	) || 
                    (value == Mirilix.Core.Localization.CoreLoc.Translated.StrNoSelectionCriteria	))
                {
                    textBoxFilterSelection.ForeColor = Draw.Color.Silver;
                    textBoxFilterSelection.Font = _fontItalics;
                    buttonClear.Visible = false;
                }
                else
                {
                    textBoxFilterSelection.ForeColor = System.Drawing.SystemColors.WindowText;
                    textBoxFilterSelection.Font = _fontRegular;
                    buttonClear.Visible = true;
                }
            }
        }

        private bool _zeroMode;

        public bool ZeroMode
        {
            get
            {
                return _zeroMode;
            }

            set
            {
                // Only a real switch changes text and state; setting the same value again leaves
                // the current Text alone.
                if (value != _zeroMode)
                {
                    if (value == true)
                    {
                        // Goes through the overridden Text so the placeholder look and hidden
                        // clear button come along.
                        Text = Mirilix.Core.Localization.CoreLoc.Translated.StrNoSelectionCriteria;
                        textBoxFilterSelection.Enabled = false;
                        pictureBoxCaret.BackColor = Draw.SystemColors.Control;
                    }
                    else
                    {
                        Text = Mirilix.Core.Localization.CoreLoc.Translated.StrOf;
                        textBoxFilterSelection.Enabled = true;
                        pictureBoxCaret.BackColor = Draw.Color.White;
                    }
                }

                _zeroMode = value;
            }
        }

        public void ShowImage(bool pChecked, bool pUnchecked, Draw.Color pColor)
        {
            Draw.Image oldImage = pictureBoxColor.Image;
            // Priority is checked mark, then unchecked mark, then a colour swatch; with both flags
            // false and Color.Empty it returns without touching image, position or visibility.
            if (pChecked == true)
            {
                pictureBoxColor.Image = Properties.Resources.checkmark;
            }
            else if (pUnchecked == true)
            {
                pictureBoxColor.Image = Properties.Resources._unchecked;
            }
            else if (pColor != Draw.Color.Empty)
            {
                Draw.Bitmap bmp = new Draw.Bitmap(16, 16);
                Draw.SolidBrush brush = new Draw.SolidBrush(pColor);
                Draw.Graphics graphics = Draw.Graphics.FromImage(bmp);
                try
                {
                    // Fills 14x14 inside the 16x16 bitmap, leaving a 1-pixel border of the
                    // bitmap's initial transparent pixels.
                    graphics.FillRectangle(brush, 1, 1, 14, 14);
                    pictureBoxColor.Image = bmp;
                }
                finally
                {
                    brush.Dispose();
                    graphics.Dispose();
                }
            }
            else
            {
                return;
            }

            // Frees the previous image only once it has been replaced.
            if (oldImage != null && oldImage != pictureBoxColor.Image)
            {
                oldImage.Dispose();
            }

            Draw.Size textSize = TextRenderer.MeasureText(textBoxFilterSelection.Text, textBoxFilterSelection.Font);
            // Puts the swatch just past the text: text 60 pixels wide at scale 1.5 gives left 60 +
            // 15 = 75.
            pictureBoxColor.Left = textSize.Width + (int)(10 * Mirilix.Core.Utilities.UI.Support.FormsUtil.ScaleFactorHiRes);

            // Above a scale of about 1.01 the swatch is raised 2 pixels from its first-seen top.
            if (Mirilix.Core.Utilities.UI.Support.FormsUtil.ScaleFactorHiRes > 1.01f)
            {
                if (!_colorBaseTop.HasValue)
                {
                    _colorBaseTop = pictureBoxColor.Top;
                }
                pictureBoxColor.Top = _colorBaseTop.Value - 2;
            }

            pictureBoxColor.Visible = true;
        }

        public void HideImage()
        {
            // The image is kept; the next ShowImage replaces and disposes it.
            pictureBoxColor.Visible = false;
        }


        private void textBoxFilterSelection_Click(object sender, EventArgs e)
        {
            this.DoSelection();
        }

        private void textBoxFilterSelection_Enter(object sender, EventArgs e)
        {
            // kick box out of edit mode (which would be true if this was opened by keyboard.) 
            textBoxFilterSelection.Enabled = false;
            textBoxFilterSelection.Enabled = true;
        }

        private void DoSelection()
        {
            // In ZeroMode clicks do nothing; outside a DialogCreateNewLink they do nothing either.
            if (!this.ZeroMode)
            {
                DialogCreateNewLink dialog = this.ParentForm as DialogCreateNewLink;
                if (dialog != null)
                {
                    dialog.DoSelection(this);
                }
            }
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            // Unlike selection, clearing isn't blocked by ZeroMode.
            DialogCreateNewLink dialog = this.ParentForm as DialogCreateNewLink;
            if (dialog != null)
            {
                dialog.ClearFilter(this);
            }
        }
    }

    ////
    //// Inheriting allows WndProc to be overridden.
    //// The typical .Net Enabled and .ReadOnly properties are 
    //// either visually imperceptible or the font is blacked out.
    //// This is better (keeps font grey.)
    ////
    public class PassThroughPictureBox : PictureBox
    {
        protected override void WndProc(ref Message m)
        {
            // report the picture box as transparent to hit-testing so mouse input reaches the control beneath
            if (0x0084 == m.Msg) 
            {
                // Returning here keeps the base class from replacing this hit-test result; every
                // other message goes to PictureBox as usual.
                m.Result = new IntPtr(-1);
                return;
            }
            base.WndProc(ref m);
        }
    }
}
