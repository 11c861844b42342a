/*
 * A Windows Forms dialog that collects a U3D model source, a page size, a set of standard views, a
 * background colour, a lighting scheme and a render mode, then uses them to insert a new 3D page,
 * add a 3D annotation to an existing page, or reload the model of an existing annotation. One of
 * the Init overloads must run before the form is shown. Init stores the document, page, mode and
 * rectangle, hides and re-lays-out controls for that mode, and seeds the combo boxes from
 * preferences, from explicit arguments or from the annotation's current view. While the form is
 * open, the size and page-number handlers keep pageWidth, pageHeight (in points) and the
 * zero-based activePage in step with the text boxes, and the shared updating flag stops handlers
 * from reacting to the code's own writes. buttonOK_Click validates the source, maps combo indices
 * back to enums, runs the matching static apply method inside a document transaction, and saves
 * the choices to preferences on success.
 */
namespace Mirilix.Framework.Dialogs
{
    using DradeZa;
    using DradeZa.Actions;
    using DradeZa.Annotations;
    using DradeZa.PDFGraphics3D;
    using DradeZa.Xmp;
    using Mirilix.Properties;
    using Mirilix.Utilities.GUI.DropDown;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.IO;
    using System.Windows.Forms;
    using Redline;
    using Mirilix.Utilities.Redline;
    using DradeZa.Util;
    using Mirilix.Utilities.GUI;
    using Mirilix.Utilities.Brand;

    public class Dialog3DAddContent : Dialog
    {
        /// <summary>
        /// Document the dialog acts on; the Init overloads read its page count and file name, so it
        /// must not be null.
        /// </summary>
        private Document activeDocument;
        /// <summary>
        /// Zero-based index of the page shown in textBoxPageNumber (which displays it plus one);
        /// buttonOK_Click overwrites it with the insertion index before calling the apply methods.
        /// </summary>
        private int activePage;
        /// <summary>
        /// Mode chosen by Init; it decides which controls are visible, which apply method
        /// buttonOK_Click calls and which transaction name it uses.
        /// </summary>
        private Dialog3DType dialogType;
        /// <summary>
        /// Rectangle for a new annotation, passed to ApplyInsert3DAnnotation; in edit mode it is
        /// copied from the annotation's Rect.
        /// </summary>
        private RectangleF bbox;
        /// <summary>
        /// Annotation being edited; only Init(Annotation3D) sets it, and the other overloads reset
        /// it to null.
        /// </summary>
        private Annotation3D annotation3D;
        /// <summary>
        /// Application units in which the width and height boxes are shown and parsed; conversion
        /// to and from points goes through Core.UnitsManager.
        /// </summary>
        private PreferenceKeg.UnitsEnu units;
        /// <summary>
        /// Decimal separator of the current culture, stripped when it ends a typed width or height,
        /// so that a half-typed number like "12," still parses.
        /// </summary>
        private string decimalSeparator;
        /// <summary>
        /// Re-entrancy guard: set while code writes into controls, so that Leave, TextChanged and
        /// page-size handlers that test it ignore those writes.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Current page width in points, at 72 points per inch, kept within 72..14400 by
        /// CommitWidth.
        /// </summary>
        private float pageWidth;
        /// <summary>
        /// Current page height in points, kept within the same 72..14400 range by CommitHeight.
        /// </summary>
        private float pageHeight;
        /// <summary>
        /// Orientation applied the last time comboBoxPageSize_SelectedIndexChanged ran; comparing
        /// it to the radio buttons tells the handler whether to swap the custom width and height.
        /// </summary>
        private bool landscape;
        /// <summary>
        /// Set by Init when there is neither a file argument nor a pasteable model, so that OnShown
        /// opens the file browser at once.
        /// </summary>
        private bool browseOnShown;
        /// <summary>
        /// Serialized view dictionary passed only to ApplyInsert3DAnnotation; only the second Init
        /// overload can set it to something other than null.
        /// </summary>
        private string viewDictString;
        private IContainer components;
        private GroupBox groupBox2;
        private GroupBox groupBox1;
        private ComboBox comboBoxDefaultRenderingMode;
        private Label labelDefaultRenderingMode;
        private ComboBox comboBoxDefaultLighting;
        private Label labelDefaultLighting;
        private Button buttonBackgroundColor;
        private Label labelDefaultBackgroundColor;
        private ComboBox comboBoxAddStandardViews;
        private Button buttonBrowse3DFile;
        private TextBox textBox3DFile;
        private Label label3DFileName;
        private Label labelUnits;
        private RadioButton radioButtonLandscape;
        private RadioButton radioButtonPortrait;
        private ComboBox comboBoxPageSize;
        private TextBoxEnterKey textBoxHeight;
        private TextBoxEnterKey textBoxWidth;
        private Label labelHeight;
        private Label labelWidth;
        private Label labelPageSize;
        private GroupBox groupBox3;
        private ComboBox comboBoxLocation;
        private Label labelOfPages;
        private TextBox textBoxPageNumber;
        private RadioButton radioButtonPage;
        private RadioButton radioButtonLast;
        private RadioButton radioButtonFirst;
        private Label labelAddViews;
        private CheckBox checkBoxReplaceViews;

        /// <summary>
        /// Builds the designer controls and hooks a colour drop-down to the background button;
        /// buttonOK_Click later reads the colour from that button's BackColor.
        /// </summary>
        public Dialog3DAddContent()
        {
            this.InitializeComponent();
            // The callback given here, OnBackgroundColorSelected, has an empty body, so the colour
            // used on OK is whatever the button's BackColor holds at that time.
            ColorDropDown.AttachButton(this.buttonBackgroundColor, false, true, false, this.OnBackgroundColorSelected);
        }

