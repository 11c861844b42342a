using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.Forms
{
    /// <summary> AcroFormFieldChoiceComboBox Class </summary>
    /// <seealso cref="AcroFormFieldChoice"/>
    public class AcroFormFieldChoiceComboBox : AcroFormFieldChoice
    {
        /// <summary> The m edit </summary>
        private bool m_bEdit;
        /// <summary> The m o rich text </summary>
        private PDFRichText m_oRichText;
        /// <summary> The m s formatted text </summary>
        private string m_sFormattedText;
        /// <summary> The m_b do not spell check </summary>
        protected bool m_bDoNotSpellCheck;
        /// <summary> The sort </summary>
        private bool m_bSort;

        /// <summary> Initializes a new instance of the <see cref="AcroFormFieldChoiceComboBox"/> class. </summary>
        /// <param name="pDoc"> The p doc. </param>
        /// <param name="pAcroForm"> The p acro form. </param>
        /// <param name="pDict"> The p dict. </param>
        /// <param name="pParent"> The p parent. </param>
        /// <param name="pFlags"> The p flags. </param>
        internal AcroFormFieldChoiceComboBox(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
            : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            // A combo box starts with no options and no selection, and the Combo bit is always
            // forced on so the field is written as a drop-down, whatever flags the caller passed.
            m_oOptions = new List<ChoiceOptionItem>();
            m_oSelectedItems = new List<ChoiceOptionItem>();
            m_eFlags |= FormFieldFlagsEnum.Combo;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [do not spell check].
        /// </summary>
        /// <value><c>true</c> if [do not spell check]; otherwise, <c>false</c>.</value>
        public bool DoNotSpellCheck
        {
            get { return m_bDoNotSpellCheck; }
            set
            {
                m_bDoNotSpellCheck = value;
                // The boolean and the Ff bit must stay in step, because Parse reads the bit back
                // into the boolean when the field is reloaded.
                if (m_bDoNotSpellCheck)
                {
                    m_eFlags |= FormFieldFlagsEnum.DoNotSpellCheck;
                }
                else
                {
                    m_eFlags &= ~FormFieldFlagsEnum.DoNotSpellCheck;
                }
                // The rich text exists only after a widget is attached, so before that only the
                // flag is stored.
                if (m_oRichText != null)
                {
                    m_oRichText.DoNotSpellCheck = m_bDoNotSpellCheck;
                }
            }
        }

        /// <summary> Gets or sets a value indicating whether this instance is sort. </summary>
        /// <value> <c>true</c> if this instance is sort; otherwise, <c>false</c> . </value>
        public bool Sort
        {
            get { return m_bSort; }
            set
            {
                // The flags are touched only on a real change, so setting the same value twice
                // leaves m_eFlags as it was.
                if ( m_bSort != value )
                {
                    m_bSort = value;
                    if (m_bSort)
                    {
                        m_eFlags |= FormFieldFlagsEnum.Sort;
                    }
                    else
                    {
                        m_eFlags &= ~FormFieldFlagsEnum.Sort;
                    }
                }
            }
        }

        /// <summary> Gets or sets a value indicating whether [edit flag]. </summary>
        /// <value> <c>true</c> if [edit flag]; otherwise, <c>false</c> . </value>
        public bool EditFlag
        {
            get { return m_bEdit; }
            set
            {
                m_bEdit = value;
                // Turning on Edit lets the user type text that is not one of the options; that
                // text is kept in m_sCustomText rather than as a selection.
                if (m_bEdit)
                {
                    m_eFlags |= FormFieldFlagsEnum.Edit;
                }
                else
                {
                    m_eFlags &= ~FormFieldFlagsEnum.Edit;
                }
            }
        }

        /// <summary> Gets the rich text. </summary>
        /// <value> The rich text. </value>
        public PDFRichText RichText { get { return m_oRichText; } }

        /// <summary> Gets the text. </summary>
        /// <param name="pExport"> if set to <c>true</c> [ export ]. </param>
        /// <returns> The text. </returns>
        public string GetText(bool pExport)
        {
            string v = String.Empty;
            // Typed or calculated text takes priority over any selection.
            if (m_sCustomText != null)
            {
                v = m_sCustomText;
            }
            else if (m_oSelectedItems.Count == 1)
            {
                // Export asks for the stored value, display asks for the option label, and the two
                // may differ.
                v = pExport ? m_oSelectedItems[0].Value : m_oSelectedItems[0].Option;
            }
            return v;
        }

        /// <summary>
        /// Removes from parent.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="acroform">The acroform.</param>
        /// <returns></returns>
        protected bool RemoveFromParent(AcroFormField field, AcroForm acroform)
        {
            bool done = false;
            // A top-level field has no parent to leave, so it reports false and stays as it is.
            if (field.Parent == null)
            {
                return false;
            }
            int kidsCount = field.Parent.Kids.Count;
            for (int i = 0; i < kidsCount; i++)
            {
                // This matches by reference, not by name, because several kids may share one name.
                if ((object)field.Parent.Kids[i] == (object)field)
                {
                    done = true;
                    field.Parent.DeleteChild(field);
                    break;
                }
            }
            // A parent left with no kids is removed too, climbing up until an ancestor still has
            // kids or a top-level field is deleted from the form.
            if (field.Parent.Kids == null || field.Parent.Kids.Count == 0)
            {
                if (field.Parent.Parent == null)
                {
                    acroform.DeleteField(field.Parent);
                }
                else
                {
                    RemoveFromParent(field.Parent, acroform);
                }
            }
            // Parent is cleared only if the field was really found among the kids, so a field
            // missing from its parent's list keeps its link.
            if (done)
            {
                field.Parent = null;
            }
            return done;
        }

        /// <summary>
        /// Copies the parent's options, default, selection and flags onto each combo kid, so every
        /// widget of a same-named group shows and edits the same value.
        /// </summary>
        public void SynchronizeKids()
        {
            if (Kids == null) { return; }
            foreach (AcroFormField childField in Kids)
            {
              AcroFormFieldChoiceComboBox kid = childField as AcroFormFieldChoiceComboBox;
              // The loop stops at the first kid that is not a combo box, and kids after it are not
              // updated.
              if (kid == null) { return; }
              kid.Options = Options;
              kid.DefaultValue = DefaultValue;
              kid.SelectedIndex = SelectedIndex;
              kid.SelectedItems = SelectedItems;
              kid.Sort = Sort;
              kid.DoNotSpellCheck = DoNotSpellCheck;
              kid.EditFlag = EditFlag;
              kid.CommitOnSelChange = CommitOnSelChange;
            }
        }
        /// <summary>Moves the field to group.</summary>
        /// <param name="acroform">The acroform.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="widgetRebuildCount">The widget rebuild count.</param>
        /// <returns></returns>
        public override bool MoveFieldToGroup ( AcroForm acroform, string groupName, out int widgetRebuildCount )
        {
            // This counts how many widgets were rebuilt here, so the caller can tell whether the
            // screen needs redrawing.
            widgetRebuildCount = 0;
            if ( acroform == null )
            {
                return false;
            }
            AcroFormField g = null;
            g= GetGroupField ( acroform.Fields, groupName );
            // A field can join only a group of the same field type; a combo box cannot be merged
            // into a text or list field of the same name.
            if ((g != null) && (GetType() != g.GetType ()) ){
               return false;
            }
            // Moving a field into itself is refused so it never becomes its own parent.
            if ( (object)this == (object)g )
            {
                return false;
            }
            bool done = false;
            try
            {
                // No field has the target name yet, so the field is renamed or given a new group
                // of its own instead of being merged.
                if (g == null)
                {
                    // The parent is of another type, so it is only a naming node; the field leaves
                    // it and becomes a top-level field under the new name.
                    if (Parent != null && GetType() != Parent.GetType())
                    {
                        RemoveFromParent(this, acroform);
                        acroform.AddField(this);
                        NameFull = groupName;
                        NamePartial = groupName;
                        Rebuild();
                        return true;
                    }
                    else if (Parent == null)
                    {
                        NameFull = groupName;
                        NamePartial = groupName;
                        Rebuild();
                        return true;
                    }
                    else if( Parent.Kids.Count == 1 )
                    {
                            Parent.NameFull = groupName;
                            Parent.NamePartial = groupName;
                            NamePartial = null;
                            Parent.Rebuild();
                            return true;
                    }
                    else
                    {
                        RemoveFromParent(this, acroform);
                        g = acroform.AddComboBoxGroupField(Widget.Page, groupName, (int)Flags);
                        g.AddChild(this);
                        m_oDoc.Edit(m_oDict.PDFXRefPtr);
                        m_oDict[KEY_PARENT] = g.Dict.PDFXRefPtr;
                        m_oDict.Remove("Ff");
                        m_oDict.Remove("FT");
                        Parent = g;
                        ((AcroFormFieldChoiceComboBox)g).Options = Options;
                        g.Rebuild();
                        NameFull = groupName;
                        Rebuild();
                        Widget.Edit();
                        Widget.Rebuild();
                        widgetRebuildCount += 1;
                        return true;
                    }
                }
                else
                {
                    // Merging into an existing field: when that field is also a widget it is first
                    // split into a bare group parent and a widget kid, so both can sit under the
                    // same name.
                    RemoveFromParent(this, acroform);
                    if (g.Widget != null)
                    {
                        RemoveFromParent(g, acroform);
                        acroform.DeleteField(g);
                        AcroFormField parent = acroform.AddComboBoxGroupField(Widget.Page, groupName, (int)g.Flags);
                        parent.AddChild(g);
                        parent.NameAlternate = g.NameAlternate;
                        ((AcroFormFieldChoiceComboBox)parent).Options = ((AcroFormFieldChoiceComboBox)g).Options;
                        ((AcroFormFieldChoiceComboBox)parent).SelectedIndex = ((AcroFormFieldChoiceComboBox)g).SelectedIndex;
                        ((AcroFormFieldChoiceComboBox)parent).DefaultValue = ((AcroFormFieldChoiceComboBox)g).DefaultValue;
                        parent.Rebuild();
                        m_oDoc.Edit( g.Dict.PDFXRefPtr);
                        g.Dict[KEY_PARENT] = parent.Dict.PDFXRefPtr;
                        // Ff, FT and T leave the old field's dictionary, so flags, type and name
                        // now come only from the new parent.
                        g.Dict.Remove("Ff");
                        g.Flags = parent.Flags;
                        g.Dict.Remove("FT");
                        g.Dict.Remove("T");
                        g.NamePartial = null;
                        parent.Rebuild();
                        g.Parent = parent;
                        ((AcroFormFieldChoiceComboBox)g).Parse();
                        // From here on g is the group parent, whether it existed before or was
                        // just made.
                        g = parent;
                    }
                    g.AddChild(this);
                    acroform.DeleteField(this);
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                    m_oDict[KEY_PARENT] = g.Dict.PDFXRefPtr;
                    // The joining field drops its own value, default, indices, options, name and
                    // flags, because kids of a group inherit all of these from the parent; keeping
                    // them would let the copies differ.
                    m_oDict.Remove("I");
                    m_oDict.Remove(KEY_DV);
                    m_oDict.Remove("V");
                    m_oDict.Remove("Opt");
                    m_oDict.Remove("T");
                    m_oDict.Remove("Ff");
                    Flags = g.Flags;
                    Options = null;
                    Parent = g;
                    NamePartial = null;
                    NameAlternate = g.NameAlternate;
                    // Parse runs again so the inherited flags and options are read through the new
                    // parent; the partial name is cleared again afterwards in case parsing set it.
                    Parse();
                    NamePartial = null;
                    Rebuild();
                    g.Rebuild();
                    // Every kid is rebuilt so each widget shows the group's shared value.
                    foreach ( AcroFormField f in g.Kids )
                    {
                    	f.Rebuild();
                    }
                    return true;
                }
            }
            finally
            {
                done = true;
            }
        }

        /// <summary> Parses this instance. </summary>
        protected override void Parse()
        {
            // Sort and DoNotSpellCheck are read before base.Parse and Edit after it, so each
            // boolean reflects m_eFlags at that point.
            m_bSort = (m_eFlags & FormFieldFlagsEnum.Sort) == FormFieldFlagsEnum.Sort;
            m_bDoNotSpellCheck = (m_eFlags & FormFieldFlagsEnum.DoNotSpellCheck) == FormFieldFlagsEnum.DoNotSpellCheck;
            base.Parse();
            m_bEdit = (m_eFlags & FormFieldFlagsEnum.Edit) == FormFieldFlagsEnum.Edit;
        }

        /// <summary> Rebuilds this instance. </summary>
        public override void Rebuild()
        {
            // The I (selected indices) entry is dropped before rebuilding, so the value has to be
            // written from the selection itself.
            m_oDict.Remove("I");
            base.Rebuild();
        }

        /// <summary> Attaches the widget. </summary>
        /// <param name="pWidget"> The p widget. </param>
        internal override void AttachWidget(AnnotationWidget pWidget)
        {
            base.AttachWidget(pWidget);
            // The rich text needs the widget, so it can be built only here and not in the
            // constructor.
            m_oRichText = new PDFRichText(m_oWidget, null, false, true);
            m_oRichText.DoNotSpellCheck = m_bDoNotSpellCheck;

            var fontName = m_oWidget.FontResource;

            if (fontName != null)
            {
                var apn = m_oWidget.AppearanceStreamManager.Normal;
                // The font is looked up first in the normal appearance's resources and then in the
                // form's default resources.
                var fontPtr = apn != null ? apn.FormObject.GetResourcePtr("Font", fontName) : null;

                if (fontPtr == null)
                {
                    fontPtr = m_oAcroForm.FindDefaultResource("Font", fontName);
                }
                if (fontPtr != null)
                {
                    var container = apn != null ? apn.FormObject : null;
                    var fontItem = new PDFFontItem(m_oDoc.FontCatalog.Load(m_oWidget, container, fontPtr, fontName, false, false));
                    // Bold and italic come from the loaded font so the edit box draws the text in
                    // the same style.
                    var style = Standard14.FontStyleEnu.None;

                    if (fontItem.Bold)
                    {
                        style |= Standard14.FontStyleEnu.Bold;
                    }
                    if (fontItem.Italic)
                    {
                        style |= Standard14.FontStyleEnu.Italic;
                    }
                    m_oRichText.Body.FontStyle = style;
                    m_oRichText.Body.SetFontItem(fontItem);
                }
            }
            m_oRichText.Body.Color = m_oWidget.TextColor;
            var text = GetText(false);

            if (text != null)
            {
                m_oRichText.Add(text);
            }
            // A raw size of zero means automatic sizing; UpdateFontSize handles that case.
            var fontSize = m_oWidget.FontSizeRaw;
            UpdateFontSize(fontSize);

            // A combo box shows one line of plain text centred vertically, so multiline and rich
            // text are turned off.
            m_oRichText.Body.VJustification = Mirilix.Types.Core.Enums.VerticalAlignmentEnum.Middle;
            m_oRichText.Multiline = false;
            m_oRichText.SupportRichText = false;
        }

        /// <summary> Updates the size of the font. </summary>
        /// <param name="pFontSize"> Size of the p font. </param>
        internal override void UpdateFontSize(float pFontSize)
        {
            // A zero size turns on auto sizing; 12 is only the size used until the rich text fits
            // the text to the box.
            if (BBMath.IsZero(pFontSize))
            {
                m_oRichText.AutoFontSize = true;
                m_oRichText.Body.FontSize = 12.0f;
                return;
            }
            m_oRichText.AutoFontSize = false;
            m_oRichText.Body.FontSize = pFontSize;
        }

        /// <summary> Sets the calculated value. </summary>
        /// <param name="pValue"> The p value. </param>
        internal override void SetCalculatedValue(object pValue)
        {
            // A calculated value that is not a string leaves the custom text null, and then no
            // value is set.
            m_sCustomText = pValue as string;
            // The flag is set for the duration of SetValue and cleared in finally so that it can
            // never stay set when SetValue throws.
            m_bSettingCalculatedValue = true;
            try
            {
                if (m_sCustomText != null)
                {
                    List<string> ll = new List<string>();
                    ll.Add(m_sCustomText);
                    SetValue(CommitKeyEnu.CommittedMouse, ll, true, false, true);
                }
            }
            finally
            {
                m_bSettingCalculatedValue = false;
            }
        }

        /// <summary>Gets the calculation value.</summary>
        /// <returns>The export text.</returns>
        internal override string GetCalculationValue()
        {
            return GetText(true);
        }

        /// <summary>Called when [focus lost].</summary>
        internal override void OnFocusLost()
        {
            // When focus is lost, typed text is run through the keystroke script's special format,
            // and the field takes the formatted result.
            if (m_sCustomText != null && m_oTrigger != null)
            {
                if (m_oTrigger.GetActionFieldKeyStroke() != null)
                {
                    string result = string.Empty;
                    if (m_oTrigger.ProcessSpecialKeystrokeFormat(m_sCustomText, out result))
                    {
                        SetValue(CommitKeyEnu.CommittedMouse, new List<string> { result }, false, true);
                    }
                }
            }
            base.OnFocusLost();
        }

        /// <summary>Sets the value.</summary>
        /// <param name="pCommitKey">The commit key.</param>
        /// <param name="pValue">The value.</param>
        /// <param name="pProcessIndicies">if set to <c>true</c> [process indicies].</param>
        /// <param name="pCascaded">if set to <c>true</c> [cascaded].</param>
        /// <param name="pCalculated">if set to <c>true</c> [calculated].</param>
        /// <returns>Successful</returns>
        internal override bool SetValue(CommitKeyEnu pCommitKey, List<string> pValue, bool pProcessIndicies, bool pCascaded, bool pCalculated)
        {
            string value = null;
            // Only a single value is validated; an empty or multi-item list goes straight to the
            // base class.
            if (pValue.Count == 1)
            {
                value = pValue[0];
            }
            CreateTrigger();
            if (value != null && !m_oTrigger.ProcessValidate(pCommitKey, value))
            {
                // When validation fails, the edit text goes back to the first selected item's
                // value, or to empty when nothing is selected.
                if (m_oRichText != null)
                {
                    string revert = "";
                    if (m_oSelectedItems.Count > 0)
                    {
                        revert = m_oSelectedItems[0].Value;
                    }
                    m_oRichText.LoadFlatText(revert);
                }
                if (m_oKids.Count > 0)
                {
                    foreach (AcroFormField field in m_oKids)
                    {
                        AcroFormFieldChoiceComboBox combobox = field as AcroFormFieldChoiceComboBox;
                        // Kids with no partial name are this field's own widgets, so they revert
                        // as well; named kids are separate fields and are left alone.
                        if (combobox != null && string.IsNullOrEmpty(field.NamePartial))
                        {
                            string revert = "";
                            if (combobox.SelectedItems.Count > 0)
                            {
                                revert = combobox.SelectedItems[0].Value;
                            }
                            combobox.RichText.LoadFlatText(revert);
                        }
                    }
                }
                return false;
            }
            return base.SetValue(pCommitKey, pValue, pProcessIndicies, pCascaded, pCalculated);
        }

        /// <summary> Sets the value raw. </summary>
        /// <param name="pValue"> The p value. </param>
        /// <param name="pProcessIndicies"> if set to <c>true</c> [ p process indicies ]. </param>
        /// <param name="pValidate"> if set to <c>true</c> the value is validated first. </param>
        /// <returns> true if [ set value raw ] [ the specified p value ] successful; otherwise, false . </returns>
        protected override bool SetValueRaw(List<string> pValue, bool pProcessIndicies, bool pValidate)
        {
            string value = null;
            if (pValue.Count == 1)
            {
                value = pValue[0];
            }
            // Validation here depends on pValidate and needs a trigger, and it always uses the
            // mouse commit key.
            if (pValidate && value != null && m_oTrigger != null)
            {
                if (!m_oTrigger.ProcessValidate(CommitKeyEnu.CommittedMouse, value))
                {
                    return false;
                }
            }
            string formattedText;
            // The formatted form is cached for drawing; if the format fails, the previous cached
            // text stays.
            if (value != null && m_oTrigger != null && m_oTrigger.ProcessFormat(CommitKeyEnu.CommittedMouse, value,
                                                                                out formattedText, false))
            {
                m_sFormattedText = formattedText;
            }
            return base.SetValueRaw(pValue, pProcessIndicies, pValidate);
        }

        /// <summary> Gets a value indicating whether an appearance stream is required. </summary>
        internal override bool RequireAppearanceStream
        {
            get
            {
                // A combo box always needs its own appearance, because the drop-down arrow and
                // text are drawn for it.
                return true;
            }
        }

        /// <summary>Gets the drop down button rect.</summary>
        /// <param name="pScale">Scale is a factor by which the size of the page is modified. For instance at 100% a PDF page which is set
        /// in 72 points is 70 pixels. At 200% the page appears as 150 pixels.</param>
        /// <returns></returns>
        public BBRectangleF GetDropDownButtonRect(float pScale)
        {
            BBRectangleF comboFieldRect;
            float dropDownWidth;
            return GetDropDownButtonRect(pScale, out comboFieldRect, out dropDownWidth);

        }

        /// <summary> Gets the drop down button rect. </summary>
        /// <param name="pScale"> Scale is a factor by which the size of the page is modified. </param>
        /// <param name="pComboRect"> The combo rectangle, unrotated around the widget center. </param>
        /// <param name="pDropDownWidth"> The drop down button width in pixels. </param>
        /// <returns> The drop down button rectangle in page space. </returns>
        private BBRectangleF GetDropDownButtonRect(float pScale, out BBRectangleF pComboRect, out float pDropDownWidth)
        {
            var rect = m_oWidget.Rect;
            var center = GraphicUtil.FindCenter(m_oWidget.Rect);

            var comboWidth = rect.Width;
            var comboHeight = rect.Height;
            // At 90 or 270 degrees width and height are swapped so that the combo rectangle is
            // measured as the user sees it.
            var rotation = m_oWidget.Page.Rotate % 360;

            if (rotation == 90 || rotation == 270)
            {
                var s = comboWidth;
                comboWidth = comboHeight;
                comboHeight = s;
            }
            pComboRect = new BBRectangleF(center.X - comboWidth / 2f, center.Y - comboHeight / 2f, comboWidth, comboHeight);

            // The button width is tied to the font size. For example, size 10 at scale 1 gives
            // 10*1.15*8 + 1.5 = 93.5, which is at least 80, so the button keeps 20 pixels; size 5
            // gives 46.75 and a button of 46.75/4 ≈ 11.7 pixels.
            var lineWidth = m_oWidget.FontSize * 1.15f * 8.0f;
            lineWidth += m_oWidget.FontSize * 0.14999998f;
            lineWidth *= pScale;

            pDropDownWidth = 20.0f;
            if (lineWidth < pDropDownWidth * 4.0f)
            {
                pDropDownWidth = lineWidth / 4.0f;
            }
            else if (pComboRect.Width < pDropDownWidth * 2.0f)
            {
                pDropDownWidth = pComboRect.Width / 2.0f;
            }

            // The button width is in pixels, so it is divided by the scale to get page units.
            var buttonWidth = pDropDownWidth / pScale;

            // The button always sits at the field's visual right edge, so its side on the page
            // depends on the page rotation.
            switch (rotation)
            {
                case 90:
                    {
                        return new BBRectangleF(rect.X, rect.Y + rect.Height - buttonWidth, rect.Width, buttonWidth);
                    }
                case 180:
                    {
                        return new BBRectangleF(rect.X, rect.Y, buttonWidth, rect.Height);
                    }
                case 270:
                    {
                        return new BBRectangleF(rect.X, rect.Y, rect.Width, buttonWidth);
                    }
                default:
                    {
                        return new BBRectangleF(rect.X + rect.Width - buttonWidth, rect.Y, buttonWidth, rect.Height);
                    }
            }
        }

        /// <summary>Draws the specified p PDF graphics.</summary>
        /// <param name="g">The p PDF graphics.</param>
        /// <param name="pRectangle">The drawing rect.</param>
        /// <param name="pRotation">The rotation.</param>
        /// <param name="pScale">Scale is a factor by which the size of the page is modified. For instance at 100% a PDF page which is set in 72 points is 70 pixels. At 200% the page appears as 150 pixels.</param>
        /// <param name="pBaseScale">The base scale.</param>
        /// <param name="pDim">Set to true when dimming</param>
        /// <returns></returns>
        internal override bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pDim)
        {
            var status = base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pDim);
            var rect = m_oWidget.Rect;
            var center = GraphicUtil.FindCenter(m_oWidget.Rect);
            BBRectangleF comboRect;
            float dropDownWidth;
            var dropDown = GetDropDownButtonRect(pScale, out comboRect, out dropDownWidth);
            var s = GetText(false);

            // Text is drawn here only when the form asks viewers to make appearances or the field
            // is highlighted; otherwise the stored appearance is shown.
            if (m_oDoc.DocCatalog.AcroForm.NeedAppearances || IsHighlight(g))
            {
                if (s != null)
                {

                    if (m_oTrigger != null && m_oTrigger.HasFormat)
                    {
                        // The formatted text is computed once and cached; when the trigger has no
                        // format the cache is cleared so that stale text is not shown.
                        if (m_sFormattedText == null)
                        {
                            string formattedText;
                            if (s != null &&
                                m_oTrigger.ProcessFormat(CommitKeyEnu.CommittedMouse, s, out formattedText, false))
                            {
                                m_sFormattedText = formattedText;
                            }
                        }
                    }
                    else
                    {
                        m_sFormattedText = null;
                    }
                    if (m_sFormattedText != null)
                    {
                        s = m_sFormattedText;
                    }

                    g.PushGS(GSCloneEnum.Matrix);
                    g.IntersectClip(rect);

                    var matrix = BBMatrix.Identity;
                    matrix.RotateAt(m_oWidget.Page.Rotate, center);
                    // Flips Y around the centre so that text drawn top-down in screen space lands
                    // upright in page space.
                    matrix.MultiplyPrepend(new BBMatrix(1, 0, 0, -1, 0, 2 * center.Y));
                    g.MultiplyTransform(matrix);

                    // The padding is at least 2, or twice the border width when that is larger.
                    var pad = Math.Max(m_oWidget.BorderWidth * 2, 2);

                    var fontItem = m_oWidget.FontItem;
                    if (fontItem == null)
                    {
                        // When the widget has no font of its own, the standard Helv font is used
                        // so that there is always something to draw with.
                        fontItem = PDFFactory.Worker.GetFontCache().GetStandard14FromDeprecatedResourceName("Helv");
                    }

                    Mirilix.Fonts.AFont font = fontItem.Font;

                    var heigh = fontItem.BBoxUpperRightY - fontItem.BBoxLowerLeftY;
                    var headroomRatio = heigh / 1000.0f;

                    float textLength = 0;
                    foreach (char c in s)
                    {
                        textLength += font.GetWidthFromWindows(c);
                    }
                    var fontSize = m_oWidget.FontSizeRaw;

                    if (BBMath.IsZero(fontSize))
                    {
                        var maxWidth = comboRect.Width - pad * 2 - dropDownWidth;
                        var maxHeight = comboRect.Height - pad * 2;

                        // For automatic size, the text fills the width left after padding and the
                        // button, limited by the height over the font's bbox ratio.
                        fontSize = Math.Min(maxWidth / textLength, maxHeight / headroomRatio);
                    }
                    var offsetX = pad;
                    var textHeight = (fontItem.BBoxUpperRightY - fontItem.BBoxLowerLeftY) / 1000 * fontSize;
                    var textDescent = (-fontItem.Descent) / 1000 * fontSize;
                    // The baseline is placed so the font's bbox is centred vertically, lifted by
                    // the descent.
                    var offsetY = (comboRect.Height - textHeight) / 2.0f + textDescent;
                    g.TranslateTransform(comboRect.X + offsetX, comboRect.Y + comboRect.Height - offsetY);
                    g.ScaleTransform(fontSize, fontSize);

                    var brush = g.CreateBrush(m_oWidget.TextColor);
                    FontRenderer.DrawString(g, font, brush, s, (int)fontSize);
                    brush.Dispose();
                    g.PopGS();
                }
            }

            // Only draw the dropdown if we are viewing it in the UI.
            if (!g.IsPrinting && m_oDoc.DocSecurityFlags.CanFillFormFields)
            {
                // Draw the dropdown button.
                var ddColor = m_oWidget.BorderColor;

                // In case the Widget annotation dictionary does not have a MK entry, we still need to give the dropdown button black backing.
                if (Annotation.IsColorTransparent(ddColor))
                {
                    // A transparent or missing border colour would hide the button, so black is
                    // used instead.
                    ddColor = BBColor.Black;
                }

                IPDFBrush background = g.CreateBrush(ddColor);
                g.FillRectangle(background, dropDown);
                background.Dispose();

                // Draw an arrow.
                IPDFBrush arrowBrush = g.CreateBrush(PDFColors.White);
                var arrowPath = GetDownScrollArrow(g, dropDown, dropDownWidth / pScale, m_oWidget.Page.Rotate);
                g.FillPath(arrowBrush, arrowPath);
                arrowBrush.Dispose();
            }

            return status;
        }


        /// <summary>Gets the down scroll arrow.</summary>
        /// <param name="pPDFGraphics">The p PDF graphics.</param>
        /// <param name="pDownRect">The p down rect.</param>
        /// <param name="pWidth">The p width.</param>
        /// <param name="pRotation">The p rotation.</param>
        /// <returns>
        ///   <see cref="IPDFGraphicsPath" />
        /// </returns>
        private static IPDFGraphicsPath GetDownScrollArrow(APDFGraphics pPDFGraphics, BBRectangleF pDownRect, float pWidth, int pRotation)
        {
            // The triangle is half the button width across and a third of it tall; for a 20-unit
            // button that is 10 by about 6.7, centred on the button.
            var scaled = pWidth / 4.0f;
            var offsetV = pWidth / 6.0f;
            var midPoint = GraphicUtil.FindCenter(pDownRect);
            var leftPoint = new BBPointF(midPoint.X - scaled, midPoint.Y + offsetV);
            var rightPoint = new BBPointF(midPoint.X + scaled, midPoint.Y + offsetV);
            var downPoint = new BBPointF(midPoint.X, midPoint.Y - offsetV);

            var triangle = pPDFGraphics.CreateGraphicsPath();
            triangle.AddLine(leftPoint, rightPoint);
            triangle.AddLine(rightPoint, downPoint);
            triangle.CloseFigure();

            // The triangle is rotated with the page so that it points down as the user sees it.
            if (pRotation != 0)
            {
                var rotateMatrix = BBMatrix.Identity;
                rotateMatrix.RotateAt(pRotation, midPoint);
                triangle.Transform(rotateMatrix);
            }

            return triangle;
        }

        /// <summary>Builds the apperance stream.</summary>
        /// <param name="pAppearance">The appearance.</param>
        /// <param name="pOff">Generate the off stream.</param>
        /// <param name="pFormObject">The form object.</param>
        /// <param name="pPCB">The page content builder.</param>
        /// <returns></returns>
        internal override BBRectangleF BuildApperanceStream ( AnnotationWidget.AppearanceStreamEnu pAppearance, bool pOff,
                                          FormObject pFormObject, PDFContentBuilder pPCB )
        {
            string formattedText = String.Empty;
            string text = m_sCustomText;

            // The appearance text is the typed text, then the first selected label, then the
            // default value.
            if (text == null)
            {
                if (m_oSelectedItems != null && m_oSelectedItems.Count > 0)
                {
                    text = m_oSelectedItems[0].Option;
                }
                else
                {
                    text = DefaultValue;
                }
            }

            // When the format fails or there is no trigger, the cache is cleared so the raw text
            // is written.
            if (m_oTrigger != null && m_oTrigger.ProcessFormat(CommitKeyEnu.CommittedMouse, text, out formattedText, false))
            {
                m_sFormattedText = formattedText;
            }
            else
            {
                m_sFormattedText = null;
            }

            var ret = base.BuildApperanceStream( pAppearance, pOff, pFormObject, pPCB );
            var tempText = m_sFormattedText ?? GetText(false);

            // Only the characters in the text are passed so the widget can prepare a font that
            // covers them, with Helvetica as the fallback.
            var glyphs = new HashSet<char>();
            foreach (var letter in tempText)
            {
                if(!glyphs.Contains(letter))
                    glyphs.Add(letter);
            }

            var fontItem = m_oWidget.GetPDFFontItem(pFormObject, Standard14.Standard14Enu.Helvetica, glyphs);

            var fontName = m_oWidget.FontResource;

            // Text is written only when the widget names a font resource, because the content
            // stream must refer to it by name.
            if (fontName != null && tempText!=null)
            {
                // An empty rectangle from the base class is replaced by the widget's size, rotated
                // to its orientation.
                if (ret.IsEmpty)
                {
                    ret = m_oWidget.RotateRectangle(new BBRectangleF(0, 0, m_oWidget.RectangleF.Width, m_oWidget.RectangleF.Height), m_oWidget.Orientation + SupplementatRotation); 
                }


                pPCB.BeginMarkedContent(FIELD_TX);
                pFormObject.AddProcsetItem("Text");
                var clipRect = ret;
                // Text is clipped inside the border so that long values do not paint over it.
                clipRect.Inflate(-m_oWidget.BorderWidth, -m_oWidget.BorderWidth);
                pPCB.Rectangle(clipRect);
                pPCB.Clip();
                pPCB.Noop();
                pPCB.BeginText();
                var pad = Math.Max(2, m_oWidget.BorderWidth * 2);
                var fontSize = m_oWidget.FontSizeRaw;


                // Based on ISO-32000-1-2008.pdf section 12.7.3.3 Variable Text field attributes / DA entry / Size portion.
                // If the font size is 0, we will need to calculate the size based on field size of widget.

                if (BBMath.IsZero(fontSize))
                {
                    float textWidth = 0;
                    foreach (char c in tempText)
                    {
                        textWidth += fontItem.Font.GetWidthFromWindows(c);
                    }

                    // https://www.adobe.com/content/dam/acom/en/devnet/acrobat/pdfs/js_developer_guide.pdf
                    var dropDownWidth = 20.0f;

                    // The fixed 20 units leave space for the drop-down button when the size is
                    // worked out.
                    var width = (ret.Width - pad * 2 - dropDownWidth) / textWidth;
                    // Height fit, for example: a 20-unit field with a pad of 2 gives (20-2)/1.3498
                    // ≈ 13.3.
                    var height = (ret.Height - pad) / 1.3498f;
                    fontSize = Math.Min(width, height);

                    // Auto size never goes below 4 so that very long text stays drawable.
                    if (fontSize <= 4f)
                    {
                        fontSize = 4f;
                    }
                }

                pPCB.SetTextFont(fontName, fontSize);
                pPCB.SetFillRGB(m_oWidget.TextColor);

                var textHeight = (fontItem.BBoxUpperRightY - fontItem.BBoxLowerLeftY) / 1000.0f * fontSize;
                var descent = (-fontItem.Descent) / 1000.0f * fontSize;
                // The text box is centred vertically and lifted by the descent, as on screen.
                var offsetY = (ret.Height - textHeight) / 2.0f + descent;
                pPCB.TextStartLine(pad, ret.Y + offsetY);

                // We use font items here as registered by the widget, if that was not possible, then there is a fallback for the standard fonts.
                pPCB.TextShow(fontItem.EncodeStringForContentStream(tempText));


                // End the text object
                pPCB.EndText();
                pPCB.EndMarkedContent();
            }

            return ret;
        }//method BuildAppearanceStream
    }//class AcroFormFieldChoiceComboBox
}
