/*
 * Models a free text annotation whose text box, optional callout legs, shape, flag and sequence
 * numbering are read from its PDF dictionary and written back to it. ParseData turns dictionary
 * keys into fields: the text box is the annotation rect inset by the RD array, and callout points
 * come from CL, CLEx and the auxiliary leg array. Editing methods such as MoveTo,
 * MoveControlPoint, Normalize and PositionNormalized change m_rTextBoxRect and the shared
 * CalloutLegs in place, then call Rebuild. RebuildData writes every key back and draws the
 * appearance: PrepareToInitializeMainForm autosizes the text box first, InitializeMainForm draws
 * legs, shape and text from a FreeTextAppearanceOptions snapshot, and the offset returned by
 * RebuildFormObject is added to every callout point before CL is written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.Actions;
using DradeZa.Dependencies;
using DradeZa.Flags;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Sequences;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using DradeZa.Spaces;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Keeps two rectangles apart: m_rTextBoxRect is the box the text is laid out in, and
    /// m_rRectBox is the whole annotation rect. For callouts, flags, clouds and non-rectangular
    /// shapes the gap between them is stored as the RD array. A plain rectangular box has no gap,
    /// so RebuildRD makes the two equal and drops RD.
    /// </summary>
    public class AnnotationFreeText : AnnotationMarkup, ITranslatable
    {
        /// <summary>
        /// Default text box width in points. PositionNormalized uses it as the horizontal reach of
        /// a freshly placed callout.
        /// </summary>
        public const float TEXT_BOX_WIDTH = 126f;
        public const float TEXT_BOX_HEIGHT = 72f;
        private const string KEY_FILL_OPACITY = AnnotationShapeBase.KEY_FILL_OPACITY; // "FillOpacity", as 033 wrote it

        /// <summary>
        /// Both callout constants equal TEXT_BOX_WIDTH, so a callout placed by PositionNormalized
        /// reaches 126 points sideways and 126 points up from the clicked point.
        /// </summary>
        public const float CALLOUT_WIDTH = TEXT_BOX_WIDTH;
        public const float CALLOUT_HEIGHT = TEXT_BOX_WIDTH;

        /// <summary>
        /// ParseData, Initalize, AddLeader, DeleteLeader and VerifyGroupStructure set only None,
        /// FreeTextCallout, FreeTextTypewriter, FreeTextFlag and FreeTextCloud9. IsCalloutType
        /// treats both FreeTextCallout and FreeTextCloud9 as callouts.
        /// </summary>
        public enum FreeTextTypeEnu { None, FreeTextCallout, FreeTextTypewriter, FreeTextFlag, FreeTextCloud9, MEASURE_DISTANCE, RightEnding, Capture, StampTextBox, OpenBox } ;

        public const string NAME = "DradeZa.Annotations.AnnotationFreeText";

        /// <summary>
        /// Index names for the three-point list that SetCallout receives: 0 is the leader start, 1
        /// the knee, 2 the end on the text box edge.
        /// </summary>
        public const int START_INDEX = 0;
        public const int KNEE_INDEX = 1;
        public const int END_INDEX = 2;

        /// <summary>
        /// Values of the IT key. In ParseData any IT name other than the callout name and the plain
        /// "FreeText" name becomes a typewriter, so both typewriter spellings load the same way.
        /// Initalize always writes the newer spelling.
        /// </summary>
        const String FREETEXT_TYPE_CALLOUT = "FreeTextCallout";
        const String FREETEXT_TYPE_TYPEWRITER_LEGACY = "FreeTextTypewriter";
        const String FREETEXT_TYPE_TYPEWRITER = "FreeTextTypeWriter";
        const String FREETEXT_TYPE_NONE = "FreeText";
        /// <summary>
        /// DA is the default appearance string. ParseData scans it for a font size, font resource
        /// and fill color, and RebuildDefaultAppearance regenerates it on every rebuild.
        /// </summary>
        const String KEY_DEFAULT_APPEARANCE = "DA";
        /// <summary>
        /// Q holds the old justification number: 1 is center, 2 is right, anything else is left.
        /// </summary>
        const String KEY_JUSTIFICATION = "Q";
        /// <summary>
        /// DS holds the CSS-like default style text, decoded as a PDF text string.
        /// </summary>
        const String KEY_DS = "DS";
        /// <summary>
        /// CL holds the first leg only: leader start, knee and end as six numbers in
        /// user-unit-scaled space.
        /// </summary>
        const String KEY_CL = "CL";
        /// <summary>
        /// CLEx holds start points of extra leaders on the first joint's side, as X, Y pairs.
        /// </summary>
        const String KEY_CL_EX = "CLEx";
        /// <summary>
        /// Holds one array per leg, written only when there is more than one joint. In each leg the
        /// leader starts come first, then knee X, knee Y, end X and end Y.
        /// </summary>
        const String KEY_CL_AUX = "NorlaniaCLAux";
        /// <summary>
        /// RD stores the insets between the annotation rect and the text box in the order left,
        /// bottom, right, top.
        /// </summary>
        const String KEY_RD = "RD";
        const String KEY_LE = "LE";
        /// <summary>
        /// LES is the line end scale. When it is zero the key is removed and end markers use three
        /// times the line width.
        /// </summary>
        const String KEY_LES = "LES";
        /// <summary>
        /// LEIC is the line end interior color. An empty array means transparent, and a missing key
        /// means "same as the fill color".
        /// </summary>
        const String KEY_LEIC = "LEIC";
        const String KEY_SHAPE = "Shape";

        const String SHAPE_CIRCLE = "Circle";
        const String SHAPE_TRIANGLE = "Triangle";
        const String SHAPE_HEXAGON = "Hexagon";
        /// <summary>
        /// GetData writes TempBBox when drawing data is requested. ParseData reads it back and
        /// always removes it from the dictionary.
        /// </summary>
        const String KEY_TEMP_BBOX = "TempBBox";
        const String KEY_ROTATE = "Rotate";
        /// <summary>
        /// Any value under this key marks the annotation as a flag when parsed. In saved documents
        /// the value is a reference to a flag object in the catalog.
        /// </summary>
        internal const String KEY_FLAG = "Flag";
        /// <summary>
        /// Only the left direction is written, as the number 1. Its absence means right.
        /// </summary>
        const String KEY_FLAG_DIRECTION = "FlagDirection";
        internal const String KEY_SEQUENCE = "Sequence";
        const String KEY_SEQUENCE_INDEX = "Index";
        const String KEY_SEQUENCE_INSTANCE_ID = "IID";
        /// <summary>
        /// Written only when autosize is on and the annotation is not a flag, because flags always
        /// autosize on load.
        /// </summary>
        const String KEY_AUTO_SIZE = "Autosize";

        /// <summary>
        /// Fallback style used when the dictionary has no DS key.
        /// </summary>
        internal const String DEFAULT_STYLE = "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#ff0000";

        /// <summary>
        /// Signature of the three per-shape drawing callbacks that ProcessDrawShape chooses
        /// between: cloud outline, plain outline, or bounding-box-only.
        /// </summary>
        private delegate void HandlerShape(PDFContentBuilder pPCB, BBRectangleF pTextRect);

        //Deprecated high level attributes (used when reading documents created with very old versions of Studio)
        private HorizontalAlignmentEnum m_eDeprecatedJustification;
        /// <summary>
        /// Filled from the DA string in ParseData and used only by MigrateToRichText. It defaults
        /// to 9 when DA has no font size command.
        /// </summary>
        private float m_fDeprecatedFontSize;
        private String m_sDeprecatedFontResource;
        /// <summary>
        /// Set when the DA font resource is the Helvetica alias while the style names Arial. In
        /// that case ParseData has already rewritten the style to Helvetica.
        /// </summary>
        private bool m_bDeprecatedForceHelvetica;

        /// <summary>
        /// Starts as the parsed DS value or DEFAULT_STYLE, and RebuildData replaces it with the
        /// rich text's own default style.
        /// </summary>
        private String m_sDefaultStyle;
        private String m_sDefaultAppearance;
        /// <summary>
        /// Stroke color for the border and callout lines. The LineColor getter may replace it with
        /// a state history color.
        /// </summary>
        private BBColor m_oLineColor;

        /// <summary>
        /// Text box in the same space as the callout points. Every move, resize and rotation
        /// routine in this class updates it, and RebuildData and RebuildRD derive the RD array from
        /// it.
        /// </summary>
        private BBRectangleF m_rTextBoxRect;
        /// <summary>
        /// True once SetCallout has built legs. In this class only DeleteLeader clears it, when the
        /// last leader goes.
        /// </summary>
        private bool m_bHasCallout = false;

        private FreeTextTypeEnu m_eFreeTextType;

        private FreeTextShapeEnu m_eShape;

        private FlagDirectionEnu m_eFlagDirection;
        private BSIFlagItem m_oFlag;
        /// <summary>
        /// When true, the rich text is flat and auto-fit and the text box grows to fit in
        /// AutoSizeTextBox. ParseData forces it on for flags.
        /// </summary>
        private bool m_bAutosizeTextToFit = false;

        private LineEndEnum m_eLineEnd;
        private float m_fLineEndScale;
        /// <summary>
        /// Kept equal to the fill color by the Color setter as long as the two already matched, so
        /// a default end marker follows fill color changes.
        /// </summary>
        private BBColor m_oLineEndColor;

        /// <summary>
        /// ParseData copies the stroke opacity here when FillOpacity is absent, and RebuildData
        /// writes the key only when the two differ.
        /// </summary>
        private float m_fOpacityFill;

        /// <summary>
        /// One-shot request, set by the public AutosizeTextBox() method, to resize the box to the
        /// preferred text size even if it would shrink. It is consumed and reset on the next
        /// rebuild.
        /// </summary>
        private bool m_bAllowAutosizeShrink;
        /// <summary>
        /// One-shot request to skip the next autosize pass, set when a TempBBox was loaded, when
        /// properties are scaled, or by SuspendAutosize. It is reset together with the shrink flag.
        /// </summary>
        private bool m_bSkipAutosize;

        /// <summary>
        /// Text commands parsed from the normal appearance stream, or null when there is none.
        /// CreateHitTester uses them for grouped, borderless, transparent boxes.
        /// </summary>
        private PDFTextData m_oTextData;
        private IHitTester m_oHitTester;
        /// <summary>
        /// Scale the current hit tester was built for. GetHitTester rebuilds whenever the requested
        /// scale differs.
        /// </summary>
        private float m_fCachedHitTesterScale;

        private BSISequenceItem m_oSequence;
        /// <summary>
        /// -1 whenever no sequence is attached. SetSequence, ParseSequence, DeletePostProcess and
        /// DropSequence all keep that pairing.
        /// </summary>
        private int m_iSequenceIndex;
        public override AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.FreeText; }
        }

        public bool IsCalloutType
        {
            get
            {
                // Cloud9 annotations are callouts whose leader start is computed from an attached
                // polygon, so every callout code path also runs for them.
                return m_eFreeTextType == FreeTextTypeEnu.FreeTextCallout ||
                    m_eFreeTextType == FreeTextTypeEnu.FreeTextCloud9;
            }
        }

        #region normalize/denormalize for Cloud9

        /// <summary>
        /// This is a convience class for normalizing group nesting children for doing some geometry work
        /// particularly useful in cloud9 support
        /// </summary>
        public Cloud9Translator Cloud9Translator { get; } = new Cloud9Translator();

        /// <summary>
        /// Uses the text box center rather than its corner as the reference point. Example: a box
        /// at (10,20) sized 100×40 gives (60,40).
        /// </summary>
        public BBPointF GetNormalizedPosition()
        {
            // Transform the point of reference to the center of the freetext box
            // If we go by the top right corner it introduces an offset
            return new BBPointF(
                m_rTextBoxRect.X + m_rTextBoxRect.Width / 2,
                m_rTextBoxRect.Y + m_rTextBoxRect.Height / 2);
        }
        /// <summary>
        /// Moves the text box, every joint's end and knee, and every leader start by minus
        /// pDisplacement. Box size is unchanged. Example: displacement (5,3) moves a box location
        /// of (60,40) to (55,37).
        /// </summary>
        public void RevertNormalizedPosition(BBPointF pDisplacement)
        {
            // Packs the points into one list for a single transform: slot 0 is the box location,
            // then end and knee for each joint in enumeration order.
            var tbLocations = new List<BBPointF>() { m_rTextBoxRect.Location };
            foreach (CalloutJoint joint in this.CalloutLegs.Joints)
                tbLocations.AddRange(new[] { joint.EndPoint, joint.KneePoint });

            var translation = BBMatrix.Identity;
            // Restore the original point of reference
            translation.Translate(-pDisplacement.X, -pDisplacement.Y);

            GraphicUtil.TransformPoints(translation, tbLocations);

            // Starts at 1 because slot 0 holds the box location. The loop must walk Joints in the
            // same order as the packing loop, or ends and knees would land on the wrong joints.
            int index = 1;
            foreach (CalloutJoint joint in this.CalloutLegs.Joints)
            {
                joint.EndPoint = tbLocations[index++];
                joint.KneePoint = tbLocations[index++];
            }

            // Transform the leaders exclusively as they hold no real memory of their original coordinates
            foreach (var leader in this.CalloutLegs.Leaders)
                leader.StartPoint = GraphicUtil.TransformPoint(translation, leader.StartPoint);
            // Only the location is read back from slot 0. Width and height keep their old values.
            m_rTextBoxRect = new BBRectangleF(tbLocations[0].X, tbLocations[0].Y, m_rTextBoxRect.Width, m_rTextBoxRect.Height);
        }
        #endregion

        /// <summary>
        /// Loading constructor. Every field except the shrink flag is filled later by ParseData.
        /// </summary>
        internal AnnotationFreeText(Page pParent, PDFDictionary pDict)
            : base(pParent, pDict)
        {
            m_bAllowAutosizeShrink = false;
        }

        /// <summary>
        /// Creation constructor. It clears callout state, raises the document version to 1.6 for
        /// callout, typewriter and Cloud9 types, and then calls Initalize, which needs
        /// m_eFreeTextType to be set first.
        /// </summary>
        internal AnnotationFreeText(Page pParent, FreeTextTypeEnu pTypeEnu)
            : base(pParent)
        {
            m_eFreeTextType = pTypeEnu;
            m_eShape = FreeTextShapeEnu.Rectangle;

            m_bHasCallout = false;
            CalloutLegs = null;
            ControlPointsCalloutKnee = null;
            ControlPointsCalloutStart = null;
            m_eLineEnd = LineEndEnum.None;
            m_fLineEndScale = 0.0f;
            switch (m_eFreeTextType)
            {
                case FreeTextTypeEnu.FreeTextCloud9:
                case FreeTextTypeEnu.FreeTextTypewriter:
                case FreeTextTypeEnu.FreeTextCallout:
                    // Verion of this annotation is 1.6 conformance
                    // When it interpolated into Normal Appearance Streams Pattern 
                    // colors need to be transformed at this point or the 
                    // illustrated color will not be accurate and inappropriate 
                    // colors will appear on export ECR: #6509 
                    // 
                    // When a clouded annotation is of type Callout, the illustrated appearance will show
                    // a color shift since the clouding will be applied after the entire appearance stream
                    // has been painted, giving the illusion that the colors are shifting.

                    m_oDoc.SetVersion(1.6f); // Fallback for anything below 

                    break;
            }

            m_bAllowAutosizeShrink = false;

            Initalize();
        }

        /// <summary>
        /// Moves a callout in one of two ways. A single-selected callout gets brand new default
        /// geometry around pPoint. A callout moved as part of a group keeps its shape, and all its
        /// points go through one translate-and-rotate matrix. Non-callout boxes are only re-rotated
        /// for 90 and 270 degree pages. Both the group and non-callout paths end in
        /// MoveToAdjustRotation.
        /// </summary>
        public override void PositionNormalized(BBPointF pPoint, bool pMultiSelect)
        {
            //This function is called when moving, this assumes that the only time moving rotates
            //rect will be when a single callout is moving.

            int originalRotation = Page.Rotate;

            // Edit must run before any geometry change so the dictionary is marked as changed.
            if (IsCalloutType)
            {
                Edit();
                float tempw = m_rTextBoxRect.Width;
                float temph = m_rTextBoxRect.Height;
                BBPointF leaderEnd, jointEnd;
                if (!pMultiSelect)
                {
                    //Base the calcualtions off the original callout text box size and pos
                    //and adjust the RD arrays to keep the callout correct
                    switch (originalRotation % 360)
                    {
                        // Page rotations other than 90, 180 and 270 fall back to the unrotated
                        // layout. Example at rotation 0 with pPoint (100,100) and a 80×40 box:
                        // knee (163,226), end (226,226), and the box at (226,206) so its
                        // left-middle sits on the end point.
                        case 0:
                        default:
                            leaderEnd = new BBPointF(pPoint.X + TEXT_BOX_WIDTH / 2f, pPoint.Y + CALLOUT_HEIGHT);
                            jointEnd = new BBPointF(pPoint.X + TEXT_BOX_WIDTH, pPoint.Y + CALLOUT_HEIGHT);
                            m_rTextBoxRect = new BBRectangleF(pPoint.X + TEXT_BOX_WIDTH, pPoint.Y + CALLOUT_HEIGHT - temph / 2f, tempw, temph);    // centered
                            break;
                        // At 90 degrees the stored box is in rotated space, so width and height
                        // swap places in the new rectangle and the offsets move to the other axis.
                        case 90:
                            leaderEnd = new BBPointF(pPoint.X - CALLOUT_HEIGHT, pPoint.Y + TEXT_BOX_WIDTH / 2f);
                            jointEnd = new BBPointF(pPoint.X - CALLOUT_HEIGHT, pPoint.Y + TEXT_BOX_WIDTH);
                            m_rTextBoxRect = new BBRectangleF(pPoint.X - CALLOUT_HEIGHT - temph / 2f, pPoint.Y + TEXT_BOX_WIDTH, temph, tempw);
                            break;
                        case 180:
                            leaderEnd = new BBPointF(pPoint.X - TEXT_BOX_WIDTH / 2f, pPoint.Y - CALLOUT_HEIGHT);
                            jointEnd = new BBPointF(pPoint.X - TEXT_BOX_WIDTH, pPoint.Y - CALLOUT_HEIGHT);
                            m_rTextBoxRect = new BBRectangleF(pPoint.X - tempw - TEXT_BOX_WIDTH, pPoint.Y - CALLOUT_HEIGHT - temph / 2f, tempw, temph);    // centered
                            break;
                        case 270:
                            leaderEnd = new BBPointF(pPoint.X + CALLOUT_HEIGHT, pPoint.Y - TEXT_BOX_WIDTH / 2f);
                            jointEnd = new BBPointF(pPoint.X + CALLOUT_HEIGHT, pPoint.Y - TEXT_BOX_WIDTH);
                            m_rTextBoxRect = new BBRectangleF(pPoint.X + CALLOUT_HEIGHT - temph / 2f, pPoint.Y - tempw - TEXT_BOX_WIDTH, temph, tempw);
                            break;
                    }
                    // Replaces every existing leg with one new leg, so a multi-leg callout becomes
                    // a single-leg callout here.
                    SetCallout(new List<BBPointF>()
                    {
                        // Order is as follows for callouts:
                        // start/leaderend, knee/jointend, end/(n/a for multi-leg callouts)/
                        new BBPointF(pPoint.X , pPoint.Y),       // leading edge of leader line
                        leaderEnd,                               // leader-to-joint knee
                        jointEnd                                 // joint-to-rect end
                    });
                    // ReanchorCallout snaps the knee and end onto the nearest box side. The early
                    // return skips the group transform and MoveToAdjustRotation.
                    ReanchorCallout();
                    Rebuild();
                    return;
                }
                //if moving as part of a group, update the leader and callout coordinates to account for the callout's page rotation
                BBPointF[] pts = { m_rTextBoxRect.Location, new BBPointF(m_rTextBoxRect.X + m_rTextBoxRect.Width, m_rTextBoxRect.Y + m_rTextBoxRect.Height) };

                BBMatrix matrix = BBMatrix.Identity;
                // Translates by pPoint and rotates about the annotation rect's location by the
                // page rotation, so grouped callouts follow the page's annotation matrix.
                matrix.Translate(pPoint.X, pPoint.Y);
                //normalize locations to account for the page annotation matrix
                matrix.RotateAt(originalRotation, m_rRectBox.Location);
                GraphicUtil.TransformPoints(matrix, pts);

                m_rTextBoxRect = PDFRectangle.GetRectangle(pts[0], pts[1]);
                foreach (var joint in this.CalloutLegs.Joints)
                {
                    pts = new[] { joint.EndPoint, joint.KneePoint };
                    GraphicUtil.TransformPoints(matrix, pts);
                    joint.EndPoint = pts[0];
                    joint.KneePoint = pts[1];
                }
                foreach (var leader in this.CalloutLegs.Leaders)
                {
                    pts = new[] { leader.StartPoint };
                    GraphicUtil.TransformPoints(matrix, pts);
                    leader.StartPoint = pts[0];
                }

                // No return here, so a grouped callout also runs MoveToAdjustRotation below after
                // its own transform.
                Rebuild();
            }
            else
            {
                //plain freetexts need to reset their box when rotated
                //callouts don't because all their coordinates are relative to the
                //(border adjusted) page anntoation matrix
                int modRotation = Page.Rotate % 180;
                // Only 90 and 270 degree pages change the box. 0 and 180 leave plain boxes as they
                // are.
                if (modRotation == 90)
                {
                    if (m_eFreeTextType == FreeTextTypeEnu.FreeTextFlag)
                    {
                        // For flags, m_rRectBox becomes the bounding box of the flag outline,
                        // inflated by 4.5 plus the border width (a zero border counts as 1) and
                        // rotated by minus the annotation rotation about its own center. Example:
                        // border 2 inflates each side by 6.5.
                        var shapeTemp = BuildFlagShape(m_rTextBoxRect, m_eFlagDirection, m_fBorderWidth, m_eBorderEffect);
                        var tempTEXT = GraphicUtil.FindBoundingBoxPoints(shapeTemp);
                        var widthTemp = m_fBorderWidth;
                        if (widthTemp == 0)
                            widthTemp = 1;
                        tempTEXT.Inflate(4.5f + widthTemp, 4.5f + widthTemp);
                        var tArray = PDFRectangle.RectangleFToPointFArray(tempTEXT);
                        //Flag Should Rotate from its center, as it doesn't have a fixed point
                        var tcenterx = (tempTEXT.X + tempTEXT.Width / 2);
                        var tcentery = (tempTEXT.Y + tempTEXT.Height / 2);
                        var tMatrix = BBMatrix.Identity;
                        tMatrix.Translate(tcenterx, tcentery);
                        tMatrix.Rotate(-m_fRotation);
                        tMatrix.Translate(-(tcenterx), -(tcentery));
                        GraphicUtil.TransformPoints(tMatrix, tArray);
                        m_rRectBox = GraphicUtil.FindBoundingBoxPoints(tArray);

                    }
                    // Both rectangles are then rotated by the page rotation so they match the
                    // rotated page.
                    m_rTextBoxRect = PDFRectangle.Rotate(m_rTextBoxRect, Page.Rotate, true);
                    m_rRectBox = PDFRectangle.Rotate(m_rRectBox, Page.Rotate, true);
                }
            }
            MoveToAdjustRotation(pPoint);
        }

        /// <summary>
        /// Adds a leader ending at pAddLeaderPoint. With no leaders, the plain box turns into a
        /// one-leg callout, its IT and type change, and control points are rebuilt. Otherwise the
        /// leader joins the side it is nearest to, and a joint is created for that side if none
        /// exists.
        /// </summary>
        public void AddLeader(BBPointF pAddLeaderPoint)
        {
            Edit();
            // CalloutLegs can be null for a box that never had a callout. That case and the "legs
            // exist but have no leaders" case both take the conversion branch.
            if (CalloutLegs == null || System.Linq.Enumerable.Count(CalloutLegs.Leaders) == 0)
            {
                AnchorSide anchorSide = CalloutLegs.CalculateAnchorSide(m_rTextBoxRect, pAddLeaderPoint);
                BBPointF kneePoint, endPoint;
                // Passes -1 as the knee extend length. The other branch passes the shortest
                // existing knee-to-end length, but here there is no existing joint to copy.
                CalloutLegs.CalculateKneeAndEnd(m_rTextBoxRect, -1f,
                    anchorSide, out kneePoint, out endPoint);

                // convert to proper Callout
                m_sIT = FREETEXT_TYPE_CALLOUT;
                // Sets the type before SetCallout and before reloading control points, because
                // DefineControlPoints only builds knee and start handles when IsCalloutType is
                // true.
                m_eFreeTextType = FreeTextTypeEnu.FreeTextCallout;
                ControlPointsCalloutStart = null;

                this.SetCallout(new List<BBPointF>()
                {
                    pAddLeaderPoint,
                    kneePoint,
                    endPoint
                });

                // The knee dictionary lookup below depends on the control points just reloaded, so
                // the release and reload must come before ControlPointAnchor is set.
                this.ProcessReleaseResources();
                this.EnsureControlPointsLoaded();
                this.ControlPointAnchor = ControlPointsCalloutKnee[anchorSide];
                this.ReanchorCallout();
                // Tells the document the annotation's intent changed, since it is now a callout
                // instead of a plain box.
                m_oDoc.Documents.DoAnnotationIntentionChanged(this);
            }
            else
            {
                // Existing callout: the leader is attached to whichever side of the text box the
                // point is nearest to.
                AnchorSide anchorSide = CalloutLegs.CalculateAnchorSide(m_rTextBoxRect, pAddLeaderPoint);
                CalloutLegs.AddLeader(anchorSide, pAddLeaderPoint);
                if (CalloutLegs.FindJoint(anchorSide) == null)
                {
                    BBPointF kneePoint, endPoint;
                    // A missing joint gets a knee-to-end segment as long as the shortest existing
                    // one. Example: existing lengths 20 and 35 give the new joint a length of 20.
                    CalloutLegs.CalculateKneeAndEnd(m_rTextBoxRect, CalloutLegs.Joints.Min(x => GraphicUtil.LineLength(x.KneePoint, x.EndPoint)), anchorSide, out kneePoint, out endPoint);
                    CalloutLegs.AddJoint(anchorSide, endPoint, kneePoint);
                }
            }
            // Both branches reset the anchor to the default and rebuild so the new geometry is
            // drawn.
            ControlPointData.AnchorPoint = ControlPointDefaultAnchor;
            Rebuild();
        }

        /// <summary>
        /// Removes the leader at index. When none remain, the annotation reverts to a plain
        /// "FreeText" box: callout handles are dropped, the type becomes None, m_bHasCallout is
        /// cleared and control points are rebuilt.
        /// </summary>
        public void DeleteLeader(int index)
        {
            Edit();
            CalloutLegs.RemoveLeader(index);
            if (CalloutLegs.Leaders.Count == 0)
            {
                ControlPointsCalloutStart = null;
                ControlPointsCalloutKnee = null;

                m_sIT = FREETEXT_TYPE_NONE;
                m_eFreeTextType = FreeTextTypeEnu.None;
                m_bHasCallout = false;

                // Clears cached state so nothing from the callout shape is reused for the plain
                // box.
                ClearCache();

                ProcessReleaseResources();
                EnsureControlPointsLoaded();

                m_oDoc.Documents.DoAnnotationIntentionChanged(this);
            }
            ControlPointData.AnchorPoint = ControlPointDefaultAnchor;
            Rebuild();
        }

        /// <summary>
        /// Brings geometry into unrotated local space after a page rotation. Single boxes swap axes
        /// for 90 and 270, and flags get a half-height shift. A single callout gets new default
        /// legs with its rect at the origin. A grouped callout is transformed point by point and
        /// returns early. All other cases finish with MoveTo to the origin.
        /// </summary>
        public override void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            if (!pMultiSelect || !IsCalloutType)
            {
                //Flip rects for page rotations 90-270% 180

                if (pOriginalRotation % 180 == 90)
                {
                    //Flip the box
                    float temp = m_rTextBoxRect.Height;
                    // Swapping width with height and X with Y mirrors the box across the diagonal.
                    // Example: (10,20) sized 100×40 becomes (20,10) sized 40×100.
                    m_rTextBoxRect.Height = m_rTextBoxRect.Width;
                    m_rTextBoxRect.Width = temp;

                    temp = m_rTextBoxRect.X;
                    m_rTextBoxRect.X = m_rTextBoxRect.Y;
                    m_rTextBoxRect.Y = temp;

                    // Flip the rect box
                    temp = m_rRectBox.Height;
                    // The rect box is flipped the same way. RebuildRD then refreshes RD and Rect
                    // from the flipped rectangles.
                    m_rRectBox.Height = m_rRectBox.Width;
                    m_rRectBox.Width = temp;

                    temp = m_rRectBox.X;
                    m_rRectBox.X = m_rRectBox.Y;
                    m_rRectBox.Y = temp;

                    //In rescase TextBox area is updated already in cache.
                    //Update to current Page.Rotation
                    RebuildRD();

                }

                if (m_eFreeTextType == FreeTextTypeEnu.FreeTextFlag)
                {
                    var halfHeight = m_rTextBoxRect.Height / 2f;
                    // Flags on 180 or 270 degree pages shift by half their height: right-pointing
                    // flags move right, left-pointing ones move left. Example: height 30 gives a
                    // shift of ±15.
                    if (pOriginalRotation == 180 || pOriginalRotation == 270)
                    {
                        m_rTextBoxRect.X += (m_eFlagDirection == FlagDirectionEnu.Right ? halfHeight : -halfHeight);
                    }
                }
            }
            if (!pMultiSelect && IsCalloutType)
            {
                //This should only be done when creating. Editing should be handled through MoveTo and friends.

                //TEXT BOX TO B RECT CONSTANTS
                float rectW = 50.0f;
                // Builds the default callout layout in local space. temph is the full height when
                // half the height exceeds 25, otherwise half the height plus 25. Example: height
                // 40 gives temph 45, start (0,0), knee (25,25), end (50,25), box at (50,5) and
                // rect box (0,0) sized (w+50)×45. The end then meets the box's left-middle.
                float rectH = 25.0f;
                float rectheightD2 = m_rTextBoxRect.Height / 2f;

                float temph = (rectheightD2 > 25.0f) ? m_rTextBoxRect.Height : rectheightD2 + rectH;

                m_sIT = FREETEXT_TYPE_CALLOUT;

                SetCallout(new List<BBPointF>()
                {
                       new BBPointF(0.0f,temph - rectheightD2 - rectH),
                       new BBPointF(rectH, temph - rectheightD2),
                       new BBPointF(rectW, temph - rectheightD2)
                });

                // The box sits to the right of the 50-point leg, with its top at temph, so its
                // vertical center matches the knee's Y.
                m_rTextBoxRect.Location = new BBPointF(rectW, temph - m_rTextBoxRect.Height);

                // The rect box is placed at the origin and sized to enclose both the leg and the
                // box.
                m_rRectBox.Location = new BBPointF(0.0f, 0.0f);
                m_rRectBox.Width = m_rTextBoxRect.Width + rectW;
                m_rRectBox.Height = temph;
            }
            else if (pMultiSelect && IsCalloutType)
            {
                Edit();
                //if grouped, have to update the points of the text box, knee, leader ends... etc. to normalize.

                //get the original coordinates for the annotation on the doc
                BBPointF[] pts = { m_rTextBoxRect.Location, new BBPointF(m_rTextBoxRect.X + m_rTextBoxRect.Width, m_rTextBoxRect.Y + m_rTextBoxRect.Height) };

                BBMatrix matrix = BBMatrix.Identity;

                //translate, then rotate around the new RectBox origin (and rect origin)
                switch (pOriginalRotation % 360)
                {
                    // The translation before the rotation depends on the rotation, using the rect
                    // box's width or height, so that the rotated points land back in positive
                    // local coordinates.
                    case 90:
                        matrix.Translate(0f, m_rRectBox.Width);
                        break;
                    case 180:
                        matrix.Translate(m_rRectBox.Width, m_rRectBox.Height);
                        break;
                    case 270:
                        matrix.Translate(m_rRectBox.Height, 0f);
                        break;
                    case 0:
                        break;
                }

                // The rotation by minus the original page rotation is applied together with a
                // translation by minus the rect box location, and the same matrix is used for the
                // box corners, knees, ends and leader starts.
                matrix.Rotate(-pOriginalRotation);
                matrix.Translate(-m_rRectBox.Location.X, -m_rRectBox.Location.Y);

                // Transform the textbox start/end points
                GraphicUtil.TransformPoints(matrix, pts);
                m_rTextBoxRect = PDFRectangle.GetRectangle(pts[0], pts[1]);

                // Transform the knee and end points
                foreach (var joint in this.CalloutLegs.Joints)
                {
                    // Ends and knees are transformed as a pair so each joint keeps its own points.
                    pts = new[] { joint.EndPoint, joint.KneePoint };
                    GraphicUtil.TransformPoints(matrix, pts);
                    joint.EndPoint = pts[0];
                    joint.KneePoint = pts[1];
                }

                // Transform the leader start points
                foreach (var leader in this.CalloutLegs.Leaders)
                {
                    pts = new[] { leader.StartPoint };
                    GraphicUtil.TransformPoints(matrix, pts);
                    leader.StartPoint = pts[0];
                }

                Rebuild();
                return;
            }
            // Shifts everything so the rect box's location becomes the origin. In the
            // single-callout case the rect box was just put at (0,0), so the shift is zero and
            // MoveTo only reassigns sides and re-anchors.
            MoveTo(BBPoint.Empty, pMultiSelect, true);
        }

        /// <summary>
        /// Rotates a point by minus the annotation rotation about the rect box center. Example:
        /// with rotation 90 a point to the right of the center ends up on the vertical axis through
        /// the center.
        /// </summary>
        public BBPointF ApplyRotation(BBPointF pPoint)
        {
            var matrix = BBMatrix.Identity;

            matrix.RotateAt(-m_fRotation, m_rRectBox.CenterPoint);

            return matrix.TransformPoint(pPoint);
        }

        /// <summary>
        /// Sets per-type defaults. Callout and Cloud9 get one leg from (0,0) with knee (50,50) and
        /// end (100,50). Typewriter only gets its IT name. Flags are autosized and single-line.
        /// </summary>
        private void Initalize()
        {
            switch (m_eFreeTextType)
            {
                case FreeTextTypeEnu.FreeTextCallout:
                case FreeTextTypeEnu.FreeTextCloud9:
                    m_sIT = FREETEXT_TYPE_CALLOUT;
                    this.SetCallout(new List<BBPointF>()
                    {
                        new BBPointF(0.0f, 0.0f),
                        new BBPointF(50.0f, 50.0f),
                        new BBPointF(100.0f, 50.0f)
                    });
                    break;

                case FreeTextTypeEnu.FreeTextTypewriter:
                    m_sIT = FREETEXT_TYPE_TYPEWRITER;
                    break;

                case FreeTextTypeEnu.FreeTextFlag:
                    m_eFreeTextType = FreeTextTypeEnu.FreeTextFlag;
                    m_bAutosizeTextToFit = true;
                    m_oRichText.Multiline = false;
                    break;

            }
        }

        /// <summary>
        /// Copies selected keys into pDict for comparison, drawing or export. DA is left out for
        /// comparisons, drawing keys need IncludeDrawingData, and the sequence goes only to
        /// exports. Base data is added last.
        /// </summary>
        internal override String GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            GetDataItem(pDict, KEY_JUSTIFICATION);
            if ((pGetDataFlgs & GetDataFlgs.ForCompare) != GetDataFlgs.ForCompare)
                GetDataItem(pDict, KEY_DEFAULT_APPEARANCE);
            GetDataItem(pDict, KEY_IT);
            GetDataItem(pDict, KEY_IT_EX);
            GetDataItem(pDict, KEY_SHAPE);
            GetDataItem(pDict, KEY_DS);
            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                // The callout arrays are copied only together with drawing data, and TempBBox
                // records the current appearance box so ParseData can reuse it exactly.
                GetDataItem(pDict, KEY_RD);
                GetDataItem(pDict, KEY_CL);
                GetDataItem(pDict, KEY_CL_EX);
                GetDataItem(pDict, KEY_CL_AUX);
                pDict[KEY_TEMP_BBOX] = PDFRectangle.RectangleFToArray(m_rAPBBox);

                // Exports in documents with a non-unit UserUnit get full copies of CL and CLEx,
                // with each number multiplied by UserUnit. The arrays in m_oDict are left as they
                // were. Example: UserUnit 2 turns 36 into 72.
                if (pGetDataFlgs.HasFlag(GetDataFlgs.ForExport) && this.UserUnit != 1.0f)
                {
                    var clArray = pDict[KEY_CL] as PDFArray;
                    if (clArray != null)
                    {
                        clArray = clArray.CloneFull() as PDFArray;
                        // Denormalize
                        for (int i = 0; i < clArray.Length; ++i)
                            clArray[i] = new PDFNumberFloat(((PDFNumber)clArray[i]).ValueFloat * this.UserUnit);
                        pDict[KEY_CL] = clArray;
                    }
                    clArray = pDict[KEY_CL_EX] as PDFArray;
                    if (clArray != null)
                    {
                        clArray = clArray.CloneFull() as PDFArray;
                        // Denormalize
                        for (int i = 0; i < clArray.Length; ++i)
                            clArray[i] = new PDFNumberFloat(((PDFNumber)clArray[i]).ValueFloat * this.UserUnit);
                        pDict[KEY_CL_EX] = clArray;
                    }
                }
            }
            GetDataItem(pDict, KEY_LE);
            GetDataItem(pDict, KEY_LES);
            GetDataItem(pDict, KEY_LEIC);
            GetDataItem(pDict, KEY_FILL_OPACITY);
            // The flag reference points into this document's catalog, so a null value is written
            // instead. It carries only the fact that the annotation is a flag.
            if (m_oDict.ContainsKey(KEY_FLAG))
            {
                pDict[KEY_FLAG] = PDFNull.PDF_NULL;
            }
            GetDataItem(pDict, KEY_FLAG_DIRECTION);
            if ((pGetDataFlgs & GetDataFlgs.ForExport) == GetDataFlgs.ForExport)
            {
                GetDataItem(pDict, KEY_SEQUENCE);
            }
            GetDataItem(pDict, KEY_AUTO_SIZE);
            return (base.GetData(pDict, pGetDataFlgs));
        }

        /// <summary>
        /// Mirror of GetData that also restores TempBBox, Flag and Sequence. The base class applies
        /// its own keys last, after the free text keys are in place.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_JUSTIFICATION);
            SetDataItem(pDict, KEY_DEFAULT_APPEARANCE);
            SetDataItem(pDict, KEY_IT);
            SetDataItem(pDict, KEY_IT_EX);
            SetDataItem(pDict, KEY_SHAPE);
            SetDataItem(pDict, KEY_DS);
            SetDataItem(pDict, KEY_RD);
            SetDataItem(pDict, KEY_CL);
            SetDataItem(pDict, KEY_CL_EX);
            SetDataItem(pDict, KEY_CL_AUX);
            SetDataItem(pDict, KEY_LE);
            SetDataItem(pDict, KEY_LES);
            SetDataItem(pDict, KEY_LEIC);
            SetDataItem(pDict, KEY_FILL_OPACITY);
            SetDataItem(pDict, KEY_TEMP_BBOX);
            SetDataItem(pDict, KEY_FLAG);
            SetDataItem(pDict, KEY_FLAG_DIRECTION);
            SetDataItem(pDict, KEY_SEQUENCE);
            SetDataItem(pDict, KEY_AUTO_SIZE);
            base.SetData(pDict);
        }

        /// <summary>
        /// Puts rectangle handles on the text box. For callouts it also keeps one knee handle per
        /// joint side and one start handle per leader: they are rebuilt when sides or counts
        /// differ, otherwise only moved. Positions go through the AA matrix.
        /// </summary>
        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            pCPD.DefineRectangularControlPoints(m_rTextBoxRect, true, true, true);

            if (IsCalloutType)
            {
                //Note: Callout lines are defined here, while callout starts are defined when
                // adding new callouts and dragging them...
                // The important note is that moving callouts has different CPs than the feature above.

                if (m_bHasCallout != true)
                {
                    // A callout-typed annotation without legs gets default legs here, so the joint
                    // and leader loops below have data.
                    Initalize();
                }


                // Compares only the set of sides. When a joint moved to another side, all knee
                // handles are replaced. When the sides match, the existing handles are reused and
                // repositioned.
                if (!AreAnchorSideKeysEqual(ControlPointsCalloutKnee?.Keys.ToList(), CalloutLegs?.Joints.Select(x => x.Side).ToList()))
                {
                    if (ControlPointsCalloutKnee != null)
                    {
                        foreach (var knee in ControlPointsCalloutKnee.Values)
                        {
                            pCPD.ControlPoints.Remove(knee);
                        }
                    }
                    ControlPointsCalloutKnee = new Dictionary<AnchorSide, ControlPoint>();
                    foreach (var joint in this.CalloutLegs.Joints)
                    {
                        var newCp = new ControlPoint(this, ThroughTheAAMatrix(joint.KneePoint), ControlPoint.TypeEnum.Normal, ControlPoint.CursorTypeEnum.All, false);
                        ControlPointsCalloutKnee[joint.Side] = newCp;
                        pCPD.ControlPoints.Add(newCp);
                    }
                }
                else
                {
                    foreach (var joint in this.CalloutLegs.Joints)
                    {
                        ControlPointsCalloutKnee[joint.Side].PointF = ThroughTheAAMatrix(joint.KneePoint);
                    }
                }

                // Start handles are rebuilt whenever their count differs from the leader count,
                // because they are matched to leaders by index.
                if (ControlPointsCalloutStart == null || ControlPointsCalloutStart.Count != this.CalloutLegs.Leaders.Count)
                {
                    if (ControlPointsCalloutStart != null)
                    {
                        foreach (ControlPoint cp in ControlPointsCalloutStart)
                        {
                            pCPD.ControlPoints.Remove(cp);
                        }
                    }
                    ControlPointsCalloutStart = new List<ControlPoint>();
                    foreach (var leader in this.CalloutLegs.Leaders)
                    {
                        var newCp = new ControlPoint(this, ThroughTheAAMatrix(leader.StartPoint), ControlPoint.TypeEnum.Normal, ControlPoint.CursorTypeEnum.All, false);
                        ControlPointsCalloutStart.Add(newCp);
                        // Cloud9 start handles are created and tracked but not added to pCPD, so
                        // they are never offered as draggable handles. Their start points are
                        // computed from the polygon instead.
                        if (m_eFreeTextType != FreeTextTypeEnu.FreeTextCloud9)
                        {
                            pCPD.ControlPoints.Add(newCp);
                        }
                    }
                }
                else
                {
                    // Relies on ControlPointsCalloutStart having the same order as Leaders, which
                    // holds because both were built by the same enumeration.
                    for (int i = 0; i < this.CalloutLegs.Leaders.Count; i++)
                    {
                        ControlPointsCalloutStart[i].PointF = ThroughTheAAMatrix(this.CalloutLegs.Leaders[i].StartPoint);
                    }
                }
            }
            base.DefineControlPoints(pCPD, pResetAnchor);
        }

        /// <summary>
        /// Returns false when either list is null or the counts differ. Otherwise every entry of
        /// pThis must appear in pThat. Example: [Left, Top] against [Top, Left] gives true, and
        /// [Left] against null gives false.
        /// </summary>
        bool AreAnchorSideKeysEqual(List<AnchorSide> pThis, List<AnchorSide> pThat)
        {
            if (pThis == null || pThat == null)
                return false;
            if (pThis.Count != pThat.Count)
                return false;

            return pThis.All(x => pThat.Contains(x));
        }

        /// <summary>
        /// Dropping both lists makes the next DefineControlPoints rebuild the callout handles from
        /// scratch.
        /// </summary>
        protected override void ControlPointDataRelease()
        {
            base.ControlPointDataRelease();

            ControlPointsCalloutStart = null;
            ControlPointsCalloutKnee = null;
        }

        protected override void DefineControlPointRotation(ControlPointData pCPD, bool pForceAdd)
        {
            // Since we are allowing multiline now, this was relocated to DefineControlPointRotation which is called after pCPD.DefineRectangularControlPoints and after AdjustLayoutRectFromChange.
            // This prevents the stem from ending inside the textbox rectangle when autosize is enabled.
            switch (m_eFreeTextType)
            {
                // For callouts, flags and Cloud9, the rotation handle hangs off the visually top
                // edge of the appearance box after it goes through the AA matrix.
                case FreeTextTypeEnu.FreeTextCallout:
                case FreeTextTypeEnu.FreeTextFlag:
                case FreeTextTypeEnu.FreeTextCloud9:
                    {
                        var textBox = PDFRectangle.RectangleFToPointFArray(m_rAPBBox);
                        ThroughTheAAMatrix(textBox);

                        BBPointF p1 = BBPointF.Empty;
                        BBPointF p2 = BBPointF.Empty;

                        //offset by 90, because the rotation stem should extend from the top
                        switch (m_oPage.Rotate % 360)
                        {
                            // At rotation 0 the edge is corners 3 and 2 of the point array. Each
                            // further 90 degrees moves the pair back by one index, so the chosen
                            // edge stays on top of the rotated page.
                            case 0:
                            default:
                                p1 = textBox[3];
                                p2 = textBox[2];
                                break;
                            case 90:
                                p1 = textBox[0];
                                p2 = textBox[3];
                                break;
                            case 180:
                                p1 = textBox[1];
                                p2 = textBox[0];
                                break;
                            case 270:
                                p1 = textBox[2];
                                p2 = textBox[1];
                                break;
                        }

                        // The handle sits at ROTATION_STEM_LENGTH along the normal from the edge's
                        // midpoint.
                        var blob = GraphicUtil.GetNormalFromLine(
                            GraphicUtil.MidPoint(p1, p2), p1, ControlPoint.ROTATION_STEM_LENGTH);

                        // The rotation handle is created once. Later calls only move it, and
                        // re-add it to the list when pForceAdd asks for it.
                        if (pCPD.ControlPointRotation == null)
                        {
                            pCPD.ControlPointRotation = new ControlPoint(this, blob, ControlPoint.TypeEnum.Rotation, ControlPoint.CursorTypeEnum.Rotation, false);
                            pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
                        }
                        else
                        {
                            pCPD.ControlPointRotation.PointF = blob;
                            if (pForceAdd)
                                pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
                        }
                        break;
                    }
                default:
                    // Non-rectangular shapes seed an empty cached bounding box from the appearance
                    // box before the base rotation handling runs.
                    if (m_eShape != FreeTextShapeEnu.Rectangle && m_oCachedBoundingBox.IsEmpty)
                        m_oCachedBoundingBox = m_rAPBBox;
                    base.DefineControlPointRotation(pCPD, false);
                    break;
            }
        }

        internal override bool SupportGroupRotation
        {
            get
            {
                // Cloud9 annotations are never rotated as part of a group. Other types follow the
                // base rule.
                return m_eFreeTextType != FreeTextTypeEnu.FreeTextCloud9 && base.SupportGroupRotation;
            }
        }

        public override BBPointF RotationBoxJoinPoint
        {
            get
            {
                // Returns the midpoint of the same top edge that DefineControlPointRotation uses,
                // so the stem and its join point agree.
                switch (m_eFreeTextType)
                {
                    case FreeTextTypeEnu.FreeTextCallout:
                    case FreeTextTypeEnu.FreeTextFlag:
                    case FreeTextTypeEnu.FreeTextCloud9:
                        {
                            var textBox = PDFRectangle.RectangleFToPointFArray(m_rAPBBox);
                            ThroughTheAAMatrix(textBox);

                            BBPointF p1 = BBPointF.Empty;
                            BBPointF p2 = BBPointF.Empty;
                            switch (m_oPage.Rotate % 360)
                            {
                                case 0:
                                default:
                                    p1 = textBox[3];
                                    p2 = textBox[2];
                                    break;
                                case 90:
                                    p1 = textBox[0];
                                    p2 = textBox[3];
                                    break;
                                case 180:
                                    p1 = textBox[1];
                                    p2 = textBox[0];
                                    break;
                                case 270:
                                    p1 = textBox[2];
                                    p2 = textBox[1];
                                    break;
                            }

                            return GraphicUtil.MidPoint(p1, p2);
                        }
                    default:
                        return base.RotationBoxJoinPoint;
                }
            }
        }

        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
        {
            //For Cloud9s, all CPs that are Scale Type (i.e. corners) resize the entire polygon and cloud9 object.
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                // Cloud9 corner scaling: the base resize moves everything, then the Cloud9 leader
                // start is recomputed against the resized polygon.
                base.MoveControlPoint(pControlPoint, pPoint);
                if (IsValidCloud9())
                {
                    this.UpdateCloud9Start();
                }
                return;
            }

            // Three kinds of drag for callouts: a leader start handle, a knee handle, or a
            // rectangle handle. Non-callouts only resize the box. All paths end with Rebuild.
            Edit();
            if (IsCalloutType)
            {
                ControlPointData cpd = this.ControlPointData;
                // The start handle's index in ControlPointsCalloutStart is also the leader's index
                // in CalloutLegs.Leaders.
                int i = ControlPointsCalloutStart.IndexOf(pControlPoint);
                if (i >= 0)
                {
                    BBPointF point = this.BackThroughTheAAMatrix(pPoint);

                    // Move start point
                    AnchorSide previousSide = CalloutLegs.Leaders[i].Side;
                    // Moving a start past another side of the box moves the leader to that side. A
                    // joint is added there if missing, with the shortest existing knee-to-end
                    // length.
                    AnchorSide newSide = CalloutLegs.CalculateAnchorSide(m_rTextBoxRect, point);
                    if (CalloutLegs.FindJoint(newSide) == null)
                    {
                        // Joint doesn't exist so add it
                        BBPointF knee, end;
                        CalloutLegs.CalculateKneeAndEnd(m_rTextBoxRect, CalloutLegs.Joints.Min(x => GraphicUtil.LineLength(x.KneePoint, x.EndPoint)), newSide, out knee, out end);
                        CalloutLegs.AddJoint(newSide, end, knee);
                    }
                    CalloutLegs.Leaders[i].Side = newSide;
                    CalloutLegs.Leaders[i].StartPoint = point;
                    // The old side's joint is removed once no leader uses it, so no leg is left
                    // without a leader.
                    if (CalloutLegs.Leaders.Count(x => x.Side == previousSide) == 0)
                    {
                        CalloutLegs.RemoveJoint(previousSide);
                    }
                    cpd.AnchorPoint = ControlPointDefaultAnchor;
                }
                else if (ControlPointsCalloutKnee.Values.Contains(pControlPoint))
                {
                    // The old and new sides are both worked out from knee positions mapped back
                    // through the AA matrix, so the replaced joint is the one under the dragged
                    // handle.
                    BBPointF oldKneePoint = this.BackThroughTheAAMatrix(pControlPoint.PointF);
                    BBPointF newKneePoint = this.BackThroughTheAAMatrix(pPoint);
                    AnchorSide oldSide = CalloutLegs.CalculateAnchorSide(m_rTextBoxRect, oldKneePoint);
                    AnchorSide newSide = CalloutLegs.CalculateAnchorSide(m_rTextBoxRect, newKneePoint);

                    BBPointF knee, end;
                    // CalculateKnee snaps the dragged knee to the side facing it. The old joint is
                    // removed, the new one added, and its leaders follow to the new side.
                    CalculateKnee(this, newKneePoint, out knee, out end);
                    CalloutLegs.RemoveJoint(oldSide);
                    CalloutLegs.AddJoint(newSide, end, knee);
                    foreach (var leader in CalloutLegs.Leaders)
                    {
                        if (leader.Side == oldSide)
                            leader.Side = newSide;
                    }
                    cpd.AnchorPoint = ControlPointDefaultAnchor;
                }
                else
                {
                    BBRectangleF oldtb = m_rTextBoxRect;

                    // A rectangle handle reshapes the box, and each joint is then shifted by how
                    // far its reference point on its side moved.
                    m_rTextBoxRect = CalculateNewRectangle(pControlPoint, pPoint);

                    //Other CP selection can cause the whole box to move for callouts, accounted for here.
                    foreach (var joint in this.CalloutLegs.Joints)
                    {
                        // Left and Right use the change of that edge and its middle. Bottom uses
                        // the top edge and Top uses the bottom edge. Example: the left edge moves
                        // from 100 to 90 with the middle Y unchanged, so the knee and end move 10
                        // to the left.
                        float changedX = 0, changedY = 0;
                        //find the difference.
                        //The rect contracts from every side probably, but just to be safe...
                        switch (joint.Side)
                        {
                            case AnchorSide.Left:
                                changedX = oldtb.Left - m_rTextBoxRect.Left;
                                changedY = oldtb.LeftMiddle.Y - m_rTextBoxRect.LeftMiddle.Y;
                                break;
                            case AnchorSide.Right:
                                changedX = oldtb.Right - m_rTextBoxRect.Right;
                                changedY = oldtb.RightMiddle.Y - m_rTextBoxRect.RightMiddle.Y;
                                break;
                            case AnchorSide.Bottom:
                                changedX = oldtb.TopMiddle.X - m_rTextBoxRect.TopMiddle.X;
                                changedY = oldtb.Top - m_rTextBoxRect.Top;
                                break;
                            case AnchorSide.Top:
                                changedX = oldtb.BottomMiddle.X - m_rTextBoxRect.BottomMiddle.X;
                                changedY = oldtb.Bottom - m_rTextBoxRect.Bottom;
                                break;
                        }
                        //Adjust by that...
                        joint.KneePoint = new BBPointF(joint.KneePoint.X - changedX,
                            joint.KneePoint.Y - changedY);


                        // The end moves by the same amount as the knee, so the knee-to-end segment
                        // keeps its length and direction.
                        joint.EndPoint = new BBPointF(joint.EndPoint.X - changedX,
                            joint.EndPoint.Y - changedY);
                    }
                }

                // Cloud9 has one leader, and its start is always recomputed from the first knee
                // against the polygon.
                if (m_eFreeTextType == FreeTextTypeEnu.FreeTextCloud9)
                {
                    this.CalloutLegs.Leaders[0].StartPoint = this.CalculateCloud9Start(this.CalloutLegs.Joints[0].KneePoint);
                }

                // Re-snaps every joint after the edit, because the box or the knees may have
                // changed.
                ReanchorCallout();
            }
            else
            {
                m_rTextBoxRect = CalculateNewRectangle(pControlPoint, pPoint);
            }
            Rebuild();
        }


        public void ReanchorCallout()
        {
            // Snaps each joint's knee and end to the box side facing the knee through
            // CalculateKnee, using the current text box. Does nothing without legs.
            if (m_bHasCallout)
            {
                foreach (var joint in this.CalloutLegs.Joints)
                {
                    BBPointF knee, end;
                    CalculateKnee(this, joint.KneePoint, out knee, out end);
                    // When the bottom stretch handle sits on this end point and the knee lies
                    // above the end, the knee is mirrored through the end. Example: end Y 50 and
                    // knee Y 70 give knee Y 30.
                    if (this.BackThroughTheAAMatrix(this.ControlPointData.ControlPointStretchBottom.PointF) == joint.EndPoint && knee.Y > end.Y)
                    {
                        //Adjusting for flipping upsidedown
                        knee.Y = end.Y - (knee.Y - end.Y);
                    }
                    joint.KneePoint = knee;
                    joint.EndPoint = end;

                    // With a single leader whose start lies within one unit of the knee on both
                    // axes, the knee is pulled onto the end. The leader then runs straight to the
                    // box edge instead of ending in a zero-length first segment.
                    if (this.CalloutLegs.Leaders.Count == 1)
                    {
                        if (Math.Abs(this.CalloutLegs.Leaders[0].StartPoint.X - joint.KneePoint.X) < 1.0f &&
                            Math.Abs(this.CalloutLegs.Leaders[0].StartPoint.Y - joint.KneePoint.Y) < 1.0f)
                        {
                            if (Math.Abs(joint.KneePoint.X - joint.EndPoint.X) > 1.0f ||
                                Math.Abs(joint.KneePoint.Y - joint.EndPoint.Y) > 1.0f)
                            {

                                joint.KneePoint = joint.EndPoint;
                            }
                        }
                    }
                }
            }
        }

        private void OnShapeChanging(FreeTextShapeEnu pPrevShape, FreeTextShapeEnu pNewShape)
        {
            //Changes knee end based on text rect sizes and shape size.
            //Does not handle rotation, that should be decided when callout is paste.
            if (pPrevShape == pNewShape || !m_bHasCallout)
                return;

            //Arround the rectbox, not REALLY the textbox
            foreach (var joint in this.CalloutLegs.Joints)
            {
                // Works in an unrotated frame: the knee is rotated by the page rotation about the
                // box center, sides are remapped, and for 90 and 270 the box's width and height
                // swap in halfTextRect.
                var matrix = BBMatrix.Identity;
                matrix.RotateAt(Page.Rotate, m_rTextBoxRect.CenterPoint);
                var knee = matrix.TransformPoint(joint.KneePoint);


                BBRectangleF halfTextRect = m_rTextBoxRect;
                AnchorSide side = joint.Side;
                //account for rotation to match stuff like it maching plain callouts and determining which line to use per shape
                switch (Page.Rotate % 360)
                {
                    // The side remap turns each stored side into the side it shows as on the
                    // rotated page. Example at 90 degrees: Left becomes Top and Bottom becomes
                    // Left.
                    case 90:
                        if (side == AnchorSide.Left) side = AnchorSide.Top;
                        else if (side == AnchorSide.Top) side = AnchorSide.Right;
                        else if (side == AnchorSide.Right) side = AnchorSide.Bottom;
                        else if (side == AnchorSide.Bottom) side = AnchorSide.Left;
                        halfTextRect = new BBRectangleF(m_rTextBoxRect.CenterPoint.X - m_rTextBoxRect.Height / 2f, m_rTextBoxRect.CenterPoint.Y - m_rTextBoxRect.Width / 2f, m_rTextBoxRect.Height, m_rTextBoxRect.Width);
                        break;
                    case 180:
                        if (side == AnchorSide.Left) side = AnchorSide.Right;
                        else if (side == AnchorSide.Top) side = AnchorSide.Bottom;
                        else if (side == AnchorSide.Right) side = AnchorSide.Left;
                        else if (side == AnchorSide.Bottom) side = AnchorSide.Top;
                        break;
                    case 270:
                        if (side == AnchorSide.Left) side = AnchorSide.Bottom;
                        else if (side == AnchorSide.Top) side = AnchorSide.Left;
                        else if (side == AnchorSide.Right) side = AnchorSide.Top;
                        else if (side == AnchorSide.Bottom) side = AnchorSide.Right;
                        halfTextRect = new BBRectangleF(m_rTextBoxRect.CenterPoint.X - m_rTextBoxRect.Height / 2f, m_rTextBoxRect.CenterPoint.Y - m_rTextBoxRect.Width / 2f, m_rTextBoxRect.Height, m_rTextBoxRect.Width);
                        break;
                }
                //Distance of line lengths in each cardinal direction
                var bBoxRight = halfTextRect.Width / 2f; var bBoxLeft = bBoxRight;
                // Half extents of the box in each direction. Knees closer to the center than these
                // are inside the box.
                var bBoxTop = halfTextRect.Height / 2f; var bBoxBottom = bBoxTop;

                var changed = false;
                // For each new shape, pushes knees that would fall inside the shape's outline out
                // to it. Only triangle and hexagon changes set changed and are rotated back. The
                // circle case edits the joint directly.
                switch (pNewShape)
                {
                    case FreeTextShapeEnu.Circle:
                        //yeah yeah i am using a rectangle
                        var origLen = GraphicUtil.LineLength(m_rTextBoxRect.CenterPoint.X, m_rTextBoxRect.CenterPoint.Y, m_rTextBoxRect.X, halfTextRect.Y);
                        // origLen is the distance from the center to a box corner, which is the
                        // radius of the circle drawn around the box. newLen is the end's distance
                        // and kneeRadius the knee's.
                        var newLen = GraphicUtil.LineLength(m_rTextBoxRect.CenterPoint.X, m_rTextBoxRect.CenterPoint.Y, joint.EndPoint.X, joint.EndPoint.Y);
                        var kneeRadius = GraphicUtil.LineLength(m_rTextBoxRect.CenterPoint.X, m_rTextBoxRect.CenterPoint.Y, joint.KneePoint.X, joint.KneePoint.Y);

                        // A knee on either middle line is moved away from the center by the larger
                        // half extent. If the end lies inside the circle while the knee is
                        // outside, the end is extended by the missing length to reach the circle.
                        if (GraphicUtil.SegmentContainsPoint(m_rTextBoxRect.LeftMiddle, m_rTextBoxRect.RightMiddle, joint.KneePoint) ||
                            GraphicUtil.SegmentContainsPoint(m_rTextBoxRect.TopMiddle, m_rTextBoxRect.BottomMiddle, joint.KneePoint))
                        {
                            //If my knee is starting in the middle, move it out.
                            //This may make it slightly different than what would show up if someone used cicle first, then loaded.
                            //But maybe not.. Because the knee needs to match precalcaulted knees..
                            //Honestly this will almost never happen.
                            joint.KneePoint = GraphicUtil.GetLineIndent(joint.KneePoint, halfTextRect.CenterPoint, Math.Max(bBoxRight, bBoxTop));
                            kneeRadius = GraphicUtil.LineLength(m_rTextBoxRect.CenterPoint.X, m_rTextBoxRect.CenterPoint.Y, joint.KneePoint.X, joint.KneePoint.Y);
                        }

                        //If the knee ends inside the cicle, extend the line up to the new boundary
                        if (newLen < origLen && kneeRadius > origLen)
                            joint.EndPoint = GraphicUtil.GetLineIndent(joint.EndPoint, m_rTextBoxRect.CenterPoint, origLen - newLen);
                        break;
                    case FreeTextShapeEnu.Triangle:
                        //nab the points of the outer triangle
                        var oHexTriPoints = GraphicUtil.GetBoundingTriangle(halfTextRect, false);
                        //Calculate the new radius of the triangle line
                        var oKneeRadius = GraphicUtil.LineLength(halfTextRect.CenterPoint.X, halfTextRect.CenterPoint.Y, knee.X, knee.Y);
                        // Triangle: for each side, the distance from the center to the outline in
                        // that direction is compared with the knee radius. The knee is first
                        // pushed to the box edge, then further out by the outline distance minus
                        // the half extent.
                        switch (side)
                        {
                            //generate the up/down sides outside the triangle if needed
                            case AnchorSide.Top:
                                // Top uses the apex's vertical distance from the center. Example:
                                // apex 60 above the center, half height 20 and knee radius 30 push
                                // the knee by 40.
                                var topLen = halfTextRect.CenterPoint.Y - oHexTriPoints[0].Y;
                                if (oKneeRadius < bBoxTop)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, bBoxTop);
                                    changed = true;
                                    oKneeRadius = GraphicUtil.LineLength(halfTextRect.CenterPoint.X, halfTextRect.CenterPoint.Y, knee.X, knee.Y);
                                }
                                if (topLen > oKneeRadius)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, topLen - bBoxTop);
                                    changed = true;
                                }
                                break;
                            case AnchorSide.Bottom:
                                var bottomLen = oHexTriPoints[1].Y - halfTextRect.CenterPoint.Y;
                                if (oKneeRadius < bBoxBottom)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, bBoxBottom);
                                    changed = true;
                                    oKneeRadius = GraphicUtil.LineLength(halfTextRect.CenterPoint.X, halfTextRect.CenterPoint.Y, knee.X, knee.Y);
                                }
                                if (bottomLen > oKneeRadius)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, bottomLen - bBoxBottom);
                                    changed = true;
                                }
                                break;
                            case AnchorSide.Left:
                                // Left and right use the crossing of the triangle's slanted side
                                // with a horizontal line through the center to find the outline
                                // distance on that side.
                                GraphicUtil.LinesCross(oHexTriPoints[0], oHexTriPoints[1],
                                    new BBPointF(oHexTriPoints[1].X, halfTextRect.CenterPoint.Y), halfTextRect.CenterPoint, out var leftTriIP);
                                var leftLen = GraphicUtil.LineLength(halfTextRect.CenterPoint, leftTriIP);
                                if (oKneeRadius < bBoxLeft)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, bBoxLeft);
                                    changed = true;
                                    oKneeRadius = GraphicUtil.LineLength(halfTextRect.CenterPoint.X,
                                        halfTextRect.CenterPoint.Y, knee.X, knee.Y);
                                }
                                if (leftLen > oKneeRadius)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, leftLen - bBoxLeft);
                                    changed = true;
                                }
                                break;
                            case AnchorSide.Right:
                                GraphicUtil.LinesCross(oHexTriPoints[0], oHexTriPoints[2],
                                    new BBPointF(oHexTriPoints[2].X, halfTextRect.CenterPoint.Y), halfTextRect.CenterPoint, out var rightTriIP);
                                var rightLen = GraphicUtil.LineLength(halfTextRect.CenterPoint, rightTriIP);
                                if (oKneeRadius < bBoxRight)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, bBoxRight);
                                    changed = true;
                                    oKneeRadius = GraphicUtil.LineLength(halfTextRect.CenterPoint.X,
                                        halfTextRect.CenterPoint.Y, knee.X, knee.Y);
                                }
                                if (rightLen > oKneeRadius)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, rightLen - bBoxRight);
                                    changed = true;
                                }
                                break;
                        }
                        break;
                    case FreeTextShapeEnu.Hexagon:
                        //nab the points of the outer hexagon
                        BBPointF[] oHexagonPoints = GraphicUtil.GetBoundingHexagon(halfTextRect);
                        // Hexagon works the same way as the triangle. The outline distances are
                        // taken from hexagon corners 1 (top), 4 (bottom), 3 (left) and 0 (right).
                        var kneeRadiusHex = GraphicUtil.LineLength(knee, halfTextRect.CenterPoint);
                        switch (side)
                        {
                            case AnchorSide.Top:
                                var topLenHex = Math.Abs(halfTextRect.CenterPoint.Y - oHexagonPoints[1].Y);
                                if (kneeRadiusHex < bBoxTop)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, bBoxTop);
                                    changed = true;
                                    // After the first push the radius is raised by the half extent
                                    // rather than measured again, and the second test uses that
                                    // value.
                                    kneeRadiusHex += bBoxTop;
                                }
                                if (topLenHex > kneeRadiusHex)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, topLenHex - bBoxTop);
                                    changed = true;
                                }
                                break;
                            case AnchorSide.Bottom:
                                var bottomLenHex = Math.Abs(halfTextRect.CenterPoint.Y - oHexagonPoints[4].Y);
                                if (kneeRadiusHex < bBoxBottom)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, bBoxBottom);
                                    changed = true;
                                    kneeRadiusHex += bBoxBottom;
                                }
                                if (bottomLenHex > kneeRadiusHex)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, bottomLenHex - bBoxBottom);
                                    changed = true;
                                }
                                break;
                            case AnchorSide.Left:
                                var leftLenHex = GraphicUtil.LineLength(halfTextRect.CenterPoint, oHexagonPoints[3]);
                                if (kneeRadiusHex < bBoxLeft)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, bBoxLeft);
                                    changed = true;
                                    kneeRadiusHex += bBoxLeft;
                                }
                                if (leftLenHex > kneeRadiusHex)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, leftLenHex - bBoxLeft);
                                    changed = true;
                                }
                                break;
                            case AnchorSide.Right:
                                var rightLenHex = GraphicUtil.LineLength(halfTextRect.CenterPoint, oHexagonPoints[0]);
                                if (kneeRadiusHex < bBoxRight)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, bBoxRight);
                                    changed = true;
                                    kneeRadiusHex += bBoxRight;
                                }
                                if (rightLenHex > kneeRadiusHex)
                                {
                                    knee = GraphicUtil.GetLineIndent(knee, halfTextRect.CenterPoint, rightLenHex - bBoxRight);
                                    changed = true;
                                }
                                break;
                        }
                        break;
                }

                if (changed)
                {
                    //re-calc the knee from the modified version
                    matrix = BBMatrix.Identity;
                    // Rotates the adjusted knee back by minus the page rotation about the same
                    // center, so the stored knee stays in rotated space.
                    matrix.RotateAt(-1 * Page.Rotate, halfTextRect.CenterPoint);
                    joint.KneePoint = matrix.TransformPoint(knee);
                }
            }
        }

        public static void CalculateKnee(AnnotationFreeText pAnnFreeText, BBPointF pPoint, out BBPointF pKneePoint, out BBPointF pEndPoint)
        {
            // Uses the text box, not the annotation rect, to decide which side a point faces.
            BBRectangleF rect = pAnnFreeText.RectangleF;
            BBPointF center = GraphicUtil.FindCenter(rect);
            // Classifies by slope from the box center: a steep slope or a zero dx means the top or
            // bottom side, otherwise left or right. Quadrant numbers are only labels for the four
            // sides.
            float dx = pPoint.X - center.X;
            float dy = pPoint.Y - center.Y;

            // Quadrants: there is no actual math quadrant two or three because the +Y direction if flipped here.
            int quadrant = 0;
            // With dx zero the slope is undefined. A positive dy picks case 2, and zero or
            // negative dy picks case 3, so the center point itself maps to case 3.
            if (BBMath.IsZero(dx))
            {
                if (dy > 0)
                    quadrant = 2;
                else
                    quadrant = 3;
            }
            else
            {
                float slope = dy / dx;
                // Example: box (0,0) sized 100×40 with center (50,20) and point (200,30) gives a
                // slope of about 0.07 and dx > 0, so case 1: knee (200,20) and end (100,20).
                if (slope > 1 || slope < -1)
                {
                    if (dy > 0)
                        quadrant = 2;
                    else
                        quadrant = 3;
                }
                else
                {
                    if (dx > 0)
                        quadrant = 1;
                    else
                        quadrant = 0;
                }
            }

            // Horizontal cases keep the point's X for the knee at the box's middle height.
            // Vertical cases keep the point's Y at the box's middle X. Example case 2 for point
            // (60,100): knee (50,100) and end (50,40).
            switch (quadrant)
            {
                case 0:
                default:
                    pKneePoint = new BBPointF(pPoint.X, rect.Y + rect.Height / 2f);
                    pEndPoint = new BBPointF(rect.X, rect.Y + rect.Height / 2f);
                    break;
                case 1:
                    pKneePoint = new BBPointF(pPoint.X, rect.Y + rect.Height / 2f);
                    pEndPoint = new BBPointF(rect.X + rect.Width, rect.Y + rect.Height / 2f);
                    break;
                case 2:
                    pKneePoint = new BBPointF(rect.X + rect.Width / 2f, pPoint.Y);
                    pEndPoint = new BBPointF(rect.X + rect.Width / 2f, rect.Y + rect.Height);
                    break;
                case 3:
                    pKneePoint = new BBPointF(rect.X + rect.Width / 2f, pPoint.Y);
                    pEndPoint = new BBPointF(rect.X + rect.Width / 2f, rect.Y);
                    break;
            }
        }

        /// <summary>
        /// Check if the passed <c>AnnotationFreeText</c> is one of the callout freetext's.
        /// </summary>
        /// <param name="pAnnotation">The freetext annotation that you wish to check.</param>
        /// <returns><c>True</c> if the freetext annotation is a callout, <c>False</c> otherwise.</returns>
        public static bool CheckIsCalloutType(Annotation pAnnotation)
        {
            // A null or non-free-text annotation gives false.
            var freeText = pAnnotation as AnnotationFreeText;
            return freeText != null && freeText.IsCalloutType;
        }


        public override BBPointF LayoutLocation
        {
            set
            {
                // Group parents and non-callouts use the base layout logic. Callouts turn the
                // layout position into a rect box move.
                if (this.IsGroupedParent)
                {
                    base.LayoutLocation = value;
                    return;
                }
                if (IsCalloutType)
                {
                    // Positions within LAYOUT_EPSILON of the current one are ignored, so repeated
                    // layout writes do not cause rebuilds.
                    if (GraphicUtil.ComparePoints(value, this.LayoutLocation, LAYOUT_EPSILON))
                        return;

                    // The incoming value goes through the same chain as a control point: flipped
                    // axis, page offset, then back through the AA matrix into annotation space.
                    BBPointF pt = m_oPage.ConvertPointToFlippedAxis(value, true);
                    pt = m_oPage.AddPageOffset(pt);
                    pt = BackThroughTheAAMatrix(pt);

                    ControlPoint cp = ControlPointDefaultAnchor;
                    BBPointF ptCP = cp.PointF;
                    ptCP = BackThroughTheAAMatrix(ptCP);


                    // The offset between the target and the default anchor handle is applied to
                    // the rect box location, which MoveTo then uses as its reference.
                    float xOff = pt.X - ptCP.X;
                    float yOff = pt.Y - ptCP.Y;

                    BBPointF newLocation = new BBPointF(m_rRectBox.X + xOff, m_rRectBox.Y + yOff);
                    MoveTo(newLocation, false, true);
                }
                else
                {
                    base.LayoutLocation = value;
                }
            }
        }

        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            // Moves by the difference between the current rect box location and pPoint. Example:
            // rect box at (100,200) and pPoint (120,190) give a change of (-20,10), so everything
            // moves 20 right and 10 down.
            if (IsCalloutType)
            {
                Edit();
                float changeX = m_rRectBox.X - pPoint.X;
                float changeY = m_rRectBox.Y - pPoint.Y;

                // When the group center should move with this parent, it gets the same shift as
                // everything else.
                if (pMoveGroupCenter && IsGroupedParent)
                    m_pGroupCenter = new BBPointF(m_pGroupCenter.X - changeX, m_pGroupCenter.Y - changeY);

                // The text box, knees and ends always move. Leader starts move only in the
                // multi-select branch below.
                m_rTextBoxRect = new BBRectangleF(m_rTextBoxRect.X - changeX, m_rTextBoxRect.Y - changeY, m_rTextBoxRect.Width, m_rTextBoxRect.Height);

                foreach (var joint in CalloutLegs.Joints)
                {
                    joint.KneePoint = new BBPointF(joint.KneePoint.X - changeX, joint.KneePoint.Y - changeY);
                    joint.EndPoint = new BBPointF(joint.EndPoint.X - changeX, joint.EndPoint.Y - changeY);
                }
                // Single move: leader starts stay put, so each leg stretches. The anchor becomes
                // the first start handle, or the Left knee handle when there are no start handles.
                if (!pMultiSelect)
                {
                    ControlPointData.AnchorPoint = ControlPointsCalloutStart.Count > 0 ? ControlPointsCalloutStart[0] : ControlPointsCalloutKnee[AnchorSide.Left];

                    // Starts with every side as a candidate for removal and removes sides from the
                    // list as leaders claim them. Joints on the sides left over are deleted
                    // afterwards.
                    var sidesToCheck = Enum.GetValues(typeof(AnchorSide)).Cast<AnchorSide>().ToList();
                    // The nested Min gives the shortest knee-to-end length among the current
                    // joints. It is taken before any joints are added, and new joints get that
                    // length.
                    var existingKneeExtendLength = CalloutLegs.Joints.Min(x => CalloutLegs.Joints.Min(x1 => GraphicUtil.LineLength(x1.EndPoint, x1.KneePoint)));
                    foreach (var leader in CalloutLegs.Leaders)
                    {
                        // Each leader is reassigned to the side it now faces relative to the moved
                        // box, and a joint is created on that side if none exists.
                        var side = CalloutLegs.CalculateAnchorSide(m_rTextBoxRect, leader.StartPoint);
                        if (!CalloutLegs.Joints.Any(x => x.Side == side))
                        {
                            BBPointF knee, end;
                            CalloutLegs.CalculateKneeAndEnd(m_rTextBoxRect, existingKneeExtendLength, side, out knee, out end);
                            CalloutLegs.AddJoint(side, end, knee);
                        }
                        leader.Side = side;
                        sidesToCheck.Remove(side);
                    }
                    foreach (var side in sidesToCheck)
                    {
                        CalloutLegs.RemoveJoint(side);
                    }
                }
                else
                {
                    // Multi-select moves the leader starts too, so the whole callout shifts
                    // rigidly.
                    foreach (var leader in CalloutLegs.Leaders)
                    {
                        leader.StartPoint = new BBPointF(leader.StartPoint.X - changeX, leader.StartPoint.Y - changeY);
                    }
                }

                ReanchorCallout();
                Rebuild();
            }
            else
            {
                // Non-callouts only shift the text box. Rebuild derives the rest.
                Edit();
                float changeX = m_rRectBox.X - pPoint.X;
                float changeY = m_rRectBox.Y - pPoint.Y;

                if (pMoveGroupCenter && IsGroupedParent)
                    m_pGroupCenter = new BBPointF(m_pGroupCenter.X - changeX, m_pGroupCenter.Y - changeY);

                m_rTextBoxRect = new BBRectangleF(m_rTextBoxRect.X - changeX, m_rTextBoxRect.Y - changeY, m_rTextBoxRect.Width, m_rTextBoxRect.Height);

                Rebuild();
            }
        }

        public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false)
        {
            Edit();

            // Maps points relative to the group box: new = (old − group origin) × scale + offset +
            // group origin. Autosized boxes map both corners. Other boxes map the center and scale
            // the size.
            if (m_bAutosizeTextToFit)
            {
                // pCenter acts as our primary control point
                BBPointF p1 = new BBPointF((m_rTextBoxRect.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                    (m_rTextBoxRect.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
                // GetRectangle builds the box from the two mapped corners.
                BBPointF p2 = new BBPointF((m_rTextBoxRect.X + m_rTextBoxRect.Width - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                    (m_rTextBoxRect.Y + m_rTextBoxRect.Height - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
                m_rTextBoxRect = PDFRectangle.GetRectangle(p1, p2);
            }
            else
            {
                float w2 = m_rTextBoxRect.Width / 2f;
                float h2 = m_rTextBoxRect.Height / 2f;

                // pCenter acts as our primary control point
                BBPointF pCenter = new BBPointF(m_rTextBoxRect.X + w2, m_rTextBoxRect.Y + h2);
                // Example: group at (0,0), scale 2, offset (10,0), box (10,10) sized 20×10. The
                // center (20,15) maps to (50,30) and the size becomes 40×20, giving a box at
                // (30,20).
                pCenter = new BBPointF((pCenter.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                    (pCenter.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);

                float newW = m_rTextBoxRect.Width * pScaleX;
                float newH = m_rTextBoxRect.Height * pScaleY;

                w2 = newW / 2f;
                h2 = newH / 2f;
                m_rTextBoxRect = new BBRectangleF(pCenter.X - w2, pCenter.Y - h2, newW, newH);
            }

            // Knees and leader starts get the same mapping. Ends are not mapped, because
            // ReanchorCallout recomputes them from the knees and the new box.
            if (IsCalloutType)
            {
                foreach (var joint in CalloutLegs.Joints)
                {
                    joint.KneePoint = new BBPointF((joint.KneePoint.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                        (joint.KneePoint.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
                }
                foreach (var leader in CalloutLegs.Leaders)
                {
                    leader.StartPoint = new BBPointF((leader.StartPoint.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                           (leader.StartPoint.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
                }
                ReanchorCallout();
            }

            // Line end scale and fonts are scaled by the smaller of the two factors, and the next
            // autosize is skipped so the scaled text does not resize the box again. Cloud9
            // annotations are excluded.
            if (pScaleProperties && !IsValidCloud9())
            {
                // Turn autosize off 
                m_bSkipAutosize = true;
                ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
            }

            Rebuild();
        }

        public override void ApplyScaleFactor(float pScaleFactor)
        {
            // Besides the base properties, scales the line end scale and the rich text body.
            // Example: a factor of 0.5 turns a line end scale of 4 into 2.
            base.ApplyScaleFactor(pScaleFactor);
            m_fLineEndScale *= pScaleFactor;

            if (m_oRichText != null)
                m_oRichText.Body.ApplyScaleFactor(pScaleFactor);
        }


        private void CreateHitTester(float pScale)
        {
            // The scale is stored before building, so GetHitTester does not rebuild again for the
            // same scale even when no tester results.
            m_fCachedHitTesterScale = pScale;

            // The previous tester is disposed before it is replaced.
            if (m_oHitTester != null)
            {
                m_oHitTester.Dispose();
                m_oHitTester = null;
            }

            // A scale of zero or less leaves m_oHitTester null. ParseData calls this with the
            // stored scale, which is zero until GetHitTester first asks for a real one.
            if (pScale > 0)
            {
                BBPointF[] verts;

                switch (m_eShape)
                {
                    case FreeTextShapeEnu.Circle:
                        // The circle outline is a 17-point polygon from 0 to 2π in steps of π/8,
                        // so the first and last points coincide. The radius is the distance from
                        // the center to a box corner, so the circle encloses the box. Example: a
                        // 60×80 box gives a radius of 50.
                        BBPointF center = GraphicUtil.FindCenter(m_rTextBoxRect);
                        float radius = GraphicUtil.LineLength(center.X, center.Y, m_rTextBoxRect.X, m_rTextBoxRect.Y);
                        double interval = Math.PI / 8;
                        double angle = 0;

                        verts = new BBPointF[17];

                        for (int i = 0; i < 17; i++)
                        {
                            verts[i] = new BBPointF(center.X + (float)(Math.Cos(angle) * radius),
                                center.Y + (float)(Math.Sin(angle) * radius));
                            angle += interval;
                        }
                        break;
                    case FreeTextShapeEnu.Triangle:
                        // Triangle and hexagon use the same outline helpers as drawing, with the
                        // triangle in its upright form.
                        verts = GraphicUtil.GetBoundingTriangle(m_rTextBoxRect, true);
                        break;
                    case FreeTextShapeEnu.Hexagon:
                        verts = GraphicUtil.GetBoundingHexagon(m_rTextBoxRect);
                        break;
                    default:
                        verts = PDFRectangle.RectangleFToPointFArray(m_rTextBoxRect);
                        break;
                }

                // Vertices are mapped through the AA matrix because hit testing works in that
                // space.
                this.ThroughTheAAMatrix(verts);

                // Fancy hit testing with text bounds
                // Make sure if we are part of a group and are using just the text
                // as a basis for hit testing and nothing else then we can make a
                // more fancy hit tester otherwise we are going to skip the unneeded
                // overhead
                if (this.IsGrouped && BBMath.IsZero(m_fBorderWidth)
                    && Annotation.IsColorTransparent(m_oColor) && m_oTextData != null
                    && m_sContents != null && m_sContents.Length > 0)
                {
                    // Grouped, borderless, transparent boxes with text are hit only on their text:
                    // the tester is built from each text command of the parsed appearance stream
                    // and transformed by the stream's AA matrix.
                    m_oHitTester = WinHitTestFactory.CreateEmpty();
                    if (m_oTextData != null)
                    {
                        for (var com = m_oTextData.FirstCommand; com != null; com = com.Next)
                        {
                            m_oHitTester.UnionTextCommand(com);
                        }
                    }

                    AppearanceStream ap = this.AppearanceStreamManager.Normal;
                    if (ap != null)
                    {
                        BBMatrix apMatrix = ap.AAMatrix;
                        m_oHitTester.Transform(apMatrix);
                    }
                }
                else
                {
                    // Create normal shape hittester
                    m_oHitTester = WinHitTestFactory.CreatePointsHitTester(verts);
                }

                // Cloudy borders add their scallop ellipses to the hit area.
                if (this.IsCloudy)
                {
                    float cloudyIntensity;
                    var cloudyPoints = GetCloudyPoints(verts, m_fBorderEffectIntensity,
                        m_bBorderEffectInverted, out cloudyIntensity, false);
                    m_oHitTester.UnionEllipses(cloudyPoints, cloudyIntensity);
                }

                // Callout lines join the hit area, with the border width as stroke width (1 when
                // the border is zero): each joint's knee-to-end segment, and a start-to-knee
                // segment for each leader on that joint's side.
                if (m_bHasCallout)
                {
                    float strokeWidth = this.m_fBorderWidth;
                    if (strokeWidth == 0f)
                        strokeWidth = 1f;

                    foreach (var joint in this.CalloutLegs.Joints)
                    {
                        var knee = this.ThroughTheAAMatrix(joint.KneePoint);
                        var end = this.ThroughTheAAMatrix(joint.EndPoint);
                        m_oHitTester.UnionLine(knee, end, strokeWidth, pScale);
                        foreach (var leader in this.CalloutLegs.Leaders.Where(x => x.Side == joint.Side))
                        {
                            var start = this.ThroughTheAAMatrix(leader.StartPoint);
                            m_oHitTester.UnionLine(start, knee, strokeWidth, pScale);
                        }
                    }
                }

            }
        }

        public override IHitTester GetHitTester(int pDocRotation, float pScale, float pBaseScale)
        {
            // When the hit testing isn't initialized or drawing scale has changed then
            // re-initialize the hit tester
            if (!BBMath.Equals(m_fCachedHitTesterScale, pScale)) { CreateHitTester(pScale); }

            // Returns the cached tester, built again only when pScale differs from the last build
            // scale.
            return m_oHitTester;
        }

        public BBColor TextColor { get { return m_oRichText.DefaultColor; } }

        public BBColor LineColor
        {
            get
            {
                // A state history color overrides the stored line color unless the line color is
                // transparent. In that case the transparent value is returned.
                var historyColor = this.GetStateHistoryColor();
                if (historyColor != null && !Annotation.IsColorTransparent(m_oLineColor))
                {
                    return historyColor.Value;
                }
                return m_oLineColor;
            }
            set
            {
                m_oLineColor = value;
            }
        }
        /// <summary>
        /// Interior color and fill color are the same value for free text.
        /// </summary>
        public override BBColor InteriorColor { get { return Color; } set { Color = value; } }

        public override BBColor Color
        {
            get
            {
                return base.Color;
            }

            set
            {
                // The line end color follows the fill color only while the two have the same ARGB.
                // Example: both yellow, then setting red makes both red. A separately chosen blue
                // end color stays blue.
                if (base.Color.ToArgb() == m_oLineEndColor.ToArgb())
                {
                    m_oLineEndColor = value;
                }
                base.Color = value;
            }
        }

        public override BBColor FilterColor
        {
            get
            {
                // Flags filter by fill color, valid Cloud9 annotations by their polygon's filter
                // color, and all others by text color.
                if (m_eFreeTextType == FreeTextTypeEnu.FreeTextFlag) { return Color; }
                if (IsValidCloud9()) { return Cloud9Friend.FilterColor; }
                return TextColor;
            }
        }

        public BBRectangleF RectangleF { get { return m_rTextBoxRect; } set { m_rTextBoxRect = value; } }

        public FreeTextTypeEnu FreeTextType { get { return m_eFreeTextType; } }
        public bool HasCallout { get { return m_bHasCallout; } }
        public CalloutLegs CalloutLegs { get; private set; }

        public AnnotationPolygon Cloud9Friend
        {
            get
            {
                // Only a valid Cloud9 has its polygon as the first grouped annotation, so the
                // property is null in every other case.
                if (!IsValidCloud9()) { return null; }
                return m_oGroupies[0] as AnnotationPolygon; //Assume only Cloud9 has this.
            }
        }

        /// <summary>
        /// Gets an array of <c>BBPointF</c>'s that represent the text boxes outline. Used to render a custom snap point.
        /// </summary>
        /// <returns>An array of <c>BBPointF</c>'s containing the bounding path.</returns>
        public BBPointF[] GetBoundingPathTextArea(int pDocRotation, float pScale, float pBaseScale)
        {
            // The text box is passed through GetRect for the view's rotation and scale, then
            // through the AA matrix.
            BBPointF[] pts = PDFRectangle.RectangleFToPointFArray(GetRect(m_rTextBoxRect, pDocRotation, pScale, pBaseScale));
            this.ThroughTheAAMatrix(pts);
            return pts;
        }

        public void SetCallout(List<BBPointF> pCalloutPoints)
        {
            // Replaces any existing legs with a single leg. The list order is start, knee, end,
            // while AddLeg takes end, knee, start. At least three points are needed.
            m_bHasCallout = true;
            CalloutLegs = new CalloutLegs();
            CalloutLegs.AddLeg(m_rTextBoxRect, pCalloutPoints[2], pCalloutPoints[1], pCalloutPoints[0]);
        }

        public LineEndEnum LineEnd { get { return m_eLineEnd; } set { m_eLineEnd = value; } }
        public float LineEndScale { get { return m_fLineEndScale; } set { m_fLineEndScale = value; } }
        public BBColor LineEndColor { get { return m_oLineEndColor; } set { m_oLineEndColor = value; } }

        public float OpacityFill { get { return m_fOpacityFill; } set { m_fOpacityFill = value; } }

        public FlagDirectionEnu FlagDirection
        {
            get { return m_eFlagDirection; }
            set { m_eFlagDirection = value; }
        }

        public FreeTextShapeEnu Shape
        {
            get { return m_eShape; }
            set
            {
                // Skips equal values, so OnShapeChanging only runs on a real change and sees the
                // previous shape before the field is overwritten.
                if (m_eShape == value)
                    return;
                this.OnShapeChanging(m_eShape, value);
                m_eShape = value;
            }
        }

        /// <summary>
        /// Start handles in the same order as CalloutLegs.Leaders, and knee handles keyed by their
        /// joint's side. DefineControlPoints rebuilds both.
        /// </summary>
        public List<ControlPoint> ControlPointsCalloutStart { get; private set; }
        public Dictionary<AnchorSide, ControlPoint> ControlPointsCalloutKnee { get; private set; }

        public override bool FDFIncludeAPData
        {
            // Free text always includes appearance data in FDF exports.
            get
            {
                // Latest FDF Toolkit docs reveal that Freetext are to have their data included in exports
                // If this proves incorrect I suggest a prompt in the FDF toolkit
                return true;
            }
        }

        /// <summary>
        /// Toggles whether or not the freetext and its richtext should auto-size, allowing the user to type multi-lines.
        /// </summary>
        public bool AutosizeText
        {
            // Enabling autosize turns the content into flat text with automatic font size, so rich
            // formatting is dropped. If no margin was set, the margin becomes 0 and the box
            // shrinks by 5 on every side. Example: 100×40 becomes 90×30. Disabling restores rich
            // text but keeps the margin and box.
            get { return m_bAutosizeTextToFit; }
            set
            {
                if (m_bAutosizeTextToFit != value)
                {
                    m_bAutosizeTextToFit = value;
                    if (m_bAutosizeTextToFit)
                    {
                        m_oRichText.SupportRichText = false;
                        m_oRichText.AutoFontSize = true;
                        m_oRichText.LoadFlatText(m_sContents);
                        if (!m_oRichText.Body.MarginSet)
                        {
                            float pintsize = 5.0f;
                            m_oRichText.Body.Margin = 0.0f;
                            m_rTextBoxRect.Inflate(-pintsize, -pintsize);
                        }
                    }
                    else
                    {
                        m_oRichText.SupportRichText = true;
                        m_oRichText.AutoFontSize = false;
                    }
                }
            }
        }

        /// <summary>
        /// The NoInherit variants return the same fields as the overrides.
        /// </summary>
        public override BSISequenceItem Sequence { get { return m_oSequence; } }

        public BSISequenceItem SequenceNoInherit { get { return m_oSequence; } }

        public override int SequenceIndex { get { return m_iSequenceIndex; } }

        public int SequenceIndexNoInherit { get { return m_iSequenceIndex; } }

        /// <summary>
        /// True when the markup still carries a sequence that its document's sequences no longer
        /// hold (the sequence was deleted from the document).
        /// </summary>
        public bool IsDeletedSequence
        {
            get
            {
                // Also true when the document, its catalog or its sequence list is missing,
                // because the null-conditional chain then yields null.
                return m_oSequence != null && m_oDoc?.DocCatalog?.BSISequences?.FindInstance(m_oSequence.InstanceID) == null;
            }
        }

        public override bool HasToolchestFeature
        {
            get
            {
                // Any attached sequence counts as a toolchest feature, whatever the base class
                // reports.
                if (m_oSequence != null)
                {
                    return true;
                }
                return base.HasToolchestFeature;
            }
        }

        public override float GroupRotation
        {
            get
            {
                return base.GroupRotation;
            }
            set
            {
                // For a valid Cloud9, the base rotation runs about the polygon's rotation point
                // and with the polygon's own group rotation disabled. Both are restored
                // afterwards, so the pair rotates once about one center.
                var origCenter = m_pGroupCenter;
                var isC9 = this.IsValidCloud9();

                if (isC9)
                {
                    m_pGroupCenter = Cloud9Friend.RotationPoint;
                    // Cloud9 GroupRotation Right check
                    Cloud9Friend.AllowCloud9GroupRotation = false;
                }
                base.GroupRotation = value;
                if (isC9)
                {
                    m_pGroupCenter = origCenter;
                    Cloud9Friend.AllowCloud9GroupRotation = true;
                }
            }
        }

        protected override bool InSpace(Space pSpace)
        {
            // A callout counts as inside a space when its first leader start is inside, mapped
            // through the AA matrix. Without leaders the base test applies.
            if (IsCalloutType)
            {
                if (this.CalloutLegs?.Leaders?.Count > 0)
                {
                    BBPointF p = ThroughTheAAMatrix(this.CalloutLegs.Leaders.First().StartPoint);
                    return pSpace.Contains(p);
                }
            }
            return base.InSpace(pSpace);
        }

        public void SetSequence(BSISequenceItem pSequence, int pIndex)
        {
            // A null sequence forces the index to -1. Otherwise the index is stored and the text
            // is regenerated at once.
            m_oSequence = pSequence;
            if (m_oSequence != null)
            {
                m_iSequenceIndex = pIndex;
                this.RefreshSequence();
            }
            else
            {
                m_iSequenceIndex = -1;
            }
        }
        public void RefreshSequence()
        {
            // Replaces the contents with the sequence's formatted value for the current index and
            // reloads the rich text as flat text.
            if (m_oSequence != null)
            {
                //Direct calls to base class
                m_sContents = m_oSequence.Format(m_iSequenceIndex);
                if (m_oRichText != null)
                {
                    m_oRichText.LoadFlatText(m_sContents);
                }
            }
        }
        public void ParseSequence()
        {
            // Reads Index and IID from the Sequence dictionary. A missing index gives -1, and the
            // instance is looked up by ID. With no sequence list or no dictionary, both fields
            // reset to none.
            var seqs = m_oDoc.DocCatalog?.BSISequences;
            var dict = m_oDict[KEY_SEQUENCE] as PDFDictionary;
            if (seqs != null && dict != null)
            {
                PDFNumber numObj = dict[KEY_SEQUENCE_INDEX] as PDFNumber;
                m_iSequenceIndex = (numObj != null) ? numObj.ValueInt : -1;
                PDFString strObj = dict[KEY_SEQUENCE_INSTANCE_ID] as PDFString;
                var instanceID = (strObj != null) ? strObj.Value : null;
                m_oSequence = seqs.FindInstance(instanceID);
            }
            else
            {
                m_oSequence = null;
                m_iSequenceIndex = -1;
            }
        }

        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                // Callout is the only type that offers line end, line end scale and line end
                // interior color. Flags lack font size, line height, margin, shape and auto font
                // size. Typewriter lacks auto font size and vertical alignment.
                switch (m_eFreeTextType)
                {
                    case FreeTextTypeEnu.FreeTextTypewriter:
                        return AnnotationPropertyEnu.Color |
                            AnnotationPropertyEnu.ColorFill |
                            AnnotationPropertyEnu.Opacity |
                            AnnotationPropertyEnu.OpacityFill |
                            AnnotationPropertyEnu.LineWidth |
                            AnnotationPropertyEnu.LineStyle |
                            AnnotationPropertyEnu.LineEffect |
                            AnnotationPropertyEnu.Font |
                            AnnotationPropertyEnu.FontAlignment |
                            AnnotationPropertyEnu.Rotation |
                            AnnotationPropertyEnu.ColorFont |
                            AnnotationPropertyEnu.LayoutLocation |
                            AnnotationPropertyEnu.LayoutSize |
                            AnnotationPropertyEnu.FontSize |
                            AnnotationPropertyEnu.LineHeight |
                            AnnotationPropertyEnu.TextMargin |
                            AnnotationPropertyEnu.TextShape;
                    case FreeTextTypeEnu.FreeTextCallout:
                        return AnnotationPropertyEnu.Color |
                            AnnotationPropertyEnu.ColorFill |
                            AnnotationPropertyEnu.Opacity |
                            AnnotationPropertyEnu.OpacityFill |
                            AnnotationPropertyEnu.LineWidth |
                            AnnotationPropertyEnu.LineStyle |
                            AnnotationPropertyEnu.LineEffect |
                            AnnotationPropertyEnu.LineEnd |
                            AnnotationPropertyEnu.Font |
                            AnnotationPropertyEnu.FontAlignment |
                            AnnotationPropertyEnu.Rotation |
                            AnnotationPropertyEnu.ColorFont |
                            AnnotationPropertyEnu.LayoutLocation |
                            AnnotationPropertyEnu.LayoutSize |
                            AnnotationPropertyEnu.FontSize |
                            AnnotationPropertyEnu.LineHeight |
                            AnnotationPropertyEnu.TextMargin |
                            AnnotationPropertyEnu.TextShape |
                            AnnotationPropertyEnu.AutoFontSize |
                            AnnotationPropertyEnu.FontVAlignment |
                            AnnotationPropertyEnu.LineEndScale |
                            AnnotationPropertyEnu.LineEndInteriorColor;

                    case FreeTextTypeEnu.FreeTextCloud9:
                        return AnnotationPropertyEnu.Color |
                            AnnotationPropertyEnu.ColorFill |
                            AnnotationPropertyEnu.Opacity |
                            AnnotationPropertyEnu.OpacityFill |
                            AnnotationPropertyEnu.LineWidth |
                            AnnotationPropertyEnu.LineStyle |
                            AnnotationPropertyEnu.LineEffect |
                            AnnotationPropertyEnu.Font |
                            AnnotationPropertyEnu.FontAlignment |
                            AnnotationPropertyEnu.Rotation |
                            AnnotationPropertyEnu.ColorFont |
                            AnnotationPropertyEnu.LayoutLocation |
                            AnnotationPropertyEnu.LayoutSize |
                            AnnotationPropertyEnu.FontSize |
                            AnnotationPropertyEnu.LineHeight |
                            AnnotationPropertyEnu.TextMargin |
                            AnnotationPropertyEnu.TextShape |
                            AnnotationPropertyEnu.AutoFontSize |
                            AnnotationPropertyEnu.FontVAlignment;

                    case FreeTextTypeEnu.FreeTextFlag:
                        return AnnotationPropertyEnu.Color |
                            AnnotationPropertyEnu.ColorFill |
                            AnnotationPropertyEnu.Opacity |
                            AnnotationPropertyEnu.OpacityFill |
                            AnnotationPropertyEnu.LineWidth |
                            AnnotationPropertyEnu.LineStyle |
                            AnnotationPropertyEnu.LineEffect |
                            AnnotationPropertyEnu.Font |
                            AnnotationPropertyEnu.FontAlignment |
                            AnnotationPropertyEnu.Rotation |
                            AnnotationPropertyEnu.ColorFont |
                            AnnotationPropertyEnu.LayoutLocation |
                            AnnotationPropertyEnu.LayoutSize;

                    default:        // Control
                        return AnnotationPropertyEnu.Color |
                            AnnotationPropertyEnu.ColorFill |
                            AnnotationPropertyEnu.Opacity |
                            AnnotationPropertyEnu.OpacityFill |
                            AnnotationPropertyEnu.LineWidth |
                            AnnotationPropertyEnu.LineStyle |
                            AnnotationPropertyEnu.LineEffect |
                            AnnotationPropertyEnu.Font |
                            AnnotationPropertyEnu.FontAlignment |
                            AnnotationPropertyEnu.Rotation |
                            AnnotationPropertyEnu.ColorFont |
                            AnnotationPropertyEnu.LayoutLocation |
                            AnnotationPropertyEnu.LayoutSize |
                            AnnotationPropertyEnu.FontSize |
                            AnnotationPropertyEnu.LineHeight |
                            AnnotationPropertyEnu.TextMargin |
                            AnnotationPropertyEnu.TextShape |
                            AnnotationPropertyEnu.AutoFontSize |
                            AnnotationPropertyEnu.FontVAlignment;
                }
            }
        }

        protected override string RichTextDefaultStyle { get { return m_sDefaultStyle; } }

        public override bool DeprecatedForceHelvetica
        {
            get
            {
                return m_bDeprecatedForceHelvetica;
            }
            set
            {
                m_bDeprecatedForceHelvetica = value;
            }
        }

        protected override bool RichTextEmbedFonts { get { return true; } }

        /// <summary>
        /// Builds the rich text body from the deprecated fields: the old justification, the line
        /// color as text color, and the standard font matching the deprecated font resource name
        /// with its bold and italic bits, plus the old font size.
        /// </summary>
        protected override void MigrateToRichText(PDFRichText pRichText)
        {
            //All freetexts will use the whole thing as the body,
            // it should be safe to just assign it here, use full 0
            pRichText.Body.Justification = m_eDeprecatedJustification;
            pRichText.Body.Color = LineColor;

            AFontItem font = PDFFactory.Worker.GetFontCache().GetStandard14FromDeprecatedResourceName(m_sDeprecatedFontResource);
            var style = Standard14.FontStyleEnu.None;
            if (font.Bold) { style |= Standard14.FontStyleEnu.Bold; }
            if (font.Italic) { style |= Standard14.FontStyleEnu.Italic; }
            pRichText.Body.FontStyle = style;
            pRichText.Body.SetFontItem(font);

            pRichText.Body.FontSize = m_fDeprecatedFontSize;
        }

        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            // A DS string is decoded as a PDF text string. Without DS the fixed default style is
            // used.
            var obj = m_oDict[KEY_DS];
            if (obj != null)
            {
                //Called PDFString because the point is we can't use PDFTextString until we know where in the parsing process we are.
                //Client UI data structures require some element of full initialization and parse order cannot be guarenteed.
                //Here is the text string, basically encoding will have been determined and it will decode the string based on the
                //encoding it has found on its own. Very few (less than 5) cases of this case because although it is speced to be
                //a utf-16 marked text string, some programs behvae differently.
                //Kind of make it bad for future freetext development but it is farily rare case for freetext to demand new properties.
                m_sDefaultStyle = new PDFTextString(obj as PDFString).Value;
            }
            else
                m_sDefaultStyle = DEFAULT_STYLE;


            // Maps Q values: 1 is center, 2 is right, any other number or a missing key is left.
            obj = m_oDict[KEY_JUSTIFICATION];
            if (obj != null)
            {
                switch ((obj as PDFNumber).ValueInt)
                {
                    case 1:
                        m_eDeprecatedJustification = HorizontalAlignmentEnum.Center;
                        break;
                    case 2:
                        m_eDeprecatedJustification = HorizontalAlignmentEnum.Right;
                        break;
                    default:
                        m_eDeprecatedJustification = HorizontalAlignmentEnum.Left;
                        break;
                }
            }
            else
                m_eDeprecatedJustification = HorizontalAlignmentEnum.Left;

            // DA must be a string to be parsed. Anything else is treated as no DA.
            obj = m_oDict[KEY_DEFAULT_APPEARANCE];
            if (obj is PDFString)
                m_sDefaultAppearance = (obj as PDFString).Value;
            else
                m_sDefaultAppearance = null;
            m_bDeprecatedForceHelvetica = false;

            if (m_sDefaultAppearance != null)
            {
                // parse default appearance to get text font + size + color info

                // remove any square brackets
                while (true)
                {
                    // Removes every '[' and ']' so a color written as an array parses as plain
                    // operands. Example: "[0 0 1] rg" becomes "0 0 1 rg".
                    int idx = m_sDefaultAppearance.IndexOf('[');
                    if (idx < 0) { break; }
                    m_sDefaultAppearance = m_sDefaultAppearance.Remove(idx, 1);
                }
                while (true)
                {
                    int idx = m_sDefaultAppearance.IndexOf(']');
                    if (idx < 0) { break; }
                    m_sDefaultAppearance = m_sDefaultAppearance.Remove(idx, 1);
                }

                // DA is wrapped in a stream and parsed like form content, using the normal
                // appearance's form object when one exists.
                Stream s = new MemoryStream(PDFUtil.StrToByte(m_sDefaultAppearance));
                PDFStream stream = new PDFStream();
                stream.Compress(null, s);
                AppearanceStream ap = this.AppearanceStreamManager.Normal;
                using (PDFContent content = PDFContent.ParseForm(new FormObject(ap == null ? (DocObject)this : ap.FormObject, stream), CancellationToken.None, false))
                {
                    // Starts at 9 points and black, then the last font size command and the last
                    // fill color command in DA win.
                    m_fDeprecatedFontSize = 9.0f;
                    m_oLineColor = BBColor.Black;
                    foreach (GCommand command in content.CommandList)
                    {
                        switch (command.CommandEnum)
                        {
                            case GCommandEnum.TextFontSize:
                                m_fDeprecatedFontSize = (float)(command.CommandData[0]);
                                m_sDeprecatedFontResource = (string)(command.CommandData[1]);
                                break;
                            case GCommandEnum.FillColor:
                                m_oLineColor = (BBColor)(command.CommandData[0]);
                                break;
                        }
                    }
                }

                // When the font resource is the Helvetica alias but the style names Arial (not in
                // a quoted form), Arial is replaced by Helvetica in the style and the force flag
                // is set.
                if (m_sDeprecatedFontResource != null && m_sDeprecatedFontResource == "Helv" &&
                    m_sDefaultStyle.Contains("Arial") && !m_sDefaultStyle.Contains("'Arial"))
                {
                    m_bDeprecatedForceHelvetica = true;
                    m_sDefaultStyle = m_sDefaultStyle.Replace("Arial", "Helvetica");
                }
            }
            else
            {
                m_oLineColor = BBColor.Black;
                m_fDeprecatedFontSize = 9.0f;
            }

            // This has to happen after the text data is parsed so the units are normalized
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // Text commands from the normal appearance are kept for text-based hit testing.
            // Without an appearance this is null.
            AppearanceStream normalStream = AppearanceStreamManager.Normal;
            if (normalStream != null)
            {
                m_oTextData = new PDFTextData(null, PDFTextData.TextDataModeEnum.Generic);
                m_oTextData.Parse(normalStream.BaseStream);
                m_oTextData.Finish();
            }
            else
            {
                m_oTextData = null;
            }

            // Autosize text
            m_bAutosizeTextToFit = false;
            // Autosize is off unless the Autosize key holds a boolean true.
            PDFBool autosize = m_oDict[KEY_AUTO_SIZE] as PDFBool;
            if (autosize != null)
                m_bAutosizeTextToFit = autosize.Value;

            m_eFreeTextType = FreeTextTypeEnu.None;
            m_oFlag = null;
            obj = m_oDict[KEY_FLAG];
            //We take a permissive route here since we don't allow freetext deletion in plugins other than ours.
            //We'd rather see corrupt ann types as free texts and let user manipulation nudge its behavior in a direction
            //they want. I am favoring toggling the freetext flag attribute on and off than INTENT though.
            if (obj != null)
            {
                // Any Flag value makes this a flag: IT is cleared, text is centered vertically,
                // and autosize is forced on. Only a reference is looked up in the catalog and
                // attached to.
                m_eFreeTextType = FreeTextTypeEnu.FreeTextFlag;
                m_sIT = null;
                m_oRichText.Body.VJustification = VerticalAlignmentEnum.Middle;
                m_bAutosizeTextToFit = true;
                if (obj is PDFXRefPtr)
                {
                    m_oFlag = m_oDoc.DocCatalog.FindFlag(obj as PDFXRefPtr);
                    if (m_oFlag != null)
                        m_oFlag.AttachMarkup(this);
                }
            }
            // Applies rich text modes only now, after the flag check has fixed the autosize state.
            UpdateRichTextPropertiesForAutosize();

            // Ordering is important here, be careful is rearranging
            if (m_eFreeTextType == FreeTextTypeEnu.None)
            {
                // IT is consulted only when the annotation is not a flag. A callout IT together
                // with the poly-text IT_EX value becomes Cloud9, and any name other than callout
                // or "FreeText" becomes typewriter.
                PDFName IT = m_oDoc.GetXRefItem((m_oDict[KEY_IT])) as PDFName;
                if (IT != null)
                {
                    m_sIT = IT.Value;
                    switch (m_sIT)
                    {
                        case FREETEXT_TYPE_CALLOUT:
                            m_eFreeTextType = FreeTextTypeEnu.FreeTextCallout;
                            IT = m_oDoc.GetXRefItem((m_oDict[KEY_IT_EX])) as PDFName;
                            if (IT != null && IT.Value == KEY_POLYTEXT)
                            {
                                m_eFreeTextType = FreeTextTypeEnu.FreeTextCloud9;
                            }
                            break;
                        default:
                            m_eFreeTextType = FreeTextTypeEnu.FreeTextTypewriter;
                            break;
                        case FREETEXT_TYPE_NONE:
                            m_eFreeTextType = FreeTextTypeEnu.None;
                            break;
                    }
                }
                else
                {
                    m_eFreeTextType = FreeTextTypeEnu.None;
                    m_sIT = null;
                }
            }

            // Direction 0 is right and 1 is left. Other numbers keep the current value, and a
            // missing key means right.
            PDFNumber directionNumber = m_oDoc.GetXRefItem(m_oDict[KEY_FLAG_DIRECTION]) as PDFNumber;
            if (directionNumber != null)
            {
                switch (directionNumber.ValueInt)
                {
                    case 0:
                        m_eFlagDirection = FlagDirectionEnu.Right;
                        break;
                    case 1:
                        m_eFlagDirection = FlagDirectionEnu.Left;
                        break;
                }
            }
            else
            {
                m_eFlagDirection = FlagDirectionEnu.Right;
            }

            // Unknown shape names and a missing key both give a rectangle.
            PDFName shape = m_oDoc.GetXRefItem(m_oDict[KEY_SHAPE]) as PDFName;
            if (shape != null)
            {
                switch (shape.Value)
                {
                    case SHAPE_CIRCLE:
                        m_eShape = FreeTextShapeEnu.Circle;
                        break;
                    case SHAPE_TRIANGLE:
                        m_eShape = FreeTextShapeEnu.Triangle;
                        break;
                    case SHAPE_HEXAGON:
                        m_eShape = FreeTextShapeEnu.Hexagon;
                        break;
                    default:
                        m_eShape = FreeTextShapeEnu.Rectangle;
                        break;
                }
            }
            else
                m_eShape = FreeTextShapeEnu.Rectangle;

            //Sometimes saving the RectBox is not enough to consistently 'reproduce' the TextBox
            //Not sure how the real text box is calculated for rotated notes, possible problem with
            //some sort of rounding error occuring in the parse of the +/- of the RD array..
            //So to counteract this problem we can just write the TextBox to the PDF's text box entry
            //which is no longer utilized in any way. This is an important feature for AutoColumn types.
            m_bSkipAutosize = false;
            // The text box is normally derived from the appearance box. A TempBBox turns off the
            // next autosize and replaces that source only in temp documents or for rotated
            // annotations.
            var rect = m_rAPBBox;
            var tempbbox = m_oDict[AnnotationFreeText.KEY_TEMP_BBOX] as PDFArray;
            if (tempbbox != null)
            {
                //Lets skip the autosize code if possible, because we don't want to totally derail the
                //effectiveness of the temp bbox (in cadforms) because they need these values
                //exactly for the next time it is rebuilt.
                m_bSkipAutosize = true;

                //If the tempbbox is valid it's a primitive indicator that had some rotation processing
                //done on it at the end of the last rebuild (since atlas/temp is all we save now, I
                // think).. Could use some verification.
                if (m_oDoc.IsTemp || !BBMath.IsZero(m_fRotation))
                {
                    // TempBBox is removed whether or not it was used, so it never survives into
                    // later saves.
                    rect = PDFRectangle.ArrayToRectangleF(m_oDoc, tempbbox);
                }

                //Even if rect wasn't loaded from tempbox, remove it, as it isn't valid anymore
                m_oDict.Remove(AnnotationFreeText.KEY_TEMP_BBOX);
            }

            // RD insets are applied in the order left, bottom, right, top. Example: rect (0,0)
            // sized 200×100 with RD [10,5,20,15] gives a box at (10,5) sized 170×80.
            PDFArray rdArray = m_oDoc.GetXRefItem(m_oDict[KEY_RD]) as PDFArray;
            if (rdArray != null)
            {
                float x = (rdArray[0] as PDFNumber).ValueFloat;
                float y = (rdArray[1] as PDFNumber).ValueFloat;
                float w = (rdArray[2] as PDFNumber).ValueFloat;
                float h = (rdArray[3] as PDFNumber).ValueFloat;
                m_rTextBoxRect = new BBRectangleF(rect.X + x, rect.Y + y,
                    rect.Width - x - w, rect.Height - y - h);
            }
            else
            {
                m_rTextBoxRect = rect;
            }
            if (this.IsCalloutType)
            {
                // CL numbers are read in pairs and scaled by UserUnit when asked. A trailing odd
                // number is ignored.
                PDFArray TextString = m_oDoc.GetXRefItem((m_oDict[KEY_CL])) as PDFArray;
                if (TextString != null)
                {
                    var points = new List<BBPointF>();
                    for (int i = 0; i < (TextString.Length - 1); i += 2)
                    {
                        float x = (TextString[i] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1.0f);
                        float y = (TextString[i + 1] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1.0f);
                        points.Add(new BBPointF(x, y));
                    }

                    //It had to have at least a leader and a knee in the main CL.
                    if (points.Count == 2)
                    {
                        // With only two points, the knee is reused as the end, so SetCallout
                        // always receives three.
                        points.Add(points[1]);
                    }
                    this.SetCallout(new List<BBPointF>()
                    {
                        points[0],
                        points[1],
                        points[2]
                    });
                    List<BBPointF> TBSideMids = new List<BBPointF>(2);
                    // Collects the box's side midpoints on the axis callouts attach to: left and
                    // right for 0 and 180, bottom and top for 90 and 270.
                    switch (m_oPage.Rotate % 360)
                    {
                        case 0:
                        case 180:
                            TBSideMids.Add(new BBPointF(m_rTextBoxRect.X, m_rTextBoxRect.Y + m_rTextBoxRect.Height / 2f));
                            TBSideMids.Add(new BBPointF(m_rTextBoxRect.X + m_rTextBoxRect.Width, m_rTextBoxRect.Y + m_rTextBoxRect.Height / 2f));
                            break;
                        case 90:
                        case 270:
                            TBSideMids.Add(new BBPointF(m_rTextBoxRect.X + m_rTextBoxRect.Width / 2f, m_rTextBoxRect.Y));
                            TBSideMids.Add(new BBPointF(m_rTextBoxRect.X + m_rTextBoxRect.Width / 2f, m_rTextBoxRect.Y + m_rTextBoxRect.Height));
                            break;
                    }
                    bool found = false;
                    bool kneeFound = false;
                    // Checks whether the end, or else the knee, lines up with a side midpoint on
                    // that axis. If only the knee does, the two were stored in the other order,
                    // and they are swapped.
                    foreach (BBPointF TMid in TBSideMids)
                    {
                        switch (m_oPage.Rotate % 360)
                        {
                            case 0:
                            case 180:
                                if (BBMath.Equals(TMid.X, this.CalloutLegs.Joints[0].EndPoint.X))
                                {
                                    found = true;
                                }
                                if (BBMath.Equals(TMid.X, this.CalloutLegs.Joints[0].KneePoint.X))
                                {
                                    kneeFound = true;
                                }
                                break;
                            case 90:
                            case 270:
                                if (BBMath.Equals(TMid.Y, this.CalloutLegs.Joints[0].EndPoint.Y))
                                {
                                    found = true;
                                }
                                if (BBMath.Equals(TMid.Y, this.CalloutLegs.Joints[0].KneePoint.Y))
                                {
                                    kneeFound = true;
                                }
                                break;
                        }
                    }
                    if (!found && kneeFound)
                    {
                        var hold = this.CalloutLegs.Joints[0].EndPoint;
                        this.CalloutLegs.Joints[0].EndPoint = this.CalloutLegs.Joints[0].KneePoint;
                        this.CalloutLegs.Joints[0].KneePoint = hold;
                    }

                    // Each CLEx pair becomes another leader on the first joint's side.
                    TextString = m_oDoc.GetXRefItem((m_oDict[KEY_CL_EX])) as PDFArray;
                    if (TextString != null)
                    {
                        AnchorSide primarySide = this.CalloutLegs.Joints[0].Side;
                        for (int i = 0; i < TextString.Length; i += 2)
                        {
                            float x = (TextString[i] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1.0f);
                            float y = (TextString[i + 1] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1.0f);
                            this.CalloutLegs.AddLeader(primarySide, new BBPointF(x, y));
                        }
                    }

                    // Each auxiliary leg holds leader pairs followed by knee and end in its last
                    // four numbers. A leg of four numbers has no leaders. The legs replace CL's
                    // single leg only if they agree with it.
                    TextString = m_oDoc.GetXRefItem((m_oDict[KEY_CL_AUX])) as PDFArray;
                    if (TextString != null)
                    {
                        CalloutLegs aux = new CalloutLegs();
                        foreach (PDFArray leg in TextString)
                        {
                            var leaders = new List<BBPointF>();
                            for (int j = 0; j < leg.Length - 4; j += 2)
                            {
                                leaders.Add(new BBPointF
                                {
                                    X = (leg[j] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1.0f),
                                    Y = (leg[j + 1] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1.0f)
                                });
                            }
                            float knee1 = (leg[leg.Length - 4] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1.0f);
                            float knee2 = (leg[leg.Length - 3] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1.0f);
                            var knee = new BBPointF(knee1, knee2);
                            float end0 = (leg[leg.Length - 2] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1.0f);
                            float end1 = (leg[leg.Length - 1] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1.0f);
                            var end = new BBPointF(end0, end1);
                            aux.AddLeg(m_rTextBoxRect, end, knee, leaders);
                        }

                        // Check consistency between the dictionaries
                        if (this.ValidateCLAuxDictionary(aux))
                        {
                            // Populate it as it is already verified to be consistent.
                            this.CalloutLegs = aux;
                        }
                    }
                }
            }

            // A missing LE means no line end.
            PDFName LE = m_oDict[KEY_LE] as PDFName;
            if (LE != null)
                m_eLineEnd = LineEndStrToEnum(LE.Value);
            else
            {
                m_eLineEnd = LineEndEnum.None; //FDF TOOLKIT Study definitively says, this is the default.. even though the spec didn't
                //have the LE key and CorelDraw put NONE in there instead, we treat null/non-conformance as NONE/non-conformance from now on.
            }

            PDFNumber LineEndScalingValue = m_oDict[KEY_LES] as PDFNumber;
            if (LineEndScalingValue != null)
                m_fLineEndScale = LineEndScalingValue.ValueFloat;
            else
                m_fLineEndScale = 0.0f;

            // An empty LEIC array means a transparent end fill. A missing key copies the fill
            // color, which the Color setter then keeps in step.
            PDFArray LEIC = m_oDoc.GetXRefItem((m_oDict[KEY_LEIC])) as PDFArray;
            if (LEIC != null)
            {
                if (LEIC.Length == 0)
                    m_oLineEndColor = BBColor.Transparent;
                else
                    m_oLineEndColor = PDFArrayToColor(LEIC);
            }
            else
            {
                m_oLineEndColor = m_oColor;
            }

            // Fill opacity defaults to the stroke opacity.
            PDFNumber fillOpacity = m_oDoc.GetXRefItem((m_oDict[KEY_FILL_OPACITY])) as PDFNumber;
            if (fillOpacity != null)
                m_fOpacityFill = fillOpacity.ValueFloat;
            else
                m_fOpacityFill = m_fOpacity;

            ParseSequence();

            // Rebuilds the hit tester at the stored scale so it reflects the freshly parsed shape
            // and callout.
            CreateHitTester(m_fCachedHitTesterScale);
        }

        private bool ValidateCLAuxDictionary(CalloutLegs pOtherLegs)
        {
            // Check the Knees match
            var kneeCoordinate = this.CalloutLegs.Joints[0].KneePoint;
            // Requires the auxiliary legs to contain a knee exactly equal to the first CL knee,
            // the same number of leaders, and every CL/CLEx leader start among the auxiliary
            // starts. Comparisons are exact float equality.
            bool kneesMatch = pOtherLegs.Joints.Select(x => x.KneePoint).Any(x => x == kneeCoordinate);
            if (!kneesMatch)
                return false;

            // Check the Numbers of Leaders match
            if (this.CalloutLegs.Leaders.Count != pOtherLegs.Leaders.Count)
                return false;

            // Check the Numbers of Coordinates for Leaders
            // This one is the most strict because it should catch PDF creators straight up not writing CLAux correctly
            var pOtherLeaderCoordinates = this.CalloutLegs.Leaders.Select(x => x.StartPoint);
            var pLeaderCoordinates = pOtherLegs.Leaders.Select(x => x.StartPoint);
            bool leaderStartsMatch = pOtherLeaderCoordinates.All(x => pLeaderCoordinates.Contains(x));
            return leaderStartsMatch;

        }

        public override string RichTextRaw
        {
            get { return base.RichTextRaw; }
            set
            {
                // Every content change re-applies the autosize text modes.
                base.RichTextRaw = value;
                UpdateRichTextPropertiesForAutosize();
            }
        }

        /// <summary>
        /// Turns off rich text support and autosizes the text box and text whenever the text changes.
        /// </summary>
        private void UpdateRichTextPropertiesForAutosize()
        {
            if (m_bAutosizeTextToFit)
            {
                m_oRichText.SupportRichText = false;
                // Flags stay single-line while autosizing. Other types keep their current
                // multiline setting, and turning autosize off always makes the text multiline.
                if (m_eFreeTextType == FreeTextTypeEnu.FreeTextFlag)
                {
                    m_oRichText.Multiline = false;
                }
                m_oRichText.AutoFontSize = true;
            }
            else
            {
                m_oRichText.SupportRichText = true;
                m_oRichText.Multiline = true;
                m_oRichText.AutoFontSize = false;
            }
        }

        public override void SetSubject()
        {
            // Picks the localized subject for the current type and stores it encoded under Subj.
            switch (m_eFreeTextType)
            {
                case FreeTextTypeEnu.FreeTextCallout:
                    m_sSubject = Resources.MsgSubjectCallout;
                    break;
                case FreeTextTypeEnu.FreeTextCloud9:
                    m_sSubject = Resources.MsgSubjectCloud9;
                    break;
                case FreeTextTypeEnu.FreeTextTypewriter:
                    m_sSubject = Resources.MsgSubjectTypewriter;
                    break;
                case FreeTextTypeEnu.FreeTextFlag:
                    m_sSubject = Resources.MsgSubjectFlag;
                    break;
                default:
                    m_sSubject = Resources.MsgSubjectFreeText;
                    break;
            }
            m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
        }

        protected override void CreateDefault()
        {
            base.CreateDefault();
            // New annotations start as plain FreeText with a yellow fill. Callouts get an open
            // arrow line end.
            m_oDict[KEY_SUBTYPE] = new PDFName(FREETEXT_TYPE_NONE, false);
            m_oColor = BBColor.Yellow;
            m_oDict[KEY_C] = ColorToPDFArray(m_oColor);
            if (this.IsCalloutType)
            {
                m_eLineEnd = LineEndEnum.OpenArrow;
                m_oDict[KEY_LE] = new PDFName(LineEndEnumToStr(m_eLineEnd), false);
            }

            RebuildDefaultAppearance();
        }

        private void RebuildDefaultAppearance()
        {
            if (m_oRichText != null)
            {
                // Builds DA as "r g b rg" with components divided by 255, followed by "/Name size
                // Tf" when a font resource exists. Example: red with resource F1 at 12 points
                // gives "1 0 0 rg /F1 12 Tf". Without rich text DA is black only.
                var fontSize = m_oRichText.DefaultFontSize;
                string fontresource = null;
                var fontItem = m_oRichText.GetDefaultFontItem(true) as PDFFontItem;
                if (fontItem != null)
                {
                    fontresource = fontItem.PDFFont.ResourceName;
                }

                var builder = new StringBuilder();
                builder.Append((LineColor.R / 255f).ToString(PDFUtil.NFI));
                builder.Append(" ");
                builder.Append((LineColor.G / 255f).ToString(PDFUtil.NFI));
                builder.Append(" ");
                builder.Append((LineColor.B / 255f).ToString(PDFUtil.NFI));
                builder.Append(" rg");
                if (fontresource != null)
                {
                    builder.Append(" /");
                    builder.Append(fontresource);
                    builder.Append(" ");
                    builder.Append(fontSize.ToString(PDFUtil.NFI));
                    builder.Append(" Tf");
                }
                m_sDefaultAppearance = builder.ToString();
            }
            else
            {
                m_sDefaultAppearance = "0 0 0 rg";
            }
        }

        public override void DrawProperties(APDFGraphics pPDFGraphics, BBRectangle pRect)
        {
            AFontItem font = m_oRichText.GetDefaultFontItem(false);
            // Preview icon. Cloudy borders draw a cloud in a square of half pRect's height, with
            // intensity 1 for Cloud9. Otherwise a square is filled and bordered, with a small
            // callout line for callouts, and finally an "a" glyph is drawn in the text color.
            if (this.IsCloudy)
            {
                int s = (int)(pRect.Height / 2.0f);
                BBRectangle cloudRect = new BBRectangle(pRect.X + (pRect.Width - s) / 2,
                    pRect.Y + 2, s, s);
                float cloudIntensity = (m_eFreeTextType == FreeTextTypeEnu.FreeTextCloud9) ? 1.0f : m_fBorderEffectIntensity;
                Annotation.BuildCloud(pPDFGraphics, cloudRect, m_fBorderWidth, cloudIntensity,
                    m_bBorderEffectInverted, TextColor, Color, false, !Annotation.IsColorTransparent(Color));
            }
            else
            {
                // The square's side is the smaller of pRect's sides, but at least the font size
                // (12 when autosizing). Example: pRect 40×20 with a font size of 9 gives a
                // 20-point square centered horizontally.
                int s = Math.Min(pRect.Height, pRect.Width);

                if (font != null)
                    s = (int)Math.Max(s, m_bAutosizeTextToFit ? 12f : m_oRichText.DefaultFontSize);

                BBRectangle r = new BBRectangle(pRect.X + (pRect.Width - s) / 2,
                    pRect.Y - 1, s, s);
                if (!Annotation.IsColorTransparent(Color))
                {
                    using (IPDFBrush pdfBrush = pPDFGraphics.CreateBrush(Color))
                    {
                        pPDFGraphics.FillRectangle(
                            pdfBrush, r);
                    }
                }

                if (m_fBorderWidth != 0)
                {
                    IPDFPen pdfPen = pPDFGraphics.CreatePen(this.LineColor, m_fBorderWidth);
                    if (m_eBorderStyle == BorderStyleEnu.Dashed)
                    {
                        pdfPen.SetDashPattern(m_fBorderPattern, 0);
                    }
                    pPDFGraphics.DrawRectangle(pdfPen, r);

                    if (m_eFreeTextType == FreeTextTypeEnu.FreeTextCallout)
                    {
                        IPDFGraphicsPath path = pPDFGraphics.CreateGraphicsPath();
                        // The callout preview runs from the square's left-middle back to a point
                        // at half the square's X, then to pRect's left edge, where the end marker
                        // is drawn at three times the border width.
                        BBPoint beg = new BBPoint(pRect.X, r.Y + s);
                        BBPoint ledge = new BBPoint(r.X / 2, r.Y + s / 2);
                        BBPoint end = new BBPoint(r.X, r.Y + s / 2);
                        path.AddLine(end, ledge);
                        path.AddLine(ledge, beg);

                        if (m_eLineEnd != LineEndEnum.None)
                        {
                            path.AddPath(pPDFGraphics.CreateGraphicsPathEndPoint(beg, ledge, m_eLineEnd, m_fBorderWidth * 3.0f), false);
                        }
                        pPDFGraphics.DrawPath(pdfPen, path);
                        path.Dispose();
                    }
                    pdfPen.Dispose();
                }
            }

            if (font != null)
            {
                AFont pFont = font.Font;
                pPDFGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                float size = m_bAutosizeTextToFit ? 12f : m_oRichText.DefaultFontSize;
                BBColor fontColor = m_oRichText.DefaultColor;

                // 0.6 × size is used as a fixed offset for placing the glyph. Left, center and
                // right justification only change the X translation.
                int s = (int)Math.Max(Math.Min(pRect.Height, pRect.Width), size);
                //y *.6 is central 'const' irrespective of font type
                switch (m_oRichText.DefaultJustification)
                {
                    case HorizontalAlignmentEnum.Left:
                        pPDFGraphics.TranslateTransform(pRect.X + (pRect.Width - s) / 2, pRect.Y + (size * 0.6f));
                        break;
                    case HorizontalAlignmentEnum.Center:
                        pPDFGraphics.TranslateTransform(pRect.X + (pRect.Width - (size * 0.6f)) / 2f, pRect.Y + (size * 0.6f));
                        break;
                    case HorizontalAlignmentEnum.Right:
                        pPDFGraphics.TranslateTransform(pRect.X + (pRect.Width + s) / 2 - (size * 0.6f), pRect.Y + (size * 0.6f));
                        break;
                }
                pPDFGraphics.ScaleTransform(size, size);

                IPDFBrush pBrush = pPDFGraphics.CreateBrush(fontColor);
                FontRenderer.DrawString(pPDFGraphics, pFont, pBrush, "a", (int)size);
                pBrush.Dispose();

                pPDFGraphics.ResetTransform();
            }
        }

        private void RebuildRD()
        {
            // Writes RD from the text box and appearance box for the types that keep a gap between
            // them. Example: appearance box (0,0) sized 200×100 and text box (10,5) sized 170×80
            // give RD [10,5,20,15]. Other types make the rect equal to the text box.
            if (this.IsCalloutType || m_eFreeTextType == FreeTextTypeEnu.FreeTextFlag || this.IsCloudy || m_eShape != FreeTextShapeEnu.Rectangle)
            {
                float blx = m_rTextBoxRect.X - m_rAPBBox.X;
                float bly = m_rTextBoxRect.Y - m_rAPBBox.Y;
                float trx = m_rAPBBox.Width - blx - m_rTextBoxRect.Width;
                float tyr = m_rAPBBox.Height - bly - m_rTextBoxRect.Height;

                PDFArray rd = new PDFArray();
                rd.Add(new PDFNumberFloat(blx));               //	x													
                rd.Add(new PDFNumberFloat(bly));               //	y								
                rd.Add(new PDFNumberFloat(trx));               //	width	
                rd.Add(new PDFNumberFloat(tyr));               //	height
                m_oDict[KEY_RD] = rd;
            }
            else
            {
                m_rRectBox = m_rTextBoxRect;
                m_oDict.Remove(KEY_RD);
            }
            // Rect is stored divided by UserUnit, so a UserUnit of 2 halves every number written.
            m_oDict[KEY_RECT] = PDFRectangle.RectangleFToArray(PDFRectangle.ScaleRectangle(m_rRectBox, 1.0f / this.UserUnit));
        }

        protected override void RebuildData()
        {
            //This will perform validation...  This needs to be handled in a customized way
            //to deal with the nomenclature RichText and FreeText have about widths .. 
            //Can't break anything because no one uses widths we don't control.
            ValidateRichTextForRebuild();

            m_oDict[KEY_SUBTYPE] = new PDFName(FREETEXT_TYPE_NONE, false);

            // Rotate is written only for nonzero page rotations.
            int rotation = m_oPage.Rotate % 360;
            if (rotation != 0)
            {
                //We take full control of all rotation operations.
                //Only exports (at the moment) will write ApStreams with the rotation key intact.
                m_oDict[KEY_ROTATE] = new PDFNumberInt(rotation);
            }
            else
            {
                m_oDict.Remove(KEY_ROTATE);
            }
            if (m_bAutosizeTextToFit && m_eFreeTextType != FreeTextTypeEnu.FreeTextFlag)
            {
                m_oDict[KEY_AUTO_SIZE] = new PDFBool(true);
            }
            else
                m_oDict.Remove(KEY_AUTO_SIZE);

            //Free Text flag?
            if (m_eFreeTextType == FreeTextTypeEnu.FreeTextFlag)
            {
                m_oDict[KEY_FLAG] = new PDFBool(true);
                // In a non-temp document a flag is attached to the catalog's flag list, which is
                // created if missing, and the key holds its reference. Temp documents get a null
                // value instead.
                if (!m_oDoc.IsTemp)
                {
                    if (m_oFlag == null) //flags that became reset but still exists, attach them
                    {
                        var flags = m_oDoc.DocCatalog.Flags;
                        if (flags == null)
                        {
                            flags = m_oDoc.DocCatalog.CreateFlags();
                        }

                        m_oFlag = flags.Add(this);
                    }
                    m_oDict[KEY_FLAG] = m_oFlag.PDFXRefPtr;


                }
                else
                {
                    m_oDict[KEY_FLAG] = PDFNull.PDF_NULL;
                }
                // Flags never carry IT, because ParseData decides flag type from the Flag key
                // alone.
                m_oDict.Remove(KEY_IT);
            }
            else if (m_sIT != null && m_sIT.Length > 0)
            {
                m_oDict[KEY_IT] = new PDFName(m_sIT, false);
            }
            else
            {
                m_oDict.Remove(KEY_IT);
            }
            //flag Direction
            if (m_eFreeTextType == FreeTextTypeEnu.FreeTextFlag)
            {
                // Right is the default when the key is missing, so only Left is written.
                switch (m_eFlagDirection)
                {
                    case FlagDirectionEnu.Right:
                        m_oDict.Remove(KEY_FLAG_DIRECTION);
                        break;
                    case FlagDirectionEnu.Left:
                        m_oDict[KEY_FLAG_DIRECTION] = new PDFNumberInt(1);
                        break;
                }
            }
            else
            {
                m_oDict.Remove(KEY_FLAG_DIRECTION);
            }

            //Write Shape
            if (m_eShape != FreeTextShapeEnu.Rectangle)
            {
                switch (m_eShape)
                {
                    case FreeTextShapeEnu.Circle:
                        m_oDict[KEY_SHAPE] = new PDFName(SHAPE_CIRCLE, false);
                        break;
                    case FreeTextShapeEnu.Triangle:
                        m_oDict[KEY_SHAPE] = new PDFName(SHAPE_TRIANGLE, false);
                        break;
                    case FreeTextShapeEnu.Hexagon:
                        m_oDict[KEY_SHAPE] = new PDFName(SHAPE_HEXAGON, false);
                        break;
                }
            }
            else
                m_oDict.Remove(KEY_SHAPE);

            //LINE ENDS
            if (m_eLineEnd != LineEndEnum.None)
            {
                m_oDict[KEY_LE] = new PDFName(LineEndEnumToStr(m_eLineEnd), false);
            }
            else
                m_oDict.Remove(KEY_LE);

            // Scale, line end color and fill opacity are written only when they differ from their
            // defaults: zero, the fill color, and the stroke opacity.
            if (!BBMath.IsZero(m_fLineEndScale))
                m_oDict[KEY_LES] = new PDFNumberFloat(m_fLineEndScale);
            else
                m_oDict.Remove(KEY_LES);

            // A transparent end color is written as an empty array, which ParseData reads back as
            // transparent.
            if (m_oLineEndColor.ToArgb() != m_oColor.ToArgb())
            {
                if (Annotation.IsColorTransparent(m_oLineEndColor))
                    m_oDict[KEY_LEIC] = new PDFArray();
                else
                    m_oDict[KEY_LEIC] = ColorToPDFArray(m_oLineEndColor);
            }
            else
                m_oDict.Remove(KEY_LEIC);

            if (!BBMath.Equals(m_fOpacity, m_fOpacityFill))
                m_oDict[KEY_FILL_OPACITY] = new PDFNumberFloat(m_fOpacityFill);
            else
                m_oDict.Remove(KEY_FILL_OPACITY);

            if (m_oSequence != null)
            {
                var seqInfo = new PDFDictionary();
                seqInfo.Add(KEY_SEQUENCE_INSTANCE_ID, m_oSequence.InstanceID);
                seqInfo.Add(KEY_SEQUENCE_INDEX, m_iSequenceIndex);

                m_oDict[KEY_SEQUENCE] = seqInfo;
            }
            else
            {
                // Without a sequence the key is removed, unless the remote document supports late
                // sequences. Then any existing entry is kept.
                if (m_oDoc.RemoteDocument?.SupportsLateSequences != true)
                {
                    m_oDict.Remove(KEY_SEQUENCE);
                }
            }

            //We don't preparse anything here, we need the sizes before checking the content of the freetext for self-corrections.

            //GROUP Form Object Setup.
            var gfo = GetGroupFormObjects(false);

            // Replaced by the main form's bounding box once InitializeMainForm has run, and used
            // below for the RD insets.
            BBRectangleF tempComputations = m_rAPBBox;
            BBPointF offset;


            // MUST load to check if these fonts need help
            LoadFonts(AppearanceStreamManager.Normal);
            // Autosizing happens inside this call, so the options below must be built afterwards
            // to pick up the resized m_rTextBoxRect.
            var ftmfp = PrepareToInitializeMainForm();
            var ftmfo = new FreeTextAppearanceOptions()
            {
                TextBoxRect = m_rTextBoxRect,
                PageRotation = m_oPage.Rotate,
                RichText = m_oRichText,
                BorderWidth = m_fBorderWidth,
                BorderStyle = m_eBorderStyle,
                BorderPatternUnscaled = m_fBorderPattern,
                BorderEffect = m_eBorderEffect,
                BorderEffectIntensity = m_fBorderEffectIntensity,
                BorderEffectInverted = m_bBorderEffectInverted,
                Opacity = m_fOpacity,
                OpacityFill = m_fOpacityFill,
                Color = m_oColor,
                LineColor = m_oLineColor,
                Shape = m_eShape,
                FreeTextType = m_eFreeTextType,
                FlagDirection = m_eFlagDirection,
                LineEnd = m_eLineEnd,
                LineEndScale = m_fLineEndScale,
                LineEndColor = m_oLineEndColor
            };
            if (m_bHasCallout)
            {
                // InitializeMainForm rotates and clips the leg points it is given, and it receives
                // this Clone() result rather than CalloutLegs itself.
                ftmfo.Callout = new CalloutAppearanceOptions { Legs = this.CalloutLegs.Clone() };
            }
            var ftvals = InitializeMainForm(gfo, ftmfo, ftmfp);
            tempComputations = gfo.BBox;

            //Using Auto font size.
            if (m_oRichText != null && this.AutosizeText && ftvals.AutoFontSize.HasValue)
            {
                //Save Font Size
                m_oRichText.Body.FontSize = ftvals.AutoFontSize.Value;
            }


            // The returned offset is added to every callout point below before the points are
            // written out.
            offset = RebuildFormObject(gfo);

            if (m_oRichText != null)
            {
                // DS is regenerated from the current rich text, and removed when that yields an
                // empty string.
                m_sDefaultStyle = m_oRichText.BuildDefaultStyle();
            }
            if (m_sDefaultStyle != null && m_sDefaultStyle.Length > 0)
            {
                var ds = new PDFTextString(m_sDefaultStyle);
                m_oDict[KEY_DS] = ds.Encode();
            }
            else
            {
                m_oDict.Remove(KEY_DS);
            }


            //Always use the AA Matrix to offset the tb box because the offset has some non deterministic definition.
            if (this.IsCalloutType || m_eFreeTextType == FreeTextTypeEnu.FreeTextFlag || this.IsCloudy || m_eShape != FreeTextShapeEnu.Rectangle)
            {
                // RD is computed against the freshly drawn bounding box, not the old appearance
                // box.
                float blx = m_rTextBoxRect.X - tempComputations.X;
                float bly = m_rTextBoxRect.Y - tempComputations.Y;
                float trx = tempComputations.Width - blx - m_rTextBoxRect.Width;
                float tyr = tempComputations.Height - bly - m_rTextBoxRect.Height;

                PDFArray rd = new PDFArray();
                rd.Add(new PDFNumberFloat(blx));
                rd.Add(new PDFNumberFloat(bly));
                rd.Add(new PDFNumberFloat(trx));
                rd.Add(new PDFNumberFloat(tyr));
                m_oDict[KEY_RD] = rd;
            }
            else
            {
                m_oDict.Remove(KEY_RD);
            }

            // DA is rebuilt from the current line color and the rich text's default font on every
            // rebuild.
            RebuildDefaultAppearance();
            m_oDict[KEY_DEFAULT_APPEARANCE] = new PDFString(
                    m_sDefaultAppearance, PDFStringEncodeEnum.NONE);
            if (m_bHasCallout)
            {
                foreach (var joint in this.CalloutLegs.Joints)
                {
                    joint.KneePoint = new BBPointF(joint.KneePoint.X + offset.X,
                            joint.KneePoint.Y + offset.Y);
                    joint.EndPoint = new BBPointF(joint.EndPoint.X + offset.X,
                            joint.EndPoint.Y + offset.Y);
                }
                foreach (var leader in this.CalloutLegs.Leaders)
                {
                    leader.StartPoint = new BBPointF(leader.StartPoint.X + offset.X,
                            leader.StartPoint.Y + offset.Y);
                }
                // CL always holds exactly three points, the first leader start, the first knee and
                // the first end. Extra leaders go to CLEx and extra legs go to NorlaniaCLAux, so a
                // reader that only knows CL still sees one full leg.
                BBPointF[] clPoints =
                {
                    this.CalloutLegs.Leaders[0].StartPoint, //StartPoint
                    this.CalloutLegs.Joints[0].KneePoint, //KneePoint
                    this.CalloutLegs.Joints[0].EndPoint //EndPoint
                };
                PDFArray locations = new PDFArray();
                for (int i = 0; i < clPoints.Length; i++)
                {
                    BBPointF pointer = clPoints[i];
                    // Points are divided by UserUnit. Example: UserUnit 2 turns X 72 into 36.
                    // ParseData multiplies them back when asked to apply the user unit.
                    locations.Add(new PDFNumberFloat(pointer.X / this.UserUnit));
                    locations.Add(new PDFNumberFloat(pointer.Y / this.UserUnit));
                }
                m_oDict[KEY_CL] = locations;
                // CLEx carries only the leaders after the first, so it is removed when there is
                // just one leader.
                if (this.CalloutLegs?.Leaders.Count > 1)
                {
                    locations = new PDFArray();
                    for (var i = 1; i < this.CalloutLegs.Leaders.Count; i++)
                    {
                        BBPointF pointer = this.CalloutLegs.Leaders[i].StartPoint;
                        locations.Add(new PDFNumberFloat(pointer.X / this.UserUnit));
                        locations.Add(new PDFNumberFloat(pointer.Y / this.UserUnit));
                    }
                    m_oDict[KEY_CL_EX] = locations;
                }
                else
                {
                    m_oDict.Remove(KEY_CL_EX);
                }
                // NorlaniaCLAux is written only when more than one joint exists. Each leg holds
                // its leader starts followed by knee and end, so the last four numbers of every
                // leg are always knee X, knee Y, end X, end Y.
                if (this.CalloutLegs?.Joints.Count > 1)
                {
                    // Leaders are grouped under the joint on their side, so ParseData can rebuild
                    // each leg from its own array.
                    locations = new PDFArray();
                    foreach (var joint in this.CalloutLegs.Joints)
                    {
                        var leg = new PDFArray();
                        foreach (var leader in this.CalloutLegs.Leaders.Where(x => joint.Side == x.Side))
                        {
                            leg.Add(new PDFNumberFloat(leader.StartPoint.X / this.UserUnit));
                            leg.Add(new PDFNumberFloat(leader.StartPoint.Y / this.UserUnit));
                        }
                        leg.Add(new PDFNumberFloat(joint.KneePoint.X / this.UserUnit));
                        leg.Add(new PDFNumberFloat(joint.KneePoint.Y / this.UserUnit));
                        leg.Add(new PDFNumberFloat(joint.EndPoint.X / this.UserUnit));
                        leg.Add(new PDFNumberFloat(joint.EndPoint.Y / this.UserUnit));
                        locations.Add(leg);
                    }
                    m_oDict[KEY_CL_AUX] = locations;
                }
                else
                {
                    m_oDict.Remove(KEY_CL_AUX);
                }
            }
            else
            {
                m_oDict.Remove(KEY_CL);
            }

            // Add the flag for this to be used as a C9 (note, not all are cloud9s but all are polys -- orphans are reverted to callouts in init)
            if (m_eFreeTextType == FreeTextTypeEnu.FreeTextCloud9)
            {
                // Cloud9 is marked by the poly-text IT_EX value, which ParseData checks when it
                // sees the callout IT.
                m_oDict[KEY_IT_EX] = new PDFName(KEY_POLYTEXT, false);
            }
            else
            {
                m_oDict.Remove(KEY_IT_EX);
            }

            base.RebuildData();
        }

        /// <summary>
        /// Autosizes the height and width of the text box, optionally resizing only if necessary.
        /// </summary>
        /// <param name="pcbRenderer"><c>PCBRenderer</c> that renders to a content builder and not the device.</param>
        private void AutosizeTextBox(PCBRTRenderer pcbRenderer)
        {
            // Resizes only when autosize is not suppressed and there is text. With autosize on, it
            // resizes only when a shrink was requested.
            if (!m_bSkipAutosize && m_oRichText.Count > 0)
            {
                if (!this.AutosizeText || m_bAllowAutosizeShrink)
                {
                    AutoSizeTextBox(pcbRenderer, m_bAllowAutosizeShrink);
                }
            }

            //Always reset the allow autosize shrink flag.
            m_bAllowAutosizeShrink = false;
            // Both one-shot flags are cleared on every call, so each request affects at most one
            // rebuild.
            m_bSkipAutosize = false;
        }
        protected override void DoGroupFriendRebuild()
        {
            // The polygon's pending rebuild flag is cleared before its own edit and rebuild.
            if (IsValidCloud9())
            {
                this.Cloud9Friend.RequiresGroupFriendRebuild = false;
                this.Cloud9Friend.Edit();
                this.Cloud9Friend.Rebuild();
            }
        }

        /// <summary>
        /// Carries everything the static drawing routine needs, so an appearance can be drawn from
        /// these values alone.
        /// </summary>
        internal class FreeTextAppearanceOptions
        {
            public BBRectangleF TextBoxRect;
            public int PageRotation;
            public PDFRichText RichText;

            public float BorderWidth;
            public BorderStyleEnu BorderStyle;
            public float[] BorderPatternUnscaled;
            public BorderEffectEnum BorderEffect;
            public float BorderEffectIntensity;
            public bool BorderEffectInverted;

            /// <summary>
            /// Will be null if no callout should be drawn.
            /// </summary>
            public CalloutAppearanceOptions Callout;

            public float Opacity;
            public float OpacityFill;

            public BBColor Color;
            public BBColor LineColor;

            public FreeTextShapeEnu Shape;
            public FreeTextTypeEnu FreeTextType;
            public FlagDirectionEnu FlagDirection;

            public LineEndEnum LineEnd;
            public float LineEndScale;
            public BBColor LineEndColor;

            /// <summary>
            /// Cloudiness is derived from the border effect and intensity rather than stored.
            /// </summary>
            public bool IsCloudy { get { return GetIsCloudy(this.BorderEffect, this.BorderEffectIntensity); } }
            public bool HasCallout { get { return this.Callout != null; } }
        }

        internal class CalloutAppearanceOptions
        {
            public CalloutLegs Legs { get; set; }
        }

        internal class FreeTextMainFormPreparations
        {
            public PDFContentBuilder PCB;
            public PCBRTRenderer PCBRenderer;
        }

        internal FreeTextMainFormPreparations PrepareToInitializeMainForm()
        {
            var pcb = new PDFContentBuilder();
            // The renderer gets the text box unrotated by the page rotation, taken before
            // autosizing. AutosizeTextBox then resizes the box, and RebuildData reads the result
            // from m_rTextBoxRect afterwards.
            BBRectangleF textRect = PDFRectangle.Rotate(m_rTextBoxRect, -m_oPage.Rotate, true);
            var pcbRenderer = new PCBRTRenderer(m_oRichText, textRect, pcb, ARTRenderer.DisplayModeEnu.FreeText);
            AutosizeTextBox(pcbRenderer);
            return new FreeTextMainFormPreparations()
            {
                PCB = pcb,
                PCBRenderer = pcbRenderer
            };
        }

        internal class ComputedFreeTextValues
        {
            public float? AutoFontSize;
        }

        /// <summary>
        /// Sets up the main form for a new serialization of an ap stream for this annotation.
        /// </summary>
        internal static ComputedFreeTextValues InitializeMainForm(GroupFormObject gfo,
            FreeTextAppearanceOptions options, FreeTextMainFormPreparations preparations = null)
        {
            // Draws one appearance: optional callout lines and end markers, then the flag or shape
            // outline, then the text, all inside one push/pop with the page-rotation matrix.
            // Finally it sets gfo.BBox and returns the renderer's automatic font size.
            PDFContentBuilder pcb;

            FormObject formObj = gfo.Main;

            // Registers the text procset on the main form.
            formObj.AddProcsetItem(RES_KEY_PROCSET_TEXT);


            PCBRTRenderer pcbRenderer;
            // Without preparations, a builder and renderer are created here for the options' text
            // box as given.
            if (preparations != null)
            {
                pcb = preparations.PCB;
                pcbRenderer = preparations.PCBRenderer;
            }
            else
            {
                pcb = new PDFContentBuilder();
                pcbRenderer = new PCBRTRenderer(options.RichText, options.TextBoxRect, pcb, ARTRenderer.DisplayModeEnu.FreeText);
            }

            //Store this content builder for deferred inserting of fonts. This is a NOP for text free texts, but for other types, we need to give the PCB a copy of the fonts used.
            gfo.MainPCB = pcb;

            // The page-rotation matrix stays in force until the matching Pop after the text is
            // rendered.
            pcb.Push();
            PDFArray mtrx = BuildAnnotationMatrix(BBRectangleF.Empty,
                options.PageRotation, 0.0f);
            pcb.TransformMatrix(mtrx);

            bool drawing = false;
            CalloutLegs legs = null;

            // Zero border width is treated as 1 for callout lines and for the bounding box
            // padding.
            float lw = options.BorderWidth;
            if (lw == 0.0f) lw = 1.0f;

            if (options.HasCallout)
            {
                drawing = true;
                legs = options.Callout.Legs;

                // setup callout join lines and leader lines
                var matrix = BBMatrix.Identity;
                // Callout points are rotated by minus the page rotation into the same frame as the
                // unrotated text box. The legs passed in options are changed in place.
                matrix.Rotate(-options.PageRotation);

                foreach (var joint in legs.Joints)
                {
                    var pts = new[] { joint.KneePoint, joint.EndPoint };
                    GraphicUtil.TransformPoints(matrix, pts);
                    joint.KneePoint = pts[0];
                    joint.EndPoint = pts[1];
                }
                foreach (var leader in legs.Leaders)
                {
                    var pts = new[] { leader.StartPoint };
                    GraphicUtil.TransformPoints(matrix, pts);
                    leader.StartPoint = pts[0];
                }
            }

            // An extended graphics state is set only when either opacity is below 1.
            if (options.Opacity != 1 || options.OpacityFill != 1)
            {
                PDFExtendedGraphicsState gs = GetExtendedGraphicsState(formObj);
                gs.AlphaFill = options.OpacityFill;
                gs.AlphaStroke = options.Opacity;
                pcb.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
            }

            pcb.SetFillRGB(options.Color);
            pcb.SetStrokeRGB(options.LineColor);

            // Tracks whether the border dash pattern is currently active. Callout end markers are
            // drawn solid, and the dash is restored afterwards.
            bool dashesAreSet = true;
            if (options.BorderStyle == BorderStyleEnu.Dashed)
            {
                pcb.SetDashPattern(options.BorderPatternUnscaled, 0);
            }

            if (drawing)
            {
                pcb.SetLineWidth(lw);
                switch (options.Shape)
                {
                    //Use a proto crafted version of the shape to wholesalely calculate the Callout KNEE points from the SimpleShape
                    //Those points will always be central
                    case FreeTextShapeEnu.Circle:
                        // Circle: an end inside the circle around the box is moved out to the
                        // radius when its knee lies outside.
                        foreach (var joint in legs.Joints)
                        {
                            BBPointF center = GraphicUtil.FindCenter(options.TextBoxRect);
                            float radius = GraphicUtil.LineLength(center.X, center.Y, options.TextBoxRect.X, options.TextBoxRect.Y);
                            float endToT = GraphicUtil.LineLength(center.X, center.Y, joint.EndPoint.X, joint.EndPoint.Y);
                            float kneeToT = GraphicUtil.LineLength(center.X, center.Y, joint.KneePoint.X, joint.KneePoint.Y);
                            if (endToT < radius && kneeToT > radius)
                            {
                                joint.EndPoint = GraphicUtil.GetLineIndent(joint.EndPoint, center, radius - endToT);
                            }
                        }
                        break;
                    case FreeTextShapeEnu.Triangle:
                        // Triangle and hexagon: for each outline edge, the first joint whose
                        // end-to-knee segment crosses it gets its end moved to the crossing, so
                        // each edge moves at most one end.
                        var tPoints = GraphicUtil.GetBoundingTriangle(options.TextBoxRect, true);
                        for (int i = 0; i < tPoints.Length; i++)
                        {
                            var p0 = tPoints[i];
                            var p1 = tPoints[(i + 1) % tPoints.Length];
                            foreach (var joint in legs.Joints)
                            {
                                if (GraphicUtil.LinesCross(p0, p1, joint.EndPoint, joint.KneePoint, out var crossPoint))
                                {
                                    joint.EndPoint = crossPoint;
                                    break;
                                }
                            }
                        }
                        break;
                    case FreeTextShapeEnu.Hexagon:
                        BBPointF[] hPoints = GraphicUtil.GetBoundingHexagon(options.TextBoxRect);
                        for (int i = 0; i < hPoints.Length; i++)
                        {
                            var p0 = hPoints[i];
                            var p1 = hPoints[(i + 1) % hPoints.Length];
                            foreach (var joint in legs.Joints)
                            {
                                if (GraphicUtil.LinesCross(p0, p1, joint.EndPoint, joint.KneePoint, out var crossPoint))
                                {
                                    joint.EndPoint = crossPoint;
                                    break;
                                }
                            }
                        }
                        break;
                }
                // Each joint is drawn as end, knee, then its first leader, and further leaders
                // branch from the knee. Joints without leaders are not drawn. All lines share one
                // stroke.
                foreach (var joint in legs.Joints)
                {
                    var leaders = legs.Leaders.Where(x => x.Side == joint.Side).ToList();
                    if (leaders.Count > 0)
                    {
                        pcb.MoveTo(joint.EndPoint);
                        pcb.LineTo(joint.KneePoint);
                        pcb.LineTo(leaders[0].StartPoint);
                        for (int i = 1; i < leaders.Count; ++i)
                        {
                            pcb.MoveTo(joint.KneePoint);
                            pcb.LineTo(leaders[i].StartPoint);
                        }
                    }
                }
                pcb.Stroke();

                // Draw callout end lines
                dashesAreSet = false;
                // The dash is cleared so end markers are solid.
                if (options.BorderStyle == BorderStyleEnu.Dashed)
                {
                    pcb.SetDashPattern(new float[] { }, 0);
                }

                foreach (var joint in legs.Joints)
                {
                    foreach (var leader in legs.Leaders.Where(x => x.Side == joint.Side))
                    {
                        float startWidth = options.LineEndScale > 0.0f ? options.LineEndScale * 3.0f : lw * 3.0f;
                        bool fillSet = false;
                        // Markers are three times the line end scale, or three times the line
                        // width when no scale is set. Example: border 2 with no scale gives 6. The
                        // fill switches to the end color only when it differs, and is restored
                        // afterwards.
                        if (options.Color.ToArgb() != options.LineEndColor.ToArgb())
                        {
                            fillSet = true;
                            pcb.SetFillRGB(options.LineEndColor);
                        }
                        BuildEndPoint(pcb, leader.StartPoint, joint.KneePoint, options.LineEnd, startWidth, options.LineEndColor);
                        if (fillSet)
                            pcb.SetFillRGB(options.Color);
                    }
                }
            }

            // Restores the border dash for the box after solid end markers.
            if (!dashesAreSet)
                if (options.BorderStyle == BorderStyleEnu.Dashed)
                {
                    pcb.SetDashPattern(options.BorderPatternUnscaled, 0);
                }

            //Set the line width for the annotation box
            pcb.SetLineWidth(options.BorderWidth);

            // The text box is unrotated by the page rotation to match the coordinate frame set up
            // by the matrix.
            BBRectangleF textRect = PDFRectangle.Rotate(options.TextBoxRect, -options.PageRotation, true);

            // Flags draw a five-point outline. Cloudy borders draw it as a cloud. With no border,
            // an opaque flag is only filled and a transparent one only grows the bounding box.
            // Otherwise it is stroked, and also filled when opaque.
            if (options.FreeTextType == FreeTextTypeEnu.FreeTextFlag)
            {
                //Make Flag Shape Based on textbox size.
                BBPointF[] pts = BuildFlagShape(textRect, options.FlagDirection, options.BorderWidth, options.BorderEffect);
                if (options.IsCloudy)
                {
                    Annotation.BuildCloud(pcb, pts, options.BorderWidth, options.BorderEffectIntensity, options.BorderEffectInverted, options.Color, false, !Annotation.IsColorTransparent(options.Color));
                }
                else
                {
                    if (options.BorderWidth == 0)
                    {
                        if (!Annotation.IsColorTransparent(options.Color))
                        {
                            pcb.MoveTo(pts[0]);
                            for (int i = 1; i < 5; i++)
                            {
                                pcb.LineTo(pts[i]);
                            }
                            pcb.ClosePath();
                            pcb.Fill();
                        }
                        else
                        {
                            foreach (BBPointF point in pts)
                            {
                                pcb.ExtendBoundingBox(point);
                            }
                        }
                    }
                    else
                    {
                        pcb.MoveTo(pts[0]);
                        for (int i = 1; i < 5; i++)
                        {
                            pcb.LineTo(pts[i]);
                        }
                        pcb.ClosePath();
                        if (Annotation.IsColorTransparent(options.Color))
                        {
                            pcb.Stroke();
                        }
                        else
                        {
                            pcb.FillStroke();
                        }
                    }
                }
            }
            else
            {
                // Each shape supplies three callbacks: cloud outline, plain outline path, and
                // bounding-box-only. ProcessDrawShape picks one from the cloudy, border and fill
                // settings.
                HandlerShape cloudHandler = null;
                HandlerShape doshapeHandler = null;
                HandlerShape extendedBoxHandler = null;

                switch (options.Shape)
                {
                    case FreeTextShapeEnu.Rectangle:
                        cloudHandler = delegate (PDFContentBuilder pPCB, BBRectangleF pTextRect)
                        {
                            Annotation.BuildCloud(pcb, textRect, options.BorderWidth, options.BorderEffectIntensity,
                        options.BorderEffectInverted, options.Color, false, !Annotation.IsColorTransparent(options.Color));
                        };
                        // The rectangle is inset by half the border so the stroke stays inside the
                        // text box. Example: box (0,0) sized 100×50 with border 4 gives (2,2)
                        // sized 96×46.
                        doshapeHandler = delegate (PDFContentBuilder pPCB, BBRectangleF pTextRect)
                        {
                            float bw = options.BorderWidth;
                            float bw2 = options.BorderWidth / 2f;
                            var adjtb = new BBRectangleF(pTextRect.X + bw2, pTextRect.Y + bw2,
                            pTextRect.Width - bw, pTextRect.Height - bw);
                            pPCB.Rectangle(adjtb);
                        };
                        extendedBoxHandler = delegate (PDFContentBuilder pPCB, BBRectangleF pTextRect)
                        {
                            float bw = options.BorderWidth;
                            float tw2 = options.BorderWidth / 2f;
                            var adjtb = new BBRectangleF(pTextRect.X + tw2, pTextRect.Y + tw2,
                            pTextRect.Width - bw, pTextRect.Height - bw);
                            pPCB.ExtendBoundingBox(adjtb);
                        };
                        break;
                    case FreeTextShapeEnu.Circle:
                        cloudHandler = delegate (PDFContentBuilder pPCB, BBRectangleF pTextRect)
                        {
                            var circleRect = GraphicUtil.GetBoundingCircle(pTextRect);
                            Annotation.BuildCloud(pcb, circleRect, options.BorderWidth, options.BorderEffectIntensity,
                        options.BorderEffectInverted, options.Color, true, !Annotation.IsColorTransparent(options.Color));
                        };
                        doshapeHandler = delegate (PDFContentBuilder pPCB, BBRectangleF pTextRect)
                        {
                            var circleRect = GraphicUtil.GetBoundingCircle(pTextRect);
                            pPCB.Ellipse(circleRect);
                        };
                        // Circle, triangle and hexagon bounding boxes are inflated by the border
                        // width when nothing is painted, so the appearance box still covers the
                        // shape.
                        extendedBoxHandler = delegate (PDFContentBuilder pPCB, BBRectangleF pTextRect)
                        {
                            var circleRect = GraphicUtil.GetBoundingCircle(pTextRect);
                            circleRect.Inflate(options.BorderWidth, options.BorderWidth);
                            pPCB.ExtendBoundingBox(circleRect);
                        };
                        break;
                    case FreeTextShapeEnu.Triangle:
                        cloudHandler = delegate (PDFContentBuilder pPCB, BBRectangleF pTextRect)
                        {
                            var triPoints = GraphicUtil.GetBoundingTriangle(pTextRect, true);
                            Annotation.BuildCloud(pcb, triPoints, options.BorderWidth, options.BorderEffectIntensity,
                        options.BorderEffectInverted, options.Color, false, !Annotation.IsColorTransparent(options.Color));
                        };
                        doshapeHandler = delegate (PDFContentBuilder pPCB, BBRectangleF pTextRect)
                        {
                            var triPoints = GraphicUtil.GetBoundingTriangle(pTextRect, true);
                            pPCB.MoveTo(triPoints[0]);
                            pPCB.LineTo(triPoints[1]);
                            pPCB.LineTo(triPoints[2]);
                            pPCB.ClosePath();
                        };
                        extendedBoxHandler = delegate (PDFContentBuilder pPCB, BBRectangleF pTextRect)
                        {
                            var triPoints = GraphicUtil.FindBoundingBoxPoints(GraphicUtil.GetBoundingTriangle(pTextRect, true));
                            triPoints.Inflate(options.BorderWidth, options.BorderWidth);
                            pPCB.ExtendBoundingBox(triPoints);
                        };
                        break;
                    case FreeTextShapeEnu.Hexagon:
                        cloudHandler = delegate (PDFContentBuilder pPCB, BBRectangleF pTextRect)
                        {
                            var hexPoints = GraphicUtil.GetBoundingHexagon(pTextRect);
                            Annotation.BuildCloud(pcb, hexPoints, options.BorderWidth, options.BorderEffectIntensity,
                        options.BorderEffectInverted, options.Color, false, !Annotation.IsColorTransparent(options.Color));
                        };
                        doshapeHandler = delegate (PDFContentBuilder pPCB, BBRectangleF pTextRect)
                        {
                            var hexPoints = GraphicUtil.GetBoundingHexagon(pTextRect);
                            pPCB.MoveTo(hexPoints[0]);
                            pPCB.LineTo(hexPoints[1]);
                            pPCB.LineTo(hexPoints[2]);
                            pPCB.LineTo(hexPoints[3]);
                            pPCB.LineTo(hexPoints[4]);
                            pPCB.LineTo(hexPoints[5]);
                            pPCB.ClosePath();
                        };
                        extendedBoxHandler = delegate (PDFContentBuilder pPCB, BBRectangleF pTextRect)
                        {
                            var hexPoints = GraphicUtil.FindBoundingBoxPoints(GraphicUtil.GetBoundingHexagon(pTextRect));
                            hexPoints.Inflate(options.BorderWidth, options.BorderWidth);
                            pPCB.ExtendBoundingBox(hexPoints);
                        };
                        break;
                }
                ProcessDrawShape(pcb, textRect, options.IsCloudy, options.BorderWidth, options.Color,
                    cloudHandler, doshapeHandler, extendedBoxHandler);
            }
            // Text is drawn without the border dash.
            if (options.BorderStyle == BorderStyleEnu.Dashed)
            {
                pcb.SetDashPattern(new float[] { }, 0);
            }

            if (options.RichText != null)
            {
                String htmlTextGsName = "BBGS_TEXT";
                // When stroke and fill opacity differ, text gets its own state using the stroke
                // opacity for both. Otherwise that state is deleted and the text uses the main
                // one.
                if (options.Opacity != options.OpacityFill)
                {
                    PDFExtendedGraphicsState gs = GetExtendedGraphicsState(formObj, htmlTextGsName);
                    gs.AlphaFill = options.Opacity;
                    gs.AlphaStroke = options.Opacity;
                    pcb.SetGraphicsState(htmlTextGsName);
                }
                else
                {
                    DeleteExtendedGraphicsState(formObj, htmlTextGsName);
                }
                options.RichText.Render(pcbRenderer, formObj, textRect, true);
            }
            pcb.Pop();

            // The bounding box of everything drawn, padded by the line width, where a zero border
            // counts as 1.
            BBRectangleF rect = gfo.MainPCB.GetBoundingBox(lw);


            // Callout-like, cloudy and shaped boxes take their box from the drawn bounds rotated
            // back to page space, because legs can reach outside the text box. Plain boxes use the
            // text box directly.
            if (options.FreeTextType == FreeTextTypeEnu.FreeTextCloud9 ||
                options.FreeTextType == FreeTextTypeEnu.FreeTextCallout ||
                options.FreeTextType == FreeTextTypeEnu.FreeTextFlag ||
                options.IsCloudy || options.Shape != FreeTextShapeEnu.Rectangle)
            {
                //Callouts and Callout-like freetext have an extra point of reference (the leader line) to
                //calculate the bounding box, they are not saved in in real prototype space, they must be
                //found in unrotated space and rotated all together.
                gfo.BBox = PDFRectangle.Rotate(rect, options.PageRotation, false);
            }
            else
            {
                //Normal freetexts only need the (rotated) the textbox rect as their primary source for
                //the unrotated 'golden' rect will always be the textbox.
                gfo.BBox = options.TextBoxRect;
            }
            // Returns the automatic font size when the renderer computed one, or null.
            return new ComputedFreeTextValues()
            {
                AutoFontSize = pcbRenderer.AutoFontSize
            };
        }

        protected override TriggerReturnEnu ProcessTrigger(TriggerItem pTrigger, int pDocRotation, float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pControlPointsOnly, bool pSHIFTDown, bool pCTRLDown, bool pALTDown, bool pFireActions)
        {
            //If it's a cloud9, we definitely need to do triggers like flipping freetext orientation or cloud9 orientation.
            if (this.m_eFreeTextType == FreeTextTypeEnu.FreeTextCloud9)
                pALTDown = true;

            return base.ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, pControlPointsOnly, pSHIFTDown, pCTRLDown, pALTDown, pFireActions);
        }

        // Factorize out drawing a simple shape or a cloudy one
        private static void ProcessDrawShape(PDFContentBuilder pPCB, BBRectangleF pTextRect,
            bool pIsCloudy, float pBorderWidth, BBColor pColor, HandlerShape pCloudHandler,
            HandlerShape pDoShapeHandler, HandlerShape pExtendedBoxHandler)
        {
            // Cloudy borders use the cloud callback. With no border, an opaque color builds the
            // outline and fills it, while a transparent color only extends the bounding box. With
            // a border, the outline is stroked, and also filled when the color is opaque.
            if (pIsCloudy)
            {
                pCloudHandler(pPCB, pTextRect);
            }
            else
            {
                if (pBorderWidth == 0)
                {
                    if (!Annotation.IsColorTransparent(pColor))
                    {
                        pDoShapeHandler(pPCB, pTextRect);
                        pPCB.Fill();
                    }
                    else
                    {
                        pExtendedBoxHandler(pPCB, pTextRect);
                    }
                }
                else
                {
                    pDoShapeHandler(pPCB, pTextRect);
                    if (Annotation.IsColorTransparent(pColor))
                    {
                        pPCB.Stroke();
                    }
                    else
                    {
                        pPCB.FillStroke();
                    }
                }
            }
        }

        //Returns points for a side pointing flag tailored to the borderwidth and textrect.
        //Start from the pointiest (the (0,0) of the pointer) clockwise
        //only works for the pointing right or pointing left type.
        private static BBPointF[] BuildFlagShape(BBRectangleF pTextRect, FlagDirectionEnu pFlagDirection,
            float pBorderWidth, Annotation.BorderEffectEnum pBorderEffect)
        {
            // hh is half the box height, which is also how far the flag's point sticks out.
            // Example right flag for box (10,0) sized 50×20: (60,0), (10,0), (0,10), (10,20),
            // (60,20), with the point on the left. Left flags put the point at X + width + hh.
            float hh = pTextRect.Height / 2f;

            BBPointF[] pts = new BBPointF[5];
            if (pFlagDirection == FlagDirectionEnu.Right)
            {
                pts[0] = new BBPointF(pTextRect.X + pTextRect.Width,
                pTextRect.Y);

                pts[1] = new BBPointF(pTextRect.X,
                    pTextRect.Y);

                pts[2] = new BBPointF(pTextRect.X - hh,
                    pTextRect.Y + hh);

                pts[3] = new BBPointF(pTextRect.X,
                    pTextRect.Y + pTextRect.Height);

                pts[4] = new BBPointF(pTextRect.X + pTextRect.Width,
                    pTextRect.Y + hh * 2);
            }
            else
            {
                pts[0] = new BBPointF(pTextRect.Location.X,
                pTextRect.Location.Y);

                pts[1] = new BBPointF(pTextRect.X + pTextRect.Width,
                    pTextRect.Y);

                pts[2] = new BBPointF(pTextRect.X + pTextRect.Width + hh,
                    pTextRect.Y + hh);

                pts[3] = new BBPointF(pTextRect.X + pTextRect.Width,
                    pTextRect.Y + pTextRect.Height);

                pts[4] = new BBPointF(pTextRect.X,
                    pTextRect.Y + hh * 2);
            }

            //Just extended to maintain appearance
            if (pBorderEffect != BorderEffectEnum.Cloudy)
            {
                // Unless cloudy, each point is pulled half the border width toward the inside, so
                // the stroke stays within the flag outline. Example: border 2 moves points by 1.
                float bc = pBorderWidth / 2.0f;
                if (pFlagDirection == FlagDirectionEnu.Right)
                {
                    pts[0].X -= bc;
                    pts[0].Y += bc;

                    pts[1].Y += bc;

                    pts[2].X += bc;

                    pts[3].Y -= bc;

                    pts[4].X -= bc;
                    pts[4].Y -= bc;
                }
                else
                {
                    pts[0].X += bc;
                    pts[0].Y += bc;

                    pts[1].Y += bc;

                    pts[2].X -= bc;

                    pts[3].Y -= bc;

                    pts[4].X += bc;
                    pts[4].Y -= bc;
                }
            }
            return pts;
        }

        public void AutosizeTextBox()
        {
            // Requests a resize to the preferred text size on the next rebuild, even if that
            // shrinks the box.
            m_bAllowAutosizeShrink = true;
        }

        public void SuspendAutosize()
        {
            // Skips autosizing on the next rebuild only.
            m_bSkipAutosize = true;
        }

        #region Set defalt styling helpers for Toolbar
        public float GetDefaultSingleLineHeight()
        {
            // Height is font size × LEADING_RATIO plus top and bottom margins, each being the set
            // margin (or 5) plus the border width. Example: size 12, border 1, no margin set gives
            // 12 × LEADING_RATIO + 12.
            float fontSize = (m_oRichText != null) ? m_oRichText.DefaultFontSize : m_fDeprecatedFontSize;

            float m_fFontHeight = fontSize * LEADING_RATIO;
            float m_fMarginTop, m_fMarginBottom;
            if (m_oRichText != null && m_oRichText.DefaultMarginSet)
            {
                m_fMarginTop = m_fMarginBottom = m_oRichText.DefaultMargin + m_fBorderWidth;
            }
            else
            {
                m_fMarginTop = m_fMarginBottom = 5f + m_fBorderWidth;
            }

            return m_fFontHeight + m_fMarginTop + m_fMarginBottom;
        }
        #endregion

        #region  Auto-Sizing text box 

        /// <summary>
        /// Format the text box for a free text (this includes callout, flag, etc...)
        /// </summary>
        /// <param name="pPCBRenderer">Gained by the PrepareToInitializeMainForm() setup function.</param>
        /// <param name="pAllowShrink">Force it to 'autoscale' the text and the textbox (regardless if the text is not bigger than the current textbox size.)</param>
        private void AutoSizeTextBox(PCBRTRenderer pPCBRenderer, bool pAllowShrink)
        {
            // Resizes the text box to the renderer's preferred size. The width changes when the
            // minimum width exceeds the current one, the height when the preferred height does,
            // and both when shrinking is allowed. The side holding the callout legs stays fixed.
            float w = 0, h = 0;
            bool autoSized = false;

            // Width and height are read in the page's unrotated sense, so they swap for 90 and
            // 270.
            int rotation = m_oPage.Rotate % 360;
            switch (rotation)
            {
                case 0:
                case 180:
                default:
                    w = m_rTextBoxRect.Width;
                    h = m_rTextBoxRect.Height;
                    break;
                case 90:
                case 270:
                    w = m_rTextBoxRect.Height;
                    h = m_rTextBoxRect.Width;
                    break;
            }

            bool callout = this.IsCalloutType;

            var minimumWidth = pPCBRenderer.MinimumWidth;
            var prefSize = pPCBRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);
            float neededH = prefSize.Height;
            float neededW = prefSize.Width;

            // The width grows to the preferred width. Callouts whose joints are all on one side
            // keep that side fixed, and mixed sides center the growth. Example at rotation 0 with
            // all joints on the Right: width 100 to 140 moves X left by 40, so the right edge
            // stays.
            if (BBMath.Compare(minimumWidth, w) > 0 || pAllowShrink)
            {
                //Need more width, increase width and change offset to make it look cool.
                autoSized = true;
                switch (rotation)
                {
                    case 0:
                    default:
                        if (callout)
                        {
                            if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Left))
                            {
                                // Callout branches also shift Y by half the height change ahead of
                                // time, so the later height step keeps the legs' attachment
                                // centered.
                                m_rTextBoxRect.Y += (neededH - m_rTextBoxRect.Height) / 2f;
                            }
                            else if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Right))
                            {
                                m_rTextBoxRect.X -= (neededW - m_rTextBoxRect.Width);
                                m_rTextBoxRect.Y += (neededH - m_rTextBoxRect.Height) / 2f;
                            }
                            else if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Top))
                            {
                                m_rTextBoxRect.X -= (neededW - m_rTextBoxRect.Width) / 2f;
                            }
                            else if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Bottom))
                            {
                                m_rTextBoxRect.X -= (neededW - m_rTextBoxRect.Width) / 2f;
                                m_rTextBoxRect.Y += neededH - m_rTextBoxRect.Height;
                            }
                            else
                            {
                                m_rTextBoxRect.X -= (neededW - m_rTextBoxRect.Width) / 2f;
                                m_rTextBoxRect.Y += (neededH - m_rTextBoxRect.Height) / 2f;
                            }
                        }
                        m_rTextBoxRect.Width = neededW;
                        break;
                    case 90:
                        if (callout)
                        {
                            if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Left))
                            {
                                m_rTextBoxRect.Y -= (neededW - m_rTextBoxRect.Height) / 2f;
                            }
                            else if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Right))
                            {
                                m_rTextBoxRect.X -= (neededH - m_rTextBoxRect.Width);
                                m_rTextBoxRect.Y -= (neededW - m_rTextBoxRect.Height) / 2f;
                            }
                            else if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Top))
                            {
                                m_rTextBoxRect.X -= (neededH - m_rTextBoxRect.Width) / 2f;
                                m_rTextBoxRect.Y -= (neededW - m_rTextBoxRect.Height);
                            }
                            else if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Bottom))
                            {
                                m_rTextBoxRect.X -= (neededH - m_rTextBoxRect.Width) / 2f;
                            }
                            else
                            {
                                m_rTextBoxRect.X -= (neededH - m_rTextBoxRect.Width) / 2f;
                                m_rTextBoxRect.Y -= (neededW - m_rTextBoxRect.Height) / 2f;
                            }
                        }
                        m_rTextBoxRect.Height = neededW;
                        break;
                    case 180:
                        if (callout)
                        {
                            if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Left))
                            {
                                m_rTextBoxRect.Y -= (neededH - m_rTextBoxRect.Height) / 2f;
                            }
                            else if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Right))
                            {
                                m_rTextBoxRect.X -= (neededW - m_rTextBoxRect.Width);
                                m_rTextBoxRect.Y -= (neededH - m_rTextBoxRect.Height) / 2f;
                            }
                            else if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Top))
                            {
                                m_rTextBoxRect.X -= (neededW - m_rTextBoxRect.Width) / 2f;
                                m_rTextBoxRect.Y -= (neededH - m_rTextBoxRect.Height);
                            }
                            else if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Bottom))
                            {
                                m_rTextBoxRect.X -= (neededW - m_rTextBoxRect.Width) / 2f;
                            }
                            else
                            {
                                m_rTextBoxRect.X -= (neededW - m_rTextBoxRect.Width) / 2f;
                                m_rTextBoxRect.Y -= (neededH - m_rTextBoxRect.Height) / 2f;
                            }
                        }
                        else
                        {
                            // Non-callouts at 180 degrees shift X by the full growth, so the edge
                            // that reads as the left on the rotated page stays put.
                            m_rTextBoxRect.X -= (neededW - m_rTextBoxRect.Width);
                        }
                        m_rTextBoxRect.Width = neededW;
                        break;
                    case 270:
                        if (callout)
                        {
                            if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Left))
                            {
                                m_rTextBoxRect.X += (neededH - m_rTextBoxRect.Width);
                                m_rTextBoxRect.Y -= (neededW - m_rTextBoxRect.Height) / 2f;
                            }
                            else if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Right))
                            {
                                m_rTextBoxRect.Y -= (neededW - m_rTextBoxRect.Height) / 2f;
                            }
                            else if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Top))
                            {
                                m_rTextBoxRect.X += (neededH - m_rTextBoxRect.Width) / 2f;
                                m_rTextBoxRect.Y -= (neededW - m_rTextBoxRect.Height);
                            }
                            else if (this.CalloutLegs.Joints.All(x => x.Side == AnchorSide.Bottom))
                            {
                                m_rTextBoxRect.X += (neededH - m_rTextBoxRect.Width) / 2f;
                            }
                            else
                            {
                                m_rTextBoxRect.X += (neededH - m_rTextBoxRect.Width) / 2f;
                                m_rTextBoxRect.Y -= (neededW - m_rTextBoxRect.Height) / 2f;
                            }
                        }
                        else
                        {
                            m_rTextBoxRect.Y -= (neededW - m_rTextBoxRect.Height);
                        }
                        m_rTextBoxRect.Height = neededW;
                        break;
                }
            }
            // Height change per rotation. At 0, Y drops by the growth, which keeps Y + height
            // fixed. Example: Y 100 and height 40 needing 60 give Y 80 and height 60, with the
            // edge at 140 unchanged. At 90 and 270 the stored width changes instead.
            if (BBMath.Compare(neededH, h) > 0 || pAllowShrink)
            {
                //Need more height than width, increase height and change x-offset to make it look cool.
                autoSized = true;
                switch (rotation)
                {
                    case 0:
                    default:
                        m_rTextBoxRect.Y = m_rTextBoxRect.Y - (neededH - m_rTextBoxRect.Height);
                        m_rTextBoxRect.Height = neededH;
                        break;
                    case 90:
                        m_rTextBoxRect.Width = neededH;
                        break;
                    case 180:
                        m_rTextBoxRect.Height = neededH;
                        break;
                    case 270:
                        m_rTextBoxRect.X = m_rTextBoxRect.X - (neededH - m_rTextBoxRect.Width);
                        m_rTextBoxRect.Width = neededH;
                        break;
                }
            }

            // After a resize the anchor is filled in if missing, and callout joints are re-snapped
            // to the new box.
            if (autoSized)
            {
                var pPD = this.ControlPointData;
                if (pPD.AnchorPoint == null)
                {
                    pPD.AnchorPoint = this.ControlPointDefaultAnchor;
                }
                if (this.IsCalloutType)
                    ReanchorCallout();
            }
        }
        #endregion
        #region Deletion Code
        internal override void DeleteBefore()
        {
            // A renumbering sequence loads its next index before the deletion goes ahead.
            if (m_oSequence != null && m_oSequence.Renumber)
            {
                m_oSequence.LoadNextIndex();
            }
            base.DeleteBefore();
        }

        internal override void Delete(bool pWillReAdd)
        {
            // The flag is detached from the catalog before the base deletion.
            DeleteFlag();
            base.Delete(pWillReAdd);
        }

        internal override void DeletePostProcess(bool pWillReAdd)
        {
            // The sequence is told about the deletion and dropped, unless the annotation will be
            // re-added.
            if (m_oSequence != null && !pWillReAdd)
            {
                m_oSequence.ProcessDelete(this, m_iSequenceIndex);
                m_oSequence = null;
                m_iSequenceIndex = -1;
            }
            base.DeletePostProcess(pWillReAdd);
        }

        internal void DeleteFlag()
        {
            if (m_oFlag != null)
            {
                // Deletes the flag entry from the catalog's flag list and forgets it locally.
                m_oDoc.DocCatalog.Flags.Delete(m_oFlag, false);
                m_oFlag = null;
            }
        }

        internal void DropSequence()
        {
            if (m_oSequence != null)
            {
                // Tells the sequence, marks the dictionary edited, removes the Sequence key, and
                // clears the fields.
                m_oSequence.ProcessDrop(this);
                m_oDoc.Edit(m_oDict);
                m_oDict.Remove(KEY_SEQUENCE);
                m_oSequence = null;
                m_iSequenceIndex = -1;
            }
        }
        #endregion
        public override INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, ILargeImageTracker pImageTracker)
        {
            // Hands out a snapshot renderer so drawing without an appearance stream does not hold
            // the annotation.
            return new NoApStreamRendererFreeText(this);
        }

        public override bool CheckForMarginMigration
        {
            get { return true; }
        }

        public override bool IsFlag
        {
            get { return m_eFreeTextType == FreeTextTypeEnu.FreeTextFlag; }
        }

        public override string Subject
        {
            get
            {
                // A valid Cloud9 in a group nesting reads and writes the nesting's subject instead
                // of its own.
                if (IsValidCloud9() && HasGroupNesting)
                {
                    return GroupNesting.Subject;
                }
                return base.Subject;
            }
            set
            {
                if (IsValidCloud9() && HasGroupNesting)
                {
                    GroupNesting.Subject = value;
                    return;
                }
                base.Subject = value;
            }
        }

        internal override void VerifyGroupStructure()
        {
            // A Cloud9 without a valid polygon child is repaired. If it is the only child of a
            // Cloud9 polygon, the two swap primary roles. Otherwise it becomes a plain callout.
            if (m_eFreeTextType == FreeTextTypeEnu.FreeTextCloud9 && !IsValidCloud9())
            {
                if (IsInvertedCloud9())
                {
                    SwapGroupPrimaryNoRebuild(this, GroupParent as AnnotationMarkup);
                    return;
                }
                m_eFreeTextType = FreeTextTypeEnu.FreeTextCallout;
            }
        }

        public void UpdateCloud9Start()
        {
            if (IsValidCloud9())
            {
                // Drags the first start handle to the computed start, which goes through
                // MoveControlPoint's leader-start branch and its side bookkeeping.
                MoveControlPoint(ControlPointsCalloutStart[0], CalculateCloud9Start(this.CalloutLegs.Joints[0].KneePoint, true));
            }
        }

        public BBPointF CalculateCloud9Start(BBPointF pKnee, bool pForceCloudyTest = true)
        {
            // Without a polygon, the current first leader start is returned unchanged.
            if (Cloud9Friend == null)
            {
                return this.CalloutLegs.Leaders[0].StartPoint;
            }

            // The knee and rotation point are denormalized, the knee is unrotated about the
            // rotation point, the polygon computes the leader start, and the inverse rotation and
            // normalization bring the start back.
            BBPointF[] pts = { pKnee, RotationPoint };
            this.Cloud9Translator.Denormalize(pts, 1f);

            var matrix = BBMatrix.Identity;
            matrix.RotateAt(-Rotation, pts[1]);
            matrix.TransformPoints(pts);

            BBPointF start = Cloud9Friend.CalculateLeaderStart(pts[0], pForceCloudyTest);
            pts = new[] { start };
            matrix.Invert();
            matrix.TransformPoints(pts);
            this.Cloud9Translator.Denormalize(pts, -1f);
            return pts[0];
        }

        public override bool TreatAsGroup
        {
            // A valid Cloud9 pair is not treated as a group.
            get { return !IsValidCloud9(); }
        }

        public bool IsValidCloud9()
        {
            // Valid only when exactly one grouped annotation exists and it is a Cloud9 polygon.
            return m_eFreeTextType == FreeTextTypeEnu.FreeTextCloud9
                && m_oGroupies.Count == 1
                && m_oGroupies[0] is AnnotationPolygon
                && (m_oGroupies[0] as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud9;
        }

        private bool IsInvertedCloud9()
        {
            // Detects the reversed arrangement: this free text is the child, and its parent is a
            // Cloud9 polygon with exactly one child.
            if (m_eFreeTextType == FreeTextTypeEnu.FreeTextCloud9 && IsGroupedChild)
            {
                var parent = GroupParent as AnnotationPolygon;
                if (parent == null)
                    return false;
                return parent.GroupChildrenCount == 1 && parent.PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud9;
            }
            return false;
        }

        internal static bool IsCloud9(Annotation pAnn)
        {
            return pAnn is AnnotationFreeText && (pAnn as AnnotationFreeText).IsValidCloud9();
        }

        /// <summary>
        /// Stores relevant drawable parameters for a markup so that it can be rendered in the background, 
        /// without keeping a reference to the full annotation
        /// </summary>
        /// <remarks>
        /// I've made a class for this instead of a struct because multithreading could cause some problems with
        /// keeping data in sync.
        /// </remarks>
        private class NoApStreamRendererFreeText : INoApStreamRenderer
        {
            // Static properties
            private BBColor LineColor;
            /// <summary>
            /// Drawable state copied from the annotation at construction. The border pattern and
            /// rich text are copied with Clone, and the callout legs with CalloutLegs.Clone().
            /// </summary>
            private BBColor Color;
            private float m_fOpacityFill;
            private float m_fBorderWidth;            
            private BorderStyleEnu m_eBorderStyle;
            private float[] m_fBorderPattern;           
            private bool m_bHasCallout;
            private float m_fLineEndScale;
            private CalloutLegs _calloutLegs;
            private bool IsCloudy;
            private BBRectangleF m_rTextBoxRect;
            private float m_fBorderEffectIntensity;
            private bool m_bBorderEffectInverted;
            private float m_fOpacity;
            private PDFRichText m_oRichText;
            private int m_iPageRotation;
            private LineEndEnum m_eLineEnd;

            /// <summary>
            /// Always return bounds as the textrect.  Since for example a callout does consume extra space for the arrow the bounds changes during AP streaming.
            /// </summary>
            public BBRectangleF Rect { get; private set; }

            /// <summary>
            /// Copies the fields that drawing reads, plus the annotation rect for Rect.
            /// </summary>
            public NoApStreamRendererFreeText(AnnotationFreeText ann)
            {
                LineColor = ann.LineColor;
                Color = ann.Color;
                m_fOpacityFill = ann.m_fOpacityFill;
                m_fBorderWidth = ann.m_fBorderWidth;
                
                m_eBorderStyle = ann.m_eBorderStyle;
                m_fBorderPattern = (float[])ann.m_fBorderPattern?.Clone();
                
                m_bHasCallout = ann.m_bHasCallout;
                
                m_fLineEndScale = ann.m_fLineEndScale;                

                _calloutLegs = ann.CalloutLegs?.Clone();
                IsCloudy = ann.IsCloudy;
                m_rTextBoxRect = ann.m_rTextBoxRect;
                m_fBorderEffectIntensity = ann.m_fBorderEffectIntensity;

                m_bBorderEffectInverted = ann.m_bBorderEffectInverted;
                m_fOpacity = ann.m_fOpacity;
                m_oRichText = ann.m_oRichText.Clone();
                m_iPageRotation = ann.Page.Rotate;
                m_eLineEnd = ann.m_eLineEnd;
                
                Rect = ann.Rect;
            }


            public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF,
                int pProgressID, DrawParams pDrawParams)
            {
                // Colors go through the draw parameters. A fill opacity below 1 becomes the fill
                // alpha. Example: 0.5 gives alpha 127.
                var ld = pDrawParams.GetColor(LineColor);
                var fc = pDrawParams.GetColor(Color);
                bool fill = !IsColorTransparent(fc);
                var line = ld;

                if (m_fOpacityFill < 1.0f)
                {
                    fc = BBColor.FromArgb((int)(m_fOpacityFill * 255f), fc);
                }

                using (var brush = g.CreateBrush(fc))
                using (var pen = g.CreatePen(line, m_fBorderWidth))
                {
                    //Dash Pattern?
                    if (m_eBorderStyle == BorderStyleEnu.Dashed)
                    {
                        // The border dash applies to the callout lines and the box border.
                        pen.SetDashPattern(m_fBorderPattern, 0);
                    }

                    //Callout Items are drawn first as to stay behind the
                    //TextBox rect of the freetext annotation. (if fill color is used)
                    if (m_bHasCallout)
                    {
                        // Callout lines are drawn before the box so the box fill covers them. A
                        // zero border draws them 1 wide.
                        if (BBMath.IsZero(m_fBorderWidth)) { pen.Width = 1.0f; }

                        // Draw the joint and callouts here
                        foreach (var joint in _calloutLegs.Joints)
                        {
                            // Each joint gets its end-to-knee line, plus a line and end marker for
                            // every leader on its side. Markers use three times the line end
                            // scale, or three times the border width.
                            g.DrawLine(pen, joint.EndPoint, joint.KneePoint);
                            float startWidth = (this.m_fLineEndScale > 0f ? this.m_fLineEndScale * 3f : m_fBorderWidth * 3f);
                            foreach (var leader in _calloutLegs.Leaders.Where(x => x.Side == joint.Side))
                            {
                                g.DrawLine(pen, leader.StartPoint, joint.KneePoint);
                                Annotation.BuildEndPoint(g, leader.StartPoint, joint.KneePoint,
                                    m_eLineEnd, startWidth, pen, brush);
                            }
                        }
                    }

                    if (IsCloudy)
                    {
                        // Cloudy borders are drawn on the box inset by half the border.
                        var adjtb = m_rTextBoxRect;
                        adjtb.Inflate(-m_fBorderWidth / 2.0f, -m_fBorderWidth / 2.0f);
                        Annotation.BuildCloud(g, adjtb, m_fBorderWidth, m_fBorderEffectIntensity,
                            m_bBorderEffectInverted, ld, fc, false, fill);
                    }
                    else
                    {
                        if (fill)
                        {
                            g.FillRectangle(brush, m_rTextBoxRect);
                        }
                        //Draws border OVER filled in textrect.
                        if (m_fBorderWidth > 0.0f)
                        {
                            // The border goes over the fill, with the stroke opacity as its alpha.
                            pen.Width = m_fBorderWidth;
                            if (m_fOpacity < 1.0f)
                            {
                                ld = BBColor.FromArgb((int)(m_fOpacity * 255f), ld);
                            }
                            pen.Color = ld;
                            g.DrawRectangle(pen, m_rTextBoxRect);
                        }
                    }
                }
                var drawer = new Fonts.RichText.Renderers.DeviceRTRenderer(m_oRichText, ARTRenderer.DisplayModeEnu.FreeText);
                drawer.DrawParams = pDrawParams;

                //Cache the old transform and then copy over the current page transform
                var oldMatrix = g.Transform;

                // The text is drawn in a frame flipped vertically about the box center and rotated
                // by the page rotation about the same point.
                var center = GraphicUtil.FindCenter(m_rTextBoxRect);
                var matrix = BBMatrix.Identity;

                var flip = new BBMatrix(1, 0, 0, -1, 0, 2 * center.Y);
                matrix.RotateAt(m_iPageRotation % 360, center);
                matrix.MultiplyPrepend(flip);
                g.MultiplyTransform(matrix);


                //Now that we have placed ourselves at the center of the 
                //freetext with the proper page rotation's matrix,
                //Rect should be lined back up with the textbox,
                //we can resize it near our rotation transform's center 
                //without having to worry about angles.
                float textBoxWidth = m_rTextBoxRect.Width;
                // For 90 and 270, width and height swap so the text rectangle matches the box
                // after rotation. The rectangle is centered on the box center.
                float textBoxHeight = m_rTextBoxRect.Height;
                int normalizedRotation = (m_iPageRotation % 360) % 360;
                if (normalizedRotation == 90 || normalizedRotation == 270)
                {
                    var tempWidth = textBoxWidth;
                    textBoxWidth = textBoxHeight;
                    textBoxHeight = tempWidth;
                }

                var newRect = new BBRectangleF(center.X - textBoxWidth / 2.0f, center.Y - textBoxHeight / 2.0f, textBoxWidth, textBoxHeight);

                drawer.RectangleF = newRect;
                drawer.Render(g, ARTRenderer.RenderModeEnu.Normal);
                // Restores the transform saved before the text transform, so later drawing is not
                // affected.
                g.Transform = oldMatrix;
                return;
            }
        }
    }
}
