// Stand-in for the packet-property, recognition and gesture types of Microsoft.Ink (the Tablet PC API), which no
// package serves. Plain data types, as the program's pen plugin and clipboard build them.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Ink
{
    public enum TabletPropertyMetricUnit
    {
        Default,
        Inches,
        Centimeters,
        Degrees,
        Radians,
        Seconds,
        Pounds,
        Grams
    }

    /// <summary>The range, unit and resolution of one packet property.</summary>
    public struct TabletPropertyMetrics
    {
        public int Minimum;
        public int Maximum;
        public TabletPropertyMetricUnit Units;
        public float Resolution;
    }

    public class TabletPropertyDescription
    {
        public TabletPropertyDescription(Guid propertyGuid, TabletPropertyMetrics propertyMetrics)
        {
            PacketPropertyGuid = propertyGuid;
            TabletPropertyMetrics = propertyMetrics;
        }

        public Guid PacketPropertyGuid { get; }
        public TabletPropertyMetrics TabletPropertyMetrics { get; }
    }

    /// <summary>The packet properties of strokes, in packet order.</summary>
    public class TabletPropertyDescriptionCollection : Collection<TabletPropertyDescription>
    {
    }

    /// <summary>How a stroke's pixels combine with the background (the Windows raster operations R2_*).</summary>
    public enum RasterOperation
    {
        Black = 1,
        NotMergePen = 2,
        MaskNotPen = 3,
        NotCopyPen = 4,
        MaskPenNot = 5,
        Not = 6,
        XOrPen = 7,
        NotMaskPen = 8,
        MaskPen = 9,
        NotXOrPen = 10,
        NoOperation = 11,
        MergeNotPen = 12,
        CopyPen = 13,
        MergePenNot = 14,
        MergePen = 15,
        White = 16
    }

    public enum PenTip
    {
        Ball = 0,
        Rectangle = 1
    }

    public enum BoundingBoxMode
    {
        Default = 0,
        NoCurveFit = 1,
        CurveFit = 2,
        PointsOnly = 3,
        Union = 4
    }

    /// <summary>A part of a stroke as a range of indices along it (-1: the stroke's own start or end).</summary>
    public struct StrokeIntersection
    {
        public StrokeIntersection(float beginIndex, float endIndex)
        {
            BeginIndex = beginIndex;
            EndIndex = endIndex;
        }

        public float BeginIndex { get; set; }
        public float EndIndex { get; set; }
    }

    public enum RecognitionConfidence
    {
        Strong,
        Intermediate,
        Poor
    }

    public enum SystemGesture
    {
        Tap = 16,
        DoubleTap = 17,
        RightTap = 18,
        Drag = 19,
        RightDrag = 20,
        HoldEnter = 21,
        HoldLeave = 22,
        HoverEnter = 23,
        HoverLeave = 24,
        Flick = 31
    }

    public class RecognizerContextRecognitionWithAlternatesEventArgs : EventArgs
    {
        public RecognizerContextRecognitionWithAlternatesEventArgs(RecognitionResult result, RecognitionStatus status, object customData)
        {
            Result = result;
            RecognitionStatus = status;
            CustomData = customData;
        }

        public RecognitionResult Result { get; }
        public RecognitionStatus RecognitionStatus { get; }
        public object CustomData { get; }
    }

    public delegate void RecognizerContextRecognitionWithAlternatesEventHandler(object sender, RecognizerContextRecognitionWithAlternatesEventArgs e);
}
