using System;
using System.Drawing;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Util;

namespace DradeZa.Fonts.TextData
{
	/// <summary>
	/// Text selection for one single location: from start point to endpoint;
	/// </summary>
	public class PDFTextSelectionMetric
	{
		#region Properties

		//Point for start location of text selection
		private BBPointF m_oStartPoint;
		//Point for end location of text selection
		private BBPointF m_oEndPoint;

		//Maximum height of all text of the line
		private float m_fAscent;
		//Minimum height of all text of the line
		private float m_fDescent;

		//Rotation of the text
		private float m_fRotation;

		#endregion

		public PDFTextSelectionMetric(BBPointF pStartPoint, BBPointF pEndPoint, float pAscent, float pDescent, float pRotation)
		{
			m_oStartPoint = pStartPoint;
			m_oEndPoint = pEndPoint;
			m_fAscent = pAscent;
			m_fDescent = pDescent;
			m_fRotation = pRotation;
		}

		public BBPointF StartPoint => m_oStartPoint;

		public BBPointF EndPoint => m_oEndPoint;

		public float Ascent => m_fAscent;

		public float Descent => m_fDescent;

		/// <summary>
		/// Calcualte path for each text selection
		/// </summary>
		public PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath GetPath()
		{
			BBPointF[] loPoints = new BBPointF[4];

			// Corners go start-descent, end-descent, end-ascent, start-ascent, so the four points
			// trace the outline in order without crossing; reordering them would twist the closed
			// figure.
			loPoints[0] = GraphicUtil.GetNormalFromLine(m_oStartPoint, m_oEndPoint, -m_fDescent);
			// The line direction is reversed here, so the offset sign is flipped to keep this
			// corner on the same side as corner 0.
			loPoints[1] = GraphicUtil.GetNormalFromLine(m_oEndPoint, m_oStartPoint, m_fDescent);
			loPoints[2] = GraphicUtil.GetNormalFromLine(m_oEndPoint, m_oStartPoint, m_fAscent);
			loPoints[3] = GraphicUtil.GetNormalFromLine(m_oStartPoint, m_oEndPoint, -m_fAscent);

			PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath loRet = Dependencies.PDFFactory.Worker.GetActiveGraphicsFactory().CreateGraphicsPath();
			loRet.AddLines(loPoints);
			loRet.CloseFigure();

			return loRet;
		}

		/// <summary>
		/// Update the selection
		/// </summary>
		public void UpdateSelection(PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath pGrapahicsPath)
		{
			// With no rotation the outline is axis-aligned, so the two opposite corners are enough
			// to describe it as a rectangle.
			if (BBMath.Equals(m_fRotation, 0.0f))
			{

				BBPointF loStart = GraphicUtil.GetNormalFromLine(m_oStartPoint, m_oEndPoint, -m_fDescent);
				BBPointF loEnd = GraphicUtil.GetNormalFromLine(m_oEndPoint, m_oStartPoint, m_fAscent);

				BBRectangleF loRect = PDFTypes.Extended.PDFRectangle.GetRectangle(loStart, loEnd);

				pGrapahicsPath.AddRectangle(loRect);
			}
			else
			{
				// Rotated text needs the full four-corner outline; the temporary path is disposed
				// once its figure has been copied into the target path.
				PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath loInfo = GetPath();

				pGrapahicsPath.AddPath(loInfo, false);
				loInfo.Dispose();
			}
		}

		/// <summary>
		/// Check whether the given point is in current selection range
		/// </summary>
		public bool Contains(BBPointF pPoint)
		{
			// This uses the same unrotated shortcut as UpdateSelection, built from the same two
			// opposite corners.
			if (BBMath.IsZero(m_fRotation))
			{
				BBPointF loStart = GraphicUtil.GetNormalFromLine(m_oStartPoint, m_oEndPoint, -m_fDescent);
				BBPointF loEnd = GraphicUtil.GetNormalFromLine(m_oEndPoint, m_oStartPoint, m_fAscent);
				BBRectangleF loBounds = PDFTypes.Extended.PDFRectangle.GetRectangle(loStart, loEnd);

				//Whether the point is in selection range
				return loBounds.Contains(pPoint);
			}

			//Calculate path of current selection, and then check whether point is in the range
			PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath loInfo = GetPath();

			// The rotated outline is tested as a path so that points in the corners of its
			// axis-aligned bounds are not counted as inside.
			bool lbRet = loInfo.IsVisible(pPoint);
			loInfo.Dispose();

			return lbRet;
		}

		/// <summary>
		/// Bounding rectangle of current selection metric
		/// </summary>
		public BBRectangleF Bounds
		{
			get
			{
				if (BBMath.IsZero(m_fRotation))
				{
					BBPointF loStart = GraphicUtil.GetNormalFromLine(m_oStartPoint, m_oEndPoint, -m_fDescent);
					BBPointF loEnd = GraphicUtil.GetNormalFromLine(m_oEndPoint, m_oStartPoint, m_fAscent);

					return PDFTypes.Extended.PDFRectangle.GetRectangle(loStart, loEnd);

				}
				// For rotated text the bounds are the axis-aligned box around all four corners, so
				// they can be larger than the selection itself.
				BBPointF[] loPoints = new BBPointF[4];
				loPoints[0] = GraphicUtil.GetNormalFromLine(m_oStartPoint, m_oEndPoint, -m_fDescent);
				loPoints[1] = GraphicUtil.GetNormalFromLine(m_oEndPoint, m_oStartPoint, m_fDescent);
				loPoints[2] = GraphicUtil.GetNormalFromLine(m_oEndPoint, m_oStartPoint, m_fAscent);
				loPoints[3] = GraphicUtil.GetNormalFromLine(m_oStartPoint, m_oEndPoint, -m_fAscent);

				return GraphicUtil.FindBoundingBoxPoints(loPoints);
			}
		}

		/// <summary>
		/// Check if we should use quadpoints for this selection
		/// </summary>
		public bool DoQuadPoints(DradeZa.Page pTargetPage)
		{
			BBPointF loStartPoint = this.StartPoint;
			BBPointF loEndPoint = this.EndPoint;

			// The remainder keeps 450 in the same case as 90, but a negative rotation such as -90
			// gives -90 and falls through to the default case.
			switch (pTargetPage.Rotate % 360)
			{
				case 90:
				case 270:
					//NOTE: Only activated in vertical text, vertical lines can not be selected
					return !BBMath.Equals(loStartPoint.X, loEndPoint.X);

				default:
					//NOTE: only activated in horizontal text, horizontal lines are not included in the selection
					return !BBMath.Equals(loStartPoint.Y, loEndPoint.Y);
			}
		}
	}
}
