/*
 * Provides the toolbar shown above a PDF package tab, with a left panel holding the preview and
 * file-management buttons and a right panel holding the profile, document properties and security
 * buttons. The constructor builds the controls, hides the editing buttons in Reader mode, caches
 * the document view manager and subscribes to security policy updates. RefreshDisplay reads the
 * active tab header; when it is a PDFPackageTabHeaderControl, it sets the lock icon from the
 * document's passwords and enables buttons from the selected rows and the edit permission. Each
 * button handler looks up the same active tab and forwards to its PdfPanel. OnResize divides the
 * bar's width between the two panels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Windows;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tools;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.PackageTab;

using Mirilix.Framework;
using static Mirilix.Framework.Dialogs.DialogDocumentProperties;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.View.PackageView;

using Mirilix.Utilities.GUI.Support;

using DradeZa;

namespace Mirilix.Windows.View.NavBar
{
	using static Mirilix.Framework.Redline;
	/// <summary>
	/// A navbar specific to the PDF Package tab.
	/// </summary>
	public class PDFPackageNavBar : ANavBar
	{
		/// <summary>
		/// Local reference to the current Document View Manager
		/// </summary>
		private MainWorkspaceContainerControl documentViewManager;

		/// <summary>
		/// Required designer variable
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Panel that contains the package tab specific toolstrip.
		/// </summary>
		private System.Windows.Forms.Panel panelRight;

		/// <summary>
		/// Tool bar that contains all the buttons used to navigate through the PDF package.
		/// </summary>
		private ColorUtil.MirilixToolStrip toolStripNavigation;

		/// <summary>
		/// Button used to get access to the profiles.
		/// </summary>
		private NorraReltripSplitButton toolStripSplitButtonProfiles;

		/// <summary>
		/// Buttons used to show document properties.
		/// </summary>
		private System.Windows.Forms.ToolStripButton toolStripButtonDocumentProperties;

		/// <summary>
		/// Button used to get access to the document security of the currently open file attachment.
		/// </summary>
		private NorraReltripSplitButton toolStripSplitButtonSecurity;

		/// <summary>
		/// Menu item to show the document security of the currently open file attachment.
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem documentSecurityToolStripMenuItem;

		/// <summary>
		/// Menu item to change the document permissions of the currently open file.
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem changePermissionsToolStripMenuItem;

		/// <summary>
		/// Panel that contains the package mode tool strip.
		/// </summary>
		private System.Windows.Forms.Panel panelLeft;

		/// <summary>
		/// Tool bar that controls the different modes associate with this display.
		/// </summary>
		private ColorUtil.MirilixToolStrip toolStripModes;

		/// <summary>
		/// Buttons used to control the different modes associated with this display.
		/// </summary>
		private System.Windows.Forms.ToolStripButton toolStripButtonOpenFile;
		private System.Windows.Forms.ToolStripButton toolStripButtonSaveFileAs;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddFile;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddFolder;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddNewFolder;
		private System.Windows.Forms.ToolStripButton toolStripButtonRemoveFile;
		/// <summary>
		/// RefreshDisplay enables these two from the panel's CanDoLargerPreview and
		/// CanDoSmallerPreview.
		/// </summary>
		private System.Windows.Forms.ToolStripButton toolStripButtonLargerPreview;
		private System.Windows.Forms.ToolStripButton toolStripButtonSmallerPreview;
		/// <summary>
		/// RefreshDisplay never changes this button's Enabled state, so it stays clickable even
		/// when no package tab is active.
		/// </summary>
		private System.Windows.Forms.ToolStripButton toolStripButtonHome;

		#region Constructors
		/// <summary>
		/// Constructor of the PDFPackageNavBar
		/// </summary>
		public PDFPackageNavBar()
		{
			InitializeComponent();

			// Reader mode hides the four editing buttons but removes the profiles button from the
			// strip entirely, which is why ProfileButton returns null in that mode.
			if (Revu.Application.Reader)
			{
				this.toolStripButtonAddFile.Visible = false;
				this.toolStripButtonAddFolder.Visible = false;
				this.toolStripButtonAddNewFolder.Visible = false;
				this.toolStripButtonRemoveFile.Visible = false;
				this.toolStripNavigation.Items.Remove(this.toolStripSplitButtonProfiles);
			}

			// Both strips get the same scaling, renderer and overflow drop-down colour; a
			// transparent background lets the bar's own colour show behind them.
			this.toolStripModes.ImageScalingSize = FormsUtil.ImageScalingSize;
			this.toolStripModes.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
			this.toolStripModes.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			this.toolStripModes.BackColor = System.Drawing.Color.Transparent;

			this.toolStripNavigation.ImageScalingSize = FormsUtil.ImageScalingSize;
			this.toolStripNavigation.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
			this.toolStripNavigation.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			this.toolStripNavigation.BackColor = System.Drawing.Color.Transparent;

			// The security button starts with the unlocked icon until RefreshDisplay works out the
			// real state from the active document.
			ColorUtil.UpdateSplitButton(this.toolStripSplitButtonSecurity);
			this.SetLockImage(LockImageEnu.Unlock);

			// Cached once here; every handler below reaches the active tab through this reference.
			this.documentViewManager = Revu.Application.DockContainer.DocumentViewManager;
			Revu.Application.DocSecurityPolicyManager.OnUpdated += this.OnSecurityPoliciesUpdated;
		}
		#endregion Constructors

		/// <summary>
		/// Reapplies the colour-dependent settings of the navigation strip and the security split
		/// button after a colour change.
		/// </summary>
		protected internal override void OnColorUpdate()
		{
			base.OnColorUpdate();

			this.toolStripNavigation.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			ColorUtil.UpdateSplitButton(this.toolStripSplitButtonSecurity);
		}

		/// <summary>
		/// Runs on the policy manager's OnUpdated event so the security drop-down follows policy
		/// changes.
		/// </summary>
		private void OnSecurityPoliciesUpdated()
		{
			this.UpdateSecurityPolicies();
		}

		/// <summary>
		/// Returns null in Reader mode to match the constructor's removal of the button from the
		/// strip.
		/// </summary>
		internal override ToolStripSplitButton ProfileButton
		{
			get
			{
				if (Revu.Application.Reader)
				{
					return null;
				}
				return this.toolStripSplitButtonProfiles;
			}
		}

		/// <summary>
		/// The Ctrl+L shortcut text is appended to every tooltip; the default case leaves the
		/// current image and tooltip unchanged.
		/// </summary>
		internal void SetLockImage(LockImageEnu lockImage)
		{
			string shortcut = String.Format(" ({0}+L)", Constants.KeyCtrl);

			switch (lockImage)
			{
				default:
					break;
				case LockImageEnu.Unlock:
					this.toolStripSplitButtonSecurity.Image = Resources.lock_unlock;
					this.toolStripSplitButtonSecurity.ToolTipText = Resources.StrNoSecurity + shortcut;
					break;
				case LockImageEnu.Open:
					this.toolStripSplitButtonSecurity.Image = Resources.lock_blue;
					this.toolStripSplitButtonSecurity.ToolTipText = Resources.StrPasswordRequiredToOpenPDF + shortcut;
					break;
				case LockImageEnu.Owner:
					this.toolStripSplitButtonSecurity.Image = Resources.lock_gold;
					this.toolStripSplitButtonSecurity.ToolTipText = Resources.StrPermissionSetOnPDF + shortcut;
					break;
				case LockImageEnu.Both:
					this.toolStripSplitButtonSecurity.Image = Resources.lock_red;
					this.toolStripSplitButtonSecurity.ToolTipText = Resources.StrBothPasswordRequiredToOpenAndPermissionsSetOnPDF + shortcut;
					break;
			}
		}

		internal override void RefreshDisplay()
		{
			// The as cast gives null when the active tab is not a package tab, and that case falls
			// through to disabling every button below.
			PDFPackageTabHeaderControl packageTab = this.documentViewManager.ActiveWorkspaceControl.ActiveTabHeader as PDFPackageTabHeaderControl;
			if (packageTab != null)
			{
				DradeZa.Document document = packageTab.Document;
				// A user password gives Open, or Both when an owner password is also set or the
				// document is remote; with no user password, an owner password or remote document
				// gives Owner. For example, user password plus remote gives Both.
				if (document.SecurityUserPasswordSet)
				{
					if (document.SecurityOwnerPasswordSet || document.IsRemote)
					{
						this.SetLockImage(LockImageEnu.Both);
					}
					else
					{
						this.SetLockImage(LockImageEnu.Open);
					}
				}
				else if (document.SecurityOwnerPasswordSet || document.IsRemote)
				{
					this.SetLockImage(LockImageEnu.Owner);
				}
				else
				{
					this.SetLockImage(LockImageEnu.Unlock);
				}

				List<FARow> selectedRows = packageTab.SelectedItems;
				bool hasSelection = (selectedRows.Count > 0);
				// True only for exactly one selected row that is a package folder; two selected
				// folders give false.
				bool isSingleFolder = ((selectedRows.Count == 1) && selectedRows[0].IsPackageFolder);
				bool canEdit = document.DocSecurityFlags.CanEdit;
				// Becomes true if any selected row is a file attachment; later rows cannot reset
				// it.
				bool hasFileAttachment = false;
				if (selectedRows != null)
				{
					foreach (FARow row in selectedRows)
					{
						if (row.IsFileAttachment)
						{
							hasFileAttachment = true;
						}
					}
				}

				this.toolStripButtonAddFile.Enabled = canEdit;
				this.toolStripButtonAddFolder.Enabled = canEdit;
				this.toolStripButtonAddNewFolder.Enabled = canEdit;
				// Open is enabled for any selected attachment or a single selected folder; for
				// example, one attachment plus one folder still enables it.
				this.toolStripButtonOpenFile.Enabled = ((hasFileAttachment) ? true : isSingleFolder);
				this.toolStripButtonSaveFileAs.Enabled = hasFileAttachment;
				// Remove needs at least one selected row and edit permission on the document.
				this.toolStripButtonRemoveFile.Enabled = ((!hasSelection) ? false : canEdit);
				this.toolStripButtonSmallerPreview.Enabled = packageTab.PdfPanel.CanDoSmallerPreview;
				this.toolStripButtonLargerPreview.Enabled = packageTab.PdfPanel.CanDoLargerPreview;
				// Returns early so the disable-all block below runs only when no package tab is
				// active.
				return;
			}

			// With no package tab active, every button that RefreshDisplay manages is disabled.
			this.toolStripButtonAddFile.Enabled = false;
			this.toolStripButtonAddFolder.Enabled = false;
			this.toolStripButtonAddNewFolder.Enabled = false;
			this.toolStripButtonOpenFile.Enabled = false;
			this.toolStripButtonSaveFileAs.Enabled = false;
			this.toolStripButtonRemoveFile.Enabled = false;
			this.toolStripButtonSmallerPreview.Enabled = false;
			this.toolStripButtonLargerPreview.Enabled = false;
		}

		/// <summary>
		/// Sizes each panel to its strip's preferred size, and the bar's height follows the modes
		/// strip.
		/// </summary>
		public override void UpdateSizes()
		{
			this.panelLeft.Width = this.toolStripModes.PreferredSize.Width;
			this.panelRight.Width = this.toolStripNavigation.PreferredSize.Width;

			this.panelLeft.Height = this.toolStripModes.PreferredSize.Height;
			this.panelRight.Height = this.toolStripNavigation.PreferredSize.Height;

			this.Height = this.toolStripModes.PreferredSize.Height;
		}

		/// <summary>
		/// The right panel takes priority: it gets its preferred width capped at the bar's width,
		/// and the left panel gets what remains. For example, width 300, navigation preferred 120
		/// and modes preferred 250 give right 120 and left 180. Width 100 with navigation preferred
		/// 120 gives right 100, left 16, then the last check cuts right to 84.
		/// </summary>
		private void OnResize(object sender, System.EventArgs e)
		{
			if (this.panelRight.Width != this.toolStripNavigation.PreferredSize.Width)
			{
				Size navigationSize = this.toolStripNavigation.PreferredSize;
				if (navigationSize.Width < this.Width)
				{
					this.panelRight.Width = this.toolStripNavigation.PreferredSize.Width;
				}
				else
				{
					this.panelRight.Width = this.Width;
				}
			}
			if ((this.panelLeft.Width + this.panelRight.Width) > this.Width)
			{
				// The 16-pixel floor keeps part of the modes strip visible even when the panels
				// then overflow, and the final check below shrinks the right panel to make up the
				// difference.
				this.panelLeft.Width = Math.Max(this.Width - this.panelRight.Width, 16);
			}
			else if (this.panelLeft.Width != this.toolStripModes.PreferredSize.Width)
			{
				Size modesSize = this.toolStripModes.PreferredSize;
				if ((modesSize.Width + this.panelRight.Width) < this.Width)
				{
					this.panelLeft.Width = this.toolStripModes.PreferredSize.Width;
				}
				else
				{
					this.panelLeft.Width = this.Width - this.panelRight.Width;
				}
			}
			// Makes sure the two panels together never exceed the bar's width.
			if (this.panelRight.Width > (this.Width - this.panelLeft.Width))
			{
				this.panelRight.Width = (this.Width - this.panelLeft.Width);
			}
		}

		/// <summary>
		/// Rebuilds the security drop-down as the two designer menu items, then a separator when
		/// policies exist, then one item per policy name. Example: names "", "A", "B" drop the
		/// empty first entry; the fixed count becomes 3, later items are removed, a separator is
		/// added if missing, then A and B are appended.
		/// </summary>
		internal void UpdateSecurityPolicies()
		{
			ToolStripSplitButton securityButton = this.toolStripSplitButtonSecurity;
			if (securityButton == null)
			{
				return;
			}

			List<string> policyNames = Revu.Application.DocSecurityPolicyManager.DocSecurityPolicyNames;
			// Only an empty first name is dropped; empty names later in the list still become menu
			// items.
			if ((policyNames.Count > 0) && String.IsNullOrEmpty(policyNames[0]))
			{
				policyNames.RemoveAt(0);
			}

			// With policies the separator at index 2 is kept; with none the count is 2, so the
			// separator is removed as well.
			int fixedItemCount = ((policyNames.Count > 0) ? 3 : 2);
			while (securityButton.DropDown.Items.Count > fixedItemCount)
			{
				securityButton.DropDown.Items.RemoveAt(fixedItemCount);
			}

			if ((policyNames.Count > 0) && (securityButton.DropDown.Items.Count == 2))
			{
				securityButton.DropDown.Items.Add(new ToolStripSeparator());
			}

			foreach (string policyName in policyNames)
			{
				ToolStripMenuItem policyItem = new ToolStripMenuItem(policyName);
				policyItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
				// Every policy item shares the manager's OnSetSecurity handler.
				policyItem.Click += Revu.Application.DocSecurityPolicyManager.OnSetSecurity;
				securityButton.DropDownItems.Add(policyItem);
			}
		}

		private void OnProfilesButtonClick(object sender, EventArgs e)
		{
			this.DoProfileClick();
		}

		/// <summary>
		/// The general tab is shown here, while the security button and its menu item both open the
		/// security tab.
		/// </summary>
		private void OnDocumentPropertiesClick(object sender, EventArgs e)
		{
			Core.ShowDocumentProperties(DialogDocumentPropertiesTab.general);
		}

		private void OnSecurityButtonClick(object sender, EventArgs e)
		{
			Core.ShowDocumentProperties(DialogDocumentPropertiesTab.security);
		}

		private void OnDocumentSecurityClick(object sender, EventArgs e)
		{
			Core.ShowDocumentProperties(DialogDocumentPropertiesTab.security);
		}

		private void OnChangePermissionsClick(object sender, EventArgs e)
		{
			Revu.Application.DocumentChangeSecurity(false);
		}

		/// <summary>
		/// This and the handlers below do nothing unless the active tab is a package tab, and then
		/// forward the action to its PdfPanel.
		/// </summary>
		private void OnOpenFileClick(object sender, EventArgs e)
		{
			PDFPackageTabHeaderControl packageTab = this.documentViewManager.ActiveWorkspaceControl.ActiveTabHeader as PDFPackageTabHeaderControl;
			if (packageTab != null)
			{
				packageTab.PdfPanel.OpenRows();
			}
		}

		private void OnSaveFileAsClick(object sender, EventArgs e)
		{
			PDFPackageTabHeaderControl packageTab = this.documentViewManager.ActiveWorkspaceControl.ActiveTabHeader as PDFPackageTabHeaderControl;
			if (packageTab != null)
			{
				packageTab.PdfPanel.SaveFileAttachments();
			}
		}

		private void OnAddFileClick(object sender, EventArgs e)
		{
			PDFPackageTabHeaderControl packageTab = this.documentViewManager.ActiveWorkspaceControl.ActiveTabHeader as PDFPackageTabHeaderControl;
			if (packageTab != null)
			{
				packageTab.PdfPanel.AddFileAttachments(new string[] { });
			}
		}

		private void OnAddFolderClick(object sender, EventArgs e)
		{
			PDFPackageTabHeaderControl packageTab = this.documentViewManager.ActiveWorkspaceControl.ActiveTabHeader as PDFPackageTabHeaderControl;
			if (packageTab != null)
			{
				packageTab.PdfPanel.AddExistingFolder();
			}
		}

		private void OnAddNewFolderClick(object sender, EventArgs e)
		{
			PDFPackageTabHeaderControl packageTab = this.documentViewManager.ActiveWorkspaceControl.ActiveTabHeader as PDFPackageTabHeaderControl;
			if (packageTab != null)
			{
				packageTab.PdfPanel.CreateNewFolder();
			}
		}

		private void OnRemoveFileClick(object sender, EventArgs e)
		{
			PDFPackageTabHeaderControl packageTab = this.documentViewManager.ActiveWorkspaceControl.ActiveTabHeader as PDFPackageTabHeaderControl;
			if (packageTab != null)
			{
				packageTab.PdfPanel.RemoveRows();
			}
		}

		private void OnLargerPreviewClick(object sender, EventArgs e)
		{
			PDFPackageTabHeaderControl packageTab = this.documentViewManager.ActiveWorkspaceControl.ActiveTabHeader as PDFPackageTabHeaderControl;
			if (packageTab != null)
			{
				packageTab.PdfPanel.LargerPreview();
			}
		}

		private void OnSmallerPreviewClick(object sender, EventArgs e)
		{
			PDFPackageTabHeaderControl packageTab = this.documentViewManager.ActiveWorkspaceControl.ActiveTabHeader as PDFPackageTabHeaderControl;
			if (packageTab != null)
			{
				packageTab.PdfPanel.SmallerPreview();
			}
		}

		private void OnHomeClick(object sender, EventArgs e)
		{
			PDFPackageTabHeaderControl packageTab = this.documentViewManager.ActiveWorkspaceControl.ActiveTabHeader as PDFPackageTabHeaderControl;
			if (packageTab != null)
			{
				packageTab.PdfPanel.Home();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed, otherwise false.</param>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container only during explicit disposal, not from the
			// finalizer path.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Generated Code

		/// <summary>
		/// Required method for the designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(PDFPackageNavBar));
			this.panelRight = new System.Windows.Forms.Panel();
			this.toolStripNavigation = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
			this.toolStripSplitButtonProfiles = new Mirilix.Utilities.GUI.Support.NorraReltripSplitButton();
			this.toolStripButtonDocumentProperties = new System.Windows.Forms.ToolStripButton();
			this.toolStripSplitButtonSecurity = new Mirilix.Utilities.GUI.Support.NorraReltripSplitButton();
			this.documentSecurityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.changePermissionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panelLeft = new System.Windows.Forms.Panel();
			this.toolStripModes = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
			this.toolStripButtonHome = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonSmallerPreview = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonLargerPreview = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonOpenFile = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonSaveFileAs = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAddFile = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAddFolder = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAddNewFolder = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonRemoveFile = new System.Windows.Forms.ToolStripButton();
			this.panelRight.SuspendLayout();
			this.toolStripNavigation.SuspendLayout();
			this.panelLeft.SuspendLayout();
			this.toolStripModes.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelRight
			// 
			this.panelRight.Controls.Add(this.toolStripNavigation);
			resources.ApplyResources(this.panelRight, "panelRight");
			this.panelRight.Name = "panelRight";
			// 
			// toolStripNavigation
			// 
			resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
			this.toolStripNavigation.GripMargin = new System.Windows.Forms.Padding(1);
			this.toolStripNavigation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSplitButtonProfiles,
            this.toolStripButtonDocumentProperties,
            this.toolStripSplitButtonSecurity});
			this.toolStripNavigation.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolStripNavigation.MinimumSize = new System.Drawing.Size(0, 26);
			this.toolStripNavigation.Name = "toolStripNavigation";
			// 
			// toolStripSplitButtonProfiles
			// 
			this.toolStripSplitButtonProfiles.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripSplitButtonProfiles.Image = global::Mirilix.Windows.Properties.Resources.profile;
			resources.ApplyResources(this.toolStripSplitButtonProfiles, "toolStripSplitButtonProfiles");
			this.toolStripSplitButtonProfiles.Name = "toolStripSplitButtonProfiles";
			this.toolStripSplitButtonProfiles.ButtonClick += this.OnProfilesButtonClick;
			// 
			// toolStripButtonDocumentProperties
			// 
			this.toolStripButtonDocumentProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonDocumentProperties.Image = global::Mirilix.Windows.Properties.Resources.document_properties;
			resources.ApplyResources(this.toolStripButtonDocumentProperties, "toolStripButtonDocumentProperties");
			this.toolStripButtonDocumentProperties.Name = "toolStripButtonDocumentProperties";
			this.toolStripButtonDocumentProperties.Click += this.OnDocumentPropertiesClick;
			// 
			// toolStripSplitButtonSecurity
			// 
			this.toolStripSplitButtonSecurity.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripSplitButtonSecurity.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.documentSecurityToolStripMenuItem,
            this.changePermissionsToolStripMenuItem});
			resources.ApplyResources(this.toolStripSplitButtonSecurity, "toolStripSplitButtonSecurity");
			this.toolStripSplitButtonSecurity.Name = "toolStripSplitButtonSecurity";
			this.toolStripSplitButtonSecurity.ButtonClick += this.OnSecurityButtonClick;
			// 
			// documentSecurityToolStripMenuItem
			// 
			this.documentSecurityToolStripMenuItem.Name = "documentSecurityToolStripMenuItem";
			resources.ApplyResources(this.documentSecurityToolStripMenuItem, "documentSecurityToolStripMenuItem");
			this.documentSecurityToolStripMenuItem.Click += this.OnDocumentSecurityClick;
			// 
			// changePermissionsToolStripMenuItem
			// 
			this.changePermissionsToolStripMenuItem.Name = "changePermissionsToolStripMenuItem";
			resources.ApplyResources(this.changePermissionsToolStripMenuItem, "changePermissionsToolStripMenuItem");
			this.changePermissionsToolStripMenuItem.Click += this.OnChangePermissionsClick;
			// 
			// panelLeft
			// 
			this.panelLeft.Controls.Add(this.toolStripModes);
			resources.ApplyResources(this.panelLeft, "panelLeft");
			this.panelLeft.Name = "panelLeft";
			// 
			// toolStripModes
			// 
			resources.ApplyResources(this.toolStripModes, "toolStripModes");
			this.toolStripModes.GripMargin = new System.Windows.Forms.Padding(1);
			this.toolStripModes.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripModes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHome,
            this.toolStripButtonSmallerPreview,
            this.toolStripButtonLargerPreview,
            this.toolStripButtonOpenFile,
            this.toolStripButtonSaveFileAs,
            this.toolStripButtonAddFile,
            this.toolStripButtonAddFolder,
            this.toolStripButtonAddNewFolder,
            this.toolStripButtonRemoveFile});
			this.toolStripModes.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolStripModes.MinimumSize = new System.Drawing.Size(0, 26);
			this.toolStripModes.Name = "toolStripModes";
			// 
			// toolStripButtonHome
			// 
			this.toolStripButtonHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonHome.Image = global::Mirilix.Windows.Properties.Resources.webtab_home;
			resources.ApplyResources(this.toolStripButtonHome, "toolStripButtonHome");
			this.toolStripButtonHome.Name = "toolStripButtonHome";
			this.toolStripButtonHome.Click += this.OnHomeClick;
			// 
			// toolStripButtonSmallerPreview
			// 
			this.toolStripButtonSmallerPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonSmallerPreview.Image = global::Mirilix.Windows.Properties.Resources.size_decrease;
			resources.ApplyResources(this.toolStripButtonSmallerPreview, "toolStripButtonSmallerPreview");
			this.toolStripButtonSmallerPreview.Name = "toolStripButtonSmallerPreview";
			this.toolStripButtonSmallerPreview.Click += this.OnSmallerPreviewClick;
			// 
			// toolStripButtonLargerPreview
			// 
			this.toolStripButtonLargerPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonLargerPreview.Image = global::Mirilix.Windows.Properties.Resources.size_increase;
			resources.ApplyResources(this.toolStripButtonLargerPreview, "toolStripButtonLargerPreview");
			this.toolStripButtonLargerPreview.Name = "toolStripButtonLargerPreview";
			this.toolStripButtonLargerPreview.Click += this.OnLargerPreviewClick;
			// 
			// toolStripButtonOpenFile
			// 
			this.toolStripButtonOpenFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonOpenFile.Image = global::Mirilix.Windows.Properties.Resources.open;
			resources.ApplyResources(this.toolStripButtonOpenFile, "toolStripButtonOpenFile");
			this.toolStripButtonOpenFile.Name = "toolStripButtonOpenFile";
			this.toolStripButtonOpenFile.Click += this.OnOpenFileClick;
			// 
			// toolStripButtonSaveFileAs
			// 
			this.toolStripButtonSaveFileAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonSaveFileAs.Image = global::Mirilix.Windows.Properties.Resources.save;
			resources.ApplyResources(this.toolStripButtonSaveFileAs, "toolStripButtonSaveFileAs");
			this.toolStripButtonSaveFileAs.Name = "toolStripButtonSaveFileAs";
			this.toolStripButtonSaveFileAs.Click += this.OnSaveFileAsClick;
			// 
			// toolStripButtonAddFile
			// 
			this.toolStripButtonAddFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonAddFile.Image = global::Mirilix.Windows.Properties.Resources.plus;
			resources.ApplyResources(this.toolStripButtonAddFile, "toolStripButtonAddFile");
			this.toolStripButtonAddFile.Name = "toolStripButtonAddFile";
			this.toolStripButtonAddFile.Click += this.OnAddFileClick;
			// 
			// toolStripButtonAddFolder
			// 
			this.toolStripButtonAddFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonAddFolder.Image = global::Mirilix.Windows.Properties.Resources.add_folder;
			resources.ApplyResources(this.toolStripButtonAddFolder, "toolStripButtonAddFolder");
			this.toolStripButtonAddFolder.Name = "toolStripButtonAddFolder";
			this.toolStripButtonAddFolder.Click += this.OnAddFolderClick;
			// 
			// toolStripButtonAddNewFolder
			// 
			this.toolStripButtonAddNewFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonAddNewFolder.Image = global::Mirilix.Windows.Properties.Resources.file_access_new_folder;
			resources.ApplyResources(this.toolStripButtonAddNewFolder, "toolStripButtonAddNewFolder");
			this.toolStripButtonAddNewFolder.Name = "toolStripButtonAddNewFolder";
			this.toolStripButtonAddNewFolder.Click += this.OnAddNewFolderClick;
			// 
			// toolStripButtonRemoveFile
			// 
			this.toolStripButtonRemoveFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonRemoveFile.Image = global::Mirilix.Windows.Properties.Resources.delete;
			resources.ApplyResources(this.toolStripButtonRemoveFile, "toolStripButtonRemoveFile");
			this.toolStripButtonRemoveFile.Name = "toolStripButtonRemoveFile";
			this.toolStripButtonRemoveFile.Click += this.OnRemoveFileClick;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panelLeft);
			this.Controls.Add(this.panelRight);
			this.Name = "PDFPackageNavBar";
			this.Resize += this.OnResize;
			this.panelRight.ResumeLayout(false);
			this.panelRight.PerformLayout();
			this.toolStripNavigation.ResumeLayout(false);
			this.toolStripNavigation.PerformLayout();
			this.panelLeft.ResumeLayout(false);
			this.panelLeft.PerformLayout();
			this.toolStripModes.ResumeLayout(false);
			this.toolStripModes.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion Generated Code
		
	}
}
