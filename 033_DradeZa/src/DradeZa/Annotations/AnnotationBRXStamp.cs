/*
 * Implements a stamp annotation whose appearance is rendered either from an external stamp file,
 * opened through StampWrapper, or from an existing form object such as a captured page region.
 * SetData and GetData move temporary keys (file path, scales, the embedded compressed file, border
 * marker and space data) between the annotation dictionary and the fields, and ParseData turns the
 * stored dictionary back into fields. RebuildData consumes those keys, renders the stamp file's
 * first page into a crop form object and calls SetContentData to place it with scale, rotation,
 * mirroring, fill and border. Editing members such as MoveControlPoint, MoveTo, MoveToBoundingBox
 * and the LayoutSize setter change the placement rectangle or the scale fields and end in Rebuild.
 * A linked Space annotation is created, reshaped or deleted along with the stamp, DrawNoApStream
 * paints a generic shape when only the stamp name is known, and the nested TSPDFChannel turns
 * drawing commands into content-builder operators.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.IO;

using Mirilix.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes.Functions;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Shading;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;
using DradeZa.Util;

using DradeZa.Fonts.Cache;
using DradeZa.Spaces;
using System.Linq;
using Mirilix.Framework.Redline.Core;
using Mirilix.Stamp;
using Mirilix.Utilities.Redline;
using Mirilix.Utilities.Stamp;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Stamp annotation whose fields mirror dictionary keys: Name, IC, IT, MirrorHorizontal,
    /// MirrorVertical, SpaceTitle, SpacePath and the Tmp* keys. ParseData reads them into fields,
    /// RebuildData writes them back or removes them, and CreateDefault and RebuildData both set
    /// Subtype to ANNOT_STAMP.
    /// </summary>
    public class AnnotationBRXStamp : AnnotationMarkup
    {
        public const string NAME = "DradeZa.Annotations.AnnotationBRXStamp";
        /// <summary>
        /// Resource name for extended graphics states. ParseData looks it up to read opacity and
        /// blend mode, RebuildData resets alpha through it and restores alpha on keys that start
        /// with it and contain an underscore, and TSPDFChannel uses it as the prefix for every
        /// ExtGState it generates.
        /// </summary>
        public const string BRX_EXTENDED_GRAPHICSSTATE_NAME = "BBXGS";

        public override AnnotationTypeEnu TYPE
        {
            get
            {
                return AnnotationTypeEnu.Stamp;
            }
        }

        #region Members

        /// <summary>
        /// Path of the stamp file to render. SetData clears it, RebuildData refills it from
        /// TmpBRXFile when that file still exists, and GetData embeds the file's bytes as
        /// TmpBRXStream whenever the path points to an existing file.
        /// </summary>
        private string m_sBRXFileName;
        private string m_sName;
        /// <summary>
        /// Set when BRXFileName changes, or when RebuildData takes its file from TmpBRXFile or
        /// TmpBRXStream. While set, RebuildData re-opens the stamp file even though an appearance
        /// already exists. It is cleared after that rendering pass.
        /// </summary>
        private bool m_bBRXChange;

        /// <summary>
        /// True once ParseData has run. ProcessReleaseResources clears it so the next
        /// ProcessLoadResources parses again.
        /// </summary>
        private bool m_bParsed;

        /// <summary>
        /// Ratio of laid-out size to the design size in m_rBBox, one per axis. LayoutSize
        /// multiplies m_rBBox by these ratios, and SetContentData multiplies the crop rectangle by
        /// them. ScaleGraphics sets a ratio to zero when the measured rectangle has zero width or
        /// height.
        /// </summary>
        private float m_fScaleX;
        private float m_fScaleY;

        /// <summary>
        /// Toggled only by Mirror. SetContentData turns each flag into a -1 scale about the pivot,
        /// and GetRotationDirectionPoints uses the pair to choose the corners the rotation handle
        /// sits between.
        /// </summary>
        private bool m_bMirrorHorizontal;
        private bool m_bMirrorVertical;

        /// <summary>
        /// True for a captured page region. It is written as IT = StampSnapshot and read back from
        /// IT in ParseData.
        /// </summary>
        private bool m_bSnapshot;

        /// <summary>
        /// Set by the Opacity setter so that the next RebuildData keeps the user's opacity instead
        /// of the stamp file's default. RebuildData clears it at the end of each pass.
        /// </summary>
        private bool m_bOpacityChanged;

        /// <summary>
        /// ParseData resets this to Normal and then takes it from an ExtGState when one is found. A
        /// rendered stamp file's default replaces it unless m_bBlendModeChanged is set.
        /// </summary>
        private BlendModeEnum m_eBlendMode;
        /// <summary>
        /// Set by the BlendMode setter. Besides guarding against the file default, RebuildData
        /// combines it with Normal to strip BM from the BBXGS state. It is cleared at the end of
        /// RebuildData.
        /// </summary>
        private bool m_bBlendModeChanged;

        /// <summary>
        /// Fill colour. Transparent means no fill: RebuildData then removes IC, and SetContentData
        /// draws no rectangle unless a border width is set.
        /// </summary>
        private Color m_clrInteriorColor;

        /// <summary>
        /// Unscaled design rectangle of the stamp content. Scales, control points and the rotation
        /// handle are all measured against it.
        /// </summary>
        private RectangleF m_rBBox;

        /// <summary>
        /// Title and outline of an associated Space. When both exist and no live linked Space is
        /// found, RebuildData creates one, then reshapes it through the stamp's matrix after each
        /// rebuild.
        /// </summary>
        private string m_sSpaceTitle;
        private List<PolyPointItem> m_lSpacePath;

        #endregion

        #region Constructors

        /// <summary>
        /// Loads from an existing dictionary. The fields are filled later by ParseData, not here.
        /// </summary>
        internal AnnotationBRXStamp(Document pDoc, Page pParent, PDFDictionary pDict) : base(pDoc, pParent, pDict)
        {
            m_bBRXChange = false;
        }

        /// <summary>
        /// Creates a new annotation with no parsed data. The BRX change flag starts false, so only
        /// a later BRXFileName assignment or missing drawing data triggers rendering.
        /// </summary>
        internal AnnotationBRXStamp(Document pDoc, Page pParent) : base(pDoc, pParent)
        {
            m_bBRXChange = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Parses only when nothing has parsed since the last release. Both arguments are true, so
        /// streams are built and UserUnit scaling is applied.
        /// </summary>
        internal override void ProcessLoadResources()
        {
            if (!m_bParsed)
            {
                // We should never need this to run because SetData always 
                // parses for us.
                this.ParseData(true, true);
            }
        }

        /// <summary>
        /// Clears m_bParsed before the base release so that a later ProcessLoadResources parses the
        /// data again.
        /// </summary>
        internal override void ProcessReleaseResources()
        {
            m_bParsed = false;

            base.ProcessReleaseResources();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stamps start with no border width, so a border is drawn only after a width is set.
        /// </summary>
        protected override float DefaultBorderWidth
        {
            get { return 0; }
        }

        /// <summary>
        /// Stamps report that FDF output includes appearance data.
        /// </summary>
        public override bool FDFIncludeAPData
        {
            get { return true; }
        }

        /// <summary>
        /// The setter raises the change flag only when the path differs, so assigning the same path
        /// again does not force RebuildData to re-open the file.
        /// </summary>
        public string BRXFileName
        {
            get
            {
                return m_sBRXFileName;
            }
            set
            {
                if (m_sBRXFileName != value)
                {
                    m_sBRXFileName = value;
                    m_bBRXChange = true;
                }
            }
        }

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        /// <summary>
        /// Exposes the base placement rectangle directly. ApplyStamp sets it before Rebuild.
        /// Setting it triggers no rebuild by itself.
        /// </summary>
        public RectangleF RectangleF
        {
            get
            {
                return m_rRectBox;
            }
            set
            {
                m_rRectBox = value;
            }
        }

        /// <summary>
        /// Read-only. It is assigned by SetPageAsStamp, ParseData and RebuildData.
        /// </summary>
        public RectangleF BBox
        {
            get { return m_rBBox; }
        }

        /// <summary>
        /// x scale of actual designed size verses scaled size of annotation's rectangle
        /// </summary>
        public float ScaleX
        {
            get 
            {
                return m_fScaleX; 
            }
            set
            {
                m_fScaleX = value; 
            }
        }

        /// <summary>
        /// y scale of actual designed size verses scaled size of annotation's rectangle
        /// </summary>
        public float ScaleY
        {
            get
            {
                return m_fScaleY;
            }
            set
            {
                m_fScaleY = value;
            }
        }

        /// <summary>
        /// Stored in m_clrInteriorColor instead of base storage. RebuildData writes it to IC only
        /// when it is not transparent.
        /// </summary>
        public override Color InteriorColor
        {
            get { return m_clrInteriorColor; }
            set { m_clrInteriorColor = value; }
        }

        /// <summary>
        /// Read-only. Only Mirror changes it, and Mirror toggles, so two calls with the same mode
        /// restore the previous state.
        /// </summary>
        public bool MirrorHorizontal
        {
            get { return m_bMirrorHorizontal; }
        }

        public bool MirrorVertical
        {
            get { return m_bMirrorVertical; }
        }

        /// <summary>
        /// Flips the flag for the given axis; any other mode changes nothing. No rebuild happens
        /// here, so the drawn appearance changes only when RebuildData next runs SetContentData.
        /// </summary>
        public override void Mirror(MirrorModeEnum pMode)
        {
            switch (pMode)
            {
                case MirrorModeEnum.Horizontal:
                    {
                        m_bMirrorHorizontal = !m_bMirrorHorizontal;
                        break;
                    }
                case MirrorModeEnum.Vertical:
                    {
                        m_bMirrorVertical = !m_bMirrorVertical;
                        break;
                    }
            }
        }

        public bool Snapshot
        {
            get
            {
                return m_bSnapshot;
            }
            set
            {
                m_bSnapshot = value;
            }
        }

        /// <summary>
        /// Marks the opacity as user-set so that RebuildData does not overwrite it with the stamp
        /// file's default opacity.
        /// </summary>
        public override float Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                base.Opacity = value;
                m_bOpacityChanged = true;
            }
        }

        /// <summary>
        /// Marks the blend mode as user-set so that RebuildData keeps it over the stamp file's
        /// default until the next rebuild finishes.
        /// </summary>
        public BlendModeEnum BlendMode
        {
            get { return m_eBlendMode; }
            set 
            { 
                m_eBlendMode = value;
                m_bBlendModeChanged = true;
            }
        }

        /// <summary>
        /// Bitwise combination of the property flags that the stamp supports.
        /// </summary>
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                return AnnotationPropertyEnu.Color |
                       AnnotationPropertyEnu.ColorFill |
                       AnnotationPropertyEnu.Opacity |
                       AnnotationPropertyEnu.LineWidth |
                       AnnotationPropertyEnu.LineStyle |
                       AnnotationPropertyEnu.LineEffect |
                       AnnotationPropertyEnu.Rotation |
                       AnnotationPropertyEnu.LayoutLocation |
                       AnnotationPropertyEnu.LayoutSize |
                       AnnotationPropertyEnu.Mirror;
            }
        }

        #region Stamp Storage

        /// <summary>
        /// Attempts to read the path currently stored in the pData stream.
        /// Returns by reference whether or not there is such a thing
        /// and what that path is.
        /// </summary>
        /// <param name="pPath">Path currently stored in pData</param>        
        /// <returns>Whether Path does exist. False when Path does not.</returns>
        public static bool TryGetStoredStampPath(string pData, out string pPath)
        {
            // pPath is assigned first, so every false return leaves it null. Null or empty data,
            // data that does not parse to a dictionary, and a dictionary without a string
            // TmpBRXFile all return false.
            pPath = null;
            if (string.IsNullOrEmpty(pData))
            {
                return false;
            }

            PDFDictionary oDict = PDFObject.ParseData(pData) as PDFDictionary;
            if (oDict == null)
            {
                return false;
            }

            // Only a PDFString qualifies. A TmpBRXFile of any other type returns false.
            PDFString tmpBRXFile = oDict["TmpBRXFile"] as PDFString;
            if (tmpBRXFile != null)
            {
                pPath = tmpBRXFile.Value;
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// This is for syncing stamp properties after opening
        /// with certain programs. This keeps TmpScale and TmpBorder
        /// added so that synced /BS tables can be respected. Note this keeps the border indicator
        /// so nothing else is needed. Also adds in space so it is synced.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            // Temporary keys are written for every call except exports, so exported data carries
            // no local path, scales, border marker, space data or embedded stamp file.
            if ((pGetDataFlgs & GetDataFlgs.ForExport) != GetDataFlgs.ForExport)
            {
                if (m_sBRXFileName != null)
                {
                    pDict["TmpBRXFile"] = new PDFString(m_sBRXFileName, PDFStringEncodeEnum.String);
                }

                // Zero means the scale is unset and it is not written. ParseData restores scales
                // only when both TmpScaleX and TmpScaleY are present; otherwise it measures them
                // again.
                if (m_fScaleX != 0)
                {
                    pDict["TmpScaleX"] = new PDFNumber(m_fScaleX);
                }

                if (m_fScaleY != 0)
                {
                    pDict["TmpScaleY"] = new PDFNumber(m_fScaleY);
                }
                // Written on every non-export call alongside the scales. SetData removes BS from
                // data that has TmpScaleX but lacks this marker.
                pDict["TmpBorderIndicator"] = new PDFBool(true);

                // Summary output skips space data. The path is written only together with a
                // non-empty title.
                if ((pGetDataFlgs & GetDataFlgs.ForSummary) != GetDataFlgs.ForSummary)
                {
                    if (!string.IsNullOrEmpty(m_sSpaceTitle))
                    {
                        pDict["SpaceTitle"] = new PDFTextString(m_sSpaceTitle).Encode();
                        if (m_lSpacePath != null && m_lSpacePath.Count > 0)
                        {
                            pDict["SpacePath"] = Space.PolyPointsToPDFArray(m_lSpacePath);                            
                        }
                    }
                }

                // File.Exists returns false for a null or missing path, so no stream is attempted
                // then. Otherwise the whole file is Flate-compressed into a new stream stored as
                // TmpBRXStream. RebuildData can write it back to a temporary file when no path is
                // available.
                if (File.Exists(m_sBRXFileName))
                {
                    // Add data needed to create APs when opening in certain programs
                    try
                    {
                        FileStream fileStream = new FileStream(m_sBRXFileName,
                                                               FileMode.Open,
                                                               FileAccess.Read,
                                                               FileShare.Read);
                        PDFStream stream = new PDFStream();
                        stream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                        stream.Compress(m_oDoc, fileStream);
                        fileStream.Close();

                        AddObject(pDict, stream, "TmpBRXStream");                        
                    }
                    catch (Exception e)
                    {
                        // A failure while reading or compressing is reported, and GetData goes on
                        // without TmpBRXStream.
                        PDFUtil.Report.Err(e);
                    }
                }
            }

            // With drawing data, the mirror flags are included. Otherwise rotation is written as
            // zero.
            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                AddObject(pDict, "MirrorHorizontal");
                AddObject(pDict, "MirrorVertical");
            }
            else
            {
                pDict[KEY_ROTATION] = new PDFNumber(0);
            }

            AddObject(pDict, "Name");
            AddObject(pDict, "IT");
            AddObject(pDict, "IC");

            // Compare calls for stamps without a file add APChecksum, taken from the normal
            // appearance's form stream, so stamps can be matched by appearance. Every non-compare
            // call removes AP from the output dictionary.
            if ((pGetDataFlgs & GetDataFlgs.ForCompare) == GetDataFlgs.ForCompare)
            {
                if (m_sBRXFileName == null)
                {
                    PDFContent content = GetPDFContent().GetNormalContent();
                    if (content != null)
                    {
                        FormObject formObj = content.DocObject as FormObject;
                        PDFStream streamObj = null;

                        if (formObj != null)
                        {
                            streamObj = formObj.GetAPStream();
                        }
                        if (streamObj != null)
                        {
                            string checksum = streamObj.GetStreamInfo().ComputeChecksum();
                            pDict["APChecksum"] = new PDFString(checksum, PDFStringEncodeEnum.String);
                        }
                    }
                }
            }
            else
            {
                RemoveObject(pDict, "AP");
            }

            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// This takes our synced /BS table properties and saved temp stamp properties. These
        /// are then compared in RebuildData to actual properties. If synced properties are
        /// out of date with actual properties, stamp is rebuilt.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            // Temporary keys are copied in first so that ParseData and RebuildData can read them
            // from m_oData.
            SetObject(pDict, "TmpBRXFile");
            SetObject(pDict, "TmpScaleX");
            SetObject(pDict, "TmpScaleY");
            SetObject(pDict, "SpaceTitle");
            SetObject(pDict, "SpacePath");

            // Data that carries TmpScaleX but no TmpBorderIndicator has its BS entry removed. Only
            // BS tables written together with the indicator by GetData are kept.
            if (pDict.ContainsKeyIndirectValue("TmpScaleX") &&
                !pDict.ContainsKeyIndirectValue("TmpBorderIndicator"))
            {
                pDict.Remove(KEY_BS);
            }

            // The embedded stamp file is handled by RemoveObjectNew instead of SetObject.
            RemoveObjectNew(pDict, "TmpBRXStream");
            
            // Clearing the path means the next RebuildData finds a stamp file only through
            // TmpBRXFile, when that file exists, or through TmpBRXStream.
            m_sBRXFileName = null;

            SetObject(pDict, "Name");
            SetObject(pDict, "IT");
            SetObject(pDict, "IC");
            SetObject(pDict, "MirrorHorizontal");
            SetObject(pDict, "MirrorVertical");

            // AP goes through RemoveObjectNew only when m_oData holds no embedded stamp file.
            if (!m_oData.ContainsKey("TmpBRXStream"))
            {
                RemoveObjectNew(pDict, "AP");
            }

            base.SetData(pDict);
        }

        public override bool DataIncludesAPStream
        {
            get { return true; }
        }

        public override bool GlobalResNeededForDefault
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Runs after base.CreateDefault, so the stamp Subtype is the final value.
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();
            m_oData["Subtype"] = new PDFName(ANNOT_STAMP);
        }

        /// <summary>
        /// Select region of this annotation that was clicked on
        /// </summary>
        /// <param name="pDocRotation">Document rotation</param>
        /// <param name="pScale">Document scale level</param>
        /// <param name="pBaseScale">scale multiplier to apply to let everything render at correct zoom level. Used when rendering pages in StuffIt mode</param>
        /// <returns>List of Points</returns>
        public override System.Drawing.Region GetSelectableRegion(int pDocRotation, float pScale, float pBaseScale)
        {
            // The region is built from the four corners of the appearance box mapped through the
            // AA matrix, so a rotated stamp is selected by its rotated outline.
            PointF[] points = PDFRectangle.RectangleFToPointFArray(m_rAPBBox);
            ThroughTheAAMatrix(points);
            GraphicsPath path = new GraphicsPath();
            // Joins consecutive corners, three segments for four points. CloseFigure then adds the
            // last edge back to the first corner.
            for (int i = 0; i < points.Length - 1; i++)
            {
                PointF pointA = points[i];
                PointF pointB = points[i + 1];
                path.AddLine(pointA, pointB);
            }
            path.CloseFigure();
            Region region = new Region(path);
            path.Dispose();
            return region;
        }

        public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
        {
            // Scale handles of a group are delegated to the base class. Every other handle resizes
            // this stamp alone.
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);
                return;
            }

            /* Identify which control point were dealing with and translate it and 
             * it's opposite control point to be in-line with the resized rect.
             * original rect   new rect
                   ._ _ _.      ._._._.
                   |     |      |     |                   
                   |     |  =>  ._.___| (cursor at upper left control point)
                   ._ _ _.      . ...
            * 
            **/

            Edit();

            ControlPointData cpData = ControlPointData;
            PointF ll = PointF.Empty, ur = PointF.Empty, ul = PointF.Empty, lr = PointF.Empty;

            // remove rotation in case of rotation
            PointF tempPoint = BackThroughTheAAMatrix(pPoint);

            // All four current corners are taken into the same frame as the cursor, so edges can
            // be aligned by copying single X or Y values.
            PointF cpLL = BackThroughTheAAMatrix(cpData.ControlPointLowerLeft.PointF);
            PointF cpUR = BackThroughTheAAMatrix(cpData.ControlPointUpperRight.PointF);
            PointF cpUL = BackThroughTheAAMatrix(cpData.ControlPointUpperLeft.PointF);
            PointF cpLR = BackThroughTheAAMatrix(cpData.ControlPointLowerRight.PointF);

            // For a corner handle, the dragged corner follows the cursor, each neighbour takes one
            // coordinate from it, and the opposite corner becomes the anchor. Example: dragging
            // lower-left to (-10,-5) with ul (0,50), lr (100,0) and ur (100,50) gives ul (-10,50)
            // and lr (100,-5), while ur stays.
            if (pControlPoint == cpData.ControlPointLowerLeft)
            {
                ll = tempPoint; // All transformation is in unrotated coords
                ul = new PointF(tempPoint.X, cpUL.Y);
                lr = new PointF(cpLR.X, tempPoint.Y);
                ur = cpUR;

                cpData.AnchorPoint = cpData.ControlPointUpperRight;
                // The handle itself stores the raw cursor position, not the back-mapped point.
                cpData.ControlPointLowerLeft.PointF = pPoint;
            }
            else if (pControlPoint == cpData.ControlPointLowerRight)
            {
                lr = tempPoint;
                ur = new PointF(tempPoint.X, cpUR.Y);
                ll = new PointF(cpLL.X, tempPoint.Y);
                ul = cpUL;

                cpData.AnchorPoint = cpData.ControlPointUpperLeft;
                cpData.ControlPointLowerRight.PointF = pPoint;
            }
            else if (pControlPoint == cpData.ControlPointUpperLeft)
            {
                ul = tempPoint;
                ll = new PointF(tempPoint.X, cpLL.Y);
                ur = new PointF(cpUR.X, tempPoint.Y);
                lr = cpLR;

                cpData.AnchorPoint = cpData.ControlPointLowerRight;
                cpData.ControlPointUpperLeft.PointF = pPoint;
            }
            else if (pControlPoint == cpData.ControlPointUpperRight)
            {
                ur = tempPoint;
                lr = new PointF(tempPoint.X, cpLR.Y);
                ul = new PointF(cpUL.X, tempPoint.Y);
                ll = cpLL;

                cpData.AnchorPoint = cpData.ControlPointLowerLeft;
                cpData.ControlPointUpperRight.PointF = pPoint;
            }
            else if (pControlPoint == cpData.ControlPointStretchLeft)
            {
                ll = new PointF(tempPoint.X, cpLL.Y);
                ul = new PointF(tempPoint.X, cpUL.Y);
                lr = cpLR;
                ur = cpUR;

                cpData.AnchorPoint = cpData.ControlPointUpperRight;
                cpData.ControlPointLowerLeft.PointF = ThroughTheAAMatrix(ll);
            }
            else if (pControlPoint == cpData.ControlPointStretchRight)
            {
                ll = cpLL;
                ul = cpUL;
                lr = new PointF(tempPoint.X, cpLR.Y);
                ur = new PointF(tempPoint.X, cpUR.Y);

                cpData.AnchorPoint = cpData.ControlPointUpperLeft;
                cpData.ControlPointLowerRight.PointF = ThroughTheAAMatrix(lr);
            }
            else if (pControlPoint == cpData.ControlPointStretchTop)
            {
                ll = cpLL;
                ul = new PointF(cpUL.X, tempPoint.Y);
                lr = cpLR;
                ur = new PointF(cpUR.X, tempPoint.Y);

                cpData.AnchorPoint = cpData.ControlPointLowerLeft;
                cpData.ControlPointUpperRight.PointF = ThroughTheAAMatrix(ur);
            }
            else if (pControlPoint == cpData.ControlPointStretchBottom)
            {
                ll = new PointF(cpLL.X, tempPoint.Y);
                ul = cpUL;
                lr = new PointF(cpLR.X, tempPoint.Y);
                ur = cpUR;

                cpData.AnchorPoint = cpData.ControlPointUpperLeft;
                cpData.ControlPointLowerRight.PointF = ThroughTheAAMatrix(lr);
            }

            // After we have basis points within m_fRotation
            PointF[] p = { ur, lr, ul, ll };
            ThroughTheAAMatrix(p); // We need this step to apply m_fRotation for getting rotation path center
            // As in ScaleGraphics, the points are rotated about the center of their bounds by
            // m_fRotation plus the page rotation and then measured.
            PointF pathCenter = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxPoints(p));

            Matrix m = new Matrix();
            m.RotateAt(m_fRotation + m_oPage.Rotate, pathCenter);
            GraphicUtil.TransformPoints(m, p); // transform basis to new shape
            m.Dispose();
            //final bounding box
            RectangleF ret = new RectangleF();
            ret = GraphicUtil.FindBoundingBoxPoints(p);

            // New scales are the measured size over the design box. Example: a measured 200x100
            // over an m_rBBox of 100x50 gives 2 and 2. Rebuild then redraws at that size.
            m_fScaleX = ret.Width / m_rBBox.Width;
            m_fScaleY = ret.Height / m_rBBox.Height;

            Rebuild();
        }

        public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
        {
            Edit();

            // First scale, then move to new location.

            PointF center = GraphicUtil.FindCenter(m_rRectBox);
            // The center is scaled relative to the group box origin and then offset. Example:
            // center X 150, group X 100, scale 2 and offset 10 give (50*2)+10+100 = 210.
            center = new PointF((center.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                                (center.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);


            // Width and height are kept. The group scale goes into m_fScaleX and m_fScaleY
            // instead, and the rebuild applies it around the new center.
            m_rRectBox = new RectangleF(center.X - m_rRectBox.Width / 2,
                                        center.Y - m_rRectBox.Height / 2,
                                        m_rRectBox.Width,
                                        m_rRectBox.Height);


            m_fScaleX *= pScaleX;
            m_fScaleY *= pScaleY;

            Rebuild();
        }

        public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            Edit();

            // Differences from the current top-left corner to the target; subtracting them places
            // the rectangle's X,Y at pPoint. Example: a box at (100,200) moved to (40,50) gives
            // differences (60,150) and a new origin of (40,50).
            float xDiff = m_rRectBox.X - pPoint.X;
            float yDiff = m_rRectBox.Y - pPoint.Y;

            // The group center moves by the same offset, but only for a grouped parent that is
            // asked to move it.
            if (pMoveGroupCenter && IsGroupedParent)
            {
                m_pGroupCenter = new PointF(m_pGroupCenter.X - xDiff, m_pGroupCenter.Y - yDiff);
            }

            m_rRectBox = new RectangleF(m_rRectBox.X - xDiff,
                                        m_rRectBox.Y - yDiff,
                                        m_rRectBox.Width,
                                        m_rRectBox.Height);
            Rebuild();
        }

        public override void PositionNormalized(PointF pPoint, bool pMultiSelect)
        {
            MoveToAdjustRotation(pPoint);           
        }

        /// <summary>
        /// On pages turned 90 or 270 degrees the rectangle's width and height are swapped before a
        /// rebuild, so 100x40 becomes 40x100. Any other remainder, including the negative ones C#
        /// gives for negative rotations, leaves it unchanged.
        /// </summary>
        public override void PreRebuildNormalize()
        {
            switch (this.Page.Rotate % 360)
            {
                case 90:
                case 270:
                    float swap = m_rRectBox.Width;
                    m_rRectBox.Width = m_rRectBox.Height;
                    m_rRectBox.Height = swap;
                    break;
            }
        }

        public override void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            // An original rotation of 90 or 270 gives a remainder of 90 here, so width and height
            // are swapped; 0 and 180 leave them unchanged.
            if ((pOriginalRotation % 180) == 90)
            {
                // We need this step to take into account that AdjustScaling
                // never uses the rotation to decide if it should scale positive
                // as PositionNormalized does above.
                float swap = m_rRectBox.Width;
                m_rRectBox.Width = m_rRectBox.Height;
                m_rRectBox.Height = swap;
            }

            // Moving to PointF.Empty puts the rectangle's corner at the origin and moves a grouped
            // parent's center with it. MoveTo also calls Edit and Rebuild.
            MoveTo(PointF.Empty, pMultiSelect, true);
        }

        public override SizeF LayoutSize
        {
            get
            {
                // The displayed size is the design box times the scales. Example: 100x50 at scales
                // 1.5 and 2 reports 150x100.
                return new SizeF(m_rBBox.Width * m_fScaleX, m_rBBox.Height * m_fScaleY); 
            }
            set
            {
                // The setter resizes by dragging the control point opposite the default anchor, so
                // the anchor corner stays fixed.
                ControlPoint anchorControl = ControlPointDefaultAnchor;
                ControlPoint opposite = GetOppositeControlPoint(anchorControl);

                PointF anchor = BackThroughTheAAMatrix(anchorControl.PointF);
                PointF oppPoint = BackThroughTheAAMatrix(opposite.PointF);

                // The current size is taken in the back-mapped frame from the two opposite points.
                float currWidth = Math.Abs(anchor.X - oppPoint.X);
                float currHeight = Math.Abs(anchor.Y - oppPoint.Y);

                // Ratio of requested to current layout size on each axis. Example: design width
                // 100 at scale 1.5 (layout 150) with a request of 300 gives 300/100/1.5 = 2, so a
                // current 150-wide span becomes 300.
                float scaleX = value.Width / m_rBBox.Width / m_fScaleX;
                float scaleY = value.Height / m_rBBox.Height / m_fScaleY;
                float newWidth = currWidth * scaleX;
                float newHeight = currHeight * scaleY;

                // Changes within LAYOUT_EPSILON return early, so no edit or rebuild is made for
                // them.
                if (GraphicUtil.CompareSize(new SizeF(currWidth, currHeight), new SizeF(newWidth, newHeight), LAYOUT_EPSILON))
                {
                    return;
                }

                float xDiff = newWidth - currWidth;
                float yDiff = newHeight - currHeight;

                // Growth goes away from the anchor: if the opposite point lies to the right of the
                // anchor it moves further right, otherwise further left. The same rule applies
                // vertically, and a negative difference shrinks the stamp the same way.
                float val;
                if (oppPoint.X > anchor.X)
                {
                    val = oppPoint.X + xDiff;
                }
                else
                {
                    val = oppPoint.X - xDiff;
                }

                float val2;
                if (oppPoint.Y > anchor.Y)
                {
                    val2 = oppPoint.Y + yDiff;
                }
                else
                {
                    val2 = oppPoint.Y - yDiff;
                }

                // The target is mapped forward into page space because MoveControlPoint expects a
                // cursor position and maps it back itself.
                PointF point3 = ThroughTheAAMatrix(new PointF(val, val2));
                this.MoveControlPoint(opposite, point3);
            }
        }

        /// <summary>
        /// A single stamp anchors at its upper-left control point. Grouped parents use the base
        /// choice.
        /// </summary>
        public override ControlPoint ControlPointDefaultAnchor
        {
            get
            {
                if (IsGroupedParent)
                {
                    return base.ControlPointDefaultAnchor;
                }

                return ControlPointData.ControlPointUpperLeft;
            }
        }

        /// <summary>
        /// Control points are placed from the design box m_rBBox before the base definition runs.
        /// </summary>
        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            pCPD.CalculateLocationFromRect(m_rBBox);
            base.DefineControlPoints(pCPD, pResetAnchor);
        }

        /// <summary>
        /// The rotation handle sits ROTATION_STEM_LENGTH along the normal from the midpoint of the
        /// corner pair chosen by GetRotationDirectionPoints, so its position follows the mirror
        /// flags.
        /// </summary>
        protected override void DefineControlPointRotation(ControlPointData pCPD, bool pForceAdd)
        {
            // Ball and Stem
            PointF left, right;
            GetRotationDirectionPoints(out left, out right);
            PointF midPoint = GraphicUtil.MidPoint(left, right);
            PointF controlPoint = GraphicUtil.GetNormalFromLine(midPoint, left, ControlPoint.ROTATION_STEM_LENGTH);

            // The handle is created and added to the list once. Later calls only move it, and add
            // it again only when pForceAdd is set.
            if (pCPD.ControlPointRotation == null)
            {
                pCPD.ControlPointRotation = new ControlPoint(this, controlPoint, ControlPoint.TypeEnum.Rotate, ControlPoint.CursorTypeEnum.Rotate);
                pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
            }
            else
            {
                pCPD.ControlPointRotation.PointF = controlPoint;
                if (pForceAdd)
                {
                    pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
                }
            }
        }

        /// <summary>
        /// The point where the rotation stem meets the box, which is the same midpoint used when
        /// placing the handle.
        /// </summary>
        public override PointF RotationBoxJoinPoint
        {
            get
            {
                PointF left, right;
                GetRotationDirectionPoints(out left, out right);
                return GraphicUtil.MidPoint(left, right);
            }
        }

        private void GetRotationDirectionPoints(out PointF pLeft, out PointF pRight)
        {
            pLeft = PointF.Empty;
            pRight = PointF.Empty;
            // Corners of m_rBBox are taken after ThroughTheAAMatrix, in the order
            // RectangleFToPointFArray returns them.
            PointF[] i = PDFRectangle.RectangleFToPointFArray(m_rBBox);
            ThroughTheAAMatrix(i);

            // The four mirror states choose four corner pairs: none gives 3,2; horizontal only
            // swaps them to 2,3; both flags give 1,0; vertical only gives 0,1. The branches cover
            // every combination, so both outputs always come from the array.
            if (!this.m_bMirrorHorizontal && !this.m_bMirrorVertical)
            {
                pLeft = i[3];
                pRight = i[2];
            }
            else
            {
                if (this.m_bMirrorHorizontal && !this.m_bMirrorVertical)
                {
                    pLeft = i[2];
                    pRight = i[3];
                }
                else
                {
                    if (this.m_bMirrorHorizontal && this.m_bMirrorVertical)
                    {
                        pLeft = i[1];
                        pRight = i[0];
                    }
                    else
                    {
                        if (!this.m_bMirrorHorizontal && this.m_bMirrorVertical)
                        {
                            pLeft = i[0];
                            pRight = i[1];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is fairly similar to BIS. It's the basic process for using Mirilix stamp technology
        /// to place a PDF into an existing PDF document
        /// </summary>
        public bool SetPageAsStamp(Page pPage, RectangleF pClipRectangle, List<PointF> pClipPath, bool pSnapshot, int pProgressID)
        {
            // Edit is called before the capture, so a capture that returns no form object returns
            // false after Edit has already run.
            Edit();
            FormObject fo = m_oDoc.DocCatalog.GetFormObjectFromPageContent(pPage.Document,
                                                                           pPage.Index,
                                                                           pClipRectangle,
                                                                           pClipPath,
                                                                           pProgressID);
            if (fo == null)
            {
                return false;
            }

            // The captured form becomes the normal appearance. Its rectangle sets the appearance
            // box, the design box and the placement rectangle alike.
            AddAPStream("N", fo);

            m_rAPBBox = fo.GetRect();
            m_rBBox = m_rAPBBox;
            m_rRectBox = m_rAPBBox;
            // Rotation starts from the captured page's rotation. Snapshot stamps also get the
            // snapshot subject string.
            m_fRotation = pPage.Rotate;
            m_bSnapshot = pSnapshot;

            if (pSnapshot)
            {
                m_sSubject = Mirilix.Properties.Resources.MsgSubjectSnapshot;
            }

            // A PDFContent maps the form's rectangle onto m_rRectBox and is registered as the N
            // content with an empty state name.
            PDFContent content = new PDFContent(m_oDoc,
                                                fo,
                                                fo.GetRect(),
                                                m_rRectBox);
            content.SetContentDataForAP(this, fo);
            this.GetPDFContent().SetContent("N", "", content);

            // Thumbnails for this annotation's page are cached before Rebuild applies the new
            // appearance.
            m_oDoc.Documents.CacheThumbnails(this.Page, 1, pProgressID);
            Rebuild();
            return true;
        }

        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            // The flag is set before base parsing so ProcessLoadResources does not start a second
            // parse.
            m_bParsed = true;

            base.ParseData(pBuildStreams, pApplyUserUnitScale);
            // If we load a file in 6.x and save it back the APBBox is garbage
            m_rBBox = m_rAPBBox;

            // Clear out printed flag.
            if ((m_iFlags & (uint) Flags.Print) == (uint) Flags.Print)
            {
                m_iFlags &= ~(uint) Flags.Print;
                m_iFlags |= (uint) Flags.NoPrint;
            }

            // An empty subject falls back to the stamp subject resource string.
            if (string.IsNullOrEmpty(m_sSubject))
            {
                m_sSubject = Mirilix.Properties.Resources.MsgSubjectStamp;
            }

            // "Name" is the stamp name
            PDFName name = m_oData["Name"] as PDFName;
            // Name is read only as a PDFName. Any other type leaves m_sName null, and RebuildData
            // then removes Name.
            m_sName = name != null ? name.Value : null;

            // "IC", or "Interior Color"
            PDFArray pdfInteriorColor = m_oDoc.Resolve(m_oData["IC"]) as PDFArray;
            // IC is resolved through the document, so an indirect array also works. A missing IC
            // means Transparent, which RebuildData and SetContentData treat as no fill.
            if (pdfInteriorColor != null)
            {
                m_clrInteriorColor = CreateColorFromPDFArray(pdfInteriorColor);
            }
            else
            {
                m_clrInteriorColor = Color.Transparent;
            }

            PDFBool tmpMirrorH = m_oData["MirrorHorizontal"] as PDFBool;
            // A missing or non-boolean mirror entry reads as false.
            m_bMirrorHorizontal = tmpMirrorH != null ? tmpMirrorH.Value : false;

            PDFBool tmpMirrorV = m_oData["MirrorVertical"] as PDFBool;
            m_bMirrorVertical = tmpMirrorV != null ? tmpMirrorV.Value : false;
            PDFName it = m_oDoc.Resolve(m_oData["IT"]) as PDFName;
            if (it != null)
            {
                // Snapshot is true only when IT is exactly StampSnapshot.
                m_bSnapshot = (it.Value == "StampSnapshot");
            }
            else
            {
                m_bSnapshot = false;
            }

            // Mirilix space
            PDFArray pdfSpacePath = m_oDoc.Resolve(this.m_oData["SpacePath"]) as PDFArray;
            // Space path and title are resolved the same way. Absent entries clear the fields, so
            // space data from an earlier parse does not remain.
            if (pdfSpacePath != null)
            {
                m_lSpacePath = Space.PDFArrayToPolyPoints(m_oDoc, pdfSpacePath);
            }
            else
            {
                m_lSpacePath = null;
            }
            
            PDFString tmpSpaceTitle = m_oDoc.Resolve(this.m_oData["SpaceTitle"]) as PDFString;
            if (tmpSpaceTitle != null)
            {
                m_sSpaceTitle = new PDFTextString(tmpSpaceTitle).Value;
            }
            else
            {
                m_sSpaceTitle = null;
            }

            // Normal is the blend mode when no ExtGState supplies one.
            m_eBlendMode = BlendModeEnum.Normal;
            PDFContent content = this.GetPDFContent().GetNormalContent();

            // We need to at least try to keep our tranform matrix
            // in case we do not reset it later by scaling.
            if (content != null)
            {
                float fAngle;
                FormObject oFO = content.DocObject as FormObject;

                // Rotation is recovered from the form matrix angle only when the dictionary has no
                // KEY_ROTATION entry. The angle is negated and the page rotation added, so an
                // angle of -30 on a page rotated 90 gives 120.
                if (GraphicUtil.MatrixDecompose(oFO.GetMatrix(),
                                                out fAngle) &&
                                                !m_oData.ContainsKey(KEY_ROTATION))
                {
                    m_fRotation = -fAngle;
                    m_fRotation += m_oPage.Rotate;
                }

                // We expect this ext graphics state when synced in Mirilix
                PDFDictionary xgsTmpDict = oFO.GetResource(RES_KEY_EXTGSTATE, BRX_EXTENDED_GRAPHICSSTATE_NAME) as PDFDictionary;
                // With a BBXGS state, its fill alpha becomes the opacity unless the dictionary has
                // its own CA, and its blend mode is always taken.
                if (xgsTmpDict != null)
                {
                    PDFExtendedGraphicsState xgsTmp = new PDFExtendedGraphicsState(xgsTmpDict);

                    if (!m_oData.ContainsKey("CA"))
                    {
                        m_fOpacity = xgsTmp.AlphaFill;
                    }
                    m_eBlendMode = xgsTmp.BlendMode;
                }
                else
                {
                    // Otherwise look for content with an 'N' AP and take the opacity
                    // from the first ext graphics state dictionary.
                    PDFContent p;
                    // Without BBXGS, nested N content, if any, supplies the design box. The first
                    // ExtGState entry of the outer form then supplies opacity and blend mode under
                    // the same CA rule.
                    if (FindNPDFContent(content, out p))
                    {
                        // If we found the content stored within the form object, refresh rect.
                        m_rBBox = ((FormObject)p.DocObject).GetRect();

                        PDFDictionary extGState = oFO.GetResDict(RES_KEY_EXTGSTATE);
                        List<string> keys = new List<string>(extGState.GetKeys());

                        PDFExtendedGraphicsState xgsTmp = new PDFExtendedGraphicsState(m_oDoc.Resolve(extGState[keys[0]]) as PDFDictionary);

                        if (!m_oData.ContainsKey("CA"))
                        {
                            m_fOpacity = xgsTmp.AlphaFill;
                        }
                        m_eBlendMode = xgsTmp.BlendMode;
                    }
                }

                // Stored temporary scales win over measured ones. Both keys must exist; otherwise
                // ScaleGraphics measures the form rectangle. The casts expect PDFNumber values.
                if (m_oData.ContainsKey("TmpScaleX") && m_oData.ContainsKey("TmpScaleY"))
                {
                    m_fScaleX = ((PDFNumber)m_oData["TmpScaleX"]).ValueFloat;
                    m_fScaleY = ((PDFNumber)m_oData["TmpScaleY"]).ValueFloat;
                }
                else
                {
                    // This function will set the m_fScale.. members properly
                    ScaleGraphics(oFO.GetRect());
                }
            }
            else
            {
                // This needs to stay for the case when the annotation has no appearance streams when first loaded.
                if (m_oData.ContainsKey("TmpScaleX") && m_oData.ContainsKey("TmpScaleY"))
                {
                    m_fScaleX = ((PDFNumber)m_oData["TmpScaleX"]).ValueFloat;
                    m_fScaleY = ((PDFNumber)m_oData["TmpScaleY"]).ValueFloat;
                }
                else
                {
                    // Without content and without stored scales, the stamp is drawn at its design
                    // size.
                    m_fScaleX = 1;
                    m_fScaleY = 1;
                }
            }
        }

        private void ScaleGraphics(RectangleF pRect)
        {
            // Take the clean rect (pRect), run it through the transform to get the
            // rotated path, rotate that back and measure it. The scales are
            // m_fScaleX = dest width / source width,
            // m_fScaleY = dest height / source height
            PointF[] points = PDFRectangle.RectangleFToPointFArray(pRect);

            ThroughTheAAMatrix(points);
            PointF center = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxPoints(points));

            Matrix transform = new Matrix();
            transform.RotateAt(m_fRotation + m_oPage.Rotate, center);
            GraphicUtil.TransformPoints(transform, points);
            transform.Dispose();

            RectangleF actualBox = GraphicUtil.FindBoundingBoxPoints(points);

            // A zero width or height gives a zero scale instead of a division. GetData then omits
            // that scale because it writes only non-zero values. Example: a 100x50 rectangle
            // measured back as 200x100 gives 2 and 2.
            if (pRect.Width == 0.0)
            {
                m_fScaleX = 0;
            }
            else
            {
                m_fScaleX = actualBox.Width / pRect.Width;
            }

            if (pRect.Height == 0.0)
            {
                m_fScaleY = 0;
            }
            else
            {
                m_fScaleY = actualBox.Height / pRect.Height;
            }
        }

        /// <summary>
        /// Stamps always report that their rotation must be stored.
        /// </summary>
        protected override bool AlwaysStoreRotation
        {
            get
            {
                return true;
            }
        }

        protected override void RebuildData()
        {
            // Subtype is rewritten on every rebuild. noDrawingData starts true when there is no
            // normal appearance, and CreateOptionalFormObjects may change it later.
            m_oData["Subtype"] = new PDFName(ANNOT_STAMP);
            bool noDrawingData = GetPDFContent().GetNormalContent() == null;
            bool isInvalidBox = false;

            FormObject foNContent = null, cropFO = null;
            PDFContentBuilder pcb = null;
            // earlyStreamFile is the stamp file to render in this pass. It starts as the in-memory
            // path and may come from TmpBRXFile or TmpBRXStream instead.
            string earlyStreamFile = m_sBRXFileName;

            // We need to keep the scale when remote because we cannot
            // extract the stamp object every time we need the data.
            PDFString localFile = m_oData["TmpBRXFile"] as PDFString;
            // A TmpBRXFile that still exists on disk replaces the path and raises the change flag,
            // so the file is rendered again.
            if (localFile != null && File.Exists(localFile.Value))
            {
                m_sBRXFileName = localFile.Value;
                earlyStreamFile = m_sBRXFileName;
                m_bBRXChange = true;
            }
            
            bool deleteAfter = false;
            // handle sync
            if (earlyStreamFile == null)
            {
                // Without a file path, an embedded TmpBRXStream is decompressed into a new
                // temporary file in 4096-byte chunks. deleteAfter marks that file for removal once
                // rendering is done.
                PDFStream stream = m_oDoc.Resolve(m_oData["TmpBRXStream"]) as PDFStream;
                if (stream != null)
                {
                    // Copy from stream to brx file in order to let the stamp APIs work
                    // without requiring them to use a stream.
                    try
                    {
                        Stream stm = stream.DeCompress(m_oDoc);
                        earlyStreamFile = Path.GetTempFileName();
                        FileStream file = new FileStream(earlyStreamFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

                        byte[] buf = new byte[4096];
                        int read = -1;
                        while (read != 0)
                        {
                            read = stm.Read(buf, 0, 4096);
                            if (read != 0)
                            {
                                file.Write(buf, 0, read);
                            }
                        }

                        stm.Close();
                        file.Close();

                        deleteAfter = true;
                        // Not an explicit call of a stamp change, but causes 
                        // data to be read from the earlyStreamFile.
                        m_bBRXChange = true;
                    }
                    catch (System.Exception e)
                    {
                        // A failed extraction is reported, and earlyStreamFile is reset to null,
                        // so this pass continues as if there were no stamp file.
                        PDFUtil.Report.Err(e);
                        earlyStreamFile = null;
                    }
                }
            }

            // transformUndefined records whether scales were stored before the Tmp keys are
            // removed; it later decides whether scales are derived from the rectangle. The
            // embedded stream is removed only when a file is available to render.
            bool transformUndefined = !m_oData.ContainsKey("TmpScaleX");
            m_oData.Remove("TmpScaleX");
            m_oData.Remove("TmpScaleY");
            m_oData.Remove("TmpBRXFile");
            if (earlyStreamFile != null)
                m_oData.Remove("TmpBRXStream");

            bool waitForNormalize = false;
            if (earlyStreamFile != null)
            {
                // Rendering happens only when a change was flagged or there is no appearance yet.
                // Otherwise the existing appearance is reused below.
                if (m_bBRXChange || noDrawingData)
                {
                    string uriFileName;
                    string fileName;

                    // start APPLY STAMP EARLY
                    if (m_oDoc.IsRemote)
                    {
                        // Remote documents pass the remote file name and an empty file name to
                        // Open.
                        uriFileName = m_oDoc.RemoteDocument.RemoteFileName;
                        fileName = "";
                    }
                    else
                    {
                        // Locally, a post-process target file replaces both the full and the local
                        // name. DMS documents turn the full name into a URI, and package
                        // attachments report the parent package's file name.
                        string docFileName = m_oDoc.PostProcessTargetFile != null ?
                            m_oDoc.PostProcessTargetFile : m_oDoc.FullFileName;
                        string localFileName = m_oDoc.PostProcessTargetFile != null ?
                            m_oDoc.PostProcessTargetFile : m_oDoc.LocalFileName;

                        if (m_oDoc.DMSDocument != null)
                        {
                            docFileName = DMSManager.GetURI(docFileName);
                        }

                        uriFileName = Path.GetFileName(localFileName);

                        if (m_oDoc.IsPackageAttachment)
                        {
                            Document parentPackage = m_oDoc.ParentPackageDocument.PackageDoc;
                            fileName = parentPackage.FullFileName;
                        }
                        else
                        {
                            fileName = docFileName;
                        }
                    }

                    StampWrapper brx = new StampWrapper(earlyStreamFile);
                    try
                    {
                    // Open receives the document names, the user name and the document's info
                    // dictionary, or an empty dictionary when there is none. When Open fails
                    // nothing is rendered, but the finally block still closes the wrapper and
                    // deletes the temporary file.
                    if (brx.Open(uriFileName, fileName, PreferenceKeg.UserName,
                                 this.m_oDoc.DocumentInfo != null ? this.m_oDoc.DocumentInfo.GetBuiltAllInInfo() : new Dictionary<string, string>()))
                    {
                        // Only the first page of the stamp document is used.
                        DradeZa.Page bbPage = brx.Document.DocCatalog.Pages[0];

                        // The stamp's own name becomes both Name and subject.
                        m_sName = brx.StampName;
                        m_sSubject = brx.StampName;

                        // File defaults apply only to properties the user has not set since the
                        // last rebuild.
                        if (!m_bOpacityChanged)
                        {
                            m_fOpacity = brx.DefaultOpacity;
                        }

                        if (!m_bBlendModeChanged)
                        {
                            m_eBlendMode = brx.DefaultBlendMode;
                        }

                        // Blank form object object for merging resources later
                        bool useCropDict = !PDFUtil.CompareFloat(m_fOpacity, 1) ||
                                            m_eBlendMode != BlendModeEnum.Normal ||
                                            !Annotation.IsColorTransparent(m_clrInteriorColor) ||
                                            m_fBorderWidth > 0;
                        // useCropDict is true when opacity is not 1, the blend mode is not Normal,
                        // there is a fill, or there is a border. CreateOptionalFormObjects also
                        // reports back whether drawing data exists and whether the box is invalid.
                        CreateOptionalFormObjects(useCropDict, out cropFO, out foNContent, out noDrawingData, out isInvalidBox);
                        cropFO.AddResourceResourceProcset(RES_KEY_PROCSET_TEXT);

                        // Scale to known size
                        float stampWidth = brx.StampWidth;
                        float stampHeight = brx.StampHeight;
                        int iRotate = bbPage.Rotate % 360;
                        // Stamp pages turned 90 or 270 swap the stamp's width and height, so
                        // 200x80 becomes 80x200.
                        if (iRotate == 90 || iRotate == 270)
                        {
                            float iSwap = stampWidth;
                            stampWidth = stampHeight;
                            stampHeight = iSwap;
                        }
                        SizeF stampSize = new SizeF(stampWidth, stampHeight);

                        // The design and appearance boxes sit at the origin with the stamp's size.
                        m_rAPBBox = new RectangleF(PointF.Empty, stampSize);
                        m_rBBox = m_rAPBBox;
                        // The stamp page's rotation is added to the annotation's. With both inputs
                        // below 360, one subtraction keeps the sum below 360, so 270 + 180 = 450
                        // becomes 90.
                        m_fRotation += bbPage.Rotate;

                        // Keep the rotation below 360.
                        if (m_fRotation >= 360)
                        {
                            m_fRotation -= 360;
                        }

                        // An annotation with no rectangle yet takes the design box as its
                        // placement.
                        if (m_rRectBox.IsEmpty)
                        {
                            m_rRectBox = m_rBBox;
                        }

                        // Swap width and height for rotated pages so the scales are correct.
                        float useWidth = m_rRectBox.Width;
                        float useHeight = m_rRectBox.Height;
                        int iPageRotation = m_oPage.Rotate % 360;
                        // On host pages turned 90 or 270 the placement width and height are
                        // swapped before scales are computed.
                        if (iPageRotation == 90 || iPageRotation == 270)
                        {
                            float temp = useWidth;
                            useWidth = useHeight;
                            useHeight = temp;
                        }

                        if (noDrawingData)
                        {
                            // Scales are derived only for a new appearance without stored scales.
                            // Example: a 300x100 rectangle over a 150x50 stamp gives 2 and 2.
                            if (transformUndefined)
                            {
                                m_fScaleX = useWidth / m_rAPBBox.Width;
                                m_fScaleY = useHeight / m_rAPBBox.Height;
                            }
                        }
                        else
                        {
                            // With an existing appearance, fonts, ExtGStates, XObjects and
                            // patterns are cleared from the crop form before the stamp page is
                            // converted into it.
                            cropFO.ClearResource(RES_KEY_FONT);
                            cropFO.ClearResource(RES_KEY_EXTGSTATE);
                            cropFO.ClearResource(RES_KEY_XOBJECT);
                            cropFO.ClearResource(RES_KEY_PATTERN);
                        }

                        // JavaScript and document information are applied to the stamp document.
                        // Then page 0 is converted into content on cropFO using the stamp page's
                        // CropBox, with no clip path, no forced cleanse and no progress ID.
                        brx.RunJavaScript(this.m_oDoc);
                        brx.SetupDocumentInformation(this.m_oDoc);
                        pcb = m_oDoc.DocCatalog.GetFormObjectFromPageContent(brx.Document,
                                                                             0,
                                                                             cropFO,
                                                                             bbPage.CropBox,
                                                                             null, // no clip path
                                                                             false, // don't force cleanse
                                                                             -1);
                    }
                    }
                    finally
                    {
                        // The wrapper is closed and the temporary file deleted even when rendering
                        // throws. Failures while deleting are ignored.
                        brx.Close();
                        if (deleteAfter)
                        {
                            try
                            {
                                File.Delete(earlyStreamFile);
                            }
                            catch { }
                        }
                    }
                    // end APPLY STAMP EARLY
                    m_bBRXChange = false;
                }
            }
            
            // With nothing rendered and no appearance, only the rectangle is resized.
            if (earlyStreamFile == null && noDrawingData)
            {
                waitForNormalize = true;
            }

            if (waitForNormalize)
            {
                // Create a default bounding box for stamps that don't have an instance object yet.
                var cpData = ControlPointData;
                PointF center = GraphicUtil.FindCenter(m_rRectBox);

                // Size changes are centred on the rectangle's center, or on the midpoint between
                // the anchor and its opposite handle when a drag set an anchor. The anchor is then
                // cleared, so it applies only once.
                if (cpData.AnchorPoint != null)
                {
                    ControlPoint opp = GetOppositeControlPoint(cpData.AnchorPoint);
                    if (opp != null)
                    {
                        center = GraphicUtil.MidPoint(opp.PointF, cpData.AnchorPoint.PointF);
                    }
                    cpData.AnchorPoint = null;
                }

                // Example: a rectangle of 100x40 with scales 1.5 and 2 becomes 150x80 about the
                // same center.
                float newWidth = m_rRectBox.Width * m_fScaleX;
                float newHeight = m_rRectBox.Height * m_fScaleY;

                // use the center and new width, height, find the new rect, should be 0 rotation since we're not transformed 
                m_rRectBox = new RectangleF(center.X - newWidth / 2,
                                            center.Y - newHeight / 2,
                                            newWidth,
                                            newHeight);
            }
            else
            {
                // Reached when no stamp was rendered in this pass. Form objects are created from
                // the existing appearance, and its decompressed stream is copied into a new
                // content builder for SetContentData. This check also counts a cloudy border.
                if (cropFO == null)
                {
                    bool useCropDict = !PDFUtil.CompareFloat(m_fOpacity, 1) ||
                                        m_eBlendMode != BlendModeEnum.Normal ||
                                        !IsColorTransparent(m_clrInteriorColor) ||
                                        m_fBorderWidth > 0 ||
                                        IsCloudy;
                    CreateOptionalFormObjects(useCropDict, out cropFO, out foNContent, out noDrawingData, out isInvalidBox);
                    cropFO.AddResourceResourceProcset(RES_KEY_PROCSET_TEXT);

                    pcb = new PDFContentBuilder();
                    if (!noDrawingData)
                    {
                        using (Stream str = cropFO.GetStreamObject().DeCompress(m_oDoc))
                        {
                            byte[] buf = new byte[4096];
                            int read = -1;
                            // Copy the existing content into the pcb so we can override
                            // any problems
                            while (read != 0)
                            {
                                read = str.Read(buf, 0, 4096);
                                pcb.Write(buf, 0, read);
                            }
                        }
                    }
                }

                // For an invalid box, BBXGS alpha is set to 1 and its BM removed. Then every
                // BBXGS*_* state that has both CA_source and ca_source gets those values back as
                // stroke and fill alpha, plus the current blend mode, and the source keys and BM
                // are removed.
                if (isInvalidBox)
                {
                    PDFDictionary xgsTmpDict = cropFO.GetResource(RES_KEY_EXTGSTATE, BRX_EXTENDED_GRAPHICSSTATE_NAME) as PDFDictionary;

                    if (xgsTmpDict != null)
                    {
                        // If we have a "BBXGS" dictionary, set opacity to 1
                        if (xgsTmpDict.GetOrigDocParent() != null)
                        {
                            m_oDoc.TryCopyExternalResources(xgsTmpDict.GetOrigDocParent());
                        }
                        var xgsTmp = new PDFExtendedGraphicsState(xgsTmpDict);
                        xgsTmp.AlphaFill = 1;
                        xgsTmp.AlphaStroke = 1;
                        xgsTmpDict.Remove("BM");

                        // Synced objects store their opacity in 'CA_source' / 'ca_source',
                        // which we move back into place here.
                        PDFDictionary extGState = cropFO.GetResDict(RES_KEY_EXTGSTATE);
                        List<string> keyList = new List<string>(extGState.GetKeys());
                        foreach (string key in keyList)
                        {
                            if (key.StartsWith(BRX_EXTENDED_GRAPHICSSTATE_NAME) && key.Contains("_"))
                            {
                                xgsTmpDict = cropFO.GetResource(RES_KEY_EXTGSTATE, key) as PDFDictionary;
                                if (xgsTmpDict != null)
                                {
                                    if (xgsTmpDict.GetOrigDocParent() != null)
                                    {
                                        m_oDoc.TryCopyExternalResources(xgsTmpDict.GetOrigDocParent());
                                    }
                                    PDFNumber Ca = xgsTmpDict["CA_source"] as PDFNumber;
                                    PDFNumber ca = xgsTmpDict["ca_source"] as PDFNumber;

                                    if (Ca != null && ca != null)
                                    {
                                        xgsTmp = new PDFExtendedGraphicsState(xgsTmpDict);
                                        xgsTmp.AlphaFill = ca.ValueFloat;
                                        xgsTmp.AlphaStroke = Ca.ValueFloat;
                                        xgsTmp.BlendMode = m_eBlendMode;
                                        xgsTmpDict.Remove("CA_source");
                                        xgsTmpDict.Remove("ca_source");
                                        xgsTmpDict.Remove("BM");
                                    }
                                }
                            }
                        }
                    }
                }
                else if (m_bBlendModeChanged && m_eBlendMode == BlendModeEnum.Normal)
                {
                    /* Explicit set from user takes precedence over detected values */
                    PDFDictionary xgsTmpDict = cropFO.GetResource(RES_KEY_EXTGSTATE, BRX_EXTENDED_GRAPHICSSTATE_NAME) as PDFDictionary;
                    if (xgsTmpDict != null)
                    {
                        if (xgsTmpDict.GetOrigDocParent() != null)
                        {
                            m_oDoc.TryCopyExternalResources(xgsTmpDict.GetOrigDocParent());
                        }
                        var XGS = new PDFExtendedGraphicsState(xgsTmpDict);
                        xgsTmpDict.Remove("BM");
                    }
                }
                // A dash pattern is passed only for dashed borders.
                float[] pBorderPatternUnscaled = m_eBorderStyle == Annotation.BorderStyleEnu.Dashed ? m_fBorderPatternUnscaled : null;
                // The appearance is built against the design box m_rBBox, not the placement
                // rectangle.
                SetContentData(cropFO, foNContent, noDrawingData, isInvalidBox, pcb, m_rBBox, m_clrInteriorColor, m_oColor, pBorderPatternUnscaled);
            }

            // Fields are written back. Null, transparent or false values remove their key instead
            // of writing a default.
            if (m_sName != null)
            {
                m_oData["Name"] = new PDFName(m_sName);
            }
            else
            {
                m_oData.Remove("Name");
            }

            if (!IsColorTransparent(m_clrInteriorColor))
            {
                m_oData["IC"] = CreatePDFColorArray(m_clrInteriorColor);
            }
            else
            {
                m_oData.Remove("IC");
            }

            if (m_bMirrorHorizontal)
            {
                m_oData["MirrorHorizontal"] = new PDFBool(m_bMirrorHorizontal);
            }
            else
            {
                m_oData.Remove("MirrorHorizontal");
            }

            if (m_bMirrorVertical)
            {
                m_oData["MirrorVertical"] = new PDFBool(m_bMirrorVertical);
            }
            else
            {
                m_oData.Remove("MirrorVertical");
            }
            if (m_bSnapshot)
            {
                m_oData["IT"] = new PDFName("StampSnapshot");
            }
            else
            {
                m_oData.Remove("IT");
            }

            // reset opacity and blend flags ready for next time
            m_bOpacityChanged = false;
            m_bBlendModeChanged = false;

            // The path is written whenever it has points, even without a title.
            if (m_lSpacePath != null && m_lSpacePath.Count > 0)
            {
                m_oData["SpacePath"] = Space.PolyPointsToPDFArray(m_lSpacePath);
            }

            Space mySpace = null;
            // A stored Space reference counts only while a Space on the page still has that
            // reference.
            PDFXRefPtr spaceRef = m_oData["Space"] as PDFXRefPtr;

            if (spaceRef != null)
            {
                // Is the link to the space still valid - has user deleted it ?
                foreach (Space sp in m_oPage.Spaces)
                {
                    if (sp.GetXRefPtr().Equals(spaceRef))
                    {
                        mySpace = sp;
                        break;
                    }
                }
            }

            // Add undoable transaction for adding of the space along with the stamp
            if (!string.IsNullOrEmpty(m_sSpaceTitle) && 
                m_lSpacePath != null && 
                mySpace == null && 
                !m_oDoc.IsTemp) 
            {
                // A Space is created only with a title, a path, no live linked Space and a
                // non-temporary document. Remote documents also need edit permission. Creation
                // runs in its own transaction, and the reference is stored under Space.
                if (!m_oDoc.IsRemote || m_oDoc.DocSecurityFlags.CanEdit)
                {
                    // The Space Annotation constructor automatically adds the space annotation so do NOT
                    // add it to the DocBucket explicitly (again).
                    try
                    {
                        m_oDoc.TransactionStart(
                            Mirilix.Properties.Resources.StrAddSpace,
                            DocTransRebuildEnum.space,
                            null);
                        mySpace = this.m_oPage.AddSpace();
                        mySpace.Title = m_sSpaceTitle;
                        mySpace.Rebuild();
                    }
                    finally
                    {
                        m_oDoc.TransactionEnd();
                    }
                    // Set reference for undo purposes only (will do nothing on redo)
                    this.m_oData["Space"] = mySpace.GetXRefPtr();
                }
            }

            // The base rebuild runs before the Space is reshaped.
            base.RebuildData();

            // Looking for the space after we call base.RebuildData because the
            // XRefPtr is causing a new page content stream.
            if (m_lSpacePath != null && mySpace != null)
            {
                // Each path point is cloned and mapped through the AA matrix, along with its
                // Bezier control points when present. m_lSpacePath itself keeps the unmapped
                // coordinates.
                List<PolyPointItem> tPath = new List<PolyPointItem>();
                foreach (PolyPointItem pp in m_lSpacePath)
                {
                    PolyPointItem ppcopy = pp.Clone();
                    ppcopy.Point = ThroughTheAAMatrix(ppcopy.Point);
                    if (ppcopy.HasControlPointNext)
                    {
                        ppcopy.ControlPointNext = ThroughTheAAMatrix(ppcopy.ControlPointNext);
                    }
                    if (ppcopy.HasControlPointPrev)
                    {
                        ppcopy.ControlPointPrev = ThroughTheAAMatrix(ppcopy.ControlPointPrev);
                    }
                    tPath.Add(ppcopy);
                }

                try
                {
                    // If the Space rejects the mapped path, the Space is deleted; otherwise the
                    // path replaces the Space's path. Both branches run in a transaction that is
                    // closed in finally.
                    if (!mySpace.ValidateNewPath(tPath))
                    {
                        m_oDoc.TransactionStart(
                            Mirilix.Properties.Resources.StrDeleteSpace,
                            DocTransRebuildEnum.space,
                            null);

                        // Space.Delete will not undo the space annotation addition 
                        // if the BIS stamp was the creator of the space.
                        mySpace.Page.DeleteSpace(mySpace);
                    }
                    else
                    {
                        m_oDoc.TransactionStart(
                            Mirilix.Properties.Resources.StrEditSpace,
                            DocTransRebuildEnum.space,
                            null);    
                        mySpace.Path = tPath;
                        mySpace.Rebuild();
                    }
                }
                finally
                {
                    m_oDoc.TransactionEnd();
                }

                
            }
        }

        /// <summary>
        /// Builds the appearance of the stamp from the crop form object and the normal
        /// form object, applying scale, rotation, mirroring, fill and border.
        /// </summary>
        private void SetContentData(
            FormObject pCropContent, 
            FormObject pNFormObject,
            bool pNoDrawingData,
            bool pInvalidBox,
            PDFContentBuilder pPCB, 
            RectangleF pCropRectangle,
            Color pInteriorColor,
            Color pBorderColor,
            float[] pBorderPattern)
        {
            // The pivot defaults to the center of the placement rectangle.
            PointF pivot = GraphicUtil.FindCenter(m_rRectBox);

            PDFContentBuilder o = null;
            RectangleF cropBox = pCropRectangle;
            RectangleF origCrop = pCropRectangle;
            // A cloudy border replaces the crop rectangle with the cloud's box inflated by the
            // border width.
            if (this.IsCloudy)
            {
                o = CreateCloudy(
                    GraphicUtil.RectangleFToPointFArray(pCropRectangle),
                    this.m_fBorderEffectIntensity,
                    this.m_bBorderEffectInverted,
                    false,
                    out cropBox);

                pCropRectangle = cropBox;
                pCropRectangle.Inflate(m_fBorderWidth, m_fBorderWidth);
            }
            else
            {
                // In BIS, stamps are inflated by the half the border width so the stamps can self 
                // darken and adapt to a border width.
                if (!IsColorTransparent(pInteriorColor) || m_fBorderWidth > 0f)
                {
                    o = new PDFContentBuilder();
                    RectangleF rectInfl = pCropRectangle;
                    rectInfl.Inflate(-(m_fBorderWidth / 2), -(m_fBorderWidth / 2));
                    o.Rectangle(rectInfl);
                }
            }

            ControlPointData cpData = ControlPointData;
            // An anchor set by a drag moves the pivot to the midpoint between it and its opposite
            // handle, and is then cleared.
            if (cpData.AnchorPoint != null)
            {
                ControlPoint opp = GetOppositeControlPoint(cpData.AnchorPoint);
                if (opp != null)
                {
                    pivot = GraphicUtil.MidPoint(opp.PointF, cpData.AnchorPoint.PointF);
                }
                cpData.AnchorPoint = null;
            }

            // The target size is the crop size, possibly enlarged for clouds, times the scales,
            // centred on the pivot. Example: 100x50 at scales 2 and 1 about (300,200) gives x 200,
            // y 175, width 200, height 50.
            float newWidth = pCropRectangle.Width * m_fScaleX;
            float newHeight = pCropRectangle.Height * m_fScaleY;

            // use the center and new width, height, find the new rect, should be 0 rotation since we're not transformed 
            RectangleF targetRect = new RectangleF(pivot.X - newWidth / 2,
                                                   pivot.Y - newHeight / 2,
                                                   newWidth, 
                                                   newHeight);

            PointF[] points = PDFRectangle.RectangleFToPointFArray(targetRect);

            // Apply Software transformations of rotation, mirror H, and V . Rotate in 
            // reverse rotation of page since m_fRotation will rotate with it (always keeps 0)
            float diffRot = m_oPage.Rotate - m_fRotation;
            Matrix graphics = new Matrix();
            graphics.Translate(pivot.X, pivot.Y);
            graphics.Rotate(diffRot);
            graphics.Scale(m_bMirrorHorizontal ? -1 : 1, m_bMirrorVertical ? -1 : 1);
            graphics.Translate(-pivot.X, -pivot.Y);
            GraphicUtil.TransformPoints(graphics, points);
            graphics.Dispose();
            // the rectangle stamp
            m_rRectBox = GraphicUtil.FindBoundingBoxPoints(points);
            // Matrix of the form object that maps the crop rectangle onto the
            // transformed corners, relative to the new bounding box.
            Matrix cropMatrix;
            // This constructor maps the crop rectangle onto the parallelogram given by points 0, 1
            // and 3, taken as upper-left, upper-right and lower-left. The appended translation
            // makes the result relative to the new box. An empty rectangle falls back to identity.
            if (!pCropRectangle.IsEmpty && !m_rRectBox.IsEmpty)
            {
                cropMatrix = new Matrix(pCropRectangle, new PointF[] { points[0], points[1], points[3] });
                cropMatrix.Translate(-m_rRectBox.X, -m_rRectBox.Y, MatrixOrder.Append);
            }
            else
            {
                cropMatrix = new Matrix();
            }

            // Near-zero elements go through MatrixZeroTrunc before the matrix is written as a PDF
            // array.
            PDFArray pdfOpticalMatrix = PDFArray.FromMatrix(GraphicUtil.MatrixZeroTrunc(cropMatrix));

            // The same opacity is passed for stroke and fill. Both the unexpanded crop rectangle
            // and the one possibly expanded for clouds are passed.
            AddXObjectData(
                pCropContent,
                pNFormObject,
                pPCB,
                m_eBlendMode,
                m_fOpacity,
                m_fOpacity,
                pInteriorColor,
                pBorderColor,
                pBorderPattern,
                o,
                m_fBorderWidth,
                pdfOpticalMatrix,
                pNoDrawingData,
                pInvalidBox,
                pCropRectangle,
                origCrop,
                "N");
        }

        /// <summary>
        /// Places a stamp file on the given page at a position relative to the chosen origin,
        /// with the given scale, rotation, opacity and blend mode.
        /// </summary>
        public static void ApplyStamp(Page pPage,
                                      string pFileName,
                                      SizeF pStampSize,
                                      StampOriginEnum pOrigin,
                                      float pX, float pY, float pRotation, float pScale,
                                      float pOpacity,
                                      BlendModeEnum pBlendMode,
                                      bool pLocked)
        {            
            // The cast expects AddAnnotation to return this type for Stamp. Setting the file name
            // raises the change flag, so the first Rebuild renders the file.
            var stamp = pPage.AddAnnotation(AnnotationTypeEnu.Stamp) as AnnotationBRXStamp;
            stamp.BRXFileName = pFileName;

            /* Adjust Starting Point */
            float pW = pPage.Width;
            // Positions are first made relative to the upper-left corner. Example: UpperRight on a
            // 612-wide page with x 10 and a 100-wide stamp at scale 0.5 gives 612 - 10 - 50 = 552.
            float pH = pPage.Height;

            switch (pOrigin)
            {
                case StampOriginEnum.UpperRight:
                    {
                        pX = pW - pX - pStampSize.Width * pScale;
                        break;
                    }
                case StampOriginEnum.LowerLeft:
                    {
                        pY = pH - pY - pStampSize.Height * pScale;
                        break;
                    }
                case StampOriginEnum.LowerRight:
                    {
                        pX = pW - pX - pStampSize.Width * pScale;
                        pY = pH - pY - pStampSize.Height * pScale;
                        break;
                    }
                case StampOriginEnum.Center:
                    {
                        pX = (pW - pStampSize.Width * pScale) / 2 + pX;
                        pY = (pH - pStampSize.Height * pScale) / 2 + pY;
                        break;
                    }
                case StampOriginEnum.UpperCenter:
                    {
                        pX = (pW - pStampSize.Width * pScale) / 2 + pX;
                        break;
                    }
                case StampOriginEnum.LowerCenter:
                    {
                        pX = (pW - pStampSize.Width * pScale) / 2 + pX;
                        pY = pH - pY - pStampSize.Height * pScale;
                        break;
                    }
                case StampOriginEnum.LeftCenter:
                    {
                        pY = (pH - pStampSize.Height * pScale) / 2 + pY;
                        break;
                    }
                case StampOriginEnum.RightCenter:
                    {
                        pX = pW - pX - pStampSize.Width * pScale;
                        pY = (pH - pStampSize.Height * pScale) / 2 + pY;
                        break;
                    }
                // Already relative to the upper-left, so no change.
                case StampOriginEnum.UpperLeft:
                    break;
            }

            // The y value is then turned according to page rotation. For rotation 0 the formula
            // reduces to pH - pY - height*scale, so pH 792, pY 100, height 200 and scale 0.5 give
            // 592. Remainders other than 0, 90, 180 and 270 leave the values unchanged.
            switch (pPage.Rotate % 360)
            {
                case 0:
                    {
                        pY = pH - pY - pStampSize.Height + (pStampSize.Height - pStampSize.Height * pScale);
                        break;
                    }
                case 90:
                    {
                        pY = pH - pY;
                        break;
                    }
                case 180:
                    {
                        pY = pH - pY;
                        // This reduces to pX + width*scale, moving the point past the scaled
                        // stamp's width.
                        pX = pX + pStampSize.Width - (pStampSize.Width - pStampSize.Width * pScale);
                        break;
                    }
                case 270:
                    {
                        pY = pH - pY - pStampSize.Height + (pStampSize.Height - pStampSize.Height * pScale);
                        pX = pX + pStampSize.Width - (pStampSize.Width - pStampSize.Width * pScale);
                        break;
                    }
            }
            // ConvertToPDF maps to PDF space. The rectangle size uses width and height swapped on
            // pages turned 90 or 270.
            PointF pdfPoint = pPage.ConvertToPDF(pX, pY);

            float width = pStampSize.Width;
            float height = pStampSize.Height;
            int iRotate = pPage.Rotate % 360;
            if (iRotate == 90 || iRotate == 270)
            {
                float iSwap = width;
                width = height;
                height = iSwap;
            }

            RectangleF rF = new RectangleF(pdfPoint.X, pdfPoint.Y, width * pScale, height * pScale);
            stamp.RectangleF = rF;
            // The scale goes into both the rectangle size and ScaleX/ScaleY. The Opacity and
            // BlendMode setters mark user choices, so RebuildData keeps them over the stamp file's
            // defaults.
            stamp.ScaleX = pScale;
            stamp.ScaleY = pScale;
            stamp.Opacity = pOpacity;
            stamp.BlendMode = pBlendMode;
            stamp.Locked = pLocked;

            stamp.Rebuild();

            // The stamp is built once unrotated. A non-zero rotation triggers a second Edit and
            // Rebuild.
            if (!PDFUtil.CompareFloat(pRotation, 0))
            {
                stamp.Edit();
                stamp.Rotation = pRotation;
                stamp.Rebuild();
            }
        }

        #endregion

        #region PDF Clean

        public PDFCleanseColorProcess ProcessColorBegin(int pProgressID)
        {
            // Returns the running colour process, or null after cancelling it when ProcessColor
            // reports false.
            PDFCleanseColorProcess p = new PDFCleanseColorProcess(this, pProgressID);
            if (!p.ProcessColor())
            {
                p.ProcessColorCancel();
                return null;
            }
            return p;
        }

        /// <summary>
        /// Shape drawn by DrawNoApStream: a rounded box with text, a check mark, a cross, or a flag
        /// with text.
        /// </summary>
        private enum StampNoAPStyleEnum
        {
            None = 0,
            Text = 1,
            Check = 2,
            X = 3,
            Flag = 4
        }

        /// <summary>
        /// Reference corner or centre that ApplyStamp uses to interpret pX and pY.
        /// </summary>
        public enum StampOriginEnum
        {
            UpperLeft = 0,
            LowerLeft = 1,
            UpperRight = 2,
            LowerRight = 3,
            Center = 4,
            UpperCenter = 5,
            LowerCenter = 6,
            LeftCenter = 7,
            RightCenter = 8
        }

        #endregion

        #region internal

        /// <summary>
        /// Only stores the values. They reach the dictionary and any Space on the next RebuildData.
        /// </summary>
        internal void SetSpaceProperties(string pTitle, List<PolyPointItem> pPath)
        {
            m_sSpaceTitle = pTitle;
            m_lSpacePath = pPath;
        }

        /// <summary>
        /// The base deletion runs first. Then any linked Space that still exists on the page is
        /// deleted in its own transaction.
        /// </summary>
        internal override void Delete(bool pWillReAdd)
        {
            base.Delete(pWillReAdd);
            Space mySpace = null;
            PDFXRefPtr spaceRef = m_oData["Space"] as PDFXRefPtr;

            if (spaceRef != null)
            {
                // Is the link to the space still valid - has user deleted it ?
                foreach (Space sp in m_oPage.Spaces)
                {
                    if (sp.GetXRefPtr().Equals(spaceRef))
                    {
                        mySpace = sp;
                        break;
                    }
                }
            }

            if (mySpace != null)
            {
                try
                {
                    m_oDoc.TransactionStart(Mirilix.Properties.Resources.StrDeleteSpace, DocTransRebuildEnum.space, null);
                    // Space.Delete will not undo the space annotation addition 
                    // if the BIS stamp was the creator of the space.
                    mySpace.Page.DeleteSpace(mySpace);
                }
                finally
                {
                    m_oDoc.TransactionEnd();
                }
            }
        }

        public override bool ReadOnly
        {
            get
            {
                // With no content, the stamp reports read-only whatever the base says.
                if (GetPDFContent().Content == null)
                {
                    return true;
                }

                return base.ReadOnly;
            }
        }

        /// <summary>
        /// Draw a generic stamp that represents the look of traditional stamps. These visual elements are
        /// drawn at the time the stamp is printed or rasterized or someone wants to see an accurate 
        /// representation, but the visual elements are never saved into a content stream.
        /// </summary>
        internal override void DrawNoApStream(APDFGraphics g, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
        {
            // Nothing is drawn for an empty name. An unknown name keeps type None, draws no shape,
            // and leaves the transform as it was.
            if (!string.IsNullOrEmpty(m_sName))
            {
                Color baseClr = Color.Black;
                StampNoAPStyleEnum type = StampNoAPStyleEnum.None;
                string stampText = null;

                // Each known name sets a base colour and a shape. Text and flag shapes also get a
                // label.
                switch (m_sName)
                {
                    case "SBApproved":
                        baseClr = Color.FromArgb(65, 106, 28);
                        type = StampNoAPStyleEnum.Text;
                        stampText = "Approved";
                        break;
                    case "SBNotApproved":
                        baseClr = Color.FromArgb(145, 15, 5);
                        type = StampNoAPStyleEnum.Text;
                        stampText = "Not Approved";
                        break;
                    case "SBDraft":
                        baseClr = Color.FromArgb(24, 37, 100);
                        type = StampNoAPStyleEnum.Text;
                        stampText = "Draft";
                        break;
                    case "SBFinal":
                        baseClr = Color.FromArgb(65, 106, 28);
                        type = StampNoAPStyleEnum.Text;
                        stampText = "Final";
                        break;
                    case "SBCompleted":
                        baseClr = Color.FromArgb(65, 106, 28);
                        type = StampNoAPStyleEnum.Text;
                        stampText = "Completed";
                        break;
                    case "SBConfidential":
                        baseClr = Color.FromArgb(24, 37, 100);
                        type = StampNoAPStyleEnum.Text;
                        stampText = "Confidential";
                        break;
                    case "SBForPublicRelease":
                        baseClr = Color.FromArgb(24, 37, 100);
                        type = StampNoAPStyleEnum.Text;
                        stampText = "For Public Release";
                        break;
                    case "SBNotForPublicRelease":
                        baseClr = Color.FromArgb(24, 37, 100);
                        type = StampNoAPStyleEnum.Text;
                        stampText = "Not For Public Release";
                        break;
                    case "SBForComment":
                        baseClr = Color.FromArgb(24, 37, 100);
                        type = StampNoAPStyleEnum.Text;
                        stampText = "For Comment";
                        break;
                    case "SBVoid":
                        baseClr = Color.FromArgb(145, 15, 5);
                        type = StampNoAPStyleEnum.Text;
                        stampText = "Void";
                        break;
                    case "SBPreliminaryResults":
                        baseClr = Color.FromArgb(24, 37, 100);
                        type = StampNoAPStyleEnum.Text;
                        stampText = "Preliminary Results";
                        break;
                    case "SBInformationOnly":
                        baseClr = Color.FromArgb(24, 37, 100); ;
                        type = StampNoAPStyleEnum.Text;
                        stampText = "Information Only";
                        break;
                    case "SHAccepted":
                        baseClr = Color.FromArgb(65, 106, 28);
                        type = StampNoAPStyleEnum.Check;
                        break;
                    case "SBRejected":
                    case "SHRejected":
                        baseClr = Color.FromArgb(145, 15, 5);
                        type = StampNoAPStyleEnum.X;
                        break;
                    case "SHWitness":
                        baseClr = Color.FromArgb(215, 177, 67);
                        type = StampNoAPStyleEnum.Flag;
                        stampText = "Witness";
                        break;
                    case "SHInitialHere":
                        baseClr = Color.FromArgb(65, 50, 130);
                        type = StampNoAPStyleEnum.Flag;
                        stampText = "Initial Here";
                        break;
                    case "SHSignHere":
                        baseClr = Color.FromArgb(110, 0, 5);
                        type = StampNoAPStyleEnum.Flag;
                        stampText = "Sign Here";
                        break;
                }
                // Transform in anticipation of drawing
                Matrix stampMatrix = g.Transform;
                RectangleF originalRect = m_rBBox;
                float rotation = 0;
                // The Rotate entry is read as an integer value.
                PDFNumber iRotation = m_oData["Rotate"] as PDFNumber;
                if (iRotation != null)
                {
                    rotation = iRotation.ValueInt;
                }

                // When rotated, shrink the drawn shape so its rotated bounds
                // fit inside the stamp rectangle.
                if (!PDFUtil.CompareFloat(rotation, 0))
                {
                    // Shape size at font size 1: text is its measured width by 1.4, a flag adds
                    // half its height to the width, and other shapes use a unit square.
                    float width = 1;
                    float height = 1;
                    switch (type)
                    {
                        case StampNoAPStyleEnum.Text:
                            MeasureString(stampText, out width, out height);
                            break;
                        case StampNoAPStyleEnum.Flag:
                            // Flag is a rectangle with a triangle sticking off of the left side.
                            MeasureString(stampText, out width, out height);
                            width += (height / 2);
                            break;
                        default:
                            break;
                    }

                    var arr = new RectangleF(0, 0, width, height);
                    PointF[] points = GraphicUtil.RectangleFToPointFArray(arr);
                    Matrix m = new Matrix();
                    try
                    {
                        m.Rotate(rotation);
                        m.TransformPoints(points);
                    }
                    finally
                    {
                        m.Dispose();
                    }

                    // Example: a rotated box of 80x60 inside 100x40 gives ratios 1.25 and 0.667.
                    // The smaller one is used, so the shape fits on both axes.
                    var bBox = GraphicUtil.FindBoundingBoxPoints(points);
                    // determine ratio of longest to longest
                    float ratioWidth = originalRect.Width / bBox.Width;
                    float ratioHeight = originalRect.Height / bBox.Height;
                    float ratio = ratioWidth < ratioHeight ? ratioWidth :
                        ratioHeight;

                    // scale down rotated box to match longest dimension
                    float newWidth = width * ratio;
                    float newHeight = height * ratio;

                    // Calculate offset positioning
                    float offsetWidth = (originalRect.Width - newWidth) / 2;
                    float offsetHeight = (originalRect.Height - newHeight) / 2;

                    // Use with rotation matrix
                    Matrix m2 = new Matrix();
                    try
                    {
                        m2.RotateAt(rotation, GraphicUtil.FindCenter(originalRect));
                        m2.Translate(offsetWidth, offsetHeight);
                        g.MultiplyTransform(m2);
                    }
                    finally
                    {
                        m2.Dispose();
                    }


                    // Fix Original Rect
                    originalRect.Width = newWidth;
                    originalRect.Height = newHeight;
                }

                // Labels are drawn in upper case.
                if (!string.IsNullOrEmpty(stampText))
                {
                    stampText = stampText.ToUpper();
                }

                // DrawParams may change the colour. The fill uses alpha 60 out of 255 on that
                // colour.
                baseClr = pDrawParams.ApplyColor(baseClr);
                Color fillClr = Color.FromArgb(60, baseClr);
                using (IPDFPen pen = g.CreatePen(baseClr))
                {
                    switch (type)
                    {
                        case StampNoAPStyleEnum.Text:
                            {
                                // A rounded rectangle inset by 1 unit, with a corner radius of one
                                // eighth of the shorter side, is filled and then outlined before
                                // the label.
                                originalRect.Inflate(-1, -1);
                                using (IPDFGraphicsPath path = g.CreateGraphicsPathRoundedRectangle(originalRect, Math.Min(originalRect.Width, originalRect.Height) / 8))
                                {
                                    using (var b = g.CreateBrush(fillClr))
                                    {
                                        g.FillPath(b, path);
                                        g.DrawPath(pen, path);
                                    }

                                    if (!string.IsNullOrEmpty(stampText))
                                    {
                                        DrawStampText(g, stampText, originalRect, baseClr);
                                    }
                                }
                            }
                            break;
                        case StampNoAPStyleEnum.Check:
                            {
                                // The check mark is defined in a unit square. Translation and
                                // scaling stretch it to the rectangle, so a pen width of 0.05 is
                                // five percent of the scaled size.
                                g.TranslateTransform(originalRect.X, originalRect.Y);
                                g.ScaleTransform(originalRect.Width, originalRect.Height);
                                pen.Width = 0.05f;
                                pen.MiterLimit = 0.21f;
                                pen.StrokeLineJoin = PDFLineJoin.Round;
                                pen.StrokeLineCap = PDFLineCap.Butt;

                                using (IPDFGraphicsPath path = g.CreateGraphicsPath())
                                {
                                    path.AddBezier(0.80526316f, 0.97764707f, 0.5005263f, 0.71588236f, 0.3273684f, 0.34529412f, 0.31368423f, 0.32705882f);
                                    path.AddBezier(0.31368423f, 0.32705882f, 0.3036842f, 0.35647058f, 0.25210527f, 0.5229412f, 0.24894737f, 0.5835294f);
                                    path.AddBezier(0.24894737f, 0.5835294f, 0.15736842f, 0.5305882f, 0.01631579f, 0.52f, 0.01631579f, 0.52f);
                                    path.AddBezier(0.01631579f, 0.52f, 0.01631579f, 0.52f, 0.17263158f, 0.29588234f, 0.30894735f, 0.01764706f);
                                    path.AddBezier(0.30894735f, 0.01764706f, 0.3168421f, 0.018823529f, 0.40210527f, 0.41764706f, 0.98157895f, 0.7911765f);
                                    path.AddBezier(0.98157895f, 0.7911765f, 0.8589474f, 0.8835294f, 0.80315787f, 0.97588235f, 0.80526316f, 0.97764707f);
                                    path.CloseFigure();

                                    using (var b = g.CreateBrush(fillClr))
                                    {
                                        g.FillPath(b, path);
                                        g.DrawPath(pen, path);
                                    }
                                }
                            }
                            break;
                        case StampNoAPStyleEnum.X:
                            {
                                // The cross uses the same unit square and pen settings as the
                                // check mark.
                                g.TranslateTransform(originalRect.X, originalRect.Y);
                                g.ScaleTransform(originalRect.Width, originalRect.Height);

                                pen.Width = 0.05f;
                                pen.MiterLimit = 0.21f;
                                pen.StrokeLineJoin = PDFLineJoin.Round;
                                pen.StrokeLineCap = PDFLineCap.Butt;

                                using (IPDFGraphicsPath path = g.CreateGraphicsPath())
                                {
                                    path.AddLines(new PointF[] { new PointF(0.9745f, 0.87f),
                                                                 new PointF(0.873f, 0.9715f),
                                                                 new PointF(0.499f, 0.598f),
                                                                 new PointF(0.1285f, 0.969f), 
                                                                 new PointF(0.027f, 0.8675f),
                                                                 new PointF(0.3975f, 0.4965f),
                                                                 new PointF(0.0265f, 0.1255f),
                                                                 new PointF(0.128f, 0.024f), 
                                                                 new PointF(0.499f, 0.395f), 
                                                                 new PointF(0.8725f, 0.0215f), 
                                                                 new PointF(0.974f, 0.123f),
                                                                 new PointF(0.6005f, 0.4965f),
                                                                 new PointF(0.9745f, 0.87f)});
                                    path.CloseFigure();

                                    using (var b = g.CreateBrush(fillClr))
                                    {
                                        g.FillPath(b, path);
                                        g.DrawPath(pen, path);
                                    }
                                }
                            }
                            break;
                        case StampNoAPStyleEnum.Flag:
                            {
                                // Path with a Triangle on the left
                                originalRect.Inflate(-1, -1);
                                // The flag outline comes from BuildRoundedFlag. The label is drawn
                                // in black after ApplyColor, unlike the text style, which uses the
                                // base colour.
                                using (IPDFGraphicsPath path = new PDFGraphicsPathGDI(GraphicUtil.BuildRoundedFlag(originalRect, Math.Min(originalRect.Width, originalRect.Height) / 8)))
                                {
                                    // Strip out the left triangle by inflating the rect by the height / 2
                                    // which is half of the height (x2) we know would be the case if we 
                                    // created the triangle ourselves.
                                    float h2 = originalRect.Height / 2;
                                    var stripRect = new RectangleF(originalRect.X + h2,
                                                                   originalRect.Y,
                                                                   originalRect.Width - h2,
                                                                   originalRect.Height);

                                    using (var b = g.CreateBrush(fillClr))
                                    {
                                        g.FillPath(b, path);
                                        g.DrawPath(pen, path);
                                        if (!string.IsNullOrEmpty(stampText))
                                        {
                                            DrawStampText(g, stampText, stripRect, pDrawParams.ApplyColor(Color.Black));
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }

                // Restore transforms to move on
                g.Transform = stampMatrix;
            }
        }

        private void MeasureString(string pString, out float pWidth, out float pHeight)
        {
            // Width at font size 1 in Helvetica-BoldOblique. The height is a fixed 1.4.
            AFontItem oStd = m_oDoc.Documents.FontCache.Standard14Fonts["Helvetica-BoldOblique"];
            AFont font = oStd.Font;

            pWidth = FontRenderer.MeasureStringWidth(font, pString, 1);
            pHeight = 1.4f;
        }

        // Two main-stay stamp types use a phrase in all-caps with a bigger top
        // similar to Serif font but with the no-serif appearance.
        private void DrawStampText(APDFGraphics g, string pText, RectangleF pRectangle, Color pColor)
        {
            using (IPDFBrush pBrush = g.CreateBrush(pColor))
            {
                AFontItem oStd = m_oDoc.Documents.FontCache.Standard14Fonts["Helvetica-BoldOblique"];
                AFont font = oStd.Font;
                // The margin is one fifth of the shorter side on every edge. The font size fits
                // the width and is then capped by the height. Example: 200x50 with a margin of 10
                // and a text width of 5 gives 180/5 = 36, capped to 30.
                float minLength = Math.Min(pRectangle.Width, pRectangle.Height);
                // Provide some extra space between the text and the edges of the
                // border.
                float spacing = minLength / 5;
                float width = FontRenderer.MeasureStringWidth(font, pText, 1);
                float fsize = (pRectangle.Width - (spacing * 2)) / width;
                if (fsize > pRectangle.Height - (spacing * 2))
                {
                    fsize = pRectangle.Height - (spacing * 2);
                }

                // Text height comes from the ascent per 1000 font units. y places the baseline so
                // that the ascent is centred vertically.
                float height = oStd.Ascent / 1000f * fsize;
                float y = pRectangle.Y + ((pRectangle.Height - height) / 2) + height;

                // Mirrors vertically about the rectangle's middle line before the text position
                // and size are applied.
                using (Matrix m = new Matrix(1, 0, 0, -1, 0, (2 * (pRectangle.Y + (pRectangle.Height / 2)))))
                {
                    g.MultiplyTransform(m);

                    // Half of the unused width is added to centre the text horizontally.
                    float remainder = (pRectangle.Width - (spacing * 2) - (fsize * width)) / 2;

                    g.TranslateTransform(pRectangle.X + spacing + remainder, y);
                    g.ScaleTransform(fsize, fsize);

                    FontRenderer.DrawString(g, font, pBrush, pText, (int)fsize);
                }
            }
        }
        #endregion

        /// <summary>
        /// Very similar to the brx runtime, but strips away PDFWriter and renders directly to a form object.
        /// </summary>
        internal class TSPDFChannel : ATSChannel
        {
            /// <summary>
            /// Form that receives every generated resource: fonts, images, graphics states and
            /// patterns.
            /// </summary>
            private FormObject m_oFormObject;
            private PDFContentBuilder m_PCB;
            /// <summary>
            /// Accumulated cm matrix. It is written to content only before an image is placed.
            /// m_MatrixStack keeps copies so Push and Pop restore it.
            /// </summary>
            private Matrix m_CurrentMatrix;
            private Stack<Matrix> m_MatrixStack;

            /// <summary>
            /// Starts with the identity matrix and one saved copy on the stack.
            /// </summary>
            public TSPDFChannel(FormObject pFormObject, PDFContentBuilder pPCB)
            {
                m_oFormObject = pFormObject;
                m_PCB = pPCB;
                m_CurrentMatrix = new Matrix();
                m_MatrixStack = new Stack<Matrix>();
                m_MatrixStack.Push(m_CurrentMatrix.Clone());
            }

            /// <summary>
            /// Appearance box and matrix commands are ignored.
            /// </summary>
            protected override void SetAPBox(CommandState pCommandState, double pX, double pY, double pWidth, double pHeight) { }

            protected override void SetAPMatrix(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF) { }

            protected override void SetCM(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF)
            {
                // cm is appended only to the tracked matrix, not written here. TransformMatrix
                // writes it when an image is placed.
                Matrix cm = new Matrix((float)pA, (float)pB, (float)pC, (float)pD, (float)pE, (float)pF);
                m_CurrentMatrix.Multiply(cm, MatrixOrder.Append);
            }

            private void TransformMatrix()
            {
                float[] m = m_CurrentMatrix.Elements;
                m_PCB.TransformMatrix(m[0], m[1],
                                      m[2], m[3],
                                      m[4], m[5]);
            }

            protected override void SetTM(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF)
            {
                m_PCB.TextMatrix((float)pA, (float)pB, (float)pC, (float)pD, (float)pE, (float)pF);
            }

            protected override void SetColorStroke(CommandState pCommandState, double pR, double pG, double pB)
            {
                m_PCB.SetStrokeRGB((float)pR, (float)pG, (float)pB);
            }

            protected override void SetColorFill(CommandState pCommandState, double pR, double pG, double pB)
            {
                m_PCB.SetFillRGB((float)pR, (float)pG, (float)pB);
            }

            protected override void SetGrayStroke(CommandState pCommandState, double pGray)
            {
                m_PCB.SetStrokeGray((float)pGray);
            }

            protected override void SetGrayFill(CommandState pCommandState, double pGray)
            {
                m_PCB.SetFillGray((float)pGray);
            }

            protected override void SetPenWidth(CommandState pCommandState, double pWidth)
            {
                m_PCB.SetLineWidth((float)pWidth);
            }

            protected override void SetLineCap(CommandState pCommandState, int pLineCap)
            {
                m_PCB.SetLineCap(pLineCap);
            }

            protected override void SetLineJoin(CommandState pCommandState, int pLineJoin)
            {
                m_PCB.SetLineJoin(pLineJoin);
            }

            protected override void SetGraphicsState(CommandState pCommandState, int pBlendMode, double pAlphaStroke, double pAlphaFill, bool pTextKnockout)
            {
                // Each call adds a new uniquely named ExtGState whose name starts with BBXGS, sets
                // its alpha and blend mode, then selects it in the content.
                PDFExtendedGraphicsState xgs = new PDFExtendedGraphicsState();
                string xgsName = m_oFormObject.GenerateUniqueResourceName(
                            "ExtGState",
                            BRX_EXTENDED_GRAPHICSSTATE_NAME);

                m_oFormObject.AddResource(
                            "ExtGState",
                            xgsName,
                            xgs.GetDict());

                xgs.AlphaStroke = (float)pAlphaStroke;
                xgs.AlphaFill = (float)pAlphaFill;
                xgs.BlendMode = (BlendModeEnum)pBlendMode;

                m_PCB.SetGraphicsState(xgsName);
            }

            protected override void SetAxialGradient(
                CommandState pCommandState,
                PointF p1,
                PointF p2,
                Color c1,
                Color c2,
                bool pOutline)
            {
                // Channels are scaled from 0-255 to 0-1, so 255 becomes 1. An exponential function
                // with exponent 1 over domain 0-1 blends c1 into c2 and is wrapped in an axial
                // shading and a pattern named from BBPTRN, which becomes the fill colour.
                float red1 = (float)c1.R / 255;
                float green1 = (float)c1.G / 255;
                float blue1 = (float)c1.B / 255;
                float red2 = (float)c2.R / 255;
                float green2 = (float)c2.G / 255;
                float blue2 = (float)c2.B / 255;

                Document doc = m_oFormObject.Document;

                float[] domain = { 0, 1 };
                AFunction func = new FuncExpo(doc, domain, new float[] { red1, green1, blue1 }, new float[] { red2, green2, blue2 }, 1.0f);

                AShading shadingAxial = new ShadingAxial(m_oFormObject.Document, m_oFormObject, func, p1, p2);

                PatternShading patDict = new PatternShading(m_oFormObject.Document, m_oFormObject, shadingAxial);
                string patternResource = m_oFormObject.GenerateUniqueResourceName("Pattern", "BBPTRN");

                m_oFormObject.AddResource("Pattern", patternResource, patDict.Dict);

                m_PCB.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
                m_PCB.SetFillColor(patternResource);
            }

            protected override void DrawMoveTo(CommandState pCommandState, double pX, double pY)
            {
                m_PCB.MoveTo((float)pX, (float)pY);
            }

            protected override void DrawLineTo(CommandState pCommandState, double pX, double pY)
            {
                m_PCB.LineTo((float)pX, (float)pY);
            }

            protected override void DrawCurveTo(CommandState pCommandState, double pX1, double pY1, double pX2, double pY2, double pX3, double pY3)
            {
                m_PCB.CurveTo((float)pX1, (float)pY1, (float)pX2, (float)pY2, (float)pX3, (float)pY3);
            }

            /// <summary>
            /// The B form maps to the CurveToY operator and the E form to CurveToV.
            /// </summary>
            protected override void DrawCurveToB(CommandState pCommandState, double pX1, double pY1, double pX3, double pY3)
            {
                m_PCB.CurveToY((float)pX1, (float)pY1, (float)pX3, (float)pY3);
            }

            protected override void DrawCurveToE(CommandState pCommandState, double pX2, double pY2, double pX3, double pY3)
            {
                m_PCB.CurveToV((float)pX2, (float)pY2, (float)pX3, (float)pY3);
            }

            protected override void DrawClosePath(CommandState pCommandState)
            {
                m_PCB.ClosePath();
            }

            protected override void DrawRect(CommandState pCommandState, double pX, double pY, double pWidth, double pHeight)
            {
                m_PCB.Rectangle((float)pX, (float)pY, (float)pWidth, (float)pHeight);
            }

            protected override void Stroke(CommandState pCommandState, bool pClosePath)
            {
                if (pClosePath)
                {
                    m_PCB.CloseStroke();
                }
                else
                {
                    m_PCB.Stroke();
                }
            }

            protected override void Fill(CommandState pCommandState, bool pStroke, bool pNonZeroWinding)
            {
                // Close down the path and determine what fill mode we want to use.
                if (pStroke)
                {
                    if (pNonZeroWinding)
                    {
                        m_PCB.CloseFillStroke();
                    }
                    else
                    {
                        m_PCB.CloseFillOddEvenStroke();
                    }
                }
                else
                {
                    if (pNonZeroWinding)
                    {
                        m_PCB.Fill();
                    }
                    else
                    {
                        m_PCB.FillOddEven();
                    }
                }
            }

            protected override void Clip(CommandState pCommandState, bool pNonZeroWinding)
            {
                if (pNonZeroWinding)
                {
                    m_PCB.Clip();
                }
                else
                {
                    m_PCB.ClipOddEven();
                }
            }

            protected override void TextBegin(CommandState pCommandState, double pX, double pY, string pFontName, double pFontSize)
            {
                // Begins a text object, sets the font, then moves to the start position.
                m_PCB.BeginText();

                TextFont(pCommandState, pFontName, pFontSize);

                m_PCB.TextStartLine((float)pX, (float)pY);
            }

            protected override void TextBegin(CommandState pCommandState, double pX, double pY, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise)
            {
                m_PCB.BeginText();

                TextFont(pCommandState, pFontName, pFontSize, pCharSpace, pWordSpace, pHoriScale, pLeading, pRender, pRise);

                m_PCB.TextStartLine((float)pX, (float)pY);
            }

            protected override void TextMoveTo(CommandState pCommandState, double pX, double pY)
            {
                m_PCB.TextStartLine((float)pX, (float)pY);
            }

            protected override void TextFont(CommandState pCommandState, string pFontName, double pFontSize)
            {
                // The font is looked up by name among the Standard 14 fonts, embedded into the
                // form, and selected by its resource name.
                AFontItem font = m_oFormObject.Document.Documents.FontCache.Standard14Fonts[pFontName];
                PDFFontItem itemFont = m_oFormObject.EmbedFont(font);
                m_PCB.SetTextFont(itemFont.ResourceName, (float)pFontSize);
            }

            protected override void TextFont(CommandState pCommandState, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise)
            {
                TextFont(pCommandState, pFontName, pFontSize);

                // Spacing, scaling, leading, render mode and rise are set after the font, so they
                // override any earlier text state.
                m_PCB.SetTextCharSpace((float)pCharSpace);
                m_PCB.SetTextWordSpace((float)pWordSpace);
                m_PCB.SetTextHoriScale((float)pHoriScale);
                m_PCB.SetTextLeading((float)pLeading);
                m_PCB.SetTextRenderMode(pRender);
                m_PCB.SetTextRise((float)pRise);
            }

            protected override void TextRender(CommandState pCommandState, int pRender)
            {
                m_PCB.SetTextRenderMode(pRender);
            }

            protected override void TextWrite(CommandState pCommandState, string pText)
            {
                m_PCB.TextShow(pText);
            }

            protected override void TextWrite(CommandState pCommandState, string pText, double pLeading)
            {
                // Leading is set before the text is shown, so it applies to later next-line
                // operators as well.
                m_PCB.SetTextLeading((float)pLeading);
                TextWrite(pCommandState, pText);
            }

            protected override void TextWrite(CommandState pCommandState, string pText, double pCharSpace, double pWordSpace, double pHoriScale, double pRise)
            {
                m_PCB.SetTextCharSpace((float)pCharSpace);
                m_PCB.SetTextWordSpace((float)pWordSpace);
                m_PCB.SetTextHoriScale((float)pHoriScale);
                m_PCB.SetTextRise((float)pRise);
                TextWrite(pCommandState, pText);
            }

            protected override void TextWriteLn(CommandState pCommandState, string pText)
            {
                m_PCB.TextShowNextLine(pText);
            }

            protected override void TextWriteFormat(CommandState pCommandState, string pText)
            {
                // at this point, the text has already been formatted and will be displayed
                // correctly.  Since no text/paragraph formatting is expected (it's pre-formatted),
                // send this text directly to the pdf stream.
                m_PCB.TextShow(pText);
            }

            protected override void TextWriteLns(CommandState pCommandState, string pText)
            {
                // Splits on both \n and \r, so a CRLF pair yields an empty entry that is written
                // as its own line. The first entry is shown in place and the rest on new lines.
                string[] lines = pText.Split('\n', '\r');
                bool first = true;

                foreach (string line in lines)
                {
                    if (first)
                    {
                        TextWrite(pCommandState, line);
                        first = false;
                    }
                    else
                    {
                        TextWriteLn(pCommandState, line);
                    }
                }
            }

            protected override void TextEnd(CommandState pCommandState)
            {
                m_PCB.EndText();
            }

            protected override void PutImageInline(CommandState pCommandState, string pFileName)
            {
                // Inline images are not supported.
            }

            protected override void PutImage(CommandState pComandState, string pFileName)
            {
                // The image file is loaded as a bitmap, added under a unique XObject name, the
                // tracked cm is written, and the image is painted with Do. The bitmap is disposed
                // afterwards.
                Bitmap b = Image.FromFile(pFileName) as Bitmap;
                string imageResource = m_oFormObject.GenerateUniqueResourceName(
                    "XObject",
                    "Image");

                m_oFormObject.Document.AddImage(m_oFormObject,
                                                b, 
                                                imageResource, 
                                                ImageTypeEnum.Bitmap);
                TransformMatrix();

                m_PCB.Do(imageResource);
                b.Dispose();
            }

            protected override void PutImage(CommandState pComandState, string pFileName, Color pMaskColor)
            {
                // Same as PutImage, with pMaskColor passed on to AddImage.
                Bitmap b = Image.FromFile(pFileName) as Bitmap;
                string imageResource = m_oFormObject.GenerateUniqueResourceName("XObject", "Image");

                m_oFormObject.Document.AddImage(m_oFormObject, b, imageResource, ImageTypeEnum.Bitmap, pMaskColor);
                TransformMatrix();

                m_PCB.Do(imageResource);
                b.Dispose();
            }

            protected override void UserCommand(CommandState pCommandState, string pCommand)
            {
                return;
            }

            protected override void Push(CommandState pCommandState)
            {
                // Content save and the matrix stack stay paired, so Pop restores the cm that was
                // current at the matching Push.
                m_PCB.Push();
                m_MatrixStack.Push(m_CurrentMatrix.Clone());
            }

            protected override void Pop(CommandState pPop)
            {
                m_PCB.Pop();
                m_CurrentMatrix = m_MatrixStack.Pop();
            }
        }
    }
}
