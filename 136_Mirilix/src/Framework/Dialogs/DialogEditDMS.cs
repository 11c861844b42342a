/*
 * Builds a dialog for adding a new document-management-system configuration or editing an existing
 * one. The caller runs Add or Edit before showing it, and both fill the type combo box. Changing
 * the selected type raises comboBoxDMSType_SelectedIndexChanged, which switches between a
 * free-text site box and a combo box of data sources fetched from the factory. When OK is clicked,
 * the input is checked for a blank site and for a duplicate alias or site. Then either a new
 * config is created from the factory's registry key and the index passed to Add, or the config
 * given to Edit is updated, and the result is saved and exposed through DMSItem.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Mirilix.Framework.DMS;

using DradeZa;
using Mirilix.Properties;

using Redline = Mirilix.Framework.Redline;

namespace Mirilix.Framework.Dialogs
{
	public class DialogEditDMS : Mirilix.Framework.Dialogs.Dialog
	{
		/// <summary>
		/// True only while Edit selects its single type, so that the selection handler fetches data
		/// sources right away; Edit resets it to false afterwards.
		/// </summary>
		private bool bEditOnly;
		/// <summary>
		/// Index for a config created by Add; -1 means Add was not called, and then OK cannot
		/// create a new config.
		/// </summary>
		private int iIndex;
		/// <summary>
		/// Config being edited, or the one created on OK after Add; stays null until then in the
		/// Add case.
		/// </summary>
		private ADMSConfig iDMSConfig;
		/// <summary>
		/// Data sources last fetched from the selected factory; null until a fetch succeeds, and
		/// kept as is if a later fetch throws.
		/// </summary>
		private string[] aDataSources;
		/// <summary>
		/// Site passed to Add, preselected in the data-source combo box when it matches an item.
		/// </summary>
		private string strSiteName;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox comboBoxDMSType;
		private System.Windows.Forms.TextBox textBoxDMSPassword;
		private System.Windows.Forms.TextBox textBoxDMSLoginName;
		private System.Windows.Forms.TextBox textBoxDMSSite;
		private System.Windows.Forms.Label labelDMSPassword;
		private System.Windows.Forms.Label labelDMSLoginName;
		private System.Windows.Forms.Label labelDMSDataSource;
		private System.Windows.Forms.Label labelDMS;
		private System.Windows.Forms.TextBox textBoxDMSDocLibrary;
		private System.Windows.Forms.Label labelDMSDocLibrary;
		private System.Windows.Forms.ComboBox comboBoxDMSSite;
		private System.Windows.Forms.Button buttonLoadDataSources;
		private System.Windows.Forms.Label labelRequired;
		private System.Windows.Forms.TextBox textBoxDMSSiteAlias;
		private System.Windows.Forms.Label labelDMSSiteAlias;
		private System.Windows.Forms.CheckBox checkBoxCheckoutOnOpen;
		private System.Windows.Forms.CheckBox checkBoxCheckoutOnOpenFromHyperlinks;
		
		/// <summary>
		/// Sets the no-index and no-config markers before the designer controls are built.
		/// </summary>
		public DialogEditDMS()
		{
			aDataSources = null;
			strSiteName = null;
			this.iIndex = -1;
			this.iDMSConfig = null;
			this.InitializeComponent();
		}
		
		/// <summary>
		/// Lists only the factories that allow more than one config. Selection falls to the given
		/// default, then to the manager's preferred factory, then to the first item. Each selection
		/// raises the type-change handler. The checkout boxes start from the stored preference
		/// defaults.
		/// </summary>
		public void Add(int pNextIndex, ADMSFactory pDMSFactoryDefault, string pSite = null)
		{
			this.comboBoxDMSType.Items.Clear();
			List<ADMSFactory> aFactories = Redline.Core.DMSManager.DMSFactories;
			for (int i = 0; i < aFactories.Count; i++)
			{
				if (aFactories[i].CanCreateMoreThanOne)
				{
					this.comboBoxDMSType.Items.Add(aFactories[i]);
				}
			}
			if (pDMSFactoryDefault != null)
			{
				this.comboBoxDMSType.SelectedItem = pDMSFactoryDefault;
			}
			else
			{
				ADMSFactory zzDMSFactory = Redline.Core.DMSManager.PreferedDMSFactory;
				if (zzDMSFactory != null)
				{
					this.comboBoxDMSType.SelectedItem = zzDMSFactory;
				}
				else
				{
					this.comboBoxDMSType.SelectedIndex = 0;
				}
			}
			this.strSiteName = pSite;
			this.checkBoxCheckoutOnOpen.Checked = DradeZa.APreferences.Keg.DMSItemCheckoutOnOpen_Default;
			this.checkBoxCheckoutOnOpenFromHyperlinks.Checked = DradeZa.APreferences.Keg.DMSItemCheckoutOnOpenFromHyperlinks_Default;
			this.bEditOnly = false;
			this.iIndex = pNextIndex;
		}
		
		/// <summary>
		/// Locks the type combo box to the config's own factory. Because bEditOnly is true when
		/// SelectedIndex is set, the type-change handler fetches data sources at that point.
		/// Afterwards the stored values are copied over the fields that the handler cleared.
		/// </summary>
		public void Edit(ADMSConfig pDMSConfig)
		{
			this.comboBoxDMSType.Items.Clear();
			this.comboBoxDMSType.Items.Add(pDMSConfig.DMSFactory);
			this.bEditOnly = true;
			this.comboBoxDMSType.SelectedIndex = 0;
			this.comboBoxDMSType.Enabled = false;
			this.Text = Resources.StrEditDocumentManagementSystem;
			this.iDMSConfig = pDMSConfig;
			this.textBoxDMSSiteAlias.Text = pDMSConfig.SiteAlias;
			if (this.iDMSConfig.DMSFactory.UsePosibleDataSources)
			{
				this.comboBoxDMSSite.Text = pDMSConfig.Site;
				this.comboBoxDMSSite.Visible = true;
				this.textBoxDMSSite.Visible = false;
			}
			else
			{
				this.labelDMSDataSource.Text = Mirilix.Properties.Resources.StrSite + "*:";
				this.textBoxDMSSite.Text = pDMSConfig.Site;
				this.textBoxDMSSite.Visible = true;
				this.comboBoxDMSSite.Visible = false;
			}
			// An empty library in the config leaves the text box with whatever text it already
			// had.
			if (!string.IsNullOrEmpty(pDMSConfig.DocumentLibrary))
			{
				this.textBoxDMSDocLibrary.Text = pDMSConfig.DocumentLibrary;
			}
			this.textBoxDMSLoginName.Text = pDMSConfig.LoginName;
			this.textBoxDMSPassword.Text = pDMSConfig.Password;
			this.checkBoxCheckoutOnOpen.Checked = pDMSConfig.CheckoutOnOpen;
			this.checkBoxCheckoutOnOpenFromHyperlinks.Checked = pDMSConfig.CheckoutOnOpenFromHyperlinks;
			this.bEditOnly = false;
		}
		
		/// <summary>
		/// Any failed check shows an error and resets DialogResult to None, which keeps the dialog
		/// open for correction. Exceptions from the manager or config are reported the same way.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				ADMSFactory factory = this.comboBoxDMSType.SelectedItem as ADMSFactory;
				string siteName = null;
				if (factory.UsePosibleDataSources)
				{
					siteName = this.comboBoxDMSSite.Text;
					if (string.IsNullOrEmpty(siteName))
					{
						string strBlankSiteErrorMessage = factory.GetBlankSiteErrorMessage();
						Redline.Core.DoErrorMessage(strBlankSiteErrorMessage);
						this.DialogResult = System.Windows.Forms.DialogResult.None;
						return;
					}
				}
				else
				{
					siteName = this.textBoxDMSSite.Text;
					if (string.IsNullOrEmpty(siteName) || siteName.Length <= 7)
					{
						string strBlankSiteErrorMessage = factory.GetBlankSiteErrorMessage();
						Redline.Core.DoErrorMessage(strBlankSiteErrorMessage);
						this.DialogResult = System.Windows.Forms.DialogResult.None;
						return;
					}
				}
				string siteAlias = this.textBoxDMSSiteAlias.Text;
				// The config being edited is passed along, and it is null when adding. An empty
				// alias skips this check.
				if (!string.IsNullOrEmpty(siteAlias) && Redline.Core.DMSManager.SiteAliasExists(siteAlias, this.iDMSConfig))
				{
					Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrMsgEnterDMSDisplayName);
					this.DialogResult = System.Windows.Forms.DialogResult.None;
					return;
				}
				if (Redline.Core.DMSManager.SiteNameExits(factory, siteName, this.iDMSConfig))
				{
					if (string.IsNullOrEmpty(siteName))
					{
						Redline.Core.DoErrorMessage(string.Format(Mirilix.Properties.Resources.StrDMSBlankNameAlreadyExists, factory.ToString(), factory.SiteLabel));
					}
					else
					{
						Redline.Core.DoErrorMessage(string.Format(Mirilix.Properties.Resources.StrDMSSiteNameAlreadyExists, siteName));
					}
					this.DialogResult = System.Windows.Forms.DialogResult.None;
					return;
				}
				// Add path: a new config is created for the factory's registry key and the index
				// given to Add, filled from the controls, and initialized before it is saved.
				if (this.iDMSConfig == null && this.iIndex != -1)
				{
					this.iDMSConfig = Redline.Core.DMSManager.CreateNewDMSConfig(factory.RegKey, this.iIndex);
					this.iDMSConfig.LoginName = this.textBoxDMSLoginName.Text;
					this.iDMSConfig.Password = this.textBoxDMSPassword.Text;
					this.iDMSConfig.Site = siteName;
					this.iDMSConfig.SiteAlias = siteAlias;
					this.iDMSConfig.DocumentLibrary = this.textBoxDMSDocLibrary.Text;
					this.iDMSConfig.CheckoutOnOpen = this.checkBoxCheckoutOnOpen.Checked;
					this.iDMSConfig.CheckoutOnOpenFromHyperlinks = this.checkBoxCheckoutOnOpenFromHyperlinks.Checked;
					this.iDMSConfig.Initialize();
				}
				else
				{
					// Edit path. If neither Add nor Edit ran, the method returns without saving
					// anything.
					if (this.iDMSConfig != null)
					{
						// A change of site clears the last accessed folder.
						if (siteName != this.iDMSConfig.Site)
						{
							this.iDMSConfig.LastAccessedFolder = null;
						}
						this.iDMSConfig.Site = siteName;
						this.iDMSConfig.SiteAlias = siteAlias;
						this.iDMSConfig.DocumentLibrary = this.textBoxDMSDocLibrary.Text;
						this.iDMSConfig.LoginName = this.textBoxDMSLoginName.Text;
						this.iDMSConfig.Password = this.textBoxDMSPassword.Text;
						this.iDMSConfig.CheckoutOnOpen = this.checkBoxCheckoutOnOpen.Checked;
						this.iDMSConfig.CheckoutOnOpenFromHyperlinks = this.checkBoxCheckoutOnOpenFromHyperlinks.Checked;
						// Only configs in the error or start state are initialized again. Configs
						// in other states keep their current state.
						switch (this.iDMSConfig.DMSState)
						{
							case DMSState.error:
							case DMSState.start:
								this.iDMSConfig.Initialize();
								break;
						}
					}
					else
					{
						return;
					}
				}
				this.iDMSConfig.Save();
			}
			catch (System.Exception ex)
			{
				Redline.Core.DoErrorMessage(ex.Message);
				this.DialogResult = System.Windows.Forms.DialogResult.None;
			}
		}
		
		/// <summary>
		/// Holds the config created or updated by OK. It is null after Add until a config has been
		/// created.
		/// </summary>
		public ADMSConfig DMSItem
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this.iDMSConfig;
			}
		}
		
		private void comboBoxDMSType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ADMSFactory dmsFactory = this.comboBoxDMSType.SelectedItem as ADMSFactory;
			this.labelDMSDataSource.Text = dmsFactory.SiteLabel + "*:";
			if (dmsFactory.UsePosibleDataSources)
			{
				this.buttonLoadDataSources.Visible = (this.aDataSources == null || this.aDataSources.Length == 0);
				this.textBoxDMSSite.Visible = false;
				this.comboBoxDMSSite.Visible = true;
				this.comboBoxDMSSite.Items.Clear();
				this.comboBoxDMSSite.Text = string.Empty;
				if (this.bEditOnly)
				{
					this.LoadDataSources();
				}
				if (this.aDataSources != null)
				{
					int index = 0;
					this.comboBoxDMSSite.Items.AddRange(this.aDataSources);
					if (!string.IsNullOrEmpty(this.strSiteName))
					{
						// If several items equal the requested site, the last match wins. With no
						// match, the first item is selected.
						for (int i = 0; i < this.comboBoxDMSSite.Items.Count; i++)
						{
							if (this.comboBoxDMSSite.Items[i] as string == this.strSiteName)
							{
								index = i;
							}
						}
					}
					if (this.comboBoxDMSSite.Items.Count > 0)
					{
						this.comboBoxDMSSite.SelectedIndex = index;
					}
				}
			}
			else
			{
				this.buttonLoadDataSources.Visible = false;
				this.textBoxDMSSite.Visible = true;
				this.comboBoxDMSSite.Visible = false;
				if (string.IsNullOrEmpty(this.textBoxDMSSite.Text))
				{
					this.textBoxDMSSite.Text = "http://";
				}
			}
			this.labelDMSSiteAlias.Visible = dmsFactory.UseAlias;
			this.textBoxDMSSiteAlias.Visible = dmsFactory.UseAlias;
			this.labelDMSDocLibrary.Visible = dmsFactory.UseDocLibrary;
			this.textBoxDMSDocLibrary.Visible = dmsFactory.UseDocLibrary;
		}
		
		/// <summary>
		/// Runs the type-change handler again with null arguments to refill the combo box from the
		/// freshly fetched sources. The button is hidden only if at least one source came back.
		/// </summary>
		private void buttonLoadDataSources_Click(object sender, System.EventArgs e)
		{
			this.LoadDataSources();
			this.comboBoxDMSType_SelectedIndexChanged(null, null);
			if (this.aDataSources != null && this.aDataSources.Length > 0)
			{
				this.buttonLoadDataSources.Visible = false;
			}
		}
		
		/// <summary>
		/// Shows the wait cursor while the factory lists its sources. Errors are reported, not
		/// thrown, and the finally block always restores the default cursor.
		/// </summary>
		private void LoadDataSources()
		{
			ADMSFactory factory = this.comboBoxDMSType.SelectedItem as ADMSFactory;
			if (factory != null)
			{
				try
				{
					this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
					this.aDataSources = factory.GetPossibleDataSources();
				}
				catch (System.Exception ex)
				{
					Redline.Core.DoErrorMessage(ex.Message);
				}
				finally
				{
					this.Cursor = System.Windows.Forms.Cursors.Default;
				}
			}
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Items added to the type combo box here are replaced by Add or Edit. Each
		/// SetChildIndex(…, 0) moves that control to the front, so the last control listed ends up
		/// frontmost in the z-order.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogEditDMS));
			this.comboBoxDMSType = new System.Windows.Forms.ComboBox();
			this.textBoxDMSPassword = new System.Windows.Forms.TextBox();
			this.textBoxDMSLoginName = new System.Windows.Forms.TextBox();
			this.textBoxDMSSite = new System.Windows.Forms.TextBox();
			this.labelDMSPassword = new System.Windows.Forms.Label();
			this.labelDMSLoginName = new System.Windows.Forms.Label();
			this.labelDMSDataSource = new System.Windows.Forms.Label();
			this.labelDMS = new System.Windows.Forms.Label();
			this.textBoxDMSDocLibrary = new System.Windows.Forms.TextBox();
			this.labelDMSDocLibrary = new System.Windows.Forms.Label();
			this.comboBoxDMSSite = new System.Windows.Forms.ComboBox();
			this.buttonLoadDataSources = new System.Windows.Forms.Button();
			this.labelRequired = new System.Windows.Forms.Label();
			this.textBoxDMSSiteAlias = new System.Windows.Forms.TextBox();
			this.labelDMSSiteAlias = new System.Windows.Forms.Label();
			this.checkBoxCheckoutOnOpen = new System.Windows.Forms.CheckBox();
			this.checkBoxCheckoutOnOpenFromHyperlinks = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			
			this.comboBoxDMSType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDMSType.FormattingEnabled = true;
			this.comboBoxDMSType.Items.AddRange(new object[] {
									resources.GetString("comboBoxDMSType.Items"),
									resources.GetString("comboBoxDMSType.Items1"),
									resources.GetString("comboBoxDMSType.Items2")});
			resources.ApplyResources(this.comboBoxDMSType, "comboBoxDMSType");
			this.comboBoxDMSType.Name = "comboBoxDMSType";
			this.comboBoxDMSType.SelectedIndexChanged += new System.EventHandler(this.comboBoxDMSType_SelectedIndexChanged);
			resources.ApplyResources(this.textBoxDMSPassword, "textBoxDMSPassword");
			this.textBoxDMSPassword.Name = "textBoxDMSPassword";
			resources.ApplyResources(this.textBoxDMSLoginName, "textBoxDMSLoginName");
			this.textBoxDMSLoginName.Name = "textBoxDMSLoginName";
			resources.ApplyResources(this.textBoxDMSSite, "textBoxDMSSite");
			this.textBoxDMSSite.Name = "textBoxDMSSite";
			resources.ApplyResources(this.labelDMSPassword, "labelDMSPassword");
			this.labelDMSPassword.Name = "labelDMSPassword";
			resources.ApplyResources(this.labelDMSLoginName, "labelDMSLoginName");
			this.labelDMSLoginName.Name = "labelDMSLoginName";
			resources.ApplyResources(this.labelDMSDataSource, "labelDMSDataSource");
			this.labelDMSDataSource.Name = "labelDMSDataSource";
			resources.ApplyResources(this.labelDMS, "labelDMS");
			this.labelDMS.Name = "labelDMS";
			resources.ApplyResources(this.textBoxDMSDocLibrary, "textBoxDMSDocLibrary");
			this.textBoxDMSDocLibrary.Name = "textBoxDMSDocLibrary";
			resources.ApplyResources(this.labelDMSDocLibrary, "labelDMSDocLibrary");
			this.labelDMSDocLibrary.Name = "labelDMSDocLibrary";
			this.comboBoxDMSSite.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxDMSSite, "comboBoxDMSSite");
			this.comboBoxDMSSite.Name = "comboBoxDMSSite";
			resources.ApplyResources(this.buttonLoadDataSources, "buttonLoadDataSources");
			this.buttonLoadDataSources.Name = "buttonLoadDataSources";
			this.buttonLoadDataSources.UseVisualStyleBackColor = true;
			this.buttonLoadDataSources.Click += new System.EventHandler(this.buttonLoadDataSources_Click);
			resources.ApplyResources(this.labelRequired, "labelRequired");
			this.labelRequired.Name = "labelRequired";
			resources.ApplyResources(this.textBoxDMSSiteAlias, "textBoxDMSSiteAlias");
			this.textBoxDMSSiteAlias.Name = "textBoxDMSSiteAlias";
			resources.ApplyResources(this.labelDMSSiteAlias, "labelDMSSiteAlias");
			this.labelDMSSiteAlias.Name = "labelDMSSiteAlias";
			resources.ApplyResources(this.checkBoxCheckoutOnOpen, "checkBoxCheckoutOnOpen");
			this.checkBoxCheckoutOnOpen.Name = "checkBoxCheckoutOnOpen";
			this.checkBoxCheckoutOnOpen.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.checkBoxCheckoutOnOpenFromHyperlinks, "checkBoxFromHyperlinks");
			this.checkBoxCheckoutOnOpenFromHyperlinks.Name = "checkBoxFromHyperlinks";
			this.checkBoxCheckoutOnOpenFromHyperlinks.UseVisualStyleBackColor = true;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.checkBoxCheckoutOnOpenFromHyperlinks);
			this.Controls.Add(this.checkBoxCheckoutOnOpen);
			this.Controls.Add(this.labelDMSSiteAlias);
			this.Controls.Add(this.textBoxDMSSiteAlias);
			this.Controls.Add(this.labelRequired);
			this.Controls.Add(this.buttonLoadDataSources);
			this.Controls.Add(this.labelDMSDocLibrary);
			this.Controls.Add(this.textBoxDMSDocLibrary);
			this.Controls.Add(this.labelDMS);
			this.Controls.Add(this.comboBoxDMSType);
			this.Controls.Add(this.textBoxDMSPassword);
			this.Controls.Add(this.textBoxDMSLoginName);
			this.Controls.Add(this.labelDMSPassword);
			this.Controls.Add(this.labelDMSLoginName);
			this.Controls.Add(this.labelDMSDataSource);
			this.Controls.Add(this.comboBoxDMSSite);
			this.Controls.Add(this.textBoxDMSSite);
			this.Name = "DialogEditDMS";
			this.Controls.SetChildIndex(this.textBoxDMSSite, 0);
			this.Controls.SetChildIndex(this.comboBoxDMSSite, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.labelDMSDataSource, 0);
			this.Controls.SetChildIndex(this.labelDMSLoginName, 0);
			this.Controls.SetChildIndex(this.labelDMSPassword, 0);
			this.Controls.SetChildIndex(this.textBoxDMSLoginName, 0);
			this.Controls.SetChildIndex(this.textBoxDMSPassword, 0);
			this.Controls.SetChildIndex(this.comboBoxDMSType, 0);
			this.Controls.SetChildIndex(this.labelDMS, 0);
			this.Controls.SetChildIndex(this.textBoxDMSDocLibrary, 0);
			this.Controls.SetChildIndex(this.labelDMSDocLibrary, 0);
			this.Controls.SetChildIndex(this.buttonLoadDataSources, 0);
			this.Controls.SetChildIndex(this.labelRequired, 0);
			this.Controls.SetChildIndex(this.textBoxDMSSiteAlias, 0);
			this.Controls.SetChildIndex(this.labelDMSSiteAlias, 0);
			this.Controls.SetChildIndex(this.checkBoxCheckoutOnOpen, 0);
			this.Controls.SetChildIndex(this.checkBoxCheckoutOnOpenFromHyperlinks, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
