/*
 * Models an ellipse annotation that fills its rectangle: it edits that rectangle, writes the PDF
 * appearance content, hit-tests clicks and draws previews. Editing methods call Edit, replace
 * m_rRectangle, then call Rebuild. RebuildData sets up the hatch pattern resource, copies the
 * annotation's fields into options for InitializeMainForm, then writes the RD insets from the
 * resulting bounding box. A hit tester is cached for the last view scale and rebuilt after
 * parsing. A nested renderer copies the drawing state when it is created, so it can paint the
 * ellipse when there is no appearance stream.
 */
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
namespace DradeZa.Annotations
{
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities;
    using DradeZa.Dependencies;
    using DradeZa.PDFGraphics;
    using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
    using DradeZa.PDFTypes;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.Properties;
    using DradeZa.Util;
    using System;

    public class AnnotationCircle : AnnotationRectBase
    {
        /// <summary>
        /// Read from the resources once, when the type is initialised; SetSubject writes it into
        /// the dictionary.
        /// </summary>
        public static readonly string CIRCLE_SUBJECT = Resources.MsgSubjectCircle;
        public const string NAME = "DradeZa.Annotations.AnnotationCircle";

        /// <summary>
        /// Owned by this annotation: CreateHitTester disposes the old tester before replacing it,
        /// and leaves it null for a non-positive scale.
        /// </summary>
        protected IHitTester m_oHitTester;
        /// <summary>
        /// Starts at 0, so the CreateHitTester call made by ParseData on the first parse leaves the
        /// tester null until GetHitTester supplies a real scale.
        /// </summary>
        protected float m_fCachedHitTesterScale;

        public override AnnotationTypeEnu TYPE { get { return AnnotationTypeEnu.Circle; } }

        internal AnnotationCircle( Page pParent, PDFDictionary pDict )
            : base( pParent, pDict )
        {
        }

        internal AnnotationCircle( Page pParent )
            : base( pParent )
        {
            // Only newly created circles get a 1-unit border; the dictionary constructor leaves
            // the width to the base class.
            m_fBorderWidth = 1;
        }

        /// <summary>
        /// Gets the measure of the arc if it has a Measure dict
        /// </summary>
        /// <returns>the distance of the curve in document terms. 0 for no measure dict.</returns>
        public float GetDiameterScaled()
        {
            // Without a measure dictionary there is no unit conversion, so the result is 0 rather
            // than a raw length.
            if ( m_oMeasure == null )
                return 0;

            // a and c are the midpoints of the left and right edges, so the segment runs across
            // the centre; Left 0, Right 100, Top 0, Bottom 50 gives (0,25) and (100,25).
            var a = GraphicUtil.MidPoint( new BBPointF( m_rRectangle.Left, m_rRectangle.Top ), new BBPointF( m_rRectangle.Left, m_rRectangle.Bottom ) );
            var c = GraphicUtil.MidPoint( new BBPointF( m_rRectangle.Right, m_rRectangle.Top ), new BBPointF( m_rRectangle.Right, m_rRectangle.Bottom ) );
            var points = new BBPointF[]{ a, c };

            // Both ends are rotated about the centre by the annotation's Rotation, so the measured
            // segment follows the rotated shape.
            var rot = BBMatrix.Identity;
            var center = GraphicUtil.MidPoint( a, c );
            rot.RotateAt( Rotation, center );
            rot.TransformPoints( points );

            // The length is converted to document units through the measure dictionary.
            return GraphicUtil.LineLengthScaled( points[0], points[1], m_oMeasure );
        }

