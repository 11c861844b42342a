/*
 * Turns one placed section or elevation symbol on a source sheet into a SheetDrawingConnection
 * pointing at a drawing view on a destination sheet. GetSheetDrawingConnection is the public
 * entry: it picks the section or elevation path from the symbol's family name, then matches the
 * symbol's view name against the supplied drawing views. Both paths measure the symbol's bounding
 * box in the view BimSheetHelper returns for the source sheet. They map it through
 * Matching2Dto3DHelper's model-to-sheet and sheet-to-image matrices to integer image coordinates,
 * and take the angle and direction from the same-named view placed on the destination sheet. A
 * missing view, bounding box or drawing view yields null.
 */
namespace CalvoNia.Sheet.Connection
{
    using Autodesk.Revit.DB;
    using Brirario.DomainModels.Model;
    using CalvoNia.Utils;
    using System;
    using System.Collections.Generic;

    public class SheetDrawingConnectionHelper
    {
        /// <summary>
        /// All fields are set once in the constructor, so one instance describes exactly one symbol
        /// and its two sheets.
        /// </summary>
        private readonly Autodesk.Revit.DB.Document rvtDocument;
        private readonly Element connectionSybmolElement;
        private readonly Brirario.DomainModels.Model.SheetDrawing sourceSheetDrawing;
        private readonly Brirario.DomainModels.Model.SheetDrawing destinationSheetDrawing;
        private readonly Autodesk.Revit.DB.ViewSheet sourceSheet;
        private readonly Autodesk.Revit.DB.ViewSheet destinationSheet;
        private readonly string destinationSheetProjectionId;

        public SheetDrawingConnectionHelper(Autodesk.Revit.DB.Document rvtDocument,
                                            Element connectionSybmolElement,
                                            Brirario.DomainModels.Model.SheetDrawing sourceSheetDrawing,
                                            Brirario.DomainModels.Model.SheetDrawing destinationSheetDrawing,
                                            Autodesk.Revit.DB.ViewSheet sourceSheet,
                                            Autodesk.Revit.DB.ViewSheet destinationSheet,
                                            string destinationSheetProjectionId)
        {
            this.rvtDocument = rvtDocument;
            this.connectionSybmolElement = connectionSybmolElement;
            this.sourceSheetDrawing = sourceSheetDrawing;
            this.destinationSheetDrawing = destinationSheetDrawing;
            this.sourceSheet = sourceSheet;
            this.destinationSheet = destinationSheet;
            this.destinationSheetProjectionId = destinationSheetProjectionId;
        }

        /// <summary>
        /// Both symbol objects start default-constructed, and only the one for the chosen kind is
        /// replaced. The connection therefore always carries both section and elevation fields,
        /// with constructor defaults in the unused set.
        /// </summary>
        public Brirario.DomainModels.Model.SheetDrawingConnection GetSheetDrawingConnection(List<Brirario.DomainModels.Model.DrawingView> sheetDrawingViews)
        {
            SectionSymbol sectionSymbol = new SectionSymbol();
            ElevationSymbol elevationSymbol = new ElevationSymbol();

            ElementType elementType = rvtDocument.GetElement(connectionSybmolElement.GetTypeId()) as ElementType;

            // This name is used both to find the placed view on the destination sheet and to match
            // a DrawingView. A missing parameter falls back to an empty string.
            string viewName = connectionSybmolElement.get_Parameter(BuiltInParameter.VIEW_FAMILY_AND_TYPE) != null ? connectionSybmolElement.get_Parameter(BuiltInParameter.VIEW_FAMILY_AND_TYPE).AsString() : "";
            

            // SectionType of connection
            Brirario.DomainModels.Model.SheetConnectionType sheetConnectionType;
            // Only the exact family name "Section" selects the section path; every other family is
            // handled as an elevation.
            if (elementType.FamilyName.Equals("Section"))
            {
                ConnectionSymbol retSectionSymbol = GetSectionSymbolPosition(viewName);
                if (retSectionSymbol == null)
                {
                    return null;
                }
                // The cast holds because GetSectionSymbolPosition returns either a SectionSymbol
                // or null.
                sectionSymbol = (SectionSymbol)retSectionSymbol;
                sheetConnectionType = SheetConnectionType.Section;
            }
            else
            {
                ConnectionSymbol retElevationSymbol = GetElevationSymbolPosition(viewName);
                if (retElevationSymbol == null)
                {
                    return null;
                }
                elevationSymbol = (ElevationSymbol)retElevationSymbol;
                sheetConnectionType = SheetConnectionType.Elevation;
            }


            // Find ID of the sheet's drawing view
            DrawingView drawingView = sheetDrawingViews.Find(dv => dv.DrawingName.Equals(viewName));
            // The lookup uses the first DrawingName equal to viewName (ordinal, case-sensitive),
            // so destDrawingName ends up equal to viewName.
            if (drawingView == null)
            {
                return null;
            }
            string destDrawingName = drawingView.DrawingName;

            SheetDrawingConnection sheetDrawingConnection = new SheetDrawingConnection(
                WelvoDorSystem.Instance.ProjectId,
                WelvoDorSystem.Instance.ModelId,
                destinationSheetProjectionId,
                sourceSheetDrawing.Id,
                destinationSheetDrawing.Id,
                sectionSymbol.StartPt,
                sectionSymbol.EndPt,
                sectionSymbol.Direction,
                elevationSymbol.PositionPt,
                elevationSymbol.DirectionVector,
                elevationSymbol.RotationAngle,
                sheetConnectionType,
                destDrawingName,
                destinationSheetDrawing.SheetNumber,
                drawingView.DrawingViewId,
                true
                );

            return sheetDrawingConnection;
        }

