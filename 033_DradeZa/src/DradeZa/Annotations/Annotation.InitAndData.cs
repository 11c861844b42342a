/*
 * Maps annotation objects to a type enum and a toolbar-style bitmap, builds annotations either
 * from parsed PDF dictionaries or as blank defaults, and serializes selected annotation entries
 * back to PDF text. TryGetType and the object overload of GetImage both branch on the exact
 * runtime type name and then on a subtype property, and GetImage then defers to the enum overload,
 * which caches bitmaps in bof. GetData clears m_oGlobalResIDTable and then fills a fresh
 * dictionary through the CopyOverEntryIfExists helpers, so each serialization starts from an empty
 * resource-ID table. SetData reverses this by parsing such text, re-running ParseData and
 * rebuilding when committing.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Actions;
using DradeZa.Transaction;
using Mirilix.Properties;
using System.Linq;
using Mirilix.DesktopHost.Licensing;
using Mirilix.Utilities;
using DradeZa.PDFTypes.Extended;
using Mirilix.Utilities.GUI.Support;
using DradeZa.OptionalContent;
using System.Drawing.Drawing2D;
using Mirilix.Utilities.Drawing.Support;
using DradeZa.Measurement.Vector;
using Mirilix.Framework;

namespace DradeZa.Annotations
{
	public partial class Annotation : DocObject
	{
        /// <summary>
        /// Returns false only when pAnnotation is null; in every other case it returns true, even
        /// when no type name matches (pAnnotType stays Markup) or when an exception is reported.
        /// </summary>
        public static Boolean TryGetType(Annotation pAnnotation, out AnnotationTypeEnu pAnnotType)
        {
            // The out value must be assigned before any early return, so Markup doubles as the
            // fallback result for null, unmatched and failing input.
            pAnnotType = AnnotationTypeEnu.Markup;
            try
            {
                if (pAnnotation == null) return false;
                // A grouped parent is classified by its own class with is-checks, which also match
                // subclasses, before the per-type switch is reached; any grouped parent other than
                // a caret or count is reported as Markup.
                if (pAnnotation.IsGroupedParent)
                {
                    if (pAnnotation is AnnotationCaret)
                        pAnnotType = AnnotationTypeEnu.Caret;
                    else if (pAnnotation is AnnotationMeasureCount)
                        pAnnotType = AnnotationTypeEnu.MeasureCount;
                    else
                        pAnnotType = AnnotationTypeEnu.Markup;
                }
                else
                {
                    // Matching on the full type name string only hits the exact classes listed, so
                    // a subclass of any of these types falls through to the default case and keeps
                    // Markup.
                    switch (pAnnotation.GetType().ToString())
                    {
                        case "DradeZa.Annotations.AnnotationCircle":
                            pAnnotType = AnnotationTypeEnu.Circle;
                            break;
                        case "DradeZa.Annotations.AnnotationMeasureDiameter":
                            pAnnotType = AnnotationTypeEnu.MeasureDiameter;
                            break;
                        case "DradeZa.Annotations.AnnotationArc":
                            pAnnotType = AnnotationTypeEnu.Arc;
                            break;
                        case "DradeZa.Annotations.AnnotationFreeText":
                            // FreeText annotations split by FreeTextType; None and any value not
                            // listed both map to FreeText.
                            switch (((AnnotationFreeText)pAnnotation).FreeTextType)
                            {
                                case AnnotationFreeText.FreeTextTypeEnu.None:
                                default:
                                    pAnnotType = AnnotationTypeEnu.FreeText;
                                    break;
                                case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
                                    pAnnotType = AnnotationTypeEnu.Callout;
                                    break;
                                case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter:
                                    pAnnotType = AnnotationTypeEnu.Typewriter;
                                    break;
                                case AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag:
                                    pAnnotType = AnnotationTypeEnu.Flag;
                                    break;
                            }
                            break;
                        case "DradeZa.Annotations.AnnotationHyperlink":
                            pAnnotType = AnnotationTypeEnu.Link;
                            break;
                        case "DradeZa.Annotations.AnnotationInk":
                            if (((AnnotationInk)pAnnotation).Highlight)
                                pAnnotType = AnnotationTypeEnu.Highlight;
                            else
                                pAnnotType = AnnotationTypeEnu.Ink;
                            break;
                        case "DradeZa.Annotations.AnnotationLine":
                            switch (((AnnotationLine)pAnnotation).LineType)
                            {
                                case AnnotationLine.LineTypeEnum.None:
                                default:
                                    pAnnotType = AnnotationTypeEnu.Line;
                                    break;
                                case AnnotationLine.LineTypeEnum.LineDimension:
                                    // A dimension line counts as MeasureLength only when IsMeasure
                                    // is set; otherwise it stays LineDimension, so the same class
                                    // can yield three different enum values.
                                    if (((AnnotationLine)pAnnotation).IsMeasure)
                                        pAnnotType = AnnotationTypeEnu.MeasureLength;
                                    else
                                        pAnnotType = AnnotationTypeEnu.LineDimension;
                                    break;
                                case AnnotationLine.LineTypeEnum.LineArrow:
                                    pAnnotType = AnnotationTypeEnu.LineArrow;
                                    break;
                            }
                            break;
                        case "DradeZa.Annotations.AnnotationMarkup":
                            pAnnotType = AnnotationTypeEnu.Markup;
                            break;
                        case "DradeZa.Annotations.AnnotationPolygon":
                            if (((AnnotationPolygon)pAnnotation).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud)
                                pAnnotType = AnnotationTypeEnu.Cloud;
                            else
                                pAnnotType = AnnotationTypeEnu.Polygon;
                            break;
                        case "DradeZa.Annotations.AnnotationPolyline":
                            pAnnotType = AnnotationTypeEnu.Polyline;
                            break;
                        case "DradeZa.Annotations.AnnotationMeasurePerimeter":
                            pAnnotType = AnnotationTypeEnu.MeasurePerimeter;
                            break;
                        case "DradeZa.Annotations.AnnotationMeasureAngle":
                            pAnnotType = AnnotationTypeEnu.MeasureAngle;
                            break;
                        case "DradeZa.Annotations.AnnotationMeasureRadius":
                            pAnnotType = AnnotationTypeEnu.MeasureRadius;
                            break;
                        case "DradeZa.Annotations.AnnotationPopup":
                            pAnnotType = AnnotationTypeEnu.Popup;
                            break;
                        case "DradeZa.Annotations.AnnotationSquare":
                            pAnnotType = AnnotationTypeEnu.Square;
                            break;
                        case "DradeZa.Annotations.AnnotationText":
                            pAnnotType = AnnotationTypeEnu.Text;
                            break;
                        case "DradeZa.Annotations.AnnotationBBImage":
                            pAnnotType = AnnotationTypeEnu.BBImage;
                            break;
                        case "DradeZa.Annotations.AnnotationMeasureArea":
                            switch (((AnnotationMeasureArea)pAnnotation).MeasureIntent)
                            {
                                case PolygonMeasureIntentEnum.MeasureArea:
                                default:
                                    pAnnotType = AnnotationTypeEnu.MeasureArea;
                                    break;
                                case PolygonMeasureIntentEnum.MeasureVolume:
                                    pAnnotType = AnnotationTypeEnu.MeasureVolume;
                                    break;
                            }
                            break;
                        case "DradeZa.Annotations.AnnotationMeasureCount":
                            pAnnotType = AnnotationTypeEnu.MeasureCount;
                            break;
                        case "DradeZa.Annotations.AnnotationFileAttachment":
                            pAnnotType = AnnotationTypeEnu.FileAttachment;
                            break;
                        case "DradeZa.Annotations.AnnotationRedact":
                            pAnnotType = AnnotationTypeEnu.Redact;
                            break;
                        case "DradeZa.Annotations.AnnotationBRXStamp":
                            if (((AnnotationBRXStamp)pAnnotation).Snapshot)
                                pAnnotType = AnnotationTypeEnu.SnapShot;
                            else
                                pAnnotType = AnnotationTypeEnu.Stamp;
                            break;
                        case "DradeZa.Annotations.AnnotationHighlight":
                            pAnnotType = AnnotationTypeEnu.TextHighlight;
                            break;
                        case "DradeZa.Annotations.AnnotationUnderline":
                            if (((AnnotationUnderline)pAnnotation).Mode == AnnotationUnderline.TextAnnotMode.UNDERLINED)
                                pAnnotType = AnnotationTypeEnu.Underline;
                            else
                                pAnnotType = AnnotationTypeEnu.Squiggly;
                            break;
                        case "DradeZa.Annotations.AnnotationStrikeOut":
                            pAnnotType = AnnotationTypeEnu.StrikeOut;
                            break;
                        case "DradeZa.Annotations.AnnotationCaret":
                            pAnnotType = AnnotationTypeEnu.TextInsert;
                            break;
                        // An unknown type name leaves pAnnotType at its initial Markup value.
                        default:
                            break;
                    }
                }
                
            }
            catch (Exception ex)
            {
                // The error is only reported; control still reaches the return true below, so a
                // caller cannot tell a failure from a Markup result.
                PDFUtil.Report.Err(ex);
            }
            return true;
        }

        /// <summary>
        /// Mirrors the classification in TryGetType but returns the bitmap for the chosen enum
        /// value, and returns null for null input, for an unmatched type name and after a reported
        /// exception.
        /// </summary>
        public static Bitmap GetImage(Annotation pAnnotation, Boolean pDark, Boolean pIgnoreGroup = false)
        {
            try
            {
                if (pAnnotation == null) return null;

                // With pIgnoreGroup set, a grouped parent is shown with the icon of its own
                // concrete type instead of the group icon.
                if (pAnnotation.IsGroupedParent && !pIgnoreGroup)
                {
                    if(pAnnotation is AnnotationCaret)
                        return GetImage(AnnotationTypeEnu.Caret, pDark);
                    else if(pAnnotation is AnnotationMeasureCount)
                        return GetImage(AnnotationTypeEnu.MeasureCount, pDark);
                    else {
                        // bog is filled lazily on first use and then shared by every later
                        // grouped-parent call; pDark plays no part in this branch.
                        if (bog == null)
                            bog = Resources.markups_group;
                        return bog;
                    }
                }

                // Each case returns directly, so no break statements are needed; the nested
                // switches also return in every branch, including their default cases.
                switch (pAnnotation.GetType().ToString())
                {
                    case "DradeZa.Annotations.AnnotationCircle":
                        return GetImage(AnnotationTypeEnu.Circle, pDark);
                    case "DradeZa.Annotations.AnnotationMeasureDiameter":
                        return GetImage(AnnotationTypeEnu.MeasureDiameter, pDark);
                    case "DradeZa.Annotations.AnnotationArc":
                        return GetImage(AnnotationTypeEnu.Arc, pDark);
                    case "DradeZa.Annotations.AnnotationFreeText":
                        switch (((AnnotationFreeText)pAnnotation).FreeTextType)
                        {
                            case AnnotationFreeText.FreeTextTypeEnu.None:
                            default:
                                return GetImage(AnnotationTypeEnu.FreeText, pDark);
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
                                return GetImage(AnnotationTypeEnu.Callout, pDark);
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter:
                                return GetImage(AnnotationTypeEnu.Typewriter, pDark);
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag:
                                return GetImage(AnnotationTypeEnu.Flag, pDark);
                        }
                    case "DradeZa.Annotations.AnnotationHyperlink":
                        return GetImage(AnnotationTypeEnu.Link, pDark);
                    case "DradeZa.Annotations.AnnotationInk":
                        if (((AnnotationInk)pAnnotation).Highlight)
                            return GetImage(AnnotationTypeEnu.Highlight, pDark);
                        return GetImage(AnnotationTypeEnu.Ink, pDark);
                    case "DradeZa.Annotations.AnnotationLine":
                        switch (((AnnotationLine)pAnnotation).LineType)
                        {
                            case AnnotationLine.LineTypeEnum.None:
                            default:
                                return GetImage(AnnotationTypeEnu.Line, pDark);
                            case AnnotationLine.LineTypeEnum.LineDimension:
                                if (((AnnotationLine)pAnnotation).IsMeasure)
                                    return GetImage(AnnotationTypeEnu.MeasureLength, pDark);
                                return GetImage(AnnotationTypeEnu.LineDimension, pDark);

                            case AnnotationLine.LineTypeEnum.LineArrow:
                                return GetImage(AnnotationTypeEnu.LineArrow, pDark);
                        }
                    case "DradeZa.Annotations.AnnotationMarkup":
                        return GetImage(AnnotationTypeEnu.Markup, pDark);
                    case "DradeZa.Annotations.AnnotationPolygon":
                        if (((AnnotationPolygon)pAnnotation).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud)
                            return GetImage(AnnotationTypeEnu.Cloud, pDark);
                        return GetImage(AnnotationTypeEnu.Polygon, pDark);
                    case "DradeZa.Annotations.AnnotationPolyline":
                        return GetImage(AnnotationTypeEnu.Polyline, pDark);
                    case "DradeZa.Annotations.AnnotationMeasurePerimeter":
                        return GetImage(AnnotationTypeEnu.MeasurePerimeter, pDark);
                    case "DradeZa.Annotations.AnnotationMeasureAngle":
                        return GetImage(AnnotationTypeEnu.MeasureAngle, pDark);
                    case "DradeZa.Annotations.AnnotationMeasureRadius":
                        return GetImage(AnnotationTypeEnu.MeasureRadius, pDark);
                    case "DradeZa.Annotations.AnnotationPopup":
                        return GetImage(AnnotationTypeEnu.Popup, pDark);
                    case "DradeZa.Annotations.AnnotationSquare":
                        return GetImage(AnnotationTypeEnu.Square, pDark);
                    case "DradeZa.Annotations.AnnotationText":
                        return GetImage(AnnotationTypeEnu.Text, pDark);
                    case "DradeZa.Annotations.AnnotationBBImage":
                        return GetImage(AnnotationTypeEnu.BBImage, pDark);
                    case "DradeZa.Annotations.AnnotationMeasureArea":
                        switch (((AnnotationMeasureArea)pAnnotation).MeasureIntent)
                        {
                            case PolygonMeasureIntentEnum.MeasureArea:
                            default:
                                return GetImage(AnnotationTypeEnu.MeasureArea, pDark);
                            case PolygonMeasureIntentEnum.MeasureVolume:
                                return GetImage(AnnotationTypeEnu.MeasureVolume, pDark);
                        }
                    case "DradeZa.Annotations.AnnotationMeasureCount":
                        return GetImage(AnnotationTypeEnu.MeasureCount, pDark);
                    case "DradeZa.Annotations.AnnotationFileAttachment":
                        return GetImage(AnnotationTypeEnu.FileAttachment, pDark);
                    case "DradeZa.Annotations.AnnotationRedact":
                        return GetImage(AnnotationTypeEnu.Redact, pDark);
                    case "DradeZa.Annotations.AnnotationBRXStamp":
                        var oStamp = (AnnotationBRXStamp)pAnnotation;
                        if (oStamp.Snapshot)
                            return GetImage(AnnotationTypeEnu.SnapShot, pDark);
                        return GetImage(AnnotationTypeEnu.Stamp, pDark);
                        
                    case "DradeZa.Annotations.AnnotationHighlight":
                        return GetImage(AnnotationTypeEnu.TextHighlight, pDark);
                    case "DradeZa.Annotations.AnnotationUnderline":
                        var oTextAnnot = (AnnotationUnderline)pAnnotation;
                        if (oTextAnnot.Mode == AnnotationUnderline.TextAnnotMode.UNDERLINED)
                            return GetImage(AnnotationTypeEnu.Underline, pDark);
                        return GetImage(AnnotationTypeEnu.Squiggly, pDark);
                    case "DradeZa.Annotations.AnnotationStrikeOut":
                        return GetImage(AnnotationTypeEnu.StrikeOut, pDark);
                    case "DradeZa.Annotations.AnnotationCaret":
                        return GetImage(AnnotationTypeEnu.TextInsert, pDark);

                    // Exact-name matching means subclasses of the listed types end here and get
                    // null rather than a parent type's icon.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            // Reached for unmatched type names and after an exception has been reported.
            return null;
        }
        /// <summary>
        /// Uses the global ColorUtil.USE_ALTERNATE_ICONS setting as the dark flag, so icons follow
        /// the application-wide choice.
        /// </summary>
        public static Bitmap GetImage(AnnotationTypeEnu pAnnType)
        {
            return GetImage(pAnnType, ColorUtil.USE_ALTERNATE_ICONS);
        }
        /// <summary>
        /// Looks up the bitmap for an enum value in the bof cache, loading it from Resources and
        /// storing it on the first request.
        /// </summary>
        public static Bitmap GetImage(AnnotationTypeEnu pAnnType, Boolean pDark)
        {
            short key = (short)pAnnType;
            int color = pDark ? 1 << 16 : 0;
            // The dark flag is added as bit 16, above the range of the short key, so light and
            // dark entries for the same type never collide: for a type whose value is 5, the light
            // key is 5 and the dark key is 65541.
            int keysum = key + color;

            Bitmap img;
            // A cache hit skips the resource load entirely, so each key's Resources property is
            // read at most once, unless the key is requested concurrently before it has been
            // stored.
            if (bof.TryGetValue(keysum, out img))
                return img;

            // The choice of resource here depends only on pAnnType; pDark changes the cache key
            // but not the bitmap, so both keys of a type end up holding the same image.
            switch (pAnnType)
            {
                case AnnotationTypeEnu.Line:
                    img = Resources.line;
                    break;
                case AnnotationTypeEnu.LineDimension:
                    img = Resources.leaderline;
                    break;
                case AnnotationTypeEnu.LineArrow:
                    img = Resources.line_arrow;
                    break;
                case AnnotationTypeEnu.Square:
                    img = Resources.rectangle;
                    break;
                case AnnotationTypeEnu.Circle:
                    img = Resources.ellipse;
                    break;
                case AnnotationTypeEnu.MeasureDiameter:
                    img = Resources.measure_diameter;
                    break;
                case AnnotationTypeEnu.MeasureCount:
                    img = Resources.measure_counter;
                    break;
                case AnnotationTypeEnu.Arc:
                    img = Resources.arc;
                    break;
                case AnnotationTypeEnu.Polyline:
                    img = Resources.polyline;
                    break;
                case AnnotationTypeEnu.MeasurePerimeter:
                    img = Resources.measure_perimeter;
                    break;
                case AnnotationTypeEnu.MeasureAngle:
                    img = Resources.measure_angle;
                    break;
                case AnnotationTypeEnu.MeasureRadius:
                    img = Resources.measure_radius;
                    break;
                case AnnotationTypeEnu.Polygon:
                    img = Resources.polygon;
                    break;
                case AnnotationTypeEnu.Cloud:
                    img = Resources.cloud;
                    break;
                case AnnotationTypeEnu.Ink:
                    img = Resources.pen;
                    break;
                case AnnotationTypeEnu.FreeText:
                    img = Resources.text;
                    break;
                case AnnotationTypeEnu.Typewriter:
                    img = Resources.typewriter;
                    break;
                case AnnotationTypeEnu.Callout:
                    img = Resources.callout;
                    break;
                case AnnotationTypeEnu.Flag:
                    img = Resources.flag;
                    break;
                case AnnotationTypeEnu.Link:
                    img = Resources.hyperlink;
                    break;
                case AnnotationTypeEnu.Text:
                    img = Resources.postit;
                    break;
                case AnnotationTypeEnu.BBImage:
                    img = Resources.image;
                    break;
                case AnnotationTypeEnu.Camera:
                    img = Resources.take_picture;
                    break;
                case AnnotationTypeEnu.MeasureArea:
                    img = Resources.measure_area;
                    break;
                case AnnotationTypeEnu.MeasureVolume:
                    img = Resources.measure_volume;
                    break;
                case AnnotationTypeEnu.MeasureLength:
                    img = Resources.measure_length;
                    break;
                case AnnotationTypeEnu.FileAttachment:
                    img = Resources.file_attachment;
                    break;
                case AnnotationTypeEnu.Redact:
                    img = Resources.redaction;
                    break;
                case AnnotationTypeEnu.SnapShot:
                    img = Resources.snapshot_markup;
                    break;
                case AnnotationTypeEnu.Stamp:
                    img = Resources.stamp;
                    break;
                case AnnotationTypeEnu.Highlight:
                    img = Resources.highlighter;
                    break;
                case AnnotationTypeEnu.TextHighlight:
                    img = Resources.text_highlight;
                    break;
                case AnnotationTypeEnu.Underline:
                    img = Resources.text_underline;
                    break;
                case AnnotationTypeEnu.Squiggly:
                    img = Resources.text_squigly;
                    break;
                case AnnotationTypeEnu.StrikeOut:
                    img = Resources.text_strikeout;
                    break;
                case AnnotationTypeEnu.TextInsert:
                    img = Resources.text_insert;
                    break;
                case AnnotationTypeEnu.Caret:
                    img = Resources.text_replace;
                    break;
                // Popup shares the postit image with Text.
                case AnnotationTypeEnu.Popup:
                    img = Resources.postit;
                    break;
                // Values with no case of their own, Markup among them, get the group icon.
                default:
                    img = Resources.markups_group;
                    break;
            }

            // The indexer assignment also overwrites an entry if one was stored for the same key
            // in the meantime.
            bof[keysum] = img;
            return img;
        }

        /// <summary>
		/// Creates the Annot object from PDF data
		/// </summary>
		/// <param name="pDoc">Document that will own this annotation</param>
		/// <param name="pDict">Dictionary containing PDF data that will represent the annotation</param>
		internal Annotation(Document pDoc, Page pParent, PDFDictionary pDict) : base(pDoc, pParent, pDict)	//calls DocObject constructor
		{
            // Used for annotations read from an existing PDF dictionary: fields are reset,
            // defaults are set, and then Init and ParseData run in that order so the parsed
            // entries override the defaults set above.
            bok = AnnotationInternalFlags.None;
            Editable = true;
            boh = null;
            // Starts at zero here, unlike the blank-annotation constructor, which starts at one.
            m_iUpdateSectionCount = 0;
            // Called with true here and with false in the blank constructor.
            LoadDirectPointerValues(true);

			m_oPage = pParent;
			boj = null;
            m_oGlobalResIDTable = new Dictionary<String, String>();

			//set defaults
			m_fBorderWidth = 1;
			m_fBorderPatternScaled = null;
			m_fBorderPatternUnscaled = null;
			m_eBorderStyle = BorderStyleEnu.Solid;
			m_eDashStyle = DashStyleEnu.None;
			m_eBorderMode = BorderModeEnu.None;
			m_eAnnotationState = AnnotationStateEnu.Normal;
			m_oColor = Color.Black;
			m_iFlags = 0;

            bom = null;
            bol = ActivationStateEnu.None;
            // Transaction recording is switched off while the annotation is being built from
            // existing data; the blank constructor does not make this call.
            SetTransactionEnabled(false);
			boi = null;

            bon = null;

            // Init is virtual and runs from the base constructor, so an override executes before
            // the derived class's constructor body and must not rely on fields that body assigns.
            Init();

			// Parses the entries of the dictionary passed in; this constructor always parses,
			// while the blank variant makes it optional.
			ParseData(true, true);
            
		}

		/// <summary>
		/// Builds a blank annotation and parses it immediately, by forwarding pParse as true.
		/// </summary>
		internal Annotation(Document pDoc, Page pParent) : this(pDoc, pParent, true)
		{}

        /// <summary>
        /// Builds an annotation over a new, empty dictionary: defaults are set, CreateDefault fills
        /// in the initial data, and then Init runs; ParseData runs only when pParse is true.
        /// </summary>
        internal Annotation(Document pDoc, Page pParent, bool pParse) : base(pDoc, pParent, new PDFDictionary())	//calls DocObject constructor
        {
            bok = AnnotationInternalFlags.None;
            Editable = true;
            boh = null;
            // The blank variant starts with an update-section count of one, where the parsing
            // constructor starts at zero.
            m_iUpdateSectionCount = 1;
            LoadDirectPointerValues(false);

            m_oPage = pParent;
            // The rectangle is cleared explicitly here, and the border width below is 0 rather
            // than the parsing constructor's 1; the dash style is not reset in this constructor.
            m_rRectBox = RectangleF.Empty;
            boj = null;
            m_oGlobalResIDTable = new Dictionary<String, String>();

            //set defaults
            m_fBorderWidth = 0;
            m_fBorderPatternScaled = null;
            m_fBorderPatternUnscaled = null;
            m_eBorderStyle = BorderStyleEnu.Solid;
            m_eBorderMode = BorderModeEnu.None;
            m_eAnnotationState = AnnotationStateEnu.Normal;
            m_oColor = Color.Black;
            m_iFlags = 0;

            bom = null;
            bol = ActivationStateEnu.None;
            boi = null;

            // CreateDefault runs before Init, so an Init override already sees the default data.
            CreateDefault();
            bon = null;
            Init();

            // When pParse is false, ParseData is left to the caller, presumably after further
            // set-up.
            if (pParse == true)
            {
                ParseData(true, true);
            }
        }

		/// <summary>
		/// Empty hook for derived classes, called from both constructors after the defaults are
		/// set.
		/// </summary>
		protected virtual void Init()
		{}
        /// <summary>
        /// Every annotation type that does not override this uses the generic markup label.
        /// </summary>
        public virtual String DisplayText { get { return Resources.MsgMarkup; } } 

        #region Get SetData
		/// <summary>
		/// Gets the PDF data in unencoded ASCII format.
		/// </summary>
		/// <returns></returns>
        public String GetData()
        {
            // The table is cleared first because action copying and CopyOverEntryIfExistsWithRes
            // add entries to it during serialization; every public overload does this so stale IDs
            // from an earlier call are never carried over.
            m_oGlobalResIDTable.Clear();
            return GetData(new PDFDictionary(), GetDataFlgs.IncludeDrawingData | GetDataFlgs.IncludeCustomData);
        }
        public String GetData(GetDataFlgs pGetDataFlgs)
        {
            m_oGlobalResIDTable.Clear();
            return GetData(new PDFDictionary(), pGetDataFlgs);
        }
        /// <summary>
        /// Custom data is always included in this overload; only the drawing data is optional.
        /// </summary>
        public String GetData(Boolean pIncludeDrawingData)
        {
            m_oGlobalResIDTable.Clear();
            GetDataFlgs flags = GetDataFlgs.None;
            if (pIncludeDrawingData == true)
                flags = flags | GetDataFlgs.IncludeDrawingData;
            // For example, passing false gives IncludeCustomData alone, so Rect and the contents
            // entry are left out.
            return GetData(new PDFDictionary(), flags | GetDataFlgs.IncludeCustomData);
        }
        public String GetData(Boolean pIncludeDrawingData, Boolean pIncludeCustomData)
        {
            m_oGlobalResIDTable.Clear();
            GetDataFlgs flags = GetDataFlgs.None;
            if (pIncludeDrawingData == true)
                flags = flags | GetDataFlgs.IncludeDrawingData;
            if (pIncludeCustomData == true)
                flags = flags | GetDataFlgs.IncludeCustomData;
            return GetData(new PDFDictionary(), flags);
        }
        public String GetDataForExport()
        {
            m_oGlobalResIDTable.Clear();
            return GetData(new PDFDictionary(), GetDataFlgs.IncludeDrawingData | GetDataFlgs.ForExport | GetDataFlgs.IncludeCustomData);
        }

		/// <summary>
		/// Copies a fixed set of entries into pDict according to the flags and returns the
		/// dictionary as PDF text; derived classes can override it and add their own entries to the
		/// same dictionary before or after calling this.
		/// </summary>
		internal virtual String GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
            // The custom column data is copied only when IncludeCustomData is set.
            if ((pGetDataFlgs & GetDataFlgs.IncludeCustomData) == GetDataFlgs.IncludeCustomData)
            {
                CopyOverEntryIfExists(pDict, "BSIColumnData");
            }
            // The name entry is copied only for export, so copies made within a document do not
            // carry the original's name.
            if ((pGetDataFlgs & GetDataFlgs.ForExport) == GetDataFlgs.ForExport)
            {
                CopyOverEntryIfExists(pDict, "NM");
            }
			CopyOverEntryIfExists(pDict, "Subtype");

            // Since CompositeMarkups don't have a Rect (because their children
            // don't have their own), we omit these if we're copying the 
            // composite, not the individual child markup.
			if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
			{
				CopyOverEntryIfExists(pDict, "Rect");
                // On export the copied rectangle is replaced with one converted by the
                // annotation's UserUnit, so the exported Rect is no longer the stored array
                // itself.
                if(pGetDataFlgs.HasFlag(GetDataFlgs.ForExport))
                {
                    var arry = pDict["Rect"] as PDFArray;
                    var r = new PDFRectangle(arry);
                    r.ConvertToUserUnit(UserUnit);
                    pDict["Rect"] = r.PDFArray;
                }
				CopyOverEntryIfExists(pDict, KEY_CONTENTS);
			}

			// The flags entry is copied whatever flags are passed.
			CopyOverEntryIfExists(pDict, "F");

			//if we're copying the annot OR if we're copying the composite, not the child, we don't want to copy over the context menu
			if ((pGetDataFlgs & GetDataFlgs.GetDefaults) != GetDataFlgs.GetDefaults)
			{
				//Copy over Action Trigger
				PDFObject oTrigger = m_oDoc.CheckPDFObject(m_oEntries["A"]);
				// The action is rebuilt through AAction and copied with CopyPDFObject, which is
				// given the global resource-ID table, rather than referenced directly; when the
				// action cannot be created or copied, no A entry is written.
				if (oTrigger != null)
				{
					AAction oActions = AAction.CreateFromPDFObject(m_oDoc, oTrigger);
					if (oActions != null)
					{
						PDFDictionary oTrig = oActions.CopyPDFObject(m_oGlobalResIDTable ,"A");
						if (oTrig != null)
							pDict["A"] = oTrig;
					}
				}
			}

			CopyOverEntryIfExists(pDict, "C");

			// The BS border style takes priority, and the Border array is copied only when no BS
			// entry was found.
			if (CopyOverEntryIfExists(pDict, KEY_BS) == false)
				CopyOverEntryIfExists(pDict, KEY_BORDER);

			CopyOverEntryIfExists(pDict, KEY_BORDER_EFFECT);

			// Layer information is skipped both for defaults and for summaries.
			if ((pGetDataFlgs & GetDataFlgs.GetDefaults) != GetDataFlgs.GetDefaults && (pGetDataFlgs & GetDataFlgs.ForSummary) != GetDataFlgs.ForSummary)
			{
                PDFXRefPtr oOCG = m_oEntries["OC"] as PDFXRefPtr;
				// Runs only when OC is an indirect reference and the user preference to keep layer
				// info on copy is set.
				if (oOCG != null && PreferenceKeg.MarkupRetainLayerInfoOnCopy)
				{
                    var oGroup = m_oDoc.DocCatalog.Resolve(oOCG as PDFXRefPtr) as OCGroup;

					if (oGroup != null)
					{
						// The layer reference is replaced by the group's name as an encoded text
						// string, so the copy refers to the layer by name instead of by an object
						// reference from this document.
						var oOCGName = new PDFTextString(oGroup.Name);
						pDict["OC"] = oOCGName.Encode();

						// A hidden layer is switched on as a side effect of copying, so the copied
						// markup is visible.
						if (!oGroup.On)
						{
							oGroup.SetOn(true);
							// The refresh is queued with BeginInvoke on the parent control, so it
							// runs later on that control's thread instead of inside this
							// serialization call.
							if (Redline.Core != null)
								Redline.Core.ParentControl.BeginInvoke(new Action<Document>(Redline.Core.RefreshDocumentAndTabs), m_oDoc);
						}
					}
				}
			}

            // Only share markup status if exporting (for copy forms), not if we're copying markups around
            if ((pGetDataFlgs & GetDataFlgs.ForExport) == GetDataFlgs.ForExport)
            {
                // The M entry is written only for export.
                CopyOverEntryIfExists(pDict, "M");
            }
			
            // The result is the dictionary built up by this method and any overrides, rendered as
            // text.
            String r =  pDict.ToPDFString();
			return r;
		}

		/// <summary>
        /// Adds the entry from pObject to pDict at pKey if pObject != null
        /// </summary>
        /// <param name="pDict"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        internal Boolean CopyOverEntryIfExists(PDFDictionary pDict, String pKey)
        {
            // The stored value is passed through CheckPDFObject before copying; a null result
            // means nothing is written and false is returned, which callers such as the
            // BS-or-Border step rely on to choose a fallback.
            PDFObject obj = m_oDoc.CheckPDFObject(m_oEntries[pKey]);
            if (obj != null)
            {
                pDict[pKey] = obj;
                return true;
            }
            return false;
        }

		/// <summary>
		/// Adds the entry from pObject to pDict at pKey if pObject != null, includes global resources
		/// </summary>
		/// <param name="pDict"></param>
		/// <param name="pKey"></param>
		/// <returns></returns>
		internal Boolean CopyOverEntryIfExistsWithRes(PDFDictionary pDict, String pKey)
		{
            // Unlike CopyOverEntryIfExists, this checks for the key with ContainsKey and then
            // copies the value through GetDanglingObjects from the global resources, so any
            // objects it refers to come along with the copy.
            try
            {
                if (m_oEntries.ContainsKey(pKey))
                {
                    //pull out dangling objects for copy

                    var oLocalResIDSet = m_oDoc.Documents.GlobalPDFRes.GetDanglingObjects(m_oDoc, m_oEntries[pKey], out PDFObject NewO);

                    // Each local resource ID is stored under the key with an index appended, so
                    // for a key "Foo" returning two IDs the table gets "Foo0" and "Foo1"; a later
                    // call with the same key overwrites those entries.
                    int i = 0;
                    foreach (String strLocalResId in oLocalResIDSet)
                    {
                        m_oGlobalResIDTable[pKey + i] = strLocalResId;
                        i++;
                    }
                    // The copy returned by GetDanglingObjects is stored, not the original entry.
                    pDict[pKey] = NewO;
                    return true;
                }
            }
            catch(Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

			// Reached when the key is absent or an exception was reported.
			return false;
		}

        /// <summary>
        /// Adds the entry from pObject to pDict at pKey if pObject != null, includes global resources
        /// </summary>
        /// <param name="pDict"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        internal Boolean CopyOverEntryIfExistsWithRes(PDFDictionary pDict, PDFObject pDO, String pKey)
        {
            // Works on the object passed as pDO rather than this annotation's own entry, and uses
            // CopyDanglingObjects; with no try block, exceptions pass to the caller.
            var oLocalResIDSet = m_oDoc.Documents.GlobalPDFRes.CopyDanglingObjects(m_oDoc, pDO, out PDFObject NewO);

            int i = 0;
            foreach (String strLocalResId in oLocalResIDSet)
            {
                m_oGlobalResIDTable[pKey + i] = strLocalResId;
                i++;
            }
            pDict[pKey] = NewO;
            // Always returns true, since no check is made before the copy is stored.
            return true;
        }

        /// <summary>
        /// Using the GetData format, will parse data and set it for this annotation.
        /// </summary>
        /// <param name="pData"></param>
		public void SetData(String pData, Boolean pCommit, Boolean pApplyUserUnit)
        {
            // The text is parsed back into a dictionary, using the same format that GetData
            // produces, and stored through SetData.
            SetData(PDFObject.ParseData(pData) as PDFDictionary);
            // The first ParseData argument is true unless the change is being committed and the
            // data carries no appearance stream: with pCommit true and DataIncludesAPStream false
            // it becomes false, and Rebuild then runs below.
            ParseData(!pCommit || DataIncludesAPStream, pApplyUserUnit);
            // Rebuild runs only after ParseData has applied the new entries, so it works from the
            // updated values.
            if(pCommit)
                Rebuild();
        }
        /// <summary>
        /// Derived types whose serialized data includes an appearance stream override this to true,
        /// which keeps the first ParseData argument true even when committing.
        /// </summary>
        public virtual Boolean DataIncludesAPStream { get { return false; } }

        /// <summary>
        /// Defaults to false in the base class; derived types override it to report that global
        /// resources are needed for their default data.
        /// </summary>
        public virtual Boolean GlobalResNeededForDefault { get { return false; } }
        #endregion


    }
}
