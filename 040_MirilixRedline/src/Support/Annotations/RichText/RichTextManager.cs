/*
 * Keeps track of the single rich text editor that is currently active, relays its active-element
 * changes, and forwards formatting commands from the rest of the viewer to it. Editors become
 * current through RegisterEditor and are released through UnregisterEditor, which enable or
 * disable them and raise the activate and deactivate events. Handlers on the document collection
 * keep the editor in step with its annotation. Before an update the editor's text is flattened
 * into the annotation's contents, and after it the editor is pointed at the annotation's refreshed
 * rich text. The class also lazily supplies a scratch rich text annotation and reports whether
 * focus sits in a registered focus-stealing control.
 */
using System;
using System.Collections.Generic;
using DradeZa.Annotations;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Utilities;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.RichText;

namespace Mirilix.Redline.Support.Annotations.RichText
{
    public class RichTextManager
    {
        //EVENTS/////////////////////////////////////////
        public event RichTextEditorHandler OnEditorActivate;
        /// <summary>
        /// Raised from UnregisterEditor after the editor reference is cleared but before the editor
        /// is disabled.
        /// </summary>
        public event RichTextEditorHandler OnEditorDeactivate;
        /// <summary>
        /// Relayed from whichever editor is registered, through the handler attached in
        /// RegisterEditor.
        /// </summary>
        public event RichTextEditor.RichTextActiveElementsHandler OnActiveElementsChange;
        //DELEGATES/////////////////////////////////////////
        public delegate void RichTextEditorHandler(RichTextEditor pRichTextEdtior);

        //VARIABLES/////////////////////////////////////////
        private Redline myRedline;
        /// <summary>
        /// The one active editor, or null when none is registered; every style setter and every
        /// annotation handler checks it before doing anything.
        /// </summary>
        private RichTextEditor myRichTextEditor;
        /// <summary>
        /// Controls added through RegisterFocusStealer, kept without duplicates; IsFocusStolen
        /// checks the focused control against them.
        /// </summary>
        private List<Control> myFocusStealers;
        /// <summary>
        /// Created on first use of TempRichTextAnnotation and reused afterwards.
        /// </summary>
        private AnnotationMarkup myTempRichTextAnnotation;

        //CONSTRUCTORS/////////////////////////////////////////
        public RichTextManager(Redline pRedline)
        {
            myRedline = pRedline;
            myRichTextEditor = null;
            myFocusStealers = new List<Control>();
            myTempRichTextAnnotation = null;

            //need to ensure all RichText editors are closed and effects are flattened before saving and merging annotation changes
            myRedline.Documents.OnDocSave += new DradeZa.Documents.DocumentHandler(Documents_OnDocSave);
            myRedline.Documents.OnAnnotationBeforeUpdate += new DradeZa.Documents.AnnotationHandler(Documents_OnAnnotationBeforeUpdate);
            myRedline.Documents.OnAnnotationUpdate += new DradeZa.Documents.AnnotationHandler(Documents_OnAnnotationUpdate);
        }


        //DEINIT/////////////////////////////////////////
        private void Documents_OnDocSave(DradeZa.Document pDoc)
        {
            // With no active editor there is nothing to do. The handler reacts to any saved
            // document, not only the one being edited.
            if (myRichTextEditor != null)
            {
                if (myRichTextEditor.RichTextContainer is RichTextControl)
                {
                    RichTextControl rt = (RichTextControl)myRichTextEditor.RichTextContainer;
                    // Focus is moved to the document view, taking it off the rich text control;
                    // other container types are left as they are.
                    myRedline.ActiveViewManager.DocumentView.Focus();
                }
            }
        }

