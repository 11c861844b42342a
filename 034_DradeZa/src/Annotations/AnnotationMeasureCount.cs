using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;

using SkiaSharp;

using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.TextData;
using DradeZa.Measurement;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Dependencies;
using DradeZa.Spaces;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Utilities.Cryptography;

using Mirilix.Types.Core.Enums;

using CoreLoc = Mirilix.Core.Localization.CoreLoc;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations
{
    public class AnnotationMeasureCount : AnnotationPolygon
    {
        [SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes")]
        internal class MeasureCountGraphicsOptions
        {
            public BBColor Color;
            public float Opacity;
            public float BorderWidth;
            public MeasureCountStyleEnum CountStyle;
            public BBPointF CenterPoint;
            public float CountScale;
            public int PageRotation;
        }

        public const string NAME = "DradeZa.Annotations.AnnotationMeasureCount";

        // Constants
        //------------------------
        public const string KEY_POLYGONCOUNT = "PolygonCount";

        // Scale
        public const string KEY_COUNTSCALE = "CountScale";

        // Default StampRes name
        public const string KEY_COUNT_RES = "StampRes";

        // Counts
        private const string KEY_COUNT_VERSION = "Version";
        private const string KEY_NUMCOUNTS = "NumCounts";
        private const string KEY_MERGED = "Merged";

        // Count Style enum values.
        public const string KEY_COUNTSTYLE = "CountStyle";
        private const string KEY_SQUARE = "Square";
        private const string KEY_CIRCLE = "Circle";
        private const string KEY_TRIANGLE = "Triangle";
        private const string KEY_DIAMOND = "Diamond";
        private const string KEY_CHECKMARK = "Checkmark";
        private const string KEY_CUSTOM = "Custom";

        // Custom Count Style Only
        private const string KEY_WIDTH = "Width";
        private const string KEY_HEIGHT = "Height";

        // Caption Data Style line
        private const string KEY_DS = "DS";
        private const string DEFAULT_STYLE = "font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";
        private const string KEY_CAP = "Cap";
        private const string KEY_CAP_EX = "CapEx";
        private const string KEY_CO = "CO";

        private const string KEY_BBMEASURE = "BBMeasure";

        // NOTE: We can't really depend on this. We should always trust the AP.
        private const float COUNT_VERSION = 1.0f;

        // Members loaded from the PDF

        private BBPointF m_oCenter;
        private float m_fScale;
        private float m_fVersion;
        private MeasureCountStyleEnum m_eCountStyle;
        private ControlPoint m_oControlPointCenter;

        private string m_sDefaultStyle;
        private bool m_bCaption;
        private bool m_bCaptionEx;

        private BBPointF m_oCaptionOffset;

        private PDFTextData m_oTextData;
        private IHitTester m_oTextRegion;
        private string m_sMouseText;
        private BBSizeF m_oTextSize;

        private float m_fWidth;
        private float m_fHeight;
        public override AnnotationTypeEnu TYPE => AnnotationTypeEnu.MeasureCount;

        internal AnnotationMeasureCount( Page pParent, PDFDictionary pDict )
            : base( pParent, pDict )
        {
        }

        public AnnotationMeasureCount( Page pParent )
            : base( pParent, PolygonTypeEnum.None )
        {

        }

        internal override string GetData( PDFDictionary pDict, GetDataFlgs pGetDataFlgs )
        {
            GetDataItem( pDict, KEY_COUNT_VERSION );
            GetDataItem( pDict, KEY_DS );
            GetDataItem( pDict, KEY_CAP );
            GetDataItem( pDict, KEY_CAP_EX );
            GetDataItem( pDict, KEY_COUNTSTYLE );
            GetDataItem( pDict, KEY_COUNTSCALE );
            GetDataItem( pDict, KEY_DEPTH );
            GetDataItem( pDict, KEY_DEPTHUNIT );
            GetDataItem( pDict, KEY_WIDTH );
            GetDataItem( pDict, KEY_HEIGHT );
            GetDataItem( pDict, KEY_MEASUREMENT_TYPES );
            GetDataItem( pDict, KEY_BBMEASURE );
            GetDataItem( pDict, KEY_NUMCOUNTS );
            GetGlobalDataItem( pDict, KEY_AP, pGetDataFlgs.HasFlag( GetDataFlgs.GetDefaults ) );
            return base.GetData( pDict, pGetDataFlgs );
        }

        internal override void SetData( PDFDictionary pDict )
        {
            SetDataItem( pDict, KEY_COUNT_VERSION );
            SetDataItem( pDict, KEY_DS );
            SetDataItem( pDict, KEY_CAP );
            SetDataItem( pDict, KEY_CAP_EX );
            SetDataItem( pDict, KEY_COUNTSTYLE );
            SetDataItem( pDict, KEY_COUNTSCALE );
            SetDataItem( pDict, KEY_DEPTH );
            SetDataItem( pDict, KEY_DEPTHUNIT );
            SetDataItem( pDict, KEY_WIDTH );
            SetDataItem( pDict, KEY_HEIGHT );
            SetGlobalDataItem( pDict, KEY_AP );
            SetDataItem( pDict, KEY_MEASUREMENT_TYPES );
            SetDataItem( pDict, KEY_BBMEASURE );
            SetDataItem( pDict, KEY_NUMCOUNTS );
            base.SetData( pDict );
        }

        protected override void CreateDefault()
        {
            base.CreateDefault();
            m_fScale = 1;
            m_eCountStyle = MeasureCountStyleEnum.Checkmark;
            m_oDict[KEY_COUNTSTYLE] = new PDFName( KEY_CHECKMARK, false );
            // The count is filled in its stroke colour and has no border by default.
            m_oInteriorColor = m_oColor;
            m_oDict[KEY_INTERIOR_COLOR] = ColorToPDFArray( m_oInteriorColor );
            m_fBorderWidth = 0f;
            var borderStyle = new PDFDictionary();
            borderStyle["W"] = new PDFNumberFloat( m_fBorderWidth );
            borderStyle[KEY_TYPE] = new PDFName( KEY_BORDER, false );
            m_oDict[KEY_BS] = borderStyle;
        }

        protected override BBColor DefaultColor => BBColor.Red;

        public override void SetSubject()
        {
            m_sSubject = Properties.Resources.MsgSubjectCount;
            m_oDict[KEY_SUBJ] = new PDFTextString( m_sSubject ).Encode();
        }

        public override bool FDFIncludeAPData
        {
            get
            {
                // We include AP data in FDF.
                return true;
            }
        }

        /// <summary>
        /// The Width of the count in the media box coordinate space.
        /// This updates the annotation dictionary to include "Width"
        /// </summary>
        public float PDFWidth
        {
            get;
            set;
        }

        /// <summary>
        /// The Height of the count in the media box coordinate space.
        /// This updates the annotation dictionary to include "Height"
        /// </summary>
        public float PDFHeight
        {
            get;
            set;
        }

        /// <summary>
        /// The center is defined as the center of the Rectangle.
        /// </summary>
        public BBPointF Center
        {
            get { return m_oCenter; }
            set { m_oCenter = value; }
        }

        /// <summary>
        /// The center point that will be drawn, which could be to account for stamp not being a regular shape
        /// </summary>
        public BBPointF StampCenter
        {
            get
            {
                return Rectangle.CenterPoint;
            }
            set
            {
                var rect = Rectangle;
                rect.Location = new BBPointF( value.X - Rectangle.Width / 2, value.Y - Rectangle.Height / 2 );
                m_oCenter = value;
                Rectangle = rect;
            }
        }

        /// <summary>
        /// The smallest rectangle to fit around the count stamp
        /// </summary>
        public BBRectangleF Rectangle
        {
            get => m_rRectBox;
            set => m_rRectBox = value;
        }

        public BBRectangleF StampRectangle { get; set; }

        public bool IsCustom
        {
            get => CountStyle == MeasureCountStyleEnum.Custom;
        }

        /// <summary>
        /// The magnification factor for the default appearance.
        /// </summary>
        public float Scale
        {
            get { return m_fScale; }
            set
            {
                m_fScale = value;
            }
        }

        /// <summary>
        /// The default appearance of the count.
        /// If 'Custom' is selected, the Annotation_Stamp will be used.
        /// </summary>
        public MeasureCountStyleEnum CountStyle
        {
            get { return m_eCountStyle; }
            set
            {
                m_eCountStyle = value;
            }
        }

        public float Width
        {
            get => m_fWidth;
            set
            {
                if ( Measure != null )
                {
                    m_fWidth = value;
                    // take the scaled measured width and convert to PDF space
                    PDFWidth = GetWidthOrHeightScaled( true ) / Measure.TargetUnitConversion;
                }
            }
        }

        public float Height
        {
            get => m_fHeight;
            set
            {
                if ( Measure != null )
                {
                    m_fHeight = value;
                    // take the scaled measured height and convert to PDF space
                    PDFHeight = GetWidthOrHeightScaled( false ) / Measure.TargetUnitConversion;
                }
            }
        }

        public Space PreviousSpace { get; set; }

        /// <remarks>
        /// The value of this is not actually used by Mirilix.  It is calculated based on the rect and scale etc.
        /// It is added to the measurement dictionary in order to make the measurements
        /// more accurate in the FDF file. Other apps can interpret this without
        /// having to take the rect and scale into account.
        /// </remarks>
        public int NumCounts
        {
            get;
            set;
        }

        public override bool IsMeasure => true;

        /// <remarks>
        /// This is really only intended to transfer to the FormObject and live there, making it easier
        /// for us to toggle the caption and show the separate counts.
        /// Note: We don't actually use the value on the Measure object.  We derive it from
        /// the bounding box and the scale.
        /// </remarks>
        public bool Merged
        {
            get;
            set;
        }

        public override bool TreatAsGroup => false;  // do not treat as a group

        internal override bool Validate()
        {
            // A grouped parent is valid only if its nesting is at most one level deep.
            return !IsGroupedParent || (GroupNesting == null || GroupNesting.NestingDepth <= 1);
        }

        internal override void ValidateCleanup()
        {
            if ( !IsGroupedParent )
                return;

            if ( GroupNesting?.NestingDepth > 1 )
            {
                Edit();
                // detach all children
                var arrChildren = GroupNesting.GetChildMarkupsDeep();
                var node = new GroupNestingNode();
                node.Subject = GroupNesting.Subject;
                foreach ( var chld in arrChildren )
                    node.AddChild( chld );
                GroupNesting = node;
                Rebuild();
            }
        }

        protected override void DefineControlPointRotation( ControlPointData pCPD, bool bForceAdd )
        {
            // no rotation
        }

        public override BBColor Color
        {
            get { return base.Color; }
            set
            {
                base.Color = value;
                InteriorColor = value;
            }
        }

        public override AnnotationPropertyEnu SupportedProperties =>
            AnnotationPropertyEnu.Color |
            AnnotationPropertyEnu.Opacity |
            AnnotationPropertyEnu.ShowCaption |
            AnnotationPropertyEnu.Font |
            AnnotationPropertyEnu.ColorFont |
            AnnotationPropertyEnu.FontSize |
            AnnotationPropertyEnu.Label |
            AnnotationPropertyEnu.ShowAllMeasurements;

        public override bool SupportsDepth => true;

        // Override these so that they are the same
        public override float Opacity
        {
            get { return m_fOpacity; }
            set
            {
                m_fOpacity = value;
                m_fOpacityFill = value;
            }
        }
        public override BBColor InteriorColor
        {
            get
            {
                return InteriorColorUnsafe;
            }
            set
            {
                m_oInteriorColor = value;
            }
        }

        internal override void DefineControlPoints( ControlPointData pCPD, bool pResetAnchor )
        {
            // A count has exactly one control point, its centre. The list is recreated only when
            // it holds any other number of points.
            if ( pCPD.ControlPoints.Count != 1 )
            {
                pCPD.ControlPoints.Clear();
                m_oControlPointCenter = new ControlPoint( this, m_oCenter, ControlPoint.TypeEnum.Normal, ControlPoint.CursorTypeEnum.All, false );
                pCPD.ControlPoints.Add( m_oControlPointCenter );
            }
            else
            {
                pCPD.ControlPoints[0].PointF = m_oCenter;
            }
        }

        public override ControlPoint ControlPointDefaultAnchor
        {
            get
            {
                var oCPD = ControlPointData;
                return oCPD.ControlPoints == null ? null : oCPD.ControlPoints[0];
            }
        }

        /// <summary>
        /// Whether or not a caption will be drawn for this annotation or not.
        /// If shown (true), the caption starts off positioned
        /// exactly above the tag. Text offset will position it from there.
        /// </summary>
        public bool Caption
        {
            get => m_bCaption;
            set
            {
                m_bCaption = value;
                ReformatMeasure( false );
            }
        }

        public bool CaptionEx
        {
            get => m_bCaptionEx;
            set
            {
                m_bCaptionEx = value;
                ReformatMeasure( false );
            }
        }

        /// <summary>
        /// Returns a value of whether or not CaptionOffset is supported by this annotation type.
        /// </summary>
        public override bool SupportCaptionOffset => true;

        /// <summary>
        /// The amount, in PDF space, of which to offset the caption from its current position.
        /// The caption is always illustrated directly above the tag.
        /// </summary>
        public override BBPointF CaptionOffset
        {
            get => m_oCaptionOffset;

            set => m_oCaptionOffset = value;
        }

        /// <summary>
        /// Center position on where the caption text box should be,
        /// based off of the change in the control points.
        /// </summary>
        public BBPointF CaptionPositionDefault
        {
            get
            {
                var rect = GraphicUtil.FindBoundingBoxPoints( m_oPoints );
                // grab the center point of the count stamp
                var center = rect.CenterPoint;

                // Standard shapes put the caption directly above the shape. Custom stamps centre
                // it on the stamp.
                if ( !IsCustom )
                    // draw the text box straight above the count stamp
                    return new BBPointF( center.X, center.Y - ( rect.Height / 2 ) - ( m_oTextSize.Height / 2 ) );
                else
                    // draw the text box straight in the center of the custom stamp
                    return center;
            }
        }

        /// <summary>
        /// Returns the position of where the caption text box should be on the page,
        /// taking into account where the text box has been positioned.
        /// </summary>
        public BBPointF CaptionPosition
        {
            get
            {
                var position = CaptionPositionDefault;
                return new BBPointF( position.X + m_oCaptionOffset.X, position.Y + m_oCaptionOffset.Y );
            }
        }

        /// <summary>
        /// Returns a value of whether or not the caption portion of the annotation supports
        /// rotation or not.
        /// </summary>
        public override bool SupportCaptionRotation => true;

        // A point used to determine the angle by which to rotate the annotation's caption text().
        public override BBPointF CaptionRotationPoint
        {
            get
            {
                var rotationPoint = CaptionPosition;
                if ( Rotation != 0f )
                {
                    // Undo the markup rotation to keep the angle of the snap to remain constant no matter its rotation.
                    BBMatrix unrotate = BBMatrix.Identity;
                    // The markup's own rotation is undone about the rect centre, so the snap angle
                    // does not depend on how the count is rotated.
                    unrotate.RotateAt( -Rotation, GraphicUtil.FindCenter( Rect ) );
                    var pts = new BBPointF[] { rotationPoint };
                    unrotate.TransformPoints( pts );
                    rotationPoint = pts[0];
                }
                return rotationPoint;
            }
        }

        /// <summary>
        /// Protected virtual method to abstract the rotation of the annotation's caption offset.
        /// </summary>
        protected override void ProcessPositionNormalized( int pPageRotation )
        {
            if ( pPageRotation > 0 )
            {
                switch ( pPageRotation )
                {
                    case 90:
                        // The caption offset is rotated by the page rotation in quarter turns.
                        // ProcessNormalize applies the inverse mapping.
                        m_oCaptionOffset = new BBPointF( -m_oCaptionOffset.Y, m_oCaptionOffset.X );
                        break;
                    case 180:
                        m_oCaptionOffset = new BBPointF( -m_oCaptionOffset.X, -m_oCaptionOffset.Y );
                        break;
                    case 270:
                        m_oCaptionOffset = new BBPointF( m_oCaptionOffset.Y, -m_oCaptionOffset.X );
                        break;
                }
            }
        }

        /// <summary>
        /// Protected virtual method to abstract the rotation of the annotation's caption offset.
        /// </summary>
        protected override void ProcessNormalize( int pOrginalRotation )
        {
            if ( pOrginalRotation > 0 )
            {
                switch ( pOrginalRotation )
                {
                    case 90:
                        // This is the inverse of ProcessPositionNormalized. Running the two in
                        // sequence returns the original offset.
                        m_oCaptionOffset = new BBPointF( m_oCaptionOffset.Y, -m_oCaptionOffset.X );
                        break;
                    case 180:
                        m_oCaptionOffset = new BBPointF( -m_oCaptionOffset.X, -m_oCaptionOffset.Y );
                        break;
                    case 270:
                        m_oCaptionOffset = new BBPointF( -m_oCaptionOffset.Y, m_oCaptionOffset.X );
                        break;
                }
            }
        }

        public IHitTester TextRegion => m_oTextRegion;

        public PDFTextData TextData => m_oTextData;

        public BBSizeF TextSize => m_oTextSize;

        public override void UpdateMouseText( BBPointF pPdfPoint )
        {
            m_sMouseText = string.Empty;
            DradeZa.Fonts.TextData.TextCommand.APDFTextCommand oControlTextCommand = null;
            int eMouseSegmentIndex = -1;

            MeasurementHelpers.UpdateDragCommand( pPdfPoint, m_oRichText, m_oTextData, this, null, ref oControlTextCommand, ref eMouseSegmentIndex );

            if ( m_oDragRichText == null )
                m_oDragRichText = m_oRichText.Clone();

            MeasurementHelpers.UpdateMouseText( m_oTextData, oControlTextCommand, m_oRichText, ref m_oDragRichText, ref m_sMouseText );
        }

        public void UpdateTextOffset( BBPointF pTextOffset, bool pIsDraggingSegmentText, int pMouseSegmentIndex )
        {
            List<BBPointF> lstPoints = new List<BBPointF>();

            MeasurementHelpers.UpdateTextOffset( pTextOffset, pIsDraggingSegmentText, pMouseSegmentIndex, ref lstPoints, ref m_oCaptionOffset );
        }

        public void EndMove()
        {
            Moving = false;
            m_sMouseText = string.Empty;
        }

        private bool IsEmptyLabelAndEnabled => ( MeasurementTypes | (uint)MeasurementTypeEnu.Enabled ) == (uint)MeasurementTypeEnu.Enabled && string.IsNullOrEmpty( m_sLabel );

        public override ViewPort GetAnnotationViewPort()
        {
            if ( m_oPoints.Count <= 0 )
                return null;

            return Page.ViewPortAtPoint( m_oPoints[0].Point );
        }

        public override Measure GetAnnotationMeasure()
        {
            if ( m_oPoints.Count <= 0 )
                return null;

            return m_oPage.FindEmbeddedMeasure( m_oPoints[0].Point );
        }

        /// <summary>
        /// Resets the Measurement Contents string.
        /// Typically used when scale or MeasurementTypes have changed;
        ///
        /// whether or not to get measure when document is read only and forceUpdate is true
        /// </summary>
        public override void ReformatMeasure( bool forceUpdate = false, bool forceGetViewportMeasureInReadOnlyDocument = false )
        {
            if ( m_oPoints.Count <= 0 ) return;

            // Width and height are re-derived from the PDF-space size only when the document can
            // be edited, unless the caller forces it. Otherwise the stored values are kept.
            if ( ( Document.DocSecurityFlags.CanEdit || forceGetViewportMeasureInReadOnlyDocument ) )
            {
                var centerPt = m_oPoints[0].Point;
                // we only update the measure if a measure isn't defined so that we don't create a separate measure per count
                // and we don't update the measure if the annotation has moved
                if ( IsGrouped && !IsGroupedParent )
                {
                    if ( GroupParent is AnnotationMeasureCount parent )
                        centerPt = parent.m_oPoints[0].Point;
                }

                UpdateViewportMeasure( centerPt, forceUpdate );
                if ( m_oMeasure == null ) return;

                // this way width/height that are not assigned a unit still have the
                // correct conversion to update in the FDF

                // take the PDF width/height and convert back to scaled space
                var w = PDFWidth * Measure.TargetUnitConversion;
                Measure.ConvertXFromScaled( ref w );

                // safeguard
                if ( float.IsInfinity( w ) || float.IsNaN( w ) )
                    w = PDFWidth * Measure.TargetUnitConversion;
                m_fWidth = w;

                // take the PDF width/height and convert back to scaled space
                var h = PDFHeight * Measure.TargetUnitConversion;
                Measure.ConvertYFromScaled( ref h );

                // safeguard
                if ( float.IsInfinity( h ) || float.IsNaN( h ) )
                    h = PDFHeight * Measure.TargetUnitConversion;
                m_fHeight = h;
            }

            // We just set the measurement related information in contents.
            if ( m_oMeasure == null ) return;

            var strBuilder = new StringBuilder();
            AppendLabel( strBuilder );

            if ( m_bCaptionEx || ( MeasurementTypes & (uint)MeasurementTypeEnu.Perimeter ) != 0 )
                AppendMeasurement( strBuilder, CoreLoc.Regional.StrPerimeterFirstLetter, m_oMeasure.FormatDistanceScaled( GetPerimeterScaled() ) );

            var area = GetArea();
            float depth;
            if ( m_oDepthUnit != null )
            {
                // NOTE: we take into account whether the depth unit has a custom conversion such as 12in = 1ft
                // (in this case we take $ / ft   times    1 / 12.0   => $ / in)
                depth = m_fDepth * ( m_oMeasure.TargetUnitConversion / m_oDepthUnit[0].Conversion );
            }
            else
            {
                depth = m_fDepth;
            }

            if ( m_bCaptionEx || ( MeasurementTypes & (uint)MeasurementTypeEnu.Area ) != 0 )
                AppendMeasurement( strBuilder, CoreLoc.Regional.StrAreaFirstLetter, m_oMeasure.FormatAreaScaled( area ) );
            if ( m_bCaptionEx || ( MeasurementTypes & (uint)MeasurementTypeEnu.WallArea ) != 0 )
                AppendMeasurement( strBuilder, CoreLoc.Regional.StrWallAreaFirstLetters, m_oMeasure.FormatAreaScaled( GetPerimeterScaled(), depth ) );  // whereas the collapsed wall markup can define different units for perimeter and height, we don't provide that capability here.  We just clip against the annotation's m_Unit

            if ( !BBMath.IsZero( depth ) )
            {
                if ( m_bCaptionEx || ( MeasurementTypes & (uint)MeasurementTypeEnu.Depth ) != 0 )
                    AppendMeasurement( strBuilder, CoreLoc.Regional.StrDepthFirstLetter, FormattedDepth );
            }

            FormatWidthHeight( m_oPoints, m_bCaptionEx, strBuilder );

            // The volume prefix is added only when more than one contents line is expected. It is
            // skipped when volume is the only measurement and there is nothing else to label it.
            if ( ExpectedNumberOfContentsLines > 1 )
            {
                // we're drawing labels and 3D -- this is the one case in which we are going to append the volume with its word prefix
                if ( m_bCaptionEx || ( MeasurementTypes & (uint)MeasurementTypeEnu.Volume ) != 0 )
                    if ( !( MeasurementTypes == (uint)MeasurementTypeEnu.Volume || ( MeasurementTypes == (uint)( MeasurementTypeEnu.Volume | MeasurementTypeEnu.Enabled ) && string.IsNullOrEmpty( Label ) ) ) ) // <- this is the only case where we don't append the "volume"
                    {
                        if ( strBuilder.Length != 0 )
                            strBuilder.Append( '\r' );
                        strBuilder.Append( CoreLoc.Regional.StrVolumeFirstLetter + " = " );
                    }

            }

            if ( MeasurementTypes != ( uint )MeasurementTypeEnu.None )
            {
                if ( m_bCaptionEx || ( ( MeasurementTypes & (uint)MeasurementTypeEnu.Volume ) != 0 ) )
                {
                    // We ignore CaptionEx if DepthForced is true.
                    if ( strBuilder.Length != 0 && !strBuilder.ToString().Contains( CoreLoc.Regional.StrVolumeFirstLetter + " = " ) )
                        strBuilder.Append( '\r' );
                    strBuilder.Append( m_oMeasure.FormatVolumeScaled( area, depth ) );
                }
            }

            // we're drawing labels and 2D.
            if ( MeasurementTypes == ( uint )MeasurementTypeEnu.None || !m_bCaption || IsEmptyLabelAndEnabled )
            {
                strBuilder = new StringBuilder();
                AppendLabel( strBuilder );
                AppendMeasurement( strBuilder, null, NumCounts.ToString() );
            }

            Contents = strBuilder.ToString();
        }

        private void UpdateCaptionOffset()
        {
            var captionOffset = new BBPointF();
            PDFArray ar = m_oDoc.GetXRefItem( m_oDict[KEY_CO] ) as PDFArray;
            if ( ar != null )
            {
                captionOffset.X = ( ar[0] as PDFNumber ).ValueFloat;
                captionOffset.Y = ( ar[1] as PDFNumber ).ValueFloat;
            }

            CaptionOffset = captionOffset;
        }

        public override void DrawProperties( APDFGraphics pPDFGraphics, BBRectangle pRect )
        {
            // we remove the outer border from the annotation rectangle, first
            const int BORDER_WIDTH = 1;

            // we center 'square'
            var rect = new BBRectangle( pRect.X + ( pRect.Width - pRect.Height ) / 2, pRect.Y - BORDER_WIDTH, pRect.Height, pRect.Height );
            var r2 = rect.Width / 2f;

            // at 9 presets, our points are around [-9, 9]
            const float pre = 9f;
            // The shapes span about ±9 units at scale 1, so this scale fits them to half the
            // preview height.
            var scale = r2 / pre;

            // We need a swing above the bottom line of the annotation
            var center = new BBPointF( rect.X + rect.Width / 2.0f, rect.Y + rect.Height / 2.0f );
            var points = BuildPoints( m_eCountStyle, center, scale, 0 );
            using ( var gpath = pPDFGraphics.CreateGraphicsPath() )
            {
                gpath.AddLines( points.ToArray() );
                // The y coordinates are flipped about the centre line, because the shape points
                // use y-up while this drawing surface uses y-down.
                gpath.Transform( new BBMatrix( 1, 0f, 0f, -1, 0f, center.Y * 2 ) );

                using ( var brush = pPDFGraphics.CreateBrush( InteriorColor ) )
                {
                    var oSmooth = pPDFGraphics.SmoothingMode;
                    pPDFGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                    pPDFGraphics.FillPath( brush, gpath );
                    pPDFGraphics.SmoothingMode = oSmooth;
                }
            }
        }

        protected override void ParseData( bool pBuildStreams, bool pApplyUserUnitScale )
        {
            PDFNumber oVersion = m_oDoc.GetXRefItem( m_oDict[KEY_COUNT_VERSION] ) as PDFNumber;
            m_fVersion = oVersion != null ? oVersion.ValueFloat : -1.0f;

            UpdateMeasurementTypes( CaptionEx );

            // For self consistancy, we always use the DefaultStyle instead of the AP.
            // Saving the AP for use ends up having problems
            // as we don't keep annotations in sync with one another.
            PDFObject obj = m_oDict[KEY_DS];
            if ( obj != null )
                m_sDefaultStyle = ( new PDFTextString( obj as PDFString ) ).Value;
            else
                m_sDefaultStyle = DEFAULT_STYLE;

            base.ParseData( pBuildStreams, pApplyUserUnitScale );

            // Get Caption
            PDFBool caption = ( m_oDoc.GetXRefItem( m_oDict[KEY_CAP] ) as PDFBool );
            if ( caption != null )
                m_bCaption = caption.Value;
            else
                m_bCaption = false;

            // Get Caption Ex
            PDFBool captionEx = ( m_oDoc.GetXRefItem( m_oDict[KEY_CAP_EX] ) as PDFBool );
            if ( captionEx != null )
                m_bCaptionEx = captionEx.Value;
            else
                m_bCaptionEx = false;

            // Get Caption offset
            UpdateCaptionOffset();

            // Get caption rotation.
            var cr = m_oDoc.GetXRefItem( m_oDict[KEY_CR] ) as PDFNumber;

            if ( cr != null )
            {
                m_fCaptionRotation = cr.ValueFloat;
            }
            else
            {
                m_fCaptionRotation = CR_NOROTATION;
            }
            PDFNumber number = m_oDoc.GetXRefItem( m_oDict[KEY_DEPTH] ) as PDFNumber;
            if ( number != null )
                m_fDepth = number.ValueFloat;
            else
                m_fDepth = 0f;

            PDFArray array = m_oDoc.GetXRefItem( m_oDict[KEY_DEPTHUNIT] ) as PDFArray;
            if ( array != null )
                m_oDepthUnit = new NumberFormatChain( m_oDoc, array );
            else
                m_oDepthUnit = null;

            number = m_oDoc.GetXRefItem( m_oDict[KEY_WIDTH] ) as PDFNumber;
            if ( number != null )
                m_fWidth = number.ValueFloat;
            else
                m_fWidth = 0.0f;

            number = m_oDoc.GetXRefItem( m_oDict[KEY_HEIGHT] ) as PDFNumber;
            if ( number != null )
                m_fHeight = number.ValueFloat;
            else
                m_fHeight = 0.0f;

            PDFBool merged = m_oDoc.GetXRefItem( m_oDict[KEY_MERGED] ) as PDFBool;
            if ( merged != null )
                Merged = merged.Value;
            else
                Merged = false;

            // Count Style
            PDFName ptstyle = m_oDict[KEY_COUNTSTYLE] as PDFName;
            if ( ptstyle != null )
                switch ( ptstyle.Value )
                {
                    // An unknown style name falls back to Square. A missing style name leaves the
                    // current style as it is.
                    case KEY_SQUARE:
                    default:
                        m_eCountStyle = MeasureCountStyleEnum.Square;
                        break;
                    case KEY_CIRCLE:
                        m_eCountStyle = MeasureCountStyleEnum.Circle;
                        break;
                    case KEY_TRIANGLE:
                        m_eCountStyle = MeasureCountStyleEnum.Triangle;
                        break;
                    case KEY_DIAMOND:
                        m_eCountStyle = MeasureCountStyleEnum.Diamond;
                        break;
                    case KEY_CHECKMARK:
                        m_eCountStyle = MeasureCountStyleEnum.Checkmark;
                        break;
                    case KEY_CUSTOM:
                        m_eCountStyle = MeasureCountStyleEnum.Custom;
                        break;
                }

            m_oTextData = null;
            AppearanceStream oNormal = AppearanceStreamManager.Normal;
            // Caption text is parsed from the normal appearance only when a caption is shown.
            // Otherwise TextData stays null, so no text region is built.
            if ( m_bCaption && oNormal != null )
            {
                // We always delete the TextData if normal is null because we may break the textregion reference
                // later.
                m_oTextData = new PDFTextData( null, PDFTextData.TextDataModeEnum.Generic );
                m_oTextData.Parse( oNormal.BaseStream );
                m_oTextData.Finish();
            }

            // reference the center point
            m_oCenter = GraphicUtil.FindCenter( GraphicUtil.FindBoundingBoxPoints( m_oPoints ) );

            #region NumCounts
            var numCounts = m_oDoc.GetXRefItem( m_oDict[KEY_NUMCOUNTS] ) as PDFNumber;
            if ( numCounts != null )
                // this value doesn't matter for the app, since it derives the counts based on the bounding box and scale
                NumCounts = numCounts.ValueInt;
            else
                NumCounts = 1;

            var markupScale = m_oDict[KEY_COUNTSCALE] as PDFNumber;
            m_fScale = markupScale != null ? markupScale.ValueFloat : 1.0f;
            #endregion

            /*
             * Hit Tester is created BEFORE Apprearance Stream is built to support Appearance Building of calculating the measure.
             * This results in the builder having a bbox of {-1,-1,0,0} and having to update hit tester.
             * The size will be incorrect for determining Measure and Caption text place however.
             */
            CreateHitTester( m_fCachedHitTesterScale );

            // This is overwritten by the GetGroupFormObjects out parameter a few lines below.
            var boolBuildAppearances = AppearanceStreamManager.Normal == null;

            var preExisting = false;

            FormObject formObject;
            FormObject wrapper;

            var bContainsOtherNonDefaultProperties = !BBMath.Equals( m_fOpacity, 1.0f )
                                                || m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal
                                                || !IsColorTransparent( m_oInteriorColor )
                                                || m_fBorderWidth > 0f
                                                || IsCloudy;

            GetGroupFormObjects( bContainsOtherNonDefaultProperties, out formObject, out wrapper, out boolBuildAppearances, out preExisting );

            // Update the stamp Area
            var oRes = formObject.GetResource( RES_KEY_XOBJECT, KEY_COUNT_RES ) as PDFDictionary;
            if ( oRes != null )
            {
                var form = new FormObject( m_oDoc, new PDFStream( oRes ) );

                var tempRectangle = form.BBox;
                tempRectangle.Width = tempRectangle.Width * m_fScale;
                tempRectangle.Height = tempRectangle.Height * m_fScale;

                // The stamp rectangle is the stamp's BBox scaled by CountScale and centred on
                // Center.
                tempRectangle.Location = new BBPointF( Center.X - ( tempRectangle.Width / 2 ), Center.Y - ( tempRectangle.Height / 2 ) );

                StampRectangle = tempRectangle;
            }

            var measure = m_oDoc.GetXRefItem( m_oDict[KEY_MEASURE] ) as PDFDictionary;
            if ( measure == null )
                measure = m_oDoc.GetXRefItem( m_oDict[KEY_BBMEASURE] ) as PDFDictionary;

            if ( measure != null )
            {
                try
                {
                    if ( measure != null )
                    {
                        m_oMeasure = new Measure( m_oDoc, measure );

                        // The stored Width and Height are measured values. Here they are converted
                        // back to page space, and a zero value keeps its page size at zero.
                        if ( !BBMath.IsZero( Width ) )
                        {
                            // calculate the width in scaled space and convert to PDF space
                            var w = GetWidthOrHeightScaled( true );
                            PDFWidth = w / m_oMeasure.TargetUnitConversion;
                        }
                        else
                            PDFWidth = 0f;

                        if ( !BBMath.IsZero( Height ) )
                        {
                            // calculate the height in scaled space and convert to PDF space
                            var h = GetWidthOrHeightScaled( false );
                            PDFHeight = h / m_oMeasure.TargetUnitConversion;
                        }
                        else
                            PDFHeight = 0f;

                    }
                    else
                    {
                        m_oMeasure = null;
                    }
                }
                catch ( Exception e )
                {
                    // Bad/wrong data... and no drawing failure warning.
                    PDFUtil.Report.ErrSilent( e );
                    m_oMeasure = null;
                }
            }
        }

        /// <summary>
        /// The default style data as specified in the 'DS' key.
        /// </summary>
        protected override string RichTextDefaultStyle => m_sDefaultStyle;

        #region Appearance Stream
        internal static void InitializeMainForm( GroupFormObject gfo, MeasureCountGraphicsOptions options )
        {
            // The shape points are built from the options, and the polygon is then drawn with no
            // border, filled in the stroke colour.
            var points = BuildPoints( options.CountStyle, options.CenterPoint, options.CountScale, options.PageRotation ).Select( p => new PolyPointItem( p ) );

            AnnotationPolygon.PolygonAppearanceOptions pao = new AnnotationPolygon.PolygonAppearanceOptions();
            pao.BorderWidth = 0;
            pao.BorderEffectIntensity = 0;
            pao.BorderPattern = null;
            pao.BorderStyle = BorderStyleEnu.Solid;
            pao.Opacity = options.Opacity;
            pao.OpacityFill = options.Opacity;
            pao.Color = options.Color;
            pao.HatchPatternResourceKey = null;
            pao.InteriorColor = options.Color;
            pao.Points = points.ToList();
            pao.IsBorderEffectInverted = false;
            pao.LineStyleData = null;
            pao.PageRotation = options.PageRotation;
            AnnotationPolygon.InitializeMainForm( gfo, pao );
        }

        protected override void RebuildData()
        {
            m_sIT = KEY_POLYGONCOUNT;
            m_oDict[KEY_COUNT_VERSION] = new PDFNumberFloat( COUNT_VERSION );

            StringBuilder strBuilder = null;
            // When there are no measurement types, or the caption is off, or there is only the
            // enabled bit with no label, Contents is just the label followed by NumCounts. This
            // mirrors the final branch of ReformatMeasure, so a rebuild never leaves stale
            // measurement text in Contents.
            if (MeasurementTypes == (uint) MeasurementTypeEnu.None || !m_bCaption || IsEmptyLabelAndEnabled)
            {
                strBuilder = new StringBuilder();
                AppendLabel( strBuilder );
                AppendMeasurement( strBuilder, null, NumCounts.ToString() );
                Contents = strBuilder.ToString();
            }

            // Rich Text Contents
            ValidateRichTextForRebuild();

            if ( m_oRichText != null )
                m_sDefaultStyle = m_oRichText.BuildDefaultStyle();
            else
                m_sDefaultStyle = null;

            if ( m_sDefaultStyle != null && m_sDefaultStyle.Length > 0 )
            {
                var pdfStyle = new PDFTextString( m_sDefaultStyle );
                m_oDict[KEY_DS] = pdfStyle.Encode();
            }
            else
            {
                m_oDict.Remove( KEY_DS );
            }


            // Count Scale
            if ( BBMath.Compare( m_fScale, 1.0f ) != 0 )
                m_oDict[KEY_COUNTSCALE] = new PDFNumberFloat( m_fScale );
            else
                m_oDict.Remove( KEY_COUNTSCALE );

            // Depth
            if ( !BBMath.IsZero( m_fDepth ) )
                m_oDict[KEY_DEPTH] = new PDFNumberFloat( m_fDepth );
            else
                m_oDict.Remove( KEY_DEPTH );

            if ( m_oDepthUnit != null )
                m_oDict[KEY_DEPTHUNIT] = m_oDepthUnit.Rebuild();
            else
                m_oDict.Remove( KEY_DEPTHUNIT );

            if ( m_oMeasure != null )
            {
                // The document version is raised to 1.7 because a measure dictionary is written.
                m_oDoc.SetVersion( 1.7f );
                m_oMeasure.Rebuild();
                if ( m_oMeasure.Dict.PDFXRefPtr != null )
                    m_oDict[KEY_BBMEASURE] = m_oMeasure.Dict.PDFXRefPtr;
                else
                    m_oDict[KEY_BBMEASURE] = m_oMeasure.Dict;
            }
            else
                m_oDict.Remove( KEY_BBMEASURE );

            // Add caption
            if ( m_bCaption )
                m_oDict[KEY_CAP] = new PDFBool( m_bCaption );
            else
                m_oDict.Remove( KEY_CAP );

            // Add CaptionEx
            if ( m_bCaptionEx )
                m_oDict[KEY_CAP_EX] = new PDFBool( m_bCaptionEx );
            else
                m_oDict.Remove( KEY_CAP_EX );

            MeasurementHelpers.RebuildCaptionOffset( m_oCaptionOffset, m_oDict, KEY_CO );

            if ( m_fCaptionRotation != CR_NOROTATION )
            {
                // Add caption rotation
                PDFNumber pdfCaptionRotation = new PDFNumberFloat( m_fCaptionRotation );
                m_oDict[KEY_CR] = pdfCaptionRotation;
            }
            else
            {
                m_oDict.Remove( KEY_CR );
            }

            // Width
            if ( !BBMath.IsZero( PDFWidth ) )
            {

                // this way width/height that are not assigned a unit still have the
                var w = PDFWidth * m_oMeasure.TargetUnitConversion;
                m_oMeasure.ConvertXFromScaled( ref w );

                // safeguard
                if ( float.IsInfinity( w ) )
                    w = PDFWidth * m_oMeasure.TargetUnitConversion;

                m_oDict[KEY_WIDTH] = new PDFNumberFloat( w );
            }
            else
                m_oDict.Remove( KEY_WIDTH );

            // Height
            if ( !BBMath.IsZero( PDFHeight ) )
            {
                var h = PDFHeight * m_oMeasure.TargetUnitConversion;
                m_oMeasure.ConvertYFromScaled( ref h );

                // safeguard
                if ( float.IsInfinity( h ) )
                    h = PDFHeight * m_oMeasure.TargetUnitConversion;

                m_oDict[KEY_HEIGHT] = new PDFNumberFloat( h );
            }
            else
                m_oDict.Remove( KEY_HEIGHT );

            if ( Merged )
                m_oDict[KEY_MERGED] = new PDFBool( Merged );
            else
                m_oDict.Remove( KEY_MERGED );

            // Write Style
            switch ( m_eCountStyle )
            {
                case MeasureCountStyleEnum.Square:
                    m_oDict[KEY_COUNTSTYLE] = new PDFName( KEY_SQUARE, false );
                    break;
                case MeasureCountStyleEnum.Circle:
                    m_oDict[KEY_COUNTSTYLE] = new PDFName( KEY_CIRCLE, false );
                    break;
                case MeasureCountStyleEnum.Triangle:
                    m_oDict[KEY_COUNTSTYLE] = new PDFName( KEY_TRIANGLE, false );
                    break;
                case MeasureCountStyleEnum.Diamond:
                    m_oDict[KEY_COUNTSTYLE] = new PDFName( KEY_DIAMOND, false );
                    break;
                case MeasureCountStyleEnum.Checkmark:
                    m_oDict[KEY_COUNTSTYLE] = new PDFName( KEY_CHECKMARK, false );
                    break;
                case MeasureCountStyleEnum.Custom:
                    m_oDict[KEY_COUNTSTYLE] = new PDFName( KEY_CUSTOM, false );
                    break;
            }

            m_fBorderWidth = 0f;
            m_oDict[KEY_SUBTYPE] = new PDFName( "Polygon", false );

            // set points to state chosen, as default appearance
            m_oPoints = new List<PolyPointItem>();

            if ( m_eCountStyle != MeasureCountStyleEnum.Custom )
            {
                // should probably build this before the appearance stream
                List<BBPointF> points = BuildPoints( m_eCountStyle, m_oCenter, m_fScale, m_oPage.Rotate );
                SetPoints( points );

                // recalculate rect box offset or mouse intersection bounds
                var boundingBox = GraphicUtil.FindBoundingBoxPoints( m_oPoints );

                // set interior
                // this value is specified, but unused
                m_oInteriorColor = m_oColor;
                m_oDict[KEY_INTERIOR_COLOR] = ColorToPDFArray( m_oInteriorColor );

                bool containsOtherNonDefaultProperties = m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;

                // get the form in the ap or a new one
                GroupFormObject gfo = GetGroupFormObjects( containsOtherNonDefaultProperties );

                AnnotationPolygon.PolygonAppearanceOptions pao = new AnnotationPolygon.PolygonAppearanceOptions();
                pao.BlendMode = m_eBlendMode;
                pao.Opacity = m_fOpacity;
                pao.OpacityFill = m_fOpacityFill;
                pao.BorderEffect = m_eBorderEffect;
                pao.IsBorderEffectInverted = m_bBorderEffectInverted;
                pao.BorderEffectIntensity = m_fBorderEffectIntensity;
                pao.BorderPattern = m_fBorderPattern;
                pao.BorderStyle = m_eBorderStyle;
                pao.BorderWidth = m_fBorderWidth;
                pao.Color = this.Color;
                pao.HatchPatternResourceKey = HasHatchPattern ? KEY_PATTERN_RESOURCE : null;
                pao.InteriorColor = InteriorColor;
                pao.Points = m_oPoints;
                pao.LineStyleData = m_oLineStyleData;
                pao.PageRotation = m_oPage.Rotate;
                AnnotationPolygon.InitializeMainForm( gfo, pao );

                // / Rich text
                PCBRTRenderer oRTRenderer = null;
                BBSizeF oTextSize = BBSizeF.Empty;
                if ( m_oRichText.Count > 0 && m_bCaption && MeasurementTypes > 0 && !IsEmptyLabelAndEnabled )
                {
                    RichText.SetStyle( PDFRichText.RichTextStyleSetEnu.Justification, HorizontalAlignmentEnum.Center );
                    BBRectangleF bounds = new BBRectangleF( float.MinValue, float.MinValue, float.MaxValue, float.MaxValue ); // We do not really have a bounds.
                    oRTRenderer = new PCBRTRenderer( m_oRichText, bounds, gfo.MainPCB, ARTRenderer.DisplayModeEnu.LeaderLine );
                    m_oTextSize = oTextSize = oRTRenderer.GetPreferredSize( ARTRenderer.WordWrapModeEnu.LineReturnsOnly );
                }

                if ( oRTRenderer != null )
                {
                    // The RT renderer should always handle MF size.
                    // We may need to update the Rect since most markup annotations have it at the size when not
                    // editing.

                    var captionPosition = CaptionPosition;
                    float offsetX = captionPosition.X;
                    float offsetY = captionPosition.Y;
                    BBRectangleF rt = new BBRectangleF( offsetX - oTextSize.Width / 2, offsetY - oTextSize.Height / 2, oTextSize.Width, oTextSize.Height );

                    // Set up the transform matrix such that we rotate about the caption point such that we always point
                    // upward (the annotation rotation).
                    BBMatrix textTransformMatrix = BBMatrix.Identity;
                    // The caption is rotated about its own centre by the page rotation so that it
                    // reads upright. The optional caption rotation is applied on top of that
                    // afterwards.
                    textTransformMatrix.RotateAt( m_oPage.Rotate, new BBPointF( offsetX, offsetY ) );

                    gfo.MainPCB.Push();
                    if ( m_fCaptionRotation != CR_NOROTATION )
                    {
                        if ( Rotation != 0f )
                            textTransformMatrix.RotateAt( Rotation, new BBPointF( offsetX, offsetY ) );
                        textTransformMatrix.RotateAt( -m_fCaptionRotation, new BBPointF( offsetX, offsetY ) );
                    }
                    // On quarter-turn pages the text box's width and height swap before the
                    // bounding box is grown. This keeps the rotated caption inside the form's
                    // BBox.
                    switch ( this.Page.Rotate % 360 )
                    {
                        case 90:
                        case 270:
                            BBRectangleF tmpr = new BBRectangleF( offsetX - oTextSize.Height / 2, offsetY - oTextSize.Width / 2, oTextSize.Height, oTextSize.Width );
                            gfo.MainPCB.ExtendBoundingBox( tmpr );
                            break;
                        default:
                            gfo.MainPCB.ExtendBoundingBox( rt );
                            break;
                    }
                    gfo.MainPCB.TransformMatrix( textTransformMatrix );
                    m_oRichText.Render( oRTRenderer, gfo.Main, rt, true );
                    gfo.MainPCB.Pop();
                    // The unrotated text rectangle is also added after Pop. Together with the
                    // rotated one, this lets the BBox cover both orientations.
                    gfo.MainPCB.ExtendBoundingBox( rt );

                    gfo.BBox = gfo.MainPCB.GetBoundingBox();
                }

                // The form object may shift the content's origin. The returned offset is applied
                // back to the points so that they match the appearance stream.
                BBPointF offset = RebuildFormObject( gfo, "N", m_eBlendMode, 1.0f, 1.0f );

                // now offset all the points, since they were offset in the larger appearance stream
                foreach ( var p in m_oPoints )
                    p.Offset( offset.X, offset.Y );
            }
            else
            {
                // custom
                bool boolBuildAppearances = AppearanceStreamManager.Normal == null;

                // there may not be a preexisting AP, if the Count Style is corrupt or was 'user unknown'
                if ( boolBuildAppearances )
                {
                    var oAP = m_oDict[KEY_AP] as PDFDictionary;
                    LoadAPStreamDict( oAP, "N" );
                }

                // since we're rewriting the main dict, we need the border style
                float[] pBorderPattern = m_eBorderStyle == BorderStyleEnu.Dashed ? m_fBorderPattern : null;
                bool preExisting = false;

                FormObject formObject = null;
                FormObject wrapper = null;
                var pcb = new PDFContentBuilder();

                bool containsOtherNonDefaultProperties = ( !BBMath.Equals( m_fOpacity, 1.0f ) ||
                                                           m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal ||
                                                           !IsColorTransparent( m_oInteriorColor ) || m_fBorderWidth > 0 || IsCloudy );

                GetGroupFormObjects( containsOtherNonDefaultProperties, out formObject, out wrapper, out boolBuildAppearances, out preExisting );

                formObject.AddProcsetItem( RES_KEY_PROCSET_TEXT );

                // save off stamp BBox to be centered later if need be
                BBRectangleF stampBBox = formObject.BBox;

                PCBRTRenderer oRTRenderer = null;
                BBSizeF oTextSize = BBSizeF.Empty;

                // A custom stamp carries the negated page rotation. In RebuildFormObjectStamp,
                // page rotation minus this value gives twice the page rotation to apply.
                m_fRotation = -m_oPage.Rotate;

                // check if we had this image stamp res already, if so,skip
                if ( GetResource( RES_KEY_XOBJECT, KEY_COUNT_RES ) == null && formObject.GetResource( RES_KEY_XOBJECT, KEY_COUNT_RES ) == null )
                {
                    // AP doesn't have the amendments, so let's re-add them and re-process the whole thing
                    if ( !boolBuildAppearances )
                    {
                        // we need to invert the stamp content stream or it will appear upside down
                        // we can't transform it with a Transformation Matrix since we need the bbox coordinates
                        // to be the same

                        // we want to grab a copy of the annotation stream and apply it within some custom Z images

                        Stream stream = formObject.PDFStream.DeCompress( m_oDoc );
                        byte[] buf = new byte[4096];
                        int nRead = -1;
                        // The decompressed stream is copied in 4096-byte blocks until Read returns
                        // 0.
                        while ( nRead != 0 )
                        {
                            nRead = stream.Read( buf, 0, 4096 );
                            pcb.Write( buf, 0, nRead );
                        }
                        stream.Dispose();
                    }

                    // let's offset our points, scale and center the rect
                    var rect = stampBBox;
                    rect.Width = rect.Width * m_fScale;
                    rect.Height = rect.Height * m_fScale;

                    rect.Location = new BBPointF( Center.X - ( rect.Width / 2 ), Center.Y - ( rect.Height / 2 ) );
                    Rectangle = rect;

                    RebuildFormObjectStamp( formObject, wrapper, boolBuildAppearances, preExisting, pcb, stampBBox, InteriorColor, Color, pBorderPattern );

                    // set the points, it's in the PDFRectangle
                    SetPoints( BuildCustomPoints() );

                    // rewrite the AP dict to just be the simple case
                    pcb = new PDFContentBuilder();

                    var ap = new FormObject( m_oDoc, new PDFRectangle( stampBBox ) );
                    WriteDoStampRes( pcb, stampBBox );
                    ap.AddResource( RES_KEY_XOBJECT, KEY_COUNT_RES, formObject.PDFXRefPtr );

                    var matrix = PDFArray.FromMatrix( BBMatrix.Identity );
                    SetFormObject( ap, pcb, matrix, true, Rectangle );

                    // copy anything we need to the AP Form Object
                    formObject = ap;
                }

                // reset our opacity
                if ( !BBMath.Equals( m_fOpacity, 1.0f ) )
                {
                    PDFExtendedGraphicsState oGS = Annotation.GetExtendedGraphicsState( formObject );
                    oGS.AlphaFill = this.Opacity;
                    oGS.AlphaStroke = this.Opacity;
                    pcb.SetGraphicsState( EXTENDED_GRAPHICS_STATE_NAME );
                }
                else if ( formObject.GetResource( RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME ) is PDFDictionary )
                {
                    formObject.SetResourcePtr( RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME, null );
                }

                // Rich text
                if ( m_oRichText.Count > 0 && m_bCaption && MeasurementTypes > 0 && !IsEmptyLabelAndEnabled )
                {
                    RichText.SetStyle( PDFRichText.RichTextStyleSetEnu.Justification, HorizontalAlignmentEnum.Center );
                    BBRectangleF bounds = new BBRectangleF( float.MinValue, float.MinValue, float.MaxValue, float.MaxValue ); // We do not really have a bounds.
                    oRTRenderer = new PCBRTRenderer( m_oRichText, bounds, pcb, ARTRenderer.DisplayModeEnu.LeaderLine );
                    m_oTextSize = oTextSize = oRTRenderer.GetPreferredSize( ARTRenderer.WordWrapModeEnu.LineReturnsOnly );
                }
                else
                {
                    m_oTextSize = ( BBSizeF )BBSize.Empty;
                }


                // append advanced group dict if we're transparent
                var wrapperResource = formObject.GetResource( RES_KEY_XOBJECT, KEY_COUNT_RES ) as PDFDictionary;

                // A transparency group is attached only when blending or opacity differ from the
                // defaults. Otherwise any old group is removed so that the stamp draws as a plain
                // form.
                if ( BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || !BBMath.Equals( Opacity, 1.0f ) )
                {
                    var transparencyGroup = new PDFDictionary();
                    transparencyGroup["S"] = new PDFName( "Transparency", false );
                    // This dereferences the StampRes resource without a null check. It assumes the
                    // branch above, or an earlier rebuild, has already put the resource in place.
                    wrapperResource[KEY_RT_GROUP] = transparencyGroup;
                }
                else
                {
                    wrapperResource.Remove( KEY_RT_GROUP );
                }

                var wrapperStream = new FormObject( m_oDoc, new PDFStream( wrapperResource ) );

                var bBox = wrapperStream.BBox;
                bBox.Width = bBox.Width * m_fScale;
                bBox.Height = bBox.Height * m_fScale;

                bBox.Location = new BBPointF( Center.X - ( bBox.Width / 2 ), Center.Y - ( bBox.Height / 2 ) );

                StampRectangle = Rectangle = bBox;


                // Rich text
                if ( oRTRenderer != null )
                {
                    // We need to build points since we don't have a polygon.
                    SetPoints( BuildCustomPoints() );

                    var center = bBox.CenterPoint;
                    float offsetX = center.X;
                    float offsetY = center.Y;

                    // RT text on the UI side have an offset built in.
                    // Previously, OffsetController would build this in. Now we instead will calculate and set it in the Annot by default.
                    BBRectangleF rt = new BBRectangleF( offsetX + m_oCaptionOffset.X - oTextSize.Width / 2, offsetY + m_oCaptionOffset.Y - oTextSize.Height / 2, oTextSize.Width, oTextSize.Height );

                    BBRectangleF boundingbox = BBRectangleF.Union( bBox, rt );
                    WriteDoStampRes( pcb, bBox );
                    m_oRichText.Render( oRTRenderer, formObject, rt, true );

                    Rectangle = boundingbox;

                    RebuildFormObject( formObject, false, pcb, Rectangle );
                }
                else
                {
                    WriteDoStampRes( pcb, Rectangle );
                    RebuildFormObject( formObject, ( FormObject )null, false, false, pcb, Rectangle, "N", Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal, m_fOpacity, m_fOpacity );
                    SetPoints( BuildCustomPoints() );
                }


                // since we replaced the main dict, we need to reset this stupich interior color
                InteriorColor = BBColor.Red;
                m_oDict[KEY_INTERIOR_COLOR] = ColorToPDFArray( BBColor.Red );
            }

            if ( m_sIT != null && m_sIT.Length > 0 )
                m_oDict[KEY_IT] = new PDFName( m_sIT, false );
            else
                m_oDict.Remove( KEY_IT );

            m_oDict[KEY_MEASUREMENT_TYPES] = new PDFNumberInt( ( int )m_iMeasurementTypes );

            // A count of zero is not written. ParseData reads a missing key as 1.
            if ( !BBMath.IsZero( NumCounts ) )
            {
                m_oDict[KEY_NUMCOUNTS] = new PDFNumberInt( NumCounts );
            }
            else
                m_oDict.Remove( KEY_NUMCOUNTS );

            // this flattens it, it's starting to bloat the size- the measurements don't matter anyway
            m_oDict.Remove( KEY_IT_EX );

            // rebuild base dict for-everything-but-count
            BaseRebuildData();

            // The standard Measure key is always removed after the base rebuild. The measure
            // survives only under BBMeasure, which ParseData also checks as a fallback.
            if ( m_oDict.ContainsKey( KEY_MEASURE ) )
                m_oDict.Remove( KEY_MEASURE );
        }

        #endregion

        public override void MoveTo( BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter )
        {
            Edit();
            var w = m_rRectBox.Width / 2;
            var h = m_rRectBox.Height / 2;

            // we support custom points
            if ( CountStyle == MeasureCountStyleEnum.Custom )
            {
                w = StampRectangle.Width / 2;
                h = StampRectangle.Height / 2;
            }

            // The point passed in is treated as the top-left corner. Adding half the box size
            // gives the new centre. Custom stamps use the stamp rectangle size because Rectangle
            // may also include the caption.
            m_oCenter = new BBPointF( pPoint.X + w, pPoint.Y + h );

            ReformatMeasure( false );
            Rebuild();
        }

        #region Helpers
        /// <summary>
        /// Build the Points array for appearance stream.
        /// </summary>
        public static List<BBPointF> BuildPoints( MeasureCountStyleEnum pStyle, BBPointF pCenter, float pScale, int pRotation, AnnotationMeasureCount pAnn = null )
        {
            List<BBPointF> points = new List<BBPointF>();

            // scale
            float r = 9 * pScale;

            switch ( pStyle )
            {
                case MeasureCountStyleEnum.Square:
                default:
                    {
                        // use our custom stamp, with aggressive build size -- we scale this in the bounding box
                        points.Add( new BBPointF( pCenter.X - r, pCenter.Y - r ) );
                        points.Add( new BBPointF( pCenter.X + r, pCenter.Y - r ) );
                        points.Add( new BBPointF( pCenter.X + r, pCenter.Y + r ) );
                        points.Add( new BBPointF( pCenter.X - r, pCenter.Y + r ) );
                    }
                    break;
                case MeasureCountStyleEnum.Circle:
                    {
                        const int POINTS = 24;
                        // There are 24 points at 15 degrees apart, which is about 0.2618 radians
                        // per step.
                        const double RADIANS = 360.0 / POINTS * Math.PI / 180;
                        double a = 0;
                        for ( int i = 0; i < POINTS; i++ )
                        {
                            var x = ( float )( r * Math.Cos( a ) );
                            var y = ( float )( r * Math.Sin( a ) );
                            points.Add( new BBPointF( pCenter.X + x, pCenter.Y + y ) );
                            a += RADIANS;
                        }
                    }
                    break;
                case MeasureCountStyleEnum.Triangle:
                    {
                        // The three vertices are 120 degrees apart, starting straight up. They are
                        // shifted down by a quarter of the radius to even out the shape's visual
                        // centre.
                        var angles = new double[] { Math.PI / 2, Math.PI / 2 + 2 * Math.PI / 3, Math.PI / 2 + 4 * Math.PI / 3 };
                        foreach ( var a in angles )
                        {
                            var x = ( float )( r * Math.Cos( a ) );
                            var y = ( float )( r * Math.Sin( a ) );
                            points.Add( new BBPointF( pCenter.X + x, pCenter.Y + y - 0.25f * r ) );
                        }
                    }
                    break;
                case MeasureCountStyleEnum.Diamond:
                    points.Add( new BBPointF( pCenter.X + r, pCenter.Y ) );
                    points.Add( new BBPointF( pCenter.X, pCenter.Y - r ) );
                    points.Add( new BBPointF( pCenter.X - r, pCenter.Y ) );
                    points.Add( new BBPointF( pCenter.X, pCenter.Y + r ) );
                    break;
                case MeasureCountStyleEnum.Checkmark:
                    points.Add( new BBPointF( pCenter.X - r, pCenter.Y - 0.020412179f * r ) );
                    points.Add( new BBPointF( pCenter.X - 0.7735472f * r, pCenter.Y + 0.20604035f * r ) );
                    points.Add( new BBPointF( pCenter.X - 0.2715433f * r, pCenter.Y - 0.29646426f * r ) );
                    points.Add( new BBPointF( pCenter.X + 0.7730459f * r, pCenter.Y + 0.7486262f * r ) );
                    points.Add( new BBPointF( pCenter.X + r, pCenter.Y + 0.52267355f * r ) );
                    points.Add( new BBPointF( pCenter.X - 0.27093855f * r, pCenter.Y - 0.7486262f * r ) );
                    break;
            }

            if ( pRotation != 0 )
            {
                BBMatrix matrix = BBMatrix.Identity;
                matrix.RotateAt( pRotation, pCenter );
                GraphicUtil.TransformPoints( matrix, points );
            }

            return points;
        }

        protected override int ExpectedNumberOfContentsLines
        {
            get
            {
                // Multi-line contents are expected only for annotations written with this count
                // version or newer. Older or unversioned data, read as -1, always yields a single
                // line.
                if ( m_fVersion >= COUNT_VERSION )
                {
                    int iRV = ExpectedNumberOfMeasurementContentsLines( m_bCaptionEx );

                    if ( iRV > 0 )
                    {
                        return iRV;
                    }
                }

                return 1;
            }
        }

        public override float GetWidthOrHeightScaled( bool pIsWidth )
        {
            if ( Measure != null )
            {
                // Width and Height are converted as a single point, so each axis gets its own
                // scale conversion.
                var pt = Measure.ConvertPointToScale( new BBPointF( Width, Height ) );
                return pIsWidth ? pt.X : pt.Y;
            }

            return 0f;
        }

        public float GetArea()
        {
            var w = GetWidthOrHeightScaled( true );
            var h = GetWidthOrHeightScaled( false );

            return w * h;
        }

        public override float GetAreaScaled()
        {
            return GetArea();
        }

        public float GetVolume()
        {
            return Depth * GetArea();
        }


        /// <summary>
        /// Converts the selected markup to a markup measure.  This destroys the selected markup.
        /// The converted markup is selected.
        /// </summary>
        public static AnnotationMeasureCount ConvertToMeasureCount( Annotation ann )
        {
            if ( ann != null )
            {
                var measureCount = ann.Page.Annotations.Add( AnnotationTypeEnu.MeasureCount, null ) as AnnotationMeasureCount;
                measureCount.Edit();
                var data = ann.Dict.ToPDFString();
                // The style is set to Custom before the foreign dictionary is copied in. SetData
                // and the rebuild then re-read the real style from the data.
                measureCount.CountStyle = MeasureCountStyleEnum.Custom; // rebuild and parsedata will set it back to what should be
                measureCount.SetData( data, false, false );

                measureCount.Color = ann.Color;
                measureCount.InteriorColor = ann.InteriorColor;
                measureCount.SetSubject();
                // rebuild parses the data dict again, necessary for this conversion
                measureCount.Rebuild();
                return measureCount;
            }
            return null;
        }

        internal void RebuildFormObjectStamp( FormObject pFormObject, FormObject pWrapper, bool pNewFormObject, bool pNewWrapper, PDFContentBuilder pPCB, BBRectangleF pBBox, BBColor pBackgroundColor, BBColor pOutlineColor, float[] pDashPattern )
        {
            BBPointF bbcenter = GraphicUtil.FindCenter( m_rRectBox );
            BBRectangleF orignialBBox = pBBox;

            PDFContentBuilder backgroundPcb = null;

            if ( IsCloudy )
            {
                BBRectangleF cloudOutputBBox;
                //add cloud replace bbox
                backgroundPcb = BuildCloud( GraphicUtil.RectangleFToPointFArray( pBBox ), m_fBorderEffectIntensity, m_bBorderEffectInverted, false, out cloudOutputBBox );
                pBBox = cloudOutputBBox;
                pBBox.Inflate( m_fBorderWidth, m_fBorderWidth );
            }
            else if ( !IsColorTransparent( pBackgroundColor ) || m_fBorderWidth > 0 )
            {
                backgroundPcb = new PDFContentBuilder();

                BBRectangleF bgRect = pBBox;
                // the drawn borders are right up against that frame, so we could get some cutoffs if we don't inflate the drawn area a bit
                // inflate both sides so that our opposite corners don't change from the inflate to the rectangle
                // inflate so that we have a scaffold around the outside of our custom shape
                bgRect.Inflate( -( m_fBorderWidth / 2 ), -( m_fBorderWidth / 2 ) );
                backgroundPcb.Rectangle( bgRect );
            }

            var oCPD = ControlPointData;

            // Flip control point around the center.
            if ( oCPD.AnchorPoint != null )
            {
                var pOppositePt = GetOppositeControlPoint( oCPD.AnchorPoint );
                if ( pOppositePt != null )
                {
                    bbcenter = GraphicUtil.MidPoint( pOppositePt.PointF, oCPD.AnchorPoint.PointF );
                }
                oCPD.AnchorPoint = null;
            }

            // we will write the actual CS for the scale, offset and rotation matrix correction here
            var width = pBBox.Width * m_fScale;
            var height = pBBox.Height * m_fScale;

            // let's transform the bbox so that our default right angle exists for the rotation matrix
            var pts = PDFRectangle.RectangleFToPointFArray( new BBRectangleF( bbcenter.X - width / 2, bbcenter.Y - height / 2, width, height ) );

            // Rotate it to match the new page rotation, we need to negate rotation, page.rotate, & existing markup rotation
            // since these size and rotation properties are based on points
            var rotateBy = m_oPage.Rotate - m_fRotation;
            BBMatrix matrix = BBMatrix.Identity;
            matrix.Translate( bbcenter.X, bbcenter.Y );
            matrix.Rotate( rotateBy );
            matrix.Translate( -bbcenter.X, -bbcenter.Y );
            GraphicUtil.TransformPoints( matrix, pts );
            m_rRectBox = GraphicUtil.FindBoundingBoxPoints( pts );
            var rect = m_rRectBox;
            var rectCenter = GraphicUtil.FindCenter( rect );

            PDFArray oMatrix;
            if ( !pBBox.IsEmpty && !rect.IsEmpty )
            {
                // The matrix maps the stamp BBox onto three corners of the rotated, scaled
                // rectangle. It is then shifted so that the rectangle's origin becomes 0,0 in the
                // form.
                var myMatrix = new BBMatrix( pBBox, new BBPointF[] { pts[0], pts[1], pts[3] } );

                // the pcb is written, I just need to adjust the translation (this is selected based on oldDragRect)
                myMatrix.MultiplyAppend( BBMatrix.Translation( -rect.X, -rect.Y ) );

                oMatrix = PDFArray.FromMatrix( GraphicUtil.MatrixZeroTrunc( myMatrix ) );
            }
            else
            {
                oMatrix = PDFArray.FromMatrix( BBMatrix.Identity );
            }

            SetGroupFormObjects( pFormObject, pWrapper, pPCB, m_eBlendMode, m_fOpacity, m_fOpacity, pBackgroundColor,
                             pOutlineColor, pDashPattern, backgroundPcb, m_fBorderWidth, oMatrix,
                             pNewFormObject, pNewWrapper, pBBox, orignialBBox, "N" );
        }

        public List<BBPointF> BuildCustomPoints()
        {
            return new List<BBPointF>()
            {
              new BBPointF(StampCenter.X - Rectangle.Width/2, StampCenter.Y - Rectangle.Height/2 ),
              new BBPointF(StampCenter.X + Rectangle.Width/2, StampCenter.Y - Rectangle.Height/2 ),
              new BBPointF(StampCenter.X + Rectangle.Width/2, StampCenter.Y  + Rectangle.Height/2 ),
              new BBPointF(StampCenter.X - Rectangle.Width/2, StampCenter.Y  + Rectangle.Height/2 )
            };
        }

        /// <summary>
        /// Groups/Links this annotation to the specified parent markup.  Doesn't update anything.
        /// </summary>
        /// <param name="pParent"></param>
        public void AddToGroup( AnnotationMarkup pParent )
        {
            if ( !pParent.IsGroupedParent )
                return;

            GroupNestingNode oGroupNesting = pParent.GroupNesting;

            // This check keeps a count from being added to its group a second time when this
            // method is called again.
            if ( !IsGrouped )  // allows SetGroupTo to be called twice per count
                oGroupNesting.AddChild( this ); // adopt the child

            SetGroupTo( pParent );
        }

        protected override void CreateHitTester( float pScale )
        {
            if ( CountStyle == MeasureCountStyleEnum.Custom )
            {

                // build the hit tester from the present points, multiplying by the AA Matrix
                BBPointF[] pts = PDFRectangle.RectangleFToPointFArray( m_rAPBBox );
                ThroughTheAAMatrix( pts );
                m_oHitTester = WinHitTestFactory.CreatePointsHitTester( pts );
            }
            else
            {
                base.CreateHitTester( pScale );
            }

            // The caption's text region is merged into the hit area only when a positive scale is
            // given and parsed caption text exists.
            if ( pScale > 0f )
            {
                var scaleMatrix = AAMatrix;

                if ( m_oTextData != null )
                {
                    m_oTextRegion = WinHitTestFactory.CreateEmpty();
                    for ( var command = m_oTextData.FirstCommand; command != null; command = command.Next )
                    {
                        m_oTextRegion.UnionTextCommand( command );
                    }

                    if ( scaleMatrix != null )
                        m_oTextRegion.Transform( scaleMatrix );

                    if ( m_oHitTester != null )
                    {
                        m_oHitTester.Union( m_oTextRegion );
                    }
                }
            }
        }

        /// <summary>
        /// Compares the Base counter apperence for major changes and includes everything that contributes such as caption changes.
        /// </summary>
        /// <param name="pAnnot"></param>
        /// <returns></returns>
        public bool ApperanceEquals( AnnotationMeasureCount pAnnot )
        {
            var originalBlockStream = GetBaseAppearance( this );
            var currentBlockStream = GetBaseAppearance( pAnnot );

            // Two stamps match when the MD5 hashes of their StampRes content are equal. If either
            // has no stamp, they match only when both have none.
            if ( originalBlockStream != null && currentBlockStream != null )
                return BBMD5.ComputeHash( originalBlockStream.ToByteArray() ).SequenceEqual( BBMD5.ComputeHash( currentBlockStream.ToByteArray() ) );

            return originalBlockStream == currentBlockStream;
        }
        private PDFBlockStream GetBaseAppearance( AnnotationMeasureCount pCount )
        {
            var original = pCount.GetGroupFormObjects( false );
            if ( original.Main.GetResource( RES_KEY_XOBJECT, KEY_COUNT_RES ) is PDFDictionary oOriginal )
            {
                ( oOriginal as PDFStream ).TrimToLength( m_oDoc, false );
                return ( oOriginal as PDFStream ).DataBlock;
            }
            return null;
        }
        public string GetAppearanceHash()
        {
            var originalBlockStream = GetBaseAppearance( this );
            if ( originalBlockStream != null )
            {
                var md5 = BBMD5.ComputeHash( originalBlockStream.ToByteArray() );
                var newCaption = "";
                // Each MD5 byte becomes two uppercase hex digits, giving a 32-character string. It
                // is empty when there is no stamp resource.
                foreach ( var chr in md5 )
                    newCaption += chr.ToString( "X2" );
                return newCaption;
            }
            return "";
        }

        /// <summary>
        /// If any part of what makes up the count changes,
        /// this string should match.
        /// </summary>
        public string AppearanceString
        {
            get
            {
                var appearanceString = new StringBuilder();

                appearanceString.Append( m_oInteriorColor );
                appearanceString.Append( Subject );
                appearanceString.Append( Label );
                appearanceString.Append( GetAppearanceHash() );

                return appearanceString.ToString();
            }
        }

        protected override bool InSpace( Space pSpace )
        {
            return pSpace.Contains( Center );
        }

        private void WriteDoStampRes( PDFContentBuilder pcb, BBRectangleF bbox )
        {
            float x = bbox.X;
            float y = bbox.Y;
            pcb.Push();
            // The stamp is scaled by m_fScale and placed at the box origin. Push and Pop keep that
            // transform from affecting later content.
            pcb.TransformMatrix( m_fScale, 0f, 0f, m_fScale, x, y );
            pcb.Push();
            pcb.Do( KEY_COUNT_RES );
            pcb.Pop();
            pcb.Pop();
        }
        #endregion

        public override bool RichTextForceCenterJustify => true;

        public override string MeasureUnit => "Count";

        public AnnotationMarkup GetParent()
        {
            if ( IsGroupedParent )
                return this;
            else
                return GroupParent as AnnotationMarkup;
        }

        #region FormatWidthHeight KB950
        protected void FormatWidthHeight( List<PolyPointItem> pPoints, bool pCaptionEx, StringBuilder pStringBuilder )
        {
            // Don't write if we don't have any of these bits.
            if ( !pCaptionEx && ( MeasurementTypes & ( uint )MeasurementTypeEnu.Width ) == 0 && ( MeasurementTypes & ( uint )MeasurementTypeEnu.Height ) == 0 )
            {
                return;
            }

            var rect = GraphicUtil.GetBoundingBoxScaled( pPoints, Measure );

            if ( rect.Width > 0f )
            {
                if ( pCaptionEx || ( ( MeasurementTypes & ( uint )MeasurementTypeEnu.Width ) != 0 ) )
                {
                    AppendMeasurement( pStringBuilder, CoreLoc.Regional.StrWidthFirstLetter, m_oMeasure.FormatDistanceScaled( GetWidthOrHeightScaled( true ) ) );
                }
            }

            if ( rect.Height > 0f )
            {
                if ( pCaptionEx || ( ( MeasurementTypes & ( uint )MeasurementTypeEnu.Height ) != 0 ) )
                {
                    AppendMeasurement( pStringBuilder, CoreLoc.Regional.StrHeightFirstLetter, m_oMeasure.FormatDistanceScaled( GetWidthOrHeightScaled( false ) ) );
                }
            }
        }
        #endregion
    }
}
