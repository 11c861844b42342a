/*
 * Derives 2D affine transforms between a sheet image, a Revit sheet and the model space of a view
 * placed on it, each held as six doubles [a, b, c, d, e, f] that ApplyTransformationOnPoint reads
 * as x' = a·x + b·y + c, y' = d·x + e·y + f. The sheet-to-model path edits view settings inside a
 * transaction, reads the crop box and viewport centre, then rolls back so no edit is committed.
 * CalculateInverse inverts these arrays throughout, and GetSheetToProjectionMatching chains them
 * with a projection's stored System.Drawing matrix.
 */
using Autodesk.Revit.DB;
using CalvoNia.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Numerics;

// matrices are stored with a zero as the second element. Geometric transformations
// can be represented with a matrix with three rows and three collumns, however in
// the computer graphics version has a third row with [0, 0, 1] as data, therefore
// PDF default does not create those rows and Autodesk storage of transformations
// is done with one line to be the equal operator and 6 elements. [a, b, 0, c, d, 0]
// it is equivalent to the representation of a matrix with 3 rows and collumns
// which can be represented with a by [a, b, c, e, f, g, h, i, j], however, to 
// use homogeneous transformations [x, y, 1] then the last row must be [0, 0, 1],
// therefore [a, b, 0, c, d, 0] is equivalent to [a, b, c, e, f, g, 0, 0, 1], 
// which is the reason why the elements 3 and 6-th are always zero.

namespace CalvoNia.Sheet
{
    /// <summary>
    /// Holds no instance state, only constants; every method receives the document, sheet or view
    /// it works on, so one instance can be reused for any number of sheets.
    /// </summary>
    public class Matching2Dto3DHelper
    {
        /// <summary>
        /// Millimetres per foot; FindTransformationFromSheetToModel multiplies all six elements of
        /// the feet-based array by it.
        /// </summary>
        public const double ScaleFactorFromFeetsToMm =304.8;
        /// <summary>
        /// 72 per inch times 12 inches per foot gives 864 per foot, the same product
        /// FindTransformationFromImageToSheet writes as a literal.
        /// </summary>
        private const double ScaleFactorInchesToPixels = 72.0;
        private const double ScaleFactorFeetsToInches = 12.0;