        //if the renamed annotation is being edited, need to update the editor to the new annotation
        //member annotations call OnAnnotationUpdate for the Unit, which is why we need to use OnAnnotationBeforeUpdate [PL6525]
        private void Documents_OnAnnotationBeforeUpdate(DradeZa.Annotations.Annotation pAnnotation)
        {
            // Acts only when the enabled editor is editing this very annotation. Widget
            // annotations are skipped here and are handled after the update instead.
            if (myRichTextEditor != null && myRichTextEditor.Enabled &&
                myRichTextEditor.RichText.Annotation == pAnnotation &&
                !(pAnnotation is AnnotationWidget))
            {
                AnnotationMarkup ann = pAnnotation as AnnotationMarkup;
                // for action annotations UpdateContentsFromRichText is redundant since contents is just set to a plaintext version of FullText, 
                // which was already set in pAnnotation.OnModified
                if (ann != null)
                {
                    // Markup annotations take the flattened text through
                    // UpdateContentsFromRichText, while any other non-widget annotation has it
                    // written straight to Contents.
                    ann.UpdateContentsFromRichText(myRichTextEditor.RichText.GetFlatText());
                }
                else
                {
                    pAnnotation.Contents = myRichTextEditor.RichText.GetFlatText();
                }
            }
        }

        //member annotations call OnAnnotationUpdate for the Unit
        private void Documents_OnAnnotationUpdate(Annotation pAnnotation)
        {
            if (myRichTextEditor != null && myRichTextEditor.Enabled && myRichTextEditor.RichText.Annotation == pAnnotation)
            {
                // After the update the annotation may hold a new rich text object, so the editor
                // is re-pointed at it. Widgets use their text field or combo box field rich text,
                // and markup annotations use their own. Other widget field types keep the editor's
                // current rich text but are still redrawn.
                if (pAnnotation is AnnotationWidget)
                {
                    if ((pAnnotation as AnnotationWidget).FormField is DradeZa.Forms.AcroFormFieldText)
                    {
                        myRichTextEditor.RichText = ((pAnnotation as AnnotationWidget).FormField as DradeZa.Forms.AcroFormFieldText).RichText;
                    }
                    if ((pAnnotation as AnnotationWidget).FormField is DradeZa.Forms.AcroFormFieldChoiceComboBox)
                    {
                        myRichTextEditor.RichText = ((pAnnotation as AnnotationWidget).FormField as DradeZa.Forms.AcroFormFieldChoiceComboBox).RichText;
                    }
                }
                else if (pAnnotation is AnnotationMarkup)
                {
                    myRichTextEditor.RichText = (pAnnotation as AnnotationMarkup).RichText;
                }
                myRichTextEditor.RichTextContainer.InvalidateRichText(false);
            }
        }

        //PROPERTIES/////////////////////////////////////////
        public RichTextEditor ActiveEditor
        {
            get
            {
                return myRichTextEditor;
            }
        }

        public AnnotationMarkup TempRichTextAnnotation
        {
            get
            {
                if (myTempRichTextAnnotation == null)
                {
                    // The scratch annotation is added to whatever document is the view document on
                    // first access and rebuilt once. Later calls return the same object, even if
                    // the view document has changed.
                    myTempRichTextAnnotation = myRedline.ViewDocument.AddAnnotation(AnnotationTypeEnu.RichText) as AnnotationMarkup;
                    myTempRichTextAnnotation.Rebuild();
                }
                return myTempRichTextAnnotation;
            }
        }

        //FOCUS STEALERS/////////////////////////////////////////
        public void RegisterFocusStealer(Control pControl)
        {
            // Registering the same control twice has no effect.
            if (!myFocusStealers.Contains(pControl))
            {
                myFocusStealers.Add(pControl);
            }
        }
        public bool IsFocusStolen
        {
            get 
            {
                // True only when the focused control is one of the registered ones.
                Control f = myRedline.GetFocusedControl();
                return myFocusStealers.Contains(f);
            }
        }

