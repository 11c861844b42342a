using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;

namespace DradeZa.Annotations
{
  public class ControlPointData
  {

    private Annotation oAnnotation;

    internal ControlPointData(Annotation pAnnotation)
    {
      oAnnotation = pAnnotation;
      oControlPoints = null;
      oControlPointsGroup = null;
      oControlPointUpperLeft = null;
      oControlPointUpperRight = null;
      oControlPointLowerLeft = null;
      oControlPointLowerRight = null;
      oControlPointStretchLeft = null;
      oControlPointStretchRight = null;
      oControlPointStretchTop = null;
      oControlPointStretchBottom = null;
      oControlPointCaptionRotation = null;
      oControlPointRotation = null;
      oAnchorPoint = null;
      flCachedControlPointScaleX = 0;
      flCachedControlPointScaleY = 0;
      oControlPointRegion = null;
    }

    #region Control Point Data
    private List<ControlPoint> oControlPoints;
    public List<ControlPoint> ControlPoints
    {
      get { return oControlPoints; }
      set { oControlPoints = value; }
    }

    private List<ControlPoint> oControlPointsGroup;
    public List<ControlPoint> ControlPointsGroup
    {
      get { return oControlPointsGroup; }
      set { oControlPointsGroup = value; }
    }

    private ControlPoint oControlPointUpperLeft;
    public ControlPoint ControlPointUpperLeft
    {
      get { return oControlPointUpperLeft; }
      set { oControlPointUpperLeft = value; }
    }

    private ControlPoint oControlPointUpperRight;
    public ControlPoint ControlPointUpperRight
    {
      get { return oControlPointUpperRight; }
      set { oControlPointUpperRight = value; }
    }

    private ControlPoint oControlPointLowerLeft;
    public ControlPoint ControlPointLowerLeft
    {
      get { return oControlPointLowerLeft; }
      set { oControlPointLowerLeft = value; }
    }

    private ControlPoint oControlPointLowerRight;
    public ControlPoint ControlPointLowerRight
    {
      get { return oControlPointLowerRight; }
      set { oControlPointLowerRight = value; }
    }

    private ControlPoint oControlPointStretchLeft;
    public ControlPoint ControlPointStretchLeft
    {
      get { return oControlPointStretchLeft; }
      set { oControlPointStretchLeft = value; }
    }

    private ControlPoint oControlPointStretchRight;
    public ControlPoint ControlPointStretchRight
    {
      get { return oControlPointStretchRight; }
      set { oControlPointStretchRight = value; }
    }

    private ControlPoint oControlPointStretchTop;
    public ControlPoint ControlPointStretchTop
    {
      get { return oControlPointStretchTop; }
      set { oControlPointStretchTop = value; }
    }

    private ControlPoint oControlPointStretchBottom;
    public ControlPoint ControlPointStretchBottom
    {
      get { return oControlPointStretchBottom; }
      set { oControlPointStretchBottom = value; }
    }

    private ControlPoint oControlPointRotation;
    public ControlPoint ControlPointRotation
    {
      get { return oControlPointRotation; }
      set { oControlPointRotation = value; }
    }

    private ControlPoint oControlPointCaptionRotation;
    public ControlPoint ControlPointCaptionRotation
    {
      get { return oControlPointCaptionRotation; }
      // Assigning null throws here, because the flag is set on the new value straight away.
      set
      {
        oControlPointCaptionRotation = value;
        oControlPointCaptionRotation.CaptionRotation = true;
      }
    }

    private ControlPoint oAnchorPoint;
    public ControlPoint AnchorPoint
    {
      get { return oAnchorPoint; }
      set { oAnchorPoint = value; }
    }
    #endregion

    #region Control Point Events Data

    private float flCachedControlPointScaleX;

    public float CachedControlPointScaleX
    {
      get { return flCachedControlPointScaleX; }
      set { flCachedControlPointScaleX = value; }
    }

    private float flCachedControlPointScaleY;

    public float CachedControlPointScaleY
    {
      get { return flCachedControlPointScaleY; }
      set { flCachedControlPointScaleY = value; }
    }

    private bool bCachedControlPointGroupOnly;

    public bool CachedControlPointGroupOnly
    {
      get { return bCachedControlPointGroupOnly; }
      set { bCachedControlPointGroupOnly = value; }
    }


    private Region oControlPointRegion;
    public Region ControlPointRegion
    {
      get { return oControlPointRegion; }
      set { oControlPointRegion = value; }
    }
    #endregion

    #region Control Point Events
    /// <summary>
    /// Drops the cached region but keeps the cached scales, so the next GetControlPointRegion call
    /// rebuilds because the region is null.
    /// </summary>
    internal void InvalidateRegion()
    {
      if (oControlPointRegion != null)
      {
        oControlPointRegion.Dispose();
        oControlPointRegion = null;
      }
    }

    /// <summary>
    /// Builds every handle: the four corners plus the four edge midpoints.
    /// </summary>
    internal void CreateControlPoints(RectangleF pBoundsLocalSpace)
    {
      CreateControlPoints(pBoundsLocalSpace, true, true);
    }

    internal void CreateControlPoints(RectangleF pBoundsLocalSpace, bool pCreateDimensions, bool pCreateRedifiningCenters)
    {
      CreateControlPoints(pBoundsLocalSpace, pCreateDimensions, pCreateRedifiningCenters, true);
    }

