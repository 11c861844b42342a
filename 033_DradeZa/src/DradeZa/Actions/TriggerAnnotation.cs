/*
 * Holds the interaction actions of one annotation, read from its trigger dictionary, and runs them
 * as pointer and focus events arrive. LoadActions fills the action fields once at construction,
 * and the Set methods later keep each field and its dictionary entry in step. ProcessTrigger
 * hit-tests each TriggerItem against the annotation and tracks whether the pointer is inside and
 * whether a button is held. On each change it calls the annotation's own handler, then passes the
 * matching action to Documents.ᐁ with a JavaScript event built by CreateJavaScriptEvent.
 * OnFocusChanged does the same for focus and blur.
 */
namespace DradeZa.Actions
{
    using Mirilix.JavaScript;
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.Forms;
    using DradeZa.PDFTypes;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// State between calls lives in isMouseInside and isMouseDown, so one instance must see every
    /// trigger for its annotation in order for enter, exit, down and up to pair correctly.
    /// </summary>
    internal class TriggerAnnotation
    {
        private Document document;
        /// <summary>
        /// Entries are the standard PDF additional-actions names: E enter, X exit, D down, U up, Fo
        /// focus, Bl blur, PO page open, PC page close, PV page visible, PI page invisible.
        /// </summary>
        private PDFDictionary triggerDict;
        private Annotation annotation;
        /// <summary>
        /// Set on the first trigger that hits and cleared on the first that misses; this is what
        /// turns repeated hits into one Enter followed by Inside.
        /// </summary>
        private bool isMouseInside;
        private bool isMouseDown;
        private AAction enterAction;
        private AAction exitAction;
        private AAction downAction;
        private AAction upAction;
        private AAction focusAction;
        private AAction blurAction;
        private AAction pageOpenAction;
        private AAction pageCloseAction;
        private AAction pageVisibleAction;
        private AAction pageInvisibleAction;

        public TriggerAnnotation(Document pDoc, PDFObject pObj, Annotation pAnnotation)
        {
            this.document = pDoc;
            // The as-cast leaves triggerDict null when the resolved object is not a dictionary;
            // LoadActions then loads nothing, and CreateTriggerDict makes a new dictionary on the
            // first Set call.
            this.triggerDict = this.document.ovo(pObj) as PDFDictionary;
            this.annotation = pAnnotation;
            this.enterAction = null;
            this.exitAction = null;
            this.downAction = null;
            this.upAction = null;
            this.focusAction = null;
            this.blurAction = null;
            this.pageOpenAction = null;
            this.pageCloseAction = null;
            this.pageVisibleAction = null;
            this.pageInvisibleAction = null;
            // Must run last, since LoadActions reads both document and triggerDict.
            this.LoadActions();
        }

        /// <summary>
        /// Returns null unless the action is JavaScript, the document has a JavaScript context and
        /// the annotation is a widget or a hyperlink. A widget gets an event aimed at its field by
        /// full name, carrying shift and modifier; a hyperlink always gets a Link_MouseUp event,
        /// whatever pEventType is.
        /// </summary>
        private JavaScriptEvent CreateJavaScriptEvent(AAction pAction, EventTypeEnu pEventType, bool pShift, bool pModifier, bool pAlt)
        {
            if (pAction.IsJavaScript)
            {
                JavaScriptContext javaScriptContext = this.document.JavaScriptContext;
                if (javaScriptContext != null)
                {
                    if (this.annotation is AnnotationWidget)
                    {
                        AcroFormField formField = (this.annotation as AnnotationWidget).FormField;
                        // The event type comes from pEventType, which also controls whether a
                        // value is filled in below.
                        JavaScriptEvent event2 = new JavaScriptEvent(pEventType);
                        string nameFull = formField.NameFull;
                        event2.Target = javaScriptContext.JSDoc.GetField(nameFull);
                        event2.TargetName = nameFull;
                        event2.Shift = pShift;
                        event2.Modifier = pModifier;
                        EventTypeEnu enu = pEventType;
                        switch (enu)
                        {
                            // Only focus and blur events carry the field's current value; other
                            // event types leave Value as the constructor set it.
                            case EventTypeEnu.Field_Focus:
                            case EventTypeEnu.Field_Blur:
                                {
                                    string str2 = string.Empty;
                                    if (formField is AcroFormFieldText)
                                    {
                                        str2 = (formField as AcroFormFieldText).Value;
                                    }
                                    else if (formField is AcroFormFieldChoiceComboBox)
                                    {
                                        str2 = (formField as AcroFormFieldChoiceComboBox).GetText(true);
                                    }
                                    else if (formField is AcroFormFieldChoiceListBox)
                                    {
                                        AcroFormFieldChoiceListBox box = formField as AcroFormFieldChoiceListBox;
                                        List<int> selectedIndices = box.SelectedIndices;
                                        int count = selectedIndices.Count;
                                        // A list box gives a value only with exactly one
                                        // selection: selected indices {2} yield Options[2].Value,
                                        // while none or {1, 3} leave the empty string.
                                        if (count == 1)
                                        {
                                            str2 = box.Options[selectedIndices[0]].Value;
                                        }
                                    }
                                    else if (formField is AcroFormFieldButtonCheckBox)
                                    {
                                        str2 = (formField as AcroFormFieldButtonCheckBox).Value;
                                    }
                                    // Any field type not tested above gets the empty string.
                                    event2.Value = str2;
                                    break;
                                }
                        }
                        return event2;
                    }
                    if (this.annotation is AnnotationHyperlink)
                    {
                        // RC is set to true on every hyperlink event.
                        return new JavaScriptEvent(EventTypeEnu.Link_MouseUp) { Target = javaScriptContext.JSDoc.Pointer, RC = true };
                    }
                }
            }
            return null;
        }

