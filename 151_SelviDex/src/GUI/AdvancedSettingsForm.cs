/*
 * Shows a modal dialog for advanced export settings and moves them between a shared IDataHash and
 * the form's controls. The constructor builds and translates the controls, then shows or hides the
 * path-remapping group depending on whether AdvancedSettingsData was passed. When a file type list
 * is passed, it also rearranges the layout with the static geometry helpers. The Load handler
 * reads each key into its control, the file type combo's handler refills the color depth combo,
 * and the OK handler writes each control back through a DataHashUpdater over the same data; the
 * PDF post-processing flags wait in fields between those steps and change only through the
 * post-process dialog.
 */
#region Using Directives
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Mirilix.Brewery.SaveFileDialog;

using Microsoft.Win32;

using SDK = SelviDex;

using LocText = Mirilix.Plugin.Localization.CoreLoc;

using Object = System.Object;
using SupportedFileType = SelviDex.SupportedFileType;
using SupporedColorDepth = SelviDex.SupporedColorDepth;
#endregion

namespace SelviDex.GUI
{
    public class AdvancedSettingsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Internal class to store data
        /// required by the form
        /// </summary>
        public class AdvancedSettingsData
        {
            public string CommonPath { get; set; }
            public string ReplaceWith { get; set; }
            public bool ReplaceAll { get; set; }

            public AdvancedSettingsData()
            {
            }
        }

        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE built from the brand's ProductYear, so it varies
        /// with the installed brand; GetHelpFile reads the help file location from this key.
        /// </summary>
        public static readonly String OFFICE_APP_REG_KEY = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Office";

        #region Form variables
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.CheckBox checkBoxLineMerge;
        private System.Windows.Forms.ComboBox comboBoxBlendMode;
        private System.Windows.Forms.Label labelBlendMode;
        private System.Windows.Forms.Label labelBlendAlpha;
        private System.Windows.Forms.Button buttonDefault;
        private System.Windows.Forms.GroupBox groupBoxLineMerge;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.GroupBox groupBoxImageCompression;
        private System.Windows.Forms.GroupBox groupBoxResolution;
        private System.Windows.Forms.GroupBox groupBoxImageAliasing;
        private System.Windows.Forms.RadioButton radioButtonImageCompPhotographs;
        private System.Windows.Forms.RadioButton radioButtonImageCompGraphics;
        private System.Windows.Forms.Label labelJpegQuality;
        private System.Windows.Forms.ComboBox comboBoxJPEGQuality;
        private System.Windows.Forms.RadioButton radioButtonPrint;
        private System.Windows.Forms.RadioButton radioButtonDraft;
        private System.Windows.Forms.Label labelResolutionLine;
        private System.Windows.Forms.Label labelResolutionImage;
        private System.Windows.Forms.ComboBox comboBoxResolutionImage;
        private System.Windows.Forms.Label labelResolutionImageDPI;
        private System.Windows.Forms.Label labelImageAliasingText;
        private System.Windows.Forms.Label labelImageAliasingGraphics;
        private System.Windows.Forms.ComboBox comboBoxImageAliasText;
        private System.Windows.Forms.ComboBox comboBoxImageAliasGraphics;
        private System.Windows.Forms.RadioButton radioButtonImageCompDefault;
        private System.Windows.Forms.ComboBox comboBoxBlendAlpha;
        private System.Windows.Forms.GroupBox groupBoxFileType;
        private System.Windows.Forms.Label labelDefaultSaveAsType;
        private System.Windows.Forms.ComboBox comboBoxSaveAsType;
        private System.Windows.Forms.ComboBox comboBoxColorSettings;
        private System.Windows.Forms.Label labelDefaultColorDepth;
        /// <summary>
        /// The PDF fields are read on Load, changed only when the post-process dialog returns OK,
        /// and written back on OK unchanged if that dialog was never accepted.
        /// </summary>
        private int m_iPDFVersion;
        private bool m_bPDFProcessMasks;
        private bool m_bPDFFixStripedImageTransparency;
        private bool m_bPDFCombineAdjacentImage;
        private bool m_bPDFOptimizeSolidColorImages;
        private bool m_bPDFRemoveTextClipping;
        private bool m_bPDFSimplifyClippingPaths;
        /// <summary>
        /// When set, Load ends by calling SetToDefaults, so the controls show defaults rather than
        /// the stored values, and OK then writes those defaults.
        /// </summary>
        private bool m_bSetToDefaults;
        /// <summary>
        /// The data read on Load; m_oDataUpdater wraps the same instance and receives every write
        /// made on OK.
        /// </summary>
        private IDataHash m_oData;
        private System.Windows.Forms.GroupBox m_oRemappingGroupBox;
        private System.Windows.Forms.Label m_oReplaceWithLabel;
        private System.Windows.Forms.Label m_oWhatToReplaceLabel;
        private DataHashUpdater m_oDataUpdater;

        /// <summary>
        /// Page passed to ShowHelp unless SetHelpCode replaces it before Help is clicked.
        /// </summary>
        private int m_iHelpPageCode = 520;
        #endregion

        #region Dialog behavior
        private AdvancedSettingsData m_oSettingsData;
        /// <summary>
        /// Non-null only when the caller supplied a file type list; it then replaces the
        /// "DefaultFileTypeList" entry on Load and switches on the distillery layout.
        /// </summary>
        private List<SupportedFileType> _distilleryFileTypes;
        private System.Windows.Forms.GroupBox groupBoxPostProcess;
        private System.Windows.Forms.Button buttonPostProcessManage;
        private System.Windows.Forms.CheckBox checkBoxPostProcessEnable;
        private Mirilix.Plugins.UI.WinForms.Breadcrumb.BreadcrumbControl m_oCommonPath;
        private Mirilix.Plugins.UI.WinForms.Breadcrumb.BreadcrumbControl m_oReplaceWith;
        private System.Windows.Forms.CheckBox checkBoxReplaceAll;

        /// <summary>
        /// True exactly when a file type list was passed to the constructor.
        /// </summary>
        private bool UseDistilleryMode
        {
            get { return _distilleryFileTypes != null; }
        }

        /// <summary>
        /// All parameters except the data are optional, so the plain form has no remapping group
        /// and the standard layout.
        /// </summary>
        public AdvancedSettingsForm(IDataHash pData, AdvancedSettingsData pSettingsData = null, bool pSetToDefaults = false, List<SupportedFileType> fileTypes = null)
        {
            m_oData = pData;
            m_oDataUpdater = new DataHashUpdater(pData);
            m_oSettingsData = pSettingsData;
            m_bSetToDefaults = pSetToDefaults;
            _distilleryFileTypes = fileTypes;
            // InitializeComponent must run before LocalizeTextContent, which overwrites combo
            // items by index and so needs the designer's items to exist.
            InitializeComponent();

            LocalizeTextContent();

            // With settings data the form grows by 5 pixels and shows the remapping controls;
            // without it the height is fixed at 451 and those controls are hidden.
            if (pSettingsData != null)
            {
                this.Height += 5;
                UpdateRemappingDisplayState(true);
                // Only the common path is taken from the settings data; the replace-with control
                // keeps its empty designer path and is just repainted.
                m_oCommonPath.Path = pSettingsData.CommonPath;
                m_oReplaceWith.Refresh();
            }
            else
            {
                this.Height = 451;
                UpdateRemappingDisplayState(false);
            }

            // Runs last so the layout math uses the height and visibility already set above.
            if (UseDistilleryMode)
            {
                SetDistilleryMode();
            }
        }

