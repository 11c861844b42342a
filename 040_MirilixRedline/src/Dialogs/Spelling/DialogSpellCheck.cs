/*
 * Walks every page of the active document and every annotation on each page, spell-checking the
 * rich text of markup annotations and of text form fields and presenting one misspelled word at a
 * time for correction. ProceedToNextPage and ProceedToNextAnnotation call each other to advance a
 * page and annotation cursor until ProceedWithSpellCheck finds an annotation with errors, which
 * then waits for a button click. Each button handler acts on the first entry of the shared error
 * list and then calls ProceedWithSpellCheck again, which re-checks the same annotation. Edits are
 * written back either through the form field's SetValue or through a batch annotation edit, and
 * the view is refreshed. When the page index passes the last page, a completion message is shown
 * and the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Fonts.RichText;
using DradeZa.JavaScript;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.SpellCheck;
using Mirilix.Framework.View;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Dialogs.Spelling
{
    using Redline = Mirilix.Framework.Redline;

    public class DialogSpellCheck : Dialog
    {
        private IContainer components = null;
        private TextBox m_tbText;
        private ListBox m_liboxSuggestions;
        private Button m_btnUndoEdit;
        private Button m_btnIgnoreOnce;
        private Button m_btnIgnoreAll;
        private Button m_btnAddToDictionary;
        private Button m_btnChange;
        private Button m_btnChangeAll;
        private Label m_labNotInDictionary;
        private Label m_labSuggestions;

        /// <summary>
        /// Words ignored with Ignore All; kept for the life of the dialog and applied to every
        /// later annotation and page.
        /// </summary>
        private List<String> m_liIgnoredWordsForSession;
        /// <summary>
        /// Word-to-replacement map filled by Change All; ReplaceWordsWithKnownReplacements applies
        /// it to the current annotation and to each one checked after it.
        /// </summary>
        private Dictionary<String, String> m_liWordsToChange;
        private Document m_oDocument;
        private DocumentContext m_oDocumentContext;
        private Mirilix.Windows.IShowMessage m_oMessageManager;
        private Page m_oPage;
        /// <summary>
        /// Starts at -1 so that the first increment in ProceedToNextPage selects page 0;
        /// m_iAnnotationIndex follows the same rule within a page.
        /// </summary>
        private Int32 m_iPageIndex;
        private IReadOnlyList<Annotation> m_liPageAnnotations;
        private Annotation m_oAnnotation;
        private Int32 m_iAnnotationIndex;
        private PDFRichText m_oRichText;
        /// <summary>
        /// Misspelled words of the current annotation; entry 0 is always the word shown and
        /// selected, and every button handler reads only that entry.
        /// </summary>
        private List<SpellChecker.RichTextSpellingWord> m_liWordsWithSpellingErrors;
        /// <summary>
        /// Ignore-once ranges for the current annotation only; ProceedToNextAnnotation clears them
        /// because offsets have no meaning in another annotation's text.
        /// </summary>
        private List<IgnoreOnceLocation> m_liIgnoredWordLocations;
        /// <summary>
        /// Set while code assigns m_tbText.Text so that TextBoxTextTextChanged does not mistake the
        /// assignment for a user edit.
        /// </summary>
        private Boolean m_bInUpdate;
        /// <summary>
        /// True once the user types directly into the text box; Change then commits the whole text
        /// instead of the selected suggestion.
        /// </summary>
        private Boolean m_bTextChanged;
        /// <summary>
        /// Rich text XML saved at the first user keystroke, which Undo Edit restores.
        /// </summary>
        private String m_sXMLBeforeChange;

        /// <summary>
        /// Records the character range of a word the user chose to ignore once, so that only that
        /// occurrence, matched by both Begin and End, is dropped from the error list.
        /// </summary>
        private class IgnoreOnceLocation
        {
            private Int32 m_iBegin;
            private Int32 m_iEnd;
            public IgnoreOnceLocation(Int32 pBegin, Int32 pEnd)
            {
                m_iBegin = pBegin;
                m_iEnd = pEnd;
            }

            public Int32 Begin
            {
                get { return m_iBegin; }
            }

            public Int32 End
            {
                get { return m_iEnd; }
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires their events. SetChildIndex moves each control to the
        /// front in turn, so the last one set, buttonOK, ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogSpellCheck));
            m_tbText = new TextBox();
            m_liboxSuggestions = new ListBox();
            m_btnUndoEdit = new Button();
            m_btnIgnoreOnce = new Button();
            m_btnIgnoreAll = new Button();
            m_btnAddToDictionary = new Button();
            m_btnChange = new Button();
            m_btnChangeAll = new Button();
            m_labNotInDictionary = new Label();
            m_labSuggestions = new Label();
            SuspendLayout();
            resources.ApplyResources(buttonOK, "buttonOK");
            resources.ApplyResources(buttonCancel, "buttonCancel");
            m_tbText.AcceptsReturn = true;
            resources.ApplyResources(m_tbText, "textBoxText");
            m_tbText.HideSelection = false;
            m_tbText.Name = "textBoxText";
            m_tbText.TextChanged += new EventHandler(TextBoxTextTextChanged);
            m_tbText.KeyPress += new KeyPressEventHandler(TextBoxTextKeyPress);
            resources.ApplyResources(m_liboxSuggestions, "listBoxSuggestions");
            m_liboxSuggestions.FormattingEnabled = true;
            m_liboxSuggestions.Name = "listBoxSuggestions";
            m_liboxSuggestions.DoubleClick += new EventHandler(ListBoxSuggestionsDoubleClick);
            resources.ApplyResources(m_btnUndoEdit, "buttonUndoEdit");
            m_btnUndoEdit.Name = "buttonUndoEdit";
            m_btnUndoEdit.UseVisualStyleBackColor = true;
            m_btnUndoEdit.Click += new EventHandler(ButtonUndoEditClick);
            resources.ApplyResources(m_btnIgnoreOnce, "buttonIgnoreOnce");
            m_btnIgnoreOnce.Name = "buttonIgnoreOnce";
            m_btnIgnoreOnce.UseVisualStyleBackColor = true;
            m_btnIgnoreOnce.Click += new EventHandler(ButtonIgnoreOnceClick);
            resources.ApplyResources(m_btnIgnoreAll, "buttonIgnoreAll");
            m_btnIgnoreAll.Name = "buttonIgnoreAll";
            m_btnIgnoreAll.UseVisualStyleBackColor = true;
            m_btnIgnoreAll.Click += new EventHandler(ButtonIgnoreAllClick);
            resources.ApplyResources(m_btnAddToDictionary, "buttonAddToDictionary");
            m_btnAddToDictionary.Name = "buttonAddToDictionary";
            m_btnAddToDictionary.UseVisualStyleBackColor = true;
            m_btnAddToDictionary.Click += new EventHandler(ButtonAddToDictionaryClick);
            resources.ApplyResources(m_btnChange, "buttonChange");
            m_btnChange.Name = "buttonChange";
            m_btnChange.UseVisualStyleBackColor = true;
            m_btnChange.Click += new EventHandler(ButtonChangeClick);
            resources.ApplyResources(m_btnChangeAll, "buttonChangeAll");
            m_btnChangeAll.Name = "buttonChangeAll";
            m_btnChangeAll.UseVisualStyleBackColor = true;
            m_btnChangeAll.Click += new EventHandler(ButtonChangeAllClick);
            m_labNotInDictionary.AutoEllipsis = true;
            resources.ApplyResources(m_labNotInDictionary, "labelNotInDictionary");
            m_labNotInDictionary.Name = "labelNotInDictionary";
            resources.ApplyResources(m_labSuggestions, "labelSuggestions");
            m_labSuggestions.Name = "labelSuggestions";
            resources.ApplyResources(this, "$this");
            Controls.Add(m_labNotInDictionary);
            Controls.Add(m_tbText);
            Controls.Add(m_btnIgnoreAll);
            Controls.Add(m_labSuggestions);
            Controls.Add(m_btnChange);
            Controls.Add(m_btnUndoEdit);
            Controls.Add(m_liboxSuggestions);
            Controls.Add(m_btnAddToDictionary);
            Controls.Add(m_btnChangeAll);
            Controls.Add(m_btnIgnoreOnce);
            Name = "DialogSpellCheck";
            Load += new EventHandler(AsyncLoad);
            Controls.SetChildIndex(m_btnIgnoreOnce, 0);
            Controls.SetChildIndex(m_btnChangeAll, 0);
            Controls.SetChildIndex(m_btnAddToDictionary, 0);
            Controls.SetChildIndex(m_liboxSuggestions, 0);
            Controls.SetChildIndex(m_btnUndoEdit, 0);
            Controls.SetChildIndex(m_btnChange, 0);
            Controls.SetChildIndex(m_labSuggestions, 0);
            Controls.SetChildIndex(m_btnIgnoreAll, 0);
            Controls.SetChildIndex(m_tbText, 0);
            Controls.SetChildIndex(m_labNotInDictionary, 0);
            Controls.SetChildIndex(buttonCancel, 0);
            Controls.SetChildIndex(buttonOK, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The active document and context are read once here, so the dialog keeps working on the
        /// document that was active when it was created.
        /// </summary>
        public DialogSpellCheck(Mirilix.Windows.IShowMessage pMessageManager)
        {
            m_oMessageManager = pMessageManager;
            InitializeComponent();

            m_liIgnoredWordsForSession = new List<String>();
            m_liWordsToChange = new Dictionary<String, String>();

            m_oDocument = Redline.Core.ActiveDocument;
            m_oDocumentContext = Redline.Core.ActiveDocumentContext;

            m_iPageIndex = -1;
            m_liPageAnnotations = null;
            m_oAnnotation = null;
            m_iAnnotationIndex = -1;
            m_oRichText = null;
            m_liWordsWithSpellingErrors = new List<SpellChecker.RichTextSpellingWord>();
            m_liIgnoredWordLocations = new List<IgnoreOnceLocation>();
            m_bInUpdate = false;
        }

        /// <summary>
        /// Wait for the form to get loaded by the CLR.
        /// This way, the screen has a chance to update.
        /// </summary>
        private void AsyncLoad(Object sender, EventArgs e)
        {
            // A short timer defers the first spell check until after Load returns; TimerOnTick
            // stops it so the work starts exactly once.
            Timer timer = new Timer();
            timer.Interval = 15;
            timer.Tick += new EventHandler(TimerOnTick);
            timer.Start();
        }

        /// <summary>
        /// Now, let's start performing the work involved
        /// in this dialog.
        /// </summary>
        private void TimerOnTick(Object sender, EventArgs e)
        {
            Timer timer = (sender as Timer);
            timer.Stop();

            ProceedToNextPage();
        }

        private void ProceedToNextPage()
        {
            m_iPageIndex++;

            // Past the last page the run is finished; Close ends the dialog, and no further
            // handler runs for it.
            if (m_iPageIndex >= m_oDocument.DocCatalog.Pages.Count)
            {
                m_oMessageManager.DoMessage(Resources.DocumentSpellCheckComplete);
                Close();
                return;
            }

            m_oPage = m_oDocument.DocCatalog.Pages[m_iPageIndex];
            // Annotations are loaded before they are read from the page; the list is kept for
            // ProceedToNextAnnotation to index into.
            m_oPage.LoadAnnotations(false);
            m_liPageAnnotations = m_oPage.Annotations;

            m_oAnnotation = null;
            m_iAnnotationIndex = -1;
            m_oRichText = null;
            m_liWordsWithSpellingErrors.Clear();

            ProceedToNextAnnotation();
        }

        private void ProceedToNextAnnotation()
        {
            // Ignore-once ranges are cleared before moving on, even when the move leads to a new
            // page.
            m_liIgnoredWordLocations.Clear();
            m_iAnnotationIndex++;
            if (m_iAnnotationIndex >= m_liPageAnnotations.Count)
            {
                ProceedToNextPage();
                return;
            }
            m_oAnnotation = m_liPageAnnotations[m_iAnnotationIndex];
            m_oRichText = null;

            // Annotations that fail the check are skipped by recursing, and recursion continues
            // until an annotation with errors is found or ProceedToNextPage closes the dialog.
            if (!SupportsSpellCheck(m_oAnnotation))
            {
                ProceedToNextAnnotation();
                return;
            }

            ProceedWithSpellCheck();
        }

        /// <summary>
        /// Check if a given annotation supports spell check.
        /// For comments and form field values, spell check is supported IF
        /// the values count is greater than zero and security options allow for annotation.
        /// </summary>
        private Boolean SupportsSpellCheck(Annotation pAnnotation)
        {
            // The annotation qualifies only when the document allows the matching action
            // (commenting for markup, form filling for widgets) and it has non-empty rich text; a
            // widget must also hold a text field not flagged DoNotSpellCheck.
            Boolean bIs = false;
            if (m_oDocument.DocSecurityFlags.CanComment &&
                pAnnotation is AnnotationMarkup)
            {
                bIs = (pAnnotation as AnnotationMarkup).RichText.Count > 0;
            }
            else if (m_oDocument.DocSecurityFlags.CanFillFormFields &&
                     pAnnotation is AnnotationWidget)
            {
                AcroFormField oField = (m_oAnnotation as AnnotationWidget).FormField;
                if (oField is AcroFormFieldText)
                {
                    PDFRichText richtext = (oField as AcroFormFieldText).RichText;
                    bIs = richtext.Count > 0 &&
                          !richtext.DoNotSpellCheck;
                }
            }

            // The lock check runs only after the content checks pass, so a locked annotation is
            // rejected regardless of its type.
            if (bIs)
            {
                bIs = !pAnnotation.Locked;
            }

            return bIs;
        }

        private void GetRichText()
        {
            // Points m_oRichText at the annotation's own rich text object rather than a copy, so
            // Delete, Insert and LoadFlatText on it change the annotation's text. Other annotation
            // types leave it null, but SupportsSpellCheck has already filtered them out.
            if (m_oAnnotation is AnnotationMarkup)
            {
                m_oRichText = (m_oAnnotation as AnnotationMarkup).RichText;
                return;
            }
            if (m_oAnnotation is AnnotationWidget)
            {
                AcroFormField oField = (m_oAnnotation as AnnotationWidget).FormField;
                if (oField is AcroFormFieldText)
                {
                    m_oRichText = (oField as AcroFormFieldText).RichText;
                }
            }
        }

        private void ProceedWithSpellCheck()
        {
            // Each pass starts in suggestion mode: user edits are forgotten and the buttons that
            // act on a single word are re-enabled.
            m_bTextChanged = false;
            m_sXMLBeforeChange = null;

            m_btnIgnoreOnce.Enabled = true;
            m_btnIgnoreAll.Enabled = true;
            m_btnAddToDictionary.Enabled = true;
            m_liboxSuggestions.Enabled = true;
            m_btnUndoEdit.Enabled = false;

            GetRichText();
            SpellChecker.RichTextSpellCheck(m_liWordsWithSpellingErrors, m_oRichText, -1);

            // Ignored words are removed before known replacements are applied, so a word ignored
            // for the session is never changed automatically.
            RemoveIgnoredWords();
            if (ReplaceWordsWithKnownReplacements())
            {
                /* We've changed at least one annotation. So, we need to resort the list and
                 * clear off any errors. */
                SpellChecker.RichTextSpellCheck(m_liWordsWithSpellingErrors, m_oRichText, -1);               
            }

            /* If the list doesn't contain any spelling errors, then move
             * onto the next annotation. */
            if (m_liWordsWithSpellingErrors.Count == 0)
            {
                ProceedToNextAnnotation();
                return;
            }

            /* Only if this is a markup annotation, we can jump to it.
             * Otherwise, don't bother, just show correction fields. */
            if (m_oAnnotation is AnnotationMarkup &&
                m_oDocumentContext.ActiveAnnotation != m_oAnnotation)
            {
                // Only markup annotations can be jumped to; the view is moved and refreshed only
                // when the annotation is not already active, avoiding a redundant refresh on each
                // re-check.
                m_oDocumentContext.JumpToMarkup(m_oAnnotation);
                m_oDocumentContext.ActiveAnnotation = m_oAnnotation;
                Redline.Core.DoViewRefresh(m_oDocument);
            }

            try
            {
                m_bInUpdate = true;

                /* Display the text in the text box */
                m_tbText.Text = m_oRichText.GetFlatText();

                /* Select the first word with a spelling error */
                SpellChecker.RichTextSpellingWord oWord = m_liWordsWithSpellingErrors[0];

                m_tbText.Focus();
                // Begin and End are character offsets into the flat text, End being exclusive: a
                // word at Begin 4 and End 9 selects five characters starting at offset 4.
                m_tbText.Select(oWord.Begin, oWord.End - oWord.Begin) ;

                /* Update the message label which tells the user which word we are changing */
                m_labNotInDictionary.Text = String.Format(Resources.ChangeTo, oWord.Word);

                /* Fill out the list box with suggestions */
                m_liboxSuggestions.Items.Clear();

                // With suggestions, the first one is preselected so that Change, a double click or
                // Enter has a value to use; with none, a placeholder is shown and both change
                // buttons are disabled so no placeholder text can be inserted.
                String[] asSuggestions = Redline.Core.SpellManager.Checker.GetSuggestions(oWord.Word);

                if (asSuggestions != null && asSuggestions.Length > 0)
                {
                    m_liboxSuggestions.Items.AddRange((Object[])asSuggestions);
                    m_liboxSuggestions.SelectedIndex = 0;
                    m_btnChange.Enabled = true;
                    m_btnChangeAll.Enabled = true;
                }
                else
                {
                    m_liboxSuggestions.Enabled = false;
                    m_liboxSuggestions.Items.Add(String.Format("({0})", Resources.NoSuggestions));
                    m_btnChange.Enabled = false;
                    m_btnChangeAll.Enabled = false;
                }
            }
            finally
            {
                m_bInUpdate = false;
            }

        }

        /// <summary>
        /// Remove any ignored words from the spelling error list.
        /// </summary>
        private void RemoveIgnoredWords()
        {
            // After RemoveAt the index is decremented so the element that shifted into slot i is
            // tested next: removing entry 0 of [a, b, c] sets i to -1, the loop raises it to 0,
            // and b is checked.
            for (Int32 i = 0; i < m_liWordsWithSpellingErrors.Count; i++)
            {
                SpellChecker.RichTextSpellingWord oWord = m_liWordsWithSpellingErrors[i];
                if (m_liIgnoredWordsForSession.Contains(oWord.Word))
                {
                    m_liWordsWithSpellingErrors.RemoveAt(i--);
                    continue;
                }

                // A word is dropped only when both its Begin and End match a stored ignore-once
                // range exactly.
                foreach (IgnoreOnceLocation oIgnoredLocation in m_liIgnoredWordLocations)
                {
                    if (oIgnoredLocation.Begin == oWord.Begin &&
                        oIgnoredLocation.End == oWord.End)
                    {
                        m_liWordsWithSpellingErrors.RemoveAt(i--);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Replace words as defined by the user.
        /// </summary>
        private Boolean ReplaceWordsWithKnownReplacements()
        {
            Boolean bAnyReplaced = false;
            for (Int32 i = 0; i < m_liWordsWithSpellingErrors.Count; i++)
            {
                SpellChecker.RichTextSpellingWord oWord = m_liWordsWithSpellingErrors[i];
                String sReplacement;
                if (m_liWordsToChange.TryGetValue(oWord.Word, out sReplacement))
                {
                    bAnyReplaced = true;
                    // The misspelled range is deleted and the replacement is inserted at the same
                    // start offset, then the entry is removed, with i adjusted as in
                    // RemoveIgnoredWords.
                    m_oRichText.Delete(oWord.Begin, oWord.End - oWord.Begin, false);
                    m_oRichText.Insert(oWord.Begin, sReplacement);
                    m_liWordsWithSpellingErrors.RemoveAt(i--);
                }
            }

            if (bAnyReplaced)
            {
                // Form fields commit through SetValue with the SpellCheck commit key; other
                // annotations are edited within a batch that is always ended in finally, even if
                // editing throws, so it is never left open.
                if (m_oAnnotation is AnnotationWidget)
                {
                    AcroFormFieldText field = (m_oAnnotation as AnnotationWidget).FormField as AcroFormFieldText;
                    field.SetValue(CommitKeyEnu.SpellCheck);
                }
                else
                {
                    try
                    {
                        Redline.Core.BatchAnnotationManager.Begin(m_oDocument, null, m_oDocumentContext.GetPagePosition());
                        m_oAnnotation.Edit();
                        if (m_oAnnotation is AnnotationMarkup)
                        {
                            (m_oAnnotation as AnnotationMarkup).UpdateContentsFromRichText(m_oRichText.GetFlatText());
                        }
                        else
                        {
                            m_oAnnotation.Contents = m_oRichText.GetFlatText();
                        }
                        m_oAnnotation.Rebuild();
                    }
                    finally
                    {
                        Redline.Core.BatchAnnotationManager.End(m_oDocument, Resources.ChangeText, AnnotationImages.GetImage(m_oAnnotation));
                    }
                }
                return true;
            }
            return false;
        }

        private void TextBoxTextTextChanged(Object sender, EventArgs e)
        {
            // Programmatic updates are ignored; only the first real keystroke switches modes, and
            // later keystrokes do nothing here.
            if (m_bInUpdate)
            {
                return;
            }
            if (!m_bTextChanged)
            {
                m_bTextChanged = true;
                // Free-edit mode: the single-word actions are disabled and only Change (commit the
                // whole text) and Undo Edit are available.
                m_labNotInDictionary.Text = String.Format(Resources.ChangeTo, "");
                m_btnIgnoreOnce.Enabled = false;
                m_btnIgnoreAll.Enabled = false;
                m_btnAddToDictionary.Enabled = false;
                m_liboxSuggestions.Items.Clear();
                m_liboxSuggestions.Enabled = false;
                m_btnChange.Enabled = true;
                m_btnChangeAll.Enabled = false;
                m_btnUndoEdit.Enabled = true;
                // The snapshot is taken at the first edit only, so Undo returns to the text as it
                // stood before any typing.
                m_sXMLBeforeChange = m_oRichText.SaveXML();
            }
        }

        /// <summary>
        /// Do not allow newline
        /// </summary>
        private void TextBoxTextKeyPress(Object sender, KeyPressEventArgs e)
        {
            // In suggestion mode Enter is consumed and acts like Change when Change is enabled;
            // once the text has been edited, Enter is left to the multiline text box.
            if (!m_bTextChanged && e.KeyChar == '\r')
            {
                e.Handled = true;
                if (m_btnChange.Enabled)
                {
                    ButtonChangeClick(null, null);
                }
            }
        }

        private void ButtonIgnoreOnceClick(Object sender, EventArgs e)
        {
            // Records the current occurrence's range and re-checks; RemoveIgnoredWords then drops
            // that occurrence while other occurrences of the same word remain.
            SpellChecker.RichTextSpellingWord oWord = m_liWordsWithSpellingErrors[0];
            m_liIgnoredWordLocations.Add(new IgnoreOnceLocation(oWord.Begin, oWord.End));
            ProceedWithSpellCheck();
        }

        private void ButtonIgnoreAllClick(Object sender, EventArgs e)
        {
            SpellChecker.RichTextSpellingWord oWord = m_liWordsWithSpellingErrors[0];
            m_liIgnoredWordsForSession.Add(oWord.Word);
            ProceedWithSpellCheck();
        }

        private void ButtonAddToDictionaryClick(Object sender, EventArgs e)
        {
            SpellChecker.RichTextSpellingWord oWord = m_liWordsWithSpellingErrors[0];
            // The word goes into the checker's custom words before the re-check, so it no longer
            // comes back as an error.
            Redline.Core.SpellManager.Checker.AddCustomWord(oWord.Word);
            ProceedWithSpellCheck();
        }

        private void ListBoxSuggestionsDoubleClick(Object sender, EventArgs e)
        {
            // A double click applies the selected suggestion exactly as the Change button does.
            ButtonChangeClick(null, null);
        }

        private void ButtonChangeClick(Object sender, EventArgs e)
        {
            String sAdornment = null;
            // In edit mode the whole typed text replaces the rich text and edit mode ends;
            // otherwise only the current word's range is replaced with the selected suggestion.
            // The adornment text labels the batch edit accordingly.
            if (m_bTextChanged)
            {
                m_oRichText.LoadFlatText(m_tbText.Text);
                m_bTextChanged = false;
                
                sAdornment = Resources.ChangeText;
            }
            else
            {
                SpellChecker.RichTextSpellingWord oWord = m_liWordsWithSpellingErrors[0];
                String sSuggestion = m_liboxSuggestions.SelectedItem as String;

                m_oRichText.Delete(oWord.Begin, oWord.End - oWord.Begin, false);
                m_oRichText.Insert(oWord.Begin, sSuggestion);

                sAdornment = String.Format(Resources.ChangeSuggestion, oWord.Word, sSuggestion);
            }

            // This flat text is written into the annotation's contents and then shown in the text
            // box under the m_bInUpdate guard, so the re-check starts from text that matches the
            // annotation.
            String sXml = m_oRichText.GetFlatText();
            if (m_oAnnotation is AnnotationWidget)
            {
                AcroFormFieldText field = (m_oAnnotation as AnnotationWidget).FormField as AcroFormFieldText;
                field.SetValue(CommitKeyEnu.SpellCheck);
            }
            else
            {
                try
                {
                    Redline.Core.BatchAnnotationManager.Begin(m_oDocument, null, m_oDocumentContext.GetPagePosition());
                    m_oAnnotation.Edit();
                    if (m_oAnnotation is AnnotationMarkup)
                    {
                        (m_oAnnotation as AnnotationMarkup).UpdateContentsFromRichText(sXml);
                    }
                    else
                    {
                        m_oAnnotation.Contents = sXml;
                    }
                    m_oAnnotation.Rebuild();
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(m_oDocument, sAdornment, AnnotationImages.GetImage(m_oAnnotation));
                }
            }
            Redline.Core.DoViewRefresh(m_oDocument);
            try
            {
                m_bInUpdate = true;
                m_tbText.Text = sXml;
            }
            finally
            {
                m_bInUpdate = false;  
            }
            // Re-checking the same annotation recomputes offsets after the edit and either shows
            // the next error or moves on when none remain.
            ProceedWithSpellCheck();
        }

        private void ButtonChangeAllClick(Object sender, EventArgs e)
        {
            SpellChecker.RichTextSpellingWord oWord = m_liWordsWithSpellingErrors[0];
            String sSuggestion = m_liboxSuggestions.SelectedItem as String;
            // The mapping is only recorded here; the re-check that follows calls
            // ReplaceWordsWithKnownReplacements, which performs this and any other recorded
            // replacements.
            m_liWordsToChange.Add(oWord.Word, sSuggestion);
            ProceedWithSpellCheck();
        }

        private void ButtonUndoEditClick(Object sender, EventArgs e)
        {
            // Without a snapshot the click does nothing. Otherwise the saved XML is loaded back
            // into the rich text, and ProceedWithSpellCheck leaves edit mode and re-checks the
            // restored text.
            if (!String.IsNullOrEmpty(m_sXMLBeforeChange))
            {
                m_oRichText.LoadXML(m_sXMLBeforeChange);
                ProceedWithSpellCheck();
            }
        }
    }
}
