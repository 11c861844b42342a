/*
 * Represents a polygon markup annotation whose vertices, with optional Bezier handles, are read
 * from and written back to its PDF dictionary. Its appearance is produced three ways: as PDF
 * content by InitializeMainForm, called from RebuildData; as direct drawing by the nested renderer
 * when no appearance stream is used; and as a toolbar icon. ParseData derives the polygon type
 * from the IT and IT_EX names and RebuildData writes them back, so the two must stay in step.
 * Cloudy polygons replace the plain outline with a cloud built from the flattened curve. A Cloud9
 * polygon is paired with a Cloud9Friend that takes over rotation, display text and leader
 * placement, and the methods at the end compute leader start points for it.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Actions;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using DradeZa.Remote;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations
{
    public class AnnotationPolygon : AnnotationPolyBase, ITranslatable
    {
        #region Nested types

        /// <summary>
        /// Carries the shape options plus the vertex list into InitializeMainForm; RebuildData
        /// fills Points with the annotation's own m_oPoints list, so edits through it reach the
        /// annotation.
        /// </summary>
        internal class PolygonAppearanceOptions : AnnotationShapeBase.ShapeBaseAppearanceOptions
        {
            public List<PolyPointItem> Points;
        }

        /// <summary>
        /// Takes a snapshot of the annotation's drawing properties when it is built, so
        /// DrawNoApStream works only from these fields and never reads the annotation again; the
        /// point list and dash array are copied into new collections.
        /// </summary>
        private class NoApStreamRendererPolygon : INoApStreamRenderer
        {
            public NoApStreamRendererPolygon(AnnotationPolygon ann)
            {
                Color = ann.Color;
                InteriorColor = ann.InteriorColor;
                m_fBorderWidth = ann.m_fBorderWidth;
                m_eBlendMode = ann.m_eBlendMode;
                m_oPoints = ann.m_oPoints.ToList();
                m_fOpacity = ann.m_fOpacity;
                m_eBorderStyle = ann.m_eBorderStyle;
                IsCloudy = ann.IsCloudy;
                m_fBorderEffectIntensity = ann.m_fBorderEffectIntensity;
                m_fBorderPattern = ann.m_fBorderPattern?.ToArray();
                m_bBorderEffectInverted = ann.m_bBorderEffectInverted;
                Rect = ann.Rect;
            }

            public BBRectangleF Rect { get; private set; }

            private BBColor Color;
            private BBColor InteriorColor;
            private float m_fBorderWidth;

            private BlendModeEnum m_eBlendMode;

            private List<PolyPointItem> m_oPoints;
            private float m_fOpacity;
            private BorderStyleEnu m_eBorderStyle;
            private bool IsCloudy;
            private float m_fBorderEffectIntensity;
            private float[] m_fBorderPattern;
            private bool m_bBorderEffectInverted;

            /// <summary>
            /// Draws straight to the graphics object without an appearance stream. It does nothing
            /// for fewer than two points. Otherwise it adjusts the colors through pDrawParams,
            /// folds opacity into their alpha, sets up the pen, brush and blend state, and then
            /// draws either a cloud or the plain Bezier/line path. The path, pen and brush are
            /// disposed at the end on every path through the method.
            /// </summary>
            public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
            {
                BBColor color = pDrawParams.GetColor(Color);
                BBColor interiorColor = pDrawParams.GetColor(InteriorColor);
                bool borderVisible = m_fBorderWidth > 0;
                // The interior is filled only when the adjusted interior color is not transparent;
                // a transparent fill leaves interiorBrush null.
                bool interiorVisible = !IsColorTransparent(interiorColor);
                bool blendModeNonDefault = m_eBlendMode != BlendModeEnum.Normal;
                if (m_oPoints.Count > 1)
                {
                    IPDFBrush interiorBrush = null;
                    if (interiorVisible)
                    {
                        //apply transparency
                        if (m_fOpacity < 1)
                            interiorColor = BBColor.FromArgb((byte)((m_fOpacity) * 255), interiorColor);

                        interiorBrush = g.CreateBrush(interiorColor);
                    }
                    //apply transparency
                    if (m_fOpacity < 1)
                        color = BBColor.FromArgb((byte)((m_fOpacity) * 255), color);

                    // A zero border width gets a 0.01 pen so CreatePen always receives a positive
                    // width; the pen is still only used when borderVisible is true.
                    IPDFPen borderPen = g.CreatePen(color, m_fBorderWidth == 0 ? 0.01f : m_fBorderWidth);
                    if (m_eBorderStyle == BorderStyleEnu.Dashed)
                        borderPen.SetDashPattern(m_fBorderPattern, 0);

                    //perform blend mode
                    if (blendModeNonDefault)
                    {
                        // For any blend mode other than Normal, the same opacity-derived alpha is
                        // passed as both transparency values.
                        g.EnableBlendMode();
                        g.SetTransparencyState(m_eBlendMode, (byte)(m_fOpacity * 255), (byte)(m_fOpacity * 255));
                    }


                    IPDFGraphicsPath path = g.CreateGraphicsPath();

                    // The cloud is drawn only when the border effect is cloudy and its intensity
                    // is positive; a cloudy polygon with zero intensity falls through to the plain
                    // path.
                    if (IsCloudy && m_fBorderEffectIntensity > 0)
                    {
                        //The cloud plugin flattens control points for rendering
                        List<BBPointF> newCloudPoints = GraphicUtil.FlattenCurve(m_oPoints, CurveToleranceQuality.High);
                        // BuildCloud draws directly on g, so the empty path created above stays
                        // unused on this branch. A null result from FlattenCurve draws nothing.
                        if (newCloudPoints != null)
                            Annotation.BuildCloud(g, newCloudPoints.ToArray(), m_fBorderWidth, m_fBorderEffectIntensity, m_bBorderEffectInverted, Color, InteriorColor, false, interiorVisible);
                    }
                    else
                    {
                        // The plain path is built and drawn when there is a fill or a visible
                        // border.
                        if (m_oPoints.Count > 1 &&
                            (interiorVisible || borderVisible))
                        {
                            // Each segment runs from prevPoint to pi. A Bezier is used when either
                            // side has a handle, and a missing handle is replaced by an endpoint
                            // in the later branches; a straight line is used only when neither
                            // handle exists.
                            PolyPointItem prevPoint = m_oPoints[0];
                            for (int n = 1; n < m_oPoints.Count; n++)
                            {
                                PolyPointItem pi = m_oPoints[n];
                                if (prevPoint.HasControlPointNext && pi.HasControlPointPrev)
                                    path.AddBezier(prevPoint.Point, prevPoint.ControlPointNext, pi.ControlPointPrev, pi.Point);
                                else if (!prevPoint.HasControlPointNext && pi.HasControlPointPrev)
                                    path.AddBezier(prevPoint.Point, prevPoint.ControlPointNext, pi.ControlPointPrev, pi.Point);
                                else if (prevPoint.HasControlPointNext && !pi.HasControlPointPrev)
                                    path.AddBezier(prevPoint.Point, prevPoint.ControlPointNext, pi.Point, pi.Point);
                                else
                                    path.AddLine(prevPoint.Point, pi.Point);

                                prevPoint = pi;
                            }

                            // The closing segment from the last point back to the first follows
                            // the same handle rules, so a curved corner at the first vertex is
                            // kept; when neither handle exists, CloseFigure supplies the straight
                            // closing line.
                            PolyPointItem pi0 = m_oPoints[0];
                            if (pi0.HasControlPointPrev)
                            {
                                if (prevPoint.HasControlPointNext)
                                    path.AddBezier(prevPoint.Point, prevPoint.ControlPointNext, pi0.ControlPointPrev, pi0.Point);
                                else
                                    path.AddBezier(prevPoint.Point, prevPoint.Point, pi0.ControlPointPrev, pi0.Point);
                            }
                            else if (prevPoint.HasControlPointNext)
                                path.AddBezier(prevPoint.Point, prevPoint.ControlPointNext, pi0.Point, pi0.Point);


                            path.CloseFigure();

                            // The fill comes before the stroke so the border is painted over the
                            // interior rather than half covered by it.
                            if (interiorVisible)
                                g.FillPath(interiorBrush, path);

                            if (borderVisible)
                                g.DrawPath(borderPen, path);
                        }
                    }
                    path.Dispose();
                    borderPen.Dispose();
                    if (interiorBrush != null)
                        interiorBrush.Dispose();
                }
            }

        }

        #endregion Nested types

        #region Class Properties
        /// <summary>
        /// Values an annotation can take in m_ePolygonType; both cloud values turn on the cloudy
        /// border in the new-annotation constructor.
        /// </summary>
        public enum PolygonTypeEnum
        {
            None = 0,
            PolygonCloud = 1,
            PolygonCloud9 = 2,
        }

        public override AnnotationTypeEnu TYPE { get { return AnnotationTypeEnu.Polygon; } }

        public const string NAME = "DradeZa.Annotations.AnnotationPolygon";

        #region constants

        /// <summary>
        /// Intent name that ParseData matches to recognize a cloud polygon and that new cloud
        /// polygons write as IT.
        /// </summary>
        private const string POLYGON_TYPE_CLOUD = "PolygonCloud";

        /// <summary>
        /// Localized subject text that SetSubject refuses to overwrite when the type is None.
        /// </summary>
        public static readonly string MEASUREMENT_AREA = Resources.MsgSubjectMeasureArea;
        public static readonly string MEASUREMENT_VOLUME = Resources.MsgSubjectMeasureVolume;
        #endregion constants

        /// <summary>
        /// Created in both constructors; the leader and cloud point methods use it to denormalize
        /// the points and the rotation pivot.
        /// </summary>
        Cloud9Translator m_cCloud9Translator;

        public Cloud9Translator Cloud9Translator => m_cCloud9Translator;

        #region Controller Methods

        /// <summary>
        /// Returns the first vertex as the reference position, or BBPointF.Empty when there are no
        /// points.
        /// </summary>
        public BBPointF GetNormalizedPosition()
        {
            if (Points.Count == 0)
            {
                return BBPointF.Empty;
            }

            return Points[0].Point;
        }

        /// <summary>
        /// Moves every point by the negated displacement, so a displacement of (5, -3) moves a
        /// point at (10, 10) to (5, 13).
        /// </summary>
        public void RevertNormalizedPosition(BBPointF pDisplacement)
        {
            foreach (PolyPointItem pi in Points)
            {
                pi.Offset(-pDisplacement.X, -pDisplacement.Y);
            }
        }

        #endregion
        #endregion // Class Properties


        #region Control Variables
        /// <summary>
        /// Set by the new-annotation constructor, by ParseData from the IT/IT_EX names, and lowered
        /// to PolygonCloud by VerifyGroupStructure; RebuildData writes IT_EX from it.
        /// </summary>
        private PolygonTypeEnum m_ePolygonType; // new in Polygon
        #endregion // Control Variables

        #region Constructors
        /// <summary>
        /// Used when loading an existing dictionary; the type and intent are filled in later by
        /// ParseData, so only the translator is created here.
        /// </summary>
        internal AnnotationPolygon(Page pParent, PDFDictionary pDict)
            : base(pParent, pDict)
        {
            m_cCloud9Translator = new Cloud9Translator();
        }

        // for new annotations
        internal AnnotationPolygon(Page pParent, PolygonTypeEnum pPolygonType)
            : base(pParent)
        {
            // Both cloud types get a cloudy border of intensity 2 and the cloud intent name, which
            // RebuildData will write to IT.
            m_ePolygonType = pPolygonType;
            if (m_ePolygonType == PolygonTypeEnum.PolygonCloud ||
                m_ePolygonType == PolygonTypeEnum.PolygonCloud9)
            {
                m_eBorderEffect = BorderEffectEnum.Cloudy;
                m_fBorderEffectIntensity = 2f;
                m_sIT = POLYGON_TYPE_CLOUD;
            }

            if (m_ePolygonType == PolygonTypeEnum.PolygonCloud9 &&
                pParent.Document.IsRemote &&
                !(pParent.Document.RemoteDocument is BFXRemoteDocument))
            {
                // A Cloud9 polygon created in a remote document whose remote document is not a
                // BFXRemoteDocument has its remote id key dropped from the dictionary.
                m_oDict.Remove(KEY_REMOTE_ID);
            }

            m_cCloud9Translator = new Cloud9Translator();
        }
        #endregion // Constructors

        /// <summary>
        /// Time of the last cloud leader calculation; CalculateLeaderStart compares against it to
        /// throttle the cloud test. It starts at construction time.
        /// </summary>
        DateTime m_oPrevTime = DateTime.Now;
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            // Calling GetDataItem so any 'hidden contents' will be picked up on save
            GetDataItem(pDict, KEY_IT);
            GetDataItem(pDict, KEY_IT_EX);

            return base.GetData(pDict, pGetDataFlgs);
        }

        internal override void SetData(PDFDictionary pDict)
        {
            // Mirrors GetData by registering the IT and IT_EX items before the base class applies
            // the dictionary.
            SetDataItem(pDict, KEY_IT);
            SetDataItem(pDict, KEY_IT_EX);

            base.SetData(pDict);
        }

        /// <summary>
        /// If we have a Cloud9Friend, we should update its start position.
        /// </summary>
        public override void UpdateCloud9Friend()
        {
            if (Cloud9Friend != null)
            {
                Cloud9Friend.UpdateCloud9Start();
            }
        }

        
        /// <summary>
        /// Only a Cloud9 polygon with both the Cloud9 type and a friend present stops being treated
        /// as a group.
        /// </summary>
        public override bool TreatAsGroup => !IsValidCloud9();

        public override void SetLineStyle(ILineStyle pLineStyle)
        {
            base.SetLineStyle(pLineStyle);
            // The friend's start position depends on this polygon's line style, so it is refreshed
            // after the base change.
            UpdateCloud9Friend();
        }


        /// <summary>
        /// Cleared while a rotation is being passed to Cloud9Friend, so any nested set of Rotation
        /// during that time goes to base.Rotation instead of back into the friend.
        /// </summary>
        public bool AllowCloud9GroupRotation = true;
        public override float Rotation
        {
            get => base.Rotation;
            set
            {
                if (Cloud9Friend != null && AllowCloud9GroupRotation)
                {
                    AllowCloud9GroupRotation = false;
                    // The change in angle is added to the group rotation, not the absolute value.
                    // For example, moving from 30 to 50 adds 20, and a group rotation of 350
                    // becomes 370, which the check below wraps to 10.
                    float nAngle = value - Rotation;
                    float nNewRotation = Cloud9Friend.GroupRotation + nAngle;

                    if (nNewRotation > 360) nNewRotation -= 360;
                    if (nNewRotation < 0) nNewRotation += 360;

                    Cloud9Friend.GroupRotation = nNewRotation;
                    AllowCloud9GroupRotation = true;
                }
                else
                {
                    // Without a friend, or while the friend is being updated, the rotation is
                    // stored normally.
                    base.Rotation = value;
                }
            }
            
        }

        protected override TriggerReturnEnu ProcessTrigger(TriggerItem pTrigger, int pDocRotation, float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pControlPointsOnly, bool pSHIFTDown, bool pCTRLDown, bool pALTDown, bool pFireActions)
        {
            // we bypass the rotation of polygons if it is a cloud 9.  
            // The messages will be handled in the cloud 9
            if (Cloud9Friend != null)
            {
                // Forcing the ALT flag on for the base handler is how the trigger is changed when
                // a friend exists; the other modifier flags pass through unchanged.
                pALTDown = true;
            }

            return base.ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, pControlPointsOnly, pSHIFTDown, pCTRLDown, pALTDown, pFireActions);
        }

        #region New accessors
        public PolygonTypeEnum PolygonType { get { return m_ePolygonType; } }
        #endregion // New accessors

        #region Overrides

        // override ParseData
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            // The base parse runs first so the dictionary and points are loaded before the intent
            // is read and the hit tester is rebuilt.
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            //
            // Check for IT (Intent) tag if set (DEVEL-30)
            //
            PDFName vName_IT = m_oDoc.GetXRefItem(m_oDict[KEY_IT]) as PDFName;
            if (vName_IT != null)
            {
                m_sIT = vName_IT.Value;
                // Only the cloud intent keeps a cloud type. An IT_EX name equal to KEY_POLYTEXT
                // raises it to Cloud9, and any other intent name resets the type to None.
                if (m_sIT == POLYGON_TYPE_CLOUD)
                {
                    m_ePolygonType = PolygonTypeEnum.PolygonCloud;
                    vName_IT = m_oDoc.GetXRefItem(m_oDict[KEY_IT_EX]) as PDFName;
                    if (vName_IT != null &&
                        vName_IT.Value == KEY_POLYTEXT)
                    {
                        m_ePolygonType = PolygonTypeEnum.PolygonCloud9;
                    }
                }
                else
                {
                    m_ePolygonType = PolygonTypeEnum.None;
                }
            }
            else
            {
                // With no IT name the intent is cleared, but m_ePolygonType keeps whatever value
                // it already had.
                m_sIT = null;
            }

            // The hit tester depends on the interior color, hatch and cloud state just parsed, so
            // it is rebuilt at the last cached scale.
            CreateHitTester(m_fCachedHitTesterScale);
        }

        // override SupportedProperties
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                // Flags for every property this polygon lets the user edit, including fill, hatch,
                // rotation, mirroring and blend mode.
                return AnnotationPropertyEnu.Color |
                    AnnotationPropertyEnu.ColorFill |
                    AnnotationPropertyEnu.Opacity |
                    AnnotationPropertyEnu.OpacityFill |
                    AnnotationPropertyEnu.LineWidth |
                    AnnotationPropertyEnu.LineStyle |
                    AnnotationPropertyEnu.LineEffect |
                    AnnotationPropertyEnu.Rotation |
                    AnnotationPropertyEnu.LayoutLocation |
                    AnnotationPropertyEnu.LayoutSize |
                    AnnotationPropertyEnu.Mirror |
                    AnnotationPropertyEnu.HatchPattern |
                    AnnotationPropertyEnu.BlendMode|
                    AnnotationPropertyEnu.LineStyleCustom;
            }
        }
        #endregion // Overrides

        #region Misc public methods

        // override SetSubject
        public override void SetSubject()
        {
            // Picks the localized subject for the type and then encodes it into the Subj entry of
            // the dictionary.
            PolygonTypeEnum t = m_ePolygonType;
            switch (t)
            {
                case PolygonTypeEnum.None:
                    // don't overwrite area measuring Polygon subject
                    if (m_oDict[KEY_SUBJ] is PDFString)
                        if (((PDFString)m_oDict[KEY_SUBJ]).Value == MEASUREMENT_AREA) return;
                    // Reached only when the existing subject is not the area-measurement text; in
                    // that case the method returns above and leaves the dictionary untouched.
                    m_sSubject = Resources.MsgSubjectPolygon;
                    break;
                case PolygonTypeEnum.PolygonCloud:
                    m_sSubject = Resources.MsgSubjectCloud;
                    break;
                case PolygonTypeEnum.PolygonCloud9:
                    m_sSubject = Resources.MsgSubjectCloud9;
                    break;
            }
            m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
        }

        // override CreateDefault
        protected override void CreateDefault()
        {
            // The base defaults are written first and then overridden with the Polygon subtype and
            // a starting shape.
            base.CreateDefault();

            m_oDict[KEY_SUBTYPE] = new PDFName("Polygon", false);

            // The Vertices array holds x, y pairs, so these six numbers give the triangle (0,0),
            // (100,0), (50,50).
            PDFArray v = new PDFArray();
            v.Add(new PDFNumberFloat(0));
            v.Add(new PDFNumberFloat(0));
            v.Add(new PDFNumberFloat(100));
            v.Add(new PDFNumberFloat(0));
            v.Add(new PDFNumberFloat(50));
            v.Add(new PDFNumberFloat(50));
            m_oDict[KEY_VERTICES] = v;
        }

        /// <summary>
        /// A polygon with a transparent interior and no hatch uses the base hit tester. Otherwise a
        /// filled-area tester is built from the flattened points, so clicks inside the shape hit.
        /// Cloudy polygons additionally get the cloud bumps as ellipses.
        /// </summary>
        protected override void CreateHitTester(float pScale)
        {
            if (IsColorTransparent(InteriorColor) && !HasHatchPattern)
            {
                base.CreateHitTester(pScale);
            }
            else
            {
            // The scale is cached so ParseData can rebuild the tester later, and any old tester is
            // disposed before being replaced.
            m_fCachedHitTesterScale = pScale;
            if (m_oHitTester != null)
            {
                m_oHitTester.Dispose();
                m_oHitTester = null;
            }
            
                // A non-positive scale leaves the tester null. A non-null but empty flattened list
                // also leaves it null, while a null list gives an empty tester.
                if (pScale > 0)
                { 
                    if (m_oPointsAAFlat != null)
                    {
                        if (m_oPointsAAFlat.Count > 0)
                        {
                            int pointsCount = m_oPointsAAFlat.Count;
                            m_oHitTester = WinHitTestFactory.CreatePointsHitTester(m_oPointsAAFlat);

                            // By default the border extends half its width on each side of the
                            // edge. A line style can move these offsets depending on whether the
                            // points wind clockwise.
                            float left = m_fBorderWidth / 2;
                            float right = m_fBorderWidth / 2;
                            if (m_oLineStyleData != null)
                            {
                                bool clockwise = GraphicUtil.IsPolygonClockWise(m_oPointsAAFlat);
                                m_oLineStyleData.GetBorderOffsets(clockwise, m_fBorderWidth, out left, out right);
                            }

                            for (int i = 1; i < pointsCount; i++)
                            {
                                // Each edge is added with the border offsets. The extra call after
                                // the loop adds the closing edge from the last point back to the
                                // first.
                                m_oHitTester.UnionLine(m_oPointsAAFlat[i - 1], m_oPointsAAFlat[i], left, right, pScale);
                            }
                            m_oHitTester.UnionLine(m_oPointsAAFlat[pointsCount - 1], m_oPointsAAFlat[0], left, right, pScale);
                        }
                    }
                    else
                    {
                        m_oHitTester = WinHitTestFactory.CreateEmpty();
                    }
                }
            }

            // The cloud ellipses are added after either branch, so they also extend a base tester;
            // they need a positive scale and at least one flattened point.
            if (pScale > 0 && IsCloudy && m_oPointsAAFlat != null && m_oPointsAAFlat.Count > 0)
            {
                float radius;
                BBPointF[] cloudPoints = GetCloudyPoints(m_oPointsAAFlat.ToArray(), m_fBorderEffectIntensity, m_bBorderEffectInverted, out radius, false);
                if (cloudPoints != null)
                {
                    m_oHitTester.UnionEllipses(cloudPoints, radius);
                }
            }
        }

        /// <summary>
        /// When paired with a Cloud9Friend, the friend's text is shown in place of the polygon's
        /// own.
        /// </summary>
        public override string DisplayText => Cloud9Friend == null
                    ? base.DisplayText
                    : Cloud9Friend.DisplayText;

        // override DrawProperties(APDFGraphics, BBRectangle)
        // annotation object's representative icon for the tool bar items
        public override void DrawProperties(APDFGraphics pPDFGraphics, BBRectangle pRect)
        {
            // Draws a five-point house-like outline as the toolbar icon, either as a cloud or as a
            // plain filled and stroked path.
            if (IsCloudy)
            {
                // The cloud icon is square and sized from the height; a height of 32 gives size
                // (int)20 and offset about 3.56, and the square is shifted right by a tenth of the
                // width.
                int size = (int)(pRect.Height / 1.6f);
                float offset = pRect.Height / 9f;
                BBRectangle rect = new BBRectangle(pRect.X + (pRect.Width - size) / 2 + pRect.Width / 10, pRect.Y + 2, size, size);
                BBPointF[] pts = new BBPointF[5];
                if(m_bBorderEffectInverted)
                {
                   
                    // An inverted cloud pushes its bumps outward, so each point is moved out by a
                    // UI-scaled margin to keep the icon shape roughly the same size.
                    int effectOffset = FormsUtil.ScaleUIHiRes(4);
                    pts[0] = new BBPointF(rect.X - effectOffset, rect.Y + rect.Height / 3 - offset - effectOffset);
                    pts[1] = new BBPointF(rect.X - effectOffset, rect.Y + rect.Height + offset + effectOffset);
                    pts[2] = new BBPointF(rect.X + rect.Width + effectOffset, rect.Y + rect.Height + offset + effectOffset);
                    pts[3] = new BBPointF(rect.X + rect.Width + effectOffset, rect.Y + rect.Height / 3 - offset - effectOffset);
                    pts[4] = new BBPointF(rect.X + rect.Width / 2, rect.Y - offset - effectOffset);   

                }
                else
                {
                    pts[0] = new BBPointF(rect.X, rect.Y + rect.Height / 3 - offset);
                    pts[1] = new BBPointF(rect.X, rect.Y + rect.Height - offset);
                    pts[2] = new BBPointF(rect.X + rect.Width, rect.Y + rect.Height - offset);
                    pts[3] = new BBPointF(rect.X + rect.Width, rect.Y + rect.Height / 3 - offset);
                    pts[4] = new BBPointF(rect.X + rect.Width / 2, rect.Y - offset);
                }

                // Cloud9 icons always use intensity 1; other clouds use the annotation's own
                // intensity.
                float intensity = m_ePolygonType == PolygonTypeEnum.PolygonCloud9 ? 1 : m_fBorderEffectIntensity;
                Annotation.BuildCloud(pPDFGraphics, pts, m_fBorderWidth, intensity, m_bBorderEffectInverted, Color, InteriorColor, false, !IsColorTransparent(InteriorColor));
            }
            else
            {
                // The plain icon is a square as tall as pRect, centred horizontally and raised by
                // one pixel.
                BBRectangle rectIcon = new BBRectangle(pRect.X + (pRect.Width - pRect.Height) / 2,
                                                       pRect.Y - 1,
                                                       pRect.Height,
                                                       pRect.Height);

                BBPointF[] pts = new BBPointF[5];
                pts[0] = new BBPointF(rectIcon.X,
                                      rectIcon.Y + rectIcon.Height / 3);
                pts[1] = new BBPointF(rectIcon.X,
                                      rectIcon.Y + rectIcon.Height);
                pts[2] = new BBPointF(rectIcon.X + rectIcon.Width,
                                      rectIcon.Y + rectIcon.Height);
                pts[3] = new BBPointF(rectIcon.X + rectIcon.Width,
                                      rectIcon.Y + rectIcon.Height / 3);
                pts[4] = new BBPointF(rectIcon.X + rectIcon.Width / 2,
                                      rectIcon.Y);

                IPDFGraphicsPath path = pPDFGraphics.CreateGraphicsPath();
                path.AddLines(pts);
                path.CloseFigure();

                // The fill is painted before the border, and each is skipped when its color is
                // transparent or the width is zero.
                if (!IsColorTransparent(InteriorColor))
                {
                    using (IPDFBrush brush = pPDFGraphics.CreateBrush(InteriorColor))
                    {
                        pPDFGraphics.FillPath(brush, path);
                    }
                }
                if (m_fBorderWidth > 0)
                {
                    IPDFPen pen = pPDFGraphics.CreatePen(Color, m_fBorderWidth);
                    if (m_eBorderStyle == BorderStyleEnu.Dashed)
                        pen.SetDashPattern(m_fBorderPattern, 0);
                    pPDFGraphics.DrawPath(pen, path);
                    pen.Dispose();
                }
                path.Dispose();
            }
        }



        #endregion // Misc public methods

        #region Appearance methods
        /// <summary>
        /// Runs the base RebuildData directly, without the polygon's own appearance and dictionary
        /// steps in the override.
        /// </summary>
        protected void BaseRebuildData()
        {
            base.RebuildData();
        }

        /// <summary>
        /// Writes the polygon's PDF content into a new builder, stores it as gfo.MainPCB, and sets
        /// gfo.BBox from it with the border width taken into account. It sets opacity, stroke, dash
        /// and fill state first, then emits one of three outlines: a cloud, a line-style rendering,
        /// or a plain path.
        /// </summary>
        internal static void InitializeMainForm(GroupFormObject gfo, PolygonAppearanceOptions options)
        {
            FormObject main = gfo.Main;
            PDFContentBuilder pcb = new PDFContentBuilder();

            // Either opacity below or above 1 references the extended graphics state; when both
            // are 1, any leftover state entry is removed so an earlier alpha no longer applies.
            if (options.Opacity != 1 || options.OpacityFill != 1)
            {
                PDFExtendedGraphicsState gs = GetExtendedGraphicsState(main);
                gs.AlphaFill = options.OpacityFill;
                gs.AlphaStroke = options.Opacity;
                pcb.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
            }
            else if (main.GetResource(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME) is PDFDictionary)
            {
                main.SetResourcePtr(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME, null);
            }

            pcb.SetStrokeRGB(options.Color);

            pcb.SetLineWidth(options.BorderWidth);
            if (options.BorderStyle == BorderStyleEnu.Dashed)
                pcb.SetDashPattern(options.BorderPattern, 0);


            bool doFill = false;
            // A hatch pattern takes precedence over the interior color as the fill. Without either
            // one, doFill stays false and the shape is only stroked.
            if (options.HatchPatternResourceKey != null)
            {
                pcb.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
                pcb.SetFillColor(options.HatchPatternResourceKey);
                doFill = true;
            }
            else if (!IsColorTransparent(options.InteriorColor))
            {
                pcb.SetFillRGB(options.InteriorColor);
                doFill = true;
            }
            
            
            if (options.IsCloudy)
            {
                // Clouds are flattened at Normal quality here, while the direct renderer and the
                // leader methods use High.
                List<BBPointF> newCloudPoints = GraphicUtil.FlattenCurve(options.Points, CurveToleranceQuality.Normal);
                if (newCloudPoints != null)
                    Annotation.BuildCloud(pcb, newCloudPoints.ToArray(), options.BorderWidth, options.BorderEffectIntensity, options.IsBorderEffectInverted, options.InteriorColor, false, doFill);


                // Bezier handles can lie outside the cloud, so they are added to the bounding box
                // to make the BBox cover the full curve.
                foreach(var point in options.Points)
                {
                    if (point.HasControlPointPrev)
                        pcb.ExtendBoundingBox(point.ControlPointPrev);
                    if (point.HasControlPointNext)
                        pcb.ExtendBoundingBox(point.ControlPointNext);
                }    

            }
            else
            {
                bool isPolygonVisible = true;

                if (options.LineStyleData != null)
                {
                    // With a line style, the builder path is used only for the fill, and the
                    // outline is rendered separately by LineStyleData; with one point or no fill,
                    // nothing is filled.
                    if(options.Points.Count > 1 & doFill)
                    {
                        var prevPoint = options.Points[0];
                        pcb.MoveTo(prevPoint.Point);

                        for (int i = 1; i < options.Points.Count; i++)
                        {
                            var pi = options.Points[i];
                            // A PDF curve needs two control points, so a missing handle is
                            // replaced by the segment's start point or its end point.
                            if (prevPoint.HasControlPointNext && pi.HasControlPointPrev)
                                pcb.CurveTo(prevPoint.ControlPointNext, pi.ControlPointPrev, pi.Point);
                            else if (!prevPoint.HasControlPointNext && pi.HasControlPointPrev)
                                pcb.CurveTo(prevPoint.Point, pi.ControlPointPrev, pi.Point);
                            else if (prevPoint.HasControlPointNext && !pi.HasControlPointPrev)
                                pcb.CurveTo(prevPoint.ControlPointNext, pi.Point, pi.Point);
                            else
                                pcb.LineTo(pi.Point);

                            prevPoint = pi;
                        }

                        // The closing segment back to the first point follows the same handle
                        // rules, and ClosePath then finishes the figure before the fill.
                        var pi0 = options.Points[0];
                        if (pi0.HasControlPointPrev)
                        {
                            if (prevPoint.HasControlPointNext)
                                pcb.CurveTo(prevPoint.ControlPointNext, pi0.ControlPointPrev, pi0.Point);
                            else
                                pcb.CurveTo(prevPoint.Point, pi0.ControlPointPrev, pi0.Point);
                        }
                        else if (prevPoint.HasControlPointNext)
                            pcb.CurveTo(prevPoint.ControlPointNext, pi0.Point, pi0.Point);
                        pcb.ClosePath();
                        pcb.Fill();
                    }   
                    options.LineStyleData.Render(options.PageRotation, main, pcb, options.Points, /*closed*/true, options.Color, 
                        options.BorderWidth, options.Opacity, options.OpacityFill);
                     // Once the line style has drawn the outline, the plain outline is no longer
                     // wanted.
                     isPolygonVisible = false;
                }
                else 
                {

                    // Builds the same Bezier/line outline as the line-style branch, but here the
                    // resulting path may be stroked as well as filled.
                    if (options.Points.Count > 1 && (isPolygonVisible || doFill))
                    {
                        var prevPoint = options.Points[0];
                        pcb.MoveTo(prevPoint.Point);

                        for (int i = 1; i < options.Points.Count; i++)
                        {
                            var pi = options.Points[i];
                            if (prevPoint.HasControlPointNext && pi.HasControlPointPrev)
                                pcb.CurveTo(prevPoint.ControlPointNext, pi.ControlPointPrev, pi.Point);
                            else if (!prevPoint.HasControlPointNext && pi.HasControlPointPrev)
                                pcb.CurveTo(prevPoint.Point, pi.ControlPointPrev, pi.Point);
                            else if (prevPoint.HasControlPointNext && !pi.HasControlPointPrev)
                                pcb.CurveTo(prevPoint.ControlPointNext, pi.Point, pi.Point);
                            else
                                pcb.LineTo(pi.Point);

                            prevPoint = pi;
                        }

                        var pi0 = options.Points[0];
                        if (pi0.HasControlPointPrev)
                        {
                            if (prevPoint.HasControlPointNext)
                                pcb.CurveTo(prevPoint.ControlPointNext, pi0.ControlPointPrev, pi0.Point);
                            else
                                pcb.CurveTo(prevPoint.Point, pi0.ControlPointPrev, pi0.Point);
                        }
                        else if (prevPoint.HasControlPointNext)
                            pcb.CurveTo(prevPoint.ControlPointNext, pi0.Point, pi0.Point);
                    }

                    // With zero border width only the fill is emitted. Otherwise the path is
                    // closed and stroked, and also filled when doFill is set.
                    if (options.BorderWidth == 0 || !isPolygonVisible)
                    {
                        if (doFill)
                        {
                            pcb.ClosePath();
                            pcb.Fill();
                        }
                    }
                    else
                    {
                        if (doFill)
                            pcb.CloseFillStroke();
                        else
                            pcb.CloseStroke();
                    }
                }
            }
            gfo.MainPCB = pcb;
            // The bounding box is taken from the finished content, with the border width included
            // so the stroke is not cut off.
            gfo.BBox = gfo.MainPCB.GetBoundingBox(options.BorderWidth);

        }

        // override RebuildData
        protected override void RebuildData()
        {
            // Rebuilds the normal appearance. It sets up the hatch resource, builds the main form
            // content, shifts the points by the offset the form rebuild returns, and writes the
            // subtype and intent names before calling the base RebuildData last.
            bool blendModeNonDefault = m_eBlendMode != BlendModeEnum.Normal;
            GroupFormObject gfo = GetGroupFormObjects(blendModeNonDefault);

            if (HasHatchPattern)
            {
                // A fresh hatch is built from the hatch color, interior color, combined annotation
                // and page rotation, and scale. Otherwise the previously built pattern is reused
                // through m_oHatchPtr with the current rotation and scale.
                if (RebuildHatch)
                {
                    TilingCellBuilder hatchBuilder = GetTilingPattern(gfo.Main, KEY_PATTERN_RESOURCE);
                    m_oHatchPtr = hatchBuilder.PDFXRefPtr;
                    m_oHatch.BuildPattern(hatchBuilder, m_oHatchColor, InteriorColor, m_fRotation + m_oPage.Rotate, m_fHatchScale);
                }
                else
                {
                    //from the previous hatch build, lock it down so  it won't move
                    SetTilingPattern(gfo.Main, m_oHatchPtr, KEY_PATTERN_RESOURCE, m_fRotation + m_oPage.Rotate, m_fHatchScale);
                }
            }
            else
            {
                //it does not use hatch patterns so let it go
                DeleteTilingPattern(gfo.Main, KEY_PATTERN_RESOURCE);
            }

            // Points is the annotation's own list, so the offset applied after RebuildFormObject
            // also changes what these options refer to.
            PolygonAppearanceOptions options = new PolygonAppearanceOptions
            {
                BlendMode = m_eBlendMode,
                Opacity = m_fOpacity,
                OpacityFill = m_fOpacityFill,
                BorderEffect = m_eBorderEffect,
                IsBorderEffectInverted = m_bBorderEffectInverted,
                BorderEffectIntensity = m_fBorderEffectIntensity,
                BorderPattern = m_fBorderPattern,
                BorderStyle = m_eBorderStyle,
                BorderWidth = m_fBorderWidth,
                Color = Color,
                HatchPatternResourceKey = HasHatchPattern ? KEY_PATTERN_RESOURCE : null,
                InteriorColor = InteriorColor,
                Points = m_oPoints,
                LineStyleData = m_oLineStyleData,
                PageRotation = m_oPage.Rotate
            };

            InitializeMainForm(gfo, options);

            // RebuildFormObject returns an offset that is added to every vertex afterwards,
            // keeping the stored points in step with the rebuilt form.
            BBPointF normalizeOffset = RebuildFormObject(gfo, "N", m_eBlendMode, 1.0f, 1.0f);

            foreach (PolyPointItem pi in m_oPoints)
            {
                pi.Offset(normalizeOffset.X, normalizeOffset.Y);
            }

            m_oDict[KEY_SUBTYPE] = new PDFName("Polygon", false);
            // IT is written only for a non-empty intent name, and IT_EX only for Cloud9; otherwise
            // both keys are removed so the dictionary matches what ParseData will read back.
            if (m_sIT != null && m_sIT.Length > 0)
            {
                // For all new annotations we will be including IT. (DEVEL-30)
                m_oDict[KEY_IT] = new PDFName(m_sIT, false);
            }
            else
            {
                m_oDict.Remove(KEY_IT);
            }
            if (m_ePolygonType == PolygonTypeEnum.PolygonCloud9)
            {
                m_oDict[KEY_IT_EX] = new PDFName(KEY_POLYTEXT, false);
            }
            else
            {
                m_oDict.Remove(KEY_IT_EX);
            }

            // The base rebuild runs after the dictionary entries are set, so it sees the final
            // Subtype, IT and IT_EX values.
            base.RebuildData();

        }
        #endregion // Appearance methods

        #region Group Members

        /// <summary>
        /// The friend's rebuild flag is cleared before Edit and Rebuild, so the request is marked
        /// as handled before the friend rebuilds.
        /// </summary>
        protected override void DoGroupFriendRebuild()
        {
            if (Cloud9Friend != null)
            {
                Cloud9Friend.RequiresGroupFriendRebuild = false;
                Cloud9Friend.Edit();
                Cloud9Friend.Rebuild();
            }
        }

        internal override void VerifyGroupStructure()
        {
            // A Cloud9 polygon without a friend is either swapped with its single Cloud9 free-text
            // groupie when the pair is inverted, or lowered to a plain cloud.
            if (m_ePolygonType == PolygonTypeEnum.PolygonCloud9 &&
                Cloud9Friend == null)
            {
                if (IsInvertedCloud9())
                {
                    // if we were just found to be missing the FreeText which could have been unable to load for whatever reason
                    // we'll just swap ourselves around at this point.  This uses PDF keys to save out the group data
                    AnnotationMarkup.SwapGroupPrimaryNoRebuild(m_oGroupies[0], this);
                }
                else
                {
                    // this annotion will be respresented as a regular polygon
                    m_ePolygonType = PolygonTypeEnum.PolygonCloud;
                }
            }
        }

        internal static bool IsCloud9(Annotation pAnn)
        {
            // True only for a polygon that IsValidCloud9 accepts; any other annotation type gives
            // false.
            return pAnn is AnnotationPolygon && ((AnnotationPolygon)pAnn).IsValidCloud9();
        }

        public bool IsValidCloud9()
        {
            return m_ePolygonType == PolygonTypeEnum.PolygonCloud9 && Cloud9Friend != null;
        }

        /// <summary>
        /// Checks to see if this cloud is backwards.
        /// </summary>
        /// <returns></returns>
        internal bool IsInvertedCloud9()
        {
            // True only for a Cloud9 polygon with exactly one groupie, when that groupie is a
            // free-text annotation of the Cloud9 free-text type.
            if(m_ePolygonType == PolygonTypeEnum.PolygonCloud9 &&
               m_oGroupies.Count == 1 &&
               m_oGroupies[0] is AnnotationFreeText &&
               ((AnnotationFreeText)m_oGroupies[0]).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
            {
                return true;
            }

            return false;
        }
        #endregion // Group Members


        #region PDF Utility Methods

        public override INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, ILargeImageTracker pImageTracker)
        {
            // A new renderer is built on each call, so it reflects the properties at the moment of
            // the call.
            return new NoApStreamRendererPolygon(this);
        }

        #endregion PDF Utility Methods
        #region methods to support hit testing for Cloud9

        /// <summary>
        /// Finds the closest point on the inside of the polygon that does not intersect with the cloudy line if the line is drawn outside.
        /// </summary>
        /// <param name="pLeaderKnee">The leader knee.</param>
        /// <returns></returns>
        public BBPointF CalculateLeaderStart(BBPointF pLeaderKnee, bool pForceCloudyTest = true)
        {
            // The polygon result always comes first; for cloudy polygons it is then refined
            // against the cloud outline, using the flattened points and matrix from the first
            // step.
            BBMatrix rotationMatrix;
            List<BBPointF> allFlattenedPoints;
            BBPointF closestPolyPoint = CalculateLeaderStartPoly(pLeaderKnee, out allFlattenedPoints, out rotationMatrix);

            if (IsCloudy)
            {
                // The cloud test runs when the last one took under 4 ms, when more than a second
                // has passed since it, or whenever pForceCloudyTest is true. Otherwise the polygon
                // point is returned, so throttling applies only when callers pass false.
                double timeDiff = DateTime.Now.Subtract(m_oPrevTime).TotalSeconds;

                if ((m_iPrevTimeLength < 4 || timeDiff > 1) || pForceCloudyTest)
                {
                    Stopwatch timer = Stopwatch.StartNew();
                    closestPolyPoint = CalculateLeaderStartCloud(pLeaderKnee, allFlattenedPoints, rotationMatrix, closestPolyPoint);
                    timer.Stop();
                    m_iPrevTimeLength = timer.ElapsedMilliseconds;
                    m_oPrevTime = DateTime.Now;
                }
            }

            return closestPolyPoint;
        }

        /// <summary>
        /// Duration in milliseconds of the last cloud test, read by the throttle in
        /// CalculateLeaderStart.
        /// </summary>
        private long m_iPrevTimeLength = 0;

        /// <summary>
        /// Finds the closest point on a polygon going in the direction of the knee
        /// </summary>
        /// <param name="pLeaderKnee">The leader knee normalized.</param>
        /// <param name="pFlattenedPoints">Outputs the denormalized rotated points for the polygon created by the control points</param>
        /// <param name="pRotationMatrix">Outputs a matrix which will rotate back.</param>
        /// <returns>A closest point on the polygon to the knee.</returns>
        public BBPointF CalculateLeaderStartPoly(BBPointF pLeaderKnee, out List<BBPointF> pFlattenedPoints, out BBMatrix pRotationMatrix)
        {
            // A copy of the point list is denormalized through the translator, together with the
            // rotation pivot at scale 1, so the work is done in the same space as the knee.
            List<PolyPointItem> items = new List<PolyPointItem>(m_oPoints);
            Cloud9Translator.DenormalizeItems(items);
            BBPointF[] pivot = new BBPointF[] { RotationPoint };
            Cloud9Translator.Denormalize(pivot, 1.0f);
            //I did not want to constantly be flattening it so I stored off the flattened points.
            pFlattenedPoints = GraphicUtil.FlattenCurve(items, CurveToleranceQuality.High);

            // Rotating by the negative of Rotation about the pivot turns the shape back to its
            // unrotated orientation before the nearest-point search.
            pRotationMatrix = BBMatrix.Identity;
            pRotationMatrix.RotateAt(-Rotation, pivot[0]);
            BBPointF[] rotatedPolygonPoints = pFlattenedPoints.ToArray();
            pRotationMatrix.TransformPoints(rotatedPolygonPoints);

            //Get the closest point on the poly
            float shortestDist = float.MaxValue;
            BBPointF closestPolyPoint = new BBPointF();
            // Each pair of consecutive rotated points is one segment. The knee is projected onto
            // it, and when the projection falls outside the segment's x or y range, the nearer
            // endpoint is used instead.
            for (int i = 0; i < rotatedPolygonPoints.Length - 1; i++)
            {
                BBPointF lineStart = rotatedPolygonPoints[i];
                BBPointF lineEnd = rotatedPolygonPoints[i + 1];
                BBPointF normal = GraphicUtil.GetNormalOnLine(lineStart, lineEnd, pLeaderKnee);

                // if the normal isn't in bounds, pick an end point
                if (!(GraphicUtil.Bounded(lineStart.X, lineEnd.X, normal.X) && GraphicUtil.Bounded(lineStart.Y, lineEnd.Y, normal.Y)))
                {
                    float startDist = GraphicUtil.LineLengthSquared(lineStart, pLeaderKnee);
                    float endDist = GraphicUtil.LineLengthSquared(lineEnd, pLeaderKnee);

                    if (startDist < endDist)
                    {
                        normal = lineStart;
                    }
                    else
                    {
                        normal = lineEnd;
                    }
                }

                // Squared distances are enough for comparing, so no square root is taken; with
                // fewer than two points, the default BBPointF is returned.
                float dist = GraphicUtil.LineLengthSquared(pLeaderKnee, normal);
                if (dist < shortestDist)
                {
                    shortestDist = dist;
                    closestPolyPoint = normal;
                }
            }
            return closestPolyPoint;
        }

        /// <summary>
        /// Finds the closest point on a cloudy polygon going in the direction of the knee
        /// </summary>
        /// <param name="pLeaderKnee">The leader knee normalized</param>
        /// <param name="pFlattenedPoints">The denormalized points for the polygon created by the control points</param>
        /// <param name="pRotationMatrix">A matrix which will rotate back.</param>
        /// <returns>A closest point on the polygon to the knee.</returns>
        public BBPointF CalculateLeaderStartCloud(BBPointF pLeaderKnee, List<BBPointF> pFlattenedPoints, BBMatrix pRotationMatrix, BBPointF pClosestPolyPoint)
        {
            // The cloud is built from the flattened points and then transformed with the same
            // matrix used in CalculateLeaderStartPoly.
            BBPointF[] cloudyPoints = Annotation.BuildCloudHelper(pFlattenedPoints.ToArray(), BorderEffectIntensity, BorderEffectInverted, false);

            //Rotate the cloudy points back to their initial position in the doc
            pRotationMatrix.TransformPoints(cloudyPoints);

            //create a line pretty long
            BBPointF offset = new BBPointF(pClosestPolyPoint.X - pLeaderKnee.X, pClosestPolyPoint.Y - pLeaderKnee.Y);
            // The probe line runs from the knee through the polygon point and as far again beyond
            // it; a knee at (0,0) and polygon point at (10,0) give an end at (20,0).
            BBPointF longLine = new BBPointF(pClosestPolyPoint.X + offset.X, pClosestPolyPoint.Y + offset.Y);

            float shortestDist = float.MaxValue;
            BBPointF closestPolyPoint = new BBPointF();
            //Get the crossing point closest to the knee.

            for (int i = 0; i < cloudyPoints.Length; i++)
            {
                BBPointF lineStart = cloudyPoints[i];
                //don't go out of bound
                BBPointF lineEnd = cloudyPoints[(i + 1) % cloudyPoints.Length];
                BBPointF crossPoint;
                // A crossing counts only if it also lies within the edge's x and y range; the
                // nearest one to the knee wins.
                if (GraphicUtil.LinesCross(pLeaderKnee, longLine, lineStart, lineEnd, false, out crossPoint) &&
                    GraphicUtil.Bounded(lineStart.X, lineEnd.X, crossPoint.X) &&
                    GraphicUtil.Bounded(lineStart.Y, lineEnd.Y, crossPoint.Y))
                {
                    float dist = GraphicUtil.LineLengthSquared(crossPoint, pLeaderKnee);
                    if (dist < shortestDist)
                    {
                        shortestDist = dist;
                        closestPolyPoint = crossPoint;
                    }
                }
            }
            //Check we found a valid point, if not return the original point
            if (shortestDist < float.MaxValue)
            {
                return closestPolyPoint;
            }
            else
            {
                // When no cloud edge crosses the probe line, the polygon point passed in is
                // returned unchanged.
                return pClosestPolyPoint;
            }
        }

        /// <summary>
        /// Gets the cloudy points for the polygon
        /// </summary>
        /// <returns></returns>
        public BBPointF[] GetCloudyPoints()
        {
            // A non-cloudy polygon yields an empty array, not null.
            if (!IsCloudy)
            {
                return new BBPointF[0];
            }

            // The points and pivot are denormalized and flattened at High quality, the same way as
            // in CalculateLeaderStartPoly.
            List<PolyPointItem> items = new List<PolyPointItem>(m_oPoints);
            Cloud9Translator.DenormalizeItems(items);
            BBPointF[] pivot = new BBPointF[] { RotationPoint };
            Cloud9Translator.Denormalize(pivot, 1.0f);
            List<BBPointF> allFlattenedPoints = GraphicUtil.FlattenCurve(items, CurveToleranceQuality.High);

            BBMatrix rotationMatrix = BBMatrix.Identity;
            rotationMatrix.RotateAt(-Rotation, pivot[0]);
            BBPointF[] rotatedPolygonPoints = allFlattenedPoints.ToArray();
            rotationMatrix.TransformPoints(rotatedPolygonPoints);
            // The cloud is built from the flattened, unrotated list, with the annotation's own
            // border intensity and inversion setting.
            return Annotation.BuildCloudHelper(allFlattenedPoints.ToArray(), BorderEffectIntensity, BorderEffectInverted, false);
        }


        #endregion methods to support hit testing for Cloud9
    }
}