        internal PDFDictionary TriggerDict
        {
            get
            {
                return this.triggerDict;
            }
            set
            {
                this.triggerDict = value;
            }
        }

        internal bool IsMouseDown
        {
            get
            {
                return this.isMouseDown;
            }
            set
            {
                this.isMouseDown = value;
            }
        }

        internal AAction GetDownAction()
        {
            return this.downAction;
        }

        internal AAction GetEnterAction()
        {
            return this.enterAction;
        }

        internal AAction GetExitAction()
        {
            return this.exitAction;
        }

        internal AAction GetFocusAction()
        {
            return this.focusAction;
        }

        internal AAction GetBlurAction()
        {
            return this.blurAction;
        }

        /// <summary>
        /// Sets only the field; unlike the other Set methods it writes no U entry into the trigger
        /// dictionary.
        /// </summary>
        internal void SetUpAction(AAction pAction)
        {
            this.upAction = pAction;
        }

        /// <summary>
        /// The annotation's own handler runs before the action, and the action runs only when one
        /// is set, even if CreateJavaScriptEvent returns null for it.
        /// </summary>
        internal void OnFocusChanged(bool pFocused, bool pShift, bool pModifier, bool pAlt)
        {
            if (pFocused)
            {
                this.annotation.OnFocus();
                if (this.focusAction != null)
                {
                    this.document.Documents.ᐁ(this.focusAction, this.CreateJavaScriptEvent(this.focusAction, EventTypeEnu.Field_Focus, pShift, pModifier, pAlt));
                }
            }
            else
            {
                this.annotation.OnFocusLost();
                if (this.blurAction != null)
                {
                    this.document.Documents.ᐁ(this.blurAction, this.CreateJavaScriptEvent(this.blurAction, EventTypeEnu.Field_Blur, pShift, pModifier, pAlt));
                }
            }
        }

        /// <summary>
        /// CreateTriggerDict runs first so triggerDict is non-null before the D entry is removed or
        /// replaced; a null action removes the entry. The Enter, Exit, Focus and Blur setters
        /// follow the same pattern with E, X, Fo and Bl.
        /// </summary>
        internal void SetDownAction(AAction pAction)
        {
            this.downAction = pAction;
            this.CreateTriggerDict();
            if (pAction == null)
            {
                this.triggerDict.Remove("D");
            }
            else
            {
                this.triggerDict["D"] = pAction.ᐁ();
            }
        }

        internal void SetEnterAction(AAction pAction)
        {
            this.enterAction = pAction;
            this.CreateTriggerDict();
            if (pAction == null)
            {
                this.triggerDict.Remove("E");
            }
            else
            {
                this.triggerDict["E"] = pAction.ᐁ();
            }
        }

        internal void SetExitAction(AAction pAction)
        {
            this.exitAction = pAction;
            this.CreateTriggerDict();
            if (pAction == null)
            {
                this.triggerDict.Remove("X");
            }
            else
            {
                this.triggerDict["X"] = pAction.ᐁ();
            }
        }

        internal void SetFocusAction(AAction pAction)
        {
            this.focusAction = pAction;
            this.CreateTriggerDict();
            if (pAction == null)
            {
                this.triggerDict.Remove("Fo");
            }
            else
            {
                this.triggerDict["Fo"] = pAction.ᐁ();
            }
        }

        internal void SetBlurAction(AAction pAction)
        {
            this.blurAction = pAction;
            this.CreateTriggerDict();
            if (pAction == null)
            {
                this.triggerDict.Remove("Bl");
            }
            else
            {
                this.triggerDict["Bl"] = pAction.ᐁ();
            }
        }

        /// <summary>
        /// A null pObj leaves the current up action in place.
        /// </summary>
        internal void LoadUpAction(PDFObject pObj)
        {
            if (pObj != null)
            {
                this.document.ovo(pObj);
                this.upAction = AAction.ᐁ(this.document, pObj);
            }
        }

