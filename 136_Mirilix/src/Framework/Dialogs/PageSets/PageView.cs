using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Framework.Dialogs.PageSets {
	/// <summary>
	/// Base form holding the pages and the shared buttons and labels. Subclasses register their
	/// controls through the Initialize methods; until then those properties are null.
	/// </summary>
	public class PageView : Form {
		bool m_bWalkthroughVisible = false;
		#region Properties

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool WalkthroughVisible {
			get { return m_bWalkthroughVisible; }
			set { m_bWalkthroughVisible = value; }
		}
		#endregion

		List<Page> m_lstPages = null;
		private bool _headerBarVisible = false;

		/// <summary>
		/// Creates a new PageView
		/// </summary>
		public PageView() {
			Pages = new List<Page>();
		}

		/// <summary>
		/// Initilized registered components associated with the wizeard functionality
		/// </summary>
		/// <param name="pBack"></param>
		/// <param name="pNext"></param>
		/// <param name="pCancel"></param>
		public void InitializeWizardComponents(Button pNext, Button pBack, Button pCancel) {
			Next = pNext;
			Back = pBack;
			Cancel = pCancel;
		}

		/// <summary>
		/// Initilized registered components associated with the tab set functionality
		/// </summary>
		/// <param name="pOK"></param>
		/// <param name="pCancel"></param>
		/// <param name="pApply"></param>
		public void InitializeTabSetComponents(Button pOK, Button pCancel, Button pApply) {
			// Next and Back stay null in the tab-set setup, so only tab-set code may rely on OK,
			// Cancel and Apply.
			OK = pOK;
			Cancel = pCancel;
			Apply = pApply;
		}

		/// <summary>
		/// Initilized registered components associated with the view
		/// </summary>
		/// <param name="pWalkthrough"></param>
		/// <param name="pInstruction"></param>
		/// <param name="pDescription"></param>
		public void InitializeViewComponents(Panel pWalkthrough, Label pInstruction, Label pDescription) {
			Walkthrough = pWalkthrough;
			Instruction = pInstruction;
			Description = pDescription;
		}

		#region Properties

		/// <summary>
		/// The pages attached to this PageView
		/// </summary>
		[Browsable(false)]
		public List<Page> Pages {
			get { return m_lstPages; }
			private set { m_lstPages = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool FooterSeparatorBarVisible {
			get { return _headerBarVisible; }
			set { _headerBarVisible = value; }
		}

		#endregion

		/// <summary>
		/// Method designed to auto size the{
		/// view to the largest of the pages.
		/// </summary>
		public virtual void AutoSizeView() {
			// Max throws on an empty list, so at least one page must exist before sizing. Every
			// page takes the largest width and height, e.g. 300x200 and 250x260 both become
			// 300x260.
			int nX = Pages.Max(pPage => pPage.UserControl.Width);
			int nY = Pages.Max(pPage => pPage.UserControl.Height);

			foreach (Page pPage in Pages) {
				pPage.UserControl.Size = new Size(nX, nY);
			}

			// The walkthrough panel sits above the pages, so its height is added only to the form
			// height.
			nY += (Walkthrough != null ? Walkthrough.Height : 0);
			ClientSize = new Size(nX, nY);
		}		

		#region UI Elements

		Panel m_pWalkthrough = null;
		Label m_lblInstruction = null;
		Label m_lblDescription = null;

		/// <summary>
		/// The walkthrough panel
		/// </summary>
		[Browsable(false)]
		public Panel Walkthrough {
			get { return m_pWalkthrough; }
			protected set { m_pWalkthrough = value; }
		}

		/// <summary>
		/// The instructional walkthough text
		/// </summary>
		[Browsable(false)]
		public Label Instruction {
			get { return m_lblInstruction; }
			protected set { m_lblInstruction = value; }
		}

		/// <summary>
		/// The descriptional walkthought text
		/// </summary>
		[Browsable(false)]
		public Label Description {
			get { return m_lblDescription; }
			protected set { m_lblDescription = value; }
		}
		#endregion


		#region Dirty Flag Management

		/// <summary>
		/// Determines whether or not any page is dirty
		/// </summary>
		[Browsable(false)]
		public virtual bool Dirty {
			// True if any page is dirty; with no pages it is false.
			get { return !m_lstPages.TrueForAll(pPage => !pPage.Dirty); }
		}

		/// <summary>
		/// Evaluates the dirty flag of the page sets and determines the apply button state as necessary
		/// </summary>
		public virtual void EvaluateDirtyFlag() {
			// Throws if Apply was never registered.
			Apply.Enabled = Dirty;
		}

		/// <summary>
		/// Handles a request to save and apply page data
		/// </summary>
		/// <returns>true if the apply process was successful</returns>
		protected virtual bool HandleApplyRequest() {

			// All pages apply before any flag is cleared, so a failure leaves earlier pages
			// applied but still marked dirty.
			foreach (Page pPage in m_lstPages) {
				if (!pPage.OnApply())
					return false;
			}

			foreach (Page pPage in m_lstPages) {
				pPage.Dirty = false;
			}

			return true;
		}
		#endregion

		#region Control Buttons

		Button m_pOK = null;
		Button m_pCancel = null;
		Button m_pApply = null;
		Button m_pNext = null;
		Button m_pBack = null;

		/// <summary>
		/// The OK button
		/// </summary>
		[Browsable(false)]
		public Button OK {
			get { return m_pOK; }
			protected set { m_pOK = value; }
		}

		/// <summary>
		/// The cancel button
		/// </summary>
		[Browsable(false)]
		public Button Cancel {
			get { return m_pCancel;}
			protected set { m_pCancel = value; }
		}

		/// <summary>
		/// The apply button
		/// </summary>
		[Browsable(false)]
		public Button Apply {
			get { return m_pApply; }
			protected set { m_pApply = value; }
		}

		/// <summary>
		/// The next button
		/// </summary>
		[Browsable(false)]
		public Button Next {
			get { return m_pNext; }
			protected set { m_pNext = value; }
		}

		/// <summary>
		/// The back button
		/// </summary>
		[Browsable(false)]
		public Button Back {
			get { return m_pBack; }
			protected set { m_pBack = value; }
		}
		#endregion


		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageView));
			this.SuspendLayout();
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "PageView";
			this.ResumeLayout(false);

		}
	}
}