        /// <summary>
        /// Returns (inverse, forward) as six floats each, or (null, null) when the composed matrix
        /// is singular. A point goes through the image-to-sheet array first, then the
        /// sheet-to-model array in millimetres, then the projection's own matrix.
        /// </summary>
        public (List<float>,List<float>) GetSheetToProjectionMatching(
            Document doc,
            ViewSheet viewSheet,
            View bimView,
            SheetProjectionData sheetProjectionData)
        {
                      //3x3 matrix
              var fromImageToSheetTransData = FindTransformationFromImageToSheet(viewSheet);
              // Array indices 2 and 5 are the translation terms and go to dx and dy; indices 0, 1,
              // 3 and 4 fill m11, m12, m21 and m22 in that order.
              Matrix fromImageToSheetTransDataMat = new Matrix(
                  (float)fromImageToSheetTransData[0], (float)fromImageToSheetTransData[1],
                  (float)fromImageToSheetTransData[3], (float)fromImageToSheetTransData[4],
                  (float)fromImageToSheetTransData[2], (float)fromImageToSheetTransData[5]);

            // This array is already scaled to millimetres, so the composed matrix mixes the image
            // units of the first step with millimetres here.
            var fromSheetToModelWorldTransData = FindTransformationFromSheetToModel(doc, viewSheet,bimView);
            Matrix fromSheetToModelWorldTransDataMat = new Matrix(
                (float)fromSheetToModelWorldTransData[0], (float)fromSheetToModelWorldTransData[1],
                (float)fromSheetToModelWorldTransData[3], (float)fromSheetToModelWorldTransData[4],
                (float)fromSheetToModelWorldTransData[2], (float)fromSheetToModelWorldTransData[5]);

            //We assume the below data to be a 3x3 matrix although we use directly 3x2
            Matrix projectionToSheetTransDataMat = sheetProjectionData.Transformation.Clone();
            // Matrix.Multiply prepends by default, so after this call the sheet-to-model matrix is
            // applied before the cloned projection matrix.
            projectionToSheetTransDataMat.Multiply(fromSheetToModelWorldTransDataMat);
            // Prepending again puts image-to-sheet first, giving image, then sheet-to-model, then
            // projection for any transformed point.
            projectionToSheetTransDataMat.Multiply(fromImageToSheetTransDataMat);

            // Both helper matrices are folded into the clone by now; the clone alone stays alive
            // and is disposed on either exit path below.
            fromImageToSheetTransDataMat.Dispose();
            fromSheetToModelWorldTransDataMat.Dispose();



            //from drawing to image Theta[sheetImage], then from image to model. Theta {sheetImage} =(S*R*Theta {planSheet}^(-1))^(-1) * Theta {drawing}

            var forwardTransforMatrix = new List<float>() { (float)projectionToSheetTransDataMat.Elements[0], (float)projectionToSheetTransDataMat.Elements[1], (float)projectionToSheetTransDataMat.Elements[4], (float)projectionToSheetTransDataMat.Elements[2], (float)projectionToSheetTransDataMat.Elements[3], (float)projectionToSheetTransDataMat.Elements[5] };
            //from image to drawing Theta {sheetImage} ^(-1)

            if (projectionToSheetTransDataMat.IsInvertible)
            {
                // Invert works in place, which is why the forward list had to be read from
                // Elements before this call.
                projectionToSheetTransDataMat.Invert();
            }
            else
            {
                // Disposed before the early return so the GDI+ handle is released; callers must
                // check both tuple items for null.
                projectionToSheetTransDataMat.Dispose();
                return (null, null);
            }
            // Elements is m11, m12, m21, m22, dx, dy, so picking indices 0, 1, 4, 2, 3, 5 puts the
            // translations back at positions 2 and 5, as in the six-element arrays.
            var backwardTransforMatrix = new List<float>() { (float)projectionToSheetTransDataMat.Elements[0], (float)projectionToSheetTransDataMat.Elements[1], (float)projectionToSheetTransDataMat.Elements[4], (float)projectionToSheetTransDataMat.Elements[2], (float)projectionToSheetTransDataMat.Elements[3], (float)projectionToSheetTransDataMat.Elements[5] };


            projectionToSheetTransDataMat.Dispose();

            return (backwardTransforMatrix, forwardTransforMatrix);
        }


        /// <summary>
        /// Uses only the first viewport on the sheet; First throws when the sheet has none. The
        /// returned array is the inverse of the scale-and-offset map built below.
        /// </summary>
        public double[] FindTransformationFromModelToFloorPlanSheet(Document doc, ViewSheet sheet)
        {
            var allViewports = sheet.GetAllViewports();
            var viewportElementId = allViewports.First();
            var viewport = doc.GetElement(viewportElementId) as Viewport;
            var outline = viewport.GetBoxOutline();
            // First throws if the viewport has no parameter with this id; the integer value
            // becomes the uniform factor on both axes.
            int scale = viewport.Parameters.Cast<Parameter>().First(current => current.Id.IntegerValue.Equals(-1005150)).AsInteger();
            var drawingCoordinates = new XYZ(); var modelCoordinates = new XYZ();
            var viewsheetLocation = doc.GetElement(viewport.ViewId) as View;

            // Everything set inside this block is discarded by the rollback; only the crop box
            // centre and viewport centre read before it are kept.
            using (var tr = new Transaction(doc))
            {
                tr.Start("Transaction");
                try
                {
                // Any exception from the lookup or Set is swallowed, so the crop box is then read
                // with the view's setting left as it was.
                viewsheetLocation.Parameters.Cast<Parameter>().First(current => current.Id.IntegerValue.Equals(-1005090)).Set(1);
                }
                catch (Exception)
                {
                }
                // Midpoint of the crop box's Min and Max, taken in the box's own coordinates; its
                // Transform is not applied here.
                drawingCoordinates = (viewsheetLocation.CropBox.Min + viewsheetLocation.CropBox.Max) / 2;
                modelCoordinates = viewport.GetBoxCenter();
                tr.RollBack();
            }
            // Example: scale 100, crop centre (50, 20), viewport centre (0.4, 0.1) give offsets 50
            // − 40 = 10 and 20 − 10 = 10, so the forward map sends (0.4, 0.1) to (50, 20).
            var xOffset = drawingCoordinates.X - (modelCoordinates.X * scale);
            var yOffset = drawingCoordinates.Y - (modelCoordinates.Y * scale);
            double[] transformationMatrix = { scale, 0, xOffset, 0, scale, yOffset };


            // For the example above the inverse is x' = (x − 10) / 100, y' = (y − 10) / 100.
            return CalculateInverse(transformationMatrix);
        }
        /// <summary>
        /// Inverts the image-to-sheet array so points go from sheet coordinates into the sheet
        /// image.
        /// </summary>
        public double[] FindTransformationFromSheetToSheetImage(ViewSheet sheet)
        {
            //Get mapping between Revit sheet dimensions and the image

            var sheetDimensionMappingMatrix = FindTransformationFromImageToSheet(sheet);

            return CalculateInverse(sheetDimensionMappingMatrix);
        }

