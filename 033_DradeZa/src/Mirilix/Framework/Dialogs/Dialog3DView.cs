/*
 * Lets the user edit a 3D view on a copy of a BB3DControl's render state and hands the result back
 * as a View3D. Init must be called first: it clones the control's render state and fills the
 * widgets from it through OnRenderStateUpdated. When the OK button (or New, via buttonOK_Click) is
 * clicked, Save writes the widget values back into the cloned state and records which optional
 * view properties were ticked. The caller then reads the edited view through GetView3D, which
 * combines the cloned state with the saved name and flags. All edits land on the clone, not on the
 * control's live render state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities;
using DradeZa.PDFGraphics3D;
using Mirilix.Framework.View;

namespace Mirilix.Framework.Dialogs
{
    public partial class Dialog3DView : Dialog
    {
        /// <summary>
        /// Private copy of the control's render state; widget values are written here by Save and
        /// read by GetView3D.
        /// </summary>
        Mirilix.Framework.View.BB3D.RenderState3D m_state;
        /// <summary>
        /// True when the dialog creates a new view rather than editing the current one; it switches
        /// between the New and OK buttons and forces a rename check in Save.
        /// </summary>
        bool m_new;

        /// <summary>
        /// Starts as the current view's external name; Save replaces it with the text box value
        /// only after any needed rename has succeeded.
        /// </summary>
        string m_name;
        
        /// <summary>
        /// These five flags are set only in Save and read only in GetView3D, so calling GetView3D
        /// before Save yields all of them false.
        /// </summary>
        bool m_hasLighting;
        bool m_hasRenderMode;
        bool m_hasBackground3D;
        bool m_hasViewNodes;
        bool m_hasCrossSection;
        BB3DControl bB3DControl;
        #region LIC:Winforms 
        public Dialog3DView()
        {
            InitializeComponent();
           
             
        }        

        /// <summary>
        /// Always returns true. It must run before the dialog is shown, because
        /// OnRenderStateUpdated and Save dereference bB3DControl and m_state.
        /// </summary>
        public bool Init(BB3DControl pBB3DControl, bool pNewView)
        {
            bB3DControl = pBB3DControl;
            m_new = pNewView;

            // Cloning keeps the dialog's edits off pBB3DControl.CommandCenter.RenderState.
            m_state = pBB3DControl.CommandCenter.RenderState.Clone();
            m_name = m_state.CurrentView.ExternalName;

            OnRenderStateUpdated();

            return true;
        }

        public View3D GetView3D()
        {
            // The view is built from the cloned state, so lighting, render mode, background colour
            // and projection reflect whatever Save wrote into it.
            View3D view = m_state.BuildView3D(null);
            view.ExternalName = m_name;
            view.HasLighting = m_hasLighting;
            view.HasRenderMode = m_hasRenderMode;
            view.HasBackground3D = m_hasBackground3D;
            view.HasViewNodes = m_hasViewNodes;
            view.HasCrossSection = m_hasCrossSection;

            return view;
        }

        /// <summary>
        /// For international builds, buttons are re-anchored to the left of Cancel after load,
        /// because translated captions can change button sizes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (LocalizationUtil.IsInternational)
            {
                if (m_new)
                {
                    // The New button ends one button width plus the two facing margins left of
                    // Cancel; for example, with Cancel at Left 300, New 80 wide and margins of 3,
                    // New's Left becomes 214.
                    this.buttonNew.Left = this.buttonCancel.Left - (this.buttonNew.Width + this.buttonNew.Margin.Right + this.buttonCancel.Margin.Left);
                }
                else
                {
                    // when the text buttonOK is in another languages, it might have another size, we need to check it as well.
                    int prefferSize = this.buttonOK.PreferredSize.Width;
                    // OK is only widened, never shrunk, so a translated caption that needs more
                    // room is not clipped.
                    if (prefferSize > this.buttonOK.Width)
                        this.buttonOK.Width = prefferSize;

                    this.buttonOK.Left = this.buttonCancel.Left - (this.buttonOK.Width + this.buttonOK.Margin.Right + this.buttonCancel.Margin.Left);                    
                }
            }
        }

        /// <summary>
        /// Copies the cloned state into the widgets. Lighting and render mode values with no
        /// matching case leave their combo selection as it was.
        /// </summary>
        void OnRenderStateUpdated()
        {
            if (m_new)
            {
                // In new-view mode the OK button is hidden and New takes its place and the Enter
                // key; otherwise the existing name is shown and OK is the accept button.
                this.textBoxViewName.Text = bB3DControl.Annotation3D.GetNextViewName();
                this.buttonOK.Visible = false;
                this.buttonNew.Location = this.buttonOK.Location;
                this.AcceptButton = this.buttonNew;
            }
            else
            {
                this.textBoxViewName.Text = m_name;
                this.AcceptButton = this.buttonOK;
            }

            // Only Orthographic maps to index 0; every other projection type shows as index 1.
            if (m_state.Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
            {
                this.comboBoxProjection.SelectedIndex = 0;
            }
            else
            {
                this.comboBoxProjection.SelectedIndex = 1;
            }

            this.checkBoxBackgroundColor.Checked = m_state.CurrentView.HasBackground3D;
            this.buttonBackgroundColor.BackColor = m_state.BackgroundColor;
            this.checkBoxLighting.Checked = m_state.CurrentView.HasLighting;
            int offset = 0;
            // Without a medical-imaging light, the first lighting entry is removed, so every later
            // entry moves up one. For example, Day is then shown at offset + 3 = 2. Save adds the
            // one back before mapping.
            if (bB3DControl.Annotation3D.MedicalImagingLight() == null)
            {
                comboBoxLighting.Items.RemoveAt(0);
                offset = -1;
            }
            switch (m_state.LightingMode)
            {

                case Lighting3D.Lighting3DEnum.Artwork:
                    this.comboBoxLighting.SelectedIndex = offset + 0;
                    break;

                case Lighting3D.Lighting3DEnum.None:
                    this.comboBoxLighting.SelectedIndex = offset + 1;
                    break;

                case Lighting3D.Lighting3DEnum.White:
                    this.comboBoxLighting.SelectedIndex = offset + 2;
                    break;

                case Lighting3D.Lighting3DEnum.Day:
                    this.comboBoxLighting.SelectedIndex = offset + 3;
                    break;

                case Lighting3D.Lighting3DEnum.Hard:
                    this.comboBoxLighting.SelectedIndex = offset + 4;
                    break;

                case Lighting3D.Lighting3DEnum.Primary:
                    this.comboBoxLighting.SelectedIndex = offset + 5;
                    break;

                case Lighting3D.Lighting3DEnum.Night:
                    this.comboBoxLighting.SelectedIndex = offset + 6;
                    break;

                case Lighting3D.Lighting3DEnum.Blue:
                    this.comboBoxLighting.SelectedIndex = offset + 7;
                    break;

                case Lighting3D.Lighting3DEnum.Red:
                    this.comboBoxLighting.SelectedIndex = offset + 8;
                    break;

                case Lighting3D.Lighting3DEnum.Cube:
                    this.comboBoxLighting.SelectedIndex = offset + 9;
                    break;

                case Lighting3D.Lighting3DEnum.CAD:
                    this.comboBoxLighting.SelectedIndex = offset + 10;
                    break;

                case Lighting3D.Lighting3DEnum.Headlamp:
                    this.comboBoxLighting.SelectedIndex = offset + 11;
                    break;
            }

            this.checkBoxRenderMode.Checked = m_state.CurrentView.HasRenderMode;
            // The render-mode combo order differs from the enum order; each index here must match
            // the resource item order and the mirrored switch in Save. For example, Transparent is
            // 1 and SolidWireframe is 2.
            switch (m_state.RenderMode)
            {

                case RenderMode3D.RenderModeEnum.Solid:
                    this.comboBoxRenderMode.SelectedIndex = 0;
                    break;

                case RenderMode3D.RenderModeEnum.SolidWireframe:
                    this.comboBoxRenderMode.SelectedIndex = 2;
                    break;

                case RenderMode3D.RenderModeEnum.Transparent:
                    this.comboBoxRenderMode.SelectedIndex = 1;
                    break;

                case RenderMode3D.RenderModeEnum.TransparentWireframe:
                    this.comboBoxRenderMode.SelectedIndex = 11;
                    break;

                case RenderMode3D.RenderModeEnum.BoundingBox:
                    this.comboBoxRenderMode.SelectedIndex = 6;
                    break;

                case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
                    this.comboBoxRenderMode.SelectedIndex = 7;
                    break;

                case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
                    this.comboBoxRenderMode.SelectedIndex = 8;
                    break;

                case RenderMode3D.RenderModeEnum.Wireframe:
                    this.comboBoxRenderMode.SelectedIndex = 9;
                    break;

                case RenderMode3D.RenderModeEnum.ShadedWireframe:
                    this.comboBoxRenderMode.SelectedIndex = 10;
                    break;

                case RenderMode3D.RenderModeEnum.HiddenWireframe:
                    this.comboBoxRenderMode.SelectedIndex = 12;
                    break;

                case RenderMode3D.RenderModeEnum.Vertices:
                    this.comboBoxRenderMode.SelectedIndex = 13;
                    break;

                case RenderMode3D.RenderModeEnum.ShadedVertices:
                    this.comboBoxRenderMode.SelectedIndex = 14;
                    break;

                case RenderMode3D.RenderModeEnum.Illustration:
                    this.comboBoxRenderMode.SelectedIndex = 4;
                    break;

                case RenderMode3D.RenderModeEnum.SolidOutline:
                    this.comboBoxRenderMode.SelectedIndex = 3;
                    break;

                case RenderMode3D.RenderModeEnum.ShadedIllustration:
                    this.comboBoxRenderMode.SelectedIndex = 5;
                    break;
            }

            this.checkBoxNodeVisibility.Checked = m_state.CurrentView.HasViewNodes;
            // The cross-section box is ticked if either the view stores cross-section data or the
            // cross-section manager currently has one enabled.
            this.checkBoxCrossSectionInfo.Checked = m_state.CurrentView.HasCrossSection || m_state.CrossSectionManager.IsCrossSectionEnabled;

            // Setting Checked raises CheckedChanged only when the value actually changes, so these
            // direct calls make the enabled state of the colour button and combos match the boxes
            // even when a box stays unchecked.
            checkBoxBackgroundColor_CheckedChanged(null, null);
            checkBoxLighting_CheckedChanged(null, null);
            checkBoxRenderMode_CheckedChanged(null, null);

            // The colour drop-down reports picks through
            // buttonBackgroundColor_OnParentColorChanged, which stores the colour as the button's
            // BackColor; Save later reads it from there.
            Mirilix.Utilities.GUI.DropDown.ColorDropDown.AttachButton(this.buttonBackgroundColor, false, true, false, new Utilities.GUI.DropDown.ColorDropDownControl.ColorHandler(buttonBackgroundColor_OnParentColorChanged));
        }

        /// <summary>
        /// These three handlers keep each value widget enabled only while its box is ticked.
        /// </summary>
        private void checkBoxBackgroundColor_CheckedChanged(object sender, EventArgs e)
        {
            this.buttonBackgroundColor.Enabled = this.checkBoxBackgroundColor.Checked;
        }

        private void checkBoxLighting_CheckedChanged(object sender, EventArgs e)
        {
            this.comboBoxLighting.Enabled = this.checkBoxLighting.Checked;
        }

        private void checkBoxRenderMode_CheckedChanged(object sender, EventArgs e)
        {
            this.comboBoxRenderMode.Enabled = this.checkBoxRenderMode.Checked;
        }

        private void checkBoxNodeVisibility_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void buttonBackgroundColor_OnParentColorChanged(System.Drawing.Color pSelectedColor)
        {
            this.buttonBackgroundColor.BackColor = pSelectedColor;
        }

        /// <summary>
        /// The New button's Click is wired here, so New and OK run the same Save logic.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            Save(sender, e);
        }

        /// <summary>
        /// Runs as the OK button's Click handler and, through buttonOK_Click, as New's.
        /// </summary>
        private void Save(object sender, EventArgs e)
        {
            // A rename is attempted only for a new view or a changed name. If Rename3DView returns
            // false, the duplicate-name error is shown and nothing else is saved.
            if (m_new || this.textBoxViewName.Text != m_name)
            {
                if (!bB3DControl.Annotation3D.Rename3DView(this.textBoxViewName.Text))
                {
                    Redline.Core.DoErrorMessage(String.Format(Properties.Resources.Err3DViewNameAlreadyExists, this.textBoxViewName.Text));
                    // Resetting DialogResult to None stops the button's click from closing the
                    // dialog, so the user can correct the name.
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
            m_name = this.textBoxViewName.Text;

            // Any index other than 1, including -1 for no selection, falls to the default and sets
            // orthographic projection.
            switch (this.comboBoxProjection.SelectedIndex)
            {

                case 0:
                default:
                    m_state.Projection.SetProjectionType(m_state.Scene.PartGroup, Projection3D.ProjectionTypeEnum.Orthographic);
                    break;

                case 1:
                    m_state.Projection.SetProjectionType(m_state.Scene.PartGroup, Projection3D.ProjectionTypeEnum.Perspective);
                    break;
            }

            // The assignment both records the flag for GetView3D and tests it. When unchecked, the
            // cloned state keeps its original background colour.
            if (m_hasBackground3D = this.checkBoxBackgroundColor.Checked)
            {
                m_state.BackgroundColor = this.buttonBackgroundColor.BackColor;
            }

            if (m_hasLighting = this.checkBoxLighting.Checked) // lighting
            {
                int index = this.comboBoxLighting.SelectedIndex;
                // Undoes the removed-first-item shift from OnRenderStateUpdated. For example,
                // shown index 2 becomes 3, which is Day. An index matching no case leaves
                // LightingMode unchanged.
                if (bB3DControl.Annotation3D.MedicalImagingLight() == null)
                {
                    index++;
                }
                switch (index)
                {

                    case 0:
                        m_state.LightingMode = Lighting3D.Lighting3DEnum.Artwork;
                        break;

                    case 1:
                        m_state.LightingMode = Lighting3D.Lighting3DEnum.None;
                        break;

                    case 2:
                        m_state.LightingMode = Lighting3D.Lighting3DEnum.White;
                        break;

                    case 3:
                        m_state.LightingMode = Lighting3D.Lighting3DEnum.Day;
                        break;

                    case 4:
                        m_state.LightingMode = Lighting3D.Lighting3DEnum.Hard;
                        break;

                    case 5:
                        m_state.LightingMode = Lighting3D.Lighting3DEnum.Primary;
                        break;

                    case 6:
                        m_state.LightingMode = Lighting3D.Lighting3DEnum.Night;
                        break;

                    case 7:
                        m_state.LightingMode = Lighting3D.Lighting3DEnum.Blue;
                        break;

                    case 8:
                        m_state.LightingMode = Lighting3D.Lighting3DEnum.Red;
                        break;

                    case 9:
                        m_state.LightingMode = Lighting3D.Lighting3DEnum.Cube;
                        break;

                    case 10:
                        m_state.LightingMode = Lighting3D.Lighting3DEnum.CAD;
                        break;
                    case 11:
                        m_state.LightingMode = Lighting3D.Lighting3DEnum.Headlamp;
                        break;
                }
            }

            if (m_hasRenderMode = this.checkBoxRenderMode.Checked) // render mode
            {

                // Mirrors the index-to-enum table in OnRenderStateUpdated. An index matching no
                // case, such as -1, leaves RenderMode unchanged.
                switch (this.comboBoxRenderMode.SelectedIndex)
                {
                    case 0:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.Solid;
                        break;

                    case 2:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.SolidWireframe;
                        break;

                    case 1:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.Transparent;
                        break;

                    case 11:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.TransparentWireframe;
                        break;

                    case 6:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.BoundingBox;
                        break;

                    case 7:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.TransparentBoundingBox;
                        break;

                    case 8:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline;
                        break;

                    case 9:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.Wireframe;
                        break;

                    case 10:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.ShadedWireframe;
                        break;

                    case 12:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.HiddenWireframe;
                        break;

                    case 13:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.Vertices;
                        break;

                    case 14:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.ShadedVertices;
                        break;

                    case 4:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.Illustration;
                        break;

                    case 3:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.SolidOutline;
                        break;

                    case 5:
                        m_state.RenderMode = RenderMode3D.RenderModeEnum.ShadedIllustration;
                        break;
                }
            }
            // These two flags are stored for GetView3D only; Save writes nothing into m_state for
            // node visibility or cross sections.
            m_hasViewNodes = this.checkBoxNodeVisibility.Checked;
            m_hasCrossSection = this.checkBoxCrossSectionInfo.Checked;
        }
        #endregion //winforms
    }
}
