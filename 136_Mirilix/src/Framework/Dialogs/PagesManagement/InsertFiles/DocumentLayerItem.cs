/*
 * Holds one source or target entry of a page-insertion dialog as a list item, together with the
 * layer, blending and placement settings used when its pages are layered or overlaid onto another
 * document. The constructor and ResetLayerItem fill the settings from the item's role (DLIType)
 * and the user preferences, and Apply or Clone copy them between items. Several getters pin
 * rotation, scale, offsets and blend mode for Target and OverlayBase items, whatever value was
 * stored. ComputeAffineTransform then turns the settings into a page-to-page matrix. It uses auto
 * alignment matrices first, then alignment points, and otherwise offset, scale and rotation.
 */
using System;
using Mirilix.Core.Utilities.GraphicsUtil;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Graphics;

namespace Mirilix.Framework.Dialogs.PagesManagement.InsertFiles
{
    public class DocumentLayerItem : PageRangeDocItem
    {
        /// <summary>
        /// Chooses how the item's content maps to layers. ResetLayerItem picks the value from the
        /// role and from a preference that takes 0 or 1.
        /// </summary>
        public enum LayerTypeEnum : byte
        {
            CreateNewLayer,
            UseExistingLayer,
            MergeDocumentLayers
        }

        /// <summary>
        /// ResetLayerItem casts preference integers straight to this enum, so each member's
        /// position is its stored value and reordering members changes how saved preferences read.
        /// </summary>
        public enum OffsetUnitsEnum : byte
        {
            Inches,
            Centimeters,
            Millimeters,
            Picas,
            Percent,
            Points,
            // new unit must be added about here
        }

        /// <summary>
        /// Anchor edge for the vertical offset. GetOffsetY measures Bottom from the base page's
        /// lower edge and Top from its upper edge less the scaled page height.
        /// </summary>
        public enum OffsetVeritcalStartEnum : byte
        {
            Top,
            Center,
            Bottom
        }

        /// <summary>
        /// Anchor edge for the horizontal offset. Also cast from a preference integer, so member
        /// order matters.
        /// </summary>
        public enum OffsetHorizontalStartEnum : byte
        {
            Left,
            Center,
            Right
        }

        /// <summary>
        /// Absolute uses the stored scale as is. RelativeToTarget makes ScaleFormated and
        /// SetScaleFormated convert through page size ratios against the active page.
        /// </summary>
        public enum ScaleTypeEnum : byte
        {
            Absolute,
            RelativeToTarget
        }

        /// <summary>
        /// Role of the item. Target and OverlayBase items get fixed geometry from the property
        /// getters, AddLayer items read the LayerAddPages preferences and the overlay roles read
        /// the OverlayPages preferences.
        /// </summary>
        public enum DLIType
        {
            Target,
            AddLayer,
            OverlayBase,
            OverlayNormal
        }

        #region Variables

        /// <summary>
        /// Current layer name, reset from m_sOriginalLayerName by every ResetLayerItem call.
        /// </summary>
        private string m_sLayerName;
        /// <summary>
        /// Name given at construction. It is kept so that a reset can restore it after the user
        /// edits LayerName.
        /// </summary>
        private string m_sOriginalLayerName;
        private LayerTypeEnum m_eLayerType;
        private BBColor m_clrLayerColor;
        /// <summary>
        /// Color given at construction. It is copied back into m_clrLayerColor only when a reset
        /// also resets appearance.
        /// </summary>
        private BBColor m_clrOriginalLayerColor;
        private BlendModeEnum m_eBlendMode;
        private float m_fOpacity;
        private BBColor m_clrBackground;
        private float m_fRotation;
        private float m_fScale;
        private ScaleTypeEnum m_eScaleType;
        /// <summary>
        /// Raw horizontal offset in points. It is read through m_fExOffsetX so that Target and
        /// OverlayBase items see zero.
        /// </summary>
        private float m_fOffsetX;
        private float m_fOffsetY;
        private OffsetUnitsEnum m_eOffsetUnits;
        private OffsetVeritcalStartEnum m_eOffsetVeritcalStart;
        private OffsetHorizontalStartEnum m_eOffsetHorizontalStart;

        /// <summary>
        /// Read as exactly three points by GetAlignPointsOffset and ComputeAffineTransform, so a
        /// non-null array needs at least three entries.
        /// </summary>
        private BBPointF[] m_aryAlignPoints; // Align Points
        private BBPointF[] m_aryRegion; // Clip Region
        private DLIType m_eDLIType;
        /// <summary>
        /// Only affects AddLayer items, where preference value 0 then selects MergeDocumentLayers
        /// instead of CreateNewLayer.
        /// </summary>
        private bool m_bForceImport;
        private List<BBMatrix> m_lstAutoAlignMatrices; // one per entry of Pages, set by auto alignment

        #endregion


        #region Constructors

        /// <summary>
        /// pBasePage only supplies the width and height for percent offsets during the first reset,
        /// and a null page falls back to 612 by 792.
        /// </summary>
        public DocumentLayerItem( Page pBasePage, Document pDoc,
            List<int> pPages, int pActivePage, string pLayerName, BBColor pLayerColor,
            // for preferences only
            bool pForceImportLayers, DLIType pDLIType) : base(pDoc, pPages, pActivePage)
        {
            // Role, original name, color and force flag are stored before ResetLayerItem runs,
            // because the reset branches on m_eDLIType and m_bForceImport and copies the originals
            // into the current name and color.
            m_sOriginalLayerName = pLayerName;
            m_clrOriginalLayerColor = pLayerColor;
            m_eDLIType = pDLIType;
            m_bForceImport = pForceImportLayers;

            // we need to force this page range to be for a single page
            this.SelectedPages = new List<int>() { pActivePage };
            this.PageRangeType = PageRangeEnum.Custom;

            this.ResetLayerItem(pBasePage, true);

            // The list columns are filled only after the layer name has been set by the reset.
            this.RefreshDisplay();
        }

