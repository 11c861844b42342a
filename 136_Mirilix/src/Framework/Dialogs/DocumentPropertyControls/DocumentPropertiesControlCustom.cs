/*
 * Wraps a FilePropertiesEditor in a group box with a Delete button. Setting Document hands it to
 * the editor and enables Delete only when the document's security flags allow editing.
 */
using DradeZa;
using Mirilix.Properties;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.DocumentPropertyControls
{
	public class DocumentPropertiesControlCustom : UserControl
	{
		private Document document;

		private IContainer components;

		private GroupBox groupBoxCustomProperties;

		private Button buttonDelete;

		private Mirilix.Framework.View.FilePropertiesEditor filePropertiesEditor1;

		public DocumentPropertiesControlCustom()
		{
			InitializeComponent();
			// The editor's ApplyChanges stays false except during ApplyChanges below.
			filePropertiesEditor1.ApplyChanges = false;
		}

		public Document Document
		{
			get
			{
				return document;
			}
			set
			{
				document = value;
				// A null value clears only the field; the editor keeps its previous document and
				// Delete keeps its state.
				if (value != null)
				{
					filePropertiesEditor1.Document = document;
					buttonDelete.Enabled = document.DocSecurityFlags.CanEdit;
				}
			}
		}

		public void ApplyChanges()
		{
			// Setting the flag to true triggers whatever the editor does on that change once, and
			// the flag then returns to false.
			filePropertiesEditor1.ApplyChanges = true;
			filePropertiesEditor1.ApplyChanges = false;
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			filePropertiesEditor1.DeleteSelected();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DocumentPropertiesControlCustom));
			groupBoxCustomProperties = new GroupBox();
			filePropertiesEditor1 = new Mirilix.Framework.View.FilePropertiesEditor();
			buttonDelete = new Button();
			groupBoxCustomProperties.SuspendLayout();
			SuspendLayout();
			groupBoxCustomProperties.AccessibleDescription = null;
			groupBoxCustomProperties.AccessibleName = null;
			componentResourceManager.ApplyResources(groupBoxCustomProperties, "groupBoxCustomProperties");
			groupBoxCustomProperties.BackgroundImage = null;
			groupBoxCustomProperties.Controls.Add(filePropertiesEditor1);
			groupBoxCustomProperties.Controls.Add(buttonDelete);
			groupBoxCustomProperties.Font = null;
			groupBoxCustomProperties.Name = "groupBoxCustomProperties";
			groupBoxCustomProperties.TabStop = false;
			filePropertiesEditor1.AccessibleDescription = null;
			filePropertiesEditor1.AccessibleName = null;
			componentResourceManager.ApplyResources(filePropertiesEditor1, "filePropertiesEditor1");
			filePropertiesEditor1.ApplyChanges = false;
			filePropertiesEditor1.BackgroundImage = null;
			filePropertiesEditor1.Document = null;
			filePropertiesEditor1.Filter = null;
			filePropertiesEditor1.Font = null;
			filePropertiesEditor1.Name = "filePropertiesEditor1";
			buttonDelete.AccessibleDescription = null;
			buttonDelete.AccessibleName = null;
			componentResourceManager.ApplyResources(buttonDelete, "buttonDelete");
			buttonDelete.BackgroundImage = null;
			buttonDelete.Font = null;
			buttonDelete.Name = "buttonDelete";
			buttonDelete.UseVisualStyleBackColor = true;
			buttonDelete.Click += buttonDelete_Click;
			AccessibleDescription = null;
			AccessibleName = null;
			componentResourceManager.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackgroundImage = null;
			Controls.Add(groupBoxCustomProperties);
			Font = null;
			Name = "DocumentPropertiesControlCustom";
			groupBoxCustomProperties.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