        /// <summary>
        /// Hides the line-merge group and the line-resolution controls, then closes the gap those
        /// controls leave. Without settings data the form narrows and OK, Cancel and Help are
        /// re-aligned; with settings data the width stays and the four remaining groups are
        /// centered as one block.
        /// </summary>
        private void SetDistilleryMode()
        {
            bool iVOffice = m_oSettingsData != null;

            groupBoxLineMerge.Visible = false;

            if (!iVOffice)
            {
                // Both distances are measured before Width changes, because ClientRectangle
                // shrinks with the form. diffRight is the margin the line-merge group had to the
                // client edge, and deltaX is how far that group reached past the resolution group,
                // which is the amount the form loses.
                int diffRight = ClientRectangle.Right - groupBoxLineMerge.Bounds.Right;
                int deltaX = groupBoxLineMerge.Bounds.Right - groupBoxResolution.Bounds.Right;

                Width -= deltaX;

                // Adjust the Save as Type control:
                Rectangle oldClientRect = groupBoxFileType.ClientRectangle;
                // The old client rectangle was captured above so every child can be scaled by new
                // width over old width; for example a 400-pixel box shrunk to 300 pulls a child at
                // 20..120 to 15..90.
                groupBoxFileType.Width -= deltaX;
                foreach (var ctrl in groupBoxFileType.Controls)
                {
                    var control = ctrl as Control;
                    if (control != null)
                        control.Bounds = ScaleBoundsHorz(control.Bounds, groupBoxFileType.ClientRectangle, oldClientRect);
                }

                var ctrls = new List<Control> { buttonOk, buttonCancel, buttonHelp };
                // Puts the right edge of the three buttons, taken together, at the same margin
                // from the new client edge that the hidden group had, so the button block keeps
                // its spacing and its shape; buttonDefault is not in the list and stays where it
                // is.
                RightJustifyCtrls(ClientRectangle.Right - diffRight, ctrls);
            }
            else
            {
                var itemsToCenter = new List<Control> { groupBoxImageCompression, groupBoxPostProcess, groupBoxResolution, groupBoxImageAliasing };
                // The four groups move by one shared offset, so their spacing relative to each
                // other is kept.
                CenterCtrlsHorizontally(itemsToCenter, ClientRectangle);
            }

            // Turn off the per-Line stuff
            var itemsToHide = new List<Control> { labelResolutionLine, radioButtonPrint, radioButtonDraft };
            itemsToHide.ForEach(delegate(Control ctrl) { ctrl.Hide(); });

            // Center the Image resolution stuff
            var imageResolucionItems = new List<Control> { labelResolutionImage, comboBoxResolutionImage, labelResolutionImageDPI };
            // The resolution group's body is used as the frame so the image resolution row sits
            // mid-height once the line rows above it are hidden.
            CenterCtrlsVertically(imageResolucionItems, GetGroupBoxBody(groupBoxResolution));
        }

        /// <summary>
        /// Returns the group box's client rectangle made 10 pixels taller, used only as the
        /// vertical frame for centering.
        /// </summary>
        private static Rectangle GetGroupBoxBody(Control box)
        {
            Rectangle rect = box.ClientRectangle;
            rect.Height += 10; // don't know why this is so -- the group box's padding should be zero
            return rect;
        }

        /// <summary>
        /// Moves the controls as a block so their combined bounds sit mid-width in the rectangle;
        /// only its width is used, so the rectangle is assumed to start at x = 0. Example: width
        /// 400, bounds left 30 and width 300 gives (400 - 300) / 2 - 30 = 20, so the block moves
        /// right to 50..350.
        /// </summary>
        private static void CenterCtrlsHorizontally(List<Control> ctrls, Rectangle rectangle)
        {
            Rectangle boundsRect = GetControlBounds(ctrls);
            int offsetX = (rectangle.Width - boundsRect.Width) / 2 - boundsRect.Left;
            OffsetControls(ctrls, offsetX, 0);
        }

        /// <summary>
        /// Same as the horizontal case on the Y axis: only the rectangle's height is used, and the
        /// block's combined bounds end up at mid-height.
        /// </summary>
        private static void CenterCtrlsVertically(List<Control> ctrls, Rectangle rectangle)
        {
            Rectangle boundsRect = GetControlBounds(ctrls);
            int offsetY = (rectangle.Height - boundsRect.Height) / 2 - boundsRect.Top;
            OffsetControls(ctrls, 0, offsetY);
        }

        /// <summary>
        /// Keeps Y and Height and scales only the left and right edges by the parent width ratio,
        /// rounding by adding 0.5 before truncating; width is recomputed from the rounded edges so
        /// neighbouring children stay joined.
        /// </summary>
        private static Rectangle ScaleBoundsHorz(Rectangle oldChildRect, Rectangle newParentRect, Rectangle oldParentRect)
        {
            float ratio = (float) newParentRect.Width/((float) oldParentRect.Width);
            int left = (int) ((oldChildRect.Left*ratio) + 0.5f);
            int right = (int) ((oldChildRect.Right*ratio) + 0.5f);
            return new Rectangle(left, oldChildRect.Y, right - left, oldChildRect.Height);
        }

        /// <summary>
        /// Shifts the controls as one block so the right edge of their combined bounds lands on the
        /// given x; for example a target of 500 with bounds ending at 460 moves each by 40.
        /// </summary>
        private static void RightJustifyCtrls(int right, List<Control> btns)
        {
            var rect = GetControlBounds(btns);
            int d = right - rect.Right;
            OffsetControls(btns, d, 0);
        }

        /// <summary>
        /// Changes each control's Bounds by the same offset and leaves its size unchanged.
        /// </summary>
        static void OffsetControls(List<Control> ctrls, int x, int y)
        {
            ctrls.ForEach(delegate(Control ctrl)
                {
                    var rect = ctrl.Bounds;
                    ctrl.Bounds = new Rectangle(rect.X + x, rect.Y + y, rect.Width, rect.Height);
                });
        }

        /// <summary>
        /// Returns the union of the controls' bounds, or an empty rectangle for a null or empty
        /// list. The first non-empty rectangle seeds the union because Rectangle.Union with the
        /// empty start would otherwise stretch the result to the origin.
        /// </summary>
        static Rectangle GetControlBounds(List<Control> ctrls)
        {
            if (ctrls == null || ctrls.Count() == 0)
                return new Rectangle();

            Rectangle rect = new Rectangle();
            foreach (var ctrl in ctrls)
                rect = rect.IsEmpty ? ctrl.Bounds : Rectangle.Union(rect, ctrl.Bounds);

            return rect;
        }

        /// <summary>
        /// Shows or hides the whole remapping group. It also makes the line-merge and post-process
        /// checkboxes three-state only while remapping is shown, so the designer's ThreeState =
        /// true holds only in that case.
        /// </summary>
        private void UpdateRemappingDisplayState(bool state)
        {
            m_oReplaceWith.Visible = state;
            m_oCommonPath.Visible = state;
            m_oReplaceWithLabel.Visible = state;
            m_oWhatToReplaceLabel.Visible = state;
            m_oRemappingGroupBox.Visible = state;
            checkBoxLineMerge.ThreeState = state;
            checkBoxPostProcessEnable.ThreeState = state;
        }
        #endregion

