/*
 * Holds the editable settings for one document layer item in the layers dialog and turns them into
 * a page transform or a framework layer item. The settings cover naming, color, blending, scale,
 * offsets, align points and region. ResetLayerItem fills the fields from fixed values or from
 * preferences, chosen by the item's DLI type, and several getters replace the stored values with
 * fixed ones for Target and OverlayBase items. Most setters raise a change notification and ask
 * the parent view model to refresh its preview, and the handler wired in the constructor also
 * reruns the parent's integrity check on every change. BuildTransform tries auto alignment, then
 * manual alignment, then plain offset-and-scale placement, and returns identity if all of them
 * throw.
 */
using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using System;
using System.Collections.Generic;
using System.Linq;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using FrameworkLayerItem = Mirilix.Framework.Dialogs.PagesManagement.InsertFiles.DocumentLayerItem;

namespace Mirilix.Windows.Dialogs.Layers
{
    public class LayerModel : PageRangeDocItemWPF, ILayerPageRangeDocItem, ICloneable
    {
        /// <summary>
        /// Current layer name, which ResetLayerItem sets back to the default name.
        /// </summary>
        private string _layerName;
        /// <summary>
        /// Name given at construction and reused by each ResetLayerItem call.
        /// </summary>
        private string _defaultLayerName;
        private DocumentLayerItem.LayerTypeEnum _layerType;
        /// <summary>
        /// Current layer color, which ResetLayerItem sets back to the default color only when
        /// appearance is reset.
        /// </summary>
        private BBColor _layerColor;
        private BBColor _defaultLayerColor;
        private GraphicsUtil.BlendModeEnum _blendMode;
        /// <summary>
        /// Opacity as a float, set to 1 for Target items on an appearance reset and taken from
        /// preferences for the other types.
        /// </summary>
        private float _opacity;
        private BBColor _backgroundColor;
        private float _rotation;
        /// <summary>
        /// Stored scale factor. Its meaning depends on ScaleType, and ScaleFormated and
        /// SetScaleFormated convert it to and from the displayed value.
        /// </summary>
        private float _scale;
        private DocumentLayerItem.ScaleTypeEnum _scaleType; // 0 = absolute, 1 = relative to target
        /// <summary>
        /// Horizontal offset, always stored in points. The formatted getter and setter convert it
        /// from and to the selected OffsetUnits.
        /// </summary>
        private float _xOffset;
        /// <summary>
        /// Vertical offset, always stored in points, handled the same way as the horizontal one.
        /// </summary>
        private float _yOffset;
        private DocumentLayerItem.OffsetUnitsEnum _offsetUnits;
        private DocumentLayerItem.OffsetVerticalStartEnum _offsetVerticalStart;
        private DocumentLayerItem.OffsetHorizontalStartEnum _offsetHorizontalStart;
        /// <summary>
        /// Manual alignment points. GetAlignPointsOffset reads the first three entries, and
        /// ResetLayerItem clears the array.
        /// </summary>
        private BBPointF[] _alignPoints;
        /// <summary>
        /// Region polygon points. The region helpers need at least three points to build a
        /// rectangle or path.
        /// </summary>
        private BBPointF[] _region;
        /// <summary>
        /// One auto-align matrix per page, indexed by the page's position in this item's page list
        /// rather than by its document page index.
        /// </summary>
        private List<BBMatrix> _autoAlignMatrices;
        private DocumentLayerItem.DLIType _DLIType;
        /// <summary>
        /// When set and the AddLayer layer-name preference is 0, the item merges the source
        /// document's layers instead of creating a new layer.
        /// </summary>
        private bool _forceLayerImport;
        /// <summary>
        /// Result of the parent's duplicate-layer check, refreshed by RaiseIsValidNotification. It
        /// starts as true.
        /// </summary>
        private bool _isValid;

        public BBColor DefaultLayerColor
        {
            get
            {
                return this._defaultLayerColor;
            }
        }

        /// <summary>
        /// The order of these steps matters. Parent is assigned before ResetLayerItem because the
        /// AddLayer and overlay branches call SetXOffsetFormatted, which calls
        /// Parent.RefreshPreview. The PropertyChanged handler is wired before the reset, so the
        /// reset's notifications already run the parent's integrity check. SelectedFlags is set to
        /// ActivePage last, which replaces whatever page range the reset picked from preferences.
        /// </summary>
        public LayerModel(LayersAddViewModel pParentVM, Page pBasePage, Document pDoc, List<int> pPages, int pActivePage, string pLayerName, BBColor pLayerColor, bool pForceImportLayers, DocumentLayerItem.DLIType pDLIType)
           : base(pDoc, PageRangeFlags.ActivePage | PageRangeFlags.CurrentView | PageRangeFlags.Current | PageRangeFlags.All, pPages, pActivePage, false, true, false)
        {
            this.Parent = pParentVM;
            this._defaultLayerName = pLayerName;
            this._defaultLayerColor = pLayerColor;
            this._DLIType = pDLIType;
            this._forceLayerImport = pForceImportLayers;
            this._isValid = true;
            this.PositionExpanded = false;

            // The predicate always returns true, so the select-page command is never disabled.
            this.SelectPageCommand = new RelayCommand<object>(new Action<object>(this.SelectPageExec), new Predicate<object>((param) => { return true; }));
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LayerModel_PropertyChanged);

            this.ResetLayerItem(pBasePage, true);
            this.RefreshDisplay();
            SelectedFlags = PageRangeFlags.ActivePage;
        }

        /// <summary>
        /// Sets the page range to the page currently shown in the preview, so only that page is
        /// selected.
        /// </summary>
        private void SelectPageExec(object obj)
        {
            this.PageRange = this.PreviewPageNumber.ToString();
        }

