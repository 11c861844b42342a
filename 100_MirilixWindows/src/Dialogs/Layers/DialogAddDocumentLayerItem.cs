/*
 * Edits a working copy of a document layer item, letting the user pick the source document, how
 * its content maps to layers (new named layer, existing layer, or the source's own layers), its
 * colors, blend mode and opacity, and its rotation, scale and offsets. Init clones the caller's
 * item and must run before the dialog is shown, because every handler dereferences the clone and
 * the overlay dialog. Each control handler writes one value into the clone and calls
 * RefreshDisplay, which rewrites all controls from the clone, while the m_bRefreshing flag stops
 * the events that this raises from writing back. Only a validated OK copies the clone into the
 * caller's item with Apply.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.DropDown;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Utilities;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.Layers
{
    /// <summary> Dialog for adding a document layer</summary>
    public partial class DialogAddDocumentLayerItem : Mirilix.Framework.Dialogs.PagesManagement.DialogPageManBase
    {
        /// <summary>
        /// Owning overlay dialog; it supplies the document list, the existing layer names, unique
        /// layer names, the active page and its size, and document browsing.
        /// </summary>
        private DialogOverlayPages2 m_oOverlayPages;
        /// <summary>
        /// Working clone that every handler edits; the caller's item only sees these edits when
        /// buttonOK_Click calls Apply.
        /// </summary>
        private DocumentLayerItem m_oDocumentLayerItem;
        /// <summary>
        /// The caller's item as passed to Init; it receives Apply on OK and a direct
        /// ReplaceDocument from UpdateReplacedDocument.
        /// </summary>
        private DocumentLayerItem m_oDocumentLayerItemReturn;
        /// <summary>
        /// Reentrancy guard, true while Init or RefreshDisplay set control values, so the change
        /// handlers return at once instead of writing into the clone or recursing into
        /// RefreshDisplay.
        /// </summary>
        private bool m_bRefreshing;
        /// <summary>
        /// When true, Init forces the page selection to Specified and takes the layer name without
        /// looking at the layer type.
        /// </summary>
        private bool m_bAdding;
        /// <summary>
        /// When true, blend is forced to Normal and opacity to 1, and those controls and the manual
        /// position group are disabled.
        /// </summary>
        private bool m_bBaseLayer;
        private readonly IShowMessage _messageManager;

        /// <summary> Constructor</summary>
        public DialogAddDocumentLayerItem(IShowMessage messageManager)
        {
            // Must run first so that every control used below exists.
            InitializeComponent();

            m_oDocumentLayerItem = null;
            m_oDocumentLayerItemReturn = null;
            _messageManager = messageManager;

            // Owner drawing lets comboBoxDocument_DrawItem show file names instead of the items'
            // ToString text.
            comboBoxDocument.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxDocument.DrawItem += comboBoxDocument_DrawItem;

            ColorDropDown.AttachButton(buttonColor, true, true, false, OnButtonColor);
            ColorDropDown.AttachButton(buttonBackgroundColor, true, true, false, OnButtonBackgroundColor);

            // The blend handler casts the selected index to BlendModeEnum and RefreshDisplay casts
            // the enum back to an index, so this list must follow the enum's numeric order;
            // reordering or skipping an entry shifts every mapping.
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.Normal));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.Lighten));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.Multiply));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.Screen));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.Darken));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.HardLight));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.SoftLight));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.Overlay));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.ColorDodge));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.ColorBurn));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.Difference));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.Exclusion));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.Color));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.Hue));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.Saturation));
            comboBoxBlend.Items.Add(new BlendModeItem(GraphicsUtil.BlendModeEnum.Luminosity));
        }

        public bool Init(DialogOverlayPages2 pOverlayPages, DocumentLayerItem pDocumentLayerItem, bool pAdding, bool pBaseLayer)
        {
            // The finally block clears m_bRefreshing even if setup throws, otherwise every later
            // handler would stay silent.
            try
            {
                m_bAdding = pAdding;
                m_bBaseLayer = pBaseLayer;

                // Set so that filling combos and setting SelectedIndex here raises events that the
                // handlers ignore.
                m_bRefreshing = true;

                m_oOverlayPages = pOverlayPages;
                m_oDocumentLayerItemReturn = pDocumentLayerItem;
                // Editing a clone keeps Cancel free of side effects on the caller's item.
                m_oDocumentLayerItem = pDocumentLayerItem.Clone() as DocumentLayerItem;

                // Don't offer 'All' when adding an item, as this normally makes no sense. New item then needs to be edited
                if (pAdding)
                    m_oDocumentLayerItem.SelectedFlags = PageRangeFlags.Specified;

                m_eAllowedPageRanges = RangeGroups.Default;

                // The list is built for this item, and ReplaceDocument rebuilds it after the
                // document changes.
                comboBoxDocument.Items.AddRange(m_oOverlayPages.BuildDocumentsSelectList(m_oDocumentLayerItem));

                if (m_bBaseLayer)
                {
                    groupBoxAppearance.Text += $" [{Mirilix.Core.Localization.CoreLoc.Translated.StrBaseLayer}]";
                    groupBoxPosition.Text += $" [{Mirilix.Core.Localization.CoreLoc.Translated.StrBaseLayer}]";

                    // No blend mode on base layer
                    m_oDocumentLayerItem.BlendMode = GraphicsUtil.BlendModeEnum.Normal;
                    comboBoxBlend.Enabled = false;

                    // No opacity on base layer
                    m_oDocumentLayerItem.Opacity = 1f;
                    numericUpDownOpacity.Enabled = false;
                    // 100 matches the forced Opacity of 1, since opacity is shown as a percentage.
                    numericUpDownOpacity.Value = 100;
                }

                // Must run before the UseExistingLayer branch below, which searches the combo's
                // items for the stored name.
                BuildExistingLayers();

                if (pAdding)
                {
                    textBoxNewLayerName.Text = m_oDocumentLayerItem.LayerName;
                }
                else
                {
                    // Only the two named layer types restore a name; MergeDocumentLayers has a
                    // null name, so both name controls stay empty.
                    switch (m_oDocumentLayerItem.LayerType)
                    {
                        case DocumentLayerItem.LayerTypeEnum.CreateNewLayer:
                            textBoxNewLayerName.Text = m_oDocumentLayerItem.LayerName;
                            break;

                        case DocumentLayerItem.LayerTypeEnum.UseExistingLayer:
                            // Matches by ToString text; if no item matches, SelectedIndex stays -1
                            // and OK rejects the dialog while Existing is checked.
                            for (int i = 0; i < comboBoxExistingLayerName.Items.Count; i++)
                            {
                                if (comboBoxExistingLayerName.Items[i].ToString() == m_oDocumentLayerItem.LayerName)
                                {
                                    comboBoxExistingLayerName.SelectedIndex = i;
                                    break;
                                }
                            }
                            break;
                    }
                }

                // Region selection is tested on the caller's item and turned off for file
                // attachment items.
                buttonSelectRegion.Enabled = pDocumentLayerItem.GetDLIType() != DocumentLayerItem.DLIType.FileAttachment;

                CurrentDocItem = m_oDocumentLayerItem;
            }
            finally
            {
                m_bRefreshing = false;
            }

            // Target items run after the guard is cleared; they keep only the appearance group and
            // lock every layer choice.
            if (m_oDocumentLayerItem.IsTarget)
            {
                groupBoxAppearance.Visible = true;
                groupBoxPosition.Visible   = false;
                radioButtonCreateNew.Enabled = false;
                radioButtonUseSourceLayers.Enabled = false;
                radioButtonExisting.Enabled = false;
                textBoxNewLayerName.Enabled = false;
                comboBoxExistingLayerName.Enabled = false;

                // Keeps the margin that sat below the position group under the appearance group,
                // e.g. Height 500 with position bottom 420 leaves 80, and an appearance bottom of
                // 250 gives a new Height of 330.
                this.Height = groupBoxAppearance.Bottom + (this.Height - groupBoxPosition.Bottom);
            }

            // Must come after the finally block, since RefreshDisplay returns immediately while
            // m_bRefreshing is true.
            RefreshDisplay();

            return true;
        }

        /// <summary>
        /// Build combobox that contains all existing layers in the current document
        /// </summary>
        void BuildExistingLayers()
        {
            // With no existing layers the Existing radio is disabled and the combo stays empty.
            string[] arrExistingLayerNames = m_oOverlayPages.GetExitsingLayers();
            if(arrExistingLayerNames.Length == 0)
            {
                radioButtonExisting.Enabled = false;
                return;
            }

            comboBoxExistingLayerName.Items.AddRange(arrExistingLayerNames);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Refreshes again once the form is visible so controls reflect the clone after layout.
            RefreshDisplay();
        }

        protected override void RefreshDisplay()
        {
            // Setting control values below raises change events whose handlers call back here, and
            // this check ends that recursion.
            if (m_bRefreshing)
                return;
            try
            {
                m_bRefreshing = true;

                // The base refresh also runs inside the guard.
                base.RefreshDisplay();

                // Selects the document by reference; if the clone's document is not in the list,
                // the selection is left as it was.
                foreach (Document doc in comboBoxDocument.Items)
                {
                    if (m_oDocumentLayerItem.Document == doc)
                    {
                        comboBoxDocument.SelectedItem = doc;
                        break;
                    }
                }

                // The layer type picks the checked radio; for target items the name controls stay
                // disabled whatever the type.
                switch (m_oDocumentLayerItem.LayerType)
                {
                    case DocumentLayerItem.LayerTypeEnum.CreateNewLayer:
                        radioButtonCreateNew.Checked = true;
                        textBoxNewLayerName.Enabled = !m_oDocumentLayerItem.IsTarget;
                        comboBoxExistingLayerName.Enabled = false;
                        break;

                    case DocumentLayerItem.LayerTypeEnum.UseExistingLayer:
                        radioButtonExisting.Checked = true;
                        textBoxNewLayerName.Enabled = false;
                        comboBoxExistingLayerName.Enabled = !m_oDocumentLayerItem.IsTarget;
                        break;

                    case DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers:
                        radioButtonUseSourceLayers.Checked = true;
                        textBoxNewLayerName.Enabled = false;
                        comboBoxExistingLayerName.Enabled = false;
                        break;
                }

                // Don't offer to 'Use source layers' for base layer items, as they are flattened to begin with
                radioButtonUseSourceLayers.Enabled = m_oDocumentLayerItem != null && m_oDocumentLayerItem.Document != null && 
                                                     m_oDocumentLayerItem.Document.DocCatalog != null && 
                                                     m_oDocumentLayerItem.Document.DocCatalog.OCProperties != null &&
                                                     m_oDocumentLayerItem.Document.DocCatalog.OCProperties.GetOCGroups().Count > 0 &&
                                                     !m_oDocumentLayerItem.IsTarget;

                buttonColor.BackColor = m_oDocumentLayerItem.LayerColor.ToGDIColor();
                buttonBackgroundColor.BackColor = m_oDocumentLayerItem.BackgroundColor.ToGDIColor();

                // The enum goes through byte to an index, which is correct only while the blend
                // list matches the enum order.
                comboBoxBlend.SelectedIndex = (int)(byte)m_oDocumentLayerItem.BlendMode;
                // Opacity is a fraction shown as a percentage, e.g. 0.35 displays as 35.
                numericUpDownOpacity.Value = (decimal)(m_oDocumentLayerItem.Opacity * 100f);

                // The button toggles meaning: it offers to clear when a region exists and to
                // select one otherwise, matching buttonSelectRegion_Click.
                buttonSelectRegion.Text = (m_oDocumentLayerItem.Region != null) ?
                    CoreLoc.Translated.StrClearRegion : CoreLoc.Translated.StrSelectRegion;

                // Alignment points replace manual placement, so rotation, scale and offset
                // controls are hidden and only the alignment label and clear button remain; the
                // group stays enabled even for a base layer.
                if (m_oDocumentLayerItem.AlignPoints != null)
                {
                    groupBoxPosition.Enabled = true;

                    labelAlignmentSet.Visible = true;
                    buttonClearAlignment.Visible = true;

                    labelRotation.Visible = false;
                    labelScale.Visible = false;

                    labelOffsetX.Visible = false;
                    labelOffsetY.Visible = false;

                    numericUpDownRotation.Visible = false;
                    numericUpDownScale.Visible = false;

                    comboBoxScaleRelative.Visible = false;

                    numericUpDownOffsetX.Visible = false;
                    comboBoxOffsetUnits.Visible = false;
                    labelOffsetYUnits.Visible = false;
                    comboBoxOffsetXFrom.Visible = false;

                    numericUpDownOffsetY.Visible = false;
                    comboBoxOffsetYFrom.Visible = false;

                    labelFromX.Visible = false;
                    labelFromY.Visible = false;
                }
                else
                {
                    labelAlignmentSet.Visible = false;
                    buttonClearAlignment.Visible = false;

                    labelRotation.Visible = true;
                    labelScale.Visible = true;

                    labelOffsetX.Visible = true;
                    labelOffsetY.Visible = true;

                    numericUpDownRotation.Visible = true;
                    numericUpDownScale.Visible = true;

                    comboBoxScaleRelative.Visible = true;

                    numericUpDownOffsetX.Visible = true;
                    comboBoxOffsetUnits.Visible = true;
                    labelOffsetYUnits.Visible = true;
                    comboBoxOffsetXFrom.Visible = true;

                    numericUpDownOffsetY.Visible = true;
                    comboBoxOffsetYFrom.Visible = true;

                    labelFromX.Visible = true;
                    labelFromY.Visible = true;

                    // NumericUpDown.Value throws when outside Minimum and Maximum, so stored
                    // values must stay within the designer ranges: rotation -360 to 360, scale
                    // 0.01 to 10, offsets -50000 to 50000.
                    numericUpDownRotation.Value = (decimal)m_oDocumentLayerItem.Rotation;
                    
                    // Scale is shown relative to the active page size, and
                    // numericUpDownScale_ValueChanged stores it back with the same width and
                    // height.
                    numericUpDownScale.Value = (decimal)m_oDocumentLayerItem.ScaleFormated(m_oOverlayPages.ActivePageWidth, m_oOverlayPages.ActivePageHeight);
                    comboBoxScaleRelative.SelectedIndex = (byte)m_oDocumentLayerItem.ScaleType;

                    numericUpDownOffsetX.Value = (decimal)m_oDocumentLayerItem.OffsetXFormatted (m_oOverlayPages.ActivePageWidth);
                    comboBoxOffsetUnits.SelectedIndex = (byte)m_oDocumentLayerItem.OffsetUnits;
                    // A single units combo serves both axes, and the Y label only mirrors its
                    // text.
                    labelOffsetYUnits.Text = comboBoxOffsetUnits.Text;
                    comboBoxOffsetXFrom.SelectedIndex = (byte)m_oDocumentLayerItem.OffsetHorizontalStart;

                    numericUpDownOffsetY.Value = (decimal)m_oDocumentLayerItem.OffsetYFormatted(m_oOverlayPages.ActivePageHeight);
                    comboBoxOffsetYFrom.SelectedIndex = (byte)m_oDocumentLayerItem.OffsetVerticalStart;

                    // The manual position controls stay read-only for a base layer.
                    groupBoxPosition.Enabled = !m_bBaseLayer;
                }
            }
            finally
            {
                m_bRefreshing = false;
            }
        }

        /// <summary>
        /// Replaces the clone's document, resets its layout against the active page, refreshes the
        /// pages list, gives it a fresh unique layer name and rebuilds the document list, in that
        /// order.
        /// </summary>
        private void ReplaceDocument(Document pDoc)
        {
            m_oDocumentLayerItem.ReplaceDocument(pDoc);
            m_oDocumentLayerItem.ResetLayerItem(m_oOverlayPages.ActivePage, false);
            UpdatePagesDropDown();

            // Setting the text raises textBoxNewLayerName_TextChanged outside the guard, which
            // already stores the name and refreshes; the next line stores it again directly.
            textBoxNewLayerName.Text = m_oOverlayPages.GetUniqueLayerName(m_oDocumentLayerItem.Document);
            m_oDocumentLayerItem.LayerName = textBoxNewLayerName.Text;

            // The list is rebuilt because it is built from the item, whose document just changed.
            comboBoxDocument.Items.Clear();
            comboBoxDocument.Items.AddRange(m_oOverlayPages.BuildDocumentsSelectList(m_oDocumentLayerItem));

            RefreshDisplay();

            // If the document just reset no longer contains OCGroups, user
            // can no longer select radioButtonUseSourceLayers
            if (!radioButtonUseSourceLayers.Enabled && radioButtonUseSourceLayers.Checked)
                radioButtonCreateNew.Checked = true;
        }

        /// <summary>
        /// Acts only when pDocItem is this dialog's working clone by reference, the document is
        /// non-null and extraction is allowed; both the caller's item and the clone get the new
        /// document.
        /// </summary>
        internal void UpdateReplacedDocument(PageRangeDocItem pDocItem, Document pDoc)
        {
            if (m_oDocumentLayerItem == pDocItem && pDoc != null && pDoc.DocSecurityFlags.CanExtract)
            {
                m_oDocumentLayerItemReturn.ReplaceDocument(pDoc);
                ReplaceDocument(pDoc);
            }
        }

        private void comboBoxDocument_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            Document pDoc = comboBoxDocument.SelectedItem as Document;
            ReplaceDocument(pDoc);
            RefreshDisplay();
        }

        /// <summary>
        /// Shared by all three layer radios; CheckedChanged fires for the button being unchecked
        /// too, so the code reads which radio is checked instead of using sender.
        /// </summary>
        private void radioButtonCreateNew_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            if (radioButtonCreateNew.Checked)
            {
                m_oDocumentLayerItem.LayerType = DocumentLayerItem.LayerTypeEnum.CreateNewLayer;
                m_oDocumentLayerItem.LayerName = textBoxNewLayerName.Text;
            }
            else if(radioButtonExisting.Checked)
            {
                m_oDocumentLayerItem.LayerType = DocumentLayerItem.LayerTypeEnum.UseExistingLayer;
                m_oDocumentLayerItem.LayerName = comboBoxExistingLayerName.Text;
            }
            else if(radioButtonUseSourceLayers.Checked)
            {
                m_oDocumentLayerItem.LayerType = DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers;
                // Merging keeps the source's own layers, so no single layer name applies.
                m_oDocumentLayerItem.LayerName = null;
            }

            RefreshDisplay();
        }

        private void OnButtonColor(Color pColor)
        {
            if (m_bRefreshing)
                return;

            // Converts the picked GDI color to the item's color type; RefreshDisplay then repaints
            // the button from the stored value.
            m_oDocumentLayerItem.LayerColor = pColor.ToBBColor();
            RefreshDisplay();
        }

        private void OnButtonBackgroundColor(Color pColor)
        {
            if (m_bRefreshing)
                return;

            m_oDocumentLayerItem.BackgroundColor = pColor.ToBBColor();
            RefreshDisplay();
        }

        private void textBoxNewLayerName_TextChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            m_oDocumentLayerItem.LayerName = textBoxNewLayerName.Text;
            RefreshDisplay();
        }

        private void comboBoxExistingLayerName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            m_oDocumentLayerItem.LayerName = comboBoxExistingLayerName.Text;
            RefreshDisplay();
        }

        private void comboBoxBlend_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            m_oDocumentLayerItem.BlendMode = (GraphicsUtil.BlendModeEnum)comboBoxBlend.SelectedIndex;
            RefreshDisplay();
        }

        private void numericUpDownOpacity_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            // The percentage becomes a fraction, e.g. 75 stores 0.75.
            m_oDocumentLayerItem.Opacity = (float)numericUpDownOpacity.Value / 100;
            RefreshDisplay();
        }

        private void numericUpDownRotation_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            m_oDocumentLayerItem.Rotation = (float)numericUpDownRotation.Value;
            RefreshDisplay();
        }

        private void numericUpDownScale_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            // Inverse of ScaleFormated, using the same active page width and height as
            // RefreshDisplay.
            m_oDocumentLayerItem.SetScaleFormated(m_oOverlayPages.ActivePageWidth, m_oOverlayPages.ActivePageHeight, (float)numericUpDownScale.Value);
            RefreshDisplay();
        }

        private void comboBoxScaleRelative_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            // Goes through byte to the enum, so the designer items must follow ScaleTypeEnum's
            // order; the same holds for the unit and start combos below.
            m_oDocumentLayerItem.ScaleType = (DocumentLayerItem.ScaleTypeEnum)(byte)comboBoxScaleRelative.SelectedIndex;

            RefreshDisplay();
        }

        private void numericUpDownOffsetX_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            m_oDocumentLayerItem.SetOffsetXFormatted (m_oOverlayPages.ActivePageWidth, (float)numericUpDownOffsetX.Value);
            RefreshDisplay();
        }

        private void comboBoxOffsetUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            // RefreshDisplay then shows both offsets again through the formatted getters and
            // copies the new unit text to the Y label.
            m_oDocumentLayerItem.OffsetUnits = (DocumentLayerItem.OffsetUnitsEnum)(byte)comboBoxOffsetUnits.SelectedIndex;

            RefreshDisplay();
        }

        private void comboBoxOffsetXFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            m_oDocumentLayerItem.OffsetHorizontalStart = (DocumentLayerItem.OffsetHorizontalStartEnum)(byte)comboBoxOffsetXFrom.SelectedIndex;

            RefreshDisplay();
        }

        private void numericUpDownOffsetY_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            m_oDocumentLayerItem.SetOffsetYFormatted(m_oOverlayPages.ActivePageHeight, (float)numericUpDownOffsetY.Value);
            RefreshDisplay();
        }

        private void comboBoxOffsetYFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            m_oDocumentLayerItem.OffsetVerticalStart = (DocumentLayerItem.OffsetVeritcalStartEnum)(byte)comboBoxOffsetYFrom.SelectedIndex;

            RefreshDisplay();
        }

        private void buttonRegion_Click(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;
        }

        private void buttonReset_Click(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            // Unlike ReplaceDocument, which passes false, this reset passes true, and it also
            // generates a new unique layer name.
            m_oDocumentLayerItem.ResetLayerItem(m_oOverlayPages.ActivePage, true);

            textBoxNewLayerName.Text = m_oOverlayPages.GetUniqueLayerName(m_oDocumentLayerItem.Document);
            m_oDocumentLayerItem.LayerName = textBoxNewLayerName.Text;

            RefreshDisplay();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // With focus in the pages combo, the name box or a numeric field the click most likely
            // came from Enter, so the dialog stays open; a real mouse click moves focus to the
            // button first.
            if(ActiveControl == comboBoxPages || 
                ActiveControl == textBoxNewLayerName || 
                ActiveControl is NumericUpDown)
            {
                //Likely the enter key is pressed, cancel this event
                DialogResult = DialogResult.None;
                return;
            }

            // Checks run in order: pages, then new layer name, then existing layer selection; the
            // first failure shows its message and resets DialogResult to None to keep the dialog
            // open.
            if (m_oDocumentLayerItem.Pages.Count == 0)
            {
                _messageManager.DoErrorMessage(CoreLoc.Translated.StrInvalidPageRange);
                DialogResult = DialogResult.None;
                return;
            }

            if (radioButtonCreateNew.Checked && string.IsNullOrEmpty(textBoxNewLayerName.Text))
            {
                _messageManager.DoErrorMessage(CoreLoc.Translated.StrNoLayerName);
                DialogResult = DialogResult.None;
                return;
            }

            if(radioButtonExisting.Checked && comboBoxExistingLayerName.SelectedIndex < 0)
            {
                _messageManager.DoErrorMessage(CoreLoc.Translated.StrNoExistingLayerSelected);
                DialogResult = DialogResult.None;
                return;
            }

            // Reached only after every check passes, and it is the only place the working clone
            // reaches the caller's item.
            m_oDocumentLayerItemReturn.Apply(m_oDocumentLayerItem);
        }

        public bool AddingDocumentLayerItem
        {
            get
            {
                return m_bAdding;
            }
        }

        /// <summary>
        /// Returns the working clone, not the caller's item.
        /// </summary>
        public DocumentLayerItem DocumentLayerItem
        {
            get
            {
                return m_oDocumentLayerItem;
            }
        }

        /// <summary>
        /// Returns the caller's item, which holds the edits only after a successful OK.
        /// </summary>
        public DocumentLayerItem DocumentLayerItemReturn
        {
            get
            {
                return m_oDocumentLayerItemReturn;
            }
        }

        private void comboBoxDocument_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                // Get the item to be drawn
                Document pDoc = null;
                // Index is -1 when there is nothing to draw, such as an empty list, and then
                // nothing is painted.
                if (e.Index > -1)
                    pDoc = comboBoxDocument.Items[e.Index] as Document;

                if (pDoc != null)
                {
                    // Draw background and focus rectangle, then the document's file name
                    e.DrawBackground();
                    e.DrawFocusRectangle();
                    e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

                    Color pTextColor = e.ForeColor;
                    if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                    {
                        // Disabled items use the system gray text color, matching other disabled
                        // controls.
                        pTextColor = SystemColors.GrayText;
                    }

                    // To support font scaling with no distortion we must use GDI DrawText here and pass some parameters
                    // to make the output look like Graphics.DrawString (which introduces distortion with heavy font scaling)
                    if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
                    {
                        TextFormatFlags pTextFormatFlags =
                            TextFormatFlags.Default |
                            TextFormatFlags.VerticalCenter |
                            TextFormatFlags.PreserveGraphicsClipping |
                            TextFormatFlags.PreserveGraphicsTranslateTransform;

                        string strText = Path.GetFileName(pDoc.FileName);

                        Rectangle pBounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);

                        // Draw the text with DrawText
                        TextRenderer.DrawText(e.Graphics, strText, e.Font, pBounds, pTextColor, pTextFormatFlags);
                    }
                    else
                    {
                        TextFormatFlags pTextFormatFlags =
                            TextFormatFlags.Default |
                            TextFormatFlags.EndEllipsis |
                            TextFormatFlags.VerticalCenter |
                            TextFormatFlags.PreserveGraphicsClipping |
                            TextFormatFlags.PreserveGraphicsTranslateTransform;

                        string strText = pDoc.FileName;

                        Rectangle pBounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);

                        // Draw the text with DrawText
                        TextRenderer.DrawText(e.Graphics, strText, e.Font, pBounds, pTextColor, pTextFormatFlags);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported rather than rethrown, because an exception inside a paint
                // handler would disturb drawing of the combo.
                PDFUtil.Report.Err(ex);
            }
        }

        private void buttonBrowseDocument_Click(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            Document pCurrentDoc = m_oDocumentLayerItem.Document;

            List<Document> pDocsToProcess = new List<Document>();
            // A false result means the browse was cancelled and nothing changes.
            if (!m_oOverlayPages.BrowseDocument(pCurrentDoc, pDocsToProcess, false))
                return;

            // Only a single selected document that differs from the current one replaces it;
            // several documents or the same one are ignored.
            if (pDocsToProcess.Count == 1 && m_oDocumentLayerItem.Document != pDocsToProcess[0])
            {
                // This DocumentLayerItem's base doc is changed
                ReplaceDocument(pDocsToProcess[0]);
            }
        }

        private void buttonClearAlignment_Click(object sender, EventArgs e)
        {
            // Clearing alignment brings back the manual rotation, scale and offset controls on the
            // next refresh.
            m_oDocumentLayerItem.AlignPoints = null;

            RefreshDisplay();
        }

        private void buttonSelectRegion_Click(object sender, EventArgs e)
        {
            if (m_oDocumentLayerItem.Region != null)
            {
                m_oDocumentLayerItem.Region = null;
                RefreshDisplay();
            }
            else
            {
                // Setting DialogResult closes the modal dialog with Retry; the clone is not
                // applied on this path, since Apply only runs in buttonOK_Click.
                DialogResult = DialogResult.Retry;
            }
        }
    }
}