        /// <summary>
        /// Finds desid symbol (i.e. the one with viewName) in the sheet and calculates the StartPt, EndPt, and DirectionVector.
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        private SectionSymbol GetSectionSymbolPosition(string viewName)
        {
            // The symbol is measured in the source sheet's view, while the direction comes from
            // the destination sheet's same-named view. Lacking either, there is nothing to
            // compute.
            BimSheetHelper bimSheetHelper = new BimSheetHelper(rvtDocument, sourceSheet);
            Autodesk.Revit.DB.View sectionView = bimSheetHelper.GetBimView();
            Autodesk.Revit.DB.View destinationSheetView = FindViewOnSheetByName(destinationSheet, viewName);

            if (sectionView == null || destinationSheetView == null)
            {
                return null;
            }

            // Find angle to determine calculation direction
            double angle = CalculateAngle(destinationSheetView.RightDirection.Normalize());

            // Model min, max
            BoundingBoxXYZ sectionSymbolBBdocSheet = connectionSybmolElement.get_BoundingBox(sectionView);
            if (sectionSymbolBBdocSheet == null)
            {
                return null;
            }

            // Only X and Y of the box are used from here on.
            XYZ minBB = sectionSymbolBBdocSheet.Min;
            XYZ maxBB = sectionSymbolBBdocSheet.Max;

            double minSoldaZa = minBB.X;
            double minBBy = minBB.Y;
            double maxSoldaZa = maxBB.X;
            double maxBBy = maxBB.Y;

            // Match orientation
            if (angle > 0 && angle < 180)
            {
                // When the destination view's right direction gives an angle strictly between 0
                // and 180, the larger Y becomes the start. Otherwise the smaller Y does.
                if (minBBy < maxBBy)
                {
                    double temp = minBBy;
                    minBBy = maxBBy;
                    maxBBy = temp;
                }
            }
            else
            {
                if (minBBy > maxBBy)
                {
                    double temp = minBBy;
                    minBBy = maxBBy;
                    maxBBy = temp;
                }
            }
            // X is ordered the same way: descending when the angle is strictly between 90 and 270,
            // ascending otherwise. Example: right direction (-1,0,0) gives 180, so a box from
            // (0,0) to (4,2) yields start (4,0) and end (0,2).
            if (angle > 90 && angle < 270)
            {
                if (minSoldaZa < maxSoldaZa)
                {
                    double temp = minSoldaZa;
                    minSoldaZa = maxSoldaZa;
                    maxSoldaZa = temp;
                }
            }
            else
            {
                if (minSoldaZa > maxSoldaZa)
                {
                    double temp = minSoldaZa;
                    minSoldaZa = maxSoldaZa;
                    maxSoldaZa = temp;
                }
            }

            // The third point lies 10 above the start, making the plane vertical through the
            // start-to-end diagonal, with a horizontal normal perpendicular to it. For start (4,0)
            // and end (0,2), the coefficients come out as (20, 40, 0, -80).
            double[] planeEquasion = GetPlaneEquasionByThreePoints(
                new Brirario.DomainModels.Model.Point3D(minSoldaZa, minBBy, 0),
                new Brirario.DomainModels.Model.Point3D(maxSoldaZa, maxBBy, 0),
                new Brirario.DomainModels.Model.Point3D(minSoldaZa, minBBy, 10));
            double a = planeEquasion[0];
            double b = planeEquasion[1];
            double c = planeEquasion[2];
            double d = planeEquasion[3];

            // Scales by |a|, or by |b| when a is 0, turning the example into (1, 2, 0, -4). If
            // start and end coincide, a and b are both 0 and the divisions give NaN.
            double coef = a != 0 ? Math.Abs(a) : Math.Abs(b);
            a = a / coef;
            b = b / coef;
            c = c / coef;
            d = d / coef;

            // This starts as Undefined and only a sign mismatch below changes it, to Backwards.
            SectionViewDirection direction = SectionViewDirection.Undefined;
            XYZ docSheetViewDirection = new XYZ(a, b, c).Normalize();
            XYZ doubleSheetViewDirection = destinationSheetView.ViewDirection.Negate().Normalize();
            // Each component is rounded before Math.Sign, so magnitudes under 0.5 count as 0 and
            // match only 0; Math.Round also turns exactly 0.5 into 0. In the example, (0.447,
            // 0.894) rounds to (0, 1): a destination direction rounding to (0, 1) keeps Undefined,
            // while (0, -1) gives Backwards.
            if (Math.Sign(Math.Round(docSheetViewDirection.X)) != Math.Sign(Math.Round(doubleSheetViewDirection.X)) ||
                Math.Sign(Math.Round(docSheetViewDirection.Y)) != Math.Sign(Math.Round(doubleSheetViewDirection.Y)))
            {
                direction = SectionViewDirection.Backwards;
            }

            // Points go from model to source sheet to sheet image, and both matrices depend only
            // on the document and the source sheet.
            Matching2Dto3DHelper matching2Dto3DHelper = new Matching2Dto3DHelper();
            double[] docSheetTransformationMatrix = matching2Dto3DHelper.FindTransformationFromModelToFloorPlanSheet(rvtDocument, sourceSheet);
            XYZ startDocSheetPt = matching2Dto3DHelper.ApplyTransformationOnPoint(new XYZ(minSoldaZa, minBBy, 0), docSheetTransformationMatrix);
            XYZ endDocSheetPt = matching2Dto3DHelper.ApplyTransformationOnPoint(new XYZ(maxSoldaZa, maxBBy, 0), docSheetTransformationMatrix);

            double[] imageTransformationMatrix = matching2Dto3DHelper.FindTransformationFromSheetToSheetImage(sourceSheet);
            XYZ startImageSheetPt = matching2Dto3DHelper.ApplyTransformationOnPoint(startDocSheetPt, imageTransformationMatrix);
            XYZ endImageSheetPt = matching2Dto3DHelper.ApplyTransformationOnPoint(endDocSheetPt, imageTransformationMatrix);

            // The (int) casts truncate toward zero, so 12.9 becomes 12 and -0.5 becomes 0.
            Brirario.DomainModels.Model.Point startImageSheetPtInt = new Brirario.DomainModels.Model.Point((int)startImageSheetPt.X, (int)startImageSheetPt.Y);
            Brirario.DomainModels.Model.Point endImageSheetPtInt = new Brirario.DomainModels.Model.Point((int)endImageSheetPt.X, (int)endImageSheetPt.Y);

            // The vector is the destination view's negated ViewDirection rounded per component,
            // for example (0.707, -0.707) becomes (1, -1).
            SectionSymbol sectionSymbol = new SectionSymbol(
                startImageSheetPtInt,
                endImageSheetPtInt,
                direction,
                angle,
                new Brirario.DomainModels.Model.Vector((int)Math.Round(doubleSheetViewDirection.X), (int)Math.Round(doubleSheetViewDirection.Y))
            );

            return sectionSymbol;
        }

