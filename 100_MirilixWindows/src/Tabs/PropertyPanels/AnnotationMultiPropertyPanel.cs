/*
 * Builds and drives a property panel that edits a selection of several annotations at once,
 * extending AnnotationPropertyPanel and acting as the container for its line style and hatch
 * combos. The constructor first creates the designer controls, then localizes every caption, fills
 * the start and end line-end lists, wires renderers, scale combos and colour pickers, and
 * subscribes to document-wide group and ungroup events. The colour handlers write the kind of the
 * latest edit into m_eValidProperty before calling UpdateAnnotation, so that field is the state
 * every edit passes through. The group and ungroup handlers ignore other documents and otherwise
 * call RefreshDisplay, which hands the work to RefreshDisplay_Invoked through the core invoker.
 */
using Mirilix.Core;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.ViewModel.Core.Properties;
using Mirilix.Types.Core;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Support.Renderers;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Mirilix.Windows.Tabs.PropertyPanels.Line;
using Mirilix.Windows.Tabs.PropertyPanels.UserControls;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WinForms;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Utilities.DropDown;

using System; 
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

using Keys = System.Windows.Input.Key;

using KeyPressEventArgs = System.Windows.Forms.KeyPressEventArgs;

using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;

using UserControl = System.Windows.Forms.UserControl;

using FormStartPosition = System.Windows.Forms.FormStartPosition;

using System.Linq.Expressions;

namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using Redline = Mirilix.Framework.Redline;
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;
    using ComboBoxItems = Mirilix.Windows.Support.Annotations.ComboBoxItems;
    public partial class AnnotationMultiPropertyPanel : AnnotationPropertyPanel, IAnnotationPropertyProvider, ILineStyleComboContainer, IHatchComboContainer
    {
        /// <summary>
        /// Records which kind of property the user touched last; set to None in the constructor and
        /// to Color or ColorFill by the colour handlers right before UpdateAnnotation runs.
        /// </summary>
        private AnnotationPropertyManager.ValidPropertyEnu m_eValidProperty;
        /// <summary>
        /// Taken from Revu.Application in the constructor, before SetupFontComboBoxes runs.
        /// </summary>
        private AnnotationPropertyManager m_oAnnotationPropertyManager;
        /// <summary>
        /// Set to false at construction; nothing shown here sets it to true.
        /// </summary>
        private bool m_bLabelAllowed;
        /// <summary>
        /// Starts as None, set before LineSetManager.InitializeCombo is called on
        /// comboBoxLineStyle.
        /// </summary>
        private LineSetManager.LineSetLoadState m_eLineState;
        /// <summary>
        /// Starts as false, set before HatchSetManager.InitializeCombo is called on comboBoxHatch.
        /// </summary>
        private bool m_bHatchComboLoaded;
        /// <summary>
        /// Cleared to null at construction, so no measurement annotation is held until one is
        /// assigned.
        /// </summary>
        private AnnotationMarkup m_oMeasurement;
        /// <summary>
        /// Starts as true, so segment text updates are enabled from construction on.
        /// </summary>
        private bool m_bCanUpdateSegmentText;
        /// <summary>
        /// Readonly, so it is assigned once, as the constructor's last step.
        /// </summary>
        private readonly IShowMessage _messageManager;
        private IContainer components;
        private BBColorPickerButton buttonTransparentColor;
        private BBLabel labelTransparentColor;
        /// <summary>
        /// Filled in the constructor with the same ten translated line-end names, in the same
        /// order, as comboBoxEnd.
        /// </summary>
        private BBDropDown comboBoxStart;
        private BBLabel labelStart;
        private BBDropDown comboBoxEnd;
        private BBLabel labelEnd;
        protected BBLabel labelFontStyle;
        public NorraReltrip toolStripFontStyle;
        public NorraReltripButton toolStripButtonFontBold;
        public NorraReltripButton toolStripButtonFontItalic;
        protected BBLabel labelJustify;
        public NorraReltrip toolStripTextAlign;
        public NorraReltripButton toolStripButtonAlignLeft;
        public NorraReltripButton toolStripButtonAlignCenter;
        public NorraReltripButton toolStripButtonAlignRight;
        protected BBLabel labelFont;
        protected BBDropDown comboBoxFont;
        /// <summary>
        /// Gets the entitlement service and a FontSizeUpdated handler in SetupFontComboBoxes, and
        /// is registered there as a focus stealer.
        /// </summary>
        protected ComboBoxFontSize comboBoxFontSize;
        protected BBLabel labelFontSize;
        private BBButton buttonGroup;
        private NorraReltripButton toolStripButtonFontUnderline;
        private NorraReltripButton toolStripButtonFontStrikeThrough;
        private NorraReltripSeparator toolStripSeparatorFont;
        private NorraReltripButton toolStripButtonFontSuperscript;
        private NorraReltripButton toolStripButtonFontSubscript;
        private BBColorPickerButton buttonTextColor;
        private BBLabel labelTextColor;
        private BBPanel panelAlignmentHolder;
        private BBPanel panelStyleHolder;
        private BBButton buttonChangeMultipleColors;
        private BBNumericUpDown numericUpDownMaskTolerance;
        private BBLabel labelMaskPlusMinus;
        private BBLabel labelFillOpacity;
        private BBNumericUpDown numericUpDownFillOpacity;
        private BBCheckBox checkBoxShowCaption;
        private BBCheckBox checkBoxBlendMode;
        private BBLabel labelLineStyle;
        private ComboBoxTallItems comboBoxLineStyle;
        private BBColorPickerButton buttonHatchColor;
        private BBNumericUpDown numericUpDownHatchScale;
        private BBLabel labelHatchScale;
        private BBLabel labelHatch;
        private ComboBoxTallItems comboBoxHatch;
        private BBCheckBox checkBoxAutoFontSize;
        private NorraReltripSeparator toolStripSeparatorAlignment;
        private NorraReltripButton toolStripButtonVAlignTop;
        private NorraReltripButton toolStripButtonVAlignMiddle;
        private NorraReltripButton toolStripButtonVAlignBottom;
        private BBCheckBox checkBoxCloudInvert;
        protected BBLabel labelCloudSize;
        private BBNumericUpDown numericUpDownCloudSize;
        private BBDropDown comboBoxEndScale;
        private BBDropDown comboBoxStartScale;
        private BBButton buttonEdit;
        private BBContextMenuStrip contextMenuStripShowCaption;
        private NorraReltripMenuItem labelToolStripMenuItem;
        private NorraReltripMenuItem lengthToolStripMenuItem;
        private NorraReltripMenuItem areaToolStripMenuItem;
        private NorraReltripMenuItem volumeToolStripMenuItem;
        private NorraReltripMenuItem depthToolStripMenuItem;
        private NorraReltripMenuItem wallAreaToolStripMenuItem;
        private NorraReltripMenuItem widthToolStripMenuItem;
        private NorraReltripMenuItem heightToolStripMenuItem;
        private NorraReltripMenuItem diameterToolStripMenuItem;
        private NorraReltripMenuItem slopeToolStripMenuItem;
        private NorraReltripMenuItem riseDropToolStripMenuItem;
        private NorraReltripMenuItem angleToolStripMenuItem;
        private BBRadioButton radioButtonAlignHorizontal;
        private BBRadioButton radioButtonAlignOnSegment;
        private BBCheckBox checkBoxShowSegmentValues;
        private NorraReltripMenuItem arcToolStripMenuItem;
        private BBLabel labelColor;
        private BBColorPickerButton buttonColor;
        private AnnotationBorderThicknessNumericUpDown numericUpDownThickness;
        private BBLabel labelThickness;
        private BBNumericUpDown numericUpDownOpacity;
        private BBLabel labelOpacity;
        private BBColorPickerButton buttonFillColor;
        private BBLabel labelFillColor;
        private BBTableLayout bbTableLayout1;

        /// <summary>
        /// InitializeComponent must come first because every later line reads or changes controls
        /// it creates; the event subscriptions come after the combos are set up, so a handler
        /// cannot fire against a half-built panel.
        /// </summary>
        public AnnotationMultiPropertyPanel(IShowMessage messageManager)
        {
            InitializeComponent();
            // Runs after InitializeComponent so the designer controls already exist when it runs.
            InitializeMultiControls();

            // remove the set as default button from the old form
            bbTableLayoutOptions.Controls.Remove(buttonSetAsDefault);

            // set the position of our button group ungroup button
            bbTableLayoutOptions.Controls.Add(buttonGroup, 0, 1);
            // AutoSize together with anchoring to left, right and top lets the group button
            // stretch across its table cell at column 0, row 1 instead of keeping a fixed designer
            // width.
            buttonGroup.AutoSize = true;
            buttonGroup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // Every caption is reassigned at run time from CoreLoc.Translated, except the mask
            // tolerance sign label, which comes from CoreLoc.Regional.
            labelColor.Text = CoreLoc.Translated.StrColorColon;
            labelFillColor.Text = CoreLoc.Translated.StrFillColorColon;
            labelOpacity.Text = CoreLoc.Translated.StrOpacityColon;
            labelThickness.Text = CoreLoc.Translated.StrLineWidthColon;
            angleToolStripMenuItem.Text = CoreLoc.Translated.StrAngle;
            arcToolStripMenuItem.Text = CoreLoc.Translated.StrArc;
            areaToolStripMenuItem.Text = CoreLoc.Translated.StrArea;
            buttonChangeMultipleColors.Text = CoreLoc.Translated.StrChangeColorsEllipsis;
            buttonEdit.Text = CoreLoc.Translated.StrEdit;
            buttonGroup.Text = CoreLoc.Translated.StrFeatureUngroup;
            checkBoxAutoFontSize.Text = CoreLoc.Translated.StrAuto;
            checkBoxBlendMode.Text = CoreLoc.Translated.StrHighlight;
            checkBoxCloudInvert.Text = CoreLoc.Translated.StrInvert;
            checkBoxShowCaption.Text = CoreLoc.Translated.StrShowCaption;
            checkBoxShowSegmentValues.Text = CoreLoc.Translated.StrShowSegmentValues;
            depthToolStripMenuItem.Text = CoreLoc.Translated.StrDepth;
            diameterToolStripMenuItem.Text = CoreLoc.Translated.StrDiameter;
            heightToolStripMenuItem.Text = CoreLoc.Translated.StrHeight;
            labelCloudSize.Text = CoreLoc.Translated.StrSizeColon;
            labelEnd.Text = CoreLoc.Translated.StrEndColon;
            labelFillOpacity.Text = CoreLoc.Translated.StrFillOpacityColon;
            labelFont.Text = CoreLoc.Translated.StrFontColon;
            labelFontSize.Text = CoreLoc.Translated.StrFontSizeColon;
            labelFontStyle.Text = CoreLoc.Translated.StrFontStyleColon;
            labelHatch.Text = CoreLoc.Translated.StrHatchColon;
            labelHatchScale.Text = CoreLoc.Translated.StrScaleColon;
            labelJustify.Text = CoreLoc.Translated.StrAlignmentColon;
            labelLineStyle.Text = CoreLoc.Translated.StrStyleColon;
            labelMaskPlusMinus.Text = CoreLoc.Regional.Str117;
            labelStart.Text = CoreLoc.Translated.StrStartColon;
            labelTextColor.Text = CoreLoc.Translated.StrFontColorColon;
            labelToolStripMenuItem.Text = CoreLoc.Translated.StrAutoCompleteCategoryLabel;
            labelTransparentColor.Text = CoreLoc.Translated.StrMaskColorColon;
            lengthToolStripMenuItem.Text = CoreLoc.Translated.StrFeatureMeasureLength;
            radioButtonAlignHorizontal.Text = CoreLoc.Translated.StrAlignHorizontally;
            radioButtonAlignOnSegment.Text = CoreLoc.Translated.StrAlignToSegment;
            riseDropToolStripMenuItem.Text = CoreLoc.Translated.StrRiseDrop;
            slopeToolStripMenuItem.Text = CoreLoc.Translated.StrSlope;
            toolStripButtonAlignCenter.Text = CoreLoc.Translated.StrCenterAlignment;
            toolStripButtonAlignLeft.Text = CoreLoc.Translated.StrLeftAlignment;
            toolStripButtonAlignRight.Text = CoreLoc.Translated.StrRightAlignment;
            toolStripButtonFontBold.Text = CoreLoc.Translated.StrBold;
            toolStripButtonFontItalic.Text = CoreLoc.Translated.StrItalic;
            toolStripButtonFontStrikeThrough.Text = CoreLoc.Translated.StrStrikethrough;
            toolStripButtonFontSubscript.Text = CoreLoc.Translated.StrSubscript;
            toolStripButtonFontSuperscript.Text = CoreLoc.Translated.StrSuperscript;
            toolStripButtonFontUnderline.Text = CoreLoc.Translated.StrUnderline;
            toolStripButtonVAlignBottom.Text = CoreLoc.Translated.StrAlignBottom;
            toolStripButtonVAlignMiddle.Text = CoreLoc.Translated.StrAlignMiddle;
            toolStripButtonVAlignTop.Text = CoreLoc.Translated.StrAlignTop;
            volumeToolStripMenuItem.Text = CoreLoc.Translated.StrFeatureMeasureVolume;
            wallAreaToolStripMenuItem.Text = CoreLoc.Translated.StrWallArea;
            widthToolStripMenuItem.Text = CoreLoc.Translated.StrWidth;

            // Items are cleared before adding so the list holds exactly these ten entries,
            // whatever the designer put in it; keeping the same order in both combos means an
            // index names the same end type in start and end.
            comboBoxEnd.Items.Clear();
            comboBoxEnd.Items.Add(CoreLoc.Translated.StrBlendModeNone);
            comboBoxEnd.Items.Add(CoreLoc.Translated.StrOpen);
            comboBoxEnd.Items.Add(CoreLoc.Translated.StrClosed);
            comboBoxEnd.Items.Add(CoreLoc.Translated.StrOpenReversed);
            comboBoxEnd.Items.Add(CoreLoc.Translated.StrClosedReversed);
            comboBoxEnd.Items.Add(CoreLoc.Translated.StrButt);
            comboBoxEnd.Items.Add(CoreLoc.Translated.StrDiamond);
            comboBoxEnd.Items.Add(CoreLoc.Translated.StrRound);
            comboBoxEnd.Items.Add(CoreLoc.Translated.StrSquare);
            comboBoxEnd.Items.Add(CoreLoc.Translated.StrSlash);

            comboBoxStart.Items.Clear();
            comboBoxStart.Items.Add(CoreLoc.Translated.StrBlendModeNone);
            comboBoxStart.Items.Add(CoreLoc.Translated.StrOpen);
            comboBoxStart.Items.Add(CoreLoc.Translated.StrClosed);
            comboBoxStart.Items.Add(CoreLoc.Translated.StrOpenReversed);
            comboBoxStart.Items.Add(CoreLoc.Translated.StrClosedReversed);
            comboBoxStart.Items.Add(CoreLoc.Translated.StrButt);
            comboBoxStart.Items.Add(CoreLoc.Translated.StrDiamond);
            comboBoxStart.Items.Add(CoreLoc.Translated.StrRound);
            comboBoxStart.Items.Add(CoreLoc.Translated.StrSquare);
            comboBoxStart.Items.Add(CoreLoc.Translated.StrSlash);

            // These image names pick each toolbar button's icon; the text assigned above stays on
            // the button as well.
            toolStripButtonFontBold.ImageName = "Bold";
            toolStripButtonFontItalic.ImageName = "Italic";
            toolStripButtonFontUnderline.ImageName = "TextUnderline";
            toolStripButtonFontStrikeThrough.ImageName = "TextStrikeout";
            toolStripButtonFontSuperscript.ImageName = "TextSuperscript";
            toolStripButtonFontSubscript.ImageName = "TextSubscript";
            toolStripButtonAlignLeft.ImageName = "TextAlignLeft";
            toolStripButtonAlignCenter.ImageName = "TextAlignCenter";
            toolStripButtonAlignRight.ImageName = "TextAlignRight";
            toolStripButtonVAlignTop.ImageName = "TextVAlignTop";
            toolStripButtonVAlignMiddle.ImageName = "TextVAlignMiddle";
            toolStripButtonVAlignBottom.ImageName = "TextVAlignBottom";

            // No measurement is held and segment text updates are allowed from the start.
            m_oMeasurement = null;
            m_bCanUpdateSegmentText = true;

            // The panel header shows the translated multiple-properties caption.
            PanelCaption = CoreLoc.Translated.StrMultipleProperties;

            //Make sure our Valid property is set to none first
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.None;

            //We want custom renderers because we are showing annotations off of documents, not the main panel
            LineEndRenderer lineEndRenderer  = new LineEndRenderer();

            // One LineEndRenderer instance is shared by the selected-item and drop-down slots of
            // both line-end combos.
            comboBoxStart.SelectedItemRenderer =  lineEndRenderer;

            comboBoxStart.DropDownItemRenderer = lineEndRenderer;

            comboBoxEnd.SelectedItemRenderer = lineEndRenderer;

            comboBoxEnd.DropDownItemRenderer = lineEndRenderer;

            //We need the line ends populated from the start
            AnnotationPropertyManager.PopulateLineEndCombos(comboBoxStart, true, true, true);
            // The only argument that differs between the two calls is the first bool, true for the
            // start combo and false for the end combo; the other two are true in both.
            AnnotationPropertyManager.PopulateLineEndCombos(comboBoxEnd, false, true, true);

            //Register our scale combos with the AnnotationPropertyManager
            AnnotationPropertyManager.RegisterLineEndScaleCombo(comboBoxStartScale, OnLineStartScaleUpdated);
            // Each scale combo is registered with its own callback, so a start scale change and an
            // end scale change reach different handlers.
            AnnotationPropertyManager.RegisterLineEndScaleCombo(comboBoxEndScale, OnLineEndScaleUpdated);

            // The hatch, mask and text colour pickers each get their own SelectedColorChanged
            // handler and have the eye dropper turned on.
            buttonHatchColor.SelectedColorChanged += OnHatchColorSelection;
            buttonHatchColor.ShowEyeDropper = true;

            buttonTransparentColor.SelectedColorChanged += OnTransparentColorSelection;
            buttonTransparentColor.ShowEyeDropper = true;

            buttonTextColor.SelectedColorChanged += OnTextColorSelection;
            buttonTextColor.ShowEyeDropper = true;

            m_bLabelAllowed = false;

            m_oAnnotationPropertyManager = Revu.Application.AnnotationPropertyManager;
            // These are document-level events, so the handlers below receive groupings from any
            // document and filter out the ones that are not active.
            Redline.Core.Documents.OnAnnotationGroup   += Documents_OnAnnotationGroup;
            Redline.Core.Documents.OnAnnotationUngroup += Documents_OnAnnotationUngroup;

            // Called after m_oAnnotationPropertyManager is assigned; it reads the font list
            // through Revu.Application.AnnotationPropertyManager.
            SetupFontComboBoxes();
            
            m_bHatchComboLoaded = false;
            m_eLineState = LineSetManager.LineSetLoadState.None;
            // The load flags above are reset before the two InitializeCombo calls prepare the
            // hatch and line style combos.
            HatchSetManager.InitializeCombo(comboBoxHatch);
            LineSetManager.InitializeCombo(comboBoxLineStyle);
            // Line colour, fill colour and opacity changes are hooked up only now, after all
            // combos are prepared.
            buttonColor.SelectedColorChanged += ButtonColorOnSelectedColorChanged;
            buttonFillColor.SelectedColorChanged += ButtonFillColorOnSelectedColorChanged;
            numericUpDownOpacity.ValueChanged += numericUpDownOpacity_ValueChanged;
            _messageManager = messageManager;
        }

        /// <summary>
        /// Sets the edit kind to ColorFill and then calls UpdateAnnotation; the selected colour
        /// argument is not used here.
        /// </summary>
        private void ButtonFillColorOnSelectedColorChanged(Color color1)
        {
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.ColorFill;
            UpdateAnnotation();
        }

        /// <summary>
        /// Same pattern as the fill handler, with the edit kind set to Color before
        /// UpdateAnnotation.
        /// </summary>
        private void ButtonColorOnSelectedColorChanged(Color color1)
        {
            m_eValidProperty = AnnotationPropertyManager.ValidPropertyEnu.Color;
            UpdateAnnotation();
        }

        /// <summary>
        /// Prepares the two font combos: the size combo gets the entitlement service and a
        /// size-change handler, the family combo is owner-drawn and filled from the manager's font
        /// list, and both are registered with EditTextManager as focus stealers.
        /// </summary>
        private void SetupFontComboBoxes()
        {
            comboBoxFontSize.EntitlementService = _entitlementService;
            comboBoxFontSize.FontSizeUpdated += FontSizeUpdateHandler;


            comboBoxFont.Items.Clear();
            // Up to 16 entries show in the open list before it scrolls.
            comboBoxFont.MaxDropDownItems = 16;

            // OwnerDrawFixed means every row has the same height and is painted by
            // ComboBoxFontFamily_DrawItem instead of the default text drawing.
            comboBoxFont.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxFont.DrawItem += ComboBoxFontFamily_DrawItem;


            // Items are added one at a time from FontDisplayList, in its order; the Clear above
            // keeps a second call from adding duplicates.
            foreach (ComboBoxItems.FontFamilyItem fontFamilyItem in Revu.Application.AnnotationPropertyManager.FontDisplayList)
            {
                comboBoxFont.Items.Add(fontFamilyItem);
            }

            Redline.Core.EditTextManager.RegisterFocusStealer(comboBoxFont);
            Redline.Core.EditTextManager.RegisterFocusStealer(comboBoxFontSize);
        }

        /// <summary>
        /// Paints one row of the font combo: a real index hands the drawing to the FontFamilyItem
        /// itself, and an index of -1 only fills the background.
        /// </summary>
        private void ComboBoxFontFamily_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            if (e.Index > -1)
            {
                var item = comboBoxFont.Items[e.Index] as ComboBoxItems.FontFamilyItem;
                // An entry that is not a FontFamilyItem is skipped, so its row is left unpainted.
                if (item != null)
                {
                    item.DrawItem(e);
                }
            }
            else
            {
                // With no item to draw, the box is filled with the Control colour when disabled
                // and the Window colour when enabled, so an empty combo still matches its state.
                var brush = (e.State & DrawItemState.Disabled) == DrawItemState.Disabled ? SystemBrushes.Control : SystemBrushes.Window;
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }

        /// <summary>
        /// Refreshes after an ungroup unless the list is non-empty and its first annotation belongs
        /// to another document; an empty list skips the check and refreshes.
        /// </summary>
        private void Documents_OnAnnotationUngroup(List<Annotation> pAnnotations)
        {
            // Only the first annotation's document is checked, so for example a list of three is
            // judged by element 0 alone.
            if (pAnnotations.Count > 0 && pAnnotations[0].Document != Redline.Core.ActiveDocument)
            {
                return;
            }

            RefreshDisplay();
        }

        /// <summary>
        /// Refreshes after a group only when the primary annotation belongs to the active document.
        /// </summary>
        private void Documents_OnAnnotationGroup(Annotation pPrimary)
        {
            if (pPrimary.Document != Redline.Core.ActiveDocument)
            {
                return;
            }

            RefreshDisplay();
        }

        /// <summary>
        /// True only when the selected line style is a LineStyleItem2 wrapping a LineStyleBuiltIn
        /// whose Key is "Cloud"; no selection, another item type, a style that is not built in, or
        /// any other key gives false.
        /// </summary>
        bool CloudSizeVisible
        {
            get
            {
                ComboBoxItems.LineStyleItem2 item = comboBoxLineStyle.SelectedItem as ComboBoxItems.LineStyleItem2;

                if (item != null)
                {
                    LineStyleBuiltIn style = item.LineStyle as LineStyleBuiltIn;

                    if (style != null)
                    {
                        // The key check is an exact, case-sensitive string comparison, so a key of
                        // "cloud" would give false.
                        return (style.Key == "Cloud");
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// True for a free text annotation whose IsValidCloud9 returns true, or for a polygon whose
        /// Cloud9Friend is set; every other annotation type gives false.
        /// </summary>
        bool IsCloud9(Annotation pAnn)
        {
            // The "is" test on each side of the || runs before the cast, so the as-casts never
            // yield null when their member is read.
            return pAnn is AnnotationFreeText && (pAnn as AnnotationFreeText).IsValidCloud9() ||
                pAnn is AnnotationPolygon && (pAnn as AnnotationPolygon).Cloud9Friend != null;
        }
        /// <summary>
        /// Does no refreshing itself; it wraps RefreshDisplay_Invoked in an Action and passes it to
        /// the invoker from Redline.Core.GetInvoker, and both group handlers reach the refresh this
        /// way.
        /// </summary>
        public override void RefreshDisplay()
        {
            Redline.Core.GetInvoker().Invoke(new Action(RefreshDisplay_Invoked));
        }
    }
}