        /// <summary>
        /// Uses only X and Y of the point and returns Z = 0. Example: [2, 0, 5, 0, 2, −1] on (1, 3)
        /// gives (2 + 5, 6 − 1) = (7, 5).
        /// </summary>
        public XYZ ApplyTransformationOnPoint(XYZ point, double[] matrix)
        {
            var y = (matrix[3] * point.X) + (matrix[4] * point.Y) + (matrix[5]);
            var x = (matrix[0] * point.X) + (matrix[1] * point.Y) + matrix[2];
            return new XYZ(x, y, 0);
        }

        //From image bb to sheet bb which is placed at [0,0]
        private double[] FindTransformationFromImageToSheet(ViewSheet sheet)
        {
            //UV are in feets

            var sheetImageScaleFactor = 72.0*12.0;

            // Each outline coordinate is multiplied by 864, the scale factor set just above.
            var sheetBBInUV = sheet.Outline;
            double minX = sheetBBInUV.Min.U * sheetImageScaleFactor;
            double minY = sheetBBInUV.Min.V * sheetImageScaleFactor;
            double maxX = sheetBBInUV.Max.U * sheetImageScaleFactor;
            double maxY = sheetBBInUV.Max.V * sheetImageScaleFactor;
            // this is our coordinates of our bounding box as a rectangle
            float width = (float)(maxX - minX);
            float heigth = (float)(maxY - minY);

            // The Matrix(RectangleF, PointF[]) constructor sends the rectangle's (minX, minY),
            // (maxX, minY) and (minX, maxY) corners to (0, h), (w, h) and (0, 0), which moves the
            // box to the origin and flips Y. Example: a 2.5 × 1.5 ft outline from the origin gives
            // w = 2160, h = 1296, and (0, 0) maps to (0, 1296).
            PointF[] destinationPlaneImage = { new PointF(0.0f, heigth), new PointF(width, heigth), new PointF(0.0f, 0.0f) };
            // We need the destination points here, in image coordinates
            System.Drawing.Drawing2D.Matrix transformationBasics2 = new System.Drawing.Drawing2D.Matrix(new RectangleF(((float)minX), ((float)minY), width, heigth), destinationPlaneImage);
            // After inversion the matrix maps the flipped frame back to outline coordinates; its
            // elements are then reordered to the six-element layout, and every one, translations
            // included, is divided by 864.
            transformationBasics2.Invert();
            // we need to invert to get the right direction!


            return new double[] { transformationBasics2.Elements[0] / sheetImageScaleFactor,
                                    transformationBasics2.Elements[1]  / sheetImageScaleFactor,
                                    transformationBasics2.Elements[4]  / sheetImageScaleFactor,
                                    transformationBasics2.Elements[2]  /sheetImageScaleFactor,
                                    transformationBasics2.Elements[3]  /sheetImageScaleFactor,
                                    transformationBasics2.Elements[5]  /sheetImageScaleFactor};
        }


