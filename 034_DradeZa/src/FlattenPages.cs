using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;


namespace DradeZa
{
    public class FlattenMarkupPopupPropertiyItem
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FlattenMarkupPopupPropertiyItem(int pIndex, bool pChecked)
        {
            this.Index = pIndex;
            this.Checked = pChecked;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the row index of the checkbox item.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the checkbox state of the item.
        /// </summary>
        public bool Checked { get; set; }

        #endregion
    }

    /// <summary>
    /// Options for the popup shown when markups are flattened, such as which properties are listed
    /// and whether a popup layer is offered.
    /// </summary>
    public class FlattenMarkupPopup
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FlattenMarkupPopup(bool pShowPropertiesInPopup, Dictionary<string, FlattenMarkupPopupPropertiyItem> pProperties, bool pIncludePopupLayerOption, MarkupPropertyLookupHandler pLookupHandler = null)
        {
            this.ShowPropertiesInPopup = pShowPropertiesInPopup;
            this.Properties = pProperties;
            this.IncludePopupLayerOption = pIncludePopupLayerOption;
            this.LookupHandler = pLookupHandler;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the option to show the properties of the flatten markup in the popup.
        /// </summary>
        public bool ShowPropertiesInPopup { get; set; }

        /// <summary>
        /// Gets or sets the properties options of the flatten markup.
        /// </summary>
        public Dictionary<string, FlattenMarkupPopupPropertiyItem> Properties { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the flatten markup will include the popup layer option.
        /// </summary>
        public bool IncludePopupLayerOption { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the flatten markup popup will be able to query for a markup's property.
        /// </summary>
        public MarkupPropertyLookupHandler LookupHandler { get; set; }

        #endregion
    }

    // Intermediate results that need to live across flattening phases.
    internal class FlattenPageResults
    {
        // HyperLinkActions
        public List<Page.AHyperlinkFlattenItem> Actions;

        // FileAttachments
        public List<Page.FileAttachmentFlattenedItem> Attachments;

        // Annotation Dictionary
        public PDFArray AnnotList;

        // Content builder used to construct the flattened stream.
        public PDFContentBuilder Pcb;

        // flatting textform for LayerTextPopup
        public FormObject LayerTextForm;

        // For making "unique" dict entries.
        public string LayerTextFormResource;

        // Progress counter
        public float Progress;

        // Handles the progress when nested annotations are being flattened as well
        public float ProgressFactor;

        // Resulting layer from the call.
        public OCGroup OcGroup;

        /// <summary>
        /// The number of annotations handled so far, used with Progress.
        /// </summary>
        public int CurrAnnCount;

        /// <summary>
        /// Constructor.
        /// </summary>
        public FlattenPageResults()
        {
            Actions = new List<Page.AHyperlinkFlattenItem>();
            Attachments = new List<Page.FileAttachmentFlattenedItem>();
            Pcb = new PDFContentBuilder();
            AnnotList = new PDFArray();
            LayerTextForm = null;
            LayerTextFormResource = null;
            CurrAnnCount = 0;
            Progress = 0.0f;
        }
    }

    /// <summary>
    /// Being a struct, it is copied by value, but copies still share the same list instances.
    /// </summary>
    public struct FlattenLayerOptions
    {
        public FlattenLayerOptions(bool createLayer, List<string> layerNames,
                                bool unflattenLayerNone, List<IOCGroup> unflattenLayers)
        {
            CreateLayer = createLayer;
            LayerNames = layerNames;
            UnflattenLayerNone = unflattenLayerNone;
            UnflattenLayers = unflattenLayers;
        }
        public bool CreateLayer;
        public List<string> LayerNames;
        public bool UnflattenLayerNone;
        public List<IOCGroup> UnflattenLayers;
    }
}
