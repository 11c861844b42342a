namespace Mirilix.Framework.Dialogs.DocumentPropertyControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Mirilix.Framework.Dialogs;
    using Mirilix.Framework.Metadata;
    using DradeZa;
    using DradeZa.Actions;
    using DradeZa.Settings;
    using Mirilix.Properties;
    using DradeZa.Util;
    using Mirilix.RegistrationEnterprise;
    using Mirilix.Utilities.RDF;

    using ProgressBarFormLib;

    public class DocumentPropertiesControlMetadata : UserControl
    {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds whatever was last assigned, even when parsing that document's metadata failed.
        /// </summary>
        private Document _doc;
        private TreeView treeViewMetadata;
        private Label labelCopyrightStatus;
        private Label labelCopyrightNotice;
        private Label labelCopyrightInfoUrl;
        private ComboBox comboBoxCopyrightStatus;
        private TextBox textBoxCopyrightNotice;
        private TextBox textBoxCopyrightInfoUrl;
        private ToolTip toolTipDocumentMetadata;

        public DocumentPropertiesControlMetadata()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting a non-null document clears the tree and rebuilds it from non-empty metadata; null
        /// or empty metadata leaves the tree empty.
        /// </summary>
        public Document Document
        {
            get
            {
                return _doc;
            }
            set
            {
                _doc = value;
                // A null document skips everything below, including the clear, so the tree keeps
                // showing the previously assigned document's metadata.
                if (value != null)
                {
                    // Parse or tree-building failures are reported silently and never reach the
                    // caller, so a bad packet leaves an empty or partly built tree on screen.
                    try
                    {
                        treeViewMetadata.Nodes.Clear();
                        string metadata = value.Metadata;
                        if (metadata != null && metadata.Length > 0)
                        {
                            RDFReader reader = new RDFReader(metadata);
                            RDFDocument rdfDoc = reader.ParseDom();
                            // An empty root is added first so that Nodes[0] exists for AddTreeNode
                            // to label and fill; the clear above guarantees it is the only root.
                            treeViewMetadata.Nodes.Add(new TreeNode());
                            AddTreeNode(rdfDoc.RDFMain, treeViewMetadata.Nodes[0]);
                            treeViewMetadata.ExpandAll();
                        }
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.MsgSilent("DocumentPropertiesMetadata", ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Fills tn from node and recurses into every child, so the tree depth equals the RDF
        /// nesting depth. For example, a node named "title" with text "Report" and one attribute
        /// lang=en becomes "title = Report" with one child node "lang = en".
        /// </summary>
        private void AddTreeNode(RDFNode node, TreeNode tn)
        {
            tn.Text = node.Name;
            if (node.Text != null && node.Text.Length > 0)
            {
                tn.Text = tn.Text + " = " + node.Text;
            }
            // Attributes are added before element children, so they always appear first under
            // their node.
            foreach (KeyValuePair<string, string> kp in node.Attributes)
            {
                tn.Nodes.Add(kp.Key + " = " + kp.Value);
            }
            foreach (RDFNode rdfNode in node.Children)
            {
                TreeNode tnode = new TreeNode();
                // Each child is filled completely before it is attached to its parent.
                AddTreeNode(rdfNode, tnode);
                tn.Nodes.Add(tnode);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, so disposing it also disposes toolTipDocumentMetadata.
            if (disposing && (this.components != null)) 
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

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
            this.toolTipDocumentMetadata = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // treeViewMetadata
            // 
            resources.ApplyResources(this.treeViewMetadata, "treeViewMetadata");
            this.treeViewMetadata.Name = "treeViewMetadata";
            this.toolTipDocumentMetadata.SetToolTip(this.treeViewMetadata, resources.GetString("treeViewMetadata.ToolTip"));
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
            resources.ApplyResources(this.comboBoxCopyrightStatus, "comboBoxCopyrightStatus");
            this.comboBoxCopyrightStatus.FormattingEnabled = true;
            this.comboBoxCopyrightStatus.Name = "comboBoxCopyrightStatus";
            this.toolTipDocumentMetadata.SetToolTip(this.comboBoxCopyrightStatus, resources.GetString("comboBoxCopyrightStatus.ToolTip"));
            // 
            // textBoxCopyrightNotice
            // 
            resources.ApplyResources(this.textBoxCopyrightNotice, "textBoxCopyrightNotice");
            this.textBoxCopyrightNotice.Name = "textBoxCopyrightNotice";
            this.toolTipDocumentMetadata.SetToolTip(this.textBoxCopyrightNotice, resources.GetString("textBoxCopyrightNotice.ToolTip"));
            // 
            // textBoxCopyrightInfoUrl
            // 
            resources.ApplyResources(this.textBoxCopyrightInfoUrl, "textBoxCopyrightInfoUrl");
            this.textBoxCopyrightInfoUrl.Name = "textBoxCopyrightInfoUrl";
            this.toolTipDocumentMetadata.SetToolTip(this.textBoxCopyrightInfoUrl, resources.GetString("textBoxCopyrightInfoUrl.ToolTip"));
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

        #endregion
      }
}
