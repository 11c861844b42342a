/*
 * Implements the combo-box (drop-down) kind of choice form field: it keeps the Combo, Sort, Edit
 * and DoNotSpellCheck bits of m_eFlags in step with boolean properties and moves the field between
 * named groups by rewriting keys such as Parent, Ff, FT, T, V and Opt in its PDF field dictionary.
 * The shown text comes from GetText, which puts calculated custom text ahead of the single
 * selected item. SetValue and SetValueRaw check incoming values with the trigger's ValidateChoice
 * and keep its formatted output in m_sNormalEditText, which Draw and BuildApperanceStream then
 * show in place of the raw value. AttachWidget creates the rich-text editor, so UpdateFontSize and
 * RichText depend on it having run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;

using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;

using Mirilix.JavaScript;

using CoreGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.Forms
{
    public class AcroFormFieldChoiceComboBox : AcroFormFieldChoice
    {
        #region CONSTR / VARS
        /// <summary>
        /// Mirrors the Edit bit of m_eFlags; Parse reloads it from the flags and the EditFlag
        /// setter writes it back.
        /// </summary>
        private bool m_bSetEditFlag;
        /// <summary>
        /// Single-line, plain-text editor built in AttachWidget; it stays null until a widget is
        /// attached.
        /// </summary>
        private PDFRichText m_oPDFRichText;
        /// <summary>
        /// Formatted form of the current value as returned by the trigger's ValidateChoice; when it
        /// is set, the drawing code shows it instead of the raw value. Null means no formatted text
        /// is available.
        /// </summary>
        private string m_sNormalEditText;
        /// <summary>
        /// Mirrors the DoNotSpellCheck bit of m_eFlags and is copied into the rich-text editor when
        /// one exists.
        /// </summary>
        protected bool m_bDoNotSpellCheck;
        /// <summary>
        /// Mirrors the Sort bit of m_eFlags; Parse reloads it from the flags.
        /// </summary>
        private bool m_bSort;

        /// <summary>
        /// Sets the Combo bit on top of whatever flags the caller passes, so the field is always
        /// marked as a combo box. Both item lists start empty here, replacing anything the base
        /// constructor assigned to them.
        /// </summary>
        internal AcroFormFieldChoiceComboBox(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum pFlags)
            : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            m_oOptions = new List<AcroFormFieldChoice.ChoiceOptionItem>();
            m_oSelectedItems = new List<AcroFormFieldChoice.ChoiceOptionItem>();
            m_eFlags |= FormFieldFlagsEnum.Combo;
        }
        #endregion

        #region PROPERTIES
        public bool DoNotSpellCheck
        {
            get 
            { 
                return m_bDoNotSpellCheck; 
            }
            set
            {
                // The boolean is stored first and the flag bit is then set or cleared to match, so
                // the two cannot drift apart through this setter.
                m_bDoNotSpellCheck = value;

                if (m_bDoNotSpellCheck)
                    m_eFlags |= FormFieldFlagsEnum.DoNotSpellCheck;
                else
                    m_eFlags &= ~FormFieldFlagsEnum.DoNotSpellCheck;
                
                // Applies only with an attached widget, because the rich text box is created only in
                // AttachWidget, which copies this setting itself.
                if (m_oPDFRichText != null)
                    m_oPDFRichText.DoNotSpellCheck = m_bDoNotSpellCheck;
            }
        }

        public bool Sort
        {
            get { return m_bSort; }
            set 
            {
                // Unlike the other flag setters, nothing is written when the value is unchanged.
                if (m_bSort != value)
                {
                    m_bSort = value;

                    if (m_bSort)
                        m_eFlags |= FormFieldFlagsEnum.Sort;
                    else
                        m_eFlags &= ~FormFieldFlagsEnum.Sort;
                }
            }
        }

        public bool EditFlag
        {
            get
            { 
                return m_bSetEditFlag; 
            }
            set
            {
                // Setting true adds the Edit bit and false clears it; other bits of m_eFlags are
                // left alone.
                m_bSetEditFlag = value;

                if (m_bSetEditFlag)
                    m_eFlags |= FormFieldFlagsEnum.Edit;
                else
                    m_eFlags &= ~FormFieldFlagsEnum.Edit;
            }
        }

        /// <summary>
        /// Null until AttachWidget has run.
        /// </summary>
        public PDFRichText RichText
        {
            get
            {
                return m_oPDFRichText;
            }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// Calculated custom text wins whenever it is non-null, even if it is empty. Otherwise a
        /// value is returned only when exactly one item is selected, the export Value when pExport
        /// is true and the display Option when it is false. Zero or several selections give an
        /// empty string, so the result is never null.
        /// </summary>
        public string GetText(bool pExport)
        {
            string text = string.Empty;
            if (m_sCustomText != null)
                text = m_sCustomText;
            else if (m_oSelectedItems.Count == 1)
                text = pExport ? m_oSelectedItems[0].Value : m_oSelectedItems[0].Option;
            return text;
        }

        /// <summary>
        /// Detaches field from its parent's Kids and then prunes upward: a parent left with no kids
        /// is deleted from the form if it is top-level, or else removed from its own parent in
        /// turn. Returns false when field has no parent or was not among the kids; Parent is
        /// cleared only when it was found.
        /// </summary>
        protected bool RemoveFromParent(AcroFormField field, AcroForm acroform)
        {
            bool found = false;
            if (field.Parent == null)
                return false;
            // i holds the kid count taken before the loop; the loop breaks right after
            // RemoveChild, so the shrinking list is never indexed past the removal.
            for (int i = field.Parent.Kids.Count, n = 0; n < i; n++)
            {
                if (field.Parent.Kids[n] == field)
                {
                    found = true;
                    field.Parent.RemoveChild(field);
                    break;
                }
            }
            // This runs even when field was not found, so an already empty parent is still pruned.
            if (field.Parent.Kids == null || field.Parent.Kids.Count == 0)
            {
                if (field.Parent.Parent == null)
                    acroform.DeleteField(field.Parent);
                else
                    RemoveFromParent(field.Parent, acroform);
            }
            if (found)
                field.Parent = null;
            return found;
        }

        /// <summary>
        /// Copies this field's options, selection and flag-backed properties onto each combo-box
        /// kid so that every widget of a group shows the same state. The loop stops at the first
        /// kid that is not a combo box, and kids after it are left as they are.
        /// </summary>
        public void SynchronizeKids()
        {
            if (Kids == null) return;
            foreach (AcroFormField field in Kids)
            {
                AcroFormFieldChoiceComboBox cbField = field as AcroFormFieldChoiceComboBox;
                if (cbField == null)
                    return;

                // Options goes before SelectedIndex and SelectedItems so the selection is applied
                // to the kid's new option list.
                cbField.Options = Options;
                cbField.SelectedIndex = SelectedIndex;
                cbField.SelectedItems = SelectedItems;
                cbField.Sort = Sort;
                cbField.DoNotSpellCheck = DoNotSpellCheck;
                cbField.EditFlag = EditFlag;
                cbField.CommitOnSelChange = CommitOnSelChange;
            }
        }

        /// <summary>
        /// Makes this field part of the group named groupName and returns false when acroform is
        /// null, when the named field has a different type, or when it is this field. With no such
        /// group, the field is either renamed in place or split into a new group. When the group
        /// exists, the field is re-parented under it, and a group that carries its own widget is
        /// first wrapped in a new parent. widgetRebuildCount is raised only in the branch that
        /// rebuilds this field's widget directly.
        /// </summary>
        public override bool MoveFieldToGroup(AcroForm acroform, string groupName, out int widgetRebuildCount)
        {
            widgetRebuildCount = 0;
            if (acroform == null)
                return false;
            AcroFormField groupField = null;
            groupField = GetGroupField(acroform.Fields, groupName);
            if (groupField != null && this.GetType() != groupField.GetType())
                return false;
            if (this == groupField)
                return false;
            bool worked = false;
            try
            {
                if (groupField == null)
                {
                    //too dirty to split into smaller case-specific routines, and hard to
                    //really qualify calling Rebuild twice
                    if (Parent != null && this.GetType() != Parent.GetType()) //parent not a group
                    {
                        RemoveFromParent(this, acroform);
                        acroform.CreatePDFAcroFormFieldEntryAndAddKid(this);
                        NameFull = groupName;
                        NamePartial = groupName;
                        Rebuild();
                        return true;
                    }
                    else if (Parent == null) //group not moved to 
                    {
                        // A top-level field with no group to join is only renamed.
                        NameFull = groupName;
                        NamePartial = groupName;
                        Rebuild();
                        return true;
                    }
                    else
                    {
                        // As the only kid, the field leaves the group in place and renames the
                        // parent; clearing the partial name makes the kid take its name from the
                        // parent.
                        if (Parent.Kids.Count == 1)
                        {
                            Parent.NameFull = groupName;
                            Parent.NamePartial = groupName;
                            NamePartial = null;
                            Parent.Rebuild();
                            return true;
                        }
                        else
                        {
                            //Remove from Parents List
                            RemoveFromParent(this, acroform);
                            //No group found create new form group
                            groupField = acroform.AddComboBoxGroupField(Widget.Page, groupName, (int)Flags);
                            groupField.AddChild(this);

                            // The field dictionary is registered as changed so the rewritten
                            // Parent key and the removed keys are written on save.
                            m_oDoc.RegisterNotSavedObject(_pdfFormFieldEntry.CreateReferenceToMe());
                            this._pdfFormFieldEntry["Parent"] = groupField.PDFFormFieldEntry.CreateReferenceToMe();
                            // Ff and FT are removed so the kid inherits field flags and type from
                            // the new group entry, as inheritable field attributes do in PDF.
                            _pdfFormFieldEntry.Remove("Ff");
                            _pdfFormFieldEntry.Remove("FT");
                            Parent = groupField;
                            ((AcroFormFieldChoiceComboBox)groupField).Options = Options;
                            groupField.Rebuild();

                            NameFull = groupName;
                            Rebuild();

                            Widget.Edit();
                            Widget.Rebuild();
                            widgetRebuildCount++;
                            return true;
                        }
                    }
                }

                // Branch where a group with this name already exists: the field leaves its current
                // parent before joining the group.
                RemoveFromParent(this, acroform);
                // A group that has its own widget is a single field, not a pure parent, so it is
                // deleted and recreated as a new parent, and the old entry becomes that parent's
                // first kid.
                if (groupField.Widget != null)
                {
                    RemoveFromParent(groupField, acroform);

                    acroform.DeleteField(groupField);
                    AcroFormField prevGroup = groupField;
                    groupField = (AcroFormFieldChoiceComboBox)acroform.AddComboBoxGroupField(Widget.Page, groupName, (int)prevGroup.Flags);
                    groupField.AddChild(prevGroup);

                    #region Copy Fields From Previous Group Field to New Group Field
                    // Name, options, selection and default value are copied to the new parent
                    // before the old entry loses its own keys, so no state is lost.
                    groupField.NameAlternate = prevGroup.NameAlternate;
                    ((AcroFormFieldChoiceComboBox)groupField).Options = ((AcroFormFieldChoiceComboBox)prevGroup).Options;
                    ((AcroFormFieldChoiceComboBox)groupField).SelectedIndex = ((AcroFormFieldChoiceComboBox)prevGroup).SelectedIndex;
                    ((AcroFormFieldChoiceComboBox)groupField).DefaultValue = ((AcroFormFieldChoiceComboBox)prevGroup).DefaultValue;
                    groupField.Rebuild();
                    #endregion
                    #region Modify Key-Value Pairs on Prev Group Field to Point to New Group Field
                    m_oDoc.RegisterNotSavedObject(prevGroup.PDFFormFieldEntry.CreateReferenceToMe());
                    prevGroup.PDFFormFieldEntry["Parent"] = groupField.PDFFormFieldEntry.CreateReferenceToMe();
                    // The old entry gives up Ff, FT and T so its flags, type and name come from
                    // the new parent; the in-memory Flags are still synced for the object model.
                    prevGroup.PDFFormFieldEntry.Remove("Ff");
                    prevGroup.Flags = groupField.Flags;
                    prevGroup.PDFFormFieldEntry.Remove("FT");
                    prevGroup.PDFFormFieldEntry.Remove("T");
                    prevGroup.NamePartial = null;
                    #endregion
                    groupField.Rebuild();
                    // Parse runs after the parent link is set so the old entry reloads its state
                    // through the new parent.
                    prevGroup.Parent = groupField;
                    ((AcroFormFieldChoiceComboBox)prevGroup).Parse();
                }
                groupField.AddChild(this);
                // Removing the field from the form's top-level list keeps it from being listed
                // both there and under the group.
                acroform.DeleteField(this);

                m_oDoc.RegisterNotSavedObject(_pdfFormFieldEntry.CreateReferenceToMe());
                this._pdfFormFieldEntry["Parent"] = groupField.PDFFormFieldEntry.CreateReferenceToMe();
                // Selection, default value, value, options, name and flags are stripped so the kid
                // inherits all of them from the group and every widget in the group shares one
                // value.
                _pdfFormFieldEntry.Remove("I");
                _pdfFormFieldEntry.Remove(KEY_DV);
                _pdfFormFieldEntry.Remove("V");
                _pdfFormFieldEntry.Remove("Opt");
                _pdfFormFieldEntry.Remove("T");
                _pdfFormFieldEntry.Remove("Ff");
                this.Flags = groupField.Flags;
                Options = null;
                Parent = groupField;
                NamePartial = null;
                NameAlternate = groupField.NameAlternate;
                Parse();
                // Cleared again after Parse so the kid keeps no partial name of its own, whatever
                // Parse set.
                NamePartial = null;
                Rebuild();
                groupField.Rebuild();
                // Each kid is rebuilt after the group so its appearance reflects the group's final
                // state.
                foreach (AcroFormField kid in groupField.Kids)
                    kid.Rebuild();
            }
            finally
            {
                // worked is set in finally, so the method returns true whenever the try block
                // finishes without throwing.
                worked = true;
            }
            return worked;
        }

        protected override void Parse()
        {
            // Sort and DoNotSpellCheck are read from the flags before base.Parse, and Edit after
            // it, so Edit reflects m_eFlags as base.Parse leaves them.
            m_bSort = (m_eFlags & AcroFormField.FormFieldFlagsEnum.Sort) == AcroFormField.FormFieldFlagsEnum.Sort;
            m_bDoNotSpellCheck = (m_eFlags & AcroFormField.FormFieldFlagsEnum.DoNotSpellCheck) == AcroFormField.FormFieldFlagsEnum.DoNotSpellCheck;
            base.Parse();
            m_bSetEditFlag = (m_eFlags & AcroFormField.FormFieldFlagsEnum.Edit) == AcroFormField.FormFieldFlagsEnum.Edit;
        }

        public override void Rebuild()
        {
            _pdfFormFieldEntry.Remove("I");
            base.Rebuild();
        }

        internal override void AttachWidget(AnnotationWidget pWidget)
        {
            // Base attachment runs first because the rich-text editor is built on m_oWidget.
            base.AttachWidget(pWidget);

            m_oPDFRichText = new PDFRichText(m_oWidget, null, false);
            m_oPDFRichText.DoNotSpellCheck = m_bDoNotSpellCheck;

            //Get Default Font Name
            String defaultResourceFont = m_oWidget.DefaultResourceFont;
            // The named default font is looked up first in the default appearance stream's
            // Resources/Font dictionary and then in the form-level font resources. If neither has
            // it, the editor keeps its own default font.
            if (defaultResourceFont != null)
            {
                //Get Default Appearnce XObjectname
                PDFContent defaultAppearence = m_oWidget.DefaultAppearence;
                //look for font in default appearnce resource
                PDFXRefPtr fonts = defaultAppearence != null ? defaultAppearence.DocObject.GetNamedSubdictionaryItem("Resources", "Font", defaultResourceFont) : null;
                //look for font in acroform resource
                if (fonts == null)
                    fonts = m_oAcroForm.GetNamedSubdictionaryItem("Font", defaultResourceFont);
                if (fonts != null)
                {
                    //Get Default Font
                    DocObject parentDictionary = defaultAppearence != null ? defaultAppearence.DocObject : null;
                    PDFFont defaultFont = m_oDoc.FontCatalog.CreatePDFFontFromRef(m_oWidget, parentDictionary, fonts, defaultResourceFont, false);
                    PDFFontItem defaultFontItem = new PDFFontItem(defaultFont);

                    //Create Font Style
                    Standard14.FontStyleEnu fontStyle = Standard14.FontStyleEnu.None;
                    // Bold and italic are taken from the resolved font item so the editor's body
                    // style matches the font.
                    if (defaultFontItem.Bold)
                        fontStyle |= Standard14.FontStyleEnu.Bold;
                    if (defaultFontItem.Italic)
                        fontStyle |= Standard14.FontStyleEnu.Italic;

                    //Set Default Style For PDFRichText
                    m_oPDFRichText.Body.FontStyle = fontStyle;
                    m_oPDFRichText.Body.SetFontItem(defaultFontItem);

                }
            }

            //Set Default Text Color
            m_oPDFRichText.Body.Color = m_oWidget.TextColor;

            // The editor is filled with the display text, not the export value; custom text still
            // takes priority.
            string editText = GetText(false);
            //Insert Text to Editor
            if (editText != null)
                m_oPDFRichText.Add(editText);

            float size = m_oWidget.FontSizeRaw;
            // FontSizeRaw is passed as is, so a raw size of 0 switches the editor to auto-sizing.
            UpdateFontSize(size);
            m_oPDFRichText.Body.VJustification = PDFRichText.VJustificationEnu.Middle;
            // A combo box edits a single line of plain text.
            m_oPDFRichText.Multiline = false;
            m_oPDFRichText.SupportRichText = false;
        }

        /// <summary>
        /// Requires AttachWidget to have run, since m_oPDFRichText is dereferenced. A size of 0
        /// (compared with CompareFloat) turns on auto font size with 12 as the starting body size;
        /// any other value is used as a fixed size.
        /// </summary>
        internal override void UpdateFontSize(float pFontSize)
        {
            if (PDFUtil.CompareFloat(pFontSize, 0))
            {
                m_oPDFRichText.AutoFontSize = true;
                m_oPDFRichText.Body.FontSize = 12;
            }
            else
            {
                m_oPDFRichText.AutoFontSize = false;
                m_oPDFRichText.Body.FontSize = pFontSize;
            }
        }

        /// <summary>
        /// Stores the calculated value as custom text, so GetText returns it from now on; a
        /// non-string value sets that text to null. The calculating flag is cleared in finally even
        /// if SetValue throws. A string is committed as a one-item list, as a mouse commit with
        /// indices processed and not cascaded.
        /// </summary>
        internal override void SetCalculatedValue(object pValue)
        {
            string str = pValue as string;
            m_sCustomText = str;
            m_bSettingCalculatedValue = true;
            try
            {
                if (str != null)
                {
                    List<String> lstStr = new List<String>();
                    lstStr.Add(str);

                    SetValue(CommitKeyEnu.CommittedMouse, lstStr, true, false, true);
                }
            }
            finally
            {
                m_bSettingCalculatedValue = false;
            }
        }

        internal override string GetCalculationValue()
        {
            // Calculations see the export value, or the custom text when one is set.
            return GetText(true);
        }

        /// <summary>
        /// Only a one-item list is checked with ValidateChoice; empty or multi-item lists go
        /// straight to the base. If the check fails, the editor is reset to the first selected
        /// item's export value, or to an empty string, and false is returned without setting
        /// anything.
        /// </summary>
        internal override bool SetValue(CommitKeyEnu pCommitKey, List<string> pValue, bool pProcessIndicies, bool pCascaded, bool pCalculated)
        {
            string valueString = null;

            if (pValue.Count == 1)
                valueString = pValue[0];

            // The trigger is created before use because ValidateChoice is called on it right
            // after.
            CreateTrigger();

            if (valueString != null && !m_oTrigger.ValidateChoice(pCommitKey, valueString))
            {
                if (m_oPDFRichText != null)
                {
                    string oldText = "";
                    if (m_oSelectedItems.Count > 0)
                        oldText = m_oSelectedItems[0].Value;
                    m_oPDFRichText.LoadFlatText(oldText);
                }

                // Synchronize group field rich text otherwise widget will appear as individual rich text widgets.
                if (m_oKids.Count > 0)
                {
                    foreach (AcroFormField field in m_oKids)
                    {
                        AcroFormFieldChoiceComboBox cboBox = field as AcroFormFieldChoiceComboBox;
                        if (cboBox != null && String.IsNullOrEmpty(field.NamePartial))
                        {
                            string curText = "";
                            if (cboBox.SelectedItems.Count > 0)
                                curText = cboBox.SelectedItems[0].Value;

                            cboBox.RichText.LoadFlatText(curText);
                        }
                    }
                }

                return false;
            }
            return base.SetValue(pCommitKey, pValue, pProcessIndicies, pCascaded, pCalculated);
        }

        /// <summary>
        /// Reads m_oTrigger without creating it, so a trigger must already exist whenever pValue
        /// holds exactly one entry. The first check rejects the value only when pValidate is true.
        /// The second call runs even when pValidate is false, to record the formatted text.
        /// </summary>
        protected override bool SetValueRaw(List<string> pValue, bool pProcessIndicies, bool pValidate)
        {
            string valueString = null;
            if (pValue.Count == 1)
                valueString = pValue[0];

            if (pValidate && valueString != null && !m_oTrigger.ValidateChoice(CommitKeyEnu.CommittedMouse, valueString))
                return false;

            // Validate Form instren old calculations are not overwriten by new calculation
            string formatString;
            if (valueString != null && m_oTrigger.ValidateChoice(CommitKeyEnu.CommittedMouse, valueString, out formatString))
                m_sNormalEditText = formatString;
            return base.SetValueRaw(pValue, pProcessIndicies, pValidate);
        }
        #endregion

        #region DRAWING
        /// <summary>
        /// Always true, so a combo box always gets an appearance stream built.
        /// </summary>
        internal override bool RequireAppearanceStream
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the drop down buttons rectangle.
        /// </summary>
        /// <param name="pScale">Page zoom.</param>
        public RectangleF GetDropDownButtonRect(float pScale)
        {
            // Only the button rectangle is returned; the rotated field rectangle and the arrow
            // width are discarded.
            RectangleF wr;
            float arrowWidth;
            return GetDropDownButtonRectAndOriginalRect(pScale, out wr, out arrowWidth);
        }

        /// <summary>
        /// pRect gets the widget's box centred on the same point, with width and height swapped on
        /// pages rotated 90 or 270 degrees. The arrow width starts at 20 screen units and is scaled
        /// back to page units for the returned button rectangle. The button sits along the edge
        /// that the page rotation makes the visual right side.
        /// </summary>
        private RectangleF GetDropDownButtonRectAndOriginalRect(float pScale, out RectangleF pRect, out float pArrowWidth)
        {
            RectangleF wr = m_oWidget.Rect;
            PointF center = GraphicUtil.FindCenter(m_oWidget.Rect);

            float width = wr.Width, height = wr.Height;
            switch (m_oWidget.Page.Rotate % 360)
            {
                case 90:
                case 270:
                    float tempVal = width;
                    width = height;
                    height = tempVal;
                    break;
            }
            pRect = new RectangleF(center.X - width / 2, center.Y - height / 2, width, height);

            //determine width using the spec recommendations
            float wr_height_scaled = m_oWidget.FontSize * 1.15f * 8;
            wr_height_scaled += m_oWidget.FontSize * 0.14999998f;
            wr_height_scaled *= pScale;
            float arrow_width = 20;
            if (wr_height_scaled < arrow_width * 4) arrow_width = wr_height_scaled / 4;
            else if (pRect.Width < arrow_width * 2) arrow_width = pRect.Width / 2;
            //scale back to 1:1
            float scaled_arrow_width = arrow_width / pScale;
            // pArrowWidth is the width before scaling back, in zoomed units; callers divide it by
            // pScale when they need page units.
            pArrowWidth = arrow_width;

            int rot = m_oWidget.Page.Rotate % 360;
            switch (rot)
            {
                // Rotation 0 and any value that is not a right angle: a strip of the arrow width
                // at the right end of the widget rect.
                default:
                    return new RectangleF(wr.X + wr.Width - scaled_arrow_width, wr.Y, scaled_arrow_width, wr.Height);
                case 90: // 90 degrees
                    return new RectangleF(wr.X, wr.Y + wr.Height - scaled_arrow_width, wr.Width, scaled_arrow_width);
                case 180: // 180 degrees
                    return new RectangleF(wr.X, wr.Y, scaled_arrow_width, wr.Height);
                case 270: // 270 degrees
                    return new RectangleF(wr.X, wr.Y, wr.Width, scaled_arrow_width);
            }
        }

        internal override bool Draw(APDFGraphics g, System.Drawing.RectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim)
        {
            // The base draw runs first, so the text and the drop-down button are painted over it.
            bool retVal = base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim);

            // Calculate appropriate font size if font size is set to 0, and paint text over field
            // if the AnoF flag is set regen the text layout with the current options selected
            RectangleF wr = m_oWidget.Rect;
            PointF center = GraphicUtil.FindCenter(m_oWidget.Rect);

            RectangleF originalRectangle;
            float arrowWidth;
            //this is all intentional //Needed for Deformatting
            RectangleF dropdownButtonRect = GetDropDownButtonRectAndOriginalRect(pScale, out originalRectangle, out arrowWidth);
            string value = GetText(false);

            // Text is painted here only when the form asks viewers to regenerate appearances or
            // when the field is highlighted; otherwise the stored appearance stream stands.
            if (m_oDoc.DocCatalog.AcroForm.NeedAppearances || IsHighlight(g))
            {

                if (value != null)
                {
                    #region Deformatting Code
                    // With a commit key set on the trigger, formatted text is computed once when
                    // missing and then reused; without one it is cleared so the raw value is
                    // drawn.
                    if (m_oTrigger != null && m_oTrigger.IsCommitKeySet)
                    {
                        if (m_sNormalEditText == null && value != null)
                        {
                            string formattedText;
                            if (m_oTrigger.ValidateChoice(CommitKeyEnu.CommittedMouse, value, out formattedText))
                                m_sNormalEditText = formattedText;
                        }
                    }
                    else
                    {
                        m_sNormalEditText = null;
                    }
                    if (m_sNormalEditText != null)
                        value = m_sNormalEditText;
                    #endregion

                    // The current transform is saved and restored at the end, so the rotation,
                    // flip and text scaling below do not leak into later drawing.
                    Matrix mat = g.Transform;
                    g.ClipPath = g.CreateClipPath(wr);

                    Matrix t;
                    t = new Matrix();
                    t.RotateAt(m_oWidget.Page.Rotate, center);
                    // After rotating about the centre by the page rotation, this matrix maps y to
                    // 2*centre.Y - y, flipping the y axis about the centre.
                    t.Multiply(new Matrix(1, 0, 0, -1, 0, 2 * center.Y));
                    g.MultiplyTransform(t);
                    t.Dispose();

                    float borderOffset = Math.Max(m_oWidget.BorderWidth * 2, 2);

                    AFontItem font = m_oWidget.FontItem;
                    // Falls back to the cached Helv font when the widget has no font item.
                    if (font == null)
                        font = m_oDoc.Documents.FontCache.GetFontItem("Helv");

                    float fontHeight = font.BBoxUpperRightY - font.BBoxLowerLeftY;
                    float fontHeightRatio = fontHeight / 1000.0f;

                    float fontWidth = 0;
                    foreach (char c in value)
                        fontWidth += font.Font.GetWidthFromWindows((int)c);

                    float fontSize = m_oWidget.FontSizeRaw;
                    // With raw size 0 the font size is the smaller of the width fit, after borders
                    // and arrow, and the height fit. For example, a 20-unit-tall field with
                    // borderOffset 2 and a font box 1200 units tall gives (20 - 4) / 1.2 ≈ 13.3
                    // from the height.
                    if (PDFUtil.CompareFloat(fontSize, 0))
                        fontSize = Math.Min((originalRectangle.Width - borderOffset * 2 - arrowWidth) / fontWidth, (originalRectangle.Height - borderOffset * 2) / fontHeightRatio);

                    float startXCoord = borderOffset;

                    float fontHeightRaw = font.BBoxUpperRightY - font.BBoxLowerLeftY;
                    float fontDescentRaw = font.Descent;

                    float fontHeight2 = fontHeightRaw / 1000 * fontSize;
                    float fontDescent = -fontDescentRaw / 1000 * fontSize;
                    // Centres the font box vertically and lifts the text by the descent. For
                    // example, height 20, size 10, box 1200 units and descent -200: (20 - 12) / 2
                    // + 2 = 6.
                    float startYCoord = (originalRectangle.Height - fontHeight2) / 2 + fontDescent;

                    g.TranslateTransform(originalRectangle.X + startXCoord, originalRectangle.Y + originalRectangle.Height - startYCoord);
                    // The font is scaled by its size here, and the size is also passed to
                    // DrawString as an integer.
                    g.ScaleTransform(fontSize, fontSize);

                    CoreGraphicsTypes.IPDFBrush brush = g.CreateBrush(m_oWidget.TextColor);
                    FontRenderer.DrawString(g, font.Font, brush, value, (int)fontSize);
                    brush.Dispose();

                    g.ResetClip();

                    g.Transform = mat;
                }
            }
            // The drop-down button is drawn only on screen; printed output shows no button.
            if (!g.IsPrinting)
            {
                // Draw display on screen only
                Color dropdownColor = m_oWidget.BorderColor;
                // A transparent border colour would make the button invisible, so black is used
                // instead.
                if (Annotation.IsColorTransparent(dropdownColor))
                    dropdownColor = Color.Black;

                //Fill entire button with the border color
                CoreGraphicsTypes.IPDFBrush brush2 = g.CreateBrush(dropdownColor);
                g.FillRectangle(brush2, dropdownButtonRect);
                brush2.Dispose();

                //Draw the arrow triangle in white
                CoreGraphicsTypes.IPDFBrush brush3 = g.CreateBrush(PDFColors.White);
                // The triangle is sized from the arrow width in page units and rotated with the
                // page.
                g.FillPath(brush3, GetDropDownTriangle(g, dropdownButtonRect, arrowWidth / pScale, m_oWidget.Page.Rotate));
                brush3.Dispose();

            }
            return retVal;
        }

        /// <summary>
        /// Builds an isosceles triangle centred on the button: its base is half the arrow size wide
        /// and offset by a sixth of the arrow size from the centre, with the apex the same distance
        /// on the other side. For an arrow of 20 the base is 10 wide and the triangle about 6.7
        /// tall. Any non-zero rotation turns the path about the button centre.
        /// </summary>
        private static CoreGraphicsTypes.IPDFGraphicsPath GetDropDownTriangle(APDFGraphics g, RectangleF pButton, float pArrowSize, int pRotation)
        {
            float arrowSize = pArrowSize / 4; //final size of triangle
            float y_offset = pArrowSize / 6; //verticle offset from the center

            PointF center = GraphicUtil.FindCenter(pButton);

            PointF p1 = new PointF(center.X - arrowSize, center.Y + y_offset);
            PointF p2 = new PointF(center.X + arrowSize, center.Y + y_offset);
            PointF p3 = new PointF(center.X, center.Y - y_offset);

            CoreGraphicsTypes.IPDFGraphicsPath path = g.CreateGraphicsPath();
            path.AddLine(p1, p2);
            path.AddLine(p2, p3);
            path.CloseFigure();

            //(default created in 90 degree state)
            if (pRotation != 0)
            {
                Matrix mx = new Matrix();
                mx.RotateAt(pRotation, center);
                path.Transform(mx);
                mx.Dispose();
            }
            return path;
        }
        #endregion

        #region SAVING
        internal override RectangleF BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, bool pOff, FormObject pFormObject, PDFContentBuilder pPCB)
        {
            // The value to format is the custom text, else the first selected export value, else
            // the default value. The trigger's formatted output replaces it for display only when
            // validation succeeds, and is cleared otherwise.
            string formatString = string.Empty;
            string selectedOptions = m_sCustomText;
            if (selectedOptions == null)
            {
                if (m_oSelectedItems != null && m_oSelectedItems.Count > 0)
                    selectedOptions = m_oSelectedItems[0].Value;
                else
                    selectedOptions = DefaultValue;
            }
            if (m_oTrigger != null && m_oTrigger.ValidateChoice(CommitKeyEnu.CommittedMouse, selectedOptions, out formatString))
                m_sNormalEditText = formatString;
            else
                m_sNormalEditText = null;

            // The base appearance, including the background and border, is written first; the text
            // block is added on top of it into the same content builder.
            RectangleF rect = base.BuildApperanceStream(pAppearance, pOff, pFormObject, pPCB);

            string displayedValue = m_sNormalEditText != null ? m_sNormalEditText : this.GetText(false);

            // The distinct characters shown are handed to GetFontItem, with Helvetica as the named
            // standard font, so the chosen font item can cover them.
            HashSet<char> chars = new HashSet<char>();
            foreach (char c in displayedValue)
            {
                if (!chars.Contains(c))
                    chars.Add(c);
            }
            PDFFontItem pdfFont = m_oWidget.GetFontItem(pFormObject, Standard14.Standard14Enu.Helvetica, chars);

            string resourceFont = m_oWidget.DefaultResourceFont;
            // Text is written only when the widget names a default resource font, because
            // SetTextFont below uses that resource name.
            if (resourceFont != null && displayedValue != null)
            {
                if (rect.IsEmpty)
                {
                    // An empty base rectangle is replaced by the widget's size at the origin,
                    // rotated by its orientation plus the extra rotation.
                    rect = m_oWidget.RotateRectangle(new RectangleF(0, 0, m_oWidget.RectangleF.Width, m_oWidget.RectangleF.Height), m_oWidget.Orientation + SupplementatRotation);
                }
                // The text goes inside a marked-content section tagged FIELD_TX and is clipped to
                // the rectangle shrunk by the border width; the no-op operator ends the clipping
                // path without painting it.
                pPCB.BeginMarkedContent(FIELD_TX);
                pFormObject.AddResourceName("Text");

                RectangleF innerRect = rect;
                innerRect.Inflate(-m_oWidget.BorderWidth, -m_oWidget.BorderWidth);
                pPCB.Rectangle(innerRect);
                pPCB.Clip();
                pPCB.Noop();
                pPCB.BeginText();

                float borderOffset = Math.Max(2, m_oWidget.BorderWidth * 2);

                float fontSize = m_oWidget.FontSizeRaw;

                // Auto size uses a fixed 20-unit arrow allowance and a height factor of 1.3498,
                // with 4 as the lower limit. For example, height 20 and borderOffset 2 give 18 /
                // 1.3498 ≈ 13.3 from the height.
                if (PDFUtil.CompareFloat(fontSize, 0))
                {
                    float dropdownWidth = 0;
                    for (int i = 0; i < displayedValue.Length; ++i)
                    {
                        char c = displayedValue[i];
                        dropdownWidth += pdfFont.Font.GetWidthFromWindows(c);
                    }
                    float widthValue = (rect.Width - borderOffset * 2 - 20) / dropdownWidth;
                    float heightValue = (rect.Height - borderOffset) / 1.3498f;
                    fontSize = Math.Min(widthValue, heightValue);
                    if (fontSize <= 4) fontSize = 4;
                }

                pPCB.SetTextFont(resourceFont, fontSize);
                pPCB.SetFillRGB(m_oWidget.TextColor);

                float fontHeightRatio = (pdfFont.BBoxUpperRightY - pdfFont.BBoxLowerLeftY) / 1000.0f * fontSize;
                float descentRatio = -pdfFont.Descent / 1000.0f * fontSize;

                // Vertical placement matches Draw: the font box is centred in the rectangle and
                // lifted by the descent. The line starts borderOffset from the left edge.
                float y = ((rect.Height - fontHeightRatio) / 2) + descentRatio;
                pPCB.TextStartLine(borderOffset, rect.Y + y);
                // The string is encoded with the chosen font item, while the font operator above
                // names the default resource font.
                pPCB.TextShow(pdfFont.EncodeStringForContentStream(displayedValue));

                pPCB.EndText();
                pPCB.EndMarkedContent();
            }

            return rect;
        }
        #endregion
    }
}
