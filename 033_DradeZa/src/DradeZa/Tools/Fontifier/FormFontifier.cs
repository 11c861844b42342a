/*
 * Windows Forms tool that opens font files, shows each font's structure in a tree, and draws a
 * sample glyph of the selected font. Opening a file picks a loader by extension, and each font
 * object is stored in the Tag of its tree node. Selecting a node finds the nearest tagged node and
 * draws "P" into a shared bitmap that the top panel paints. The same selection enables the
 * Multiple Master controls when the font is a Multiple Master Type 1 font. Create builds an
 * instance from the entered weight, width and italic angle and adds it as a new top-level node.
 * Save writes the selected font's outline for the entered text as C# source.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace DradeZa.Tools.Fontifier
{
	public class FormFontifier : Form
	{
		private MainMenu mainMenu;

		private MenuItem menuItemFile;

		private MenuItem menuItemOpen;

		private OpenFileDialog openFileDialog;

		private TreeView treeView;

		private IContainer components;

		private Panel panelCharDisplay;

		private Mirilix.PostScript.PSInterpreter psInterpreter;

		private ColumnHeader columnHeaderFileName;

		private ColumnHeader columnHeaderFullName;

		private ListView listViewFonts;

		private ColumnHeader columnHeaderFamilyName;

		private ColumnHeader columnHeaderSubFamilyName;

		private ColumnHeader columnHeaderID;

		private ColumnHeader columnHeaderPostScript;

		private Panel panelMM;

		private GroupBox groupBoxMM;

		private Label labelMMWeight;

		private Label labelMMWidth;

		private Button buttonMMCreate;

		private TextBox textBoxMMWeight;

		private TextBox textBoxMMWidth;

		private Label labelMMItalicAngle;

		private TextBox textBoxMMItalicAngle;

		private GroupBox groupBoxGraphicsPath;

		private Button buttonGraphicsPathSave;

		private TextBox textBoxGraphicsPath;

		/// <summary>
		/// Shared 800x100 off-screen image: DrawFontSample renders into it, and
		/// panelCharDisplay_Paint copies it onto the panel.
		/// </summary>
		private Bitmap fontBitmap;

		public FormFontifier()
		{
			// Must run before groupBoxMM is touched below, because it creates all the controls.
			this.InitializeComponent();
			psInterpreter = new Mirilix.PostScript.PSInterpreter();
			fontBitmap = new Bitmap(800, 100);
			// Stays disabled until a Multiple Master Type 1 font is selected.
			groupBoxMM.Enabled = false;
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
		/// Layout is suspended while controls are built. treeView is added to Controls first, so
		/// its Fill dock takes whatever space the Top, Right and Bottom docked controls leave.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			mainMenu = new MainMenu(components);
			menuItemFile = new MenuItem();
			menuItemOpen = new MenuItem();
			openFileDialog = new OpenFileDialog();
			treeView = new TreeView();
			panelCharDisplay = new Panel();
			listViewFonts = new ListView();
			columnHeaderFileName = new ColumnHeader();
			columnHeaderFullName = new ColumnHeader();
			columnHeaderFamilyName = new ColumnHeader();
			columnHeaderSubFamilyName = new ColumnHeader();
			columnHeaderID = new ColumnHeader();
			columnHeaderPostScript = new ColumnHeader();
			panelMM = new Panel();
			groupBoxMM = new GroupBox();
			labelMMItalicAngle = new Label();
			textBoxMMItalicAngle = new TextBox();
			labelMMWeight = new Label();
			labelMMWidth = new Label();
			buttonMMCreate = new Button();
			textBoxMMWeight = new TextBox();
			textBoxMMWidth = new TextBox();
			groupBoxGraphicsPath = new GroupBox();
			textBoxGraphicsPath = new TextBox();
			buttonGraphicsPathSave = new Button();
			panelMM.SuspendLayout();
			groupBoxMM.SuspendLayout();
			groupBoxGraphicsPath.SuspendLayout();
			base.SuspendLayout();
			mainMenu.MenuItems.AddRange(new MenuItem[]
			{
				menuItemFile
			});
			menuItemFile.Index = 0;
			menuItemFile.MenuItems.AddRange(new MenuItem[]
			{
				menuItemOpen
			});
			menuItemFile.Text = "File";
			menuItemOpen.Index = 0;
			menuItemOpen.Text = "Open";
			menuItemOpen.Click += new System.EventHandler(menuItemOpen_Click);
			openFileDialog.Filter = "Fonts|*.pfb;*.ttf;*.ttc|Adobe Fonts|*.pfb|Compact Font Format|*.cff|True Type Fonts|*.ttf|True Type Collections|*.ttc";
			treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			treeView.Location = new System.Drawing.Point(0, 88);
			treeView.Name = "treeView";
			treeView.Size = new System.Drawing.Size(675, 430);
			treeView.TabIndex = 5;
			treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(treeView_AfterSelect);
			panelCharDisplay.BackColor = System.Drawing.Color.White;
			panelCharDisplay.Dock = System.Windows.Forms.DockStyle.Top;
			panelCharDisplay.Location = new System.Drawing.Point(0, 0);
			panelCharDisplay.Name = "panelCharDisplay";
			panelCharDisplay.Size = new System.Drawing.Size(848, 88);
			panelCharDisplay.TabIndex = 6;
			panelCharDisplay.Paint += new System.Windows.Forms.PaintEventHandler(panelCharDisplay_Paint);
			listViewFonts.Columns.AddRange(new ColumnHeader[]
			{
				columnHeaderFileName,
				columnHeaderFullName,
				columnHeaderFamilyName,
				columnHeaderSubFamilyName,
				columnHeaderID,
				columnHeaderPostScript
			});
			listViewFonts.Dock = System.Windows.Forms.DockStyle.Bottom;
			listViewFonts.Location = new System.Drawing.Point(0, 518);
			listViewFonts.Name = "listViewFonts";
			listViewFonts.Size = new System.Drawing.Size(848, 72);
			listViewFonts.TabIndex = 7;
			listViewFonts.UseCompatibleStateImageBehavior = false;
			listViewFonts.View = System.Windows.Forms.View.Details;
			columnHeaderFileName.Text = "File Name";
			columnHeaderFileName.Width = 120;
			columnHeaderFullName.Text = "Full Name";
			columnHeaderFullName.Width = 200;
			columnHeaderFamilyName.Text = "Family Name";
			columnHeaderFamilyName.Width = 150;
			columnHeaderSubFamilyName.Text = "Sub Family Name";
			columnHeaderSubFamilyName.Width = 150;
			columnHeaderID.Text = "ID";
			columnHeaderPostScript.Text = "PostScript";
			columnHeaderPostScript.Width = 150;
			panelMM.Controls.Add(groupBoxGraphicsPath);
			panelMM.Controls.Add(groupBoxMM);
			panelMM.Dock = System.Windows.Forms.DockStyle.Right;
			panelMM.Location = new System.Drawing.Point(675, 88);
			panelMM.Name = "panelMM";
			panelMM.Size = new System.Drawing.Size(173, 430);
			panelMM.TabIndex = 8;
			groupBoxMM.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			groupBoxMM.Controls.Add(labelMMItalicAngle);
			groupBoxMM.Controls.Add(textBoxMMItalicAngle);
			groupBoxMM.Controls.Add(labelMMWeight);
			groupBoxMM.Controls.Add(labelMMWidth);
			groupBoxMM.Controls.Add(buttonMMCreate);
			groupBoxMM.Controls.Add(textBoxMMWeight);
			groupBoxMM.Controls.Add(textBoxMMWidth);
			groupBoxMM.Location = new System.Drawing.Point(6, 6);
			groupBoxMM.Name = "groupBoxMM";
			groupBoxMM.Size = new System.Drawing.Size(155, 248);
			groupBoxMM.TabIndex = 0;
			groupBoxMM.TabStop = false;
			groupBoxMM.Text = "Multiple Master";
			labelMMItalicAngle.AutoSize = true;
			labelMMItalicAngle.Location = new System.Drawing.Point(6, 122);
			labelMMItalicAngle.Name = "labelMMItalicAngle";
			labelMMItalicAngle.Size = new System.Drawing.Size(76, 17);
			labelMMItalicAngle.TabIndex = 6;
			labelMMItalicAngle.Text = "Italic Angle";
			textBoxMMItalicAngle.Location = new System.Drawing.Point(9, 142);
			textBoxMMItalicAngle.Name = "textBoxMMItalicAngle";
			textBoxMMItalicAngle.Size = new System.Drawing.Size(140, 22);
			textBoxMMItalicAngle.TabIndex = 5;
			labelMMWeight.AutoSize = true;
			labelMMWeight.Location = new System.Drawing.Point(6, 20);
			labelMMWeight.Name = "labelMMWeight";
			labelMMWeight.Size = new System.Drawing.Size(52, 17);
			labelMMWeight.TabIndex = 4;
			labelMMWeight.Text = "Weight";
			labelMMWidth.AutoSize = true;
			labelMMWidth.Location = new System.Drawing.Point(6, 69);
			labelMMWidth.Name = "labelMMWidth";
			labelMMWidth.Size = new System.Drawing.Size(44, 17);
			labelMMWidth.TabIndex = 3;
			labelMMWidth.Text = "Width";
			buttonMMCreate.Location = new System.Drawing.Point(9, 199);
			buttonMMCreate.Name = "buttonMMCreate";
			buttonMMCreate.Size = new System.Drawing.Size(70, 31);
			buttonMMCreate.TabIndex = 2;
			buttonMMCreate.Text = "Create";
			buttonMMCreate.UseVisualStyleBackColor = true;
			buttonMMCreate.Click += new System.EventHandler(buttonMMCreate_Click);
			textBoxMMWeight.Location = new System.Drawing.Point(9, 40);
			textBoxMMWeight.Name = "textBoxMMWeight";
			textBoxMMWeight.Size = new System.Drawing.Size(140, 22);
			textBoxMMWeight.TabIndex = 1;
			textBoxMMWidth.Location = new System.Drawing.Point(9, 89);
			textBoxMMWidth.Name = "textBoxMMWidth";
			textBoxMMWidth.Size = new System.Drawing.Size(140, 22);
			textBoxMMWidth.TabIndex = 0;
			groupBoxGraphicsPath.Controls.Add(buttonGraphicsPathSave);
			groupBoxGraphicsPath.Controls.Add(textBoxGraphicsPath);
			groupBoxGraphicsPath.Location = new System.Drawing.Point(6, 260);
			groupBoxGraphicsPath.Name = "groupBoxGraphicsPath";
			groupBoxGraphicsPath.Size = new System.Drawing.Size(155, 164);
			groupBoxGraphicsPath.TabIndex = 1;
			groupBoxGraphicsPath.TabStop = false;
			groupBoxGraphicsPath.Text = "Graphics Path";
			textBoxGraphicsPath.Location = new System.Drawing.Point(6, 21);
			textBoxGraphicsPath.Name = "textBoxGraphicsPath";
			textBoxGraphicsPath.Size = new System.Drawing.Size(143, 22);
			textBoxGraphicsPath.TabIndex = 0;
			buttonGraphicsPathSave.Location = new System.Drawing.Point(9, 49);
			buttonGraphicsPathSave.Name = "buttonGraphicsPathSave";
			buttonGraphicsPathSave.Size = new System.Drawing.Size(75, 28);
			buttonGraphicsPathSave.TabIndex = 1;
			buttonGraphicsPathSave.Text = "Save...";
			buttonGraphicsPathSave.UseVisualStyleBackColor = true;
			buttonGraphicsPathSave.Click += new System.EventHandler(buttonGraphicsPathSave_Click);
			base.ClientSize = new System.Drawing.Size(848, 590);
			base.Controls.Add(treeView);
			base.Controls.Add(panelMM);
			base.Controls.Add(listViewFonts);
			base.Controls.Add(panelCharDisplay);
			base.MaximizeBox = false;
			base.Menu = mainMenu;
			base.MinimumSize = new System.Drawing.Size(320, 200);
			base.Name = "FormFontifier";
			this.Text = "Mirilix Fontifier";
			base.Load += new System.EventHandler(FormFontifier_Load);
			panelMM.ResumeLayout(false);
			groupBoxMM.ResumeLayout(false);
			groupBoxMM.PerformLayout();
			groupBoxGraphicsPath.ResumeLayout(false);
			groupBoxGraphicsPath.PerformLayout();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// The lowercased extension chooses the loader, and an extension not listed does nothing.
		/// Type 1 and CFF fonts get child nodes from AddTreeNodes, while TrueType nodes get none.
		/// On any exception the stream is closed and the exception rethrown, and the cursor is
		/// restored in every case, including the early return for a duplicate Type 1 font.
		/// </summary>
		private void menuItemOpen_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
			{
				// Starts null so the catch block can tell whether the file was opened.
				FileStream fileStream = null;
				try
				{
					base.Cursor = Cursors.WaitCursor;
					string fileName = openFileDialog.FileName;
					FontTreeNodeFactory fontTreeNodeFactory = new FontTreeNodeFactory();
					fileStream = new FileStream(fileName, System.IO.FileMode.Open, FileAccess.Read, System.IO.FileShare.Read);
					BufferedStream bufferedStream = new BufferedStream(fileStream);
					// Lowercasing lets ".PFB" and ".pfb" take the same branch.
					switch (Path.GetExtension(fileName).ToLower())
					{
						case ".pfb":
						{
							Mirilix.Fonts.Type1.Type1Font type1Font = new Mirilix.Fonts.Type1.Type1Font(new DradeZa.Fonts.FontServiceProvider(), this.psInterpreter, bufferedStream);
							// A Type 1 font whose name matches an existing top-level node is not
							// added twice; that node is selected instead, and the stream is
							// closed.
							foreach (TreeNode treeNode2 in treeView.Nodes)
							{
								if (treeNode2.Text == type1Font.FontName)
								{
									treeView.SelectedNode = treeNode2;
									fileStream.Close();
									return;
								}
							}
							// Tag holds the font object so selection and the Create and Save
							// buttons can find it.
							FontTreeNode fontTreeNode3 = fontTreeNodeFactory.Create(type1Font.FontName) as FontTreeNode;
							fontTreeNode3.Tag = type1Font;
							type1Font.AddTreeNodes(fontTreeNodeFactory, fontTreeNode3);
							treeView.Nodes.Add(fontTreeNode3);
							treeView.SelectedNode = fontTreeNode3;
							// Closed only after the tree has been built from it; the node keeps
							// the font in its Tag.
							type1Font.Close();
							break;
						}
						case ".cff":
						{
							Mirilix.Fonts.Type1.Type1CFF type1CFF = new Mirilix.Fonts.Type1.Type1CFF(new DradeZa.Fonts.FontServiceProvider(), this.psInterpreter, bufferedStream, false);
							type1CFF.Parse();
							// The file node is named after the file and has no Tag, and each font
							// in the CFF set gets a tagged child node; nothing is selected
							// afterwards.
							FontTreeNode fontTreeNode = fontTreeNodeFactory.Create(Path.GetFileName(fileName)) as FontTreeNode;
							foreach (Mirilix.Fonts.Type1.Type1Font current in type1CFF.Fonts)
							{
								FontTreeNode fontTreeNode2 = fontTreeNodeFactory.Create(current.FontName) as FontTreeNode;
								fontTreeNode2.Tag = current;
								current.AddTreeNodes(fontTreeNodeFactory, fontTreeNode2);
								fontTreeNode.Nodes.Add(fontTreeNode2);
							}
							treeView.Nodes.Add(fontTreeNode);
							type1CFF.Close();
							break;
						}
						case ".ttf":
						{
							Mirilix.Fonts.TrueType.TTFont tTFont = Mirilix.Fonts.TrueType.TTFont.FromStream(new DradeZa.Fonts.FontServiceProvider(), bufferedStream, false, false);
							// A single TrueType font becomes one tagged node with no children and
							// is selected at once.
							TreeNode treeNode = new TreeNode(Path.GetFileName(fileName))
							{
								Tag = tTFont
							};
							treeView.Nodes.Add(treeNode);
							treeView.SelectedNode = treeNode;
							break;
						}
						case ".ttc":
						{
							Mirilix.Fonts.TrueType.TTCollection tTCollection = Mirilix.Fonts.TrueType.TTCollection.FromStream(new DradeZa.Fonts.FontServiceProvider(), bufferedStream);
							foreach (Mirilix.Fonts.TrueType.TTFont collectionFont in tTCollection)
							{
								// Each font in the collection becomes its own top-level node,
								// named by its PostScript name, and none is selected.
								TreeNode collectionNode = new TreeNode(collectionFont.PostScriptName)
								{
									Tag = collectionFont
								};
								treeView.Nodes.Add(collectionNode);
							}
							break;
						}
					}
				}
				catch
				{
					if (fileStream != null)
					{
						fileStream.Close();
					}
					// Rethrows after closing so the error still reaches the caller.
					throw;
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Renders the letter "P" at size 24 into fontBitmap, cleared to white first. The matrix
		/// scales by 36 and shifts y by 75, so the point (1, -1) lands at pixel (36, 39).
		/// </summary>
		private void DrawFontSample(Mirilix.Fonts.AFont font)
		{
			DradeZa.PDFGraphics.Rendering.APDFGraphics aPDFGraphics = DradeZa.PDFGraphics.Rendering.APDFGraphics.FromImage(this.fontBitmap, DradeZa.PDFGraphics.Rendering.APDFGraphicsType.Normal);
			aPDFGraphics.Clear(Color.White);
			aPDFGraphics.SmoothingMode = SmoothingMode.HighQuality;
			aPDFGraphics.Transform = new Matrix(36f, 0f, 0f, 36f, 0f, 75f);
			DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush iPDFBrush = aPDFGraphics.CreateBrush(DradeZa.PDFGraphics.Rendering.PDFColors.Black);
			DradeZa.PDFGraphics.Rendering.FontRenderer.DrawString(aPDFGraphics, font, iPDFBrush, "P", 24);
			iPDFBrush.Dispose();
			aPDFGraphics.Dispose();
			// Forces the panel to repaint with the new bitmap.
			this.panelCharDisplay.Invalidate();
		}

		private void panelCharDisplay_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (fontBitmap != null)
			{
				e.Graphics.DrawImage(fontBitmap, 10, 0);
			}
		}

		/// <summary>
		/// If the chosen node has no Tag, the code climbs to the nearest ancestor that has one. A
		/// Tag that is not an AFont stops the climb and leaves aFont null, so no sample is drawn.
		/// </summary>
		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode node = e.Node;
			while (node.Tag == null && node.Parent != null)
			{
				node = node.Parent;
			}
			Mirilix.Fonts.AFont aFont = node.Tag as Mirilix.Fonts.AFont;
			if (aFont != null)
			{
				this.DrawFontSample((Mirilix.Fonts.AFont)node.Tag);
			}
			// A null aFont fails this test, which disables the Multiple Master group.
			if (aFont is Mirilix.Fonts.Type1.Type1Font)
			{
				this.groupBoxMM.Enabled = (aFont as Mirilix.Fonts.Type1.Type1Font).IsMultipleMaster;
				return;
			}
			this.groupBoxMM.Enabled = false;
		}

		private void FormFontifier_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Uses the selected node's own Tag without climbing, so the font node itself must be
		/// selected. Weight and width are passed in that order; for example, weight "500" with
		/// width "abc" returns without creating anything.
		/// </summary>
		private void buttonMMCreate_Click(object sender, System.EventArgs e)
		{
			TreeNode selectedNode = treeView.SelectedNode;
			if (selectedNode != null)
			{
				Mirilix.Fonts.Type1.Type1Font type1Font = selectedNode.Tag as Mirilix.Fonts.Type1.Type1Font;
				if (type1Font != null && type1Font.IsMultipleMaster)
				{
					// An empty or non-numeric italic angle falls back to 0, whereas an empty or
					// non-numeric weight or width creates nothing.
					int weight;
					int width;
					if (!int.TryParse(textBoxMMWeight.Text, out weight) || !int.TryParse(textBoxMMWidth.Text, out width))
					{
						return;
					}
					int parameter = 0;
					try
					{
						parameter = int.Parse(textBoxMMItalicAngle.Text);
					}
					catch
					{
					}
					Mirilix.Fonts.Type1.Type1Font type1Font2 = type1Font.GenerateMultipleMasterInstance(parameter, new int[]
					{
						weight,
						width
					});
					// A null result adds nothing to the tree.
					if (type1Font2 != null)
					{
						FontTreeNodeFactory fontTreeNodeFactory = new FontTreeNodeFactory();
						FontTreeNode fontTreeNode = fontTreeNodeFactory.Create(type1Font2.FontName) as FontTreeNode;
						fontTreeNode.Tag = type1Font2;
						type1Font2.AddTreeNodes(fontTreeNodeFactory, fontTreeNode);
						treeView.Nodes.Add(fontTreeNode);
						treeView.SelectedNode = fontTreeNode;
						// Closed after its child nodes are built, as in the .pfb branch.
						type1Font2.Close();
					}
				}
			}
		}

		/// <summary>
		/// Only a path of the GDI type is written; any other result does nothing. The text is a C#
		/// snippet building a GraphicsPath from a PointF array and a byte array of point types.
		/// </summary>
		private void buttonGraphicsPathSave_Click(object sender, System.EventArgs e)
		{
			TreeNode selectedNode = treeView.SelectedNode;
			if (selectedNode != null)
			{
				Mirilix.Fonts.AFont aFont = selectedNode.Tag as Mirilix.Fonts.AFont;
				if (aFont != null)
				{
					DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath graphicsPath = DradeZa.PDFGraphics.Rendering.FontRenderer.GetGraphicsPath(null, aFont, textBoxGraphicsPath.Text);
					if (graphicsPath is DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI.PDFGraphicsPathGDI)
					{
						string pathFileName;
						using (SaveFileDialog saveFileDialog = new SaveFileDialog())
						{
							saveFileDialog.FileName = "graphicspath.txt";
							// Cancelling returns before the file stream is created, so no file is
							// touched.
							if (saveFileDialog.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
							{
								return;
							}
							pathFileName = saveFileDialog.FileName;
						}
						// FileMode.Create replaces the contents of an existing file.
						FileStream fileStream = new FileStream(pathFileName, System.IO.FileMode.Create, FileAccess.ReadWrite, FileShare.None);
						byte[] pathTypes = (graphicsPath as DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI.PDFGraphicsPathGDI).GraphicsPath.PathTypes;
						PointF[] pathPoints = (graphicsPath as DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI.PDFGraphicsPathGDI).GraphicsPath.PathPoints;
						StringBuilder stringBuilder = new StringBuilder();
						stringBuilder.AppendLine("GraphicsPath gp = new GraphicsPath(new PointF[]");
						stringBuilder.AppendLine("{");
						int num = 0;
						PointF[] array = pathPoints;
						for (int i = 0; i < array.Length; i++)
						{
							PointF pointF = array[i];
							// Eight points per line, each line indented three spaces. With 10
							// points, the first line holds 8 and the second holds 2, ended by the
							// AppendLine after the loop. A count that is a multiple of 8 leaves an
							// empty line before the closing brace.
							if (num++ % 8 == 0)
							{
								stringBuilder.Append("   ");
							}
							// ToString uses the invariant culture, so the decimal separator is
							// always a point and the text compiles as C#.
							stringBuilder.Append(" new PointF(" + pointF.X.ToString(CultureInfo.InvariantCulture) + "f, " + pointF.Y.ToString(CultureInfo.InvariantCulture) + "f),");
							if (num % 8 == 0)
							{
								stringBuilder.AppendLine(string.Empty);
							}
						}
						stringBuilder.AppendLine(string.Empty);
						stringBuilder.AppendLine("},");
						stringBuilder.AppendLine("    new byte[]");
						stringBuilder.AppendLine("{");
						num = 0;
						byte[] array2 = pathTypes;
						for (int i = 0; i < array2.Length; i++)
						{
							byte b2 = array2[i];
							// Same layout as the points, with 48 type bytes per line.
							if (num++ % 48 == 0)
							{
								stringBuilder.Append("   ");
							}
							stringBuilder.Append(" " + b2.ToString() + ",");
							if (num % 48 == 0)
							{
								stringBuilder.AppendLine(string.Empty);
							}
						}
						stringBuilder.AppendLine(string.Empty);
						stringBuilder.AppendLine("    });");
						string text = stringBuilder.ToString();
						// The generated text is ASCII only, so casting each char to a byte writes
						// one byte per character.
						byte[] array3 = new byte[text.Length];
						for (int j = 0; j < array3.Length; j++)
						{
							array3[j] = (byte)text[j];
						}
						fileStream.Write(array3, 0, array3.Length);
						fileStream.Flush();
						fileStream.Close();
					}
				}
			}
		}
	}
}