        /// <summary>
        /// The base copy constructor runs first, then Apply copies this class's fields.
        /// </summary>
        private DocumentLayerItem(DocumentLayerItem pOther) : base(pOther)
        {
            this.Apply(pOther);
        }

        public override object Clone()
        {
            return new DocumentLayerItem(this);
        }

        /// <summary>
        /// Copies every setting of pOther into this item. Region, AlignPoints and AutoAlignMatrices
        /// are reference types, so both items share the same arrays and list after the call, and
        /// changing their elements shows through both items.
        /// </summary>
        public void Apply( DocumentLayerItem pOther)
        {
            m_sLayerName = pOther.m_sLayerName;
            m_sOriginalLayerName = pOther.m_sOriginalLayerName;
            m_bForceImport = pOther.m_bForceImport;
            m_eLayerType = pOther.m_eLayerType;
            m_eDLIType = pOther.m_eDLIType;
            m_clrLayerColor = pOther.m_clrLayerColor;
            m_clrOriginalLayerColor = pOther.m_clrOriginalLayerColor;
            m_eBlendMode = pOther.m_eBlendMode;
            m_fOpacity = pOther.m_fOpacity;
            m_clrBackground = pOther.m_clrBackground;
            m_fRotation = pOther.m_fRotation;
            m_fScale = pOther.m_fScale;
            m_eScaleType = pOther.m_eScaleType;
            m_fOffsetX = pOther.m_fOffsetX;
            m_fOffsetY = pOther.m_fOffsetY;
            m_eOffsetUnits = pOther.m_eOffsetUnits;
            m_eOffsetVeritcalStart = pOther.m_eOffsetVeritcalStart;
            m_eOffsetHorizontalStart = pOther.m_eOffsetHorizontalStart;
            m_aryRegion = pOther.m_aryRegion;
            m_aryAlignPoints = pOther.m_aryAlignPoints;
            m_lstAutoAlignMatrices = pOther.m_lstAutoAlignMatrices;

            // The base part is copied last, after all of this class's fields.
            base.Apply(pOther);
        }