        /// <summary>
        /// Finds desired symbol (i.e. the one with viewName) in the sheet and calculates PositionPt and DirectionVector.
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        private ElevationSymbol GetElevationSymbolPosition(string viewName)
        {
            BimSheetHelper bimSheetHelper = new BimSheetHelper(rvtDocument, sourceSheet);
            Autodesk.Revit.DB.View elevationView = bimSheetHelper.GetBimView();

            Autodesk.Revit.DB.View destinationSheetView = FindViewOnSheetByName(destinationSheet, viewName);

            if (elevationView == null || destinationSheetView == null)
            {
                return null;
            }

            // Find view direction (get opposite of ViewDirection)
            XYZ viewDirection = destinationSheetView.ViewDirection.Normalize().Negate();
            // Unlike the section path, the angle here comes from the negated ViewDirection rather
            // than RightDirection. For example, ViewDirection (0,1,0) is negated to (0,-1,0),
            // which gives 90.
            double angle = CalculateAngle(destinationSheetView.ViewDirection.Normalize().Negate());

            // Start: Find the elevation symbol's position in the document sheet
            BoundingBoxXYZ elevationSymbolBBdocSheet = connectionSybmolElement.get_BoundingBox(elevationView);
            if (elevationSymbolBBdocSheet == null)
            {
                return null;
            }

            // Uses the box centre, so Min (2,4) and Max (6,8) give (4,6); Z is replaced by 0
            // before transforming.
            XYZ bbCenter = (elevationSymbolBBdocSheet.Min + elevationSymbolBBdocSheet.Max) / 2;

            double x = bbCenter.X;
            double y = bbCenter.Y;

            Matching2Dto3DHelper matching2Dto3DHelper = new Matching2Dto3DHelper();
            double[] docSheetTransformationMatrix = matching2Dto3DHelper.FindTransformationFromModelToFloorPlanSheet(rvtDocument, sourceSheet);
            XYZ elevationPtdocSheet = matching2Dto3DHelper.ApplyTransformationOnPoint(new XYZ(x, y, 0), docSheetTransformationMatrix);

            double[] imageTransformationMatrix = matching2Dto3DHelper.FindTransformationFromSheetToSheetImage(sourceSheet);
            XYZ elevationPtimageSheet = matching2Dto3DHelper.ApplyTransformationOnPoint(elevationPtdocSheet, imageTransformationMatrix);


            Brirario.DomainModels.Model.Point elevationPtimageSheetInt = new Brirario.DomainModels.Model.Point((int)elevationPtimageSheet.X, (int)elevationPtimageSheet.Y);

            // Components are rounded from the negated view direction, so a diagonal (0.707, 0.707)
            // becomes (1, 1).
            ElevationSymbol elevationSymbol = new ElevationSymbol(elevationPtimageSheetInt, angle, new Vector((int)Math.Round(viewDirection.X), (int)Math.Round(viewDirection.Y)));
            return elevationSymbol;
        }

