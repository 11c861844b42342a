using System.Windows.Forms;
using System.ComponentModel;

namespace Mirilix.Framework.Dialogs.PageSets {
	/// <summary>
	/// A page pairs a user control with the text and state the parent view shows for it. The view
	/// owns the list of pages and drives the virtual hooks below.
	/// </summary>
	public class Page {
		PageView m_pPageView = null;
		UserControl m_pUserControl = null;

		string m_sInstructionText = null;
		string m_sDescriptionText = null;

		bool m_bPageEnabled = false;
		bool m_bDirty = false;

		/// <summary>
		/// Creates a new page with the specified control and parent
		/// </summary>
		/// <param name="pPageView">A Mirilix.Framework.Dialogs.PageSets.PageView that will parent the page</param>
		/// <param name="pUserControl">A user control that is the UI of the page</param>
		public Page(PageView pPageView, UserControl pUserControl) {
			// Pages start enabled; PageEnabled is only stored here and nothing in the view reads
			// it.
			PageEnabled = true;

			PageView = pPageView;
			UserControl = pUserControl;
		}

		/// <summary>
		/// A Mirilix.Framework.Dialogs.PageSets.PageView that will parent the page
		/// </summary>
		[Browsable(false)]
		public PageView PageView {
			get { return m_pPageView; }
			private set { m_pPageView = value; }
		}

		/// <summary>
		/// A user control that is the UI of the page
		/// </summary>
		[Browsable(false)]
		public UserControl UserControl {
			get { return m_pUserControl; }
			private set { m_pUserControl = value; }
		}

		/// <summary>
		/// The title of the page
		/// </summary>
		[Browsable(false)]
		public virtual string Title {
			// The title is the control's Name, so renaming the page renames the control. A null
			// UserControl makes this throw.
			get { return UserControl.Name; }
			set { UserControl.Name = value; }
		}

		/// <summary>
		/// The instructional text of the page
		/// </summary>
		[Browsable(false)]
		public virtual string InstructionText {
			get { return m_sInstructionText; }
			set { m_sInstructionText = value; }
		}

		/// <summary>
		/// The descriptional of the page
		/// </summary>
		[Browsable(false)]
		public virtual string DescriptionText {
			get { return m_sDescriptionText; }
			set { m_sDescriptionText = value; }
		}

		/// <summary>
		/// Determines whether or not the page is enabled
		/// </summary>
		[Browsable(false)]
		public virtual bool PageEnabled {
			get { return m_bPageEnabled; }
			set { m_bPageEnabled = value; }
		}

		/// <summary>
		/// Determines whether or not the page has unsaved changes
		/// </summary>
		[Browsable(false)]
		public bool Dirty {
			// Only HandleApplyRequest clears this flag; the page sets it when its data changes,
			// then the view's EvaluateDirtyFlag updates Apply.
			get { return m_bDirty; }
			set { m_bDirty = value; }
		}

		/// <summary>
		/// Event called when the page is added to a parent
		/// </summary>
		public virtual void OnLoad() {
		}

		/// <summary>
		/// Event called when the page is removed from a parent
		/// </summary>
		public virtual void OnUnLoad() {
		}

		/// <summary>
		/// Event fired upon entrance to the page
		/// </summary>
		public virtual void OnEnter() {
		}

		/// <summary>
		/// Event fired when the page becomes visible
		/// </summary>
		public virtual void OnShow() {
		}

		/// <summary>
		/// Event fired when the page is no longer visible
		/// </summary>
		public virtual void OnHide() {
		}

		/// <summary>
		/// Event fired when the next button on the its parent has been clicked
		/// </summary>
		/// <returns>true if the event is sucessfully handled</returns>
		public virtual bool OnNext() {
			// Returning false from these hooks vetoes the action; the defaults never veto.
			return true;
		}

		/// <summary>
		/// Event fired when the back button on the its parent has been clicked
		/// </summary>
		/// <returns>true if the event is sucessfully handled</returns>
		public virtual bool OnBack() {
			return true;
		}

		/// <summary>
		/// Event fired when the cancel button on the its parent has been clicked
		/// </summary>
		/// <returns>true if the event is sucessfully handled</returns>
		public virtual bool OnCancel() {
			return true;
		}

		/// <summary>
		/// Event fired when the apply button on the its parent has been clicked
		/// </summary>
		/// <returns>true if the event is sucessfully handled</returns>
		public virtual bool OnApply() {
			// A false return stops the apply loop, leaves every page dirty and keeps the dialog
			// open on OK.
			return true;
		}

	}
}