        /// <summary>
        /// Restores the settings to the defaults for the current role. pResetAppearance also resets
        /// opacity, background, blend mode and layer color, while geometry, layer type and name are
        /// always reset. Region and align points are cleared, but AutoAlignMatrices is left as it
        /// was.
        /// </summary>
        public void ResetLayerItem(Page pBasePage, bool pResetAppearance)
        {
            switch (m_eDLIType)
            {
                // A target keeps its own layers and gets neutral geometry. Its offset anchors and
                // units match what the getters report for targets anyway.
                case DLIType.Target:
                    m_eLayerType = LayerTypeEnum.MergeDocumentLayers;
                    if (pResetAppearance)
                    {
                        m_fOpacity = 1f;
                        m_clrBackground = BBColor.Transparent;
                    }

                    m_fRotation = 0;
                    m_fScale = 1f;
                    m_eScaleType = ScaleTypeEnum.RelativeToTarget;

                    m_fOffsetX = 0f;
                    m_fOffsetY = 0f;
                    m_eOffsetUnits = OffsetUnitsEnum.Inches;
                    m_eOffsetVeritcalStart = OffsetVeritcalStartEnum.Center;
                    m_eOffsetHorizontalStart = OffsetHorizontalStartEnum.Center;

                    // If the active page is past the end of the document, the item falls back to
                    // page 0. For example, with 3 pages and active page 3 the item falls back to
                    // page 0, and the page lists are rebuilt through the fields as a one-page
                    // range.
                    if (m_oDoc != null && m_oDoc.DocCatalog.Pages.Count <= m_iActivePage)
                    {
                        m_iActivePage = 0;
                        // we need to force this page range to be for a single page
                        m_iCurrentPageIndex = 0;
                        m_oPages = new List<int>();
                        m_oPages.Add(m_iActivePage);
                        m_oSelectedPages = new List<int>();
                        m_oSelectedPages.Add(m_iActivePage);
                    }
                    this.PageRangeType = PageRangeEnum.Custom;        
                    break;

                case DLIType.AddLayer:
                    // Preference 0 creates a new layer unless layer import is forced, and 1
                    // merges. Any other value leaves the previous layer type in place.
                    switch (APreferences.Keg.LayerAddPagesLayerNameType) // backward compat. 
                    {
                        case 0:
                            m_eLayerType = m_bForceImport ? LayerTypeEnum.MergeDocumentLayers : LayerTypeEnum.CreateNewLayer;
                            break;
                        case 1:
                            m_eLayerType = LayerTypeEnum.MergeDocumentLayers;
                            break;
                    }
                    // reset to create new if input document has no Ocgs
                    if (m_oDoc == null || m_oDoc.DocCatalog == null || m_oDoc.DocCatalog.OCProperties == null
                        || m_oDoc.DocCatalog.OCProperties.GetOCGroups().Count == 0)
                    {
                        if (!this.IsTarget && m_eLayerType == LayerTypeEnum.MergeDocumentLayers)
                        {
                            m_eLayerType = LayerTypeEnum.CreateNewLayer;
                        }
                    }

                    if (pResetAppearance)
                    {
                        m_eBlendMode = APreferences.Keg.LayerAddPagesBlendMode;
                        m_fOpacity = APreferences.Keg.LayerAddPagesDefaultOpacity;
                        m_clrBackground = BBColor.FromArgb(APreferences.Keg.LayerAddPagesBackgroundColor);
                    }

                    m_fRotation = APreferences.Keg.LayerAddPagesRotation;
                    // The preferred scale applies only when the scale-adjustment preference is on,
                    // and otherwise the scale is 1.
                    m_fScale = (APreferences.Keg.LayerAddPagesScaleAdjustment) ? APreferences.Keg.LayerAddPagesScale : 1f;
                    switch (APreferences.Keg.LayerAddPagesScaleRelative)
                    {
                        case 0:
                            m_eScaleType = ScaleTypeEnum.Absolute;
                            break;
                        case 1:
                            m_eScaleType = ScaleTypeEnum.RelativeToTarget;
                            break;
                    }

                    // Units must be assigned before the two offset setters run, because those
                    // setters convert the preference values according to OffsetUnits.
                    m_eOffsetUnits = (OffsetUnitsEnum)APreferences.Keg.LayerAddPagesOffsetUnits;
                    // A percent offset is taken from the base page width, or from 612 without a
                    // base page. For example, 10 percent of 612 stores 61.2 points.
                    this.SetOffsetXFormatted((pBasePage != null) ? pBasePage.Width : 612, APreferences.Keg.LayerAddPagesOffsetX);
                    this.SetOffsetYFormatted((pBasePage != null) ? pBasePage.Height : 792, APreferences.Keg.LayerAddPagesOffsetY);
                    m_eOffsetVeritcalStart = (OffsetVeritcalStartEnum)APreferences.Keg.LayerAddPagesOffsetYFrom;
                    m_eOffsetHorizontalStart = (OffsetHorizontalStartEnum)APreferences.Keg.LayerAddPagesOffsetXFrom;

                    // Range type values other than 0, 1 or 2 keep the range type already set.
                    switch (APreferences.Keg.LayerAddPagesPageRangeType)                   
                    {
                        case 0: PageRangeType = PageRangeEnum.AllPages; break;
                        case 1: PageRangeType = PageRangeEnum.CurrentPage; break;
                        case 2: PageRangeType = PageRangeEnum.Custom; break;
                    }

                    break;
                // OverlayNormal or OverlayBase
                case DLIType.OverlayBase:
                case DLIType.OverlayNormal:
                    // Same sequence as AddLayer but driven by the OverlayPages preferences, and
                    // there is no force-import case here: 0 always creates a new layer.
                    switch (APreferences.Keg.OverlayPagesLayerNameType) // backward compat. 
                    {
                        case 0:
                            m_eLayerType = LayerTypeEnum.CreateNewLayer;
                            break;
                        case 1:
                            m_eLayerType = LayerTypeEnum.MergeDocumentLayers;
                            break;
                    }
                    // reset to create new if input document has no Ocgs
                    if (m_oDoc == null || m_oDoc.DocCatalog == null || m_oDoc.DocCatalog.OCProperties == null
                        || m_oDoc.DocCatalog.OCProperties.GetOCGroups().Count == 0)
                    {
                        if (!this.IsTarget && m_eLayerType == LayerTypeEnum.MergeDocumentLayers)
                        {
                            m_eLayerType = LayerTypeEnum.CreateNewLayer;
                        }
                    }
                    if (pResetAppearance)
                    {
                        m_eBlendMode = APreferences.Keg.OverlayPagesBlendMode;
                        m_fOpacity = APreferences.Keg.OverlayPagesDefaultOpacity;
                        m_clrBackground = BBColor.FromArgb(APreferences.Keg.OverlayPagesBackgroundColor);
                    }
                    m_fRotation = APreferences.Keg.OverlayPagesRotation;
                    m_fScale = (APreferences.Keg.OverlayPagesScaleAdjustment) ? APreferences.Keg.OverlayPagesScale : 1f;
                    switch (APreferences.Keg.OverlayPagesScaleRelative)
                    {
                        case 0:
                            m_eScaleType = ScaleTypeEnum.Absolute;
                            break;
                        case 1:
                            m_eScaleType = ScaleTypeEnum.RelativeToTarget;
                            break;
                    }

                    m_eOffsetUnits = (OffsetUnitsEnum)APreferences.Keg.OverlayPagesOffsetUnits;
                    // For an OverlayBase item the OffsetUnits getter reports Inches, so the
                    // preferred offsets are converted as inches here whatever unit the preference
                    // stores. Its offsets still read as zero later.
                    this.SetOffsetXFormatted((pBasePage != null) ? pBasePage.Width : 612, APreferences.Keg.OverlayPagesOffsetX);
                    this.SetOffsetYFormatted((pBasePage != null) ? pBasePage.Height : 792, APreferences.Keg.OverlayPagesOffsetY);
                    m_eOffsetVeritcalStart = (OffsetVeritcalStartEnum)APreferences.Keg.OverlayPagesOffsetYFrom;
                    m_eOffsetHorizontalStart = (OffsetHorizontalStartEnum)APreferences.Keg.OverlayPagesOffsetXFrom;

                    switch (APreferences.Keg.OverlayPagesPageRangeType)
                    {
                        case 0: PageRangeType = PageRangeEnum.AllPages; break;
                        case 1: PageRangeType = PageRangeEnum.CurrentPage; break;
                        case 2: PageRangeType = PageRangeEnum.Custom; break;
                    }
                    break;                      
            }
            
            // The name is restored on every reset, but the color only when appearance is reset.
            m_sLayerName = m_sOriginalLayerName;

            if (pResetAppearance)
            {
                m_clrLayerColor = m_clrOriginalLayerColor;
            }

            // Region and alignment points belong to one specific page pairing, so every reset
            // drops them.
            m_aryRegion = null;
            m_aryAlignPoints = null;
        }


