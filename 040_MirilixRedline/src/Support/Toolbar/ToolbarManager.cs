/*
 * Builds the editor's sixteen dockable tool strips, keeps their buttons reachable by a
 * ToolbarButtonEnu key, and saves or restores where each strip sits. The constructor subscribes to
 * the Redline colour event and then creates every button, wires its click to a Redline handler,
 * and groups the buttons into strips. ColorUpdateHandler re-applies theme colours and swaps icons
 * whenever that event fires. SaveToolbars writes each strip's position, visibility and docking
 * panel as XML. LoadToolbars reads those elements back, groups the strips into rows through the
 * nested wrapper classes, and joins them to the four panels of Redline.MainFormStrip.
 * SetToolStripVisible later places any strip that loading left hidden or unplaced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using static Mirilix.Utilities.GUI.Support.ColorUtil;
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities.Features;

namespace Mirilix.Redline.Support.Toolbar
{
	/// <summary>
	/// Holds the strips and lookup tables for one Redline instance; every member reads the fields
	/// set by InitializeToolbars, so none of them works until the constructor has finished.
	/// </summary>
	public class ToolbarManager
	{
		/// <summary>
		/// Written as the Version element by SaveToolbars and compared in LoadToolbars; a saved
		/// layout whose version is below this value has its top rows shifted up during Join.
		/// </summary>
		private const double ToolbarVersion = 1.2;

		/// <summary>
		/// The owning editor supplies the click handlers, the colour-update event, MainFormStrip
		/// with its four docking panels, and OnResize.
		/// </summary>
		private Redline mRedline;
		/// <summary>
		/// Each button is stored under its ToolbarButtonEnu key once, when it is created.
		/// ColorUpdateHandler and outside code index these dictionaries directly, so a key used
		/// there but not registered in InitializeToolbars throws KeyNotFoundException.
		/// </summary>
		private Dictionary<ToolbarButtonEnu, ToolStripButton> mToolStripButtons;
		private Dictionary<ToolbarButtonEnu, ToolStripDropDownButton> mToolStripDropDownButtons;
		private Dictionary<ToolbarButtonEnu, ToolStripSplitButton> mToolStripSplitButtons;
		private Dictionary<ToolbarButtonEnu, ToolStripComboBox> mToolStripComboBoxes;
		/// <summary>
		/// Styles-strip label whose image is a blank 64×16 bitmap; it is exposed through LaSwatch.
		/// </summary>
		private ToolStripLabel mLaSwatch;
		/// <summary>
		/// Separator between Edit Text and Review Text in the advanced-text strip, kept in a field
		/// so it can be reached through SeToolBoxSeparator; the other separators in that strip are
		/// anonymous.
		/// </summary>
		private ToolStripSeparator mSeToolboxSeparator;
		/// <summary>
		/// One field per strip. The save, load, reset and colour-update code each list these strips
		/// by hand, so a new strip must be added to all four of those places.
		/// </summary>
		private MirilixToolStrip mSFile;
		private MirilixToolStrip mSEdit;
		private MirilixToolStrip mSRotate;
		private MirilixToolStrip mSPanZoom;
		private MirilixToolStrip mSText;
		private MirilixToolStrip mSShapes;
		private MirilixToolStrip mSAnnotation;
		private MirilixToolStrip mSStyles;
		private MirilixToolStrip mSFont;
		private MirilixToolStrip mSAppearance;
		private MirilixToolStrip mSAlignment;
		private MirilixToolStrip mSRedaction;
		private MirilixToolStrip mSDocument;
		private MirilixToolStrip mSAdvancedText;
		private MirilixToolStrip mSDigitalSignature;
		private MirilixToolStrip mSControlPoint;
		/// <summary>
		/// Collects the strips in the order InitializeToolbars builds them.
		/// </summary>
		private List<MirilixToolStrip> mToolbars;

		/// <summary>
		/// The handler is subscribed before InitializeToolbars runs, but both steps run
		/// synchronously here, so the strips exist before any later colour update reaches
		/// ColorUpdateHandler.
		/// </summary>
		public ToolbarManager(Redline pRedline)
		{
			mRedline = pRedline;
			mRedline.OnColorUpdate += ColorUpdateHandler;

			InitializeToolbars();
		}

		/// <summary>
		/// Creates every button, combo box and drop-down, registers each one under its enum key,
		/// and packs them into a strip per group. Every strip gets the same 20×20 image scaling,
		/// minimum height 26, toolbar renderer and overflow-menu colour, and is appended to
		/// mToolbars.
		/// </summary>
		private void InitializeToolbars()
		{
			mToolStripButtons = new Dictionary<ToolbarButtonEnu, ToolStripButton>();
			mToolStripDropDownButtons = new Dictionary<ToolbarButtonEnu, ToolStripDropDownButton>();
			mToolStripSplitButtons = new Dictionary<ToolbarButtonEnu, ToolStripSplitButton>();
			mToolStripComboBoxes = new Dictionary<ToolbarButtonEnu, ToolStripComboBox>();
			mToolbars = new List<MirilixToolStrip>();
            
            #region File

            // Each button follows the same pattern: the image from resources, then the Redline
            // click handler, then the localized tooltip, then registration under its key.
            ToolStripButton btnCreatePDF = new ToolStripButton(Properties.Resources.before_create_small);
            btnCreatePDF.Click += mRedline.OnCreatePDF;
            btnCreatePDF.ToolTipText = Properties.Resources.Toolbox_ToolTip_CreatePdf;
            mToolStripButtons[ToolbarButtonEnu.CreatePDF] = btnCreatePDF;

            ToolStripButton btnConsolidatePDFs = new ToolStripButton(Properties.Resources.before_combine_small);
            btnConsolidatePDFs.Click += mRedline.OnConsolidateFiles;
            btnConsolidatePDFs.ToolTipText = Properties.Resources.Toolbox_ToolTip_CombineFiles;
            mToolStripButtons[ToolbarButtonEnu.CombinePDFs] = btnConsolidatePDFs;

			ToolStripButton btnOpen = new ToolStripButton(Properties.Resources.before_open_small);
			btnOpen.Click += mRedline.OnOpen;
			btnOpen.ToolTipText = Properties.Resources.Toolbox_ToolTip_Open;
			mToolStripButtons[ToolbarButtonEnu.Open] = btnOpen;

			ToolStripButton btnSave = new ToolStripButton(Properties.Resources.before_save_small);
			btnSave.Click += mRedline.OnSave;
			btnSave.ToolTipText = Properties.Resources.Toolbox_ToolTip_Save;
			mToolStripButtons[ToolbarButtonEnu.Save] = btnSave;

			ToolStripButton btnPrint = new ToolStripButton(Properties.Resources.before_print_small);
			btnPrint.Click += mRedline.OnPrint;
			btnPrint.ToolTipText = Properties.Resources.Toolbox_ToolTip_Print;
			mToolStripButtons[ToolbarButtonEnu.Print] = btnPrint;

			ToolStripButton btnEmail = new ToolStripButton(Properties.Resources.before_email_small);
			btnEmail.Click += mRedline.OnEmail;
			btnEmail.ToolTipText = Properties.Resources.Toolbox_ToolTip_Email;
			mToolStripButtons[ToolbarButtonEnu.Email] = btnEmail;

            ToolStripButton btnSearch = new ToolStripButton(Properties.Resources.before_search_small);
            btnSearch.Click += mRedline.OnSearch;
            btnSearch.ToolTipText = Properties.Resources.Toolbox_ToolTip_Search;
            mToolStripButtons[ToolbarButtonEnu.Search] = btnSearch;

			ToolStripButton btnSpellcheck = new ToolStripButton(Properties.Resources.before_spellcheck_small);
			btnSpellcheck.Click += mRedline.OnSpellcheck;
			btnSpellcheck.ToolTipText = Properties.Resources.Toolbox_ToolTip_Spellcheck;
			mToolStripButtons[ToolbarButtonEnu.Spellcheck] = btnSpellcheck;

			// The button order passed to the constructor is the left-to-right order the buttons
			// appear in on the strip.
			mSFile = new MirilixToolStrip(btnCreatePDF, btnConsolidatePDFs, btnOpen, btnSave, btnPrint, btnEmail, btnSearch, btnSpellcheck);
			// The strip Name is what SaveToolbars writes and what LoadToolStrip matches first, so
			// renaming a strip breaks matching against layouts that were already saved.
			mSFile.ImageScalingSize = new Size(20, 20);
			mSFile.Name = "toolStripFile";
			mSFile.MinimumSize = new Size(0, 26);
			mSFile.Renderer = BB_RENDERER_TOOLBAR;
			// The overflow drop-down receives a copy of the Color value, not a live link to the
			// table, so ColorUpdateHandler has to assign it again after a theme change.
			mSFile.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;

			mToolbars.Add(mSFile);
			#endregion

			#region Edit

			ToolStripButton btnCut = new ToolStripButton(Properties.Resources.before_cut_small);
			btnCut.Click += mRedline.OnCutAnnot;
			btnCut.ToolTipText = Properties.Resources.Toolbox_ToolTip_Cut;
			mToolStripButtons[ToolbarButtonEnu.Cut] = btnCut;

			ToolStripButton btnCopy = new ToolStripButton(Properties.Resources.before_copy_small);
			btnCopy.Click += mRedline.OnCopyAnnot;
			btnCopy.ToolTipText = Properties.Resources.Toolbox_ToolTip_Copy;
			mToolStripButtons[ToolbarButtonEnu.Copy] = btnCopy;

			ToolStripButton btnPaste = new ToolStripButton(Properties.Resources.before_paste_small);
			btnPaste.Click += mRedline.OnPasteAnnot;
			btnPaste.ToolTipText = Properties.Resources.Toolbox_ToolTip_Paste;
			mToolStripButtons[ToolbarButtonEnu.Paste] = btnPaste;

			ToolStripButton btnDelete = new ToolStripButton(Properties.Resources.before_delete_small);
			btnDelete.Click += mRedline.OnDelete;
			btnDelete.ToolTipText = Properties.Resources.Toolbox_ToolTip_Delete;
			mToolStripButtons[ToolbarButtonEnu.Delete] = btnDelete;

			// Split buttons wire ButtonClick instead of Click, so only the main part of the button
			// runs undo or redo and the arrow part just opens the drop-down. These two buttons get
			// no tooltip here.
			ToolStripSplitButton btnUndo = new ToolStripSplitButton(Properties.Resources.ar_undo_small);
			btnUndo.ButtonClick += mRedline.OnUndo;
			mToolStripSplitButtons[ToolbarButtonEnu.Undo] = btnUndo;

			ToolStripSplitButton btnRedo = new ToolStripSplitButton(Properties.Resources.after_redo_small);
			btnRedo.ButtonClick += mRedline.OnRedo;
			mToolStripSplitButtons[ToolbarButtonEnu.Redo] = btnRedo;

			mSEdit = new MirilixToolStrip(btnCut, btnCopy, btnPaste, btnDelete, btnUndo, btnRedo);
			mSEdit.ImageScalingSize = new Size(20, 20);
			mSEdit.Name = "toolStripEdit";
			mSEdit.MinimumSize = new Size(0, 26);
			mSEdit.Renderer = BB_RENDERER_TOOLBAR;
			mSEdit.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;

			mToolbars.Add(mSEdit);
			#endregion

			#region RotateDocument

			ToolStripButton btnRotCCW = new ToolStripButton(Properties.Resources.before_rotate_counterclockwise_small);
			btnRotCCW.Click += mRedline.OnRotateCCW;
			btnRotCCW.ToolTipText = Properties.Resources.Toolbox_ToolTip_RotateCCW;
			mToolStripButtons[ToolbarButtonEnu.RotateCounterclockwise] = btnRotCCW;

			ToolStripButton btnRotCW = new ToolStripButton(Properties.Resources.before_rotate_clockwise_small);
			btnRotCW.Click += mRedline.OnRotateCW;
			btnRotCW.ToolTipText = Properties.Resources.Toolbox_ToolTip_RotateCW;
			mToolStripButtons[ToolbarButtonEnu.RotateClockwise] = btnRotCW;

			mSRotate = new MirilixToolStrip(btnRotCCW, btnRotCW);
			mSRotate.ImageScalingSize = new Size(20, 20);
			mSRotate.Name = "toolStripRotateDocument";
			mSRotate.MinimumSize = new Size(0, 26);
			mSRotate.Renderer = BB_RENDERER_TOOLBAR;
			mSRotate.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;

			mToolbars.Add(mSRotate);
			#endregion

			#region PanZoom

            ToolStripButton btnSelect = new ToolStripButton(Properties.Resources.before_select_small);
			btnSelect.Click += mRedline.OnSelect;
			btnSelect.ToolTipText = Properties.Resources.Toolbox_ToolTip_Select;
			mToolStripButtons[ToolbarButtonEnu.Select] = btnSelect;

			ToolStripButton btnPan = new ToolStripButton(Properties.Resources.before_pan_small);
			btnPan.Click += mRedline.OnPan;
			btnPan.ToolTipText = Properties.Resources.Toolbox_ToolTip_Pan;
			mToolStripButtons[ToolbarButtonEnu.Pan] = btnPan;

			ToolStripButton btnZoom = new ToolStripButton(Properties.Resources.before_zoom_small);
			btnZoom.Click += mRedline.OnZoomIn;
			btnZoom.ToolTipText = Properties.Resources.Toolbox_ToolTip_Zoom;
			mToolStripButtons[ToolbarButtonEnu.Zoom] = btnZoom;

			// The two fractional zoom entries are built with the current culture's decimal
			// separator, giving for example "12.5%" under a period culture and "12,5%" under a
			// comma culture.
			string decSep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			string scale1 = "12" + decSep + "5%";
			string scale2 = "8" + decSep + "33%";
			ToolStripComboBox cbScale = new ToolStripComboBox();
			// SelectedIndexChanged fires when a preset is picked. Typed input goes through the key
			// handlers instead.
			cbScale.SelectedIndexChanged += mRedline.OnSelectScale;
			// KeyPress and KeyUp share one handler, so that handler's argument parameter must be a
			// type that both KeyPressEventArgs and KeyEventArgs convert to.
			cbScale.KeyPress += mRedline.OnScaleKeyEvent;
			cbScale.KeyUp += mRedline.OnScaleKeyEvent;
			// The list holds 17 entries (12 whole percentages, 2 fractional ones and 3 fit modes),
			// so a limit of 19 shows the whole list without scrolling.
			cbScale.MaxDropDownItems = 19;
			cbScale.Width = 100;
			cbScale.Items.AddRange(new string[] {
				"6400%", "3200%", "1600%", "800%", "400%", "200%", "150%", "125%", "100%", "75%", "50%", "25%",
				scale1, scale2, Properties.Resources.Fit_Page, Properties.Resources.Fit_Width, Properties.Resources.Fit_Height });
			mToolStripComboBoxes[ToolbarButtonEnu.Scale] = cbScale;

            ToolStripButton btnMeasure = new ToolStripButton(Properties.Resources.before_measure_small);
            btnMeasure.Click += mRedline.OnMeasureTool;
            btnMeasure.ToolTipText = Properties.Resources.Toolbox_ToolTip_MeasurementTool;
            mToolStripButtons[ToolbarButtonEnu.MeasureTool] = btnMeasure;

            ToolStripButton btnSelectText = new ToolStripButton(Properties.Resources.before_text_select_small);
			btnSelectText.Click += mRedline.OnTextSelect;
			btnSelectText.ToolTipText = Properties.Resources.Toolbox_ToolTip_SelectText;
			mToolStripButtons[ToolbarButtonEnu.SelectText] = btnSelectText;

			ToolStripButton btnSnapshot = new ToolStripButton(Properties.Resources.before_snapshot_small);
			btnSnapshot.Click += mRedline.OnSnapshotSelect;
			btnSnapshot.ToolTipText = Properties.Resources.Toolbox_ToolTip_SnapshotSelect;
			mToolStripButtons[ToolbarButtonEnu.Snapshot] = btnSnapshot;

			ToolStripButton btnLasso = new ToolStripButton(Properties.Resources.before_lasso_select_small);
			btnLasso.Click += mRedline.OnLassoSelect;
			btnLasso.ToolTipText = Properties.Resources.Toolbox_ToolTip_LassoSelect;
			mToolStripButtons[ToolbarButtonEnu.Lasso] = btnLasso;

			mSPanZoom = new MirilixToolStrip(btnSelect, btnPan, btnZoom, cbScale, btnMeasure, btnSelectText, btnSnapshot, btnLasso);
			mSPanZoom.ImageScalingSize = new Size(20, 20);
			mSPanZoom.Name = "toolStripPanZoom";
			mSPanZoom.MinimumSize = new Size(0, 26);
			mSPanZoom.Renderer = BB_RENDERER_TOOLBAR;
			mSPanZoom.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;

			mToolbars.Add(mSPanZoom);

			#endregion

			#region Text

            // No Click handler is attached to the buttons in this group, the shape, annotation,
            // font, alignment, redaction, signature or control-point groups, or the Review Text
            // and text-markup buttons. They can be reached by key through ToolStripButtons.
            ToolStripButton btnTextBox = new ToolStripButton(Properties.Resources.before_create_textbox_small);
			btnTextBox.ToolTipText = Properties.Resources.Toolbox_ToolTip_TextBox;
			mToolStripButtons[ToolbarButtonEnu.TextBox] = btnTextBox;

			ToolStripButton btnTypewriter = new ToolStripButton(Properties.Resources.before_typewriter_small);
			btnTypewriter.ToolTipText = Properties.Resources.Toolbox_ToolTip_Typewriter;
			mToolStripButtons[ToolbarButtonEnu.Typewriter] = btnTypewriter;

			ToolStripButton btnNote = new ToolStripButton(Properties.Resources.before_note_small);
			btnNote.ToolTipText = Properties.Resources.Toolbox_ToolTip_Note;
			mToolStripButtons[ToolbarButtonEnu.Note] = btnNote;

			ToolStripButton btnFlag = new ToolStripButton(Properties.Resources.before_text_flag_small);
			btnFlag.ToolTipText = Properties.Resources.Toolbox_ToolTip_Flag;
			mToolStripButtons[ToolbarButtonEnu.Flag] = btnFlag;

			ToolStripButton btnPen = new ToolStripButton(Properties.Resources.before_pen_small);
			btnPen.ToolTipText = Properties.Resources.Toolbox_ToolTip_Pen;
			mToolStripButtons[ToolbarButtonEnu.Pen] = btnPen;

			ToolStripButton btnHighlight = new ToolStripButton(Properties.Resources.before_highlight_small);
			btnHighlight.ToolTipText = Properties.Resources.Toolbox_ToolTip_Highlight;
			mToolStripButtons[ToolbarButtonEnu.Highlight] = btnHighlight;

			ToolStripButton btnEraser = new ToolStripButton(Properties.Resources.before_eraser_small);
			btnEraser.ToolTipText = Properties.Resources.Toolbox_ToolTip_Eraser;
			mToolStripButtons[ToolbarButtonEnu.Eraser] = btnEraser;

			mSText = new MirilixToolStrip(btnTextBox, btnTypewriter, btnNote, btnFlag, btnPen, btnHighlight, btnEraser);
			mSText.ImageScalingSize = new Size(20, 20);
			mSText.Name = "toolStripText";
			mSText.MinimumSize = new Size(0, 26);
			mSText.Renderer = BB_RENDERER_TOOLBAR;
			mSText.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;

			mToolbars.Add(mSText);

			#endregion

			#region AdvancedText

			ToolStripButton btnEditText = new ToolStripButton(Properties.Resources.before_text_edit_small);
			btnEditText.Click += mRedline.OnEditText;
			// The feature flag only changes the tooltip: when it is off, " (" plus the premium
			// label plus ")" is appended. The button is still created, and its click is still
			// wired.
			if (PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.EDIT_TEXT))
			{
				btnEditText.ToolTipText = Properties.Resources.Toolbox_ToolTip_EditText;
			}
			else
			{
				btnEditText.ToolTipText = Properties.Resources.Toolbox_ToolTip_EditText + " (" + Properties.Resources.Tool_Premium + ")";
			}
			mToolStripButtons[ToolbarButtonEnu.EditText] = btnEditText;

			mSeToolboxSeparator = new ToolStripSeparator();

			ToolStripButton btnReviewText = new ToolStripButton(Properties.Resources.ar_review_text_small);
			btnReviewText.ToolTipText = Properties.Resources.Toolbox_ToolTip_ReviewText;
			mToolStripButtons[ToolbarButtonEnu.ReviewText] = btnReviewText;

			ToolStripButton btnTextUnderline = new ToolStripButton(Properties.Resources.text_underline_small);
			btnTextUnderline.ToolTipText = Properties.Resources.Toolbox_ToolTip_UnderlineAnnotation;
			mToolStripButtons[ToolbarButtonEnu.AnnotUnderline] = btnTextUnderline;

			ToolStripButton btnTextSquiggly = new ToolStripButton(Properties.Resources.text_squiggly_small);
			btnTextSquiggly.ToolTipText = Properties.Resources.Toolbox_ToolTip_SquigglyAnnotation;
			mToolStripButtons[ToolbarButtonEnu.AnnotSquiggly] = btnTextSquiggly;

			ToolStripButton btnTextStrikethrough = new ToolStripButton(Properties.Resources.text_strikethrough_small);
			btnTextStrikethrough.ToolTipText = Properties.Resources.Toolbox_ToolTip_StrikethroughAnnotation;
			mToolStripButtons[ToolbarButtonEnu.AnnotStrikethrough] = btnTextStrikethrough;

			// Layout of this strip: Edit Text, the stored separator, Review Text, an anonymous
			// separator, then the three text-markup buttons.
			mSAdvancedText = new MirilixToolStrip(btnEditText, mSeToolboxSeparator, btnReviewText, new ToolStripSeparator(), btnTextUnderline, btnTextSquiggly, btnTextStrikethrough);
			mSAdvancedText.ImageScalingSize = new Size(20, 20);
			mSAdvancedText.Name = "toolStripAdvancedText";
			mSAdvancedText.MinimumSize = new Size(0, 26);
			mSAdvancedText.Renderer = BB_RENDERER_TOOLBAR;
			mSAdvancedText.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mToolbars.Add(mSAdvancedText);

			#endregion

			#region Shapes

            ToolStripButton btnLine = new ToolStripButton(Properties.Resources.line_small);
			btnLine.ToolTipText = Properties.Resources.Toolbox_ToolTip_Line;
			mToolStripButtons[ToolbarButtonEnu.Line] = btnLine;

            ToolStripButton btnArrow = new ToolStripButton(Properties.Resources.arrow_small);
			btnArrow.ToolTipText = Properties.Resources.Toolbox_ToolTip_Arrow;
			mToolStripButtons[ToolbarButtonEnu.Arrow] = btnArrow;

            ToolStripButton btnArc = new ToolStripButton(Properties.Resources.arc_small);
			btnArc.ToolTipText = Properties.Resources.Toolbox_ToolTip_Arc;
			mToolStripButtons[ToolbarButtonEnu.Arc] = btnArc;

            ToolStripButton btnPolyline = new ToolStripButton(Properties.Resources.after_polyline_small);
			btnPolyline.ToolTipText = Properties.Resources.Toolbox_ToolTip_Polyline;
			mToolStripButtons[ToolbarButtonEnu.Polyline] = btnPolyline;

            ToolStripButton btnCallout = new ToolStripButton(Properties.Resources.before_callout_small);
			btnCallout.ToolTipText = Properties.Resources.Toolbox_ToolTip_Callout;
			mToolStripButtons[ToolbarButtonEnu.Callout] = btnCallout;

            ToolStripButton btnDimension = new ToolStripButton(Properties.Resources.before_dimension_small);
			btnDimension.ToolTipText = Properties.Resources.Toolbox_ToolTip_Dimension;
			mToolStripButtons[ToolbarButtonEnu.Dimension] = btnDimension;

            ToolStripButton btnRectangle = new ToolStripButton(Properties.Resources.interior_box_small);
			btnRectangle.ToolTipText = Properties.Resources.Toolbox_ToolTip_Rectangle;
			mToolStripButtons[ToolbarButtonEnu.Rectangle] = btnRectangle;

            ToolStripButton btnEllipse = new ToolStripButton(Properties.Resources.ellipse_small);
			btnEllipse.ToolTipText = Properties.Resources.Toolbox_ToolTip_Ellipse;
			mToolStripButtons[ToolbarButtonEnu.Ellipse] = btnEllipse;

            ToolStripButton btnPolygon = new ToolStripButton(Properties.Resources.after_polygon_small);
			btnPolygon.ToolTipText = Properties.Resources.Toolbox_ToolTip_Polygon;
			mToolStripButtons[ToolbarButtonEnu.Polygon] = btnPolygon;

            ToolStripButton btnCloud = new ToolStripButton(Properties.Resources.cloud_small);
			btnCloud.ToolTipText = Properties.Resources.Toolbox_ToolTip_Cloud;
			mToolStripButtons[ToolbarButtonEnu.Cloud] = btnCloud;

            ToolStripButton btnImage = new ToolStripButton(Properties.Resources.little_picture_small);
			btnImage.ToolTipText = Properties.Resources.Toolbox_ToolTip_Image;
			mToolStripButtons[ToolbarButtonEnu.Image] = btnImage;

			mSShapes = new MirilixToolStrip(btnLine, btnArrow, btnArc, btnPolyline, btnCallout, btnDimension, btnRectangle, btnEllipse, btnPolygon, btnCloud, btnImage);
			mSShapes.ImageScalingSize = new Size(20, 20);
			mSShapes.Name = "toolStripLine";
			mSShapes.MinimumSize = new Size(0, 26);
			mSShapes.Renderer = BB_RENDERER_TOOLBAR;
			mSShapes.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;

			mToolbars.Add(mSShapes);

			#endregion

			#region Annotation

            ToolStripButton btnHyperlink = new ToolStripButton(Properties.Resources.before_hyperlink_small);
			btnHyperlink.ToolTipText = Properties.Resources.Toolbox_ToolTip_Hyperlink;
			mToolStripButtons[ToolbarButtonEnu.Hyperlink] = btnHyperlink;

            ToolStripButton btnStamp = new ToolStripButton(Properties.Resources.before_stamps_small);
			btnStamp.ToolTipText = Properties.Resources.Toolbox_ToolTip_Stamp;
			mToolStripButtons[ToolbarButtonEnu.Stamp] = btnStamp;

            ToolStripButton btnFileAttachment = new ToolStripButton(Properties.Resources.before_file_attachment_small);
			btnFileAttachment.ToolTipText = Properties.Resources.Toolbox_ToolTip_FileAttachment;
			mToolStripButtons[ToolbarButtonEnu.FileAttachment] = btnFileAttachment;

			mSAnnotation = new MirilixToolStrip(btnHyperlink, btnStamp, btnFileAttachment);
			mSAnnotation.ImageScalingSize = new Size(20, 20);
			mSAnnotation.Name = "toolStripAnnotation";
			mSAnnotation.MinimumSize = new Size(0, 26);
			mSAnnotation.Renderer = BB_RENDERER_TOOLBAR;
			mSAnnotation.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;

			mToolbars.Add(mSAnnotation);

			#endregion

			#region Styles

			mLaSwatch = new ToolStripLabel();
			// The bitmap starts blank. ImageScaling None keeps it at 64×16, whereas the strip's
			// 20×20 scaling would otherwise shrink it.
			mLaSwatch.Image = new Bitmap(64, 16);
			mLaSwatch.ImageScaling = ToolStripItemImageScaling.None;

			ToolStripDropDownButton btnLineStart = new ToolStripDropDownButton(Properties.Resources.style_arrow_start_small);
			// Each style button gets its own StyleDropDown instance; the instances are not shared.
			btnLineStart.DropDown = new Mirilix.Redline.Support.Annotations.DropDown.StyleDropDown();
			mToolStripDropDownButtons[ToolbarButtonEnu.LineStart] = btnLineStart;

			ToolStripDropDownButton btnLineEnd = new ToolStripDropDownButton(Properties.Resources.style_arrow_end_small);
			btnLineEnd.DropDown = new Mirilix.Redline.Support.Annotations.DropDown.StyleDropDown();
			mToolStripDropDownButtons[ToolbarButtonEnu.LineEnd] = btnLineEnd;

			ToolStripDropDownButton btnLineStyle = new ToolStripDropDownButton(Properties.Resources.style_line_style_small);
			btnLineStyle.DropDown = new Mirilix.Redline.Support.Annotations.DropDown.StyleDropDown();
			mToolStripDropDownButtons[ToolbarButtonEnu.LineStyle] = btnLineStyle;

			ToolStripDropDownButton btnLineWidth = new ToolStripDropDownButton(Properties.Resources.style_line_weight_small);
			btnLineWidth.DropDown = new Mirilix.Redline.Support.Annotations.DropDown.StyleDropDown();
			mToolStripDropDownButtons[ToolbarButtonEnu.LineWidth] = btnLineWidth;

			mSStyles = new MirilixToolStrip(mLaSwatch, btnLineStart, btnLineEnd, btnLineStyle, btnLineWidth);
			mSStyles.ImageScalingSize = new Size(20, 20);
			mSStyles.Name = "toolStripStyles";
			mSStyles.MinimumSize = new Size(0, 26);
			mSStyles.Renderer = BB_RENDERER_TOOLBAR;
			mSStyles.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mToolbars.Add(mSStyles);
			#endregion

			#region Appearance

			ToolStripDropDownButton btnLineColor = new ToolStripDropDownButton(Properties.Resources.before_line_color_small);
			// Line and text colour pickers set TransparentAllowed to false. The fill picker leaves
			// that property at its default. All three allow the eye dropper.
			Mirilix.Redline.DropDown.ColorDropDown cdLineColor = new Mirilix.Redline.DropDown.ColorDropDown();
			cdLineColor.TransparentAllowed = false;
			cdLineColor.EyeDropperAllowed = true;
			btnLineColor.DropDown = cdLineColor;
			mToolStripDropDownButtons[ToolbarButtonEnu.LineColor] = btnLineColor;

			ToolStripDropDownButton btnFillColor = new ToolStripDropDownButton(Properties.Resources.fill_small);
			Mirilix.Redline.DropDown.ColorDropDown cdFillColor = new Mirilix.Redline.DropDown.ColorDropDown();
			cdFillColor.EyeDropperAllowed = true;
			btnFillColor.DropDown = cdFillColor;
			mToolStripDropDownButtons[ToolbarButtonEnu.FillColor] = btnFillColor;

			ToolStripDropDownButton btnOpacity = new ToolStripDropDownButton(Properties.Resources.opacity_small);
			btnOpacity.DropDown = new Mirilix.Redline.Support.Annotations.DropDown.StyleDropDown();
			mToolStripDropDownButtons[ToolbarButtonEnu.Opacity] = btnOpacity;

			mSAppearance = new MirilixToolStrip(btnLineColor, btnFillColor, btnOpacity);
			mSAppearance.ImageScalingSize = new Size(20, 20);
			mSAppearance.Name = "toolStripAppearance";
			mSAppearance.MinimumSize = new Size(0, 26);
			mSAppearance.Renderer = BB_RENDERER_TOOLBAR;
			mSAppearance.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;

			mToolbars.Add(mSAppearance);
			#endregion

			#region Font

			// The font and size combos are created empty, with no handlers; they can be reached
			// through ToolStripComboBoxes under Font and FontSize.
			ToolStripComboBox cbFont = new ToolStripComboBox();
			cbFont.Width = 120;
			mToolStripComboBoxes[ToolbarButtonEnu.Font] = cbFont;

			ToolStripComboBox cbFontSize = new ToolStripComboBox();
			cbFontSize.Width = 75;
			mToolStripComboBoxes[ToolbarButtonEnu.FontSize] = cbFontSize;

			ToolStripDropDownButton btnFontColor = new ToolStripDropDownButton(Properties.Resources.before_text_color_small);
			Mirilix.Redline.DropDown.ColorDropDown cdTextColor = new Mirilix.Redline.DropDown.ColorDropDown();
			cdTextColor.TransparentAllowed = false;
			cdTextColor.EyeDropperAllowed = true;
			btnFontColor.DropDown = cdTextColor;
			mToolStripDropDownButtons[ToolbarButtonEnu.TextColor] = btnFontColor;

			ToolStripButton btnBold = new ToolStripButton(Properties.Resources.after_bold_small);
			btnBold.ToolTipText = Properties.Resources.Toolbox_ToolTip_Bold;
			mToolStripButtons[ToolbarButtonEnu.Bold] = btnBold;

			ToolStripButton btnItalic = new ToolStripButton(Properties.Resources.after_italic_small);
			btnItalic.ToolTipText = Properties.Resources.Toolbox_ToolTip_Italic;
			mToolStripButtons[ToolbarButtonEnu.Italic] = btnItalic;

			ToolStripButton btnUnderline = new ToolStripButton(Properties.Resources.before_underline_small);
			btnUnderline.ToolTipText = Properties.Resources.Toolbox_ToolTip_Underline;
			mToolStripButtons[ToolbarButtonEnu.Underline] = btnUnderline;

			ToolStripButton btnStrikethrough = new ToolStripButton(Properties.Resources.before_strike_small);
			btnStrikethrough.ToolTipText = Properties.Resources.Toolbox_ToolTip_Strikethrough;
			mToolStripButtons[ToolbarButtonEnu.Strikethrough] = btnStrikethrough;

			ToolStripButton btnLeftAlignment = new ToolStripButton(Properties.Resources.left_align_small);
			btnLeftAlignment.ToolTipText = Properties.Resources.Toolbox_ToolTip_LeftAlignment;
			mToolStripButtons[ToolbarButtonEnu.LeftAlignment] = btnLeftAlignment;

			ToolStripButton btnCenterAlignment = new ToolStripButton(Properties.Resources.center_align_small);
			btnCenterAlignment.ToolTipText = Properties.Resources.Toolbox_ToolTip_CenterAlignment;
			mToolStripButtons[ToolbarButtonEnu.CenterAlignment] = btnCenterAlignment;

			ToolStripButton btnRightAlignment = new ToolStripButton(Properties.Resources.right_align_small);
			btnRightAlignment.ToolTipText = Properties.Resources.Toolbox_ToolTip_RightAlignment;
			mToolStripButtons[ToolbarButtonEnu.RightAlignment] = btnRightAlignment;
			
			ToolStripButton btnSuperscript = new ToolStripButton(Properties.Resources.superscript_small);
			btnSuperscript.ToolTipText = Properties.Resources.Toolbox_ToolTip_Superscript;
			mToolStripButtons[ToolbarButtonEnu.Superscript] = btnSuperscript;

			ToolStripButton btnSubscript = new ToolStripButton(Properties.Resources.subscript_small);
			btnSubscript.ToolTipText = Properties.Resources.Toolbox_ToolTip_Subscript;
			mToolStripButtons[ToolbarButtonEnu.Subscript] = btnSubscript;

			// Separators split this strip into four groups: the font and size combos, text colour,
			// the style toggles, and alignment plus super/subscript.
			mSFont = new MirilixToolStrip(cbFont, cbFontSize, new ToolStripSeparator(), btnFontColor,
										   new ToolStripSeparator(), btnBold, btnItalic, btnUnderline, btnStrikethrough,
										   new ToolStripSeparator(), btnLeftAlignment, btnCenterAlignment, btnRightAlignment,
										   new ToolStripSeparator(), btnSuperscript, btnSubscript);
			mSFont.ImageScalingSize = new Size(20, 20);
			mSFont.Name = "toolStripFont";
			mSFont.MinimumSize = new Size(0, 26);
			mSFont.Renderer = BB_RENDERER_TOOLBAR;
			mSFont.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;

			mToolbars.Add(mSFont);
			#endregion

			#region Alignment

			ToolStripButton btnAlignLeft = new ToolStripButton(Properties.Resources.after_align_left_small);
			btnAlignLeft.ToolTipText = Properties.Resources.Toolbox_ToolTip_AlignLeft;
			mToolStripButtons[ToolbarButtonEnu.AlignLeft] = btnAlignLeft;

			ToolStripButton btnAlignTop = new ToolStripButton(Properties.Resources.after_align_right_small);
			btnAlignTop.ToolTipText = Properties.Resources.Toolbox_ToolTip_AlignTop;
			mToolStripButtons[ToolbarButtonEnu.AlignTop] = btnAlignTop;

			ToolStripButton btnAlignRight = new ToolStripButton(Properties.Resources.after_align_center2_small);
			btnAlignRight.ToolTipText = Properties.Resources.Toolbox_ToolTip_AlignRight;
			mToolStripButtons[ToolbarButtonEnu.AlignRight] = btnAlignRight;

			ToolStripButton btnAlignBottom = new ToolStripButton(Properties.Resources.after_align_center1_small);
			btnAlignBottom.ToolTipText = Properties.Resources.Toolbox_ToolTip_AlignBottom;
			mToolStripButtons[ToolbarButtonEnu.AlignBottom] = btnAlignBottom;

			ToolStripButton btnMirrorHorizontal = new ToolStripButton(Properties.Resources.after_flip_horizontal_small);
			btnMirrorHorizontal.ToolTipText = Properties.Resources.Toolbox_ToolTip_MirrorHorizontal;
			mToolStripButtons[ToolbarButtonEnu.MirrorHorizontal] = btnMirrorHorizontal;

			ToolStripButton btnMirrorVertical = new ToolStripButton(Properties.Resources.after_flip_vertical_small);
			btnMirrorVertical.ToolTipText = Properties.Resources.Toolbox_ToolTip_MirrorVertical;
			mToolStripButtons[ToolbarButtonEnu.MirrorVertical] = btnMirrorVertical;

			mSAlignment = new MirilixToolStrip(btnAlignLeft, btnAlignTop, btnAlignRight, btnAlignBottom,
											   new ToolStripSeparator(), btnMirrorHorizontal, btnMirrorVertical);
			mSAlignment.ImageScalingSize = new Size(20, 20);
			mSAlignment.Name = "toolStripAlignment";
			mSAlignment.MinimumSize = new Size(0, 26);
			mSAlignment.Renderer = BB_RENDERER_TOOLBAR;
			mSAlignment.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mToolbars.Add(mSAlignment);
			#endregion

			#region Redaction

			ToolStripButton btnMarkRedact = new ToolStripButton(Properties.Resources.before_redact_small);
			// Both redaction buttons read the REACTIONS flag separately, and that flag only
			// changes whether the premium label is appended to their tooltips.
			if (PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.REACTIONS))
			{
				btnMarkRedact.ToolTipText = Properties.Resources.Toolbox_ToolTip_MarkForRedaction;
			}
			else
			{
				btnMarkRedact.ToolTipText = Properties.Resources.Toolbox_ToolTip_MarkForRedaction + " (" + Properties.Resources.Tool_Premium + ")";
			}
			mToolStripButtons[ToolbarButtonEnu.MarkForRedaction] = btnMarkRedact;

			ToolStripButton btnApplyRedact = new ToolStripButton(Properties.Resources.before_redact_apply_small);
			if (PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.REACTIONS))
			{
				btnApplyRedact.ToolTipText = Properties.Resources.Toolbox_ToolTip_ApplyRedactions;
			}
			else
			{
				btnApplyRedact.ToolTipText = Properties.Resources.Toolbox_ToolTip_ApplyRedactions + " (" + Properties.Resources.Tool_Premium + ")";
			}
			mToolStripButtons[ToolbarButtonEnu.ApplyRedactions] = btnApplyRedact;

			mSRedaction = new MirilixToolStrip(btnMarkRedact, btnApplyRedact);
			mSRedaction.ImageScalingSize = new Size(20, 20);
			mSRedaction.Name = "toolStripRedaction";
			mSRedaction.MinimumSize = new Size(0, 26);
			mSRedaction.Renderer = BB_RENDERER_TOOLBAR;
			mSRedaction.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;

			mToolbars.Add(mSRedaction);
			#endregion

			#region Document

			// Each of the three document buttons wires a Redline handler.
			ToolStripButton btnHeadersAndFooters = new ToolStripButton(Properties.Resources.hf_small);
			btnHeadersAndFooters.ToolTipText = Properties.Resources.Toolbox_ToolTip_HeadersAndFooters;
			btnHeadersAndFooters.Click +=mRedline.OnHeadersAndFooters;
			mToolStripButtons[ToolbarButtonEnu.HeadersAndFooters] = btnHeadersAndFooters;

			ToolStripButton btnCropPage = new ToolStripButton(Properties.Resources.crop_page_small);
			btnCropPage.ToolTipText = Properties.Resources.Toolbox_ToolTip_CropPages;
			btnCropPage.Click += mRedline.OnCropPages;

			mToolStripButtons[ToolbarButtonEnu.CropPages] = btnCropPage;

			ToolStripButton btnFlattenMarkups = new ToolStripButton(Properties.Resources.before_object_flatten_small);
			btnFlattenMarkups.ToolTipText = Properties.Resources.Toolbox_ToolTip_FlattenMarkups;
			btnFlattenMarkups.Click += mRedline.OnFlattenMarkups;
			mToolStripButtons[ToolbarButtonEnu.FlattenMarkups] = btnFlattenMarkups;

			mSDocument = new MirilixToolStrip(btnHeadersAndFooters, btnCropPage, btnFlattenMarkups);
			mSDocument.ImageScalingSize = new Size(20, 20);
			mSDocument.Name = "toolStripDocument";
			mSDocument.MinimumSize = new Size(0, 26);
			mSDocument.Renderer = BB_RENDERER_TOOLBAR;
			mSDocument.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;

			mToolbars.Add(mSDocument);
			#endregion

			#region DigitalSignature

			// The DIGITAL_SIGNATURE flag is checked once for each button and only affects the
			// tooltip text.
			ToolStripButton btnSignDocument = new ToolStripButton(Properties.Resources.before_digital_signature_small);
			if (PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.DIGITAL_SIGNATURE))
			{
				btnSignDocument.ToolTipText = Properties.Resources.Toolbox_ToolTip_SignDocument;
			}
			else
			{
				btnSignDocument.ToolTipText = Properties.Resources.Toolbox_ToolTip_SignDocument + " (" + Properties.Resources.Tool_Premium + ")";
			}
			mToolStripButtons[ToolbarButtonEnu.SignDocument] = btnSignDocument;

			ToolStripButton btnAddSignatureField = new ToolStripButton(Properties.Resources.before_digital_signature_field_small);
			if (PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.DIGITAL_SIGNATURE))
			{
				btnAddSignatureField.ToolTipText = Properties.Resources.Toolbox_ToolTip_AddSignatureField;
			}
			else
			{
				btnAddSignatureField.ToolTipText = Properties.Resources.Toolbox_ToolTip_AddSignatureField + " (" + Properties.Resources.Tool_Premium + ")";
			}
			mToolStripButtons[ToolbarButtonEnu.AddSignatureField] = btnAddSignatureField;

			mSDigitalSignature = new MirilixToolStrip(btnSignDocument, btnAddSignatureField);
			mSDigitalSignature.ImageScalingSize = new Size(20, 20);
			mSDigitalSignature.Name = "toolStripDigitalSignature";
			mSDigitalSignature.MinimumSize = new Size(0, 26);
			mSDigitalSignature.Renderer = BB_RENDERER_TOOLBAR;
			mSDigitalSignature.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mToolbars.Add(mSDigitalSignature);
			#endregion

			#region ControlPoint

			// Control-point buttons are registered without handlers. ColorUpdateHandler swaps the
			// images of all three.
			ToolStripButton btnControlPointAdd = new ToolStripButton(Properties.Resources.after_control_point_plus_small);
			btnControlPointAdd.ToolTipText = Properties.Resources.Toolbox_ToolTip_ControlPointAdd;
			mToolStripButtons[ToolbarButtonEnu.ControlPointAdd] = btnControlPointAdd;

			ToolStripButton btnControlPointSubtract = new ToolStripButton(Properties.Resources.before_control_point_minus_small);
			btnControlPointSubtract.ToolTipText = Properties.Resources.Toolbox_ToolTip_ControlPointSubtract;
			mToolStripButtons[ToolbarButtonEnu.ControlPointSubtract] = btnControlPointSubtract;

			ToolStripButton btnControlPointConvert = new ToolStripButton(Properties.Resources.after_control_point_convert_small);
			btnControlPointConvert.ToolTipText = Properties.Resources.Toolbox_ToolTip_ControlPointConvert;
			mToolStripButtons[ToolbarButtonEnu.ControlPointConvert] = btnControlPointConvert;

			mSControlPoint = new MirilixToolStrip(btnControlPointAdd, btnControlPointSubtract, btnControlPointConvert);
			mSControlPoint.ImageScalingSize = new Size(20, 20);
			mSControlPoint.Name = "toolStripControlPoint";
			mSControlPoint.MinimumSize = new Size(0, 26);
			mSControlPoint.Renderer = BB_RENDERER_TOOLBAR;
			mSControlPoint.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mToolbars.Add(mSControlPoint);
			#endregion
		}

		/// <summary>
		/// Runs when Redline raises OnColorUpdate. It copies the current BB_COLOR_TABLE control
		/// colour into every strip's overflow menu, then picks each listed button's image from
		/// USE_ALTERNATE_ICONS. Buttons not assigned here keep the image set when they were
		/// created.
		/// </summary>
		private void ColorUpdateHandler()
		{
			#region Toolbars

			// These assignments match the per-strip settings in InitializeToolbars, so all 16
			// strips follow the new theme.
			mSFile.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSEdit.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSRotate.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSPanZoom.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSText.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSAdvancedText.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSShapes.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSAnnotation.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSStyles.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSAppearance.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSFont.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSAlignment.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSRedaction.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSDocument.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSDigitalSignature.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;
			mSControlPoint.OverflowButton.DropDown.BackColor = BB_COLOR_TABLE.Control;

			#endregion

			#region File

            // Each line chooses between two resource images from the current USE_ALTERNATE_ICONS
            // value. Running the handler twice with the same value gives the same result.
            mToolStripButtons[ToolbarButtonEnu.Spellcheck].Image = USE_ALTERNATE_ICONS ? Properties.Resources.review_spellcheck_small : Properties.Resources.before_spellcheck_small;
			
			#endregion

			#region Edit
			
			mToolStripButtons[ToolbarButtonEnu.Cut].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_cut_invert_small : Properties.Resources.before_cut_small;

			// Undo and Redo live in the split-button dictionary, and the line-style and
			// text-colour buttons live in the drop-down dictionary, so each lookup must use the
			// dictionary its button was registered in.
			mToolStripSplitButtons[ToolbarButtonEnu.Undo].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_undo_small : Properties.Resources.ar_undo_small;
			mToolStripSplitButtons[ToolbarButtonEnu.Redo].Image = USE_ALTERNATE_ICONS ? Properties.Resources.ar_redo_small : Properties.Resources.after_redo_small;

			#endregion

			#region RotateDocument

			mToolStripButtons[ToolbarButtonEnu.RotateCounterclockwise].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_rotate_counterclockwise_alt_small : Properties.Resources.before_rotate_counterclockwise_small;
			mToolStripButtons[ToolbarButtonEnu.RotateClockwise].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_rotate_clockwise_alt_small : Properties.Resources.before_rotate_clockwise_small;

			#endregion

			#region PanZoom

			mToolStripButtons[ToolbarButtonEnu.Zoom].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_zoom_invert_small : Properties.Resources.before_zoom_small;
			mToolStripButtons[ToolbarButtonEnu.SelectText].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_text_select_invert_small : Properties.Resources.before_text_select_small;
			mToolStripButtons[ToolbarButtonEnu.Lasso].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_lasso_select_invert_small : Properties.Resources.before_lasso_select_small;
			
			#endregion

			#region Text

			mToolStripButtons[ToolbarButtonEnu.TextBox].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_textbox_small : Properties.Resources.before_create_textbox_small;
			mToolStripButtons[ToolbarButtonEnu.EditText].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_text_edit_alt_small : Properties.Resources.before_text_edit_small;
			mToolStripButtons[ToolbarButtonEnu.ReviewText].Image = USE_ALTERNATE_ICONS ? Properties.Resources.ar_review_text_invert_small : Properties.Resources.ar_review_text_small;
			mToolStripButtons[ToolbarButtonEnu.AnnotUnderline].Image = USE_ALTERNATE_ICONS ? Properties.Resources.text_underline_invert_small : Properties.Resources.text_underline_small;
			mToolStripButtons[ToolbarButtonEnu.AnnotSquiggly].Image = USE_ALTERNATE_ICONS ? Properties.Resources.text_squiggly_invert_small : Properties.Resources.text_squiggly_small;
			mToolStripButtons[ToolbarButtonEnu.AnnotStrikethrough].Image = USE_ALTERNATE_ICONS ? Properties.Resources.text_strikethrough_invert_small : Properties.Resources.text_strikethrough_small;

			#endregion

			#region Shapes

			mToolStripButtons[ToolbarButtonEnu.Line].Image = USE_ALTERNATE_ICONS ? Properties.Resources.line_previous_small : Properties.Resources.line_small;
			mToolStripButtons[ToolbarButtonEnu.Arrow].Image = USE_ALTERNATE_ICONS ? Properties.Resources.arrow_previous_small : Properties.Resources.arrow_small;
			mToolStripButtons[ToolbarButtonEnu.Arc].Image = USE_ALTERNATE_ICONS ? Properties.Resources.arc_pressed_small : Properties.Resources.arc_small;
			mToolStripButtons[ToolbarButtonEnu.Polyline].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_polyline_small : Properties.Resources.after_polyline_small;
			mToolStripButtons[ToolbarButtonEnu.Callout].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_callout_small : Properties.Resources.before_callout_small;
			mToolStripButtons[ToolbarButtonEnu.Dimension].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_dimension_invert_small : Properties.Resources.before_dimension_small;
			mToolStripButtons[ToolbarButtonEnu.Cloud].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_cloud_small : Properties.Resources.cloud_small;
			mToolStripButtons[ToolbarButtonEnu.Stamp].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_stamp_small : Properties.Resources.before_stamps_small;
			mToolStripButtons[ToolbarButtonEnu.FileAttachment].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_file_attachment_small : Properties.Resources.before_file_attachment_small;
			
			#endregion

			#region Styles

			mToolStripDropDownButtons[ToolbarButtonEnu.LineStart].Image = USE_ALTERNATE_ICONS ? Properties.Resources.style_arrow_start_invert_small : Properties.Resources.style_arrow_start_small;
			mToolStripDropDownButtons[ToolbarButtonEnu.LineEnd].Image = USE_ALTERNATE_ICONS ? Properties.Resources.style_arrow_end_invert_small : Properties.Resources.style_arrow_end_small;
			mToolStripDropDownButtons[ToolbarButtonEnu.LineStyle].Image = USE_ALTERNATE_ICONS ? Properties.Resources.style_line_style_invert_small : Properties.Resources.style_line_style_small;
			mToolStripDropDownButtons[ToolbarButtonEnu.LineWidth].Image = USE_ALTERNATE_ICONS ? Properties.Resources.style_line_weight_invert_small : Properties.Resources.style_line_weight_small;
			
			#endregion

			#region Appearance

			mToolStripDropDownButtons[ToolbarButtonEnu.TextColor].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_text_color_invert_small : Properties.Resources.before_text_color_small;
			mToolStripButtons[ToolbarButtonEnu.Bold].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_bold_alt_small : Properties.Resources.after_bold_small;
			mToolStripButtons[ToolbarButtonEnu.Italic].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_italic_alt_small : Properties.Resources.after_italic_small;
			mToolStripButtons[ToolbarButtonEnu.Underline].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_underline_alt_small : Properties.Resources.before_underline_small;
			mToolStripButtons[ToolbarButtonEnu.Strikethrough].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_strike_alt_small : Properties.Resources.before_strike_small;
			mToolStripButtons[ToolbarButtonEnu.LeftAlignment].Image = USE_ALTERNATE_ICONS ? Properties.Resources.left_align_alt_small : Properties.Resources.left_align_small;
			mToolStripButtons[ToolbarButtonEnu.CenterAlignment].Image = USE_ALTERNATE_ICONS ? Properties.Resources.center_align_alt_small : Properties.Resources.center_align_small;
			mToolStripButtons[ToolbarButtonEnu.RightAlignment].Image = USE_ALTERNATE_ICONS ? Properties.Resources.right_align_alt_small : Properties.Resources.right_align_small;
			mToolStripButtons[ToolbarButtonEnu.Superscript].Image = USE_ALTERNATE_ICONS ? Properties.Resources.superscript_alt_small : Properties.Resources.superscript_small;
			mToolStripButtons[ToolbarButtonEnu.Subscript].Image = USE_ALTERNATE_ICONS ? Properties.Resources.subscript_alt_small : Properties.Resources.subscript_small;

			#endregion

			#region Alignment

			mToolStripButtons[ToolbarButtonEnu.AlignLeft].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_align_left_alt_small : Properties.Resources.after_align_left_small;
			mToolStripButtons[ToolbarButtonEnu.AlignTop].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_align_right_alt_small : Properties.Resources.after_align_right_small;
			mToolStripButtons[ToolbarButtonEnu.AlignRight].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_align_center2_alt_small : Properties.Resources.after_align_center2_small;
			mToolStripButtons[ToolbarButtonEnu.AlignBottom].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_align_center1_alt_small : Properties.Resources.after_align_center1_small;
			mToolStripButtons[ToolbarButtonEnu.MirrorHorizontal].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_flip_horizontal_alt_small : Properties.Resources.after_flip_horizontal_small;
			mToolStripButtons[ToolbarButtonEnu.MirrorVertical].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_flip_vertical_alt_small : Properties.Resources.after_flip_vertical_small;
			
			#endregion

			#region Document

			mToolStripButtons[ToolbarButtonEnu.CropPages].Image = USE_ALTERNATE_ICONS ? Properties.Resources.crop_page_invert_small : Properties.Resources.crop_page_small;
			mToolStripButtons[ToolbarButtonEnu.FlattenMarkups].Image = USE_ALTERNATE_ICONS ? Properties.Resources.before_object_flatten_alt_small : Properties.Resources.before_object_flatten_small;
			
			#endregion

			#region ControlPoint

			mToolStripButtons[ToolbarButtonEnu.ControlPointAdd].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_control_point_plus_invert_small : Properties.Resources.after_control_point_plus_small;
			mToolStripButtons[ToolbarButtonEnu.ControlPointSubtract].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_control_point_minus_invert_small : Properties.Resources.before_control_point_minus_small;
			mToolStripButtons[ToolbarButtonEnu.ControlPointConvert].Image = USE_ALTERNATE_ICONS ? Properties.Resources.after_control_point_convert_invert_small : Properties.Resources.after_control_point_convert_small;

			#endregion
		}

		/// <summary>
		/// Shows or hides one strip and then asks Redline to resize. Showing a strip that has no
		/// parent panel relies on the Tag set during loading: "New" means the strip has never been
		/// placed, and a panel name means the strip was hidden at a remembered point on that panel.
		/// </summary>
		public void SetToolStripVisible(ToolStrip pToolStrip, bool pVisible)
		{
			if (pVisible)
			{
				// Returns early when the strip is already visible, so no Join runs and OnResize is
				// not called.
				if (pToolStrip.Visible)
				{
					return;
				}

				// If the Tag is null or holds any other value, no case matches, and the strip only
				// has Visible set to true.
				string panelName = pToolStrip.Tag as string;
				switch (panelName)
				{
					case "New":
						{
							// Rows.Length is one past the last row index, so a never-placed strip
							// is joined as a new row under the existing top rows. With three rows
							// the index is 3.
							int index = mRedline.MainFormStrip.TopToolStripPanel.Rows.Length;
							mRedline.MainFormStrip.TopToolStripPanel.Join(pToolStrip, index);
						}
						break;

					case "Top":
						// Top, Bottom, Left and Right rejoin the strip at the Location that
						// ToolStripPanelWrapper.Join stored while the strip was hidden.
						mRedline.MainFormStrip.TopToolStripPanel.Join(pToolStrip, pToolStrip.Location.X, pToolStrip.Location.Y);
						break;

					case "Bottom":
						mRedline.MainFormStrip.BottomToolStripPanel.Join(pToolStrip, pToolStrip.Location.X, pToolStrip.Location.Y);
						break;

					case "Left":
						mRedline.MainFormStrip.LeftToolStripPanel.Join(pToolStrip, pToolStrip.Location.X, pToolStrip.Location.Y);
						break;

					case "Right":
						mRedline.MainFormStrip.RightToolStripPanel.Join(pToolStrip, pToolStrip.Location.X, pToolStrip.Location.Y);
						break;
				}

				// Clearing the Tag stops WriteToolStrip from saving the strip as New, and stops a
				// later show from joining the strip again.
				pToolStrip.Tag = null;
				pToolStrip.Visible = true;
			}
			else
			{
				// Hiding leaves the strip on its panel and leaves its Tag as it is.
				pToolStrip.Visible = false;
			}

			mRedline.OnResize();
		}

		/// <summary>
		/// These properties hand out the live dictionaries and strips themselves, so outside
		/// changes affect what this class saves and recolours.
		/// </summary>
		internal Dictionary<ToolbarButtonEnu, ToolStripButton> ToolStripButtons { get { return mToolStripButtons; } }
		internal Dictionary<ToolbarButtonEnu, ToolStripDropDownButton> ToolStripDropDownButtons { get { return mToolStripDropDownButtons; } }
		internal Dictionary<ToolbarButtonEnu, ToolStripSplitButton> ToolStripSplitButtons { get { return mToolStripSplitButtons; } }
		internal Dictionary<ToolbarButtonEnu, ToolStripComboBox> ToolStripComboBoxes { get { return mToolStripComboBoxes; } }
		internal ToolStrip ToolbarFile { get { return mSFile; } }
		internal ToolStrip ToolbarEdit { get { return mSEdit; } }
		internal ToolStrip ToolbarRotate { get { return mSRotate; } }
		internal ToolStrip ToolbarPanZoom { get { return mSPanZoom; } }
		internal ToolStrip ToolbarShapes { get { return mSShapes; } }
		internal ToolStrip ToolbarText { get { return mSText; } }
		internal ToolStrip ToolbarAnnotation { get { return mSAnnotation; } }
		internal ToolStrip ToolbarStyles { get { return mSStyles; } }
		internal ToolStrip ToolbarAppearance { get { return mSAppearance; } }
		internal ToolStrip ToolbarFont { get { return mSFont; } }
		internal ToolStrip ToolbarAlignment { get { return mSAlignment; } }
		internal ToolStrip ToolbarRedaction { get { return mSRedaction; } }
		internal ToolStrip ToolbarDocument { get { return mSDocument; } }
		internal ToolStrip ToolbarAdvancedText { get { return mSAdvancedText; } }
		internal ToolStrip ToolbarDigitalSignature { get { return mSDigitalSignature; } }
		internal ToolStrip ToolbarControlPoint { get { return mSControlPoint; } }
		internal ToolStripLabel LaSwatch { get { return mLaSwatch; } }
		internal ToolStripSeparator SeToolBoxSeparator { get { return mSeToolboxSeparator; } }

		/// <summary>
		/// Writes one ToolStrip element per strip in top-to-bottom, left-to-right order of
		/// Location, followed by a Version element. The caller owns the writer and any enclosing
		/// element.
		/// </summary>
		internal void SaveToolbars(XmlTextWriter pWriter)
		{
			List<ToolStrip> toolstrips = new List<ToolStrip>();
			toolstrips.Add(mSFile);
			toolstrips.Add(mSEdit);
			toolstrips.Add(mSRotate);
			toolstrips.Add(mSPanZoom);
			toolstrips.Add(mSText);
			toolstrips.Add(mSShapes);
			toolstrips.Add(mSAnnotation);
			toolstrips.Add(mSStyles);
			toolstrips.Add(mSFont);
			toolstrips.Add(mSAppearance);
			toolstrips.Add(mSAlignment);
			toolstrips.Add(mSRedaction);
			toolstrips.Add(mSDocument);
			toolstrips.Add(mSAdvancedText);
			toolstrips.Add(mSDigitalSignature);
			toolstrips.Add(mSControlPoint);

			// ToolStripComparer orders strips by Y and then X. Locations are compared without
			// regard to panel, so strips on different panels can be interleaved in the output.
			toolstrips.Sort(new ToolStripComparer());

			foreach (ToolStrip t in toolstrips)
			{
				WriteToolStrip(pWriter, t.Name, t);
			}

			// The version is formatted with PDFUtil.NFI, which LoadToolbars also uses to parse it,
			// so the text reads back the same whatever the current culture.
			pWriter.WriteElementString("Version", ToolbarVersion.ToString(PDFUtil.NFI));
		}

		/// <summary>
		/// Writes Name, X, Y, Visible, an optional New and Location for one strip. X, Y and Visible
		/// use their default ToString forms, which LoadToolStrip parses with int.Parse and
		/// bool.Parse.
		/// </summary>
		private void WriteToolStrip(XmlTextWriter pWriter, string pName, ToolStrip pToolStrip)
		{
			pWriter.WriteStartElement("ToolStrip");
			pWriter.WriteElementString("Name", pName);
			pWriter.WriteElementString("X", pToolStrip.Location.X.ToString());
			pWriter.WriteElementString("Y", pToolStrip.Location.Y.ToString());
			pWriter.WriteElementString("Visible", (pToolStrip.Visible).ToString());

			// New is written only while the Tag is still "New", meaning the strip was never shown
			// after a load. LoadToolStrip will then keep it unplaced.
			string panel = pToolStrip.Tag as string;
			if (panel == "New")
			{
				pWriter.WriteElementString("New", (true).ToString());
			}

			// Location is found by comparing the parent with each of the four panels. A strip with
			// no parent, or with another parent, is saved as Top.
			string location = "Top";
			if (pToolStrip.Parent == mRedline.MainFormStrip.TopToolStripPanel)
			{
				location = "Top";
			}
			else if (pToolStrip.Parent == mRedline.MainFormStrip.LeftToolStripPanel)
			{
				location = "Left";
			}
			else if (pToolStrip.Parent == mRedline.MainFormStrip.RightToolStripPanel)
			{
				location = "Right";
			}
			else if (pToolStrip.Parent == mRedline.MainFormStrip.BottomToolStripPanel)
			{
				location = "Bottom";
			}
			pWriter.WriteElementString("Location", location);

			pWriter.WriteEndElement();
		}

		/// <summary>
		/// Rebuilds the saved layout from the ToolStrip elements under pToolbars. It removes every
		/// strip from its panel, sorts each strip into a row on its saved panel, and then joins the
		/// rows. Panel initialization and layout are held off while this happens.
		/// </summary>
		internal void LoadToolbars(XmlNode pToolbars)
		{
			XmlNode versionNode = pToolbars.SelectSingleNode("Version");
			// A missing Version element is treated as 1.0. The parse uses PDFUtil.NFI so the value
			// matches what SaveToolbars wrote.
			double version = (versionNode != null) ? double.Parse(versionNode.FirstChild.Value, PDFUtil.NFI) : 1.0;
			// For example, a saved version of 1.0 is below 1.2, so the flag is true. Join acts on
			// it only for the top panel, where it moves the smallest saved row offset to the top.
			bool isOlderVersion1_2 = (version < ToolbarVersion);

			try
			{
				// The container is undocked and given a fixed size while strips are joined. The
				// finally block docks it back to Fill whether or not loading succeeds.
				mRedline.MainFormStrip.Dock = DockStyle.None;
				mRedline.MainFormStrip.Width = 3000;
				mRedline.MainFormStrip.Height = 2000;

				// Layout is suspended and each panel is put in BeginInit before any strip is
				// joined. EndInit and ResumeLayout follow in the same order after all four panels
				// have been joined.
				mRedline.MainFormStrip.SuspendLayout();
				mRedline.MainFormStrip.TopToolStripPanel.BeginInit();
				mRedline.MainFormStrip.LeftToolStripPanel.BeginInit();
				mRedline.MainFormStrip.RightToolStripPanel.BeginInit();
				mRedline.MainFormStrip.BottomToolStripPanel.BeginInit();

				XmlNodeList toolstrips = pToolbars.SelectNodes("ToolStrip");

				// Each wrapper collects rows for one panel. Nothing is joined until its Join is
				// called below.
				ToolStripPanelWrapper pTop = new ToolStripPanelWrapper(mRedline.MainFormStrip.TopToolStripPanel);
				ToolStripPanelWrapper pBottom = new ToolStripPanelWrapper(mRedline.MainFormStrip.BottomToolStripPanel);
				ToolStripPanelWrapper pLeft = new ToolStripPanelWrapper(mRedline.MainFormStrip.LeftToolStripPanel);
				ToolStripPanelWrapper pRight = new ToolStripPanelWrapper(mRedline.MainFormStrip.RightToolStripPanel);
        
                // Removing every strip first means each panel starts empty. A strip that loading
                // marks as New stays without a parent until SetToolStripVisible joins it.
                ResetToolbarsLocation();

				// The second name is also accepted when a saved Name equals it instead of the
				// strip's Name. An example is "Edit" in place of "toolStripEdit".
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSFile, "File");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSEdit, "Edit");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSRotate, "Rotation");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSPanZoom, "Zoom");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSText, "Text");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSShapes, "Shapes");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSAnnotation, "Annotation");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSStyles, "Styles");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSFont, "Font");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSAppearance, "Appearance");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSAlignment, "Alignment");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSRedaction, "Redaction");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSDocument, "Document");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSAdvancedText, "AdvancedText");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSDigitalSignature, "DigitalSignature");
				LoadToolStrip(pTop, pLeft, pRight, pBottom, toolstrips, mSControlPoint, "ControlPoint");

				// Join receives false for pAllowYOffsetUpdating, so each row keeps its saved
				// offset plus its row index instead of being restacked by strip height.
				pTop.Join(false, isOlderVersion1_2);
				pBottom.Join(false, isOlderVersion1_2);
				pLeft.Join(false, isOlderVersion1_2);
				pRight.Join(false, isOlderVersion1_2);

				mRedline.MainFormStrip.TopToolStripPanel.EndInit();
				mRedline.MainFormStrip.LeftToolStripPanel.EndInit();
				mRedline.MainFormStrip.RightToolStripPanel.EndInit();
				mRedline.MainFormStrip.BottomToolStripPanel.EndInit();

				mRedline.MainFormStrip.ResumeLayout(true);
			}
			finally
			{
				// Docking is restored even if parsing throws. The panel init and layout calls in
				// the try block are not repeated here.
				mRedline.MainFormStrip.Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// Finds the saved element for one strip and adds the strip to the row wrapper of its saved
		/// panel. A strip that has no element, or whose element says New, is left hidden with Tag
		/// "New".
		/// </summary>
		private void LoadToolStrip(ToolStripPanelWrapper pTop, ToolStripPanelWrapper pLeft, ToolStripPanelWrapper pRight, 
			ToolStripPanelWrapper pBottom, XmlNodeList pToolStrips, ToolStrip pTarget, string pName)
		{
			XmlNode tarNode = null;


			// The first ToolStrip element whose Name text equals either the strip's Name or pName
			// wins; later duplicates are ignored.
			foreach (XmlNode tsNode in pToolStrips)
			{
				XmlNode n = tsNode.SelectSingleNode("Name");
				string n2 = (n != null) ? n.FirstChild.Value : null;

				if (n2 == pTarget.Name || n2 == pName)
				{
					tarNode = tsNode;
					break;
				}
			}

			// These defaults apply only when no element matched, and in that case isNew stays
			// true, so the strip is never added to a panel.
			int x = 0;
			int y = 0;
			bool visible = false;
			string panel = "Top";
			bool isNew = true;

			// When the element is found, each missing child falls back on its own: X and Y become
			// 0, Visible becomes true, Location becomes Top, and New becomes false.
			if (tarNode != null)
			{
				XmlNode n = tarNode.SelectSingleNode("X");
				x = (n != null) ? int.Parse(n.FirstChild.Value) : 0;

				n = tarNode.SelectSingleNode("Y");
				y = (n != null) ? int.Parse(n.FirstChild.Value) : 0;

				n = tarNode.SelectSingleNode("Visible");
				visible = (n != null) ? bool.Parse(n.FirstChild.Value) : true;

				n = tarNode.SelectSingleNode("Location");
				panel = (n != null) ? n.FirstChild.Value : "Top";

				n = tarNode.SelectSingleNode("New");
				// Only an explicit New element can keep a strip that has saved data unplaced.
				isNew = (n != null) ? bool.Parse(n.FirstChild.Value) : false;
			}

			// A New strip is hidden and tagged, so SetToolStripVisible can later add it as a fresh
			// top row.
			if (isNew)
			{
				pTarget.Tag = "New";
				pTarget.Visible = false;
				return;
			}

			// The Tag is cleared so a stale "New" or panel name from an earlier load does not
			// remain. ToolStripPanelWrapper.Join sets it again if the strip stays hidden.
			pTarget.Tag = null;

			ToolStripPanelWrapper pnl = null;
			switch (panel)
			{
				case "Top":
					pnl = pTop;
					break;

				case "Left":
					pnl = pLeft;
					break;

				case "Right":
					pnl = pRight;
					break;

				case "Bottom":
					pnl = pBottom;
					break;
			}

			// For example, saved X 200, Y 25, Location Top and Visible True put the strip into the
			// pTop row keyed 25, with (200, 25) kept for sorting within that row.
			pnl.Add(pTarget, new Point(x, y), visible);
		}

        
        /// <summary>
        /// Detaches all sixteen strips from whatever control holds them, so the later joins do not
        /// mix with the positions they had before.
        /// </summary>
        private void ResetToolbarsLocation()
        {
            ReParentToolStrip(mSFile);
            ReParentToolStrip(mSEdit);
            ReParentToolStrip(mSRotate);
            ReParentToolStrip(mSPanZoom);
            ReParentToolStrip(mSText);
            ReParentToolStrip(mSShapes);
            ReParentToolStrip(mSAnnotation);
            ReParentToolStrip(mSStyles);
            ReParentToolStrip(mSFont);
            ReParentToolStrip(mSAlignment);
            ReParentToolStrip(mSAppearance);
            ReParentToolStrip(mSRedaction);
            ReParentToolStrip(mSDocument);
            ReParentToolStrip(mSAdvancedText);
            ReParentToolStrip(mSDigitalSignature);
            ReParentToolStrip(mSControlPoint);
        }

        /// <summary>
        /// A strip with no parent is left as it is, so calling this more than once is harmless.
        /// </summary>
        private void ReParentToolStrip(ToolStrip pTarget)
        {
            if (pTarget.Parent != null)
            {
                pTarget.Parent.Controls.Remove(pTarget);
            }
        }

		/// <summary>
		/// Orders strips top to bottom, then left to right, by their current Location. Equal points
		/// compare as 0.
		/// </summary>
		class ToolStripComparer : IComparer<ToolStrip>
		{
			public int Compare(ToolStrip x, ToolStrip y)
			{
				if (x.Location.Y < y.Location.Y)
					return -1;

				if (x.Location.Y > y.Location.Y)
					return 1;


				if (x.Location.X < y.Location.X)
					return -1;

				if (x.Location.X > y.Location.X)
					return 1;

				return 0;
			}
		}

		/// <summary>
		/// Groups strips bound for one ToolStripPanel into rows keyed by their position across the
		/// panel, then joins them in row order. For the Top and Bottom panels the key is Y; for
		/// Left and Right it is X.
		/// </summary>
		class ToolStripPanelWrapper
		{
			private ToolStripPanel mPanel;
			/// <summary>
			/// Strips whose saved coordinate matches exactly share a key and are placed in the same
			/// row. Offsets that differ by even one pixel make separate rows.
			/// </summary>
			private Dictionary<int, ToolStripRowWrapper> mRows;

			public ToolStripPanelWrapper(ToolStripPanel pPanel)
			{
				mPanel = pPanel;
				mRows = new Dictionary<int, ToolStripRowWrapper>();
			}

			/// <summary>
			/// Adds the strips already on the panel at their current location and visibility.
			/// MenuStrip and StatusStrip controls are skipped.
			/// </summary>
			public void LoadFromSelf()
			{
				foreach (Control c in mPanel.Controls)
				{
					if (c is ToolStrip && !(c is MenuStrip) && !(c is StatusStrip))
					{
						ToolStrip ts = c as ToolStrip;
						Add(ts, ts.Location, ts.Visible);
					}
				}
			}

			/// <summary>
			/// Finds or creates the row for this strip's offset and records the strip with the
			/// point and visibility it should be given.
			/// </summary>
			public void Add(ToolStrip pToolStrip, Point pLocation, bool pVisible)
			{
				int offset = 0;
				// Panels docked in any other way use offset 0, so all their strips share one row.
				switch (mPanel.Dock)
				{
					case DockStyle.Bottom:
					case DockStyle.Top:
						offset = pLocation.Y;
						break;

					case DockStyle.Left:
					case DockStyle.Right:
						offset = pLocation.X;
						break;
				}

				ToolStripRowWrapper row = null;
				if (!mRows.TryGetValue(offset, out row))
				{
					row = new ToolStripRowWrapper(offset);
					mRows.Add(offset, row);
				}

				row.Add(new ToolStripWrapper(pToolStrip, pLocation, pVisible));
			}

			/// <summary>
			/// Sorts rows by offset and places each row's strips in X or Y order. Each row is moved
			/// down one pixel plus its row index from its saved offset. For example, rows at 0 and
			/// 25 are placed at 1 and 27. Visible strips are joined to the panel; hidden ones keep
			/// a location and a panel Tag for SetToolStripVisible.
			/// </summary>
			public void Join(bool pAllowYOffsetUpdating, bool pMigrateFromMenuBar)
			{
				List<ToolStripRowWrapper> toolStripRows = new List<ToolStripRowWrapper>(mRows.Values);
				toolStripRows.Sort(new ToolStripRowWrapperComparer());

				int yLocAdj = 0;
				int yLoc = -1;
				int yAdj = 0;

				// When this runs for the top panel, every row is shifted up by the smallest saved
				// offset. For example, rows saved at 24 and 49 become 24+0+1−24 = 1 and 49+1+1−24
				// = 27.
				if (pMigrateFromMenuBar && mPanel.Dock == DockStyle.Top)
				{
					// int.MaxValue is the starting minimum. With no rows the loop below does
					// nothing, so the value is never used.
					int mnuH = int.MaxValue;
					foreach (ToolStripRowWrapper r in toolStripRows)
					{
						if (r.Offset < mnuH)
							mnuH = r.Offset;
					}
					yAdj = -mnuH;
				}

				foreach (ToolStripRowWrapper r in toolStripRows)
				{
					r.Sort();

					List<ToolStripWrapper> toolStrips = r.ToolStrips;

					// For a dock style not listed in the switch, 3 is the starting position along
					// the row. The listed styles start from the panel's RowMargin instead.
					int xLoc = 3;
					// yLocAdj equals the row's index in sorted order, so each later row is pushed
					// one more pixel past its saved offset.
					int offset = r.Offset + yLocAdj + 1;

					switch (mPanel.Dock)
					{
						case DockStyle.Left:
						case DockStyle.Right:
							{
								xLoc = mPanel.RowMargin.Top;
							}
							break;

						case DockStyle.Top:
							{
								xLoc = mPanel.RowMargin.Left;
								offset += yAdj;
							}
							break;

						case DockStyle.Bottom:
							{
								xLoc = mPanel.RowMargin.Left;
							}
							break;
					}

					// yLoc records the first row's adjusted offset. It is used only when rows are
					// restacked.
					if (yLoc == -1)
					{
						yLoc = offset;
					}

					// When restacking is allowed, every row uses the running yLoc instead of its
					// own offset. yLoc then grows by the size of the row's first strip.
					if (pAllowYOffsetUpdating)
					{
						offset = yLoc;
					}

					for (int i = 0; i < toolStrips.Count; i++)
					{
						ToolStripWrapper ts = toolStrips[i];
						ToolStrip t = ts.ToolStrip;

						// The strip's visibility is set to the loaded value before the branch
						// below reads t.Visible.
						if (t.Visible != ts.Visible)
						{
							t.Visible = ts.Visible;
						}

						switch (mPanel.Dock)
						{
							case DockStyle.Left:
							case DockStyle.Right:
								{
									if (t.Visible)
									{
										// On vertical panels the coordinates are swapped: the row
										// offset is X, and each strip moves down by the height of
										// the strip before it.
										mPanel.Join(t, offset, xLoc);
										xLoc += t.Height;
									}
									else
									{
										// A hidden strip is not joined. Its location and panel
										// name are kept so that SetToolStripVisible can later join
										// it on this panel at this point.
										t.Location = new Point(offset, xLoc);
										t.Tag = ((mPanel.Dock == DockStyle.Left) ? "Left" : "Right");
									}
								}
								break;

							case DockStyle.Top:
							case DockStyle.Bottom:
								{
									if (t.Visible)
									{
										mPanel.Join(t, xLoc, offset);
										// Strips in a horizontal row are placed end to end. The
										// next strip starts where this one's width ends, not at
										// its saved X.
										xLoc += t.Width;
									}
									else
									{
										// A hidden strip does not advance xLoc, so a visible strip
										// after it takes its place along the row.
										t.Location = new Point(xLoc, offset);
										t.Tag = ((mPanel.Dock == DockStyle.Top) ? "Top" : "Bottom");
									}
								}
								break;
						}
					}

					// Only the first strip's size moves the running offset. With a first strip of
					// height 25 in a top row, the next row starts 25 pixels lower.
					if (pAllowYOffsetUpdating && toolStrips.Count > 0)
					{
						switch (mPanel.Dock)
						{
							case DockStyle.Left:
							case DockStyle.Right:
								{
									yLoc += toolStrips[0].ToolStrip.Width;
								}
								break;

							case DockStyle.Top:
							case DockStyle.Bottom:
								{
									yLoc += toolStrips[0].ToolStrip.Height;
								}
								break;
						}
					}

					// The row index grows even for a row that ends up with no visible strips, so
					// the rows after it still get the extra pixel.
					yLocAdj++;
				}
			}
		}

		/// <summary>
		/// One row of strips that share the same offset on a panel. The strips are held in the
		/// order they were added until Sort is called.
		/// </summary>
		class ToolStripRowWrapper
		{
			private int mOffset;
			private List<ToolStripWrapper> mToolStrips;

			public ToolStripRowWrapper(int pOffset)
			{
				mOffset = pOffset;
				mToolStrips = new List<ToolStripWrapper>();
			}

			public void Add(ToolStripWrapper pToolStrip)
			{
				mToolStrips.Add(pToolStrip);
			}

			public List<ToolStripWrapper> ToolStrips { get { return mToolStrips; } }
			public int Offset { get { return mOffset; } }
			public void Sort() { mToolStrips.Sort(new ToolStripWrapperComparer()); }
		}

		/// <summary>
		/// Orders rows by ascending offset, so the rows nearest the panel's edge are joined first.
		/// </summary>
		class ToolStripRowWrapperComparer : IComparer<ToolStripRowWrapper>
		{
			public int Compare(ToolStripRowWrapper x, ToolStripRowWrapper y)
			{
				if (x.Offset < y.Offset)
					return -1;

				if (x.Offset > y.Offset)
					return 1;

				return 0;
			}
		}

		/// <summary>
		/// Holds the point and visibility that a strip should get, read from saved data, separately
		/// from the strip's own current values. Sorting and Join use these stored values.
		/// </summary>
		class ToolStripWrapper
		{
			private ToolStrip mToolStrip;
			private Point mLocation;
			private bool mVisible;

			public ToolStripWrapper(ToolStrip pToolStrip, Point pLocation, bool pVisible)
			{
				mToolStrip = pToolStrip;
				mLocation = pLocation;
				mVisible = pVisible;
			}

			public ToolStrip ToolStrip { get { return mToolStrip; } }
			public Point Location { get { return mLocation; } }
			public bool Visible { get { return mVisible; } }
		}

		/// <summary>
		/// Orders strips within a row by saved Y and then saved X. In a horizontal row all strips
		/// share Y, so X decides; in a vertical row the reverse holds.
		/// </summary>
		class ToolStripWrapperComparer : IComparer<ToolStripWrapper>
		{
			public int Compare(ToolStripWrapper x, ToolStripWrapper y)
			{
				if (x.Location.Y < y.Location.Y)
					return -1;

				if (x.Location.Y > y.Location.Y)
					return 1;


				if (x.Location.X < y.Location.X)
					return -1;

				if (x.Location.X > y.Location.X)
					return 1;

				return 0;
			}
		}

	}
}