        public override void MoveToBoundingBox( BBRectangleF pGroupBox, float pOffsetX, float pOffsetY,
            float pScaleX, float pScaleY, bool pScaleProperties = false )
        {
            // Edit is called before the rectangle changes, and Rebuild after, so the appearance is
            // regenerated from the new geometry.
            Edit();
            // Each corner keeps its offset from the group box origin, scaled, then moved; with
            // group X 10, rect X 30, scale 2 and offset 5 this gives (30-10)*2+5+10 = 55.
            BBPointF ul = new BBPointF( ( m_rRectangle.X - pGroupBox.X ) * pScaleX + pOffsetX + pGroupBox.X,
                ( m_rRectangle.Y - pGroupBox.Y ) * pScaleY + pOffsetY + pGroupBox.Y );
            // The opposite corner uses X+Width and Y+Height, so the width scales by the same
            // factor.
            BBPointF lr = new BBPointF( ( m_rRectangle.X + m_rRectangle.Width - pGroupBox.X ) * pScaleX + pOffsetX + pGroupBox.X,
                ( m_rRectangle.Y + m_rRectangle.Height - pGroupBox.Y ) * pScaleY + pOffsetY + pGroupBox.Y );
            m_rRectangle = PDFRectangle.GetRectangle( ul, lr );

            // The smaller factor is used, so scales of 2 and 0.5 scale the border and similar
            // properties by 0.5.
            if ( pScaleProperties )
                ApplyScaleFactor( Math.Min( pScaleX, pScaleY ) );
            Rebuild();
        }

        /// <summary>
        /// Group scale handles go to the base class; every other handle reshapes this rectangle
        /// through CalculateNewRectangle.
        /// </summary>
        public override void MoveControlPoint( ControlPoint pControlPoint, BBPointF pPoint )
        {
            // Let base move handle the scale point in a group.
            if ( pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale )
            {
                base.MoveControlPoint( pControlPoint, pPoint );
                return;
            }

            Edit();
            m_rRectangle = CalculateNewRectangle( pControlPoint, pPoint );
            Rebuild();
        }

        /// <summary>
        /// Gets the hit tester view of this annotation for the current document rotation and scale.
        /// </summary>
        /// <param name="pDocRotation">The document rotation in degrees.</param>
        /// <param name="pScale">The scale factor of the view containing this object.</param>
        /// <param name="pBaseScale">The base scale of the view containing this object.</param>
        public override IHitTester GetHitTester( int pDocRotation, float pScale, float pBaseScale )
        {
            // The tester is rebuilt only when the view scale differs from the one it was built
            // for; other zoom changes reuse it.
            if ( !BBMath.Equals( m_fCachedHitTesterScale, pScale ) )
                CreateHitTester( pScale );

            return m_oHitTester;
        }

        /// <summary>
        /// Creates the hit tester to be used for when rotations change.
        /// </summary>
        /// <param name="pScale">The current scale factor of the view.</param>
        public virtual void CreateHitTester( float pScale )
        {
            // The scale is recorded before the early return, so a repeated call with the same
            // non-positive scale does not rebuild.
            m_fCachedHitTesterScale = pScale;
            if ( m_oHitTester != null )
            {
                m_oHitTester.Dispose();
                m_oHitTester = null;
            }
            // A non-positive scale leaves m_oHitTester null.
            if ( pScale <= 0 )
                return;

            // Scale here needs to account for extreme zoom ranges.
            var reg = Math.Min( pScale, 10.0f );
            var selectableRegionRadius = GraphicUtil.SELECTABLE_REGION_RADIUS * ( 1.0f / reg );

            // x grows the outer ellipse and y shrinks the hole; both are the pick margin plus half
            // the stroke, which straddles the outline.
            float x = selectableRegionRadius + m_fBorderWidth / 2;
            float y = selectableRegionRadius + m_fBorderWidth / 2;

            // If we have a line style, that the border size will be determined by the line style and not the border width.
            if (m_oLineStyleData != null)
            {
                // A line style replaces the half-border offsets with its own, and the pick margin
                // is then added to them.
                m_oLineStyleData.GetBorderOffsets(false, m_fBorderWidth, out x, out y);
                x += selectableRegionRadius;
                y += selectableRegionRadius;
            }

            var rect = m_rRectangle;
            // The outer ellipse is grown by x on every side.
            rect.Inflate( x, x );
            // With a transparent interior and no hatch, only the ring around the outline is
            // selectable, so clicks in the empty middle miss.
            bool doHole = IsColorTransparent( InteriorColor ) && !HasHatchPattern;
            if ( doHole )
            {
                var holerect = m_rRectangle;
                // The hole is shrunk by y, so the ring covers the stroke plus the margin on both
                // sides.
                holerect.Inflate( -y, -y );
                // AAMatrix is passed so that hits are tested in the same space as the drawn,
                // rotated ellipse.
                m_oHitTester = WinHitTestFactory.CreateEllipseWithHoleHitTester( rect, holerect, AAMatrix );
            }
            else
                m_oHitTester = WinHitTestFactory.CreateEllipseHitTester( rect, AAMatrix );

            // Only on convex shapes can we apply the cloud as a unioned object.
            if ( IsCloudy )
            {
                float radius;
                // Each cloud point becomes a circle of the returned radius, mapped through
                // AAMatrix and unioned into the hit area so the bumps outside the ellipse can be
                // clicked.
                var p = GetCloudyPoints( m_rRectangle, m_fBorderEffectIntensity, m_bBorderEffectInverted, out radius, true );
                ThroughTheAAMatrix( p );
                m_oHitTester.UnionEllipses( p, radius );
            }
        }

