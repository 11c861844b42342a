/*
 * Keeps one shared drop-down menu of e-mail templates, stored as XML files in a folder whose path
 * is held in the current user's registry, and acts as the template service that the view model
 * calls back into. The constructor reads the folder, creates the view model, subscribes to its
 * list and property changes, and then builds the menu. Every registered tool strip item points at
 * the same DropDown, and the menu is rebuilt whenever the template list or the folder changes.
 * Templates are written with their fields URL-path encoded and decoded on load. Sending expands
 * dynamic text against the active document before the default mail client opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Text;
using System.Collections.Specialized;

using Microsoft.Win32;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support;
using Mirilix.Windows.UI.WPF;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Core.Utilities.Text;
using Mirilix.Windows.View;
using Mirilix.Framework.Dialogs;
using EmailUtil = Mirilix.Redline.Support.EmailUtil;

namespace Mirilix.Windows.Menu
{
    using Redline = Mirilix.Framework.Redline;

	public class EmailMenuBuilder : IEmailTemplateService
	{
        /// <summary>
        /// The registry path includes the brand's product year, so each product year keeps its own
        /// template folder setting. This is a readonly field rather than a const because it is
        /// computed at run time.
        /// </summary>
        private readonly string REG_EMAIL = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Email";
        private const string KEY_TEMPLATE_FOLDER = "TemplateFolder";

        private DialogEmailTemplate _dialogEmailTemplate;
        private EmailTemplateViewModel _emailTemplateViewModel;

        /// <summary>
        /// Tool strip items that all display the shared menu. RegisterToolStripDropDownItem keeps
        /// duplicates out, and RebuildMenuItemDropDownList reattaches each one after a rebuild.
        /// </summary>
        private List<ToolStripDropDownItem> _toolstripDropDownItems = new List<ToolStripDropDownItem>();
        /// <summary>
        /// Holder whose DropDown is the single menu shared by all registered items. Its item list
        /// is cleared and refilled in place on every rebuild.
        /// </summary>
        private NorraReltripMenuItem _commonDropDownItems = new NorraReltripMenuItem();
        
        private readonly IShowMessage _messageManager;

        public EmailMenuBuilder(IShowMessage messageManager)
        {
            _messageManager = messageManager;

            string folderLocation;
            // CreateSubKey opens the key or creates it, so a missing key does not fail the read.
            // The empty-string default makes folderLocation empty when no folder has been stored
            // yet.
            using (RegistryKey emailKey = Registry.CurrentUser.CreateSubKey(REG_EMAIL))
            {
                folderLocation = Convert.ToString(emailKey.GetValue(KEY_TEMPLATE_FOLDER, string.Empty));
            }

            // The view model receives this builder as its service, so its commands call back into
            // the Ask, Save, Delete, Edit and Send methods here.
            _emailTemplateViewModel = new EmailTemplateViewModel(folderLocation, this, Redline.Core.RevuContextModel);
            // Both subscriptions go through WeakEventListener wrappers. The CollectionChanged
            // subscription is attached again in the PropertyChanged handler whenever the
            // TemplateList instance is replaced.
            _emailTemplateViewModel.TemplateList.CollectionChanged += new WeakEventListener<NotifyCollectionChangedEventArgs>(TemplateList_CollectionChanged).HandleEvent;
            _emailTemplateViewModel.PropertyChanged += new WeakEventListener<PropertyChangedEventArgs>(_emailTemplateViewModel_PropertyChanged).HandleEvent;

            // This must run after the view model exists and is subscribed, because
            // SetTemplateFolderLocation assigns the view model's TemplateFolderLocation.
            if (string.IsNullOrEmpty(folderLocation))
            {
                // The default folder is "Mirilix\E-mail" under the user's Documents folder. It is
                // written to the registry so later sessions use it.
                SetTemplateFolderLocation(Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString() + @"\Mirilix\E-mail");
            }

            // Builds the menu once here, whether or not any change notification fired during
            // construction.
            RebuildMenuItemDropDownList();
		}

        private void _emailTemplateViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A replaced TemplateList is a new collection, so it needs its own CollectionChanged
            // subscription before the menu is rebuilt from it.
            if (e.PropertyName.Equals("TemplateList"))
            {
                if (_emailTemplateViewModel.TemplateList != null)
                {
                    _emailTemplateViewModel.TemplateList.CollectionChanged += new WeakEventListener<NotifyCollectionChangedEventArgs>(TemplateList_CollectionChanged).HandleEvent;
                }
                RebuildMenuItemDropDownList();
            }
            else if(e.PropertyName.Equals("TemplateFolderLocation"))
            {
                RebuildMenuItemDropDownList();
            }
        }

        /// <summary>
        /// Any add, remove or reset rebuilds the whole menu instead of patching single entries.
        /// </summary>
        private void TemplateList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RebuildMenuItemDropDownList();
        }

        #region IEmailTemplateService implementation

		/// <summary>
		/// Null items and items already registered are ignored. The shared DropDown is attached
		/// right away, so an item registered after the last rebuild still shows the current menu.
		/// </summary>
		public void RegisterToolStripDropDownItem(ToolStripDropDownItem item) 
		{
            if ((item != null) && !this._toolstripDropDownItems.Contains(item)) 
            {
                this._toolstripDropDownItems.Add(item);
                item.DropDown = this._commonDropDownItems.DropDown;
			}
		}

        /// <summary>
        /// The out value starts as the current path, so a cancelled dialog reports the folder
        /// unchanged and returns false. On OK the new path is saved to the registry and pushed to
        /// the view model before returning true.
        /// </summary>
        public bool ChangeTemplateFolderLocation(string currentTemplateFolderLocation, out string newTemplateFolderLocation)
        {
            newTemplateFolderLocation = currentTemplateFolderLocation;

            BBFolderBrowserDialog browser = new BBFolderBrowserDialog();
            browser.RootFolder = Environment.SpecialFolder.Desktop;
            browser.SelectedPath = currentTemplateFolderLocation;

            if (browser.ShowDialog(Revu.Application.ParentWindow) == DialogResult.OK)
            {
                newTemplateFolderLocation = browser.SelectedPath;
                SetTemplateFolderLocation(newTemplateFolderLocation);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The question is owned by the template dialog, so it centers over that dialog.
        /// AskToDeleteEmailTemplate uses the application's main window as owner instead.
        /// </summary>
        public bool AskToSaveEmailTemplate(string title, string message)
        {
            DialogQuestion dlgQuestion = new DialogQuestion();
            dlgQuestion.SetupQuestion(title, message, DialogQuestion.DialogQuestionEnum.Yes_No);
            dlgQuestion.StartPosition = FormStartPosition.CenterParent;
            return dlgQuestion.ShowDialog(this._dialogEmailTemplate) == DialogResult.Yes;
        }

        public bool AskToDeleteEmailTemplate(string title, string message)
        {
            DialogQuestion dlgQuestion = new DialogQuestion();
            dlgQuestion.SetupQuestion(title, message, DialogQuestion.DialogQuestionEnum.Yes_No);
            dlgQuestion.StartPosition = FormStartPosition.CenterParent;
            return dlgQuestion.ShowDialog(Revu.Application.ParentWindow) == DialogResult.Yes;
        }

        /// <summary>
        /// A folder that does not exist yields an empty list. Otherwise every *.xml file found
        /// there is loaded as one template.
        /// </summary>
        public IEnumerable<EmailTemplateModel> GetEmailTemplates(string emailTemplateLocation)
        {
            List<EmailTemplateModel> templateModels = new List<EmailTemplateModel>();

            if (Directory.Exists(emailTemplateLocation))
            {
                IEnumerable<string> templates = BBDirectory.GetFilesSafe(emailTemplateLocation, "*.xml");

                foreach (string file in templates)
                {
                    templateModels.Add(LoadEmailTemplateFromFilePath(file));
                }
            }

            return templateModels;
        }

        /// <summary>
        /// The file path is built as Name + ".xml" inside the folder, the same way
        /// SaveEmailTemplate names it. Returns false when the folder or the name is empty, or when
        /// no such file exists.
        /// </summary>
        public bool DeleteEmailTemplate(string templateFolderLocation, EmailTemplateModel emailTemplateModel)
        {
            if (!String.IsNullOrEmpty(templateFolderLocation) && !String.IsNullOrEmpty(emailTemplateModel.Name))
            {
                string fileName = Path.Combine(templateFolderLocation, emailTemplateModel.Name + ".xml");

                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Steps in order: ask for a name, split the three address strings, validate them, check
        /// the name length, create the folder if needed, and write the XML. Returns false on cancel
        /// or on any failed check, and true once the file is written.
        /// </summary>
        public bool SaveEmailTemplate(string templateFolderLocation, List<string> existingFiles, EmailTemplateModel emailTemplateModel)
        {
            DialogSaveName dlgSaveName = new DialogSaveName();
            dlgSaveName.SetSaveSettingList(CoreLoc.Translated.StrSaveEmailTemplate, CoreLoc.Translated.StrSaveEmailTemplateAs, existingFiles, emailTemplateModel.Name, false, true);

            if (dlgSaveName.ShowDialog(this._dialogEmailTemplate) == DialogResult.OK)
            {
                // The model takes the chosen name before validation, so it keeps that name even
                // when a later check returns false.
                emailTemplateModel.Name = dlgSaveName.SaveName;
                List<string> toEmails = this.StringToEmailList(emailTemplateModel.ToEmail);
                List<string> ccEmails = this.StringToEmailList(emailTemplateModel.CCEmail);
                List<string> bccEmails = this.StringToEmailList(emailTemplateModel.BCCEmail);

                string badEmail;
                if (!ValidateEmails(toEmails, out badEmail) || !ValidateEmails(ccEmails, out badEmail) || !ValidateEmails(bccEmails, out badEmail))
                {
                    _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.StrIsNotAValidEmail, badEmail));
                    return false;
                }

                // Only the folder length plus the name length is compared, without the separator
                // or ".xml". For example, a 200-character folder with a 60-character name gives
                // 260, which is rejected.
                if (templateFolderLocation.Length + emailTemplateModel.Name.Length > 255)
                {
                    _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.ErrStrTheNameXIsTooLongPleaseTryAShorterName, emailTemplateModel.Name));
                    return false;
                }

                if (!Directory.Exists(templateFolderLocation))
                {
                    Directory.CreateDirectory(templateFolderLocation);
                }

                // FileMode.Create overwrites a template that has the same name. FileShare.Read
                // lets other readers open the file while it is being written.
                XmlTextWriter writer = new XmlTextWriter(new FileStream(Path.Combine(templateFolderLocation, emailTemplateModel.Name + ".xml"), FileMode.Create, FileAccess.ReadWrite, FileShare.Read), Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 2;

                // Layout: an emailTemplate root holding name, one to, cc or bcc element per
                // address, and optional subject and body elements. Every value except name is
                // URL-path encoded, and LoadEmailTemplateFromFilePath decodes it back.
                writer.WriteStartDocument();
                writer.WriteStartElement("emailTemplate");

                //name
                writer.WriteElementString("name", emailTemplateModel.Name);

                //to
                if (toEmails != null)
                {
                    foreach (string to in toEmails)
                    {
                        writer.WriteElementString("to", WebUtil.BBUrlPathEncode(to));
                    }
                }

                //cc
                if (ccEmails != null)
                {
                    foreach (string cc in ccEmails)
                    {
                        writer.WriteElementString("cc", WebUtil.BBUrlPathEncode(cc));
                    }
                }

                //bcc
                if (bccEmails != null)
                {
                    foreach (string bcc in bccEmails)
                    {
                        writer.WriteElementString("bcc", WebUtil.BBUrlPathEncode(bcc));
                    }
                }

                //subject
                if (!string.IsNullOrEmpty(emailTemplateModel.Subject))
                {
                    writer.WriteElementString("subject", WebUtil.BBUrlPathEncode(emailTemplateModel.Subject));
                }

                //body
                if (!string.IsNullOrEmpty(emailTemplateModel.Message))
                {
                    writer.WriteElementString("body", WebUtil.BBUrlPathEncode(emailTemplateModel.Message));
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
                // Close flushes the writer and also closes the FileStream it wraps.
                writer.Close();

                return true;
            }

            return false;
        }

        /// <summary>
        /// The field is null until EditEmailTemplate has opened a dialog at least once.
        /// </summary>
        public void CloseEmailTemplateDialog()
        {
            if (this._dialogEmailTemplate != null)
            {
                this._dialogEmailTemplate.Close();
            }
        }

        /// <summary>
        /// A new dialog is created on each call and bound to the shared view model. The field keeps
        /// it so that the save question and the name dialog can use it as owner and
        /// CloseEmailTemplateDialog can close it. Returns true only when the WPF ShowDialog result
        /// is true, not false or null.
        /// </summary>
        public bool EditEmailTemplate()
        {
            this._dialogEmailTemplate = null;
            this._dialogEmailTemplate = new DialogEmailTemplate();
            this._dialogEmailTemplate.DataContext = this._emailTemplateViewModel;

            return (this._dialogEmailTemplate.ShowDialog(Revu.Application.ParentWindow) == true);
        }

        /// <summary>
        /// Adding opens the same dialog as editing, bound to the same view model.
        /// </summary>
        public bool AddEmailTemplate()
        {
            return EditEmailTemplate();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Load an email template from a file path
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <returns>Email Template Model</returns>
        private EmailTemplateModel LoadEmailTemplateFromFilePath(string filePath)
        {
            // The three address lists start empty, so a file without a root element still yields
            // empty address strings, not null.
            EmailTemplateModel emailTemplateModel = new EmailTemplateModel();

            List<string> toEmails = new List<string>();
            List<string> ccEmails = new List<string>();
            List<string> bccEmails = new List<string>();

            // The template name comes from the file name, not from the name element written into
            // the file.
            emailTemplateModel.Name = Path.GetFileNameWithoutExtension(filePath);

            XDocument doc = XDocument.Load(filePath);
            XElement root = doc.Elements("emailTemplate").FirstOrDefault();
            if (root != null)
            {
                // Descendants matches at any depth below the root, and each matching element adds
                // one address.
                foreach (XElement item in root.Descendants("to"))
                {
                    string str = WebUtil.BBUrlDecode(item.Value, true);
                    toEmails.Add(str);
                }

                foreach (XElement item in root.Descendants("cc"))
                {
                    string str = WebUtil.BBUrlDecode(item.Value, true);
                    ccEmails.Add(str);
                }

                foreach (XElement item in root.Descendants("bcc"))
                {
                    string str = WebUtil.BBUrlDecode(item.Value, true);
                    bccEmails.Add(str);
                }

                XElement element = root.Descendants("subject").FirstOrDefault();
                // A missing subject or body element leaves that property null.
                emailTemplateModel.Subject = element != null ? WebUtil.BBUrlDecode(element.Value) : null;

                element = root.Descendants("body").FirstOrDefault();
                emailTemplateModel.Message = element != null ? WebUtil.BBUrlDecode(element.Value) : null;
            }

            // The lists are joined with "; ", which StringToEmailList splits back into single
            // addresses.
            emailTemplateModel.ToEmail = this.EmailListToString(toEmails);
            emailTemplateModel.CCEmail = this.EmailListToString(ccEmails);
            emailTemplateModel.BCCEmail = this.EmailListToString(bccEmails);

            emailTemplateModel.AcceptChanges();

            return emailTemplateModel;
        }

        /// <summary>
        /// A null list or an empty list counts as valid. Otherwise the first address that
        /// WebUtil.IsEmail rejects is returned through badEmail.
        /// </summary>
        private bool ValidateEmails(List<string> emails, out string badEmail)
        {
            badEmail = null;

            if (emails != null)
            {
                foreach (string em in emails)
                {
                    if (!WebUtil.IsEmail(em))
                    {
                        badEmail = em;
                        return false;
                    }
                }
            }
            return true;
        }

        private string EmailListToString(List<string> emails)
        {
            if (emails == null)
            {
                return null;
            }

            StringBuilder emailStr = new StringBuilder();
            for (int i = 0; i < emails.Count; ++i)
            {
                emailStr.Append(emails[i]);
                if (i < emails.Count - 1)
                {
                    emailStr.Append("; ");
                }
            }

            return emailStr.ToString();
        }

        private List<string> StringToEmailList(string email)
        {
            List<string> strList = new List<string>();

            string[] sList = email.Split(new Char[] {';', ',', ' ', ':'});

            foreach(String str in sList)
            {
                if (str.Length > 0 & str.Length < 255)
                {
                    strList.Add(str);
                }
            }

            return strList;
        }

        /// <summary>
        /// The registry is written first, and the view model is updated only when the key could be
        /// opened. If CreateSubKey returns null, neither the registry nor the view model changes.
        /// </summary>
        private void SetTemplateFolderLocation(string templateFolderLocation)
        {
            RegistryKey software = Registry.CurrentUser.CreateSubKey(REG_EMAIL);

            if (software != null)
            {
                software.SetValue(KEY_TEMPLATE_FOLDER, templateFolderLocation);
                software.Close();
                _emailTemplateViewModel.TemplateFolderLocation = templateFolderLocation;
            }
        }

        /// <summary>
        /// The menu holds the templates sorted by name, then a separator only when at least one
        /// template exists, then the fixed "new template" and "change folder" items.
        /// </summary>
        private void RebuildMenuItemDropDownList()
        {
            if (this._commonDropDownItems.DropDownItems != null)
            {
                this._commonDropDownItems.DropDownItems.Clear();
            }

            // Add custom templates from template file
            foreach (EmailTemplateModel t in this._emailTemplateViewModel.TemplateList.OrderBy(t => t.Name))
            {
                // Each entry sends mail when clicked and has Delete and Edit buttons. All three
                // commands receive the template itself as their parameter.
                NorraReltripMenuItemWithTwoButtons menuItem = new NorraReltripMenuItemWithTwoButtons(t.Name, null, "Delete", "Edit");
                menuItem.CommandParameter = t;
                menuItem.Command = this._emailTemplateViewModel.SendEmailCommand as IBBCommand;
                menuItem.FirstButtonCommand = this._emailTemplateViewModel.DeleteCommand as IBBCommand;
                menuItem.FirstButtonCommandParameter = t;
                menuItem.SecondButtonCommand = this._emailTemplateViewModel.EditEmailTemplateCommand as IBBCommand;
                menuItem.SecondButtonCommandParameter = t;

                this._commonDropDownItems.DropDownItems.Add(menuItem);
            }

            // Add separator
            if (this._emailTemplateViewModel.TemplateList.Count > 0)
            {
                this._commonDropDownItems.DropDownItems.Add(new NorraReltripSeparator());
            }

            // Add create new email template menu item
            NorraReltripMenuItem newEmailTemplate = new NorraReltripMenuItem(CoreLoc.Translated.StrNewEmailTemplateEllipsis, null, new EventHandler(delegate(object sender, EventArgs e)
            {
                // The view model is checked here because the handler runs later, when the menu
                // item is clicked.
                if (this._emailTemplateViewModel != null)
                {
                    this._emailTemplateViewModel.AddEmailTemplateCommand.Execute(null);
                }
            }));
            this._commonDropDownItems.DropDownItems.Add(newEmailTemplate);

            // Add browse for template location menu item
            NorraReltripMenuItem browseTemplateLocation = new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureChangeTemplateFolder, null, new EventHandler(delegate(object sender, EventArgs e)
            {
                if (this._emailTemplateViewModel != null)
                {
                    this._emailTemplateViewModel.BrowseLocationCommand.Execute(null);
                }
            }));
            this._commonDropDownItems.DropDownItems.Add(browseTemplateLocation);

            // Update all dropdown to point to the dropdown that should be shared
            foreach (ToolStripDropDownItem item in this._toolstripDropDownItems)
            {
                item.DropDown = this._commonDropDownItems.DropDown;
            }
        }

        /// <summary>
        /// A null template does nothing. Without an active document, the subject and message are
        /// passed on without translation and no document or pages are attached.
        /// </summary>
        public void SendEmailFromTemplate(EmailTemplateModel et)
        {
            if (et != null)
            {
                DradeZa.Document doc = null;
                List<int> selectedPages = null;
                DocumentContext dc = Redline.Core.ActiveDocumentContext;

                if (dc != null)
                {
                    doc = dc.Document;
                    selectedPages = dc.GetSelectedPages(true);
                }

                string emailSubject = et.Subject; 
	          	string emailMessage = et.Message;

                if (doc != null)
                {
                    string fileName, fileFullPath;

                    // A remote document has no local path, so the translation gets its remote file
                    // name and an empty full path.
                    if (doc.IsRemote)
                    {
                        fileName = doc.RemoteDocument.RemoteFileName;
                        fileFullPath = string.Empty;
                    }
                    else
                    {
                        fileName = Path.GetFileName(doc.LocalFileName);
                        fileFullPath = Path.GetFullPath(doc.LocalFileName);
                    }

                    // The custom fields and the user override are set on DynamicTextTranslater
                    // only for this translation. The finally block clears them even if Translate
                    // throws, so they do not carry into later translations.
                    try
                    {
                        if (doc.DocumentInfo != null)
                        {
                            DynamicTextTranslater.SetCustomFields(doc.DocumentInfo.GetBuiltAllInInfo());
                        }
                        DynamicTextTranslater.SetUserOverride(DradeZa.APreferences.Keg.UserName);

                        // Only non-empty text is translated, so a null subject or message stays
                        // null.
                        if (!string.IsNullOrEmpty(emailSubject))   { emailSubject = DynamicTextTranslater.Translate(emailSubject, fileName, fileFullPath); }
                        if (!string.IsNullOrEmpty(emailMessage))   { emailMessage = DynamicTextTranslater.Translate(emailMessage, fileName, fileFullPath); }
                    }
                    finally
                    {
                        DynamicTextTranslater.ClearCustomFields();
                        DynamicTextTranslater.ClearUserOverride();
                    }

                }

                //Open the email window
                EmailUtil email = new EmailUtil();
                // The stored address strings are split again into lists for the mail client, using
                // the same rules as when saving.
                email.LaunchDefault(
                    doc,
                    selectedPages,
                    StringToEmailList(et.ToEmail),
                    StringToEmailList(et.CCEmail),
                    StringToEmailList(et.BCCEmail),
                    emailSubject,
                    emailMessage);
            }
        }
        #endregion
    }
}
