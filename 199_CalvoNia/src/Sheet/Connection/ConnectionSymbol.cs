/*
 * Data holders for connection symbols. A ConnectionSymbol base carries a rotation angle and a
 * direction vector; ElevationSymbol adds one position point, and SectionSymbol adds start and end
 * points plus a view direction. Simple callout point and line types sit alongside them.
 * SheetDrawingConnectionHelper fills these with image-sheet coordinates and reads fields of both
 * kinds when building a connection, so the parameterless constructors supply the values for the
 * kind not in use.
 */
namespace CalvoNia.Sheet.Connection
{
    using Brirario.DomainModels.Model;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a point in a 2D.
    /// </summary>
    /// <remarks>
    /// May be changed to Brirario.DomainModels.Model.Point if acceptable.
    /// </remarks>
    public class CalloutPoint
    {
        public double X { get; set; }
        public double Y { get; set; }

        public CalloutPoint(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }
    } // end of CalloutPoint

    /// <summary>
    /// Represents a line in 2D space.
    /// </summary>
    /// <remarks>
    /// May be changed to Brirario.DomainModels.Model.Line if acceptable.
    /// </remarks>
    public class CalloutLine
    {
        public CalloutPoint P1 { get; set; }
        public CalloutPoint P2 { get; set; }

        public CalloutLine(CalloutPoint p1, CalloutPoint p2)
        {
            this.P1 = p1;
            this.P2 = p2;
        }
    } // end of CalloutLine

    /// <summary>
    /// The constructor sets nothing, so Name and CalloutLines stay null until a caller assigns
    /// them.
    /// </summary>
    public class CalloutLineData
    {
        public string Name { get; set; }
        public List<CalloutLine> CalloutLines { get; set; }

        public CalloutLineData()
        {
        }
    } // end of CalloutLineData

    /// <summary>
    /// Domain Model for Connection Symbol
    /// </summary>
    public class ConnectionSymbol
    {
        /// <summary>
        /// As filled by SheetDrawingConnectionHelper, this is in degrees from 0 up to but not
        /// including 360, measured from the +X axis.
        /// </summary>
        public double RotationAngle { get; set; }
        public Vector DirectionVector { get; set; }

        public ConnectionSymbol(double rotationAngle, Vector directionVector)
        {
            RotationAngle = rotationAngle;
            DirectionVector = directionVector;
        }
    }

    public class ElevationSymbol : ConnectionSymbol
    {
        public Point PositionPt { get; set; }

        /// <summary>
        /// Zero angle and a default Vector and Point. When the connection is a section, these are
        /// the elevation values that go into it.
        /// </summary>
        public ElevationSymbol() : base(0, new Vector())
        {
            PositionPt = new Point();
        }

        public ElevationSymbol(Point positionPt, double rotationAngle, Vector directionVector) : base(rotationAngle, directionVector)
        {
            PositionPt = positionPt;
        }
    }

    public class SectionSymbol : ConnectionSymbol
    {
        public Point StartPt { get; set; }
        public Point EndPt { get; set; }
        public SectionViewDirection Direction { get; set; }

        /// <summary>
        /// Direction defaults to Forward with default points; these remain in an elevation
        /// connection. The section path only ever computes Undefined or Backwards.
        /// </summary>
        public SectionSymbol() : base(0, new Vector())
        {
            StartPt = new Point();
            EndPt = new Point();
            Direction = SectionViewDirection.Forward;
        }

        public SectionSymbol(Point startPt, Point endPt, SectionViewDirection direction, double rotationAngle, Vector directionVector) : base(rotationAngle, directionVector)
        {
            StartPt = startPt;
            EndPt = endPt;
            Direction = direction;
        }
    }
}