        /// <summary>
        /// Prepares the dialog for a new document, new page or new annotation, taking the
        /// background, lighting and render defaults from preferences. It returns false without
        /// setting up the file or view controls when asked for EditAnnotation, which must use
        /// Init(Annotation3D), and true otherwise. The caller must call it before showing the form,
        /// because the page-size list and the text boxes that buttonOK_Click requires are filled
        /// only here.
        /// </summary>
        public bool Init(Document pActiveDocument, int pActivePage, Dialog3DType pDialog3DType, RectangleF pBBox, string pFileName)
        {
            this.annotation3D = null;

            this.activeDocument = pActiveDocument;
            this.activePage = pActivePage;
            this.dialogType = pDialog3DType;
            this.bbox = pBBox;
            // Units and separator are captured once per Init; a change to either preference while
            // the dialog is open is not picked up.
            this.units = PreferenceKeg.ApplicationUnits;
            this.decimalSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            this.viewDictString = null;

            // Only centimetres and inches set the units label; any other unit leaves the label
            // with its designer text, unlike the other overloads, which use UnitsEnuToString.
            switch (this.units)
            {
                case PreferenceKeg.UnitsEnu.Centimeters:
                    this.labelUnits.Text = Resources.StrCM;
                    break;

                case PreferenceKeg.UnitsEnu.Inches:
                    this.labelUnits.Text = Resources.StrInches;
                    break;
            }

            switch (this.dialogType)
            {
                case Dialog3DType.NewDocument:
                    this.Text = Resources.StrNew3DPDF;
                    this.radioButtonFirst.Checked = true;
                    this.groupBox3.Visible = false;
                    // With radioButtonFirst checked, location index 1 makes buttonOK_Click compute
                    // 1 - 1 = 0, so the page of a new document is inserted at index 0.
                    this.comboBoxLocation.SelectedIndex = 1;

                    // Closes the space left by the hidden location group. The gap between that
                    // group and OK, and the margin under OK, are measured first and then reapplied
                    // below groupBox1. Example: buttonOK.Top 400 and groupBox3.Bottom 380 give a
                    // gap of 20; a form Height of 450 and buttonOK.Bottom 425 give a margin of 25;
                    // with groupBox1.Bottom 300 and an OK height of 23 the new Height is 300 + 20
                    // + 23 + 25 = 368.
                    int num = this.buttonOK.Top - this.groupBox3.Bottom;
                    int num2 = this.Height - this.buttonOK.Bottom;
                    this.Height = this.groupBox1.Bottom + num + this.buttonOK.Height + num2;
                    break;

                case Dialog3DType.NewPage:
                    this.Text = Resources.StrInsert3DPDFPage;
                    // Location index 0 adds nothing to the typed number, so with the Page option
                    // buttonOK_Click uses the one-based number as the zero-based insertion index;
                    // typing 3 inserts at index 3.
                    this.comboBoxLocation.SelectedIndex = 0;
                    this.radioButtonPage.Checked = true;
                    break;

                case Dialog3DType.NewAnnotation:
                    this.Text = Resources.StrAdd3DContent;
                    this.radioButtonFirst.Checked = true;
                    this.groupBox3.Visible = false;
                    this.comboBoxLocation.SelectedIndex = 1;
                    // A new annotation takes its size from bbox, so the page-size, width, height,
                    // orientation and units controls are hidden; they are still filled by
                    // PopulatePageSizes, because buttonOK_Click requires both size boxes to hold
                    // text.
                    this.labelPageSize.Visible = false;
                    this.comboBoxPageSize.Visible = false;
                    this.labelWidth.Visible = false;
                    this.labelHeight.Visible = false;
                    this.textBoxHeight.Visible = false;
                    this.textBoxWidth.Visible = false;
                    this.radioButtonPortrait.Visible = false;
                    this.radioButtonLandscape.Visible = false;
                    this.labelUnits.Visible = false;
                    // Shrinks groupBox2 to end 16 pixels below the views combo, moves groupBox1 up
                    // while keeping its original gap to groupBox2, then sizes the form as in the
                    // new-document case.
                    int num3 = this.groupBox1.Top - this.groupBox2.Bottom;
                    this.groupBox2.Height = this.comboBoxAddStandardViews.Top + this.comboBoxAddStandardViews.Height + 0x10;
                    this.groupBox1.Top = this.groupBox2.Bottom + num3;
                    int num4 = this.buttonOK.Top - this.groupBox3.Bottom;
                    int num5 = this.Height - this.buttonOK.Bottom;
                    this.Height = this.groupBox1.Bottom + num4 + this.buttonOK.Height + num5;
                    break;

                case Dialog3DType.EditAnnotation:
                    // Returns before any file, colour or page-size setup, leaving the dialog
                    // unusable for editing through this overload.
                    return false;

                default:
                    break;
            }

            this.browseOnShown = false;

            // The replace-views box is hidden but keeps the Checked state set by the designer, so
            // buttonOK_Click adds Replace_Views for every mode this overload sets up.
            this.checkBoxReplaceViews.Visible = false;

            // Chooses the model source in order: the explicit file name, then the clipboard when
            // it holds a U3D model, and otherwise an empty box plus an automatic browse once the
            // form is shown.
            if (!string.IsNullOrEmpty(pFileName))
            {
                this.textBox3DFile.Text = pFileName;
            }
            else if (U3DClipboardUtil.CanPasteU3D())
            {
                // The marker text is made read-only so that it stays identical to the resource
                // string that buttonOK_Click compares against; a file picked through Browse makes
                // the box editable again.
                this.textBox3DFile.Text = Resources.StrFromClipboard;
                this.textBox3DFile.ReadOnly = true;
            }
            else
            {
                this.browseOnShown = true;
                this.textBox3DFile.Text = string.Empty;
            }

            // View index 0 leaves viewenu at None and addFileViews false in buttonOK_Click, so by
            // default no standard views are added.
            this.comboBoxAddStandardViews.SelectedIndex = 0;
            this.buttonBackgroundColor.BackColor = PreferenceKeg.Annotation3DAddBackgroundColor;

            // The stored lighting byte is cast to the enum. Hard, Primary and Night go to combo
            // positions 4, 5 and 6, and any other value is used directly as the index, so for
            // those values the enum number must equal the item position. buttonOK_Click applies
            // the inverse mapping; for example, a stored Hard selects 4, and 4 maps back to Hard.
            switch (((Lighting3D.Lighting3DEnum)(byte)PreferenceKeg.Annotation3DAddLightingMode))
            {
                default:
                    this.comboBoxDefaultLighting.SelectedIndex = PreferenceKeg.Annotation3DAddLightingMode;
                    break;

                case Lighting3D.Lighting3DEnum.Hard:
                    this.comboBoxDefaultLighting.SelectedIndex = 4;
                    break;

                case Lighting3D.Lighting3DEnum.Primary:
                    this.comboBoxDefaultLighting.SelectedIndex = 5;
                    break;

                case Lighting3D.Lighting3DEnum.Night:
                    this.comboBoxDefaultLighting.SelectedIndex = 6;
                    break;
            }

            // Maps the fifteen render modes onto combo items 0..14 in the same order as the
            // inverse switch in buttonOK_Click; an unknown value falls to 0, Solid, so the two
            // switches must be changed together.
            switch (((RenderMode3D.RenderModeEnum)(byte)PreferenceKeg.Annotation3DRenderMode))
            {
                case RenderMode3D.RenderModeEnum.Solid:
                default:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 0;
                    break;

                case RenderMode3D.RenderModeEnum.Transparent:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 1;
                    break;

                case RenderMode3D.RenderModeEnum.SolidWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 2;
                    break;

                case RenderMode3D.RenderModeEnum.SolidOutline:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 3;
                    break;

                case RenderMode3D.RenderModeEnum.Illustration:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 4;
                    break;

                case RenderMode3D.RenderModeEnum.ShadedIllustration:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 5;
                    break;

                case RenderMode3D.RenderModeEnum.BoundingBox:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 6;
                    break;

                case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 7;
                    break;

                case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 8;
                    break;

                case RenderMode3D.RenderModeEnum.Wireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 9;
                    break;

                case RenderMode3D.RenderModeEnum.ShadedWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 10;
                    break;

                case RenderMode3D.RenderModeEnum.TransparentWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 11;
                    break;

                case RenderMode3D.RenderModeEnum.HiddenWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 12;
                    break;

                case RenderMode3D.RenderModeEnum.Vertices:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 13;
                    break;

                case RenderMode3D.RenderModeEnum.ShadedVertices:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 14;
                    break;
            }

            // The box shows a one-based page number; the write raises TextChanged, which for new
            // pages reparses the same value and leaves activePage unchanged.
            this.textBoxPageNumber.Text = (this.activePage + 1).ToString();
            // Total page count for the "of N" label; textBoxPageNumber_TextChanged rejects numbers
            // above this count.
            this.labelOfPages.Text = Resources.StrOf + " " + this.activeDocument.DocCatalog.Pages.Count.ToString();
            this.groupBox3.Text = string.Format(Resources.StrInto, Path.GetFileName(this.activeDocument.FileName));

            // Checking Landscape unchecks Portrait in the same group, which raises Portrait's
            // CheckedChanged and so the page-size handler; the flag makes that handler return at
            // once, because the list is still empty.
            this.updating = true;
            this.radioButtonLandscape.Checked = true;
            this.updating = false;

            // Runs with updating cleared, so the SelectedIndex write inside it triggers
            // comboBoxPageSize_SelectedIndexChanged, which fills pageWidth, pageHeight and both
            // size boxes for landscape.
            this.PopulatePageSizes();

            return true;
        }