        /// <summary>
        /// Updates the text displayed on the item.
        /// </summary>
        public override void RefreshDisplay()
        {
            // Column 1 is blanked and the list is padded to four columns. The text in column 2
            // after the base refresh moves to column 3, and column 2 shows the layer name, or
            // empty when it is null.
            base.RefreshDisplay();
            this.SubItems[1].Text = string.Empty;
            while (this.SubItems.Count < 4) this.SubItems.Add("");
            this.SubItems[3].Text = this.SubItems[2].Text;
            this.SubItems[2].Text = (m_sLayerName != null) ? m_sLayerName : string.Empty;
        }

        #endregion

        #region Properties

        public bool IsTarget
        {
            get
            {
                return m_eDLIType == DLIType.Target;
            }
        }

        /// <summary>
        /// Returned by a method rather than a property, and changed only through UpdateDLIType or
        /// Apply.
        /// </summary>
        public DLIType GetDLIType()
        {
            return m_eDLIType;
        }

        public LayerTypeEnum LayerType
        {
            get { return m_eLayerType; }
            set { m_eLayerType = value; }
        }

        public string LayerName
        {
            get
            {
                return m_sLayerName;
            }
            set
            {
                m_sLayerName = value;
            }
        }

        public BBColor LayerColor
        {
            get
            {
                return m_clrLayerColor;
            }
            set
            {
                m_clrLayerColor = value;
            }
        }

        public BBColor BackgroundColor
        {
            get
            {
                return m_clrBackground;
            }
            set
            {
                m_clrBackground = value;
            }
        }

        public BlendModeEnum BlendMode
        {
            // An OverlayBase item always reports Normal blending, while the setter still stores
            // the value for other roles.
            get 
            {
                if (m_eDLIType == DLIType.OverlayBase)
                {
                    return BlendModeEnum.Normal;
                }
                return m_eBlendMode;
            }
            set
            {
                m_eBlendMode = value;
            }
        }

        public float Opacity
        {
            get
            {
                return m_fOpacity;
            }
            set
            {
                m_fOpacity = value;
            }
        }

        public float Rotation
        {
            get 
            {
                // Target and OverlayBase items always report no rotation. A stored value is kept
                // and shows again only if the role changes.
                if (m_eDLIType == DLIType.Target || m_eDLIType == DLIType.OverlayBase)
                {
                    return 0;
                }

                return m_fRotation;
            }
            set
            {
                m_fRotation = value;
            }
        }

        public float Scale
        {
            get 
            {
                // Target and OverlayBase items always report a scale of 1, but ScaleFormated reads
                // the stored field directly.
                if (m_eDLIType == DLIType.Target || m_eDLIType == DLIType.OverlayBase)
                {
                    return 1;
                }

                return m_fScale;
            }
            set
            {
                m_fScale = value;
            }
        }

        /// <summary>
        /// In RelativeToTarget mode the stored scale is divided by the smaller of the two size
        /// ratios between the given page and the document's active page. For example, for a 612 by
        /// 792 size against a 306 by 792 active page, the ratios are 2 and 1, so a stored 0.5 reads
        /// as 0.5 / 1 = 0.5.
        /// </summary>
        public float ScaleFormated(float pPageWidth, float pPageHeight)
        {
            switch (this.ScaleType)
            {
                case ScaleTypeEnum.RelativeToTarget:
                    // Needs m_oDoc and a valid m_iActivePage; ResetLayerItem brings the active
                    // page back into range only for Target items.
                    Page page = m_oDoc.DocCatalog.Pages[m_iActivePage];
                    float width = pPageWidth / page.Width;
                    float height = pPageHeight / page.Height;
                    if (width > height)
                    {
                        return m_fScale / height;
                    }
                    return m_fScale / width;
                default:
                // Absolute returns the stored value. Because ScaleType reports Absolute for Target
                // and OverlayBase, those items return the stored field here rather than the fixed
                // 1 from Scale.
                case ScaleTypeEnum.Absolute:
                    return m_fScale;
            }
        }

        /// <summary>
        /// Inverse of ScaleFormated. The value is multiplied by the smaller of the two size ratios,
        /// so a value set here reads back unchanged for the same page sizes.
        /// </summary>
        public void SetScaleFormated(float pPageWidth, float pPageHeight, float pValue)
        {
            // A zero or negative page size would make the ratios meaningless, so the value is
            // stored as an absolute scale instead.
            if (pPageHeight <= 0 || pPageWidth <= 0) // Sanity check
            {
                m_fScale = pValue;
                return;
            }

            switch (this.ScaleType)
            {
                case ScaleTypeEnum.RelativeToTarget:
                    Page page = m_oDoc.DocCatalog.Pages[m_iActivePage];
                    float width = pPageWidth / page.Width;
                    float height = pPageHeight / page.Height;
                    if (width > height)
                    {
                        m_fScale = pValue * height;
                        return;
                    }
                    m_fScale = pValue * width;
                    return;
                case ScaleTypeEnum.Absolute:
                    m_fScale = pValue;
                    return;
            }
        }