        #region Dispose & Initialization
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is null unless the designer added container components, so it is checked
            // before disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedSettingsForm));
            this.groupBoxLineMerge = new System.Windows.Forms.GroupBox();
            this.comboBoxBlendAlpha = new System.Windows.Forms.ComboBox();
            this.labelBlendAlpha = new System.Windows.Forms.Label();
            this.labelBlendMode = new System.Windows.Forms.Label();
            this.comboBoxBlendMode = new System.Windows.Forms.ComboBox();
            this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonDefault = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.groupBoxImageCompression = new System.Windows.Forms.GroupBox();
            this.radioButtonImageCompDefault = new System.Windows.Forms.RadioButton();
            this.comboBoxJPEGQuality = new System.Windows.Forms.ComboBox();
            this.labelJpegQuality = new System.Windows.Forms.Label();
            this.radioButtonImageCompGraphics = new System.Windows.Forms.RadioButton();
            this.radioButtonImageCompPhotographs = new System.Windows.Forms.RadioButton();
            this.groupBoxResolution = new System.Windows.Forms.GroupBox();
            this.labelResolutionImageDPI = new System.Windows.Forms.Label();
            this.comboBoxResolutionImage = new System.Windows.Forms.ComboBox();
            this.labelResolutionImage = new System.Windows.Forms.Label();
            this.labelResolutionLine = new System.Windows.Forms.Label();
            this.radioButtonDraft = new System.Windows.Forms.RadioButton();
            this.radioButtonPrint = new System.Windows.Forms.RadioButton();
            this.groupBoxImageAliasing = new System.Windows.Forms.GroupBox();
            this.comboBoxImageAliasGraphics = new System.Windows.Forms.ComboBox();
            this.comboBoxImageAliasText = new System.Windows.Forms.ComboBox();
            this.labelImageAliasingGraphics = new System.Windows.Forms.Label();
            this.labelImageAliasingText = new System.Windows.Forms.Label();
            this.groupBoxFileType = new System.Windows.Forms.GroupBox();
            this.labelDefaultColorDepth = new System.Windows.Forms.Label();
            this.comboBoxColorSettings = new System.Windows.Forms.ComboBox();
            this.comboBoxSaveAsType = new System.Windows.Forms.ComboBox();
            this.labelDefaultSaveAsType = new System.Windows.Forms.Label();
            this.groupBoxPostProcess = new System.Windows.Forms.GroupBox();
            this.buttonPostProcessManage = new System.Windows.Forms.Button();
            this.checkBoxPostProcessEnable = new System.Windows.Forms.CheckBox();
            this.m_oRemappingGroupBox = new System.Windows.Forms.GroupBox();
            this.checkBoxReplaceAll = new System.Windows.Forms.CheckBox();
            this.m_oReplaceWith = new Mirilix.Plugins.UI.WinForms.Breadcrumb.BreadcrumbControl();
            this.m_oCommonPath = new Mirilix.Plugins.UI.WinForms.Breadcrumb.BreadcrumbControl();
            this.m_oReplaceWithLabel = new System.Windows.Forms.Label();
            this.m_oWhatToReplaceLabel = new System.Windows.Forms.Label();
            this.groupBoxLineMerge.SuspendLayout();
            this.groupBoxImageCompression.SuspendLayout();
            this.groupBoxResolution.SuspendLayout();
            this.groupBoxImageAliasing.SuspendLayout();
            this.groupBoxFileType.SuspendLayout();
            this.groupBoxPostProcess.SuspendLayout();
            this.m_oRemappingGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxLineMerge
            // 
            resources.ApplyResources(this.groupBoxLineMerge, "groupBoxLineMerge");
            this.groupBoxLineMerge.Controls.Add(this.comboBoxBlendAlpha);
            this.groupBoxLineMerge.Controls.Add(this.labelBlendAlpha);
            this.groupBoxLineMerge.Controls.Add(this.labelBlendMode);
            this.groupBoxLineMerge.Controls.Add(this.comboBoxBlendMode);
            this.groupBoxLineMerge.Controls.Add(this.checkBoxLineMerge);
            this.groupBoxLineMerge.Name = "groupBoxLineMerge";
            this.groupBoxLineMerge.TabStop = false;
            // 
            // comboBoxBlendAlpha
            // 
            resources.ApplyResources(this.comboBoxBlendAlpha, "comboBoxBlendAlpha");
            this.comboBoxBlendAlpha.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBlendAlpha.Items.AddRange(new object[] {
            "comboBoxBlendAlpha.Items",
            "comboBoxBlendAlpha.Items1",
            "comboBoxBlendAlpha.Items2",
            "comboBoxBlendAlpha.Items3",
            "comboBoxBlendAlpha.Items4",
            "comboBoxBlendAlpha.Items5",
            "comboBoxBlendAlpha.Items6",
            "comboBoxBlendAlpha.Items7",
            "comboBoxBlendAlpha.Items8",
            "comboBoxBlendAlpha.Items9"});
            this.comboBoxBlendAlpha.Name = "comboBoxBlendAlpha";
            // 
            // labelBlendAlpha
            // 
            resources.ApplyResources(this.labelBlendAlpha, "labelBlendAlpha");
            this.labelBlendAlpha.Name = "labelBlendAlpha";
            // 
            // labelBlendMode
            // 
            resources.ApplyResources(this.labelBlendMode, "labelBlendMode");
            this.labelBlendMode.Name = "labelBlendMode";
            // 
            // comboBoxBlendMode
            // 
            resources.ApplyResources(this.comboBoxBlendMode, "comboBoxBlendMode");
            this.comboBoxBlendMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBlendMode.Items.AddRange(new object[] {
            "comboBoxBlendMode.Items",
            "comboBoxBlendMode.Items1",
            "comboBoxBlendMode.Items2",
            "comboBoxBlendMode.Items3",
            "comboBoxBlendMode.Items4",
            "comboBoxBlendMode.Items5",
            "comboBoxBlendMode.Items6",
            "comboBoxBlendMode.Items7",
            "comboBoxBlendMode.Items8",
            "comboBoxBlendMode.Items9",
            "comboBoxBlendMode.Items10",
            "comboBoxBlendMode.Items11",
            "comboBoxBlendMode.Items12",
            "comboBoxBlendMode.Items13",
            "comboBoxBlendMode.Items14",
            "comboBoxBlendMode.Items15"});
            this.comboBoxBlendMode.Name = "comboBoxBlendMode";
            // 
            // checkBoxLineMerge
            // 
            resources.ApplyResources(this.checkBoxLineMerge, "checkBoxLineMerge");
            this.checkBoxLineMerge.Name = "checkBoxLineMerge";
            this.checkBoxLineMerge.ThreeState = true;
            this.checkBoxLineMerge.CheckedChanged += new System.EventHandler(this.checkBoxLineMerge_CheckedChanged);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonDefault
            // 
            resources.ApplyResources(this.buttonDefault, "buttonDefault");
            this.buttonDefault.Name = "buttonDefault";
            this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // groupBoxImageCompression
            // 
            resources.ApplyResources(this.groupBoxImageCompression, "groupBoxImageCompression");
            this.groupBoxImageCompression.Controls.Add(this.radioButtonImageCompDefault);
            this.groupBoxImageCompression.Controls.Add(this.comboBoxJPEGQuality);
            this.groupBoxImageCompression.Controls.Add(this.labelJpegQuality);
            this.groupBoxImageCompression.Controls.Add(this.radioButtonImageCompGraphics);
            this.groupBoxImageCompression.Controls.Add(this.radioButtonImageCompPhotographs);
            this.groupBoxImageCompression.Name = "groupBoxImageCompression";
            this.groupBoxImageCompression.TabStop = false;
            // 
            // radioButtonImageCompDefault
            // 
            resources.ApplyResources(this.radioButtonImageCompDefault, "radioButtonImageCompDefault");
            this.radioButtonImageCompDefault.Name = "radioButtonImageCompDefault";
            // 
            // comboBoxJPEGQuality
            // 
            resources.ApplyResources(this.comboBoxJPEGQuality, "comboBoxJPEGQuality");
            this.comboBoxJPEGQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxJPEGQuality.Items.AddRange(new object[] {
            "comboBoxJPEGQuality.Items",
            "comboBoxJPEGQuality.Items1",
            "comboBoxJPEGQuality.Items2",
            "comboBoxJPEGQuality.Items3",
            "comboBoxJPEGQuality.Items4"});
            this.comboBoxJPEGQuality.Name = "comboBoxJPEGQuality";
            // 
            // labelJpegQuality
            // 
            resources.ApplyResources(this.labelJpegQuality, "labelJpegQuality");
            this.labelJpegQuality.Name = "labelJpegQuality";
            // 
            // radioButtonImageCompGraphics
            // 
            resources.ApplyResources(this.radioButtonImageCompGraphics, "radioButtonImageCompGraphics");
            this.radioButtonImageCompGraphics.Name = "radioButtonImageCompGraphics";
            // 
            // radioButtonImageCompPhotographs
            // 
            resources.ApplyResources(this.radioButtonImageCompPhotographs, "radioButtonImageCompPhotographs");
            this.radioButtonImageCompPhotographs.Name = "radioButtonImageCompPhotographs";
            // 
            // groupBoxResolution
            // 
            resources.ApplyResources(this.groupBoxResolution, "groupBoxResolution");
            this.groupBoxResolution.Controls.Add(this.labelResolutionImageDPI);
            this.groupBoxResolution.Controls.Add(this.comboBoxResolutionImage);
            this.groupBoxResolution.Controls.Add(this.labelResolutionImage);
            this.groupBoxResolution.Controls.Add(this.labelResolutionLine);
            this.groupBoxResolution.Controls.Add(this.radioButtonDraft);
            this.groupBoxResolution.Controls.Add(this.radioButtonPrint);
            this.groupBoxResolution.Name = "groupBoxResolution";
            this.groupBoxResolution.TabStop = false;
            // 
            // labelResolutionImageDPI
            // 
            resources.ApplyResources(this.labelResolutionImageDPI, "labelResolutionImageDPI");
            this.labelResolutionImageDPI.Name = "labelResolutionImageDPI";
            // 
            // comboBoxResolutionImage
            // 
            resources.ApplyResources(this.comboBoxResolutionImage, "comboBoxResolutionImage");
            this.comboBoxResolutionImage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxResolutionImage.Name = "comboBoxResolutionImage";
            // 
            // labelResolutionImage
            // 
            resources.ApplyResources(this.labelResolutionImage, "labelResolutionImage");
            this.labelResolutionImage.Name = "labelResolutionImage";
            // 
            // labelResolutionLine
            // 
            resources.ApplyResources(this.labelResolutionLine, "labelResolutionLine");
            this.labelResolutionLine.Name = "labelResolutionLine";
            // 
            // radioButtonDraft
            // 
            resources.ApplyResources(this.radioButtonDraft, "radioButtonDraft");
            this.radioButtonDraft.Name = "radioButtonDraft";
            // 
            // radioButtonPrint
            // 
            resources.ApplyResources(this.radioButtonPrint, "radioButtonPrint");
            this.radioButtonPrint.Name = "radioButtonPrint";
            // 
            // groupBoxImageAliasing
            // 
            resources.ApplyResources(this.groupBoxImageAliasing, "groupBoxImageAliasing");
            this.groupBoxImageAliasing.Controls.Add(this.comboBoxImageAliasGraphics);
            this.groupBoxImageAliasing.Controls.Add(this.comboBoxImageAliasText);
            this.groupBoxImageAliasing.Controls.Add(this.labelImageAliasingGraphics);
            this.groupBoxImageAliasing.Controls.Add(this.labelImageAliasingText);
            this.groupBoxImageAliasing.Name = "groupBoxImageAliasing";
            this.groupBoxImageAliasing.TabStop = false;
            // 
            // comboBoxImageAliasGraphics
            // 
            resources.ApplyResources(this.comboBoxImageAliasGraphics, "comboBoxImageAliasGraphics");
            this.comboBoxImageAliasGraphics.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImageAliasGraphics.Items.AddRange(new object[] {
            "comboBoxImageAliasGraphics.Items",
            "comboBoxImageAliasGraphics.Items1",
            "comboBoxImageAliasGraphics.Items2"});
            this.comboBoxImageAliasGraphics.Name = "comboBoxImageAliasGraphics";
            // 
            // comboBoxImageAliasText
            // 
            resources.ApplyResources(this.comboBoxImageAliasText, "comboBoxImageAliasText");
            this.comboBoxImageAliasText.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImageAliasText.Items.AddRange(new object[] {
            "comboBoxImageAliasText.Items",
            "comboBoxImageAliasText.Items1",
            "comboBoxImageAliasText.Items2"});
            this.comboBoxImageAliasText.Name = "comboBoxImageAliasText";
            // 
            // labelImageAliasingGraphics
            // 
            resources.ApplyResources(this.labelImageAliasingGraphics, "labelImageAliasingGraphics");
            this.labelImageAliasingGraphics.Name = "labelImageAliasingGraphics";
            // 
            // labelImageAliasingText
            // 
            resources.ApplyResources(this.labelImageAliasingText, "labelImageAliasingText");
            this.labelImageAliasingText.Name = "labelImageAliasingText";
            // 
            // groupBoxFileType
            // 
            resources.ApplyResources(this.groupBoxFileType, "groupBoxFileType");
            this.groupBoxFileType.Controls.Add(this.labelDefaultColorDepth);
            this.groupBoxFileType.Controls.Add(this.comboBoxColorSettings);
            this.groupBoxFileType.Controls.Add(this.comboBoxSaveAsType);
            this.groupBoxFileType.Controls.Add(this.labelDefaultSaveAsType);
            this.groupBoxFileType.Name = "groupBoxFileType";
            this.groupBoxFileType.TabStop = false;
            // 
            // labelDefaultColorDepth
            // 
            resources.ApplyResources(this.labelDefaultColorDepth, "labelDefaultColorDepth");
            this.labelDefaultColorDepth.Name = "labelDefaultColorDepth";
            // 
            // comboBoxColorSettings
            // 
            resources.ApplyResources(this.comboBoxColorSettings, "comboBoxColorSettings");
            this.comboBoxColorSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxColorSettings.Name = "comboBoxColorSettings";
            // 
            // comboBoxSaveAsType
            // 
            resources.ApplyResources(this.comboBoxSaveAsType, "comboBoxSaveAsType");
            this.comboBoxSaveAsType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSaveAsType.Name = "comboBoxSaveAsType";
            this.comboBoxSaveAsType.SelectedIndexChanged += new System.EventHandler(this.comboBoxSaveAsType_SelectedIndexChanged);
            // 
            // labelDefaultSaveAsType
            // 
            resources.ApplyResources(this.labelDefaultSaveAsType, "labelDefaultSaveAsType");
            this.labelDefaultSaveAsType.Name = "labelDefaultSaveAsType";
            // 
            // groupBoxPostProcess
            // 
            resources.ApplyResources(this.groupBoxPostProcess, "groupBoxPostProcess");
            this.groupBoxPostProcess.Controls.Add(this.buttonPostProcessManage);
            this.groupBoxPostProcess.Controls.Add(this.checkBoxPostProcessEnable);
            this.groupBoxPostProcess.Name = "groupBoxPostProcess";
            this.groupBoxPostProcess.TabStop = false;
            // 
            // buttonPostProcessManage
            // 
            resources.ApplyResources(this.buttonPostProcessManage, "buttonPostProcessManage");
            this.buttonPostProcessManage.Name = "buttonPostProcessManage";
            this.buttonPostProcessManage.UseVisualStyleBackColor = true;
            this.buttonPostProcessManage.Click += new System.EventHandler(this.buttonPostProcessManage_Click);
            // 
            // checkBoxPostProcessEnable
            // 
            resources.ApplyResources(this.checkBoxPostProcessEnable, "checkBoxPostProcessEnable");
            this.checkBoxPostProcessEnable.Name = "checkBoxPostProcessEnable";
            this.checkBoxPostProcessEnable.ThreeState = true;
            this.checkBoxPostProcessEnable.UseVisualStyleBackColor = true;
            this.checkBoxPostProcessEnable.CheckedChanged += new System.EventHandler(this.checkBoxPostProcessEnable_CheckedChanged);
            // 
            // m_oRemappingGroupBox
            // 
            this.m_oRemappingGroupBox.Controls.Add(this.checkBoxReplaceAll);
            this.m_oRemappingGroupBox.Controls.Add(this.m_oReplaceWith);
            this.m_oRemappingGroupBox.Controls.Add(this.m_oCommonPath);
            this.m_oRemappingGroupBox.Controls.Add(this.m_oReplaceWithLabel);
            this.m_oRemappingGroupBox.Controls.Add(this.m_oWhatToReplaceLabel);
            resources.ApplyResources(this.m_oRemappingGroupBox, "m_oRemappingGroupBox");
            this.m_oRemappingGroupBox.Name = "m_oRemappingGroupBox";
            this.m_oRemappingGroupBox.TabStop = false;
            // 
            // checkBoxReplaceAll
            // 
            resources.ApplyResources(this.checkBoxReplaceAll, "checkBoxReplaceAll");
            this.checkBoxReplaceAll.Name = "checkBoxReplaceAll";
            this.checkBoxReplaceAll.UseVisualStyleBackColor = true;
            this.checkBoxReplaceAll.CheckedChanged += new System.EventHandler(this.checkBoxReplaceAll_CheckedChanged);
            // 
            // m_oReplaceWith
            // 
            resources.ApplyResources(this.m_oReplaceWith, "m_oReplaceWith");
            this.m_oReplaceWith.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_oReplaceWith.BrowseDirectories = true;
            this.m_oReplaceWith.Name = "m_oReplaceWith";
            this.m_oReplaceWith.Path = "";
            // 
            // m_oCommonPath
            // 
            resources.ApplyResources(this.m_oCommonPath, "m_oCommonPath");
            this.m_oCommonPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_oCommonPath.BrowseDirectories = false;
            this.m_oCommonPath.Name = "m_oCommonPath";
            this.m_oCommonPath.Path = "";
            // 
            // m_oReplaceWithLabel
            // 
            resources.ApplyResources(this.m_oReplaceWithLabel, "m_oReplaceWithLabel");
            this.m_oReplaceWithLabel.Name = "m_oReplaceWithLabel";
            // 
            // m_oWhatToReplaceLabel
            // 
            resources.ApplyResources(this.m_oWhatToReplaceLabel, "m_oWhatToReplaceLabel");
            this.m_oWhatToReplaceLabel.Name = "m_oWhatToReplaceLabel";
            // 
            // AdvancedSettingsForm
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.m_oRemappingGroupBox);
            this.Controls.Add(this.groupBoxPostProcess);
            this.Controls.Add(this.groupBoxFileType);
            this.Controls.Add(this.groupBoxImageAliasing);
            this.Controls.Add(this.groupBoxResolution);
            this.Controls.Add(this.groupBoxImageCompression);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonDefault);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBoxLineMerge);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedSettingsForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.AcadAdvancedSettingsForm_Load);
            this.groupBoxLineMerge.ResumeLayout(false);
            this.groupBoxImageCompression.ResumeLayout(false);
            this.groupBoxResolution.ResumeLayout(false);
            this.groupBoxImageAliasing.ResumeLayout(false);
            this.groupBoxFileType.ResumeLayout(false);
            this.groupBoxPostProcess.ResumeLayout(false);
            this.groupBoxPostProcess.PerformLayout();
            this.m_oRemappingGroupBox.ResumeLayout(false);
            this.m_oRemappingGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region loc
        /// <summary>
        /// Overwrites the resource texts with translated strings. The item assignments are by
        /// index, so each combo must still hold the designer's item count (10 alpha, 16 blend
        /// modes, 3 and 3 aliasing, 5 JPEG levels); a larger index would throw.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Text = LocText.Translated.Text_AdvancedSettingsForm;

            this.buttonDefault.Text = LocText.Translated.StrDefault;
            this.buttonPostProcessManage.Text = LocText.Translated.SaveAsDialogButtonPostProcessingManage;
            this.checkBoxPostProcessEnable.Text = LocText.Translated.Enable;
            this.checkBoxReplaceAll.Text = LocText.Translated.CheckBoxReplaceAll;
            // The alpha items are in order, so index i stands for the alpha (i + 1) / 10 used in
            // Load and on OK.
            this.comboBoxBlendAlpha.Items[0] = LocText.Translated.ComboBoxBlendAlphaItems;
            this.comboBoxBlendAlpha.Items[1] = LocText.Translated.ComboBoxBlendAlphaItems1;
            this.comboBoxBlendAlpha.Items[2] = LocText.Translated.ComboBoxBlendAlphaItems2;
            this.comboBoxBlendAlpha.Items[3] = LocText.Translated.ComboBoxBlendAlphaItems3;
            this.comboBoxBlendAlpha.Items[4] = LocText.Translated.ComboBoxBlendAlphaItems4;
            this.comboBoxBlendAlpha.Items[5] = LocText.Translated.ComboBoxBlendAlphaItems5;
            this.comboBoxBlendAlpha.Items[6] = LocText.Translated.ComboBoxBlendAlphaItems6;
            this.comboBoxBlendAlpha.Items[7] = LocText.Translated.ComboBoxBlendAlphaItems7;
            this.comboBoxBlendAlpha.Items[8] = LocText.Translated.ComboBoxBlendAlphaItems8;
            this.comboBoxBlendAlpha.Items[9] = LocText.Translated.ComboBoxBlendAlphaItems9;
            // Blend mode items are set by index and not in order; only the index matters, and that
            // index is what is stored in "LineMergeBlendMode".
            this.comboBoxBlendMode.Items[0] = LocText.Translated.ComboBoxBlendModeItems;
            this.comboBoxBlendMode.Items[1] = LocText.Translated.StrBlendModeMultiply;
            this.comboBoxBlendMode.Items[10] = LocText.Translated.StrBlendModeDifference;
            this.comboBoxBlendMode.Items[11] = LocText.Translated.StrBlendModeExclusion;
            this.comboBoxBlendMode.Items[12] = LocText.Translated.StrBlendModeLuminosity;
            this.comboBoxBlendMode.Items[13] = LocText.Translated.StrBlendModeHue;
            this.comboBoxBlendMode.Items[14] = LocText.Translated.StrBlendModeSaturation;
            this.comboBoxBlendMode.Items[15] = LocText.Translated.StrBlendModeColor;
            this.comboBoxBlendMode.Items[2] = LocText.Translated.StrBlendModeScreen;
            this.comboBoxBlendMode.Items[3] = LocText.Translated.StrBlendModeOverlay;
            this.comboBoxBlendMode.Items[4] = LocText.Translated.BlendMode4Darken;
            this.comboBoxBlendMode.Items[5] = LocText.Translated.StrBlendModeLighten;
            this.comboBoxBlendMode.Items[6] = LocText.Translated.ComboBoxBlendModeItems6;
            this.comboBoxBlendMode.Items[7] = LocText.Translated.ComboBoxBlendModeItems7;
            this.comboBoxBlendMode.Items[8] = LocText.Translated.ComboBoxBlendModeItems8;
            this.comboBoxBlendMode.Items[9] = LocText.Translated.ComboBoxBlendModeItems9;
            // Both aliasing combos reuse the JPEG low and high strings for their items 1 and 2, so
            // their stored value is the index 0..2.
            this.comboBoxImageAliasGraphics.Items[0] = LocText.Translated.StrNone;
            this.comboBoxImageAliasGraphics.Items[1] = LocText.Translated.SaveAsDialogJPEGQualityLow;
            this.comboBoxImageAliasGraphics.Items[2] = LocText.Translated.SaveAsDialogJPEGQualityHigh;
            this.comboBoxImageAliasText.Items[0] = LocText.Translated.StrNone;
            this.comboBoxImageAliasText.Items[1] = LocText.Translated.SaveAsDialogJPEGQualityLow;
            this.comboBoxImageAliasText.Items[2] = LocText.Translated.SaveAsDialogJPEGQualityHigh;
            this.comboBoxJPEGQuality.Items[0] = LocText.Translated.SaveAsDialogJPEGQualityMinimum;
            this.comboBoxJPEGQuality.Items[1] = LocText.Translated.SaveAsDialogJPEGQualityLow;
            this.comboBoxJPEGQuality.Items[2] = LocText.Translated.SaveAsDialogJPEGQualityMedium;
            this.comboBoxJPEGQuality.Items[3] = LocText.Translated.SaveAsDialogJPEGQualityHigh;
            this.comboBoxJPEGQuality.Items[4] = LocText.Translated.SaveAsDialogJPEGQualityMaximum;
            this.groupBoxFileType.Text = LocText.Translated.GroupBoxFileType;
            this.groupBoxImageAliasing.Text = LocText.Translated.SaveAsDialogGroupBoxImageAntiAliasing;
            this.groupBoxImageCompression.Text = LocText.Translated.SaveAsDialogGroupBoxImageCompression;



            this.groupBoxPostProcess.Text = LocText.Translated.GroupBoxPostProcess_AdvancedSettingsForm;
            this.groupBoxResolution.Text = LocText.Translated.Resolution;
            this.labelBlendAlpha.Text = LocText.Translated.LabelBlendAlpha;
            this.labelBlendMode.Text = LocText.Translated.SaveAsDialogLabelBlendMode;
            this.labelDefaultColorDepth.Text = LocText.Translated.LabelDefaultColorDepth;
            this.labelDefaultSaveAsType.Text = LocText.Translated.LabelDefaultSaveAsType;
            this.labelImageAliasingGraphics.Text = LocText.Translated.SaveAsDialogLabelImageAntiAliasingGraphics;
            this.labelImageAliasingText.Text = LocText.Translated.SaveAsDialogLabelImageAntiAliasingText;
            this.labelJpegQuality.Text = LocText.Translated.LabelJpegQuality;
            this.labelResolutionImage.Text = LocText.Translated.LabelImage;
            this.labelResolutionImageDPI.Text = LocText.Translated.SaveAsDialogLabelDpi;
            this.labelResolutionLine.Text = LocText.Translated.SaveAsDialogLabelResolutionLine;
            this.m_oRemappingGroupBox.Text = LocText.Translated.M_oRemappingGroupBox;
            this.m_oReplaceWithLabel.Text = LocText.Translated.M_oReplaceWithLabel;
            this.m_oWhatToReplaceLabel.Text = LocText.Translated.M_oWhatToReplaceLabel;
            this.radioButtonDraft.Text = LocText.Translated.SaveAsDialogRadioButtonResolutionDraft;
            this.radioButtonImageCompDefault.Text = LocText.Translated.Default;
            this.radioButtonImageCompGraphics.Text = LocText.Translated.SaveAsDialogRadioButtonImageCompressionGraphicsZIP;
            this.radioButtonImageCompPhotographs.Text = LocText.Translated.RadioButtonImageCompPhotographs;
            this.radioButtonPrint.Text = LocText.Translated.RadioButtonPrint;
            this.buttonCancel.Text = LocText.Translated.StrCancelAmp;
            this.buttonHelp.Text = LocText.Translated.ShowHelpToolStripMenuItem;
            this.buttonOk.Text = LocText.Translated.StrOK;
            this.checkBoxLineMerge.Text = LocText.Translated.SaveAsDialogGroupBoxLineMerge;
            this.groupBoxLineMerge.Text = LocText.Translated.SaveAsDialogGroupBoxLineMerge;
        }
        #endregion

        #region GUI Event Handlers

        /// <summary>
        /// Fills every control from the data. The whole body is in one try block, so the first
        /// exception is logged and every control after that point keeps its designer state.
        /// </summary>
        private void AcadAdvancedSettingsForm_Load(Object sender, EventArgs e)
        {
            String szValue;

            try
            {
                szValue = m_oData.GetString("DefaultFileType");

                // With a caller-supplied list the stored "DefaultFileTypeList" is not read at all.
                List<SupportedFileType> supportedFileTypes = !UseDistilleryMode ?
                    (List<SupportedFileType>)m_oData.Get("DefaultFileTypeList") :
                    _distilleryFileTypes;

                foreach (var ftype in supportedFileTypes)
                {
                    comboBoxSaveAsType.Items.Add(ftype);
                    // A match counts only when the stored type is not neutral; its description is
                    // assigned as the combo's text, and selecting it raises the handler that fills
                    // the color depth combo.
                    if (szValue == ftype.Extinsion && !m_oData.IsNeutral("DefaultFileType"))
                    {
                        comboBoxSaveAsType.Text = ftype.Description;
                    }
                }

                // With no match the first type is selected; an empty type list makes this
                // assignment throw, which the outer catch logs, and the rest of Load is skipped.
                if (comboBoxSaveAsType.Text.Length == 0)
                {
                    comboBoxSaveAsType.SelectedIndex = 0;
                }

                // Stored 0 selects graphics and 1 photographs; any other value selects the default
                // button, which OK writes back as -1. A neutral value leaves all three unchecked,
                // and OK then writes nothing for this key.
                if (!m_oData.IsNeutral("ImageCompType"))
                {
                    switch (m_oData.GetInt("ImageCompType"))
                    {
                        case 0:	// graphics - ZIP
                            radioButtonImageCompGraphics.Checked = true;
                            break;
                        case 1:	// photographs
                            radioButtonImageCompPhotographs.Checked = true;
                            break;
                        default: // unknown - use default
                            radioButtonImageCompDefault.Checked = true;
                            break;
                    }
                }
                else
                {
                    radioButtonImageCompGraphics.Checked = false;
                    radioButtonImageCompPhotographs.Checked = false;
                    radioButtonImageCompDefault.Checked = false;
                }
                // The converter maps the stored quality to an index, so 75 shows index 3; OK
                // writes 25 times the index, so a stored value that is not a multiple of 25 comes
                // back as a step of 25.
                SelviDex.ControlUtilities.UpdateComboBox(comboBoxJPEGQuality, m_oData, "ImageJpegQuality", x => x /25);
                SelviDex.ControlUtilities.UpdateCheckbox(checkBoxPostProcessEnable, m_oData, "PDFPostProcess");
                // Checked is also true for the indeterminate state, so the manage button is
                // enabled then too.
                buttonPostProcessManage.Enabled = checkBoxPostProcessEnable.Checked;
                m_iPDFVersion = m_oData.GetInt("PDFVersion");
                m_bPDFProcessMasks = m_oData.GetBool("PDFProcessMask");
                m_bPDFFixStripedImageTransparency = m_oData.GetBool("PDFFixStripedImageTransparency");
                m_bPDFCombineAdjacentImage = m_oData.GetBool("PDFCombineAdjacentImages");
                m_bPDFOptimizeSolidColorImages = m_oData.GetBool("PDFOptimizeSolidImages");
                m_bPDFRemoveTextClipping = m_oData.GetBool("PDFTextClippingRemove");
                m_bPDFSimplifyClippingPaths = m_oData.GetBool("PDFSimplifyClippingPaths");

                // A true value means draft and false means print; OK writes 1 for draft and 0 for
                // print, and writes nothing when neither is checked.
                if (!m_oData.IsNeutral("LineQuality"))
                {
                    radioButtonDraft.Checked = m_oData.GetBool("LineQuality");
                    radioButtonPrint.Checked = !m_oData.GetBool("LineQuality");
                }
                else
                {
                    radioButtonDraft.Checked = false;
                    radioButtonPrint.Checked = false;
                }

                comboBoxResolutionImage.Items.Clear();
                string currentRes = m_oData.GetString("ImageResDPI");

                // The entry must hold a string array; any other type throws here and ends Load
                // through the outer catch.
                string[] resList = (string[])m_oData.Get("ImageResolutionList");
                var resOptions = new List<string>(resList);
                foreach (var resOption in resOptions)
                {
                    comboBoxResolutionImage.Items.Add(resOption);
                    // Both sides are trimmed so padding differences still match; a neutral stored
                    // value never matches.
                    if (resOption.Trim() == currentRes.Trim() && !m_oData.IsNeutral("ImageResDPI"))
                    {
                        comboBoxResolutionImage.Text = resOption;
                    }
                }

                // Falls back to the last resolution in the list when nothing matched, the same
                // item the Default button picks.
                if (comboBoxResolutionImage.Text.Length == 0 && comboBoxResolutionImage.Items.Count > 0)
                {
                    comboBoxResolutionImage.SelectedIndex = comboBoxResolutionImage.Items.Count - 1;
                }

                SelviDex.ControlUtilities.UpdateComboBox(comboBoxImageAliasGraphics, m_oData, "ImageAliadGraphics");
                SelviDex.ControlUtilities.UpdateComboBox(comboBoxImageAliasText, m_oData, "ImageAliasText");
                SelviDex.ControlUtilities.UpdateCheckbox(checkBoxLineMerge, m_oData, "LineMergeOn");
                SelviDex.ControlUtilities.UpdateComboBox(comboBoxBlendMode, m_oData, "LineMergeBlendMode");


                // Alpha is stored as text and parsed with the shared number format; a missing or
                // unparsable value keeps 1.0.
                String alpha = m_oData.GetString("LineMergeAlpha");
                double alphaDbl = 1;
                if (!String.IsNullOrEmpty(alpha))
                {
                    try
                    {
                        alphaDbl = double.Parse(alpha, PushbuttonPub.NFI);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Converts alpha to an item index: 0.5 gives 4 and 1.0 gives 9. A value of 0 gives
                // -1, which clears the selection, and a value above 1.0 gives an index past the
                // last item, which throws into the outer catch.
                comboBoxBlendAlpha.SelectedIndex = (int)(alphaDbl * 10 - 1);
                // enable/disable stuff
                checkBoxLineMerge_CheckedChanged(this, null);

                // Defaults are applied after the stored values, so they win when requested.
                if (m_bSetToDefaults)
                {
                    SetToDefaults();
                }
            }
            catch (Exception oException)
            {
                PushbuttonPub.log.Err("AcadAdvanedSettings.Load", null, oException);
            }
        }

        /// <summary>
        /// Writes fixed default choices into the controls only; nothing reaches the data until OK.
        /// JPEG index 3 is written as 75, both aliasing combos take their last item, and alpha
        /// index 9 means 1.0. The image resolution is not touched here.
        /// </summary>
        public void SetToDefaults()
        {
            try
            {
                // Setting the file type first refills the color depth combo through its handler,
                // so the color index has to be set after it, when the type has a depth. If the
                // file type list is empty the assignment throws and the later defaults are not
                // applied.
                comboBoxSaveAsType.SelectedIndex = 0;
                if (comboBoxColorSettings.Items.Count > 0)
                    comboBoxColorSettings.SelectedIndex = 0;

                radioButtonImageCompGraphics.Checked = true;

                comboBoxJPEGQuality.SelectedIndex = 3;
                radioButtonPrint.Checked = true;
                comboBoxImageAliasText.SelectedIndex = 2;
                comboBoxImageAliasGraphics.SelectedIndex = 2;
                checkBoxLineMerge.Checked = false;
                comboBoxBlendMode.SelectedIndex = 4;
                comboBoxBlendAlpha.SelectedIndex = 9;
            }
            catch (Exception oException)
            {
                PushbuttonPub.log.Err("AdvancedSettingsForm.SetToDefaults", null, oException);
            }
        }

        /// <summary>
        /// Adds the one default SetToDefaults leaves out: the last image resolution; with an empty
        /// list this becomes -1 and clears the selection.
        /// </summary>
        private void buttonDefault_Click(Object sender, EventArgs e)
        {
            SetToDefaults();
            comboBoxResolutionImage.SelectedIndex = comboBoxResolutionImage.Items.Count - 1;
        }

        /// <summary>
        /// Writes every control back through the updater. The button carries DialogResult.OK, so
        /// the dialog closes with OK even if a write throws and is logged here.
        /// </summary>
        private void buttonOk_Click(Object sender, EventArgs e)
        {
            try
            {
                var colorDepth = comboBoxColorSettings.SelectedItem as SupporedColorDepth;
                var fileType = comboBoxSaveAsType.SelectedItem as SupportedFileType;
                // The color depth is written only together with a file type, so it always belongs
                // to the selected type.
                if (fileType != null)
                {
                    m_oDataUpdater.UpdateEntry("DefaultFileType", fileType.Extinsion);

                    if (colorDepth != null)
                        m_oDataUpdater.UpdateEntry("ColorDepth", colorDepth.ID);
                }

                if (radioButtonImageCompPhotographs.Checked)
                {
                    m_oDataUpdater.Set("ImageCompType", 1);
                }
                else if (radioButtonImageCompGraphics.Checked)
                {
                    m_oDataUpdater.Set("ImageCompType", 0);
                }
                else if (radioButtonImageCompDefault.Checked)
                {
                    m_oDataUpdater.Set("ImageCompType", -1);
                }

                // Each index-based setting is skipped when its combo has no selection, which keeps
                // the stored value.
                if (comboBoxJPEGQuality.SelectedIndex != -1)
                {
                    m_oDataUpdater.UpdateEntry("ImageJpegQuality", 25 * comboBoxJPEGQuality.SelectedIndex);
                }

                // Checked is true in the indeterminate state, so an indeterminate checkbox is
                // stored as true.
                m_oDataUpdater.UpdateEntry("PDFPostProcess", checkBoxPostProcessEnable.Checked);
                // These come from the fields, which hold the loaded values or what the
                // post-process dialog returned.
                m_oDataUpdater.UpdateEntry("PDFVersion", m_iPDFVersion);
                m_oDataUpdater.UpdateEntry("PDFProcessMask", m_bPDFProcessMasks);
                m_oDataUpdater.UpdateEntry("PDFFixStripedImageTransparency", m_bPDFFixStripedImageTransparency);
                m_oDataUpdater.UpdateEntry("PDFCombineAdjacentImages", m_bPDFCombineAdjacentImage);
                m_oDataUpdater.UpdateEntry("PDFOptimizeSolidImages", m_bPDFOptimizeSolidColorImages);
                m_oDataUpdater.UpdateEntry("PDFTextClippingRemove", m_bPDFRemoveTextClipping);
                m_oDataUpdater.UpdateEntry("PDFSimplifyClippingPaths", m_bPDFSimplifyClippingPaths);

                if (radioButtonDraft.Checked || radioButtonPrint.Checked)
                    m_oDataUpdater.Set("LineQuality", (radioButtonDraft.Checked) ? 1 : 0);

                // When the resolution text equals the translated "Default" string, "-1" is stored
                // instead of the text.
                if (comboBoxResolutionImage.Text == LocText.Translated.Default)
                {
                    m_oDataUpdater.SetString("ImageResDPI", "-1");
                }
                else
                {
                    m_oDataUpdater.UpdateEntry("ImageResDPI", comboBoxResolutionImage.Text);
                }
                if (comboBoxImageAliasGraphics.SelectedIndex != -1)
                {
                    m_oDataUpdater.UpdateEntry("ImageAliadGraphics", comboBoxImageAliasGraphics.SelectedIndex);
                }
                if (comboBoxImageAliasText.SelectedIndex != -1)
                {
                    m_oDataUpdater.UpdateEntry("ImageAliasText", comboBoxImageAliasText.SelectedIndex);
                }
                m_oDataUpdater.UpdateEntry("LineMergeOn", checkBoxLineMerge.Checked);
                if (comboBoxBlendMode.SelectedIndex != -1)
                {
                    m_oDataUpdater.UpdateEntry("LineMergeBlendMode", comboBoxBlendMode.SelectedIndex);
                }
                if (comboBoxBlendAlpha.SelectedIndex != -1)
                {
                    // Turns the item index back into alpha: index 4 gives (4 + 1) / 10 = 0.5.
                    m_oDataUpdater.UpdateEntry("LineMergeAlpha", ((double)(comboBoxBlendAlpha.SelectedIndex + 1) / 10));
                }

                // An empty replace-with path leaves the settings data's ReplaceWith as it was.
                if (!String.IsNullOrEmpty(m_oReplaceWith.Path))
                {
                    m_oSettingsData.ReplaceWith = m_oReplaceWith.Path;
                }

            }
            catch (Exception oException)
            {
                PushbuttonPub.log.Err("AcadAdvanedSettings.OK", null, oException);
            }
        }

        /// <summary>
        /// Keeps the blend combos usable only while line merging is on. Load also calls this with
        /// null arguments, which it does not use, to sync them after loading.
        /// </summary>
        private void checkBoxLineMerge_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            comboBoxBlendMode.Enabled = checkBoxLineMerge.Checked;
            comboBoxBlendAlpha.Enabled = checkBoxLineMerge.Checked;
        }

        /// <summary>
        /// Must be called before the Help button is clicked to take effect.
        /// </summary>
        public void SetHelpCode(int pCode)
        {
            m_iHelpPageCode = pCode;
        }

        /// <summary>
        /// The help file path is looked up in the registry only when no help file is already set.
        /// </summary>
        private void buttonHelp_Click(Object sender, EventArgs e)
        {
            if (!PushbuttonPub.HelpFileExists())
            {
                PushbuttonPub.SetHelp(GetHelpFile());
            }
            PushbuttonPub.ShowHelp(null, m_iHelpPageCode);
        }

        /// <summary>
        /// Returns an empty string when the registry key is missing, and null when the key exists
        /// without a "HelpFile" value.
        /// </summary>
        public static String GetHelpFile()
        {
            String szHelp = "";
            String szRegPath = OFFICE_APP_REG_KEY;
            RegistryKey oRegKey;
            oRegKey = Registry.LocalMachine.OpenSubKey(szRegPath);
            if (oRegKey != null)
            {
                szHelp = (String)oRegKey.GetValue("HelpFile");
                oRegKey.Close();
            }

            return szHelp;
        }

        /// <summary>
        /// Keeps the current color depth across file type changes by matching its ID among the new
        /// type's depths; before any depth is listed the stored "ColorDepth" is used instead. For
        /// example, with depth 2 selected, a new type that lists ID 2 keeps it, while one that does
        /// not falls back to its first depth.
        /// </summary>
        private void comboBoxSaveAsType_SelectedIndexChanged(Object sender, EventArgs e)
        {
            int colorDepthSel;
            SupporedColorDepth colorDepth = comboBoxColorSettings.SelectedItem as SupporedColorDepth;
            if (colorDepth != null)
            {
                colorDepthSel = colorDepth.ID;
            }
            else
            {
                colorDepthSel = m_oData.GetInt("ColorDepth");
            }
            // Cleared first so depths of the previous type never remain; a type with no depth list
            // leaves the combo empty.
            comboBoxColorSettings.Items.Clear();

            var type = comboBoxSaveAsType.SelectedItem as SupportedFileType;
            if (type != null && type.ColorDepths != null)
            {
                foreach (var depth in type.ColorDepths)
                {
                    comboBoxColorSettings.Items.Add(depth);
                    if (depth.ID == colorDepthSel)
                    {
                        comboBoxColorSettings.Text = depth.Description;
                    }
                }
            }

            if (comboBoxColorSettings.Text.Length == 0 && comboBoxColorSettings.Items.Count > 0)
            {
                comboBoxColorSettings.SelectedIndex = 0;
            }

            // The combo is disabled when there is no choice to make, that is, with zero or one
            // depth.
            comboBoxColorSettings.Enabled = comboBoxColorSettings.Items.Count > 1;
        }


        /// <summary>
        /// Each call builds a new dialog, so it starts with no state and is filled from the fields
        /// before showing.
        /// </summary>
        private static BBPostProcessDialog GetBBPostProcessDialog()
        {
            return new BBPostProcessDialog();
        }

        #endregion

        /// <summary>
        /// Passes the current PDF fields into the dialog and copies them back only when it returns
        /// OK, so cancelling keeps the earlier values; nothing is written to the data until this
        /// form's OK.
        /// </summary>
        private void buttonPostProcessManage_Click(object sender, EventArgs e)
        {
            BBPostProcessDialog dialog = GetBBPostProcessDialog();
            dialog.SetPDFVersion(m_iPDFVersion);
            dialog.SetProcessMasks(m_bPDFProcessMasks);
            dialog.SetFixStripedImageTransparency(m_bPDFFixStripedImageTransparency);
            dialog.SetCombineAdjacentImages(m_bPDFCombineAdjacentImage);
            dialog.SetOptimizeSolidColorImages(m_bPDFOptimizeSolidColorImages);
            dialog.SetRemoveTextClipping(m_bPDFRemoveTextClipping);
            dialog.SetSimplifyClippingPaths(m_bPDFSimplifyClippingPaths);

            if (dialog.DoShowDialog(this) == (int)DialogResult.OK)
            {
                m_iPDFVersion = dialog.GetPDFVersion();
                m_bPDFProcessMasks = dialog.GetProcessMasks();
                m_bPDFFixStripedImageTransparency = dialog.GetFixStripedImageTransparency();
                m_bPDFCombineAdjacentImage = dialog.GetCombineAdjacentImages();
                m_bPDFOptimizeSolidColorImages = dialog.GetOptimizeSolidColorImages();
                m_bPDFRemoveTextClipping = dialog.GetRemoveTextClipping();
                m_bPDFSimplifyClippingPaths = dialog.GetSimplifyClippingPaths();
            }   
        }

        /// <summary>
        /// Mirrors the Load rule: the manage button follows the checkbox, including the
        /// indeterminate state.
        /// </summary>
        private void checkBoxPostProcessEnable_CheckedChanged(object sender, EventArgs e)
        {
            buttonPostProcessManage.Enabled = checkBoxPostProcessEnable.Checked;
                
        }

        /// <summary>
        /// Replace-all disables the common path and its label, since no single path is being
        /// replaced. The flag is written into the settings data right away, not on OK, and needs
        /// the form to have been built with settings data.
        /// </summary>
        private void checkBoxReplaceAll_CheckedChanged(object sender, EventArgs e)
        {
            m_oCommonPath.Enabled = !checkBoxReplaceAll.Checked;
            m_oWhatToReplaceLabel.Enabled = !checkBoxReplaceAll.Checked;
            m_oSettingsData.ReplaceAll = checkBoxReplaceAll.Checked;
        }
    }
}
