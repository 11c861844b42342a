/*
 * Preference panel that moves 3D annotation rendering and animation settings between the shared
 * PreferenceKeg values and WinForms controls. LoadSettings fills each control from the keg,
 * turning stored integers into combo box indexes, then runs the master checkbox handler so the
 * dependent controls' enabled state matches. SaveSettings does the reverse mapping, writing each
 * control back to the keg. The master rendering checkbox enables or disables the other rendering
 * options and the whole animation group, and the view-transitions checkbox decides whether the
 * transition-time spinner is enabled. Category and Key override the base panel to name this panel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DradeZa;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
	/// <summary>
	/// Summary description for PreferencePanel.
	/// </summary>
    public class PreferencePanel3D : APreferencePanel
    {
        #region Constants

        /// <summary>
        /// Marker sizes as stored in the keg. LoadSettings and SaveSettings map them to combo
        /// indexes 0, 1 and 2 in this order, so changing a value changes what gets saved, and an
        /// old stored value that no longer matches loads as small.
        /// </summary>
        public const int MARKUP_INDICATOR_SIZE_SMALL = 5;
        public const int MARKUP_INDICATOR_SIZE_MEDIUM = 10;
        public const int MARKUP_INDICATOR_SIZE_LARGE = 20;

        #endregion // Constants

        #region Data

        #region Controls

        /// <summary>
        /// This container is separate from the base panel's private one. Each class's Dispose
        /// releases its own container before calling up the chain.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox3DRenderingOptions;
        private System.Windows.Forms.CheckBox checkBoxEnable3DAnnotationRendering;
        private System.Windows.Forms.CheckBox checkBoxShow3DOrientationAxis;
        private System.Windows.Forms.CheckBox checkBoxEnableViewTransitions;
        private System.Windows.Forms.CheckBox checkBoxDoubeSidedRendering;
        private System.Windows.Forms.ComboBox comboBoxRenderingEngine;
        private System.Windows.Forms.Label labelRenderingEngine;
        private System.Windows.Forms.CheckBox checkBoxShow3DHoverToolbar;
        private System.Windows.Forms.NumericUpDown numericUpDownTransitionTime;
        private System.Windows.Forms.Label labelTransitionTime;
        private System.Windows.Forms.Label labelRotateSpeed;
        private System.Windows.Forms.NumericUpDown numericUpDownRotateTime;
        private System.Windows.Forms.NumericUpDown numericUpDownCycleViewsTime;
        private System.Windows.Forms.GroupBox groupBoxAnimation;
        private System.Windows.Forms.Label labelCycleViewsDelayTime;
        private System.Windows.Forms.CheckBox checkBoxRotateReverse;
        private System.Windows.Forms.CheckBox checkBoxRotateLoop;
        private System.Windows.Forms.ComboBox comboBoxMaximumFrameRate;
        private System.Windows.Forms.Label labelMaximumFrameRate;
        private System.Windows.Forms.CheckBox checkBoxCycleViewsReverse;
        private System.Windows.Forms.CheckBox checkBoxCycleViewsLoop;
        private System.Windows.Forms.CheckBox checkBoxEnableBacksideLighting;
        private System.Windows.Forms.CheckBox checkBoxShowRotationCenter;
        private System.Windows.Forms.ComboBox comboBoxDefaultInteraction;
        private System.Windows.Forms.Label labelDefaultInteraction;
        private System.Windows.Forms.Label labelMarkupIndicatorSize;
        private System.Windows.Forms.ComboBox comboBoxMarkupIndicatorSize;

        #endregion // Controls

        #endregion

        public PreferencePanel3D()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Gets the Category name (overriden).
		/// </summary>
		public override string Category { get { return Properties.Resources.StrPreferencePanel3DRendering; } }
		/// <summary>
		/// Gets the identifying name.
		/// </summary>
		public override string Key { get { return "Rendering3D"; } }
		/// <summary>
		/// Loads the preferences from the keg.
		/// </summary>
		public override void LoadSettings()
		{
			checkBoxEnable3DAnnotationRendering.Checked = PreferenceKeg.Annotation3DRenderingEnabled;

			// Any stored engine other than 1 selects index 0. This includes the -1 that
			// SaveSettings writes when nothing is selected, so that value loads as the first
			// engine.
			switch (PreferenceKeg.Annotation3DRenderingEngine)
			{
				case 0:
				default:
					comboBoxRenderingEngine.SelectedIndex = 0;
					break;
				case 1:
					comboBoxRenderingEngine.SelectedIndex = 1;
					break;
			}

            checkBoxShow3DHoverToolbar.Checked = PreferenceKeg.Annotation3DShowToolbar;
			checkBoxDoubeSidedRendering.Checked = PreferenceKeg.Annotation3DDoubleSidedRendering;
			checkBoxEnableViewTransitions.Checked = PreferenceKeg.Annotation3DViewtransitions;
            // The NumericUpDown.Value setter throws ArgumentOutOfRangeException for a value
            // outside the spinner's range. For this spinner the range is 0.2 to 3 in steps of 0.1,
            // so a stored 5.0 would fail here.
            numericUpDownTransitionTime.Value = (decimal)PreferenceKeg.Annotation3DViewTransitionTime;
			checkBoxShow3DOrientationAxis.Checked = PreferenceKeg.Annotation3DShowOrientationAxis;
            checkBoxEnableBacksideLighting.Checked = PreferenceKeg.Annotation3DBackfaceLighting;
            checkBoxShowRotationCenter.Checked = PreferenceKeg.Annotation3DShowRotationCenter;

            // The constants are compile-time ints, so they can serve as case labels. For example,
            // a stored 10 selects index 1, and a stored 15 falls to default and selects index 0.
            switch (PreferenceKeg.Annotation3DMarkupIndicatorSize)
            {
                case MARKUP_INDICATOR_SIZE_SMALL:
                default:
                    comboBoxMarkupIndicatorSize.SelectedIndex = 0;
                    break;
                case MARKUP_INDICATOR_SIZE_MEDIUM:
                    comboBoxMarkupIndicatorSize.SelectedIndex = 1;
                    break;
                case MARKUP_INDICATOR_SIZE_LARGE:
                    comboBoxMarkupIndicatorSize.SelectedIndex = 2;
                    break;
            }

            switch (PreferenceKeg.Annotation3DDefaultInteraction)
            {
                case 0:
                default:
                    comboBoxDefaultInteraction.SelectedIndex = 0;
                    break;
                case 1:
                    comboBoxDefaultInteraction.SelectedIndex = 1;
                    break;
            }

			// Setting Checked raises CheckedChanged only when the value actually changes, so the
			// handler is called directly to update the dependent controls in every case. This runs
			// after the transitions checkbox was loaded, so the transition-time spinner sees its
			// final value.
			checkBoxEnable3DAnnotationRendering_CheckedChanged(null, null);
			checkBoxEnable3DRendering_CheckedChanged(null, null);

			
			// The stored value -1 maps to the last item, index 4, and 20, 30 and 40 map to indexes
			// 0 to 2. The value 60 and any other value map to index 3, so a stored 50 shows as
			// index 3 and is saved back as 60.
			switch (PreferenceKeg.Annotation3DAnimationFrameRate)
			{
				case -1:
					comboBoxMaximumFrameRate.SelectedIndex = 4;
					break;
				case 20:
					comboBoxMaximumFrameRate.SelectedIndex = 0;
					break;
				case 30:
					comboBoxMaximumFrameRate.SelectedIndex = 1;
					break;
				case 40:
					comboBoxMaximumFrameRate.SelectedIndex = 2;
					break;
				case 60:
				default:
					comboBoxMaximumFrameRate.SelectedIndex = 3;
					break;
			}

			// These spinners accept 1 to 300 (rotate) and 1 to 10 (cycle views), and the Value
			// setter throws for a stored value outside that range.
			numericUpDownRotateTime.Value = (decimal)PreferenceKeg.Annotation3DAnimationRotateTime;
			checkBoxRotateLoop.Checked = PreferenceKeg.Annotation3DAnimationRotateLoop;
			checkBoxRotateReverse.Checked = PreferenceKeg.Annotation3DAnimationRotateReverse;

			numericUpDownCycleViewsTime.Value = (decimal)PreferenceKeg.Annotation3DAnimationCycleViewsTime;
			checkBoxCycleViewsLoop.Checked = PreferenceKeg.Annotation3DAnimationCycleViewsLoop;
			checkBoxCycleViewsReverse.Checked = PreferenceKeg.Annotation3DAnimationCycleViewsReverse;
		}
		/// <summary>
		/// Saves the preferences to the keg.
		/// </summary>
		public override void SaveSettings()
		{
			PreferenceKeg.Annotation3DRenderingEnabled = checkBoxEnable3DAnnotationRendering.Checked;

			// Indexes 0 and 1 are saved as they are. A missing selection (-1) is saved as -1,
			// which LoadSettings reads back as index 0.
			switch(comboBoxRenderingEngine.SelectedIndex)
			{
				case 0:
					PreferenceKeg.Annotation3DRenderingEngine = 0;
					break;
				case 1:
					PreferenceKeg.Annotation3DRenderingEngine = 1;
					break;
				default:
					PreferenceKeg.Annotation3DRenderingEngine = -1;
					break;
			}

			PreferenceKeg.Annotation3DShowToolbar = checkBoxShow3DHoverToolbar.Checked;
			PreferenceKeg.Annotation3DDoubleSidedRendering = checkBoxDoubeSidedRendering.Checked;
			PreferenceKeg.Annotation3DViewtransitions = checkBoxEnableViewTransitions.Checked;
            // The decimal-to-float cast stores the nearest float, so a value such as 0.2 may not
            // round-trip bit for bit.
            PreferenceKeg.Annotation3DViewTransitionTime = (float)numericUpDownTransitionTime.Value;
			PreferenceKeg.Annotation3DShowOrientationAxis = checkBoxShow3DOrientationAxis.Checked;
            PreferenceKeg.Annotation3DShowRotationCenter = checkBoxShowRotationCenter.Checked;
            PreferenceKeg.Annotation3DBackfaceLighting = checkBoxEnableBacksideLighting.Checked;

            // Index 0, a missing selection and any other index are all saved as
            // MARKUP_INDICATOR_SIZE_SMALL.
            switch (comboBoxMarkupIndicatorSize.SelectedIndex)
            {
                case 0:
                default:
                    PreferenceKeg.Annotation3DMarkupIndicatorSize = MARKUP_INDICATOR_SIZE_SMALL;
                    break;
                case 1:
                    PreferenceKeg.Annotation3DMarkupIndicatorSize = MARKUP_INDICATOR_SIZE_MEDIUM;
                    break;
                case 2:
                    PreferenceKeg.Annotation3DMarkupIndicatorSize = MARKUP_INDICATOR_SIZE_LARGE;
                    break;
            }

            switch (comboBoxDefaultInteraction.SelectedIndex)
            {
                case 0:
                default:
                    PreferenceKeg.Annotation3DDefaultInteraction = 0;
                    break;
                case 1:
                    PreferenceKeg.Annotation3DDefaultInteraction = 1;
                    break;
            }

			// Case order inside a C# switch has no effect, so index 4 still saves -1 even though
			// it comes after default. Index 3 and a missing selection both save 60.
			switch (comboBoxMaximumFrameRate.SelectedIndex)
			{
				case 0:
					PreferenceKeg.Annotation3DAnimationFrameRate = 20;
					break;
				case 1:
					PreferenceKeg.Annotation3DAnimationFrameRate = 30;
					break;
				case 2:
					PreferenceKeg.Annotation3DAnimationFrameRate = 40;
					break;
				case 3:
				default:
					PreferenceKeg.Annotation3DAnimationFrameRate = 60;
					break;
				case 4:
					PreferenceKeg.Annotation3DAnimationFrameRate = -1;
					break;
			}

			PreferenceKeg.Annotation3DAnimationRotateTime = (float)numericUpDownRotateTime.Value;
			PreferenceKeg.Annotation3DAnimationRotateLoop = checkBoxRotateLoop.Checked;
			PreferenceKeg.Annotation3DAnimationRotateReverse = checkBoxRotateReverse.Checked;

			PreferenceKeg.Annotation3DAnimationCycleViewsTime = (float)numericUpDownCycleViewsTime.Value;
			PreferenceKeg.Annotation3DAnimationCycleViewsLoop = checkBoxCycleViewsLoop.Checked;
			PreferenceKeg.Annotation3DAnimationCycleViewsReverse = checkBoxCycleViewsReverse.Checked;
		}


		#region Events
		/// <summary>
		/// Wired to the master checkbox's CheckedChanged event and also called from LoadSettings.
		/// Disabling groupBoxAnimation also disables every control inside it. The markup size,
		/// default interaction and backside lighting controls are not changed here.
		/// </summary>
		private void checkBoxEnable3DAnnotationRendering_CheckedChanged(object sender, EventArgs e)
		{
			bool enabled = checkBoxEnable3DAnnotationRendering.Checked;
			comboBoxRenderingEngine.Enabled = enabled;
            checkBoxShow3DHoverToolbar.Enabled = enabled;
			checkBoxDoubeSidedRendering.Enabled = enabled;
            // Transition time is enabled only with rendering on and view transitions checked.
            numericUpDownTransitionTime.Enabled = enabled && checkBoxEnableViewTransitions.Checked;
			checkBoxEnableViewTransitions.Enabled = enabled;
			checkBoxShow3DOrientationAxis.Enabled = enabled;
            checkBoxShowRotationCenter.Enabled = enabled;
            groupBoxAnimation.Enabled = enabled;
		}

		private void checkBoxEnable3DRendering_CheckedChanged(object sender, EventArgs e)
		{
		}

		private void checkBoxEnableViewTransitions_CheckedChanged(object sender, EventArgs e)
		{
            // This looks only at the transitions checkbox. When LoadSettings sets that box while
            // rendering is off, this can enable the spinner for a moment, and the later call to
            // the master handler then disables it again.
            numericUpDownTransitionTime.Enabled = checkBoxEnableViewTransitions.Checked;
		}
		#endregion
 
        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>

        protected override void Dispose( bool disposing )
		{
			// Managed components are released only on explicit disposal, when disposing is true.
			// The finalizer path skips them and only calls the base.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanel3D));
            this.groupBox3DRenderingOptions = new System.Windows.Forms.GroupBox();
            this.labelMarkupIndicatorSize = new System.Windows.Forms.Label();
            this.comboBoxMarkupIndicatorSize = new System.Windows.Forms.ComboBox();
            this.comboBoxDefaultInteraction = new System.Windows.Forms.ComboBox();
            this.checkBoxEnableBacksideLighting = new System.Windows.Forms.CheckBox();
            this.checkBoxShow3DHoverToolbar = new System.Windows.Forms.CheckBox();
            this.checkBoxShowRotationCenter = new System.Windows.Forms.CheckBox();
            this.checkBoxShow3DOrientationAxis = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableViewTransitions = new System.Windows.Forms.CheckBox();
            this.checkBoxDoubeSidedRendering = new System.Windows.Forms.CheckBox();
            this.comboBoxRenderingEngine = new System.Windows.Forms.ComboBox();
            this.labelRenderingEngine = new System.Windows.Forms.Label();
            this.checkBoxEnable3DAnnotationRendering = new System.Windows.Forms.CheckBox();
            this.labelTransitionTime = new System.Windows.Forms.Label();
            this.numericUpDownTransitionTime = new System.Windows.Forms.NumericUpDown();
            this.labelDefaultInteraction = new System.Windows.Forms.Label();
            this.labelRotateSpeed = new System.Windows.Forms.Label();
            this.labelCycleViewsDelayTime = new System.Windows.Forms.Label();
            this.numericUpDownRotateTime = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownCycleViewsTime = new System.Windows.Forms.NumericUpDown();
            this.groupBoxAnimation = new System.Windows.Forms.GroupBox();
            this.checkBoxCycleViewsReverse = new System.Windows.Forms.CheckBox();
            this.checkBoxCycleViewsLoop = new System.Windows.Forms.CheckBox();
            this.checkBoxRotateReverse = new System.Windows.Forms.CheckBox();
            this.checkBoxRotateLoop = new System.Windows.Forms.CheckBox();
            this.comboBoxMaximumFrameRate = new System.Windows.Forms.ComboBox();
            this.labelMaximumFrameRate = new System.Windows.Forms.Label();
            this.groupBox3DRenderingOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTransitionTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotateTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCycleViewsTime)).BeginInit();
            this.groupBoxAnimation.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox3DRenderingOptions
            // 
            this.groupBox3DRenderingOptions.Controls.Add(this.labelMarkupIndicatorSize);
            this.groupBox3DRenderingOptions.Controls.Add(this.comboBoxMarkupIndicatorSize);
            this.groupBox3DRenderingOptions.Controls.Add(this.comboBoxDefaultInteraction);
            this.groupBox3DRenderingOptions.Controls.Add(this.checkBoxEnableBacksideLighting);
            this.groupBox3DRenderingOptions.Controls.Add(this.checkBoxShow3DHoverToolbar);
            this.groupBox3DRenderingOptions.Controls.Add(this.checkBoxShowRotationCenter);
            this.groupBox3DRenderingOptions.Controls.Add(this.checkBoxShow3DOrientationAxis);
            this.groupBox3DRenderingOptions.Controls.Add(this.checkBoxEnableViewTransitions);
            this.groupBox3DRenderingOptions.Controls.Add(this.checkBoxDoubeSidedRendering);
            this.groupBox3DRenderingOptions.Controls.Add(this.comboBoxRenderingEngine);
            this.groupBox3DRenderingOptions.Controls.Add(this.labelRenderingEngine);
            this.groupBox3DRenderingOptions.Controls.Add(this.checkBoxEnable3DAnnotationRendering);
            this.groupBox3DRenderingOptions.Controls.Add(this.labelTransitionTime);
            this.groupBox3DRenderingOptions.Controls.Add(this.numericUpDownTransitionTime);
            this.groupBox3DRenderingOptions.Controls.Add(this.labelDefaultInteraction);
            resources.ApplyResources(this.groupBox3DRenderingOptions, "groupBox3DRenderingOptions");
            this.groupBox3DRenderingOptions.Name = "groupBox3DRenderingOptions";
            this.groupBox3DRenderingOptions.TabStop = false;
            // 
            // labelMarkupIndicatorSize
            // 
            resources.ApplyResources(this.labelMarkupIndicatorSize, "labelMarkupIndicatorSize");
            this.labelMarkupIndicatorSize.Name = "labelMarkupIndicatorSize";
            // 
            // comboBoxMarkupIndicatorSize
            // 
            this.comboBoxMarkupIndicatorSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMarkupIndicatorSize.FormattingEnabled = true;
            this.comboBoxMarkupIndicatorSize.Items.AddRange(new object[] {
            resources.GetString("comboBoxMarkupIndicatorSize.Items"),
            resources.GetString("comboBoxMarkupIndicatorSize.Items1"),
            resources.GetString("comboBoxMarkupIndicatorSize.Items2")});
            resources.ApplyResources(this.comboBoxMarkupIndicatorSize, "comboBoxMarkupIndicatorSize");
            this.comboBoxMarkupIndicatorSize.Name = "comboBoxMarkupIndicatorSize";
            // 
            // comboBoxDefaultInteraction
            // 
            this.comboBoxDefaultInteraction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultInteraction.FormattingEnabled = true;
            this.comboBoxDefaultInteraction.Items.AddRange(new object[] {
            resources.GetString("comboBoxDefaultInteraction.Items"),
            resources.GetString("comboBoxDefaultInteraction.Items1")});
            resources.ApplyResources(this.comboBoxDefaultInteraction, "comboBoxDefaultInteraction");
            this.comboBoxDefaultInteraction.Name = "comboBoxDefaultInteraction";
            // 
            // checkBoxEnableBacksideLighting
            // 
            resources.ApplyResources(this.checkBoxEnableBacksideLighting, "checkBoxEnableBacksideLighting");
            this.checkBoxEnableBacksideLighting.Name = "checkBoxEnableBacksideLighting";
            this.checkBoxEnableBacksideLighting.UseVisualStyleBackColor = true;
            // 
            // checkBoxShow3DHoverToolbar
            // 
            resources.ApplyResources(this.checkBoxShow3DHoverToolbar, "checkBoxShow3DHoverToolbar");
            this.checkBoxShow3DHoverToolbar.Name = "checkBoxShow3DHoverToolbar";
            this.checkBoxShow3DHoverToolbar.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowRotationCenter
            // 
            resources.ApplyResources(this.checkBoxShowRotationCenter, "checkBoxShowRotationCenter");
            this.checkBoxShowRotationCenter.Name = "checkBoxShowRotationCenter";
            this.checkBoxShowRotationCenter.UseVisualStyleBackColor = true;
            // 
            // checkBoxShow3DOrientationAxis
            // 
            resources.ApplyResources(this.checkBoxShow3DOrientationAxis, "checkBoxShow3DOrientationAxis");
            this.checkBoxShow3DOrientationAxis.Name = "checkBoxShow3DOrientationAxis";
            this.checkBoxShow3DOrientationAxis.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableViewTransitions
            // 
            resources.ApplyResources(this.checkBoxEnableViewTransitions, "checkBoxEnableViewTransitions");
            this.checkBoxEnableViewTransitions.Name = "checkBoxEnableViewTransitions";
            this.checkBoxEnableViewTransitions.UseVisualStyleBackColor = true;
            this.checkBoxEnableViewTransitions.CheckedChanged += new System.EventHandler(this.checkBoxEnableViewTransitions_CheckedChanged);
            // 
            // checkBoxDoubeSidedRendering
            // 
            resources.ApplyResources(this.checkBoxDoubeSidedRendering, "checkBoxDoubeSidedRendering");
            this.checkBoxDoubeSidedRendering.Name = "checkBoxDoubeSidedRendering";
            this.checkBoxDoubeSidedRendering.UseVisualStyleBackColor = true;
            // 
            // comboBoxRenderingEngine
            // 
            this.comboBoxRenderingEngine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRenderingEngine.FormattingEnabled = true;
            this.comboBoxRenderingEngine.Items.AddRange(new object[] {
            resources.GetString("comboBoxRenderingEngine.Items"),
            resources.GetString("comboBoxRenderingEngine.Items1")});
            resources.ApplyResources(this.comboBoxRenderingEngine, "comboBoxRenderingEngine");
            this.comboBoxRenderingEngine.Name = "comboBoxRenderingEngine";
            this.comboBoxRenderingEngine.SelectedIndexChanged += new System.EventHandler(this.checkBoxEnable3DRendering_CheckedChanged);
            // 
            // labelRenderingEngine
            // 
            resources.ApplyResources(this.labelRenderingEngine, "labelRenderingEngine");
            this.labelRenderingEngine.Name = "labelRenderingEngine";
            // 
            // checkBoxEnable3DAnnotationRendering
            // 
            resources.ApplyResources(this.checkBoxEnable3DAnnotationRendering, "checkBoxEnable3DAnnotationRendering");
            this.checkBoxEnable3DAnnotationRendering.Name = "checkBoxEnable3DAnnotationRendering";
            this.checkBoxEnable3DAnnotationRendering.UseVisualStyleBackColor = true;
            this.checkBoxEnable3DAnnotationRendering.CheckedChanged += new System.EventHandler(this.checkBoxEnable3DAnnotationRendering_CheckedChanged);
            // 
            // labelTransitionTime
            // 
            resources.ApplyResources(this.labelTransitionTime, "labelTransitionTime");
            this.labelTransitionTime.Name = "labelTransitionTime";
            // 
            // numericUpDownTransitionTime
            // 
            this.numericUpDownTransitionTime.DecimalPlaces = 1;
            this.numericUpDownTransitionTime.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.numericUpDownTransitionTime, "numericUpDownTransitionTime");
            this.numericUpDownTransitionTime.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownTransitionTime.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            65536});
            this.numericUpDownTransitionTime.Name = "numericUpDownTransitionTime";
            this.numericUpDownTransitionTime.Value = new decimal(new int[] {
            2,
            0,
            0,
            65536});
            // 
            // labelDefaultInteraction
            // 
            resources.ApplyResources(this.labelDefaultInteraction, "labelDefaultInteraction");
            this.labelDefaultInteraction.Name = "labelDefaultInteraction";
            // 
            // labelRotateSpeed
            // 
            resources.ApplyResources(this.labelRotateSpeed, "labelRotateSpeed");
            this.labelRotateSpeed.Name = "labelRotateSpeed";
            // 
            // labelCycleViewsDelayTime
            // 
            resources.ApplyResources(this.labelCycleViewsDelayTime, "labelCycleViewsDelayTime");
            this.labelCycleViewsDelayTime.Name = "labelCycleViewsDelayTime";
            // 
            // numericUpDownRotateTime
            // 
            this.numericUpDownRotateTime.DecimalPlaces = 1;
            resources.ApplyResources(this.numericUpDownRotateTime, "numericUpDownRotateTime");
            this.numericUpDownRotateTime.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numericUpDownRotateTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownRotateTime.Name = "numericUpDownRotateTime";
            this.numericUpDownRotateTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // numericUpDownCycleViewsTime
            // 
            this.numericUpDownCycleViewsTime.DecimalPlaces = 1;
            resources.ApplyResources(this.numericUpDownCycleViewsTime, "numericUpDownCycleViewsTime");
            this.numericUpDownCycleViewsTime.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownCycleViewsTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownCycleViewsTime.Name = "numericUpDownCycleViewsTime";
            this.numericUpDownCycleViewsTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // groupBoxAnimation
            // 
            this.groupBoxAnimation.Controls.Add(this.checkBoxCycleViewsReverse);
            this.groupBoxAnimation.Controls.Add(this.checkBoxCycleViewsLoop);
            this.groupBoxAnimation.Controls.Add(this.checkBoxRotateReverse);
            this.groupBoxAnimation.Controls.Add(this.checkBoxRotateLoop);
            this.groupBoxAnimation.Controls.Add(this.comboBoxMaximumFrameRate);
            this.groupBoxAnimation.Controls.Add(this.labelMaximumFrameRate);
            this.groupBoxAnimation.Controls.Add(this.labelRotateSpeed);
            this.groupBoxAnimation.Controls.Add(this.numericUpDownCycleViewsTime);
            this.groupBoxAnimation.Controls.Add(this.labelCycleViewsDelayTime);
            this.groupBoxAnimation.Controls.Add(this.numericUpDownRotateTime);
            resources.ApplyResources(this.groupBoxAnimation, "groupBoxAnimation");
            this.groupBoxAnimation.Name = "groupBoxAnimation";
            this.groupBoxAnimation.TabStop = false;
            // 
            // checkBoxCycleViewsReverse
            // 
            resources.ApplyResources(this.checkBoxCycleViewsReverse, "checkBoxCycleViewsReverse");
            this.checkBoxCycleViewsReverse.Name = "checkBoxCycleViewsReverse";
            this.checkBoxCycleViewsReverse.UseVisualStyleBackColor = true;
            // 
            // checkBoxCycleViewsLoop
            // 
            resources.ApplyResources(this.checkBoxCycleViewsLoop, "checkBoxCycleViewsLoop");
            this.checkBoxCycleViewsLoop.Name = "checkBoxCycleViewsLoop";
            this.checkBoxCycleViewsLoop.UseVisualStyleBackColor = true;
            // 
            // checkBoxRotateReverse
            // 
            resources.ApplyResources(this.checkBoxRotateReverse, "checkBoxRotateReverse");
            this.checkBoxRotateReverse.Name = "checkBoxRotateReverse";
            this.checkBoxRotateReverse.UseVisualStyleBackColor = true;
            // 
            // checkBoxRotateLoop
            // 
            resources.ApplyResources(this.checkBoxRotateLoop, "checkBoxRotateLoop");
            this.checkBoxRotateLoop.Name = "checkBoxRotateLoop";
            this.checkBoxRotateLoop.UseVisualStyleBackColor = true;
            // 
            // comboBoxMaximumFrameRate
            // 
            this.comboBoxMaximumFrameRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMaximumFrameRate.FormattingEnabled = true;
            this.comboBoxMaximumFrameRate.Items.AddRange(new object[] {
            resources.GetString("comboBoxMaximumFrameRate.Items"),
            resources.GetString("comboBoxMaximumFrameRate.Items1"),
            resources.GetString("comboBoxMaximumFrameRate.Items2"),
            resources.GetString("comboBoxMaximumFrameRate.Items3"),
            resources.GetString("comboBoxMaximumFrameRate.Items4")});
            resources.ApplyResources(this.comboBoxMaximumFrameRate, "comboBoxMaximumFrameRate");
            this.comboBoxMaximumFrameRate.Name = "comboBoxMaximumFrameRate";
            // 
            // labelMaximumFrameRate
            // 
            resources.ApplyResources(this.labelMaximumFrameRate, "labelMaximumFrameRate");
            this.labelMaximumFrameRate.Name = "labelMaximumFrameRate";
            // 
            // PreferencePanel3D
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxAnimation);
            this.Controls.Add(this.groupBox3DRenderingOptions);
            this.Name = "PreferencePanel3D";
            this.groupBox3DRenderingOptions.ResumeLayout(false);
            this.groupBox3DRenderingOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTransitionTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotateTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCycleViewsTime)).EndInit();
            this.groupBoxAnimation.ResumeLayout(false);
            this.groupBoxAnimation.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
