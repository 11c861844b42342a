/*
 * Converts between four-number PDF rectangle arrays and System.Drawing rectangles, and provides
 * static geometry helpers: transforming and rotating rectangles, taking bounding boxes of points
 * and rectangles, building rectangles from three-point corner sets, testing adjacency and
 * equality, fitting one rectangle inside another, and splitting into sub-rectangles. An instance
 * holds both forms of one rectangle. Built from an array, Normalize derives the RectangleF with
 * the lesser corner as origin. Built from a RectangleF, or after a move or scale, Validate
 * rebuilds the array from mRect. The static array/rectangle converters just construct an instance
 * and read back the other form.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Extended
{
    /// <summary>
    /// Each instance keeps mRect and mArray describing the same rectangle; callers read them
    /// through the RectangleF, Rectangle and PDFArray properties.
    /// </summary>
    internal class PDFRectangle
    {
        /// <summary>
        /// Float form of the rectangle; it stays Empty until Normalize runs or a caller assigns it.
        /// </summary>
        private RectangleF        mRect            = RectangleF.Empty;
        /// <summary>
        /// Array form laid out as [x1, y1, x2, y2]; Validate replaces it with a newly built array.
        /// </summary>
        private PDFArray        mArray            = null;

        /// <summary>
        /// takes a pdfarray of numbers and formats into a rectangle
        /// </summary>

        /// <param name="pArray"></param>
        /// <returns>PdfTron coords</returns>
        public static Rectangle ArrayToRectangle(PDFArray pArray)
        {
            // Constructing the instance normalizes the array, so reversed corners still give a
            // positive size; the int result then truncates each field toward zero.
            PDFRectangle pdfRect = new PDFRectangle(pArray);
            return pdfRect.Rectangle;
        }

        /// <summary>
        /// takes a pdfarray of numbers and formats into a rectangle
        /// </summary>
        /// <param name="pArray"></param>
        /// <returns>PdfTron coords</returns>
        public static RectangleF ArrayToRectangleF(PDFArray  pArray)
        {
            // Same path as ArrayToRectangle, but returns the float rectangle without truncation.
            PDFRectangle pdfRect = new PDFRectangle(pArray);
            return pdfRect.RectangleF;
        }

        public static Rectangle ArrayToRectangle(PDFArray pArray, Rectangle pDefault)
        {
            // A null array returns pDefault. A non-null array still needs its first four entries
            // to be PDFNumber values for Normalize to read them.
            if(pArray != null)
            {
                PDFRectangle pdfRect = new PDFRectangle(pArray);
                return pdfRect.Rectangle;
            }
            return pDefault;
        }

        
        /// <summary>
        /// takes a pdfarray of numbers and formats into a rectangle
        /// </summary>
        /// <param name="pArray"></param>
        /// <param name="pDefault"></param>
        /// <returns>PdfTron coords</returns>
        public static RectangleF ArrayToRectangleF(PDFArray pArray, RectangleF pDefault)
        {
            // A null array returns pDefault; otherwise the array is normalized as in the
            // single-argument overload.
            if(pArray != null)
            {
                PDFRectangle pdfRect = new PDFRectangle(pArray);
                return pdfRect.RectangleF;
            }
            return pDefault;
        }

        /// <summary>
        /// converts a rectangle to pdf array, order normalized for min/max values
        /// </summary>
        /// <param name="pRect">presumed to be in pdf coords</param>
        /// <returns></returns>
        public static PDFArray RectangleFToArray(RectangleF pRect)
        {
            // The array is built as [X, Y, X + Width, Y + Height] from the rectangle as given, so
            // (10, 20, 30, 40) becomes [10, 20, 40, 60].
            PDFRectangle pdfRect = new PDFRectangle(pRect);
            return pdfRect.PDFArray;
        }

        /// <summary>
        /// Transforms the given rectangle by the supplied matrix.
        /// </summary>
        /// <param name="pMatrix"></param>
        /// <param name="pRectangle"></param>
        /// <returns></returns>
        public static RectangleF TransformRectangle(Matrix pMatrix, 
            RectangleF pRectangle)
        {
            // All four corners are transformed, not just two, because a rotation or skew can move
            // any corner to an extreme; the result is the axis-aligned box around them.
            PointF[] tPoints = new PointF[]{
                                                pRectangle.Location,
                                                new PointF(pRectangle.X + pRectangle.Width,
                                                    pRectangle.Y),
                                                new PointF(pRectangle.X,
                                                    pRectangle.Y + pRectangle.Height),
                                                new PointF(pRectangle.X + pRectangle.Width,
                                                    pRectangle.Y + pRectangle.Height)
                                            };

            // The corners are read back from tPoints after this call, so the result depends on the
            // call writing the transformed points into the same array.
            GraphicUtil.TransformPoints(pMatrix, tPoints);

            float tMinX = tPoints[0].X;
            float tMaxX = tPoints[0].X;
            float tMinY = tPoints[0].Y;
            float tMaxY = tPoints[0].Y;

            // The loop starts at 1 because corner 0 already seeded all four bounds. Example:
            // corners coming back as (0,0), (0,2), (-1,0) and (-1,2) give X -1, Y 0, width 1 and
            // height 2.
            for (int i = 1; i < tPoints.Length; i++)
            {
                float tX = tPoints[i].X;
                float tY = tPoints[i].Y;

                if (tX < tMinX)
                {
                    tMinX = tX;
                }
                if (tX > tMaxX)
                {
                    tMaxX = tX;
                }
                if (tY < tMinY)
                {
                    tMinY = tY;
                }
                if (tY > tMaxY)
                {
                    tMaxY = tY;
                }
            }
            return new RectangleF(tMinX, tMinY, (tMaxX - tMinX), (tMaxY - tMinY));
        }

        /// <summary>
        /// Transforms the given rectangle by the supplied matrix.
        /// </summary>
        /// <param name="pMatrix"></param>
        /// <param name="pRectangle"></param>
        /// <returns></returns>
        public static RectangleF TransformRectangle(float[] pMatrix,
            RectangleF pRectangle)
        {
            // The corner setup and min/max search are the same as in the Matrix overload; only the
            // matrix form passed to GraphicUtil differs.
            PointF[] tPoints = new PointF[]{
                                                pRectangle.Location,
                                                new PointF(pRectangle.X + pRectangle.Width,
                                                    pRectangle.Y),
                                                new PointF(pRectangle.X,
                                                    pRectangle.Y + pRectangle.Height),
                                                new PointF(pRectangle.X + pRectangle.Width,
                                                    pRectangle.Y + pRectangle.Height)
                                            };

            // As in the Matrix overload, tPoints is read back after this call, so the call must
            // write its results into the array.
            GraphicUtil.TransformPoints(pMatrix, tPoints);

            float tMinX = tPoints[0].X;
            float tMaxX = tPoints[0].X;
            float tMinY = tPoints[0].Y;
            float tMaxY = tPoints[0].Y;

            for (int i = 1; i < tPoints.Length; i++)
            {
                float tX = tPoints[i].X;
                float tY = tPoints[i].Y;

                if (tX < tMinX)
                {
                    tMinX = tX;
                }
                if (tX > tMaxX)
                {
                    tMaxX = tX;
                }
                if (tY < tMinY)
                {
                    tMinY = tY;
                }
                if (tY > tMaxY)
                {
                    tMaxY = tY;
                }
            }
            return new RectangleF(tMinX, tMinY, (tMaxX - tMinX), (tMaxY - tMinY));
        }

        /// <summary>
        /// Rotate the rectangle
        /// </summary>
        /// <param name="pRect"></param>
        /// <param name="pDegrees"></param>
        /// <param name="pFlipWH"></param>
        /// <returns></returns>
        public static RectangleF Rotate(RectangleF pRect, int pDegrees, bool pFlipWH)
        {
            //'- rotate parent rectangle
            double tRadian = pDegrees * (Math.PI / 180);
            // The degrees are converted to radians first; 90 gives sin of about 1 and cos of about
            // 0, with float rounding leaving a tiny nonzero cos.
            float tSinA = (float)Math.Sin(tRadian);
            float tCosA = (float)Math.Cos(tRadian);
            // Elements are (m11, m12, m21, m22, dx, dy) with no offset, so the rotation is about
            // the origin and the box can move as well as turn.
            Matrix tRotateMatrix = new Matrix(tCosA, tSinA, -tSinA, tCosA, 0, 0);
            RectangleF tRect = PDFRectangle.TransformRectangle(tRotateMatrix, pRect);

            if (pFlipWH == true)
            {
                // Math.Abs of the remainder folds the angle into 0 to 179, so 270 % 180 gives 90
                // and -90 % 180 gives -90, whose absolute value is 90; both fall in the 45 to 135
                // band.
                int tPartial = Math.Abs(pDegrees % 180);
                if (tPartial > 45 && tPartial < 135)
                {
                    return new RectangleF(tRect.X, tRect.Y, tRect.Width, tRect.Height);
                }
            }

            return tRect;
        }

        /// <summary>
        /// Corners are listed as top-left, top-right, bottom-right, bottom-left, which is the order
        /// whose edge checks IsPointFArrayRectangle performs.
        /// </summary>
        public static PointF[] RectangleFToPointFArray(RectangleF pRectangle)
        {
            return new PointF[]{
                                    new PointF(pRectangle.Left, pRectangle.Top),
                                    new PointF(pRectangle.Right, pRectangle.Top),
                                    new PointF(pRectangle.Right, pRectangle.Bottom),
                                    new PointF(pRectangle.Left, pRectangle.Bottom)
                               };
        }

        /// <summary>
        /// Indicates whether or not this Quad is really a rectangle
        /// 3 or 4 point rect
        /// </summary>
        /// <param name="pPts"></param>
        /// <returns></returns>
        public static bool IsPointFArrayRectangle(PointF[] pPts)
        {
            // Null returns false. A five-point array qualifies only when its last point matches
            // the first, closing the loop; any length other than 4 or 5 returns false.
            if(pPts != null)
            {
                switch (pPts.Length) 
                {
                    case 4: 
                        break; 
                    case 5:
                        if (GraphicUtil.ComparePoints(pPts[0], pPts[4]) == false) 
                        { 
                            return false; 
                        } 
                        break; 
                    default: 
                        return false; 
                } 

                // These four checks require the order from RectangleFToPointFArray: points 0 and 3
                // share an X, points 1 and 2 share an X, points 0 and 1 share a Y, and points 2
                // and 3 share a Y. The same corners started at the top-right return false. Four
                // identical points pass.
                if (PDFNumber.Compare(pPts[0].X, pPts[3].X) != 0) 
                { 
                    return false; 
                } 
            
                if (PDFNumber.Compare(pPts[1].X, pPts[2].X) != 0)
                { 
                    return false; 
                } 
            
                if (PDFNumber.Compare(pPts[0].Y, pPts[1].Y) != 0)
                { 
                    return false; 
                } 
            
                if (PDFNumber.Compare(pPts[2].Y, pPts[3].Y) != 0) 
                { 
                    return false; 
                } 
                return true; 
            }
            return false;
        }

        public static RectangleF FindBoundingBox(PointF[] pPoints)
        {
            // The seeds are the float extremes, so the first point replaces all four bounds. An
            // empty array keeps the seeds and gives X and Y of float.MaxValue and infinite width
            // and height, because float.MinValue minus float.MaxValue overflows. A null array
            // throws in the foreach.
            float pLeft = float.MaxValue;
            float pTop = float.MaxValue;
            float pRight = float.MinValue;
            float pBottom = float.MinValue;

            foreach (PointF tPoint in pPoints)
            {
                // Each ternary keeps the current bound unless the point goes past it; for
                // non-empty input right is at least left, so the Math.Abs calls below do not
                // change the result.
                pLeft = pLeft < tPoint.X ? pLeft : tPoint.X;
                pTop = pTop < tPoint.Y ? pTop : tPoint.Y;
                pRight = pRight > tPoint.X ? pRight : tPoint.X;
                pBottom = pBottom > tPoint.Y ? pBottom : tPoint.Y;
            }
            return new RectangleF(pLeft, pTop, Math.Abs(pRight - pLeft), Math.Abs(pBottom - pTop));
        }

        /// <summary>
        /// Only mRect is derived; the array keeps the order it was given in, so PDFArray can return
        /// reversed corners while RectangleF is normalized.
        /// </summary>
        public PDFRectangle(PDFArray  pArray)
        {
            mArray = pArray;
            Normalize();
        }

        /// <summary>
        /// The rectangle is taken as given and a fresh four-number array is built from it.
        /// </summary>
        public PDFRectangle(RectangleF pRect)
        {
            mRect = pRect;
            Validate();
        }

        /// <summary>
        /// Rebuilds mArray from mRect as [X, Y, X + Width, Y + Height], discarding any earlier
        /// array. Any change to mRect needs a call to this afterwards so that the two forms agree.
        /// </summary>
        private void Validate()
        {
            mArray = new PDFArray();
            mArray.Add(new PDFNumber(mRect.X));
            mArray.Add(new PDFNumber(mRect.Y));
            mArray.Add(new PDFNumber(mRect.X + mRect.Width));
            mArray.Add(new PDFNumber(mRect.Y + mRect.Height));
        }

        /// <summary>
        /// Reads entries 0 to 3 with an as-cast. An entry that is not a PDFNumber makes the cast
        /// null, and the ValueFloat read then throws NullReferenceException.
        /// </summary>
        private void Normalize()
        {
            float tX1 = (mArray[0] as PDFNumber).ValueFloat;
            float tY1 = (mArray[1] as PDFNumber).ValueFloat;
            float tX2 = (mArray[2] as PDFNumber).ValueFloat;
            float tY2 = (mArray[3] as PDFNumber).ValueFloat;

            float tfX1 = Math.Min(tX1, tX2);
            float tfY1 = Math.Min(tY1, tY2);
            // The lesser coordinate becomes the origin and the absolute differences become the
            // size, so [30, 50, 10, 20] gives (10, 20, 20, 30).
            mRect = new RectangleF(Math.Min(tX1, tX2), Math.Min(tY1, tY2),
                                    Math.Abs(tX1 - tX2), Math.Abs(tY1 - tY2));
        }//end Normalize

        public RectangleF RectangleF
        {
            get
            {
                return mRect;
            }
        }

        public PDFArray PDFArray
        {
            get
            {
                return mArray;
            }
        }

        /// <summary>
        /// Moves the rectangle to pLocation, keeps its size, then rebuilds the array so that
        /// PDFArray follows the move.
        /// </summary>
        internal void Validate(PointF pLocation)
        {
            mRect.X = pLocation.X;
            mRect.Y = pLocation.Y;
            Validate();
        }

        #region Point methods

        /// <summary>
        /// Gets the rectangles position and size.
        /// </summary>
        public Rectangle Rectangle
        {
            // Each field is cast to int, truncating toward zero, so (1.9, -1.9, 3.7, 2.2) becomes
            // (1, -1, 3, 2).
            get { return new Rectangle((int)mRect.X,
                                        (int)mRect.Y, 
                                        (int)mRect.Width, 
                                        (int)mRect.Height); }
        }

        /// <summary>
        /// Gets the rectangle defined by the two points
        /// </summary>
        public static RectangleF GetRectangle(PointF p1, PointF p2)
        {
            // Either point may be any corner: the minimums give the origin and the absolute
            // differences give the size, so (5,1) and (2,4) give (2, 1, 3, 3).
            float x = Math.Min(p1.X, p2.X);
            float y = Math.Min(p1.Y, p2.Y);
            float width = Math.Abs(p2.X - p1.X);
            float height = Math.Abs(p2.Y - p1.Y);

            return new RectangleF(x, y, width, height);
        }

        public static RectangleF GetRectangle(Point p1, Point p2)
        {
            // Same as the PointF overload, but the min and difference are computed in int before
            // widening to float.
            int x = Math.Min(p1.X, p2.X);
            int y = Math.Min(p1.Y, p2.Y);
            int width = Math.Abs(p2.X - p1.X);
            int height = Math.Abs(p2.Y - p1.Y);

            return new RectangleF(x, y, width, height);
        }

        /// <summary>
        /// Looks to see if rectangle pRectB is adjacent to rectangle pRectA
        /// and returns the direction of the adjacency, taking the rotation into account
        /// </summary>
        internal static AdjacentType GetAdjacentType(RectangleF pRectA, RectangleF pRectB, int pRotation)
        {
            // A rotation of -1 returns None before any geometry is checked.
            if (pRotation == -1) //Done!
            {
                return AdjacentType.None;
            }

            // Column case: the left and right edges match, so the rectangles can only touch along
            // a top or bottom edge.
            if ((PDFNumber.Compare(pRectA.Left, pRectB.Left) == 0 &&
                PDFNumber.Compare(pRectA.Right, pRectB.Right) == 0))
            {
                // The touching edge is compared with an extra 0.25 argument, while the shared
                // edges above use the plain call. Whichever edges touch, the direction comes from
                // Y alone. For example, A.Y 0 and B.Y 10 gives VerticalUp at rotation 0 or 180,
                // and HorizontalRight at any rotation that is not a multiple of 180.
                if (PDFNumber.Compare(pRectA.Top, pRectB.Bottom, 0.25) == 0)                
                {
                    if (pRotation % 180 == 0)
                    {
                        if(pRectA.Y < pRectB.Y)
                            return AdjacentType.VerticalUp;
                        else
                            return AdjacentType.VerticalDown;
                    }
                    else
                    {
                        if(pRectA.Y < pRectB.Y)
                            return AdjacentType.HorizontalRight;
                        else
                            return AdjacentType.HorizontalLeft;
                    }
                }
                else if (PDFNumber.Compare(pRectA.Bottom, pRectB.Top, 0.25) == 0)                
                {
                    if (pRotation % 180 == 0)
                    {
                        if(pRectA.Y < pRectB.Y)
                            return AdjacentType.VerticalUp;
                        else
                            return AdjacentType.VerticalDown;
                    }
                    else
                    {
                        if(pRectA.Y < pRectB.Y)
                            return AdjacentType.HorizontalRight;
                        else
                            return AdjacentType.HorizontalLeft;
                    }
                }
            }
            else if(PDFNumber.Compare(pRectA.Top, pRectB.Top) == 0
                    && PDFNumber.Compare(pRectA.Bottom, pRectB.Bottom) == 0)
            {
                if(PDFNumber.Compare(pRectA.Left, pRectB.Right, 0.25) == 0)
                {
                    if(pRotation % 180 == 0)
                    {
                        if(pRectA.X < pRectB.X)
                            return AdjacentType.HorizontalRight;
                        else
                            return AdjacentType.HorizontalLeft;
                    }
                    else
                    {
                        // At rotations that are not multiples of 180, an X-ordered pair maps to
                        // vertical directions: A left of B gives VerticalDown, whereas in the
                        // column case A.Y below B.Y gives VerticalUp.
                        if(pRectA.X < pRectB.X)
                            return AdjacentType.VerticalDown;
                        else
                            return AdjacentType.VerticalUp;
                    }
                }
                else if(PDFNumber.Compare(pRectA.Right, pRectB.Left, 0.25) == 0)
                {
                    if(pRotation % 180 == 0)
                    {
                        if(pRectA.X < pRectB.X)
                            return AdjacentType.HorizontalRight;
                        else
                            return AdjacentType.HorizontalLeft;
                    }
                    else
                    {
                        if(pRectA.X < pRectB.X)
                            return AdjacentType.VerticalDown;
                        else
                            return AdjacentType.VerticalUp;                        
                    }
                }
            }


            return AdjacentType.None;
        }

        /// <summary>
        /// X, Y, Width and Height must each match under PDFNumber.Compare; negative sizes are not
        /// normalized before comparing.
        /// </summary>
        public static bool Compare(RectangleF pRect1, RectangleF pRect2)
        {
            return PDFNumber.Compare(pRect1.X, pRect2.X) == 0 &&
                    PDFNumber.Compare(pRect1.Y, pRect2.Y) == 0 &&
                    PDFNumber.Compare(pRect1.Width, pRect2.Width) == 0 &&
                    PDFNumber.Compare(pRect1.Height, pRect2.Height) == 0;
        }

        /// <summary>
        /// Compares the X, Y, Width, Height, but normalized for the size of the rectangle
        /// </summary>
        /// <param name="pRect1"></param>
        /// <param name="pRect2"></param>
        /// <returns></returns>
        public static bool CompareXYSize(RectangleF pRect1, RectangleF pRect2)
        {
            //Easy out, if the obects aren't the same W & H they aren't the same region
            if(PDFNumber.CompareStrict(pRect1.Width, pRect2.Width) != 0 ||
                PDFNumber.CompareStrict(pRect1.Height, pRect2.Height) != 0)
            {
                // Reached when either size differs under CompareStrict. Past this point the
                // offsets are divided by pRect1's size, so an X offset of 1 on a width of 100 is
                // compared as 0.01 against zero. A zero width or height makes that division give
                // infinity or NaN.
                return false;
            }

            //Compare the proportional difference of the X & Y against the W & H of the original
            return PDFNumber.Compare(Math.Abs(pRect1.X - pRect2.X) / pRect1.Width, 0F) == 0 &&
                    PDFNumber.Compare(Math.Abs(pRect1.Y - pRect2.Y) / pRect1.Height, 0F) == 0;
        }

       

        public static RectangleF GetRectNoneOrthogonal(PointF[] points)
        {
            //*** Rotated center region, the local offsets of the points
            float x10 = points[1].X - points[0].X;
            // Together with x10, this is the vector from point 0 to point 1, which is added to
            // point 2 below.
            float y10 = points[1].Y - points[0].Y;

            //*** the 'far end' of the rectangle, Point 0 + 2 vector
            float x = points[2].X + x10;
            // x, y becomes the fourth corner of the parallelogram, point 2 plus the
            // point-0-to-point-1 vector. It seeds both the minimum (x, y) and the maximum (width,
            // height).
            float y = points[2].Y + y10;

            // width and height hold the right and bottom edges, not sizes; FromLTRB turns them
            // into a size below.
            float width = x;
            float height = y;

            int i;
            // Only the three given points are checked, because the seed already covers the fourth
            // corner. Example: (0,0), (2,1) and (-1,2) seed (1,3), and the loop ends with x -1, y
            // 0, width 2 and height 3, giving (-1, 0, 3, 3). The else-if is enough because the
            // maximum never falls below the minimum.
            for (i = 0; i < 3; i++)
            {
                float pointX = points[i].X;
                float pointY = points[i].Y;

                if (x > pointX)
                {
                    x = pointX;
                }
                else if (width < pointX)
                {
                    width = pointX;
                }
                
                if (y > pointY)
                {
                    y = pointY;
                }
                else if (height < pointY)
                {
                    height = pointY;
                }
            }

            RectangleF rect = RectangleF.FromLTRB(x, y, width, height);

            // A zero width or height, such as when all points share an X, is raised to 1, so the
            // result is never empty; the right or bottom edge moves out by 1.
            if (rect.Width == 0) rect.Width = 1;
            if (rect.Height == 0) rect.Height = 1;
            return rect;
        }

        /// <summary>
        /// Finds the same bounds as GetRectNoneOrthogonal, then rounds each edge to an int before
        /// applying the size-1 minimum.
        /// </summary>
        public static Rectangle GetBoundingRectNoneOrthogonal(PointF[] points)
        {
            //*** Rotated center region, the local offsets of the points
            float x10 = points[1].X - points[0].X;
            float y10 = points[1].Y - points[0].Y;


            //*** the 'far end' of the rectangle, Point 0 + 2 vector
            float x = points[2].X + x10;
            float y = points[2].Y + y10;

            float width = x;
            float height = y;

            int i;
            for (i = 0; i < 3; i++)
            {
                float pointX = points[i].X;
                float pointY = points[i].Y;
                if (x > pointX)
                {
                    x = pointX;
                }
                else if (width < pointX)
                {
                    width = pointX;
                }

                if (y > pointY)
                {
                    y = pointY;
                }
                else if (height < pointY)
                {
                    height = pointY;
                }
            }

            // Adding or subtracting 0.5 by sign and then truncating rounds half away from zero:
            // 2.5 gives 3, -2.5 gives -3 and -0.4 gives 0.
            Rectangle rect = Rectangle.FromLTRB(
                x > 0 ? (int)(x + 0.5f) : (int)(x - 0.5f), y > 0 ? (int)(y + 0.5f) : (int)(y - 0.5f),
                width > 0 ? (int)(width + 0.5f) : (int)(width - 0.5f), height > 0 ? (int)(height + 0.5f) : (int)(height - 0.5f));

            // The size check runs after rounding, so edges that round to the same integer still
            // give a 1-unit rectangle.
            if (rect.Width == 0) rect.Width = 1;
            if (rect.Height == 0) rect.Height = 1;
            return rect;
        }

        /// <summary>
        /// Get Rect from ordered points - may not include all 3 points in Orthogonal condition
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static RectangleF GetRectOrthogonal(PointF[] points)
        {
            //init x coords
            float width = points[0].X;
            // In this method width ends up as the least X and x as the greatest X; height and y do
            // the same for Y. They go to FromLTRB as left, top, right and bottom.
            float x = width;
            float far = points[1].X;

            // The first comparison splits the first two X values into min and max; after that the
            // third value can extend only one side, so an else-if suffices.
            if (width > far)
            {
                width = far;
            }
            else
            {
                x = far;
            }

            far = points[2].X;

            if (width > far)
            {
                width = far;
            }
            else if (x < far)
            {
                x = far;
            }

            //init y coords
            float height = points[0].Y;
            float y = height;
            far = points[1].Y;

            if (height > far)
            {
                height = far;
            }
            else
            {
                y = far;
            }

            far = points[2].Y;

            if (height > far)
            {
                height = far;
            }
            else if (y < far)
            {
                y = far;
            }
			
            // Example: (10,20), (40,20) and (10,60) give left 10, top 20, right 40 and bottom 60,
            // which is (10, 20, 30, 40).
            RectangleF result = RectangleF.FromLTRB(width, height, x, y);

            // As in GetRectNoneOrthogonal, a zero size becomes 1 so the result is never empty.
            if (result.Width == 0) result.Width = 1;
            if (result.Height == 0) result.Height = 1;

            return result;
        }

        /// <summary>
        /// Takes points[0] as the origin. On each axis where points 0 and 1 agree, the span is
        /// taken from point 2 instead. The size is signed and has no size-1 minimum. For example,
        /// (10,20), (40,20), (10,60) gives width 30 and height 40, while (10,60), (10,20), (40,60)
        /// gives width 30 and height -40.
        /// </summary>
        public static RectangleF GetRectOrthogonalOrdered(PointF[] points)
        {
            float width;
            if (PDFNumber.Compare(points[0].X, points[1].X) == 0)
            {
                width = points[2].X - points[0].X;
            }
            else
            {
                width = points[1].X - points[0].X;
            }

            float height;
            if(PDFNumber.Compare(points[0].Y, points[1].Y) == 0)
            {
                height = points[2].Y - points[0].Y;
            }
            else
            {
                height = points[1].Y - points[0].Y;
            }

            return new RectangleF(points[0].X, points[0].Y , width, height);
        }

        /// <summary>
        /// Get Rect from ordered points - may not include all 3 points in Orthogonal condition
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static Rectangle GetBoundingRectOrthogonal(PointF[] points, bool pWidenRect)
        {
            //init x coords
            float width = points[0].X;
            // The min/max search is the same as in GetRectOrthogonal: width and height end up as
            // the least X and Y, and x and y as the greatest.
            float x = width;
            float far = points[1].X;

            if (width > far)
            {
                width = far;
            }
            else
            {
                x = far;
            }

            far = points[2].X;

            if (width > far)
            {
                width = far;
            }
            else if (x < far)
            {
                x = far;
            }

            //init y coords
            float height = points[0].Y;
            float y = height;
            far = points[1].Y;

            if (height > far)
            {
                height = far;
            }
            else
            {
                y = far;
            }

            far = points[2].Y;

            if (height > far)
            {
                height = far;
            }
            else if (y < far)
            {
                y = far;
            }

            Rectangle result;

            // When widening, the left and top are truncated, minus 1 when they are not positive,
            // and the right and bottom are pushed out by 1, so the int box covers the float box.
            // Left 2.3 and right 5.7 become 2 and 6, and left -2.3 becomes -3.
            if (pWidenRect)
            {
                result = Rectangle.FromLTRB(width > 0 ? (int)(width) : (int)(width - 1), 
                    height > 0 ? (int)(height) : (int)(height - 1), 
                    x > 0 ? (int)(x + 1) : (int)x,
                    y > 0 ? (int)(y + 1) : (int)y);

                // Only the widened branch applies the size-1 minimum; the rounded branch can
                // return a zero width or height.
                if (result.Width == 0) result.Width = 1;
                if (result.Height == 0) result.Height = 1;
            }
            else
            {
                // Each edge gets 0.5 added and is then truncated, so 2.5 becomes 3 and 2.4 becomes
                // 2.
                result = Rectangle.FromLTRB((int)(width + 0.5f), 
                    (int)(height + 0.5f), (int)(x + 0.5f), (int)(y + 0.5f));
            }

            return result;
        }

        /// <summary>
        /// Get Rect from ordered points - may not include all 3 points in Orthogonal condition
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
		public static RectangleF GetBoundingRectFOrthogonal(PointF[] points)
        {

            //init x coords
            float width = points[0].X;
            float x = width;
            float far = points[1].X;

            if (width > far)
            {
                width = far;
            }
            else
            {
                x = far;
            }

            far = points[2].X;

            if (width > far)
            {
                width = far;
            }
            else if (x < far)
            {
                x = far;
            }

            //init y coords
            float height = points[0].Y;
            float y = height;
            far = points[1].Y;

            if (height > far)
            {
                height = far;
            }
            else
            {
                y = far;
            }

            far = points[2].Y;

            if (height > far)
            {
                height = far;
            }
            else if (y < far)
            {
                y = far;
            }

            // The min/max is the same as in GetRectOrthogonal, but there is no size-1 minimum, so
            // collinear points give a zero width or height.
            return RectangleF.FromLTRB(width, height, x, y);
        }

        public static OrthogonalEnum GetOrthogonalEnum(PointF[] points)
        {
            // Each value is a CompareStrict result between point 0 and another point; only whether
            // it is zero, and its sign, are used below.
            int x1x0 = PDFNumber.CompareStrict(points[0].X, points[1].X);
            int x2x0 = PDFNumber.CompareStrict(points[0].X, points[2].X);
            int y1y0 = PDFNumber.CompareStrict(points[0].Y, points[1].Y);
            int y2y0 = PDFNumber.CompareStrict(points[0].Y, points[2].Y);

            // First shape: point 1 shares point 0's X and point 2 shares its Y. The layout from
            // GetOrthogonalPoints with pFlipL2U true has this shape. The signs of the other two
            // comparisons pick one of four values.
            if (x1x0 == 0 && y2y0 == 0)
            {
                if (y1y0 < 0)
                {
                    if (x2x0 < 0)
                    {
                        return OrthogonalEnum.TopLeftDown;
                    }
                    else
                    {
                        return OrthogonalEnum.TopRightDown;
                    }
                }
                else
                {
                    if (x2x0 < 0)
                    {
                        return OrthogonalEnum.BottomLeftUp;
                    }
                    else
                    {
                        return OrthogonalEnum.BottomRightUp;
                    }
                }
            }
            else if (x2x0 == 0 && y1y0 == 0)
            {
                // Second shape: point 2 shares point 0's X and point 1 shares its Y, which is the
                // unflipped GetOrthogonalPoints layout. Here the X result is tested with < 1, so a
                // zero result is grouped with negative ones.
                if (y2y0 < 0)
                {
                    if (x1x0 < 1)
                    {
                        return OrthogonalEnum.BottomLeft;
                    }
                    else
                    {
                        return OrthogonalEnum.BottomRight;
                    }
                }
                else
                {
                    if (x1x0 < 1)
                    {
                        return OrthogonalEnum.TopLeft;
                    }
                    else
                    {
                        return OrthogonalEnum.TopRight;
                    }
                }
            }

            // Any other arrangement, such as rotated points that share no axis with point 0,
            // returns None.
            return OrthogonalEnum.None;
        }

        /// <summary>
        /// Calculates the bounding rectangle given an array of rects
        /// </summary>
        /// <param name="pRects"></param>
        /// <returns></returns>
        public static RectangleF GetBounds(RectangleF[] pRects)
        {
            // A null array throws on Length; an empty array returns RectangleF.Empty.
            int tCount = pRects.Length;
            if (tCount == 0)
            {
                return RectangleF.Empty;
            }

            // The bounds are seeded from the first rectangle, so revisiting index 0 in the loop
            // changes nothing.
            float tLeftBound = pRects[0].Left;
            float tRightBound = pRects[0].Right;
            float tTopBound = pRects[0].Top;
            float tBottomBound = pRects[0].Bottom;
            
            for (int i = 0; i < tCount; i++)
            {
                 RectangleF tRect = pRects[i];
                 if(tRect.Left < tLeftBound)
                 {
                     tLeftBound = tRect.Left;
                 }
                 if (tRect.Right > tRightBound)
                 {
                     tRightBound = tRect.Right;
                 }
                 if (tRect.Top < tTopBound)
                 {
                     tTopBound = tRect.Top;
                 }
                 if (tRect.Bottom > tBottomBound)
                 {
                     tBottomBound = tRect.Bottom;
                 }
            }
            // Example: (0,0,2,2) and (5,-1,1,1) give left 0, top -1, right 6 and bottom 2, which
            // is (0, -1, 6, 3).
            return RectangleF.FromLTRB(tLeftBound, tTopBound, tRightBound, tBottomBound);
        }
        
        /// <summary>
        /// Calculates the biggest rectangle which will fit into the base rectangle
        /// </summary>
        /// <param name="pBounds"></param>
        /// <param name="pRectBase"></param>
        /// <returns></returns>
        public static RectangleF FitRectangleInRectangle(RectangleF pBounds, RectangleF pRectBase)
        {
            // A base with zero size has no aspect ratio, so pBounds is returned unchanged.
            if(pRectBase.Height == 0 || pRectBase.Width == 0)
                return pBounds;

            float tBoundsAspectRatio = pBounds.Width / pBounds.Height;
            float tBaseAspectRatio = pRectBase.Width / pRectBase.Height;
            float tFitRectScalar = 0;
            
            //Determine scale amount
            if(tBoundsAspectRatio < tBaseAspectRatio)
            {
                // When pBounds is relatively narrower than the base, its width limits the scale.
                tFitRectScalar = pBounds.Width / pRectBase.Width;
            }
            else
            {
                // Otherwise the height limits the scale. Example: bounds 100x50 (ratio 2) and base
                // 20x20 (ratio 1) give a scalar of 50/20 = 2.5 and a size of 50x50.
                tFitRectScalar = pBounds.Height / pRectBase.Height;
            }
            //Determine width and height
            float tNewHeight = pRectBase.Height * tFitRectScalar;
            float tNewWidth = pRectBase.Width * tFitRectScalar;
            
            // The scaled base is centred in pBounds, so the example above lands at X + 25. The
            // base's own location is ignored, and the result can be larger than the base.
            return new RectangleF(pBounds.X + (pBounds.Width - tNewWidth)/2, 
                pBounds.Y + (pBounds.Height - tNewHeight)/2, tNewWidth, tNewHeight);
        }

        /// <summary>
        /// Splits a rectangle into the indicated number of sub rectangles
        /// </summary>
        /// <param name="pRect"></param>
        /// <param name="pSplitCount"></param>
        /// <returns></returns>
        public static List<RectangleF> SplitRectangle(RectangleF pRect, int pSplitCount)
        {
            List<RectangleF> tRects = new List<RectangleF>();

            // The longer side is cut first: a wider-than-tall rectangle splits along X, and
            // anything else, including a square, splits along Y.
            if (pRect.Width > pRect.Height)
            {
                switch (pSplitCount)
                {
                    case 2:
                        float tXWidth = pRect.Width / 2.0f;
                        tRects.Add(new RectangleF(pRect.X, pRect.Y, tXWidth, pRect.Height));
                        tRects.Add(new RectangleF(pRect.X + tXWidth, pRect.Y, tXWidth, pRect.Height));
                        break;
                    case 3:
                        tXWidth = pRect.Width / 3.0f;
                        tRects.Add(new RectangleF(pRect.X, pRect.Y, tXWidth, pRect.Height));
                        tRects.Add(new RectangleF(pRect.X + tXWidth, pRect.Y, tXWidth, pRect.Height));
                        tRects.Add(new RectangleF(pRect.X + tXWidth * 2, pRect.Y, tXWidth, pRect.Height));
                        break;
                    case 5:
                        tXWidth = pRect.Width / 5.0f;
                        tRects.Add(new RectangleF(pRect.X, pRect.Y, tXWidth, pRect.Height));
                        tRects.Add(new RectangleF(pRect.X + tXWidth, pRect.Y, tXWidth, pRect.Height));
                        tRects.Add(new RectangleF(pRect.X + tXWidth * 2, pRect.Y, tXWidth, pRect.Height));
                        tRects.Add(new RectangleF(pRect.X + tXWidth * 3, pRect.Y, tXWidth, pRect.Height));
                        tRects.Add(new RectangleF(pRect.X + tXWidth * 4, pRect.Y, tXWidth, pRect.Height));
                        break;
                    case 4:
                    case 6:
                    case 10:
                    case 16:
                    case 20:
                    case 24:
                    case 64:
                        // These counts cut across the shorter side into two strips, then recurse
                        // with half the count, and each strip is split by its own shape. Example:
                        // 4 on 200x100 gives two 200x50 strips, each cut into two 100x50 pieces,
                        // with the lower-Y strip first.
                        float tYHeight = pRect.Height / 2.0f;
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y, pRect.Width, tYHeight), pSplitCount / 2));
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y + tYHeight, pRect.Width, tYHeight), pSplitCount / 2));
                        break;
                    case 8:
                    case 12:
                    case 32:
                        // For 8, 12 and 32 the first halving is along the longer side; each half
                        // is then split by its own shape.
                        tXWidth = pRect.Width / 2.0f;
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y, tXWidth, pRect.Height), pSplitCount / 2));
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X + tXWidth, pRect.Y, tXWidth, pRect.Height), pSplitCount / 2));
                        break;
                    case 9:
                        // 9 becomes three strips along the longer side, each split into 3.
                        tXWidth = pRect.Width / 3.0f;
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y, tXWidth, pRect.Height), 3));
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X + tXWidth, pRect.Y, tXWidth, pRect.Height), 3));
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X + tXWidth * 2, pRect.Y, tXWidth, pRect.Height), 3));
                        break;
                    case 15:
                        // 15 cuts the shorter side into thirds, then splits each strip into 5.
                        tYHeight = pRect.Height / 3.0f;
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y, pRect.Width, tYHeight), pSplitCount / 3));
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y + tYHeight, pRect.Width, tYHeight), pSplitCount / 3));
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y + tYHeight * 2, pRect.Width, tYHeight), pSplitCount / 3));
                        break;
                    default:
                        // Unlisted counts, including 0, 1, 7 and negatives, return null. Every
                        // count reached by recursion is itself listed, so AddRange never receives
                        // null.
                        return null;
                }
            }
            else
            {
                // This branch mirrors the one above with X and Y swapped.
                switch (pSplitCount)
                {
                    case 2:
                        float tYHeight = pRect.Height / 2.0f;
                        tRects.Add(new RectangleF(pRect.X, pRect.Y, pRect.Width, tYHeight));
                        tRects.Add(new RectangleF(pRect.X, pRect.Y + tYHeight, pRect.Width, tYHeight));
                        break;
                    case 3:
                        tYHeight = pRect.Height / 3.0f;
                        tRects.Add(new RectangleF(pRect.X, pRect.Y, pRect.Width, tYHeight));
                        tRects.Add(new RectangleF(pRect.X, pRect.Y + tYHeight, pRect.Width, tYHeight));
                        tRects.Add(new RectangleF(pRect.X, pRect.Y + tYHeight * 2, pRect.Width, tYHeight));
                        break;
                    case 5:
                        tYHeight = pRect.Height / 5.0f;
                        tRects.Add(new RectangleF(pRect.X, pRect.Y, pRect.Width, tYHeight));
                        tRects.Add(new RectangleF(pRect.X, pRect.Y + tYHeight, pRect.Width, tYHeight));
                        tRects.Add(new RectangleF(pRect.X, pRect.Y + tYHeight * 2, pRect.Width, tYHeight));
                        tRects.Add(new RectangleF(pRect.X, pRect.Y + tYHeight * 3, pRect.Width, tYHeight));
                        tRects.Add(new RectangleF(pRect.X, pRect.Y + tYHeight * 4, pRect.Width, tYHeight));
                        break;
                    case 4:
                    case 6:
                    case 10:
                    case 16:
                    case 20:
                    case 24:
                    case 64:
                        float tXWidth = pRect.Width / 2.0f;
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y, tXWidth, pRect.Height), pSplitCount / 2));
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X + tXWidth, pRect.Y, tXWidth, pRect.Height), pSplitCount / 2));
                        break;
                    case 8:
                    case 12:
                    case 32:
                        tYHeight = pRect.Height / 2.0f;
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y, pRect.Width, tYHeight), pSplitCount / 2));
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y + tYHeight, pRect.Width, tYHeight), pSplitCount / 2));
                        break;
                    case 9:
                        tYHeight = pRect.Height / 3.0f;
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y, pRect.Width, tYHeight), 3));
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y + tYHeight, pRect.Width, tYHeight), 3));
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y + tYHeight * 2, pRect.Width, tYHeight), 3));
                        break;
                    case 15:
                        tXWidth = pRect.Width / 3.0f;
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X, pRect.Y, tXWidth, pRect.Height), pSplitCount / 3));
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X + tXWidth, pRect.Y, tXWidth, pRect.Height), pSplitCount / 3));
                        tRects.AddRange(SplitRectangle(new RectangleF(pRect.X + tXWidth * 2, pRect.Y, tXWidth, pRect.Height), pSplitCount / 3));
                        break;
                    default:
                        return null;
                }
            }
            
            return tRects;
        }

        /// <summary>
        /// Splits a rectangle into a grid with the given width and height count
        /// pRotateBy rotates the rectangles, but not the result order
        /// </summary>
        /// <param name="pRect"></param>
        /// <param name="pWidthCount"></param>
        /// <param name="pHeightCount"></param>
        /// <param name="pRotateBy"></param>
        public static List<RectangleF> SplitRectangle(RectangleF pRect, int pWidthCount, int pHeightCount, int pRotateBy)
        {
            List<RectangleF> tRects = new List<RectangleF>();

            // Counts are clamped to 1 to 99, so zero or negative counts give one column or row
            // instead of dividing by zero.
            if (pWidthCount < 1) pWidthCount = 1;
            if (pWidthCount > 99) pWidthCount = 99;
            if (pHeightCount < 1) pHeightCount = 1;
            if (pHeightCount > 99) pHeightCount = 99;

            // Adding 360 before the modulo maps -90 to 270. Angles below -360 stay negative after
            // the modulo and fall to the default case.
            int tRot = (pRotateBy + 360) % 360;
            switch (tRot)
            {
                case 90:
                case 270:
                    // For quarter turns the counts swap roles: pHeightCount columns across the
                    // width and pWidthCount rows down the height, emitted row by row. Example: 3
                    // wide by 2 high on 60x40 at 90 gives six cells of 30 by about 13.33.
                    float tXWidth = pRect.Width / pHeightCount;
                    float tYHeight = pRect.Height / pWidthCount;
                    for (int x = 0; x < pWidthCount; ++x)
                    {
                        for (int y = 0; y < pHeightCount; ++y)
                            tRects.Add(new RectangleF(pRect.X + y * tXWidth, pRect.Y + x * tYHeight, tXWidth, tYHeight));
                    }
                    break;
                case 0:
                case 180:
                default:
                    // The unrotated layout is used for 0, 180 and any angle that is not a quarter
                    // turn: pWidthCount columns and pHeightCount rows, emitted row by row from the
                    // lowest Y.
                    tXWidth = pRect.Width / pWidthCount;
                    tYHeight = pRect.Height / pHeightCount;
                    for (int y = 0; y < pHeightCount; ++y)
                    {
                        for (int x = 0; x < pWidthCount; ++x)
                            tRects.Add(new RectangleF(pRect.X + x * tXWidth, pRect.Y + y * tYHeight, tXWidth, tYHeight));
                    }
                    break;
            }

            return tRects;
        }

        /// <summary>
        /// Returns an orthogonal set of three points representing the corners of the provided rect
        /// Pass in true to the pFlipL2U to have the points returned as L2U instead of normal
        /// </summary>
        /// <param name="pRect"></param>
        /// <returns></returns>
        internal static PointF[] GetOrthogonalPoints(RectangleF pRect, bool pFlipL2U)
        {
            // The flipped order starts at (X, Y + Height), then the origin, then (X + Width, Y +
            // Height), so point 1 shares point 0's X. The normal order has point 1 sharing point
            // 0's Y. These are the two shapes GetOrthogonalEnum tells apart.
            if(pFlipL2U)
            {
                return new PointF[]
                {
                    new PointF(pRect.X, pRect.Y+pRect.Height),
                    new PointF(pRect.X, pRect.Y),
                    new PointF(pRect.X+pRect.Width, pRect.Y + pRect.Height)
                };
            }
            return new PointF[]
            {
                new PointF(pRect.X, pRect.Y),
                new PointF(pRect.X+pRect.Width, pRect.Y),
                new PointF(pRect.X, pRect.Y+pRect.Height)
            };
        }

        /// <summary>
        /// Get the rectangle based on height and width switched
        /// </summary>
        /// <param name="pRect"></param>
        /// <returns></returns>
        internal static RectangleF GetOrthogonalRectFlippedWH(RectangleF pRect)
        {
            // Keeps the location and swaps only the size, so (5,5,10,20) becomes (5,5,20,10).
            RectangleF tReturn = pRect;
            tReturn.Width = pRect.Height;
            tReturn.Height = pRect.Width;
            return tReturn;
        }

        /// <summary>
        /// Get the orthogonal points based on a rotation passed in
        /// </summary>
        /// <param name="pRect"></param>
        /// <param name="pRotationDeg"></param>
        /// <returns></returns>
        internal static PointF[] GetOrthogonalPoints(RectangleF pRect, int pRotationDeg)
        {
            // p0 is the location, p1 is along +X, p2 is the opposite corner and p3 is along +Y, so
            // going p0, p1, p2, p3 walks the edges in turn.
            PointF p0 = pRect.Location;
            PointF p1 = new PointF(pRect.X + pRect.Width, pRect.Y);
            PointF p2 = new PointF(pRect.X + pRect.Width, pRect.Y + pRect.Height);
            PointF p3 = new PointF(pRect.X, pRect.Y + pRect.Height);

            // The remainder keeps its sign, so 450 gives 90 and -90 stays -90. Anything other than
            // 90, 180 or 270, including negatives and other angles, gets the p0, p1, p3 order.
            // Each case starts one corner further round and lists the start, the next corner and
            // the previous corner.
            int rotationDegree = pRotationDeg % 360;
            switch(rotationDegree)
            {
                case 90:
                    return new PointF[] { p1, p2, p0 };

                case 180:
                    return new PointF[] { p2, p3, p1 };

                case 270:
                    return new PointF[] { p3, p0, p2 };

                default:
                case 0:
                return new PointF[] { p0, p1, p3 };
            }
        }

        /// <summary>
        /// Scales the rectangle location and size by the supplied value
        /// </summary>
        /// <param name="pRect"></param>
        /// <param name="pScale"></param>
        /// <returns></returns>
        internal static RectangleF ScaleRectangle(RectangleF pRect, float pScale)
        {
            // Scales about the origin, so the location moves too: (10,10,5,5) scaled by 2 becomes
            // (20,20,10,10).
            return new RectangleF(pRect.X * pScale, pRect.Y * pScale, pRect.Width * pScale, pRect.Height * pScale);
        }

        /// <summary>
        /// Applies the same origin-based scaling to this instance, then Validate rebuilds mArray so
        /// that PDFArray matches the new size.
        /// </summary>
        internal void ScaleRectangleFThis(float pScale)
        {
            mRect.X = mRect.X * pScale;
            mRect.Y = mRect.Y * pScale;
            mRect.Width = mRect.Width * pScale;
            mRect.Height = mRect.Height * pScale;
            Validate();
        }

        #endregion
    }
}
