/*
 * Runs a docked measurement panel that keeps a drawing scale, lists a page's named viewports and
 * shows current and total values for length, area, perimeter, diameter, angle, volume and count.
 * The scale lives either in remembered fields or in the active page's whole-page viewport, and
 * GetMeasure picks the Measure that working values are formatted with. Drawing code calls the
 * UpdateWorking methods with raw page points, which cache a raw value and format it through
 * targetMeasurement; the UpdateTotal methods then add that cached value into a running total. When
 * measurement annotations are selected, RefreshSelectedAnnotations rebuilds the table from them,
 * and RefreshWorkingMeasurements takes over when nothing recognisable is selected. The
 * bThawMeasureAnnotationCreate flag is raised around programmatic control changes so change
 * handlers skip writing, and bManualDelegate sends a finished calibration to the selected viewport
 * instead of the page scale.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DradeZa.Measurement;
using System.Windows.Forms;
using System.Drawing;
using DradeZa;
using Mirilix.Redline.DockTabs.Measurement;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.Dock;
using System.Xml;
using Mirilix.Redline.View;
using DradeZa.Annotations;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using DradeZa.Documents;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Redline.Support;
using Mirilix.Redline.Support.Annotations;
using DradeZa.Interactions;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using Mirilix.Redline.DockTabs.PropertyPanels;
using Mirilix.Redline.View.Input;
using Mirilix.Redline.View.Input.Measurement;
using Mirilix.Redline.View.Input.Select;
using Mirilix.Redline.Dialogs;

namespace Mirilix.Redline.DockTabs
{
    /// <summary>
    /// Dock tab holding three groups of state: scale settings remembered for pages without a stored
    /// scale, raw working values for the shape being drawn, and running totals built from committed
    /// working values.
    /// </summary>
    public class DockTabMeasure2 : DockTab
    {
        /// <summary>
        /// Last measurement tool chosen on the toolbar or loaded from settings; CurrentMeasureType
        /// returns it when no toolbar button is checked, and SaveUserSettings stores it as an index
        /// from 0 to 6.
        /// </summary>
        private InteractionModeEnu walkMeasureMode;



        /// <summary>
        /// Unit manager shared through the MeasureUnitManager property; it fills the unit and
        /// precision combo boxes, turns control values into a Measure and back, stores per-unit
        /// precision choices and saves its own state inside the settings node.
        /// </summary>
        private MeasureUnitManager muManager;

        /// <summary>
        /// Scale used when the active page has no whole-page viewport, and shown in the viewport
        /// editor when no viewport is selected; WriteScale updates these fields only on that
        /// no-page-scale path, and the settings methods persist them.
        /// </summary>
        private MeasureUnit rememberScaleBaseUnit;
        private MeasureUnit rememberScaleTargetUnit;
        /// <summary>
        /// Scale values are kept as the raw text typed, for example the default fraction 1/4, and
        /// are parsed only when a Measure is built or validated.
        /// </summary>
        private String rememberScaleBaseValue;
        private String rememberScaleTargetValue;

        //suspend measurement annotation creation on refresh
        private bool bThawMeasureAnnotationCreate;

        /// <summary>
        /// User's own choice for the make-annotation box, kept apart from the box because
        /// RefreshDisplay forces the box off and disables it when the document forbids comments,
        /// then puts this value back when commenting is allowed.
        /// </summary>
        private bool rememberMakeAnnotations;

        /// <summary>
        /// Measure used to format every working and total value; when null, the UpdateWorking and
        /// UpdateTotal methods other than count do nothing. GetMeasure clears all working and total
        /// values whenever this reference changes, so totals from two scales are never added
        /// together.
        /// </summary>
        private Measure targetMeasurement;

        //working subject
        private String workingSubject;

        //working label
        private String workingLabel;

        /// <summary>
        /// Depth text used for volume when no volume annotation supplies one; starts at 8, is shown
        /// in the depth box and is saved under the depth attribute.
        /// </summary>
        private String workingDepth;

        //active viewport base text
        private string viewportBaseText;

        /// <summary>
        /// Raw page-unit values of the shape being drawn, before any scale is applied; each
        /// UpdateWorking method overwrites only its own values, and the matching UpdateTotal method
        /// adds them into the totals below.
        /// </summary>
        private float workingLength;
        private float workingArea;
        private float workingPerimeter;
        private float workingDiameter;
        private float workingAngle;
        private float workingVolume;
        private int workingCount;

        /// <summary>
        /// Running sums of committed working values, formatted on display; cleared by
        /// ResetAllTotalValues, by the clear-totals link and by GetMeasure when it switches to
        /// another Measure.
        /// </summary>
        private float totalLength;
        private float totalArea;
        private float totalPerimeter;
        private float totalDiameter;
        private float totalAngle;
        private float totalVolume;
        private int totalCount;

        private PointF workingAngleOriginLast;

        /// <summary>
        /// Interaction attached through AttachSegmentInteraction; the perimeter methods that take
        /// no point list cast it to SelectPolyOrRectangle and read its Points, so they do nothing
        /// until one is attached.
        /// </summary>
        private MeasureSegmentsInteraction measureDynamicInteraction;

        // delegate to Redline to allow changing states
        private bool bManualDelegate;

        /// <summary>
        /// Builds the controls, hooks the static Measure events, sets the default scale of 1/4 base
        /// to 1 target with the unit manager's default units, fills the four unit combos and the
        /// scale precision combo, and zeroes every working and total value.
        /// </summary>
        public DockTabMeasure2()
        {
            InitializeComponent();
            walkMeasureMode = InteractionModeEnu.MeasureLength;

            this.muManager = new MeasureUnitManager();

            // Static events on Measure: migration is answered with a Measure built from the scale
            // panel, and remeasure converts a typed length through the unit manager.
            Measure.OnMeasurementMigration += new Measure.MeasurementMigrationHandler( GetEmbeddedMeasure );
            Measure.OnLengthRemeasure += new Measure.LengthRemeasureHandler( FormatDistance );

            this.rememberScaleBaseUnit = this.muManager.DefaultBase;
            this.rememberScaleTargetUnit = this.muManager.DefaultTarget;
            // Default scale text paired with the manager's default units; it stays in effect until
            // LoadUserSettings or a page's stored scale replaces it.
            this.rememberScaleBaseValue = "1/4";
            this.rememberScaleTargetValue = "1";

            this.viewportBaseText = "";

            this.workingSubject = null;
            this.workingLabel = null;

            this.workingDepth = "8";
            // Depth box starts with the working depth so Depth parses 8 until the user edits it.
            this.textBoxDepth.Text = this.workingDepth;

            // Scale label starts empty; RefreshDisplay or RefreshWorkingMeasurements fills it with
            // a ratio later.
            this.labelScaleValue.Text = viewportBaseText;

            // set images
            this.m_oDockTabHeader.Image = Properties.Resources.dockTabMeasure;

            // tool strip renderer
            this.toolStripMeasure.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;

            // set colors
            this.toolStripMeasure.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            this.BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;

            this.collapsePanelPreview.Visible = false;
            this.collapsePanelViewports.Collapsed = true;

            // hook scroll help
            this.panelMain.MouseWheel += new MouseEventHandler(panelMain_MouseWheel);

            // load the default combo box units to the first selection
            this.muManager.PopulateBaseComboBox(comboBoxScaleBase);
            // Scale and viewport editors receive the same unit lists, so a unit picked in one can
            // be selected in the other.
            this.muManager.PopulateTargetComboBox(comboBoxScaleTarget);
            this.muManager.PopulateBaseComboBox(comboBoxViewportBase);
            this.muManager.PopulateTargetComboBox(comboBoxViewportTarget);

            // false asks for the non-fraction precision list; RefreshDisplay later rebuilds it
            // using the target unit's fraction flag.
            this.muManager.PopulatePrecisionComboBox(comboBoxScalePrecision, false);

            // set the scale engineeering 1/4 = 1'-0 default values
            try
            {
                // Raising the flag makes the SelectedIndexChanged handlers return early, so
                // choosing the defaults does not call WriteScale, which reads the host's active
                // page; the finally block lowers it even if a setter throws.
                bThawMeasureAnnotationCreate = true;

                comboBoxScaleBase.SelectedIndex = 0;
                comboBoxScaleTarget.SelectedIndex = 0;
                // Index 1 of the precision list is the starting precision; which precision each
                // index holds depends on the unit manager's list.
                comboBoxScalePrecision.SelectedIndex = 1;
            }
            finally
            {
                bThawMeasureAnnotationCreate = false;
            }

            // Main panel stays hidden until RefreshDisplay finds an active page.
            this.panelMain.Visible = false;

            this.targetMeasurement = null;

            this.workingLength = 0;
            this.workingArea = 0;
            this.workingPerimeter = 0;
            this.workingDiameter = 0;
            this.workingAngle = 0;
            this.workingVolume = 0;
            this.workingCount = 0;

            this.totalLength = 0;
            this.totalArea = 0;
            this.totalPerimeter = 0;
            this.totalDiameter = 0;
            this.totalAngle = 0;
            this.totalVolume = 0;
            this.totalCount = 0;

            this.workingAngleOriginLast = PointF.Empty;

            this.measureDynamicInteraction = null;

            // Holds each scale, viewport or depth text box's text from the moment it gained focus,
            // so ValidateBox can restore it when an edit does not parse.
            this.dictTextBoxValues = new Dictionary<TextBox, string>();

            this.bManualDelegate = false;
        }


        public override String Key
        {
            get { return "Measurements"; }
        }

        /// <summary>
        /// Reads the mode from the checked toolbar button, testing in toolbar order; RefreshToolbar
        /// keeps at most one button checked, and with none checked the last chosen tool is
        /// returned.
        /// </summary>
        public InteractionModeEnu CurrentMeasureType
        {
            get
            {
                if( this.toolStripButtonLength.Checked )
                {
                    return InteractionModeEnu.MeasureLength;
                }
                if( this.toolStripButtonArea.Checked )
                {
                    return InteractionModeEnu.MeasureArea;
                }
                if( this.toolStripButtonPerimeter.Checked )
                {
                    return InteractionModeEnu.MeasurePerimeter;
                }
                if( this.toolStripButtonDiameter.Checked )
                {
                    return InteractionModeEnu.MeasureDiameter;
                }
                if( this.toolStripButtonAngle.Checked )
                {
                    return InteractionModeEnu.MeasureAngle;
                }
                if( this.toolStripButtonVolume.Checked )
                {
                    return InteractionModeEnu.MeasureVolume;
                }
                if( this.toolStripButtonCounter.Checked )
                {
                    return InteractionModeEnu.MeasureCount;
                }

                //return last type
                return walkMeasureMode;
            }
        }

        /// <summary>
        /// Cycles the tools in the order length, area, perimeter, diameter, angle, volume, count,
        /// then back to length; for example, from MeasureVolume the next is MeasureCount. Outside a
        /// measure interaction it returns the last chosen tool without advancing.
        /// </summary>
        public InteractionModeEnu GetNextMeasureType()
        {
            if( m_oRedline.IsMeasureInterraction )
            {
                switch( m_oRedline.CurrentInteractionMode )
                {
                    case InteractionModeEnu.MeasureLength:
                        return InteractionModeEnu.MeasureArea;

                    case InteractionModeEnu.MeasureArea:
                        return InteractionModeEnu.MeasurePerimeter;

                    case InteractionModeEnu.MeasurePerimeter:
                        return InteractionModeEnu.MeasureDiameter;

                    case InteractionModeEnu.MeasureDiameter:
                        return InteractionModeEnu.MeasureAngle;

                    case InteractionModeEnu.MeasureAngle:
                        return InteractionModeEnu.MeasureVolume;

                    case InteractionModeEnu.MeasureVolume:
                        return InteractionModeEnu.MeasureCount;

                    case InteractionModeEnu.MeasureCount:
                    default:
                        return InteractionModeEnu.MeasureLength;
                }
            }

            return walkMeasureMode;
        }

        public override DockSideEnu DefaultDockSide
        {
            get { return DockSideEnu.Right; }
        }

        /// <summary>
        /// Measure
        /// </summary>
        public override Keys KeyboardShortcut
        {
            get { return Keys.Alt | Keys.M; }
        }

        /// <summary>
        /// Exposes the tab's unit manager so other code formats and parses with the same units and
        /// precision store.
        /// </summary>
        public MeasureUnitManager MeasureUnitManager
        {
            get { return this.muManager; }
        }

        public bool CreateAnnotations
        {
            get { return this.checkBoxMakeAnnotation.Checked; }
        }

        public bool SnapOrthogonal
        {
            get { return this.checkBoxSnapOrthogonal.Checked; }
        }

        public String ScaleBaseValue
        {
            get { return this.textBoxScaleBase.Text; }
        }

        public MeasureUnit ScaleBaseUnit
        {
            get { return this.comboBoxScaleBase.SelectedItem as MeasureUnit; }
        }

        public String ScaleTargetValue
        {
            get { return this.textBoxScaleTarget.Text; }
        }

        public MeasureUnit ScaleTargetUnit
        {
            get { return this.comboBoxScaleTarget.SelectedItem as MeasureUnit; }
        }

        public ViewPort ActiveViewPort
        {
            get { return this.listBoxViewports.SelectedItem as ViewPort; }
        }

        /// <summary>
        /// Parses the depth box with Measure.TryParseNumber; text that does not parse yields 0, and
        /// that 0 is what volume formatting and WriteDepth then receive.
        /// </summary>
        public float Depth
        {
            get
            {
                float fDepth = 0;

                if( Measure.TryParseNumber( this.textBoxDepth.Text, out fDepth ) )
                {
                    return fDepth;
                }

                return 0;
            }
        }

        /// <summary>
        /// True when the subject box has text or the tool chest has an active entry.
        /// </summary>
        public bool UseSubject
        {
            get { return ( this.textBoxSubject.Text.Length > 0 || this.HasToolChestSelection ); }
        }

        /// <summary>
        /// True when the label box has text or the tool chest has an active entry.
        /// </summary>
        public bool UseLabel
        {
            get { return ( this.textBoxLabel.Text.Length > 0 || this.HasToolChestSelection ); }
        }

        /// <summary>
        /// Looks up the tool chest dock tab on each call; the lookup result is used without a null
        /// check, so the tool chest tab must be registered in the dock container.
        /// </summary>
        private bool HasToolChestSelection
        {
            get
            {
                DockTabToolChest oToolChest = m_oRedline.DockContainer.FindDockTab( typeof( DockTabToolChest ) ) as DockTabToolChest;
                return oToolChest.ActiveEntity != null;
            }
        }

        /// <summary>
        /// Returns the active tool chest entry's primary annotation, or null when no entry is
        /// active.
        /// </summary>
        private Annotation SelectedToolChestAnnotation
        {
            get
            {
                DockTabToolChest oToolChest = m_oRedline.DockContainer.FindDockTab( typeof( DockTabToolChest ) ) as DockTabToolChest;
                if( oToolChest.ActiveEntity != null )
                {
                    return oToolChest.ActiveEntity.PrimaryAnnotation;
                }

                // annotation not found
                return null;
            }
        }

        /// <summary>
        /// A null assignment is ignored and leaves the box unchanged; any other string, including
        /// an empty one, replaces the text.
        /// </summary>
        public String Subject
        {
            get { return textBoxSubject.Text; }
            set
            {
                if( value != null )
                {
                    textBoxSubject.Text = value;
                }
            }
        }

        /// <summary>
        /// Same rule as Subject: null is ignored, any other string replaces the label box text.
        /// </summary>
        public String Label
        {
            get { return textBoxLabel.Text; }
            set
            {
                if( value != null )
                {
                    textBoxLabel.Text = value;
                }
            }
        }

        #region Public

        /// <summary>
        /// Acts only while a viewport calibration is delegated: it clears the delegation, returns
        /// to viewport editing and refreshes the interaction; with no delegation it does nothing.
        /// </summary>
        public void CancelCalibration()
        {
            if( bManualDelegate )
            {
                bManualDelegate = false;
                m_oRedline.CurrentInteractionMode = InteractionModeEnu.EditViewport;
                m_oRedline.RefreshInteraction();
            }
        }

        /// <summary>
        /// Receives a calibration result. With a delegated viewport calibration the values go into
        /// the viewport editor and WriteViewport stores them on the selected viewport before
        /// returning to viewport editing; otherwise they go into the scale panel, WriteScale stores
        /// them and the host returns to measure mode. Only the target unit is passed in, so the
        /// base unit combos keep their current selection.
        /// </summary>
        public void UpdateScale( String pScaleBaseValue, String pScaleTargetValue, MeasureUnit pScaleTargetUnit )
        {
            if( bManualDelegate )
            {
                this.textBoxViewportBase.Text = pScaleBaseValue;
                this.textBoxViewportTarget.Text = pScaleTargetValue;

                // When the unit differs from the current one, this raises SelectedIndexChanged,
                // whose handler rebuilds the precision list and writes the viewport with the text
                // set above; the explicit WriteViewport below then writes once more.
                this.comboBoxViewportTarget.SelectedItem = pScaleTargetUnit;

                this.WriteViewport();
                // Delegation is cleared only after WriteViewport, which takes its target from the
                // list box selection.
                this.bManualDelegate = false;
                m_oRedline.CurrentInteractionMode = InteractionModeEnu.EditViewport;
            }
            else
            {
                this.textBoxScaleBase.Text = pScaleBaseValue;
                this.textBoxScaleTarget.Text = pScaleTargetValue;

                // When the unit changes, the target combo handler rebuilds precision, picks the
                // stored precision for that unit and calls WriteScale; the explicit call below
                // writes again with the same values.
                this.comboBoxScaleTarget.SelectedItem = pScaleTargetUnit;

                this.WriteScale();
                m_oRedline.SetMeasureMode();
            }

            // Both branches end with an interaction refresh after the mode has been set.
            m_oRedline.RefreshInteraction();
        }

        /// <summary>
        /// Formats a raw length in the base unit and precision currently chosen on the scale panel,
        /// independent of targetMeasurement.
        /// </summary>
        public string FormatBaseLength( float pLength )
        {
            return this.muManager.FormatBaseLength(
                this.comboBoxScaleBase.SelectedItem as MeasureUnit,
                this.comboBoxScalePrecision.SelectedItem as APrecision,
                pLength );
        }

        #endregion

        #region Manual Delegation

        /// <summary>
        /// Attach an intereaction that the property box will use for dynamic updates
        /// on calculations. The member is not created manually so removing the reference
        /// will not destroy it. Instead manually destroy the member with the new parameter
        /// value.
        /// </summary>
        /// <param name="pInteraction"></param>
        public void AttachSegmentInteraction( MeasureSegmentsInteraction pInteraction )
        {
            // The reference is kept until replaced; passing null disables the perimeter methods
            // that read points from the interaction.
            this.measureDynamicInteraction = pInteraction;
        }

        /// <summary>
        /// Set the current mesure from active tab manager for settings manipulations.
        /// </summary>
        /// <param name="pMeasure"></param>
        public void SetCurrentMeasure( Measure pMeasure )
        {
            this.targetMeasurement = pMeasure;
        }

        /// <summary>
        /// Chooses the Measure for a page point. A Measure embedded at that point wins; otherwise,
        /// with embedded scale on and store-in-page checked, the scale panel is written into the
        /// page's whole-page viewport and its Measure is used; otherwise a Measure is built on the
        /// host's dummy page. If the whole-page write fails validation it returns null and leaves
        /// targetMeasurement as it was, while a null from EvaluateScale is stored like any other
        /// result.
        /// </summary>
        public Measure GetMeasure( Page pPage, PointF pPDFPoint )
        {
            Measure oMeasure = pPage.FindEmbeddedMeasure( pPDFPoint );

            // not a page scale measure, check
            if( oMeasure == null )
            {
                //not a scale content
                if( Measure.USE_EMBEDDED_SCALE
                    && this.checkBoxStoreScaleInPage.Checked )
                {
                    // attempt an RL7 validate
                    if( false == UpdateScaleRL7( pPage ) )
                    {
                        return null;
                    }

                    // UpdateScaleRL7 adds a whole-page viewport when the page has none, so after
                    // it returns true this property is read from a page that has one.
                    oMeasure = pPage.ViewPortWholePage.Measure;
                }
                else
                {
                    oMeasure = EvaluateScale();
                }
            }

            // Reference comparison: moving to another Measure clears working values and totals
            // first, while getting the same Measure again keeps them, so repeated measurements on
            // one scale keep adding up.
            if( this.targetMeasurement != oMeasure )
            {
                this.ResetAllWorkingValues();
                this.ResetAllTotalValues();

                this.targetMeasurement = oMeasure;
            }

            return this.targetMeasurement;
        }

        #endregion

        #region Public

        internal void RefreshMeasurement( APDFGraphics pGrp, PointF pStart, PointF pEnd, Measure pMeasureTarget, float fLength )
        {
            // Formats the raw length through the target Measure, then draws it along the segment.
            String strMeasureText = pMeasureTarget.FormatDistance( fLength );
            RefreshMeasurement( pGrp, pStart, pEnd, pMeasureTarget, strMeasureText );
        }

        internal void RefreshArea( APDFGraphics pGrp, PointF pStart, PointF pEnd, Measure pMeasureTarget, float fArea )
        {
            // Formats the raw area through the target Measure, then draws it along the segment.
            String strMeasureText = pMeasureTarget.FormatArea( fArea );
            RefreshMeasurement( pGrp, pStart, pEnd, pMeasureTarget, strMeasureText );
        }

        internal void RefreshVolume( APDFGraphics pGrp, PointF pStart, PointF pEnd, Measure pMeasureTarget, float fVolume )
        {
            // Volume text uses the depth box value parsed by Depth at drawing time.
            String strMeasureText = pMeasureTarget.FormatVolume( fVolume, this.Depth );
            RefreshMeasurement( pGrp, pStart, pEnd, pMeasureTarget, strMeasureText );
        }

        /// <summary>
        /// Draws measurement text along the segment from pStart to pEnd, rotated to the segment's
        /// angle, but only when the text plus a margin fits inside the segment; shorter segments
        /// get no text. A helper point one unit to the side at pStart's height gives AngleCircle a
        /// horizontal reference.
        /// </summary>
        private void RefreshMeasurement( APDFGraphics pGrp , PointF pStart, PointF pEnd, Measure pMeasureTarget, string strMeasureText )
        {
            PointF pNevtralPoint;

            // A vertical segment has no horizontal direction, so the side is taken from the
            // vertical one: when pStart.Y is less than pEnd.Y the helper point goes one unit left
            // of pEnd, otherwise one unit right.
            if( PDFUtil.CompareFloat( pStart.X, pEnd.X ) )
            {
                if( pStart.Y < pEnd.Y )
                {
                    pNevtralPoint = new PointF( pEnd.X - 1, pStart.Y );
                }
                else
                {
                    pNevtralPoint = new PointF( pEnd.X + 1, pStart.Y );
                }
            }
            else
            {
                // For other segments the helper point sits one unit beyond pEnd, on the side away
                // from pStart.
                if( pEnd.X < pStart.X )
                {
                    pNevtralPoint = new PointF( pEnd.X - 1, pStart.Y );
                }
                else
                {
                    pNevtralPoint = new PointF( pEnd.X + 1, pStart.Y );
                }
            }

            // AngleCircle's result is subtracted from 360 to give the rotation applied with
            // RotateTransform below.
            float fAngle = 360 - GraphicUtil.AngleCircle( pEnd, pStart, pNevtralPoint );

            // Text is laid out in a 16-unit cell: MeasureStringWidth is multiplied by the cell
            // size to get page units, and the margin is one and a half cells, 24 units.
            int iCellSize = 16;
            FontItem.AFontItem oFontItem = m_oRedline.FontTable.DefaultFontItem;
            AFont oFont = oFontItem.Font;

            float fTextWidth = oFont.MeasureStringWidth( strMeasureText, iCellSize ) * iCellSize;
            float fLineLength = GraphicUtil.LineLength( pStart, pEnd );
            float fFitFactor = iCellSize * 1.5f;

            // Example: a 100-unit segment with 40-unit text needs 40 + 24 = 64, which is under
            // 100, so the text is drawn; with 80-unit text the need is 104 and nothing is drawn.
            if( ( fTextWidth + fFitFactor ) < fLineLength )
            {
                //offset the line if there is extra space to render the text
                //default offset is center of line
                PointF pOffset = GraphicUtil.GetLineIndent( pStart, pEnd, -fLineLength + (fTextWidth / 2) + (fFitFactor) );

                // Transforms compose in order: move to the offset point, scale to the cell, rotate
                // to the segment angle, then shift by minus half the text width in cell units and
                // by -0.1 cell so the string is centred on the point.
                pGrp.TranslateTransform( pOffset.X, pOffset.Y );
                pGrp.ScaleTransform( iCellSize, iCellSize );
                pGrp.RotateTransform( fAngle );
                pGrp.TranslateTransform( -( fTextWidth / iCellSize / 2 ), -0.1f );
                oFont.DrawString( pGrp, Brushes.Black, strMeasureText, iCellSize );
                // Returns the graphics object to the identity transform so later drawing is not
                // rotated or scaled.
                pGrp.ResetTransform();
            }
        }

        /// <summary>
        /// Clears the table's current column and the cached working values together so display and
        /// cache agree.
        /// </summary>
        internal void ResetAllWorkingValues()
        {
            this.panelTable.ResetAllCurrentValues();

            this.ResetWokringValueCache();
        }

        /// <summary>
        /// Zeroes only the length working value and shows 0; the other working values are left as
        /// they are.
        /// </summary>
        internal void UpdateWorkingLength()
        {
            this.workingLength = 0;
            this.panelTable.Length.Current = "0";
        }

        /// <summary>
        /// Clears the table's total column and the cached totals together, so the next UpdateTotal
        /// starts from zero.
        /// </summary>
        internal void ResetAllTotalValues()
        {
            this.panelTable.ResetAllTotalValues();

            this.ResetTotalValueCache();
        }

        /// <summary>
        /// Zeroes the cached working values without touching the table.
        /// </summary>
        internal void ResetWokringValueCache()
        {
            this.workingLength = 0;
            this.workingArea = 0;
            this.workingPerimeter = 0;
            this.workingDiameter = 0;
            this.workingAngle = 0;
            this.workingVolume = 0;
            this.workingCount = 0;
        }

        /// <summary>
        /// Zeroes the cached totals without touching the table.
        /// </summary>
        internal void ResetTotalValueCache()
        {
            this.totalLength = 0;
            this.totalArea = 0;
            this.totalPerimeter = 0;
            this.totalDiameter = 0;
            this.totalAngle = 0;
            this.totalVolume = 0;
            this.totalCount = 0;
        }

        /// <summary>
        /// Skips the repaint while the measurements panel is collapsed.
        /// </summary>
        internal void RefreshMeasureTable()
        {
            // ignore updates when hidden
            if( !collapsePanelMeasurements.Collapsed )
            {
                this.panelTable.Refresh();
            }
        }

        /// <summary>
        /// Straight segment length in raw page units; scaling happens only when it is formatted.
        /// </summary>
        internal void UpdateWorkingLength( PointF pStart, PointF pEnd )
        {
            if( null != targetMeasurement )
            {
                this.workingLength = GraphicUtil.LineLength( pStart, pEnd );
                this.panelTable.Length.Current = this.targetMeasurement.FormatDistance( this.workingLength );
            }
        }

        /// <summary>
        /// Curve length is approximated by flattening the curve at low tolerance and summing the
        /// chords; for example, flattened points (0,0), (3,4), (6,8) give 5 + 5 = 10.
        /// </summary>
        internal void UpdateWorkingLength( PointF pStart, PointF pTangent1, PointF pTangent2, PointF pEnd )
        {
            if( null != targetMeasurement )
            {
                this.workingLength = 0;

                List<PointF> aFlatPoints = GraphicUtil.FlattenCurve( pStart, pTangent1, pTangent2, pEnd, GraphicUtil.CurveToleranceQualityEnu.Low, true );

                for( int i = 0; i < aFlatPoints.Count - 1; ++i )
                {
                    workingLength += GraphicUtil.LineLength( aFlatPoints[i], aFlatPoints[i + 1] );
                }

                this.panelTable.Length.Current = this.targetMeasurement.FormatDistance( this.workingLength );
            }
        }

        internal void UpdateWorkingArea( PointF pStart, PointF pEnd )
        {
            if( null != targetMeasurement )
            {
                // Axis-aligned rectangle area from two opposite corners; Abs makes drag direction
                // irrelevant, so (10,10) to (4,2) gives 6 × 8 = 48.
                this.workingArea = Math.Abs( ( pStart.X - pEnd.X ) * ( pStart.Y - pEnd.Y ) );
                this.panelTable.Area.Current = this.targetMeasurement.FormatArea( this.workingArea );
            }
        }

        internal void UpdateWorkingArea( List<PolyPointItem> oPolyPoints )
        {
            if( null != targetMeasurement )
            {
                // Polygon area comes from GraphicUtil.GetArea over the supplied points.
                this.workingArea = GraphicUtil.GetArea( oPolyPoints );
                this.panelTable.Area.Current = this.targetMeasurement.FormatArea( this.workingArea );
            }
        }

        /// <summary>
        /// Raw working perimeter, readable by callers after any of the perimeter updates.
        /// </summary>
        internal float WorkingPerimeter
        {
            get { return workingPerimeter; }
        }

        /// <summary>
        /// Rectangle perimeter from opposite corners: the other two corners swap the coordinates
        /// and the four sides are summed, so (0,0) to (3,4) gives 4 + 3 + 4 + 3 = 14.
        /// </summary>
        internal void UpdateWorkingPerimeter( PointF pStart, PointF pEnd )
        {
            if( null != targetMeasurement )
            {
                this.workingPerimeter = 0;

                PointF pStartAngleB = new PointF( pStart.X, pEnd.Y );
                PointF pEndAngleB = new PointF( pEnd.X, pStart.Y );

                this.workingPerimeter += GraphicUtil.LineLength( pStart, pStartAngleB );
                this.workingPerimeter += GraphicUtil.LineLength( pStartAngleB, pEnd );
                this.workingPerimeter += GraphicUtil.LineLength( pEnd, pEndAngleB );
                this.workingPerimeter += GraphicUtil.LineLength( pEndAngleB, pStart );

                this.panelTable.Perimeter.Current = this.targetMeasurement.FormatDistance( this.workingPerimeter );
            }
        }

        internal void UpdateWorkingPerimeter( List<PolyPointItem> oPolyPoints, bool isClosed)
        {
            if( null != targetMeasurement )
            {
                // isClosed is passed through with the points; the attached interaction is not read
                // in this overload.
                this.workingPerimeter = GraphicUtil.GetLength( oPolyPoints, isClosed );

                this.panelTable.Perimeter.Current = this.targetMeasurement.FormatDistance( this.workingPerimeter );
            }
        }

        /// <summary>
        /// Same as the list overload, but the points come from the attached interaction; nothing
        /// happens without both a Measure and an attached interaction, and the interaction must be
        /// a SelectPolyOrRectangle.
        /// </summary>
        internal void UpdateWorkingPerimeter( bool isClosed)
        {
            if( null != targetMeasurement
                && this.measureDynamicInteraction != null )
            {
                List<PolyPointItem> oPolyPoints = ( this.measureDynamicInteraction as SelectPolyOrRectangle ).Points;

                this.workingPerimeter = GraphicUtil.GetLength( oPolyPoints, isClosed );

                this.panelTable.Perimeter.Current = this.targetMeasurement.FormatDistance( this.workingPerimeter );
            }
        }

        /// <summary>
        /// Recomputes a closed perimeter while the first vertex's handles move: the path
        /// FlattenCurve returns for the range 1 to iCount is summed chord by chord, then a curve
        /// from the last vertex to the first with pStart as the first vertex's incoming control is
        /// added, and a curve from the first vertex to the second with pEnd as its outgoing
        /// control. Needs at least two vertices; with fewer, the shown perimeter is left unchanged.
        /// </summary>
        internal void UpdateWorkingPerimeterDynamic( PointF pStart, PointF pEnd )
        {
            if( null != targetMeasurement
                && this.measureDynamicInteraction != null )
            {
                List<PolyPointItem> oPolyPoints = ( this.measureDynamicInteraction as SelectPolyOrRectangle ).Points;
                int iCount = oPolyPoints.Count;

                if( iCount > 1 )
                {
                    List<PointF> aFlatPoints = GraphicUtil.FlattenCurve( oPolyPoints, GraphicUtil.CurveToleranceQualityEnu.Low, 1, iCount );

                    this.workingPerimeter = 0;

                    for( int i = 0; i < aFlatPoints.Count - 1; ++i )
                    {
                        workingPerimeter += GraphicUtil.LineLength( aFlatPoints[i], aFlatPoints[i + 1] );
                    }

                    PolyPointItem oLastPoint = oPolyPoints[iCount - 1];
                    PolyPointItem oFirstPoint = oPolyPoints[0];

                    workingPerimeter += GraphicUtil.LineLength( oLastPoint.Point, oLastPoint.ControlPointNext, pStart, oFirstPoint.Point );

                    // oLastPoint is reused here for the first vertex, the start of the first edge.
                    oLastPoint = oPolyPoints[0];
                    PolyPointItem oSecondPoint = oPolyPoints[1];

                    workingPerimeter += GraphicUtil.LineLength( oLastPoint.Point, pEnd, oSecondPoint.ControlPointPrev, oSecondPoint.Point );

                    this.panelTable.Perimeter.Current = this.targetMeasurement.FormatDistance( this.workingPerimeter );
                }
            }
        }

        /// <summary>
        /// Recomputes an open perimeter while the last vertex's incoming handle moves: the path
        /// FlattenCurve returns for the range 0 to iCount - 1 is summed, then the curve from the
        /// second-to-last vertex to the last vertex, with pStart as control, is added. Needs at
        /// least two vertices.
        /// </summary>
        internal void UpdateWorkingPerimeterDynamic( PointF pStart )
        {
            if( null != targetMeasurement
                && this.measureDynamicInteraction != null )
            {
                List<PolyPointItem> oPolyPoints = ( this.measureDynamicInteraction as SelectPolyOrRectangle ).Points;
                int iCount = oPolyPoints.Count;

                if( iCount > 1 )
                {
                    List<PointF> aFlatPoints = GraphicUtil.FlattenCurve( oPolyPoints, GraphicUtil.CurveToleranceQualityEnu.Low, 0, iCount - 1 );

                    this.workingPerimeter = 0;

                    for( int i = 0; i < aFlatPoints.Count - 1; ++i )
                    {
                        workingPerimeter += GraphicUtil.LineLength( aFlatPoints[i], aFlatPoints[i + 1] );
                    }

                    PolyPointItem oBehindPoint = oPolyPoints[iCount - 2];
                    PolyPointItem oCurrentPoint = oPolyPoints[iCount - 1];

                    workingPerimeter += GraphicUtil.LineLength( oBehindPoint.Point, oBehindPoint.ControlPointNext, pStart, oCurrentPoint.Point );

                    this.panelTable.Perimeter.Current = this.targetMeasurement.FormatDistance( this.workingPerimeter );
                }
            }
        }

        /// <summary>
        /// Shows the stored working perimeter plus the length from the last vertex to pStart
        /// without storing the sum, so a later UpdateTotalPerimeter adds the perimeter without this
        /// tail; for example, a stored 30 and a tail from (0,0) to (6,8) show 40.
        /// </summary>
        internal void UpdateWorkingPerimeterTail( PointF pStart )
        {
            if( null != targetMeasurement
                && this.measureDynamicInteraction != null )
            {
                List<PolyPointItem> oPolyPoints = ( this.measureDynamicInteraction as SelectPolyOrRectangle ).Points;
                int iCount = oPolyPoints.Count;

                if( iCount > 0 )
                {
                    float fPrevPerimeter = this.workingPerimeter +
                    GraphicUtil.LineLength( oPolyPoints[iCount - 1], pStart );

                    this.panelTable.Perimeter.Current = this.targetMeasurement.FormatDistance( fPrevPerimeter );
                }
            }
        }

        /// <summary>
        /// A drag across a circle sets its diameter and also its area, d²/4·π, and circumference,
        /// d·π; a 10-unit drag gives about 78.54 and 31.42. Working area and perimeter are
        /// overwritten, so committing area or perimeter totals afterwards adds the circle's values.
        /// </summary>
        internal void UpdateWorkingDiameter( PointF pStart, PointF pEnd )
        {
            if( null != targetMeasurement )
            {
                float fLength = GraphicUtil.LineLength( pStart, pEnd );

                this.workingArea = fLength * fLength / 4f * 3.1415927f;
                this.workingPerimeter = fLength * 3.1415927f;
                this.workingDiameter = fLength;

                this.panelTable.Diameter.Current = this.targetMeasurement.FormatDistance( this.workingDiameter );
                this.panelTable.Area.Current = this.targetMeasurement.FormatArea( this.workingArea );
                this.panelTable.Perimeter.Current = this.targetMeasurement.FormatDistance( this.workingPerimeter );
            }
        }

        /// <summary>
        /// Builds a reference point one unit right of pStart at the same height and passes it as
        /// the origin, with pStart and pEnd as the other two angle points.
        /// </summary>
        internal void UpdateWorkingAngle( PointF pStart, PointF pEnd )
        {
            UpdateWorkingAngle( new PointF( pStart.X + 1, pStart.Y ), pStart, pEnd );
        }
        
        internal void UpdateWorkingAngle( PointF pOrigin, PointF pAngleStart, PointF pAngleEnd )
        {
            if( null != targetMeasurement )
            {
                float workingTempAngle = GraphicUtil.Angle( pOrigin, pAngleStart, pAngleEnd );
                // A NaN result is ignored, so the last valid angle stays in the cache and on
                // screen.
                if( !float.IsNaN( workingTempAngle ) )
                {
                    this.workingAngle = workingTempAngle;
                    this.panelTable.Angle.Current = FormatThisAngle( this.workingAngle );
                }
            }
        }

        /// <summary>
        /// Returns an empty string without a Measure. A Measure with no angle format is first given
        /// one inside a document transaction that skips rebuild, with 10 raised to its distance
        /// precision as the second argument, so precision 2 gives 100, and the view is redrawn
        /// afterwards; formatting can therefore change the document.
        /// </summary>
        internal String FormatThisAngle( float fAngle )
        {
            if( null == targetMeasurement )
            {
                return "";
            }
            else if( !targetMeasurement.HasAngleFormat )
            {
                try
                {
                    targetMeasurement.Doc.TransactionStart( Properties.Resources.DT_MEASUREMENTS_TOOLTIP_CHANGE_ANGLE_BASE, DocTransRebuildEnum.DoNotRebuild, null );

                    targetMeasurement.SetAngleFormat(1, (int)Math.Pow(10, targetMeasurement.RawDistancePrecision));
                }
                finally
                {
                    targetMeasurement.Doc.TransactionEnd();
                    m_oRedline.RedrawActiveDocumentView();
                }
            }

            return targetMeasurement.FormatAngle( fAngle );
        }

        internal void UpdateWorkingVolume( PointF pStart, PointF pEnd )
        {
            if( null != targetMeasurement )
            {
                // Caches the rectangle's raw base area only; depth is applied when formatting, so
                // a later refresh uses whatever depth the box then holds.
                this.workingVolume = Math.Abs( (pStart.X-pEnd.X) *(pStart.Y-pEnd.Y) );
                this.panelTable.Volume.Current = targetMeasurement.FormatVolume( this.workingVolume, Depth );
            }
        }

        internal void UpdateWorkingVolume( List<PolyPointItem> oPolyPoints )
        {
            if( null != targetMeasurement )
            {
                // Polygon base area is cached the same way, with depth applied only when
                // formatting.
                this.workingVolume = GraphicUtil.GetArea( oPolyPoints );
                this.panelTable.Volume.Current = targetMeasurement.FormatVolume( this.workingVolume, Depth );
            }
        }

        /// <summary>
        /// Counts need no scale, so this method and UpdateTotalCount run even when no Measure is
        /// set.
        /// </summary>
        internal void UpdateWorkingCount( int iCount )
        {
            this.workingCount = iCount;
            this.panelTable.Count.Current = this.workingCount.ToString();
        }

        /// <summary>
        /// Adds the cached working length into the total; calling it twice for one shape adds that
        /// shape twice, so each commit must call it once.
        /// </summary>
        internal void UpdateTotalLength()
        {
            if( null != targetMeasurement )
            {
                this.totalLength += this.workingLength;
                this.panelTable.Length.Total = targetMeasurement.FormatDistance( this.totalLength );
            }
        }

        /// <summary>
        /// Adds the cached working area, which the diameter update also sets, into the total.
        /// </summary>
        internal void UpdateTotalArea()
        {
            if( null != targetMeasurement )
            {
                this.totalArea += this.workingArea;
                this.panelTable.Area.Total = targetMeasurement.FormatArea( this.totalArea );
            }
        }

        /// <summary>
        /// Adds the cached working perimeter into the total; a tail shown by
        /// UpdateWorkingPerimeterTail is not included.
        /// </summary>
        internal void UpdateTotalPerimeter()
        {
            if( null != targetMeasurement )
            {
                this.totalPerimeter += this.workingPerimeter;
                this.panelTable.Perimeter.Total = targetMeasurement.FormatDistance( this.totalPerimeter );
            }
        }

        internal void UpdateTotalDiameter()
        {
            if( null != targetMeasurement )
            {
                this.totalDiameter += this.workingDiameter;
                this.panelTable.Diameter.Total = targetMeasurement.FormatDistance( this.totalDiameter );
            }
        }

        /// <summary>
        /// Angles are summed like the other values, so 30 and 45 give a total of 75, formatted
        /// through FormatThisAngle.
        /// </summary>
        internal void UpdateTotalAngle()
        {
            if( null != targetMeasurement )
            {
                this.totalAngle += this.workingAngle;
                this.panelTable.Angle.Total = FormatThisAngle( this.totalAngle );
            }
        }

        internal void UpdateTotalVolume()
        {
            if( null != targetMeasurement )
            {
                // Adds the cached base area and formats the total with the current depth, so the
                // total volume follows later depth edits.
                this.totalVolume += this.workingVolume;
                this.panelTable.Volume.Total = targetMeasurement.FormatVolume( this.totalVolume, Depth );
            }
        }
        /// <summary>
        /// Adds the working count to the total; no Measure is needed.
        /// </summary>
        internal void UpdateTotalCount()
        {
            this.totalCount += this.workingCount;
            this.panelTable.Count.Total = this.totalCount.ToString();
        }

        #endregion

        public void RefreshToolbar()
        {
            // Uses the host's current interaction mode to decide which button is checked.
            this.RefreshToolbar( m_oRedline.CurrentInteractionMode );
        }

        /// <summary>
        /// Checks exactly the button matching the mode and clears the rest; a mode that is not a
        /// measurement clears all seven, and CurrentMeasureType then falls back to walkMeasureMode.
        /// </summary>
        public void RefreshToolbar( InteractionModeEnu pInterractionMode )
        {
            this.toolStripButtonLength.Checked = ( pInterractionMode == InteractionModeEnu.MeasureLength );
            this.toolStripButtonArea.Checked = ( pInterractionMode == InteractionModeEnu.MeasureArea );
            this.toolStripButtonPerimeter.Checked = ( pInterractionMode == InteractionModeEnu.MeasurePerimeter );
            this.toolStripButtonAngle.Checked = ( pInterractionMode == InteractionModeEnu.MeasureAngle );
            this.toolStripButtonDiameter.Checked = ( pInterractionMode == InteractionModeEnu.MeasureDiameter );
            this.toolStripButtonVolume.Checked = ( pInterractionMode == InteractionModeEnu.MeasureVolume );
            this.toolStripButtonCounter.Checked = ( pInterractionMode == InteractionModeEnu.MeasureCount );
        }

        /// <summary>
        /// Leaves viewport editing for the tool chest's default mode because the list is rebuilt
        /// and its selection lost, then refills the list in the order of the page's viewports; a
        /// null page leaves the list empty.
        /// </summary>
        public void RefreshPage( DradeZa.Page pPage )
        {
            if( m_oRedline.CurrentInteractionMode == InteractionModeEnu.EditViewport )
            {
                m_oRedline.CurrentInteractionMode = m_oRedline.ToolChestManager.DefaultInterractionMode;
            }

            listBoxViewports.Items.Clear();

            if( null != pPage )
            {
                listBoxViewports.Items.AddRange( pPage.ViewPorts.ToArray() );
            }
        }

        /// <summary>
        /// Enables depth entry only in a PDF tab, and then when the tool chest annotation is a
        /// volume measurement, or when every selected annotation is one with at least one selected,
        /// or when volume mode is active. A mixed selection such as one volume and one line
        /// disables it unless volume mode is active.
        /// </summary>
        public void RefreshDepthEnabled()
        {
            PDFDocumentTab oPdfTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;

            if( null == oPdfTab )
            {
                this.textBoxDepth.Enabled = false;
            }
            else
            {
                bool canAcceptDepth = false;

                if( HasToolChestSelection )
                {
                    AnnotationMeasureArea oMeasureArea = SelectedToolChestAnnotation as AnnotationMeasureArea;
                    if( null != oMeasureArea && oMeasureArea.MeasureIntent == PolygonMeasureIntentEnum.VolumeMeasure )
                    {
                        canAcceptDepth = true;
                    }
                }
                else
                {
                    List<Annotation> aSelectedAnnotations = oPdfTab.ViewManager.ActiveAnnotations;
                    // Starts true for a non-empty selection and turns false at the first
                    // annotation that is not a volume measurement.
                    canAcceptDepth = aSelectedAnnotations.Count > 0;
                    foreach( Annotation oAnnotation in aSelectedAnnotations )
                    {
                        if( oAnnotation is AnnotationMeasureArea
                            && ( oAnnotation as AnnotationMeasureArea ).MeasureIntent == PolygonMeasureIntentEnum.VolumeMeasure )
                        {
                            continue;
                        }

                        canAcceptDepth = false;
                        break;
                    }
                }

                this.textBoxDepth.Enabled = canAcceptDepth || m_oRedline.CurrentInteractionMode == InteractionModeEnu.MeasureVolume; //enable depth box in volume mode
            }
        }

        /// <summary>
        /// Refresh the guides if annotations are selected
        /// </summary>
        public void RefreshWorkingMeasurements()
        {
            // Shows the panel's working state: subject, label and depth come from the active tool
            // chest annotation, or from the working values when there is none; the table shows
            // cached working and total values formatted through targetMeasurement. Values of zero
            // or less show as 0 instead of being formatted, and without a Measure everything is
            // reset and the stored ratio text is shown.
            if( HasToolChestSelection )
            {
                // The cast result is used without a null check, so an active tool chest annotation
                // must be an AnnotationMarkup on this path.
                AnnotationMarkup oMarkup = SelectedToolChestAnnotation as AnnotationMarkup;

                this.textBoxSubject.Text = oMarkup.Subject != null ? oMarkup.Subject : "";
                this.textBoxLabel.Text = oMarkup.Label != null ? oMarkup.Label : "";

                AnnotationMeasureArea asVolume = oMarkup as AnnotationMeasureArea;
                if( null != asVolume && asVolume.MeasureIntent == PolygonMeasureIntentEnum.VolumeMeasure )
                {
                    this.textBoxDepth.Text = asVolume.Depth.ToString();
                }
                else
                {
                    // A tool chest annotation that is not a volume measurement shows the working
                    // depth instead.
                    this.textBoxDepth.Text = this.workingDepth;
                }
            }
            else
            {
                this.textBoxSubject.Text = ( workingSubject != null ) ? workingSubject : "";
                this.textBoxLabel.Text = ( workingLabel != null ) ? workingLabel : "";
                this.textBoxDepth.Text = workingDepth;
            }

            if( null != targetMeasurement )
            {
                this.panelTable.Length.Current = ( this.workingLength > 0 ) ? targetMeasurement.FormatDistance( this.workingLength ) : "0";
                this.panelTable.Area.Current = ( this.workingArea > 0 ) ? targetMeasurement.FormatArea( this.workingArea ) : "0";
                this.panelTable.Perimeter.Current = ( this.workingPerimeter > 0 ) ? targetMeasurement.FormatDistance( this.workingPerimeter ) : "0";
                this.panelTable.Diameter.Current = ( this.workingDiameter > 0 ) ? targetMeasurement.FormatDistance( this.workingDiameter ) : "0";
                this.panelTable.Angle.Current = ( this.workingAngle > 0 ) ? FormatThisAngle( this.workingAngle ) : "0";
                this.panelTable.Volume.Current = ( this.workingVolume > 0 ) ? targetMeasurement.FormatVolume( this.workingVolume, Depth ) : "0";

                // Count shows even at zero because it is plain integer text.
                this.panelTable.Count.Current = this.workingCount.ToString();

                this.panelTable.Length.Total = ( this.totalLength > 0 ) ? targetMeasurement.FormatDistance( this.totalLength ) : "0";
                this.panelTable.Area.Total = ( this.totalArea > 0 ) ? targetMeasurement.FormatArea( this.totalArea ) : "0";
                this.panelTable.Perimeter.Total = ( this.totalPerimeter > 0 ) ? targetMeasurement.FormatDistance( this.totalPerimeter ) : "0";
                this.panelTable.Diameter.Total = ( this.totalDiameter > 0 ) ? targetMeasurement.FormatDistance( this.totalDiameter ) : "0";
                this.panelTable.Angle.Total = ( this.totalAngle > 0 ) ? FormatThisAngle( this.totalAngle ) : "0";
                this.panelTable.Volume.Total = ( this.totalVolume > 0 ) ? targetMeasurement.FormatVolume( this.totalVolume, Depth ) : "0";

                this.panelTable.Count.Total = this.totalCount.ToString();

                this.panelTable.Refresh();

                // Scale label shows the Measure's display ratio while one is set.
                this.labelScaleValue.Text = targetMeasurement.DisplayRatio;
            }
            else
            {
                this.ResetAllWorkingValues();
                this.ResetAllTotalValues();

                this.labelScaleValue.Text = this.viewportBaseText;
            }
        }

        /// <summary>
        /// Rebuilds the table from the current selection: for each measurement type it adds up
        /// converted values over the matching annotations and shows the first one found as current.
        /// Returns false, leaving the panel untouched, when there is no PDF tab, no selection or no
        /// recognised measurement, so callers fall back to RefreshWorkingMeasurements. Subject,
        /// label, depth and scale show a shared value, or blank when the selected annotations
        /// disagree.
        /// </summary>
        public bool RefreshSelectedAnnotations()
        {
            PDFDocumentTab oPdfTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
            if( null == oPdfTab )
            {
                return false;
            }

            List<Annotation> selected = oPdfTab.ViewManager.ActiveAnnotations;
            if( selected.Count == 0 )
            {
                //return and redraw the user guide
                return false;
            }

            // collect current vectors
            float length = 0, lengthC = 0; bool lengthBool = false;
            // For each type: the sum, the first annotation's value, whether one was found, and the
            // Measure used to format, which becomes null once an annotation with different target
            // units appears.
            Measure lengthMeasure = null;
            float area = 0, areaC = 0; bool areaBool = false;
            Measure areaMeasure = null;
            float perimeter = 0, perimeterC = 0; bool perimeterBool = false;
            Measure perimeterMeasure = null;
            float diameter = 0, diameterC = 0; bool diameterBool = false;
            Measure diameterMeasure = null;
            float angle = 0, angleC = 0; bool angleBool = false;
            Measure angleMeasure = null;
            float volume = 0, volumeC = 0; bool volumeBool = false;
            Measure volumeMeasure = null;
            int count = 0, currCount = 0; bool countBool = false;

            // collect remaining values
            string currentSubject = null; bool firstSubjectFound = false;
            string currentLabel = null; bool firstLabelFound = false;
            string currentScale = null; bool firstScaleFound = false;
            float currentDepth = 0;
            bool firstDepthFound = false;

            // iterate through annotations getting all familiar annotations
            foreach( Annotation z in selected )
            {
                // Reset for each annotation and set by whichever type branch records its first
                // annotation.
                bool first = false;
                AnnotationMarkup oAnnotation = z as AnnotationMarkup;
                if( null != oAnnotation )
                {
                    // check if markup belong to a line
                    AnnotationLine oLine = oAnnotation as AnnotationLine;
                    // Only lines that carry a Measure count toward length.
                    if( null != oLine && null != oLine.Measure )
                    {
                        //first find of a line segment
                        if( false == lengthBool )
                        {
                            // First line fixes the Measure used for formatting; later lines are
                            // only compared against it.
                            lengthMeasure = oLine.Measure;
                            lengthBool = true;
                            first = true;
                        }
                        else if( lengthMeasure != null
                            && lengthMeasure.CompareTargetUnits( oLine.Measure ) == false )
                        {
                            /*
                             * no longer compatible in measurements, invalidate the measurement
                             * prop box
                             */
                            lengthMeasure = null;
                        }

                        // Once lengthMeasure is null it stays null for the rest of the loop,
                        // because lengthBool is already true and the else-if needs a non-null
                        // Measure; the length cells then show blank.
                        if( null != lengthMeasure )
                        {
                            // Each line is converted with its own Measure's XFormat before
                            // summing, so lines on different but compatible scales add up in
                            // converted units.
                            float fConvertedLength = oLine.Measure.XFormat.Convert( oLine.GetLength() );
                            length += fConvertedLength;
                            if( first )
                            {
                                lengthC = fConvertedLength;
                            }
                        }
                    }

                    // check if markup belongs to an area
                    AnnotationMeasureArea oArea = oAnnotation as AnnotationMeasureArea;
                    // Only areas with Default intent count here; volume-intent areas are handled
                    // by the volume branch.
                    if( null != oArea && null != oArea.Measure && oArea.MeasureIntent == PolygonMeasureIntentEnum.Default )
                    {
                        //first find of an area
                        if( false == areaBool )
                        {
                            areaMeasure = oArea.Measure;
                            areaBool = true;
                            first = true;
                        }
                        else if( areaMeasure != null
                            && areaMeasure.CompareTargetUnits( oArea.Measure ) == false )
                        {
                            /*
                             * no longer compatible in measurements, invalidate the measurement
                             * prop box
                             */
                            areaMeasure = null;
                        }

                        if( null != areaMeasure )
                        {
                            // ConvertSquare is used because area scales with the square of the
                            // length conversion.
                            float fConvertedArea = oArea.Measure.XFormat.ConvertSquare( oArea.GetArea() );
                            area += fConvertedArea;
                            if( first )
                            {
                                areaC = fConvertedArea;
                            }
                        }
                    }

                    // check if markup belongs to a perimeter
                    AnnotationMeasurePerimeter oPerimeter = oAnnotation as AnnotationMeasurePerimeter;
                    if( null != oPerimeter && null != oPerimeter.Measure )
                    {
                        // first find of a perimeter
                        if( false == perimeterBool )
                        {
                            perimeterMeasure = oPerimeter.Measure;
                            perimeterBool = true;
                            first = true;
                        }
                        else if( perimeterMeasure != null
                            && perimeterMeasure.CompareTargetUnits( oPerimeter.Measure ) == false )
                        {
                            /*
                             * no longer compatible in measurements, invalidate the measurement
                             * prop box
                             */
                            perimeterMeasure = null;
                        }

                        if( null != perimeterMeasure )
                        {
                            // Perimeter is converted like length, through the annotation's own
                            // Measure.
                            float fConvertedPerimeter = oPerimeter.Measure.XFormat.Convert( oPerimeter.GetLength() );
                            perimeter += fConvertedPerimeter;
                            if( first )
                            {
                                perimeterC = fConvertedPerimeter;
                            }
                        }
                    }

                    // check if markup belongs to a diameter
                    AnnotationCircle oCircle = oAnnotation as AnnotationCircle;
                    if( null != oCircle && null != oCircle.Measure )
                    {
                        if( false == diameterBool )
                        {
                            diameterMeasure = oCircle.Measure;
                            diameterBool = true;
                            first = true;
                        }
                        else if( diameterMeasure != null
                            && diameterMeasure.CompareTargetUnits( oCircle.Measure ) == false )
                        {
                            /*
                             * no longer compatible in measurements, invalidate the measurement
                             * prop box
                             */
                            diameterMeasure = null;
                        }

                        if( null != diameterMeasure )
                        {
                            // Diameter is the converted width of the circle's bounding rectangle.
                            float fConvertedDiameter = oCircle.Measure.XFormat.Convert( oCircle.RectangleF.Width );
                            diameter += fConvertedDiameter;
                            if( first )
                            {
                                diameterC = fConvertedDiameter;
                            }
                        }
                    }

                    // check if markup belongs to an angle
                    AnnotationMeasureAngle oAngle = oAnnotation as AnnotationMeasureAngle;
                    if( null != oAngle && null != oAngle.Measure )
                    {
                        if( false == angleBool )
                        {
                            angleMeasure = oAngle.Measure;
                            angleBool = true;
                            first = true;
                        }
                        else if( angleMeasure != null
                            && angleMeasure.CompareTargetUnits( oAngle.Measure ) == false )
                        {
                            /*
                             * no longer compatible in measurements, invalidate the measurement
                             * prop box
                             */
                            angleMeasure = null;
                        }

                        if( null != angleMeasure )
                        {
                            // Angles are not passed through XFormat; raw angles are summed and
                            // later formatted by the first angle's Measure.
                            float fConvertedAngle = oAngle.GetAngle();
                            angle += fConvertedAngle;
                            if( first )
                            {
                                angleC = fConvertedAngle;
                            }
                        }
                    }

                    // check if markup belongs to a volume
                    // temporarily reusing Area as volume
                    if( null != oArea && null != oArea.Measure && oArea.MeasureIntent == PolygonMeasureIntentEnum.VolumeMeasure )
                    {
                        //first find of an volume
                        if( false == volumeBool )
                        {
                            volumeMeasure = oArea.Measure;
                            volumeBool = true;
                            first = true;
                        }
                        else if( volumeMeasure != null
                            && volumeMeasure.CompareTargetUnits( oArea.Measure ) == false )
                        {
                            /*
                             * no longer compatible in measurements, invalidate the measurement
                             * prop box
                             */
                            volumeMeasure = null;
                        }

                        if( null != volumeMeasure )
                        {
                            // Volume is the converted area times the annotation's own depth, so a
                            // converted area of 12 with depth 8 gives 96.
                            float fConvertedVolume = oArea.Measure.XFormat.ConvertSquare( oArea.GetArea() ) * oArea.Depth; //convert sq * depth to get volume
                            volume += fConvertedVolume;
                            if( first )
                            {
                                volumeC = fConvertedVolume;
                            }
                        }

                        // The first volume annotation's depth is shown; a later one with a
                        // different depth sets it to 0, which blanks the depth box, and the
                        // currentDepth > 0 test keeps it at 0 afterwards.
                        if( false == firstDepthFound )
                        {
                            currentDepth = oArea.Depth;
                            firstDepthFound = true;
                        }
                        else if( currentDepth > 0
                            && !GraphicUtil.CompareFloat( currentDepth, oArea.Depth )
                            )
                        {
                            currentDepth = 0; // different depths of different annotations selected
                        }
                    }

                    // check if markup belongs to a counter
                    AnnotationMeasureCount oCounter = oAnnotation as AnnotationMeasureCount;
                    // Grouped children are skipped because their parent counts them: each
                    // top-level counter adds 1 plus its group children, so a counter with 3
                    // grouped children adds 4.
                    if( null != oCounter && false == oCounter.IsGroupedChild )
                    {
                        if( false == countBool )
                        {
                            countBool = true;
                            first = true;
                        }

                        List<AnnotationMarkup> aGroupChildren = oCounter.GroupChildren;
                        int iCount = 1 + ( aGroupChildren != null ? aGroupChildren.Count : 0 );

                        // count each counter and any grouped children
                        count += iCount;
                        if( first )
                        {
                            currCount = iCount;
                        }
                    }

                    // reset annotation form parameters
                    if( oAnnotation.IsMeasure && !oAnnotation.IsGroupedChild )
                    {
                        if( false == firstSubjectFound )
                        {
                            currentSubject = oAnnotation.Subject;
                            firstSubjectFound = true;
                        }
                        else if( currentSubject != null
                            && currentSubject != oAnnotation.Subject )
                        {
                            currentSubject = null; // different subjects of different annotations selected
                        }

                        if( false == firstLabelFound )
                        {
                            currentLabel = oAnnotation.Label;
                            firstLabelFound = true;
                        }
                        else if( currentLabel != null
                            && currentLabel != oAnnotation.Label )
                        {
                            currentLabel = null; // different labels of different annotations selected
                        }

                        if( null != oAnnotation.Measure )
                        {
                            if( false == firstScaleFound )
                            {
                                currentScale = oAnnotation.Measure.DisplayRatio;
                                firstScaleFound = true;
                            }
                            else if( currentScale != null
                                && currentScale != oAnnotation.Measure.DisplayRatio )
                            {
                                currentScale = null; // different scales of different annotations selected
                            }
                        }
                    }
                }
            }

            // None of the selected annotations is a recognised measurement, so false tells the
            // caller to show working values.
            if( false == lengthBool
                && false == areaBool
                && false == perimeterBool
                && false == diameterBool
                && false == angleBool
                && false == volumeBool
                && false == countBool
                )
            {
                // no recognized types
                return false;
            }

            // refresh measurements per types in the selection
            this.panelTable.Length.Current = ( null != lengthMeasure && lengthC > 0 ) ? lengthMeasure.FormatDistanceScaled( lengthC ) : "";
            this.panelTable.Length.Total = ( null != lengthMeasure ) ? lengthMeasure.FormatDistanceScaled( length ) : "";

            this.panelTable.Area.Current = ( null != areaMeasure && areaC > 0 ) ? areaMeasure.FormatAreaScaled( areaC ) : "";
            this.panelTable.Area.Total = ( null != areaMeasure ) ? areaMeasure.FormatAreaScaled( area ) : "";

            this.panelTable.Perimeter.Current = ( null != perimeterMeasure && perimeterC > 0 ) ? perimeterMeasure.FormatDistanceScaled( perimeterC ) : "";
            this.panelTable.Perimeter.Total = ( null != perimeterMeasure ) ? perimeterMeasure.FormatDistanceScaled( perimeter ) : "";

            this.panelTable.Diameter.Current = ( null != diameterMeasure && diameterC > 0 ) ? diameterMeasure.FormatDistanceScaled( diameterC ) : "";
            this.panelTable.Diameter.Total = ( null != diameterMeasure ) ? diameterMeasure.FormatDistanceScaled( diameter ) : "";

            this.panelTable.Angle.Current = ( null != angleMeasure && angleC > 0 ) ? angleMeasure.FormatAngle( angleC ) : "";
            this.panelTable.Angle.Total = ( null != angleMeasure ) ? angleMeasure.FormatAngle( angle ) : "";

            this.panelTable.Volume.Current = ( null != volumeMeasure && volumeC > 0 ) ? volumeMeasure.FormatVolumeScaled( volumeC ) : "";
            this.panelTable.Volume.Total = ( null != volumeMeasure ) ? volumeMeasure.FormatVolumeScaled( volume ) : "";

            // Count cells need only that a counter was found, not a Measure.
            this.panelTable.Count.Current = ( countBool && currCount > 0 ) ? currCount.ToString() : "";
            this.panelTable.Count.Total = ( countBool && count > 0 ) ? count.ToString() : "";

            this.textBoxSubject.Text = ( currentSubject != null ) ? currentSubject : "";
            this.textBoxLabel.Text = ( currentLabel != null ) ? currentLabel : "";
            // Depth box is blank when volumes disagree or none are selected.
            this.textBoxDepth.Text = ( currentDepth > 0 ) ? currentDepth.ToString() : "";
            this.labelScaleValue.Text = ( currentScale != null ) ? currentScale : "";

            panelTable.Refresh();

            return true;
        }

        /// <summary>
        /// Brings every control in line with the active page and document permissions, under the
        /// suspension flag so combo and check box changes made here do not write a scale. With
        /// embedded scale on and a whole-page viewport present, the scale panel mirrors that
        /// viewport and is locked when it is read-only or scale edits are not allowed; otherwise it
        /// shows the remembered scale. The viewport editor mirrors the selected viewport or the
        /// remembered scale.
        /// </summary>
        public void RefreshDisplay()
        {
            try
            {
                // The finally block lowers the flag on every exit, including an exception.
                bThawMeasureAnnotationCreate = true; // suspend some refresh updates

                PDF.Page oPage = m_oRedline.ActivePage;
                bool bEnableScale = ( null != oPage );

                this.panelMain.Visible = ( null != oPage );
                this.toolStripMeasure.Enabled = ( null != oPage );

                // The global snap-to-content preference forces the box on and locks it; otherwise
                // the box keeps its current value and is unlocked.
                if( PreferenceKeg.SnapToContent )
                {
                    checkBoxSnapToContent.Checked = true;
                    checkBoxSnapToContent.Enabled = false;
                }
                else
                {
                    checkBoxSnapToContent.Enabled = true;
                }

                if( bEnableScale )
                {
                    // detect doc permissions
                    DocSecurityFlags oSecurityFlags = oPage.Doc.DocSecurityFlags;
                    // Without comment permission the make-annotation box is forced off, while
                    // rememberMakeAnnotations keeps the user's choice for documents that allow
                    // comments.
                    if( oSecurityFlags.CanComment ) //can comment
                    {
                        this.checkBoxMakeAnnotation.Checked = rememberMakeAnnotations;
                        this.checkBoxMakeAnnotation.Enabled = true;
                    }
                    else
                    {
                        this.checkBoxMakeAnnotation.Checked = false;
                        this.checkBoxMakeAnnotation.Enabled = false;
                    }

                    // Scale edits are allowed when the document may be edited, or when commenting
                    // is allowed and remote save is not.
                    bool bCanModifyScale = ( ( !oSecurityFlags.CanSaveRemote && oSecurityFlags.CanComment )
                        || oSecurityFlags.CanEdit
                        );

                    // Store-in-page is offered only while embedded scale is in use and scale edits
                    // are allowed; the branch below can only narrow this.
                    this.checkBoxStoreScaleInPage.Enabled = this.checkBoxUseEmbeddedScale.Checked && bCanModifyScale;

                    ViewPort oWholePage = oPage.ViewPortWholePage;

                    // showing RL7 page embedded scale
                    if( this.checkBoxUseEmbeddedScale.Checked
                        && null != oWholePage )
                    {
                        bool bEmbeddedDisable = ( oWholePage.Readonly ) || ( !bCanModifyScale );

                        //target saves is allowed
                        if( this.checkBoxStoreScaleInPage.Enabled != false )
                        {
                            this.checkBoxStoreScaleInPage.Enabled = !( bEmbeddedDisable );
                        }

                        this.comboBoxScaleBase.Enabled = !bEmbeddedDisable;
                        this.comboBoxScaleTarget.Enabled = !bEmbeddedDisable;
                        this.textBoxScaleBase.Enabled = !bEmbeddedDisable;
                        this.labelScaleEquals.Enabled = this.textBoxScaleTarget.Enabled = !bEmbeddedDisable;
                        this.buttonScaleCalibrate.Enabled = !bEmbeddedDisable;
                        this.labelScalePrecision.Enabled = this.comboBoxScalePrecision.Enabled = !bEmbeddedDisable;

                        // Checking the box here does not write a page scale, because its
                        // CheckedChanged handler returns while the suspension flag is up.
                        this.checkBoxStoreScaleInPage.Checked = true;
                        // Recalculate is enabled only in the remembered-scale branch below.
                        this.buttonRecalculate.Enabled = false;

                        MeasureUnit oBaseUnit = null;
                        MeasureUnit oTargetUnit = null;
                        String strScaleBaseValue = null;
                        String strScaleTargetValue = null;
                        APrecision oPrecision = null;

                        // ParseMeasure splits the stored Measure back into the units, texts and
                        // precision that the controls show.
                        muManager.ParseMeasure( oWholePage.Measure, out oBaseUnit, out oTargetUnit, out strScaleBaseValue, out strScaleTargetValue, out oPrecision );

                        this.comboBoxScaleBase.SelectedItem = oBaseUnit;
                        this.comboBoxScaleTarget.SelectedItem = oTargetUnit;
                        this.textBoxScaleBase.Text = strScaleBaseValue;
                        this.textBoxScaleTarget.Text = strScaleTargetValue;

                        // The list is rebuilt before SelectedItem is set, so the stored precision
                        // is among the items when it is selected.
                        muManager.PopulatePrecisionComboBox( this.comboBoxScalePrecision, oTargetUnit.LastMeasureUnit.Fraction ); //scale may need difference length denominator
                        this.comboBoxScalePrecision.SelectedItem = oPrecision;

                        /* refresh ratio display */
                        this.viewportBaseText = oWholePage.Measure.DisplayRatio;
                    }
                    else
                    {
                        this.comboBoxScaleBase.Enabled = true;
                        this.comboBoxScaleTarget.Enabled = true;
                        this.textBoxScaleBase.Enabled = true;
                        this.labelScaleEquals.Enabled = this.textBoxScaleTarget.Enabled = true;
                        this.buttonScaleCalibrate.Enabled = true;
                        this.labelScalePrecision.Enabled = this.comboBoxScalePrecision.Enabled = true;

                        this.checkBoxStoreScaleInPage.Checked = false;
                        this.buttonRecalculate.Enabled = true;

                        this.comboBoxScaleBase.SelectedItem = this.rememberScaleBaseUnit;
                        this.comboBoxScaleTarget.SelectedItem = this.rememberScaleTargetUnit;
                        this.textBoxScaleBase.Text = this.rememberScaleBaseValue;
                        this.textBoxScaleTarget.Text = this.rememberScaleTargetValue;

                        muManager.PopulatePrecisionComboBox( this.comboBoxScalePrecision, this.rememberScaleTargetUnit.LastMeasureUnit.Fraction ); //scale may need difference length denominator
                        // Precision index comes from the unit manager's per-unit store, which
                        // WriteScale fills through StorePrecisionIndex.
                        this.comboBoxScalePrecision.SelectedIndex = muManager.LookupPrecisionIndex( this.rememberScaleTargetUnit );

                        /* refresh ratio display */
                        this.viewportBaseText = muManager.FormatRatio(
                            this.rememberScaleBaseUnit,
                            this.rememberScaleTargetUnit,
                            this.rememberScaleBaseValue,
                            this.rememberScaleTargetValue );
                    }

                    ViewPort oSelectedViewPort = listBoxViewports.SelectedItem as ViewPort;

                    if( null != oSelectedViewPort )
                    {
                        // A viewport is locked when it is read-only or when scale edits are not
                        // allowed.
                        bool bViewportDisable = oSelectedViewPort.Readonly || ( !bCanModifyScale );

                        this.comboBoxViewportBase.Enabled = !bViewportDisable;
                        this.comboBoxViewportTarget.Enabled = !bViewportDisable;
                        this.textBoxViewportBase.Enabled = !bViewportDisable;
                        this.labelViewportEquals.Enabled = this.textBoxViewportTarget.Enabled = !bViewportDisable;
                        this.buttonViewportCalibrate.Enabled = !bViewportDisable;
                        this.labelViewportPrecision.Enabled = this.comboBoxViewportPrecision.Enabled = !bViewportDisable;

                        MeasureUnit oBaseUnit = null;
                        MeasureUnit oTargetUnit = null;
                        String strScaleBaseValue = null;
                        String strScaleTargetValue = null;
                        APrecision oPrecision = null;

                        muManager.ParseMeasure( oSelectedViewPort.Measure, out oBaseUnit, out oTargetUnit, out strScaleBaseValue, out strScaleTargetValue, out oPrecision );

                        this.comboBoxViewportBase.SelectedItem = oBaseUnit;
                        this.comboBoxViewportTarget.SelectedItem = oTargetUnit;
                        this.textBoxViewportBase.Text = strScaleBaseValue;
                        this.textBoxViewportTarget.Text = strScaleTargetValue;

                        // A Measure that yields no target unit clears the precision choice instead
                        // of rebuilding the list.
                        if( null != oTargetUnit )
                        {
                            muManager.PopulatePrecisionComboBox( this.comboBoxViewportPrecision, oTargetUnit.LastMeasureUnit.Fraction ); //scale may need difference length denominator
                            this.comboBoxViewportPrecision.SelectedItem = oPrecision;
                        }
                        else
                        {
                            this.comboBoxViewportPrecision.SelectedItem = null;
                        }

                        // Moving up needs an index above 0 and an editable neighbour above; moving
                        // down needs an editable neighbour below; with three viewports and the
                        // second selected, both buttons are enabled if the first and third are
                        // editable.
                        this.buttonViewportUp.Enabled = ( bCanModifyScale
                            && this.listBoxViewports.SelectedIndex > 0
                            && !bViewportDisable
                            && !( this.listBoxViewports.Items[this.listBoxViewports.SelectedIndex - 1] as ViewPort ).Readonly );
                        this.buttonViewportDown.Enabled = ( bCanModifyScale
                            && this.listBoxViewports.SelectedIndex < this.listBoxViewports.Items.Count - 1
                            && !bViewportDisable
                            && !( this.listBoxViewports.Items[this.listBoxViewports.SelectedIndex + 1] as ViewPort ).Readonly );
                        this.buttonDelete.Enabled = ( bCanModifyScale && !bViewportDisable );
                        this.buttonViewportModify.Enabled = ( bCanModifyScale && !bViewportDisable );
                    }
                    else
                    {
                        this.comboBoxViewportBase.Enabled = false;
                        this.comboBoxViewportTarget.Enabled = false;
                        this.textBoxViewportBase.Enabled = false;
                        this.labelViewportEquals.Enabled = this.textBoxViewportTarget.Enabled = false;
                        this.buttonViewportCalibrate.Enabled = false;
                        this.labelViewportPrecision.Enabled = this.comboBoxViewportPrecision.Enabled = false;

                        // Without a selection the disabled editor shows the remembered scale, and
                        // CreateViewport reads these controls for a new viewport's values.
                        this.comboBoxViewportBase.SelectedItem = this.rememberScaleBaseUnit;
                        this.comboBoxViewportTarget.SelectedItem = this.rememberScaleTargetUnit;
                        this.textBoxViewportBase.Text = this.rememberScaleBaseValue;
                        this.textBoxViewportTarget.Text = this.rememberScaleTargetValue;

                        muManager.PopulatePrecisionComboBox( this.comboBoxViewportPrecision, this.rememberScaleTargetUnit.LastMeasureUnit.Fraction ); //scale may need difference length denominator
                        this.comboBoxViewportPrecision.SelectedIndex = muManager.LookupPrecisionIndex( this.rememberScaleTargetUnit );

                        this.buttonViewportDown.Enabled = false;
                        this.buttonViewportUp.Enabled = false;
                        this.buttonDelete.Enabled = false;
                        this.buttonViewportModify.Enabled = false;
                    }

                    // Adding a viewport depends only on scale permission, not on the current
                    // selection.
                    this.buttonViewportAdd.Enabled = bCanModifyScale;

                    bool bHasAnnotations = false;
                    PDFDocumentTab oPdfTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
                    // The active tab is used as a PDF tab without a null check, so on this path
                    // the active page must belong to a PDF tab.
                    List<Annotation> aSelectedAnnotations = oPdfTab.ViewManager.ActiveAnnotations;
                    foreach( Annotation oAnn in aSelectedAnnotations )
                    {
                        AnnotationMarkup oMarkup = oAnn as AnnotationMarkup;
                        if( null != oMarkup && oMarkup.IsMeasure )
                        {
                            bHasAnnotations = true;
                            break;
                        }
                    }

                    // When measurement annotations are selected, the label keeps the ratio
                    // RefreshSelectedAnnotations chose.
                    if( !bHasAnnotations )
                    {
                        this.labelScaleValue.Text = this.viewportBaseText;
                    }

                    RefreshDepthEnabled();
                }
            }
            finally
            {
                bThawMeasureAnnotationCreate = false;
            }
        }

        #region Event

        /// <summary>
        /// Migration handler: ignores the annotation and returns the Measure built from the scale
        /// panel, or null when its text does not parse.
        /// </summary>
        private Measure GetEmbeddedMeasure( Annotation oAnnotation )
        {
            return EvaluateScale();
        }

        /// <summary>
        /// Remeasure handler: returns the unit manager's length for the typed text under the given
        /// Measure.
        /// </summary>
        private float FormatDistance( Measure oMeasure, String value )
        {
            return this.muManager.RemeasureLength( oMeasure, value );
        }

        /// <summary>
        /// Builds a Measure from the scale panel on the host's dummy page instead of the active
        /// page: both texts must parse, then the dummy page's first viewport, created when the page
        /// has none, is populated and rebuilt, and its Measure is returned.
        /// </summary>
        private Measure EvaluateScale()
        {
            MeasureUnit oBaseUnit = this.comboBoxScaleBase.SelectedItem as MeasureUnit;
            MeasureUnit oTargetUnit = this.comboBoxScaleTarget.SelectedItem as MeasureUnit;

            /* temporarily verify scale number before directing measure */
            float fScaleBaseValue;
            // Values are parsed only to validate; PopulateMeasure is given the original text.
            if( false == Measure.TryParseNumber( textBoxScaleBase.Text, out fScaleBaseValue ) )
            {
                return null;
            }

            float fScaleTargetValue;
            if( false == Measure.TryParseNumber( textBoxScaleTarget.Text, out fScaleTargetValue ) )
            {
                return null;
            }

            Page pPage = m_oRedline.GetDummyPage();
            List<ViewPort> aViewports = pPage.ViewPorts;
            ViewPort v1 = null;
            if( aViewports.Count == 0 )
            {
                v1 = pPage.AddViewport();
            }
            else
            {
                v1 = aViewports[0];
            }

            Measure m = v1.Measure;
            muManager.PopulateMeasure( m, oBaseUnit, oTargetUnit, textBoxScaleBase.Text, textBoxScaleTarget.Text, comboBoxScalePrecision.SelectedItem as APrecision );
            v1.Rebuild();

            return m;
        }

        /// <summary>
        /// Asks for a name, then adds a viewport covering the given box to the active page in one
        /// transaction, populated from the viewport editor's units, texts and precision, and
        /// selects it. Cancelling, or editor text that does not parse, leaves the page unchanged;
        /// the texts are checked only after the name dialog closes.
        /// </summary>
        internal void CreateViewport( RectangleF oBountingBox )
        {
            DialogInputBox oDialog = new DialogInputBox( m_oRedline, Properties.Resources.DT_MEASUREMENTS_VIEWPORT_ADD, Properties.Resources.DT_MEASUREMENTS_VIEWPORT_NAME_MESSAGE, Properties.Resources.APP_TITLE + Properties.Resources.APP_PRODUCT_LEVEL );
            oDialog.Image = Dialog.DialogBoxImageEnu.Message;
            oDialog.Value = Properties.Resources.DT_MEASUREMENTS_VIEWPORT_ADD_DEF_NAME;

            // add a viewport
            if( DialogResult.OK == oDialog.ShowDialog( m_oRedline ) )
            {
                MeasureUnit oBaseUnit = this.comboBoxViewportBase.SelectedItem as MeasureUnit;
                MeasureUnit oTargetUnit = this.comboBoxViewportTarget.SelectedItem as MeasureUnit;

                float fScaleBaseValue;
                if( false == Measure.TryParseNumber( textBoxViewportBase.Text, out fScaleBaseValue ) )
                {
                    return;
                }

                float fScaleTargetValue;
                if( false == Measure.TryParseNumber( textBoxViewportTarget.Text, out fScaleTargetValue ) )
                {
                    return;
                }

                ViewPort oAdded = null;

                Page oPage = m_oRedline.ActivePage;
                Document oDoc = oPage.Doc;

                try
                {
                    oDoc.TransactionStart( Properties.Resources.DT_MEASUREMENTS_VIEWPORT_ADD, DocTransRebuildEnum.DoNotRebuild, null );

                    oAdded = oPage.AddViewport();
                    oAdded.Name = oDialog.Value;
                    // Lower-left is the box's X and Y and upper-right adds width and height, so a
                    // box at (10,20) sized 100 by 50 spans (10,20) to (110,70).
                    oAdded.LowerLeftCorner = new PointF( oBountingBox.X, oBountingBox.Y );
                    oAdded.UpperRightCorner = new PointF( oBountingBox.X + oBountingBox.Width, oBountingBox.Y + oBountingBox.Height );
                    muManager.PopulateMeasure( oAdded.Measure, oBaseUnit, oTargetUnit, textBoxViewportBase.Text, textBoxViewportTarget.Text, comboBoxViewportPrecision.SelectedItem as APrecision );
                    oAdded.Rebuild();

                    // The list entry is added inside the transaction; selecting it waits until
                    // after TransactionEnd, and that selection raises SelectedIndexChanged, which
                    // enters viewport editing.
                    this.listBoxViewports.Items.Add( oAdded );
                }
                finally
                {
                    oDoc.TransactionEnd();
                }

                if( null != oAdded )
                {
                    this.listBoxViewports.SelectedItem = oAdded;
                }
            }
        }

        /// <summary>
        /// Clear the viewport selection unless a calibration is delegated
        /// </summary>
        internal void ClearViewportSelection()
        {
            // During a delegated calibration the selection must stay, because WriteViewport,
            // called from UpdateScale, writes to the selected viewport.
            if( !bManualDelegate )
            {
                listBoxViewports.SelectedItem = null;
            }
        }

        /// <summary>
        /// Puts back the focus-time text and returns false when the box does not parse; the entry
        /// is stored by the box's Enter handler, so the box must have gained focus before this
        /// runs.
        /// </summary>
        private bool ValidateBox( TextBox oTextBox )
        {
            float fScaleValue;
            if( false == Measure.TryParseNumber( oTextBox.Text, out fScaleValue ) )
            {
                oTextBox.Text = this.dictTextBoxValues[oTextBox];
                return false;
            }

            return true;
        }

        /// <summary>
        /// Attempt a write on measurements
        /// </summary>
        private void WriteScale()
        {
            // Writes to the page's whole-page viewport when it exists, otherwise to the remembered
            // fields together with the precision index for the target unit; the remembered fields
            // are therefore not updated while a page scale exists. RefreshDisplay then brings all
            // controls back in line.
            Page oActivePage = m_oRedline.ActivePage;
            if( null != oActivePage
                && null != oActivePage.ViewPortWholePage )
            {
                UpdateScaleRL7( oActivePage );
            }
            else
            {
                rememberScaleBaseUnit = this.comboBoxScaleBase.SelectedItem as MeasureUnit;
                rememberScaleTargetUnit = this.comboBoxScaleTarget.SelectedItem as MeasureUnit;
                rememberScaleBaseValue = textBoxScaleBase.Text;
                rememberScaleTargetValue = textBoxScaleTarget.Text;

                muManager.StorePrecisionIndex( rememberScaleTargetUnit, comboBoxScalePrecision.SelectedIndex );
            }

            this.RefreshDisplay();
        }

        /// <summary>
        /// Validates both scale texts, then in one transaction makes sure the page has a whole-page
        /// viewport, populates and rebuilds its Measure from the scale panel, and applies that
        /// Measure to the page's measurement annotations that are not tied to a viewport. Returns
        /// false with no document change when a text does not parse.
        /// </summary>
        private bool UpdateScaleRL7( Page pPage )
        {
            MeasureUnit oBaseUnit = this.comboBoxScaleBase.SelectedItem as MeasureUnit;
            MeasureUnit oTargetUnit = this.comboBoxScaleTarget.SelectedItem as MeasureUnit;

            /* temporarily verify scale number before directing measure */
            float fScaleBaseValue;
            if( false == Measure.TryParseNumber( textBoxScaleBase.Text, out fScaleBaseValue ) )
            {
                return false;
            }

            float fScaleTargetValue;
            if( false == Measure.TryParseNumber( textBoxScaleTarget.Text, out fScaleTargetValue ) )
            {
                return false;
            }

            Document oDoc = pPage.Doc;

            ViewPort oViewPort = null;

            try
            {
                oDoc.TransactionStart( Properties.Resources.DT_MEASUREMENTS_UPDATE_MEASUREMENT, DocTransRebuildEnum.DoNotRebuild, null );

                oViewPort = pPage.ViewPortWholePage;

                if( null == oViewPort )
                {
                    oViewPort = pPage.AddViewPortWholePage();
                }

                muManager.PopulateMeasure( oViewPort.Measure, oBaseUnit, oTargetUnit, textBoxScaleBase.Text, textBoxScaleTarget.Text, comboBoxScalePrecision.SelectedItem as APrecision );
                oViewPort.Rebuild();

                // pRebuild false opens no batch, so the annotation edits belong to this
                // transaction.
                RefreshAnnotation( pPage, oViewPort.Measure , false );
            }
            finally
            {
                oDoc.TransactionEnd();
                // Redraw runs in the finally block after the transaction closes, even when an edit
                // throws.
                m_oRedline.RedrawActiveDocumentView();
            }

            return true;
        }

        /// <summary>
        /// Writes the viewport editor to the selected viewport and applies its Measure again to
        /// every measurement markup on that page whose Measure matches it by ComparePointer, all in
        /// one transaction. Returns false with nothing written when no viewport is selected or a
        /// text does not parse.
        /// </summary>
        private bool WriteViewport()
        {
            ViewPort oViewPort = listBoxViewports.SelectedItem as ViewPort;

            if( null == oViewPort )
            {
                return false;
            }

            MeasureUnit oBaseUnit = this.comboBoxViewportBase.SelectedItem as MeasureUnit;
            MeasureUnit oTargetUnit = this.comboBoxViewportTarget.SelectedItem as MeasureUnit;

            float fScaleBaseValue;
            if( false == Measure.TryParseNumber( textBoxViewportBase.Text, out fScaleBaseValue ) )
            {
                return false;
            }

            float fScaleTargetValue;
            if( false == Measure.TryParseNumber( textBoxViewportTarget.Text, out fScaleTargetValue ) )
            {
                return false;
            }

            Document oDoc = oViewPort.Doc;

            try
            {
                oDoc.TransactionStart( Properties.Resources.DT_MEASUREMENTS_VIEWPORT_UPDATE, DocTransRebuildEnum.DoNotRebuild, null );

                muManager.PopulateMeasure( oViewPort.Measure, oBaseUnit, oTargetUnit, textBoxViewportBase.Text, textBoxViewportTarget.Text, comboBoxViewportPrecision.SelectedItem as APrecision );
                oViewPort.Rebuild();

                List<AnnotationMarkup> oMarkups = oViewPort.Page.AnnotationMarkups;
                foreach( AnnotationMarkup oMarkup in oMarkups )
                {
                    if( oMarkup.IsMeasure
                        && null != oMarkup.Measure
                        && oMarkup.Measure.ComparePointer( oViewPort.Measure ) )
                    {
                        // Edit before the change and Rebuild after it, the same sequence used
                        // wherever this class changes an annotation.
                        oMarkup.Edit();
                        oMarkup.Measure = oViewPort.Measure;
                        oMarkup.ReformatMeasure();
                        oMarkup.Rebuild();
                    }
                }

                m_oRedline.RefreshInteraction();
            }
            finally
            {
                oDoc.TransactionEnd();
            }

            return true;
        }
        
        /// <summary>
        /// Removes the whole-page viewport in a transaction; this method does not apply another
        /// Measure to annotations.
        /// </summary>
        private void DeletePageScale( Page pPage )
        {
            Document oDoc = pPage.Doc;

            try
            {
                oDoc.TransactionStart( Properties.Resources.DT_MEASUREMENTS_WHOLE_PAGE_DELETE, DocTransRebuildEnum.DoNotRebuild, null );
                pPage.DeleteViewPortWholePage();
            }
            finally
            {
                oDoc.TransactionEnd();
            }

            m_oRedline.RefreshInteraction();
        }

        /// <summary>
        /// Refreshes the measurements on every annotation get the current page
        /// </summary>
        /// <param name="pPage"></param>
        /// <param name="pMeasure"></param>
        /// <param name="pRebuild"></param>
        private void RefreshAnnotation( Page pPage, Measure pMeasure, bool pRebuild )
        {
            if( null == pPage )
            {
                return;
            }

            Document oDoc = pPage.Doc;

            if( oDoc.DocSecurityFlags.CanComment == false )
            {
                // no edit perms
                return;
            }

            try
            {
                if( pRebuild )
                {
                    m_oRedline.BatchAnnotationManager.Begin( oDoc, Properties.Resources.DT_MEASUREMENTS_MEASURE_PROP_CHANGED, null );
                }

                List<ViewPort> iterPorts = pPage.ViewPorts;
                List<AnnotationMarkup> oMarkups = pPage.AnnotationMarkups;
                bool bInPort;
                foreach( AnnotationMarkup oMarkup in oMarkups )
                {
                    if( oMarkup.IsMeasure )
                    {
                        if( null != oMarkup.Measure )
                        {
                            bInPort = false;
                            foreach( ViewPort oPort in iterPorts )
                            {
                                if( oMarkup.Measure.ComparePointer( oPort.Measure ) )
                                {
                                    bInPort = true;
                                    break;
                                }
                            }

                            if( bInPort )
                            {
                                // do not refresh in a viewport
                                continue;
                            }
                        }

                        oMarkup.Edit();
                        oMarkup.Measure = pMeasure;
                        oMarkup.ReformatMeasure();
                        oMarkup.Rebuild();
                    }
                }
            }
            finally
            {
                if( pRebuild )
                {
                    m_oRedline.BatchAnnotationManager.End( oDoc );
                }
            }

            m_oRedline.RefreshInteraction();
        }

        /// <summary>
        /// Hands wheel events outside the main panel's client area to the tool chest manager.
        /// </summary>
        private void panelMain_MouseWheel( object sender, MouseEventArgs e )
        {
            if( !this.panelMain.ClientRectangle.Contains( e.Location ) )
            {
                m_oRedline.ToolChestManager.MouseWheel( this.panelMain, e );
            }
        }

        /// <summary>
        /// Converts the event location into panelMain's client coordinates through screen
        /// coordinates, then hands it to panelMain, so a wheel over any child control scrolls the
        /// panel; a point (5,5) in a control whose screen origin is (100,200), with the panel at
        /// (90,150) on screen, becomes (15,55).
        /// </summary>
        protected internal override void OnMouseWheel( object sender, MouseEventArgs e )
        {
            // zoom to where mouse is located

            Control oSender = sender as Control;

            if( null != oSender )
            {
                Point oClientMousePt = oSender.PointToScreen( e.Location );

                Point oScaleMousePt = panelMain.PointToClient( oClientMousePt );

                e = new MouseEventArgs( e.Button, e.Clicks, oScaleMousePt.X, oScaleMousePt.Y, e.Delta );
            }

            panelMain.OnMouseWheel( e );
        }

        #endregion

        #region Registry

        /// <summary>
        /// SetRedline
        /// </summary>
        public override void SetRedline( Redline pRedline )
        {
            // The base call stores the host; afterwards the tab registers for manual shortcuts and
            // subscribes to host, document, batch and preference events.
            base.SetRedline( pRedline );

            pRedline.ManualShortcutManager.Register( "DockTabMeasure", this, false );

            // events
            pRedline.OnRedlineLoadComplete += new Redline.RedlineHandler( m_oRedline_OnRedlineLoadComplete );
            pRedline.OnDocumentTabSwitch += new Redline.DocumentTabHandler( m_oRedline_OnDocumentTabSwitch );
            pRedline.OnDocumentTabPageSwitch += new Redline.DocumentTabHandler( m_oRedline_OnDocumentTabPageSwitch );
            pRedline.OnInteractionModeSwitch += new Redline.InteractionModeHandler( m_oRedline_OnInteractionModeSwitch );
            pRedline.OnAnnotationsSwitch += new Redline.AnnotationMultiHandler( m_oRedline_OnAnnotationsSwitch );
            pRedline.OnAnnotationPrimarySwitch += new Redline.AnnotationHandler( m_oRedline_OnAnnotationPrimarySwitch );
            pRedline.Documents.OnAnnotationUpdate += new DradeZa.Documents.AnnotationHandler( Documents_OnAnnotationUpdate );
            pRedline.BatchAnnotationManager.OnEndBatch += new BatchAnnotationManager.AnnotationListHandler( BatchAnnotationManager_OnEndBatch );

            DradeZa.PreferenceKeg.OnSnapToContentChanged += new PreferenceKeg.SnapToContentHandler( PreferenceKeg_OnSnapToContentChanged );
            pRedline.Documents.OnImportComments += new DocumentHandler( Documents_OnImportComments );

            // set the color update event
            pRedline.CustomColors.RegisterTextBox( textBoxSubject, "Subject" );
            pRedline.CustomColors.RegisterTextBox( textBoxLabel, "Label" );

            pRedline.OnColorUpdate += new Redline.RedlineHandler( RefreshColors );
        }

        /// <summary>
        /// Reapplies theme colors, picks normal or alternate toolbar icons from
        /// ColorUtil.USE_ALTERNATE_ICONS, and lets the table refresh its own colors.
        /// </summary>
        private void RefreshColors()
        {
            this.toolStripMeasure.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            this.BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;

            this.toolStripButtonLength.Image = ColorUtil.USE_ALTERNATE_ICONS ?
                Properties.Resources.menuMeasureLengthAlt :
                Properties.Resources.menuMeasureLength;

            this.toolStripButtonPerimeter.Image = ColorUtil.USE_ALTERNATE_ICONS ?
                Properties.Resources.testAddMeasurePerimeter_alt :
                Properties.Resources.menuMeasurePerimeter;

            this.toolStripButtonDiameter.Image = ColorUtil.USE_ALTERNATE_ICONS ?
                Properties.Resources.testMeasureDiameter_alt :
                Properties.Resources.testMeasureDiameter;

            this.toolStripButtonAngle.Image = ColorUtil.USE_ALTERNATE_ICONS ?
                Properties.Resources.testAddMeasureAngle_alt :
                Properties.Resources.testAddMeasureAngle;

            this.toolStripButtonVolume.Image = ColorUtil.USE_ALTERNATE_ICONS ?
                Properties.Resources.testMeasureVolume_alt :
                Properties.Resources.testMeasureVolume;

            this.toolStripButtonCounter.Image = ColorUtil.USE_ALTERNATE_ICONS ?
                Properties.Resources.testAddMeasureCount_alt :
                Properties.Resources.testAddMeasureCount;

            this.panelTable.RefreshColors();
        }

        /// <summary>
        /// Mode changes re-check the toolbar and the depth box, since volume mode alone enables
        /// depth entry.
        /// </summary>
        private void m_oRedline_OnInteractionModeSwitch( InteractionModeEnu oInteractionMode )
        {
            RefreshToolbar();
            RefreshDepthEnabled();
        }

        /// <summary>
        /// Shows selected annotation values when recognised, otherwise working values, then
        /// re-checks depth entry.
        /// </summary>
        private void m_oRedline_OnAnnotationsSwitch( List<Annotation> pAll )
        {
            if( !RefreshSelectedAnnotations() )
            {
                RefreshWorkingMeasurements();
            }

            RefreshDepthEnabled();
        }

        /// <summary>
        /// Depth enabling is not re-checked here, unlike the multi-selection handler.
        /// </summary>
        private void m_oRedline_OnAnnotationPrimarySwitch( Annotation pPrimary )
        {
            // do not refresh working measurement if annotation multiselect came first
            if( !RefreshSelectedAnnotations() )
            {
                RefreshWorkingMeasurements();
            }
        }

        /// <summary>
        /// Shows the active tool chest entry's subject, label and depth through
        /// RefreshWorkingMeasurements.
        /// </summary>
        public void DoToolChestSelected()
        {
            RefreshWorkingMeasurements();
        }

        /// <summary>
        /// An annotation was modified event handler
        /// </summary>
        /// <param name="pAnnotation"></param>
        private void Documents_OnAnnotationUpdate( Annotation pAnnotation )
        {
            if( pAnnotation.Doc.IsTemp )
            {
                return;
            }

            if( m_oRedline.BatchAnnotationManager.AnyQueing )
            {
                // skip changes and wait for batch to finish
                return;
            }

            if( this.InvokeRequired )
            {
                this.Invoke( new DradeZa.Documents.AnnotationHandler( doAnnotationUpdate ), new object[] { pAnnotation } );
            }
            else
            {
                doAnnotationUpdate( pAnnotation );
            }
        }

        private void doAnnotationUpdate( Annotation pAnnotation )
        {
            if( !RefreshSelectedAnnotations() )
            {
                RefreshWorkingMeasurements();
            }

            RefreshDepthEnabled();
        }

        /// <summary>
        /// A forced rollback skips the refresh; otherwise it refreshes once for the whole batch,
        /// without the depth check.
        /// </summary>
        private void BatchAnnotationManager_OnEndBatch( List<BatchAnnotationManager.AnnEventItem> aAnnotations, bool bForceRollback )
        {
            if( bForceRollback )
            {
                return;
            }

            if( !RefreshSelectedAnnotations() )
            {
                RefreshWorkingMeasurements();
            }
        }

        /// <summary>
        /// RefreshDisplay applies the new preference to the snap-to-content box.
        /// </summary>
        private void PreferenceKeg_OnSnapToContentChanged( bool newSnapToContent )
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Viewports are reloaded only for PDF tabs; other tabs keep the previous list.
        /// </summary>
        private void m_oRedline_OnDocumentTabSwitch( View.DocumentTab.ADocumentTab oDocTab )
        {
            RefreshDisplay();

            if( oDocTab is PDFDocumentTab )
            {
                RefreshPage( m_oRedline.ActivePage );
            }
        }

        /// <summary>
        /// Ignored while the suspension flag is up, so page switches during RefreshDisplay or
        /// settings loading do not start a second refresh.
        /// </summary>
        private void m_oRedline_OnDocumentTabPageSwitch( View.DocumentTab.ADocumentTab oDocTab )
        {
            if( bThawMeasureAnnotationCreate )
            {
                return;
            }

            RefreshDisplay();
            RefreshPage( m_oRedline.ActivePage );
        }

        /// <summary>
        /// After the host finishes loading, the six unit and precision combos may switch to owner
        /// drawing, then the controls are brought in line.
        /// </summary>
        private void m_oRedline_OnRedlineLoadComplete()
        {
            RefreshCombobox( comboBoxScaleBase );
            RefreshCombobox( comboBoxScaleTarget );
            RefreshCombobox( comboBoxScalePrecision );

            RefreshCombobox( comboBoxViewportBase );
            RefreshCombobox( comboBoxViewportTarget );
            RefreshCombobox( comboBoxViewportPrecision );

            RefreshDisplay();
        }

        /// <summary>
        /// Imported comments can bring new viewports or measurement annotations, so both the
        /// controls and the viewport list are refreshed.
        /// </summary>
        private void Documents_OnImportComments( Document pDoc )
        {
            RefreshDisplay();
            RefreshPage( m_oRedline.ActivePage );
        }

        #endregion

        #region Configuration

        /// <summary>
        /// LoadUserSettings
        /// </summary>
        public override void LoadUserSettings( XmlNode pXmlNode )
        {
            try
            {
                this.bThawMeasureAnnotationCreate = true;

                // The unit manager loads first so the unit lookups below find its units.
                muManager.Load( pXmlNode );

                foreach( XmlAttribute oAttribute in pXmlNode.Attributes )
                {
                    switch( oAttribute.Name )
                    {
                        case "baseScale":
                            rememberScaleBaseValue = oAttribute.Value;
                            break;

                        case "targetScale":
                            rememberScaleTargetValue = oAttribute.Value;
                            break;

                        case "baseUnits":
                            rememberScaleBaseUnit = muManager.LookupBaseUnit( oAttribute.Value );
                            break;

                        case "targetUnits":
                            rememberScaleTargetUnit = muManager.LookupTargetUnit( oAttribute.Value );
                            break;

                        case "makeAnnotation":
                            // Boolean.Parse accepts True or False in any case and throws on other
                            // text, which ends the load after the finally block and skips
                            // RefreshDisplay.
                            checkBoxMakeAnnotation.Checked = Boolean.Parse( oAttribute.Value );
                            // Copied explicitly because the CheckedChanged handler that normally
                            // updates it returns under the suspension flag.
                            rememberMakeAnnotations = checkBoxMakeAnnotation.Checked;
                            break;

                        case "snap":
                            this.checkBoxSnapOrthogonal.Checked = Boolean.Parse( oAttribute.Value );
                            break;

                        case "snapContent":
                            this.checkBoxSnapToContent.Checked = Boolean.Parse( oAttribute.Value );
                            // The snap handler is not guarded, so it would set this too; the
                            // explicit copy keeps the PDF setting matched either way.
                            m_oRedline.PDFSetting.SnapToContentMeasurement = checkBoxSnapToContent.Checked;
                            break;

                        case "useScale":
                            // Set directly because the check box handler, which normally sets this
                            // static flag, is suspended.
                            Measure.USE_EMBEDDED_SCALE = Boolean.Parse( oAttribute.Value );
                            checkBoxUseEmbeddedScale.Checked = Measure.USE_EMBEDDED_SCALE;
                            break;

                        case "selectedAnnotation":
                            // Indices 0 to 6 follow the tool order SaveUserSettings writes; any
                            // other number falls back to length, and text that is not an integer
                            // makes int.Parse throw.
                            int iLastSelect = int.Parse( oAttribute.Value );
                            switch( iLastSelect )
                            {
                                case 0:
                                default:
                                    walkMeasureMode = InteractionModeEnu.MeasureLength;
                                    break;

                                case 1:
                                    walkMeasureMode = InteractionModeEnu.MeasureArea;
                                    break;

                                case 2:
                                    walkMeasureMode = InteractionModeEnu.MeasurePerimeter;
                                    break;

                                case 3:
                                    walkMeasureMode = InteractionModeEnu.MeasureDiameter;
                                    break;

                                case 4:
                                    walkMeasureMode = InteractionModeEnu.MeasureAngle;
                                    break;

                                case 5:
                                    walkMeasureMode = InteractionModeEnu.MeasureVolume;
                                    break;

                                case 6:
                                    walkMeasureMode = InteractionModeEnu.MeasureCount;
                                    break;
                            }

                            break;

                        case "subject":
                            this.workingSubject = oAttribute.Value;
                            this.textBoxSubject.Text = this.workingSubject;
                            break;

                        case "label":
                            this.workingLabel = oAttribute.Value;
                            this.textBoxLabel.Text = this.workingLabel;
                            break;

                        case "depth":
                            this.workingDepth = oAttribute.Value;
                            this.textBoxDepth.Text = this.workingDepth;
                            break;
                    }
                }

                {
                    // Panels are keyed by their Text, so two panels with the same Text share one
                    // entry and the later one wins.
                    Dictionary<String, CollapsePanel> aPanelMap = new Dictionary<string, CollapsePanel>();

                    foreach( Control z in panelMain.Controls )
                    {
                        CollapsePanel oPanel = z as CollapsePanel;
                        if( null != oPanel )
                        {
                            aPanelMap[oPanel.Text] = oPanel;
                        }
                    }

                    XmlNodeList cSavedCollapses = pXmlNode.SelectNodes( "Collapsed" );
                    foreach( XmlNode oSavedCollapse in cSavedCollapses )
                    {
                        String strKey = oSavedCollapse.Attributes.GetNamedItem( "Key" ).Value;
                        // The value is the element's first child text, written by WriteValue in
                        // SaveUserSettings.
                        Boolean bIsCollapsed = Boolean.Parse( oSavedCollapse.FirstChild.Value );

                        CollapsePanel oPanel;
                        if( aPanelMap.TryGetValue( strKey, out oPanel ) )
                        {
                            oPanel.Collapsed = bIsCollapsed;
                        }
                    }
                }
            }
            finally
            {
                this.bThawMeasureAnnotationCreate = false;
            }

            RefreshDisplay();
        }

        /// <summary>
        /// SaveUserSettings
        /// </summary>
        public override void SaveUserSettings( XmlTextWriter pXmlTextWriter )
        {
            // All attributes come before the child elements written at the end, because
            // XmlTextWriter accepts attributes only before element content.
            pXmlTextWriter.WriteAttributeString( "baseScale", rememberScaleBaseValue );
            pXmlTextWriter.WriteAttributeString( "targetScale", rememberScaleTargetValue );

            // Units are written with ToStringCultureInvariant and read back through the unit
            // manager's base and target lookups.
            pXmlTextWriter.WriteAttributeString( "baseUnits", rememberScaleBaseUnit.ToStringCultureInvariant() );
            pXmlTextWriter.WriteAttributeString( "targetUnits", rememberScaleTargetUnit.ToStringCultureInvariant() );

            // The remembered choice is saved rather than the box, which RefreshDisplay may have
            // forced off for a document without comment permission.
            pXmlTextWriter.WriteAttributeString( "makeAnnotation", rememberMakeAnnotations.ToString() );
            pXmlTextWriter.WriteAttributeString( "snap", checkBoxSnapOrthogonal.Checked.ToString() );

            pXmlTextWriter.WriteAttributeString( "snapContent", checkBoxSnapToContent.Checked.ToString() );
            pXmlTextWriter.WriteAttributeString( "useScale", checkBoxUseEmbeddedScale.Checked.ToString() );

            // Empty subject and label are left out, so loading keeps the constructor's null for
            // them.
            if( !string.IsNullOrEmpty( this.workingSubject ) )
            {
                pXmlTextWriter.WriteAttributeString( "subject", this.workingSubject );
            }

            if( !string.IsNullOrEmpty( this.workingLabel ) )
            {
                pXmlTextWriter.WriteAttributeString( "label", this.workingLabel );
            }

            pXmlTextWriter.WriteAttributeString( "depth", this.workingDepth );

            /* save selected tool mode */
            int iWorkMode = 0;
            InteractionModeEnu oMode = walkMeasureMode;

            // Inverse of the index mapping in LoadUserSettings; a mode outside the seven tools is
            // saved as 0, length.
            switch( oMode )
            {
                default:
                case InteractionModeEnu.MeasureLength:
                    iWorkMode = 0;
                    break;
                case InteractionModeEnu.MeasureArea:
                    iWorkMode = 1;
                    break;
                case InteractionModeEnu.MeasurePerimeter:
                    iWorkMode = 2;
                    break;
                case InteractionModeEnu.MeasureDiameter:
                    iWorkMode = 3;
                    break;
                case InteractionModeEnu.MeasureAngle:
                    iWorkMode = 4;
                    break;
                case InteractionModeEnu.MeasureVolume:
                    iWorkMode = 5;
                    break;
                case InteractionModeEnu.MeasureCount:
                    iWorkMode = 6;
                    break;
            }

            pXmlTextWriter.WriteAttributeString( "selectedAnnotation",
                iWorkMode.ToString() );

            // save units
            muManager.Save( pXmlTextWriter );

            // save property panel collapes
            foreach( Control z in panelMain.Controls )
            {
                CollapsePanel oPanel = z as CollapsePanel;
                if( null != oPanel )
                {
                    pXmlTextWriter.WriteStartElement( "Collapsed" );
                    pXmlTextWriter.WriteAttributeString( "Key", oPanel.Text );
                    pXmlTextWriter.WriteValue( oPanel.Collapsed.ToString() );
                    pXmlTextWriter.WriteEndElement();
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Switches a combo to owner drawing with a fixed item height when the rounded PDF point
        /// size times 72 is 96 or 120; a point size of 1.3333 gives 96 and item height 14, and any
        /// other result leaves standard drawing.
        /// </summary>
        private void RefreshCombobox( ComboBox oComboBox )
        {
            float iScaleFactor = (float) Math.Round( Redline.PDFPointSize * 72 );
            switch( (int)iScaleFactor )
            {
                case 96:
                    oComboBox.DrawMode = DrawMode.OwnerDrawFixed;
                    oComboBox.DrawItem += new DrawItemEventHandler( oComboBox_DrawItem );
                    oComboBox.ItemHeight = 14;
                    break;

                case 120:
                    oComboBox.DrawMode = DrawMode.OwnerDrawFixed;
                    oComboBox.DrawItem += new DrawItemEventHandler( oComboBox_DrawItem );
                    oComboBox.ItemHeight = 16;
                    break;
            }
        }

        /// <summary>
        /// Draw item
        /// </summary>
        private void oComboBox_DrawItem( object sender, DrawItemEventArgs e )
        {
            if( e.Index >= 0 )
            {
                String strText = ( sender as ComboBox ).Items[e.Index].ToString();
                if( null != strText )
                {
                    if( ( e.State & DrawItemState.Disabled ) == DrawItemState.Disabled )
                    {
                        TextRenderer.DrawText( e.Graphics, strText, e.Font, e.Bounds, SystemColors.GrayText, Color.Transparent, TextFormatFlags.NoPrefix );
                    }
                    else
                    {
                        e.DrawBackground();

                        TextRenderer.DrawText( e.Graphics, strText, e.Font, e.Bounds, e.ForeColor, e.BackColor, TextFormatFlags.NoPrefix );
                    }
                }
            }

            e.DrawFocusRectangle();
        }

        #endregion

        #region Layout

        /// <summary>
        /// panelProperties Resize
        /// </summary>
        private void panelProperties_Resize( object sender, EventArgs e )
        {
            if( collapsePanelScale.Collapsed )
            {
                return;
            }

            int iXPad = this.panelScaleBase.Width
                + this.panelScaleTarget.Width
                + this.labelScaleEquals.Width
                + 24;

            int iYPad = ( this.panelScaleTarget.Height ) + 6;

            if( collapsePanelScale.Width > iXPad )
            {
                if( panelScaleBase.Top != panelScaleTarget.Top )
                {
                    try
                    {
                        collapsePanelScale.SuspendLayout();
                        // Side by side, the target starts the equals label's width plus 12 pixels
                        // past the base's right edge.
                        panelScaleTarget.Location = new Point( panelScaleBase.Right + labelScaleEquals.Width + 12, panelScaleBase.Top );
                        collapsePanelScale.Height = collapsePanelScale.Height - iYPad;
                    }
                    finally
                    {
                        collapsePanelScale.ResumeLayout();
                    }
                }
            }
            else
            {
                if( panelScaleBase.Top == panelScaleTarget.Top )
                {
                    try
                    {
                        collapsePanelScale.SuspendLayout();
                        panelScaleTarget.Location = new Point( panelScaleBase.Left, panelScaleBase.Bottom + 6 );
                        collapsePanelScale.Height = collapsePanelScale.Height + iYPad;
                    }
                    finally
                    {
                        collapsePanelScale.ResumeLayout();
                    }
                }
            }
        }

        /// <summary>
        /// panelViewports Resize
        /// </summary>
        private void panelViewports_Resize( object sender, EventArgs e )
        {
            if( collapsePanelViewports.Collapsed )
            {
                return;
            }

            int iXPad = this.panelViewportBase.Width
                + this.panelViewportTarget.Width
                + this.labelViewportEquals.Width
                + 24;

            int iYPad = ( this.panelViewportTarget.Height ) + 6;

            if( collapsePanelViewports.Width > iXPad )
            {
                if( panelViewportBase.Top != panelViewportTarget.Top )
                {
                    try
                    {
                        collapsePanelViewports.SuspendLayout();
                        panelViewportTarget.Location = new Point( panelViewportBase.Right + labelViewportEquals.Width + 12, panelViewportBase.Top );
                        collapsePanelViewports.Height = collapsePanelViewports.Height - iYPad;
                    }
                    finally
                    {
                        collapsePanelViewports.ResumeLayout();
                    }
                }
            }
            else
            {
                if( panelViewportBase.Top == panelViewportTarget.Top )
                {
                    try
                    {
                        collapsePanelViewports.SuspendLayout();
                        panelViewportTarget.Location = new Point( panelViewportBase.Left, panelViewportBase.Bottom + 6 );
                        collapsePanelViewports.Height = collapsePanelViewports.Height + iYPad;
                    }
                    finally
                    {
                        collapsePanelViewports.ResumeLayout();
                    }
                }
            }
        }

        #endregion

        #region Interraction

        /// <summary>
        /// Length = Scale Measure Tool
        /// </summary>
        private void toolStripLength_Click( object sender, EventArgs e )
        {
            // Each tool button checks itself, remembers the tool in walkMeasureMode and asks the
            // host to enter measure mode.
            RefreshToolbar( InteractionModeEnu.MeasureLength );

            walkMeasureMode = InteractionModeEnu.MeasureLength;

            m_oRedline.SetMeasureMode();
        }

        /// <summary>
        /// Area = Area Measure Tool
        /// </summary>
        private void toolStripArea_Click( object sender, EventArgs e )
        {
            RefreshToolbar( InteractionModeEnu.MeasureArea );

            walkMeasureMode = InteractionModeEnu.MeasureArea;

            m_oRedline.SetMeasureMode();
        }

        /// <summary>
        /// Perimeter = Perimeter Measure Tool
        /// </summary>
        private void toolStripPerimeter_Click( object sender, EventArgs narg )
        {
            RefreshToolbar( InteractionModeEnu.MeasurePerimeter );

            walkMeasureMode = InteractionModeEnu.MeasurePerimeter;

            m_oRedline.SetMeasureMode();
        }

        /// <summary>
        /// Diameter = Diameter Measure Tool
        /// </summary>
        private void toolStripDiameter_Click( object sender, EventArgs e )
        {
            RefreshToolbar( InteractionModeEnu.MeasureDiameter );

            walkMeasureMode = InteractionModeEnu.MeasureDiameter;

            m_oRedline.SetMeasureMode();
        }

        /// <summary>
        /// Angle = Angle Measure Tool
        /// </summary>
        private void toolStripAngle_Click( object sender, EventArgs e )
        {
            RefreshToolbar( InteractionModeEnu.MeasureAngle );

            walkMeasureMode = InteractionModeEnu.MeasureAngle;

            m_oRedline.SetMeasureMode();
        }

        /// <summary>
        /// Volume = Volume Measure Tool
        /// </summary>
        private void toolStripVolume_Click( object sender, EventArgs e )
        {
            RefreshToolbar( InteractionModeEnu.MeasureVolume );

            walkMeasureMode = InteractionModeEnu.MeasureVolume;

            m_oRedline.SetMeasureMode();
        }

        /// <summary>
        /// Counter tool, following the same three steps as the other tool buttons.
        /// </summary>
        private void toolStripCounter_Click( object sender, EventArgs e )
        {
            RefreshToolbar( InteractionModeEnu.MeasureCount );

            walkMeasureMode = InteractionModeEnu.MeasureCount;

            m_oRedline.SetMeasureMode();
        }

        private void trackBarZoomPreview_Scroll( object sender, EventArgs e )
        {
        }

        /// <summary>
        /// textBoxSubject leave focus
        /// </summary>
        private void textBoxSubject_LostFocus( object sender, EventArgs e )
        {
            // When no annotation takes the subject, the text becomes the working subject that
            // RefreshWorkingMeasurements shows and SaveUserSettings stores.
            if( !WriteSubject() )
            {
                this.workingSubject = this.textBoxSubject.Text;
            }
        }

        /// <summary>
        /// textBoxSubject key above
        /// </summary>
        private void textBoxSubject_KeyUp( object sender, KeyEventArgs e )
        {
            // intercept enter for write
            switch( e.KeyCode )
            {
                // Enter applies the subject the same way as leaving the box; other keys only edit
                // the text.
                case Keys.Return:
                    if( !WriteSubject() )
                    {
                        this.workingSubject = this.textBoxSubject.Text;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Applies the subject to the active tool chest markup and returns true; otherwise applies
        /// it in one batch to every selected measurement markup whose subject differs. Returns
        /// false without a PDF tab or with an empty selection, which makes the caller keep the text
        /// as the working subject; with a selection it returns true even if no markup matched.
        /// </summary>
        private bool WriteSubject()
        {
            PDFDocumentTab oPdfTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
            if( null == oPdfTab )
            {
                return false;
            }

            AnnotationMarkup oMarkup;

            if( HasToolChestSelection )
            {
                oMarkup = SelectedToolChestAnnotation as AnnotationMarkup;
                if( oMarkup != null )
                {
                    // Tool chest edits are made directly, outside a batch.
                    oMarkup.Edit();
                    oMarkup.Subject = this.textBoxSubject.Text;
                    oMarkup.Rebuild();
                    return true;
                }
            }

            List<Annotation> aSelectedAnnotations = oPdfTab.ViewManager.ActiveAnnotations;
            if( aSelectedAnnotations.Count == 0 )
            {
                return false;
            }

            // Begin and End bracket the edits so single-update refreshes are skipped while the
            // batch manager is queuing and the end-of-batch handler refreshes once.
            m_oRedline.BatchAnnotationManager.Begin( oPdfTab.Document, Properties.Resources.DT_MEASUREMENTS_SUBJECT_CHANGED, oPdfTab.ViewManager.ActivePage );
            try
            {
                foreach( Annotation oSelected in aSelectedAnnotations )
                {
                    oMarkup = oSelected as AnnotationMarkup;
                    if( null != oMarkup
                        && oMarkup.IsMeasure
                        && oMarkup.Subject != this.textBoxSubject.Text )
                    {
                        oMarkup.Edit();
                        oMarkup.Subject = this.textBoxSubject.Text;
                        oMarkup.Rebuild();
                    }
                }
            }
            finally
            {
                m_oRedline.BatchAnnotationManager.End( oPdfTab.Document );
            }

            return true;
        }

        /// <summary>
        /// textBoxLabel leave focus
        /// </summary>
        private void textBoxLabel_LostFocus( object sender, EventArgs e )
        {
            // When no annotation takes the label, the text becomes the working label that is shown
            // and saved with the settings.
            if( !WriteLabel() )
            {
                this.workingLabel = this.textBoxLabel.Text;
            }
        }

        /// <summary>
        /// textBoxLabel key above
        /// </summary>
        private void textBoxLabel_KeyUp( object sender, KeyEventArgs e )
        {
            // intercept enter for write
            switch( e.KeyCode )
            {
                // Enter applies the label the same way as leaving the box.
                case Keys.Return:
                    if( !WriteLabel() )
                    {
                        this.workingLabel = this.textBoxLabel.Text;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Same flow and return rules as WriteSubject, applied to the label, followed by a
        /// RefreshInteraction call that WriteSubject does not make.
        /// </summary>
        private bool WriteLabel()
        {
            PDFDocumentTab oPdfTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
            if( null == oPdfTab )
            {
                return false;
            }

            AnnotationMarkup oMarkup;

            if( HasToolChestSelection )
            {
                oMarkup = SelectedToolChestAnnotation as AnnotationMarkup;
                if( oMarkup != null )
                {
                    oMarkup.Edit();
                    oMarkup.Label = this.textBoxLabel.Text;
                    oMarkup.Rebuild();
                    return true;
                }
            }

            List<Annotation> aSelectedAnnotations = oPdfTab.ViewManager.ActiveAnnotations;
            if( aSelectedAnnotations.Count == 0 )
            {
                return false;
            }

            m_oRedline.BatchAnnotationManager.Begin( oPdfTab.Document, Properties.Resources.DT_MEASUREMENTS_LABEL_CHANGED, oPdfTab.ViewManager.ActivePage );
            try
            {
                foreach( Annotation oSelected in aSelectedAnnotations )
                {
                    oMarkup = oSelected as AnnotationMarkup;
                    if( null != oMarkup
                        && oMarkup.IsMeasure
                        && oMarkup.Label != this.textBoxLabel.Text )
                    {
                        oMarkup.Edit();
                        oMarkup.Label = this.textBoxLabel.Text;
                        oMarkup.Rebuild();
                    }
                }
            }
            finally
            {
                m_oRedline.BatchAnnotationManager.End( oPdfTab.Document );
            }

            m_oRedline.RefreshInteraction();
            return true;
        }

        /// <summary>
        /// Keyed by text box; each Enter overwrites the entry, so it always holds the text from the
        /// latest focus.
        /// </summary>
        private Dictionary<TextBox,String> dictTextBoxValues;

        /// <summary>
        /// textBoxDepth got focus
        /// </summary>
        private void textBoxDepth_GotFocus( object sender, EventArgs e )
        {
            // Captures the text on entry so ValidateBox can restore it after an invalid edit.
            TextBox oBox = sender as TextBox;
            dictTextBoxValues[oBox] = oBox.Text;
        }

        /// <summary>
        /// textBoxDepth leave focus
        /// </summary>
        private void textBoxDepth_LostFocus( object sender, EventArgs e )
        {
            // Invalid text is reverted and nothing is written; valid text goes to volume
            // annotations or, when WriteDepth returns false, becomes the working depth.
            if( ValidateBox( sender as TextBox ) )
            {
                if( !WriteDepth() )
                {
                    this.workingDepth = this.textBoxDepth.Text;
                }
            }
        }

        /// <summary>
        /// textBoxDepth key above
        /// </summary>
        private void textBoxDepth_KeyUp( object sender, KeyEventArgs e )
        {
            // intercept enter for write
            switch( e.KeyCode )
            {
                // Enter validates and writes the depth the same way as leaving the box.
                case Keys.Return:
                    if( ValidateBox( sender as TextBox ) )
                    {
                        if( !WriteDepth() )
                        {
                            this.workingDepth = this.textBoxDepth.Text;
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Sets Depth on the active tool chest annotation when it is a volume measurement,
        /// otherwise on every selected volume measurement that has a Measure, in one batch, calling
        /// ReformatMeasure on each. A tool chest annotation of another kind falls through to the
        /// selection; false is returned only without a PDF tab or selection.
        /// </summary>
        private bool WriteDepth()
        {
            PDFDocumentTab oPdfTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
            if( null == oPdfTab )
            {
                return false;
            }

            AnnotationMeasureArea oMeasureArea;

            if( HasToolChestSelection )
            {
                oMeasureArea = SelectedToolChestAnnotation as AnnotationMeasureArea;
                if( null != oMeasureArea && oMeasureArea.MeasureIntent == PolygonMeasureIntentEnum.VolumeMeasure )
                {
                    oMeasureArea.Edit();
                    oMeasureArea.Depth = this.Depth;
                    oMeasureArea.ReformatMeasure();
                    oMeasureArea.Rebuild();
                    return true;
                }
            }

            List<Annotation> aSelectedAnnotations = oPdfTab.ViewManager.ActiveAnnotations;
            if( aSelectedAnnotations.Count == 0 )
            {
                return false;
            }

            // Parsed once before the loop so every annotation receives the same value.
            float fDepth = this.Depth;
            m_oRedline.BatchAnnotationManager.Begin( oPdfTab.Document, Properties.Resources.DT_MEASUREMENTS_DEPTH_CHANGED, oPdfTab.ViewManager.ActivePage );
            try
            {
                foreach( Annotation oSelected in aSelectedAnnotations )
                {
                    oMeasureArea = oSelected as AnnotationMeasureArea;
                    if( null != oMeasureArea
                        && null != oMeasureArea.Measure
                        && oMeasureArea.MeasureIntent == PolygonMeasureIntentEnum.VolumeMeasure )
                    {
                        oMeasureArea.Edit();
                        oMeasureArea.Depth = fDepth;
                        oMeasureArea.ReformatMeasure();
                        oMeasureArea.Rebuild();
                    }
                }
            }
            finally
            {
                m_oRedline.BatchAnnotationManager.End( oPdfTab.Document );
            }

            m_oRedline.RefreshInteraction();
            return true;
        }

        /// <summary>
        /// A user toggle writes the scale panel into a new or existing whole-page viewport, or
        /// deletes that viewport when cleared; toggles made by RefreshDisplay return early under
        /// the flag.
        /// </summary>
        private void checkBoxStoreScaleInPage_CheckedChanged( object sender, EventArgs e )
        {
            if( bThawMeasureAnnotationCreate )
            {
                return;
            }

            Page pActivePage = m_oRedline.ActivePage;
            if( null != pActivePage )
            {
                if( this.checkBoxStoreScaleInPage.Checked )
                {
                    // Add RL7 Page Border and Update
                    UpdateScaleRL7( pActivePage );
                }
                else
                {
                    // Delete RL7 Page Border
                    DeletePageScale( pActivePage );
                }
            }
        }

        /// <summary>
        /// textBoxScaleBase got focus
        /// </summary>
        private void textBoxScaleBase_GotFocus( object sender, EventArgs e )
        {
            // Captures the base text on entry so an invalid edit can be reverted.
            TextBox oBox = sender as TextBox;
            dictTextBoxValues[oBox] = oBox.Text;
        }

        /// <summary>
        /// textBoxScaleBase leave focus
        /// </summary>
        private void textBoxScaleBase_LostFocus( object sender, EventArgs e )
        {
            // Valid text is written through WriteScale; invalid text is reverted and nothing is
            // written.
            if( ValidateBox( sender as TextBox ) )
            {
                WriteScale();
            }
        }

        /// <summary>
        /// textBoxScaleBase key above
        /// </summary>
        private void textBoxScaleBase_KeyUp( object sender, KeyEventArgs e )
        {
            // intercept enter for write
            switch( e.KeyCode )
            {
                // Enter validates and writes the base value the same way as leaving the box.
                case Keys.Return:
                    if( ValidateBox( sender as TextBox ) )
                    {
                        WriteScale();
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// comboBoxScaleBase selected value change
        /// </summary>
        private void comboBoxScaleBase_SelectedValueChanged( object sender, EventArgs e )
        {
            // Programmatic selections under the flag are ignored; a user's choice writes the
            // scale.
            if( bThawMeasureAnnotationCreate )
            {
                return;
            }

            WriteScale();
        }

        /// <summary>
        /// textBoxScaleTarget got focus
        /// </summary>
        private void textBoxScaleTarget_GotFocus( object sender, EventArgs e )
        {
            // Captures the target text on entry so an invalid edit can be reverted.
            TextBox oBox = sender as TextBox;
            dictTextBoxValues[oBox] = oBox.Text;
        }

        /// <summary>
        /// textBoxScaleTarget leave focus
        /// </summary>
        private void textBoxScaleTarget_LostFocus( object sender, EventArgs e )
        {
            // Valid text is written through WriteScale; invalid text is reverted.
            if( ValidateBox( sender as TextBox ) )
            {
                WriteScale();
            }
        }

        /// <summary>
        /// textBoxScaleTarget key above
        /// </summary>
        private void textBoxScaleTarget_KeyUp( object sender, KeyEventArgs e )
        {
            // intercept enter for write
            switch( e.KeyCode )
            {
                // Enter validates and writes the target value the same way as leaving the box.
                case Keys.Return:
                    if( ValidateBox( sender as TextBox ) )
                    {
                        WriteScale();
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// comboBoxScaleTarget selected value change
        /// </summary>
        private void comboBoxScaleTarget_SelectedValueChanged( object sender, EventArgs e )
        {
            // A new target unit rebuilds the precision list for its fraction flag and selects that
            // unit's stored precision; the flag is raised only around that selection so the
            // precision handler does not write, then WriteScale writes once with the new unit and
            // precision.
            if( bThawMeasureAnnotationCreate )
            {
                return;
            }

            MeasureUnit oTargetUnit = this.comboBoxScaleTarget.SelectedItem as MeasureUnit;
            muManager.PopulatePrecisionComboBox( this.comboBoxScalePrecision, oTargetUnit.LastMeasureUnit.Fraction ); //scale may need difference length denominator
            try
            {
                this.bThawMeasureAnnotationCreate = true;
                this.comboBoxScalePrecision.SelectedIndex = muManager.LookupPrecisionIndex( oTargetUnit );
            }
            finally
            {
                this.bThawMeasureAnnotationCreate = false;
            }

            WriteScale();
        }

        private void comboBoxScalePrecision_SelectedValueChanged( object sender, EventArgs e )
        {
            if( bThawMeasureAnnotationCreate )
            {
                return;
            }

            // A user's precision choice writes the scale; programmatic choices under the flag do
            // not.
            WriteScale();
        }

        private void buttonScaleCalibrate_Click( object sender, EventArgs e )
        {
            // Shows the calibration notice keyed CalibrationStart; on OK or Yes calibration starts
            // for the page scale, and bManualDelegate false makes UpdateScale write the result to
            // the scale panel.
            DialogResult res = m_oRedline.DialogManager.ShowDialog( DialogMessage.DialogMessageEnum.None,
                Properties.Resources.CALIBRATE_INFO_ICON,
                Properties.Resources.CALIBRATE_INFO_MESSAGE,
                Properties.Resources.CALIBRATE_INFO_SKIP_MESSAGE,
                "CalibrationStart", false
                );

            if( res == DialogResult.OK || res == DialogResult.Yes )
            {
                bManualDelegate = false;
                m_oRedline.CurrentInteractionMode = InteractionModeEnu.Calibrate;
            }
        }

        private void buttonScaleRefresh_Click( object sender, EventArgs e )
        {
            // Applies the scale panel's Measure to the active page's measurement annotations in
            // one batch, leaving viewport-bound annotations alone.
            RefreshAnnotation( m_oRedline.ActivePage, EvaluateScale(), true );
        }

        private void collapsePanelViewports_MouseDown( object sender, MouseEventArgs e )
        {

        }

        private void checkBoxMakeAnnotation_CheckedChanged( object sender, EventArgs e )
        {
            if( bThawMeasureAnnotationCreate )
            {
                return;
            }

            // Only user changes update the remembered choice; changes made under the flag do not.
            rememberMakeAnnotations = checkBoxMakeAnnotation.Checked;
        }

        private void checkBoxSnapContent_CheckedChanged( object sender, EventArgs e )
        {
            // Not guarded by the suspension flag, so changes made by loading settings or by
            // RefreshDisplay also reach the PDF setting.
            m_oRedline.PDFSetting.SnapToContentMeasurement = checkBoxSnapToContent.Checked;
        }

        private void checkBoxSnapOrthogonal_CheckChanged( object sender, EventArgs e )
        {

        }

        /// <summary>
        /// Use an embedded scale
        /// </summary>
        private void checkBoxUseEmbeddedScale_CheckedChanged( object sender, EventArgs narg )
        {
            if( bThawMeasureAnnotationCreate )
            {
                return;
            }

            // Updates the static flag that GetMeasure reads, then brings the panels in line.
            Measure.USE_EMBEDDED_SCALE = checkBoxUseEmbeddedScale.Checked;

            RefreshDisplay();
        }

        /// <summary>
        /// Stacks the up, down and delete buttons down the left of the viewport list with 6-pixel
        /// gaps, moves the list to start just right of them, and grows the table and its panel to
        /// the table's preferred height, moving the clear-totals link by the same amount; a
        /// preferred height of 180 against 150 adds 30 to each.
        /// </summary>
        private void DockTabMeasure2_Load( object sender, EventArgs e )
        {
            int buttonMargin = 6;
            int y = this.listBoxViewports.Top;

            this.buttonViewportUp.Location = new Point( buttonMargin, y );
            y += this.buttonViewportUp.Height + buttonMargin;

            this.buttonViewportDown.Location = new Point( buttonMargin, y );
            y += this.buttonViewportDown.Height + buttonMargin;

            this.buttonDelete.Location = new Point( buttonMargin, y );

            int lbLeft = this.buttonViewportUp.Right + buttonMargin;
            // The distance the list moves left is added to its width so its right edge stays in
            // place; moving from 40 to 36 widens it by 4.
            int lbSizeDiff = this.listBoxViewports.Left - lbLeft;

            this.listBoxViewports.Location = new Point( lbLeft, this.listBoxViewports.Location.Y );
            this.listBoxViewports.Size = new Size( this.listBoxViewports.Width + lbSizeDiff, this.listBoxViewports.Height );

            // seek preferred height
            int iPreferredHeight = this.panelTable.PreferredHeight;

            int iPreferredOffset = iPreferredHeight - this.panelTable.Height;

            this.panelTable.Height += iPreferredOffset;
            this.linkLabelTotalsClear.Top += iPreferredOffset;

            this.collapsePanelMeasurements.Height += iPreferredOffset;

            // fit the offset widths
            this.panelTable.NameRightOffset = this.labelSubject.Right - this.panelTable.Left - 1;
            this.panelTable.CurrentLeftOffset = this.textBoxSubject.Left - this.panelTable.Left;
        }

        /// <summary>
        /// textBoxViewportBase got focus
        /// </summary>
        private void textBoxViewportBase_GotFocus( object sender, EventArgs e )
        {
            // Captures the viewport base text on entry so an invalid edit can be reverted.
            TextBox oBox = sender as TextBox;
            dictTextBoxValues[oBox] = oBox.Text;
        }

        /// <summary>
        /// textBoxViewportBase leave focus
        /// </summary>
        private void textBoxViewportBase_LostFocus( object sender, EventArgs e )
        {
            // Valid text is written to the selected viewport; invalid text is reverted.
            if( ValidateBox( sender as TextBox ) )
            {
                WriteViewport();
            }
        }

        /// <summary>
        /// textBoxViewportBase key above
        /// </summary>
        private void textBoxViewportBase_KeyUp( object sender, KeyEventArgs e )
        {
            // intercept enter for write
            switch( e.KeyCode )
            {
                // Enter validates and writes the viewport base the same way as leaving the box.
                case Keys.Return:
                    if( ValidateBox( sender as TextBox ) )
                    {
                        WriteViewport();
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// comboBoxViewportBase selected value change
        /// </summary>
        private void comboBoxViewportBase_SelectedValueChanged( object sender, EventArgs e )
        {
            // A user's base unit choice writes the selected viewport; choices under the flag are
            // ignored.
            if( bThawMeasureAnnotationCreate )
            {
                return;
            }

            WriteViewport();
        }

        /// <summary>
        /// textBoxViewportTarget got focus
        /// </summary>
        private void textBoxViewportTarget_GotFocus( object sender, EventArgs e )
        {
            // Captures the viewport target text on entry so an invalid edit can be reverted.
            TextBox oBox = sender as TextBox;
            dictTextBoxValues[oBox] = oBox.Text;
        }

        /// <summary>
        /// textBoxViewportTarget leave focus
        /// </summary>
        private void textBoxViewportTarget_LostFocus( object sender, EventArgs e )
        {
            // Valid text is written to the selected viewport; invalid text is reverted.
            if( ValidateBox( sender as TextBox ) )
            {
                WriteViewport();
            }
        }

        /// <summary>
        /// textBoxViewportTarget key above
        /// </summary>
        private void textBoxViewportTarget_KeyUp( object sender, KeyEventArgs e )
        {
            // intercept enter for write
            switch( e.KeyCode )
            {
                // Enter validates and writes the viewport target the same way as leaving the box.
                case Keys.Return:
                    if( ValidateBox( sender as TextBox ) )
                    {
                        WriteViewport();
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// comboBoxViewportTarget selected value change
        /// </summary>
        private void comboBoxViewportTarget_SelectedValueChanged( object sender, EventArgs e )
        {
            // Same sequence as the scale target handler, applied to the viewport editor: rebuild
            // precision, select the stored index under the flag, then write once.
            if( bThawMeasureAnnotationCreate )
            {
                return;
            }

            MeasureUnit oTargetUnit = this.comboBoxViewportTarget.SelectedItem as MeasureUnit;
            muManager.PopulatePrecisionComboBox( this.comboBoxViewportPrecision, oTargetUnit.LastMeasureUnit.Fraction ); //scale may need difference length denominator
            try
            {
                this.bThawMeasureAnnotationCreate = true;
                this.comboBoxViewportPrecision.SelectedIndex = muManager.LookupPrecisionIndex( oTargetUnit );
            }
            finally
            {
                this.bThawMeasureAnnotationCreate = false;
            }

            WriteViewport();
        }

        private void comboBoxViewportPrecision_SelectedValueChanged( object sender, EventArgs e )
        {
            if( bThawMeasureAnnotationCreate )
            {
                return;
            }

            // A user's precision choice writes the selected viewport.
            WriteViewport();
        }

        private void buttonViewportCalibrate_Click( object sender, EventArgs e )
        {
            DialogResult res = m_oRedline.DialogManager.ShowDialog( DialogMessage.DialogMessageEnum.None,
                Properties.Resources.CALIBRATE_INFO_ICON,
                Properties.Resources.CALIBRATE_INFO_MESSAGE,
                Properties.Resources.CALIBRATE_INFO_SKIP_MESSAGE,
                "CalibrationStart", false
                );

            // bManualDelegate true makes UpdateScale send the calibration result to the selected
            // viewport and lets CancelCalibration return to viewport editing.
            if( res == DialogResult.OK || res == DialogResult.Yes )
            {
                bManualDelegate = true;
                m_oRedline.CurrentInteractionMode = InteractionModeEnu.Calibrate;
                m_oRedline.RefreshInteraction();
            }
        }

        private void linkLabelTotalsClear_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            // Clears only the totals; working values stay.
            ResetAllTotalValues();
        }

        /// <summary>
        /// Brings the editor in line with the new selection, enters viewport editing when a
        /// viewport is selected, and returns to the tool chest's default mode when the selection
        /// clears during viewport editing.
        /// </summary>
        private void listBoxViewports_SelectedIndexChanged( object sender, EventArgs e )
        {
            RefreshDisplay();

            if( listBoxViewports.SelectedItem != null )
            {
                m_oRedline.CurrentInteractionMode = InteractionModeEnu.EditViewport;
            }
            else if( m_oRedline.CurrentInteractionMode == InteractionModeEnu.EditViewport )
            {
                m_oRedline.CurrentInteractionMode = m_oRedline.ToolChestManager.DefaultInterractionMode;
            }

            m_oRedline.RefreshInteraction();
        }

        private void listBoxViewports_KeyDown( object sender, KeyEventArgs e )
        {
            if( e.KeyCode == Keys.Escape )
            {
                // Escape clears the selection, which raises SelectedIndexChanged and leaves
                // viewport editing.
                listBoxViewports.SelectedItem = null;
            }
        }

        /// <summary>
        /// Clicking empty space below the items clears the selection; a click on an item returns
        /// before that.
        /// </summary>
        private void listBoxViewports_MouseDown( object sender, MouseEventArgs e )
        {
            for( int i = 0; i < listBoxViewports.Items.Count; ++i )
            {
                Rectangle itemRect = listBoxViewports.GetItemRectangle( i );
                if( itemRect.Contains( e.Location ) )
                {
                    return; //found item
                }
            }

            listBoxViewports.SelectedItem = null; //clear
        }

        private void buttonViewportAdd_Click( object sender, EventArgs narg )
        {
            DialogResult res = m_oRedline.DialogManager.ShowDialog( DialogMessage.DialogMessageEnum.Msg,
                Properties.Resources.DT_MEASUREMENTS_VIEWPORT_ADD,
                Properties.Resources.DT_MEASUREMENTS_VIEWPORT_ADD_WARNING,
                "AddViewport", false
                );

            // After the warning dialog is accepted, the host switches to add-viewport mode and the
            // document view takes focus so keyboard controls keep working.
            if( res == DialogResult.OK || res == DialogResult.Yes )
            {
                m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddViewport;

                // keep keyboard controls available
                m_oRedline.ActiveViewManager.DocumentView.Focus();
            }
        }

        /// <summary>
        /// Renames the selected viewport in a transaction, reloads the list, which drops the
        /// selection, and selects the same viewport again.
        /// </summary>
        private void buttonViewportModify_Click( object sender, EventArgs e )
        {
            ViewPort oViewPort = listBoxViewports.SelectedItem as ViewPort;

            if( null != oViewPort )
            {
                DialogInputBox oDialog = new DialogInputBox( m_oRedline, Properties.Resources.DT_MEASUREMENTS_VIEWPORT_MODIFY, String.Format( Properties.Resources.DT_MEASUREMENTS_VIEWPORT_MODIFY_NAME_MESSAGE, oViewPort.Name ), Properties.Resources.APP_TITLE + Properties.Resources.APP_PRODUCT_LEVEL );
                oDialog.Image = Dialog.DialogBoxImageEnu.Message;
                oDialog.Value = oViewPort.Name;

                if( DialogResult.OK == oDialog.ShowDialog( this ) )
                {
                    string strPortName = oDialog.Value;
                    Document oDoc = oViewPort.Doc;

                    try
                    {
                        oDoc.TransactionStart( Properties.Resources.DT_MEASUREMENTS_VIEWPORT_MODIFY, DocTransRebuildEnum.DoNotRebuild, null );

                        oViewPort.Name = strPortName;
                        oViewPort.Rebuild();
                    }
                    finally
                    {
                        oDoc.TransactionEnd();
                    }

                    // RefreshPage rebuilds the list and may leave viewport editing; selecting the
                    // viewport again raises SelectedIndexChanged, which re-enters it.
                    RefreshPage( oViewPort.Page );
                    RefreshDisplay();

                    listBoxViewports.SelectedItem = oViewPort;
                    m_oRedline.RefreshInteraction();
                }
            }
        }

        private void buttonViewportUp_Click( object sender, EventArgs e )
        {
            MoveViewport( true );
        }

        private void buttonViewportDown_Click( object sender, EventArgs e )
        {
            MoveViewport( false );
        }

        /// <summary>
        /// Moves the selected viewport one place in the page's order inside a transaction, rebuilds
        /// the list in the new order and selects the viewport again.
        /// </summary>
        private void MoveViewport( bool isUp )
        {
            ViewPort oViewPort = listBoxViewports.SelectedItem as ViewPort;

            if( null != oViewPort )
            {
                Document oDoc = oViewPort.Doc;
                try
                {
                    oDoc.TransactionStart( Properties.Resources.DT_MEASUREMENTS_VIEWPORT_UPDATE, DocTransRebuildEnum.DoNotRebuild, null );
                    oViewPort.Page.MoveViewport( oViewPort, isUp );
                }
                finally
                {
                    oDoc.TransactionEnd();
                }

                RefreshPage( oViewPort.Page );
                listBoxViewports.SelectedItem = oViewPort;
                m_oRedline.RedrawActiveDocumentView();
            }
        }

        /// <summary>
        /// Deletes the selected viewport in a transaction and removes it from the list; the
        /// selection is cleared first, so SelectedIndexChanged sees no viewport and leaves viewport
        /// editing.
        /// </summary>
        private void buttonDelete_Click( object sender, EventArgs e )
        {
            ViewPort oViewPort = listBoxViewports.SelectedItem as ViewPort;

            if( null != oViewPort )
            {
                Document oDoc = oViewPort.Doc;

                try
                {
                    oDoc.TransactionStart( Properties.Resources.DT_MEASUREMENTS_VIEWPORT_DELETE, DocTransRebuildEnum.DoNotRebuild, null );
                    oViewPort.Page.DeleteViewport( oViewPort );
                    listBoxViewports.SelectedItem = null;
                    listBoxViewports.Items.Remove( oViewPort );
                }
                finally
                {
                    oDoc.TransactionEnd();
                }

                m_oRedline.RedrawActiveDocumentView();
            }
        }

        #endregion //interaction

        #region Component Designer

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes designer components when disposing, then the base control.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout: creates the toolbar and five collapsible panels with their controls,
        /// applies localized resources and wires control events to the handlers above. The scale,
        /// viewport and depth text boxes hook Enter, Leave and KeyUp; the subject and label boxes
        /// hook only Leave and KeyUp; combo boxes hook SelectedIndexChanged.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DockTabMeasure2 ) );
            this.toolStripMeasure = new ColorUtil.MirilixToolStrip();
            this.toolStripButtonLength = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonArea = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPerimeter = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDiameter = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAngle = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonVolume = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCounter = new System.Windows.Forms.ToolStripButton();
            this.collapsePanelPreview = new CollapsePanel();
            this.labelZoomPreview = new System.Windows.Forms.Label();
            this.trackBarZoomPreview = new System.Windows.Forms.TrackBar();
            this.panelPreview = new System.Windows.Forms.Panel();
            this.collapsePanelScale = new CollapsePanel();
            this.panelScaleTarget = new System.Windows.Forms.Panel();
            this.textBoxScaleTarget = new System.Windows.Forms.TextBox();
            this.comboBoxScaleTarget = new System.Windows.Forms.ComboBox();
            this.panelScaleBase = new System.Windows.Forms.Panel();
            this.textBoxScaleBase = new System.Windows.Forms.TextBox();
            this.comboBoxScaleBase = new System.Windows.Forms.ComboBox();
            this.buttonRecalculate = new System.Windows.Forms.Button();
            this.buttonScaleCalibrate = new System.Windows.Forms.Button();
            this.comboBoxScalePrecision = new System.Windows.Forms.ComboBox();
            this.labelScalePrecision = new System.Windows.Forms.Label();
            this.labelScaleEquals = new System.Windows.Forms.Label();
            this.checkBoxStoreScaleInPage = new System.Windows.Forms.CheckBox();
            this.collapsePanelViewports = new CollapsePanel();
            this.panelViewportTarget = new System.Windows.Forms.Panel();
            this.textBoxViewportTarget = new System.Windows.Forms.TextBox();
            this.comboBoxViewportTarget = new System.Windows.Forms.ComboBox();
            this.panelViewportBase = new System.Windows.Forms.Panel();
            this.textBoxViewportBase = new System.Windows.Forms.TextBox();
            this.comboBoxViewportBase = new System.Windows.Forms.ComboBox();
            this.buttonViewportCalibrate = new System.Windows.Forms.Button();
            this.comboBoxViewportPrecision = new System.Windows.Forms.ComboBox();
            this.labelViewportPrecision = new System.Windows.Forms.Label();
            this.labelViewportEquals = new System.Windows.Forms.Label();
            this.buttonViewportAdd = new System.Windows.Forms.Button();
            this.buttonViewportModify = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonViewportDown = new System.Windows.Forms.Button();
            this.buttonViewportUp = new System.Windows.Forms.Button();
            this.listBoxViewports = new System.Windows.Forms.ListBox();
            this.collapsePanelMeasurements = new CollapsePanel();
            this.labelLabel = new System.Windows.Forms.Label();
            this.textBoxLabel = new System.Windows.Forms.TextBox();
            this.labelScaleValue = new System.Windows.Forms.Label();
            this.labelScaleHeader = new System.Windows.Forms.Label();
            this.panelTable = new MeasureTable();
            this.textBoxDepth = new System.Windows.Forms.TextBox();
            this.labelDepth = new System.Windows.Forms.Label();
            this.textBoxSubject = new System.Windows.Forms.TextBox();
            this.labelSubject = new System.Windows.Forms.Label();
            this.linkLabelTotalsClear = new System.Windows.Forms.LinkLabel();
            this.collapsePanelOptions = new CollapsePanel();
            this.checkBoxUseEmbeddedScale = new System.Windows.Forms.CheckBox();
            this.checkBoxSnapToContent = new System.Windows.Forms.CheckBox();
            this.checkBoxSnapOrthogonal = new System.Windows.Forms.CheckBox();
            this.checkBoxMakeAnnotation = new System.Windows.Forms.CheckBox();
            this.panelMain = new ScrollPanel();
            this.toolStripMeasure.SuspendLayout();
            this.collapsePanelPreview.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.trackBarZoomPreview ) ).BeginInit();
            this.collapsePanelScale.SuspendLayout();
            this.panelScaleTarget.SuspendLayout();
            this.panelScaleBase.SuspendLayout();
            this.collapsePanelViewports.SuspendLayout();
            this.panelViewportTarget.SuspendLayout();
            this.panelViewportBase.SuspendLayout();
            this.collapsePanelMeasurements.SuspendLayout();
            this.collapsePanelOptions.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oDockTabHeader
            // 
            resources.ApplyResources( this.m_oDockTabHeader, "m_oDockTabHeader" );
            // 
            // toolStripMeasure
            // 
            this.toolStripMeasure.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMeasure.ImageScalingSize = new System.Drawing.Size( 20, 20 );
            this.toolStripMeasure.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonLength,
            this.toolStripButtonArea,
            this.toolStripButtonPerimeter,
            this.toolStripButtonDiameter,
            this.toolStripButtonAngle,
            this.toolStripButtonVolume,
            this.toolStripButtonCounter} );
            resources.ApplyResources( this.toolStripMeasure, "toolStripMeasure" );
            this.toolStripMeasure.Name = "toolStripMeasure";
            // 
            // toolStripButtonLength
            // 
            this.toolStripButtonLength.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLength.Image = Properties.Resources.menuMeasureLength;
            resources.ApplyResources( this.toolStripButtonLength, "toolStripButtonLength" );
            this.toolStripButtonLength.Name = "toolStripButtonLength";
            this.toolStripButtonLength.Click += new System.EventHandler( this.toolStripLength_Click );
            // 
            // toolStripButtonArea
            // 
            this.toolStripButtonArea.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonArea.Image = Properties.Resources.menuMeasureArea;
            resources.ApplyResources( this.toolStripButtonArea, "toolStripButtonArea" );
            this.toolStripButtonArea.Name = "toolStripButtonArea";
            this.toolStripButtonArea.Click += new System.EventHandler( this.toolStripArea_Click );
            // 
            // toolStripButtonPerimeter
            // 
            this.toolStripButtonPerimeter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPerimeter.Image = Properties.Resources.menuMeasurePerimeter;
            resources.ApplyResources( this.toolStripButtonPerimeter, "toolStripButtonPerimeter" );
            this.toolStripButtonPerimeter.Name = "toolStripButtonPerimeter";
            this.toolStripButtonPerimeter.Click += new System.EventHandler( this.toolStripPerimeter_Click );
            // 
            // toolStripButtonDiameter
            // 
            this.toolStripButtonDiameter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDiameter.Image = Properties.Resources.testMeasureDiameter;
            resources.ApplyResources( this.toolStripButtonDiameter, "toolStripButtonDiameter" );
            this.toolStripButtonDiameter.Name = "toolStripButtonDiameter";
            this.toolStripButtonDiameter.Click += new System.EventHandler( this.toolStripDiameter_Click );
            // 
            // toolStripButtonAngle
            // 
            this.toolStripButtonAngle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAngle.Image = Properties.Resources.testAddMeasureAngle;
            resources.ApplyResources( this.toolStripButtonAngle, "toolStripButtonAngle" );
            this.toolStripButtonAngle.Name = "toolStripButtonAngle";
            this.toolStripButtonAngle.Click += new System.EventHandler( this.toolStripAngle_Click );
            // 
            // toolStripButtonVolume
            // 
            this.toolStripButtonVolume.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonVolume.Image = Properties.Resources.testMeasureVolume;
            resources.ApplyResources( this.toolStripButtonVolume, "toolStripButtonVolume" );
            this.toolStripButtonVolume.Name = "toolStripButtonVolume";
            this.toolStripButtonVolume.Click += new System.EventHandler( this.toolStripVolume_Click );
            // 
            // toolStripButtonCounter
            // 
            this.toolStripButtonCounter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCounter.Image = Properties.Resources.testAddMeasureCount;
            resources.ApplyResources( this.toolStripButtonCounter, "toolStripButtonCounter" );
            this.toolStripButtonCounter.Name = "toolStripButtonCounter";
            this.toolStripButtonCounter.Click += new System.EventHandler( this.toolStripCounter_Click );
            // 
            // collapsePanelPreview
            // 
            this.collapsePanelPreview.BackColor = System.Drawing.SystemColors.Control;
            this.collapsePanelPreview.Collapsed = false;
            this.collapsePanelPreview.Controls.Add( this.labelZoomPreview );
            this.collapsePanelPreview.Controls.Add( this.trackBarZoomPreview );
            this.collapsePanelPreview.Controls.Add( this.panelPreview );
            resources.ApplyResources( this.collapsePanelPreview, "collapsePanelPreview" );
            this.collapsePanelPreview.ExpandedHeight = 100;
            this.collapsePanelPreview.HeaderPaddingOffset = 8;
            this.collapsePanelPreview.Name = "collapsePanelPreview";
            // 
            // labelZoomPreview
            // 
            resources.ApplyResources( this.labelZoomPreview, "labelZoomPreview" );
            this.labelZoomPreview.Name = "labelZoomPreview";
            // 
            // trackBarZoomPreview
            // 
            resources.ApplyResources( this.trackBarZoomPreview, "trackBarZoomPreview" );
            this.trackBarZoomPreview.Maximum = 8;
            this.trackBarZoomPreview.Minimum = 1;
            this.trackBarZoomPreview.Name = "trackBarZoomPreview";
            this.trackBarZoomPreview.Value = 2;
            this.trackBarZoomPreview.Scroll += new System.EventHandler( this.trackBarZoomPreview_Scroll );
            // 
            // panelPreview
            // 
            resources.ApplyResources( this.panelPreview, "panelPreview" );
            this.panelPreview.BackColor = System.Drawing.Color.White;
            this.panelPreview.Name = "panelPreview";
            // 
            // collapsePanelScale
            // 
            this.collapsePanelScale.BackColor = System.Drawing.SystemColors.Control;
            this.collapsePanelScale.Collapsed = false;
            this.collapsePanelScale.Controls.Add( this.panelScaleTarget );
            this.collapsePanelScale.Controls.Add( this.panelScaleBase );
            this.collapsePanelScale.Controls.Add( this.buttonRecalculate );
            this.collapsePanelScale.Controls.Add( this.buttonScaleCalibrate );
            this.collapsePanelScale.Controls.Add( this.comboBoxScalePrecision );
            this.collapsePanelScale.Controls.Add( this.labelScalePrecision );
            this.collapsePanelScale.Controls.Add( this.labelScaleEquals );
            this.collapsePanelScale.Controls.Add( this.checkBoxStoreScaleInPage );
            resources.ApplyResources( this.collapsePanelScale, "collapsePanelScale" );
            this.collapsePanelScale.ExpandedHeight = 100;
            this.collapsePanelScale.HeaderPaddingOffset = 8;
            this.collapsePanelScale.Name = "collapsePanelScale";
            this.collapsePanelScale.Resize += new System.EventHandler( this.panelProperties_Resize );
            // 
            // panelScaleTarget
            // 
            this.panelScaleTarget.Controls.Add( this.textBoxScaleTarget );
            this.panelScaleTarget.Controls.Add( this.comboBoxScaleTarget );
            resources.ApplyResources( this.panelScaleTarget, "panelScaleTarget" );
            this.panelScaleTarget.Name = "panelScaleTarget";
            // 
            // textBoxScaleTarget
            // 
            resources.ApplyResources( this.textBoxScaleTarget, "textBoxScaleTarget" );
            this.textBoxScaleTarget.Name = "textBoxScaleTarget";
            this.textBoxScaleTarget.Leave += new System.EventHandler( this.textBoxScaleTarget_LostFocus );
            this.textBoxScaleTarget.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxScaleTarget_KeyUp );
            this.textBoxScaleTarget.Enter += new System.EventHandler( this.textBoxScaleTarget_GotFocus );
            // 
            // comboBoxScaleTarget
            // 
            this.comboBoxScaleTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxScaleTarget.FormattingEnabled = true;
            resources.ApplyResources( this.comboBoxScaleTarget, "comboBoxScaleTarget" );
            this.comboBoxScaleTarget.Name = "comboBoxScaleTarget";
            this.comboBoxScaleTarget.SelectedIndexChanged += new System.EventHandler( this.comboBoxScaleTarget_SelectedValueChanged );
            // 
            // panelScaleBase
            // 
            this.panelScaleBase.Controls.Add( this.textBoxScaleBase );
            this.panelScaleBase.Controls.Add( this.comboBoxScaleBase );
            resources.ApplyResources( this.panelScaleBase, "panelScaleBase" );
            this.panelScaleBase.Name = "panelScaleBase";
            // 
            // textBoxScaleBase
            // 
            resources.ApplyResources( this.textBoxScaleBase, "textBoxScaleBase" );
            this.textBoxScaleBase.Name = "textBoxScaleBase";
            this.textBoxScaleBase.Leave += new System.EventHandler( this.textBoxScaleBase_LostFocus );
            this.textBoxScaleBase.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxScaleBase_KeyUp );
            this.textBoxScaleBase.Enter += new System.EventHandler( this.textBoxScaleBase_GotFocus );
            // 
            // comboBoxScaleBase
            // 
            this.comboBoxScaleBase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxScaleBase.FormattingEnabled = true;
            resources.ApplyResources( this.comboBoxScaleBase, "comboBoxScaleBase" );
            this.comboBoxScaleBase.Name = "comboBoxScaleBase";
            this.comboBoxScaleBase.SelectedIndexChanged += new System.EventHandler( this.comboBoxScaleBase_SelectedValueChanged );
            // 
            // buttonRecalculate
            // 
            resources.ApplyResources( this.buttonRecalculate, "buttonRecalculate" );
            this.buttonRecalculate.Name = "buttonRecalculate";
            this.buttonRecalculate.UseVisualStyleBackColor = true;
            this.buttonRecalculate.Click += new System.EventHandler( this.buttonScaleRefresh_Click );
            // 
            // buttonScaleCalibrate
            // 
            resources.ApplyResources( this.buttonScaleCalibrate, "buttonScaleCalibrate" );
            this.buttonScaleCalibrate.Name = "buttonScaleCalibrate";
            this.buttonScaleCalibrate.UseVisualStyleBackColor = true;
            this.buttonScaleCalibrate.Click += new System.EventHandler( this.buttonScaleCalibrate_Click );
            // 
            // comboBoxScalePrecision
            // 
            resources.ApplyResources( this.comboBoxScalePrecision, "comboBoxScalePrecision" );
            this.comboBoxScalePrecision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxScalePrecision.FormattingEnabled = true;
            this.comboBoxScalePrecision.Name = "comboBoxScalePrecision";
            this.comboBoxScalePrecision.SelectedIndexChanged += new System.EventHandler( this.comboBoxScalePrecision_SelectedValueChanged );
            // 
            // labelScalePrecision
            // 
            resources.ApplyResources( this.labelScalePrecision, "labelScalePrecision" );
            this.labelScalePrecision.Name = "labelScalePrecision";
            // 
            // labelScaleEquals
            // 
            resources.ApplyResources( this.labelScaleEquals, "labelScaleEquals" );
            this.labelScaleEquals.Name = "labelScaleEquals";
            // 
            // checkBoxStoreScaleInPage
            // 
            resources.ApplyResources( this.checkBoxStoreScaleInPage, "checkBoxStoreScaleInPage" );
            this.checkBoxStoreScaleInPage.Name = "checkBoxStoreScaleInPage";
            this.checkBoxStoreScaleInPage.UseVisualStyleBackColor = true;
            this.checkBoxStoreScaleInPage.CheckedChanged += new System.EventHandler( this.checkBoxStoreScaleInPage_CheckedChanged );
            // 
            // collapsePanelViewports
            // 
            this.collapsePanelViewports.BackColor = System.Drawing.SystemColors.Control;
            this.collapsePanelViewports.Collapsed = false;
            this.collapsePanelViewports.Controls.Add( this.panelViewportTarget );
            this.collapsePanelViewports.Controls.Add( this.panelViewportBase );
            this.collapsePanelViewports.Controls.Add( this.buttonViewportCalibrate );
            this.collapsePanelViewports.Controls.Add( this.comboBoxViewportPrecision );
            this.collapsePanelViewports.Controls.Add( this.labelViewportPrecision );
            this.collapsePanelViewports.Controls.Add( this.labelViewportEquals );
            this.collapsePanelViewports.Controls.Add( this.buttonViewportAdd );
            this.collapsePanelViewports.Controls.Add( this.buttonViewportModify );
            this.collapsePanelViewports.Controls.Add( this.buttonDelete );
            this.collapsePanelViewports.Controls.Add( this.buttonViewportDown );
            this.collapsePanelViewports.Controls.Add( this.buttonViewportUp );
            this.collapsePanelViewports.Controls.Add( this.listBoxViewports );
            resources.ApplyResources( this.collapsePanelViewports, "collapsePanelViewports" );
            this.collapsePanelViewports.ExpandedHeight = 100;
            this.collapsePanelViewports.HeaderPaddingOffset = 8;
            this.collapsePanelViewports.Name = "collapsePanelViewports";
            this.collapsePanelViewports.MouseDown += new System.Windows.Forms.MouseEventHandler( this.collapsePanelViewports_MouseDown );
            this.collapsePanelViewports.Resize += new System.EventHandler( this.panelViewports_Resize );
            // 
            // panelViewportTarget
            // 
            this.panelViewportTarget.Controls.Add( this.textBoxViewportTarget );
            this.panelViewportTarget.Controls.Add( this.comboBoxViewportTarget );
            resources.ApplyResources( this.panelViewportTarget, "panelViewportTarget" );
            this.panelViewportTarget.Name = "panelViewportTarget";
            // 
            // textBoxViewportTarget
            // 
            resources.ApplyResources( this.textBoxViewportTarget, "textBoxViewportTarget" );
            this.textBoxViewportTarget.Name = "textBoxViewportTarget";
            this.textBoxViewportTarget.Leave += new System.EventHandler( this.textBoxViewportTarget_LostFocus );
            this.textBoxViewportTarget.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxViewportTarget_KeyUp );
            this.textBoxViewportTarget.Enter += new System.EventHandler( this.textBoxViewportTarget_GotFocus );
            // 
            // comboBoxViewportTarget
            // 
            this.comboBoxViewportTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxViewportTarget.FormattingEnabled = true;
            resources.ApplyResources( this.comboBoxViewportTarget, "comboBoxViewportTarget" );
            this.comboBoxViewportTarget.Name = "comboBoxViewportTarget";
            this.comboBoxViewportTarget.SelectedIndexChanged += new System.EventHandler( this.comboBoxViewportTarget_SelectedValueChanged );
            // 
            // panelViewportBase
            // 
            this.panelViewportBase.Controls.Add( this.textBoxViewportBase );
            this.panelViewportBase.Controls.Add( this.comboBoxViewportBase );
            resources.ApplyResources( this.panelViewportBase, "panelViewportBase" );
            this.panelViewportBase.Name = "panelViewportBase";
            // 
            // textBoxViewportBase
            // 
            resources.ApplyResources( this.textBoxViewportBase, "textBoxViewportBase" );
            this.textBoxViewportBase.Name = "textBoxViewportBase";
            this.textBoxViewportBase.Leave += new System.EventHandler( this.textBoxViewportBase_LostFocus );
            this.textBoxViewportBase.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxViewportBase_KeyUp );
            this.textBoxViewportBase.Enter += new System.EventHandler( this.textBoxViewportBase_GotFocus );
            // 
            // comboBoxViewportBase
            // 
            this.comboBoxViewportBase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxViewportBase.FormattingEnabled = true;
            resources.ApplyResources( this.comboBoxViewportBase, "comboBoxViewportBase" );
            this.comboBoxViewportBase.Name = "comboBoxViewportBase";
            this.comboBoxViewportBase.SelectedIndexChanged += new System.EventHandler( this.comboBoxViewportBase_SelectedValueChanged );
            // 
            // buttonViewportCalibrate
            // 
            resources.ApplyResources( this.buttonViewportCalibrate, "buttonViewportCalibrate" );
            this.buttonViewportCalibrate.Name = "buttonViewportCalibrate";
            this.buttonViewportCalibrate.UseVisualStyleBackColor = true;
            this.buttonViewportCalibrate.Click += new System.EventHandler( this.buttonViewportCalibrate_Click );
            // 
            // comboBoxViewportPrecision
            // 
            resources.ApplyResources( this.comboBoxViewportPrecision, "comboBoxViewportPrecision" );
            this.comboBoxViewportPrecision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxViewportPrecision.FormattingEnabled = true;
            this.comboBoxViewportPrecision.Name = "comboBoxViewportPrecision";
            this.comboBoxViewportPrecision.SelectedIndexChanged += new System.EventHandler( this.comboBoxViewportPrecision_SelectedValueChanged );
            // 
            // labelViewportPrecision
            // 
            resources.ApplyResources( this.labelViewportPrecision, "labelViewportPrecision" );
            this.labelViewportPrecision.Name = "labelViewportPrecision";
            // 
            // labelViewportEquals
            // 
            resources.ApplyResources( this.labelViewportEquals, "labelViewportEquals" );
            this.labelViewportEquals.Name = "labelViewportEquals";
            // 
            // buttonViewportAdd
            // 
            resources.ApplyResources( this.buttonViewportAdd, "buttonViewportAdd" );
            this.buttonViewportAdd.Name = "buttonViewportAdd";
            this.buttonViewportAdd.UseVisualStyleBackColor = true;
            this.buttonViewportAdd.Click += new System.EventHandler( this.buttonViewportAdd_Click );
            // 
            // buttonViewportModify
            // 
            resources.ApplyResources( this.buttonViewportModify, "buttonViewportModify" );
            this.buttonViewportModify.Name = "buttonViewportModify";
            this.buttonViewportModify.UseVisualStyleBackColor = true;
            this.buttonViewportModify.Click += new System.EventHandler( this.buttonViewportModify_Click );
            // 
            // buttonDelete
            // 
            resources.ApplyResources( this.buttonDelete, "buttonDelete" );
            this.buttonDelete.Image = Properties.Resources.iconDelete;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler( this.buttonDelete_Click );
            // 
            // buttonViewportDown
            // 
            resources.ApplyResources( this.buttonViewportDown, "buttonDown" );
            this.buttonViewportDown.Image = Properties.Resources.iconDown;
            this.buttonViewportDown.Name = "buttonDown";
            this.buttonViewportDown.UseVisualStyleBackColor = true;
            this.buttonViewportDown.Click += new System.EventHandler( this.buttonViewportDown_Click );
            // 
            // buttonViewportUp
            // 
            resources.ApplyResources( this.buttonViewportUp, "buttonUp" );
            this.buttonViewportUp.Image = Properties.Resources.iconUp;
            this.buttonViewportUp.Name = "buttonUp";
            this.buttonViewportUp.UseVisualStyleBackColor = true;
            this.buttonViewportUp.Click += new System.EventHandler( this.buttonViewportUp_Click );
            // 
            // listBoxViewports
            // 
            resources.ApplyResources( this.listBoxViewports, "listBoxViewports" );
            this.listBoxViewports.FormattingEnabled = true;
            this.listBoxViewports.Name = "listBoxViewports";
            this.listBoxViewports.SelectedIndexChanged += new System.EventHandler( this.listBoxViewports_SelectedIndexChanged );
            this.listBoxViewports.MouseDown += new System.Windows.Forms.MouseEventHandler( this.listBoxViewports_MouseDown );
            this.listBoxViewports.KeyDown += new System.Windows.Forms.KeyEventHandler( this.listBoxViewports_KeyDown );
            // 
            // collapsePanelMeasurements
            // 
            this.collapsePanelMeasurements.BackColor = System.Drawing.SystemColors.Control;
            this.collapsePanelMeasurements.Collapsed = false;
            this.collapsePanelMeasurements.Controls.Add( this.labelLabel );
            this.collapsePanelMeasurements.Controls.Add( this.textBoxLabel );
            this.collapsePanelMeasurements.Controls.Add( this.labelScaleValue );
            this.collapsePanelMeasurements.Controls.Add( this.labelScaleHeader );
            this.collapsePanelMeasurements.Controls.Add( this.panelTable );
            this.collapsePanelMeasurements.Controls.Add( this.textBoxDepth );
            this.collapsePanelMeasurements.Controls.Add( this.labelDepth );
            this.collapsePanelMeasurements.Controls.Add( this.textBoxSubject );
            this.collapsePanelMeasurements.Controls.Add( this.labelSubject );
            this.collapsePanelMeasurements.Controls.Add( this.linkLabelTotalsClear );
            resources.ApplyResources( this.collapsePanelMeasurements, "collapsePanelMeasurements" );
            this.collapsePanelMeasurements.ExpandedHeight = 100;
            this.collapsePanelMeasurements.HeaderPaddingOffset = 8;
            this.collapsePanelMeasurements.Name = "collapsePanelMeasurements";
            // 
            // labelLabel
            // 
            resources.ApplyResources( this.labelLabel, "labelLabel" );
            this.labelLabel.Name = "labelLabel";
            // 
            // textBoxLabel
            // 
            resources.ApplyResources( this.textBoxLabel, "textBoxLabel" );
            this.textBoxLabel.Name = "textBoxLabel";
            this.textBoxLabel.Leave += new System.EventHandler( this.textBoxLabel_LostFocus );
            this.textBoxLabel.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxLabel_KeyUp );
            // 
            // labelScaleValue
            // 
            resources.ApplyResources( this.labelScaleValue, "labelScaleValue" );
            this.labelScaleValue.AutoEllipsis = true;
            this.labelScaleValue.Name = "labelScaleValue";
            // 
            // labelScaleHeader
            // 
            resources.ApplyResources( this.labelScaleHeader, "labelScaleHeader" );
            this.labelScaleHeader.Name = "labelScaleHeader";
            // 
            // panelTable
            // 
            resources.ApplyResources( this.panelTable, "measureTable" );
            this.panelTable.CurrentLeftOffset = 108;
            this.panelTable.Name = "measureTable";
            this.panelTable.NameRightOffset = 100;
            // 
            // textBoxDepth
            // 
            resources.ApplyResources( this.textBoxDepth, "textBoxDepth" );
            this.textBoxDepth.Name = "textBoxDepth";
            this.textBoxDepth.Leave += new System.EventHandler( this.textBoxDepth_LostFocus );
            this.textBoxDepth.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxDepth_KeyUp );
            this.textBoxDepth.Enter += new System.EventHandler( this.textBoxDepth_GotFocus );
            // 
            // labelDepth
            // 
            resources.ApplyResources( this.labelDepth, "labelDepth" );
            this.labelDepth.Name = "labelDepth";
            // 
            // textBoxSubject
            // 
            resources.ApplyResources( this.textBoxSubject, "textBoxSubject" );
            this.textBoxSubject.Name = "textBoxSubject";
            this.textBoxSubject.Leave += new System.EventHandler( this.textBoxSubject_LostFocus );
            this.textBoxSubject.KeyUp += new System.Windows.Forms.KeyEventHandler( this.textBoxSubject_KeyUp );
            // 
            // labelSubject
            // 
            resources.ApplyResources( this.labelSubject, "labelSubject" );
            this.labelSubject.Name = "labelSubject";
            // 
            // linkLabelTotalsClear
            // 
            resources.ApplyResources( this.linkLabelTotalsClear, "linkLabelTotalsClear" );
            this.linkLabelTotalsClear.LinkColor = System.Drawing.Color.Blue;
            this.linkLabelTotalsClear.Name = "linkLabelTotalsClear";
            this.linkLabelTotalsClear.TabStop = true;
            this.linkLabelTotalsClear.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.linkLabelTotalsClear_LinkClicked );
            // 
            // collapsePanelOptions
            // 
            this.collapsePanelOptions.BackColor = System.Drawing.SystemColors.Control;
            this.collapsePanelOptions.Collapsed = false;
            this.collapsePanelOptions.Controls.Add( this.checkBoxUseEmbeddedScale );
            this.collapsePanelOptions.Controls.Add( this.checkBoxSnapToContent );
            this.collapsePanelOptions.Controls.Add( this.checkBoxSnapOrthogonal );
            this.collapsePanelOptions.Controls.Add( this.checkBoxMakeAnnotation );
            resources.ApplyResources( this.collapsePanelOptions, "collapsePanelOptions" );
            this.collapsePanelOptions.ExpandedHeight = 100;
            this.collapsePanelOptions.HeaderPaddingOffset = 8;
            this.collapsePanelOptions.Name = "collapsePanelOptions";
            // 
            // checkBoxUseEmbeddedScale
            // 
            resources.ApplyResources( this.checkBoxUseEmbeddedScale, "checkBoxUseEmbeddedScale" );
            this.checkBoxUseEmbeddedScale.Checked = true;
            this.checkBoxUseEmbeddedScale.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseEmbeddedScale.Name = "checkBoxUseEmbeddedScale";
            this.checkBoxUseEmbeddedScale.UseVisualStyleBackColor = true;
            this.checkBoxUseEmbeddedScale.CheckedChanged += new System.EventHandler( this.checkBoxUseEmbeddedScale_CheckedChanged );
            // 
            // checkBoxSnapToContent
            // 
            resources.ApplyResources( this.checkBoxSnapToContent, "checkBoxSnapToContent" );
            this.checkBoxSnapToContent.Checked = true;
            this.checkBoxSnapToContent.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSnapToContent.Name = "checkBoxSnapToContent";
            this.checkBoxSnapToContent.UseVisualStyleBackColor = true;
            this.checkBoxSnapToContent.CheckedChanged += new System.EventHandler( this.checkBoxSnapContent_CheckedChanged );
            // 
            // checkBoxSnapOrthogonal
            // 
            resources.ApplyResources( this.checkBoxSnapOrthogonal, "checkBoxSnapOrthogonal" );
            this.checkBoxSnapOrthogonal.Name = "checkBoxSnapOrthogonal";
            this.checkBoxSnapOrthogonal.UseVisualStyleBackColor = true;
            this.checkBoxSnapOrthogonal.CheckedChanged += new System.EventHandler( this.checkBoxSnapOrthogonal_CheckChanged );
            // 
            // checkBoxMakeAnnotation
            // 
            resources.ApplyResources( this.checkBoxMakeAnnotation, "checkBoxMakeAnnotation" );
            this.checkBoxMakeAnnotation.Checked = true;
            this.checkBoxMakeAnnotation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxMakeAnnotation.Name = "checkBoxMakeAnnotation";
            this.checkBoxMakeAnnotation.UseVisualStyleBackColor = true;
            this.checkBoxMakeAnnotation.CheckedChanged += new System.EventHandler( this.checkBoxMakeAnnotation_CheckedChanged );
            // 
            // panelMain
            // 
            resources.ApplyResources( this.panelMain, "panelMain" );
            this.panelMain.Controls.Add( this.collapsePanelOptions );
            this.panelMain.Controls.Add( this.collapsePanelViewports );
            this.panelMain.Controls.Add( this.collapsePanelMeasurements );
            this.panelMain.Controls.Add( this.collapsePanelScale );
            this.panelMain.Controls.Add( this.collapsePanelPreview );
            this.panelMain.Name = "panelMain";
            // 
            // DockTabMeasure2
            // 
            resources.ApplyResources( this, "$this" );
            this.Controls.Add( this.panelMain );
            this.Controls.Add( this.toolStripMeasure );
            this.Name = "DockTabMeasure2";
            this.Load += new System.EventHandler( this.DockTabMeasure2_Load );
            this.toolStripMeasure.ResumeLayout( false );
            this.toolStripMeasure.PerformLayout();
            this.collapsePanelPreview.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( this.trackBarZoomPreview ) ).EndInit();
            this.collapsePanelScale.ResumeLayout( false );
            this.collapsePanelScale.PerformLayout();
            this.panelScaleTarget.ResumeLayout( false );
            this.panelScaleTarget.PerformLayout();
            this.panelScaleBase.ResumeLayout( false );
            this.panelScaleBase.PerformLayout();
            this.collapsePanelViewports.ResumeLayout( false );
            this.collapsePanelViewports.PerformLayout();
            this.panelViewportTarget.ResumeLayout( false );
            this.panelViewportTarget.PerformLayout();
            this.panelViewportBase.ResumeLayout( false );
            this.panelViewportBase.PerformLayout();
            this.collapsePanelMeasurements.ResumeLayout( false );
            this.collapsePanelMeasurements.PerformLayout();
            this.collapsePanelOptions.ResumeLayout( false );
            this.collapsePanelOptions.PerformLayout();
            this.panelMain.ResumeLayout( false );
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        /// <summary>
        /// Designer fields created in InitializeComponent and used throughout the handlers above.
        /// </summary>
        private ColorUtil.MirilixToolStrip toolStripMeasure;
        private System.Windows.Forms.ToolStripButton toolStripButtonLength;
        private System.Windows.Forms.ToolStripButton toolStripButtonArea;
        private System.Windows.Forms.ToolStripButton toolStripButtonPerimeter;
        private System.Windows.Forms.ToolStripButton toolStripButtonDiameter;
        private System.Windows.Forms.ToolStripButton toolStripButtonAngle;
        private System.Windows.Forms.ToolStripButton toolStripButtonVolume;
        private System.Windows.Forms.ToolStripButton toolStripButtonCounter;
        private CollapsePanel collapsePanelPreview;
        private CollapsePanel collapsePanelScale;
        private CollapsePanel collapsePanelViewports;
        private CollapsePanel collapsePanelMeasurements;
        private CollapsePanel collapsePanelOptions;
        private System.Windows.Forms.Panel panelPreview;
        private System.Windows.Forms.TrackBar trackBarZoomPreview;
        private System.Windows.Forms.Label labelZoomPreview;
        private System.Windows.Forms.Button buttonRecalculate;
        private System.Windows.Forms.Button buttonScaleCalibrate;
        private System.Windows.Forms.ComboBox comboBoxScalePrecision;
        private System.Windows.Forms.Label labelScalePrecision;
        private System.Windows.Forms.Label labelScaleEquals;
        private System.Windows.Forms.ComboBox comboBoxScaleBase;
        private System.Windows.Forms.TextBox textBoxScaleBase;
        /// <summary>
        /// Store-in-page box; its handler creates or deletes the page's whole-page viewport when
        /// the user toggles it.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxStoreScaleInPage;
        private System.Windows.Forms.Panel panelScaleTarget;
        private System.Windows.Forms.TextBox textBoxScaleTarget;
        private System.Windows.Forms.ComboBox comboBoxScaleTarget;
        private System.Windows.Forms.Panel panelScaleBase;
        /// <summary>
        /// Viewport list whose items are the active page's ViewPort objects; its selection picks
        /// the viewport that WriteViewport, move, modify and delete act on.
        /// </summary>
        private System.Windows.Forms.ListBox listBoxViewports;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonViewportDown;
        private System.Windows.Forms.Button buttonViewportUp;
        private System.Windows.Forms.Panel panelViewportTarget;
        private System.Windows.Forms.TextBox textBoxViewportTarget;
        private System.Windows.Forms.ComboBox comboBoxViewportTarget;
        private System.Windows.Forms.Panel panelViewportBase;
        private System.Windows.Forms.TextBox textBoxViewportBase;
        private System.Windows.Forms.ComboBox comboBoxViewportBase;
        private System.Windows.Forms.Button buttonViewportCalibrate;
        private System.Windows.Forms.ComboBox comboBoxViewportPrecision;
        private System.Windows.Forms.Label labelViewportPrecision;
        private System.Windows.Forms.Label labelViewportEquals;
        private System.Windows.Forms.Button buttonViewportAdd;
        private System.Windows.Forms.Button buttonViewportModify;
        /// <summary>
        /// Scrolling container for all five collapsible panels; wheel events from child controls
        /// are redirected to it.
        /// </summary>
        private ScrollPanel panelMain;
        private System.Windows.Forms.LinkLabel linkLabelTotalsClear;
        private System.Windows.Forms.CheckBox checkBoxUseEmbeddedScale;
        private System.Windows.Forms.CheckBox checkBoxSnapToContent;
        private System.Windows.Forms.CheckBox checkBoxSnapOrthogonal;
        private System.Windows.Forms.CheckBox checkBoxMakeAnnotation;
        private System.Windows.Forms.TextBox textBoxDepth;
        private System.Windows.Forms.Label labelDepth;
        private System.Windows.Forms.TextBox textBoxSubject;
        private System.Windows.Forms.Label labelSubject;
        /// <summary>
        /// Measurement table whose Current and Total cells every update and refresh method writes.
        /// </summary>
        private MeasureTable panelTable;
        private System.Windows.Forms.Label labelScaleValue;
        private System.Windows.Forms.Label labelScaleHeader;
        private System.Windows.Forms.Label labelLabel;
        private System.Windows.Forms.TextBox textBoxLabel;

        #endregion
    }
}
