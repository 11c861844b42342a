/*
 * A floating row of labelled number boxes placed on a DocumentCanvas near a point, for typing
 * sketch-to-scale lengths and angles. Items become SketchToScaleInput controls in a visible set
 * and a hidden set, each set linked into a ring through Next and Prev, and each box is also
 * registered by key in m_dictChildren. ToggleHidden swaps the two sets. Angles are shown in
 * degrees but pass to and from the interaction in radians. The widget clamps itself inside the
 * canvas and moves only after its target has shifted past a threshold.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Controls.MeasureInput;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls;
using TextRenderer = System.Windows.Forms.TextRenderer;

namespace Mirilix.Windows.View.Input.SketchToScale
{
   /// <summary>
   /// Describes one input: its key, the label shown above its box, whether it holds a length or an
   /// angle, and which direction its distance unit is asked for.
   /// </summary>
   public struct SketchToScaleWidgetItem
   {
      public ScaleValueType Type;
      public string Key;
      public string Label;
      public bool Horizontal;

      public SketchToScaleWidgetItem(string key, string label, ScaleValueType type, bool horz = true)
      {
         Type = type;
         Key = key;
         Label = label;
         Horizontal = horz;
      }
      /// <summary>
      /// The key doubles as the label.
      /// </summary>
      public SketchToScaleWidgetItem(string key, ScaleValueType type, bool horz = true)
      {
         Type = type;
         Key = key;
         Label = key;
         Horizontal = horz;
      }
   }

   public class SketchToScaleWidget : UserControl
   {
      public static readonly int MIN_NUM_BOX_WD = FormsUtil.ScaleUIHiRes(60);

      private readonly int MARG = FormsUtil.ScaleUIHiRes(1);
      private readonly int BOX_HGT = FormsUtil.ScaleUIHiRes(23);
      private readonly float CURSOR_OFFSET = FormsUtil.ScaleUIHiRes(0.5f);
      private readonly float REDRAW_THRESHOLD = FormsUtil.ScaleUIHiRes(20f);
      private readonly int WIDGET_MARG_X = FormsUtil.ScaleUIHiRes(25);
      private readonly int WIDGET_MARG_Y = FormsUtil.ScaleUIHiRes(1);
      private readonly string FOOT_AND_INCH_UNIT = "ft' in\"";

      /// <summary>
      /// One dirty flag is shared by all boxes through their SetDirtyFlag and GetDirtyFlag hooks,
      /// is also set by SetValue, and starts true.
      /// </summary>
      private bool m_bDirty;

      /// <summary>
      /// These are the boxes shown now and the set that ToggleHidden swaps in. m_dictChildren holds
      /// boxes from both sets, and a later item with an existing key replaces the earlier entry.
      /// </summary>
      private List<SketchToScaleInput> m_listVisible;
      private List<SketchToScaleInput> m_listHidden;
      private Dictionary<string, SketchToScaleInput> m_dictChildren;
      private SketchToScaleInput m_oFirst;

      private IMeasureInputInteraction m_oInteraction;
      private DocumentCanvas m_oCanvas;
      private ITheme _theme;
      /// <summary>
      /// Holds the width of the most recently created label and serves as the per-box minimum in
      /// RefreshSizes.
      /// </summary>
      int _minimumWidth = MIN_NUM_BOX_WD;

      /// <summary>
      /// items must hold at least one entry, since First throws on an empty list, while a null
      /// itemsHidden gives an empty hidden set. The widget starts hidden and is shown once
      /// UpdateLocationPdf places it.
      /// </summary>
      public SketchToScaleWidget(BBPointF pt, DocumentCanvas canvas, IMeasureInputInteraction interaction,
            List<SketchToScaleWidgetItem> items, List<SketchToScaleWidgetItem> itemsHidden = null)
      {
         UpdateToCurrentTheme();
         BBTheme.ThemeChanged += OnThemeChanged;

         Visible = false;
         DoubleBuffered = true;
         m_bDirty = true;
         BorderStyle = BorderStyle.FixedSingle;
         m_oInteraction = interaction;
         m_dictChildren = new Dictionary<string, SketchToScaleInput>();
         m_listVisible = CreateNumberBoxes(items, true);
         m_listHidden = CreateNumberBoxes(itemsHidden, false);
         m_oFirst = m_listVisible.First();
         m_oCanvas = canvas;
         // Parent must be the canvas, because UpdateLocationPdf casts Parent to DocumentCanvas.
         Parent = canvas;

         RefreshSizes();
         UpdateLocationPdf(pt);
      }

      private void UpdateToCurrentTheme()
      {
         Theme = BBTheme.Theme;
      }

      private void OnThemeChanged(object sender, EventArgs args)
      {
         UpdateToCurrentTheme();
      }

      protected override void Dispose(bool disposing)
      {
         // Unsubscribing from the static ThemeChanged event stops it from holding on to the
         // disposed widget.
         BBTheme.ThemeChanged -= OnThemeChanged;
         base.Dispose(disposing);
      }
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public ITheme Theme
      {
         get { return _theme; }
         set
         {
            // Assigning the same theme skips the recolor and repaint.
            if (!Equals(value, _theme))
            {
               _theme = value;
               UpdateColors();
               Invalidate();
            }
         }
      }

      private void UpdateColors()
      {
         if (_theme != null)
         {
            BackColor = _theme.RecessedUIColor;
         }
      }

      /// <summary>
      /// Angles are converted from the degrees shown to radians before the interaction judges them.
      /// </summary>
      public bool IsValidState(string key, float value)
      {
         return m_oInteraction.IsValidState(key, GetValue(key, value));
      }

      /// <summary>
      /// The hidden set must not be empty, as First would throw. After the swap the new first box
      /// is activated and the sizes are recomputed for the newly visible set.
      /// </summary>
      public void ToggleHidden()
      {
         foreach (var input in m_listVisible)
         {
            input.SetVisible(false);
         }

         foreach (var input in m_listHidden)
         {
            input.SetVisible(true);
         }

         var tmp = m_listHidden;
         m_listHidden = m_listVisible;
         m_listVisible = tmp;

         m_oFirst = m_listVisible.First();
         m_oFirst.Activate();
         var ct = m_listVisible.Count();

         RefreshSizes();
      }

      /// <summary>
      /// Focus returns to the first box only when that box has text and no visible box holds focus,
      /// so a box being edited keeps it.
      /// </summary>
      public void RefreshFocusState()
      {
         if (String.IsNullOrEmpty(m_oFirst.Text))
         {
            return;
         }

         foreach (var input in m_listVisible)
         {
            if (input.NumberBox.Focused)
            {
               return;
            }
         }

         m_oFirst.Focus();
      }

      /// <summary>
      /// Lays the boxes out left to right and links them into a ring, with the last box's Next
      /// pointing to the first and the first's Prev to the last, so Tab wraps. A single item links
      /// to itself, and a non-null but empty list throws at Last.
      /// </summary>
      private List<SketchToScaleInput> CreateNumberBoxes(List<SketchToScaleWidgetItem> pItems, bool pVisible)
      {
         var list = new List<SketchToScaleInput>();

         if (pItems != null)
         {
            // Each set starts at the left margin, since the two sets take the same space in turn.
            int x = MARG;
            SketchToScaleInput prev = null;

            foreach (var item in pItems)
            {
               var nb = CreateNumberBox(m_oInteraction, pVisible, item, ref x);
               list.Add(nb);
               m_dictChildren[item.Key] = nb;

               if (prev != null)
               {
                  prev.Next = nb;
               }
               nb.Prev = prev;
               prev = nb;
            }

            list.Last().Next = list.First();
            list.First().Prev = list.Last();
         }
         return list;
      }

      public bool DirtyFlag
      {
         get { return m_bDirty; }
         set { m_bDirty = value; }
      }
      private float GetVertDPI()
      {
         Graphics g = CreateGraphics();
         float dpiY = g.DpiY;
         g.Dispose();
         return dpiY;
      }
      private float GetHorzDPI()
      {
         Graphics g = CreateGraphics();
         float dpiX = g.DpiX;
         g.Dispose();
         return dpiX;
      }

      /// <summary>
      /// Lays out the visible boxes left to right with MARG between them and sizes the widget to
      /// fit. The height comes from the first box: its label, the box and three margins. The width
      /// adds each box, counted as at least _minimumWidth, plus one MARG per gap and edge, so two
      /// boxes 60 wide with MARG 1 give 3 + 120 = 123. An empty set gives a height of 0.
      /// </summary>
      public void RefreshSizes()
      {
         int totalWidth = 0;
         int x = MARG;
         int height = 0;

         foreach (SketchToScaleInput input in m_listVisible)
         {
            // The label height is reset from the font's text height, with "XXX" serving only as a
            // sample string.
            input.NumberBox.LabelCtrl.Height = TextRenderer.MeasureText("XXX", input.NumberBox.LabelCtrl.Font).Height;

            // use the max of the width of the label and number box
            input.Left = x;
            input.NumberBox.LabelCtrl.Left = x;
            x = x + input.Width + MARG;
            totalWidth += Math.Max(input.Width, _minimumWidth);

            if (height == 0)
            {
               height = MARG + input.NumberBox.LabelCtrl.Height + MARG + input.Height + MARG;
            }
         }

         // New size of widget window 
         int count = m_listVisible.Count();
         ClientSize = new Size((count + 1) * MARG + totalWidth, height);
         Invalidate();
      }

      /// <summary>
      /// Wires the box to this widget, so validity checks and dirty-flag reads and writes all pass
      /// through it and every box shares one flag. Angle boxes get no unit list and never use
      /// foot-and-inch. A length box uses foot-and-inch only when the interaction's current unit
      /// for its direction equals FOOT_AND_INCH_UNIT.
      /// </summary>
      private void InitializeNumberBox(SketchToScaleNumberBox box, BBLabel lbl, IMeasureInputInteraction pInteraction,
         bool pVisible, SketchToScaleWidgetItem pItem)
      {
         var currentUnit = pInteraction.GetDistanceUnit(pItem.Horizontal);

         box.Interaction = pInteraction;
         box.Name = "box_" + pItem.Key;
         box.Key = pItem.Key;
         box.LabelCtrl = lbl;
         box.Visible = pVisible;
         box.Horizontal = pItem.Horizontal;
         box.IsValidState = (key, val) => IsValidState(key, val);
         box.SetDirtyFlag = (val) => { DirtyFlag = val; };
         box.GetDirtyFlag = () => { return DirtyFlag; };

         if (pItem.Type != ScaleValueType.Angle)
            box.SetUnits(m_oInteraction.AvailableUnits, true);
         box.ValueType = pItem.Type;
         box.DecimalPrecision = 100;        
         box.IsFootAndInch = currentUnit == FOOT_AND_INCH_UNIT && pItem.Type != ScaleValueType.Angle;

      }

      /// <summary>
      /// Places the label at pX with the box under it, both at least MIN_NUM_BOX_WD wide, and
      /// advances pX by that width plus MARG.
      /// </summary>
      private SketchToScaleInput CreateNumberBox(IMeasureInputInteraction pInteraction,
         bool pVisible, SketchToScaleWidgetItem pItem, ref int pX)
      {
         float horzDPI = GetVertDPI();

         var lbl = new BBLabel();
         lbl.Location = new Point(pX, MARG);
         lbl.Name = "label_" + pItem.Key;
         lbl.Text = pItem.Label;
         lbl.Visible = pVisible;
         var textSize = TextRenderer.MeasureText(lbl.Text, lbl.Font);
         lbl.Size = new Size(Math.Max(MIN_NUM_BOX_WD, textSize.Width), textSize.Height);
         _minimumWidth = lbl.Size.Width;
         int labelWidth = _minimumWidth;
         Controls.Add(lbl);

         var nb = new SketchToScaleInput();
         InitializeNumberBox(nb.NumberBox, lbl, pInteraction, pVisible, pItem);
         nb.Name = "box_" + pItem.Key;
         nb.Key = pItem.Key;
         nb.Location = new Point(pX, MARG + lbl.Height + MARG);
         nb.Size = new Size(_minimumWidth, BOX_HGT);
         // Unit changes made in the box are passed straight to the interaction.
         nb.UnitChanged = (u, h, v) => m_oInteraction.ChangeDistanceUnit(u, h, v);
         nb.UpdateAsUserTypes = pItem.Type == ScaleValueType.Angle;
         // The closure keeps this label's width as the lower bound. The label is widened with the
         // box, and the row is laid out again, only when the width actually changes.
         nb.SizeToContent = (input, unitChanged) =>
         {
            var oldWidth = input.Width;
            input.SizeToFitContent(labelWidth, unitChanged);
            if (input.Width != oldWidth)
            {
               input.NumberBox.LabelCtrl.Width = input.Width;
               RefreshSizes();
            }
         };

         Controls.Add(nb);
         pX = pX + (_minimumWidth + MARG);

         return nb;
      }

      /// <summary>
      /// Zeroes every box, hidden ones included, then shows or hides the widget, activates the
      /// first visible box and lays the row out again.
      /// </summary>
      public void Initialize(bool pVisible = true)
      {
         foreach (var value in m_dictChildren.Values)
         {
            value.NumberBox.NumericValue = 0.0f;
         }
         Visible = pVisible;
         m_oFirst.Activate();
         RefreshSizes();
      }

      /// <summary>
      /// Places the widget WIDGET_MARG_X to the right of and WIDGET_MARG_Y below the screen point,
      /// then pushes it back inside the parent's client area. Right and bottom are checked after
      /// left and top, so a widget larger than the canvas ends up against the right or bottom edge.
      /// For example, with a parent 500 wide and a widget 200 wide at X 450, Right is 650, so X
      /// becomes 300.
      /// </summary>
      public void UpdateLocationScreen(BBPointF ptScreen)
      {
         var rt = new BBRectangleF(new BBPointF(ptScreen.X + WIDGET_MARG_X, ptScreen.Y + WIDGET_MARG_Y),
                                            new BBSizeF(Width, Height));
         var visibleRt = Parent.ClientRectangle;
         var bbParentRt = new BBRectangleF(visibleRt.Location.X, visibleRt.Location.Y, visibleRt.Width, visibleRt.Height);

         if (!bbParentRt.Contains(rt))
         {
            if (rt.X < bbParentRt.X)
            {
               rt.X = bbParentRt.X;
            }
            if (rt.Right > bbParentRt.Right)
            {
               rt.X = bbParentRt.Right - rt.Width;
            }
            if (rt.Y < bbParentRt.Y)
            {
               rt.Y = bbParentRt.Y;
            }
            if (rt.Bottom > bbParentRt.Bottom)
            {
               rt.Y = bbParentRt.Bottom - rt.Height;
            }
         }

         var newPt = new BBPointF(rt.Location.X + CURSOR_OFFSET, rt.Location.Y + CURSOR_OFFSET);

         // The widget moves only when the new spot is more than REDRAW_THRESHOLD away, so small
         // cursor motions cause no repaint, and the canvas then repaints the old area at once.
         // Visible is set either way.
         if (BBPointF.Distance(newPt, new BBPointF(Location.X, Location.Y)) > REDRAW_THRESHOLD)
         {
            var oldRt = new Rectangle(Location, Size);
            oldRt.Inflate(2, 2); // If location changed at all we want to reset 2 pixels around previous rectangle.  This removes the invisible border lines.
            Location = new Point((int)newPt.X, (int)newPt.Y);
            m_oCanvas.Invalidate(oldRt);
            m_oCanvas.Update();
         }
         Visible = true;
      }

      public void UpdateLocationPdf(BBPointF ptPdf)
      {
         // Parent must be a DocumentCanvas, which converts the PDF point to screen coordinates.
         BBPointF ptScreen = (Parent as DocumentCanvas).PDFToScreen(ptPdf);
         UpdateLocationScreen(ptScreen);
      }

      protected override void OnPaint(PaintEventArgs e)
      {
         base.OnPaint(e);

         // Add line seperators between number boxes
         using (Pen p = new Pen(_theme.ControlOutlineColor, MARG))
         {
            // A separator goes after every box but the last, centred in the MARG gap, and Theme
            // must be set before any paint.
            foreach (SketchToScaleInput input in m_listVisible.Take(m_listVisible.Count - 1))
            {
               e.Graphics.DrawLine(p, input.Right + (MARG / 2.0f), 0, input.Right + (MARG / 2.0f), Height);
            }
         }
      }

      /// <summary>
      /// A length passes through unchanged, an angle in degrees becomes radians (180 gives about
      /// 3.1416), and any other type gives 0. An unknown key throws KeyNotFoundException.
      /// </summary>
      private float GetValue(string key, float value)
      {
         switch (m_dictChildren[key].NumberBox.ValueType)
         {
            case ScaleValueType.Length:
               return value;
            case ScaleValueType.Angle:
               return value * (float)Math.PI / 180.0f;
            default:
               return 0.0f;
         }
      }

      public float GetValue(string key)
      {
         float value = m_dictChildren[key].NumberBox.NumericValue;
         return GetValue(key, value);
      }

      /// <summary>
      /// The inverse of GetValue: radians come in and degrees are shown, so pi/2 shows 90, while
      /// other types store 0. It marks the widget dirty and selects all the text, so typing
      /// replaces the value.
      /// </summary>
      public void SetValue(string key, float value)
      {
         var newValue = 0.0f;

         switch (m_dictChildren[key].NumberBox.ValueType)
         {
            case ScaleValueType.Length:
               newValue = value;
               break;
            case ScaleValueType.Angle:
               newValue = value * (180.0f / (float)Math.PI);
               break;
         }

         DirtyFlag = true;
         m_dictChildren[key].NumberBox.NumericValue = newValue;
         m_dictChildren[key].NumberBox.SelectAll();
      }

      public MeasureUnit GetUnit(string key)
      {
         return m_dictChildren[key].NumberBox.Unit;
      }
   }
}
