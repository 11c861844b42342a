/*
 * Holds one file's entry in an insert-pages or overlay list, together with the layer and placement
 * settings that go with it, and turns those settings into a matrix that maps the source page onto
 * the base page. The item's role (DLIType) decides which settings apply: Target and OverlayBase
 * items report fixed rotation, scale, units and centring whatever is stored, while the other roles
 * use the stored values. ResetLayerItem fills the settings from the role and the application
 * preferences. The formatted getters and setters convert between stored points and the user's
 * chosen unit. BuildTransform picks auto-align matrices, then align points, then offsets, in that
 * order.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;
using Mirilix.Core.Application.Rendering;
using Mirilix.Framework.Dialogs.PagesManagement;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.Dialogs.PagesManagement.InsertFiles
{
    /// <summary>
    /// Stores file info along with insert layer information associated with the file. 
    /// </summary>
    public class DocumentLayerItem : PageRangeDocItem, Mirilix.Windows.Dialogs.Layers.ILayerPageRangeDocItem
    {
        /// <summary>
        /// Role of the item; ResetLayerItem and most property getters branch on it. Target and
        /// OverlayBase report fixed placement values, AddLayer and OverlayNormal use stored ones,
        /// and UpdateDLIType switches an item between AddLayer, OverlayBase and OverlayNormal.
        /// </summary>
        public enum DLIType
        {
            Target,
            AddLayer,
            OverlayBase,
            OverlayNormal,
            TargetDoc,
            OverlayDoc,
            MergeDoc,
            Layer,
        }

        /// <summary>
        /// How inserted content is assigned to layers. ResetLayerItem picks CreateNewLayer or
        /// MergeDocumentLayers from preferences and turns MergeDocumentLayers into CreateNewLayer
        /// when the document has no OC groups to merge into.
        /// </summary>
        public enum LayerTypeEnum : byte
        {
            CreateNewLayer,
            UseExistingLayer,
            MergeDocumentLayers,
            NoLayerChange,
        }

        /// <summary>
        /// Absolute keeps the scale as entered; RelativeToTarget makes ScaleFormated and
        /// SetScaleFormated divide or multiply it by the page fit ratio.
        /// </summary>
        public enum ScaleTypeEnum : byte
        {
            Absolute,
            RelativeToTarget,
        }

        /// <summary>
        /// Stored offsets are always points; this enum only picks the unit the formatted getters
        /// and setters convert to and from. ResetLayerItem casts a preference integer through byte
        /// into it, so members map by position: 0 is Inches, 2 Millimeters, 5 Points. Reordering
        /// the members changes what stored preferences mean.
        /// </summary>
        public enum OffsetUnitsEnum : byte
        {
            Inches,
            Centimeters,
            Millimeters,
            Picas,
            Percent,
            Points,
        }

        /// <summary>
        /// Edge the vertical offset is measured from. GetOffsetY treats Top as the far end of an
        /// upward axis, and any value other than Top or Center behaves like Bottom. Preference
        /// values map to members by position.
        /// </summary>
        public enum OffsetVerticalStartEnum : byte
        {
            Top,
            Center,
            Bottom,
        }

        /// <summary>
        /// Edge the horizontal offset is measured from; GetOffsetX treats any value other than
        /// Center or Right like Left. Preference values map to members by position, as with the
        /// vertical enum.
        /// </summary>
        public enum OffsetHorizontalStartEnum : byte
        {
            Left,
            Center,
            Right,
        }

        private string m_sLayerName;
        /// <summary>
        /// Name and color given at construction; ResetLayerItem restores the layer name from them
        /// on every call and the layer color only when appearance is reset.
        /// </summary>
        private string m_sDefaultLayerName;
        private LayerTypeEnum m_eLayerType;
        private BBColor m_oLayerColor;
        private BBColor m_oDefaultLayerColor;
        /// <summary>
        /// Stored blend mode; the BlendMode getter returns Normal instead for OverlayBase items,
        /// and the Target reset never assigns it.
        /// </summary>
        private GraphicsUtil.BlendModeEnum m_eBlendMode;
        private float m_fOpacity;
        private BBColor m_oBackgroundColor;
        /// <summary>
        /// Stored placement values. Their public getters return fixed values for Target and
        /// OverlayBase, so writes only show once the item's role changes.
        /// </summary>
        private float m_fRotation;
        private float m_fScale;
        private ScaleTypeEnum m_eScaleType;
        /// <summary>
        /// Offsets are held in points whatever OffsetUnits says; SetOffsetXFormatted and
        /// SetOffsetYFormatted convert on the way in.
        /// </summary>
        private float m_fOffsetX;
        private float m_fOffsetY;
        private OffsetUnitsEnum m_eOffsetUnits;
        private OffsetVerticalStartEnum m_eOffsetVerticalStart;
        private OffsetHorizontalStartEnum m_eOffsetHorizontalStart;
        /// <summary>
        /// GetAlignPointsOffset reads the first three entries, and BuildTransform uses these points
        /// only when the base item also has align points.
        /// </summary>
        private BBPointF[] m_oAlignPoints;
        /// <summary>
        /// Only stored, copied by Apply and cleared by ResetLayerItem in this class.
        /// </summary>
        private BBPointF[] m_oRegion;
        /// <summary>
        /// Per-page matrices indexed by source page index; when the list is set, BuildTransform
        /// returns from it before trying anything else.
        /// </summary>
        private List<BBMatrix> _autoAlignMatrices;
        private DLIType m_eDLIType;
        /// <summary>
        /// Only read by the AddLayer reset when the layer-name preference is 0, where it turns
        /// CreateNewLayer into MergeDocumentLayers.
        /// </summary>
        private bool m_bForceLayerImport;

        public BBColor DefaultLayerColor { get { return m_oDefaultLayerColor; } }

        /// <summary>
        /// The role, default name, color and force flag must be stored before ResetLayerItem runs,
        /// because it branches on the role and copies the defaults. The selection starts as the
        /// single active page, given as a one-based string: active index 0 becomes "1".
        /// RefreshDisplay runs last so the list columns show the reset layer name.
        /// </summary>
        public DocumentLayerItem(Page pBasePage, Document pDoc, List<int> pPages, int pActivePage, string pLayerName, BBColor pLayerColor, bool pForceImportLayers, DLIType pDLIType)
            : base(pDoc, pPages, pActivePage, true) 
        {
            this.m_sDefaultLayerName = pLayerName;
            this.m_oDefaultLayerColor = pLayerColor;
            this.m_eDLIType = pDLIType;
            this.m_bForceLayerImport = pForceImportLayers;

            // RandomPages with a single-page string makes the range one page; ResetLayerItem may
            // replace these flags from preferences for AddLayer and overlay roles.
            this.SelectedFlags = PageRangeFlags.RandomPages;
            base.UpdateSelection((pActivePage + 1).ToString(), false);
            this.ResetLayerItem(pBasePage, true);
            this.RefreshDisplay();
        }

        /// <summary>
        /// Copy constructor used by Clone; the base copy runs first, then Apply copies the layer
        /// fields and applies the base state again.
        /// </summary>
        private DocumentLayerItem(DocumentLayerItem pOther)
            : base(pOther)
        {
            this.Apply(pOther);
        }

        public override object Clone()
        {
            return new DocumentLayerItem(this);
        }

        /// <summary>
        /// Copies every layer setting from another item, then the base state. The align point and
        /// region arrays and the matrix list are reference types, so both items share the same
        /// instances afterwards: assigning a new array to one item leaves the other alone, but
        /// changing an element shows in both.
        /// </summary>
        public void Apply(DocumentLayerItem pOther)
        {
            this.m_sLayerName = pOther.m_sLayerName;
            this.m_sDefaultLayerName = pOther.m_sDefaultLayerName;
            this.m_bForceLayerImport = pOther.m_bForceLayerImport;
            this.m_eLayerType = pOther.m_eLayerType;
            this.m_eDLIType = pOther.m_eDLIType;
            this.m_oLayerColor = pOther.m_oLayerColor;
            this.m_oDefaultLayerColor = pOther.m_oDefaultLayerColor;
            this.m_eBlendMode = pOther.m_eBlendMode;
            this.m_fOpacity = pOther.m_fOpacity;
            this.m_oBackgroundColor = pOther.m_oBackgroundColor;
            this.m_fRotation = pOther.m_fRotation;
            this.m_fScale = pOther.m_fScale;
            this.m_eScaleType = pOther.m_eScaleType;
            this.m_fOffsetX = pOther.m_fOffsetX;
            this.m_fOffsetY = pOther.m_fOffsetY;
            this.m_eOffsetUnits = pOther.m_eOffsetUnits;
            this.m_eOffsetVerticalStart = pOther.m_eOffsetVerticalStart;
            this.m_eOffsetHorizontalStart = pOther.m_eOffsetHorizontalStart;
            this.m_oRegion = pOther.m_oRegion;
            this.m_oAlignPoints = pOther.m_oAlignPoints;
            this._autoAlignMatrices = pOther._autoAlignMatrices;
            base.Apply(pOther);
        }

        /// <summary>
        /// Resets layer and placement settings for the current role. pResetAppearance also resets
        /// opacity, background, blend mode (for non-Target roles) and layer color; without it those
        /// choices stay. Preference integers are matched by value, and a value with no case leaves
        /// the field as it was. Roles with no case, such as TargetDoc, keep all settings and only
        /// get the name reset and alignment data cleared.
        /// </summary>
        public void ResetLayerItem(Page pBasePage, bool pResetAppearance)
        {
            switch (this.m_eDLIType)
            {
                case DLIType.Target:
                    // Target items always merge into existing layers and are placed unscaled,
                    // unrotated and centred; the getters also force most of these values.
                    this.m_eLayerType = LayerTypeEnum.MergeDocumentLayers;
                    if (pResetAppearance)
                    {
                        this.m_fOpacity = 1.0f;
                        this.m_oBackgroundColor = BBColor.Transparent;
                    }
                    this.m_fRotation = 0;
                    this.m_fScale = 1.0f;
                    this.m_eScaleType = ScaleTypeEnum.RelativeToTarget;
                    this.m_fOffsetX = 0;
                    this.m_fOffsetY = 0;
                    this.m_eOffsetUnits = OffsetUnitsEnum.Inches;
                    this.m_eOffsetVerticalStart = OffsetVerticalStartEnum.Center;
                    this.m_eOffsetHorizontalStart = OffsetHorizontalStartEnum.Center;
                    // If the active page index is past the document's pages, for example index 3
                    // in a three-page document, the selection is cleared rather than left pointing
                    // at a missing page.
                    if (this.Document != null && this.Document.DocCatalog.Pages.Count <= this.ActivePageIndex)
                    {
                        this.UpdateSelection(string.Empty, true);
                    }
                    // Target always ends on the hand-picked range flag, even when the selection
                    // was just cleared.
                    this.SelectedFlags = PageRangeFlags.RandomPages;
                    break;
                case DLIType.AddLayer:
                    // Preference 0 creates a new layer unless layer import is forced, 1 merges,
                    // and any other value keeps the previous layer type.
                    switch (APreferences.Keg.LayerAddPagesLayerNameType)
                    {
                        case 0:
                            this.m_eLayerType = m_bForceLayerImport ? LayerTypeEnum.MergeDocumentLayers : LayerTypeEnum.CreateNewLayer;
                            break;
                        case 1:
                            this.m_eLayerType = LayerTypeEnum.MergeDocumentLayers;
                            break;
                    }
                    // With no document, catalog, OC properties or OC groups there is nothing to
                    // merge into, so a merge request falls back to CreateNewLayer. IsTarget is
                    // always false in this branch, so only the layer type decides.
                    if (this.Document == null || this.Document.DocCatalog == null || this.Document.DocCatalog.OCProperties == null || this.Document.DocCatalog.OCProperties.GetOCGroups().Count == 0)
                    {
                        if (!this.IsTarget && this.m_eLayerType == LayerTypeEnum.MergeDocumentLayers)
                        {
                            this.m_eLayerType = LayerTypeEnum.CreateNewLayer;
                        }
                    }
                    if (pResetAppearance)
                    {
                        this.m_eBlendMode = APreferences.Keg.LayerAddPagesBlendMode;
                        this.m_fOpacity = APreferences.Keg.LayerAddPagesDefaultOpacity;
                        this.m_oBackgroundColor = BBColor.FromArgb(APreferences.Keg.LayerAddPagesBackgroundColor);
                    }
                    // Rotation, scale and offsets are reset whether or not appearance is reset;
                    // only blend mode, opacity and background depend on pResetAppearance.
                    this.m_fRotation = APreferences.Keg.LayerAddPagesRotation;
                    // Without scale adjustment the preferred scale is ignored and 1.0 is used.
                    if (APreferences.Keg.LayerAddPagesScaleAdjustment)
                    {
                        this.m_fScale = APreferences.Keg.LayerAddPagesScale;
                    }
                    else
                    {
                        this.m_fScale = 1.0f;
                    }
                    switch (APreferences.Keg.LayerAddPagesScaleRelative)
                    {
                        case 0:
                            m_eScaleType = ScaleTypeEnum.Absolute;
                            break;
                        case 1:
                            m_eScaleType = ScaleTypeEnum.RelativeToTarget;
                            break;
                    }
                    // Units must be set before the offsets, because SetOffsetXFormatted and
                    // SetOffsetYFormatted convert the preference value using the current
                    // OffsetUnits. With Inches, a preference of 0.5 is stored as 36 points. The
                    // page size is only used for Percent; without a base page 612 by 792 is used,
                    // so 10 percent gives 61.2 points across or 79.2 points up.
                    this.m_eOffsetUnits = (OffsetUnitsEnum)(byte)APreferences.Keg.LayerAddPagesOffsetUnits;
                    this.SetOffsetXFormatted(pBasePage == null ? 612 : pBasePage.Width, APreferences.Keg.LayerAddPagesOffsetX);
                    this.SetOffsetYFormatted(pBasePage == null ? 792 : pBasePage.Height, APreferences.Keg.LayerAddPagesOffsetY);
                    this.m_eOffsetVerticalStart = (OffsetVerticalStartEnum)(byte)APreferences.Keg.LayerAddPagesOffsetYFrom;
                    this.m_eOffsetHorizontalStart = (OffsetHorizontalStartEnum)(byte)APreferences.Keg.LayerAddPagesOffsetXFrom;
                    // 0 selects all pages, 1 even pages and 2 a hand-picked range; any other value
                    // keeps the flags already set.
                    switch (APreferences.Keg.LayerAddPagesPageRangeType)
                    {
                        case 0:
                            this.SelectedFlags = PageRangeFlags.All;
                            break;
                        case 1:
                            this.SelectedFlags = PageRangeFlags.Even;
                            break;
                        case 2:
                            this.SelectedFlags = PageRangeFlags.RandomPages;
                            break;
                    }
                    break;
                // OverlayBase and OverlayNormal share one reset from the overlay preferences.
                // Unlike AddLayer, preference 0 always creates a new layer and the force-import
                // flag is not read.
                case DLIType.OverlayBase:
                case DLIType.OverlayNormal:
                    switch (APreferences.Keg.OverlayPagesLayerNameType)
                    {
                        case 0:
                            this.m_eLayerType = LayerTypeEnum.CreateNewLayer;
                            break;
                        case 1:
                            this.m_eLayerType = LayerTypeEnum.MergeDocumentLayers;
                            break;
                    }
                    // Same fallback as AddLayer: without OC groups a merge request becomes
                    // CreateNewLayer.
                    if (this.Document == null || this.Document.DocCatalog == null || this.Document.DocCatalog.OCProperties == null || this.Document.DocCatalog.OCProperties.GetOCGroups().Count == 0)
                    {
                        if (!this.IsTarget && this.m_eLayerType == LayerTypeEnum.MergeDocumentLayers)
                        {
                            this.m_eLayerType = LayerTypeEnum.CreateNewLayer;
                        }
                    }
                    if (pResetAppearance)
                    {
                        this.m_eBlendMode = APreferences.Keg.OverlayPagesBlendMode;
                        this.m_fOpacity = APreferences.Keg.OverlayPagesDefaultOpacity;
                        this.m_oBackgroundColor = BBColor.FromArgb(APreferences.Keg.OverlayPagesBackgroundColor);
                    }
                    this.m_fRotation = APreferences.Keg.OverlayPagesRotation;
                    if (APreferences.Keg.OverlayPagesScaleAdjustment)
                    {
                        this.m_fScale = APreferences.Keg.OverlayPagesScale;
                    }
                    else
                    {
                        this.m_fScale = 1.0f;
                    }
                    switch (APreferences.Keg.OverlayPagesScaleRelative)
                    {
                        case 0:
                            m_eScaleType = ScaleTypeEnum.Absolute;
                            break;
                        case 1:
                            m_eScaleType = ScaleTypeEnum.RelativeToTarget;
                            break;
                    }
                    // As in the AddLayer branch, the units are set before the offsets that are
                    // converted with them.
                    this.m_eOffsetUnits = (OffsetUnitsEnum)(byte)APreferences.Keg.OverlayPagesOffsetUnits;
                    this.SetOffsetXFormatted(pBasePage == null ? 612 : pBasePage.Width, APreferences.Keg.OverlayPagesOffsetX);
                    this.SetOffsetYFormatted(pBasePage == null ? 792 : pBasePage.Height, APreferences.Keg.OverlayPagesOffsetY);
                    this.m_eOffsetVerticalStart = (OffsetVerticalStartEnum)(byte)APreferences.Keg.OverlayPagesOffsetYFrom;
                    this.m_eOffsetHorizontalStart = (OffsetHorizontalStartEnum)(byte)APreferences.Keg.OverlayPagesOffsetXFrom;
                    switch (APreferences.Keg.OverlayPagesPageRangeType)
                    {
                        case 0:
                            this.SelectedFlags = PageRangeFlags.All;
                            break;
                        case 1:
                            this.SelectedFlags = PageRangeFlags.Even;
                            break;
                        case 2:
                            this.SelectedFlags = PageRangeFlags.RandomPages;
                            break;
                    }
                    break;
            }
            // The name always returns to the default; the color only does when appearance is
            // reset.
            this.m_sLayerName = this.m_sDefaultLayerName;
            if (pResetAppearance)
            {
                this.m_oLayerColor = this.m_oDefaultLayerColor;
            }
            // Alignment data is cleared so BuildTransform falls back to offset placement until new
            // align points or matrices are set.
            this.m_oAlignPoints = null;
            this._autoAlignMatrices = null;
            this.m_oRegion = null;
        }

        /// <summary>
        /// Reuses the base columns, so base.RefreshDisplay must leave at least two subitems. Column
        /// 1 is blanked, the list is padded to four, the text the base wrote to column 2 moves to
        /// column 3, and column 2 shows the layer name, or an empty string when it is null.
        /// </summary>
        public override void RefreshDisplay()
        {
            base.RefreshDisplay();
            this.SubItems[1].Text = string.Empty;
            while (this.SubItems.Count < 4)
            {
                this.SubItems.Add("");
            }
            this.SubItems[3].Text = this.SubItems[2].Text;
            this.SubItems[2].Text = this.m_sLayerName != null ? this.m_sLayerName : string.Empty;
        }

        public bool IsTarget
        {
            get { return this.m_eDLIType == DLIType.Target; }
        }

        public DLIType GetDLIType()
        {
            return this.m_eDLIType;
        }

        public LayerTypeEnum LayerType
        {
            get { return this.m_eLayerType; }
            set { this.m_eLayerType = value; }
        }

        public string LayerName
        {
            get { return this.m_sLayerName; }
            set { this.m_sLayerName = value; }
        }

        public BBColor LayerColor
        {
            get { return this.m_oLayerColor; }
            set { this.m_oLayerColor = value; }
        }

        public BBColor BackgroundColor
        {
            get { return this.m_oBackgroundColor; }
            set { this.m_oBackgroundColor = value; }
        }

        /// <summary>
        /// OverlayBase items always blend Normal whatever is stored; the setter still stores the
        /// value for other roles.
        /// </summary>
        public GraphicsUtil.BlendModeEnum BlendMode
        {
            get
            {
                switch (this.m_eDLIType)
                {
                    case DLIType.OverlayBase:
                        return GraphicsUtil.BlendModeEnum.Normal;
                }
                return this.m_eBlendMode;
            }
            set { this.m_eBlendMode = value; }
        }

        public float Opacity
        {
            get { return this.m_fOpacity; }
            set { this.m_fOpacity = value; }
        }

        /// <summary>
        /// Target and OverlayBase are never rotated; the setter keeps the value in case the role
        /// changes.
        /// </summary>
        public float Rotation
        {
            get {
                switch (this.m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return 0;
                    default:
                        return this.m_fRotation;
                }
            }
            set { this.m_fRotation = value; }
        }

        /// <summary>
        /// Target and OverlayBase always report scale 1.0, which also fixes the centring that
        /// GetOffsetX and GetOffsetY compute for them.
        /// </summary>
        public float Scale
        {
            get {
                switch (this.m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return 1.0f;
                    default:
                        return this.m_fScale;
                }
            }
            set { this.m_fScale = value; }
        }

        /// <summary>
        /// Converts the stored scale to the value shown to the user. Absolute returns it unchanged.
        /// RelativeToTarget divides it by the smaller of the width and height ratios between the
        /// given page and the document's active page, which needs Document and a valid
        /// ActivePageIndex. Example: 306 by 396 against an active page of 612 by 792 gives both
        /// ratios 0.5, so a stored 0.5 shows as 1.0.
        /// </summary>
        public float ScaleFormated(float pPageWidth, float pPageHeight)
        {
            Page docPage;
            switch (this.ScaleType)
            {
                case ScaleTypeEnum.Absolute:
                    return this.m_fScale;
                case ScaleTypeEnum.RelativeToTarget:
                    docPage = this.Document.DocCatalog.Pages[this.ActivePageIndex];
                    float ws = pPageWidth / docPage.Width;
                    float hs = pPageHeight / docPage.Height;
                    if (ws > hs)
                    {
                        return m_fScale / hs;
                    }
                    return m_fScale / ws;
            }
            return this.m_fScale;
        }

        /// <summary>
        /// Inverse of ScaleFormated: RelativeToTarget multiplies the entered value by the smaller
        /// ratio, so entering 1.0 with ratios 0.5 and 0.5 stores 0.5 again. A zero or negative page
        /// size stores the value unchanged without reading the document. The field is written for
        /// any role, though Target and OverlayBase still report 1.0 through Scale.
        /// </summary>
        public void SetScaleFormated(float pPageWidth, float pPageHeight, float pValue)
        {
            if (pPageHeight <= 0 || pPageWidth <= 0)
            {
                this.m_fScale = pValue;
                return;
            }
            Page docPage;
            switch (this.ScaleType)
            {
                case ScaleTypeEnum.Absolute:
                    this.m_fScale = pValue;
                    break;
                case ScaleTypeEnum.RelativeToTarget:
                    docPage = this.Document.DocCatalog.Pages[this.ActivePageIndex];
                    float ws = pPageWidth / docPage.Width;
                    float hs = pPageHeight / docPage.Height;
                    if (ws > hs)
                    {
                        this.m_fScale = pValue * hs;
                    }
                    else
                    {
                        this.m_fScale = pValue * ws;
                    }
                    break;
            }
        }

        /// <summary>
        /// Target and OverlayBase are fixed to Absolute, so the formatted scale methods never apply
        /// page ratios for them.
        /// </summary>
        public ScaleTypeEnum ScaleType
        {
            get {
                switch (m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return ScaleTypeEnum.Absolute;
                    default:
                        return m_eScaleType;
                }
            }
            set { this.m_eScaleType = value; }
        }

        /// <summary>
        /// Offsets in points for internal use; Target and OverlayBase report zero so they stay
        /// exactly centred.
        /// </summary>
        private float OffsetX
        {
            get {
                switch (this.m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return 0;
                    default:
                        return this.m_fOffsetX;
                }
            }
        }

        private float OffsetY
        {
            get {
                switch (this.m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return 0;
                    default:
                        return this.m_fOffsetY;
                }
            }
        }

        /// <summary>
        /// Returns the x position of the placed page's left edge in points. Right puts the scaled
        /// page's right edge against the base width before adding the offset: base 612, page 306 at
        /// scale 1 gives 306 plus the offset. Left and any other value give just the offset.
        /// </summary>
        public float GetOffsetX(float pBasePageWidth, float pPageWidth)
        {
            switch (this.OffsetHorizontalStart)
            {
                case OffsetHorizontalStartEnum.Center:
                    // Centering uses the Scale property, which is 1.0 for Target and OverlayBase.
                    // Example: base 612, page 612 at scale 0.5 gives (612 - 306) / 2 = 153 plus
                    // the offset.
                    return (pBasePageWidth - pPageWidth * this.Scale) / 2 + OffsetX;
                case OffsetHorizontalStartEnum.Right:
                    return pBasePageWidth - pPageWidth * this.Scale + OffsetX;
                default:
                    return OffsetX;
            }
        }

        /// <summary>
        /// Converts the stored point offset to the current unit, using 72 points per inch and 12
        /// per pica, so 144 points reads as 2 inches or 12 picas. Percent is relative to the given
        /// width: 153 of 612 reads as 25. A zero width gives an infinite or NaN Percent result
        /// rather than an exception, because the math is float.
        /// </summary>
        public float OffsetXFormatted(float pPageWidth)
        {
            switch (this.OffsetUnits)
            {
                case OffsetUnitsEnum.Centimeters:
                    return this.OffsetX / 28.3464567f;
                case OffsetUnitsEnum.Millimeters:
                    return this.OffsetX / 2.83464567f;
                case OffsetUnitsEnum.Inches:
                    return this.OffsetX / 72;
                case OffsetUnitsEnum.Picas:
                    return this.OffsetX / 12;
                case OffsetUnitsEnum.Percent:
                    return this.OffsetX / pPageWidth * 100;
                case OffsetUnitsEnum.Points:
                default:
                    return this.OffsetX;
            }
        }

        /// <summary>
        /// Inverse of OffsetXFormatted: the entered value is multiplied back to points, so 2 inches
        /// stores 144 and 25 percent of 612 stores 153. The field is written for any role, though
        /// Target and OverlayBase still read zero.
        /// </summary>
        public void SetOffsetXFormatted(float pPageWidth, float pValue)
        {
            switch (OffsetUnits)
            {
                case OffsetUnitsEnum.Centimeters:
                    this.m_fOffsetX = pValue * 28.3464567f;
                    break;
                case OffsetUnitsEnum.Millimeters:
                    this.m_fOffsetX = pValue * 2.83464567f;
                    break;
                case OffsetUnitsEnum.Inches:
                    this.m_fOffsetX = pValue * 72;
                    break;
                case OffsetUnitsEnum.Picas:
                    this.m_fOffsetX = pValue * 12;
                    break;
                case OffsetUnitsEnum.Percent:
                    this.m_fOffsetX = pValue * pPageWidth / 100;
                    break;
                case OffsetUnitsEnum.Points:
                default:
                    this.m_fOffsetX = pValue;
                    break;
            }
        }

        /// <summary>
        /// Returns the y position of the placed page's bottom edge. Top puts the scaled page's top
        /// against the base height: base 792, page 396 at scale 1 gives 396 plus the offset, so the
        /// y axis runs upward. Center halves that gap, giving 198 here, and Bottom or any other
        /// value gives just the offset.
        /// </summary>
        public float GetOffsetY(float pBasePageHeight, float pPageHeight)
        {
            switch (this.OffsetVerticalStart)
            {
                case OffsetVerticalStartEnum.Top:
                    return pBasePageHeight - pPageHeight * this.Scale + OffsetY;
                case OffsetVerticalStartEnum.Center:
                    return (pBasePageHeight - pPageHeight * this.Scale) / 2 + OffsetY;
                default:
                    return OffsetY;
            }
        }

        /// <summary>
        /// Same conversion as OffsetXFormatted for the vertical offset; Percent is relative to
        /// whatever size is passed in.
        /// </summary>
        public float OffsetYFormatted(float pPageWidth)
        {
            switch (this.OffsetUnits)
            {
                case OffsetUnitsEnum.Centimeters:
                    return this.OffsetY / 28.3464567f;
                case OffsetUnitsEnum.Millimeters:
                    return this.OffsetY / 2.83464567f;
                case OffsetUnitsEnum.Inches:
                    return this.OffsetY / 72;
                case OffsetUnitsEnum.Picas:
                    return this.OffsetY / 12;
                case OffsetUnitsEnum.Percent:
                    return this.OffsetY / pPageWidth * 100;
                case OffsetUnitsEnum.Points:
                default:
                    return this.OffsetY;
            }
        }

        /// <summary>
        /// Same conversion as SetOffsetXFormatted for the vertical offset; ResetLayerItem passes
        /// the base page height, or 792, for Percent.
        /// </summary>
        public void SetOffsetYFormatted(float pPageWidth, float pValue)
        {
            switch (OffsetUnits)
            {
                case OffsetUnitsEnum.Centimeters:
                    this.m_fOffsetY = pValue * 28.3464567f;
                    break;
                case OffsetUnitsEnum.Millimeters:
                    this.m_fOffsetY = pValue * 2.83464567f;
                    break;
                case OffsetUnitsEnum.Inches:
                    this.m_fOffsetY = pValue * 72;
                    break;
                case OffsetUnitsEnum.Picas:
                    this.m_fOffsetY = pValue * 12;
                    break;
                case OffsetUnitsEnum.Percent:
                    this.m_fOffsetY = pValue * pPageWidth / 100;
                    break;
                case OffsetUnitsEnum.Points:
                default:
                    this.m_fOffsetY = pValue;
                    break;
            }
        }

        /// <summary>
        /// Target and OverlayBase always report Inches, so their formatted offsets are read in
        /// inches, and those offsets are zero anyway.
        /// </summary>
        public OffsetUnitsEnum OffsetUnits
        {
            get {
                switch (m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return OffsetUnitsEnum.Inches;
                    default:
                        return this.m_eOffsetUnits;
                }
            }
            set { this.m_eOffsetUnits = value; }
        }

        /// <summary>
        /// Target and OverlayBase are always centred vertically, matching their zero offsets.
        /// </summary>
        public OffsetVerticalStartEnum OffsetVerticalStart
        {
            get {
                switch (this.m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return OffsetVerticalStartEnum.Center;
                    default:
                        return this.m_eOffsetVerticalStart;
                }
            }
            set { this.m_eOffsetVerticalStart = value; }
        }

        /// <summary>
        /// Target and OverlayBase are always centred horizontally, so at scale 1 with zero offsets
        /// they sit in the middle of the base page.
        /// </summary>
        public OffsetHorizontalStartEnum OffsetHorizontalStart
        {
            get {
                switch (this.m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return OffsetHorizontalStartEnum.Center;
                    default:
                        return this.m_eOffsetHorizontalStart;
                }
            }
            set { this.m_eOffsetHorizontalStart = value; }
        }

        public BBPointF[] Region
        {
            get { return this.m_oRegion; }
            set { this.m_oRegion = value; }
        }

        public BBPointF[] AlignPoints
        {
            get { return this.m_oAlignPoints; }
            set { this.m_oAlignPoints = value; }
        }

        /// <summary>
        /// Write-only; HasAutoAlignMatrices and AutoAlignMatrix read the list. Setting null sends
        /// BuildTransform back to align points or offsets.
        /// </summary>
        public List<BBMatrix> AutoAlignMatrices
        {
            set { this._autoAlignMatrices = value; }
        }

        /// <summary>
        /// Indexes the list by source page index. An index past the end throws from the list, and a
        /// null list throws too, so HasAutoAlignMatrices is checked first.
        /// </summary>
        public BBMatrix AutoAlignMatrix(int pageIndex)
        {
            return this._autoAlignMatrices[pageIndex];
        }

        /// <summary>
        /// Checks only for null, so an empty list still counts and BuildTransform would then index
        /// into it.
        /// </summary>
        public bool HasAutoAlignMatrices
        {
            get {
                return this._autoAlignMatrices != null;
            }
        }

        /// <summary>
        /// Returns the align points, or null when none are set. Without pRemoveOffset the stored
        /// array itself is returned. With it, a new three-point array is built in which each point
        /// is shifted by the page's PageOffset, with signs chosen by the page rotation: at 0 both
        /// parts are subtracted, at 180 both are added, and at 90 and 270 one of each. The stored
        /// array must hold at least three points.
        /// </summary>
        public BBPointF[] GetAlignPointsOffset(Page pPage, bool pRemoveOffset)
        {
            if (this.m_oAlignPoints != null)
            {
                if (pRemoveOffset)
                {
                    BBPointF[] res = new BBPointF[3];
                    for (int i = 0; i < 3; i++)
                    {
                        switch (pPage.Rotate)
                        {
                            case 0:
                                res[i] = new BBPointF(this.m_oAlignPoints[i].X - pPage.PageOffset.X, this.m_oAlignPoints[i].Y - pPage.PageOffset.Y);
                                break;
                            case 90:
                                res[i] = new BBPointF(this.m_oAlignPoints[i].X - pPage.PageOffset.X, this.m_oAlignPoints[i].Y + pPage.PageOffset.Y);
                                break;
                            case 180:
                                res[i] = new BBPointF(this.m_oAlignPoints[i].X + pPage.PageOffset.X, this.m_oAlignPoints[i].Y + pPage.PageOffset.Y);
                                break;
                            case 270:
                                res[i] = new BBPointF(this.m_oAlignPoints[i].X + pPage.PageOffset.X, this.m_oAlignPoints[i].Y - pPage.PageOffset.Y);
                                break;
                        }
                    }
                    return res;
                }
                return this.m_oAlignPoints;
            }
            return null;
        }

        /// <summary>
        /// Sets the role from the dialog mode. In overlay mode the item at Index 0 becomes
        /// OverlayBase, which fixes its placement, and every other item becomes OverlayNormal. A
        /// Target item passed here loses its Target role. Settings are not reset here; the stored
        /// values simply start to show through or are masked by the new role's getters.
        /// </summary>
        public void UpdateDLIType(bool pIsAddLayer)
        {
            if (pIsAddLayer)
            {
                this.m_eDLIType = DLIType.AddLayer;
            }
            else
            {
                if (this.Index == 0)
                {
                    this.m_eDLIType = DLIType.OverlayBase;
                }
                else
                {
                    this.m_eDLIType = DLIType.OverlayNormal;
                }
            }
        }

        /// <summary>
        /// Limits the range to one page, given zero-based and stored one-based, so index 4 becomes
        /// "5". RefreshDisplay follows so the list shows the new range.
        /// </summary>
        public void ForceRangeToSinglePage(int pPageIndex)
        {
            this.SelectedFlags = PageRangeFlags.RandomPages;
            base.UpdateSelection((pPageIndex + 1).ToString(), false);
            this.RefreshDisplay();
        }

        /// <summary>
        /// Creates a transform from DocumentLayerItem that converts it from source to base Doc item
        /// </summary>
        public BBMatrix BuildTransform(Layers.ILayerPageRangeDocItem pBaseDLI, Document pSourceDocument, int pBasePageIndex, int pPageIndex, bool pAddToActivePage, bool pPreview)
        {
            // Auto-align matrices take priority over everything else and are looked up by source
            // page index, not base page index.
            if (HasAutoAlignMatrices)
            {
                return AutoAlignMatrix(pPageIndex);
            }
            // Align-point path, used only when both the base item and this item have align points.
            // Each matrix is built from the unit rectangle and three points; the source one is
            // inverted and combined with the target, so the source's align points are carried onto
            // the base's. Page offsets are removed from the points only for overlay roles.
            if (pBaseDLI.AlignPoints != null && this.AlignPoints != null)
            {
                var basePage = pBaseDLI.Document.DocCatalog.Pages[pBasePageIndex];
                var sourcePage = pSourceDocument.DocCatalog.Pages[pPageIndex];
                bool isOverlay = m_eDLIType == DLIType.OverlayBase || m_eDLIType == DLIType.OverlayNormal;
                BBRectangleF unitRect = new BBRectangleF(0, 0, 1, 1);
                BBMatrix target = new BBMatrix(unitRect, pBaseDLI.GetAlignPointsOffset(basePage, isOverlay));
                BBMatrix source = new BBMatrix(unitRect, this.GetAlignPointsOffset(sourcePage, isOverlay));
                source.Invert();
                target.MultiplyPrepend(source);
                target = GraphicUtil.MatrixZeroTrunc(target);
                // After alignment, AddLayer items are shifted by the source page offset with signs
                // that depend on the source rotation; at 90 and 270 one axis also moves by one
                // more unit.
                switch (this.m_eDLIType)
                {
                    case DLIType.AddLayer:
                        {
                            switch (sourcePage.Rotate)
                            {
                                case 0:
                                    target.Translate(sourcePage.PageOffset.X, sourcePage.PageOffset.Y);
                                    break;
                                case 90:
                                    target.Translate(sourcePage.PageOffset.X, -sourcePage.PageOffset.Y - 1f);
                                    break;
                                case 180:
                                    target.Translate(-sourcePage.PageOffset.X, -sourcePage.PageOffset.Y);
                                    break;
                                case 270:
                                    target.Translate(-sourcePage.PageOffset.X - 1f, sourcePage.PageOffset.Y);
                                    break;
                            }
                            break;
                        }
                    // OverlayNormal items get a fixed unit shift chosen by the pair of base and
                    // source rotations; pairs not listed, such as equal rotations, get none.
                    // OverlayBase and the other roles get no extra shift.
                    case DLIType.OverlayNormal:
                        {
                            switch (basePage.Rotate)
                            {
                                case 0:
                                    switch (sourcePage.Rotate)
                                    {
                                        case 90:
                                            target.Translate(0, -1);
                                            break;
                                        case 270:
                                            target.Translate(-1, 0);
                                            break;
                                    }
                                    break;
                                case 90:
                                    switch (sourcePage.Rotate)
                                    {
                                        case 0:
                                            target.Translate(0, 1);
                                            break;
                                        case 180:
                                            target.Translate(0, 1);
                                            break;
                                        case 270:
                                            target.Translate(-1, 1);
                                            break;
                                    }
                                    break;
                                case 180:
                                    switch (sourcePage.Rotate)
                                    {
                                        case 90:
                                            target.Translate(0, -1);
                                            break;
                                        case 270:
                                            target.Translate(-1, 0);
                                            break;
                                    }
                                    break;
                                case 270:
                                    switch (sourcePage.Rotate)
                                    {
                                        case 0:
                                            target.Translate(1, 0);
                                            break;
                                        case 90:
                                            target.Translate(1, -1);
                                            break;
                                        case 180:
                                            target.Translate(1, 0);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        }
                }
                return target;
            }
            // Offset path: places the source page on the base page using the stored offsets, scale
            // and rotation.
            Page basePage2 = pBaseDLI.Document.DocCatalog.Pages[pBasePageIndex];
            Page sourcePage2 = pSourceDocument.DocCatalog.Pages[pPageIndex];
            float translationX = 0f;
            float translationY = 0f;
            float scale = this.Scale;
            // The UserUnit ratio is applied when the base item is the target and the two pages'
            // UserUnits differ. Example: source UserUnit 2 on base UserUnit 4 halves the scale.
            if (basePage2.UserUnit != sourcePage2.UserUnit && pBaseDLI.IsTarget)
            {
                scale *= sourcePage2.UserUnit / basePage2.UserUnit;
            }
            float rotation = this.Rotation;
            BBMatrix matrix = BBMatrix.Identity;
            // When adding to the active page, the base rotation is normalised to 0..359, so -90
            // becomes 270. For 90 and 270 the base width and height are swapped when computing the
            // offsets, and the base page offsets are swapped too, before the page is rotated about
            // its own centre by the base rotation.
            if (pAddToActivePage)
            {
                int rotate = ((basePage2.Rotate + 360) % 360);
                if (rotate == 90 || rotate == 270)
                {
                    translationX = GetOffsetX(basePage2.Height, sourcePage2.Width) + basePage2.PageOffset.Y;
                    translationY = GetOffsetY(basePage2.Width, sourcePage2.Height) + basePage2.PageOffset.X;
                }
                else
                {
                    translationX = GetOffsetX(basePage2.Width, sourcePage2.Width) + basePage2.PageOffset.X;
                    translationY = GetOffsetY(basePage2.Height, sourcePage2.Height) + basePage2.PageOffset.Y;
                }
                matrix.Translate(translationX, translationY);
                matrix.RotateAt(rotate, new BBPointF((float)sourcePage2.Width / 2f, (float)sourcePage2.Height / 2f));
            }
            else
            {
                // Otherwise only the offsets are applied, with no base page offset and no turn to
                // match the base page.
                translationX = GetOffsetX(basePage2.Width, sourcePage2.Width);
                translationY = GetOffsetY(basePage2.Height, sourcePage2.Height);
                matrix.Translate(translationX, translationY);
            }
            // Scale follows translation, so the offsets computed by GetOffsetX/GetOffsetY, which
            // already use the scale, place the scaled page.
            matrix.Scale(scale, scale);
            // The item's own rotation turns about the centre of the source page, including its
            // page offset; a rotation of zero skips this step.
            if (rotation != 0f)
            {
                matrix.RotateAt(rotation, new BBPointF((float)sourcePage2.PageOffset.X + (float)sourcePage2.Width / 2f, (float)sourcePage2.PageOffset.Y + (float)sourcePage2.Height / 2f));
            }
            return matrix;
        }
    }
}
