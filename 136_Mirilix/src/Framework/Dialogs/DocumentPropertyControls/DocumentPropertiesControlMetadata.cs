/*
 * Displays a document's RDF metadata as a tree. Setting Document clears the tree, parses the
 * metadata string with RDFReader and mirrors the resulting node hierarchy through the recursive
 * ParseRdfDocument. Any exception from parsing or building is reported through
 * PDFUtil.Report.MsgSilent and not rethrown, so nodes built before the failure stay shown.
 */
namespace Mirilix.Framework.Dialogs.DocumentPropertyControls
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Mirilix.Core.Utilities.RDF;
	using DradeZa;
	using DradeZa.Util;

	/// <summary>
	/// User control for metadata for a document.
	/// </summary>
	public class DocumentPropertiesControlMetadata : System.Windows.Forms.UserControl
	{
		private Document m_document;
		#region Components
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TreeView treeViewMetadata;
		private System.Windows.Forms.Label labelCopyrightStatus;
		private System.Windows.Forms.Label labelCopyrightNotice;
		private System.Windows.Forms.Label labelCopyrightInfoUrl;
		private System.Windows.Forms.ComboBox comboBoxCopyrightStatus;
		private System.Windows.Forms.TextBox textBoxCopyrightNotice;
		private System.Windows.Forms.TextBox textBoxCopyrightInfoUrl;
		private ToolTip toolTip;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public DocumentPropertiesControlMetadata()
		{
			this.InitializeComponent();
		}

		#region Properties

		/// <summary>
		/// Gets or sets the document.
		/// </summary>
		public Document Document
		{
			get
			{
				return m_document;
			}
			set
			{
				this.m_document = value;

				// A null document is only stored, leaving the previous tree in place.
				if (value != null)
				{
					try
					{
						this.treeViewMetadata.Nodes.Clear();
						String metadata = value.Metadata;

						// Documents without metadata leave the tree empty, so nodes from a
						// previously set document are not shown.
						if (metadata != null && metadata.Length > 0)
						{
							RDFReader reader = new RDFReader(metadata);
							RDFDocument doc = reader.ParseDom();

							// The root node is added first so ParseRdfDocument can fill Nodes[0]
							// in place.
							this.treeViewMetadata.Nodes.Add(new TreeNode());

							this.ParseRdfDocument(doc.RDFMain, this.treeViewMetadata.Nodes[0]);

							this.treeViewMetadata.ExpandAll();
						}
					}
					catch (Exception exc)
					{
						PDFUtil.Report.MsgSilent("DocumentPropertiesMetadata", exc.Message);
					}
				}
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Sets the node's text to its name, appending " = " and its text when that is non-empty.
		/// It then adds each attribute as a leaf "key = value" before recursing into children, so
		/// attributes come before child elements; a node named title with text Draft shows as
		/// "title = Draft".
		/// </summary>
		private void ParseRdfDocument(RDFNode node, TreeNode parent)
		{
			parent.Text = node.Name;

			if (node.Text != null && node.Text.Length > 0)
			{
				parent.Text += " = " + node.Text;
			}

			foreach (System.Collections.Generic.KeyValuePair<String, String> p in node.Attributes)
			{
				parent.Nodes.Add(p.Key + " = " + p.Value);
			}

			foreach (RDFNode child in node.Children)
			{
				TreeNode tn = new TreeNode();
				// Each child subtree is filled completely before it is attached, so the tree's
				// depth follows the RDF nesting.
				this.ParseRdfDocument(child, tn);
				parent.Nodes.Add(tn);
			}
		}

		#endregion Methods

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion Dispose

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentPropertiesControlMetadata));
			this.treeViewMetadata = new System.Windows.Forms.TreeView();
			this.labelCopyrightStatus = new System.Windows.Forms.Label();
			this.labelCopyrightNotice = new System.Windows.Forms.Label();
			this.labelCopyrightInfoUrl = new System.Windows.Forms.Label();
			this.comboBoxCopyrightStatus = new System.Windows.Forms.ComboBox();
			this.textBoxCopyrightNotice = new System.Windows.Forms.TextBox();
			this.textBoxCopyrightInfoUrl = new System.Windows.Forms.TextBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// treeViewMetadata
			// 
			resources.ApplyResources(this.treeViewMetadata, "treeViewMetadata");
			this.treeViewMetadata.Name = "treeViewMetadata";
			this.toolTip.SetToolTip(this.treeViewMetadata, resources.GetString("treeViewMetadata.ToolTip"));
			// 
			// labelCopyrightStatus
			// 
			resources.ApplyResources(this.labelCopyrightStatus, "labelCopyrightStatus");
			this.labelCopyrightStatus.Name = "labelCopyrightStatus";
			// 
			// labelCopyrightNotice
			// 
			resources.ApplyResources(this.labelCopyrightNotice, "labelCopyrightNotice");
			this.labelCopyrightNotice.Name = "labelCopyrightNotice";
			// 
			// labelCopyrightInfoUrl
			// 
			resources.ApplyResources(this.labelCopyrightInfoUrl, "labelCopyrightInfoUrl");
			this.labelCopyrightInfoUrl.Name = "labelCopyrightInfoUrl";
			// 
			// comboBoxCopyrightStatus
			// 
			this.comboBoxCopyrightStatus.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxCopyrightStatus, "comboBoxCopyrightStatus");
			this.comboBoxCopyrightStatus.Name = "comboBoxCopyrightStatus";
			this.toolTip.SetToolTip(this.comboBoxCopyrightStatus, resources.GetString("comboBoxCopyrightStatus.ToolTip"));
			// 
			// textBoxCopyrightNotice
			// 
			resources.ApplyResources(this.textBoxCopyrightNotice, "textBoxCopyrightNotice");
			this.textBoxCopyrightNotice.Name = "textBoxCopyrightNotice";
			this.toolTip.SetToolTip(this.textBoxCopyrightNotice, resources.GetString("textBoxCopyrightNotice.ToolTip"));
			// 
			// textBoxCopyrightInfoUrl
			// 
			resources.ApplyResources(this.textBoxCopyrightInfoUrl, "textBoxCopyrightInfoUrl");
			this.textBoxCopyrightInfoUrl.Name = "textBoxCopyrightInfoUrl";
			this.toolTip.SetToolTip(this.textBoxCopyrightInfoUrl, resources.GetString("textBoxCopyrightInfoUrl.ToolTip"));
			// 
			// DocumentPropertiesControlMetadata
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textBoxCopyrightInfoUrl);
			this.Controls.Add(this.textBoxCopyrightNotice);
			this.Controls.Add(this.comboBoxCopyrightStatus);
			this.Controls.Add(this.labelCopyrightInfoUrl);
			this.Controls.Add(this.labelCopyrightNotice);
			this.Controls.Add(this.labelCopyrightStatus);
			this.Controls.Add(this.treeViewMetadata);
			this.Name = "DocumentPropertiesControlMetadata";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Component Designer generated code
	}
}
