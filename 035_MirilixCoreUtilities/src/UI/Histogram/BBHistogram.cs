/*
 * A histogram control with a two-knob slider under the graph for choosing an index range over the
 * bar values. The constructor builds an Axis, HistogramGraph, Range and Slider. OnPaint lays each
 * of them out again from the current client size, re-clamps the indexes through SetIndexes, then
 * draws the selection band, axis, bars, range markers and slider. Mouse down marks a knob as
 * selected. Mouse move drags it, turns its pixel position into an index through the graph,
 * repaints and raises RangeChanged. Mouse up releases both knobs.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System;
namespace Mirilix.Core.Utilities.UI.Histogram
{
    public class BBHistogram : UserControl
    {
        /// <summary>
        /// Raised after a knob drag moves a knob, with the current left and right indexes.
        /// </summary>
        public event RangeChangedHandler RangeChanged;

        #region Components
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public Axis Axis { get; set; }
        public Slider Slider { get; set; }
        public Range Range { get; set; }

        public HistogramGraph Graph { get; set; }
        #endregion Components

        #region Properties
        public Color SelectionColor { get; set; }
        public Color GraphColor { get; set; }
        public Color AxisColor { get; set; }
        public Color SliderColor { get; set; }
        public Int32 AxisThickness { get; set; }
        public Int32 SliderThickness { get; set; }

        /// <summary>
        /// Gap in pixels between the bottom of the control and the graph baseline; the slider track
        /// at Height - 15 sits inside this gap.
        /// </summary>
        protected Int32 YOffset { get; set; }

        protected Int32 XOffset { get; set; }

        /// <summary>
        /// The same array is handed to Graph by SetValues, so both always read the same values; the
        /// constructor fills 256 ones until SetValues replaces them.
        /// </summary>
        public int[] Values { get; set; }

        public Int32 LeftIndex { get; set; }

        public Int32 RightIndex { get; set; }

        #region OnRangeChange
        /// <summary>
        /// Raises RangeChanged only when a handler is attached.
        /// </summary>
        public void OnRangeChanged(Int32 leftIndex, Int32 rightIndex)
        {
            if (this.RangeChanged != null)
                this.RangeChanged(leftIndex, rightIndex);
        }
        #endregion
        #endregion

        #region Methods
        public void SetValues(Int32[] values)
        {
            this.Values = values;
            this.Graph.Values = this.Values;
        }

        public void SetIndexes(Int32 leftIndex, Int32 rightIndex)
        {
            // Without values there is no length to clamp against, so the indexes and knobs stay
            // unchanged.
            if (this.Values == null)
                return;

            Int32 length = this.Values.Length;

            // Orders the two inputs and clamps both to 0..length, length included. With 256
            // values, SetIndexes(300, 10) gives LeftIndex 10 and RightIndex 256.
            this.LeftIndex = Math.Min(Math.Max(Math.Min(leftIndex, rightIndex), 0), length);
            this.RightIndex = Math.Max(Math.Min(Math.Max(leftIndex, rightIndex), length), 0);
            // Pixels per value. With Graph.Width 400 and 256 values this is 1.5625, so index 128
            // puts a knob at XOffset + 200 = 205.
            Single proportionalLength = ((float)this.Graph.Width) / length;

            this.Slider.LeftKnob.MoveTo(this.XOffset + (Int32)(proportionalLength * this.LeftIndex));
            this.Slider.RightKnob.MoveTo(this.XOffset + (Int32)(proportionalLength * this.RightIndex));
        }
        #endregion Methods

        #region Constructor

        public BBHistogram()
        {
            this.InitializeComponent();
            // Opaque stops the base class from painting the background, so OnPaint fills the whole
            // client area itself; double buffering cuts flicker while dragging.
            this.SetStyle(ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            this.GraphColor = Color.Blue;
            this.AxisColor = Color.Red;
            this.SliderColor = Color.Green;
            this.SelectionColor = Color.FromArgb(153, 180, 209);

            this.AxisThickness = 1;
            this.SliderThickness = 1;

            this.YOffset = 25;
            this.XOffset = 5;
            this.Values = new int[256];
            for (int i = 0; i < 256; i++)
                this.Values[i] = 1;

            // The sizes here come from the control's size at construction; OnPaint recomputes
            // every layout value before drawing, so these are only starting positions.
            this.Axis = new Axis(new Point(this.XOffset, this.Height - this.YOffset),
                this.Width - this.XOffset,
                this.Height - this.YOffset);

            this.Slider = new Slider(new Point(this.XOffset, this.Height - 15),
                this.Width - this.XOffset);

            this.Range = new Range(new Point(this.XOffset, this.Height - this.YOffset));

            this.Graph = new HistogramGraph(new Point(this.XOffset, this.Height - this.YOffset),
                this.Values,
                this.Width - this.XOffset,
                this.Height - this.YOffset);
        }
        #endregion Constructor

        #region Draw
        /// <summary>
        /// Fills the band between the two knob X positions, from the top of the control down to y,
        /// the graph baseline; right - left + 1 covers both knob columns. A disabled control shows
        /// the band in dark gray.
        /// </summary>
        protected void DrawSelection(Graphics g, Int32 y, Int32 left, Int32 right)
        {
            Color color = this.SelectionColor;
            if (!this.Enabled)
                color = Color.DarkGray;

            SolidBrush brush = new SolidBrush(color);
            Rectangle rectangle = new Rectangle(left, 0, right - left + 1, y);
            g.FillRectangle(brush, rectangle);
            brush.Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;
                SolidBrush brush = new SolidBrush(this.BackColor);

                g.FillRectangle(brush, new Rectangle(0, 0, this.Width, this.Height));
                brush.Dispose();

                // Layout is recomputed on every paint, so a resized control needs no separate
                // resize handler.
                this.Axis.Origin = new Point(this.XOffset, this.Height - this.YOffset);
                this.Axis.Width = this.Width - this.XOffset;
                this.Axis.Height = this.Height - this.YOffset;
                this.Axis.Color = this.AxisColor;

                Graph.Origin = new Point(this.XOffset, this.Height - this.YOffset);
                Graph.Width = this.Width - this.XOffset;
                Graph.Height = this.Height - this.YOffset;
                Graph.Color = this.GraphColor;
                // Re-running SetIndexes moves the knobs to match the new graph width before Range
                // reads their X positions below.
                this.SetIndexes(this.LeftIndex, this.RightIndex);

                this.Range.Origin = new Point(this.XOffset, this.Height - this.YOffset);
                this.Range.XLeft = this.Slider.LeftKnob.Position.X;
                this.Range.XRight = this.Slider.RightKnob.Position.X;
                this.Range.IndexLeft = this.LeftIndex;
                this.Range.IndexRight = this.RightIndex;
                this.Range.Color = Color.LightBlue;

                this.Slider.Origin = new Point(this.XOffset, this.Height - 15);
                this.Slider.LeftKnob.MoveToY(this.Height - 15);
                this.Slider.RightKnob.MoveToY(this.Height - 15);
                this.Slider.Width = this.Width - this.XOffset;
                this.Slider.Color = this.SliderColor;

                // The selection band is drawn first, so the axis, bars, markers and knobs all
                // paint over it.
                this.DrawSelection(g, this.Height - this.YOffset, this.Slider.LeftKnob.Position.X, this.Slider.RightKnob.Position.X);
                this.Axis.Draw(g);
                this.Graph.Draw(g);
                this.Range.Draw(g);
                this.Slider.Draw(g);
            }

            finally
            {
                // Runs even when drawing throws, so the base class still raises Paint.
                base.OnPaint(e);
            }
        }
        #endregion Draw

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless the designer adds components.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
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
        #region Mouse Events

        private void BBHistogram_MouseDown(object sender, MouseEventArgs e)
        {
            Point point = new Point(e.X, e.Y);
            // The two checks are independent, so when the knobs overlap both can end up selected;
            // the move handler then drags only the left one.
            if (this.Slider.LeftKnob.ContainsPoint(point))
                this.Slider.LeftKnob.Selected = true;

            if (this.Slider.RightKnob.ContainsPoint(point))
                this.Slider.RightKnob.Selected = true;
        }

        private void BBHistogram_MouseUp(object sender, MouseEventArgs e)
        {
            this.Slider.LeftKnob.Selected = false;
            this.Slider.RightKnob.Selected = false;
        }

        private void BBHistogram_MouseMove(object sender, MouseEventArgs e)
        {
            #region sliders

            // The left knob follows only while the pointer stays left of the right knob, and it is
            // clamped to the slider origin. The return means a selected right knob is ignored in
            // the same move.
            if (this.Slider.LeftKnob.Selected && this.Slider.RightKnob.Position.X > e.X)
            {
                int destinationX = e.X;
                if (destinationX < this.Slider.Origin.X)
                    destinationX = this.Slider.Origin.X;
                if (this.Slider.LeftKnob.Position.X != destinationX)
                {
                    this.Slider.LeftKnob.MoveTo(destinationX);
                    // Turns the knob's offset from the graph origin into an index. With 256 values
                    // and Graph.Width 400, X 205 gives 256 * 200 / 400 = 128.
                    this.LeftIndex = Graph.GetValueIndex(this.Slider.LeftKnob.Position.X - this.XOffset);

                    // Refresh repaints at once, and OnPaint calls SetIndexes, which snaps the knob
                    // to the exact pixel for the new index before RangeChanged fires.
                    this.Refresh();
                    this.OnRangeChanged(this.LeftIndex, this.RightIndex);
                }
                return;
            }

            // The right knob follows only while the pointer is strictly between the left knob and
            // the track end. There is no clamp here, so a pointer outside those bounds leaves the
            // knob where it is, and every move inside them repaints.
            if (this.Slider.RightKnob.Selected && (this.Slider.LeftKnob.Position.X < e.X) && e.X < this.Slider.Origin.X + this.Slider.Width)
            {
                this.Slider.RightKnob.MoveTo(e.X);
                this.RightIndex = Graph.GetValueIndex(this.Slider.RightKnob.Position.X - this.XOffset);

                this.Refresh();
                this.OnRangeChanged(this.LeftIndex, this.RightIndex);
            }
            #endregion sliders
        }
        #endregion Mouse Events

    }
}