        public override void SetSubject()
        {
            m_sSubject = CIRCLE_SUBJECT;
            // The subject is kept both in the field and, encoded as a PDF text string, in the
            // dictionary.
            m_oDict[KEY_SUBJ] = new PDFTextString( m_sSubject ).Encode();
        }

        protected override void CreateDefault()
        {
            base.CreateDefault();
            // Sets the subtype after the base defaults, so this annotation is written as a circle.
            m_oDict[KEY_SUBTYPE] = new PDFName( LE_CIRCLE );
        }

        public override void DrawProperties( APDFGraphics pPDFGraphics, BBRectangle pRect )
        {
            // Draws a preview swatch inside pRect; cloud previews always use intensity 2.
            if ( IsCloudy )
            {
                // draw this odd size so that it looks good while drawn at scale factor of 1
                // (on page a bit odd)
                int dim;
                BBRectangle r;
                if ( m_bBorderEffectInverted )
                {
                    // Inverted clouds draw inward, so a larger square is used: height 20 gives a
                    // 40-unit square, centred across pRect and raised by 7.
                    dim = ( int )( pRect.Height * 2 );
                    r = new BBRectangle( pRect.X + ( pRect.Width - dim ) / 2, pRect.Y - 7, dim, dim );
                }
                else
                {
                    // Normal clouds bulge outward, so the square is smaller: height 30 gives 20,
                    // moved down by 2.
                    dim = ( int )( pRect.Height / 1.5 );
                    r = new BBRectangle( pRect.X + ( pRect.Width - dim ) / 2, pRect.Y + 2, dim, dim );
                }

                BuildCloud( pPDFGraphics, r, m_fBorderWidth, 2, m_bBorderEffectInverted, Color, InteriorColor, true, !IsColorTransparent( InteriorColor ) );
            }
            else
            {
                // The circle is a square of side pRect.Height, centred horizontally and raised by
                // 1.
                var r = new BBRectangle( pRect.X + ( pRect.Width - pRect.Height ) / 2, pRect.Y - 1, pRect.Height, pRect.Height );
                if ( !IsColorTransparent( InteriorColor ) )
                    using ( var brush = pPDFGraphics.CreateBrush( InteriorColor ) )
                        pPDFGraphics.FillEllipse( brush, r );
                // A zero border skips the outline, leaving only the fill.
                if ( m_fBorderWidth != 0 )
                {
                    var pen = pPDFGraphics.CreatePen( Color, m_fBorderWidth );
                    if ( m_eBorderStyle == BorderStyleEnu.Dashed )
                        pen.SetDashPattern( m_fBorderPattern, 0 );
                    pPDFGraphics.DrawEllipse( pen, r );
                    pen.Dispose();
                }
            }
        }

        protected void BaseRebuildData()
        {
            // Lets derived classes call the base rebuild directly, without this class's appearance
            // building.
            base.RebuildData();
        }

