/*
 * Loads grid, units and snapping preferences from PreferenceKeg into this panel's controls in
 * LoadSettings and writes them back in SaveSettings. The currentUnits field is shared between the
 * methods: it records which units the grid spacing spinner is expressed in. AdjustGridSpacing uses
 * it to choose the spinner's range and step. The units handler uses it as the previous units when
 * converting the spacing through points to the newly chosen units. The snap-to-content handler
 * enables or disables the dependent snap controls, and LoadSettings calls it directly so their
 * state matches the loaded checkbox.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Redline.Properties;
using Mirilix.Redline.DropDown;
using DradeZa;

using pUnitsEnu = DradeZa.PreferenceKeg.UnitsEnu;
namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
	public class PreferencePanelGridSnap : APreferencePanel 
	{
        /// <summary>
        /// Wraps one units value so the combo box can hold it; the combo shows each item through
        /// ToString, which returns PreferenceKeg.UnitsEnuToString of the wrapped value.
        /// </summary>
        internal class ComboBoxItemUnits
        {
            private pUnitsEnu units;

            public ComboBoxItemUnits( pUnitsEnu pUnits )
            {
                this.units = pUnits;
            }

            public pUnitsEnu Units
            {
                get { return this.units; }
            }
            
            public override string ToString()
            {
                return PreferenceKeg.UnitsEnuToString( this.units );
            }
        }

        // Member data
        internal readonly ComboBoxItemUnits comboBoxItemInches = new ComboBoxItemUnits( PreferenceKeg.UnitsEnu.Inches );
        /// <summary>
        /// These two items are the only entries in comboBoxUnits, so LoadSettings can select only
        /// one of these two units; any other stored value leaves the selection as it was.
        /// </summary>
        internal readonly ComboBoxItemUnits comboBoxItemMillimeters = new ComboBoxItemUnits( PreferenceKeg.UnitsEnu.Millimeters );
        
        /// <summary>
        /// Units of the spinner's current value; it must be updated only after the old value has
        /// been read as previousUnits in the units handler, or the conversion would run from the
        /// new units to themselves.
        /// </summary>
        private PreferenceKeg.UnitsEnu currentUnits;

        // Constructor
        public PreferencePanelGridSnap() 
        {
            InitializeComponent();

            // Items are added after InitializeComponent so the combo exists; adding items does not
            // select one, so SelectedIndexChanged does not fire here.
            this.comboBoxUnits.Items.Add( this.comboBoxItemInches );
            this.comboBoxUnits.Items.Add( this.comboBoxItemMillimeters );

            // Event Handlers
            ColorDropDown.AttachButton( this.buttonSnapColor, false, true, false, null );
        }
        public override string Category
        {
            get { return Resources.PreferencePanelGridSnapCategory; }
        }

        internal override void LoadSettings()
        {
            this.currentUnits = PreferenceKeg.ApplicationUnits;
            
            foreach ( ComboBoxItemUnits item in this.comboBoxUnits.Items )
            {
                if ( item.Units == this.currentUnits )
                    this.comboBoxUnits.SelectedItem = item;
            }

            // Copied here as well because the handler runs only when the selection actually
            // changes, which may not happen on a reload.
            this.labelGridUnits.Text = this.comboBoxUnits.Text;
            this.checkBoxShowGrid.Checked = PreferenceKeg.ShowGrid;
            this.checkBoxSnapToGrid.Checked = PreferenceKeg.SnapToGrid;

            float fNumUnits = PreferenceKeg.GridSpacing;
           
            // The stored spacing passes through the same clamping as a units change, so a stored 3
            // with inches selected shows as 2.
            this.AdjustGridSpacing( fNumUnits ); 

            this.checkBoxSnapToContent.Checked = PreferenceKeg.SnapToContent;
            this.checkBoxSnapToLines.Checked = PreferenceKeg.SnapToLines;
            this.checkBoxSnapToCurves.Checked = PreferenceKeg.SnapToCurves;
            this.checkBoxSnapToMidPoints.Checked = PreferenceKeg.SnapToMidPoints;
            this.checkBoxSnapToEndPoints.Checked = PreferenceKeg.SnapToEndPoints;
            this.trackBarSensitivity.Value = PreferenceKeg.SnapSensitivity;
            this.buttonSnapColor.BackColor = PreferenceKeg.SnapColor;

            // CheckedChanged fires only when the value changes, so the dependent controls are
            // updated explicitly after loading.
            SnapToContent_OnCheckedChange( null, null );
        }
		internal override void SaveSettings()
		{
            PreferenceKeg.ApplicationUnits = ( this.comboBoxUnits.SelectedItem as ComboBoxItemUnits ).Units;
            PreferenceKeg.ShowGrid = this.checkBoxShowGrid.Checked;
            PreferenceKeg.SnapToGrid = this.checkBoxSnapToGrid.Checked;
            PreferenceKeg.GridSpacing = decimal.ToSingle( this.numericUpDownGridSpacing.Value );
            PreferenceKeg.SnapToContent = this.checkBoxSnapToContent.Checked;
            PreferenceKeg.SnapToLines = this.checkBoxSnapToLines.Checked;
            PreferenceKeg.SnapToCurves = this.checkBoxSnapToCurves.Checked;
            PreferenceKeg.SnapToMidPoints = this.checkBoxSnapToMidPoints.Checked;
            PreferenceKeg.SnapToEndPoints = this.checkBoxSnapToEndPoints.Checked;
            PreferenceKeg.SnapSensitivity = this.trackBarSensitivity.Value;
            PreferenceKeg.SnapColor = this.buttonSnapColor.BackColor;
		}
        //************************************************************************************************
        //event handlers
        private void AppUnits_OnSelectedIndexChanged( object sender, EventArgs e )
        {
            this.labelGridUnits.Text = this.comboBoxUnits.Text;

            // This is the previous unit enum, before we update and get the selected index
            pUnitsEnu previousUnits = currentUnits;

            // If no item is selected, currentUnits stays the same and the conversion below returns
            // the spacing in the same units.
            ComboBoxItemUnits unit = this.comboBoxUnits.SelectedItem as ComboBoxItemUnits;

            if ( unit != null )
            {
                this.currentUnits = unit.Units;
            }
            // The spacing is first converted from the old units to points and then from points
            // into the new units, so the grid keeps its physical size; AdjustGridSpacing then
            // clamps the result to the new units' limits.
            float fNumPointsForOldUnits = m_oRedline.Utilities.ConvertUnitsToPoints( previousUnits, decimal.ToSingle( this.numericUpDownGridSpacing.Value ) );
            float fNewGridSpacingInUnits = m_oRedline.Utilities.ConvertPointsToUnits( this.currentUnits, fNumPointsForOldUnits );

            this.AdjustGridSpacing( fNewGridSpacingInUnits );
        }
        /// <summary>
        /// Sets the spinner range and step for currentUnits and clamps the spacing to the new
        /// maximum and minimum.
        /// </summary>
        private void AdjustGridSpacing( float spacing ) 
        {
            // Dropping the value to the current Minimum first keeps it valid while Maximum is
            // changed below, since NumericUpDown throws if Value is set outside Minimum to
            // Maximum.
            this.numericUpDownGridSpacing.Value = this.numericUpDownGridSpacing.Minimum;

            float fMax;
            float fIncrement;

            // Millimeters get a maximum of 5 and a step of 0.1; every other units value, inches
            // included, gets a maximum of 2 and a step of 0.025.
            switch ( this.currentUnits )
            {
                case PreferenceKeg.UnitsEnu.Millimeters:
                    fMax = 5;
                    fIncrement = 0.1f;
                    break;
                default:
                    fMax = 2;
                    fIncrement = 0.025f;
                    break;
            }

            // Example: 7 in millimeters becomes 5 and 3 in millimeters stays 3; the lower bound
            // uses the control's existing Minimum, which this method never changes.
            if ( spacing > fMax )
                spacing = fMax;

            if ( (decimal)spacing < this.numericUpDownGridSpacing.Minimum )
                spacing = decimal.ToSingle( this.numericUpDownGridSpacing.Minimum );

            // Maximum is set before Value so the final assignment falls inside the new range.
            this.numericUpDownGridSpacing.Maximum = (decimal)fMax;
            
            this.numericUpDownGridSpacing.Value = (decimal)spacing;
            // Increment only sets the arrow step; a typed or converted value is not rounded to it.
            this.numericUpDownGridSpacing.Increment = (decimal)fIncrement;
        }
        private void SnapToContent_OnCheckedChange( object sender, EventArgs e )
        {
            // Only the controls listed below follow the checkbox; the checkbox itself and the grid
            // and units controls stay enabled.
            bool bIsChecked = this.checkBoxSnapToContent.Checked;

            // Enable/disable the options above based on whether or not the Snap To Content
            // option is checked
            this.checkBoxSnapToLines.Enabled = bIsChecked;
            this.checkBoxSnapToCurves.Enabled = bIsChecked;
            this.checkBoxSnapToMidPoints.Enabled = bIsChecked;
            this.checkBoxSnapToEndPoints.Enabled = bIsChecked;
            this.trackBarSensitivity.Enabled = bIsChecked;
            this.labelSnapColor.Enabled = bIsChecked;
            this.labelHigh.Enabled = bIsChecked;
            this.labelLow.Enabled = bIsChecked;
            this.labelSensitivity.Enabled = bIsChecked;
            this.buttonSnapColor.Enabled = bIsChecked;
        }

        //******************************************************************************************************
        //Dispose
        protected override void Dispose( bool disposing )
        {
            // The null check lets disposal proceed when no component container was created;
            // base.Dispose still runs in every case.
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }


        //******************************************************************************************************
        #region Component Designer generated code
		//**************************************************************************************************
        //Autogenerated by Windows Forms Designer.  Should NOT be re-edited by user.
        private void InitializeComponent() 
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( PreferencePanelGridSnap ) );
            this.groupBoxUnitsAndGrid = new System.Windows.Forms.GroupBox();
            this.labelGridUnits = new System.Windows.Forms.Label();
            this.numericUpDownGridSpacing = new System.Windows.Forms.NumericUpDown();
            this.labelGridSpacing = new System.Windows.Forms.Label();
            this.checkBoxSnapToGrid = new System.Windows.Forms.CheckBox();
            this.checkBoxShowGrid = new System.Windows.Forms.CheckBox();
            this.groupBoxSnapToContent = new System.Windows.Forms.GroupBox();
            this.checkBoxSnapToCurves = new System.Windows.Forms.CheckBox();
            this.labelLow = new System.Windows.Forms.Label();
            this.labelHigh = new System.Windows.Forms.Label();
            this.trackBarSensitivity = new System.Windows.Forms.TrackBar();
            this.buttonSnapColor = new System.Windows.Forms.Button();
            this.labelSnapColor = new System.Windows.Forms.Label();
            this.labelSensitivity = new System.Windows.Forms.Label();
            this.checkBoxSnapToEndPoints = new System.Windows.Forms.CheckBox();
            this.checkBoxSnapToMidPoints = new System.Windows.Forms.CheckBox();
            this.checkBoxSnapToLines = new System.Windows.Forms.CheckBox();
            this.checkBoxSnapToContent = new System.Windows.Forms.CheckBox();
            this.comboBoxUnits = new System.Windows.Forms.ComboBox();
            this.labelAppUnits = new System.Windows.Forms.Label();
            this.groupBoxUnits = new System.Windows.Forms.GroupBox();
            this.labelUnitsDescription = new System.Windows.Forms.Label();
            this.groupBoxUnitsAndGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGridSpacing)).BeginInit();
            this.groupBoxSnapToContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSensitivity)).BeginInit();
            this.groupBoxUnits.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxUnitsAndGrid
            // 
            resources.ApplyResources( this.groupBoxUnitsAndGrid, "groupBoxUnitsAndGrid" );
            this.groupBoxUnitsAndGrid.Controls.Add( this.labelGridUnits );
            this.groupBoxUnitsAndGrid.Controls.Add( this.numericUpDownGridSpacing );
            this.groupBoxUnitsAndGrid.Controls.Add( this.labelGridSpacing );
            this.groupBoxUnitsAndGrid.Controls.Add( this.checkBoxSnapToGrid );
            this.groupBoxUnitsAndGrid.Controls.Add( this.checkBoxShowGrid );
            this.groupBoxUnitsAndGrid.Name = "groupBoxUnitsAndGrid";
            this.groupBoxUnitsAndGrid.TabStop = false;
            // 
            // labelGridUnits
            // 
            resources.ApplyResources( this.labelGridUnits, "labelGridUnits" );
            this.labelGridUnits.Name = "labelGridUnits";
            // 
            // numericUpDownGridSpacing
            // 
            this.numericUpDownGridSpacing.DecimalPlaces = 4;
            this.numericUpDownGridSpacing.Increment = new decimal( new int[] {
            25,
            0,
            0,
            196608} );
            resources.ApplyResources( this.numericUpDownGridSpacing, "numericUpDownGridSpacing" );
            this.numericUpDownGridSpacing.Maximum = new decimal( new int[] {
            2,
            0,
            0,
            0} );
            this.numericUpDownGridSpacing.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            131072} );
            this.numericUpDownGridSpacing.Name = "numericUpDownGridSpacing";
            this.numericUpDownGridSpacing.Value = new decimal( new int[] {
            1,
            0,
            0,
            65536} );
            // 
            // labelGridSpacing
            // 
            resources.ApplyResources( this.labelGridSpacing, "labelGridSpacing" );
            this.labelGridSpacing.Name = "labelGridSpacing";
            // 
            // checkBoxSnapToGrid
            // 
            resources.ApplyResources( this.checkBoxSnapToGrid, "checkBoxSnapToGrid" );
            this.checkBoxSnapToGrid.Name = "checkBoxSnapToGrid";
            this.checkBoxSnapToGrid.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowGrid
            // 
            resources.ApplyResources( this.checkBoxShowGrid, "checkBoxShowGrid" );
            this.checkBoxShowGrid.Name = "checkBoxShowGrid";
            this.checkBoxShowGrid.UseVisualStyleBackColor = true;
            // 
            // groupBoxSnapToContent
            // 
            this.groupBoxSnapToContent.Controls.Add( this.checkBoxSnapToCurves );
            this.groupBoxSnapToContent.Controls.Add( this.labelLow );
            this.groupBoxSnapToContent.Controls.Add( this.labelHigh );
            this.groupBoxSnapToContent.Controls.Add( this.trackBarSensitivity );
            this.groupBoxSnapToContent.Controls.Add( this.buttonSnapColor );
            this.groupBoxSnapToContent.Controls.Add( this.labelSnapColor );
            this.groupBoxSnapToContent.Controls.Add( this.labelSensitivity );
            this.groupBoxSnapToContent.Controls.Add( this.checkBoxSnapToEndPoints );
            this.groupBoxSnapToContent.Controls.Add( this.checkBoxSnapToMidPoints );
            this.groupBoxSnapToContent.Controls.Add( this.checkBoxSnapToLines );
            this.groupBoxSnapToContent.Controls.Add( this.checkBoxSnapToContent );
            resources.ApplyResources( this.groupBoxSnapToContent, "groupBoxSnapToContent" );
            this.groupBoxSnapToContent.Name = "groupBoxSnapToContent";
            this.groupBoxSnapToContent.TabStop = false;
            // 
            // checkBoxSnapToCurves
            // 
            resources.ApplyResources( this.checkBoxSnapToCurves, "checkBoxSnapToCurves" );
            this.checkBoxSnapToCurves.Name = "checkBoxSnapToCurves";
            this.checkBoxSnapToCurves.UseVisualStyleBackColor = true;
            // 
            // labelLow
            // 
            resources.ApplyResources( this.labelLow, "labelLow" );
            this.labelLow.Name = "labelLow";
            // 
            // labelHigh
            // 
            resources.ApplyResources( this.labelHigh, "labelHigh" );
            this.labelHigh.Name = "labelHigh";
            // 
            // trackBarSensitivity
            // 
            resources.ApplyResources( this.trackBarSensitivity, "trackBarSensitivity" );
            this.trackBarSensitivity.Maximum = 25;
            this.trackBarSensitivity.Minimum = 5;
            this.trackBarSensitivity.Name = "trackBarSensitivity";
            this.trackBarSensitivity.TickFrequency = 5;
            this.trackBarSensitivity.Value = 5;
            // 
            // buttonSnapColor
            // 
            resources.ApplyResources( this.buttonSnapColor, "buttonSnapColor" );
            this.buttonSnapColor.Name = "buttonSnapColor";
            this.buttonSnapColor.UseVisualStyleBackColor = true;
            // 
            // labelSnapColor
            // 
            resources.ApplyResources( this.labelSnapColor, "labelSnapColor" );
            this.labelSnapColor.Name = "labelSnapColor";
            // 
            // labelSensitivity
            // 
            resources.ApplyResources( this.labelSensitivity, "labelSensitivity" );
            this.labelSensitivity.Name = "labelSensitivity";
            // 
            // checkBoxSnapToEndPoints
            // 
            resources.ApplyResources( this.checkBoxSnapToEndPoints, "checkBoxSnapToEndPoints" );
            this.checkBoxSnapToEndPoints.Name = "checkBoxSnapToEndPoints";
            this.checkBoxSnapToEndPoints.UseVisualStyleBackColor = true;
            // 
            // checkBoxSnapToMidPoints
            // 
            resources.ApplyResources( this.checkBoxSnapToMidPoints, "checkBoxSnapToMidPoints" );
            this.checkBoxSnapToMidPoints.Name = "checkBoxSnapToMidPoints";
            this.checkBoxSnapToMidPoints.UseVisualStyleBackColor = true;
            // 
            // checkBoxSnapToLines
            // 
            resources.ApplyResources( this.checkBoxSnapToLines, "checkBoxSnapToLines" );
            this.checkBoxSnapToLines.Name = "checkBoxSnapToLines";
            this.checkBoxSnapToLines.UseVisualStyleBackColor = true;
            // 
            // checkBoxSnapToContent
            // 
            resources.ApplyResources( this.checkBoxSnapToContent, "checkBoxSnapToContent" );
            this.checkBoxSnapToContent.Name = "checkBoxSnapToContent";
            this.checkBoxSnapToContent.UseVisualStyleBackColor = true;
            this.checkBoxSnapToContent.CheckedChanged += new System.EventHandler( this.SnapToContent_OnCheckedChange );
            // 
            // comboBoxUnits
            // 
            this.comboBoxUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUnits.FormattingEnabled = true;
            resources.ApplyResources( this.comboBoxUnits, "comboBoxUnits" );
            this.comboBoxUnits.Name = "comboBoxUnits";
            this.comboBoxUnits.SelectedIndexChanged += new System.EventHandler( this.AppUnits_OnSelectedIndexChanged );
            // 
            // labelAppUnits
            // 
            resources.ApplyResources( this.labelAppUnits, "labelAppUnits" );
            this.labelAppUnits.Name = "labelAppUnits";
            // 
            // groupBoxUnits
            // 
            this.groupBoxUnits.Controls.Add( this.labelUnitsDescription );
            this.groupBoxUnits.Controls.Add( this.comboBoxUnits );
            this.groupBoxUnits.Controls.Add( this.labelAppUnits );
            resources.ApplyResources( this.groupBoxUnits, "groupBoxUnits" );
            this.groupBoxUnits.Name = "groupBoxUnits";
            this.groupBoxUnits.TabStop = false;
            // 
            // labelUnitsDescription
            // 
            resources.ApplyResources( this.labelUnitsDescription, "labelUnitsDescription" );
            this.labelUnitsDescription.Name = "labelUnitsDescription";
            // 
            // PreferencePanelGridSnap
            // 
            resources.ApplyResources( this, "$this" );
            this.Controls.Add( this.groupBoxUnits );
            this.Controls.Add( this.groupBoxSnapToContent );
            this.Controls.Add( this.groupBoxUnitsAndGrid );
            this.Name = "PreferencePanelGridSnap";
            this.groupBoxUnitsAndGrid.ResumeLayout( false );
            this.groupBoxUnitsAndGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGridSpacing)).EndInit();
            this.groupBoxSnapToContent.ResumeLayout( false );
            this.groupBoxSnapToContent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSensitivity)).EndInit();
            this.groupBoxUnits.ResumeLayout( false );
            this.groupBoxUnits.PerformLayout();
            this.ResumeLayout( false );

        }
        #endregion 
        //******************************************************************************************************
        // Members
        private IContainer components;
        private GroupBox groupBoxUnitsAndGrid;
        private Label labelGridUnits;
        /// <summary>
        /// Shows grid spacing in currentUnits; its Maximum and Increment are replaced at run time
        /// by AdjustGridSpacing.
        /// </summary>
        private NumericUpDown numericUpDownGridSpacing;
        private Label labelGridSpacing;
        private CheckBox checkBoxSnapToGrid;
        private CheckBox checkBoxShowGrid;
        private GroupBox groupBoxSnapToContent;
        private ComboBox comboBoxUnits;
        private Label labelAppUnits;
        private GroupBox groupBoxUnits;
        private Label labelUnitsDescription;
        private Label labelLow;
        private Label labelHigh;
        /// <summary>
        /// InitializeComponent gives it a range of 5 to 25, and LoadSettings assigns the stored
        /// sensitivity straight to Value, which throws if the stored number is outside that range.
        /// </summary>
        private TrackBar trackBarSensitivity;
        private Button buttonSnapColor;
        private Label labelSnapColor;
        private Label labelSensitivity;
        private CheckBox checkBoxSnapToEndPoints;
        private CheckBox checkBoxSnapToMidPoints;
        private CheckBox checkBoxSnapToLines;
        private CheckBox checkBoxSnapToContent;
        private CheckBox checkBoxSnapToCurves;
    }
}
