/*
 * Creates the dialog's controls, applies localized resources and wires events, with one selection
 * handler shared by both lists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Markup.Column
{
	public partial class DialogManageColumns : Dialog
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageColumns));
			this.groupBoxColumns = new System.Windows.Forms.GroupBox();
			this.buttonExport = new System.Windows.Forms.Button();
			this.buttonImport = new System.Windows.Forms.Button();
			this.buttonModify = new System.Windows.Forms.Button();
			this.buttonUserDefinedDelete = new System.Windows.Forms.Button();
			this.buttonUserDefinedDown = new System.Windows.Forms.Button();
			this.buttonUserDefinedUp = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.listViewUserDefinedColumns = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.buttonClearDefaults = new System.Windows.Forms.Button();
			this.buttonSetAsDefault = new System.Windows.Forms.Button();
			this.groupBoxColumnTemplate = new System.Windows.Forms.GroupBox();
			this.labelColumnTemplateHelp = new System.Windows.Forms.Label();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageDisplayOrder = new System.Windows.Forms.TabPage();
			this.groupBoxManageDisplayOrder = new System.Windows.Forms.GroupBox();
			this.buttonManageReset = new System.Windows.Forms.Button();
			this.listViewColumns = new System.Windows.Forms.ListView();
			this.columnHeaderManageName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderManageType = new System.Windows.Forms.ColumnHeader();
			this.buttonManageDown = new System.Windows.Forms.Button();
			this.buttonManageUp = new System.Windows.Forms.Button();
			this.tabPageUserDefined = new System.Windows.Forms.TabPage();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.groupBoxColumns.SuspendLayout();
			this.groupBoxColumnTemplate.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPageDisplayOrder.SuspendLayout();
			this.groupBoxManageDisplayOrder.SuspendLayout();
			this.tabPageUserDefined.SuspendLayout();
			base.SuspendLayout();
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			resources.ApplyResources(this.groupBoxColumns, "groupBoxColumns");
			this.groupBoxColumns.Controls.Add(this.buttonExport);
			this.groupBoxColumns.Controls.Add(this.buttonImport);
			this.groupBoxColumns.Controls.Add(this.buttonModify);
			this.groupBoxColumns.Controls.Add(this.buttonUserDefinedDelete);
			this.groupBoxColumns.Controls.Add(this.buttonUserDefinedDown);
			this.groupBoxColumns.Controls.Add(this.buttonUserDefinedUp);
			this.groupBoxColumns.Controls.Add(this.buttonAdd);
			this.groupBoxColumns.Controls.Add(this.listViewUserDefinedColumns);
			this.groupBoxColumns.Name = "groupBoxColumns";
			this.groupBoxColumns.TabStop = false;
			resources.ApplyResources(this.buttonExport, "buttonExport");
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.UseVisualStyleBackColor = true;
			this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
			resources.ApplyResources(this.buttonImport, "buttonImport");
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.UseVisualStyleBackColor = true;
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			resources.ApplyResources(this.buttonModify, "buttonModify");
			this.buttonModify.Name = "buttonModify";
			this.buttonModify.UseVisualStyleBackColor = true;
			this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
			resources.ApplyResources(this.buttonUserDefinedDelete, "buttonUserDefinedDelete");
			this.buttonUserDefinedDelete.Image = Mirilix.Properties.Resources.delete;
			this.buttonUserDefinedDelete.Name = "buttonUserDefinedDelete";
			this.toolTip.SetToolTip(this.buttonUserDefinedDelete, resources.GetString("buttonUserDefinedDelete.ToolTip"));
			this.buttonUserDefinedDelete.UseVisualStyleBackColor = true;
			this.buttonUserDefinedDelete.Click += new System.EventHandler(this.buttonUserDefinedDelete_Click);
			resources.ApplyResources(this.buttonUserDefinedDown, "buttonUserDefinedDown");
			this.buttonUserDefinedDown.Image = Mirilix.Properties.Resources.down;
			this.buttonUserDefinedDown.Name = "buttonUserDefinedDown";
			this.toolTip.SetToolTip(this.buttonUserDefinedDown, resources.GetString("buttonUserDefinedDown.ToolTip"));
			this.buttonUserDefinedDown.UseVisualStyleBackColor = true;
			this.buttonUserDefinedDown.Click += new System.EventHandler(this.buttonUserDefinedDown_Click);
			resources.ApplyResources(this.buttonUserDefinedUp, "buttonUserDefinedUp");
			this.buttonUserDefinedUp.Image = Mirilix.Properties.Resources.up;
			this.buttonUserDefinedUp.Name = "buttonUserDefinedUp";
			this.toolTip.SetToolTip(this.buttonUserDefinedUp, resources.GetString("buttonUserDefinedUp.ToolTip"));
			this.buttonUserDefinedUp.UseVisualStyleBackColor = true;
			this.buttonUserDefinedUp.Click += new System.EventHandler(this.buttonUserDefinedUp_Click);
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			resources.ApplyResources(this.listViewUserDefinedColumns, "listViewUserDefinedColumns");
			this.listViewUserDefinedColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
			{
                this.columnHeaderName,
				this.columnHeaderType
			});
			this.listViewUserDefinedColumns.FullRowSelect = true;
			this.listViewUserDefinedColumns.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewUserDefinedColumns.HideSelection = false;
			this.listViewUserDefinedColumns.MultiSelect = false;
			this.listViewUserDefinedColumns.Name = "listViewUserDefinedColumns";
			this.listViewUserDefinedColumns.UseCompatibleStateImageBehavior = false;
			this.listViewUserDefinedColumns.View = System.Windows.Forms.View.Details;
			this.listViewUserDefinedColumns.SelectedIndexChanged += new System.EventHandler(this.listViewUserDefinedColumns_SelectedIndexChanged);
			this.listViewUserDefinedColumns.DoubleClick += new System.EventHandler(this.listViewUserDefinedColumns_DoubleClick);
			this.listViewUserDefinedColumns.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewUserDefinedColumns_KeyDown);
			this.listViewUserDefinedColumns.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listViewUserDefinedColumns_MouseClick);
			resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
			resources.ApplyResources(this.columnHeaderType, "columnHeaderType");
			resources.ApplyResources(this.buttonClearDefaults, "buttonClearDefaults");
			this.buttonClearDefaults.Name = "buttonClearDefaults";
			this.buttonClearDefaults.UseVisualStyleBackColor = true;
			this.buttonClearDefaults.Click += new System.EventHandler(this.buttonClearDefaults_Click);
			resources.ApplyResources(this.buttonSetAsDefault, "buttonSetAsDefault");
			this.buttonSetAsDefault.Name = "buttonSetAsDefault";
			this.buttonSetAsDefault.UseVisualStyleBackColor = true;
			this.buttonSetAsDefault.Click += new System.EventHandler(this.buttonSetAsDefault_Click);
			resources.ApplyResources(this.groupBoxColumnTemplate, "groupBoxColumnTemplate");
			this.groupBoxColumnTemplate.Controls.Add(this.labelColumnTemplateHelp);
			this.groupBoxColumnTemplate.Controls.Add(this.buttonClearDefaults);
			this.groupBoxColumnTemplate.Controls.Add(this.buttonSetAsDefault);
			this.groupBoxColumnTemplate.Name = "groupBoxColumnTemplate";
			this.groupBoxColumnTemplate.TabStop = false;
			resources.ApplyResources(this.labelColumnTemplateHelp, "labelColumnTemplateHelp");
			this.labelColumnTemplateHelp.Name = "labelColumnTemplateHelp";
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Controls.Add(this.tabPageDisplayOrder);
			this.tabControl.Controls.Add(this.tabPageUserDefined);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabPageDisplayOrder.Controls.Add(this.groupBoxManageDisplayOrder);
			resources.ApplyResources(this.tabPageDisplayOrder, "tabPageDisplayOrder");
			this.tabPageDisplayOrder.Name = "tabPageDisplayOrder";
			this.tabPageDisplayOrder.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.groupBoxManageDisplayOrder, "groupBoxManageDisplayOrder");
			this.groupBoxManageDisplayOrder.Controls.Add(this.buttonManageReset);
			this.groupBoxManageDisplayOrder.Controls.Add(this.listViewColumns);
			this.groupBoxManageDisplayOrder.Controls.Add(this.buttonManageDown);
			this.groupBoxManageDisplayOrder.Controls.Add(this.buttonManageUp);
			this.groupBoxManageDisplayOrder.Name = "groupBoxManageDisplayOrder";
			this.groupBoxManageDisplayOrder.TabStop = false;
			resources.ApplyResources(this.buttonManageReset, "buttonManageReset");
			this.buttonManageReset.Name = "buttonManageReset";
			this.buttonManageReset.UseVisualStyleBackColor = true;
			this.buttonManageReset.Click += new System.EventHandler(this.buttonManageReset_Click);
			resources.ApplyResources(this.listViewColumns, "listViewColumns");
			this.listViewColumns.CheckBoxes = true;
			this.listViewColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
			{
                this.columnHeaderManageName,
				this.columnHeaderManageType
			});
			this.listViewColumns.FullRowSelect = true;
			this.listViewColumns.MultiSelect = false;
			this.listViewColumns.Name = "listViewColumns";
			this.listViewColumns.UseCompatibleStateImageBehavior = false;
			this.listViewColumns.View = System.Windows.Forms.View.Details;
			this.listViewColumns.SelectedIndexChanged += new System.EventHandler(this.listViewUserDefinedColumns_SelectedIndexChanged);
			resources.ApplyResources(this.columnHeaderManageName, "columnHeaderManageName");
			resources.ApplyResources(this.columnHeaderManageType, "columnHeaderManageType");
			resources.ApplyResources(this.buttonManageDown, "buttonManageDown");
			this.buttonManageDown.Image = Mirilix.Properties.Resources.down;
			this.buttonManageDown.Name = "buttonManageDown";
			this.toolTip.SetToolTip(this.buttonManageDown, resources.GetString("buttonManageDown.ToolTip"));
			this.buttonManageDown.UseVisualStyleBackColor = true;
			this.buttonManageDown.Click += new System.EventHandler(this.buttonManageDown_Click);
			resources.ApplyResources(this.buttonManageUp, "buttonManageUp");
			this.buttonManageUp.Image = Mirilix.Properties.Resources.up;
			this.buttonManageUp.Name = "buttonManageUp";
			this.toolTip.SetToolTip(this.buttonManageUp, resources.GetString("buttonManageUp.ToolTip"));
			this.buttonManageUp.UseVisualStyleBackColor = true;
			this.buttonManageUp.Click += new System.EventHandler(this.buttonManageUp_Click);
			this.tabPageUserDefined.Controls.Add(this.groupBoxColumns);
			this.tabPageUserDefined.Controls.Add(this.groupBoxColumnTemplate);
			resources.ApplyResources(this.tabPageUserDefined, "tabPageUserDefined");
			this.tabPageUserDefined.Name = "tabPageUserDefined";
			this.tabPageUserDefined.UseVisualStyleBackColor = true;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.tabControl);
			base.Name = "DialogManageColumns";
			base.Load += new System.EventHandler(this.DialogManageColumns_Load);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.tabControl, 0);
			this.groupBoxColumns.ResumeLayout(false);
			this.groupBoxColumns.PerformLayout();
			this.groupBoxColumnTemplate.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tabPageDisplayOrder.ResumeLayout(false);
			this.groupBoxManageDisplayOrder.ResumeLayout(false);
			this.groupBoxManageDisplayOrder.PerformLayout();
			this.tabPageUserDefined.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