        /// <summary>
        /// Runs for every property notification this item raises, including the null-name refresh.
        /// A single setter call can therefore trigger both the integrity check and a preview
        /// refresh, in addition to any refresh the setter does itself.
        /// </summary>
        private void LayerModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.Parent.CheckAddLayersIntegrity(null, false);
            this.Parent.RefreshPreview();
        }

        /// <summary>
        /// Copies every layer setting from another item field by field, then lets the base class
        /// copy its own state. The force-import flag, validity flag and auto-align matrices are not
        /// copied. The align-point and region arrays are assigned by reference, so both items share
        /// the same arrays. No change notifications are raised here.
        /// </summary>
        protected void Apply(LayerModel pOther)
        {
            this._layerName = pOther._layerName;
            this._defaultLayerName = pOther._defaultLayerName;
            this._layerType = pOther._layerType;
            this._DLIType = pOther._DLIType;
            this.PositionExpanded = pOther.PositionExpanded;
            this._layerColor = pOther._layerColor;
            this._defaultLayerColor = pOther._defaultLayerColor;
            this._blendMode = pOther._blendMode;
            this._opacity = pOther._opacity;
            this._backgroundColor = pOther._backgroundColor;
            this._rotation = pOther._rotation;
            this._scale = pOther._scale;
            this._scaleType = pOther._scaleType;
            this._xOffset = pOther._xOffset;
            this._yOffset = pOther._yOffset;
            this._offsetUnits = pOther._offsetUnits;
            this._offsetVerticalStart = pOther._offsetVerticalStart;
            this._offsetHorizontalStart = pOther._offsetHorizontalStart;
            this._region = pOther._region;
            this._alignPoints = pOther._alignPoints;

            base.Apply(pOther);
        }

        /// <summary>
        /// Sets type, placement and page-range defaults for the current DLI type. pResetAppearance
        /// controls whether opacity, background, blend mode and layer color are also reset. Target
        /// items get fixed values, while AddLayer and overlay items read preferences. For
        /// preference codes the switches do not list, the previous value is kept. In every case the
        /// name returns to the default and the align points and region are cleared.
        /// </summary>
        public void ResetLayerItem(Page pBasePage, bool pResetAppearance)
        {
            switch (this._DLIType)
            {
                case DocumentLayerItem.DLIType.Target:
                    this._layerType = DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers;
                    if (pResetAppearance)
                    {
                        this._opacity = 1;
                        this._backgroundColor = BBColor.Transparent;
                    }
                    this._rotation = 0;
                    this._scale = 1f;
                    this._scaleType = DocumentLayerItem.ScaleTypeEnum.RelativeToTarget;
                    this._xOffset = 0;
                    this._yOffset = 0;
                    this._offsetUnits = DocumentLayerItem.OffsetUnitsEnum.Inches;
                    this._offsetVerticalStart = DocumentLayerItem.OffsetVerticalStartEnum.Center;
                    this._offsetHorizontalStart = DocumentLayerItem.OffsetHorizontalStartEnum.Center;
                    // When the active page index is at or past the document's page count, the
                    // selection on DocItem is updated before the range switches to Current.
                    if (this.Document != null && this.Document.DocCatalog.Pages.Count <= this.ActivePageIndex)
                    {
                        this.DocItem.UpdateSelection(string.Empty, true);
                    }
                    this.SelectedFlags = PageRangeFlags.Current;
                    break;
                case DocumentLayerItem.DLIType.AddLayer:
                    // Preference value 0 creates a new layer unless the force-import flag is set,
                    // and 1 always merges the source layers.
                    switch (APreferences.Keg.LayerAddPagesLayerNameType)
                    {
                        case 0:
                            this._layerType = this._forceLayerImport ? DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers : DocumentLayerItem.LayerTypeEnum.CreateNewLayer;
                            break;
                        case 1:
                            this._layerType = DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers;
                            break;
                    }

                    // A source document with no optional content groups has no layers to merge.
                    // For any item that is not a Target, merge is therefore turned into creating a
                    // new layer.
                    if (this.Document == null || this.Document.DocCatalog == null || this.Document.DocCatalog.OCProperties == null || this.Document.DocCatalog.OCProperties.GetOCGroups().Count == 0)
                    {
                        if (!this.IsTarget && _layerType == DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers)
                        {
                            this._layerType = DocumentLayerItem.LayerTypeEnum.CreateNewLayer;
                        }
                    }

                    if (pResetAppearance)
                    {
                        this._blendMode = APreferences.Keg.LayerAddPagesBlendMode;
                        this._opacity = APreferences.Keg.LayerAddPagesDefaultOpacity;
                        this._backgroundColor = BBColor.FromArgb(APreferences.Keg.LayerAddPagesBackgroundColor);
                    }
                    this._rotation = APreferences.Keg.LayerAddPagesRotation;
                    // With scale adjustment turned off in preferences, the scale stays at 1 and
                    // the preferred scale value is ignored.
                    if (APreferences.Keg.LayerAddPagesScaleAdjustment)
                    {
                        this._scale = APreferences.Keg.LayerAddPagesScale;
                    }
                    else
                    {
                        this._scale = 1;
                    }
                    switch (APreferences.Keg.LayerAddPagesScaleRelative)
                    {
                        case 0:
                            this._scaleType = DocumentLayerItem.ScaleTypeEnum.Absolute;
                            break;
                        case 1:
                            this._scaleType = DocumentLayerItem.ScaleTypeEnum.RelativeToTarget;
                            break;
                    }
                    // The units are set before the two offset setters because those setters
                    // convert their preference values using OffsetUnits. With Percent units, an X
                    // value of 10 on a page 612 wide is stored as 61.2 points.
                    this._offsetUnits = (DocumentLayerItem.OffsetUnitsEnum)APreferences.Keg.LayerAddPagesOffsetUnits;
                    // When no base page is given, fixed fallback sizes of 612 by 792 are used as
                    // the page width and height for percent conversion.
                    this.SetXOffsetFormatted(pBasePage == null ? 612 : pBasePage.Width, APreferences.Keg.LayerAddPagesOffsetX);
                    this.SetYOffsetFormatted(pBasePage == null ? 792 : pBasePage.Height, APreferences.Keg.LayerAddPagesOffsetY);
                    this._offsetVerticalStart = (DocumentLayerItem.OffsetVerticalStartEnum)APreferences.Keg.LayerAddPagesOffsetYFrom;
                    this._offsetHorizontalStart = (DocumentLayerItem.OffsetHorizontalStartEnum)APreferences.Keg.LayerAddPagesOffsetXFrom;
                    // Page range preference codes: 0 selects all pages, 1 the active page and 2
                    // the current range. The constructor later replaces this with ActivePage.
                    switch (APreferences.Keg.LayerAddPagesPageRangeType)
                    {
                        case 0:
                            this.SelectedFlags = PageRangeFlags.All;
                            break;
                        case 1:
                            this.SelectedFlags = PageRangeFlags.ActivePage;
                            break;
                        case 2:
                            this.SelectedFlags = PageRangeFlags.Current;
                            break;
                    }
                    break;
                case DocumentLayerItem.DLIType.OverlayBase:
                case DocumentLayerItem.DLIType.OverlayNormal:
                    // For overlays, the preference value 0 always creates a new layer; unlike
                    // AddLayer, the force-import flag is not consulted.
                    switch (APreferences.Keg.OverlayPagesLayerNameType)
                    {
                        case 0:
                            this._layerType = DocumentLayerItem.LayerTypeEnum.CreateNewLayer;
                            break;
                        case 1:
                            this._layerType = DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers;
                            break;
                    }

                    // As for AddLayer, merging is only kept when the source document defines at
                    // least one optional content group or the item is a Target.
                    if (this.Document == null || this.Document.DocCatalog == null || this.Document.DocCatalog.OCProperties == null || this.Document.DocCatalog.OCProperties.GetOCGroups().Count == 0)
                    {
                        if (!this.IsTarget && _layerType == DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers)
                        {
                            this._layerType = DocumentLayerItem.LayerTypeEnum.CreateNewLayer;
                        }
                    }

                    if (pResetAppearance)
                    {
                        this._blendMode = APreferences.Keg.OverlayPagesBlendMode;
                        this._opacity = APreferences.Keg.OverlayPagesDefaultOpacity;
                        this._backgroundColor = BBColor.FromArgb(APreferences.Keg.OverlayPagesBackgroundColor);
                    }
                    this._rotation = APreferences.Keg.OverlayPagesRotation;
                    if (APreferences.Keg.OverlayPagesScaleAdjustment)
                    {
                        this._scale = APreferences.Keg.OverlayPagesScale;
                    }
                    else
                    {
                        this._scale = 1;
                    }
                    switch (APreferences.Keg.OverlayPagesScaleRelative)
                    {
                        case 0:
                            this._scaleType = DocumentLayerItem.ScaleTypeEnum.Absolute;
                            break;
                        case 1:
                            this._scaleType = DocumentLayerItem.ScaleTypeEnum.RelativeToTarget;
                            break;
                    }
                    // Units are assigned before the offsets are converted, for the same reason as
                    // in the AddLayer branch.
                    this._offsetUnits = (DocumentLayerItem.OffsetUnitsEnum)APreferences.Keg.OverlayPagesOffsetUnits;
                    this.SetXOffsetFormatted(pBasePage == null ? 612 : pBasePage.Width, APreferences.Keg.OverlayPagesOffsetX);
                    this.SetYOffsetFormatted(pBasePage == null ? 792 : pBasePage.Height, APreferences.Keg.OverlayPagesOffsetY);
                    this._offsetVerticalStart = (DocumentLayerItem.OffsetVerticalStartEnum)APreferences.Keg.OverlayPagesOffsetYFrom;
                    this._offsetHorizontalStart = (DocumentLayerItem.OffsetHorizontalStartEnum)APreferences.Keg.OverlayPagesOffsetXFrom;
                    switch (APreferences.Keg.OverlayPagesPageRangeType)
                    {
                        case 0:
                            this.SelectedFlags = PageRangeFlags.All;
                            break;
                        case 1:
                            this.SelectedFlags = PageRangeFlags.ActivePage;
                            break;
                        case 2:
                            this.SelectedFlags = PageRangeFlags.Current;
                            break;
                    }
                    break;
            }

            // The layer name always returns to the default. The layer color does so only on an
            // appearance reset, so a reset that keeps appearance also keeps the user's chosen
            // color.
            this._layerName = this._defaultLayerName;
            if (pResetAppearance)
            {
                this._layerColor = this._defaultLayerColor;
            }
            this._alignPoints = null;
            this._region = null;
        }

        public IBBCommand SelectPageCommand { get; }
        public LayersAddViewModel Parent { get; }
        /// <summary>
        /// True only for Target items. The base-document item is the one that receives the other
        /// items' pages.
        /// </summary>
        public bool IsTarget
        {
            get
            {
                return this._DLIType == DocumentLayerItem.DLIType.Target;
            }
        }

        public DocumentLayerItem.DLIType GetDLIType()
        {
            return this._DLIType;
        }

        /// <summary>
        /// Changing the layer type also notifies LayerDisplayName, because that text depends on the
        /// type.
        /// </summary>
        public DocumentLayerItem.LayerTypeEnum LayerType
        {
            get
            {
                return this._layerType;
            }

            set
            {
                if (this._layerType != value)
                {
                    this._layerType = value;
                    this.RaisePropertyChanged("LayerType");
                    this.RaisePropertyChanged("LayerDisplayName");
                }
            }
        }

        /// <summary>
        /// In merge mode the localized use-source-layers text is shown in place of the layer name.
        /// Every other type shows LayerName.
        /// </summary>
        public string LayerDisplayName
        {
            get
            {
                switch (LayerType)
                {
                    case DocumentLayerItem.LayerTypeEnum.NoLayerChange:
                    case DocumentLayerItem.LayerTypeEnum.CreateNewLayer:
                        {
                            return LayerName;
                        }
                    case DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers:
                        {
                            return CoreLoc.Translated.StrUseSourceLayers;
                        }
                    default:
                        {
                            return LayerName;
                        }
                }
            }
        }

        /// <summary>
        /// LayerDisplayName is notified as well, because it shows this name unless the type is
        /// merge.
        /// </summary>
        public string LayerName
        {
            get
            {
                return this._layerName;
            }

            set
            {
                if (this._layerName != value)
                {
                    this._layerName = value;
                    this.RaisePropertyChanged("LayerName");
                    this.RaisePropertyChanged("LayerDisplayName");
                }
            }
        }

        public string DefaultLayerName
        {
            get
            {
                return this._defaultLayerName;
            }
        }

        public bool ForceLayerImport
        {
            get
            {
                return this._forceLayerImport;
            }
        }

        public bool IsValid
        {
            get
            {
                return _isValid;
            }
        }

        /// <summary>
        /// Asks the parent whether another item uses the same layer, and stores the negated result.
        /// IsValid is raised only when the value actually changes.
        /// </summary>
        internal void RaiseIsValidNotification()
        {
            bool isValid = !this.Parent.CheckDuplicateLayer(this);

            if (this._isValid != isValid)
            {
                this._isValid = isValid;
                this.RaisePropertyChanged("IsValid");
            }
        }

        public BBColor LayerColor
        {
            get
            {
                return this._layerColor;
            }

            // Besides the preview, the parent's color source is refreshed, so other views that
            // list layer colors pick up the new color.
            set
            {
                if (this._layerColor != value)
                {
                    this._layerColor = value;
                    this.RaisePropertyChanged("LayerColor");
                    this.Parent.RefreshColorSource();
                    this.Parent.RefreshPreview();
                }
            }
        }

        public BBColor BackgroundColor
        {
            get
            {
                return this._backgroundColor;
            }

            set
            {
                if (value != this._backgroundColor)
                {
                    this._backgroundColor = value;
                    this.RaisePropertyChanged("BackgroundColor");
                    this.Parent.RefreshPreview();
                }
            }
        }

        /// <summary>
        /// OverlayBase items always report Normal blending whatever was stored. The setter still
        /// stores the value, so it comes back if the type is changed with UpdateDLIType.
        /// </summary>
        public GraphicsUtil.BlendModeEnum BlendMode
        {
            get
            {
                switch (this._DLIType)
                {
                    case DocumentLayerItem.DLIType.OverlayBase:
                        {
                            return GraphicsUtil.BlendModeEnum.Normal;
                        }
                    case DocumentLayerItem.DLIType.Target:
                    case DocumentLayerItem.DLIType.OverlayNormal:
                    default:
                        {
                            return this._blendMode;
                        }
                }

            }

            set
            {
                if (value != this._blendMode)
                {
                    this._blendMode = value;
                    this.RaisePropertyChanged("BlendMode");
                    this.Parent.RefreshPreview();
                }
            }
        }

        public float Opacity
        {

            get
            {
                return this._opacity;
            }

            set
            {
                if (this._opacity != value)
                {
                    this._opacity = value;
                    this.RaisePropertyChanged("Opacity");
                    this.Parent.RefreshPreview();
                }
            }
        }

        /// <summary>
        /// Target and OverlayBase items report no rotation. The setter still stores the value,
        /// which only has an effect for the other types.
        /// </summary>
        public float Rotation
        {

            get
            {
                switch (this._DLIType)
                {
                    case DocumentLayerItem.DLIType.Target:
                    case DocumentLayerItem.DLIType.OverlayBase:
                        return 0;
                    case DocumentLayerItem.DLIType.OverlayNormal:
                    default:
                        return this._rotation;
                }
            }

            set
            {
                if (this._rotation != value)
                {
                    this._rotation = value;
                    this.RaisePropertyChanged("Rotation");
                    this.Parent.RefreshPreview();
                }
            }
        }

        /// <summary>
        /// Target and OverlayBase items report a scale of 1 here. ScaleFormated, SetScaleFormated
        /// and the offset math use the stored field instead.
        /// </summary>
        public float Scale
        {
            get
            {
                switch (this._DLIType)
                {
                    case DocumentLayerItem.DLIType.Target:
                    case DocumentLayerItem.DLIType.OverlayBase:
                        return 1;
                    case DocumentLayerItem.DLIType.OverlayNormal:
                    default:
                        return this._scale;
                }
            }

            set
            {
                if (value != this._scale)
                {
                    this._scale = value;
                    this.RaisePropertyChanged("Scale");
                    this.Parent.RefreshPreview();
                }
            }
        }

        /// <summary>
        /// Converts the stored scale into the value shown to the user. In relative mode it divides
        /// by the smaller of the width and height ratios between the given page and the active base
        /// page. Example: a 306 by 792 page on a 612 by 792 base gives ratios 0.5 and 1, so a
        /// stored 0.5 displays as 1. This requires ActivePageIndex to be a valid index into the
        /// document's pages.
        /// </summary>
        public float ScaleFormated(float pPageWidth, float pPageHeight)
        {
            // ScaleType reports Absolute for Target and OverlayBase items, so those items always
            // return the raw stored scale.
            if (this.ScaleType == DocumentLayerItem.ScaleTypeEnum.RelativeToTarget)
            {
                Page basePage = this.Document.DocCatalog.Pages[this.ActivePageIndex];
                float xScaleFactor = pPageWidth / basePage.Width;
                float yScaleFactor = pPageHeight / basePage.Height;
                if (xScaleFactor > yScaleFactor)
                {
                    return (this._scale / yScaleFactor);
                }
                else
                {
                    return (this._scale / xScaleFactor);
                }
            }
            else
            {
                return this._scale;
            }
        }

        /// <summary>
        /// Inverse of ScaleFormated. In relative mode the entered value is multiplied by the
        /// smaller of the two ratios, so with ratios 0.5 and 1 an entry of 1 is stored as 0.5. A
        /// zero or negative page size stores the value unchanged. Unlike the plain Scale setter,
        /// this always raises Scale and refreshes the preview, even when the value is unchanged.
        /// </summary>
        public void SetScaleFormated(float pPageWidth, float pPageHeight, float pValue)
        {
            if (pPageHeight <= 0 || pPageWidth <= 0)
            {
                this._scale = pValue;
            }
            else
            {
                switch (this.ScaleType)
                {
                    case DocumentLayerItem.ScaleTypeEnum.Absolute:
                        {
                            this._scale = pValue;
                        }
                        break;
                    case DocumentLayerItem.ScaleTypeEnum.RelativeToTarget:
                        {
                            Page basePage = this.Document.DocCatalog.Pages[this.ActivePageIndex];
                            float xScale = pPageWidth / basePage.Width;
                            float yScale = pPageHeight / basePage.Height;
                            if (xScale > yScale)
                            {
                                this._scale = pValue * yScale;
                            }
                            else
                            {
                                this._scale = pValue * xScale;
                            }
                        }
                        break;
                }
            }

            this.RaisePropertyChanged("Scale");
            this.Parent.RefreshPreview();

        }

        /// <summary>
        /// Target and OverlayBase items always report Absolute, which turns off the relative
        /// conversion in ScaleFormated and SetScaleFormated.
        /// </summary>
        public DocumentLayerItem.ScaleTypeEnum ScaleType
        {
            get
            {
                switch (this._DLIType)
                {
                    case DocumentLayerItem.DLIType.Target:
                    case DocumentLayerItem.DLIType.OverlayBase:
                        return DocumentLayerItem.ScaleTypeEnum.Absolute;
                    case DocumentLayerItem.DLIType.OverlayNormal:
                    default:
                        return this._scaleType;
                }

            }

            set
            {
                if (this._scaleType != value)
                {
                    this._scaleType = value;
                    this.RaisePropertyChanged("ScaleType");
                    this.Parent.RefreshPreview();
                }
            }
        }

        public float XOffset
        {
            get
            {
                switch (this._DLIType)
                {
                    case DocumentLayerItem.DLIType.Target:
                    case DocumentLayerItem.DLIType.OverlayBase:
                        return 0;
                    case DocumentLayerItem.DLIType.OverlayNormal:
                    default:
                        return this._xOffset;
                }
            }

            // For Target and OverlayBase items the field is forced to 0 instead of taking the new
            // value. This only happens when the new value differs from the stored one.
            set
            {
                if (this._xOffset != value)
                {
                    switch (this._DLIType)
                    {
                        case DocumentLayerItem.DLIType.Target:
                        case DocumentLayerItem.DLIType.OverlayBase:
                            this._xOffset = 0;
                            break;
                        case DocumentLayerItem.DLIType.OverlayNormal:
                        default:
                            this._xOffset = value;
                            break;
                    }
                    this.RaisePropertyChanged("XOffset");
                    this.Parent.RefreshPreview();
                }
            }
        }

        public float YOffset
        {
            get
            {
                switch (this._DLIType)
                {
                    case DocumentLayerItem.DLIType.Target:
                    case DocumentLayerItem.DLIType.OverlayBase:
                        return 0;
                    case DocumentLayerItem.DLIType.OverlayNormal:
                    default:
                        return this._yOffset;
                }
            }

            // Same rule as XOffset: Target and OverlayBase items keep a vertical offset of 0.
            set
            {
                if (value != this._yOffset)
                {
                    switch (this._DLIType)
                    {
                        case DocumentLayerItem.DLIType.Target:
                        case DocumentLayerItem.DLIType.OverlayBase:
                            this._yOffset = 0;
                            break;
                        case DocumentLayerItem.DLIType.OverlayNormal:
                        default:
                            this._yOffset = value;
                            break;
                    }
                    this.RaisePropertyChanged("YOffset");
                    this.Parent.RefreshPreview();
                }
            }
        }

        /// <summary>
        /// Turns the stored offset into an X position measured from the left edge of the base page.
        /// Center adds half the space left beside the scaled page. Example: base width 612, page
        /// width 500 and stored scale 1 give (612 - 500) / 2 = 56 plus XOffset. Right adds the
        /// whole space. The stored scale field is used, not the Scale getter.
        /// </summary>
        public float GetXOffset(float pBasePageWidth, float pPageWidth)
        {

            switch (this.OffsetHorizontalStart)
            {
                case DocumentLayerItem.OffsetHorizontalStartEnum.Left:
                    {
                        return this.XOffset;
                    }
                case DocumentLayerItem.OffsetHorizontalStartEnum.Center:
                    {
                        return ((pBasePageWidth - pPageWidth * this._scale) / 2) + this.XOffset;
                    }
                case DocumentLayerItem.OffsetHorizontalStartEnum.Right:
                    {
                        return (pBasePageWidth - pPageWidth * this._scale) + this.XOffset;
                    }
            }

            return this.XOffset;
        }

        /// <summary>
        /// Converts the stored points into the selected units for display: 72 points per inch,
        /// about 28.35 per centimeter, 2.835 per millimeter, or a percent of the given width. A
        /// zero width in Percent gives a non-finite float rather than an exception.
        /// </summary>
        public float GetXOffsetFormatted(float pPageWidth)
        {
            switch (this.OffsetUnits)
            {
                case DocumentLayerItem.OffsetUnitsEnum.Points:
                    {
                        return this.XOffset;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Centimeters:
                    {
                        return this.XOffset / 28.3464565331524F;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Millimeters:
                    {
                        return this.XOffset / 2.83464565331524F;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Inches:
                    {
                        return this.XOffset / 72F; ;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Picas:
                    {
                        // Picas divides here and multiplies in the setter, so the round trip is
                        // consistent: 12 points shows as 1, and 1 is stored back as 12.
                        return this.XOffset / 12F;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Percent:
                    {
                        return this.XOffset / pPageWidth * 100;
                    }
            }

            return this.XOffset;
        }

        /// <summary>
        /// Stores an entered value as points by multiplying by the same factors the getter divides
        /// by. Example: 2 inches is stored as 144. An unknown unit stores the value as is. The call
        /// always raises XOffset and refreshes the preview, and it writes the field directly, so
        /// the Target and OverlayBase zero rule in the XOffset setter does not apply here.
        /// </summary>
        public void SetXOffsetFormatted(float pPageWidth, float pValue)
        {
            switch (this.OffsetUnits)
            {
                case DocumentLayerItem.OffsetUnitsEnum.Points:
                    {
                        this._xOffset = pValue;
                        break;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Centimeters:
                    {
                        this._xOffset = pValue * 28.3464565331524F;
                        break;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Millimeters:
                    {
                        this._xOffset = pValue * 2.83464565331524F;
                        break;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Inches:
                    {
                        this._xOffset = pValue * 72F; ;
                        break;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Picas:
                    {
                        this._xOffset = pValue * 12F;
                        break;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Percent:
                    {
                        this._xOffset = pValue * pPageWidth / 100;
                        break;
                    }
                default:
                    {
                        this._xOffset = pValue;
                        break;
                    }
            }

            this.RaisePropertyChanged("XOffset");
            this.Parent.RefreshPreview();
        }

        /// <summary>
        /// Vertical counterpart of GetXOffset, measured from the bottom edge: Bottom returns the
        /// raw offset and Top adds all the space left above the scaled page. Example: base height
        /// 792, page height 600 and scale 1 give 192 plus YOffset for Top and 96 plus YOffset for
        /// Center.
        /// </summary>
        public float GetYOffset(float pBasePageHeight, float pPageHeight)
        {

            switch (this.OffsetVerticalStart)
            {
                case DocumentLayerItem.OffsetVerticalStartEnum.Top:
                    {
                        return ((pBasePageHeight - pPageHeight * this._scale) + this.YOffset);
                    }
                case DocumentLayerItem.OffsetVerticalStartEnum.Center:
                    {
                        return ((pBasePageHeight - pPageHeight * this._scale) / 2) + this.YOffset;
                    }
                case DocumentLayerItem.OffsetVerticalStartEnum.Bottom:
                    {
                        return this.YOffset;

                    }
            }

            return this.YOffset;

        }

        /// <summary>
        /// Same conversion as GetXOffsetFormatted applied to the vertical offset. Callers pass the
        /// page height through the parameter named pPageWidth for Percent.
        /// </summary>
        public float GetOffsetYFormatted(float pPageWidth)
        {
            switch (this.OffsetUnits)
            {
                case DocumentLayerItem.OffsetUnitsEnum.Points:
                    {
                        return this.YOffset;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Centimeters:
                    {
                        return this.YOffset / 28.3464565331524F;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Millimeters:
                    {
                        return this.YOffset / 2.83464565331524F;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Inches:
                    {
                        return this.YOffset / 72F; ;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Picas:
                    {
                        return this.YOffset / 12F;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Percent:
                    {
                        return this.YOffset / pPageWidth * 100;
                    }
            }

            return this.YOffset;
        }

        /// <summary>
        /// Stores a vertical value as points, with the same factors and default case as
        /// SetXOffsetFormatted. The parameter is the reference size used for Percent.
        /// </summary>
        public void SetYOffsetFormatted(float pPageWidth, float pValue)
        {
            switch (this.OffsetUnits)
            {
                case DocumentLayerItem.OffsetUnitsEnum.Points:
                    {
                        this._yOffset = pValue;
                        break;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Centimeters:
                    {
                        this._yOffset = pValue * 28.3464565331524F;
                        break;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Millimeters:
                    {
                        this._yOffset = pValue * 2.83464565331524F;
                        break;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Inches:
                    {
                        this._yOffset = pValue * 72F; ;
                        break;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Picas:
                    {
                        this._yOffset = pValue * 12F;
                        break;
                    }
                case DocumentLayerItem.OffsetUnitsEnum.Percent:
                    {
                        this._yOffset = pValue * pPageWidth / 100;
                        break;
                    }
                default:
                    {
                        this._yOffset = pValue;
                        break;
                    }
            }

            this.RaisePropertyChanged("YOffset");
            this.Parent.RefreshPreview();
        }

        /// <summary>
        /// Changing the units does not convert the stored points, so the same offset is simply
        /// shown in the new units. That is why no preview refresh is needed here. Target and
        /// OverlayBase items always report inches.
        /// </summary>
        public DocumentLayerItem.OffsetUnitsEnum OffsetUnits
        {
            get
            {
                switch (this._DLIType)
                {
                    case DocumentLayerItem.DLIType.Target:
                    case DocumentLayerItem.DLIType.OverlayBase:
                        return DocumentLayerItem.OffsetUnitsEnum.Inches;
                    case DocumentLayerItem.DLIType.OverlayNormal:
                    default:
                        return this._offsetUnits;
                }
            }

            set
            {
                if (this._offsetUnits != value)
                {
                    this._offsetUnits = value;
                    this.RaisePropertyChanged("OffsetUnits");
                }
            }
        }

        /// <summary>
        /// Target and OverlayBase items are always centered vertically, whatever value is stored.
        /// </summary>
        public DocumentLayerItem.OffsetVerticalStartEnum OffsetVerticalStart
        {
            get
            {
                switch (this._DLIType)
                {
                    case DocumentLayerItem.DLIType.Target:
                    case DocumentLayerItem.DLIType.OverlayBase:
                        return DocumentLayerItem.OffsetVerticalStartEnum.Center;
                    case DocumentLayerItem.DLIType.OverlayNormal:
                    default:
                        return this._offsetVerticalStart;
                }

            }

            set
            {
                if (this._offsetVerticalStart != value)
                {
                    this._offsetVerticalStart = value;
                    this.RaisePropertyChanged("OffsetVerticalStart");
                    this.Parent.RefreshPreview();
                }
            }
        }

        public DocumentLayerItem.OffsetHorizontalStartEnum OffsetHorizontalStart
        {
            get
            {
                switch (this._DLIType)
                {
                    case DocumentLayerItem.DLIType.Target:
                    case DocumentLayerItem.DLIType.OverlayBase:
                        return DocumentLayerItem.OffsetHorizontalStartEnum.Center;
                    case DocumentLayerItem.DLIType.OverlayNormal:
                    default:
                        return this._offsetHorizontalStart;
                }

            }

            set
            {
                // The comparison uses the getter. For Target and OverlayBase items, setting Center
                // therefore does nothing, while other values are still stored.
                if (this.OffsetHorizontalStart != value)
                {
                    this._offsetHorizontalStart = value;
                    this.RaisePropertyChanged("OffsetHorizontalStart");
                    this.Parent.RefreshPreview();
                }
            }
        }

        public BBPointF[] Region
        {
            get
            {
                return this._region;
            }

            set
            {
                if (this._region != value)
                {
                    this._region = value;
                    this.RaisePropertyChanged("Region");
                    this.Parent.RefreshPreview();
                }
            }
        }

        public BBPointF[] AlignPoints
        {
            get
            {
                return this._alignPoints;
            }

            set
            {
                if (this._alignPoints != value)
                {
                    this._alignPoints = value;
                    this.RaisePropertyChanged("AlignPoints");
                    this.Parent.RefreshPreview();
                }
            }
        }

        /// <summary>
        /// Only remembers whether the position panel is open. It raises no notification and is
        /// copied by Apply.
        /// </summary>
        public bool PositionExpanded { get; set; }

        /// <summary>
        /// Write-only. Readers use AutoAlignMatrix and HasAutoAlignMatrices, and the list is
        /// assigned by reference.
        /// </summary>
        public List<BBMatrix> AutoAlignMatrices
        {
            set
            {
                _autoAlignMatrices = value;
            }
        }

        /// <summary>
        /// The index is the page's position in this item's page list. A null list or an index out
        /// of range throws, which BuildTransform catches.
        /// </summary>
        public BBMatrix AutoAlignMatrix(int pageIndex)
        {
            return _autoAlignMatrices[pageIndex];
        }

        public bool HasAutoAlignMatrices
        {
            get
            {
                return _autoAlignMatrices != null;
            }
        }

        /// <summary>
        /// Returns a new three-point array, or null when no align points are set. When the offset
        /// is to be removed, the page offset is subtracted or added per axis depending on the page
        /// rotation. Example: with rotation 90 and offset (10, 20), the point (100, 100) becomes
        /// (90, 120). A rotation other than 0, 90, 180 or 270 leaves the new entries unset. At
        /// least three stored points are required.
        /// </summary>
        public BBPointF[] GetAlignPointsOffset(Page pPage, bool pRemoveOffset)
        {
            if (this._alignPoints != null)
            {
                BBPointF[] offsetpoints = new BBPointF[3];
                if (!pRemoveOffset)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        offsetpoints[i] = this._alignPoints[i];
                    }
                }
                else
                {
                    for (int i = 0; i < 3; i++)
                    {
                        switch (pPage.Rotate)
                        {
                            case 0:
                                {
                                    offsetpoints[i] = new BBPointF(this._alignPoints[i].X - pPage.PageOffset.X, this._alignPoints[i].Y - pPage.PageOffset.Y);
                                }
                                break;
                            case 90:
                                {
                                    offsetpoints[i] = new BBPointF(this._alignPoints[i].X - pPage.PageOffset.X, this._alignPoints[i].Y + pPage.PageOffset.Y);
                                }
                                break;
                            case 180:
                                {
                                    offsetpoints[i] = new BBPointF(this._alignPoints[i].X + pPage.PageOffset.X, this._alignPoints[i].Y + pPage.PageOffset.Y);
                                }
                                break;
                            case 270:
                                {
                                    offsetpoints[i] = new BBPointF(this._alignPoints[i].X + pPage.PageOffset.X, this._alignPoints[i].Y - pPage.PageOffset.Y);
                                }
                                break;
                        }
                    }
                }
                return offsetpoints;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Changes the type without resetting fields or raising notifications. The type-dependent
        /// getters reflect the new type straight away, but a later ResetLayerItem is needed to
        /// apply that type's defaults.
        /// </summary>
        public void UpdateDLIType(DocumentLayerItem.DLIType pDLIType)
        {
            this._DLIType = pDLIType;
        }

        /// <summary>
        /// Adds placement and the page's own rotation to a preview matrix, working in reverse of
        /// the page rotation. Example: Rotate 90 gives (-90 + 360) % 360 = 270. For 90 and 270 the
        /// crop box width and height are swapped in the offset math. With pFromPosZero the user
        /// offsets are skipped and rotation is about the crop box size center only. The matrix is
        /// changed in place.
        /// </summary>
        private void PreviewRotation(Page pBasePage, Page pPage, BBMatrix pMatrix, bool pFromPosZero = false)
        {
            //Work in reverse
            float xoffset = 0;
            float yoffset = 0;
            int rotate = (-pPage.Rotate + 360) % 360;
            switch (rotate)
            {
                case 90:
                    {
                        xoffset = (pFromPosZero ? 0 : this.GetXOffset(pBasePage.Width + pPage.CropBox.Width - pPage.CropBox.Height, pPage.Height)) + ((pPage.CropBox.Height - pPage.CropBox.Width) / 2)
                            + pPage.CropBox.Y - pPage.CropBox.X;
                        yoffset = (pFromPosZero ? pPage.CropBox.Y - pPage.CropBox.X : this.GetYOffset(pBasePage.Height + pPage.CropBox.Height - pPage.CropBox.Width, pPage.Width) + pPage.CropBox.X - pPage.CropBox.Y)
                            + ((pPage.CropBox.Width - pPage.CropBox.Height) / 2);
                        break;
                    }
                case 270:
                    {
                        xoffset = (pFromPosZero ? pPage.CropBox.X - pPage.CropBox.Y : this.GetXOffset(pBasePage.Width + pPage.CropBox.Width - pPage.CropBox.Height, pPage.Height) + pPage.CropBox.Y - pPage.CropBox.X) + ((pPage.CropBox.Height - pPage.CropBox.Width) / 2);
                        yoffset = (pFromPosZero ? 0 : this.GetYOffset(pBasePage.Height + pPage.CropBox.Height - pPage.CropBox.Width, pPage.Width)) + ((pPage.CropBox.Width - pPage.CropBox.Height) / 2)
                            + pPage.CropBox.X - pPage.CropBox.Y;
                        break;
                    }
                case 0:
                case 180:
                default:
                    {
                        xoffset = pFromPosZero ? 0 : this.GetXOffset(pBasePage.Width, pPage.Width);
                        yoffset = pFromPosZero ? 0 : this.GetYOffset(pBasePage.Height, pPage.Height);
                        break;
                    }
            }

            // The translation comes first, then rotation about the crop box center when the
            // reversed rotation is not 0.
            pMatrix.Translate(xoffset, yoffset);
            if (rotate != 0)
            {
                pMatrix.RotateAt(rotate, new BBPointF(pPage.CropBox.Width / 2 + (pFromPosZero ? 0 : pPage.CropBox.X), pPage.CropBox.Height / 2 + (pFromPosZero ? 0 : pPage.CropBox.Y)));
            }
        }

        /// <summary>
        /// Builds the matrix that places a source page on the base page. It tries auto alignment
        /// first, then manual alignment, then offset, scale and rotation. An exception in one stage
        /// is logged and the next stage runs. pPreview returns a matrix for the preview, with y
        /// flipped using the base page height. pAddToActivePage adds the base page's rotation when
        /// writing onto the base document.
        /// </summary>
        public BBMatrix BuildTransform(ILayerPageRangeDocItem pBaseDLI, Document pSourceDocument, int pBasePageIndex, int pPageIndex, bool pAddToActivePage, bool pPreview)
        {
            #region AutoAlign

            // Auto alignment is used only when the parent selects it and both this item and the
            // base item hold matrices.
            if (Parent.AlignmentType == AlignmentEnum.Auto && HasAutoAlignMatrices && pBaseDLI.HasAutoAlignMatrices)
            {
                try
                {
                    var basePage = pBaseDLI.Document.DocCatalog.Pages[pBasePageIndex];
                    var sourcePage = pSourceDocument.DocCatalog.Pages[pPageIndex];

                    // Matrices are looked up by position in each item's page list, so the document
                    // page index is first mapped to that position.
                    int basePageIndex = pBaseDLI.Pages.IndexOf(basePage.Index);
                    int currentSourcePageIndex;
                    // When the source is this item's own document, the page's position in Pages is
                    // used. Otherwise the raw page index is used.
                    if (this.Document == pSourceDocument)
                    {
                        currentSourcePageIndex = this.Pages.IndexOf(sourcePage.Index);
                    }
                    else
                    {
                        currentSourcePageIndex = sourcePage.Index;
                    }

                    // The base matrix is cloned before inverting so the base item's stored matrix
                    // stays unchanged.
                    BBMatrix basematrix = pBaseDLI.AutoAlignMatrix(basePageIndex).Clone();
                    basematrix.Invert();

                    BBMatrix transform = this.AutoAlignMatrix(currentSourcePageIndex) * basematrix;

                    if (pPreview)
                    {
                        PreviewRotation(basePage, sourcePage, transform, true);
                        // The preview result first moves the source page offset to the origin,
                        // then applies the alignment, then flips y using the base page height.
                        return new BBMatrix(1, 0, 0, 1, -sourcePage.PageOffset.X, -sourcePage.PageOffset.Y) * transform
                            * new BBMatrix(1, 0, 0, -1, 0, basePage.Height);
                    }
                    else
                    {
                        //add to page
                        if (pAddToActivePage)
                        {
                            // For a base page rotated 90, 180 or 270, a rotation matrix is
                            // appended with a translation by the source page's width, height or
                            // both. Other rotations are only rotated.
                            int rot = (basePage.Rotate + 360) % 360;
                            BBMatrix overlaypagerotMatrix = BBMatrix.Rotation(rot);
                            switch (rot)
                            {
                                case 90:
                                    {
                                        overlaypagerotMatrix.Translate(0, -sourcePage.Height);
                                    }
                                    break;
                                case 180:
                                    {
                                        overlaypagerotMatrix.Translate(-sourcePage.Width, -sourcePage.Height);
                                    }
                                    break;
                                case 270:
                                    {
                                        overlaypagerotMatrix.Translate(-sourcePage.Width, 0);
                                    }
                                    break;
                            }
                            transform *= overlaypagerotMatrix;
                        }
                        return transform;
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err("Error attempting to build Auto Align matrix", e);
                }
            }

            #endregion AutoAlign

            #region ManualAlign
            // Manual alignment needs align points on both the base item and this item.
            if (Parent.AlignmentType == AlignmentEnum.Manual && pBaseDLI.AlignPoints != null && this.AlignPoints != null)
            {
                try
                {
                    var basePage = pBaseDLI.Document.DocCatalog.Pages[pBasePageIndex];
                    var sourcePage = pSourceDocument.DocCatalog.Pages[pPageIndex];
                    // For overlay types the page offsets are taken out of both point sets. Source
                    // points also lose them when previewing.
                    bool ignoreoffset = this._DLIType == DocumentLayerItem.DLIType.OverlayBase || this._DLIType == DocumentLayerItem.DLIType.OverlayNormal;
                    BBRectangleF targetRectF = new BBRectangleF(0, 0, 1, 1);

                    BBPointF[] basepts = pBaseDLI.GetAlignPointsOffset(basePage, ignoreoffset);
                    BBPointF[] sourcepts = this.GetAlignPointsOffset(sourcePage, ignoreoffset || pPreview);

                    // Preview points for AddLayer and Target bases still carry offsets, so the
                    // base page rotates them into the preview's orientation.
                    if (pPreview && !ignoreoffset)
                    {
                        basePage.RotatePointsOffset(basepts, true);
                    }

                    // Both matrices are built from the same unit rectangle, one from the base
                    // points and one from the source points. The source matrix is inverted before
                    // the two are combined.
                    BBMatrix transform = new BBMatrix(targetRectF, basepts);
                    BBMatrix inversesourceM = new BBMatrix(targetRectF, sourcepts);
                    inversesourceM.Invert();

                    transform.MultiplyPrepend(inversesourceM);
                    transform = GraphicUtil.MatrixZeroTrunc(transform);

                    // The preview adds the source page rotation only, without any user offsets.
                    if (pPreview)
                    {
                        this.PreviewRotation(basePage, sourcePage, transform, true);
                    }

                    // Per-type corrections follow. When not previewing, AddLayer items move back
                    // by the source page offset, with a unit adjustment for 90 and 270.
                    // OverlayNormal items get unit translations chosen by the base and source
                    // rotation pair. Target and OverlayBase items get none.
                    switch (this._DLIType)
                    {
                        case DocumentLayerItem.DLIType.AddLayer:
                            if (!pPreview)
                            {
                                switch (sourcePage.Rotate)
                                {
                                    case 0:
                                        {
                                            transform.Translate(sourcePage.PageOffset.X, sourcePage.PageOffset.Y);
                                            break;
                                        }
                                    case 90:
                                        {
                                            transform.Translate(sourcePage.PageOffset.X, -(sourcePage.PageOffset.Y + 1));
                                            break;
                                        }
                                    case 180:
                                        {
                                            transform.Translate(-sourcePage.PageOffset.X, -sourcePage.PageOffset.Y);
                                            break;
                                        }
                                    case 270:
                                        {
                                            transform.Translate(-(sourcePage.PageOffset.X + 1), sourcePage.PageOffset.Y);
                                            break;
                                        }
                                }
                            }
                            break;
                        case DocumentLayerItem.DLIType.OverlayNormal:
                            switch (basePage.Rotate)
                            {
                                case 0:
                                    {
                                        switch (sourcePage.Rotate)
                                        {
                                            case 0: break;
                                            case 90: transform.Translate(0, -1); break;
                                            case 180: break;
                                            case 270: transform.Translate(-1, 0); break;
                                        }
                                        break;
                                    }
                                case 90:
                                    {
                                        switch (sourcePage.Rotate)
                                        {
                                            case 0: transform.Translate(0, 1); break;
                                            case 90: break;
                                            case 180:
                                                transform.Translate(0, 1);
                                                break;
                                            case 270:
                                                transform.Translate(-1, 1);
                                                break;
                                        }
                                        break;
                                    }
                                case 180:
                                    {
                                        switch (sourcePage.Rotate)
                                        {
                                            case 0:
                                                break;
                                            case 90:
                                                transform.Translate(0, -1);
                                                break;
                                            case 180: break;
                                            case 270:
                                                transform.Translate(-1, 0);
                                                break;
                                        }
                                        break;
                                    }
                                case 270:
                                    {
                                        switch (sourcePage.Rotate)
                                        {
                                            case 0:
                                                transform.Translate(1, 0);
                                                break;
                                            case 90:
                                                transform.Translate(1, -1);
                                                break;
                                            case 180:
                                                transform.Translate(1, 0);
                                                break;
                                            case 270:
                                                break;
                                        }
                                        break;
                                    }
                            }
                            break;
                    }

                    if (pPreview)
                    {
                        // Same preview wrapping as the auto path: the source page offset moves to
                        // the origin and y is flipped with the base page height.
                        return (new BBMatrix(1, 0, 0, 1, -sourcePage.PageOffset.X, -sourcePage.PageOffset.Y)
                            * transform
                            * new BBMatrix(1, 0, 0, -1, 0, basePage.Height));
                    }
                    else
                    {
                        return transform;
                    }

                }
                catch (Exception exception)
                {
                    PDFUtil.Report.Err("Error attempting to build Manual Align matrix.", exception);
                }
            }
            #endregion ManualAlign

            // Plain placement, also used after a failed or skipped alignment. It uses the Rotation
            // and Scale getters, so Target and OverlayBase items are placed unrotated at scale 1.
            try
            {
                var basePage = pBaseDLI.Document.DocCatalog.Pages[pBasePageIndex];
                var sourcePage = pSourceDocument.DocCatalog.Pages[pPageIndex];

                float xoffset = 0;

                float yoffset = 0;

                float rotation = this.Rotation;

                double scale = this.Scale;
                // When the base page is the target and its UserUnit differs from the source page's,
                // scale is multiplied by the UserUnit ratio. Example: source 1 and base 2 give a
                // scale of ×0.5.
                if (basePage.UserUnit != sourcePage.UserUnit
                    && pBaseDLI.IsTarget)
                {
                    scale *= sourcePage.UserUnit / basePage.UserUnit;
                }

                BBMatrix transform = BBMatrix.Identity;

                // Only one branch runs. Preview uses PreviewRotation with user offsets,
                // add-to-page handles the base page rotation, and the default is a simple offset.
                if (pPreview)
                {
                    this.PreviewRotation(basePage, sourcePage, transform);
                }
                else if (pAddToActivePage)
                {
                    //Work in reverse
                    int rot = (basePage.Rotate + 360) % 360;
                    // For base rotations 90 and 270 the base width and height swap roles and the
                    // page offset axes swap too. Example: a 612 by 792 base at 90 positions X
                    // against 792. Rotations not listed leave both offsets at 0.
                    switch (rot)
                    {
                        case 0:
                            {
                                xoffset = this.GetXOffset(basePage.Width, sourcePage.Width) + basePage.PageOffset.X;
                                yoffset = this.GetYOffset(basePage.Height, sourcePage.Height) + basePage.PageOffset.Y;
                                break;
                            }
                        case 90:
                            {
                                xoffset = this.GetXOffset(basePage.Height, sourcePage.Width) + basePage.PageOffset.Y;
                                yoffset = this.GetYOffset(basePage.Width, sourcePage.Height) + basePage.PageOffset.X;
                                break;
                            }
                        case 180:
                            {
                                xoffset = this.GetXOffset(basePage.Width, sourcePage.Width) + basePage.PageOffset.X;
                                yoffset = this.GetYOffset(basePage.Height, sourcePage.Height) + basePage.PageOffset.Y;
                                break;
                            }
                        case 270:
                            {
                                xoffset = this.GetXOffset(basePage.Height, sourcePage.Width) + basePage.PageOffset.Y;
                                yoffset = this.GetYOffset(basePage.Width, sourcePage.Height) + basePage.PageOffset.X;
                                break;
                            }
                    }
                    transform.Translate(xoffset, yoffset);
                    // Rotates about the source page center by the base page rotation, so the
                    // placed content matches the rotated base page.
                    transform.RotateAt(rot, new BBPointF(sourcePage.Width / 2, sourcePage.Height / 2));

                }
                else
                {
                    xoffset = this.GetXOffset(basePage.Width, sourcePage.Width);
                    yoffset = this.GetYOffset(basePage.Height, sourcePage.Height);
                    transform.Translate(xoffset, yoffset);
                }

                // Scaling follows the translation. Rotation then turns about the source page
                // center including its page offset.
                transform.Scale((float)scale, (float)scale);

                if (rotation != 0.0f)
                {
                    transform.RotateAt(rotation, new BBPointF(sourcePage.PageOffset.X + (sourcePage.Width / 2), sourcePage.PageOffset.Y + (sourcePage.Height / 2)));
                }

                //End Page Alignment
                if (pPreview)
                {
                    // Flips y for the preview using the base height plus the source page's Y
                    // offset, and shifts by the source page's X offset.
                    return transform * new BBMatrix(1, 0, 0, -1, -sourcePage.PageOffset.X, basePage.Height + sourcePage.PageOffset.Y);
                }
                else
                {
                    return transform;
                }
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err("Error attempting to build Page Alignment matrix ", exception);
            }

            //Just in case errors out

            return BBMatrix.Identity;
        }

        /// <summary>
        /// The framework's layer item with this item's pages, layer settings, placement and
        /// alignment (align points under manual alignment, the matrices under auto alignment), as
        /// the framework's InsertFileData takes it.
        /// </summary>
        public FrameworkLayerItem ToDocumentLayerItem()
        {
            // The default name and color go to the constructor, and the current values are
            // assigned after it. New page lists are made so the framework item does not share this
            // item's list. The enum casts convert by numeric value, so both enum sets must keep
            // the same order.
            FrameworkLayerItem item = new FrameworkLayerItem(null, this.Document, new List<int>(this.Pages), this.ActivePageIndex, this._defaultLayerName, this._defaultLayerColor, this._forceLayerImport, (FrameworkLayerItem.DLIType)this._DLIType);
            item.SelectedPages = new List<int>(this.Pages);
            item.PageRangeType = DradeZa.PageRangeEnum.Custom;
            item.LayerType = (FrameworkLayerItem.LayerTypeEnum)this._layerType;
            item.LayerName = this._layerName;
            item.LayerColor = this._layerColor;
            item.BlendMode = this._blendMode;
            item.Opacity = this._opacity;
            item.BackgroundColor = this._backgroundColor;
            item.Rotation = this._rotation;
            item.Scale = this._scale;
            item.ScaleType = (FrameworkLayerItem.ScaleTypeEnum)this._scaleType;
            item.OffsetUnits = (FrameworkLayerItem.OffsetUnitsEnum)this._offsetUnits;
            item.OffsetX = this._xOffset;
            item.OffsetY = this._yOffset;
            item.OffsetVerticalStart = (FrameworkLayerItem.OffsetVeritcalStartEnum)this._offsetVerticalStart;
            item.OffsetHorizontalStart = (FrameworkLayerItem.OffsetHorizontalStartEnum)this._offsetHorizontalStart;
            item.Region = this._region;
            // Only the data for the active alignment mode is passed on. Align points and matrices
            // are handed over by reference.
            if (this.Parent.AlignmentType == AlignmentEnum.Manual)
                item.AlignPoints = this._alignPoints;
            if (this.Parent.AlignmentType == AlignmentEnum.Auto)
                item.AutoAlignMatrices = this._autoAlignMatrices;
            return item;
        }

        /// <summary>
        /// Bounding rectangle of the region polygon. With no region or fewer than three points, an
        /// empty rectangle is returned.
        /// </summary>
        internal BBRectangleF GetRegionRect()
        {
            if (this._region != null && this._region.Length > 2)
            {
                return GraphicUtil.FindBoundingBoxPoints(this._region);
            }
            else
                return BBRectangleF.Empty;
        }

        /// <summary>
        /// Builds a closed path through the region points in order. Example: four points give three
        /// lines, and CloseFigure adds the fourth back to the start. Returns null for fewer than
        /// three points.
        /// </summary>
        public IPDFGraphicsPath GetRegionPath(DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics)
        {
            if (this._region != null && this._region.Length > 2)
            {
                IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
                for (int i = 1; i < this._region.Length; i++)
                {
                    path.AddLine(this._region[i - 1], this._region[i]);
                }
                path.CloseFigure();
                return path;
            }

            return null;
        }
        /// <summary>
        /// Refreshes the entire display in paging manager on the layers pane
        /// </summary>
        internal void RaiseRefresh()
        {
            // A null property name is the INotifyPropertyChanged convention for telling bindings
            // that every property changed.
            RaisePropertyChanged((string)null);
        }
    }
}