        /// <summary>
        /// Same setup as the first overload, except that the background (as an ARGB integer), the
        /// render mode and the lighting mode come from the arguments, and an optional view
        /// dictionary string is kept for ApplyInsert3DAnnotation. The views combo defaults to its
        /// last item, which adds the views stored in the model file. It returns false for
        /// EditAnnotation and true otherwise.
        /// </summary>
        public bool Init(Document pActiveDocument, int pActivePage, Dialog3DType pDialog3DType, RectangleF pBBox, string pFileName, int pBackgroundColor, int pRenderMode, int pLightingMode, string pViewDictString = null)
        {
            this.annotation3D = null;

            this.activeDocument = pActiveDocument;
            this.activePage = pActivePage;
            this.dialogType = pDialog3DType;
            this.bbox = pBBox;
            this.units = PreferenceKeg.ApplicationUnits;
            this.decimalSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            this.viewDictString = pViewDictString;

            // Unlike the first overload, the label text comes from UnitsEnuToString, which covers
            // every unit value.
            this.labelUnits.Text = PreferenceKeg.UnitsEnuToString(this.units);

            switch (this.dialogType)
            {
                case Dialog3DType.NewDocument:
                    this.Text = Resources.StrNew3DPDF;
                    this.radioButtonFirst.Checked = true;
                    this.groupBox3.Visible = false;
                    this.comboBoxLocation.SelectedIndex = 1;

                    int num = this.buttonOK.Top - this.groupBox3.Bottom;
                    int num2 = this.Height - this.buttonOK.Bottom;
                    this.Height = this.groupBox1.Bottom + num + this.buttonOK.Height + num2;
                    break;

                case Dialog3DType.NewPage:
                    this.Text = Resources.StrInsert3DPDFPage;
                    this.comboBoxLocation.SelectedIndex = 0;
                    this.radioButtonPage.Checked = true;
                    break;

                case Dialog3DType.NewAnnotation:
                    this.Text = Resources.StrAdd3DContent;
                    this.radioButtonFirst.Checked = true;
                    this.groupBox3.Visible = false;
                    this.comboBoxLocation.SelectedIndex = 1;
                    this.labelPageSize.Visible = false;
                    this.comboBoxPageSize.Visible = false;
                    this.labelWidth.Visible = false;
                    this.labelHeight.Visible = false;
                    this.textBoxHeight.Visible = false;
                    this.textBoxWidth.Visible = false;
                    this.radioButtonPortrait.Visible = false;
                    this.radioButtonLandscape.Visible = false;
                    this.labelUnits.Visible = false;
                    int num3 = this.groupBox1.Top - this.groupBox2.Bottom;
                    this.groupBox2.Height = this.comboBoxAddStandardViews.Top + this.comboBoxAddStandardViews.Height + 0x10;
                    this.groupBox1.Top = this.groupBox2.Bottom + num3;
                    int num4 = this.buttonOK.Top - this.groupBox3.Bottom;
                    int num5 = this.Height - this.buttonOK.Bottom;
                    this.Height = this.groupBox1.Bottom + num4 + this.buttonOK.Height + num5;
                    break;

                case Dialog3DType.EditAnnotation:
                    return false;

                default:
                    break;
            }

            this.browseOnShown = false;

            this.checkBoxReplaceViews.Visible = false;

            if (!string.IsNullOrEmpty(pFileName))
            {
                this.textBox3DFile.Text = pFileName;
            }
            else if (U3DClipboardUtil.CanPasteU3D())
            {
                this.textBox3DFile.Text = Resources.StrFromClipboard;
                this.textBox3DFile.ReadOnly = true;
            }
            else
            {
                this.browseOnShown = true;
                this.textBox3DFile.Text = string.Empty;
            }

            // Index 6 makes buttonOK_Click set addFileViews and leave viewenu at None, apart from
            // the Replace_Views flag.
            this.comboBoxAddStandardViews.SelectedIndex = 6;
            // Color.FromArgb(int) reads the alpha, red, green and blue bytes from the 32-bit
            // value.
            this.buttonBackgroundColor.BackColor = Color.FromArgb(pBackgroundColor);

            // Same lighting mapping as the first overload, applied to the argument instead of the
            // preference.
            switch (((Lighting3D.Lighting3DEnum)(byte)pLightingMode))
            {
                default:
                    this.comboBoxDefaultLighting.SelectedIndex = pLightingMode;
                    break;

                case Lighting3D.Lighting3DEnum.Hard:
                    this.comboBoxDefaultLighting.SelectedIndex = 4;
                    break;

                case Lighting3D.Lighting3DEnum.Primary:
                    this.comboBoxDefaultLighting.SelectedIndex = 5;
                    break;

                case Lighting3D.Lighting3DEnum.Night:
                    this.comboBoxDefaultLighting.SelectedIndex = 6;
                    break;
            }

            // Same render-mode mapping as the first overload; values outside the fifteen known
            // modes select Solid.
            switch (((RenderMode3D.RenderModeEnum)(byte)pRenderMode))
            {
                case RenderMode3D.RenderModeEnum.Solid:
                default:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 0;
                    break;

                case RenderMode3D.RenderModeEnum.Transparent:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 1;
                    break;

                case RenderMode3D.RenderModeEnum.SolidWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 2;
                    break;

                case RenderMode3D.RenderModeEnum.SolidOutline:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 3;
                    break;

                case RenderMode3D.RenderModeEnum.Illustration:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 4;
                    break;

                case RenderMode3D.RenderModeEnum.ShadedIllustration:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 5;
                    break;

                case RenderMode3D.RenderModeEnum.BoundingBox:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 6;
                    break;

                case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 7;
                    break;

                case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 8;
                    break;

                case RenderMode3D.RenderModeEnum.Wireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 9;
                    break;

                case RenderMode3D.RenderModeEnum.ShadedWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 10;
                    break;

                case RenderMode3D.RenderModeEnum.TransparentWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 11;
                    break;

                case RenderMode3D.RenderModeEnum.HiddenWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 12;
                    break;

                case RenderMode3D.RenderModeEnum.Vertices:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 13;
                    break;

                case RenderMode3D.RenderModeEnum.ShadedVertices:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 14;
                    break;
            }

            this.textBoxPageNumber.Text = (this.activePage + 1).ToString();
            this.labelOfPages.Text = Resources.StrOf + " " + this.activeDocument.DocCatalog.Pages.Count.ToString();
            this.groupBox3.Text = string.Format(Resources.StrInto, Path.GetFileName(this.activeDocument.FileName));

            this.updating = true;
            this.radioButtonLandscape.Checked = true;
            this.updating = false;

            this.PopulatePageSizes();

            return true;
        }

        /// <summary>
        /// Prepares the dialog to edit an existing 3D annotation, taking the document, page index,
        /// rectangle and the background, lighting and render values from the annotation's current
        /// view. The file box shows a read-only marker until the user browses for a new model, and
        /// the replace-views option stays visible only in this mode. It always returns true,
        /// because dialogType is set to EditAnnotation just before the switch.
        /// </summary>
        public bool Init(Annotation3D pAnnotation3D)
        {
            this.browseOnShown = false;
            // The read-only state is set before the marker text is written, so the marker is never
            // editable; picking a file in buttonBrowse3DFile_Click clears it.
            this.textBox3DFile.ReadOnly = true;
            this.activeDocument = pAnnotation3D.Document;
            this.activePage = pAnnotation3D.Page.Index;
            this.dialogType = Dialog3DType.EditAnnotation;
            this.bbox = pAnnotation3D.Rect;
            this.annotation3D = pAnnotation3D;
            this.units = PreferenceKeg.ApplicationUnits;
            this.decimalSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            this.labelUnits.Text = PreferenceKeg.UnitsEnuToString(this.units);

            switch (this.dialogType)
            {
                case Dialog3DType.NewDocument:
                case Dialog3DType.NewPage:
                case Dialog3DType.NewAnnotation:
                    return false;

                case Dialog3DType.EditAnnotation:
                    this.Text = Resources.StrEdit3DContent;
                    this.radioButtonFirst.Checked = true;
                    this.groupBox3.Visible = false;
                    this.comboBoxLocation.SelectedIndex = 1;
                    this.labelPageSize.Visible = false;
                    this.comboBoxPageSize.Visible = false;
                    this.labelWidth.Visible = false;
                    this.labelHeight.Visible = false;
                    this.textBoxHeight.Visible = false;
                    this.textBoxWidth.Visible = false;
                    this.radioButtonPortrait.Visible = false;
                    this.radioButtonLandscape.Visible = false;
                    this.labelUnits.Visible = false;
                    int num3 = this.groupBox1.Top - this.groupBox2.Bottom;
                    // groupBox2 is cut to end 10 pixels below the replace-views check box, which
                    // stays visible here and is the lowest control kept in the group.
                    this.groupBox2.Height = this.checkBoxReplaceViews.Top + this.checkBoxReplaceViews.Height + 10;
                    this.groupBox1.Top = this.groupBox2.Bottom + num3;
                    int num4 = this.buttonOK.Top - this.groupBox3.Bottom;
                    int num5 = this.Height - this.buttonOK.Bottom;
                    this.Height = this.groupBox1.Bottom + num4 + this.buttonOK.Height + num5;
                    break;

                default:
                    break;
            }

            // buttonOK_Click accepts this marker without a file check in edit mode and turns it
            // into an empty file name for UpdateAnnotation3D.
            this.textBox3DFile.Text = Resources.StrCurrent3DContent;

            this.comboBoxAddStandardViews.SelectedIndex = 0;
            // The initial colour, lighting and render mode mirror the annotation's current view,
            // not the stored preferences, so confirming without changes writes the same values
            // back.
            this.buttonBackgroundColor.BackColor = this.annotation3D.CommandCenter.RenderState.CurrentView.BackgroundColor;

            switch (this.annotation3D.CommandCenter.RenderState.CurrentView.Lighting.LightingType)
            {
                default:
                    // Lighting types other than Hard, Primary and Night are used directly as combo
                    // positions, the same rule as in the other overloads.
                    this.comboBoxDefaultLighting.SelectedIndex = (int)(byte)this.annotation3D.CommandCenter.RenderState.CurrentView.Lighting.LightingType;
                    break;

                case Lighting3D.Lighting3DEnum.Hard:
                    this.comboBoxDefaultLighting.SelectedIndex = 4;
                    break;

                case Lighting3D.Lighting3DEnum.Primary:
                    this.comboBoxDefaultLighting.SelectedIndex = 5;
                    break;

                case Lighting3D.Lighting3DEnum.Night:
                    this.comboBoxDefaultLighting.SelectedIndex = 6;
                    break;
            }

            switch (this.annotation3D.CommandCenter.RenderState.CurrentView.RenderMode.RenderModeType)
            {
                case RenderMode3D.RenderModeEnum.Solid:
                default:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 0;
                    break;

                case RenderMode3D.RenderModeEnum.Transparent:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 1;
                    break;

                case RenderMode3D.RenderModeEnum.SolidWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 2;
                    break;

                case RenderMode3D.RenderModeEnum.SolidOutline:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 3;
                    break;

                case RenderMode3D.RenderModeEnum.Illustration:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 4;
                    break;

                case RenderMode3D.RenderModeEnum.ShadedIllustration:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 5;
                    break;

                case RenderMode3D.RenderModeEnum.BoundingBox:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 6;
                    break;

                case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 7;
                    break;

                case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 8;
                    break;

                case RenderMode3D.RenderModeEnum.Wireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 9;
                    break;

                case RenderMode3D.RenderModeEnum.ShadedWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 10;
                    break;

                case RenderMode3D.RenderModeEnum.TransparentWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 11;
                    break;

                case RenderMode3D.RenderModeEnum.HiddenWireframe:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 12;
                    break;

                case RenderMode3D.RenderModeEnum.Vertices:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 13;
                    break;

                case RenderMode3D.RenderModeEnum.ShadedVertices:
                    this.comboBoxDefaultRenderingMode.SelectedIndex = 14;
                    break;
            }

            this.updating = true;
            this.radioButtonLandscape.Checked = true;
            this.updating = false;

            // The hidden size boxes are still filled here, because buttonOK_Click returns early
            // while either of them is empty.
            this.PopulatePageSizes();

            return true;
        }