        /// <summary>
        /// Takes all values from options rather than from an instance, writes the content to
        /// gfo.MainPCB and stores the bounding box in gfo.BBox.
        /// </summary>
        internal static void InitializeMainForm( GroupFormObject gfo, RectBaseAppearanceOptions options )
        {
            var main = gfo.Main;

            //  stroke properties

            var pcb = new PDFContentBuilder();

            // Any opacity other than 1 needs an extended graphics state; when both are 1, an
            // earlier state resource under that name is removed so stale transparency is not
            // applied.
            if ( options.Opacity != 1 || options.OpacityFill != 1 )
            {
                PDFExtendedGraphicsState gs = GetExtendedGraphicsState( main );
                gs.AlphaFill = options.OpacityFill;
                gs.AlphaStroke = options.Opacity;
                pcb.SetGraphicsState( EXTENDED_GRAPHICS_STATE_NAME );
            }
            else if ( main.GetResource( RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME ) is PDFDictionary )
                main.SetResourcePtr( RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME, null );

            pcb.SetStrokeRGB( options.Color );
            pcb.SetLineWidth( options.BorderWidth );
            if ( options.BorderStyle == BorderStyleEnu.Dashed )
                pcb.SetDashPattern( options.BorderPattern, 0 );

            // fill properties
            // Prefer hatched fill over the fill color.
            bool hasFill = false;
            // The hatch pattern, set as a Pattern colour space fill, takes priority over the
            // interior colour.
            if ( options.HatchPatternResourceKey != null )
            {
                pcb.SetFillColorSpace( PDFContentBuilder.ColorSpaceEnu.Pattern );
                pcb.SetFillColor( options.HatchPatternResourceKey );
                hasFill = true;
            }
            else if ( !IsColorTransparent( options.InteriorColor ) )
            {
                pcb.SetFillRGB( options.InteriorColor );
                hasFill = true;
            }

            // Inset by half the border so a stroke centred on r stays inside the rectangle: rect
            // (0,0,100,50) with border 4 gives (2,2,96,46).
            var r = new BBRectangleF(
                        options.Rectangle.X + options.BorderWidth / 2,
                        options.Rectangle.Y + options.BorderWidth / 2,
                        options.Rectangle.Width - options.BorderWidth,
                        options.Rectangle.Height - options.BorderWidth );

            bool isCloud = GetIsCloudy( options.BorderEffect, options.BorderEffectIntensity );

            BBRectangleF bbox;
            if ( isCloud )
            {
                // Clouds are built from the full rectangle, not from the inset r.
                BuildCloud( pcb, options.Rectangle, options.BorderWidth, options.BorderEffectIntensity,
                    options.IsBorderEffectInverted, options.InteriorColor, true, hasFill );
            }
            else if ( options.LineStyleData != null )
            {
                // With a line style, the fill is painted first and the line style then draws the
                // outline from the Bezier points of the same ellipse.
                if ( hasFill )
                {
                    pcb.Ellipse( r );
                    pcb.Fill();
                }
                var polyPoints = GraphicUtil.ConvertEllipseToBezierPolyPoints( r );
                options.LineStyleData.Render( options.PageRotation, main, pcb, polyPoints, pClosed: true,
                    options.Color, options.BorderWidth, options.Opacity, options.OpacityFill );
            }
            else
            {
                pcb.Ellipse( r );
                // With a zero border only the fill is painted, and with no fill nothing is
                // painted.
                if ( options.BorderWidth == 0 )
                {
                    if ( hasFill )
                        pcb.Fill();
                }
                else if ( hasFill )
                    pcb.FillStroke();
                else
                    pcb.Stroke();

            }

            if ( isCloud || options.LineStyleData != null)
            {
                // Not the nicest of logic. If you're updating this, please update the ContentBuilder
                // bounding box to do a true union bounding box with cloudified lines as well.
                bbox = pcb.GetBoundingBox(options.BorderWidth);
            }
            else
            {
                // A plain ellipse reaches half the border beyond the rectangle on each side, so
                // border 4 grows the box by 2 per side.
                bbox = options.Rectangle;
                float borderOffset = options.BorderWidth / 2;
                bbox.Inflate( borderOffset, borderOffset );
            }

            gfo.MainPCB = pcb;
            gfo.BBox = bbox;
        }

