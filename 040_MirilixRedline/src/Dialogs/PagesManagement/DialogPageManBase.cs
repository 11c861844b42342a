/*
 * Adds page-range selection to the base dialog. It keeps a list of document items, each a document
 * with its page range, and an index of the current one. Init must run before the controls are
 * used: it seeds the list from the active document or from the page-range picker, and every
 * handler then reads and writes the current item. UpdatePageRangeText copies that item into the
 * radio buttons, text boxes and page-count label, while the text box and radio handlers write user
 * input back, using m_bDisableUpdates so their own writes to the boxes do not re-enter them.
 * CleanUp releases the list and closes any temporary documents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using DradeZa;
using Mirilix.Utilities.Brand;

using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
	public class DialogPageManBase : Dialog
	{

		#region Public Variables

        /// <summary>
        /// Set while a handler writes the page text boxes itself, so the TextChanged and Leave
        /// handlers this triggers return without acting.
        /// </summary>
        protected bool m_bDisableUpdates;
        /// <summary>
        /// Whether Init may open the page-range picker when no active document is given; the
        /// constructor sets it to true.
        /// </summary>
        protected bool m_bShowPageRange;

        /// <summary>
        /// The item the controls show and edit; UpdatePageRangeText and the handlers need it to be
        /// non-null.
        /// </summary>
        protected PageRangeDocItem m_oCurrentDocItem;

        private List<PageRangeDocItem> m_cDocumentPageRange;
        /// <summary>
        /// Position of the current item in m_cDocumentPageRange, moved by DocItemNext,
        /// DocItemPrevious and the picker.
        /// </summary>
        private int m_nDocumentIndex;
        /// <summary>
        /// Created on the first read of TmpDocuments.
        /// </summary>
        private Documents m_oTmpDocuments;
        #endregion

        #region Controls

        /// <summary>
        /// This class's own designer container, separate from the base class's and disposed in this
        /// class's Dispose override.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected System.Windows.Forms.Label labelPagesOf;
		protected System.Windows.Forms.TextBox textBoxEndPage;
		protected System.Windows.Forms.Label labelPageTo;
		protected System.Windows.Forms.TextBox textBoxStartPage;
        protected System.Windows.Forms.RadioButton radioButtonPages;
        protected System.Windows.Forms.RadioButton radioButtonSelectedPages;
		protected System.Windows.Forms.RadioButton radioButtonAllPages2;
		protected System.Windows.Forms.RadioButton radioButtonCurrentPage;
		protected System.Windows.Forms.RadioButton radioButtonCurrentView;

		#endregion

		#region Constructors

		public DialogPageManBase()
		{
			m_oCurrentDocItem = null;
			m_cDocumentPageRange = null;
			m_nDocumentIndex = 0;
            m_oTmpDocuments = null;
		    m_bShowPageRange = true;
			InitializeComponent();
		}

		#endregion

		#region Initialization
		
		/// <summary>
		/// Starts a fresh item list on each call. An active document becomes the only item, keeping
		/// the selected pages and active page passed in; otherwise the picker fills the list.
		/// </summary>
		internal virtual bool Init(Redline pRedline, DradeZa.Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
		{
			this.m_oRedline = pRedline;

			this.m_cDocumentPageRange = new List<PageRangeDocItem>();
			this.m_nDocumentIndex = 0;
			
			if (pActiveDocument != null)
			{
				//current document
				this.m_oCurrentDocItem = new PageRangeDocItem(pActiveDocument, pSelectedPages, pActivePage);
				this.m_cDocumentPageRange.Add(this.m_oCurrentDocItem);
			}
			else if(this.m_bShowPageRange == true)
			{
                // The Redline object is passed as the picker's owner window; if the picker returns
                // false, Init returns false.
                if (!ShowPageRange(this.m_oRedline, true, false))
					return false;
			}

			// With no active document and the picker turned off, no item exists, the controls keep
			// their designed state and Init still returns true.
			if (this.m_oCurrentDocItem != null)
			{
				UpdatePageRangeText(false);
			}

			return true;
		}

		protected virtual void RefreshDisplay()
		{
			UpdatePageRangeText(false);
		}

        /// <summary>
        /// The picker edits m_cDocumentPageRange and m_nDocumentIndex in place; on success the item
        /// at the returned index becomes current, on failure the current item is left as it was.
        /// SecurityCheck is handed over as the per-document test.
        /// </summary>
        protected bool ShowPageRange(IWin32Window pHandle, bool pOpenDialog, bool pShowCurrentPageAndView)
		{
			DialogPageRange dlg = new DialogPageRange();

            if (dlg.Show(pHandle, this.m_oRedline, this.TmpDocuments, this.m_cDocumentPageRange, ref this.m_nDocumentIndex, pOpenDialog, this.Text, pShowCurrentPageAndView, SecurityCheck))
			{
				this.m_oCurrentDocItem = this.m_cDocumentPageRange[this.m_nDocumentIndex];
				return true;
			}

			return false;
		}

	    /// <summary>
	    /// The default test requires the document to allow assembly; subclasses override it to
	    /// apply another rule.
	    /// </summary>
	    protected virtual bool SecurityCheck(Document pDoc)
	    {
	        return pDoc.DocSecurityFlags.CanAssembleDocument;
	    }

		/// <summary>
		/// The Selected Pages button is enabled only when the item has a selected-page list, and is
		/// then labelled with those pages collapsed into ranges; pForceSelected checks it whatever
		/// the stored type. Without that list a SelectedPages type shows as All Pages. CurrentPage
		/// and CurrentView match no case, so the radio buttons keep their state for those types.
		/// </summary>
		protected void UpdatePageRangeText(bool pForceSelected)
		{
			//update page range radio buttons
			if (this.m_oCurrentDocItem.SelectedPages != null)
			{
				this.radioButtonSelectedPages.Enabled = true;

				this.radioButtonSelectedPages.Text = FormsUtil.ParsePageListToRanges(m_oCurrentDocItem.SelectedPages, Properties.Resources.SELECTED_PAGES_DEFAULT + " (", ")");

				if (pForceSelected)
				{
					this.radioButtonSelectedPages.Checked = true;
				}
				else
				{
					switch (this.m_oCurrentDocItem.PageRangeType)
					{
						case PageRangeDocItem.PageRangeEnum.AllPages:
							this.radioButtonAllPages2.Checked = true;
							break;
						case PageRangeDocItem.PageRangeEnum.PageRange:
							this.radioButtonPages.Checked = true;
							break;
						case PageRangeDocItem.PageRangeEnum.SelectedPages:
							this.radioButtonSelectedPages.Checked = true;
							break;
					}
				}
			}
			else
			{
				this.radioButtonSelectedPages.Enabled = false;
				this.radioButtonSelectedPages.Text = Properties.Resources.SELECTED_PAGES_DEFAULT;

				switch (this.m_oCurrentDocItem.PageRangeType)
				{
					case PageRangeDocItem.PageRangeEnum.AllPages:
						this.radioButtonAllPages2.Checked = true;
						break;
					case PageRangeDocItem.PageRangeEnum.PageRange:
						this.radioButtonPages.Checked = true;
						break;
					case PageRangeDocItem.PageRangeEnum.SelectedPages:
						this.radioButtonAllPages2.Checked = true;
						break;
				}
			}        
			
			//update page from and to
			this.textBoxStartPage.Text = this.m_oCurrentDocItem.StartPage.ToString();
			this.textBoxEndPage.Text = this.m_oCurrentDocItem.EndPage.ToString();

			//update doc page numbering
			this.labelPagesOf.Text = Properties.Resources.PAGE_COUNT_PRE + " " + this.m_oCurrentDocItem.Document.DocCatalog.Pages.Count;
		}

		#endregion

		#region Accessors

		/// <summary>
		/// Read creates an empty set on demand; the setter closes every document in the old set
		/// before storing the new one.
		/// </summary>
		protected DradeZa.Documents TmpDocuments
		{
            get
            {
                if (this.m_oTmpDocuments == null)
                {
                    this.m_oTmpDocuments = new Documents();
                }

                return this.m_oTmpDocuments;
            }
            set 
            {
                if (this.m_oTmpDocuments != null)
                {
                    this.m_oTmpDocuments.CloseAll(false, true);
                }

                this.m_oTmpDocuments = value;
            }
		}

		protected int DocItemIndex
		{
			get
			{
				return this.m_nDocumentIndex;
			}

		}

		/// <summary>
		/// Steps to the next item only when one exists and refreshes the controls for it; at the
		/// end of the list it returns false and changes nothing. DocItemPrevious mirrors this at
		/// the start.
		/// </summary>
		protected bool DocItemNext()
		{
			if (this.DocItemListCanGoNext)
			{
				this.m_nDocumentIndex++;
				this.m_oCurrentDocItem = this.m_cDocumentPageRange[this.m_nDocumentIndex];
				this.UpdatePageRangeText(false);
				return true;
			}

			return false;
		}

		protected bool DocItemPrevious()
		{
			if (this.DocItemListCanGoPrevious)
			{
				this.m_nDocumentIndex--;
				this.m_oCurrentDocItem = this.m_cDocumentPageRange[this.m_nDocumentIndex];
				this.UpdatePageRangeText(false);
				return true;
			}

			return false;
		}

		protected int DocItemListCount
		{
			get
			{
				return this.m_cDocumentPageRange.Count;
			}
		}

		protected bool DocItemListCanGoNext
		{
			get
			{
				// With one item Count - 1 is 0, so index 0 gives false; an empty list gives -1 and
				// also false.
				return this.m_nDocumentIndex < this.m_cDocumentPageRange.Count - 1;
			}
		}

		protected bool DocItemListCanGoPrevious
		{
			get
			{
				return this.m_nDocumentIndex > 0;
			}
		}

		protected List<PageRangeDocItem> DocItemList
		{
			get
			{
				return this.m_cDocumentPageRange;
			}
		}
		#endregion

		#region Functions

		/// <summary>
		/// Drops the list and the current item, so Init must run again before the controls or the
		/// DocItem members are used. CleanupDocuments runs before the temporary documents are
		/// closed so a subclass can still reach them.
		/// </summary>
		protected virtual void CleanUp()
		{
			m_oCurrentDocItem = null;
			m_cDocumentPageRange = null;
			m_nDocumentIndex = 0;
			
			if (m_oTmpDocuments != null)
			{
				CleanupDocuments();

				m_oTmpDocuments.CloseAll(true, false);
				m_oTmpDocuments = null;
			}
		}

		protected virtual void CleanupDocuments()
		{

		}

		/// <summary>
		/// The new item starts with no selected pages and active page 0 and is appended at the end
		/// of the list; neither overload changes m_nDocumentIndex.
		/// </summary>
		protected void SetCurrentDocument(DradeZa.Document pDoc, bool pReplaceCurrent)
		{
			if (pReplaceCurrent)
			{
				m_cDocumentPageRange.Remove(m_oCurrentDocItem);
			}
			m_oCurrentDocItem = new PageRangeDocItem(pDoc, null, 0);
			m_cDocumentPageRange.Add(m_oCurrentDocItem);
			UpdatePageRangeText(false);
		}

		/// <summary>
		/// A page from another document replaces the current item with a new one that selects just
		/// that page; a page from the same document only replaces the selected-page list.
		/// </summary>
		protected void SetCurrentDocument(DradeZa.Page pPage)
		{		
			List<int> selectedPages = new List<int>();
			selectedPages.Add(pPage.Index);

			if (m_oCurrentDocItem.Document != pPage.Doc)
			{
				m_cDocumentPageRange.Remove(m_oCurrentDocItem);
				m_oCurrentDocItem = new PageRangeDocItem(pPage.Doc, selectedPages, pPage.Index);
				m_cDocumentPageRange.Add(m_oCurrentDocItem);
			}
			else
			{
				m_oCurrentDocItem.SelectedPages = selectedPages;
			}

			// Checking this button runs radioButtonPages_CheckedChanged, which stores
			// SelectedPages as the type before the refresh below.
			this.radioButtonSelectedPages.Checked = true;
			UpdatePageRangeText(false);
		}

		#endregion

		#region Helpers

		#region Events

		/// <summary>
		/// Shared CheckedChanged handler for all five radio buttons, so it runs for the button
		/// losing its check as well as the one gaining it; each run stores the type of whichever
		/// button is checked. The start and end boxes are editable only while Pages is checked.
		/// </summary>
		protected void radioButtonPages_CheckedChanged(object sender, System.EventArgs e)
		{
			this.textBoxStartPage.Enabled = this.radioButtonPages.Checked;
			this.textBoxEndPage.Enabled = this.radioButtonPages.Checked;
			
			if(this.radioButtonAllPages2.Checked)
			{
				this.m_oCurrentDocItem.PageRangeType = PageRangeDocItem.PageRangeEnum.AllPages;
			}
			else if(this.radioButtonSelectedPages.Checked)
			{
				this.m_oCurrentDocItem.PageRangeType = PageRangeDocItem.PageRangeEnum.SelectedPages;
			}
			else if(radioButtonPages.Checked)
			{
                this.m_oCurrentDocItem.PageRangeType = PageRangeDocItem.PageRangeEnum.PageRange;
			}
			else if(this.radioButtonCurrentPage.Checked)
			{				
				this.m_oCurrentDocItem.PageRangeType = PageRangeDocItem.PageRangeEnum.CurrentPage;
			}
			else if(this.radioButtonCurrentView.Checked)
			{
				this.m_oCurrentDocItem.PageRangeType = PageRangeDocItem.PageRangeEnum.CurrentView;
			}

			RefreshDisplay();
		}

		/// <summary>
		/// Empty text is ignored so the box can be cleared while typing. Text that fails to parse
		/// leaves realPageNum at the stored start page, and a number outside 1 to the page count is
		/// not stored; either way both boxes are rewritten from the item under the guard. For a
		/// 10-page document with start page 1, typing a 2 after it gives 12, which is rejected, and
		/// the box shows 1 again.
		/// </summary>
		private void textBoxStartPage_TextChanged(object sender, System.EventArgs e)
		{
			if(!this.m_bDisableUpdates)
			{
				int realPageNum = this.m_oCurrentDocItem.StartPage;
				try
				{
					if(this.textBoxStartPage.Text.Length > 0)
					{
						realPageNum = System.Int32.Parse(this.textBoxStartPage.Text);
					}
					else
					{
						return;
					}
				}
				catch(Exception){}

				if(realPageNum <= this.m_oCurrentDocItem.Document.DocCatalog.Pages.Count && realPageNum > 0)
				{
					this.m_oCurrentDocItem.StartPageSet(realPageNum, true);
				}

				this.m_bDisableUpdates = true;
				this.textBoxStartPage.Text = this.m_oCurrentDocItem.StartPage.ToString();
				this.textBoxEndPage.Text = this.m_oCurrentDocItem.EndPage.ToString();

				this.RefreshDisplay();
				this.m_bDisableUpdates = false;
			}
		}

		/// <summary>
		/// On leaving, the box is reset to the stored start page, which discards empty or rejected
		/// text.
		/// </summary>
		private void textBoxStartPage_Leave(object sender, System.EventArgs e)
		{
			if(!this.m_bDisableUpdates && m_oCurrentDocItem != null)
			{
				this.m_bDisableUpdates = true;
				this.textBoxStartPage.Text = this.m_oCurrentDocItem.StartPage.ToString();

				this.RefreshDisplay();
				this.m_bDisableUpdates = false;
			}
	
		}

		/// <summary>
		/// Same checks as the start box, but EndPageSet gets false as its second argument while
		/// typing, where the Leave handler passes true; only the end box is rewritten.
		/// </summary>
		private void textBoxEndPage_TextChanged(object sender, System.EventArgs e)
		{
			if(!this.m_bDisableUpdates)
			{
				int realPageNum = this.m_oCurrentDocItem.EndPage;
				try
				{
					if(this.textBoxEndPage.Text.Length > 0)
					{
						realPageNum = System.Int32.Parse(this.textBoxEndPage.Text);
					}
					else
					{
						return;
					}
				}
				catch(Exception){}

				if(realPageNum <= this.m_oCurrentDocItem.Document.DocCatalog.Pages.Count && realPageNum > 0)
				{
					this.m_oCurrentDocItem.EndPageSet(realPageNum, false);
				}

				this.m_bDisableUpdates = true;
				this.textBoxEndPage.Text = this.m_oCurrentDocItem.EndPage.ToString();

				this.RefreshDisplay();
				this.m_bDisableUpdates = false;
			}
		}

		/// <summary>
		/// Applies the typed end page again on leaving, with true as the second argument. Empty
		/// text leaves the box as it is and clears the guard before returning.
		/// </summary>
		private void textBoxEndPage_Leave(object sender, System.EventArgs e)
		{
			if(!this.m_bDisableUpdates && m_oCurrentDocItem != null)
			{
				this.m_bDisableUpdates = true;

				int realPageNum = this.m_oCurrentDocItem.EndPage;
				try
				{
					if(this.textBoxEndPage.Text.Length > 0)
					{
						realPageNum = System.Int32.Parse(this.textBoxEndPage.Text);
					}
					else
					{
						this.m_bDisableUpdates = false;
						return;
					}
				}
				catch(Exception){}

				if(realPageNum <= this.m_oCurrentDocItem.Document.DocCatalog.Pages.Count && realPageNum > 0)
				{
					this.m_oCurrentDocItem.EndPageSet(realPageNum, true);
				}

				this.textBoxEndPage.Text = this.m_oCurrentDocItem.EndPage.ToString();

				this.RefreshDisplay();
				this.m_bDisableUpdates = false;
			}
		}

        /// <summary>
        /// Index of the starting page
        /// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal int TheStartPage
		{
			// Converts the item's 1-based start page to a 0-based index, and the setter converts
			// back: index 0 stores page 1. TheEndPage does the same for the end page.
			get 
			{
				return this.m_oCurrentDocItem.StartPage - 1;
			}
			set 
			{
                this.m_oCurrentDocItem.StartPageSet(value + 1, true);
			}
		}

        /// <summary>
        /// Index of the ending page
        /// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal int TheEndPage
		{
			get 
			{
				return this.m_oCurrentDocItem.EndPage - 1;
			}
			set 
			{
				this.m_oCurrentDocItem.EndPageSet(value + 1, true);
			}
		}

		protected List<int> GetPagesList()
		{
			return this.m_oCurrentDocItem.Pages;
		}

		/// <summary>
		/// When focus is in a page box, closing is cancelled and focus is moved off that box so its
		/// Leave handler applies and normalises the text; the user must close again. For the end
		/// box focus goes to the start box and back, so the end box regains focus.
		/// </summary>
		private void dialogPageManBase_FormClosing(object sender, FormClosingEventArgs e)
		{
			if(this.ActiveControl == this.textBoxEndPage)
			{
				e.Cancel = true;
				this.DialogResult = DialogResult.None;
				this.textBoxStartPage.Focus();
				this.textBoxEndPage.Focus();
			}
			if (this.ActiveControl == this.textBoxStartPage)
			{
				e.Cancel = true;
				this.DialogResult = DialogResult.None;
				this.textBoxEndPage.Focus();
			}
			
		}

		#endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPageManBase));
            this.labelPagesOf = new System.Windows.Forms.Label();
            this.textBoxEndPage = new System.Windows.Forms.TextBox();
            this.labelPageTo = new System.Windows.Forms.Label();
            this.textBoxStartPage = new System.Windows.Forms.TextBox();
            this.radioButtonPages = new System.Windows.Forms.RadioButton();
            this.radioButtonSelectedPages = new System.Windows.Forms.RadioButton();
            this.radioButtonAllPages2 = new System.Windows.Forms.RadioButton();
            this.radioButtonCurrentPage = new System.Windows.Forms.RadioButton();
            this.radioButtonCurrentView = new System.Windows.Forms.RadioButton();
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
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            this.labelPagesOf.Name = "labelPagesOf";
            // 
            // textBoxEndPage
            // 
            resources.ApplyResources(this.textBoxEndPage, "textBoxEndPage");
            this.textBoxEndPage.Name = "textBoxEndPage";
            this.textBoxEndPage.Leave += new System.EventHandler(this.textBoxEndPage_Leave);
            this.textBoxEndPage.TextChanged += new System.EventHandler(this.textBoxEndPage_TextChanged);
            // 
            // labelPageTo
            // 
            resources.ApplyResources(this.labelPageTo, "labelPageTo");
            this.labelPageTo.Name = "labelPageTo";
            // 
            // textBoxStartPage
            // 
            resources.ApplyResources(this.textBoxStartPage, "textBoxStartPage");
            this.textBoxStartPage.Name = "textBoxStartPage";
            this.textBoxStartPage.Leave += new System.EventHandler(this.textBoxStartPage_Leave);
            this.textBoxStartPage.TextChanged += new System.EventHandler(this.textBoxStartPage_TextChanged);
            // 
            // radioButtonPages
            // 
            resources.ApplyResources(this.radioButtonPages, "radioButtonPages");
            this.radioButtonPages.Name = "radioButtonPages";
            this.radioButtonPages.UseVisualStyleBackColor = true;
            this.radioButtonPages.CheckedChanged += new System.EventHandler(this.radioButtonPages_CheckedChanged);
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            this.radioButtonSelectedPages.AutoEllipsis = true;
            this.radioButtonSelectedPages.Name = "radioButtonSelectedPages";
            this.radioButtonSelectedPages.UseVisualStyleBackColor = true;
            this.radioButtonSelectedPages.CheckedChanged += new System.EventHandler(this.radioButtonPages_CheckedChanged);
            // 
            // radioButtonAllPages2
            // 
            resources.ApplyResources(this.radioButtonAllPages2, "radioButtonAllPages2");
            this.radioButtonAllPages2.Checked = true;
            this.radioButtonAllPages2.Name = "radioButtonAllPages2";
            this.radioButtonAllPages2.TabStop = true;
            this.radioButtonAllPages2.UseVisualStyleBackColor = true;
            this.radioButtonAllPages2.CheckedChanged += new System.EventHandler(this.radioButtonPages_CheckedChanged);
            // 
            // radioButtonCurrentPage
            // 
            resources.ApplyResources(this.radioButtonCurrentPage, "radioButtonCurrentPage");
            this.radioButtonCurrentPage.Name = "radioButtonCurrentPage";
            this.radioButtonCurrentPage.TabStop = true;
            this.radioButtonCurrentPage.UseVisualStyleBackColor = true;
            this.radioButtonCurrentPage.CheckedChanged += new System.EventHandler(this.radioButtonPages_CheckedChanged);
            // 
            // radioButtonCurrentView
            // 
            resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
            this.radioButtonCurrentView.Name = "radioButtonCurrentView";
            this.radioButtonCurrentView.TabStop = true;
            this.radioButtonCurrentView.UseVisualStyleBackColor = true;
            this.radioButtonCurrentView.CheckedChanged += new System.EventHandler(this.radioButtonPages_CheckedChanged);
            // 
            // DialogPageManBase
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.radioButtonAllPages2);
            this.Controls.Add(this.labelPagesOf);
            this.Controls.Add(this.textBoxEndPage);
            this.Controls.Add(this.labelPageTo);
            this.Controls.Add(this.textBoxStartPage);
            this.Controls.Add(this.radioButtonPages);
            this.Controls.Add(this.radioButtonSelectedPages);
            this.Controls.Add(this.radioButtonCurrentPage);
            this.Controls.Add(this.radioButtonCurrentView);
            this.Name = "DialogPageManBase";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.dialogPageManBase_FormClosing);
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentPage, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.Controls.SetChildIndex(this.radioButtonPages, 0);
            this.Controls.SetChildIndex(this.textBoxStartPage, 0);
            this.Controls.SetChildIndex(this.labelPageTo, 0);
            this.Controls.SetChildIndex(this.textBoxEndPage, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.radioButtonAllPages2, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#endregion		
	}
}
