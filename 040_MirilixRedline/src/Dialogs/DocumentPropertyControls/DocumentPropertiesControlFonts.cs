/*
 * Lists every font of a PDF document in a tree view, one top-level node per font with its details
 * as child nodes. Assigning Document rebuilds the whole tree: it first loads the fonts of each
 * page, then reads the font catalog's info items, so the catalog reflects every page before it is
 * listed. Setting Document to null leaves the tree empty.
 */
using System.Collections.Generic;
using System.Text;
using DradeZa;
using System.Windows.Forms;
using Mirilix.Utilities.PDF;
using Mirilix.Utilities;
using DradeZa.Fonts;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Objects;
using DradeZa.IO;
using Mirilix.Redline.Dialogs.DocumentPropertyControls;

namespace Mirilix.Redline.Dialogs.DocumentPropertyControls
{
    public class DocumentPropertiesControlFonts : UserControl
    {

        #region Initialize
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TreeView treeViewFonts;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentPropertiesControlFonts));
            this.treeViewFonts = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // treeViewFonts
            // 
            resources.ApplyResources(this.treeViewFonts, "treeViewFonts");
            this.treeViewFonts.Name = "treeViewFonts";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeViewFonts);
            this.Name = "DocumentPropertiesControlFonts";
            this.ResumeLayout(false);
        }

        #endregion Initialize

        public DocumentPropertiesControlFonts()
        {
            InitializeComponent();
        }

        #region Members

        /// <summary>
        /// The document whose fonts are shown. Only the Document setter assigns it, and that setter
        /// also refills the tree.
        /// </summary>
        PDF.Document m_oDoc;

        #endregion Members



        #region Properties
        /// <summary>
        /// Reading returns the stored document. Writing clears the tree first, so a new document
        /// never mixes with the fonts of the previous one.
        /// </summary>
        public Document Document
        {
            get { return m_oDoc; }
            set
            {
                m_oDoc = value;
                treeViewFonts.Nodes.Clear();
                if (m_oDoc != null)
                {
                    // Every page's fonts are loaded before the catalog is queried, so fonts used
                    // only on later pages are included in the list.
                    foreach (Page p in m_oDoc.DocCatalog.Pages)
                    {
                        p.LoadFonts();
                    }
                    List<FontInfoItem> fDict = m_oDoc.FontCatalog.GetFontInfoItems();
                    foreach (FontInfoItem fontInfo in fDict)
                    {
                        // Node text is the font name. An embedded font gets the embedded text in
                        // parentheses, and a subset font adds a space and the subset text before
                        // the closing parenthesis.
                        StringBuilder text = new StringBuilder();
                        text.Append(fontInfo.Name);
                        if (fontInfo.Embedded)
                        {
                            text.Append(" (");
                            text.Append(Properties.Resources.EMBEDDED);
                            if (fontInfo.Subset)
                            {
                                text.Append(' ');
                                text.Append(Properties.Resources.TEXT_FONT_SUBSET);
                                text.Append(')');
                            }
                            else
                            {
                                text.Append(')');
                            }
                        }
                        TreeNode treeNode = new TreeNode(text.ToString());
                        // Font type and encoding are always added as child nodes. The base font
                        // name and descendant font type are added only when they are not null, so
                        // simple fonts get two children and others up to four.
                        treeNode.Nodes.Add(Properties.Resources.TEXT_FONT_TYPE + ": " +
                            fontInfo.FontType);
                        treeNode.Nodes.Add(Properties.Resources.TEXT_ENCODE + ": " +
                            fontInfo.Encoding);
                        if (fontInfo.ActualName != null)
                            treeNode.Nodes.Add(Properties.Resources.DPFONT_PSBASEFONT + ": " +
                                fontInfo.ActualName);
                        if (fontInfo.ActualFontType != null)
                            treeNode.Nodes.Add(Properties.Resources.DPFONT_DESCENDANDTFONTTYPE + ": " +
                                fontInfo.ActualFontType);
                        treeViewFonts.Nodes.Add(treeNode);
                    }
                    // Expands every node so each font's details are visible without clicking.
                    treeViewFonts.ExpandAll();
                }
            }
        }
        #endregion Properties

        #region Methods
        public void ApplyChanges()
        {
        }
        #endregion Methods


    }
}
