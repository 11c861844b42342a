using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics;
using DradeZa.Columns;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.OptionalContent;
using System.Xml;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.Annotations
{
    /// <summary>
    /// This is a base class.
    /// It will always reference an existing annotation.
    /// </summary>
    public partial class Annotation : DocObject, IPDFRichTextHost
    {
        /// <summary>
        /// Finds the points of the cloud for a rectangle.
        /// </summary>
        /// <param name="pRect">The rectangle.</param>
        /// <param name="pBorderEffectIntensity">The border effect value.</param>
        /// <param name="pInvert">Whether to invert the clouds.</param>
        /// <param name="pRadius">The radius of the circle that fits all the cloud points.</param>
        /// <param name="pRounded">Whether the cloud should have rounded corners.</param>
        /// <returns>The points of the cloud.</returns>
        internal BBPointF[] GetCloudyPoints(BBRectangleF pRect, float pBorderEffectIntensity, bool pInvert, out float pRadius, bool pRounded)
        {
            BBPointF[] points = new BBPointF[4];
            points[0] = new BBPointF(pRect.X, pRect.Y);
            points[1] = new BBPointF(pRect.X + pRect.Width, pRect.Y);
            points[2] = new BBPointF(pRect.X + pRect.Width, pRect.Y + pRect.Height);
            points[3] = new BBPointF(pRect.X, pRect.Y + pRect.Height);

            return GetCloudyPoints(points, pBorderEffectIntensity, pInvert, out pRadius, pRounded);
        }

        /// <summary>
        /// Finds the points of the cloud, given the rectangle points.
        /// </summary>
        /// <param name="pPoints">The points initializing the rectangle.</param>
        /// <param name="pBorderEffectIntensity">The border effect value.</param>
        /// <param name="pInvert">Whether to invert the clouds.</param>
        /// <param name="pRadius">The radius of the circle that fits all the cloud points.</param>
        /// <param name="pRounded">Whether the cloud should have rounded corners.</param>
        /// <returns>The points of the cloud.</returns>
        internal BBPointF[] GetCloudyPoints(BBPointF[] pPoints, float pBorderEffectIntensity, bool pInvert, out float pRadius, bool pRounded)
        {
            if (pBorderEffectIntensity < 0)
            {
                pBorderEffectIntensity = 0;
            }

            return CloudPoint.GetCloudyPoints(pPoints, pBorderEffectIntensity, pInvert, out pRadius, pRounded);
        }

        /// <summary>
        /// Builds the cloud, given the rectangle.
        /// </summary>
        /// <param name="pPCB">The PCB object.</param>
        /// <param name="pRect">The rectangle to use to generate cloud points.</param>
        /// <param name="pBorderWidth">The width that defines the border for the Annotation.</param>
        /// <param name="pBorderEffectIntensity">The border effect value.</param>
        /// <param name="pInvert">Whether to invert the clouds.</param>
        /// <param name="pInteriorColor">The color to fill the cloud.</param>
        /// <param name="pRounded">Whether the cloud should have rounded corners.</param>
        /// <param name="pHasFill">Whether the cloud should have a fill color.</param>
        internal static void BuildCloud(PDFContentBuilder pPCB, BBRectangleF pRect, float pBorderWidth, float pBorderEffectIntensity, bool pInvert, BBColor pInteriorColor, bool pRounded, bool pHasFill)
        {
            BBPointF[] points = new BBPointF[4];
            points[0] = new BBPointF(pRect.X, pRect.Y);
            points[1] = new BBPointF(pRect.X + pRect.Width, pRect.Y);
            points[2] = new BBPointF(pRect.X + pRect.Width, pRect.Y + pRect.Height);
            points[3] = new BBPointF(pRect.X, pRect.Y + pRect.Height);

            BuildCloud(pPCB, points, pBorderWidth, pBorderEffectIntensity, pInvert, pInteriorColor, pRounded, pHasFill);
        }

        /// <summary>
        /// Builds the cloud, given the rectangle.
        /// </summary>
        /// <param name="pGraphic">The APDFGraphics object.</param>
        /// <param name="pRect">The rectangle to use to generate cloud points.</param>
        /// <param name="pBorderWidth">The width that defines the border for the Annotation.</param>
        /// <param name="pBorderEffectIntensity">The border effect value.</param>
        /// <param name="pInvert">Whether to invert the clouds.</param>
        /// <param name="pColor">The border color.</param>
        /// <param name="pInteriorColor">The color to fill the cloud.</param>
        /// <param name="pRounded">Whether the cloud should have rounded corners.</param>
        /// <param name="pHasFill">Whether the cloud should have a fill color.</param>
        internal static void BuildCloud(APDFGraphics pGraphic, BBRectangleF pRect, float pBorderWidth, float pBorderEffectIntensity, bool pInvert, BBColor pColor, BBColor pInteriorColor, bool pRounded, bool pHasFill)
        {
            BBPointF[] points = new BBPointF[4];
            points[0] = new BBPointF(pRect.X, pRect.Y);
            points[1] = new BBPointF(pRect.X + pRect.Width, pRect.Y);
            points[2] = new BBPointF(pRect.X + pRect.Width, pRect.Y + pRect.Height);
            points[3] = new BBPointF(pRect.X, pRect.Y + pRect.Height);

            BuildCloud(pGraphic, points, pBorderWidth, pBorderEffectIntensity, pInvert, pColor, pInteriorColor, pRounded, pHasFill);
        }

        /// <summary>
        /// Gets the points, bounding box, and BBPath for the cloud.
        /// </summary>
        /// <param name="pPoints">The points initializing the rectangle.</param>
        /// <param name="pBorderEffectIntensity">The border effect value.</param>
        /// <param name="pInvert">Whether to invert the clouds.</param>
        /// <param name="pRounded">Whether the cloud should have rounded corners.</param>
        /// <param name="pRectangle">A bounding box.</param>
        /// <returns>The PDFContentBuilder path.</returns>
        internal PDFContentBuilder BuildCloud(BBPointF[] pPoints, float pBorderEffectIntensity, bool pInvert, bool pRounded, out BBRectangleF pRectangle)
        {
            PDFContentBuilder pPCB = new PDFContentBuilder();
            pRectangle = BBRectangleF.Empty;

            BBPointF[] cloudPoints = BuildCloudHelper(pPoints, pBorderEffectIntensity, pInvert, pRounded);

            if (cloudPoints != null && cloudPoints.Length > 0)
            {
                pPCB.SetLineJoin((int)PDFGraphicsTypes.PDFLineJoin.Round);

                pPCB.MoveTo(cloudPoints[0]);

                // The segment start at i is skipped because it coincides with the previous
                // segment's end, which is already the current point of the path.
                for (int i = 0; i < cloudPoints.Length; i += 4)
                {
                    // A cloud array whose length is not a multiple of 4 would index past the end
                    // on the last group.
                    pPCB.CurveTo(cloudPoints[i + 1], cloudPoints[i + 2], cloudPoints[i + 3]);
                }

                pRectangle = GraphicUtil.FindBoundingBoxPoints(cloudPoints);
            }

            return pPCB;
        }

        /// <summary>
        /// Builds the cloud, given the rectangle points.
        /// </summary>
        /// <param name="pPCB">The PCB object.</param>
        /// <param name="pPoints">The points initializing the rectangle.</param>
        /// <param name="pBorderWidth">The width that defines the border for the Annotation.</param>
        /// <param name="pBorderEffectIntensity">The border effect value.</param>
        /// <param name="pInvert">Whether to invert the clouds.</param>
        /// <param name="pInteriorColor">The color to fill the cloud.</param>
        /// <param name="pRounded">Whether the cloud should have rounded corners.</param>
        /// <param name="pHasFill">Whether the cloud should have a fill color.</param>
        internal static void BuildCloud(PDFContentBuilder pPCB, BBPointF[] pPoints, float pBorderWidth, float pBorderEffectIntensity, bool pInvert, BBColor pInteriorColor, bool pRounded, bool pHasFill)
        {
            BBPointF[] cloudPoints = BuildCloudHelper(pPoints, pBorderEffectIntensity, pInvert, pRounded);

            if (cloudPoints != null && cloudPoints.Length > 0)
            {
                pPCB.SetLineJoin((int)PDFGraphicsTypes.PDFLineJoin.Round);

                pPCB.MoveTo(cloudPoints[0]);

                for (int i = 0; i < cloudPoints.Length; i += 4)
                {
                    pPCB.CurveTo(cloudPoints[i + 1], cloudPoints[i + 2], cloudPoints[i + 3]);
                }

                // With no border width the outline is not stroked; the path is filled when a fill
                // is requested and is otherwise left unpainted.
                if (pBorderWidth == 0)
                {
                    if (pHasFill)
                    {
                        pPCB.Fill();
                    }
                }
                else
                {
                    if (pHasFill)
                    {
                        pPCB.FillStroke();
                    }
                    else
                    {
                        pPCB.Stroke();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the cloud, given the rectangle points.
        /// </summary>
        /// <param name="pGraphic">The APDFGraphics object.</param>
        /// <param name="pPoints">The points initializing the rectangle.</param>
        /// <param name="pBorderWidth">The width that defines the border for the Annotation.</param>
        /// <param name="pBorderEffectIntensity">The border effect value.</param>
        /// <param name="pInvert">Whether to invert the clouds.</param>
        /// <param name="pColor">The border color.</param>
        /// <param name="pInteriorColor">The color to fill the cloud.</param>
        /// <param name="pRounded">Whether the cloud should have rounded corners.</param>
        /// <param name="pHasFill">Whether the cloud should have a fill color.</param>
        internal static void BuildCloud(APDFGraphics pGraphic, BBPointF[] pPoints, float pBorderWidth, float pBorderEffectIntensity, bool pInvert, BBColor pColor, BBColor pInteriorColor, bool pRounded, bool pHasFill)
        {
            // Unlike the content builder overloads, this path does not check for null or empty
            // cloud points before drawing.
            BBPointF[] cloudPoints = BuildCloudHelper(pPoints, pBorderEffectIntensity, pInvert, pRounded);


            PDFGraphicsTypes.IPDFGraphicsPath path = pGraphic.CreateGraphicsPath();

            path.Reset();

            // Each group of four points is added as a whole Bezier segment, including its start
            // point, because the graphics path takes a complete segment per call.
            for (int i = 0; i < cloudPoints.Length; i += 4)
            {
                path.AddBezier(
                    cloudPoints[i],
                    cloudPoints[i + 1],
                    cloudPoints[i + 2],
                    cloudPoints[i + 3]
                    );
            }

            path.CloseFigure();

            if (pHasFill)
            {
                using (PDFGraphicsTypes.IPDFBrush brush = pGraphic.CreateBrush(pInteriorColor))
                {
                    pGraphic.FillPath(brush, path);
                }
            }

            if (pBorderWidth > 0)
            {
                PDFGraphicsTypes.IPDFPen cloudPen = pGraphic.CreatePen(pColor, pBorderWidth);
                // Bevel joins are used here, while the content builder version sets round joins.
                cloudPen.StrokeLineJoin = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFLineJoin.Bevel;

                pGraphic.DrawPath(cloudPen, path);
                cloudPen.Dispose();
            }
        }

        /// <summary>
        /// Finds all the cloud points for the given points.
        /// </summary>
        /// <param name="pPoints">The points to use for creating the cloud points.</param>
        /// <param name="pBorderEffectIntensity">The border effect value.</param>
        /// <param name="pInvert">Whether the cloud should be inverted.</param>
        /// <param name="pRounded">Whether the cloud should have rounded corners.</param>
        /// <returns>An array of points that represent the cloud points.</returns>
        internal static BBPointF[] BuildCloudHelper(BBPointF[] pPoints, float pBorderEffectIntensity, bool pInvert, bool pRounded)
        {
            float radius;
            BBPointF[] cloudPoints = CloudPoint.GetCloudyPoints(pPoints, pBorderEffectIntensity, pInvert, out radius, pRounded);

            List<BBPointF> curvePoints = new List<BBPointF>();
            if (cloudPoints != null)
            {
                BBPointF[] normalPoints = new BBPointF[cloudPoints.Length];
                for (int i = 0; i < cloudPoints.Length; i++)
                {
                    BBPointF currentPoint = cloudPoints[i % cloudPoints.Length];
                    BBPointF nextPoint = cloudPoints[(i + 1) % cloudPoints.Length];
                    float halfLength = GraphicUtil.LineLength(nextPoint, currentPoint) / 2;
                    BBPointF midPoint = GraphicUtil.MidPoint(currentPoint, nextPoint);
                    // u is the distance from the chord midpoint to the arc's center, from
                    // Pythagoras: with radius 5 and half chord 3, u = sqrt(25 - 9) = 4. Abs keeps
                    // the root real when the half chord exceeds the radius.
                    float u = (float)Math.Sqrt(Math.Abs((radius * radius) - (halfLength * halfLength)));
                    BBPointF normalPoint = GraphicUtil.GetNormalFromLine(midPoint, currentPoint, u);
                    if (pInvert)
                    {
                        // Reflecting the normal point through the midpoint flips the arc center to
                        // the other side of the chord, so the bulges point inward.
                        normalPoint.X = midPoint.X + (midPoint.X - normalPoint.X);
                        normalPoint.Y = midPoint.Y + (midPoint.Y - normalPoint.Y);
                    }
                    // Each normal is stored one slot ahead, so normalPoints[i] belongs to the edge
                    // ending at cloudPoints[i], and the edge starting there is read from index i +
                    // 1.
                    normalPoints[(i + 1) % cloudPoints.Length] = normalPoint;
                }
                if (pInvert)
                {
                    // In inverted mode the arcs are built in reverse point order, with the
                    // arguments to Arc swapped, so each arc still bends toward the reflected
                    // center.
                    for (int i = cloudPoints.Length - 1; i >= 0; i--)
                    {
                        BBPointF currentPoint = cloudPoints[i];
                        BBPointF nextPoint = normalPoints[(i + 1) % cloudPoints.Length];
                        BBPointF normalPoint = normalPoints[i];
                        curvePoints.AddRange(GraphicUtil.Arc(currentPoint, nextPoint, normalPoint, 0.37f));
                    }
                }
                else
                {
                    for (int i = 0; i < cloudPoints.Length; i++)
                    {
                        BBPointF currentPoint = cloudPoints[i];
                        BBPointF normalPoint = normalPoints[i];
                        BBPointF nextPoint = normalPoints[(i + 1) % cloudPoints.Length];
                        curvePoints.AddRange(GraphicUtil.Arc(currentPoint, normalPoint, nextPoint, 0.37f));
                    }
                }
            }
            // An empty array is returned when no cloud points are produced, and callers test for a
            // non-empty array before drawing.
            return curvePoints.ToArray();
        }

        #region Transform Rectangle

        /// <summary>
        /// Flips the rectangle, given the page's rotation.
        /// </summary>
        /// <param name="pRect">The rectangle to flip.</param>
        /// <returns>The rotated rectangle.</returns>
        public BBRectangleF RotateRectangle(BBRectangleF pRect)
        {
            // Only quarter turns of 90 or 270 swap width and height. A rotation of 450 reduces to
            // 90, but a negative value such as -90 gives -90 from the modulo and is left
            // unswapped.
            switch (m_oPage.Rotate%360)
            {
                case 90:
                case 270:
                    // Only the size is swapped; X and Y stay at the original corner.
                    return new BBRectangleF(pRect.X, pRect.Y, pRect.Height, pRect.Width);
            }
            return pRect;
        }

        /// <summary>
        /// Flips the rectangle, given a specified rotation.
        /// </summary>
        /// <param name="pRect">The rectangle to flip.</param>
        /// <param name="pRotation">The rotation of the page.</param>
        /// <returns>The rotated rectangle.</returns>
        public BBRectangleF RotateRectangle(BBRectangleF pRect, int pRotation)
        {
            switch (pRotation%360)
            {
                case 90:
                case 270:
                    return new BBRectangleF(pRect.X, pRect.Y, pRect.Height, pRect.Width);
            }
            return pRect;
        }



        #endregion

        /// <summary>
        /// Get the type.
        /// </summary>
        /// <returns>The type</returns>
        protected string GetTypeInternalNew()
        {
            return this.GetType().ToString();
        }

        /// <summary>
        /// Evaluates the type of the Annotation and exports it.
        /// </summary>
        /// <returns>The type.</returns>
        protected virtual string GetTypeInternalFallback()
        {
            return this.GetTypeInternalNew();
        }

        /// <summary>
        /// Gets the string representation of the columns values.
        /// </summary>
        /// <param name="pXmlTextWriter">XmlTextWriter object.</param>
        /// <param name="pGlobalIDs">The global ID list to use for this Annotation.</param>
        internal virtual void ExportComments(XmlWriter pXmlTextWriter, List<string> pGlobalIDs)
        {
            pXmlTextWriter.WriteElementString("Page", this.m_oPage.PageLabel(true));
            pXmlTextWriter.WriteElementString(Annotation.KEY_CONTENTS, this.m_sContents);
            pXmlTextWriter.WriteElementString("ModDate", new PDFDate(this.ModDate).XMLString);
            pXmlTextWriter.WriteElementString("Color", this.ColorToHex(this.m_oColor));
            pXmlTextWriter.WriteElementString(Annotation.KEY_TYPE, this.m_sSubType);
            pXmlTextWriter.WriteElementString("ID", this.m_sNameID);

            // When a subclass reports a different fallback type, both names are written so a
            // reader can use either. Otherwise only TypeInternal is written.
            var newType = this.GetTypeInternalNew();
            var fallbackType = this.GetTypeInternalFallback();
            if (fallbackType != newType)
            {
                pXmlTextWriter.WriteElementString("TypeInternalNew", newType);
                pXmlTextWriter.WriteElementString("TypeInternal", fallbackType);
            }
            else
            {
                pXmlTextWriter.WriteElementString("TypeInternal", newType);
            }

            // The raw export data is compressed and written as a hex string so it fits inside an
            // XML text element.
            pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(this.GetDataForExport()));

            pXmlTextWriter.WriteElementString("Index", this.GetIndex().ToString());

            BSIColumns columns = this.m_oDoc.DocCatalog.BSIColumns;

            if (columns != null)
            {
                int numCols = columns.Count;

                if (numCols > 0)
                {
                    // The Custom element is written whenever the document defines columns, even
                    // when this markup has no column data, in which case it is empty.
                    pXmlTextWriter.WriteStartElement("Custom");
                    List<string> colData = this.BSIColumnData;
                    if (colData != null)
                    {
                        // Only columns that have both a definition and a value are written; any
                        // extra entries on either side are dropped.
                        numCols = Math.Min(numCols, colData.Count);
                        for (int x = 0; x < numCols; x++)
                        {
                            // Column names become element names, so they are converted to valid
                            // XML names first.
                            pXmlTextWriter.WriteElementString(ConvertNameToXmlSafe(columns[x].Name), colData[x]);
                        }
                    }

                    pXmlTextWriter.WriteEndElement();
                }
            }

            ExportGlobalIDs(pGlobalIDs);
        }

        string ConvertNameToXmlSafe(string pName)
        {
            StringBuilder popBuf = new StringBuilder();
            foreach (var ch in pName)
            {
                switch (ch)
                {
                    case '_':
                    case '-':
                        popBuf.Append(ch);
                        break;

                    // Spaces map to underscores, so "Due Date" becomes "Due_Date". Other
                    // punctuation is removed.
                    case ' ':
                        popBuf.Append('_');
                        break;

                    default:
                        if (Char.IsLetterOrDigit(ch))
                        {
                            popBuf.Append(ch);
                        }
                        break;
                }
            }

            string result = popBuf.ToString();

            // A name made up only of characters that get dropped yields an empty result, so a
            // placeholder element name is used instead.
            if (result == null || result.Length == 0)
            {
                result = "MISSING";
            }
            else if (!Char.IsLetter(result[0]) || result.StartsWith("xml", StringComparison.OrdinalIgnoreCase))
            {
                // XML names must start with a letter, and names starting with "xml" in any case
                // are reserved. Prefixing "a" fixes both, so "1st" becomes "a1st" and "XmlData"
                // becomes "aXmlData".
                result = "a" + result;
            }

            return result;
        }

        /// <summary>
        /// Exports the global IDs to the GlobalIDs list.
        /// </summary>
        /// <param name="pGlobalIDs">The global ID list to use for this Annotation.</param>
        internal void ExportGlobalIDs(List<string> pGlobalIDs)
        {
            foreach (string key in m_oGlobalResIDTable.Keys)
            {
                string ID = m_oGlobalResIDTable[key];
                // IDs are added only when not already present, so sharing one list across many
                // markups collects each ID once.
                if (!pGlobalIDs.Contains(ID))
                {
                    pGlobalIDs.Add(ID);
                }
            }
        }

        /// <summary>
        /// Returns the hex value of the given color.
        /// </summary>
        /// <param name="pColor">The BBcolor.</param>
        /// <remarks>The string "Transparent" is returned if the given color is transparent.</remarks>
        /// <returns>The hex string.</returns>
        internal string ColorToHex(BBColor pColor)
        {
            if (IsColorTransparent(pColor))
            {
                return "Transparent";
            }
            else
            {
                // Only RGB is written, without alpha. For example R=255, G=0, B=16 gives
                // "#FF0010".
                string hex = BitConverter.ToString(new byte[3] { pColor.R, pColor.G, pColor.B }).Replace("-", "");
                return "#" + hex;
            }
        }

        /// <summary>
        /// Finds the minimum X and minimum Y value of the given Annotations and returns as a BBPointF.
        /// </summary>
        /// <param name="pAnnots">The Annotations to find the X,Y for.</param>
        /// <returns>The BBPointF.</returns>
        static public BBPointF FindMinimumPoint(List<Annotation> pAnnots)
        {
            if (pAnnots == null || pAnnots.Count == 0)
            {
                return BBPointF.Empty;
            }

            // The search starts from float.MaxValue, so the first rectangle always sets both
            // minimums.
            float minX = float.MaxValue;
            float minY = float.MaxValue;

            foreach (Annotation ann in pAnnots)
            {
                BBRectangleF r = ann.Rect;
                float x = r.Location.X;
                float y = r.Location.Y;

                if (x < minX)
                {
                    minX = x;
                }

                if (y < minY)
                {
                    minY = y;
                }
            }

            return new BBPointF(minX, minY);
        }

        /// <summary>
        /// Finds the center point for the given Annotation, if any.
        /// </summary>
        /// <param name="pAnn">The Annotation.</param>
        /// <returns>The center point, or empty if the Annotation has no Annotations.</returns>
        static public BBPointF FindCenterPoint(Annotation pAnn)
        {
            // The center is computed once and cached. An empty point means not yet computed, so a
            // real center at the origin would be recomputed on every call.
            if (pAnn.m_oCenterPoint == BBPointF.Empty)
            {
                // The bounding box covers the whole group, including group points, but excludes
                // callout points.
                BBRectangleF rectF = FindBoundingBoxControlPoints(pAnn.GetGroup(), true, false);

                if (rectF != BBRectangleF.Empty)
                {
                    pAnn.m_oCenterPoint = new BBPointF(rectF.X + rectF.Width / 2, rectF.Y + rectF.Height / 2);
                }
            }

            return pAnn.m_oCenterPoint;
        }

        /// <summary>
        /// Finds the BBRectangle using the invisible control points of each Annotation.
        /// This is meant for tools.
        /// </summary>
        /// <param name="pAnnots">A List of Annotations.</param>
        /// <returns>A BBRectangle.</returns>
        static public BBRectangleF FindBoundingBoxControlPoints(List<Annotation> pAnnots)
        {
            //when pIncludeGroupPoints is true means take into consideration the Group Points too.
            //When pIncludeCalloutPoints is true means take into consideration the greenboxes for a callout;
            return FindBoundingBoxControlPoints(pAnnots, false, true);
        }

        /// <summary>
        /// Finds the BBRectangle using the invisible control points of each Annotation.
        /// This is meant for tools.
        /// </summary>
        /// <param name="pAnnots">A List of Annotations.</param>
        /// <returns>A BBRectangle.</returns>
        static public BBRectangleF FindBoundingBoxControlPoints(IReadOnlyList<Annotation> pAnnots, bool pIncludeGroupPoints, bool pIncludeCalloutPoints)
        {
            // If the list is empty, the minimum and maximum values stay at their extremes, and the
            // result has MaxValue for its origin and an infinite width.
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            //loop to compute Point to determine bounding box combined with the minY, minX, maxY, maxX parameters.
            foreach (Annotation item in pAnnots)
            {
                var controlPointsList = new List<ControlPoint>(item.ControlPoints);
                if (pIncludeGroupPoints && item.ControlPointsGroup != null)
                {
                    controlPointsList.AddRange(item.ControlPointsGroup);
                }

				var annotFreeText = item as AnnotationFreeText;
				bool isCallout = annotFreeText != null && annotFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout;
				var annotFreeTextCallout = isCallout ? annotFreeText : null;

				if (controlPointsList != null && controlPointsList.Count > 0)
                {
                    foreach (ControlPoint curPoint in controlPointsList)
                    {
						// When callout points are excluded, the knee and start points of a
						// free-text callout are skipped, so the box covers only the text body.
						if (pIncludeCalloutPoints || annotFreeTextCallout == null || !annotFreeTextCallout.ControlPointsCalloutKnee.ContainsValue(curPoint) && !annotFreeTextCallout.ControlPointsCalloutStart.Contains(curPoint))
						{
                            // Rotation handles sit outside the shape, so they never widen the box.
                            if (curPoint.BallType != ControlPoint.TypeEnum.Rotation)
                            {
                                // Group points count only when asked for, even though they were
                                // added to the list earlier.
                                if (pIncludeGroupPoints || !curPoint.Group)
                                {
                                    BBPointF tempPointF = curPoint.PointF;
                                    minX = minX < tempPointF.X ? minX : tempPointF.X;
                                    minY = minY < tempPointF.Y ? minY : tempPointF.Y;
                                    maxX = maxX > tempPointF.X ? maxX : tempPointF.X;
                                    maxY = maxY > tempPointF.Y ? maxY : tempPointF.Y;
                                }
                            }
						}
                    }
                }
                else
                {
                    // With no control points, only the top-left location of the rectangle box is
                    // used, so that markup adds a single point with no size.
                    BBPointF tempPointF = item.m_rRectBox.Location;

                    minX = minX < tempPointF.X ? minX : tempPointF.X;
                    minY = minY < tempPointF.Y ? minY : tempPointF.Y;
                    maxX = maxX > tempPointF.X ? maxX : tempPointF.X;
                    maxY = maxY > tempPointF.Y ? maxY : tempPointF.Y;
                }
            }

            // Abs keeps width and height non-negative.
            return new BBRectangleF(minX, minY, Math.Abs(maxX - minX), Math.Abs(maxY - minY));
        }

        /// <summary>
        /// Finds the BBRectangle using the invisible control points of each Annotation.
        /// This is meant for tools.
        /// </summary>
        /// <param name="pAnnots">A List of Annotations.</param>
        /// <param name="useBAABB">Whether the group points count too; null leaves them out, as the one-argument form does.</param>
        /// <param name="pForResize">Whether the box is the tight one a resize works on: a free-text callout's knee and start points are left out.</param>
        /// <returns>A BBRectangle.</returns>
        static public BBRectangleF FindBoundingBoxControlPoints(IReadOnlyList<Annotation> pAnnots, bool? useBAABB, bool pForResize)
        {
            return FindBoundingBoxControlPoints(pAnnots, useBAABB ?? false, !pForResize);
        }

        /// <summary>
        /// Finds the BBRectangle using the invisible control points of the Annotation.
        /// This is meant for tools.
        /// </summary>
        /// <param name="pAnnot">The Annotation.</param>
        /// <returns>A BBRectangle.</returns>
        static public BBRectangleF FindBoundingBoxControlPoints(Annotation pAnnot, bool pIncludeGroupPoints)
        {
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            //loop to compute Point to determine bounding box combined with the minY, minX, maxY, maxX parameters.

            var controlPointsList = new List<ControlPoint>(pAnnot.ControlPoints.ToArray());
            if (pIncludeGroupPoints && pAnnot.ControlPointsGroup != null)
            {
                controlPointsList.AddRange(pAnnot.ControlPointsGroup.ToArray());
            }

            if (controlPointsList != null && controlPointsList.Count > 0)
            {
                foreach (ControlPoint curPoint in controlPointsList)
                {
                    if (curPoint.BallType != ControlPoint.TypeEnum.Rotation)
                    {
                        if (pIncludeGroupPoints || !curPoint.Group)
                        {
                            BBPointF tempPointF = curPoint.PointF;
                            minX = minX < tempPointF.X ? minX : tempPointF.X;
                            minY = minY < tempPointF.Y ? minY : tempPointF.Y;
                            maxX = maxX > tempPointF.X ? maxX : tempPointF.X;
                            maxY = maxY > tempPointF.Y ? maxY : tempPointF.Y;
                        }
                    }
                }
            }
            else
            {
                BBPointF tempPointF = pAnnot.m_rRectBox.Location;

                minX = minX < tempPointF.X ? minX : tempPointF.X;
                minY = minY < tempPointF.Y ? minY : tempPointF.Y;
                maxX = maxX > tempPointF.X ? maxX : tempPointF.X;
                maxY = maxY > tempPointF.Y ? maxY : tempPointF.Y;
            }

            return new BBRectangleF(minX, minY, Math.Abs(maxX - minX), Math.Abs(maxY - minY));
        }

        /// <summary>
        /// Finds the BBRectangle holding the rectangles (Rect) of the Annotations: unlike the
        /// control points, these hold the whole drawn appearance.
        /// </summary>
        /// <param name="pAnnots">A List of Annotations.</param>
        /// <returns>A BBRectangle, empty for an empty list.</returns>
        static public BBRectangleF FindBoundingBox(IReadOnlyList<Annotation> pAnnots)
        {
            BBRectangleF bounds = BBRectangleF.Empty;
            for (int i = 0; i < pAnnots.Count; i++)
            {
                bounds = i == 0 ? pAnnots[i].Rect : BBRectangleF.Union(bounds, pAnnots[i].Rect);
            }

            return bounds;
        }


        /// <summary>
        /// Common delete tasks for all Annotations.
        /// </summary>
        internal virtual void DeleteBefore()
        {
        }

        /// <summary>
        /// Delete this Annotation.
        /// </summary>
        internal void Delete()
        {
            Delete(false);
        }

        /// <summary>
        /// Delete this Annotation.
        /// </summary>
        /// <param name="pWillReAdd">Whether the Annotation is going be saved with a different object figure than the original annotation.</param>
        internal virtual void Delete(bool pWillReAdd)
        {
            if (this.FontResourceReference != null)
            {
                this.FontResourceReference.RemoveDependancy(this);
            }

            // The appearance entry is removed from the lookup before the object itself is deleted,
            // while the dictionary is still readable.
            this.m_oDoc.DeleteTreeLookup(this.m_oDict[KEY_AP]);

            if (this.PDFXRefPtr != null)
            {
                this.m_oDoc.Delete(this.PDFXRefPtr);
            }
        }

        /// <summary>
        /// Common delete tasks for all Annotations.
        /// </summary>
        /// <param name="pWillReAdd">Whether the Annotation is going be saved with a different object figure than the original annotation.</param>
        internal virtual void DeletePostProcess(bool pWillReAdd)
        {
        }

        /// <summary>
        /// Gets the index number this Annotation has in its PDFPage host.
        /// </summary>
        /// <returns></returns>
        public int GetIndex()
        {
            return m_oPage.Annotations.GetIndex(this);
        }

        /// <summary>
        /// Called when the Annotation is pulled off the stack and is ready to have its
        /// dependant resources released. Subclasses should still perform any release
        /// logic they need and then call their inherited method.
        /// </summary>
        internal virtual void ProcessReleaseResources()
        {
            ControlPointDataRelease();
            ReleaseAppearanceStreamManager();
        }

        /// <summary>
        /// The Annotation has been pushed back on the Annotations stack and
        /// may have dependant resources back online. Subclasses should still perform any the
        /// reconstruction logic they need and then call their inherited method.
        /// </summary>
        internal virtual void ProcessLoadResources()
        {
            RebuildAppearanceStreamManager();
        }



        /// <summary>
        /// Get the Optional Content Group.
        /// </summary>
        /// <returns>The IOCGroup.</returns>
        public IOCGroup GetOptionalContentGroup()
        {
            return m_oIOCGroup;
        }

        public void SetOptionalContentGroupName(string pLayerName)
        {
            PDFTextString pTextString = (pLayerName != null) ? new PDFTextString(pLayerName) : null;

            this.SetOptionalContentGroupName(pTextString);
        }

        /// <summary>
        /// Set the Optional Content group.
        /// </summary>
        /// <param name="pTextString">The PDFTextString used to name an IOCGroup.</param>
        internal void SetOptionalContentGroupName(PDFTextString pTextString)
        {
            if (pTextString != null)
            {
                // With permission to modify the document, the layer is created if it is missing.
                // With comment-only permission, a markup can join only an existing layer, and
                // nothing happens if that layer is not found.
                if (m_oDoc.DocSecurityFlags.GetFlagModifyDoc(false, true, false))
                {
                    var oc = m_oDoc.DocCatalog.CreateOCProperties();
                    var ocGroup = oc.CreateOCGroup(pTextString.Value, true, true, false, true);

                    if (ocGroup != null)
                    {
                        // This updates the dictionary entry and the cached group, and raises
                        // change events.
                        this.SetOptionalContentGroup(ocGroup);
                    }
                }
                else if (m_oDoc.DocSecurityFlags.GetFlagCommenting(false) && (m_oDoc.DocCatalog.OCProperties != null))
                {
                    var ocGroup = m_oDoc.DocCatalog.OCProperties.LookupOCGroup(pTextString.Value);
                    if (ocGroup != null)
                    {
                        this.SetOptionalContentGroup(ocGroup);
                    }
                }
            }
            else
            {
                // A null name clears the layer. The cached group is reset only when an entry was
                // present.
                if (m_oDict.ContainsKey(KEY_OC))
                {
                    m_oDict.Remove(KEY_OC);
                    this.SetOptionalContentGroup(null);
                }
            }
        }

        /// <summary>
        /// Set the Optional Content group.
        /// </summary>
        /// <param name="pOCGroup">The IOCGroup.</param>
        public void SetOptionalContentGroup(IOCGroup pOCGroup)
        {
            // This check must be done in the Annotation base class.
            if (m_oIOCGroup == pOCGroup)
            {
                return;
            }

            // Create our new XRefPtr for the specified IOCGroup
            PDFXRefPtr pNew = null;
            if (pOCGroup != null)
            {
                if (pOCGroup is OCGroup)
                {
                    var oc = pOCGroup as OCGroup;
                    pNew = oc.Dict.PDFXRefPtr;
                }
                else if (pOCGroup is OCMembership)
                {
                    var oc = pOCGroup as OCMembership;
                    pNew = oc.Dict.PDFXRefPtr;
                }
            }

            // Create the XRefPtr of the previously selected IOCGroup
            PDFXRefPtr pOld = null;
            if (m_oIOCGroup != null)
            {
                if (m_oIOCGroup is OCGroup)
                {
                    var oc = m_oIOCGroup as OCGroup;
                    pOld = oc.Dict.PDFXRefPtr;
                }
                else if (m_oIOCGroup is OCMembership)
                {
                    var oc = m_oIOCGroup as OCMembership;
                    pOld = oc.Dict.PDFXRefPtr;
                }
            }

            // make sure we actually have something to update
            if (pNew == pOld)
            {
                return;
            }
            bool isAdded = this.AnnotationAdded;
            //store this on the objected... we only kick off the event if we are not inside of an update 
            //transaction. Otherwise we kick off the event at the end, and only once.
            try
            {
                // Events are raised only for markups already added to a page and outside an update
                // section. Inside an open section, the caller is expected to raise a single
                // notification when the section ends.
                if (m_iUpdateSectionCount == 0 && isAdded)
                {
                    m_oDoc.Documents.DoAnnotationBeforeUpdate(this);

                    //Call this to check if the annotation is cloned.
                    m_oDoc.Edit(this.PDFXRefPtr);
                }

                //Useful to update the OC .
                m_oIOCGroup = pOCGroup;

                //actually update the annotation
                if (pNew != null)
                {
                    // The reference is cloned so the dictionary does not share the object held by
                    // the group.
                    m_oDict[KEY_OC] = pNew.Clone();
                }
                else
                {
                    m_oDict.Remove(KEY_OC);
                }

                // Current On state of the IOCGroup
                OCChangedModeEnum ocState = (pOCGroup != null && pOCGroup.On) ?
                    OCChangedModeEnum.OCGroup : OCChangedModeEnum.OCCollection;

                // Alert the Doc
                m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, ocState);
            }
            finally
            {
                //send the update event in the case that we are not within an update event
                if (m_iUpdateSectionCount == 0 && isAdded)
                {
                    NotifyAnnotationChanged();
                    //since we were immediately told about it we must also immediately inform that we are done with the update.
                    m_oDoc.Documents.DoAnnotationUpdateTransactionEnd(this);
                }
            }

        }
    }
}
