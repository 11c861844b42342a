/*
 * Manages email templates kept as XML files in a per-user folder whose path is stored in the
 * registry, and shows them as menu items on a split button and on a button-bar dropdown.
 * EmailTemplate reads and writes one template file, passing recipients, subject and body through
 * WebUtil's BB encode and decode calls. Both menus are built lazily the first time they open,
 * listing the template file names, a separator and a manage item, and are rebuilt after the manage
 * dialog closes. Clicking a template loads its file by name, fills dynamic text in the subject and
 * body from the active document, and hands everything to EmailUtil to start a message; the button
 * itself runs the Document.Email feature. RefreshDisplay enables or disables every email button
 * from the active tab and document.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Bar;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Core.Utilities.Text;
using Mirilix.Windows.View;
using System.Xml;
using Mirilix.Core.Utilities;
using Mirilix.Windows.View.DocumentTab.PackageTab;
using Mirilix.Windows.Properties;
using Mirilix.Framework.View;
using Mirilix.Windows.Dialogs;
using DradeZa;
using EmailUtil = Mirilix.Redline.Support.EmailUtil;

namespace Mirilix.Windows.Support
{
    using static Mirilix.Framework.Redline;

    public class EmailTemplatesManager
    {
        #region Nested Types

        /// <summary>
        /// Holds one template's fields. The recipient lists stay null unless the file had at least
        /// one matching element or a caller assigns them, and Save skips any null list.
        /// </summary>
        public class EmailTemplate
        {
            #region Private Members

            private string m_name;
            private List<string> m_to;
            private List<string> m_cc;
            private List<string> m_bcc;
            private string m_subject;
            private string m_body;

            #endregion

            #region Constructors

            /// <summary>
            /// Loads at once; exceptions from XmlDocument.Load, such as a malformed file, reach the
            /// caller.
            /// </summary>
            public EmailTemplate(string pPath)
            {
                this.Load(pPath);
            }

            public EmailTemplate()
            {
            }

            #endregion

            #region Public Methods

            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            public List<string> To
            {
                get { return m_to; }
                set { m_to = value; }
            }

            public List<string> Cc
            {
                get { return m_cc; }
                set { m_cc = value; }
            }

            public List<string> Bcc
            {
                get { return m_bcc; }
                set { m_bcc = value; }
            }

            public string Subject
            {
                get { return m_subject; }
                set { m_subject = value; }
            }

            public string Body
            {
                get { return m_body; }
                set { m_body = value; }
            }

            private void Load(string pPath)
            {
                // The name comes from the file name, not from the name element Save writes, so
                // renaming the file renames the template.
                m_name = Path.GetFileNameWithoutExtension(pPath);

                XmlDocument doc = new XmlDocument();
                doc.Load(pPath);

                XmlNode root = doc.SelectSingleNode("emailTemplate");
                // When the root element is missing, every field except the name stays null.
                if (root != null)
                {
                    // Get the list of recipients
                    XmlNodeList nodes = root.SelectNodes("to");
                    string val;
                    if (nodes.Count > 0)
                    {
                        m_to = new List<string>();
                        foreach (XmlNode node in nodes)
                        {
                            // An empty to element has no FirstChild; Save writes one for an empty
                            // entry, so it reads back as an empty string.
                            val = node.FirstChild == null ? string.Empty : WebUtil.BBUrlDecode(node.FirstChild.Value, true);
                            m_to.Add(val);
                        }
                    }

                    // Cc and bcc follow the same rules as the to list: null when absent, an empty
                    // string for an empty element.
                    nodes = root.SelectNodes("cc");
                    if (nodes.Count > 0)
                    {
                        m_cc = new List<string>();
                        foreach (XmlNode node in nodes)
                        {
                            val = node.FirstChild == null ? string.Empty : WebUtil.BBUrlDecode(node.FirstChild.Value, true);
                            m_cc.Add(val);
                        }
                    }

                    nodes = root.SelectNodes("bcc");
                    if (nodes.Count > 0)
                    {
                        m_bcc = new List<string>();
                        foreach (XmlNode node in nodes)
                        {
                            val = node.FirstChild == null ? string.Empty : WebUtil.BBUrlDecode(node.FirstChild.Value, true);
                            m_bcc.Add(val);
                        }
                    }

                    XmlNode subNode = root.SelectSingleNode("subject");
                    // The subject is null when the element is missing or empty. Unlike the
                    // recipient decodes, it uses the single-argument BBUrlDecode call.
                    this.Subject = (subNode == null || subNode.FirstChild == null) ? null : WebUtil.BBUrlDecode(subNode.FirstChild.Value);

                    subNode = root.SelectSingleNode("body");
                    this.Body = (subNode == null || subNode.FirstChild == null) ? null : WebUtil.BBUrlDecode(subNode.FirstChild.Value);
                }
            }

            public void Save(string pPath)
            {
                // FileMode.Create truncates an existing template, and FileShare.Read lets other
                // readers open the file while it is being written.
                FileStream fs = new FileStream(pPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                using XmlTextWriter doc = new XmlTextWriter(fs, Encoding.UTF8);
                doc.Formatting = Formatting.Indented;
                doc.Indentation = 2;
                doc.WriteStartDocument();
                doc.WriteStartElement("emailTemplate");

                // Written for the file's own record; Load ignores this element and takes the name
                // from the path.
                doc.WriteElementString("name", Path.GetFileNameWithoutExtension(pPath));

                if (m_to != null)
                {
                    foreach (string str in m_to)
                    {
                        doc.WriteElementString("to", WebUtil.BBUrlPathEncode(str));
                    }
                }

                if (m_cc != null)
                {
                    foreach (string str in m_cc)
                    {
                        doc.WriteElementString("cc", WebUtil.BBUrlPathEncode(str));
                    }
                }

                if (m_bcc != null)
                {
                    foreach (string str in m_bcc)
                    {
                        doc.WriteElementString("bcc", WebUtil.BBUrlPathEncode(str));
                    }
                }

                // An empty subject or body is omitted, so it reads back as null rather than an
                // empty string.
                if (!String.IsNullOrEmpty(this.Subject))
                    doc.WriteElementString("subject", WebUtil.BBUrlPathEncode(this.Subject));

                if (!String.IsNullOrEmpty(this.Body))
                    doc.WriteElementString("body", WebUtil.BBUrlPathEncode(this.Body));

                doc.WriteEndElement();
                doc.WriteEndDocument();

                // Close flushes the XML to the file; the using declaration disposes the writer
                // again when the method exits.
                doc.Close();
            }

            #endregion
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Folder scanned for *.xml templates; read from the registry at construction and changed
        /// only through TemplateFolder.
        /// </summary>
        private string m_templateFolder;
        private Mirilix.Utilities.GUI.Support.NorraReltripSplitButton m_splitButtonEmail;
        private Mirilix.Utilities.GUI.Bar.ButtonBarDropDown m_dropDownEmail;
        /// <summary>
        /// The separators and manage items are created once and reused by every rebuild, so each
        /// manage item's Click handler is attached only once.
        /// </summary>
        private ToolStripSeparator m_splitSep;
        private ToolStripMenuItem m_splitManageTemplates;
        private ToolStripSeparator m_dropSep;
        private ToolStripMenuItem m_dropdownManageTemplates;
        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor of the manager
        /// </summary>
        public EmailTemplatesManager()
        {
            // CreateSubKey opens the key or creates it, so the read below also works on a first
            // run.
            RegistryKey emailRegKey = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\Email");

            //fetch the template folder
            m_templateFolder = (string)emailRegKey.GetValue("TemplateFolder", string.Empty);
            emailRegKey.Close();
            if (string.IsNullOrEmpty(m_templateFolder))
            {
                // This default is not written to the registry; only the TemplateFolder setter
                // stores a folder.
                m_templateFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString() + @"\Mirilix\E-mail"; //setting a default for the first time
            }

            m_splitButtonEmail = new NorraReltripSplitButton(Resources.email);
            m_splitButtonEmail.ToolTipText = Resources.StrEmail;
            // Clicking the button face runs the email feature, while the arrow opens the template
            // list built by the DropDownOpening handler.
            m_splitButtonEmail.ButtonClick += new EventHandler(pressed_email);
            m_splitButtonEmail.DropDownOpening += new EventHandler(m_splitButtonEmail_DropDownOpening);
            m_splitButtonEmail.DropDown.ImageScalingSize = FormsUtil.ImageScalingSize;

            m_dropDownEmail = new ButtonBarDropDown();
            m_dropDownEmail.OnBeforeDropDown += new EventHandler(m_dropDownEmail_OnBeforeDropDown);

            ColorUtil.UpdateSplitButton(m_splitButtonEmail);
            // Keeps the split button's colors in step with later color changes.
            Core.OnColorUpdate += this.Core_OnColorUpdate;

        }

        public void RefreshDisplay()
        {
            var context = Core.ActiveDocumentContext;
            var doc = context != null ? context.Document : null;
            bool hasDoc = doc != null;

            WorkspaceControl mgr = Revu.Application.ActiveWorkspaceControl;
            PDFPackageTabHeaderControl ptab = mgr.ActiveTabHeader as PDFPackageTabHeaderControl;
            bool flag;

            // A package tab holding a local document always enables email. Otherwise there must be
            // an active document whose security flags allow CanSaveAsRemote and that either is not
            // remote or is remote with email support. For example, with no package tab and no open
            // document, the flag is false.
            if(ptab != null && ptab.Document != null && !ptab.Document.IsRemote)
            {
                flag = true;
            }
            else
            {
                flag = (hasDoc && doc.DocSecurityFlags.CanSaveAsRemote && (doc.RemoteDocument == null || doc.RemoteDocument.SupportsEmail));
            }
            m_splitButtonEmail.Enabled = flag;

            // The same flag applies to every email button on the bar manager, keeping them
            // consistent with the split button.
            foreach (ButtonSplit item in Revu.Application.BarManager.EmailButtons)
            {
                item.Enabled = flag;
            }

        }

        private void Core_OnColorUpdate() { ColorUtil.UpdateSplitButton(m_splitButtonEmail); }

        /// <summary>
        /// This will update the folder in the registry
        /// </summary>
        public string TemplateFolder
        {
            set
            {
                // The registry is written only when the value changes. The menus are not rebuilt
                // here; they reflect the new folder on the next rebuild.
                if (m_templateFolder != value)
                {
                    m_templateFolder = value;

                    RegistryKey emailRegKey = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\Email");

                    if (null != emailRegKey)
                    {
                        emailRegKey.SetValue("TemplateFolder", m_templateFolder);
                        emailRegKey.Close();
                    }
                }
            }
            get { return m_templateFolder; }
        }

        /// <summary>
        /// This method will quickly load all template names
        /// </summary>
        /// <returns>A simple list of names</returns>
        public List<string> LoadTemplateNames()
        {
            List<string> returnList = new List<string>();
            // A missing folder yields an empty list, so the menus show only the manage item.
            if (Directory.Exists(m_templateFolder))
            {
                string[] files = Directory.GetFiles(m_templateFolder, "*.xml");
                foreach (string str in files)
                {
                    // Names are file names without extension, in the order Directory.GetFiles
                    // returns them.
                    returnList.Add(Path.GetFileNameWithoutExtension(str));
                }
            }
            return returnList;
        }

        /// <summary>
        /// Retrieves the main list button
        /// </summary>
        public ToolStripSplitButton SplitButtonEmail
        {
            get
            {
                return m_splitButtonEmail;
            }
        }

        /// <summary>
        /// Retreives the High-Level dropdown button
        /// </summary>
        public ButtonBarDropDown DropDownEmail
        {
            get
            {
                return m_dropDownEmail;
            }
        }

        /// <summary>
        /// This method will refresh the style of the button to reflect updated settings
        /// </summary>
        public void RebuildSplitButton()
        {
            if (m_splitSep == null)
            {
                m_splitSep = new ToolStripSeparator();
            }

            if (m_splitManageTemplates == null)
            {
                m_splitManageTemplates = new ToolStripMenuItem(Resources.StrManageEmailTemplates, Resources.email);
                m_splitManageTemplates.Click += new EventHandler(m_splitManageTemplates_Click);
                m_splitManageTemplates.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            }

            List<string> names = LoadTemplateNames();
            // The old items are removed; new template items are created each time, while the
            // shared separator and manage item are added back.
            m_splitButtonEmail.DropDownItems.Clear();

            // The separator appears only when at least one template exists, so an empty folder
            // gives a menu with just the manage item.
            if (names.Count > 0)
            {
                foreach (string str in names)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(str);
                    item.Click += new EventHandler(this.executeTemplate);
                    item.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                    m_splitButtonEmail.DropDownItems.Add(item);
                }

                m_splitButtonEmail.DropDownItems.Add(m_splitSep);
            }

            m_splitButtonEmail.DropDownItems.Add(m_splitManageTemplates);
        }

        /// <summary>
        /// This method updates the high-level dropdown to reflect updated settings
        /// </summary>
        public void RebuildDropDown()
        {
            if (m_dropSep == null)
            {
                m_dropSep = new ToolStripSeparator();
            }

            if (m_dropdownManageTemplates == null)
            {
                m_dropdownManageTemplates = new ToolStripMenuItem(Resources.StrManageEmailTemplates, Resources.email);
                m_dropdownManageTemplates.Click += new EventHandler(m_splitManageTemplates_Click);
                m_dropdownManageTemplates.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            }

            List<string> names = LoadTemplateNames();
            // Same layout as the split button menu, built into the dropdown's own items with its
            // own separator and manage item.
            m_dropDownEmail.Items.Clear();

            if (names.Count > 0)
            {
                foreach (string str in names)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(str);
                    item.Click += new EventHandler(this.executeTemplate);
                    item.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                    m_dropDownEmail.Items.Add(item);
                }

                m_dropDownEmail.Items.Add(m_dropSep);
            }

            m_dropDownEmail.Items.Add(m_dropdownManageTemplates);
        }

        /// <summary>
        /// This method will open the selected template in a new email
        /// </summary>
        /// <param name="sender">The clicked button</param>
        /// <param name="e">Click event</param>
        private void executeTemplate(Object sender, EventArgs e)
        {
            ToolStripMenuItem button = sender as ToolStripMenuItem;
            // The menu text is the template name; LoadEmailTemplate rebuilds the file path from
            // it.
            string templateName = button.Text;
            EmailTemplate template = LoadEmailTemplate(templateName);
            // Null when the file no longer exists, for example if it was deleted after the menu
            // was built; the click then does nothing.
            if (template != null)
            {
                Document doc = null;
                List<int> pages = null;
                DocumentContext context = Core.ActiveDocumentContext;
                if (context != null)
                {
                    doc = context.Document;
                    // The selected pages of the active document go to EmailUtil along with the
                    // document; both stay null when no document is active.
                    pages = context.GetSelectedPages();
                }

                string subject = template.Subject;
                string body = template.Body;

                string docName; string docDir; 

                // Without a document, the subject and body are passed on untranslated.
                if (doc != null)
                {
                    if (doc.IsRemote)
                    {
                        // A remote document supplies only its remote file name, and the directory
                        // value is empty.
                        docName = doc.RemoteDocument.RemoteFileName;
                        docDir = string.Empty;
                    }
                    else
                    {
                        docName = Path.GetFileName(doc.LocalFileName);
                        // docDir receives Path.GetFullPath of the local file name, which is the
                        // file's full path including its name.
                        docDir = Path.GetFullPath(doc.LocalFileName);
                    }

                    // Setup happens inside the try, so the clears in finally still run even if
                    // SetCustomFields or Translate throws.
                    try
                    {
                        if(doc.DocumentInfo != null)
                            DynamicTextTranslater.SetCustomFields(doc.DocumentInfo.GetBuiltAllInInfo());

                        DynamicTextTranslater.SetUserOverride(APreferences.Keg.UserName);

                        // An empty or null subject or body skips translation and passes through as
                        // it is.
                        if (!string.IsNullOrEmpty(subject))
                        {
                            subject = DynamicTextTranslater.Translate(subject, docName, docDir);
                        }
                        if (!string.IsNullOrEmpty(body))
                        {
                            body = DynamicTextTranslater.Translate(body, docName, docDir);
                        }
                    }
                    finally
                    {
                        // Make sure the custom fields and per-app user are cleared afterwards
                        DynamicTextTranslater.ClearCustomFields();
                        DynamicTextTranslater.ClearUserOverride();
                    }
                }

                EmailUtil util = new EmailUtil();
                util.LaunchDefault(doc, pages, template.To, template.Cc, template.Bcc, subject, body);
            }
        }

        /// <summary>
        /// This method will generate and return a EmailTemplate from the given source name
        /// </summary>
        /// <param name="pTemplate">A valid email template name</param>
        /// <returns>A loaded EmailTemplate, or null if the file does not exist</returns>
        public EmailTemplate LoadEmailTemplate(string pTemplate)
        {
            // The file is found by appending ".xml" inside the template folder; for example,
            // "Review" maps to <folder>\Review.xml.
            string path = Path.Combine(m_templateFolder, pTemplate + ".xml");
            if (File.Exists(path))
            {
                return new EmailTemplate(path);
            }

            return null; //the template file does not exist -- do nothing
        }

        public void ManageEmailTemplates(IWin32Window pOwner)
        {
            Mirilix.Windows.Dialogs.DialogManageEmails dge = new Mirilix.Windows.Dialogs.DialogManageEmails();
            // The dialog is modal; once it closes, both menus are rebuilt so they match the
            // folder's current files.
            dge.ShowDialog(pOwner);
            RebuildSplitButton();
            RebuildDropDown();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// This method will open the dialog for managing e-mail templates
        /// </summary>
        /// <param name="sender">The clicked item</param>
        /// <param name="e">Click event</param>
        void m_splitManageTemplates_Click(object sender, EventArgs e)
        {
            // The application's parent window owns the dialog, and both manage items share this
            // handler.
            ManageEmailTemplates(Revu.Application.ParentWindow);
        }

        /// <summary>
        /// This method will create the high-level dropdown on first click
        /// </summary>
        /// <param name="sender">The dropdown</param>
        /// <param name="e">Click event</param>
        void m_dropDownEmail_OnBeforeDropDown(object sender, EventArgs e)
        {
            // Builds only when empty. Each rebuild always adds the manage item, so later openings
            // reuse the list until ManageEmailTemplates rebuilds it.
            if (m_dropDownEmail.Items.Count == 0)
            {
                RebuildDropDown();
            }
        }

        /// <summary>
        /// This method will build the splitbutton dropdown on first opening
        /// </summary>
        /// <param name="sender">The splitbutton</param>
        /// <param name="e">Click event</param>
        void m_splitButtonEmail_DropDownOpening(object sender, EventArgs e)
        {
            // Same lazy rule as the dropdown: built on the first opening, then reused until
            // ManageEmailTemplates rebuilds it.
            if (m_splitButtonEmail.DropDownItems.Count == 0)
            {
                RebuildSplitButton();
            }
        }

        /// <summary>
        /// On initial click this method will open a new email window
        /// </summary>
        /// <param name="sender">The clicked button</param>
        /// <param name="e">Click event</param>
        void pressed_email(Object sender, EventArgs e)
        {
            // Looks up the feature by its key and runs it; template handling is not involved in
            // this path.
            Core.FeatureManager["Document.Email"].Execute();
        }

        #endregion
    }
}
