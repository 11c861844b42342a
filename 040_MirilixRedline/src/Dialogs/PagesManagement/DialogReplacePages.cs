/*
 * Lets the user replace a page range of the active PDF document with a page range taken from
 * another PDF, either by swapping whole pages or by replacing page content only. Init picks or
 * opens the source file, refuses it when its security forbids assembly, and seeds both ranges. The
 * text box handlers keep the 1-based ranges valid and, until the user edits the output range, copy
 * the input range onto it through SetOutputRange. The OK button validates the ranges and shows a
 * progress dialog whose process event runs DoProcessOK, which wraps OnReplacePages in a
 * transaction, and Cleanup then releases the progress dialog and any document this dialog opened
 * itself.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mirilix.Redline.Properties;
using DradeZa;
using DradeZa.Util;

#endregion

namespace Mirilix.Redline.Dialogs.PagesManagement
{
	/// <summary>
	/// Summary description for DialogReplacePages.
	/// </summary>
	public class DialogReplacePages : Dialog
	{
		#region Private Member Variables

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox m_GroupBoxCurrent;
		private System.Windows.Forms.Label m_LabelRemove;
		private System.Windows.Forms.GroupBox m_GroupBoxNew;
		private System.Windows.Forms.Label m_LabelIn_P1;
		private System.Windows.Forms.Label m_LabelPagesIn;
		private System.Windows.Forms.TextBox m_TextBoxInEndPage;
		private System.Windows.Forms.Label m_LabelFileIn;
		private System.Windows.Forms.TextBox m_TextBoxInStartPage;
		private System.Windows.Forms.Label m_LabelIn_P2;
		private System.Windows.Forms.Label m_LabelFrom;
		private System.Windows.Forms.Label m_LabelReplace;
		private System.Windows.Forms.Label m_LabelFileOut;
		private System.Windows.Forms.TextBox m_TextBoxOutEndPage;
		private System.Windows.Forms.Label m_LabelOut_P2;
		private System.Windows.Forms.TextBox m_TextBoxOutStartPage;
		private System.Windows.Forms.Label m_LabelPagesOut;
		private System.Windows.Forms.OpenFileDialog m_OpenFileDialog;
		private System.Windows.Forms.CheckBox m_CheckBoxReplaceContentOnly;

		/// <summary>
		/// Document being changed and the 1-based, inclusive page range to remove from it, plus
		/// whether only page content is replaced.
		/// </summary>
		private PDF.Document m_refDocumentInCurrent;
		private int m_nStartInCurrent;
		private int m_nEndInCurrent;
		private bool m_bReplaceContentOnly;

		/// <summary>
		/// Private document collection, non-null only when Init had to open the source file itself
		/// because the application did not already have it open.
		/// </summary>
		private Documents m_refDocuments;
		/// <summary>
		/// Source document and the 1-based, inclusive range of its pages to insert.
		/// </summary>
		private PDF.Document m_refDocumentInNew;
		private int m_nStartOutNew;
		private int m_nEndOutNew;
		/// <summary>
		/// While true, edits to the input range are copied onto the output range; any edit to an
		/// output box clears it.
		/// </summary>
		private bool m_bDynamicSynchronization;

		/// <summary>
		/// Reentrancy guard: handlers set it before writing a text box so the TextChanged that
		/// write raises is ignored.
		/// </summary>
		private bool m_bInputIsUpdating;
		/// <summary>
		/// Reused as the success flag of the replace; DoProcessOK commits the transaction only when
		/// it is true.
		/// </summary>
		private bool m_bShowProgress;
		private DialogProgress m_refDialogProgress;

		/// <summary>
		/// Tag passed with the replace so OnProgressDoc can tell this dialog's progress reports
		/// from others.
		/// </summary>
		private static readonly int s_nProgressIdma = DradeZa.UniqueID.Get();

		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogReplacePages));
			this.m_GroupBoxCurrent = new System.Windows.Forms.GroupBox();
			this.m_CheckBoxReplaceContentOnly = new System.Windows.Forms.CheckBox();
			this.m_LabelFileIn = new System.Windows.Forms.Label();
			this.m_LabelPagesIn = new System.Windows.Forms.Label();
			this.m_TextBoxInEndPage = new System.Windows.Forms.TextBox();
			this.m_LabelIn_P2 = new System.Windows.Forms.Label();
			this.m_TextBoxInStartPage = new System.Windows.Forms.TextBox();
			this.m_LabelIn_P1 = new System.Windows.Forms.Label();
			this.m_LabelRemove = new System.Windows.Forms.Label();
			this.m_GroupBoxNew = new System.Windows.Forms.GroupBox();
			this.m_LabelFileOut = new System.Windows.Forms.Label();
			this.m_LabelFrom = new System.Windows.Forms.Label();
			this.m_LabelPagesOut = new System.Windows.Forms.Label();
			this.m_TextBoxOutEndPage = new System.Windows.Forms.TextBox();
			this.m_LabelOut_P2 = new System.Windows.Forms.Label();
			this.m_TextBoxOutStartPage = new System.Windows.Forms.TextBox();
			this.m_LabelReplace = new System.Windows.Forms.Label();
			this.m_OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.m_GroupBoxCurrent.SuspendLayout();
			this.m_GroupBoxNew.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.OnbuttonOKClick);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Click += new System.EventHandler(this.OnbuttonCancelClick);
			// 
			// m_GroupBoxCurrent
			// 
			resources.ApplyResources(this.m_GroupBoxCurrent, "groupBoxCurrent");
			this.m_GroupBoxCurrent.Controls.Add(this.m_CheckBoxReplaceContentOnly);
			this.m_GroupBoxCurrent.Controls.Add(this.m_LabelFileIn);
			this.m_GroupBoxCurrent.Controls.Add(this.m_LabelPagesIn);
			this.m_GroupBoxCurrent.Controls.Add(this.m_TextBoxInEndPage);
			this.m_GroupBoxCurrent.Controls.Add(this.m_LabelIn_P2);
			this.m_GroupBoxCurrent.Controls.Add(this.m_TextBoxInStartPage);
			this.m_GroupBoxCurrent.Controls.Add(this.m_LabelIn_P1);
			this.m_GroupBoxCurrent.Controls.Add(this.m_LabelRemove);
			this.m_GroupBoxCurrent.Name = "groupBoxCurrent";
			this.m_GroupBoxCurrent.TabStop = false;
			// 
			// m_CheckBoxReplaceContentOnly
			// 
			resources.ApplyResources(this.m_CheckBoxReplaceContentOnly, "checkBoxReplacePageContentOnly");
			this.m_CheckBoxReplaceContentOnly.Name = "checkBoxReplacePageContentOnly";
			this.m_CheckBoxReplaceContentOnly.UseVisualStyleBackColor = true;
			this.m_CheckBoxReplaceContentOnly.CheckedChanged += new System.EventHandler(this.OnCheckBoxReplaceContentOnlyCheckedChanged);
			// 
			// m_LabelFileIn
			// 
			resources.ApplyResources(this.m_LabelFileIn, "labelFileNameIn");
			this.m_LabelFileIn.Name = "labelFileNameIn";
			// 
			// m_LabelPagesIn
			// 
			resources.ApplyResources(this.m_LabelPagesIn, "labelOfPagesIn");
			this.m_LabelPagesIn.Name = "labelOfPagesIn";
			// 
			// m_TextBoxInEndPage
			// 
			resources.ApplyResources(this.m_TextBoxInEndPage, "textBoxEndPageIn");
			this.m_TextBoxInEndPage.Name = "textBoxEndPageIn";
			this.m_TextBoxInEndPage.TextChanged += new System.EventHandler(this.OnTextBoxInEndPageTextChanged);
			this.m_TextBoxInEndPage.Leave += new System.EventHandler(this.OnTextBoxInEndPageLeave);
			// 
			// m_LabelIn_P2
			// 
			resources.ApplyResources(this.m_LabelIn_P2, "labelTo");
			this.m_LabelIn_P2.Name = "labelTo";
			// 
			// m_TextBoxInStartPage
			// 
			resources.ApplyResources(this.m_TextBoxInStartPage, "textBoxStartPageIn");
			this.m_TextBoxInStartPage.Name = "textBoxStartPageIn";
			this.m_TextBoxInStartPage.TextChanged += new System.EventHandler(this.OnTextBoxInStartPageTextChanged);
			this.m_TextBoxInStartPage.Leave += new System.EventHandler(this.OnTextBoxInStartPageLeave);
			// 
			// m_LabelIn_P1
			// 
			resources.ApplyResources(this.m_LabelIn_P1, "labelInFile");
			this.m_LabelIn_P1.Name = "labelInFile";
			// 
			// m_LabelRemove
			// 
			resources.ApplyResources(this.m_LabelRemove, "labelRemovePages");
			this.m_LabelRemove.Name = "labelRemovePages";
			// 
			// m_GroupBoxNew
			// 
			resources.ApplyResources(this.m_GroupBoxNew, "groupBoxNew");
			this.m_GroupBoxNew.Controls.Add(this.m_LabelFileOut);
			this.m_GroupBoxNew.Controls.Add(this.m_LabelFrom);
			this.m_GroupBoxNew.Controls.Add(this.m_LabelPagesOut);
			this.m_GroupBoxNew.Controls.Add(this.m_TextBoxOutEndPage);
			this.m_GroupBoxNew.Controls.Add(this.m_LabelOut_P2);
			this.m_GroupBoxNew.Controls.Add(this.m_TextBoxOutStartPage);
			this.m_GroupBoxNew.Controls.Add(this.m_LabelReplace);
			this.m_GroupBoxNew.Name = "groupBoxNew";
			this.m_GroupBoxNew.TabStop = false;
			// 
			// m_LabelFileOut
			// 
			resources.ApplyResources(this.m_LabelFileOut, "labelFileNameOut");
			this.m_LabelFileOut.Name = "labelFileNameOut";
			// 
			// m_LabelFrom
			// 
			resources.ApplyResources(this.m_LabelFrom, "labelFrom");
			this.m_LabelFrom.Name = "labelFrom";
			// 
			// m_LabelPagesOut
			// 
			resources.ApplyResources(this.m_LabelPagesOut, "labelOfPagesOut");
			this.m_LabelPagesOut.Name = "labelOfPagesOut";
			// 
			// m_TextBoxOutEndPage
			// 
			resources.ApplyResources(this.m_TextBoxOutEndPage, "textBoxEndPageOut");
			this.m_TextBoxOutEndPage.Name = "textBoxEndPageOut";
			this.m_TextBoxOutEndPage.TextChanged += new System.EventHandler(this.OnTextBoxOutEndPageTextChanged);
			this.m_TextBoxOutEndPage.Leave += new System.EventHandler(this.OnTextBoxOutEndPageLeave);
			// 
			// m_LabelOut_P2
			// 
			resources.ApplyResources(this.m_LabelOut_P2, "labelToOut");
			this.m_LabelOut_P2.Name = "labelToOut";
			// 
			// m_TextBoxOutStartPage
			// 
			resources.ApplyResources(this.m_TextBoxOutStartPage, "textBoxStartPageOut");
			this.m_TextBoxOutStartPage.Name = "textBoxStartPageOut";
			this.m_TextBoxOutStartPage.TextChanged += new System.EventHandler(this.OnTextBoxOutStartPageTextChanged);
			this.m_TextBoxOutStartPage.Leave += new System.EventHandler(this.OnTextBoxOutStartPageLeave);
			// 
			// m_LabelReplace
			// 
			resources.ApplyResources(this.m_LabelReplace, "labelReplaceWith");
			this.m_LabelReplace.Name = "labelReplaceWith";
			// 
			// m_OpenFileDialog
			// 
			this.m_OpenFileDialog.DefaultExt = "pdf";
			resources.ApplyResources(this.m_OpenFileDialog, "openFileDialog");
			// 
			// DialogReplacePages
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_GroupBoxCurrent);
			this.Controls.Add(this.m_GroupBoxNew);
			this.Name = "DialogReplacePages";
			this.Controls.SetChildIndex(this.m_GroupBoxNew, 0);
			this.Controls.SetChildIndex(this.m_GroupBoxCurrent, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.m_GroupBoxCurrent.ResumeLayout(false);
			this.m_GroupBoxCurrent.PerformLayout();
			this.m_GroupBoxNew.ResumeLayout(false);
			this.m_GroupBoxNew.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public DialogReplacePages()
		{
			//
			// Required for Windows Form Designer support
			//
			m_bShowProgress = false;
			m_bDynamicSynchronization = true;
			m_bInputIsUpdating = false;
			m_refDocuments = null;

			InitializeComponent();
		}

		/// <summary>
		/// Inits dialog.
		/// </summary>
		/// <param name="pRedline">
		/// A reference to the Redline. This should not be NULL.
		/// </param>
		/// <param name="pActiveDocument">
		/// A reference to the active Document. This will be used to extract
		/// pages from or replace pages on the active Document.
		/// </param>
		/// <param name="nCurrentPageIndex">
		/// The 0 based index of the Current Page to add new Pages after or
		/// replace the current page.
		/// </param>
		/// <param name="sFileName">
		/// The FileName of the Document to Open (if the Document is not
		/// already the active Document or otherwise open.
		/// </param>
		/// <returns> 
		/// True if the dialog is constructed ok, false otherwise.
		/// </returns>
		internal bool Init( Redline pRedline, PDF.Document pActiveDocument,
			int nCurrentPageIndex, string sFileName )
		{
			m_bInputIsUpdating = false;
			Text = Mirilix.Redline.Properties.Resources.Transact_Replace_Pages;

			m_oRedline = pRedline;
			m_refDocumentInCurrent = pActiveDocument;
			// The caller's 0-based page index becomes the 1-based number shown, so index 0 starts
			// and ends the range at page 1.
			m_nStartInCurrent = nCurrentPageIndex + 1;
			m_nEndInCurrent = nCurrentPageIndex + 1;
			m_bReplaceContentOnly = false;

			// With no file name given, the user picks one; cancelling the picker makes Init fail
			// before any state needs cleanup.
			if( sFileName == null )
			{
				if( m_OpenFileDialog.ShowDialog( pRedline.ParentForm )
					== DialogResult.OK )
				{
					sFileName = m_OpenFileDialog.FileName;
				}
				else
				{
					return false;
				}
			}

			// A document the application already has open is reused; only otherwise is the file
			// opened into the private collection that Cleanup later closes.
			m_refDocumentInNew = pRedline.Documents[ sFileName ];
			if( m_refDocumentInNew == null )
			{
				try
				{
					m_refDocuments = new Documents();
					DradeZa.Documents.DocumentOpenResultEnu eResult;
					m_refDocumentInNew = m_refDocuments.Open( sFileName,
						out eResult );
				}
				catch( PDF.PDFFileFormateException ePdf )
				{
					PDFUtil.Report.Err( ePdf );
					m_oRedline.DoErrorMessage( ePdf.Message );
					return false;
				}
			}

			// Replacing pages needs assembly rights on the source; when they are denied, Cleanup
			// closes any privately opened copy before Init fails.
			if( m_refDocumentInNew.SecurityEnabled &&
				!m_refDocumentInNew.DocSecurityFlags.CanAssembleDocument )
			{
				StringBuilder sbMessage = new StringBuilder();
				sbMessage.AppendFormat(
					Mirilix.Redline.Properties.Resources.ExtractDuplicatePages01_Assemble,
					Path.GetFileName( m_refDocumentInNew.FileName ) );
				DialogMessage dlgMessage = new DialogMessage( m_oRedline,
					DialogMessage.DialogMessageEnum.Warn,
					sbMessage.ToString() );
				dlgMessage.ShowDialog();
				dlgMessage.Dispose();
				Cleanup();
				return false;
			}

			m_LabelFileIn.Text = "'" +
				Path.GetFileName( m_refDocumentInCurrent.FileName ) + "'";
			m_LabelFileOut.Text = "'" +
				Path.GetFileName( m_refDocumentInNew.FileName ) + "'";

			//Initial for Page Range.
			m_LabelPagesIn.Text = Mirilix.Redline.Properties.Resources.PageBothRNP +
				" " + m_refDocumentInCurrent.DocCatalog.Pages.Count.ToString();
			m_LabelPagesOut.Text = Mirilix.Redline.Properties.Resources.PageBothRNP +
				" " + m_refDocumentInNew.DocCatalog.Pages.Count.ToString();

			m_TextBoxInStartPage.Text = m_nStartInCurrent.ToString();
			m_TextBoxInEndPage.Text = m_nEndInCurrent.ToString();
			m_CheckBoxReplaceContentOnly.Checked = m_bReplaceContentOnly;

			// Seeds the output boxes from the input range while dynamic synchronization is on.
			SetOutputRange();
			m_bDynamicSynchronization = true;

			// The progress dialog drives the work: its process event runs DoProcessOK, its cancel
			// event DoProcessCancel, its close event DoProcessClose.
			m_refDialogProgress = new DialogProgress();
			m_refDialogProgress.OnProgressProcess +=
				new DialogProgress.ProgressProcess( DoProcessOK );
			m_refDialogProgress.OnProgressCancel +=
				new DialogProgress.ProgressProcess( DoProcessCancel );
			m_refDialogProgress.OnProgressClose +=
				new DialogProgress.ProgressProcess( DoProcessClose );

			// This subscription is removed in DoProcessClose, which also runs when the dialog
			// is cancelled.
			m_oRedline.Documents.OnProgressDoc +=
				new Documents.ProgressDocHandler( OnProgressDoc );

			return true;
		}

		#endregion

		/// <summary>
		/// Releases the progress dialog and drops both document references; CloseAll runs only on
		/// the private collection, so documents the application had open stay open.
		/// </summary>
		private void Cleanup()
		{
			//Un-init Progress Window.
			if( m_refDialogProgress != null )
			{
				m_refDialogProgress.Dispose();
			}

			//Un-init the Source Document.
			m_refDocumentInCurrent = null;

			//Un-init the Target Document.
			m_refDocumentInNew = null;
			if( m_refDocuments != null )
			{
				m_refDocuments.CloseAll( false, false );
				m_refDocuments = null;
			}
		}

		/// <summary>
		/// Undoes every subscription made in Init, so a later dialog does not leave stale handlers
		/// on the shared document collection.
		/// </summary>
		private void DoProcessClose()
		{
			m_refDialogProgress.OnProgressProcess -=
				new DialogProgress.ProgressProcess( DoProcessOK );
			m_refDialogProgress.OnProgressCancel -=
				new DialogProgress.ProgressProcess( DoProcessCancel );
			m_refDialogProgress.OnProgressClose -=
				new DialogProgress.ProgressProcess( DoProcessClose );

			m_oRedline.Documents.OnProgressDoc -=
				new Documents.ProgressDocHandler( OnProgressDoc );
		}

		#region User Interface Logic

		/// <summary>
		/// Mirrors the input range onto the source document, clamped to its page count. With 5
		/// source pages and input 4..8, start stays 4 and end becomes 4+8-4=8, clamped to 5; with
		/// input 7..9 the start falls back to 1 and the end becomes 1+2=3. If the input end exceeds
		/// the page count and is below its start, the output end keeps its old value.
		/// </summary>
		private void SetOutputRange()
		{
			if( m_bDynamicSynchronization )
			{
				int nTotalPageNums = m_refDocumentInNew.DocCatalog.Pages.Count;

				if( m_nStartInCurrent <= nTotalPageNums )
					m_nStartOutNew = m_nStartInCurrent;
				else
					m_nStartOutNew = 1;

				if( m_nEndInCurrent <= nTotalPageNums )
					m_nEndOutNew = m_nEndInCurrent;
				else if( m_nEndInCurrent >= m_nStartInCurrent )
				{
					m_nEndOutNew = m_nStartOutNew +
						m_nEndInCurrent - m_nStartInCurrent;
					if( m_nEndOutNew > nTotalPageNums )
					{
						m_nEndOutNew = nTotalPageNums;
					}
				}

				m_TextBoxOutStartPage.Text = m_nStartOutNew.ToString();
				m_TextBoxOutEndPage.Text = m_nEndOutNew.ToString();
			}
		}

		/// <summary>
		/// Parses the typed start page; empty text returns at once so the box can be cleared while
		/// typing, unparsable text is swallowed and keeps the old value, and a number outside
		/// 1..page count is ignored. The box is then rewritten with the stored value, and the end
		/// is raised to match when the start passes it.
		/// </summary>
		private void OnTextBoxInStartPageTextChanged(
			object sender, System.EventArgs e )
		{
			if( !m_bInputIsUpdating )
			{
				int nMyStart = m_nStartInCurrent;
				try
				{
					if( m_TextBoxInStartPage.Text.Length > 0 )
						nMyStart = Int32.Parse( m_TextBoxInStartPage.Text );
					else
						return;
				}
				catch( Exception )
				{}
				int nTotalPageNums = m_refDocumentInCurrent.DocCatalog.Pages.Count;
				if( nMyStart <= nTotalPageNums && nMyStart > 0 )
				{
					m_nStartInCurrent = nMyStart;
				}

				m_bInputIsUpdating = true;
				m_TextBoxInStartPage.Text = m_nStartInCurrent.ToString();
				if( m_nStartInCurrent > m_nEndInCurrent )
				{
					m_nEndInCurrent = m_nStartInCurrent;
					m_TextBoxInEndPage.Text = m_nEndInCurrent.ToString();
				}
				SetOutputRange();
				m_bInputIsUpdating = false;
			}
		}

		/// <summary>
		/// On leaving the box, replaces whatever is left in it, including empty text, with the
		/// stored start page.
		/// </summary>
		private void OnTextBoxInStartPageLeave( object sender, System.EventArgs e )
		{
			if( !m_bInputIsUpdating )
			{
				m_bInputIsUpdating = true;
				m_TextBoxInStartPage.Text = m_nStartInCurrent.ToString();
				SetOutputRange();
				m_bInputIsUpdating = false;
			}
		}

		/// <summary>
		/// Same parsing and range rules as the start box, but the end is not forced up to the start
		/// here; OnbuttonOKClick rejects an end below the start.
		/// </summary>
		private void OnTextBoxInEndPageTextChanged(
			object sender, System.EventArgs e )
		{
			if( !m_bInputIsUpdating )
			{
				int nMyEnd = m_nEndInCurrent;
				try
				{
					if( m_TextBoxInEndPage.Text.Length > 0 )
						nMyEnd = Int32.Parse( m_TextBoxInEndPage.Text );
					else
						return;
				}
				catch( Exception )
				{}
				int nTotalPageNums = m_refDocumentInCurrent.DocCatalog.Pages.Count;
				if( nMyEnd <= nTotalPageNums && nMyEnd > 0 )
				{
					m_nEndInCurrent = nMyEnd;
				}

				m_bInputIsUpdating = true;
				m_TextBoxInEndPage.Text = m_nEndInCurrent.ToString();
				SetOutputRange();
				m_bInputIsUpdating = false;
			}
		}

		private void OnTextBoxInEndPageLeave( object sender, System.EventArgs e )
		{
			if( !m_bInputIsUpdating )
			{
				m_bInputIsUpdating = true;
				m_TextBoxInEndPage.Text = m_nEndInCurrent.ToString();
				SetOutputRange();
				m_bInputIsUpdating = false;
			}
		}

		/// <summary>
		/// Validates against the source document's page count and, unlike the input handlers,
		/// switches off dynamic synchronization so later input edits no longer overwrite the user's
		/// output range.
		/// </summary>
		private void OnTextBoxOutStartPageTextChanged(
			object sender, System.EventArgs e )
		{
			if( !m_bInputIsUpdating )
			{
				int nMyStart = m_nStartOutNew;
				try
				{
					if( m_TextBoxOutStartPage.Text.Length > 0 )
						nMyStart = Int32.Parse( m_TextBoxOutStartPage.Text );
					else
						return;
				}
				catch( Exception )
				{}
				int nTotalPageNums = m_refDocumentInNew.DocCatalog.Pages.Count;
				if( nMyStart <= nTotalPageNums && nMyStart > 0 )
				{
					m_nStartOutNew = nMyStart;
				}

				m_bInputIsUpdating = true;
				m_TextBoxOutStartPage.Text = m_nStartOutNew.ToString();
				if( m_nStartOutNew > m_nEndOutNew )
				{
					m_nEndOutNew = m_nStartOutNew;
					m_TextBoxOutEndPage.Text = m_nEndOutNew.ToString();
				}
				m_bInputIsUpdating = false;
				m_bDynamicSynchronization = false;
			}
		}

		private void OnTextBoxOutStartPageLeave(
			object sender, System.EventArgs e )
		{
			if( !m_bInputIsUpdating )
			{
				m_bInputIsUpdating = true;
				m_TextBoxOutStartPage.Text = m_nStartOutNew.ToString();
				m_bInputIsUpdating = false;
			}
		}

		/// <summary>
		/// Only stores the flag; the equal-length rule for content-only replacement is checked in
		/// OnbuttonOKClick.
		/// </summary>
		private void OnCheckBoxReplaceContentOnlyCheckedChanged(
			object sender, System.EventArgs e )
		{
			if( !m_bInputIsUpdating )
			{
				m_bInputIsUpdating = true;
				m_bReplaceContentOnly = m_CheckBoxReplaceContentOnly.Checked;
				m_bInputIsUpdating = false;
			}
		}

		/// <summary>
		/// Validates the output end against the source page count and turns off dynamic
		/// synchronization; an end below the start is left for OnbuttonOKClick to reject.
		/// </summary>
		private void OnTextBoxOutEndPageTextChanged(
			object sender, System.EventArgs e )
		{
			if( !m_bInputIsUpdating )
			{
				int nMyEnd = m_nEndOutNew;
				try
				{
					if( m_TextBoxOutEndPage.Text.Length > 0 )
						nMyEnd = Int32.Parse( m_TextBoxOutEndPage.Text );
					else
						return;
				}
				catch( Exception )
				{}
				int nTotalPageNums = m_refDocumentInNew.DocCatalog.Pages.Count;
				if( nMyEnd <= nTotalPageNums && nMyEnd > 0 )
				{
					m_nEndOutNew = nMyEnd;
				}

				m_bInputIsUpdating = true;
				m_TextBoxOutEndPage.Text = m_nEndOutNew.ToString();
				m_bInputIsUpdating = false;
				m_bDynamicSynchronization = false;
			}
		}

		private void OnTextBoxOutEndPageLeave( object sender, System.EventArgs e )
		{
			if( !m_bInputIsUpdating )
			{
				m_bInputIsUpdating = true;
				m_TextBoxOutEndPage.Text = m_nEndOutNew.ToString();
				m_bInputIsUpdating = false;
			}
		}

		/// <summary>
		/// Three checks run in order, each keeping the dialog open with DialogResult.None: a
		/// non-empty input range, a non-empty output range, and for content-only replacement equal
		/// page counts (input 2..4 and output 5..7 pass, 5..6 fails). Showing the progress dialog
		/// runs the replace through its process event, and Cleanup follows once it closes.
		/// </summary>
		private void OnbuttonOKClick( object sender, System.EventArgs e )
		{
			m_refDialogProgress.Message = Mirilix.Redline.Properties.Resources.ExtractPages03_Progress;
			m_bShowProgress = false;

			if( m_nEndInCurrent - m_nStartInCurrent + 1 <= 0 )
			{
				DialogMessage dlgMessage =
					new DialogMessage( m_oRedline,
					DialogMessage.DialogMessageEnum.Msg );
				dlgMessage.Statement = Mirilix.Redline.Properties.Resources.ReplacePages01_ErrorPageRange;
				dlgMessage.ShowDialog( this );
				this.DialogResult = DialogResult.None;
				return;
			}

			if( m_nEndOutNew - m_nStartOutNew + 1 <= 0 )
			{
				DialogMessage dlgMessage =
					new DialogMessage( m_oRedline,
					DialogMessage.DialogMessageEnum.Msg );
				dlgMessage.Statement = Mirilix.Redline.Properties.Resources.ReplacePages02_ErrorPageRange;
				dlgMessage.ShowDialog( this );
				this.DialogResult = DialogResult.None;
				return;
			}

			if( m_bReplaceContentOnly &&
				( m_nEndInCurrent - m_nStartInCurrent ) !=
				( m_nEndOutNew - m_nStartOutNew ) )
			{
				DialogMessage dlgMessage =
					new DialogMessage( m_oRedline,
					DialogMessage.DialogMessageEnum.Msg );
				dlgMessage.Statement = Mirilix.Redline.Properties.Resources.ReplacePages03_ErrorPageRange;
				dlgMessage.ShowDialog( this );
				this.DialogResult = DialogResult.None;
				return;
			}

			m_refDialogProgress.Message = String.Format(
				Mirilix.Redline.Properties.Resources.ReplacePages11_Progress,
				Path.GetFileName( m_refDocumentInCurrent.FileName ) );
			m_refDialogProgress.ShowDialog( this );
			Cleanup();
		}

		/// <summary>
		/// Converts the 1-based inclusive ranges to 0-based index lists, so input 2..4 becomes [1,
		/// 2, 3].
		/// </summary>
		private void DoProcessOK()
		{
			List<int> indicesToReplace = new List<int>();
			for( int i = m_nStartInCurrent - 1; i < m_nEndInCurrent; i++ )
			{
				indicesToReplace.Add( i );
			}

			List<int> extractedIndicesToReplaceWith = new List<int>();
			for( int i = m_nStartOutNew - 1; i < m_nEndOutNew; i++ )
			{
				extractedIndicesToReplaceWith.Add( i );
			}


			// The replace runs inside one transaction; the finally block commits it only when
			// OnReplacePages reported success and otherwise cancels it, including when an
			// exception escapes.
			m_refDocumentInCurrent.TransactionStart(
				Mirilix.Redline.Properties.Resources.Transact_Replace_Pages,
				PDF.DocTransRebuildEnum.Forced );
			try
			{
				m_bShowProgress = false;
				m_bShowProgress = OnReplacePages( m_refDocumentInCurrent,
					indicesToReplace, m_refDocumentInNew,
					extractedIndicesToReplaceWith, m_bReplaceContentOnly,
					s_nProgressIdma );
			}
			finally
			{
				if( m_bShowProgress )
					m_refDocumentInCurrent.TransactionEnd();
				else
					m_refDocumentInCurrent.TransactionCancelInvoke( m_oRedline, true );
			}

		}

		/// <summary>
		/// Marks the dialog result as cancelled and clears the success flag.
		/// </summary>
		private void DoProcessCancel()
		{
			DialogResult = DialogResult.Cancel;
			m_bShowProgress = false;
		}

		/// <summary>
		/// Forwards only progress tagged with this dialog's id to the progress bar.
		/// </summary>
		private void OnProgressDoc( PDF.Document Doc, float percent, int nIdma )
		{
			if( nIdma == s_nProgressIdma )
			{
				m_refDialogProgress.Progress = percent;
			}
		}
		#endregion

		#region PDF Operation Logic

		/// <summary>
		/// Returns false without changes when either document or index list is null or empty, and
		/// reports any exception and returns false. Full replacement deletes the target pages, then
		/// inserts the source pages at the first removed index, which is the lowest because the
		/// list is built ascending; content-only replacement hands both lists to
		/// PageReplaceContent.
		/// </summary>
		private static bool OnReplacePages( PDF.Document docDoc,
			List<int> nlPageIndices, PDF.Document docDocIn,
			List<int> nlPageIndicesIn,
			bool bReplaceContentOnly, int nIdma )
		{
			try
			{
				if( docDoc == null || nlPageIndices == null ||
					nlPageIndices.Count == 0 || docDocIn == null ||
					nlPageIndicesIn == null || nlPageIndicesIn.Count == 0 )
				{
					return false;
				}

				int nPageIndex = nlPageIndices[ 0 ];

				if( bReplaceContentOnly )
				{
					docDoc.DocCatalog.PageReplaceContent( nlPageIndices,
						docDocIn, nlPageIndicesIn, nIdma );
				}
				else
				{
					DialogDeletePages.OnDeletePages( docDoc, nlPageIndices,
						true );

					docDoc.DocCatalog.PageInsert( nPageIndex, docDocIn,
						nlPageIndicesIn, false, false, false, nIdma );
				}
				return true;
			}
			catch( Exception eTmp )
			{
				PDFUtil.Report.Err( eTmp );
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Cancel unsubscribes the handlers and releases resources directly, since no progress run
		/// took place.
		/// </summary>
		private void OnbuttonCancelClick( object sender, System.EventArgs e )
		{
			DoProcessClose();
			Cleanup();
		}
	}
}