    /// <summary>
    /// Handles are created on the first call and only moved on later calls, so the order of
    /// ControlPoints is fixed by that first call: lower left, lower right, upper left, upper right,
    /// then stretch left, right, top and bottom. Y grows upward here: the bounds' Y is treated as
    /// the bottom edge and Y + Height as the top. When pCreateDimensions is false nothing is
    /// created or moved, and the stretch handles are skipped as well, whatever
    /// pCreateRedifiningCenters says.
    /// </summary>
    internal void CreateControlPoints(RectangleF pBoundsLocalSpace, bool pCreateDimensions, bool pCreateRedifiningCenters, bool pAdjustForRotation)
    {
      // Handles are appended to the existing list, which may already hold points added by other
      // code.
      if (oControlPoints == null)
      {
        oControlPoints = new List<ControlPoint>();
      }

      // Dimentions
      if (pCreateDimensions)
      {
        // Each point is taken in local space and, when pAdjustForRotation is set, passed through
        // the annotation's matrix so the handle sits on the rotated shape.
        PointF lInvalidateBoundsPtLeftBottom = new PointF(pBoundsLocalSpace.X, pBoundsLocalSpace.Y);
        if (pAdjustForRotation)
          lInvalidateBoundsPtLeftBottom = oAnnotation.ThroughTheAAMatrix(lInvalidateBoundsPtLeftBottom);

        // Add the LL and LR control points
        if (oControlPointLowerLeft == null)
        {
          oControlPointLowerLeft = new ControlPoint(oAnnotation, lInvalidateBoundsPtLeftBottom);
          oControlPoints.Add(oControlPointLowerLeft);
        }
        else
        {
          oControlPointLowerLeft.PointF = lInvalidateBoundsPtLeftBottom;
        }
        PointF lInvalidateBoundsPtRightBottom = new PointF(pBoundsLocalSpace.X + pBoundsLocalSpace.Width, pBoundsLocalSpace.Y);
        if (pAdjustForRotation)
          lInvalidateBoundsPtRightBottom = oAnnotation.ThroughTheAAMatrix(lInvalidateBoundsPtRightBottom);
        if (oControlPointLowerRight == null)
        {
          oControlPointLowerRight = new ControlPoint(oAnnotation, lInvalidateBoundsPtRightBottom);
          oControlPoints.Add(oControlPointLowerRight);
        }
        else
        {
          oControlPointLowerRight.PointF = lInvalidateBoundsPtRightBottom;
        }
        PointF lInvalidateBoundsPtLeftTop = new PointF(pBoundsLocalSpace.X, pBoundsLocalSpace.Y + pBoundsLocalSpace.Height);
        if (pAdjustForRotation)
          lInvalidateBoundsPtLeftTop = oAnnotation.ThroughTheAAMatrix(lInvalidateBoundsPtLeftTop);
        if (oControlPointUpperLeft == null)
        {
          oControlPointUpperLeft = new ControlPoint(oAnnotation, lInvalidateBoundsPtLeftTop);
          oControlPoints.Add(oControlPointUpperLeft);
        }
        else
        {
          oControlPointUpperLeft.PointF = lInvalidateBoundsPtLeftTop;
        }
        PointF lInvalidateBoundsPtRightTop = new PointF(pBoundsLocalSpace.X + pBoundsLocalSpace.Width, pBoundsLocalSpace.Y + pBoundsLocalSpace.Height);
        if (pAdjustForRotation)
          lInvalidateBoundsPtRightTop = oAnnotation.ThroughTheAAMatrix(lInvalidateBoundsPtRightTop);
        if (oControlPointUpperRight == null)
        {
          oControlPointUpperRight = new ControlPoint(oAnnotation, lInvalidateBoundsPtRightTop);
          oControlPoints.Add(oControlPointUpperRight);
        }
        else
        {
          oControlPointUpperRight.PointF = lInvalidateBoundsPtRightTop;
        }

        // The stretch control points are just the dimension control points
        // projected onto the edges.
        if (pCreateRedifiningCenters)
        {
          PointF lInvalidateBoundsPtMiddleLeft = new PointF(pBoundsLocalSpace.X, pBoundsLocalSpace.Y + pBoundsLocalSpace.Height / 2);
          if (pAdjustForRotation)
            lInvalidateBoundsPtMiddleLeft = oAnnotation.ThroughTheAAMatrix(lInvalidateBoundsPtMiddleLeft);
          if (oControlPointStretchLeft == null)
          {
            // Left and right stretch handles carry a LeftRight cursor and top and bottom an UpDown
            // cursor. CursorType swaps these on pages turned by 90 or 270 degrees.
            oControlPointStretchLeft = new ControlPoint(oAnnotation, lInvalidateBoundsPtMiddleLeft, ControlPoint.TypeEnum.Stretch, ControlPoint.CursorTypeEnum.LeftRight);
            oControlPoints.Add(oControlPointStretchLeft);
          }
          else
          {
            oControlPointStretchLeft.PointF = lInvalidateBoundsPtMiddleLeft;
          }
          PointF lInvalidateBoundsPtMiddleRight = new PointF(pBoundsLocalSpace.X + pBoundsLocalSpace.Width, pBoundsLocalSpace.Y + pBoundsLocalSpace.Height / 2);
          if (pAdjustForRotation)
            lInvalidateBoundsPtMiddleRight = oAnnotation.ThroughTheAAMatrix(lInvalidateBoundsPtMiddleRight);
          if (oControlPointStretchRight == null)
          {
            oControlPointStretchRight = new ControlPoint(oAnnotation, lInvalidateBoundsPtMiddleRight, ControlPoint.TypeEnum.Stretch, ControlPoint.CursorTypeEnum.LeftRight);
            oControlPoints.Add(oControlPointStretchRight);
          }
          else
          {
            oControlPointStretchRight.PointF = lInvalidateBoundsPtMiddleRight;
          }
          PointF lInvalidateBoundsPtTopMiddle = new PointF(pBoundsLocalSpace.X + pBoundsLocalSpace.Width / 2, pBoundsLocalSpace.Y + pBoundsLocalSpace.Height);
          if (pAdjustForRotation)
            lInvalidateBoundsPtTopMiddle = oAnnotation.ThroughTheAAMatrix(lInvalidateBoundsPtTopMiddle);
          if (oControlPointStretchTop == null)
          {
            oControlPointStretchTop = new ControlPoint(oAnnotation, lInvalidateBoundsPtTopMiddle, ControlPoint.TypeEnum.Stretch, ControlPoint.CursorTypeEnum.UpDown);
            oControlPoints.Add(oControlPointStretchTop);
          }
          else
          {
            oControlPointStretchTop.PointF = lInvalidateBoundsPtTopMiddle;
          }
          PointF lInvalidateBoundsPtBottomMiddle = new PointF(pBoundsLocalSpace.X + pBoundsLocalSpace.Width / 2, pBoundsLocalSpace.Y);
          if (pAdjustForRotation)
            lInvalidateBoundsPtBottomMiddle = oAnnotation.ThroughTheAAMatrix(lInvalidateBoundsPtBottomMiddle);
          if (oControlPointStretchBottom == null)
          {
            oControlPointStretchBottom = new ControlPoint(oAnnotation, lInvalidateBoundsPtBottomMiddle, ControlPoint.TypeEnum.Stretch, ControlPoint.CursorTypeEnum.UpDown);
            oControlPoints.Add(oControlPointStretchBottom);
          }
          else
          {
            oControlPointStretchBottom.PointF = lInvalidateBoundsPtBottomMiddle;
          }
        }
      }
    }

