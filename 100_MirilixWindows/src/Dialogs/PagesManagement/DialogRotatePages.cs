/*
 * Page-rotation dialog built on DialogPageManBase. ShowDialog passes the document and page list to
 * Init, preselects the direction from a degree value and calls RefreshDisplay. RefreshDisplay
 * copies the current document item's file name, page ranges and even/odd and orientation filters
 * into the controls. The navigation buttons and page-range controls change the current item or its
 * pages and then refresh. ClickOk writes the chosen filters back to the current item, checks that
 * some item has pages and asks for confirmation when TmpDocuments is not empty. It then rotates
 * each item's pages inside one document transaction per item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using DradeZa;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;
using PageRangeDocItem = Mirilix.Framework.Dialogs.PagesManagement.PageRangeDocItem;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Windows.Dialogs.PagesManagement
{	
	public class DialogRotatePages : DialogPageManBase
	{
		/// <summary>
		/// ClickOk maps direction indexes 0, 1 and 2 to Degrees90, Degrees180 and Degrees270, so
		/// Degrees0 stays only when no index matches and RotatePages then skips every page.
		/// </summary>
		public enum PageRotationEnum
		{
			Degrees0 = 0,
			Degrees90,
			Degrees180,
			Degrees270
		}

		System.Windows.Forms.Label			labelDirection;
		System.Windows.Forms.ComboBox		comboBoxDirection;

		System.Windows.Forms.GroupBox		groupBoxPageRange;
		System.Windows.Forms.Label			labelPreviewFileName;
		System.Windows.Forms.LinkLabel		linkLabelPreviewPageRange;
		System.Windows.Forms.Panel			panelNavigation;
		Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStripDialog		toolStripNavigation;
		ToolStripButton						toolStripButtonFirst;
		ToolStripButton						toolStripButtonLast;
		
		System.Windows.Forms.ComboBox		comboBoxPageOrientation;
		System.Windows.Forms.ComboBox		comboBoxEvenOdd;
		System.Windows.Forms.Label			labelPageRotate;
		System.Windows.Forms.GroupBox		groupBoxPageFilter;
		ToolTip								toolTipPreviewFileName;

		#region Construction
		System.ComponentModel.IContainer	components;

		public DialogRotatePages()
		{
			InitializeComponent();

			toolStripNavigation.BackColor	= SystemColors.Control;
			toolStripNavigation.Renderer	= new FormsUtil.NorraReltripRenderer();
		}

		/// <summary>
		/// Returns false after calling CleanUp when Init rejects the document and pages; otherwise
		/// it sets up the controls and returns true without itself displaying the form.
		/// </summary>
		internal bool ShowDialog(DradeZa.Document document, int docPageListCount,
			List<int> pages, int rotation)
		{
			m_bRequiresSave = true;

			if (!Init(document, docPageListCount, pages))
			{
				CleanUp();
				return false;
			}

			Text = global::Mirilix.Windows.Properties.Resources.StrRotatePages;

			// Adding 360 folds inputs from -360 upward into 0..359: for example, -90 becomes 270
			// and selects index 2, while 0 or any value that is not a multiple of 90 falls to
			// index 0, the 90-degree entry.
			switch ((rotation + 360) % 360)
			{
				case 90:  comboBoxDirection.SelectedIndex = 0; break;
				case 180: comboBoxDirection.SelectedIndex = 1; break;
				case 270: comboBoxDirection.SelectedIndex = 2; break;
				default:  comboBoxDirection.SelectedIndex = 0; break;
			}

			// even/odd range
			comboBoxEvenOdd.SelectedIndex = 0;

			// Index 2 is the entry that RefreshDisplay and ClickOk treat as Both; RefreshDisplay
			// below then sets both filter combos again from the current document item.
			comboBoxPageOrientation.SelectedIndex = 2;

			RefreshDisplay();

			return true;
		}
		#endregion

		#region Basic Overrides (Init, Refresh, ClickOk)
		/// <summary>
		/// Builds "File [ n of total ] :  name" with a one-based DocItemIndex, so index 0 of 3
		/// items shows "[ 1 of 3 ]"; the label shows only the file name and the tooltip holds the
		/// document's full path.
		/// </summary>
		protected override void RefreshDisplay()
		{
			StringBuilder text = new StringBuilder();
			text.Append(global::Mirilix.Windows.Properties.Resources.StrFile);
			text.Append(" [ ");
			text.Append(DocItemIndex + 1);
			text.Append(' ');
			text.Append(global::Mirilix.Windows.Properties.Resources.StrOf);
			text.Append(' ');
			text.Append(DocItemListCount);
			text.Append(" ] :  ");
			text.Append(Path.GetFileName(CurrentDocItem.FileName));

			// refresh page selection text
			linkLabelPreviewPageRange.Text = 
				FormsUtil.ParsePageListToRanges(
				CurrentDocItem.Pages,
				global::Mirilix.Windows.Properties.Resources.StrPageRange, ")");

			// refresh navigation text
			labelPreviewFileName.Text = text.ToString();
			toolTipPreviewFileName.SetToolTip(labelPreviewFileName, CurrentDocItem.Document.FileName);

			// Enabled from the base list's position so the user cannot step before the first or
			// past the last document item.
			toolStripButtonFirst.Enabled = DocItemListCanGoPrevious;
			toolStripButtonLast.Enabled	= DocItemListCanGoNext;

			// A filter value with no case here leaves the combo selection as it was.
			switch (CurrentDocItem.PageRangeFilter)
			{
				case PageRangeDocItem.PageRangeFilterEnum.All:
					comboBoxEvenOdd.SelectedIndex = 0;
					break;
				case PageRangeDocItem.PageRangeFilterEnum.Even:
					comboBoxEvenOdd.SelectedIndex = 1;
					break;
				case PageRangeDocItem.PageRangeFilterEnum.Odd:
					comboBoxEvenOdd.SelectedIndex = 2;
					break;
			}

			switch (CurrentDocItem.PageRangeFilterSize)
			{
				case PageRangeDocItem.PageRangeFilterSizeEnum.Both:
					comboBoxPageOrientation.SelectedIndex = 2;
					break;
				case PageRangeDocItem.PageRangeFilterSizeEnum.Landscape:
					comboBoxPageOrientation.SelectedIndex = 0;
					break;
				case PageRangeDocItem.PageRangeFilterSizeEnum.Portrait:
					comboBoxPageOrientation.SelectedIndex = 1;
					break;
			}

			base.RefreshDisplay();
		}
		
		void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult to None keeps the form open when ClickOk fails its checks or
			// the user declines.
			if (!ClickOk())
			{
				DialogResult = DialogResult.None;
			}
		}

		internal bool ClickOk()
		{
			// Besides choosing the rotation, each case stores the degrees in
			// APreferences.Keg.LastPageRotation.
			PageRotationEnum rotation = PageRotationEnum.Degrees0;
			
			switch (comboBoxDirection.SelectedIndex)
			{
				case 0:
					rotation					= PageRotationEnum.Degrees90;
					APreferences.Keg.LastPageRotation = 90;
					break;
				case 1:
					rotation					= PageRotationEnum.Degrees180;
					APreferences.Keg.LastPageRotation = 180;
					break;
				case 2:
					rotation					= PageRotationEnum.Degrees270;
					APreferences.Keg.LastPageRotation = 270;
					break;
			}

			// Each filter is reset before its switch so that an unmatched index means All or Both;
			// only CurrentDocItem receives these filters.
			CurrentDocItem.PageRangeFilter		= PageRangeDocItem.PageRangeFilterEnum.All;
			switch (comboBoxEvenOdd.SelectedIndex)
			{
				case 1:
					CurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.Even;
					break;
				case 2:
					CurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.Odd;
					break;
			}

			CurrentDocItem.PageRangeFilterSize	= PageRangeDocItem.PageRangeFilterSizeEnum.Both;
			switch (comboBoxPageOrientation.SelectedIndex)
			{
				case 0:
					CurrentDocItem.PageRangeFilterSize = PageRangeDocItem.PageRangeFilterSizeEnum.Landscape;
					break;
				case 1:
					CurrentDocItem.PageRangeFilterSize = PageRangeDocItem.PageRangeFilterSizeEnum.Portrait;
					break;
			}

			// Sums pages over every document item, so the warning appears only when all items are
			// empty.
			int count = 0;

			foreach (PageRangeDocItem item in DocItemList)
			{
				count += item.Pages.Count;
			}

			if (count == 0)
			{
				DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Warn);
				dialog.Statement = global::Mirilix.Windows.Properties.Resources.StrThereAreNoPagesToRotate;

				// When the form is hidden, the warning is parented to Redline.Core.ParentWindow
				// instead, and CleanUp runs before false is returned.
				if (Visible)
				{
					dialog.ShowDialog(this);
				}
				else
				{
					dialog.ShowDialog(Mirilix.Framework.Redline.Core.ParentWindow);
					CleanUp();
				}
				dialog.Dispose();

				DialogResult = DialogResult.None;
				return false;
			}

			// Confirmation through DialogShowAgainManager, under the key RotateMuiltiModMsg, is
			// asked only when TmpDocuments has entries; any answer other than OK cancels.
			if (TmpDocuments.Count > 0)
			{
				if (Mirilix.Framework.Redline.Core.DialogShowAgainManager.ShowDialog(
					DialogQuestion.DialogQuestionEnum.Yes_No,
					DialogMessage.DialogMessageEnum.Warn, global::Mirilix.Windows.Properties.Resources.StrAreYouSureModAndSave, "RotateMuiltiModMsg") != DialogResult.OK)
				{
					DialogResult = DialogResult.None;
					return false;
				}
			}

			// RunProcessInit must succeed before any document is changed.
			if (!RunProcessInit())
			{
				return false;
			}

			// loop docs
			foreach (PageRangeDocItem item in DocItemList)
			{
				if (item.Pages.Count > 0)
				{
					// do transaction
					DradeZa.Document doc = item.Document;
					List<int> rotatePageList = item.Pages;

					// Each document that has pages gets its own transaction, which is ended in
					// finally so it closes even if rotating throws.
					doc.TransactionStart(global::Mirilix.Windows.Properties.Resources.StrRotatePages, DradeZa.DocTransRebuildEnum.RebuildOneTime, null);
					
					try
					{
						RotatePages(doc, rotatePageList, rotation);
					}
					finally
					{ 
						doc.TransactionEnd();
					}
				}

			}
			
			CleanUp();

			return true;
		}

		/// <summary>
		/// Rotate all the pages in rotatePageList by the given amount.
		/// </summary>
		private static void RotatePages(Document document, List<int> rotatePageList,
			PageRotationEnum rotation)
		{
			// A null document is skipped. The priority lock over the listed pages is released in
			// finally, null pages are passed over, and Degrees0 reaches the default case, which
			// skips the page.
			if (document != null)
			{
				Pages pages = document.DocCatalog.Pages;

				try
				{
					document.PriorityLockEnter(1f, rotatePageList, true);

					foreach (int index in rotatePageList)
					{
						Page page = pages[index];
						
						if (page != null)
						{
							switch (rotation)
							{
								case PageRotationEnum.Degrees90:
									page.RotateBy(90);
									break;
								case PageRotationEnum.Degrees180:
									page.RotateBy(180);
									break;
								case PageRotationEnum.Degrees270:
									page.RotateBy(270);
									break;
								default: continue;
							}
						}
					}
				}
				finally
				{
					document.PriorityLockExit(1f);
				}
			}


		}

		/// <summary>
		/// Moves to the previous document item, then refreshes so the labels, buttons and filters
		/// show that item.
		/// </summary>
		void toolStripButtonFirst_Click(object sender, System.EventArgs e)
		{
			DocItemPrevious();
			RefreshDisplay();
		}
		
		void toolStripButtonLast_Click(object sender, System.EventArgs e)
		{
			DocItemNext();
			RefreshDisplay();
		}
		
		/// <summary>
		/// Passes true as the second ShowPageRange argument, where the link label passes false;
		/// both redraw afterwards.
		/// </summary>
		void buttonBatch_Click(object sender, System.EventArgs e)
		{
			ShowPageRange(this, true, false);
			RefreshDisplay();
		}

		void linkLabelPreviewPageRange_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ShowPageRange(this, false, false);
			RefreshDisplay();
		}
		#endregion

		#region Disposal
		/// <summary>
		/// The components container owns the tooltip created in InitializeComponent, so disposing
		/// it releases that tooltip before the base form is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogRotatePages));
			this.labelDirection = new System.Windows.Forms.Label();
			this.comboBoxDirection = new System.Windows.Forms.ComboBox();
			this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
			this.labelPreviewFileName = new System.Windows.Forms.Label();
			this.linkLabelPreviewPageRange = new System.Windows.Forms.LinkLabel();
			this.panelNavigation = new System.Windows.Forms.Panel();
			this.toolStripNavigation = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStripDialog();
			this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonLast = new System.Windows.Forms.ToolStripButton();
			this.comboBoxPageOrientation = new System.Windows.Forms.ComboBox();
			this.comboBoxEvenOdd = new System.Windows.Forms.ComboBox();
			this.labelPageRotate = new System.Windows.Forms.Label();
			this.groupBoxPageFilter = new System.Windows.Forms.GroupBox();
			this.toolTipPreviewFileName = new System.Windows.Forms.ToolTip(this.components);
			this.buttonBatch = new System.Windows.Forms.Button();
			this.groupBoxPageRange.SuspendLayout();
			this.panelNavigation.SuspendLayout();
			this.toolStripNavigation.SuspendLayout();
			this.groupBoxPageFilter.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
			resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
			resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
			resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
			resources.ApplyResources(this.labelPages, "labelPages");
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// labelDirection
			// 
			resources.ApplyResources(this.labelDirection, "labelDirection");
			this.labelDirection.Name = "labelDirection";
			// 
			// comboBoxDirection
			// 
			this.comboBoxDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDirection.FormattingEnabled = true;
			this.comboBoxDirection.Items.AddRange(new object[] {
            resources.GetString("comboBoxDirection.Items"),
            resources.GetString("comboBoxDirection.Items1"),
            resources.GetString("comboBoxDirection.Items2")});
			resources.ApplyResources(this.comboBoxDirection, "comboBoxDirection");
			this.comboBoxDirection.Name = "comboBoxDirection";
			// 
			// groupBoxPageRange
			// 
			resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
			this.groupBoxPageRange.Controls.Add(this.labelPreviewFileName);
			this.groupBoxPageRange.Controls.Add(this.linkLabelPreviewPageRange);
			this.groupBoxPageRange.Controls.Add(this.panelNavigation);
			this.groupBoxPageRange.Controls.Add(this.radioButtonSelectedPages);
			this.groupBoxPageRange.Name = "groupBoxPageRange";
			this.groupBoxPageRange.TabStop = false;
			this.groupBoxPageRange.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
			this.groupBoxPageRange.Controls.SetChildIndex(this.panelNavigation, 0);
			this.groupBoxPageRange.Controls.SetChildIndex(this.linkLabelPreviewPageRange, 0);
			this.groupBoxPageRange.Controls.SetChildIndex(this.labelPreviewFileName, 0);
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
			this.linkLabelPreviewPageRange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelPreviewPageRange_LinkClicked);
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
			this.toolStripNavigation.ImageScalingSize = new System.Drawing.Size(20, 20);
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
			this.toolStripButtonFirst.Image = global::Mirilix.Windows.Properties.Resources.nav_begin;
			resources.ApplyResources(this.toolStripButtonFirst, "toolStripButtonFirst");
			this.toolStripButtonFirst.Name = "toolStripButtonFirst";
			this.toolStripButtonFirst.Click += new System.EventHandler(this.toolStripButtonFirst_Click);
			// 
			// toolStripButtonLast
			// 
			this.toolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonLast.Image = global::Mirilix.Windows.Properties.Resources.nav_end;
			resources.ApplyResources(this.toolStripButtonLast, "toolStripButtonLast");
			this.toolStripButtonLast.Name = "toolStripButtonLast";
			this.toolStripButtonLast.Click += new System.EventHandler(this.toolStripButtonLast_Click);
			// 
			// comboBoxPageOrientation
			// 
			this.comboBoxPageOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageOrientation.FormattingEnabled = true;
			this.comboBoxPageOrientation.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageOrientation.Items"),
            resources.GetString("comboBoxPageOrientation.Items1"),
            resources.GetString("comboBoxPageOrientation.Items2")});
			resources.ApplyResources(this.comboBoxPageOrientation, "comboBoxPageOrientation");
			this.comboBoxPageOrientation.Name = "comboBoxPageOrientation";
			// 
			// comboBoxEvenOdd
			// 
			this.comboBoxEvenOdd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxEvenOdd.FormattingEnabled = true;
			this.comboBoxEvenOdd.Items.AddRange(new object[] {
            resources.GetString("comboBoxEvenOdd.Items"),
            resources.GetString("comboBoxEvenOdd.Items1"),
            resources.GetString("comboBoxEvenOdd.Items2")});
			resources.ApplyResources(this.comboBoxEvenOdd, "comboBoxEvenOdd");
			this.comboBoxEvenOdd.Name = "comboBoxEvenOdd";
			// 
			// labelPageRotate
			// 
			resources.ApplyResources(this.labelPageRotate, "labelPageRotate");
			this.labelPageRotate.Name = "labelPageRotate";
			// 
			// groupBoxPageFilter
			// 
			resources.ApplyResources(this.groupBoxPageFilter, "groupBoxPageFilter");
			this.groupBoxPageFilter.Controls.Add(this.comboBoxPageOrientation);
			this.groupBoxPageFilter.Controls.Add(this.comboBoxEvenOdd);
			this.groupBoxPageFilter.Controls.Add(this.labelPageRotate);
			this.groupBoxPageFilter.Name = "groupBoxPageFilter";
			this.groupBoxPageFilter.TabStop = false;
			// 
			// buttonBatch
			// 
			resources.ApplyResources(this.buttonBatch, "buttonBatch");
			this.buttonBatch.Name = "buttonBatch";
			this.buttonBatch.UseVisualStyleBackColor = true;
			this.buttonBatch.Click += new System.EventHandler(this.buttonBatch_Click);
			// 
			// DialogRotatePages
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonBatch);
			this.Controls.Add(this.labelDirection);
			this.Controls.Add(this.comboBoxDirection);
			this.Controls.Add(this.groupBoxPageRange);
			this.Controls.Add(this.groupBoxPageFilter);
			this.Name = "DialogRotatePages";
			this.Controls.SetChildIndex(this.groupBoxPageFilter, 0);
			this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
			this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
			this.Controls.SetChildIndex(this.comboBoxDirection, 0);
			this.Controls.SetChildIndex(this.labelDirection, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.buttonBatch, 0);
			this.Controls.SetChildIndex(this.labelPagesOf, 0);
			this.Controls.SetChildIndex(this.comboBoxPages, 0);
			this.Controls.SetChildIndex(this.labelPages, 0);
			this.groupBoxPageRange.ResumeLayout(false);
			this.panelNavigation.ResumeLayout(false);
			this.panelNavigation.PerformLayout();
			this.toolStripNavigation.ResumeLayout(false);
			this.toolStripNavigation.PerformLayout();
			this.groupBoxPageFilter.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>A unique identifier for this dialog class</summary>
		private static int identity = UniqueID.Get();
		/// <summary>
		/// Created in InitializeComponent, with its Click wired to buttonBatch_Click.
		/// </summary>
		private System.Windows.Forms.Button buttonBatch;
	}

}
