/*
 * Collects a 3D model source (a file path, the clipboard or an annotation's current model), a page
 * size and orientation, an insert position, a set of standard views, and default background,
 * lighting and render settings, then applies them to a document. One Init overload must run before
 * the dialog is shown; it fixes the mode, hides and reflows controls, and preloads the combos. On
 * OK, buttonOK_Click maps combo indices back to enums and wraps the static Apply methods in a
 * document transaction. It saves the settings to preferences only on success. mInitFlag is shared
 * by the handlers to mute events while code itself rewrites controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;
using Mirilix.Utilities.Redline;
using Mirilix.Utilities;
using Mirilix.Framework.Dialogs.PagesManagement;
using PageSizeItem = Mirilix.Framework.Dialogs.PagesManagement.PageSizeItem;

namespace Mirilix.Framework.Dialogs
{
    /// <summary>
    /// Dialog form whose buttonOK and buttonCancel are inherited from Dialog, with buttonOK's Click
    /// wired to buttonOK_Click in InitializeComponent. The static Apply and BuildViews methods need
    /// no dialog instance and take the document, annotation and render settings as arguments.
    /// </summary>
    public class Dialog3DAddContent : Dialog
    {
        #region Members

        /// <summary>
        /// Selects how Init lays out the form and what buttonOK_Click does. EditAnnotation is set
        /// only by Init(Scene3D). The other two Init overloads return false for it before reaching
        /// the file, colour and combo setup.
        /// </summary>
        public enum Dialog3DType { NewDocument, NewPage, NewAnnotation, EditAnnotation };
        /// <summary>
        /// Document that receives the new page or annotation and the transaction; in edit mode it
        /// is taken from the scene's annotation.
        /// </summary>
        private Document mActiveDocument;
        /// <summary>
        /// Zero-based page index from Init, shown one-based in textBoxPageNumber. For NewDocument
        /// and NewPage, buttonOK_Click overwrites it with the insertion index before
        /// RemoveOpenAction and the Apply call read it.
        /// </summary>
        private int mActivePage;
        private Dialog3DType mDialog3DType;
        /// <summary>
        /// Target rectangle for NewAnnotation, passed unchanged to ApplyInsert3DAnnotation, which
        /// rejects a width or height under 0.1. Edit mode stores the annotation's Rect here, but
        /// the edit apply reads the Rect from the annotation itself.
        /// </summary>
        private Mirilix.Core.Graphics.BBRectangleF mBBox;
        /// <summary>
        /// Scene being edited. It is set only by Init(Scene3D) and is null after the other
        /// overloads, and only the EditAnnotation branch of buttonOK_Click dereferences it.
        /// </summary>
        private Scene3D mScene;
        /// <summary>
        /// Units of the width and height text boxes; every parse of those boxes goes through
        /// ConvertUnitsToPoints with this value.
        /// </summary>
        private Mirilix.Types.Core.Enums.UnitsEnu mUnits;
        /// <summary>
        /// Decimal separator of the current culture, the same culture float.Parse uses; a trailing
        /// one is cut off before parsing.
        /// </summary>
        private string mDecimalSeparator;
        /// <summary>
        /// Re-entrancy guard. Code that writes control text or selection sets it true first, and
        /// the Leave, TextChanged and page-size SelectedIndexChanged handlers skip their work while
        /// it is set, so programmatic changes do not trigger validation or recomputation.
        /// </summary>
        private bool mInitFlag;
        /// <summary>
        /// Page width in points. The Apply methods accept only 72 to 14400 points and keep the old
        /// value otherwise; the page-size handler sets it from the combo item or the text boxes.
        /// </summary>
        private float mCurrentWidth;
        private float mCurrentHeight;
        /// <summary>
        /// Orientation applied by the last run of ComboPageSize_SelectedIndexChanged. Comparing it
        /// with the radio buttons tells that handler whether the orientation has just flipped, in
        /// which case the custom width and height texts are read crosswise.
        /// </summary>
        private bool mLandscape;
        /// <summary>
        /// True when Init found neither a file name nor a clipboard model; OnShown then opens the
        /// file browser at once.
        /// </summary>
        private bool mUseScene;
        /// <summary>
        /// Optional view dictionary text from the second Init overload; when it is not null,
        /// BuildViews turns it into the first view of the list. Only the NewAnnotation path passes
        /// it on.
        /// </summary>
        private string mViewDictString;
        /// <summary>
        /// Designer container, disposed in Dispose when set.
        /// </summary>
        System.ComponentModel.IContainer components;
        private GroupBox groupBoxAdd3DContent;
        private GroupBox groupBoxViews;
        /// <summary>
        /// Fifteen items whose order is not the enum order; the mapping switches in Init and
        /// buttonOK_Click translate between the two.
        /// </summary>
        private ComboBox comboBoxDefaultRenderingMode;
        private Label labelDefaultRenderingMode;
        /// <summary>
        /// Twelve items. Indices 0 to 2 are mapped explicitly, and higher indices are cast straight
        /// to the lighting enum.
        /// </summary>
        private ComboBox comboBoxDefaultLighting;
        private Label labelDefaultLighting;
        /// <summary>
        /// Its BackColor holds the chosen colour: Init writes it, and buttonOK_Click reads it,
        /// converts it with ToBBColor and saves it on success.
        /// </summary>
        private Button buttonBackgroundColor;
        private Label labelDefaultBackgroundColor;
        /// <summary>
        /// Seven items. buttonOK_Click maps indices 1 to 5 to sets of standard views and index 6 to
        /// including the model file's own views.
        /// </summary>
        private ComboBox comboBoxAddStandardViews;
        private Label labelPageSize;
        private Button buttonBrowse3DFile;
        private TextBox textBox3DFile;
        private Label label3DFileName;
        private GroupBox groupBoxLocation;
        /// <summary>
        /// Two-item choice: at OK, index 1 lowers the computed insertion index by one and index 0
        /// leaves it as is.
        /// </summary>
        private ComboBox comboBoxLocation;
        private Label labelOfPages;
        private TextBox textBoxPageNumber;
        private RadioButton radioButtonPage;
        private RadioButton radioButtonLast;
        private RadioButton radioButtonFirst;
        /// <summary>
        /// Item 0 is the custom size built from preferences; the remaining items are the printer's
        /// paper sizes, sorted.
        /// </summary>
        private ComboBox comboBoxPageSize;
        private Mirilix.Utilities.GUI.TextBoxEnterKey textBoxHeight;
        private Mirilix.Utilities.GUI.TextBoxEnterKey textBoxWidth;
        private Label labelHeight;
        private Label labelWidth;
        private RadioButton radioButtonLandscape;
        private RadioButton radioButtonPortrait;
        private Label labelViewUnits;
        private Label labelAddViews;
        /// <summary>
        /// Visible only after Init(Scene3D). When checked, buttonOK_Click adds Replace_Views to the
        /// view flags. InitializeComponent starts it checked, and choosing a new file checks and
        /// locks it.
        /// </summary>
        private CheckBox checkBoxReplaceViews;
        #endregion
        #region Public Mathods

        /// <summary>
        /// Builds the controls and hooks the colour drop-down to the background button. An Init
        /// overload must be called afterwards, because the constructor sets no document, mode or
        /// combo selection.
        /// </summary>
        public Dialog3DAddContent()
        {
            InitializeComponent();
            Mirilix.Utilities.GUI.DropDown.ColorDropDown.AttachButton(this.buttonBackgroundColor, false, true, false, buttonColorDropDown_DropDownButtonClick);
        }

        /// <summary>
        /// Sets up a new page, new document or new annotation from a file name or the clipboard,
        /// taking colour, lighting and render mode from preferences. Returns false for
        /// EditAnnotation, which needs Init(Scene3D). A non-empty pFileName wins over the
        /// clipboard; with neither, mUseScene makes OnShown open the file browser.
        /// </summary>
        public bool Init(Document pActiveDocument, int pActivePage, Dialog3DType pDialog3DType, Core.Graphics.BBRectangleF pBBox, string pFileName)
        {
            // Clears a scene left on this instance by an earlier Init(Scene3D) call.
            mScene = null;

            mActiveDocument = pActiveDocument;
            mActivePage = pActivePage;
            mDialog3DType = pDialog3DType;
            mBBox = pBBox;
            mUnits = APreferences.Keg.ApplicationUnits;
            mDecimalSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            mViewDictString = null;

            // Only centimetres and inches set the units label; any other unit keeps the text from
            // InitializeComponent. The second overload uses UnitsEnuToString for all units
            // instead.
            switch (mUnits)
            {
                case Mirilix.Types.Core.Enums.UnitsEnu.Centimeters:
                    {
                        this.labelViewUnits.Text = Properties.Resources.StrCM;
                        break;
                    }
                case Mirilix.Types.Core.Enums.UnitsEnu.Inches:
                    {
                        this.labelViewUnits.Text = Properties.Resources.StrInches;
                        break;
                    }
            }

            switch (mDialog3DType)
            {
                case Dialog3DType.NewDocument:
                    {
                        this.Text = Properties.Resources.StrNew3DPDF;
                        this.radioButtonFirst.Checked = true;
                        this.groupBoxLocation.Visible = false;
                        // Index 1 together with the First radio button makes buttonOK_Click
                        // compute 1 - 1 = 0, so a new document's page goes in at index 0.
                        this.comboBoxLocation.SelectedIndex = 1;
                        // Shrinks the form so the OK row sits below groupBoxViews with the same
                        // gap it had below the now hidden location group. Example: a location
                        // bottom of 300 and an OK top of 310 give a gap of 10, so the height
                        // becomes the views bottom plus 10, plus the OK height, plus the margin
                        // under OK.
                        int vivible = buttonOK.Top - groupBoxLocation.Bottom;
                        int bottom = this.Height - buttonOK.Bottom;
                        this.Height = groupBoxViews.Bottom + vivible + buttonOK.Height + bottom;

                        break;
                    }
                case Dialog3DType.NewPage:
                    {
                        this.Text = Properties.Resources.StrInsert3DPDFPage;
                        // Index 0 means no decrement, so the typed page number n becomes insertion
                        // index n. Checking radioButtonPage also enables the page box through
                        // RadioButtonPage_CheckedChanged.
                        this.comboBoxLocation.SelectedIndex = 0;
                        this.radioButtonPage.Checked = true;
                        break;
                    }
                case Dialog3DType.NewAnnotation:
                    {
                        this.Text = Properties.Resources.StrAdd3DContent;
                        this.radioButtonFirst.Checked = true;
                        this.groupBoxLocation.Visible = false;
                        this.comboBoxLocation.SelectedIndex = 1;
                        // An annotation goes on an existing page at mBBox, so all page-size and
                        // orientation controls are hidden.
                        this.labelPageSize.Visible = false;
                        this.comboBoxPageSize.Visible = false;
                        this.labelHeight.Visible = false;
                        this.labelWidth.Visible = false;
                        this.textBoxHeight.Visible = false;
                        this.textBoxWidth.Visible = false;
                        this.radioButtonPortrait.Visible = false;
                        this.radioButtonLandscape.Visible = false;
                        this.labelViewUnits.Visible = false;
                        // Keeps the gap between the two group boxes: the content group is cut to
                        // end 16 pixels below the standard-views combo, and groupBoxViews moves up
                        // by the same amount.
                        int delta = this.groupBoxViews.Top - this.groupBoxAdd3DContent.Bottom;
                        this.groupBoxAdd3DContent.Height = this.comboBoxAddStandardViews.Top + this.comboBoxAddStandardViews.Height + 16;
                        this.groupBoxViews.Top = groupBoxAdd3DContent.Bottom + delta;
                        int vivible = buttonOK.Top - groupBoxLocation.Bottom;
                        int bottom = this.Height - buttonOK.Bottom;
                        this.Height = groupBoxViews.Bottom + vivible + buttonOK.Height + bottom;
                        break;
                    }
                // Edit mode needs a scene; returning here leaves the file, colour and combo fields
                // unset.
                case Dialog3DType.EditAnnotation:
                    {
                        return false;
                    }
            }

            this.mUseScene = false;
            // Hidden here, so the checked state set by InitializeComponent stays, and
            // buttonOK_Click adds Replace_Views in these modes, also after browsing, which checks
            // it again.
            this.checkBoxReplaceViews.Visible = false;
            if (!string.IsNullOrEmpty(pFileName))
            {
                textBox3DFile.Text = pFileName;
            }
            else if (U3DClipboardUtil.CanPasteU3D())
            {
                // This resource text marks the clipboard as the source. buttonOK_Click compares
                // the box text with the same resource string and fetches the file at that point.
                // Read-only keeps the marker from being edited into a path.
                textBox3DFile.Text = Properties.Resources.StrFromClipboard;
                textBox3DFile.ReadOnly = true;
            }
            else
            {
                // No source yet: OnShown opens the file browser, and if the user cancels, the
                // empty path fails the File.Exists check at OK.
                this.mUseScene = true;
                textBox3DFile.Text = string.Empty;
            }

            // Index 0 has no case in buttonOK_Click, so no standard views are requested and
            // BuildViews adds only its fallback orthographic iso view.
            this.comboBoxAddStandardViews.SelectedIndex = 0;

            // Colour saved by the last successful OK.
            this.buttonBackgroundColor.BackColor = DradeZa.APreferences.Keg.Annotation3DAddBackgroundColor.ToGDIColor();

            // The stored preference is cast through Byte to the enum. Artwork, None and White map
            // to indices 0 to 2 and any other value is used directly as the index, which matches
            // the write-back in buttonOK_Click.
            switch ((Lighting3D.Lighting3DEnum)(Byte)DradeZa.APreferences.Keg.Annotation3DAddLightingMode)
            {
                case Lighting3D.Lighting3DEnum.Artwork:
                    this.comboBoxDefaultLighting.SelectedIndex = 0;
                    break;
                case Lighting3D.Lighting3DEnum.None:
                    this.comboBoxDefaultLighting.SelectedIndex = 1;
                    break;
                case Lighting3D.Lighting3DEnum.White:
                    this.comboBoxDefaultLighting.SelectedIndex = 2;
                    break;
                default:
                    // The stored int becomes the index unchanged, so it must be a valid index of
                    // the twelve lighting items.
                    this.comboBoxDefaultLighting.SelectedIndex = DradeZa.APreferences.Keg.Annotation3DAddLightingMode;
                    break;
            }

            // Combo indices follow the item order in the resources, not the enum order
            // (BoundingBox is 4 and Vertices is 5). Unknown values fall back to Solid at index 0.
            switch ((RenderMode3D.RenderModeEnum)(Byte)DradeZa.APreferences.Keg.Annotation3DRenderMode)
            {
                case RenderMode3D.RenderModeEnum.Solid:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 0;
                    break;
                case RenderMode3D.RenderModeEnum.Wireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 1;
                    break;
                case RenderMode3D.RenderModeEnum.SolidWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 2;
                    break;
                case RenderMode3D.RenderModeEnum.Transparent:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 3;
                    break;
                case RenderMode3D.RenderModeEnum.Vertices:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 5;
                    break;
                case RenderMode3D.RenderModeEnum.BoundingBox:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 4;
                    break;
                case RenderMode3D.RenderModeEnum.Illustration:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 6;
                    break;
                case RenderMode3D.RenderModeEnum.SolidOutline:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 7;
                    break;
                case RenderMode3D.RenderModeEnum.TransparentWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 8;
                    break;
                case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 9;
                    break;
                case RenderMode3D.RenderModeEnum.HiddenWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 10;
                    break;
                case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 11;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 12;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedIllustration:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 13;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedVertices:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 14;
                    break;
                default:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 0;
                    break;
            }

            // Shown one-based; TextBoxPageNumber_TextChanged converts edits back into the
            // zero-based field.
            this.textBoxPageNumber.Text = (mActivePage + 1).ToString();
            // For example, a 12-page document shows the StrOf text followed by a space and 12.
            this.labelOfPages.Text = Properties.Resources.StrOf + " " + mActiveDocument.DocCatalog.Pages.Count.ToString();

            // StrInto is a format string whose placeholder receives the document's file name
            // without its folders.
            this.groupBoxLocation.Text = string.Format(Properties.Resources.StrInto, Path.GetFileName(mActiveDocument.FileName));

            // Checking Landscape unchecks Portrait if it was checked, and Portrait's
            // CheckedChanged runs the page-size handler. The flag makes that call return at once,
            // since on first use the page-size combo has no items yet.
            mInitFlag = true;
            this.radioButtonLandscape.Checked = true;
            mInitFlag = false;
            // Runs after the flag is cleared. Selecting item 0 inside it raises
            // SelectedIndexChanged, which fills mCurrentWidth, mCurrentHeight and both text boxes
            // in landscape form.
            SetupPageSizeCombo();

            return true;
        }

        /// <summary>
        /// Same set-up as the first overload, but with caller-supplied settings. pBackgroundColor
        /// is an ARGB int, pRenderMode and pLightingMode are enum values as ints, and
        /// pViewDictString, when given, becomes an extra first view. The standard-views combo
        /// starts at index 6, so the model file's own views are included.
        /// </summary>
        public bool Init(Document pActiveDocument, int pActivePage, Dialog3DType pDialog3DType, Core.Graphics.BBRectangleF pBBox, string pFileName,
            int pBackgroundColor, int pRenderMode, int pLightingMode, string pViewDictString = null)
        {
            mScene = null;

            mActiveDocument = pActiveDocument;
            mActivePage = pActivePage;
            mDialog3DType = pDialog3DType;
            mBBox = pBBox;
            mUnits = DradeZa.APreferences.Keg.ApplicationUnits;
            mDecimalSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            mViewDictString = pViewDictString;

            // Unlike the first overload, every unit gets a label text here.
            this.labelViewUnits.Text = DradeZa.APreferences.UnitsEnuToString(mUnits);

            switch (mDialog3DType)
            {
                case Dialog3DType.NewDocument:
                    {
                        this.Text = Properties.Resources.StrNew3DPDF;
                        this.radioButtonFirst.Checked = true;
                        this.groupBoxLocation.Visible = false;
                        this.comboBoxLocation.SelectedIndex = 1;
                        int vivible = buttonOK.Top - groupBoxLocation.Bottom;
                        int bottom = this.Height - buttonOK.Bottom;
                        this.Height = groupBoxViews.Bottom + vivible + buttonOK.Height + bottom;

                        break;
                    }
                case Dialog3DType.NewPage:
                    {
                        this.Text = Properties.Resources.StrInsert3DPDFPage;
                        this.comboBoxLocation.SelectedIndex = 0;
                        this.radioButtonPage.Checked = true;
                        break;
                    }
                case Dialog3DType.NewAnnotation:
                    {
                        this.Text = Properties.Resources.StrAdd3DContent;
                        this.radioButtonFirst.Checked = true;
                        this.groupBoxLocation.Visible = false;
                        this.comboBoxLocation.SelectedIndex = 1;
                        this.labelPageSize.Visible = false;
                        this.comboBoxPageSize.Visible = false;
                        this.labelHeight.Visible = false;
                        this.labelWidth.Visible = false;
                        this.textBoxHeight.Visible = false;
                        this.textBoxWidth.Visible = false;
                        this.radioButtonPortrait.Visible = false;
                        this.radioButtonLandscape.Visible = false;
                        this.labelViewUnits.Visible = false;
                        int delta = this.groupBoxViews.Top - this.groupBoxAdd3DContent.Bottom;
                        this.groupBoxAdd3DContent.Height = this.comboBoxAddStandardViews.Top + this.comboBoxAddStandardViews.Height + 16;
                        this.groupBoxViews.Top = groupBoxAdd3DContent.Bottom + delta;
                        int vivible = buttonOK.Top - groupBoxLocation.Bottom;
                        int bottom = this.Height - buttonOK.Bottom;
                        this.Height = groupBoxViews.Bottom + vivible + buttonOK.Height + bottom;
                        break;
                    }
                case Dialog3DType.EditAnnotation:
                    {
                        return false;
                    }
            }

            this.mUseScene = false;
            this.checkBoxReplaceViews.Visible = false;
            if (!string.IsNullOrEmpty(pFileName))
            {
                textBox3DFile.Text = pFileName;
            }
            else if (U3DClipboardUtil.CanPasteU3D())
            {
                textBox3DFile.Text = Properties.Resources.StrFromClipboard;
                textBox3DFile.ReadOnly = true;
            }
            else
            {
                this.mUseScene = true;
                textBox3DFile.Text = string.Empty;
            }

            // Index 6 sets useIso in buttonOK_Click, which BuildViews receives as pAddFileViews.
            this.comboBoxAddStandardViews.SelectedIndex = 6;
            // FromArgb(int) reads alpha from the top byte, so for example 0x00FF0000 gives a fully
            // transparent red.
            this.buttonBackgroundColor.BackColor = Color.FromArgb(pBackgroundColor);

            // The lighting mapping is the same as in the first Init, so indices 0 to 2 are the
            // special values.
            switch ((Lighting3D.Lighting3DEnum)(Byte)pLightingMode)
            {
                case Lighting3D.Lighting3DEnum.Artwork:
                    this.comboBoxDefaultLighting.SelectedIndex = 0;
                    break;
                case Lighting3D.Lighting3DEnum.None:
                    this.comboBoxDefaultLighting.SelectedIndex = 1;
                    break;
                case Lighting3D.Lighting3DEnum.White:
                    this.comboBoxDefaultLighting.SelectedIndex = 2;
                    break;
                default:
                    // As in the first overload, pLightingMode itself becomes the index and must be
                    // below twelve.
                    this.comboBoxDefaultLighting.SelectedIndex = pLightingMode;
                    break;
            }

            // Same index table as in the first overload; unknown values give Solid.
            switch ((RenderMode3D.RenderModeEnum)(Byte)pRenderMode)
            {
                case RenderMode3D.RenderModeEnum.Solid:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 0;
                    break;
                case RenderMode3D.RenderModeEnum.Wireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 1;
                    break;
                case RenderMode3D.RenderModeEnum.SolidWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 2;
                    break;
                case RenderMode3D.RenderModeEnum.Transparent:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 3;
                    break;
                case RenderMode3D.RenderModeEnum.Vertices:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 5;
                    break;
                case RenderMode3D.RenderModeEnum.BoundingBox:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 4;
                    break;
                case RenderMode3D.RenderModeEnum.Illustration:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 6;
                    break;
                case RenderMode3D.RenderModeEnum.SolidOutline:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 7;
                    break;
                case RenderMode3D.RenderModeEnum.TransparentWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 8;
                    break;
                case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 9;
                    break;
                case RenderMode3D.RenderModeEnum.HiddenWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 10;
                    break;
                case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 11;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 12;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedIllustration:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 13;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedVertices:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 14;
                    break;
                default:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 0;
                    break;
            }

            this.textBoxPageNumber.Text = (mActivePage + 1).ToString();
            this.labelOfPages.Text = Properties.Resources.StrOf + " " + mActiveDocument.DocCatalog.Pages.Count.ToString();

            this.groupBoxLocation.Text = string.Format(Properties.Resources.StrInto, Path.GetFileName(mActiveDocument.FileName));

            mInitFlag = true;
            this.radioButtonLandscape.Checked = true;
            mInitFlag = false;
            SetupPageSizeCombo();

            return true;
        }

        /// <summary>
        /// Sets the dialog up to edit the 3D content of the annotation that owns pScene. The
        /// document, page, rectangle and the current colour, lighting and render mode all come from
        /// the scene, so pScene and its Annotation3D must not be null.
        /// </summary>
        public bool Init(Scene3D pScene)
        {
            mScene = pScene;
            // No auto-browse: the current model is the default source.
            this.mUseScene = false;

            // Read-only, so the current-content marker can only be replaced through the file
            // browser, which makes the box editable again.
            this.textBox3DFile.ReadOnly = true;
            mActiveDocument = this.mScene.Annotation3D.Document;
            mActivePage = this.mScene.Annotation3D.Page.Index;
            mDialog3DType = Dialog3DType.EditAnnotation;
            mBBox = this.mScene.Annotation3D.Rect;
            mUnits = APreferences.Keg.ApplicationUnits;
            mDecimalSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            this.labelViewUnits.Text = DradeZa.APreferences.UnitsEnuToString(mUnits);

            switch (mDialog3DType)
            {
                case Dialog3DType.NewDocument:
                case Dialog3DType.NewPage:
                case Dialog3DType.NewAnnotation:
                    {
                        return false;
                    }
                case Dialog3DType.EditAnnotation:
                    {
                        this.Text = Properties.Resources.StrEdit3DContent;
                        this.radioButtonFirst.Checked = true;
                        this.groupBoxLocation.Visible = false;
                        this.comboBoxLocation.SelectedIndex = 1;
                        this.labelPageSize.Visible = false;
                        this.comboBoxPageSize.Visible = false;
                        this.labelHeight.Visible = false;
                        this.labelWidth.Visible = false;
                        this.textBoxHeight.Visible = false;
                        this.textBoxWidth.Visible = false;
                        this.radioButtonPortrait.Visible = false;
                        this.radioButtonLandscape.Visible = false;
                        this.labelViewUnits.Visible = false;
                        int vivible;
                        int bottom;
                        int delta = this.groupBoxViews.Top - this.groupBoxAdd3DContent.Bottom;
                        // The replace-views check box stays visible only in this mode, so the
                        // content group ends 10 pixels below it instead of below the views combo.
                        this.groupBoxAdd3DContent.Height = this.checkBoxReplaceViews.Top + this.checkBoxReplaceViews.Height + 10;
                        this.groupBoxViews.Top = groupBoxAdd3DContent.Bottom + delta;
                        vivible = buttonOK.Top - groupBoxLocation.Bottom;
                        bottom = this.Height - buttonOK.Bottom;
                        this.Height = groupBoxViews.Bottom + vivible + buttonOK.Height + bottom;

                        break;
                    }
            }

            // buttonOK_Click turns this marker into an empty file name, and SetModelData then
            // keeps the existing model.
            this.textBox3DFile.Text = Properties.Resources.StrCurrent3DContent;
            // Index 0 requests no standard views, so BuildViews returns its single fallback iso
            // view.
            this.comboBoxAddStandardViews.SelectedIndex = 0;
            // Starts from the scene's current view rather than from preferences.
            this.buttonBackgroundColor.BackColor = mScene.RenderState.CurrentView.BackgroundColor.ToGDIColor();

            switch (mScene.RenderState.CurrentView.Lighting.LightingType)
            {
                case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.Artwork:
                    this.comboBoxDefaultLighting.SelectedIndex = 0;
                    break;
                case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.None:
                    this.comboBoxDefaultLighting.SelectedIndex = 1;
                    break;
                case DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum.White:
                    this.comboBoxDefaultLighting.SelectedIndex = 2;
                    break;
                default:
                    // Other lighting values use their numeric value as the index, as in the other
                    // overloads.
                    this.comboBoxDefaultLighting.SelectedIndex = (int)mScene.RenderState.CurrentView.Lighting.LightingType;
                    break;
            }

            switch (mScene.RenderState.CurrentView.RenderMode.RenderModeType)
            {
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Solid:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 0;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Wireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 1;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.SolidWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 2;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Transparent:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 3;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Vertices:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 5;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.BoundingBox:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 4;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Illustration:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 6;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.SolidOutline:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 7;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.TransparentWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 8;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 9;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.HiddenWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 10;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.TransparentBoundingBox:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 11;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.ShadedWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 12;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.ShadedIllustration:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 13;
                    break;
                case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.ShadedVertices:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 14;
                    break;
                default:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 0;
                    break;
            }

            // The page-size controls are hidden in this mode, but buttonOK_Click refuses empty
            // width or height text in every mode, so the combo set-up still has to fill them.
            mInitFlag = true;
            this.radioButtonLandscape.Checked = true;
            mInitFlag = false;
            this.SetupPageSizeCombo();

            return true;
        }

        #endregion

        /// <summary>
        /// Runs the file browser right after the form appears when Init found no source. The null
        /// sender and args are fine because the handler ignores them.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (mUseScene)
            {
                this.textBox3DFile_DoubleClick(null, null);
            }
        }
        #region Private Methods

        /// <summary>
        /// Fills the page-size combo with a custom first item and the configured printer's paper
        /// sizes, sorted by the PageSizeItem comparison. Selecting index 0 raises the page-size
        /// handler when mInitFlag is clear, and a stored template name then selects its matching
        /// item, which can raise it again.
        /// </summary>
        private void SetupPageSizeCombo()
        {
            // Get printing information
            System.Drawing.Printing.PrinterSettings ps = new System.Drawing.Printing.PrinterSettings();
            // Paper sizes are read from this named printer, so the list follows that printer's
            // PaperSizes.
            ps.PrinterName = Mirilix.Utilities.Brand.BrandManager.PrinterName;

            // Get utility preferences for default template name
            string defaultTemplateName = APreferences.Keg.DefaultTemplateName;

            // Combo Box initial setup
            this.comboBoxPageSize.Items.Clear();
            // Item 0 is the editable custom size, and ComboPageSize_SelectedIndexChanged enables
            // the text boxes only for this index. Its sizes, like the paper sizes, are later
            // multiplied by 72.
            this.comboBoxPageSize.Items.Add(new PageSizeItem("<" + Properties.Resources.StrCustom + ">", APreferences.Keg.DefaultPageWidth, APreferences.Keg.DefaultPageHeight));

            // Create the PaperSizes List
            List<PageSizeItem> zSortList = new List<PageSizeItem>();
            foreach (System.Drawing.Printing.PaperSize pageSize in ps.PaperSizes)
            {
                zSortList.Add(new PageSizeItem(pageSize));
            }

            // Sort List
            zSortList.Sort();

            // Iterate through the list add to combo.
            for (int i = 0; i < zSortList.Count; i++)
            {
                PageSizeItem pageSize = zSortList[i];
                this.comboBoxPageSize.Items.Add(pageSize);
            }

            // Select first as default
            this.comboBoxPageSize.SelectedIndex = 0;

            // Apply user default template name
            if (!string.IsNullOrEmpty(defaultTemplateName))
            {
                // With a drop-down list combo, setting Text picks the item whose text matches the
                // preference.
                this.comboBoxPageSize.Text = defaultTemplateName;
            }
        }

        /// <summary>
        /// The browse button and a double-click on the path box share the same chooser.
        /// </summary>
        private void buttonBrowse3DFile_Click(object sender, EventArgs e)
        {
            this.textBox3DFile_DoubleClick(sender, e);
        }

        /// <summary>
        /// Opens a single-file chooser seeded with the current text. A chosen file replaces any
        /// clipboard or current-content marker, makes the box editable again and forces the
        /// replace-views check box on and disabled.
        /// </summary>
        private void textBox3DFile_DoubleClick(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.FileName = this.textBox3DFile.Text;
                // Only an existing file seeds the start folder, so marker texts and paths that do
                // not exist are not used for it.
                if (!string.IsNullOrEmpty(this.textBox3DFile.Text) && File.Exists(this.textBox3DFile.Text))
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(this.textBox3DFile.Text);
                }
                openFileDialog.Filter = Properties.Resources.StrU3DFilter;
                openFileDialog.FilterIndex = 0;
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.textBox3DFile.Text = openFileDialog.FileName;
                    this.textBox3DFile.ReadOnly = false;
                    this.checkBoxReplaceViews.Checked = true;
                    this.checkBoxReplaceViews.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Applies the width when focus leaves, unless code is rewriting the boxes.
        /// </summary>
        private void TextBoxWidth_Leave(object sender, EventArgs e)
        {
            if (!mInitFlag)
            {
                TextBoxWidth_Apply();
            }
        }

        /// <summary>
        /// Numeric key filtering is delegated to the shared Redline helper with the box's current
        /// text.
        /// </summary>
        private void TextBoxWidth_KeyPress(object sender, KeyPressEventArgs e)
        {
            Redline.Core.ProcessComboBoxNumberEntryKeyPress(((TextBox)sender).Text, true, e);
        }

        /// <summary>
        /// Enter applies the value immediately without checking mInitFlag.
        /// </summary>
        private void TextBoxWidth_EnterKey(Mirilix.Utilities.GUI.TextBoxEnterKey sender)
        {
            TextBoxWidth_Apply();
        }

        /// <summary>
        /// Parses the width in mUnits, converts it to points and keeps it only if it lies in 72 to
        /// 14400 points (1 to 200 inches at 72 points per inch). Parse errors are swallowed, and
        /// Finalize always rewrites the box, so rejected input reverts to the last good width. For
        /// example, an entry that converts to 20000 points is refused and the old width reappears.
        /// </summary>
        private void TextBoxWidth_Apply()
        {
            // A trailing separator, as in "8." with a dot separator, is cut so the number parses
            // as 8.
            if (this.textBoxWidth.Text.EndsWith(mDecimalSeparator))
            {
                this.textBoxWidth.Text = this.textBoxWidth.Text.Substring(0, this.textBoxWidth.Text.Length - mDecimalSeparator.Length);
            }
            float newWidth = mCurrentWidth;
            try
            {
                if (this.textBoxWidth.Text.Length > 0)
                {
                    // float.Parse uses the current culture, the same one mDecimalSeparator came
                    // from.
                    newWidth = float.Parse(this.textBoxWidth.Text);
                    newWidth = Redline.Core.UnitsManager.ConvertUnitsToPoints(mUnits, newWidth);
                    if (newWidth <= 14400.0f && newWidth >= 72.0f)
                    {
                        mCurrentWidth = newWidth;
                    }
                }
            }
            catch { }
            TextBoxWidth_Finalize();
        }

        /// <summary>
        /// Writes the stored width back through ConvertPointsToUnits under mInitFlag, so handlers
        /// that check the flag ignore the change.
        /// </summary>
        private void TextBoxWidth_Finalize()
        {
            mInitFlag = true;
            this.textBoxWidth.Text = Redline.Core.UnitsManager.ConvertPointsToUnits(mCurrentWidth).ToString();
            mInitFlag = false;
        }

        /// <summary>
        /// Same rules as the width handlers, applied to the height box.
        /// </summary>
        private void TextBoxHeight_Leave(object sender, EventArgs e)
        {
            if (!mInitFlag)
            {
                TextBoxHeight_Apply();
            }
        }

        private void TextBoxHeight_KeyPress(object sender, KeyPressEventArgs e)
        {
            Redline.Core.ProcessComboBoxNumberEntryKeyPress(((TextBox)sender).Text, true, e);
        }

        private void TextBoxHeight_EnterKey(Mirilix.Utilities.GUI.TextBoxEnterKey sender)
        {
            TextBoxHeight_Apply();
        }

        /// <summary>
        /// Mirrors TextBoxWidth_Apply, with the same trailing-separator cut, the same 72 to 14400
        /// point range and the same revert on rejected input.
        /// </summary>
        private void TextBoxHeight_Apply()
        {

            if (this.textBoxHeight.Text.EndsWith(mDecimalSeparator))
            {
                this.textBoxHeight.Text = this.textBoxHeight.Text.Substring(0, this.textBoxHeight.Text.Length - mDecimalSeparator.Length);
            }
            float newHeight = mCurrentHeight;
            try
            {
                if (this.textBoxHeight.Text.Length > 0)
                {
                    newHeight = float.Parse(this.textBoxHeight.Text);
                    newHeight = Redline.Core.UnitsManager.ConvertUnitsToPoints(mUnits, newHeight);
                    if (newHeight <= 14400.0f && newHeight >= 72.0f)
                    {
                        mCurrentHeight = newHeight;
                    }
                }
            }
            catch { }
            TextBoxHeight_Finalize();
        }

        /// <summary>
        /// Mirrors TextBoxWidth_Finalize for the height.
        /// </summary>
        private void TextBoxHeight_Finalize()
        {
            mInitFlag = true;
            this.textBoxHeight.Text = Redline.Core.UnitsManager.ConvertPointsToUnits(mCurrentHeight).ToString();
            mInitFlag = false;
        }

        /// <summary>
        /// Recomputes mCurrentWidth and mCurrentHeight from the selected size and orientation;
        /// Portrait's CheckedChanged also lands here. The custom size with text present reads the
        /// boxes, swapping them when the orientation has just flipped. A paper size, or empty
        /// boxes, uses the item size times 72, swapped for landscape. Example: landscape custom 11
        /// by 8.5 switched to portrait gives width 8.5 and height 11.
        /// </summary>
        private void ComboPageSize_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!mInitFlag)
            {

                // Block updates of this function until it's complete.
                mInitFlag = true;

                // Determine how to set the page size inputs.
                if (this.comboBoxPageSize.SelectedIndex == 0)
                {
                    // Represents custom page size, so set width/height to editable.
                    textBoxHeight.Enabled = true;
                    textBoxWidth.Enabled = true;
                }
                else
                {
                    // Represents a standard page size.
                    textBoxHeight.Enabled = false;
                    textBoxWidth.Enabled = false;
                }

                // Pull page size information
                string pageSizeStr = this.comboBoxPageSize.SelectedItem.ToString();

                // Every item added by SetupPageSizeCombo is a PageSizeItem, so the cast yields an
                // item here. Template items lock both orientation radios.
                PageSizeItem pageSizeItem = this.comboBoxPageSize.SelectedItem as PageSizeItem;
                this.radioButtonLandscape.Enabled = !pageSizeItem.IsTemplate;
                this.radioButtonPortrait.Enabled = !pageSizeItem.IsTemplate;

                // Portrait branch: when the custom boxes hold text and mLandscape shows the last
                // pass was landscape, the texts are read crosswise to rotate the page. A failed
                // TryParse leaves 0 in the field.
                if (this.radioButtonPortrait.Checked)
                {
                    if (this.textBoxWidth.Enabled && !string.IsNullOrEmpty(this.textBoxWidth.Text))
                    {
                        if (!mLandscape)
                        {
                            float.TryParse(textBoxWidth.Text, out mCurrentWidth);
                            float.TryParse(textBoxHeight.Text, out mCurrentHeight);
                        }
                        else
                        {
                            float.TryParse(textBoxHeight.Text, out mCurrentWidth);
                            float.TryParse(textBoxWidth.Text, out mCurrentHeight);
                        }

                        mCurrentWidth = Redline.Core.UnitsManager.ConvertUnitsToPoints(mUnits, mCurrentWidth);
                        mCurrentHeight = Redline.Core.UnitsManager.ConvertUnitsToPoints(mUnits, mCurrentHeight);
                    }
                    else
                    {
                        // Item sizes are multiplied by 72 to give points; portrait keeps the
                        // item's own width and height.
                        mCurrentHeight = pageSizeItem.Height * 72f;
                        mCurrentWidth = pageSizeItem.Width * 72f;
                        // Items whose text contains "ISO" are snapped to whole millimetres.
                        SetPageWidthAndHeightRender(pageSizeStr.Contains("ISO"));
                    }
                    mLandscape = false;
                }
                else
                {
                    // Landscape branch, the mirror of the portrait one: the texts are read
                    // crosswise when the last pass was portrait.
                    if (this.textBoxWidth.Enabled && !string.IsNullOrEmpty(this.textBoxWidth.Text))
                    {
                        if (mLandscape)
                        {
                            float.TryParse(textBoxWidth.Text, out mCurrentWidth);
                            float.TryParse(textBoxHeight.Text, out mCurrentHeight);
                        }
                        else
                        {
                            float.TryParse(textBoxHeight.Text, out mCurrentWidth);
                            float.TryParse(textBoxWidth.Text, out mCurrentHeight);
                        }

                        mCurrentWidth = Redline.Core.UnitsManager.ConvertUnitsToPoints(mUnits, mCurrentWidth);
                        mCurrentHeight = Redline.Core.UnitsManager.ConvertUnitsToPoints(mUnits, mCurrentHeight);
                    }
                    else
                    {
                        // Landscape puts the item's width on the vertical side; for example, an
                        // item 8.5 wide and 11 high gives a width of 792 and a height of 612
                        // points.
                        mCurrentHeight = pageSizeItem.Width * 72f;
                        mCurrentWidth = pageSizeItem.Height * 72f;
                        SetPageWidthAndHeightRender(pageSizeStr.Contains("ISO"));
                    }
                    mLandscape = true;
                }

                // Set text to whatever the current width/height is.
                TextBoxWidth_Finalize();
                TextBoxHeight_Finalize();

                // Unblock Function
                mInitFlag = false;
            }
        }

        /// <summary>
        /// For metric paper, rounds each side to whole millimetres at 72/25.4 points per
        /// millimetre. Example: 595.44 points is 210.06 mm, rounded to 210, which gives back 15120
        /// / 25.4 = 595.28 points. When isMetric is false, both sizes are left unchanged.
        /// </summary>
        private void SetPageWidthAndHeightRender(bool isMetric)
        {
            if (isMetric)
            {
                int width = (int)Math.Round(((double)mCurrentWidth / (72 / 25.4)), 0);
                mCurrentWidth = (float)(width * 72 / 25.4);
                int height = (int)Math.Round(((double)mCurrentHeight / (72 / 25.4)), 0);
                mCurrentHeight = (float)(height * 72 / 25.4);
            }
        }

        private void buttonColorDropDown_DropDownButtonClick(Color value)
        {
        }

        /// <summary>
        /// Only Portrait's CheckedChanged is wired. The two radio buttons share a container, so
        /// toggling Landscape also changes Portrait and reaches here.
        /// </summary>
        private void ComboPageSizeOrientation_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ComboPageSize_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// The page number box is editable only for the explicit-page choice.
        /// </summary>
        private void RadioButtonPage_CheckedChanged(object sender, EventArgs e)
        {
            this.textBoxPageNumber.Enabled = this.radioButtonPage.Checked;
        }

        /// <summary>
        /// Before a page is inserted, looks at the document's open action. When it is a go-to whose
        /// target page index is at or after the insertion index in mActivePage, the user is asked
        /// and the open action is deleted on Yes. Any exception is reported and swallowed, so the
        /// insertion goes on.
        /// </summary>
        private void RemoveOpenAction()
        {
            try
            {
                if (this.mActiveDocument != null)
                {
                    ActionGoTo openActionGoTo = this.mActiveDocument.DocCatalog.TriggerDocument.ActionOpen as ActionGoTo;
                    if (openActionGoTo != null)
                    {
                        Page openActionPage = openActionGoTo.Destination.Page;
                        if (openActionPage != null && this.mActivePage <= openActionPage.Index)
                        {
                            DialogQuestion dlg = new DialogQuestion();
                            // The resource text holds literal backslash-r-backslash-n sequences,
                            // which are turned into real line breaks here.
                            dlg.SetupQuestion(Properties.Resources.StrDeleteOpenAction, Properties.Resources.StrDeleteOpenActionQuestion.Replace("\\r\\n", "\r\n"), DialogQuestion.DialogQuestionEnum.Yes_No);
                            if (dlg.ShowDialog(this) == DialogResult.Yes)
                            {
                                this.mActiveDocument.DocCatalog.DeleteOpenAction(true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Live validation of the page number in the two page modes. An empty box returns without
        /// rewriting, so the user can clear it and type. Otherwise the text is parsed, accepted
        /// only from 1 to the page count, and rewritten from mActivePage. Example: with 10 pages,
        /// typing 12 snaps back to the last valid number; non-digits do the same, since the parse
        /// error leaves the old value.
        /// </summary>
        private void TextBoxPageNumber_TextChanged(object sender, EventArgs e)
        {
            if (!mInitFlag &&
                (this.mDialog3DType == Dialog3DType.NewDocument || this.mDialog3DType == Dialog3DType.NewPage))
            {
                int pageNumber = this.mActivePage + 1;
                try
                {
                    if (this.textBoxPageNumber.Text.Length > 0)
                    {
                        pageNumber = int.Parse(this.textBoxPageNumber.Text);
                    }
                    else
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                }

                if (pageNumber <= mActiveDocument.DocCatalog.Pages.Count && pageNumber > 0)
                {
                    this.mActivePage = pageNumber - 1;
                }

                // Writing the text raises TextChanged again, and the flag makes that nested call
                // do nothing.
                this.mInitFlag = true;
                this.textBoxPageNumber.Text = (this.mActivePage + 1).ToString();
                this.mInitFlag = false;
            }
        }
        /// <summary>
        /// Restores the text on leaving, which also refills a box the user left empty.
        /// </summary>
        private void TextBoxPageNumber_Leave(object sender, EventArgs e)
        {
            if (!mInitFlag)
            {
                this.mInitFlag = true;
                this.textBoxPageNumber.Text = (this.mActivePage + 1).ToString();
                this.mInitFlag = false;
            }
        }

        /// <summary>
        /// Validates the source and sizes, works out the insertion index, then runs the Apply call
        /// inside a document transaction. Setting DialogResult to None keeps the dialog open so the
        /// user can correct input. Any exception is swallowed by the outer catch; one raised after
        /// TransactionStart first passes through the finally, which cancels the transaction because
        /// result is still false.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // An existing file passes. The current-content marker passes only in edit mode, and
            // the clipboard marker is checked later. Anything else keeps the dialog open with an
            // error.
            if (!File.Exists(textBox3DFile.Text))
            {
                if (this.mDialog3DType == Dialog3DType.EditAnnotation && textBox3DFile.Text == Properties.Resources.StrCurrent3DContent)
                {
                    //Do Nothing
                }
                else if (textBox3DFile.Text != Properties.Resources.StrFromClipboard)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                    Redline.Core.DoErrorMessage(Properties.Resources.Str3DFilePathNotFound);
                    return;
                }
            }

            float pageWidth;
            float pageHeight;
            bool result;
            string module;
            string filename;

            // Turns the location choice into an insertion index for Pages.Insert. First gives 1,
            // Last gives the page count, Page gives the typed number, and location index 1
            // subtracts one. Examples with 5 pages: Last with index 0 gives 5, the largest index
            // ApplyInsert3DPage accepts; page 3 with index 1 gives 2.
            switch (mDialog3DType)
            {
                case Dialog3DType.NewDocument:
                case Dialog3DType.NewPage:
                    {
                        mActivePage = 0;
                        if (radioButtonFirst.Checked)
                        {
                            mActivePage = 1;
                        }
                        else if (radioButtonLast.Checked)
                        {
                            mActivePage = mActiveDocument.DocCatalog.Pages.Count;
                        }
                        else
                        {
                            // The page box is kept numeric by its TextChanged and Leave handlers.
                            mActivePage = int.Parse(textBoxPageNumber.Text);
                        }
                        if (this.comboBoxLocation.SelectedIndex == 1)
                        {
                            mActivePage--;
                        }
                        break;
                    }
            }

            try
            {
                // Runs in every mode, including the annotation modes where the boxes are hidden;
                // empty text keeps the dialog open without a message.
                if (string.IsNullOrEmpty(this.textBoxWidth.Text) || string.IsNullOrEmpty(this.textBoxHeight.Text))
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                    return;
                }

                // The open-action check runs before TransactionStart.
                if (mDialog3DType == Dialog3DType.NewDocument || this.mDialog3DType == Dialog3DType.NewPage)
                {
                    this.RemoveOpenAction();
                }

                // Sizes are passed as points divided by 72, and ApplyInsert3DPage rejects anything
                // under 1.0, that is, under 72 points.
                pageWidth = Redline.Core.UnitsManager.ConvertUnitsToPoints(mUnits, float.Parse(textBoxWidth.Text)) / 72f;
                pageHeight = Redline.Core.UnitsManager.ConvertUnitsToPoints(mUnits, float.Parse(textBoxHeight.Text)) / 72f;
                result = false;

                // Transaction label per mode; the new-document label gets a leading asterisk.
                module = null;
                switch (mDialog3DType)
                {
                    case Dialog3DType.NewDocument:
                        module = "*" + Properties.Resources.StrInsert3DPDFPage;
                        break;
                    case Dialog3DType.NewPage:
                        module = Properties.Resources.StrInsert3DPDFPage;
                        break;
                    case Dialog3DType.NewAnnotation:
                        module = Properties.Resources.StrAdd3DContent;
                        break;
                    case Dialog3DType.EditAnnotation:
                        module = Properties.Resources.StrEdit3DContent;
                        break;
                }

                // From here on, the finally below either ends or cancels this transaction.
                mActiveDocument.TransactionStart(module, DocTransRebuildEnum.none, null);

                try
                {
                    filename = textBox3DFile.Text;

                    // The clipboard is checked again at OK time and resolved to a file. If it no
                    // longer offers a U3D model or the file is missing, an error is shown, the box
                    // is cleared and the dialog stays open. The inner check also logs why, and the
                    // finally cancels the transaction.
                    if (filename == Properties.Resources.StrFromClipboard)
                    {
                        if (U3DClipboardUtil.CanPasteU3D())
                        {
                            filename = Mirilix.Utilities.Redline.U3DClipboardUtil.GetPasteU3DFilename();
                            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
                            {
                                Redline.Core.DoErrorMessage(Properties.Resources.Str3DFilePathNotFoundOnClipboard);
                                if (string.IsNullOrEmpty(filename))
                                {
                                    PDFUtil.Report.MsgSilent("null filename");
                                }
                                else
                                {
                                    PDFUtil.Report.MsgSilent("File: " + filename + " doesn't exist.");
                                }
                                this.textBox3DFile.Text = string.Empty;
                                this.DialogResult = System.Windows.Forms.DialogResult.None;
                                return;
                            }
                        }
                        else
                        {
                            Redline.Core.DoErrorMessage(Properties.Resources.Str3DFilePathNotFoundOnClipboard);
                            this.textBox3DFile.Text = string.Empty;
                            this.DialogResult = System.Windows.Forms.DialogResult.None;
                            return;
                        }
                    }
                    else if (filename == Properties.Resources.StrCurrent3DContent)
                    {
                        // Edit mode without a new file: an empty name tells SetModelData to keep
                        // the current model.
                        filename = string.Empty;
                    }

                    // This is the inverse of the lighting mapping in Init. Combo indices 0, 1 and
                    // 2 stand for Artwork, None and White. Every other index is cast
                    // straight to the enum's byte value, so both tables must change together.
                    Lighting3D.Lighting3DEnum lightingMode = Lighting3D.Lighting3DEnum.Artwork;
                    // An index of -1 would reach the default case and become byte 255.
                    switch (this.comboBoxDefaultLighting.SelectedIndex)
                    {
                        default:
                            lightingMode = (Lighting3D.Lighting3DEnum)((byte)this.comboBoxDefaultLighting.SelectedIndex);
                            break;
                        case 0:
                            lightingMode = Lighting3D.Lighting3DEnum.Artwork;
                            break;
                        case 1:
                            lightingMode = Lighting3D.Lighting3DEnum.None;
                            break;
                        case 2:
                            lightingMode = Lighting3D.Lighting3DEnum.White;
                            break;
                    }

                    // Solid remains if the index matches no case, such as -1.
                    RenderMode3D.RenderModeEnum renderMode = RenderMode3D.RenderModeEnum.Solid;
                    // This is the inverse of the render-mode mapping in Init. Index 4 is
                    // BoundingBox and index 5 is Vertices, which is not the enum order, so the
                    // combo items, these cases and the Init switches must stay in step.
                    switch (this.comboBoxDefaultRenderingMode.SelectedIndex)
                    {
                        case 0:
                            renderMode = RenderMode3D.RenderModeEnum.Solid;
                            break;
                        case 1:
                            renderMode = RenderMode3D.RenderModeEnum.Wireframe;
                            break;
                        case 2:
                            renderMode = RenderMode3D.RenderModeEnum.SolidWireframe;
                            break;
                        case 3:
                            renderMode = RenderMode3D.RenderModeEnum.Transparent;
                            break;
                        case 4:
                            renderMode = RenderMode3D.RenderModeEnum.BoundingBox;
                            break;
                        case 5:
                            renderMode = RenderMode3D.RenderModeEnum.Vertices;
                            break;
                        case 6:
                            renderMode = RenderMode3D.RenderModeEnum.Illustration;
                            break;
                        case 7:
                            renderMode = RenderMode3D.RenderModeEnum.SolidOutline;
                            break;
                        case 8:
                            renderMode = RenderMode3D.RenderModeEnum.TransparentWireframe;
                            break;
                        case 9:
                            renderMode = RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline;
                            break;
                        case 10:
                            renderMode = RenderMode3D.RenderModeEnum.HiddenWireframe;
                            break;
                        case 11:
                            renderMode = RenderMode3D.RenderModeEnum.TransparentBoundingBox;
                            break;
                        case 12:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedWireframe;
                            break;
                        case 13:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedIllustration;
                            break;
                        case 14:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedVertices;
                            break;
                    }

                    // useIso is passed on as pAddFileViews, so index 6 adds the views stored in
                    // the model file rather than a standard set.
                    bool useIso = false;
                    View3DAddType view3DAddType = View3DAddType.None;
                    // Standard view sets by index: 1 is left, top, front and iso in perspective; 2
                    // is the same four orthographic; 3 is perspective left, top and front with an
                    // orthographic iso; 4 is orthographic left, top and front with a perspective
                    // iso; 5 is the six faces in perspective. Indices 0 and 6 add none.
                    switch (this.comboBoxAddStandardViews.SelectedIndex)
                    {
                        case 1:
                            view3DAddType = View3DAddType.Left_Perspective | View3DAddType.Top_Perspective | View3DAddType.Front_Perspective | View3DAddType.Iso_Perspective;
                            break;
                        case 2:
                            view3DAddType = View3DAddType.Left_Orthoginal | View3DAddType.Top_Orthoginal | View3DAddType.Front_Orthoginal | View3DAddType.Iso_Orthoginal;
                            break;
                        case 3:
                            view3DAddType = View3DAddType.Left_Perspective | View3DAddType.Top_Perspective | View3DAddType.Front_Perspective | View3DAddType.Iso_Orthoginal;
                            break;
                        case 4:
                            view3DAddType = View3DAddType.Left_Orthoginal | View3DAddType.Top_Orthoginal | View3DAddType.Front_Orthoginal | View3DAddType.Iso_Perspective;
                            break;
                        case 5:
                            view3DAddType = View3DAddType.Left_Perspective | View3DAddType.Top_Perspective | View3DAddType.Front_Perspective | View3DAddType.Right_Perspective | View3DAddType.Back_Perspective | View3DAddType.Bottom_Perspective;
                            break;
                        case 6:
                            useIso = true;
                            break;
                    }

                    // The Apply methods derive has3DData for SetModelViews from this bit.
                    if (this.checkBoxReplaceViews.Checked)
                    {
                        view3DAddType |= View3DAddType.Replace_Views;
                    }

                    // The form is disabled while the model loads and the views are fitted.
                    this.Enabled = false;
                    switch (mDialog3DType)
                    {
                        case Dialog3DType.NewDocument:
                        case Dialog3DType.NewPage:
                            // mActivePage is now the insertion index computed above.
                            result = ApplyInsert3DPage(mActiveDocument, mActivePage, pageWidth, pageHeight, filename, useIso, view3DAddType, this.buttonBackgroundColor.BackColor.ToBBColor(), lightingMode, renderMode);
                            break;
                        case Dialog3DType.NewAnnotation:
                            result = ApplyInsert3DAnnotation(mActiveDocument, mActivePage, mBBox, filename, useIso, view3DAddType, this.buttonBackgroundColor.BackColor.ToBBColor(), lightingMode, renderMode, mViewDictString);
                            break;
                        case Dialog3DType.EditAnnotation:
                            // Edit mode updates the existing annotation in place, keeping its
                            // rectangle.
                            result = ApplyInsert3DAnnotation(this.mScene.Annotation3D, filename, useIso, view3DAddType, this.buttonBackgroundColor.BackColor.ToBBColor(), lightingMode, renderMode);
                            break;
                    }
                    this.Enabled = true;

                    // Preferences change only after a successful apply, and the first Init reads
                    // them back next time.
                    if (result)
                    {
                        DradeZa.APreferences.Keg.Annotation3DAddBackgroundColor = this.buttonBackgroundColor.BackColor.ToBBColor();
                        DradeZa.APreferences.Keg.Annotation3DAddLightingMode = (int)lightingMode;
                        DradeZa.APreferences.Keg.Annotation3DRenderMode = (int)renderMode;
                    }
                }
                finally
                {
                    // Success commits the transaction.
                    if (result)
                    {
                        this.mActiveDocument.TransactionEnd();
                    }
                    else
                    {
                        // On failure the dialog closes as Cancel, unless it was set to stay open,
                        // and the transaction is rolled back through the UI invoker.
                        if (this.DialogResult != System.Windows.Forms.DialogResult.None)
                            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        this.mActiveDocument.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                    }
                }

                // After the transaction, a new document gets a suggested PDF name from the model
                // file, for example part.u3d gives part.pdf. A new page becomes the current page
                // of the active document context. For a clipboard model, the name comes from the
                // file returned by the clipboard helper.
                if (result)
                {
                    string suggestedFileName;
                    DocumentContext docContext;

                    switch (mDialog3DType)
                    {
                        case Dialog3DType.NewDocument:
                            suggestedFileName = System.IO.Path.GetFileNameWithoutExtension(filename) + ".pdf";
                            this.mActiveDocument.SetSuggestedFileName(suggestedFileName);
                            break;
                        case Dialog3DType.NewPage:
                            docContext = Redline.Core.ActiveDocumentContext;
                            if (docContext != null)
                            {
                                // mActivePage is the index the page was inserted at.
                                docContext.SetPage(this.mActivePage, true);
                            }
                            break;
                    }
                }
            }
            catch { }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Loads the model file into the annotation. An empty file name keeps the annotation's
        /// existing model and only resets its rectangle.
        /// </summary>
        private static bool SetModelData(DradeZa.Annotations.Annotation3D pAnn3D, string pFileName, Core.Graphics.BBRectangleF pBBox)
        {
            if (string.IsNullOrEmpty(pFileName))
                return pAnn3D.SetModelData(null, pBBox);

            // The stream is closed as soon as SetModelData returns, so the model must be read
            // within that call. A missing file throws here, and each caller's catch reports it and
            // returns false.
            using (FileStream stream = File.OpenRead(pFileName))
            {
                return pAnn3D.SetModelData(stream, pBBox);
            }
        }

        /// <summary>
        /// Inserts a blank page of pWidth by pHeight (points divided by 72) at index pLocation,
        /// from 0 to the page count, and adds a 3D annotation covering the whole page. The model is
        /// loaded, views are built with pAddFileViews deciding whether the file's own views are
        /// included, and the border is set to 0. Returns false on bad arguments, a failed load or a
        /// failed SetModelViews, and reports any exception.
        /// </summary>
        public static bool ApplyInsert3DPage(Document pDoc, int pLocation, float pWidth, float pHeight, string pFileName, bool pAddFileViews, View3DAddType pView3DAddType, Core.Graphics.BBColor pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode)
        {
            try
            {
                // Both sizes must be at least 1.0, that is, 72 points; pLocation may equal the
                // page count.
                if (pDoc == null || pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count || pWidth < 1.0f || pHeight < 1.0f)
                    return false;

                pDoc.DocCatalog.Pages.Insert(pLocation, pWidth, pHeight, 1, DradeZa.Page.PageStyleEnum.Blank);
                // After Insert the new page sits at pLocation.
                DradeZa.Page page = pDoc.DocCatalog.Pages[pLocation];
                if (page != null)
                {
                    Annotation3D ann3D = page.Annotations.Add(AnnotationTypeEnu.ThreeD, null) as Annotation3D;
                    if (ann3D != null)
                    {
                        // The model rectangle is the full page, from the origin to the page's
                        // width and height.
                        if (!SetModelData(ann3D, pFileName, new Core.Graphics.BBRectangleF(0, 0, page.Width, page.Height)))
                        {
                            return false;
                        }

                        // has3DData is true only when the Replace_Views bit is set.
                        bool has3DData = ((pView3DAddType & View3DAddType.Replace_Views) == View3DAddType.Replace_Views);

                        bool hasFileViews = false;
                        List<View3D> view3DList = BuildViews(ann3D, pAddFileViews, pView3DAddType, pBackground, pLighting, pRenderMode, out hasFileViews);
                        if (!ann3D.SetModelViews(has3DData, pAddFileViews, hasFileViews, view3DList))
                        {
                            return false;
                        }

                        ann3D.BorderWidth = 0;
                    }
                    page.Annotations.Unload(true);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds a 3D annotation at pBBox on the page at pLocation, loads the model and builds
        /// views, including one from pViewDictString when given. It then makes the annotation's
        /// default view current. The rectangle must be at least 0.1 on each side. Returns false on
        /// bad arguments or a failed step, and reports exceptions.
        /// </summary>
        public static bool ApplyInsert3DAnnotation(Document pDoc, int pLocation, Core.Graphics.BBRectangleF pBBox, string pFileName, bool pAddFileViews, View3DAddType pView3DAddType, Core.Graphics.BBColor pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode, string pViewDictString = null)
        {
            try
            {
                if (pDoc == null || pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count || pBBox.Width < 0.1f || pBBox.Height < 0.1f)
                    return false;

                DradeZa.Page page = pDoc.DocCatalog.Pages[pLocation];
                if (page != null)
                {
                    Annotation3D ann3D = page.Annotations.Add(AnnotationTypeEnu.ThreeD, null) as Annotation3D;
                    if (ann3D != null)
                    {
                        if (!SetModelData(ann3D, pFileName, pBBox))
                        {
                            return false;
                        }

                        bool has3DData = ((pView3DAddType & View3DAddType.Replace_Views) == View3DAddType.Replace_Views);

                        bool hasFileViews = false;
                        List<View3D> view3DList = BuildViews(ann3D, pAddFileViews, pView3DAddType, pBackground, pLighting, pRenderMode, out hasFileViews, pViewDictString);
                        if (!ann3D.SetModelViews(has3DData, pAddFileViews, hasFileViews, view3DList))
                        {
                            return false;
                        }

                        // Unlike the page and edit paths, a new annotation shows its default view
                        // straight away.
                        ann3D.Scene.SetAsCurrentView(ann3D.DefaultView, true);

                        ann3D.BorderWidth = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Edit-mode apply: loads a new model, or keeps the current one, in the annotation's own
        /// rectangle and rebuilds its views without touching the page or its current view.
        /// </summary>
        private static bool ApplyInsert3DAnnotation(DradeZa.Annotations.Annotation3D pAnn3D, string pFileName, bool pAddFileViews, View3DAddType pView3DAddType, Core.Graphics.BBColor pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode)
        {
            try
            {
                if (pAnn3D == null)
                    return false;

                if (!SetModelData(pAnn3D, pFileName, pAnn3D.Rect))
                {
                    return false;
                }

                bool has3DData = ((pView3DAddType & View3DAddType.Replace_Views) == View3DAddType.Replace_Views);

                bool hasFileViews = false;
                List<View3D> view3DList = BuildViews(pAnn3D, pAddFileViews, pView3DAddType, pBackground, pLighting, pRenderMode, out hasFileViews);
                if (!pAnn3D.SetModelViews(has3DData, pAddFileViews, hasFileViews, view3DList))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Overload for a System.Drawing colour; it converts with ToBBColor and forwards all other
        /// arguments.
        /// </summary>
        public static List<View3D> BuildViews(DradeZa.Annotations.Annotation3D pAnn3D, bool pAddFileViews, View3DAddType pView3DAddType, System.Drawing.Color pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode, out bool pHasFileViews, string pViewDictString = null)
        {
            return BuildViews(pAnn3D, pAddFileViews, pView3DAddType, pBackground.ToBBColor(), pLighting, pRenderMode, out pHasFileViews, pViewDictString);
        }

        /// <summary>
        /// Builds the view list in a fixed order: the view from pViewDictString, then the file's
        /// views when pAddFileViews is set and any exist, then one view per standard flag from Left
        /// to Iso, whatever order the flags were combined in. An empty result gets a single
        /// orthographic iso view. pHasFileViews reports HasFileViews even when those views were not
        /// added. Example: combo index 1 gives Left, Top, Front and Iso, all perspective.
        /// </summary>
        internal static List<View3D> BuildViews(DradeZa.Annotations.Annotation3D pAnn3D, bool pAddFileViews, View3DAddType pView3DAddType, Core.Graphics.BBColor pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode, out bool pHasFileViews, string pViewDictString = null)
        {
            List<View3D> ret = new List<View3D>();
            pHasFileViews = false;
            Scene3D pScene = pAnn3D.Scene;
            // A 100 by 100 control that is never added to a form is bound to the scene to supply
            // the renderer used for fitting. It is disposed at the end of the block, so every view
            // is built inside it.
            using (BB3DControl bb3DControl = new BB3DControl())
            {
                bb3DControl.Size = new System.Drawing.Size(100, 100);
                bb3DControl.Initialize(pScene, null, false);
                bb3DControl.InitializeRenderer(false, false);

                // A scene without a part group returns an empty list, before the iso fallback,
                // with pHasFileViews still false.
                if (pScene.PartGroup == null)
                    return ret;

                pHasFileViews = pScene.HasFileViews;

                if (pViewDictString != null)
                {
                    View3D view = View3D.CreateFromDictString(pAnn3D, pViewDictString);
                    // The dictionary view gets the dialog's colour, lighting and render mode like
                    // the others.
                    view.SetRenderParameters(pBackground, pLighting, pRenderMode);
                    ret.Add(view);
                }

                if (pAddFileViews && pScene.View3DDataList != null && pScene.View3DDataList.Count > 0)
                {
                    foreach (View3DData data in pScene.View3DDataList)
                    {
                        ret.Add(BuildView(bb3DControl, pAnn3D, data, pBackground, pLighting, pRenderMode));
                    }
                }

                if ((pView3DAddType & View3DAddType.Left_Perspective) == View3DAddType.Left_Perspective)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Left_Perspective, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Left_Orthoginal) == View3DAddType.Left_Orthoginal)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Left_Orthoginal, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Top_Perspective) == View3DAddType.Top_Perspective)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Top_Perspective, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Top_Orthoginal) == View3DAddType.Top_Orthoginal)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Top_Orthoginal, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Front_Perspective) == View3DAddType.Front_Perspective)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Front_Perspective, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Front_Orthoginal) == View3DAddType.Front_Orthoginal)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Front_Orthoginal, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Right_Perspective) == View3DAddType.Right_Perspective)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Right_Perspective, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Right_Orthoginal) == View3DAddType.Right_Orthoginal)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Right_Orthoginal, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Bottom_Perspective) == View3DAddType.Bottom_Perspective)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Bottom_Perspective, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Bottom_Orthoginal) == View3DAddType.Bottom_Orthoginal)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Bottom_Orthoginal, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Back_Perspective) == View3DAddType.Back_Perspective)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Back_Perspective, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Back_Orthoginal) == View3DAddType.Back_Orthoginal)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Back_Orthoginal, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Iso_Perspective) == View3DAddType.Iso_Perspective)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Iso_Perspective, pBackground, pLighting, pRenderMode));
                }

                if ((pView3DAddType & View3DAddType.Iso_Orthoginal) == View3DAddType.Iso_Orthoginal)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Iso_Orthoginal, pBackground, pLighting, pRenderMode));
                }

                // Fallback, so an annotation whose scene has parts always gets at least one view.
                if (ret.Count == 0)
                {
                    ret.Add(BuildView(bb3DControl, pAnn3D, View3DAddType.Iso_Orthoginal, pBackground, pLighting, pRenderMode));
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies the fitted state's projection settings into a new Projection3D for the
        /// annotation; the projection type comes from the state's current view.
        /// </summary>
        private static Projection3D BuildProjection(DradeZa.Annotations.Annotation3D pAnn3D, RenderState3D pState)
        {
            return new Projection3D(null, pAnn3D, pState.Projection.Type, pState.Projection.ClippingStyle, pState.Projection.ClipNear, pState.Projection.ClipFar, pState.Projection.NoFarClip, pState.Projection.FieldOfViewAngle, pState.Projection.DiameterDistanceType, pState.Projection.OrthographicBindingScale, pState.Projection.OrthographicBindingType, pState.CurrentView.Projection3D.ProjectionType);
        }

        /// <summary>
        /// Converts a view stored in the model file. The camera matrix is inverted and turned by a
        /// yaw of pi (180 degrees), and the scene computes the center-of-orbit distance with the
        /// control's renderer. Views with the resource name tested below are refitted with factor
        /// 1, and the fitted matrix, distance and projection replace the computed ones.
        /// </summary>
        private static View3D BuildView(BB3DControl pBB3DControl, DradeZa.Annotations.Annotation3D pAnn3D, View3DData pData, Core.Graphics.BBColor pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode)
        {
            Mirilix.Core.NORTEVEX.BBMatrix44 view = pData.Camera;
            view.Invert();
            view *= Mirilix.Core.NORTEVEX.BBMatrix44.RotationYawPitchRoll((float)Math.PI, 0, 0);
            float cod = (float)pAnn3D.Scene.ComputeCenterOfOrbitDistance(pBB3DControl.Renderer, view);
            Projection3D projection = new Projection3D(pAnn3D, null, pData);
            if (pData.ResourceName == "camera_revit")
            {
                View3D tempView = new View3D(pAnn3D, view, pData.Name, cod, projection, pBackground, pLighting, pRenderMode);
                RenderState3D state = BuildViewState(pBB3DControl, tempView, 1f);
                view = state.View;
                cod = state.CenterOfOrbitDistance;
                projection = BuildProjection(pAnn3D, state);
            }
            return new DradeZa.PDFGraphics3D.View3D(pAnn3D, view, pData.Name, cod, projection, pBackground, pLighting, pRenderMode);
        }

        /// <summary>
        /// Builds a standard view looking at the part group's center from 1000 units away. Left,
        /// Back, Right and Front all place the eye at -Y and differ only in the up vector; Top and
        /// Bottom sit on +Z and -Z; Iso sits at -Y and +200 on Z. The LookAtLH matrix is inverted,
        /// fitted to the parts with factor 1 for iso and 1.25 otherwise, and the fitted values are
        /// used. Example: center (0,0,0) with Top gives eye (0,0,1000), up +Y.
        /// </summary>
        private static View3D BuildView(BB3DControl pBB3DControl, DradeZa.Annotations.Annotation3D pAnn3D, View3DAddType pType, Core.Graphics.BBColor pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode)
        {
            string name = "";
            BBVector3 center = pBB3DControl.Scene.PartGroup.Center;
            BBVector3 eye = center;
            BBVector3 up = center;
            float offset = 1000f;
            float fitFactor = 1.25f;

            switch (pType)
            {
                case View3DAddType.Left_Perspective:
                case View3DAddType.Left_Orthoginal:
                    {
                        eye.Y -= offset;
                        up = BBVector3.UnitX;
                        name = Properties.Resources.StrLeft;
                        break;
                    }
                case View3DAddType.Back_Perspective:
                case View3DAddType.Back_Orthoginal:
                    {
                        eye.Y -= offset;
                        up = -BBVector3.UnitZ;
                        name = Properties.Resources.StrBack;
                        break;
                    }
                case View3DAddType.Right_Perspective:
                case View3DAddType.Right_Orthoginal:
                    {
                        eye.Y -= offset;
                        up = -BBVector3.UnitX;
                        name = Properties.Resources.StrRight;
                        break;
                    }
                case View3DAddType.Top_Perspective:
                case View3DAddType.Top_Orthoginal:
                    {
                        eye.Z += offset;
                        up = BBVector3.UnitY;
                        name = Properties.Resources.StrTop;
                        break;
                    }
                case View3DAddType.Bottom_Perspective:
                case View3DAddType.Bottom_Orthoginal:
                    {
                        eye.Z -= offset;
                        up = -BBVector3.UnitY;
                        name = Properties.Resources.StrBottom;
                        break;
                    }
                case View3DAddType.Iso_Perspective:
                case View3DAddType.Iso_Orthoginal:
                    {
                        eye.Z += offset / 5;
                        eye.Y -= offset;
                        up = new BBVector3(1, 0.2f, 0.45f);
                        fitFactor = 1f;
                        name = Properties.Resources.StrIso;
                        break;
                    }
                case View3DAddType.Front_Perspective:
                case View3DAddType.Front_Orthoginal:
                default:
                    {
                        eye.Y -= offset;
                        up = BBVector3.UnitZ;
                        name = Properties.Resources.StrFront;
                        break;
                    }
            }


            // Any type not listed below, including unknown values that the first switch treated as
            // Front, stays orthographic.
            Projection3D.ProjectionTypeEnum projType = Projection3D.ProjectionTypeEnum.Orthographic;

            switch (pType)
            {
                case View3DAddType.Left_Perspective:
                case View3DAddType.Top_Perspective:
                case View3DAddType.Front_Perspective:
                case View3DAddType.Iso_Perspective:
                case View3DAddType.Right_Perspective:
                case View3DAddType.Back_Perspective:
                case View3DAddType.Bottom_Perspective:
                    {
                        projType = Projection3D.ProjectionTypeEnum.Perspective;
                        break;
                    }
            }

            BBMatrix44 view = BBMatrix44.LookAtLH(eye, center, up);
            view.Invert();

            Projection3D proj = new Projection3D(pAnn3D, null, projType);
            float cod = 1000.0f;

            View3D tempView = new View3D(pAnn3D, view, name, cod, proj, pBackground, pLighting, pRenderMode);
            RenderState3D state = BuildViewState(pBB3DControl, tempView, fitFactor);
            view = state.View;
            cod = state.CenterOfOrbitDistance;
            proj = BuildProjection(pAnn3D, state);
            return new View3D(pAnn3D, view, name, cod, proj, pBackground, pLighting, pRenderMode);
        }

        /// <summary>
        /// Works on the Clone of the control's scene render state. It loads the view, selects the
        /// control's renderer and calls FitParts with null and the given factor, then returns the
        /// state whose View, CenterOfOrbitDistance and projection the callers read.
        /// </summary>
        private static RenderState3D BuildViewState(BB3DControl pBB3Dcontrol, View3D pView, float pFitFactor)
        {
            RenderState3D state = pBB3Dcontrol.Scene.RenderState.Clone();
            state.LoadView(pView);
            state.SelectedRenderer = pBB3Dcontrol.Renderer;
            state.FitParts(null, pFitFactor);
            return state;
        }
        #endregion

        #region Windows Form Scene

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; base.Dispose handles the form and its
            // controls.
            if (disposing && (components != null))
            {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog3DAddContent));
            this.groupBoxAdd3DContent = new System.Windows.Forms.GroupBox();
            this.checkBoxReplaceViews = new System.Windows.Forms.CheckBox();
            this.labelAddViews = new System.Windows.Forms.Label();
            this.labelViewUnits = new System.Windows.Forms.Label();
            this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
            this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
            this.comboBoxPageSize = new System.Windows.Forms.ComboBox();
            this.textBoxHeight = new Mirilix.Utilities.GUI.TextBoxEnterKey();
            this.textBoxWidth = new Mirilix.Utilities.GUI.TextBoxEnterKey();
            this.labelHeight = new System.Windows.Forms.Label();
            this.labelWidth = new System.Windows.Forms.Label();
            this.comboBoxAddStandardViews = new System.Windows.Forms.ComboBox();
            this.labelPageSize = new System.Windows.Forms.Label();
            this.buttonBrowse3DFile = new System.Windows.Forms.Button();
            this.textBox3DFile = new System.Windows.Forms.TextBox();
            this.label3DFileName = new System.Windows.Forms.Label();
            this.groupBoxViews = new System.Windows.Forms.GroupBox();
            this.comboBoxDefaultRenderingMode = new System.Windows.Forms.ComboBox();
            this.labelDefaultRenderingMode = new System.Windows.Forms.Label();
            this.comboBoxDefaultLighting = new System.Windows.Forms.ComboBox();
            this.labelDefaultLighting = new System.Windows.Forms.Label();
            this.buttonBackgroundColor = new System.Windows.Forms.Button();
            this.labelDefaultBackgroundColor = new System.Windows.Forms.Label();
            this.groupBoxLocation = new System.Windows.Forms.GroupBox();
            this.comboBoxLocation = new System.Windows.Forms.ComboBox();
            this.labelOfPages = new System.Windows.Forms.Label();
            this.textBoxPageNumber = new System.Windows.Forms.TextBox();
            this.radioButtonPage = new System.Windows.Forms.RadioButton();
            this.radioButtonLast = new System.Windows.Forms.RadioButton();
            this.radioButtonFirst = new System.Windows.Forms.RadioButton();
            this.groupBoxAdd3DContent.SuspendLayout();
            this.groupBoxViews.SuspendLayout();
            this.groupBoxLocation.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxAdd3DContent
            // 
            resources.ApplyResources(this.groupBoxAdd3DContent, "groupBoxAdd3DContent");
            this.groupBoxAdd3DContent.Controls.Add(this.checkBoxReplaceViews);
            this.groupBoxAdd3DContent.Controls.Add(this.labelAddViews);
            this.groupBoxAdd3DContent.Controls.Add(this.labelViewUnits);
            this.groupBoxAdd3DContent.Controls.Add(this.radioButtonLandscape);
            this.groupBoxAdd3DContent.Controls.Add(this.radioButtonPortrait);
            this.groupBoxAdd3DContent.Controls.Add(this.comboBoxPageSize);
            this.groupBoxAdd3DContent.Controls.Add(this.textBoxHeight);
            this.groupBoxAdd3DContent.Controls.Add(this.textBoxWidth);
            this.groupBoxAdd3DContent.Controls.Add(this.labelHeight);
            this.groupBoxAdd3DContent.Controls.Add(this.labelWidth);
            this.groupBoxAdd3DContent.Controls.Add(this.comboBoxAddStandardViews);
            this.groupBoxAdd3DContent.Controls.Add(this.labelPageSize);
            this.groupBoxAdd3DContent.Controls.Add(this.buttonBrowse3DFile);
            this.groupBoxAdd3DContent.Controls.Add(this.textBox3DFile);
            this.groupBoxAdd3DContent.Controls.Add(this.label3DFileName);
            this.groupBoxAdd3DContent.Name = "groupBoxAdd3DContent";
            this.groupBoxAdd3DContent.TabStop = false;
            // 
            // checkBoxReplaceViews
            // 
            resources.ApplyResources(this.checkBoxReplaceViews, "checkBoxReplaceViews");
            this.checkBoxReplaceViews.Checked = true;
            this.checkBoxReplaceViews.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxReplaceViews.Name = "checkBoxReplaceViews";
            this.checkBoxReplaceViews.UseVisualStyleBackColor = true;
            // 
            // labelAddViews
            // 
            resources.ApplyResources(this.labelAddViews, "labelAddViews");
            this.labelAddViews.Name = "labelAddViews";
            // 
            // labelViewUnits
            // 
            resources.ApplyResources(this.labelViewUnits, "labelUnits");
            this.labelViewUnits.Name = "labelUnits";
            // 
            // radioButtonLandscape
            // 
            resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
            this.radioButtonLandscape.Name = "radioButtonLandscape";
            this.radioButtonLandscape.TabStop = true;
            this.radioButtonLandscape.UseVisualStyleBackColor = true;
            // 
            // radioButtonPortrait
            // 
            resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
            this.radioButtonPortrait.Name = "radioButtonPortrait";
            this.radioButtonPortrait.TabStop = true;
            this.radioButtonPortrait.UseVisualStyleBackColor = true;
            this.radioButtonPortrait.CheckedChanged += new System.EventHandler(this.ComboPageSizeOrientation_SelectedIndexChanged);
            // 
            // comboBoxPageSize
            // 
            this.comboBoxPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPageSize.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
            this.comboBoxPageSize.Name = "comboBoxPageSize";
            this.comboBoxPageSize.SelectedIndexChanged += new System.EventHandler(this.ComboPageSize_SelectedIndexChanged);
            // 
            // textBoxHeight
            // 
            resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
            this.textBoxHeight.Name = "textBoxHeight";
            this.textBoxHeight.OnEnterKey += new Mirilix.Utilities.GUI.TextBoxEnterKey.EnterKeyHandler(this.TextBoxHeight_EnterKey);
            this.textBoxHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxHeight_KeyPress);
            this.textBoxHeight.Leave += new System.EventHandler(this.TextBoxHeight_Leave);
            // 
            // textBoxWidth
            // 
            resources.ApplyResources(this.textBoxWidth, "textBoxWidth");
            this.textBoxWidth.Name = "textBoxWidth";
            this.textBoxWidth.OnEnterKey += new Mirilix.Utilities.GUI.TextBoxEnterKey.EnterKeyHandler(this.TextBoxWidth_EnterKey);
            this.textBoxWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxWidth_KeyPress);
            this.textBoxWidth.Leave += new System.EventHandler(this.TextBoxWidth_Leave);
            // 
            // labelHeight
            // 
            resources.ApplyResources(this.labelHeight, "labelHeight");
            this.labelHeight.Name = "labelHeight";
            // 
            // labelWidth
            // 
            resources.ApplyResources(this.labelWidth, "labelWidth");
            this.labelWidth.Name = "labelWidth";
            // 
            // comboBoxAddStandardViews
            // 
            this.comboBoxAddStandardViews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAddStandardViews.FormattingEnabled = true;
            this.comboBoxAddStandardViews.Items.AddRange(new object[] {
            resources.GetString("comboBoxAddStandardViews.Items"),
            resources.GetString("comboBoxAddStandardViews.Items1"),
            resources.GetString("comboBoxAddStandardViews.Items2"),
            resources.GetString("comboBoxAddStandardViews.Items3"),
            resources.GetString("comboBoxAddStandardViews.Items4"),
            resources.GetString("comboBoxAddStandardViews.Items5"),
            resources.GetString("comboBoxAddStandardViews.Items6")});
            resources.ApplyResources(this.comboBoxAddStandardViews, "comboBoxAddStandardViews");
            this.comboBoxAddStandardViews.Name = "comboBoxAddStandardViews";
            // 
            // labelPageSize
            // 
            resources.ApplyResources(this.labelPageSize, "labelPageSize");
            this.labelPageSize.Name = "labelPageSize";
            // 
            // buttonBrowse3DFile
            // 
            resources.ApplyResources(this.buttonBrowse3DFile, "buttonBrowse3DFile");
            this.buttonBrowse3DFile.Name = "buttonBrowse3DFile";
            this.buttonBrowse3DFile.UseVisualStyleBackColor = true;
            this.buttonBrowse3DFile.Click += new System.EventHandler(this.buttonBrowse3DFile_Click);
            // 
            // textBox3DFile
            // 
            resources.ApplyResources(this.textBox3DFile, "textBox3DFile");
            this.textBox3DFile.Name = "textBox3DFile";
            this.textBox3DFile.DoubleClick += new System.EventHandler(this.textBox3DFile_DoubleClick);
            // 
            // label3DFileName
            // 
            resources.ApplyResources(this.label3DFileName, "label3DFileName");
            this.label3DFileName.Name = "label3DFileName";
            // 
            // groupBoxViews
            // 
            resources.ApplyResources(this.groupBoxViews, "groupBoxViews");
            this.groupBoxViews.Controls.Add(this.comboBoxDefaultRenderingMode);
            this.groupBoxViews.Controls.Add(this.labelDefaultRenderingMode);
            this.groupBoxViews.Controls.Add(this.comboBoxDefaultLighting);
            this.groupBoxViews.Controls.Add(this.labelDefaultLighting);
            this.groupBoxViews.Controls.Add(this.buttonBackgroundColor);
            this.groupBoxViews.Controls.Add(this.labelDefaultBackgroundColor);
            this.groupBoxViews.Name = "groupBoxViews";
            this.groupBoxViews.TabStop = false;
            // 
            // comboBoxDefaultRenderingMode
            // 
            this.comboBoxDefaultRenderingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultRenderingMode.DropDownWidth = 220;
            this.comboBoxDefaultRenderingMode.FormattingEnabled = true;
            this.comboBoxDefaultRenderingMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxDefaultRenderingMode.Items"),
            resources.GetString("comboBoxDefaultRenderingMode.Items1"),
            resources.GetString("comboBoxDefaultRenderingMode.Items2"),
            resources.GetString("comboBoxDefaultRenderingMode.Items3"),
            resources.GetString("comboBoxDefaultRenderingMode.Items4"),
            resources.GetString("comboBoxDefaultRenderingMode.Items5"),
            resources.GetString("comboBoxDefaultRenderingMode.Items6"),
            resources.GetString("comboBoxDefaultRenderingMode.Items7"),
            resources.GetString("comboBoxDefaultRenderingMode.Items8"),
            resources.GetString("comboBoxDefaultRenderingMode.Items9"),
            resources.GetString("comboBoxDefaultRenderingMode.Items10"),
            resources.GetString("comboBoxDefaultRenderingMode.Items11"),
            resources.GetString("comboBoxDefaultRenderingMode.Items12"),
            resources.GetString("comboBoxDefaultRenderingMode.Items13"),
            resources.GetString("comboBoxDefaultRenderingMode.Items14")});
            resources.ApplyResources(this.comboBoxDefaultRenderingMode, "comboBoxDefaultRenderingMode");
            this.comboBoxDefaultRenderingMode.Name = "comboBoxDefaultRenderingMode";
            // 
            // labelDefaultRenderingMode
            // 
            resources.ApplyResources(this.labelDefaultRenderingMode, "labelDefaultRenderingMode");
            this.labelDefaultRenderingMode.Name = "labelDefaultRenderingMode";
            // 
            // comboBoxDefaultLighting
            // 
            this.comboBoxDefaultLighting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultLighting.FormattingEnabled = true;
            this.comboBoxDefaultLighting.Items.AddRange(new object[] {
            resources.GetString("comboBoxDefaultLighting.Items"),
            resources.GetString("comboBoxDefaultLighting.Items1"),
            resources.GetString("comboBoxDefaultLighting.Items2"),
            resources.GetString("comboBoxDefaultLighting.Items3"),
            resources.GetString("comboBoxDefaultLighting.Items4"),
            resources.GetString("comboBoxDefaultLighting.Items5"),
            resources.GetString("comboBoxDefaultLighting.Items6"),
            resources.GetString("comboBoxDefaultLighting.Items7"),
            resources.GetString("comboBoxDefaultLighting.Items8"),
            resources.GetString("comboBoxDefaultLighting.Items9"),
            resources.GetString("comboBoxDefaultLighting.Items10"),
            resources.GetString("comboBoxDefaultLighting.Items11")});
            resources.ApplyResources(this.comboBoxDefaultLighting, "comboBoxDefaultLighting");
            this.comboBoxDefaultLighting.Name = "comboBoxDefaultLighting";
            // 
            // labelDefaultLighting
            // 
            resources.ApplyResources(this.labelDefaultLighting, "labelDefaultLighting");
            this.labelDefaultLighting.Name = "labelDefaultLighting";
            // 
            // buttonBackgroundColor
            // 
            this.buttonBackgroundColor.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.buttonBackgroundColor, "buttonBackgroundColor");
            this.buttonBackgroundColor.Name = "buttonBackgroundColor";
            this.buttonBackgroundColor.UseVisualStyleBackColor = false;
            // 
            // labelDefaultBackgroundColor
            // 
            resources.ApplyResources(this.labelDefaultBackgroundColor, "labelDefaultBackgroundColor");
            this.labelDefaultBackgroundColor.Name = "labelDefaultBackgroundColor";
            // 
            // groupBoxLocation
            // 
            resources.ApplyResources(this.groupBoxLocation, "groupBoxLocation");
            this.groupBoxLocation.Controls.Add(this.comboBoxLocation);
            this.groupBoxLocation.Controls.Add(this.labelOfPages);
            this.groupBoxLocation.Controls.Add(this.textBoxPageNumber);
            this.groupBoxLocation.Controls.Add(this.radioButtonPage);
            this.groupBoxLocation.Controls.Add(this.radioButtonLast);
            this.groupBoxLocation.Controls.Add(this.radioButtonFirst);
            this.groupBoxLocation.Name = "groupBoxLocation";
            this.groupBoxLocation.TabStop = false;
            // 
            // comboBoxLocation
            // 
            this.comboBoxLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLocation.FormattingEnabled = true;
            this.comboBoxLocation.Items.AddRange(new object[] {
            resources.GetString("comboBoxLocation.Items"),
            resources.GetString("comboBoxLocation.Items1")});
            resources.ApplyResources(this.comboBoxLocation, "comboBoxLocation");
            this.comboBoxLocation.Name = "comboBoxLocation";
            // 
            // labelOfPages
            // 
            resources.ApplyResources(this.labelOfPages, "labelOfPages");
            this.labelOfPages.Name = "labelOfPages";
            // 
            // textBoxPageNumber
            // 
            resources.ApplyResources(this.textBoxPageNumber, "textBoxPageNumber");
            this.textBoxPageNumber.Name = "textBoxPageNumber";
            this.textBoxPageNumber.TextChanged += new System.EventHandler(this.TextBoxPageNumber_TextChanged);
            this.textBoxPageNumber.Leave += new System.EventHandler(this.TextBoxPageNumber_Leave);
            // 
            // radioButtonPage
            // 
            resources.ApplyResources(this.radioButtonPage, "radioButtonPage");
            this.radioButtonPage.Name = "radioButtonPage";
            this.radioButtonPage.TabStop = true;
            this.radioButtonPage.UseVisualStyleBackColor = true;
            this.radioButtonPage.CheckedChanged += new System.EventHandler(this.RadioButtonPage_CheckedChanged);
            // 
            // radioButtonLast
            // 
            resources.ApplyResources(this.radioButtonLast, "radioButtonLast");
            this.radioButtonLast.Name = "radioButtonLast";
            this.radioButtonLast.TabStop = true;
            this.radioButtonLast.UseVisualStyleBackColor = true;
            // 
            // radioButtonFirst
            // 
            resources.ApplyResources(this.radioButtonFirst, "radioButtonFirst");
            this.radioButtonFirst.Name = "radioButtonFirst";
            this.radioButtonFirst.TabStop = true;
            this.radioButtonFirst.UseVisualStyleBackColor = true;
            // 
            // Dialog3DAddContent
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxAdd3DContent);
            this.Controls.Add(this.groupBoxViews);
            this.Controls.Add(this.groupBoxLocation);
            this.Name = "Dialog3DAddContent";
            this.Controls.SetChildIndex(this.groupBoxLocation, 0);
            this.Controls.SetChildIndex(this.groupBoxViews, 0);
            this.Controls.SetChildIndex(this.groupBoxAdd3DContent, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxAdd3DContent.ResumeLayout(false);
            this.groupBoxAdd3DContent.PerformLayout();
            this.groupBoxViews.ResumeLayout(false);
            this.groupBoxLocation.ResumeLayout(false);
            this.groupBoxLocation.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
