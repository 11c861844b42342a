using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Xml;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.Annotations
{
	#region Annotation

	/// <summary>
	/// Creates the base representation of a PDF annotation.
	/// </summary>
	public partial class Annotation : DocObject
	{
		#region Enumerations

		/// <summary>
		/// Defines flags for an annotation
		/// NOTE: This enumeration must be in sync with the document
		/// IOpenAnnotationFlag.
		/// </summary>
		[Flags]
		public enum AnnotFlags : short
		{
			/// <summary>
			/// The annotation is invisible. (1)
			/// </summary>
			Invisible = 1,

			/// <summary>
			/// The annotation is hidden. (2)
			/// </summary>
			Hidden = 2,

			/// <summary>
			/// The annotation should print. (4)
			/// </summary>
			Print = 4,

			/// <summary>
			/// The annotation will not scale. (8)
			/// </summary>
			NoZoom = 8,

			/// <summary>
			/// The annotation doesn't rotate. (16)
			/// </summary>
			NoRotate = 16,

			/// <summary>
			/// The annotation won't show. (32)
			/// </summary>
			NoView = 32,

			/// <summary>
			/// The annotation is read-only. (64)
			/// </summary>
			ReadOnly = 64,

			/// <summary>
			/// The annotation is locked. (128).
			/// </summary>
			Locked = 128,

			/// <summary>
			/// The annotation will become invisible based on the state of the document. (256)
			/// </summary>
			ToggleNoView = 256
		}

		/// <summary>
		/// Defines state for the annotation.
		/// </summary>
		public enum AnnotationStateEnu : byte
		{
			/// <summary>
			/// Normal
			/// </summary>
			Normal = 0,

			/// <summary>
			/// Down
			/// </summary>
			Down = 1,

			/// <summary>
			/// Rollover
			/// </summary>
			Rollover = 2
		}

		/// <summary>
		/// Defines activation state for the annotation.
		/// </summary>
		public enum ActivationStateEnu : byte
		{
			/// <summary>
			/// None
			/// </summary>
			None = 0,

			/// <summary>
			/// Selected
			/// </summary>
			Activated = 1,

			/// <summary>
			/// Focused: editing mode
			/// </summary>
			Focused = 2
		}

		[Flags]
		protected enum AnnotationInternalFlags : short
		{
			/// <summary>
			/// To know when a batch update is taking place
			/// </summary>
			BatchUpdating = 1,

			/// <summary>
			/// Testing to see if the annotation has been added to the document or is still floating.
			/// </summary>
			AnnotationAdded = 2,

			/// <summary>
			/// Needed for sorting the annotations and updating the annotation list with the correct order.
			/// The performance gain is needed.
			/// </summary>
			Filtered = 4,

			/// <summary>
			/// To know when in editing state
			/// </summary>
			Editing = 8,

			/// <summary>
			/// To know when annotation is moving
			/// </summary>
			Moving = 16,

			/// <summary>
			/// To know when the vector point were already loaded
			/// </summary>
			VectorLoaded = 32,

			/// <summary>
			/// To execute the update
			/// </summary>
			ExecuteAnnotationUpdate = 64,

			/// <summary>
			/// To know if an annotation is not in display state
			/// </summary>
			Editable = 128,

			/// <summary>
			/// Contents is the internet URL 
			/// </summary>
			ContentsIsHyperlink = 256,

			/// <summary>
			/// To know if a hyperlink has been checked
			/// </summary>
			HyperlinkChecked = 512,

			/// <summary>
			/// No rolling over effect
			/// </summary>
			NoDrawRolling = 1024, 

			/// <summary>
			/// No Draw Down.
			/// </summary>
			NoDrawDown = 2048
		}

		/// <summary>
		/// Defines the dash style types
		/// </summary>
		public enum DashStyleEnu : byte
		{
			/// <summary>
			/// None
			/// </summary>
			None = 0,

			/// <summary>
			/// Dash Style One
			/// </summary>
			Dashed1 = 1,

			/// <summary>
			/// Dash Style Two
			/// </summary>
			Dashed2 = 2,

			/// <summary>
			/// Dash Style Three
			/// </summary>
			Dashed3 = 3,

			/// <summary>
			/// Dash Style Four
			/// </summary>
			Dashed4 = 4,

			/// <summary>
			/// Dash Style Five
			/// </summary>
			Dashed5 = 5,

			/// <summary>
			/// Dash Style Six
			/// </summary>
			Dashed6 = 6
		}

		/// <summary>
		/// Defines the justification enumeration for text.
		/// </summary>
		public enum JustificationEnu : byte
		{
			/// <summary>
			/// Left
			/// </summary>
			Left = 0,
			/// <summary>
			/// Center
			/// </summary>
			Center = 1,
			/// <summary>
			/// Right
			/// </summary>
			Right = 2
		}

		/// <summary>
		/// Defines border effect.
		/// </summary>
		public enum BorderEffectEnum : byte
		{
			/// <summary>
			/// None
			/// </summary>
			None = 0,

			/// <summary>
			/// Cloudy
			/// </summary>
			Cloudy = 1
		}

		/// <summary>
		/// Defines border style.
		/// </summary>
		public enum BorderStyleEnu : byte
		{
			/// <summary>
			/// Solid
			/// </summary>
			Solid = 0,

			/// <summary>
			/// Dashed
			/// </summary>
			Dashed = 1,

			/// <summary>
			/// Beveled
			/// </summary>
			Beveled = 2,

			/// <summary>
			/// Inset
			/// </summary>
			Inset = 3,

			/// <summary>
			/// Underline
			/// </summary>
			Underline = 4
		}

		/// <summary>
		/// Defines border mode.
		/// </summary>
		protected enum BorderModeEnu : byte
		{
			/// <summary>
			/// BS
			/// </summary>
			BS = 0,

			/// <summary>
			/// Border
			/// </summary>
			Border = 1,

			/// <summary>
			/// None
			/// </summary>
			None = 2
		}

		/// <summary>
		/// Defines line end style.
		/// </summary>
		public enum LineEndEnum : byte
		{
			/// <summary>
			/// Square
			/// </summary>
			Square = 0,

			/// <summary>
			/// Circle
			/// </summary>
			Circle = 1,

			/// <summary>
			/// Diamond
			/// </summary>
			Diamond = 2,

			/// <summary>
			/// Open Arrow
			/// </summary>
			OpenArrow = 3,

			/// <summary>
			/// Closed Arrow
			/// </summary>
			ClosedArrow = 4,

			/// <summary>
			/// None or no style for line end.
			/// </summary>
			None = 5,

			/// <summary>
			/// Butt
			/// </summary>
			Butt = 6,

			/// <summary>
			/// ROpenArrow
			/// </summary>
			ROpenArrow = 7,

			/// <summary>
			/// RClosedArrow
			/// </summary>
			RClosedArrow = 8,

			/// <summary>
			/// Slash
			/// </summary>
			Slash = 9
		}

		#endregion

		#region METHODS

		#region PUBLIC

		/// <summary>
		/// Generates the contents for this cloud markup
		/// </summary>
		/// <param name="pPoints"></param>
		/// <param name="pCloudRad"></param>
		/// <param name="pOutside"></param>
		/// <param name="pCreateRelativeToSize"></param>
		/// <param name="rBB"></param>
		/// <returns></returns>
		internal PDFContentBuilder GenerateCloudyBorderContent(PointF[] pPoints, float pCloudRad, bool pOutside, bool pCreateRelativeToSize, out RectangleF rBB)
		{
			PDFContentBuilder p = new PDFContentBuilder();
			// Stays empty when no cloud points are produced, and the builder is then returned
			// without any path.
			rBB = RectangleF.Empty;

			PointF[] p2 = GetCloudyPoints(pPoints, pCloudRad, pOutside, pCreateRelativeToSize);

			if (p2 != null && p2.Length > 0)
			{
				// Join style 1 is a round join, which smooths the cusps where neighbouring bulges
				// meet.
				p.SetLineJoin(1);

				p.MoveTo(p2[0]);
				// Points come in groups of four: a start point then three control and end points.
				// Only the first start is moved to, because each curve ends where the next one
				// starts.
				for (int i = 0; i < p2.Length; i += 4)
				{
					p.CurveTo(p2[i + 1], p2[i + 2], p2[i + 3]);
				}
				// The box covers the Bezier control points, so it can be slightly larger than the
				// drawn curve.
				rBB = GraphicUtil.FindBoundingBoxPoints(p2);

			}

			return p;

		}

		/// <summary>
		/// Draws a cloudy shape around a shape outline.
		/// </summary>
		/// <param name="pCB"></param>
		/// <param name="pPoints"></param>
		/// <param name="pCloudRad"></param>
		/// <param name="pOutside"></param>
		/// <param name="pColor"></param>
		internal void DrawCloudyShape(PDFContentBuilder pCB, PointF[] pPoints, float pCloudRad, bool pOutside, Color pColor, bool pStroke, bool pFill)
		{
			// pStroke is passed as the create-relative-to-size flag, so stroked and unstroked
			// calls can produce different cloud sizes.
			PointF[] p2 = GetCloudyPoints(pPoints, pCloudRad, pOutside, pStroke);

			if (p2 != null && p2.Length > 0)
			{
				pCB.SetLineJoin(1);

				pCB.MoveTo(p2[0]);
				for (int i = 0; i < p2.Length; i += 4)
				{
					pCB.CurveTo(p2[i + 1], p2[i + 2], p2[i + 3]);
				}

				// With zero border width nothing is stroked, and an unfilled shape leaves the path
				// open without painting it.
				if (m_fBorderWidth == 0)
				{
					if (pFill)
						pCB.Fill();
				}
				else
				{
					if (pFill)
						pCB.FillStroke();
					else
						pCB.Stroke();
				}
			}
		}

		internal void DrawCloudyShape(APDFGraphics oGraphics, PointF[] pPoints, float pCloudRad, bool pOutside, Color pStrokeColor, Color pFillColor, bool pStroke, bool pFill)
		{
			PointF[] p2 = GetCloudyPoints(pPoints, pCloudRad, pOutside, pStroke);
			IPDFGraphicsPath ipGP = oGraphics.CreateGraphicsPath();

			ipGP.Reset();
			// There is no null or empty check here, unlike the builder overload; an empty point
			// list gives an empty path.
			for (int i = 0; i < p2.Length; i += 4)
			{
				ipGP.AddBezier(p2[i], p2[i + 1], p2[i + 2], p2[i + 3]);
			}

			ipGP.CloseFigure();

			if (pFill)
			{
				using (var ipBrush = oGraphics.CreateBrush(pFillColor))
				{
					oGraphics.FillPath(ipBrush, ipGP);
				}
			}

			// Fill is painted before the stroke so the border stays on top of the fill.
			if (m_fBorderWidth > 0)
			{
				using (var ipPen = oGraphics.CreatePen(pStrokeColor, m_fBorderWidth))
				{
					ipPen.StrokeLineJoin = PDFLineJoin.Bevel;
					oGraphics.DrawPath(ipPen, ipGP);
				}
			}
		}

		internal PointF[] GetCloudyPoints(PointF[] pPoints, float pCloudRad, bool pOutside, bool pCreateRelativeToSize)
		{
			float CloudRad;
			// CloudRad receives the radius actually used, which can differ from pCloudRad when the
			// cloud is sized relative to the shape.
			PointF[] p2 = CloudPoint.GetCloudyPoints(pPoints, pCloudRad, pOutside, out CloudRad, pCreateRelativeToSize);
			List<PointF> drawingPoints = new List<PointF>();

			if (p2 != null)
			{
				PointF[] pCloud = new PointF[p2.Length];
				for (int i = 0; i < p2.Length; i++)
				{
					PointF p = p2[i % p2.Length];
					PointF p3 = p2[(i + 1) % p2.Length];

					float len = GraphicUtil.LineLength(p3, p);
					float len2 = len / 2;

					PointF pMid = GraphicUtil.MidPoint(p, p3);
					// dist is the distance from the chord midpoint to the arc centre; Abs keeps
					// Sqrt real when the chord is longer than the radius, e.g. radius 5 and chord
					// 8 give half 4 and dist 3.
					float dist = (float)Math.Sqrt(Math.Abs((CloudRad * CloudRad) - (len2 * len2)));

					PointF pCaPos = GraphicUtil.GetNormalFromLine(pMid, p, dist);

					if (pOutside)
					{
						// Reflects the centre through the chord midpoint so the bulge faces away
						// from the shape instead of into it.
						pCaPos.X = pMid.X + (pMid.X - pCaPos.X);
						pCaPos.Y = pMid.Y + (pMid.Y - pCaPos.Y);
					}
					// The centre found for chord i..i+1 is stored at index i+1, so each pCloud
					// entry belongs to the segment ending at that vertex.
					pCloud[(i + 1) % p2.Length] = pCaPos;
				}

				if (pOutside)
				{
					// The outside arcs are built in reverse vertex order, and the start, end and
					// mid roles are swapped from the inside case, so that the bulges come out on
					// the other side of the outline.
					for (int i = p2.Length - 1; i >= 0; i--)
					{
						PointF pStart = p2[i];
						PointF pEnd = pCloud[(i + 1) % p2.Length];
						PointF pMid = pCloud[i];
						// Each Arc call adds Bezier segments of four points each; callers step
						// through the result in fours and assume its length is a multiple of four.
						drawingPoints.AddRange(GraphicUtil.Arc(pStart, pEnd, pMid, 0.37f));
					}
				}
				else
				{
					for (int i = 0; i < p2.Length; i++)
					{
						PointF pStart = p2[i];
						PointF pEnd = pCloud[i];
						PointF pMid = pCloud[(i + 1) % p2.Length];
						drawingPoints.AddRange(GraphicUtil.Arc(pStart, pEnd, pMid, 0.37f));
					}
				}
			}

			// When CloudPoint returns null this is an empty array, never null, so callers only
			// need to check the length.
			return drawingPoints.ToArray();
		}

		/// <summary>
		/// Simple swapping points.
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		protected void SwapPoints(ref PointF p1, ref PointF p2)
		{
			PointF t = p1; p1 = p2; p2 = t;
		}

		/// <summary>
		/// Rotates the rectangle depending the document's total Page rotation
		/// </summary>
		/// <param name="pRect"></param>
		/// <returns></returns>
		public RectangleF RotateRectangle(RectangleF pRect)
		{
			// A quarter turn swaps width and height while the location stays the same; 450 degrees
			// is treated like 90, but negative angles fall through unchanged.
			switch (m_oPage.Rotate % 360)
			{
				case 90:
				case 270:
					return new RectangleF(pRect.X, pRect.Y, pRect.Height, pRect.Width);
			}

			return pRect;
		}

		public RectangleF RotateRectangle(RectangleF pRect, int pRotation)
		{
			switch (pRotation % 360)
			{
				case 90:
				case 270:
					return new RectangleF(pRect.X, pRect.Y, pRect.Height, pRect.Width);
			}

			return pRect;
		}

		protected string GetTypeInternalNew()
		{
			return this.GetType().ToString();
		}

		protected virtual string GetTypeInternalFallback()
		{
			return GetTypeInternalNew();
		}

		/// <summary>
		/// Exports the comment information as XML.
		/// </summary>
		/// <param name="pXmlTextWriter"></param>
		/// <param name="pGlobalIDs"></param>
		internal virtual void ExportComments(XmlTextWriter pXmlTextWriter, List<string> pGlobalIDs)
		{
			pXmlTextWriter.WriteElementString("Page", m_oPage.PageLabel(true));
			pXmlTextWriter.WriteElementString(KEY_CONTENTS, m_sContents);
			pXmlTextWriter.WriteElementString("ModDate", new PDFDate(ModDate).XMLString);
			pXmlTextWriter.WriteElementString("Color", ConvertColorstoXMLString(m_oColor));

			pXmlTextWriter.WriteElementString(KEY_TYPE, m_sSubType);
			pXmlTextWriter.WriteElementString("ID", m_sNameID);

			// Both type names are written only when a subclass reports a different fallback name,
			// so older readers that use TypeInternal still find a name they know.
			var internalNew = GetTypeInternalNew();
			var internalOld = GetTypeInternalFallback();
			if (internalOld != internalNew)
			{
				pXmlTextWriter.WriteElementString("TypeInternalNew", internalNew);
				pXmlTextWriter.WriteElementString("TypeInternal", internalOld);
			}
			else
			{
				pXmlTextWriter.WriteElementString("TypeInternal", internalNew);
			}

			// The raw annotation data is zipped and hex-encoded so it can sit inside an XML
			// element as plain text.
			pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(GetDataForExport()));
			pXmlTextWriter.WriteElementString("Index", GetIndex().ToString());

			var BSIColumns = m_oDoc.DocCatalog.BSIColumns;

			if (BSIColumns != null)
			{
				int totalNumCols = BSIColumns.Count;

				if (totalNumCols > 0)
				{
					pXmlTextWriter.WriteStartElement("Custom");

					var oColData = this.BSIColumnData;
					if (oColData != null)
					{
						// BSI columns could be updated after the initial commenting was loaded
						totalNumCols = Math.Min(totalNumCols, oColData.Count);
						for (int i = 0; i < totalNumCols; i++)
						{
							var sKey = BSIColumns[i].Name;
							// Column names are free text, so each one is turned into a valid XML
							// element name first.
							pXmlTextWriter.WriteElementString(MakeValidXmlTagName(sKey), oColData[i]);
						}
					}

					pXmlTextWriter.WriteEndElement();
				}
			}

			ExportGlobalIDs(pGlobalIDs);
		}

		private string MakeValidXmlTagName(string s)
		{
			var result = new StringBuilder();
			foreach (var c in s)
			{
				switch (c)
				{
					// Spaces become underscores, and every other character that is not a letter,
					// digit, underscore or hyphen is dropped, e.g. "Due date!" becomes "Due_date".
					case ' ':
						result.Append('_');
						break;

					case '_':
					case '-':
						result.Append(c);
						break;

					default:
						if (char.IsLetterOrDigit(c))
							result.Append(c);
						break;
				}
			}

			var str = result.ToString();

			// If every character was dropped, a fixed placeholder name is used so the element can
			// still be written.
			if (str == null || str.Length == 0)
				return "MISSING";

			char firstChar = str[0];		
			if (!char.IsLetter(firstChar) || str.StartsWith("xml", StringComparison.OrdinalIgnoreCase))
			{
				// Name must start with a letter and not with "xml"
				str = "a" + str;
			}

			return str;
		}

		/// <summary>
		/// Exports global IDs. These are used for appearance streams. 
		/// </summary>
		/// <param name="pGlobalIDs"></param>
		internal void ExportGlobalIDs(List<string> pGlobalIDs)
		{
			foreach (string globalID in m_oGlobalResIDTable.Keys)
			{
				string internalVal = m_oGlobalResIDTable[globalID];
				// Only the table values are collected, and pGlobalIDs is shared across
				// annotations, so the check stops duplicates from building up over the whole
				// export.
				if (!pGlobalIDs.Contains(internalVal))
				{
					pGlobalIDs.Add(internalVal);
				}
			}
		}

		/// <summary>
		/// Converts a color to a string
		/// </summary>
		/// <param name="pColor"></param>
		/// <returns></returns>
		internal string ConvertColorstoXMLString(Color pColor)
		{
			if (IsColorTransparent(pColor))
				return "Transparent";

			// Gives six uppercase hex digits, e.g. R=255, G=128, B=0 gives "#FF8000"; alpha is
			// left out.
			string xmlColor = BitConverter.ToString(new Byte[] { pColor.R, pColor.G, pColor.B }).Replace("-", "");

			return ("#" + xmlColor);
		}

		/// <summary>
		/// Gets the minimum point of all the annotations passed in. (left upper)
		/// </summary>
		/// <param name="pAnnots"></param>
		/// <returns></returns>
		public static System.Drawing.PointF FindMinimumPoint(List<Annotation> pAnnots)
		{
			// A null or empty list gives (0,0) rather than the MaxValue sentinels.
			if (pAnnots == null || pAnnots.Count == 0)
				return PointF.Empty;

			float minX = float.MaxValue, minY = float.MaxValue;

			foreach (Annotation annot in pAnnots)
			{
				RectangleF rAnnotRect = annot.Rect;
				float fX = rAnnotRect.Location.X;
				float fY = rAnnotRect.Location.Y;

				if (fX < minX) minX = fX;
				if (fY < minY) minY = fY;
			}

			return new PointF(minX, minY);
		}

		/// <summary>
		/// Generates a bounding box from the control points. 
		/// Uses just the translated points.
		/// </summary>
		/// <param name="pAnnots"></param>
		/// <returns></returns>
		public static RectangleF FindBoundingBoxControlPoints(List<Annotation> pAnnots)
		{
			return FindBoundingBoxControlPoints(pAnnots, false, true);
		}

		/// <summary>
		/// Generates a bounding box from the control points. Uses just the translated points.
		/// </summary>
		/// <param name="pAnnots"></param>
		/// <param name="pIncludeGroupPoints">Flag to include the group points</param>
		/// <param name="pIncludeCalloutPoints">Flag to include all the callout points</param>
		public static RectangleF FindBoundingBoxControlPoints(List<Annotation> pAnnots, bool pIncludeGroupPoints, bool pIncludeCalloutPoints)
		{
			// These sentinels are never replaced when the list is empty, and the result is then a
			// meaningless rectangle.
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;

			foreach (Annotation annot in pAnnots)
			{
				var members = new List<ControlPoint>(annot.ControlPoints.ToArray());

				if (pIncludeGroupPoints && annot.ControlPointsGroup != null)
					members.AddRange(annot.ControlPointsGroup.ToArray());

				bool bIsCallout = annot is AnnotationFreeText && (annot as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout;
				AnnotationFreeText ftCallout = bIsCallout ? annot as AnnotationFreeText : null;

				if (members != null && members.Count > 0)
				{
					foreach (ControlPoint oCP in members)
					{
						// The callout knee and start points are skipped on request, so the box
						// covers just the text body.
						if (!pIncludeCalloutPoints && ftCallout != null && (oCP == ftCallout.ControlPointCalloutKnee || ftCallout.ControlPointsCalloutStart.Contains(oCP)))
							continue;

						// Rotation handles sit outside the shape and would make the box too large.
						if (oCP.BallType == ControlPoint.TypeEnum.Rotation)
							continue;

						if (!pIncludeGroupPoints && oCP.Group)
							continue;

						PointF oPoint = oCP.PointF;
						minX = minX < oPoint.X ? minX : oPoint.X;
						minY = minY < oPoint.Y ? minY : oPoint.Y;
						maxX = maxX > oPoint.X ? maxX : oPoint.X;
						maxY = maxY > oPoint.Y ? maxY : oPoint.Y;
					}
				}
				else
				{
					// Default Point
					PointF oPoint = annot.m_rRectBox.Location;

					minX = minX < oPoint.X ? minX : oPoint.X;
					minY = minY < oPoint.Y ? minY : oPoint.Y;
					maxX = maxX > oPoint.X ? maxX : oPoint.X;
					maxY = maxY > oPoint.Y ? maxY : oPoint.Y;
				}
			}

			// Abs guards the size; with at least one point, max is never less than min anyway.
			return new RectangleF(minX, minY, Math.Abs(maxX - minX), Math.Abs(maxY - minY));
		}

		public static RectangleF FindBoundingBoxControlPoints(Annotation pAnnot, bool pIncludeGroupPoints)
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;

			var members = new List<ControlPoint>(pAnnot.ControlPoints.ToArray());

			if (pIncludeGroupPoints && pAnnot.ControlPointsGroup != null)
				members.AddRange(pAnnot.ControlPointsGroup.ToArray());

			if (members != null && members.Count > 0)
			{
				foreach (ControlPoint oCP in members)
				{
					if (oCP.BallType == ControlPoint.TypeEnum.Rotation)
						continue;

					if (!pIncludeGroupPoints && oCP.Group)
						continue;

					PointF oPoint = oCP.PointF;
					minX = minX < oPoint.X ? minX : oPoint.X;
					minY = minY < oPoint.Y ? minY : oPoint.Y;
					maxX = maxX > oPoint.X ? maxX : oPoint.X;
					maxY = maxY > oPoint.Y ? maxY : oPoint.Y;
				}
			}
			else
			{
				// Default Point
				PointF oPoint = pAnnot.m_rRectBox.Location;

				minX = minX < oPoint.X ? minX : oPoint.X;
				minY = minY < oPoint.Y ? minY : oPoint.Y;
				maxX = maxX > oPoint.X ? maxX : oPoint.X;
				maxY = maxY > oPoint.Y ? maxY : oPoint.Y;
			}

			return new RectangleF(minX, minY, Math.Abs(maxX - minX), Math.Abs(maxY - minY));
		}

		internal virtual void DeleteBefore()
		{ 
		
		}

		internal void NoUndoDelete()
		{
			Delete(false);
		}

		/// <summary>
		/// Called to process a delete from the page. The WillReAdd flag means the annotation will be added back to the page after deletion.
		/// </summary>
		/// <param name="pWillReAdd"></param>
		internal virtual void Delete(bool pWillReAdd)
		{
			// all annotations have an AP
			m_oDoc.DeleteObject(m_oBBDictMain["AP"]);

			if (base.XRefInstance != null)
			{
				m_oDoc.RemoveUpdatedObjStreams(base.XRefInstance);
			}
		}

		/// <summary>
		/// Gets the index of the annotation on the Page.
		/// </summary>
		/// <returns></returns>
		public int GetIndex()
		{
			return m_oPage.GetAnnotIndex(this);
		}

		/// <summary>
		/// Called when internal resources are release like undoing a drawing and the annotation is ending.
		/// </summary>
		internal virtual void ProcessReleaseResources()
		{
			ControlPointDataRelease();

			PDFContentManagerRelease();
		}

		/// <summary>
		/// Called when this annotation is the last annotation left after undoing a set of operations and is about to restart.
		/// </summary>
		internal virtual void ProcessLoadResources()
		{
			RebuildPDFContentManager();
		}

		public IOCGroup GetOptionalContentGroup()
		{
			return bom;
		}

		public void SetOptionalContentGroup(IOCGroup pOCGroup)
		{
			// Same instance: nothing to do. The pointer comparison below also skips groups that
			// resolve to the same XRef.
			if (bom == pOCGroup)
				return;

			PDFXRefPtr ocPtrNew = null;
			if (pOCGroup != null)
			{
				if (pOCGroup is OCGroup)
					ocPtrNew = (pOCGroup as OCGroup).XRefInstance;
				else if (pOCGroup is OCMembership)
					ocPtrNew = (pOCGroup as OCMembership).XRefInstance;
			}

			PDFXRefPtr ocPtr = null;
			if (bom != null)
			{
				if (bom is OCGroup)
					ocPtr = (bom as OCGroup).XRefInstance;
				else if (bom is OCMembership)
					ocPtr = (bom as OCMembership).XRefInstance;
			}

			if (ocPtrNew == ocPtr)
				return;

			// The showing state is taken once, so the same decision is used both before and after
			// the change.
			bool showing = IsShowing();
			try
			{
				// Inside an update section the caller handles editing and re-adding, so the
				// annotation is removed and re-added only when no section is open and it is
				// showing.
				if (m_iUpdateSectionCount == 0)
				{
					if (showing)
					{
						m_oDoc.Documents.StartEdit(this);

						m_oDoc.RemoveUpdatedObjStreams(XRefInstance);
					}
				}

				bom = pOCGroup;

				if (ocPtrNew != null)
					m_oBBDictMain["OC"] = ocPtrNew.Clone();
				else
					m_oBBDictMain.Remove("OC");

				m_oDoc.Documents.EndEdit(m_oDoc);
			}
			finally
			{
				// In the finally block, so a showing annotation is put back on the page even if
				// the change throws.
				if (m_iUpdateSectionCount == 0)
				{
					if (showing)
						m_oDoc.Documents.AddAnnot(this);
				}
			}
		}

		#endregion PUBLIC

		#endregion METHODS
	}

	#endregion Annotation

}