        public ScaleTypeEnum ScaleType
        {
            get 
            {
                if (m_eDLIType == DLIType.Target || m_eDLIType == DLIType.OverlayBase)
                {
                    return ScaleTypeEnum.Absolute;
                }

                return m_eScaleType;
            }
            set
            {
                m_eScaleType = value;
            }
        }


        /// <summary>
        /// Effective horizontal offset used by every reading member. It is zero for Target and
        /// OverlayBase, so their stored offsets never reach a transform.
        /// </summary>
        private float m_fExOffsetX
        {
            get
            {
                if (m_eDLIType == DLIType.Target || m_eDLIType == DLIType.OverlayBase)
                {
                    return 0;
                }
                return m_fOffsetX;
            }
        }

        private float m_fExOffsetY
        {
            get
            {
                if (m_eDLIType == DLIType.Target || m_eDLIType == DLIType.OverlayBase)
                {
                    return 0;
                }
                return m_fOffsetY;
            }
        }

        /// <summary>
        /// Horizontal offset in points; reads zero for Target and OverlayBase items.
        /// </summary>
        public float OffsetX
        {
            get { return m_fExOffsetX; }
            set { m_fOffsetX = value; }
        }

        /// <summary>
        /// Vertical offset in points; reads zero for Target and OverlayBase items.
        /// </summary>
        public float OffsetY
        {
            get { return m_fExOffsetY; }
            set { m_fOffsetY = value; }
        }

        /**
            0 : inches
            1 : centimeters 
            2 : millimeters
            3 : picas
            4 : percent
         */
        public float GetOffsetX(float pBasePageWidth, float pPageWidth)
        {
            switch (this.OffsetHorizontalStart)
            {
                default:
                case OffsetHorizontalStartEnum.Left:
                    return m_fExOffsetX;
                case OffsetHorizontalStartEnum.Center:
                    return ((pBasePageWidth - pPageWidth * Scale) / 2) + m_fExOffsetX;
                case OffsetHorizontalStartEnum.Right:
                    return (pBasePageWidth - pPageWidth * Scale) + m_fExOffsetX;
            }
        }

        /// <summary>
        /// Converts the effective offset from points into the display unit, at 72 points per inch
        /// and 12 per pica. Percent is relative to pPageWidth, so 61.2 points on a 612 page shows
        /// 10.
        /// </summary>
        public float OffsetXFormatted(float pPageWidth)
        {
            switch (this.OffsetUnits)
            {
                case OffsetUnitsEnum.Centimeters:
                    return m_fExOffsetX / 28.346457f;
                case OffsetUnitsEnum.Millimeters:
                    return m_fExOffsetX / 2.8346457f;
                case OffsetUnitsEnum.Inches:
                    return m_fExOffsetX / 72f;
                case OffsetUnitsEnum.Picas:
                    return m_fExOffsetX / 12f;
                case OffsetUnitsEnum.Percent:
                    return m_fExOffsetX / pPageWidth * 100f;
                default:
                case OffsetUnitsEnum.Points:
                    return m_fExOffsetX;
            }
        }

        /// <summary>
        /// Inverse of OffsetXFormatted. It writes the raw field even for roles whose effective
        /// offset reads zero.
        /// </summary>
        public void SetOffsetXFormatted(float pPageWidth, float pValue)
        {
            switch (this.OffsetUnits)
            {
                case OffsetUnitsEnum.Centimeters:
                    m_fOffsetX = pValue * 28.346457f;
                    break;
                case OffsetUnitsEnum.Millimeters:
                    m_fOffsetX = pValue * 2.8346457f;
                    break;
                case OffsetUnitsEnum.Inches:
                    m_fOffsetX = pValue * 72f;
                    break;
                case OffsetUnitsEnum.Picas:
                    m_fOffsetX = pValue * 12f;
                    break;
                case OffsetUnitsEnum.Percent:
                    m_fOffsetX = pValue * pPageWidth / 100f;
                    break;
                default:
                case OffsetUnitsEnum.Points:
                    m_fOffsetX = pValue;
                    break;
            }
        }

        /// <summary>
        /// Vertical counterpart of GetOffsetX, measured upward from the bottom edge. Bottom returns
        /// the bare offset, Center centers the scaled height and Top places the scaled page against
        /// the upper edge. Values outside the enum use Bottom.
        /// </summary>
        public float GetOffsetY(float pBasePageHeight, float pPageHeight)
        {           
            switch (this.OffsetVerticalStart)
            {
                default:
                case OffsetVeritcalStartEnum.Bottom:
                    return m_fExOffsetY;
                case OffsetVeritcalStartEnum.Center:
                    return ((pBasePageHeight - pPageHeight * Scale) / 2) + m_fExOffsetY;
                case OffsetVeritcalStartEnum.Top:
                    return (pBasePageHeight - pPageHeight * Scale) + m_fExOffsetY;
            }
        }

        /// <summary>
        /// Same conversion as OffsetXFormatted for the vertical offset. Percent is taken of
        /// whatever dimension the caller passes, which ResetLayerItem passes as the page height.
        /// </summary>
        public float OffsetYFormatted(float pPageWidth)
        {
            switch (this.OffsetUnits)
            {
                case OffsetUnitsEnum.Centimeters:
                    return m_fExOffsetY / 28.346457f;
                case OffsetUnitsEnum.Millimeters:
                    return m_fExOffsetY / 2.8346457f;
                case OffsetUnitsEnum.Inches:
                    return m_fExOffsetY / 72f;
                case OffsetUnitsEnum.Picas:
                    return m_fExOffsetY / 12f;
                case OffsetUnitsEnum.Percent:
                    return m_fExOffsetY / pPageWidth * 100f;
                default:
                case OffsetUnitsEnum.Points:
                    return m_fExOffsetY;
            }
        }