        protected override void RebuildData()
        {
            // A blend mode other than Normal is passed on to GetGroupFormObjects.
            bool hasBlend = m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            GroupFormObject form = GetGroupFormObjects( hasBlend );

            FormObject main = form.Main;

            if ( HasHatchPattern )
            {
                // When the hatch needs rebuilding, a new tiling cell is created and its reference
                // stored in m_oHatchPtr; otherwise the stored pattern is reused with the current
                // angle and scale.
                if ( RebuildHatch )
                {
                    TilingCellBuilder tilingCell = GetTilingPattern( main, KEY_PATTERN_RESOURCE );
                    m_oHatchPtr = tilingCell.PDFXRefPtr;
                    // The pattern angle is the annotation rotation plus the page rotation.
                    m_oHatch.BuildPattern( tilingCell, m_oHatchColor, InteriorColor, m_fRotation + m_oPage.Rotate, m_fHatchScale );
                }
                else
                    SetTilingPattern( main, m_oHatchPtr, KEY_PATTERN_RESOURCE, m_fRotation + m_oPage.Rotate, m_fHatchScale );
            }
            else
                DeleteTilingPattern( main, KEY_PATTERN_RESOURCE );

            // stroke properties
            RectBaseAppearanceOptions options = new RectBaseAppearanceOptions()
            {
                PageRotation = m_oPage.Rotate,
                BlendMode = m_eBlendMode,
                BorderEffect = m_eBorderEffect,
                BorderEffectIntensity = m_fBorderEffectIntensity,
                IsBorderEffectInverted = m_bBorderEffectInverted,
                BorderStyle = m_eBorderStyle,
                BorderWidth = m_fBorderWidth,
                BorderPattern = m_fBorderPattern,
                Color = Color,
                HatchPatternResourceKey = HasHatchPattern ? KEY_PATTERN_RESOURCE : null,
                Opacity = m_fOpacity,
                OpacityFill = m_fOpacityFill,
                InteriorColor = InteriorColor,
                LineStyleData = m_oLineStyleData,
                Rectangle = m_rRectangle
            };
            // Must run before RebuildFormObject, which uses the MainPCB and BBox set here.
            InitializeMainForm( form, options );

            // The returned offset is used below to shift the box back into page space.
            BBPointF objectOffset = RebuildFormObject( form, "N", m_eBlendMode, 1, 1 );

            m_oDict[KEY_SUBTYPE] = new PDFName( LE_CIRCLE );

            // Shifting by the form offset puts the box in the same space as m_rRectangle.
            var offbbox = form.BBox;
            offbbox.Offset( -objectOffset.X, -objectOffset.Y );

            PDFArray rd = new PDFArray();

            // RD holds the gaps between the rectangle and the drawn box: box X -5 width 120, rect
            // X 0 width 100 gives left 5 and right 120-5-100 = 15.
            if (IsCloudy || m_oLineStyleData != null )
            {
                var left = m_rRectangle.X - offbbox.X;
                var bottom = m_rRectangle.Y - offbbox.Y;
                var right = offbbox.Width - left - m_rRectangle.Width;
                var top = offbbox.Height - bottom - m_rRectangle.Height;
                rd.Add( new PDFNumberFloat( left ) );
                rd.Add( new PDFNumberFloat( bottom ) );
                rd.Add( new PDFNumberFloat( right ) );
                rd.Add( new PDFNumberFloat( top ) );
            }
            else
            {
                // A plain ellipse reaches exactly half the border beyond the rectangle on every
                // side, matching the bounding box built in InitializeMainForm.
                var bw = m_fBorderWidth / 2;
                rd.Add( new PDFNumberFloat( bw ) );
                rd.Add( new PDFNumberFloat( bw ) );
                rd.Add( new PDFNumberFloat( bw ) );
                rd.Add( new PDFNumberFloat( bw ) );
            }
            m_oDict[KEY_RD] = rd;

            // The base rebuild runs last, after the subtype and RD entries are in the dictionary.
            base.RebuildData();
        }

        protected override void ParseData( bool pBuildStreams, bool pApplyUserUnitScale )
        {
            base.ParseData( pBuildStreams, pApplyUserUnitScale );
            // The hit tester is rebuilt after parsing so it matches the parsed geometry; on the
            // first parse the scale is still 0 and the tester stays null.
            CreateHitTester( m_fCachedHitTesterScale );
        }

        protected void BaseParseData( bool pBuildStreams, bool pApplyUserUnitScale )
        {
            // Parses through the base class without rebuilding the hit tester.
            base.ParseData( pBuildStreams, pApplyUserUnitScale );
        }