        //REGISTER RICTHTEXT OBJECTS/////////////////////////////////////////
        public bool RegisterEditor(RichTextEditor pRichTextEditor)
        {
            // Re-registering the current editor returns at once. It is not enabled again, its
            // handler is not attached twice, and no second activate event is raised.
            if (pRichTextEditor == myRichTextEditor)//already registered
            {
                return true;
            }
            if (myRichTextEditor != null)
            {
                // The previously active editor gets FormFieldDocDeactivate before the reference
                // moves to the new one.
                myRichTextEditor.FormFieldDocDeactivate();
            }
            myRichTextEditor = pRichTextEditor;
            myRichTextEditor.Enabled = true;
            // Forwarding through pRichTextEditor_OnActiveElementsChange lets subscribers listen to
            // the manager instead of to each editor.
            pRichTextEditor.OnActiveElementsChange += new RichTextEditor.RichTextActiveElementsHandler(pRichTextEditor_OnActiveElementsChange);

            if (OnEditorActivate != null)
            {
                OnEditorActivate(myRichTextEditor);
            }

            return true;
        }
        public bool UnregisterEditor(RichTextEditor pRichTextEditor)
        {
            // Unregistering an editor that is not the active one changes nothing and returns
            // false.
            if (myRichTextEditor != pRichTextEditor)
            {
                return false;
            }
            myRichTextEditor = null;
            if (OnEditorDeactivate != null)
            {
                OnEditorDeactivate(pRichTextEditor);
            }
            pRichTextEditor.Enabled = false;
            // A new delegate for the same instance method compares equal to the one added in
            // RegisterEditor, so this removes that subscription.
            pRichTextEditor.OnActiveElementsChange -= new RichTextEditor.RichTextActiveElementsHandler(pRichTextEditor_OnActiveElementsChange);
            return true;
        }
        private void pRichTextEditor_OnActiveElementsChange(List<AElement> pActiveElements)
        {
            if (OnActiveElementsChange != null)
            {
                OnActiveElementsChange(pActiveElements);
            }
        }

        //TEXT COLOR/////////////////////////////////////////
        public void SetTextColor(Color pColor)
        {
            // Every style setter follows this pattern: with no active editor the call is ignored,
            // otherwise the value is passed to SetStyle with the matching style key.
            if (myRichTextEditor != null)
            {
                myRichTextEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.FontColor, pColor);
            }
        }

        //FONT/////////////////////////////////////////
        public void SetFont(AFontItem pFontItem)
        {
             if (myRichTextEditor != null)
            {
                myRichTextEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.FontName, pFontItem);
            }
        }

        //FONT STYLE/////////////////////////////////////////
        public void SetFontStyle(Standard14.FontStyleEnu pFontStyle)
        {
            if (myRichTextEditor != null)
            {
                myRichTextEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, pFontStyle);
            }
        }

        //FONT SIZE/////////////////////////////////////////
        public void SetFontSize(float pFontSize)
        {
            if (myRichTextEditor != null)
            {
                myRichTextEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, pFontSize);
            }
        }

        //FONT UNDERLINE/////////////////////////////////////////
        public void SetFontUnderline(bool pUnderline)
        {
            if (myRichTextEditor != null)
            {
                myRichTextEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.FontUnderline, pUnderline);
            }
        }
        
        //STRIKE THROUGH/////////////////////////////////////////
        public void SetFontStrikeThrough(bool pStrikeThrough)
        {
            if (myRichTextEditor != null)
            {
                myRichTextEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStrikeThrough, pStrikeThrough);
            }
        }

        //SUBSCRIPT/////////////////////////////////////////
        public void SetSubscript(bool pSubscript)
        {
            if (myRichTextEditor != null)
            {
                myRichTextEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSubscript, pSubscript);
            }
        }

        //SUPERSCRIPT/////////////////////////////////////////
        public void SetSuperscript(bool pSuperscript)
        {
            if (myRichTextEditor != null)
            {
                myRichTextEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSuperscript, pSuperscript);
            }
        }

        //JUSTIFICATION/////////////////////////////////////////
        public void SetJustification(Annotation.JustificationEnu pJustification)
        {
            if (myRichTextEditor != null)
            {
                myRichTextEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, pJustification);
            }
        }

        //LINE HEIGHT/////////////////////////////////////////
        public void SetLineHeight(float pLineHeight)
        {
            if (myRichTextEditor != null)
            {
                // The line height is passed on as given, with no range check here.
                myRichTextEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.LineHeight, pLineHeight);
            }
        }
    }
}
