/*
 * Builds a modal send dialog with a column of icon buttons on the left and one panel per
 * destination on the right. The panels are built-in e-mail, FTP and blueprint ones, followed by
 * one panel for each zip package found in the product's express plugin folder. Each button's Tag
 * is an index into m_oPanelList, so a click sets m_iActivePanel and ShowActivePanel makes that
 * panel the visible one. The public Start, Submit, Cancel and data properties forward to whichever
 * panel is active. Every panel reports back through OnButtonValid and OnSend to enable the OK
 * button or to trigger it.
 */
namespace SelviDex.GUI.Express;
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Utilities;

/// <summary>
/// Dialog hosting the express send panels.
/// </summary>
public class GalviTropressForm : Form
    {
        /// <summary>
        /// Appended to the product data folder by plain string concatenation, not Path.Combine, so
        /// the leading backslash supplies the separator.
        /// </summary>
        private const string    EXPRESS_PLUGIN_LOCATION_SUFFIX = "\\Pushbutton PDF\\Express\\Plugins";
        private static string   EXPRESS_PLUGIN_LOCATION;

        /// <summary>
        /// Runs once before the type is first used, so the plugin folder path is resolved a single
        /// time and shared by every dialog instance.
        /// </summary>
        static GalviTropressForm()
        {
            EXPRESS_PLUGIN_LOCATION = Win32Util.ProgramDataProductFolder + EXPRESS_PLUGIN_LOCATION_SUFFIX;
        }

    	private Button buttonOK;
		private Button buttonCancel;
        private System.ComponentModel.IContainer components;
        private Button buttonHelp;
        private Panel panelIcons;
        /// <summary>
        /// Panels in button order: position i is shown by the button whose Tag is i, so buttons and
        /// panels must be added in step.
        /// </summary>
        private ArrayList m_oPanelList;
        /// <summary>
        /// Index into m_oPanelList of the panel on show; every forwarding member and button handler
        /// reads the active panel through it.
        /// </summary>
        private int m_iActivePanel;
        private ImageList imageListButtonPanels;

        public GalviTropressForm(APlugin pPlugin)
		{
			// InitializeComponent must run first because LocalizeTextContent and everything below
			// use the controls it creates.
			this.InitializeComponent();
			this.LocalizeTextContent();

			try
			{
				m_oPanelList = new ArrayList();

                BluePrintControl b = new BluePrintControl(pPlugin); // the one blueprint panel
                EmailControl e      = new EmailControl();
                FTPControl f        = new FTPControl(pPlugin);

                // All panels share the same two handlers, so an event from any panel, shown or
                // hidden, toggles or fires the dialog's OK button.
                b.OnButtonValid     += new OnButtonValidDelegate(this.OnButtonValid);
                e.OnButtonValid     += new OnButtonValidDelegate(this.OnButtonValid);
                f.OnButtonValid     += new OnButtonValidDelegate(this.OnButtonValid);
                b.OnSend            += new OnSendDelegate(this.OnSend);
                e.OnSend            += new OnSendDelegate(this.OnSend);
                f.OnSend            += new OnSendDelegate(this.OnSend);

                // Image-list slots 0, 1 and 2 are keyed Email, FTP and Blueprint, which is why the
                // panels are added below in the order e, f, b rather than the order they were
                // created in.
                this.LoadButton(this.imageListButtonPanels.Images[0], 0);
                this.LoadButton(this.imageListButtonPanels.Images[1], 1);
                this.LoadButton(this.imageListButtonPanels.Images[2], 2);
     
                m_oPanelList.Add(e);
                m_oPanelList.Add(f);
                m_oPanelList.Add(b);

                // Plugin indices start at 3, so plugin buttons stack below the three built-in ones
                // and plugin panels land at list positions 3, 4 and so on.
                this.LoadPlugins(3);
                foreach (UserControl p in this.m_oPanelList)
                {
                    // Every panel sits at x = 144, to the right of the icon column; the Load
                    // handler may shift them further once the icon panel's width is adjusted.
                    p.Location = new Point(144, 0);
                    this.Controls.Add(p);
                }

                // Index 0 is the e-mail panel, so the dialog opens on it.
                m_iActivePanel = 0;
                this.ShowActivePanel();
			}
			catch (Exception ex)
			{
				// Errors are only logged, so the dialog can still be shown, holding just the
				// buttons and panels added before the failure.
				PushbuttonPub.log.Err("GalviTropressForm.Constructor", null, ex);
			}
		}

        #region Dispose

        protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        #endregion
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
                this.components = new System.ComponentModel.Container();
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GalviTropressForm));
                this.buttonOK = new Button();
                this.buttonCancel = new Button();
                this.buttonHelp = new Button();
                this.panelIcons = new Panel();
                this.imageListButtonPanels = new ImageList(this.components);
                base.SuspendLayout();
                this.buttonOK.AccessibleDescription = null;
                this.buttonOK.AccessibleName = null;
                resources.ApplyResources(this.buttonOK, "buttonOK");
                this.buttonOK.BackgroundImage = null;
                this.buttonOK.DialogResult = DialogResult.OK;
                this.buttonOK.Font = null;
                this.buttonOK.Name = "buttonOK";
                this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
                this.buttonCancel.AccessibleDescription = null;
                this.buttonCancel.AccessibleName = null;
                resources.ApplyResources(this.buttonCancel, "buttonCancel");
                this.buttonCancel.BackgroundImage = null;
                this.buttonCancel.DialogResult = DialogResult.Cancel;
                this.buttonCancel.Font = null;
                this.buttonCancel.Name = "buttonCancel";
                this.buttonHelp.AccessibleDescription = null;
                this.buttonHelp.AccessibleName = null;
                resources.ApplyResources(this.buttonHelp, "buttonHelp");
                this.buttonHelp.BackgroundImage = null;
                
                this.buttonHelp.Font = null;
                this.buttonHelp.Name = "buttonHelp";
                this.buttonHelp.Click += new EventHandler(this.buttonHelp_Click);
                this.panelIcons.AccessibleDescription = null;
                this.panelIcons.AccessibleName = null;
                resources.ApplyResources(this.panelIcons, "panelIcons");
                this.panelIcons.BackColor = Color.White;
                this.panelIcons.BackgroundImage = null;
                this.panelIcons.BorderStyle = BorderStyle.FixedSingle;
                
                this.panelIcons.Font = null;
                this.panelIcons.Name = "panelIcons";
                this.imageListButtonPanels.ImageStream = (ImageListStreamer)resources.GetObject("imageListButtonPanels.ImageStream");
                this.imageListButtonPanels.TransparentColor = Color.Transparent;
                this.imageListButtonPanels.Images.SetKeyName(0, "Email.bmp");
                this.imageListButtonPanels.Images.SetKeyName(1, "FTP.bmp");
                this.imageListButtonPanels.Images.SetKeyName(2, "Blueprint.bmp");
                this.AcceptButton = this.buttonOK;
                this.AccessibleDescription = null;
                this.AccessibleName = null;
                resources.ApplyResources(this, "$this");
                this.BackgroundImage = null;
                this.CancelButton = this.buttonCancel;
                base.Controls.Add(this.panelIcons);
                base.Controls.Add(this.buttonHelp);
                base.Controls.Add(this.buttonCancel);
                base.Controls.Add(this.buttonOK);
                base.FormBorderStyle = FormBorderStyle.FixedDialog;
                this.Icon = null;
                base.MaximizeBox = false;
                base.MinimizeBox = false;
                base.Name = "GalviTropressForm";
                base.ShowInTaskbar = false;
                base.Load += new EventHandler(this.GalviTropressForm_Load);
                base.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// Method to load the next plugs in the xpress folder.
        /// </summary>
        /// <param name="pIndex">The dialog panel offset used.</param>
        private void LoadPlugins(int pIndex)
        {
            PushbuttonPub.log.Begin("GalviTropressForm.LoadPlugins");
            try
            {
                // A missing plugin folder is not an error: no plugin panels are added and the
                // dialog keeps its three built-in ones.
                if (Directory.Exists(EXPRESS_PLUGIN_LOCATION))
                {
                    string[] f = Directory.GetFiles(EXPRESS_PLUGIN_LOCATION, "*.zip");
                    foreach (string s in f)
                    {
                        // Each package has its own try block, so a broken zip or manifest is
                        // logged and skipped while later packages still load.
                        try
                        {
                            PushbuttonPub.log.Log("Loading: " + s);
                            // Each package is extracted into its own temp folder, named by the
                            // current time down to the second.
                            string dir = Path.GetTempPath()
                                + @"\Mirilix Software\ExpressPlugin."
                                + System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss");

                            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                            using ZipInputStream zfin = new ZipInputStream(File.OpenRead(s));
                            ZipEntry entry;
                            while ((entry = zfin.GetNextEntry()) != null)
                            {
                                // Path.GetFileName drops any folders inside the zip, so entries
                                // are flattened into dir. Directory entries yield an empty name
                                // and are skipped, and a later entry with the same name overwrites
                                // an earlier one through File.Create.
                                string fileName = Path.GetFileName(entry.Name);
                                string outpath = Path.Combine(dir, fileName);
                                if (fileName != string.Empty)
                                {
                                    using FileStream fout = File.Create(outpath);
                                    int size = 2048;
                                    byte[] data = new byte[2048];
                                    // Copies the current entry in 2048-byte chunks until Read
                                    // returns 0, which marks the end of that entry, not of the
                                    // whole zip.
                                    while (true)
                                    {
                                        size = zfin.Read(data, 0, data.Length);
                                        if (size > 0)
                                        {
                                            fout.Write(data, 0, size);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    fout.Close();
                                }
                            }
                            zfin.Close();

                            string image = Path.Combine(dir, "Image.bmp");
                            string manifest = Path.Combine(dir, "Manifest.xml");

                            // A package needs both Image.bmp and Manifest.xml somewhere in the
                            // zip, since paths are flattened; without either it gets no button or
                            // panel and pIndex does not advance.
                            if (!File.Exists(image))
                            {
                                PushbuttonPub.log.Log("Error: Image not found");
                                continue;
                            }

                            if (!File.Exists(manifest))
                            {
                                PushbuttonPub.log.Log("Error: Manifest not found");
                                continue;
                            }

                            // load image
                            FileStream fs = new FileStream(image, FileMode.Open, FileAccess.Read, FileShare.Read);
                            Image a;
                            try { a = Image.FromStream(fs); }
                            catch { fs.Close(); throw; }
                            // Cloning lets the loaded image and its stream be released at once, so
                            // Image.bmp is not held open when File.Delete removes it below.
                            Image icon = (Image)a.Clone();
                            a.Dispose(); a = null;
                            fs.Close(); fs = null;

                            XmlDocument doc = new XmlDocument();
                            doc.Load(manifest);
                            // The manifest needs an ExpressPlugin root with Title, URL and
                            // Description children that each hold text. A missing node throws
                            // NullReferenceException, which the per-package catch logs before the
                            // loop moves on to the next zip.
                            XmlNode root = doc.SelectSingleNode("ExpressPlugin");

                            string title = root.SelectSingleNode("Title").FirstChild.Value;
                            // The URL text is passed through WebUtil.BBUrlDecode before it is
                            // assigned to the panel.
                            string url = WebUtil.BBUrlDecode(root.SelectSingleNode("URL").FirstChild.Value);
                            string description = root.SelectSingleNode("Description").FirstChild.Value;
                            doc = null;

                            CustomExpressControl custon = new CustomExpressControl();
                            custon.Title = title;
                            custon.URL = url;
                            custon.Description = description;
                            custon.OnButtonValid += new OnButtonValidDelegate(OnButtonValid);
                            custon.OnSend += new OnSendDelegate(OnSend);
                            // pIndex is both the button Tag and the panel's list position, and it
                            // rises only after a package succeeds. Two valid packages therefore
                            // get Tags 3 and 4 and buttons at y = 168 and 224.
                            this.LoadButton(icon, pIndex);
                            m_oPanelList.Add(custon);
                            pIndex++;
                            File.Delete(image);
                            File.Delete(manifest);
                            Directory.Delete(dir);
                        }
                        catch (Exception ex)
                        {
                            PushbuttonPub.log.Err("GalviTropressForm.LoadPlugins", "Exception", ex);
                        }

                    }
                }
               
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("GalviTropressForm.LoadPlugins", "Exception", ex);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

		/// <summary>
		/// Adds one flat 120x56 button to the icon column; its Tag carries pIndex so that b_Click
		/// can map a click back to a panel.
		/// </summary>
		private void LoadButton(Image pBitmap, int pIndex)
		{
            try
            {
                Button b = new Button();
                b.Tag = pIndex;
                this.panelIcons.Controls.Add(b);
                b.BackColor = Color.White;
                b.FlatStyle = FlatStyle.Flat;
                b.ForeColor = SystemColors.ControlLightLight;
                b.Image = pBitmap;
                // Buttons stack 56 pixels apart, so index 2 starts at y = 112.
                b.Location = new Point(0, pIndex * 56);
                b.Size = new Size(120, 56);
                b.TextAlign = ContentAlignment.MiddleRight;
                b.Click += new EventHandler(this.b_Click);
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("GalviTropressForm.LoadButton", "Exception", ex);
            }
        }

        private void b_Click(object sender, EventArgs e)
        {
            // Unboxes the int index that LoadButton stored in Tag and makes that panel the active
            // one.
            m_iActivePanel = (int)((Button)sender).Tag;
            this.ShowActivePanel();
        }

        /// <summary>
        /// Hides every panel first so that only the selected one stays visible, then lets that
        /// panel refresh through Switch and takes the OK caption from it.
        /// </summary>
        private void ShowActivePanel()
        {
            foreach (UserControl p in m_oPanelList)
            {
                p.Visible = false;
            }

            ((UserControl)this.m_oPanelList[this.m_iActivePanel]).Visible = true;
            ((IBbExpressPanel)m_oPanelList[m_iActivePanel]).Switch();
            this.buttonOK.Text = ((IBbExpressPanel)m_oPanelList[m_iActivePanel]).GetButtonText();
        }

        /// <summary>
        /// Method to call the Start function of the current tab.
        /// </summary>
        /// <param name="pHwnd"></param>
        /// <param name="pPDFCount"></param>
        /// <returns>
        /// A boolean value indicating the successful execution of the function.
        /// </returns>
        public bool Start(IntPtr pHwnd, int pPDFCount)
        {
            // Start, Submit, Cancel and the properties below all act on the panel chosen by the
            // last icon click, not on a fixed panel.
            return ((IBbExpressPanel)this.m_oPanelList[this.m_iActivePanel]).Start(pHwnd, pPDFCount);
        }

        /// <summary>
        /// Method to call the Submit from the current tab.
        /// </summary>
        /// <param name="pHwnd"></param>
        /// <returns>
        /// A boolean value indicating the successful execution of the function.
        /// </returns>
        public bool Submit(IntPtr pHwnd)
        {
            return ((IBbExpressPanel)this.m_oPanelList[this.m_iActivePanel]).Submit(pHwnd);
        }

        /// <summary>
        /// Method to call the cancel from the current tab.
        /// </summary>
        /// <param name="pHwnd"></param>
        /// <param name="pError"></param>
        /// <returns>
        /// A boolean value indicating the successful execution of the function.
        /// </returns>
        public bool Cancel(IntPtr pHwnd, bool pError)
        {
            return ((IBbExpressPanel)this.m_oPanelList[this.m_iActivePanel]).Cancel(pHwnd, pError);
        }

        /// <summary>
        /// Returns the XMlDAta File to the IPlugin iinterface
        /// </summary>
        public XmlTextWriter XmlDataFile
		{
            get
            {
                return ((IBbExpressPanel)this.m_oPanelList[this.m_iActivePanel]).XmlDataFile;
            }
        }
        
        /// <summary>
        /// Returns a value indicating if the user wants to open the result file in the viewer
        /// </summary>
        public bool OpenInViewer
        {
            get
            {
                return ((IBbExpressPanel)this.m_oPanelList[this.m_iActivePanel]).OpenInViewer;
            }
        }

        /// <summary>
        /// Returns the order temp directory. Default use is a ftp file upload.
        /// </summary>
        public string OrderTempDir
        {
            get
            {
                return ((IBbExpressPanel)this.m_oPanelList[this.m_iActivePanel]).OrderTempDir;
            }
        }

        public bool ProcessFiles
        {
            get
            {
                return ((IBbExpressPanel)this.m_oPanelList[this.m_iActivePanel]).ProcessFiles;
            }
        }
        
        public bool PDFOnly
        {
            get
            {
                return ((IBbExpressPanel)this.m_oPanelList[this.m_iActivePanel]).PDFOnly;
            }
        }
       

        /// <summary>
        /// Callback function from the IBbExpress interface
        /// </summary>
        /// <param name="state"></param>
        private void OnButtonValid(bool state)
        {
            // Any panel calls this when its input becomes valid or invalid, so OK reflects
            // whichever panel fired last.
            this.buttonOK.Enabled = state;
        }
        
        /// <summary>
        /// Callback function from the IBbExpress interface indicating the user wants us to send the data.
        /// </summary>
        private void OnSend()
        {
            // Lets a panel take the same path as a click on OK; buttonOK_Click does not read the
            // null sender and args.
            this.buttonOK_Click(null, null);
        }

        private void buttonOK_Click(object sender, EventArgs e)
		{
			// On a modal form, setting DialogResult closes it only after this handler returns, so
			// the active panel's OnOk still runs before the close.
			this.DialogResult = DialogResult.OK;
            ((IBbExpressPanel)m_oPanelList[m_iActivePanel]).OnOk();
        }

		private void buttonHelp_Click(object sender, EventArgs e)
		{      
            ((IBbExpressPanel)m_oPanelList[this.m_iActivePanel]).OnHelp();
        }

		private void GalviTropressForm_Load(object sender, EventArgs e)
		{
			// The icon panel's DisplayRectangle can be wider than its ClientRectangle: 140 against
			// 120 gives ofst = 20. The panel and the form grow by that amount and every content
			// panel moves right by it, while an offset of zero leaves the layout unchanged.
			int ofst = this.panelIcons.DisplayRectangle.Width - this.panelIcons.ClientRectangle.Width;
			this.panelIcons.Width	+= ofst;
			this.Width				+= ofst;

			foreach (UserControl p in this.m_oPanelList) 
				p.Location = new Point(p.Location.X + ofst, 0);
		}

        /// <summary>
        /// Locialize the Dialog
        /// </summary>
        private void LocalizeTextContent()
        {
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            this.buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
            // The constructor runs this before any panel exists, and ShowActivePanel later
            // replaces this OK text with the active panel's button text.
            this.buttonOK.Text = CoreLoc.Translated.M_oButtonOK;            
        }
	}
