/*
 * Stores the Document assigned to it and builds, from localized resources, two group boxes: ten
 * combo boxes, text boxes, labels and buttons in the first and four in the second.
 */
using DradeZa;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.DocumentPropertyControls
{
	public class DocumentPropertiesControlAdvanced : UserControl
	{
		private Document document;

		private IContainer components;

		private ComboBox comboBox1;

		private ComboBox comboBox2;

		private GroupBox groupBox1;

		private Button button2;

		private Button button1;

		private Label label2;

		private Label label1;

		private TextBox textBox5;

		private Label labelAuthor;

		private Label labelSubject;

		private TextBox textBox4;

		private Label label3;

		private Label label4;

		private ComboBox comboBox4;

		private ComboBox comboBox3;

		private GroupBox groupBox2;

		public DocumentPropertiesControlAdvanced()
		{
			InitializeComponent();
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
			}
		}

		public void ApplyChanges()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout is suspended on both group boxes and the control while resources are applied,
		/// then resumed at the end.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DocumentPropertiesControlAdvanced));
			comboBox1 = new ComboBox();
			comboBox2 = new ComboBox();
			groupBox1 = new GroupBox();
			button2 = new Button();
			button1 = new Button();
			label2 = new Label();
			label1 = new Label();
			textBox5 = new TextBox();
			labelAuthor = new Label();
			labelSubject = new Label();
			textBox4 = new TextBox();
			label3 = new Label();
			label4 = new Label();
			comboBox4 = new ComboBox();
			comboBox3 = new ComboBox();
			groupBox2 = new GroupBox();
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			SuspendLayout();
			componentResourceManager.ApplyResources(comboBox1, "comboBox1");
			comboBox1.FormattingEnabled = true;
			comboBox1.Name = "comboBox1";
			componentResourceManager.ApplyResources(comboBox2, "comboBox2");
			comboBox2.FormattingEnabled = true;
			comboBox2.Name = "comboBox2";
			groupBox1.Controls.Add(button2);
			groupBox1.Controls.Add(button1);
			groupBox1.Controls.Add(comboBox2);
			groupBox1.Controls.Add(comboBox1);
			groupBox1.Controls.Add(label2);
			groupBox1.Controls.Add(label1);
			groupBox1.Controls.Add(textBox5);
			groupBox1.Controls.Add(labelAuthor);
			groupBox1.Controls.Add(labelSubject);
			groupBox1.Controls.Add(textBox4);
			componentResourceManager.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			componentResourceManager.ApplyResources(button2, "button2");
			button2.Name = "button2";
			button2.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(button1, "button1");
			button1.Name = "button1";
			button1.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(label2, "label2");
			label2.Name = "label2";
			componentResourceManager.ApplyResources(label1, "label1");
			label1.Name = "label1";
			componentResourceManager.ApplyResources(textBox5, "textBox5");
			textBox5.Name = "textBox5";
			componentResourceManager.ApplyResources(labelAuthor, "labelAuthor");
			labelAuthor.Name = "labelAuthor";
			componentResourceManager.ApplyResources(labelSubject, "labelSubject");
			labelSubject.Name = "labelSubject";
			componentResourceManager.ApplyResources(textBox4, "textBox4");
			textBox4.Name = "textBox4";
			componentResourceManager.ApplyResources(label3, "label3");
			label3.Name = "label3";
			componentResourceManager.ApplyResources(label4, "label4");
			label4.Name = "label4";
			componentResourceManager.ApplyResources(comboBox4, "comboBox4");
			comboBox4.FormattingEnabled = true;
			comboBox4.Name = "comboBox4";
			componentResourceManager.ApplyResources(comboBox3, "comboBox3");
			comboBox3.FormattingEnabled = true;
			comboBox3.Name = "comboBox3";
			groupBox2.Controls.Add(comboBox3);
			groupBox2.Controls.Add(comboBox4);
			groupBox2.Controls.Add(label4);
			groupBox2.Controls.Add(label3);
			componentResourceManager.ApplyResources(groupBox2, "groupBox2");
			groupBox2.Name = "groupBox2";
			groupBox2.TabStop = false;
			componentResourceManager.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(groupBox2);
			Controls.Add(groupBox1);
			Name = "DocumentPropertiesControlAdvanced";
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			groupBox2.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
