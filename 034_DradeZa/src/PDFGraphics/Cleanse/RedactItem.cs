/*
 * Represents one redaction area, either an axis-aligned box or a polygon, and answers how it
 * overlaps page rectangles or turns into a fill path or a hit-test region. Each constructor fills
 * the bounding box and polygon together, so both are always set. The rectangle-based flag decides
 * which shape each method uses. For polygon items, the cheap bounding-box test runs first and the
 * polygon test only confirms it. Rectangle output can be widened to whole units after the matrix
 * is applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.Util;
using DradeZa.Util.Clipping;

namespace DradeZa.PDFGraphics.Cleanse
{
  class RedactItem
  {

    #region Members

    /// <summary>
    /// True when the area is exactly its bounding box, so methods can skip polygon work.
    /// </summary>
    private bool m_bRectangleBased;
    private BBRectangleF  m_oBBox;
    private Polygon m_oPolygonClip;
    private bool m_bProcessClipDrop;

    #endregion

    #region Constructor

    public RedactItem(BBRectangleF pRectangle, BBColor pColor)
    {
      m_bRectangleBased = true;
      m_oBBox = pRectangle;
      this.Color = pColor;
      m_oPolygonClip = Polygon.FromRectangle(pRectangle);
      m_bProcessClipDrop = true;
    }

    public RedactItem(BBRectangleF pRectangle, BBColor pColor, bool pProcessDropClip)
    {
      m_bRectangleBased = true;
      m_oBBox = pRectangle;
      this.Color = pColor;
      m_oPolygonClip = Polygon.FromRectangle(pRectangle);
      m_bProcessClipDrop = pProcessDropClip;
    }


    /// <summary>
    /// The item counts as rectangle-based only when GraphicUtil.CheckPathEqualsBounds accepts the
    /// path. Otherwise the polygon is used for the exact tests.
    /// </summary>
    public RedactItem(List<BBPointF> pPath, BBColor pColor)
    {
      m_bRectangleBased = GraphicUtil.CheckPathEqualsBounds(pPath);
      m_oBBox = GraphicUtil.FindBoundingBoxPoints(pPath);
      this.Color = pColor;
      m_oPolygonClip = new Polygon(pPath);
      m_bProcessClipDrop = true;
    }

    #endregion

    #region Properties

    public BBColor Color
    {
      get;
      private set;
    }

    public Polygon PolygonClip
    {
      get { return m_oPolygonClip; }
    }


    public bool ProcessClipDrop
    {
      get { return m_bProcessClipDrop; }
    }

    #endregion

    #region Methods

    public bool Contains(BBRectangleF pRectangle)
    {
      if (m_bRectangleBased)
      {
        return m_oBBox.Contains(pRectangle);
      }

      // The bounding-box test rejects most rectangles before the costlier polygon test.
      return m_oBBox.Contains(pRectangle) && m_oPolygonClip.Contains(pRectangle);
    }


    public bool IntersectsWith(BBRectangleF pRectangle)
    {
      if (m_bRectangleBased)
      {
        return m_oBBox.IntersectsWith(pRectangle);
      }
      return m_oBBox.IntersectsWith(pRectangle) && m_oPolygonClip.IntersectsWith(pRectangle);
    }

    /// <summary>
    /// True when y is greater than at least two of the points, which places it on the larger-Y side
    /// of a four-corner box.
    /// </summary>
    bool IsTopSide(float y, BBPointF[] points)
    {
      int numAbove = 0;
      foreach (BBPointF p in points)
      {
        if (y > p.Y)
          numAbove++;
      }
      return numAbove >= 2;
    }

    /// <summary>
    /// True when x is less than at least two of the points, which places it on the smaller-X side
    /// of a four-corner box.
    /// </summary>
    bool IsLeftSide(float x, BBPointF[] points)
    {
      int numGreater = 0;
      foreach (BBPointF p in points)
      {
        if (x < p.X)
          numGreater++;
      }
      return numGreater >= 2;
    }


    /// <summary>
    /// Rectangle items become a closed figure from the transformed corners. Polygon items are
    /// transformed as they are, and pWiden is ignored for them.
    /// </summary>
    internal PDFPath GetPDFPath(BBMatrix pMatrix, bool pWiden)
    {
      if (m_bRectangleBased)
      {
        BBPointF[] path = GetBBoxRectPoints(pMatrix, pWiden);
        PDFPathBuilder builder = new PDFPathBuilder();
        builder.AddLines(path);
        builder.CloseFigure();
        return builder.CreateFillAlternate();
      }
      else
      {
        PDFPath path = this.m_oPolygonClip.ToPDFPath();
        path.Transform(pMatrix);
        return path;
      }
    }


    /// <summary>
    /// Adds this area to the hit tester's region, using the same shape choice as GetPDFPath.
    /// </summary>
    internal void Union(Dependencies.IHitTester pHitTester, BBMatrix pMatrix, bool pWiden)
    {
      if (m_bRectangleBased)
      {
        BBPointF[] path = GetBBoxRectPoints(pMatrix, pWiden);
        pHitTester.UnionPointArray(path);
      }
      else
      {
        pHitTester.UnionPolygon(this.m_oPolygonClip, pMatrix);
      }

    }

    BBPointF[] GetBBoxRectPoints(BBMatrix pMatrix, bool pWiden)
    {
      BBPointF[] points = PDFRectangle.RectangleFToPointFArray(m_oBBox);
      GraphicUtil.TransformPoints(pMatrix, points);
      // Widening rounds each corner outward. For example, x of 10.3 and 20.7 become 10 and 21,
      // while the larger-Y corners take the ceiling and the smaller-Y corners the floor.
      if (pWiden)
      {
        for (int i = 0; i < points.Length; i++)
        {
          if (IsLeftSide(points[i].X, points))
            points[i].X = (float)Math.Floor(points[i].X);
          else
            points[i].X = (float)Math.Ceiling(points[i].X);

          if (IsTopSide(points[i].Y, points))
            points[i].Y = (float)Math.Ceiling(points[i].Y);
          else
            points[i].Y = (float)Math.Floor(points[i].Y);
        }
      }

      return points;
    }


    /// <summary>
    /// Returns the fraction of pRect covered by this area when it exceeds pMinimumPercent, else 0.
    /// For example, a 10x10 rect with a 6x5 box overlap gives 0.3.
    /// </summary>
    internal float IntersectsWithPercent(BBRectangleF pRect, float pMinimumPercent)
    {
      float rectArea = pRect.Height * pRect.Width;
      // A zero-area rectangle would divide by zero below.
      if (BBMath.IsZero(rectArea))
        return 0;

      BBRectangleF copy = this.m_oBBox;
      copy.Intersect(pRect);


      float percentArea = copy.Width * copy.Height / rectArea;
      // The bounding-box fraction is an upper bound for polygon items, so failing it ends the
      // check early.
      if (percentArea > pMinimumPercent)
      {
        if (m_bRectangleBased)
        {
          return percentArea;
        }

        // If there is still intersection                 
        Polygon tempClip = new Polygon(pRect);
        // The area is taken from the clipped result, not from the whole polygon.
        Polygon clipped = m_oPolygonClip.ClipX(tempClip, PolygonClipModeEnu.Intersection, true);
        if (clipped != null)
        {
          // Check if the percent works
          BBPointF centroid;
          float clippedArea = GraphicUtil.GetArea(clipped.ToPointFs(), out centroid);
          // The fraction is recomputed from the true polygon overlap, which can drop it below the
          // threshold.
          percentArea = clippedArea / rectArea;

          if (percentArea > pMinimumPercent)
          {
            return percentArea;
          }
        }
      }
      return 0f;
    }

    #endregion
  }
}
