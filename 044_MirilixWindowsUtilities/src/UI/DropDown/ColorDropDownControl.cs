/*
 * Draws a color picker panel: a grid of color tiles (the palette passed in, or a 40-color standard
 * set, 8 per row) above one extra row holding an optional eyedropper tile, an optional transparent
 * tile, a Custom button that opens a ColorDialog, and tiles showing stored custom colors. Mouse
 * moves run ProcessPoint, which hit-tests the point using the same layout arithmetic as OnPaint
 * and records the hovered item in m_eActiveMode, m_iActiveX and m_iActiveY. OnPaint highlights
 * that item, and a mouse down turns it into an OnSelection or OnEyeDrop event. ProcessOpening
 * reloads custom colors through the static OnCustomColorGet event and preselects the item matching
 * the color given to SetActiveColor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Properties;
using Mirilix.Windows.Utilities.UI.Support;


namespace Mirilix.Windows.Utilities.UI.DropDown
{
    public class ColorDropDownControl : Control
    {
        #region Constants
        /// <summary>
        /// Tiles per row. SetColors derives the row count from it, and the width always reserves
        /// this many columns, even for shorter palettes.
        /// </summary>
        private const int PANEL_COLUMNS = 8;

        /// <summary>
        /// Tile and spacing sizes in pixels, scaled by FormsUtil.ScaleUIHiRes once when the class
        /// loads. GAPPER is the space between tiles and BORDER is the margin around the whole
        /// layout; half a gap around each tile belongs to its hit and highlight area.
        /// </summary>
        private static readonly int PANEL_WIDTH = FormsUtil.ScaleUIHiRes(16);
        private static readonly int PANEL_HEIGHT = FormsUtil.ScaleUIHiRes(16);
        private static readonly int PANEL_GAPPER = FormsUtil.ScaleUIHiRes(6);
        private static readonly int PANEL_BORDER = FormsUtil.ScaleUIHiRes(8);

        /// <summary>
        /// Font for the Custom button label, shared by all instances.
        /// </summary>
        private static Font CUSTOM_FONT = new Font(FontFamily.GenericSansSerif, 7f);

        /// <summary>
        /// Default palette used when SetColors gets null: 40 colors in five rows of PANEL_COLUMNS,
        /// read row by row, so index = row * 8 + column.
        /// </summary>
        private static Color[] STANDARD_COLORS =
        {
            /* Row 1 */
            Color.FromArgb(0, 0, 0), Color.FromArgb(153, 51, 0), Color.FromArgb(51, 51, 0), Color.FromArgb(0, 51, 0),
            Color.FromArgb(0, 51, 102), Color.FromArgb(0, 0, 128), Color.FromArgb(51, 51, 153), Color.FromArgb(51, 51, 51),

            /* Row 2 */
            Color.FromArgb(128, 0, 0), Color.FromArgb(255, 102, 0), Color.FromArgb(128, 128, 0), Color.FromArgb(0, 128, 0),
            Color.FromArgb(0, 128, 128), Color.FromArgb(0, 0, 255), Color.FromArgb(102, 102, 153), Color.FromArgb(128, 128, 128),

            /* Row 3 */
            Color.FromArgb(255, 0, 0), Color.FromArgb(255, 153, 0), Color.FromArgb(153, 204, 0), Color.FromArgb(51, 153, 102),
            Color.FromArgb(51, 204, 204), Color.FromArgb(51, 102, 255), Color.FromArgb(128, 0, 128), Color.FromArgb(153, 153, 153),

            /* Row 4 */
            Color.FromArgb(255, 0, 255), Color.FromArgb(255, 204, 0), Color.FromArgb(255, 255, 0), Color.FromArgb(0, 255, 0),
            Color.FromArgb(0, 255, 255), Color.FromArgb(0, 204, 255), Color.FromArgb(153, 51, 102), Color.FromArgb(192, 192, 192),

            /* Row 5 */
            Color.FromArgb(255, 153, 204), Color.FromArgb(255, 204, 153), Color.FromArgb(255, 255, 153), Color.FromArgb(204, 255, 204),
            Color.FromArgb(204, 255, 255), Color.FromArgb(153, 204, 255), Color.FromArgb(204, 153, 255), Color.FromArgb(255, 255, 255),
        };

        /// <summary>
        /// Fill painted behind the hovered or preselected item. It is drawn before the item, so it
        /// shows as a frame around it.
        /// </summary>
        private static readonly Brush SELECTION_BRUSH = new SolidBrush(Color.FromArgb(0, 131, 219));

        #endregion

        /// <summary>
        /// Which item is highlighted. Tile uses both m_iActiveX (column) and m_iActiveY (row),
        /// CustomTile uses only m_iActiveX as its index among the custom tiles, and the other
        /// values use neither.
        /// </summary>
        private enum ActiveItemEnu
        {
            None,
            Tile,
            Transparent,
            CustomButton,
            CustomTile,
            EyeDropper
        }

        /// <summary>
        /// Receives the chosen color; the transparent tile reports Color.Transparent.
        /// </summary>
        public delegate void ColorHandler(Color pColor);
        /// <summary>
        /// Custom colors travel as Win32 COLORREF integers, the form ColorDialog.CustomColors uses,
        /// and are turned back into colors with ColorTranslator.FromWin32.
        /// </summary>
        public delegate int[] CustomColorGetHandler();
        public delegate void CustomColorSetHandler(int[] pColors);
        public delegate bool GetColorHandler(out Color pColor);

        /// <summary>
        /// Raised on mouse down over a palette tile, the transparent tile or a custom tile, or
        /// after the color dialog closes with OK.
        /// </summary>
        public event ColorHandler OnSelection;
        /// <summary>
        /// Raised when the eyedropper tile is clicked; the control does nothing else for it.
        /// </summary>
        public event Action OnEyeDrop;

        /// <summary>
        /// Static, so every instance reads and writes custom colors through the same subscribers.
        /// ProcessOpening raises Get, and the Custom button raises Set after an OK.
        /// </summary>
        public static event CustomColorGetHandler OnCustomColorGet;
        public static event CustomColorSetHandler OnCustomColorSet;

        /// <summary>
        /// Hover position: the column (or the custom tile index) and the row, with -1 meaning none.
        /// </summary>
        private int m_iActiveX;
        private int m_iActiveY;
        private ActiveItemEnu m_eActiveMode;
        private int m_iRows;
        private int m_iColumns;
        /// <summary>
        /// Palette, its column count (at most PANEL_COLUMNS) and its row count, all set together by
        /// SetColors.
        /// </summary>
        private Color[] m_oColors;
        /// <summary>
        /// Custom colors fetched in ProcessOpening. This is null when OnCustomColorGet has no
        /// subscriber, and the custom tiles then paint white.
        /// </summary>
        private int[] m_oColorsCustom;
        private bool m_bTransparentAllowed;
        private bool m_bCustomAllowed;
        private bool m_bEyeDropperAllowed;
        /// <summary>
        /// Color to preselect, plus a flag that lets ProcessOpening apply it only once per
        /// SetActiveColor call.
        /// </summary>
        private Color? m_oActiveColor;
        private bool m_bSetActiveColor;

        /// <summary>
        /// A null pColors selects STANDARD_COLORS, and SetColors also sizes the control.
        /// Transparent and Custom start enabled, the eyedropper disabled.
        /// </summary>
        public ColorDropDownControl(Color[] pColors)
        {
            DoubleBuffered = true;

            m_eActiveMode = ActiveItemEnu.None;

            m_iActiveX = -1;
            m_iActiveY = -1;

            m_oColorsCustom = null;

            SetColors(pColors);

            m_bTransparentAllowed = true;
            m_bCustomAllowed = true;
            m_bEyeDropperAllowed = false;

            m_oActiveColor = null;
            m_bSetActiveColor = false;
        }

        /// <summary>
        /// Clears any earlier hover and reloads the custom colors. If SetActiveColor supplied a
        /// non-null color since the last opening, it then finds the first item with the same ARGB
        /// value: the transparent tile first, then the palette in reading order, then the custom
        /// colors. No match leaves nothing highlighted.
        /// </summary>
        internal void ProcessOpening()
        {
            m_eActiveMode = ActiveItemEnu.None;

            m_iActiveX = -1;
            m_iActiveY = -1;

            m_oColorsCustom = null;

            if (OnCustomColorGet != null)
            {
                m_oColorsCustom = OnCustomColorGet();
            }

            if (m_oActiveColor.HasValue == false)
                return;

            if (m_bSetActiveColor == false)
                return;

            // Cleared so that later openings preselect nothing until SetActiveColor is called
            // again.
            m_bSetActiveColor = false;

            if (m_bTransparentAllowed == true)
            {
                // Comparing ToArgb values lets a named and an unnamed color with equal channels
                // match; only this exact ARGB counts as transparent, not just any color with alpha
                // 0.
                if (m_oActiveColor.Value.ToArgb() == Color.Transparent.ToArgb())
                {
                    m_eActiveMode = ActiveItemEnu.Transparent;

                    Invalidate();

                    return;
                }
            }

            int iColor = 0;
            int iColorsCount = m_oColors.Length;

            for (int y = 0; y < m_iRows; y++)
            {
                // Walks the grid the same way OnPaint does, so x and y are the tile's column and
                // row; the iColor guard stops at a short last row.
                for (int x = 0; x < m_iColumns && iColor < iColorsCount; x++, iColor++)
                {
                    Color oColor = m_oColors[iColor];

                    if (m_oActiveColor.Value.ToArgb() == oColor.ToArgb())
                    {
                        m_eActiveMode = ActiveItemEnu.Tile;

                        m_iActiveX = x;
                        m_iActiveY = y;

                        Invalidate();

                        return;
                    }
                }
            }

            if (m_bCustomAllowed == true && m_oColorsCustom != null)
            {
                for (int i = 0; i < m_oColorsCustom.Length; i++)
                {
                    // Custom entries are COLORREF ints. A palette tile with the same color wins
                    // because the palette is searched first.
                    Color oColor = ColorTranslator.FromWin32(m_oColorsCustom[i]);

                    if (m_oActiveColor.Value.ToArgb() == oColor.ToArgb())
                    {
                        m_eActiveMode = ActiveItemEnu.CustomTile;

                        m_iActiveX = i;

                        Invalidate();

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Changing these options neither repaints nor resizes the control; SetColors always
        /// reserves the bottom row.
        /// </summary>
        internal bool TransparentAllowed
        {
            get { return m_bTransparentAllowed; }
            set { m_bTransparentAllowed = value; }
        }

        internal bool CustomAllowed
        {
            get { return m_bCustomAllowed; }
            set { m_bCustomAllowed = value; }
        }

        internal bool EyeDropperAllowed
        {
            get { return m_bEyeDropperAllowed; }
            set { m_bEyeDropperAllowed = value; }
        }

        /// <summary>
        /// Stores the color for the next ProcessOpening; a null color leaves nothing preselected.
        /// </summary>
        internal void SetActiveColor(Color? pColor)
        {
            m_oActiveColor = pColor;
            m_bSetActiveColor = true;
        }

        /// <summary>
        /// Replaces the palette and recomputes columns, rows and Bounds. Fewer than PANEL_COLUMNS
        /// colors give one row of that many tiles, and an empty array gives zero columns and one
        /// row. Otherwise the row count rounds up: 40 colors give (40 + 7) / 8 = 5 rows, and 41
        /// give 6.
        /// </summary>
        internal void SetColors(Color[] pColors)
        {
            if (pColors == null)
            {
                pColors = STANDARD_COLORS;
            }

            m_oColors = pColors;
            m_iColumns = Math.Min(PANEL_COLUMNS, m_oColors.Length);

            if (m_iColumns < PANEL_COLUMNS)
            {
                m_iRows = 1;
            }
            else
            {
                m_iRows = (m_oColors.Length + (PANEL_COLUMNS - 1)) / m_iColumns;
            }

            // Width always covers PANEL_COLUMNS tiles, and height adds one row for the eyedropper,
            // transparent and custom items; the trailing gap is subtracted from both. Were the
            // scaled sizes 16, 6 and 8, 5 rows give width 8 * 22 + 16 - 6 = 186 and height 6 * 22
            // + 16 - 6 = 142.
            int width = (PANEL_COLUMNS * (PANEL_WIDTH + PANEL_GAPPER) + 2 * PANEL_BORDER) - PANEL_GAPPER;
            int height = ((m_iRows + 1) * (PANEL_HEIGHT + PANEL_GAPPER) + 2 * PANEL_BORDER) - PANEL_GAPPER;

            // This also moves the control to 0,0.
            Bounds = new Rectangle(0, 0, width, height);
        }

        /// <summary>
        /// Hit-tests a point in client coordinates and updates the active item; pInvalidate is true
        /// only when the highlight changed. Each item's area is its tile grown by half a gap on
        /// every side, with strict bounds. Items are tried in order (palette tiles, eyedropper,
        /// transparent, Custom button, custom tiles), so the first match wins. A point on nothing
        /// clears the highlight.
        /// </summary>
        private void ProcessPoint(Point pPoint, out Boolean pInvalidate)
        {
            pInvalidate = false;

            int midGap = PANEL_GAPPER / 2;
            int x = 0;
            int y = 0;

            int iColor = 0;
            int iColorsCount = m_oColors.Length;

            for (int i = 0; i < m_iRows; i++)
            {
                for (int j = 0; j < m_iColumns && iColor < iColorsCount; j++, iColor++)
                {
                    // These are OnPaint's positions minus midGap, so the hit areas of neighboring
                    // tiles meet in the middle of the gap between them.
                    x = j * (PANEL_WIDTH + PANEL_GAPPER) + PANEL_BORDER - midGap;
                    y = i * (PANEL_HEIGHT + PANEL_GAPPER) + PANEL_BORDER - midGap;

                    if (pPoint.X > x && pPoint.Y > y && pPoint.X < x + PANEL_WIDTH + PANEL_GAPPER && pPoint.Y < y + PANEL_HEIGHT + PANEL_GAPPER)
                    {
                        if (j != m_iActiveX || i != m_iActiveY || m_eActiveMode != ActiveItemEnu.Tile)
                        {
                            m_iActiveX = j;
                            m_iActiveY = i;

                            m_eActiveMode = ActiveItemEnu.Tile;

                            pInvalidate = true;
                        }

                        return;
                    }
                }
            }

            // Bottom-row layout: the eyedropper takes column 0. When it and transparent are both
            // on, transparent moves to column 1, and the Custom button and custom tiles move one
            // column right.
            int iCorrection = (m_bTransparentAllowed == true && m_bEyeDropperAllowed == true) ? 1 : 0;

            if (m_bEyeDropperAllowed == true)
            {
                x = PANEL_BORDER - midGap;
                y = m_iRows * (PANEL_HEIGHT + PANEL_GAPPER) + PANEL_BORDER - midGap;

                if (pPoint.X > x && pPoint.Y > y && pPoint.X < x + PANEL_WIDTH + PANEL_GAPPER && pPoint.Y < y + PANEL_HEIGHT + PANEL_GAPPER)
                {
                    if (m_eActiveMode != ActiveItemEnu.EyeDropper)
                    {
                        m_eActiveMode = ActiveItemEnu.EyeDropper;

                        pInvalidate = true;
                    }

                    return;
                }
            }

            if (m_bTransparentAllowed == true)
            {
                // With or without the shift, this x equals the painted tile x minus midGap.
                x = (iCorrection > 0) ? PANEL_WIDTH + PANEL_GAPPER + PANEL_BORDER - midGap : PANEL_BORDER - midGap;
                y = m_iRows * (PANEL_HEIGHT + PANEL_GAPPER) + PANEL_BORDER - midGap;

                if (pPoint.X > x && pPoint.Y > y && pPoint.X < x + PANEL_WIDTH + PANEL_GAPPER && pPoint.Y < y + PANEL_HEIGHT + PANEL_GAPPER)
                {
                    if (m_eActiveMode != ActiveItemEnu.Transparent)
                    {
                        m_eActiveMode = ActiveItemEnu.Transparent;

                        pInvalidate = true;
                    }

                    return;
                }
            }

            if (m_bCustomAllowed == true)
            {
                // The Custom button starts one column after the transparent slot and spans three
                // tiles plus two gaps. Its hit area starts at its painted left edge, not half a
                // gap before it.
                x = (iCorrection + 1) * (PANEL_WIDTH + PANEL_GAPPER) + PANEL_BORDER;
                y = m_iRows * (PANEL_HEIGHT + PANEL_GAPPER) + PANEL_BORDER - midGap;
                int w = PANEL_WIDTH * 3 + PANEL_GAPPER * 2;

                if (pPoint.X > x && pPoint.Y > y && pPoint.X < x + w + PANEL_GAPPER && pPoint.Y < y + PANEL_HEIGHT + PANEL_GAPPER)
                {
                    if (m_eActiveMode != ActiveItemEnu.CustomButton)
                    {
                        m_eActiveMode = ActiveItemEnu.CustomButton;

                        pInvalidate = true;
                    }

                    return;
                }

                // Custom tiles fill the bottom row from column 4 + iCorrection to the last grid
                // column, e.g. columns 4 to 7 (indexes 0 to 3), or 5 to 7 with the shift. A
                // palette with fewer columns than that has no custom tiles.
                for (int i = 4 + iCorrection; i < m_iColumns; i++)
                {
                    x = i * (PANEL_WIDTH + PANEL_GAPPER) + PANEL_BORDER - midGap;

                    if (pPoint.X > x && pPoint.Y > y && pPoint.X < x + PANEL_WIDTH + PANEL_GAPPER && pPoint.Y < y + PANEL_HEIGHT + PANEL_GAPPER)
                    {
                        if (m_eActiveMode != ActiveItemEnu.CustomTile || m_iActiveX != (i - (4 + iCorrection)))
                        {
                            m_eActiveMode = ActiveItemEnu.CustomTile;

                            m_iActiveX = (i - (4 + iCorrection));

                            pInvalidate = true;
                        }

                        return;
                    }
                }
            }

            // Only a change away from a highlighted state asks for a repaint.
            if (m_eActiveMode != ActiveItemEnu.None)
            {
                m_eActiveMode = ActiveItemEnu.None;

                pInvalidate = true;
            }
        }

        /// <summary>
        /// Repaints only when the hovered item changed, not on every move.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Boolean invalidate;

            ProcessPoint(e.Location, out invalidate);

            if (invalidate == true)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Runs the hit test first, so a click acts on the item under the pointer even without an
        /// earlier move; with nothing under the pointer, no event is raised.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Boolean invalidate;

            ProcessPoint(e.Location, out invalidate);

            switch (m_eActiveMode)
            {
                case ActiveItemEnu.Tile:
                    {
                        // Row-major index: column 3 in row 2 is 3 + 2 * 8 = 19.
                        int index = m_iActiveX + (m_iActiveY * m_iColumns);

                        if (OnSelection != null)
                        {
                            OnSelection(m_oColors[index]);
                        }

                        break;
                    }
                case ActiveItemEnu.CustomButton:
                    {
                        // The dialog opens with the stored custom colors and the active color.
                        // Transparent, or no active color at all, opens it on black instead.
                        ColorDialog colorDialog = new ColorDialog();

                        if (m_oColorsCustom != null)
                        {
                            colorDialog.CustomColors = m_oColorsCustom;
                        }

                        Color initialColor = Color.Black;

                        if (m_oActiveColor.HasValue == true)
                        {
                            initialColor = m_oActiveColor.Value;

                            if (initialColor.ToArgb() == Color.Transparent.ToArgb())
                            {
                                initialColor = Color.Black;
                            }
                        }

                        colorDialog.Color = initialColor;

                        // Cancel raises nothing, and the dialog is disposed on both paths.
                        if (colorDialog.ShowDialog(this) != DialogResult.OK)
                        {
                            colorDialog.Dispose();
                            break;
                        }

                        // The dialog's custom colors are passed to OnCustomColorSet before
                        // OnSelection is raised, even when they are unchanged.
                        if (OnCustomColorSet != null)
                        {
                            OnCustomColorSet(colorDialog.CustomColors);
                        }

                        if (OnSelection != null)
                        {
                            OnSelection(colorDialog.Color);
                        }

                        colorDialog.Dispose();
                        break;
                    }
                case ActiveItemEnu.CustomTile:
                    {
                        // With no stored custom colors, or an index past their end, the result is
                        // white, matching how OnPaint draws that tile.
                        Color color = Color.White;

                        if (m_oColorsCustom != null && m_iActiveX < m_oColorsCustom.Length)
                        {
                            color = ColorTranslator.FromWin32(m_oColorsCustom[m_iActiveX]);
                        }

                        if (OnSelection != null)
                        {
                            OnSelection(color);
                        }

                        break;
                    }
                case ActiveItemEnu.Transparent:
                    {
                        if (OnSelection != null)
                        {
                            OnSelection(Color.Transparent);
                        }

                        break;
                    }
                case ActiveItemEnu.EyeDropper:
                    {
                        if (OnEyeDrop != null)
                        {
                            OnEyeDrop();
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Paints the grid first, then each enabled bottom-row item. A selected item gets a
        /// SELECTION_BRUSH square drawn first, so the tile sits inside a frame half a gap wide. The
        /// pen and brush made here are disposed at the end, and the brush is reused by changing its
        /// Color.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Mirilix.Windows.Utilities.MelraRo.Resources.get_StrCustom",
            Justification = "In this case, text is a language independent symbol and is not subject to being localized.")]
        protected override void OnPaint(PaintEventArgs e)
        {
            Pen gridPen = new Pen(Color.FromArgb(54, 54, 54));

            int x = 0;
            int y = 0;

            int iColor = 0;
            int iColorsCount = m_oColors.Length;

            SolidBrush colorBrush = new SolidBrush(Color.Black);

            for (int iRow = 0; iRow < m_iRows; iRow++)
            {
                for (int iColumn = 0; iColumn < m_iColumns && iColor < iColorsCount; iColumn++, iColor++)
                {
                    x = iColumn * (PANEL_WIDTH + PANEL_GAPPER) + PANEL_BORDER;
                    y = iRow * (PANEL_HEIGHT + PANEL_GAPPER) + PANEL_BORDER;

                    if (m_eActiveMode == ActiveItemEnu.Tile && iColumn == m_iActiveX && iRow == m_iActiveY)
                    {
                        int midGap = PANEL_GAPPER / 2;

                        e.Graphics.FillRectangle(SELECTION_BRUSH, x - midGap, y - midGap, PANEL_WIDTH + PANEL_GAPPER + 1, PANEL_HEIGHT + PANEL_GAPPER + 1);
                    }

                    colorBrush.Color = m_oColors[iColor];

                    e.Graphics.FillRectangle(colorBrush, x, y, PANEL_WIDTH, PANEL_HEIGHT);
                    e.Graphics.DrawRectangle(gridPen, x, y, PANEL_WIDTH, PANEL_HEIGHT);
                }
            }

            // Same iCorrection rule as ProcessPoint; the two must stay in step, or clicks will
            // land on a different item from the one drawn there.
            int iCorrection = (m_bTransparentAllowed == true && m_bEyeDropperAllowed == true) ? 1 : 0;

            if (m_bEyeDropperAllowed == true)
            {
                x = PANEL_BORDER;
                y = m_iRows * (PANEL_HEIGHT + PANEL_GAPPER) + PANEL_BORDER;

                if (m_eActiveMode == ActiveItemEnu.EyeDropper)
                {
                    int midGap = PANEL_GAPPER / 2;

                    e.Graphics.FillRectangle(SELECTION_BRUSH, x - midGap, y - midGap, PANEL_WIDTH + PANEL_GAPPER + 1, PANEL_HEIGHT + PANEL_GAPPER + 1);
                }

                e.Graphics.DrawImage(Resources.eyedropper, new Rectangle(x, y, PANEL_WIDTH, PANEL_HEIGHT));
            }

            if (m_bTransparentAllowed == true)
            {
                x = iCorrection * (PANEL_WIDTH + PANEL_GAPPER) + PANEL_BORDER;
                y = m_iRows * (PANEL_HEIGHT + PANEL_GAPPER) + PANEL_BORDER;

                if (m_eActiveMode == ActiveItemEnu.Transparent)
                {
                    int midGap = PANEL_GAPPER / 2;

                    e.Graphics.FillRectangle(SELECTION_BRUSH, x - midGap, y - midGap, PANEL_WIDTH + PANEL_GAPPER + 1, PANEL_HEIGHT + PANEL_GAPPER + 1);
                }

                colorBrush.Color = Color.White;

                e.Graphics.FillRectangle(colorBrush, x, y, PANEL_WIDTH, PANEL_HEIGHT);

                // Transparent is drawn as a white tile crossed by a red line from top-right to
                // bottom-left.
                using (Pen pen = new Pen(Color.Red, 2f))
                {
                    e.Graphics.DrawLine(pen, x + PANEL_WIDTH, y, x, y + PANEL_HEIGHT);
                    e.Graphics.DrawRectangle(gridPen, x, y, PANEL_WIDTH, PANEL_HEIGHT);
                }
            }

            if (m_bCustomAllowed == true)
            {
                x = (iCorrection + 1) * (PANEL_WIDTH + PANEL_GAPPER) + PANEL_BORDER;
                y = m_iRows * (PANEL_HEIGHT + PANEL_GAPPER) + PANEL_BORDER;
                int w = PANEL_WIDTH * 3 + PANEL_GAPPER * 2;


                // The label's background normally matches the control; over the highlight it
                // switches to Color.Transparent so the highlight fill stays visible behind the
                // text.
                Color customStringColor = this.BackColor;

                if (m_eActiveMode == ActiveItemEnu.CustomButton)
                {
                    // Unlike the tiles, the button's highlight covers exactly its own rectangle,
                    // with no half-gap margin.
                    e.Graphics.FillRectangle(SELECTION_BRUSH, x, y, w + 1, PANEL_HEIGHT + 1);
                    customStringColor = Color.Transparent;
                }
                TextRenderer.DrawText(e.Graphics, Resources.StrCustom, CUSTOM_FONT, new Rectangle(x, y, w, PANEL_HEIGHT), Color.Black, customStringColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
                

                for (int i = 4 + iCorrection; i < m_iColumns; i++)
                {
                    x = i * (PANEL_WIDTH + PANEL_GAPPER) + PANEL_BORDER;

                    if (m_eActiveMode == ActiveItemEnu.CustomTile && m_iActiveX == (i - (4 + iCorrection)))
                    {
                        int midGap = PANEL_GAPPER / 2;

                        e.Graphics.FillRectangle(SELECTION_BRUSH, x - midGap, y - midGap, PANEL_WIDTH + PANEL_GAPPER + 1, PANEL_HEIGHT + PANEL_GAPPER + 1);
                    }

                    // Index into the custom colors, counted from the first custom column.
                    int index = i - (4 + iCorrection);

                    if (m_oColorsCustom != null && index < m_oColorsCustom.Length)
                    {
                        colorBrush.Color = ColorTranslator.FromWin32(m_oColorsCustom[index]);
                    }
                    else
                    {
                        colorBrush.Color = Color.White;
                    }

                    e.Graphics.FillRectangle(colorBrush, x, y, PANEL_WIDTH, PANEL_HEIGHT);
                    e.Graphics.DrawRectangle(gridPen, x, y, PANEL_WIDTH, PANEL_HEIGHT);
                }
            }

            colorBrush.Dispose();
            gridPen.Dispose();
        }
    }
}