    public Region GetControlPointRegion(float pScaleX, float pScaleY)
    {
      return GetControlPointRegion(pScaleX, pScaleY, bCachedControlPointGroupOnly);
    }

    /// <summary>
    /// Returns one hit region covering all handles at the given zoom. The result is cached and
    /// stays owned by this object: a later call with a different zoom or group flag,
    /// InvalidateRegion or ResetControlPointRegionCache disposes it. Callers should not dispose it,
    /// and should not keep it past those calls. Returns null when there are no handles to include.
    /// </summary>
    public Region GetControlPointRegion(float pScaleX, float pScaleY, bool pGroupOnly)
    {
      // A change of less than 0.001 in either scale counts as the same zoom, so tiny float drift
      // does not rebuild the region. The group flag must also match, and a null region always
      // forces a rebuild.
      if (Math.Abs(pScaleX - flCachedControlPointScaleX) < 0.001F &&
          Math.Abs(pScaleY - flCachedControlPointScaleY) < 0.001F
          && pGroupOnly == bCachedControlPointGroupOnly
          && oControlPointRegion != null)
      {
        return oControlPointRegion;
      }

      // The old region is disposed before the new one is built, so a region handed out earlier
      // becomes unusable at this point.
      if (oControlPointRegion != null)
      {
        oControlPointRegion.Dispose();
        oControlPointRegion = null;
      }

      // With pGroupOnly set, only the group handles are included. The plain handles and the handle
      // bars are left out.
      if (!pGroupOnly)
      {
        List<ControlPoint> lListControlPoints = ControlPoints;
        if (lListControlPoints != null)
        {
          foreach (ControlPoint lControlPoint in lListControlPoints)
          {
            if (oControlPointRegion == null)
            {
              // The first rectangle seeds the region and later ones are unioned into it, so an
              // empty list leaves the region null.
              oControlPointRegion = new Region(lControlPoint.GetSelectRegion(pScaleX, pScaleY));
            }
            else
            {
              oControlPointRegion.Union(lControlPoint.GetSelectRegion(pScaleX, pScaleY));
            }
          }
        }
      }

      List<ControlPoint> lListControlPointsGroup = ControlPointsGroup;
      if (lListControlPointsGroup != null)
      {
        foreach (ControlPoint lControlPoint in lListControlPointsGroup)
        {
          if (oControlPointRegion == null)
          {
            oControlPointRegion = new Region(lControlPoint.GetSelectRegion(pScaleX, pScaleY));
          }
          else
          {
            oControlPointRegion.Union(lControlPoint.GetSelectRegion(pScaleX, pScaleY));
          }
        }
      }

      if (!pGroupOnly)
      {
        // Handle bars derive from ControlPoint, so each contributes its own select rectangle in
        // the same way.
        List<ControlPointHandleBar> lListControlPointsHandlebar = oAnnotation.ControlPointsHandlebar;
        if (lListControlPointsHandlebar != null)
        {
          foreach (ControlPoint lControlPoint in lListControlPointsHandlebar)
          {
            if (oControlPointRegion == null)
            {
              oControlPointRegion = new Region(lControlPoint.GetSelectRegion(pScaleX, pScaleY));
            }
            else
            {
              oControlPointRegion.Union(lControlPoint.GetSelectRegion(pScaleX, pScaleY));
            }
          }
        }
      }

      // The cache key is stored only after a successful build, so a call that throws partway
      // leaves the old key paired with a null region, and the next call rebuilds.
      flCachedControlPointScaleX = pScaleX;
      flCachedControlPointScaleY = pScaleY;
      bCachedControlPointGroupOnly = pGroupOnly;

      return oControlPointRegion;
    }