        /// <summary>
        /// The feet version returns a new array from CalculateInverse, so scaling it in place
        /// touches no other caller's data. Example: 0.01 becomes 3.048.
        /// </summary>
        public double[] FindTransformationFromSheetToModel(Document doc, ViewSheet sheet, View bimView)
        {
            // All six elements are multiplied by 304.8 mm per foot, in place on the array
            // returned here.
            var transformFromSheetToModelInFeets = FindTransformationFromSheetToModelInFeets(doc, sheet, bimView);
            transformFromSheetToModelInFeets[0] = transformFromSheetToModelInFeets[0] * ScaleFactorFromFeetsToMm;
            transformFromSheetToModelInFeets[1] = transformFromSheetToModelInFeets[1] * ScaleFactorFromFeetsToMm;
            transformFromSheetToModelInFeets[2] = transformFromSheetToModelInFeets[2] * ScaleFactorFromFeetsToMm;
            transformFromSheetToModelInFeets[3] = transformFromSheetToModelInFeets[3] * ScaleFactorFromFeetsToMm;
            transformFromSheetToModelInFeets[4] = transformFromSheetToModelInFeets[4] * ScaleFactorFromFeetsToMm;
            transformFromSheetToModelInFeets[5] = transformFromSheetToModelInFeets[5] * ScaleFactorFromFeetsToMm;

            return transformFromSheetToModelInFeets;
        }


