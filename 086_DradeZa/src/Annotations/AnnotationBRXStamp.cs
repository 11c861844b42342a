/*
 * Implements a stamp annotation whose appearance comes from a stamp file, from a clipped page
 * region or snapshot, or from an embedded compressed copy of the stamp file. ParseData reads the
 * annotation dictionary into fields such as name, mirror flags, scale, opacity, blend mode, space
 * path and matchlines. RebuildData opens the stamp file through StampWrapper, first writing an
 * embedded stream to a temporary file when no path is usable, turns its first page into the form
 * object's content, and then calls RebuildFormObjectStamp to place that form with the current
 * scale, rotation and mirroring. GetData and SetData carry this state, including temporary keys
 * that the next RebuildData consumes, through serialized data dictionaries. MoveTo,
 * MoveToBoundingBox and MoveControlPoint (except for grouped scale handles) call Edit before
 * changing the box or scale and Rebuild after it, and a linked Space on the page is created,
 * reshaped or deleted along with the stamp.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa.Dependencies;
using DradeZa.Dependencies.HitTesters;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Spaces;
using DradeZa.Stamp;
using DradeZa.Util;
using DradeZa.Legend;
using Mirilix.Core.Utilities;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Localization;
using DradeZa.Measurement.Vector;
using Newtonsoft.Json;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using WinHitTestFactory = DradeZa.Dependencies.WinHitTestFactory;

namespace DradeZa.Annotations
{
    public class AnnotationBRXStamp : AnnotationMarkup
    {
        #region Constants

        public const string NAME = "DradeZa.Annotations.AnnotationBRXStamp";

        /// <summary>
        /// Dictionary key for the stamp's name, stored as a PDF name; ParseData reads it into
        /// m_sName, and RebuildData writes it back or removes it when m_sName is null.
        /// </summary>
        private const string KEY_NAME = "Name";

        //Temporary data
        private const string KEY_TMP_BRX_FILE = "TmpBRXFile";
        /// <summary>
        /// Key for the Flate-compressed copy of the stamp file that GetData embeds; RebuildData
        /// extracts it to a temporary file when no usable file path exists, and removes the key
        /// once a path is in hand.
        /// </summary>
        private const string KEY_TMP_BRX_STREAM = "TmpBRXStream";
        /// <summary>
        /// Keys for the scale factors carried through serialized data. ParseData prefers them to a
        /// computed scale when both are present, and RebuildData removes them, treating their
        /// absence as the sign that a new form object should derive its scale from the placed box.
        /// </summary>
        private const string KEY_TMP_SCALE_X = "TmpScaleX";
        private const string KEY_TMP_SCALE_Y = "TmpScaleY";
        /// <summary>
        /// Marker that GetData writes with every non-export data set; SetData uses its absence,
        /// together with the presence of TmpScaleX, to decide whether to drop the border style key.
        /// </summary>
        private const string KEY_TMP_BORDER_INDICATOR = "TmpBorderIndicator";
        /// <summary>
        /// Title and encoded outline of a Space to be created on the page for this stamp; GetData
        /// writes them only when the title is non-empty, and the path only when it has points.
        /// </summary>
        private const string KEY_SPACE_TITLE = "SpaceTitle";
        private const string KEY_SPACE_PATH = "SpacePath";

        /// <summary>
        /// Holds the indirect reference of the Space created for this stamp; RebuildData and Delete
        /// find the Space by matching this reference against the page's spaces.
        /// </summary>
        private const string KEY_SPACE = "Space";
        /// <summary>
        /// Interior color stored under the IC key as a PDF color array; a missing entry reads as
        /// transparent, and a transparent color is removed rather than written.
        /// </summary>
        private const string KEY_SPACE_COLOR = "IC";
        /// <summary>
        /// Set once the stamp file's page rotation has been added to m_fRotation, so later rebuilds
        /// of the same stamp do not add it a second time.
        /// </summary>
        private const string KEY_STAMP_PAGE_ROTATION_APPLIED = "StampPageRotationApplied";
        /// <summary>
        /// Only the presence of this key matters to RebuildData, whatever its value: while it is
        /// present the stamp file's default opacity is not applied. The Opacity setter writes it so
        /// a value the user chose is kept.
        /// </summary>
        private const string KEY_SET_OPACITY_FROM_STAMP_FILE = "SetOpacityFromStampFile";
        /// <summary>
        /// Mirror flags are persisted only while true; RebuildData removes a key whose flag is
        /// false, and ParseData reads a missing key as false.
        /// </summary>
        private const string KEY_MIRROR_HORIZONTAL = "MirrorHorizontal";
        private const string KEY_MIRROR_VERTICAL = "MirrorVertical";
        /// <summary>
        /// Holds _matchlines as JSON inside a PDF text string.
        /// </summary>
        private const string KEY_MATCHLINE_DATA = "MatchlineData";

        /// <summary>
        /// Value of the IT key that marks a snapshot stamp; any other IT value, or none, reads as
        /// not a snapshot.
        /// </summary>
        private const string STAMP_TYPE_SNAPSHOT = "StampSnapshot";

        /// <summary>
        /// Name of the extended graphics state resource in the form object; ParseData reads opacity
        /// and blend mode from it, and RebuildData resets its alpha or removes its blend mode
        /// entry.
        /// </summary>
        public const string BRX_EXTENDED_GRAPHICSSTATE_NAME = "BBXGS";

        /// <summary>
        /// This is the corner kept fixed when a new appearance replaces the old one, interpreted
        /// after page rotation. None keeps no corner: the rect box stays as it stands. Center keeps the
        /// box's centre, whatever the rotation, so the box grows or shrinks evenly on every side.
        /// </summary>
        public enum PreservePositionAnchor { UpperLeft, LowerLeft, None, Center }
        /// <summary>
        /// Placeholder style chosen by NoApStreamRendererStamps from the stamp name when there is
        /// no appearance stream: None draws nothing, Text a labelled rounded box, Check and X a
        /// filled glyph, and Flag a box with a triangle at one end and a label.
        /// </summary>
        private enum StampNoAPStyleEnum { None, Text, Check, X, Flag }
        // where a stamp (or flattened overlay text) is anchored on the page; values as in the older engine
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

        #region Structs

        /// <summary>
        /// Placement request consumed by ApplyStamp. X and Y are offsets measured from the corner,
        /// edge centre or centre named by Origin, StampSize is the unscaled stamp size that Scale
        /// multiplies, and Rotation, when non-zero, is applied after the first rebuild.
        /// </summary>
        public struct StampAppearance
        {
            public BBSizeF StampSize;
            public float X;
            public float Y;
            public float Rotation;
            public float Scale;
            public float Opacity;
            public AnchorPosition Origin;
            public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode;

            public StampAppearance(BBSizeF pStampSize, float pX, float pY, float pRotation,
                float pScale, float pOpacity, AnchorPosition pOrigin,
                Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum pBlendMode)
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

        public override AnnotationTypeEnu TYPE => AnnotationTypeEnu.Stamp;

        /// <summary>
        /// Parses the normal appearance stream's content into line segments, passing the parser a
        /// clone of that appearance's AA matrix rather than the matrix itself, and an empty
        /// rectangle.
        /// </summary>
        public PDFVectorLineSegments GetVectorLineSegments()
        {
            var pdfVectorLineSegments = new PDFVectorLineSegments();
            var appearanceStream = AppearanceStreamManager.Normal.BaseStream;
            pdfVectorLineSegments.Parse(appearanceStream, AppearanceStreamManager.Normal.AAMatrix.Clone(), BBRectangleF.Empty);
            return pdfVectorLineSegments;
        }

        /// <summary>
        /// Named line segments kept in the appearance's own coordinates; Matchlines maps them
        /// through the AA matrix on every read, and GetData, SetData and ParseData carry them as
        /// JSON under MatchlineData.
        /// </summary>
        private Dictionary<string, PDFLineSegment> _matchlines = new Dictionary<string, PDFLineSegment>();

        #endregion

        #region Constructor

        /// <summary>
        /// Wraps an existing annotation dictionary. m_bRebuildPCB starts false, so the first
        /// rebuild reuses the existing appearance unless a file path is set or a TmpBRXFile or
        /// embedded stream supplies one.
        /// </summary>
        internal AnnotationBRXStamp(Page pParent, PDFDictionary pDict)
            : base(pParent, pDict)
        {
            m_bRebuildPCB = false;
        }

        /// <summary>
        /// Creates a new stamp on the page; its content is built on the first rebuild once
        /// BRXFileName or an embedded stream is supplied, and until then RebuildData only resizes
        /// the box.
        /// </summary>
        internal AnnotationBRXStamp(Page pParent)
            : base(pParent)
        {
            m_bRebuildPCB = false;
        }

        /// <summary>
        /// Parses the dictionary only when not yet loaded. ParseData sets m_bLoaded and
        /// ProcessReleaseResources clears it, so a release followed by a load parses again from the
        /// dictionary.
        /// </summary>
        internal override void ProcessLoadResources()
        {
            if (!m_bLoaded)
                ParseData(true, true);
        }

        internal override void ProcessReleaseResources()
        {
            m_bLoaded = false;

            base.ProcessReleaseResources();
        }

        /// <summary>
        /// Stamps default to a border width of 0, so a new stamp draws no outline and needs no
        /// wrapper for a border until a width is set.
        /// </summary>
        protected override float DefaultBorderWidth
        {
            get { return 0; }
        }

        /// <summary>
        /// FDF output of a stamp always includes its appearance data.
        /// </summary>
        public override bool FDFIncludeAPData
        {
            get { return true; }
        }

        #endregion

        #region Variables

        /// <summary>
        /// Path of the stamp file to render. Setting a different value marks the content for
        /// rebuild, SetData clears it, and RebuildData may replace it with the TmpBRXFile path when
        /// that file exists.
        /// </summary>
        private string m_sBRXFileName;
        /// <summary>
        /// Optional wrapper passed to ApplyStamp; when set, RebuildData opens this wrapper instead
        /// of creating a new StampWrapper from the path.
        /// </summary>
        private StampWrapper m_oBRXStampWrapper;
        private string m_sName;
        /// <summary>
        /// When true, the next RebuildData regenerates the content from the stamp file even though
        /// a form object already exists; it is cleared after that processing.
        /// </summary>
        private bool m_bRebuildPCB;
        private bool m_bLoaded;
        /// <summary>
        /// Ratio of the placed size to m_rRectangle on each axis; 0 counts as unset, and GetData
        /// omits it then.
        /// </summary>
        private float m_fScaleX;
        private float m_fScaleY;
        /// <summary>
        /// Toggled by Mirror and applied by RebuildFormObjectStamp as a negative scale about the
        /// box centre.
        /// </summary>
        private bool m_bMirrorHorizontal;
        private bool m_bMirrorVertical;
        /// <summary>
        /// Marks a stamp cut from a page region; persisted as IT with the StampSnapshot value.
        /// </summary>
        private bool m_bSnapshot;
        private Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum m_eBlendMode;
        /// <summary>
        /// Set by the BlendMode setter so the next RebuildData keeps the chosen mode instead of the
        /// stamp file's default; every RebuildData clears it.
        /// </summary>
        private bool m_bForceBlendMode;
        /// <summary>
        /// Unscaled content box, normally the appearance BBox. Scale factors, control points and
        /// LayoutSize are measured against it, while m_rRectBox is the placed box on the page.
        /// </summary>
        private BBRectangleF m_rRectangle;
        /// <summary>
        /// Space title and path, from StoreSpaceInformation or the dictionary; RebuildData uses
        /// them to create a linked Space once and later to reshape it.
        /// </summary>
        private string m_sSpaceTitle;
        private List<PolyPointItem> m_oSpacePath;
        /// <summary>
        /// True after this instance has created its Space, so a later rebuild that cannot find the
        /// linked Space clears the space data instead of creating another Space.
        /// </summary>
        private bool m_bSpaceCreated;

        #endregion

        #region Getter/Setter

        /// <summary>
        /// Only a changed value forces a content rebuild; assigning the same path keeps the current
        /// appearance.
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
                    m_bRebuildPCB = true;
                }
            }
        }

        /// <summary>
        /// Compares the extension with ordinal string equality, so only a lowercase .brx matches; a
        /// null path yields a null extension and therefore false.
        /// </summary>
        public bool IsBRXStamp
        {
            get { return Path.GetExtension(BRXFileName) == ".brx"; }
        }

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
        /// Reads and writes the placed box m_rRectBox directly; the setter neither calls Edit nor
        /// rebuilds, so callers such as ApplyStamp rebuild afterwards.
        /// </summary>
        public BBRectangleF RectangleF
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
        /// Unscaled content box, as opposed to RectangleF, which is the placed box.
        /// </summary>
        public BBRectangleF BBox
        {
            get { return m_rRectangle; }
        }

        /// <summary>
        /// Both scale setters only store the value; it takes effect on the next Rebuild, when
        /// RebuildFormObjectStamp multiplies the content box by it.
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

        public bool MirrorHorizontal
        {
            get { return m_bMirrorHorizontal; }
        }

        public bool MirrorVertical
        {
            get { return m_bMirrorVertical; }
        }

        /// <summary>
        /// Each call toggles one flag, so mirroring twice in the same direction restores the
        /// original. Rotation is negated because a reflection reverses the sense of rotation, so 30
        /// degrees becomes -30. A mode other than Horizontal or Vertical only negates the rotation.
        /// Nothing is rebuilt here.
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

            Rotation = -Rotation;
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
        /// True only when the dictionary has a BSILegend entry that MarkupLegend accepts; a legend
        /// gets no scale border in DefineControlPoints and draws a swatch in DrawProperties.
        /// </summary>
        public bool IsMarkupLegend
        {
            get { return m_oDict.ContainsKey("BSILegend") && MarkupLegend.IsSupportedLegendDict(m_oDict["BSILegend"]); }
        }

        /// <summary>
        /// The setter writes SetOpacityFromStampFile as false; since RebuildData checks only that
        /// this key is present, the stamp file's default opacity no longer overrides the value set
        /// here.
        /// </summary>
        public override float Opacity
        {
            get
            {
                return base.Opacity;
            }

            set
            {
                m_oDict[KEY_SET_OPACITY_FROM_STAMP_FILE] = new PDFBool(false);
                base.Opacity = value;
            }
        }

        /// <summary>
        /// Marks the mode as forced for the next RebuildData only; that rebuild clears
        /// m_bForceBlendMode after using it.
        /// </summary>
        public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode
        {
            get
            {
                return m_eBlendMode;
            }
            set
            {
                m_eBlendMode = value;
                m_bForceBlendMode = true;
            }
        }

        #endregion

        #region Override functions

        /// <summary>
        /// Property flags, combined bitwise, that editing code may change on a stamp.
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

        /// <summary>
        /// Reads the stamp file path out of serialized data produced by GetData without creating an
        /// annotation. Returns false for null or empty input, for data that does not parse to a
        /// dictionary, or for a dictionary without a TmpBRXFile string.
        /// </summary>
        public static bool TryGetStoredStampPath(string pData, out string pPath)
        {
            pPath = null;

            if (string.IsNullOrEmpty(pData))
                return false;

            var dict = PDFObject.ParseData(pData) as PDFDictionary;
            if (dict == null)
                return false;

            var poFilePath = dict[KEY_TMP_BRX_FILE] as PDFString;
            if (poFilePath != null)
            {
                // The path is stored as an encoded PDF text string, so it is decoded through
                // PDFTextString rather than read raw.
                var poFilePathAString = new PDFTextString(poFilePath);
                pPath = poFilePathAString.Value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills pDict with this stamp's state for the given purpose. Without ForExport it adds the
        /// temporary keys and, when the stamp file exists, a compressed copy of it. Without
        /// IncludeDrawingData it pins rotation to 0 and drops the rotation and opacity markers.
        /// ForCompare adds a checksum of local content in place of the appearance stream. The base
        /// data is added last.
        /// </summary>
        internal override String GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            if ((pGetDataFlgs & (GetDataFlgs.ForExport)) != (GetDataFlgs.ForExport))
            {
                // The path is written whether or not the file exists; the embedded copy below is
                // added only when FileExists reports it present.
                if (m_sBRXFileName != null)
                    pDict[KEY_TMP_BRX_FILE] = new PDFTextString(m_sBRXFileName).Encode();
                
                // A zero scale counts as unset and is omitted; ParseData on the receiving side
                // uses stored scales only when both keys arrive, and otherwise derives them.
                if (m_fScaleX != 0)
                    pDict[KEY_TMP_SCALE_X] = new PDFNumberFloat(m_fScaleX);
                
                if (m_fScaleY != 0)
                    pDict[KEY_TMP_SCALE_Y] = new PDFNumberFloat(m_fScaleY);

                GetDataItem(pDict, KEY_STAMP_PAGE_ROTATION_APPLIED);
                GetDataItem(pDict, KEY_SET_OPACITY_FROM_STAMP_FILE);

                // Always written with non-export data, so SetData can tell this data from data
                // that lacks the marker and handle the border style accordingly.
                pDict[KEY_TMP_BORDER_INDICATOR] = new PDFBool(true);
                // Summary data leaves out the space title and path.
                if ((pGetDataFlgs & (GetDataFlgs.ForSummary)) != (GetDataFlgs.ForSummary))
                {
                    //Not sure if we need to save this data for all markup stamps, but this shouldn't hurt
                    if (!String.IsNullOrEmpty(m_sSpaceTitle))
                    {
                        pDict[KEY_SPACE_TITLE] = new PDFTextString(m_sSpaceTitle).Encode();
                        if (m_oSpacePath != null && m_oSpacePath.Count > 0)
                            pDict[KEY_SPACE_PATH] = Space.EncodePath(m_oSpacePath);
                    }
                }

                // The stamp file is embedded only when it exists; a read or compress error is
                // reported and the data is returned without the stream.
                IFileSource oStampSrc = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(m_sBRXFileName, false);
                if (oStampSrc.FileExists())
                {
                    try
                    {                        
                        using (Stream oStreamBRX = oStampSrc.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.ReadWrite))
                        {
                            PDFStream oStream = new PDFStream();
                            // The file bytes are Flate-compressed into a new PDF stream and stored
                            // as a global item under TmpBRXStream, passing on whether GetDefaults
                            // is set.
                            oStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                            oStream.Compress(m_oDoc, oStreamBRX);

                            GetGlobalDataItemCreatePointer(pDict, oStream, KEY_TMP_BRX_STREAM, pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults));
                        }
                    }
                    catch (Exception oException)
                    {
                        PDFUtil.Report.Err(oException);
                    }
                }
            }

            // The legend entry is carried only with custom data.
            if (pGetDataFlgs.HasFlag(GetDataFlgs.IncludeCustomData))
                GetDataItem(pDict, "BSILegend");

            bool keepDrawingData = ((pGetDataFlgs & (GetDataFlgs.IncludeDrawingData)) == (GetDataFlgs.IncludeDrawingData));

            if (keepDrawingData)
            {
                GetDataItem(pDict, KEY_MIRROR_HORIZONTAL);
                GetDataItem(pDict, KEY_MIRROR_VERTICAL);
            }
            else
            {
                pDict[KEY_ROTATION] = new PDFNumberInt(0); //We need to include the Rotation data so the getter doesn't try to calculate it
                
                // Without drawing data the rotation and opacity markers are removed, so on rebuild
                // the receiver adds the stamp page's rotation to the zero rotation and takes the
                // stamp file's default opacity again.
                pDict.Remove(KEY_STAMP_PAGE_ROTATION_APPLIED);
                pDict.Remove(KEY_SET_OPACITY_FROM_STAMP_FILE);
            }

            GetDataItem(pDict, KEY_NAME);
            GetDataItem(pDict, KEY_SPACE_COLOR);
            GetDataItem(pDict, KEY_IT);
            // Matchlines are written only when at least one exists, in their untransformed
            // coordinates.
            if (_matchlines.Any())
            {
                pDict[KEY_MATCHLINE_DATA] = new PDFTextString(JsonConvert.SerializeObject(_matchlines)).Encode();
            }

            if((pGetDataFlgs & GetDataFlgs.ForCompare) == GetDataFlgs.ForCompare)
            {
                //only computing the hash when the annot has local content
                //non-local content will either be compared by the reference to the external brx file
                //and not an inlined stream, or has no appearance stream at all
                if(m_sBRXFileName == null)
                {
                    var ap = this.AppearanceStreamManager.Normal;
                    if (ap is not null)
                    {
                        var formObj = ap.FormObject;
                        PDFStream? pdfStream = null;
                        if (formObj is not null) pdfStream = formObj.PDFStream;
                        if(pdfStream is not null)
                        {
                            // For comparison, a checksum of the appearance stream's data block
                            // goes in place of the stream itself; it is added only for a stamp
                            // with no file name and a normal appearance backed by a PDF stream.
                            var checksum = pdfStream.DataBlock.ComputeChecksum();
                            pDict["APChecksum"] = new PDFString(checksum);
                        }
                    }
                }
            }
            else
            {
                // Outside compare mode the appearance stream itself is added as a global item.
                GetGlobalDataItem(pDict, KEY_AP, pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults));
            }

            return base.GetData(pDict, pGetDataFlgs);
        }


        /// <summary>
        /// Copies the stamp's keys from pDict into this annotation's dictionary, then the base
        /// keys. When an embedded stamp stream arrives, the AP is not copied, so the appearance is
        /// rebuilt from that stream. m_sBRXFileName is cleared, so the next rebuild depends on
        /// TmpBRXFile or the stream.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_TMP_BRX_FILE);
            SetDataItem(pDict, KEY_TMP_SCALE_X);
            SetDataItem(pDict, KEY_TMP_SCALE_Y);

            SetDataItem(pDict, KEY_SPACE_TITLE);
            SetDataItem(pDict, KEY_SPACE_PATH);

            //an AnnotationMarkup before version 9.1 doesn't have this dict key,
            //but the default BS for stamps does. So this ensures a stamp set by 
            //a version older than 9.1 will render when it is set to 0 strokewidth
            if (pDict.ContainsKey(KEY_TMP_SCALE_X)
                && !pDict.ContainsKey(KEY_TMP_BORDER_INDICATOR))
                pDict.Remove(KEY_BS);

            SetDataItem(pDict, "BSILegend");

            SetGlobalDataItem(pDict, KEY_TMP_BRX_STREAM);
            // With the path cleared, a stamp whose TmpBRXFile does not exist on this machine falls
            // back to the embedded stream in RebuildData.
            m_sBRXFileName = null;

            SetDataItem(pDict, KEY_NAME);

            SetDataItem(pDict, KEY_IT);
            SetDataItem(pDict, KEY_SPACE_COLOR);

            SetDataItem(pDict, KEY_MIRROR_HORIZONTAL);
            SetDataItem(pDict, KEY_MIRROR_VERTICAL);

            // The AP is taken only when no embedded stamp stream was copied, so a stamp never
            // carries both a copied appearance and a stream to rebuild from.
            if (!m_oDict.ContainsKey(KEY_TMP_BRX_STREAM))
                SetGlobalDataItem(pDict, KEY_AP);

            SetDataItem(pDict, KEY_STAMP_PAGE_ROTATION_APPLIED);
            SetDataItem(pDict, KEY_SET_OPACITY_FROM_STAMP_FILE);

            // Matchlines are stored in both the dictionary and the field; a MatchlineData entry
            // that is not a PDF string is ignored and the field keeps its contents.
            if (pDict.ContainsKey(KEY_MATCHLINE_DATA))
            {
                var matchlineJson = pDict[KEY_MATCHLINE_DATA] as PDFString;
                if (matchlineJson is not null)
                {
                    m_oDict[KEY_MATCHLINE_DATA] = pDict[KEY_MATCHLINE_DATA];
                    _matchlines = JsonConvert.DeserializeObject<Dictionary<string, PDFLineSegment>>(matchlineJson.Value);
                }
            }

            base.SetData(pDict);
        }

        /// <summary>
        /// Data from GetData always carries the appearance stream, and global resources are always
        /// needed when defaults are created.
        /// </summary>
        public override bool DataIncludesAPStream
        {
            get { return true; }
        }

        public override bool GlobalResNeededForDefault
        {
            get { return true; }
        }

        /// <summary>
        /// Sets the Subtype to the stamp value after the base defaults; RebuildData also sets it
        /// again on every rebuild.
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();
            m_oDict[KEY_SUBTYPE] = new PDFName(ANNOT_STAMP);
        }

        /// <summary>
        /// Hit testing uses the appearance BBox corners mapped through the AA matrix, so a rotated
        /// stamp is hit inside its rotated outline rather than its axis-aligned box.
        /// </summary>
        public override DradeZa.Dependencies.IHitTester GetHitTester(int pDocRotation, float pScale, float pBaseScale)
        {
            BBPointF[] points = PDFRectangle.RectangleFToPointFArray(m_rAPBBox);
            ThroughTheAAMatrix(points);
            return WinHitTestFactory.CreatePointsHitTester(points);
        }

        /// <summary>
        /// Resizes the stamp by dragging a corner or edge handle. The four corners are taken back
        /// through the AA matrix into appearance space, the dragged corner moves and its neighbours
        /// follow so the shape stays a rectangle, and the opposite corner becomes the anchor. The
        /// new corners are mapped forward and rotated, and their bounds divided by m_rRectangle
        /// give the scale. Grouped scale handles go to the base.
        /// </summary>
        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
        {
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);
                return;
            }

            Edit();
            ControlPointData oControlPointData = ControlPointData;
            BBPointF pLowerLeft = BBPointF.Empty, pLowerRight = BBPointF.Empty;
            BBPointF pUpperLeft = BBPointF.Empty, pUpperRight = BBPointF.Empty;

            // Handle positions are in page space; working in appearance space keeps the rectangle
            // axis-aligned, so each case below only replaces X or Y values.
            BBPointF pointThis = BackThroughTheAAMatrix(pPoint);
            BBPointF pointLowerLeft = BackThroughTheAAMatrix(oControlPointData.ControlPointLowerLeft.PointF);
            BBPointF pointUpperRight = BackThroughTheAAMatrix(oControlPointData.ControlPointUpperRight.PointF);
            BBPointF pointUpperLeft = BackThroughTheAAMatrix(oControlPointData.ControlPointUpperLeft.PointF);
            BBPointF pointLowerRight = BackThroughTheAAMatrix(oControlPointData.ControlPointLowerRight.PointF);

            if (pControlPoint == oControlPointData.ControlPointLowerLeft)
            {
                pLowerLeft = pointThis;
                pUpperLeft = new BBPointF(pointThis.X, pointUpperLeft.Y);
                pLowerRight = new BBPointF(pointLowerRight.X, pointThis.Y);
                pUpperRight = pointUpperRight;
                // The anchor set here is read by RebuildFormObjectStamp, which centres the rebuilt
                // box between the anchor and its opposite handle and then clears the anchor.
                oControlPointData.AnchorPoint = oControlPointData.ControlPointUpperRight;
                oControlPointData.ControlPointLowerLeft.PointF = pPoint;
            }
            else if (pControlPoint == oControlPointData.ControlPointLowerRight)
            {
                pLowerRight = pointThis;
                pUpperRight = new BBPointF(pointThis.X, pointUpperRight.Y);
                pLowerLeft = new BBPointF(pointLowerLeft.X, pointThis.Y);
                pUpperLeft = pointUpperLeft;
                oControlPointData.AnchorPoint = oControlPointData.ControlPointUpperLeft;
                oControlPointData.ControlPointLowerRight.PointF = pPoint;
            }
            else if (pControlPoint == oControlPointData.ControlPointUpperLeft)
            {
                pUpperLeft = pointThis;
                pLowerLeft = new BBPointF(pointThis.X, pointLowerLeft.Y);
                pUpperRight = new BBPointF(pointUpperRight.X, pointThis.Y);
                pLowerRight = pointLowerRight;
                oControlPointData.AnchorPoint = oControlPointData.ControlPointLowerRight;
                oControlPointData.ControlPointUpperLeft.PointF = pPoint;
            }
            else if (pControlPoint == oControlPointData.ControlPointUpperRight)
            {
                pUpperRight = pointThis;
                pLowerRight = new BBPointF(pointThis.X, pointLowerRight.Y);
                pUpperLeft = new BBPointF(pointUpperLeft.X, pointThis.Y);
                pLowerLeft = pointLowerLeft;
                oControlPointData.AnchorPoint = oControlPointData.ControlPointLowerLeft;
                oControlPointData.ControlPointUpperRight.PointF = pPoint;
            }
            else if (pControlPoint == oControlPointData.ControlPointStretchLeft)
            {
                pLowerLeft = new BBPointF(pointThis.X, pointLowerLeft.Y);
                pUpperLeft = new BBPointF(pointThis.X, pointUpperLeft.Y);
                pLowerRight = pointLowerRight;
                pUpperRight = pointUpperRight;
                oControlPointData.AnchorPoint = oControlPointData.ControlPointUpperRight;
                // An edge handle moves two corners along one axis. The corner handle stored is the
                // one on the moved side, recomputed in page space, so it and the anchor stay
                // opposite corners of the new box.
                oControlPointData.ControlPointLowerLeft.PointF = ThroughTheAAMatrix(pLowerLeft);
            }
            else if (pControlPoint == oControlPointData.ControlPointStretchRight)
            {
                pLowerLeft = pointLowerLeft;
                pUpperLeft = pointUpperLeft;
                pLowerRight = new BBPointF(pointThis.X, pointLowerRight.Y);
                pUpperRight = new BBPointF(pointThis.X, pointUpperRight.Y);
                oControlPointData.AnchorPoint = oControlPointData.ControlPointUpperLeft;
                oControlPointData.ControlPointLowerRight.PointF = ThroughTheAAMatrix(pLowerRight);
            }
            else if (pControlPoint == oControlPointData.ControlPointStretchTop)
            {
                pLowerLeft = pointLowerLeft;
                pUpperLeft = new BBPointF(pointUpperLeft.X, pointThis.Y);
                pLowerRight = pointLowerRight;
                pUpperRight = new BBPointF(pointUpperRight.X, pointThis.Y);
                oControlPointData.AnchorPoint = oControlPointData.ControlPointLowerLeft;
                oControlPointData.ControlPointUpperRight.PointF = ThroughTheAAMatrix(pUpperRight);
            }
            else if (pControlPoint == oControlPointData.ControlPointStretchBottom)
            {
                pLowerLeft = new BBPointF(pointLowerLeft.X, pointThis.Y);
                pUpperLeft = pointUpperLeft;
                pLowerRight = new BBPointF(pointLowerRight.X, pointThis.Y);
                pUpperRight = pointUpperRight;
                oControlPointData.AnchorPoint = oControlPointData.ControlPointUpperLeft;
                oControlPointData.ControlPointLowerRight.PointF = ThroughTheAAMatrix(pLowerRight);
            }

            // The order of these points does not matter; only their bounds are used.
            BBPointF[] oPoints = { pUpperRight, pLowerRight, pUpperLeft, pLowerLeft };
            ThroughTheAAMatrix(oPoints);

            BBPointF oRectCenter = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxPoints(oPoints));
            BBMatrix oMatrix = BBMatrix.Identity;
            // The points are rotated about their centre by m_fRotation plus the page rotation
            // before their bounds are taken, so the bounds give the width and height to compare
            // with m_rRectangle.
            oMatrix.RotateAt(m_fRotation + m_oPage.Rotate, oRectCenter);
            GraphicUtil.TransformPoints(oMatrix, oPoints);

            BBRectangleF oNewBounds = GraphicUtil.FindBoundingBoxPoints(oPoints);

            // Example: bounds of 200 by 50 over a 100 by 50 content box give ScaleX 2 and ScaleY
            // 1; Rebuild then places the content at that size.
            m_fScaleX = oNewBounds.Width / m_rRectangle.Width;
            m_fScaleY = oNewBounds.Height / m_rRectangle.Height;
            Rebuild();
        }


        /// <summary>
        /// Moves the stamp's centre as a point inside a scaled group box and multiplies the scale
        /// factors. The rect box keeps its size here, because RebuildFormObjectStamp recomputes it
        /// from m_rRectangle and the new scale. Example: a centre at X 50 in a group box at X 0,
        /// with pScaleX 2 and offset 10, moves to X 110.
        /// </summary>
        public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false)
        {
            Edit();

            BBPointF pCenter = GraphicUtil.FindCenter(m_rRectBox);
            pCenter = new BBPointF(((pCenter.X - pGroupBox.X) * pScaleX) + pOffsetX + pGroupBox.X,
                ((pCenter.Y - pGroupBox.Y) * pScaleY) + pOffsetY + pGroupBox.Y);
            m_rRectBox = new BBRectangleF(pCenter.X - (m_rRectBox.Width / 2),
                pCenter.Y - (m_rRectBox.Height / 2), m_rRectBox.Width, m_rRectBox.Height);

            m_fScaleX *= pScaleX;
            m_fScaleY *= pScaleY;

            // With pScaleProperties, ApplyScaleFactor gets the smaller of the two factors, e.g.
            // 0.5 for a group scaled by 2 and 0.5.
            if (pScaleProperties)
                ApplyScaleFactor(Math.Min(pScaleX, pScaleY));

            Rebuild();
        }

        /// <summary>
        /// Translates the rect box so its X,Y corner lands on pPoint, keeping its size. A grouped
        /// parent asked to move its group centre shifts that by the same amount. Example: a box at
        /// (10, 20) moved to (15, 5) shifts by +5 and -15.
        /// </summary>
        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            Edit();
            var fDiffX = m_rRectBox.X - pPoint.X;
            var fDiffY = m_rRectBox.Y - pPoint.Y;

            if (pMoveGroupCenter & IsGroupedParent)
            {
                m_pGroupCenter = new BBPointF(m_pGroupCenter.X - fDiffX,
                    m_pGroupCenter.Y - fDiffY);
            }

            m_rRectBox = new BBRectangleF(m_rRectBox.X - fDiffX, m_rRectBox.Y - fDiffY,
                m_rRectBox.Width, m_rRectBox.Height);
            Rebuild();
        }

        public override void PositionNormalized(BBPointF pPoint, bool pMultiSelect)
        {
             MoveToAdjustRotation(pPoint);
        }


        /// <summary>
        /// On a page rotated 90 or 270 degrees, swaps the rect box's width and height in place,
        /// keeping its X and Y.
        /// </summary>
        public override void PreRebuildNormalize()
        {
            float fRectWidth;
            int iPageRotationMod = Page.Rotate % 360;
            if (iPageRotationMod == 90 || iPageRotationMod == 270)
            {
                fRectWidth = m_rRectBox.Width;
                m_rRectBox.Width = m_rRectBox.Height;
                m_rRectBox.Height = fRectWidth;
            }
        }

        /// <summary>
        /// Swaps width and height when the original rotation gives 90 modulo 180, which covers 90
        /// and 270, then moves the box corner to the origin, moving the group centre too for a
        /// grouped parent.
        /// </summary>
        public override void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            if (pOriginalRotation % 180 == 90)
            {
                float fRectWidth = m_rRectBox.Width;
                m_rRectBox.Width = m_rRectBox.Height;
                m_rRectBox.Height = fRectWidth;
            }

            MoveTo(BBPointF.Empty, pMultiSelect, true);
        }

        /// <summary>
        /// The displayed size is the unscaled content box times the scale factors, e.g. 100 by 50
        /// at scale 1.5 gives 150 by 75.
        /// </summary>
        public override BBSizeF LayoutSize
        {
            get { return new BBSizeF(m_rRectangle.Width * m_fScaleX, m_rRectangle.Height * m_fScaleY); }
            // Resizes by dragging the handle opposite the default anchor through MoveControlPoint.
            // The requested size becomes a factor relative to the current size, applied to the
            // anchor-to-opposite span in appearance space. Example: m_rRectangle width 100 at
            // ScaleX 1.5 with 300 requested gives factor 2, so the opposite handle moves out by
            // the current span.
            set
            {
                ControlPoint oAnchor = ControlPointDefaultAnchor;
                ControlPoint oOpposite = GetOppositeControlPoint(oAnchor);

                BBPointF oAnchorPoint = BackThroughTheAAMatrix(oAnchor.PointF);
                BBPointF oOppositePoint = BackThroughTheAAMatrix(oOpposite.PointF);

                float fOldWidth = Math.Abs(oAnchorPoint.X - oOppositePoint.X);
                float fOldHeight = Math.Abs(oAnchorPoint.Y - oOppositePoint.Y);

                float fScaleX = value.Width / m_rRectangle.Width / m_fScaleX;
                float fScaleY = value.Height / m_rRectangle.Height / m_fScaleY;

                float fScaledWidth = fOldWidth * fScaleX;
                float fScaledHeight = fOldHeight * fScaleY;

                // Changes within LAYOUT_EPSILON are ignored, so setting the current size again
                // does nothing.
                if (GraphicUtil.CompareSize(new BBSizeF(fOldWidth, fOldHeight), new BBSizeF(fScaledWidth, fScaledHeight), LAYOUT_EPSILON))
                    return;

                float fDiffX = fScaledWidth - fOldWidth;
                float fDiffY = fScaledHeight - fOldHeight;

                float fNewOppositeX;
                // The opposite point moves further along the side it already lies on relative to
                // the anchor, so the anchor stays fixed even when the stamp is mirrored.
                if (oOppositePoint.X > oAnchorPoint.X)
                    fNewOppositeX = oOppositePoint.X + fDiffX;
                else
                    fNewOppositeX = oOppositePoint.X - fDiffX;

                float fNewOppositeY;
                if (oOppositePoint.Y > oAnchorPoint.Y)
                    fNewOppositeY = oOppositePoint.Y + fDiffY;
                else
                    fNewOppositeY = oOppositePoint.Y - fDiffY;

                BBPointF oNewPoint = ThroughTheAAMatrix(new BBPointF(fNewOppositeX, fNewOppositeY));

                MoveControlPoint(oOpposite, oNewPoint);
            }
        }

        /// <summary>
        /// An ungrouped stamp anchors at its upper-left handle.
        /// </summary>
        public override ControlPoint ControlPointDefaultAnchor
        {
            get
            {
                if (IsGroupedParent)
                    return base.ControlPointDefaultAnchor;
                return ControlPointData.ControlPointUpperLeft;
            }
        }

        #endregion

        #region Drawing/Rebuilding

        /// <summary>
        /// Handles are defined from the unscaled content box m_rRectangle; a markup legend gets
        /// them without the scale border.
        /// </summary>
        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            bool showScaleBorder = !IsMarkupLegend;
            pCPD.DefineRectangularControlPoints(m_rRectangle, true, showScaleBorder, true);

            base.DefineControlPoints(pCPD, pResetAnchor);
        }

        /// <summary>
        /// Places the rotation handle a fixed stem length off the midpoint of the visual top edge,
        /// which depends on the mirror flags. An existing handle is moved rather than replaced, and
        /// is added to the list again only when pForceAdd is set.
        /// </summary>
        protected override void DefineControlPointRotation(ControlPointData pCPD, bool pForceAdd)
        {

            BBPointF pUpperLeft;
            BBPointF pUpperRight;
            GetTopControlPointCorners(out pUpperLeft, out pUpperRight);

            BBPointF pointRotate = GraphicUtil.GetNormalFromLine(GraphicUtil.MidPoint(pUpperLeft, pUpperRight), pUpperLeft, ControlPoint.ROTATION_STEM_LENGTH);

            if (pCPD.ControlPointRotation == null)
            {
                pCPD.ControlPointRotation = new ControlPoint(this, pointRotate, ControlPoint.TypeEnum.Rotation, ControlPoint.CursorTypeEnum.Rotation, false);
                pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
            }
            else
            {
                pCPD.ControlPointRotation.PointF = pointRotate;

                if (pForceAdd)
                    pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
            }
        }

        /// <summary>
        /// Gets the point on the rotation draw line where it will connect with the bounding box. Used for connecting a rotation
        /// handle that is below the annot with the bounding box.
        /// </summary>
        /// <example>
        ///  =========       Bounding
        ///  = Annot =
        ///  =========
        ///      |           The draw line goes from the rotation handle (the dot) to the top edge of the bounding box.
        ///      |           This function returns the point where the line meets the rectangle.
        ///      *
        /// </example>
        public override BBPointF RotationBoxJoinPoint
        {
            get
            {
                BBPointF pUpperLeft, pUpperRight;
                GetTopControlPointCorners(out pUpperLeft, out pUpperRight);

                return GraphicUtil.MidPoint(pUpperLeft, pUpperRight);
            }
        }

        /// <summary>
        /// Picks which corners of the mapped content box are the visual top-left and top-right.
        /// Horizontal mirroring swaps left and right, vertical mirroring takes the other edge, and
        /// both together do both; the indices follow the corner order of RectangleFToPointFArray.
        /// </summary>
        private void GetTopControlPointCorners(out BBPointF pUpperLeft, out BBPointF pUpperRight)
        {
            pUpperLeft = BBPointF.Empty;
            pUpperRight = BBPointF.Empty;

            BBPointF[] points = PDFRectangle.RectangleFToPointFArray(m_rRectangle);
            ThroughTheAAMatrix(points);

            if (!m_bMirrorHorizontal && !m_bMirrorVertical)
            {
                pUpperLeft = points[3];
                pUpperRight = points[2];
            }
            else if (m_bMirrorHorizontal && !m_bMirrorVertical)
            {
                pUpperLeft = points[2];
                pUpperRight = points[3];
            }
            else if (m_bMirrorHorizontal && m_bMirrorVertical)
            {
                pUpperLeft = points[1];
                pUpperRight = points[0];
            }
            else if (!m_bMirrorHorizontal && m_bMirrorVertical)
            {
                pUpperLeft = points[0];
                pUpperRight = points[1];
            }
        }

        /// <summary>
        /// Makes the given content the stamp's normal appearance without calling Edit or Rebuild.
        /// The form's matrix translates by the clip rectangle's location, the content box, rect box
        /// and AP BBox all become the form's BBox, and rotation resets to 0. A snapshot also gets
        /// the snapshot subject.
        /// </summary>
        internal void SetPDFContentAsStamp_NoEdit(PDFContentBuilder pcb, BBRectangleF pClipRectangle,
         bool pSnapshot)
        {
            FormObject oFO = new FormObject(this, new PDFRectangle(pClipRectangle));
            oFO.SetContentStream(pcb);

            oFO.PDFStream["Matrix"] = PDFArray.FromMatrix(BBMatrix.Translation(pClipRectangle.Location));

            SetAPStream("N", oFO);

            m_rAPBBox = oFO.BBox;
            m_rRectangle = m_rAPBBox;
            m_rRectBox = m_rAPBBox;
            m_fRotation = 0;
            this.Snapshot = pSnapshot;
            if (pSnapshot == true)
                m_sSubject = Resources.MsgSubjectSnapshot;

            // Set Ap
            AppearanceStream ap = new AppearanceStream(this, oFO);
            // AppearanceStreamManager.Normal, which ParseData and RebuildData read, is set to a
            // stream over the same form object.
            AppearanceStreamManager.Set("N", "", ap);
        }

        /// <summary>
        /// Turns a clipped region of a page into this stamp's appearance, keeping the page's
        /// rotation as the stamp rotation, then rebuilds. Returns false, after Edit has already
        /// been called, when PageToForm yields no form object.
        /// </summary>
        public bool SetPageAsStamp(Page pPage, BBRectangleF pClipRectangle,
            List<BBPointF> pClipPath, bool pSnapshot, int pProgressID, bool removeLayers = true)
        {
            Edit();
            FormObject oFO = m_oDoc.DocCatalog.PageToForm(pPage.Document, pPage.Index, pClipRectangle, pClipPath, pProgressID, removeLayers);

            if (oFO == null)
                return false;

            SetAPStream("N", oFO);
            m_rAPBBox = oFO.BBox;
            m_rRectangle = m_rAPBBox;
            m_rRectBox = m_rAPBBox;
            m_fRotation = pPage.Rotate;
            this.Snapshot = pSnapshot;
            if (pSnapshot == true)
                m_sSubject = Resources.MsgSubjectSnapshot;

            // Set Ap
            AppearanceStream ap = new AppearanceStream(this, oFO);
            AppearanceStreamManager.Set("N", "", ap);
            // Progress for pProgressID is reported as complete before the rebuild runs.
            m_oDoc.Documents.DoProgressLoad(Page, 1.0f, pProgressID);

            Rebuild();
            return true;
        }

        /// <summary>
        /// Replaces the normal appearance and resizes the placed box to the new content while
        /// keeping the chosen anchor fixed; a stamp with no placed box yet simply takes the new
        /// BBox. It neither calls Edit nor rebuilds.
        /// </summary>
        internal void SetAPStream_PreservePosition_NoEdit(PreservePositionAnchor anchor, FormObject fo)
        {
            SetAPStream("N", fo);

            m_rAPBBox = fo.BBox;
            m_rRectangle = m_rAPBBox;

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
        /// Sets rectBox to include the given APBBox completely, maintaining the original anchor position,
        /// with the anchors interpreted after rotating by the page rotation.
        /// </summary>
        private void SetRectBoxFromAPBBox(PreservePositionAnchor anchor)
        {
            // The new AP BBox is mapped through the AA matrix so its size is in page orientation
            // before comparing with the rect box. Anchor None matches no case, so the rect box is
            // left as it stands.
            BBRectangleF apBounding = ThroughTheAAMatrixBounding(m_rAPBBox);

            // Anchoring from the upper left works differently depending on the page rotation
            switch (anchor)
            {
                // For UpperLeft on an unrotated page the top edge stays, so Y rises by the height
                // lost: height 80 shrinking to 50 raises Y by 30. At 90 the box origin stays and
                // only the size changes; at 180 and 270, X, or X and Y, shift so the corner that
                // appears upper-left after rotation stays in place.
                case PreservePositionAnchor.UpperLeft:
                    switch (Page.Rotate)
                    {
                        case 180:
                            float dx180 = m_rRectBox.Width - apBounding.Width;
                            m_rRectBox.Width = apBounding.Width;
                            m_rRectBox.Height = apBounding.Height;
                            m_rRectBox.X += dx180;
                            break;
                        case 90:
                            m_rRectBox.Width = apBounding.Width;
                            m_rRectBox.Height = apBounding.Height;
                            break;
                        case 270:
                            float dx270 = m_rRectBox.Width - apBounding.Width;
                            float dy270 = m_rRectBox.Height - apBounding.Height;
                            m_rRectBox.Width = apBounding.Width;
                            m_rRectBox.Height = apBounding.Height;
                            m_rRectBox.X += dx270;
                            m_rRectBox.Y += dy270;
                            break;
                        default:
                            float dy0 = m_rRectBox.Height - apBounding.Height;
                            m_rRectBox.Width = apBounding.Width;
                            m_rRectBox.Height = apBounding.Height;
                            m_rRectBox.Y += dy0;
                            break;
                    }
                    break;
                // LowerLeft on an unrotated page keeps X and Y and only resizes; each rotation
                // shifts the coordinates that keep the corner seen as lower-left in place, e.g. at
                // 180 both the right and top edges stay.
                case PreservePositionAnchor.LowerLeft:
                    switch (Page.Rotate)
                    {
                        case 180:
                            float dx180 = m_rRectBox.Width - apBounding.Width;
                            float dy180 = m_rRectBox.Height - apBounding.Height;
                            m_rRectBox.Width = apBounding.Width;
                            m_rRectBox.Height = apBounding.Height;
                            m_rRectBox.X += dx180;
                            m_rRectBox.Y += dy180;
                            break;
                        case 90:
                            float dy90 = m_rRectBox.Height - apBounding.Height;
                            m_rRectBox.Width = apBounding.Width;
                            m_rRectBox.Height = apBounding.Height;
                            m_rRectBox.Y += dy90;
                            break;
                        case 270:
                            float dx270 = m_rRectBox.Width - apBounding.Width;
                            m_rRectBox.Width = apBounding.Width;
                            m_rRectBox.Height = apBounding.Height;
                            m_rRectBox.X += dx270;
                            break;
                        default:
                            m_rRectBox.Width = apBounding.Width;
                            m_rRectBox.Height = apBounding.Height;
                            break;
                    }
                    break;
                case PreservePositionAnchor.Center:
                    // Half of the change goes to each side. For example, old width 100 and new
                    // width 60 moves X right by 20.
                    float dxCenter = (m_rRectBox.Width - apBounding.Width) / 2;
                    float dyCenter = (m_rRectBox.Height - apBounding.Height) / 2;
                    m_rRectBox.Width = apBounding.Width;
                    m_rRectBox.Height = apBounding.Height;
                    m_rRectBox.X += dxCenter;
                    m_rRectBox.Y += dyCenter;
                    break;
            }


        }

        #endregion

        #region Parsing/Building

        /// <summary>
        /// Reads the stamp fields from the dictionary after the base parse, setting m_bLoaded
        /// first. Rotation comes from the appearance matrix only when the dictionary has no
        /// rotation entry, opacity from the graphics state only when there is no CA entry, and
        /// scale from the temporary keys when both exist, otherwise from the appearance BBox, or 1
        /// with no appearance.
        /// </summary>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            m_bLoaded = true;

            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // The content box starts as the AP BBox; it is replaced below by the inner form's BBox
            // when the stamp has an inner form and no named graphics state.
            m_rRectangle = m_rAPBBox;

            // The flag bit with value 64 is moved to the bit with value 128 on load; other flag
            // bits are kept.
            if ((m_iFlags & 64u) == 64u)
            {
                m_iFlags &= ~64u;
                m_iFlags |= 128u;
            }

            // A stamp with no subject gets the generic stamp subject.
            if (string.IsNullOrEmpty(m_sSubject))
                m_sSubject = Resources.MsgSubjectStamp;

            PDFName poName = m_oDict[KEY_NAME] as PDFName;
            // A missing or non-name Name entry leaves m_sName null.
            m_sName = poName != null ? poName.Value : null;

            // A missing or non-array IC entry means a transparent interior.
            PDFArray oSpaceColor = m_oDoc.GetXRefItem(m_oDict[KEY_SPACE_COLOR]) as PDFArray;
            if (oSpaceColor != null)
                m_oInteriorColor = PDFArrayToColor(oSpaceColor);
            else
                m_oInteriorColor = BBColor.Transparent;

            // Mirror flags default to false when their keys are missing, which matches RebuildData
            // writing them only when true.
            PDFBool poDocMirrorHorizontal = m_oDict[KEY_MIRROR_HORIZONTAL] as PDFBool;
            m_bMirrorHorizontal = poDocMirrorHorizontal != null ? poDocMirrorHorizontal.Value : false;

            PDFBool poDocMirrorVertical = m_oDict[KEY_MIRROR_VERTICAL] as PDFBool;
            m_bMirrorVertical = poDocMirrorVertical != null ? poDocMirrorVertical.Value : false;


            PDFName poIT = m_oDoc.GetXRefItem(m_oDict[KEY_IT]) as PDFName;

            if (poIT != null)
            {
                // Only the exact name StampSnapshot marks a snapshot.
                m_bSnapshot = (poIT.Value == STAMP_TYPE_SNAPSHOT);
            }
            else
            {
                m_bSnapshot = false;
            }

            // Space path and title are read again on every parse and become null when missing.
            PDFArray poPath = m_oDoc.GetXRefItem(m_oDict[KEY_SPACE_PATH]) as PDFArray;
            if (poPath != null)
            {
                m_oSpacePath = Space.DecodePath(m_oDoc, poPath);
            }
            else
            {
                m_oSpacePath = null;
            }

            PDFString poTitle = m_oDoc.GetXRefItem(m_oDict[KEY_SPACE_TITLE]) as PDFString;
            if (poTitle != null)
            {
                m_sSpaceTitle = (new PDFTextString(poTitle).Value);
            }
            else
            {
                m_sSpaceTitle = null;
            }

            m_eBlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            // Blend mode starts as Normal and stays so unless a graphics state in the appearance
            // supplies one.
            AppearanceStream oAppStream = AppearanceStreamManager.Normal;
            if (oAppStream != null)
            {
                FormObject oFO = oAppStream.FormObject;
                float fRotation;
                // The matrix angle is negated and offset by the page rotation, e.g. a form matrix
                // rotated 90 on a page rotated 90 gives 0; this is used only when the dictionary
                // holds no rotation entry.
                if (GraphicUtil.MatrixDecompose(oFO.Matrix, out fRotation)
                    && !m_oDict.ContainsKey(KEY_ROTATION))
                {
                    m_fRotation = -fRotation;
                    m_fRotation += m_oPage.Rotate;    //Rotate the stamp to show up correctly on the page.
                }

                // The named extended graphics state, when present, supplies fill alpha as opacity
                // unless the dictionary has CA, and supplies the blend mode.
                PDFDictionary poResource = oFO.GetResource(RES_KEY_EXTGSTATE, BRX_EXTENDED_GRAPHICSSTATE_NAME) as PDFDictionary;

                if (poResource != null)
                {
                    PDFExtendedGraphicsState oGS = new PDFExtendedGraphicsState(poResource);

                    if (!m_oDict.ContainsKey(KEY_CA))
                        m_fOpacity = oGS.AlphaFill;

                    m_eBlendMode = oGS.BlendMode;
                }
                else if (oAppStream.InnerFormObject != null)
                {
                    // Without that named state but with an inner form object, the content box
                    // becomes the inner form's BBox and the first extended graphics state of the
                    // outer form supplies opacity and blend mode; if it does not resolve to a
                    // dictionary, opacity becomes 1 and blend mode Normal.
                    m_rRectangle = oAppStream.InnerFormObject.BBox;
                    PDFDictionary dict = oFO.GetResources(RES_KEY_EXTGSTATE);
                    List<string> names = new List<string>(dict.GetKeys());
                    string key = names[0];
                    PDFDictionary extendedGS = m_oDoc.GetXRefItem(dict[key]) as PDFDictionary;
                    if (extendedGS != null)
                    {
                        PDFExtendedGraphicsState tempGS = new PDFExtendedGraphicsState(extendedGS);

                        if (!m_oDict.ContainsKey(KEY_CA))
                            m_fOpacity = tempGS.AlphaFill;

                        m_eBlendMode = tempGS.BlendMode;
                    }
                    else
                    {
                        m_fOpacity = 1;
                        m_eBlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
                    }
                }

                // Get the scale
                if (m_oDict.ContainsKey(KEY_TMP_SCALE_X) && m_oDict.ContainsKey(KEY_TMP_SCALE_Y))
                {
                    m_fScaleX = (m_oDict[KEY_TMP_SCALE_X] as PDFNumber).ValueFloat;
                    m_fScaleY = (m_oDict[KEY_TMP_SCALE_Y] as PDFNumber).ValueFloat;
                }
                else
                {
                    // Otherwise the scale is measured from the rotated appearance BBox.
                    CalculateScale(oFO.BBox);
                }
            }
            else
            {
                // Without an appearance, stored scales are used when both exist, else both become
                // 1.
                if (m_oDict.ContainsKey(KEY_TMP_SCALE_X) && m_oDict.ContainsKey(KEY_TMP_SCALE_Y))
                {
                    m_fScaleX = (m_oDict[KEY_TMP_SCALE_X] as PDFNumber).ValueFloat;
                    m_fScaleY = (m_oDict[KEY_TMP_SCALE_Y] as PDFNumber).ValueFloat;
                }
                else
                {
                    m_fScaleX = 1;
                    m_fScaleY = 1;
                }
            }


            // Matchlines are replaced only when MatchlineData is present as a PDF string;
            // otherwise the field keeps its current contents.
            if (m_oDict.ContainsKey(KEY_MATCHLINE_DATA))
            {
                var matchlineJson = m_oDict[KEY_MATCHLINE_DATA] as PDFString;
                if (matchlineJson is not null)
                {
                    _matchlines = JsonConvert.DeserializeObject<Dictionary<string, PDFLineSegment>>(matchlineJson.Value);
                }
            }

        }

        /// <summary>
        /// Derives scale factors by mapping the BBox corners through the AA matrix, rotating them
        /// about their centre by m_fRotation plus page rotation, and dividing the resulting bounds
        /// by the BBox size. A zero width or height gives 0 on that axis instead of a division.
        /// Example: a 100 by 40 BBox whose rotated bounds come out 200 by 80 gives 2 and 2.
        /// </summary>
        private void CalculateScale(BBRectangleF pBBox)
        {
            BBPointF[] originalPoints = PDFRectangle.RectangleFToPointFArray(pBBox);
            ThroughTheAAMatrix(originalPoints);
            BBPointF pRectCenter = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxPoints(originalPoints));
            BBMatrix oMatrix = BBMatrix.Identity;
            oMatrix.RotateAt(m_fRotation + m_oPage.Rotate, pRectCenter);
            GraphicUtil.TransformPoints(oMatrix, originalPoints);
            BBRectangleF oNewBounds = GraphicUtil.FindBoundingBoxPoints(originalPoints);

            if (pBBox.Width == 0)
                m_fScaleX = 0;
            else
                m_fScaleX = oNewBounds.Width / pBBox.Width;
            if (pBBox.Height == 0)
                m_fScaleY = 0;
            else
                m_fScaleY = oNewBounds.Height / pBBox.Height;
        }

        protected override bool AlwaysStoreRotation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Runs only the base RebuildData, skipping the stamp-file handling in this class's
        /// override.
        /// </summary>
        protected void BaseRebuildData()
        {
            base.RebuildData();
        }

        /// <summary>
        /// Regenerates the stamp's appearance and dictionary entries. It resolves a stamp file,
        /// opens it and turns its first page into the form object's content, then places the form
        /// with RebuildFormObjectStamp; with no file and no form object it only resizes the rect
        /// box. It then writes name, color, mirror and snapshot keys, creates or clears the linked
        /// Space, runs the base rebuild and reshapes the Space.
        /// </summary>
        protected override void RebuildData()
        {
            m_oDict[KEY_SUBTYPE] = new PDFName(ANNOT_STAMP);

            // A missing normal appearance means a form object must be created, which forces the
            // file to be processed even when m_bRebuildPCB is false.
            bool bNewFormObject = (AppearanceStreamManager.Normal == null), bNewWrapper = false;

            FormObject oFormObject = null, oFormObjectWrapper = null;
            PDFContentBuilder oPCB = null;

            string psFileName = m_sBRXFileName;

            // This is for the cases where we pass the stamp thru FDF/XFDF and XFDF doesnt have
            // a pointer to the brx file
            PDFString poFilePath = m_oDict[KEY_TMP_BRX_FILE] as PDFString;

            // A TmpBRXFile path replaces the current path only when that file exists here;
            // otherwise the current path stays, and with none the embedded stream may be used.
            if (poFilePath != null)
            {
                PDFTextString poFilePathAString = new PDFTextString(poFilePath);
                if (UtilitiesFactory.Worker.CreateFileSourceFactory().Create(poFilePathAString.Value, false).FileExists())
                {
                    m_sBRXFileName = poFilePathAString.Value;
                    psFileName = m_sBRXFileName;
                    m_bRebuildPCB = true;
                }
            }

            // Tracks whether psFileName names a temporary file that this method must delete after
            // processing.
            bool bFileCreated = false;

            // With no usable path, the embedded stream is written to a temp file so the stamp can
            // be opened like any other file. That temp file is deleted once the stamp has been
            // processed.
            if (psFileName == null)
            {
                PDFStream oPDFStream = m_oDoc.GetXRefItem(m_oDict[KEY_TMP_BRX_STREAM]) as PDFStream;
                if (oPDFStream != null)
                {
                    try
                    {
                        using (Stream oDCStream = oPDFStream.DeCompress(m_oDoc))
                        {
                            IFileSource oStampSrc = UtilitiesFactory.Worker.CreateFileSourceFactory().CreateTempFile();
                            psFileName = oStampSrc.FilePath;
                            using (Stream oStreamBRX = oStampSrc.OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.ReadWrite))
                            {
                                // The decompressed stream is copied in blocks of 4096 bytes until
                                // Read returns 0.
                                byte[] buffer = new byte[4096];
                                int bytesRead = -1;

                                while (bytesRead != 0)
                                {
                                    bytesRead = oDCStream.Read(buffer, 0, 4096);
                                    if (bytesRead != 0)
                                        oStreamBRX.Write(buffer, 0, bytesRead);
                                }
                            }
                        }

                        bFileCreated = true;
                        m_bRebuildPCB = true;

                    }
                    catch (Exception oException)
                    {
                        // A failed extraction is reported and leaves psFileName null, so the stamp
                        // takes the empty or existing-form path and the stream key is kept.
                        PDFUtil.Report.Err(oException);
                        psFileName = null;
                    }
                }
            }

            // Read before the keys are removed: when no stored scale arrived, a new form object
            // derives its scale from the placed box below.
            bool bNewScale = !m_oDict.ContainsKey(KEY_TMP_SCALE_X);
            // The TMP keys are used up here, so they do not remain in the annotation dictionary
            // after a rebuild. The stream key stays only when its extract failed, for a retry.
            m_oDict.Remove(KEY_TMP_SCALE_X);
            m_oDict.Remove(KEY_TMP_SCALE_Y);
            m_oDict.Remove(KEY_TMP_BRX_FILE);
            if (psFileName != null)
                m_oDict.Remove(KEY_TMP_BRX_STREAM);

            bool bEmptyStamp = false;
            // The file is processed only when content must be regenerated or no form object exists
            // yet.
            if ((psFileName != null)
                && (m_bRebuildPCB || bNewFormObject))
            {
                string documentPath;
                string documentName;
                // The document name and path go to StampWrapper.Open along with the user name and
                // document info; a remote document passes its remote name and an empty path.
                if (m_oDoc.IsRemote)
                {
                    documentName = m_oDoc.RemoteDocument.RemoteFileName;
                    documentPath = "";
                }
                else
                {
                    // A post-process target file, when set, stands in for both the full path and
                    // the local name; the full path then goes through the path resolver, and a
                    // package attachment passes its package's file path instead.
                    var postProcessPath = (m_oDoc.PostProcessTargetFile != null) ?
                                           m_oDoc.PostProcessTargetFile : m_oDoc.FullFileName;

                    var sn = (m_oDoc.PostProcessTargetFile != null) ? 
                                           m_oDoc.PostProcessTargetFile : m_oDoc.LocalFileName;

                    postProcessPath = PDFFactory.Worker.GetPDFPathResolver().GetURIForStamp(m_oDoc, postProcessPath);

                    documentName = Path.GetFileName(sn);

                    if (m_oDoc.IsPackageAttachment)
                    {
                        documentPath = m_oDoc.ParentPackageDocument.PackageDoc.FullFileName;
                    }
                    else
                    {
                        documentPath = postProcessPath;
                    }
                }

                Documents.DocumentOpenResultEnu oResultCode;
                bool bOpen;
                StampWrapper oStamp = null;

                try
                {
                    // A supplied wrapper is opened as it is; otherwise a new wrapper is created
                    // for the resolved path.
                    if (m_oBRXStampWrapper != null)
                    {
                        oStamp = m_oBRXStampWrapper;
                        bOpen = oStamp.Open(out oResultCode);
                    }
                    else
                    {
                        oStamp = new StampWrapper(psFileName);
                        bOpen = oStamp.Open(documentName, documentPath, APreferences.Keg.UserName,
                                            m_oDoc.DocumentInfo != null ? m_oDoc.DocumentInfo.GetBuiltAllInInfo() : new Dictionary<string, string>(),
                                            out oResultCode);
                    }

                    if (bOpen)
                    {
                        // Only the first page of the stamp document is used.
                        Page oStampPage = oStamp.Document.DocCatalog.Pages[0];

                        // Name and subject both take the stamp's own name, replacing any subject
                        // set before.
                        m_sName = oStamp.StampName;
                        m_sSubject = oStamp.StampName;


                        // The stamp file's default opacity is applied only once: the marker key
                        // written right after stops later rebuilds from applying it again.
                        if (!m_oDict.ContainsKey(KEY_SET_OPACITY_FROM_STAMP_FILE))
                        {
                            m_fOpacity = oStamp.DefaultOpacity;
                            m_oDict[KEY_SET_OPACITY_FROM_STAMP_FILE] = new PDFBool(false);
                        }

                        if (!m_bForceBlendMode)
                        {
                            m_eBlendMode = oStamp.DefaultBlendMode;
                        }

                        // A wrapper form is requested when opacity is not 1, the blend mode is not
                        // Normal, the interior is colored, or there is a border; opacity 0.5 alone
                        // is enough.
                        bool bStrokeAndFill = (!BBMath.Equals(m_fOpacity, 1f)) ||
                            (m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
                            (!IsColorTransparent(m_oInteriorColor) ||
                            (m_fBorderWidth > 0f));

                        GetGroupFormObjects(bStrokeAndFill, out oFormObject, out oFormObjectWrapper, out bNewFormObject, out bNewWrapper);
                        oFormObject.AddProcsetItem(RES_KEY_PROCSET_TEXT);

                        float fNewWidth = oStamp.StampWidth;
                        float fNewHeight = oStamp.StampHeight;
                        // A stamp page rotated 90 or 270 lies on its side, so width and height
                        // swap: a 200 by 100 stamp gives a 100 by 200 content box.
                        int iPageRotationMod = oStampPage.Rotate % 360;
                        if (iPageRotationMod == 90 || iPageRotationMod == 270)
                        {
                            float fSwapBoundBoxX = fNewWidth;
                            fNewWidth = fNewHeight;
                            fNewHeight = fSwapBoundBoxX;
                        }

                        BBSizeF szStampDimensions = new BBSizeF(fNewWidth, fNewHeight);
                        m_rAPBBox = new BBRectangleF(BBPointF.Empty, szStampDimensions);
                        m_rRectangle = m_rAPBBox;

                        // The stamp page's rotation is folded into m_fRotation once, modulo 360:
                        // 300 plus 90 gives 30.
                        if (!m_oDict.ContainsKey(KEY_STAMP_PAGE_ROTATION_APPLIED))
                        {
                            m_fRotation += oStampPage.Rotate;
                            m_fRotation %= 360;
                            m_oDict[KEY_STAMP_PAGE_ROTATION_APPLIED] = new PDFBool(true);
                        }

                        // A stamp with no placed box yet takes the unscaled content box.
                        if (m_rRectBox.IsEmpty)
                            m_rRectBox = m_rRectangle;

                        float fOldWidth = m_rRectBox.Width;
                        float fOldHeight = m_rRectBox.Height;

                        // The placed box is in page space, so on a page rotated 90 or 270 its
                        // width and height swap before they are compared with the content box.
                        iPageRotationMod = m_oPage.Rotate % 360;
                        if (iPageRotationMod == 90 || iPageRotationMod == 270)
                        {
                            float fSwapBound = fOldWidth;
                            fOldWidth = fOldHeight;
                            fOldHeight = fSwapBound;
                        }

                        // A new form object with no stored scale gets its scale from the placed
                        // box: a 300 by 150 placed box over a 100 by 50 stamp gives 3 and 3.
                        if (bNewFormObject)
                        {
                            if (bNewScale)
                            {
                                m_fScaleX = fOldWidth / m_rAPBBox.Width;
                                m_fScaleY = fOldHeight / m_rAPBBox.Height;
                            }
                        }
                        else
                        {
                            // A reused form object has its font, graphics state, XObject and
                            // pattern resources removed before the new content is written into it.
                            oFormObject.RemoveResources(RES_KEY_FONT);
                            oFormObject.RemoveResources(RES_KEY_EXTGSTATE);
                            oFormObject.RemoveResources(RES_KEY_XOBJECT);
                            oFormObject.RemoveResources(RES_KEY_PATTERN);
                        }

                        // The stamp document's JavaScript runs and the document is flattened
                        // before its first page is converted, cropped to its CropBox, into content
                        // for the form object.
                        oStamp.RunJavaScript(m_oDoc);
                        oStamp.Flatten(m_oDoc);

                        oPCB = m_oDoc.DocCatalog.PageToPCB(oStamp.Document, 0, oFormObject, oStampPage.CropBox);
                    }
                }
                finally
                {
                    // The wrapper is closed and a temporary file deleted whether or not the open
                    // succeeded; errors from the delete are ignored.
                    oStamp?.Close();
                    if (bFileCreated)
                    {
                        try
                        {
                            UtilitiesFactory.Worker.CreateFileSourceFactory().Create(psFileName, false).DeleteFile();
                        }
                        catch
                        {

                        }
                    }
                }

                m_bRebuildPCB = false;
            }
            else if ((psFileName == null) && bNewFormObject)
            {
                // With neither a file nor a form object there is nothing to draw, so the stamp is
                // only resized.
                bEmptyStamp = true;
            }

            if (bEmptyStamp)
            {
                // Form Object needs resizing
                BBPointF center = GraphicUtil.FindCenter(m_rRectBox);
                // Get center corner points to keep object in place when scaled

                ControlPointData pCPD = ControlPointData;
                if (pCPD.AnchorPoint != null)
                {
                    ControlPoint pOpposite = GetOppositeControlPoint(pCPD.AnchorPoint);
                    if (pOpposite != null)
                    {
                        center = GraphicUtil.MidPoint(pOpposite.PointF, pCPD.AnchorPoint.PointF);
                    }
                    pCPD.AnchorPoint = null;
                }
                // The placed box is scaled about its centre, or about the midpoint between the
                // anchor handle and its opposite when a resize set one; a 100 by 50 box at scale 2
                // becomes 200 by 100 around the same point.
                float width = (m_rRectBox.Width * m_fScaleX);
                float height = (m_rRectBox.Height * m_fScaleY);
                m_rRectBox = new BBRectangleF(center.X - (width / 2), center.Y - (height / 2),
                    width, height);
            }
            else
            {
                // Without fresh content from the file, the existing form object is reused and its
                // decompressed content is copied into a new content builder, so the form is
                // rebuilt with the current transform and colors.
                if (oFormObject == null)
                {
                    bool bStrokeAndFill = (!BBMath.Equals(m_fOpacity, 1f)) ||
                        (m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
                        (!IsColorTransparent(m_oInteriorColor) ||
                        (m_fBorderWidth > 0f) || IsCloudy);

                    GetGroupFormObjects(bStrokeAndFill, out oFormObject, out oFormObjectWrapper, out bNewFormObject, out bNewWrapper);
                    oFormObject.AddProcsetItem(RES_KEY_PROCSET_TEXT);

                    oPCB = new PDFContentBuilder();

                    if (!bNewFormObject)
                    {
                        //  Grabbing content from the page being used to create stamp
                        using (Stream oStream = oFormObject.PDFStream.DeCompress(m_oDoc))
                        {
                            byte[] buffer = new byte[4096];
                            int bytesRead = -1;

                            while (bytesRead != 0)
                            {
                                bytesRead = oStream.Read(buffer, 0, 4096);
                                oPCB.Write(buffer, 0, bytesRead);
                            }
                        }
                    }
                }

                // A newly created wrapper resets the named graphics state to full fill and stroke
                // alpha with no blend mode entry. Each suffixed copy holding CA_source and
                // ca_source gets those alphas back as its stroke and fill alpha, and the saved
                // keys are removed. A dictionary held by reference is marked edited in the
                // document before it changes.
                if (bNewWrapper)
                {
                    PDFDictionary oExtendedGraphicsDict = oFormObject.GetResource(RES_KEY_EXTGSTATE, BRX_EXTENDED_GRAPHICSSTATE_NAME) as PDFDictionary;
                    if (oExtendedGraphicsDict != null)
                    {
                        if (oExtendedGraphicsDict.PDFXRefPtr != null)
                            m_oDoc.Edit(oExtendedGraphicsDict.PDFXRefPtr);
                        PDFExtendedGraphicsState oNewGS = new PDFExtendedGraphicsState(oExtendedGraphicsDict);
                        oNewGS.AlphaFill = 1.0f;
                        oNewGS.AlphaStroke = 1.0f;
                        oExtendedGraphicsDict.Remove("BM");
                        // Restore copies of this resource that carry a trailing "_#"
                        foreach (string key in oFormObject.GetResources(RES_KEY_EXTGSTATE).GetKeys())
                        {
                            if (key.StartsWith(BRX_EXTENDED_GRAPHICSSTATE_NAME) && key.Contains("_"))
                            {
                                oExtendedGraphicsDict = oFormObject.GetResource(RES_KEY_EXTGSTATE, key) as PDFDictionary;
                                if (oExtendedGraphicsDict != null)
                                {
                                    if (oExtendedGraphicsDict.PDFXRefPtr != null)
                                        m_oDoc.Edit(oExtendedGraphicsDict.PDFXRefPtr);
                                    PDFNumber source_CA = oExtendedGraphicsDict["CA_source"] as PDFNumber;
                                    PDFNumber source_ca = oExtendedGraphicsDict["ca_source"] as PDFNumber;
                                    if (source_CA != null && source_ca != null)
                                    {
                                        PDFExtendedGraphicsState other = new PDFExtendedGraphicsState(oExtendedGraphicsDict);
                                        other.AlphaFill = source_ca.ValueFloat;
                                        other.AlphaStroke = source_CA.ValueFloat;
                                        other.BlendMode = m_eBlendMode;
                                        oExtendedGraphicsDict.Remove("CA_source");
                                        oExtendedGraphicsDict.Remove("ca_source");
                                        oExtendedGraphicsDict.Remove("BM");
                                    }
                                }
                            }
                        }
                    }
                }
                else if (m_bForceBlendMode && (m_eBlendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal))
                {
                    // With Normal blend mode forced, the BM entry is removed from the named
                    // graphics state, so the mode from the stamp file no longer applies.
                    if (oFormObject != null)
                    {
                        PDFDictionary oExtendedGraphicsDict = oFormObject.GetResource(RES_KEY_EXTGSTATE, BRX_EXTENDED_GRAPHICSSTATE_NAME) as PDFDictionary;
                        if (oExtendedGraphicsDict != null)
                        {
                            if (oExtendedGraphicsDict.PDFXRefPtr != null)
                                m_oDoc.Edit(oExtendedGraphicsDict.PDFXRefPtr);
                            PDFExtendedGraphicsState oNewGS = new PDFExtendedGraphicsState(oExtendedGraphicsDict);
                            oExtendedGraphicsDict.Remove("BM");
                        }
                    }
                }

                // A dash pattern is passed only for a dashed border.
                float[] dashpattern = (m_eBorderStyle == BorderStyleEnu.Dashed ? m_fBorderPattern : null);
                RebuildFormObjectStamp(oFormObject, oFormObjectWrapper, bNewFormObject, bNewWrapper, oPCB, m_rRectangle, InteriorColor, this.Color, dashpattern);
            }

            // Each key is written from its field and removed when the field holds its default, so
            // the dictionary carries no null or default entries for them.
            if (m_sName != null)
                m_oDict[KEY_NAME] = new PDFName(m_sName);
            else
                m_oDict.Remove(KEY_NAME);

            if (!IsColorTransparent(m_oInteriorColor))
                m_oDict[KEY_SPACE_COLOR] = ColorToPDFArray(m_oInteriorColor);
            else
                m_oDict.Remove(KEY_SPACE_COLOR);

            if (m_bMirrorHorizontal)
                m_oDict[KEY_MIRROR_HORIZONTAL] = new PDFBool(m_bMirrorHorizontal);
            else
                m_oDict.Remove(KEY_MIRROR_HORIZONTAL);

            if (m_bMirrorVertical)
                m_oDict[KEY_MIRROR_VERTICAL] = new PDFBool(m_bMirrorVertical);
            else
                m_oDict.Remove(KEY_MIRROR_VERTICAL);

            if (m_bSnapshot)
                m_oDict[KEY_IT] = new PDFName(STAMP_TYPE_SNAPSHOT);
            else
                m_oDict.Remove(KEY_IT);

            // A forced blend mode applies to one rebuild only.
            m_bForceBlendMode = false;

            if (m_oSpacePath != null && m_oSpacePath.Count > 0)
                m_oDict[KEY_SPACE_PATH] = Space.EncodePath(m_oSpacePath);

            Space poSpace = null;
            // The linked Space is found by matching its indirect reference against the page's
            // spaces.
            PDFXRefPtr poSpaceID = m_oDict[KEY_SPACE] as PDFXRefPtr;

            if (poSpaceID != null)
            {
                foreach (Space space in m_oPage.Spaces)
                {
                    if (space.PDFXRefPtr.Equals(poSpaceID))
                    {
                        poSpace = space;
                        break;
                    }
                }
            }

            // A Space is created only for a titled path when no linked Space is found and the
            // document is not temporary, and for a remote document only when it allows editing.
            if (!String.IsNullOrEmpty(m_sSpaceTitle) && (m_oSpacePath != null) && (poSpace == null) && !m_oDoc.IsTemp)
            {
                if (!(m_oDoc.IsRemote && !m_oDoc.DocSecurityFlags.CanEdit))
                {
                    // The first time, the Space is added in its own transaction and linked by
                    // reference; TransactionEnd runs even if adding it throws.
                    if (!m_bSpaceCreated)
                    {
                        try
                        {
                            m_oDoc.TransactionStart(Resources.StrAddSpace, DocTransRebuildEnum.space);
                            poSpace = m_oPage.AddSpace();
                            poSpace.Title = m_sSpaceTitle;
                            poSpace.Rebuild();
                            m_bSpaceCreated = true;

                        }
                        finally
                        {
                            m_oDoc.TransactionEnd();
                        }

                        m_oDict[KEY_SPACE] = poSpace.PDFXRefPtr;
                    }
                    else
                    {
                        // Space was already created and subsequently removed, then it was undone
                        m_oDoc.Delete(poSpaceID);
                        // Clearing the space keys and fields stops this stamp from creating or
                        // linking a Space again.
                        poSpaceID = null;
                        m_oDict.Remove(KEY_SPACE);
                        m_oDict.Remove(KEY_SPACE_PATH);
                        m_oDict.Remove(KEY_SPACE_TITLE);
                        m_oSpacePath = null;
                        m_sSpaceTitle = "";
                    }
                }
            }

            // The base rebuild runs after the dictionary keys are set and before the Space path is
            // mapped through the AA matrix below.
            base.RebuildData();

            // There are a few times we can finally rebuild the Space stream with new data, 
            // one of which is when the Stamp is rebuilt
            if ((m_oSpacePath != null) && (poSpace != null) && !poSpace.HasBeenEdited)
            {
                // Each path point and its Bezier control points are cloned and mapped through the
                // AA matrix, leaving m_oSpacePath itself unchanged; a Space the user has edited is
                // left alone.
                List<PolyPointItem> poTransformedPath = new List<PolyPointItem>();
                foreach (PolyPointItem pi in m_oSpacePath)
                {
                    PolyPointItem poNewItem = pi.Clone();
                    poNewItem.Point = ThroughTheAAMatrix(poNewItem.Point);
                    if (poNewItem.HasControlPointNext)
                        poNewItem.ControlPointNext = ThroughTheAAMatrix(poNewItem.ControlPointNext);
                    if (poNewItem.HasControlPointPrev)
                        poNewItem.ControlPointPrev = ThroughTheAAMatrix(poNewItem.ControlPointPrev);
                    poTransformedPath.Add(poNewItem);
                }
                try
                {

                    // A path the Space accepts replaces its outline; a rejected path deletes the
                    // Space. Either change runs in one transaction that ends even on an exception.
                    if (poSpace.ValidateNewPath(poTransformedPath))
                    {
                        m_oDoc.TransactionStart(Resources.StrEditSpace, DocTransRebuildEnum.space);
                        poSpace.Path = poTransformedPath;
                        poSpace.Rebuild();
                    }
                    else
                    {
                        m_oDoc.TransactionStart(Resources.StrDeleteSpace, DocTransRebuildEnum.space);
                        poSpace.Page.DeleteSpace(poSpace);
                    }
                }
                finally
                {
                    m_oDoc.TransactionEnd();
                }
            }
        }

        /// <summary>
        /// Places the form content on the page. It builds an optional background, a cloud or a
        /// rectangle inset by half the border width, scales the content box around the current
        /// centre, rotates and mirrors its corners, and stores their bounds as the new placed box.
        /// The matrix that maps the content box onto those corners, shifted to the box origin,
        /// becomes the form matrix.
        /// </summary>
        internal void RebuildFormObjectStamp(FormObject pFormObject, FormObject pWrapper, bool pNewFormObject, bool pNewWrapper, PDFContentBuilder pPCB, BBRectangleF pBBox, BBColor pBackgroundColor, BBColor pOutlineColor, float[] pDashPattern)
        {
            BBPointF center = GraphicUtil.FindCenter(m_rRectBox);
            BBRectangleF origBox = pBBox;

            // If the dict is null we dont have a background
            PDFContentBuilder poBackgroundPath = null;

            if (IsCloudy)
            {
                BBRectangleF cloudBBox;
                poBackgroundPath = BuildCloud(GraphicUtil.RectangleFToPointFArray(pBBox), m_fBorderEffectIntensity, m_bBorderEffectInverted, false, out cloudBBox);
                // Cloud generation can push BBox bounds out, so we need to adjust
                pBBox = cloudBBox;
                // Inflating by the border width on each side leaves room for the cloud's stroke
                // within the box.
                pBBox.Inflate(m_fBorderWidth, m_fBorderWidth);
            }
            else if (!IsColorTransparent(pBackgroundColor) || m_fBorderWidth > 0)
            {
                poBackgroundPath = new PDFContentBuilder();
                BBRectangleF poBackgroundRect = pBBox;
                // Insetting by half the border width keeps the stroke, which is centred on the
                // path, inside the box: a 100 wide box with border 4 gives a 96 wide path.
                poBackgroundRect.Inflate(-(m_fBorderWidth / 2), -(m_fBorderWidth / 2));
                poBackgroundPath.Rectangle(poBackgroundRect);
            }

            // Form Object needs resizing
            ControlPointData pCPD = ControlPointData;
            // An anchor left by MoveControlPoint moves the centre to the midpoint between it and
            // its opposite handle; it is then cleared so later rebuilds use the box centre.
            if (pCPD.AnchorPoint != null)
            {
                ControlPoint pOpposite = GetOppositeControlPoint(pCPD.AnchorPoint);
                if (pOpposite != null)
                {
                    center = GraphicUtil.MidPoint(pOpposite.PointF, pCPD.AnchorPoint.PointF);
                }
                pCPD.AnchorPoint = null;
            }
            // Example: a 100 by 50 content box at ScaleX 2 and ScaleY 1 around centre (300, 400)
            // spans (200, 375) to (400, 425) before rotation.
            float scaledWidth = (pBBox.Width * m_fScaleX);
            float scaledHeight = (pBBox.Height * m_fScaleY);
            BBPointF[] points = PDFRectangle.RectangleFToPointFArray(new BBRectangleF(center.X - (scaledWidth / 2), center.Y - (scaledHeight / 2), scaledWidth, scaledHeight));

            // Rotate and flip the doc control points
            // Note that the order is mirrorVert->mirrorHoriz->Rotate
            float fDegree = m_oPage.Rotate - m_fRotation;
            // The angle is page rotation minus stamp rotation: a page at 90 and a stamp at 30 give
            // 60.
            BBMatrix transform = BBMatrix.Identity;

            // TRANSFORM = TRANSLATE(POINTX, POINTY) -> ROTATE(ANGLE) -> MIRRORHORIZONTAL -> MIRRORVERTICAL -> TRANSLATE(-POINTX, -POINTY)
            transform.Translate(center.X, center.Y);
            transform.Rotate(fDegree);
            transform.Scale(m_bMirrorHorizontal ? -1 : 1, m_bMirrorVertical ? -1 : 1);
            transform.Translate(-center.X, -center.Y);

            GraphicUtil.TransformPoints(transform, points);

            // The placed box is the axis-aligned bounds of the transformed corners, so a rotated
            // stamp gets a larger placed box than its content.
            m_rRectBox = GraphicUtil.FindBoundingBoxPoints(points);
            BBPointF newCenter = GraphicUtil.FindCenter(m_rRectBox);

            // Calculate the transformation that maps the transformed points, points, to the original rectangle points, pBBox
            BBMatrix oMatrix;
            if (pBBox.IsEmpty == false
                && m_rRectBox.IsEmpty == false)
            {
                // Maps three corners of the content box onto the matching transformed corners,
                // then translates by the placed box origin; if either box is empty, the identity
                // matrix is used.
                oMatrix = new BBMatrix(pBBox, new BBPointF[] { points[0], points[1], points[3] });
                oMatrix.MultiplyAppend(BBMatrix.Translation(-m_rRectBox.X, -m_rRectBox.Y));
            }
            else
            {
                oMatrix = BBMatrix.Identity;
            }

            // m_oPage.Rotate and m_fRotatation only need to be accounted for the first time this function is called
            // since it is applied directly to the points variable and we then calc m_rRectBox using the new points variable
            PDFArray poMat = PDFArray.FromMatrix(GraphicUtil.MatrixZeroTrunc(oMatrix));

            // Opacity is passed for both stroke and fill, and the original content box is passed
            // along with the box that a cloud may have enlarged.
            SetGroupFormObjects(pFormObject, pWrapper, pPCB, m_eBlendMode, m_fOpacity, m_fOpacity, pBackgroundColor, pOutlineColor, pDashPattern, poBackgroundPath, m_fBorderWidth, poMat, pNewFormObject, pNewWrapper, pBBox, origBox);
        }

        #endregion

        ///<Summary>
        /// Adds a stamp from the given file to the page, positioned, scaled and rotated
        /// according to pAppearance
        ///</Summary>
        public static Annotation ApplyStamp(Page pPage, string pFileName, StampAppearance pAppearance, bool pLocked, StampWrapper stampWrapper = null)
        {
            // The page's annotation list creates the stamp, which is then configured and rebuilt;
            // a non-zero rotation is set in a second Edit and Rebuild after the first build.
            AnnotationBRXStamp poStamp = pPage.Annotations.Add(AnnotationTypeEnu.Stamp) as AnnotationBRXStamp;

            poStamp.BRXFileName = pFileName;
            // A supplied wrapper is opened by RebuildData instead of a new one created from
            // pFileName.
            poStamp.m_oBRXStampWrapper = stampWrapper;

            float pageWidth = pPage.Width;
            float pageHeight = pPage.Height;

            // Converts X and Y from offsets relative to Origin into offsets from the upper-left,
            // using the scaled stamp size. Example: LowerRight on a 600 by 800 page, a 100 by 50
            // stamp at scale 1 with X 10 and Y 20 gives X 490 and Y 730.
            switch (pAppearance.Origin)
            {
                case AnchorPosition.UpperRight:
                    pAppearance.X = pageWidth - pAppearance.X - (pAppearance.StampSize.Width * pAppearance.Scale);
                    break;
                case AnchorPosition.LowerLeft:
                    pAppearance.Y = pageHeight - pAppearance.Y - (pAppearance.StampSize.Height * pAppearance.Scale);
                    break;
                case AnchorPosition.LowerRight:
                    pAppearance.X = pageWidth - pAppearance.X - (pAppearance.StampSize.Width * pAppearance.Scale);
                    pAppearance.Y = pageHeight - pAppearance.Y - (pAppearance.StampSize.Height * pAppearance.Scale);
                    break;
                case AnchorPosition.Center:
                    pAppearance.X = ((pageWidth - (pAppearance.StampSize.Width * pAppearance.Scale)) / 2) + pAppearance.X;
                    pAppearance.Y = ((pageHeight - (pAppearance.StampSize.Height * pAppearance.Scale)) / 2) + pAppearance.Y;
                    break;
                case AnchorPosition.UpperCenter:
                    pAppearance.X = ((pageWidth - (pAppearance.StampSize.Width * pAppearance.Scale)) / 2) + pAppearance.X;
                    break;
                case AnchorPosition.LowerCenter:
                    pAppearance.X = ((pageWidth - (pAppearance.StampSize.Width * pAppearance.Scale)) / 2) + pAppearance.X;
                    pAppearance.Y = pageHeight - pAppearance.Y - (pAppearance.StampSize.Height * pAppearance.Scale);
                    break;
                case AnchorPosition.LeftCenter:
                    pAppearance.Y = ((pageHeight - (pAppearance.StampSize.Height * pAppearance.Scale)) / 2) + pAppearance.Y;
                    break;
                case AnchorPosition.RightCenter:
                    pAppearance.X = pageWidth - pAppearance.X - (pAppearance.StampSize.Width * pAppearance.Scale);
                    pAppearance.Y = ((pageHeight - (pAppearance.StampSize.Height * pAppearance.Scale)) / 2) + pAppearance.Y;
                    break;
                case AnchorPosition.UpperLeft:
                default:
                    break;
            }

            // Adjusts the point for page rotation before ConvertToPDF. At 0 the added term is
            // stamp height minus scaled height, so Y becomes page height minus Y minus scaled
            // height: page 800, Y 730, height 50 at scale 1 gives 20. At 180 and 270, X plus width
            // minus that term equals X plus the scaled width.
            int iPageRotation = pPage.Rotate % 360;
            switch (iPageRotation)
            {
                case 0:
                    pAppearance.Y = pageHeight - pAppearance.Y - (float)pAppearance.StampSize.Height +
                         ((pAppearance.StampSize.Height - (pAppearance.StampSize.Height * pAppearance.Scale)));
                    break;
                case 90:
                    pAppearance.Y = pageHeight - pAppearance.Y;
                    break;
                case 180:
                    pAppearance.Y = pageHeight - pAppearance.Y;
                    pAppearance.X = pAppearance.X + pAppearance.StampSize.Width - ((pAppearance.StampSize.Width - (pAppearance.StampSize.Width * pAppearance.Scale)));
                    break;
                case 270:
                    pAppearance.Y = pageHeight - pAppearance.Y - pAppearance.StampSize.Height +
                        ((pAppearance.StampSize.Height - (pAppearance.StampSize.Height * pAppearance.Scale)));
                    pAppearance.X = pAppearance.X + pAppearance.StampSize.Width - ((pAppearance.StampSize.Width - (pAppearance.StampSize.Width * pAppearance.Scale)));
                    break;
            }

            BBPointF anchorPoint = pPage.ConvertToPDF(pAppearance.X, pAppearance.Y);

            float width = pAppearance.StampSize.Width;
            float height = pAppearance.StampSize.Height;
            iPageRotation = pPage.Rotate % 360;
            //Swaps the width and height if the pages rotation is correct so that a non-square stamp will show up in the correct position
            if (iPageRotation == 90 || iPageRotation == 270)
            {
                float swapSize = width;
                width = height;
                height = swapSize;
            }

            // The box starts at the converted point and spans the scaled size, width and height
            // swapped on 90 and 270 pages: 100 by 50 at scale 0.5 gives 50 by 25.
            BBRectangleF bboxFromPage = new BBRectangleF(anchorPoint.X, anchorPoint.Y,
                width * pAppearance.Scale,
                height * pAppearance.Scale);

            poStamp.RectangleF = bboxFromPage;

            poStamp.ScaleX = pAppearance.Scale;
            poStamp.ScaleY = pAppearance.Scale;
            // Opacity and BlendMode go through their setters, so the first rebuild keeps them
            // instead of taking the stamp file's defaults.
            poStamp.Opacity = pAppearance.Opacity;
            poStamp.BlendMode = pAppearance.BlendMode;
            poStamp.Locked = pLocked;
            poStamp.Rebuild();

            // A zero rotation leaves the stamp as the first rebuild built it.
            if (!BBMath.IsZero(pAppearance.Rotation))
            {
                poStamp.Edit();

                poStamp.Rotation = pAppearance.Rotation;

                // Rebuild
                poStamp.Rebuild();
            }

            return poStamp;
        }

        /// <summary>
        /// Starts a color-cleanse process on this stamp and ties cancellation of pCancel to it.
        /// Returns null after cancelling when the process fails to begin, otherwise the running
        /// process.
        /// </summary>
        public PDFCleanseColorProcess ProcessColorBegin(int pProgressID, System.Threading.CancellationToken pCancel = default(System.Threading.CancellationToken))
        {
            var process = new PDFCleanseColorProcess(this, pProgressID);
            pCancel.Register(() => process.CancelProcess());

            if (!process.RunProcessBegin())
            {
                process.CancelProcess();
                return null;
            }
            return process;
        }

        /// <summary>
        /// Only stores the title and path; the Space is created on the next rebuild if the document
        /// allows it.
        /// </summary>
        public void StoreSpaceInformation(string pTitle, List<PolyPointItem> pSpacePath)
        {
            m_sSpaceTitle = pTitle;
            m_oSpacePath = pSpacePath;
        }

        #region Item Effects

        /// <summary>
        /// After the base delete, a linked Space that has not been edited is deleted too in its own
        /// transaction; a Space the user edited is kept.
        /// </summary>
        internal override void Delete(bool pWillReAdd)
        {
            base.Delete(pWillReAdd);

            Space poSpace = null;
            PDFXRefPtr poSpaceID = m_oDict[KEY_SPACE] as PDFXRefPtr;

            if (poSpaceID != null)
            {
                foreach (Space space in m_oPage.Spaces)
                {
                    if (space.PDFXRefPtr.Equals(poSpaceID))
                    {
                        poSpace = space;
                        break;
                    }
                }
            }

            if (poSpace != null && !poSpace.HasBeenEdited)
            {
                try
                {
                    m_oDoc.TransactionStart(Resources.StrDeleteSpace, DocTransRebuildEnum.space);
                    // Space isnt edited so it should get deleted when we delete the Stamp too
                    poSpace.Page.DeleteSpace(poSpace);
                }
                finally
                {
                    m_oDoc.TransactionEnd();
                }
            }
        }

        #endregion

        public override bool ReadOnly
        {
            get
            {
                // Stamps with no Appearance Stream may not display correctly and
                // they cannot be edited
                if (AppearanceStreamManager.Normal == null)
                    return true;

                return base.ReadOnly;
            }
        }
        /// <summary>
        /// For a markup legend, draws a swatch inset by 8 and 2: a rectangle filled with the
        /// legend's color and opacity, its outline and a line one third of the height below the
        /// top, in the stamp color and legend line width. Fill opacity 0.5 gives alpha 127. Other
        /// stamps use the base drawing.
        /// </summary>
        public override void DrawProperties(APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pRect)
        {
            if (IsMarkupLegend)
            {
                var legend = new MarkupLegend(this);

                pRect.Inflate(-8, -2);

                var fill = pPDFGraphics.CreateBrush(BBColor.FromArgb((int)(legend.FillOpacity * 255), legend.FillColor));
                pPDFGraphics.FillRectangle(fill, (BBRectangleF)pRect);
                fill.Dispose();

                var pen = pPDFGraphics.CreatePen(m_oColor, legend.LineWidth);
                var lineWidth = pRect.Y + pRect.Height / 3;
                pPDFGraphics.DrawRectangle(pen, (BBRectangle)pRect);
                pPDFGraphics.DrawLine(pen, (float)pRect.X, (float)lineWidth, (float)(pRect.X + pRect.Width), (float)lineWidth);

                pen.Dispose();
            }
            else
                base.DrawProperties(pPDFGraphics, pRect);
        }

        /// <summary>
        /// Returns a renderer that draws a placeholder from the stamp name when there is no
        /// appearance stream.
        /// </summary>
        public override INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, ILargeImageTracker pImageTracker)
        {
            return new NoApStreamRendererStamps(this);
        }

        public Page ActivePage { get; set; }

        /// <summary>
        /// Names must be unique: a repeated name throws with a translated message and leaves
        /// existing matchlines unchanged. The segment is kept in appearance coordinates and reaches
        /// serialized data through GetData.
        /// </summary>
        public void AddMatchline(string name, PDFLineSegment segment)
        {
            if (_matchlines.ContainsKey(name))
                throw new Exception(CoreLoc.Translated.StrAllMatchlinesWithinSpaceMustHaveUniqueNames);

            _matchlines.Add(name, segment);
        }

        /// <summary>
        /// Builds a new read-only copy on every read, with each segment mapped through the normal
        /// appearance's AA matrix; changing the copy does not affect the stored matchlines.
        /// </summary>
        public ReadOnlyDictionary<string, PDFLineSegment> Matchlines
        {
            get
            {
                return new ReadOnlyDictionary<string, PDFLineSegment>(
                    _matchlines
                        .Select(matchline => new KeyValuePair<string, PDFLineSegment>(matchline.Key, ApplyTransform(matchline.Value)))
                        .ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
            }
        }

        private PDFLineSegment ApplyTransform(PDFLineSegment line)
        {
            BBPointF start = AppearanceStreamManager.Normal.AAMatrix.TransformPoint(new BBPointF(line.X1, line.Y1));
            BBPointF end = AppearanceStreamManager.Normal.AAMatrix.TransformPoint(new BBPointF(line.X2, line.Y2));
            return new PDFLineSegment(start, end);
        }

        /// <summary>
        /// Copies the stamp's name, content box, rect and rotation when constructed, so later
        /// changes to the stamp do not reach this renderer.
        /// </summary>
        private class NoApStreamRendererStamps : INoApStreamRenderer
        {
            private string m_sName;
            private BBRectangleF m_rRectangle;
            private float m_fRotation;
            public BBRectangleF Rect { get; private set; }

            public NoApStreamRendererStamps(AnnotationBRXStamp ann)
            {
                m_sName = ann.m_sName;
                m_rRectangle = ann.m_rRectangle;
                Rect = ann.Rect;
                m_fRotation = 0;
                // Rotation comes from the dictionary entry as an integer; no entry means 0.
                PDFNumber poRotate = ann.m_oDict[AnnotationMarkup.KEY_ROTATION] as PDFNumber;
                if (poRotate != null)
                {
                    m_fRotation = poRotate.ValueInt;
                }
            }

            /// <summary>
            /// Draws a placeholder chosen by stamp name: a labelled rounded box, a check, an X or a
            /// labelled flag, in a color set per name. An empty name draws nothing; an unknown name
            /// draws no shape but still saves and restores the transform.
            /// </summary>
            public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
            {
                if (!string.IsNullOrEmpty(m_sName))
                {
                    BBColor psFillColor = BBColor.Black;
                    StampNoAPStyleEnum peStyle = StampNoAPStyleEnum.None;
                    string psLabel = null;

                    // Names outside this list keep style None and black, and no shape is drawn.
                    switch (m_sName)
                    {
                        case "SBApproved":
                            psFillColor = BBColor.FromArgb(65, 106, 28);
                            peStyle = StampNoAPStyleEnum.Text;
                            psLabel = "Approved";
                            break;
                        case "SBNotApproved":
                            psFillColor = BBColor.FromArgb(145, 15, 5);
                            peStyle = StampNoAPStyleEnum.Text;
                            psLabel = "Not Approved";
                            break;
                        case "SBDraft":
                            psFillColor = BBColor.FromArgb(24, 37, 100);
                            peStyle = StampNoAPStyleEnum.Text;
                            psLabel = "Draft";
                            break;
                        case "SBFinal":
                            psFillColor = BBColor.FromArgb(65, 106, 28);
                            peStyle = StampNoAPStyleEnum.Text;
                            psLabel = "Final";
                            break;
                        case "SBCompleted":
                            psFillColor = BBColor.FromArgb(65, 106, 28);
                            peStyle = StampNoAPStyleEnum.Text;
                            psLabel = "Completed";
                            break;
                        case "SBConfidential":
                            psFillColor = BBColor.FromArgb(24, 37, 100);
                            peStyle = StampNoAPStyleEnum.Text;
                            psLabel = "Confidential";
                            break;
                        case "SBForPublicRelease":
                            psFillColor = BBColor.FromArgb(24, 37, 100);
                            peStyle = StampNoAPStyleEnum.Text;
                            psLabel = "For Public Release";
                            break;
                        case "SBNotForPublicRelease":
                            psFillColor = BBColor.FromArgb(24, 37, 100);
                            peStyle = StampNoAPStyleEnum.Text;
                            psLabel = "Not For Public Release";
                            break;
                        case "SBForComment":
                            psFillColor = BBColor.FromArgb(24, 37, 100);
                            peStyle = StampNoAPStyleEnum.Text;
                            psLabel = "For Comment";
                            break;
                        case "SBVoid":
                            psFillColor = BBColor.FromArgb(145, 15, 5);
                            peStyle = StampNoAPStyleEnum.Text;
                            psLabel = "Void";
                            break;
                        case "SBPreliminaryResults":
                            psFillColor = BBColor.FromArgb(24, 37, 100);
                            peStyle = StampNoAPStyleEnum.Text;
                            psLabel = "Preliminary Results";
                            break;
                        case "SBInformationOnly":
                            psFillColor = BBColor.FromArgb(24, 37, 100);
                            peStyle = StampNoAPStyleEnum.Text;
                            psLabel = "Information Only";
                            break;
                        case "SHAccepted":
                            psFillColor = BBColor.FromArgb(65, 106, 28);
                            peStyle = StampNoAPStyleEnum.Check;
                            break;
                        case "SBRejected":
                        case "SHRejected":
                            psFillColor = BBColor.FromArgb(145, 15, 5);
                            peStyle = StampNoAPStyleEnum.X;
                            break;
                        case "SHWitness":
                            psFillColor = BBColor.FromArgb(215, 177, 67);
                            peStyle = StampNoAPStyleEnum.Flag;
                            psLabel = "Witness";
                            break;
                        case "SHInitialHere":
                            psFillColor = BBColor.FromArgb(65, 50, 130);
                            peStyle = StampNoAPStyleEnum.Flag;
                            psLabel = "Initial Here";
                            break;
                        case "SHSignHere":
                            psFillColor = BBColor.FromArgb(110, 0, 5);
                            peStyle = StampNoAPStyleEnum.Flag;
                            psLabel = "Sign Here";
                            break;
                    }

                    // The transform is saved because the rotation, the glyph scaling and the text
                    // placement all change it.
                    BBMatrix oldTransform = g.Transform;
                    BBRectangleF pOriginalBBox = m_rRectangle;

                    // First, if we are rotating the stamp, the rectangle must be resized so that
                    // the rotated stamp fit inside the BBox

                    if (!BBMath.IsZero(m_fRotation))
                    {
                        // When rotated, the content is fitted to the box: the unit-size label
                        // bounds are rotated and scaled by the smaller box-to-bounds ratio.
                        // Example: a 1 by 1 glyph rotated 90 in a 100 by 40 box gives ratios 100
                        // and 40, so scale 40, a 40 by 40 glyph shifted 30 right to centre it.
                        float fStringWidth = 1;
                        float fStringHeight = 1;
                        switch (peStyle)
                        {
                            case StampNoAPStyleEnum.Text:
                                DrawTextNoApGetStringDimensions(psLabel, out fStringWidth, out fStringHeight);
                                break;
                            case StampNoAPStyleEnum.Flag:
                                DrawTextNoApGetStringDimensions(psLabel, out fStringWidth, out fStringHeight);
                                fStringWidth += (fStringHeight / 2);
                                // We also add an offset for the filled in triangle at the end of the text
                                break;
                            default:
                                break;
                        }
                        BBPointF[] oPoints = GraphicUtil.RectangleFToPointFArray(new BBRectangleF(0, 0, fStringWidth, fStringHeight));
                        BBMatrix oMatrix = BBMatrix.Rotation(m_fRotation);
                        oMatrix.TransformPoints(oPoints);
                        BBRectangleF rFlippedRectBox = GraphicUtil.FindBoundingBoxPoints(oPoints);
                        float fScaleX = pOriginalBBox.Width / rFlippedRectBox.Width;
                        float fScaleY = pOriginalBBox.Height / rFlippedRectBox.Height;
                        float fScale = Math.Min(fScaleX, fScaleY);

                        float fScaledStringWidth = fStringWidth * fScale;
                        float fScaledStringHeight = fStringHeight * fScale;

                        // Compute the space between the left edge of the Rectangle and the left edge of the rotated flag rectangle/triangle
                        float fTranslateX = (pOriginalBBox.Width - fScaledStringWidth) / 2;
                        float fTranslateY = (pOriginalBBox.Height - fScaledStringHeight) / 2;
                        oMatrix = BBMatrix.Identity;
                        // Graphics rotate about the box centre and then shift so the scaled
                        // content sits centred in the box.
                        oMatrix.RotateAt(m_fRotation, GraphicUtil.FindCenter(pOriginalBBox));
                        oMatrix.Translate(fTranslateX, fTranslateY);
                        g.MultiplyTransform(oMatrix);

                        pOriginalBBox.Width = fScaledStringWidth;
                        pOriginalBBox.Height = fScaledStringHeight;
                    }

                    // Next, do version specific string formatting and size defaults
                    if (!string.IsNullOrEmpty(psLabel))
                        psLabel = psLabel.ToUpper();

                    // The fill color passes through the draw parameters; a translucent copy with
                    // alpha 60 fills the shape while the full color strokes it.
                    psFillColor = pDrawParams.GetColor(psFillColor);

                    BBColor psTransFillColor = BBColor.FromArgb(60, psFillColor);
                    using (var pen = g.CreatePen(psFillColor))
                    {
                        switch (peStyle)
                        {
                            case StampNoAPStyleEnum.Text:
                                // Draw a round rectangle and text
                                pOriginalBBox.Inflate(-1, -1);
                                // The box is inset by 1 on each side, and the corner radius is one
                                // eighth of the shorter side, e.g. 8 for a 100 by 64 box.
                                using (var gp = g.CreateGraphicsPathRoundedRectangle(pOriginalBBox, Math.Min(pOriginalBBox.Width, pOriginalBBox.Height) / 8))
                                using (var brush = g.CreateBrush(psTransFillColor))
                                {
                                    g.FillPath(brush, gp);
                                    g.DrawPath(pen, gp);
                                }

                                if (!string.IsNullOrEmpty(psLabel))
                                    DrawTextNoAPStream(g, psLabel, pOriginalBBox, psFillColor);
                                break;
                            case StampNoAPStyleEnum.Check:
                                // Use a checkmark
                                g.TranslateTransform(pOriginalBBox.X, pOriginalBBox.Y);
                                g.ScaleTransform(pOriginalBBox.Width, pOriginalBBox.Height);
                                pen.Width = 0.05f;
                                pen.MiterLimit = 0.21f;
                                pen.StrokeLineJoin = PDFGraphicsTypes.PDFLineJoin.Round;
                                pen.StrokeLineCap = PDFGraphicsTypes.PDFLineCap.Butt;

                                using (var gp = g.CreateGraphicsPath())
                                using (var brush = g.CreateBrush(psTransFillColor))
                                {
                                    gp.AddBezier(0.80526316f, 0.97764707f, 0.5005263f, 0.71588236f, 0.3273684f, 0.34529412f, 0.31368423f, 0.32705882f);
                                    gp.AddBezier(0.31368423f, 0.32705882f, 0.3036842f, 0.35647058f, 0.25210527f, 0.5229412f, 0.24894737f, 0.5835294f);
                                    gp.AddBezier(0.24894737f, 0.5835294f, 0.15736842f, 0.5305882f, 0.01631579f, 0.52f, 0.01631579f, 0.52f);
                                    gp.AddBezier(0.01631579f, 0.52f, 0.01631579f, 0.52f, 0.17263158f, 0.29588234f, 0.30894735f, 0.01764706f);
                                    gp.AddBezier(0.30894735f, 0.01764706f, 0.3168421f, 0.018823529f, 0.40210527f, 0.41764706f, 0.98157895f, 0.7911765f);
                                    gp.AddBezier(0.98157895f, 0.7911765f, 0.8589474f, 0.8835294f, 0.80315787f, 0.97588235f, 0.80526316f, 0.97764707f);
                                    gp.CloseFigure();
                                    g.FillPath(brush, gp);
                                    g.DrawPath(pen, gp);
                                }
                                break;

                            case StampNoAPStyleEnum.X:
                                // Use an X
                                g.TranslateTransform(pOriginalBBox.X, pOriginalBBox.Y);
                                g.ScaleTransform(pOriginalBBox.Width, pOriginalBBox.Height);
                                pen.Width = 0.05f;
                                pen.MiterLimit = 0.21f;
                                pen.StrokeLineJoin = PDFGraphicsTypes.PDFLineJoin.Round;
                                pen.StrokeLineCap = PDFGraphicsTypes.PDFLineCap.Butt;

                                using (var gp = g.CreateGraphicsPath())
                                using (var brush = g.CreateBrush(psTransFillColor))
                                {
                                    gp.AddLines(new BBPointF[]
                                        {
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
                                            new BBPointF(0.9745f, 0.87f)
                                        });

                                    gp.CloseFigure();
                                    g.FillPath(brush, gp);
                                    g.DrawPath(pen, gp);
                                }
                                break;

                            case StampNoAPStyleEnum.Flag:
                                // Draw a rectangle with a triangle at the end for orientation
                                pOriginalBBox.Inflate(-1, -1);
                                // The label box is the flag box with half its height removed from
                                // the left, and flag labels are drawn in black passed through the
                                // draw parameters.
                                using (var gp = GraphicUtil.BuildRoundedFlag(g, pOriginalBBox, Math.Min(pOriginalBBox.Width, pOriginalBBox.Height) / 8))
                                {
                                    var triangleWidth = pOriginalBBox.Height / 2;
                                    var textBox = new BBRectangleF(pOriginalBBox.X + triangleWidth, pOriginalBBox.Y, pOriginalBBox.Width - triangleWidth, pOriginalBBox.Height);

                                    using (var brush = g.CreateBrush(psTransFillColor))
                                    {
                                        g.FillPath(brush, gp);
                                        g.DrawPath(pen, gp);

                                        if (!string.IsNullOrEmpty(psLabel))
                                            DrawTextNoAPStream(g, psLabel, textBox, pDrawParams.GetColor(BBColor.Black));
                                    }
                                }
                                break;
                        }
                    }

                    // Reset the transform that we destroyed when doing rotation
                    g.Transform = oldTransform;
                }
            }

            /// <summary>
            /// Measures the label width at font size 1 so callers can scale it; the height is a
            /// fixed value.
            /// </summary>
            private void DrawTextNoApGetStringDimensions(string pText, out float pWidth, out float pHeight)
            {
                var font = PDFFactory.Worker.GetFontCache().Standard14Fonts["Helvetica-BoldOblique"].Font;
                pWidth = PDFGraphics.Rendering.FontRenderer.MeasureStringWidth(font, pText, 1);
                pHeight = 1.4f; // 1.16280 ascent + .22719 descent
            }

            /// <summary>
            /// Fits the text in pRect with padding of one fifth of the shorter side, sizing by the
            /// padded width and capping by the padded height. Example: a 100 by 20 box gives
            /// padding 4; a label 5 units wide at size 1 would get 18.4, capped to 12.
            /// </summary>
            private void DrawTextNoAPStream(APDFGraphics g, string pText, BBRectangleF pRect, BBColor pTextColor)
            {
                using (var oTextBrush = g.CreateBrush(pTextColor))
                {
                    var poFontItem = PDFFactory.Worker.GetFontCache().Standard14Fonts["Helvetica-BoldOblique"];
                    var font = poFontItem.Font;
                    float fLeftPadding = (Math.Min(pRect.Width, pRect.Height) / 5);
                    float fStringWidth = PDFGraphics.Rendering.FontRenderer.MeasureStringWidth(font, pText, 1);
                    float fFontSize = (pRect.Width - (2 * fLeftPadding)) / fStringWidth;

                    if (fFontSize > (pRect.Height - (2 * fLeftPadding)))
                        fFontSize = (pRect.Height - (2 * fLeftPadding));

                    // Baseline position that centres the ascent vertically in the box.
                    float fAscent = (((float)poFontItem.Ascent / 1000) * fFontSize);
                    float fYPos = pRect.Y + (pRect.Height - fAscent) / 2 + fAscent;

                    // Flips Y about the box's vertical centre; the translation then starts the
                    // text after the left padding plus half the unused width, which centres it
                    // horizontally.
                    BBMatrix transform = new BBMatrix(1, 0, 0, -1, 0, (2 * (pRect.Y + (pRect.Height / 2))));
                    g.MultiplyTransform(transform);
                    float fRightPadding = (pRect.Width - (2 * fLeftPadding) - (fFontSize * fStringWidth)) / 2;
                    g.TranslateTransform(pRect.X + fLeftPadding + fRightPadding, fYPos);
                    g.ScaleTransform(fFontSize, fFontSize);

                    // The font size is passed truncated to an integer, while the scale transform
                    // above already carries the exact size.
                    PDFGraphics.Rendering.FontRenderer.DrawString(g, font, oTextBrush, pText, (int)fFontSize);
                }
            }
        }
    }
}