    /// <summary>
    /// Clears the cached scale values and releases the cached control point region.
    /// </summary>
    internal void ResetControlPointRegionCache()
    {
      // Zero scales also guarantee that the next lookup misses the cache, unless a caller really
      // asks for a zero scale.
      flCachedControlPointScaleX = 0;
      flCachedControlPointScaleY = 0;
      bCachedControlPointGroupOnly = false;
      if (oControlPointRegion != null)
      {
        oControlPointRegion.Dispose();
        oControlPointRegion = null;
      }
    }

    /// <summary>
    /// This computes the opposite control point in a stretch group.
    /// </summary>
    /// <param name="pControlPoint">The control point.</param>
    /// <returns>The opposite control point in a group. Return null if the control point isn't a group</returns>
    public ControlPoint GetOppositeControlPointGroup(ControlPoint pControlPoint)
    {
      // Get the control point group
      if (this.oControlPointsGroup == null || this.oControlPointsGroup.Count != 5)
      {
        // There is no group
        return null;
      }
      else if (!this.oControlPointsGroup.Contains(pControlPoint))
      {
        return null;
      }
      else if (pControlPoint == this.oControlPointsGroup[0])
      {
        return this.oControlPointsGroup[3];
      }
      else if (pControlPoint == this.oControlPointsGroup[2])
      {
        return this.oControlPointsGroup[1];
      }
      else if (pControlPoint == this.oControlPointsGroup[1])
      {
        return this.oControlPointsGroup[2];
      }
      else if (pControlPoint == this.oControlPointsGroup[3])
      {
        return this.oControlPointsGroup[0];
      }

      return null;
    }

    /// <summary>
    /// This computes the adjacent control point (that shares the same x or y coordinate while
    /// opposing the current control point along the opposite axis) in a stretch group.
    /// </summary>
    /// <param name="pControlPoint">The control point.</param>
    /// <returns>The opposite control point in a group. Return null if the control point isn't a group, or if
    /// this is the Pivot control point</returns>
    public ControlPoint GetAdjacentControlPointGroup(ControlPoint pControlPoint)
    {
      // Get the control point group
      if (this.oControlPointsGroup == null || this.oControlPointsGroup.Count != 5)
      {
        // There is no group
        return null;
      }
      else if (!this.oControlPointsGroup.Contains(pControlPoint))
      {
        return null;
      }
      else if (pControlPoint == this.oControlPointsGroup[0])
      {
        return this.oControlPointsGroup[2];
      }
      else if (pControlPoint == this.oControlPointsGroup[2])
      {
        return this.oControlPointsGroup[3];
      }
      else if (pControlPoint == this.oControlPointsGroup[1])
      {
        return this.oControlPointsGroup[0];
      }
      else if (pControlPoint == this.oControlPointsGroup[3])
      {
        return this.oControlPointsGroup[1];
      }

      return null;
    }

    /// <summary>
    /// Determines the control point that will serve as the pivot, factoring in the page rotation.
    /// </summary>
    /// <returns>The pivot point used for scaling.</returns>
    [SuppressMessage("Microsoft.Naming", "CA1705:LongAcronymsShouldBePascalCased",
            Justification = "Intentional naming")]
    internal ControlPoint GetPivotPoint()
    {
      // The C# remainder keeps the sign, so a value such as -90 gives -90 and, like any value
      // other than 90, 180 or 270, uses the upper-left corner. A result of 360 reduces to 0.
      int rotation = oAnnotation.Page.Rotate % 360;
      switch (rotation)
      {
        // Each case returns the corner that is stored for that rotation. It may be null if
        // CreateControlPoints has not yet made the corners.
        case 180: return oControlPointLowerRight;
        case 90: return oControlPointLowerLeft;
        case 270: return oControlPointUpperRight;
        default: return oControlPointUpperLeft;
      }
    }

    #endregion

  }

  public class ControlPoint
  {
    private Annotation oAnnotation;

    private PointF oPointF;

    private bool bGroup;

    private TypeEnum oBallType;

    private CursorTypeEnum oCursorType;

    private bool bCaptionRotation;

    public static readonly int CONTROL_POINT_DISPLAY_RADIUS = FormsUtil.ScaleUIHiRes(4);

    private static int CONTROL_POINT_SELECTION_RADIUS_INTERNAL = FormsUtil.ScaleUIHiRes(6);

    public static readonly int ROTATION_STEM_LENGTH = FormsUtil.ScaleUIHiRes(24);

    /// <summary>
    /// Touch input multiplies the hit radius by five. For example, if the scaled base radius is 6,
    /// it becomes 30.
    /// </summary>
    public static int CONTROL_POINT_SELECTION_RADIUS
    {
      // This is read on every hit test, so toggling InputIsTouch takes effect only once the cached
      // region in ControlPointData is rebuilt.
      get { return CONTROL_POINT_SELECTION_RADIUS_INTERNAL * (InputIsTouch ? 5 : 1); }
    }

    private static bool bInputIsTouch = false;

    public static bool InputIsTouch
    {
      get { return bInputIsTouch; }
      set { bInputIsTouch = value; }
    }

    public ControlPoint(Annotation pAnnotation, PointF pPoint)
    {
      oAnnotation = pAnnotation; oPointF = pPoint; bGroup = false;
      oBallType = TypeEnum.Normal;
      CaptionRotation = false;
      oCursorType = CursorTypeEnum.All;
    }

    public ControlPoint(Annotation pAnnotation, PointF pPoint, bool pGroup)
    {
      oAnnotation = pAnnotation; oPointF = pPoint; bGroup = pGroup;
      oBallType = TypeEnum.Scale;
      CaptionRotation = false;
      oCursorType = CursorTypeEnum.All;
    }

