/*
 * A modal WinForms dialog for writing one script. The user names it, picks an icon from an
 * owner-drawn list, chooses whether changes are committed, and edits the script text, which a
 * ScriptDocument connects to the edit box. Callers fill it through the public properties and
 * SetIcon before ShowDialog, then read the same properties back after OK. Each list row is an
 * IconItem that keeps its source image and redraws a shape in the chosen colour for the four shape
 * types. Imported images become Custom rows, which are the only rows that can be deleted. OK keeps
 * the dialog open until the name is non-empty and the script validates.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Script;
using Mirilix.Script.Commands;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Script;
using Mirilix.Framework.Dialogs;
using Mirilix.Core.Localization.Properties;
using Mirilix.Windows.Utilities.UI.Support;

namespace Mirilix.Windows.Script
{
    using Redline = Mirilix.Framework.Redline;

    public partial class DialogScriptEditor : Dialog
    {
        /// <summary>
        /// Imported icons are scaled to this square size, and each list row draws its image at this
        /// size.
        /// </summary>
        private const int IMAGE_SIZE = 20;
        /// <summary>
        /// Row height in the icon list is IMAGE_SIZE plus ITEM_PADDING on each side: 20 + 1 + 1 =
        /// 22.
        /// </summary>
        private const int ITEM_SIZE = 22;
        private const int ITEM_PADDING = 1;

        private static readonly Image OVERLAY_IMAGE = Properties.Resources.script_s_overlay;

        /// <summary>
        /// Wraps scriptEditBox and supplies both the script text and the caret line and column
        /// shown in labelStatus; it is created in the constructor.
        /// </summary>
        private ScriptDocument m_oScriptDocument;

        /// <summary>
        /// One row of the icon list, pairing an icon type with the image the list draws and that
        /// ScriptIcon returns.
        /// </summary>
        private class IconItem
        {
            private DialogScriptEditor m_oScriptEditor;

            public IconItem(DialogScriptEditor pScriptEditor, Image pImage, Color pColor, ScriptIconTypeEnu pIconType)
            {
                m_oScriptEditor = pScriptEditor;
                // The source image is kept so that UpdateImage can fall back to it for types that
                // are not drawn shapes.
                SourceImage = pImage;
                IconType = pIconType;
                UpdateImage(pColor);
            }

            private Image SourceImage { get; set; }
            public Image Image { get; private set; }
            public ScriptIconTypeEnu IconType { get; private set; }

            /// <summary>
            /// Square, Triangle, Circle and Checkmark are redrawn in the given colour; every other
            /// type, Custom included, keeps its source image, so the colour has no effect on them.
            /// </summary>
            public void UpdateImage(Color pColor)
            {
                switch (IconType)
                {
                    case ScriptIconTypeEnu.Square:
                    case ScriptIconTypeEnu.Triangle:
                    case ScriptIconTypeEnu.Circle:
                    case ScriptIconTypeEnu.Checkmark:
                        Image = m_oScriptEditor.GenerateBuiltInImage(IconType, pColor);
                        break;
                    default:
                        Image = SourceImage;
                        break;
                }
            }
        }

        public DialogScriptEditor()
        {
            InitializeComponent();

            // Configure
            scriptEditBox.SetSupportedCommandTypes(ScriptCmdTypeEnum.Document);

            // Add built in icons
            Color pColor = Color.Blue;
            
            // The list starts with these seven fixed entries, each shown with its toolbar image;
            // since only Custom rows can be removed, index 0 stays this Email entry.
            listBoxIcon.Items.Add(new IconItem(this, Revu.Application.ToolbarManager.ImageScriptEmail     , pColor, ScriptIconTypeEnu.Email));
            listBoxIcon.Items.Add(new IconItem(this, Revu.Application.ToolbarManager.ImageScriptFlatten   , pColor, ScriptIconTypeEnu.Flatten));
            listBoxIcon.Items.Add(new IconItem(this, Revu.Application.ToolbarManager.ImageScrirptHeaderAndFooter, pColor, ScriptIconTypeEnu.HeaderAndFooter));
            listBoxIcon.Items.Add(new IconItem(this, Revu.Application.ToolbarManager.ImageScriptLock      , pColor, ScriptIconTypeEnu.Lock));
            listBoxIcon.Items.Add(new IconItem(this, Revu.Application.ToolbarManager.ImageScriptPage      , pColor, ScriptIconTypeEnu.Page));
            listBoxIcon.Items.Add(new IconItem(this, Revu.Application.ToolbarManager.ImageScriptPrinter   , pColor, ScriptIconTypeEnu.Printer));
            listBoxIcon.Items.Add(new IconItem(this, Revu.Application.ToolbarManager.ImageScriptStamp     , pColor, ScriptIconTypeEnu.Stamp));

            // Owner drawing is switched on after the items are added, so rows are painted by
            // listBoxIcon_DrawItem at the fixed height ITEM_SIZE.
            listBoxIcon.DrawItem += listBoxIcon_DrawItem;
            listBoxIcon.DrawMode = DrawMode.OwnerDrawFixed;
            listBoxIcon.ItemHeight = ITEM_SIZE;

            // Selecting index 0 raises SelectedIndexChanged, which runs RefreshDisplay and
            // disables the delete button because the first entry is not Custom; it also gives
            // ScriptIcon and IconType a selection to read.
            listBoxIcon.SelectedIndex = 0;

            // Script document
            m_oScriptDocument = new ScriptDocument("script.bci", scriptEditBox);
            // The document must exist before RefreshStatus runs below, because the status text
            // reads its caret position; after that, every text change refreshes the status through
            // this handler.
            m_oScriptDocument.OnTextChange += m_oScriptDocument_OnTextChange;

            // New scripts default to committing their changes; callers can overwrite this through
            // CommitChanges.
            checkBoxCommitChanges.Checked = true;

            RefreshDisplay();
            RefreshStatus();
        }

        /// <summary>
        /// Rebuilds every row's image for the new colour and then repaints the list so the drawn
        /// shapes show it.
        /// </summary>
        private void OnColorChanged(Color pColor)
        {
            foreach (IconItem zItem in listBoxIcon.Items)
            {
                zItem.UpdateImage(pColor);
            }

            listBoxIcon.Invalidate();
        }

        /// <summary>
        /// Enables the delete button only while a Custom row is selected, which is the only case
        /// buttonIconDelete_Click acts on.
        /// </summary>
        private void RefreshDisplay()
        {
            IconItem zItem = (listBoxIcon.SelectedItem as IconItem);

            if (zItem != null && zItem.IconType == ScriptIconTypeEnu.Custom)
            {
                buttonIconDelete.Enabled = true;
            }
            else
            {
                buttonIconDelete.Enabled = false;
            }
        }

        #region Public Properties

        /// <summary>
        /// Reads and writes textBoxName directly; buttonOK_Click rejects an empty value.
        /// </summary>
        public string ScriptName
        {
            get { return textBoxName.Text; }
            set { textBoxName.Text = value; }
        }

        /// <summary>
        /// Needs a selected row, otherwise the cast yields null and the property access throws; the
        /// constructor and buttonIconDelete_Click both leave index 0 selected.
        /// </summary>
        public Image ScriptIcon
        {
            get { return (listBoxIcon.SelectedItem as IconItem).Image; }
        }

        public ScriptIconTypeEnu IconType
        {
            // Has the same precondition as ScriptIcon: a row must be selected.
            get { return (listBoxIcon.SelectedItem as IconItem).IconType; }
        }

        /// <summary>
        /// A colour is applied only when its ARGB value differs from the colour button's back
        /// colour. An equal colour leaves both the button and the icons unchanged.
        /// </summary>
        public Color IconColor
        {
            get { return buttonColor.BackColor; }
            set
            {
                // ToArgb compares only the colour channels, so a named colour and an unnamed one
                // with the same ARGB value count as equal, which Color equality would not allow.
                if (value.ToArgb() != buttonColor.BackColor.ToArgb())
                {
                    buttonColor.BackColor = value;

                    // Only the stored images are rebuilt here; the list shows them the next time
                    // it repaints its rows.
                    foreach (IconItem zItem in listBoxIcon.Items)
                    {
                        zItem.UpdateImage(value);
                    }
                }
            }
        }

        /// <summary>
        /// A Custom icon is added as a new row on each call and selected. Any other type selects
        /// the first existing row of that type, and the selection stays as it was when no row
        /// matches.
        /// </summary>
        public void SetIcon(Image pIcon, ScriptIconTypeEnu pIconType)
        {
            // Currently we only support setting the custom icon
            if (pIconType == ScriptIconTypeEnu.Custom)
            {
                // Custom rows ignore the colour in UpdateImage, so Black is only a placeholder for
                // the constructor argument.
                IconItem zItem = new IconItem(this, pIcon, Color.Black, ScriptIconTypeEnu.Custom);

                listBoxIcon.Items.Add(zItem);
                listBoxIcon.SelectedItem = zItem;
            }
            else
            {
                // Iterate over items
                foreach (IconItem zItem in listBoxIcon.Items)
                {
                    if (zItem.IconType == pIconType)
                    {
                        listBoxIcon.SelectedItem = zItem;
                        break;
                    }
                }
            }
        }

        public bool CommitChanges
        {
            get { return checkBoxCommitChanges.Checked; }
            set { checkBoxCommitChanges.Checked = value; }
        }

        /// <summary>
        /// Reads and writes the text through the ScriptDocument rather than through the edit box.
        /// </summary>
        public string Script 
        { 
            get { return m_oScriptDocument.Text; } 
            set { m_oScriptDocument.Text = value; } 
        }

        #endregion

        /// <summary>
        /// Paints one owner-drawn row. The event draws the background and focus rectangle, and the
        /// image sits ITEM_PADDING pixels in from the row's top-left corner, so a 20-pixel image
        /// fits a 22-pixel row with one pixel on each side.
        /// </summary>
        private void listBoxIcon_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();

            IconItem zItem = listBoxIcon.Items[e.Index] as IconItem;

            // Draw image item
            e.Graphics.DrawImage(zItem.Image, e.Bounds.X + ITEM_PADDING, e.Bounds.Y + ITEM_PADDING, IMAGE_SIZE, IMAGE_SIZE);
            e.DrawFocusRectangle();
        }

        private void m_oScriptDocument_OnTextChange()
        {
            RefreshStatus();
        }

        /// <summary>
        /// Builds a status text such as "Ln 3 Col 7" from the document's current caret line and
        /// column.
        /// </summary>
        private void RefreshStatus()
        {
            System.Text.StringBuilder zBuilder = new System.Text.StringBuilder();

            zBuilder.Append("Ln " + m_oScriptDocument.SelectionLine.ToString());
            zBuilder.Append(" Col " + m_oScriptDocument.SelectionColumn.ToString());

            labelStatus.Text = zBuilder.ToString();
        }

        private void listBoxIcon_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Loads the chosen file as an image, redraws it onto a transparent IMAGE_SIZE by
        /// IMAGE_SIZE bitmap, and adds that bitmap as a new, selected Custom row.
        /// </summary>
        private void buttonImport_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                string pFile = openFileDialog.FileName;
                System.IO.FileStream zStream = null;

                try
                {
                    // The file is opened read-only with read sharing, so a file that another
                    // process also holds open for reading can still be imported.
                    zStream = new System.IO.FileStream(pFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

                    Bitmap zSourceImage = Image.FromStream(zStream) as Bitmap;
                    
                    // Drawing into a new bitmap scales any source size to 20 by 20 and leaves the
                    // row's image separate from the source image, which is disposed below.
                    Bitmap zBitmap = new Bitmap(IMAGE_SIZE, IMAGE_SIZE);
                    Graphics zGraphi = Graphics.FromImage(zBitmap);

                    zGraphi.Clear(Color.Transparent);
                    zGraphi.DrawImage(zSourceImage, 0, 0, IMAGE_SIZE, IMAGE_SIZE);

                    zGraphi.Dispose();
               
                    IconItem zItem = new IconItem(this, zBitmap, Color.Black, ScriptIconTypeEnu.Custom);

                    listBoxIcon.Items.Add(zItem);
                    listBoxIcon.SelectedItem = zItem;

                    zSourceImage.Dispose();
                }
                catch 
                {
                    // Not an image
                }
                finally
                {
                    // This also runs after any failure, including files that are not images, which
                    // the empty catch swallows, so such a file adds no row.
                    if (zStream != null)
                    {
                        zStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selected row only if it is Custom, then selects index 0, which is always a
        /// built-in entry because built-ins are never removed.
        /// </summary>
        private void buttonIconDelete_Click(object sender, EventArgs e)
        {
            IconItem zItem = (listBoxIcon.SelectedItem as IconItem);

            if (zItem != null && zItem.IconType == ScriptIconTypeEnu.Custom)
            {
                listBoxIcon.Items.Remove(zItem);
                listBoxIcon.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Draws one of the four shape icons in pColor, outlined in dark grey, onto a transparent
        /// bitmap of FormsUtil.ImageScalingSize; the shapes use fixed coordinates within about 20
        /// units. Any other type returns the cleared bitmap with nothing drawn.
        /// </summary>
        private Bitmap GenerateBuiltInImage(ScriptIconTypeEnu pIconType, Color pColor)
        {
            Size zImageSize = FormsUtil.ImageScalingSize;
            Bitmap zBitmap = new Bitmap(zImageSize.Width, zImageSize.Height);

            Graphics zGraphics = Graphics.FromImage(zBitmap);

            // Clear and setup smoothing
            zGraphics.Clear(Color.Transparent);
            // High-quality smoothing antialiases the shape edges against the transparent
            // background.
            zGraphics.SmoothingMode = SmoothingMode.HighQuality;

            // Create brushes
            SolidBrush zBrush = new SolidBrush(pColor);

            switch (pIconType)
            {
                case ScriptIconTypeEnu.Square:
                    // Create rectangle
                    Rectangle zRect = new Rectangle(1, 1, 17, 17);
                    // The 17 by 17 rectangle at offset 1 spans coordinates 1 to 18, keeping the
                    // one-pixel outline inside the image.
                    zGraphics.FillRectangle(zBrush, zRect);
                    zGraphics.DrawRectangle(Pens.DarkGray, zRect);
                    break;
                case ScriptIconTypeEnu.Triangle:
                    // zTriHeight = sin 60° × 10 + 10 ≈ 18.66, so zTriH = 10 − (20 − 18.66) / 2 ≈
                    // 9.33 is the centre's y coordinate, and zTriW = 10 is its x coordinate.
                    float zTriHeight = (float)Math.Sin(60.0f * (Math.PI / 180.0f)) * 10.0f + 10.0f;
                    float zTriW = 10.0f;
                    float zTriH = 10.0f - (20.0f - zTriHeight) / 2.0f;

                    // The vertices sit at 90°, 210° and 330° on a radius-10 circle around (zTriW,
                    // zTriH), lowered by one unit; for example, the 90° vertex is (10, 9.33 + 10 −
                    // 1) = (10, 18.33).
                    double[] pAngles = { 90.0 * (Math.PI / 180.0f), 210.0 * (Math.PI / 180.0f), 330.0 * (Math.PI / 180.0f) };
                    PointF[] pPoints = new PointF[pAngles.Length];

                    for (int i = 0; i < pAngles.Length; i++)
                    {
                        double zAngle = pAngles[i];
                        pPoints[i] = new PointF(zTriW + (float)Math.Cos(zAngle) * 10.0f, zTriH + (float)Math.Sin(zAngle) * 10.0f - 1.0f);
                    }

                    using (GraphicsPath zPath = new GraphicsPath())
                    {
                        zPath.AddLines(pPoints);
                        zPath.CloseFigure();

                        // Invert the ycoord of the path
                        Matrix zMatrix = new Matrix(1, 0, 0, -1, 0, 20);
                        // The matrix maps y to 20 − y, so the 90° vertex at y 18.33 lands at about
                        // 1.67 and the triangle points up.
                        zGraphics.MultiplyTransform(zMatrix);

                        zGraphics.FillPath(zBrush, zPath);
                        zGraphics.DrawPath(Pens.DarkGray, zPath);
                    }

                    break;
                case ScriptIconTypeEnu.Circle:
                    // Circle
                    zGraphics.FillEllipse(zBrush, new Rectangle(1, 1, 17, 17));
                    // The ellipse uses the same 1, 1, 17, 17 box as the square, so both shapes
                    // cover the same area.
                    zGraphics.DrawEllipse(Pens.DarkGray, new Rectangle(1, 1, 17, 17));

                    break;
                case ScriptIconTypeEnu.Checkmark:
                    // The six Bézier segments join end to end, each starting where the previous
                    // one ends, and the last one returns to the first start point, so the outline
                    // is closed.
                    using (GraphicsPath zPath = new GraphicsPath())
                    {
                        zPath.AddBezier(new PointF(15.3f, 16.62f), new PointF(9.51f, 12f + 0.17f),new PointF( 6.22f, 5f + 0.87f), new PointF(5.96f, 5.56f));
                        zPath.AddBezier(new PointF(5.96f, 5.56f ), new PointF(5.77f, 6.06f),new PointF( 4.79f, 8.89f), new PointF(4.73f, 9.92f));
                        zPath.AddBezier(new PointF(4.73f, 9.92f ), new PointF(2.99f, 9.02f),new PointF( 0.31f, 8.84f), new PointF(0.31f, 8.84f));
                        zPath.AddBezier(new PointF(0.31f, 8.84f ), new PointF(0.31f, 8.84f),new PointF( 3.28f, 5.03f), new PointF(5.87f, 0.3f));
                        zPath.AddBezier(new PointF(5.87f, 0.3f  ), new PointF(6.02f, 0.32f),new PointF( 7.64f, 7.1f), new PointF(18.65f, 13.45f));
                        zPath.AddBezier(new PointF(18.65f, 13.45f ), new PointF(16.32f, 15.02f), new PointF(15.26f, 16.59f), new PointF(15.3f, 16.62f));

                        // Maps y to 18 − y, mirroring the checkmark path top to bottom inside the
                        // image before it is filled and outlined.
                        Matrix zMatrix = new Matrix(1, 0, 0, -1, 0, 17 + 1);
                        zGraphics.MultiplyTransform(zMatrix);

                        zGraphics.FillPath( zBrush, zPath);
                        zGraphics.DrawPath( Pens.DarkGray, zPath);
                    }

                    break;
            }

            // The brush and graphics are released here, while the bitmap goes to the caller, which
            // keeps it as the row image.
            zBrush.Dispose();
            zGraphics.Dispose();

            return zBitmap;
        }

        /// <summary>
        /// Setting DialogResult to None keeps the dialog open, so OK only completes when the name
        /// is non-empty and the script validates; the error text from TryValidate is shown as it
        /// is, and the reported line is not used.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Check script name
            if (string.IsNullOrEmpty(textBoxName.Text))
            {
                Redline.Core.DoErrorMessage(Resources.ErrStrScriptNoName);
                DialogResult = DialogResult.None;
                return;
            }

            // Validate the script
            int nLine;
            string zError;
            if (!scriptEditBox.TryValidate(new System.Collections.Generic.List<string>(), out nLine, out zError))
            {
                Redline.Core.DoErrorMessage(zError);
                DialogResult = DialogResult.None;
                return;
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // While the script edit box has focus, the result is reset to None so the dialog stays
            // open; from any other control the cancel goes ahead.
            if (ActiveControl == scriptEditBox)
            {
                DialogResult = DialogResult.None;
            }
        }
    }
}
