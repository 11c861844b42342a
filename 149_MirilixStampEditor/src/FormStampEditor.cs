/*
 * Runs a desktop editor for stamp annotations: the form holds one TSAnnotation in m_Stamp and lets
 * the user add, reorder, nudge and delete its objects. The stamp is saved as a .brx file or
 * exported as a flattened bitmap. Most edits follow the same path: change m_Stamp or the selected
 * object, call refreshGraphics to rebuild the zoomed canvas bitmap and repaint the panel, refresh
 * the side preview, then set m_Modified. The history list mirrors m_Stamp.TSObjects through
 * HistoryItem wrappers, and when entries move the list order and the objects' Index values are
 * swapped together. resetMode runs before most commands to drop the active drawing tool and clear
 * highlights, and New, Open, Close, Exit and window closing all use the same save prompt while the
 * stamp is modified.
 */
using System;
using System.Drawing;
using System.Resources;
using System.IO;
using System.Collections;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.Win32;
using Mirilix.Utilities;
using Mirilix.Utilities.Interop;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.Stamp;
using Mirilix.Utilities.Stamp.Preview;
using Mirilix.Registration;
using SelviDex;

namespace Mirilix.StampEditor
{
	public partial class FormStampEditor : System.Windows.Forms.Form
	{
		/// <summary>
		/// Fixed en-US number format, so coordinates typed into the X and Y boxes parse with a
		/// period as the decimal separator whatever the user's culture.
		/// </summary>
		public static System.Globalization.NumberFormatInfo NFI = new System.Globalization.CultureInfo("en-US", false).NumberFormat;
		/// <summary>
		/// Shared logger; the constructor opens it, and handlers report caught exceptions through
		/// it.
		/// </summary>
		public static Lager log = new Lager();

		#region Fields
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemFileOpen;
		private System.Windows.Forms.MenuItem menuItemFileNew;
		private System.Windows.Forms.MenuItem menuItemFileSave;
		private System.Windows.Forms.MenuItem menuItemFileClose;
		private System.Windows.Forms.MenuItem menuItemFileExit;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.Panel panelLeft;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageGeneral;
		private System.Windows.Forms.TabPage tabPageText;
		private System.Windows.Forms.TabPage tabPageGraphics;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelAuthor;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.TextBox textBoxAuthor;
		private System.Windows.Forms.Label labelOpacity;
		private System.Windows.Forms.NumericUpDown numericUpDownOpacity;
		private System.Windows.Forms.Label labelPercentOpacity;
		private System.Windows.Forms.TextBox textBoxStampText;
		private System.Windows.Forms.Button buttonCustomize;
		private System.Windows.Forms.Label labelFont;
		private System.Windows.Forms.Label labelSize;
		private System.Windows.Forms.Label labelColor;
		private System.Windows.Forms.Button buttonColor;
		private System.Windows.Forms.ComboBox comboBoxFont;
		private System.Windows.Forms.Splitter splitterMain;
		private System.Windows.Forms.Panel panelHistory;
		private System.Windows.Forms.MenuItem menuItemFileSaveAs;
		private System.Windows.Forms.MenuItem menuItemFileSaveAsCopy;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.MenuItem menuItemView;
		private System.Windows.Forms.ToolBar toolBarGraphics;
		private System.Windows.Forms.ToolBar toolBarMain;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView listView;
		private Mirilix.Utilities.Stamp.Preview.TSPreview iTSPreview;
		private System.Windows.Forms.StatusBarPanel generalStatus;
		private System.Windows.Forms.StatusBarPanel fileNameText;
		private System.Windows.Forms.StatusBarPanel statusText;
		private System.Windows.Forms.Panel panelStampContainer;
		private System.Windows.Forms.Button buttonPlaceText;
		private System.Windows.Forms.ComboBox comboBoxSize;
		private System.Windows.Forms.ColorDialog colorDialog;
		private System.Windows.Forms.TextBox textBoxYText;
		private System.Windows.Forms.TextBox textBoxXText;
		private System.Windows.Forms.Label labelY;
		private System.Windows.Forms.Label labelXText;
		private System.Windows.Forms.MenuItem menuItemStamp;
		private System.Windows.Forms.MenuItem menuItemStampAttributes;
		private System.Windows.Forms.ToolBarButton toolBarButtonNew;
		private System.Windows.Forms.ToolBarButton toolBarButtonOpen;
		private System.Windows.Forms.ToolBarButton toolBarButtonSave;
		private System.Windows.Forms.ToolBarButton toolBarButtonSeparator;
		private System.Windows.Forms.ToolBarButton toolBarButtonZoom;
		private System.Windows.Forms.ContextMenu contextMenuZoom;
		private System.Windows.Forms.MenuItem menuItemZoom1;
		private System.Windows.Forms.MenuItem menuItemZoom2;
		private System.Windows.Forms.MenuItem menuItemZoom4;
		private System.Windows.Forms.MenuItem menuItemZoom8;
		private System.Windows.Forms.ImageList imageListToolBar;
		private System.Windows.Forms.ToolBarButton toolBarButtonRefresh;
		private System.Windows.Forms.MenuItem menuItemSeparator1;
		private System.Windows.Forms.MenuItem menuItemSeparator2;
		private System.Windows.Forms.MenuItem menuItemViewZoom;
		private System.Windows.Forms.MenuItem menuItemViewZoom1;
		private System.Windows.Forms.MenuItem menuItemViewZoom2;
		private System.Windows.Forms.MenuItem menuItemViewZoom4;
		private System.Windows.Forms.MenuItem menuItemViewZoom8;
		private System.Windows.Forms.MenuItem menuItemViewRefresh;
		private System.Windows.Forms.MenuItem menuItemHelpHelp;
		private System.Windows.Forms.MenuItem menuItemSeparator3;
		private System.Windows.Forms.MenuItem menuItemHelpAbout;
		private System.Windows.Forms.ColumnHeader columnHeaderIndex;
		private System.Windows.Forms.ColumnHeader columnHeaderType;
		private System.Windows.Forms.ColumnHeader columnHeaderDescription;
		private System.Windows.Forms.ContextMenu contextMenuHistory;
		private System.Windows.Forms.MenuItem menuItemHistoryDelete;
		private System.Windows.Forms.MenuItem menuItemEditUndo;
		private System.Windows.Forms.MenuItem menuItemViewSeparator1;
		private System.Windows.Forms.MenuItem menuItemViewLogFile;
		/// <summary>
		/// Turns on the pixel grid, which refreshGraphics draws only at zoom 4 or more.
		/// </summary>
		private bool bShowGrid;
		/// <summary>
		/// True once m_Stamp is tied to a file on disk; while it is false, Save goes through Save
		/// As.
		/// </summary>
		private bool m_Loaded;
		/// <summary>
		/// Set by edits and cleared by a successful save; New, Open, Close, Exit and window closing
		/// prompt to save while it is true.
		/// </summary>
		private bool m_Modified;
		/// <summary>
		/// Integer screen pixels per stamp pixel (1, 2, 4 or 8 from the zoom menus); panel
		/// coordinates are divided by it to get stamp coordinates.
		/// </summary>
		private int m_Zoom;
		private TSLinePath m_LinePathObjects;
		private string m_stampFilePath;
		/// <summary>
		/// Stamp rendered at the current zoom with grid and gradient guide; while it is null the
		/// paint handler draws nothing.
		/// </summary>
		private Bitmap m_AnnotImage;
		/// <summary>
		/// Cached checkerboard drawn under the stamp; it is rebuilt only when the panel size
		/// changes.
		/// </summary>
		private Bitmap m_BackImage;
		private TSAnnotation m_Stamp;
		private TSObject m_SelectedObject;
		/// <summary>
		/// Endpoints and control points of the curve being drawn, in panel pixels as previewCurve
		/// uses them.
		/// </summary>
		private Point m_CurveStart;
		private Point m_CurveEnd;
		private Point m_CurveControl1;
		private Point m_CurveControl2;
		private Point m_StartPoint;
		private bool m_Dragging;
		/// <summary>
		/// While true, listView_SelectedIndexChanged ignores selection changes caused by items
		/// being removed in code.
		/// </summary>
		private bool defaultHistoryFlag;
		/// <summary>
		/// Path of the temporary BMP copy of an image waiting to be placed; m_ImportName keeps the
		/// original file name.
		/// </summary>
		private string m_ImportFile;
		private System.Windows.Forms.ComboBox comboBoxBlendMode;
		private System.Windows.Forms.Label labelBlendMode;
		private string m_ImportName;
		private System.Windows.Forms.Button buttonNewText;
		private System.Windows.Forms.ImageList imageListEditToolBar;
		private System.Windows.Forms.ToolBarButton toolBarButtonDropper;
		private System.Windows.Forms.ToolBarButton toolBarButtonPencil;
		private System.Windows.Forms.ToolBarButton toolBarButtonLine;
		private System.Windows.Forms.ToolBarButton toolBarButtonRectangle;
		private System.Windows.Forms.ComboBox comboBoxLineThickness;
		private System.Windows.Forms.Label labelLineSize;
		private System.Windows.Forms.ToolBarButton toolBarButtonPolygon;
		private System.Windows.Forms.ToolBarButton toolBarButtonCurve;
		private System.Windows.Forms.ToolBarButton toolBarButtonEllipse;
		private System.Windows.Forms.ToolBarButton toolBarButtonImage;
		private System.Windows.Forms.Label labelLineCap;
		private System.Windows.Forms.ComboBox comboBoxLineCap;
		private System.Windows.Forms.Label labelLineJoin;
		private System.Windows.Forms.ComboBox comboBoxLineJoin;
		private System.Windows.Forms.Button buttonEditLineColor;
		private System.Windows.Forms.Label labelEditLineColor;
		private System.Windows.Forms.Button buttonEditFillColor;
		private System.Windows.Forms.CheckBox checkBoxEditFill;
		private System.Windows.Forms.Splitter splitterHistory;
		private System.Windows.Forms.MenuItem menuItemHistoryUp;
		private System.Windows.Forms.MenuItem menuItemHistoryDown;
		private System.Windows.Forms.NumericUpDown numericUpDownRotation;
		private System.Windows.Forms.Label labelRotation;
		private System.Windows.Forms.GroupBox groupBoxDefaultSettings;
		private System.Windows.Forms.GroupBox groupBoxFillSettings;
		private System.Windows.Forms.CheckBox checkBoxOutline;
		private System.Windows.Forms.RadioButton radioButtonSolid;
		private System.Windows.Forms.RadioButton radioButtonGradient;
		private System.Windows.Forms.Button buttonGradient;
		private System.Windows.Forms.GroupBox groupBoxLineSettings;
		/// <summary>
		/// True while controls are being filled from a stamp, so the opacity and blend mode
		/// handlers do not count it as a user edit.
		/// </summary>
		private bool m_Initializing;
		/// <summary>
		/// Gradient start and end colours, passed to and read back from the gradient dialog and
		/// shown on the gradient button.
		/// </summary>
		private Color m_Color1;
		private Color m_Color2;
		/// <summary>
		/// Gradient start and end points in stamp coordinates with Y growing upward; the
		/// constructor sets them to the stamp's full diagonal.
		/// </summary>
		private PointF m_StartPoint1;
		private PointF m_EndPoint1;
		/// <summary>
		/// Folder the open and save dialogs start in; Save As changes it to the folder last saved
		/// to.
		/// </summary>
		private string sSettingsName;

		/// <summary>
		/// Space kept below the history list inside its panel; the constructor replaces the 16 with
		/// twice the splitter height.
		/// </summary>
		private int m_ListViewMargin = 16;
		#endregion

		#region Window Management
		/// <summary>
		/// Sets up logging, the message helper and the start folder, builds the controls, then puts
		/// the form into an untitled-stamp state. A 128 by 128 stamp is created here, but the
		/// controls are filled and the canvas shown only when the Load handler calls
		/// loadStampForEditing.
		/// </summary>
		public FormStampEditor(string[] args, string pSerialNumber, int[] pProductCodes)
		{
			Assembly me_assembly = Assembly.GetExecutingAssembly();
			string s_version = me_assembly.GetName().Version.ToString();

			// The log header carries this assembly's version and the serial number passed in from
			// Main.
			log.Open("StampEditor.log", BrandManager.SubProductStampEditor + " :" + s_version, pSerialNumber);

			// The message helper needs the help file path, so getHelpFile reads the registry here,
			// before InitializeComponent runs.
			bbMsgBox = new Mirilix.Core.Utilities.UI.BBMsgBox("Mirilix.StampEditor.Properties.Resources", me_assembly, this.getHelpFile(), BrandManager.SubProductStampEditor, null);

			// Get TemplateFolder
			RegistryKey theKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\TextStampEx");
			// Start folder: the stored template folder value if it is not empty, else a folder
			// under the common application data directory; if the chosen folder does not exist,
			// the current directory is used.
			if (theKey != null)
			{
			    sSettingsName = (string)theKey.GetValue("TemplateFolder", "");
			    if (sSettingsName == "")
				{				
				    sSettingsName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).ToString() +
												"\\Mirilix Software\\Pushbutton PDF\\Samples\\Stamps";
				}
				if (! Directory.Exists(sSettingsName)) 
				{
					sSettingsName = Directory.GetCurrentDirectory();
				}				
			}

			InitializeComponent();
			this.Text = BrandManager.SubProductStampEditor;
			
			// panelHistory_SizeChanged subtracts this same margin, so the list keeps the gap as
			// the splitter moves.
			m_ListViewMargin = this.splitterHistory.Size.Height * 2;

			this.listView.Height = this.panelHistory.Height - m_ListViewMargin;

			m_Initializing = false;
			m_Stamp = null;
			m_SelectedObject = null;
			m_AnnotImage = null;
			m_BackImage = null;

			m_CurveStart = Point.Empty;
			m_CurveEnd = Point.Empty;
			m_CurveControl1 = Point.Empty;
			m_CurveControl2 = Point.Empty;
			m_StartPoint= Point.Empty;

			m_Dragging = false;
			defaultHistoryFlag = false;

			//Set Defaults 
			//
			m_LinePathObjects = null;


			// Stays hidden until loadStampForEditing sizes and shows it.
			this.panelStampContainer.Visible = false;

			m_ImportFile = "";
			m_ImportName = "";

			bShowGrid = true;

			//set defaults
			//
			m_Stamp = new TSAnnotation(new RectangleF(0, 0, 128, 128));
			m_stampFilePath = "";
			fileNameText.Text = Properties.Resources.Untitled;
			m_Loaded = false;
			m_Modified = false;
			this.textBoxXText.Enabled = false;
			this.textBoxYText.Enabled = false;
			this.menuItemEditUndo.Enabled = false;
			// Graphics
			this.checkBoxEditFill.Checked = false;
			this.radioButtonSolid.Checked = true;
			this.groupBoxFillSettings.Enabled = false;
			// Color
			this.m_Color1 = Color.Black;
			this.m_Color2 = Color.Gray;
			// set images
			this.buttonGradient.BackgroundImage = this.GetGradientBitmap();
			// Gradient
			this.m_StartPoint1 = new PointF(0, 0);
			// For the default 128 by 128 stamp the gradient guide runs from (0, 0) to (128, 128),
			// corner to corner.
			this.m_EndPoint1 = new PointF(m_Stamp.Size.Width, m_Stamp.Size.Height);
			this.renderStatusText(Properties.Resources.InfoForHelp);
		}

		/// <summary>
		/// Shows a message looked up by its id for the given window handle. It is static, so it
		/// works without a form reference, but it relies on bbMsgBox, which only the constructor
		/// assigns.
		/// </summary>
		public static DialogResult MsgBox(IntPtr Hwnd, string pErrorId)
		{
			return bbMsgBox.MsgBox(new WinWrapper(Hwnd), pErrorId);
		}