    public ControlPoint(Annotation pAnnotation, PointF pPoint, CursorTypeEnum pCursorType)
    {
      oAnnotation = pAnnotation; oPointF = pPoint; bGroup = false;
      oBallType = TypeEnum.Normal;
      CaptionRotation = false;
      oCursorType = pCursorType;
    }

    public ControlPoint(Annotation pAnnotation, PointF pPoint, TypeEnum pType)
    {
      oAnnotation = pAnnotation; oPointF = pPoint; bGroup = false;
      oBallType = pType;
      CaptionRotation = false;
      oCursorType = CursorTypeEnum.All;
    }

    public ControlPoint(Annotation pAnnotation, PointF pPoint, TypeEnum pType, CursorTypeEnum pCursorType)
    {
      oAnnotation = pAnnotation; oPointF = pPoint; bGroup = false;
      oBallType = pType;
      CaptionRotation = false;
      oCursorType = pCursorType;
    }

    public ControlPoint(Annotation pAnnotation, PointF pPoint, TypeEnum pType, CursorTypeEnum pCursorType, bool pGroup)
    {
      oAnnotation = pAnnotation; oPointF = pPoint; bGroup = pGroup;
      oBallType = pType;
      CaptionRotation = false;
      oCursorType = pCursorType;
    }

    public Annotation Annotation
    {
      get { return oAnnotation; }
    }

    public bool CaptionRotation
    {
      get { return bCaptionRotation; }
      set { bCaptionRotation = value; }
    }

    public PointF PointF
    {
      get { return oPointF; }
      set { oPointF = value; }
    }

    /// <summary>
    /// Only rotation handles are moved away from their stored point. Every other type returns
    /// PointF unchanged.
    /// </summary>
    public PointF GetScaledPointF(float pScaleX, float pScaleY)
    {
      PointF lPoint = PointF;

      switch (oBallType)
      {
        case TypeEnum.Rotation:
          {
            // adjust ro via page rot, then caption rot.
            if (CaptionRotation) // caption rotation
            {
              // start from the bottom of the UI ball (assuming no page rot/caption rot)
              PointF lRo = PointF;
              // The stem length is in screen pixels, so it is divided by the zoom to stay the same
              // size on screen. For example, 24 at a scale of 2 becomes 12 page units above the
              // ball.
              PointF lResult = new PointF(lRo.X, lRo.Y + ControlPoint.ROTATION_STEM_LENGTH / pScaleY);

              // create a matrix to rotate by the page rotation
              Matrix lMatrix = new Matrix();

              // Annotation rotation in the doc appearance is acquired by the matrix, so
              // we only need to rotate UI ball if we have a page rot.
              if (oAnnotation.Page.Rotate != 0)
              {
                lMatrix.RotateAt(oAnnotation.Page.Rotate, PointF);
              }

              // Caption rotation is *not* acquired through the matrix, so we need to rotate the handle
              // manually.
              AnnotationMarkup lMarkup = oAnnotation as AnnotationMarkup;
              // 9999 marks that no caption rotation is set. In that case the markup's own Rotation
              // is used instead, and when that is 0 no rotation is applied.
              if (lMarkup.CaptionRotation != 9999)
              {
                lMatrix.RotateAt(-lMarkup.CaptionRotation, PointF);
              }
              else if (lMarkup.Rotation != 0)
              {
                // no CaptionRotation, but the base Rotation isn't zero either
                lMatrix.RotateAt(-lMarkup.Rotation, PointF);

              }
              PointF[] lPoints = { lResult };
              lMatrix.TransformPoints(lPoints);
              lMatrix.Dispose();
              lResult = lPoints[0];

              return lResult;
            }
            else // annotation rotation
            {
              AnnotationMarkup lMarkup = oAnnotation as AnnotationMarkup;
              if (lMarkup != null)
              {
                // Apply rotation to the object.
                PointF lRoIndentStart = PointF.Empty;
                if (bGroup)
                {
                  lRoIndentStart = lMarkup.RotationBoxJoinPointGroup;
                }
                else
                {
                  lRoIndentStart = lMarkup.RotationBoxJoinPoint;
                }

                // The distance is negative and scaled by the X zoom, so the stem keeps a fixed
                // screen length at any zoom.
                PointF lResult = GraphicUtil.GetLineIndent(lRoIndentStart, lPoint, ControlPoint.ROTATION_STEM_LENGTH / -pScaleX);
                return lResult;
              }
            }
          }
          break;
      }

      return PointF;
    }

    public CursorTypeEnum CursorType
    {
      get
      {
        switch (oCursorType)
        {
          case CursorTypeEnum.LeftRight:
            // On pages turned by 90 or 270 degrees, horizontal and vertical drags trade places on
            // screen, so the two cursors are swapped. All and Rotation pass through unchanged.
            if (oAnnotation.Page.Rotate % 180 != 0)
            {
              return CursorTypeEnum.UpDown;
            }
            else
            {
              return CursorTypeEnum.LeftRight;
            }
          case CursorTypeEnum.UpDown:
            if (oAnnotation.Page.Rotate % 180 != 0)
            {
              return CursorTypeEnum.LeftRight;
            }
            else
            {
              return CursorTypeEnum.UpDown;
            }
          default:
            return oCursorType;
        }
      }
    }

    public bool Group
    {
      get { return bGroup; }
      internal set { bGroup = value; }
    }

    public TypeEnum BallType
    {
      get { return oBallType; }
    }