        /// <summary>
        /// Precondition: bimView must be placed on this sheet. When no viewport shows it,
        /// boundedViewport stays null and reading its outline throws.
        /// </summary>
        public double[] FindTransformationFromSheetToModelInFeets(Document doc, ViewSheet sheet, View bimView)
        {
            var allViewportsIds = sheet.GetAllViewports();
            Viewport boundedViewport = null;

            foreach (var viewportElementId in allViewportsIds)
            {
                var viewportCurrent = doc.GetElement(viewportElementId) as Viewport;
                // Views are matched by comparing integer ids; the first matching viewport wins.
                if (viewportCurrent.ViewId.IntegerValue == bimView.Id.IntegerValue)
                {
                    boundedViewport = viewportCurrent;
                    break;
                }
            }
            var outline = boundedViewport.GetBoxOutline();
            int scale = boundedViewport.Parameters.Cast<Parameter>().First(current => current.Id.IntegerValue.Equals(-1005150)).AsInteger();
            XYZ drawingCoordinates = null; XYZ modelCoordinates = null;
            BoundingBoxXYZ cropBox = null;

            // Crop settings, category hiding, temporary hiding and isolation all happen before the
            // crop box is read, and the rollback at the end of the block undoes them.
            using (var tr = new Transaction(doc))
            {
                tr.Start("Enable Crop Region Visible");
                try
                {
                    bimView.Parameters.Cast<Parameter>().First(current => current.Id.IntegerValue.Equals(-1005090)).Set(1);
                    bimView.CropBoxActive = true;
                }
                catch (Exception)
                {
                }

             

                List<ElementId> categoriesToIsolate = new List<ElementId>();

                // Each category is hidden only if the view allows it, and only those ids are
                // collected for the later IsolateCategoriesTemporary call.
                if (bimView.CanCategoryBeHidden(doc.Settings.Categories[BuiltInCategory.OST_Levels].Id))
                {
                    bimView.SetCategoryHidden(doc.Settings.Categories[BuiltInCategory.OST_Levels].Id, true);
                    categoriesToIsolate.Add(doc.Settings.Categories[BuiltInCategory.OST_Levels].Id);

                }
                if (bimView.CanCategoryBeHidden(doc.Settings.Categories[BuiltInCategory.OST_Grids].Id))
                {
                    bimView.SetCategoryHidden(doc.Settings.Categories[BuiltInCategory.OST_Grids].Id, true);
                    categoriesToIsolate.Add(doc.Settings.Categories[BuiltInCategory.OST_Grids].Id);
                }
                if (bimView.CanCategoryBeHidden(doc.Settings.Categories[BuiltInCategory.OST_TextNotes].Id))
                {
                    bimView.SetCategoryHidden(doc.Settings.Categories[BuiltInCategory.OST_TextNotes].Id, true);
                    categoriesToIsolate.Add(doc.Settings.Categories[BuiltInCategory.OST_TextNotes].Id);
                }

                // The query is deferred; ToList below materialises it, taking every element in the
                // view with no category or a non-model category.
                var elementsToBeHidden = new FilteredElementCollector(doc, bimView.Id)
                    .Cast<Element>()
                    .Where(e => e.Category == null || e.Category.CategoryType != CategoryType.Model)
                    .Select(e => e.Id);
                bimView.HideElementsTemporary(elementsToBeHidden.ToList());

                // Reuses the variable for a collector over the whole document, not just the view,
                // limited to the section box context category.
                elementsToBeHidden=new FilteredElementCollector(doc)
                    .OfCategory(BuiltInCategory.OST_SectionBoxContext)
                    .Cast<Element>()
                    .Select(e => e.Id);
                bimView.HideElementsTemporary(elementsToBeHidden.ToList());
                bimView.IsolateCategoriesTemporary(categoriesToIsolate);

                // The BoundingBoxXYZ is kept after rollback; its Min, Max and Transform are read
                // again further down.
                cropBox = bimView.CropBox;
                // For a rotated viewport, Min and Max are first turned about Z by the viewport's
                // angle, so the centre is taken in the rotated frame.
                if (boundedViewport.Rotation == ViewportRotation.None)
                {
                    drawingCoordinates = (cropBox.Min + cropBox.Max) / 2;
                }
                else
                {
                    var angle= GeomUtil.GetViewPortRotationAngleInRadians(boundedViewport.Rotation);
                    var rotationBasedOnViewport = Transform.CreateRotation(XYZ.BasisZ, angle);
                    var min = rotationBasedOnViewport.OfPoint(cropBox.Min);
                    var max = rotationBasedOnViewport.OfPoint(cropBox.Max);
                    drawingCoordinates = (min + max) / 2;
                }
                // Viewport centre in sheet coordinates, read inside the transaction just like the
                // crop box.
                modelCoordinates = boundedViewport.GetBoxCenter();
                tr.RollBack();
            }
            var xOffset = drawingCoordinates.X - (modelCoordinates.X * scale);
            var yOffset = drawingCoordinates.Y - (modelCoordinates.Y * scale);

            // Same scale-and-offset form as in FindTransformationFromModelToFloorPlanSheet:
            // sheet-space centre maps to the crop box centre.
            double[] transformationMatrix = { scale, 0, xOffset, 0, scale, yOffset };

            // where the viewport is placed on the sheet
            var transformationMatrixResult = CalculateInverse(transformationMatrix);

            // Keeps only the diagonal and the translations of the inverse. Example: scale 100 and
            // xOffset 10 give 0.01 and −0.1 in the first row.
            var transformationMatrixSheetToModel = new double[][]{
                                    new double[]{transformationMatrixResult[0],0,transformationMatrixResult[2]},
                                    new double[]{0,transformationMatrixResult[4],transformationMatrixResult[5]}
                                };

            // Four by four homogeneous form; each row holds one basis vector's X, Y, Z followed by
            // one component of the inverse's origin.
            var cropBoxInvert = cropBox.Transform.Inverse;
            var cropBoxInvertMatrix = new double[][] {
                                new double[]{cropBoxInvert.BasisX.X,cropBoxInvert.BasisX.Y,cropBoxInvert.BasisX.Z,cropBoxInvert.Origin.X},
                                new double[]{cropBoxInvert.BasisY.X,cropBoxInvert.BasisY.Y,cropBoxInvert.BasisY.Z,cropBoxInvert.Origin.Y},
                                new double[]{cropBoxInvert.BasisZ.X,cropBoxInvert.BasisZ.Y,cropBoxInvert.BasisZ.Z,cropBoxInvert.Origin.Z},
                                new double[]{0,0,0,1}
            };

            // Three by four selector that keeps x and y and moves the homogeneous fourth
            // coordinate into the third slot, dropping z, so the two by three sheet matrix can
            // multiply it. The chain is 2×3 · 3×4 · 4×4, giving 2×4.
            var cropBoxNoRotationMatrix = new double[][] {
                                new double[]{1,0 ,0, 0},
                                new double[]{0 ,1,0, 0},
                                new double[]{0 ,0,0, 1}
            };

            //Fix for the crop box orientation relative to the sheet
            var transformationMatrixModelFix = MatrixProduct(MatrixProduct(transformationMatrixSheetToModel, cropBoxNoRotationMatrix), cropBoxInvertMatrix);

            // Same row layout as the inverse above but from the forward crop transform, with its
            // translation left out.
            var cropBoxMatrix = new double[][] {
                                new double[]{cropBox.Transform.BasisX.X,cropBox.Transform.BasisX.Y,cropBox.Transform.BasisX.Z,0},
                                new double[]{cropBox.Transform.BasisY.X,cropBox.Transform.BasisY.Y,cropBox.Transform.BasisY.Z,0},
                                new double[]{cropBox.Transform.BasisZ.X,cropBox.Transform.BasisZ.Y,cropBox.Transform.BasisZ.Z,0},
                                new double[]{0,0,0,1}
            };

            //Fix for the rotation of the crop box
            var rotatedMatrix1 = MatrixProduct(transformationMatrixModelFix, cropBoxMatrix);

            // Takes columns 0, 1 and 3 of the 2×4 product: the x and y terms and the translation,
            // discarding the z column.
            var rotatedMatrix2D3x3 = new double[][]
            {
                                        new double[]{rotatedMatrix1[0][0],rotatedMatrix1[0][1],rotatedMatrix1[0][3]},
                                        new double[]{rotatedMatrix1[1][0],rotatedMatrix1[1][1],rotatedMatrix1[1][3] }
            };

            // Subtracts the crop box origin divided by the viewport scale from both translation
            // terms; 1f / scale is float division.
            var rotatedMatrix1Array = new double[] { rotatedMatrix2D3x3[0][0] ,
                                                                                            rotatedMatrix2D3x3[0][1],
                                                                                            rotatedMatrix2D3x3[0][2]-(cropBox.Transform.Origin.X*(1f/scale)),

                                                                                            rotatedMatrix2D3x3[1][0],
                                                                                            rotatedMatrix2D3x3[1][1],
                                                                                            rotatedMatrix2D3x3[1][2]-(cropBox.Transform.Origin.Y*(1f/scale)) };








            // The result is the inverse of the assembled array, in feet, read as rows [a, b, c]
            // and [d, e, f].
            var ret = CalculateInverse(rotatedMatrix1Array);


            return ret;







        }