        /// <summary>
        /// Unlike the PDFObject overload, this one has no null check and always replaces the up
        /// action.
        /// </summary>
        internal void LoadUpAction(PDFArray pArray)
        {
            this.upAction = AAction.ᐁ(this.document, pArray);
        }

        /// <summary>
        /// A missing dictionary is created and handed to document.ᐂ; an existing one is handed to
        /// document.ᐁ instead.
        /// </summary>
        protected void CreateTriggerDict()
        {
            if (this.triggerDict == null)
            {
                this.triggerDict = new PDFDictionary();
                this.document.ᐂ(this.triggerDict);
            }
            else
            {
                this.document.ᐁ(this.triggerDict);
            }
        }

        internal AAction GetUpAction()
        {
            return this.upAction;
        }

        /// <summary>
        /// Each entry is resolved through document.ovo and kept only if it is a dictionary, so a
        /// missing key or an entry of another type leaves that action null.
        /// </summary>
        private void LoadActions()
        {
            if (this.triggerDict != null)
            {
                PDFDictionary dictionary;
                dictionary = this.document.ovo(this.triggerDict["E"]) as PDFDictionary;
                if (dictionary != null)
                {
                    this.enterAction = AAction.ᐁ(this.document, dictionary);
                }
                dictionary = this.document.ovo(this.triggerDict["X"]) as PDFDictionary;
                if (dictionary != null)
                {
                    this.exitAction = AAction.ᐁ(this.document, dictionary);
                }
                dictionary = this.document.ovo(this.triggerDict["D"]) as PDFDictionary;
                if (dictionary != null)
                {
                    this.downAction = AAction.ᐁ(this.document, dictionary);
                }
                dictionary = this.document.ovo(this.triggerDict["U"]) as PDFDictionary;
                if (dictionary != null)
                {
                    this.upAction = AAction.ᐁ(this.document, dictionary);
                }
                dictionary = this.document.ovo(this.triggerDict["Fo"]) as PDFDictionary;
                if (dictionary != null)
                {
                    this.focusAction = AAction.ᐁ(this.document, dictionary);
                }
                dictionary = this.document.ovo(this.triggerDict["Bl"]) as PDFDictionary;
                if (dictionary != null)
                {
                    this.blurAction = AAction.ᐁ(this.document, dictionary);
                }
                dictionary = this.document.ovo(this.triggerDict["PO"]) as PDFDictionary;
                if (dictionary != null)
                {
                    this.pageOpenAction = AAction.ᐁ(this.document, dictionary);
                }
                dictionary = this.document.ovo(this.triggerDict["PC"]) as PDFDictionary;
                if (dictionary != null)
                {
                    this.pageCloseAction = AAction.ᐁ(this.document, dictionary);
                }
                dictionary = this.document.ovo(this.triggerDict["PV"]) as PDFDictionary;
                if (dictionary != null)
                {
                    this.pageVisibleAction = AAction.ᐁ(this.document, dictionary);
                }
                dictionary = this.document.ovo(this.triggerDict["PI"]) as PDFDictionary;
                if (dictionary != null)
                {
                    this.pageInvisibleAction = AAction.ᐁ(this.document, dictionary);
                }
            }
        }