    /// <summary>
    /// Returns a square centred on the drawn handle position, sized in page units.
    /// </summary>
    public RectangleF GetSelectRegion(float pScaleX, float pScaleY)
    {
      PointF lPoint = GetScaledPointF(pScaleX, pScaleY);

      // Increase the Hit Radius when zooming in so it is still easy
      // to press the button at small zoom levels.
      float flXx = Math.Min(pScaleX, 5);
      float flXy = Math.Min(pScaleY, 5);

      RectangleF lSelectRegion = new RectangleF(lPoint.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 1 / flXx,
                                                lPoint.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 1 / flXy,
                                                ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 / flXx,
                                                ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 / flXy);
      return lSelectRegion;
    }
    public enum TypeEnum : byte
    {
      /// <summary>
      /// Stretch only
      /// </summary>
      Normal,
      Scale,
      Rotation,
      /// <summary>
      /// Drag width or height
      /// </summary>
      Stretch
    }

    public enum CursorTypeEnum : byte
    {
      All,
      LeftRight,
      UpDown,
      Rotation
    }
  }

  public class ControlPointHandleBar : ControlPoint
  {

    public enum HandlerBarDirectionEnu
    {
      Prev,
      Next
    }

    private ControlPoint oReference;
    private HandlerBarDirectionEnu oDirection;

    /// <summary>
    /// The bar takes its annotation from pReference, so pReference must not be null.
    /// </summary>
    public ControlPointHandleBar(ControlPoint pReference, HandlerBarDirectionEnu pDirection, PointF pPoint)
      : base(pReference.Annotation, pPoint)
    { oReference = pReference; oDirection = pDirection; }

    public ControlPoint Reference
    {
      get { return oReference; }
    }

    public HandlerBarDirectionEnu Direction
    {
      get { return oDirection; }
    }
  }


  /// <summary>
  /// A node in a <see cref="GroupNestingTree"/>  An encapsulation of a single
  /// markup (a leaf node) or a group of markups (a child node).
  /// </summary>
  public class GroupNestingNode
  {
    private String nodeSubject = "";
    private AnnotationMarkup annotMarkup;
    private List<GroupNestingNode> children;

    private PDFObject nodeDictEntry;

    /// <summary>
    /// Create a <see cref="GroupNestingNode"/> that is meant to serve as
    /// a group node.  Given no parameters, the subject string defaults to
    /// "Group" and we assign no children.
    /// </summary>
    public GroupNestingNode()
    {
      nodeSubject = Resources.MsgSubjectGroup;
    }

    /// <summary>
    /// Create a <see cref="GroupNestingTree"/> that is a leaf node, meaning
    /// it is not a group, but the <see cref="AnnotationMarkup"/> that the node
    /// represents.
    /// </summary>
    /// <param name="pMarkup">The annotation the node represents.</param>
    public GroupNestingNode(AnnotationMarkup pMarkup)
    {
      annotMarkup = pMarkup;
    }

    /// <summary>
    /// Create a <see cref="GroupNestingTree"/> that is meant to serve as
    /// a group node.  <see cref="Subject"/> is "Group", and the node is
    /// given the specified children.
    /// </summary>
    /// <param name="pChildNodes">The children of this node.</param>
    public GroupNestingNode(List<GroupNestingNode> pChildNodes)
    {
      children = pChildNodes;
      nodeSubject = Resources.MsgSubjectGroup;
    }

    /// <summary>
    /// The (possibly null) markup that this node represents.  If the markup
    /// is null, then this node represents a group of annotations.
    /// </summary>
    public AnnotationMarkup Markup
    {
      get { return annotMarkup; }
      // Attaching a markup clears the node's own subject, so Subject then reports the markup's
      // subject. Detaching it leaves an empty subject replaced by the group default.
      set
      {
        annotMarkup = value;
        if (annotMarkup != null)
        {
          nodeSubject = "";
        }
        else if (nodeSubject == "")
        {
          // should only be set in debugging scenarios (e.g. the reader got the
          // node without an attached annotation) -- if the node is not given
          // a subject, we should offer a good default
          nodeSubject = Resources.MsgSubjectGroup;
        }
      }
    }

    /// <summary>
    /// The subject of this node if the node is a non-markup node (a group
    /// node), the markup's subject if the node is a markup node.
    /// </summary>
    public String Subject
    {
      get
      {
        if (annotMarkup != null)
        {
          return annotMarkup.Subject;
        }

        return nodeSubject;
      }

      // On a leaf node this writes through to the markup itself, not to the node.
      set
      {
        if (annotMarkup != null)
        {
          annotMarkup.Subject = value;
        }
        else
        {
          nodeSubject = value;
        }
      }
    }

    /// <summary>
    /// Use this method -- rather than the <see cref="Markup"/> subject, when
    /// you desire to edit the markup, but want any non-markup annotation
    /// (i.e. a group) to use the specified subject rather than switch
    /// automatically to "group" as its subject.
    /// </summary>
    public String NodeSubject
    {
      get { return nodeSubject; }
      set { nodeSubject = value; }
    }

    /// <summary>
    /// The original PDFObject entry in the NAnnotations, so that we can
    /// faithfully preserve that value within our own model.
    /// </summary>
    public PDFObject NodeDictEntry
    {
      get { return nodeDictEntry; }
      set { nodeDictEntry = value; }
    }

    /// <summary>
    /// The children for this node, or null if there are no children.
    /// </summary>
    public List<GroupNestingNode> ChildNodes
    {
      get { return children; }
    }

    /// <summary>
    /// True if this node has children.
    /// </summary>
    public bool HasChildren
    {
      get
      {
        if ((children != null) && (children.Count > 0))
        {
          return true;
        }

        return false;
      }
    }

