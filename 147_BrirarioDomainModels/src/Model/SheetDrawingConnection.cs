/*
 * Records a link from a source sheet drawing to a destination one within a project, model and
 * projection. It holds the section symbol's start and end points and an elevation symbol's
 * position, direction and rotation. It also holds the connection's type, name, sheet number and
 * drawing view. The full constructor stores the section view direction as the enum's integer value
 * and the connection type as the enum member name.
 */
using System;

namespace Brirario.DomainModels.Model
{
    public class SheetDrawingConnection
    {
        public string ProjectId { get; set; }
        public string ModelId { get; set; }
        public string ProjectionId { get; set; }
        
        public string SheetDrawingSourceId { get; set; }
        public string SheetDrawingDestinationId { get; set; }
        
        public Point SectionSymbolStartPt { get; set; }
        public Point SectionSymbolEndPt { get; set; }

        /// <summary>
        /// Holds the numeric value of a SectionViewDirection member, so reading it back as that
        /// enum needs a cast.
        /// </summary>
        public int SectionViewDirection { get; set; }

        //For Elavation Symbol
        public Point ElevationPositionPt { get; set; }
        public Vector  DirectionVector { get; set; }
        public double RotationAngle { get; set; }
        
        public string ConnectionType { get; set; }
        public string ConnectionName { get; set; }
        public string SheetNumber { get; set; }
        public string DrawingViewId { get; set; }
        public bool IsBimConnectionStarted { get; set; }

        public SheetDrawingConnection() { }

        /// <summary>
        /// isBimConnectionStarted defaults to false when omitted. Every other argument is required,
        /// and nothing checks the points or the vector for null.
        /// </summary>
        public SheetDrawingConnection(string projectId, string modelId, string projectionId, 
            string sheetDrawingSourceId, string sheetDrawingDestinationId,
            Point sectionSymbolStartPt, Point sectionSymbolEndPt, SectionViewDirection sectionViewDirection, 
            Point elevationPositionPt, Vector directionVector, double rotationAngle, 
            SheetConnectionType connectionType, string connectionName, string sheetNumber, string drawingViewId, bool isBimConnectionStarted = false)
        {
            ProjectId = projectId;
            ModelId = modelId;
            ProjectionId = projectionId;
            SheetDrawingSourceId = sheetDrawingSourceId;
            SheetDrawingDestinationId = sheetDrawingDestinationId;
            SectionSymbolStartPt = sectionSymbolStartPt;
            SectionSymbolEndPt = sectionSymbolEndPt;
            SectionViewDirection = (int)sectionViewDirection;
            ElevationPositionPt = elevationPositionPt;
            DirectionVector = directionVector;
            RotationAngle = rotationAngle;
            // Yields null for a value that matches no defined SheetConnectionType member.
            ConnectionType = Enum.GetName(typeof(SheetConnectionType), connectionType);
            ConnectionName = connectionName;
            SheetNumber = sheetNumber;
            DrawingViewId = drawingViewId;
            IsBimConnectionStarted = isBimConnectionStarted;
        }
    }
}