        /// <summary>
        /// Opens the file browser only after the form is on screen, so that the open-file dialog
        /// gets the visible form as its owner; null sender and arguments are fine because the
        /// browse handler ignores them.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (this.browseOnShown)
            {
                this.buttonBrowse3DFile_Click(null, null);
            }
        }

        /// <summary>
        /// Fills the page-size combo with a custom item first, using the default page width and
        /// height from preferences, followed by the paper sizes of the brand printer, sorted by
        /// PageSizeItem's own ordering. Selecting index 0 runs the page-size handler, so Init needs
        /// the custom item at position 0. A non-empty default template name then selects the item
        /// with that text when one exists, which runs the handler again.
        /// </summary>
        private void PopulatePageSizes()
        {
            // PaperSizes is read from the printer named by BrandManager, so the list depends on
            // the printers installed on the machine.
            var printerSettings = new PrinterSettings();
            printerSettings.PrinterName = BrandManager.PrinterName;

            string defaultPrefences = PreferenceKeg.DefaultTemplateName;

            // Clearing first lets Init run again on the same form without duplicating entries.
            comboBoxPageSize.Items.Clear();

            string customPageString = "<" + Resources.StrCustom + ">";

            // The custom item must stay at index 0: comboBoxPageSize_SelectedIndexChanged enables
            // the width and height boxes only for that index.
            comboBoxPageSize.Items.Add(new Framework.Dialogs.PagesManagement.PageSizeItem(customPageString, PreferenceKeg.DefaultPageWidth, PreferenceKeg.DefaultPageHeight));

            var list = new List<Framework.Dialogs.PagesManagement.PageSizeItem>();
            foreach (PaperSize item in printerSettings.PaperSizes)
            {
                list.Add(new Framework.Dialogs.PagesManagement.PageSizeItem(item));
            }

            // Sorting happens before insertion so that the custom item stays first, ahead of the
            // sorted printer sizes.
            list.Sort();

            for (int i = 0; i < list.Count; i++)
            {
                Framework.Dialogs.PagesManagement.PageSizeItem item = list[i];
                this.comboBoxPageSize.Items.Add(item);
            }

            this.comboBoxPageSize.SelectedIndex = 0;

            if (!string.IsNullOrEmpty(defaultPrefences))
            {
                this.comboBoxPageSize.Text = defaultPrefences;
            }
        }

        /// <summary>
        /// Double-clicking the file box acts like the Browse button, which also works when the box
        /// is read-only.
        /// </summary>
        private void textBox3DFile_DoubleClick(object sender, EventArgs e)
        {
            this.buttonBrowse3DFile_Click(sender, e);
        }

        /// <summary>
        /// Lets the user pick a U3D file, starting in the folder of the current path when that path
        /// names an existing file. Cancelling leaves all state unchanged.
        /// </summary>
        private void buttonBrowse3DFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // The box may hold a marker string instead of a path; File.Exists is false for it,
                // so no initial directory is set from it.
                openFileDialog.FileName = this.textBox3DFile.Text;