    /// <summary>
    /// The nesting depth of a node; that is, the depth of the node and all
    /// of its children.
    /// </summary>
    public int NestingDepth
    {
      get
      {
        int depth = 0;

        if (HasChildren)
        {
          depth = 1;

          foreach (GroupNestingNode child in this.ChildNodes)
          {
            if (child.HasChildren)
            {
              depth = Math.Max(depth, child.NestingDepth + 1);
            }
          }
        }

        return depth;
      }
    }

    /// <summary>
    /// Add a node to the list of child nodes for this node.
    /// </summary>
    /// <param name="pNode">The node to add.</param>
    public void AddChild(GroupNestingNode pNode)
    {
      if (children == null)
      {
        children = new List<GroupNestingNode>();
      }

      children.Add(pNode);
    }

    /// <summary>
    /// Add a leaf node that contains the specified markup to the list of child
    /// nodes for this node.
    /// </summary>
    /// <param name="pMarkup">The markup to add a node for.</param>
    public void AddChild(AnnotationMarkup pMarkup)
    {
      this.AddChild(new GroupNestingNode(pMarkup));
    }

    /// <summary>
    /// Remove the specified markup from the node that represents it.
    /// </summary>
    /// <param name="pMarkup">The markup to remove from its node.</param>
    public void RemoveChild(AnnotationMarkup pMarkup)
    {
      if (this.HasChildren)
      {
        for (int i = 0; i < children.Count; i++)
        {
          GroupNestingNode child = children[i];
          if (child.Markup == pMarkup)
          {
            children.RemoveAt(i);
            return;
          }

          if (child.HasChildren)
          {
            child.RemoveChild(pMarkup);
          }
        }
      }
    }

    /// <summary>
    /// Remove the specified node.
    /// </summary>
    /// <param name="pNode">The node to remove from its parent.</param>
    public void RemoveChild(GroupNestingNode pNode)
    {
      if (this.HasChildren)
      {
        for (int i = 0; i < children.Count; i++)
        {
          GroupNestingNode child = children[i];
          if (child == pNode)
          {
            children.RemoveAt(i);
            return;
          }

          if (child.HasChildren)
          {
            child.RemoveChild(pNode);
          }
        }
      }
    }

    /// <summary>
    /// Get all the markups, deeply, from this node.
    /// </summary>
    /// <returns>The array of all markups.</returns>
    public AnnotationMarkup[] GetChildMarkupsDeep()
    {
      List<AnnotationMarkup> markers = new List<AnnotationMarkup>();

      if (this.Markup != null)
      {
        markers.Add(this.Markup);
      }

      if (this.HasChildren)
      {
        foreach (GroupNestingNode child in this.ChildNodes)
        {
          markers.AddRange(child.GetChildMarkupsDeep());
        }
      }

      return markers.ToArray();
    }

    /// <summary>
    /// Find the node that directly holds the specified node, searching deeply.
    /// </summary>
    /// <param name="pNode">The node to find the parent of.</param>
    /// <returns>The parent node, or null if the node is not found.</returns>
    public GroupNestingNode GetParentForNode(GroupNestingNode pNode)
    {
      GroupNestingNode parent = null;

      if (this.HasChildren)
      {
        foreach (GroupNestingNode child in this.ChildNodes)
        {
          if (child == pNode)
          {
            parent = this;
            break;
          }

          parent = child.GetParentForNode(pNode);
          if (parent != null)
          {
            break;
          }
        }
      }

      return parent;
    }

    /// <summary>
    /// Reparent any redundant nested groups so that they are removed from their
    /// parent.
    /// </summary>
    /// <param name="pParent">
    /// The parent to check redundancy on and trim 
    /// (null to operate on <c>this</c>)
    /// </param>
    /// <remarks>
    /// <para>
    /// When a user has intentionally created a visual group, we'd like to allow that
    /// nesting to happen.  However, there are other scenarios where we might create
    /// a new markup as a visual (single child) group, such as when a user adds a drawing
    /// markup with a subject in the middle of a contrived set of nesting (a group that
    /// further contains the drawing markup and another group) -- since the new markup
    /// becomes the child of the group present at its place of insertion, we might have a
    /// redundant set of groups in our tree:</para>
    /// <para>
    /// group
    /// <list type="bullet">
    /// <item>group</item>
    /// <item> group</item>
    /// <item>  drawing one</item>
    /// <item>   group</item>
    /// <item>    new drawing markup</item>
    /// </list>
    /// </para>
    /// Here the "new drawing markup" is a single node group, but it is redundant
    /// with its parent.  We can safely create this kind of tree only to reduce after
    /// users have finished their edits.
    /// </remarks>
    public void TrimGroupNodes(GroupNestingNode pParent = null)
    {
      GroupNestingNode parent;
      if (pParent == null)
      {
        if (this.IsRedundantGroupNode() && ChildNodes[0].ChildNodes != null)
        {
          // special case: the "trimming" might be at the root... if so, we'll
          // simply have to steal the child rather than just remove it.
          GroupNestingNode[] nodes = ChildNodes[0].ChildNodes.ToArray();
          ChildNodes.Clear();
          foreach (GroupNestingNode node in nodes)
          {
            AddChild(node);
          }
        }

        parent = this;
      }
      else
      {
        parent = pParent;
      }

      if (parent.HasChildren)
      {
        for (int i = 0; i < parent.ChildNodes.Count; i++)
        {
          GroupNestingNode child = parent.ChildNodes[i];
          if (child.IsRedundantGroupNode() && child.ChildNodes != null)
          {
            // The grandchild is appended at the end of the list rather than put in the child's
            // place, so sibling order changes and the moved node is reached again later in this
            // loop.
            GroupNestingNode grandchild = child.ChildNodes[0];
            parent.ChildNodes.Remove(child);
            parent.AddChild(grandchild);
            i--;
          }

          // remove other redundant paths, starting at the child node
          this.TrimGroupNodes(child);
        }
      }
    }