        /// <summary>
        /// Inverse of OffsetYFormatted, writing the raw vertical field.
        /// </summary>
        public void SetOffsetYFormatted(float pPageWidth, float pValue)
        {
            switch (this.OffsetUnits)
            {
                case OffsetUnitsEnum.Centimeters:
                    m_fOffsetY = pValue * 28.346457f;
                    break;
                case OffsetUnitsEnum.Millimeters:
                    m_fOffsetY = pValue * 2.8346457f;
                    break;
                case OffsetUnitsEnum.Inches:
                    m_fOffsetY = pValue * 72f;
                    break;
                case OffsetUnitsEnum.Picas:
                    m_fOffsetY = pValue * 12f;
                    break;
                case OffsetUnitsEnum.Percent:
                    m_fOffsetY = pValue * pPageWidth / 100f;
                    break;
                default:
                case OffsetUnitsEnum.Points:
                    m_fOffsetY = pValue;
                    break;
            }
        }

        /// <summary>
        /// Target and OverlayBase items report Inches, so the formatted getters and setters convert
        /// in inches for them whatever unit is stored.
        /// </summary>
        public OffsetUnitsEnum OffsetUnits
        {
            get 
            {
                if (m_eDLIType == DLIType.Target || m_eDLIType == DLIType.OverlayBase)
                {
                    return OffsetUnitsEnum.Inches;
                }

                return m_eOffsetUnits;
            }
            set
            {
                m_eOffsetUnits = value;
            }
        }
        
        /// <summary>
        /// Target and OverlayBase items are always anchored at the center, matching the centered
        /// placement in GetOffsetX and GetOffsetY.
        /// </summary>
        public OffsetVeritcalStartEnum OffsetVerticalStart
        {
            get 
            {
                if (m_eDLIType == DLIType.Target || m_eDLIType == DLIType.OverlayBase)
                {
                    return OffsetVeritcalStartEnum.Center;
                }

                return m_eOffsetVeritcalStart;
            }
            set
            {
                m_eOffsetVeritcalStart = value;
            }
        }

        public OffsetHorizontalStartEnum OffsetHorizontalStart
        {
            get 
            {
                if (m_eDLIType == DLIType.Target || m_eDLIType == DLIType.OverlayBase)
                {
                    return OffsetHorizontalStartEnum.Center;
                }

                return m_eOffsetHorizontalStart;
            }
            set
            {
                m_eOffsetHorizontalStart = value;
            }
        }

        public BBPointF[] Region
        {
            get
            {
                return m_aryRegion;
            }
            set
            {
                m_aryRegion = value;
            }
        }

        public BBPointF[] AlignPoints
        {
            get
            {
                return m_aryAlignPoints;
            }
            set
            {
                m_aryAlignPoints = value;
            }
        }

        /// <summary>
        /// Matrices from auto alignment, one for each entry of Pages (indexed by position in Pages,
        /// not by page index); null when the item is not auto aligned.
        /// </summary>
        public List<BBMatrix> AutoAlignMatrices
        {
            get
            {
                return m_lstAutoAlignMatrices;
            }
            set
            {
                m_lstAutoAlignMatrices = value;
            }
        }

        /// <summary>
        /// Returns the three alignment points, optionally with the page offset taken out. The signs
        /// of the X and Y offsets depend on the page rotation, and both are subtracted at 0 degrees
        /// and added at 180. For any other rotation value the array element stays at its default.
        /// The result is null when no points are set.
        /// </summary>
        public BBPointF[] GetAlignPointsOffset( Page pPage, bool pRemoveOffset)
        {
            if (m_aryAlignPoints != null)
            {
                if (pRemoveOffset)
                {
                    BBPointF[] aligns = new BBPointF[3];
                    for (int i = 0; i < 3; i++)
                    {
                        switch (pPage.Rotate)
                        {
                            case 0:
                                aligns[i] = new BBPointF(m_aryAlignPoints[i].X - pPage.PageOffset.X, m_aryAlignPoints[i].Y - pPage.PageOffset.Y);
                                break;
                            case 90:
                                aligns[i] = new BBPointF(m_aryAlignPoints[i].X - pPage.PageOffset.X, m_aryAlignPoints[i].Y + pPage.PageOffset.Y);
                                break;
                            case 180:
                                aligns[i] = new BBPointF(m_aryAlignPoints[i].X + pPage.PageOffset.X, m_aryAlignPoints[i].Y + pPage.PageOffset.Y);
                                break;
                            case 270:
                                aligns[i] = new BBPointF(m_aryAlignPoints[i].X + pPage.PageOffset.X, m_aryAlignPoints[i].Y - pPage.PageOffset.Y);
                                break;
                        }
                    }

                    return aligns;
                }
                // Without offset removal the stored array itself is returned, not a copy.
                return m_aryAlignPoints;
            }

            return null;
        
        }

        internal System.Drawing.Drawing2D.Matrix GetAlignMatrix(float pPageWidth, float pPageHeight)
        {

            switch (this.OffsetHorizontalStart)
            {
                case OffsetHorizontalStartEnum.Left: break;
                case OffsetHorizontalStartEnum.Center: break;
                case OffsetHorizontalStartEnum.Right: break;
            }
            switch (this.OffsetVerticalStart)
            {
                case OffsetVeritcalStartEnum.Top:
                    break;
                case OffsetVeritcalStartEnum.Center:
                    break;
                case OffsetVeritcalStartEnum.Bottom:
                    break;
            }
            switch (this.ScaleType)
            {
                case ScaleTypeEnum.Absolute: break;
                case ScaleTypeEnum.RelativeToTarget: break;
            }

            return new System.Drawing.Drawing2D.Matrix();
        }
        #endregion

