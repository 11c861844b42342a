/*
 * Drives a dialog that flattens PDF markups into page content, or reverses that, across one or
 * more documents and page ranges. Init loads saved options from PreferenceKeg into the checkboxes
 * and radio buttons and fills the layer list from the document's optional-content order tree.
 * Pressing OK or Unflatten runs FlattenCompiled, which checks the page count, saves the UI choices
 * back to preferences and opens a modal progress dialog. That dialog's process callback calls the
 * static ApplyFlattenMarkups once per document item, and a static abort flag shared by the cancel
 * handler and that method stops the page loop and rolls back the document's transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annots;
using DradeZa.OptionalContent;
using DradeZa.Util;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Utilities.GUI.Support;

using FormsUtil = Mirilix.Utilities.GUI.Support.FormsUtil;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
	/// <summary>
	/// Builds on DialogPageManBase, which supplies the document item list, the page-range controls
	/// and the OK and Cancel buttons used here.
	/// </summary>
	public class DialogFlattenMarkups : DialogPageManBase
	{
		private delegate void AbortTransEvent(bool pUndoEdit);
		private delegate string LayerNameHandler();

		/// <summary>
		/// Tags this dialog's page operations so Documents_OnProgressLoad ignores progress events
		/// raised by any other work.
		/// </summary>
		private static readonly int progID = UniqueID.Get();

		private IContainer components;

		private GroupBox groupBoxPageRange;
		private GroupBox groupBoxCleanseOptions;
		private CheckBox checkBoxAnnotsCircle;
		private CheckBox checkBoxAnnotsFile;
		private CheckBox checkBoxFlattenFlag;
		private CheckBox checkBoxAnnotsFreeText;
		private CheckBox checkBox_AnnotsImage;
		private CheckBox checkBoxAnnotsInk;
		private CheckBox checkBoxAnnotsLine;
		private CheckBox checkBoxAnnotsMeasureArea;
		private CheckBox checkBoxAnnotsPolygon;
		private CheckBox checkBoxAnnotsPolyLine;
		private CheckBox checkBoxAnnotsSquare;
		private CheckBox checkBoxAnnotsTextNote;
		private CheckBox checkBoxFlattenRecoverable;
		private GroupBox groupBoxFlattenFilter;
		private Button buttonUnflatten;
		private CheckBox checkBoxFlattenGroups;
		private CheckBox checkBoxFlattenTextStamp;
		private CheckBox checkBoxFlattenTextMarkup;
		private Button buttonBatch;
		private Label labelPreviewFileName;
		private Panel panelNavigation;
		private ToolStrip toolStripNavigation;
		private ToolStripButton toolStripButtonFirst;
		private ToolStripButton toolStripButtonLast;
		private ToolTip toolTip;
		private LinkLabel linkLabelPreviewPageRange;
		private CheckBox checkBoxCreateLayer;
		private CheckBox checkBoxFlattenSnapshot;
		private ComboBox comboBoxLayerName;
		private RadioButton radioButtonSelectedMarkups;

		private RadioButton radioButtonExcludeFilteredMarkups;
		private RadioButton radioButtonAllMarkups;

		/// <summary>
		/// Created in Init and disposed in CleanUp, so it is used for a single run and discarded
		/// after that run's progress dialog closes.
		/// </summary>
		private DialogProgress m_oProgressDialog;
		private bool m_bProgressSuccess;
		/// <summary>
		/// Each page's share of the whole progress bar, set to 1 divided by the total page count; 4
		/// pages give 0.25 each.
		/// </summary>
		private float m_nProgressIndividual;
		/// <summary>
		/// Count of pages seen so far in the current run, reset to 0 before each run and raised
		/// once for each new page object.
		/// </summary>
		private int m_oLastPage;
		/// <summary>
		/// Page currently being processed, remembered so Cancel can stop its drawing and so
		/// progress events can tell when a new page starts.
		/// </summary>
		private Page m_oLastDrawingPage;
		/// <summary>
		/// Chooses flattening when true and unflattening when false; the process callback reads it
		/// on the progress run.
		/// </summary>
		private bool m_bFlattening;
		/// <summary>
		/// Holds the user's recoverable choice while Create Layer forces that checkbox off, so it
		/// can be put back later.
		/// </summary>
		private bool _LastMakeRecoverable;
		MeltMarkupOptions m_oMeltMarkupOptions;

		/// <summary>
		/// Static so the static ApplyFlattenMarkups can read it; cleared before each run and set by
		/// the cancel handler.
		/// </summary>
		private static bool m_oAborted;


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout code; it also applies resources to the page-range controls inherited
		/// from the base class and wires OK to Apply_OnClick.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogFlattenMarkups));
            this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
            this.labelPreviewFileName = new System.Windows.Forms.Label();
            this.linkLabelPreviewPageRange = new System.Windows.Forms.LinkLabel();
            this.panelNavigation = new System.Windows.Forms.Panel();
            this.toolStripNavigation = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLast = new System.Windows.Forms.ToolStripButton();
            this.groupBoxCleanseOptions = new System.Windows.Forms.GroupBox();
            this.radioButtonSelectedMarkups = new System.Windows.Forms.RadioButton();
            this.radioButtonExcludeFilteredMarkups = new System.Windows.Forms.RadioButton();
            this.radioButtonAllMarkups = new System.Windows.Forms.RadioButton();
            this.comboBoxLayerName = new System.Windows.Forms.ComboBox();
            this.checkBoxCreateLayer = new System.Windows.Forms.CheckBox();
            this.groupBoxFlattenFilter = new System.Windows.Forms.GroupBox();
            this.checkBoxFlattenFlag = new System.Windows.Forms.CheckBox();
            this.checkBoxFlattenTextMarkup = new System.Windows.Forms.CheckBox();
            this.checkBoxFlattenTextStamp = new System.Windows.Forms.CheckBox();
            this.checkBoxFlattenGroups = new System.Windows.Forms.CheckBox();
            this.checkBox_AnnotsImage = new System.Windows.Forms.CheckBox();
            this.checkBoxAnnotsTextNote = new System.Windows.Forms.CheckBox();
            this.checkBoxAnnotsSquare = new System.Windows.Forms.CheckBox();
            this.checkBoxAnnotsPolygon = new System.Windows.Forms.CheckBox();
            this.checkBoxAnnotsCircle = new System.Windows.Forms.CheckBox();
            this.checkBoxAnnotsMeasureArea = new System.Windows.Forms.CheckBox();
            this.checkBoxAnnotsFile = new System.Windows.Forms.CheckBox();
            this.checkBoxAnnotsPolyLine = new System.Windows.Forms.CheckBox();
            this.checkBoxAnnotsInk = new System.Windows.Forms.CheckBox();
            this.checkBoxAnnotsFreeText = new System.Windows.Forms.CheckBox();
            this.checkBoxAnnotsLine = new System.Windows.Forms.CheckBox();
            this.checkBoxFlattenRecoverable = new System.Windows.Forms.CheckBox();
            this.buttonUnflatten = new System.Windows.Forms.Button();
            this.buttonBatch = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.checkBoxFlattenSnapshot = new System.Windows.Forms.CheckBox();
            this.groupBoxPageRange.SuspendLayout();
            this.panelNavigation.SuspendLayout();
            this.toolStripNavigation.SuspendLayout();
            this.groupBoxCleanseOptions.SuspendLayout();
            this.groupBoxFlattenFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            // 
            // textBoxEndPage
            // 
            resources.ApplyResources(this.textBoxEndPage, "textBoxEndPage");
            // 
            // labelPageTo
            // 
            resources.ApplyResources(this.labelPageTo, "labelPageTo");
            // 
            // textBoxStartPage
            // 
            resources.ApplyResources(this.textBoxStartPage, "textBoxStartPage");
            // 
            // radioButtonPages
            // 
            resources.ApplyResources(this.radioButtonPages, "radioButtonPages");
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // radioButtonAllPages2
            // 
            resources.ApplyResources(this.radioButtonAllPages2, "radioButtonAllPages2");
            // 
            // radioButtonCurrentPage
            // 
            resources.ApplyResources(this.radioButtonCurrentPage, "radioButtonCurrentPage");
            // 
            // radioButtonCurrentView
            // 
            resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.Apply_OnClick);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxPageRange
            // 
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            this.groupBoxPageRange.Controls.Add(this.labelPreviewFileName);
            this.groupBoxPageRange.Controls.Add(this.linkLabelPreviewPageRange);
            this.groupBoxPageRange.Controls.Add(this.panelNavigation);
            this.groupBoxPageRange.Name = "groupBoxPageRange";
            this.groupBoxPageRange.TabStop = false;
            // 
            // labelPreviewFileName
            // 
            this.labelPreviewFileName.AutoEllipsis = true;
            resources.ApplyResources(this.labelPreviewFileName, "labelPreviewFileName");
            this.labelPreviewFileName.Name = "labelPreviewFileName";
            // 
            // linkLabelPreviewPageRange
            // 
            resources.ApplyResources(this.linkLabelPreviewPageRange, "linkLabelPreviewPageRange");
            this.linkLabelPreviewPageRange.Name = "linkLabelPreviewPageRange";
            this.linkLabelPreviewPageRange.TabStop = true;
            this.linkLabelPreviewPageRange.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelPreviewPageRange_LinkClicked);
            // 
            // panelNavigation
            // 
            this.panelNavigation.Controls.Add(this.toolStripNavigation);
            resources.ApplyResources(this.panelNavigation, "panelNavigation");
            this.panelNavigation.Name = "panelNavigation";
            // 
            // toolStripNavigation
            // 
            resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
            this.toolStripNavigation.GripMargin = new System.Windows.Forms.Padding(1);
            this.toolStripNavigation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFirst,
            this.toolStripButtonLast});
            this.toolStripNavigation.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripNavigation.Name = "toolStripNavigation";
            this.toolStripNavigation.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonFirst
            // 
            this.toolStripButtonFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFirst.Image = global::Mirilix.Redline.Properties.Resources.PgBack;
            resources.ApplyResources(this.toolStripButtonFirst, "toolStripButtonFirst");
            this.toolStripButtonFirst.Name = "toolStripButtonFirst";
            this.toolStripButtonFirst.Click += new System.EventHandler(this.toolStripBtnPrevious_Click);
            // 
            // toolStripButtonLast
            // 
            this.toolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLast.Image = global::Mirilix.Redline.Properties.Resources.PgFwd;
            resources.ApplyResources(this.toolStripButtonLast, "toolStripButtonLast");
            this.toolStripButtonLast.Name = "toolStripButtonLast";
            this.toolStripButtonLast.Click += new System.EventHandler(this.toolStripBtnNext_Click);
            // 
            // groupBoxCleanseOptions
            // 
            resources.ApplyResources(this.groupBoxCleanseOptions, "groupBoxCleanseOptions");
            this.groupBoxCleanseOptions.Controls.Add(this.radioButtonSelectedMarkups);
            this.groupBoxCleanseOptions.Controls.Add(this.radioButtonExcludeFilteredMarkups);
            this.groupBoxCleanseOptions.Controls.Add(this.radioButtonAllMarkups);
            this.groupBoxCleanseOptions.Controls.Add(this.comboBoxLayerName);
            this.groupBoxCleanseOptions.Controls.Add(this.checkBoxCreateLayer);
            this.groupBoxCleanseOptions.Controls.Add(this.groupBoxFlattenFilter);
            this.groupBoxCleanseOptions.Controls.Add(this.checkBoxFlattenRecoverable);
            this.groupBoxCleanseOptions.Name = "groupBoxCleanseOptions";
            this.groupBoxCleanseOptions.TabStop = false;
            // 
            // radioButtonSelectedMarkups
            // 
            resources.ApplyResources(this.radioButtonSelectedMarkups, "radioButtonSelectedMarkups");
            this.radioButtonSelectedMarkups.Name = "radioButtonSelectedMarkups";
            this.radioButtonSelectedMarkups.TabStop = true;
            this.radioButtonSelectedMarkups.UseVisualStyleBackColor = true;
            // 
            // radioButtonExcludeFilteredMarkups
            // 
            resources.ApplyResources(this.radioButtonExcludeFilteredMarkups, "radioButtonExcludeFilteredMarkups");
            this.radioButtonExcludeFilteredMarkups.Name = "radioButtonExcludeFilteredMarkups";
            this.radioButtonExcludeFilteredMarkups.TabStop = true;
            this.radioButtonExcludeFilteredMarkups.UseVisualStyleBackColor = true;
            // 
            // radioButtonAllMarkups
            // 
            resources.ApplyResources(this.radioButtonAllMarkups, "radioButtonAllMarkups");
            this.radioButtonAllMarkups.Name = "radioButtonAllMarkups";
            this.radioButtonAllMarkups.TabStop = true;
            this.radioButtonAllMarkups.UseVisualStyleBackColor = true;
            // 
            // comboBoxLayerName
            // 
            resources.ApplyResources(this.comboBoxLayerName, "comboBoxLayerName");
            this.comboBoxLayerName.FormattingEnabled = true;
            this.comboBoxLayerName.Name = "comboBoxLayerName";
            // 
            // checkBoxCreateLayer
            // 
            resources.ApplyResources(this.checkBoxCreateLayer, "checkBoxCreateLayer");
            this.checkBoxCreateLayer.Name = "checkBoxCreateLayer";
            this.checkBoxCreateLayer.UseVisualStyleBackColor = true;
            this.checkBoxCreateLayer.CheckedChanged += new System.EventHandler(this.checkBoxCreateLayer_CheckedChanged);
            // 
            // groupBoxFlattenFilter
            // 
            resources.ApplyResources(this.groupBoxFlattenFilter, "groupBoxFlattenFilter");
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxFlattenSnapshot);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxFlattenFlag);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxFlattenTextMarkup);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxFlattenTextStamp);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxFlattenGroups);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBox_AnnotsImage);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxAnnotsTextNote);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxAnnotsSquare);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxAnnotsPolygon);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxAnnotsCircle);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxAnnotsMeasureArea);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxAnnotsFile);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxAnnotsPolyLine);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxAnnotsInk);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxAnnotsFreeText);
            this.groupBoxFlattenFilter.Controls.Add(this.checkBoxAnnotsLine);
            this.groupBoxFlattenFilter.Name = "groupBoxFlattenFilter";
            this.groupBoxFlattenFilter.TabStop = false;
            // 
            // checkBoxFlattenFlag
            // 
            resources.ApplyResources(this.checkBoxFlattenFlag, "checkBoxFlattenFlag");
            this.checkBoxFlattenFlag.Name = "checkBoxFlattenFlag";
            this.checkBoxFlattenFlag.UseVisualStyleBackColor = true;
            // 
            // checkBoxFlattenTextMarkup
            // 
            resources.ApplyResources(this.checkBoxFlattenTextMarkup, "checkBoxFlattenTextMarkup");
            this.checkBoxFlattenTextMarkup.Name = "checkBoxFlattenTextMarkup";
            this.checkBoxFlattenTextMarkup.UseVisualStyleBackColor = true;
            // 
            // checkBoxFlattenTextStamp
            // 
            resources.ApplyResources(this.checkBoxFlattenTextStamp, "checkBoxFlattenTextStamps");
            this.checkBoxFlattenTextStamp.Name = "checkBoxFlattenTextStamps";
            this.checkBoxFlattenTextStamp.UseVisualStyleBackColor = true;
            // 
            // checkBoxFlattenGroups
            // 
            resources.ApplyResources(this.checkBoxFlattenGroups, "checkBoxFlattenGroups");
            this.checkBoxFlattenGroups.Name = "checkBoxFlattenGroups";
            this.checkBoxFlattenGroups.UseVisualStyleBackColor = true;
            // 
            // checkBox_AnnotsImage
            // 
            resources.ApplyResources(this.checkBox_AnnotsImage, "checkBoxFlattenImage");
            this.checkBox_AnnotsImage.Name = "checkBoxFlattenImage";
            this.checkBox_AnnotsImage.UseVisualStyleBackColor = true;
            // 
            // checkBoxAnnotsTextNote
            // 
            resources.ApplyResources(this.checkBoxAnnotsTextNote, "checkBoxFlattenTextNote");
            this.checkBoxAnnotsTextNote.Name = "checkBoxFlattenTextNote";
            this.checkBoxAnnotsTextNote.UseVisualStyleBackColor = true;
            // 
            // checkBoxAnnotsSquare
            // 
            resources.ApplyResources(this.checkBoxAnnotsSquare, "checkBoxFlattenSquare");
            this.checkBoxAnnotsSquare.Name = "checkBoxFlattenSquare";
            this.checkBoxAnnotsSquare.UseVisualStyleBackColor = true;
            // 
            // checkBoxAnnotsPolygon
            // 
            resources.ApplyResources(this.checkBoxAnnotsPolygon, "checkBoxFlattenPolygon");
            this.checkBoxAnnotsPolygon.Name = "checkBoxFlattenPolygon";
            this.checkBoxAnnotsPolygon.UseVisualStyleBackColor = true;
            // 
            // checkBoxAnnotsCircle
            // 
            resources.ApplyResources(this.checkBoxAnnotsCircle, "checkBoxFlattenCircle");
            this.checkBoxAnnotsCircle.Name = "checkBoxFlattenCircle";
            this.checkBoxAnnotsCircle.UseVisualStyleBackColor = true;
            // 
            // checkBoxAnnotsMeasureArea
            // 
            resources.ApplyResources(this.checkBoxAnnotsMeasureArea, "checkBoxFlattenMeasureArea");
            this.checkBoxAnnotsMeasureArea.Name = "checkBoxFlattenMeasureArea";
            this.checkBoxAnnotsMeasureArea.UseVisualStyleBackColor = true;
            // 
            // checkBoxAnnotsFile
            // 
            resources.ApplyResources(this.checkBoxAnnotsFile, "checkBoxFlattenFileAttachment");
            this.checkBoxAnnotsFile.Name = "checkBoxFlattenFileAttachment";
            this.checkBoxAnnotsFile.UseVisualStyleBackColor = true;
            // 
            // checkBoxAnnotsPolyLine
            // 
            resources.ApplyResources(this.checkBoxAnnotsPolyLine, "checkBoxFlattenPolyLine");
            this.checkBoxAnnotsPolyLine.Name = "checkBoxFlattenPolyLine";
            this.checkBoxAnnotsPolyLine.UseVisualStyleBackColor = true;
            // 
            // checkBoxAnnotsInk
            // 
            resources.ApplyResources(this.checkBoxAnnotsInk, "checkBoxFlattenInk");
            this.checkBoxAnnotsInk.Name = "checkBoxFlattenInk";
            this.checkBoxAnnotsInk.UseVisualStyleBackColor = true;
            // 
            // checkBoxAnnotsFreeText
            // 
            resources.ApplyResources(this.checkBoxAnnotsFreeText, "checkBoxFlattenFreeText");
            this.checkBoxAnnotsFreeText.Name = "checkBoxFlattenFreeText";
            this.checkBoxAnnotsFreeText.UseVisualStyleBackColor = true;
            // 
            // checkBoxAnnotsLine
            // 
            resources.ApplyResources(this.checkBoxAnnotsLine, "checkBoxFlattenLine");
            this.checkBoxAnnotsLine.Name = "checkBoxFlattenLine";
            this.checkBoxAnnotsLine.UseVisualStyleBackColor = true;
            // 
            // checkBoxFlattenRecoverable
            // 
            resources.ApplyResources(this.checkBoxFlattenRecoverable, "checkBoxAllowAnnotRecovery");
            this.checkBoxFlattenRecoverable.Name = "checkBoxAllowAnnotRecovery";
            this.checkBoxFlattenRecoverable.UseVisualStyleBackColor = true;
            // 
            // buttonUnflatten
            // 
            resources.ApplyResources(this.buttonUnflatten, "buttonUnflatten");
            this.buttonUnflatten.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonUnflatten.Name = "buttonUnflatten";
            this.buttonUnflatten.UseVisualStyleBackColor = true;
            this.buttonUnflatten.Click += new System.EventHandler(this.UnFlatten_OnClick);
            // 
            // buttonBatch
            // 
            resources.ApplyResources(this.buttonBatch, "buttonBatch");
            this.buttonBatch.Name = "buttonBatch";
            this.buttonBatch.UseVisualStyleBackColor = true;
            this.buttonBatch.Click += new System.EventHandler(this.buttonPreviewPageRanges_Click);
            // 
            // checkBoxFlattenSnapshot
            // 
            resources.ApplyResources(this.checkBoxFlattenSnapshot, "checkBoxFlattenSnapshot");
            this.checkBoxFlattenSnapshot.Name = "checkBoxFlattenSnapshot";
            this.checkBoxFlattenSnapshot.UseVisualStyleBackColor = true;
            // 
            // DialogFlattenMarkups
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxCleanseOptions);
            this.Controls.Add(this.buttonBatch);
            this.Controls.Add(this.buttonUnflatten);
            this.Controls.Add(this.groupBoxPageRange);
            this.Name = "DialogFlattenMarkups";
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentPage, 0);
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.radioButtonPages, 0);
            this.Controls.SetChildIndex(this.textBoxStartPage, 0);
            this.Controls.SetChildIndex(this.labelPageTo, 0);
            this.Controls.SetChildIndex(this.buttonUnflatten, 0);
            this.Controls.SetChildIndex(this.textBoxEndPage, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.Controls.SetChildIndex(this.buttonBatch, 0);
            this.Controls.SetChildIndex(this.groupBoxCleanseOptions, 0);
            this.Controls.SetChildIndex(this.radioButtonAllPages2, 0);
            this.groupBoxPageRange.ResumeLayout(false);
            this.panelNavigation.ResumeLayout(false);
            this.panelNavigation.PerformLayout();
            this.toolStripNavigation.ResumeLayout(false);
            this.toolStripNavigation.PerformLayout();
            this.groupBoxCleanseOptions.ResumeLayout(false);
            this.groupBoxCleanseOptions.PerformLayout();
            this.groupBoxFlattenFilter.ResumeLayout(false);
            this.groupBoxFlattenFilter.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		public DialogFlattenMarkups()
		{
			InitializeComponent();
			toolStripNavigation.BackColor = SystemColors.Control;
			// Replaces the tool strip's default renderer and background so the navigation buttons
			// match the dialog's system colours.
			toolStripNavigation.Renderer = new FormsUtil.NorraReltripRenderer();
		}

		/// <summary>
		/// Returns false and disposes resources if the base initialisation fails; otherwise it
		/// fills every control from the saved preferences before the first RefreshDisplay.
		/// </summary>
		internal override bool Init(Redline pRedline, Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
		{
			Text = Properties.Resources.STR_FLATTEN_MARKUPS_TITLE;

			if (!base.Init(pRedline, pActiveDocument, pActivePage, pSelectedPages))
			{
				CleanUp();
				return (false);
			}

			_LastMakeRecoverable = checkBoxFlattenRecoverable.Checked;

			m_oProgressDialog = new DialogProgress();
			m_oProgressDialog.Abortable = false;
			m_oProgressDialog.OnProgressProcess += new DialogProgress.ProgressProcess(m_oProgressDialog_OnProgressProcess);
			m_oProgressDialog.OnProgressCancel += new DialogProgress.ProgressProcess(m_oProgressDialog_OnProgressCancel);
			m_oProgressDialog.OnProgressClose += new DialogProgress.ProgressProcess(ProgressCleanup);
			m_oRedline.Documents.OnProgressLoad += new Documents.ProgressPageHandler(Documents_OnProgressLoad);
			bool _LookForSelectedMarkups = false;

			PDFDocumentTab tab = pRedline.FindPDFDocumentTab(pActiveDocument);
			if (tab != null)
			{
				// Selected-markup mode can be chosen only when the document is open in a tab that
				// has at least one active annotation.
				_LookForSelectedMarkups = (tab.DVCanvas.ActiveAnnotations != null) && (tab.DVCanvas.ActiveAnnotations.Count > 0);
			}

			radioButtonSelectedMarkups.Enabled = _LookForSelectedMarkups;

			//init options from preferences
			m_oMeltMarkupOptions = PreferenceKeg.FlattenOptions;

			checkBoxFlattenRecoverable.Checked = m_oMeltMarkupOptions.MakeRecoverable;

			switch (m_oMeltMarkupOptions.MarkupSet)
			{
				case MeltMarkupOptions.MarkupSetEnum.FilteredOnly:
					radioButtonExcludeFilteredMarkups.Checked = true;
					break;

				case MeltMarkupOptions.MarkupSetEnum.ActiveMarkupsOnly:
					// A saved Selected preference falls back to All when nothing is selected now,
					// so the radio group never ends up with a disabled choice checked.
					if (_LookForSelectedMarkups)
					{
						radioButtonSelectedMarkups.Checked = true;
					}
					else
					{
						radioButtonAllMarkups.Checked = true;
					}
					break;

				case MeltMarkupOptions.MarkupSetEnum.All:
				default:
					radioButtonAllMarkups.Checked = true;
					break;
			}

			checkBoxAnnotsCircle.Checked = m_oMeltMarkupOptions.FlattenCircle;
			checkBoxAnnotsFile.Checked = m_oMeltMarkupOptions.FlattenFileAttachment;
			checkBoxFlattenFlag.Checked = m_oMeltMarkupOptions.FlattenFlag;
			checkBoxAnnotsFreeText.Checked = m_oMeltMarkupOptions.FlattenFreeText;
			checkBox_AnnotsImage.Checked = m_oMeltMarkupOptions.FlattenBBImage;
			checkBoxAnnotsInk.Checked = m_oMeltMarkupOptions.FlattenInk;
			checkBoxAnnotsLine.Checked = m_oMeltMarkupOptions.FlattenLine;
			checkBoxAnnotsMeasureArea.Checked = m_oMeltMarkupOptions.FlattenMeasureArea;
			checkBoxAnnotsPolygon.Checked = m_oMeltMarkupOptions.FlattenPolygon;
			checkBoxAnnotsPolyLine.Checked = m_oMeltMarkupOptions.FlattenPolyLine;
			checkBoxAnnotsSquare.Checked = m_oMeltMarkupOptions.FlattenSquare;
			checkBoxAnnotsTextNote.Checked = m_oMeltMarkupOptions.FlattenTextNote;
			checkBoxFlattenGroups.Checked = m_oMeltMarkupOptions.FlattenGroups;
			checkBoxFlattenTextStamp.Checked = m_oMeltMarkupOptions.FlattenTextStamp;
			checkBoxFlattenSnapshot.Checked = m_oMeltMarkupOptions.FlattenSnapshot;
			checkBoxFlattenTextMarkup.Checked = m_oMeltMarkupOptions.FlattenTextMarkup;

			if (pActiveDocument != null)
			{
				OCProperties oc = pActiveDocument.DocCatalog.OCProperties;

				if (oc != null)
				{
					List<string> layers = new List<string>();

					// Layer names are listed in the depth-first order of the active
					// configuration's Order tree.
					AddOCOrderChildren(oc.ActiveConfiguration.Order, layers);

					foreach (string layer in layers)
					{
						comboBoxLayerName.Items.Add(layer);
					}
				}
			}

			RefreshDisplay();

			return (true);
		}


		/// <summary>
		/// Walks the tree pre-order, adding each node's group name before its children; a node with
		/// no group adds nothing, but its children are still visited.
		/// </summary>
		private void AddOCOrderChildren(OCOrder order, List<string> layers)
		{
			if (order == null) return;

			if (order.OCGroup != null)
				layers.Add(order.OCGroup.Name);

			if (order.Children != null)
			{
				foreach (OCOrder child in order.Children)
					AddOCOrderChildren(child, layers);
			}
		}


		/// <summary>
		/// Copies the UI state into the options object and saves it to preferences. The radio
		/// buttons are checked in order: Filtered, then Selected, and All is used if neither is
		/// checked. It runs before each progress run, so the run and the next Init both see these
		/// values.
		/// </summary>
		private void Batch_OnClick()
		{
			m_oMeltMarkupOptions.MakeRecoverable = checkBoxFlattenRecoverable.Checked;
			if (radioButtonExcludeFilteredMarkups.Checked)
			{
				m_oMeltMarkupOptions.MarkupSet = MeltMarkupOptions.MarkupSetEnum.FilteredOnly;
			}
			else if (radioButtonSelectedMarkups.Checked)
			{
				m_oMeltMarkupOptions.MarkupSet = MeltMarkupOptions.MarkupSetEnum.ActiveMarkupsOnly;
			}
			else
			{
				m_oMeltMarkupOptions.MarkupSet = MeltMarkupOptions.MarkupSetEnum.All;
			}

			m_oMeltMarkupOptions.FlattenCircle = checkBoxAnnotsCircle.Checked;
			m_oMeltMarkupOptions.FlattenFileAttachment = checkBoxAnnotsFile.Checked;
			m_oMeltMarkupOptions.FlattenFlag = checkBoxFlattenFlag.Checked;
			m_oMeltMarkupOptions.FlattenFreeText = checkBoxAnnotsFreeText.Checked;
			m_oMeltMarkupOptions.FlattenBBImage = checkBox_AnnotsImage.Checked;
			m_oMeltMarkupOptions.FlattenInk = checkBoxAnnotsInk.Checked;
			m_oMeltMarkupOptions.FlattenLine = checkBoxAnnotsLine.Checked;
			m_oMeltMarkupOptions.FlattenMeasureArea = checkBoxAnnotsMeasureArea.Checked;
			m_oMeltMarkupOptions.FlattenPolygon = checkBoxAnnotsPolygon.Checked;
			m_oMeltMarkupOptions.FlattenPolyLine = checkBoxAnnotsPolyLine.Checked;
			m_oMeltMarkupOptions.FlattenSquare = checkBoxAnnotsSquare.Checked;
			m_oMeltMarkupOptions.FlattenTextNote = checkBoxAnnotsTextNote.Checked;
			m_oMeltMarkupOptions.FlattenGroups = checkBoxFlattenGroups.Checked;
			m_oMeltMarkupOptions.FlattenTextStamp = checkBoxFlattenTextStamp.Checked;
			m_oMeltMarkupOptions.FlattenSnapshot = checkBoxFlattenSnapshot.Checked;
			m_oMeltMarkupOptions.FlattenTextMarkup = checkBoxFlattenTextMarkup.Checked;

			PreferenceKeg.FlattenOptions = m_oMeltMarkupOptions;
		}


		/// <summary>
		/// Header text shows the one-based item position. With DocItemIndex 0 and three items, the
		/// bracket holds 1, the STR_OF text and 3, followed by the file name; the full path goes in
		/// the tooltip.
		/// </summary>
		protected override void RefreshDisplay()
		{
			StringBuilder documentString = new StringBuilder();
			documentString.Append(Properties.Resources.STR_FILE);
			documentString.Append(" [ ");
			documentString.Append(DocItemIndex + 1);
			documentString.Append(' ');
			documentString.Append(Properties.Resources.STR_OF);
			documentString.Append(' ');
			documentString.Append(DocItemListCount);
			documentString.Append(" ] :  ");
			documentString.Append(Path.GetFileName(m_oCurrentDocItem.FileName));
			// Turns the item's page list into range text, such as three consecutive pages shown as
			// one range.
			linkLabelPreviewPageRange.Text = FormsUtil.ParsePageListToRanges(m_oCurrentDocItem.Pages,
																			 Properties.Resources.STR_PAGES, ")");
			labelPreviewFileName.Text = documentString.ToString();
			toolTip.SetToolTip(labelPreviewFileName, m_oCurrentDocItem.FileName);

			toolStripButtonFirst.Enabled = DocItemListCanGoPrevious;
			toolStripButtonLast.Enabled = DocItemListCanGoNext;

			base.RefreshDisplay();
		}


		protected override void CleanUp()
		{
			if (m_oProgressDialog != null)
				m_oProgressDialog.Dispose();

			base.CleanUp();
		}


		/// <summary>
		/// Removing this handler again after ProgressCleanup does no harm, because removing an
		/// unsubscribed delegate from an event does nothing.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			m_oRedline.Documents.OnProgressLoad -= new Documents.ProgressPageHandler(Documents_OnProgressLoad);
			base.OnFormClosed(e);
		}


		/// <summary>
		/// Raised when the progress dialog closes; it detaches every handler Init attached, so a
		/// later event cannot reach this dialog.
		/// </summary>
		private void ProgressCleanup()
		{
			m_oProgressDialog.OnProgressProcess -= new DialogProgress.ProgressProcess(m_oProgressDialog_OnProgressProcess);
			m_oProgressDialog.OnProgressCancel -= new DialogProgress.ProgressProcess(m_oProgressDialog_OnProgressCancel);
			m_oProgressDialog.OnProgressClose -= new DialogProgress.ProgressProcess(ProgressCleanup);
			m_oRedline.Documents.OnProgressLoad -= new Documents.ProgressPageHandler(Documents_OnProgressLoad);
		}


		/// <summary>
		/// Sums the pages across all document items first, so an empty selection is reported
		/// without starting a transaction.
		/// </summary>
		private void FlattenCompiled(bool pFlattening)
		{
			int numPages = 0;
			foreach (PageRangeDocItem docItem in DocItemList)
			{
				numPages += docItem.Pages.Count;
			}

			if (numPages == 0)
			{
				var dlgMessage = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Msg);
				if (pFlattening)
				{
					dlgMessage.Statement = Properties.Resources.STR_MSGBOX_DOCUMENT_NO_PAGES_TO_FLATTEN;
				}
				else
				{
					dlgMessage.Statement = Properties.Resources.STR_MSGBOX_DOCUMENT_NO_PAGES_TO_UNFLATTEN;
				}

				dlgMessage.ShowDialog(this);
				// Clearing DialogResult keeps the form open after a button click that would
				// otherwise close it.
				DialogResult = DialogResult.None;
				return;
			}

			// When TmpDocuments is not empty, the user must confirm a warning before the run goes
			// on; anything other than OK cancels it and leaves the form open.
			if ((TmpDocuments.Count > 0) &&
				(m_oRedline.WarningDialog.ShowDialog(DialogMessage.DialogMessageEnum.Msg, Properties.Resources.DLG_MESSAGEBOX_MOD_DETECTED,
										 "FlattenMuiltiModMsg", true) != DialogResult.OK))
			{
				DialogResult = DialogResult.None;
				return;
			}

			Batch_OnClick();
			if (pFlattening)
			{
				m_oProgressDialog.Message = Properties.Resources.STR_FLATTEN_PROGRESS_NOTE;
			}
			else
			{
				m_oProgressDialog.Message = Properties.Resources.STR_UNFLATTEN_MARKUPS_PAGES;
			}

			m_bProgressSuccess = false;
			m_nProgressIndividual = 1f / numPages;
			m_oLastPage = 0;
			m_oAborted = false;
			// Blocks until the progress dialog closes; the actual work runs in that dialog's
			// OnProgressProcess callback.
			m_oProgressDialog.ShowDialog(this);
			CleanUp();
		}


		private void UnFlatten_OnClick(object sender, EventArgs e)
		{
			m_bFlattening = false;
			FlattenCompiled(m_bFlattening);
		}


		private void Apply_OnClick(object sender, EventArgs e)
		{
			m_bFlattening = true;
			FlattenCompiled(m_bFlattening);
		}


		private void m_oProgressDialog_OnProgressCancel()
		{
			// Stops the page currently drawing at once, because ApplyFlattenMarkups checks the
			// abort flag only between pages.
			if (m_oLastDrawingPage != null)
				m_oLastDrawingPage.AbortDrawing(true);

			m_oAborted = true;
			m_bProgressSuccess = false;
		}


		private void Documents_OnProgressLoad(Page pPage, float pPercent, int pID)
		{
			if (pID != progID) return;

			// A different page object means a new page has started, so the count rises once per
			// page and not once per event.
			if (pPage != m_oLastDrawingPage)
			{
				m_oLastDrawingPage = pPage;
				m_oLastPage++;
			}

			// Overall progress in 0..1: each page gets an equal share, and pPercent is that page's
			// own fraction. With 4 pages, page 2 at half done gives (0.5 + 1) * 0.25 = 0.375, so
			// the count is taken as the number of pages already finished.
			m_oProgressDialog.Progress = (pPercent + m_oLastPage - 1) * m_nProgressIndividual;
		}


		/// <summary>
		/// Processes each document item in turn, skipping items with no pages and stopping at the
		/// first one that fails or is cancelled.
		/// </summary>
		private void m_oProgressDialog_OnProgressProcess()
		{
			m_oLastDrawingPage = null;
			bool layer = checkBoxCreateLayer.Checked;
			// Read through GetLayerName, which moves the read to the UI thread if this callback
			// runs on another thread.
			string layername = GetLayerName();
			Document pdfdoc;
			List<int> pages;

			foreach (PageRangeDocItem docItem in DocItemList)
			{
				if (docItem.Pages.Count == 0)
					continue;

				pdfdoc = docItem.Document;
				pages = docItem.Pages;

				m_bProgressSuccess = ApplyFlattenMarkups(m_oRedline, pdfdoc, pages, progID, m_oMeltMarkupOptions, m_bFlattening,
				                                         layer, layername);

				if (!m_bProgressSuccess)
					break;
			}
		}


		/// <summary>
		/// Wraps all of one document's pages in a single transaction, so the whole document is
		/// committed or rolled back together. It returns false for a null document, a cancel or an
		/// exception.
		/// </summary>
		public static bool ApplyFlattenMarkups(Redline pRedline, Document pDoc, List<int> pages, int pProgressID,
											   MeltMarkupOptions pMeltMarkupOptions, bool pFlattening, bool pCreateLayer, string pLayerName)
		{
			try
			{
				if (pDoc == null) return false;

				string comment = pFlattening ?
								 Properties.Resources.STR_FLATTEN_MARKUPS_TITLE :
								 Properties.Resources.STR_MARKUP_UNFLATTEN;

				pDoc.TransactionStart(comment, DocTransRebuildEnum.ContentAndAnnots);
				try
				{
					for (int i = 0; i < pages.Count; i++)
					{
						if (m_oAborted) break;

						if (pFlattening)
						{
							//Get the selected markups if the user has specified so
							if (pMeltMarkupOptions.MarkupSet == MeltMarkupOptions.MarkupSetEnum.ActiveMarkupsOnly)
							{
								// Cleared first, so a document with no open tab does not reuse a
								// selection left over from an earlier document.
								pMeltMarkupOptions.SelectedAnnots = null;
								PDFDocumentTab oTab = pRedline.FindPDFDocumentTab(pDoc);
								if (oTab != null)
								{
									pMeltMarkupOptions.SelectedAnnots = oTab.DVCanvas.ActiveAnnotations;
								}
							}

							pDoc.DocCatalog.Pages[pages[i]].MeltMarkups(pMeltMarkupOptions, true, pProgressID, pCreateLayer, pLayerName);
						}
						else
							pDoc.DocCatalog.Pages[pages[i]].UnMeltMarkups(pProgressID);
					}
				}
				finally
				{
					// On cancel the transaction is rolled back through the Redline instance
					// instead of being committed, so pages finished before the cancel are undone
					// too.
					if (!m_oAborted)
						pDoc.TransactionEnd();
					else
						pDoc.TransactionCancelInvoke(pRedline, true);
				}

				return (!m_oAborted);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				// Invoke runs the error message on the Redline UI thread, because this method may
				// be called from the progress worker.
				pRedline.Invoke(new Redline.RedlineHandlerString(pRedline.DoErrorMessage), ex.Message);
				return (false);
			}
		}


		private void toolStripBtnPrevious_Click(object sender, EventArgs e)
		{
			DocItemPrevious();
			RefreshDisplay();
		}


		private void toolStripBtnNext_Click(object sender, EventArgs e)
		{
			DocItemNext();
			RefreshDisplay();
		}


		private void buttonPreviewPageRanges_Click(object sender, EventArgs e)
		{
			// The display is refreshed afterwards because the page ranges or the current item may
			// have changed.
			ShowPageRange(this, true, false);
			RefreshDisplay();
		}


		private void linkLabelPreviewPageRange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ShowPageRange(this, false, false);
			RefreshDisplay();
		}


		/// <summary>
		/// Creating a layer disables and clears Recoverable, and remembers the user's choice first.
		/// If Recoverable was checked and Create Layer is turned on and off again, it comes back
		/// checked.
		/// </summary>
		private void checkBoxCreateLayer_CheckedChanged(object sender, EventArgs e)
		{
			comboBoxLayerName.Enabled = checkBoxCreateLayer.Checked;

			checkBoxFlattenRecoverable.Enabled = !checkBoxCreateLayer.Checked;
			if (!checkBoxFlattenRecoverable.Enabled)
			{
				_LastMakeRecoverable = checkBoxFlattenRecoverable.Checked;
				checkBoxFlattenRecoverable.Checked = false;
			}
			else
				checkBoxFlattenRecoverable.Checked = _LastMakeRecoverable;

		}


		/// <summary>
		/// When called off the UI thread, it calls itself again through Invoke, so the combo box
		/// text is always read on the thread that owns it.
		/// </summary>
		private string GetLayerName()
		{
			if (this.InvokeRequired)
			{
				return (string)Invoke(new LayerNameHandler(GetLayerName));
			}
			else
				return comboBoxLayerName.Text;

		}
	}
}