        /// <summary>
        /// Pads the six values to a 3×3 with last row [0, 0, 1] and inverts through the adjugate.
        /// Reads only the first six elements. A singular input returns the identity [1, 0, 0, 0, 1,
        /// 0], which callers cannot tell apart from a real identity. Example: [2, 0, 4, 0, 2, 6]
        /// gives [0.5, 0, −2, 0, 0.5, −3].
        /// </summary>
        public double[] CalculateInverse(double[] inputMatrix)
        {

            double[] outputMatrix = { 1, 0, 0, 0, 1, 0};
            double[][] squareMatrix = { new double[3], new double[3], new double[] { 0, 0, 1 } };
            var k = 0;

            for (var i = 0; i < 2; i++)
            {
                for (var j = 0; j < 3; j++)
                {
                    squareMatrix[i][j] = inputMatrix[k];
                    k++;
                }
            }

            var det = 0.0;

            for (var i = 0; i < 3; i++)
            {
                // Cofactor expansion along the first row with cyclic indices; with the fixed last
                // row it reduces to a·e − b·d, so 2·2 − 0·0 = 4 in the example.
                det = det + (squareMatrix[0][i] * (squareMatrix[1][(int)((i + 1) % 3.0)] * squareMatrix[2][(int)((i + 2) % 3.0)] - squareMatrix[1][(int)((i + 2) % 3.0)] * squareMatrix[2][(int)((i + 1) % 3.0)]));
            }

            // Exact comparison, so a tiny non-zero determinant still divides and can yield very
            // large entries.
            if (det != 0)
            {
                k = 0;
                int counter = 0;

                for (var i = 0; i < 2; i++)
                {
                    for (var j = 0; j < 3; j++)
                    {
                        // Entry (i, j) is the (j, i) cofactor over the determinant; only rows 0
                        // and 1 are computed because the inverse's last row is again [0, 0, 1].
                        var toAssign = (squareMatrix[(j + 1) % 3][(i + 1) % 3] * squareMatrix[(j + 2) % 3][(i + 2) % 3] - squareMatrix[(j + 1) % 3][(i + 2) % 3] * squareMatrix[(j + 2) % 3][(i + 1) % 3]) / det;
                        outputMatrix[counter] = toAssign;
                        counter++;
                    }
                }
            }

            return outputMatrix;
        }
        /// <summary>
        /// Dimensions come from row 0 of each input, so all rows are assumed to have the same
        /// length. Throws when A's columns differ from B's rows; the result is A's rows by B's
        /// columns.
        /// </summary>
        private static double[][] MatrixProduct(double[][] matrixA, double[][] matrixB)
        {

            var aRows = matrixA.Length;
            var aCols = matrixA[0].Length;
            var bRows = matrixB.Length;
            var bCols = matrixB[0].Length;
            if (aCols != bRows)
            {
                throw new Exception("Non-conformable matrices in MatrixProduct");
            }

            var result = MatrixCreate(aRows, bCols);

            for (var i = 0; i < aRows; ++i) // each row of A
            {
                for (var j = 0; j < bCols; ++j) // each col of B
                {
                    for (var k = 0; k < aCols; ++k) // could use k less-than bRows
                    {
                        // Accumulates into the zero-filled result from MatrixCreate; without that
                        // start value the sums would be wrong.
                        result[i][j] += matrixA[i][k] * matrixB[k][j];
                    }
                }
            }
            return result;
        }

