/*
 * Dialog that shows the camera settings of the current 3D view of a BB3DControl. After
 * construction, Init stores the control and its Annotation3D.CurrentView, then LoadCameraSettings
 * reads the projection, the eye position and orbit target from the inverted view matrix, and the
 * roll from its rotation parts. Each value goes to SetRange with bounds to set up a paired
 * NumericUpDown and TrackBar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using SlimDX;
using Mirilix.Framework.View;
using DradeZa.PDFGraphics3D;
using Mirilix.Util._3D;

namespace Mirilix.Framework.Dialogs
{
    public class Dialog3DCameraProperties : Dialog
    {
        private Mirilix.Framework.View.BB3DControl m_oBB3DControl;
        /// <summary>
        /// Set by Init. LoadCameraSettings reads it, so Init must come before any loading.
        /// </summary>
        private DradeZa.PDFGraphics3D.View3D m_oView;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxAdvancedCameraproperties;
        private System.Windows.Forms.NumericUpDown numericUpDownRoll;
        private System.Windows.Forms.NumericUpDown numericUpDownFieldOfView;
        private System.Windows.Forms.TrackBar trackBarRoll;
        private System.Windows.Forms.Label labelRoll;
        private System.Windows.Forms.TrackBar trackBarFieldOfView;
        private System.Windows.Forms.Label labelFieldOfView;
        private System.Windows.Forms.Label labelTarget;
        private System.Windows.Forms.NumericUpDown numericUpDownTargetZ;
        private System.Windows.Forms.NumericUpDown numericUpDownTargetY;
        private System.Windows.Forms.NumericUpDown numericUpDownTargetX;
        private System.Windows.Forms.TrackBar trackBarTargetZ;
        private System.Windows.Forms.Label labelTargetZ;
        private System.Windows.Forms.TrackBar trackBarTargetY;
        private System.Windows.Forms.Label labelTargetY;
        private System.Windows.Forms.TrackBar trackBarTargetX;
        private System.Windows.Forms.Label labelTargetX;
        private System.Windows.Forms.ComboBox comboBoxPositionType;
        private System.Windows.Forms.Label labelPositionType;
        private System.Windows.Forms.NumericUpDown numericUpDownPositionZ;
        private System.Windows.Forms.NumericUpDown numericUpDownPositionY;
        private System.Windows.Forms.NumericUpDown numericUpDownPositionX;
        private System.Windows.Forms.TrackBar trackBarPositionZ;
        private System.Windows.Forms.Label labelPositionZ;
        private System.Windows.Forms.TrackBar trackBarPositionY;
        private System.Windows.Forms.Label labelPositionY;
        private System.Windows.Forms.TrackBar trackBarPositionX;
        private System.Windows.Forms.Label labelPositionX;
        private System.Windows.Forms.Label labelProjection;
        private System.Windows.Forms.ComboBox comboBoxProjection;

        public Dialog3DCameraProperties()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Must be called before the dialog is shown, and it returns true on every path.
        /// </summary>
        public bool Init(Mirilix.Framework.View.BB3DControl pBB3DControl)
        {
            this.m_oBB3DControl = pBB3DControl;
            this.m_oView = pBB3DControl.Annotation3D.CurrentView;
            this.LoadCameraSettings();
            return (true);
        }

        private void LoadCameraSettings()
        {
            // Index 0 means perspective and any other projection selects index 1, so the combo box
            // must hold at least two items, as InitializeComponent adds.
            if (this.m_oView.ProjectionType == ViewProjectionType.Perspective)
            {
                this.comboBoxProjection.SelectedIndex = 0;
            }
            else
            {
                this.comboBoxProjection.SelectedIndex = 1;
            }
            this.comboBoxPositionType.SelectedIndex = 0;
            // Matrix is a value type, so Invert changes this copy and not the view. The inverse
            // maps view space to world space.
            Matrix inverseView = this.m_oView.ActiveView;
            inverseView.Invert();
            Vector3 minBounds = default(Vector3);
            Vector3 maxBounds = default(Vector3);
            // The bounds come back already set against the inverse view. They serve as the slider
            // limits for both position and target.
            this.m_oBB3DControl.Parts.GetBoundingLimits(inverseView, out minBounds, out maxBounds);
            float pitch = 0f;
            float yaw = 0f;
            float roll = 0f;
            MatrixUtil.GetRotationParts(this.m_oView.ActiveView, out pitch, out yaw, out roll);
            // Converts radians to degrees, truncates to an integer and keeps the sign of the
            // remainder, which gives a value in (-360, 360).
            roll = ((int)(roll * 180f / 3.141592653589793)) % 360;
            float eyeToOrbitCenter = this.m_oView.ActiveView_CenterOfOrbitDistance;
            // The translation is applied first and then the inverse view, which places the point
            // at the orbit-center distance along the view's z axis. Transforming the origin yields
            // that point in world space.
            Matrix orbitTranslation = SlimDX.Matrix.Translation(0f, 0f, eyeToOrbitCenter);
            Matrix orbitCenterTransform = orbitTranslation * inverseView;
            Vector3 target = Vector3.TransformCoordinate(Vector3.Zero, orbitCenterTransform);
            // The view-space origin transformed to world space is the eye position.
            Vector3 position = Vector3.TransformCoordinate(Vector3.Zero, inverseView);
            // A scale of 10 lets each coordinate range extend ten bounds-widths on either side of
            // the current value.
            this.SetRange(this.numericUpDownPositionX, this.trackBarPositionX, position.X, minBounds.X, maxBounds.X, 10f);
            this.SetRange(this.numericUpDownPositionY, this.trackBarPositionY, position.Y, minBounds.Y, maxBounds.Y, 10f);
            this.SetRange(this.numericUpDownPositionZ, this.trackBarPositionZ, position.Z, minBounds.Z, maxBounds.Z, 10f);
            this.SetRange(this.numericUpDownTargetX, this.trackBarTargetX, target.X, minBounds.X, maxBounds.X, 10f);
            this.SetRange(this.numericUpDownTargetY, this.trackBarTargetY, target.Y, minBounds.Y, maxBounds.Y, 10f);
            this.SetRange(this.numericUpDownTargetZ, this.trackBarTargetZ, target.Z, minBounds.Z, maxBounds.Z, 10f);
            // Field of view uses the bounds 1 to 90 degrees with scale 1.
            this.SetRange(this.numericUpDownFieldOfView, this.trackBarFieldOfView, this.m_oView.FieldOfViewDegrees, 1f, 90f, 1f);
            // Folds roll into [-180, 180]. For example, 4.0 rad gives 229.18, which is truncated
            // to 229 and becomes -131.
            if ((double)roll < -180)
            {
                roll = roll + 360f;
            }
            else if ((double)roll > 180)
            {
                roll = roll - 360f;
            }
            this.SetRange(this.numericUpDownRoll, this.trackBarRoll, roll, -180f, 180f, 1f);
        }

        /// <summary>
        /// Widens pMin or pMax to include pValue, then sets both controls to pValue plus or minus
        /// span times pScale. The TrackBar works in tenths. For example, value 3, bounds 0 to 4 and
        /// scale 10 give span 4, a numeric range of -37 to 43 and a track range of -370 to 430.
        /// </summary>
        private void SetRange(System.Windows.Forms.NumericUpDown pNumeric, System.Windows.Forms.TrackBar pTrackBar, float pValue, float pMin, float pMax, float pScale)
        {
            if ((double)pValue < (double)pMin)
            {
                pMin = pValue;
            }
            if ((double)pValue > (double)pMax)
            {
                pMax = pValue;
            }
            float span = pMax - pMin;
            // The range is centered on the value, not on the bounds, and Floor and Ceiling make
            // its ends whole numbers.
            pNumeric.Minimum = new decimal(Math.Floor((double)(pValue - (span * pScale))));
            pNumeric.Maximum = new decimal(Math.Ceiling((double)(pValue + (span * pScale))));
            pNumeric.Value = new decimal(pValue);
            // Multiplying by 10 after Floor keeps the track limits in tenths, the same unit as the
            // value set below.
            pTrackBar.Minimum = (int)(Math.Floor((double)(pValue - (span * pScale))) * 10d);
            pTrackBar.Maximum = (int)(Math.Ceiling((double)(pValue + (span * pScale))) * 10d);
            // The multiply runs before the cast to int, so the first decimal is kept; 2.7 gives 27.
            pTrackBar.Value = (int)(pValue * 10);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Also applies resources to buttonOK and buttonCancel from the base dialog and brings them
        /// to the front. The fixed TrackBar limits set here are replaced by SetRange when the
        /// settings load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Dialog3DCameraProperties));
            this.groupBoxAdvancedCameraproperties = new System.Windows.Forms.GroupBox();
            this.labelProjection = new System.Windows.Forms.Label();
            this.comboBoxProjection = new System.Windows.Forms.ComboBox();
            this.numericUpDownRoll = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownFieldOfView = new System.Windows.Forms.NumericUpDown();
            this.trackBarRoll = new System.Windows.Forms.TrackBar();
            this.labelRoll = new System.Windows.Forms.Label();
            this.trackBarFieldOfView = new System.Windows.Forms.TrackBar();
            this.labelFieldOfView = new System.Windows.Forms.Label();
            this.labelTarget = new System.Windows.Forms.Label();
            this.numericUpDownTargetZ = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownTargetY = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownTargetX = new System.Windows.Forms.NumericUpDown();
            this.trackBarTargetZ = new System.Windows.Forms.TrackBar();
            this.labelTargetZ = new System.Windows.Forms.Label();
            this.trackBarTargetY = new System.Windows.Forms.TrackBar();
            this.labelTargetY = new System.Windows.Forms.Label();
            this.trackBarTargetX = new System.Windows.Forms.TrackBar();
            this.labelTargetX = new System.Windows.Forms.Label();
            this.comboBoxPositionType = new System.Windows.Forms.ComboBox();
            this.labelPositionType = new System.Windows.Forms.Label();
            this.numericUpDownPositionZ = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPositionY = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPositionX = new System.Windows.Forms.NumericUpDown();
            this.trackBarPositionZ = new System.Windows.Forms.TrackBar();
            this.labelPositionZ = new System.Windows.Forms.Label();
            this.trackBarPositionY = new System.Windows.Forms.TrackBar();
            this.labelPositionY = new System.Windows.Forms.Label();
            this.trackBarPositionX = new System.Windows.Forms.TrackBar();
            this.labelPositionX = new System.Windows.Forms.Label();
            this.groupBoxAdvancedCameraproperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRoll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFieldOfView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRoll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarFieldOfView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTargetZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTargetY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTargetX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPositionZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPositionY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPositionX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPositionZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPositionY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPositionX)).BeginInit();
            base.SuspendLayout();
            componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
            componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
            componentResourceManager.ApplyResources(this.groupBoxAdvancedCameraproperties, "groupBoxAdvancedCameraproperties");
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.labelProjection);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.comboBoxProjection);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.numericUpDownRoll);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.numericUpDownFieldOfView);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.trackBarRoll);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.labelRoll);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.trackBarFieldOfView);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.labelFieldOfView);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.labelTarget);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.numericUpDownTargetZ);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.numericUpDownTargetY);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.numericUpDownTargetX);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.trackBarTargetZ);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.labelTargetZ);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.trackBarTargetY);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.labelTargetY);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.trackBarTargetX);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.labelTargetX);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.comboBoxPositionType);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.labelPositionType);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.numericUpDownPositionZ);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.numericUpDownPositionY);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.numericUpDownPositionX);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.trackBarPositionZ);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.labelPositionZ);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.trackBarPositionY);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.labelPositionY);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.trackBarPositionX);
            this.groupBoxAdvancedCameraproperties.Controls.Add(this.labelPositionX);
            this.groupBoxAdvancedCameraproperties.Name = "groupBoxAdvancedCameraproperties";
            this.groupBoxAdvancedCameraproperties.TabStop = false;
            componentResourceManager.ApplyResources(this.labelProjection, "labelProjection");
            this.labelProjection.Name = "labelProjection";
            this.comboBoxProjection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProjection.FormattingEnabled = true;
            this.comboBoxProjection.Items.AddRange(new object[] { componentResourceManager.GetString("comboBoxProjection.Items"), componentResourceManager.GetString("comboBoxProjection.Items1") });
            componentResourceManager.ApplyResources(this.comboBoxProjection, "comboBoxProjection");
            this.comboBoxProjection.Name = "comboBoxProjection";
            componentResourceManager.ApplyResources(this.numericUpDownRoll, "numericUpDownRoll");
            this.numericUpDownRoll.Name = "numericUpDownRoll";
            componentResourceManager.ApplyResources(this.numericUpDownFieldOfView, "numericUpDownFieldOfView");
            this.numericUpDownFieldOfView.Name = "numericUpDownFieldOfView";
            componentResourceManager.ApplyResources(this.trackBarRoll, "trackBarRoll");
            this.trackBarRoll.Maximum = 180;
            this.trackBarRoll.Minimum = -180;
            this.trackBarRoll.Name = "trackBarRoll";
            this.trackBarRoll.TickStyle = System.Windows.Forms.TickStyle.None;
            componentResourceManager.ApplyResources(this.labelRoll, "labelRoll");
            this.labelRoll.Name = "labelRoll";
            componentResourceManager.ApplyResources(this.trackBarFieldOfView, "trackBarFieldOfView");
            this.trackBarFieldOfView.Maximum = 90;
            this.trackBarFieldOfView.Minimum = 1;
            this.trackBarFieldOfView.Name = "trackBarFieldOfView";
            this.trackBarFieldOfView.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarFieldOfView.Value = 1;
            componentResourceManager.ApplyResources(this.labelFieldOfView, "labelFeildOfView");
            this.labelFieldOfView.Name = "labelFeildOfView";
            componentResourceManager.ApplyResources(this.labelTarget, "labelTarget");
            this.labelTarget.Name = "labelTarget";
            this.numericUpDownTargetZ.DecimalPlaces = 2;
            componentResourceManager.ApplyResources(this.numericUpDownTargetZ, "numericUpDownTargetZ");
            this.numericUpDownTargetZ.Name = "numericUpDownTargetZ";
            this.numericUpDownTargetY.DecimalPlaces = 2;
            componentResourceManager.ApplyResources(this.numericUpDownTargetY, "numericUpDownTargetY");
            this.numericUpDownTargetY.Name = "numericUpDownTargetY";
            this.numericUpDownTargetX.DecimalPlaces = 2;
            componentResourceManager.ApplyResources(this.numericUpDownTargetX, "numericUpDownTargetX");
            this.numericUpDownTargetX.Name = "numericUpDownTargetX";
            componentResourceManager.ApplyResources(this.trackBarTargetZ, "trackBarTargetZ");
            this.trackBarTargetZ.Name = "trackBarTargetZ";
            this.trackBarTargetZ.TickStyle = System.Windows.Forms.TickStyle.None;
            componentResourceManager.ApplyResources(this.labelTargetZ, "labelTargetZ");
            this.labelTargetZ.Name = "labelTargetZ";
            componentResourceManager.ApplyResources(this.trackBarTargetY, "trackBarTargetY");
            this.trackBarTargetY.Name = "trackBarTargetY";
            this.trackBarTargetY.TickStyle = System.Windows.Forms.TickStyle.None;
            componentResourceManager.ApplyResources(this.labelTargetY, "labelTargetY");
            this.labelTargetY.Name = "labelTargetY";
            componentResourceManager.ApplyResources(this.trackBarTargetX, "trackBarTargetX");
            this.trackBarTargetX.Name = "trackBarTargetX";
            this.trackBarTargetX.TickStyle = System.Windows.Forms.TickStyle.None;
            componentResourceManager.ApplyResources(this.labelTargetX, "labelTargetX");
            this.labelTargetX.Name = "labelTargetX";
            this.comboBoxPositionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPositionType.FormattingEnabled = true;
            this.comboBoxPositionType.Items.AddRange(new object[] { componentResourceManager.GetString("comboBoxPositionType.Items"), componentResourceManager.GetString("comboBoxPositionType.Items1") });
            componentResourceManager.ApplyResources(this.comboBoxPositionType, "comboBoxPositionType");
            this.comboBoxPositionType.Name = "comboBoxPositionType";
            componentResourceManager.ApplyResources(this.labelPositionType, "label1");
            this.labelPositionType.Name = "label1";
            this.numericUpDownPositionZ.DecimalPlaces = 2;
            componentResourceManager.ApplyResources(this.numericUpDownPositionZ, "numericUpDownPositionZ");
            this.numericUpDownPositionZ.Name = "numericUpDownPositionZ";
            this.numericUpDownPositionY.DecimalPlaces = 2;
            componentResourceManager.ApplyResources(this.numericUpDownPositionY, "numericUpDownPositionY");
            this.numericUpDownPositionY.Name = "numericUpDownPositionY";
            this.numericUpDownPositionX.DecimalPlaces = 2;
            componentResourceManager.ApplyResources(this.numericUpDownPositionX, "numericUpDownPositionX");
            this.numericUpDownPositionX.Name = "numericUpDownPositionX";
            componentResourceManager.ApplyResources(this.trackBarPositionZ, "trackBarPositionZ");
            this.trackBarPositionZ.Name = "trackBarPositionZ";
            this.trackBarPositionZ.TickStyle = System.Windows.Forms.TickStyle.None;
            componentResourceManager.ApplyResources(this.labelPositionZ, "labelPositionZ");
            this.labelPositionZ.Name = "labelPositionZ";
            componentResourceManager.ApplyResources(this.trackBarPositionY, "trackBarPositionY");
            this.trackBarPositionY.Name = "trackBarPositionY";
            this.trackBarPositionY.TickStyle = System.Windows.Forms.TickStyle.None;
            componentResourceManager.ApplyResources(this.labelPositionY, "labelPositionY");
            this.labelPositionY.Name = "labelPositionY";
            componentResourceManager.ApplyResources(this.trackBarPositionX, "trackBarPositionX");
            this.trackBarPositionX.Name = "trackBarPositionX";
            this.trackBarPositionX.TickStyle = System.Windows.Forms.TickStyle.None;
            componentResourceManager.ApplyResources(this.labelPositionX, "labelPositionX");
            this.labelPositionX.Name = "labelPositionX";
            componentResourceManager.ApplyResources(this, "$this");
            base.Controls.Add(this.groupBoxAdvancedCameraproperties);
            this.Name = "Dialog3DCameraProperties";
            base.Controls.SetChildIndex(this.groupBoxAdvancedCameraproperties, 0);
            base.Controls.SetChildIndex(this.buttonOK, 0);
            base.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxAdvancedCameraproperties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRoll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFieldOfView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRoll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarFieldOfView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTargetZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTargetY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTargetX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPositionZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPositionY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPositionX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPositionZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPositionY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPositionX)).EndInit();
            base.ResumeLayout(false);
        }
    }
}
