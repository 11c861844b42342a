/*
 * Shows a document's general properties in a user control and writes edited info fields back to
 * it. Setting Document fills the labels and four text boxes from the document's file name, dates,
 * catalog, version and built-in info dictionary, and also works out the file size and first-page
 * size text. ApplyChanges later reads the same dictionary again and compares each text box with
 * it. It sets only the entries that changed, all inside one transaction that opens at the first
 * change. Document must be set before ApplyChanges is called, because ApplyChanges uses the stored
 * document directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.ComponentModel;
using DradeZa;

namespace Mirilix.Redline.Dialogs.DocumentPropertyControls
{
    public partial class DocumentPropertiesControlGeneral : UserControl
    {
        private Redline redlineApp;

        public DocumentPropertiesControlGeneral()
        {
            InitializeComponent();
        }

        internal void SetRedlineApp(Redline app)
        {
            this.redlineApp = app;
        }

        private Document doc;
        public Document Document
        {
            get
            {
                return doc;
            }
            set
            {
                doc = value;
                // Assigning null clears the stored document but leaves the controls showing
                // whatever they showed before.
                if (value != null)
                {
                    //
                    // Update GUI
                    //
                    textBoxKeywords.ReadOnly = textBoxSubject.ReadOnly =
                    textBoxAuthor.ReadOnly = textBoxTitle.ReadOnly = !doc.DocSecurityFlags.CanEdit;

                    labelFastWebViewValue.Text = value.IsLinearized ?
                                                    Properties.Resources.label_Fast_Web_View_Yes :
                                                    Properties.Resources.label_Fast_Web_View_No;
                    labelFileValue.Text = Path.GetFileName(value.FileName);
                    labelLocationValue.Text = Path.GetDirectoryName(value.FileName);

                    labelCreatedValue.Text = value.DocumentInfo.FormattedCreationDate;
                    labelModifiedValue.Text = value.DocumentInfo.FormattedModDate;

                    labelNumberOfPagesValue.Text = value.DocCatalog.Pages.Count.ToString();

                    // A version such as "%PDF-" followed by a number is shown without its
                    // five-character prefix; any other text is shown as it is.
                    if (value.Version.StartsWith("%PDF-"))
                        labelPDFVersionValue.Text = value.Version.Substring(5);
                    else
                        labelPDFVersionValue.Text = value.Version;

                    Dictionary<string, string> builtInDict = value.DocumentInfo.GetBuiltAllInInfo();

                    // A key missing from the built-in info shows as an empty box, and ApplyChanges
                    // uses the same empty default so that an untouched box is not counted as a
                    // change.
                    textBoxTitle.Text = (builtInDict.ContainsKey("Title") ? builtInDict["Title"] : "");
                    textBoxAuthor.Text = (builtInDict.ContainsKey("Author") ? builtInDict["Author"] : "");
                    textBoxSubject.Text = (builtInDict.ContainsKey("Subject") ? builtInDict["Subject"] : "");
                    textBoxKeywords.Text = (builtInDict.ContainsKey("Keywords") ? builtInDict["Keywords"] : "");

                    labelPDFProducerValue.Text = (builtInDict.ContainsKey("Producer") ? builtInDict["Producer"] : "");
                    labelApplicationValue.Text = (builtInDict.ContainsKey("Creator") ? builtInDict["Creator"] : "");

                    StringBuilder strBuild = new StringBuilder();
                    string dirName = Path.GetDirectoryName(value.FullFileName);
                    // The size is read from disk only when the full file name has a directory
                    // part; otherwise the label is left blank.
                    if (dirName != null && dirName.Length > 0)
                    {
                        FileInfo fInfo = new FileInfo(value.FullFileName);
                        long fileSizeInBytes = fInfo.Length;
                        // The unit thresholds are 1024^3 and 1024^2 bytes and use strict
                        // comparison, so exactly 1,048,576 bytes is shown as KB. For example,
                        // 1,572,864 bytes is over 1,048,576, so it shows as "1.50 MB (1,572,864
                        // Bytes)".
                        if (fileSizeInBytes > 1073741824)
                            strBuild.AppendFormat("{0:N} GB", fileSizeInBytes / 1024.0 / 1024.0 / 1024.0);
                        else if (fileSizeInBytes > 1048576)
                            strBuild.AppendFormat("{0:N} MB", fileSizeInBytes / 1024.0 / 1024.0);
                        else
                            strBuild.AppendFormat("{0:N} KB", fileSizeInBytes / 1024.0);
                        strBuild.AppendFormat(" ({0:0,0} Bytes)", fileSizeInBytes);
                        labelFileSizeValue.Text = strBuild.ToString();
                    }
                    else
                    {
                        labelFileSizeValue.Text = "";
                    }
                    labelTaggedPDFValue.Text = (value.DocCatalog.IsTagged ?
                                                Properties.Resources.label_Fast_Web_View_Yes :
                                                Properties.Resources.label_Fast_Web_View_No);

                    // The same builder is reused for the page size, so it is emptied first to drop
                    // the file size text.
                    strBuild.Length = 0;

                    // Only the first page is measured, at 72 units per inch. A width of 612 gives
                    // 8.50 in under US units or 21.59 cm under Metric; any other unit setting
                    // leaves the label empty.
                    switch (PreferenceKeg.ApplicationUnits)
                    {
                        case PreferenceKeg.UnitsEnu.US:
                            strBuild.AppendFormat("{0:0.00} x {1:0.00} in",
                                (float)value.DocCatalog.Pages[0].Width / 72f,
                                (float)value.DocCatalog.Pages[0].Height / 72f);
                            break;

                        case PreferenceKeg.UnitsEnu.Metric:
                            strBuild.AppendFormat("{0:0.00} x {1:0.00} cm",
                                (float)value.DocCatalog.Pages[0].Width * 2.54 / 72.0,
                                (float)value.DocCatalog.Pages[0].Height * 2.54 / 72.0);
                            break;
                    }

                    labelPageSizeValue.Text = strBuild.ToString();
                }
            }
        }

        /// <summary>
        /// The flag is passed by ref so that however many fields change, only the first call opens
        /// a transaction and the later calls do nothing.
        /// </summary>
        private void BeginEditTransaction(ref bool TransActive)
        {
            if (!TransActive)
            {
                doc.TransactionStart(Mirilix.Redline.Properties.Resources.Trans_name_setDocumentInfo, DocTransRebuildEnum.NoRebuild, null);
                TransActive = true;
            }
        }

        /// <summary>
        /// The dialog's current text is compared with the document's current info rather than with
        /// what was shown when Document was set. If nothing differs, no transaction is opened and
        /// the document is not touched.
        /// </summary>
        public void ApplyChanges()
        {
            #region Set DocumentInfo

            Dictionary<string, string> builtInDict = doc.DocumentInfo.GetBuiltAllInInfo();

            bool TransActive = false;

            // Title
            if (textBoxTitle.Text !=
                        (builtInDict.ContainsKey("Title") ? builtInDict["Title"] : "")
                        )
            {
                BeginEditTransaction(ref TransActive);
                doc.DocumentInfo.SetInfo("Title", textBoxTitle.Text);
            }

            // Author
            if (textBoxAuthor.Text !=
                        (builtInDict.ContainsKey("Author") ? builtInDict["Author"] : "")
                        )
            {
                BeginEditTransaction(ref TransActive);
                doc.DocumentInfo.SetInfo("Author", textBoxAuthor.Text);
            }

            // Subject
            if (textBoxSubject.Text !=
                        (builtInDict.ContainsKey("Subject") ? builtInDict["Subject"] : "")
                        )
            {
                BeginEditTransaction(ref TransActive);
                doc.DocumentInfo.SetInfo("Subject", textBoxSubject.Text);
            }

            // Keywords
            if (textBoxKeywords.Text !=
                        (builtInDict.ContainsKey("Keywords") ? builtInDict["Keywords"] : "")
                        )
            {
                BeginEditTransaction(ref TransActive);
                doc.DocumentInfo.SetInfo("Keywords", textBoxKeywords.Text);
            }

            // The transaction is ended only when BeginEditTransaction actually opened one, so
            // starts and ends stay paired.
            if (TransActive)
                doc.TransactionEnd();
            #endregion
        }

        private void LabelFile_Click(object sender, EventArgs e)
        {
        }
    }
}
