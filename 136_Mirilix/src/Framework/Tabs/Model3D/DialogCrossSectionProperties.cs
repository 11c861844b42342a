/*
 * Shows and edits the appearance and behavior settings of a list of section planes in a 3D scene.
 * Init stores the scene, the caller's plane list and the scene's current cross-section type, then
 * fills the controls from the first plane. Each control handler writes the new value to every
 * plane in the list. Most handlers then ask the scene's cross-section manager to rebuild; all of
 * them invalidate the scene and reload the controls. While the controls are being filled,
 * m_bIgnoreEvents is raised so that setting them from code does not run the handlers and write
 * values back to the planes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using DradeZa;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;
using Mirilix.Utilities.GUI.DropDown;

namespace Mirilix.Framework.Tabs.Model3D
{
    /// <summary>
    /// The dialog for adjusting cross section properties.
    /// </summary>
    public class DialogCrossSectionProperties : Dialog
    {
        /// <summary>
        /// This and the plane list stay null until Init runs. Every handler returns early on a null
        /// list, so no handler touches the scene before Init.
        /// </summary>
        private Scene3D m_oScene;
        /// <summary>
        /// This is the caller's list, not a copy. The form shows only the first plane's values, but
        /// each change is written to every plane in the list.
        /// </summary>
        private List<SectionPlane> m_oSectionPlanes;
        /// <summary>
        /// This is true only inside UpdateFormFromInternals. Each handler returns at once while it
        /// is set, so the Value and Checked assignments made there do not loop back into writing
        /// the planes.
        /// </summary>
        private bool m_bIgnoreEvents;
        /// <summary>
        /// The type is captured once in Init. Only the SectionPlane type lets the
        /// show-clipped-as-transparent checkbox be used.
        /// </summary>
        private CrossSectionManager.CrossSectionType m_eCrossSectionType;

        #region Construction ================================================================
        /// <summary>
        /// The dialog to adjust cross section properties
        /// </summary>
        public DialogCrossSectionProperties()
        {
            InitializeComponent();
            // ColorDropDown invokes the given callback with the picked color. The color buttons
            // therefore reach the planes through OnButtonPlaneColor and OnButtonIntersectionColor
            // rather than through designer-wired events.
            ColorDropDown.AttachButton(m_buttonPlaneColor, true, true, false, OnButtonPlaneColor);
            ColorDropDown.AttachButton(m_buttonIntersectionColor, true, true, false, OnButtonIntersectionColor);
            m_bIgnoreEvents = false;
        }
        #endregion

        #region Methods =====================================================================

        #region Public ----------------------------------------------------------------------

        /// <summary>
        /// Initializes the specified scene.
        /// </summary>
        /// <param name="pScene">The scene.</param>
        /// <param name="pSectionPlaneList">The section plane list.</param>
        /// <returns></returns>
        public bool Init(Scene3D pScene, List<SectionPlane> pSectionPlaneList)
        {
            m_oScene = pScene;
            // A later change of the manager's type is not picked up by an open dialog.
            m_eCrossSectionType = m_oScene.RenderState.CrossSectionManager.CurrentType;
            m_oSectionPlanes = pSectionPlaneList;
            // Init returns true whether or not the form could be filled; an empty list simply
            // leaves the designer defaults in the controls.
            UpdateFormFromInternals();
            return true;
        }
        #endregion

        #region Private ---------------------------------------------------------------------

        /// <summary>
        /// Updates the form from internals.
        /// </summary>
        private void UpdateFormFromInternals()
        {
            try
            {
                // These early returns sit inside the try, so the finally block still runs and
                // leaves the flag false.
                if (m_oSectionPlanes == null || m_oSectionPlanes.Count <= 0)
                    return;
                SectionPlane pSectionPlane = m_oSectionPlanes[0];
                if (pSectionPlane == null)
                    return;
                // The flag is raised before the first control assignment because each assignment
                // can fire a ValueChanged or CheckedChanged handler.
                m_bIgnoreEvents = true;
                m_buttonPlaneColor.BackColor = pSectionPlane.GetPlaneColor().ToGDIColor();
                m_buttonIntersectionColor.BackColor = pSectionPlane.GetIntersectionColor().ToGDIColor();
                // NumericUpDown.Value throws if the plane's percentage lies outside the control's
                // Minimum and Maximum. The catch then reports it, and the checkboxes below are not
                // refreshed.
                m_numericUpDownOpacity.Value = (decimal)pSectionPlane.GetOpacityPercent();
                m_checkBoxIgnoreSelectedParts.Checked = pSectionPlane.GetIgnoreSelectedParts();
                // For any other type the checkbox is disabled and its Checked state is left as it
                // was. Nothing here enables it again.
                if (m_eCrossSectionType == CrossSectionManager.CrossSectionType.SectionPlane)
                    m_checkBoxShowClippedAsTransparent.Checked = pSectionPlane.GetShowClippedAsTransparent();
                else
                    m_checkBoxShowClippedAsTransparent.Enabled = false;
                m_checkBoxAddSectionCaps.Checked = pSectionPlane.GetAddSectionCaps();
            }
            catch (Exception ex)
            {
                // The error is reported instead of rethrown, so a failing getter leaves the dialog
                // open with partly filled controls.
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                // The flag is reset on every path, including exceptions, so later user edits are
                // handled.
                m_bIgnoreEvents = false;
            }
        }

        #endregion

        #region Handle Events ---------------------------------------------------------------

        /// <summary>
        /// Called when [button plane color].
        /// </summary>
        /// <param name="pColor">Color of the p.</param>
        public void OnButtonPlaneColor(Color pColor)
        {
            if (m_bIgnoreEvents || m_oSectionPlanes == null || m_oSectionPlanes.Count <= 0)
                return;
            // The color is converted once per plane, and all planes get the same value.
            foreach (SectionPlane oSectionPlane in m_oSectionPlanes)
                oSectionPlane.SetPlaneColor(pColor.ToBBColor());
            // The manager is rebuilt only after every plane holds the new color, so one rebuild
            // covers the whole list. InvalidateAll then makes the scene repaint.
            m_oScene.RenderState.CrossSectionManager.Rebuild(m_oScene.RenderState.CurrentRenderer, m_oScene.PartGroup, false);
            m_oScene.InvalidateAll();
            // Reloading shows the value as stored on the first plane, with the flag suppressing
            // the resulting events.
            UpdateFormFromInternals();
        }

        /// <summary>
        /// Called when [button intersection color].
        /// </summary>
        /// <param name="pColor">Color of the p.</param>
        public void OnButtonIntersectionColor(Color pColor)
        {
            if (m_bIgnoreEvents || m_oSectionPlanes == null || m_oSectionPlanes.Count <= 0)
                return;
            foreach (SectionPlane oSectionPlane in m_oSectionPlanes)
            {
                oSectionPlane.SetIntersectionColor(pColor.ToBBColor());
                // Only this handler also rebuilds each plane itself before the manager rebuild.
                // This follows the per-plane rebuild after each intersection color change.
                oSectionPlane.Rebuild(m_oScene.PartGroup, false);
            }
            m_oScene.RenderState.CrossSectionManager.Rebuild(m_oScene.RenderState.CurrentRenderer, m_oScene.PartGroup, false);
            m_oScene.InvalidateAll();
            UpdateFormFromInternals();
        }

        /// <summary>
        /// Called when [numeric up down opacity value changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnNumericUpDownOpacityValueChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreEvents || m_oSectionPlanes == null || m_oSectionPlanes.Count <= 0)
                return;
            foreach (SectionPlane oSectionPlane in m_oSectionPlanes)
                oSectionPlane.SetOpacityPercent((float)m_numericUpDownOpacity.Value);
            m_oScene.RenderState.CrossSectionManager.Rebuild(m_oScene.RenderState.CurrentRenderer, m_oScene.PartGroup, false);
            m_oScene.InvalidateAll();
            UpdateFormFromInternals();
        }

        /// <summary>
        /// Called when [check box ignore selected parts checked changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnCheckBoxIgnorClippedPartsCheckedChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreEvents || m_oSectionPlanes == null || m_oSectionPlanes.Count <= 0)
                return;
            foreach (SectionPlane oSectionPlane in m_oSectionPlanes)
                oSectionPlane.SetIgnorSelectedParts(m_checkBoxIgnoreSelectedParts.Checked);
            // This setting only invalidates the scene; there is no cross-section manager rebuild
            // here, unlike the color, opacity and caps handlers.
            m_oScene.InvalidateAll();
            UpdateFormFromInternals();
        }

        /// <summary>
        /// Called when [check box show clipped as transparet checked changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnCheckedBoxShowClippedAsTransparentCheckedChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreEvents || m_oSectionPlanes == null || m_oSectionPlanes.Count <= 0)
                return;
            foreach (SectionPlane oSectionPlane in m_oSectionPlanes)
                oSectionPlane.SetShowClippedAsTransparent(m_checkBoxShowClippedAsTransparent.Checked);
            // As with ignore-selected-parts, the scene is repainted without a manager rebuild.
            m_oScene.InvalidateAll();
            UpdateFormFromInternals();
        }

        /// <summary>
        /// Called when [check box add section caps checked changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAddSectionCapsCheckedChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreEvents || m_oSectionPlanes == null || m_oSectionPlanes.Count <= 0)
                return;
            foreach (SectionPlane oSectionPlane in m_oSectionPlanes)
                oSectionPlane.SetAddSectionCaps(m_checkBoxAddSectionCaps.Checked);
            // Caps change the built geometry, so the manager is rebuilt before the scene is
            // invalidated.
            m_oScene.RenderState.CrossSectionManager.Rebuild(m_oScene.RenderState.CurrentRenderer, m_oScene.PartGroup, false);
            m_oScene.InvalidateAll();
            UpdateFormFromInternals();
        }

        #endregion

        #endregion

        #region Designer
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCrossSectionProperties));
            this.m_groupBoxAppearance = new System.Windows.Forms.GroupBox();
            this.m_labelPercent = new System.Windows.Forms.Label();
            this.m_numericUpDownOpacity = new System.Windows.Forms.NumericUpDown();
            this.m_labelOpacity = new System.Windows.Forms.Label();
            this.m_buttonIntersectionColor = new System.Windows.Forms.Button();
            this.m_buttonPlaneColor = new System.Windows.Forms.Button();
            this.m_labelIntersectionColor = new System.Windows.Forms.Label();
            this.m_labelPlaneColor = new System.Windows.Forms.Label();
            this.m_groupBoxBehavoir = new System.Windows.Forms.GroupBox();
            this.m_checkBoxAddSectionCaps = new System.Windows.Forms.CheckBox();
            this.m_checkBoxShowClippedAsTransparent = new System.Windows.Forms.CheckBox();
            this.m_checkBoxIgnoreSelectedParts = new System.Windows.Forms.CheckBox();
            this.m_groupBoxAppearance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownOpacity)).BeginInit();
            this.m_groupBoxBehavoir.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // m_groupBoxAppearance
            // 
            this.m_groupBoxAppearance.Controls.Add(this.m_labelPercent);
            this.m_groupBoxAppearance.Controls.Add(this.m_numericUpDownOpacity);
            this.m_groupBoxAppearance.Controls.Add(this.m_labelOpacity);
            this.m_groupBoxAppearance.Controls.Add(this.m_buttonIntersectionColor);
            this.m_groupBoxAppearance.Controls.Add(this.m_buttonPlaneColor);
            this.m_groupBoxAppearance.Controls.Add(this.m_labelIntersectionColor);
            this.m_groupBoxAppearance.Controls.Add(this.m_labelPlaneColor);
            resources.ApplyResources(this.m_groupBoxAppearance, "groupBoxAppearance");
            this.m_groupBoxAppearance.Name = "groupBoxAppearance";
            this.m_groupBoxAppearance.TabStop = false;
            // 
            // m_labelPercent
            // 
            resources.ApplyResources(this.m_labelPercent, "labelPercent");
            this.m_labelPercent.Name = "labelPercent";
            // 
            // m_numericUpDownOpacity
            // 
            resources.ApplyResources(this.m_numericUpDownOpacity, "numericUpDownOpacity");
            this.m_numericUpDownOpacity.Name = "numericUpDownOpacity";
            this.m_numericUpDownOpacity.ValueChanged += new System.EventHandler(this.OnNumericUpDownOpacityValueChanged);
            // 
            // m_labelOpacity
            // 
            resources.ApplyResources(this.m_labelOpacity, "labelOpacity");
            this.m_labelOpacity.Name = "labelOpacity";
            // 
            // m_buttonIntersectionColor
            // 
            resources.ApplyResources(this.m_buttonIntersectionColor, "buttonIntersectionColor");
            this.m_buttonIntersectionColor.Name = "buttonIntersectionColor";
            this.m_buttonIntersectionColor.UseVisualStyleBackColor = true;
            // 
            // m_buttonPlaneColor
            // 
            resources.ApplyResources(this.m_buttonPlaneColor, "buttonPlaneColor");
            this.m_buttonPlaneColor.Name = "buttonPlaneColor";
            this.m_buttonPlaneColor.UseVisualStyleBackColor = true;
            // 
            // m_labelIntersectionColor
            // 
            resources.ApplyResources(this.m_labelIntersectionColor, "labelIntersectionColor");
            this.m_labelIntersectionColor.Name = "labelIntersectionColor";
            // 
            // m_labelPlaneColor
            // 
            resources.ApplyResources(this.m_labelPlaneColor, "labelPlaneColor");
            this.m_labelPlaneColor.Name = "labelPlaneColor";
            // 
            // m_groupBoxBehavoir
            // 
            this.m_groupBoxBehavoir.Controls.Add(this.m_checkBoxAddSectionCaps);
            this.m_groupBoxBehavoir.Controls.Add(this.m_checkBoxShowClippedAsTransparent);
            this.m_groupBoxBehavoir.Controls.Add(this.m_checkBoxIgnoreSelectedParts);
            resources.ApplyResources(this.m_groupBoxBehavoir, "groupBoxBehavoir");
            this.m_groupBoxBehavoir.Name = "groupBoxBehavoir";
            this.m_groupBoxBehavoir.TabStop = false;
            // 
            // m_checkBoxAddSectionCaps
            // 
            resources.ApplyResources(this.m_checkBoxAddSectionCaps, "checkBoxAddSectionCaps");
            this.m_checkBoxAddSectionCaps.Name = "checkBoxAddSectionCaps";
            this.m_checkBoxAddSectionCaps.UseVisualStyleBackColor = true;
            this.m_checkBoxAddSectionCaps.CheckedChanged += new System.EventHandler(this.OnAddSectionCapsCheckedChanged);
            // 
            // m_checkBoxShowClippedAsTransparent
            // 
            resources.ApplyResources(this.m_checkBoxShowClippedAsTransparent, "checkBoxShowClippedAsTransparent");
            this.m_checkBoxShowClippedAsTransparent.Name = "checkBoxShowClippedAsTransparent";
            this.m_checkBoxShowClippedAsTransparent.UseVisualStyleBackColor = true;
            this.m_checkBoxShowClippedAsTransparent.CheckedChanged += new System.EventHandler(this.OnCheckedBoxShowClippedAsTransparentCheckedChanged);
            // 
            // m_checkBoxIgnoreSelectedParts
            // 
            resources.ApplyResources(this.m_checkBoxIgnoreSelectedParts, "checkBoxIgnoreSelectedParts");
            this.m_checkBoxIgnoreSelectedParts.Name = "checkBoxIgnoreSelectedParts";
            this.m_checkBoxIgnoreSelectedParts.UseVisualStyleBackColor = true;
            this.m_checkBoxIgnoreSelectedParts.CheckedChanged += new System.EventHandler(this.OnCheckBoxIgnorClippedPartsCheckedChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_groupBoxAppearance);
            this.Controls.Add(this.m_groupBoxBehavoir);
            this.Name = "DialogCrossSectionProperties";
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.m_groupBoxBehavoir, 0);
            this.Controls.SetChildIndex(this.m_groupBoxAppearance, 0);
            this.m_groupBoxAppearance.ResumeLayout(false);
            this.m_groupBoxAppearance.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownOpacity)).EndInit();
            this.m_groupBoxBehavoir.ResumeLayout(false);
            this.m_groupBoxBehavoir.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private IContainer components;
        private GroupBox m_groupBoxAppearance;
        private Label m_labelPercent;
        private NumericUpDown m_numericUpDownOpacity;
        private Label m_labelOpacity;
        private Button m_buttonIntersectionColor;
        private Button m_buttonPlaneColor;
        private Label m_labelIntersectionColor;
        private Label m_labelPlaneColor;
        private GroupBox m_groupBoxBehavoir;
        /// <summary>
        /// This is the only control whose Enabled state depends on the cross-section type captured
        /// in Init.
        /// </summary>
        private CheckBox m_checkBoxShowClippedAsTransparent;
        private CheckBox m_checkBoxIgnoreSelectedParts;
        private CheckBox m_checkBoxAddSectionCaps;
        #endregion
    }
}