    /// <summary>
    /// A redundant group node is a group with one child node.  The suggestion
    /// to trim such a node is based on the notion that parent/child nodes are
    /// created implicitly through user actions. (see way up above in
    /// <see cref="TrimGroupNodes"/>).
    /// </summary>
    protected bool IsRedundantGroupNode()
    {
      // Only a single child makes a node redundant. A node with a markup and one child also
      // counts.
      if (this.HasChildren && (this.ChildNodes.Count == 1))
      {
        return true;
      }

      return false;
    }


    /// <summary>
    /// Turn this tree into PDF with fully populated AP annotations acting as DMs.
    /// </summary>
    /// <returns>The tree as a <see cref="PDFArray"/></returns>
    internal PDFArray ConvertToLogicalElement()
    {
      PDFArray returnVal = new PDFArray();

      // A null subject falls back to the localized group label. An empty subject is written as is.
      returnVal.Add(new PDFString(NodeSubject != null ? NodeSubject : Resources.MsgSubjectGroup, PDFStringEncodeEnum.Unknown));

      if (children != null)
      {
        foreach (GroupNestingNode child in children)
        {
          returnVal.Add(ConvertToLogicalElement(child));
        }
      }

      return returnVal;
    }

    private PDFObject ConvertToLogicalElement(GroupNestingNode child)
    {
      // A leaf is written as a name built from the markup's NameID.
      if (child.Markup != null)
      {
        return new PDFName(child.Markup.NameID, false);
      }
      else if (child.NodeSubject == "" && child.NodeDictEntry != null
        && child.NodeDictEntry is PDFName)
      {
        return child.NodeDictEntry as PDFName;
      }
      else
      {
        PDFArray returnVal = new PDFArray();

        returnVal.Add(new PDFString(child.NodeSubject != null ? child.NodeSubject : Resources.MsgSubjectGroup, PDFStringEncodeEnum.Unknown));

        // A group node reaching this branch with a null child list is written with no children.
        foreach (GroupNestingNode childchild in child.ChildNodes ?? new List<GroupNestingNode>())
        {
          returnVal.Add(ConvertToLogicalElement(childchild));
        }

        return returnVal;
      }
    }

    /// <summary>
    /// Utility function to walk a logical element PDFArray, replacing the
    /// first occurrence of one PDFName with another.
    /// </summary>
    /// <param name="pSequence">The array to walk.</param>
    /// <param name="pTarget">The name to replace.</param>
    /// <param name="pReplacement">The name to put in its place.</param>
    internal static void EditGroupArraySequence(PDFArray pSequence, PDFName pTarget, PDFName pReplacement)
    {
      if (pSequence != null)
      {
        // This is a depth-first walk. The return ends the scan of the current array only, so after
        // a nested array makes a replacement, the outer array keeps scanning and can replace
        // another match. Names are compared by Value, not by reference.
        for (int i = 0; i < pSequence.Length; i++)
        {
          PDFObject element = pSequence[i];
          if (element is PDFArray)
          {
            EditGroupArraySequence(element as PDFArray, pTarget, pReplacement);
          }
          else if (element is PDFName)
          {
            PDFName name = element as PDFName;
            if (name.Value == pTarget.Value)
            {
              // with the index of the current name, replace it with
              // the passed in replacement
              pSequence.RemoveAt(i);
              pSequence.Insert(i, pReplacement);
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// Test for content equality between nodes.
    /// </summary>
    /// <param name="obj">The object to test for equality.</param>
    /// <returns>True if the nodes are equivalent, false otherwise.</returns>
    public override bool Equals(object obj)
    {
      GroupNestingNode nodeCompare = obj as GroupNestingNode;

      // Markups are compared by reference. Child order is ignored: only the direct child count,
      // the number of markups found deeply and their membership must agree. Group subjects below
      // the top level are not compared.
      if (nodeCompare != null)
      {
        if (this.Markup != nodeCompare.Markup)
        {
          return false;
        }

        if (this.NodeSubject != nodeCompare.NodeSubject)
        {
          return false;
        }

        if ((this.ChildNodes == null) && (nodeCompare.ChildNodes != null))
        {
          return false;
        }

        if ((this.ChildNodes != null) && (nodeCompare.ChildNodes == null))
        {
          return false;
        }

        if ((this.ChildNodes != null) && (nodeCompare.ChildNodes != null))
        {
          if (this.ChildNodes.Count != nodeCompare.ChildNodes.Count)
          {
            return false;
          }

          // slightly more detailed check
          AnnotationMarkup[] local = this.GetChildMarkupsDeep();
          AnnotationMarkup[] compare = nodeCompare.GetChildMarkupsDeep();
          if (local.Length != compare.Length)
          {
            return false;
          }

          int eqCount = 0;
          foreach (AnnotationMarkup markup in local)
          {
            // Membership is tested with Contains, so duplicate markups on one side can still match
            // a differing set on the other when the lengths agree.
            if (compare.Contains(markup))
            {
              eqCount++;
            }
            else
            {
              return false;
            }
          }

          if (eqCount != local.Length)
          {
            return false; // redundant, but let's be clear about it
          }
        }

        return true;
      }

      return false;
    }


  }
}