		/// <summary>
		/// Opens a .brx file named on the command line if there is one, otherwise keeps the
		/// untitled stamp, then loads whichever stamp results into the editor.
		/// </summary>
		private void FormStampEditor_Load(object sender, System.EventArgs e)
		{
			// check the command line for a stamp file to load
			string sCommandLine = System.Environment.CommandLine;
			if (sCommandLine != null && sCommandLine.Length > 0)
			{
				try
				{
					log.Log("FormStampEditor.FormStampEditor_Load", "args = ");
					// split out the commandline args
					string[] aArgs = sCommandLine.Split('"');
					foreach (string sItem in aArgs)
					{
						log.Log("Arg: ", sItem);
					}
					// check the args collection for a stamp file to load
					for (int ai = aArgs.Length - 1; ai >= 0; ai--)
					{
						// Scanning from the last piece back means the last existing .brx path
						// wins, and the program's own path is checked last.
						string sFilePath = aArgs[ai];
						if (File.Exists(sFilePath) && (Path.GetExtension(sFilePath).ToLower() == ".brx"))
						{
							m_Stamp = TSAnnotation.LoadFromFile(sFilePath);
							// A null load is turned into an exception so the catch below shows the
							// error and restores an untitled stamp.
							if (m_Stamp == null) throw new Exception();

							m_Stamp.TSObjects.Sort();
							// Objects are sorted first and the last one's Index is handed to
							// UpdateNextAvailableIndex; a file with no objects throws here and
							// ends in the same catch.
							m_Stamp.UpdateNextAvailableIndex(((TSObject)m_Stamp.TSObjects[m_Stamp.TSObjects.Count - 1]).Index);

							m_stampFilePath = sFilePath;

							// Set the Status Bar
							fileNameText.Text = Path.GetFileName(m_stampFilePath);

							m_Loaded = true;

                            log.Log("Constructor","Succesfully loaded stamp");
							break;
						}
					}
				}
				catch(System.Exception)
				{
					log.Err("FormStampEditor.FormStampEditor_Load", "Exception Loading Stamp", (Exception)null);
					MsgBox(this.Handle,"SE_ERROR_LOADING_STAMP");

					// Falls back to a fresh 128 by 128 untitled stamp; m_Loaded has not been set,
					// so Save will ask for a file name.
					m_Stamp = new TSAnnotation(new RectangleF(0, 0, 128, 128));
					m_stampFilePath = "";
					fileNameText.Text = Properties.Resources.Untitled;
				}
			}
			else
			{
				log.Log("Constructor","No Arguments");
			}
			// Runs on success and on failure, so the canvas and controls reflect m_Stamp after
			// startup.
			loadStampForEditing();
		}

