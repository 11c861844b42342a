/*
 * A WinForms panel that shows a document's file facts and metadata and lets the user edit its
 * Title, Author, Subject and Keywords. Setting Document fills every field in one pass: name and
 * folder, dates, page count, version, the info entries, the size of the local file on disk, the
 * tagged flag, and the first page's size in the application's units. SetFileName and SetLocation
 * overwrite the shown name and folder, so they must be called after Document. ApplyChanges
 * compares each text box with the info entries as they are now and writes only the changed keys,
 * inside one transaction that is opened lazily and ended once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using DradeZa;
using System.Text;

namespace Mirilix.Framework.Dialogs.DocumentPropertyControls
{
    /// <summary>
    /// User control to get and set the general properties of a document.
    /// </summary>
    public class DocumentPropertiesControlGeneral : UserControl
    {
        /// <summary>
        /// The document being shown. ApplyChanges reads it directly, so Document must be set before
        /// ApplyChanges is called.
        /// </summary>
        private Document _document;

        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxBasic;
        private Label labelCreatedValue;
        private Label labelCreated;
        private Label labelModifiedValue;
        private Label labelModified;
        private Label labelApplicationValue;
        private Label labelApplication;
        private TextBox textBoxAuthor;
        private Label labelAuthor;
        private TextBox textBoxSubject;
        private Label labelSubject;
        private TextBox textBoxKeywords;
        private Label labelKeywords;
        private Label labelFileValue;
        private Label labelFile;
        private GroupBox groupBoxAdvanced;
        private Label labelTaggedPDFValue;
        private Label labelTaggedPDF;
        private Label labelPageSize;
        private Label labelPageSizeValue;
        private Label labelPDFVersionValue;
        private Label labelPDFProducer;
        private Label labelPDFVersion;
        private Label labelPDFProducerValue;
        private Label labelLocationValue;
        private Label labelFileSize;
        private Label labelLocation;
        private Label labelFileSizeValue;
        private Label labelNumberOfPagesValue;
        private Label labelFastWebView;
        private Label labelNumberOfPages;
        private Label labelFastWebViewValue;
        private TextBox textBoxTitle;
        private Label labelTitle;

        /// <summary>
        /// Get or set the document whose properties we are editing
        /// </summary>
        public Document Document
        {
            get { return _document; }
            set
            {
                // The value is stored even when it is null, but a null value leaves every field
                // showing whatever the previous document put there.
                _document = value;

                if (value != null)
                {
                    // All four editable boxes turn read-only together when the security flags
                    // forbid editing, so ApplyChanges then finds nothing changed and writes
                    // nothing.
                    textBoxTitle.ReadOnly = 
                    textBoxAuthor.ReadOnly =
                    textBoxKeywords.ReadOnly =
                    textBoxSubject.ReadOnly = (_document.DocSecurityFlags.CanEdit == false);

                    labelFastWebViewValue.Text = (value.IsLinearizedValid) ? Properties.Resources.StrYes : Properties.Resources.StrNo;
                    // The name and folder come from FileName, while the size further down is read
                    // from LocalFileName.
                    labelFileValue.Text = System.IO.Path.GetFileName(value.FileName);
                    labelLocationValue.Text = System.IO.Path.GetDirectoryName(value.FileName);
                    labelCreatedValue.Text = value.DocumentInfo.FormattedCreationDate;
                    labelModifiedValue.Text = value.DocumentInfo.FormattedModDate;
                    labelNumberOfPagesValue.Text = value.DocCatalog.Pages.Count.ToString();
                    // The five-character prefix is stripped, so "%PDF-1.7" shows as "1.7"; any
                    // other form is shown unchanged.
                    if (value.Version.StartsWith("%PDF-"))
                        labelPDFVersionValue.Text = value.Version.Substring(5);
                    else
                        labelPDFVersionValue.Text = value.Version;

                    Dictionary<string, string> dicInfo = value.DocumentInfo.GetBuiltAllInInfo();

                    // A missing key shows as an empty box. ApplyChanges uses the same rule, so a
                    // missing key left empty counts as unchanged.
                    textBoxTitle.Text = (dicInfo.ContainsKey("Title")) ? dicInfo["Title"] : "";
                    textBoxAuthor.Text = (dicInfo.ContainsKey("Author")) ? dicInfo["Author"] : "";
                    textBoxSubject.Text = (dicInfo.ContainsKey("Subject")) ? dicInfo["Subject"] : "";
                    textBoxKeywords.Text = (dicInfo.ContainsKey("Keywords")) ? dicInfo["Keywords"] : "";
                    labelPDFProducerValue.Text = (dicInfo.ContainsKey("Producer")) ? dicInfo["Producer"] : "";
                    labelApplicationValue.Text = (dicInfo.ContainsKey("Creator")) ? dicInfo["Creator"] : "";

                    StringBuilder sb = new StringBuilder();

                    string strLocation = value.LocalFileName;
                    string strDir = System.IO.Path.GetDirectoryName(strLocation);

                    // A LocalFileName with no folder part gives an empty or null directory, and
                    // the size is then left blank instead of opening the file.
                    if (string.IsNullOrEmpty(strDir) == false)
                    {
                        FileInfo fi = new FileInfo(value.LocalFileName);
                        long lLength = fi.Length;

                        // The thresholds use 1024-based units with a strict greater-than. Exactly
                        // 1,048,576 bytes shows as "1,024.00 KB", and 1,572,864 bytes shows as
                        // "1.50 MB (1,572,864 Bytes)".
                        if (lLength > 1024*1024*1024)
                        {
                            sb.AppendFormat("{0:N} GB", (double)lLength / 1024 / 1024 / 1024);
                        }
                        else if (lLength > 1024 * 1024)
                        {
                            sb.AppendFormat("{0:N} MB", (double)lLength / 1024 / 1024);
                        }
                        else
                        {
                            sb.AppendFormat("{0:N} KB", (double)lLength / 1024);
                        }

                        sb.AppendFormat(" ({0:0,0} Bytes)", lLength);
                        labelFileSizeValue.Text = sb.ToString();
                    }
                    else
                    {
                        labelFileSizeValue.Text = "";
                    }

                    labelTaggedPDFValue.Text = value.DocCatalog.IsTagged ? Properties.Resources.StrYes : Properties.Resources.StrNo;
                    // This clears the size text so the same builder can be reused for the page
                    // size.
                    sb.Length = 0;

                    // Only the first page is measured. Its width and height in points are
                    // converted to the current application units and shown with two decimals,
                    // followed by the units' abbreviation.
                    sb.AppendFormat("{0:0.00} x {1:0.00} " + APreferences.UnitsEnuToStringAbbreviated(APreferences.Keg.ApplicationUnits),
                        Redline.Core.UnitsManager.ConvertPointsToUnits((float)value.DocCatalog.Pages[0].Width), 
                        Redline.Core.UnitsManager.ConvertPointsToUnits((float)value.DocCatalog.Pages[0].Height));

                    labelPageSizeValue.Text = sb.ToString();
                }
            }
        }
        
        /// <summary>
        /// The child controls exist only after InitializeComponent, so Document can be set only
        /// once construction is done.
        /// </summary>
        public DocumentPropertiesControlGeneral()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows this file name in place of the document's own (a viewer shows the name the file had
        /// where it came from); set after Document.
        /// </summary>
        public void SetFileName(string pFileName)
        {
            labelFileValue.Text = pFileName;
        }

        /// <summary>
        /// Shows this location in place of the document's folder; set after Document.
        /// </summary>
        public void SetLocation(string pLocation)
        {
            labelLocationValue.Text = pLocation;
        }

        /// <summary>
        /// The flag is passed by ref so that, however many fields change, at most one transaction
        /// is opened per ApplyChanges call, and the caller knows whether to end it.
        /// </summary>
        private void StartTransaction(ref bool bTransStarted)
        {
            if (bTransStarted)
                return;

            _document.TransactionStart(Properties.Resources.StrUpdatedDocumentProperties,
                DocTransRebuildEnum.ALL_RESOURCES, null);
            bTransStarted = true;
        }
        
        /// <summary>
        /// Appliy the changes to the document after we have been configured and the user clicks the apply button
        /// </summary>
        public void ApplyChanges()
        {
            // The info is read again here, so edits are compared with the document's values now
            // rather than with the values shown when Document was set.
            Dictionary<string, string> dictAllInInfo = _document.DocumentInfo.GetBuiltAllInInfo();

            bool bTransStarted = false;
            // If Title is missing and the box is empty, "" equals "" and nothing is written.
            if (textBoxTitle.Text != ((dictAllInInfo.ContainsKey("Title")) ? dictAllInInfo["Title"] : ""))
            {
                StartTransaction(ref bTransStarted);
                _document.DocumentInfo.SetInfo("Title", textBoxTitle.Text);
            }

            if (textBoxAuthor.Text != ((dictAllInInfo.ContainsKey("Author")) ? dictAllInInfo["Author"] : ""))
            {
                StartTransaction(ref bTransStarted);
                _document.DocumentInfo.SetInfo("Author", textBoxAuthor.Text);
            }

            if (textBoxSubject.Text != ((dictAllInInfo.ContainsKey("Subject")) ? dictAllInInfo["Subject"] : ""))
            {
                StartTransaction(ref bTransStarted);
                _document.DocumentInfo.SetInfo("Subject", textBoxSubject.Text);
            }

            if (textBoxKeywords.Text != ((dictAllInInfo.ContainsKey("Keywords")) ? dictAllInInfo["Keywords"] : ""))
            {
                StartTransaction(ref bTransStarted);
                _document.DocumentInfo.SetInfo("Keywords", textBoxKeywords.Text);
            }

            // The transaction is ended only when one was started, so applying with no changes
            // leaves the document untouched.
            if (bTransStarted)
                _document.TransactionEnd();
        }

        private void labelFile_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, positions and sizes come from the resource file through ApplyResources, keyed by
        /// each control's name. Layout is suspended while the controls are built and added, then
        /// resumed once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentPropertiesControlGeneral));
            this.groupBoxBasic = new System.Windows.Forms.GroupBox();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelCreatedValue = new System.Windows.Forms.Label();
            this.labelCreated = new System.Windows.Forms.Label();
            this.labelModifiedValue = new System.Windows.Forms.Label();
            this.labelModified = new System.Windows.Forms.Label();
            this.labelApplicationValue = new System.Windows.Forms.Label();
            this.labelApplication = new System.Windows.Forms.Label();
            this.textBoxAuthor = new System.Windows.Forms.TextBox();
            this.labelAuthor = new System.Windows.Forms.Label();
            this.textBoxSubject = new System.Windows.Forms.TextBox();
            this.labelSubject = new System.Windows.Forms.Label();
            this.textBoxKeywords = new System.Windows.Forms.TextBox();
            this.labelKeywords = new System.Windows.Forms.Label();
            this.labelFileValue = new System.Windows.Forms.Label();
            this.labelFile = new System.Windows.Forms.Label();
            this.groupBoxAdvanced = new System.Windows.Forms.GroupBox();
            this.labelNumberOfPagesValue = new System.Windows.Forms.Label();
            this.labelFastWebView = new System.Windows.Forms.Label();
            this.labelNumberOfPages = new System.Windows.Forms.Label();
            this.labelFastWebViewValue = new System.Windows.Forms.Label();
            this.labelTaggedPDFValue = new System.Windows.Forms.Label();
            this.labelTaggedPDF = new System.Windows.Forms.Label();
            this.labelPageSize = new System.Windows.Forms.Label();
            this.labelPageSizeValue = new System.Windows.Forms.Label();
            this.labelPDFVersionValue = new System.Windows.Forms.Label();
            this.labelPDFProducer = new System.Windows.Forms.Label();
            this.labelPDFVersion = new System.Windows.Forms.Label();
            this.labelPDFProducerValue = new System.Windows.Forms.Label();
            this.labelLocationValue = new System.Windows.Forms.Label();
            this.labelFileSize = new System.Windows.Forms.Label();
            this.labelLocation = new System.Windows.Forms.Label();
            this.labelFileSizeValue = new System.Windows.Forms.Label();
            this.groupBoxBasic.SuspendLayout();
            this.groupBoxAdvanced.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxBasic
            // 
            this.groupBoxBasic.AccessibleDescription = null;
            this.groupBoxBasic.AccessibleName = null;
            resources.ApplyResources(this.groupBoxBasic, "groupBoxBasic");
            this.groupBoxBasic.BackgroundImage = null;
            this.groupBoxBasic.Controls.Add(this.textBoxTitle);
            this.groupBoxBasic.Controls.Add(this.labelTitle);
            this.groupBoxBasic.Controls.Add(this.labelCreatedValue);
            this.groupBoxBasic.Controls.Add(this.labelCreated);
            this.groupBoxBasic.Controls.Add(this.labelModifiedValue);
            this.groupBoxBasic.Controls.Add(this.labelModified);
            this.groupBoxBasic.Controls.Add(this.labelApplicationValue);
            this.groupBoxBasic.Controls.Add(this.labelApplication);
            this.groupBoxBasic.Controls.Add(this.textBoxAuthor);
            this.groupBoxBasic.Controls.Add(this.labelAuthor);
            this.groupBoxBasic.Controls.Add(this.textBoxSubject);
            this.groupBoxBasic.Controls.Add(this.labelSubject);
            this.groupBoxBasic.Controls.Add(this.textBoxKeywords);
            this.groupBoxBasic.Controls.Add(this.labelKeywords);
            this.groupBoxBasic.Controls.Add(this.labelFileValue);
            this.groupBoxBasic.Controls.Add(this.labelFile);
            this.groupBoxBasic.Font = null;
            this.groupBoxBasic.Name = "groupBoxBasic";
            this.groupBoxBasic.TabStop = false;
            // 
            // textBoxTitle
            // 
            this.textBoxTitle.AccessibleDescription = null;
            this.textBoxTitle.AccessibleName = null;
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.BackgroundImage = null;
            this.textBoxTitle.Font = null;
            this.textBoxTitle.Name = "textBoxTitle";
            // 
            // labelTitle
            // 
            this.labelTitle.AccessibleDescription = null;
            this.labelTitle.AccessibleName = null;
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Font = null;
            this.labelTitle.Name = "labelTitle";
            // 
            // labelCreatedValue
            // 
            this.labelCreatedValue.AccessibleDescription = null;
            this.labelCreatedValue.AccessibleName = null;
            resources.ApplyResources(this.labelCreatedValue, "labelCreatedValue");
            this.labelCreatedValue.Font = null;
            this.labelCreatedValue.Name = "labelCreatedValue";
            // 
            // labelCreated
            // 
            this.labelCreated.AccessibleDescription = null;
            this.labelCreated.AccessibleName = null;
            resources.ApplyResources(this.labelCreated, "labelCreated");
            this.labelCreated.Font = null;
            this.labelCreated.Name = "labelCreated";
            // 
            // labelModifiedValue
            // 
            this.labelModifiedValue.AccessibleDescription = null;
            this.labelModifiedValue.AccessibleName = null;
            resources.ApplyResources(this.labelModifiedValue, "labelModifiedValue");
            this.labelModifiedValue.Font = null;
            this.labelModifiedValue.Name = "labelModifiedValue";
            // 
            // labelModified
            // 
            this.labelModified.AccessibleDescription = null;
            this.labelModified.AccessibleName = null;
            resources.ApplyResources(this.labelModified, "labelModified");
            this.labelModified.Font = null;
            this.labelModified.Name = "labelModified";
            // 
            // labelApplicationValue
            // 
            this.labelApplicationValue.AccessibleDescription = null;
            this.labelApplicationValue.AccessibleName = null;
            resources.ApplyResources(this.labelApplicationValue, "labelApplicationValue");
            this.labelApplicationValue.Font = null;
            this.labelApplicationValue.Name = "labelApplicationValue";
            // 
            // labelApplication
            // 
            this.labelApplication.AccessibleDescription = null;
            this.labelApplication.AccessibleName = null;
            resources.ApplyResources(this.labelApplication, "labelApplication");
            this.labelApplication.Font = null;
            this.labelApplication.Name = "labelApplication";
            // 
            // textBoxAuthor
            // 
            this.textBoxAuthor.AccessibleDescription = null;
            this.textBoxAuthor.AccessibleName = null;
            resources.ApplyResources(this.textBoxAuthor, "textBoxAuthor");
            this.textBoxAuthor.BackgroundImage = null;
            this.textBoxAuthor.Font = null;
            this.textBoxAuthor.Name = "textBoxAuthor";
            // 
            // labelAuthor
            // 
            this.labelAuthor.AccessibleDescription = null;
            this.labelAuthor.AccessibleName = null;
            resources.ApplyResources(this.labelAuthor, "labelAuthor");
            this.labelAuthor.Font = null;
            this.labelAuthor.Name = "labelAuthor";
            // 
            // textBoxSubject
            // 
            this.textBoxSubject.AccessibleDescription = null;
            this.textBoxSubject.AccessibleName = null;
            resources.ApplyResources(this.textBoxSubject, "textBoxSubject");
            this.textBoxSubject.BackgroundImage = null;
            this.textBoxSubject.Font = null;
            this.textBoxSubject.Name = "textBoxSubject";
            // 
            // labelSubject
            // 
            this.labelSubject.AccessibleDescription = null;
            this.labelSubject.AccessibleName = null;
            resources.ApplyResources(this.labelSubject, "labelSubject");
            this.labelSubject.Font = null;
            this.labelSubject.Name = "labelSubject";
            // 
            // textBoxKeywords
            // 
            this.textBoxKeywords.AccessibleDescription = null;
            this.textBoxKeywords.AccessibleName = null;
            resources.ApplyResources(this.textBoxKeywords, "textBoxKeywords");
            this.textBoxKeywords.BackgroundImage = null;
            this.textBoxKeywords.Font = null;
            this.textBoxKeywords.Name = "textBoxKeywords";
            // 
            // labelKeywords
            // 
            this.labelKeywords.AccessibleDescription = null;
            this.labelKeywords.AccessibleName = null;
            resources.ApplyResources(this.labelKeywords, "labelKeywords");
            this.labelKeywords.Font = null;
            this.labelKeywords.Name = "labelKeywords";
            // 
            // labelFileValue
            // 
            this.labelFileValue.AccessibleDescription = null;
            this.labelFileValue.AccessibleName = null;
            resources.ApplyResources(this.labelFileValue, "labelFileValue");
            this.labelFileValue.Font = null;
            this.labelFileValue.Name = "labelFileValue";
            // 
            // labelFile
            // 
            this.labelFile.AccessibleDescription = null;
            this.labelFile.AccessibleName = null;
            resources.ApplyResources(this.labelFile, "labelFile");
            this.labelFile.Font = null;
            this.labelFile.Name = "labelFile";
            this.labelFile.Click += new System.EventHandler(this.labelFile_Click);
            // 
            // groupBoxAdvanced
            // 
            this.groupBoxAdvanced.AccessibleDescription = null;
            this.groupBoxAdvanced.AccessibleName = null;
            resources.ApplyResources(this.groupBoxAdvanced, "groupBoxAdvanced");
            this.groupBoxAdvanced.BackgroundImage = null;
            this.groupBoxAdvanced.Controls.Add(this.labelNumberOfPagesValue);
            this.groupBoxAdvanced.Controls.Add(this.labelFastWebView);
            this.groupBoxAdvanced.Controls.Add(this.labelNumberOfPages);
            this.groupBoxAdvanced.Controls.Add(this.labelFastWebViewValue);
            this.groupBoxAdvanced.Controls.Add(this.labelTaggedPDFValue);
            this.groupBoxAdvanced.Controls.Add(this.labelTaggedPDF);
            this.groupBoxAdvanced.Controls.Add(this.labelPageSize);
            this.groupBoxAdvanced.Controls.Add(this.labelPageSizeValue);
            this.groupBoxAdvanced.Controls.Add(this.labelPDFVersionValue);
            this.groupBoxAdvanced.Controls.Add(this.labelPDFProducer);
            this.groupBoxAdvanced.Controls.Add(this.labelPDFVersion);
            this.groupBoxAdvanced.Controls.Add(this.labelPDFProducerValue);
            this.groupBoxAdvanced.Controls.Add(this.labelLocationValue);
            this.groupBoxAdvanced.Controls.Add(this.labelFileSize);
            this.groupBoxAdvanced.Controls.Add(this.labelLocation);
            this.groupBoxAdvanced.Controls.Add(this.labelFileSizeValue);
            this.groupBoxAdvanced.Font = null;
            this.groupBoxAdvanced.Name = "groupBoxAdvanced";
            this.groupBoxAdvanced.TabStop = false;
            // 
            // labelNumberOfPagesValue
            // 
            this.labelNumberOfPagesValue.AccessibleDescription = null;
            this.labelNumberOfPagesValue.AccessibleName = null;
            resources.ApplyResources(this.labelNumberOfPagesValue, "labelNumberOfPagesValue");
            this.labelNumberOfPagesValue.Font = null;
            this.labelNumberOfPagesValue.Name = "labelNumberOfPagesValue";
            // 
            // labelFastWebView
            // 
            this.labelFastWebView.AccessibleDescription = null;
            this.labelFastWebView.AccessibleName = null;
            resources.ApplyResources(this.labelFastWebView, "labelFastWebView");
            this.labelFastWebView.Font = null;
            this.labelFastWebView.Name = "labelFastWebView";
            // 
            // labelNumberOfPages
            // 
            this.labelNumberOfPages.AccessibleDescription = null;
            this.labelNumberOfPages.AccessibleName = null;
            resources.ApplyResources(this.labelNumberOfPages, "labelNumberOfPages");
            this.labelNumberOfPages.Font = null;
            this.labelNumberOfPages.Name = "labelNumberOfPages";
            // 
            // labelFastWebViewValue
            // 
            this.labelFastWebViewValue.AccessibleDescription = null;
            this.labelFastWebViewValue.AccessibleName = null;
            resources.ApplyResources(this.labelFastWebViewValue, "labelFastWebViewValue");
            this.labelFastWebViewValue.Font = null;
            this.labelFastWebViewValue.Name = "labelFastWebViewValue";
            // 
            // labelTaggedPDFValue
            // 
            this.labelTaggedPDFValue.AccessibleDescription = null;
            this.labelTaggedPDFValue.AccessibleName = null;
            resources.ApplyResources(this.labelTaggedPDFValue, "labelTaggedPDFValue");
            this.labelTaggedPDFValue.Font = null;
            this.labelTaggedPDFValue.Name = "labelTaggedPDFValue";
            // 
            // labelTaggedPDF
            // 
            this.labelTaggedPDF.AccessibleDescription = null;
            this.labelTaggedPDF.AccessibleName = null;
            resources.ApplyResources(this.labelTaggedPDF, "labelTaggedPDF");
            this.labelTaggedPDF.Font = null;
            this.labelTaggedPDF.Name = "labelTaggedPDF";
            // 
            // labelPageSize
            // 
            this.labelPageSize.AccessibleDescription = null;
            this.labelPageSize.AccessibleName = null;
            resources.ApplyResources(this.labelPageSize, "labelPageSize");
            this.labelPageSize.Font = null;
            this.labelPageSize.Name = "labelPageSize";
            // 
            // labelPageSizeValue
            // 
            this.labelPageSizeValue.AccessibleDescription = null;
            this.labelPageSizeValue.AccessibleName = null;
            resources.ApplyResources(this.labelPageSizeValue, "labelPageSizeValue");
            this.labelPageSizeValue.Font = null;
            this.labelPageSizeValue.Name = "labelPageSizeValue";
            // 
            // labelPDFVersionValue
            // 
            this.labelPDFVersionValue.AccessibleDescription = null;
            this.labelPDFVersionValue.AccessibleName = null;
            resources.ApplyResources(this.labelPDFVersionValue, "labelPDFVersionValue");
            this.labelPDFVersionValue.Font = null;
            this.labelPDFVersionValue.Name = "labelPDFVersionValue";
            // 
            // labelPDFProducer
            // 
            this.labelPDFProducer.AccessibleDescription = null;
            this.labelPDFProducer.AccessibleName = null;
            resources.ApplyResources(this.labelPDFProducer, "labelPDFProducer");
            this.labelPDFProducer.Font = null;
            this.labelPDFProducer.Name = "labelPDFProducer";
            // 
            // labelPDFVersion
            // 
            this.labelPDFVersion.AccessibleDescription = null;
            this.labelPDFVersion.AccessibleName = null;
            resources.ApplyResources(this.labelPDFVersion, "labelPDFVersion");
            this.labelPDFVersion.Font = null;
            this.labelPDFVersion.Name = "labelPDFVersion";
            // 
            // labelPDFProducerValue
            // 
            this.labelPDFProducerValue.AccessibleDescription = null;
            this.labelPDFProducerValue.AccessibleName = null;
            resources.ApplyResources(this.labelPDFProducerValue, "labelPDFProducerValue");
            this.labelPDFProducerValue.Font = null;
            this.labelPDFProducerValue.Name = "labelPDFProducerValue";
            // 
            // labelLocationValue
            // 
            this.labelLocationValue.AccessibleDescription = null;
            this.labelLocationValue.AccessibleName = null;
            resources.ApplyResources(this.labelLocationValue, "labelLocationValue");
            this.labelLocationValue.Font = null;
            this.labelLocationValue.Name = "labelLocationValue";
            // 
            // labelFileSize
            // 
            this.labelFileSize.AccessibleDescription = null;
            this.labelFileSize.AccessibleName = null;
            resources.ApplyResources(this.labelFileSize, "labelFileSize");
            this.labelFileSize.Font = null;
            this.labelFileSize.Name = "labelFileSize";
            // 
            // labelLocation
            // 
            this.labelLocation.AccessibleDescription = null;
            this.labelLocation.AccessibleName = null;
            resources.ApplyResources(this.labelLocation, "labelLocation");
            this.labelLocation.Font = null;
            this.labelLocation.Name = "labelLocation";
            // 
            // labelFileSizeValue
            // 
            this.labelFileSizeValue.AccessibleDescription = null;
            this.labelFileSizeValue.AccessibleName = null;
            resources.ApplyResources(this.labelFileSizeValue, "labelFileSizeValue");
            this.labelFileSizeValue.Font = null;
            this.labelFileSizeValue.Name = "labelFileSizeValue";
            // 
            // DocumentPropertiesControlGeneral
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBoxAdvanced);
            this.Controls.Add(this.groupBoxBasic);
            this.Font = null;
            this.Name = "DocumentPropertiesControlGeneral";
            this.groupBoxBasic.ResumeLayout(false);
            this.groupBoxBasic.PerformLayout();
            this.groupBoxAdvanced.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
