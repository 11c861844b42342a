/*
 * Provides a docked measuring panel: a five-row grid whose selected row picks the measuring mode,
 * readouts for the cursor position, running totals, and scale, unit and precision controls. The
 * public Set, Recalc and Add methods take PDF points, compute raw lengths, areas and angles, and
 * keep them in the temp and total fields. They write display text through private setters that
 * scale and format the values through Measurements. Scale, unit and precision changes are pushed
 * into Measurements as the controls change, and LoadUserSettings and SaveUserSettings carry them,
 * the precision table and the selected row through XML. Controls are shown only while an active
 * document exists, and bInSetData marks changes made by the code itself so the change handlers
 * skip them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DradeZa.Util;
using Mirilix.Redline.Dock;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.DockTabs.PropertyPanels;

using DradeZa;
using Mirilix.Redline.View.DocumentTab;

namespace Mirilix.Redline.DockTabs
{
    /// <summary>
    /// Summary description for DockTabMeasure.
    /// </summary>
    public class DockTabMeasure : DockTab
    {
        #region Public Properties

        /// <summary>
        /// Gets the default side.
        /// </summary>
        /// <value>The default side.</value>
        public override DockSideEnu DefaultDockSide { get { return DockSideEnu.Right; } }
        /// <summary>
        /// Gets the keyboard shortcut.
        /// </summary>
        /// <value>The keyboard shortcut.</value>
        public override Keys KeyboardShortcut { get { return Keys.M | Keys.Alt; } }
        /// <summary>
        /// Gets the type of the current measure.
        /// </summary>
        /// <value>The type of the current measure.</value>
        public InteractionModeEnu CurrentMeasureType
        {
            // Maps the selected grid row back to a measuring mode by comparing the row object
            // against the five row fields. With no selection, or a row that matches none of them,
            // it falls back to MeasureLength. MultiSelect is off, so only SelectedRows[0] matters.
            get
            {
                if (dataGridView.SelectedRows.Count > 0)
                {
                    if (dataGridView.SelectedRows[0] == ANGLE_INDEX) { return InteractionModeEnu.MeasureAngle; }
                    if (dataGridView.SelectedRows[0] == AREA_INDEX) { return InteractionModeEnu.MeasureArea; }
                    if (dataGridView.SelectedRows[0] == DIAMETER_INDEX) { return InteractionModeEnu.MeasureDiameter; }
                    if (dataGridView.SelectedRows[0] == LENGTH_INDEX) { return InteractionModeEnu.MeasureLength; }
                    if (dataGridView.SelectedRows[0] == PERIMITER_INDEX) { return InteractionModeEnu.MeasurePerimeter; }
                }
                return InteractionModeEnu.MeasureLength;
            }
        }
        /// <summary>
        /// Gets the perimeter string.
        /// </summary>
        /// <value>The perimeter STR.</value>
        public string PerimeterStr { get { return (string)PERIMITER_INDEX.Cells[1].Value; } }
        /// <summary>
        /// Gets the area string.
        /// </summary>
        /// <value>The area STR.</value>
        public string AreaStr { get { return (string)AREA_INDEX.Cells[1].Value; } }
        /// <summary>
        /// Gets the diameter string.
        /// </summary>
        /// <value>The diameter STR.</value>
        public string DiameterStr { get { return (string)DIAMETER_INDEX.Cells[1].Value; } }
        /// <summary>
        /// Gets the angle string.
        /// </summary>
        /// <value>The angle STR.</value>
        public string AngleStr { get { return (string)ANGLE_INDEX.Cells[1].Value; } }
        /// <summary>
        /// Gets a value indicating whether [create annotations].
        /// </summary>
        /// <value><c>true</c> if [create annotations]; otherwise, <c>false</c>.</value>
        public bool CreateAnnotations { get { return checkBoxMakeAnnotation.Checked; } }
        /// <summary>
        /// Gets a value indicating whether this <see cref="DockTabMeasure"/> is snap.
        /// </summary>
        /// <value><c>true</c> if snap; otherwise, <c>false</c>.</value>
        public bool Snap { get { return checkBoxSnap.Checked; } }
        /// <summary>
        /// Sets the PDF mouse position.
        /// </summary>
        /// <value>The PDF mouse position.</value>
        public PointF PDFMousePosition
        {
            // X and Y show the absolute position, while width and height are the offset from
            // pdfBase, the point last given to SetPdfBasePoint or AddPoint. For a base of (10, 20)
            // and a position of (40, 60), the width and height labels get the text for 30 and 40.
            set
            {
                labelXValue.Text = Measurements.PFDToText(value.X);
                labelYValue.Text = Measurements.PFDToText(value.Y);
                labelWidthValue.Text = Measurements.PFDToText(value.X - pdfBase.X);
                labelHeightValue.Text = Measurements.PFDToText(value.Y - pdfBase.Y);
                Invalidate();
            }
        }
        /// <summary>
        /// Gets or sets the base scale.
        /// </summary>
        /// <value>The base scale.</value>
        public string BaseScale { get { return textBoxBaseScale.Text; } set { textBoxBaseScale.Text = value; } }
        /// <summary>
        /// Gets or sets the target scale.
        /// </summary>
        /// <value>The target scale.</value>
        public string TargetScale { get { return textBoxTargetScale.Text; } set { textBoxTargetScale.Text = value; } }
        /// <summary>
        /// Gets or sets the base units.
        /// </summary>
        /// <value>The base units.</value>
        public MeasurementUnits BaseUnits
        {
            get
            {
                // Base units are parsed from the combo text, which holds only the unit strings.
                return Measurements.ToUnit((string) comboBoxBaseUnits.SelectedItem);
            }
            set
            {
                // Only inches, centimetres and millimetres are listed; other values leave the
                // current selection unchanged.
                switch (value)
                {
                    case MeasurementUnits.In: { comboBoxBaseUnits.SelectedItem = Measurements.StrIn; break; }
                    case MeasurementUnits.Cm: { comboBoxBaseUnits.SelectedItem = Measurements.StrCm; break; }
                    case MeasurementUnits.Mm: { comboBoxBaseUnits.SelectedItem = Measurements.StrMm; break; }
                    default: { break; }
                }
            }
        }
        /// <summary>
        /// Gets or sets the target units.
        /// </summary>
        /// <value>The target units.</value>
        public MeasurementUnits TargetUnits
        {
            // Compares the selected string against every target unit string; a null selection or
            // any unlisted text returns In. Each unit listed in the combo must appear both here
            // and in the setter below, or it reads back as In.
            get
            {
                string s = (string) comboBoxTargetUnits.SelectedItem;
                if (s == Measurements.StrCm) { return MeasurementUnits.Cm; }
                if (s == Measurements.StrFt) { return MeasurementUnits.Ft; }
                if (s == Measurements.StrFtInFraction) { return MeasurementUnits.FtInFraction; }
                if (s == Measurements.StrInFraction) { return MeasurementUnits.InFraction; }
                if (s == Measurements.StrIn) { return MeasurementUnits.In; }
                if (s == Measurements.StrKm) { return MeasurementUnits.Km; }
                if (s == Measurements.StrM) { return MeasurementUnits.M; }
                if (s == Measurements.StrMi) { return MeasurementUnits.Mi; }
                if (s == Measurements.StrMm) { return MeasurementUnits.Mm; }
                return MeasurementUnits.In;
            }
            // Values outside the nine listed units are ignored and keep the current selection.
            set
            {
                switch (value)
                {
                    case MeasurementUnits.Cm: { comboBoxTargetUnits.SelectedItem = Measurements.StrCm; break; }
                    case MeasurementUnits.Ft: { comboBoxTargetUnits.SelectedItem = Measurements.StrFt; break; }
                    case MeasurementUnits.FtInFraction: { comboBoxTargetUnits.SelectedItem = Measurements.StrFtInFraction; break; }
                    case MeasurementUnits.InFraction: { comboBoxTargetUnits.SelectedItem = Measurements.StrInFraction; break; }
                    case MeasurementUnits.In: { comboBoxTargetUnits.SelectedItem = Measurements.StrIn; break; }
                    case MeasurementUnits.Km: { comboBoxTargetUnits.SelectedItem = Measurements.StrKm; break; }
                    case MeasurementUnits.M: { comboBoxTargetUnits.SelectedItem = Measurements.StrM; break; }
                    case MeasurementUnits.Mi: { comboBoxTargetUnits.SelectedItem = Measurements.StrMi; break; }
                    case MeasurementUnits.Mm: { comboBoxTargetUnits.SelectedItem = Measurements.StrMm; break; }
                    default: { break; }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the length.
        /// </summary>
        /// <value>The length.</value>
        float Length { set { LENGTH_INDEX.Cells[1].Value = Measurements.Format(Measurements.Scale(value), Measurements.TargetUnits); } }
        /// <summary>
        /// Sets the perimeter.
        /// </summary>
        /// <value>The perimeter.</value>
        float Perimeter { set { PERIMITER_INDEX.Cells[1].Value = Measurements.Format(Measurements.Scale(value), Measurements.TargetUnits); } }
        /// <summary>
        /// Measurements.Scale is applied twice because an area has two dimensions, so the scale
        /// enters once per dimension before FormatSquare formats it in the target unit.
        /// </summary>
        float Area { set { AREA_INDEX.Cells[1].Value = Measurements.FormatSquare(Measurements.Scale(Measurements.Scale(value)), Measurements.TargetUnits); } }
        /// <summary>
        /// Diameter goes through the same single Scale and Format path as length and perimeter.
        /// </summary>
        float Diameter { set { DIAMETER_INDEX.Cells[1].Value = Measurements.Format(Measurements.Scale(value), Measurements.TargetUnits); } }
        /// <summary>
        /// Angles skip scaling and units; a degree sign is appended to the text from FormatAngle.
        /// </summary>
        float Angle { set { ANGLE_INDEX.Cells[1].Value = Measurements.FormatAngle(value) + "°"; } }
        float TotalLength
        {
            // The setter ignores its value and formats the totalLength field, so callers assign
            // the field first, as AddLength, AddPerimeter and linkLabelClear_LinkClicked do. A
            // zero total shows a plain "0" instead of a formatted value.
            set
            {
                if (totalLength == 0.0f) { labelTotalLengthValue.Text = "0"; return; }
                labelTotalLengthValue.Text = Measurements.Format(Measurements.Scale(totalLength), Measurements.TargetUnits);
            }
        }
        float TotalArea
        {
            // Same pattern for area: it reads the totalArea field, shows "0" when it is zero, and
            // otherwise scales twice and formats as a square unit.
            set
            {
                if (totalArea == 0.0f) { labelTotalAreaValue.Text = "0"; return; }
                labelTotalAreaValue.Text = Measurements.FormatSquare(Measurements.Scale(Measurements.Scale(totalArea)), Measurements.TargetUnits);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DockTabMeasure"/> class.
        /// </summary>
        public DockTabMeasure()
        {
            // Each row field holds the row object itself, and the rest of the class identifies a
            // measurement type by reference to these five rows.
            precision = new Dictionary<string, int>();
            LENGTH_INDEX = new DataGridViewRow();
            AREA_INDEX = new DataGridViewRow();
            PERIMITER_INDEX = new DataGridViewRow();
            DIAMETER_INDEX = new DataGridViewRow();
            ANGLE_INDEX = new DataGridViewRow();
            InitializeComponent();
            m_oDockTabHeader.Image = Properties.Resources.Measure01art;
            #region Precisions
            // The default precision values are indexes into the precision combo list built in
            // Unit_Changed: 2 selects ".01" for decimal units and 4 selects "1/16" for fractional
            // ones. Every target unit string needs an entry, because Unit_Changed and
            // Precision_Changed index this dictionary by the combo text.
            precision.Add(Measurements.StrIn, 2);
            precision.Add(Measurements.StrFt, 2);
            precision.Add(Measurements.StrKm, 2);
            precision.Add(Measurements.StrM, 2);
            precision.Add(Measurements.StrCm, 2);
            precision.Add(Measurements.StrMm, 2);
            precision.Add(Measurements.StrMi, 2);
            precision.Add(Measurements.StrFtInFraction, 4);
            precision.Add(Measurements.StrInFraction, 4);
            #endregion
            #region Precision Widgets
            // The base list offers only in, cm and mm, matching the three cases the BaseUnits
            // setter handles; the target list holds all nine units.
            comboBoxBaseUnits.BeginUpdate();
            comboBoxBaseUnits.Items.Add(Measurements.StrIn);
            comboBoxBaseUnits.Items.Add(Measurements.StrCm);
            comboBoxBaseUnits.Items.Add(Measurements.StrMm);
            comboBoxBaseUnits.EndUpdate();
            comboBoxTargetUnits.BeginUpdate();
            comboBoxTargetUnits.Items.Add(Measurements.StrIn);
            comboBoxTargetUnits.Items.Add(Measurements.StrFt);
            comboBoxTargetUnits.Items.Add(Measurements.StrFtInFraction);
            comboBoxTargetUnits.Items.Add(Measurements.StrInFraction);
            comboBoxTargetUnits.Items.Add(Measurements.StrMi);
            comboBoxTargetUnits.Items.Add(Measurements.StrMm);
            comboBoxTargetUnits.Items.Add(Measurements.StrCm);
            comboBoxTargetUnits.Items.Add(Measurements.StrM);
            comboBoxTargetUnits.Items.Add(Measurements.StrKm);
            comboBoxTargetUnits.EndUpdate();
            #endregion
            #region Initialize Measure Types
            // Each row gets two text cells: column 0 holds the type name from resources, and
            // column 1 holds the formatted value that the private setters write and the Str
            // getters read.
            LENGTH_INDEX.Cells.Add(new DataGridViewTextBoxCell());
            LENGTH_INDEX.Cells.Add(new DataGridViewTextBoxCell());
            LENGTH_INDEX.Cells[0].Value = Properties.Resources.Length;
            LENGTH_INDEX.Resizable = DataGridViewTriState.False;
            AREA_INDEX.Cells.Add(new DataGridViewTextBoxCell());
            AREA_INDEX.Cells.Add(new DataGridViewTextBoxCell());
            AREA_INDEX.Cells[0].Value = Properties.Resources.Area;
            AREA_INDEX.Resizable = DataGridViewTriState.False;
            PERIMITER_INDEX.Cells.Add(new DataGridViewTextBoxCell());
            PERIMITER_INDEX.Cells.Add(new DataGridViewTextBoxCell());
            PERIMITER_INDEX.Cells[0].Value = Properties.Resources.Perimiter;
            PERIMITER_INDEX.Resizable = DataGridViewTriState.False;
            DIAMETER_INDEX.Cells.Add(new DataGridViewTextBoxCell());
            DIAMETER_INDEX.Cells.Add(new DataGridViewTextBoxCell());
            DIAMETER_INDEX.Cells[0].Value = Properties.Resources.Diameter;
            DIAMETER_INDEX.Resizable = DataGridViewTriState.False;
            ANGLE_INDEX.Cells.Add(new DataGridViewTextBoxCell());
            ANGLE_INDEX.Cells.Add(new DataGridViewTextBoxCell());
            ANGLE_INDEX.Cells[0].Value = Properties.Resources.Angle;
            ANGLE_INDEX.Resizable = DataGridViewTriState.False;
            // The order of these Add calls fixes the row indexes saved and loaded as
            // selectedAnnotation: 0 length, 1 area, 2 perimeter, 3 diameter and 4 angle.
            dataGridView.Rows.Add(LENGTH_INDEX);
            dataGridView.Rows.Add(AREA_INDEX);
            dataGridView.Rows.Add(PERIMITER_INDEX);
            dataGridView.Rows.Add(DIAMETER_INDEX);
            dataGridView.Rows.Add(ANGLE_INDEX);
            dataGridView.ScrollBars = ScrollBars.None;
            // The grid is shrunk to fit exactly five rows plus 3 pixels, and the three groups
            // placed below it move up by the height removed. With 24-pixel rows the grid becomes
            // 123 pixels tall, so a grid that was 200 pixels frees 77 pixels.
            int nHeight = dataGridView.Height;
            dataGridView.Height = (dataGridView.Rows[0].Height * 5) + 3;
            nHeight -= dataGridView.Height;
            groupBoxPosition.Top -= nHeight;
            groupBoxTotals.Top -= nHeight;
            groupBoxProperties.Top -= nHeight;
            #endregion
            // Selecting the first items raises the SelectedIndexChanged handlers wired in
            // InitializeComponent, so Unit_Changed fills the precision list and both unit handlers
            // push their units into Measurements. These handlers can run before SetRedline, which
            // their null checks on m_oRedline allow for.
            comboBoxBaseUnits.SelectedIndex = 0;
            comboBoxTargetUnits.SelectedIndex = 0;
            // The list must exist before Reset, which clears it.
            pdfPointsInTriangles = new List<PointF>();
            Reset();
            // All direct child controls start hidden; CheckVisibility shows them once an active
            // document exists.
            foreach (Control oControl in Controls)
            {
                oControl.Visible = false;
            }
            scrollPanel.MouseWheel += ScrollPanelMouseWheel;
        }

        /// <summary>
        /// Wheel events on the panel whose position lies outside its client area are handed to
        /// RedlineUtilities.MouseWheel; this handler does nothing with those inside.
        /// </summary>
        void ScrollPanelMouseWheel(object sender, MouseEventArgs e)
        {
            if (!scrollPanel.ClientRectangle.Contains(e.Location))
            {
                m_oRedline.RedlineUtilities.MouseWheel(scrollPanel, e);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Translates the wheel position from the sender's client coordinates, through screen
        /// coordinates, into scrollPanel's, keeping button, clicks and delta, so the panel scrolls
        /// as if the wheel turned over it. A sender that is not a Control passes its event through
        /// unchanged.
        /// </summary>
        protected internal override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            Control s = sender as Control;
            if (s != null)
            {
                Point p = s.PointToScreen(e.Location);
                Point p2 = scrollPanel.PointToClient(p);
                e = new MouseEventArgs(e.Button, e.Clicks, p2.X, p2.Y, e.Delta);
            }
            scrollPanel.HandleMouseWheel(e);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Registers this tab under "DockTabMeasure". It subscribes to document close and tab
        /// switch so that visibility and the annotation checkbox follow the active document.
        /// </summary>
        public override void SetRedline(Redline pRedline)
        {
            base.SetRedline(pRedline);
            pRedline.ObjectRegistry.Register("DockTabMeasure", this, false);
            this.m_oRedline.Documents.OnDocClose += this.Doc_Close;
            this.m_oRedline.OnDocumentTabSwitch += this.m_oRedline_OnDocumentTabSwitch;
        }

        /// <summary>
        /// Loads the user settings.
        /// </summary>
        /// <param name="pXmlNode">The p XML node.</param>
        public override void LoadUserSettings(XmlNode pXmlNode)
        {
            // bInSetData stays raised for the whole load, so the grid selection and checkbox
            // handlers return early instead of ending the interaction mode or overwriting
            // bCreateAnnotations. The finally block clears it even when int.Parse throws on a
            // non-numeric value or the saved row index is out of range.
            try
            {
                bInSetData = true;
                foreach (XmlNode childNode in pXmlNode.ChildNodes)
                {
                    // Only a child element named Precision is read; its attributes map short unit
                    // keys to precision list indexes, and unknown keys are skipped.
                    if (childNode.Name == "Precision")
                    {
                        foreach (XmlAttribute attribute in childNode.Attributes)
                        {
                            switch (attribute.Name)
                            {
                                case "in": { precision[Measurements.StrIn] = int.Parse(attribute.Value); break; }
                                case "ft": { precision[Measurements.StrFt] = int.Parse(attribute.Value); break; }
                                case "km": { precision[Measurements.StrKm] = int.Parse(attribute.Value); break; }
                                case "m": { precision[Measurements.StrM] = int.Parse(attribute.Value); break; }
                                case "cm": { precision[Measurements.StrCm] = int.Parse(attribute.Value); break; }
                                case "mm": { precision[Measurements.StrMm] = int.Parse(attribute.Value); break; }
                                case "mi": { precision[Measurements.StrMi] = int.Parse(attribute.Value); break; }
                                case "ftin": { precision[Measurements.StrFtInFraction] = int.Parse(attribute.Value); break; }
                                case "infraction": { precision[Measurements.StrInFraction] = int.Parse(attribute.Value); break; }
                            }
                        }
                    }
                }
                // Attributes on the node itself restore scale, units, checkboxes and the selected
                // row; names not listed are ignored.
                foreach (XmlAttribute attribute in pXmlNode.Attributes)
                {
                    switch (attribute.Name)
                    {
                        case "baseScale": { textBoxBaseScale.Text = attribute.Value; break; }
                        case "targetScale": { textBoxTargetScale.Text = attribute.Value; break; }
                        case "baseUnits": { comboBoxBaseUnits.SelectedItem = attribute.Value; break; }
                        case "targetUnits": { comboBoxTargetUnits.SelectedItem = attribute.Value; break; }
                        // Because the checkbox handler is suppressed during loading, the
                        // remembered choice is copied here directly. Only the exact text "True"
                        // counts as checked, which is what bool.ToString writes in
                        // SaveUserSettings.
                        case "makeAnnotation": { checkBoxMakeAnnotation.Checked = ( attribute.Value == "True" ); bCreateAnnotations = checkBoxMakeAnnotation.Checked; break; }
                        case "snap": { checkBoxSnap.Checked = ( attribute.Value == "True" ); break; }
                        case "selectedAnnotation":
                            {
                                // ClearSelection runs first so that the saved index leaves exactly
                                // one row selected.
                                dataGridView.ClearSelection();
                                dataGridView.Rows[int.Parse(attribute.Value)].Selected = true;
                                break;
                            }
                    }
                }
            }
            finally
            {
                bInSetData = false;
            }
        }

        /// <summary>
        /// Saves the user settings.
        /// </summary>
        /// <param name="pXmlTextWriter">The p XML text writer.</param>
        public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Writes attributes onto the element the caller has open. All of them come before
            // WriteStartElement, because XmlTextWriter cannot add attributes to an element once
            // child content has started. The unit combos are saved by their text, which
            // LoadUserSettings matches against the item strings.
            pXmlTextWriter.WriteAttributeString("baseScale", textBoxBaseScale.Text);
            pXmlTextWriter.WriteAttributeString("targetScale", textBoxTargetScale.Text);
            pXmlTextWriter.WriteAttributeString("baseUnits", comboBoxBaseUnits.Text);
            pXmlTextWriter.WriteAttributeString("targetUnits", comboBoxTargetUnits.Text);
            // The remembered choice is saved rather than the checkbox state, so a box forced off
            // for a document without comment permission does not erase the user's preference.
            pXmlTextWriter.WriteAttributeString("makeAnnotation", bCreateAnnotations.ToString());
            pXmlTextWriter.WriteAttributeString("snap", checkBoxSnap.Checked.ToString());
            // With no selected row no attribute is written, and a later load then keeps the
            // current row.
            if (dataGridView.SelectedRows.Count > 0) { pXmlTextWriter.WriteAttributeString("selectedAnnotation", dataGridView.SelectedRows[0].Index.ToString()); }
            // The precision keys written here match the case labels in LoadUserSettings one for
            // one.
            pXmlTextWriter.WriteStartElement("Precision");
            pXmlTextWriter.WriteAttributeString("in", precision[Measurements.StrIn].ToString());
            pXmlTextWriter.WriteAttributeString("ft", precision[Measurements.StrFt].ToString());
            pXmlTextWriter.WriteAttributeString("km", precision[Measurements.StrKm].ToString());
            pXmlTextWriter.WriteAttributeString("m", precision[Measurements.StrM].ToString());
            pXmlTextWriter.WriteAttributeString("cm", precision[Measurements.StrCm].ToString());
            pXmlTextWriter.WriteAttributeString("mm", precision[Measurements.StrMm].ToString());
            pXmlTextWriter.WriteAttributeString("mi", precision[Measurements.StrMi].ToString());
            pXmlTextWriter.WriteAttributeString("ftin", precision[Measurements.StrFtInFraction].ToString());
            pXmlTextWriter.WriteAttributeString("infraction", precision[Measurements.StrInFraction].ToString());
            pXmlTextWriter.WriteEndElement();
        }

        #region Reset
        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Zeroing through the setters rewrites every grid value cell; the running totals in
            // the totals group are left as they are.
            Length = 0.0f;
            Perimeter = 0.0f;
            Area = 0.0f;
            Diameter = 0.0f;
            Angle = 0.0f;
            totalPerimiter = tempLength = tempArea = 0.0f;
            pdfPointsInTriangles.Clear();
        }
        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Unlike Reset, this leaves the grid values showing. It only drops the working values
            // and the collected points, so the next polygon starts fresh.
            totalPerimiter = tempLength = tempArea = 0.0f;
            pdfPointsInTriangles.Clear();
        }
        #endregion
        #region Set Tools
        /// <summary>
        /// Sets the length.
        /// </summary>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        public void SetLength(PointF startPoint, PointF endPoint)
        {
            // The raw length is kept in tempLength so that AddLength can add it to the total
            // later; the grid shows the scaled, formatted text.
            tempLength = GraphicUtil.LineLength(startPoint, endPoint);
            Length = tempLength;
        }
        /// <summary>
        /// Recalcs the perimeter.
        /// </summary>
        /// <param name="end">The end.</param>
        public void RecalcPerimeter(PointF end)
        {
            // Live preview: the committed perimeter plus the segment from the last added point to
            // the given point, shown without changing totalPerimiter. With no points yet nothing
            // happens; otherwise the position labels also update relative to the last point.
            if (pdfPointsInTriangles.Count >= 1)
            {
                Perimeter = totalPerimiter + GraphicUtil.LineLength(pdfPointsInTriangles[pdfPointsInTriangles.Count - 1], end);
                PDFMousePosition = end;
            }
        }
        /// <summary>
        /// Adds the point.
        /// </summary>
        /// <param name="end">The end.</param>
        public void AddPoint(PointF end)
        {
            // The first point adds no length, and each later point adds the segment from the
            // previous point to totalPerimiter. Every added point becomes the new base for the
            // width and height readouts, and the list keeps all points for RecalcPerimeter.
            if (pdfPointsInTriangles.Count > 0)
            {
                totalPerimiter += GraphicUtil.LineLength(pdfPointsInTriangles[pdfPointsInTriangles.Count - 1], end);
                Perimeter = totalPerimiter;
            }
            SetPdfBasePoint(end);
            pdfPointsInTriangles.Add(end);
        }
        /// <summary>
        /// Sets the area.
        /// </summary>
        /// <param name="pointA">The point A.</param>
        /// <param name="pointB">The point B.</param>
        public void SetArea(PointF pointA, PointF pointB)
        {
            // Gives the area of an axis-aligned rectangle from two opposite corners. Math.Abs
            // makes the corner order irrelevant, so (1, 2) and (4, 6) give (-3)(-4) = 12 either
            // way.
            tempArea = Math.Abs((pointA.X - pointB.X) * (pointA.Y - pointB.Y));
            Area = tempArea;
        }
        /// <summary>
        /// Sets the area.
        /// </summary>
        /// <param name="points">The points.</param>
        public void SetArea(List<PointF> points)
        {
            // Takes a polygon's area from GraphicUtil.GetArea and keeps it in tempArea for
            // AddArea.
            tempArea = GraphicUtil.GetArea(points);
            Area = tempArea;
        }
        /// <summary>
        /// Sets the angle.
        /// </summary>
        /// <param name="pointA">The point A.</param>
        /// <param name="pointB">The point B.</param>
        public void SetAngle(PointF pointA, PointF pointB)
        {
            // Builds a reference point one unit to the right of pointA and passes pointA as the
            // middle point of the three-point overload.
            SetAngle(new PointF(pointA.X + 1, pointA.Y), pointA, pointB);
        }
        /// <summary>
        /// Sets the angle.
        /// </summary>
        /// <param name="pointA">The point A.</param>
        /// <param name="pointB">The point B.</param>
        /// <param name="pointC">The point C.</param>
        public void SetAngle(PointF pointA, PointF pointB, PointF pointC)
        {
            float result = GraphicUtil.Angle(pointA, pointB, pointC);
            // A NaN result leaves the previous angle on show.
            if (!float.IsNaN(result)) { Angle = result; }
        }
        /// <summary>
        /// Sets the perimeter.
        /// </summary>
        /// <param name="pointA">The point A.</param>
        /// <param name="pointB">The point B.</param>
        public void SetPerimeter(PointF pointA, PointF pointB)
        {
            // C and D are the other two corners of the axis-aligned rectangle spanned by A and B,
            // and the four sides are summed in the order A, C, B, D. For A (0, 0) and B (4, 3), C
            // is (0, 3) and D is (4, 0), and sides of 3, 4, 3 and 4 give 14. The result goes only
            // to the grid and does not change totalPerimiter.
            PointF pointC = new PointF(pointA.X, pointB.Y);
            PointF pointD = new PointF(pointB.X, pointA.Y);
            float perimeter = 0.0f;
            perimeter += GraphicUtil.LineLength(pointA, pointC);
            perimeter += GraphicUtil.LineLength(pointC, pointB);
            perimeter += GraphicUtil.LineLength(pointB, pointD);
            perimeter += GraphicUtil.LineLength(pointD, pointA);
            Perimeter = perimeter;
        }
        /// <summary>
        /// Sets the circle.
        /// </summary>
        /// <param name="pointA">The point A.</param>
        /// <param name="pointB">The point B.</param>
        public void SetCircle(PointF pointA, PointF pointB)
        {
            // The two points span the diameter. Area is π·d²/4 and circumference π·d; both are
            // kept in tempArea and totalPerimiter so that AddArea and AddPerimeter can commit
            // them. For d = 2 the area is about 3.14 and the circumference about 6.28 before
            // scaling.
            float diameter = GraphicUtil.LineLength(pointA, pointB);
            Diameter = diameter;
            tempArea = (diameter * diameter / 4) * (float) Math.PI;
            Area = tempArea;
            totalPerimiter = diameter * (float) Math.PI;
            Perimeter = totalPerimiter;
        }
        #endregion

        #region Annotations
        /// <summary>
        /// Sets the PDF base point.
        /// </summary>
        /// <param name="startPoint">The start point.</param>
        public void SetPdfBasePoint(PointF startPoint)
        {
            pdfBase = startPoint;
        }
        /// <summary>
        /// Adds the length.
        /// </summary>
        public void AddLength()
        {
            // Adds the last measured length once per call; calling again without a new measurement
            // adds the same value again.
            totalLength += tempLength;
            TotalLength = totalLength;
        }
        /// <summary>
        /// Adds the area.
        /// </summary>
        public void AddArea()
        {
            // Adds the last area from SetArea or SetCircle; repeated calls add it again.
            totalArea += tempArea;
            TotalArea = totalArea;
        }
        /// <summary>
        /// Adds the perimeter.
        /// </summary>
        public float AddPerimeter()
        {
            // A perimeter is added to the length total, not to a separate total, and the raw
            // unscaled value is returned to the caller.
            totalLength += totalPerimiter;
            TotalLength = totalLength;
            return totalPerimiter;
        }
        #endregion

        #region Events

        internal void UpdateAllowedOnCurrentDoc()
        {
            try
            {
                // With no active document the flags fall back to SECURITY_FLAGS_NONE and are
                // judged by their CanComment. bInSetData keeps the checkbox handler from copying
                // the forced-off state into bCreateAnnotations, so the user's choice comes back
                // once a document allows comments.
                this.bInSetData = true;
                Document mDoc = this.m_oRedline.ActiveDocument;
                DocSecurityFlags e = DocSecurityFlags.SECURITY_FLAGS_NONE;
                if (mDoc != null)
                {
                    e = mDoc.DocSecurityFlags;
                }

                if (!e.CanComment)
                {
                    this.checkBoxMakeAnnotation.Checked = false;
                    this.checkBoxMakeAnnotation.Enabled = false;
                    return;
                }
                this.checkBoxMakeAnnotation.Checked = this.bCreateAnnotations;
                this.checkBoxMakeAnnotation.Enabled = true;
            }
            finally
            {
                this.bInSetData = false;
            }
        }


        private void View_ActiveToolChanged(object pSender, EventArgs e)
        {
            // Selection changes made while settings load are ignored. Otherwise any newly selected
            // row ends the current interaction mode, and snap stays enabled only for area and
            // length.
            if (bInSetData) { return; }
            m_oRedline.EndCurrentInteractionMode();
            switch (CurrentMeasureType)
            {
                case InteractionModeEnu.MeasureArea:
                case InteractionModeEnu.MeasureLength:
                    {
                        checkBoxSnap.Enabled = true;
                        break;
                    }
                default:
                    {
                        checkBoxSnap.Enabled = false;
                        break;
                    }
            }
        }

        private void dataGridView_CellClick(object pSender, DataGridViewCellMouseEventArgs mouseEvent)
        {
            // Clicking a cell ends the running mode and gives keyboard focus back to the document
            // view.
            m_oRedline.EndCurrentInteractionMode();
            m_oRedline.KillActiveViewFocus();
            m_oRedline.ActiveViewManager.DocumentView.Focus();
        }

        private void Unit_Changed(object sender, EventArgs e)
        {
            // The precision list depends on the kind of target unit: fractional units list six
            // steps from 1 down to 1/32, and decimal units list five from 1 down to .0001. The
            // stored index for the unit then picks the entry, which raises Precision_Changed.
            comboBoxPrecision.Items.Clear();
            string sType = comboBoxTargetUnits.Text;
            if (sType == Measurements.StrFtInFraction || sType == Measurements.StrInFraction)
            {
                comboBoxPrecision.Items.AddRange(new object[] { "1", "1/2", "1/4", "1/8", "1/16", "1/32" });
            }
            else if (sType == Measurements.StrFt || sType == Measurements.StrKm || sType == Measurements.StrM || sType == Measurements.StrCm || sType == Measurements.StrMm || sType == Measurements.StrMi || sType == Measurements.StrIn)
            {
                comboBoxPrecision.Items.AddRange(new object[] { "1", ".1", ".01", ".001", ".0001" });
            }
            comboBoxPrecision.SelectedIndex = precision[comboBoxTargetUnits.Text];
            // The target unit reaches Measurements by parsing the combo text with ToUnit.
            Measurements.TargetUnits = Measurements.ToUnit(comboBoxTargetUnits.Text);
            if (m_oRedline!=null && m_oRedline.ActiveViewManager !=null && m_oRedline.ActiveViewManager.DocumentView !=null)
                m_oRedline.ActiveViewManager.DocumentView.Focus();
        }
        private void Precision_Changed(object sender, EventArgs e)
        {
            // The selected index is stored under the current target unit, so each unit keeps its
            // own precision, and the same number is cast to PrecisionEnum for Measurements.
            precision[comboBoxTargetUnits.Text] = comboBoxPrecision.SelectedIndex;
            Measurements.Precision = (PrecisionEnum) precision[comboBoxTargetUnits.Text];
            if (m_oRedline!=null && m_oRedline.ActiveViewManager !=null && m_oRedline.ActiveViewManager.DocumentView !=null)
                m_oRedline.ActiveViewManager.DocumentView.Focus();
        }
        private void Doc_Close(Document oDoc)
        {
            CheckVisibility();
        }
        void m_oRedline_OnDocumentTabSwitch(ADocumentTab oDocumentTab)
        {
            UpdateAllowedOnCurrentDoc();
            CheckVisibility();
        }
        private void CheckVisibility()
        {
            // Shows every direct child control while a document is active and hides them all
            // otherwise, with bInSetData raised while visibility changes.
            bInSetData = true;
            try
            {
                bool bVisible = (m_oRedline.ActiveDocument != null);
                foreach (Control oControl in Controls) { oControl.Visible = bVisible; }
            }
            finally {  bInSetData = false;  }
        }
        private void checkBoxMakeAnnotation_CheckedChanged(object sender, EventArgs e)
        {
            // Only user-driven changes update the remembered choice; changes made under bInSetData
            // do not.
            if (bInSetData) { return; }
            bCreateAnnotations = checkBoxMakeAnnotation.Checked;
            m_oRedline.ActiveViewManager.DocumentView.Focus();
        }
        private void textBoxBaseScale_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Text typed by the user is applied on Leave, so this handler applies only changes
                // made while the box lacks focus, such as from LoadUserSettings or the BaseScale
                // setter. A "0" becomes "1", which raises this handler again with "1". Any
                // exception from assigning Measurements.BaseScale is swallowed here, though not in
                // the Leave handler.
                if (!textBoxBaseScale.Focused)
                {
                    if (textBoxBaseScale.Text == "0")
                        textBoxBaseScale.Text = "1";
                    Measurements.BaseScale = textBoxBaseScale.Text;
                }
            }
            catch (Exception) { /* Fail silently. */ }
        }
        private void textBoxBaseScale_Leave(object sender, EventArgs e)
        {
            // On leaving the box the text is committed, with "0" replaced by "1" first.
            if (textBoxBaseScale.Text == "0")
                textBoxBaseScale.Text = "1";
            Measurements.BaseScale = textBoxBaseScale.Text;
        }
        private void textBoxTargetScale_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Follows the same rules as the base scale handler, applied to the target scale.
                if (!textBoxTargetScale.Focused)
                {
                    if (textBoxTargetScale.Text == "0")
                        textBoxTargetScale.Text = "1";
                    Measurements.TargetScale = textBoxTargetScale.Text;
                }
            }
            catch (Exception) { /* Fail silently. */ }
        }
        private void textBoxTargetScale_Leave(object sender, EventArgs e)
        {
            if (textBoxTargetScale.Text == "0")
                textBoxTargetScale.Text = "1";
            Measurements.TargetScale = textBoxTargetScale.Text;
        }
        private void comboBoxBaseUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Base units only update Measurements; unlike the target combo, there is no precision
            // list to rebuild.
            Measurements.BaseUnits = Measurements.ToUnit(comboBoxBaseUnits.Text);
            if (m_oRedline!=null && m_oRedline.ActiveViewManager !=null && m_oRedline.ActiveViewManager.DocumentView !=null)
                m_oRedline.ActiveViewManager.DocumentView.Focus();
        }
        private void buttonCalibrate_Click(object sender, EventArgs e)
        {
            // Calibration starts only when the dialog returns OK or Yes; focus goes back to the
            // document view in every case.
            DialogResult result = m_oRedline.MessageDisplay.ShowDialog(DialogMessage.DialogMessageEnum.None, Properties.Resources.Calibration64x64, Properties.Resources.RedlineTitle, Properties.Resources.CalibrationStart, "CalibrationStart", false);
            if (result == DialogResult.OK || result == DialogResult.Yes)
            {
                m_oRedline.CurrentInteractionMode = InteractionModeEnu.Calibrate;
            }
            m_oRedline.ActiveViewManager.DocumentView.Focus();
        }
        private void buttonResync_Click(object sender, EventArgs e)
        {
            Document oDoc = m_oRedline.ActiveDocument;
            // Resync runs only with comment permission, inside an undo group so that it undoes as
            // one step. End runs in finally even if the resync throws, and the redraw happens only
            // after a resync that completes.
            if (oDoc.DocSecurityFlags.CanComment)
            {
                try
                {
                    m_oRedline.UndoManager.Begin(oDoc, Properties.Resources.UndoResyncMeasurements);
                    Measurements.ResyncAnnotations(m_oRedline.ActivePage);
                }
                finally { m_oRedline.UndoManager.End(oDoc); }
                m_oRedline.Invalidate(true);
            }
            m_oRedline.ActiveViewManager.DocumentView.Focus();
        }

        private void checkBoxSnap_CheckedChanged(object sender, EventArgs e)
        {
            m_oRedline.ActiveViewManager.DocumentView.Focus();
        }

        private void linkLabelClear_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The chained assignment zeros the fields first, so both setters, which read the
            // fields, show "0".
            TotalArea = totalArea = totalLength = 0.0f;
            TotalLength = totalLength;
            m_oRedline.ActiveViewManager.DocumentView.Focus();
        }

        #endregion

        #endregion


        #region Fields

        /// <summary>
        /// Raised while the code itself changes controls (loading settings, syncing the checkbox,
        /// visibility), so the change handlers can tell those changes apart from user actions.
        /// </summary>
        private bool bInSetData = false;
        /// <summary>
        /// Holds the user's annotation choice separately, because the checkbox can be forced off
        /// for documents without comment permission.
        /// </summary>
        private bool bCreateAnnotations = false;
        /// <summary>
        /// The temp values hold the last single measurement, the totals grow through the Add
        /// methods, and totalPerimiter holds the committed perimeter of the current polygon or
        /// circle. All are raw values, scaled only when shown.
        /// </summary>
        private float tempLength = 0.0f, totalLength = 0.0f, tempArea = 0.0f, totalArea = 0.0f, totalPerimiter = 0.0f;
        /// <summary>
        /// Origin for the width and height readouts in PDFMousePosition.
        /// </summary>
        private PointF pdfBase = new PointF();
        /// <summary>
        /// Points committed by AddPoint, in order; RecalcPerimeter measures from the last one.
        /// </summary>
        private List<PointF> pdfPointsInTriangles;
        private IContainer components = null;
        /// <summary>
        /// Maps a target unit string to an index into the precision combo list.
        /// </summary>
        private Dictionary<string, int> precision;
        #region Precision Widgets
        private ComboBox comboBoxTargetUnits;
        private ComboBox comboBoxBaseUnits;
        private TextBox textBoxTargetScale;
        private TextBox textBoxBaseScale;
        private Label labelEqual;
        #endregion
        private CheckBox checkBoxMakeAnnotation;
        private Label labelX;
        private Label label2;
        private Label label3;
        private Label labelXValue;
        private Label labelWidthValue;
        private Label labelHeightValue;
        private GroupBox groupBoxPosition;
        private Label labelY;
        private Label labelYValue;
        private GroupBox groupBoxScale;
        private GroupBox groupBoxTotals;
        LinkLabel linkLabelClear;
        private Label labelArea;
        private Label labelTotalAreaValue;
        private Label labelLength;
        private Label labelTotalLengthValue;
        private DataGridView dataGridView;
        private DataGridViewTextBoxColumn ColumnType;
        private DataGridViewTextBoxColumn ColumnValue;
        private Label label1;
        private Label labelPrecision;
        private ComboBox comboBoxPrecision;
        private CheckBox checkBoxSnap;
        private GroupBox groupBoxProperties;
        private Button buttonResync;
        private Button buttonCalibrate;
        private ScrollPanel scrollPanel;
        /// <summary>
        /// Each of these holds a grid row object, which CurrentMeasureType and the value accessors
        /// use by reference.
        /// </summary>
        private DataGridViewRow LENGTH_INDEX;
        private DataGridViewRow AREA_INDEX;
        private DataGridViewRow PERIMITER_INDEX;
        private DataGridViewRow DIAMETER_INDEX;
        private DataGridViewRow ANGLE_INDEX;

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container only on an explicit dispose, then lets the
            // base class release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #region Code written by Visual Studio .NET to support the designer

        // NOTE: The following procedure is required by the Windows Form Designer.
        //       It can be modified using the Windows Form Designer.  
        //       Do not modify it using the code editor.

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabMeasure));
            this.comboBoxTargetUnits = new System.Windows.Forms.ComboBox();
            this.comboBoxBaseUnits = new System.Windows.Forms.ComboBox();
            this.textBoxTargetScale = new System.Windows.Forms.TextBox();
            this.textBoxBaseScale = new System.Windows.Forms.TextBox();
            this.labelEqual = new System.Windows.Forms.Label();
            this.checkBoxMakeAnnotation = new System.Windows.Forms.CheckBox();
            this.labelX = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelXValue = new System.Windows.Forms.Label();
            this.labelWidthValue = new System.Windows.Forms.Label();
            this.labelHeightValue = new System.Windows.Forms.Label();
            this.groupBoxPosition = new System.Windows.Forms.GroupBox();
            this.labelY = new System.Windows.Forms.Label();
            this.labelYValue = new System.Windows.Forms.Label();
            this.groupBoxScale = new System.Windows.Forms.GroupBox();
            this.buttonResync = new System.Windows.Forms.Button();
            this.buttonCalibrate = new System.Windows.Forms.Button();
            this.comboBoxPrecision = new System.Windows.Forms.ComboBox();
            this.labelPrecision = new System.Windows.Forms.Label();
            this.groupBoxTotals = new System.Windows.Forms.GroupBox();
            this.linkLabelClear = new System.Windows.Forms.LinkLabel();
            this.labelArea = new System.Windows.Forms.Label();
            this.labelTotalAreaValue = new System.Windows.Forms.Label();
            this.labelLength = new System.Windows.Forms.Label();
            this.labelTotalLengthValue = new System.Windows.Forms.Label();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.ColumnType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxSnap = new System.Windows.Forms.CheckBox();
            this.groupBoxProperties = new System.Windows.Forms.GroupBox();
            this.scrollPanel = new Mirilix.Redline.DockTabs.PropertyPanels.ScrollPanel();
            this.groupBoxPosition.SuspendLayout();
            this.groupBoxScale.SuspendLayout();
            this.groupBoxTotals.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.groupBoxProperties.SuspendLayout();
            this.scrollPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oDockTabHeader
            // 
            resources.ApplyResources(this.m_oDockTabHeader, "m_oDockTabHeader");
            // 
            // comboBoxTargetUnits
            // 
            this.comboBoxTargetUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTargetUnits.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxTargetUnits, "comboBoxTargetUnits");
            this.comboBoxTargetUnits.Name = "comboBoxTargetUnits";
            this.comboBoxTargetUnits.SelectedIndexChanged += new System.EventHandler(this.Unit_Changed);
            // 
            // comboBoxBaseUnits
            // 
            this.comboBoxBaseUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBaseUnits.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxBaseUnits, "comboBoxBaseUnits");
            this.comboBoxBaseUnits.Name = "comboBoxBaseUnits";
            this.comboBoxBaseUnits.SelectedIndexChanged += new System.EventHandler(this.comboBoxBaseUnits_SelectedIndexChanged);
            // 
            // textBoxTargetScale
            // 
            resources.ApplyResources(this.textBoxTargetScale, "textBoxTargetScale");
            this.textBoxTargetScale.Name = "textBoxTargetScale";
            this.textBoxTargetScale.Leave += new System.EventHandler(this.textBoxTargetScale_Leave);
            this.textBoxTargetScale.TextChanged += new System.EventHandler(this.textBoxTargetScale_TextChanged);
            // 
            // textBoxBaseScale
            // 
            resources.ApplyResources(this.textBoxBaseScale, "textBoxBaseScale");
            this.textBoxBaseScale.Name = "textBoxBaseScale";
            this.textBoxBaseScale.Leave += new System.EventHandler(this.textBoxBaseScale_Leave);
            this.textBoxBaseScale.TextChanged += new System.EventHandler(this.textBoxBaseScale_TextChanged);
            // 
            // labelEqual
            // 
            resources.ApplyResources(this.labelEqual, "labelEqual");
            this.labelEqual.Name = "labelEqual";
            // 
            // checkBoxMakeAnnotation
            // 
            resources.ApplyResources(this.checkBoxMakeAnnotation, "checkBoxMakeAnnotation");
            this.checkBoxMakeAnnotation.Name = "checkBoxMakeAnnotation";
            this.checkBoxMakeAnnotation.UseVisualStyleBackColor = true;
            this.checkBoxMakeAnnotation.CheckedChanged += new System.EventHandler(this.checkBoxMakeAnnotation_CheckedChanged);
            // 
            // labelX
            // 
            resources.ApplyResources(this.labelX, "labelX");
            this.labelX.Name = "labelX";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // labelXValue
            // 
            resources.ApplyResources(this.labelXValue, "labelXValue");
            this.labelXValue.Name = "labelXValue";
            // 
            // labelWidthValue
            // 
            resources.ApplyResources(this.labelWidthValue, "labelWidthValue");
            this.labelWidthValue.Name = "labelWidthValue";
            // 
            // labelHeightValue
            // 
            resources.ApplyResources(this.labelHeightValue, "labelHeightValue");
            this.labelHeightValue.Name = "labelHeightValue";
            // 
            // groupBoxPosition
            // 
            resources.ApplyResources(this.groupBoxPosition, "groupBoxPosition");
            this.groupBoxPosition.Controls.Add(this.labelY);
            this.groupBoxPosition.Controls.Add(this.labelYValue);
            this.groupBoxPosition.Controls.Add(this.labelX);
            this.groupBoxPosition.Controls.Add(this.label3);
            this.groupBoxPosition.Controls.Add(this.labelXValue);
            this.groupBoxPosition.Controls.Add(this.label2);
            this.groupBoxPosition.Controls.Add(this.labelWidthValue);
            this.groupBoxPosition.Controls.Add(this.labelHeightValue);
            this.groupBoxPosition.Name = "groupBoxPosition";
            this.groupBoxPosition.TabStop = false;
            // 
            // labelY
            // 
            resources.ApplyResources(this.labelY, "labelY");
            this.labelY.Name = "labelY";
            // 
            // labelYValue
            // 
            resources.ApplyResources(this.labelYValue, "labelYValue");
            this.labelYValue.Name = "labelYValue";
            // 
            // groupBoxScale
            // 
            resources.ApplyResources(this.groupBoxScale, "groupBoxScale");
            this.groupBoxScale.Controls.Add(this.buttonResync);
            this.groupBoxScale.Controls.Add(this.buttonCalibrate);
            this.groupBoxScale.Controls.Add(this.comboBoxPrecision);
            this.groupBoxScale.Controls.Add(this.labelPrecision);
            this.groupBoxScale.Controls.Add(this.comboBoxTargetUnits);
            this.groupBoxScale.Controls.Add(this.comboBoxBaseUnits);
            this.groupBoxScale.Controls.Add(this.textBoxTargetScale);
            this.groupBoxScale.Controls.Add(this.textBoxBaseScale);
            this.groupBoxScale.Controls.Add(this.labelEqual);
            this.groupBoxScale.Name = "groupBoxScale";
            this.groupBoxScale.TabStop = false;
            // 
            // buttonResync
            // 
            resources.ApplyResources(this.buttonResync, "buttonResync");
            this.buttonResync.Name = "buttonResync";
            this.buttonResync.UseVisualStyleBackColor = true;
            this.buttonResync.Click += new System.EventHandler(this.buttonResync_Click);
            // 
            // buttonCalibrate
            // 
            resources.ApplyResources(this.buttonCalibrate, "buttonCalibrate");
            this.buttonCalibrate.Name = "buttonCalibrate";
            this.buttonCalibrate.UseVisualStyleBackColor = true;
            this.buttonCalibrate.Click += new System.EventHandler(this.buttonCalibrate_Click);
            // 
            // comboBoxPrecision
            // 
            this.comboBoxPrecision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPrecision.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxPrecision, "comboBoxPrecision");
            this.comboBoxPrecision.Name = "comboBoxPrecision";
            this.comboBoxPrecision.SelectedIndexChanged += new System.EventHandler(this.Precision_Changed);
            // 
            // labelPrecision
            // 
            resources.ApplyResources(this.labelPrecision, "labelPrecision");
            this.labelPrecision.Name = "labelPrecision";
            // 
            // groupBoxTotals
            // 
            resources.ApplyResources(this.groupBoxTotals, "groupBoxTotals");
            this.groupBoxTotals.Controls.Add(this.linkLabelClear);
            this.groupBoxTotals.Controls.Add(this.labelArea);
            this.groupBoxTotals.Controls.Add(this.labelTotalAreaValue);
            this.groupBoxTotals.Controls.Add(this.labelLength);
            this.groupBoxTotals.Controls.Add(this.labelTotalLengthValue);
            this.groupBoxTotals.Name = "groupBoxTotals";
            this.groupBoxTotals.TabStop = false;
            // 
            // linkLabelClear
            // 
            resources.ApplyResources(this.linkLabelClear, "linkLabelClear");
            this.linkLabelClear.LinkColor = System.Drawing.Color.Blue;
            this.linkLabelClear.Name = "linkLabelClear";
            this.linkLabelClear.TabStop = true;
            this.linkLabelClear.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelClear_LinkClicked);
            // 
            // labelArea
            // 
            resources.ApplyResources(this.labelArea, "labelArea");
            this.labelArea.Name = "labelArea";
            // 
            // labelTotalAreaValue
            // 
            resources.ApplyResources(this.labelTotalAreaValue, "labelTotalAreaValue");
            this.labelTotalAreaValue.Name = "labelTotalAreaValue";
            // 
            // labelLength
            // 
            resources.ApplyResources(this.labelLength, "labelLength");
            this.labelLength.Name = "labelLength";
            // 
            // labelTotalLengthValue
            // 
            resources.ApplyResources(this.labelTotalLengthValue, "labelTotalLengthValue");
            this.labelTotalLengthValue.Name = "labelTotalLengthValue";
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeColumns = false;
            this.dataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.ColumnHeadersVisible = false;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnType,
            this.ColumnValue});
            this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowTemplate.Height = 24;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_CellClick);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.View_ActiveToolChanged);
            // 
            // ColumnType
            // 
            this.ColumnType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnType, "ColumnType");
            this.ColumnType.Name = "ColumnType";
            this.ColumnType.ReadOnly = true;
            // 
            // ColumnValue
            // 
            this.ColumnValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.ColumnValue, "ColumnValue");
            this.ColumnValue.Name = "ColumnValue";
            this.ColumnValue.ReadOnly = true;
            this.ColumnValue.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // checkBoxSnap
            // 
            resources.ApplyResources(this.checkBoxSnap, "checkBoxSnap");
            this.checkBoxSnap.Name = "checkBoxSnap";
            this.checkBoxSnap.UseVisualStyleBackColor = true;
            this.checkBoxSnap.CheckedChanged += new System.EventHandler(this.checkBoxSnap_CheckedChanged);
            // 
            // groupBoxProperties
            // 
            resources.ApplyResources(this.groupBoxProperties, "groupBoxProperties");
            this.groupBoxProperties.Controls.Add(this.checkBoxSnap);
            this.groupBoxProperties.Controls.Add(this.checkBoxMakeAnnotation);
            this.groupBoxProperties.Name = "groupBoxProperties";
            this.groupBoxProperties.TabStop = false;
            // 
            // scrollPanel
            // 
            resources.ApplyResources(this.scrollPanel, "scrollPanel");
            this.scrollPanel.Controls.Add(this.groupBoxScale);
            this.scrollPanel.Controls.Add(this.dataGridView);
            this.scrollPanel.Controls.Add(this.groupBoxPosition);
            this.scrollPanel.Controls.Add(this.groupBoxProperties);
            this.scrollPanel.Controls.Add(this.groupBoxTotals);
            this.scrollPanel.Controls.Add(this.label1);
            this.scrollPanel.Name = "scrollPanel";
            // 
            // DockTabMeasure
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.scrollPanel);
            this.Name = "DockTabMeasure";
            this.groupBoxPosition.ResumeLayout(false);
            this.groupBoxPosition.PerformLayout();
            this.groupBoxScale.ResumeLayout(false);
            this.groupBoxScale.PerformLayout();
            this.groupBoxTotals.ResumeLayout(false);
            this.groupBoxTotals.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.groupBoxProperties.ResumeLayout(false);
            this.groupBoxProperties.PerformLayout();
            this.scrollPanel.ResumeLayout(false);
            this.scrollPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
