/*
 * A UserControl that draws a bar histogram of integer values and lets the user pick an index range
 * by dragging two knobs on a slider below it. Every paint rebuilds the geometry of the axis,
 * graph, range markers and slider from the control's current size. It then draws the selection
 * background, axis, bars, markers and slider, in that order. The mouse handlers select a knob on
 * press, drag it on move and release it on mouse up, raising RangeChanged after each knob move.
 * The values array is shared by reference with the graph, and the knob pixel positions are always
 * re-derived from LeftIndex and RightIndex.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Mirilix.Utilities.GUI.Histogram
{
  public class BBHistogram : UserControl
  {
    public event RangeChangedHandler RangeChanged;

    /// <summary>
    /// Raises RangeChanged with the given indices; with no subscribers it does nothing.
    /// </summary>
    public void OnRangeChanged(int leftIndex, int rightIndex)
    {
      if (RangeChanged != null)
      {
        RangeChanged(leftIndex, rightIndex);
      }
    }

    private IContainer components;

    private Axis axis;
    public Axis Axis
    {
      get { return axis; }
      set { axis = value; }
    }

    private Slider slider;
    public Slider Slider
    {
      get { return slider; }
      set { slider = value; }
    }

    private Range range;
    public Range Range
    {
      get { return range; }
      set { range = value; }
    }

    private HistogramGraph graph;
    public HistogramGraph Graph
    {
      get { return graph; }
      set { graph = value; }
    }

    private Color selectionColor;
    public Color SelectionColor
    {
      get { return selectionColor; }
      set { selectionColor = value; }
    }

    private Color graphColor;
    public Color GraphColor
    {
      get { return graphColor; }
      set { graphColor = value; }
    }

    private Color axisColor;
    public Color AxisColor
    {
      get { return axisColor; }
      set { axisColor = value; }
    }

    private Color sliderColor;
    public Color SliderColor
    {
      get { return sliderColor; }
      set { sliderColor = value; }
    }

    private int axisThickness;
    public int AxisThickness
    {
      get { return axisThickness; }
      set { axisThickness = value; }
    }

    private int sliderThickness;
    public int SliderThickness
    {
      get { return sliderThickness; }
      set { sliderThickness = value; }
    }

    private int yOffset;
    protected int YOffset
    {
      get { return yOffset; }
      set { yOffset = value; }
    }

    private int xOffset;
    protected int XOffset
    {
      get { return xOffset; }
      set { xOffset = value; }
    }

    /// <summary>
    /// The constructor hands this same array to the graph, and SetValues keeps both in step;
    /// assigning this property directly leaves Graph.Values pointing at the old array.
    /// </summary>
    private int[] values;
    public int[] Values
    {
      get { return values; }
      set { values = value; }
    }

    /// <summary>
    /// Setting LeftIndex or RightIndex directly neither clamps nor moves a knob; that happens on
    /// the next paint, through SetIndexes.
    /// </summary>
    private int leftIndex;
    public int LeftIndex
    {
      get { return leftIndex; }
      set { leftIndex = value; }
    }

    private int rightIndex;
    public int RightIndex
    {
      get { return rightIndex; }
      set { rightIndex = value; }
    }

    public void SetValues(int[] values)
    {
      Values = values;

      Graph.Values = Values;
    }

    /// <summary>
    /// Orders the pair, clamps both into 0..Values.Length and places the knobs at the matching
    /// pixels. For example, with 256 values, a Graph.Width of 261 and input (300, 10), LeftIndex
    /// becomes 10 and RightIndex 256; the left knob goes to 5 + (int)(10 × 1.0195) = 15 and the
    /// right knob to 5 + 261 = 266.
    /// </summary>
    public void SetIndexes(int leftIndex, int rightIndex)
    {
      // With no values, the indices and knobs stay as they are.
      if (Values == null) { return; }
      int valuesLength = Values.Length;
      LeftIndex = Math.Min(Math.Max(Math.Min(leftIndex, rightIndex), 0), valuesLength);
      RightIndex = Math.Max(Math.Min(Math.Max(leftIndex, rightIndex), valuesLength), 0);
      float widthStep = (float)Graph.Width / (float)valuesLength;
      slider.LeftKnob.MoveTo(XOffset + (int)(widthStep * LeftIndex));
      slider.RightKnob.MoveTo(XOffset + (int)(widthStep * RightIndex));
    }

    public BBHistogram()
    {
      InitializeComponent();

      // Opaque stops the system from erasing the background, so OnPaint fills BackColor itself;
      // double buffering cuts flicker during drags.
      this.SetStyle(ControlStyles.Opaque, true);
      this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

      GraphColor = Color.Blue;
      AxisColor = Color.Red;
      SliderColor = Color.Green;
      SelectionColor = Color.FromArgb(153, 180, 209);

      AxisThickness = 1;
      SliderThickness = 1;

      YOffset = 25;
      XOffset = 5;

      // A uniform value of 1 keeps the graph's maximum nonzero, so a flat set of bars is drawn
      // until SetValues supplies real data.
      Values = new int[256];
      for (int i = 0; i < 256; ++i)
      {
        Values[i] = 1;
      }
      // These sizes use the size at construction time; OnPaint overwrites them on every paint, so
      // later resizing is followed.
      axis = new Axis(new Point(XOffset, Height - YOffset), Width - XOffset, Height - YOffset);
      slider = new Slider(new Point(XOffset, Height - 15), Width - XOffset);
      range = new Range(new Point(XOffset, Height - YOffset));
      graph = new HistogramGraph(new Point(XOffset, Height - YOffset), Values, Width - XOffset, Height - YOffset);
    }

    /// <summary>
    /// Fills from the top edge (y = 0) down to the baseline y, from left to right inclusive, hence
    /// the + 1 in the width. A disabled control uses dark gray instead of SelectionColor.
    /// </summary>
    protected void DrawSelection(Graphics g, int y, int left, int right)
    {
      Color selection = SelectionColor;
      if (!this.Enabled)
      {
        selection = Color.DarkGray;
      }
      using (SolidBrush brush = new SolidBrush(selection))
      {
        g.FillRectangle(brush, new Rectangle(left, 0, right - left + 1, y));
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      try
      {
        Graphics g = e.Graphics;
        using (SolidBrush brush = new SolidBrush(this.BackColor))
        {
          g.FillRectangle(brush, new Rectangle(0, 0, this.Width, this.Height));
        }

        axis.Origin = new Point(XOffset, Height - YOffset);
        axis.Width = Width - XOffset;
        axis.Height = Height - YOffset;
        axis.Color = AxisColor;

        graph.Origin = new Point(XOffset, Height - YOffset);
        graph.Width = Width - XOffset;
        graph.Height = Height - YOffset;
        graph.Color = GraphColor;
        // This must run after the graph width is updated and before the range reads the knob
        // positions, so the knobs snap to their index positions at the current width.
        SetIndexes(LeftIndex, RightIndex);

        range.Origin = new Point(XOffset, Height - YOffset);
        range.XLeft = slider.LeftKnob.Position.X;
        range.XRight = slider.RightKnob.Position.X;
        range.IndexLeft = LeftIndex;
        range.IndexRight = RightIndex;
        // The marker color is fixed here rather than taken from a property.
        range.Color = Color.LightBlue;

        // The slider track sits 15 px above the bottom edge, and both knobs are moved to that row
        // as well.
        slider.Origin = new Point(XOffset, Height - 15);
        slider.LeftKnob.MoveToY(Height - 15);
        slider.RightKnob.MoveToY(Height - 15);
        slider.Width = Width - XOffset;
        slider.Color = SliderColor;

        // The selection is drawn first so that the axis, bars, markers and slider appear on top of
        // it.
        DrawSelection(g, Height - YOffset, slider.LeftKnob.Position.X, slider.RightKnob.Position.X);

        axis.Draw(g);
        graph.Draw(g);
        range.Draw(g);
        slider.Draw(g);
      }
      finally
      {
        base.OnPaint(e);
      }
    }

    /// <summary>
    /// If the two knob boxes overlap, a press can select both; MouseMove then tries the left knob
    /// first.
    /// </summary>
    void BBHistogram_MouseDown(object sender, MouseEventArgs e)
    {
      Point point = new Point(e.X, e.Y);
      if (slider.LeftKnob.ContainsPoint(point))
      {
        slider.LeftKnob.Selected = true;
      }
      if (slider.RightKnob.ContainsPoint(point))
      {
        slider.RightKnob.Selected = true;
      }
    }

    void BBHistogram_MouseUp(object sender, MouseEventArgs e)
    {
      slider.LeftKnob.Selected = false;
      slider.RightKnob.Selected = false;
    }

    /// <summary>
    /// The left knob follows the cursor only while the cursor is left of the right knob, clamped at
    /// the slider origin. The right knob follows only while the cursor is right of the left knob
    /// and before the slider end; beyond that the move is ignored.
    /// </summary>
    void BBHistogram_MouseMove(object sender, MouseEventArgs e)
    {
      if (slider.LeftKnob.Selected)
      {
        Point right = slider.RightKnob.Position;
        if (right.X > e.X)
        {
          int newLeft = e.X;
          if (newLeft < slider.Origin.X)
          {
            newLeft = slider.Origin.X;
          }
          if (slider.LeftKnob.Position.X != newLeft)
          {
            slider.LeftKnob.MoveTo(newLeft);
            // Refresh repaints at once, and SetIndexes re-snaps the knob to its index. For
            // example, with x = 100 and a Graph.Width of 261, the index is 256 × 95 / 261 = 93,
            // and the knob lands at 5 + (int)(93 × 1.0195) = 99.
            LeftIndex = Graph.GetValueIndex(slider.LeftKnob.Position.X - XOffset);
            this.Refresh();
            OnRangeChanged(LeftIndex, RightIndex);
          }
          // Returning here keeps one move from also dragging the right knob; if the cursor is not
          // left of the right knob, control falls through to the right-knob check.
          return;
        }
      }
      if (slider.RightKnob.Selected)
      {
        Point left = slider.LeftKnob.Position;
        if (left.X < e.X)
        {
          if (e.X < slider.Origin.X + slider.Width)
          {
            slider.RightKnob.MoveTo(e.X);
            RightIndex = Graph.GetValueIndex(slider.RightKnob.Position.X - XOffset);
            this.Refresh();
            OnRangeChanged(LeftIndex, RightIndex);
          }
        }
      }


    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Besides the scaling settings, this wires the three mouse handlers that drive the knob
    /// dragging.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      //
      // BBHistogram
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "BBHistogram";
      this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BBHistogram_MouseDown);
      this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.BBHistogram_MouseMove);
      this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.BBHistogram_MouseUp);
      this.ResumeLayout(false);

    }
  }
}
