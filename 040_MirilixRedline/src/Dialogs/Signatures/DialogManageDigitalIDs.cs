/*
 * Lists the digital IDs of a DigitalIDManager in a ListView and lets the user add, inspect,
 * delete, export and log in to them. Load opens the manager and fills the list, Refresh closes and
 * reopens it, and FormClosing closes it unless opening failed. Each row's Tag holds its
 * ADigitalID, and the PFX context menu's Tag holds the right-clicked row, which the menu handlers
 * read. A ReadOnly open mode hides or disables delete, appearance management and browsing.
 */
namespace Mirilix.Redline.Dialogs.Signatures
{
	using Mirilix.Redline;
	using Mirilix.Redline.Properties;
	using Mirilix.Redline.Support.Security;
	using Mirilix.Utilities.GUI.Support;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Security.Cryptography.X509Certificates;
	using System.Windows.Forms;

	public class DialogManageDigitalIDs : Dialog
	{
		private IContainer components;
		private GroupBox groupBoxIdentity;
		private ListView listView;
		private Button buttonAdd;
		private Button buttonProperties;
		private Button buttonRefresh;
		private Button buttonDelete;
		private Button buttonExport;
		private Button buttonManageAppearances;
		private ColumnHeader columnHeaderName;
		private Label labelUsage;
		private Label labelCountryRegion;
		private Label labelEmailAddress;
		private Label labelIssuedBy;
		private Label labelOrganizationName;
		private Label labelValidFrom;
		private Label labelOrganizationalUnit;
		private Label labelValidTo;
		private Label labelValidToValue;
		private Label labelValidFromValue;
		private Label labelIssuedByValue;
		private Label labelUsageValue;
		private Label labelName;
		private Label labelCountryRegionValue;
		private Label labelEmailAddressValue;
		private Label labelOrganizationNameValue;
		private Label labelOrganizationalUnitValue;
		private Label labelNameValue;
		private ColumnHeader columnHeaderLocation;
		private ToolTip toolTip;
		private ColumnHeader columnHeaderStatus;
		private ContextMenuStrip contextMenuStripPFX;
		private ToolStripMenuItem loginToolStripMenuItem;
		private ToolStripMenuItem logoutToolStripMenuItem;
		private ToolStripMenuItem browseToolStripMenuItem;
		private ToolStripMenuItem changePasswordToolStripMenuItem;
		private DigitalIDManager m_oDigitalIDManager;
		/// <summary>
		/// Set when Open fails, so that CloseManager never calls Close on a manager that was not
		/// opened.
		/// </summary>
		private bool m_bOpenFailed;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The list has three columns, name, location and status, so later code rewrites
		/// SubItems[1] for location and SubItems[2] for status.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageDigitalIDs));
			this.groupBoxIdentity = new System.Windows.Forms.GroupBox();
			this.labelValidToValue = new System.Windows.Forms.Label();
			this.labelValidFromValue = new System.Windows.Forms.Label();
			this.labelIssuedByValue = new System.Windows.Forms.Label();
			this.labelUsageValue = new System.Windows.Forms.Label();
			this.labelCountryRegionValue = new System.Windows.Forms.Label();
			this.labelEmailAddressValue = new System.Windows.Forms.Label();
			this.labelOrganizationNameValue = new System.Windows.Forms.Label();
			this.labelOrganizationalUnitValue = new System.Windows.Forms.Label();
			this.labelNameValue = new System.Windows.Forms.Label();
			this.labelValidTo = new System.Windows.Forms.Label();
			this.labelValidFrom = new System.Windows.Forms.Label();
			this.labelIssuedBy = new System.Windows.Forms.Label();
			this.labelUsage = new System.Windows.Forms.Label();
			this.labelCountryRegion = new System.Windows.Forms.Label();
			this.labelEmailAddress = new System.Windows.Forms.Label();
			this.labelOrganizationName = new System.Windows.Forms.Label();
			this.labelOrganizationalUnit = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.listView = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderLocation = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderStatus = new System.Windows.Forms.ColumnHeader();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonProperties = new System.Windows.Forms.Button();
			this.buttonRefresh = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonExport = new System.Windows.Forms.Button();
			this.buttonManageAppearances = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.contextMenuStripPFX = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.loginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.logoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.browseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.changePasswordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBoxIdentity.SuspendLayout();
			this.contextMenuStripPFX.SuspendLayout();
			base.SuspendLayout();
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			resources.ApplyResources(this.groupBoxIdentity, "groupBoxIdentity");
			this.groupBoxIdentity.Controls.Add(this.labelValidToValue);
			this.groupBoxIdentity.Controls.Add(this.labelValidFromValue);
			this.groupBoxIdentity.Controls.Add(this.labelIssuedByValue);
			this.groupBoxIdentity.Controls.Add(this.labelUsageValue);
			this.groupBoxIdentity.Controls.Add(this.labelCountryRegionValue);
			this.groupBoxIdentity.Controls.Add(this.labelEmailAddressValue);
			this.groupBoxIdentity.Controls.Add(this.labelOrganizationNameValue);
			this.groupBoxIdentity.Controls.Add(this.labelOrganizationalUnitValue);
			this.groupBoxIdentity.Controls.Add(this.labelNameValue);
			this.groupBoxIdentity.Controls.Add(this.labelValidTo);
			this.groupBoxIdentity.Controls.Add(this.labelValidFrom);
			this.groupBoxIdentity.Controls.Add(this.labelIssuedBy);
			this.groupBoxIdentity.Controls.Add(this.labelUsage);
			this.groupBoxIdentity.Controls.Add(this.labelCountryRegion);
			this.groupBoxIdentity.Controls.Add(this.labelEmailAddress);
			this.groupBoxIdentity.Controls.Add(this.labelOrganizationName);
			this.groupBoxIdentity.Controls.Add(this.labelOrganizationalUnit);
			this.groupBoxIdentity.Controls.Add(this.labelName);
			this.groupBoxIdentity.Name = "groupBoxIdentity";
			this.groupBoxIdentity.TabStop = false;
			this.labelValidToValue.AutoEllipsis = true;
			resources.ApplyResources(this.labelValidToValue, "labelValidToValue");
			this.labelValidToValue.Name = "labelValidToValue";
			this.labelValidFromValue.AutoEllipsis = true;
			resources.ApplyResources(this.labelValidFromValue, "labelValidFromValue");
			this.labelValidFromValue.Name = "labelValidFromValue";
			this.labelIssuedByValue.AutoEllipsis = true;
			resources.ApplyResources(this.labelIssuedByValue, "labelIssuedByValue");
			this.labelIssuedByValue.Name = "labelIssuedByValue";
			this.labelUsageValue.AutoEllipsis = true;
			resources.ApplyResources(this.labelUsageValue, "labelUsageValue");
			this.labelUsageValue.Name = "labelUsageValue";
			this.labelCountryRegionValue.AutoEllipsis = true;
			resources.ApplyResources(this.labelCountryRegionValue, "labelCountryRegionValue");
			this.labelCountryRegionValue.Name = "labelCountryRegionValue";
			this.labelEmailAddressValue.AutoEllipsis = true;
			resources.ApplyResources(this.labelEmailAddressValue, "labelEmailAddressValue");
			this.labelEmailAddressValue.Name = "labelEmailAddressValue";
			this.labelOrganizationNameValue.AutoEllipsis = true;
			resources.ApplyResources(this.labelOrganizationNameValue, "labelOrganizationNameValue");
			this.labelOrganizationNameValue.Name = "labelOrganizationNameValue";
			this.labelOrganizationalUnitValue.AutoEllipsis = true;
			resources.ApplyResources(this.labelOrganizationalUnitValue, "labelOrganizationalUnitValue");
			this.labelOrganizationalUnitValue.Name = "labelOrganizationalUnitValue";
			this.labelNameValue.AutoEllipsis = true;
			resources.ApplyResources(this.labelNameValue, "labelNameValue");
			this.labelNameValue.Name = "labelNameValue";
			resources.ApplyResources(this.labelValidTo, "labelValidTo");
			this.labelValidTo.Name = "labelValidTo";
			resources.ApplyResources(this.labelValidFrom, "labelValidFrom");
			this.labelValidFrom.Name = "labelValidFrom";
			resources.ApplyResources(this.labelIssuedBy, "labelIssuedBy");
			this.labelIssuedBy.Name = "labelIssuedBy";
			resources.ApplyResources(this.labelUsage, "labelUsage");
			this.labelUsage.Name = "labelUsage";
			resources.ApplyResources(this.labelCountryRegion, "labelCountryRegion");
			this.labelCountryRegion.Name = "labelCountryRegion";
			resources.ApplyResources(this.labelEmailAddress, "labelEmailAddress");
			this.labelEmailAddress.Name = "labelEmailAddress";
			resources.ApplyResources(this.labelOrganizationName, "labelOrganizationName");
			this.labelOrganizationName.Name = "labelOrganizationName";
			resources.ApplyResources(this.labelOrganizationalUnit, "labelOrganizationalUnit");
			this.labelOrganizationalUnit.Name = "labelOrganizationalUnit";
			resources.ApplyResources(this.labelName, "labelName");
			this.labelName.Name = "labelName";
			resources.ApplyResources(this.listView, "listView");
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnHeaderName, this.columnHeaderLocation, this.columnHeaderStatus });
			this.listView.FullRowSelect = true;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.ShowItemToolTips = true;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			this.listView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView_MouseUp);
			this.listView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
			this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
			resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
			resources.ApplyResources(this.columnHeaderLocation, "columnHeaderLocation");
			resources.ApplyResources(this.columnHeaderStatus, "columnHeaderStatus");
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.Image = Mirilix.Redline.Properties.Resources.ᐄ();
			this.buttonAdd.Name = "buttonAdd";
			this.toolTip.SetToolTip(this.buttonAdd, resources.GetString("buttonAdd.ToolTip"));
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			resources.ApplyResources(this.buttonProperties, "buttonProperties");
			this.buttonProperties.Image = Mirilix.Redline.Properties.Resources.ᓣ();
			this.buttonProperties.Name = "buttonProperties";
			this.toolTip.SetToolTip(this.buttonProperties, resources.GetString("buttonProperties.ToolTip"));
			this.buttonProperties.UseVisualStyleBackColor = true;
			this.buttonProperties.Click += new System.EventHandler(this.buttonProperties_Click);
			resources.ApplyResources(this.buttonRefresh, "buttonRefresh");
			this.buttonRefresh.Image = Mirilix.Redline.Properties.Resources.ᕢ();
			this.buttonRefresh.Name = "buttonRefresh";
			this.toolTip.SetToolTip(this.buttonRefresh, resources.GetString("buttonRefresh.ToolTip"));
			this.buttonRefresh.UseVisualStyleBackColor = true;
			this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Image = Mirilix.Redline.Properties.Resources.ᑊ();
			this.buttonDelete.Name = "buttonDelete";
			this.toolTip.SetToolTip(this.buttonDelete, resources.GetString("buttonDelete.ToolTip"));
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			resources.ApplyResources(this.buttonExport, "buttonExport");
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.UseVisualStyleBackColor = true;
			this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
			resources.ApplyResources(this.buttonManageAppearances, "buttonManageAppearances");
			this.buttonManageAppearances.Name = "buttonManageAppearances";
			this.buttonManageAppearances.UseVisualStyleBackColor = true;
			this.buttonManageAppearances.Click += new System.EventHandler(this.buttonManageAppearances_Click);
			this.contextMenuStripPFX.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.loginToolStripMenuItem, this.logoutToolStripMenuItem, this.browseToolStripMenuItem, this.changePasswordToolStripMenuItem });
			this.contextMenuStripPFX.Name = "contextMenuStripPFX";
			resources.ApplyResources(this.contextMenuStripPFX, "contextMenuStripPFX");
			this.loginToolStripMenuItem.Name = "loginToolStripMenuItem";
			resources.ApplyResources(this.loginToolStripMenuItem, "loginToolStripMenuItem");
			this.loginToolStripMenuItem.Click += new System.EventHandler(this.loginToolStripMenuItem_Click);
			this.logoutToolStripMenuItem.Name = "logoutToolStripMenuItem";
			resources.ApplyResources(this.logoutToolStripMenuItem, "logoutToolStripMenuItem");
			this.logoutToolStripMenuItem.Click += new System.EventHandler(this.logoutToolStripMenuItem_Click);
			this.browseToolStripMenuItem.Name = "browseToolStripMenuItem";
			resources.ApplyResources(this.browseToolStripMenuItem, "browseToolStripMenuItem");
			this.browseToolStripMenuItem.Click += new System.EventHandler(this.browseToolStripMenuItem_Click);
			this.changePasswordToolStripMenuItem.Name = "changePasswordToolStripMenuItem";
			resources.ApplyResources(this.changePasswordToolStripMenuItem, "changePasswordToolStripMenuItem");
			this.changePasswordToolStripMenuItem.Click += new System.EventHandler(this.changePasswordToolStripMenuItem_Click);
			resources.ApplyResources(this, "$this");
			base.Controls.Add(this.buttonDelete);
			base.Controls.Add(this.buttonRefresh);
			base.Controls.Add(this.groupBoxIdentity);
			base.Controls.Add(this.buttonProperties);
			base.Controls.Add(this.listView);
			base.Controls.Add(this.buttonAdd);
			base.Controls.Add(this.buttonExport);
			base.Controls.Add(this.buttonManageAppearances);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			base.Name = "DialogManageDigitalIDs";
			base.Load += new System.EventHandler(this.DialogManageDigitalIDs_Load);
			base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogManageDigitalIDs_FormClosing);
			base.Controls.SetChildIndex(this.buttonManageAppearances, 0);
			base.Controls.SetChildIndex(this.buttonExport, 0);
			base.Controls.SetChildIndex(this.buttonAdd, 0);
			base.Controls.SetChildIndex(this.listView, 0);
			base.Controls.SetChildIndex(this.buttonProperties, 0);
			base.Controls.SetChildIndex(this.groupBoxIdentity, 0);
			base.Controls.SetChildIndex(this.buttonRefresh, 0);
			base.Controls.SetChildIndex(this.buttonCancel, 0);
			base.Controls.SetChildIndex(this.buttonOK, 0);
			base.Controls.SetChildIndex(this.buttonDelete, 0);
			this.groupBoxIdentity.ResumeLayout(false);
			this.contextMenuStripPFX.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		internal DialogManageDigitalIDs(Redline pRedline, DigitalIDManager pDigitalIDManager)
		{
			this.InitializeComponent();
			base.m_oRedline = pRedline;
			this.m_oDigitalIDManager = pDigitalIDManager;
			this.m_bOpenFailed = false;
			// Starts with empty details and the action buttons disabled until a row is selected.
			this.UpdateIdentityDetails(null);
		}

		private DigitalIDManager.ADigitalID GetSelectedDigitalID()
		{
			// MultiSelect is off, so at most one row is selected; this returns null when there is
			// no selection or when the row's Tag is not an ADigitalID.
			if (this.listView.SelectedItems.Count == 0)
			{
				return null;
			}
			return (this.listView.SelectedItems[0].Tag as DigitalIDManager.ADigitalID);
		}

		private void UpdateIdentityDetails(DigitalIDManager.ADigitalID a)
		{
			this.SetLabelText(this.labelNameValue, (a != null) ? a.Subject.CommonName : "");
			this.SetLabelText(this.labelOrganizationalUnitValue, (a != null) ? a.Subject.OrganizationalUnit : "");
			this.SetLabelText(this.labelOrganizationNameValue, (a != null) ? a.Subject.OrganizationName : "");
			this.SetLabelText(this.labelEmailAddressValue, (a != null) ? a.Subject.Email : "");
			this.SetLabelText(this.labelCountryRegionValue, (a != null) ? a.Subject.Country : "");
			this.SetLabelText(this.labelUsageValue, "");
			this.SetLabelText(this.labelIssuedByValue, (a != null) ? a.Issuer.CommonName : "");
			this.SetLabelText(this.labelValidFromValue, (a != null) ? a.ValidFrom.ToShortDateString() : "");
			this.SetLabelText(this.labelValidToValue, (a != null) ? a.ValidTo.ToShortDateString() : "");
			this.SetLabelText(this.labelUsageValue, (a != null) ? a.Usage : "");
			// ReadOnly mode blocks changes: delete needs a self-signed ID and a writable manager,
			// and appearances need a writable manager, while properties and export need only a
			// selection.
			bool flag = this.m_oDigitalIDManager.OpenMode == Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDManagerOpenMode.ReadOnly;
			this.buttonProperties.Enabled = a != null;
			this.buttonDelete.Enabled = (a != null) && (a.IsSelfSign && !flag);
			this.buttonExport.Enabled = a != null;
			this.buttonManageAppearances.Enabled = (a != null) && !flag;
		}

		private void SetLabelText(Label a, string b)
		{
			// A null or empty value clears both the text and any old tooltip.
			if (string.IsNullOrEmpty(b))
			{
				a.Text = "";
				this.toolTip.SetToolTip(a, null);
			}
			else
			{
				a.Text = b;
				int num = TextRenderer.MeasureText(b, a.Font).Width;
				// AutoEllipsis cuts long text, so the full value goes into a tooltip only when it
				// does not fit: text measuring 180 px in a 150 px label gets one, and 120 px text
				// does not.
				if (num > a.ClientRectangle.Width)
				{
					this.toolTip.SetToolTip(a, b);
				}
				else
				{
					this.toolTip.SetToolTip(a, null);
				}
			}
		}

		private void LoadDigitalIDs()
		{
			if (!this.m_oDigitalIDManager.Open())
			{
				// The flag must be set before Close, because Close raises FormClosing, which calls
				// CloseManager.
				this.m_bOpenFailed = true;
				base.m_oRedline.DoErrorMessage(Mirilix.Redline.Properties.Resources.ᐟ());
				base.Close();
			}
			else
			{
				// Clearing first keeps a refresh from duplicating rows.
				this.listView.Items.Clear();
				foreach (Mirilix.Redline.Support.Security.DigitalIDManager.ADigitalID id in this.m_oDigitalIDManager)
				{
					ListViewItem item = new ListViewItem(id.Subject.CommonName);
					item.SubItems.Add(id.Location);
					item.SubItems.Add(id.StatusDisplay);
					item.Tag = id;
					item.ToolTipText = id.ToolTipText;
					this.listView.Items.Add(item);
				}
			}
		}

		private void CloseManager()
		{
			if (!this.m_bOpenFailed)
			{
				this.m_oDigitalIDManager.Close();
			}
		}

		private void AddDigitalID()
		{
			Mirilix.Redline.Support.Security.DigitalIDManager.ADigitalID id;
			// Only a successful add appends a row, built the same way as in LoadDigitalIDs; the
			// new row goes at the end of the list.
			if (this.m_oDigitalIDManager.TryProcessAdd(this, out id))
			{
				ListViewItem item = new ListViewItem(id.Subject.CommonName);
				item.SubItems.Add(id.Location);
				item.SubItems.Add(id.StatusDisplay);
				item.Tag = id;
				item.ToolTipText = id.ToolTipText;
				this.listView.Items.Add(item);
			}
		}

		private void ShowProperties()
		{
			Mirilix.Redline.Support.Security.DigitalIDManager.ADigitalID id = this.GetSelectedDigitalID();
			if (id != null)
			{
				// An ID that already has a certificate is shown at once. A PFX ID without one must
				// log in first, and if the login fails nothing is shown. An unavailable PFX ID
				// only produces an error message.
				if (id.Certificate != null)
				{
					X509Certificate2UI.DisplayCertificate(id.Certificate, base.Handle);
				}
				else if (id is Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX)
				{
					Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX digitalIDPFX = (Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX)id;
					if (digitalIDPFX.Status == Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable)
					{
						this.m_oRedline.DoErrorMessage(Mirilix.Redline.Properties.Resources.ᐙ());
					}
					else if (digitalIDPFX.Login(this))
					{
						// A non-null ID implies a selected row, so index 0 exists; its status cell
						// is refreshed because the login changed the status.
						ListViewItem item = this.listView.SelectedItems[0];
						item.SubItems[2] = new ListViewItem.ListViewSubItem(item, digitalIDPFX.StatusDisplay);
						X509Certificate2UI.DisplayCertificate(id.Certificate, base.Handle);
					}
				}
			}
		}

		private void RefreshDigitalIDs()
		{
			// Clearing the selection raises SelectedIndexChanged, which empties the details and
			// disables the buttons before the list is rebuilt.
			this.listView.SelectedItems.Clear();
			this.CloseManager();
			this.LoadDigitalIDs();
		}

		private void DeleteDigitalID()
		{
			Mirilix.Redline.Support.Security.DigitalIDManager.ADigitalID theId = this.GetSelectedDigitalID();
			if (theId != null)
			{
				using DialogQuestion question = new DialogQuestion();
				question.SetRedline(base.m_oRedline);
				question.DiaglogMsgType = DialogMessage.DialogMessageEnum.Warn;
				question.SetupQuestion(Mirilix.Redline.Properties.Resources.ᔏ(), string.Format(Mirilix.Redline.Properties.Resources.ᑠ(), theId.Subject.CommonName), DialogQuestion.DialogQuestionEnum.Yes_No);
				if (question.ShowDialog(this) == DialogResult.Yes)
				{
					// The row is removed only if the manager reports a successful delete, and the
					// removal also clears the details through the selection change.
					if (this.m_oDigitalIDManager.Delete(this, theId))
					{
						ListViewItem item = this.listView.SelectedItems[0];
						this.listView.Items.Remove(item);
					}
				}
			}
		}

		private void ExportCertificate()
		{
			Mirilix.Redline.Support.Security.DigitalIDManager.ADigitalID id = this.GetSelectedDigitalID();
			if (id != null)
			{
				System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
				dialog.Filter = Mirilix.Redline.Properties.Resources.ᗌ();
				dialog.DefaultExt = "cer";
				// The default file name is the subject's common name plus ".cer".
				dialog.FileName = id.Subject.CommonName + ".cer";
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					X509Certificate2 certificate = id.Certificate;
					Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX digitalIDPFX = id as Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX;
					// A PFX ID that is not logged in has no certificate yet, so a login is tried,
					// unless the ID is unavailable. If no certificate results, nothing is written
					// and no message appears.
					if ((certificate == null) && (digitalIDPFX != null) && (digitalIDPFX.Status != Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable) && digitalIDPFX.Login(this))
					{
						certificate = id.Certificate;
					}
					if (certificate != null)
					{
						// X509ContentType.Cert exports only the certificate, without the private
						// key; FileMode.Create overwrites an existing file.
						byte[] buffer = certificate.Export(X509ContentType.Cert);
						using (System.IO.FileStream fileStream = new System.IO.FileStream(dialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
						{
							fileStream.Write(buffer, 0, buffer.Length);
							fileStream.Close();
						}
					}
				}
				// The status cell is refreshed whether or not the user saved, since a login may
				// have changed the status.
				ListViewItem item = this.listView.SelectedItems[0];
				item.SubItems[2] = new ListViewItem.ListViewSubItem(item, id.StatusDisplay);
			}
		}

		private void DialogManageDigitalIDs_Load(object a, EventArgs b)
		{
			this.LoadDigitalIDs();
			FormsUtil.LayoutVerticalButtons(this.listView, new Button[] { this.buttonAdd, this.buttonProperties, this.buttonRefresh, this.buttonDelete });
		}

		private void DialogManageDigitalIDs_FormClosing(object a, FormClosingEventArgs b)
		{
			this.CloseManager();
		}

		private void listView_SelectedIndexChanged(object a, EventArgs b)
		{
			this.UpdateIdentityDetails(this.GetSelectedDigitalID());
		}

		private void listView_KeyDown(object a, KeyEventArgs b)
		{
			// Applies the same conditions that enable the Delete button, because the key bypasses
			// that button.
			if (b.KeyCode == Keys.Delete)
			{
				Mirilix.Redline.Support.Security.DigitalIDManager.ADigitalID id = this.GetSelectedDigitalID();
				if ((id != null) && id.IsSelfSign)
				{
					if (this.m_oDigitalIDManager.OpenMode != Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDManagerOpenMode.ReadOnly)
					{
						this.DeleteDigitalID();
					}
				}
			}
		}

		private void listView_MouseDown(object a, MouseEventArgs b)
		{
			// A double-click over a row opens its properties; ShowProperties acts on the selected
			// row, not on itemAt.
			if (b.Clicks == 2)
			{
				ListViewItem itemAt = this.listView.GetItemAt(b.X, b.Y);
				if (itemAt != null)
				{
					this.ShowProperties();
				}
			}
		}

		private void listView_MouseUp(object a, MouseEventArgs b)
		{
			if (b.Button == MouseButtons.Right)
			{
				ListViewItem itemAt = this.listView.GetItemAt(b.X, b.Y);
				if (itemAt != null)
				{
					// Only PFX rows get the context menu. Login shows when logged out and logout
					// when logged in; browse shows when unavailable and the manager is writable;
					// change password shows whenever the ID is available.
					Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX tag = itemAt.Tag as Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX;
					if (tag != null)
					{
						this.loginToolStripMenuItem.Visible = tag.Status == Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedOut;
						this.logoutToolStripMenuItem.Visible = tag.Status == Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedIn;
						this.browseToolStripMenuItem.Visible = (tag.Status == Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable) && (this.m_oDigitalIDManager.OpenMode != Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDManagerOpenMode.ReadOnly);
						this.changePasswordToolStripMenuItem.Visible = tag.Status != Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable;
						// The menu handlers read the right-clicked row from this Tag rather than
						// from the selection.
						this.contextMenuStripPFX.Tag = itemAt;
						this.contextMenuStripPFX.Show(this.listView, b.Location);
					}
				}
			}
		}

		private void buttonAdd_Click(object a, EventArgs b)
		{
			this.AddDigitalID();
		}

		private void buttonProperties_Click(object a, EventArgs b)
		{
			this.ShowProperties();
		}

		private void buttonRefresh_Click(object a, EventArgs b)
		{
			this.RefreshDigitalIDs();
		}

		private void buttonDelete_Click(object a, EventArgs b)
		{
			this.DeleteDigitalID();
		}

		private void buttonExport_Click(object a, EventArgs b)
		{
			this.ExportCertificate();
		}

		private void buttonManageAppearances_Click(object a, EventArgs b)
		{
			Mirilix.Redline.Support.Security.DigitalIDManager.ADigitalID aDigitalID = this.GetSelectedDigitalID();
			// The Manage Appearances button is disabled in ReadOnly mode by UpdateIdentityDetails.
			if (aDigitalID != null)
			{
				using DialogManageAppearances appearances = new DialogManageAppearances(aDigitalID);
				appearances.SetRedline(base.m_oRedline);
				appearances.ShowDialog(this);
			}
		}

		private void buttonOK_Click(object a, EventArgs b)
		{
		}

		private void loginToolStripMenuItem_Click(object a, EventArgs b)
		{
			ListViewItem tag = this.contextMenuStripPFX.Tag as ListViewItem;
			Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX digitalIDPFX = tag.Tag as Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX;
			if ((digitalIDPFX != null) && digitalIDPFX.Login(this))
			{
				// Only a successful login refreshes the status cell.
				tag.SubItems[2] = new ListViewItem.ListViewSubItem(tag, digitalIDPFX.StatusDisplay);
			}
		}

		private void logoutToolStripMenuItem_Click(object a, EventArgs b)
		{
			ListViewItem tag = this.contextMenuStripPFX.Tag as ListViewItem;
			Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX id = tag.Tag as Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX;
			if (id != null)
			{
				id.Logout();
				tag.SubItems[2] = new ListViewItem.ListViewSubItem(tag, id.StatusDisplay);
			}
		}

		private void browseToolStripMenuItem_Click(object a, EventArgs b)
		{
			ListViewItem tag = this.contextMenuStripPFX.Tag as ListViewItem;
			Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX id = tag.Tag as Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX;
			if (id != null)
			{
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Filter = Mirilix.Redline.Properties.Resources.ᗘ();
				dialog.FileName = id.Path;
				dialog.RestoreDirectory = true;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					// After a successful call, the location, status and tooltip are refreshed from
					// the ID, since its path may now differ.
					if (id.ᐁ(this, dialog.FileName))
					{
						tag.SubItems[1] = new ListViewItem.ListViewSubItem(tag, id.Path);
						tag.SubItems[2] = new ListViewItem.ListViewSubItem(tag, id.StatusDisplay);
						tag.ToolTipText = id.ToolTipText;
					}
				}
			}
		}

		private void changePasswordToolStripMenuItem_Click(object a, EventArgs b)
		{
			ListViewItem tag = this.contextMenuStripPFX.Tag as ListViewItem;
			Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX id = tag.Tag as Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX;
			if (id != null)
			{
				// A logged-in ID is logged out first, and its status cell is updated, before the
				// password dialog opens.
				if (id.Status == Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedIn)
				{
					id.Logout();
					tag.SubItems[2] = new ListViewItem.ListViewSubItem(tag, id.StatusDisplay);
				}
				using DialogChangePFXPassword password = new DialogChangePFXPassword(id);
				password.SetRedline(base.m_oRedline);
				if (password.ShowDialog(this) == DialogResult.OK)
				{
					// The status cell is refreshed only when the dialog returns OK.
					tag.SubItems[2] = new ListViewItem.ListViewSubItem(tag, id.StatusDisplay);
				}
			}
		}
	}
}
