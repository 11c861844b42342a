/*
 * Provides a histogram control that draws a bar graph of Values above a two-knob slider marking a
 * selected index range, and raises RangeChanged when a drag moves a knob. OnPaint rebuilds the
 * geometry of the owned Axis, HistogramGraph, Range and Slider from the current size, then draws
 * them. Mouse handlers turn a knob's pixel position into LeftIndex or RightIndex through the
 * graph, and SetIndexes maps indexes back to knob positions. XOffset is the left margin and
 * YOffset the band below the axis where the slider sits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Histogram
{
    public class BBHistogram : UserControl
    {
        public event RangeChangedHandler RangeChanged;

        public Axis Axis { get; set; }

        public Slider Slider { get; set; }

        public Range Range { get; set; }

        public HistogramGraph Graph { get; set; }

        public Color SelectionColor { get; set; }

        public Color GraphColor { get; set; }

        public Color AxisColor { get; set; }

        public Color SliderColor { get; set; }

        public int AxisThickness { get; set; }

        public int SliderThickness { get; set; }

        protected int YOffset { get; set; }

        protected int XOffset { get; set; }

        /// <summary>
        /// After SetValues the same array is held by Graph.Values, so element changes show on the
        /// next paint.
        /// </summary>
        public int[] Values { get; set; }

        /// <summary>
        /// SetIndexes keeps LeftIndex no greater than RightIndex, with both between 0 and
        /// Values.Length inclusive.
        /// </summary>
        public int LeftIndex { get; set; }

        public int RightIndex { get; set; }

        public void OnRangeChanged(int leftIndex, int rightIndex)
        {
            if (RangeChanged != null)
            {
                RangeChanged(leftIndex, rightIndex);
            }
        }

        /// <summary>
        /// Nothing is repainted here; the next paint clamps the old indexes to the new length.
        /// </summary>
        public void SetValues(int[] values)
        {
            Values = values;
            Graph.Values = Values;
        }

        public void SetIndexes(int leftIndex, int rightIndex)
        {
            if (Values == null)
            {
                return;
            }

            var count = Values.Length;
            // Orders and clamps the pair: with 256 values, leftIndex 300 and rightIndex -10 give
            // LeftIndex 0 and RightIndex 256, so RightIndex may equal the count.
            LeftIndex = Math.Min(Math.Max(Math.Min(leftIndex, rightIndex), 0), count);
            RightIndex = Math.Max(Math.Min(Math.Max(leftIndex, rightIndex), count), 0);
            // Pixels per index: with Graph.Width 512 and 256 values the step is 2, so index 10
            // puts a knob at XOffset + 20.
            var step = (float) Graph.Width / count;

            Slider.LeftKnob.MoveTo(XOffset + (int) (step * LeftIndex));
            Slider.RightKnob.MoveTo(XOffset + (int) (step * RightIndex));
        }

        public BBHistogram()
        {
            InitializeComponent();

            //  Enable double buffering
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            GraphColor = Color.Blue;
            AxisColor = Color.Red;
            SliderColor = Color.Green;
            SelectionColor = Color.FromArgb(153, 180, 209);

            AxisThickness = 1;
            SliderThickness = 1;

            YOffset = 25;
            XOffset = 5;

            //  Initialie values where we store amount of pixels per color range
            Values = new int[256];

            //  Init collection of pixels with 1's, if not initialized graph Draw will not work
            for (var i = 0; i < 256; ++i)
            {
                Values[i] = 1;
            }

            // These sizes use the control's size at construction; OnPaint recomputes Axis, Graph
            // and Slider geometry from the current size.
            Axis = new Axis(new Point(XOffset, Height - YOffset), Width - XOffset, Height - YOffset);

            Slider = new Slider(new Point(XOffset, Height - 15), Width - XOffset);

            Range = new Range(new Point(XOffset, Height - YOffset));

            Graph = new HistogramGraph(new Point(XOffset, Height - YOffset), Values, Width - XOffset, Height - YOffset);
        }

        protected void DrawSelection(System.Drawing.Graphics g, int y, int left, int right)
        {
            var brushColor = SelectionColor;

            if (!Enabled)
            {
                brushColor = Color.DarkGray;
            }

            var brush = new SolidBrush(brushColor);
            // Fills from the top of the control down to y, the axis line, one pixel wider so both
            // knob columns are covered: left 25 and right 40 give a 16-pixel band.
            var rect = new Rectangle(left, 0, (right - left) + 1, y);

            g.FillRectangle(brush, rect);
            brush.Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                var g = e.Graphics;

                // The Opaque style set in the constructor stops the background from being erased,
                // so the whole client area is filled with BackColor here first.
                var backBrush = new SolidBrush(BackColor);
                g.FillRectangle(backBrush, new Rectangle(0, 0, Width, Height));
                backBrush.Dispose();

                Axis.Origin = new Point(XOffset, Height - YOffset);
                Axis.Width = Width - XOffset;
                Axis.Height = Height - YOffset;
                Axis.Color = AxisColor;

                Graph.Origin = new Point(XOffset, Height - YOffset);
                Graph.Width = Width - XOffset;
                Graph.Height = Height - YOffset;
                Graph.Color = GraphColor;

                // Reclamps the indexes and moves the knobs to the current width, which also snaps
                // a dragged knob onto its index's pixel; Range reads the knob positions next, so
                // this must come first.
                SetIndexes(LeftIndex, RightIndex);

                Range.Origin = new Point(XOffset, Height - YOffset);
                Range.XLeft = Slider.LeftKnob.Position.X;
                Range.XRight = Slider.RightKnob.Position.X;
                Range.IndexLeft = LeftIndex;
                Range.IndexRight = RightIndex;
                Range.Color = Color.LightBlue;

                Slider.Origin = new Point(XOffset, Height - 15);
                Slider.LeftKnob.MoveToY(Height - 15);
                Slider.RightKnob.MoveToY(Height - 15);
                Slider.Width = Width - XOffset;
                Slider.Color = SliderColor;

                // The selection band goes first so the axis, graph, range and slider are drawn
                // over it.
                DrawSelection(g, Height - YOffset, Slider.LeftKnob.Position.X, Slider.RightKnob.Position.X);

                Axis.Draw(g);
                Graph.Draw(g);
                Range.Draw(g);
                Slider.Draw(g);
            }
            finally
            {
                base.OnPaint(e);
            }
        }

        private void BBHistogram_MouseDown(object sender, MouseEventArgs e)
        {
            var mousePoint = new Point(e.X, e.Y);
            // Both checks run, so overlapping knobs can both be selected; MouseMove then handles
            // the left one first.
            if (Slider.LeftKnob.ContainsPoint(mousePoint))
            {
                Slider.LeftKnob.Selected = true;
            }

            if (Slider.RightKnob.ContainsPoint(mousePoint))
            {
                Slider.RightKnob.Selected = true;
            }
        }

        private void BBHistogram_MouseUp(object sender, MouseEventArgs e)
        {
            Slider.LeftKnob.Selected = false;
            Slider.RightKnob.Selected = false;
        }

        private void BBHistogram_MouseMove(object sender, MouseEventArgs e)
        {
            if (Slider.LeftKnob.Selected)
            {
                // The left knob follows the mouse only while left of the right knob, clamped at
                // the slider start; otherwise control falls through to the right-knob branch.
                if (Slider.RightKnob.Position.X > e.X)
                {
                    var newValue = e.X;

                    if (newValue < Slider.Origin.X)
                    {
                        newValue = Slider.Origin.X;
                    }

                    if (Slider.LeftKnob.Position.X != newValue)
                    {
                        Slider.LeftKnob.MoveTo(newValue);
                        // Maps back through the graph: 20 pixels past XOffset with 256 values over
                        // width 512 gives 256 * 20 / 512 = 10, truncated.
                        LeftIndex = Graph.GetValueIndex(Slider.LeftKnob.Position.X - XOffset);
                        Refresh();
                        OnRangeChanged(LeftIndex, RightIndex);
                    }

                    // Returning keeps one mouse event from moving both knobs.
                    return;
                }
            }

            if (Slider.RightKnob.Selected)
            {
                // The right knob moves only to positions strictly between the left knob and the
                // slider's end; outside that it stays put.
                if (Slider.LeftKnob.Position.X < e.X && e.X < Slider.Origin.X + Slider.Width)
                {
                    Slider.RightKnob.MoveTo(e.X);
                    RightIndex = Graph.GetValueIndex(Slider.RightKnob.Position.X - XOffset);
                    Refresh();
                    OnRangeChanged(LeftIndex, RightIndex);
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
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

        #endregion

        #region Members

        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private IContainer components;

        #endregion
    }
}
