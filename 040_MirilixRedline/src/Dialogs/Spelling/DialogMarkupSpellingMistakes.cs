/*
 * Marks spelling mistakes on chosen pages with squiggly annotations and can put correction
 * suggestions in each annotation's comment. The page-range base supplies DocItemList. OK saves the
 * colour and suggestion choice to preferences, counts the pages, asks for confirmation when
 * TmpDocuments has entries, then shows a modal progress dialog whose process handler walks each
 * document. Each document is wrapped in a batch when it is the active document, or in a
 * transaction otherwise; the wrapper is ended on success and cancelled on failure. The static
 * ApplyMarkupSpellingMistakes does the per-page work and reports each finished page through a
 * callback. Fields shared between the handlers carry the options, the progress and the cancel
 * flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Utilities.GUI.Support;
using DradeZa;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using Mirilix.Redline.Properties;
using Mirilix.Core.Utilities.UI.DropDown;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Fonts.TextData;
using Mirilix.Redline.Dialogs.PagesManagement;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.Support.SpellCheck;
using Mirilix.Windows;
using DradeZa.Forms.Signature;

namespace Mirilix.Redline.Dialogs.Spelling
{
    using Redline = Mirilix.Framework.Redline;
    using PageRangeDocItem = Mirilix.Framework.Dialogs.PagesManagement.PageRangeDocItem;

    public class DialogMarkupSpellingMistakes : DialogPageManBase
    {
        // ##########################################################
        // Data members:
        // ##########################################################
        private DialogProgress _progressDialog;
        /// <summary>
        /// Result for the document being processed. The process handler sets it and the cancel
        /// handler clears it, and the finally block uses it to choose commit or cancel.
        /// </summary>
        private bool _markupSuccessful;
        /// <summary>
        /// Progress added per finished page, 1/count; 4 pages give 0.25.
        /// </summary>
        private float _progressInterval;
        private int _intProgress;
        private Page _activePage;
        Color _color;
        bool _placeSuggestions;
        /// <summary>
        /// Static because the static ApplyMarkupSpellingMistakes checks it before each page; it is
        /// reset to false before every run.
        /// </summary>
        static bool _userCancelled;
        private IShowMessage _messageManager;
        
        // ##########################################################
        // Constructor:
        // ##########################################################
        public DialogMarkupSpellingMistakes(IShowMessage messageManager)
        {
            _messageManager = messageManager;
            InitializeComponent();
            
            // Initialize the color control
            ColorDropDown.AttachButton( buttonColor, false, true, false, null );
        }

        #region FORM AND OPENING DIALOGS METHODS
        public override bool Init(Document pActiveDocument, int pActivePage,
            List<int> pSelectedPages)
        {
            // If the base setup fails, resources are released and the caller gets false.
            if (!base.Init(pActiveDocument, pActivePage, pSelectedPages))
            {
                CleanUp();
                return false;
            }

            // The preference stores the colour as an ARGB int, matching the ToArgb value written
            // back in okButton_Click.
            buttonColor.BackColor = Color.FromArgb(APreferences.Keg.SpellingMarkupColor);
            checkBoxPlaceSuggestionsInComment.Checked = APreferences.Keg.SpellingMarkupPlaceSuggestions;
            
            // Initialize the progress dialog and hook up the progress events
            _progressDialog = new DialogProgress();
            _progressDialog.Abortable = false;
            _progressDialog.OnProgressProcess += _progressDialog_OnProgressProcess;
            _progressDialog.OnProgressCancel += _progressDialog_OnProgressCancel;
            _progressDialog.OnProgressClose += _progressDialog_OnProgressClose;

            // Init was successful.
            return true;
        }

        /// <summary>
        /// Called when the CleanUp method is called. We overrode this method to
        /// clean up member variables and other assets allocated with this object
        /// instance.
        /// </summary>
        protected override void CleanUp()
        {
            // The progress dialog exists only after a successful Init, hence the null check.
            if (_progressDialog != null)
                _progressDialog.Dispose();

            base.CleanUp();
        }

        /// <summary>
        /// Called when the progress dialog closes. Unhooks the progress events.
        /// </summary>
        private void _progressDialog_OnProgressClose(DialogProgress pDialog)
        {
            _progressDialog.OnProgressProcess -= _progressDialog_OnProgressProcess;
            _progressDialog.OnProgressCancel -= _progressDialog_OnProgressCancel;
            _progressDialog.OnProgressClose -= _progressDialog_OnProgressClose;
        }
        #endregion

        #region OPTIONS
        /// <summary>
        /// Occurs when the OK Button is clicked.
        /// </summary>
        private void okButton_Click( object sender, EventArgs e )
        {
            // Copied to fields because the progress handler reads these values, not the controls.
            _color = buttonColor.BackColor;
            _placeSuggestions = checkBoxPlaceSuggestionsInComment.Checked;

            // Save the color and place suggestions setting
            APreferences.Keg.SpellingMarkupColor = _color.ToArgb();
            APreferences.Keg.SpellingMarkupPlaceSuggestions = _placeSuggestions;
            
            SpellCheckCurrentPages();
        }    
        #endregion
        
        private void SpellCheckCurrentPages()
        {
            int count = 0;
            // The total across all documents sets the progress step size and decides whether there
            // is any work.
            foreach (PageRangeDocItem item in DocItemList)
            {
                count += item.Pages.Count;
            }
            // DialogResult None keeps this dialog open after the message.
            if (count == 0)
            {
                _messageManager.DoMessage(Resources.Msg_MarkupSpellingMistakesNoPageToMarkup);
                DialogResult = DialogResult.None;
                return;
            }
            // When TmpDocuments has entries, the user must confirm through the show-again manager.
            // Any answer but OK keeps the dialog open with nothing changed.
            if ( TmpDocuments.Count > 0 &&
                Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, Resources.MsgBox_GeneralWarningTitle,
                    Mirilix.Core.Localization.CoreLoc.Translated.StrAreYouSureModAndSave, "MarkupSpellingMistakesMuiltiModMsg") != DialogResult.OK)
            {
                DialogResult = DialogResult.None;
                return;
            }

            // Start the progress dialog
            _progressDialog.Message = Resources.Dialog_MarkupSpellingMistakesTitle;

            // Reset for each run so the result, progress or cancel flag of an earlier run does not
            // carry over.
            _markupSuccessful = false;
            _progressInterval = 1f / count;
            _intProgress = 0;
            _userCancelled = false;

            // Shown modally, so CleanUp and the view refresh run only after the progress dialog
            // has closed.
            _progressDialog.ShowDialog(this);

            // Clean up variable.
            CleanUp();

            // Redraw the Redline
            Redline.Core.DoViewRefreshAllViews();
        }

        private void _progressDialog_OnProgressProcess(DialogProgress pDialog)
        {
            _activePage = null;
            foreach (PageRangeDocItem item in DocItemList)
            {
                // Documents with no chosen pages are skipped without opening a batch or
                // transaction.
                if (item.Pages.Count == 0)
                    continue;

                // Start a transaction
                Document doc = item.Document;
                List<int> pages = item.Pages;
                // The active document goes through the batch annotation manager; other documents
                // use a plain transaction with no rebuild. The finally block closes whichever one
                // was opened.
                bool pIsActive = doc == Redline.Core.ActiveDocument;
                if (pIsActive)
                    Redline.Core.BatchAnnotationManager.Begin( doc, Resources.Dialog_MarkupSpellingMistakesTitle );
                else
                    doc.TransactionStart( Resources.Dialog_MarkupSpellingMistakesTitle,
                        DocTransRebuildEnum.none, null );
                try
                {
                    // Cleared before the call so an exception leaves it false and the finally
                    // block cancels.
                    _markupSuccessful = false;

                    // Process Markup Spelling Mistakes
                    _markupSuccessful = ApplyMarkupSpellingMistakes(Redline.Core, doc,
                        PageCompleteUpdate, pages, _color, _placeSuggestions);
                }
                finally
                {
                    if ( pIsActive )
                    {
                        if ( _markupSuccessful )
                            Redline.Core.BatchAnnotationManager.End( doc );
                        else
                            Redline.Core.BatchAnnotationManager.Cancel( doc );
                    }
                    else
                    {
                        if ( _markupSuccessful )
                            doc.TransactionEnd();
                        else
                            doc.TransactionCancelInvoke( Redline.Core.GetInvoker(), true );
                    }
                }
                
                // A failed document stops the loop. Later documents are not touched, and earlier
                // ones stay committed.
                if (!_markupSuccessful)
                    return;
            }
        }

        private void _progressDialog_OnProgressCancel(DialogProgress pDialog)
        {
            // Stops drawing on the page held in _activePage, if any, and sets the flag that makes
            // the markup loop skip the remaining pages.
            if (_activePage != null)
                _activePage.AbortDrawing(true);
            _userCancelled = true;
            _markupSuccessful = false;
        }

        private void PageCompleteUpdate()
        {
            // Which page is complete?
            this._intProgress += 1;

            // For example, with an interval of 0.25 the third call sets progress to 0.75.
            _progressDialog.Progress = this._intProgress * _progressInterval;
        }

        /// <summary>
        /// Markup all of the spelling mistakes.
        /// </summary>
        public static bool ApplyMarkupSpellingMistakes(Redline pRedline, Document pDoc,
            MethodInvoker pProgressPageUpdate, List<int> pPages, Color pColor,
            bool pPlaceSuggestions)
        {
            try
            {
                // A null document returns false before any page is touched, which makes the caller
                // cancel.
                if (pDoc == null)
                    return false;
                // Markup the current page!
                for (int page = 0; page < pPages.Count; page++)
                {
                    #region Methodology
                    // ###########################################
                    // Get each of the spelling mistakes
                    // Determine where each of the words came from
                    //      What curve?  (getword)
                    // Determine length (?)
                    // Overlap all of the rectangles
                    // Mark them up as squiggly
                    // ###########################################
                    #endregion
                    if (_userCancelled)
                        continue;
                    
                    // pPages holds zero-based indexes into the catalog's page list.
                    Page lPage = pDoc.DocCatalog.Pages[pPages[page]];
                    pRedline.PageManager.ProtectTextPage(lPage);
                    
                    // Captured before TextData is read, so text that was not loaded before this
                    // pass is unloaded again afterwards.
                    bool lTextIsLoaded = lPage.IsTextLoaded;
                    PDFTextData lTextData = lPage.TextData;
                    if (lTextData != null)
                    {
                        // Get the spelling mistakes for this page
                        List<SpellChecker.PDFTextDataSpellingWord> lSpellingWords = new List<SpellChecker.PDFTextDataSpellingWord>();
                        SpellChecker.PDFTextDataSpellCheck(lTextData, lSpellingWords, null);

                        foreach (SpellChecker.PDFTextDataSpellingWord mistake in lSpellingWords)
                        {
                            // Use this one to get the appropriate start and stop points for the rectangle
                            List<PDFTextSelectionMetric> lFoundMetrics = lTextData.GetTextMetrics(mistake.Begin, mistake.End);

                            // Add a Markup
                            AnnotationTextMarkup mark = lTextData.Page.
                                Annotations.Add(AnnotationTypeEnu.Squiggly) as AnnotationTextMarkup;
                            mark.SetSubject();
                            mark.Color = pColor.ToBBColor();

                            // Add suggestions to the comment
                            if (pPlaceSuggestions)
                            {
                                string[] suggestions = pRedline.SpellManager.Checker.GetSuggestions(mistake.Word);
                                // A comment is written only when suggestions exist. It holds the
                                // formatted header with the word, then the suggestions separated
                                // by '\r' with none after the last; "cat" and "car" give
                                // header\rcat\rcar.
                                if (suggestions != null && suggestions.Length > 0)
                                {
                                    StringBuilder sb = new StringBuilder();
                                    sb.Append(String.Format(Resources.Dialog_MarkupSpelling_SpellCheckComment01, mistake.Word));
                                    sb.Append('\r');
                                    for (int j = 0; j < suggestions.Length; j++)
                                    {
                                        sb.Append(suggestions[j]);
                                        if (j < suggestions.Length - 1)
                                            sb.Append('\r');
                                    }
                                    mark.Contents = sb.ToString();
                                }
                            }

                            // Go through each metric tp create the quad pointes
                            foreach (PDFTextSelectionMetric metric in lFoundMetrics)
                            {
                                mark.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);
                            }

                            // Rebuilt once, after all of the mistake's quad points have been
                            // added.
                            mark.Rebuild();
                        }

                        // Check if text was loaded
                        if (!lTextIsLoaded)
                        {
                            // Free up our text data.
                            lPage.UnloadText();
                        }
                    }

                    // The progress callback runs once per page that is not skipped, including
                    // pages that have no text data.
                    pProgressPageUpdate.Invoke();
                }
                // Clears the protected page once the loop has finished.
                pRedline.PageManager.ProtectTextPage(null);

                return true;
            }
            catch (Exception e)
            {
                // Report the case.
                PDFUtil.Report.Err(e);

                // The message is shown through the core's invoker. Returning false makes the
                // caller cancel that document's batch or transaction.
                pRedline.GetInvoker().Invoke(() => pRedline.DoErrorMessage(e.Message));


                return false;
            }
        }

        #region WINDOWS GENERATED CODE

        // Required designer variable.
        private IContainer components = null;

        // ############################################################

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        
        private GroupBox groupBoxPageRange;
        private GroupBox groupBoxSquigglyMarkup;
        private CheckBox checkBoxPlaceSuggestionsInComment;
        private Button buttonColor;
        private Label labelColor;

        // ############################################################

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogMarkupSpellingMistakes));
            this.groupBoxPageRange = new GroupBox();
            this.groupBoxSquigglyMarkup = new GroupBox();
            this.checkBoxPlaceSuggestionsInComment = new CheckBox();
            this.buttonColor = new Button();
            this.labelColor = new Label();
            this.groupBoxPageRange.SuspendLayout();
            this.groupBoxSquigglyMarkup.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            // 
            // comboBoxPages
            // 
            resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
            // 
            // labelPages
            // 
            resources.ApplyResources(this.labelPages, "labelPages");
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // radioButtonCurrentView
            // 
            resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
            // 
            // okButton
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new EventHandler(okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxPageRange
            // 
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            this.groupBoxPageRange.Controls.Add(this.labelPagesOf);
            this.groupBoxPageRange.Controls.Add(this.comboBoxPages);
            this.groupBoxPageRange.Controls.Add(this.labelPages);
            this.groupBoxPageRange.Controls.Add(this.radioButtonSelectedPages);
            this.groupBoxPageRange.Controls.Add(this.radioButtonCurrentView);
            this.groupBoxPageRange.Name = "groupBoxPageRange";
            this.groupBoxPageRange.TabStop = false;
            // 
            // groupBoxSquigglyMarkup
            // 
            resources.ApplyResources(this.groupBoxSquigglyMarkup, "groupBoxSquigglyMarkup");
            this.groupBoxSquigglyMarkup.Controls.Add(this.checkBoxPlaceSuggestionsInComment);
            this.groupBoxSquigglyMarkup.Controls.Add(this.buttonColor);
            this.groupBoxSquigglyMarkup.Controls.Add(this.labelColor);
            this.groupBoxSquigglyMarkup.Name = "groupBoxSquigglyMarkup";
            this.groupBoxSquigglyMarkup.TabStop = false;
            // 
            // checkBoxPlaceSuggestionsInComment
            // 
            resources.ApplyResources(this.checkBoxPlaceSuggestionsInComment, "checkBoxPlaceSuggestionsInComment");
            this.checkBoxPlaceSuggestionsInComment.Name = "checkBoxPlaceSuggestionsInComment";
            this.checkBoxPlaceSuggestionsInComment.UseVisualStyleBackColor = true;
            // 
            // buttonColor
            // 
            this.buttonColor.BackColor = Color.Red;
            resources.ApplyResources(this.buttonColor, "buttonColor");
            this.buttonColor.Name = "buttonColor";
            this.buttonColor.UseVisualStyleBackColor = false;
            // 
            // labelColor
            // 
            resources.ApplyResources(this.labelColor, "labelColor");
            this.labelColor.Name = "labelColor";
            // 
            // DialogMarkupSpellingMistakes
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxSquigglyMarkup);
            this.Controls.Add(this.groupBoxPageRange);
            this.Name = "DialogMarkupSpellingMistakes";
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.groupBoxSquigglyMarkup, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxPageRange.ResumeLayout(false);
            this.groupBoxPageRange.PerformLayout();
            this.groupBoxSquigglyMarkup.ResumeLayout(false);
            this.groupBoxSquigglyMarkup.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