        /// <summary>
        /// Sets the role from the dialog mode. In overlay mode the item at Index 0 becomes the base
        /// and every other item becomes a normal overlay.
        /// </summary>
        public void UpdateDLIType(bool pIsAddLayer)
        {
            if (pIsAddLayer)
            {
                m_eDLIType = DLIType.AddLayer;
            }
            else if (this.Index == 0)
            {
                m_eDLIType = DLIType.OverlayBase;
            }
            else
            {
                m_eDLIType = DLIType.OverlayNormal;
            }
        }

        /// <summary>
        /// Narrows the item to one page by setting SelectedPages and a Custom range, then refreshes
        /// the columns.
        /// </summary>
        public void ForceRangeToSinglePage(int pPageIndex)
        {
            SelectedPages = new List<int>() { pPageIndex };
            PageRangeType = PageRangeEnum.Custom;

            this.RefreshDisplay();
        }

        /// <summary>
        /// Computes a BBMatrix used to align two pages on a specific document.
        /// </summary>
        /// <param name="pSource">The source item.</param>
        /// <param name="pDestinationDoc">The destination document.</param>
        /// <param name="pSourceIndex">The zero-based index of the source page.</param>
        /// <param name="pDestinationIndex">The zero-based index of the destination page.</param>
        /// <param name="pConsiderRotation">When true, the rotation of the source document will be considered when generating the transformation matrix.</param>
        /// <returns></returns>
        internal BBMatrix ComputeAffineTransform(DocumentLayerItem pSource, Document pDestinationDoc, int pSourceIndex, int pDestinationIndex, bool pConsiderRotation)
        {
            // Auto alignment matrices on both items take priority over alignment points and
            // settings: the source matrix is undone and this item's matrix applied.
            if (pSource.AutoAlignMatrices != null && this.AutoAlignMatrices != null)
            {
                Page oSourcePage = pSource.Document.DocCatalog.Pages[pSourceIndex];
                Page oDestPage = pDestinationDoc.DocCatalog.Pages[pDestinationIndex];

                // The matrices are indexed by position in the item's page list. A destination
                // document other than this item's own (a processed copy) is indexed by page index.
                int iSourcePos = pSource.Pages.IndexOf(oSourcePage.Index);
                // For example, an item whose Pages are 4, 7 and 9 uses position 1 for page 7 in
                // its own document, but uses 7 itself when the destination is a different
                // document.
                int iDestPos = this.Document == pDestinationDoc ? this.Pages.IndexOf(oDestPage.Index) : oDestPage.Index;
                if (iSourcePos >= 0 && iSourcePos < pSource.AutoAlignMatrices.Count && iDestPos >= 0 && iDestPos < this.AutoAlignMatrices.Count)
                {
                    // The source matrix is cloned before inversion so that the stored list entry
                    // is not changed.
                    BBMatrix oInvSource = pSource.AutoAlignMatrices[iSourcePos].Clone();
                    oInvSource.Invert();
                    BBMatrix oTransform = this.AutoAlignMatrices[iDestPos] * oInvSource;
                    if (pConsiderRotation)
                    {
                        // The rotated content is moved back into the positive quadrant by the
                        // destination page size.
                        int iRotation = (oSourcePage.Rotate + 360) % 360;
                        BBMatrix oRotation = BBMatrix.Rotation(iRotation);
                        switch (iRotation)
                        {
                            case 90:
                                oRotation.Translate(0, -oDestPage.Height);
                                break;
                            case 180:
                                oRotation.Translate(-oDestPage.Width, -oDestPage.Height);
                                break;
                            case 270:
                                oRotation.Translate(-oDestPage.Width, 0);
                                break;
                        }
                        oTransform *= oRotation;
                    }
                    return oTransform;
                }
            }

            // Second choice: both items have alignment points. Each set of points defines a matrix
            // from the unit square, and the source matrix is combined with the inverse of the
            // destination matrix to map source points onto destination points.
            if (pSource.AlignPoints != null && this.AlignPoints != null)
            {
                Page oSourcePage = pSource.Document.DocCatalog.Pages[pSourceIndex];
                Page oDestPage = pDestinationDoc.DocCatalog.Pages[pDestinationIndex];

                // Page offsets are stripped from the alignment points only for the two overlay
                // roles, while AddLayer keeps them in the points.
                bool bForOverlayPage = m_eDLIType == DLIType.OverlayBase || m_eDLIType == DLIType.OverlayNormal;

                BBRectangleF oBaseRect = new BBRectangleF(0, 0, 1, 1);
                BBMatrix oMatSrcOnBase = new BBMatrix(oBaseRect, pSource.GetAlignPointsOffset(
                    oSourcePage,
                    bForOverlayPage));

                BBMatrix oInvMatDestOnBase = new BBMatrix(oBaseRect, this.GetAlignPointsOffset(
                   oDestPage,
                   bForOverlayPage));
                oInvMatDestOnBase.Invert();

                oMatSrcOnBase.MultiplyPrepend(oInvMatDestOnBase);
                // The combined matrix passes through GraphicUtil.MatrixZeroTrunc before the
                // role-specific translations are added.
                oMatSrcOnBase = GraphicUtil.MatrixZeroTrunc(oMatSrcOnBase);
                // AddLayer adds the destination page offset with signs chosen by the destination
                // rotation, plus a unit shift at 90 and 270. OverlayNormal adds unit shifts chosen
                // by the source and destination rotation pair. Target and OverlayBase get no
                // further translation.
                switch (m_eDLIType)
                {
                    case DLIType.AddLayer:
                        switch (oDestPage.Rotate)
                        {
                            case 0:
                                oMatSrcOnBase.Translate(oDestPage.PageOffset.X, oDestPage.PageOffset.Y);
                                break;
                            case 90:
                                oMatSrcOnBase.Translate(oDestPage.PageOffset.X, -oDestPage.PageOffset.Y-1);
                                break;
                            case 180:
                                oMatSrcOnBase.Translate(-oDestPage.PageOffset.X, -oDestPage.PageOffset.Y);
                                break;
                            case 270:
                                oMatSrcOnBase.Translate(-oDestPage.PageOffset.X-1, oDestPage.PageOffset.Y);
                                break;
                        }
                        break;
                    case DLIType.OverlayNormal:
                        switch (oSourcePage.Rotate)
                        {
                            case 0:
                                switch (oDestPage.Rotate)
                                {
                                    case 90:
                                        oMatSrcOnBase.Translate(0, -1);
                                        break;
                                    case 270:
                                        oMatSrcOnBase.Translate(-1, 0);
                                        break;
                                }
                                break;
                            case 90:
                                switch (oDestPage.Rotate)
                                {
                                    case 0:
                                        oMatSrcOnBase.Translate(0, 1);
                                        break;
                                    case 180:
                                        oMatSrcOnBase.Translate(0, 1);
                                        break;
                                    case 270:
                                        oMatSrcOnBase.Translate(-1, 1);
                                        break;
                                }
                                break;
                            case 180:
                                switch (oDestPage.Rotate)
                                {
                                    case 90:
                                        oMatSrcOnBase.Translate(0, -1);
                                        break;
                                    case 270:
                                        oMatSrcOnBase.Translate(-1, 0);
                                        break;
                                }
                                break;
                            case 270:
                                switch (oDestPage.Rotate)
                                {
                                    case 0:
                                        oMatSrcOnBase.Translate(1, 0);
                                        break;
                                    case 90:
                                        oMatSrcOnBase.Translate(1, -1);
                                        break;
                                    case 180:
                                        oMatSrcOnBase.Translate(1, 0);
                                        break;
                                }
                                break;
                        }
                        
                        break;
                }            

                return oMatSrcOnBase;
            }
            else
            {

                // Last choice: build the transform from this item's offset, scale and rotation
                // settings. For Target and OverlayBase items these getters give zero offset
                // relative to a centered anchor, scale 1 and no rotation.
                Page pageSource = pSource.Document.DocCatalog.Pages[pSourceIndex];
                Page pageDestination = pDestinationDoc.DocCatalog.Pages[pDestinationIndex];
                float fOffsetX = 0;
                float fOffsetY = 0;
                float scale = Scale;

                // When the source is the target and the pages use different UserUnit values, the
                // scale is corrected by their ratio. For example, destination 2 and source 1
                // double the scale.
                if (pageSource.UserUnit != pageDestination.UserUnit && pSource.IsTarget)
                {
                    scale *= pageDestination.UserUnit / pageSource.UserUnit;
                }
                // This item's own rotation, applied after scaling.
                float rotation = Rotation;

                BBMatrix affineTransform = BBMatrix.Identity;
                if (pConsiderRotation)
                {
                    // Right-angle source rotations swap the source width and height used for
                    // anchoring and swap the page offset components. Any other normalized value is
                    // handled like 0 and 180.
                    int intRotation = (pageSource.Rotate + 360) % 360;                    
                    switch (intRotation)
                    {
                        default:
                        case 0:
                        case 180:
                            // The source page is passed as the base size and the destination as
                            // the placed size, and the source page offset is added.
                            fOffsetX = GetOffsetX(pageSource.Width, pageDestination.Width) + pageSource.PageOffset.X;
                            fOffsetY = GetOffsetY(pageSource.Height, pageDestination.Height) + pageSource.PageOffset.Y;                            
                            break;
                        case 90:
                        case 270:
                            fOffsetX = GetOffsetX(pageSource.Height, pageDestination.Width) + pageSource.PageOffset.Y;
                            fOffsetY = GetOffsetY(pageSource.Width, pageDestination.Height) + pageSource.PageOffset.X;                            
                            break;
                    }                    
                    
                    affineTransform.Translate(fOffsetX, fOffsetY);
                    // Turns by the source page rotation around the destination page center, after
                    // the translation.
                    affineTransform.RotateAt(intRotation, new BBPointF(pageDestination.Width / 2, pageDestination.Height / 2));
                }
                else
                {
                    // Without rotation handling, placement uses the plain source and destination
                    // sizes and no page offset is added.
                    fOffsetX = GetOffsetX(pageSource.Width, pageDestination.Width);
                    fOffsetY = GetOffsetY(pageSource.Height, pageDestination.Height);
                    affineTransform.Translate(fOffsetX, fOffsetY);
                }

                // Scaling is added after the translation and any page rotation, with equal factors
                // on both axes.
                affineTransform.Scale(scale, scale);

                if (rotation != 0)
                {
                    // The item's own rotation turns around the destination page center, shifted by
                    // the destination page offset, and is skipped when it is zero.
                    affineTransform.RotateAt(rotation, new BBPointF(pageDestination.PageOffset.X + pageDestination.Width / 2, pageDestination.PageOffset.Y + pageDestination.Height / 2));
                }               

                return affineTransform;
            }
        }
    }
}
