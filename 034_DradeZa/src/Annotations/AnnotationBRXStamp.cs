#define ERROR_REPORT
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Dependencies;
using DradeZa.Interfaces;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using DradeZa.Types;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities;
using Mirilix.Core.Logger.Contracts.Logging;
using Mirilix.Core.Utilities.GraphicsGL;
using DradeZa.PDFGraphics.Cleanse;
using Mirilix.Core.SharedUtilities.Util.Extensions;
using Mirilix.Plugin.Core.XFA;
using DradeZa.Legend;
using Mirilix.Core.Brand;
using Mirilix.Core.Graphics.Geometry;
using Mirilix.Plugins.AppsRegistrationUtil;
using Mirilix.Core.SharedUtilities.Extensions;
using System.Linq;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Stamp annotation built on the markup base class; it reads and writes the base fields
    /// m_rRectBox (placement on the page), m_rAPBBox (appearance bounding box), m_fRotation,
    /// m_oDict, m_oDoc and m_oPage, and adds its own scale, mirror, blend and space state on top.
    /// </summary>
    public class AnnotationBRXStamp : AnnotationMarkup
    {
        #region constants
        /// <summary>
        /// Fully qualified type name exposed as a public constant for callers that need to identify
        /// this annotation class by string.
        /// </summary>
        public const
            string NAME = "DradeZa.Annotations.AnnotationBRXStamp";

        /// <summary>
        /// Dictionary key holding the stamp name as a PDF name; ParseData reads it into m_sName and
        /// RebuildData writes it back or removes it when the name is null.
        /// </summary>
        private const
            string KEY_NAME = "Name";

        /// <summary>
        /// Key for the stamp file path, stored as an encoded text string. GetData writes it for
        /// non-export copies, TryGetStoredStampPath and RebuildData read it, and RebuildData
        /// removes it from the annotation dictionary once it has been consumed.
        /// </summary>
        private const
            string KEY_TMP_BRX_FILE = "TmpBRXFile";

        /// <summary>
        /// Key for a global stream holding a flate-compressed copy of the stamp file. RebuildData
        /// extracts it to a temp file when no usable path is known, and removes it when a file path
        /// is available.
        /// </summary>
        private const
            string KEY_TMP_BRX_STREAM = "TmpBRXStream";

        /// <summary>
        /// Key for a stored horizontal scale; when both scale keys are present ParseData takes them
        /// instead of computing a scale from the form matrix. RebuildData removes both keys.
        /// </summary>
        private const
            string KEY_TMP_SCALE_X = "TmpScaleX";

        private const
            string KEY_TMP_SCALE_Y = "TmpScaleY";

        /// <summary>
        /// Marker written by GetData for every non-export copy; SetData treats scale data without
        /// this marker as older data and drops the border style key.
        /// </summary>
        private const
            string KEY_TMP_BORDER_INDICATOR = "TmpBorderIndicator";

        private const
            string KEY_SPACE_TITLE = "SpaceTitle";

        private const
            string KEY_SPACE_PATH = "SpacePath";

        /// <summary>
        /// Key whose value is an indirect reference to a page space linked to this stamp;
        /// RebuildData and Delete find the space by comparing this reference against the page's
        /// spaces.
        /// </summary>
        private const
            string KEY_SPACE = "Space";

        /// <summary>
        /// Key for the interior colour array; ParseData turns it into m_oInteriorColor and
        /// RebuildData writes it only when that colour is not transparent.
        /// </summary>
        private const
            string KEY_SPACE_COLOR = "IC";

        /// <summary>
        /// Marker meaning the page rotation has already been added into m_fRotation; RebuildData
        /// adds the stamp page's rotation once and then sets this key so later rebuilds do not add
        /// it again.
        /// </summary>
        private const
            string KEY_STAMP_PAGE_ROTATION_APPLIED = "StampPageRotationApplied";

        /// <summary>
        /// Marker meaning the opacity has already been settled; RebuildData only applies the stamp
        /// file's default opacity while this key is absent, and the Opacity setter writes it to
        /// keep a user value.
        /// </summary>
        private const
            string KEY_SET_OPACITY_FROM_STAMP_FILE = "SetOpacityFromStampFile";

        /// <summary>
        /// Key persisting m_bMirrorHorizontal; RebuildData writes it only when the flag is true and
        /// removes it otherwise, and ParseData treats a missing key as false.
        /// </summary>
        private const
            string KEY_MIRROR_HORIZONTAL = "MirrorHorizontal";

        private const
            string KEY_MIRROR_VERTICAL = "MirrorVertical";

        /// <summary>
        /// Value stored under KEY_IT for snapshot stamps; ParseData sets m_bSnapshot only when the
        /// stored name equals this string.
        /// </summary>
        private const
            string STAMP_TYPE_SNAPSHOT = "StampSnapshot";

        /// <summary>
        /// Name of the extended graphics state resource holding the stamp's fill alpha and blend
        /// mode; ParseData reads opacity and blend mode from it and RebuildData resets or restores
        /// its values when a new wrapper is built.
        /// </summary>
        public const
            string BRX_EXTENDED_GRAPHICSSTATE_NAME = "BBXGS";
        #endregion

        #region constants and embedded types

        /// <summary>
        /// Placement values passed to ApplyStamp. X and Y are offsets measured from the corner or
        /// edge named by Origin, StampSize is the unscaled stamp size, and Scale applies equally to
        /// both axes.
        /// </summary>
        public struct StampAppearance
        {
            public BBSizeF StampSize;

            public float X;

            public float Y;

            public float Rotation;

            /// <summary>
            /// Uniform scale factor; ApplyStamp multiplies StampSize by it to size the rect box and
            /// stores it as both ScaleX and ScaleY.
            /// </summary>
            public float Scale;

            public float Opacity;

            /// <summary>
            /// Chooses which page corner or edge X and Y are measured from; ApplyStamp converts
            /// every origin except the top-left cases to a top-left based offset.
            /// </summary>
            public AnchorPosition Origin;

            public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode;

            /// <summary>
            /// Plain field-by-field constructor; no value is checked or normalised here, so
            /// ApplyStamp receives exactly what the caller passes.
            /// </summary>
            public StampAppearance(BBSizeF pStampSize, float pX, float pY, float pRotation, float pScale, float pOpacity, AnchorPosition pOrigin, Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum pBlendMode)
            {
                StampSize = pStampSize;
                X = pX;
                Y = pY;
                Rotation = pRotation;
                Scale = pScale;
                Opacity = pOpacity;
                Origin = pOrigin;
                BlendMode = pBlendMode;
            }
        }
        #endregion

        #region privates

        /// <summary>
        /// Path of the stamp file to load. The setter marks a content rebuild, SetData clears it,
        /// and RebuildData may fill it from the stored path key when that file exists.
        /// </summary>
        private string m_sBRXFileName = null;

        #region MRD #430237  Optimize AnnotationBRXStamp for sever data fetcher

        /// <summary>
        /// Optional stamp wrapper supplied to ApplyStamp; when set, RebuildData opens this wrapper
        /// instead of creating a new one from the file path.
        /// </summary>
        private DradeZa.Stamp.StampWrapper m_oBRXStampWrapper = null;

        #endregion MRD #430237  Optimize AnnotationBRXStamp for sever data fetcher

        /// <summary>
        /// Stamp name read from the Name key; RebuildData replaces it with the name reported by the
        /// stamp document and the fallback renderer uses it to pick its artwork.
        /// </summary>
        private string m_sName = null;

        /// <summary>
        /// When true, RebuildData reloads the stamp file even if an appearance already exists. It
        /// is set by a changed file name or when a stored path or embedded stream is found, and
        /// cleared after the load branch runs.
        /// </summary>
        private bool m_bRebuildPCB = false;

        /// <summary>
        /// Set at the start of ParseData and cleared on resource release, so ProcessLoadResources
        /// parses only once per load cycle.
        /// </summary>
        private bool m_bLoaded = false;

        /// <summary>
        /// Ratio of the displayed width to the width of m_rRectangle; zero means the scale is not
        /// known yet, and GetData then omits it.
        /// </summary>
        private float m_fScaleX = 0f;

        private float m_fScaleY = 0f;

        /// <summary>
        /// Mirror state toggled by Mirror; it flips the form matrix in RebuildFormObjectStamp and
        /// changes which corners count as the top edge for the rotation handle.
        /// </summary>
        private bool m_bMirrorHorizontal = false;

        private bool m_bMirrorVertical = false;

        /// <summary>
        /// True for stamps made from a page snapshot; persisted as KEY_IT with the snapshot value
        /// and read back from it in ParseData.
        /// </summary>
        private bool m_bSnapshot = false;

        /// <summary>
        /// Blend mode applied to the stamp; ParseData resets it to Normal and then reads it from
        /// the appearance's graphics state, and RebuildData may replace it with the stamp file's
        /// default.
        /// </summary>
        private Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum m_eBlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;

        /// <summary>
        /// Set by the BlendMode setter so the next RebuildData keeps the chosen mode instead of the
        /// stamp file default; RebuildData clears it at its end.
        /// </summary>
        private bool m_bForceBlendMode = false;

        //Stamp file size
        private BBRectangleF m_rRectangle;

        //Space associated with the stamp
        private string m_sSpaceTitle = null;

        /// <summary>
        /// Outline of the linked page space in the stamp's own coordinates; RebuildData maps it
        /// through the annotation matrix to reposition the space.
        /// </summary>
        private List<PolyPointItem> m_oSpacePath = null;

        /// <summary>
        /// Set after this instance creates a linked space; if a later rebuild cannot find that
        /// space again, RebuildData removes the link data instead of creating another space.
        /// </summary>
        private bool m_bSpaceCreated = false;

        #endregion

        #region publics

        public override AnnotationTypeEnu TYPE
        {
            get
            {
                return AnnotationTypeEnu.Stamp;
            }
        }
        #endregion

        /// <summary>
        /// Wraps an annotation dictionary that already exists in the document; content rebuild
        /// starts switched off until a file name is assigned or found.
        /// </summary>
        internal AnnotationBRXStamp(Page pParent, DradeZa.PDFTypes.PDFDictionary pDict) : base(pParent, pDict)
        {
            m_bRebuildPCB = false;
        }

        /// <summary>
        /// Creates a stamp with no dictionary yet, as ApplyStamp does through the page's annotation
        /// collection.
        /// </summary>
        internal AnnotationBRXStamp(Page pParent) : base(pParent)
        {
            m_bRebuildPCB = false;
        }
        #region Resourcing

        /// <summary>
        /// Parses the dictionary with stream building and user-unit scaling only when nothing is
        /// loaded; ParseData sets m_bLoaded before anything else, so repeated load requests do no
        /// work.
        /// </summary>
        internal override void ProcessLoadResources()
        {
            //Already has preloaded resources.
            if (!m_bLoaded)
                ParseData(true, true);
        }

        /// <summary>
        /// Clears the loaded flag before the base release so the next ProcessLoadResources parses
        /// the dictionary again.
        /// </summary>
        internal override void ProcessReleaseResources()
        {
            m_bLoaded = false;
            base.ProcessReleaseResources();
        }
        #endregion

        #region properties
        /// <summary>
        /// Stamps start with no border; a border appears only when a width is set, and RebuildData
        /// then adds a graphics-state wrapper and a clip rectangle.
        /// </summary>
        protected override float DefaultBorderWidth
        {
            get
            {
                return 0;
            }
        }
        
        /// <summary>
        /// Whether this stamp includes it's AP data in FDF exports.
        /// </summary>
        public override bool FDFIncludeAPData => true;

        /// <summary>
        ///  BRX filename
        /// </summary>
        public string BRXFileName
        {
            get
            {
                return m_sBRXFileName;
            }
            // Marks a content rebuild only when the path actually changes, so assigning the same
            // path again does not force the stamp file to be reloaded.
            set
            {
                if (m_sBRXFileName != value)
                {
                    m_sBRXFileName = value;
                    m_bRebuildPCB = true;
                }
            }
        }

        /// <summary>
        ///  True if this is a BRX stamp.
        /// </summary>

        public bool IsBRXStamp
        {
            get
            {
                // Case-sensitive comparison of the extension, so ".BRX" gives false, and a null
                // file name gives a null extension and therefore false.
                return Path.GetExtension(BRXFileName) == ".brx";
            }
        }

        /// <summary>
        /// The name of this stamp
        /// </summary>
        public string Name
        {
            get
            {
                return m_sName;
            }
            set
            {
                m_sName = value;
            }
        }

        /// <summary>
        ///  The top left corner of the rectangle specified in PDF units.  Note that
        ///  the width and heights will differ from the width and height in the size properties
        ///  when using BeThereTrue content.
        /// </summary>
        public BBRectangleF RectangleF
        {
            // Gets or sets the base rect box directly; setting it does not call Edit or Rebuild,
            // so callers such as ApplyStamp rebuild afterwards.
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
        /// The bounding box of the contents of the stamp, as seen in the stamp generator.
        /// </summary>
        public BBRectangleF BBox
        {
            get
            {
                // Returns m_rRectangle, which ParseData and RebuildData set from the appearance or
                // stamp page size and which all scale factors are measured against.
                return m_rRectangle; // this is the absolute correct size of the stamp form object.
            }
        }

        /// <summary>
        ///  Horizontal scale factor, 1.0 means full size, 0.5 means half, and 2.0 means double.
        /// </summary>
        public float ScaleX
        {
            get
            {
                return m_fScaleX;
            }
            // Setting the scale does not rebuild; RebuildFormObjectStamp multiplies the bounding
            // box by it on the next rebuild.
            set
            {
                m_fScaleX = value;
            }
        }

        /// <summary>
        ///  Vertical scale factor, 1.0 means full size, 0.5 means half, and 2.0 means double.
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
        ///  Mirroring the Horizontal
        /// </summary>
        public bool MirrorHorizontal
        {
            get { return m_bMirrorHorizontal; }
        }

        /// <summary>
        ///  Mirroring the Vertical
        /// </summary>
        public bool MirrorVertical
        {
            get { return m_bMirrorVertical; }
        }

        /// <summary>
        /// Toggles the chosen flag, so mirroring twice in the same direction restores the original;
        /// other modes are ignored, and nothing is edited or rebuilt here.
        /// </summary>
        public override void Mirror(MirrorModeEnum pMode)
        {
            switch (pMode)
            {
                case MirrorModeEnum.Horizontal:
                    m_bMirrorHorizontal = !m_bMirrorHorizontal;
                    break;
                case MirrorModeEnum.Vertical:
                    m_bMirrorVertical = !m_bMirrorVertical;
                    break;
            }
        }

        /// <summary>
        ///  True if this is a snapshot.
        /// </summary>
        public bool Snapshot
        {
            get { return m_bSnapshot; }
            set { m_bSnapshot = value; }
        }

        // Returns true if this stamp is a legend.
        public bool IsMarkupLegend
        {
            // A stamp counts as a legend only when it carries a legend dictionary that
            // MarkupLegend accepts; legends lose their stretch and rotate handles and draw a
            // legend preview in DrawProperties.
            get
            {
                return (m_oDict.ContainsKey("BSILegend") &&
                    MarkupLegend.IsSupportedLegendDict(m_oDict["BSILegend"]));
            }
        }

        public override float Opacity
        {
            get { return base.Opacity; }
            set
            {
                // Writing false under the opacity marker records that an opacity exists, so
                // RebuildData will not overwrite this value with the stamp file's default opacity.
                m_oDict[KEY_SET_OPACITY_FROM_STAMP_FILE] = new PDFBool(false);
                base.Opacity = value;
            }
        }

        public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode
        {
            get { return m_eBlendMode; }
            set
            {
                // Marks the blend mode as forced so the next RebuildData keeps it; without this
                // flag a rebuild that loads the stamp file takes the file's default blend mode.
                m_eBlendMode = value;
                m_bForceBlendMode = true;
            }
        }

        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                // Property set offered to editors for stamps; mirror and layout size are included
                // because this class overrides Mirror and LayoutSize.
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
        /// <summary>
        /// Reads the stamp file path out of serialized annotation data without creating an
        /// annotation. Empty input, text that does not parse to a dictionary, or a dictionary
        /// without a string under the path key all return false with a null path; for example data
        /// holding the path key with an encoded string returns true and the decoded text.
        /// </summary>
        public static bool TryGetStoredStampPath(string pData, out string pPath)
        {
            pPath = null;
            if (string.IsNullOrEmpty(pData))
            {
                return false;
            }
            var dict = PDFObject.ParseData(pData) as PDFDictionary;
            if (dict == null)
            {
                return false;
            }
            var s = dict[KEY_TMP_BRX_FILE] as PDFString;
            if (s != null)
            {
                var str = new PDFTextString(s);
                pPath = str.Value;
                return true;
            }
            return false;
        }
        #endregion

        #region load and save

        /// <summary>
        /// Fills an exchange dictionary in a fixed order: local-only items (stamp path, scales,
        /// markers, space and an embedded copy of the stamp file) unless exporting, then legend,
        /// mirror or rotation items by flag, then name, colour and type, and finally either a
        /// checksum or the appearance before the base class adds its own items.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            // Exports leave out all temporary and file-based items, so an exported stamp carries
            // only its appearance and standard keys.
            if ((pGetDataFlgs & GetDataFlgs.ForExport) != GetDataFlgs.ForExport)
            {
                if (m_sBRXFileName != null)
                    pDict[KEY_TMP_BRX_FILE] = new PDFTextString(m_sBRXFileName).Encode();

                // A zero scale means the scale is unknown, so it is not written; ParseData on the
                // receiving side then falls back to computing the scale from the form matrix.
                if (m_fScaleX != 0f)
                    pDict[KEY_TMP_SCALE_X] = new PDFNumberFloat(m_fScaleX);

                if (m_fScaleY != 0f)
                    pDict[KEY_TMP_SCALE_Y] = new PDFNumberFloat(m_fScaleY);

                GetDataItem(pDict, KEY_STAMP_PAGE_ROTATION_APPLIED);
                GetDataItem(pDict, KEY_SET_OPACITY_FROM_STAMP_FILE);
                // Written for every non-export copy; SetData uses its absence next to a stored
                // scale to recognise older data whose border style must be dropped.
                pDict[KEY_TMP_BORDER_INDICATOR] = new PDFBool(true);

                // Only set the space if there is actually a space to set.
                if ((pGetDataFlgs & GetDataFlgs.ForSummary) != GetDataFlgs.ForSummary &&
                    !string.IsNullOrEmpty(m_sSpaceTitle))
                {
                    pDict[KEY_SPACE_TITLE] = new PDFTextString(m_sSpaceTitle).Encode();
                    if (m_oSpacePath != null && m_oSpacePath.Count > 0)
                        pDict[KEY_SPACE_PATH] = Spaces.Space.EncodePath(m_oSpacePath);
                }

                // Opens the stamp file from its path; when it exists its bytes are
                // flate-compressed into a new stream and stored as a global item, so the target
                // receives its own copy of the stamp file.
                IFileSource src = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(m_sBRXFileName, false);
                if (src.FileExists())
                {
                    try
                    {
                        using (var inFile = src.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read))
                        {
                            PDFStream stm = new PDFStream();
                            stm.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                            stm.Compress(m_oDoc, inFile);
                            // On some non-encrypt docs, we're getting an Updated pointer (as opposed to a New)
                            //  for this object. As a just-in-case, let's just double-check the type of pointer for this
                            //  object before putting it into the document.
                            GetGlobalDataItemCreatePointer(pDict, stm, KEY_TMP_BRX_STREAM, pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults));
                        }
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                    }
                }
            }

            // The legend dictionary is copied only when custom data is requested.
            if (pGetDataFlgs.HasFlag(GetDataFlgs.IncludeCustomData) == true)
            {
                GetDataItem(pDict, "BSILegend");
            }

            // With drawing data the mirror flags travel along. Without it the rotation is forced
            // to zero and both markers are removed, so a receiver rebuilding through SetData adds
            // the page rotation again and takes the stamp file's default opacity.
            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                GetDataItem(pDict, KEY_MIRROR_HORIZONTAL);
                GetDataItem(pDict, KEY_MIRROR_VERTICAL);
            }
            else
            {
                pDict[KEY_ROTATION] = new PDFNumberInt(0);
                pDict.Remove(KEY_STAMP_PAGE_ROTATION_APPLIED);
                pDict.Remove(KEY_SET_OPACITY_FROM_STAMP_FILE);
            }

            GetDataItem(pDict, KEY_NAME);
            GetDataItem(pDict, KEY_SPACE_COLOR);
            GetDataItem(pDict, KEY_IT);

            // For comparisons, stamps without a file path get a hex checksum of their normal
            // appearance content, so differences in artwork are detected without adding global
            // objects.
            if ((pGetDataFlgs & GetDataFlgs.ForCompare) == GetDataFlgs.ForCompare)
            {
                if (m_sBRXFileName == null)
                {
                    AppearanceStream a = this.AppearanceStreamManager.Normal;
                    if (a != null)
                    {
                        FormObject f = a.FormObject;
                        PDFStream pdfstream = null;
                        if (f != null)
                        {
                            pdfstream = f.PDFStream;
                        }
                        if (pdfstream != null)
                        {
                            string s = pdfstream.DataBlock.ComputeChecksum();
                            pDict["APChecksum"] = new PDFString(s, PDFStringEncodeEnum.HexString);
                        }
                    }
                }
            }
            else // can't add any global objects if we're comparing, that could cause problems for linking, etc.
            {
                // Outside comparisons the appearance itself is copied as a global item.
                GetGlobalDataItem(pDict, KEY_AP, pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults));
            }

            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// Copies persisted keys into the annotation dictionary. The embedded stream key is copied
        /// before the appearance check, because when a stream arrives the appearance is skipped and
        /// RebuildData regenerates the artwork from the stream.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_TMP_BRX_FILE);
            SetDataItem(pDict, KEY_TMP_SCALE_X);
            SetDataItem(pDict, KEY_TMP_SCALE_Y);
            SetDataItem(pDict, KEY_SPACE_TITLE);
            SetDataItem(pDict, KEY_SPACE_PATH);

            // Data with a stored scale but no border indicator is treated as older data, and its
            // border style is dropped so no border is drawn around it.
            if (pDict.ContainsKey(KEY_TMP_SCALE_X) && !pDict.ContainsKey(KEY_TMP_BORDER_INDICATOR))
                pDict.Remove(KEY_BS);

            SetDataItem(pDict, "BSILegend");

            SetGlobalDataItem(pDict, KEY_TMP_BRX_STREAM);
            // Clearing the path makes RebuildData use the stored path key when that file exists,
            // or otherwise the embedded stream.
            m_sBRXFileName = null;

            SetDataItem(pDict, KEY_NAME);
            SetDataItem(pDict, KEY_IT);
            SetDataItem(pDict, KEY_SPACE_COLOR);
            SetDataItem(pDict, KEY_MIRROR_HORIZONTAL);
            SetDataItem(pDict, KEY_MIRROR_VERTICAL);
            if (!m_oDict.ContainsKey(KEY_TMP_BRX_STREAM))
            {
                SetGlobalDataItem(pDict, KEY_AP);
            }
            SetDataItem(pDict, KEY_STAMP_PAGE_ROTATION_APPLIED);
            SetDataItem(pDict, KEY_SET_OPACITY_FROM_STAMP_FILE);
            base.SetData(pDict);
        }

        /// <summary>
        /// Tells callers that this annotation's exported data already contains its appearance
        /// stream.
        /// </summary>
        public override bool DataIncludesAPStream
        {
            get
            {
                return true;
            }
        }
        public override bool GlobalResNeededForDefault
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region control points

        /// <summary>
        /// Sets the subtype to stamp on a newly created default dictionary, after the base
        /// defaults.
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();

            m_oDict[KEY_SUBTYPE] = new PDFName(ANNOT_STAMP);
        }

        /// <summary>
        /// Hit area is the four corners of the appearance bounding box mapped through the
        /// annotation matrix, so it follows rotation and mirroring of the drawn stamp.
        /// </summary>
        public override DradeZa.Dependencies.IHitTester GetHitTester(int pDocRotation, float pScale, float pBaseScale)
        {
            BBPointF[] pts = PDFRectangle.RectangleFToPointFArray(m_rAPBBox);
            ThroughTheAAMatrix(pts);
            return DradeZa.Dependencies.WinHitTestFactory.CreatePointsHitTester(pts);
        }

        /// <summary>
        /// Resizes the stamp by dragging one handle. Points are mapped back through the annotation
        /// matrix so edits happen along the stamp's own axes, a new four-corner outline is built,
        /// and the handle opposite the dragged one becomes the anchor. The outline is then mapped
        /// forward, rotated back by the stamp and page rotation about its centre, and its bounding
        /// size divided by m_rRectangle gives the new scales; for example an upright 200 by 50
        /// outline over a 100 by 50 rectangle gives 2 and 1.
        /// </summary>
        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
        {
            // A grouped scale handle resizes the whole group, which the base class handles.
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);
                return;
            }

            Edit();

            // get the current control points
            ControlPointData pCPD = ControlPointData;

            // ll stands for lower left
            BBPointF ptLL = BBPointF.Empty; // lower left
            BBPointF ptLR = BBPointF.Empty; // lower right
            BBPointF ptUL = BBPointF.Empty; // upper left
            BBPointF ptUR = BBPointF.Empty; // upper right

            // move this point to go thorugh our aa matrix
            BBPointF modifiedPoint = BackThroughTheAAMatrix(pPoint);
            BBPointF ll = BackThroughTheAAMatrix(pCPD.ControlPointLowerLeft.PointF);
            BBPointF ur = BackThroughTheAAMatrix(pCPD.ControlPointUpperRight.PointF);
            BBPointF ul = BackThroughTheAAMatrix(pCPD.ControlPointUpperLeft.PointF);
            BBPointF lr = BackThroughTheAAMatrix(pCPD.ControlPointLowerRight.PointF);

            // Corner drag: the dragged corner takes the new point, each adjacent corner keeps one
            // of its own coordinates and takes the other from the new point, and the opposite
            // corner stays put.
            if (pControlPoint == pCPD.ControlPointLowerLeft) // lower left
            {
                ptLL = modifiedPoint;
                ptUL = new BBPointF(modifiedPoint.X, ul.Y);
                ptLR = new BBPointF(lr.X, modifiedPoint.Y);
                ptUR = ur;

                // The opposite corner becomes the anchor, and the dragged handle is stored in page
                // coordinates, so RebuildFormObjectStamp centres the stamp between anchor and
                // moved handle.
                pCPD.AnchorPoint = pCPD.ControlPointUpperRight;
                pCPD.ControlPointLowerLeft.PointF = pPoint;
            }
            else if (pControlPoint == pCPD.ControlPointLowerRight) // lower right
            {
                ptLR = modifiedPoint;
                ptUR = new BBPointF(modifiedPoint.X, ur.Y);
                ptLL = new BBPointF(ll.X, modifiedPoint.Y);
                ptUL = ul;

                pCPD.AnchorPoint = pCPD.ControlPointUpperLeft;
                pCPD.ControlPointLowerRight.PointF = pPoint;
            }
            else if (pControlPoint == pCPD.ControlPointUpperLeft) // upper left
            {
                ptUL = modifiedPoint;
                ptLL = new BBPointF(modifiedPoint.X, ll.Y);
                ptUR = new BBPointF(ur.X, modifiedPoint.Y);
                ptLR = lr;

                pCPD.AnchorPoint = pCPD.ControlPointLowerRight;
                pCPD.ControlPointUpperLeft.PointF = pPoint;
            }
            else if (pControlPoint == pCPD.ControlPointUpperRight) // upper right
            {
                ptUR = modifiedPoint;
                ptLR = new BBPointF(modifiedPoint.X, lr.Y);
                ptUL = new BBPointF(ul.X, modifiedPoint.Y);
                ptLL = ll;

                pCPD.AnchorPoint = pCPD.ControlPointLowerLeft;
                pCPD.ControlPointUpperRight.PointF = pPoint;
            }
            else if (pControlPoint == pCPD.ControlPointStretchLeft)
            {
                // left side stretch
                ptLL = new BBPointF(modifiedPoint.X, ll.Y);
                ptUL = new BBPointF(modifiedPoint.X, ul.Y);
                ptLR = lr;
                ptUR = ur;
                pCPD.AnchorPoint = pCPD.ControlPointUpperRight;
                pCPD.ControlPointLowerLeft.PointF = ThroughTheAAMatrix(ptLL);
            }
            else if (pControlPoint == pCPD.ControlPointStretchRight)
            {
                // right side stretch
                ptLL = ll;
                ptUL = ul;
                ptLR = new BBPointF(modifiedPoint.X, lr.Y);
                ptUR = new BBPointF(modifiedPoint.X, ur.Y);
                pCPD.AnchorPoint = pCPD.ControlPointUpperLeft;
                pCPD.ControlPointLowerRight.PointF = ThroughTheAAMatrix(ptLR);
            }
            else if (pControlPoint == pCPD.ControlPointStretchTop)
            {
                // top side stretch
                ptLL = ll;
                ptUL = new BBPointF(ul.X, modifiedPoint.Y);
                ptLR = lr;
                ptUR = new BBPointF(ur.X, modifiedPoint.Y);
                pCPD.AnchorPoint = pCPD.ControlPointLowerLeft;
                pCPD.ControlPointUpperRight.PointF = ThroughTheAAMatrix(ptUR);
            }
            else if (pControlPoint == pCPD.ControlPointStretchBottom)
            {
                // bottom side stretch
                ptLL = new BBPointF(ll.X, modifiedPoint.Y);
                ptUL = ul;
                ptLR = new BBPointF(lr.X, modifiedPoint.Y);
                ptUR = ur;
                pCPD.AnchorPoint = pCPD.ControlPointUpperLeft;
                pCPD.ControlPointLowerRight.PointF = ThroughTheAAMatrix(ptLR);
            }

            // move the control points back through the page rotation
            BBPointF[] bounds = { ptUR, ptLR, ptUL, ptLL };
            ThroughTheAAMatrix(bounds);

            // use a bounding rectangle to get the new center of the stamp.
            BBPointF newCenter = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxPoints(bounds));

            BBMatrix m = BBMatrix.Identity;
            // Rotating by the stamp rotation plus page rotation about the new centre brings the
            // outline back upright, so its bounding box measures unrotated width and height.
            m.RotateAt(m_fRotation + m_oPage.Rotate, newCenter);
            GraphicUtil.TransformPoints(m, bounds);
            BBRectangleF rotbb = GraphicUtil.FindBoundingBoxPoints(bounds);

            // store the new width and height in m_FScaleX, Y.
            m_fScaleX = rotbb.Width / m_rRectangle.Width;
            m_fScaleY = rotbb.Height / m_rRectangle.Height;

            //Recalculate the control points.
            Rebuild();
        }

        /// <summary>
        /// Places the stamp inside a rescaled group. The centre is scaled about the group box
        /// origin and offset, the rect box keeps its size around the new centre, and the scale
        /// factors are multiplied; for example a centre X of 50 with group X 0, pScaleX 2 and
        /// offset 10 moves to 110.
        /// </summary>
        public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false)
        {
            Edit();

            BBPointF centre = m_rRectBox.FindCenter();

            BBPointF newCentre = new BBPointF(
                (centre.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                (centre.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);

            m_rRectBox = new BBRectangleF(newCentre.X - m_rRectBox.Width / 2, newCentre.Y - m_rRectBox.Height / 2, m_rRectBox.Width, m_rRectBox.Height);

            m_fScaleX = m_fScaleX * pScaleX;
            m_fScaleY = m_fScaleY * pScaleY;

            // When properties are scaled too, the smaller of the two factors goes to
            // ApplyScaleFactor, so uneven group scaling uses the more conservative factor.
            if (pScaleProperties)
            {
                ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
            }

            Rebuild();
        }

        /// <summary>
        /// Moves the rect box so its corner lands on pPoint without changing size; for example a
        /// box at (10, 20) moved to (30, 25) gives a delta of (-20, -5).
        /// </summary>
        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        { // overwrite base behavior
            Edit();

            // get the delta
            float deltaX = m_rRectBox.X - pPoint.X;
            float deltaY = m_rRectBox.Y - pPoint.Y;

            // The group centre moves with the stamp only when both group-centre moving is
            // requested and this stamp is a grouped parent.
            if (pMoveGroupCenter & IsGroupedParent == true)
                m_pGroupCenter = new BBPointF(m_pGroupCenter.X - deltaX, m_pGroupCenter.Y - deltaY);

            m_rRectBox =
                new BBRectangleF(
                    m_rRectBox.X - deltaX,
                    m_rRectBox.Y - deltaY,
                    m_rRectBox.Width,
                    m_rRectBox.Height);
            Rebuild();
        }

        public override void PositionNormalized(BBPointF pPoint, bool pMultiSelect)
        {
            // Delegates to the base helper that moves to a point while taking rotation into
            // account.
            MoveToAdjustRotation(pPoint);
        }

        /// <summary>
        /// On a page turned 90 or 270 degrees the rect box width and height are swapped before a
        /// rebuild, because the box is measured in page space while the stamp size is not.
        /// </summary>
        public override void PreRebuildNormalize()
        {
            float mirrorjunk;
            int rotate = Page.Rotate % 360;
            if (rotate == 90 || rotate == 270)
            {
                mirrorjunk = m_rRectBox.Width;

                m_rRectBox.Width = m_rRectBox.Height;
                m_rRectBox.Height = mirrorjunk;
            }
        }

        /// <summary>
        /// Swaps width and height when the original rotation is an odd quarter turn, then calls
        /// MoveTo with BBPointF.Empty and group-centre moving enabled, which repositions the box
        /// and runs Rebuild.
        /// </summary>
        public override void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            if ((pOriginalRotation % 180) == 90)
            {
                float mirrorjunk = m_rRectBox.Width;
                m_rRectBox.Width = m_rRectBox.Height;
                m_rRectBox.Height = mirrorjunk;
            }
            // After we adjust the width/height, we need to adjust the control points to relocate the bounding box plate.
            MoveTo(BBPointF.Empty, pMultiSelect, true);
        }

        public override BBSizeF LayoutSize
        {
            get
            {
                // Layout size is the unscaled stamp size times the scales; for example a 100 by 50
                // rectangle with scales 1.5 and 2 reports 150 by 100.
                return new BBSizeF(m_rRectangle.Width * m_fScaleX, m_rRectangle.Height * m_fScaleY);
            }
            // Turns a requested size into a handle drag: the ratio of the new size to the current
            // scaled size is applied to the current unrotated handle distance, and the handle
            // opposite the default anchor is pushed away from it. For example width 100 at scale 1
            // set to 150 gives a ratio of 1.5, an applied width of 150 and a move of 50 away from
            // the anchor.
            set
            {
                ControlPoint cpAnchor = ControlPointDefaultAnchor;
                ControlPoint cpOpposite = GetOppositeControlPoint(cpAnchor);
                BBPointF unrotAnchor = BackThroughTheAAMatrix(cpAnchor.PointF);
                BBPointF unrotOpposite = BackThroughTheAAMatrix(cpOpposite.PointF);
                float oldWidth = Math.Abs(unrotAnchor.X - unrotOpposite.X);
                float oldHeight = Math.Abs(unrotAnchor.Y - unrotOpposite.Y);

                // Calculate scales based on UserUnit dimensions
                float scaleX = (value.Width / m_rRectangle.Width) / m_fScaleX;
                float scaleY = (value.Height / m_rRectangle.Height) / m_fScaleY;
                float appliedWidth = oldWidth * scaleX;
                float appliedHeight = oldHeight * scaleY;

                // A change within LAYOUT_EPSILON is ignored, avoiding an edit and rebuild for
                // rounding noise.
                if (GraphicUtil.CompareSize(new BBSizeF(oldWidth, oldHeight), new BBSizeF(appliedWidth, appliedHeight), LAYOUT_EPSILON))
                    return;

                float dXDelta = appliedWidth - oldWidth;
                float dYDelta = appliedHeight - oldHeight;
                float newX, newY;
                // The sign of the move depends on which side of the anchor the opposite handle
                // sits, so the stamp grows away from the anchor in both cases.
                if (unrotOpposite.X > unrotAnchor.X) { newX = unrotOpposite.X + dXDelta; } else { newX = unrotOpposite.X - dXDelta; }
                if (unrotOpposite.Y > unrotAnchor.Y) { newY = unrotOpposite.Y + dYDelta; } else { newY = unrotOpposite.Y - dYDelta; }
                BBPointF normalizedNewPos = ThroughTheAAMatrix(new BBPointF(newX, newY));

                MoveControlPoint(cpOpposite, normalizedNewPos);
                return;
            }
        }
        #endregion

        #region load and save

        public override ControlPoint ControlPointDefaultAnchor
        {
            get
            {
                // Grouped parents use the base anchor; single stamps resize from their upper-left
                // handle by default.
                if (IsGroupedParent == true)
                {
                    return base.ControlPointDefaultAnchor;
                }
                return ControlPointData.ControlPointUpperLeft;
            }
        }

        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            // Legends get fixed-shape handles; other stamps may be stretched and rotated. Handles
            // are laid out on m_rRectangle, the unscaled stamp size.
            bool allowStretchAndRotate = !this.IsMarkupLegend;

            pCPD.DefineRectangularControlPoints(m_rRectangle, true, allowStretchAndRotate, true);
            base.DefineControlPoints(pCPD, pResetAnchor);

        }

        /// <summary>
        /// Places the rotation handle ROTATION_STEM_LENGTH along the normal from the midpoint of
        /// the visual top edge. An existing handle is moved and re-added to the list only when
        /// pForceAdd is set, so it is not duplicated.
        /// </summary>
        protected override void DefineControlPointRotation(ControlPointData pCPD, bool pForceAdd)
        {
            BBPointF ptUpperLeft, ptUpperRight;
            GetTopControlPointCorners(out ptUpperLeft, out ptUpperRight);

            BBPointF pt = GraphicUtil.GetNormalFromLine(
                GraphicUtil.MidPoint(ptUpperLeft, ptUpperRight),
                ptUpperLeft,
                ControlPoint.ROTATION_STEM_LENGTH);

            if (pCPD.ControlPointRotation == null)
            {
                pCPD.ControlPointRotation = new ControlPoint(this, pt, ControlPoint.TypeEnum.Rotation, ControlPoint.CursorTypeEnum.Rotation, false);
                pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
            }
            else
            {
                pCPD.ControlPointRotation.PointF = pt;
                if (pForceAdd)
                {
                    pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
                }
            }
        }

        public override BBPointF RotationBoxJoinPoint
        {
            get
            {
                // Join point for the rotation stem is the midpoint of the visual top edge,
                // matching where DefineControlPointRotation starts the stem.
                BBPointF upperLeft, upperRight;
                GetTopControlPointCorners(out upperLeft, out upperRight);
                return GraphicUtil.MidPoint(upperLeft, upperRight);
            }
        }

        /// <summary>
        /// Chooses which mapped corners of m_rRectangle form the visual top edge: with no mirroring
        /// corners 3 and 2, horizontal mirroring swaps them, vertical mirroring uses corners 0 and
        /// 1, and mirroring both ways reverses that pair.
        /// </summary>
        private void GetTopControlPointCorners(out BBPointF pUpperLeft, out BBPointF pUpperRight)
        {
            pUpperLeft = BBPointF.Empty;
            pUpperRight = BBPointF.Empty;

            BBPointF[] corners = PDFRectangle.RectangleFToPointFArray(m_rRectangle);
            ThroughTheAAMatrix(corners);

            if (!m_bMirrorHorizontal && !m_bMirrorVertical)
            {
                pUpperLeft = corners[3];
                pUpperRight = corners[2];
            }
            else if (m_bMirrorHorizontal && !m_bMirrorVertical)
            {
                pUpperLeft = corners[2];
                pUpperRight = corners[3];
            }
            else if (m_bMirrorHorizontal && m_bMirrorVertical)
            {
                pUpperLeft = corners[1];
                pUpperRight = corners[0];
            }
            else if (!m_bMirrorHorizontal && m_bMirrorVertical)
            {
                pUpperLeft = corners[0];
                pUpperRight = corners[1];
            }
        }

        /// <summary>
        /// Sets the PageContentBuilder into a stamp, this does not call edit.
        /// The pcb is then disposed.
        /// </summary>
        /// <param name="pcb">
        /// pcb to set into the stamp, this is also set as inactive at the end.
        /// </param>
        /// <param name="pClipRectangle">
        /// The area of the pcb that spans the form object.
        /// </param>
        /// <param name="pSnapshot">
        /// True if this is a snapshot.
        /// </param>
        internal void SetPDFContentAsStamp_NoEdit(PDFContentBuilder pcb, BBRectangleF pClipRectangle, bool pSnapshot)
        {
            // Wraps a content builder in a form object covering pClipRectangle, translated to the
            // clip location, and makes it the normal appearance. All three rectangles become the
            // form bounding box and rotation is reset; the caller must call Edit beforehand and
            // rebuild afterwards.
            FormObject fo = new FormObject(this, new PDFRectangle(pClipRectangle));
            fo.SetContentStream(pcb);
            // The translation moves the form's content to the clip rectangle's location.
            fo.PDFStream["Matrix"] = PDFArray.FromMatrix(BBMatrix.Translation(pClipRectangle.Location));
            SetAPStream("N", fo);
            m_rAPBBox = fo.BBox;
            m_rRectangle = m_rAPBBox;
            m_rRectBox = m_rAPBBox;
            m_fRotation = 0;
            Snapshot = pSnapshot;
            if (pSnapshot)
            {
                // Snapshots get the snapshot subject text.
                m_sSubject = DradeZa.Properties.Resources.MsgSubjectSnapshot;
            }
            AppearanceStream apStream = new AppearanceStream(this, fo);
            AppearanceStreamManager.Set("N", "", apStream);
        }

        /// <summary>
        /// Sets a page as the source of a stamp, handles the edit step and rebuilding of the appearance.
        /// </summary>
        /// <param name="pPage">
        /// Page to convert to a form object and be placed as a stamp.
        /// </param>
        /// <param name="pClipRectangle">
        /// Where on the page to crop from.
        /// </param>
        /// <param name="pClipPath">
        /// An optional path to clip with.
        /// </param>
        /// <param name="pSnapshot">
        /// True if this is a snapshot.
        /// </param>
        /// <param name="pProgressID">
        /// Progress ID for tracking the progress of the rasterizing.
        /// </param>
        public bool SetPageAsStamp(Page pPage, BBRectangleF pClipRectangle, List<BBPointF> pClipPath, bool pSnapshot, int pProgressID, bool removeLayers = true)
        {
            // Edits first, then asks the catalog to convert the page region (with optional clip
            // path) to a form object; if that returns null the method returns false after the Edit
            // with no other changes.
            Edit();

            FormObject fo = m_oDoc.DocCatalog.PageToForm(pPage.Document, pPage.Index, pClipRectangle, pClipPath, pProgressID, removeLayers);
            if (fo == null)
                return false;
            SetAPStream("N", fo);
            m_rAPBBox = fo.BBox;
            m_rRectangle = m_rAPBBox;
            m_rRectBox = m_rAPBBox;
            // The stamp starts with the source page's rotation, unlike
            // SetPDFContentAsStamp_NoEdit, which resets it to zero.
            m_fRotation = pPage.Rotate;
            Snapshot = pSnapshot;
            if (pSnapshot)
            {
                m_sSubject = DradeZa.Properties.Resources.MsgSubjectSnapshot;
            }
            AppearanceStream apStream = new AppearanceStream(this, fo);
            AppearanceStreamManager.Set("N", "", apStream);

            // Reports one unit of progress for this page before the rebuild.
            m_oDoc.Documents.DoProgressLoad(Page, 1, pProgressID);

            Rebuild();
            return true;
        }

        /// <summary>
        /// Preserves the stamp's position given a specified anchor.
        /// <para>
        /// Use this method to preserve the position of a certain area of the stamp, when modifying its SetAPStream.
        /// </para>
        /// </summary>
        /// <param name="anchor">
        /// The corner that is fixed.
        /// </param>
        /// <param name="fo">
        /// The new FormObject.
        /// </param>
        internal void SetAPStream_PreservePosition_NoEdit(PreservePositionAnchor anchor, FormObject fo)
        {
            // Replaces the normal appearance and resets the unscaled size to the new form's
            // bounding box. An empty rect box takes that size directly; otherwise
            // SetRectBoxFromAPBBox resizes the box while keeping the chosen corner in place.
            SetAPStream("N", fo);

            m_rAPBBox = fo.BBox;
            m_rRectangle = m_rAPBBox;

            // Convert the BBox to RectBox
            if (m_rRectBox.IsEmpty)
            {
                m_rRectBox = m_rAPBBox;
            }
            else
            {
                SetRectBoxFromAPBBox(anchor);
            }
        }

        /// <summary>
        /// Specifies which corner of the m_rRectBox to preserve when updating its dimensions.
        /// </summary>
        public enum PreservePositionAnchor
        {
            UpperLeft,
            LowerLeft,
        }

        /// <summary>
        /// Sets the stamp's position to what enclosing the m_rAPBBox in its current rotation, while preserving some certain area.
        /// </summary>
        private void SetRectBoxFromAPBBox(PreservePositionAnchor anchor)
        {
            // Get the prospective rotated bounding box of m_rAPBBox
            BBRectangleF conformBBox = ThroughTheAAMatrixBounding(m_rAPBBox);

            // Adjust the RectBox
            int rotate = Page.Rotate;
            switch (anchor)
            {
                case PreservePositionAnchor.UpperLeft:
                    switch (rotate)
                    {
                        case 180:
                            {
                                // Translate the m_rRectBox by the difference in m_rRectBox.Width minus m_rAPBBox.Width
                                float dX = m_rRectBox.Width - conformBBox.Width;
                                m_rRectBox.Width = conformBBox.Width;
                                m_rRectBox.Height = conformBBox.Height;
                                m_rRectBox.X += dX;
                            }
                            break;
                        case 90:
                            {
                                // Preserve the upper left corner, so no adjustment is needed.
                                m_rRectBox.Width = conformBBox.Width;
                                m_rRectBox.Height = conformBBox.Height;
                            }
                            break;
                        case 270:
                            {
                                // Translate in both directions
                                float dX = m_rRectBox.Width - conformBBox.Width;
                                float dY = m_rRectBox.Height - conformBBox.Height;
                                m_rRectBox.Width = conformBBox.Width;
                                m_rRectBox.Height = conformBBox.Height;
                                m_rRectBox.X += dX;
                                m_rRectBox.Y += dY;
                            }
                            break;
                        default:
                            {
                                // Translate the m_rRectBox by the difference in m_rRectBox.Height minus m_rAPBBox.Height
                                float dY = m_rRectBox.Height - conformBBox.Height;
                                m_rRectBox.Width = conformBBox.Width;
                                m_rRectBox.Height = conformBBox.Height;
                                m_rRectBox.Y += dY;
                            }
                            break;
                    }
                    break;
                case PreservePositionAnchor.LowerLeft:
                    switch (rotate)
                    {
                        case 180:
                            {
                                // Translate in both directions
                                float dX = m_rRectBox.Width - conformBBox.Width;
                                float dY = m_rRectBox.Height - conformBBox.Height;
                                m_rRectBox.Width = conformBBox.Width;
                                m_rRectBox.Height = conformBBox.Height;
                                m_rRectBox.X += dX;
                                m_rRectBox.Y += dY;
                            }
                            break;
                        case 90:
                            {
                                // Translate the m_rRectBox by the difference in m_rRectBox.Height minus m_rAPBBox.Height
                                float dY = m_rRectBox.Height - conformBBox.Height;
                                m_rRectBox.Width = conformBBox.Width;
                                m_rRectBox.Height = conformBBox.Height;
                                m_rRectBox.Y += dY;
                            }
                            break;
                        case 270:
                            {
                                // Translate the m_rRectBox by the difference in m_rRectBox.Width minus m_rAPBBox.Width
                                float dX = m_rRectBox.Width - conformBBox.Width;
                                m_rRectBox.Width = conformBBox.Width;
                                m_rRectBox.Height = conformBBox.Height;
                                m_rRectBox.X += dX;
                            }
                            break;
                        default:
                            {
                                // Preserve both sides, so no adjustment is needed.
                                m_rRectBox.Width = conformBBox.Width;
                                m_rRectBox.Height = conformBBox.Height;
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads the dictionary into fields after the base parse. Opacity and blend mode come from
        /// the appearance's graphics state unless the dictionary carries its own opacity, rotation
        /// comes from the form matrix unless a rotation key exists, and scales come from stored
        /// keys, a computed value, or 1 when there is no appearance.
        /// </summary>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            m_bLoaded = true;
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // Starts with the appearance bounding box as the unscaled size; a wrapped appearance
            // later replaces it with the inner form's box.
            m_rRectangle = m_rAPBBox;

            // don't allow stamps to open themselves in a reviewer
            if ((m_iFlags & 64) == 64)
            {
                m_iFlags = m_iFlags & ~64U;
                m_iFlags = m_iFlags | 128;
            }

            // Stamps without a subject get the default stamp subject text.
            if (string.IsNullOrEmpty(m_sSubject))
            {
                m_sSubject = DradeZa.Properties.Resources.MsgSubjectStamp;
            }

            PDFName pname = m_oDict[KEY_NAME] as PDFName;
            if (pname != null)
                m_sName = pname.Value;
            else
                m_sName = null;

            PDFArray pa = m_oDoc.GetXRefItem(m_oDict[KEY_SPACE_COLOR]) as PDFArray;
            if (pa != null)
                m_oInteriorColor = PDFArrayToColor(pa);
            else
                m_oInteriorColor = BBColor.Transparent;

            // A missing or non-boolean mirror key counts as not mirrored.
            PDFBool pbool = m_oDict[KEY_MIRROR_HORIZONTAL] as PDFBool;
            m_bMirrorHorizontal = pbool != null ? pbool.Value : false;

            PDFBool pbool2 = m_oDict[KEY_MIRROR_VERTICAL] as PDFBool;
            m_bMirrorVertical = pbool2 != null ? pbool2.Value : false;

            PDFName name = m_oDoc.GetXRefItem(m_oDict[KEY_IT]) as PDFName;
            if (name != null)
                m_bSnapshot = name.Value == STAMP_TYPE_SNAPSHOT;
            else
                m_bSnapshot = false;

            // Need to get the associated space.
            PDFArray pSpacePath = m_oDoc.GetXRefItem(m_oDict[KEY_SPACE_PATH]) as PDFArray;
            if (pSpacePath != null)
                m_oSpacePath = Spaces.Space.DecodePath(m_oDoc, pSpacePath);
            else
                m_oSpacePath = null;

            PDFString pSpaceTitle = m_oDoc.GetXRefItem(m_oDict[KEY_SPACE_TITLE]) as PDFString;
            if (pSpaceTitle != null)
                m_sSpaceTitle = new PDFTextString(pSpaceTitle).Value;
            else
                m_sSpaceTitle = null;

            // Reset first so a stamp without any graphics state reads as Normal.
            m_eBlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;

            AppearanceStream apStream = AppearanceStreamManager.Normal;
            if (apStream != null)
            {
                float rotation;
                FormObject fo = apStream.FormObject;
                // Try to decompose the matrix. If it fails, fall back to using a single scale factor.
                if (GraphicUtil.MatrixDecompose(fo.Matrix, out rotation) && !m_oDict.ContainsKey(KEY_ROTATION))
                {
                    m_fRotation = -rotation;
                    m_fRotation += m_oPage.Rotate;
                }

                // Two appearance layouts are recognised: the named graphics state directly on the
                // form, or a wrapper around an inner form whose first graphics state resource
                // holds the alpha and blend mode.
                PDFDictionary dictGS = fo.GetResource(Annotation.RES_KEY_EXTGSTATE, BRX_EXTENDED_GRAPHICSSTATE_NAME) as PDFDictionary;
                if (dictGS != null)
                {
                    PDFExtendedGraphicsState egs = new PDFExtendedGraphicsState(dictGS);
                    // An opacity stored in the dictionary wins over the graphics state's fill
                    // alpha.
                    if (!m_oDict.ContainsKey(KEY_CA))
                    {
                        m_fOpacity = egs.AlphaFill;
                    }
                    m_eBlendMode = egs.BlendMode;
                }
                else if (apStream.InnerFormObject != null)
                {
                    // For a wrapped appearance the unscaled size is the inner form's box, so
                    // scales measure the artwork and not the wrapper.
                    m_rRectangle = apStream.InnerFormObject.BBox;
                    PDFDictionary dictResEGS = fo.GetResources(Annotation.RES_KEY_EXTGSTATE);
                    List<string> names = new List<string>(dictResEGS.GetKeys());
                    string first = names[0];
                    PDFExtendedGraphicsState egs = new PDFExtendedGraphicsState(m_oDoc.GetXRefItem(dictResEGS[first]) as PDFDictionary);
                    if (!m_oDict.ContainsKey(KEY_CA))
                    {
                        m_fOpacity = egs.AlphaFill;
                    }
                    m_eBlendMode = egs.BlendMode;
                }

                // Stored scale keys win; without both of them the scale is derived from the form's
                // box and current rotation.
                if (m_oDict.ContainsKey(KEY_TMP_SCALE_X) && m_oDict.ContainsKey(KEY_TMP_SCALE_Y))
                {
                    m_fScaleX = (m_oDict[KEY_TMP_SCALE_X] as PDFNumber).ValueFloat;
                    m_fScaleY = (m_oDict[KEY_TMP_SCALE_Y] as PDFNumber).ValueFloat;
                }
                else
                {
                    CalculateScale(fo.BBox);
                }

            }
            else
            {
                if (m_oDict.ContainsKey(KEY_TMP_SCALE_X) && m_oDict.ContainsKey(KEY_TMP_SCALE_Y))
                {
                    m_fScaleX = (m_oDict[KEY_TMP_SCALE_X] as PDFNumber).ValueFloat;
                    m_fScaleY = (m_oDict[KEY_TMP_SCALE_Y] as PDFNumber).ValueFloat;
                }
                else
                {
                    // With no appearance and no stored scales the stamp is treated as unscaled.
                    m_fScaleX = 1f;
                    m_fScaleY = 1f;
                }
            }
        }

        /// <summary>
        /// Maps the box corners through the annotation matrix, rotates them back by the stamp plus
        /// page rotation about their centre, and divides the upright bounding size by the box size.
        /// For example a 100 by 50 box that comes back as 200 by 100 gives scales of 2 and 2; a
        /// zero width or height gives a scale of zero on that axis.
        /// </summary>
        private void CalculateScale(BBRectangleF pBBox)
        {
            BBPointF[] points = PDFRectangle.RectangleFToPointFArray(pBBox);
            ThroughTheAAMatrix(points);
            BBPointF ptCenter = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxPoints(points));

            BBMatrix m = BBMatrix.Identity;
            m.RotateAt(m_fRotation + m_oPage.Rotate, ptCenter);
            GraphicUtil.TransformPoints(m, points);
            BBRectangleF rotbb = GraphicUtil.FindBoundingBoxPoints(points);

            if (pBBox.Width == 0f)
            {
                m_fScaleX = 0;
            }
            else
            {
                m_fScaleX = rotbb.Width / pBBox.Width;
            }

            if (pBBox.Height == 0f)
            {
                m_fScaleY = 0;
            }
            else
            {
                m_fScaleY = rotbb.Height / pBBox.Height;
            }
        }

        /// <summary>
        /// Stamps ask the base class to store their rotation in the dictionary even when it is
        /// zero.
        /// </summary>
        protected override bool AlwaysStoreRotation
        {
            get { return true; }
        }

        /// <summary>
        /// Runs only the base rebuild, skipping this class's stamp loading and space handling.
        /// </summary>
        protected void BaseRebuildData()
        {
            base.RebuildData();
        }

        /// <summary>
        /// Rebuilds the appearance in four stages: find a stamp source, load and convert it when
        /// needed, lay out the form object or only the position, then sync dictionary keys and the
        /// linked space. Without a source and without an appearance only the position is
        /// recomputed.
        /// </summary>
        protected override void RebuildData()
        {
            //If no PDFStream, build the PDFStream
            m_oDict[KEY_SUBTYPE] = new PDFName(ANNOT_STAMP);

            FormObject fox = null;
            FormObject foWrapper = null;
            // True when no normal appearance exists; GetGroupFormObjects later reports whether it
            // created new objects and overwrites this value.
            bool rebuildNewFormObject = this.AppearanceStreamManager.Normal == null;
            bool rebuildNewWrapper = false;
            PDFContentBuilder pcb = null;
            string fileName = this.m_sBRXFileName;
            // A stored path takes over the file name when that file exists, and it forces a reload
            // of the content.
            PDFString schrift = m_oDict[KEY_TMP_BRX_FILE] as PDFString;
            if (schrift != null)
            {
                PDFTextString ptsRemoteBRXFileName = new PDFTextString(schrift);
                if (UtilitiesFactory.Worker.CreateFileSourceFactory().Create(ptsRemoteBRXFileName.Value, false).FileExists())
                {
                    m_sBRXFileName = ptsRemoteBRXFileName.Value;
                    fileName = m_sBRXFileName;
                    m_bRebuildPCB = true;
                }
            }
            bool extractedStreamToTemp = false;
            // With no path the embedded stream is copied to a temp file in 4096-byte chunks; the
            // flag set afterwards makes the finally block delete that file.
            if (null == fileName)
            {
                PDFStream s = m_oDoc.GetXRefItem(m_oDict[KEY_TMP_BRX_STREAM]) as PDFStream;
                if (null != s)
                {
                    try
                    {
                        using (Stream pdfStampFile = s.DeCompress(m_oDoc))
                        {
                            IFileSource stampTempFile = UtilitiesFactory.Worker.CreateFileSourceFactory().CreateTempFile();
                            fileName = stampTempFile.FilePath;
                            using (var stampTemp = stampTempFile.OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.Read))
                            {
                                byte[] abyData = new byte[4096];
                                int iDataCall = -1;
                                while (0 != iDataCall)
                                {
                                    iDataCall = pdfStampFile.Read(abyData, 0, 4096);
                                    if (0 != iDataCall)
                                        stampTemp.Write(abyData, 0, iDataCall);
                                }
                            }
                        }
                        extractedStreamToTemp = true;
                        m_bRebuildPCB = true;
                    }
                    catch (Exception ex)
                    {
                        // On failure the file name is cleared, so the stamp keeps its existing
                        // appearance or recomputes only its position.
                        PDFUtil.Report.Err(ex);	// log error and ignore
                        fileName = null;
                    }
                }
            }
            // Moved this bit here because we don't want to mark these as
            //  edited docs. We're not scaling these stamps because it ends up
            //  causing us to go down the path of updating only the stamp again.
            bool oldDictUnscaled = !m_oDict.ContainsKey(KEY_TMP_SCALE_X);
            m_oDict.Remove(KEY_TMP_SCALE_X);
            m_oDict.Remove(KEY_TMP_SCALE_Y);
            //Stamp no longer has a file name, convert to a blob stream.
            m_oDict.Remove(KEY_TMP_BRX_FILE);
            // The embedded stream is dropped only when a file is available to load from; otherwise
            // it stays as the remaining source.
            if (fileName != null)
                m_oDict.Remove(KEY_TMP_BRX_STREAM);

            bool rebuildPositionOnly = false;
            // Content is reloaded when a source file exists and a reload was requested or no
            // appearance exists yet.
            if (null != fileName && (m_bRebuildPCB || rebuildNewFormObject))
            {
                string stPath, originalPath;
                // The wrapper's Open receives a file name and an original path: remote documents
                // pass the remote file name and an empty path, local ones the post-process target
                // when set, otherwise the local and resolved full file names, with a package
                // attachment using its package's full path.
                if (m_oDoc.IsRemote)
                {
                    // Bug #66363: Some stamps saved by server appear to be using full path. Remove this path
                    // so that it can be correctly resolved client-side.
                    stPath = m_oDoc.RemoteDocument.RemoteFileName;
                    originalPath = "";
                }
                else
                {
                    String filePath = m_oDoc.PostProcessTargetFile != null ? m_oDoc.PostProcessTargetFile : m_oDoc.FullFileName;
                    String fileName2 = m_oDoc.PostProcessTargetFile != null ? m_oDoc.PostProcessTargetFile : m_oDoc.LocalFileName;
                    // Bug #100412
                    filePath = PDFFactory.Worker.GetPDFPathResolver().GetURIForStamp(m_oDoc, filePath);
                    stPath = System.IO.Path.GetFileName(fileName2);

                    if (m_oDoc.IsPackageAttachment)
                    {
                        originalPath = m_oDoc.ParentPackageDocument.PackageDoc.FullFileName; // Bug #31129
                    }
                    else
                    {
                        originalPath = filePath;
                    }
                }

                DradeZa.Stamp.StampWrapper stampDoc;
                bool opened;
                Documents.DocumentOpenResultEnu openStatus;
                try
                {
                    // A wrapper supplied by ApplyStamp is reused and opened without the path and
                    // document details.
                    if (m_oBRXStampWrapper != null)
                    {
                        stampDoc = m_oBRXStampWrapper;
                        opened = stampDoc.Open(out openStatus);
                    }
                    else
                    {
                        stampDoc = new DradeZa.Stamp.StampWrapper(fileName, null);
                        opened = stampDoc.Open(stPath, originalPath, APreferences.Keg.UserName, m_oDoc.DocumentInfo != null ? m_oDoc.DocumentInfo.GetBuiltAllInInfo() : new Dictionary<String, String>(), out openStatus);
                    }
                    if (opened)
                    {
                        // The stamp document's first page is the source of the artwork.
                        Page page = stampDoc.Document.DocCatalog.Pages[0];
                        m_sName = stampDoc.StampName;
                        m_sSubject = stampDoc.StampName;
                        // Assign default opacity if this is a new stamp.
                        if (!m_oDict.ContainsKey(KEY_SET_OPACITY_FROM_STAMP_FILE))
                        {
                            m_fOpacity = stampDoc.DefaultOpacity;
                            m_oDict[KEY_SET_OPACITY_FROM_STAMP_FILE] = new PDFBool(false);
                        }
                        if (!m_bForceBlendMode)
                        {
                            m_eBlendMode = stampDoc.DefaultBlendMode;
                        }
                        // A graphics-state wrapper is needed when opacity is not 1, the blend mode
                        // is not Normal, an interior colour is set, or there is a border.
                        bool bGS = !BBMath.Equals(m_fOpacity, 1f) || (m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) || !IsColorTransparent(m_oInteriorColor) || m_fBorderWidth > 0;
                        GetGroupFormObjects(bGS, out fox, out foWrapper, out rebuildNewFormObject, out rebuildNewWrapper);

                        fox.AddProcsetItem(RES_KEY_PROCSET_TEXT);

                        float stampWidth = stampDoc.StampWidth;
                        float stampHeight = stampDoc.StampHeight;

                        // A stamp page rotated 90 or 270 degrees has its width and height swapped,
                        // so a 200 by 100 stamp becomes 100 by 200.
                        int rotate = page.Rotate % 360;
                        if (rotate == 90 || rotate == 270)
                        {
                            float junk = stampWidth;
                            stampWidth = stampHeight;
                            stampHeight = junk;
                        }
                        // stampWidth and stampHeight are already adjusted for rotation, don't reinvert it
                        BBSizeF sizeBBox = new BBSizeF(stampWidth, stampHeight);
                        m_rAPBBox = new BBRectangleF(BBPointF.Empty, sizeBBox);

                        //This is the saved size of the object, the width and height for rotated in brx files are flipped.
                        m_rRectangle = m_rAPBBox;
                        /* 432598 -- Stamp rotate factored twice when outside its initial page:
                         * This code block is only relevant to 9.6 compatibility. Stamps only used
                         * to rotate by the m_fRotation, but since the m_fRotation is not normalized
                         * to any offset based on the page rotation, we pickup a second rotation
                         * here with the m_oPage.Rotate.
                         */
                        if (!m_oDict.ContainsKey(KEY_STAMP_PAGE_ROTATION_APPLIED))
                        {
                            m_fRotation += page.Rotate;
                            m_fRotation %= 360;
                            m_oDict[KEY_STAMP_PAGE_ROTATION_APPLIED] = new PDFBool(true);
                        }
                        //Actual app size of the snapshot, note that the height/width are flipped when dealing with rotation 90 or 270.
                        //RectBox needs to be flipped if rotate mod 180 equals 90, likewise with AP Rectangle
                        if (m_rRectBox.IsEmpty)
                        {
                            m_rRectBox = m_rRectangle;
                        }
                        float nRectBoxWidth = m_rRectBox.Width;
                        float nRectBoxHeight = m_rRectBox.Height;
                        // The rect box is measured on the annotation's page, so its sides are
                        // swapped on 90 or 270 degree pages before being compared with the stamp
                        // size.
                        rotate = m_oPage.Rotate % 360;
                        if (rotate == 90 || rotate == 270)
                        {
                            float junk = nRectBoxWidth;
                            nRectBoxWidth = nRectBoxHeight;
                            nRectBoxHeight = junk;
                        }
                        if (rebuildNewFormObject)
                        {
                            // A new form object with no stored scales derives them from the box; a
                            // 300 by 150 box over a 200 by 100 stamp gives 1.5 and 1.5.
                            if (oldDictUnscaled)
                            {
                                m_fScaleX = nRectBoxWidth / m_rAPBBox.Width;
                                m_fScaleY = nRectBoxHeight / m_rAPBBox.Height;
                            }
                        }
                        else
                        {
                            // When an existing form object is reused its font, graphics state,
                            // image and pattern resources are cleared before the new content adds
                            // its own.
                            fox.RemoveResources(RES_KEY_FONT);
                            fox.RemoveResources(RES_KEY_EXTGSTATE);
                            fox.RemoveResources(RES_KEY_XOBJECT);
                            fox.RemoveResources(RES_KEY_PATTERN);
                        }
                        // Scripts run before flattening, and flattening happens before the page is
                        // turned into content cropped to its crop box.
                        stampDoc.RunJavaScript(m_oDoc);

                        stampDoc.Flatten(m_oDoc);

                        //Fix for the clipping.
                        pcb = m_oDoc.DocCatalog.PageToPCB(stampDoc.Document, 0, fox, page.CropBox, null, false, -1);
                        stampDoc.Close();
                    }
                }
                finally
                {
                    // The temp file from the embedded stream is deleted even when opening fails;
                    // errors during deletion are ignored.
                    if (extractedStreamToTemp)
                    {
                        try
                        {
                            UtilitiesFactory.Worker.CreateFileSourceFactory().Create(fileName, false).DeleteFile();
                        }
                        catch
                        {
                        }
                    }
                }
                // The reload request is cleared after this branch whether or not the stamp
                // document opened.
                m_bRebuildPCB = false;
            }
            else if (null == fileName && rebuildNewFormObject)
            {
                rebuildPositionOnly = true;
            }

            // Position-only path: the centre comes from the rect box, or from the midpoint between
            // the anchor and its opposite handle when an anchor is set, and the box is resized by
            // the scales around that centre; a 100 by 50 box at scale 2 becomes 200 by 100. The
            // anchor is cleared afterwards.
            if (rebuildPositionOnly)
            {
                // Branch where we haven't loaded anything but we're rebuilding the appearance because
                //  we need the position to update... This could occur from us changing a user's unit scale.
                // Recalculate the RectBoxPosition
                // 30234 -- Don't want this to corrupt non-bls
                //  stamps... We still, however, need to center the
                //  stamp on where we're telling it to be. Grab the
                //  center, and make a new rectangle out of it
                //  if possible..
                BBPointF ptCenter = m_rRectBox.FindCenter();

                var cpData = this.ControlPointData;
                if (cpData.AnchorPoint != null)
                {
                    var cpOpposite = GetOppositeControlPoint(cpData.AnchorPoint);
                    if (cpOpposite != null)
                    {
                        ptCenter = GraphicUtil.MidPoint(cpOpposite.PointF, cpData.AnchorPoint.PointF);
                    }
                    cpData.AnchorPoint = null; //during group move this properly
                }

                float nWidth = m_rRectBox.Width * m_fScaleX;
                float nHeight = m_rRectBox.Height * m_fScaleY;

                m_rRectBox = new BBRectangleF(ptCenter.X - nWidth / 2f, ptCenter.Y - nHeight / 2f, nWidth, nHeight);
            }
            else
            {
                // When nothing was loaded, the existing appearance is reused: its decompressed
                // content is copied into a new content builder so RebuildFormObjectStamp can
                // re-lay it out.
                if (fox == null)
                {
                    //Create the objects if they dont exist.
                    //Default fill
                    bool bGS = !BBMath.Equals(m_fOpacity, 1f) || (m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) || !IsColorTransparent(m_oInteriorColor) || m_fBorderWidth > 0 || this.IsCloudy;
                    GetGroupFormObjects(bGS, out fox, out foWrapper, out rebuildNewFormObject, out rebuildNewWrapper);
                    fox.AddProcsetItem(RES_KEY_PROCSET_TEXT);
                    pcb = new PDFContentBuilder();

                    if (!rebuildNewFormObject)
                    {
                        using (Stream sStream = fox.PDFStream.DeCompress(m_oDoc))
                        {
                            byte[] abyData = new byte[4096];
                            int iDataCall = -1;
                            while (0 != iDataCall)
                            {
                                iDataCall = sStream.Read(abyData, 0, 4096);
                                pcb.Write(abyData, 0, iDataCall);
                            }
                        }
                    }
                }
                // For a newly built wrapper the main graphics state is reset to full alpha without
                // a blend mode, and every derived state whose name starts with it and contains an
                // underscore gets its alpha restored from its saved source values and the current
                // blend mode. Each dictionary is marked edited before it changes.
                if (rebuildNewWrapper)
                {
                    PDFDictionary dictGS = fox.GetResource(Annotation.RES_KEY_EXTGSTATE, BRX_EXTENDED_GRAPHICSSTATE_NAME) as PDFDictionary;
                    if (dictGS != null)
                    {
                        if (dictGS.PDFXRefPtr != null)
                        {
                            m_oDoc.Edit(dictGS.PDFXRefPtr);
                        }
                        PDFExtendedGraphicsState egs = new PDFExtendedGraphicsState(dictGS);
                        egs.AlphaFill = egs.AlphaStroke = 1;
                        dictGS.Remove("BM");
                        foreach (string key in fox.GetResources(Annotation.RES_KEY_EXTGSTATE).GetKeys())
                        {
                            if (key.StartsWith(BRX_EXTENDED_GRAPHICSSTATE_NAME) && key.Contains("_"))
                            {
                                dictGS = fox.GetResource(Annotation.RES_KEY_EXTGSTATE, key) as PDFDictionary;
                                if (dictGS != null)
                                {
                                    if (dictGS.PDFXRefPtr != null)
                                    {
                                        m_oDoc.Edit(dictGS.PDFXRefPtr);
                                    }
                                    PDFNumber pnCA = dictGS["CA_source"] as PDFNumber;
                                    PDFNumber pnca = dictGS["ca_source"] as PDFNumber;
                                    if (pnCA != null && pnca != null)
                                    {
                                        egs = new PDFExtendedGraphicsState(dictGS);
                                        egs.AlphaFill = pnca.ValueFloat;
                                        egs.AlphaStroke = pnCA.ValueFloat;
                                        egs.BlendMode = m_eBlendMode;
                                        dictGS.Remove("CA_source");
                                        dictGS.Remove("ca_source");
                                        dictGS.Remove("BM");
                                    }
                                }
                            }
                        }
                    }
                }
                else if (m_bForceBlendMode && m_eBlendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                {
                    PDFDictionary dictGS = fox.GetResource(Annotation.RES_KEY_EXTGSTATE, BRX_EXTENDED_GRAPHICSSTATE_NAME) as PDFDictionary;
                    if (dictGS != null)
                    {
                        if (dictGS.PDFXRefPtr != null)
                        {
                            m_oDoc.Edit(dictGS.PDFXRefPtr);
                        }
                        PDFExtendedGraphicsState egs = new PDFExtendedGraphicsState(dictGS);
                        dictGS.Remove("BM");
                    }
                }
                // The dash pattern is passed only for dashed borders.
                float[] pattern = m_eBorderStyle == BorderStyleEnu.Dashed ? m_fBorderPattern : null;
                RebuildFormObjectStamp(
                    fox,
                    foWrapper,
                    rebuildNewFormObject,
                    rebuildNewWrapper,
                    pcb,
                    m_rRectangle,
                    InteriorColor,
                    Color,
                    pattern);
            }
            // Fields are written back so the dictionary holds only non-default values: null names,
            // transparent colours, false mirror flags and non-snapshots remove their keys.
            if (m_sName != null)
            {
                m_oDict[KEY_NAME] = new PDFName(m_sName);
            }
            else
            {
                m_oDict.Remove(KEY_NAME);
            }
            if (!IsColorTransparent(m_oInteriorColor))
            {
                m_oDict[KEY_SPACE_COLOR] = ColorToPDFArray(m_oInteriorColor);
            }
            else
            {
                m_oDict.Remove(KEY_SPACE_COLOR);
            }

            if (m_bMirrorHorizontal)
            {
                m_oDict[KEY_MIRROR_HORIZONTAL] = new PDFBool(m_bMirrorHorizontal);
            }
            else
            {
                m_oDict.Remove(KEY_MIRROR_HORIZONTAL);
            }

            if (m_bMirrorVertical)
            {
                m_oDict[KEY_MIRROR_VERTICAL] = new PDFBool(m_bMirrorVertical);
            }
            else
            {
                m_oDict.Remove(KEY_MIRROR_VERTICAL);
            }

            if (m_bSnapshot)
            {
                m_oDict[KEY_IT] = new PDFName(STAMP_TYPE_SNAPSHOT);
            }
            else
            {
                m_oDict.Remove(KEY_IT);
            }

            // The forced blend mode lasts for one rebuild only.
            m_bForceBlendMode = false;

            // Update the space path.
            if (m_oSpacePath != null && m_oSpacePath.Count > 0)
                m_oDict[KEY_SPACE_PATH] = Spaces.Space.EncodePath(m_oSpacePath);

            //Update the space.
            Spaces.Space space = null;
            #region temporary, non-persistent spaces
            // The linked space is found by matching its indirect reference against the page's
            // spaces; a stale reference leaves space null.
            PDFXRefPtr pPointer = m_oDict[KEY_SPACE] as PDFXRefPtr;
            if (pPointer != null)
            {
                foreach (var sLoop in m_oPage.Spaces)
                {
                    if (sLoop.PDFXRefPtr.Equals(pPointer))
                    {
                        space = sLoop;
                        break;
                    }
                }
            }

            // A space is created only when a title and path exist, no linked space was found, the
            // document is not temporary, and it is local or editable. The first time it is created
            // inside a transaction and linked; if a created space later goes missing, the link and
            // all space data are cleared instead.
            if (!String.IsNullOrEmpty(m_sSpaceTitle) && m_oSpacePath != null && space == null && !m_oDoc.IsTemp)
            {
                if (m_oDoc.IsRemote == false || m_oDoc.DocSecurityFlags.CanEdit)
                {
                    if (m_bSpaceCreated == false)
                    {
                        try
                        {
                            m_oDoc.TransactionStart(DradeZa.Properties.Resources.StrAddSpace, DocTransRebuildEnum.space, null);

                            //Need to create the space.
                            space = m_oPage.AddSpace(null, false);
                            space.Title = m_sSpaceTitle;
                            space.Rebuild();
                            m_bSpaceCreated = true;
                        }
                        finally
                        {
                            m_oDoc.TransactionEnd();
                        }
                        m_oDict[KEY_SPACE] = space.PDFXRefPtr;
                    }
                    else
                    {
                        m_oDoc.Delete(pPointer);
                        pPointer = null;
                        m_oDict.Remove(KEY_SPACE);
                        m_oDict.Remove(KEY_SPACE_PATH);
                        m_oDict.Remove(KEY_SPACE_TITLE);
                        m_oSpacePath = null;
                        m_sSpaceTitle = "";
                    }
                }
            }
            #endregion

            base.RebuildData();

            // A linked space the user has not edited is moved to follow the stamp by mapping the
            // stored path, including curve handles, through the annotation matrix. A path that
            // fails validation deletes the space; either change is wrapped in a transaction that
            // ends in the finally block.
            if (m_oSpacePath != null && space != null && !space.HasBeenEdited)
            {
                List<PolyPointItem> pathToStamp = new List<PolyPointItem>();
                foreach (PolyPointItem ppiLoop in m_oSpacePath)
                {
                    PolyPointItem ppiAdd = ppiLoop.Clone();
                    ppiAdd.Point = ThroughTheAAMatrix(ppiAdd.Point);
                    if (ppiAdd.HasControlPointNext)
                        ppiAdd.ControlPointNext = ThroughTheAAMatrix(ppiAdd.ControlPointNext);
                    if (ppiAdd.HasControlPointPrev)
                        ppiAdd.ControlPointPrev = ThroughTheAAMatrix(ppiAdd.ControlPointPrev);
                    pathToStamp.Add(ppiAdd);
                }
                try
                {
                    //Ensure that it is valid before we move it.
                    if (space.ValidateNewPath(pathToStamp, true))
                    {
                        m_oDoc.TransactionStart(DradeZa.Properties.Resources.StrEditSpace, DocTransRebuildEnum.space, null);
                        space.Path = pathToStamp; //Overwrite it.
                        space.Rebuild();
                    }
                    else
                    {
                        m_oDoc.TransactionStart(DradeZa.Properties.Resources.StrDeleteSpace, DocTransRebuildEnum.space, null);
                        space.Page.DeleteSpace(space);
                    }
                }
                finally
                {
                    m_oDoc.TransactionEnd();
                }
            }
        }

        /// <summary>
        /// Lays out the form object: the scaled box is centred on the rect box centre or on the
        /// anchor midpoint, then rotated by the page rotation minus the stamp rotation and mirrored
        /// about that centre; the bounding box of the result becomes the new rect box. For example
        /// a 100 by 50 box at scale 2 becomes a 200 by 100 outline before rotation.
        /// </summary>
        internal void RebuildFormObjectStamp(FormObject pFormObject, FormObject pWrapper, bool pNewFormObject, bool pNewWrapper, PDFContentBuilder pPCB, BBRectangleF pBBox, BBColor pBackgroundColor, BBColor pOutlineColor, float[] pDashPattern)
        {
            BBPointF ptRectBoxPosition = m_rRectBox.FindCenter();
            BBRectangleF oBBoxForm = pBBox;

            PDFContentBuilder pcbClip = null;

            // Cloudy borders clip to the cloud outline, and the box grows to the cloud's bounds
            // plus the border width on each side.
            if (IsCloudy)
            {
                BBRectangleF oRect;
                pcbClip = BuildCloud(GraphicUtil.RectangleFToPointFArray(pBBox), m_fBorderEffectIntensity, m_bBorderEffectInverted, false, out oRect);

                pBBox = oRect;
                pBBox.Inflate(m_fBorderWidth, m_fBorderWidth);
            }
            else if (!IsColorTransparent(pBackgroundColor) || m_fBorderWidth > 0)
            {
                // A fill or border clips to the box inset by half the border width, keeping the
                // stroke inside the box.
                pcbClip = new PDFContentBuilder();

                BBRectangleF rect = pBBox;
                rect.Inflate(-m_fBorderWidth / 2, -m_fBorderWidth / 2);
                pcbClip.Rectangle(rect);
            }

            ControlPointData pCPD = ControlPointData;
            // During a handle drag the centre is the midpoint of the anchor and its opposite
            // handle, so the anchored side stays fixed; clearing the anchor restores rect box
            // centring for the next rebuild.
            if (pCPD.AnchorPoint != null)
            {
                ControlPoint cpOpposite = GetOppositeControlPoint(pCPD.AnchorPoint);
                if (cpOpposite != null)
                {
                    ptRectBoxPosition = GraphicUtil.MidPoint(cpOpposite.PointF, pCPD.AnchorPoint.PointF);
                }
                pCPD.AnchorPoint = null; //during group move this properly
            }

            float newWidth = pBBox.Width * m_fScaleX;
            float newHeight = pBBox.Height * m_fScaleY;

            BBPointF[] newPoints = PDFRectangle.RectangleFToPointFArray(new BBRectangleF(ptRectBoxPosition.X - newWidth / 2, ptRectBoxPosition.Y - newHeight / 2, newWidth, newHeight));

            // Matrix to apply the rotation and mirroring
            float adjustRotation = m_oPage.Rotate - m_fRotation;

            BBMatrix m = BBMatrix.Identity;
            m.Translate(ptRectBoxPosition.X, ptRectBoxPosition.Y);
            m.Rotate(adjustRotation);
            m.Scale(m_bMirrorHorizontal ? -1f : 1f, m_bMirrorVertical ? -1f : 1f);
            m.Translate(-ptRectBoxPosition.X, -ptRectBoxPosition.Y);
            GraphicUtil.TransformPoints(m, newPoints);
            m_rRectBox = GraphicUtil.FindBoundingBoxPoints(newPoints);

            BBPointF ptResult = GraphicUtil.FindCenter(m_rRectBox);

            var matrix = BBMatrix.Identity;

            // Transformation of the stream only happens if we know the bounding box of the unmodified appearance
            // and if we have a new bounding box for the stamp
            if (!pBBox.IsEmpty && !m_rRectBox.IsEmpty)
            {
                matrix = new BBMatrix(pBBox, new BBPointF[] { newPoints[0], newPoints[1], newPoints[3] });
                matrix.MultiplyAppend(BBMatrix.Translation(-m_rRectBox.X, -m_rRectBox.Y));
            }

            // Values are truncated near zero before being written as the form matrix array.
            PDFArray pdfMatrix = PDFArray.FromMatrix(GraphicUtil.MatrixZeroTrunc(matrix));

            // The same opacity is used for stroke and fill, and the original box is passed as well
            // so the content form keeps its own size.
            SetGroupFormObjects(pFormObject, pWrapper, pPCB, m_eBlendMode, m_fOpacity, m_fOpacity, pBackgroundColor, pOutlineColor, pDashPattern, pcbClip, m_fBorderWidth, pdfMatrix, pNewFormObject, pNewWrapper, pBBox, oBBoxForm, "N");
        }
        #endregion

        #region apply stamps, also creates a page space link if one was assigned
        /// <summary>
        /// Used to apply a BRX stamp to a specified page.  The resulting stamp is locked.
        /// </summary>
        /// <param name="pPage">
        /// The page to apply the stamp to.
        /// </param>
        /// <param name="pFileName">
        /// The filename of the brx file to apply.
        /// </param>
        /// <param name="pAppearance">
        /// The initial appearance properties to use. RotationCenter is ignored.
        /// </param>
        /// <param name="pLocked">
        /// True if the object is to be locked.
        /// </param>
        /// <returns>
        /// The applied annotation, it is still locked when it gets returned.
        /// </returns>
        public static Annotation ApplyStamp(Page pPage, string pFileName, StampAppearance pAppearance, bool pLocked, DradeZa.Stamp.StampWrapper stampWrapper = null)
        {
            AnnotationBRXStamp stamp = pPage.Annotations.Add(AnnotationTypeEnu.Stamp, null) as AnnotationBRXStamp;
            stamp.BRXFileName = pFileName;

            #region MRD #430237  Optimize AnnotationBRXStamp for sever data fetcher
            
            // A supplied wrapper lets RebuildData open an already prepared stamp document instead
            // of opening the file by path.
            stamp.m_oBRXStampWrapper = stampWrapper;
            
            #endregion MRD #430237  Optimize AnnotationBRXStamp for sever data fetcher

            float pageWidth = pPage.Width;
            float pageHeight = pPage.Height;
            // Converts right, bottom and centre origins into offsets from the top-left using the
            // scaled size; for example TopRight on a 600 wide page with X 20 and a 100 wide stamp
            // at scale 1 gives X 480. Top-left origins and any others not listed keep X and Y
            // unchanged.
            switch (pAppearance.Origin)
            {
                case AnchorPosition.TopRight:
                    pAppearance.X = pageWidth - pAppearance.X - (pAppearance.StampSize.Width * pAppearance.Scale);
                    break;
                case AnchorPosition.BottomLeft:
                    pAppearance.Y = pageHeight - pAppearance.Y - (pAppearance.StampSize.Height * pAppearance.Scale);
                    break;
                case AnchorPosition.BottomRight:
                    pAppearance.X = pageWidth - pAppearance.X - (pAppearance.StampSize.Width * pAppearance.Scale);
                    pAppearance.Y = pageHeight - pAppearance.Y - (pAppearance.StampSize.Height * pAppearance.Scale);
                    break;
                case AnchorPosition.Center:
                    pAppearance.X = ((pageWidth - (pAppearance.StampSize.Width * pAppearance.Scale)) / 2f) + pAppearance.X;
                    pAppearance.Y = ((pageHeight - (pAppearance.StampSize.Height * pAppearance.Scale)) / 2f) + pAppearance.Y;
                    break;
                case AnchorPosition.TopCenter:
                    pAppearance.X = ((pageWidth - (pAppearance.StampSize.Width * pAppearance.Scale)) / 2f) + pAppearance.X;
                    break;
                case AnchorPosition.BottomCenter:
                    pAppearance.X = ((pageWidth - (pAppearance.StampSize.Width * pAppearance.Scale)) / 2f) + pAppearance.X;
                    pAppearance.Y = pageHeight - pAppearance.Y - (pAppearance.StampSize.Height * pAppearance.Scale);
                    break;
                case AnchorPosition.LeftCenter:
                    pAppearance.Y = ((pageHeight - (pAppearance.StampSize.Height * pAppearance.Scale)) / 2f) + pAppearance.Y;
                    break;
                case AnchorPosition.RightCenter:
                    pAppearance.X = pageWidth - pAppearance.X - (pAppearance.StampSize.Width * pAppearance.Scale);
                    pAppearance.Y = ((pageHeight - (pAppearance.StampSize.Height * pAppearance.Scale)) / 2f) + pAppearance.Y;
                    break;
            }

            // using a PDF point to align rotation with page rotation
            int rotate = pPage.Rotate % 360;
            switch (rotate)
            {
                case 0:
                    pAppearance.Y = pageHeight - pAppearance.Y - pAppearance.StampSize.Height +
                             (pAppearance.StampSize.Height - (pAppearance.StampSize.Height *
                             pAppearance.Scale));
                    break;
                case 90:
                    pAppearance.Y = pageHeight - pAppearance.Y;
                    break;
                case 180:
                    pAppearance.Y = pageHeight - pAppearance.Y;
                    pAppearance.X = pAppearance.X + pAppearance.StampSize.Width -
                                   (pAppearance.StampSize.Width - (pAppearance.StampSize.Width *
                    pAppearance.Scale));
                    break;
                case 270:
                    pAppearance.Y = pageHeight - pAppearance.Y - pAppearance.StampSize.Height +
                             (pAppearance.StampSize.Height - (pAppearance.StampSize.Height *
                              pAppearance.Scale));
                    pAppearance.X = pAppearance.X + pAppearance.StampSize.Width -
                        (pAppearance.StampSize.Width - (pAppearance.StampSize.Width *
                         pAppearance.Scale));
                    break;
            }

            BBPointF pdfPoint = pPage.ConvertToPDF(pAppearance.X, pAppearance.Y);

            float width = pAppearance.StampSize.Width;
            float height = pAppearance.StampSize.Height;

            // On 90 or 270 degree pages the box width and height are swapped before scaling,
            // matching the swap RebuildData applies to the rect box.
            rotate = pPage.Rotate % 360;
            if (rotate == 90 || rotate == 270)
            {
                float junk = width;
                width = height;
                height = junk;
            }
            BBRectangleF rect = new BBRectangleF(pdfPoint.X,
                                                  pdfPoint.Y,
                                                  (width * pAppearance.Scale),
                                                  (height * pAppearance.Scale));
            stamp.RectangleF = rect;
            stamp.ScaleX = pAppearance.Scale;
            stamp.ScaleY = pAppearance.Scale;
            // Going through the setters records the opacity marker and forces the blend mode, so
            // the first rebuild keeps these values instead of the stamp file defaults.
            stamp.Opacity = pAppearance.Opacity;
            stamp.BlendMode = pAppearance.BlendMode;
            stamp.Locked = pLocked;
            stamp.Rebuild();
            if (!BBMath.IsZero(pAppearance.Rotation))
            {
                stamp.Edit();
                stamp.Rotation = pAppearance.Rotation;
                stamp.Rebuild();
            }
            return stamp;
        }
        #endregion

        #region cleansing
        /// <summary>
        /// Starts a colour cleanse process for this stamp; cancelling the token cancels it. When
        /// the process fails to begin it is cancelled and null is returned.
        /// </summary>
        public PDFCleanseColorProcess ProcessColorBegin(int pProgressID, System.Threading.CancellationToken pCancel = default(System.Threading.CancellationToken))
        {
            PDFCleanseColorProcess process = new PDFCleanseColorProcess(this, pProgressID);
            pCancel.Register(() => process.CancelProcess());
            if (!process.RunProcessBegin())
            {
                process.CancelProcess();
                return null;
            }
            return process;
        }
        #endregion

        /// <summary>
        /// Adds the specified space information to our stamp annotation.  Note that we don't create
        /// the actual space information here as we want one saved space for each group.  To that end,
        /// we only create one space for the parent.
        /// </summary>
        /// <param name="pTitle">The title of the stored space for this stamp.</param>
        /// <param name="pSpacePath">The path of the stored space for this stamp.</param>
        public void StoreSpaceInformation(string pTitle, List<PolyPointItem> pSpacePath)
        {
            m_sSpaceTitle = pTitle;
            m_oSpacePath = pSpacePath;
        }

        /// <summary>
        /// After the base delete, removes the linked page space in a transaction unless the user
        /// has edited that space.
        /// </summary>
        internal override void Delete(bool pWillReAdd)
        {
            base.Delete(pWillReAdd); //process personal objects
            // Space is removed with stamp?
            Spaces.Space space = null;
            #region temporary, non-persistent spaces
            PDFXRefPtr pPointer = m_oDict[KEY_SPACE] as PDFXRefPtr;
            if (pPointer != null)
            {
                foreach (var sLoop in m_oPage.Spaces)
                {
                    if (sLoop.PDFXRefPtr.Equals(pPointer))
                    {
                        space = sLoop;
                        break;
                    }
                }
            }
            #endregion
            if (space != null && space.HasBeenEdited == false)
            {
                try
                {
                    m_oDoc.TransactionStart(DradeZa.Properties.Resources.StrDeleteSpace, DocTransRebuildEnum.space, null);
                    space.Page.DeleteSpace(space);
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
                // A stamp without a normal appearance is reported as read-only whatever the base
                // setting.
                if (AppearanceStreamManager.Normal == null)
                    return true; // this stamp is unreadable!
                return base.ReadOnly;
            }
        }

        /// <summary>
        /// Legends draw a preview in their own style: the rectangle is inset 8 by 2, filled with
        /// the legend colour at its opacity, outlined, and crossed by a line one third down; for a
        /// Y of 10 and height 30 the line sits at 20 (integer division).
        /// </summary>
        public override void DrawProperties(APDFGraphics pPDFGraphics, BBRectangle pRect)
        {
            if (IsMarkupLegend == true)
            {
                MarkupLegend legendSettings = new MarkupLegend(this);

                pRect.Inflate(-8, -2);

                // draw the solid rect
                using (DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush oBrush = pPDFGraphics.CreateBrush(BBColor.FromArgb((int)(legendSettings.FillOpacity * 255), legendSettings.FillColor)))
                {
                    pPDFGraphics.FillRectangle(oBrush, pRect);
                }

                // draw line on top:
                using (DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFPen oPen = pPDFGraphics.CreatePen(this.m_oColor, legendSettings.LineWidth))
                {
                    int offsetDownward = pRect.Y + (pRect.Height / 3);
                    pPDFGraphics.DrawRectangle(oPen, pRect);
                    pPDFGraphics.DrawLine(oPen, pRect.X, offsetDownward, pRect.X + pRect.Width, offsetDownward);
                }
                return;
            }
            base.DrawProperties(pPDFGraphics, pRect);
        }

        /// <summary>
        /// Stamps use their own fallback renderer, built from this annotation's current state.
        /// </summary>
        public override INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, ILargeImageTracker pImageTracker)
        {
            return new NoApStreamRendererStamps(this);

        }

        /// <summary>
        /// Stamping logic for no AP streams and one other case... needs clean up
        /// </summary>
        private class NoApStreamRendererStamps : INoApStreamRenderer
        {
            private string m_sName;
            private BBRectangleF m_rRectangle;


            private float m_fRotation;

            public NoApStreamRendererStamps(AnnotationBRXStamp ann)
            {
                m_sName = ann.m_sName;
                m_rRectangle = ann.m_rRectangle;
                Rect = ann.Rect;

                m_fRotation = 0;
                // Rotation is read as an integer from the Rotate key; without it the fallback
                // artwork is drawn upright.
                var pRotation = ann.m_oDict["Rotate"] as PDFNumber;
                if (pRotation != null)
                {
                    m_fRotation = pRotation.ValueInt;
                }
            }

            private enum StampNoAPStyleEnum
            {
                None,
                Text,
                Check,
                X,
                Flag
            }

            public BBRectangleF Rect { get; private set; }

            /// <summary>
            /// Draws fallback artwork for known stamp names: a rounded box with text, a check mark,
            /// an X, or a flag with text. An empty name draws nothing, and an unknown name leaves
            /// the style at None, so no shape is drawn.
            /// </summary>
            public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
            {
                if (!String.IsNullOrEmpty(m_sName))
                {
                    BBColor oColor = BBColor.Black;
                    StampNoAPStyleEnum eStampStyle = StampNoAPStyleEnum.None;
                    String sStampText = null;

                    // Each known name maps to a colour, a shape style and, for text and flag
                    // styles, a label.
                    switch (m_sName)
                    {
                        // Standard Business Stamps
                        case "SBApproved":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x41, 0x6a, 0x1c);
                            eStampStyle = StampNoAPStyleEnum.Text;
                            sStampText = "Approved";
                            break;
                        case "SBNotApproved":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x91, 0x0f, 0x05);
                            eStampStyle = StampNoAPStyleEnum.Text;
                            sStampText = "Not Approved";
                            break;
                        case "SBDraft":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x18, 0x25, 0x64);
                            eStampStyle = StampNoAPStyleEnum.Text;
                            sStampText = "Draft";
                            break;
                        case "SBFinal":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x41, 0x6a, 0x1c);
                            eStampStyle = StampNoAPStyleEnum.Text;
                            sStampText = "Final";
                            break;
                        case "SBCompleted":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x41, 0x6a, 0x1c);
                            eStampStyle = StampNoAPStyleEnum.Text;
                            sStampText = "Completed";
                            break;
                        case "SBConfidential":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x18, 0x25, 0x64);
                            eStampStyle = StampNoAPStyleEnum.Text;
                            sStampText = "Confidential";
                            break;
                        case "SBForPublicRelease":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x18, 0x25, 0x64);
                            eStampStyle = StampNoAPStyleEnum.Text;
                            sStampText = "For Public Release";
                            break;
                        case "SBNotForPublicRelease":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x18, 0x25, 0x64);
                            eStampStyle = StampNoAPStyleEnum.Text;
                            sStampText = "Not For Public Release";
                            break;
                        case "SBForComment":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x18, 0x25, 0x64);
                            eStampStyle = StampNoAPStyleEnum.Text;
                            sStampText = "For Comment";
                            break;
                        case "SBVoid":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x91, 0x0f, 0x05);
                            eStampStyle = StampNoAPStyleEnum.Text;
                            sStampText = "Void";
                            break;

                        // Legacy Business Stamps
                        case "SBPreliminaryResults":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x18, 0x25, 0x64);
                            eStampStyle = StampNoAPStyleEnum.Text;
                            sStampText = "Preliminary Results";
                            break;
                        case "SBInformationOnly":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x18, 0x25, 0x64);
                            eStampStyle = StampNoAPStyleEnum.Text;
                            sStampText = "Information Only";
                            break;

                        // Standard Dynamic Stamps
                        case "SHAccepted":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x41, 0x6a, 0x1c);
                            eStampStyle = StampNoAPStyleEnum.Check;
                            break;
                        // Two names share the X artwork.
                        case "SBRejected":
                        case "SHRejected":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x91, 0x0f, 0x05);
                            eStampStyle = StampNoAPStyleEnum.X;
                            break;
                        case "SHWitness":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0xd7, 0xb1, 0x43);
                            eStampStyle = StampNoAPStyleEnum.Flag;
                            sStampText = "Witness";
                            break;
                        case "SHInitialHere":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x41, 0x32, 0x82);
                            eStampStyle = StampNoAPStyleEnum.Flag;
                            sStampText = "Initial Here";
                            break;
                        case "SHSignHere":
                            oColor = Mirilix.Core.Graphics.BBColor.FromArgb(0x6e, 0x00, 0x05);
                            eStampStyle = StampNoAPStyleEnum.Flag;
                            sStampText = "Sign Here";
                            break;
                    }

                    // Backup the original transform so we don't mess it up
                    var matrixTransformBackup = g.Transform;

                    BBRectangleF rectNoApDst = m_rRectangle;

                    // we would need special mirroring code in this class to clean this logic up
                    // this class can not be saved to.
                    if (!BBMath.IsZero(m_fRotation))
                    {
                        float width = 1;
                        float height = 1;
                        switch (eStampStyle)
                        {
                            case StampNoAPStyleEnum.Text:
                                DrawTextNoApGetStringDimensions(sStampText, out width, out height);
                                break;
                            case StampNoAPStyleEnum.Flag:
                                DrawTextNoApGetStringDimensions(sStampText, out width, out height);
                                width += height / 2f;
                                break;
                        }
                        BBPointF[] cornersNoAp = GraphicUtil.RectangleFToPointFArray(new BBRectangleF(0, 0, width, height));
                        BBMatrix mInvert = BBMatrix.Rotation(m_fRotation);
                        mInvert.TransformPoints(cornersNoAp);

                        BBRectangleF bounds = GraphicUtil.FindBoundingBoxPoints(cornersNoAp);

                        float dX = rectNoApDst.Width / bounds.Width;
                        float dY = rectNoApDst.Height / bounds.Height;

                        float scaleFactor = dX < dY ? dX : dY;

                        float adjustedWidth = width * scaleFactor;
                        float adjustedHeight = height * scaleFactor;
                        float newLeft = (rectNoApDst.Width - adjustedWidth) / 2f;
                        float newTop = (rectNoApDst.Height - adjustedHeight) / 2f;
                        BBMatrix m = BBMatrix.Identity;
                        m.RotateAt(m_fRotation, rectNoApDst.FindCenter());
                        m.Translate(newLeft, newTop);
                        g.MultiplyTransform(m);

                        rectNoApDst.Width = adjustedWidth;
                        rectNoApDst.Height = adjustedHeight;
                    }

                    if (!string.IsNullOrEmpty(sStampText))
                    {
                        // Labels are drawn in upper case.
                        sStampText = sStampText.ToUpper();
                    }

                    //Colors are Muted to be readable by the whole world
                    oColor = pDrawParams.GetColor(oColor);

                    // The fill uses the same colour at an alpha of 60 out of 255, so the outline
                    // stays stronger than the fill.
                    BBColor oFillColor = BBColor.FromArgb(60, oColor);

                    using (DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFPen outlinePen = g.CreatePen(oColor))
                    {
                        switch (eStampStyle)
                        {
                            case StampNoAPStyleEnum.Text:
                                {
                                    // The box is inset by 1 so the outline stays inside, and the
                                    // corner radius is one eighth of the shorter side.
                                    rectNoApDst.Inflate(-1f, -1f);
                                    using (var path = g.CreateGraphicsPathRoundedRectangle(rectNoApDst, Math.Min(rectNoApDst.Width, rectNoApDst.Height) / 8))
                                    {
                                        using (var brush = g.CreateBrush(oFillColor))
                                        {
                                            g.FillPath(brush, path);
                                            g.DrawPath(outlinePen, path);
                                        }

                                        if (!string.IsNullOrEmpty(sStampText))
                                        {
                                            DrawTextNoAPStream(g, sStampText, rectNoApDst, oColor);
                                        }
                                    }
                                }
                                break;
                            case StampNoAPStyleEnum.Check:
                                {
                                    // The check and X paths are given in a unit square, so the
                                    // transform maps that square onto the rectangle and the pen
                                    // width of 0.05 is a fraction of the rectangle.
                                    g.TranslateTransform(rectNoApDst.X, rectNoApDst.Y);
                                    g.ScaleTransform(rectNoApDst.Width, rectNoApDst.Height);
                                    outlinePen.Width = 0.05f;
                                    outlinePen.MiterLimit = 0.21f;
                                    outlinePen.StrokeLineJoin = PDFLineJoin.Round;
                                    outlinePen.StrokeLineCap = PDFLineCap.Butt;

                                    using (var path = g.CreateGraphicsPath())
                                    {
                                        path.AddBezier(0.80526316f, 0.97764707f, 0.5005263f, 0.71588236f, 0.3273684f, 0.34529412f, 0.31368423f, 0.32705882f);
                                        path.AddBezier(0.31368423f, 0.32705882f, 0.3036842f, 0.35647058f, 0.25210527f, 0.5229412f, 0.24894737f, 0.5835294f);
                                        path.AddBezier(0.24894737f, 0.5835294f, 0.15736842f, 0.5305882f, 0.01631579f, 0.52f, 0.01631579f, 0.52f);
                                        path.AddBezier(0.01631579f, 0.52f, 0.01631579f, 0.52f, 0.17263158f, 0.29588234f, 0.30894735f, 0.01764706f);
                                        path.AddBezier(0.30894735f, 0.01764706f, 0.3168421f, 0.018823529f, 0.40210527f, 0.41764706f, 0.98157895f, 0.7911765f);
                                        path.AddBezier(0.98157895f, 0.7911765f, 0.8589474f, 0.8835294f, 0.80315787f, 0.97588235f, 0.80526316f, 0.97764707f);
                                        path.CloseFigure();

                                        using (var brush = g.CreateBrush(oFillColor))
                                        {
                                            g.FillPath(brush, path);
                                            g.DrawPath(outlinePen, path);
                                        }
                                    }
                                }
                                break;
                            case StampNoAPStyleEnum.X:
                                {
                                    g.TranslateTransform(rectNoApDst.X, rectNoApDst.Y);
                                    g.ScaleTransform(rectNoApDst.Width, rectNoApDst.Height);
                                    outlinePen.Width = 0.05f;
                                    outlinePen.MiterLimit = 0.21f;
                                    outlinePen.StrokeLineJoin = PDFLineJoin.Round;
                                    outlinePen.StrokeLineCap = PDFLineCap.Butt;

                                    using (var path = g.CreateGraphicsPath())
                                    {
                                        path.AddLines(new[] {
                                        new BBPointF(0.9745f, 0.87f),
                                        new BBPointF(0.873f, 0.9715f),
                                        new BBPointF(0.499f, 0.598f),
                                        new BBPointF(0.1285f, 0.969f),
                                        new BBPointF(0.027f, 0.8675f),
                                        new BBPointF(0.3975f, 0.4965f),
                                        new BBPointF(0.0265f, 0.1255f),
                                        new BBPointF(0.128f, 0.024f),
                                        new BBPointF(0.499f, 0.395f),
                                        new BBPointF(0.8725f, 0.0215f),
                                        new BBPointF(0.974f, 0.123f),
                                        new BBPointF(0.6005f, 0.4965f),
                                        new BBPointF(0.9745f, 0.87f),
                                    });
                                        path.CloseFigure();

                                        using (var brush = g.CreateBrush(oFillColor))
                                        {
                                            g.FillPath(brush, path);
                                            g.DrawPath(outlinePen, path);
                                        }
                                    }
                                }
                                break;
                            case StampNoAPStyleEnum.Flag:
                                {
                                    // Flag label area starts half the height in from the left
                                    // edge, leaving room for the flag shape, and the label is
                                    // drawn in black passed through the draw parameters.
                                    rectNoApDst.Inflate(-1f, -1f);
                                    using (var path = GraphicUtil.BuildRoundedFlag(g, rectNoApDst, Math.Min(rectNoApDst.Width, rectNoApDst.Height) / 8))
                                    {
                                        using (var brush = g.CreateBrush(oFillColor))
                                        {
                                            g.FillPath(brush, path);
                                            g.DrawPath(outlinePen, path);
                                        }

                                        float delta = rectNoApDst.Height / 2;
                                        BBRectangleF rectText = new BBRectangleF(rectNoApDst.X + delta, rectNoApDst.Y, rectNoApDst.Width - delta, rectNoApDst.Height);

                                        if (!string.IsNullOrEmpty(sStampText))
                                        {
                                            DrawTextNoAPStream(g, sStampText, rectText, pDrawParams.GetColor(BBColor.Black));
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    g.Transform = matrixTransformBackup;
                }
            }

            /// <summary>
            /// Measures a label at font size 1 in the bold oblique Helvetica font; the height is a
            /// fixed value, not a measurement.
            /// </summary>
            private void DrawTextNoApGetStringDimensions(string pText, out float pWidth, out float pHeight)
            {
                var font = PDFFactory.Worker.GetFontCache().Standard14Fonts["Helvetica-BoldOblique"].Font;
                pWidth = FontRenderer.MeasureStringWidth(font, pText, 1);
                pHeight = 1.4f;// Agency FB is 1.3464. Keeping with Cairo's height of 1.4.
            }

            /// <summary>
            /// Fits a label in the rectangle: the margin is one fifth of the shorter side, the font
            /// size fills the width inside the margins but is capped at the height inside them, and
            /// the text is centred both ways. For example a 200 by 50 rectangle gives a margin of
            /// 10, and a label 4 units wide at size 1 would need 45, so it is capped at 30.
            /// </summary>
            private void DrawTextNoAPStream(APDFGraphics g, string pText, BBRectangleF pRect, BBColor pTextColor)
            {
                using (DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush txtBrush = g.CreateBrush(pTextColor))
                {
                    var item = PDFFactory.Worker.GetFontCache().Standard14Fonts["Helvetica-BoldOblique"];
                    var oFace = item.Font;
                    float margin = Math.Min(pRect.Width, pRect.Height) / 5;

                    float textWidthAtFixedSize = FontRenderer.MeasureStringWidth(oFace, pText, 1);

                    float nScale = (pRect.Width - (margin * 2)) / textWidthAtFixedSize;

                    if (nScale > pRect.Height - (margin * 2))
                    {
                        nScale = pRect.Height - (margin * 2);
                    }

                    // The cap height for vertical centring uses the font ascent, which is given in
                    // thousandths of the font size.
                    float textHeightScaled = item.Ascent / 1000f * nScale;

                    float y1 = pRect.Y + (pRect.Height - textHeightScaled) / 2 + textHeightScaled;

                    // Flips the vertical axis about the rectangle's horizontal centre line, so the
                    // text is drawn upright in the flipped coordinate system.
                    BBMatrix m = new BBMatrix(1, 0, 0, -1, 0, 2 * (pRect.Y + (pRect.Height / 2)));
                    g.MultiplyTransform(m);

                    // Spare width left after margins and scaled text is split evenly on both sides
                    // to centre the label.
                    float horizontalMargin = (pRect.Width - margin * 2 - (nScale * textWidthAtFixedSize)) / 2;

                    g.TranslateTransform(pRect.X + margin + horizontalMargin, y1);
                    g.ScaleTransform(nScale, nScale);
                    FontRenderer.DrawString(g, oFace, txtBrush, pText, (int)nScale);
                }
            }
        }

    }
}