        /// <summary>
        /// Calculates angle between the givne vector and x-axis
        /// </summary>
        /// <param name="v1"></param>
        /// <returns></returns>
        private double CalculateAngle(XYZ v1)
        {
            XYZ v2 = new XYZ(1, 0, 0);

            // Acos alone gives 0 to 180 degrees. Dividing by both lengths accepts any non-zero
            // vector, while a zero vector gives NaN.
            double angle = (Math.Acos(v1.DotProduct(v2) / (v1.GetLength() * v2.GetLength()))) * 180 / Math.PI;

            // if y coordinate positive, flip angle around (since Acos function won't return anything greater than 180)
            if (v1.Y > 0)
            {
                // Results run from 0 up to but not including 360, clockwise from +X in a Y-up
                // frame: (1,0,0) gives 0, (0,-1,0) gives 90, (-1,0,0) gives 180 and (0,1,0) gives
                // 270.
                return 360 - angle;
            }
            else
            {
                return angle;
            }
        }

        /// <summary>
        /// Returns the first placed view, in the order GetAllPlacedViews yields, whose Name equals
        /// viewName exactly, or null when none does.
        /// </summary>
        private Autodesk.Revit.DB.View FindViewOnSheetByName(Autodesk.Revit.DB.ViewSheet sheet, string viewName)
        {
            foreach (ElementId id in sheet.GetAllPlacedViews())
            {
                Autodesk.Revit.DB.View view = rvtDocument.GetElement(id) as Autodesk.Revit.DB.View;
                if (view.Name.Equals(viewName))
                {
                    return view;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns [a, b, c, d] for ax + by + cz + d = 0. Here (a, b, c) is the cross product (p2 −
        /// p1) × (p3 − p1), and d makes point1 satisfy the equation. Collinear points give all
        /// zeros.
        /// </summary>
        private double[] GetPlaneEquasionByThreePoints(Brirario.DomainModels.Model.Point3D point1, Brirario.DomainModels.Model.Point3D point2, Brirario.DomainModels.Model.Point3D point3)
        {
            double x = point2.X - point1.X;
            double y = point2.Y - point1.Y;
            double z = point2.Z - point1.Z;
            double a = point3.X - point1.X;
            double b = point3.Y - point1.Y;
            double c = point3.Z - point1.Z;
            double i = y * c - b * z;
            double j = a * z - x * c;
            double k = x * b - y * a;
            double l = -i * point1.X - j * point1.Y - k * point1.Z;
            return new double[4] { i, j, k, l };
        }
    }
}
