/*
 * Rebuilds a tree of the document's fonts each time Document is set. It clears the tree, loads
 * fonts on every page, then reads the font catalog and adds one node per font, with children for
 * type, encoding and any actual font details. Finally it expands the whole tree.
 */
using DradeZa;
using DradeZa.Fonts;
using Mirilix.Properties;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.DocumentPropertyControls
{
	public class DocumentPropertiesControlFonts : UserControl
	{
		private Document document;

		private IContainer components;

		private TreeView treeViewFonts;

		public DocumentPropertiesControlFonts()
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
				// The tree is cleared before the null check, so assigning null leaves it empty.
				treeViewFonts.Nodes.Clear();
				if (document == null)
				{
					return;
				}
				foreach (Page item in document.DocCatalog.Pages)
				{
					item.LoadFonts(false);
				}
				foreach (FontInfoItem fontInfoItem in document.FontCatalog.GetFontInfoItems())
				{
					StringBuilder stringBuilder = new StringBuilder();
					stringBuilder.Append(fontInfoItem.Name);
					// Embedded fonts read as name (StrEmbedded) or name (StrEmbedded StrSubset);
					// Subset is consulted only for embedded fonts.
					if (fontInfoItem.Embedded)
					{
						stringBuilder.Append(" (");
						stringBuilder.Append(Resources.StrEmbedded);
						if (fontInfoItem.Subset)
						{
							stringBuilder.Append(' ');
							stringBuilder.Append(Resources.StrSubset);
							stringBuilder.Append(')');
						}
						else
						{
							stringBuilder.Append(')');
						}
					}
					TreeNode treeNode = new TreeNode(stringBuilder.ToString());
					treeNode.Nodes.Add(Resources.StrType + ": " + fontInfoItem.FontType);
					treeNode.Nodes.Add(Resources.StrEncoding + ": " + fontInfoItem.Encoding);
					// The actual name and type lines appear only when the catalog supplies them.
					if (fontInfoItem.ActualName != null)
					{
						treeNode.Nodes.Add(Resources.StrActualFont + ": " + fontInfoItem.ActualName);
					}
					if (fontInfoItem.ActualFontType != null)
					{
						treeNode.Nodes.Add(Resources.StrActualType + ": " + fontInfoItem.ActualFontType);
					}
					treeViewFonts.Nodes.Add(treeNode);
				}
				treeViewFonts.ExpandAll();
			}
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DocumentPropertiesControlFonts));
			treeViewFonts = new TreeView();
			SuspendLayout();
			componentResourceManager.ApplyResources(treeViewFonts, "treeViewFonts");
			treeViewFonts.Name = "treeViewFonts";
			componentResourceManager.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(treeViewFonts);
			Name = "DocumentPropertiesControlFonts";
			ResumeLayout(false);
		}
	}
}
