/*
 * Draws a grid of colour tiles, an optional transparent tile, a Custom button and a row of
 * custom-colour tiles, and raises OnSelection with the colour that is clicked. SetColors fixes the
 * column and row counts and the control size. HitTest maps a mouse position to the item under it,
 * storing the kind in _activeItem with tile coordinates; OnPaint uses that state to draw the
 * highlight and OnMouseDown to choose the colour. Mouse moves repaint only when HitTest reports a
 * change. Custom colours come from APreferences.Keg in Reset and are stored there again when the
 * colour dialog closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using System.Drawing.Drawing2D;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.Support.Annotations.DropDown
{
  using Redline = Mirilix.Framework.Redline;

  /// -----------------------------------------------------------------------------------------------------------------
  /// <summary>
  /// Color picker drop down control
  /// </summary>
  /// -----------------------------------------------------------------------------------------------------------------
  public class ColorDropDownControl : Control
  {
    #region Constants and Static Member Data

    /// <summary>
    /// Maximum number of color columns
    /// </summary>
    private const int CONST_COLUMN_COUNT = 8;

    /// <summary>
    /// Distance between two tiles
    /// </summary>
    private const int TILE_CELL_SIZE = 22;

    /// <summary>
    /// Offset of the first tile
    /// </summary>
    private const int TILE_OFFSET = 8;

    /// <summary>
    /// Size of a color tile
    /// </summary>
    private const int TILE_SIZE = 16;

    /// <summary>
    /// Size of the highlight rectangle behind a tile
    /// </summary>
    private const int HIGHLIGHT_SIZE = 23;

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Default set of available colors in the colorpicker
    /// </summary>
    /// -----------------------------------------------------------------------------------------------------------------
    private static Color[] moDefaultColorSet = 
    {
      Color.FromArgb(0x00,0x00,0x00), // 0
      Color.FromArgb(0x99,0x33,0x00),
      Color.FromArgb(0x33,0x33,0x00),
      Color.FromArgb(0x00,0x33,0x00),
      Color.FromArgb(0x00,0x33,0x66),
      Color.FromArgb(0x00,0x00,0x80),
      Color.FromArgb(0x33,0x33,0x99),
      Color.FromArgb(0x33,0x33,0x33),
      Color.FromArgb(0x80,0x00,0x00),
      Color.FromArgb(0xff,0x66,0x00),
      Color.FromArgb(0x80,0x80,0x00),
      Color.FromArgb(0x00,0x80,0x00),
      Color.FromArgb(0x00,0x80,0x80),
      Color.FromArgb(0x00,0x00,0xff),
      Color.FromArgb(0x66,0x66,0x99),
      Color.FromArgb(0x80,0x80,0x80),
      Color.FromArgb(0xFF,0x00,0x00),
      Color.FromArgb(0xFF,0x99,0x00),
      Color.FromArgb(0x99,0xcc,0x00),
      Color.FromArgb(0x33,0x99,0x66),
      Color.FromArgb(0x33,0xcc,0xcc),
      Color.FromArgb(0x33,0x66,0xff),
      Color.FromArgb(0x80,0x00,0x80),
      Color.FromArgb(0x99,0x99,0x99),
      Color.FromArgb(0xFF,0x00,0xFF), // 24
      Color.FromArgb(0xFF,0xcc,0x00),
      Color.FromArgb(0xFF,0xFF,0x00),
      Color.FromArgb(0x00,0xFF,0x00),
      Color.FromArgb(0x00,0xFF,0xFF),
      Color.FromArgb(0x00,0xcc,0xFF),
      Color.FromArgb(0x99,0x33,0x66),
      Color.FromArgb(0xC0,0xC0,0xc0),
      Color.FromArgb(0xFF,0x99,0xcc),
      Color.FromArgb(0xFF,0xcc,0x99),
      Color.FromArgb(0xFF,0xFF,0x99),
      Color.FromArgb(0xcc,0xFF,0xcc),
      Color.FromArgb(0xcc,0xFF,0xFF),
      Color.FromArgb(0x99,0xcc,0xFF),
      Color.FromArgb(0xcc,0x99,0xFF),
      Color.FromArgb(0xFF,0xFF,0xFF)

    };

    static Font moDisplayFont = new Font(FontFamily.GenericSansSerif, 7.0F);

    #endregion

    #region Member Data

    private Redline _redline;
    /// <summary>
    /// Column of the highlighted tile, or -1; for a custom tile it holds the custom-colour index
    /// (column minus 4) instead.
    /// </summary>
    private int _activeTileX;
    /// <summary>
    /// Row of the highlighted main-grid tile, or -1; custom tiles leave it unchanged.
    /// </summary>
    private int _activeTileY;
    private ActiveItemEnu _activeItem;
    /// <summary>
    /// Number of rows in the main grid, which is also the row index of the transparent, Custom and
    /// custom-tile row: 40 colours give (40 + 7) / 8 = 5 rows, so that row starts at y = 5 * 22 + 8
    /// = 118.
    /// </summary>
    private int _customTileYOffset;
    /// <summary>
    /// Columns in the main grid, at most 8; custom tiles fill columns 4 up to this count, so fewer
    /// than 8 colours also means fewer custom tiles.
    /// </summary>
    private int _tilesWide;
    private Color[] _oColors;
    /// <summary>
    /// Win32 colour values as used by ColorDialog.CustomColors, converted with
    /// ColorTranslator.FromWin32; null until Reset runs, and then custom tiles paint white.
    /// </summary>
    private int[] _customColors;
    private bool _bShowTransparent;
    private bool _bShowCustom;

    #endregion

    #region Events

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Color selected event delegate
    /// </summary>
    /// <param name="pColor">Color selected</param>
    /// -----------------------------------------------------------------------------------------------------------------
    public delegate void ColorHandler(Color pColor);
    /// <summary>
    /// Raised from OnMouseDown, with Color.Transparent for the transparent tile; a cancelled custom
    /// colour dialog raises nothing.
    /// </summary>
    public event ColorHandler OnSelection;

    #endregion

    #region Internal enum and methods for Accessibility support

    private enum ActiveItemEnu { None = 0, Tile = 1, Transparent = 2, CustomButton = 3, CustomTile = 4 }

    /// <summary>
    /// Clears the highlight and reloads the custom colours from preferences.
    /// </summary>
    internal void Reset()
    {
      _activeItem = ActiveItemEnu.None;
      _activeTileX = _activeTileY = -1;
      _customColors = APreferences.Keg.CustomColors;
    }


    internal bool ShowTransparent
    {
      get { return _bShowTransparent; }
      set { _bShowTransparent = value; }
    }

    internal bool ShowCustomColor
    {
      get { return _bShowCustom; }
      set { _bShowCustom = value; }
    }

    /// <summary>
    /// A null array falls back to the 40 default colours. Fewer than 8 colours make a single row as
    /// wide as the colour count, for example 5 colours give 5 columns and 1 row. The width always
    /// allows for 8 columns (22 * 8 + 16 - 6 = 186), and the height adds one cell for the bottom
    /// row, so 5 rows give 5 * 22 + 16 - 6 + 22 = 142.
    /// </summary>
    internal void SetColors(Color[] pColors)
    {
      if (pColors == null)
        pColors = moDefaultColorSet;
      _oColors = pColors;
      _tilesWide = Math.Min(CONST_COLUMN_COUNT, _oColors.Length);
      if (_tilesWide < CONST_COLUMN_COUNT)
        _customTileYOffset = 1;
      else
        _customTileYOffset = (_oColors.Length + CONST_COLUMN_COUNT - 1) / _tilesWide;

      int w = TILE_CELL_SIZE * CONST_COLUMN_COUNT + 2 * TILE_OFFSET - 6;
      int h = _customTileYOffset * TILE_CELL_SIZE + 2 * TILE_OFFSET - 6;
      
      // add a little extra for by default items
      h+= TILE_CELL_SIZE;

      // The bounds are placed at 0,0 in the parent.
      this.Bounds = new Rectangle(0, 0, w, h);
    }

    #endregion

    #region Constructor

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Create a new color drop down control
    /// </summary>
    /// <param name="pRedline">Document instance</param>
    /// <param name="pColors">Colors to be displayed in control</param>
    /// -----------------------------------------------------------------------------------------------------------------
    public ColorDropDownControl(Redline pRedline, Color[] pColors)
    : base()
    {
      // Double buffering avoids flicker when mouse moves repaint the control.
      DoubleBuffered = true;
      _redline = pRedline;
      _activeItem = ActiveItemEnu.None;
      _activeTileY = _activeTileX = -1;
      _customColors = null;

      SetColors(pColors);

      _bShowTransparent = true;
      _bShowCustom = true;
    }

    #endregion

    #region Helper methods

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Figures out what is under the mouse
    /// </summary>
    /// <param name="mousePos">Mouse position in client coordinates</param>
    /// <param name="displayIsDirty">Will be set to <b>true</b> if the display needs to be updated.</param>
    /// -----------------------------------------------------------------------------------------------------------------
    private void HitTest(Point mousePos, out bool displayIsDirty)
    {
      // Each hit area is a tile widened by 3 pixels on every side, with strict comparisons; tile
      // column 1 starts at x = 22 + 8 - 3 = 27, so X from 28 to 48 hits it.
      displayIsDirty = false;
      int tW = TILE_CELL_SIZE;
      int tO = TILE_OFFSET;

      // 3 is the border thickness
      int borderThickness = 3;
      int x;
      int y = 0;

      int count = 0;
      int colorCount = _oColors.Length;

      // check the default colors
      for (int gridY = 0; gridY < _customTileYOffset; gridY++)
      {
        for (int gridX = 0; gridX < _tilesWide; gridX++, count++)
        {
          if (count >= colorCount)
            break;

          x = gridX * tW + tO - borderThickness;
          y = gridY * tW + tO - borderThickness;
          if (mousePos.X > x && mousePos.Y > y && mousePos.X < x + TILE_SIZE + 2 * borderThickness
              && mousePos.Y < y + TILE_SIZE + 2 * borderThickness)
          {
            // The display is marked dirty only when the hit item differs from the current one, so
            // moving within one tile does not repaint.
            if (gridX != _activeTileX || gridY != _activeTileY || _activeItem != ActiveItemEnu.Tile)
            {
              _activeTileX = gridX;
              _activeTileY = gridY;
              displayIsDirty = true;
              _activeItem = ActiveItemEnu.Tile;
            }
            return;
          }
        }
      }

      // check the "NONE" option
      if (_bShowTransparent)
      {
        // The transparent tile sits in column 0 of the row below the grid, at the same x as the
        // first main tile.
        x = TILE_OFFSET - borderThickness;
        y = _customTileYOffset * tW + tO - borderThickness;
        if (mousePos.X > x && mousePos.Y > y && mousePos.X < x + TILE_SIZE + 2 * borderThickness
            && mousePos.Y < y + TILE_SIZE + 2 * borderThickness)
        {
          if (_activeItem != ActiveItemEnu.Transparent)
          {
            _activeItem = ActiveItemEnu.Transparent;
            displayIsDirty = true;
          }
          return;
        }
      }

      // the custom part
      if (_bShowCustom)
      {
        // custom button
        x = 30;
        y = _customTileYOffset * tW + tO - borderThickness;
        int w = 60;
        if (mousePos.X > x && mousePos.Y > y && mousePos.X < x + w + 2 * borderThickness
            && mousePos.Y < y + TILE_SIZE + 2 * borderThickness)
        {
          if (_activeItem != ActiveItemEnu.CustomButton)
          {
            _activeItem = ActiveItemEnu.CustomButton;
            displayIsDirty = true;
          }
          return;
        }

        // custom colores
        for (int gridX = 4; gridX < _tilesWide; gridX++)
        {
          // start at x == 4 * TILE_CELL_SIZE
          x = gridX * TILE_CELL_SIZE + TILE_OFFSET - borderThickness;
          if (mousePos.X > x && mousePos.Y > y && mousePos.X < x + TILE_SIZE + 2 * borderThickness
              && mousePos.Y < y + TILE_SIZE + 2 * borderThickness)
          {
            if (_activeItem != ActiveItemEnu.CustomTile || _activeTileX != gridX - 4)
            {
              _activeItem = ActiveItemEnu.CustomTile;
              _activeTileX = gridX - 4;
              displayIsDirty = true;
            }
            return;
          }
        }
      }

      // Nothing under the mouse clears the highlight, repainting only if something was highlighted
      // before.
      if (_activeItem != ActiveItemEnu.None)
      {
        _activeItem = ActiveItemEnu.None;
        displayIsDirty = true;
      }
    }

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Mouse move handler
    /// </summary>
    /// <param name="e">Event arguments</param>
    /// -----------------------------------------------------------------------------------------------------------------
    protected override void OnMouseMove(MouseEventArgs e)
    {
      bool displayIsDirty;
      // Invalidate is requested only when HitTest reports a changed highlight.
      HitTest(e.Location, out displayIsDirty);
      if (displayIsDirty)
        Invalidate();
    }

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Mouse down handler
    /// </summary>
    /// <param name="e">Event arguments</param>
    /// -----------------------------------------------------------------------------------------------------------------
    protected override void OnMouseDown(MouseEventArgs e)
    {
      bool displayIsDirty;
      // Hit testing again at the click position makes a click select correctly even without a
      // preceding mouse move.
      HitTest(e.Location, out displayIsDirty);
      int i;
      switch (_activeItem)
      {
        case ActiveItemEnu.Tile:
          // Row-major index, for example column 3 of row 2 with 8 columns is 19; HitTest never
          // activates a cell past the colour count.
          i = _activeTileX + _activeTileY * _tilesWide;
          if (OnSelection != null)
            OnSelection(_oColors[i]);
          break;
        case ActiveItemEnu.CustomButton:
          // The dialog is seeded with the stored custom colours; on OK its custom colours go to
          // preferences and its chosen colour is raised, while _customColors keeps the old values
          // until Reset reloads them.
          ColorDialog custom = new ColorDialog();
          if (_customColors != null)
            custom.CustomColors = _customColors;
          if (custom.ShowDialog(this) != DialogResult.OK)
          {
            custom.Dispose();
            break;
          }

          APreferences.Keg.CustomColors = custom.CustomColors;
          if (OnSelection != null)
            OnSelection(custom.Color);
          custom.Dispose();
          break;
        case ActiveItemEnu.CustomTile:
          // A missing custom colour yields white, matching the white tile OnPaint draws for it.
          Color col = Color.White;
          if (_customColors != null && _activeTileX < _customColors.Length)
            col = ColorTranslator.FromWin32(_customColors[_activeTileX]);

          if (OnSelection != null)
            OnSelection(col);
          break;
        case ActiveItemEnu.Transparent:
          if (OnSelection != null)
            OnSelection(Color.Transparent);
          break;
      }
    }

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Paint handler
    /// </summary>
    /// <param name="e">Event arguments</param>
    /// -----------------------------------------------------------------------------------------------------------------
    protected override void OnPaint(PaintEventArgs e)
    {
      // Uses the same grid geometry as HitTest, without the 3-pixel border margin used there.
      Pen penBorder = new Pen(Color.FromArgb(54, 54, 54));
      int x = 0, y;
      int w = TILE_CELL_SIZE;
      int count = 0;
      int colorCount = _oColors.Length;
      SolidBrush sb = new SolidBrush(Color.Black);

      for (int gridY = 0; gridY < _customTileYOffset; gridY++)
      {
        for (int gridX = 0; gridX < _tilesWide; gridX++, count++)
        {
          if (count >= colorCount)
            break;

          x = w * gridX + TILE_OFFSET;
          y = w * gridY + TILE_OFFSET;

          // draw the highlight rectangle
          if (_activeItem == ActiveItemEnu.Tile && gridX == _activeTileX && gridY == _activeTileY)
          {
            // The 23-pixel highlight starts 3 pixels above and left of the 16-pixel tile, framing
            // it on all sides.
            int highlightThickness = 3;
            e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushToolbarHighlight, x - highlightThickness, y - highlightThickness, 
                HIGHLIGHT_SIZE, HIGHLIGHT_SIZE);
          }

          // One brush is reused for every fill by changing its colour, and is disposed at the end.
          sb.Color = _oColors[count];
          e.Graphics.FillRectangle(sb, x, y, TILE_SIZE, TILE_SIZE);
          e.Graphics.DrawRectangle(penBorder, x, y, TILE_SIZE, TILE_SIZE);
        }
      }

      if (_bShowTransparent)
      {
        x = TILE_OFFSET;
        y = _customTileYOffset * w + TILE_OFFSET;
        if (_activeItem == ActiveItemEnu.Transparent)
        {
          int highlightThickness = 3;
          e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushToolbarHighlight, x - highlightThickness, y - highlightThickness, 
              HIGHLIGHT_SIZE, HIGHLIGHT_SIZE);
        }

        // The transparent choice is drawn as a white tile crossed by a red line from top-right to
        // bottom-left.
        sb.Color = Color.White;
        e.Graphics.FillRectangle(sb, x, y, TILE_SIZE, TILE_SIZE);

        // draw the diagonal "transparent" lines
        Pen diagPen = new Pen(Color.Red, 2.0F);
        e.Graphics.DrawLine(diagPen, x + TILE_SIZE, y, x, y + TILE_SIZE);
        diagPen.Dispose();
        e.Graphics.DrawRectangle(penBorder, x, y, TILE_SIZE, TILE_SIZE);
      }

      if (_bShowCustom)
      {
        // Same position and width as the Custom button area in HitTest.
        int toffset = 30;
        int cw = 60;
        y = _customTileYOffset * w + TILE_OFFSET;

        // draw the background rectangle as the "default" color if in hot mode
        Color defaultColor = this.BackColor; 
        // When hot, the text background is set to the highlight colour so the label blends into
        // the highlight fill.
        if (_activeItem == ActiveItemEnu.CustomButton)
        {
          defaultColor = ColorUtil.BB_COLOR_TABLE.ToolbarHighlight;
          e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushToolbarHighlight, toffset, y, cw + 1, TILE_SIZE + 1);
        }

        // custom button
        TextRenderer.DrawText(e.Graphics, "Custom", moDisplayFont, 
            new Rectangle(toffset, y, cw, TILE_SIZE),
            ColorUtil.BB_COLOR_TABLE.ForeColor, defaultColor,
            TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix);

        // draw the custom tiles
        for (int gridX = 4; gridX < _tilesWide; gridX++)
        {
          x = w * gridX + TILE_OFFSET;

          if (_activeItem == ActiveItemEnu.CustomTile && _activeTileX == gridX - 4)
          {
            int highlightThickness = 3;
            e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushToolbarHighlight, x - highlightThickness, y - highlightThickness, 
                HIGHLIGHT_SIZE, HIGHLIGHT_SIZE);
          }

          // Custom tile colours are read by position; tiles with no stored colour are drawn white.
          int gridIndex = gridX - 4;
          if (_customColors != null && gridIndex < _customColors.Length)
            sb.Color = ColorTranslator.FromWin32(_customColors[gridIndex]);
          else
            sb.Color = Color.White;

          e.Graphics.FillRectangle(sb, x, y, TILE_SIZE, TILE_SIZE);
          e.Graphics.DrawRectangle(penBorder, x, y, TILE_SIZE, TILE_SIZE);
        }
      }

      sb.Dispose();
      penBorder.Dispose();
    }

    #endregion
  }
}
