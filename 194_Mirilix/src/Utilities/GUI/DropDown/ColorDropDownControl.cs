/*
 * Holds the state of a color-picking grid: a base palette laid out at most eight per row, custom
 * colors fetched through a static callback, and the selection state and highlighted cell that
 * match the active color. SetActiveColor only stores a color and marks it pending; UpdateSelection
 * later fetches the custom colors again and, once per pending color, searches transparent, then
 * the base palette, then the custom colors. SetColors fixes the row and column counts and the
 * control's size. Mouse moves repaint only when UpdateHighlight reports capturing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Utilities.GUI.DropDown
{
   public partial class ColorDropDownControl : Control
   {
      #region Default Color Arrays

      /// <summary>
      /// Used by SetColors whenever it is given null; its 40 entries give 8 columns and 5 rows.
      /// </summary>
      private static Color[] iDefaultColors = new Color[] { 
         Color.FromArgb(0,0,0),
         Color.FromArgb(153, 51,0),
         Color.FromArgb(51,51,0),
         Color.FromArgb(0,51,0),
         Color.FromArgb(0,51,102),
         Color.FromArgb(0,0,128),
         Color.FromArgb(51,51,153),
         Color.FromArgb(51,51,51),
         Color.FromArgb(128,0,0),
         Color.FromArgb(255,102,0),
         Color.FromArgb(128,128,0),
         Color.FromArgb(0,128,0),
         Color.FromArgb(0,128,128),
         Color.FromArgb(0,0,255),
         Color.FromArgb(102,102,153),
         Color.FromArgb(128,128,128),
         Color.FromArgb(255,0,0),
         Color.FromArgb(255,153,0),
         Color.FromArgb(153,204,0),
         Color.FromArgb(51,153,102),
         Color.FromArgb(51,204,204),
         Color.FromArgb(51,102,255),
         Color.FromArgb(128,0,128),
         Color.FromArgb(153,153,153),
         Color.FromArgb(255,0,255),
         Color.FromArgb(255,204,0),
         Color.FromArgb(255,255,0),
         Color.FromArgb(0,255,0),
         Color.FromArgb(0,255,255),
         Color.FromArgb(0,204,255),
         Color.FromArgb(153,51,102),
         Color.FromArgb(192,192,192),
         Color.FromArgb(255,153,204),
         Color.FromArgb(255,204,153),
         Color.FromArgb(255,255,153),
         Color.FromArgb(204,255,204),
         Color.FromArgb(204,255,255),
         Color.FromArgb(153,204,255),
         Color.FromArgb(204,153,255),
         Color.FromArgb(255,255,255)
      };

      private static readonly int COLOR_WIDTH = FormsUtil.ScaleUIHiRes(16);
      private static readonly int COLOR_HEIGHT = FormsUtil.ScaleUIHiRes(16);
      private static readonly int GAP = FormsUtil.ScaleUIHiRes(6);
      private static readonly int MARGIN = FormsUtil.ScaleUIHiRes(8);

      #endregion

      #region Selection States

      /// <summary>
      /// The search in UpdateSelection assigns exactly one of these values to the state, and
      /// STATE_NONE when nothing matches.
      /// </summary>
      private const int STATE_NONE = 0;
      private const int STATE_SELECTED_COLOR = 1;
      private const int STATE_NO_COLOR = 2;
      private const int STATE_CUSTOM_COLOR = 4;

      #endregion

      #region Event Handlers

      public delegate void ColorHandler(Color pColor);
      public event ColorHandler OnSelection = null;

      public event Action OnEyeDrop = null;

      /// <summary>
      /// Returns true and fills pColor only when a color was actually obtained.
      /// </summary>
      public delegate bool GetColorHandler(out Color pColor);

      /// <summary>
      /// These events are static, so every control instance shares the same custom color source.
      /// </summary>
      public delegate int[] CustomColorGetHandler();
      public static event CustomColorGetHandler OnCustomColorGet = null;

      public delegate void CustomColorSetHandler(int[] pColors);
      public static event CustomColorSetHandler OnCustomColorSet = null;

      #endregion

      private static Font FONT = new Font(FontFamily.GenericSansSerif, 7f);

      /// <summary>
      /// Column of the highlighted base color, or the index into the custom colors; -1 when nothing
      /// is highlighted.
      /// </summary>
      private int iHighlightIndex;
      /// <summary>
      /// Row of the highlighted base color; it stays -1 for a custom color match.
      /// </summary>
      private int iHighlightRow;
      private int iRows;
      private int iColumns;
      private Color[] iColors;
      private int[] iCustomColors;
      private bool iTransparentAllowed;
      private bool iCustomAllowed;
      private bool iEyeDropperAllowed;
      private Color? iActiveColor;
      /// <summary>
      /// Set by SetActiveColor and cleared by UpdateSelection, so each active color is searched for
      /// only once.
      /// </summary>
      private bool iActiveColorPendingUpdate;

      /// <summary> Constructor that takes the set of colors. </summary>
      public ColorDropDownControl(Color[] pColors)
      {
         // Double buffering keeps repaints of the grid from flickering.
         this.DoubleBuffered = true;

         this.iState = STATE_NONE;
         this.iHighlightIndex = -1;
         this.iHighlightRow = -1;
         this.iCustomColors = null;

         // SetColors runs before the flags so the layout and Bounds exist as soon as the control
         // is built.
         this.SetColors(pColors);

         // Transparent and custom colors start enabled and the eye dropper disabled; the owning
         // dropdown may override these.
         this.iTransparentAllowed = true;
         this.iCustomAllowed = true;
         this.iEyeDropperAllowed = false;
         this.iActiveColor = null;
         this.iActiveColorPendingUpdate = false;
      }

      /// <summary> Called just before we are going to show the dropdown. This
      /// is when we would ask the client for the custom color values. </summary>
      internal void UpdateSelection()
      {
         // Clears any earlier highlight before searching, so a color that is not found leaves no
         // stale selection.
         this.iState = STATE_NONE;
         this.iHighlightIndex = -1;
         this.iHighlightRow = -1;

         // Call the callback to get the current colors.
         if (OnCustomColorGet != null)
            this.iCustomColors = OnCustomColorGet();
         else
            this.iCustomColors = null;

         // With no active color, or one already searched, only the custom colors are refreshed.
         if (!this.iActiveColor.HasValue)
            return;

         if (!this.iActiveColorPendingUpdate)
            return;

         // Only run through this once.
         this.iActiveColorPendingUpdate = false;

         // If the active color is the transparent color and it allows it, then it
         // goes there and done.
         if (this.iTransparentAllowed && this.iActiveColor.Value.ToArgb() == Color.Transparent.ToArgb())
         {
            this.iState = STATE_NO_COLOR;
            this.Invalidate();
            return;
         }

         // Now search base colors.
         int corg = 0;
         // Colors are compared through ToArgb because Color equality also compares names, so a
         // named color and the same ARGB value would differ.
         int cnt = this.iColors.Length;

         // Scans in row-major order, so corg equals row * iColumns + col; with 8 columns, index 13
         // is row 1, column 5.
         for (int row = 0; row < this.iRows; row++)
         {
            for (int col = 0; col < this.iColumns; col++, corg++)
            {
               // A short last row ends the inner loop; any later rows then stop at once.
               if (corg >= cnt)
                  break;

               Color clr = this.iColors[corg];
               if (this.iActiveColor.Value.ToArgb() == clr.ToArgb())
               {
                  this.iState = STATE_SELECTED_COLOR;
                  this.iHighlightIndex = col;
                  this.iHighlightRow = row;
                  this.Invalidate();
                  return;
               }
            }
         }

         // Finally look in the custom colors.
         if (this.iCustomAllowed && this.iCustomColors != null)
         {
            for (int i = 0; i < this.iCustomColors.Length; i++)
            {
               // Custom colors are Win32 COLORREF integers and must be converted before comparing.
               Color clr = ColorTranslator.FromWin32(this.iCustomColors[i]);
               if (this.iActiveColor.Value.ToArgb() == clr.ToArgb())
               {
                  this.iState = STATE_CUSTOM_COLOR;
                  this.iHighlightIndex = i;
                  this.Invalidate();
                  return;
               }
            }
         }

         return;
      }

      /// <summary> Gets/Sets if a transparent color is allowed. </summary>
      internal bool TransparentAllowed
      {
         get { return this.iTransparentAllowed; }
         set { this.iTransparentAllowed = value; }
      }

      /// <summary> Gets/Sets if custom colors are allowed. </summary>
      internal bool CustomAllowed
      {
         get { return this.iCustomAllowed; }
         set { this.iCustomAllowed = value; }
      }

      /// <summary> Gets/Sets if the eye dropper is allowed. </summary>
      internal bool EyeDropperAllowed
      {
         get { return this.iEyeDropperAllowed; }
         set { this.iEyeDropperAllowed = value; }
      }

      /// <summary> Sets the current active color. </summary>
      internal void SetActiveColor(Color? pColor)
      {
         this.iActiveColor = pColor;
         this.iActiveColorPendingUpdate = true;
      }

      internal void SetColors(Color[] pColors)
      {
         if (pColors == null)
            pColors = iDefaultColors;

         this.iColors = pColors;

         // Columns cap at 8; fewer than 8 colors make a single row. For 12 colors: cnt 8, rows (12
         // + 7) / 8 = 2.
         int cnt = this.iColors.Length > 8 ? 8 : this.iColors.Length;
         this.iColumns = cnt;
         if (cnt < 8)
            this.iRows = 1;
         else
            this.iRows = (this.iColors.Length + 7) / cnt;

         // Width always assumes 8 cells. Height adds one row beyond the color rows; with sizes of
         // 16, 6 and 8 and 5 rows, height = 6 * 22 + 16 - 6 = 142.
         int width = 8 * (COLOR_WIDTH + GAP) + 2 * MARGIN - GAP;
         int height = (this.iRows + 1) * (COLOR_HEIGHT + GAP) + 2 * MARGIN - GAP;
         this.Bounds = new Rectangle(0, 0, width, height);
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
         // Repaints only when the highlight logic reports capturing, so ordinary moves cost no
         // redraw.
         bool capturing;
         this.UpdateHighlight(e.Location, out capturing);
         if (capturing)
            this.Invalidate();
      }
   }
}
