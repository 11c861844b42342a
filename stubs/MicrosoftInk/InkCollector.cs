// Stand-in for the ink collection and handwriting recognition classes of Microsoft.Ink (the Tablet PC
// ink API of Windows), which no package serves. Only the members that the pen input dialog calls.
// There is no Tablet PC runtime here: the collector collects no ink and raises no events, and no
// handwriting recognizer is installed, so recognition always reports ProcessFailed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Ink
{
    public enum CollectionMode
    {
        InkOnly = 0,
        GestureOnly = 1,
        InkAndGesture = 2
    }

    public class DrawingAttributes
    {
        public bool AntiAliased { get; set; }
        public bool IgnorePressure { get; set; }
        public bool FitToCurve { get; set; }
        public System.Drawing.Color Color { get; set; } = System.Drawing.Color.Black;
        /// <summary>The pen width in HIMETRIC units (0.01 mm).</summary>
        public float Width { get; set; } = 53f;
        public RasterOperation RasterOperation { get; set; } = RasterOperation.CopyPen;
        public PenTip PenTip { get; set; } = PenTip.Ball;
    }

    public class InkCollectorStrokeEventArgs : EventArgs
    {
        public InkCollectorStrokeEventArgs(Stroke stroke) { Stroke = stroke; }
        public Stroke Stroke { get; }
        public bool Cancel { get; set; }
    }

    public class InkCollectorCursorDownEventArgs : EventArgs
    {
        public InkCollectorCursorDownEventArgs(Stroke stroke) { Stroke = stroke; }
        public Stroke Stroke { get; }
    }

    public delegate void InkCollectorStrokeEventHandler(object sender, InkCollectorStrokeEventArgs e);

    public delegate void InkCollectorCursorDownEventHandler(object sender, InkCollectorCursorDownEventArgs e);

    /// <summary>Collects ink drawn on a control. Without a Tablet PC runtime nothing is collected.</summary>
    public class InkCollector : IDisposable
    {
        private readonly Control m_control;

        public InkCollector(Control attachedControl)
        {
            m_control = attachedControl;
            Ink = new Ink();
            DefaultDrawingAttributes = new DrawingAttributes();
        }

        public Control AttachedControl { get { return m_control; } }
        public Ink Ink { get; set; }
        public DrawingAttributes DefaultDrawingAttributes { get; set; }
        public CollectionMode CollectionMode { get; set; }
        public bool Enabled { get; set; }

        public event InkCollectorStrokeEventHandler Stroke { add { } remove { } }
        public event InkCollectorCursorDownEventHandler CursorDown { add { } remove { } }

        public void Dispose() { Enabled = false; }
    }

    public class Strokes : IEnumerable<Stroke>
    {
        private readonly List<Stroke> m_strokes = new List<Stroke>();
        public int Count { get { return m_strokes.Count; } }
        internal void AddRange(Strokes strokes) { m_strokes.AddRange(strokes.m_strokes); }
        internal void Clear() { m_strokes.Clear(); }
        internal void Remove(Stroke stroke) { m_strokes.Remove(stroke); }
        internal void Add(Stroke stroke) { m_strokes.Add(stroke); }

        /// <summary>Moves, scales or rotates every stroke's points by the matrix (HIMETRIC space).</summary>
        public void Transform(System.Drawing.Drawing2D.Matrix inkTransform)
        {
            foreach (Stroke stroke in m_strokes) stroke.Transform(inkTransform);
        }
        public Stroke this[int index] { get { return m_strokes[index]; } }
        public IEnumerator<Stroke> GetEnumerator() { return m_strokes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public enum RecognitionStatus
    {
        NoError = 0,
        Interrupted = 1,
        ProcessFailed = 2
    }

    public class RecognitionResult
    {
        internal RecognitionResult(string topString) { TopString = topString; }
        public string TopString { get; }
        public RecognitionConfidence TopConfidence { get; internal set; } = RecognitionConfidence.Poor;
    }

    /// <summary>Recognizes handwriting in strokes. No recognizer is installed: every call fails.</summary>
    public class RecognizerContext : IDisposable
    {
        public Strokes Strokes { get; set; }

        public RecognitionResult Recognize(out RecognitionStatus status)
        {
            status = RecognitionStatus.ProcessFailed;
            return null;
        }

        /// <summary>Raised when a background recognition ends, with its result and the caller's custom data.</summary>
        public event RecognizerContextRecognitionWithAlternatesEventHandler RecognitionWithAlternates;

        /// <summary>Recognizes the strokes and reports the result through RecognitionWithAlternates.</summary>
        public void BackgroundRecognizeWithAlternates(object customData)
        {
            RecognitionStatus status;
            RecognitionResult result = Recognize(out status);
            RecognitionWithAlternates?.Invoke(this, new RecognizerContextRecognitionWithAlternatesEventArgs(result, status, customData));
        }

        public void Dispose() { }
    }
}