                if (!string.IsNullOrEmpty(this.textBox3DFile.Text)
                    && File.Exists(this.textBox3DFile.Text))
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(this.textBox3DFile.Text);
                }

                openFileDialog.Filter = Resources.StrU3DFilter;
                openFileDialog.FilterIndex = 0;
                openFileDialog.Multiselect = false;

                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // A real path replaces any marker, and the box becomes editable again.
                    this.textBox3DFile.Text = openFileDialog.FileName;
                    this.textBox3DFile.ReadOnly = false;
                    // A newly chosen file always replaces the existing views: the option is forced
                    // on and locked, so the user can't untick it for the rest of this dialog
                    // session.
                    this.checkBoxReplaceViews.Checked = true;
                    this.checkBoxReplaceViews.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Commits a typed width when focus leaves the box, unless code is currently writing into
        /// the controls.
        /// </summary>
        private void textBoxWidth_Leave(object sender, EventArgs e)
        {
            if (!this.updating)
            {
                this.CommitWidth();
            }
        }

        /// <summary>
        /// Keystrokes are screened by Core.ProcessComboBoxNumberEntryKeyPress, which receives the
        /// current text and can reject the key through the event arguments.
        /// </summary>
        private void textBoxWidth_KeyPress(object sender, KeyPressEventArgs e)
        {
            Core.ProcessComboBoxNumberEntryKeyPress(((TextBox)sender).Text, true, e);
        }

        private void textBoxWidth_EnterKey(TextBoxEnterKey sender)
        {
            this.CommitWidth();
        }

        /// <summary>
        /// Parses the width box in the current culture and converts it from application units to
        /// points. It accepts the result only between 72 and 14400 points and otherwise keeps the
        /// previous pageWidth, ignoring parse errors as well. The box is always rewritten from
        /// pageWidth, so rejected input reverts visibly. Example in inches: 8.5 becomes 612 points
        /// and is kept; 0.5 becomes 36 points, is rejected, and the old value reappears.
        /// </summary>
        private void CommitWidth()
        {
            if (this.textBoxWidth.Text.EndsWith(this.decimalSeparator))
            {
                // Strips a trailing separator, for example "12." becomes "12", so that a number
                // typed without decimals after the separator is still accepted.
                this.textBoxWidth.Text = this.textBoxWidth.Text.Substring(0, this.textBoxWidth.Text.Length - this.decimalSeparator.Length);
            }

            // Starting from the current width means that an empty box, or one that fails to parse,
            // ends up showing the previous value.
            float width = this.pageWidth;

            try
            {
                if (this.textBoxWidth.Text.Length > 0)
                {
                    width = float.Parse(this.textBoxWidth.Text);
                    width = Core.UnitsManager.ConvertUnitsToPoints(this.units, width);

                    if (width <= 14400 && width >= 72)  // page size is limited to 1" .. 200"
                    {
                        this.pageWidth = width;
                    }
                }
            }
            catch
            {
                // do nothing
            }

            this.UpdateWidthText();
        }

        /// <summary>
        /// Writes pageWidth back in display units, with the guard flag set, so that handlers
        /// testing updating ignore this write.
        /// </summary>
        private void UpdateWidthText()
        {
            this.updating = true;

            this.textBoxWidth.Text = Core.UnitsManager.ConvertPointsToUnits(this.pageWidth).ToString();

            this.updating = false;
        }

        /// <summary>
        /// Height counterpart of textBoxWidth_Leave, with the same guard.
        /// </summary>
        private void textBoxHeight_Leave(object sender, EventArgs e)
        {
            if (!this.updating)
            {
                this.CommitHeight();
            }
        }

        /// <summary>
        /// Same key screening as the width box.
        /// </summary>
        private void textBoxHeight_KeyPress(object sender, KeyPressEventArgs e)
        {
            Core.ProcessComboBoxNumberEntryKeyPress(((TextBox)sender).Text, true, e);
        }

        private void textBoxHeight_EnterKey(TextBoxEnterKey sender)
        {
            this.CommitHeight();
        }

        /// <summary>
        /// Height counterpart of CommitWidth, with the same 72..14400 point limits, the same
        /// separator stripping and the same revert on invalid input.
        /// </summary>
        private void CommitHeight()
        {
            if (this.textBoxHeight.Text.EndsWith(this.decimalSeparator))
            {
                this.textBoxHeight.Text = this.textBoxHeight.Text.Substring(0, this.textBoxHeight.Text.Length - this.decimalSeparator.Length);
            }

            float height = this.pageHeight;

            try
            {
                if (this.textBoxHeight.Text.Length > 0)
                {
                    height = float.Parse(this.textBoxHeight.Text);
                    height = Core.UnitsManager.ConvertUnitsToPoints(this.units, height);

                    if (height <= 14400 && height >= 72)  // page size is limited to 1" .. 200"
                    {
                        this.pageHeight = height;
                    }
                }
            }
            catch
            {
                // do nothing
            }

            this.UpdateHeightText();
        }

        /// <summary>
        /// Writes pageHeight back in display units under the guard flag.
        /// </summary>
        private void UpdateHeightText()
        {
            this.updating = true;

            this.textBoxHeight.Text = Core.UnitsManager.ConvertPointsToUnits(this.pageHeight).ToString();

            this.updating = false;
        }

        /// <summary>
        /// Recomputes pageWidth and pageHeight whenever the page size or the orientation changes;
        /// radioButtonPortrait_CheckedChanged calls it too. The custom item, at index 0, takes its
        /// numbers from the text boxes and swaps them when the orientation flips, while a listed
        /// size takes them from the item. The guard stops re-entry from the text writes at the end
        /// and from the radio toggles in Init.
        /// </summary>
        private void comboBoxPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating)
                return;

            updating = true;

            // Only the custom entry lets the user type a width and height; listed sizes are fixed.
            if (comboBoxPageSize.SelectedIndex == 0)
            {
                textBoxHeight.Enabled = true;
                textBoxWidth.Enabled = true;
            }
            else
            {
                textBoxHeight.Enabled = false;
                textBoxWidth.Enabled = false;
            }

            Framework.Dialogs.PagesManagement.PageSizeItem item = comboBoxPageSize.SelectedItem as Framework.Dialogs.PagesManagement.PageSizeItem;

            // Template items lock the orientation radios; a null SelectedItem would throw here, so
            // the combo must have a selection whenever this runs.
            this.radioButtonLandscape.Enabled = !item.IsTemplate;
            this.radioButtonPortrait.Enabled = !item.IsTemplate;

            if (this.radioButtonPortrait.Checked)
            {
                // Custom size with text present: when the previous orientation was landscape, the
                // height text goes into pageWidth and the width text into pageHeight, which
                // rotates the page. TryParse leaves a field at 0 when its text doesn't parse.
                if (textBoxWidth.Enabled && !string.IsNullOrEmpty(textBoxWidth.Text))
                {
                    if (this.landscape)
                    {
                        Single.TryParse(this.textBoxHeight.Text, out this.pageWidth);
                        Single.TryParse(this.textBoxWidth.Text, out this.pageHeight);
                    }
                    else
                    {
                        Single.TryParse(this.textBoxHeight.Text, out this.pageHeight);
                        Single.TryParse(this.textBoxWidth.Text, out this.pageWidth);
                    }

                    // The text boxes are in application units, so both values are converted to
                    // points before they are written back.
                    this.pageWidth = Core.UnitsManager.ConvertUnitsToPoints(this.units, this.pageWidth);
                    this.pageHeight = Core.UnitsManager.ConvertUnitsToPoints(this.units, this.pageHeight);
                }
                else
                {
                    // Item sizes are multiplied by 72, the points-per-inch factor used throughout;
                    // a 8.5 by 11 item gives 612 by 792 points in portrait.
                    this.pageHeight = item.Height * 72f;
                    this.pageWidth = item.Width * 72f;

                    // Items whose text contains "ISO" are snapped to whole millimetres, so that
                    // metric sizes survive the conversion through inches without drift.
                    this.RoundToWholeMillimeters(item.ToString().Contains("ISO"));
                }

                // Records the orientation just applied, so that the next call can tell whether the
                // radios flipped.
                this.landscape = false;
            }
            else
            {
                // Landscape case of the same rule: when coming from portrait, the two custom
                // values are swapped; otherwise they are read in place.
                if (textBoxWidth.Enabled && !string.IsNullOrEmpty(textBoxWidth.Text))
                {
                    if (!this.landscape)
                    {
                        Single.TryParse(this.textBoxHeight.Text, out this.pageWidth);
                        Single.TryParse(this.textBoxWidth.Text, out this.pageHeight);
                    }
                    else
                    {
                        Single.TryParse(this.textBoxHeight.Text, out this.pageHeight);
                        Single.TryParse(this.textBoxWidth.Text, out this.pageWidth);
                    }

                    this.pageWidth = Core.UnitsManager.ConvertUnitsToPoints(this.units, this.pageWidth);
                    this.pageHeight = Core.UnitsManager.ConvertUnitsToPoints(this.units, this.pageHeight);
                }
                else
                {
                    // Landscape uses the item's width as the height and its height as the width,
                    // so an 8.5 by 11 item gives 792 by 612 points.
                    this.pageHeight = item.Width * 72;
                    this.pageWidth = item.Height * 72;

                    this.RoundToWholeMillimeters(item.ToString().Contains("ISO"));
                }

                this.landscape = true;
            }

            // Both boxes are rewritten from the computed point values, so a listed size or a swap
            // becomes visible at once.
            this.UpdateWidthText();
            this.UpdateHeightText();
            this.updating = false;
        }

        /// <summary>
        /// When isIso is true, converts each dimension from points to millimetres (divide by 72,
        /// multiply by 25.4), rounds to the nearest whole millimetre and converts back. Example:
        /// 595.44 points is 210.06 mm, which rounds to 210 and becomes 595.28 points; 841.68 points
        /// is 296.93 mm, which rounds to 297 and becomes 841.89 points. When isIso is false both
        /// values are left untouched.
        /// </summary>
        private void RoundToWholeMillimeters(bool isIso)
        {
            if (isIso)
            {
                int intwidth = (int)Math.Round(pageWidth / 72f * 25.4f); // round to nearest whole mm
                pageWidth = intwidth * 72 / 25.4f; // then convert back to points

                int intheight = (int)Math.Round(pageHeight / 72f * 25.4f); // round to nearest whole mm
                pageHeight = intheight * 72 / 25.4f; // then convert back to points

            }
        }

        private void OnBackgroundColorSelected(Color selectedColor)
        {
        }

        /// <summary>
        /// Portrait and Landscape share a group, so any orientation change unchecks or checks
        /// Portrait and raises this event, which makes one handler enough to rerun the size
        /// calculation.
        /// </summary>
        private void radioButtonPortrait_CheckedChanged(object sender, EventArgs e)
        {
            this.comboBoxPageSize_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// The page-number box is editable only while the Page option is chosen.
        /// </summary>
        private void radioButtonPage_CheckedChanged(object sender, EventArgs e)
        {
            this.textBoxPageNumber.Enabled = this.radioButtonPage.Checked;
        }

        /// <summary>
        /// Before a page is inserted, checks whether the document's open action is a GoTo whose
        /// destination page index is at or after the insertion index. If so, it asks the user and,
        /// on Yes, deletes the open action. Any exception is reported through PDFUtil.Report.Err
        /// and not rethrown, so the insertion goes ahead in any case. buttonOK_Click calls it only
        /// for the new-document and new-page modes, after activePage holds the insertion index.
        /// </summary>
        private void ConfirmDeleteOpenAction()
        {
            try
            {
                if (this.activeDocument != null)
                {
                    var documentTriggerOpenActionAction = this.activeDocument.DocCatalog.TriggerDocument.ActionOpen as ActionGoTo;
                    if (documentTriggerOpenActionAction != null)
                    {
                        Page page = documentTriggerOpenActionAction.Destination.Page;
                        if (page != null && this.activePage <= page.Index)
                        {
                            var dq = new DialogQuestion();
                            // The resource text holds literal backslash-r-backslash-n sequences;
                            // replacing them with real line breaks lets the question span several
                            // lines.
                            dq.SetupQuestion(Resources.StrDeleteOpenAction, Resources.StrDeleteOpenActionQuestion.Replace("\\r\\n", "\r\n"), DialogQuestion.DialogQuestionEnum.Yes_No);

                            if (dq.ShowDialog(this) == DialogResult.Yes)
                            {
                                this.activeDocument.DocCatalog.DeleteOpenAction(true);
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
        /// Keeps activePage in step with a typed one-based page number for the new-document and
        /// new-page modes. An empty box returns at once so that the user can clear it and type; a
        /// number that fails to parse or lies outside 1..page count keeps the previous page. The
        /// box is then rewritten under the guard. Example with 5 pages and activePage 2: typing 4
        /// sets index 3, while typing 9 restores "3".
        /// </summary>
        private void textBoxPageNumber_TextChanged(object sender, EventArgs e)
        {
            if (!this.updating)
            {
                if (this.dialogType == Dialog3DType.NewDocument || this.dialogType == Dialog3DType.NewPage)
                {
                    int pageNumber = this.activePage + 1;

                    try
                    {
                        if (this.textBoxPageNumber.Text.Length > 0)
                            pageNumber = int.Parse(this.textBoxPageNumber.Text);
                        else
                            return;
                    }
                    catch (Exception)
                    {
                        // ignore parse errors
                    }

                    if (pageNumber <= this.activeDocument.DocCatalog.Pages.Count && pageNumber > 0)
                    {
                        this.activePage = pageNumber - 1;
                    }

                    this.updating = true;
                    this.textBoxPageNumber.Text = (this.activePage + 1).ToString();
                    this.updating = false;
                }
            }
        }

        /// <summary>
        /// Restores the display of the committed page number when focus leaves, which covers a box
        /// the user left empty.
        /// </summary>
        private void textBoxPageNumber_Leave(object sender, EventArgs e)
        {
            if (!this.updating)
            {
                this.updating = true;
                this.textBoxPageNumber.Text = (this.activePage + 1).ToString();
                this.updating = false;
            }
        }

        /// <summary>
        /// Validates the model source and the size boxes, turns the location controls into an
        /// insertion index and the combo positions into enums, then runs the mode's apply method in
        /// a document transaction. Every early exit sets DialogResult to None, which keeps the form
        /// open; a failed apply closes it as cancelled. Preferences are updated only when the apply
        /// succeeds, and any exception thrown in the main block is swallowed.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The source passes when it is an existing file, the current-content marker in edit
            // mode, or the clipboard marker; anything else shows an error and keeps the dialog
            // open.
            if (!File.Exists(this.textBox3DFile.Text))
            {
                if (this.dialogType != Dialog3DType.EditAnnotation || this.textBox3DFile.Text != Resources.StrCurrent3DContent)
                {
                    if (this.textBox3DFile.Text != Resources.StrFromClipboard)
                    {
                        this.DialogResult = DialogResult.None;
                        Core.DoErrorMessage(Resources.Str3DFilePathNotFound);
                        return;
                    }
                }
            }

            // Converts the location controls into an insertion index: First gives 1, Last gives
            // the page count, Page gives the typed one-based number, and location index 1 then
            // subtracts one. Example with 5 pages: Last with index 0 gives 5, after the last page;
            // First with index 1 gives 0.
            switch (this.dialogType)
            {
                case Dialog3DType.NewDocument:
                case Dialog3DType.NewPage:
                    this.activePage = 0;

                    if (this.radioButtonFirst.Checked)
                    {
                        this.activePage = 1;
                    }
                    else if (this.radioButtonLast.Checked)
                    {
                        this.activePage = this.activeDocument.DocCatalog.Pages.Count;
                    }
                    else
                    {
                        this.activePage = int.Parse(this.textBoxPageNumber.Text);
                    }

                    if (this.comboBoxLocation.SelectedIndex == 1)
                    {
                        this.activePage--;
                    }

                    break;

                default:
                    break;
            }

            try
            {
                // Both size boxes must hold text, even in the annotation modes where they are
                // hidden; otherwise the click returns silently with the dialog still open.
                if (string.IsNullOrEmpty(this.textBoxWidth.Text) || string.IsNullOrEmpty(this.textBoxHeight.Text))
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }

                if (this.dialogType == Dialog3DType.NewDocument || this.dialogType == Dialog3DType.NewPage)
                {
                    // The open-action question runs before the transaction starts, so deleting the
                    // open action is not undone when the insertion later fails.
                    this.ConfirmDeleteOpenAction();
                }

                // The sizes are read again from the text and converted to points, then divided by
                // 72; 612 points is passed as 8.5.
                float width = Core.UnitsManager.ConvertUnitsToPoints(this.units, float.Parse(this.textBoxWidth.Text)) / 72f;
                float height = Core.UnitsManager.ConvertUnitsToPoints(this.units, float.Parse(this.textBoxHeight.Text)) / 72f;

                bool success = false;

                string transactionName = null;
                string filename;
                switch (this.dialogType)
                {
                    case Dialog3DType.NewDocument:
                        transactionName = "*" + Resources.StrInsert3DPDFPage;
                        break;

                    case Dialog3DType.NewPage:
                        transactionName = Resources.StrInsert3DPDFPage;
                        break;

                    case Dialog3DType.NewAnnotation:
                        transactionName = Resources.StrAdd3DContent;
                        break;

                    case Dialog3DType.EditAnnotation:
                        transactionName = Resources.StrEdit3DContent;
                        break;

                    default:
                        break;
                }

                // From here on, every path runs through the finally block, including the clipboard
                // returns below, so the transaction is always either ended or cancelled.
                this.activeDocument.TransactionStart(transactionName, DocTransRebuildEnum.doc, null);

                try
                {
                    filename = this.textBox3DFile.Text;

                    // The clipboard marker text stands in for a real path and is swapped for the
                    // pasted file here; if the clipboard no longer holds a model an error is shown
                    // and the dialog stays open.
                    if (filename == Resources.StrFromClipboard)
                    {
                        if (U3DClipboardUtil.CanPasteU3D())
                        {
                            filename = U3DClipboardUtil.GetPasteU3DFilename();

                            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
                            {
                                Core.DoErrorMessage(Resources.Str3DFilePathNotFoundOnClipboard);

                                if (string.IsNullOrEmpty(filename))
                                {
                                    // The silent messages record which of the two failures
                                    // occurred, without showing a second dialog to the user.
                                    PDFUtil.Report.MsgSilent("null filename");
                                }
                                else
                                {
                                    PDFUtil.Report.MsgSilent("File: " + filename + " doesn't exist.");
                                }

                                this.textBox3DFile.Text = string.Empty;
                                this.DialogResult = DialogResult.None;
                                return;
                            }
                        }
                        else
                        {
                            Core.DoErrorMessage(Resources.Str3DFilePathNotFoundOnClipboard);
                            this.textBox3DFile.Text = string.Empty;
                            this.DialogResult = DialogResult.None;
                            return;
                        }
                    }
                    else if (filename == Resources.StrCurrent3DContent)
                    {
                        // For an edit with no new file chosen, UpdateAnnotation3D receives an
                        // empty file name.
                        filename = string.Empty;
                    }

                    // Inverse of the lighting mapping in Init: positions 4, 5 and 6 are Hard,
                    // Primary and Night, and any other position is cast straight to the enum.
                    Lighting3D.Lighting3DEnum lightingenu = 0;

                    switch (this.comboBoxDefaultLighting.SelectedIndex)
                    {
                        case 4:
                            lightingenu = Lighting3D.Lighting3DEnum.Hard;
                            break;

                        case 5:
                            lightingenu = Lighting3D.Lighting3DEnum.Primary;
                            break;

                        case 6:
                            lightingenu = Lighting3D.Lighting3DEnum.Night;
                            break;

                        default:
                            lightingenu = (Lighting3D.Lighting3DEnum)(byte)this.comboBoxDefaultLighting.SelectedIndex;
                            break;
                    }

                    // Inverse of the render-mode mapping in Init; an unexpected position keeps
                    // Solid.
                    RenderMode3D.RenderModeEnum renderenu = RenderMode3D.RenderModeEnum.Solid;

                    switch (this.comboBoxDefaultRenderingMode.SelectedIndex)
                    {
                        case 0:
                            renderenu = RenderMode3D.RenderModeEnum.Solid;
                            break;

                        case 1:
                            renderenu = RenderMode3D.RenderModeEnum.Transparent;
                            break;

                        case 2:
                            renderenu = RenderMode3D.RenderModeEnum.SolidWireframe;
                            break;

                        case 3:
                            renderenu = RenderMode3D.RenderModeEnum.SolidOutline;
                            break;

                        case 4:
                            renderenu = RenderMode3D.RenderModeEnum.Illustration;
                            break;

                        case 5:
                            renderenu = RenderMode3D.RenderModeEnum.ShadedIllustration;
                            break;

                        case 6:
                            renderenu = RenderMode3D.RenderModeEnum.BoundingBox;
                            break;

                        case 7:
                            renderenu = RenderMode3D.RenderModeEnum.TransparentBoundingBox;
                            break;

                        case 8:
                            renderenu = RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline;
                            break;

                        case 9:
                            renderenu = RenderMode3D.RenderModeEnum.Wireframe;
                            break;

                        case 10:
                            renderenu = RenderMode3D.RenderModeEnum.ShadedWireframe;
                            break;

                        case 11:
                            renderenu = RenderMode3D.RenderModeEnum.TransparentWireframe;
                            break;

                        case 12:
                            renderenu = RenderMode3D.RenderModeEnum.HiddenWireframe;
                            break;

                        case 13:
                            renderenu = RenderMode3D.RenderModeEnum.Vertices;
                            break;

                        case 14:
                            renderenu = RenderMode3D.RenderModeEnum.ShadedVertices;
                            break;

                        default:
                            break;
                    }

                    // Views combo: 0 adds no views, 1 to 5 pick one of five standard view sets,
                    // and 6 sets addFileViews and adds no standard set.
                    bool addFileViews = false;

                    View3DAddType viewenu = View3DAddType.None;
                    switch (this.comboBoxAddStandardViews.SelectedIndex)
                    {
                        case 1:
                            viewenu = View3DAddType.LTFI_Orthoginal;
                            break;

                        case 2:
                            viewenu = View3DAddType.LTFI_Perspective;
                            break;

                        case 3:
                            viewenu = View3DAddType.LTF_Orthoginal_I_Perspective;
                            break;

                        case 4:
                            viewenu = View3DAddType.LTF_Perspective_I_Orthoginal;
                            break;

                        case 5:
                            viewenu = View3DAddType.LTFRBB_Orthoginal;
                            break;

                        case 6:
                            addFileViews = true;
                            break;
                    }

                    // Replace_Views is combined by bitwise OR with any chosen view set, so it also
                    // applies when viewenu is None.
                    if (this.checkBoxReplaceViews.Checked)
                    {
                        viewenu |= View3DAddType.Replace_Views;
                    }

                    // The form is disabled while the model loads, so that no input reaches it in
                    // the meantime, and is enabled again right after the apply call returns.
                    this.Enabled = false;

                    switch (this.dialogType)
                    {
                        case Dialog3DType.NewDocument:
                        case Dialog3DType.NewPage:
                            success = ApplyInsert3DPage(this.activeDocument, this.activePage, width, height, filename, addFileViews, viewenu, this.buttonBackgroundColor.BackColor, lightingenu, renderenu);
                            break;

                        case Dialog3DType.NewAnnotation:
                            success = ApplyInsert3DAnnotation(this.activeDocument, this.activePage, this.bbox, filename, addFileViews, viewenu, this.buttonBackgroundColor.BackColor, lightingenu, renderenu, this.viewDictString);
                            break;

                        case Dialog3DType.EditAnnotation:
                            success = UpdateAnnotation3D(this.annotation3D, filename, addFileViews, viewenu, this.buttonBackgroundColor.BackColor, lightingenu, renderenu);
                            break;

                        default:
                            break;
                    }

                    this.Enabled = true;

                    // Only a successful apply updates the preferences, so the next dialog opened
                    // with the first Init overload starts with these choices.
                    if (success)
                    {
                        PreferenceKeg.Annotation3DAddBackgroundColor = this.buttonBackgroundColor.BackColor;
                        PreferenceKeg.Annotation3DAddLightingMode = (byte)lightingenu;
                        PreferenceKeg.Annotation3DRenderMode = (byte)renderenu;
                    }
                }
                finally
                {
                    if (success)
                    {
                        this.activeDocument.TransactionEnd();
                    }
                    else
                    {
                        // A failed load closes the dialog as cancelled, unless it was set to stay
                        // open, and rolls back the whole transaction, including any page already
                        // inserted.
                        if (this.DialogResult != DialogResult.None)
                            this.DialogResult = DialogResult.Cancel;
                        this.activeDocument.TransactionCancelInvoke(Core.ParentControl, true);
                    }
                }

                // After a successful commit, a new document gets a suggested name built from the
                // model file name, for example "gear.u3d" gives "gear.pdf", while a new page is
                // made current in the active document view through SetPage.
                if (success)
                {
                    switch (this.dialogType)
                    {
                        case Dialog3DType.NewDocument:
                            string filenamewithextension = Path.GetFileNameWithoutExtension(filename) + ".pdf";
                            this.activeDocument.SetSuggestedFileName(filenamewithextension);
                            break;
                        case Dialog3DType.NewPage:
                            var parentndx = Core.ActiveDocumentContext;

                            if (parentndx != null)
                            {
                                parentndx.SetPage(this.activePage, true);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Inserts a blank page of the given size at pLocation and fills it with a 3D annotation
        /// that covers the whole page and has no border. pLocation may equal the page count, which
        /// appends the page. Null documents, out-of-range locations and sizes below 1 return false
        /// before anything changes. A failed SetModelData returns false with the page already
        /// inserted, leaving the rollback to the caller's transaction, and exceptions are reported
        /// and turned into false.
        /// </summary>
        public static bool ApplyInsert3DPage(Document pDoc, int pLocation, float pWidth, float pHeight, string pFileName,
                                    bool pAddFileViews, View3DAddType pView3DAddType, Color pBackground,
                                    Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode)
        {
            try
            {
                if (pDoc == null
                    || (pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count)
                    || pWidth < 1 || pHeight < 1)
                {
                    return false;
                }

                pDoc.DocCatalog.PageInsert(pLocation, pWidth, pHeight, 1, Page.PageStyleEnum.Blank);
                // The new page is fetched at the insertion index, so PageInsert is expected to
                // place it exactly at pLocation.
                Page page = pDoc.DocCatalog.Pages[pLocation];
                if (page != null)
                {
                    Annotation3D annotation3D = page.AddAnnotation(AnnotationTypeEnu.Annotation3D) as Annotation3D;

                    if (annotation3D != null)
                    {
                        // The annotation rectangle starts at 0,0 and spans the page's own Width
                        // and Height, so the model fills the whole inserted page.
                        if (!annotation3D.SetModelData(pFileName, new RectangleF(0, 0, page.Width, page.Height),
                            pAddFileViews, pView3DAddType, pBackground, pLighting, pRenderMode, null))
                        {
                            return false;
                        }

                        annotation3D.BorderWidth = 0;
                    }

                   page.UnloadAnnotations(true);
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
        /// Adds a 3D annotation with the given rectangle to the page at pLocation and loads the
        /// model with the chosen views, colour, lighting, render mode and optional view dictionary.
        /// It returns false for a null document, an out-of-range location or a rectangle narrower
        /// or shorter than 0.1, and for a failed model load. Exceptions are reported and turned
        /// into false; the border width is set to 0 only after a successful load.
        /// </summary>
        public static bool ApplyInsert3DAnnotation(Document pDoc, int pLocation, RectangleF pBBox, string pFileName,
                                    bool pAddFileViews, View3DAddType pView3DAddType, Color pBackground,
                                    Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode, string pViewDictString = null)
        {
            try
            {
                if (pDoc == null
                    || (pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count)
                    || pBBox.Width < 0.1 || pBBox.Height < 0.1)
                {
                    return false;
                }

                Page page = pDoc.DocCatalog.Pages[pLocation];
                if (page != null)
                {
                    Annotation3D annotation3D = page.AddAnnotation(AnnotationTypeEnu.Annotation3D) as Annotation3D;

                    if (annotation3D != null)
                    {
                        if (!annotation3D.SetModelData(pFileName, pBBox, pAddFileViews, pView3DAddType, pBackground, pLighting, pRenderMode, pViewDictString))
                        {
                            return false;
                        }

                        annotation3D.BorderWidth = 0;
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
        /// Reloads the model of an existing annotation inside its current rectangle with the new
        /// views, colour, lighting and render mode. It returns false for a null annotation or a
        /// failed SetModelData, and reports exceptions and turns them into false.
        /// </summary>
        private static bool UpdateAnnotation3D(Annotation3D pAnnotation3D, string pFileName,
                                    bool pAddFileViews, View3DAddType pView3DAddType, Color pBackground,
                                    Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode)
        {
            try
            {
                if (pAnnotation3D == null)
                {
                    return false;
                }

                if (!pAnnotation3D.SetModelData(pFileName, pAnnotation3D.Rect, pAddFileViews, pView3DAddType, pBackground, pLighting, pRenderMode, null))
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
        /// Disposes the designer component container when disposing explicitly, then lets the base
        /// form dispose its controls.
        /// </summary>
        protected override void Dispose(bool pDisposing)
        {
            if (pDisposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(pDisposing);
        }

        #region Windows form designer code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Dialog3DAddContent));
            this.groupBox2 = new GroupBox();
            this.checkBoxReplaceViews = new CheckBox();
            this.labelAddViews = new Label();
            this.labelUnits = new Label();
            this.radioButtonLandscape = new RadioButton();
            this.radioButtonPortrait = new RadioButton();
            this.comboBoxPageSize = new ComboBox();
            this.textBoxHeight = new TextBoxEnterKey();
            this.textBoxWidth = new TextBoxEnterKey();
            this.labelHeight = new Label();
            this.labelWidth = new Label();
            this.comboBoxAddStandardViews = new ComboBox();
            this.labelPageSize = new Label();
            this.buttonBrowse3DFile = new Button();
            this.textBox3DFile = new TextBox();
            this.label3DFileName = new Label();
            this.groupBox1 = new GroupBox();
            this.comboBoxDefaultRenderingMode = new ComboBox();
            this.labelDefaultRenderingMode = new Label();
            this.comboBoxDefaultLighting = new ComboBox();
            this.labelDefaultLighting = new Label();
            this.buttonBackgroundColor = new Button();
            this.labelDefaultBackgroundColor = new Label();
            this.groupBox3 = new GroupBox();
            this.comboBoxLocation = new ComboBox();
            this.labelOfPages = new Label();
            this.textBoxPageNumber = new TextBox();
            this.radioButtonPage = new RadioButton();
            this.radioButtonLast = new RadioButton();
            this.radioButtonFirst = new RadioButton();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxAdd3DContent
            // 
            resources.ApplyResources(this.groupBox2, "groupBoxAdd3DContent");
            this.groupBox2.Controls.Add(this.checkBoxReplaceViews);
            this.groupBox2.Controls.Add(this.labelAddViews);
            this.groupBox2.Controls.Add(this.labelUnits);
            this.groupBox2.Controls.Add(this.radioButtonLandscape);
            this.groupBox2.Controls.Add(this.radioButtonPortrait);
            this.groupBox2.Controls.Add(this.comboBoxPageSize);
            this.groupBox2.Controls.Add(this.textBoxHeight);
            this.groupBox2.Controls.Add(this.textBoxWidth);
            this.groupBox2.Controls.Add(this.labelHeight);
            this.groupBox2.Controls.Add(this.labelWidth);
            this.groupBox2.Controls.Add(this.comboBoxAddStandardViews);
            this.groupBox2.Controls.Add(this.labelPageSize);
            this.groupBox2.Controls.Add(this.buttonBrowse3DFile);
            this.groupBox2.Controls.Add(this.textBox3DFile);
            this.groupBox2.Controls.Add(this.label3DFileName);
            this.groupBox2.Name = "groupBoxAdd3DContent";
            this.groupBox2.TabStop = false;
            // 
            // checkBoxReplaceViews
            // 
            resources.ApplyResources(this.checkBoxReplaceViews, "checkBoxReplaceViews");
            this.checkBoxReplaceViews.Checked = true;
            this.checkBoxReplaceViews.CheckState = CheckState.Checked;
            this.checkBoxReplaceViews.Name = "checkBoxReplaceViews";
            this.checkBoxReplaceViews.UseVisualStyleBackColor = true;
            // 
            // labelAddViews
            // 
            resources.ApplyResources(this.labelAddViews, "labelAddViews");
            this.labelAddViews.Name = "labelAddViews";
            // 
            // labelUnits
            // 
            resources.ApplyResources(this.labelUnits, "labelUnits");
            this.labelUnits.Name = "labelUnits";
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
            //Add event handlers
            this.radioButtonPortrait.CheckedChanged += new EventHandler(this.radioButtonPortrait_CheckedChanged);
            //End Add event handlers
            // 
            // comboBoxPageSize
            // 
            this.comboBoxPageSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxPageSize.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
            this.comboBoxPageSize.Name = "comboBoxPageSize";
            //Add event handlers
            this.comboBoxPageSize.SelectedIndexChanged += new EventHandler(this.comboBoxPageSize_SelectedIndexChanged);
            //End Add event handlers
            // 
            // textBoxHeight
            // 
            resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
            this.textBoxHeight.Name = "textBoxHeight";
            //Add event handlers
            this.textBoxHeight.OnEnterKey += new TextBoxEnterKey.EnterKeyHandler(this.textBoxHeight_EnterKey);
            this.textBoxHeight.KeyPress += new KeyPressEventHandler(this.textBoxHeight_KeyPress);
            this.textBoxHeight.Leave += new EventHandler(this.textBoxHeight_Leave);
            //End Add event handlers
            // 
            // textBoxWidth
            // 
            resources.ApplyResources(this.textBoxWidth, "textBoxWidth");
            this.textBoxWidth.Name = "textBoxWidth";
            //Add event handlers
            this.textBoxWidth.OnEnterKey += new TextBoxEnterKey.EnterKeyHandler(this.textBoxWidth_EnterKey);
            this.textBoxWidth.KeyPress += new KeyPressEventHandler(this.textBoxWidth_KeyPress);
            this.textBoxWidth.Leave += new EventHandler(this.textBoxWidth_Leave);
            //End Add event handlers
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
            this.comboBoxAddStandardViews.DropDownStyle = ComboBoxStyle.DropDownList;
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
            //Add event handlers
            this.buttonBrowse3DFile.Click += new EventHandler(this.buttonBrowse3DFile_Click);
            //End Add event handlers
            // 
            // textBox3DFile
            // 
            resources.ApplyResources(this.textBox3DFile, "textBox3DFile");
            this.textBox3DFile.Name = "textBox3DFile";
            //Add event handlers
            this.textBox3DFile.DoubleClick += new EventHandler(this.textBox3DFile_DoubleClick);
            //End Add event handlers
            // 
            // label3DFileName
            // 
            resources.ApplyResources(this.label3DFileName, "label3DFileName");
            this.label3DFileName.Name = "label3DFileName";
            // 
            // groupBoxViews
            // 
            resources.ApplyResources(this.groupBox1, "groupBoxViews");
            this.groupBox1.Controls.Add(this.comboBoxDefaultRenderingMode);
            this.groupBox1.Controls.Add(this.labelDefaultRenderingMode);
            this.groupBox1.Controls.Add(this.comboBoxDefaultLighting);
            this.groupBox1.Controls.Add(this.labelDefaultLighting);
            this.groupBox1.Controls.Add(this.buttonBackgroundColor);
            this.groupBox1.Controls.Add(this.labelDefaultBackgroundColor);
            this.groupBox1.Name = "groupBoxViews";
            this.groupBox1.TabStop = false;
            // 
            // comboBoxDefaultRenderingMode
            // 
            this.comboBoxDefaultRenderingMode.DropDownStyle = ComboBoxStyle.DropDownList;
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
            this.comboBoxDefaultLighting.DropDownStyle = ComboBoxStyle.DropDownList;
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
            this.buttonBackgroundColor.BackColor = Color.Black;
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
            resources.ApplyResources(this.groupBox3, "groupBoxLocation");
            this.groupBox3.Controls.Add(this.comboBoxLocation);
            this.groupBox3.Controls.Add(this.labelOfPages);
            this.groupBox3.Controls.Add(this.textBoxPageNumber);
            this.groupBox3.Controls.Add(this.radioButtonPage);
            this.groupBox3.Controls.Add(this.radioButtonLast);
            this.groupBox3.Controls.Add(this.radioButtonFirst);
            this.groupBox3.Name = "groupBoxLocation";
            this.groupBox3.TabStop = false;
            // 
            // comboBoxLocation
            // 
            this.comboBoxLocation.DropDownStyle = ComboBoxStyle.DropDownList;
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
            //Add event handlers
            this.textBoxPageNumber.TextChanged += new EventHandler(this.textBoxPageNumber_TextChanged);
            this.textBoxPageNumber.Leave += new EventHandler(this.textBoxPageNumber_Leave);
            //End Add event handlers
            // 
            // radioButtonPage
            // 
            resources.ApplyResources(this.radioButtonPage, "radioButtonPage");
            this.radioButtonPage.Name = "radioButtonPage";
            this.radioButtonPage.TabStop = true;
            this.radioButtonPage.UseVisualStyleBackColor = true;
            //Add event handlers
            this.radioButtonPage.CheckedChanged += new EventHandler(this.radioButtonPage_CheckedChanged);
            //End Add event handlers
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
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox3);
            this.Name = "Dialog3DAddContent";
            this.Controls.SetChildIndex(this.groupBox3, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Modes the dialog can run in. The first three are set up by the two file-based Init
        /// overloads; EditAnnotation is reached only through Init(Annotation3D).
        /// </summary>
        public enum Dialog3DType
        {
            NewDocument = 0,
            NewPage = 1,
            NewAnnotation = 2,
            EditAnnotation = 3
        }
    }
}