        public override INoApStreamRenderer GetNoApStreamRenderer( IPDFGraphicsFactory pFactory, IImageCache pImageCache, DradeZa.ILargeImageTracker pImageTracker )
        {
            // The renderer receives a snapshot of the current values; later edits to the
            // annotation do not reach it.
            return new NoApStreamRendererCircle( this );
        }

        private class NoApStreamRendererCircle : INoApStreamRenderer
        {
            public BBRectangleF Rect { get; private set; }

            // Copied values from Annotation
            private BBColor Color;
            private BBColor InteriorColor;

            // Copied values from AnnotCircle
            private bool IsCloudy;
            private BBRectangleF m_rRectangle;
            private float m_fBorderWidth;
            private float m_fBorderEffectIntensity;
            private bool m_bBorderEffectInverted;
            private Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum m_eBlendMode;
            private float m_fOpacity;
            private float m_fOpacityFill;
            private Annotation.BorderStyleEnu m_eBorderStyle;
            private float[] m_fBorderPattern;

            public NoApStreamRendererCircle( AnnotationCircle ann )
            {
                Color = ann.Color;
                InteriorColor = ann.InteriorColor;
                IsCloudy = ann.IsCloudy;
                m_rRectangle = ann.m_rRectangle;
                m_fBorderWidth = ann.m_fBorderWidth;
                m_fBorderEffectIntensity = ann.m_fBorderEffectIntensity;
                m_bBorderEffectInverted = ann.m_bBorderEffectInverted;
                m_eBlendMode = ann.m_eBlendMode;
                m_fOpacity = ann.m_fOpacity;
                m_fOpacityFill = ann.m_fOpacityFill;
                m_eBorderStyle = ann.m_eBorderStyle;
                // The pattern array is cloned so that later changes to the annotation's array do
                // not affect this renderer; a null pattern stays null.
                m_fBorderPattern = ( float[] )ann.m_fBorderPattern?.Clone();

                Rect = ann.Rect;
            }

            public void DrawNoApStream( APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams )
            {
                // Colours go through pDrawParams, which may replace them for this draw.
                var color = pDrawParams.GetColor( Color );
                var interiorColor = pDrawParams.GetColor( InteriorColor );

                bool hasFill = !IsColorTransparent( interiorColor );

                if ( IsCloudy )
                {
                    // Clouds return early, so the blend mode and opacity steps below are not
                    // applied to them.
                    BuildCloud( g, m_rRectangle, m_fBorderWidth, m_fBorderEffectIntensity, m_bBorderEffectInverted, color, interiorColor, true, hasFill );
                    return;
                }

                var r = m_rRectangle;
                // Inset by half the border, as in InitializeMainForm, so the stroke stays within
                // the rectangle.
                r.Inflate( -m_fBorderWidth / 2, -m_fBorderWidth / 2 );

                if ( m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal )
                {
                    g.EnableBlendMode();
                    // Opacities become bytes, so 0.5 gives 127.
                    g.SetTransparencyState( m_eBlendMode, ( byte )( m_fOpacity * 255 ), ( byte )( m_fOpacityFill * 255 ) );
                }

                if ( hasFill)
                {
                    // Below 1, fill opacity is built into the brush colour's alpha, because no PDF
                    // graphics state is used here.
                    if ( m_fOpacityFill < 1 )
                        interiorColor = BBColor.FromArgb( ( byte )( m_fOpacityFill * 255 ), interiorColor );

                        var fillBrush = g.CreateBrush( interiorColor );
                        g.FillEllipse( fillBrush, r );
                        fillBrush.Dispose();
                }

                if ( m_fBorderWidth > 0 )
                {
                    // Stroke opacity is built into the pen colour in the same way.
                    if ( m_fOpacity < 1 )
                        color = BBColor.FromArgb( ( byte )( m_fOpacity * 255 ), color );

                    var pen = g.CreatePen( color, m_fBorderWidth );
                    if ( m_eBorderStyle == Annotation.BorderStyleEnu.Dashed )
                        pen.SetDashPattern( m_fBorderPattern, 0 );
                    g.DrawEllipse( pen, r );
                    pen.Dispose();
                }
            }
        }
    }
}