        /// <summary>
        /// Returns Enter on the first hit, Inside on later hits, Exit on the first miss after being
        /// inside, and None otherwise. pFireActions false still updates state and calls the
        /// annotation handlers but runs no actions.
        /// </summary>
        internal virtual TriggerReturnEnu ProcessTrigger(TriggerItem pTrigger, int pDocRotation, float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pControlPointsOnly, bool pSHIFTDown, bool pCTRLDown, bool pALTDown, bool pFireActions)
        {
            TriggerReturnEnu none = TriggerReturnEnu.None;
            // Touch halves the scale, which doubles every margin divided by it below: with pScaleX
            // 2, the 4 / pScaleX term grows from 2 to 4 for a touch.
            float num = pTrigger.IsTouch ? 0.5f : 1f;
            pScaleX *= num;
            pScaleY *= num;
            bool flag = false;
            bool flag2 = false;
            // Popups skip the coarse rectangle test and always go on to the finer test.
            if (!(this.annotation is AnnotationPopup))
            {
                RectangleF ef = this.annotation.GetRect(pDocRotation, pScaleX * pBaseScaleX, pBaseScaleX);
                // The margin covers 4 units plus the rotation stem plus one control-point
                // diameter, each divided by the scale so it keeps the same size on screen at any
                // zoom.
                float f = ((4f / pScaleX) + (ControlPoint.ROTATION_STEM_LENGTH / pScaleX)) + (ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2f) / pScaleX;
                ef.Inflate(f, f);
                flag = ef.Contains(pTrigger.MousePosition);
                // A grouped parent can still be hit through its control points outside its
                // rectangle; flag2 records that such a hit needs no finer test.
                if (!flag && this.annotation.IsGroupedParent)
                {
                    Region controlPointRegion = this.annotation.ControlPointData.GetControlPointRegion(pScaleX, pScaleY);
                    if (controlPointRegion != null)
                    {
                        flag = controlPointRegion.IsVisible(pTrigger.MousePosition);
                        flag2 = flag;
                    }
                }
            }
            else
            {
                flag = true;
            }
            // The rectangle only rules points out; a point inside it must still lie in the
            // selectable region or on a control point to count.
            if (flag && !flag2)
            {
                flag = false;
                Region selectableRegion = this.annotation.GetSelectableRegion(pDocRotation, pScaleX, pBaseScaleX);
                // With pControlPointsOnly the body of the annotation is ignored and only control
                // points can hit.
                if (!pControlPointsOnly)
                {
                    flag = (selectableRegion != null) ? selectableRegion.IsVisible(pTrigger.MousePosition) : false;
                }
                if (!flag)
                {
                    bool pDontIncludeParent = false;
                    AnnotationMarkup markup = this.annotation as AnnotationMarkup;
                    // For a grouped markup annotation the parent's control points are excluded
                    // unless ALT is held.
                    if ((markup != null) && (markup.IsGrouped && !pALTDown))
                    {
                        pDontIncludeParent = true;
                    }
                    Region region3 = this.annotation.ControlPointData.GetControlPointRegion(pScaleX, pScaleY, pDontIncludeParent);
                    if (region3 != null)
                    {
                        flag = region3.IsVisible(pTrigger.MousePosition);
                    }
                }
            }
            if (flag)
            {
                if (!this.isMouseInside)
                {
                    this.isMouseInside = true;
                    none = TriggerReturnEnu.Enter;
                    this.annotation.OnMouseEnter();
                    if (this.enterAction != null)
                    {
                        if (pFireActions)
                        {
                            JavaScriptEvent pEvent = this.CreateJavaScriptEvent(this.enterAction, EventTypeEnu.Field_MouseEnter, pSHIFTDown, pCTRLDown, pALTDown);
                            // A JavaScript enter action whose event could not be built is skipped;
                            // a non-JavaScript action runs with a null event.
                            if (!this.enterAction.IsJavaScript || (pEvent != null))
                            {
                                this.document.Documents.ᐁ(this.enterAction, pEvent);
                            }
                        }
                    }
                }
                else
                {
                    none = TriggerReturnEnu.Inside;
                }
                // Down and up are handled only while the point hits; a trigger type not listed
                // below changes nothing further.
                switch (pTrigger.Type)
                {
                    case TriggerItem.TriggerItemEnu.MouseMove:
                        return none;

                    case TriggerItem.TriggerItemEnu.MouseDown:
                        this.isMouseDown = true;
                        this.annotation.OnMouseDown();
                        if ((this.downAction != null) && pFireActions)
                        {
                            this.document.Documents.ᐁ(this.downAction, this.CreateJavaScriptEvent(this.downAction, EventTypeEnu.Field_MouseDown, pSHIFTDown, pCTRLDown, pALTDown));
                        }
                        return none;

                    case TriggerItem.TriggerItemEnu.MouseUp:
                        // An up action runs only after a down was recorded, so a press that began
                        // elsewhere fires nothing; isMouseDown is cleared only after the action
                        // has run.
                        if (this.isMouseDown)
                        {
                            this.annotation.OnMouseUp();
                            if ((this.upAction != null) && pFireActions)
                            {
                                this.document.Documents.ᐁ(this.upAction, this.CreateJavaScriptEvent(this.upAction, EventTypeEnu.Field_MouseUp, pSHIFTDown, pCTRLDown, pALTDown));
                            }
                            this.isMouseDown = false;
                        }
                        return none;
                }
                return none;
            }
            // A miss resets isMouseInside but not isMouseDown, so a press held while leaving still
            // counts when a later release hits.
            if (this.isMouseInside)
            {
                this.isMouseInside = false;
                none = TriggerReturnEnu.Exit;
                this.annotation.OnMouseLeave();
                if ((this.exitAction != null) && pFireActions)
                {
                    this.document.Documents.ᐁ(this.exitAction, this.CreateJavaScriptEvent(this.exitAction, EventTypeEnu.Field_MouseExit, pSHIFTDown, pCTRLDown, pALTDown));
                }
            }
            return none;
        }

        /// <summary>
        /// Describes only the up action; null when there is none.
        /// </summary>
        public string TextDescription
        {
            get
            {
                if (this.upAction != null)
                {
                    return this.upAction.TextDescription;
                }
                return null;
            }
        }
    }
}