        private static double[][] MatrixCreate(int rows, int cols)
        {
            var result = new double[rows][];
            for (var i = 0; i < rows; ++i)
                result[i] = new double[cols]; // auto init to 0.0
            return result;
        }

        /// <summary>
        /// OfPoint with this transform returns (R·p, U·p, V·p) plus the view origin, where R, U and
        /// V are the right, up and view directions; with the standard axes and a zero origin it is
        /// the identity.
        /// </summary>
        public Transform GetViewTransformation(View bimView)
        {
            var vt = Transform.Identity;
            XYZ basisX = new XYZ(bimView.RightDirection.X, bimView.UpDirection.X, bimView.ViewDirection.X);
            XYZ basisY = new XYZ(bimView.RightDirection.Y, bimView.UpDirection.Y, bimView.ViewDirection.Y);
            XYZ basisZ = new XYZ(bimView.RightDirection.Z, bimView.UpDirection.Z, bimView.ViewDirection.Z);

            vt.BasisX = basisX;
            vt.BasisY = basisY;
            vt.BasisZ = basisZ;
            vt.Origin = bimView.Origin;

            return vt;
        }
        /// <summary>
        /// Z from the view transform is ignored, since ApplyTransformationOnPoint reads only X and
        /// Y and returns Z = 0; the two arrays are applied in the order given.
        /// </summary>
        public XYZ GetTransformedPointFromModelSpaceToSheetImg(XYZ point, Transform viewTransformation, double[] matrixFromModelToSheet, double[] matrixFromSheetToSheetImg)
        {
            // from world to plan
            var pointInPlanSpace = viewTransformation.OfPoint(point);
            // from plan space to sheet
            var point2 = ApplyTransformationOnPoint(pointInPlanSpace, matrixFromModelToSheet);
            // from sheet to sheet image
            var point3 = ApplyTransformationOnPoint(point2, matrixFromSheetToSheetImg);
            return point3;
        }

    }
}