		/// <summary>
		/// Reads the help file path from a local machine registry key and returns an empty string
		/// when the key is absent.
		/// </summary>
		private string getHelpFile()
		{
			string sHelpFile = "";
			string sKeyName = "Software\\Mirilix Software\\Pushbutton PDF\\StampEditor";
			RegistryKey theKey = Registry.LocalMachine.OpenSubKey(sKeyName);
			if (theKey != null)
			{
				sHelpFile = (string)theKey.GetValue("HelpFile");
				theKey.Close();
			}
			return sHelpFile;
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
		/// Designer-generated setup: creates all controls, applies localized text and layout from
		/// the form's resources, and hooks up the event handlers used below. It follows the
		/// suspend-layout, set-properties, resume-layout order the Windows Forms designer expects,
		/// so changes belong in the designer.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormStampEditor));
			this.panelMain = new System.Windows.Forms.Panel();
			this.panelStampContainer = new System.Windows.Forms.Panel();
			this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemFileNew = new System.Windows.Forms.MenuItem();
			this.menuItemFileOpen = new System.Windows.Forms.MenuItem();
			this.menuItemFileClose = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator1 = new System.Windows.Forms.MenuItem();
			this.menuItemFileSave = new System.Windows.Forms.MenuItem();
			this.menuItemFileSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItemFileSaveAsCopy = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuItemFileExit = new System.Windows.Forms.MenuItem();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemEditUndo = new System.Windows.Forms.MenuItem();
			this.menuItemView = new System.Windows.Forms.MenuItem();
			this.menuItemViewZoom = new System.Windows.Forms.MenuItem();
			this.menuItemViewZoom1 = new System.Windows.Forms.MenuItem();
			this.menuItemViewZoom2 = new System.Windows.Forms.MenuItem();
			this.menuItemViewZoom4 = new System.Windows.Forms.MenuItem();
			this.menuItemViewZoom8 = new System.Windows.Forms.MenuItem();
			this.menuItemViewRefresh = new System.Windows.Forms.MenuItem();
			this.menuItemViewSeparator1 = new System.Windows.Forms.MenuItem();
			this.menuItemViewLogFile = new System.Windows.Forms.MenuItem();
			this.menuItemStamp = new System.Windows.Forms.MenuItem();
			this.menuItemStampAttributes = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemHelpHelp = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator3 = new System.Windows.Forms.MenuItem();
			this.menuItemHelpAbout = new System.Windows.Forms.MenuItem();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.panelLeft = new System.Windows.Forms.Panel();
			this.splitterHistory = new System.Windows.Forms.Splitter();
			this.panelHistory = new System.Windows.Forms.Panel();
			this.listView = new System.Windows.Forms.ListView();
			this.columnHeaderIndex = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
			this.contextMenuHistory = new System.Windows.Forms.ContextMenu();
			this.menuItemHistoryDelete = new System.Windows.Forms.MenuItem();
			this.menuItemHistoryUp = new System.Windows.Forms.MenuItem();
			this.menuItemHistoryDown = new System.Windows.Forms.MenuItem();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.groupBoxDefaultSettings = new System.Windows.Forms.GroupBox();
			this.labelBlendMode = new System.Windows.Forms.Label();
			this.numericUpDownRotation = new System.Windows.Forms.NumericUpDown();
			this.labelRotation = new System.Windows.Forms.Label();
			this.labelPercentOpacity = new System.Windows.Forms.Label();
			this.numericUpDownOpacity = new System.Windows.Forms.NumericUpDown();
			this.comboBoxBlendMode = new System.Windows.Forms.ComboBox();
			this.labelOpacity = new System.Windows.Forms.Label();
			this.textBoxAuthor = new System.Windows.Forms.TextBox();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelAuthor = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.tabPageText = new System.Windows.Forms.TabPage();
			this.buttonNewText = new System.Windows.Forms.Button();
			this.textBoxYText = new System.Windows.Forms.TextBox();
			this.textBoxXText = new System.Windows.Forms.TextBox();
			this.labelY = new System.Windows.Forms.Label();
			this.labelXText = new System.Windows.Forms.Label();
			this.comboBoxSize = new System.Windows.Forms.ComboBox();
			this.comboBoxFont = new System.Windows.Forms.ComboBox();
			this.buttonColor = new System.Windows.Forms.Button();
			this.labelColor = new System.Windows.Forms.Label();
			this.buttonPlaceText = new System.Windows.Forms.Button();
			this.labelSize = new System.Windows.Forms.Label();
			this.labelFont = new System.Windows.Forms.Label();
			this.buttonCustomize = new System.Windows.Forms.Button();
			this.textBoxStampText = new System.Windows.Forms.TextBox();
			this.tabPageGraphics = new System.Windows.Forms.TabPage();
			this.groupBoxLineSettings = new System.Windows.Forms.GroupBox();
			this.labelLineJoin = new System.Windows.Forms.Label();
			this.comboBoxLineCap = new System.Windows.Forms.ComboBox();
			this.labelLineCap = new System.Windows.Forms.Label();
			this.comboBoxLineThickness = new System.Windows.Forms.ComboBox();
			this.labelLineSize = new System.Windows.Forms.Label();
			this.labelEditLineColor = new System.Windows.Forms.Label();
			this.buttonEditLineColor = new System.Windows.Forms.Button();
			this.comboBoxLineJoin = new System.Windows.Forms.ComboBox();
			this.groupBoxFillSettings = new System.Windows.Forms.GroupBox();
			this.buttonGradient = new System.Windows.Forms.Button();
			this.radioButtonGradient = new System.Windows.Forms.RadioButton();
			this.radioButtonSolid = new System.Windows.Forms.RadioButton();
			this.checkBoxOutline = new System.Windows.Forms.CheckBox();
			this.buttonEditFillColor = new System.Windows.Forms.Button();
			this.checkBoxEditFill = new System.Windows.Forms.CheckBox();
			this.toolBarGraphics = new System.Windows.Forms.ToolBar();
			this.toolBarButtonDropper = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonPencil = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLine = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonRectangle = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonPolygon = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonCurve = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonEllipse = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonImage = new System.Windows.Forms.ToolBarButton();
			this.imageListEditToolBar = new System.Windows.Forms.ImageList(this.components);
			this.iTSPreview = new Mirilix.Utilities.Stamp.Preview.TSPreview();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.generalStatus = new System.Windows.Forms.StatusBarPanel();
			this.fileNameText = new System.Windows.Forms.StatusBarPanel();
			this.statusText = new System.Windows.Forms.StatusBarPanel();
			this.toolBarMain = new System.Windows.Forms.ToolBar();
			this.toolBarButtonNew = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonOpen = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonSave = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonSeparator = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonRefresh = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonZoom = new System.Windows.Forms.ToolBarButton();
			this.contextMenuZoom = new System.Windows.Forms.ContextMenu();
			this.menuItemZoom1 = new System.Windows.Forms.MenuItem();
			this.menuItemZoom2 = new System.Windows.Forms.MenuItem();
			this.menuItemZoom4 = new System.Windows.Forms.MenuItem();
			this.menuItemZoom8 = new System.Windows.Forms.MenuItem();
			this.imageListToolBar = new System.Windows.Forms.ImageList(this.components);
			this.splitterMain = new System.Windows.Forms.Splitter();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.panelMain.SuspendLayout();
			this.panelLeft.SuspendLayout();
			this.panelHistory.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.groupBoxDefaultSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
			this.tabPageText.SuspendLayout();
			this.tabPageGraphics.SuspendLayout();
			this.groupBoxLineSettings.SuspendLayout();
			this.groupBoxFillSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.generalStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fileNameText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusText)).BeginInit();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			resources.ApplyResources(this.panelMain, "panelMain");
			this.panelMain.BackColor = System.Drawing.Color.Gainsboro;
			this.panelMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelMain.Controls.Add(this.panelStampContainer);
			this.panelMain.Name = "panelMain";
			// 
			// panelStampContainer
			// 
			resources.ApplyResources(this.panelStampContainer, "panelStampContainer");
			this.panelStampContainer.BackColor = System.Drawing.Color.White;
			this.panelStampContainer.Cursor = System.Windows.Forms.Cursors.Default;
			this.panelStampContainer.Name = "panelStampContainer";
			this.panelStampContainer.DoubleClick += new System.EventHandler(this.panelStampContainer_DoubleClick);
			this.panelStampContainer.MouseLeave += new System.EventHandler(this.panelStampContainer_MouseLeave);
			this.panelStampContainer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelStampContainer_MouseDown);
			this.panelStampContainer.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelStampContainer_MouseMove);
			this.panelStampContainer.Paint += new System.Windows.Forms.PaintEventHandler(this.panelStampContainer_Paint);
			this.panelStampContainer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelStampContainer_MouseUp);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemFile,
				this.menuItemEdit,
				this.menuItemView,
				this.menuItemStamp,
				this.menuItemHelp});
			resources.ApplyResources(this.mainMenu, "mainMenu");
			// 
			// menuItemFile
			// 
			resources.ApplyResources(this.menuItemFile, "menuItemFile");
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemFileNew,
				this.menuItemFileOpen,
				this.menuItemFileClose,
				this.menuItemSeparator1,
				this.menuItemFileSave,
				this.menuItemFileSaveAs,
				this.menuItemFileSaveAsCopy,
				this.menuItemSeparator2,
				this.menuItemFileExit});
			// 
			// menuItemFileNew
			// 
			resources.ApplyResources(this.menuItemFileNew, "menuItemFileNew");
			this.menuItemFileNew.Index = 0;
			this.menuItemFileNew.Click += new System.EventHandler(this.menuItemFileNew_Click);
			// 
			// menuItemFileOpen
			// 
			resources.ApplyResources(this.menuItemFileOpen, "menuItemFileOpen");
			this.menuItemFileOpen.Index = 1;
			this.menuItemFileOpen.Click += new System.EventHandler(this.menuItemFileOpen_Click);
			// 
			// menuItemFileClose
			// 
			resources.ApplyResources(this.menuItemFileClose, "menuItemFileClose");
			this.menuItemFileClose.Index = 2;
			this.menuItemFileClose.Click += new System.EventHandler(this.menuItemFileClose_Click);
			// 
			// menuItemSeparator1
			// 
			resources.ApplyResources(this.menuItemSeparator1, "menuItemSeparator1");
			this.menuItemSeparator1.Index = 3;
			// 
			// menuItemFileSave
			// 
			resources.ApplyResources(this.menuItemFileSave, "menuItemFileSave");
			this.menuItemFileSave.Index = 4;
			this.menuItemFileSave.Click += new System.EventHandler(this.menuItemFileSave_Click);
			// 
			// menuItemFileSaveAs
			// 
			resources.ApplyResources(this.menuItemFileSaveAs, "menuItemFileSaveAs");
			this.menuItemFileSaveAs.Index = 5;
			this.menuItemFileSaveAs.Click += new System.EventHandler(this.menuItemFileSaveAs_Click);
			// 
			// menuItemFileSaveAsCopy
			// 
			resources.ApplyResources(this.menuItemFileSaveAsCopy, "menuItemFileSaveAsCopy");
			this.menuItemFileSaveAsCopy.Index = 6;
			this.menuItemFileSaveAsCopy.Click += new System.EventHandler(this.toolBarButtonExport_Click);
			// 
			// menuItemSeparator2
			// 
			resources.ApplyResources(this.menuItemSeparator2, "menuItemSeparator2");
			this.menuItemSeparator2.Index = 7;
			// 
			// menuItemFileExit
			// 
			resources.ApplyResources(this.menuItemFileExit, "menuItemFileExit");
			this.menuItemFileExit.Index = 8;
			this.menuItemFileExit.Click += new System.EventHandler(this.menuItemFileExit_Click);
			// 
			// menuItemEdit
			// 
			resources.ApplyResources(this.menuItemEdit, "menuItemEdit");
			this.menuItemEdit.Index = 1;
			this.menuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemEditUndo});
			// 
			// menuItemEditUndo
			// 
			resources.ApplyResources(this.menuItemEditUndo, "menuItemEditUndo");
			this.menuItemEditUndo.Index = 0;
			this.menuItemEditUndo.Click += new System.EventHandler(this.menuItemEditUndo_Click);
			// 
			// menuItemView
			// 
			resources.ApplyResources(this.menuItemView, "menuItemView");
			this.menuItemView.Index = 2;
			this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemViewZoom,
				this.menuItemViewRefresh,
				this.menuItemViewSeparator1,
				this.menuItemViewLogFile});
			// 
			// menuItemViewZoom
			// 
			resources.ApplyResources(this.menuItemViewZoom, "menuItemViewZoom");
			this.menuItemViewZoom.Index = 0;
			this.menuItemViewZoom.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemViewZoom1,
				this.menuItemViewZoom2,
				this.menuItemViewZoom4,
				this.menuItemViewZoom8});
			// 
			// menuItemViewZoom1
			// 
			resources.ApplyResources(this.menuItemViewZoom1, "menuItemViewZoom1");
			this.menuItemViewZoom1.Index = 0;
			this.menuItemViewZoom1.Click += new System.EventHandler(this.menuItemZoom1_Click);
			// 
			// menuItemViewZoom2
			// 
			resources.ApplyResources(this.menuItemViewZoom2, "menuItemViewZoom2");
			this.menuItemViewZoom2.Index = 1;
			this.menuItemViewZoom2.Click += new System.EventHandler(this.menuItemZoom2_Click);
			// 
			// menuItemViewZoom4
			// 
			resources.ApplyResources(this.menuItemViewZoom4, "menuItemViewZoom4");
			this.menuItemViewZoom4.Index = 2;
			this.menuItemViewZoom4.Click += new System.EventHandler(this.menuItemZoom4_Click);
			// 
			// menuItemViewZoom8
			// 
			resources.ApplyResources(this.menuItemViewZoom8, "menuItemViewZoom8");
			this.menuItemViewZoom8.Index = 3;
			this.menuItemViewZoom8.Click += new System.EventHandler(this.menuItemZoom8_Click);
			// 
			// menuItemViewRefresh
			// 
			resources.ApplyResources(this.menuItemViewRefresh, "menuItemViewRefresh");
			this.menuItemViewRefresh.Index = 1;
			this.menuItemViewRefresh.Click += new System.EventHandler(this.toolBarButtonRefresh_Click);
			// 
			// menuItemViewSeparator1
			// 
			resources.ApplyResources(this.menuItemViewSeparator1, "menuItemViewSeparator1");
			this.menuItemViewSeparator1.Index = 2;
			// 
			// menuItemViewLogFile
			// 
			resources.ApplyResources(this.menuItemViewLogFile, "menuItemViewLogFile");
			this.menuItemViewLogFile.Index = 3;
			this.menuItemViewLogFile.Click += new System.EventHandler(this.menuItemViewLogFile_Click);
			// 
			// menuItemStamp
			// 
			resources.ApplyResources(this.menuItemStamp, "menuItemStamp");
			this.menuItemStamp.Index = 3;
			this.menuItemStamp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemStampAttributes});
			// 
			// menuItemStampAttributes
			// 
			resources.ApplyResources(this.menuItemStampAttributes, "menuItemStampAttributes");
			this.menuItemStampAttributes.Index = 0;
			this.menuItemStampAttributes.Click += new System.EventHandler(this.menuItemStampAttributes_Click);
			// 
			// menuItemHelp
			// 
			resources.ApplyResources(this.menuItemHelp, "menuItemHelp");
			this.menuItemHelp.Index = 4;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemHelpHelp,
				this.menuItemSeparator3,
				this.menuItemHelpAbout});
			// 
			// menuItemHelpHelp
			// 
			resources.ApplyResources(this.menuItemHelpHelp, "menuItemHelpHelp");
			this.menuItemHelpHelp.Index = 0;
			this.menuItemHelpHelp.Click += new System.EventHandler(this.menuItemHelpHelp_Click);
			// 
			// menuItemSeparator3
			// 
			resources.ApplyResources(this.menuItemSeparator3, "menuItemSeparator3");
			this.menuItemSeparator3.Index = 1;
			// 
			// menuItemHelpAbout
			// 
			resources.ApplyResources(this.menuItemHelpAbout, "menuItemHelpAbout");
			this.menuItemHelpAbout.Index = 2;
			this.menuItemHelpAbout.Click += new System.EventHandler(this.menuItemHelpAbout_Click);
			// 
			// saveFileDialog
			// 
			resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
			// 
			// openFileDialog
			// 
			resources.ApplyResources(this.openFileDialog, "openFileDialog");
			// 
			// panelLeft
			// 
			resources.ApplyResources(this.panelLeft, "panelLeft");
			this.panelLeft.Controls.Add(this.splitterHistory);
			this.panelLeft.Controls.Add(this.panelHistory);
			this.panelLeft.Controls.Add(this.tabControl);
			this.panelLeft.Controls.Add(this.iTSPreview);
			this.panelLeft.Name = "panelLeft";
			// 
			// splitterHistory
			// 
			resources.ApplyResources(this.splitterHistory, "splitterHistory");
			this.splitterHistory.Name = "splitterHistory";
			this.splitterHistory.TabStop = false;
			// 
			// panelHistory
			// 
			resources.ApplyResources(this.panelHistory, "panelHistory");
			this.panelHistory.Controls.Add(this.listView);
			this.panelHistory.Name = "panelHistory";
			this.panelHistory.SizeChanged += new System.EventHandler(this.panelHistory_SizeChanged);
			// 
			// listView
			// 
			resources.ApplyResources(this.listView, "listView");
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderIndex,
				this.columnHeaderType,
				this.columnHeaderDescription});
			this.listView.ContextMenu = this.contextMenuHistory;
			this.listView.FullRowSelect = true;
			this.listView.GridLines = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.Name = "listView";
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			this.listView.SizeChanged += new System.EventHandler(this.listView_SizeChanged);
			this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormStampEditor_KeyDown);
			// 
			// columnHeaderIndex
			// 
			resources.ApplyResources(this.columnHeaderIndex, "columnHeaderIndex");
			// 
			// columnHeaderType
			// 
			resources.ApplyResources(this.columnHeaderType, "columnHeaderType");
			// 
			// columnHeaderDescription
			// 
			resources.ApplyResources(this.columnHeaderDescription, "columnHeaderDescription");
			// 
			// contextMenuHistory
			// 
			this.contextMenuHistory.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemHistoryDelete,
				this.menuItemHistoryUp,
				this.menuItemHistoryDown});
			resources.ApplyResources(this.contextMenuHistory, "contextMenuHistory");
			// 
			// menuItemHistoryDelete
			// 
			resources.ApplyResources(this.menuItemHistoryDelete, "menuItemHistoryDelete");
			this.menuItemHistoryDelete.Index = 0;
			this.menuItemHistoryDelete.Click += new System.EventHandler(this.menuItemHistoryDelete_Click);
			// 
			// menuItemHistoryUp
			// 
			resources.ApplyResources(this.menuItemHistoryUp, "menuItemHistoryUp");
			this.menuItemHistoryUp.Index = 1;
			this.menuItemHistoryUp.Click += new System.EventHandler(this.menuItemHistoryUp_Click);
			// 
			// menuItemHistoryDown
			// 
			resources.ApplyResources(this.menuItemHistoryDown, "menuItemHistoryDown");
			this.menuItemHistoryDown.Index = 2;
			this.menuItemHistoryDown.Click += new System.EventHandler(this.menuItemHistoryDown_Click);
			// 
			// tabControl
			// 
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Controls.Add(this.tabPageGeneral);
			this.tabControl.Controls.Add(this.tabPageText);
			this.tabControl.Controls.Add(this.tabPageGraphics);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			// 
			// tabPageGeneral
			// 
			resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
			this.tabPageGeneral.Controls.Add(this.groupBoxDefaultSettings);
			this.tabPageGeneral.Controls.Add(this.textBoxAuthor);
			this.tabPageGeneral.Controls.Add(this.textBoxName);
			this.tabPageGeneral.Controls.Add(this.labelAuthor);
			this.tabPageGeneral.Controls.Add(this.labelName);
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.UseVisualStyleBackColor = true;
			// 
			// groupBoxDefaultSettings
			// 
			resources.ApplyResources(this.groupBoxDefaultSettings, "groupBoxDefaultSettings");
			this.groupBoxDefaultSettings.Controls.Add(this.labelBlendMode);
			this.groupBoxDefaultSettings.Controls.Add(this.numericUpDownRotation);
			this.groupBoxDefaultSettings.Controls.Add(this.labelRotation);
			this.groupBoxDefaultSettings.Controls.Add(this.labelPercentOpacity);
			this.groupBoxDefaultSettings.Controls.Add(this.numericUpDownOpacity);
			this.groupBoxDefaultSettings.Controls.Add(this.comboBoxBlendMode);
			this.groupBoxDefaultSettings.Controls.Add(this.labelOpacity);
			this.groupBoxDefaultSettings.Name = "groupBoxDefaultSettings";
			this.groupBoxDefaultSettings.TabStop = false;
			// 
			// labelBlendMode
			// 
			resources.ApplyResources(this.labelBlendMode, "labelBlendMode");
			this.labelBlendMode.Name = "labelBlendMode";
			// 
			// numericUpDownRotation
			// 
			resources.ApplyResources(this.numericUpDownRotation, "numericUpDownRotation");
			this.numericUpDownRotation.Increment = new decimal(new int[] { 15, 0, 0, 0 });
			this.numericUpDownRotation.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
			this.numericUpDownRotation.Minimum = new decimal(new int[] { 180, 0, 0, -2147483648 });
			this.numericUpDownRotation.Name = "numericUpDownRotation";
			this.numericUpDownRotation.ValueChanged += new System.EventHandler(this.numericUpDownRotation_ValueChanged);
			// 
			// labelRotation
			// 
			resources.ApplyResources(this.labelRotation, "labelRotation");
			this.labelRotation.Name = "labelRotation";
			// 
			// labelPercentOpacity
			// 
			resources.ApplyResources(this.labelPercentOpacity, "labelPercentOpacity");
			this.labelPercentOpacity.Name = "labelPercentOpacity";
			// 
			// numericUpDownOpacity
			// 
			resources.ApplyResources(this.numericUpDownOpacity, "numericUpDownOpacity");
			this.numericUpDownOpacity.Increment = new decimal(new int[] { 10, 0, 0, 0 });
			this.numericUpDownOpacity.Name = "numericUpDownOpacity";
			this.numericUpDownOpacity.Value = new decimal(new int[] { 100, 0, 0, 0 });
			this.numericUpDownOpacity.ValueChanged += new System.EventHandler(this.numericUpDownOpacity_ValueChanged);
			// 
			// comboBoxBlendMode
			// 
			resources.ApplyResources(this.comboBoxBlendMode, "comboBoxBlendMode");
			this.comboBoxBlendMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBlendMode.Items.AddRange(new object[] {
				resources.GetString("comboBoxBlendMode.Items"),
				resources.GetString("comboBoxBlendMode.Items1"),
				resources.GetString("comboBoxBlendMode.Items2"),
				resources.GetString("comboBoxBlendMode.Items3"),
				resources.GetString("comboBoxBlendMode.Items4"),
				resources.GetString("comboBoxBlendMode.Items5"),
				resources.GetString("comboBoxBlendMode.Items6"),
				resources.GetString("comboBoxBlendMode.Items7"),
				resources.GetString("comboBoxBlendMode.Items8"),
				resources.GetString("comboBoxBlendMode.Items9"),
				resources.GetString("comboBoxBlendMode.Items10"),
				resources.GetString("comboBoxBlendMode.Items11"),
				resources.GetString("comboBoxBlendMode.Items12"),
				resources.GetString("comboBoxBlendMode.Items13"),
				resources.GetString("comboBoxBlendMode.Items14"),
				resources.GetString("comboBoxBlendMode.Items15")});
			this.comboBoxBlendMode.Name = "comboBoxBlendMode";
			this.comboBoxBlendMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxBlendMode_SelectedIndexChanged);
			// 
			// labelOpacity
			// 
			resources.ApplyResources(this.labelOpacity, "labelOpacity");
			this.labelOpacity.Name = "labelOpacity";
			// 
			// textBoxAuthor
			// 
			resources.ApplyResources(this.textBoxAuthor, "textBoxAuthor");
			this.textBoxAuthor.Name = "textBoxAuthor";
			this.textBoxAuthor.TextChanged += new System.EventHandler(this.textBoxAuthor_TextChanged);
			// 
			// textBoxName
			// 
			resources.ApplyResources(this.textBoxName, "textBoxName");
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
			// 
			// labelAuthor
			// 
			resources.ApplyResources(this.labelAuthor, "labelAuthor");
			this.labelAuthor.Name = "labelAuthor";
			// 
			// labelName
			// 
			resources.ApplyResources(this.labelName, "labelName");
			this.labelName.Name = "labelName";
			// 
			// tabPageText
			// 
			resources.ApplyResources(this.tabPageText, "tabPageText");
			this.tabPageText.Controls.Add(this.buttonNewText);
			this.tabPageText.Controls.Add(this.textBoxYText);
			this.tabPageText.Controls.Add(this.textBoxXText);
			this.tabPageText.Controls.Add(this.labelY);
			this.tabPageText.Controls.Add(this.labelXText);
			this.tabPageText.Controls.Add(this.comboBoxSize);
			this.tabPageText.Controls.Add(this.comboBoxFont);
			this.tabPageText.Controls.Add(this.buttonColor);
			this.tabPageText.Controls.Add(this.labelColor);
			this.tabPageText.Controls.Add(this.buttonPlaceText);
			this.tabPageText.Controls.Add(this.labelSize);
			this.tabPageText.Controls.Add(this.labelFont);
			this.tabPageText.Controls.Add(this.buttonCustomize);
			this.tabPageText.Controls.Add(this.textBoxStampText);
			this.tabPageText.Name = "tabPageText";
			this.tabPageText.UseVisualStyleBackColor = true;
			// 
			// buttonNewText
			// 
			resources.ApplyResources(this.buttonNewText, "buttonNewText");
			this.buttonNewText.Name = "buttonNewText";
			this.buttonNewText.Click += new System.EventHandler(this.emptySelection_Click);
			// 
			// textBoxYText
			// 
			resources.ApplyResources(this.textBoxYText, "textBoxYText");
			this.textBoxYText.Name = "textBoxYText";
			this.textBoxYText.Leave += new System.EventHandler(this.textBoxYText_Leave);
			this.textBoxYText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxYText_KeyPress);
			// 
			// textBoxXText
			// 
			resources.ApplyResources(this.textBoxXText, "textBoxXText");
			this.textBoxXText.Name = "textBoxXText";
			this.textBoxXText.Leave += new System.EventHandler(this.textBoxXText_Leave);
			this.textBoxXText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxXText_KeyPress);
			// 
			// labelY
			// 
			resources.ApplyResources(this.labelY, "labelY");
			this.labelY.Name = "labelY";
			// 
			// labelXText
			// 
			resources.ApplyResources(this.labelXText, "labelXText");
			this.labelXText.Name = "labelXText";
			// 
			// comboBoxSize
			// 
			resources.ApplyResources(this.comboBoxSize, "comboBoxSize");
			this.comboBoxSize.Items.AddRange(new object[] {
				resources.GetString("comboBoxSize.Items"),
				resources.GetString("comboBoxSize.Items1"),
				resources.GetString("comboBoxSize.Items2"),
				resources.GetString("comboBoxSize.Items3"),
				resources.GetString("comboBoxSize.Items4"),
				resources.GetString("comboBoxSize.Items5"),
				resources.GetString("comboBoxSize.Items6"),
				resources.GetString("comboBoxSize.Items7"),
				resources.GetString("comboBoxSize.Items8"),
				resources.GetString("comboBoxSize.Items9"),
				resources.GetString("comboBoxSize.Items10"),
				resources.GetString("comboBoxSize.Items11"),
				resources.GetString("comboBoxSize.Items12"),
				resources.GetString("comboBoxSize.Items13"),
				resources.GetString("comboBoxSize.Items14")});
			this.comboBoxSize.Name = "comboBoxSize";
			this.comboBoxSize.Leave += new System.EventHandler(this.comboBoxSize_Leave);
			this.comboBoxSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxSize_SelectedIndexChanged);
			this.comboBoxSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxSize_KeyPress);
			// 
			// comboBoxFont
			// 
			resources.ApplyResources(this.comboBoxFont, "comboBoxFont");
			this.comboBoxFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxFont.Items.AddRange(new object[] {
				resources.GetString("comboBoxFont.Items"),
				resources.GetString("comboBoxFont.Items1"),
				resources.GetString("comboBoxFont.Items2"),
				resources.GetString("comboBoxFont.Items3"),
				resources.GetString("comboBoxFont.Items4"),
				resources.GetString("comboBoxFont.Items5"),
				resources.GetString("comboBoxFont.Items6"),
				resources.GetString("comboBoxFont.Items7"),
				resources.GetString("comboBoxFont.Items8"),
				resources.GetString("comboBoxFont.Items9"),
				resources.GetString("comboBoxFont.Items10"),
				resources.GetString("comboBoxFont.Items11"),
				resources.GetString("comboBoxFont.Items12"),
				resources.GetString("comboBoxFont.Items13")});
			this.comboBoxFont.Name = "comboBoxFont";
			this.comboBoxFont.SelectedIndexChanged += new System.EventHandler(this.comboBoxFont_SelectedIndexChanged);
			// 
			// buttonColor
			// 
			resources.ApplyResources(this.buttonColor, "buttonColor");
			this.buttonColor.BackColor = System.Drawing.Color.Red;
			this.buttonColor.Name = "buttonColor";
			this.buttonColor.UseVisualStyleBackColor = false;
			this.buttonColor.Click += new System.EventHandler(this.buttonColorDialog_Click);
			// 
			// labelColor
			// 
			resources.ApplyResources(this.labelColor, "labelColor");
			this.labelColor.Name = "labelColor";
			// 
			// buttonPlaceText
			// 
			resources.ApplyResources(this.buttonPlaceText, "buttonPlaceText");
			this.buttonPlaceText.Name = "buttonPlaceText";
			this.buttonPlaceText.Click += new System.EventHandler(this.buttonPlaceText_Click);
			// 
			// labelSize
			// 
			resources.ApplyResources(this.labelSize, "labelSize");
			this.labelSize.Name = "labelSize";
			// 
			// labelFont
			// 
			resources.ApplyResources(this.labelFont, "labelFont");
			this.labelFont.Name = "labelFont";
			// 
			// buttonCustomize
			// 
			resources.ApplyResources(this.buttonCustomize, "buttonCustomize");
			this.buttonCustomize.Name = "buttonCustomize";
			this.buttonCustomize.Click += new System.EventHandler(this.buttonCustomize_Click);
			// 
			// textBoxStampText
			// 
			resources.ApplyResources(this.textBoxStampText, "textBoxStampText");
			this.textBoxStampText.Name = "textBoxStampText";
			this.textBoxStampText.TextChanged += new System.EventHandler(this.textBoxStampText_TextChanged);
			// 
			// tabPageGraphics
			// 
			resources.ApplyResources(this.tabPageGraphics, "tabPageGraphics");
			this.tabPageGraphics.Controls.Add(this.groupBoxLineSettings);
			this.tabPageGraphics.Controls.Add(this.groupBoxFillSettings);
			this.tabPageGraphics.Controls.Add(this.checkBoxEditFill);
			this.tabPageGraphics.Controls.Add(this.toolBarGraphics);
			this.tabPageGraphics.Name = "tabPageGraphics";
			this.tabPageGraphics.UseVisualStyleBackColor = true;
			// 
			// groupBoxLineSettings
			// 
			resources.ApplyResources(this.groupBoxLineSettings, "groupBoxLineSettings");
			this.groupBoxLineSettings.Controls.Add(this.labelLineJoin);
			this.groupBoxLineSettings.Controls.Add(this.comboBoxLineCap);
			this.groupBoxLineSettings.Controls.Add(this.labelLineCap);
			this.groupBoxLineSettings.Controls.Add(this.comboBoxLineThickness);
			this.groupBoxLineSettings.Controls.Add(this.labelLineSize);
			this.groupBoxLineSettings.Controls.Add(this.labelEditLineColor);
			this.groupBoxLineSettings.Controls.Add(this.buttonEditLineColor);
			this.groupBoxLineSettings.Controls.Add(this.comboBoxLineJoin);
			this.groupBoxLineSettings.Name = "groupBoxLineSettings";
			this.groupBoxLineSettings.TabStop = false;
			// 
			// labelLineJoin
			// 
			resources.ApplyResources(this.labelLineJoin, "labelLineJoin");
			this.labelLineJoin.Name = "labelLineJoin";
			// 
			// comboBoxLineCap
			// 
			resources.ApplyResources(this.comboBoxLineCap, "comboBoxLineCap");
			this.comboBoxLineCap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLineCap.Items.AddRange(new object[] {
				resources.GetString("comboBoxLineCap.Items"),
				resources.GetString("comboBoxLineCap.Items1"),
				resources.GetString("comboBoxLineCap.Items2")});
			this.comboBoxLineCap.Name = "comboBoxLineCap";
			// 
			// labelLineCap
			// 
			resources.ApplyResources(this.labelLineCap, "labelLineCap");
			this.labelLineCap.Name = "labelLineCap";
			// 
			// comboBoxLineThickness
			// 
			resources.ApplyResources(this.comboBoxLineThickness, "comboBoxLineThickness");
			this.comboBoxLineThickness.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLineThickness.Items.AddRange(new object[] {
				resources.GetString("comboBoxLineThickness.Items"),
				resources.GetString("comboBoxLineThickness.Items1"),
				resources.GetString("comboBoxLineThickness.Items2"),
				resources.GetString("comboBoxLineThickness.Items3"),
				resources.GetString("comboBoxLineThickness.Items4")});
			this.comboBoxLineThickness.Name = "comboBoxLineThickness";
			// 
			// labelLineSize
			// 
			resources.ApplyResources(this.labelLineSize, "labelLineSize");
			this.labelLineSize.Name = "labelLineSize";
			// 
			// labelEditLineColor
			// 
			resources.ApplyResources(this.labelEditLineColor, "labelEditLineColor");
			this.labelEditLineColor.Name = "labelEditLineColor";
			// 
			// buttonEditLineColor
			// 
			resources.ApplyResources(this.buttonEditLineColor, "buttonEditLineColor");
			this.buttonEditLineColor.BackColor = System.Drawing.Color.Black;
			this.buttonEditLineColor.Name = "buttonEditLineColor";
			this.buttonEditLineColor.UseVisualStyleBackColor = false;
			this.buttonEditLineColor.Click += new System.EventHandler(this.buttonEditLineColor_Click);
			// 
			// comboBoxLineJoin
			// 
			resources.ApplyResources(this.comboBoxLineJoin, "comboBoxLineJoin");
			this.comboBoxLineJoin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLineJoin.Items.AddRange(new object[] {
				resources.GetString("comboBoxLineJoin.Items"),
				resources.GetString("comboBoxLineJoin.Items1"),
				resources.GetString("comboBoxLineJoin.Items2")});
			this.comboBoxLineJoin.Name = "comboBoxLineJoin";
			// 
			// groupBoxFillSettings
			// 
			resources.ApplyResources(this.groupBoxFillSettings, "groupBoxFillSettings");
			this.groupBoxFillSettings.Controls.Add(this.buttonGradient);
			this.groupBoxFillSettings.Controls.Add(this.radioButtonGradient);
			this.groupBoxFillSettings.Controls.Add(this.radioButtonSolid);
			this.groupBoxFillSettings.Controls.Add(this.checkBoxOutline);
			this.groupBoxFillSettings.Controls.Add(this.buttonEditFillColor);
			this.groupBoxFillSettings.Name = "groupBoxFillSettings";
			this.groupBoxFillSettings.TabStop = false;
			// 
			// buttonGradient
			// 
			resources.ApplyResources(this.buttonGradient, "buttonGradient");
			this.buttonGradient.Name = "buttonGradient";
			this.buttonGradient.Click += new System.EventHandler(this.buttonGradient_Click);
			// 
			// radioButtonGradient
			// 
			resources.ApplyResources(this.radioButtonGradient, "radioButtonGradient");
			this.radioButtonGradient.Name = "radioButtonGradient";
			this.radioButtonGradient.CheckedChanged += new System.EventHandler(this.radioButtonGradient_CheckedChanged);
			// 
			// radioButtonSolid
			// 
			resources.ApplyResources(this.radioButtonSolid, "radioButtonSolid");
			this.radioButtonSolid.Name = "radioButtonSolid";
			// 
			// checkBoxOutline
			// 
			resources.ApplyResources(this.checkBoxOutline, "checkBoxOutline");
			this.checkBoxOutline.Name = "checkBoxOutline";
			// 
			// buttonEditFillColor
			// 
			resources.ApplyResources(this.buttonEditFillColor, "buttonEditFillColor");
			this.buttonEditFillColor.BackColor = System.Drawing.Color.Black;
			this.buttonEditFillColor.Name = "buttonEditFillColor";
			this.buttonEditFillColor.UseVisualStyleBackColor = false;
			this.buttonEditFillColor.Click += new System.EventHandler(this.buttonEditFillColor_Click);
			// 
			// checkBoxEditFill
			// 
			resources.ApplyResources(this.checkBoxEditFill, "checkBoxEditFill");
			this.checkBoxEditFill.Name = "checkBoxEditFill";
			this.checkBoxEditFill.CheckedChanged += new System.EventHandler(this.checkBoxEditFill_CheckedChanged);
			// 
			// toolBarGraphics
			// 
			resources.ApplyResources(this.toolBarGraphics, "toolBarGraphics");
			this.toolBarGraphics.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.toolBarGraphics.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
				this.toolBarButtonDropper,
				this.toolBarButtonPencil,
				this.toolBarButtonLine,
				this.toolBarButtonRectangle,
				this.toolBarButtonPolygon,
				this.toolBarButtonCurve,
				this.toolBarButtonEllipse,
				this.toolBarButtonImage});
			this.toolBarGraphics.Divider = false;
			this.toolBarGraphics.ImageList = this.imageListEditToolBar;
			this.toolBarGraphics.Name = "toolBarGraphics";
			this.toolBarGraphics.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarGraphics_ButtonClick);
			// 
			// toolBarButtonDropper
			// 
			resources.ApplyResources(this.toolBarButtonDropper, "toolBarButtonDropper");
			// 
			// toolBarButtonPencil
			// 
			resources.ApplyResources(this.toolBarButtonPencil, "toolBarButtonPencil");
			// 
			// toolBarButtonLine
			// 
			resources.ApplyResources(this.toolBarButtonLine, "toolBarButtonLine");
			// 
			// toolBarButtonRectangle
			// 
			resources.ApplyResources(this.toolBarButtonRectangle, "toolBarButtonRectangle");
			// 
			// toolBarButtonPolygon
			// 
			resources.ApplyResources(this.toolBarButtonPolygon, "toolBarButtonPolygon");
			// 
			// toolBarButtonCurve
			// 
			resources.ApplyResources(this.toolBarButtonCurve, "toolBarButtonCurve");
			// 
			// toolBarButtonEllipse
			// 
			resources.ApplyResources(this.toolBarButtonEllipse, "toolBarButtonEllipse");
			// 
			// toolBarButtonImage
			// 
			resources.ApplyResources(this.toolBarButtonImage, "toolBarButtonImage");
			// 
			// imageListEditToolBar
			// 
			this.imageListEditToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListEditToolBar.ImageStream")));
			this.imageListEditToolBar.TransparentColor = System.Drawing.Color.Magenta;
			this.imageListEditToolBar.Images.SetKeyName(0, "");
			this.imageListEditToolBar.Images.SetKeyName(1, "");
			this.imageListEditToolBar.Images.SetKeyName(2, "");
			this.imageListEditToolBar.Images.SetKeyName(3, "");
			this.imageListEditToolBar.Images.SetKeyName(4, "");
			this.imageListEditToolBar.Images.SetKeyName(5, "");
			this.imageListEditToolBar.Images.SetKeyName(6, "");
			this.imageListEditToolBar.Images.SetKeyName(7, "");
			// 
			// iTSPreview
			// 
			resources.ApplyResources(this.iTSPreview, "tsPreview");
			this.iTSPreview.Annotation = null;
			this.iTSPreview.Name = "tsPreview";
			this.iTSPreview.Rotation = 0F;
			this.iTSPreview.Resize += new System.EventHandler(this.iTSPreview_Resize);
			// 
			// statusBar
			// 
			resources.ApplyResources(this.statusBar, "statusBar");
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
				this.generalStatus,
				this.fileNameText,
				this.statusText});
			this.statusBar.ShowPanels = true;
			// 
			// generalStatus
			// 
			resources.ApplyResources(this.generalStatus, "statusBarPanelInfo");
			this.generalStatus.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.generalStatus.Icon = null;
			// 
			// fileNameText
			// 
			resources.ApplyResources(this.fileNameText, "statusBarPanelFileName");
			this.fileNameText.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.fileNameText.Icon = null;
			// 
			// statusText
			// 
			resources.ApplyResources(this.statusText, "statusBarPanelLocation");
			this.statusText.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.statusText.Icon = null;
			// 
			// toolBarMain
			// 
			resources.ApplyResources(this.toolBarMain, "toolBarMain");
			this.toolBarMain.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
				this.toolBarButtonNew,
				this.toolBarButtonOpen,
				this.toolBarButtonSave,
				this.toolBarButtonSeparator,
				this.toolBarButtonRefresh,
				this.toolBarButtonZoom});
			this.toolBarMain.ImageList = this.imageListToolBar;
			this.toolBarMain.Name = "toolBarMain";
			this.toolBarMain.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarMain_ButtonClick);
			// 
			// toolBarButtonNew
			// 
			resources.ApplyResources(this.toolBarButtonNew, "toolBarButtonNew");
			// 
			// toolBarButtonOpen
			// 
			resources.ApplyResources(this.toolBarButtonOpen, "toolBarButtonOpen");
			// 
			// toolBarButtonSave
			// 
			resources.ApplyResources(this.toolBarButtonSave, "toolBarButtonSave");
			// 
			// toolBarButtonSeparator
			// 
			resources.ApplyResources(this.toolBarButtonSeparator, "toolBarButtonSeparator");
			// 
			// toolBarButtonRefresh
			// 
			resources.ApplyResources(this.toolBarButtonRefresh, "toolBarButtonRefresh");
			// 
			// toolBarButtonZoom
			// 
			this.toolBarButtonZoom.DropDownMenu = this.contextMenuZoom;
			resources.ApplyResources(this.toolBarButtonZoom, "toolBarButtonZoom");
			// 
			// contextMenuZoom
			// 
			this.contextMenuZoom.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemZoom1,
				this.menuItemZoom2,
				this.menuItemZoom4,
				this.menuItemZoom8});
			resources.ApplyResources(this.contextMenuZoom, "contextMenuZoom");
			// 
			// menuItemZoom1
			// 
			resources.ApplyResources(this.menuItemZoom1, "menuItemZoom1");
			this.menuItemZoom1.Click += new System.EventHandler(this.menuItemZoom1_Click);
			// 
			// menuItemZoom2
			// 
			resources.ApplyResources(this.menuItemZoom2, "menuItemZoom2");
			this.menuItemZoom2.Click += new System.EventHandler(this.menuItemZoom2_Click);
			// 
			// menuItemZoom4
			// 
			resources.ApplyResources(this.menuItemZoom4, "menuItemZoom4");
			this.menuItemZoom4.Click += new System.EventHandler(this.menuItemZoom4_Click);
			// 
			// menuItemZoom8
			// 
			resources.ApplyResources(this.menuItemZoom8, "menuItemZoom8");
			this.menuItemZoom8.Click += new System.EventHandler(this.menuItemZoom8_Click);
			// 
			// imageListToolBar
			// 
			this.imageListToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolBar.ImageStream")));
			this.imageListToolBar.TransparentColor = System.Drawing.Color.Magenta;
			this.imageListToolBar.Images.SetKeyName(0, "");
			this.imageListToolBar.Images.SetKeyName(1, "");
			this.imageListToolBar.Images.SetKeyName(2, "");
			this.imageListToolBar.Images.SetKeyName(3, "");
			this.imageListToolBar.Images.SetKeyName(4, "");
			// 
			// splitterMain
			// 
			resources.ApplyResources(this.splitterMain, "splitterMain");
			this.splitterMain.Name = "splitterMain";
			this.splitterMain.TabStop = false;
			// 
			// FormStampEditor
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.splitterMain);
			this.Controls.Add(this.panelLeft);
			this.Controls.Add(this.toolBarMain);
			this.Controls.Add(this.statusBar);
			this.Menu = this.mainMenu;
			this.Name = "FormStampEditor";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormStampEditor_Closing);
			this.Load += new System.EventHandler(this.FormStampEditor_Load);
			this.panelMain.ResumeLayout(false);
			this.panelLeft.ResumeLayout(false);
			this.panelHistory.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.tabPageGeneral.PerformLayout();
			this.groupBoxDefaultSettings.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
			this.tabPageText.ResumeLayout(false);
			this.tabPageText.PerformLayout();
			this.tabPageGraphics.ResumeLayout(false);
			this.tabPageGraphics.PerformLayout();
			this.groupBoxLineSettings.ResumeLayout(false);
			this.groupBoxFillSettings.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.generalStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fileNameText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusText)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Entry point. It enables visual styles and runs the editor only when the RegStein check
		/// for the listed product codes returns true; the serial number reported for those codes
		/// goes to the form for the log header. Windows Forms dialogs such as the file and colour
		/// pickers need the STA thread.
		/// </summary>
		[System.STAThread]
		private static void Main(string[] args)
		{
			// Default Behaviors
			Application.EnableVisualStyles();
			// restrict everything to Standard Products
			int [] aProductCodes = new int[]{505, 204, 370, 400};
			RegStein oRegMgr = new RegStein();
			if (oRegMgr.ShowInProcess(IntPtr.Zero, false, aProductCodes, false))
			{
				// The using block disposes the form when Application.Run returns after the window
				// closes.
				using (FormStampEditor form = new FormStampEditor(args, oRegMgr.GetSerialNumber(aProductCodes), aProductCodes))
				{
					Application.Run(form);
				}
			}
		}

		/// <summary>
		/// Composes background and stamp in an off-screen bitmap and copies the result to the panel
		/// in one draw, so the checkerboard never shows alone between two draws. It paints through
		/// CreateGraphics instead of e because refreshGraphics and previewCurve call it with null
		/// arguments.
		/// </summary>
		private void panelStampContainer_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (m_AnnotImage != null)
			{
				// The back image is built on demand in case a paint arrives before refreshGraphics
				// has made it.
				if (m_BackImage == null) makeBackImage();
				Bitmap bb = new Bitmap(this.panelStampContainer.Width, this.panelStampContainer.Height);
				Graphics g = Graphics.FromImage(bb);
				g.DrawImageUnscaled(m_BackImage, 0, 0);
				g.DrawImageUnscaled(m_AnnotImage, 0, 0);
				g.Dispose();
				Graphics graphics = this.panelStampContainer.CreateGraphics();
				graphics.DrawImageUnscaled(bb, 0, 0);
				graphics.Dispose();
				bb.Dispose();
			}
		}

		#endregion

		#region Stamp Functionality

		/// <summary>
		/// Puts m_Stamp into the editor: zoom returns to 1, canvas and preview are bound to the
		/// stamp, the history is rebuilt and the stamp commands are enabled. Control values are
		/// then filled from the stamp under m_Initializing; setting the opacity and rotation boxes
		/// raises their ValueChanged handlers, which write the same values back and redraw.
		/// </summary>
		private void loadStampForEditing()
		{
			m_Initializing = true;

			panelStampContainer.Size = m_Stamp.Size;
			m_Zoom = 1;
			// The preview is handed the same stamp object, so edits made to m_Stamp appear there
			// after RefreshPreview.
			iTSPreview.Annotation = m_Stamp;
			refreshGraphics();

			populateHistory();

			panelStampContainer.Visible = true;

			this.tabControl.Enabled = true;
			this.menuItemStampAttributes.Enabled = true;
			this.menuItemFileSave.Enabled = true;
			this.menuItemFileSaveAs.Enabled = true;
			this.menuItemFileSaveAsCopy.Enabled = true;

			this.toolBarButtonSave.Enabled = true;
			this.toolBarButtonRefresh.Enabled = true;
			this.toolBarButtonZoom.Enabled = true;

			// Default text settings are the fifth font and fourth size entries; the graphics
			// settings go to the first thickness, cap and join entries with black line and fill
			// colours.
			this.comboBoxFont.SelectedIndex = 4;
			this.comboBoxSize.SelectedIndex = 3;

			this.comboBoxLineThickness.SelectedIndex = 0;
			this.comboBoxLineCap.SelectedIndex = 0;
			this.comboBoxLineJoin.SelectedIndex = 0;

			this.buttonEditLineColor.BackColor = Color.Black;
			this.buttonEditFillColor.BackColor = Color.Black;
			m_SelectedObject = null;

			try
			{
				// A value from the file outside a control's range throws, for example a blend mode
				// index above 15 or a rotation outside -180 to 180. The exception is logged and
				// the remaining fields in this block keep their previous values.
				this.numericUpDownOpacity.Value = (decimal)m_Stamp.Opacity;
				this.comboBoxBlendMode.SelectedIndex = m_Stamp.BlendMode;
				this.numericUpDownRotation.Value = (decimal)m_Stamp.Rotation;
				this.iTSPreview.Rotation = (float)m_Stamp.Rotation;

				this.textBoxAuthor.Text = m_Stamp.Author;
				this.textBoxName.Text = m_Stamp.Name;
			}
			catch (Exception e)
			{
				log.Err("FormStampEditor.InitializeStamp", null, e);
			}
			finally
			{
				// finally clears the flag even after an error, so later control changes count as
				// edits.
				m_Initializing = false;
			}
		}

		/// <summary>
		/// Saves to the current path, or goes to Save As when the stamp has never been saved or
		/// opened.
		/// </summary>
		private void menuItemFileSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (!m_Loaded)
				{
					this.menuItemFileSaveAs_Click(null, null);
					return;
				}

				// The name and author boxes only set m_Modified as they change, so their text is
				// copied into the stamp here before writing.
				this.m_Stamp.Author = this.textBoxAuthor.Text;
				this.m_Stamp.Name = this.textBoxName.Text;

				if (this.m_Stamp.SaveToFile(this.m_stampFilePath))
				{
					this.m_Modified = false;
				}
				else
				{
					// m_Modified stays true after a failed save, so the user is asked again on
					// close.
					MsgBox(this.Handle, "SE_COULD_NOT_SAVE_FILE");
				}
			}
			catch (Exception ex)
			{
				log.Err("FormStampEditor.menuItemFileSave_Click", null, ex);
			}
		}

		/// <summary>
		/// Exports a flattened picture of the stamp at its native size, regardless of zoom, on a
		/// white background. The image format comes from the file name's extension.
		/// </summary>
		private void toolBarButtonExport_Click(object sender, EventArgs e)
		{
			saveFileDialog.Filter = "BMP Files (*.bmp)|*.bmp|GIF Files (*.gif)|*.gif|JPG Files (*.jpg;*.jpeg)|*.jpg;*.jpeg|PNG Files (*.png)|*.png|TIFF Files (*.tiff;*.tif)|*.tiff;*.tif";
			// FilterIndex 1 selects the first filter entry, BMP.
			saveFileDialog.FilterIndex = 1;
			// Cancels any active drawing tool before the dialog opens.
			resetMode();

			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				Bitmap bb = new Bitmap(m_Stamp.Size.Width, m_Stamp.Size.Height);
				Graphics graphics = Graphics.FromImage(bb);
				graphics.Clear(Color.White);
				TSGDIChannel channel = new TSGDIChannel(graphics);
				m_Stamp.TSChannelWrite(channel);
				graphics.Dispose();

				string ext = Path.GetExtension(saveFileDialog.FileName).ToLower();

				// An extension outside these cases, such as ".webp", leaves the switch without
				// writing any file.
				switch (ext)
				{
				case ".bmp":
					{
						bb.Save(saveFileDialog.FileName, ImageFormat.Bmp);
						break;
					}
				case ".gif":
					{
						bb.Save(saveFileDialog.FileName, ImageFormat.Gif);
						break;
					}
				case ".jpg":
				case ".jpeg":
					{
						bb.Save(saveFileDialog.FileName, ImageFormat.Jpeg);
						break;
					}
				case ".png":
					{
						bb.Save(saveFileDialog.FileName, ImageFormat.Png);
						break;
					}
				case ".tiff":
				case ".tif":
					{
						bb.Save(saveFileDialog.FileName, ImageFormat.Tiff);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Exit command: asks to save when modified, then closes the stamp and ends the
		/// application. Only Cancel stops it; an exception in the prompt or save is logged and the
		/// exit goes ahead.
		/// </summary>
		private void menuItemFileExit_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (this.m_Modified)
				{
					// None, returned when no stamp is open, matches no branch and so acts like No.
					DialogResult result = SaveMessageBox();
					if (result == DialogResult.No)
					{

					}
					else if (result == DialogResult.Yes)
					{
						menuItemFileSave_Click(null, null);
					}
					else if (result == DialogResult.Cancel)
					{
						return;
					}
				}
				if (this.m_Stamp != null)
				{
					this.m_Stamp.Close();
				}
			}
			catch (Exception ex)
			{
				log.Err("FormStampEditor.menuItemFileExit_Click", null, ex);
			}
			Application.Exit();
		}

		/// <summary>
		/// Save As: writes to a chosen .brx file and, only on success, adopts it as the current
		/// path and clears m_Modified. The start folder changes to the chosen folder even when the
		/// save fails.
		/// </summary>
		private void menuItemFileSaveAs_Click(object sender, System.EventArgs e)
		{
			saveFileDialog.Filter = "Mirilix Stamp Files (*.brx)|*.brx";
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.InitialDirectory = sSettingsName;
			resetMode();

			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				// update the folder name so next time it will open to the correct location
				sSettingsName = Path.GetDirectoryName(saveFileDialog.FileName);

				// update to reflect possibly new names
				m_Stamp.Name = this.textBoxName.Text;
				m_Stamp.Author = this.textBoxAuthor.Text;

				if (m_Stamp.SaveToFile(saveFileDialog.FileName))
				{
					m_stampFilePath = saveFileDialog.FileName;

					// Update the StatusBar
					fileNameText.Text = Path.GetFileName(m_stampFilePath);

					m_Loaded = true;
					m_Modified = false;
				}
				else
				{
					MsgBox(this.Handle, "SE_COULD_NOT_SAVE_FILE");
				}
			}
		}

		/// <summary>
		/// Open: after the save prompt, loads a chosen .brx file and rebuilds the editor from it.
		/// </summary>
		private void menuItemFileOpen_Click(object sender, System.EventArgs e)
		{
			resetMode();

			if (m_Modified)
			{
				DialogResult result = SaveMessageBox();
				if (result == DialogResult.No)
				{

				}
				else if (result == DialogResult.Yes)
				{
					menuItemFileSave_Click(null, null);
				}
				else if (result == DialogResult.Cancel)
				{
					return;
				}
			}
			openFileDialog.Filter = "Mirilix Stamp Files (*.brx)|*.brx";
			openFileDialog.FilterIndex = 1;
			openFileDialog.InitialDirectory = sSettingsName;

			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				// Kept so that a null result from LoadFromFile can put the previous stamp back
				// with the editor state unchanged.
				TSAnnotation oldStamp = m_Stamp;

				m_Stamp = TSAnnotation.LoadFromFile(openFileDialog.FileName);
				if (m_Stamp != null)
				{
					m_Stamp.TSObjects.Sort();
					// As at startup, the last object's Index after sorting seeds the index given
					// to new objects.
					m_Stamp.UpdateNextAvailableIndex(((TSObject)m_Stamp.TSObjects[m_Stamp.TSObjects.Count - 1]).Index);

					m_stampFilePath = openFileDialog.FileName;

					// Set the Status Bar
					fileNameText.Text = Path.GetFileName(m_stampFilePath);

					m_Loaded = true;

					loadStampForEditing();
				}
				else
				{
					MsgBox(this.Handle, "SE_ERROR_LOADING_STAMP");
					m_Stamp = oldStamp;
				}
			}
		}

		/// <summary>
		/// New: after the save prompt, asks for dimensions in FormStampAttributes and starts an
		/// untitled stamp of that size; cancelling the dialog keeps the current stamp.
		/// </summary>
		private void menuItemFileNew_Click(object sender, System.EventArgs e)
		{
			try
			{
				resetMode();

				if (m_Modified)
				{
					DialogResult result = SaveMessageBox();
					if (result == DialogResult.No)
					{

					}
					else if (result == DialogResult.Yes)
					{
						menuItemFileSave_Click(null, null);
					}
					else if (result == DialogResult.Cancel)
					{
						return;
					}
				}
				// use last used Attributes as defaults
				FormStampAttributes f = new FormStampAttributes(Properties.Resources.TitleNewStamp);
				if (f.ShowDialog() == DialogResult.OK)
				{
					// The chosen width and height become the stamp's bounding rectangle at the
					// origin.
					m_Stamp = new TSAnnotation(new RectangleF(0, 0, (float)f.StampWidth, (float)f.StampHeight));
					m_stampFilePath = "";
					this.fileNameText.Text = Properties.Resources.Untitled;
					m_Loaded = false;

					loadStampForEditing();
				}

			}
			catch (Exception ex)
			{
				log.Err("FormStampEditor.menuItemFileNew_Click", null, ex);
			}
		}

		/// <summary>
		/// Close: asks to save, then releases the stamp and returns the form to its empty state
		/// with the tabs and stamp commands disabled. An exception from the prompt or save is
		/// swallowed and the close continues.
		/// </summary>
		private void menuItemFileClose_Click(object sender, System.EventArgs e)
		{
			// try to save modified stamps before closing it
			try
			{
				this.resetMode();
				if (this.m_Modified)
				{
					DialogResult result = SaveMessageBox();
					if (result == DialogResult.No)
					{

					}
					else if (result == DialogResult.Yes)
					{
						this.menuItemFileSave_Click(null, null);
					}
					else if (result == DialogResult.Cancel)
					{
						return;
					}
				}

			}

			catch (System.Exception)
			{
			}
			// With m_Stamp null, refreshGraphics and the handlers guarded by m_Stamp != null do
			// nothing until New or Open loads a stamp.
			if (this.m_Stamp != null) m_Stamp.Close();
			m_Stamp = null;
			m_SelectedObject = null;
			m_AnnotImage = null;

			this.panelStampContainer.Visible = false;
			this.iTSPreview.ClearPreview();

			this.tabControl.Enabled = false;
			this.menuItemStampAttributes.Enabled = false;
			this.menuItemFileSave.Enabled = false;
			this.menuItemFileSaveAs.Enabled = false;
			this.menuItemFileSaveAsCopy.Enabled = false;

			this.toolBarButtonSave.Enabled = false;
			this.toolBarButtonRefresh.Enabled = false;
			this.toolBarButtonZoom.Enabled = false;

			this.comboBoxFont.SelectedIndex = 0;
			this.comboBoxSize.SelectedIndex = 0;
			this.m_PlaceMode = 0;
			// Set around the control resets below so they are not counted as edits; with m_Stamp
			// already null the opacity and blend handlers skip their work anyway.
			this.m_Initializing = true;

			this.numericUpDownOpacity.Value = 100;
			this.comboBoxBlendMode.SelectedIndex = 0;

			this.textBoxAuthor.Text = "";
			this.textBoxName.Text = "";

			this.m_Initializing = false;
			this.m_stampFilePath = "";
			this.m_Loaded = false;

			this.listView.Items.Clear();
		}

		/// <summary>
		/// Clears the location panel when the pointer leaves the canvas.
		/// </summary>
		private void panelStampContainer_MouseLeave(object sender, System.EventArgs e)
		{
			this.statusText.Text = "";
		}

		/// <summary>
		/// Writes guidance into the first, spring-sized status panel.
		/// </summary>
		private void renderStatusText(string s)
		{
			this.generalStatus.Text = s;
		}

		/// <summary>
		/// Rebuilds m_AnnotImage: renders the stamp at its own size through a TSGDIChannel,
		/// stretches that by m_Zoom, resizes the canvas panel to match, adds the grid and gradient
		/// guide, then repaints. Returning early when m_Stamp is null lets resetMode and other
		/// callers run with no stamp open.
		/// </summary>
		private void refreshGraphics()
		{
			if (m_Stamp != null)
			{
				Bitmap bb = new Bitmap(m_Stamp.Size.Width, m_Stamp.Size.Height);
				Graphics gren = Graphics.FromImage(bb);

				TSGDIChannel channel = new TSGDIChannel(gren);

				m_Stamp.TSChannelWrite(channel);
				gren.Dispose();
				// A 128 by 128 stamp at zoom 4 gives a 512 by 512 canvas, and the panel below is
				// set to the same size.
				m_AnnotImage = new Bitmap((int)(m_Stamp.Size.Width * m_Zoom), (int)(m_Stamp.Size.Height * m_Zoom));
				this.panelStampContainer.Size = m_AnnotImage.Size;
				Graphics g = Graphics.FromImage(m_AnnotImage);
				g.DrawImage(bb, new Rectangle(0, 0, m_AnnotImage.Width, m_AnnotImage.Height), new Rectangle(0, 0, bb.Width, bb.Height), GraphicsUnit.Pixel);

				// let's do the gridding thing
				//
				if ((m_Zoom >= 4) && (this.bShowGrid == true))
				{
					// Grid lines at every m_Zoom pixels mark stamp pixel boundaries; at zoom 8 on
					// a 128-wide stamp the vertical lines fall at x = 8, 16, ... 1016, inside a
					// border rectangle.
					Pen gridPen = new Pen(Brushes.Gainsboro, 1);
					gridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
					g.DrawRectangle(gridPen, 0, 0, m_AnnotImage.Width, m_AnnotImage.Height);
					for (int x = m_Zoom; x < m_AnnotImage.Width; x += m_Zoom) g.DrawLine(gridPen, x, 0, x, m_AnnotImage.Height);
					for (int y = m_Zoom; y < m_AnnotImage.Height; y += m_Zoom) g.DrawLine(gridPen, 0, y, m_AnnotImage.Width, y);
				}

				// The dashed yellow guide shows the gradient direction only while fill editing and
				// gradient mode are both on.
				if (this.checkBoxEditFill.Checked && this.radioButtonGradient.Checked)
				{
					Pen gradientPen = new Pen(Brushes.Yellow, 3);
					gradientPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					// Converts the stored Y-up stamp point to panel pixels by flipping and
					// scaling: on a 128-high stamp at zoom 2, (0, 0) maps to (0, 258) and (128,
					// 128) maps to (256, 2).
					PointF startPoint = new PointF(this.m_StartPoint1.X * this.m_Zoom, (m_Stamp.Size.Height - this.m_StartPoint1.Y + 1) * this.m_Zoom);
					PointF endPoint = new PointF(this.m_EndPoint1.X * this.m_Zoom, (m_Stamp.Size.Height - this.m_EndPoint1.Y + 1) * this.m_Zoom);
					g.DrawLine(gradientPen, startPoint, endPoint);
				}
				g.Dispose();
				bb.Dispose();
				// makeBackImage rebuilds the checkerboard only if the panel size changed above,
				// for example after a zoom change.
				makeBackImage();
				// Draws right away instead of invalidating, so the canvas is current when this
				// method returns.
				this.panelStampContainer_Paint(null, null);
			}
		}

		// ** EXPENSIVE!!!
		private void makeBackImage()
		{
			// Builds the gray checkerboard of 8-pixel squares that shows through the transparent
			// parts of the stamp bitmap; it returns at once while the cached image already matches
			// the panel size.
			if (m_BackImage != null && m_BackImage.Size == this.panelStampContainer.Size) return;
			m_BackImage = new Bitmap(this.panelStampContainer.Width, this.panelStampContainer.Height);
			Color bg1 = Color.FromArgb(230, 230, 230);
			Color bg2 = Color.FromArgb(200, 200, 200);
			Pen p1 = new Pen(bg1);
			Pen p2 = new Pen(bg2);
			Graphics img = Graphics.FromImage(m_BackImage);
			bool tog1 = true;
			bool tog2 = true;
			for (int x = 0; x < m_BackImage.Width; x += 8)
			{
				// Each column starts with the opposite shade of the column before, and the shade
				// flips on each row: with x = 0 starting light, the square at (8, 0) is dark and
				// the one at (8, 8) is light.
				tog2 = tog1;
				for (int y = 0; y < m_BackImage.Height; y += 8)
				{
					if (tog2)
					{
						img.FillRectangle(p1.Brush, x, y, 8, 8);
						tog2 = false;
					}
					else
					{
						img.FillRectangle(p2.Brush, x, y, 8, 8);
						tog2 = true;
					}
				}
				tog1 = !tog1;
			}
			img.Dispose();
		}

		/// <summary>
		/// Picks the text colour; the colour stays on the button for the next text and is applied
		/// to the selected object when it is text.
		/// </summary>
		private void buttonColorDialog_Click(object sender, System.EventArgs e)
		{
			colorDialog.Color = this.buttonColor.BackColor;
			DialogResult r = colorDialog.ShowDialog(this);
			if (r == DialogResult.OK)
				this.buttonColor.BackColor = colorDialog.Color;

			if (m_SelectedObject != null)
			{
				if (m_SelectedObject.TSType == "Text")
				{
					TSText tsText = (TSText)m_SelectedObject;
					tsText.StampColor = this.buttonColor.BackColor;
					this.refreshGraphics();
					this.iTSPreview.RefreshPreview();
					m_Modified = true;
				}
			}
		}

		/// <summary>
		/// Arms text placement, mode 1, with the text cursor, but only when there is text to place;
		/// otherwise a message asks for text first.
		/// </summary>
		private void buttonPlaceText_Click(object sender, System.EventArgs e)
		{
			resetMode();

			if (this.textBoxStampText.Text != "")
			{
				m_PlaceMode = 1;
				this.panelStampContainer.Cursor = this.LoadCurosrFromResource("Mirilix.StampEditor.Text.cur");
			}
			else
			{
				MsgBox(this.Handle, "SE_ENTER_TEXT_BEFORE_SELECTING");
			}
		}

		/// <summary>
		/// Draws a live preview of the curve being built over a freshly repainted canvas, which
		/// erases the previous preview. Pen width is the thickness list position plus one, times
		/// zoom: the third entry at zoom 4 gives 12 pixels. The stored points are drawn as panel
		/// pixels without scaling.
		/// </summary>
		private void previewCurve()
		{
			try
			{
				this.panelStampContainer_Paint(null, null);
				Graphics graphics = this.panelStampContainer.CreateGraphics();
				int width = 1;
				if (this.comboBoxLineThickness.SelectedIndex >= 0)
				{
					width = this.comboBoxLineThickness.SelectedIndex + 1;
				}
				width = width * this.m_Zoom;
				Color color = this.buttonEditLineColor.BackColor;
				Pen pen = new Pen(color, (float)width);
				System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
				path.AddBezier(this.m_CurveStart, this.m_CurveControl1, this.m_CurveControl2, this.m_CurveEnd);
				graphics.DrawPath(pen, path);
				pen.Dispose();
				path.Dispose();
				graphics.Dispose();
			}
			catch (Exception e)
			{
				log.Err("FormStampEditor.PreviewCurve", null, e);
			}
		}

		/// <summary>
		/// Returns the rectangle spanned by two drag corners, whatever the drag direction: from
		/// (10, 5) to (4, 9) gives X 4, Y 5, width 6 and height 4.
		/// </summary>
		private RectangleF getNormalizedRectangle(PointF dragStart, PointF dragEnd)
		{
			float startX;
			if (dragStart.X < dragEnd.X)
			{
				startX = dragStart.X;
			}
			else
			{
				startX = dragEnd.X;
			}
			float startY;
			if (dragStart.Y < dragEnd.Y)
			{
				startY = dragStart.Y;
			}
			else
			{
				startY = dragEnd.Y;
			}
			float width = System.Math.Abs(dragStart.X - dragEnd.X);
			float height = System.Math.Abs(dragStart.Y - dragEnd.Y);
			return new RectangleF(startX, startY, width, height);
		}

		/// <summary>
		/// Converts a panel pixel to stamp coordinates: divide by zoom and floor, then flip Y so it
		/// grows upward from the bottom edge. At zoom 4 on a 128-high stamp, panel point (10, 20)
		/// becomes (2, 123).
		/// </summary>
		private PointF getMappedPoint(int cursorX, int cursorY)
		{
			// we are dealing with the zoomed out version on screen
			float x = (float)System.Math.Floor( ((float)cursorX) / m_Zoom );
			float y = (float)System.Math.Floor(((float)cursorY) / m_Zoom);

			// ok now let's translate the point to right side up coords
			// first the cursor coords are bottom-left
			y = m_Stamp.Size.Height - y;

			// now return as a point
			return new PointF(x, y);
		}

		/// <summary>
		/// Redraws the preview at its new size.
		/// </summary>
		private void iTSPreview_Resize(object sender, EventArgs e)
		{
			this.iTSPreview.RefreshPreview();
		}

		/// <summary>
		/// Builds a BMP path in a subfolder of the temp directory, named from the current time to
		/// the second, and creates the folder when needed; the image import code writes its copies
		/// there.
		/// </summary>
		private string GetTempFilename()
		{
			string fname = System.IO.Path.GetTempPath()
				+ "\\Mirilix Software\\Stamp Editor\\"
				+ DateTime.Now.ToString("yyyy-MM-dd-HHmmss")
				+ ".bmp";
			if( ! Directory.Exists( Path.GetDirectoryName( fname ) ) ) 
				Directory.CreateDirectory( Path.GetDirectoryName( fname ) );
			return fname;
		}

		/// <summary>
		/// Returns the size unchanged when width times height times 3 is under 65536; otherwise it
		/// keeps about the same aspect ratio within that limit. For 400 by 200: 240000 is too
		/// large, the ratio is 2, the height is floor(sqrt(21845 / 2)) = 104 and the width is 208,
		/// giving 64896. 65536 / 3 is integer division, so it yields 21845.
		/// </summary>
		private Size constrainImage(Size orgSize)
		{
			if (orgSize.Width * orgSize.Height * 3 < 65536)
				return orgSize;
			else
			{
				double Xpcnt = (double)orgSize.Width / (double)orgSize.Height;
				int newHeight = (int)System.Math.Floor(System.Math.Sqrt((double)(65536 / 3) / Xpcnt));
				int newWidth = (int)(newHeight * Xpcnt);
				return new Size(newWidth, newHeight);
			}
		}

		/// <summary>
		/// Opens the attributes dialog filled with the stamp's size and transparent colour
		/// settings; on OK it applies the new values, redraws and marks the stamp modified.
		/// </summary>
		private void menuItemStampAttributes_Click(object sender, System.EventArgs e)
		{
			if (m_Stamp != null)
			{
				this.resetMode();
				try
				{
					// The stamp keeps its transparent colour as three separate components,
					// combined into one Color for the dialog and split again when the result is
					// applied.
					FormStampAttributes f = new FormStampAttributes(Properties.Resources.TitleStampAttributes,
						m_Stamp.Size, m_Stamp.TransparentColorSet,
						Color.FromArgb(m_Stamp.TransparentColorR, m_Stamp.TransparentColorG, m_Stamp.TransparentColorB));
					if (f.ShowDialog() == DialogResult.OK)
					{
						m_Stamp.Size = new Size((int)f.StampWidth, (int)f.StampHeight);
						m_Stamp.TransparentColorSet = f.TransparentColorSet;
						m_Stamp.TransparentColorR = (int)f.TransparentColor.R;
						m_Stamp.TransparentColorG = (int)f.TransparentColor.G;
						m_Stamp.TransparentColorB = (int)f.TransparentColor.B;

						refreshGraphics();
						iTSPreview.RefreshPreview();
						m_Modified = true;
					}
				}
				catch (Exception ex)
				{
					log.Err("FormStampEditor.menuItemStampAttributes_Click", null, ex);
				}
			}
		}

		/// <summary>
		/// Opens the dynamic text dialog on the current stamp text and copies the result back into
		/// the text box, whose TextChanged handler then updates a selected text object.
		/// </summary>
		private void buttonCustomize_Click(object sender, System.EventArgs e)
		{
			if (m_Stamp != null)
			{
				try
				{
					SelviDex.GUI.FormDynamicText f = new SelviDex.GUI.FormDynamicText();
					f.OnHelp += new SelviDex.GUI.FormDynamicText.DynamicTextHandler(myOnHelp);
					f.DynamicText = this.textBoxStampText.Text;
					if (f.ShowDialog() == DialogResult.OK)
					{
						textBoxStampText.Text = f.DynamicText;
					}
				}
				catch (Exception ex)
				{
					log.Err("FormStampEditor.buttonCustomize_Click", null, ex);
				}
			}

		}

		// one case requiring help
		private void myOnHelp()
		{
			// Shows help through bbMsgBox with the fixed id 14 when the dynamic text dialog raises
			// its help event.
			bbMsgBox.ShowHelp(this, 14);
		}

		/// <summary>
		/// Copies the opacity box into the stamp and redraws; it counts as an edit only outside
		/// loadStampForEditing.
		/// </summary>
		private void numericUpDownOpacity_ValueChanged(object sender, System.EventArgs e)
		{
			if (m_Stamp != null)
			{
				m_Stamp.Opacity = Decimal.ToInt32(this.numericUpDownOpacity.Value);
				refreshGraphics();
				iTSPreview.RefreshPreview();
				if (!m_Initializing)
					m_Modified = true;
			}
		}

		/// <summary>
		/// Maps toolbar buttons by position: 0 New, 1 Open, 2 Save and 4 Refresh. Position 3 is the
		/// separator and 5 is the zoom button, which works through its drop-down menu, so neither
		/// has a case.
		/// </summary>
		private void toolBarMain_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			int index = this.toolBarMain.Buttons.IndexOf(e.Button);
			switch (index)
			{
			case 0: { this.menuItemFileNew_Click(null, null); break; }
			case 1: { this.menuItemFileOpen_Click(null, null); break; }
			case 2: { this.menuItemFileSave_Click(null, null); break; }
			case 4: { this.toolBarButtonRefresh_Click(null, null); break; }
			}
		}

		/// <summary>
		/// Refresh drops the active tool and redraws the canvas and preview.
		/// </summary>
		private void toolBarButtonRefresh_Click(object sender, System.EventArgs e)
		{
			if (m_Stamp != null)
			{
				resetMode();
				refreshGraphics();
				iTSPreview.RefreshPreview();
			}
		}

		/// <summary>
		/// Each zoom handler sets the factor shared by rendering, grid and coordinate mapping, then
		/// redraws; refreshGraphics resizes the panel to the stamp size times zoom.
		/// </summary>
		private void menuItemZoom1_Click(object sender, System.EventArgs e)
		{
			this.m_Zoom = 1;
			this.refreshGraphics();
		}

		private void menuItemZoom2_Click(object sender, System.EventArgs e)
		{
			this.m_Zoom = 2;
			this.refreshGraphics();
		}

		private void menuItemZoom4_Click(object sender, System.EventArgs e)
		{
			this.m_Zoom = 4;
			this.refreshGraphics();
		}

		private void menuItemZoom8_Click(object sender, System.EventArgs e)
		{
			this.m_Zoom = 8;
			this.refreshGraphics();
		}

		private void listView_SizeChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Deletes every selected history entry from the stamp and the list. An entry the stamp
		/// refuses to remove stays listed and a message is shown; the stamp is marked modified in
		/// both cases.
		/// </summary>
		private void menuItemHistoryDelete_Click(object sender, System.EventArgs e)
		{
			if ((this.listView.SelectedItems.Count > 0) && (m_Stamp != null))
			{
				// Keeps the selection handler from reacting while entries are removed.
				defaultHistoryFlag = true;
				foreach (HistoryItem temp in listView.SelectedItems)
				{
					if (this.m_Stamp.RemoveObject(temp.InternalObject.Index))
					{
						this.listView.Items.Remove(temp);
					}
					else
					{
						MsgBox(this.Handle, "SE_COULD_NOT_DELETE_HISTORY_ITEM");
					}
				}
				defaultHistoryFlag = false;
				this.refreshGraphics();
				this.iTSPreview.RefreshPreview();
				m_Modified = true;
			}
		}

		/// <summary>
		/// Rebuilds the list from the stamp's objects, sorting the stamp's own list in place, and
		/// adds one HistoryItem for each object whose type appears in the switch; other types are
		/// not listed.
		/// </summary>
		private void populateHistory()
		{
			this.listView.Items.Clear();
			if (this.m_Stamp != null)
			{
				ArrayList arrayList = m_Stamp.TSObjects;
				arrayList.Sort();
				foreach (TSObject oo in arrayList)
				{
					bool editObject = false;
					switch (oo.TSType)
					{
					case "Text":
						{
							editObject = true;
							break;
						}
					case "Rectangle":
						{
							editObject = true;
							break;
						}
					case "Image":
						{
							editObject = true;
							break;
						}
					case "Line":
						{
							editObject = true;
							break;
						}
					case "Curve":
						{
							editObject = true;
							break;
						}
					case "Line Path":
						{
							editObject = true;
							break;
						}
					case "Ellipse":
						{
							editObject = true;
							break;
						}
					}
					if (editObject)
					{
						HistoryItem hItem = new HistoryItem(oo);
						listView.Items.Add(hItem);
					}
				}
			}
		}

		/// <summary>
		/// Shows the About box; errors are logged.
		/// </summary>
		private void menuItemHelpAbout_Click(object sender, System.EventArgs e)
		{
			try
			{
				int[] aCodes = {505, 204, 400 };
				RegStein oRegMgr = new RegStein();
				SelviDex.PushbuttonPub.ShowAbout(this.Handle, new GUITapAboutInfo());
			}
			catch (Exception ex)
			{
				log.Err("FormStampEditor.menuItemHelpAbout_Click", null, ex);
			}
		}

		/// <summary>
		/// Asks Yes/No/Cancel about saving, naming the file or Untitled. With no stamp it returns
		/// None without asking, and the callers treat that like No.
		/// </summary>
		private System.Windows.Forms.DialogResult SaveMessageBox()
		{
			if (m_Stamp != null)
			{
				string filename;
				if (m_stampFilePath == "")
				{
					filename = Properties.Resources.Untitled;
				}
				else
				{
					filename = Path.GetFileName(m_stampFilePath);
				}
				string s = String.Format(Properties.Resources.MsgSaveChanges, filename);
				return MessageBox.Show(this, s, Properties.Resources.MsgTitleSaveChanges, MessageBoxButtons.YesNoCancel);
			}
			return DialogResult.None;
		}

		/// <summary>
		/// Window closing: asks to save when modified, and Cancel keeps the window open through
		/// e.Cancel. Exceptions are logged and do not stop the close.
		/// </summary>
		private void FormStampEditor_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				if (m_Modified)
				{
					DialogResult result = SaveMessageBox();
					if (result == DialogResult.No)
					{

					}
					else if (result == DialogResult.Yes)
					{
						menuItemFileSave_Click(null, null);
					}
					else if (result == DialogResult.Cancel)
					{
						e.Cancel = true;
					}
				}
				if (this.m_Stamp != null)
				{
					this.m_Stamp.Close();
				}
			}
			catch (Exception ex)
			{
				log.Err("FormStampEditor.FormStampEditor_Closing", null, ex);
			}
		}
		#endregion

		#region Handlers
		/// <summary>
		/// Name and author edits only flag the stamp as modified; their text is copied into the
		/// stamp when saving.
		/// </summary>
		private void textBoxName_TextChanged(object sender, System.EventArgs e)
		{
			if (m_Stamp != null)
			{
				m_Modified = true;
			}
		}

		private void textBoxAuthor_TextChanged(object sender, System.EventArgs e)
		{
			if (m_Stamp != null)
			{
				m_Modified = true;
			}

		}

		/// <summary>
		/// Stores the combo's selected position as the stamp's blend mode, so the order of the list
		/// entries has to match the stamp's blend mode numbering.
		/// </summary>
		private void comboBoxBlendMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_Stamp != null)
			{
				m_Stamp.BlendMode = comboBoxBlendMode.SelectedIndex;

				if (!m_Initializing)
					m_Modified = true;
			}
		}

		/// <summary>
		/// Brings the editors in line with the history selection: highlights the selected entries
		/// and makes the first one m_SelectedObject. A text object's properties fill the Text tab,
		/// an image switches to the Graphics tab, and other types are only selected. An empty
		/// selection clears a text selection through emptySelection_Click or just forgets an image.
		/// </summary>
		private void listView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ((m_Stamp != null) && (defaultHistoryFlag == false))
			{
				foreach (HistoryItem hi in listView.Items)
				{
					hi.InternalObject.HighLighted = false;
				}
				if (listView.SelectedItems.Count > 0)
				{
					// resetMode clears every highlight and the active tool before the new
					// highlights are set below.
					resetMode();
					// Only the first selected entry becomes m_SelectedObject, though every
					// selected entry is highlighted.
					HistoryItem uiObject = (HistoryItem)listView.SelectedItems[0];
					m_SelectedObject = uiObject.InternalObject;
					switch (uiObject.InternalObject.TSType)
					{
					case "Text":
						TSText textObject = (TSText)m_SelectedObject;
						tabControl.SelectedTab = tabPageText;
						// Filling these boxes raises their change handlers, which write the same
						// values back into the object just selected and set m_Modified.
						this.textBoxStampText.Text = textObject.Text;
						this.comboBoxFont.Text = textObject.FontName;
						this.comboBoxSize.Text = textObject.FontSize;
						this.textBoxXText.Text = textObject.X.ToString();
						this.textBoxYText.Text = textObject.Y.ToString();

						this.textBoxXText.Enabled = true;
						this.textBoxYText.Enabled = true;
						this.buttonColor.BackColor = textObject.StampColor;
						break;

					case "Image":
						TSImage imageObject = (TSImage)m_SelectedObject;
						tabControl.SelectedTab = this.tabPageGraphics;
						break;
					}
					foreach (HistoryItem hi in listView.SelectedItems)
					{
						hi.InternalObject.HighLighted = true;
					}
				}
				else
				{
					if (m_SelectedObject != null)
					{
						switch (m_SelectedObject.TSType)
						{
						case "Text":
							emptySelection_Click(null, null);
							break;
						case "Image":
							m_SelectedObject = null;
							break;
						}
					}
				}
				this.refreshGraphics();
				this.iTSPreview.RefreshPreview();
			}
		}

		/// <summary>
		/// Updates a selected text object on each keystroke and redraws; with nothing selected the
		/// box only holds text for the next placement.
		/// </summary>
		private void textBoxStampText_TextChanged(object sender, System.EventArgs e)
		{
			if ((m_SelectedObject != null) && (m_SelectedObject.TSType == "Text"))
			{
				TSText tsText = (TSText)m_SelectedObject;
				tsText.Text = textBoxStampText.Text;
				this.refreshGraphics();
				this.iTSPreview.RefreshPreview();
				m_Modified = true;
			}
		}

		/// <summary>
		/// Applies the chosen font name to a selected text object and redraws.
		/// </summary>
		private void comboBoxFont_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ((m_SelectedObject != null) && (m_SelectedObject.TSType == "Text"))
			{
				TSText tsText = (TSText)m_SelectedObject;
				tsText.FontName = comboBoxFont.Text;
				this.refreshGraphics();
				this.iTSPreview.RefreshPreview();
				m_Modified = true;
			}
		}

		/// <summary>
		/// Applies the chosen size to a selected text object and redraws.
		/// </summary>
		private void comboBoxSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ((m_SelectedObject != null) && (m_SelectedObject.TSType == "Text"))
			{
				TSText tsText = (TSText)m_SelectedObject;
				tsText.FontSize = comboBoxSize.Text;
				this.refreshGraphics();
				this.iTSPreview.RefreshPreview();
				m_Modified = true;
			}
		}

		/// <summary>
		/// Resets the Text tab for placing new text: empty text and position, the fifth font, the
		/// fourth size and red. The New Text button and an emptied history selection both use it.
		/// </summary>
		private void emptySelection_Click(object sender, System.EventArgs e)
		{
			// Cleared first so the text box and combo resets below do not write into the object
			// that was selected.
			m_SelectedObject = null;
			resetMode();
			this.textBoxStampText.Text = "";
			this.textBoxXText.Text = "";
			this.textBoxYText.Text = "";
			this.textBoxXText.Enabled = false;
			this.textBoxYText.Enabled = false;
			this.comboBoxFont.SelectedIndex = 4;
			this.comboBoxSize.SelectedIndex = 3;
			this.buttonColor.BackColor = Color.Red;
		}

		/// <summary>
		/// Parses X with the en-US format and truncates it to an int, so "12.7" sets X to 12. If
		/// parsing fails, the box goes back to the object's current X.
		/// </summary>
		private void textBoxXText_Leave(object sender, System.EventArgs e)
		{
			if ((m_SelectedObject != null) && (m_SelectedObject.TSType == "Text"))
			{
				TSText textObject = (TSText)m_SelectedObject;
				try
				{
					double x = Double.Parse(this.textBoxXText.Text, NFI);
					textObject.X = (int)x;

					this.refreshGraphics();
					this.iTSPreview.Refresh();
					m_Modified = true;
				}
				catch (System.Exception)
				{
					this.textBoxXText.Text = textObject.X.ToString();
				}
			}
		}

		/// <summary>
		/// Same as the X handler, for Y.
		/// </summary>
		private void textBoxYText_Leave(object sender, System.EventArgs e)
		{
			if ((m_SelectedObject != null) && (m_SelectedObject.TSType == "Text"))
			{
				TSText textObject = (TSText)m_SelectedObject;
				try
				{
					double y = Double.Parse(this.textBoxYText.Text, NFI);
					textObject.Y = (int)y;

					this.refreshGraphics();
					this.iTSPreview.Refresh();
					m_Modified = true;
				}
				catch (System.Exception)
				{
					this.textBoxYText.Text = textObject.Y.ToString();
				}
			}
		}

		/// <summary>
		/// Enter applies the typed X at once instead of waiting for focus to leave; the Y box works
		/// the same way.
		/// </summary>
		private void textBoxXText_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r') textBoxXText_Leave(null, null);
		}

		private void textBoxYText_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r') textBoxYText_Leave(null, null);
		}

		/// <summary>
		/// Only the button colour changes; previewCurve reads it as the line colour.
		/// </summary>
		private void buttonEditLineColor_Click(object sender, System.EventArgs e)
		{
			colorDialog.Color = this.buttonEditLineColor.BackColor;
			DialogResult r = colorDialog.ShowDialog(this);
			if (r == DialogResult.OK)
				this.buttonEditLineColor.BackColor = colorDialog.Color;
		}

		/// <summary>
		/// Chooses a drawing tool by button position: each case sets a placement mode number, a
		/// cursor, the pushed button and a status hint, for example mode 4 for the line and mode 16
		/// for the ellipse. Position 7 starts image import instead. resetMode first releases the
		/// previous tool's button.
		/// </summary>
		private void toolBarGraphics_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			this.resetMode();
			int index = this.toolBarGraphics.Buttons.IndexOf(e.Button);
			switch (index)
			{
			case 0:
				{
					// dropper
					m_PlaceMode = 3;
					this.panelStampContainer.Cursor = LoadCurosrFromResource("Mirilix.StampEditor.EyeDropper.cur");
					toolBarButtonDropper.Pushed = true;
					this.renderStatusText( Properties.Resources.InfoEyeDropper );
					break;
				}
			case 1:
				{
					// pencil
					m_PlaceMode = 12;
					this.panelStampContainer.Cursor = LoadCurosrFromResource("Mirilix.StampEditor.Pencil.cur");
					toolBarButtonPencil.Pushed = true;
					this.renderStatusText( Properties.Resources.InfoPencilDrawing );
					break;
				}
			case 2:
				{
					m_PlaceMode = 4;
					this.panelStampContainer.Cursor = LoadCurosrFromResource("Mirilix.StampEditor.CrossHair.cur");
					this.renderStatusText( Properties.Resources.InfoSelectingPoint1OfLine );
					toolBarButtonLine.Pushed = true;
					break;
				}
			case 3:
				{
					m_PlaceMode = 6;
					this.panelStampContainer.Cursor = LoadCurosrFromResource("Mirilix.StampEditor.CrossHair.cur");
					this.renderStatusText( Properties.Resources.InfoSelectingPoint1OfRectangle );
					toolBarButtonRectangle.Pushed = true;
					break;
				}
			case 4:
				{
					m_PlaceMode = 13;
					this.panelStampContainer.Cursor = LoadCurosrFromResource("Mirilix.StampEditor.CrossHair.cur");
					this.renderStatusText( Properties.Resources.InfoSelectPointsForPolygon );
					toolBarButtonPolygon.Pushed = true;
					break;
				}
			case 5:
				{
					m_PlaceMode = 8;
					this.panelStampContainer.Cursor = LoadCurosrFromResource("Mirilix.StampEditor.CrossHair.cur");
					this.renderStatusText( Properties.Resources.InfoSelectingPoint1OfCurve );
					toolBarButtonCurve.Pushed = true;
					break;
				}
			case 6:
				{
					m_PlaceMode = 16;
					this.panelStampContainer.Cursor = LoadCurosrFromResource("Mirilix.StampEditor.CrossHair.cur");
					this.renderStatusText( Properties.Resources.InfoSelectingPoint1OfEllipse );
					toolBarButtonEllipse.Pushed = true;
					break;
				}
			case 7:
				{
					this.ImportImage();
					break;
				}
			}
		}

		/// <summary>
		/// Loads a cursor from an embedded resource by copying it to a temporary file, loading it
		/// with User32.LoadCursorFromFile and deleting the file. Any failure, including an unknown
		/// resource name, returns null instead of throwing.
		/// </summary>
		protected Cursor LoadCurosrFromResource(string pFile)
		{
			try
			{
				// load resource stream
				Assembly assembly = Assembly.GetAssembly(this.GetType());
				Stream stream = assembly.GetManifestResourceStream(pFile);
				byte[] bytes = new byte[stream.Length];
				stream.Read(bytes, 0, bytes.Length);
				string file = System.IO.Path.GetTempFileName();
				FileStream fs = System.IO.File.OpenWrite(file);
				fs.Write(bytes, 0, bytes.Length);
				fs.Close();
				Cursor cur = new Cursor(Mirilix.Core.Utilities.Interop.User32.LoadCursorFromFile(file));
				System.IO.File.Delete(file);
				return cur;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the editor to its idle state: no highlights, a fresh canvas and preview, mode 0,
		/// the default cursor and the drawing tool buttons released. Most commands call it first so
		/// a half-finished drawing tool does not carry over.
		/// </summary>
		private void resetMode()
		{
			foreach (HistoryItem hi in listView.Items)
			{
				hi.InternalObject.HighLighted = false;
			}
			this.refreshGraphics();
			this.iTSPreview.RefreshPreview();
			m_PlaceMode = 0;

			this.panelStampContainer.Cursor = Cursors.Default;
			this.toolBarButtonDropper.Pushed = false;
			this.toolBarButtonPencil.Pushed = false;
			this.toolBarButtonLine.Pushed = false;
			this.toolBarButtonRectangle.Pushed = false;
			this.toolBarButtonEllipse.Pushed = false;
			this.toolBarButtonPolygon.Pushed = false;
			this.toolBarButtonCurve.Pushed = false;
		}

		/// <summary>
		/// Runs the import dialog and acts on the mode it returns. PlaceImage stores a temporary
		/// copy and arms mode 2 with the image cursor and a hint to pick a point. ScaleImage
		/// stretches the picture to the stamp size, and ResizeStamp resizes the stamp to the
		/// picture. The last two add a TSImage at (0, 0) with the stamp's next available index and
		/// list it in the history.
		/// </summary>
		private void ImportImage()
		{
			if (this.m_Stamp != null)
			{
				try
				{
					FormImportImage importForm = new FormImportImage();
					if (importForm.ShowDialog() == DialogResult.OK)
					{
						switch (importForm.ImportMode)
						{
						case StampEditorConst.ImageImportEnum.PlaceImage:
							{
								try
								{
									Bitmap bb = (Bitmap)Bitmap.FromFile(importForm.ImageFile);
									// Drawing into a new bitmap and disposing the loaded one makes
									// the temporary BMP an independent copy, so Bitmap.FromFile
									// does not keep the chosen file open.
									Bitmap newImage = new Bitmap(bb.Width, bb.Height);
									newImage.SetResolution(bb.HorizontalResolution, bb.VerticalResolution);
									Graphics g = Graphics.FromImage(newImage);
									g.DrawImage(bb, 0, 0);
									g.Dispose();
									bb.Dispose();
									string tempFileName = this.GetTempFilename();
									newImage.Save(tempFileName, ImageFormat.Bmp);
									newImage.Dispose();
									m_ImportFile = tempFileName;
									m_ImportName = Path.GetFileName(importForm.ImageFile);
									m_PlaceMode = 2; // place image mode
									this.panelStampContainer.Cursor = LoadCurosrFromResource("Mirilix.StampEditor.ImageCursor.cur");
									this.renderStatusText(Properties.Resources.InfoSelectPointToPlaceStamp);
								}
								catch (System.Exception)
								{
								}
								break;
							}
						case StampEditorConst.ImageImportEnum.ScaleImage:
							{
								try
								{
									Bitmap bb = (Bitmap)Bitmap.FromFile(importForm.ImageFile);
									Size newSize = m_Stamp.Size;
									Bitmap newImage = new Bitmap( newSize.Width, newSize.Height );
									newImage.SetResolution(bb.HorizontalResolution, bb.VerticalResolution);
									Graphics g = Graphics.FromImage(newImage);
									// Stretches the whole source onto the stamp-sized bitmap: a 64
									// by 32 picture on a 128 by 128 stamp is scaled 2 times across
									// and 4 times down.
									g.DrawImage(bb, new Rectangle(0, 0, newImage.Width, newImage.Height), new Rectangle(0, 0, bb.Width, bb.Height), GraphicsUnit.Pixel);
									g.Dispose();
									bb.Dispose();
									string tempFileName = this.GetTempFilename();
									newImage.Save(tempFileName, ImageFormat.Bmp);
									newImage.Dispose();

									// make a new TSImage and add it to the stamp
									int tsi_X = 0;
									int tsi_Y = 0;
									TSImage tsi = new TSImage(m_Stamp.NextAvailableIndex, new PointF(tsi_X, tsi_Y), tempFileName);
									tsi.RealImageName = Path.GetFileName(importForm.ImageFile);
									this.m_Stamp.AddObject(tsi);

									// add it to the history
									HistoryItem tsiItem = new HistoryItem(tsi);
									this.listView.Items.Add(tsiItem);

									this.refreshGraphics();
									this.iTSPreview.RefreshPreview();
									this.m_Modified = true;
								}
								catch (System.Exception ex)
								{
									ex.ToString();
									MsgBox(this.Handle, "SE_INVALID_IMAGE");
									return;
								}
								break;
							}
						case StampEditorConst.ImageImportEnum.ResizeStamp:
							{
								try
								{
									Bitmap bb = (Bitmap)Bitmap.FromFile(importForm.ImageFile);
									// The stamp takes the picture's pixel dimensions before the
									// copy is made and added.
									this.m_Stamp.Size = bb.Size;
									Bitmap newImage = new Bitmap(bb.Size.Width, bb.Size.Height);
									newImage.SetResolution(bb.HorizontalResolution, bb.VerticalResolution);
									Graphics graph = Graphics.FromImage(newImage);
									graph.DrawImage(bb, 0, 0);
									graph.Dispose();
									bb.Dispose();
									string tempFileName = this.GetTempFilename();
									newImage.Save(tempFileName, ImageFormat.Bmp);
									newImage.Dispose();

									// make a new TSImage and add it to the stamp
									TSImage tsi = new TSImage(m_Stamp.NextAvailableIndex, new PointF(0, 0), tempFileName);
									tsi.RealImageName = Path.GetFileName(importForm.ImageFile);
									this.m_Stamp.AddObject(tsi);

									// add it to the history
									HistoryItem tsiItem = new HistoryItem(tsi);
									this.listView.Items.Add(tsiItem);

									this.refreshGraphics();
									this.iTSPreview.RefreshPreview();
									this.m_Modified = true;
								}
								catch (System.Exception ex)
								{
									ex.ToString();
									MsgBox(this.Handle, "SE_INVALID_IMAGE");
									return;
								}
								break;
							}
						}
					}
				}
				catch (Exception ex)
				{
					log.Err("FormStampEditor.ImportImage", null, ex);
				}
			}
		}

		private void buttonEditFillColor_Click(object sender, System.EventArgs e)
		{
			colorDialog.Color = this.buttonEditFillColor.BackColor;
			DialogResult r = colorDialog.ShowDialog(this);
			if (r == DialogResult.OK)
				this.buttonEditFillColor.BackColor = colorDialog.Color;
		}

		/// <summary>
		/// Keeps the list filling its panel, minus the reserved margin, as the splitter or window
		/// changes size.
		/// </summary>
		private void panelHistory_SizeChanged(object sender, System.EventArgs e)
		{
			this.listView.Height = this.panelHistory.Height - this.m_ListViewMargin;
		}

		/// <summary>
		/// Moves each selected entry up one place and swaps its object's Index with the neighbour
		/// it passes, so the Index values stay in list order. With B (Index 2) at position 0 and A
		/// (Index 3) at position 1, moving A up leaves A at position 0 with Index 2 and B at
		/// position 1 with Index 3. An entry already at the top stays where it is.
		/// </summary>
		private void menuItemHistoryUp_Click(object sender, System.EventArgs e)
		{
			if (listView.SelectedItems.Count > 0)
			{
				for (int i = 0; i < this.listView.SelectedItems.Count; i++)
				{
					if (this.listView.SelectedItems[i].Index > 0)
					{
						HistoryItem selectedItem = (HistoryItem)this.listView.SelectedItems[i];
						int index = selectedItem.Index;
						this.listView.Items.RemoveAt(index);
						this.listView.Items.Insert(index - 1, selectedItem);
						// After the insert, the entry that was above now sits at the old position,
						// so Items[index] is the neighbour to swap with.
						HistoryItem otherItem = (HistoryItem)this.listView.Items[index];
						int indexValue = selectedItem.InternalObject.Index;
						selectedItem.InternalObject.Index = otherItem.InternalObject.Index;
						otherItem.InternalObject.Index = indexValue;
						selectedItem.UpdateItem();
						otherItem.UpdateItem();
					}
				}
				this.refreshGraphics();
				this.iTSPreview.RefreshPreview();
			}
		}

		/// <summary>
		/// Mirror of moving up. It walks the selection from the last entry back: with entries at
		/// positions 1 and 2 selected, the one at 2 moves to 3 before the one at 1 moves to 2.
		/// </summary>
		private void menuItemHistoryDown_Click(object sender, System.EventArgs e)
		{
			if (listView.SelectedItems.Count > 0)
			{
				for (int i = listView.SelectedItems.Count - 1; i >= 0; i--)
				{
					if (this.listView.SelectedItems[i].Index < (this.listView.Items.Count - 1))
					{
						HistoryItem selectedItem = (HistoryItem)this.listView.SelectedItems[i];
						int index = selectedItem.Index;
						this.listView.Items.RemoveAt(index);
						this.listView.Items.Insert(index + 1, selectedItem);
						HistoryItem otherItem = (HistoryItem)this.listView.Items[index];
						int indexValue = selectedItem.InternalObject.Index;
						selectedItem.InternalObject.Index = otherItem.InternalObject.Index;
						otherItem.InternalObject.Index = indexValue;
						selectedItem.UpdateItem();
						otherItem.UpdateItem();
					}
				}
				this.refreshGraphics();
				this.iTSPreview.RefreshPreview();
			}
		}

		/// <summary>
		/// Applies the whole-degree rotation to both the preview and the stamp.
		/// </summary>
		private void numericUpDownRotation_ValueChanged(object sender, System.EventArgs e)
		{
			if (m_Stamp != null)
			{
				float rotate = Decimal.ToInt32(this.numericUpDownRotation.Value);

				this.iTSPreview.Rotation = rotate;
				m_Stamp.Rotation = rotate;
			}
		}

		/// <summary>
		/// Enables the fill group with the checkbox and redraws so the gradient guide appears or
		/// disappears.
		/// </summary>
		private void checkBoxEditFill_CheckedChanged(object sender, System.EventArgs e)
		{
			this.groupBoxFillSettings.Enabled = checkBoxEditFill.Checked;
			this.refreshGraphics();
		}

		/// <summary>
		/// Gradient dialog: OK keeps the new colours, and Retry keeps them and also arms mode 14
		/// with a crosshair for picking the gradient points. In both cases the button swatch is
		/// redrawn.
		/// </summary>
		private void buttonGradient_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.resetMode();
				FormSetGradient form = new FormSetGradient();
				form.Color1 = m_Color1;
				form.Color2 = m_Color2;
				DialogResult result = form.ShowDialog(this);
				if (result == DialogResult.Retry)
				{
					m_Color1 = form.Color1;
					m_Color2 = form.Color2;
					this.buttonGradient.BackgroundImage = this.GetGradientBitmap();
					m_PlaceMode = 14;
					this.panelStampContainer.Cursor = LoadCurosrFromResource("Mirilix.StampEditor.CrossHair.cur");
					this.renderStatusText( Properties.Resources.InfoSelectingPoint1OfGradient );
				}
				else if (result == DialogResult.OK)
				{
					m_Color1 = form.Color1;
					m_Color2 = form.Color2;
					this.buttonGradient.BackgroundImage = this.GetGradientBitmap();
				}
			}
			catch (Exception ex)
			{
				log.Err("FormStampEditor.buttonGradient_Click", null, ex);
			}
		}

		/// <summary>
		/// Paints a 32 by 24 swatch of the current gradient, running from top-left to bottom-right,
		/// for the gradient button.
		/// </summary>
		private Bitmap GetGradientBitmap()
		{
			Bitmap bmp = new Bitmap(32, 24);
			System.Drawing.Drawing2D.LinearGradientBrush gradBrush =
				new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0), new Point(32, 24), m_Color1, m_Color2);
			Graphics g = Graphics.FromImage(bmp);
			g.FillRectangle(gradBrush, 0, 0, 32, 24);
			g.Dispose();
			return bmp;
		}

		/// <summary>
		/// Wired to the history list's KeyDown. Alt plus an arrow nudges the selected object by one
		/// stamp pixel, and Up adds 1 to Y because stamp Y grows upward. After a nudge the canvas,
		/// preview and history row are refreshed, and a text object's X and Y boxes are updated.
		/// Delete removes the selected entries.
		/// </summary>
		private void FormStampEditor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (m_SelectedObject != null)
			{
				if (e.Modifiers == Keys.Alt)
				{
					bool update = false;
					switch (e.KeyCode)
					{
					case Keys.Left:
						{
							m_SelectedObject.IncX(-1);
							update = true;
							break;
						}
					case Keys.Right:
						{
							m_SelectedObject.IncX(1);
							update = true;
							break;
						}
					case Keys.Up:
						{
							m_SelectedObject.IncY(1);
							update = true;
							break;
						}
					case Keys.Down:
						{
							m_SelectedObject.IncY(-1);
							update = true;
							break;
						}
					}
					if (update)
					{
						this.refreshGraphics();
						this.iTSPreview.RefreshPreview();
						HistoryItem hItem = this.findHistoryItem(m_SelectedObject);
						if (hItem != null)
						{
							hItem.UpdateItem();
						}
						if (m_SelectedObject.TSType == "Text")
						{
							TSText tsText = (TSText)m_SelectedObject;
							this.textBoxXText.Text = tsText.X.ToString();
							this.textBoxYText.Text = tsText.Y.ToString();
						}
					}
				}
				else if (e.KeyCode == Keys.Delete)
				{
					this.menuItemHistoryDelete_Click(null, null);
				}
			}
		}

		/// <summary>
		/// Searches the list for the entry wrapping this exact object reference; returns null if it
		/// is not listed.
		/// </summary>
		private HistoryItem findHistoryItem(TSObject obj)
		{
			foreach (HistoryItem hItem in this.listView.Items)
			{
				if (hItem.InternalObject == obj)
				{
					return hItem;
				}
			}
			return null;
		}

		/// <summary>
		/// Removes the last history entry from the stamp and the list, then disables Undo.
		/// defaultHistoryFlag again keeps the selection handler quiet during the removal.
		/// </summary>
		private void menuItemEditUndo_Click(object sender, System.EventArgs e)
		{
			if ((this.listView.Items.Count > 0) && (menuItemEditUndo.Enabled == true))
			{
				this.defaultHistoryFlag = true;
				HistoryItem tempHistItem = (HistoryItem)listView.Items[listView.Items.Count - 1];
				int index = tempHistItem.InternalObject.Index;
				if (this.m_Stamp.RemoveObject(tempHistItem.InternalObject.Index))
				{
					this.listView.Items.Remove(tempHistItem);
				}
				this.defaultHistoryFlag = false;
				this.refreshGraphics();
				this.iTSPreview.RefreshPreview();
				this.menuItemEditUndo.Enabled = false;
				m_Modified = true;
			}
		}

		/// <summary>
		/// When focus leaves, normalizes the size box to a whole number, so " 16" becomes "16", or
		/// resets it to 14 when the text is not an integer, as with "abc". The result is then
		/// applied to a selected text object.
		/// </summary>
		private void comboBoxSize_Leave(object sender, System.EventArgs e)
		{
			try
			{
				int fsz = Int32.Parse(comboBoxSize.Text);
				comboBoxSize.Text = fsz.ToString();
			}
			catch
			{
				comboBoxSize.Text = "14";
			}
			if ((m_SelectedObject != null) && (m_SelectedObject.TSType == "Text"))
			{
				TSText tsText = (TSText)m_SelectedObject;
				tsText.FontSize = comboBoxSize.Text;
				this.refreshGraphics();
				this.iTSPreview.RefreshPreview();
				m_Modified = true;
			}
		}

		/// <summary>
		/// Lets only digits, backspace (char 8) and '.' through to the size box and blocks
		/// everything else. Enter applies the current text to a selected text object and is
		/// swallowed.
		/// </summary>
		private void comboBoxSize_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (System.Char.IsDigit(e.KeyChar))
				e.Handled = false;
			else if (e.KeyChar == 8)
				e.Handled = false;
			else if (e.KeyChar == '.')
				e.Handled = false;
			else if (e.KeyChar == '\r')
			{
				if ((m_SelectedObject != null) && (m_SelectedObject.TSType == "Text"))
				{
					TSText tsText = (TSText)m_SelectedObject;
					tsText.FontSize = comboBoxSize.Text;
					this.refreshGraphics();
					this.iTSPreview.RefreshPreview();
					m_Modified = true;
				}
				e.Handled = true;
			}
			else
				e.Handled = true;
		}

		/// <summary>
		/// Redraws so the gradient guide line follows the solid or gradient choice.
		/// </summary>
		private void radioButtonGradient_CheckedChanged(object sender, System.EventArgs e)
		{
			this.refreshGraphics();
		}
		#endregion

		/// <summary>
		/// Opens the log viewer through the shared logger.
		/// </summary>
		private void menuItemViewLogFile_Click(object sender, EventArgs e)
		{
			log.Show( null );
		}

		/// <summary>
		/// Opens the main help with the fixed id 10; any failure is ignored.
		/// </summary>
		private void menuItemHelpHelp_Click(object sender, EventArgs e)
		{
			try
			{
				bbMsgBox.ShowHelp(this, 10);
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Message and help helper used by the static MsgBox and the help handlers; the constructor
		/// assigns it, so a form must have been created before MsgBox is used.
		/// </summary>
		public static Mirilix.Core.Utilities.UI.BBMsgBox bbMsgBox;
	}
}
