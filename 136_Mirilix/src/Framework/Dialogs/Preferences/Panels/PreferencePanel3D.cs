/*
 * Settings panel that shows the 3D rendering and animation preferences stored on APreferences.Keg.
 * LoadSettings copies each stored value into its control and SaveSettings writes it back, mapping
 * enum values to combo indexes and back again; unknown stored values fall back to a default index.
 * Ticking the master rendering checkbox enables or disables the dependent controls, and
 * LoadSettings calls that handler itself after loading so the enabled state matches the loaded
 * values. InitializeComponent creates every control and must run before either load or save.
 */
using System.Windows.Forms;
using System.ComponentModel;
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    /// <summary>
    /// Preference Panel for 3D Rendering
    /// </summary>
    public class PreferencePanel3D : APreferencePanel
    {
        #region Constants

        /// <summary>
        /// Mark-up indicator size value for 3D Preferences
        /// </summary>
        public const int MARKUP_INDICATOR_SIZE_SMALL = 5;
        /// <summary>
        /// Mark-up indicator size value for 3D Preferences
        /// </summary>
        public const int MARKUP_INDICATOR_SIZE_MEDIUM = 10;
        /// <summary>
        /// Mark-up indicator size value for 3D Preferences
        /// </summary>
        public const int MARKUP_INDICATOR_SIZE_LARGE = 20;
        #endregion

        #region Member variables

        private IContainer components;
        private GroupBox groupBox3DRenderingOptions;
        private CheckBox checkBoxEnable3DAnnotationRendering;
        private CheckBox checkBoxDoubeSidedRendering;
        private CheckBox checkBoxEnableViewTransitions;
        private CheckBox checkBoxShow3DHoverToolbar;
        private ComboBox comboBoxRenderingEngine;
        private Label labelRenderingEngine;
        private CheckBox checkBoxShow3DOrientationAxis;
        private NumericUpDown numericUpDownTransitionTime;
        private Label labelTransitionTime;
        private Label labelRotateSpeed;
        private Label labelCycleViewsDelayTime;
        private NumericUpDown numericUpDownRotateTime;
        private NumericUpDown numericUpDownCycleViewsTime;
        private GroupBox groupBoxAnimation;
        private Label labelDefaultInteraction;
        private CheckBox checkBoxShowRotationCenter;
        private CheckBox checkBoxRotateLoop;
        private ComboBox comboBoxMaximumFrameRate;
        private Label labelMaximumFrameRate;
        private CheckBox checkBoxEnableBacksideLighting;
        private CheckBox checkBoxRotateReverse;
        private CheckBox checkBoxCycleViewsReverse;
        private CheckBox checkBoxCycleViewsLoop;
        private ComboBox comboBoxDefaultInteraction;
        private Label labelMarkupIndicatorSize;
        private ComboBox comboBoxMarkupIndicatorSize;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the PreferencePanel3D class
        /// </summary>
        public PreferencePanel3D()
        {
            // Creates every control field, so LoadSettings and SaveSettings work only after this
            // has run.
            this.InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the category
        /// </summary>
        public override string Category => Resources.StrPreferencePanel3DRendering;

        /// <summary>
        /// Gets the key of the panel.
        /// </summary>
        public override string Key => "Rendering3D";
        #endregion

        #region Public functions

        /// <summary>
        /// Loads the settings from preferences
        /// </summary>
        public override void LoadSettings()
        {
            // Enabled
            this.checkBoxEnable3DAnnotationRendering.Checked = APreferences.Keg.Annotation3DRenderingEnabled;

            // Engine
            int renderingEngine = (int)APreferences.Keg.Annotation3DRenderingEngine;
            // Stored engine 0 or 1 selects the same index; any other value shows index 0.
            switch (renderingEngine)
            {
                case 0:
                    this.comboBoxRenderingEngine.SelectedIndex = 0;
                    break;
                case 1:
                    this.comboBoxRenderingEngine.SelectedIndex = 1;
                    break;
                default:
                    this.comboBoxRenderingEngine.SelectedIndex = 0;
                    break;
            }

            // Toolbar
            this.checkBoxShow3DHoverToolbar.Checked = APreferences.Keg.Annotation3DShowToolbar;

            // Double sided rendering
            this.checkBoxDoubeSidedRendering.Checked = APreferences.Keg.Annotation3DDoubleSidedRendering;

            // View Transition time
            this.checkBoxEnableViewTransitions.Checked = APreferences.Keg.Annotation3DViewtransitions;
            // The NumericUpDown Value setter throws if the stored time lies outside the Minimum
            // and Maximum set in InitializeComponent.
            this.numericUpDownTransitionTime.Value = (decimal)APreferences.Keg.Annotation3DViewTransitionTime;

            // Orientation axis
            this.checkBoxShow3DOrientationAxis.Checked = APreferences.Keg.Annotation3DShowOrientationAxis;

            // Show Rotation Center
            this.checkBoxShowRotationCenter.Checked = APreferences.Keg.Annotation3DShowRotationCenter;

            // Backside lighting
            this.checkBoxEnableBacksideLighting.Checked = APreferences.Keg.Annotation3DBackfaceLighting;

            // Markup Indicator size
            int markupSize = (int)APreferences.Keg.Annotation3DMarkupIndicatorSize;
            // Stored sizes 5, 10 and 20 map to indexes 0, 1 and 2; any other value shows the small
            // size.
            switch (markupSize)
            {
                case PreferencePanel3D.MARKUP_INDICATOR_SIZE_SMALL:
                    this.comboBoxMarkupIndicatorSize.SelectedIndex = 0;
                    break;
                case PreferencePanel3D.MARKUP_INDICATOR_SIZE_MEDIUM:
                    this.comboBoxMarkupIndicatorSize.SelectedIndex = 1;
                    break;
                case PreferencePanel3D.MARKUP_INDICATOR_SIZE_LARGE:
                    this.comboBoxMarkupIndicatorSize.SelectedIndex = 2;
                    break;
                default:
                    this.comboBoxMarkupIndicatorSize.SelectedIndex = 0;
                    break;
            }

            // Default Interaction Type
            int defaultInteraction = (int)APreferences.Keg.Annotation3DDefaultInteraction;
            // Only 0 and 1 are recognised; anything else selects index 0.
            switch (defaultInteraction)
            {
                case 0:
                    this.comboBoxDefaultInteraction.SelectedIndex = 0;
                    break;
                case 1:
                    this.comboBoxDefaultInteraction.SelectedIndex = 1;
                    break;
                default:
                    this.comboBoxDefaultInteraction.SelectedIndex = 0;
                    break;
            }

            // Update
            this.checkBoxEnable3DAnnotationRendering_CheckedChanged(null, null);
            this.comboBoxRenderingEngine_SelectedIndexChanged(null, null);

            // Animation Frame Rate
            int frameRate = (int)APreferences.Keg.Annotation3DAnimationFrameRate;
            // 20, 30, 40 and 60 map to indexes 0 to 3 and -1 to index 4; any other value shows
            // index 3 (60).
            switch (frameRate)
            {
                case 20:
                    this.comboBoxMaximumFrameRate.SelectedIndex = 0;
                    break;
                case 30:
                    this.comboBoxMaximumFrameRate.SelectedIndex = 1;
                    break;
                case 40:
                    this.comboBoxMaximumFrameRate.SelectedIndex = 2;
                    break;
                case 60:
                    this.comboBoxMaximumFrameRate.SelectedIndex = 3;
                    break;
                case -1:
                    this.comboBoxMaximumFrameRate.SelectedIndex = 4;
                    break;
                default:
                    this.comboBoxMaximumFrameRate.SelectedIndex = 3;
                    break;
            }

            // Rotation Animation
            this.numericUpDownRotateTime.Value = (decimal)APreferences.Keg.Annotation3DAnimationRotateTime;
            this.checkBoxRotateLoop.Checked = APreferences.Keg.Annotation3DAnimationRotateLoop;
            this.checkBoxRotateReverse.Checked = APreferences.Keg.Annotation3DAnimationRotateReverse;

            // Cycle Views animation
            this.numericUpDownCycleViewsTime.Value = (decimal)APreferences.Keg.Annotation3DAnimationCycleViewsTime;
            this.checkBoxCycleViewsLoop.Checked = APreferences.Keg.Annotation3DAnimationCycleViewsLoop;
            this.checkBoxCycleViewsReverse.Checked = APreferences.Keg.Annotation3DAnimationCycleViewsReverse;
        }

        /// <summary>
        /// Saves the setting to preferences
        /// </summary>
        public override void SaveSettings()
        {
            // Enabled
            APreferences.Keg.Annotation3DRenderingEnabled = this.checkBoxEnable3DAnnotationRendering.Checked;

            // Engine
            int renderingEngine = this.comboBoxRenderingEngine.SelectedIndex;
            // Indexes 0 and 1 are stored as is; any other index, including -1 when nothing is
            // selected, is stored as -1, which LoadSettings later shows as index 0.
            switch (renderingEngine)
            {
                case 0:
                    APreferences.Keg.Annotation3DRenderingEngine = 0;
                    break;
                case 1:
                    APreferences.Keg.Annotation3DRenderingEngine = (APreferences.RenderingEngine3D)1;
                    break;
                default:
                    APreferences.Keg.Annotation3DRenderingEngine = (APreferences.RenderingEngine3D)(-1);
                    break;
            }

            // Toolbar
            APreferences.Keg.Annotation3DShowToolbar = this.checkBoxShow3DHoverToolbar.Checked;

            // Double sided rendering
            APreferences.Keg.Annotation3DDoubleSidedRendering = this.checkBoxDoubeSidedRendering.Checked;

            // Backside lighting
            APreferences.Keg.Annotation3DBackfaceLighting = this.checkBoxEnableBacksideLighting.Checked;

            // Orientation axis
            APreferences.Keg.Annotation3DShowOrientationAxis = this.checkBoxShow3DOrientationAxis.Checked;

            // Show Rotation Center
            APreferences.Keg.Annotation3DShowRotationCenter = this.checkBoxShowRotationCenter.Checked;

            // View Transition time
            APreferences.Keg.Annotation3DViewtransitions = this.checkBoxEnableViewTransitions.Checked;
            APreferences.Keg.Annotation3DViewTransitionTime = (float)this.numericUpDownTransitionTime.Value;

            // Markup Indicator size
            int markupSize = this.comboBoxMarkupIndicatorSize.SelectedIndex;
            // The constants are cast into IndicatorSizeEnum, so for a round trip its values must
            // equal 5, 10 and 20, the cases LoadSettings switches on.
            switch (markupSize)
            {
                case 0:
                    APreferences.Keg.Annotation3DMarkupIndicatorSize = (APreferences.IndicatorSizeEnum)PreferencePanel3D.MARKUP_INDICATOR_SIZE_SMALL;
                    break;
                case 1:
                    APreferences.Keg.Annotation3DMarkupIndicatorSize = (APreferences.IndicatorSizeEnum)PreferencePanel3D.MARKUP_INDICATOR_SIZE_MEDIUM;
                    break;
                case 2:
                    APreferences.Keg.Annotation3DMarkupIndicatorSize = (APreferences.IndicatorSizeEnum)PreferencePanel3D.MARKUP_INDICATOR_SIZE_LARGE;
                    break;
                default:
                    APreferences.Keg.Annotation3DMarkupIndicatorSize = (APreferences.IndicatorSizeEnum)PreferencePanel3D.MARKUP_INDICATOR_SIZE_SMALL;
                    break;
            }

            // Default Interaction Type
            int defaultInteraction = this.comboBoxDefaultInteraction.SelectedIndex;
            // Anything but index 1 is stored as 0.
            switch (defaultInteraction)
            {
                case 0:
                    APreferences.Keg.Annotation3DDefaultInteraction = 0;
                    break;
                case 1:
                    APreferences.Keg.Annotation3DDefaultInteraction = (APreferences.ModelNavigationEnum)1;
                    break;
                default:
                    APreferences.Keg.Annotation3DDefaultInteraction = 0;
                    break;
            }

            // Animation Frame Rate
            switch (this.comboBoxMaximumFrameRate.SelectedIndex)
            {
                // Reverses the mapping in LoadSettings: index 4 stores -1, and an unexpected index
                // stores 60.
                case 0:
                    APreferences.Keg.Annotation3DAnimationFrameRate = (APreferences.FrameRateEnum)20;
                    break;
                case 1:
                    APreferences.Keg.Annotation3DAnimationFrameRate = (APreferences.FrameRateEnum)30;
                    break;
                case 2:
                    APreferences.Keg.Annotation3DAnimationFrameRate = (APreferences.FrameRateEnum)40;
                    break;
                case 3:
                    APreferences.Keg.Annotation3DAnimationFrameRate = (APreferences.FrameRateEnum)60;
                    break;
                case 4:
                    APreferences.Keg.Annotation3DAnimationFrameRate = (APreferences.FrameRateEnum)(-1);
                    break;
                default:
                    APreferences.Keg.Annotation3DAnimationFrameRate = (APreferences.FrameRateEnum)60;
                    break;
            }

            // Rotation Animation
            APreferences.Keg.Annotation3DAnimationRotateTime = (float)this.numericUpDownRotateTime.Value;
            APreferences.Keg.Annotation3DAnimationRotateLoop = this.checkBoxRotateLoop.Checked;
            APreferences.Keg.Annotation3DAnimationRotateReverse = this.checkBoxRotateReverse.Checked;

            // Cycle Views animation
            APreferences.Keg.Annotation3DAnimationCycleViewsTime = (float)this.numericUpDownCycleViewsTime.Value;
            APreferences.Keg.Annotation3DAnimationCycleViewsLoop = this.checkBoxCycleViewsLoop.Checked;
            APreferences.Keg.Annotation3DAnimationCycleViewsReverse = this.checkBoxCycleViewsReverse.Checked;
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Called both on user clicks and directly from LoadSettings. Backside lighting, markup
        /// indicator size and default interaction are not touched here and stay enabled whatever
        /// the master setting.
        /// </summary>
        private void checkBoxEnable3DAnnotationRendering_CheckedChanged(object sender, System.EventArgs e)
        {
            bool isChecked = this.checkBoxEnable3DAnnotationRendering.Checked;

            // Global Setting
            this.comboBoxRenderingEngine.Enabled = isChecked;
            this.checkBoxShow3DHoverToolbar.Enabled = isChecked;
            this.checkBoxDoubeSidedRendering.Enabled = isChecked;
            // Transition time is enabled only with rendering on and view transitions checked.
            this.numericUpDownTransitionTime.Enabled = isChecked && this.checkBoxEnableViewTransitions.Checked;
            // Disabling this checkbox while rendering is off stops the user from firing its own
            // handler, which would otherwise re-enable the time box alone.
            this.checkBoxEnableViewTransitions.Enabled = isChecked;
            this.checkBoxShow3DOrientationAxis.Enabled = isChecked;
            this.checkBoxShowRotationCenter.Enabled = isChecked;
            this.groupBoxAnimation.Enabled = isChecked;
        }

        private void comboBoxRenderingEngine_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Looks only at the view-transitions checkbox, so the master rendering checkbox's state is
        /// applied only by the other handler.
        /// </summary>
        private void checkBoxEnableViewTransitions_CheckedChanged(object sender, System.EventArgs e)
        {
            this.numericUpDownTransitionTime.Enabled = this.checkBoxEnableViewTransitions.Checked;
        }

        /// <summary>
        /// Release the managed resources used by this control.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases only the container's components on explicit disposal, then lets the base
            // class dispose the child controls.
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the control tree and reads texts and layout from the class resources. Layout is
        /// suspended and the numeric boxes are kept in BeginInit until all properties are set, so
        /// Minimum, Maximum and Value can be given in any order without being checked against each
        /// other early. Only three change handlers are wired here: master rendering, view
        /// transitions and rendering engine.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PreferencePanel3D));
            this.groupBox3DRenderingOptions = new GroupBox();
            this.labelMarkupIndicatorSize = new Label();
            this.comboBoxMarkupIndicatorSize = new ComboBox();
            this.comboBoxDefaultInteraction = new ComboBox();
            this.checkBoxEnableBacksideLighting = new CheckBox();
            this.checkBoxShow3DHoverToolbar = new CheckBox();
            this.checkBoxShowRotationCenter = new CheckBox();
            this.checkBoxShow3DOrientationAxis = new CheckBox();
            this.checkBoxEnableViewTransitions = new CheckBox();
            this.checkBoxDoubeSidedRendering = new CheckBox();
            this.comboBoxRenderingEngine = new ComboBox();
            this.labelRenderingEngine = new Label();
            this.checkBoxEnable3DAnnotationRendering = new CheckBox();
            this.labelTransitionTime = new Label();
            this.numericUpDownTransitionTime = new NumericUpDown();
            this.labelDefaultInteraction = new Label();
            this.labelRotateSpeed = new Label();
            this.labelCycleViewsDelayTime = new Label();
            this.numericUpDownRotateTime = new NumericUpDown();
            this.numericUpDownCycleViewsTime = new NumericUpDown();
            this.groupBoxAnimation = new GroupBox();
            this.checkBoxCycleViewsReverse = new CheckBox();
            this.checkBoxCycleViewsLoop = new CheckBox();
            this.checkBoxRotateReverse = new CheckBox();
            this.checkBoxRotateLoop = new CheckBox();
            this.comboBoxMaximumFrameRate = new ComboBox();
            this.labelMaximumFrameRate = new Label();
            this.groupBox3DRenderingOptions.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownTransitionTime).BeginInit();
            ((ISupportInitialize)this.numericUpDownRotateTime).BeginInit();
            ((ISupportInitialize)this.numericUpDownCycleViewsTime).BeginInit();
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
            this.comboBoxMarkupIndicatorSize.DropDownStyle = ComboBoxStyle.DropDownList;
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
            this.comboBoxDefaultInteraction.DropDownStyle = ComboBoxStyle.DropDownList;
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
            this.comboBoxRenderingEngine.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxRenderingEngine.FormattingEnabled = true;
            this.comboBoxRenderingEngine.Items.AddRange(new object[] {
                resources.GetString("comboBoxRenderingEngine.Items"),
                resources.GetString("comboBoxRenderingEngine.Items1")});
            resources.ApplyResources(this.comboBoxRenderingEngine, "comboBoxRenderingEngine");
            this.comboBoxRenderingEngine.Name = "comboBoxRenderingEngine";
            this.comboBoxRenderingEngine.SelectedIndexChanged += new System.EventHandler(this.comboBoxRenderingEngine_SelectedIndexChanged);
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
            this.numericUpDownTransitionTime.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.numericUpDownTransitionTime, "numericUpDownTransitionTime");
            this.numericUpDownTransitionTime.Maximum = new decimal(new int[] { 3, 0, 0, 0 });
            this.numericUpDownTransitionTime.Minimum = new decimal(new int[] { 2, 0, 0, 65536 });
            this.numericUpDownTransitionTime.Name = "numericUpDownTransitionTime";
            this.numericUpDownTransitionTime.Value = new decimal(new int[] { 2, 0, 0, 65536 });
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
            this.numericUpDownRotateTime.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
            this.numericUpDownRotateTime.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownRotateTime.Name = "numericUpDownRotateTime";
            this.numericUpDownRotateTime.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // numericUpDownCycleViewsTime
            // 
            this.numericUpDownCycleViewsTime.DecimalPlaces = 1;
            resources.ApplyResources(this.numericUpDownCycleViewsTime, "numericUpDownCycleViewsTime");
            this.numericUpDownCycleViewsTime.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.numericUpDownCycleViewsTime.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownCycleViewsTime.Name = "numericUpDownCycleViewsTime";
            this.numericUpDownCycleViewsTime.Value = new decimal(new int[] { 1, 0, 0, 0 });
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
            this.comboBoxMaximumFrameRate.DropDownStyle = ComboBoxStyle.DropDownList;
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
            ((ISupportInitialize)this.numericUpDownTransitionTime).EndInit();
            ((ISupportInitialize)this.numericUpDownRotateTime).EndInit();
            ((ISupportInitialize)this.numericUpDownCycleViewsTime).EndInit();
            this.groupBoxAnimation.ResumeLayout(false);
            this.groupBoxAnimation.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
